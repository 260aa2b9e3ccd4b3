/*
 * Groups picked products into a new zone in the designer. Start either creates the zone at once
 * when more than one product is already selected, or runs a selection step followed by a repeat
 * step that keeps adding products. Each completed step refreshes the hint and the highlighted
 * selection. Releasing the right mouse button calls Execute, which creates the zone through the
 * project's zone manager, applies the name and color, resyncs product labels in the scene and
 * records undo and redo around the change. The inherited selectedEntities list is the shared state
 * that every stage reads through SelectedProducts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner.Commands
{
    [System.ComponentModel.DisplayName("Zone")]
    public class Zone : baseOpenGLCommand
    {
        protected SelectionStep pick;
        protected RepeatStep repeat;

        /// <summary>
        /// Builds a fresh list on every read by keeping only the ProductInsert items of
        /// selectedEntities, so each count or array reflects the selection at that moment.
        /// </summary>
        protected List<ProductInsert> SelectedProducts
        {
            get
            {
                var ret = new List<ProductInsert>();
                foreach (var e in selectedEntities)
                {
                    if (e is ProductInsert)
                        ret.Add((ProductInsert)e);
                }
                return ret;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Name")]
        [System.ComponentModel.Description("Zone name")]
        public string ZoneName { get; set; }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Color")]
        [System.ComponentModel.Description("Color when highlighting zone")]
        public Color HighlightColor { get; set; }

        public Zone(LayoutDesigner designer) : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            this._id = 10;
            this._name = "Zone";
            this._shortcutKey = "z";
            this.StatusBarName = "ZONE BY SELECTION";
            this.showEndButton = true;
            this.HighlightColor = Color.FromArgb(76, 174, 76);
            // Because of the null-conditional, ZoneName stays null if no zone manager exists yet;
            // Start reassigns it without that guard.
            this.ZoneName = Project.Project.Instance.ZoneManager?.NextDefaultZoneName();

            DefineSteps();
        }

        protected virtual void DefineSteps()
        {
            pick = new SelectionStep(this, StatusTypes.prompt, $"{this.StatusBarName} - Left-click to select Product", "Select");
            repeat = new RepeatStep(pick, this, StatusTypes.prompt, $"{this.StatusBarName} - Left-click to select additional Products", "GetBasepoint", 1);
            this.steps = new List<OperationStep>() { pick, repeat };
        }

        protected override void StepCompleted()
        {
            base.StepCompleted();
            // Both steps share one hint so the status shows a running count, for example "ZONE BY
            // SELECTION - 3 selected: ..." once three products are picked.
            pick.hint = repeat.hint = $"{this.StatusBarName} - {SelectedProducts.Count()} selected: Select more or right-click to create zone";
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            // Re-highlights only products, so any non-product entity that was picked does not stay
            // shown as selected.
            OGdesigner.SelectedAdd(SelectedProducts.ToArray());
            OGdesigner.Draw();
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.Execute();
            }

            return base.HandleMouseUp(e);
        }

        public override void Start()
        {
            this.ZoneName = Project.Project.Instance.ZoneManager.NextDefaultZoneName();

            // Two or more preselected products skip interaction entirely; a single product still
            // enters the pick step so more can be added.
            if (this.SelectedProducts.Count > 1)
            {
                this.Execute();
                return;
            }

            this.currentStep = pick;
            this.StepCompleted();
            this.currentStep.Begin();
            RaiseCommandStatusChanged(StatusTypes.start, $"{this.StatusBarName} - Select Products for Zone");
        }

        public override bool Execute()
        {
            OGdesigner.SelectedClear();
            OGdesigner.PreviewEnd();

            // The undo snapshot is taken before the zone is added and is paired with CreateRedo
            // after the labels sync.
            this.undoRedo.CreateUndo(null);

            var products = SelectedProducts.ToArray();

            if (products.Length > 0)
            {
                var newZone = Project.Project.Instance.ZoneManager.AddZone(designer.DesignerID, products);
                newZone.HightlightColor = this.HighlightColor;
                if (!string.IsNullOrEmpty(this.ZoneName))
                    newZone.Label = this.ZoneName;
                
                var zonesForDrawing = Project.Project.Instance.ZoneManager.GetZonesByDrawing(designer.DesignerID);

                // A count of exactly 1 means this is the drawing's first zone, so zone labels are
                // turned on only at that point.
                if (zonesForDrawing != null && zonesForDrawing.Count == 1)
                {
                    this.designer.EntManager.ShowProductZoneLabels = true;
                    this.designer.SetSensorPatternUI();
                }

                // Leaves selectedEntities holding just the products that went into the zone and
                // drops anything else.
                this.selectedEntities.Clear();
                
                foreach (var p in products)
                {
                    this.selectedEntities.Add(p);
                }

                var labelChanges = Project.Project.Instance.ZoneManager.SyncZonesProductLabels(designer.DesignerID);
                // Removing before adding means an entity that appears in both sets is replaced in
                // the scene rather than added twice.
                this.OGdesigner.SceneRemove(labelChanges.CombinedRemovedModified);
                this.OGdesigner.SceneAdd(labelChanges.CombinedModifiedAdded, true);

                this.undoRedo.CreateRedo(null);
                this.CreateUndoItem();

                RaiseCommandStatusChanged(StatusTypes.end, $"{this.StatusBarName} - Created {newZone.Label} including {products.Count()} Products");
                this.designer.UI.RaiseDesignerPropsChanged(this.designer);
            }
            else
            {
                // With no products, no zone is created and the selection is emptied, but Execute
                // still returns true.
                RaiseCommandStatusChanged(StatusTypes.end, $"{this.StatusBarName} - You must select 1 or more Products to make a Zone");
                this.selectedEntities.Clear();
            }

            OGdesigner.Draw();
            return true;
        }
    }
}
