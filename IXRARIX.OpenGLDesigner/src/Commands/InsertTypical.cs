/*
 * Replaces picked products with a named typical. The typical name comes from the optional
 * parameter or the saved property, and it must exist before picking starts. For each picked
 * product, Execute places the typical at that product's base point and adds the placed products to
 * the selection. It then moves the product's connection-tree node onto the first wired product of
 * the typical. Finally it erases the old product, together with its linked child entities or wire,
 * through an Erase command that writes no undo of its own. The undo and redo snapshots cover all
 * products and wires in the designer, so the batch undoes as one step.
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
using IXRARIX.BaseDesigner.Typicals;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// This class is used to replace existing products with a typical
    /// </summary>
    [DisplayName("Insert Typical")]
    public class InsertTypical : baseOpenGLCommand
    {
        //These next two variables need to be top level instance variables
        protected SelectionStep pick;
        /// <summary>
        /// StepCompleted rewrites the hints on both steps, so both must stay reachable after
        /// DefineSteps.
        /// </summary>
        protected RepeatStep repeat;

        public InsertTypical(OpenGLDesigner designer) : base (designer)
        {
            _id = 1;
            _name = "InsertTypical";
            _shortcutKey = "kk";
            StatusBarName = "INSERT TYPICAL";
            showEndButton = true;
            DefineSteps();
        }

        /// <summary>
        /// Keeps only products and removes duplicates by entity ID. The list is rebuilt on every
        /// read, so code that changes selectedEntities while iterating takes a copy first, as
        /// Execute does.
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
        /// Hidden from the property grid; Start overwrites it when an optional parameter is
        /// supplied.
        /// </summary>
        [Browsable(false)]
        [Category("SavedIxnotia")]
        public string TypicalName { get; set; }

        protected virtual void DefineSteps()
        {
            // Products are picked by single click only; window selection is turned off.
            pick = new SelectionStep(this, StatusTypes.Select, string.Format("{0} - Left-click to select Control that connects to the Bridge", StatusBarName), "Select")
            {
                allowWindowSelect = false,
                CmdFilter = new EntityManager.SelectionFilter[] { EntityManager.SelectionFilter.PRODUCT }
            };

            repeat = new RepeatStep(pick, this, StatusTypes.Select, string.Format("{0} -  Select more or right-click to complete - Press Control + left-click to deselect an object", StatusBarName), "GetBasepoint", 1);
            steps = new List<OperationStep>() { pick, repeat };
        }

        protected override void StepCompleted()
        {
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(selectedEntities);
            OGdesigner.PreviewEnd();
            // Both hints carry the live count, for example 3 product(S) selected, so whichever
            // step is active shows it.
            pick.hint = repeat.hint = string.Format("{1} - {0} product(S) selected. Select more or right-click to complete - Press Control + left-click to deselect an object", SelectedProducts.Count(), StatusBarName);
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
            // A supplied parameter takes precedence over the saved name.
            if (!string.IsNullOrEmpty(OptionalParameter))
            {
                TypicalName = OptionalParameter;
            }

            // Cancel does not return here, so the method returns after a missing typical.
            if (Project.Project.Instance.TypicalsManager.GetTypical(TypicalName) == null) //Validation
            {
                //Typical Does not exist
                Cancel();
                return;
            }

            // Preselected products skip picking and are replaced at once.
            if (SelectedProducts.Count > 0)
            {
                Execute();
                return;
            }

            currentStep = pick;
            // StepCompleted runs first so the highlight is in sync and the hint shows the current
            // count before the step starts prompting.
            StepCompleted();
            currentStep.Begin();
            RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Left-click to select Control to replace", StatusBarName));
        }

        public override bool Execute()
        {
            // With nothing selected, only the current command is restored and completion is
            // reported; no undo item is created.
            if (SelectedProducts.Count > 0)
            {
                //Undo Operation
                List<Entity> newEntities = new List<Entity>();

                // The undo snapshot covers every product and wire, because placing and erasing
                // touch entities beyond the selection.
                newEntities.AddRange(OGdesigner.EntManager.GetAllProducts());
                newEntities.AddRange(OGdesigner.EntManager.GetAllWires());

                undoRedo.CreateUndo(newEntities);

                // Copies the products before clearing, because SelectedProducts is derived from
                // selectedEntities, which from here on collects the placed typical entities.
                List<ProductInsert> tempSelected = SelectedProducts;
                selectedEntities.Clear();

                OGdesigner.SelectedClear();

                //Iterate through products
                foreach (ProductInsert prod in tempSelected)
                {
                    // Places the typical at the old product's base point; a null result leaves the
                    // old product in place.
                    TypicalData tData = Project.Project.Instance.TypicalsManager.PlaceTypical(designer.DesignerID, prod.Basepoint, TypicalName);

                    if (tData != null)
                    {
                        //Add to selection
                        if(tData.NotWired != null)
                        {
                            // Products of the typical that are not wired are only added to the
                            // selection.
                            foreach (ProductInsert sec in tData.NotWired)
                            {
                                selectedEntities.Add(sec);
                            }
                        }

                        // Collects everything to erase for this product, starting with the product
                        // itself.
                        List<Entity> currentList = new List<Entity>();
                        currentList.Add(prod);

                        List<ProductInsert> replacementConnections = new List<ProductInsert>();

                        //Handle Wired Items
                        if (tData.Wired != null && tData.Wired.Count > 0)
                        {
                            //incase more than one product has to be hooked to control
                            foreach (ProductInsert item in tData.Wired)
                            {
                                selectedEntities.Add(item);
                            }

                            replacementConnections.AddRange(tData.Wired);

                            //Handle Connections
                            ConnectionNode root = Project.Project.Instance.Connections.FindProductConnection(prod.ID, designer.DesignerID);

                            if (root != null)
                            {
                                ProductInsert prodCon = null;
                                Spline wire = null;

                                // Re-points the old product's connection node at the first wired
                                // product, so that product takes the old one's place in the tree.
                                Project.Project.Instance.Connections.ChangeNodeInsertReference(root, tData.Wired[0]);

                                if (root.HasChildren)
                                {
                                    // With several children, every entity tied to each child's
                                    // connection ID is erased. With exactly one child, only its
                                    // wire is erased, and only when the child is in the same
                                    // drawing.
                                    if (root.Children.Count > 1)
                                    {
                                        foreach (ConnectionNode node in root.Children)
                                        {
                                            Entity[] entities = designer.EntManager.GetEntitiesByConnectionID(node.ID);
                                            if (entities != null && entities.Count() > 0)
                                            {
                                                currentList.AddRange(entities);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ConnectionNode child = root.Children[0];

                                        //This is should not happen but just in case
                                        if (child.DrawingID == root.DrawingID)
                                        {
                                            prodCon = child.Product as ProductInsert;
                                            wire = (Spline)OGdesigner.EntManager.GetEntity(child.WireID);

                                            replacementConnections.Add(prodCon);
                                        }
                                    }
                                }

                                

                                if (wire != null)
                                {
                                    currentList.Add(wire);
                                }
                            }
                        }

                        // Erase writes no undo, because this command's own snapshots cover the
                        // change; its status events are routed to the designer's handler.
                        Erase eraseCommand = new Erase(OGdesigner);
                        eraseCommand.WriteUndo = false;
                        eraseCommand.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                        OGdesigner.SetCurrentCommand(eraseCommand);

                        eraseCommand.QuickErase(currentList);
                    }
                }

                // All placed entities are added to the scene once, after the loop.
                OGdesigner.SceneAdd(selectedEntities, true);

                OGdesigner.Draw();

                //Redo Operation
                newEntities = new List<Entity>();

                // The redo snapshot again covers every product and wire, matching the undo
                // snapshot.
                newEntities.AddRange(OGdesigner.EntManager.GetAllProducts());
                newEntities.AddRange(OGdesigner.EntManager.GetAllWires());

                undoRedo.CreateRedo(newEntities);

                CreateUndoItem(null);
            }

            // Restores this command as current, since each erase replaced it.
            OGdesigner.SetCurrentCommand(this);
            RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{0} - Command Finished", StatusBarName));
            return true;
        }
    }
}
