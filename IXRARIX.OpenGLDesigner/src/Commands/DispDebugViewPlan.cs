/*
 * Switches the designer to the view given by angles 0 and 0, the plan view this command is named
 * for. It runs as a one-shot command that executes on Start, is flagged view-only, and resets
 * stepID to 0 after running or cancelling.
 */
using System.ComponentModel;

using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Common;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Disp Debug Plan View")]
    public class DispDebugViewPlan : baseOpenGLCommand
    {
        public DispDebugViewPlan(OpenGLDesigner designer)
          : base(designer)
        {
            this._id = 46;
            this._name = "ViewPlan";
            this._shortcutKey = "dispVP";
            this._viewOnly = true;
            this.StatusBarName = "VIEW PLAN";
        }
        public DispDebugViewPlan()
        {
        }
        protected override void StepCompleted()
        {
        }
        private void Reset()
        {
            stepID = 0;
        }
        public override void Start()
        {
            Execute();
        }

        public override void Cancel()
        {
            base.Cancel();
            Reset();
        }

        public override bool Execute()
        {
            // Both view angles are zero; the method receives no other arguments.
            OGdesigner.ViewByAngle(0, 0);
            this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.NONE, "");
            // Returning to step 0 lets the command be run again from the beginning.
            Reset();
            return true;
        }
    }
}
