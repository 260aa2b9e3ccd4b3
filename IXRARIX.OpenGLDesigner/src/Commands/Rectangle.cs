/*
 * Draws a rectangle from three clicks: the first two fix one side, and the third fixes the length
 * of the other side, projected onto the perpendicular through the second point. Left-clicks go
 * through the basepoint and repeat steps, and each completed step adds the current pick point to
 * Points; the third point triggers Execute. HandleMouseMove previews a line after one point and
 * the full closed, filled outline after two. Execute turns the three points into a rectangle
 * entity with centre, width, length and orientation, records undo and redo, and selects it.
 * Right-click calls Execute at any point.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class Rectangle : baseOpenGLCommand
    {
        protected BasepointStep basepoint;
        protected RepeatStep repeat;
        /// <summary>
        /// Clicked vertices in order; the third one triggers Execute.
        /// </summary>
        protected List<Vector3> Points;
        /// <summary>
        /// Screen position of the last left-click, used when StepCompleted has no current pick
        /// point.
        /// </summary>
        protected int positionX, positionY;
        protected OpenGLDesigner.PickPointData currentPickPoint;
        protected bool showPreviewDimensions;
        /// <summary>
        /// The pick data of every left-click is kept here, passed to later picks and drawn as pick
        /// points.
        /// </summary>
        protected List<OpenGLDesigner.PickPointData> pickPointDatas = new List<OpenGLDesigner.PickPointData>();

        public Rectangle(OpenGLDesigner designer) : base(designer)
        {
            _id = (int)BaseDesigner.Commands.DesignerCommands.RectangleTool;
            _name = "Rectangle";
            _shortcutKey = "h1";
            StatusBarName = "RECTANGLE";

            showEndButton = true;

            DefineSteps();

            aColor = Color.Black;
            Points = new List<Vector3>();
            aLineStyle = new LineStyle((byte)1, BaseDesigner.Drawing.LineStyle.openGLStyles.SOLID);
        }

        /// <summary>
        /// True once the first vertex has been recorded.
        /// </summary>
        private bool lineStarted
        {
            get
            {
                return Points.Count() > 0;
            }
        }
#region Properties
        /// <summary>
        /// Gets or sets the fill style for the shapes to be created.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Fill Style")]
        public FillStyle aFillStyle { get; set; }

        /// <summary>
        /// Gets or sets the line style of the shapes to be created.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Style")]
        [System.ComponentModel.Description("Thickness and pattern")]
        public LineStyle aLineStyle { get; set; }

        /// <summary>
        /// Gets or sets the color for the entities drawn in the view.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Color")]
        [System.ComponentModel.Description("Color")]
        public Color aColor { get; set; }
#endregion

        protected void DefineSteps()
        {
            basepoint = new BasepointStep(this, BaseDesigner.Commands.BaseCommand.StatusTypes.Body, 
                string.Format("{0} - Left-click first vertex", StatusBarName), "GetBasepoint");
            repeat = new RepeatStep(basepoint, this, BaseDesigner.Commands.BaseCommand.StatusTypes.Body, 
                string.Format("{0} - Left-click next vertex", StatusBarName), 
                "GetBasepoint", 1);
            steps = new System.Collections.Generic.List<OperationStep>{ basepoint, repeat };
        }

        protected override void StepCompleted()
        {
            // With no pick point from a mouse move, one is computed from the last click position
            // against the existing vertices.
            if (currentPickPoint == null)
            {
                currentPickPoint = OGdesigner.PickGetPointData(positionX, positionY, Points);
            }

            Points.Add(currentPickPoint.Point);

            // The third click is replaced by its projection onto the line through Points[1] that
            // is perpendicular to the first side. For example, Points (0,0) and (4,0) with a click
            // at (7,3) store (4,3).
            if(Points.Count == 3)
            {
                //Recalc 3rd point and end
                var side1 = Points[1] - Points[0];
                // Rotating the side (x, y) by 90 degrees to (-y, x) gives the perpendicular
                // direction.
                var direction = new Vector3(-side1.Y, side1.X, 0);

                Points[2] = VisualMath.PointProjectedToLine(Points[1], Points[1] + direction, currentPickPoint.Point);

                Execute();
            }
        }

        protected void Reset()
        {
            // Returns to the first step with no vertices; Cancel calls this.
            stepID = 0;
            Points.Clear();
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return Execute();
            }
            else if (e.Button == MouseButtons.Left)
            {
                // Kept for StepCompleted, which may need to pick again from these coordinates.
                positionX = e.X;
                positionY = e.Y;
                if (currentPickPoint == null)
                {
                    currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
                }

                pickPointDatas.Add(currentPickPoint);
            }

            // Before the first vertex the basepoint step takes the click; after it, the current
            // step does.
            if (!lineStarted)
            {
                return basepoint.HandleMouseUp(e);
            }

            return currentStep.HandleMouseUp(e);
        }


        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStart();

            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
            PickPointDisplay(currentPickPoint);
            OGdesigner.PickPointAdd(pickPointDatas);

            DrawCursorPickPoint(currentPickPoint, e);

            if (Points.Count > 0)
            {
                var ps = new List<BaseDesigner.Drawing.Vector3>();
                ps.AddRange(Points);
                // With one vertex the preview is an open line from that vertex to the cursor.
                if(Points.Count == 1)
                {
                    ps.Add(currentPickPoint.Point);
                    var pl = new Polyline(OGdesigner.PreviewId(), ps.ToArray())
                    {
                        Color = previewColor,
                        Style = aLineStyle,
                    };
                    OGdesigner.PreviewAdd(pl);
                    if (showPreviewDimensions)
                    {
                        AddDimensionsToPreviewLine(pl);
                    }
                }
                else if (Points.Count == 2)
                {
                    //Complete rectangle
                    var side1 = Points[1] - Points[0];
                    var direction = new Vector3(-side1.Y, side1.X, 0);
                    var p2 = VisualMath.PointProjectedToLine(Points[1], Points[1] + direction, currentPickPoint.Point);
                    ps.Add(p2);
                    // The fourth corner is the projected point minus the first side; in the
                    // example above, (4,3) - (4,0) = (0,3).
                    ps.Add(p2 - (Points[1] - Points[0]));
                    ps.Add(Points[0]);

                    var pl = new Polyline(OGdesigner.PreviewId(), ps.ToArray())
                    {
                        Color = previewColor,
                        Style = aLineStyle,
                        Closed = true,
                        Fill = aFillStyle
                    };

                    OGdesigner.PreviewAdd(pl);
                    if (showPreviewDimensions)
                    {
                        AddDimensionsToPreviewLine(pl);
                    }
                }
            }

            OGdesigner.Draw();

            return true;
        }
        #region Start / Cancel / Execute
        public override void Start()
        {
            RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Start, 
                string.Format("{0} - Command Started", StatusBarName));

            currentStep = steps[stepID];
            currentStep.Begin();
        }

        public override void Cancel()
        {
            OGdesigner.PreviewEnd();
            base.Cancel();
            // Reset runs after the base cancel so the vertex list is empty for the next use.
            Reset();
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            // With fewer than three vertices, for example after an early right-click, nothing is
            // created and the command is reported as cancelled.
            if (Points.Count > 2)
            {
                undoRedo.CreateUndo(null);

                // The centre is the midpoint of the diagonal, the width is the second side and the
                // length is the first. For (0,0), (4,0) and (4,3) that gives centre (2,1.5), width
                // 3 and length 4.
                BaseDesigner.Drawing.Rectangle rect = designer.EntManager.CreateRectangle(
                    ((Points[2] - Points[0]) / 2) + Points[0],
                    Vector3.Distance(Points[2], Points[1]),
                    Vector3.Distance(Points[1], Points[0]),
                    aColor, aLineStyle);
                rect.Fill = aFillStyle;

                var v = (Points[1] - Points[0]);
                // Orientation is the first side's angle in degrees plus 90, so a side along +X
                // gives 90.
                var angle = Math.Atan2(v.Y, v.X) * 180 / Math.PI + 90;
                rect.Orientation = angle;
                
                OGdesigner.SceneAdd(new Entity[] { rect }, true);

                //Deselect all entities and select only the grouped ones.
                selectedEntities.Clear();
                selectedEntities.Add(rect);

                OGdesigner.Draw();
                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem();

                RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Complete, 
                    string.Format("{2} - Created Rectangle {0} by {1}", rect.Width, rect.Length, StatusBarName));                
            }
            else
            {
                RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Complete, 
                    string.Format("{0} - Command Canceled", StatusBarName));
            }
            return true;
        }
        #endregion
    }
}
