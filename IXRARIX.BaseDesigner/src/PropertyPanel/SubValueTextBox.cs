using System.Drawing;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    /// <summary>
    /// A text box with its field name in front of it ("X :"), as one control: the name takes
    /// FieldWidth pixels on the left and textBox fills the rest.
    /// </summary>
    public class SubValueTextBox : UserControl
    {
        private readonly Label lblField = new Label();
        public TextBox textBox = new TextBox();

        public SubValueTextBox()
        {
            lblField.Dock = DockStyle.Left;
            lblField.TextAlign = ContentAlignment.MiddleLeft;
            lblField.Width = 20;
            textBox.Dock = DockStyle.Fill;
            textBox.BorderStyle = BorderStyle.None;
            Controls.Add(textBox);
            Controls.Add(lblField);
            Height = textBox.PreferredHeight + 2;
        }

        public string FieldName
        {
            get { return lblField.Text; }
            set { lblField.Text = value; }
        }

        public int FieldWidth
        {
            get { return lblField.Width; }
            set { lblField.Width = value; }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; textBox.BackColor = value; }
        }
    }
}
