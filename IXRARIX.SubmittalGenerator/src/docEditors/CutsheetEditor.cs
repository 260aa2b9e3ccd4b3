/*
 * Mirrors three flags of a CutsheetDoc in check boxes. SetDoc copies the flags into the boxes, and
 * any box change copies all three back and raises OnDocUpdated. The loading flag keeps that
 * write-back from running while SetDoc is still filling the boxes.
 */
using System;
using System.Windows.Forms;

namespace IXRARIX.SubmittalGenerator.docEditors
{
    /// <summary>
    /// Editor of the spec sheets section: one sheet per catalog or per product, and whether the
    /// project details and the product symbol are stamped on each sheet.
    /// </summary>
    public class CutsheetEditor : BaseDocEditor
    {
        private CutsheetDoc cutsheets;
        private readonly CheckBox chkPerCatalog = new CheckBox { Text = "One sheet per catalog", AutoSize = true };
        private readonly CheckBox chkInfo = new CheckBox { Text = "Add project info to sheets", AutoSize = true };
        private readonly CheckBox chkSymbol = new CheckBox { Text = "Add symbol to sheets", AutoSize = true };
        private bool loading;

        public CutsheetEditor(Project.ApplicationSettings settings) : base(settings)
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[] { chkPerCatalog, chkInfo, chkSymbol });
            Controls.Add(panel);
            settings?.ThemeAllControls(this);
            foreach (var box in new[] { chkPerCatalog, chkInfo, chkSymbol })
                box.CheckedChanged += Box_CheckedChanged;
        }

        public override void SetDoc(BaseSubmittalSection doc)
        {
            base.SetDoc(doc);
            cutsheets = doc as CutsheetDoc;
            if (cutsheets == null) return;
            // Without this guard, setting the first box would fire the handler. It would then copy
            // the other two boxes, which still hold the previous section's values, into this
            // section.
            loading = true;
            chkPerCatalog.Checked = cutsheets.CutsheetPerCatalog;
            chkInfo.Checked = cutsheets.AddInfoToCutsheet;
            chkSymbol.Checked = cutsheets.AddSymbolToCutsheet;
            loading = false;
        }

        private void Box_CheckedChanged(object sender, EventArgs e)
        {
            if (loading || cutsheets == null) return;
            // All three flags are written together whichever box changed, so the section always
            // matches the boxes as a whole.
            cutsheets.CutsheetPerCatalog = chkPerCatalog.Checked;
            cutsheets.AddInfoToCutsheet = chkInfo.Checked;
            cutsheets.AddSymbolToCutsheet = chkSymbol.Checked;
            OnDocUpdated(new SectionUpdatedEventArgs(cutsheets));
        }
    }
}
