/*
 * Replaces the current drawing with a symbol read from a DWG file. Start may resolve a product
 * from OptionalParameter when it parses as an integer ID, then calls Execute. Execute shows a file
 * dialog, and on a verified choice it clears the scene and the entity manager. It then builds
 * either the plan model or the riser model of the product from the file and loads that symbol's
 * entities. The whole replacement is recorded as one undo item, with a null undo state and the new
 * entity set as the redo state, and the view is zoomed to fit.
 */
using System.IO;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.ControlsDesigner.Schedule;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using static IXRARIX.Project.ProductManager;

namespace IXRARIX.ControlsDesigner.Commands
{
    internal class ImportCADSymbol : baseOpenGLCommand
    {
        private BaseDesigner.Information.Product prod;

        public ImportCADSymbol(OpenGLDesigner.OpenGLDesigner designer)
            : base(designer)
        {
            _id = 24;
            _name = "ImportCADSymbol";
            _shortcutKey = "shifti";
            StatusBarName = "IMPORT CAD SYMBOL";
        }

        public override void Start()
        {
            int processId = 0;
            // A missing or non-numeric parameter leaves prod unchanged. If prod is still null,
            // Execute creates a placeholder product.
            if (int.TryParse(OptionalParameter, out processId))
            {
                prod = Project.Project.Instance.ProductSchedule.GetProduct(processId);
            }
            Execute();
        }

        public override bool Execute()
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Title = "Select CAD File";
                openFileDialog.Multiselect = false;
                openFileDialog.Filter = "DWG/DXF Files (.DWG)|*.DWG;";
               
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (BaseDesigner.DesignerClasses.OpenFileDialogResultVerification.VerifyFileFilter(openFileDialog))
                    {
                        // The undo record is opened before anything is cleared, so the single undo
                        // item covers the whole replacement.
                        undoRedo.CreateUndo(null);
                        OGdesigner.SceneClear();
                        designer.UI.ShowUIBusy(true);
                        if (prod == null) 
                        {
                            // Placeholder product with ID -1 and type Control, used when Start
                            // resolved no schedule product.
                            prod = new BaseDesigner.Information.Product(-1, BaseDesigner.Information.Product.ObjectType.Control, "");
                        }
                        bool isPlan = true;
                        SymbolDesigner designerAsSyDesigner = designer as SymbolDesigner;
                        // Only a SymbolDesigner set to the Riser variation imports into the riser
                        // model. Every other designer imports the plan symbol.
                        if (designerAsSyDesigner != null && designerAsSyDesigner.SymbolType == ProductManager.SymbolVariation.Riser)
                        {
                            isPlan = false;
                        }
                        // All existing entities are removed before the imported symbol's entities
                        // are taken in, so afterwards the manager holds only the import.
                        designer.EntManager.RemoveEntities(designer.EntManager.GetAllEntities());
                        if (isPlan)
                        {
                            Project.Project.Instance.ProductSchedule.Model2DFromCAD(openFileDialog.FileName, prod);
                            designer.EntManager.TakeUndoRedoEnts(prod.Model2D.Symbol);
                        }
                        else
                        {
                            Project.Project.Instance.ProductSchedule.ModelRiserFromCAD(openFileDialog.FileName, prod);
                            designer.EntManager.TakeUndoRedoEnts(prod.RiserModel.Symbol);
                        }
                        designer.UI.ShowUIBusy(false);
                        designer.UI.ShowToastNote(string.Format("Imported {0}", Path.GetFileName(openFileDialog.FileName)), false);
                        if (OGdesigner.LayersPanel != null && designer.EntManager.Layers != null)
                        {
                            OGdesigner.LayersPanel.UpdateLayers(designer.EntManager.Layers);
                        }
                        // The redo state is captured after loading, so redo brings back exactly
                        // the imported entities.
                        undoRedo.CreateRedo(designer.EntManager.GetAllEntities());
                        CreateUndoItem();
                        OGdesigner.SceneAdd(designer.EntManager.GetAllEntities(), true);

                        OGdesigner.ZoomAll();
                    }
                }
            }
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Message, string.Format("{0} - Command Finished", StatusBarName));
            return base.Execute();
        }
    }
}
