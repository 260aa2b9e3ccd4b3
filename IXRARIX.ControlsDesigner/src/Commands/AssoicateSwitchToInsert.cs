/*
 * Lets the user pick product inserts and then, on right-click, either associates them with a
 * switch plate or removes their association, with undo and redo recorded. Start decides the target
 * plate. It takes it from the optional parameter or prompts for a new plate name. It runs at once
 * when inserts are already selected, and otherwise begins the pick step. StepCompleted refreshes
 * the hint and the highlight after each pick. Execute applies the change, refreshes switch labels
 * and rebuilds the inserts' scene objects. SwitchID and disassociate carry the chosen mode from
 * Start to Execute.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.PropertyPanel;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.Commands
{
    [DisplayName("Associate Switch")]
    public class AssoicateSwitchToInsert: baseOpenGLCommand
    {
        /// <summary>
        /// Target plate: -1 means prompt for a new plate, values below -1 switch the command to
        /// disassociation, and positive values are associated in Execute.
        /// </summary>
        private int SwitchID { get; set; } = -1;

        protected SelectionStep pick;
        protected RepeatStep repeat;
        

        public AssoicateSwitchToInsert(LayoutDesigner designer) : base(designer)
        {
            _id = 18;
            _name = "AssoicateSwitchToInsert";
            _shortcutKey = "rp";
            StatusBarName = "ASSOCIATE INSERT TO SWITCHES";
            showEndButton = true;
            DefineSteps();
        }

        #region Properties

        /// <summary>
        /// Rebuilt from selectedEntities on every read, keeping only ProductInsert entities, so
        /// each use in Execute sees the current selection as a fresh list.
        /// </summary>
        protected List<ProductInsert> SelectedProducts
        {
            get
            {
                List<ProductInsert> selProducts = new List<ProductInsert>();
                foreach (Entity ent in selectedEntities)
                {
                    if (ent is ProductInsert)
                    {
                        selProducts.Add(ent as ProductInsert);
                    }
                }
                return selProducts;
            }
        }
        #endregion Properties

        protected virtual void DefineSteps()
        {
            pick = new SelectionStep(this, StatusTypes.Busy, string.Format("{0} - Left-click to select switch to associate with switch plate - Press Control + left-click to deselect an object", StatusBarName), "Select")
            {
                UseGlobalFilters = false,
                CmdFilter = new EntityManager.SelectionFilter[1]
            };
            repeat = new RepeatStep(pick, this, StatusTypes.Busy, "", "GetBasepoint");

            this.steps = new List<OperationStep>()
            {
                pick,
                repeat,
            };
        }
        protected override void StepCompleted()
        {
            // Format slot 1 is the status bar name and slot 0 the count, giving e.g. 'ASSOCIATE
            // INSERT TO SWITCHES - 3 Product(s) selected, ...'; both steps share this hint.
            pick.hint = repeat.hint = string.Format("{1} - {0} Product(s) selected, Left-click to select more or right-click to complete - Press Control + left-click to deselect an object", SelectedProducts.Count(), StatusBarName);
            // Clearing and re-adding the whole set makes the highlight match selectedEntities
            // exactly after each step.
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(selectedEntities);
            OGdesigner.Draw();
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click ends selection and applies the change to whatever is selected.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                return Execute();
            }
            return base.HandleMouseUp(e);
        }

        private bool disassociate = false;
        public override void Start()
        {
            // if we have an optional paramter, it should be an Switch ID to use for the repeat command
            if (!string.IsNullOrEmpty(OptionalParameter))
            {
                int id = -1;
                // TryParse writes 0 on failure, so a non-numeric parameter gives SwitchID 0, which
                // skips the prompt here and matches neither branch in Execute.
                int.TryParse(OptionalParameter, out id);
                SwitchID = id;
            }

            // Only -1 reaches the naming prompt; a parameter such as -2 selects disassociation
            // instead.
            if (SwitchID < 0)
            {
                if (SwitchID < -1)
                {
                    disassociate = true;
                }
                else
                {
                    string newSwitchName = "new switch";

                    using (TextEditor switchNamer = new TextEditor())
                    {
                        switchNamer.Value = "New Switch";
                        int w = 250;


                        switchNamer.OverrideSize = new System.Drawing.Size(w, 0);
                        // A cancelled dialog, or a null plate from the schedule, ends the command
                        // by calling Execute while no plate is set.
                        if (switchNamer.ShowDialog(designer) == DialogResult.OK)
                        {
                            if (!string.IsNullOrWhiteSpace(switchNamer.Value))
                            {
                                newSwitchName = switchNamer.Value;

                                var sp = Project.Project.Instance.SwitchSchedule.AddNewSwitchPlate(newSwitchName);
                                if (sp != null)
                                {
                                    SwitchID = sp.ID;
                                }
                                else
                                {
                                    Execute();
                                    return;
                                }
                            }
                        }
                        else
                        {
                            Execute();
                            return;
                        }
                    }
                }
            }
            // Inserts selected before the command started are handled immediately, without
            // entering the pick step.
            if (SelectedProducts.Count >= 1)
            {
                Execute();
                return;
            }

            currentStep = pick;
            StepCompleted();
            RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Select a switch to assign it to a switch plate", StatusBarName));
            currentStep.Begin();
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            // The undo snapshot is taken before any association changes and the redo snapshot
            // after them, so the pair brackets the edit.
            undoRedo.CreateUndo(SelectedProducts.ToArray());

            if (SelectedProducts.Count() > 0)
            {
                // SwitchID 0 or -1 with disassociate false matches neither branch, yet labels and
                // scene objects below are still refreshed.
                if (!disassociate && SwitchID > 0)
                {
                    // if no inserts have been associated with a switch yet, make label visable
                    // this only happens once in the life of the designer.
                    if (Project.Project.Instance.SwitchSchedule.TotalAssociations(designer.DesignerID) == 0)
                    {
                        // show switch pattern
                        designer.EntManager.ShowSwitchLabels = true;
                        if (designer as LayoutDesigner is { } d)
                        {
                            d.SetSensorPatternUI();
                        }
                   }

                    foreach (var pi in SelectedProducts)
                    {
                        Project.Project.Instance.SwitchSchedule.AssociateInsertToSwitchPlate(designer.DesignerID, pi.ID, SwitchID);
                    }
                }
                else if (disassociate)
                {
                    foreach (var pi in SelectedProducts)
                    {
                        Project.Project.Instance.SwitchSchedule.DisassociateInsertToSwitchPlate(designer.DesignerID, pi.ID);
                    }
                }
                designer.EntManager.AddSwitchLabel(SelectedProducts);
                // SceneRemove followed by SceneAdd replaces the inserts' scene objects so they are
                // rebuilt after the label change.
                OGdesigner.SceneRemove(SelectedProducts.ToArray());
                OGdesigner.SceneAdd(SelectedProducts.ToArray(), true);

                undoRedo.CreateRedo(SelectedProducts.ToArray());
                CreateUndoItem();
            }

            RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Command Finished", StatusBarName));
            OGdesigner.Draw();
            return true;
        }
    }
}
