/*
 * Command that runs as soon as it starts and asks the designer's UI to raise its save-blank event,
 * with no points to pick and no undo entry.
 */
using System.ComponentModel;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Debug Save Blank")]
    public class DebugSaveBlank : baseOpenGLCommand
    {
        public DebugSaveBlank(OpenGLDesigner designer) : base(designer)
        {
            _id = 55;
            _name = "DebugSaveBlank";
            _shortcutKey = "abc";
            StatusBarName = "DEBUG SAVE BLANK";
        }


        /// <summary>
        /// Start skips any step collection and goes straight to Execute.
        /// </summary>
        public override void Start()
        {
            Execute();

        }

        public override bool Execute()
        {
            designer.UI.RaiseSaveBlank();
            
            return true;
        }
    }
}
