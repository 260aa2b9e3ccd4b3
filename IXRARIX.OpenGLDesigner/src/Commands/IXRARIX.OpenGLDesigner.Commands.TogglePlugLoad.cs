/*
 * Toggles the visibility of the PlugLoadController attribute on product inserts across all layout
 * and symbol group designers. The active designer is updated first, with its affected inserts
 * taken out of the scene, changed and put back before a redraw. The other designers then receive
 * the resulting flag in parallel with no scene calls, and the UI is told to refresh the NPS menu.
 */
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class TogglePlugLoad : baseOpenGLCommand
    {
        public TogglePlugLoad(OpenGLDesigner designer) : base(designer)
        {
            _id = 33;
            _name = "TogglePlugLoad";
            _shortcutKey = "ko";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE PLUG LOAD";

        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // The negated current flag becomes the new value; the parallel loop below then reads
            // the updated flag back from the active manager.
            TogglePLOnEntManager(designer.EntManager, !designer.EntManager.ShowPlugLoad);
            Parallel.ForEach(Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData(), data =>
            {
                if (data.ID != designer.DesignerID)
                {
                    TogglePLOnEntManager(data.EntMgr, designer.EntManager.ShowPlugLoad);
                }
            });

            // Update the nps menu visibility
            Project.Project.Instance.UI.RaiseUpdateNPSVisibility();

            RaiseCommandStatusChanged(StatusTypes.Instruction, string.Format("Toggled Plug Load Visibility"));
            return true;
        }

        /// <summary>
        /// Only inserts that carry a PlugLoadController attribute are touched. Scene removal and
        /// re-adding happen only when entMgr is the active designer's own manager.
        /// </summary>
        private void TogglePLOnEntManager(EntityManager entMgr, bool showPlugLoads)
        {
            ProductInsert[] productInserts = entMgr.Products.Where(x => x.Attributes.ContainsKey("PlugLoadController")).ToArray();

            //remove entities from list
            if ((EntityManager)entMgr == (EntityManager)this.designer.EntManager)
            {
                // These inserts are taken out of the scene before their attributes change, so the
                // SceneAdd below puts back the refreshed symbols.
                this.OGdesigner.SceneRemove(productInserts);
            }

            entMgr.ShowPlugLoad = showPlugLoads;

            foreach (ProductInsert product in productInserts)
            {
                if (product.Attributes != null)
                {
                    product.Attributes["PlugLoadController"].Visible = showPlugLoads;
                    // Attribute positions are recomputed from the product's block definition
                    // because the set of visible attributes has changed.
                    product.ResetAttributeLocation(BlockAttribute.Position.Top, entMgr.SensorPatternMgr.GetProductBlockDef(product.ProductID));
                    product.refreshSymbol = true;
                }
            }

            // Called once, after every affected insert has had refreshSymbol set.
            entMgr.SyncAttributesOnRefreshFlag(false);

            if ((EntityManager)entMgr == (EntityManager)this.designer.EntManager)
            {
                OGdesigner.SceneAdd(productInserts, true);
                OGdesigner.Draw();
            }
        }
    }
}
