/*
 * Switches products in all layout and symbol-group designers to labelled symbols and rebuilds
 * them. It first resets display IDs when the user setting checked here is on. It sets the symbol
 * style on the product schedule. For each designer, it clears base symbols, shows product labels,
 * hides the catalog, adds catalog labels, flags products for refresh, and updates connection
 * endpoints. Only the current designer is refreshed on screen.
 */
using IXRARIX.BaseDesigner.Project;
using System;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using System.Windows.Forms;
using IXRARIX.Project;
using IXRARIX.Common;
using IXRARIX.CADImportExport;
using IXRARIX.BaseDesigner;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ToggleLabelVisibility : baseOpenGLCommand
    {
        public ToggleLabelVisibility(OpenGLDesigner designer) : base(designer)
        {
            this._id = 33;
            this._name = "ToggleLabel";
            this._shortcutKey = "tl";
            this.CanBeRepeatedWithRightClick = false;
            this.StatusBarName = "TOGGLE LABEL";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // The settings object may be null, and it is checked before the user flag is read.
            if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.User.GoogleStyleUIds) {
                Project.Project.Instance.DisplayIDManager.ResetGoogleIds();
            }

            // This is set to true, so the call below receives false.
            Project.Project.Instance.ProductSchedule.
                    RemoveTextFromSymbols = true;       // false will turn it back to standard label

            Project.Project.Instance.ProductSchedule.ChangeSymbolStyle(
                !Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols);

            foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData()) {

                // Base symbols are cleared so that the refresh below rebuilds them with the new
                // style.
                data.EntMgr.SensorPatternMgr.ClearBaseSymbols();

                data.EntMgr.ShowProductLabels = true;
                data.EntMgr.ShowProductCatalog = false;
                // The current designer's entity manager adds catalog labels for each designer's
                // products in turn.
                designer.EntManager.AddCatalogLabel(data.EntMgr.Products);

                foreach (ProductInsert i in data.EntMgr.Products) {
                    // CheckProductsForRefreshFlag, two lines down, consumes this flag and rebuilds
                    // every flagged product.
                    i.refreshSymbol = true;        
                }
                data.EntMgr.CheckProductsForRefreshFlag();
                // Connection endpoints are updated after the symbols change, designer by designer.
                Project.Project.Instance.Connections.UpdateConnectionEndPoints(data.ID, null);
            }

            // Only the active designer's products are passed to the refresh.
            this.OGdesigner.RefreshDesigner(null, designer.EntManager.Products, null);

            this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.SUCCESS, String.Format("Toggled Product Label visibility"));
            return true;
		}

    }
}
