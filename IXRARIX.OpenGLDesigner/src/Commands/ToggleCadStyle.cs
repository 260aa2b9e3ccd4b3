/*
 * Changes the product symbol style project-wide, then rebuilds product symbols and connection
 * endpoints in every layout or symbol-group drawing data. After that it refreshes the active
 * designer.
 */
using IXRARIX.BaseDesigner.Project;
using System;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ToggleCadStyle : baseOpenGLCommand
    {
        public ToggleCadStyle(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 33;
            _name = "ToggleCadStyle";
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
            // The schedule flag is cleared first, and ChangeSymbolStyle then receives its
            // negation.
            Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols = false;
            Project.Project.Instance.ProductSchedule.ChangeSymbolStyle(!Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols);

            foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                // Clears each drawing data's base symbols so the refresh below rebuilds them in
                // the new style.
                data.EntMgr.SensorPatternMgr.ClearBaseSymbols();
                data.EntMgr.ShowProductLabels = false;
                data.EntMgr.ShowProductCatalog = false;

                // Catalog labels for this drawing data's products are produced through the active
                // designer's entity manager.
                designer.EntManager.AddCatalogLabel(data.EntMgr.Products);

                foreach(var prod in data.EntMgr.Products)
                {
                    prod.refreshSymbol = true;
                }
                // Every product was just flagged, so this rebuilds each product symbol in this
                // drawing data.
                data.EntMgr.CheckProductsForRefreshFlag();

                // Connection endpoints are updated after the symbols change, so connections follow
                // the rebuilt products.
                Project.Project.Instance.Connections.UpdateConnectionEndPoints(data.ID, null);
            }
            OGdesigner.RefreshDesigner(null, designer.EntManager.Products, null);
            RaiseCommandStatusChanged(StatusTypes.CommandComplete, String.Format("Toggled Product Zone Label visibility"));

            return true;
        }
    }
}
