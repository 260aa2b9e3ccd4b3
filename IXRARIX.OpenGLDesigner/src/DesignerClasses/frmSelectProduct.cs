/*
 * A chooser dialog that fills a list box once, in its constructor, with the current project's
 * product schedule items. It returns the highlighted item through selectedProduct.
 */
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    /// <summary>
    /// Lists the project's products (label and catalog); OK returns the chosen one in
    /// selectedProduct.
    /// </summary>
    public class frmSelectProduct : Form
    {
        private readonly ListBox lstProducts = new ListBox { Dock = DockStyle.Fill };

        public Product selectedProduct => lstProducts.SelectedItem as Product;

        public frmSelectProduct()
        {
            Text = "Select Product";
            Width = 360;
            Height = 420;
            // Format changes only the displayed text. For example, label A1 and catalog X show as
            // "A1 - X". The items stay Product objects, so SelectedItem casts back.
            lstProducts.Format += (s, e) => { if (e.ListItem is Product p) e.Value = string.Format("{0} - {1}", p.Label, p.Catalog); };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            Button ok = new Button { Text = "OK", Left = 180, Top = 6, DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Left = 262, Top = 6, DialogResult = DialogResult.Cancel };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            Controls.Add(lstProducts);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            var items = IXRARIX.Project.Project.Instance?.ProductSchedule?.Items;
            // With no project or schedule the list stays empty and selectedProduct stays null.
            if (items != null)
                lstProducts.Items.AddRange(items.Cast<object>().ToArray());
            // Double-click closes the dialog only when an item is selected. The OK button closes
            // with OK even when nothing is selected, so callers must still check selectedProduct
            // for null.
            lstProducts.DoubleClick += (s, e) => { if (selectedProduct != null) DialogResult = DialogResult.OK; };
        }
    }
}
