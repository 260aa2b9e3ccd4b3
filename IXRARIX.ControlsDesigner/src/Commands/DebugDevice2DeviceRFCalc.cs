/*
 * Two designer commands open the RF calculations dialog modally over the designer's RF manager and
 * report what it returns. Each passes the manager and a flag to the dialog, reads its ErrorMessage
 * once it closes, shows a non-empty message as an error notification bar, and then raises a
 * finished status. DebugDevice2DeviceRFCalc passes true and stops there. CalculateRF passes false,
 * then clears the selection, redraws, refreshes the view manager panel and, on the entity
 * manager's first calculation, marks the project dirty so it will be saved.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using OGDesigner = IXRARIX.OpenGLDesigner.OpenGLDesigner;
using BaseDesigner = IXRARIX.BaseDesigner.BaseDesigner;
using Entity = IXRARIX.BaseDesigner.Drawing.Entity;
using BaseEntity = IXRARIX.BaseDesigner.Drawing.Entity;
using TreeNode = DevComponents.AdvTree.Node;
using IXRARIX.OpenGLDesigner;
using Common = IXRARIX.Common;
using IXRARIX.ControlsDesigner.DesignerClasses;

#endregion Using directives

namespace IXRARIX.ControlsDesigner.Commands
{
    /// <summary>
    /// Debug form of the RF calculation: the dialog gets true as its second argument, and nothing
    /// in the designer is redrawn or marked dirty afterwards.
    /// </summary>
    [DisplayName("Calculate RF Signal")]
    public class DebugDevice2DeviceRFCalc : baseOpenGLCommand
    {
        public DebugDevice2DeviceRFCalc(OGDesigner designer)
            : base(designer)
        {
            this._id = 139;
            this._name = "DebugD2DRF";
            this._shortcutKey = "rf";
            StatusBarName = "CALCULATE RF SIGNAL";

            // A right-click does not rerun this command after it finishes.
            CanBeRepeatedWithRightClick = false;
        }

        public override void Start()
        {
            // Start runs the whole command at once: it reports an in-process status, then calls
            // Execute, which blocks until the modal dialog closes.
            RaiseCommandStatusChanged(StatusTypes.InProcess, String.Format("{0} - RF Signals Calculated", StatusBarName));
            Execute();
        }


        public override bool Execute()
        {

            // Starts empty, so a dialog that closes with a null ErrorMessage leaves no
            // notification.
            String msg = "";
            // The using block disposes the dialog once ErrorMessage has been copied out, so the
            // message must be read inside this block.
            using (frmRFCalculations rfCalcsPanel = new frmRFCalculations(this.designer.RFManager, true))
            {
                rfCalcsPanel.ShowDialog();
                if (rfCalcsPanel.ErrorMessage != null)
                {
                    msg = rfCalcsPanel.ErrorMessage; 
                }
            }

            // Null and empty messages both count as success.
            if (!String.IsNullOrEmpty(msg))
            {
                this.designer.UI.ShowNotificationBar("RF Calculations could not be made: " + msg, IXRARIX.BaseDesigner.AppUIController.NotificationType.Error);
            }
            
            RaiseCommandStatusChanged(StatusTypes.CommandFinished, String.Format("{0} - RF Signal Calculated", StatusBarName));
            
            // Returns true even when the dialog set an error; the error is only shown to the user.
            return true;

        }
    }

    /// <summary>
    /// Full RF calculation: the same dialog flow as the debug command, but with false as the dialog
    /// flag, followed by a redraw and a one-time dirty mark.
    /// </summary>
    [DisplayName("Calculate RF Signal")]
    public class CalculateRF : baseOpenGLCommand
    {
        public CalculateRF(OGDesigner designer)
            : base(designer)
        {
            this._id = 138;
            this._name = "CalculateRF";
            this._shortcutKey = "rf";
            StatusBarName = "CALCULATE RF SIGNAL";

            CanBeRepeatedWithRightClick = false;
        }

        public override void Start()
        {
            RaiseCommandStatusChanged(StatusTypes.InProcess, String.Format("{0} - RF Signals Calculated", StatusBarName));
            Execute();
        }


        public override bool Execute()
        {

            String msg = "";
            using (frmRFCalculations rfCalcsPanel = new frmRFCalculations(this.designer.RFManager, false))
            {
                rfCalcsPanel.ShowDialog();
                if (rfCalcsPanel.ErrorMessage != null)
                {
                    msg = rfCalcsPanel.ErrorMessage; 
                }
            }

            if (!String.IsNullOrEmpty(msg))
            {
                this.designer.UI.ShowNotificationBar("RF Calculations could not be made: " + msg, IXRARIX.BaseDesigner.AppUIController.NotificationType.Error);
            }
            
            RaiseCommandStatusChanged(StatusTypes.CommandFinished, String.Format("{0} - RF Signal Calculated", StatusBarName));
            
            // These steps run whether or not the dialog reported an error.
            OGdesigner.SelectedClear();
            OGdesigner.Draw();
            designer.UI.RaiseUpdateViewManagerPanel();

            // RFCalculated acts as a one-shot latch: only the run that flips it from false to true
            // marks the project dirty; later runs leave the dirty flag as it is.
            if (designer.EntManager.RFCalculated == false) // the first calculation raises a save needed indicator
            {
                designer.EntManager.RFCalculated = true;
                Project.Project.Instance.IsDirty = true; //force project to save
                Project.Project.Instance.UI.SetIsDirty();
            }

            return true;
        }
    }

}
