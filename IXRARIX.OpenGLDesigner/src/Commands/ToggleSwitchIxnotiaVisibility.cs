/*
 * Toggles switch labels on the active designer and swaps the rebuilt label entities into the
 * scene. It then copies the flag to every other layout or symbol-group drawing data and
 * regenerates their labels in parallel. No undo item is recorded.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using System.Collections.Generic;
using IXRARIX.Project;
using System.Threading.Tasks;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ToggleSwitchIxnotiaVisibility : baseOpenGLCommand
    {
        public ToggleSwitchIxnotiaVisibility(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 33;
            _name = "ToggleSwitchIxnotiaVisibility";
            _shortcutKey = "ko";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE SWITCH IXNOTIA";
        }

        /// <summary>
        /// Returns the entities produced by the manager's AddSwitchLabel for all of its products.
        /// </summary>
        public List<Entity> AddSwitchLable(IXRARIX.BaseDesigner.EntityManager.EntityManager mgr)
        {
            ProductInsert[] prods = mgr.Products;
            return mgr.AddSwitchLabel(prods);
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // Flipped before labels are built, so AddSwitchLable produces entities for the new
            // state.
            designer.EntManager.ShowSwitchLabels = !designer.EntManager.ShowSwitchLabels;
            List<Entity> ents = AddSwitchLable(designer.EntManager);
            // Removing and then re-adding the returned entities replaces their earlier scene
            // copies.
            OGdesigner.SceneRemove(ents);
            OGdesigner.SceneAdd(ents, true);
            OGdesigner.Draw();
            selectedEntities.Clear();

            // Each iteration touches a separate drawing data's manager and only reads the active
            // designer's flag, which stays fixed during the loop.
            Parallel.ForEach(IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData(), (IXRARIX.BaseDesigner.Project.BaseDesignerData data) =>
            {
                if (data.ID == designer.DesignerID)
                {
                    return;
                }
                // The returned entities for other designers are not added to any scene here.
                data.EntMgr.ShowSwitchLabels = designer.EntManager.ShowSwitchLabels;
                var ents2 = AddSwitchLable(data.EntMgr);
            }
            );

            RaiseCommandStatusChanged(StatusTypes.CommandComplete, string.Format("Toggled Switch Schedule visibility"));

            return true;
        }
    }
}
