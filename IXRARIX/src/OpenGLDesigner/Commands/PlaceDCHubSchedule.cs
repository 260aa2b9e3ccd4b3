/*
 * Places a DC hub schedule table on the print page for one product insert taken from a drawing.
 * Start reads a drawing id and an entity id from the optional parameter and resolves the product
 * insert. It then builds a preview item, whose draw data HandleMouseMove turns into a block that
 * follows the cursor. Completing the single basepoint step, or a right-click, runs Execute, which
 * ends the preview. If the point was taken, Execute builds the real item, adds it to the page item
 * list and the scene, and records undo and redo.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Place a DCHubSchedule table on page
    /// </summary>
    [DisplayName("Place DCHUB Schedule")]
    public class PlaceDCHubSchedule : basePrintCommand
    {
        private Vector3 lastLocation;
        /// <summary>
        /// The only step. Its Location becomes the schedule basepoint, and its Complete flag
        /// decides whether Execute places the schedule or reports a cancel.
        /// </summary>
        protected BasepointStep pt1;
        /// <summary>
        /// Drawing id paired with the product insert, set in Start and passed to every schedule
        /// item this command builds.
        /// </summary>
        private DrawingEntity dchub;

        public PlaceDCHubSchedule(PrintPageDesigner.PrintDesigner designer)
            : base(designer)
        {
            _id = 4;
            _name = "PlaceDCHubSchedule";
            _shortcutKey = "pdchub";
            StatusBarName = "PLACE DCHUB SCHEDULE";
            DefineSteps();
        }

        private void DefineSteps()
        {
            pt1 = new BasepointStep(this, StatusTypes.INFO, string.Format("{0} - Left-click to place", StatusBarName), "GetBasepoint");
            steps = new List<OperationStep> { pt1 };
        }

        protected override void StepCompleted()
        {
            // Placement happens as soon as the basepoint is picked, with no further click.
            if (pt1.Complete)
            {
                Execute();
            }
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click before a point is picked reaches Execute with pt1 incomplete, which
            // reports the command as canceled.
            if (e.Button == MouseButtons.Right)
            {
                Execute();
            }

            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStartFrame();

            OpenGLDesigner.PickPointData data = OGdesigner.PickGetPointData(e.X, e.Y);
            base.PickPointDisplay(data);
            
            // The preview block is built only once, from the entities Start created. Later moves
            // only replace the block instance.
            if (previewEntities != null && baseBlock == null)
            {
                List<Display.Entities.Entity> ents = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
                baseBlock = ents.FirstOrDefault() as Display.Entities.Block;
                OGdesigner.PreviewAdd(baseBlock);
            }

            if (baseBlock != null)
            {
                // The previous instance is deleted and a new one is added under a fresh preview
                // id, so only one copy follows the cursor.
                if (blockInstanceId > 0)
                {
                    OGdesigner.PreviewDelete(blockInstanceId);
                }

                blockInstanceId = OGdesigner.PreviewId();
                Display.Entities.BlockInstance b2 = new Display.Entities.BlockInstance(blockInstanceId, new Display.Entities.Data.Plane(data.PointDisp), baseBlock.AppId);
                OGdesigner.PreviewAdd(b2);
            }

            OGdesigner.Draw();
            lastLocation = data.Point;
            base.RaiseCommandStatusChanged(StatusTypes.INFO, string.Format("{1} - Left-click to select location: {0:N2}", data.Point, StatusBarName));
            return true;
        }

        BaseDesigner.Drawing.Entity[] CreatePageItem(bool isPreview)
        {
            // In preview mode the basepoint is read from pt1 before any point has been picked.
            DCHubSchedule DCHubSchedule = new DCHubSchedule(PrintDesigner.PageItems, dchub);
            DCHubSchedule.Basepoint = pt1.Location;
            DCHubSchedule.Update();
            if (!isPreview)
            {
                PrintDesigner.PageItems.ItemList.Add(DCHubSchedule);                
            }
            else
            {
                // The preview item is not added to the page list. Its draw data is removed from
                // the designer's entity manager so it appears only through the preview block.
                designer.EntManager.RemoveEntities(DCHubSchedule.DrawData);
            }
            return DCHubSchedule.DrawData;
        }

        public override void Start()
        {
            if (!string.IsNullOrEmpty(OptionalParameter))
            {
                // For example, "3,42" looks up entity 42 in drawing 3. With any other number of
                // parts, no lookup is done, dchub stays unset and the command still starts.
                string[] pts = OptionalParameter.Split(',');
                if (pts.Length == 2)
                {
                    int drawingId = -1;
                    int entityId = -1;
                    // A part that fails to parse becomes 0 and is then looked up as id 0.
                    int.TryParse(pts[0], out drawingId);
                    int.TryParse(pts[1], out entityId);
                    BaseDesigner.Project.BaseDesignerData dd = IXRARIX.Project.Project.Instance.GetDrawingData(drawingId);
                    if (dd == null || dd.EntMgr == null)
                    {
                        Cancel();
                        return;
                    }

                    // Only a ProductInsert is accepted; any other entity type, or none, cancels
                    // the command.
                    BaseDesigner.Drawing.ProductInsert lo = dd.EntMgr.GetEntity(entityId) as BaseDesigner.Drawing.ProductInsert;
                    if (lo == null)
                    {
                        Cancel();
                        return;
                    }
                    dchub = new DrawingEntity(drawingId,  lo);
                }
            }
            else
            {
                Cancel();
                return;
            }

            base.RaiseCommandStatusChanged(StatusTypes.NORMAL, string.Format("{0} - Command Started", StatusBarName));
            currentStep = steps[stepID];
            // The preview must exist before the step begins, because HandleMouseMove builds its
            // block from previewEntities.
            previewEntities = CreatePageItem(true);
            currentStep.Begin();
        }

        public override void Cancel()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();
            base.Cancel();
        }

        public override bool Execute()
        {
            // The preview is ended and its entities removed on both the place and the cancel path.
            OGdesigner.PreviewEnd();
            OGdesigner.EntManager.RemoveEntities(previewEntities);

            if (pt1.Complete)
            {
                // The undo snapshot is taken before the item is added and the redo snapshot after
                // it, so one undo reverses both the page list addition and the scene addition.
                undoRedo.CreateUndo(null);

                Entity[] DCHubSchedule = CreatePageItem(false);

                //create entity
                OGdesigner.SceneAdd(DCHubSchedule);
                selectedEntities.Clear();

                undoRedo.CreateRedo(null);
                CreateUndoItem(null);

                base.RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("{0} - Command Finished", StatusBarName));
            }
            else
            {
                designer.EntManager.RemoveEntities(previewEntities);
                base.RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("{0} - Command Canceled", StatusBarName));
            }
            OGdesigner.Draw();
            return true; ;
        }
    }
}
