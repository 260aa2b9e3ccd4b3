using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    /// <summary>
    /// Asks for a product group's catalog (label); ShowForm starts from the given text and
    /// Cancel, or OK with no text, counts as cancelled.
    /// </summary>
    public class frmEnterProdGroupCat : Form
    {
        private readonly TextBox txtCatalog = new TextBox { Left = 12, Top = 12, Width = 260 };

        public string catalog => txtCatalog.Text.Trim();

        public frmEnterProdGroupCat()
        {
            Text = "Enter the product group's catalog";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(284, 76);
            Button ok = new Button { Text = "OK", Left = 116, Top = 44, DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Left = 197, Top = 44, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { txtCatalog, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public DialogResult ShowForm(string initialCatalog)
        {
            txtCatalog.Text = initialCatalog ?? "";
            DialogResult result = ShowDialog();
            return result == DialogResult.OK && catalog.Length > 0 ? DialogResult.OK : DialogResult.Cancel;
        }
    }
}
