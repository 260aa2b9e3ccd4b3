/*
 * Toggles product ID labels on the active designer and rebuilds them along with the synced bridge
 * tags. Both are swapped into the scene in one step. The flag is then copied to every other layout
 * or symbol-group drawing data, and their labels are regenerated in parallel.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class TogglePIDDisplay : baseOpenGLCommand
    {
        public TogglePIDDisplay(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 33;
            _name = "TogglePIDDisplay";
            _shortcutKey = "ko";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE PID";
        }

        /// <summary>
        /// Returns the label entities the manager produces for all of its products.
        /// </summary>
        public List<Entity> AddPIDLable(IXRARIX.BaseDesigner.EntityManager.EntityManager mgr)
        {
            ProductInsert[] prods = mgr.Products;
            return mgr.AddPIDLable(prods);
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // Flipped before building labels, so AddPIDLable works from the new state.
            designer.EntManager.ShowPID = !designer.EntManager.ShowPID;
            List<Entity> ents = AddPIDLable(designer.EntManager);
            //sync bridge tags
            foreach(var tag in Project.Project.Instance.Connections.SyncBridgeTags(designer.DesignerID).CombinedModifiedAdded)
            {
                ents.Add(tag);
            }
            // Remove and then add so existing copies of these entities are replaced, not
            // duplicated.
            OGdesigner.SceneRemove(ents);
            OGdesigner.SceneAdd(ents, true);
            OGdesigner.Draw();
            selectedEntities.Clear();

            Parallel.ForEach(IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData(), (IXRARIX.BaseDesigner.Project.BaseDesignerData data) =>
            {
                if (data.ID == designer.DesignerID)
                {
                    return;
                }
                // Other designers only get their flag and labels updated; no scene work is done
                // for them.
                data.EntMgr.ShowPID = designer.EntManager.ShowPID;
                var ents2 = AddPIDLable(data.EntMgr);
            }
            );

            RaiseCommandStatusChanged(StatusTypes.CommandComplete, string.Format("Toggled Product Zone Label visibility"));

            return true;
        }

    }
}
