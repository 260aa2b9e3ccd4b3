/*
 * Places an SOO2Description notes item on the print page at a picked point. Start needs no
 * parameter; it builds a preview item and begins the single basepoint step. HandleMouseMove drags
 * the preview's draw data as a block under the cursor. Completing the step runs Execute, which
 * ends the preview. If the point was taken, Execute creates the real item, adds it to the page
 * list and the scene, and records undo and redo. A right-click before picking reports a cancel.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Place SOO Notes")]
    public class PlaceSOODescription : basePrintCommand
    {
        private Vector3 lastLocation;
        protected BasepointStep pt1;

        public PlaceSOODescription(PrintPageDesigner.PrintDesigner designer)
            : base(designer)
        {
            _id = 4;
            _name = "PlaceSOODescription";
            _shortcutKey = "pwd";
            StatusBarName = "PLACE SOO NOTES";
            DefineSteps();
        }

        private void DefineSteps()
        {
            pt1 = new BasepointStep(this, StatusTypes.INFO, string.Format("{0} - Left-click to place", StatusBarName), "GetBasepoint");
            steps = new List<OperationStep> { pt1 };
        }

        protected override void StepCompleted()
        {
            // The notes are placed as soon as the basepoint is picked.
            if (pt1.Complete)
            {
                Execute();
            }
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click with no point picked reaches Execute's cancel branch.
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
            
            // The preview block is built once, from the entities Start created. Later moves only
            // swap the instance.
            if (previewEntities != null && baseBlock == null)
            {
                List<Display.Entities.Entity> ents = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
                baseBlock = ents.FirstOrDefault() as Display.Entities.Block;
                OGdesigner.PreviewAdd(baseBlock);
            }

            if (baseBlock != null)
            {
                // The previous instance is deleted and a new one is added under a fresh preview
                // id, so a single copy follows the cursor.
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
            // The item is positioned at pt1.Location. In preview mode that is read before a point
            // has been picked.
            SOO2Description soo = new SOO2Description(PrintDesigner.PageItems) { Basepoint = pt1.Location };
            soo.Update();
            if (!isPreview)
            {
                PrintDesigner.PageItems.ItemList.Add(soo);                
            }
            else
            {
                // The preview item is not added to the page list. Its draw data is removed from
                // the entity manager so it appears only through the preview block.
                designer.EntManager.RemoveEntities(soo.DrawData);
            }
            return soo.DrawData;
        }

        public override void Start()
        {
            base.RaiseCommandStatusChanged(StatusTypes.NORMAL, string.Format("{0} - Command Started", StatusBarName));
            currentStep = steps[stepID];
            // The preview is created before the step begins, because HandleMouseMove builds its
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
            // The preview is ended and its entities removed whichever branch follows.
            OGdesigner.PreviewEnd();
            OGdesigner.EntManager.RemoveEntities(previewEntities);

            if (pt1.Complete)
            {
                // The undo snapshot is taken before the item is created. The redo snapshot is
                // recorded only when the item has draw data.
                undoRedo.CreateUndo(null);

                Entity[] soo = CreatePageItem(false);

                //create entity
                if (soo != null)
                {
                    OGdesigner.SceneAdd(soo);
                    selectedEntities.Clear();

                    undoRedo.CreateRedo(null);
                    CreateUndoItem(null);
                }
                else
                {
                    base.RaiseCommandStatusChanged(StatusTypes.WARNING, string.Format("{0} - Command Finished", StatusBarName));
                    OGdesigner.Draw();
                    return false;
                }
                base.RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("{0} - Command Finished", StatusBarName));
            }
            else
            {
                // Cancel path: no item is created and a canceled status is raised.
                designer.EntManager.RemoveEntities(previewEntities);
                base.RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("{0} - Command Canceled", StatusBarName));
            }
            OGdesigner.Draw();
            return true; ;
        }
    }
}
