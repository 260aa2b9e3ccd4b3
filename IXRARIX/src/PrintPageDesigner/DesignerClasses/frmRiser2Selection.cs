/*
 * A dialog that lists the project's risers by title and subtitle. OK, or a double-click on a row,
 * stores that riser in the static selectedRiser and closes the dialog with OK. Cancel leaves
 * selectedRiser null.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Riser;

namespace IXRARIX.BaseDesigner.DrawingHelpers
{
    /// <summary>
    /// Lets the user pick one of the project's generated risers to place on a print page. The
    /// pick is kept in selectedRiser when the dialog closes with OK.
    /// </summary>
    public class frmRiser2Selection : Form
    {
        /// <summary>
        /// Static so the caller can read it after the dialog is gone. Each new dialog resets it to
        /// null.
        /// </summary>
        public static Riser2 selectedRiser;

        private readonly ListBox lstRisers = new ListBox();
        private readonly Riser2[] risers;

        public frmRiser2Selection()
        {
            Text = "Select Riser";
            Width = 420;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;

            selectedRiser = null;
            // With no project or no riser manager, the list is simply empty. Rows are added in
            // this array's order, so a row index is also an index into risers.
            risers = global::IXRARIX.Project.Project.Instance?.RiserManager?.allRisers ?? new Riser2[0];
            lstRisers.Dock = DockStyle.Fill;
            lstRisers.Items.AddRange(risers.Select(Describe).ToArray());
            lstRisers.DoubleClick += (s, e) => Accept();

            // DialogResult.None stops the button from closing the dialog by itself. Accept closes
            // it only when a row is selected.
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.None, Dock = DockStyle.Right };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            btnOK.Click += (s, e) => Accept();
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(btnOK);
            buttons.Controls.Add(btnCancel);
            Controls.Add(lstRisers);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private static object Describe(Riser2 riser)
        {
            // Example: an empty title with subtitle "Level 2" is shown as "Riser - Level 2".
            string title = string.IsNullOrWhiteSpace(riser.title) ? "Riser" : riser.title;
            return string.IsNullOrWhiteSpace(riser.subtitle) ? title : title + " - " + riser.subtitle;
        }

        private void Accept()
        {
            if (lstRisers.SelectedIndex < 0)
                return;
            selectedRiser = risers[lstRisers.SelectedIndex];
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
