using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.ControlsDesigner.SidePanels;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// A Command that allows the user to insert devices without having to browse for the catalog part number
    /// </summary>
    [System.ComponentModel.DisplayName("Auto Place")]
    public class AutoPlace : baseOpenGLCommand
    {
        protected ImageFrame imgToCrop;
        protected SelectionStep select;
        protected RepeatStep repeat;
        [System.ComponentModel.Browsable(false)]
        public Product.ObjectType aType = Product.ObjectType.Luminaire;

        /// <summary>
        /// Creates the AutoPlace command.
        /// </summary>
        /// <param name="designer">The UI interface for the command.</param>
        public AutoPlace(OpenGLDesigner designer)
            : base(designer)
        {
            _id = (int)IXRARIX.BaseDesigner.Commands.StandardCommands.CreateCustomCommand;
            _name = "AutoPlace";
            _shortcutKey = "";
            StatusBarName = "AUTO PLACE";
            showEndButton = true;

            DefineSteps();
        }

        private void DefineSteps()
        {
            //setup the steps for the command
            steps = new List<OperationStep>();

            //Select the entity to search
            select = new SelectionStep(this, StatusTypes.Start, string.Format("{0} - Left-click to select image, line, or text to search", StatusBarName), "Select");
            // Global and layer filters are off so any image, line or text can be picked, including
            // items on locked or filtered layers.
            select.UseGlobalFilters = false;
            select.UseLayerFilters = false;
            repeat = new RepeatStep(select, this, StatusTypes.Start, string.Format("{0} - Left-click to select image, line, or text to search", StatusBarName), "GetBasepoint", 1);
            //command steps
            steps = new List<OperationStep>() { select, repeat };
        }

        protected override void StepCompleted()
        {
            if (currentStep == select || currentStep == repeat)
            {
                TryToPickCmd();
                RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Left-click to select image, line, or text to search", StatusBarName));
            }
        }

        private bool TryToPickCmd()
        {
            if (selectedEntities.Count > 0)
            {
                foreach (Entity e in selectedEntities)
                {
                    // An image in the selection wins over all else: the first image found starts
                    // an image search, even when lines or text were picked first.
                    if (e as ImageFrame != null)
                    {
                        ImageFrame img = (ImageFrame)e;
                        imgToCrop = img;

                        SearchImage command = new SearchImage(OGdesigner);
                        command.aType = aType;
                        // The new command receives the image before Start so that it starts with a
                        // selection and need not ask the user again.
                        command.selectedEntities.Add(img);
                        command.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                        command.Start();
                        // Control passes to the new command, so the AutoPlace steps do not
                        // continue after a pick succeeds.
                        OGdesigner.SetCurrentCommand(command);
                        return true;
                    }
                }

                var cmd = new FindAndReplaceEnt(OGdesigner);
                cmd.ProductType = aType;
                cmd.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                // Without an image, only the first selected entity is searched; the rest of the
                // selection is ignored.
                cmd.QuickFind(selectedEntities.FirstOrDefault());
                OGdesigner.SetCurrentCommand(cmd);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Called by the DesignerControl when a mouse button is released. 
        /// Use this to build up a command.
        /// </summary>
        /// <param name="e"></param>
        /// <returns>True if the mouse button event was recognized by the command, false otherwise.</returns>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Right-click only reports success and adds nothing; all placement happens in the
                // search commands started above.
                return Execute();
            }
            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Called by the DesignerControl when the mouse moves. Use this to modify the command.
        /// </summary>
        /// <param name="e">The event arguments</param>
        /// <returns>Returns true if the current command should be recalculated given the mouse position and status.</returns>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            return base.HandleMouseMove(e);
        }
        /// <summary>
        /// The method that is called when the command is executed.
        /// </summary>
        public override void Start()
        {
            if (!string.IsNullOrEmpty(OptionalParameter))
            {
                // If the parameter does not parse, TryParse sets aType to the enum's default
                // value, not back to CeilingMount.
                Enum.TryParse(OptionalParameter, out aType);
            }

            var cc = IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule(aType).Length;
            // Searching needs at least one scheduled product of this type to place, so the command
            // cancels early and clears its property panel.
            if (cc == 0)
            {
                designer.UI.ShowNotificationBar("Add " + aType.ToString() + " to project first!", BaseDesigner.AppUIController.NotificationType.Message, BaseDesigner.AppUIController.StandardNotificationTime, true);
                designer.PropertyPanel.SetCommandProperties(null);
                Cancel();
                return;
            }

            RaiseCommandStatusChanged(StatusTypes.Id, string.Format("{0} - Left-click an image, line, or text to search", StatusBarName));
            // Entities already selected when the command starts are used at once, without a
            // selection step.
            if (TryToPickCmd())
                return;

            // The selection step starts only if nothing usable was preselected and the step is not
            // yet complete.
            if (!select.Complete)
            {
                currentStep = steps[0];
                currentStep.Begin();
                RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Left-click to select image, line, or text to search", StatusBarName));
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        public override bool Execute()
        {
            RaiseCommandStatusChanged(StatusTypes.Success, "Completed AutoPlace");
            return true;
        }
    }
}
