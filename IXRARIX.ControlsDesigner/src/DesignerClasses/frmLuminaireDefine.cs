/*
 * Builds a six-field luminaire dialog with the shared OptionsForm layout and applies the input
 * when the form closes with OK. SetLuminaire loads an existing product and so decides between
 * editing and creating. The closing handler parses wattage and voltage with the invariant culture
 * and keeps the dialog open on bad numbers. Otherwise it creates a custom luminaire in the project
 * schedule when none was set, writes the fields to it, and for a new product with PlaceAfterAdd on
 * an OpenGLDesigner starts a PlaceOrientProduct command.
 */
using System.Globalization;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    /// <summary>
    /// Defines a luminaire: label, manufacturer, catalog, description, wattage and voltage. With no
    /// luminaire set, OK adds a new custom luminaire to the schedule (and, with PlaceAfterAdd, starts
    /// placing it in the calling drawing); with one set, OK writes the fields back to it.
    /// </summary>
    public class frmLuminaireDefine : Form
    {
        private readonly TextBox txtLabel = new TextBox { Width = 260 };
        private readonly TextBox txtManufacturer = new TextBox { Width = 260 };
        private readonly TextBox txtCatalog = new TextBox { Width = 260 };
        private readonly TextBox txtDescription = new TextBox { Width = 260 };
        private readonly TextBox txtWattage = new TextBox { Width = 100, Text = "0" };
        /// <summary>
        /// These defaults apply to a new luminaire; SetLuminaire replaces them.
        /// </summary>
        private readonly TextBox txtVoltage = new TextBox { Width = 100, Text = "120" };
        /// <summary>
        /// Null means OK creates a new product, and non-null means OK edits this one.
        /// </summary>
        private Product luminaire;

        public BaseDesigner.BaseDesigner CallingDesigner { get; set; }
        public bool PlaceAfterAdd { get; set; }
        public bool symbolDesignerOpened = false;
        /// <summary>
        /// Set only when OK created a product, so callers can tell a new luminaire from an edit
        /// after the dialog closes.
        /// </summary>
        public Product addedProduct = null;

        public frmLuminaireDefine(BaseDesigner.BaseDesigner designer)
        {
            CallingDesigner = designer;
            Text = "Luminaire";
            OptionsForm.Build(this,
                new Label { Text = "Label", AutoSize = true }, txtLabel,
                new Label { Text = "Manufacturer", AutoSize = true }, txtManufacturer,
                new Label { Text = "Catalog", AutoSize = true }, txtCatalog,
                new Label { Text = "Description", AutoSize = true }, txtDescription,
                new Label { Text = "Wattage", AutoSize = true }, txtWattage,
                new Label { Text = "Voltage", AutoSize = true }, txtVoltage);
            FormClosing += OnClosing;
        }

        /// <summary>
        /// A null product clears the edit target but leaves the fields as they were.
        /// </summary>
        public void SetLuminaire(Product lum)
        {
            luminaire = lum;
            if (lum == null)
                return;
            txtLabel.Text = lum.Label;
            txtManufacturer.Text = lum.Manufacturer;
            txtCatalog.Text = lum.Catalog;
            txtDescription.Text = lum.ShortDescription;
            // Written with the invariant culture so the closing handler can parse the text back
            // the same way.
            txtWattage.Text = lum.Wattage.ToString(CultureInfo.InvariantCulture);
            txtVoltage.Text = lum.Voltage.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Works only after the constructor has run OptionsForm.Build, which sets AcceptButton to a
        /// Button.
        /// </summary>
        public void SetOKText(string text)
        {
            ((Button)AcceptButton).Text = text;
        }

        private void OnClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel or any other result closes the dialog without touching a product.
            if (DialogResult != DialogResult.OK)
                return;
            // With the invariant culture "60.5" parses, while "60,5" fails and keeps the dialog
            // open.
            if (!double.TryParse(txtWattage.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double watts)
                || !double.TryParse(txtVoltage.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double volts))
            {
                MessageBox.Show(this, "Wattage and voltage must be numbers.", Text);
                e.Cancel = true;
                return;
            }

            // Both numbers are parsed before any product is created, so a failed parse never adds
            // an empty luminaire.
            Product lum = luminaire;
            if (lum == null)
            {
                lum = IXRARIX.Project.Project.Instance.ProductSchedule.AddNewCustomLuminaire();
                addedProduct = lum;
            }
            // A blank label keeps the product's existing label; the other fields are always
            // overwritten, blanks included.
            if (txtLabel.Text.Trim().Length > 0)
                lum.Label = txtLabel.Text.Trim();
            lum.Manufacturer = txtManufacturer.Text.Trim();
            lum.Catalog = txtCatalog.Text.Trim();
            lum.ShortDescription = txtDescription.Text.Trim();
            lum.Wattage = watts;
            lum.Voltage = volts;

            // Editing never starts placement, because addedProduct is set only when this handler
            // created the product.
            if (addedProduct != null && PlaceAfterAdd && CallingDesigner is OpenGLDesigner.OpenGLDesigner ogl)
            {
                OpenGLDesigner.Commands.PlaceOrientProduct command = new OpenGLDesigner.Commands.PlaceOrientProduct(ogl);
                command.product = addedProduct;
                ogl.StartCommand(command);
            }
        }
    }
}
