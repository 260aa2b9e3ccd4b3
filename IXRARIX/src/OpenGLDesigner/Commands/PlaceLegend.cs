/*
 * Runs an interactive print-page command that places a legend page item at a clicked point. Start
 * parses a comma-separated list of layout ids from OptionalParameter, builds the legend once as
 * preview entities, and begins the single basepoint step. On the first mouse move, HandleMouseMove
 * wraps those entities in a preview block definition; on every move it redraws one instance of
 * that block under the cursor. A right mouse-up calls Execute, which clears the preview. If the
 * basepoint was picked, Execute builds the real legend, adds it to the page item list and the
 * scene, and records undo and redo around that change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using IXRARIX.OpenGLDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using System.Linq;
using DDT = Display.Entities.Data;
using IXRARIX.BaseDesigner.Properties;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.PageItems;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Place Legend")]
    public class PlaceLegend : basePrintCommand
    {
        private Vector3 lastLocation;

        /// <summary>
        /// This is the only step of the command. Its Location becomes the legend basepoint, and its
        /// Complete flag decides in Execute whether anything is placed.
        /// </summary>
        protected BasepointStep pt1;
        private float textHeight;
        /// <summary>
        /// Layout ids parsed from OptionalParameter in Start and handed to the legend item as
        /// DrawingIDs.
        /// </summary>
        private List<int> LayoutIds { get; set; } = new List<int>();

        public PlaceLegend(IXRARIX.PrintPageDesigner.PrintDesigner designer) : base(designer)
        {
            _id = 4;
            _name = "PlaceLegend";
            _shortcutKey = "pd";
            StatusBarName = "PLACE LEGEND";
            // Steps must exist before Start runs, because Start reads steps[stepID].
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
                // Zero or negative values are ignored, so the previous height stays in effect.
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
        /// The body is empty, so completing the basepoint step places nothing by itself; placement
        /// waits for Execute.
        /// </summary>
        protected override void StepCompleted()
        {
        }
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right click finishes the command, and the event is still passed on to the base
            // handler afterwards.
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

            // The preview block is built only once, from the entities made in Start; later moves
            // reuse it and only replace the instance.
            if (this.previewEntities != null && this.baseBlock == null)
            {
                this.baseBlock = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(),
                    this.previewEntities), previewColor, OGdesigner.showAttributePoints).FirstOrDefault() as Display.Entities.Block;
                OGdesigner.PreviewAdd(baseBlock);
            }

            if (this.baseBlock != null)
            {
                // Removes the previous instance so only one legend outline follows the cursor; an
                // id of 0 or less means no instance has been added yet.
                if (this.blockInstanceId > 0)
                {
                    OGdesigner.PreviewDelete(this.blockInstanceId);
                }

                this.blockInstanceId = OGdesigner.PreviewId();
                // The instance sits on a plane at the display-space pick point and refers to the
                // shared block by its AppId.
                Display.Entities.BlockInstance baseInstance = new Display.Entities.BlockInstance(this.blockInstanceId, new DDT.Plane(pickPointData.PointDisp), this.baseBlock.AppId);
                OGdesigner.PreviewAdd(baseInstance);
            }
            OGdesigner.Draw();
            lastLocation = pickPointData.Point;

            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Prompt, string.Format("{1} - Left-click to select location: {0:N2}", pickPointData.Point, this.StatusBarName));
            return true;
        }
        
        private IXRARIX.BaseDesigner.Drawing.Entity[] CreateLegendPageItem(bool isPreview)
        {
            // Builds the legend from the current layout ids, basepoint and text height, with
            // Wipeout on; Update is called before DrawData is read.
            var item = new LegendPageItem(this.PrintDesigner.PageItems)
            {
                DrawingIDs = LayoutIds,
                Basepoint = pt1.Location,
                TextHeight = textHeight,
                Wipeout = true,
            };
            item.Update();

            // Only the final call registers the item on the page, so a preview item never joins
            // the page list.
            if (!isPreview)
            {
                PrintDesigner.PageItems.ItemList.Add(item);
            }
            else
            {
                // Preview entities are taken out of the entity manager and recoloured with
                // previewColor, so they serve only as the cursor preview.
                designer.EntManager.RemoveEntities(item.DrawData);
                foreach ( var ent in item.DrawData )
                {
                    ent.Color = previewColor;
                }
            }
            return item.DrawData;
        }

        public override void Start()
        {
            // For example, "3,7,x" yields layout ids [3, 7], because TryParse drops the entry that
            // is not a number.
            string[] ids = string.IsNullOrEmpty(OptionalParameter) ? null : OptionalParameter.Split(',');
            LayoutIds = new List<int>();
            if (ids != null && ids.Count() > 0)
            {
                foreach ( var id in ids)
                {
                    var layoutId = 0;
                    if ( int.TryParse(id, out layoutId))
                    {
                        LayoutIds.Add(layoutId);
                    }
                }
            }
            else
            {
                // With no parameter there are no layouts, so the command cancels before any
                // preview exists.
                Cancel();
                return;
            }
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Info, string.Format("{0} - Command Started", StatusBarName));
            currentStep = steps[stepID];
            // The preview is built here, before any point is picked, using pt1.Location as it
            // stands; the mouse-move instance then places it at the cursor.
            previewEntities = CreateLegendPageItem(true);
            currentStep.Begin();
        }
        public override void Cancel()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.EntManager.RemoveEntities(this.previewEntities);

            OGdesigner.Draw();
            base.Cancel();
        }
        public override bool Execute()
        {
            // The preview is torn down first in both branches, so no cursor outline survives the
            // command.
            OGdesigner.PreviewEnd();
            OGdesigner.EntManager.RemoveEntities(this.previewEntities);
            if (pt1.Complete)
            {
                // The undo snapshot is taken before the item is added and the redo snapshot after,
                // so together they bracket the change.
                base.undoRedo.CreateUndo(null);
                var newEnt = CreateLegendPageItem(false);
                OGdesigner.SceneAdd(newEnt, true);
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
