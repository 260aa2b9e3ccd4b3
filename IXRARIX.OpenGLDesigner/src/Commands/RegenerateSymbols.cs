/*
 * After confirmation, calls RegenerateAllSymbols and RegenerateAllDeviceProperties on the
 * project's product schedule. It then walks each layout or symbol-group designer data set,
 * updating its connection end points and refreshing its product blocks. The busy indicator is
 * shown while this runs and hidden afterwards. The work is wrapped in an undo item whose undo and
 * redo snapshots are both null. Start calls Execute directly.
 */
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class RegenerateSymbols : baseOpenGLCommand
    {
        #region constructor
        public RegenerateSymbols(OpenGLDesigner designer) : base(designer)
        {
            _id = 33;
            _name = "RegenerateSymbols";
            _shortcutKey = "tl";
            base.StatusBarName = "REGENERATE SYMBOLS";
        }
        #endregion

        #region step setup
        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            if (OGdesigner.UI.ShowMessageBox("Regenerate Symbols", "Are you sure you want to reset this design's product symbols? " +
            "This will take a while...", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                OGdesigner.PreviewEnd();

                undoRedo.CreateUndo(null);

                designer.UI.ShowUIBusy(true, true);

                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Prompt, string.Format("Regenerating symbols, this may take a bit..."));

                // Symbols and device properties are regenerated before the loop, so connection end
                // points and product blocks are refreshed against the new data.
                Project.Project.Instance.ProductSchedule.RegenerateAllSymbols();
                Project.Project.Instance.ProductSchedule.RegenerateAllDeviceProperties();

                foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
                {
                    Project.Project.Instance.Connections.UpdateConnectionEndPoints(data.ID);
                    data.EntMgr.RefreshProductBlocks();
                }

                undoRedo.CreateRedo(null);
                CreateUndoItem();
            }
            // This sits outside the if, so it also runs when the user declines the prompt.
            designer.UI.ShowUIBusy(false, false);
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Finish, string.Format("Reset symbols"));
            return true;
        }

        #endregion
    }
}
