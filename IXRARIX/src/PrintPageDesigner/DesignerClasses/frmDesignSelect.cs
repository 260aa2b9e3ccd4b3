using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.PrintPageDesigner.DesignerClasses
{
    /// <summary>
    /// Check-list of designs (name to design ID). Selected holds the checked IDs: set it before
    /// SetupModal to pre-check designs; after OK it holds the user's choice.
    /// </summary>
    public class frmDesignSelect : Form
    {
        private readonly Label lblPrompt = new Label { Dock = DockStyle.Top, Height = 24, Text = "Select designs" };
        private readonly CheckedListBox lstDesigns = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private List<KeyValuePair<string, int>> designs = new List<KeyValuePair<string, int>>();

        public frmDesignSelect()
        {
            Text = "Select Designs";
            Width = 400;
            Height = 420;
            StartPosition = FormStartPosition.CenterParent;
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            btnOK.Click += (s, e) => Selected = lstDesigns.CheckedIndices.Cast<int>().Select(i => designs[i].Value).ToList();
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(btnOK);
            buttons.Controls.Add(btnCancel);
            Controls.Add(lstDesigns);
            Controls.Add(lblPrompt);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public List<int> Selected { get; set; }

        public string SetLabel
        {
            set { lblPrompt.Text = value; }
        }

        /// <summary>
        /// Fills the list from name to design ID, checking the designs in Selected.
        /// </summary>
        public void SetupModal(Dictionary<string, int> designsByName)
        {
            designs = designsByName?.ToList() ?? new List<KeyValuePair<string, int>>();
            lstDesigns.Items.Clear();
            foreach (var design in designs)
                lstDesigns.Items.Add(design.Key, Selected != null && Selected.Contains(design.Value));
        }
    }
}
