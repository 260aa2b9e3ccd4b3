/*
 * Lets the user pick one DWG file, then imports every file in that file's folder as a new custom
 * product with a 2D model read from the file. The products are stacked along Y in a cleared scene.
 * Start only calls Execute. Each product is placed through the entity manager, and once the loop
 * ends the scene is rebuilt from all of the manager's entities and zoomed to fit.
 */
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using static IXRARIX.BaseDesigner.Commands.Shortcut;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using IXRARIX.ProductSelection;

namespace IXRARIX.OpenGLDesigner.Commands
{
    class ImportCADSymbolFolder : baseOpenGLCommand
    {
        public ImportCADSymbolFolder(OpenGLDesigner designer)
            : base(designer)
		{
			_id = 24;
			_name = "ImportCADSymbolFolder";
			_shortcutKey = "use_y";
            StatusBarName = "IMPORT CAD SYMBOL";            
		}

        #region Command Implementation
        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            using (System.Windows.Forms.OpenFileDialog openDialog = new System.Windows.Forms.OpenFileDialog())
            {
                openDialog.Title = "Select CAD File to pick all files in that directory";
                openDialog.Multiselect = false;

                openDialog.Filter = "DWG/DXF Files (.DWG)|*.DWG;";

                if (openDialog.ShowDialog() == DialogResult.OK)
                {
                    OGdesigner.SceneClear();
                    designer.UI.ShowUIBusy(true, false);
                    // The chosen file only locates the folder. EnumerateFiles then returns every
                    // file directly in it, of any extension, and no subfolders.
                    System.IO.DirectoryInfo directory = new System.IO.DirectoryInfo(System.IO.Path.GetDirectoryName(openDialog.FileName));                    
                    int y = 0;

                    foreach (System.IO.FileInfo file in directory.EnumerateFiles())
                    {
                        Product newP = Project.Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                        // A null product is skipped without advancing y, so placed products stay 4
                        // units apart with no gaps; three products land at y 0, 4 and 8.
                        if (newP != null)
                        {
                            newP.Catalog = System.IO.Path.GetFileNameWithoutExtension(file.FullName);
                            Project.Project.Instance.ProductSchedule.Model2DFromCAD(file.FullName, newP);
                            designer.EntManager.AddProductLocation(new Vector3(0, y, 0), newP, null, true);
                            y += 4;
                        }
                    }
                    OGdesigner.SceneAdd(designer.EntManager.GetAllEntities(), true);
                    OGdesigner.ZoomAll();
                }
            }
            // Reached whether or not the dialog was confirmed.
            RaiseCommandStatusChanged(StatusTypes.ClickInput, string.Format("{0} - Command Finished", StatusBarName));
            return base.Execute();
        }
        #endregion
    }
}
