/*
 * Places a switch schedule for one switch id on the print page. Start takes the id from the
 * optional parameter and cancels when none of zero or more is found. It then builds a preview item
 * without a basepoint and begins the single basepoint step. HandleMouseMove drags that preview as
 * a block. StepCompleted is empty, so in this file placement runs when a right-click calls Execute
 * after the point is taken. Execute then builds the item at pt1, adds it to the page list and the
 * scene, and records undo and redo. When the schedule produces no draw data, it reports that
 * information is missing.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Place a Switch Schedule on print page
    /// </summary>
    [DisplayName("Place Switch Schedule")]
    public class PlaceSwitchSchedule : basePrintCommand
    {
        private Vector3 lastLocation;
        protected BasepointStep pt1;

        /// <summary>
        /// Switch schedule ID
        /// </summary>
        private int SwitchID { get; set; } = -1;

        public PlaceSwitchSchedule(PrintPageDesigner.PrintDesigner designer)
            : base(designer)
        {
            _id = 4;
            _name = "PlaceSwitchSchedule";
            _shortcutKey = "pr";
            StatusBarName = "PLACE SWITCH SCHEDULE";

            DefineSteps();
        }

        private void DefineSteps()
        {
            pt1 = new BasepointStep(this, StatusTypes.INFO, string.Format("{0} - Left-click to place", StatusBarName), "GetBasepoint");
            steps = new List<OperationStep> { pt1 };
        }

        protected override void StepCompleted()
        {
            
        }        

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click runs Execute. It places the schedule if pt1 is complete, and otherwise
            // reports a cancel.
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

            // The preview block is built once, from the entities Start created.
            if (previewEntities != null && baseBlock == null)
            {
                List<Display.Entities.Entity> ents = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
                baseBlock = ents.FirstOrDefault() as Display.Entities.Block;
                OGdesigner.PreviewAdd(baseBlock);
            }

            if (baseBlock != null)
            {
                // The previous instance is deleted and a new one is added at the pick's display
                // point, so one copy follows the cursor.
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

        BaseDesigner.Drawing.Entity[] CreatePanelPageItem(bool isPreview)
        {
            SwitchScheduleItem ps = new SwitchScheduleItem(PrintDesigner.PageItems);
            ps.switchID = SwitchID;
            // Only the placed item receives pt1.Location. The preview keeps the basepoint the item
            // starts with, and its position on screen comes from the block instance.
            if (!isPreview)
            {
                ps.Basepoint = pt1.Location;
            }            
            ps.Update();
            if (!isPreview)
            {
                PrintDesigner.PageItems.ItemList.Add(ps);                
            }
            else
            {
                // The preview item is not added to the page list. Its draw data is removed from
                // the entity manager so it appears only as the preview block.
                PrintDesigner.EntManager.RemoveEntities(ps.DrawData);
            }
            return ps.DrawData;
        }

        public override void Start()
        {
            if (!string.IsNullOrEmpty(OptionalParameter))
            {
                int switchID = -1;
                // "12" gives id 12. Non-numeric text parses to 0, which passes the check and
                // selects id 0. "-3" leaves the id at -1, so the command cancels.
                int.TryParse(OptionalParameter, out switchID);
                if (switchID > -1)
                {
                    SwitchID = switchID;
                }
            }

            if (SwitchID < 0)
            {
                Cancel();
                return;
            }

            base.RaiseCommandStatusChanged(StatusTypes.NORMAL, string.Format("{0} - Place Switch Schedule Started", StatusBarName));
            currentStep = steps[stepID];
            // The preview is built before the step begins, because HandleMouseMove builds its
            // block from previewEntities.
            previewEntities = CreatePanelPageItem(true);
            currentStep.Begin();
        }

        public override void Cancel()
        {
            OGdesigner.EntManager.RemoveEntities(previewEntities);
            OGdesigner.PreviewEnd();
            base.Cancel();
        }

        public override bool Execute()
        {
            // Preview entities and the selection are cleared before either branch runs.
            OGdesigner.EntManager.RemoveEntities(previewEntities);
            OGdesigner.PreviewEnd();
            selectedEntities.Clear();            

            if (pt1.Complete)
            {
                // The undo snapshot is taken before the item is created. The redo snapshot is
                // recorded only once the item has reached the scene.
                undoRedo.CreateUndo(null);

                Entity[] list = CreatePanelPageItem(false);

                //create entity
                if (list == null)
                {
                    base.RaiseCommandStatusChanged(StatusTypes.WARNING, string.Format("{0} - Not enough information to generate schedule", StatusBarName));
                    return false;
                }

                OGdesigner.SceneAdd(list);
                undoRedo.CreateRedo(null);
                CreateUndoItem(null);

                base.RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("{0} - Command Finished", StatusBarName));
            }
            else
            {
                // With no point picked, nothing is created and only a canceled status is raised.
                base.RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("{0} - Command Canceled", StatusBarName));
            }

            OGdesigner.Draw();
            return true; ;
        }
    }
}
