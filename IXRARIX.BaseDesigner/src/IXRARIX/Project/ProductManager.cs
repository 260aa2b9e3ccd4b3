/*
 * Keeps the project's ordered product schedule and the IDManager that hands out product IDs, and
 * brings new, copied and loaded products into a consistent state. Added products are cloned under
 * a fresh ID and get a 2D model, a background-loaded riser, a copied or auto-chosen spec sheet and
 * derived properties. The schedule is then stored, and the ID manager is reseeded from the highest
 * ID so later IDs follow on. OnDeserialized and FixOlderFiles repair loaded data: GUIDs,
 * connectivity, symbols, file names and data paths. Symbol thumbnails are cached per product ID
 * until ClearThumbnail removes them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Concurrent;
using System.Threading;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.EntityManager;
using System.Collections;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Common;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Information;
using System.IO;
using System.Linq;
using System.Data;
using System.Threading.Tasks;
using IXRARIX.ProductLogicFactory;

namespace IXRARIX.Project
{
	public partial class ProductManager
    {
        /// <summary>
        /// Ordered list of products; list order is what GetProductPosition reports and what the
        /// insert position of AddNewScheduleItem refers to.
        /// </summary>
        private List<Product> schedule;

        /// <summary>
        /// Replaced with a new instance seeded from GetHighestID whenever products are added or
        /// loaded, so later GetNewID calls start from the current schedule.
        /// </summary>
        private IDManager IdentityManager;

        public PanelManager PanelMgr;

        /// <summary>
        /// Remembers the spec sheet last chosen per catalog. It stays null until project properties
        /// exist, and while null, AddNewScheduleItem skips the last-selection lookup.
        /// </summary>
        private LogPDFSelection pdfSelectionLog = null;

        private bool DetectLabelsInSymbols;

        /// <summary>
        /// Only the parameterless constructor creates this list, so it is null after construction
        /// from a product list; RemoveEmptyNotes tolerates that.
        /// </summary>
        public List<BOMNote> Notes = null;

        /// <summary>
        /// When false, AddNewScheduleItem does not add new products to the local product cache.
        /// </summary>
        public bool AddProductsToCache { get; set; } = true;

        public int Model2DLineWeight { get; set; } = 2;

        public ProductManager()
        {
            IdentityManager = new IDManager(GetHighestID());
            schedule = new List<Product>();
            PanelMgr = new PanelManager();
            // Properties may be null this early; SetProject creates the log later, once the
            // project is set up.
            if(Project.Instance.Properties != null)
            {
                pdfSelectionLog = new LogPDFSelection(Project.Instance.Properties.CommonProductsPath);
            }
            Notes = new List<BOMNote>();
        }

        public ProductManager(List<Product> products)
        {
            // The caller's list is stored by reference, not copied, so later changes through
            // either reference affect the same schedule.
            schedule = products;
            // Seeded after the schedule is assigned, so the new IDs follow the IDs already in the
            // given list.
            IdentityManager = new IDManager(GetHighestID());
            PanelMgr = new PanelManager();
            if(Project.Instance.Properties != null)
            {
                pdfSelectionLog = new LogPDFSelection(Project.Instance.Properties.CommonProductsPath);
            }
        }

        /// <summary>
        /// Inverted and passed to TryChangeSymbolStyle when a product is added, so true asks for
        /// symbols without text.
        /// </summary>
        public bool RemoveTextFromSymbols;

        /// <summary>
        /// Optional; when null, the background attribute step in AddNewScheduleItem does nothing.
        /// </summary>
        public PDMAttributesToSSO PdmAttributes = null;

        /// <summary>
        /// Returns a new array on each call, so changing the array leaves the schedule as it is,
        /// though the Product objects are shared.
        /// </summary>
        public Product[] Items { get { return schedule.ToArray(); } }

        /// <summary>
        /// False when the schedule is null as well as when it is empty.
        /// </summary>
        public bool HasItems
        {
            get
            {
                if (schedule != null && schedule.Count() > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public List<Product> serviceTypes;

        public DataTable timePerCatalogTable;

        private int numXpointFixtures;

        /// <summary>
        /// Keyed by product ID only; the concurrent dictionary allows thumbnails to be read and
        /// cleared from more than one thread.
        /// </summary>
        private ConcurrentDictionary<int, Image> Thumbnails24 = new ConcurrentDictionary<int, Image>();

        /// <summary>
        /// Returns a 24-pixel image of the product's 2D symbol, built once and then served from the
        /// cache. The cache key leaves out ignoreText, so whichever variant is built first is
        /// returned for later calls until ClearThumbnail removes it.
        /// </summary>
        public Image GetThumbnail(int id, bool ignoreText = false)
        {
            if (Thumbnails24.ContainsKey(id))
            {
                return Thumbnails24[id];
            }
            Product product = GetProduct(id);
            if (product != null && product.Model2D != null && product.Model2D.Symbol != null)
            {
                // Text entities are dropped so only the symbol geometry is drawn.
                if (ignoreText)
                {
                    List<Entity> list = new List<Entity>();
                    foreach (Entity item in product.Model2D.Symbol)
                    {
                        if (!(item is IXRARIX.BaseDesigner.Drawing.Text))
                        {
                            list.Add(item);
                        }
                    }
                    // The assignment both stores the image in the cache and returns it.
                    return Thumbnails24[id] = ToGDIimageHelper.CreateEntityImage(list.ToArray(), 24, Color.Transparent, 1);
                }
                return Thumbnails24[id] = ToGDIimageHelper.CreateEntityImage(product.Model2D.Symbol, 24, Color.Transparent, 1);
            }
            // Nothing is cached for a missing product or symbol, so a later call tries again.
            return null;
        }

        /// <summary>
        /// Normalizes every product after loading. Each product gets a unique GUID, rounded
        /// electrical values, repaired connectivity, short image file names, a guaranteed symbol
        /// and non-null sensor coverage data. Symbol lines are then cleaned and old panel schedules
        /// converted.
        /// </summary>
        private void OnDeserialized()
        {
            IdentityManager = new IDManager(GetHighestID());
            Product[] items = GetSchedule(null);
            HashSet<Guid> guidCache = new HashSet<Guid>();
            foreach (Product product in items)
            {
                // An empty GUID is replaced first, so the new value then goes through the
                // duplicate check like any other.
                if (product.Guid == Guid.Empty)
                {
                    product.Guid = Guid.NewGuid();
                }
                // The first product seen with a GUID keeps it; any later product with the same
                // GUID gets a fresh one.
                if (guidCache.Contains(product.Guid))
                {
                    product.Guid = Guid.NewGuid();
                }
                else
                {
                    guidCache.Add(product.Guid);
                }
                // Math.Round uses banker's rounding by default: 119.6 becomes 120 and 2.5 becomes
                // 2.
                product.Wattage = Math.Round(product.Wattage);
                product.Voltage = Math.Round(product.Voltage);
                if (product.Type == Product.ObjectType.Wire)
                {
                    ConnectivityProperties connectivityProperties = product.GetProperty<ConnectivityProperties>();
                    if (connectivityProperties == null)
                    {
                        // The wire type is looked up from the catalog text first and, failing
                        // that, from the label. A DCC2 result is not attached here.
                        if (!string.IsNullOrEmpty(product.Catalog))
                        {
                            WireConnectionRule.ConnectionWire? wireTypeFromString = Connection.GetWireTypeFromString(product.Catalog);
                            if (!wireTypeFromString.HasValue)
                            {
                                wireTypeFromString = Connection.GetWireTypeFromString(product.Label);
                            }
                            if (wireTypeFromString.HasValue && wireTypeFromString.Value != WireConnectionRule.ConnectionWire.DCC2)
                            {
                                product.Properties.Add(new ConnectivityProperties(wireTypeFromString.Value));
                            }
                        }
                    }
                    else if (connectivityProperties.WireConnectionRules != null && connectivityProperties.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.DCC2))
                    {
                        product.Catalog = "DC2DC Cable";
                        product.ShortDescription = "4-conductor 16 AWG cable";
                        product.Model2D = CreateWireSymbol(new LineStyle(2, LineStyle.openGLStyles.DASHED), Color.LimeGreen);
                        product.Properties.Clear();
                        product.Properties.Add(new ConnectivityProperties(WireConnectionRule.ConnectionWire.DCC2));
                    }
                }
                // Luminaires loaded without connectivity receive the default connectivity setup.
                if (product.Type == Product.ObjectType.Luminaire && product.GetProperty<ConnectivityProperties>() == null)
                {
                    product.SetConnectivityProperties(1, false, false);
                }
                ConnectivityProperties connectivityProperties2;
                if ((connectivityProperties2 = product.GetProperty<ConnectivityProperties>()) == null || connectivityProperties2.WireConnectionRules == null)
                {
                    // Only controls without wire rules are resolved, and only when the project's
                    // JSON rule lookup is available.
                    if (product.Type == Product.ObjectType.Control && Project.Instance.JsonRuleLookup != null)
                    {
                        Project.Instance.JsonRuleLookup.DetermineConnectivityProperties(product, false);
                    }
                }
                if (!string.IsNullOrEmpty(product.ImageFile))
                {
                    // Keeps only the text after the last backslash, e.g. "img\lamp.png" becomes
                    // "lamp.png"; a name without a backslash is unchanged.
                    product.ImageFile = product.ImageFile.Split('\\').LastOrDefault();
                }
                if (!string.IsNullOrEmpty(product.CustomLegendImageFile))
                {
                    product.CustomLegendImageFile = product.CustomLegendImageFile.Split('\\').LastOrDefault();
                }
                product.CleanupConnectivityProperties();
                // Guarantees a symbol so the sensor loop below and later drawing can read
                // Model2D.Symbol: wires get a solid red line and everything else gets a red "X"
                // placeholder.
                if (product.Model2D == null || product.Model2D.Symbol == null || !product.Model2D.Symbol.Any())
                {
                    if (product.Type == Product.ObjectType.Wire)
                    {
                        product.Model2D = CreateWireSymbol(new LineStyle(2, LineStyle.openGLStyles.SOLID), Color.Red);
                    }
                    else
                    {
                        product.Model2D = new BlockDefinition(-1, CreateDefaultSymbol("X", new Font("Arial", 0.66f), 2.0, 2.0, Color.Red));
                    }
                }
                foreach (SensorPoint sensorPoint in product.Model2D.Symbol.OfType<SensorPoint>())
                {
                    if (sensorPoint.CustomCoverageRing == null)
                    {
                        // Null coverage dictionaries and null entity arrays are replaced with
                        // empty ones, so code reading coverage never meets null here.
                        sensorPoint.CustomCoverageRing = new Dictionary<int, Entity[]>();
                    }
                    else
                    {
                        // Keys are copied to an array first so values can be replaced while
                        // iterating.
                        foreach (int ringKey in sensorPoint.CustomCoverageRing.Keys.ToArray())
                        {
                            if (sensorPoint.CustomCoverageRing[ringKey] == null)
                            {
                                sensorPoint.CustomCoverageRing[ringKey] = new Entity[0];
                            }
                        }
                    }
                    if (sensorPoint.CustomCoverageFOV == null)
                    {
                        sensorPoint.CustomCoverageFOV = new Dictionary<int, Entity[]>();
                        // A newly created FOV dictionary is empty, so there are no entries to
                        // check.
                        continue;
                    }
                    foreach (int fovKey in sensorPoint.CustomCoverageFOV.Keys.ToArray())
                    {
                        if (sensorPoint.CustomCoverageFOV[fovKey] == null)
                        {
                            sensorPoint.CustomCoverageFOV[fovKey] = new Entity[0];
                        }
                    }
                }
            }
            // Runs after the per-product loop, so the cleanup sees the symbols repaired above.
            CleanupSymbolLines();
            PanelMgr.ConvertOldSchedulesToNew();
        }

        /// <summary>
        /// Call after changing the schedule outside the add methods, so new IDs do not collide with
        /// existing ones.
        /// </summary>
        public void UpdateIDManagerSeed()
        {
            IdentityManager = new IDManager(GetHighestID());
        }

        /// <summary>
        /// Only non-wire products are touched. Closed polylines in the plan and riser symbols have
        /// repeated vertices removed, and any line thinner than 1 is raised to 1 with its dash
        /// style kept.
        /// </summary>
        private void CleanupSymbolLines()
        {
            foreach (Product product in schedule)
            {
                if (product.Type != Product.ObjectType.Wire)
                {
                    if (product.Model2D != null && product.Model2D.Symbol != null)
                    {
                        foreach (Entity entity in product.Model2D.Symbol)
                        {
                            Polyline polyline = entity as Polyline;
                            if (polyline != null && polyline.Closed)
                            {
                                polyline.CleanUpRepeatedVerticies();
                            }
                            ILineStylable stylable = entity as ILineStylable;
                            if (stylable != null && stylable.Style.Thickness < 1)
                            {
                                stylable.Style = new LineStyle(1, stylable.Style.Style);
                            }
                        }
                    }
                    // Products without a riser skip straight to the next product.
                    if (product.RiserModel == null || product.RiserModel.Symbol == null)
                    {
                        continue;
                    }
                    foreach (Entity riserEntity in product.RiserModel.Symbol)
                    {
                        Polyline riserPolyline = riserEntity as Polyline;
                        if (riserPolyline != null && riserPolyline.Closed)
                        {
                            riserPolyline.CleanUpRepeatedVerticies();
                        }
                        ILineStylable riserStylable = riserEntity as ILineStylable;
                        if (riserStylable != null && riserStylable.Style.Thickness < 1)
                        {
                            riserStylable.Style = new LineStyle(1, riserStylable.Style.Style);
                        }
                    }
                }
            }
        }

        public bool ForceSymbolUpdate = true;

        public void SetProject()
        {
            // Dereferences Project.Instance.Properties, so the project properties must exist
            // before this is called.
            pdfSelectionLog = new LogPDFSelection(Project.Instance.Properties.CommonProductsPath);
            FixOlderFiles();
        }

        /// <summary>
        /// Whitespace-only notes count as empty. Matches are gathered first and removed afterwards,
        /// because removing from a List while a foreach runs over it throws
        /// InvalidOperationException.
        /// </summary>
        public void RemoveEmptyNotes()
        {
            List<BOMNote> list = new List<BOMNote>();
            if (Notes != null)
            {
                foreach (BOMNote note in Notes)
                {
                    if (string.IsNullOrWhiteSpace(note.Text))
                    {
                        list.Add(note);
                    }
                }
                foreach (BOMNote item in list)
                {
                    Notes.Remove(item);
                }
            }
        }

        /// <summary>
        /// Linear search by ID; -1 means the product is not in the schedule.
        /// </summary>
        public int GetProductPosition(int id)
        {
            for (int i = 0; i < schedule.Count; i++)
            {
                if (schedule[i].ID == id)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Upgrades loaded products. Controls whose catalog starts with "npanel" in any case and
        /// that lack panel properties get panel properties and regenerated symbols. Their relay
        /// properties are removed, and existing connectivity is re-derived from the JSON rules.
        /// </summary>
        private void FixOlderFiles()
        {
            Product[] items = GetSchedule(null);
            foreach (Product product in items)
            {
                if (product.Type != Product.ObjectType.Luminaire && product.Type == Product.ObjectType.Control && product.Catalog.ToLower().StartsWith("npanel") && product.GetProperty<PanelProperties>() == null)
                {
                    product.DeterminePanelProperties();
                    RegenerateSymbols(product, false);
                    product.RemoveProperty<RelayProperties>();
                    if (product.GetProperty<ConnectivityProperties>() != null)
                    {
                        product.RemoveProperty<ConnectivityProperties>();
                        Project.Instance.JsonRuleLookup.DetermineConnectivityProperties(product, false);
                    }
                }
                // Products without a data path get a unique "custom\<guid>" folder, and their spec
                // sheet reference is cleared because it was stored relative to the missing path.
                if (string.IsNullOrEmpty(product.DataPath))
                {
                    product.DataPath = "custom\\" + Guid.NewGuid().ToString();
                    product.SpecSheetFile = "";
                }
            }
            if (PanelMgr == null)
            {
                PanelMgr = new PanelManager();
            }
            // Syncs the project's product files for the "*.pdf" pattern once the data paths above
            // are in place.
            SyncProductFilesToProject("*.pdf");
        }

        /// <summary>
        /// Drops the cached image so the next GetThumbnail call rebuilds it, e.g. after the symbol
        /// changes.
        /// </summary>
        public void ClearThumbnail(int id)
        {
            Image value;
            if (Thumbnails24.ContainsKey(id))
            {
                Thumbnails24.TryRemove(id, out value);
            }
        }

        /// <summary>
        /// Allocates the next ID from the ID manager and adds a copy of the product under it.
        /// </summary>
        public Product AddNewScheduleItem(Product product)
        {
            return AddNewScheduleItem(product, IdentityManager.GetNewID());
        }

        /// <summary>
        /// Returns null without changing the schedule when the ID is already taken. Otherwise it
        /// adds a configured clone at the given position and returns it. Service products are
        /// handed to AddNewService and not processed here.
        /// </summary>
        internal Product AddNewScheduleItem(Product product, int ID, int position = -1)
        {
            Product clone;
            if (GetProduct(ID) == null)
            {
                if (product.Type == Product.ObjectType.Service)
                {
                    return AddNewService(product);
                }
                clone = Product.CopyProduct(ID, product);
                if (!string.IsNullOrEmpty(clone.Model2DFile))
                {
                    // The CAD file is read from the project's products folder, not the common one.
                    Model2DFromCAD(Path.Combine(Project.Instance.Properties.ProjectProductsPath, clone.Model2DFile), clone);
                }
                if (!string.IsNullOrEmpty(clone.RiserModelFile))
                {
                    // The riser loads on a thread-pool thread, so RiserModel may still be null
                    // when this method returns.
                    LoadRiserInBackground(clone);
                }
                try
                {
                    // The spec sheet is copied from the common products folder into the project
                    // only if the source exists and the project copy does not. A copy failure is
                    // logged silently and the product is still added.
                    if (!string.IsNullOrEmpty(clone.DataPath) && !string.IsNullOrEmpty(clone.SpecSheetFile) && File.Exists(Path.Combine(Project.Instance.Properties.CommonProductsPath, Path.Combine(clone.DataPath, clone.SpecSheetFile))))
                    {
                        string destFileName = Path.Combine(Project.Instance.Properties.ProjectProductsPath, Path.Combine(clone.DataPath, clone.SpecSheetFile));
                        if (!File.Exists(destFileName))
                        {
                            FileIO.CopyFile(Path.Combine(Project.Instance.Properties.CommonProductsPath, Path.Combine(clone.DataPath, clone.SpecSheetFile)), destFileName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Project.Instance.UI.SilentlyLogError("Error coping spec sheet while adding product", ex);
                }
                // With no spec sheet yet, the linked document last chosen for the same catalog is
                // reused when both its URL and file name match.
                if (string.IsNullOrEmpty(clone.SpecSheetFile) && clone.LinkedSpecSheetFiles != null && pdfSelectionLog != null)
                {
                    ProductWebDocument lastSelection = pdfSelectionLog.GetLastSelection(clone.Catalog);
                    if (lastSelection != null)
                    {
                        ProductWebDocument[] linkedSpecSheetFiles = clone.LinkedSpecSheetFiles;
                        foreach (ProductWebDocument productWebDocument in linkedSpecSheetFiles)
                        {
                            if (productWebDocument.URL == lastSelection.URL && productWebDocument.Filename == lastSelection.Filename)
                            {
                                SetLinkedSpecSheet(clone, productWebDocument);
                            }
                        }
                    }
                }
                // Skips products that already have a spec sheet, so a selection made above is
                // kept.
                TryToAutoSelectSpecSheet(clone);
                clone.DetermineRelayProperties();
                clone.DetermineLuminaireProperties();
                clone.DeterminePanelProperties();
                clone.DetermineIsEmergency();
                clone.DetermineRadioRange();
                // PDM attributes are set on a task that is not awaited, so they may arrive after
                // the product is returned and already in the schedule.
                _ = Task.Run(delegate
                {
                    PdmAttributes?.SetProductAttributes(clone);
                });
                // Insertion needs 0 <= position < Count; -1 or any position at or past the end
                // appends, e.g. position 5 with 3 items appends.
                if (position > -1 && position < schedule.Count())
                {
                    schedule.Insert(position, clone);
                }
                else
                {
                    schedule.Add(clone);
                }
                // Reseeded after the clone is in the schedule, so its ID counts toward the next
                // one issued.
                IdentityManager = new IDManager(GetHighestID());
                TryChangeSymbolStyle(!RemoveTextFromSymbols, ref clone);
                // Catalogs starting with "dchub " in any case are turned into DC2DC hubs.
                if (clone.Catalog != null && clone.Catalog.ToLowerInvariant().StartsWith("dchub "))
                {
                    MakeDC2DCHub(clone);
                }
                // The flag is read from the source product, not the clone, so products just loaded
                // from favorites are not cached again.
                if (AddProductsToCache && !product.justLoadedFromFavorites)
                {
                    LocalCacheController localCacheController = new LocalCacheController(Project.Instance.Properties.CommonProductsPath);
                    localCacheController.AddToCache(clone);
                }
            }
            else
            {
                clone = null;
            }
            return clone;
        }

        /// <summary>
        /// Adds a duplicate of an existing product under a new ID with the next free label, then
        /// replaces its models and connectivity with deep copies of the source's. The copy
        /// therefore shares no geometry or rules with the source.
        /// </summary>
        public Product CopyProduct(Product type)
        {
            Product product = AddNewScheduleItem(type, IdentityManager.GetNewID());
            // The new product is excluded so its own label, still equal to the source's, does not
            // count as taken.
            product.Label = DetermineNewLabel(from x in GetSchedule(null)
                                              where x.ID != product.ID
                                              select x, product.Label);
            if (type.Model2D != null)
            {
                product.Model2D = (BlockDefinition)type.Model2D.DeepCopy();
            }
            if (type.RiserModel != null)
            {
                product.RiserModel = (BlockDefinition)type.RiserModel.DeepCopy();
            }
            // Any connectivity the clone got from the add step is removed before the source's copy
            // is attached, so only one connectivity property remains.
            product.RemoveProperty<ConnectivityProperties>();
            ConnectivityProperties property = type.GetProperty<ConnectivityProperties>();
            if (property != null)
            {
                product.Properties.Add(property.DeepCopy());
            }
            ModulusLuminaireProperties property2 = type.GetProperty<ModulusLuminaireProperties>();
            if (property2 != null)
            {
                product.Properties.Add(property2.DeepCopy());
            }
            // In symbol groups, text showing the old label is switched to the new label, and the
            // group manager is told about the copy.
            if (type.IsSymbolGroup)
            {
                if (product.Model2D != null && product.Model2D.Symbol != null)
                {
                    Entity[] symbol = product.Model2D.Symbol;
                    foreach (Entity entity in symbol)
                    {
                        if (entity is IXRARIX.BaseDesigner.Drawing.Text && ((IXRARIX.BaseDesigner.Drawing.Text)entity).Content == type.Label)
                        {
                            ((IXRARIX.BaseDesigner.Drawing.Text)entity).Content = product.Label;
                        }
                    }
                }
                Project.Instance.SymGroupManager.CopiedGroupProduct(type, product);
            }
            return product;
        }

        /// <summary>
        /// Builds a label not used by any product in prods. A trailing number is split off and
        /// counted up: "L12" yields "L13", or "L14" if "L13" is taken. "A007" yields "A8", since
        /// leading zeros are lost in parsing. An all-digit label such as "12" yields "13". A label
        /// without a trailing digit gets a number appended starting at 2, e.g. "EXIT" becomes
        /// "EXIT2". A null or whitespace start returns "COPY".
        /// </summary>
        public static string DetermineNewLabel(IEnumerable<Product> prods, string start)
        {
            if (string.IsNullOrWhiteSpace(start))
            {
                return "COPY";
            }
            int number = 1;
            string newLbl = "";
            if (char.IsDigit(start[start.Length - 1]))
            {
                string prefix = "";
                if (start.Length > 1)
                {
                    // Walks left from the second-to-last character until a non-digit, so index
                    // ends on the last character of the prefix, or -1 if the label is all digits.
                    int index = start.Length - 2;
                    while (index >= 0 && char.IsDigit(start[index]))
                    {
                        index--;
                    }
                    if (index >= 0)
                    {
                        prefix = start.Substring(0, index + 1);
                        // If parsing fails, e.g. a digit run too long for int, number becomes 0
                        // and the first candidate is prefix + "1".
                        int.TryParse(start.Substring(index + 1), out number);
                    }
                    else
                    {
                        int.TryParse(start, out number);
                    }
                }
                else
                {
                    int.TryParse(start[0].ToString(), out number);
                }
                // With no other products there is nothing to clash with, so the next number is
                // returned directly.
                if (prods == null || prods.Count() <= 0)
                {
                    return $"{prefix}{number + 1}";
                }
                do
                {
                    number++;
                    newLbl = $"{prefix}{number}";
                }
                while (prods.FirstOrDefault((Product x) => x.Label == newLbl) != null);
                return newLbl;
            }
            // number is still 1 here, so the first candidate below is start + "2", matching the
            // shortcut above.
            if (prods == null || prods.Count() <= 0)
            {
                return $"{start}{2}";
            }
            do
            {
                number++;
                newLbl = $"{start}{number}";
            }
            while (prods.FirstOrDefault((Product x) => x.Label == newLbl) != null);
            return newLbl;
        }

        /// <summary>
        /// Picks a linked spec sheet only when the product has none. Each file name is scored by
        /// how many of its words equal a catalog word, ignoring case. Catalog words are split on
        /// spaces; file-name words, taken without the extension, on spaces, underscores and
        /// hyphens. For catalog "ABC 24 W", "ABC_24.pdf" scores 2.
        /// </summary>
        public void TryToAutoSelectSpecSheet(Product prod)
        {
            if (prod != null && string.IsNullOrEmpty(prod.SpecSheetFile) && prod.LinkedSpecSheetFiles != null && prod.LinkedSpecSheetFiles.Count() > 0)
            {
                IOrderedEnumerable<string> source = from x in prod.LinkedSpecSheetFiles.Select((ProductWebDocument x) => x.Filename)
                                                    orderby x.Length
                                                    select x;
                Dictionary<string, int> dictionary = new Dictionary<string, int>();
                string[] catalogParts = prod.Catalog.Split(' ');
                foreach (string item in source)
                {
                    int score = 0;
                    string[] fileParts = Path.GetFileNameWithoutExtension(item).Split(new string[3]
                    {
                        " ",
                        "_",
                        "-"
                    }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string filePart in fileParts)
                    {
                        foreach (string catalogPart in catalogParts)
                        {
                            if (string.Equals(catalogPart, filePart, StringComparison.OrdinalIgnoreCase))
                            {
                                score++;
                            }
                        }
                    }
                    // Files with the same name share one dictionary entry, so a name is scored
                    // only once.
                    dictionary[item] = score;
                }
                int maxScore = dictionary.Values.Max();
                List<string> topScores = dictionary.Where((KeyValuePair<string, int> x) => x.Value == maxScore).Select((KeyValuePair<string, int> x) => x.Key).ToList();
                // A tie at the top score selects nothing, leaving the choice to the user.
                if (topScores.Count() == 1)
                {
                    SetLinkedSpecSheet(prod, prod.LinkedSpecSheetFiles.Where((ProductWebDocument x) => x.Filename == topScores[0]).FirstOrDefault());
                }
            }
        }

        /// <summary>
        /// Skips products whose riser is already loaded. The file-name check and the load run on a
        /// thread-pool thread, and the path is joined by plain concatenation, with no separator
        /// inserted.
        /// </summary>
        public void LoadRiserInBackground(Product product)
        {
            if (product.RiserModel == null)
            {
                ThreadPool.QueueUserWorkItem(delegate
                {
                    if (!string.IsNullOrEmpty(product.RiserModelFile))
                    {
                        ModelRiserFromCAD(Project.Instance.Properties.ProjectProductsPath + product.RiserModelFile, product);
                    }
                });
            }
        }

        /// <summary>
        /// Synchronous version of LoadRiserInBackground, for callers that need RiserModel set on
        /// return.
        /// </summary>
        public void LoadRiserInCurrentThread(Product product)
        {
            if (product.RiserModel == null && !string.IsNullOrEmpty(product.RiserModelFile))
            {
                ModelRiserFromCAD(Project.Instance.Properties.ProjectProductsPath + product.RiserModelFile, product);
            }
        }

        /// <summary>
        /// Creates a product-group control with a label generated from the "GRP" prefix and appends
        /// it directly. Unlike AddNewScheduleItem, it does no cloning, caching or ID reseeding.
        /// </summary>
        public Product AddNewProductGroupProduct(string catalog, Color color)
        {
            Product product = new Product(IdentityManager.GetNewID(), Product.ObjectType.Control)
            {
                Manufacturer = "",
                Catalog = catalog,
                ShortDescription = "",
                Label = ControlLabelFromCatalog("", "GRP", appendnumber: true, ""),
                Category = "Group",
                IsProductGroup = true,
                Model2D = new BlockDefinition(-1, CreateDefaultProdGroupSymbol(color))
            };
            product.DataPath = "custom\\" + Guid.NewGuid().ToString() + "\\";
            product.SpecSheetFile = "";
            schedule.Add(product);
            return product;
        }

        public Product AddNewSymbolGroupProduct(string label)
        {
            Product product = new Product(IdentityManager.GetNewID(), Product.ObjectType.Control)
            {
                Manufacturer = "",
                Catalog = "",
                ShortDescription = "",
                Label = label,
                Category = "Group",
                IsSymbolGroup = true,
                Model2D = new BlockDefinition(-1, CreateDefaultSymbol(null, new Font("Arial", 0.66f), 2.5, 2.0, Color.Black))
            };
            // Keeps the Text entities of the default symbol as the product's model text; these are
            // the same objects as in the symbol, not copies.
            product.Model2DText = product.Model2D.Symbol.Where((Entity x) => x is IXRARIX.BaseDesigner.Drawing.Text).ToArray();
            product.UseWipeoutPlan = true;
            product.DataPath = "custom\\" + Guid.NewGuid().ToString() + "\\";
            product.SpecSheetFile = "";
            schedule.Add(product);
            return product;
        }

        /// <summary>
        /// Appends a red placeholder under the caller's ID so the rest of the project can keep
        /// referring to that ID. The ID is not checked against existing products.
        /// </summary>
        public Product AddCorruptedProduct(int id)
        {
            Product product = new Product(id, Product.ObjectType.Control, "X")
            {
                Manufacturer = "Not Specified",
                Catalog = "Corrupted Product",
                ShortDescription = "Failed to save/load this product properly, need to manually replace this product.",
                Model2D = new BlockDefinition(-1, CreateDefaultSymbol(null)),
                UserCreated = true,
                UseWipeoutPlan = true,
                DataPath = "custom\\" + Guid.NewGuid().ToString() + "\\",
                SpecSheetFile = ""
            };
            Entity[] symbol = product.Model2D.Symbol;
            foreach (Entity entity in symbol)
            {
                entity.Color = Color.Red;
            }
            // Gives the placeholder the default connectivity setup, as loading does for
            // luminaires.
            product.SetConnectivityProperties(1, false, false);
            schedule.Add(product);
            return product;
        }
    }
}
