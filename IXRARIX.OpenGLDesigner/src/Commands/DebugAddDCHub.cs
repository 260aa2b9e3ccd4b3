/*
 * Asks for a catalog string, with the last entered value offered as the default, and adds a custom
 * DC2DC hub control with that catalog to the product schedule. It then gives the product a default
 * 2D symbol and starts PlaceOrientProduct so the user can place it. Cancelling the dialog ends the
 * command with a Cancel status and creates nothing.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using IXRARIX.Project;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Debug Add DCHub")]
    public class DebugAddDCHub : baseOpenGLCommand
    {
        public DebugAddDCHub(OpenGLDesigner designer) : base(designer)
        {
            _id = 46;
            _name = nameof(DebugAddDCHub);
            _shortcutKey = "xyz";
            StatusBarName = "DEBUG ADD DCHUB";
            CanBeRepeatedWithRightClick = false;
        }

        /// <summary>
        /// Static, so the most recently entered catalog is the default for every later run in the
        /// same process.
        /// </summary>
        static string catalog = "DCHUB 6DD 6NIO 8ZCCT 120VAC SRF PLN GRD PLN CCB";

        public DebugAddDCHub()
        {
        }

        protected override void StepCompleted()
        {
        }

        public override void Start()
        {
            Execute();
        }

        public override void Cancel()
        {
            base.Cancel();
        }

        public override bool Execute()
        {
            using (var dlg = new frmEnterText("Enter Catalog", catalog))
            {
                if (dlg.ShowDialog(designer) != DialogResult.OK)
                {
                    RaiseCommandStatusChanged(StatusTypes.Cancel, "");
                    return true;
                }
                catalog = dlg.EnteredText;
            }
            // The product is added to the schedule before placement starts, so it exists whether
            // or not it is placed later.
            var product = Project.Project.Instance.ProductSchedule.AddNewCustomControl(null, true);
            product.Catalog = catalog;
            product.Manufacturer = "DC2DC";
            product.ShortDescription = "Test DC2DC Hub";
            // The label is derived from manufacturer and catalog against the existing schedule
            // items, which is why both are set first.
            product.Label = ProductManager.ControlLabelFromCatalog(product.Manufacturer, product.Catalog, Project.Project.Instance.ProductSchedule.Items);

            Project.Project.Instance.ProductSchedule.MakeDC2DCHub(product);

            product.Model2D = new BlockDefinition(-1, Project.Project.Instance.ProductSchedule.CreateDefaultSymbol("", new Font("Arial", 0.75f), 3, 2, Color.FromArgb(0, 0, 0)));
            // Keeps the symbol's Text entities separately as the model's text.
            product.Model2DText = product.Model2D.Symbol.Where(e => e is Text).ToArray();

            RaiseCommandStatusChanged(StatusTypes.Completed, "");
            var placeProduct = new PlaceOrientProduct((OpenGLDesigner)designer);
            placeProduct.product = product;
            // This command finishes with Completed first, then hands control to the placement
            // command.
            designer.StartCommand(placeProduct);
            return true;
        }
    }
}
