/*
 * Switches the designer's ShowSyncChanges flag and reports it. When the flag turns off it ends the
 * preview and redraws, clearing markers such as those SyncChanges adds through PreviewAdd. Turning
 * it on only sets the flag.
 */
namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ToggleSyncChanges : baseOpenGLCommand
    {
        public ToggleSyncChanges(OpenGLDesigner designer) : base(designer)
        {
            _id = 33;
            _name = "ToggleSyncChanges";
            _shortcutKey = "ko";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE CAD STYLE";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            OGdesigner.ShowSyncChanges = !OGdesigner.ShowSyncChanges;

            RaiseCommandStatusChanged(StatusTypes.Instruction, string.Format("Toggled showing changes"));

            // Only the off case touches the display.
            if (!OGdesigner.ShowSyncChanges)
            {
                OGdesigner.PreviewEnd();
                OGdesigner.Draw();
            }
                
            return true;
        }

    }
}
