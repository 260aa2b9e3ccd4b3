using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Project;

namespace IXRARIX.ProductSelection
{
    /// <summary>
    /// One catalog entry picked in the selection dialog. isRemoved marks a pick the user unchecked
    /// again; UpdateProducts skips it.
    /// </summary>
    public class PickItem
    {
        public PickItem(int id, string catalog, string category, Product.ObjectType type, DateTime modified, string brand, string description, bool isNew)
        {
            ID = id;
            Catalog = catalog;
            Category = category;
            Type = type;
            Modified = modified;
            Brand = brand;
            Description = description;
            this.isNew = isNew;
        }

        public int ID { get; set; }
        public string Catalog { get; set; }
        public string Category { get; set; }
        public Product.ObjectType Type { get; set; }
        public DateTime Modified { get; set; }
        public string Brand { get; set; }
        public string Description { get; set; }
        public bool isNew { get; set; }
        public bool isRemoved { get; set; }
    }

    /// <summary>
    /// Joins the product selection dialog and the catalog service to the designers: it opens the
    /// dialog, turns the picks into schedule products and refreshes products from the catalog.
    /// </summary>
    public class SelectionController
    {
        public Selection Selections = new Selection();
        public ToolManager Tools;
        /// <summary>
        /// When set, picked products go into this schedule (a favourites list) instead of the
        /// project's.
        /// </summary>
        public ProductManager OverrideSchedule;
        public bool fromSchedule;
        public string pathwayFilename;
        public string projectProductsDir;

        /// <summary>
        /// Shows the selection dialog. Returns the products picked, or null when the dialog was
        /// closed without a pick (pathwayFilename then tells whether a pathway import was chosen).
        /// </summary>
        public List<Product> ShowSelectionDialog(IntPtr owner, ApplicationSettings settings, string projectProductsDir, string commonProductsDir, ToolManager tools = null, string searchText = "")
        {
            Tools = tools;
            this.projectProductsDir = projectProductsDir;
            pathwayFilename = null;
            Selections.Items.Clear();
            string scratchDir = Path.Combine(Path.GetTempPath(), "ProductSelection");
            using (var frm = new frmProdSelection(settings, scratchDir, projectProductsDir, this))
            {
                frm.SearchText = searchText;
                frm.ShowDialog(Control.FromHandle(owner));
                pathwayFilename = frm.pathwayFile;
                return frm.SelectedProducts;
            }
        }

        /// <summary>
        /// Turns the picks that were not removed into products. A catalog already in the schedule
        /// gives that product; a new one is added to the schedule (when there is one) with the
        /// pick's brand, category and description.
        /// </summary>
        public List<Product> UpdateProducts()
        {
            var schedule = OverrideSchedule ?? Project.Project.Instance.ProductSchedule;
            var products = new List<Product>();
            foreach (var pick in Selections.Items.Where(x => !x.isRemoved))
            {
                Product product = schedule?.GetProductByCatalog(pick.Catalog, false);
                if (product == null)
                {
                    product = new Product(pick.ID, pick.Type, pick.Catalog);
                    product.Catalog = pick.Catalog;
                    product.Category = pick.Category;
                    product.Manufacturer = pick.Brand;
                    product.ShortDescription = pick.Description;
                    product.Modified = pick.Modified;
                    // The new control took its properties before it had a catalog: its wire rules,
                    // nLight flags, relay and panel traits come from the catalog's rules.
                    if (Project.Project.Instance.JsonRuleLookup != null)
                    {
                        product.ResetDeviceProperties();
                    }
                    if (schedule != null)
                    {
                        product = schedule.AddNewScheduleItem(product);
                        product.Label = ProductManager.ControlLabelFromCatalog(product.Manufacturer, product.Catalog, schedule.Items.ToList());
                    }
                }
                products.Add(product);
            }
            return products;
        }

        /// <summary>
        /// Adds the catalog of a search hit as a product and returns its toolbox entry, or null
        /// when nothing could be added.
        /// </summary>
        public ToolItem AddProductBySearch(ApplicationSettings settings, string projectProductsDir, string commonProductsDir, ToolManager tools, PPServicePre.searchItem item)
        {
            Tools = tools;
            this.projectProductsDir = projectProductsDir;
            Selections.Items.Clear();
            var type = string.Equals(item.ProductType, "Luminaire", StringComparison.OrdinalIgnoreCase) ? Product.ObjectType.Luminaire : Product.ObjectType.Control;
            Selections.Items.Add(new PickItem(item.ID, item.Catalog, item.ProductType, type, DateTime.Now, null, null, true));
            var product = UpdateProducts().FirstOrDefault();
            if (product == null)
            {
                return null;
            }
            if (RefreshProductFromPDM(product) && Project.Project.Instance.JsonRuleLookup != null)
            {
                // The catalog service names the brand, by which the rules are looked up.
                product.ResetDeviceProperties();
            }
            return new ToolItem(product.Catalog, product.ShortDescription, product.LongDescription, null, null) { ID = product.ID, Product = product, Created = DateTime.Now };
        }

        /// <summary>
        /// Catalog numbers the catalog service finds for the search text (controls only); empty
        /// when the service cannot be reached.
        /// </summary>
        public List<string> GetCatalogSearchResults(string search)
        {
            var results = new ServiceEndpointController().GetCatalogSearchItems(search);
            return results == null ? new List<string>() : results.Select(x => x.Catalog).ToList();
        }

        /// <summary>
        /// The "Series Image URL" attribute of a series, or null when it has none or the service
        /// cannot be reached.
        /// </summary>
        public string GetImageURLFromAttributes(string brandAcronym, string series)
        {
            try
            {
                using (var ws = ServiceHelper.CreateClient())
                {
                    var atts = Task.Run(() => ws.GetAttributes(brandAcronym, series, "", "", ServiceHelper.GetAppKey())).Result;
                    return atts?.FirstOrDefault(x => x?.Name == "Series Image URL" && x.Values != null && x.Values.Length > 0)?.Values[0];
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fills a product's brand, catalog and (when asked) description from the catalog service.
        /// Returns false when the service cannot be reached or does not list the catalog. The
        /// catalog service holds no symbol or spec-sheet files, so those flags fetch nothing.
        /// </summary>
        public bool RefreshProductFromPDM(Product product, IProgress<ProductProgress> progress = null, bool includeDescription = true, bool includeSymbols = true, bool includePDF = true, bool preserveBlockLabel = true, string productsDir = null, bool fromCache = false)
        {
            if (product == null || string.IsNullOrWhiteSpace(product.Catalog))
            {
                return false;
            }
            progress?.Report(new ProductProgress($"Requesting {product.Catalog}..."));
            try
            {
                using (var ws = ServiceHelper.CreateClient())
                {
                    // Asked off the caller's thread, as the client is opened: under Mono a request
                    // made on a window's thread can wait for that thread's message loop.
                    var hit = Task.Run(() => ws.GetCatalogs(product.Catalog, true, true)).Result?.FirstOrDefault(x => string.Equals(x.Catalog, product.Catalog, StringComparison.OrdinalIgnoreCase));
                    if (hit == null)
                    {
                        return false;
                    }
                    var ctl = Task.Run(() => ws.GetControl(hit.ID, true, ServiceHelper.GetAppKey())).Result;
                    if (ctl == null)
                    {
                        return false;
                    }
                    product.Catalog = ctl.Catalog;
                    product.Manufacturer = ctl.Brand;
                    if (includeDescription)
                    {
                        product.ShortDescription = ctl.Description;
                    }
                }
                progress?.Report(new ProductProgress($"Loaded {product.Catalog}"));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public Task<bool> RefreshProductsFromPDMAsync(Product product, IProgress<ProductProgress> progress = null, bool includeDescription = true, bool includeSymbols = true, bool includePDF = true, bool preserveBlockLabel = true, string productsDir = null, bool fromCache = false)
        {
            return Task.Run(() => RefreshProductFromPDM(product, progress, includeDescription, includeSymbols, includePDF, preserveBlockLabel, productsDir, fromCache));
        }

        /// <summary>
        /// Picks the spec sheet of each product from the files it already has, in the background.
        /// </summary>
        public Task RefreshPDFsTask(List<Product> products)
        {
            return Task.Run(() =>
            {
                foreach (var product in products)
                {
                    Project.Project.Instance.ProductSchedule?.TryToAutoSelectSpecSheet(product);
                }
            });
        }
    }
}
