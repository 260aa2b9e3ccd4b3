/*
 * Shows an error in a fixed dialog. SetError fills the message label, adds the service result's
 * title and message when a result is given, and puts the source and exception text in a hidden
 * details box. The Details button shows or hides that box by growing or shrinking the window.
 * Close answers Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VisualControls
{
    /// <summary>
    /// Shows an error to the user: the message, the service's advice when the error was reported,
    /// and the exception's details on request. Closing it answers Cancel.
    /// </summary>
    public class ErrorDialog : Form
    {
        private readonly Label lblMessage = new Label();
        private readonly TextBox txtDetails = new TextBox();
        private readonly Button btnDetails = new Button();
        private readonly Button btnClose = new Button();

        public ErrorDialog()
        {
            Text = "Error";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(520, 150);
            lblMessage.SetBounds(12, 12, 496, 90);
            txtDetails.Multiline = true;
            txtDetails.ReadOnly = true;
            txtDetails.ScrollBars = ScrollBars.Both;
            txtDetails.WordWrap = false;
            // Sits under the buttons and stays hidden in the compact 150-pixel window.
            txtDetails.SetBounds(12, 146, 496, 200);
            txtDetails.Visible = false;
            btnDetails.Text = "Details";
            btnDetails.SetBounds(312, 110, 96, 28);
            btnDetails.Click += (s, e) =>
            {
                txtDetails.Visible = !txtDetails.Visible;
                // The expanded height is 358 = 146 (top of the box) + 200 (its height) + 12
                // (margin).
                ClientSize = new Size(520, txtDetails.Visible ? 358 : 150);
            };
            btnClose.Text = "Close";
            btnClose.SetBounds(412, 110, 96, 28);
            btnClose.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { lblMessage, txtDetails, btnDetails, btnClose });
            CancelButton = btnClose;
        }

        public void SetError(string message, Exception ex, string source, ApplicationCloudState.errorResult result)
        {
            string text = message ?? "";
            if (result != null)
            {
                if (!string.IsNullOrEmpty(result.Title))
                {
                    // The service's title, when it has one, replaces the default "Error" caption.
                    Text = result.Title;
                }
                if (!string.IsNullOrEmpty(result.Message))
                {
                    // The service's message follows the caller's after a blank line. A null caller
                    // message leaves the text starting with that blank line.
                    text += Environment.NewLine + Environment.NewLine + result.Message;
                }
            }
            lblMessage.Text = text;
            // The source line, when given, comes first, then the full exception text. With
            // neither, the box is empty and Details is disabled.
            txtDetails.Text = (string.IsNullOrEmpty(source) ? "" : source + Environment.NewLine) + (ex?.ToString() ?? "");
            btnDetails.Enabled = txtDetails.Text.Length > 0;
        }
    }
}
