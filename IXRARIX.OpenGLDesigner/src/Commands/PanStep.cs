using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// A drag step: the command pans while the left button is held; releasing it completes the
    /// step.
    /// </summary>
    public class PanStep : baseOpenGLOperationStep
    {
        public PanStep(baseOpenGLCommand command, BaseCommand.StatusTypes status, string hint = "Left click and drag to Pan", string name = "Pan")
            : base(name, hint, command)
        {
            this.status = status;
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return false;
            Complete = true;
            return true;
        }
    }
}
