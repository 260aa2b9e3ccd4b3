/*
 * Inserts a break into one selected spline at a clicked point, storing each break on the spline as
 * a segment index, a t value and a width. The user picks entities through the selection and repeat
 * steps; StepCompleted then locks onto the first Spline in the selection and jumps straight to the
 * basepoint step. While a spline is locked, HandleMouseMove previews the nearest curve point and
 * its t value. Execute finds the same nearest point for the clicked location, sizes the break from
 * the segment length, and records undo and redo around the change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Line Break")]
    public class SplineBreak : baseOpenGLCommand
    {
        /// <summary>
        /// The three steps are stored in this order in steps, so stepID 0, 1 and 2 address select,
        /// repeat and basepoint.
        /// </summary>
        SelectionStep select;
        RepeatStep repeat;
        BasepointStep basepoint;

        /// <summary>
        /// Null until StepCompleted finds a Spline among the selected entities. HandleMouseMove and
        /// Execute only act on a spline once it is set, and Reset clears it.
        /// </summary>
        Spline selectedSpline;

        /// <summary>
        /// Current pick point data.
        /// </summary>
        protected OpenGLDesigner.PickPointData currentPickPoint;
        /// <summary>
        /// Current list of Pixel location points.
        /// </summary>
        protected List<OpenGLDesigner.PickPointData> pickPointDatas = new List<OpenGLDesigner.PickPointData>();

        /// <summary>
        /// Default fraction of the segment taken up by a break. Execute overwrites it with 1 /
        /// segment length whenever the measured length is positive, so a length of 25 gives 0.04,
        /// the same as this start value.
        /// </summary>
        private double breakWidth = 0.04;

        /// <summary>
        /// Initializes a new instance of the <see cref="SplineBreak" /> class.
        /// </summary>
        /// <param name="designer">The designer.</param>
        public SplineBreak(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 5;
            _name = "SplineBreak";
            _shortcutKey = "se";
            StatusBarName = "LINE BREAK";
            showEndButton = true;
            DefineSteps();
        }
        /// <summary>
        /// True only once the basepoint step exists and has been marked complete. HandleMouseUp
        /// uses it to decide whether a right-click just clears the preview or runs Execute.
        /// </summary>
        private bool basepointPicked
        {
            get
            {
                if (basepoint != null && basepoint.Complete)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Defines the operations/Steps to complete the command.
        /// </summary>
        private void DefineSteps()
        {
            select = new SelectionStep(this, BaseCommand.StatusTypes.Command, string.Format("{0} - Left-click to select a Spline", StatusBarName), "Select");
            repeat = new RepeatStep(select, this, BaseCommand.StatusTypes.Tip, string.Format("{1} - {0} Selected", selectionCount, StatusBarName), "GetBasepoint", 1);
            basepoint = new BasepointStep(this, BaseCommand.StatusTypes.Tip, string.Format("{0} - Left-click to select break point", StatusBarName), "GetBasepoint");
            // Snap is off, so the break point comes from the raw click rather than a snapped
            // location.
            basepoint.UseSnap = false;
            steps = new List<IXRARIX.BaseDesigner.Commands.OperationStep>() { select, repeat, basepoint };
        }

        /// <summary>
        /// Steps the completed.
        /// </summary>
        protected override void StepCompleted()
        {
            // Only the first Spline found is kept. Later StepCompleted calls skip this block once
            // a spline is set.
            if (selectedSpline == null)
            {
                //get next selected entity
                foreach (var en in selectedEntities)
                {
                    if (en is Spline)
                    {
                        selectedSpline = en as Spline;
                        // Marks selection as done and moves directly to the basepoint step (index
                        // 2), skipping the repeat step.
                        select.Complete = true;
                        stepID = 2;
                        currentStep = steps[stepID];
                        currentStep.Begin();
                        break;
                    }
                }
                if (selectedSpline != null)
                {
                    // The selection is narrowed to the chosen spline, so highlighting and the undo
                    // snapshot in Execute cover only that entity.
                    selectedEntities.Clear();
                    selectedEntities.Add(selectedSpline);
                    OGdesigner.SelectedClear();
                    OGdesigner.HiLiteClear();
                    OGdesigner.SelectedAdd(selectedEntities);
                    OGdesigner.Draw();
                }
                
            }
            // Completing the basepoint step is what triggers the break to be applied.
            if (basepoint.Complete)
            {
                Execute();
            }

            // Both hints show the current count, e.g. "LINE BREAK - 1 Selected, select more or
            // right-click to continue".
            select.hint = repeat.hint = string.Format("{1} - {0} Selected, select more or right-click to continue", selectedEntities.Count(), StatusBarName);
        }


        /// <summary>
        /// Returns the command to its first step and drops the chosen spline and the preview.
        /// Cancel calls it after the base cancellation.
        /// </summary>
        private void Reset()
        {
            stepID = 0;
            previewEntities = null;
            selectedSpline = null;
            basepoint.Complete = false;
            OGdesigner.PreviewEnd();
        }

        /// <summary>
        /// Handles the mouse up.
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        /// <returns>bool.</returns>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click while selecting ends selection: control jumps to the basepoint step,
            // and StepCompleted picks the spline from whatever was selected.
            if (currentStep == select && e.Button == MouseButtons.Right)
            {
                if (selectedEntities.Count == 0)
                {
                    Execute();
                }
                stepID = 2;
                currentStep = steps[stepID];
                StepCompleted();
                currentStep.Begin();

            }
            else
            {
                if (e.Button == MouseButtons.Right)
                {
                    // Once a break point has been picked, a right-click only clears the selection
                    // and preview and does not run Execute.
                    if (basepointPicked)
                    {
                        OGdesigner.SelectedClear();
                        OGdesigner.PreviewEnd();
                        OGdesigner.Draw();
                        return true;
                    }
                    return Execute();
                }
                else
                {
                    // Outside the selection step, each left-click records a pick point. The point
                    // computed by the last mouse move is reused if there is one; otherwise it is
                    // picked now from the click position.
                    if (currentStep != select)
                    {
                        //  Get the currentPickPoint Vector
                        if (currentPickPoint == null)
                        {
                            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
                        }
                        //  add the onplan/pick point to the list
                        pickPointDatas.Add(currentPickPoint);
                    }
                    return base.HandleMouseUp(e);
                }
            }
            return false;
        }

        /// <summary>
        /// Handles the mouse move.
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        /// <returns>bool.</returns>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // The preview is rebuilt from scratch on every move, but only once a spline is locked;
            // before that, the base handling applies.
            if (selectedSpline != null)
            {
                //  redraw preview each time start and end are needed.
                OGdesigner.PreviewStart();
                OGdesigner.SelectedAdd(selectedSpline);
                //  Get the current PickPoint data ready for actuall polyline points added
                currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);

                Vector3 cursor = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
                Vector3 online = new Vector3();
                int segment = 0;
                OGdesigner.PickPointAdd(pickPointDatas);
                // The cursor is projected to 3D and matched against the sampled curve. The nearest
                // sample is drawn as a red cross and its t value is shown in the status bar.
                double Tvalue = GetTvalueFromCoord(cursor, selectedSpline.CombinedKnotsCps, ref online, ref segment);
                BaseDesigner.Drawing.Point p = new BaseDesigner.Drawing.Point(online, OGdesigner.PreviewId()) { Color = Color.Red, Style = BaseDesigner.Drawing.Point.PointStyle.CROSS };
                OGdesigner.PreviewAdd(p);
                OGdesigner.Draw();
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Tip, string.Format("{1} - t {0}", Tvalue, StatusBarName));
                return true;
            }
            return base.HandleMouseMove(e);
        }

        /// <summary>
        /// Treats knotsAndCps as consecutive groups of four points, each a cubic Bezier segment
        /// (start, two control points, end), and samples every segment at t = 0, 0.01, 0.02 and so
        /// on while below 1.0. The sample closest to the cursor in the XY plane wins: its point
        /// goes to online, its segment index to segment, and its t is returned. With 8 points there
        /// are two segments, so a best sample at i = 4, t = 0.37 yields segment 1 and 0.37.
        /// </summary>
        private double GetTvalueFromCoord(Vector3 cursor, Vector3[] knotsAndCps,
            ref Vector3 online, ref int segment)
        {
            double t = 0.0;
            double distanceToCursor = double.MaxValue;

            // Z is zeroed because the curve samples are built with Z = 0, so distance is measured
            // in the plane only.
            cursor.Z = 0;
            // If the point count is not a multiple of four, nothing is sampled: the method returns
            // 0 and leaves online and segment as the caller passed them.
            if (knotsAndCps.Length % 4 == 0)
            {
                //for each segment of the multi-segment curve
                for (int i = 0; i < knotsAndCps.Length; i += 4)
                {
                    //for each position along the current segment (0.0 <= t < 1.0)
                    for (double time = 0.0; time < 1.0; time += 0.01)
                    {
                        // Cubic Bernstein form (1-t)^3 P0 + 3(1-t)^2 t P1 + 3(1-t) t^2 P2 + t^3
                        // P3, applied per axis. At t = 0 it equals P0.
                        double Cx = (Math.Pow((1.0 - time), 3) * knotsAndCps[i].X) +
                                    (3.0 * Math.Pow((1.0 - time), 2) * time * knotsAndCps[i + 1].X) +
                                    (3.0 * (1.0 - time) * Math.Pow(time, 2) * knotsAndCps[i + 2].X) +
                                    (Math.Pow(time, 3) * knotsAndCps[i + 3].X);
                        double Cy = (Math.Pow((1.0 - time), 3) * knotsAndCps[i].Y) +
                                    (3.0 * Math.Pow((1.0 - time), 2) * time * knotsAndCps[i + 1].Y) +
                                    (3.0 * (1.0 - time) * Math.Pow(time, 2) * knotsAndCps[i + 2].Y) +
                                    (Math.Pow(time, 3) * knotsAndCps[i + 3].Y);
                        Vector3 curvePoint = new Vector3(Cx, Cy, 0);
                        double distance = Vector3.Distance(cursor, curvePoint);
                        // Strict less-than keeps the earliest sample when two samples are equally
                        // close.
                        if (distance < distanceToCursor)
                        {
                            distanceToCursor = distance;
                            online = curvePoint;
                            t = time;
                            segment = i / 4;
                        }
                    }

                }
            }
            return t;
        }

        /// <summary>
        /// Starts the command.
        /// </summary>
        public override void Start()
        {
            if (selectedEntities.Count() == 0)
            {
                stepID = 0;
            }
            else
            {
                OGdesigner.SelectedClear();
                // With more than one preselected entity and a Spline first, the command starts at
                // the repeat step with the selection highlighted.
                if (selectedEntities.Count > 1 && selectedEntities.FirstOrDefault() is Spline)
                {
                    stepID = 1;
                    basepoint.hint = string.Format("{0} - Select break point", StatusBarName);
                    OGdesigner.SelectedAdd(selectedEntities);

                }
                OGdesigner.Draw();
            }
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        /// <summary>
        /// Reset the command.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            Reset();
        }

        /// <summary>
        /// Applies the command logic for the specified entities
        /// </summary>
        public override bool Execute()
        {
            OGdesigner.SelectedClear();
            OGdesigner.PreviewEnd();
            // Both a locked spline and a completed break point are needed; otherwise only a status
            // message is shown.
            if (selectedSpline != null && basepoint.Complete)
            {
                Vector3 online = new Vector3();
                int segment = 0;
                // Recomputes the nearest curve point from the stored click location, which gives
                // the segment and t for the new break.
                double Tvalue = GetTvalueFromCoord(basepoint.Location, selectedSpline.CombinedKnotsCps, ref online, ref segment);
                double length = Connection.MeasureSplineLength(selectedSpline.CombinedKnotsCps, segment);

                if (length > 0.0)
                {
                    breakWidth = 1.0 / length;
                }

                // The undo snapshot is taken before the spline changes and the redo snapshot
                // after, so both states are recorded. Removing and later re-adding the entities
                // makes the scene pick up the new breaks.
                undoRedo.CreateUndo(selectedEntities);
                OGdesigner.SceneRemove(selectedEntities);

                var newBreak = new LineBreak(segment, Tvalue, breakWidth);
                // The Breaks list is created on first use.
                if (selectedSpline.Breaks == null)
                {
                    selectedSpline.Breaks = new List<LineBreak>();
                    selectedSpline.Breaks.Add(newBreak);
                }
                else
                {
                    // Breaks are kept in ascending order of Time. The new break goes before the
                    // first existing break with a larger Time, so with times 0.2 and 0.6 a new 0.4
                    // lands between them; equal or largest times are appended at the end.
                    bool added = false;

                    if (selectedSpline.Breaks.Count > 0)
                    {
                        for (int i = 0; i < selectedSpline.Breaks.Count; i++)
                        {
                            if (newBreak.Time < selectedSpline.Breaks[i].Time)
                            {
                                selectedSpline.Breaks.Insert(i, newBreak);
                                added = true;
                                break;
                            }
                        }
                    }

                    if (!added)
                        selectedSpline.Breaks.Add(newBreak);
                }

                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem(null);

                OGdesigner.SceneAdd(selectedEntities, true);

                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Command, string.Format("{1} - Spline Break added at t={0} ", Tvalue, StatusBarName));
            }
            else
            {
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Command, string.Format("{0} - Not enough information to create break", StatusBarName));
            }

            OGdesigner.Draw();
            return true;
        }
    }
}
