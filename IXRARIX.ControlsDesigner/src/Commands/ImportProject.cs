/*
 * Starts a project import by raising the designer UI's import-project request; Start calls Execute
 * directly, and Execute returns true without checking any outcome.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner.Commands
{
    public class ImportProject : OpenGLDesigner.baseOpenGLCommand
    {
        public ImportProject(OpenGLDesigner.OpenGLDesigner designer)
            : base(designer)
        {
            _name = "ImportProject";

            this.StatusBarName = "IMPORT PROJECT";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            designer.UI.RaiseImportProject();
            
            return true;
        }
    }

}
