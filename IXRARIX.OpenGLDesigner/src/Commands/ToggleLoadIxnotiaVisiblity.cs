/*
 * Toggles load labels on the active designer and records the change for undo and redo. The undo
 * captures the products beforehand, and the redo captures the rebuilt label entities. The same
 * flag is then copied to every other layout or symbol-group drawing data, whose labels are
 * regenerated in parallel.
 */
using IXRARIX.BaseDesigner.Commands;
using System;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.EntityManager;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ToggleLoadIxnotiaVisiblity : baseOpenGLCommand
    {
        public ToggleLoadIxnotiaVisiblity(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 33;
            _name = "ToggleLoadIxnotiaVisiblity";
            _shortcutKey = "ko";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE LOAD IXNOTIA";
        }

        /// <summary>
        /// Returns the entities produced by the manager's AddLoad for all of its products.
        /// </summary>
        public List<Entity> AddLoadLable(IXRARIX.BaseDesigner.EntityManager.EntityManager mgr)
        {
            ProductInsert[] prods = mgr.Products;
            return mgr.AddLoad(prods);
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // The undo snapshot is taken before the flag flips, so it holds the products in their
            // prior state.
            undoRedo.CreateUndo(designer.EntManager.GetAllProducts());
            designer.EntManager.ShowLoadLabels = !designer.EntManager.ShowLoadLabels;
            List<Entity> ents = AddLoadLable(designer.EntManager);
            // Removing and then re-adding the returned entities replaces their old scene copies.
            OGdesigner.SceneRemove(ents);
            OGdesigner.SceneAdd(ents, true);
            OGdesigner.Draw();
            selectedEntities.Clear();
            undoRedo.CreateRedo(ents);
            // Called after both CreateUndo and CreateRedo so the item holds both snapshots.
            CreateUndoItem();

            // Each iteration works on a different drawing data's entity manager and only reads the
            // active designer's flag, which is not changed during the loop.
            Parallel.ForEach(IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData(), (IXRARIX.BaseDesigner.Project.BaseDesignerData data) =>
            {
                if (data.ID == designer.DesignerID)
                {
                    // return inside the lambda skips only the active designer's entry, which was
                    // handled above.
                    return;
                }
                data.EntMgr.ShowLoadLabels = designer.EntManager.ShowLoadLabels;
                var ents2 = AddLoadLable(data.EntMgr);
            }
            );
            RaiseCommandStatusChanged(StatusTypes.CommandComplete, String.Format("Toggled Load visibility"));

            return true;
        }
    }
}
