/*
 * Asks the user to confirm, then removes every entity returned by the entity manager's
 * GetAllEntities and clears the rendered scene. The removal is recorded as one undo item. Start
 * calls Execute directly, so the command has no interactive step.
 */
using System.Windows.Forms;
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class NukeEntities : baseOpenGLCommand
    {
        #region constructor
        public NukeEntities(OpenGLDesigner designer) : base(designer)
        {
            _id = 33;
            _name = "NukeEntities";
            _shortcutKey = "tl";
            base.StatusBarName = "NUKE ENTS";
        }
        #endregion

        #region step setup
        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            if (OGdesigner.UI.ShowMessageBox("Clear ALL entities", "Are you sure you want to clear all " +
            "entities in this designer?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                OGdesigner.PreviewEnd();

                // The undo snapshot is taken from the full entity list before RemoveEntities runs.
                // The redo side is null because no entities remain after the clear.
                undoRedo.CreateUndo(designer.EntManager.GetAllEntities());

                designer.EntManager.RemoveEntities(designer.EntManager.GetAllEntities());
                OGdesigner.SceneClear();
                OGdesigner.RefreshDesigner();
                selectedEntities.Clear();

                undoRedo.CreateRedo(null);
                CreateUndoItem();
            }
            // The finish status is raised whether or not the user confirmed, and the method
            // returns true in both cases.
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Finish, string.Format("{0} - Cleared All Ents and Products", StatusBarName));
            return true;
        }

        #endregion
    }
}
