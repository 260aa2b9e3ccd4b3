/*
 * Asks the user, through a modal dialog, how many of which catalog part to place, then hands
 * placement to another command. Start shows the dialog; on OK it stores the count and catalog in
 * fields and calls Execute, and otherwise it cancels. Execute finds the product in the project
 * schedule by catalog, adds it through the products tool box panel if it is missing, and starts a
 * PlaceSetQty command capped at the chosen count.
 */
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.ControlsDesigner.SidePanels;
using IXRARIX.ProductSelection;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// A Command that allows the user to place several of a single product
    /// </summary>
    [System.ComponentModel.DisplayName("Auto Place")]
    public class ModulusWizard : baseOpenGLCommand
    {
        /// <summary>
        /// Filled from the dialog only when it closes with OK; until then Execute would see a count
        /// of 1 and an empty catalog.
        /// </summary>
        private int HeadUnitCount = 1;
        private string HeadUnitPart = string.Empty;

        /// <summary>
        /// Creates the ModulusWizard command
        /// </summary>
        /// <param name="designer">The UI interface for the command.</param>
        public ModulusWizard(OpenGLDesigner designer)
            : base(designer)
        {

            _id = (int)IXRARIX.BaseDesigner.Commands.StandardCommands.CreateCustomCommand;
            _name = "ModulusWizard";
            _shortcutKey = "";
            StatusBarName = "Modulus Wizard";

            DefineSteps();
        }

        public void DefineSteps()
        {
           
        }

        /// <summary>
        /// The method that is called when the command is executed.
        /// </summary>
        public override void Start()
        {
            // The local named designer hides the field, so this.designer is used as the dialog
            // owner; the using block disposes the dialog after its Count and Catalog are read.
            using (var designer = new IXRARIX.ControlsDesigner.DesignerClasses.ModulusWizard(this))
            {
                designer.ShowDialog(this.designer);
                if (designer.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    HeadUnitCount = designer.Count;
                    HeadUnitPart = designer.Catalog;
                    Execute();
                }
                else
                {
                    Cancel();
                }
            }
        }

        public override bool Execute()
        {
            ProductsToolBoxPanel prodDesigner = designer.ToolBoxPanel as ProductsToolBoxPanel;

            if (prodDesigner != null)
            {
                // Looking up the schedule first means a part already in the project is reused
                // rather than added again.
                var product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProductByCatalog(HeadUnitPart);
                if (product == null)
                {
                    // The offline check applies only when the part must be newly added; an
                    // existing product still proceeds offline.
                    if (IXRARIX.Project.Project.Instance.settings.OfflineMode == true)
                    {
                        //cannot add new product when offline 
                        designer.UI.ShowNotificationBar("Must be online to add new Modulus Head Unit product", IXRARIX.BaseDesigner.AppUIController.NotificationType.Warning, 0, true);
                        return false;
                    }
                    product = prodDesigner.AddProductByCatalog(HeadUnitPart);
                    // Only a newly added product gets a label derived from its manufacturer and
                    // catalog.
                    if (product != null)
                        product.Label = IXRARIX.Project.Project.Instance.ProductSchedule.ControlLabelFromCatalog(product.Manufacturer, product.Catalog);
                }

                if (product != null)
                {
                    // MaxQuantity takes the dialog count, so that command places at most that many
                    // of the product.
                    var setQTY = new PlaceSetQty((OpenGLDesigner)designer);
                    setQTY.product = product;
                    setQTY.MaxQuantity = HeadUnitCount;
                    designer.StartCommand(setQTY);
                    return true;
                }
                else
                    designer.UI.ShowMessageBox("Device Not Found", "Unable to load Modulus Head Unit product", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            // Reached when the tool box panel is not a ProductsToolBoxPanel or the product could
            // not be loaded.
            return false;
        }


    }
}
