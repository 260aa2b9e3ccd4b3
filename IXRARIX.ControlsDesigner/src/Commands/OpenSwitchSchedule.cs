/*
 * Opens the switch schedule designer for this designer, passing null as the second argument, and
 * reports the command as finished. Start calls Execute directly, so no picking happens.
 * focusOpenGLStart is turned off for this command.
 */
using System;
using System.Windows.Forms;
using IXRARIX.BaseDesigner;
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.ControlsDesigner.DesignerClasses;

namespace IXRARIX.ControlsDesigner.Commands
{
    class OpenSwitchSchedule : OpenGLDesigner.baseOpenGLCommand
    {

        public OpenSwitchSchedule(IXRARIX.BaseDesigner.LayoutDesigner designer)
            : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 26;
            _name = "OpenSwitchSchedule";
            _shortcutKey = "kk";
            this.StatusBarName = "SWITCH SCHEDULE";
            focusOpenGLStart = false;
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            designer.UI.ActivateSwitchDesigner(designer,null);

            // Finish is raised right after ActivateSwitchDesigner returns, without checking
            // anything it did.
            RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Finish,
                String.Format("{0} - Edit Switch Schedule", this.StatusBarName));

            return true;
        }

    }
}
