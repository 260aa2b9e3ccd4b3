/*
 * Places a Riser2 drawing on a print page. Start opens a selection dialog, and the riser chosen
 * there drives everything after it. The command builds the drawing once as a preview, which
 * HandleMouseMove turns into a single block instance that follows the cursor. A right-click calls
 * Execute, which removes the preview and, if a point was picked, builds the real page item and
 * adds it to the page items and the scene between undo and redo snapshots. CreateLayoutPageItem
 * scales the drawing by R2Manager.autoRiserScale and centres its block bounds on the picked point.
 * Both Cancel and Execute clear the selected riser.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.DrawingHelpers;
using IXRARIX.BaseDesigner.Riser;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.PrintPageDesigner.PageItems;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WinForm = System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Place Riser")]
    public class PlaceRiser : basePrintCommand
    {
        /// <summary>
        /// The riser chosen in the dialog; null means nothing to place. It is cleared by Cancel and
        /// on every exit from Execute.
        /// </summary>
        Riser2 selectedRiser;
        protected BasepointStep pt1;
        private Vector3 lastLocation;
        /// <summary>
        /// Backing field for DrawingScale; starts at 1 and is overwritten from
        /// R2Manager.autoRiserScale each time a page item is built.
        /// </summary>
        private double drawingScale;

        public PlaceRiser(PrintDesigner designer) : base(designer)
        {
            _id = (int)DesignerCommandIDEnum.PlacePanelSchedule;
            _name = "PlaceRiser";
            _shortcutKey = "pr";
            StatusBarName = "PLACE RISER";
            DefineSteps();
            drawingScale = 1;
            AutoScale = false;
        }

        [Browsable(true)]
        [DisplayName("Convert To Black")]
        [Description("Force all line color to black")]
        public bool ConvertToBlack { get; set; }

        [Browsable(false)]
        [DisplayName("Scale To Fit")]
        [Description("Scale Drawing to fit on page")]
        public bool AutoScale { get; set; }

        [Browsable(false)]
        [DisplayName("Scale")]
        [Description("Scale Drawing to fit on page")]
        public double DrawingScale
        {
            get { return drawingScale; }
            set
            {
                if (drawingScale != value)
                {
                    drawingScale = value;
                }
            }
        }

        private void DefineSteps()
        {
            pt1 = new BasepointStep(this, BaseDesigner.Commands.BaseCommand.StatusTypes.Temporary, string.Format("{0} - Left-click to place", StatusBarName), "GetBasepoint");
            steps = new List<BaseDesigner.Commands.OperationStep>() { pt1 };
        }

        protected override void StepCompleted()
        {
        }
        
        public override bool HandleMouseUp(WinForm.MouseEventArgs e)
        {
            // A right-click finishes the command; the event is still passed to the base handler
            // afterwards.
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

            // The preview block is built only once per command run, from the entities Start
            // produced.
            if (previewEntities != null && baseBlock == null)
            {
                var dispEnts = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
                baseBlock = dispEnts.FirstOrDefault() as Display.Entities.Block;
                OGdesigner.PreviewAdd(baseBlock);
            }

            if (baseBlock != null)
            {
                // Only one preview instance exists at a time; the previous one is deleted before
                // the instance at the new cursor position is added.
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
        /// Returns null when the first Update yields no draw data. Otherwise it takes bounds from
        /// the last BlockDefinition in the draw data and moves the item so the pick point lands at
        /// the offset derived from those bounds. For a preview it then removes the entities from
        /// the entity manager; for a real placement it registers the item.
        /// </summary>
        private Entity[] CreateLayoutPageItem(bool isPreview)
        {
            Riser2PageItem pageItem = new Riser2PageItem(PrintDesigner.PageItems, selectedRiser.identity, selectedRiser.partNum);
            drawingScale = R2Manager.autoRiserScale;

            pageItem.Update();
            BaseDesigner.Drawing.Rectangle bounds = null;
            if (pageItem.DrawData == null)
            {
                return null;
            }

            foreach (var entity in pageItem.DrawData)
            {
                if (entity is BlockDefinition)
                {
                    BlockDefinition blk = (BlockDefinition)entity;
                    // GetBounds fills blk.Bounds, which is read on the next line; with several
                    // block definitions, the last one's bounds win.
                    blk.GetBounds(false, null, null, false);

                    bounds = blk.Bounds;
                }
            }

            if (bounds != null)
            {
                // For example, bounds basepoint (10, 20), width 4 and length 6 give change (8,
                // 23); a pick at (100, 50) then sets the basepoint to (92, 27).
                Vector3 change = new Vector3(bounds.Basepoint.X - bounds.Width / 2, bounds.Basepoint.Y + bounds.Length / 2, 0);
                pageItem.Scale = drawingScale;
                pageItem.Basepoint = pt1.Location + (new Vector3() - change);
                if (pageItem.BlockInstance != null)
                {
                    // The block instance is moved to the item's new X and Y so that it matches the
                    // shifted basepoint.
                    pageItem.BlockInstance.Basepoint = new Vector3(pageItem.X, pageItem.Y, 0);
                }
            }
            // A second Update rebuilds the draw data with the new scale and basepoint; the first
            // Update only served to measure the bounds.
            pageItem.Update();

            if (!isPreview)
            {
                PrintDesigner.PageItems.ItemList.Add(pageItem);
            }
            else
            {
                designer.EntManager.RemoveEntities(pageItem.DrawData);
            }

            return pageItem.DrawData;
        }

        public override void Start()
        {
            selectedRiser = null;
            // The using block disposes the dialog; the riser is read from the form's static
            // selectedRiser field, and only when the dialog returns OK.
            using (frmRiser2Selection frm = new frmRiser2Selection())
            {
                if (frm.ShowDialog(designer) == WinForm.DialogResult.OK)
                {
                    selectedRiser = frmRiser2Selection.selectedRiser;
                }
            }
            // Closing the dialog without OK, or with no riser chosen, ends the command before any
            // preview is built.
            if (selectedRiser == null)
            {
                Cancel();
                return;
            }

            RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Initializing, string.Format("{0} - Command Started", StatusBarName));
            currentStep = steps[stepID];

            previewEntities = CreateLayoutPageItem(true);
            // Null or empty preview data means the riser could not be drawn, so the user is
            // notified and the command cancels instead of starting the step.
            if (previewEntities == null || previewEntities.Length == 0)
            {
                designer.UI.ShowNotificationBar("Failed to load riser.", BaseDesigner.AppUIController.NotificationType.Error);
                Cancel();
                return;
            }
            currentStep.Begin();
        }

        public override void Cancel()
        {
            // The preview is removed and the riser cleared before the base cancel.
            designer.EntManager.RemoveEntities(previewEntities);
            OGdesigner.PreviewEnd();
            selectedRiser = null;
            base.Cancel();
        }

        public override bool Execute()
        {
            designer.EntManager.RemoveEntities(previewEntities);
            OGdesigner.PreviewEnd();

            selectedEntities.Clear();


            // Without a completed pick, for example after a right-click straight away, nothing is
            // built and the canceled status is raised.
            if (pt1.Complete)
            {
                // The undo snapshot is taken before the item is built, and the redo snapshot after
                // it is in the scene, so one undo item covers the placement.
                undoRedo.CreateUndo(null);
                var ents = CreateLayoutPageItem(false);
                // Null here means the riser produced no draw data; the command reports failure and
                // clears the riser.
                if(ents == null)
                {
                    RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Failed, string.Format("{0} - Not enough information to generate riser", StatusBarName));
                    selectedRiser = null;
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
            selectedRiser = null;
            return true;
        }
    }
}
