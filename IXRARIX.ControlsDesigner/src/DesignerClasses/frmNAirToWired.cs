/*
 * Defines the wireless-to-wired options dialog and the OptionsForm helper that the other small
 * option dialogs share. The dialog's four check boxes are read back through read-only properties
 * after it closes. Build stacks the given controls in a column, adds OK and Cancel, and makes the
 * form a fixed dialog that sizes to its content.
 */
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    /// <summary>
    /// Options of the wireless-to-wired product swap: which devices are swapped and whether the
    /// result is networked afterwards.
    /// </summary>
    public class frmNAirToWired : Form
    {
        /// <summary>
        /// Three of the four options start checked; only the favorites option is off by default.
        /// </summary>
        private readonly CheckBox chkADCXOnlyInRoom = new CheckBox { Text = "Only swap dimming controls inside rooms", Checked = true, AutoSize = true };
        private readonly CheckBox chkLTOnlyInRoom = new CheckBox { Text = "Only swap line-voltage devices inside rooms", Checked = true, AutoSize = true };
        private readonly CheckBox chkUseFavorites = new CheckBox { Text = "Use favorite products", AutoSize = true };
        private readonly CheckBox chkNetworkAll = new CheckBox { Text = "Network all after the swap", Checked = true, AutoSize = true };

        /// <summary>
        /// These are read live from the check boxes, so they give the last state whether the dialog
        /// was accepted or cancelled.
        /// </summary>
        public bool ADCXOnlyInRoom => chkADCXOnlyInRoom.Checked;
        public bool LTOnlyInRoom => chkLTOnlyInRoom.Checked;
        public bool UseFavorites => chkUseFavorites.Checked;
        public bool NetworkAll => chkNetworkAll.Checked;

        public frmNAirToWired()
        {
            Text = "Wireless to Wired";
            OptionsForm.Build(this, chkADCXOnlyInRoom, chkLTOnlyInRoom, chkUseFavorites, chkNetworkAll);
        }
    }

    /// <summary>
    /// Lays out an options dialog: the given controls in a column, then OK and Cancel.
    /// </summary>
    internal static class OptionsForm
    {
        public static void Build(Form form, params Control[] controls)
        {
            FlowLayoutPanel flow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
            // Controls stack from top to bottom in the order given, so the argument order is the
            // order on screen.
            flow.Controls.AddRange(controls);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            // In a right-to-left flow the first control added sits rightmost, so Cancel ends up
            // right of OK.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            form.Controls.Add(flow);
            form.Controls.Add(buttons);
            // Enter closes with OK and Escape with Cancel; each button's DialogResult closes a
            // modal dialog with that result.
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.AutoSize = true;
            // GrowAndShrink lets the form shrink as well as grow to fit the stacked controls.
            form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }
    }
}
