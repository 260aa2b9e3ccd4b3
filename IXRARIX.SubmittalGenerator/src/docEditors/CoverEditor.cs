/*
 * Shows and edits the PO number of a MainCover section. SetDoc loads the number into the text box,
 * and each edit is written back and announced through OnDocUpdated.
 */
using System;
using System.Windows.Forms;

namespace IXRARIX.SubmittalGenerator.docEditors
{
    /// <summary>
    /// Editor of the cover page: the purchase order number printed under the project details.
    /// </summary>
    public class CoverEditor : BaseDocEditor
    {
        private MainCover cover;
        private readonly TextBox txtPO = new TextBox { Dock = DockStyle.Top };

        public CoverEditor(Project.ApplicationSettings settings) : base(settings)
        {
            Controls.Add(txtPO);
            // Added after the box, so with both docked to the top the label is laid out above it.
            Controls.Add(new Label { Text = "PO Number", Dock = DockStyle.Top, AutoSize = true });
            settings?.ThemeAllControls(this);
            txtPO.TextChanged += TxtPO_TextChanged;
        }

        public override void SetDoc(BaseSubmittalSection doc)
        {
            base.SetDoc(doc);
            cover = doc as MainCover;
            txtPO.Text = cover?.PO ?? string.Empty;
        }

        private void TxtPO_TextChanged(object sender, EventArgs e)
        {
            // Nothing is written when the text already equals the cover's number, as it does right
            // after SetDoc loads it. Edits are also ignored while the section is not a MainCover.
            if (cover != null && cover.PO != txtPO.Text)
            {
                cover.PO = txtPO.Text;
                OnDocUpdated(new SectionUpdatedEventArgs(cover));
            }
        }
    }
}
