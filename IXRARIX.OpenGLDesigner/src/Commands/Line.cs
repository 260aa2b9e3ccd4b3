/*
 * An interactive command that draws a polyline from vertices the user left-clicks and finishes on
 * right-click. Each mouse move resolves the cursor to a pick point through the designer and
 * redraws a preview polyline from the collected Points plus that pick point. Each move also
 * reports the displacement from the last vertex. A left-click hands the event to the basepoint
 * step and records the pick point, and StepCompleted appends it as a vertex. Backspace removes the
 * last vertex, and Execute turns the vertices into a scene entity with the chosen color and style,
 * wrapped in undo/redo records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using System.Drawing;
using System.ComponentModel;

namespace IXRARIX.OpenGLDesigner.Commands
{
    using PickPointData = IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData;
    using PickPointType = IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointType;
    public class Line : baseOpenGLCommand
    {
        /// <summary>
        /// Set to Polyline; Activator.CreateInstance builds preview entities from it with an id and
        /// a point array, and it is passed to CreateLine for the final entity.
        /// </summary>
        protected Type cmdType;

        protected BasepointStep basepoint;
        protected RepeatStep repeat;

        /// <summary>
        /// The last resolved pick point, refreshed on every mouse move; it stays null if the user
        /// clicks before any move, which is why the click handlers resolve it themselves in that
        /// case.
        /// </summary>
        protected PickPointData currentPickPoint;
        protected List<Vector3> Points;
        /// <summary>
        /// Screen position of the last left-click, used by StepCompleted to resolve a pick point
        /// when none is current.
        /// </summary>
        public int positionX;
        public int positionY;
        private Color lineColor;
        private LineStyle lineStyle;

        private bool lineStarted
        {
            get { return Points.Count() > 0; }
        }
        /// <summary>
        /// Pick points of each click, passed to PickGetPointData and re-added through PickPointAdd
        /// on each redraw; undo drops the last entry here and in Points together.
        /// </summary>
        protected List<PickPointData> pickPointDatas = new List<PickPointData>();

        public Line(OpenGLDesigner designer)
        : base(designer)
        {
            _id = 4;
            _name = "Line";
            _shortcutKey = "l";
            StatusBarName =  "LINE";
            showEndButton = true;
            DefineSteps();

            cmdType = typeof(Polyline);
            Points = new List<Vector3>();
            lineColor = Color.Black;
            lineStyle = new LineStyle(1, LineStyle.openGLStyles.SOLID);
        }
        [Browsable(true),
        DisplayName("Color"),
        Description("Color of line")]
        public Color LineColor
        {
            get
            {
                return lineColor;
            }
            set
            {
                // Only assigns the field; no notification is raised on change.
                if (lineColor != value)
                {
                    lineColor = value;
                }
            }
        }
        [Browsable(true),
        DisplayName("Style"),
        Description("Thickness and pattern")]
        public LineStyle LineStyle
        {
            get
            {
                return lineStyle;
            }
            set
            {
                // A style equal in both Style and Thickness keeps the existing instance.
                if (lineStyle.Style != value.Style ||lineStyle.Thickness != value.Thickness)
                {
                    lineStyle = value;
                }
            }
        }

        private void DefineSteps()
        {

            basepoint = new BasepointStep(this,
                BaseCommand.StatusTypes.Info,
                string.Format("{0} - Left-click first vertex", StatusBarName),
                "GetBasepoint");

            // The repeat step is built on basepoint with the same handler name, and steps runs
            // basepoint first and then repeat.
            repeat = new RepeatStep(basepoint, this,
                BaseCommand.StatusTypes.Info,
                string.Format("{0} - Left-click next vertex or right-click to complete", StatusBarName),
                "GetBasepoint", 1);
            steps = new List<OperationStep> { basepoint, repeat };

        }

        /// <summary>
        /// Appends the current pick point unless it equals the last vertex, so two clicks on the
        /// same snapped point add one vertex; undo becomes available once there are two vertices.
        /// </summary>
        protected override void StepCompleted()

        {
            if (currentPickPoint == null)
            {
                currentPickPoint = OGdesigner.PickGetPointData(positionX, positionY, pickPointDatas, (List<Vector3>)null);
            }
            if (Points.Count > 0)
            {
                if (Points.Last() != currentPickPoint.Point)
                {
                    Points.Add(currentPickPoint.Point);
                }
            }
            else
            {
                Points.Add(currentPickPoint.Point);
            }

            if (Points != null && Points.Count() > 1)
            {
                HasUndoableSteps = true;
            }
        }

        /// <summary>
        /// Acts only with at least two vertices: 3 vertices become 2 and the preview is rebuilt,
        /// while 2 become 1 and no preview is drawn, since one point has no segment.
        /// </summary>
        public override void UndoStep()
        {
            if (Points != null && Points.Count() > 1)
            {
                pickPointDatas.RemoveAt(pickPointDatas.Count() - 1);
                Points.RemoveAt(Points.Count() - 1);
                OGdesigner.PreviewStart();
                if (Points.Count > 1)
                {

                    Polyline temp = (Polyline)Activator.CreateInstance(cmdType, OGdesigner.PreviewId(), Points.ToArray());
                    temp.Color = previewColor;
                    OGdesigner.PreviewAdd(new Entity[] { temp });
                }
                OGdesigner.PickPointAdd(pickPointDatas);
                OGdesigner.Draw();
            }

            // With one vertex or none left, including a Backspace pressed with fewer than two, the
            // whole command is cancelled.
            if (Points != null && Points.Count() > 1)
            {
                HasUndoableSteps = true;
            }
            else
            {
                HasUndoableSteps = false;
                Cancel();
            }
        }
        /// <summary>
        /// Rewinds to the first step and forgets the vertices.
        /// </summary>
        private void Reset()
        {
            stepID = 0;
            Points.Clear();
        }

        /// <summary>
        /// A right-click finishes through Execute. A left-click stores its position, lets the
        /// basepoint step handle it, then records the pick point in pickPointDatas and in the
        /// step's ReferencePoints.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return Execute();
            }
            else if (e.Button == MouseButtons.Left)
            {
                positionX = e.X;
                positionY = e.Y;

                bool result = basepoint.HandleMouseUp(e);

                if (currentPickPoint == null)
                {
                    currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas, null);
                }
                pickPointDatas.Add(currentPickPoint);
                basepoint.ReferencePoints.Add(currentPickPoint.Point);
                return result;
            }
            else
                return base.HandleMouseUp(e);
        }
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // The preview is rebuilt from scratch on every move; the cursor's pick point and the
            // stored pick points are redrawn before the polyline.
            OGdesigner.PreviewStart();
            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas, null);
            PickPointDisplay(currentPickPoint);
            DrawCursorPickPoint(currentPickPoint, e);

            OGdesigner.PickPointAdd(pickPointDatas);

            if (Points.Count > 0)
            {
                // A copy, so the cursor point only extends the preview and never enters Points.
                List<Vector3> temppoints = new List<Vector3>(Points);
                temppoints.Add(currentPickPoint.Point);
                Polyline temp = (Polyline)Activator.CreateInstance(cmdType, OGdesigner.PreviewId(), temppoints.ToArray());
                temp.Color = previewColor;
                temp.Style = LineStyle;
                OGdesigner.PreviewAdd(new Entity[] { temp });
            }
            OGdesigner.Draw();
            if (Points.Count > 0)
            {
                // With the last vertex at (1, 2) and the cursor at (4, 6), the status shows
                // "3.000, 4.000".
                Vector3 delta = currentPickPoint.Point - Points[Points.Count - 1];
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Info,
                    string.Format("{2} - Left-click next vertex or right-click to complete - Displacement: {0:N3}, {1:N3}", delta.X, delta.Y, StatusBarName));
            }
            return true;
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Back)
            {
                UndoStep();
                return true;
            }
            return base.HandleKeyDown(e);
        }

        public override void Start()
        {
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Input, string.Format("{0} - Command Started", StatusBarName));
            currentStep = steps[stepID];
            currentStep.Begin();
        }
        public override void Cancel()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();
            base.Cancel();
            Reset();
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Canceled, string.Format("{0} - Command Canceled", StatusBarName));
        }

        public override bool Execute()
        {
            // The undo snapshot is taken before the scene changes.
            undoRedo.CreateUndo(null);
            OGdesigner.PreviewEnd();
            // With fewer than two vertices nothing is created and the status reports a cancel;
            // either way, true is returned.
            if (Points.Count > 1)
            {
                Polyline temp = designer.EntManager.CreateLine(cmdType, Points.ToArray(), LineColor, LineStyle, -1);

                OGdesigner.SceneAdd(new Entity[] { temp }, true);

                // The new entity becomes the sole selection, and that selection is what the redo
                // record captures.
                selectedEntities.Clear();
                selectedEntities.Add(temp);
                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem(null);
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Complete, string.Format("{1} - Line or Polygon Created with {0} vertices", Points.Count(), StatusBarName));
            }
            else
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Complete, string.Format("{0} - Command Canceled", StatusBarName));
            OGdesigner.Draw();
            return true;
        }
    }
}
