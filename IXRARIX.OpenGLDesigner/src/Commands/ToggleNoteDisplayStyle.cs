/*
 * Toggles the project-wide key note marker style and redraws key notes. For the active designer it
 * records undo (leaders before) and redo (entities after), then swaps the changed entities into
 * the scene. The other layout or symbol-group drawing data are redrawn in parallel without undo or
 * scene work.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;
using System;
using System.Threading.Tasks;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ToggleNoteDisplayStyle : baseOpenGLCommand
    {
        public ToggleNoteDisplayStyle(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 33;
            _name = "ToggleNoteDisplayStyle";
            _shortcutKey = "ko";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE Note Style";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // Leaders are captured before ShowMarker flips so undo can restore the previous style.
            ComboLeader[] beforeLeaders = Project.Project.Instance.KeyNoteManager.GetLeaders(designer.DesignerID);
            undoRedo.CreateUndo(beforeLeaders);
            // ShowMarker lives on the shared KeyNoteManager, so this single flip applies to every
            // designer; the loop below only redraws.
            Project.Project.Instance.KeyNoteManager.ShowMarker = !Project.Project.Instance.KeyNoteManager.ShowMarker;
            EntityChanges changes = Project.Project.Instance.KeyNoteManager.UpdateDrawing(designer.DesignerID);
            undoRedo.CreateRedo(changes.CombinedModifiedAdded);
            CreateUndoItem();
            // Removing the removed-plus-modified set and adding the modified-plus-added set
            // replaces changed entities instead of duplicating them.
            OGdesigner.SceneRemove(changes.CombinedRemovedModified);
            OGdesigner.SceneAdd(changes.CombinedModifiedAdded, true);
            OGdesigner.Draw();
            selectedEntities.Clear();
            Parallel.ForEach(IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData(), (IXRARIX.BaseDesigner.Project.BaseDesignerData data) =>
            {
                if (data.ID == designer.DesignerID)
                {
                    return;
                }
                // The returned changes are discarded for other designers, since only the active
                // scene is updated here.
                Project.Project.Instance.KeyNoteManager.UpdateDrawing(data.ID);
            }
            );
            RaiseCommandStatusChanged(StatusTypes.CommandComplete, String.Format("Toggled Product Zone Label visibility"));

            return true;
        }
    }
}
