/*
 * Flips the OpenGL designer's snap setting as a one-shot, view-only command bound to F3. Start
 * runs Execute at once, so each start toggles snaps once, and the status-bar prompt is then
 * cleared.
 */
#region Using Directives

using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using IXRARIX.BaseDesigner;

using IXRARIX.Common;


using System.Windows.Forms;

#endregion

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ToggleSnaps : baseOpenGLCommand
    {
        public ToggleSnaps(OpenGLDesigner designer) : base(designer)
        {
            _id = 29;
            _name = "ToggleSnaps";
            _shortcutKey = "f3";
            base._viewOnly = true;
            this.StatusBarName = "TOGGLE SNAPS";
        }

        #region Start/Cancel/Execute

        public override void Start()
        {
            // No steps or mouse input are collected, so starting the command twice returns snaps
            // to their first state.
            Execute();
        }

        public override void Cancel()
        {
            base.Cancel();
        }

        public override bool Execute()
        {
            this.OGdesigner.ToggleSnaps();

            // An empty step message clears any earlier prompt from the status bar.
            this.RaiseCommandStatusChanged(StatusTypes.Step, "");

            // Success is reported whatever the resulting snap state.
            return true;
        }

        #endregion
    }
}
