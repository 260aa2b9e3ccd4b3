/*
 * Runs a product picker dialog whose flow starts at a brand tile, moves to a filter tree with a
 * gallery of matching series, and ends in either a series option picker or a checkable catalog
 * list. Brand data comes from the PPServicePre SOAP client and goes into a static FilterManager.
 * The tree and gallery are then built from that data, so all later filtering happens locally.
 * Every check, tile click or option pick ends up in the SelectionController's Selections, which
 * btnOK_Click or a direct tile click turns into SelectedProducts before closing. The filter data,
 * series descriptions, details, images, brand list and last brand are static, so a dialog opened
 * later reuses them and reopens at the last brand. SwitchView is the one place that sets
 * CurrentView and decides which of the four content panels is visible.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.Common.WindowsControls;
using IXRARIX.Project;


namespace IXRARIX.ProductSelection
{
    public partial class frmProdSelection : DevComponents.DotNetBar.Metro.MetroForm
    {
        #region Properties

        public IXRARIX.Project.ApplicationSettings Settings { get; set; }
        /// <summary>
        /// Holds the names of control brands whose series attributes are already in filterManager.
        /// It is static, so GetFilterData downloads each such brand at most once per process, even
        /// across several dialogs.
        /// </summary>
        private static HashSet<string> DownloadedBrands = new HashSet<string>();

        public string SearchText { get; set; }

        #endregion
        #region attributes

        public class seriesImageItem
        {
            public int seriesID;
            public Image image;
        }

        /// <summary>
        /// Pairs a brand acronym with its downloaded logo. Entries live in brandImageCache and
        /// GetBrandImageFromCache finds them by a linear scan.
        /// </summary>
        public class brandImageItem
        {
            public string acronym;
            public Image image;
        }


        /// <summary>
        /// Chooses the column layout in SetFileListStyle: Luminiare gives catalog, description,
        /// lamp and distribution columns, and Control gives catalog plus one wide description
        /// column.
        /// </summary>
        public enum ProductTypes
        {
            Luminiare,
            Control
        }

        /// <summary>
        /// Each value matches one case in SwitchView, which decides which of productBrands1,
        /// itPnlThumbnails, seriesOptionSelect1 and fileList1 is shown.
        /// </summary>
        private enum Viewtypes
        {
            Files,
            Gallery,
            Options,
            Filtered,
            Brands
        }
        /// <summary>
        /// Written only by SwitchView. Code that resumes after an await reads it to check that the
        /// user has not navigated elsewhere before it rebuilds the tree or repaints the gallery.
        /// </summary>
        private Viewtypes CurrentView = Viewtypes.Files;
        /// <summary>
        /// Static, so it outlives the dialog. When it is set, Load and Shown open straight into
        /// that brand's filtered gallery. ProductBrands1_BrandSelected sets it only after the
        /// filters have loaded, and btnHome_Click clears it when the user returns to the brand
        /// tiles.
        /// </summary>
        private static ProductBrands.BrandInfo lastBrand = null;


        #endregion
        public enum BrowseListStyles
        {
            File,
            DBFile,
            ThumbNail,
            Brands,
            Umbrella
        }
        #region attributes
        protected BrowseListStyles lstStyle = BrowseListStyles.Umbrella;
        private string _seriesCaption = "...";
        /// <summary>
        /// Records the series id that SetSeriesView last opened. It starts at -1, meaning no series
        /// has been opened.
        /// </summary>
        private int _lastSeries = -1;
        /// <summary>
        /// Target edge length in pixels for series thumbnails. GetSeriesImages and
        /// LoadProductImages shrink downloaded images to it, and CreateGalleryItem pads smaller
        /// images onto a canvas of this size.
        /// </summary>
        private int galleryThumbNailSize = 96;
        /// <summary>
        /// Shared by every dialog in the process. Form1_Load creates it once and loads its groups,
        /// and GetFilterData then adds data to it one brand at a time. Its HasMatches result
        /// decides whether a brand needs downloading at all.
        /// </summary>
        private static FilterManager filterManager = null;
        #endregion
        #region Private Member Variables
        private System.Windows.Forms.ListViewItem lstListItem;
        private bool _ShiftDown;
        private bool _CTLDown;

        /// <summary>
        /// Cleared by SetSelectedFiles whenever a single row is selected without modifier keys.
        /// </summary>
        public List<PPServicePre.photometryListItem> SelectedItems = new List<PPServicePre.photometryListItem>();
        /// <summary>
        /// Set while code fills the list, the tree or txtFiles. fileList1_ItemChecked and
        /// SelectionList_ItemCheck return early while it is set, so checks set by code are not
        /// recorded as user picks.
        /// </summary>
        private bool isUpdating = false;
        /// <summary>
        /// Stays null unless btnImportPathway_Click's file dialog returns OK and the file passes
        /// VerifyFileFilter. In that case it holds the chosen path and the form closes.
        /// </summary>
        public string pathwayFile;

        /// <summary>
        /// One SOAP client per dialog. ServiceHelper.SetupProdSelectionEndPoint configures it in
        /// Form1_Load and again at the start of each GetFilterData call.
        /// </summary>
        private PPServicePre.PublicPhotometrySoapClient ws = new PPServicePre.PublicPhotometrySoapClient();


        /// <summary>
        /// The control last picked in seriesOptionSelect1. Every SwitchView resets it to null, so
        /// leaving the options view discards an unconfirmed pick. btnOK_Click adds it as a PickItem
        /// only when Selections is empty.
        /// </summary>
        PPServicePre.controlListItem optionsSelection = null;
        #region Dictionaries
        /// <summary>
        /// Static map from series id to cleaned description text, filled by GetDescription. A
        /// missing key means the series was never fetched or the fetch failed, so the next
        /// CreateDetailedGalleryItem for that series calls the service again.
        /// </summary>
        private static Dictionary<int, string> SeriesDescription = null;
        /// <summary>
        /// Static cache of full series details. GetDescription fills it, and SetSeriesView reads it
        /// to skip a service call when the series is already present.
        /// </summary>
        private static Dictionary<int, PPServicePre.seriesDetails> SeriesDetails = null;
        /// <summary>
        /// Static map from series id to thumbnail. GetSeriesImages writes it on a thread-pool
        /// thread while UI code reads it, so every access locks the dictionary object itself.
        /// </summary>
        private static Dictionary<int, Image> SeriesImageCache = null;
        /// <summary>
        /// Per-instance cache of brand logos used by ShowGallery. Each new dialog starts with it
        /// empty, so logos are downloaded again.
        /// </summary>
        private List<brandImageItem> brandImageCache = new List<brandImageItem>();
        // Static like filterManager: a later dialog whose brand is already in filterManager skips
        // GetFilterData, and still names the brand of what it picks.
        private static IXRARIX.ProductSelection.PPServicePre.brandItem[] brands;
        #endregion
        #endregion

        /// <summary>
        /// Supplies the theme colours applied in Form1_Load and the gallery builders. SetSeriesView
        /// also writes ProdSelection.LastSeries and LastBrand here.
        /// </summary>
        private IXRARIX.Project.ApplicationSettings settings = null;
        private string scratchDir;
        private string productDir;
        private Image empty48;
        public List<Product> SelectedProducts;
        /// <summary>
        /// Owns the Selections list that list checks, tile clicks and btnOK_Click all add to.
        /// UpdateProducts turns that list into the Product list stored in SelectedProducts.
        /// </summary>
        private SelectionController controller;
        /// <summary>
        /// Root of the filter tree. Its children are group nodes and its grandchildren are
        /// checkable filter values. advTree1_NodeClick scans exactly these two levels when it
        /// builds a filter.
        /// </summary>
        private Node FiltersNode;
        /// <summary>
        /// Static list of recommended controls filled by GetCloudFavorites. LoadFilters narrows it
        /// to the current brand's acronym to build the Recommended node.
        /// </summary>
        private static List<PPServicePre.controlListItem> RecommendedProductList;
        /// <summary>
        /// The column layout currently built on fileList1. SetFileListStyle returns without
        /// rebuilding when the requested type equals it. It starts at the enum's first value,
        /// Luminiare.
        /// </summary>
        private ProductTypes lastView;
        /// <summary>
        /// Set by SetSeriesView and SetCloudView before they fill the list. The photometry
        /// SetFileList skips its "no products found" warning while it is set, then clears it so
        /// later calls warn again.
        /// </summary>
        private bool isListClick;
        private bool isNetConnected;
        /// <summary>
        /// Gate read by advTree1_BeforeCheck. It is true only while advTree1_NodeClick runs, so the
        /// tree's own checkbox toggling is cancelled and node clicks decide every check state.
        /// </summary>
        private bool allowCheck;

		#region Constructor

		/// <summary>
		/// The stand-alone program's start: the application's default settings and a controller of
		/// its own.
		/// </summary>
		public frmProdSelection()
            : this(IXRARIX.Project.Project.Instance.settings, System.IO.Path.GetTempPath(), null, new SelectionController())
        {
        }

        /// <summary>
        /// Stores the collaborators and makes sure scratchDir exists. InitializeComponent must run
        /// first because the Load and Shown handlers use the designer controls.
        /// </summary>
        public frmProdSelection(IXRARIX.Project.ApplicationSettings settings, string scratchDir, string productDir, SelectionController controller)
        {
            InitializeComponent();
            this.settings = settings;
            this.scratchDir = scratchDir;
            this.productDir = scratchDir;
            this.controller = controller;

            // Failure to create the scratch directory, for example from a bad path or missing
            // rights, is swallowed so the dialog still opens.
            try
            { 
                if (!System.IO.Directory.Exists(scratchDir))
                {
                    System.IO.Directory.CreateDirectory(scratchDir);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Load
        /// <summary>
        /// Order matters here. The tree stays disabled until LoadFilters succeeds, the shared
        /// static caches are created only by the first dialog in the process, and the start view
        /// follows lastBrand. Theme colours are applied next, and the event subscriptions come
        /// last, after the start view is set.
        /// </summary>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            // Disables the tree and the OK button until LoadFilters calls SetConnected(true).
            SetConnected(false);
            warningBox1.Visible = false;
            isUpdating = true;

            // Only the first dialog of the process builds the FilterManager and loads its groups.
            // Later dialogs reuse its downloaded brand data.
            if (filterManager == null)
            {
                filterManager = new FilterManager();
                filterManager.LoadGroups();

            }

            if(SeriesDescription == null)
            {
                SeriesDescription = new Dictionary<int, string>();
            }

            if (SeriesDetails == null)
            {
                SeriesDetails = new Dictionary<int, PPServicePre.seriesDetails>();
            }
            if (SeriesImageCache == null)
            {
                SeriesImageCache = new Dictionary<int, Image>();
            }

            // Replaces the designer's sample node with a "Loading..." placeholder, which stays
            // until ResetSolution or LoadFilters rebuilds the tree.
            advTree1.Nodes.Clear();
            advTree1.Nodes.Add(new Node("Loading..."));
            advTree1.DragDropEnabled = false;
            advTree1.DragDropNodeCopyEnabled = false;
            advTree1.HideSelection = true;
            advTree1.GridRowLines = false;
            advTree1.ExpandLineColor = Color.White;
            InsureFormVisible();
            this.empty48 = ImageHelper.EmptyImage(48);
            isUpdating = false;


            // The endpoint must be configured before any service call, including the ones that
            // Shown triggers right after Load.
            ServiceHelper.SetupProdSelectionEndPoint(ws);
            UpdateSelections();
            // With no remembered brand the dialog starts on the brand tiles. Otherwise it shows
            // the filtered view with the old brand's caption and a placeholder tree;
            // frmProdSelection_Shown then reloads the brand's filters.
            if (lastBrand == null)
            {
                SwitchView(Viewtypes.Brands);
            }
            else
            {
                ResetSolution();
                SwitchView(Viewtypes.Filtered);
                lblSolution.Text = lastBrand.Brand;
                // The import button shows only for one specific brand caption and never when the
                // controller's fromSchedule flag is set. The same test runs after every caption
                // change.
                btnImportPathway.Visible = lblSolution.Text == "Pathway" && !controller.fromSchedule;
                
            }
            BackColor = settings.PanelBackground;
            lblFiles.BackColor = settings.PanelBackground;
            fileList1.BackColor = settings.PanelBackground;
            btnHome.Image = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("back", 20);
            lblStatus.BackColor = settings.PanelBackground;
            advTree1.BackgroundStyle.BackColor = settings.PanelBackground;
            advTree1.BackgroundStyle.BackColor2 = settings.PanelBackground;
            searchPanel.BackColor = settings.PanelBackground;
            panel1.BackColor = settings.PanelBackground;
            
            lblSolution.BackColor = settings.PanelBackground;
            advTree1.ForeColor = settings.FontColor;
            advTree1.Styles[0].TextColor = settings.FontColor;
            advTree1.BackgroundStyle.Border = eStyleBorderType.None;
            advTree1.BackgroundStyle.BorderColor = settings.PanelBackground;
            advTree1.BackgroundStyle.BorderColor2 = settings.PanelBackground;
            pnlTopBar.BackColor = settings.PanelBackground;
            mainContainer.BackColor = settings.PanelBackground;
            itPnlThumbnails.BackgroundStyle.BackColor = settings.PanelBackground;
            var borderColor = Color.FromArgb(155, 155, 155);
            // The dark theme uses DimGray for the progress ring and tree border and leaves the
            // thumbnail border at its designer colour. The light theme uses a mid grey for both
            // borders.
            if (settings.User.Theme == ApplicationSettings.UserSettingsSection.Themes.Dark)
            {
                LoadingCircle1.ProgressColor = Color.DimGray;
                advTree1.BackgroundStyle.BorderColor = Color.DimGray;
                advTree1.BackgroundStyle.BorderColor2 = Color.DimGray;
                lblStatus.ForeColor = settings.FontColor; ;
            }
            else
            {
                LoadingCircle1.ProgressColor = borderColor;
                advTree1.BackgroundStyle.BorderColor = borderColor;
                advTree1.BackgroundStyle.BorderColor2 = borderColor;
                itPnlThumbnails.BackgroundStyle.BorderColor = borderColor;
                itPnlThumbnails.BackgroundStyle.BorderColor2 = borderColor;
                lblStatus.ForeColor = Color.FromArgb(64, 64, 64);
            }
            // ProductBrands raises BrandSelected when a brand tile is chosen, which starts the
            // filtered-view flow.
            productBrands1.BrandSelected += ProductBrands1_BrandSelected;
            fileList1.GridLines = false;
            // The property setter attaches the ColumnWidthChanged handler only on a false-to-true
            // change, so this attaches it exactly once.
            enableFileList1SizeChangeEvent = true;
            seriesOptionSelect1.OptionSelected += SeriesOptionSelect1_OptionSelected;
        }

        /// <summary>
        /// Flow: build BrandFilter from the brand's filter strings, switch to the filtered view,
        /// and download attribute data unless filterManager already has matches. If the user is
        /// still on the filtered view, it then builds the tree, shows all matches and remembers the
        /// brand. Images load in the background. Shown also calls this handler directly to reopen
        /// lastBrand.
        /// </summary>
        private async void ProductBrands1_BrandSelected(ProductBrands.BrandInfo e)
        {
            var token = IXRARIX.Project.Project.Instance.AsyncManager.RegisterTask("ProductBrands1_BrandSelected");
            // When RegisterTask returns null the handler does nothing, and no TaskComplete is
            // called for it.
            if (token == null) return;
            try
            {
                if (e != null)
                {
                    // A fresh filter for each selection, so the previous brand's technology filter
                    // does not carry over. An empty BrandFilter or TechFilter string leaves that
                    // dimension unset.
                    this.BrandFilter = new FilterDimensions();
                    if (!string.IsNullOrWhiteSpace(e.BrandFilter))
                    { 
                        this.BrandFilter.BrandName = e.BrandFilter;
                    }
                    if (!string.IsNullOrWhiteSpace(e.TechFilter))
                    { 
                        this.BrandFilter.ControlTechnologyBrand = new List<string>() { e.TechFilter };
                    }
                    lblSolution.Text = e.Brand;
                    btnImportPathway.Visible = lblSolution.Text == "Pathway" && !controller.fromSchedule;
                    SwitchView(Viewtypes.Filtered);
                    ShowProgress(true, "Getting Attributes...");
                    // Skips the download when filterManager can already match this brand, which is
                    // the case when this or an earlier dialog has loaded it.
                    if (!filterManager.HasMatches(this.BrandFilter))
                        await GetFilterData();
                    // The await above lets the user click Back. This check stops a late download
                    // from rebuilding the tree over the brand tiles.
                    if (CurrentView == Viewtypes.Filtered)
                    {
                        LoadFilters();
                        // Called with null arguments, the click handler skips toggling and the
                        // Recommended branch. It builds a filter from BrandFilter alone, since the
                        // new tree has nothing checked, so the gallery lists every series of the
                        // brand.
                        advTree1_NodeClick(null, null);
                        lastBrand = e;
                        // Image downloads run on the thread pool. The continuation runs on the UI
                        // synchronization context captured here, so RefreshGridIfVisible can touch
                        // controls. The task itself is deliberately not awaited.
                        _ = Task.Run(() => GetSeriesImages(filterManager.GetSeriesIDs())).ContinueWith(t1 => RefreshGridIfVisible(), TaskScheduler.FromCurrentSynchronizationContext());
                    }
                }
            }
            catch (Exception en)
            {
                throw en;
            }
            finally
            {
                IXRARIX.Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        /// <summary>
        /// Runs after the background image fetch. It only swaps placeholder images in when the
        /// filtered gallery is still the current view.
        /// </summary>
        private void RefreshGridIfVisible()
        {
            if (CurrentView == frmProdSelection.Viewtypes.Filtered)
            {
                ShowProgress(true, "Getting Images...");
                UpdateImage();
                ShowProgress(false, "");
            }
        }

        /// <summary>
        /// Stores whatever control the option picker currently reports, which may be null, and lets
        /// OKStatus enable or disable the Add button to match.
        /// </summary>
        private void SeriesOptionSelect1_OptionSelected(object sender, EventArgs e)
        {
            if (sender is IXRARIX.ProductSelection.SeriesOptionSelect)
            {
                ProductSelection.PPServicePre.controlListItem sel = ((IXRARIX.ProductSelection.SeriesOptionSelect)sender).GetSelectedControl();

                optionsSelection = sel;
                OKStatus();
            }
        }
        /// <summary>
        /// Brand name and optional control-technology filter of the current brand.
        /// advTree1_NodeClick copies it into every filter it builds, and GetFilterData uses its
        /// BrandName to decide which control brands to download.
        /// </summary>
        private FilterDimensions BrandFilter;
        /// <summary>
        /// Static map from brand name to acronym, rebuilt each time GetFilterData gets the brand
        /// list. LoadFilters uses it to narrow the recommended list, and galleryItem_MouseDown
        /// searches it in reverse to name a picked control's brand.
        /// </summary>
        static Dictionary<string, string> BrandAcronymLookup = null;
        private void frmProdSelection_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void CtlOrderTree1_FilterApplied()
        {
            warningBox1.Hide();
        }
        #endregion
 
        #region Warning
        /// <summary>
        /// method to set the messages in the warning bar
        /// </summary>
        protected void SetWarningBar(string text)
        {
            //set events
            warningBox1.CloseClick += new EventHandler(WarningBox1_CloseClick);
            // Sets the bar's automatic-close timeout; it is also hidden by WarningBox1_CloseClick,
            // HideWarningBar and CtlOrderTree1_FilterApplied.
            warningBox1.AutoCloseTimeout = 4000;

            //show warning
            warningBox1.Text = text;
            warningBox1.Visible = true;
            warningBox1.Show();
        }

        private void WarningBox1_CloseClick(object sender, EventArgs e)
        {
            warningBox1.Hide();
        }

        /// <summary>
        /// hide the warning bar
        /// </summary>
        protected void HideWarningBar()
        {
            warningBox1.Hide();
        }
        #endregion


        #region methods


        /// <summary>
        /// Connection failed
        /// </summary>
        protected void ConnectionFailed(string error)
        {
            // The service's error text is appended, so the user sees both the fixed prefix and the
            // underlying message.
            string Msg = "Error retrieving product data. " + error;

            SetWarningBar(Msg);
            SetConnected(false);
        }

        /// <summary>
        /// Put form into a non-connnected state.
        /// </summary>
        protected void SetConnected(bool connected)
        {
            // Disconnecting always disables OK. Reconnecting only re-enables the tree, and OK is
            // turned back on only through OKStatus.
            if (!connected)
            {
                btnOK.Enabled = false;
            }

            advTree1.Enabled = connected;
        }


        /// <summary>
        /// Rebuilds the columns only when the product type changes. The column-width handler is
        /// switched off during the rebuild so it does not resize column 1 while the columns are
        /// half built, then its earlier state is restored.
        /// </summary>
        protected void SetFileListStyle(ProductTypes prodtype, ListView listView)
        {
            if (prodtype == lastView)
            {
                return;
            }

            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.HideSelection = false;
            listView.ShowGroups = false;
            listView.HeaderStyle = ColumnHeaderStyle.Clickable;
            bool pre = enableFileList1SizeChangeEvent;
            enableFileList1SizeChangeEvent = false;
            listView.Columns.Clear();
            listView.Columns.Add(CreateColumn("catalog", "Catalog", 225, HorizontalAlignment.Left, lstStyle));
            if(prodtype == ProductTypes.Luminiare)
                {
                listView.Columns.Add(CreateColumn("description", "Description", 120, HorizontalAlignment.Left, lstStyle));
                listView.Columns.Add(CreateColumn("lamp", "Lamp", 200, HorizontalAlignment.Left, lstStyle));
                listView.Columns.Add(CreateColumn("distribution", "Distribution", 200, HorizontalAlignment.Left, lstStyle));
            }
            else
            {
                // For controls the description column takes the list width minus 230, leaving room
                // for the 225-pixel catalog column plus a small margin. For a 700-pixel list it
                // starts at 470.
                listView.Columns.Add(CreateColumn("description", "Description", listView.Width - 230, HorizontalAlignment.Left, lstStyle));
            }
            enableFileList1SizeChangeEvent = pre;
            // Calls the form's resize handler with null arguments after the columns change.
            FrmProdSelection_Resize(null, null);
            lastView = prodtype;
        }

        /// <summary>
        /// Downloads the brand list, then the series attributes of the control brands still
        /// pending, and adds them to filterManager. It returns false only when the task is refused
        /// or the brand list cannot be fetched. Any later exception is swallowed and the method
        /// still returns true.
        /// </summary>
        private async Task<bool> GetFilterData()
        {
            var token = IXRARIX.Project.Project.Instance.AsyncManager.RegisterTask("GetFilterData");
            if (token == null) return false;

            try
            {
                try
                {
                    // Cloud favourites load inside their own swallowed try, so a failure there
                    // only loses the Recommended node and does not stop the brand download.
                    ServiceHelper.SetupProdSelectionEndPoint(ws);
                    this.GetCloudFavorites();
                }
                catch { }

                try
                {
                    // Kept in a static field, so GetBrandByAcronym and GetBrandAcronym also work
                    // in later dialogs that skip this download.
                    brands = await ws.GetBrandsAsync(ServiceHelper.GetAppKey());
                }
                catch (Exception ex)
                {
                    ConnectionFailed(ex.Message);
                    ShowProgress(false, "");
                    return false;
                }

                int foldercount = 0;
                int cnt = 0;
                List<int> seriesIDs = new List<int>();
                BrandAcronymLookup = new Dictionary<string, string>();
                Dictionary<int, string> seriesNameLookup = new  Dictionary<int, string> ();
                foreach (PPServicePre.brandItem b in brands)
                {
                    // A brand is considered if it is available in visual, is a control brand, or
                    // has one fixed acronym. Only control brands not yet downloaded can reload.
                    // Example: when BrandFilter names brand X, only X's series are fetched; when
                    // it has no brand name, every pending control brand is fetched.
                    if (b.isAvailableInVisual || b.ProductType == PPServicePre.ProductTypes.Control || b.Acronym == "FR")
                    {
                        var reload = false;
                        if (b.ProductType == PPServicePre.ProductTypes.Control  && !DownloadedBrands.Contains(b.BrandName))
                        {
                            if (this.BrandFilter != null && this.BrandFilter.BrandName != null && string.Equals(this.BrandFilter.BrandName, b.BrandName))
                            {
                                reload = true;
                            }
                            else if (this.BrandFilter == null || this.BrandFilter.BrandName == null)
                            {
                                reload = true;
                            }
                        }
                        // Every considered brand gets an acronym entry, whether or not its
                        // attributes are reloaded.
                        BrandAcronymLookup[b.BrandName] = b.Acronym;
                        // Keyed by series id, so a series that appears under two product types is
                        // requested again and the later task replaces the earlier one.
                        var taskList = new Dictionary<int, Task<PPServicePre.attributeWithValues[]>>();
                        if (reload)
                        {
                            
                            foreach (PPServicePre.ProductType pt in b.ProductTypesList)
                            {
                                foreach (PPServicePre.seriesNode s in pt.SeriesList)
                                {
                                    seriesIDs.Add(s.SeriesID);
                                    foldercount++;
                                    try
                                    {
                                        // Series without a name get no attribute request and no
                                        // name entry, but their ids are still counted in
                                        // seriesIDs.
                                        if (!string.IsNullOrEmpty(s.Name) ) 
                                        { 
                                            // The requests start without being awaited one by one,
                                            // so all of a brand's series download at the same time
                                            // and are awaited together below.
                                            taskList[s.SeriesID] = ws.GetAttributesAsync(b.Acronym, s.Name, "", "", ServiceHelper.GetAppKey());
                                            seriesNameLookup[s.SeriesID] = s.Name;
                                        }
                                    }
                                    catch { }
                                }
                            }
                            // If any request faults, this await throws. The outer catch swallows
                            // it, so this brand is not marked downloaded and the remaining brands
                            // in the loop are not reached.
                            await Task.WhenAll(taskList.Values.ToArray());
                            foreach (var row in taskList)
                            {
                                // The name lookup always succeeds, because each taskList key was
                                // added together with a name entry.
                                filterManager.AddToLookup(row.Key, row.Value.Result, b.BrandName, seriesNameLookup[row.Key] );
                            }
                            // Marks the brand as done, so later calls and later dialogs skip it.
                            DownloadedBrands.Add(b.BrandName);
                        }

                        cnt++;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                IXRARIX.Project.Project.Instance.AsyncManager.TaskComplete(token);
            }

            return true;
        }


        /// <summary>
        /// Runs on a thread-pool thread. Ids already cached are dropped first, and the rest come
        /// back from one service call. Each image is decoded from its blob, or downloaded from
        /// filterManager's URL when no blob came back. It always returns true, and any failure just
        /// leaves that id uncached.
        /// </summary>
        private async Task<bool> GetSeriesImages(int[] ids)
        {
            var token = IXRARIX.Project.Project.Instance.AsyncManager.RegisterTask("GetSeriesImages");
            if (token == null) return true;
            try
            {
                // The cache is also read on the UI thread, so it is locked for the key snapshot
                // here and for each write below.
                lock (SeriesImageCache)
                    ids = ids.Except(SeriesImageCache.Keys).ToArray();
                var images = await ws.GetSeriesImagesAsync(ids);
                // One WebClient serves every URL fallback in the batch and is disposed once the
                // loop ends.
                using (WebClient client = new WebClient())
                    foreach (var item in images)
                    {

                        if (item.ImageBlob != null)
                        {
                            var s = new System.IO.MemoryStream(item.ImageBlob);
                            try
                            {
                                if (s != null)
                                {
                                    // The memory stream is not disposed on success, because a GDI+
                                    // image decoded from a stream needs that stream for the
                                    // image's lifetime. It is disposed only when decoding fails.
                                    var img = Image.FromStream(s, true);
                                    // Any size other than exactly 96 by 96, for example 200 by
                                    // 150, is thumbnailed to the 96-pixel target.
                                    if (img.Width != galleryThumbNailSize || img.Height != galleryThumbNailSize)
                                    {
                                        img = ImageHelper.CreateThumbNail(img, galleryThumbNailSize, true);
                                    }
                                    lock (SeriesImageCache)
                                        SeriesImageCache[item.SeriesID] = img;
                                }
                            }
                            catch (Exception)
                            { s.Dispose(); }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(filterManager.GetImageURL(item.SeriesID)))
                            {
                                LoadProductImages(client, filterManager.GetImageURL(item.SeriesID), item.SeriesID);
                            }
                        }
                    }
            }
            catch 
            {
            }
            finally
            {
                IXRARIX.Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
            return true;
        }

        /// <summary>
        /// Downloads an image from a URL and caches its thumbnail. On failure it removes any cache
        /// entry for the id, so the next GetSeriesImages call requests that series again.
        /// </summary>
        private void LoadProductImages(WebClient wc, string url, int seriesID)
        {
            try
            {
                using (System.IO.Stream stream = wc.OpenRead(url))
                {
                    var thumb = ImageHelper.CreateThumbNail(Image.FromStream(stream),
                        galleryThumbNailSize, true);
                    lock (SeriesImageCache)
                        SeriesImageCache[seriesID] = thumb;
                }

            }
            catch 
            {
                lock (SeriesImageCache)
                    SeriesImageCache.Remove(seriesID);
            }

        }
        /// <summary>
        /// Puts the tree back to a single "Loading filters..." node and empties the gallery.
        /// FiltersNode points at that placeholder, so a click before LoadFilters finds no filter
        /// values.
        /// </summary>
        private void ResetSolution()
        {
            advTree1.Nodes.Clear();
            FiltersNode = new Node();
            FiltersNode.Text = "Loading filters...";
            advTree1.Nodes.Add(FiltersNode);
            itPnlThumbnails.Items.Clear();
        }
        /// <summary>
        /// Rebuilds the tree from filterManager for the current BrandFilter. The tree holds an
        /// optional Recommended node first, then one bold group node per filter group with its
        /// values sorted alphabetically as checkable children. With no BrandFilter, only the
        /// placeholder node remains.
        /// </summary>
        private void LoadFilters()
        {
            advTree1.Nodes.Clear();
            advTree1.ExpandImage = advTree1.ExpandImageCollapse
                = ImageHelper.EmptyImage(1);

            advTree1.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;

            ShowProgress(true, "Loading brands...");
            ElementStyle fs = new ElementStyle();
            fs.Font = new Font("Segoe UI", 10, FontStyle.Bold);
            FiltersNode = new Node();
            FiltersNode.Text = "Loading filters...";
            FiltersNode.Style = fs;
            advTree1.Nodes.Add(FiltersNode);

            if (BrandFilter != null)
            {
                // Values are limited to the brand name and, when a technology filter exists, only
                // its first entry. Otherwise null is passed for that dimension.
                var filters = filterManager.GetFilterValues(BrandFilter.BrandName,
                   BrandFilter.ControlTechnologyBrand?.Count() > 0? BrandFilter.ControlTechnologyBrand.First() : null);
                FiltersNode.Text = "Filters";
                // The Recommended node appears only when a brand name is set, favourites have
                // loaded, and the brand's acronym is known. Its Tag holds the matching controls
                // array, which advTree1_NodeClick detects to show those controls instead of a
                // filtered gallery.
                if (!string.IsNullOrEmpty(BrandFilter.BrandName) && RecommendedProductList != null && BrandAcronymLookup.ContainsKey(BrandFilter.BrandName))
                {
                    var recommendedControls = RecommendedProductList.Where(x => x.BrandAcronym == BrandAcronymLookup[BrandFilter.BrandName]).ToArray();
                    if (recommendedControls.Length > 0)
                    {
                        Node rowGroup = new Node();
                        rowGroup.Text = "Recommended";
                        rowGroup.Tag = recommendedControls;
                        rowGroup.CheckBoxVisible = true;
                        FiltersNode.Nodes.Add(rowGroup);
                    }
                }
                foreach (FilterManager.Filter f in filters)
                {
                    Node rowGroup = new Node();
                    rowGroup.Text = f.Group;
                    rowGroup.Style = fs;
                    FiltersNode.Nodes.Add(rowGroup);
                    foreach(var row in f.Filters.OrderBy(x => x))
                    {
                        Node rownode = new Node();
                        rownode.Text = row;
                        rownode.CheckBoxVisible = true;
                        rowGroup.Nodes.Add(rownode);
                    }
                }
            }

            // Expands every group so all filter values are visible without extra clicks.
            FiltersNode.ExpandAll();

            isUpdating = false;
            ShowProgress(false, "");
            // The first point where the tree is enabled after Load. OK still depends on OKStatus.
            SetConnected(true);
        }

        /// <summary>
        /// Get a description of the series
        /// </summary>
        /// <param name="seriesID"></param>
        private void GetDescription(int seriesID)
        {
            var token = IXRARIX.Project.Project.Instance.AsyncManager.RegisterTask("GetDescription");
            if (token == null) return;

            try
            {
                if (!SeriesDescription.ContainsKey(seriesID))
                {
                    PPServicePre.seriesDetails dets = ws.GetSeriesDetails(seriesID);
                    if (dets != null)
                    {
                        SeriesDetails[seriesID] = dets;
                        SeriesDescription[seriesID] = SeriesOptionSelect.CleanupFamilyDescription(dets.FamilyDescription);
                        // The cleaned FamilyDescription is stored first and then replaced when the
                        // raw value is empty. Example: an empty FamilyDescription with IntendedUse
                        // "Wall mount" leaves the cleaned "Wall mount".
                        if (string.IsNullOrEmpty(dets.FamilyDescription))
                        {
                            if (!string.IsNullOrEmpty(dets.IntendedUse))
                            {
                                SeriesDescription[seriesID] = SeriesOptionSelect.CleanupFamilyDescription(dets.IntendedUse);
                            }
                            else if (!string.IsNullOrEmpty(dets.Features))
                            {
                                SeriesDescription[seriesID] = SeriesOptionSelect.CleanupFamilyDescription(dets.Features);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            finally
            {
                IXRARIX.Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
        }


        /// <summary>
        /// Fetches the product-list structure stored under a fixed list key and flattens every
        /// top-level entry into controls. An entry that fails is skipped. The static
        /// RecommendedProductList is replaced as a whole, but an exception from the first call
        /// reaches the caller.
        /// </summary>
        private void GetCloudFavorites()
        {
            var cloudProductList = ws.GetProductListStructure("vcfavs", ServiceHelper.GetAppKey());
            List<PPServicePre.controlListItem> recommendedControls = new List<PPServicePre.controlListItem>();
            foreach(var item in cloudProductList)
            {
                try
                {
                    if(item != null) 
                        GetListItems(item, ref recommendedControls );
                }
                catch (Exception)
                {

                }
            }
            RecommendedProductList = recommendedControls;

        }


        /// <summary>
        /// Mirrors a product-list folder tree in advTree1. With a null parent the item becomes a
        /// new root; otherwise it becomes a child node. That node is then the parent passed down
        /// when recursing into its subfolders.
        /// </summary>
        private void AddNodes(PPServicePre.ProductListItem itm, Node parent)
        {
            if (parent == null)
            {
                parent = new Node();
                parent.Text = itm.Name;
                parent.Tag = itm;
                parent.Image = IXRARIX.ProductSelection.Properties.Resources.folder_horizontal;
                advTree1.Nodes.Add(parent);
            }
            else
            {
                Node node = new Node();
                node.Text = itm.Name;
                node.Tag = itm;
                node.Image = IXRARIX.ProductSelection.Properties.Resources.folder_horizontal;
                parent.Nodes.Add(node);
                parent = node;
            }

            foreach (PPServicePre.ProductListItem child in itm.Subfolders)
            {
                AddNodes(child, parent);
            }
        }

        /// <summary>
        /// Fills the thumbnail panel in one of three modes. Brand mode shows horizontal logo tiles.
        /// Product-type mode shows a header per child node with its series tiles below. Series mode
        /// shows one header with the node's series tiles. In the two series modes, headers that
        /// ended up with no tiles are then removed. Passing false only hides the panel.
        /// </summary>
        private void ShowGallery(bool shown, Node parentNode, bool brandsGallery, bool prodTypeGallery, bool seriesGallery)
        {
            if (shown)
            {
                lblStatus.Text = "Loading...";
                SwitchView(Viewtypes.Gallery);
                itPnlThumbnails.BeginUpdate();
                itPnlThumbnails.AutoScrollPosition = new Point(0, 0);
                itPnlThumbnails.Items.Clear();
                // The parent node is kept in the panel's Tag.
                itPnlThumbnails.Tag = parentNode;
                itPnlThumbnails.HorizontalItemAlignment = eHorizontalItemsAlignment.Left;
                itPnlThumbnails.LayoutOrientation = eOrientation.Vertical;
                itPnlThumbnails.FitButtonsToContainerWidth = true;
                itPnlThumbnails.ResizeItemsToFit = true;
                itPnlThumbnails.Dock = DockStyle.Fill;
                itPnlThumbnails.MultiLine = false;
                if (brandsGallery)
                {
                    itPnlThumbnails.LayoutOrientation = eOrientation.Horizontal;
                    itPnlThumbnails.MultiLine = true;
                    foreach (Node itm in parentNode.Nodes)
                    {
                        if (itm.Tag != null)
                        {
                            var brandItem = itm.Tag as IXRARIX.ProductSelection.PPServicePre.brandItem;
                            if (brandItem != null)
                            {
                                ButtonItem coltype = new ButtonItem();
                                coltype.Tag = itm;
                                coltype.Tooltip = brandItem.BrandName;
                                coltype.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
                                coltype.ImagePaddingHorizontal = 60;
                                coltype.ImagePaddingVertical = 30;
                                var img = GetBrandImageFromCache(brandItem.Acronym);
                                // Logos come from the per-dialog cache, otherwise they are
                                // downloaded, except for one fixed acronym. A brand whose logo
                                // cannot be obtained gets no tile at all.
                                if (img == null && brandItem.Acronym != "BO")
                                {
                                    img = DownloadImageFileToImage(brandItem.ImageURL);
                                    if (img != null)
                                    {

                                        var wucat = new brandImageItem();
                                        wucat.acronym = brandItem.Acronym;
                                        wucat.image = img;
                                        brandImageCache.Add(wucat);
                                    }

                                }
                                if (img != null)
                                {
                                    var item2 = CreateBrandGalleryItem(itm, img);
                                    itPnlThumbnails.Items.Add(item2);
                                }
                            }
                        }
                    }
                }
                else if (prodTypeGallery)
                {
                    foreach (Node itm in parentNode.Nodes)
                    {
                        var group = CreateHeaderItem(itm.Text);
                        itPnlThumbnails.Items.Add(group);
                        int rowCnt = 0;
                        foreach (Node subItm in itm.Nodes)
                        {
                            
                            if (subItm.Tag is PPServicePre.seriesNode)
                            {
                                var series = (PPServicePre.seriesNode)subItm.Tag;

                                Image icon = GetSeriesImageFromCache(series.SeriesID);
                                itPnlThumbnails.Items.Add(CreateDetailedGalleryItem(subItm, series.SeriesID, icon));
                                rowCnt++;
                            }
                        }
                        // The header's Tag holds its tile count as a string, which the cleanup
                        // pass below reads.
                        group.Tag = rowCnt.ToString();
                    }
                }
                else  if(seriesGallery)
                {
                    var group = CreateHeaderItem(parentNode.Text);
                    itPnlThumbnails.Items.Add(group);
                    int rowCnt = 0;
                    foreach (Node subItm in parentNode.Nodes)
                    {
                        var series = subItm.Tag as PPServicePre.seriesNode;
                        if (series != null)
                        {

                            Image icon = GetSeriesImageFromCache(series.SeriesID);
                            itPnlThumbnails.Items.Add(CreateDetailedGalleryItem(subItm, series.SeriesID, icon));
                            rowCnt++;
                        }
                    }
                    group.Tag = rowCnt.ToString();
                }
                if(prodTypeGallery | seriesGallery)
                {
                    //Remove empty groups first
                    List<BaseItem> removeList = new List<BaseItem>();
                    // Only items whose Tag is a string, meaning the headers, are counted. Tiles
                    // carry Node tags and are never removed. A header tagged "0" is removed and
                    // one tagged "3" is kept.
                    foreach (var itm in itPnlThumbnails.Items)
                    {
                        var group = itm as BaseItem;
                        if (group != null)
                        {
                            var cnt = 0;
                            if (group.Tag is string)
                            {
                                Int32.TryParse(group.Tag.ToString(), out cnt);
                                if (cnt == 0)
                                {
                                    removeList.Add(group);
                                
                                }
                                    
                            }
                        }
                    }
                    // Items are collected first and removed afterwards, because removing from
                    // Items while enumerating it is not allowed.
                    if(removeList.Count > 0)
                        removeList.ForEach(x => itPnlThumbnails.Items.Remove(x));
                }
                
                itPnlThumbnails.VerticalScroll.Value = 0;

                itPnlThumbnails.Refresh();
                itPnlThumbnails.RecalcLayout();
                itPnlThumbnails.EndUpdate();
            }
            itPnlThumbnails.Visible = shown;
            lblStatus.Text = "";
            FrmProdSelection_Resize(null, null);

        }

        /// <summary>
        /// Shows the controls of the Recommended node grouped by category, one header per category.
        /// For two particular brand captions, compared case-insensitively, only catalogs starting
        /// with a given letter are kept.
        /// </summary>
        private void ShowRecommendedGallery(PPServicePre.controlListItem[] controls)
        {
            lblStatus.Text = "Loading...";
            SwitchView(Viewtypes.Gallery);

            itPnlThumbnails.BeginUpdate();
            itPnlThumbnails.AutoScrollPosition = new Point(0, 0);
            itPnlThumbnails.Items.Clear();
            itPnlThumbnails.HorizontalItemAlignment = eHorizontalItemsAlignment.Left;
            itPnlThumbnails.LayoutOrientation = eOrientation.Vertical;
            itPnlThumbnails.FitButtonsToContainerWidth = true;
            itPnlThumbnails.ResizeItemsToFit = true;
            itPnlThumbnails.Dock = DockStyle.Fill;
            itPnlThumbnails.MultiLine = false;
            if(lastBrand != null && string.Equals(lastBrand.Brand, "nlight air", StringComparison.OrdinalIgnoreCase))
            {
                controls = controls.Where(x => x.Catalog.ToUpper().StartsWith("R")).ToArray();
            }
            else if (lastBrand != null && string.Equals(lastBrand.Brand, "nlight", StringComparison.OrdinalIgnoreCase))
            {
                controls = controls.Where(x => x.Catalog.ToUpper().StartsWith("N")).ToArray();
            }
            // GroupBy keeps categories in the order they first appear in the array, so the headers
            // follow the service's ordering.
            foreach(var group in controls.GroupBy(x => x.Category))
            {
                var textItm = CreateHeaderItem(group.Key);
                itPnlThumbnails.Items.Add(textItm);
                foreach (var itm in group)
                {
                    // The current item count is passed as the shading index, so headers count too.
                    // With a header at index 0, the first control gets 1 and the alternate colour,
                    // and the second gets 2 and the panel colour.
                    itPnlThumbnails.Items.Add(CreateDetailedGalleryItem(itm, itPnlThumbnails.Items.Count));
                }
            }


            itPnlThumbnails.VerticalScroll.Value = 0;

            itPnlThumbnails.Refresh();
            itPnlThumbnails.RecalcLayout();
            itPnlThumbnails.EndUpdate();

            itPnlThumbnails.Visible = true;
            lblStatus.Text = "";
            FrmProdSelection_Resize(null, null);

        }
        /// <summary>
        /// Shows every series in filterManager that matches the filter, sorted by name. Rows are
        /// shaded alternately, and series whose image is not cached yet get the shared empty48
        /// placeholder. UpdateImage later swaps real images in.
        /// </summary>
        private void ShowFilterGallery(bool shown, FilterDimensions filter)
        {
            if (shown)
            {
                ShowProgress(true, "Loading...");
                SwitchView(Viewtypes.Filtered);
                int cnt = 0;
                // The panel is sized to panel1 before the items are built, because each item's
                // width is taken from the panel's width minus 20.
                itPnlThumbnails.Width = panel1.Width;
                itPnlThumbnails.Height = panel1.Height;
                itPnlThumbnails.BeginUpdate();
                itPnlThumbnails.AutoScrollPosition = new Point(0, 0);
                itPnlThumbnails.Items.Clear();
                // Keeps the filter that produced this gallery in the panel's Tag.
                itPnlThumbnails.Tag = filter;
                itPnlThumbnails.BackColor = settings.PanelBackground;
                itPnlThumbnails.BackgroundStyle.BackColor = settings.PanelBackground;
                itPnlThumbnails.BackgroundStyle.BackColor2 = settings.PanelBackground; ;
                itPnlThumbnails.BackgroundStyle.BorderColor = settings.BorderColor;
                itPnlThumbnails.BackgroundStyle.BorderColor2 = settings.BorderColor;
                itPnlThumbnails.HorizontalItemAlignment = eHorizontalItemsAlignment.Left;
                itPnlThumbnails.LayoutOrientation = eOrientation.Vertical;
                itPnlThumbnails.FitButtonsToContainerWidth = true;
                itPnlThumbnails.ResizeItemsToFit = true;
                itPnlThumbnails.Dock = DockStyle.Fill;
                itPnlThumbnails.MultiLine = false;

                foreach (FilterDimensions row in filterManager.FindMatches(filter).OrderBy(x => x.Name))
                {

                    itPnlThumbnails.Items.Add(CreateDetailedGalleryItem(row.SeriesID, row, GetSeriesImageFromCache(row.SeriesID), cnt));
                    cnt++;
                }
                itPnlThumbnails.VerticalScroll.Value = 0;

                itPnlThumbnails.Refresh();
                itPnlThumbnails.RecalcLayout();
                itPnlThumbnails.EndUpdate();
            }
            itPnlThumbnails.Visible = shown;
            ProgressHide();

            FrmProdSelection_Resize(null, null);
        }

        /// <summary>
        /// Replaces placeholder images after background loading. Only label items whose Tag parses
        /// as a series id and whose Image is still the same empty48 object are touched, so rows
        /// that already have an image keep it. Images are rounded the same way as in
        /// CreateDetailedGalleryItem.
        /// </summary>
        private void UpdateImage()
        {
            itPnlThumbnails.BeginUpdate();
            foreach (var itm in itPnlThumbnails.Items)
            {
                var item = itm as LabelItem;
                if (item != null)
                {
                    var id = -1;
                    if (Int32.TryParse(item.Tag.ToString(), out id) && item.Image == this.empty48)
                    {
                        Image icon = GetSeriesImageFromCache(id);
                        if (icon != null)
                        {
                            item.Image = ImageHelper.RoundImageCorners(ImageHelper.ResizeImage(icon, 48, 48), 12);
                        }
                    }
                }
            }
            itPnlThumbnails.EndUpdate();
        }


        /// <summary>
        /// Builds a bold, accent-coloured label with a bottom rule. It gets no mouse handlers, so
        /// clicking a header does nothing. Its width is the panel width minus 40.
        /// </summary>
        private LabelItem CreateHeaderItem(string txt)
        {
            LabelItem item = new LabelItem();
            item.BorderType = eBorderType.None;
            item.FontBold = true;
            item.Text = txt;
            item.Width = itPnlThumbnails.Width - 40;
            item.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            item.BorderSide = eBorderSide.Bottom;
            item.BackColor = settings.PanelBackground;
            item.ForeColor = settings.AccentColor;
            item.PaddingLeft = 10;
            item.PaddingTop = 10;
            item.PaddingBottom = 10;
            item.CommandParameter = "header";
            return item;
        }

        /// <summary>
        /// Builds a logo-only tile with no text; its final size is 280 by 130. The Tag holds the
        /// brand's tree node, so a click selects that node.
        /// </summary>
        private LabelItem CreateBrandGalleryItem(Node node, Image img)
        {
            LabelItem item = new LabelItem();
            item.Text = "";
            item.Tooltip = "";
            item.Tag = node;
            item.WordWrap = true;
            item.TextLineAlignment = StringAlignment.Center;
            item.Width = 230;
            item.BorderType = eBorderType.None;
            item.MouseDownCapture = true;
            item.Font = new Font(this.Font.FontFamily, this.Font.Size, System.Drawing.FontStyle.Bold);
            item.ForeColor = Color.FromArgb(67, 196, 249);
            item.Image = img;
            item.Width = 280;
            item.Height = 130;


            item.MouseEnter += new System.EventHandler(galleryItem_MouseEnter);
            item.MouseLeave += new System.EventHandler(galleryItem_MouseLeave);
            item.MouseDown += new System.Windows.Forms.MouseEventHandler(galleryItem_MouseDown);
            return item;
        }


        /// <summary>
        /// Centres an image that is not 96 pixels on a white 96 by 96 canvas, one axis at a time. A
        /// 96 by 48 image is drawn at y = 24. A 64 by 64 image is drawn at x = 16, y = 0; the
        /// canvas is then already 96 high, so the second pass is skipped. With no image the tile is
        /// 100 high; otherwise its height is the image height plus 24, leaving room for the
        /// caption.
        /// </summary>
        private LabelItem CreateGalleryItem(Node node, Image img)
        {
            LabelItem item = new LabelItem();
            item.Text = node.Text;
            item.Tag = node;
            item.WordWrap = true;
            item.TextLineAlignment = StringAlignment.Far;
            item.TextAlignment = StringAlignment.Center;
            item.ImagePosition = eImagePosition.Top;
            if (img == null)
            {
                item.Height = galleryThumbNailSize + 4;
            }
            else
            {
                if (img.Width != galleryThumbNailSize)
                {
                    Bitmap image = new Bitmap(96, 96);
                    Graphics graphics = Graphics.FromImage(image);
                    graphics.Clear(Color.White);
                    graphics.DrawImage(img, (galleryThumbNailSize - img.Width) / 2, 0);
                    img = image;

                }
                if (img.Height != galleryThumbNailSize)
                {
                    Bitmap image = new Bitmap(96, 96);
                    Graphics graphics = Graphics.FromImage(image);
                    graphics.Clear(Color.White);
                    graphics.DrawImage(img, 0, (galleryThumbNailSize - img.Height) / 2);

                    img = image;

                }
                item.Height = img.Height + 24;
                item.Image = img;
            }
            item.Width = 140;
            item.BorderType = eBorderType.None;
            item.MouseDownCapture = true;
            item.Font = new Font(this.Font.FontFamily, this.Font.Size, System.Drawing.FontStyle.Bold);
            item.ForeColor = Color.FromArgb(67, 196, 249);


            item.MouseEnter += new System.EventHandler(galleryItem_MouseEnter);
            item.MouseLeave += new System.EventHandler(galleryItem_MouseLeave);
            item.MouseDown += new System.Windows.Forms.MouseEventHandler(galleryItem_MouseDown);
            return item;
        }

        /// <summary>
        /// Builds a tile for a series tree node. The description comes from the cache, or from a
        /// synchronous GetDescription call when missing. The text is markup: the bold node name,
        /// plus the description with line breaks removed and cut to 250 characters. The node in Tag
        /// makes a click select that tree node.
        /// </summary>
        private BaseItem CreateDetailedGalleryItem(Node node, int seriesID, Image img)
        {

            string desc = null;
            if (SeriesDescription.ContainsKey(seriesID))
            {
                desc = SeriesDescription[seriesID];
            }
            else
            {
                GetDescription(seriesID);
                if (SeriesDescription.ContainsKey(seriesID))
                {
                    desc = SeriesDescription[seriesID];
                }
                desc = SeriesOptionSelect.CleanupFamilyDescription(desc);
            }
            LabelItem item = new LabelItem();
            item.WordWrap = true;
            item.Width = itPnlThumbnails.Width - 20;
            item.Height = 100;
            item.ForeColor = Color.Black;
            item.Stretch = true;
            item.ImagePosition = DevComponents.DotNetBar.eImagePosition.Left;

            item.Text = string.Format("<b><font>{0}</font></b>", node.Text);
            if (!string.IsNullOrEmpty(desc))
            {
                item.Text += string.Format("<br/><font><p padding=\"12,8,0,0\">{0}</p></font>", 
                    StringHelper.TruncateLongString(StringHelper.RemoveLineBreaks(desc), 250));
            }

            item.Tag = node;
            if (img != null)
            {
                if (img.Width != galleryThumbNailSize || img.Height != galleryThumbNailSize)
                {
                    // Non-96 images are scaled to 96 by 96, and a missing image becomes a blank
                    // 96-pixel image, so every tile has the same image width.
                    img = ImageHelper.ResizeImage(img, galleryThumbNailSize, galleryThumbNailSize);
                }
                item.Image = img;
            }
            else
            {
                item.Image = ImageHelper.EmptyImage(96);
            }
            item.ImagePosition = eImagePosition.Left;

            item.MouseEnter += new System.EventHandler(galleryItem_MouseEnter);
            item.MouseLeave += new System.EventHandler(galleryItem_MouseLeave);
            item.MouseDown += new System.Windows.Forms.MouseEventHandler(galleryItem_MouseDown);
            return item;
        }

        /// <summary>
        /// Builds a filtered-gallery row. The series id in Tag makes a click open SetSeriesView.
        /// Even counts get PanelBackground and odd counts BackGroundColor, so count 0 is plain and
        /// count 1 alternate. Colours come from the project-wide settings.
        /// </summary>
        private BaseItem CreateDetailedGalleryItem(int seriesId, FilterDimensions filter, Image img, int count)
        {

            
            LabelItem item = new LabelItem();
            item.WordWrap = true;
            item.Width = this.itPnlThumbnails.Width - 20;
            item.Height = 64;
            item.ForeColor = IXRARIX.Project.Project.Instance.settings.FontColor;
            item.BackColor = (count % 2 == 0) ? IXRARIX.Project.Project.Instance.settings.PanelBackground: IXRARIX.Project.Project.Instance.settings.BackGroundColor;
            item.Stretch = true;
            item.PaddingLeft = 8;
            item.ImagePosition = eImagePosition.Left;


            item.Text = string.Format("<b><font><div padding=\"6,10,0,0\">{0}</div></font></b>", filter.Name);
            if (!string.IsNullOrEmpty(filter.SeriesDescription))
            {
                item.Text += string.Format("<font><div padding=\"12,6,0,0\">{0}</div></font>", 
                    StringHelper.TruncateLongString(filter.SeriesDescription, 200));
            }
            

            item.Tag = seriesId;
            if (img != null)
            {
                // Images are shrunk to 48 pixels with corner radius 12. A missing image uses the
                // empty48 object, which UpdateImage recognises by reference.
                item.Image = ImageHelper.RoundImageCorners(ImageHelper.ResizeImage(img,48, 48), 12);
            }
            else
            {
                item.Image = this.empty48;
            }
            item.ImagePosition = eImagePosition.Left;

            item.MouseEnter += new System.EventHandler(galleryItem_MouseEnter);
            item.MouseLeave += new System.EventHandler(galleryItem_MouseLeave);
            item.MouseDown += new System.Windows.Forms.MouseEventHandler(galleryItem_MouseDown);
            return item;
        }

        /// <summary>
        /// Builds a row for one recommended control, showing catalog and description with no image.
        /// The control object in Tag makes a click pick it immediately.
        /// </summary>
        private BaseItem CreateDetailedGalleryItem(PPServicePre.controlListItem item, int count)
        {

            LabelItem galItem = new LabelItem();
            galItem.WordWrap = true;
            galItem.Width = this.itPnlThumbnails.Width - 20;
            galItem.Height = 64;
            galItem.ForeColor = settings.FontColor;
            galItem.BackColor = (count % 2 == 0) ? settings.PanelBackground : settings.BackGroundColor;
            galItem.Stretch = true;
            galItem.PaddingLeft = 8;
            galItem.Tag = item;
            galItem.ImagePosition = eImagePosition.Left;


            galItem.Text = string.Format("<b><font><div padding=\"6,10,0,0\">{0}</div></font></b>", item.Catalog);
            if (!string.IsNullOrEmpty(item.Description))
            {
                galItem.Text += string.Format("<font><div padding=\"12,6,0,0\">{0}</div></font>", item.Description);
            }
            galItem.ImagePosition = eImagePosition.Left;

            galItem.MouseEnter += new System.EventHandler(galleryItem_MouseEnter);
            galItem.MouseLeave += new System.EventHandler(galleryItem_MouseLeave);
            galItem.MouseDown += new System.Windows.Forms.MouseEventHandler(galleryItem_MouseDown);
            return galItem;
        }

        /// <summary>
        /// Downloads and decodes an image. Any failure, such as a null or bad URL, a network error
        /// or data that is not an image, returns null so the caller shows no tile.
        /// </summary>
        private Image DownloadImageFileToImage(string url)
        {
            try
            {
                WebClient wc = new WebClient();
                return Image.FromStream(new System.IO.MemoryStream(wc.DownloadData(url)));

            }
            catch
            {
                return null;
            }
        }
        private void galleryItem_MouseLeave(object sender, EventArgs e)
        {
            ((LabelItem)sender).ForeColor = settings.FontColor;
            this.Cursor = Cursors.Default;
        }
        private void galleryItem_MouseEnter(object sender, EventArgs e)
        {
            ((LabelItem)sender).ForeColor = settings.AccentColor;
            this.Cursor = Cursors.Hand;
        }
        /// <summary>
        /// Acts on the tile's Tag type. A Node selects that tree node. A series id opens the
        /// series. A recommended control is added to Selections as a control pick, then
        /// SelectedProducts is set and the form closes.
        /// </summary>
        private async void galleryItem_MouseDown(object sender, MouseEventArgs e)
        {
            LabelItem itm = (LabelItem)sender;

            if (itm.Tag is Node)
            {
                advTree1.SelectedNode = (DevComponents.AdvTree.Node)itm.Tag;
                advTree1.Focus();
            }
            else if (itm.Tag is int)
            {


                int seriesID = (int)itm.Tag;
                await SetSeriesView(seriesID, "");
            }
            else
            {
                var recommendedControl = itm.Tag as PPServicePre.controlListItem;
                if (recommendedControl != null)
                {
                    // The brand name comes from a reverse search of BrandAcronymLookup and is null
                    // when the acronym is not in the map.
                    controller.Selections.Items.Add(new PickItem(recommendedControl.ID, recommendedControl.Catalog, recommendedControl.Category, Product.ObjectType.Control,
                        recommendedControl.Modified,
                        BrandAcronymLookup.Where(x => x.Value == recommendedControl.BrandAcronym).Select(x => x.Key).FirstOrDefault(),
                        recommendedControl.Description, true));

                    this.SelectedProducts = controller.UpdateProducts();
                    this.Close();
                }
            }
        }

        #endregion

        /// <summary>
        /// Get the series image from cache.
        /// </summary>
        /// <param name="seriesID"></param>
        /// <returns></returns>
        private Image GetSeriesImageFromCache(int seriesID)
        {
            lock (SeriesImageCache)
            {
                if (SeriesImageCache.ContainsKey(seriesID))
                {
                    return SeriesImageCache[seriesID];
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search by acronym. An entry with a null image is skipped, so a later entry with
        /// the same acronym can still match.
        /// </summary>
        private Image GetBrandImageFromCache(string acronym)
        {
            foreach (var img in brandImageCache)
            {
                if (img.acronym == acronym)
                {
                    if (img.image != null)
                    {
                        return img.image;
                    }
                }
            }

            return null;
        }

        private bool isControlBrand(string acronym)
        {

            return true;
        }


        /// <summary>
        /// Wraps the name in bold markup and uses the same funnel icon collapsed and expanded. The
        /// tag goes into TagString.
        /// </summary>
        private Node CreateFolderNode(string name, string tag)
        {
            Node node = new Node(string.Format("<b>{0}</b>", name));
            node.TagString = tag;
            node.Image = IXRARIX.ProductSelection.Properties.Resources.funnel_none;
            node.ImageExpanded = IXRARIX.ProductSelection.Properties.Resources.funnel_none;
            node.ExpandAll();
            return node;
        }

        private Node CreateFolderNode2(string name, string tag)
        {
            Node node = new Node(name);
            node.TagString = tag;
            node.Image = IXRARIX.ProductSelection.Properties.Resources.folder_horizontal;
            node.ImageExpanded = IXRARIX.ProductSelection.Properties.Resources.folder_horizontal_open;

            return node;
        }

        /// <summary>
        /// Makes a radio-style node. A node named "Any" starts checked.
        /// </summary>
        private Node CreateRadioNode(string name)
        {
            Node node = new Node(name);
            node.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            node.CheckBoxVisible = true;
            if (name == "Any")
                node.Checked = true;
            return node;
        }


        /// <summary>
        /// Fills fileList1 with luminaire rows using four columns: catalog, description, lamp and
        /// distribution. An empty result warns and switches to the list view, unless the call came
        /// from a series or cloud-list click. Runs with isUpdating set so adding rows records no
        /// picks.
        /// </summary>
        private void SetFileList(IXRARIX.ProductSelection.PPServicePre.photometryListItem[] list)
        {

            isUpdating = true;

            SetFileListStyle(ProductTypes.Luminiare, fileList1);

            int grpCnt = 0;
            int cnt = 0;
            int visRows = 200;
            int cntTotal = ListViewHelper.GetVisibleRowCount(fileList1);

            fileList1.BeginUpdate();



            fileList1.Items.Clear();
            fileList1.Sorting = SortOrder.None;

            // Adding the list to panel1 moves it there from its designer parent, mainContainer,
            // because a control has only one parent.
            panel1.Controls.Add(fileList1);

            foreach (PPServicePre.photometryListItem p in list)
            {

                ListViewItem listItem = new ListViewItem(p.Catalog);

                listItem.Text = p.Catalog;
                // The photometry item in Tag is what fileList1_ItemChecked reads to build a
                // luminaire pick.
                listItem.Tag = p;
                listItem.SubItems.Add(p.Description);
                listItem.SubItems.Add(p.Lamp);
                listItem.SubItems.Add(p.Distribution);
                listItem.Checked = false;

                fileList1.Items.Add(listItem);
                cnt++;
                grpCnt++;
            }

            // Both non-empty branches just hide any earlier warning.
            if (cnt == 0 && !isListClick)
            {
                SetWarningBar(string.Format("No products found, please loosen your search criteria."));
                SwitchView(Viewtypes.Files);
            }

            else if (cnt > visRows)
            {

                HideWarningBar();
            }
            else
            {
                HideWarningBar();
            }


            fileList1.EndUpdate();
            ShowProgress(false, "");
            FrmProdSelection_Resize(null, null);

            isUpdating = false;
            isListClick = false;
           

        }

        /// <summary>
        /// True when any selection outside the "Luminaires" category has this exact catalog.
        /// </summary>
        private bool FileSelected(string catalog)
        {
            foreach (var item in controller.Selections.Items)
            {
                if ((item.Category != "Luminaires") && item.Catalog == catalog)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fills fileList1 with control rows. A null array leaves the list unchanged. Runs of rows
        /// with the same catalog are collapsed to the first, so the sequence A, A, B, A shows as A,
        /// B, A. Rows whose catalog is already in Selections start checked.
        /// </summary>
        private void SetFileList(IXRARIX.ProductSelection.PPServicePre.controlListItem[] controlsList)
        {
            if (controlsList == null)
                return;
            isUpdating = true;

            SetFileListStyle(ProductTypes.Control, fileList1);

            int grpCnt = 0;
            int cnt = 0;

            string lastCatalog = "";

            bool isDark = settings.User.Theme == ApplicationSettings.UserSettingsSection.Themes.Dark;
            int visRows = ListViewHelper.GetVisibleRowCount(fileList1);

            fileList1.BeginUpdate();


            fileList1.Items.Clear();
            fileList1.Sorting = SortOrder.None;
            foreach (PPServicePre.controlListItem row in controlsList)
            {

                var itm = new ListViewItem(row.Catalog);
                itm.Tag = row;
                itm.SubItems.Add(row.Description);
                itm.Checked = false;
                // Pre-checking is safe here because isUpdating is set, so fileList1_ItemChecked
                // does not add these rows a second time.
                if (controller.Selections.Items.Count > 0)
                {
                    var selectedItem = controller.Selections.Items.Where(x => x.Catalog == row.Catalog).FirstOrDefault();
                    itm.Checked = selectedItem != null;
                }
                
                if (row.Catalog != lastCatalog)
                {

                    // Shading follows the added-row count: the first row (count 0) is plain and
                    // the second (count 1) is shaded. Subitem 1 is coloured to match so the whole
                    // row looks the same.
                    if (cnt % 2 != 0)
                    {
                        if (isDark)
                        {
                            itm.BackColor = Color.FromArgb(54, 54, 54);
                            itm.SubItems[1].BackColor = itm.BackColor;
                            
                        }
                        else
                        {
                            itm.BackColor = Color.FromArgb(240, 240, 240);
                            itm.SubItems[1].BackColor = itm.BackColor;
                        }
                        
                    }
                    

                    fileList1.Items.Add(itm);
                    cnt++;
                    grpCnt++;
                }

                lastCatalog = row.Catalog;
            }


            fileList1.EndUpdate();
            ShowProgress(false, "");
            this.isUpdating = false;
            FrmProdSelection_Resize(null, null);
        }


        protected void AllowWebSearch(bool en)
        {
            lblStatus.Text = "";
        }

        /// <summary>
        /// Rebuilds the hidden txtFiles text from every pick outside "Luminaires" that is not
        /// marked removed, joined with commas. Catalogs "A1 " and "B2" give "A1, B2".
        /// </summary>
        protected void UpdateSelections()
        {
            isUpdating = true;
            txtFiles.Text = "";
            int cnt = 0;
            foreach (var item in controller.Selections.Items)
            {
                if (item.Category != "Luminaires" && !item.isRemoved)
                {
                    if (!string.IsNullOrEmpty(txtFiles.Text)) txtFiles.Text = txtFiles.Text + ", ";
                    txtFiles.Text = txtFiles.Text + item.Catalog.Trim();
                    cnt++;
                }
            }
            isUpdating = false;
        }

        /// <summary>
        /// Turns a list check into the pick's isRemoved flag, so unchecking keeps the pick but
        /// marks it removed.
        /// </summary>
        private void SelectionList_ItemCheck(object sender, ItemCheckedEventArgs e)
        {

            if (isUpdating) return;

            if (e.Item.Tag is PickItem)
            {
                var pick = (PickItem)e.Item.Tag;
                if (pick != null)
                {
                    pick.isRemoved = !e.Item.Checked;

                }
            }
            OKStatus(); 
        }

        /// <summary>
        /// The key goes into the column's Tag.
        /// </summary>
        public System.Windows.Forms.ColumnHeader CreateColumn(string key, string text, int defWidth, HorizontalAlignment align, BrowseListStyles style)
        {
            System.Windows.Forms.ColumnHeader result = new System.Windows.Forms.ColumnHeader();

            result.Text = text;
            result.Tag = key;
            result.TextAlign = align;
            result.Width = defWidth;
            result.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);

            return result;
        }


        private void btnSearch_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// DoEvents pumps the message queue so the label repaints before the UI thread blocks on
        /// synchronous work. It also lets other queued input run at that point.
        /// </summary>
        public void ShowProgress(bool shown, string text)
        {
            lblStatus.Visible = shown;
            lblStatus.Text = text;
            Application.DoEvents();
        }

        /// <summary>
        /// Stops and hides the progress ring as well as the status label.
        /// </summary>
        public void ProgressHide()
        {
            bool shown = false;
            LoadingCircle1.IsRunning = shown;
            LoadingCircle1.Visible = shown;
            lblStatus.Visible = shown;
            lblStatus.Text = "";
            Application.DoEvents();
        }

        protected void HitNetworkError()
        {
            isNetConnected = false;
            ProgressHide();
        }

        public static Image ByteArrayToImage(byte[] fileBytes)
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(fileBytes))
            {
                return Image.FromStream(stream);
            }
        }

        /// <summary>
        /// Index 0 is treated as no choice and gives "". Index 2 returns the text of item 2.
        /// </summary>
        private string GetDropDownValue(ComboBoxEx dd)
        {

            string result = "";

            if (dd.SelectedIndex > 0)
            {
                int itm = dd.SelectedIndex;
                result = dd.Items[itm].ToString();
            }
            return result;
        }

        /// <summary>
        /// Returns "" when the brand list has not been downloaded or the name is unknown; otherwise
        /// the first match wins.
        /// </summary>
        private string GetBrandAcronym(string name)
        {
            if (brands == null)
            {
                return "";
            }

            foreach (var b in brands)
            {
                if (b.BrandName == name)
                {
                    return b.Acronym;
                }
            }
            return "";
        }

        /// <summary>
        /// Reverse of GetBrandAcronym over the same static brand list. It also gives "" when the
        /// list is missing or the acronym is unknown.
        /// </summary>
        private string GetBrandByAcronym(string acronym)
        {
            if (brands == null)
            {
                return "";
            }

            foreach (var b in brands)
            {
                if (b.Acronym == acronym)
                {
                    return b.BrandName;
                }
            }
            return "";
        }

        /// <summary>
        /// Opens one series. Details come from the cache or the service, and then its controls list
        /// is fetched. With an order tree in filterManager, Selections is cleared and the option
        /// picker is loaded; otherwise, or if that fails, the controls go into the checkable list.
        /// The series and brand are recorded in settings, and TaskComplete always runs.
        /// </summary>
        public async Task SetSeriesView(int seriesID, string brandAcronym)
        {
            var token = IXRARIX.Project.Project.Instance.AsyncManager.RegisterTask("SetSeriesView");
            if (token == null) return;
            try
            {
                // Suppresses the "no products found" warning for this list fill.
                isListClick = true;
                _lastSeries = seriesID;
                ShowProgress(true, "Loading...");
                SwitchView(Viewtypes.Options);

                IXRARIX.ProductSelection.PPServicePre.seriesDetails dets;
                if (SeriesDetails.ContainsKey(seriesID))
                {
                    dets = SeriesDetails[seriesID];
                }
                else
                {
                    try
                    {
                        dets = await ws.GetSeriesDetailsAsync(seriesID);
                    }
                    catch (Exception)
                    {
                        // On a details failure the form is disconnected and the method returns;
                        // the finally block still completes the task token.
                        ConnectionFailed("Service not available");
                        return;
                    }
                }

                IXRARIX.ProductSelection.PPServicePre.controlListItem[] controls;
                // A failure here is caught by the outer catch, so nothing after it runs.
                controls = await ws.GetControlsListAsync(seriesID, null, "", ServiceHelper.GetAppKey());
                try
                {
                    var orderDetails = filterManager.GetOrderTree(seriesID);

                    if (orderDetails != null && orderDetails.Count > 0)
                    {
                        // Earlier picks are dropped because this path ends with optionsSelection,
                        // and btnOK_Click adds it only when Selections is empty.
                        controller.Selections.Items.Clear();
                      
                        var optionsList = orderDetails;
                        

                        this.seriesOptionSelect1.SetSeries(controls, dets, optionsList, this.GetSeriesImageFromCache(seriesID), filterManager.GetDescriptions(seriesID));
                    }
                    else
                    {
                        SwitchView(Viewtypes.Files);
                        SetFileList(controls);
                    }
                }
                catch
                {
                    SwitchView(Viewtypes.Files);
                    SetFileList(controls);
                }

                // Stores the series and brand acronym of the opened series in the settings'
                // ProdSelection section.
                settings.ProdSelection.LastSeries = dets.SeriesID;
                settings.ProdSelection.LastBrand = dets.BrandAcronym;

                if (brands != null)
                {
                    foreach (PPServicePre.brandItem brand in brands)
                    {
                        if (brand.Acronym == dets.BrandAcronym)
                        {
                            string BrandName = brand.BrandName;
                        }
                    }
                }

                _seriesCaption = dets.Name;

            }
            catch (Exception)
            {
                
            }
            finally
            {
                IXRARIX.Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        /// <summary>
        /// Setup a view for a cloud product list
        /// </summary>
        /// <param name="item"></param>
        public void SetCloudView(PPServicePre.ProductListItem item)
        {
            isListClick = true;
            ShowProgress(true, "Loading...");
            SwitchView(Viewtypes.Files);
            Application.DoEvents();

            try
            {
                
                List<PPServicePre.controlListItem> controls = new List<PPServicePre.controlListItem>();
                if (item != null)
                {
                    GetListItems(item, ref controls);
                    
                }
                SetFileList(controls.ToArray());
                _seriesCaption = item.Name;
                
              
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A node that has both ListKey and Path is a leaf, and its controls are fetched and
        /// appended. Any other node is walked recursively through its subfolders. A folder with two
        /// leaf subfolders therefore makes two service calls, and their results are appended in
        /// order.
        /// </summary>
        private void GetListItems(PPServicePre.ProductListItem item, ref List<PPServicePre.controlListItem> controls)
        {
            if ( !string.IsNullOrEmpty(item.ListKey) && !string.IsNullOrEmpty(item.Path))
            {
                var result = ws.GetControlsListFromProductList(item.ListKey, item.Path, ServiceHelper.GetAppKey());
                if (result != null)
                {
                    controls.AddRange(result);
                }
            }
            else
            {
                foreach (var child in item.Subfolders)
                {
                    GetListItems(child, ref controls);
                }
            }
        }
        /// <summary>
        /// Every view change first clears the pending option pick, refreshes OK and hides all four
        /// panels. It then shows only what the chosen view needs. The import button's visibility is
        /// re-evaluated, and the gallery takes the list's bounds.
        /// </summary>
        private void SwitchView(Viewtypes vw)
        {
            CurrentView = vw;
            optionsSelection = null;
            OKStatus();
            productBrands1.Visible = false;
            productBrands1.Dock = DockStyle.None;
            itPnlThumbnails.Visible = false;
            itPnlThumbnails.Dock = DockStyle.None;
            seriesOptionSelect1.Visible = false;
            seriesOptionSelect1.Dock = DockStyle.None;
            fileList1.Visible = false;
            fileList1.Dock = DockStyle.None;
            searchPanel.Visible = true;
            btnHome.Visible = true;
            lblSolution.Visible = true;
            panel1.Visible = true;

            switch (vw)
            {
                // The brand tiles fill the dialog, so the back button, the tree, the caption and
                // panel1 are all hidden.
                case Viewtypes.Brands:
                    btnHome.Visible = false;
                    AllowWebSearch(false);
                    productBrands1.Visible = true;
                    productBrands1.Dock = DockStyle.Fill;
                    searchPanel.Visible = false;
                    lblSolution.Text = "";
                    lblStatus.Visible = false;
                    panel1.Visible = false;
                    break;
                case Viewtypes.Files:
                    AllowWebSearch(true);
                    fileList1.Visible = true;
                    fileList1.Dock = DockStyle.Fill;
                    searchPanel.Visible = false;
                    break;
                case Viewtypes.Gallery:
                    AllowWebSearch(true);
                    searchPanel.Visible = true;
                    itPnlThumbnails.Visible = true;
                    itPnlThumbnails.Dock = DockStyle.Fill;
                    break;
                case Viewtypes.Filtered:
                    searchPanel.Visible = true;
                    itPnlThumbnails.Dock = DockStyle.Fill;
                    AllowWebSearch(true);
                    itPnlThumbnails.Visible = true;
                    lblSolution.Visible = true;
                    break;
                // The option picker is cleared on every entry, so a previous series' options never
                // show while the next one loads.
                case Viewtypes.Options:
                    AllowWebSearch(true);
                    seriesOptionSelect1.Visible = true;
                    seriesOptionSelect1.Dock = DockStyle.Fill;
                    seriesOptionSelect1.Clear();
                    searchPanel.Visible = false;
                    lblSolution.Visible = false;
                    break;
                default:
                    break;
            }
            btnImportPathway.Visible = lblSolution.Text == "Pathway" && !controller.fromSchedule;
            itPnlThumbnails.Bounds = fileList1.Bounds;

        }


        private void buttonX1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Enabled when an option is picked or Selections has any entry. Entries marked isRemoved
        /// still count.
        /// </summary>
        private void OKStatus()
        {
            btnOK.Enabled = optionsSelection != null || controller.Selections.Items.Count > 0;
        }

        private void txtSearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Return))
            {
                //enter default search button
                btnSearch_Click(null, null);
            }
        }




        /// <summary>
        /// Records the focused row and passes the list to SetSelectedFiles.
        /// </summary>
        private void fileList1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            lstListItem = null;
            ListView lst = (ListView)sender;
            if ((lst.FocusedItem != null))
            {
                if ((lst.FocusedItem != lstListItem))
                {
                    lstListItem = lst.FocusedItem;
                    SetSelectedFiles(lst);
                }
            }
        }

        /// <summary>
        /// Without a modifier key, a single selection or none clears SelectedItems.
        /// </summary>
        private void SetSelectedFiles(ListView lst)
        {
            if (!(_ShiftDown | _CTLDown))
            {
                if (lst.SelectedItems.Count <= 1)
                {
                    SelectedItems.Clear();
                }
            }
        }


        private void fileList1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            ListView lst = (ListView)sender;
        }

        private int d;

        private void fileList1_VirtualItemsSelectionRangeChanged(object sender, ListViewVirtualItemsSelectionRangeChangedEventArgs e)
        {
            d++;
            this.Text = d.ToString();
        }



        /// <summary>
        /// The option pick is added only when nothing else is selected. UpdateProducts then turns
        /// Selections into SelectedProducts before the form closes. The designer also gives this
        /// button DialogResult OK.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (optionsSelection != null && controller.Selections.Items.Count == 0)
            {
                var itm = optionsSelection;

                controller.Selections.Items.Add(new PickItem(itm.ID, itm.Catalog, itm.Category, IXRARIX.BaseDesigner.Information.Product.ObjectType.Control,
                                      itm.Modified, GetBrandByAcronym(itm.BrandAcronym), itm.Description, true));
            }

            this.SelectedProducts = controller.UpdateProducts();

            this.Close();
        }

        /// <summary>
        /// Asks for one export file. The path is stored, and the form closes, only when the dialog
        /// returns OK and VerifyFileFilter accepts the choice.
        /// </summary>
        private void btnImportPathway_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = "Select File";
                dlg.Multiselect = false;
                dlg.Filter = "Pathway Export|*.psa";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    if (OpenFileDialogResultVerification.VerifyFileFilter(dlg))
                    {
                        this.pathwayFile = dlg.FileName;
                        Close();
                    }
                }
            }
        }

        /// <summary>
        /// Luminaire rows are matched by PhotometryID and control rows by ID. A row with no pick
        /// adds one when it is checked. A row that already has a pick loses it, since the pick is
        /// marked and then removed from Selections. OK and txtFiles are refreshed afterwards.
        /// </summary>
        private void fileList1_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (isUpdating) return;
            if (e.Item.Tag is PPServicePre.photometryListItem)
            {
                var p = (PPServicePre.photometryListItem)e.Item.Tag;
                var itm = controller.Selections.GetItem(p.PhotometryID);

                if (itm == null)
                {
                    if (e.Item.Checked)
                        controller.Selections.Items.Add(new PickItem(p.PhotometryID, p.Catalog, "Luminaire", Product.ObjectType.Luminaire,
                        p.Modified, GetBrandByAcronym(p.BrandAcronym), p.Description, true));
                }
                else
                {
                    // isRemoved is set before the removal, in case the pick object is also held
                    // elsewhere.
                    itm.isRemoved = !e.Item.Checked;

                    this.controller.Selections.Items.Remove(itm);
                }
            }
            else if (e.Item.Tag is PPServicePre.controlListItem)
            {
                var p = (PPServicePre.controlListItem)e.Item.Tag;
                var itm = controller.Selections.GetItem(p.ID);

                if (itm == null)
                {
                    if (e.Item.Checked)
                        controller.Selections.Items.Add(new PickItem(p.ID, p.Catalog, p.Category, Product.ObjectType.Control,
                        p.Modified, GetBrandByAcronym(p.BrandAcronym), p.Description, true));
                }
                else
                {
                    itm.isRemoved = !e.Item.Checked;

                    this.controller.Selections.Items.Remove(itm);
                }

            }
            OKStatus();
            this.UpdateSelections();
        }

        #region Private Procedures

        private void UpdateTreeDisplay()
        {
        }

        #endregion



        private void advTree1_SelectionChanged(object sender, EventArgs e)
        {

        }

        private void advTree1_AfterCheck(object sender, AdvTreeCellEventArgs e)
        {

        }
        /// <summary>
        /// Recursively unchecks every node whose text differs from the clicked text. This makes the
        /// filter values single-choice across all groups, but equal texts in two groups both stay
        /// checked. Clicking "Sensor" unchecks everything except nodes named "Sensor".
        /// </summary>
        private void UncheckFilters(Node parent, string text)
        {
            foreach (Node itm in parent.Nodes)
            {
                if (itm.Text != text)
                {
                    itm.Checked = false;
                }
                UncheckFilters(itm, text);
            }
        }

        private void advTree1_AfterExpand(object sender, AdvTreeNodeEventArgs e)
        {
        }

        private void btnCancelSearch_Click(object sender, EventArgs e)
        {
            warningBox1.Hide();
        }

        private void txtSearchBox_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The three key handlers mark every key as handled, so txtFiles cannot be edited from the
        /// keyboard.
        /// </summary>
        private void txtFiles_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void txtFiles_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void txtFiles_KeyUp(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// some user screens now have two monitors.  Dialog was opening off screen.  This code will
        /// prevent that
        /// </summary>
        public void InsureFormVisible()
        {
            // When the saved position is off every screen, the form moves to the top-left corner
            // of the screen under the mouse cursor.
            if (!WindowPosition.IsOnScreen(this))
            {
                Screen screen = Screen.FromPoint(Cursor.Position);
                Location = screen.Bounds.Location;
            }
        }

        /// <summary>
        /// Backing flag for the property below, which uses it to know whether the width handler is
        /// currently attached.
        /// </summary>
        private bool _enableFileList1SizeChangeEvent = false;

        public bool enableFileList1SizeChangeEvent
        {
            get
            {
                return _enableFileList1SizeChangeEvent;
            }
            set
            {
                // The handler is attached or detached only when the value actually changes, so it
                // is never attached twice, and setting the same value again does nothing.
                if (value == true &&
                    _enableFileList1SizeChangeEvent == false)
                {
                    _enableFileList1SizeChangeEvent = true;

                    if (fileList1 != null)
                    {
                        fileList1.ColumnWidthChanged += fileList1_ColumnWidthChanged;
                    }
                }
                else if (value == false &&
                         _enableFileList1SizeChangeEvent == true)
                {
                    _enableFileList1SizeChangeEvent = false;

                    if (fileList1 != null)
                    {
                        fileList1.ColumnWidthChanged -= fileList1_ColumnWidthChanged;
                    }
                }
            }
        }

        private void FrmProdSelection_Resize(object sender, EventArgs e)
        {


        }
        private void ResizeGallery()
        {

        }


        /// <summary>
        /// Makes column 1 fill the rest of the list: the list width minus column 0 and 24 pixels. A
        /// 700-pixel list with a 225-pixel column 0 gives 451. The handler is detached while it
        /// sets the width, because that change raises this event again.
        /// </summary>
        private void fileList1_ColumnWidthChanged(object sender, System.Windows.Forms.ColumnWidthChangedEventArgs e)
        {
            enableFileList1SizeChangeEvent = false;
            if (fileList1.Columns.Count > 1)
            {
                fileList1.Columns[1].Width = (fileList1.Width) - (fileList1.Columns[0].Width + 24);
            }
            enableFileList1SizeChangeEvent = true;
        }

        private void searchPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Runs after Load. With no remembered brand it loads the brand tiles from the common
        /// products path, which may be null. Otherwise it resets the tree and reruns the brand
        /// handler for lastBrand without awaiting it.
        /// </summary>
        private void frmProdSelection_Shown(object sender, EventArgs e)
        {
            if (lastBrand == null)
            {
                productBrands1.LoadBrands(IXRARIX.Project.Project.Instance.Properties?.CommonProductsPath);
                SwitchView(Viewtypes.Brands);
            }
            else
            {
                ResetSolution();
                lblSolution.Text = lastBrand.Brand;
                
                ProductBrands1_BrandSelected(lastBrand);
            }
            btnImportPathway.Visible = lblSolution.Text == "Pathway" && !controller.fromSchedule;
        }

        /// <summary>
        /// From the options view or the list view, Back returns to the filtered gallery, which
        /// still holds its earlier items. From any other view it forgets the brand, reloads the
        /// brand tiles and resets the tree.
        /// </summary>
        private void btnHome_Click(object sender, EventArgs e)
        {
            if (CurrentView == Viewtypes.Options || CurrentView == Viewtypes.Files)
            {
                SwitchView(Viewtypes.Filtered);
            }
            else
            {
                lastBrand = null;
                SwitchView(Viewtypes.Brands);
                productBrands1.LoadBrands(IXRARIX.Project.Project.Instance.Properties?.CommonProductsPath);
                ResetSolution();

            }

        }

        /// <summary>
        /// Toggles the clicked checkbox and unchecks every other filter value. A click on the
        /// Recommended node shows its controls instead. Otherwise a filter is built from
        /// BrandFilter plus the first checked value of each group, a later group's value replacing
        /// an earlier one. Finally it shows the filtered gallery. Called with null it just rebuilds
        /// the gallery.
        /// </summary>
        private void advTree1_NodeClick(object sender, TreeNodeMouseEventArgs e)
        {
            // Only code running inside this handler may change check states; advTree1_BeforeCheck
            // cancels every other change.
            this.allowCheck = true;
            if (e != null && e.Node != null && e.Node.CheckBoxVisible)
            {
                e.Node.Checked = !e.Node.Checked;
            }

            

            if (e != null)
            {
                DevComponents.AdvTree.Node n = e.Node;
                this.UncheckFilters(FiltersNode, n.Text);
                var controls = n.Tag as IXRARIX.ProductSelection.PPServicePre.controlListItem[];
                
                if (controls != null)
                {
                    
                    ShowRecommendedGallery(controls);
                    return;
                }
            }
            this.allowCheck = false;

            FilterDimensions filter = new FilterDimensions();
            if (this.BrandFilter != null)
            {
                filter.BrandName = this.BrandFilter.BrandName;
                filter.ControlTechnologyBrand = this.BrandFilter.ControlTechnologyBrand;
            }
            foreach (Node nodegroups in FiltersNode.Nodes)
            {
                foreach (Node nodefilters in nodegroups.Nodes)
                {
                    if (nodefilters.Checked)
                    {
                        // Whatever group the checked value is in, it is applied as the control
                        // device type.
                        filter.ControlDeviceType = new List<string>() { nodefilters.Text };
                        break;
                    }
                }
            }
            ShowFilterGallery(true, filter);
        }

        private void advTree1_BeforeCheck(object sender, AdvTreeCellBeforeCheckEventArgs e)
        {
            // Blocks checkbox changes that happen while advTree1_NodeClick is not running.
            e.Cancel = !this.allowCheck;
        }

        private void frmProdSelection_ResizeEnd(object sender, EventArgs e)
        {

        }
    }
}
