/*
 * A step that handles no input itself; on Begin it asks its owning command to repeat an earlier
 * step, passing its hint and how many steps back to go.
 */
#region Using Directives

using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Commands;

#endregion

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class RepeatStep : baseOpenGLOperationStep
    {
        private baseOpenGLOperationStep lastStep;
        private int stepsBack;

        /// <summary>
        /// Status is stored on the step itself; stepsBack defaults to 1 and the hint to a point
        /// prompt.
        /// </summary>
        public RepeatStep(baseOpenGLOperationStep last, baseOpenGLCommand command, BaseCommand.StatusTypes status, string hint = "Select point", string name = "GetBasepoint", int stepsBack = 1)
            : base(name, hint, command)
        {
            this.status = status;
            lastStep = last;
            this.stepsBack = stepsBack;
        }

        public override void Begin()
        {
            this.command.RepeatLast(this.hint, stepsBack);
        }
    }
}
