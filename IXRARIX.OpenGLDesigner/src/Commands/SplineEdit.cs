/*
 * Lets the user reshape one spline interactively. A left click selects a spline, and QuickMove
 * stores a DeepCopy of it; dragging, knot insertion, knot removal and the Space flip all act on
 * that copy while a preview shows it. Mouse down finds a grabbed point or a segment midpoint
 * within 1% of gldesigner.lastExtents, mouse move applies incremental deltas, and mouse up ends
 * the drag. Right-click calls Execute, which writes the copy's arrays back into the selected
 * entity under an undo item, or cancels if nothing moved. Clicking another entity hands both
 * entities to a Select command.
 */
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Spline Edit")]
    public class SplineEdit : baseOpenGLCommand
    {
        /// <summary>
        /// Holds the constructor's designer; it is read for lastExtents when sizing pick distances.
        /// </summary>
        private OpenGLDesigner gldesigner;
        private SelectionStep select;
        /// <summary>
        /// Index into selectedSpline.CombinedKnotsCps of the point being dragged, or -1 when none.
        /// HandleMouseDown sets it to a multiple of four.
        /// </summary>
        private int cpStart = -1;
        /// <summary>
        /// Pointer position from the previous mouse event, with Z forced to 0. Moves are applied as
        /// the difference from it, so it must be updated after each move.
        /// </summary>
        private Vector3 lastLocation;
        /// <summary>
        /// Working copy made by DeepCopy in QuickMove. Edits go to it, and Execute writes its
        /// arrays back to the entity in selectedEntities with the same ID.
        /// </summary>
        private Spline selectedSpline;
        /// <summary>
        /// True while a point is grabbed. HandleMouseMove drags only when this is set, and
        /// HandleMouseUp clears it.
        /// </summary>
        private bool cpStartFound = false;
        /// <summary>
        /// Set by any drag, insert, removal or flip. Execute commits only when it is true and
        /// cancels otherwise.
        /// </summary>
        private bool somethingMoved = false;
        /// <summary>
        /// Midpoints of each four-entry group of the preview spline, rebuilt by drawPreviewPoints.
        /// HandleMouseDown tests clicks against them to insert a knot.
        /// </summary>
        private List<Vector3> AddKnotPoints = new List<Vector3>();
        /// <summary>
        /// True after a left click while no spline is held. Execute does nothing while it is set,
        /// and QuickMove clears it once a spline is taken.
        /// </summary>
        private bool stillSelecting = false;
        /// <summary>
        /// Z offset for the preview spline and the midpoint markers.
        /// </summary>
        private int zPlane = 11;
        protected List<OpenGLDesigner.PickPointData> pickPointDatas = new List<OpenGLDesigner.PickPointData>();

        #region constructor
        public SplineEdit(OpenGLDesigner designer) : base(designer)
        {
            _id = 5;
            _name = "SplineEdit";
            _shortcutKey = "se";
            // Right-click is handled by HandleMouseUp, which calls Execute.
            this.CanBeRepeatedWithRightClick = false;
            base.StatusBarName = "WIRE EDIT";
            gldesigner = designer;
            DefineSteps();
        }

        private void DefineSteps()
        {
            select = new SelectionStep(this, BaseCommand.StatusTypes.Start,
                string.Format("{0} - Left-click to select spline, right-click to complete, press spacebar to flip wire",
                StatusBarName), "Select");
            steps = new List<OperationStep>() { select };
        }

        /// <summary>
        /// Takes the first Spline in selectedEntities, stores a DeepCopy of it as the working
        /// spline, previews it and clears the selecting state. Other entity types are skipped, and
        /// if none is a Spline nothing changes.
        /// </summary>
        public void QuickMove()
        {
            foreach (Entity entity in selectedEntities)
            {
                if (entity is Spline)
                {
                    Spline s = (Spline)entity;
                    selectedSpline = (Spline)s.DeepCopy();
                    drawPreviewPoints(selectedSpline);
                    stillSelecting = false;
                            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Prompt, string.Format("{0} - Drag handles or press SPACE to flip wire",
                        StatusBarName));
                    OGdesigner.UI.RaiseUISelectSidePanel(SidePanelTypes.Properties);
                    break;
                }
            }
        }
        #endregion

        #region key down

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (selectedSpline != null)
                {
                    // Cancel clears the designer selection and preview before the Erase command
                    // takes over with the working spline.
                    Cancel();
                    Erase erase = new Erase(OGdesigner);
                    OGdesigner.SelectedClear();
                    erase.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    OGdesigner.SetCurrentCommand(erase);
                    erase.QuickErase(new Entity[] { selectedSpline });
                }
            }
            else if (e.KeyCode == Keys.Space)
            {
                ////Flips which side the wire appears on
                if (selectedSpline != null)
                {
                    // Flipping applies only to a single-segment spline with two knots and two
                    // control points. Each control point is mirrored across the straight line
                    // through the two knots.
                    if (selectedSpline.Knots.Length == 2 &&
                        selectedSpline.ControlPoints.Length == 2)
                    {
                        if (selectedSpline.Knots[0].X == selectedSpline.Knots[1].X)
                        {
                            // The chord is vertical, so the mirror is across x = knot X and X
                            // becomes 2*kx - cx. Example: knot X 5 and control point X 7 give 3.
                            selectedSpline.ControlPoints[0] =
                                new Vector3(2 * selectedSpline.Knots[0].X - selectedSpline.ControlPoints[0].X,
                                selectedSpline.ControlPoints[0].Y,
                                selectedSpline.ControlPoints[0].Z);
                            selectedSpline.ControlPoints[1] =
                                new Vector3(2 * selectedSpline.Knots[1].X - selectedSpline.ControlPoints[1].X,
                                selectedSpline.ControlPoints[1].Y,
                                selectedSpline.ControlPoints[1].Z);
                        }
                        else
                        {
                            // Slope and intercept of the chord. The knots' X values differ on this
                            // branch, so the divisor is non-zero.
                            double m = (selectedSpline.Knots[1].Y - selectedSpline.Knots[0].Y) /
                                (selectedSpline.Knots[1].X - selectedSpline.Knots[0].X);
                            double b = selectedSpline.Knots[0].Y - m * selectedSpline.Knots[0].X;
                            selectedSpline.ControlPoints[0] = ReflectAcrossLine(m, b, selectedSpline.ControlPoints[0]);
                            selectedSpline.ControlPoints[1] = ReflectAcrossLine(m, b, selectedSpline.ControlPoints[1]);
                        }
                        // Rebuilds the combined array from the changed control points before the
                        // preview draws it.
                        selectedSpline.CreateCombinedKnotsCps();
                        somethingMoved = true;
                        drawPreviewPoints(selectedSpline);
                    }
                }
            }
            //So it doesnt reset since we are pressing the modifier key again
            else if (e.Shift)
            {
                // Redrawing lets the knot markers switch style, since drawPreviewPoints draws
                // circles while shiftKeyState is set and crosses otherwise.
                bool ret = base.HandleKeyUp(e);
                drawPreviewPoints(selectedSpline);
                return ret;
            }
            return base.HandleKeyDown(e);
        }

        public override bool HandleKeyUp(KeyEventArgs e)
        {
            bool ret = base.HandleKeyUp(e);
            // Releasing Shift redraws so the markers return to the non-Shift style.
            if (e.KeyData == Keys.ShiftKey)
            {
                drawPreviewPoints(selectedSpline);
            }
            return ret;
        }

        /// <summary>
        /// Mirrors p across y = m*x + b in the XY plane and keeps Z. Example: m = 1, b = 0, p = (2,
        /// 0) gives x = (0*2 + 0 - 0)/2 = 0 and y = (0*0 + 4 + 0)/2 = 2, so the result is (0, 2).
        /// </summary>
        public static Vector3 ReflectAcrossLine(double m, double b, Vector3 p)
        {
            //https://math.stackexchange.com/a/1703625
            double x = (((1 - m * m) * p.X) + (2 * m * p.Y) - (2 * m * b)) / (m * m + 1);
            double y = (((m * m - 1) * p.Y) + (2 * m * p.X) + (2 * b)) / (m * m + 1);

            return new Vector3(x, y, p.Z);
        }

        #endregion

        #region mouse move

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            try
            {
                // Drags only while a point is grabbed; otherwise the event falls through to the
                // base handler.
                if (cpStartFound && cpStart >= 0)
                {
                    Vector3 point = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
                    point.Z = 0;

                    // The grabbed entry is matched by value against ControlPoints. If it equals
                    // one, that control point moves; otherwise the entry is treated as a knot.
                    if (selectedSpline.ControlPoints.Contains(
                        selectedSpline.CombinedKnotsCps[cpStart]))
                    {
                        int controlPointIndex = 0;
                        for (int i = 0; i < selectedSpline.ControlPoints.Length; i++)
                        {
                            if (selectedSpline.ControlPoints[i] ==
                                selectedSpline.CombinedKnotsCps[cpStart])
                            {
                                controlPointIndex = i;
                                break;
                            }
                        }

                        // With more than two control points, the first and last are not moved
                        // directly: index 0 becomes 1 and the last index becomes the one before
                        // it. Example: with 4 control points, index 3 becomes 2.
                        if (selectedSpline.ControlPoints.Length > 2)
                        {
                            if (controlPointIndex == selectedSpline.ControlPoints.Length - 1)
                            {
                                controlPointIndex--;
                            }
                            else if (controlPointIndex == 0)
                            {
                                controlPointIndex++;
                            }
                        }
                            selectedSpline.MoveControlPoint(
                                controlPointIndex, point - lastLocation);
                        somethingMoved = true;
                    }
                    else
                    {
                        // If no knot equals the grabbed entry, the index stays 0.
                        int knotIndex = 0;
                        for (int i = 0; i < selectedSpline.Knots.Length; i++)
                        {
                            if (selectedSpline.Knots[i] ==
                                selectedSpline.CombinedKnotsCps[cpStart])
                            {
                                knotIndex = i;
                                break;
                            }
                        }
                        selectedSpline.MoveClosetInternalKnot(knotIndex, point - lastLocation);
                        somethingMoved = true;
                    }
                    // Storing the new position makes the next event's delta incremental rather
                    // than measured from the grab point.
                    lastLocation = point;
                    drawPreviewPoints(selectedSpline);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any failure during a drag reports the error and cancels the whole edit, and the
                // base handler still runs afterwards.
                designer.UI.HandleError("Error during spline edit", ex, "");
                Cancel();
            }

            return base.HandleMouseMove(e);
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // There is no working spline yet, so the base handler performs the selection and
                // QuickMove then takes a Spline from it if there is one.
                if (selectedSpline == null)
                {
                    stillSelecting = true;
                    base.HandleMouseUp(e);
                    QuickMove();
                }

                else
                {
                    stillSelecting = false;
                    // A mouse up after a grab only ends the drag.
                    if (cpStartFound)
                    {
                        cpStartFound = false;
                    }
                    else
                    {
                        // A plain click on another spline hands control to a Select command with
                        // both splines in selectedEntities.
                        List<uint> entids = OGdesigner.PickGetEntityIds(e.X, e.Y);
                        if (entids.Count > 0 && entids[0] > 0)
                        {
                            Spline entid = OGdesigner.EntManager.GetEntity((int)entids[0]) as Spline;

                            if (entid != null && entid.ID != selectedSpline.ID)
                            {
                                OGdesigner.SelectedClear();
                                OGdesigner.HiLiteClear();
                                OGdesigner.PreviewEnd();
                                OGdesigner.Draw();

                                Select selectCommand = new Select(OGdesigner);
                                selectCommand.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                                selectedEntities.Add(entid);
                                selectedEntities.Add(selectedSpline);
                                selectCommand.QuickSelect(selectedEntities, true);
                                return true;
                            }
                        }
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                Execute();
            }
            // Returns false on every path except the switch to Select.
            return false;
        }
        #endregion

        #region mouse down

        public override bool HandleMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left &&
                selectedSpline != null)
            {
                // The click position is flattened to Z = 0. Distances below are 2D, so the zPlane
                // Z of the midpoints does not matter.
                Vector3 correctedLocation = OGdesigner.PickGetLocationOnly(e.X, e.Y);
                correctedLocation = new Vector3(correctedLocation.X, correctedLocation.Y, 0);
                // The pick radius is 1% of the last view extents, e.g. 5 units when lastExtents is
                // 500. Each closer hit shrinks it, so the nearest point wins.
                double dist = .01 * gldesigner.lastExtents;
                int x = 0;
                int indexToAddTo = -1;
                foreach (Vector3 v in AddKnotPoints)
                {
                    
                    // x is incremented before the test, so indexToAddTo is the group index plus
                    // one. For example, the midpoint of group 0 inserts the new knot at Knots[1],
                    // between Knots[0] and the old Knots[1].
                    x++;
                    double d = Vector3.Distance2D(correctedLocation, v);
                    if (d < dist)
                    {
                        dist = d;
                        lastLocation = correctedLocation;
                        indexToAddTo = x;
                    }
                }

                if (indexToAddTo > -1)
                {
                    List<Vector3> spots = new List<Vector3>(selectedSpline.Knots);
                    spots.Insert(indexToAddTo, lastLocation);
                    selectedSpline.Knots = spots.ToArray();
                    // Control points are cleared, and the combined array is rebuilt from the knots
                    // alone.
                    selectedSpline.ControlPoints = new Vector3[0];
                    selectedSpline.CreateCombinedKnotsCps();
                    drawPreviewPoints(selectedSpline);
                    // Grabs the inserted knot so the drag that follows moves it. For example,
                    // inserting at Knots[2] sets cpStart to 8, the start of the third group of
                    // four.
                    cpStart = indexToAddTo * 4;
                    cpStartFound = true;
                    lastLocation = correctedLocation;
                    somethingMoved = true;
                    if (selectedSpline.Breaks != null)
                    {
                        selectedSpline.Breaks.Clear();
                    }
                }
                else
                {
                    dist = 0.01 * gldesigner.lastExtents;
                    // Otherwise looks for the nearest existing point at combined indices 4, 8, 12
                    // and so on. Index 0 is not tested, which matches the markers drawn in
                    // drawPreviewPoints.
                    for (int i = 4; i < selectedSpline.CombinedKnotsCps.Length; i += 4)
                    {
                        double d = Vector3.Distance2D(correctedLocation, selectedSpline.CombinedKnotsCps[i]);
                        if (d < dist)
                        {
                            dist = d;
                            cpStart = i;
                            cpStartFound = true;
                            lastLocation = correctedLocation;
                        }
                    }
                    if (cpStartFound)
                    {
                        // Shift-click removes the matched knot by value (the first equal entry in
                        // Knots) and drops the control points, leaving nothing grabbed.
                        if (shiftKeyState && cpStart >= 0)
                        {
                            List<Vector3> toremove = new List<Vector3>(selectedSpline.Knots);
                            toremove.Remove(selectedSpline.CombinedKnotsCps[cpStart]);
                            selectedSpline.Knots = toremove.ToArray();
                            selectedSpline.ControlPoints = new Vector3[0];
                            selectedSpline.CreateCombinedKnotsCps();
                            drawPreviewPoints(selectedSpline);
                            cpStart = -1;
                            cpStartFound = false;
                            somethingMoved = true;
                            return base.HandleMouseDown(e);
                        }
                    }
                }
                // Nothing was grabbed or inserted. A click on another entity, passed through the
                // project's selection filters when they are enabled, switches to Select with that
                // entity and the working spline.
                if (!cpStartFound)
                {
                    List<uint> entids = OGdesigner.PickGetEntityIds(e.X, e.Y);
                    if (entids.Count > 0 && entids[0] > 0)
                    {
                        List<EntityManager.SelectionFilter> filters = new List<EntityManager.SelectionFilter>()
                        {
                            EntityManager.SelectionFilter.LayoutAndDevice,
                            EntityManager.SelectionFilter.Other
                        };

                        if (Project.Project.Instance.settings.UseSelectionFilters)
                        {
                            filters = 
                                new List<EntityManager.SelectionFilter>(Project.Project.Instance.settings.SelectionFilter);
                        }
                        else
                        {
                            filters = null;
                        }

                        Entity toswapto = OGdesigner.EntManager.FilterEntSelection((int)entids[0], filters == null ? null : filters.ToArray(), true);


                        if (toswapto != null && entids[0] != 0 && toswapto.ID != selectedSpline.ID)
                        {
                            Select selectnewcommand = new Select(OGdesigner);
                            OGdesigner.SelectedClear();
                            OGdesigner.PropertyPanel.SetEntityProperties(null);
                            OGdesigner.PreviewEnd();
                            selectnewcommand.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                            // A fresh set replaces selectedEntities, so only these two entities
                            // are handed to the new Select command.
                            selectedEntities = new HashSet<Entity>();
                            selectedEntities.Add(selectedSpline);
                            selectedEntities.Add(toswapto);

                            foreach (Entity selent in selectedEntities)
                            {
                                selectnewcommand.selectedEntities.Add(selent);
                            }

                            OGdesigner.SetCurrentCommand(selectnewcommand);
                        }

                    }
                }
            }
            return base.HandleMouseDown(e);
        }
        #endregion

        #region draw points

        /// <summary>
        /// Rebuilds the whole preview from realSpline: a copy offset by zPlane, a marker at each
        /// combined index that is a non-zero multiple of four, and a circle at the t = 0.5 point of
        /// each group of four. Those circle positions also refill AddKnotPoints. A null spline
        /// draws nothing.
        /// </summary>
        private void drawPreviewPoints(Spline realSpline)
        {
            if (realSpline != null)
            {
                OGdesigner.PreviewStart();
                Spline drawingSpline = new Spline(OGdesigner.PreviewId(), realSpline.CombinedKnotsCps.ToArray());
                drawingSpline.Move(new Vector3(0, 0, zPlane));
                drawingSpline.Color = previewColor;
                OGdesigner.PreviewAdd(drawingSpline);
                for (int i = 1; i < (drawingSpline.CombinedKnotsCps.Length / 4); i++)
                {
                    Point p = new Point(drawingSpline.CombinedKnotsCps[i * 4], OGdesigner.PreviewId());
                    p.Color = previewColor;
                    p.Style = shiftKeyState ? Point.PointStyle.CIRCLE : Point.PointStyle.XCROSS;
                    OGdesigner.PreviewAdd(p);
                }
                //To add to the spots
                AddKnotPoints.Clear();
                for (int i = 0; i < (drawingSpline.CombinedKnotsCps.Length / 4); i++)
                {
                    Vector3[] subsetSpline = drawingSpline.CombinedKnotsCps.Skip(i * 4).Take(4).ToArray();
                    // Each group of four is evaluated as its own temporary spline at t = 0.5,
                    // created with id -1.
                    Vector3 mid = new Spline( -1, subsetSpline).SplineLineAtTime(.5);
                    mid.Z = zPlane;
                    AddKnotPoints.Add(mid);
                    Point p = new Point(mid, OGdesigner.PreviewId());
                    p.Color = previewColor;
                    p.Style = Point.PointStyle.CIRCLE;
                    OGdesigner.PreviewAdd(p);
                }
                OGdesigner.Draw();
            }
        }
        #endregion

        #region cancel, start, execute
        /// <summary>
        /// Resets the designer selection, highlight, preview and property panel. The working spline
        /// itself is left as is, since the entity only changes in Execute.
        /// </summary>
        public override void Cancel()
        {
            OGdesigner.SelectedClear();
            OGdesigner.HiLiteClear();
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();
            OGdesigner.PropertyPanel.SetEntityProperties(null);
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Cancel, string.Format("{0} - Command Canceled", StatusBarName));
        }

        public override void Start()
        {
            if (selectedEntities.Count() == 0)
            {
                stepID = 0;
            }
            else
            {
                // Only one step is defined, so the select step begins with the preselection;
                // editing starts through QuickMove.
                stepID = 0;
                OGdesigner.SelectedAdd(selectedEntities);
                OGdesigner.Draw();
            }
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        /// <summary>
        /// Does nothing while stillSelecting. Otherwise it commits when somethingMoved and cancels
        /// when not, and it returns true on every path.
        /// </summary>
        public override bool Execute()
        {
            if (!stillSelecting)
            {
                if (somethingMoved)
                {
                    OGdesigner.SelectedClear();
                    OGdesigner.HiLiteClear();
                    OGdesigner.PreviewEnd();
                    // The undo snapshot is taken before the write-back and the redo snapshot after
                    // it, both from selectedEntities.
                    undoRedo.CreateUndo(selectedEntities);
                    // The entities leave the scene during the change and are re-added after the
                    // undo item is built.
                    OGdesigner.SceneRemove(selectedEntities);

                    // Write-back goes to the selected entity with the edited copy's ID; the edited
                    // copy's arrays replace the original's.
                    Spline s = selectedEntities.FirstOrDefault(en => en.ID == selectedSpline.ID) as Spline;
                    if (s != null)
                    {
                        s.Knots = selectedSpline.Knots;
                        s.ControlPoints = selectedSpline.ControlPoints;
                        s.CombinedKnotsCps = selectedSpline.CombinedKnotsCps;
                    }

                    // When wire length labels are shown, they are synced to the edited entities
                    // and any changed labels are replaced in the scene.
                    if (designer.EntManager.WireLengthLabels.ShowWireLabels)
                    {
                        EntityChanges ec = designer.EntManager.WireLengthLabels.SyncLabels(selectedEntities);
                        if (ec.HasChanges)
                        {
                            OGdesigner.SceneRemove(ec.CombinedModifiedAdded);
                            OGdesigner.SceneAdd(ec.CombinedModifiedAdded, true);
                        }
                    }

                    undoRedo.CreateRedo(selectedEntities);
                    CreateUndoItem();
                    OGdesigner.SceneAdd(selectedEntities, true);
                    OGdesigner.Draw();
                    OGdesigner.PropertyPanel.SetEntityProperties(null);
                    RaiseCommandStatusChanged(BaseCommand.StatusTypes.Finish, string.Format("{1} - Edited {0} objects",
                              selectionCount, StatusBarName));
                }
                else
                {
                    Cancel();
                }
            }
            return true;
        }
        #endregion
    }
}
