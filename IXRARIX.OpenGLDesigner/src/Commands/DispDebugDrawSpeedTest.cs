/*
 * Runs the OpenGL designer's draw speed test as a one-shot command with no steps. Start executes
 * immediately, and Reset returns stepID to 0 after the run or a cancel.
 */
using System.ComponentModel;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Common;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Disp Debug Draw Speed Test")]
    public class DispDebugDrawSpeedTest : baseOpenGLCommand
    {
        public DispDebugDrawSpeedTest(OpenGLDesigner designer)
          : base(designer)
        {
            this._id = 2;
            this._name = "DrawSpeedTest";
            this._shortcutKey = "dispDST";
            this.StatusBarName = "DRAW SPEED TEST";
        }
        public DispDebugDrawSpeedTest()
        {
        }
        protected override void StepCompleted()
        {
        }
        private void Reset()
        {
            // Puts the command back at its first step so a repeated run starts fresh.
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
            OGdesigner.DrawSpeedTest();

            // Reports a NONE status with empty text, so the test itself posts no success message.
            this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.NONE, "");
            Reset();
            return true;
        }
    }
}
