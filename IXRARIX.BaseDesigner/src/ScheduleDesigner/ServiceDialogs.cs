/*
 * Two small modal dialogs for the schedule: one lets the user pick a Product from a list and shows
 * its long description underneath, and the other collects a catalog and a description typed in by
 * hand. Both use one shared OK/Cancel strip that sets the form's accept and cancel buttons, so
 * Enter and Escape close the dialog with the matching result. After OK, callers read
 * selectedService, or Catalog and Description.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
    /// <summary>Picks one of the service types to add to the schedule; its long description shows below the list.</summary>
    public class frmAddService : Form
    {
        private readonly ListBox lstServices = new ListBox();
        private readonly Label lblDescription = new Label();

        public Product selectedService { get; private set; }

        public frmAddService(List<Product> services)
        {
            Text = "Add Service";
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(420, 360);
            lstServices.Dock = DockStyle.Fill;
            lstServices.DisplayMember = "Catalog";
            // A null list gives an empty list box instead of an exception; the items are the
            // Product objects themselves, so the selection can be cast back and DisplayMember only
            // decides the shown text.
            lstServices.Items.AddRange((services ?? new List<Product>()).Cast<object>().ToArray());
            lstServices.SelectedIndexChanged += (s, e) =>
            {
                // When the selection is not a Product, selectedService becomes null and the
                // description falls back to empty text.
                selectedService = lstServices.SelectedItem as Product;
                lblDescription.Text = selectedService?.LongDescription ?? "";
            };
            // Double-click closes with OK only when something is selected; the OK button has no
            // such check, so selectedService can still be null after OK.
            lstServices.DoubleClick += (s, e) => { if (selectedService != null) { DialogResult = DialogResult.OK; Close(); } };
            lblDescription.Dock = DockStyle.Bottom;
            lblDescription.Height = 60;
            Controls.Add(lstServices);
            Controls.Add(lblDescription);
            // Docking works from the last added control back, so the button strip takes the bottom
            // edge first, the description label sits above it, and the list fills the rest.
            Controls.Add(OkCancel(this));
        }

        /// <summary>
        /// Both buttons dock right, so Cancel, added second, is at the far right with OK to its
        /// left.
        /// </summary>
        internal static Panel OkCancel(Form form)
        {
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var panel = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            panel.Controls.Add(ok);
            panel.Controls.Add(cancel);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            return panel;
        }
    }

    /// <summary>Asks for the catalog and description of a service that is not in the list.</summary>
    public class frmCustomService : Form
    {
        private readonly TextBox txtCatalog = new TextBox();
        private readonly TextBox txtDescription = new TextBox();

        /// <summary>
        /// Both values are trimmed, so a catalog of spaces counts as empty.
        /// </summary>
        public string Catalog { get { return txtCatalog.Text.Trim(); } }
        public string Description { get { return txtDescription.Text.Trim(); } }

        public frmCustomService()
        {
            Text = "Custom Service";
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(380, 170);
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
            table.Controls.Add(new Label { Text = "Catalog", AutoSize = true }, 0, 0);
            table.Controls.Add(txtCatalog, 1, 0);
            table.Controls.Add(new Label { Text = "Description", AutoSize = true }, 0, 1);
            table.Controls.Add(txtDescription, 1, 1);
            txtCatalog.Width = txtDescription.Width = 240;
            Controls.Add(table);
            // The OK button closes the form through its DialogResult, so the FormClosing handler
            // below is what keeps the dialog open while Catalog is blank.
            Controls.Add(frmAddService.OkCancel(this));
            // A custom service needs a catalog.
            FormClosing += (s, e) => { if (DialogResult == DialogResult.OK && Catalog.Length == 0) e.Cancel = true; };
        }
    }
}
