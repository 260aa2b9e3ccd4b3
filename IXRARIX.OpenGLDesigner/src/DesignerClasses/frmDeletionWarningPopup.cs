using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    /// <summary>
    /// Asks before deleting devices that are installed on site (an install status above zero);
    /// Yes goes on with the deletion. "Don't show again" turns the warning off in the user
    /// settings.
    /// </summary>
    public class frmDeletionWarningPopup : Form
    {
        private readonly CheckBox chkDontShow = new CheckBox { Text = "Don't show this warning again", AutoSize = true, Left = 12, Top = 52 };

        public frmDeletionWarningPopup()
        {
            Text = "Installed Devices";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(360, 116);
            Label message = new Label { Text = "Some of the selected devices are installed. Delete them anyway?", Left = 12, Top = 12, Width = 336, Height = 36 };
            Button yes = new Button { Text = "Yes", Left = 192, Top = 82, DialogResult = DialogResult.Yes };
            Button no = new Button { Text = "No", Left = 273, Top = 82, DialogResult = DialogResult.No };
            Controls.AddRange(new Control[] { message, chkDontShow, yes, no });
            AcceptButton = yes;
            CancelButton = no;
            FormClosing += (s, e) =>
            {
                if (chkDontShow.Checked && IXRARIX.Project.Project.Instance?.settings?.User != null)
                    IXRARIX.Project.Project.Instance.settings.User.ShowInstalledDeviceDeletionWarning = false;
            };
        }

        /// <summary>
        /// True when any of the inserts is reported installed.
        /// </summary>
        public static bool NeedWarning(IEnumerable<ProductInsert> inserts)
        {
            var ui = IXRARIX.Project.Project.Instance?.UI;
            if (ui == null || inserts == null)
                return false;
            return inserts.Any(i => i != null && ui.GetInstallStatus(i.Guid) > 0);
        }
    }
}
