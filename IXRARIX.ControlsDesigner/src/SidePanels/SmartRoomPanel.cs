/*
 * Runs a multi-step room wizard: the steps table maps each step to a title, a description and a
 * page control, and ChangeStep swaps that page into row 1 of tblSub and hands it this panel
 * through ISmartRoomSub. After every designer command, CommandEndedUpdate checks the room again,
 * recounts its control zones and product flags, and recomputes which optional steps are needed;
 * HasRequirement and MeetsRequirement answer the pages' requirement questions from those flags and
 * the room's configuration values. LoadProductGrid fills a page's product list from the JSON
 * rules, filtered by panel, solution and requirements. Thumbnails it cannot find locally are
 * fetched by ProdImageDownloadHandler on a worker thread, which sets the rows' images on the
 * window thread and stores PNG copies on disk; a step change or close stops it through its abort
 * flag. GetProduct resolves a catalog number in this order: the project schedule, the local cache,
 * the PDM, then favorites.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using static IXRARIX.BaseDesigner.Information.ReadJsonRules;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Common;
using IXRARIX.Common.WindowsControls;
using IXRARIX.OpenGLDesigner;
using IXRARIX.Project;
using IXRARIX.ProductSelection;
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Net;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Imaging;
using static IXRARIX.BaseDesigner.AppUIController;

namespace IXRARIX.ControlsDesigner.SidePanels
{
    public class SmartRoomPanel : BaseSmartRoomPanel
    {
        /// <summary>
        /// Set by ChangeStep from the step's name and read by UpdateStepNumLabel to build the title
        /// text.
        /// </summary>
        private string currentStepName = "";
        /// <summary>
        /// Describes one wizard step and cannot be changed once built; a null name or description
        /// becomes "", so comparing, hashing and ToString never see null.
        /// </summary>
        public struct smartRoomStep
        {
            private readonly string _name;
            private readonly string _description;
            private readonly Type _controlType;

            public smartRoomStep(string Name, string Description, Type ControlType)
            {
                _name = Name ?? "";
                _description = Description ?? "";
                _controlType = ControlType;
            }
            public string name { get { return _name; } }
            public string description { get { return _description; } }
            public Type controlType { get { return _controlType; } }

            /// <summary>
            /// Equality by value: a boxed smartRoomStep is compared field by field through ==, and
            /// any other object, including null, gives false.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj is smartRoomStep)
                {
                    smartRoomStep step = (smartRoomStep)obj;
                    return this == step;
                }
                return false;
            }
            /// <summary>
            /// Built from the same three fields that == compares, so two equal steps always give
            /// the same hash.
            /// </summary>
            public override int GetHashCode()
            {
                return new Tuple<string, string, Type>(name, description, controlType).GetHashCode();
            }
            /// <summary>
            /// Names and descriptions are compared as ordinal string values; the control types must
            /// be the same Type object.
            /// </summary>
            public static bool operator ==(smartRoomStep x, smartRoomStep y)
            {
                return x.name == y.name
                    && x.description == y.description
                    && x.controlType == y.controlType;
            }
            public static bool operator !=(smartRoomStep x, smartRoomStep y)
            {
                return !(x == y);
            }
            /// <summary>
            /// A step formats as its title.
            /// </summary>
            public override string ToString()
            {
                return this.name;
            }
        }

        #region variables

        /// <summary>
        /// Filled once by InitializeSteps in the constructor; ChangeStep reads it with the indexer,
        /// so a step that is missing here throws KeyNotFoundException before any UI changes.
        /// </summary>
        public Dictionary<subStep, smartRoomStep> steps;
        /// <summary>
        /// The page now in tblSub cell (0,1), or null once CleanupAndClose has run or when a step
        /// has no control type; the button handlers and CommandEndedUpdate pass work to it
        /// according to its runtime type.
        /// </summary>
        public Control currentSubControl;
        /// <summary>
        /// Created fresh by each Start and released through DeleteManager in CleanupAndClose.
        /// </summary>
        public SOO2DataManager configMngr;

        /// <summary>
        /// Fetches missing product thumbnails once, on a worker thread. LoadProductGrid gives it a
        /// map from lowercase catalog to the grid rows that need that image and runs Begin through
        /// Task.Run. The window thread can stop it only by setting abort, and Begin checks that
        /// flag after the URL lookups and before each row update.
        /// </summary>
        public class ProdImageDownloadHandler
        { 
            /// <summary>
            /// Written by the window thread and read by the worker; Begin only sees it at its
            /// checkpoints, so a download already under way runs to the end.
            /// </summary>
            public bool abort = false;
            public System.Collections.Concurrent.ConcurrentDictionary<string, List<GridRow>> imgsToDownload;
            public SmartRoomPanel owner;
            public ProdImageDownloadHandler(SmartRoomPanel Owner, System.Collections.Concurrent.ConcurrentDictionary<string, List<GridRow>> ImgsToDownload)
            {
                owner = Owner;
                imgsToDownload = ImgsToDownload;
            }

            /// <summary>
            /// Works in two phases. First it finds one image URL per series, in parallel. Then it
            /// downloads each series once, shares that image among every catalog of the series,
            /// posts a rounded copy to each live row and writes a PNG per catalog. At the end it
            /// disposes the downloaded thumbnails and lets go of its references through Deref.
            /// </summary>
            public void Begin() 
            {
                try
                {
                    // With an empty map, or after Deref has cleared owner and the map, nothing
                    // runs and Deref is not called again.
                    if (imgsToDownload != null && imgsToDownload.Count > 0 && owner != null)
                    {
                        SelectionController sc = new SelectionController();

                        var updateLog = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
                        // One entry per series, so catalogs that share a series need only one
                        // lookup and one download. Example: "abc 12" and "abc 34" both give series
                        // "abc".
                        Dictionary<string, string> uniqueSeries = new Dictionary<string, string>();
                        foreach (var kvp in imgsToDownload)
                            uniqueSeries[GetSeries(kvp.Key)] = kvp.Key;

                        // Several threads write updateLog at once, hence the concurrent
                        // dictionary; a series whose lookup returns null gets no entry.
                        Parallel.ForEach(uniqueSeries.Keys, cat =>
                        {
                            string url = sc.GetImageURLFromAttributes("NL", cat);
                            if (url != null)
                                updateLog[cat] = url;
                        });

                        // First abort checkpoint: the step changed while the URLs were being
                        // looked up, so nothing is downloaded.
                        if (abort)
                        {
                            Deref();
                            return;
                        }

                        #region Download images

                        // download product thumbnails 
                        string basePath = Project.Project.Instance.Properties.CommonApplicationPath + "Products\\SmartRoomProdImgs\\";

                        Dictionary<string, Image> loadedImages = new Dictionary<string, Image>();


                        using (WebClient wc = new WebClient())
                        {
                            foreach (var kvp in imgsToDownload)
                            {
                                string series = GetSeries(kvp.Key);
                                // Every series was added to uniqueSeries from these same keys
                                // above, so each catalog passes this test.
                                if (uniqueSeries.ContainsKey(series))
                                {
                                    try
                                    {
                                        Image img = null;
                                        // The cache is keyed by series, so later catalogs of a
                                        // series reuse the first download; a failed download is
                                        // cached as null, and the series is not tried again.
                                        if (loadedImages.ContainsKey(series))
                                            img = loadedImages[series];
                                        else
                                        {
                                            // When the lookup for this series gave null, updateLog
                                            // has no key and the indexer throws; the outer catch
                                            // swallows that and the loop moves to the next
                                            // catalog.
                                            img = LoadProductImages(wc, updateLog[series], 64);
                                            loadedImages[series] = img;
                                        }

                                        if (img != null)
                                        {
                                            // update cell image
                                            string catKey = kvp.Key.ToLowerInvariant();
                                            if (imgsToDownload.ContainsKey(catKey))
                                            {
                                                foreach (GridRow gr in imgsToDownload[catKey])
                                                {
                                                    // Rows deleted from the grid since the queue was
                                                    // built, and rows without cells, are skipped.
                                                    if (gr != null && !gr.IsDeleted && gr.Cells.Count >= 1)
                                                    {
                                                        if (abort)
                                                        {
                                                            Deref();
                                                            return; // quit
                                                        }
                                                        // The rows belong to the window thread, so the image is set there.
                                                        Image rounded = ImageHelper.RoundImageCorners(img, 15);
                                                        owner.BeginInvoke((Action)(() => ((GridCell)gr.Cells[0]).CellStyles.Default.Image = rounded));
                                                    }
                                                }
                                            }

                                            // save image file to the file system
                                            try
                                            {
                                                // Trim removes invalid characters only at the ends
                                                // of the catalog; one inside the name makes Save
                                                // throw, and the catch below ignores that. A catalog
                                                // made only of invalid characters writes no file.
                                                string cleanFilename = catKey.Trim(Path.GetInvalidFileNameChars()).Trim(Path.GetInvalidPathChars());
                                                if (cleanFilename.Length > 0)
                                                {
                                                    // The cache folder is created the first time a file
                                                    // is saved.
                                                    if (!Directory.Exists(basePath))
                                                        Directory.CreateDirectory(basePath);
                                                    // LoadProductGrid looks for exactly this name,
                                                    // basePath plus the trimmed lowercase catalog plus
                                                    // ".png", so a thumbnail downloaded once is read
                                                    // from disk on later loads.
                                                    String file = basePath + cleanFilename + ".png";
                                                    img.Save(file, ImageFormat.Png);
                                                }
                                            }
                                            catch { } // ignore errors writing to image
                                        
                                        }
                                    }
                                    catch
                                    { } // ignore errors loading/writing image
                                }
                            }
                        }

                        // Only the per-series thumbnails are disposed here; the rows hold the
                        // images that RoundImageCorners returned.
                        foreach (Image img in loadedImages.Values)
                            img?.Dispose();
                        Deref();
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            /// <summary>
            /// Opens the URL, decodes the image and returns a thumbnail of the given size. The
            /// thumbnail is made inside the using block because an image from Image.FromStream
            /// needs its stream open. Any failure, such as a null URL, a network error or bad image
            /// data, returns null.
            /// </summary>
            private Image LoadProductImages(WebClient wc, string url, int size)
            {
                try
                {
                    using (var stream = wc.OpenRead(url))
                    {
                        var scheduleItem = Image.FromStream(stream);
                        return ImageHelper.CreateThumbNail(scheduleItem, size, true);
                    }
                } 
                catch
                {
                    return null;
                }
               
            }

            /// <summary>
            /// Series is the text before the first space: "abc 12" gives "abc", a catalog with no
            /// space is its own series, and a leading space gives "".
            /// </summary>
            private string GetSeries(string catalog)
            {
                return catalog.Split(' ').First();
            }

            /// <summary>
            /// Drops the links to the panel and the rows once the work ends or is aborted; after
            /// this, Begin's opening check fails for this handler.
            /// </summary>
            public void Deref()
            {
                owner = null;
                imgsToDownload = null;
            }
        }

        /// <summary>
        /// The only handler the panel tracks; LoadProductGrid replaces it, and ChangeStep and
        /// CleanupAndClose set its abort flag and let it go.
        /// </summary>
        public ProdImageDownloadHandler currentImgDownloader;
        #endregion

        #region constructor and properties
        /// <summary>
        /// Steps are built here so that ChangeStep can run as soon as Start is called.
        /// </summary>
        public SmartRoomPanel(LayoutDesigner Designer)
        {
            designer = Designer;
            InitializeSteps();
        }
        /// <summary>
        /// Null when designer is not a LayoutDesigner; ChangeStep and the sensor pattern methods
        /// use it without a check, so they need one.
        /// </summary>
        public LayoutDesigner layoutDesigner
        {
            get
            {
                return designer as LayoutDesigner;
            }
        }
        #endregion

        #region main controls
        /// <summary>
        /// Used both by the Cancel button and by CommandEndedUpdate when the room being designed no
        /// longer exists.
        /// </summary>
        public override void Cancel()
        {
            CleanupAndClose();
        }
        /// <summary>
        /// The order matters: theme the panel, turn events on, size the table, create a fresh
        /// configuration manager, then open the first step, which creates the first page.
        /// </summary>
        public override void Start()
        {
            ApplySettings(Project.Project.Instance.settings);

            EnableEvents = true;
            this.tblSub_Resize(null, null); // force resize of current control so it sizes correctly

            configMngr = new SOO2DataManager();

            ChangeStep(subStep.defineRoom);
        }
        /// <summary>
        /// Next and Back only pass the click on to the page; the page decides whether to call
        /// ChangeStep, and a page without ISmartRoomSub ignores the click.
        /// </summary>
        protected override void btnNext_Click(object sender, EventArgs e)
        {
            if (currentSubControl != null)
                if (currentSubControl is ISmartRoomSub)
                    ((ISmartRoomSub)currentSubControl).NextClicked();
        }
        protected override void btnBack_Click(object sender, EventArgs e)
        {
            if (currentSubControl != null)
                if (currentSubControl is ISmartRoomSub)
                    ((ISmartRoomSub)currentSubControl).BackClicked();
        }
        protected override void btnCancel_Click(object sender, EventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// A new room is accepted only while the boundaries page is showing and the room is not
        /// null; storing it lets that page enable its buttons.
        /// </summary>
        public override void CreatedRoom(Room room)
        {
            SmartRoomSubBoundaries sb = currentSubControl as SmartRoomSubBoundaries;

            if (sb != null && room != null)
            {
                this.room = room;
                sb.UpdateButtonStatus(true);
            }
        }

        /// <summary>
        /// Accepted only when the boundaries page's shared previousBtn is exist; unlike
        /// CreatedRoom, a null room is stored as well.
        /// </summary>
        public override void SelectedRoom(Room room)
        {
            SmartRoomSubBoundaries sb = currentSubControl as SmartRoomSubBoundaries;

            if (sb != null && SmartRoomSubBoundaries.previousBtn == SmartRoomSubBoundaries.ButtonValue.exist)
            {
                this.room = room;
                sb.UpdateButtonStatus(true);
            }
        }
        /// <summary>
        /// Stops the running command and sets sensor patterns for the step being entered or left.
        /// It aborts any image download, removes and disposes the old page, creates and starts the
        /// new one, then sets the navigation buttons, the Next label and the step title.
        /// </summary>
        public override void ChangeStep(subStep stepIndex)
        {
            // stop what you are doing
            layoutDesigner.CancelCurrentCommand();

            // force off sensor pattern if going from sensor step to another step
            if (currentStepIndex == subStep.addSensors)
                ForceOffSensorPatterns();
            else if (stepIndex == subStep.addSensors)
                ForceOnSensorPatterns();

            // Setting abort stops the worker at its next checkpoint, but images already posted
            // still reach the rows, which the old page disposes below.
            if (currentImgDownloader != null)
            {
                currentImgDownloader.abort = true;
                currentImgDownloader = null;
            }

            // show new controls
            smartRoomStep loc = steps[stepIndex];
            currentStepIndex = stepIndex;
            // All three buttons stay off while the page is rebuilt, so no click can start a second
            // step change halfway through.
            btnNext.Enabled = false; // we dont want to navigate as we prepare our controls
            btnBack.Enabled = false;
            btnCancel.Enabled = false;

            currentStepName = loc.name;
            lblStepDesc.Text = loc.description;

            ControlHelper.BegingUpdates(tblSub);

            // remove current control
            Control c = tblSub.GetControlFromPosition(0, 1);
            if (c != null)
            {
                if (c is ISmartRoomSub)
                {
                    ((ISmartRoomSub)c).EnableEvents = false;
                    ((ISmartRoomSub)c).Finish();
                }
                tblSub.Controls.Remove(c);
                c.Dispose();
            }

            // add new control
            if (loc.controlType != null)
            {
                // Each registered page type is created through its parameterless constructor.
                currentSubControl = Activator.CreateInstance(loc.controlType) as Control;
                tblSub.Controls.Add(currentSubControl, 0, 1);
                currentSubControl.Dock = DockStyle.Fill;
                currentSubControl.Refresh();
                // Start(this) runs before ApplySettings, so the page already knows its panel when
                // it is themed.
                if (currentSubControl is ISmartRoomSub)
                {
                    ((ISmartRoomSub)currentSubControl).Start(this);
                    ((ISmartRoomSub)currentSubControl).ApplySettings(Project.Project.Instance.settings);
                }
            }
            else
                currentSubControl = null;
            ControlHelper.EndUpdates(tblSub);

            // set navigation enabled
            btnCancel.Enabled = true;
            btnNext.Enabled = true;
            // Relies on the enum order: only the first step, defineRoom, has Back turned off.
            btnBack.Enabled = stepIndex > subStep.defineRoom;
            // Next reads "Finish" on the last step still needed. Example: on addLuminaires with
            // doSwitches, doSensors and doOther all false it reads Finish; on addSwitches with
            // doSensors true it reads Next.
            if ((stepIndex == subStep.addPowerPacks || stepIndex == subStep.addLuminaires)
                && (!doSwitches && !doSensors && !doOther))
                btnNext.Text = "Finish";
            else if (stepIndex == subStep.addSwitches && !doSensors && !doOther)
                btnNext.Text = "Finish";
            else if (stepIndex == subStep.addSensors && !doOther)
                btnNext.Text = "Finish";
            else if (stepIndex == subStep.addOther)
                btnNext.Text = "Finish";
            else
                btnNext.Text = "Next";

            UpdateStepNumLabel();
        }
        /// <summary>
        /// The new drawing file reaches only the boundaries page; on any other step it is ignored.
        /// </summary>
        public override void UpdateBackgroundElementsGrid(string newDWGFile)
        {
            // add new DWG to the list of user dwg files
            SmartRoomSubBoundaries sb = currentSubControl as SmartRoomSubBoundaries;
            if (sb != null)
                sb.AddNewUserDWG(newDWGFile);
        }
        /// <summary>
        /// Runs after each designer command. It checks that the room still exists, recounts zones
        /// and flags from the room's products, updates the required steps and tells the page now
        /// showing to refresh.
        /// </summary>
        public override void CommandEndedUpdate()
        {
            if (room != null && designer != null)
            {
                // room deleted?
                object o = designer.EntManager.GetEntity(room.ID);
                Room newRoom = o as Room;

                // if room is no longer valid, cancel operation
                if (newRoom != room)
                {
                    room = null;
                    Cancel();
                    return;
                }

                List<ProductInsert> allInserts = designer.EntManager.GetRoomProducts(room);
                hasTuneableWhite = false;
                hasCritical = false;
                maxZonesInRoom = 0;
                // Zone count: each unnamed insert is its own zone, and each distinct name counts
                // once. Names are shared between luminaires and relay controls. Example: two
                // luminaires named "A", one unnamed luminaire and a relay control named "A" give 2
                // zones.
                HashSet<string> names = new HashSet<string>();
                foreach (ProductInsert pi in allInserts)
                {
                    Product p = Project.Project.Instance.ProductSchedule.GetProduct(pi.ProductID);
                    if (p != null)
                    {
                        // Only nLight-enabled luminaires and controls with a relay property count.
                        // Tunable white comes only from luminaires; critical comes from both.
                        if (p.Type == Product.ObjectType.Luminaire && p.IsnLightEnabled())
                        {
                            // count nLight zones
                            if (string.IsNullOrWhiteSpace(pi.Name))
                                maxZonesInRoom++;
                            else if (!names.Contains(pi.Name))
                            {
                                maxZonesInRoom++;
                                names.Add(pi.Name);
                            }
                            if (p.IsTuneableWhiteFixture())
                                hasTuneableWhite = true;
                            if (p.IsCritical)
                                hasCritical = true;
                        }
                        else if (p.Type == Product.ObjectType.Control && p.HasRelayProperty())
                        {
                            // count nLight zones
                            if (string.IsNullOrWhiteSpace(pi.Name))
                                maxZonesInRoom++;
                            else if (!names.Contains(pi.Name))
                            {
                                maxZonesInRoom++;
                                names.Add(pi.Name);
                            }
                            if (p.IsCritical)
                                hasCritical = true;
                        }
                    }
                }
                // The recomputed flags change the step total in the title at once; the Next label
                // keeps its text until the next ChangeStep.
                UpdateRequiredSteps();

                // notify current sub page
                SmartRoomSubLums subLums = currentSubControl as SmartRoomSubLums;
                if (subLums != null)
                    subLums.CheckForLuminairesInRoom();
                else
                {
                    SmartRoomSubPowerPacks subPowerPacks = currentSubControl as SmartRoomSubPowerPacks;
                    if (subPowerPacks != null)
                        subPowerPacks.UpdatePlacedZones();
                    else
                    {
                        SmartRoomSubSwitches subSwitches = currentSubControl as SmartRoomSubSwitches;
                        if (subSwitches != null)
                            subSwitches.UpdateRequirementsGrid();
                        else
                        {
                            SmartRoomSubSensors subSensors = currentSubControl as SmartRoomSubSensors;
                            if (subSensors != null)
                                subSensors.UpdateRequirementsGrid();
                            else
                            {
                                SmartRoomSubOther subOther = currentSubControl as SmartRoomSubOther;
                                if (subOther != null)
                                    subOther.UpdateRequirementsGrid();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Passes each progress status text to designer.UI while a product is fetched from the PDM.
        /// </summary>
        private void AProgress_ProgressChanged(object sender, ProductProgress e)
        {
            if (designer != null && designer.UI != null)
                designer.UI.RaiseUpdateUIStatus1(e.Status);
        }
        /// <summary>
        /// Returns null for a blank catalog. Otherwise it matches the schedule without regard to
        /// case, falling back to the local cache. A match with the wanted critical flag is
        /// returned; failing that, a copy of the first match is made critical or normal. With none,
        /// it fetches from the PDM when online and not favorites-only, then searches favorites, and
        /// finally returns null.
        /// </summary>
        public override IXRARIX.BaseDesigner.Information.Product GetProduct(string catalog, bool isCritical = false)
        {
            // add product
            if (string.IsNullOrWhiteSpace(catalog))
                return null; // nothing to add... cant add it

            LocalCacheController controller = new LocalCacheController(Project.Project.Instance.Properties.CommonProductsPath);

            // find product and try to return it/add it
            string cat = catalog.ToLowerInvariant();
            // Catalogs are compared in lowercase, and a null schedule catalog counts as "".
            Product[] products = Project.Project.Instance.ProductSchedule.Items.Where(x => (x.Catalog ?? "").ToLowerInvariant() == cat).ToArray();
            if (products.Length == 0)
            {
                // A cache hit is added to the schedule and becomes the only candidate, and the
                // toolbox is refreshed for that catalog.
                Product cachedProduct = controller.GetProduct(catalog, Project.Project.Instance.settings?.User?.UseLocalProductCache);
                if (cachedProduct != null)
                {
                    Product newProduct = Project.Project.Instance.ProductSchedule.AddNewScheduleItem(cachedProduct);
                    products = new Product[] { newProduct };

                    // refresh product list in toolbox
                    if (designer.ToolBoxPanel != null)
                    {
                        var pp = designer.ToolBoxPanel as ProductsToolBoxPanel;
                        if (pp != null)
                            pp.RefreshCachedProduct(catalog);
                    }
                }
            }

            // The schedule can hold a normal and a critical item with the same catalog, so the one
            // whose flag matches isCritical is returned.
            Product existingProduct = products.FirstOrDefault(x => x.IsCritical == isCritical);
            if (existingProduct != null)
                return existingProduct;

            // seen something we have seen before - return it
            if (products.Length > 0)
            {
                // No match has the wanted flag. Example: the project holds only a normal "X" and
                // isCritical is true, so a new schedule item is added from it and made critical.
                Product prod = Project.Project.Instance.ProductSchedule.AddNewScheduleItem(products[0]);
                if (prod != null)
                {
                    if (isCritical)
                        ProductManager.MakeCritical(prod);
                    else
                        ProductManager.MakeNormal(prod);
                    return prod;
                }
            }

            // A blank custom control stands in until RefreshProductsFromPDMAsync fills it; if the
            // refresh fails, it is taken out of the schedule again.
            if (!Project.Project.Instance.settings.OfflineMode && !onlyUseFavorites)
            {
                // ok, since we havent seen this product we need to pull its information from the PDM
                designer.UI.ShowUIBusy(true, true);
                designer.UseWaitCursor = true;

                Product newProd = Project.Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                newProd.Catalog = catalog;

                if (newProd != null)
                {
                    SelectionController sc = new SelectionController();

                    Progress<ProductProgress> aProgress = new Progress<ProductProgress>();
                    aProgress.ProgressChanged += AProgress_ProgressChanged;

                    // Wait blocks the calling thread until the PDM refresh ends, and Result tells
                    // whether newProd was filled.
                    Task<bool> rp = Task.Run(() => sc.RefreshProductsFromPDMAsync(newProd, aProgress, true, true, true, true, null, false));
                    rp.Wait();
                    if (rp.Result)
                    {
                        if (Project.Project.Instance.ProductSchedule.PdmAttributes != null)
                            Project.Project.Instance.ProductSchedule.PdmAttributes.SetProductAttributes(newProd);

                        // build device properties and code
                        newProd.ResetDeviceProperties();

                        // force pick symbol determination
                        Project.Project.Instance.ProductSchedule.RegenerateSymbols(newProd, false);

                        // update the control label based on the catalog #
                        newProd.Label = ProductManager.ControlLabelFromCatalog(
                            newProd.Manufacturer,
                            newProd.Catalog,
                            Project.Project.Instance.ProductSchedule.Items.ToList());

                        // need to refresh things
                        if (designer.ToolBoxPanel != null)
                            designer.UI.RaiseDesignerPropsChanged(designer); // fires when product is added

                        // Caching the fetched product lets a later call find it through the local
                        // cache without the PDM.
                        controller.AddToCache(newProd);

                        // return the real product
                        designer.UI.ShowUIBusy(false, false);
                        designer.UseWaitCursor = false;

                        // Only the critical case is converted; a non-critical request returns the
                        // product as fetched.
                        if (isCritical)
                            ProductManager.MakeCritical(newProd);

                        return newProd;
                    }
                    else
                    {
                        Project.Project.Instance.ProductSchedule.RemoveItem(newProd.ID, false);
                    }

                }

                // Busy state and wait cursor are cleared on the failure path as well; the success
                // path clears them before returning.
                designer.UI.ShowUIBusy(false, false);
                designer.UseWaitCursor = false;
            }

            // Favorites match on the whole catalog in uppercase; the first one whose new schedule
            // item is not null is returned.
            if (Project.Project.Instance.FavManager != null)
            {
                // found a product currently existing in the project - return it
                foreach (var p in Project.Project.Instance.FavManager.SearchFavorites(catalog))
                {
                    if (!string.IsNullOrWhiteSpace(p.Catalog) && p.Catalog.ToUpperInvariant() == catalog.ToUpperInvariant())
                    {
                        if (designer.ToolBoxPanel != null)
                            designer.UI.RaiseDesignerPropsChanged(designer); // fires when product is added

                        Product prod = Project.Project.Instance.ProductSchedule.AddNewScheduleItem(p);
                        if (prod != null)
                        {
                            if (isCritical)
                                ProductManager.MakeCritical(prod);
                            return prod;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Only the power pack page reacts to a placed insert.
        /// </summary>
        public override void UpdateAfterInsertPlaced(ProductInsert insert)
        {
            SmartRoomSubPowerPacks smartRoomSubPowerPacks = currentSubControl as SmartRoomSubPowerPacks;
            if (smartRoomSubPowerPacks != null)
                smartRoomSubPowerPacks.UpdateAfterInsertPlaced(insert);
        }

        #endregion

        #region data grid methods

        /// <summary>
        /// Refills the grid for one panel type. The rules are filtered by panel, solution and
        /// requirement columns, then added in description order with a 64-pixel thumbnail from the
        /// schedule image or the disk cache. Rows without one are queued for a background download.
        /// Does nothing unless the current page implements ISmartRoomSub.
        /// </summary>
        public override void LoadProductGrid(String panelType, SuperGridControl grid)
        {
            if (currentSubControl is ISmartRoomSub)
            {
                // The page's EnableEvents value is saved and turned off, so adding rows does not
                // fire its handlers; it is restored at the end.
                bool tempEnableEvents = ((ISmartRoomSub)currentSubControl).EnableEvents;
                ((ISmartRoomSub)currentSubControl).EnableEvents = false; // makes sure events dont get called while adding rows
                ControlHelper.BegingUpdates(grid);

                // clear
                grid.PrimaryGrid.Rows.Clear();

                // load the products from the product file
                grid.DefaultVisualStyles.GridPanelStyle.BorderColor.All = Project.Project.Instance.settings.PanelBackground;

                // The JSON rules are read the first time a grid needs them.
                if (Project.Project.Instance.JsonRuleLookup.smartRoom2Products == null)
                    Project.Project.Instance.JsonRuleLookup.ReadJsonSmartRooms2();

                if (Project.Project.Instance.JsonRuleLookup.smartRoom2Products != null)
                {
                    // Panel and solution are matched in lowercase; every rule needs a non-null
                    // Panel and Solution, or ToLowerInvariant throws.
                    List<SmartRoom2Products> relevantProducts = Project.Project.Instance.JsonRuleLookup.smartRoom2Products
                        .Where(x => x.Panel.ToLowerInvariant() == panelType.ToLowerInvariant()
                            && x.Solution.ToLowerInvariant() == selectedSolutionType.ToLowerInvariant()).ToList();

                    Dictionary<string, SmartRoom2Products> productsInSolution = new Dictionary<string, SmartRoom2Products>();

                    foreach (SmartRoom2Products srp in relevantProducts)
                    {
                        if (!string.IsNullOrWhiteSpace(srp.Catalog))
                        {
                            // A product is shown only if every RequiredTrue column holds and no
                            // RequiredFalse column holds. Example: RequiredTrue "any_switch" with
                            // RequiredFalse "critical" shows only when a switch option is True and
                            // the room has no critical product.
                            bool missingRequirement = false;
                            foreach (string x in srp.RequiredTrue)
                            {
                                if (!HasRequirement(x))
                                {
                                    missingRequirement = true;
                                    break; // we are missing a requirement - move along
                                }
                            }
                            if (!missingRequirement)
                            {
                                foreach (string x in srp.RequiredFalse)
                                {
                                    if (HasRequirement(x))
                                    {
                                        missingRequirement = true;
                                        break; // we are missing a requirement - move along
                                    }
                                }
                            }
                            if (!missingRequirement)
                            {
                                // Keyed by description, so two surviving products with the same
                                // description make Add throw ArgumentException; rules with a blank
                                // catalog never get here.
                                productsInSolution.Add(srp.Description, srp);
                            }
                        }
                    }

                    // see what images are already available
                    System.Collections.Concurrent.ConcurrentDictionary<string, List<GridRow>> needImage = new System.Collections.Concurrent.ConcurrentDictionary<string, List<GridRow>>();

                    string basePath = Project.Project.Instance.Properties.CommonApplicationPath + "Products\\SmartRoomProdImgs\\";
                    
                    // add available products to grid - sorted by description
                    foreach (string key in productsInSolution.Keys.OrderBy(x => x, new CompoundStringCompare()).ToList())
                    {
                        SmartRoom2Products prod = productsInSolution[key];
                        GridRow gr = new GridRow();
                        gr.Tag = prod;
                        gr.Cells.Add(new GridCell()); // image
                        gr.Cells.Add(new GridCell(prod.Description)); // this refreshes the row height (doesnt work otherwise)
                        ((GridCell)gr.Cells[1]).CellStyles.Default.Padding.Left = 5;
                        // The height of 72 leaves room for the 64-pixel thumbnails.
                        gr.RowHeight = 72;

                        // add cover image
                        Product scheduleItem = Project.Project.Instance.ProductSchedule.GetProductByCatalog(prod.Catalog, false);
                        bool hasImage = false;
                        if (scheduleItem != null)
                        {
                            try
                            {
                                if (File.Exists(scheduleItem.ImageFullFilePath))
                                {
                                    // A Bitmap built from a file keeps the file locked until
                                    // disposed, so the source is disposed once the thumbnail is
                                    // made.
                                    Image img = new Bitmap(scheduleItem.ImageFullFilePath);
                                    if (img != null)
                                    {
                                        // set image
                                        Image thumb = ImageHelper.CreateThumbNail(img, 64, true);
                                        if (thumb != null)
                                        {
                                            ((GridCell)gr.Cells[0]).CellStyles.Default.Image = ImageHelper.RoundImageCorners(thumb, 10);
                                            hasImage = true;
                                        }
                                        img.Dispose();
                                    }
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            // search the local images folder for products images downloaded during a previous session
                            try
                            {
                                string locImg = basePath + prod.Catalog.ToLowerInvariant().Trim(Path.GetInvalidFileNameChars()).Trim(Path.GetInvalidPathChars()) + ".png";
                                if (File.Exists(locImg))
                                {
                                    Image img = new Bitmap(locImg);
                                    if (img != null)
                                    {
                                        ((GridCell)gr.Cells[0]).CellStyles.Default.Image = ImageHelper.RoundImageCorners(img, 15);
                                        hasImage = true;
                                    }
                                }
                            }
                            catch { } // ignore any issues
                        }

                        if (!hasImage)
                        {
                            // we dont have a PDM image or a local image - queue this product to be downloaded from the web
                            if (!needImage.ContainsKey(prod.Catalog.ToLowerInvariant()))
                                needImage.TryAdd(prod.Catalog.ToLowerInvariant(), new List<GridRow>());
                            needImage[prod.Catalog.ToLowerInvariant()].Add(gr);
                        }
                        grid.PrimaryGrid.Rows.Add(gr);
                    }

                    // kickoff the image downloader
                    if (needImage.Count > 0)
                    {
                        // The old handler is only flagged; for a moment it and the new one can
                        // both be running.
                        if (currentImgDownloader != null)
                            currentImgDownloader.abort = true; // kill any existing download

                        // The handler runs on a worker thread, so LoadProductGrid returns at once
                        // and a step change can abort the downloads.
                        currentImgDownloader = new ProdImageDownloadHandler(this, needImage);
                        Task.Run((Action)currentImgDownloader.Begin);
                    }
                }
                    // Updates end and the page's events are restored even when no rules could be
                    // read, which leaves the grid empty.
                    ControlHelper.EndUpdates(grid);
                    ((ISmartRoomSub)currentSubControl).EnableEvents = tempEnableEvents; // restore state
            }
        }
        /// <summary>
        /// Maps a requirement column to true or false. Three columns come from live room state, the
        /// zone thresholds from maxZonesInRoom, and the rest from configuration values that must
        /// equal "True" exactly. Composite columns are true when any of their keys is True. With no
        /// configValues, the selected room type's values are used.
        /// </summary>
        public override bool HasRequirement(String col, Dictionary<string, string> configValues = null)
        {
            // Checked before any other column, and also true when plain vacancy_mode is set.
            if (col == "restricted_vacancy_mode")
            {
                if (configValues == null)
                    configValues = selectedRoomTypeConfigValues;
                if (configValues == null)
                    return false;
                if (configValues.ContainsKey("vacancy_mode") && configValues["vacancy_mode"] == "True")
                    return true;
                if (configValues.ContainsKey("restricted_vacancy_mode") && configValues["restricted_vacancy_mode"] == "True")
                    return true;
                return false;
            }
            // These three ignore configValues: two read flags set by CommandEndedUpdate, and
            // iso_cable scans the room's products now.
            if (col == "tunable_white_fixtures")
                return hasTuneableWhite;
            if (col == "critical")
                return hasCritical;
            if (col == "iso_cable")
            {
                // is there an isolator on room that can be used with Cat5Surge?
                if (room != null && designer != null && designer.EntManager != null)
                {
                    List<ProductInsert> inserts = designer.EntManager.GetRoomProducts(room);
                    foreach (ProductInsert ins in inserts)
                    {
                        Product p = Project.Project.Instance.ProductSchedule.GetProduct(ins.ProductID);
                        if (p != null && p.IsCat5Isolator())
                            return true;
                    }
                }
                return false;
            }

            if (configValues == null)
                configValues = selectedRoomTypeConfigValues;

            if (configValues == null)
                return false;

            // The thresholds read only maxZonesInRoom but come after the null check, so without
            // configuration values they are false. Example: 3 zones make the 2-zone and 3-zone
            // columns true and the 4-zone column false.
            if (col == "at_least_2_zones")
                return maxZonesInRoom >= 2;
            if (col == "at_least_3_zones")
                return maxZonesInRoom >= 3;
            if (col == "at_least_4_zones")
                return maxZonesInRoom >= 4;
            if (col == "any_switch")
            {
                if (configValues.ContainsKey("manual_onoff") && configValues["manual_onoff"] == "True")
                    return true;
                if (configValues.ContainsKey("manual_dimming") && configValues["manual_dimming"] == "True")
                    return true;
                if (configValues.ContainsKey("key_switch") && configValues["key_switch"] == "True")
                    return true;
                if (configValues.ContainsKey("scene_control") && configValues["scene_control"] == "True")
                    return true;
                if (configValues.ContainsKey("graphic_touchscreen") && configValues["graphic_touchscreen"] == "True")
                    return true;
                return false;
            }
            if (col == "any_daylight")
            {
                if (configValues.ContainsKey("dl_switching") && configValues["dl_switching"] == "True")
                    return true;
                if (configValues.ContainsKey("dl_dimming") && configValues["dl_dimming"] == "True")
                    return true;
                return false;
            }
            if (col == "occupancy_or_vacancy")
            {
                if (configValues.ContainsKey("vacancy_mode") && configValues["vacancy_mode"] == "True")
                    return true;
                if (configValues.ContainsKey("restricted_vacancy_mode") && configValues["restricted_vacancy_mode"] == "True")
                    return true;
                if (configValues.ContainsKey("occupancy_mode") && configValues["occupancy_mode"] == "True")
                    return true;
                return false;
            }
            if (col == "exterior_or_wet")
            {
                if (configValues.ContainsKey("exterior_location") && configValues["exterior_location"] == "True")
                    return true;
                if (configValues.ContainsKey("wet_location") && configValues["wet_location"] == "True")
                    return true;
                return false;
            }

            // A missing key is false, and the value must be exactly "True": "true" gives false.
            if (!configValues.ContainsKey(col))
                return false;

            return configValues[col] == "True";
        }

        /// <summary>
        /// Builds a fresh configuration on a deep copy of the project's SOO2 manager, with its
        /// configurations cleared, so the shared manager is not changed. It refreshes the room's
        /// product lookup first, then returns false when the lowercase column is absent and
        /// otherwise asks HasRequirement with that configuration.
        /// </summary>
        public override bool MeetsRequirement(string colName)
        {
            // return true if the column meets the current room's requirements
            // hack - we need to regen the config for the room - maybe we need to know the key at this point???  if extra values exist due to reductions/etc then misleading results could be true
            if (room == null || designer == null || string.IsNullOrWhiteSpace(colName))
                return false;

            // must generate a fresh config - the old config may have extra results in it due to prior room regeneration
            // also, need to work off a generic SOO2 manager so the current config isnt affected during the call
            int varCount = 0;
            SOO2DataManager tmpManager = Project.Project.Instance.SOO2Manager.DeepCopy(); // create a deep copy
            tmpManager.ClearConfigurations();
            designer.EntManager.RefreshRoomProductLookup(room);
            SOO2Configuration tmpconfig = RoomSOOGeneration.GenerateRoomSOOConfig(designer.DesignerID, room.ID, tmpManager, false, ref varCount, true);

            string use = colName.ToLowerInvariant();
            if (!tmpconfig.Values.ContainsKey(use))
                return false;

            return HasRequirement(colName, tmpconfig);
        }

        /// <summary>
        /// Each optional step is needed only when its page's GetRequirements returns at least one
        /// entry; ChangeStep and UpdateStepNumLabel read these flags.
        /// </summary>
        public override void UpdateRequiredSteps()
        {
            doSwitches = SmartRoomSubSwitches.GetRequirements(this).Count > 0;
            doSensors = SmartRoomSubSensors.GetRequirements(this).Count > 0;
            doOther = SmartRoomSubOther.GetRequirements(this).Count > 0;
            UpdateStepNumLabel();
        }

        #endregion

        #region misc methods

        /// <summary>
        /// Tears the wizard down in order: events off, sensor patterns hidden, downloader aborted,
        /// page finished and disposed, command cancelled, and room, zone state and manager cleared.
        /// Then it switches back to the product selection panel and hides this one.
        /// </summary>
        private void CleanupAndClose()
        {
            EnableEvents = false;

            // force off sensor pattern if going from sensor step to another step
            if (currentStepIndex == subStep.addSensors)
                ForceOffSensorPatterns();

            if (currentImgDownloader != null)
            {
                currentImgDownloader.abort = true;
                currentImgDownloader = null;
            }

            currentSubControl = null;

            // remove current control
            Control c = tblSub.GetControlFromPosition(0, 1);
            if (c != null)
            {
                if (c is ISmartRoomSub)
                {
                    ((ISmartRoomSub)c).EnableEvents = false;
                    ((ISmartRoomSub)c).Finish();
                }
                tblSub.Controls.Remove(c);
                c.Dispose();
            }
            designer.CancelCurrentCommand();
            room = null;
            zones = null;
            // insertIDsForZones is static, so it is cleared here so the next wizard does not see
            // this room's zones.
            SmartRoomSubPowerPacks.insertIDsForZones = null;

            if (configMngr != null)
            {
                configMngr.DeleteManager();
                configMngr = null;
            }

            Project.Project.Instance.UI.RaiseUISelectSidePanel(SidePanelTypes.ProductSelection);
            Project.Project.Instance.UI.RaiseUISetSidePanelVisibility(SidePanelTypes.SmartRoom, false);
        }
        /// <summary>
        /// Registers seven steps; ChangeStep throws for any step index that is not added here.
        /// </summary>
        private void InitializeSteps()
        {
            // step name + image + page control
            steps = new Dictionary<subStep, smartRoomStep>();
            steps.Add(subStep.defineRoom, new smartRoomStep("Define Room",
                "Select options below for the room you wish to design.",
                typeof(SmartRoomSubDefine)));
            steps.Add(subStep.drawRoom, new smartRoomStep("Draw Room",
                "Select the shape of the new room, then left-click in the design window to start drawing boundaries.",
                typeof(SmartRoomSubBoundaries)));
            steps.Add(subStep.addLuminaires, new smartRoomStep("Add Luminaires",
                "Click on luminaire(s) below to place into the room.  Select + to create and add a new luminaire to the list.",
                typeof(SmartRoomSubLums)));
            steps.Add(subStep.addPowerPacks, new smartRoomStep("Add Control Zones",
                "Provide at least one power pack for each control zone/switch leg.  Add additional zones for daylighting or emergency power.",
                typeof(SmartRoomSubPowerPacks)));
            steps.Add(subStep.addSwitches, new smartRoomStep("Add Switches",
                "Click on switch(es) below to place into the room.  Requirements for switches are listed below.",
                typeof(SmartRoomSubSwitches)));
            steps.Add(subStep.addSensors, new smartRoomStep("Add Sensors",
                "Use sensor coverage patterns to check for adequate room coverage.",
                typeof(SmartRoomSubSensors)));
            steps.Add(subStep.addOther, new smartRoomStep("Add Other Devices",
                "If additional devices for this room type are required, they will be listed below.",
                typeof(SmartRoomSubOther)));
        }

        /// <summary>
        /// Colors set after ThemeAllControls override the theme for these controls: Next gets
        /// AccentColor, while Back and Cancel get BackGroundColor.
        /// </summary>
        public void ApplySettings(ApplicationSettings settings)
        {
            settings.ThemeAllControls(this);
            this.BackColor = settings.PanelBackground;
            pnlMain.Style.BackColor1.Color = settings.PanelBackground;
            pnlMain.Style.BackColor2.Color = settings.PanelBackground;
            pnlMain.Style.Border = eBorderType.None;
            pnlMain.Style.BorderWidth = 0;
            tblSub.BackColor = settings.PanelBackground;

            lblStepTitle.BackColor = settings.PanelBackground;
            lblStepDesc.BackColor = settings.PanelBackground;
            btnBack.BackColor = settings.BackGroundColor;
            btnNext.BackColor = settings.AccentColor;
            btnCancel.BackColor = settings.BackGroundColor;
        }
        /// <summary>
        /// Acts only when patterns are hidden: it turns on patterns, rings and beams, recomputes
        /// the sensor patterns, then removes replaced entities from the scene and adds the new and
        /// changed ones.
        /// </summary>
        private void ForceOnSensorPatterns()
        {
            if (!designer.EntManager.SensorPatternMgr.PatternsVisible)
            {
                designer.EntManager.SensorPatternMgr.PatternsVisible = true;

                // turn on rings and beams
                designer.EntManager.SensorPatternMgr.UseRings = true;
                designer.EntManager.SensorPatternMgr.UseBeams = true;

                // show rings and beams
                EntityChanges updatedSensors = designer.EntManager.SensorPatternMgr.UpdatePatterns(designer.EntManager.Products, false);
                layoutDesigner.SceneRemove(updatedSensors.CombinedRemovedModified);
                layoutDesigner.SceneAdd(updatedSensors.CombinedModifiedAdded, true);
            }
        }
        /// <summary>
        /// Mirrors ForceOnSensorPatterns, but only switches PatternsVisible off; the ring and beam
        /// settings stay as they were.
        /// </summary>
        private void ForceOffSensorPatterns()
        {
            if (designer.EntManager.SensorPatternMgr.PatternsVisible)
            {
                designer.EntManager.SensorPatternMgr.PatternsVisible = false;

                // remove rings and beams
                EntityChanges updatedSensors = designer.EntManager.SensorPatternMgr.UpdatePatterns(designer.EntManager.Products, false);
                layoutDesigner.SceneRemove(updatedSensors.CombinedRemovedModified);
                layoutDesigner.SceneAdd(updatedSensors.CombinedModifiedAdded, true);
            }
        }
        /// <summary>
        /// A single insert is returned without any lookup. Otherwise the first insert with a node
        /// on the default wire type decides the result: its chain is walked up until the next
        /// parent lies in another drawing, and the product of the last node in this drawing is
        /// returned, or that of the chain's root. Null when there is no default wire or no insert
        /// has a node.
        /// </summary>
        private ProductInsert GetFirstProductInsertInCat5Run(IList<ProductInsert> inserts)
        {
            if (inserts == null)
                return null;
            if (inserts.Count == 1)
                return inserts[0];

            Product wireType = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
            if (wireType == null)
                return null;
            int wireID = wireType.ID;

            foreach (ProductInsert item in inserts)
            {
                // look up node
                ConnectionNode curNode = Project.Project.Instance.Connections.FindProductNode(item.ID, designer.DesignerID, wireID);
                if (curNode != null)
                {
                    ConnectionNode prevNode = curNode;
                    while (prevNode.Parent != null)
                    {
                        if (prevNode.Parent.DrawingID != designer.DesignerID)
                        {
                            // found a generator
                            return prevNode.Product;
                        }
                        prevNode = prevNode.Parent;
                    }
                    // didnt find a generator - return last product
                    return prevNode.Product;
                }
            }
            return null;
        }
        private void UpdateStepNumLabel()
        {
            if (currentStepIndex == subStep.defineRoom)
            {
                lblStepTitle.Text = currentStepName + "  (Step 1)";
            }
            else
            {
                // Three steps are always counted, for define, draw and luminaires or power packs,
                // plus one for each optional step. Example: only doSwitches true gives 4, and the
                // switches page reads "Add Switches  (Step 4 of 4)".
                int required = 3 + (doSwitches ? 1 : 0) + (doSensors ? 1 : 0) + (doOther ? 1 : 0);
                int currentStep = 0;
                switch (currentStepIndex)
                {
                    case subStep.drawRoom:
                        currentStep = 2;
                        break;
                    case subStep.addLuminaires:
                    // Luminaires and power packs share step number 3.
                    case subStep.addPowerPacks:
                        currentStep = 3;
                        break;
                    case subStep.addSwitches:
                        currentStep = 4;
                        break;
                    case subStep.addSensors:
                        currentStep = 5;
                        break;
                    case subStep.addOther:
                        currentStep = 6;
                        break;
                }
                lblStepTitle.Text = string.Format("{0}  (Step {1} of {2})", currentStepName, currentStep, required);
            }
        }

        /// <summary>
        /// Sets styles, colors and button positions on controls this class does not declare, with
        /// layout of pnlMain and the panel suspended while they change and resumed without a layout
        /// pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMain.Style.BackColor1.Color = System.Drawing.Color.White;
            this.pnlMain.Style.BackColor2.Color = System.Drawing.Color.White;
            this.pnlMain.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlMain.Style.BorderColor.Color = System.Drawing.Color.Black;
            this.pnlMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlMain.Style.GradientAngle = 90;
            // 
            // lblStepTitle
            // 
            this.lblStepTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            // 
            // btnNext
            // 
            this.btnNext.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnNext.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnNext.Location = new System.Drawing.Point(344, 2);
            // 
            // btnBack
            // 
            this.btnBack.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnBack.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnBack.Location = new System.Drawing.Point(1, 2);
            // 
            // SmartRoomPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.Name = "SmartRoomPanel";
            this.Controls.SetChildIndex(this.pnlMain, 0);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
