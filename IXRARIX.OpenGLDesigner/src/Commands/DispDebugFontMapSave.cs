/*
 * Adds a view-only command with no selection steps: Start runs Execute at once, which asks the
 * render window to save its font map and then reports the command as completed.
 */
using IXRARIX.Common;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using System.Windows.Forms;
using System.ComponentModel;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;
using IXRARIX.SharedData;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Disp Debug Font Map Save")]
    public class DispDebugFontMapSave : baseOpenGLCommand
    {
        public DispDebugFontMapSave(OpenGLDesigner designer) : base(designer)
        {
            _id = (int)CommandsOpenGL.DispDebugFontMapSave;
            _name = "DispDebugFontMapSave";
            _shortcutKey = "dispDBS";
            // Marked view-only: the command edits no entities and only calls SaveFontMap on the
            // render window.
            _viewOnly = true;
            StatusBarName = "DISPLAY FONT MAP SAVE";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            OGdesigner.RenderWindow.SaveFontMap();
            RaiseCommandStatusChanged(StatusTypes.Completed, "");
            return true;
        }
    }
}
