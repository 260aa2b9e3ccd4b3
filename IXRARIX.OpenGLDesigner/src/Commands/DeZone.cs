/*
 * Removes the selected product inserts from whatever zone they belong to. The user picks objects
 * through a pick step followed by a repeat step, and SelectedProducts keeps only the ProductInsert
 * entries of that selection. Right-click runs Execute, as does Start when more than one product is
 * already selected. Execute takes an undo snapshot, asks the project's ZoneManager to remove the
 * products from their zone, and re-syncs zone labels in the scene when they are shown. It then
 * records redo state and an undo item.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class DeZone : baseOpenGLCommand
    {
        protected SelectionStep pick;
        protected RepeatStep repeat;
        /// <summary>
        /// DeZones Products from their current Zone
        /// </summary>
        /// <param name="designer"></param>
        public DeZone(OpenGLDesigner designer) : base(designer)
        {
            _id = 10;
            _name = "DeZone";
            _shortcutKey = "dz";
            StatusBarName = "DEZONE";
            showEndButton = true;
            DefineSteps();
        }
        /// <summary>
        /// Rebuilt from selectedEntities on every read, keeping only ProductInsert entries, so its
        /// count can be lower than the selection's: 5 picked entities with 3 products give 3.
        /// </summary>
        protected List<ProductInsert> SelectedProducts
        {
            get
            {
                List<ProductInsert> prods = new List<ProductInsert>();
                foreach (Entity e in selectedEntities)
                {
                    if (e is ProductInsert)
                    {
                        prods.Add((ProductInsert)e);
                    }
                }
                return prods;
            }
        }
        #region OperationSteps
        protected virtual void DefineSteps()
        {
            pick = new SelectionStep(this, StatusTypes.InputKeyboard, $"{StatusBarName} - Left-click to select Controls/Luminaires to DeZone", "Select");
            repeat = new RepeatStep(pick, this, StatusTypes.InputKeyboard, $"{StatusBarName} - Select additional Controls/Luminaires or right-click to complete", "GetBasepoint", 1);
            steps = new List<OperationStep>() { pick, repeat };
        }

        protected override void StepCompleted()
        {
            base.StepCompleted();
            // Pick and repeat share one hint, so the count stays current whichever step is active
            // next.
            pick.hint = repeat.hint = String.Format($"{StatusBarName} - {SelectedProducts.Count()} product(s) selected, select more or right-click to DeZone - Press Control + left-click to deselect an object");
            OGdesigner.PreviewEnd();
            // Re-highlights only the products, so other picked entities do not look selected.
            OGdesigner.SelectedAdd(SelectedProducts.ToArray());
            OGdesigner.Draw();
        }
        #endregion
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // Right-click runs Execute before the base handler sees the event, in every step.
            if (e.Button == MouseButtons.Right)
            {
                Execute();
            }
            return base.HandleMouseUp(e);
        }
        public override void Start()
        {
            // Needs two or more preselected products to skip interaction; a single preselected
            // product still goes through the pick step.
            if (SelectedProducts.Count > 1)
            {
                Execute();
            }
            else
            {
                currentStep = pick;
                // StepCompleted runs before Begin so the hint and highlight already reflect any
                // preselected products.
                StepCompleted();
                currentStep.Begin();
                RaiseCommandStatusChanged(StatusTypes.Input, $"{StatusBarName} - Left-click to select ControlsLuminaires to DeZone");
            }
            return;
        }
        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            // The undo snapshot is taken before the zone change and the redo snapshot after it, so
            // the undo item spans the whole removal.
            undoRedo.CreateUndo(null);
            ProductInsert[] products = SelectedProducts.ToArray();
            if (products.Length > 0)
            {
                IXRARIX.Project.Project.Instance.ZoneManager.RemoveFromZone(designer.DesignerID, products);
                if (designer.EntManager.ShowProductZoneLabels)
                {
                    // Labels that were removed or modified leave the scene and labels that were
                    // modified or added return, so modified labels are swapped for their new
                    // state.
                    BaseDesigner.EntityManager.EntityChanges changes = IXRARIX.Project.Project.Instance.ZoneManager.SyncZonesProductLabels(designer.DesignerID);
                    OGdesigner.SceneRemove(changes.CombinedRemovedModified);
                    OGdesigner.SceneAdd(changes.CombinedModifiedAdded);
                }
                // The selection is reset to exactly the products that were dezoned.
                selectedEntities = products.ToHashSet<Entity>();
                undoRedo.CreateRedo(null);
                CreateUndoItem();
                RaiseCommandStatusChanged(StatusTypes.Finished, $"{StatusBarName} - Removed zoning from {products.Count()} Products");
            }
            else
            {
                // On this path no redo state or undo item is created.
                RaiseCommandStatusChanged(StatusTypes.Finished, $"{StatusBarName} - You must select 1 or more Products to remove from Zone");
                selectedEntities.Clear();
            }
            OGdesigner.Draw();
            return true;
        }
    }
}
