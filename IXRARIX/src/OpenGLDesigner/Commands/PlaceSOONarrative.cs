/*
 * Places an SOO2Narrative page item at a picked point. Start builds a preview copy of the
 * narrative, and mouse moves show it as a block instance at the cursor. StepCompleted calls
 * Execute once the basepoint is complete, so the left-click that places the item also commits it.
 * A right-click calls Execute too, and it reports a cancel when no point was picked yet.
 */
using Display;
using Display.Entities;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.OpenGLDesigner;
using IXRARIX.PrintPageDesigner.PageItems;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Entity = IXRARIX.BaseDesigner.Drawing.Entity;
using StatusTypes = IXRARIX.BaseDesigner.Commands.BaseCommand.StatusTypes;
using BlockDefinition = IXRARIX.BaseDesigner.Drawing.BlockDefinition;
using IXRARIX.PrintPageDesigner;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Place SOO Narrative")]
    public class PlaceSOONarrative : basePrintCommand
    {
        private Vector3 lastLocation;

        protected BasepointStep pt1;

        public PlaceSOONarrative(PrintDesigner designer)
            : base(designer)
        {
            this._id = 4;
            this._name = "PlaceSOONarrative";
            this._shortcutKey = "pwdn";
            this.StatusBarName = "PLACE SOO NARRATIVE";
            this.DefineSteps();
        }

        private void DefineSteps()
        {
            this.pt1 = new BasepointStep(this, StatusTypes.Command, String.Format("{0} - Left-click to place", this.StatusBarName), "GetBasepoint");

            this.steps = new List<OperationStep>()
            {
                this.pt1
            };
        }

        /// <summary>
        /// This is where a completed basepoint triggers the commit directly.
        /// </summary>
        protected override void StepCompleted()
        {
            if (this.pt1.Complete)
                this.Execute();
        }

        /// <summary>
        /// A right-click before any point is picked goes through Execute's cancel branch.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // Check for right-click
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
                this.Execute();

            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            this.OGdesigner.PreviewStartFrame();

            // Interpret pick on key
            OpenGLDesigner.PickPointData pickData = this.OGdesigner.PickGetPointData(e.X, e.Y);
            this.PickPointDisplay(pickData);

            // fresh preview instance
            if (this.previewEntities != null && this.baseBlock == null)
            {
                // Built once from the preview entities that Start created. The preview color is
                // applied here through toDispEntity.
                var block = new BlockDefinition(this.OGdesigner.PreviewId(), this.previewEntities);
                var converted = OpenGLDesigner.EntityConvert.toDispEntity(block, previewColor, this.OGdesigner.showAttributePoints);
                this.baseBlock = converted.FirstOrDefault() as Display.Entities.Block;
                this.OGdesigner.PreviewAdd(this.baseBlock);
            }

            // Process Current Preview
            if (this.baseBlock != null)
            {
                // Update Preview Value
                if (this.blockInstanceId > 0)
                    this.OGdesigner.PreviewDelete(this.blockInstanceId);
                this.blockInstanceId = this.OGdesigner.PreviewId();
                // The plane is built from the display point with no scale factor.
                var instance = new BlockInstance(this.blockInstanceId, new Display.Entities.Data.Plane(pickData.PointDisp),
                    this.baseBlock.AppId);
                this.OGdesigner.PreviewAdd(instance);
            }

            // display all entities
            this.OGdesigner.Draw();

            // commit data
            this.lastLocation = pickData.Point;
            base.RaiseCommandStatusChanged(StatusTypes.Command,
                string.Format("{1} - Left-click to select location: {0:N2}",
                    pickData.Point, this.StatusBarName));
            return true;
        }

        /// <summary>
        /// Only the basepoint is set on the narrative. For a preview, the draw data is taken back
        /// out of the entity manager, and the item is not added to the page list.
        /// </summary>
        private Entity[] CreatePageItem(bool isPreview)
        {

            var pageItem = new SOO2Narrative(this.PrintDesigner.PageItems)
            {
                Basepoint = this.pt1.Location
            };

            pageItem.Update();

            if (!isPreview)
                this.PrintDesigner.PageItems.ItemList.Add(pageItem);
            else
            {
                this.designer.EntManager.RemoveEntities(pageItem.DrawData);
            }
            return pageItem.DrawData;
        }

        public override void Start()
        {
            base.RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Command Started", this.StatusBarName));
            this.currentStep = this.steps[this.stepID];
            // The preview is built before the step begins, so the first mouse move already has
            // entities to show.
            this.previewEntities = this.CreatePageItem(true);
            this.currentStep.Begin();
        }

        public override void Cancel()
        {
            // The preview entities were already removed from the entity manager when they were
            // created, so ending the preview and redrawing is enough here.
            this.OGdesigner.PreviewEnd();
            this.OGdesigner.Draw();
            base.Cancel();
        }

        public override bool Execute()
        {
            // The preview is ended before the real narrative is created.
            this.OGdesigner.PreviewEnd();
            this.designer.EntManager.RemoveEntities(previewEntities);

            if (this.pt1.Complete)
            {
                // Create Undo
                base.undoRedo.CreateUndo();

                // create Entity
                var ents = CreatePageItem(false);
                // Null draw data raises an Error status, redraws, and returns false without
                // creating the redo or undo item.
                if (ents != null)
                {

                    // Add to scene
                    this.OGdesigner.SceneAdd(ents, true);
                    this.selectedEntities.Clear();
                    // Call after the ouput so the Object is initialized before saving it to the Redo
                    base.undoRedo.CreateRedo();
                    base.CreateUndoItem();
                }
                else
                {
                    base.RaiseCommandStatusChanged(StatusTypes.Error, String.Format("{0} - Command Finished", this.StatusBarName));
                    this.OGdesigner.Draw();
                    return false;
                }
               
                base.RaiseCommandStatusChanged(StatusTypes.Finish, String.Format("{0} - Command Finished", this.StatusBarName));
            }
            else
            {
                // On the cancel path, the preview entities are removed from the entity manager a
                // second time before the cancel status.
                this.designer.EntManager.RemoveEntities(previewEntities);
                base.RaiseCommandStatusChanged(StatusTypes.Finish, String.Format("{0} - Command Canceled", this.StatusBarName));
            }

            // The view is redrawn on the commit path and the cancel path.
            this.OGdesigner.Draw();
            return true;
        }
    }
}
