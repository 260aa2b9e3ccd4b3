/*
 * Lets the user draw an axis-aligned rectangle by picking two corners. The constructor sets up two
 * snapped corner steps, and Start begins whichever step stepID points to. Each mouse move redraws
 * the preview: earlier picks, the cursor pick point and, once the first corner is set, a
 * rubber-band outline with a displacement prompt. StepCompleted calls Execute when the second
 * corner is done. Execute turns the corners into a centre, length and width, creates the entity
 * with undo and redo records, and otherwise reports why nothing was made.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static IXRARIX.OpenGLDesigner.OpenGLDesigner;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Rectangle")]
    public class Rectangle2pt : baseOpenGLCommand
    {
        #region variables and properties

        /// <summary>
        /// Pick data from the latest mouse move. If no move happened yet, HandleMouseUp picks at
        /// the click location against the earlier picks instead.
        /// </summary>
        protected PickPointData currentPickPoint;
        /// <summary>
        /// Picks from earlier left clicks. They are drawn again as preview points on every move.
        /// </summary>
        protected List<PickPointData> pickPointDatas = new List<PickPointData>();
        protected BasepointStep pt1;
        protected BasepointStep pt2;
        /// <summary>
        /// When true, each preview rectangle also gets dimension annotations. Nothing shown here
        /// sets it, so it stays false.
        /// </summary>
        protected bool showPreviewDimensions;
        #endregion

        #region constructor and steps
        public Rectangle2pt(OpenGLDesigner designer) : base(designer)
        {
            _id = 7;
            _name = "Rectangle2pt";
            _shortcutKey = "h2";
            base.StatusBarName = "RECTANGLE";
            DefineSteps();
            //defaults
            aColor = Color.Black;
            aLineStyle = new LineStyle(1, LineStyle.openGLStyles.SOLID);
        }

        [Browsable(true)]
        [DisplayName("Color")]
        [Description("Color")]
        public Color aColor { get; set; }

        [Browsable(true)]
        [DisplayName("Line Style")]
        public LineStyle aLineStyle { get; set; }

        [Browsable(true)]
        [DisplayName("Fill Style")]
        public FillStyle aFillStyle { get; set; }

        /// <summary>
        /// Both steps use the same GetBasepoint handler with snapping on. Their order in the list
        /// is the pick order, and they are kept as fields so the preview and Execute can read their
        /// Location and Complete.
        /// </summary>
        protected void DefineSteps()
        {
            pt1 = new BasepointStep(this, BaseCommand.StatusTypes.Prompt,
                string.Format("{0} - Left-click first corner", StatusBarName), "GetBasepoint");
            pt2 = new BasepointStep(this, BaseCommand.StatusTypes.Prompt,
                string.Format("{0} - Left-click second corner", StatusBarName), "GetBasepoint");

            pt2.UseSnap = pt1.UseSnap = true;
            steps = new List<OperationStep>() { pt1, pt2 };
        }


        #endregion


        /// <summary>
        /// Runs after each step finishes. After the first corner nothing happens here; only a
        /// finished second corner commits the rectangle.
        /// </summary>
        protected override void StepCompleted()
        {
            ////Execute after second pick
            if (pt2.Complete)
            {
                Execute();
            }
        }

        /// <summary>
        /// A left click stores the pick data so later moves snap and preview against earlier
        /// corners; the stored point is the one from the last mouse move when there was one.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right click ends the command early. With fewer than two corners, Execute reports
            // Command Canceled.
            if (e.Button == MouseButtons.Right)
            {
                Execute();
            }
            if (e.Button == MouseButtons.Left)
            {
                if (currentPickPoint == null)
                {
                    currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
                }
                pickPointDatas.Add(currentPickPoint);
            }
            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // Restarts the preview each move so only the current rubber-band rectangle is shown.
            OGdesigner.PreviewStart();
            OGdesigner.PreviewStart();
            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y);

            //show previous points in preview - vertices previously clicked
            OGdesigner.PickPointAdd(pickPointDatas);

            PickPointDisplay(currentPickPoint);

            DrawCursorPickPoint(currentPickPoint, e);

            // The cursor's pick point acts as the moving second corner for both the outline and
            // the displacement.
            Vector3 corner2 = currentPickPoint.Point;

            if (pt1.Complete)
            {
                // Closed outline of the axis-aligned rectangle with corners pt1 and the cursor, on
                // Z=0.
                List<Vector3> poly = new List<Vector3>() { pt1.Location, new Vector3(pt1.Location.X, corner2.Y, 0), corner2, new Vector3(corner2.X, pt1.Location.Y, 0), pt1.Location };

                Polyline prev = new Polyline(OGdesigner.PreviewId(), poly.ToArray());

                prev.Color = previewColor;
                prev.Style = aLineStyle;
                prev.Closed = true;
                prev.Fill = aFillStyle;
                OGdesigner.PreviewAdd(prev);


                if (showPreviewDimensions)
                {
                    AddDimensionsToPreviewLine(prev);
                }


            }
            OGdesigner.Draw();
            // The prompt shows the vector difference between the cursor and the first corner. For
            // example, (1,1) and a cursor at (4,3) show a displacement of 3 in X and 2 in Y.
            if (pt1.Complete)
            {
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Prompt,
                string.Format("{1} - Left-click second corner - Displacement: {0:N2}",
                corner2 - pt1.Location, StatusBarName));
            }
            return true;
        }

        public override void Start()
        {
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Start,
                        string.Format("{0} - Command Started", StatusBarName));
            // stepID must be a valid index into steps; 0 starts at the first corner.
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        public override void Cancel()
        {
            // The preview is ended before the base cancel so no rubber-band outline stays on
            // screen.
            OGdesigner.PreviewEnd();
            base.Cancel();
        }

        public override bool Execute()
        {
            // Ending the preview first means that in every outcome only real scene entities stay
            // drawn.
            OGdesigner.PreviewEnd();
            if (pt1.Complete && pt2.Complete)
            {
                // Rectangle is stored by centre, length along X and width along Y. Example:
                // corners (0,0) and (4,2) give centre (2,1), length 4, width 2.
                double length = Math.Abs(pt1.Location.X - pt2.Location.X);
                double width = Math.Abs(pt1.Location.Y - pt2.Location.Y);

                // A zero-length side creates nothing and records no undo item.
                if (length > 0 && width > 0)
                {
                    // Z is set to 0 whatever depth the picked corners had.
                    Vector3 midpt = new Vector3((pt1.Location.X + pt2.Location.X) / 2,
                        (pt1.Location.Y + pt2.Location.Y) / 2, 0);

                    // A null undo snapshot records that nothing existed before the rectangle.
                    undoRedo.CreateUndo(null);

                    IXRARIX.BaseDesigner.Drawing.Rectangle r = designer.EntManager.CreateRectangle(midpt, length,
                        width, aColor, aLineStyle);

                    r.Fill = aFillStyle;
                    OGdesigner.SceneAdd(new Entity[] { r }, true);

                    // The new rectangle becomes the only selection, which is exactly what the redo
                    // snapshot then records.
                    selectedEntities.Clear();
                    selectedEntities.Add(r);

                    // Redo holds the new rectangle; the empty undo snapshot means undo just
                    // removes it.
                    undoRedo.CreateRedo(selectedEntities);
                    CreateUndoItem();

                    RaiseCommandStatusChanged(BaseCommand.StatusTypes.Finish,
                        string.Format("{2} - Created Rectangle {0} by {1}", r.Width, r.Length, StatusBarName));
                }
                else
                {
                    RaiseCommandStatusChanged(BaseCommand.StatusTypes.Finish,
                        string.Format("{0} - Rectangle not created, 0 length side", StatusBarName));
                }
            }
            else
            {
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Finish,
                        string.Format("{0} - Command Canceled", StatusBarName));
            }

            // Drawing after the status update shows the scene with either the new entity or just
            // the cleared preview.
            OGdesigner.Draw();
            return true;

        }
    }
}
