/*
 * Toggles visibility of the "NPS" attribute on products. The active designer is handled first,
 * then every other layout or symbol-group drawing data in parallel, followed by a UI notification.
 * ToggleNPSOnEntManager sets the manager flag, shows or hides each product's NPS attribute, and
 * re-positions it at the bottom. Only for the active designer does it also swap the affected
 * inserts in the scene.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ToggleNPS : baseOpenGLCommand
    {
        public ToggleNPS(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 33;
            _name = "ToggleNPS";
            _shortcutKey = "ko";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE NORMAL POWER SENSING";
        }


        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // This call sets ShowNPS on the active manager, so the parallel loop below reads the
            // new value and not the old one.
            ToggleNPSOnEntManager(designer.EntManager, !designer.EntManager.ShowNPS);
            Parallel.ForEach(Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData(),
                (data) =>
                {
                    if (data.ID == designer.DesignerID)
                    {
                        return;
                    }
                    ToggleNPSOnEntManager(data.EntMgr, designer.EntManager.ShowNPS);
                });

            Project.Project.Instance.UI.RaiseUpdateNPSVisibility();
            RaiseCommandStatusChanged(StatusTypes.CommandComplete, String.Format("Toggled Normal Power Sensing Visibility"));

            return true;
        }

        /// <summary>
        /// Only products carrying an "NPS" attribute are touched; a manager without any still gets
        /// its flag set.
        /// </summary>
        private void ToggleNPSOnEntManager(EntityManager mgr, bool showNPS)
        {
            ProductInsert[] insertstoUpdate = mgr.Products.Where(x => x.Attributes.ContainsKey("NPS")).ToArray();
            // Scene updates apply only to the active designer, and other managers are just updated
            // in data.
            if (mgr == designer.EntManager)
            {
                OGdesigner.SceneRemove(insertstoUpdate);
            }
            mgr.ShowNPS = showNPS;
            foreach (var prod in insertstoUpdate)
            {
                prod.Attributes["NPS"].Visible = showNPS;
                // After visibility changes, the attribute is re-placed at the bottom position
                // using the product's block definition.
                prod.ResetAttributeLocation(BlockAttribute.Position.Bottom, mgr.SensorPatternMgr.GetProductBlockDef(prod.ProductID));
                prod.refreshSymbol = true;
            }
            // Runs after every affected product is flagged, so all their attributes are
            // synchronized in one pass.
            mgr.SyncAttributesOnRefreshFlag();

            if (mgr == designer.EntManager)
            {
                OGdesigner.SceneAdd(insertstoUpdate, true);
                OGdesigner.Draw();
            }
        }
    }
}
