/*
 * Places one table page item with a single left-click: Start builds a throwaway copy of the item
 * whose draw entities become the preview. Mouse moves turn those entities into a display block
 * once and then move a single instance of it to the picked point. Completing the basepoint step,
 * or a right-click, calls Execute. Execute clears the preview and, only if a point was picked,
 * adds the real item to the page item list and scene inside one undo/redo record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.PrintPageDesigner;
using IXRARIX.BaseDesigner.Drawing;

using IXRARIX.PrintPageDesigner.PageItems;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Command to add SOO Configurator Table to the design
    /// </summary>
    /// 
    [System.ComponentModel.DisplayName("Place SOO Table")]
    public class PlaceSOOTable : basePrintCommand
    {
        private Vector3 lastLocation;
        /// <summary>
        /// The command's only step; its Complete flag decides in StepCompleted and in Execute
        /// whether a real item is created.
        /// </summary>
        protected BasepointStep pt1;
        /// <summary>
        /// Initialize new instance of PlaceSOOTable
        /// </summary>
        public PlaceSOOTable(PrintDesigner designer) : base(designer)
        {
            _id = 4;
            _name = "PlaceSOOTable";
            _shortcutKey = "pwd";
            StatusBarName = "PLACE SOO TABLE";
            // Steps must exist before Start, which reads steps[stepID].
            DefineSteps();
        }

        private void DefineSteps()
        {
            pt1 = new BasepointStep(this, BaseCommand.StatusTypes.Selected, String.Format("{0} - Left-click to place", StatusBarName), "GetBasepoint");
            steps = new List<IXRARIX.BaseDesigner.Commands.OperationStep>
            {   pt1 };
        }

        protected override void StepCompleted()
        {
            // With only one step, the first completed pick finishes the command at once.
            if (pt1.Complete) {
                Execute();
            }
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click before any pick reaches Execute with pt1 incomplete, so Execute takes
            // the cancel branch and creates nothing.
            if (e.Button == MouseButtons.Right)
            {
                Execute();
            }
            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStartFrame();

            IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData p = OGdesigner.PickGetPointData(e.X, e.Y);
            base.PickPointDisplay(p);

            // The block is built only once from the entities made in Start; later moves just
            // reposition an instance of it.
            if(previewEntities != null && baseBlock == null)
            {
                // if not already made block for preview, make it now as per extrusion surface command
                List<Display.Entities.Entity> l = IXRARIX.OpenGLDesigner.OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), this.previewColor, OGdesigner.showAttributePoints);
                baseBlock = l.FirstOrDefault() as Display.Entities.Block;
                OGdesigner.PreviewAdd(baseBlock);
            }

            if(baseBlock != null)
            {
                // allow only one instance at a time
                if(blockInstanceId > 0)
                {
                    // Deleting the previous instance before adding the new one keeps exactly one
                    // preview copy following the cursor.
                    OGdesigner.PreviewDelete(blockInstanceId);
                }

                blockInstanceId = OGdesigner.PreviewId();
                Display.Entities.BlockInstance param = new Display.Entities.BlockInstance(blockInstanceId, new Display.Entities.Data.Plane(p.PointDisp),
                   baseBlock.AppId);
                OGdesigner.PreviewAdd(param);
            }

            OGdesigner.Draw();
            lastLocation = p.Point;
            base.RaiseCommandStatusChanged(BaseCommand.StatusTypes.Selected, String.Format("{1} - Left-click to select location: {0:N2}", p.Point, StatusBarName));
            return true;
        }

        private Entity[] CreatePageItem(bool isPreview)
        {
            // Update is called after the basepoint is set so that DrawData holds the table's
            // entities at that location.
            SOO2ConfigTableItem item = new SOO2ConfigTableItem(PrintDesigner.PageItems) {
                Basepoint = pt1.Location,
            };
            item.Update();
            if (!isPreview)
            {
                PrintDesigner.PageItems.ItemList.Add(item);
            }
            else
            {
                // The preview copy's entities are handed to RemoveEntities and are never added to
                // the page item list, so the preview leaves no page item behind.
                designer.EntManager.RemoveEntities(item.DrawData);
            }

            return item.DrawData;
        }

        public override void Start()
        {
            base.RaiseCommandStatusChanged(BaseCommand.StatusTypes.Started, String.Format("{0} - Command Started", StatusBarName));
            currentStep = steps[this.stepID];
            // The preview entities must be built before the step begins so the first mouse move
            // can turn them into the display block.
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
            OGdesigner.PreviewEnd();
            // The preview entities are removed on both branches, before any real item is built.
            designer.EntManager.RemoveEntities(previewEntities);
            if (pt1.Complete)
            {
                //Begin Undo/Redo Section
                undoRedo.CreateUndo();
                Entity[] newEntities = CreatePageItem(false);
                //retrieve all created entities
                OGdesigner.SceneAdd(newEntities);
                selectedEntities.Clear();

                undoRedo.CreateRedo();
                //finish undo/redo
                CreateUndoItem();
                //End Undo/Redo Section

              
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Finished, String.Format("{0} - Command Finished", StatusBarName));
            }
            else
            {
                designer.EntManager.RemoveEntities(previewEntities);
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Finished, String.Format("{0} - Command Canceled", StatusBarName));
            }

            OGdesigner.Draw();
            return true;
        }
    }
}
