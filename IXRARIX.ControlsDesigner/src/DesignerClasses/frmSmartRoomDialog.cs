/*
 * Lets the user pick a smart room type by narrowing a code, a product family and a dimming choice,
 * then lists the catalogs that room type uses, with their quantities, thumbnails and descriptions.
 * The code list comes from the project's JSON smart room data. Each combo change rebuilds the
 * lists after it and then the room type tree, in that order. Selecting a tree node sets
 * selectedRoomTypes, which rebuilds the product grid, and the grid fetches missing descriptions
 * and images in parallel into process-wide caches before redrawing. Handlers are attached only
 * through EnableEvents, and each method that fills controls turns them off and restores the prior
 * state, so filling one control does not start other handlers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using DevComponents.DotNetBar.SuperGrid;

using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Information;
using static IXRARIX.BaseDesigner.Information.ReadJsonRules;
using IXRARIX.Common.WindowsControls;
using IXRARIX.ControlsDesigner.Commands;
using IXRARIX.Project;
using IXRARIX.ProductSelection;
using IXRARIX.BaseDesigner.DesignerClasses;
using static IXRARIX.ControlsDesigner.Commands.SmartRoom;
using IXRARIX.Common;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    /// <summary>
    /// Callers read DialogResult, roomName, CodeType and selectedRoomTypes after it closes. OK is
    /// enabled only while a non-null room type list is selected.
    /// </summary>
    public class frmSmartRoomDialog : MetroForm
    {
        /// <summary>
        /// Static, so the last confirmed choices carry over to the next dialog opened in this
        /// process. They are only written when OK is clicked.
        /// </summary>
        public static string                        previousCodeSelected    = null;
        public static string                        previousFamilySelected  = null;
        public static string                        previousDimmingSelected = null;
        /// <summary>
        /// Matched against tree nodes by comparing its code, dimming, family and room type, not by
        /// reference, so it still matches room data that has been rebuilt.
        /// </summary>
        public static SmartRoomData                 previousRoomTypeSelected = null;

        /// <summary>
        /// Shared by all dialog instances and filled on first use; keys are lower-case, trimmed
        /// catalog names, and image keys are file paths.
        /// </summary>
        private static ConcurrentDictionary<string, string> ProductDescriptions = null;
        /// <summary>
        /// Maps a normalized catalog key to an image file path, which is then the key into
        /// ProductImages, so a grid cell needs two lookups to reach its picture.
        /// </summary>
        private static ConcurrentDictionary<string, string> ProductImagePaths = null;
        /// <summary>
        /// FormClosed disposes only the per-form icons, so these cached thumbnails outlive each
        /// dialog.
        /// </summary>
        private static ConcurrentDictionary<string, Image> ProductImages = null;

        /// <summary>
        /// Used only to forward fetch progress text to the designer's status line; it may be null.
        /// </summary>
        private BaseDesigner.BaseDesigner   designer            = null;
        /// <summary>
        /// Per-form icons that grid cells point to while a fetch runs or after it fails. FormClosed
        /// disposes the grid before them.
        /// </summary>
        private Image                       LoadingImage        = null;
        private Image                       FailedToLoadImage   = null;
        /// <summary>
        /// Starts true so the first grid draw shows loading placeholders. LoadDescriptionsAndImages
        /// sets it again before fetching and clears it only after the caches are written.
        /// </summary>
        private bool                        loadingDescriptionsAndImages = true;
        /// <summary>
        /// Set once in FormClosed and read after the parallel fetch returns.
        /// </summary>
        private bool                        wasClosed           = false;
        /// <summary>
        /// Starts false, so the control filling done in the constructor raises no handlers.
        /// </summary>
        private bool                        _EnableEvents       = false;

        /// <summary>
        /// One or more room data entries that share room type, family and dimming, merged under one
        /// tree node. Null means nothing is selected and the disclaimer is shown.
        /// </summary>
        private List<SmartRoomData> _selectedRoomTypes = null;
        /// <summary>
        /// Tracks whether the tree has taken over the button row's space, so the layout shift is
        /// applied and undone only once.
        /// </summary>
        private bool                _HideRoomTypeButtons = false;

        /// <summary>
        /// The steps must run in this order. Controls exist only after InitializeComponent, and the
        /// icons must be loaded before SelectPreviousRoomType draws the grid. The combos fill code
        /// first, then family, then dimming, because each reads the one before. Events come on
        /// last, so none of this filling runs a handler.
        /// </summary>
        public frmSmartRoomDialog(BaseDesigner.BaseDesigner Designer)
        {
            // Creates every control used below, and wires only the three room button Click
            // handlers.
            InitializeComponent();

            // May be null, and Progress_ProgressChanged checks for that.
            designer = Designer;

            // Set Disclaimer
            lblDisclaimer.Text = "\r\n" +
                "Smart Room Disclaimer:\r\n\r\n" +
                "The purpose of the smart room command is to help in selecting products based on a target code, product family, and dimming requirements.\r\n\r\n" +
                "All products provided are suggestions only and must be independently verified to meet the design intent and specifications of a project. All suggested products for non-custom smart rooms are based on Jalrotra's interpretation of these codes. Jalrotra's interpretation of these codes may not correspond to the actual code requirements for a given project.\r\n\r\n" +
                "Jalrotra's suggested products for non-custom smart rooms do not currently account for:\r\n" +
                "    *Emergency or critical power circuits.\r\n" +
                "    *Controlling more than one plug load circuit in rooms provided with plug load controls.\r\n" +
                "    *Controlling more than one daylight zone in rooms provided with daylight controls.\r\n" +
                "    *The amount of occupancy or vacancy sensors required to provide full coverage.\r\n" +
                "    *nLight enabled fixtures.\r\n" +
                "    *Additional control zones that may be required.\r\n" +
                "    *Any specifications, details or design intents specific to this project.\r\n" +
                "    *Any enviornmental concerns such as low temperature or high humidity.\r\n" +
                "    *Any networking or time-of-day requirements.\r\n\r\n" +
                "Jalrotra will not be held responsible for any mistakes made on actual projects due to the usage of these suggested products.\r\n\r\n" +
                "All suggested products must be verified for correctness.";

            #region Theme Form
            // Applies the general theme first, so the specific colors set after it win.
            Project.Project.Instance.settings.ThemeAllControls(this);
            BackColor = Project.Project.Instance.settings.BackGroundColor;
            // Both gradient colors get the same value, so the tree background is solid.
            treeRoomTypes.BackgroundStyle.BackColor = Project.Project.Instance.settings.ProductSearchResultsPanelBackColor;
            treeRoomTypes.BackgroundStyle.BackColor2 = Project.Project.Instance.settings.ProductSearchResultsPanelBackColor;

            // The alternate row background uses one color for both gradient stops, so alternate
            // rows are flat bands.
            gridRoomProducts.PrimaryGrid.UseAlternateRowStyle = true;
            gridRoomProducts.PrimaryGrid.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = new DevComponents.DotNetBar.SuperGrid.Style.Background()
            {
                Color1 = Project.Project.Instance.settings.SOO2GridAlternateRowColor,
                Color2 = Project.Project.Instance.settings.SOO2GridAlternateRowColor
            };
            Project.Project.Instance.settings.ThemeRoomAssignmentSuperGrid(gridRoomProducts);
            #endregion

            // Load Icons
            FailedToLoadImage = RibbonXMLReader.IconHelper("NotificationError", 64);
            // Both status icons are made at 64 pixels to match the 64-pixel product thumbnails in
            // the 68-pixel Image column.
            LoadingImage = RibbonXMLReader.IconHelper("NotificationClose", 64);

            // The room buttons use 16-pixel icons to fit the 23-pixel-high button row.
            btnPolygon.Image = RibbonXMLReader.IconHelper("RoomPoly", 16);
            btnRectangle.Image = RibbonXMLReader.IconHelper("RoomRec", 16);
            btnExisting.Image = RibbonXMLReader.IconHelper("ConvertToSmartRoom", 16);
            // The room buttons start from the shared SmartRoom.roomType, and any value other than
            // polygon or rectangle checks Existing.
            if (SmartRoom.roomType == roomTypes.polygon)
            {
                btnPolygon.Checked = true;
                btnRectangle.Checked = false;
                btnExisting.Checked = false;
            }
            else if (SmartRoom.roomType == roomTypes.rectangle)
            {
                btnPolygon.Checked = false;
                btnRectangle.Checked = true;
                btnExisting.Checked = false;
            }
            else
            {
                btnPolygon.Checked = false;
                btnRectangle.Checked = false;
                btnExisting.Checked = true;
            }

            // Setup Controls
            SetupCodeCombo();
            // Reads comboCode.Text, which SetupCodeCombo has just set, so this call must follow
            // it.
            SetupFamilyCombo();
            // Filters on both the code and the family text, so it runs after both combos are
            // filled.
            SetupDimmingCombo();

            // Select Previous Room Type
            SelectPreviousRoomType();

            // Enable Events
            EnableEvents = true;

            // Other Events
            FormClosed += FrmSmartRoomDialog_FormClosed;
            // Shown is attached here, not through EnableEvents, so it stays attached whatever that
            // flag's state.
            Shown += FrmSmartRoomDialog_Shown;
        }

        #region Setup
        /// <summary>
        /// Handlers are attached only while true. Setting the same value twice does nothing, so
        /// handlers are never attached twice. Code that changes combos in code turns this off and
        /// restores the previous value afterward.
        /// </summary>
        public bool EnableEvents
        {
            get => _EnableEvents;
            set
            {
                // The room buttons are wired in InitializeComponent, not here, so they keep
                // working whatever this flag's state.
                if (value && !_EnableEvents)
                {
                    _EnableEvents = true;
                    // OK and Cancel clicks are detached together with the combos, so neither
                    // button's handler runs while code is filling controls.
                    btnOK.Click += btnOK_Click;
                    btnCancel.Click += btnCancel_Click;
                    comboCode.SelectedValueChanged += ComboCode_SelectedValueChanged;
                    comboFamily.SelectedValueChanged += ComboFamily_SelectedValueChanged;
                    comboDimming.SelectedValueChanged += ComboDimming_SelectedValueChanged;
                    treeRoomTypes.AfterNodeSelect += TreeRoomTypes_AfterNodeSelect;
                }
                else if (!value && _EnableEvents)
                {
                    _EnableEvents = false;
                    btnOK.Click -= btnOK_Click;
                    btnCancel.Click -= btnCancel_Click;
                    comboCode.SelectedValueChanged -= ComboCode_SelectedValueChanged;
                    comboFamily.SelectedValueChanged -= ComboFamily_SelectedValueChanged;
                    comboDimming.SelectedValueChanged -= ComboDimming_SelectedValueChanged;
                    treeRoomTypes.AfterNodeSelect -= TreeRoomTypes_AfterNodeSelect;
                }
            }
        }

        /// <summary>
        /// Reads and writes the name box directly. Nothing else in this class fills or reads it, so
        /// it holds whatever the caller or the user typed.
        /// </summary>
        public string roomName
        {
            get
            {
                if (txtRoomName != null)
                    return txtRoomName.Text;
                return null;
            }
            set
            {
                if (txtRoomName != null)
                    txtRoomName.Text = value;
            }
        }

        /// <summary>
        /// Also returns "Not Specified" when the combo does not exist, so callers never get null or
        /// blank text.
        /// </summary>
        public string CodeType
        {
            get
            {
                if (comboCode != null)
                {
                    // A blank code text reads as "Not Specified".
                    if (string.IsNullOrWhiteSpace(comboCode.Text))
                        return "Not Specified";
                    return comboCode.Text;
                }
                return "Not Specified";
            }
        }

        /// <summary>
        /// Setting this enables OK only for a non-null list and rebuilds the product grid. Events
        /// stay off meanwhile so the grid rebuild raises no combo or tree handlers.
        /// </summary>
        public List<SmartRoomData>  selectedRoomTypes
        {
            // Returns the same list instance that is held as a tree node's Tag, not a copy.
            get => _selectedRoomTypes;
            set
            {
                // Saved so a caller that already turned events off does not get them turned back
                // on here.
                bool prevEnable = EnableEvents;
                EnableEvents = false;

                _selectedRoomTypes = value;
                if (btnOK != null)
                    btnOK.Enabled = value != null;
                // Calls RefreshRoomProductsGrid with its default, so uncached catalogs are
                // fetched. Parallel.ForEach blocks the calling thread until every fetch finishes.
                RefreshRoomProductsGrid();

                // Restores the saved state rather than setting true, so nested callers keep
                // control of the flag.
                EnableEvents = prevEnable;
            }
        }

        public bool HideRoomButtons
        {
            get => _HideRoomTypeButtons;
            set
            {
                // Moves the tree up by the 26-pixel button row and makes it taller by the same
                // amount. The location checks stop a second shift.
                if (value && !_HideRoomTypeButtons)
                {
                    _HideRoomTypeButtons = true;
                    
                    // Disabling as well as hiding keeps the room buttons out of tab order and
                    // clicks.
                    tblRoomButtons.Visible = false;
                    tblRoomButtons.Enabled = false;
                    // With the designer layout, the tree starts at Y 133 and the button row at Y
                    // 107. Moving up 26 gives 107, equal to the row's location, so a second call
                    // finds them equal and does not shift again.
                    if (treeRoomTypes.Location != tblRoomButtons.Location)
                    {
                        treeRoomTypes.Location = new System.Drawing.Point(treeRoomTypes.Location.X, treeRoomTypes.Location.Y - 26);
                        treeRoomTypes.Height += 26;
                    }
                }
                else if (!value && _HideRoomTypeButtons)
                {
                    _HideRoomTypeButtons = false;
                    tblRoomButtons.Visible = true;
                    tblRoomButtons.Enabled = true;
                    // Shifts back only when the tree still sits exactly where the button row is,
                    // undoing the earlier 26-pixel move.
                    if (treeRoomTypes.Location == tblRoomButtons.Location)
                    {
                        treeRoomTypes.Height -= 26;
                        treeRoomTypes.Location = new System.Drawing.Point(treeRoomTypes.Location.X, treeRoomTypes.Location.Y + 26);
                    }
                }
            }
        }

        // OK/Cancel Buttons
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Values are saved before Close so the next dialog can restore them. Only the first
            // room type of a merged node is kept.
            DialogResult = DialogResult.OK;

            // Remember selected
            previousCodeSelected     = comboCode.Text;
            // Stores the combo text, which SelectPreviousRoomType later matches exactly against
            // the rebuilt item lists.
            previousFamilySelected   = comboFamily.Text;
            previousDimmingSelected  = comboDimming.Text;
            // Reset first, so confirming with no selection clears an older remembered room type.
            previousRoomTypeSelected = null;
            if (selectedRoomTypes != null && selectedRoomTypes.Count > 0)
                previousRoomTypeSelected = selectedRoomTypes[0];

            // DialogResult is set before Close, so the caller sees OK.
            Close();
        }
        /// <summary>
        /// The remembered selections are left unchanged, so cancelling keeps the last confirmed
        /// choices for the next dialog.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        // Setup Code Combo
        private void ComboCode_SelectedValueChanged(object sender, EventArgs e)
        {
            // Changing the code rebuilds family, dimming and tree in that order, since each list
            // filters on the one before.
            bool prevEvent = EnableEvents;
            // Rebuilding sets combo text in code. With events off, that does not re-enter this or
            // the other combo handlers.
            EnableEvents = false;

            SetupFamilyCombo();
            SetupDimmingCombo();
            SetupRoomTypeTree();
            // Runs after the tree exists. If no node has room data, it refreshes the grid, which
            // then shows the disclaimer.
            SelectFirstRoomType();

            // Restores the saved state, which was true when the user's change raised this handler.
            EnableEvents = prevEvent;
        }

        // Setup Family Combo
        private void ComboFamily_SelectedValueChanged(object sender, EventArgs e)
        {
            bool prevEvent = EnableEvents;
            EnableEvents = false;

            // Dimming is rebuilt before the tree because the tree filters on the dimming text.
            SetupDimmingCombo();
            SetupRoomTypeTree();
            SelectFirstRoomType();

            EnableEvents = prevEvent;
        }

        // Setup Dimming Combo
        private void ComboDimming_SelectedValueChanged(object sender, EventArgs e)
        {
            bool prevEvent = EnableEvents;
            EnableEvents = false;

            // Only the tree depends on dimming, so family and code are left as they are.
            SetupRoomTypeTree();
            SelectFirstRoomType();

            EnableEvents = prevEvent;
        }

        // Room Type Selected
        private void TreeRoomTypes_AfterNodeSelect(object sender, AdvTreeNodeEventArgs e)
        {
            // Placeholder and family parent nodes have no list tag, so selecting them leaves the
            // current selection alone.
            if (e.Node.Tag is List<SmartRoomData> types)
                selectedRoomTypes = types;
        }

        // Other Events
        private void FrmSmartRoomDialog_Shown(object sender, EventArgs e)
        {
            // Matched once shown, when the panel's scheme color has been resolved.
            tblRoomButtons.BackColor = pnlLeft.Style.BackColor1.Color;
        }

        /// <summary>
        /// Sets wasClosed so a load still running stops before touching the disposed grid and
        /// images.
        /// </summary>
        private void FrmSmartRoomDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Set before anything is disposed, so a fetch returning afterward sees it.
            wasClosed = true;
            // Detaching first stops any handler from running against controls disposed below.
            EnableEvents = false;
            if (gridRoomProducts != null)
            {
                gridRoomProducts.Dispose();
                // Nulling the field makes RefreshRoomProductsGrid return at once if it is called
                // afterward.
                gridRoomProducts = null;
            }
            if (LoadingImage != null)
            {
                // Both icons are nulled after disposal, so they are not disposed twice.
                LoadingImage.Dispose();
                LoadingImage = null;
            }
            if (FailedToLoadImage != null)
            {
                FailedToLoadImage.Dispose();
                FailedToLoadImage = null;
            }
        }
        #endregion

        #region Room Buttons
        /// <summary>
        /// roomType here is the static SmartRoom.roomType, so the choice takes effect on click,
        /// even if the dialog is later cancelled, and the constructor reads it for the next dialog.
        /// </summary>
        private void btnPolygon_Click(object sender, EventArgs e)
        {
            roomType = roomTypes.polygon;
            btnPolygon.Checked = true;
            btnRectangle.Checked = false;
            btnExisting.Checked = false;
        }

        /// <summary>
        /// Sets the shared room type to rectangle and leaves only this button checked.
        /// </summary>
        private void btnRectangle_Click(object sender, EventArgs e)
        {
            roomType = roomTypes.rectangle;
            btnPolygon.Checked = false;
            btnRectangle.Checked = true;
            btnExisting.Checked = false;
        }

        /// <summary>
        /// Sets the shared room type to existing, the same case the constructor falls back to for
        /// any value other than polygon or rectangle.
        /// </summary>
        private void btnExisting_Click(object sender, EventArgs e)
        {
            roomType = roomTypes.existing;
            btnPolygon.Checked = false;
            btnRectangle.Checked = false;
            btnExisting.Checked = true;
        }
        #endregion

        #region Room Products
        /// <summary>
        /// Fetches data for the given catalogs that are not yet in the description cache, then
        /// writes descriptions and thumbnails to the static caches on the calling thread. It
        /// redraws the grid only if anything was fetched. With an empty set, nothing is fetched and
        /// the flag is simply cleared.
        /// </summary>
        private void LoadDescriptionsAndImages(HashSet<string> productCatalogs)
        {
            try
            {
                // Set here so any redraw during the fetch shows loading placeholders, not failure
                // ones.
                loadingDescriptionsAndImages = true;
                // All three caches are created together, so a non-null description cache means the
                // other two exist as well.
                if (ProductDescriptions == null)
                {
                    ProductDescriptions = new ConcurrentDictionary<string, string>();
                    ProductImagePaths = new ConcurrentDictionary<string, string>();
                    ProductImages = new ConcurrentDictionary<string, Image>();
                }
                // One controller instance is used by every parallel iteration.
                SelectionController sc = new SelectionController();

                // Multithread this
                ConcurrentBag<Product> updateLog = new ConcurrentBag<Product>();
                // Catalogs run in parallel and each gets its own product. Only catalogs with no
                // cached description are fetched, so each catalog is fetched at most once for the
                // life of the process, since the caches are static.
                Parallel.ForEach(productCatalogs, cat =>
                {
                    // The check uses ToLower, but stored keys are also trimmed, so a catalog with
                    // surrounding spaces is fetched again on each refresh.
                    if (!ProductDescriptions.ContainsKey(cat.ToLower()))
                    {
                        // A new product carrying only the catalog. The fetch fills its short
                        // description and image path, which are read back below.
                        Product p = new Product(-1, Product.ObjectType.Control, "");
                        p.Catalog = cat;
                        // Created inside the worker, so it captures that thread's synchronization
                        // context, not the form's.
                        Progress<ProductProgress> progress = new Progress<ProductProgress>();
                        progress.ProgressChanged += Progress_ProgressChanged;
                        // Blocks this worker until the fetch for one catalog finishes.
                        sc.RefreshProductFromPDM(p, progress);
                        // Results are collected in a thread-safe bag, and the caches are written
                        // afterward in one sequential pass.
                        updateLog.Add(p);
                    }
                });
                // The form may have closed during the blocking fetch, after its images and grid
                // were disposed, so the update is skipped.
                if (wasClosed)
                    return;

                // Update Front-End
                foreach (Product p in updateLog)
                {
                    if (p != null)
                    {
                        // Update descriptions
                        string key = p.Catalog.ToLower().Trim();
                        // The key is lower-cased and trimmed, the same form the grid uses when it
                        // looks up descriptions and image paths.
                        ProductDescriptions[key] = p.ShortDescription;
                        // A null short description is stored as empty text so the grid shows the
                        // failure message rather than "Loading...".
                        if (ProductDescriptions[key] == null)
                            ProductDescriptions[key] = "";

                        // Add image to list
                        if (!string.IsNullOrEmpty(p.ImageFullFilePath))
                        {   
                            // Image cache is keyed by file path, so catalogs sharing a picture
                            // share one 64-pixel thumbnail.
                            if (!ProductImages.ContainsKey(p.ImageFullFilePath))
                            {
                                try
                                {
                                    // If the file is missing, no path is recorded for the catalog,
                                    // so its row shows the failed-image icon.
                                    if (System.IO.File.Exists(p.ImageFullFilePath))
                                    {
                                        // A Bitmap built from a path keeps the file open until it
                                        // is disposed, so only the thumbnail is cached and the
                                        // original is disposed below.
                                        Image tmp = new Bitmap(p.ImageFullFilePath);
                                        if (tmp != null)
                                        {
                                            Image thumNail = ImageHelper.CreateThumbNail(tmp, 64);
                                            // TryAdd can fail when another catalog in this batch
                                            // already added the same path; only the first one
                                            // records the path here.
                                            if (thumNail != null && ProductImages.TryAdd(p.ImageFullFilePath, thumNail))
                                                ProductImagePaths[key] = p.ImageFullFilePath;
                                            // Disposed whether or not the thumbnail was cached.
                                            tmp.Dispose();
                                        }
                                    }
                                }
                                catch
                                {
                                    // An unreadable image file is skipped and the catalog then
                                    // shows the failed-image icon.
                                    continue;
                                }
                            }
                            else
                                ProductImagePaths[key] = p.ImageFullFilePath;
                        }
                    }
                }

                // The flag is cleared before the redraw so missing items show failure text and
                // icons instead of loading ones.
                loadingDescriptionsAndImages = false;
                // The nested redraw passes false so it does not fetch again. A calling refresh
                // then clears these rows and draws its own.
                if (updateLog.Count > 0)
                    RefreshRoomProductsGrid(false);
            }
            catch (Exception e)
            {
                // Failures, including the AggregateException that Parallel.ForEach raises for
                // exceptions in its body, reach the caller.
                throw e;
            }
        }

        /// <summary>
        /// Raised for each progress report of each catalog fetch. The status is dropped when there
        /// is no designer or UI.
        /// </summary>
        private void Progress_ProgressChanged(object sender, ProductProgress e)
        {
            if (designer != null && designer.UI != null)
                designer.UI.RaiseUpdateUIStatus1(e.Status);
        }

        /// <summary>
        /// Selects the first tree node carrying room data, going depth-first. When none exists and
        /// refreshEvenWhenNotFound is set, only the grid is refreshed, showing the disclaimer.
        /// </summary>
        private void SelectFirstRoomType(bool refreshEvenWhenNotFound = true)
        {
            // Turned off so setting the tree's SelectedNode here does not run the tree handler;
            // the selection is applied directly below.
            bool prevEvent = EnableEvents;
            EnableEvents = false;

            Node selectedNode = null;
            // Top-level nodes are searched in order. With family "Any" these are family parents
            // sorted by name, so the first room type of the first family is chosen.
            foreach (Node n in treeRoomTypes.Nodes)
            {
                selectedNode = FindFirstNodeWithRoomTypeTag(n as Node);
                if (selectedNode != null)
                    break;
            }
            if (selectedNode != null)
            {
                // Setting SelectedNode with events off raises no handler, so selectedRoomTypes is
                // set directly afterward, which also rebuilds the grid.
                treeRoomTypes.SelectedNode = selectedNode;
                treeRoomTypes.Focus();
                selectedRoomTypes = selectedNode.Tag as List<SmartRoomData>;
            }
            else if (refreshEvenWhenNotFound)
                RefreshRoomProductsGrid();

            EnableEvents = prevEvent;
        }

        /// <summary>
        /// Depth-first pre-order search: a node is tested before its children, and the first
        /// list-tagged node wins. A null node returns null.
        /// </summary>
        private Node  FindFirstNodeWithRoomTypeTag(Node parent)
        {
            if (parent == null)
                return null;

            if (parent.Tag is List<SmartRoomData>)
                return parent;

            foreach (Node child in parent.Nodes)
            {
                Node found = FindFirstNodeWithRoomTypeTag(child as Node);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Restores the last confirmed code, family, dimming and room type in order. Each combo is
        /// matched only when the one before it was found, because each list depends on the one
        /// before it. Returns whether a tree node was selected.
        /// </summary>
        private bool SelectPreviousRoomType()
        {
            // Events are off throughout, so setting SelectedIndex in the loops below runs no combo
            // handlers.
            bool prevEvent = EnableEvents;
            EnableEvents = false;

            Node selectedNode = null;
            // When there is no remembered room type, as on a first open or after OK with nothing
            // selected, the tree is built from the constructor's default combo values.
            if (previousRoomTypeSelected != null && treeRoomTypes != null && comboCode != null && comboFamily != null && comboDimming != null)
            {
                bool found = false;
                // Matching compares the stored text exactly, with case, against each item.
                for (int i = 0; i < comboCode.Items.Count; i++)
                {
                    string str = comboCode.Items[i] as string;
                    if (str != null && str == previousCodeSelected)
                    {
                        // Setting SelectedIndex here does not rebuild the family and dimming
                        // lists, because events are off, so they are rebuilt here.
                        comboCode.SelectedIndex = i;
                        SetupFamilyCombo();
                        SetupDimmingCombo();
                        found = true;
                        break;
                    }
                }
                // The family list has just been rebuilt for the matched code, so only families
                // valid for that code are searched.
                if (found)
                {
                    found = false;
                    for (int i = 0; i < comboFamily.Items.Count; i++)
                    {
                        string str = comboFamily.Items[i] as string;
                        if (str != null && str == previousFamilySelected)
                        {
                            comboFamily.SelectedIndex = i;
                            SetupDimmingCombo();
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        found = false;
                        for (int i = 0; i < comboDimming.Items.Count; i++)
                        {
                            string str = comboDimming.Items[i] as string;
                            if (str != null && str == previousDimmingSelected)
                            {
                                // Nothing but the tree depends on dimming, so no list is rebuilt
                                // here.
                                comboDimming.SelectedIndex = i;
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            // The tree is built only after all three combos match, so the search
                            // runs on the restored filters.
                            SetupRoomTypeTree();
                            foreach (Node n in treeRoomTypes.Nodes)
                            {
                                // Stops at the first top-level branch that holds a match.
                                selectedNode = FindNodePreviousNode(n as Node, ref previousRoomTypeSelected);
                                if (selectedNode != null)
                                    break;
                            }
                        }
                    }
                }

                // Any failed match leaves the tree built from the current combo values with
                // nothing selected, and the disclaimer stays shown.
                if (!found)
                    SetupRoomTypeTree();
                else if (selectedNode != null)
                {
                    // Applied directly because events are off. The setter also rebuilds the grid.
                    treeRoomTypes.SelectedNode = selectedNode;
                    treeRoomTypes.Focus();
                    selectedRoomTypes = selectedNode.Tag as List<SmartRoomData>;
                }
            }
            else
                SetupRoomTypeTree();

            // Runs even when a restored selection has just refreshed the grid, so in that case the
            // grid is built twice.
            RefreshRoomProductsGrid();

            EnableEvents = prevEvent;
            // Reports whether a tree node was restored. The constructor ignores this result.
            return selectedNode != null;
        }

        /// <summary>
        /// Pre-order search like FindFirstNodeWithRoomTypeTag, matching on field values. prev must
        /// be non-null; the caller checks that before calling.
        /// </summary>
        private Node    FindNodePreviousNode(Node node, ref SmartRoomData prev)
        {
            if (node == null)
                return null;

            // A node matches on the code, dimming, family and room type of its first room type
            // only.
            if (node.Tag is List<SmartRoomData> prevTD && prevTD.Count > 0 && prevTD[0].CodeType == prev.CodeType && prevTD[0].DimmingType == prev.DimmingType && prevTD[0].FamilyType == prev.FamilyType && prevTD[0].RoomType == prev.RoomType)
                return node;

            foreach (Node child in node.Nodes)
            {
                Node found = FindNodePreviousNode(child as Node, ref prev);
                if (found != null)
                    return found;
            }
            return null;
        }

        // Setup Selection Controls
        private void SetupCodeCombo()
        {
            // The code list holds distinct code values, case-sensitive, sorted with the default
            // string comparer.
            comboCode.Items.Clear();
            // The smart room list is read from JSON on first use and cached on the project lookup.
            if (Project.Project.Instance.JsonRuleLookup.smartRoomTypes == null)
                Project.Project.Instance.JsonRuleLookup.ReadJsonSmartRooms();
            List<string> codes = new List<string>();
            if (Project.Project.Instance.JsonRuleLookup.smartRoomTypes != null)
                foreach (SmartRoomData data in Project.Project.Instance.JsonRuleLookup.smartRoomTypes)
                    if (!codes.Contains(data.CodeType))
                        codes.Add(data.CodeType);
            codes.Sort();
            // "Not Specified" always comes first. The project's code is chosen only when it is one
            // of the listed codes.
            codes.Insert(0, "Not Specified");
            comboCode.Items.AddRange(codes.ToArray());
            // The project's code is matched exactly against the list, which includes "Not
            // Specified" itself.
            if (codes.Contains(Project.Project.Instance.Properties.ProjectCodeType))
                comboCode.Text = Project.Project.Instance.Properties.ProjectCodeType;
            else
                comboCode.Text = "Not Specified";
        }

        private void SetupFamilyCombo()
        {
            // Clearing first leaves the combo empty when there is no smart room data.
            comboFamily.Items.Clear();
            comboFamily.Text = "";
            if (Project.Project.Instance.JsonRuleLookup.smartRoomTypes != null && comboCode.Text != null)
            {
                // Families are taken only from entries whose code equals the combo text exactly,
                // and duplicates are dropped case-sensitively.
                List<string> families = new List<string>();
                foreach (SmartRoomData data in Project.Project.Instance.JsonRuleLookup.smartRoomTypes)
                    if (data.CodeType == comboCode.Text)
                        if (!families.Contains(data.FamilyType))
                            families.Add(data.FamilyType);
                families.Sort();
                // "Any" heads the list and is chosen by default, so the tree starts grouped by
                // family.
                families.Insert(0, "Any");
                comboFamily.Items.AddRange(families.ToArray());
                // Setting the text selects the matching "Any" item in this drop-down list.
                comboFamily.Text = "Any";
            }
        }

        private void SetupDimmingCombo()
        {
            // Cleared first so stale dimming choices never survive a code or family change.
            comboDimming.Items.Clear();
            comboDimming.Text = "";
            if (Project.Project.Instance.JsonRuleLookup.smartRoomTypes != null && comboCode.Text != null)
            {
                List<string> dimming = new List<string>();
                // Family is matched ignoring case and surrounding spaces, while the code must
                // match exactly.
                bool anyF = comboFamily.Text.ToLower().Trim() == "any";
                // Dimming values are distinct and case-sensitive, even though the family match
                // ignores case.
                foreach (SmartRoomData data in Project.Project.Instance.JsonRuleLookup.smartRoomTypes)
                    if (data.CodeType == comboCode.Text)
                        if (anyF || data.FamilyType.ToLower().Trim() == comboFamily.Text.ToLower().Trim())
                            if (!dimming.Contains(data.DimmingType))
                                dimming.Add(data.DimmingType);
                dimming.Sort();
                dimming.Insert(0, "Any");
                comboDimming.Items.AddRange(dimming.ToArray());
                // "Any" is chosen by default, so tree labels start out showing each entry's
                // dimming.
                comboDimming.Text = "Any";
            }
        }

        /// <summary>
        /// Builds the room type tree from the entries that pass all three filters. With family
        /// "Any", there is one expanded parent per family; otherwise room types sit at the top
        /// level. Entries that share room type, family and dimming become one node whose Tag lists
        /// them all.
        /// </summary>
        private void SetupRoomTypeTree()
        {
            // Clearing the tree leaves no node tagged with the old selection.
            treeRoomTypes.Nodes.Clear();
            // Clears the backing field, not the property, so the grid is not rebuilt here; callers
            // refresh or select afterwards.
            _selectedRoomTypes = null;
            // OK stays disabled until a node with room data is selected.
            if (btnOK != null)
                btnOK.Enabled = false;

            // With no smart room data, the tree stays empty with no placeholder node.
            if (Project.Project.Instance.JsonRuleLookup.smartRoomTypes != null && comboCode.Text != null && comboFamily.Text != null)
            {
                // Both "any" checks ignore case but not surrounding spaces.
                bool anyFamily = comboFamily.Text.ToLower() == "any";
                bool anyDimming = comboDimming.Text.ToLower() == "any";
                Dictionary<string, List<SmartRoomData>> groupedData = new Dictionary<string, List<SmartRoomData>>();
                foreach (SmartRoomData data in Project.Project.Instance.JsonRuleLookup.smartRoomTypes)
                {
                    if (data.CodeType == comboCode.Text && (anyFamily || data.FamilyType.ToLower().Trim() == comboFamily.Text.ToLower().Trim()) && (anyDimming || data.DimmingType.ToLower().Trim() == comboDimming.Text.ToLower().Trim()))
                    {
                        // With "Any" family, rows are grouped under one parent per family, matched
                        // ignoring case and spaces, and the first spelling seen is kept as the
                        // key.
                        if (anyFamily)
                        {
                            // A family is matched case-insensitively with a linear scan of
                            // existing keys, so families that differ only in case or spacing share
                            // one parent.
                            string key = null;
                            foreach (string k in groupedData.Keys)
                                if (k.ToLower().Trim() == data.FamilyType.ToLower().Trim())
                                {
                                    key = k;
                                    break;
                                }
                            if (key != null)
                                groupedData[key].Add(data);
                            else
                            {
                                groupedData.Add(data.FamilyType, new List<SmartRoomData>());
                                groupedData[data.FamilyType].Add(data);
                            }
                        }
                        else
                        {
                            // With one family chosen, every match goes into a single group under
                            // "any", and no parent node is made, so room types sit at the top
                            // level.
                            if (groupedData.Keys.Count <= 0)
                                groupedData.Add("any", new List<SmartRoomData>());
                            groupedData["any"].Add(data);
                        }
                    }
                }
                // Keys are sorted, so family parents appear in name order. Without "Any", the
                // single "any" key yields top-level nodes.
                List<string> sortedKeys = groupedData.Keys.ToList();
                sortedKeys.Sort();
                foreach (string key in sortedKeys)
                {
                    Node parent = null;

                    // Create Parent node (for family)
                    if (anyFamily)
                    {
                        // Family parents carry no Tag, so selecting one leaves the current
                        // selection unchanged.
                        parent = new Node(key);
                        parent.Expanded = true;
                        treeRoomTypes.Nodes.Add(parent);
                    }

                    // Create child nodes (for room type)
                    List<SmartRoomData> vals = groupedData[key].OrderBy(x => anyDimming ? string.Format("{0} [{1}]", x.RoomType, x.DimmingType) : x.RoomType).ToList();
                    // vals is sorted by the same label the nodes show, so equal entries sit next
                    // to each other and the inner loop can merge them.
                    for (int i = 0; i < vals.Count; i++)
                    {
                        Node child = new Node();
                        // With dimming "Any", the label adds the dimming in brackets, since
                        // several dimmings can share one room type name.
                        child.Text = anyDimming ? string.Format("{0} [{1}]", vals[i].RoomType, vals[i].DimmingType) : vals[i].RoomType;
                        // Each node's Tag starts with its own entry and gains any equal entries
                        // that follow.
                        List<SmartRoomData> newVals = new List<SmartRoomData>() { vals[i] };

                        // Add to parent node
                        if (parent != null)
                            parent.Nodes.Add(child);
                        else
                            treeRoomTypes.Nodes.Add(child);

                        // Combine common room types
                        for (int j = i + 1; j < vals.Count; j++)
                        {
                            // Merging needs an exact, case-sensitive match of room type, family
                            // and dimming. For example, sorted entries Office [A], Office [A],
                            // Office [B] give two nodes, the first tagged with two entries.
                            if (vals[j].RoomType != vals[i].RoomType || vals[j].FamilyType != vals[i].FamilyType || vals[j].DimmingType != vals[i].DimmingType)
                                break;

                            newVals.Add(vals[j]);
                            // The merged entry is removed from vals, and j is stepped back so the
                            // next entry is not skipped.
                            vals.RemoveAt(j);
                            j--;
                        }

                        // Set after merging, so the Tag holds every entry folded into this node.
                        child.Tag = newVals;
                    }
                }
                // An empty tree gets a placeholder node with no tag, which the first-room search
                // and selection handler pass over, so OK stays disabled.
                if (treeRoomTypes.Nodes.Count <= 0)
                {
                    // The placeholder has no Tag, so neither the first-room search nor the tree
                    // handler treats it as a room.
                    Node noData = new Node();
                    if (comboCode.Text.ToLower() == "not specified")
                        noData.Text = "Please select a code type.";
                    else
                        noData.Text = "No results found.";
                    treeRoomTypes.Nodes.Add(noData);
                }
            }
        }

        /// <summary>
        /// Rebuilds the product rows for the current selection, or hides the grid and shows the
        /// disclaimer when there is none. With loadProducts true, uncached catalogs are first
        /// fetched through LoadDescriptionsAndImages. Rows take their data from the static caches,
        /// and missing entries show loading or failure placeholders depending on the loading flag.
        /// </summary>
        private void RefreshRoomProductsGrid(bool loadProducts = true)
        {
            // The grid is null once the form has closed, so calls after that do nothing.
            if (gridRoomProducts == null)
                return;

            // Turned off so grid and control changes run no combo or tree handlers.
            bool prevEvents = EnableEvents;
            EnableEvents = false;

            // Clear rows
            ControlHelper.BegingUpdates(gridRoomProducts);
            GridPanel p = gridRoomProducts.PrimaryGrid;
            // Old rows are removed on every refresh, including the disclaimer path.
            p.Rows.Clear();

            // Add columns
            if (p.Columns.Count != 4 || p.ColumnHeader.GroupHeaders.Count != 1)
            {
                // Columns and the group header are built only when the grid lacks exactly four
                // columns and one group header, so most refreshes keep them.
                p.Columns.Clear();
                p.ColumnHeader.GroupHeaders.Clear();

                // Narrow fixed column showing the catalog count, or "*" for a count that differs
                // between merged room types.
                GridColumn gc = new GridColumn("Qty");
                gc.AllowEdit = false;
                gc.DisplayIndex = 0;
                gc.ResizeMode = ColumnResizeMode.NoResize;
                gc.MinimumWidth = 32;
                gc.Width = 32;
                gc.HeaderStyles.Default.Alignment =  DevComponents.DotNetBar.SuperGrid.Style.Alignment.BottomCenter;
                gc.CellStyles.Default.Alignment =  DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                gc.HeaderStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                p.Columns.Add(gc);

                // Fixed 68-pixel column that fits the 64-pixel thumbnails and status icons.
                gc = new GridColumn("Image");
                gc.AllowEdit = false;
                gc.DisplayIndex = 1;
                gc.AutoSizeMode = ColumnAutoSizeMode.None;
                gc.ResizeMode = ColumnResizeMode.NoResize;
                gc.ColumnSortMode = ColumnSortMode.None;
                gc.MinimumWidth = 68;
                gc.Width = 68;
                gc.HeaderStyles.Default.Alignment =  DevComponents.DotNetBar.SuperGrid.Style.Alignment.BottomCenter;
                gc.HeaderStyles.Default.ImageAlignment =  DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                gc.CellStyles.Default.Alignment =  DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                gc.CellStyles.Default.ImageAlignment =  DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                gc.HeaderStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                // With this renderer, cell values that are Images are drawn as pictures.
                gc.RenderType = typeof(GridImageEditControl);
                gc.EditorType = null;
                p.Columns.Add(gc);

                gc = new GridColumn("Catalog");
                gc.AllowEdit = false;
                gc.DisplayIndex = 2;
                // Sizes to fit the longest catalog text across all cells.
                gc.AutoSizeMode = ColumnAutoSizeMode.AllCells;
                gc.ResizeMode = ColumnResizeMode.AutoFit;
                gc.MinimumWidth = 32;
                gc.Width = 32;
                gc.HeaderStyles.Default.Alignment =  DevComponents.DotNetBar.SuperGrid.Style.Alignment.BottomCenter;
                gc.CellStyles.Default.Alignment =  DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                gc.HeaderStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                p.Columns.Add(gc);

                // Fills the remaining width and wraps long descriptions.
                gc = new GridColumn("Description");
                gc.AllowEdit = false;
                gc.DisplayIndex = 3;
                gc.AutoSizeMode = ColumnAutoSizeMode.Fill;
                gc.ResizeMode = ColumnResizeMode.FitIfPossible;
                gc.MinimumWidth = 32;
                gc.Width = 32;
                gc.HeaderStyles.Default.Alignment =  DevComponents.DotNetBar.SuperGrid.Style.Alignment.BottomLeft;
                gc.CellStyles.Default.Alignment =  DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                gc.HeaderStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                gc.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
                p.Columns.Add(gc);

                // A single header over display indexes 0 to 3, whose text is set to the selected
                // room type on each refresh.
                DevComponents.DotNetBar.SuperGrid.ColumnGroupHeader groupHeader = new DevComponents.DotNetBar.SuperGrid.ColumnGroupHeader();
                groupHeader.StartDisplayIndex = 0;
                groupHeader.EndDisplayIndex = 3;
                p.ColumnHeader.GroupHeaders.Add(groupHeader);
            }
            

            // Add row
            if (selectedRoomTypes == null || selectedRoomTypes.Count <= 0)
            {
                // Hidden grid and visible disclaimer share the same docked space.
                gridRoomProducts.Visible = false;
                lblDisclaimer.Visible = true;
                lblDisclaimer.BringToFront();
                // Updates are ended before the early return so the begin and end calls stay
                // paired.
                ControlHelper.EndUpdates(gridRoomProducts);
                EnableEvents = prevEvents;
                return;
            }
            // Only reached with at least one selected room type, which the header line below
            // relies on.
            gridRoomProducts.Visible = true;
            lblDisclaimer.Visible = false;
            gridRoomProducts.BringToFront();
            // The header shows the first room type only; merged room types share room, family and
            // dimming.
            p.ColumnHeader.GroupHeaders[0].HeaderText = string.Format("{0} [{1}] [{2}] [{3}]", selectedRoomTypes[0].RoomType, selectedRoomTypes[0].CodeType, selectedRoomTypes[0].FamilyType, selectedRoomTypes[0].DimmingType);

            // Rows
            Dictionary<string, int> catalogsAndQuantities = GetCatalogsAndQuantities();
            // Rows are sorted by catalog name using the default string comparer.
            List<string> keys = catalogsAndQuantities.Keys.ToList();
            keys.Sort();

            if (loadProducts)
            {
                // Every catalog in the selection is passed, and the loader skips those already
                // cached.
                HashSet<string> catalogs = new HashSet<string>();
                foreach (string key in keys)
                    catalogs.Add(key);
                LoadDescriptionsAndImages(catalogs);
                // Removes any rows the loader's nested redraw added, so each catalog appears only
                // once.
                p.Rows.Clear();
            }

            foreach (string key in keys)
            {
                GridRow gr = new GridRow();

                // The raw catalog text is kept on the row, while cache lookups use the
                // lower-cased, trimmed key.
                gr.Tag = key;
                gr.AllowSelection = false;

                GridCell cell = new GridCell();
                // A count of zero or less, which the merge sets to -1 for counts that differ,
                // shows as "*".
                if (catalogsAndQuantities[key] <= 0)
                    cell.Value = "*";
                else
                    cell.Value = catalogsAndQuantities[key].ToString();
                gr.Cells.Add(cell);

                // If the caches were never created, the image cell stays empty rather than showing
                // an icon.
                cell = new GridCell();
                cell.InfoText = "";
                if (ProductImages != null && ProductImagePaths != null)
                {
                    // Two lookups: catalog key to image path, then path to thumbnail.
                    if (ProductImagePaths.ContainsKey(key.ToLower().Trim()))
                    {
                        string imgPath = null;
                        if (ProductImagePaths.TryGetValue(key.ToLower().Trim(), out imgPath))
                            if (imgPath != null && ProductImages.ContainsKey(imgPath))
                            {
                                Image img = null;
                                if (ProductImages.TryGetValue(imgPath, out img))
                                    if (img != null)
                                        cell.Value = img;
                            }
                    }
                    // No thumbnail found, so a status icon is shown instead.
                    if (cell.Value == null)
                    {
                        // While a load is running, a missing image shows the loading icon;
                        // afterwards it shows the failed icon.
                        if (loadingDescriptionsAndImages)
                            cell.Value = LoadingImage;
                        else
                            cell.Value = FailedToLoadImage;
                    }
                }
                gr.Cells.Add(cell);

                GridCell catCell = new GridCell(key);
                gr.Cells.Add(catCell);

                GridCell descCell = new GridCell();
                // If the description cache was never created, the cell stays empty with no status
                // text.
                if (ProductDescriptions != null)
                {
                    if (ProductDescriptions.ContainsKey(key.ToLower().Trim()))
                    {
                        string desc = null;
                        if (ProductDescriptions.TryGetValue(key.ToLower().Trim(), out desc))
                            descCell.Value = desc;
                    }
                    // Empty text, which the loader stores for a null description, is treated like
                    // a missing entry.
                    if (string.IsNullOrWhiteSpace(descCell.Value as string))
                    {
                        if (loadingDescriptionsAndImages)
                            descCell.Value = "Loading...";
                        else
                        {
                            descCell.Value = "Could not load description.";
                            // A failed description turns both the catalog and description text
                            // red.
                            descCell.CellStyles.Default.TextColor = System.Drawing.Color.Red;
                            catCell.CellStyles.Default.TextColor = System.Drawing.Color.Red;
                        }
                    }
                }
                gr.Cells.Add(descCell);

                p.Rows.Add(gr);
            }

            // Paired with BegingUpdates above, so the grid redraws once with every row.
            ControlHelper.EndUpdates(gridRoomProducts);
            EnableEvents = prevEvents;
        }

        /// <summary>
        /// Counts how often each catalog occurs among the nodes of each selected room type. Null
        /// nodes are skipped, and an empty or null selection gives an empty result.
        /// </summary>
        private Dictionary<string, int> GetCatalogsAndQuantities()
        {
            // Both null and empty selections return a new empty dictionary, so callers can
            // enumerate without checks.
            if (selectedRoomTypes == null)
                return new Dictionary<string, int>();
            if (selectedRoomTypes.Count <= 0)
                return new Dictionary<string, int>();

            // One count table per selected room type, keyed by the room data object.
            Dictionary<SmartRoomData, Dictionary<string, int>> cats = new Dictionary<SmartRoomData, Dictionary<string, int>>();
            foreach (SmartRoomData d in selectedRoomTypes)
            {
                cats.Add(d, new Dictionary<string, int>());
                // Each node entry counts once. For example, nodes A, A, B give A:2, B:1.
                foreach (SmartRoomDataNode n in d.Nodes)
                    if (n != null)
                    {
                        if (!cats[d].ContainsKey(n.Catalog))
                            cats[d].Add(n.Catalog, 1);
                        else
                            cats[d][n.Catalog]++;
                    }
            }

            // With a single room type the counts are returned as is, so every quantity is a real
            // count.
            if (cats.Count == 1)
                return cats[cats.Keys.First()];

            // Merges counts across several room types: a catalog keeps its count only when every
            // room type lists it with the same count; otherwise it becomes -1, shown as "*" in the
            // grid. For example, A:2,B:1 and A:2,C:3 give A:2, B:-1, C:-1.
            Dictionary<string, int> ret = new Dictionary<string, int>();
            // first is true only while the first room type is read; second is true only while the
            // second is read.
            bool first = true;
            bool second = false;
            List<string> toKeep = new List<string>();
            foreach (SmartRoomData d in cats.Keys)
            {
                foreach(string k in cats[d].Keys)
                {
                    // A catalog already in the result keeps its count only if this room type has
                    // the same count; otherwise it becomes -1.
                    if (ret.ContainsKey(k))
                    {
                        // Reaching a catalog already in the result during the second pass shows
                        // the second room type has it too, so it is taken off the list of
                        // first-pass catalogs still waiting for a match.
                        if (second)
                            toKeep.Remove(k);
                        if (ret[k] != cats[d][k])
                            ret[k] = -1;
                    }
                    else if (first)
                    {
                        // First-pass catalogs keep their real count and are listed in toKeep until
                        // the second room type confirms them.
                        ret.Add(k, cats[d][k]);
                        toKeep.Add(k);
                    }
                    else
                        ret.Add(k, -1);
                }
                // Any first-pass catalog the second room type lacked is marked -1. This check runs
                // only after the second pass; later passes catch gaps only through count
                // mismatches or new catalogs.
                if (second && toKeep.Count > 0)
                    foreach (string k in toKeep)
                        ret[k] = -1;
                // Moves the flags forward, so after the second room type both are false for any
                // later ones.
                if (first)
                {
                    first = false;
                    second = true;
                }
                else
                    second = false;
            }
            // The merged map feeds the grid's rows, where each -1 shows as "*".
            return ret;
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// InitializeComponent never assigns it, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private System.Windows.Forms.SplitContainer splitMain;
        private DevComponents.DotNetBar.PanelEx pnlLeft;
        private DevComponents.DotNetBar.PanelEx pnlRight;
        private DevComponents.AdvTree.AdvTree treeRoomTypes;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.DotNetBar.Controls.ComboBoxEx comboFamily;
        private DevComponents.DotNetBar.Controls.ComboBoxEx comboCode;
        private DevComponents.DotNetBar.Controls.TextBoxX txtRoomName;
        private DevComponents.DotNetBar.LabelX lblName;
        /// <summary>
        /// Disposed and set to null in FormClosed, which is why code using it checks for null
        /// first.
        /// </summary>
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl gridRoomProducts;
        private DevComponents.DotNetBar.LabelX lblFamily;
        private DevComponents.DotNetBar.LabelX lblCode;
        private DevComponents.DotNetBar.LabelX lblDimming;
        private DevComponents.DotNetBar.Controls.ComboBoxEx comboDimming;
        /// <summary>
        /// Shares the right panel with the grid, and the two take turns being visible as the
        /// selection changes.
        /// </summary>
        private DevComponents.DotNetBar.LabelX lblDisclaimer;
        private DevComponents.DotNetBar.ButtonX btnRectangle;
        private DevComponents.DotNetBar.ButtonX btnPolygon;
        private System.Windows.Forms.TableLayoutPanel tblRoomButtons;
        private DevComponents.DotNetBar.ButtonX btnExisting;

        /// <summary>
        /// The grid and status icons are released earlier, in FormClosed, not here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a split container: the left panel holds the name box, the three combos, the
        /// room button row and the tree; the right panel stacks the disclaimer label and the
        /// initially hidden grid, both docked to fill. OK starts disabled, Enter and Escape map to
        /// OK and Cancel, and only the room buttons' Click handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.pnlLeft = new DevComponents.DotNetBar.PanelEx();
            this.tblRoomButtons = new System.Windows.Forms.TableLayoutPanel();
            this.btnRectangle = new DevComponents.DotNetBar.ButtonX();
            this.btnPolygon = new DevComponents.DotNetBar.ButtonX();
            this.lblDimming = new DevComponents.DotNetBar.LabelX();
            this.comboDimming = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblFamily = new DevComponents.DotNetBar.LabelX();
            this.lblCode = new DevComponents.DotNetBar.LabelX();
            this.treeRoomTypes = new DevComponents.AdvTree.AdvTree();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.comboFamily = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.comboCode = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.txtRoomName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblName = new DevComponents.DotNetBar.LabelX();
            this.pnlRight = new DevComponents.DotNetBar.PanelEx();
            this.lblDisclaimer = new DevComponents.DotNetBar.LabelX();
            this.gridRoomProducts = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.btnExisting = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.pnlLeft.SuspendLayout();
            this.tblRoomButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeRoomTypes)).BeginInit();
            this.pnlRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(672, 454);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(57, 23);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(611, 454);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(57, 23);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            // 
            // splitMain
            // 
            this.splitMain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.splitMain.BackColor = System.Drawing.Color.White;
            this.splitMain.ForeColor = System.Drawing.Color.Black;
            this.splitMain.Location = new System.Drawing.Point(0, 0);
            this.splitMain.Margin = new System.Windows.Forms.Padding(0);
            this.splitMain.Name = "splitMain";
            // 
            // splitMain.Panel1
            // 
            this.splitMain.Panel1.BackColor = System.Drawing.Color.FromArgb(211, 211, 211);
            this.splitMain.Panel1.Controls.Add(this.pnlLeft);
            this.splitMain.Panel1.ForeColor = System.Drawing.Color.Black;
            // 
            // splitMain.Panel2
            // 
            this.splitMain.Panel2.BackColor = System.Drawing.Color.FromArgb(211, 211, 211);
            this.splitMain.Panel2.Controls.Add(this.pnlRight);
            this.splitMain.Panel2.ForeColor = System.Drawing.Color.Black;
            this.splitMain.Size = new System.Drawing.Size(729, 452);
            this.splitMain.SplitterDistance = 251;
            this.splitMain.TabIndex = 7;
            // 
            // pnlLeft
            // 
            this.pnlLeft.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlLeft.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlLeft.Controls.Add(this.tblRoomButtons);
            this.pnlLeft.Controls.Add(this.lblDimming);
            this.pnlLeft.Controls.Add(this.comboDimming);
            this.pnlLeft.Controls.Add(this.lblFamily);
            this.pnlLeft.Controls.Add(this.lblCode);
            this.pnlLeft.Controls.Add(this.treeRoomTypes);
            this.pnlLeft.Controls.Add(this.comboFamily);
            this.pnlLeft.Controls.Add(this.comboCode);
            this.pnlLeft.Controls.Add(this.txtRoomName);
            this.pnlLeft.Controls.Add(this.lblName);
            this.pnlLeft.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlLeft.Margin = new System.Windows.Forms.Padding(0);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(251, 452);
            this.pnlLeft.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlLeft.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlLeft.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlLeft.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlLeft.Style.GradientAngle = 90;
            this.pnlLeft.TabIndex = 0;
            // 
            // tblRoomButtons
            // 
            this.tblRoomButtons.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tblRoomButtons.BackColor = System.Drawing.Color.Transparent;
            this.tblRoomButtons.ColumnCount = 5;
            this.tblRoomButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tblRoomButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this.tblRoomButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tblRoomButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this.tblRoomButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tblRoomButtons.Controls.Add(this.btnExisting, 4, 0);
            this.tblRoomButtons.Controls.Add(this.btnRectangle, 2, 0);
            this.tblRoomButtons.Controls.Add(this.btnPolygon, 0, 0);
            this.tblRoomButtons.ForeColor = System.Drawing.Color.Black;
            this.tblRoomButtons.Location = new System.Drawing.Point(12, 107);
            this.tblRoomButtons.Margin = new System.Windows.Forms.Padding(0);
            this.tblRoomButtons.Name = "tblRoomButtons";
            this.tblRoomButtons.RowCount = 1;
            this.tblRoomButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblRoomButtons.Size = new System.Drawing.Size(236, 23);
            this.tblRoomButtons.TabIndex = 8;
            // 
            // btnRectangle
            // 
            this.btnRectangle.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRectangle.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnRectangle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnRectangle.Location = new System.Drawing.Point(79, 0);
            this.btnRectangle.Margin = new System.Windows.Forms.Padding(0);
            this.btnRectangle.Name = "btnRectangle";
            this.btnRectangle.Size = new System.Drawing.Size(75, 23);
            this.btnRectangle.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRectangle.TabIndex = 11;
            this.btnRectangle.Text = "Rect.";
            this.btnRectangle.Tooltip = "Draw a rectangle for the room";
            this.btnRectangle.Click += new System.EventHandler(this.btnRectangle_Click);
            // 
            // btnPolygon
            // 
            this.btnPolygon.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnPolygon.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnPolygon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnPolygon.Location = new System.Drawing.Point(0, 0);
            this.btnPolygon.Margin = new System.Windows.Forms.Padding(0);
            this.btnPolygon.Name = "btnPolygon";
            this.btnPolygon.Size = new System.Drawing.Size(75, 23);
            this.btnPolygon.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnPolygon.TabIndex = 10;
            this.btnPolygon.Text = "Poly.";
            this.btnPolygon.Tooltip = "Draw a polygon for the room";
            this.btnPolygon.Click += new System.EventHandler(this.btnPolygon_Click);
            // 
            // lblDimming
            // 
            this.lblDimming.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDimming.ForeColor = System.Drawing.Color.Black;
            this.lblDimming.Location = new System.Drawing.Point(5, 77);
            this.lblDimming.Name = "lblDimming";
            this.lblDimming.Size = new System.Drawing.Size(49, 23);
            this.lblDimming.TabIndex = 9;
            this.lblDimming.Text = "Dimming:";
            this.lblDimming.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // comboDimming
            // 
            this.comboDimming.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboDimming.DisplayMember = "Text";
            this.comboDimming.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboDimming.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDimming.ForeColor = System.Drawing.Color.Black;
            this.comboDimming.FormattingEnabled = true;
            this.comboDimming.ItemHeight = 15;
            this.comboDimming.Location = new System.Drawing.Point(60, 80);
            this.comboDimming.Name = "comboDimming";
            this.comboDimming.Size = new System.Drawing.Size(188, 21);
            this.comboDimming.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.comboDimming.TabIndex = 8;
            // 
            // lblFamily
            // 
            this.lblFamily.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblFamily.ForeColor = System.Drawing.Color.Black;
            this.lblFamily.Location = new System.Drawing.Point(5, 51);
            this.lblFamily.Name = "lblFamily";
            this.lblFamily.Size = new System.Drawing.Size(49, 23);
            this.lblFamily.TabIndex = 7;
            this.lblFamily.Text = "Family:";
            this.lblFamily.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblCode
            // 
            this.lblCode.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCode.ForeColor = System.Drawing.Color.Black;
            this.lblCode.Location = new System.Drawing.Point(5, 28);
            this.lblCode.Name = "lblCode";
            this.lblCode.Size = new System.Drawing.Size(49, 23);
            this.lblCode.TabIndex = 6;
            this.lblCode.Text = "Code:";
            this.lblCode.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // treeRoomTypes
            // 
            this.treeRoomTypes.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.treeRoomTypes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.treeRoomTypes.BackColor = System.Drawing.Color.White;
            this.treeRoomTypes.BackgroundStyle.Class = "TreeBorderKey";
            this.treeRoomTypes.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.treeRoomTypes.DoubleClickTogglesNode = false;
            this.treeRoomTypes.DragDropEnabled = false;
            this.treeRoomTypes.DragDropNodeCopyEnabled = false;
            this.treeRoomTypes.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
            this.treeRoomTypes.ExpandWidth = 16;
            this.treeRoomTypes.ForeColor = System.Drawing.Color.Black;
            this.treeRoomTypes.Indent = 8;
            this.treeRoomTypes.LicenseKey = "YOUR-LICENSE-KEY";
            this.treeRoomTypes.Location = new System.Drawing.Point(12, 133);
            this.treeRoomTypes.Margin = new System.Windows.Forms.Padding(0);
            this.treeRoomTypes.Name = "treeRoomTypes";
            this.treeRoomTypes.NodeHorizontalSpacing = 0;
            this.treeRoomTypes.NodesConnector = this.nodeConnector1;
            this.treeRoomTypes.NodeStyle = this.elementStyle1;
            this.treeRoomTypes.PathSeparator = ";";
            this.treeRoomTypes.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.HighlightCells;
            this.treeRoomTypes.Size = new System.Drawing.Size(236, 317);
            this.treeRoomTypes.Styles.Add(this.elementStyle1);
            this.treeRoomTypes.TabIndex = 5;
            this.treeRoomTypes.Text = "advTree1";
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.nodeConnector1.LineColor = System.Drawing.Color.FromArgb(135, 135, 135);
            this.nodeConnector1.LineWidth = 0;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.Color.Black;
            // 
            // comboFamily
            // 
            this.comboFamily.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboFamily.DisplayMember = "Text";
            this.comboFamily.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboFamily.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboFamily.ForeColor = System.Drawing.Color.Black;
            this.comboFamily.FormattingEnabled = true;
            this.comboFamily.ItemHeight = 15;
            this.comboFamily.Location = new System.Drawing.Point(60, 54);
            this.comboFamily.Name = "comboFamily";
            this.comboFamily.Size = new System.Drawing.Size(188, 21);
            this.comboFamily.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.comboFamily.TabIndex = 4;
            // 
            // comboCode
            // 
            this.comboCode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboCode.DisplayMember = "Text";
            this.comboCode.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboCode.ForeColor = System.Drawing.Color.Black;
            this.comboCode.FormattingEnabled = true;
            this.comboCode.ItemHeight = 15;
            this.comboCode.Location = new System.Drawing.Point(60, 28);
            this.comboCode.Name = "comboCode";
            this.comboCode.Size = new System.Drawing.Size(188, 21);
            this.comboCode.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.comboCode.TabIndex = 3;
            // 
            // txtRoomName
            // 
            this.txtRoomName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtRoomName.BackColor = System.Drawing.Color.White;
            this.txtRoomName.Border.Class = "TextBoxBorder";
            this.txtRoomName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtRoomName.DisabledBackColor = System.Drawing.Color.White;
            this.txtRoomName.ForeColor = System.Drawing.Color.Black;
            this.txtRoomName.Location = new System.Drawing.Point(60, 2);
            this.txtRoomName.Name = "txtRoomName";
            this.txtRoomName.PreventEnterBeep = true;
            this.txtRoomName.Size = new System.Drawing.Size(188, 20);
            this.txtRoomName.TabIndex = 1;
            // 
            // lblName
            // 
            this.lblName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblName.ForeColor = System.Drawing.Color.Black;
            this.lblName.Location = new System.Drawing.Point(5, -1);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(49, 23);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name:";
            this.lblName.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // pnlRight
            // 
            this.pnlRight.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlRight.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlRight.Controls.Add(this.lblDisclaimer);
            this.pnlRight.Controls.Add(this.gridRoomProducts);
            this.pnlRight.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRight.Location = new System.Drawing.Point(0, 0);
            this.pnlRight.Margin = new System.Windows.Forms.Padding(0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(474, 452);
            this.pnlRight.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlRight.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlRight.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlRight.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlRight.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlRight.Style.GradientAngle = 90;
            this.pnlRight.TabIndex = 4;
            // 
            // lblDisclaimer
            // 
            this.lblDisclaimer.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDisclaimer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDisclaimer.ForeColor = System.Drawing.Color.Black;
            this.lblDisclaimer.Location = new System.Drawing.Point(0, 0);
            this.lblDisclaimer.Name = "lblDisclaimer";
            this.lblDisclaimer.Size = new System.Drawing.Size(474, 452);
            this.lblDisclaimer.TabIndex = 1;
            this.lblDisclaimer.Text = "Disclaimer";
            this.lblDisclaimer.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblDisclaimer.WordWrap = true;
            // 
            // gridRoomProducts
            // 
            this.gridRoomProducts.BackColor = System.Drawing.Color.White;
            this.gridRoomProducts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridRoomProducts.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridRoomProducts.ForeColor = System.Drawing.Color.Black;
            this.gridRoomProducts.LicenseKey = "YOUR-LICENSE-KEY";
            this.gridRoomProducts.Location = new System.Drawing.Point(0, 0);
            this.gridRoomProducts.Margin = new System.Windows.Forms.Padding(0);
            this.gridRoomProducts.Name = "gridRoomProducts";
            this.gridRoomProducts.PrimaryGrid.AllowEdit = false;
            this.gridRoomProducts.PrimaryGrid.CellDragBehavior = DevComponents.DotNetBar.SuperGrid.CellDragBehavior.None;
            this.gridRoomProducts.PrimaryGrid.ColumnDragBehavior = DevComponents.DotNetBar.SuperGrid.ColumnDragBehavior.None;
            this.gridRoomProducts.PrimaryGrid.DefaultRowHeight = 0;
            this.gridRoomProducts.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.gridRoomProducts.PrimaryGrid.RowDragBehavior = DevComponents.DotNetBar.SuperGrid.RowDragBehavior.None;
            this.gridRoomProducts.PrimaryGrid.ShowGroupUnderline = false;
            this.gridRoomProducts.PrimaryGrid.ShowRowHeaders = false;
            this.gridRoomProducts.Size = new System.Drawing.Size(474, 452);
            this.gridRoomProducts.TabIndex = 0;
            this.gridRoomProducts.Text = "superGridControl1";
            this.gridRoomProducts.Visible = false;
            // 
            // btnExisting
            // 
            this.btnExisting.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExisting.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnExisting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnExisting.Location = new System.Drawing.Point(158, 0);
            this.btnExisting.Margin = new System.Windows.Forms.Padding(0);
            this.btnExisting.Name = "btnExisting";
            this.btnExisting.Size = new System.Drawing.Size(78, 23);
            this.btnExisting.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnExisting.TabIndex = 12;
            this.btnExisting.Text = "Existing";
            this.btnExisting.Tooltip = "Use an existing room";
            this.btnExisting.Click += new System.EventHandler(this.btnExisting_Click);
            // 
            // frmSmartRoomDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(730, 477);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(298, 50);
            this.Name = "frmSmartRoomDialog";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Smart Room";
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            this.pnlLeft.ResumeLayout(false);
            this.tblRoomButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeRoomTypes)).EndInit();
            this.pnlRight.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
