using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    /// <summary>
    /// Asks for the name of the smart room code made from the SOO rows.
    /// </summary>
    public class frmEnterSRCode : Form
    {
        private readonly TextBox txtCode = new TextBox { Width = 260 };

        public string codeName => txtCode.Text.Trim();

        public frmEnterSRCode()
        {
            Text = "Smart Room Code";
            OptionsForm.Build(this, new Label { Text = "Code name", AutoSize = true }, txtCode);
        }
    }
}
