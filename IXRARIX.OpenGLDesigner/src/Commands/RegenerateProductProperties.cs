/*
 * After confirmation, refreshes the properties of every product in the schedule from the current
 * catalogs. This runs inside an undo/redo pair with the busy indicator shown. Start executes at
 * once, with no selection step.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using System.Windows.Forms;
using IXRARIX.Project;
using System.Windows;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// This class regenerates the properties on all products
    /// </summary>
    public class RegenerateProductProperties : baseOpenGLCommand
    {
        public RegenerateProductProperties(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 33;
            _name = "RegenerateProductProperties";
            _shortcutKey = "tl";
            StatusBarName = "REGENERATE PRODUCT PROPERTIES";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            if (OGdesigner.UI.ShowMessageBox("Regenerate Properties", "Are you sure you want to refresh product properties based on current catalogs?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                OGdesigner.PreviewEnd();
                undoRedo.CreateUndo(null);

                // The busy indicator is shown before the regeneration starts.
                designer.UI.ShowUIBusy(true, true);
                Project.Project.Instance.ProductSchedule.RegenerateAllDeviceProperties();

                undoRedo.CreateRedo(null);
                CreateUndoItem(null);
            }

            // The busy indicator is turned off after either answer, so the No path also clears it.
            designer.UI.ShowUIBusy(false, false);
            RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("Reset product properties"));
            return true;
        }
    }
}
