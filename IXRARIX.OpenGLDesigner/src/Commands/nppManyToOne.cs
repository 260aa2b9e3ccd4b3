/*
 * Replaces several picked products with one product of a chosen schedule ID. The ID comes from the
 * optional parameter or the saved property, and it must be positive before picking starts. Execute
 * takes the first picked product, sets its product ID and lets the entity manager rebuild its
 * symbol. It then erases the other picked products through an Erase command. Only the kept product
 * is in this command's undo and redo snapshots, and the Erase command's WriteUndo is left at its
 * default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;
using IXRARIX.Common;
using System.ComponentModel;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.EntityManager;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// This class is used to replace an existing product with another product, using the product definitions in the schedule
    /// </summary>
    [DisplayName("npp Many to One")]
    public class nppManyToOne : baseOpenGLCommand
    {
        //These next two variables need to be top level instance variables
        protected SelectionStep pick;
        protected RepeatStep repeat;

        public nppManyToOne(OpenGLDesigner designer) : base (designer)
        {
            _id = 1;
            _name = "nppManyToOne";
            _shortcutKey = "kk";
            StatusBarName = "NPP MANY TO ONE";
            showEndButton = true;
            DefineSteps();
        }

        /// <summary>
        /// Keeps only products and removes duplicates by entity ID; the list is rebuilt on every
        /// read.
        /// </summary>
        protected List<ProductInsert> SelectedProducts
        {
            get
            {
                Dictionary<int, ProductInsert> products = new Dictionary<int, ProductInsert>();

                foreach (Entity ent in selectedEntities)
                {
                    if (ent is ProductInsert)
                    {
                        products[ent.ID] = (ProductInsert)ent;
                    }
                }

                return products.Values.ToList();
            }
        }

        /// <summary>
        /// Zero or negative counts as unset, and Start cancels in that case.
        /// </summary>
        [Browsable(false)]
        [Category("SavedIxnotia")]
        public int DesiredProductID { get; set; }
       
        protected virtual void DefineSteps()
        {
            // Products are picked by single click only; window selection is turned off.
            pick = new SelectionStep(this, StatusTypes.Select, string.Format("{0} - Left-click to select Product that connects to the Bridge", StatusBarName), "Select")
            {
                allowWindowSelect = false,
                CmdFilter = new EntityManager.SelectionFilter[] { EntityManager.SelectionFilter.PRODUCT }
            };

            repeat = new RepeatStep(pick, this, StatusTypes.Select, string.Format("{0} - Left-click to select additional Products", StatusBarName), "GetBasepoint", 1);
            steps = new List<OperationStep>() { pick, repeat };
        }

        protected override void StepCompleted()
        {
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(selectedEntities);
            OGdesigner.PreviewEnd();
            // Both hints carry the live count, so whichever step is active shows it.
            pick.hint = repeat.hint = string.Format("{1} - {0} Product(s) selected. Select more or right-click to complete.", SelectedProducts.Count(), StatusBarName);
            OGdesigner.Draw();
        }

        public override bool HandleMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                return Execute();
            }

            return base.HandleMouseUp(e);
        }

        public override void Start()
        {
            // TryParse stores 0 when parsing fails, which then fails validation. For example, a
            // parameter of abc gives 0 and the command cancels.
            int productId = -1;

            if (!string.IsNullOrEmpty(OptionalParameter))
            {
                int.TryParse(OptionalParameter, out productId);
                DesiredProductID = productId;
            }

            // Cancel does not return here, so the method returns after an invalid ID.
            if(DesiredProductID <= 0) //Validation
            {
                Cancel();
                return;
            }

            if (SelectedProducts.Count > 0)
            {
                Execute();
                return;
            }
            
            currentStep = pick;
            StepCompleted();
            currentStep.Begin();
            RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Left-click to select Product to replace with", StatusBarName));
        }

        public override bool Execute()
        {
            // Both a selection and a positive ID are required; otherwise the command reports
            // itself canceled.
            if (SelectedProducts.Count > 0 && DesiredProductID > 0)
            {
                //Undo Operation
                ProductInsert prod = SelectedProducts.First();
                // The undo snapshot holds only the product that is kept.
                undoRedo.CreateUndo(new Entity[] { prod });

                // The product ID is set only after the schedule check, so with an unknown ID the
                // product keeps its own ID and the command reports it canceled.
                if (Project.Project.Instance.ProductSchedule.GetProduct(DesiredProductID) != null)
                {
                    prod.ProductID = DesiredProductID;
                    // The refresh flag makes CheckProductsForRefreshFlag rebuild this product.
                    // Removed and modified entities leave the scene, and modified and added ones
                    // enter it.
                    prod.refreshSymbol = true;
                    EntityChanges changes = OGdesigner.EntManager.CheckProductsForRefreshFlag();
                    OGdesigner.SceneRemove(changes.CombinedRemovedModified);
                    OGdesigner.SceneAdd(changes.CombinedModifiedAdded, true);
                    OGdesigner.Draw();

                    //Redo Operation
                    undoRedo.CreateRedo(new Entity[] { prod });
                    CreateUndoItem(null);

                    // The kept product is removed from the selection first, so the erase list
                    // holds only the others. For example, picking A, B and C keeps A and erases B
                    // and C.
                    selectedEntities.Remove(prod);
                    List<Entity> newSelected = new List<Entity>(SelectedProducts);
                    Erase eraseCommand = new Erase(OGdesigner);
                    OGdesigner.SelectedClear();
                    eraseCommand.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    OGdesigner.SetCurrentCommand(eraseCommand);
                    eraseCommand.QuickErase(newSelected);

                    // Restores this command as current, since the erase replaced it.
                    OGdesigner.SetCurrentCommand(this);
                    RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{0} - Command Finished", StatusBarName));
                }
                else
                {
                    RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{0} - Command Canceled", StatusBarName));
                }
                
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{0} - Command Canceled", StatusBarName));
            }

            // Returns false on every path, and HandleMouseUp passes this value back on
            // right-click.
            return false;
        }
    }
}
