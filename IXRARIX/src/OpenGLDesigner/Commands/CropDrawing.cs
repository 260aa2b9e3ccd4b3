/*
 * Lets the user crop a placed layout drawing by choosing the drawing and then two corners of a
 * rectangle, which becomes that drawing's clipping path. Start checks the entities that are
 * already selected. If one belongs to a LayoutDrawingPageItem, it jumps straight to the
 * first-corner step; if not, it begins at the selection step, and StepCompleted makes the same
 * jump once something is picked. After the first corner is set, mouse moves draw a rubber-band
 * rectangle. A right-click release runs Execute, which clamps the rectangle to the drawing's
 * placed bounds and swaps the drawing's scene data inside an undo/redo pair.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using IXRARIX.OpenGLDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.PrintPageDesigner.PageItems;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Crop Drawing")]
    public class CropDrawing : basePrintCommand
    {
        /// <summary>
        /// Stays null until a selected entity maps to a LayoutDrawingPageItem. Execute leaves the
        /// scene untouched while it is null.
        /// </summary>
        protected LayoutDrawingPageItem drawing;

        protected SelectionStep select;
        protected RepeatStep repeat;
        protected BasepointStep pt1;
        protected BasepointStep pt2;

        public CropDrawing(PrintPageDesigner.PrintDesigner designer)
            : base(designer)
        {
            _id = 4;
            _name = "CropDrawing";
            _shortcutKey = "kk";

            StatusBarName = "CROP DRAWING";
            showEndButton = true;

            DefineSteps();
        }

        private void DefineSteps()
        {
            select = new SelectionStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click to select Drawing", StatusBarName), "Select");
            select.UseGlobalFilters = false;

            // The repeat step wraps the selection step. StepCompleted treats completion of either
            // step the same way.
            repeat = new RepeatStep(select, this, StatusTypes.Prompt, string.Format("{0} - Left-click to select Drawing", StatusBarName), "GetBasepoint",1);

            pt1 = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click first corner of crop window", StatusBarName), "GetBasepoint");
            pt2 = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click second corner", StatusBarName), "GetBasepoint");
            // Snapping is off for both corners, so the crop window follows the raw picked points.
            pt2.UseSnap = pt1.UseSnap = false;

            // The order matters. Index 2 is the first corner, and Start and StepCompleted jump to
            // steps[2] once a drawing is known.
            steps = new List<OperationStep>() { select, repeat, pt1, pt2 };
        }

        protected override void StepCompleted()
        {
            if (currentStep == select || currentStep == repeat)
            {
                // Only the first selected entity whose page item is a layout drawing is used; the
                // break ignores any others. Both selection steps are marked complete so the step
                // sequence resumes at the first corner.
                foreach (Entity ent in selectedEntities)
                {

                    BasePageItem pageItem = PrintDesigner.PageItems.GetPageItemFromEntities(ent);
                    if (pageItem != null && pageItem is LayoutDrawingPageItem)
                    {
                        drawing = (LayoutDrawingPageItem)pageItem;

                        stepID = 2;
                        currentStep = steps[stepID];

                        select.Complete = true;
                        repeat.Complete = true;
                        currentStep.Begin();
                        break;
                    }
                }

                // This prompt is raised after the loop whether or not a drawing was found.
                RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{0} - Left-click to select Drawing to crop", StatusBarName));


            }
        }



        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click release finishes early. Execute still requires both corners and a
            // drawing, and reports a cancel otherwise.
            if (e.Button == MouseButtons.Right)
            {
                Execute();
            }

            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            if (pt1.Complete)
            {
                OGdesigner.PreviewStart();

                // This local pt2 is the cursor position, not the second-corner step. It acts as
                // the opposite corner: first corner (0,0) and cursor (4,3) give the closed path
                // (0,0),(0,3),(4,3),(4,0),(0,0).
                Vector3 pt2 = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
                List<Vector3> pts = new List<Vector3>() { pt1.Location, new Vector3(pt1.Location.X, pt2.Y, 0), pt2, new Vector3(pt2.X, pt1.Location.Y, 0), pt1.Location };
                Polyline entity = new Polyline(OGdesigner.PreviewId(), pts.ToArray());
                entity.Color = previewColor;
                Polyline poly = entity;

                OGdesigner.PreviewAdd(new Entity[] { poly });
                OGdesigner.Draw();

            }
            else
            {
                base.HandleMouseMove(e);
            }
            return true;
        }

        public override void Start()
        {
            RaiseCommandStatusChanged(StatusTypes.Started, string.Format("{0} - Command Started", StatusBarName));

            foreach (Entity ent in selectedEntities)
            {

                BasePageItem pageItem = PrintDesigner.PageItems.GetPageItemFromEntities(ent);
                if (pageItem != null && pageItem is LayoutDrawingPageItem)
                {
                    drawing = (LayoutDrawingPageItem)pageItem;

                    stepID = 2;
                    currentStep = steps[stepID];

                    select.Complete = true;
                    repeat.Complete = true;
                    currentStep.Begin();
                    break;
                }
            }

            // Reached when the loop above found no layout drawing among the selected entities, so
            // the user is asked to pick one.
            if (!select.Complete)
            {
                currentStep = steps[0];
                currentStep.Begin();
                RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{0} - Left-click to select Drawing to crop", StatusBarName));
            }
        }

        public override bool Execute()
        {
            // The rubber-band preview ends in both branches.
            OGdesigner.PreviewEnd();

            if (pt1.Complete && pt2.Complete && drawing != null)
            {
                undoRedo.CreateUndo();

                List<Vector3> vertices = new List<Vector3>();

                Vector3 offset = new Vector3(0, 0, 0);
                // The vertices use the same corner order as the preview. The offset is zero, so
                // the points are the picked locations unchanged.
                vertices.Add(pt1.Location + offset);//LL
                vertices.Add(new Vector3(pt1.Location.X, pt2.Location.Y, 0) + offset);//UL
                vertices.Add(pt2.Location + offset);//UR
                vertices.Add(new Vector3(pt2.Location.X, pt1.Location.Y, 0) + offset);//LR
                vertices.Add(pt1.Location + offset);//Close

                // The box is scaled about the origin by the instance's shape scale and then moved
                // to the instance basepoint. For example, width 10 at scale 0.5 becomes 5 wide.
                // Each vertex is then pulled into the box. A box that is null, or has zero width
                // or length, skips the clamping.
                IXRARIX.BaseDesigner.Drawing.Rectangle box = drawing.BoundingBox();
                if (box != null && box.Width > 0 && box.Length > 0)
                {
                    Vector3 origin = new Vector3();
                    box.Scale(origin, drawing.BlockInstance.ShapeScale, drawing.BlockInstance.ShapeScale);
                    box.Move(drawing.BlockInstance.Basepoint);
                    for (int i = 0; i < vertices.Count; i++)
                    {
                        vertices[i] = VisualMath.FitPointInRectangle(vertices[i], box);
                    }
                }
                Polyline path = new Polyline(-1, vertices.ToArray());

                // The old draw data leaves the scene before Update, and the draw data produced
                // with the new clipping path is added afterwards.
                OGdesigner.SceneRemove(drawing.DrawData);
                drawing.ClippingPath = path;
                drawing.Update();
                OGdesigner.SceneAdd(drawing.DrawData, true);

                // CreateUndo before the edit and CreateRedo after it bracket the change that
                // CreateUndoItem records.
                undoRedo.CreateRedo();
                CreateUndoItem();
                RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Layout Added", StatusBarName));
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Command Canceled", StatusBarName));
            }

            OGdesigner.Draw();
            return true;
        }
    }
}
