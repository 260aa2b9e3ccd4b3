/*
 * Runs an interactive print-page command that places a wire legend page item at a clicked point.
 * Start parses comma-separated layout ids from OptionalParameter, builds the wire legend once as
 * preview entities, and begins the only basepoint step. On first use, HandleMouseMove turns those
 * entities into a preview block; on every move it redraws one instance of that block under the
 * cursor. A right mouse-up calls Execute, which removes the preview. When the basepoint has been
 * picked, Execute creates the final item, adds it to the page item list and the scene, and
 * brackets the change with undo and redo snapshots.
 */
using IXRARIX.BaseDesigner.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using IXRARIX.OpenGLDesigner;
using IXRARIX.BaseDesigner.Drawing;
using System.Linq;
using DDT = Display.Entities.Data;
using IXRARIX.BaseDesigner.Properties;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.PageItems;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Place Wire Legend")]
    public class PlaceWireLegend : basePrintCommand
    {
        private Vector3 lastLocation;

        /// <summary>
        /// Its Location is the wire legend basepoint, and its Complete flag decides in Execute
        /// whether the item is placed.
        /// </summary>
        protected BasepointStep pt1;
        private float textHeight;
        /// <summary>
        /// Filled in Start from OptionalParameter and assigned to the item's DrawingIDs.
        /// </summary>
        private List<int> LayoutIds { get; set; } = new List<int>();

        public PlaceWireLegend(IXRARIX.PrintPageDesigner.PrintDesigner designer) : base(designer)
        {
            _id = 4;
            _name = "PlaceWireLegend";
            _shortcutKey = "pwd";
            StatusBarName = "PLACE WIRE LEGEND";
            DefineSteps();
            textHeight = 0.125f;
            this.ProjectWideLegend = true;
        }

        private bool ProjectWideLegend { get; set; }

        [Browsable(true), DisplayName("Text Height")]
        public float TextHeight
        {
            get { return textHeight; }
            set
            {
                // Zero or negative values are ignored and the previous height is kept.
                if (value > 0)
                {
                    this.textHeight = (float)value;
                }
            }
        }
        private void DefineSteps()
        {
            pt1 = new BasepointStep(this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Left-click to place", this.StatusBarName), "GetBasepoint");

            steps = new List<OperationStep>
            {
                pt1
            };
        }
        /// <summary>
        /// The body is empty, so finishing the basepoint step does not place the item; only Execute
        /// does.
        /// </summary>
        protected override void StepCompleted()
        {
        }
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right click finishes the command, and the base handler still receives the event.
            if (e.Button == MouseButtons.Right)
            {
                this.Execute();
            }
            return base.HandleMouseUp(e);
        }
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStartFrame();
            OpenGLDesigner.PickPointData pickPointData = OGdesigner.PickGetPointData(e.X, e.Y);
            PickPointDisplay(pickPointData);

            // The block is built only once, from the entities made in Start; later moves just
            // reposition an instance of it.
            if (this.previewEntities != null && this.baseBlock == null)
            {
                this.baseBlock = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(),
                    this.previewEntities), previewColor, OGdesigner.showAttributePoints).FirstOrDefault() as Display.Entities.Block;
                OGdesigner.PreviewAdd(baseBlock);
            }

            if (this.baseBlock != null)
            {
                // Removes the previous instance so only one outline is shown; an id of 0 or less
                // means none has been added yet.
                if (this.blockInstanceId > 0)
                {
                    OGdesigner.PreviewDelete(this.blockInstanceId);
                }

                this.blockInstanceId = OGdesigner.PreviewId();
                // The instance sits on a plane at the display-space pick point and refers to the
                // block by its AppId.
                Display.Entities.BlockInstance baseInstance = new Display.Entities.BlockInstance(this.blockInstanceId, new DDT.Plane(pickPointData.PointDisp), this.baseBlock.AppId);
                OGdesigner.PreviewAdd(baseInstance);
            }
            OGdesigner.Draw();
            lastLocation = pickPointData.Point;

            // {1} is the command name and {0} is the picked model point.
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Prompt, string.Format("{1} - Left-click to select location: {0:N2}", pickPointData.Point, this.StatusBarName));
            return true;
        }
       
        private IXRARIX.BaseDesigner.Drawing.Entity[] CreateWireLegendPageItem(bool isPreview)
        {
            // Built from the current layout ids, basepoint and text height, with Wipeout on;
            // Update runs before DrawData is returned.
            var item = new WireLegendPageItem(this.PrintDesigner.PageItems)
            {
                DrawingIDs = LayoutIds,
                Basepoint = pt1.Location,
                TextHeight = textHeight,
                Wipeout = true,
            };
            item.Update();

            // Only the final item is added to the page list; the preview branch returns DrawData
            // as Update produced it.
            if (!isPreview)
            {
                PrintDesigner.PageItems.ItemList.Add(item);
            }

            return item.DrawData;
        }

        public override void Start()
        {
            // For example, "2,5,a" yields ids [2, 5], because the entry that is not a number fails
            // TryParse and is skipped.
            string[] ids = string.IsNullOrEmpty(OptionalParameter) ? null : OptionalParameter.Split(',');
            if (ids != null && ids.Count() > 0)
            {
                foreach (var id in ids)
                {
                    var layoutId = 0;
                    if (int.TryParse(id, out layoutId))
                    {
                        LayoutIds.Add(layoutId);
                    }
                }
            }
            else
            {
                // With no parameter there are no layouts to list, so the command cancels before
                // any preview exists.
                Cancel();
                return;
            }
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Info, string.Format("{0} - Command Started", StatusBarName));
            currentStep = steps[stepID];
            // The preview is built here, before a point is picked; the mouse-move instance
            // positions it at the cursor.
            previewEntities = CreateWireLegendPageItem(true);
            currentStep.Begin();
        }
        public override void Cancel()
        {
            OGdesigner.PreviewEnd();
            // The null check covers a cancel from Start, which happens before any preview entities
            // exist.
            if (this.previewEntities != null)
            {
                OGdesigner.EntManager.RemoveEntities(this.previewEntities);
            }

            OGdesigner.Draw();
            base.Cancel();
        }
        public override bool Execute()
        {
            // The preview is removed first in both branches, so no outline remains after the
            // command.
            OGdesigner.PreviewEnd();
            OGdesigner.EntManager.RemoveEntities(this.previewEntities);
            if (pt1.Complete)
            {
                // The undo snapshot is taken before the item is added and the redo snapshot after.
                base.undoRedo.CreateUndo(null);
                var newEnt = CreateWireLegendPageItem(false);
                // When DrawData is null, the scene add is skipped, but the undo and redo steps and
                // the finished status still run.
                if (newEnt != null)
                {
                    OGdesigner.SceneAdd(newEnt, true);
                }
                base.selectedEntities.Clear();

                base.undoRedo.CreateRedo(null);
                CreateUndoItem();
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Action, string.Format("{0} - Command Finished", StatusBarName));
            }
            else
            {
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Action, string.Format("{0} - Command Canceled", StatusBarName));
            }
            OGdesigner.Draw();
            return true;
        }
    }
}
