/*
 * Clears the project's connection tree and deletes all wires across every layout or symbol-group
 * designer, after a Yes/No confirmation. Start executes at once. On Yes, it takes an undo
 * snapshot, clears the wires per designer, replaces the connection tree with an empty Connection,
 * and records the redo and undo item.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Clears all connections and wires
    /// </summary>
    public class NukeConnections : baseOpenGLCommand
    {
        public NukeConnections(OpenGLDesigner designer) : base(designer)
        {
            this._id = 33;
            this._name = "NukeConnections";
            this._shortcutKey = "tl";
            this.StatusBarName = "NUKE CONNECTIONS";
        }

        /// <summary>
        /// Starts the command
        /// </summary>
        public override void Start()
        {
            Execute();
        }

        /// <summary>
        /// The execution method when the command is used
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            // Nothing changes unless the user answers Yes; on No only the status message below is
            // raised.
            if (OGdesigner.UI.ShowMessageBox("Clear ALL Connections",
                "Are you sure you want to reset connection tree and delete all wires from your project?", 
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                // Any live preview is ended before the undo snapshot, so the preview is not
                // captured in it.
                OGdesigner.PreviewEnd();
                // create undo
                undoRedo.CreateUndo(null);

                // Wires are cleared in each designer's entity manager, not only the one running
                // the command, and the designer is refreshed after each clear.
                foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
                {
                    data.EntMgr.ClearAllWires();
                    OGdesigner.RefreshDesigner();
                }

                // A new empty Connection replaces the whole tree in place of editing the existing
                // one.
                Project.Project.Instance.Connections = new Connection();
                selectedEntities.Clear();
                
                // create the redo
                undoRedo.CreateRedo(null);
                CreateUndoItem(null);
            }

            // Raised whether the user chose Yes or No.
            this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.SUCCESS, String.Format("{0} - Cleared All Connections", this.StatusBarName));
            return true;
        }
    }
}
