using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Common;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Nukes the Layers
    /// </summary>
    public class NukeLayerManager : baseOpenGLCommand
    {
        public NukeLayerManager(OpenGLDesigner designer) : base(designer)
        {
            // This id and the shortcut "tl" are also used by other commands in this file set.
            this._id = 33;
            this._name = "NukeLayerManager";
            this._shortcutKey = "tl";
            this.StatusBarName = "NUKE LAYERS";
        }

        /// <summary>
        /// Starts the command
        /// </summary>
        public override void Start()
        {
            Execute();
        }

        /// <summary>
        /// The execution method when the command is used
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            // Nothing changes unless the user answers Yes, but the success status is raised either
            // way.
            if (OGdesigner.UI.ShowMessageBox("Reset Layers",
                "Are you sure you want to reset this design's Layers?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                // Ends any preview before the undo snapshot is taken.
                OGdesigner.PreviewEnd();
                // create undo
                undoRedo.CreateUndo(null);
                OGdesigner.EntManager.ResetLayerManager();
                // Redraws the designer so it shows the reset layers.
                OGdesigner.RefreshDesigner();
                // create the redo
                undoRedo.CreateRedo(null);
                CreateUndoItem(null);
            }

            this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.SUCCESS, String.Format("{0} - Reset layers", this.StatusBarName));
            return true;
        }
    }

    /// <summary>
    /// Command that puts product labels back in their default places and clears their user-moved
    /// flag, for the selection or for all products.
    /// </summary>
    [DisplayName("Reset Label")]
    public class ResetLabelLocation : baseOpenGLCommand
    {
        SelectionStep select;

        public ResetLabelLocation(OpenGLDesigner designer) : base(designer)
        {
            this._id = 38;
            this._name = "ResetLabel";
            this._shortcutKey = "tl";
            this.CanBeRepeatedWithRightClick = false;
            this.StatusBarName = "RESET LABEL";
            DefineSteps();
        }

        void DefineSteps()
        {
            select = new SelectionStep(this, BaseCommand.StatusTypes.INSTRUCTION,
                String.Format("{0} - Left-click to select Products to reset labels or right-click to select all", this.StatusBarName), "Select")
            {
                CmdFilter = new EntityManager.SelectionFilter[1]
            };

            steps = new List<OperationStep>() { select };
        }


        /// <summary>
        /// Recieves mouse events required by the command
        /// </summary>
        /// <param name="e"></param>
        /// <returns>Indicates if event was handled</returns>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click during selection finishes the command; with nothing selected, Execute
            // resets every product.
            if(this.currentStep == this.select && e.Button == MouseButtons.Right)
            {
                return Execute();
            }
            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Starts the command
        /// </summary>
        public override void Start()
        {
            //If there are Auto selected products
            if (selectedEntities.Count > 0)
            {
                ProductInsert[] selected = selectedEntities.OfType<ProductInsert>().ToArray();

                // Only preselected products are reset at once. A preselection without products
                // starts the selection step instead.
                if (selected.Length > 0)
                {
                    selectedEntities = selected.ToHashSet<Entity>();
                    this.Execute();
                    return;
                }
            }

            ///Start the command
            this.currentStep = this.steps[this.stepID];
            this.currentStep.Begin();
        }

        /// <summary>
        /// The execution method when the command is used
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            List<ProductInsert> modified = new List<ProductInsert>();
            List<Entity> manipulated = new List<Entity>();

            //Add the appropriate products
            if (this.selectionCount > 0)
            {
                modified.AddRange(this.selectedEntities.OfType<ProductInsert>());
            }
            else
            {
                modified.AddRange(designer.EntManager.Products);
            }
            // The undo snapshot holds the affected products before the label positions change.
            undoRedo.CreateUndo(modified.ToHashSet<Entity>());

            //Iterate through the products and update their label's location
            foreach (ProductInsert p in modified)
            {
                foreach (BlockAttribute a in p.Attributes.Values)
                {
                    // Clearing the flag marks the label as no longer placed by hand.
                    a.UserMoved = false;

                    if (a.Label == "Label")
                    {
                        p.ResetLableLocation(a.Label, a.Alignment, designer.EntManager.SensorPatternMgr.GetProductBlockForCenteringLabel(p.ProductID));
                    }
                    else
                    {
                        // Products whose orientation is under 1 in magnitude use the centering
                        // block; rotated products use the block definition.
                        p.ResetLableLocation(a.Label, a.Alignment, Math.Abs(p.Orientation) < 1 ? 
                                   designer.EntManager.SensorPatternMgr.GetProductBlockForCenteringLabel(p.ProductID) : designer.EntManager.SensorPatternMgr.GetProductBlockDef(p.ProductID));
                    }
                }
                manipulated.Add(p);
            }
            // Removing before adding keeps the modified products from being duplicated in the
            // scene.
            OGdesigner.SceneRemove(modified.ToArray());     // need to remove the changes from scene so they dont get duplicated
            OGdesigner.SceneAdd(modified.ToArray(), true);

            OGdesigner.Draw();
            selectedEntities.Clear();
            // The redo snapshot holds the same products after their labels are reset.
            undoRedo.CreateRedo(manipulated);
            CreateUndoItem(null);
            this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.SUCCESS, String.Format("{0} - Command Finished", this.StatusBarName));
            return true;
        }
    }
}
