/*
 * Collects a correction in a dialog whose properties read the entered values straight from its
 * controls once it has closed. Only an OK close stamps CreatedDate and stores the assigned-to text
 * in the static default, which the next instance starts from.
 */
using System;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    /// <summary>
    /// Collects a correction's fields and how it is marked on the drawing (polygon cloud,
    /// rectangle cloud, or a general correction with no cloud). The last "assigned to" is kept
    /// for the next correction (defaultAssignedTo); opening a project resets it.
    /// </summary>
    public class frmCreateCorrection : Form
    {
        public enum CloudTypes { PolyCloud, RectCloud }

        /// <summary>
        /// Static, so it is shared by every instance in the process; null and empty both show an
        /// empty box.
        /// </summary>
        public static string defaultAssignedTo = null;

        private readonly TextBox txtDescription = new TextBox { Multiline = true, Height = 60 };
        private readonly TextBox txtCreatedBy = new TextBox();
        private readonly TextBox txtAssignedTo = new TextBox();
        private readonly ComboBox cboType = new ComboBox();
        private readonly RadioButton rbPoly = new RadioButton { Text = "Polygon cloud", Checked = true, AutoSize = true };
        private readonly RadioButton rbRect = new RadioButton { Text = "Rectangle cloud", AutoSize = true };
        private readonly CheckBox chkGeneral = new CheckBox { Text = "General correction (no cloud)", AutoSize = true };

        public bool IsPrintPageCorrection { get; set; }
        /// <summary>
        /// A blank or whitespace-only description becomes null, while the other text properties
        /// return empty strings.
        /// </summary>
        public string Description => txtDescription.Text.Trim().Length > 0 ? txtDescription.Text.Trim() : null;
        public string CreatedBy => txtCreatedBy.Text.Trim();
        /// <summary>
        /// Null until the dialog closes with OK.
        /// </summary>
        public string CreatedDate { get; private set; }
        public string AssignedTo => txtAssignedTo.Text.Trim();
        public string CorrectionType => cboType.Text;
        /// <summary>
        /// Polygon is the default and applies whenever the rectangle option is not checked; the
        /// general-correction box does not change CloudType.
        /// </summary>
        public CloudTypes CloudType => rbRect.Checked ? CloudTypes.RectCloud : CloudTypes.PolyCloud;
        public bool GeneralCorrection => chkGeneral.Checked;

        public frmCreateCorrection()
        {
            Text = "Create Correction";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Width = 360;
            Height = 360;
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            // Each row adds a label and then its control, filling the table's two columns left to
            // right.
            void Row(string label, Control c) { c.Dock = DockStyle.Fill; table.Controls.Add(new Label { Text = label, AutoSize = true }); table.Controls.Add(c); }
            Row("Description", txtDescription);
            Row("Created by", txtCreatedBy);
            Row("Assigned to", txtAssignedTo);
            Row("Type", cboType);
            table.Controls.Add(rbPoly);
            table.Controls.Add(rbRect);
            table.Controls.Add(chkGeneral);
            table.SetColumnSpan(chkGeneral, 2);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            table.Controls.Add(ok);
            table.Controls.Add(cancel);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;
            // CorrectionType returns cboType.Text, so typed text that is not in this list is
            // accepted too.
            cboType.Items.AddRange(new object[] { "General", "Design", "Product", "Wiring", "Drafting" });
            txtAssignedTo.Text = defaultAssignedTo ?? "";
            // Created by starts as the signed-in user name and can be edited.
            txtCreatedBy.Text = Environment.UserName;
            // The title is switched at Load, so IsPrintPageCorrection must be set before the form
            // is shown.
            Load += (s, e) => { if (IsPrintPageCorrection) Text = "Create Print Page Correction"; };
            FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK)
                {
                    // The "g" format is the current culture's short date and short time, so the
                    // stored string varies with locale.
                    CreatedDate = DateTime.Now.ToString("g");
                    // Only an OK close updates the default; cancelling keeps the previous value,
                    // and an empty field stores an empty string.
                    defaultAssignedTo = AssignedTo;
                }
            };
        }
    }
}
