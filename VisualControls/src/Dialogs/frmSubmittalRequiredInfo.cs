/*
 * Collects the project title and the preparer's name in a fixed dialog, and writes them to the
 * shared project properties only when OK is pressed. The constructor fills both boxes from
 * Project.Instance.Properties, showing null as empty. Every text change re-runs UpdateOK, so OK
 * can be pressed only while both boxes hold more than white space. Cancel closes with
 * DialogResult.Cancel and writes nothing.
 */
using System;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.DesignerClasses
{
    /// <summary>
    /// Asks for the project details a printed or exported package needs (the project title and
    /// who prepared it) before the package is made. OK writes them to the project; Cancel
    /// leaves the project as it was.
    /// </summary>
    public class frmSubmittalRequiredInfo : Form
    {
        private readonly TextBox txtTitle = new TextBox();
        private readonly TextBox txtCreatedBy = new TextBox();
        private readonly Button btnOK = new Button();

        public frmSubmittalRequiredInfo()
        {
            var properties = IXRARIX.Project.Project.Instance.Properties;
            Text = "Required Project Information";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(360, 130);

            // Three rows: the two labelled boxes, then the button strip spanning both columns. The
            // first column is fixed at 110 pixels and the boxes take the rest.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.Controls.Add(new Label { Text = "Project Title", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            table.Controls.Add(new Label { Text = "Created By", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            txtTitle.Dock = txtCreatedBy.Dock = DockStyle.Fill;
            txtTitle.Text = properties.Title ?? "";
            txtCreatedBy.Text = properties.CreatedBy ?? "";
            table.Controls.Add(txtTitle, 1, 0);
            table.Controls.Add(txtCreatedBy, 1, 1);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnOK.Text = "OK";
            btnOK.Click += btnOK_Click;
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            table.Controls.Add(buttons, 0, 2);
            table.SetColumnSpan(buttons, 2);
            Controls.Add(table);
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            txtTitle.TextChanged += (s, e) => UpdateOK();
            txtCreatedBy.TextChanged += (s, e) => UpdateOK();
            // Runs once here so that OK starts disabled when the project has no title or no
            // preparer yet.
            UpdateOK();
        }

        /// <summary>Both details must be filled in before OK can be pressed.</summary>
        private void UpdateOK()
        {
            // A box holding only spaces counts as empty, so a title of "   " keeps OK disabled.
            btnOK.Enabled = !string.IsNullOrWhiteSpace(txtTitle.Text) && !string.IsNullOrWhiteSpace(txtCreatedBy.Text);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            var properties = IXRARIX.Project.Project.Instance.Properties;
            // The values are trimmed before saving, so " Site A " is stored as "Site A". The check
            // in UpdateOK ensures neither value is empty after the trim.
            properties.Title = txtTitle.Text.Trim();
            properties.CreatedBy = txtCreatedBy.Text.Trim();
            // DialogResult OK lets the caller tell that the project now holds the new values.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
