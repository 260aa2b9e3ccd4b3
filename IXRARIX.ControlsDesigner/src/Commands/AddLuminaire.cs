/*
 * Shows the luminaire definition dialog modally over the designer, then reports the command as
 * finished. Start goes straight to Execute, so the command has no pick steps and waits for no
 * mouse input.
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
    class AddLuminaire : OpenGLDesigner.baseOpenGLCommand
    {
        public AddLuminaire(IXRARIX.BaseDesigner.LayoutDesigner designer)
            : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 26;
            _name = "AddLuminaire";
            _shortcutKey = "";

            this.StatusBarName = "Add Luminaire";

            this.CanBeRepeatedWithRightClick = false;
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // Both properties are set before ShowDialog because ShowDialog blocks until the form
            // closes. The using block disposes the form as soon as the dialog returns.
            using (frmLuminaireDefine ms = new frmLuminaireDefine(designer))
            {
                ms.CallingDesigner = designer;
                ms.PlaceAfterAdd = true;
                ms.ShowDialog(designer);
            }
            

            // Finish is raised however the dialog was closed, since its result is never checked.
            RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Finish,
                String.Format("{0} - Edit SOO", this.StatusBarName));

            return true;

        }
    }
}
