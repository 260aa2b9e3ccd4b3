/*
 * Reads an assembly listing text file and turns each listed catalog number into a Product from the
 * project's product schedule. Products missing from the schedule are created and refreshed from
 * PDM when online. ReadFile drives the work: it finds the assembly catalog line, starts lookups
 * for the lines after "Total Items" up to "Application Data", and awaits them all. Faceplate
 * assemblies are split into a faceplate and station inserts. Enclosure assemblies are then read
 * section by section into per-section lists. Products that PDM could not fetch are offered in a
 * conflict dialog, refreshed by RefreshProducts, and possibly swapped for existing schedule
 * entries through ReplaceProductReference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.ControlsDesigner.Schedule;
using IXRARIX.Project;
using IXRARIX.ProductSelection;
using iProductSelectionController = IXRARIX.ProductSelection.SelectionController;

namespace IXRARIX.ControlsDesigner.DesignerClasses {
    /// <summary>
    /// Holds the state of one ReadFile pass, so a new instance is expected for each file; the lists
    /// are filled in place and never cleared.
    /// </summary>
    public class PathwayController {

        /// <summary>
        /// Used as the owner window of the conflict dialog shown at the end of ReadFile.
        /// </summary>
        private BaseDesigner.BaseDesigner aForm;
        private List<string> productLinesThatEndWithXX = new List<string>() { "PWPP" };
        /// <summary>
        /// The flat product list gathered from the item section, kept in file order;
        /// ReplaceProductReference also updates it.
        /// </summary>
        private List<Product> AllItems;
        /// <summary>
        /// The section lists below are filled only for enclosure assemblies, from the lines under
        /// their matching headers.
        /// </summary>
        public List<Product> Enclosure { get; private set; } = new List<Product>();
        public List<Product> PowerSupplies { get; private set; } = new List<Product>();
        public List<Product> Rail1Prods { get; private set; } = new List<Product>();
        public List<Product> Rail2Prods { get; private set; } = new List<Product>();
        public List<Product> Rail3Prods { get; private set; } = new List<Product>();
        public List<Product> DoorTopProds { get; private set; } = new List<Product>();
        public List<Product> DoorBottomProds { get; private set; } = new List<Product>();
        public List<Product> StationInserts { get; private set; } = new List<Product>();
        /// <summary>
        /// Collects new products whose PDM refresh failed in GetProduct; ReadFile later shows them
        /// to the user as conflicts.
        /// </summary>
        private List<Product> notFoundOnServer = new List<Product>();

        public PathwayController(string filename, BaseDesigner.BaseDesigner form) {
            Filename = filename;
            aForm = form;
        }

        public string Filename { get; set; }
        public string AssemblyCatalog { get; private set; }
        public Product Faceplate { get; private set; }
        public string FaceplateColor { get; private set; }

        /// <summary>
        /// This method reads through the file and segments it by section.
        /// Then, it has to determine which products to add.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ReadFile() {
            // Any exception, such as a missing file or an unexpected line, makes ReadFile return
            // false instead of propagating.
            try {
                if (!string.IsNullOrEmpty(Filename)) {
                    // This tasks here are for product lookup
                    List<Task<Product>> tasks = new List<Task<Product>>();
                    // Read the file
                    using (System.IO.StreamReader stream = new System.IO.StreamReader(Filename)) {
                        List<Product> currentList = null;
                        string line;
                        int total = 0;
                        // Get catalog first
                        while (string.IsNullOrEmpty(AssemblyCatalog) && (line = stream.ReadLine()) != null) {
                            if (line.StartsWith("Assembly Catalog"))
                                AssemblyCatalog = line.Substring(17).Trim();
                        }
                        // Read rest of file
                        while ((line = stream.ReadLine()) != null) {
                            // "Total Items" plus one separator is 12 characters, e.g. "Total
                            // Items: 4" gives 4. A count that will not parse aborts the whole
                            // read.
                            if (line.StartsWith("Total Items")) {
                                // Get total number of product lines
                                if (!int.TryParse(line.Substring(12).Trim(), out total))
                                    return false;
                                // A non-null currentList only marks that item lines follow; the
                                // products themselves come from the queued tasks.
                                currentList = new List<Product>();
                            } else if (line.Contains("Application Data")) {
                                // Stop reading, move on to next step
                                currentList = null;
                                // Breaking here leaves the reader positioned after the Application
                                // Data line, where the enclosure sections are read.
                                break;
                            } else if (currentList != null) {
                                // Start adding tasks to look up products
                                tasks.Add(GetProduct(line));
                            }
                        }

                        // Get the faceplate
                        await Task.WhenAll(tasks); // Wait for tasks to complete
                        // currentList is null only after the Application Data break; only then are
                        // the finished lookups collected.
                        if (currentList == null) {
                            currentList = new List<Product>();
                            // Results keep file order because tasks were queued in line order.
                            // Blank lines are skipped, since GetProduct returns null for
                            // them.
                            foreach (Task<Product> probTask in tasks)
                                if (probTask.Result != null)
                                    currentList.Add(probTask.Result);
                        }
                        // Based on the catalog, split it up into the faceplate and station inserts
                        if (currentList != null && currentList.Count > 0 && currentList.First().Catalog.StartsWith("PWFP")) {
                            Faceplate = currentList.First();
                            for (int i = 1; i < currentList.Count; i++)
                                StationInserts.Add(currentList[i]);
                        }
                        AllItems = currentList;

                        // Read the enclosure for more products
                        if (IsEnclosure()) {
                            // Run more operations
                            while ((line = stream.ReadLine()) != null) {
                                // Headers switch the target list, and a "---" or Application Data
                                // line ends the current section. Lines outside a section are
                                // ignored until the next header. These lookups are awaited one at
                                // a time, so products keep line order.
                                if (!string.IsNullOrEmpty(line)) {
                                    if (line.StartsWith("Enclosure"))
                                        currentList = Enclosure;
                                    else if (line.StartsWith("Power Supplies"))
                                        currentList = PowerSupplies;
                                    else if (line.StartsWith("Rail 1"))
                                        currentList = Rail1Prods;
                                    else if (line.StartsWith("Rail 2"))
                                        currentList = Rail2Prods;
                                    else if (line.StartsWith("Rail 3"))
                                        currentList = Rail3Prods;
                                    else if (line.StartsWith("Door Top"))
                                        currentList = DoorTopProds;
                                    else if (line.StartsWith("Door Bottom"))
                                        currentList = DoorBottomProds;
                                    else if (line.Contains("---") || line.Contains("Application Data"))
                                        currentList = null;
                                    else if (currentList != null) {
                                        // Get all the products of this row and add them to their respective lists
                                        Product prod = await GetProduct(line);
                                        currentList.Add(prod);
                                    }
                                }
                            }
                        }
                    }
                }

                // The dialog appears only when PDM lookups failed. Products are refreshed only if
                // the user confirms with OK and chooses at least one.
                if (notFoundOnServer != null && notFoundOnServer.Count > 0) {
                    using (frmRefreshConflict conflicts = new frmRefreshConflict()) {
                        conflicts.Unmatched = notFoundOnServer;
                        if (conflicts.ShowDialog(aForm) == DialogResult.OK) {
                            List<Product> toRefresh = conflicts.ToRefresh;
                            if (toRefresh.Count > 0)
                                await RefreshProducts(toRefresh);
                        }
                    }
                }

                // Succeeds only when at least one product was collected for the assembly's kind.
                return GetAllItems().Count() > 0;
            } catch (Exception) { return false; }
        }

        /// <summary>
        /// Retries the products the user picked in the conflict dialog. If the catalog already
        /// exists in the schedule, the new entry is removed and the existing product takes its
        /// place in every list. Otherwise the same PDM refresh and setup as in GetProduct runs
        /// again.
        /// </summary>
        private async Task RefreshProducts(List<Product> toUpdate) {
            iProductSelectionController aController = new iProductSelectionController();
            aController.projectProductsDir = Project.Project.Instance.Properties.ProjectProductsPath;
            foreach (Product prod in toUpdate) {
                if (Project.Project.Instance.ProductSchedule.CheckForDuplicate(prod.Catalog)) {
                    // Remove product from schedule
                    Project.Project.Instance.ProductSchedule.RemoveItem(prod.ID, false, true, true);
                    // Get existing product and replace references.
                    Product existingDup = Project.Project.Instance.ProductSchedule.GetProductByCatalog(prod.Catalog);
                    ReplaceProductReference(prod, existingDup);
                } else if (await aController.RefreshProductsFromPDMAsync(prod, null, true, true, true, true, aController.projectProductsDir, false)) {
                    Project.Project.Instance.ProductSchedule.PdmAttributes?.SetProductAttributes(prod);
                    prod.ResetDeviceProperties();
                    Project.Project.Instance.ProductSchedule.RegenerateSymbols(prod, false);
                    prod.Label = ProductManager.ControlLabelFromCatalog(prod.Manufacturer, prod.Catalog, Project.Project.Instance.ProductSchedule.Items.ToList());
                    Project.Project.Instance.ProductSchedule.TryToAutoSelectSpecSheet(prod);
                }
            }
        }

        /// <summary>
        /// Swaps a removed schedule product for the existing one with the same catalog, in the
        /// faceplate and in every product list.
        /// </summary>
        private void ReplaceProductReference(Product removed, Product existing) {
            // Faceplate
            if (Faceplate != null && Faceplate == removed) {
                Faceplate = existing;
            }

            // Replace in the rest
            AllItems = ListUpdateHelper(AllItems, removed, existing);
            Enclosure = ListUpdateHelper(Enclosure, removed, existing);
            PowerSupplies = ListUpdateHelper(PowerSupplies, removed, existing);
            Rail1Prods = ListUpdateHelper(Rail1Prods, removed, existing);
            Rail2Prods = ListUpdateHelper(Rail2Prods, removed, existing);
            Rail3Prods = ListUpdateHelper(Rail3Prods, removed, existing);
            DoorBottomProds = ListUpdateHelper(DoorBottomProds, removed, existing);
            DoorTopProds = ListUpdateHelper(DoorTopProds, removed, existing);
            StationInserts = ListUpdateHelper(StationInserts, removed, existing);
        }
        /// <summary>
        /// The replacement is appended rather than put in the old position, so order can change.
        /// For example, [A, B, C] with A replaced by D becomes [B, C, D]. Only the first occurrence
        /// of the removed product is dropped.
        /// </summary>
        private List<Product> ListUpdateHelper(List<Product> aList, Product removed, Product existing) {
            if (aList != null && aList.Contains(removed)) {
                aList.Remove(removed);
                aList.Add(existing);
            }
            return aList;
        }

        /// <summary>
        /// Resolves one listing line to a product, and returns null for blank or whitespace lines.
        /// Text after a run of four spaces is treated as a description and cut off, e.g. "PWFP2BL
        /// Faceplate" becomes "PWFP2BL". As a side effect, FaceplateColor is set from a BL, WH or
        /// SS suffix. This happens only for PWFP catalogs, and the last such line read wins.
        /// </summary>
        private async Task<Product> GetProduct(string catalog) {
            if (string.IsNullOrWhiteSpace(catalog))
                return null;

            // REMOVE THE DESCRIPTION ON THE END
            if (catalog.Contains("    "))
                catalog = catalog.Split(new string[] { "    " }, StringSplitOptions.RemoveEmptyEntries).First().Trim();

            // STORE COLOR IF NEEDED
            if (catalog.EndsWith("BL") || catalog.EndsWith("WH") || catalog.EndsWith("SS")) {
                if (catalog.StartsWith("PWFP")) {
                    if (catalog.EndsWith("BL"))
                        FaceplateColor = "Black";
                    else if (catalog.EndsWith("WH"))
                        FaceplateColor = "White";
                    else if (catalog.EndsWith("SS"))
                        FaceplateColor = "Stainless Steel";
                }
            }

            // Matching schedule products are reused as they are, with no PDM refresh.
            Product prod = Project.Project.Instance.ProductSchedule.GetProductByCatalog(catalog);
            if (prod == null) {
                // A new custom control is added to the schedule for an unknown catalog and always
                // returned. In offline mode it gets no refresh and is not tracked as not found.
                Product newProd = Project.Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                newProd.Catalog = catalog;
                // Check online
                if (newProd != null && !Project.Project.Instance.settings.OfflineMode) {
                    iProductSelectionController aController = new iProductSelectionController();
                    aController.projectProductsDir = Project.Project.Instance.Properties.ProjectProductsPath;
                    // On a successful refresh, the product gets its PDM attributes, reset device
                    // properties, regenerated symbols, a label derived from its catalog and the
                    // current schedule items, and an automatic spec sheet if one can be picked.
                    if (await aController.RefreshProductsFromPDMAsync(newProd, null, true, true, true, true, aController.projectProductsDir, false)) {
                        Project.Project.Instance.ProductSchedule.PdmAttributes?.SetProductAttributes(newProd);
                        newProd.ResetDeviceProperties();
                        Project.Project.Instance.ProductSchedule.RegenerateSymbols(newProd, false);
                        newProd.Label = ProductManager.ControlLabelFromCatalog(newProd.Manufacturer, newProd.Catalog, Project.Project.Instance.ProductSchedule.Items.ToList());
                        Project.Project.Instance.ProductSchedule.TryToAutoSelectSpecSheet(newProd);
                    } else {
                        // Keep track of this.
                        notFoundOnServer.Add(newProd);
                    }
                }
                return newProd;
            } else {
                return prod;
            }
        }

        /// <summary>
        /// Combines the results according to the assembly type. Enclosures list the sections in the
        /// fixed order enclosure, power supplies, rails 1 to 3, door top, door bottom. Other
        /// assemblies put the faceplate first, followed by the station inserts.
        /// </summary>
        public List<Product> GetAllItems() {
            List<Product> list = new List<Product>();
            if (IsEnclosure()) {
                if (Enclosure != null) {
                    list.AddRange(Enclosure);
                    list.AddRange(PowerSupplies);
                    list.AddRange(Rail1Prods);
                    list.AddRange(Rail2Prods);
                    list.AddRange(Rail3Prods);
                    list.AddRange(DoorTopProds);
                    list.AddRange(DoorBottomProds);
                } else if (list != null) {
                    list.AddRange(AllItems);
                }
            } else {
                if (Faceplate != null)
                    list.Add(Faceplate);
                list.AddRange(StationInserts);
            }
            return list;
        }
        /// <summary>
        /// Recognises enclosure assemblies by a PWSA or PWENC catalog prefix. It reads
        /// AssemblyCatalog directly, so the catalog line must already have been parsed.
        /// </summary>
        private bool IsEnclosure() {
            return AssemblyCatalog.StartsWith("PWSA") || AssemblyCatalog.StartsWith("PWENC");
        }
    }
}
