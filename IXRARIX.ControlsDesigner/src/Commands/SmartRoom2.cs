/*
 * Opens the Smart Room side panel and restarts its workflow. Execute does nothing when the
 * designer has no live SmartRoomPanel. Otherwise it cancels the panel's current work, logs the
 * start, makes the SmartRoom2 side panel visible and selects it, and then starts the panel. Start
 * simply calls Execute.
 */
using System;
using System.ComponentModel;
using IXRARIX.BaseDesigner.Information;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using Information = IXRARIX.BaseDesigner.Information;
using IXRARIX.ControlsDesigner;
using IXRARIX.BaseDesigner;
using Common = IXRARIX.Common;
using IXRARIX.ControlsDesigner.DesignerClasses;
using Project = IXRARIX.Project;
namespace IXRARIX.ControlsDesigner.Commands
{
    [DisplayName("Smart Room")]
    public class SmartRoom2 : IXRARIX.OpenGLDesigner.baseOpenGLCommand
    {
        /// <summary>
        /// The LayoutDesigner is cast to OpenGLDesigner for the base command.
        /// </summary>
        public SmartRoom2(LayoutDesigner designer)
            : base((IXRARIX.OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 13;
            _name = "SmartRoom2";
            _shortcutKey = "sr2";
            StatusBarName = "SMART ROOM";
        }
        
        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // A null or disposed panel ends the command quietly, still returning true.
            if (designer.SmartRoomPanel == null || designer.SmartRoomPanel.IsDisposed)
                return true;

            // Cancel the previous command
            designer.SmartRoomPanel.Cancel();

            designer.UI.AddLogEntry(String.Empty, "SmartRoom2_Started", string.Empty);

            // Make the smart room user control visible
            Project.Project.Instance.UI.RaiseUISetSidePanelVisibility(AppUIController.SidePanelTypes.SmartRoom2, true);

            // Switch to the smart room panel
            Project.Project.Instance.UI.RaiseUISelectSidePanel(AppUIController.SidePanelTypes.SmartRoom2);

            // Start the smart room command
            designer.SmartRoomPanel.Start();

            // The command itself finishes here; the panel carries on the Smart Room work.
            return true;
        }
    }
}
