/*
 * Asks for a new name and returns it trimmed through FMname once OK is accepted.
 */
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    /// <summary>
    /// Asks for the name of a new face material; OK only with a name that no material has yet.
    /// </summary>
    public class frmAddFM : Form
    {
        private readonly TextBox txtName = new TextBox { Left = 12, Top = 12, Width = 260 };

        public string FMname => txtName.Text.Trim();

        public frmAddFM()
        {
            Text = "Add Face Material";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(284, 76);
            Button ok = new Button { Text = "OK", Left = 116, Top = 44, DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Left = 197, Top = 44, DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) =>
            {
                // Setting DialogResult to None keeps the dialog open; the name is lower-cased with
                // the invariant culture before it is looked up in GetAllAppNames(true).
                if (FMname.Length == 0 || OpenGLDesigner.GetAllAppNames(true).Contains(FMname.ToLowerInvariant()))
                    DialogResult = DialogResult.None;
            };
            Controls.AddRange(new Control[] { txtName, ok, cancel });
            // Enter and Escape press OK and Cancel, so Enter goes through the same name check.
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
