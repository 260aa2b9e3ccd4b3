/*
 * Asks for a new face material name in a modal dialog and creates the material with the Basic
 * defaults. It then redraws the render window and opens the face material editor on the new
 * material without blocking.
 */
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner;
using System.ComponentModel;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Debug Add Face Material")]
    public class DebugFMAdd : baseOpenGLCommand
    {
        public DebugFMAdd(OpenGLDesigner designer) : base(designer)
        {
            _id = 46;
            _name = "DebugFMAdd";
            _shortcutKey = "FMAdd";
            _viewOnly = true;
            StatusBarName = "ADD FACE MATERIAL";
        }

        public DebugFMAdd()
            : base()
        {

        }

        protected override void StepCompleted()
        {
           
        }

        public override void Start()
        {
            Execute();
        }

        public override void Cancel()
        {
            
            base.Cancel();
        }

        public override bool Execute()
        {
            // Face material properties are initialized before any name or default value is read.
            OpenGLDesigner.InitializeFMProps();       
            using (var fmAdd = new DesignerClasses.frmAddFM())
            {
                // Cancelling the name dialog skips creation; the using block disposes the dialog
                // after its name has been read.
                if (fmAdd.ShowDialog(designer) == DialogResult.OK)
                {
                    var fmEdit = new DesignerClasses.frmFaceMatEdit();
                    fmEdit.currentAppName = fmAdd.FMname;
                    fmEdit.SetInputsForMaterial("Basic");
                    // The material is stored before the editor opens, so the editor works on an
                    // existing entry.
                    OpenGLDesigner.UpdateFaceMaterial(fmAdd.FMname, "Basic", OpenGLDesigner.GetAllDefaultPropValues("Basic"));
                    OGdesigner.RenderWindow.Draw();

                    fmEdit.Show(designer);
                }
            }

            base.RaiseCommandStatusChanged(StatusTypes.Normal, "");

            return true;
        }
    }
}
