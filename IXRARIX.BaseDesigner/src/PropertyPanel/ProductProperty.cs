/*
 * Edits a product-ID property in the property grid. It shows the current product's thumbnail,
 * label, catalog and description, and a split button whose drop-down lists other products to pick
 * from. RenderPropertyValue turns the property value into initialProduct, SetDataSource fills the
 * drop-down from the product schedule, and SetInfo checks the matching item and fills the labels
 * and link buttons. Btn_Click finds the connections the picked product would break and asks before
 * going on, then calls HasPropertyChanges. That hands the ID to SaveToSelectedObjects, which
 * deletes those connections, writes the ID with rollback on failure and records undo and redo. The
 * fields selectedProduct and connectionsToRemove carry state from the click to the save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using System.Linq;
using IXRARIX.BaseDesigner.DesignerClasses;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Common;
using IXRARIX.Project;
using System.Diagnostics;
using Point = System.Drawing.Point;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    /// <summary>
    /// A property panel that displays a list of products to choose from
    /// </summary>
    public class ProductProperty : BaseProperty
    {
        /// <summary>
        /// Entities passed to the constructor; Btn_Click groups the product inserts among them by
        /// current product, and SaveToSelectedObjects uses them for the label and NPS attribute
        /// updates.
        /// </summary>
        private List<Entity> selectedEntities;
        /// <summary>
        /// Product resolved from the property value in RenderPropertyValue, or null when the value
        /// is not an int or matches no product; it decides which list SetDataSource builds and is
        /// the fallback for GetDataPath.
        /// </summary>
        private Product initialProduct;
        /// <summary>
        /// ID of initialProduct, or -1 when none was resolved; SetDataSource looks for a listed
        /// product with this ID and reports an error when there is none.
        /// </summary>
        private int initialValue;
        /// <summary>
        /// Product last picked in the drop-down; only Btn_Click sets it and rendering does not
        /// clear it, so HasPropertyChanges saves its ID and GetDataPath prefers its data path.
        /// </summary>
        private Product selectedProduct;
        /// <summary>
        /// Connection nodes the picked product would invalidate; Btn_Click rebuilds the set on each
        /// pick and SaveToSelectedObjects deletes them together with their children.
        /// </summary>
        private HashSet<ConnectionNode> connectionsToRemove;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Split button showing the product thumbnail; its SubItems hold one ButtonItem per
        /// selectable product, each tagged with its Product.
        /// </summary>
        private ButtonX btnSymbol;
        /// <summary>
        /// Its Tag holds the product page URL set by SetInfo, which BtnWebpage_Click opens.
        /// </summary>
        private ButtonX btnWebpage;
        /// <summary>
        /// Its Tag holds the spec sheet file name, relative to the path from GetDataPath.
        /// </summary>
        private ButtonX btnSpecsheet;
        private Label lblProductlabel;
        private Label lblCatalog;
        private Label lblDescription;
        private Panel panel1;
        private Panel panel2;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Constructor supplied to pass to the Dev Exprees PropertyGrid
        /// </summary>
        public ProductProperty() : base()
        {
            // Parameterless path only builds the controls; no theming, handlers or entities are
            // set up, so the buttons do nothing until the other constructor is used.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor used for this property panel instance.
        /// </summary>
        /// <param name="designer">The designer that this instance is bound to.</param>
        /// <param name="propDesc">The property descriptor that describes the property for this instance</param>
        /// <param name="obj">The parent class for this property instance</param>
        /// <param name="selectedEnts">The list of entities this property applies to</param>
        /// <param name="forceReadOnly">Temporarily disable the property (readonly type behavior)</param>
        public ProductProperty(BaseDesigner designer, System.ComponentModel.PropertyDescriptor propDesc, object obj, List<Entity> selectedEnts, bool forceReadOnly) : base(designer, propDesc, obj, forceReadOnly)
        {
            InitializeComponent();

            // Theming runs first, then each child control takes this control's own BackColor and
            // ForeColor so that all parts of the panel match the themed result.
            IXRARIX.Project.Project.Instance.settings.ThemeAllControls(this);
            lblCatalog.BackColor = lblDescription.BackColor = lblProductlabel.BackColor = panel2.BackColor = tableLayoutPanel1.BackColor = btnSpecsheet.BackColor = btnWebpage.BackColor = btnSymbol.BackColor = BackColor;
            lblCatalog.ForeColor = lblDescription.ForeColor = lblProductlabel.ForeColor = ForeColor;
            ApplyLabel(MyProperty.Name);
            // The captions are cleared because these buttons show only images.
            btnSpecsheet.Text = "";
            btnSymbol.Text = "";
            btnWebpage.Text = "";
            btnSymbol.SplitButton = true;
            btnSymbol.SubItemsExpandWidth = 16;
            btnSpecsheet.Tooltip = "View Spec Sheet";
            btnWebpage.Tooltip = "View Web Page";
            // The handlers are wired once here; SetDataSource wires each drop-down item separately
            // as it creates it.
            btnWebpage.Click += BtnWebpage_Click;
            btnSpecsheet.Click += BtnSpecsheet_Click;
            //to force the sub menu buttons to be displayed below the main popup menu button
            btnSymbol.AutoExpandOnClick = true;

            selectedEntities = selectedEnts;

            // A read-only descriptor suppresses the drop-down and explains why in the tooltip.
            // Grayscale is turned off so the thumbnail keeps its colors, but the button itself
            // stays enabled.
            if (propDesc.IsReadOnly)
            {
                btnSymbol.Tooltip = "Product cannot be changed";
                btnSymbol.DisabledImagesGrayScale = false;
                btnSymbol.ShowSubItems = false;
                btnSymbol.AutoExpandOnClick = false;
            }

            btnWebpage.Image = RibbonXMLReader.IconHelper("productwebsite", 16);
            btnSpecsheet.Image = RibbonXMLReader.IconHelper("pdf", 16);
            // forceReadOnly disables all three buttons. This is separate from the descriptor's
            // read-only flag handled above.
            btnSymbol.Enabled = !forceReadOnly;
            btnWebpage.Enabled = !forceReadOnly;
            btnSpecsheet.Enabled = !forceReadOnly;
        }

        /// <summary>
        /// Chains a call to base and then sets up this instance
        /// </summary>
        /// <param name="value">A value that has been passed to this instance.</param>
        /// <returns>None</returns>
        public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {
            base.RenderPropertyValue(value, allSelectionsTheSame);

            // Btn_Click returns at once while isUpdating is set, so events raised while the items
            // are rebuilt and checked cannot trigger a save.
            isUpdating = true;

            // Both fields are reset before resolving so that a product from an earlier render is
            // never kept when the new value does not resolve.
            initialValue = -1;
            initialProduct = null;

            //Set the initial product if available
            var x = MyProperty.Value;
            // The value is a product ID; anything that is not an int, or an ID the schedule does
            // not know, leaves initialProduct null, and SetDataSource then lists every non-wire
            // product.
            if (x is int)
            {
                int val = (int)x;
                var prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(val);
                if (prod != null)
                {
                    initialProduct = prod;
                    initialValue = prod.ID;
                }
            }
            
            // Must run before SetInfo, because SetInfo finds the product among the drop-down
            // items; with no items it checks nothing.
            SetDataSource();
            //If everything is the same then set the info for the selected product
            if (allSelectionsTheSame)
            {
                SetInfo(initialProduct);
            }
            else
            {
                // For a mixed selection no product is shown: the link buttons are hidden and the
                // label reads "[...]".
                btnSpecsheet.Visible = false;
                btnWebpage.Visible = false;
                lblProductlabel.Text = "[...]";
                lblCatalog.Text = lblDescription.Text = "";
            }
            lblCatalog.ForeColor = lblDescription.ForeColor = lblProductlabel.ForeColor = ForeColor;
            // Rendering alone must not count as an edit, so ValueChanged is cleared after the
            // controls are filled.
            ValueChanged = false;
            isUpdating = false;
        }

        /// <summary>
        /// Validation already occurred - now update the selected product and the graphics that represent this setting.
        /// </summary>
        /// <param name="theProduct">The product we institute the changes from.</param>
        private void SetInfo(Product theProduct)
        {
            // Unchecks every item and checks the one whose tagged Product equals theProduct by ==,
            // which also gets the orange color table and fills the labels and buttons. When
            // theProduct is null or not listed, nothing is checked and the labels keep what they
            // showed before.
            foreach(ButtonItem b in btnSymbol.SubItems)
            {
                b.Checked = false;
                Product prod = b.Tag as Product;
                if (prod != null)
                {
                    if (prod == theProduct)
                    {
                        b.Checked = true;
                        b.ColorTable = eButtonColor.OrangeWithBackground;
                        btnSymbol.Image = IXRARIX.Project.Project.Instance.ProductSchedule.GetThumbnail(prod.ID);
                        lblProductlabel.Text = StringHelper.RemoveLineBreaks(prod.Label);
                        // The labels are docked to the top, so hiding an empty catalog label lets
                        // the description move up.
                        lblCatalog.Visible = string.IsNullOrEmpty(prod.Catalog) == false;
                        lblCatalog.Text = StringHelper.RemoveLineBreaks(prod.Catalog);
                        lblDescription.Text = StringHelper.RemoveLineBreaks(prod.ShortDescription);
                        // The web page button shows only when a URL exists; the URL goes in the
                        // Tag for BtnWebpage_Click.
                        btnWebpage.Visible = !string.IsNullOrEmpty(prod.ProductPageURL);
                        btnWebpage.Tag = prod.ProductPageURL;

                        // After a pick GetDataPath uses the selected product's folder, so the spec
                        // sheet is looked up where the new product's data lives. The button shows
                        // only if that file exists.
                        string dataPath = GetDataPath();
                        if (dataPath != null)
                        {
                            btnSpecsheet.Visible = (prod.SpecSheetFile != null && System.IO.File.Exists(System.IO.Path.Combine(dataPath, prod.SpecSheetFile)));
                        }
                        else
                        {
                            btnSpecsheet.Visible = false;
                        }
                        btnSpecsheet.Tag = prod.SpecSheetFile;
                    }
                }
            }
        }

        /// <summary>
        /// Apply the properties sorting user preferences
        /// </summary>
        /// <param name="products">The list to be sorted</param>
        /// <returns>An array of sorted values</returns>
        private Product[] ApplySort(List<Product> products)
        {
            // Grouping picks the primary key (manufacturer, category or none) and sorting picks
            // the secondary key. Labels use CompoundStringCompare and catalogs use the default
            // ordering. For example, with Manufacturer and Label, every product of manufacturer A
            // comes before B, and B's products are ordered by label. If the sorting setting is
            // neither Label nor Catalog, no ordering is applied at all, even when a grouping is
            // set.
            var prodSort = IXRARIX.Project.Project.Instance.settings.User.ProjectProductGrouping;
            var itemSort = IXRARIX.Project.Project.Instance.settings.User.ProjectProductSorting;

            if (prodSort == BaseToolBoxPanel.Sorting.Manufacturer)
            {
                //Group by manufacturer
                if (itemSort == BaseToolBoxPanel.Sorting.Label)
                {
                    //Then sort by label ascending
                    products = products.OrderBy(x => x.Manufacturer).ThenBy(x => x.Label, new CompoundStringCompare()).ToList();
                }
                else if (itemSort == BaseToolBoxPanel.Sorting.Catalog)
                {
                    //Then sort by catalog ascending
                    products = products.OrderBy(x => x.Manufacturer).ThenBy(x => x.Catalog).ToList();
                }
            }
            else if (prodSort == BaseToolBoxPanel.Sorting.Category)
            {
                //Group by category
                if (itemSort == BaseToolBoxPanel.Sorting.Label)
                {
                    //Then sort by label ascending
                    products = products.OrderBy(x => x.Category).ThenBy(x => x.Label, new CompoundStringCompare()).ToList();
                }
                else if (itemSort == BaseToolBoxPanel.Sorting.Catalog)
                {
                    //Then sort by catalog ascending
                    products = products.OrderBy(x => x.Category).ThenBy(x => x.Catalog).ToList();
                }
            }
            else
            {
                //No grouping - just sort
                if (itemSort == BaseToolBoxPanel.Sorting.Label)
                {
                    //Sort by label ascending
                    products = products.OrderBy(x => x.Label, new CompoundStringCompare()).ToList();
                }
                else if (itemSort == BaseToolBoxPanel.Sorting.Catalog)
                {
                    //Sort by catalog ascending
                    products = products.OrderBy(x => x.Catalog).ToList();
                }
            }
            return products.ToArray();
        }

        /// <summary>
        /// Sets the data source for this property instance.
        /// </summary>
        private void SetDataSource()
        {
            // Works in two modes. With a current product, only schedule entries of its type are
            // listed, sorted and checked against initialValue. Without one, every non-wire product
            // in the schedule is listed in schedule order.
            List<Product> products = new List<Product>();

            //Get the products
            if (initialProduct != null)
            {
                //Detect when the starting symbol is a symbol group - show groups only
                if (initialProduct.IsSymbolGroup || initialProduct.Hidden)
                {
                    // Starting from a symbol group or a hidden product lists every product of that
                    // type. Otherwise symbol groups, hidden products and product groups are
                    // filtered out.
                    products.AddRange(IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule(initialProduct.Type));
                }
                else
                {
                    products.AddRange(IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule(initialProduct.Type).Where(x => x.IsSymbolGroup == false && x.Hidden == false && x.IsProductGroup == false));
                }

                //If it's a symbol-related product then it will be resorted..
                if (initialProduct.Type == Product.ObjectType.Control)
                {
                    // Controls follow the user's sort preferences through ApplySort, wires sort by
                    // catalog, and other types sort by label with the culture-sensitive
                    // string.Compare.
                    products = ApplySort(products).ToList();
                }
                else if (initialProduct.Type == Product.ObjectType.Wire)
                {
                    products = products.OrderBy(x => x.Catalog).ToList();
                }
                //Otherwise not and we'll sort by the symbol label..
                else
                {
                    products.Sort((x, y) => string.Compare(x.Label, y.Label));
                }

                //Set the data source...
                object obj = MyProperty.PropertyObjects[0].ParentClass;

                //clear the Sub Menu items
                btnSymbol.SubItems.Clear();
                try
                {
                    Product element = null;
                    // Finds the current product among the listed ones. If it was filtered out or
                    // not found, the error is reported and no items are added.
                    foreach (Product p in products)
                    {
                        if(p.ID == initialValue)
                        {
                            element = p;
                            break;
                        }
                    }
                    if(element == null)
                    {
                        designer.UI.HandleError("Cannot set combo property. Unsupported object type: " + obj.GetType().ToString(), new Exception("Product not found"), "SetDataSource");
                        return;
                    }
                    // Only products whose Type equals the found product's Type get an item.
                    foreach (Product p in products)
                    {
                        if (p.Type == element.Type)
                        {
                            // For example, label "Detector" with catalog "D-1" gives "Detector :
                            // D-1", or "D-1 : Detector" when sorting by catalog.
                            string label = string.Format("{0} : {1}", StringHelper.RemoveLineBreaks(p.Label), StringHelper.RemoveLineBreaks(p.Catalog));
                            if (IXRARIX.Project.Project.Instance.settings.User.ProjectProductSorting == BaseToolBoxPanel.Sorting.Catalog)
                            {
                                label = string.Format("{0} : {1}", StringHelper.RemoveLineBreaks(p.Catalog), StringHelper.RemoveLineBreaks(p.Label));
                            }
                            if (p.ShortDescription != null)
                            {
                                // With a description, the text becomes DotNetBar markup: the label
                                // in the button's fore color, a line break, then the description
                                // in gray after TruncateLongString with a limit of 42.
                                label = string.Format("<font color=\"{0}\">{1}</font><br/><font color=\"{2}\">{3}</font>", btnSymbol.ForeColor.Name, label,System.Drawing.Color.Gray.Name, StringHelper.TruncateLongString(StringHelper.RemoveLineBreaks(p.ShortDescription), 42));
                            }
                            if (p.Type == Product.ObjectType.Wire)
                            {
                                // Wire items show only their catalog, replacing any text built
                                // above.
                                label = p.Catalog;
                            }
                            ButtonItem item = new ButtonItem()
                            {
                                Text = label,
                                Tag = p
                            };
                            // Each item's Click goes to Btn_Click, which reads the Product from
                            // its Tag.
                            item.Click += Btn_Click;
                            item.Image = IXRARIX.Project.Project.Instance.ProductSchedule.GetThumbnail(p.ID);
                            btnSymbol.SubItems.Add(item);
                        }
                    }
                }
                catch(Exception e)
                {
                    // An exception here is reported; any items added before the failure stay in
                    // the menu.
                    designer.UI.HandleError("Cannot set combo property for " + obj.GetType().ToString(), e, "SetDataSource");
                }
            }
            else
            {
                // With no current product, all schedule products are offered with the same label
                // format, but wires are left out and no sorting is applied.
                products.AddRange(IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule());

                //Add every product except the wires
                foreach (Product p in products)
                {
                    if (p.Type != Product.ObjectType.Wire)
                    {
                        string label = string.Format("{0} : {1}", StringHelper.RemoveLineBreaks(p.Label), StringHelper.RemoveLineBreaks(p.Catalog));
                        if (IXRARIX.Project.Project.Instance.settings.User.ProjectProductSorting == BaseToolBoxPanel.Sorting.Catalog)
                        {
                            label = string.Format("{0} : {1}", StringHelper.RemoveLineBreaks(p.Catalog), StringHelper.RemoveLineBreaks(p.Label));
                        }
                        if (p.ShortDescription != null)
                        {
                            label = string.Format("<font color=\"{0}\">{1}</font><br/><font color=\"{2}\">{3}</font>", btnSymbol.ForeColor.Name, label, System.Drawing.Color.Gray.Name, StringHelper.TruncateLongString(StringHelper.RemoveLineBreaks(p.ShortDescription), 42));
                        }
                        ButtonItem item = new ButtonItem()
                        {
                            Text = label,
                            Tag = p
                        };
                        item.Click += Btn_Click;
                        item.Image = IXRARIX.Project.Project.Instance.ProductSchedule.GetThumbnail(p.ID);
                        btnSymbol.SubItems.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for the menu buttons (these are the product thumbnails, labels, and catalogs)
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Arguments that came with this event</param>
        private void Btn_Click(object sender, EventArgs e)
        {
            //One loop safeguard the event and allow the property objects to be re-rendered
            if (isUpdating || MyProperty.ReadOnly)
            {
                // Returning here also leaves selectedProduct and connectionsToRemove as they were
                // from the previous pick.
                return;
            }

            // Rebuilt on every pick so that nodes found for an earlier, declined pick are never
            // deleted by the next save.
            connectionsToRemove = new HashSet<ConnectionNode>();

            if(sender != null)
            {
                ButtonItem bi = sender as ButtonItem;
                if (bi != null)
                {
                    if(bi.Tag != null)
                    {
                        // Items built by SetDataSource always carry a Product in their Tag, so the
                        // direct cast holds for them.
                        selectedProduct = (Product)bi.Tag;
                        //Find out if any of our currently selected items contain connections
                        //And see if this product would invalidate them

                        var conProps = selectedProduct.GetProperty<ConnectivityProperties>();
                        // If the picked product has no ConnectivityProperties, no connection check
                        // runs and the pick is applied at once.
                        if(conProps != null)
                        {
                            if(conProps.WireConnectionRules == null)
                            {
                                // An empty dictionary is stored on the picked product's own
                                // properties, so every wire rule of the current products then
                                // counts as unsupported below.
                                conProps.WireConnectionRules = new Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule>();
                            }

                            //Isolate the selected product instances
                            Dictionary<Product, List<ProductInsert>> instances = new Dictionary<Product, List<ProductInsert>>();
                            // Groups the selection by current product, using plain ProductInsert
                            // entities and BaseInstanceInfo wrappers whose Ent is a ProductInsert.
                            // Inserts whose ProductID no longer resolves are skipped.
                            foreach (var a in selectedEntities)
                            {
                                if (a as ProductInsert != null)
                                {
                                    var pi = (ProductInsert)a;
                                    var prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(pi.ProductID);
                                    if (prod != null)
                                    {
                                        if (instances.ContainsKey(prod) == false)
                                        {
                                            instances.Add(prod, new List<ProductInsert>());
                                        }
                                        instances[prod].Add(pi);
                                    }
                                }
                                else if(a as BaseInstanceInfo != null)
                                {
                                    var bi2 = (BaseInstanceInfo)a;
                                    var ent = bi2.Ent as ProductInsert;
                                    if (ent != null)
                                    {
                                        var prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(ent.ProductID);
                                        if(prod != null)
                                        {
                                            if (instances.ContainsKey(prod) == false)
                                            {
                                                instances.Add(prod, new List<ProductInsert>());
                                            }
                                            instances[prod].Add(ent);
                                        }
                                    }
                                }                                
                            }

                            // For each current product and each wire type it has a rule for,
                            // connections are marked when the new product lacks that wire rule,
                            // has a smaller Count, becomes network level when the old one was not,
                            // or differs in the gateway or LAN cloud flag.
                            foreach (var a in instances.Keys)
                            {                                
                                var prodCon = a.GetProperty<ConnectivityProperties>();
                                if (prodCon != null && prodCon.WireConnectionRules != null)
                                {
                                    foreach (var b in prodCon.WireConnectionRules.Keys)
                                    {
                                        // Wire keys that the schedule cannot resolve are skipped.
                                        var wire = IXRARIX.Project.Project.Instance.ProductSchedule.GetWire(b);
                                        if (wire != null)
                                        {
                                            bool remove = false;
                                            int remainingCons = 0;
                                            if (conProps.WireConnectionRules.ContainsKey(b) == false)
                                            {
                                                remove = true;
                                            }
                                            else if (conProps.WireConnectionRules[b].Count < prodCon.WireConnectionRules[b].Count)
                                            {
                                                remove = true;
                                                // Only connections beyond the new limit matter. If
                                                // the new rule's Count is 2, a node with a parent
                                                // and one child (1 + 1 = 2) is kept, while one with
                                                // a parent and two children (3) is marked. In the
                                                // other cases remainingCons stays 0, so any node
                                                // with a parent or child is marked.
                                                remainingCons = conProps.WireConnectionRules[b].Count;
                                            }
                                            else if((selectedProduct.IsNetworkLevel() && !a.IsNetworkLevel()) || selectedProduct.IsGateway()  != a.IsGateway() || selectedProduct.IsLANCloud() != a.IsLANCloud())
                                            {
                                                remove = true;
                                            }

                                            if(remove)
                                            {
                                                foreach (var c in instances[a])
                                                {
                                                    // The node is found by the insert's ID, this
                                                    // designer's ID and the wire type's ID.
                                                    var affectedCon = IXRARIX.Project.Project.Instance.Connections.FindProductNode(c.ID, designer.DesignerID, wire.ID);
                                                    if (affectedCon != null && ((affectedCon.Parent != null ? 1 : 0) + affectedCon.Children.Count) > remainingCons)
                                                    {
                                                        connectionsToRemove.Add(affectedCon);
                                                    }
                                                }
                                            }                                            
                                        }
                                    }
                                }
                            }
                            if(connectionsToRemove.Count > 0)
                            {
                                // Anything but Yes returns before SetInfo and before ValueChanged
                                // is set, so nothing is saved.
                                if(designer.UI.ShowMessageBox("Change product?","Changing this product will cause certain connections to be deleted.\r\nWould you like to proceed with the change?",MessageBoxButtons.YesNo,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                                {
                                    return;
                                }
                            }
                        }
                    }

                    // Runs whenever the item has a Tag and the pick was not declined, including
                    // when the product has no connectivity properties.
                    SetInfo(selectedProduct);
                }
            }

            // A pick is committed at once: ValueChanged is set and HasPropertyChanges saves
            // straight away.
            ValueChanged = true;
            HasPropertyChanges();
        }

        /// <summary>
        /// Gets the data path to the product for the currently selected product
        /// </summary>
        /// <returns>A fully qualified path to the data file</returns>
        private string GetDataPath()
        {
            // Returns null when there is no initial product, or the chosen product has no
            // DataPath. Otherwise it combines ProjectProductsPath with the picked product's
            // DataPath, or the initial product's DataPath if nothing was picked.
            if(initialProduct == null)
            {
                return null;
            }

            if (initialProduct.DataPath == null)
            {
                return null;
            }

            string dataPath = System.IO.Path.Combine(IXRARIX.Project.Project.Instance.Properties.ProjectProductsPath, initialProduct.DataPath);
            if (selectedProduct != null)
            {
                if (selectedProduct.DataPath == null)
                {
                    return null;
                }

                dataPath = System.IO.Path.Combine(IXRARIX.Project.Project.Instance.Properties.ProjectProductsPath, selectedProduct.DataPath);
            }

            return dataPath;
        }

        /// <summary>
        /// Spec sheet event handler
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments that came with the event</param>
        private void BtnSpecsheet_Click(object sender, EventArgs e)
        {
            // Clicks do nothing on a read-only property.
            if (MyProperty.ReadOnly)
            {
                return;
            }
            try
            {
                string dataPath = GetDataPath();
                // A missing data path or file name shows an information notification instead of
                // opening anything; any failure while opening shows the same notification.
                if(dataPath == null || btnSpecsheet.Tag == null)
                {
                    designer.UI.ShowNotificationBar("Cannot open specsheet: " + btnSpecsheet.Tag, AppUIController.NotificationType.Information, 0, true);
                    return;
                }
                // Opens the spec sheet at the data path combined with the file name that SetInfo
                // stored in the Tag.
                IXRARIX.Common.WebConnect.OpenLink(System.IO.Path.Combine(dataPath, btnSpecsheet.Tag.ToString()));
            }
            catch (Exception)
            {
                designer.UI.ShowNotificationBar("Cannot open specsheet: " + btnSpecsheet.Tag, AppUIController.NotificationType.Information, 0, true);
            }
        }

        /// <summary>
        /// Handle the resizing of the control in the table
        /// </summary>
        /// <param name="lblWidth">New total width of the control</param>
        public override void SetLabelWidth(int lblWidth)
        {
            // Only the button panel is resized, to the given width less 8 pixels.
            panel2.Width = lblWidth - 8;
        }

        /// <summary>
        /// Event handler for the web page
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments that came with this event</param>
        private void BtnWebpage_Click(object sender, EventArgs e)
        {
            if (MyProperty.ReadOnly)
            {
                return;
            }

            // In offline mode the web page link is ignored without any notification.
            if(IXRARIX.Project.Project.Instance.settings != null && IXRARIX.Project.Project.Instance.settings.OfflineMode == true)
            {
                return;
            }

            try
            {
                // A null Tag makes ToString throw, and the catch turns that into the notification.
                IXRARIX.Common.WebConnect.OpenLink(btnWebpage.Tag.ToString());
            }
            catch(Exception)
            {
                designer.UI.ShowNotificationBar("Cannot open website: " + btnWebpage.Tag, AppUIController.NotificationType.Information, 0, true);
            }
        }

        /// <summary>
        /// If the property allows it, this method will update data and return true, otherwise it will return false
        /// </summary>
        /// <returns>True if the method committed changes and false if no changes actually occurred</returns>
        public override bool HasPropertyChanges()
        {
            // Returns true whenever ValueChanged was set, even when no product was picked and
            // nothing was saved; the result of SaveToSelectedObjects is not passed on.
            if (ValueChanged)
            {
                if (selectedProduct != null)
                {
                    //Since the method used to pass the value is an object we will just pass the ID
                    SaveToSelectedObjects(selectedProduct.ID);
                }
                ValueChanged = false;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Depth-first walk that adds node and all its descendants to affectedNodes; the HashSet
        /// ignores nodes already added, and a null node adds nothing.
        /// </summary>
        private void GetAllChildNodesWalk(ConnectionNode node, ref HashSet<ConnectionNode> affectedNodes)
        {
            if(node != null)
            {
                affectedNodes.Add(node);
                foreach(var c in node.Children)
                {
                    GetAllChildNodesWalk(c, ref affectedNodes);
                }
            }
        }

        /// <summary>
        /// Since the product value is just the product ID use the override to save the entire product across selected entities
        /// </summary>
        /// <param name="value">The value to save</param>
        /// <returns>True if the save was executed and false if the save was not run or should be redone.</returns>
        protected override bool SaveToSelectedObjects(object value)
        {
            // entSelection maps a drawing ID to the entities whose state the undo records; this
            // designer's entry is always added first.
            Dictionary<int, IList<Entity>> entSelection = new Dictionary<int, IList<Entity>>();
            HashSet<ConnectionNode> affectedNodes = new HashSet<ConnectionNode>();
            HashSet<ConnectionNode> changedNodes = new HashSet<ConnectionNode>();

            entSelection.Add(designer.DesignerID, PullEntsFromInstanceInfo(designer.PropertyPanel.SelectedEntities).ToList());

            // The current designer's entry was just added, so the count is at least 1 and RF
            // calculations are cleared on every save.
            if(entSelection.Count > 0)
            {
                designer.EntManager.RaiseClearRFCalcs();
            }

            // affectedNodes collects the nodes to delete: each marked node plus its direct
            // children. changedNodes collects the nodes recorded in the undo: each marked node,
            // all its descendants and its parent.
            if (connectionsToRemove != null && connectionsToRemove.Count > 0)
            {
                foreach (var n in connectionsToRemove)
                {
                    affectedNodes.Add(n);
                    changedNodes.Add(n);
                    foreach (var c in n.Children)
                    {
                        affectedNodes.Add(c);
                        GetAllChildNodesWalk(c, ref changedNodes);
                    }
                    if (n.Parent != null)
                    {
                        changedNodes.Add(n.Parent);
                    }
                }
                // For each node to delete, the entities bound to it are found through its
                // drawing's entity manager, either this designer's or another drawing's from
                // GetDrawingData. They are added under that drawing's ID so the undo covers them
                // too.
                foreach (var n in affectedNodes)
                {
                    BaseDesignerData drawingData = null;
                    EntityManager.EntityManager mgr = null;
                    if (n.DrawingID == designer.DesignerID)
                    {
                        mgr = designer.EntManager;
                    }
                    else
                    {
                        drawingData = IXRARIX.Project.Project.Instance.GetDrawingData(n.DrawingID);
                        if (drawingData != null)
                        {
                            mgr = drawingData.EntMgr;
                        }
                    }
                    if (mgr != null)
                    {
                        var ents = mgr.GetEntitiesByConnectionID(n.ID);
                        if (ents != null && ents.Length > 0)
                        {
                            if (entSelection.ContainsKey(n.DrawingID) == false)
                            {
                                entSelection.Add(n.DrawingID, new List<Entity>());
                            }
                            foreach (var e in ents)
                            {
                                entSelection[n.DrawingID].Add(e);
                            }
                        }
                    }

                }

            }
            // The undo is created from this designer's entities before anything changes; the other
            // drawings' lists are attached only when there are any.
            Memento um = UndoRedoHelper.CreateUndo(entSelection[designer.DesignerID].ToList());
            entSelection.Remove(designer.DesignerID);
            if (entSelection.Count > 0)
            {
                um.OtherDesignUndo = entSelection;
            }
            if (affectedNodes != null && affectedNodes.Count > 0)
            {
                // The changed nodes go into the undo before the connections are deleted.
                um.AddNodes(changedNodes.ToList());
                designer.UI.RaiseDeleteConnections(affectedNodes.ToList());
            }

            bool abortApply = false;
            //Deal with the possibility something can go wrong somewhere in the chain of
            // command and ensure no changes are committed. The lack of this block will produce
            // crap drawings when something goes wrong.
            Dictionary<PropertyObject, object> valueOnFail = new Dictionary<PropertyObject, object>();
            // For each property object, the current value is cached, then the new one is set if it
            // differs. If the getter still returns the old value afterwards, the set did not take
            // and the whole apply is aborted. For example, setting 12 over 7 and reading back 7
            // aborts.
            try
            {
                //Cache values on fail and find out if we can proceed with changing the values
                foreach (var p in MyProperty.PropertyObjects)
                {
                    valueOnFail.Add(p, p.propDesc.GetValue(p.ParentClass));
                    if (object.Equals(value, p.propDesc.GetValue(p.ParentClass)) == false)
                    {
                        //Update default value
                        p.defaultValue = value;

                        //Set the value of the property
                        p.propDesc.SetValue(p.ParentClass, value);
                        if (object.Equals(valueOnFail[p], p.propDesc.GetValue(p.ParentClass)))
                        {
                            abortApply = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                designer.UI.HandleError("Cannot set property.", e, "SaveToSelectedObjects");
                abortApply = true;
            }

            //If this is true the remaining items will not be changed
            if (abortApply)
            {
                //Revert all changed items back to the original value on fail
                //This should be a total abort
                foreach (var p in valueOnFail.Keys)
                {
                    // Every cached object gets its old value back, including ones that were
                    // already equal to the new value.
                    p.defaultValue = valueOnFail[p];
                    p.propDesc.SetValue(p.ParentClass, valueOnFail[p]);
                }
            }
            else
            {
                // Read after the IDs were written, so each insert's ProductID already names the
                // new product.
                var pis = PullEntsFromInstanceInfo(selectedEntities).OfType<ProductInsert>();
                // With FavoriteLabels on, each insert's Label attribute is overwritten with its
                // new product's label.
                if (IXRARIX.Project.Project.Instance.settings.User.FavoriteLabels)
                {
                    foreach (var pi in pis)
                    {
                        var prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(pi.ProductID);
                        if (prod != null)
                        {
                            pi.UpdateAttribute("Label", prod.Label);
                        }
                    }
                }
                //Specialized place for this but the nps enabled attribute needs to be destroyed if the product cannot support it
                foreach (ProductInsert pi in pis)
                {
                    // The NPS attribute is removed from inserts whose new product cannot enable
                    // NPS.
                    var prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(pi.ProductID);
                    if (pi.Attributes != null && pi.Attributes.ContainsKey("NPS"))
                    {
                        if (prod.CanEnableNPS() == false)
                        {
                            pi.Attributes.Remove("NPS");
                        }
                    }
                }
                //notify changes
                FirePropertyChanged(value);
            }

            // The redo snapshot is taken after the changes, whether or not the apply was aborted.
            Memento rm = UndoRedoHelper.CreateRedo(PullEntsFromInstanceInfo(designer.PropertyPanel.SelectedEntities));
            HashSet<ConnectionNode> nodeEnts = new HashSet<ConnectionNode>();
            foreach (var n in changedNodes)
            {
                // Each changed node is looked up again by product ID, drawing and wire type, so
                // the redo refers to the nodes as they are now; nodes no longer found are left
                // out.
                var cNode = IXRARIX.Project.Project.Instance.Connections.FindProductNode(n.Product.ID, n.DrawingID, n.WireTypeID);
                if (cNode != null)
                {
                    nodeEnts.Add(cNode);
                }
            }
            rm.AddNodes(nodeEnts.ToList());

            //commit changes
            CreateUndoItem(null);

            if(IXRARIX.Project.Project.Instance.RiserManager != null)
            {
                // Riser regeneration is flagged and a product group refresh is requested after
                // every save, aborted or not.
                IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired = true;
            }
            IXRARIX.Project.Project.Instance.ProdGroupManager.SetRefreshIfRequired(designer.DesignerID, selectedEntities);

            // Returns false only when the apply was aborted and the old values were restored.
            return !abortApply;
        }

        ///<summary>
        /// Clean up any resources being used.
        /// <para>Dispose(true) executes in two distinct scenarios.</para>
        /// <para>If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.</para>
        /// <para>If disposing equals false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.</para>
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the designer component container only on an explicit dispose; the base
                // class disposal always runs.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSymbol = new ButtonX();
            this.btnWebpage = new ButtonX();
            this.btnSpecsheet = new ButtonX();
            this.lblProductlabel = new Label();
            this.lblCatalog = new Label();
            this.lblDescription = new Label();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblLabel
            // 
            this.lblLabel.Location = new Point(121, 66);
            // 
            // btnSymbol
            // 
            this.btnSymbol.AccessibleRole = AccessibleRole.PushButton;
            this.btnSymbol.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnSymbol.ColorTable = eButtonColor.Flat;
            this.btnSymbol.Location = new Point(1, 0);
            this.btnSymbol.Name = "btnSymbol";
            this.btnSymbol.Size = new Size(55, 48);
            this.btnSymbol.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnSymbol.TabIndex = 7;
            this.btnSymbol.Text = "buttonX1";
            // 
            // btnWebpage
            // 
            this.btnWebpage.AccessibleRole = AccessibleRole.PushButton;
            this.btnWebpage.ColorTable = eButtonColor.Flat;
            this.btnWebpage.Location = new Point(3, 54);
            this.btnWebpage.Name = "btnWebpage";
            this.btnWebpage.Size = new Size(20, 20);
            this.btnWebpage.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnWebpage.TabIndex = 8;
            this.btnWebpage.Text = "buttonX2";
            // 
            // btnSpecsheet
            // 
            this.btnSpecsheet.AccessibleRole = AccessibleRole.PushButton;
            this.btnSpecsheet.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSpecsheet.ColorTable = eButtonColor.Flat;
            this.btnSpecsheet.Location = new Point(36, 54);
            this.btnSpecsheet.Name = "btnSpecsheet";
            this.btnSpecsheet.Size = new Size(20, 20);
            this.btnSpecsheet.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnSpecsheet.TabIndex = 9;
            this.btnSpecsheet.Text = "buttonX3";
            // 
            // lblProductlabel
            // 
            this.lblProductlabel.Dock = DockStyle.Top;
            this.lblProductlabel.Location = new Point(0, 0);
            this.lblProductlabel.Name = "lblProductlabel";
            this.lblProductlabel.Size = new Size(306, 16);
            this.lblProductlabel.TabIndex = 10;
            this.lblProductlabel.Text = "Label";
            // 
            // lblCatalog
            // 
            this.lblCatalog.Dock = DockStyle.Top;
            this.lblCatalog.Location = new Point(0, 16);
            this.lblCatalog.Name = "lblCatalog";
            this.lblCatalog.Size = new Size(306, 15);
            this.lblCatalog.TabIndex = 11;
            this.lblCatalog.Text = "Catalog";
            // 
            // lblDescription
            // 
            this.lblDescription.AutoEllipsis = true;
            this.lblDescription.Dock = DockStyle.Fill;
            this.lblDescription.Location = new Point(0, 31);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(306, 63);
            this.lblDescription.TabIndex = 13;
            this.lblDescription.Text = "Description";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblDescription);
            this.panel1.Controls.Add(this.lblCatalog);
            this.panel1.Controls.Add(this.lblProductlabel);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(66, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(306, 94);
            this.panel1.TabIndex = 14;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnSymbol);
            this.panel2.Controls.Add(this.btnWebpage);
            this.panel2.Controls.Add(this.btnSpecsheet);
            this.panel2.Location = new Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(57, 78);
            this.panel2.TabIndex = 15;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(375, 100);
            this.tableLayoutPanel1.TabIndex = 16;
            // 
            // ProductProperty
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ProductProperty";
            this.Size = new Size(375, 100);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
