/*
 * Places a keynote legend on the print page. Start reads comma-separated layout IDs from the
 * optional parameter, and when none parse it takes every layout in the project. It then builds a
 * preview legend whose entities become the preview block. Each mouse move repositions an instance
 * of that block at the cursor. Execute, called on a right-click, ends the preview. If the
 * basepoint was picked, it creates the real legend, adds it to the page and the scene, and records
 * undo and redo.
 */
using Display.Entities;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.OpenGLDesigner;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.PageItems;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Entity = IXRARIX.BaseDesigner.Drawing.Entity;
using BlockDefinition = IXRARIX.BaseDesigner.Drawing.BlockDefinition;
using System.Drawing;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Place Note Legend")]
    public class PlaceNoteLegend : basePrintCommand
    {
        /// <summary>
        /// Filled by Start and handed to the legend as its DrawingIDs.
        /// </summary>
        private List<int> LayoutIds { get; set; } = new List<int>();
        /// <summary>
        /// Passed to the KeyNoteLegend constructor. It defaults to false.
        /// </summary>
        protected bool projectNotes;

        private Vector3 lastLocation;
        protected BasepointStep pt1;
        private float textHeight;

        public PlaceNoteLegend(PrintDesigner designer)
            : base(designer)
        {
            this._id = 4;
            this._name = "PlaceNoteLegend";
            this._shortcutKey = "xx";
            this.StatusBarName = "PLACE LEGEND";
            this.DefineSteps();
            // The default text height is 0.125.
            this.textHeight = 0.125f;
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
                    this.textHeight = value;
            }
        }

        private void DefineSteps()
        {
            this.pt1 = new BasepointStep(this, StatusTypes.Command, String.Format("{0} - Left-click to place", this.StatusBarName), "GetBasepoint");

            this.steps = new List<OperationStep>()
			{
				this.pt1
			};
        }

        protected override void StepCompleted()
        {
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

            // fresh preview instance
            if (this.previewEntities != null && this.baseBlock == null)
            {
                // Built once from the preview legend's entities that Start created. Later moves
                // only move the instance.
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
        /// A preview legend is not added to the page list. Its entities are taken back out of the
        /// entity manager and recolored, so they serve only as preview geometry. A final legend is
        /// added to ItemList.
        /// </summary>
        private Entity[] CreateLegendPageItem(bool isPreview)
        {
            var pageItem = new KeyNoteLegend(this.PrintDesigner.PageItems, projectNotes)
            {
                DrawingIDs = LayoutIds,
                Basepoint = this.pt1.Location,
                TextHeight = this.textHeight
            };
            pageItem.Update();

            if (!isPreview)
                this.PrintDesigner.PageItems.ItemList.Add(pageItem);
            else
            {
                this.designer.EntManager.RemoveEntities(pageItem.DrawData);
                foreach (var ent in pageItem.DrawData)
                    ent.Color = this.previewColor;
            }

            return pageItem.DrawData;
        }

        public override void Start()
        {
            // Entries that do not parse as integers are skipped, so "3,x,7" gives the layouts 3
            // and 7.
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

            // Draw All by Default
            if (LayoutIds.Count == 0)
            {
                // If nothing parsed, for example with an empty parameter, the legend covers every
                // layout in the project.
                LayoutIds.AddRange(Project.Project.Instance.GetLayoutDesignerData().Select(x => x.ID));
            }

            base.RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Command Started", this.StatusBarName));

            this.currentStep = this.steps[this.stepID];

            // The preview is built before the basepoint is picked. Its position comes from the
            // instance plane on each mouse move.
            this.previewEntities = CreateLegendPageItem(true);
            this.currentStep.Begin();
        }

        public override void Cancel()
        {
            // Order matters here: the preview is ended, its entities are removed, and the view is
            // redrawn before the base cancel.
            this.OGdesigner.PreviewEnd();
            this.designer.EntManager.RemoveEntities(previewEntities);
            this.OGdesigner.Draw();

            base.Cancel();
        }

        public override bool Execute()
        {
            this.OGdesigner.PreviewEnd();
            this.designer.EntManager.RemoveEntities(previewEntities);

            // Without a picked basepoint, only a cancel status is raised.
            if (this.pt1.Complete)
            {
                // Create Undo
                base.undoRedo.CreateUndo();

                // create Entity
                var ents = CreateLegendPageItem(false);

                // Add to scene
                this.OGdesigner.SceneAdd(ents, true);
                // The selection is cleared only on the commit path.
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
