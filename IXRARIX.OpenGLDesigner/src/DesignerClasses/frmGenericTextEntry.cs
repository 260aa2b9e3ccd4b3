/*
 * A small modal text prompt built entirely in code. It has one text box and OK and Cancel buttons,
 * and their DialogResult values close the form when it is shown with ShowDialog. Enter and Escape
 * press those buttons. frmEnterText adds nothing except EnteredText, a second name for Value.
 */
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    /// <summary>
    /// One-line text prompt: the caption is the question, Value the answer (frmEnterText reads
    /// it as EnteredText).
    /// </summary>
    public class frmGenericTextEntry : Form
    {
        /// <summary>
        /// Protected so subclasses can reach the box.
        /// </summary>
        protected readonly TextBox txtValue = new TextBox { Left = 12, Top = 12, Width = 260 };

        /// <summary>
        /// Reads the box's text live, so edits show here even after Cancel. Callers must check
        /// DialogResult before using it.
        /// </summary>
        public string Value => txtValue.Text;

        public frmGenericTextEntry(string caption, string value)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(284, 76);
            // A null starting value shows as an empty box.
            txtValue.Text = value ?? "";
            Button ok = new Button { Text = "OK", Left = 116, Top = 44, DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Left = 197, Top = 44, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { txtValue, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }

    public class frmEnterText : frmGenericTextEntry
    {
        public frmEnterText(string caption, string value) : base(caption, value) { }

        public string EnteredText => Value;
    }
}
