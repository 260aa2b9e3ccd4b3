/*
 * Saves the designer's pick buffer through a one-shot command that executes as soon as it starts.
 * It is flagged view-only, and Reset returns stepID to 0 after the run or a cancel.
 */
using System;
using System.ComponentModel;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Common;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Disp Debug Pick Buffer Save")]
    public class DispDebugPickBufferSave : baseOpenGLCommand
    {
        public DispDebugPickBufferSave(OpenGLDesigner designer)
          : base(designer)
        {
            this._id = 45;
            this._name = "PickBufferSave";
            this._shortcutKey = "dispPBS";
            // View-only marks the command as one that does not edit the design.
            this._viewOnly = true;
            this.StatusBarName = "PICK BUFFER SAVE";
        }
        public DispDebugPickBufferSave()
        {
        }
        protected override void StepCompleted()
        {
        }
        private void Reset()
        {
            // Returns to the first step so the next invocation is not left mid-sequence.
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
            OGdesigner.PickSaveBuffer();

            // Posts a NONE status with empty text, with no success message for the save.
            this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.NONE, "");
            Reset();
            return true;
        }
    }
}
