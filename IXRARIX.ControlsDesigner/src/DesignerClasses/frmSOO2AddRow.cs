/*
 * Asks for a new row name: ShowForm takes the data manager and shows the dialog modally, and the
 * closing check keeps the dialog open until the trimmed name is non-empty and unused.
 */
using System.Windows.Forms;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    /// <summary>
    /// Asks for the name of a new SOO configuration row; a name already used is refused.
    /// </summary>
    public class frmSOO2AddRow : Form
    {
        private readonly TextBox txtName = new TextBox { Width = 260 };
        private SOO2DataManager manager;

        /// <summary>
        /// Trimmed, so "  A " and "A" count as the same name.
        /// </summary>
        public string rowName => txtName.Text.Trim();

        public frmSOO2AddRow()
        {
            Text = "Add Row";
            OptionsForm.Build(this, new Label { Text = "Row name", AutoSize = true }, txtName);
            FormClosing += (s, e) =>
            {
                // Without a manager, which is the case when ShowDialog was called directly, only
                // an empty name is refused.
                if (DialogResult == DialogResult.OK && (rowName.Length == 0 || (manager != null && manager.ConfigurationNameUsed(rowName))))
                {
                    MessageBox.Show(this, "Enter a name that no other row uses.", Text);
                    e.Cancel = true;
                }
            };
        }

        /// <summary>
        /// The manager must be set before the dialog opens so the closing check can test for used
        /// names.
        /// </summary>
        public DialogResult ShowForm(SOO2DataManager mgr)
        {
            manager = mgr;
            return ShowDialog();
        }
    }
}
