/*
 * Places a riser legend on the print page. Start reads comma-separated layout IDs from the
 * optional parameter, with no default when none parse, then begins the step and the preview. The
 * preview legend is built lazily on a mouse move whenever baseBlock is null. Setting TextHeight
 * discards the preview so the next move rebuilds it with the new height. Execute deletes the
 * preview instance and entities. If the basepoint was picked, it creates the real legend inside an
 * undo/redo pair.
 */
using System;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using System.Collections.Generic;
using Display;
using System.Windows.Forms;
using System.Linq;
using Display.Entities.Data;
using Display.Entities;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.PrintPageDesigner;
using System.ComponentModel;
using Entity = IXRARIX.BaseDesigner.Drawing.Entity;
using Color = System.Drawing.Color;
using BlockDefinition = IXRARIX.BaseDesigner.Drawing.BlockDefinition;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.PrintPageDesigner.PageItems;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Riser Legend")]
    public class PlaceRiserLegend : basePrintCommand
    {
        [Browsable(false)]
        [DisplayName("Source Drawings")]
        public List<int> DrawingIDs { get; set; } = new List<int>();
        /// <summary>
        /// Parsed by Start and passed to each RiserLegend as its DrawingIDs.
        /// </summary>
        private List<int> LayoutIds { get; set; } = new List<int>();
        private float textHeight = 0.125f;

        /// <summary>
        /// Defaults to one riser per row. The setter keeps it positive.
        /// </summary>
        private int risersPerRow = 1;
        protected BasepointStep pt1;


        public PlaceRiserLegend(PrintDesigner designer)
            : base(designer)
        {
            this._id = 38;
            this._name = "PlaceRiserLegend";
            this._shortcutKey = "pd";
            this.StatusBarName = "PLACE RISER LEGEND";
            this.DefineSteps();
        }

        [Browsable(true)]
        [DisplayName("Text Height")]
        public float TextHeight
        {
            get { return this.textHeight; }
            set
            {
                // Zero and negative heights are ignored.
                if (value > 0f)
                {
                    this.textHeight = value;
                    // The preview is dropped, and baseBlock is set to null, so HandleMouseMove
                    // rebuilds it with the new height.
                    if (this.baseBlock != null)
                    {
                        this.OGdesigner.PreviewDelete(baseBlock.AppId);
                        this.baseBlock = null;
                        this.designer.EntManager.RemoveEntities(previewEntities);
                    }
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Risers Per Row")]
        [Category("Riser Legend")]
        public int RisersPerRow
        {
            get { return risersPerRow; }
            set
            {
                // Values of zero or less are ignored. Unlike TextHeight, this setter does not
                // reset an existing preview.
                if (value > 0)
                    risersPerRow = value;
            }
        }

        private void DefineSteps()
        {
            this.pt1 = new BasepointStep(this, StatusTypes.Command,
                String.Format("{0} - Left-click to place", this.StatusBarName), "GetBasepoint");

            this.steps = new List<OperationStep>()
			{
				this.pt1
			};
        }


        /// <summary>
        /// On a right-click, Execute runs before the base handling.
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

            // True on the first move and after a TextHeight change. previewEntities is replaced
            // with a fresh preview legend each time.
            if (this.baseBlock == null)
            {
                previewEntities = CreateRiserLegendPageItem(true);
                var block = new BlockDefinition(this.OGdesigner.PreviewId(), previewEntities);
                var converted = OpenGLDesigner.EntityConvert.toDispEntity(block, previewColor, this.OGdesigner.showAttributePoints);
                this.baseBlock = converted.FirstOrDefault() as Block;
                this.OGdesigner.PreviewAdd(this.baseBlock);
            }

            if (this.baseBlock != null)
            {
                // Update Preview Value
                if (this.blockInstanceId > 0)
                    this.OGdesigner.PreviewDelete(this.blockInstanceId);
                this.blockInstanceId = this.OGdesigner.PreviewId();
                // The preview instance is placed at the picked point with zero angles and a fixed
                // scale of 1.0.
                var instance = new BlockInstance(this.blockInstanceId, OpenGLDesigner.EntityConvert.toPlane(pickData.Point, Shape.CreateLCSfromAngles(0, 0), 1.0),
                    this.baseBlock.AppId);
                this.OGdesigner.PreviewAdd(instance);
            }

            // display all entities
            this.OGdesigner.Draw();
            return true;
        }

        /// <summary>
        /// The preview copy is only recolored and kept out of the page list. Its entities are
        /// removed later by Cancel or Execute.
        /// </summary>
        private Entity[] CreateRiserLegendPageItem(bool isPreview)
        {
            var pageItem = new RiserLegend(this.PrintDesigner.PageItems)
            {
                Basepoint = this.pt1.Location, TextHeight = textHeight, RisersPerRow = risersPerRow, DrawingIDs = LayoutIds
            };
            pageItem.Update();

            if (!isPreview)
                this.PrintDesigner.PageItems.ItemList.Add(pageItem);
            else
            {
                foreach (var ent in pageItem.DrawData)
                    ent.Color = this.previewColor;
            }

            return pageItem.DrawData;
        }

        public override void Start()
        {
            // Entries that do not parse as integers are skipped. An empty result is not replaced
            // by all layouts here.
            var drawingParams = this.OptionalParameter.Split(',');
            if (drawingParams != null && drawingParams.Count() > 0)
            {
                foreach (string pid_str in drawingParams)
                {
                    int id = 0;
                    if (int.TryParse(pid_str, out id))
                    {
                        this.LayoutIds.Add(id);
                    }
                }
            }
            else { this.Cancel(); return; }

            base.RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Command Started", this.StatusBarName));

            this.currentStep = this.steps[this.stepID];

            this.currentStep.Begin();
            // The preview starts after the step begins. No preview entities exist until the first
            // mouse move.
            this.OGdesigner.PreviewStart();
        }

        public override void Cancel()
        {
            this.OGdesigner.PreviewEnd();
            // This guard is needed because previewEntities stays null if the mouse never moved.
            if (previewEntities != null)
                this.designer.EntManager.RemoveEntities(previewEntities);

            base.Cancel();
        }

        public override bool Execute()
        {

            // The preview instance, the scene copy and the entity-manager copy of the preview are
            // all removed before the final legend is built.
            if (this.blockInstanceId > 0)
                this.OGdesigner.PreviewDelete(this.blockInstanceId);
            this.OGdesigner.SceneRemove(previewEntities);
            this.OGdesigner.PreviewEnd();
            this.designer.EntManager.RemoveEntities(previewEntities);

            if (this.pt1.Complete)
            {
                // Create Undo
                base.undoRedo.CreateUndo();

                // create Entity
                var ents = CreateRiserLegendPageItem(false);
                // Add to scene
                this.OGdesigner.SceneAdd(ents, true);
                // The selection is cleared only after the real legend is in the scene.
                this.selectedEntities.Clear();

                // Call after the ouput so the Object is initialized before saving it to the Redo
                base.undoRedo.CreateRedo();
                base.CreateUndoItem();

                base.RaiseCommandStatusChanged(StatusTypes.Finish, String.Format("{0} - Command Finished", this.StatusBarName));
            }
            else
            {
                base.RaiseCommandStatusChanged(StatusTypes.Finish, String.Format("{0} - Command Canceled", this.StatusBarName));
            }

            // The view is redrawn on both paths.
            this.OGdesigner.Draw();
            return true;
        }
    }
}
