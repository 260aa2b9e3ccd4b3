/*
 * Opens the panel schedule editor for one panel product insert. If a single qualifying
 * ProductInsert is already selected when Start runs, Execute runs at once. Otherwise the designer
 * switches to the default scene and a click selection step, followed by a repeat step, waits for a
 * pick. StepCompleted checks each pick, warns when it is not a panel type product and restarts the
 * selection. Cancel and Execute both return to the scene that was active before, using priorScene
 * and sceneChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner;
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.Project;
using IXRARIX.OpenGLDesigner;

namespace IXRARIX.ControlsDesigner.Commands
{
    [System.ComponentModel.DisplayName("Open Panel Schedule")]
    class OpenPanelSchedule : OpenGLDesigner.baseOpenGLCommand
    {
        /// <summary>
        /// Click-only selection step; window selection is turned off when it is defined.
        /// </summary>
        IXRARIX.OpenGLDesigner.Commands.SelectionStep pick;
        IXRARIX.OpenGLDesigner.Commands.RepeatStep repeat;
        /// <summary>
        /// The panel whose schedule is opened. While it is null, Execute only restores the scene
        /// and reports finish.
        /// </summary>
        ProductInsert insertReference;
        /// <summary>
        /// priorScene and sceneChanged are set only on the path that switches scenes, so Cancel and
        /// Execute restore the view only after Start actually changed it.
        /// </summary>
        Scenes priorScene;
        bool sceneChanged;

        public OpenPanelSchedule(IXRARIX.BaseDesigner.LayoutDesigner designer)
            : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 26;
            _name = "OpenPanelSchedule";
            _shortcutKey = "kk";
            this.StatusBarName = "PANEL SCHEDULE";
            this.showEndButton = true;
            focusOpenGLStart = false;

            DefineSteps();
        }

        private void DefineSteps()
        {
            pick = new OpenGLDesigner.Commands.SelectionStep(this, BaseDesigner.Commands.BaseCommand.StatusTypes.Prompt,
                String.Format("{0} - Left-click to select Panel to view its schedule", StatusBarName), "Select")
            {
                allowWindowSelect = false
            };

            repeat = new OpenGLDesigner.Commands.RepeatStep(pick, this, BaseDesigner.Commands.BaseCommand.StatusTypes.Prompt,
                "{0} - Left-click to select additional Panels", StatusBarName, 1);

            // steps[0] is the pick step, which Start and StepCompleted both begin again by index.
            steps = new List<BaseDesigner.Commands.OperationStep>() { pick, repeat };
            
        }
        protected override void StepCompleted()
        {
            // A pick of anything other than exactly one entity clears the selection. Every path
            // except a successful one falls through to restart at step 0.
            if (selectedEntities.Count == 1)
            {
                if (selectedEntities.First() is ProductInsert)
                {
                    if (Project.Project.Instance.ProductSchedule.PanelMgr.HasOrCanHasPanelSchedule(designer.DesignerID, selectedEntities.First() as ProductInsert))
                    {
                        insertReference = selectedEntities.First() as ProductInsert;

                        Execute();
                        // The early return skips restarting the selection step, because Execute
                        // has already finished the command.
                        return; //more efficient
                    }
                    // Reached when the insert is a ProductInsert that cannot have a panel
                    // schedule.
                    designer.UI.ShowNotificationBar("You must select a Panel type product", NotificationType.Warning, ShortNotificationTime, true);
                }
                else
                {
                    designer.UI.ShowNotificationBar("You must select a Panel type product", NotificationType.Warning, ShortNotificationTime, true);
                }

            }
            else
            {
                selectedEntities.Clear();
            }
            stepID = 0;
            currentStep = steps[stepID];
            currentStep.Begin();


        }
        public override bool HandleMouseUp(System.Windows.Forms.MouseEventArgs e)
        {

            // A right-click cancels, which restores the scene, before the base class handles the
            // same mouse-up.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                Cancel();
            }

            return base.HandleMouseUp(e);
        }
        public override void Start()
        {
            RaiseCommandStatusChanged(IXRARIX.BaseDesigner.Commands.BaseCommand.StatusTypes.Start,
                    String.Format("{0} - Command Started", StatusBarName));

            // Same checks as StepCompleted, so a panel selected before starting skips the scene
            // change and the picking entirely.
            if (selectedEntities.Count() == 1 && selectedEntities.First() is ProductInsert
                && Project.Project.Instance.ProductSchedule.PanelMgr.HasOrCanHasPanelSchedule(designer.DesignerID, selectedEntities.First() as ProductInsert))
            {
                insertReference = selectedEntities.First() as ProductInsert;
                Execute();
                return; //more efficient
            }

            // Saved before ChangeScene so that Cancel or Execute can return to it.
            priorScene = designer.ViewManager.ActiveView;
            sceneChanged = true;
            designer.ChangeScene(Scenes.Default);

            currentStep = steps[stepID];
            currentStep.Begin();

        }

        public override void Cancel()
        {
            if (sceneChanged)
            {
                designer.ChangeScene(priorScene);
            }
            base.Cancel();
        }

        public override bool Execute()
        {
            if (sceneChanged)
            {
                designer.ChangeScene(priorScene);
            }
            // The product must still exist in the schedule and still allow a panel schedule before
            // the panel designer opens. If the schedule check fails, a warning is shown with a
            // time of 0.
            if (insertReference != null && Project.Project.Instance.ProductSchedule.GetProduct(insertReference.ProductID)!=null)
            {
                if (Project.Project.Instance.ProductSchedule.PanelMgr.HasOrCanHasPanelSchedule(designer.DesignerID, insertReference))
                {
                    designer.UI.ActivatePanelDesigner(designer.DesignerID, insertReference);
                }
                else
                {
                    designer.UI.ShowNotificationBar("Product does not allow for Panel Schedules", NotificationType.Warning, 0, true);
                }
            }

            // Finish is raised on every path, including when insertReference is null.
            RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Finish,
                String.Format("{0} - Edit Panel Schedule", this.StatusBarName));

            return true;
        }

    }
}
