/*
 * Toggles whether luminaire wattage is shown. The active designer's flag is flipped, its wattage
 * entities are rebuilt and swapped in the scene, and the selection is cleared. Other layout and
 * symbol group designers then receive the same flag in parallel and rebuild their own entities
 * without scene calls.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ToggleWattageVisiblity : baseOpenGLCommand
    {
        public ToggleWattageVisiblity(OpenGLDesigner designer) : base(designer)
        {
            _id = 33;
            _name = "ToggleWattageVisiblity";
            _shortcutKey = "ko";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE WATTAGE";

        }

        public override void Start()
        {
            Execute();
        }

        private List<Entity> AddWattage(EntityManager mgr)
        {
            // Rebuilds from the manager's full product list and returns the wattage entities it
            // produces.
            return mgr.AddWattage(mgr.Products);

        }
        public override bool Execute()
        {
            designer.EntManager.ShowLuminaireWattage = !designer.EntManager.ShowLuminaireWattage;

            var entities = AddWattage(designer.EntManager);
            // Removing and re-adding the rebuilt list refreshes the scene copies.
            OGdesigner.SceneRemove(entities);
            OGdesigner.SceneAdd(entities, true);
            OGdesigner.Draw();
            selectedEntities.Clear();
            // The current designer is skipped because it was already updated; the rebuilt lists of
            // the other designers are discarded.
            Parallel.ForEach(Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData(), data =>
            {
                if (data.ID != designer.DesignerID)
                {
                    data.EntMgr.ShowLuminaireWattage = designer.EntManager.ShowLuminaireWattage;
                    AddWattage(data.EntMgr);
                }
            });

            RaiseCommandStatusChanged(StatusTypes.Instruction, "Toggled Luminaire wattage visibility");
            return true;
        }
    }
}
