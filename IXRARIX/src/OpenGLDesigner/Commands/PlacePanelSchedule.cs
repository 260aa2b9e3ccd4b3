/*
 * Places a panel schedule page item on a print page, using a drawing ID and an entity ID passed in
 * through OptionalParameter. Start reads the IDs, or cancels if no parameter was given. It then
 * builds the item once as a preview, takes that item's entities back out of the entity manager,
 * and keeps them in previewEntities. Each mouse move turns those entities into a preview block,
 * created only once, and redraws one instance of it under the cursor. A right-click runs Execute,
 * which clears the preview and, if the basepoint step is complete, builds the real item at the
 * picked point and adds it to the page items and the scene inside one undo/redo pair.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.PageItems;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WinForm = System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Place Panel Schedule")]
    public class PlacePanelSchedule : basePrintCommand
    {
        /// <summary>
        /// Filled by Start from the first comma-separated field of OptionalParameter; stays -1 when
        /// that field is missing or not an integer, and is copied into PanelDrawingID of every item
        /// built.
        /// </summary>
        private int DrawingID { get; set; } = -1;
        /// <summary>
        /// Filled from the second field of OptionalParameter the same way, and copied into
        /// PanelEntityID.
        /// </summary>
        private int EntityID { get; set; } = -1;

        /// <summary>
        /// The command's only step; its Location becomes the real item's basepoint, and its
        /// Complete flag decides in Execute whether anything is placed.
        /// </summary>
        protected BasepointStep pt1;

        private Vector3 lastLocation;

        public PlacePanelSchedule(PrintDesigner designer) : base(designer)
        {
            _id = (int)DesignerCommandIDEnum.PlacePanelSchedule;
            _name = "PlacePanelSchedule";
            _shortcutKey = "pr";
            StatusBarName = "PLACE PANEL SCHEDULE";
            // Steps are defined here so that Start can index steps with stepID.
            DefineSteps();
        }

        private void DefineSteps()
        {
            pt1 = new BasepointStep(this, BaseDesigner.Commands.BaseCommand.StatusTypes.Temporary, string.Format("{0} - Left-click to place", StatusBarName), "GetBasepoint");
            steps = new List<BaseDesigner.Commands.OperationStep>() { pt1 };
        }

        protected override void StepCompleted()
        {
        }

        public override bool HandleKeyDown(WinForm.KeyEventArgs e)
        {
            return base.HandleKeyDown(e);
        }

        public override bool HandleMouseUp(WinForm.MouseEventArgs e)
        {
            // A right-click finishes the command through Execute; the event is still passed to the
            // base handler afterwards.
            if (e.Button == WinForm.MouseButtons.Right)
            {
                Execute();
            }

            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(WinForm.MouseEventArgs e)
        {
            OGdesigner.PreviewStartFrame();

            var pickPoint = OGdesigner.PickGetPointData(e.X, e.Y);

            PickPointDisplay(pickPoint);

            // The preview block definition is built only once, on the first move after Start has
            // set previewEntities; later moves reuse baseBlock.
            if (previewEntities != null && baseBlock == null)
            {
                var dispEnts = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
                baseBlock = dispEnts.FirstOrDefault() as Display.Entities.Block;
                OGdesigner.PreviewAdd(baseBlock);
            }

            if (baseBlock != null)
            {
                // The previous instance is deleted before a new ID is taken, so only one preview
                // copy follows the cursor; the check skips the delete on the first move, when no
                // instance exists yet.
                if (blockInstanceId > 0) OGdesigner.PreviewDelete(blockInstanceId);
                blockInstanceId = OGdesigner.PreviewId();

                var instance = new Display.Entities.BlockInstance(blockInstanceId, new Display.Entities.Data.Plane(pickPoint.PointDisp), baseBlock.AppId);
                OGdesigner.PreviewAdd(instance);
            }

            OGdesigner.Draw();

            lastLocation = pickPoint.Point;

            RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Temporary, string.Format("{1} - Left-click to select location: {0:N2}", pickPoint.Point, StatusBarName));

            return true;
        }

        /// <summary>
        /// Builds a PanelScheduleItem and returns its DrawData, which may be null. For a preview
        /// the item gets no basepoint, is not added to the page item list, and its entities are
        /// removed from the entity manager. For a real placement it is positioned at pt1, widened
        /// to its minimum width, and registered.
        /// </summary>
        private Entity[] CreatePanelPageItem(bool isPreview)
        {
            PanelScheduleItem pageItem = new PanelScheduleItem(PrintDesigner.PageItems);

            pageItem.PanelDrawingID = DrawingID;
            pageItem.PanelEntityID = EntityID;

            if (!isPreview)
            {
                // The basepoint is set before Update so that the draw data is generated at the
                // picked location.
                pageItem.Basepoint = pt1.Location;
            }
            pageItem.Update();
            if (!isPreview)
            {
                // The width is set only when the minimum overall width is positive; a zero or
                // negative value leaves the width as Update left it.
                if (pageItem.MinimumOverallWidth > 0)
                {
                    pageItem.UserWidth = pageItem.MinimumOverallWidth;
                }
                // An item that produced no draw data is not registered; Execute then gets null
                // back and reports failure.
                if (pageItem.DrawData != null)
                {
                    PrintDesigner.PageItems.ItemList.Add(pageItem);
                }
            }
            else
            {
                // The preview's entities are taken back out of the entity manager, so they exist
                // only as the preview block built in HandleMouseMove.
                designer.EntManager.RemoveEntities(pageItem.DrawData);
            }

            return pageItem.DrawData;
        }

        public override void Start()
        {
            // For example, "12,34" gives DrawingID 12 and EntityID 34; fields after the second are
            // ignored, and a field that is not an integer leaves its ID at -1.
            if (!string.IsNullOrEmpty(OptionalParameter))
            {
                string[] splits = OptionalParameter.Split(',');
                
                for (int i = 0; i < splits.Length; i++)
                {
                    int parsedInt = -1;
                    if(i == 0 && int.TryParse(splits[i], out parsedInt))
                    {
                        DrawingID = parsedInt;
                    }
                    else if(i == 1 && int.TryParse(splits[i], out parsedInt))
                    {
                        EntityID = parsedInt;
                    }
                }
            }
            else
            {
                // Without a parameter, the command ends before any preview is built.
                Cancel();
                return;
            }
            

            RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Initializing, string.Format("{0} - Command Started", StatusBarName));
            currentStep = steps[stepID];

            // The preview is built before the step begins, so the first mouse move already has
            // entities to show.
            previewEntities = CreatePanelPageItem(true);

            currentStep.Begin();
        }

        public override void Cancel()
        {
            // The preview is torn down before the base cancel runs.
            designer.EntManager.RemoveEntities(previewEntities);
            OGdesigner.PreviewEnd();
            base.Cancel();
        }

        public override bool Execute()
        {
            // The preview is torn down first on every path, whether or not a point was picked.
            designer.EntManager.RemoveEntities(previewEntities);
            OGdesigner.PreviewEnd();

            selectedEntities.Clear();


            // A right-click before any left-click leaves the step incomplete and takes the
            // canceled branch.
            if (pt1.Complete)
            {
                if (previewEntities == null)
                {
                    RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Failed, string.Format("{0} - Not enough information to generate riser", StatusBarName));
                    return false;
                }
                // The undo snapshot is taken before the item is built, and the redo snapshot after
                // it is in the scene, so one undo item covers the whole placement.
                undoRedo.CreateUndo(null);
                var ents = CreatePanelPageItem(false);
                if(ents == null)
                {
                    RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Failed, string.Format("{0} - Not enough information to generate riser", StatusBarName));
                    return false;
                }
                OGdesigner.SceneAdd(ents);
                undoRedo.CreateRedo(null);
                CreateUndoItem();
                RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Finished, string.Format("{0} - Command Finished", StatusBarName));
                PrintDesigner.UIUpdater.UpdatePlacedLookup();
            }
            else
            {
                RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Finished, string.Format("{0} - Command Canceled", StatusBarName));
            }

            OGdesigner.Draw();

            return true;
        }
    }
}
