/*
 * After a yes/no confirmation, rebuilds the products and wires of every layout and symbol group
 * drawing from the project's connection tree, then refreshes the designer. Start runs this at
 * once, with no selection step. Completion is reported whether or not the user confirmed.
 */
using System;
using System.Linq;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using System.Windows.Forms;
using IXRARIX.Project;
using System.Windows;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// This class Rebuilds the project based off the connection tree in the DESigner
    /// </summary>
    public class RebuildFromConnections:baseOpenGLCommand
    {
        public RebuildFromConnections(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 135;
            _name = "RebuildFromConnections";
            _shortcutKey = "tl";
            StatusBarName = "REBUILD FROM CONNECTIONS";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            if (OGdesigner.UI.ShowMessageBox("Rebuild From Connections", "Are you sure you want to rebuilt products and wires from connection tree?" + Environment.NewLine + "This cannot be undone, ane may not work well with networked connections.", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                OGdesigner.PreviewEnd();
                undoRedo.CreateUndo(null);
                // Each drawing's own entity manager is rebuilt, not only the open designer's.
                foreach (IXRARIX.BaseDesigner.Project.BaseDesignerData drawing in IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
                {
                    IXRARIX.Project.Project.Instance.Connections.RebuildDesignFromConnectionMgr(drawing.EntMgr);
                }
                // The refresh follows the loop so the open view shows the rebuilt entities.
                OGdesigner.RefreshDesigner();
                // The selection is cleared because it referred to entities from before the
                // rebuild.
                selectedEntities.Clear();
                undoRedo.CreateRedo(null);
                CreateUndoItem(null);
            }

            RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{0} - Command Finished", StatusBarName));
            return true;
        }
    }
}
