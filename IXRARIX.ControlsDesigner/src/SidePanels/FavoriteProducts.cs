/*
 * Shows the user's favorite products as a tree of named groups and lets the user place, reorder,
 * rename, sort, delete, hot-key, import and export them. SetUpTree rebuilds the whole tree from
 * the FavoritesManager after almost every change, and while doing so it refills HotKeyTable, which
 * maps each product ID to its product. Clicking a product node or typing a hot key both end in
 * StartPlaceCommand, which picks or relabels the product and starts a PlaceOrientProduct command
 * on the layout designer. The context menu remembers the right-clicked node in mDelete.Tag, and
 * the delete, sort and hot-key handlers all read the target from there. RefreshFavorites must run
 * to build the tree and to hook the global key events that drive hot-key entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using DevComponents.AdvTree;
using DevComponents.DotNetBar;

using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Common;
using IXRARIX.Project;


namespace IXRARIX.ControlsDesigner.SidePanels
{
    using Rectangle = System.Drawing.Rectangle;
	public partial class FavoriteProducts : BaseFavoritesPanel
    {
        #region Fields
        /// <summary>
        /// The designer this panel places products into; StartPlaceCommand casts it to
        /// OpenGLDesigner.OpenGLDesigner, so it must be of that type for placing to work.
        /// </summary>
        LayoutDesigner layout = null;
        /// <summary>
        /// Null until ApplyUserSettings runs; SetUpTree skips its color setup while it is null.
        /// </summary>
        ApplicationSettings settings = null;
        FavoritesManager favManager = null;

        /// <summary>
        /// Maps a product ID to its product and is rebuilt on each SetUpTree that finds favorites;
        /// if the same ID appears in two groups, the group visited later wins. It stays null until
        /// the first such rebuild, and HotKeyEntered checks for that.
        /// </summary>
        Dictionary<int, Product> HotKeyTable = null;

        /// <summary>
        /// The two images btnGenerateLbl switches between in SetLabelBtnCheckState, depending on
        /// the FavoriteLabels user setting.
        /// </summary>
        System.Drawing.Image ImgGenLbls;
        System.Drawing.Image ImgUseLbls;
        #endregion

        #region Constructor
        /// <summary>
        /// The favorites manager is read once, here, from the project singleton.
        /// InitializeComponent must run before LoadImages, because LoadImages writes into controls
        /// that InitializeComponent creates.
        /// </summary>
        public FavoriteProducts(LayoutDesigner designer) : base(designer)
		{
			layout = designer;
			favManager = Project.Project.Instance.FavManager;

			InitializeComponent();
			LoadImages();
		}
        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces the images loaded from the designer resources with icons from RibbonXMLReader,
        /// at 16 or 20 pixels. The two label images are only stored here and are shown later by
        /// SetLabelBtnCheckState.
        /// </summary>
        private void LoadImages()
        {
            this.btnImportExport.Image = RibbonXMLReader.IconHelper("ImportExport", 16);
            this.ImgGenLbls = RibbonXMLReader.IconHelper("FavoriteTag", 16);
            this.btnExportFav.Image = RibbonXMLReader.IconHelper("Export", 20);
            this.btnImportFavorites.Image = RibbonXMLReader.IconHelper("Import", 20);
            this.ImgUseLbls = RibbonXMLReader.IconHelper("tagsvisible", 20);
            this.btnReset.Image = RibbonXMLReader.IconHelper("DeleteProduct", 20);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Stores the settings so that later SetUpTree calls can color the tree, and docks the tree
        /// to fill the panel.
        /// </summary>
        public override void ApplyUserSettings(ApplicationSettings settings)
		{
			base.ApplyUserSettings(settings);

			this.BackColor = settings.BackGroundColor;
			this.BorderStyle = BorderStyle.None;
			this.settings = settings;

            this.advTree1.Dock = DockStyle.Fill;
            this.btnImportExport.BackColor = this.settings.PanelBackground;
            this.btnGenerateLbl.BackColor = this.settings.PanelBackground;
        }

        /// <summary>
        /// Seeds the favorites with the whole project schedule as a group named "schedule", but
        /// only when the manager exists and holds no user favorites at all.
        /// </summary>
        private void FakerData()
		{
            if (favManager != null && favManager.UserFavorties == null)
            {
                favManager.AddSchedule("schedule", Project.Project.Instance.ProductSchedule);
            }
        }

        public override void EnableFavorites(bool enabled)
        {
            this.advTree1.Enabled = enabled;
        }

        /// <summary>
        /// Fills an ItemPanel with one button per product in pm, in list order. Each button is
        /// named by its zero-based index, but its text and tooltip show a one-based number, so the
        /// third product reads "3 - catalog". All buttons share one 16 by 16 silver square as their
        /// image.
        /// </summary>
        private void FavoritesTxt(ItemPanel itmPnl, ProductManager pm)
        {
            itmPnl.Items.Clear();
            itmPnl.MultiLine = false;

            Bitmap img = DrawFilledRectangle(16, 16);

            for (int i = 0; i < pm.Items.Length; i++)
            {
                string cat = pm.Items[i].Catalog.RemoveLineBreaks();

                ButtonItem btnFavorite = new ButtonItem( i.ToString() , cat);
                btnFavorite.Image = img;
                btnFavorite.Tooltip = String.Format("{0} - {1}", String.Format("{0}", i + 1), cat);
                btnFavorite.Text = btnFavorite.Tooltip;
                btnFavorite.Tag = pm.Items[i];
                btnFavorite.ImagePosition = eImagePosition.Left;

                itmPnl.Items.Add(btnFavorite);
                btnFavorite.ButtonStyle = eButtonStyle.ImageAndText;
            }
        }

        /// <summary>
        /// Adds one child node under root for each product in pm that is not of group type, and
        /// registers each one in HotKeyTable by its ID. The text is "ID-label:catalog" with line
        /// breaks removed, so ID 7 with label A and catalog X reads "7-A:X".
        /// </summary>
        private void ScheduleNodes(Node root, ProductManager pm)
        {
            for (int i = 0; i < pm.Items.Length; i++)
            {
                if (pm.Items[i].Type != Product.ObjectType.group)
                {
                    string cat = pm.Items[i].Catalog.RemoveLineBreaks();

                    Node itmBtn = new Node();
                    itmBtn.Text = String.Format("{0}-{2}:{1}", String.Format("{0}", pm.Items[i].ID), cat, pm.Items[i].Label.RemoveLineBreaks());
                    itmBtn.Tag = pm.Items[i];
                    HotKeyTable[pm.Items[i].ID] = pm.Items[i];
                                             
                    root.Nodes.Add(itmBtn); 
                }
            }
        }

        /// <summary>
        /// Clears the tree and builds it again from the manager, keeping the expanded state of the
        /// groups. The expand and collapse handlers are unhooked during the rebuild so that Expand
        /// calls made here do not raise OnSizeChanged, and they are hooked back afterwards.
        /// </summary>
        private void SetUpTree()
        {
            bool first = true;
            List<string> expandedNodes = new List<string>();
            advTree1.AfterExpand -= AdvTree1_AfterExpand;
            advTree1.AfterCollapse -= AdvTree1_AfterExpand;

            // Records which groups were open before the clear, by node text, so that they can be
            // opened again after the rebuild.
            foreach (Node item in advTree1.Nodes)
            {
                if (item.Expanded)
                {
                    expandedNodes.Add(item.Text);
                }
            }

            advTree1.Nodes.Clear();

            if (settings != null)
            {
                advTree1.BackgroundStyle.BackColor = settings.PanelBackground;
                advTree1.BackgroundStyle.BackColor = settings.PanelBackground;
                advTree1.BackgroundStyle.BorderColor = settings.PanelBackground;
                advTree1.BackgroundStyle.BorderColor2 = settings.PanelBackground;

                advTree1.ForeColor = settings.FontColor;
                advTree1.Styles[0].TextColor = settings.FontColor;
            }

            // Set only when at least one group exists; it decides whether the tree or the
            // empty-favorites label is shown.
            bool hasEntires = false;
            if (favManager != null && favManager.UserFavorties != null)
            {
                // A fresh table on each rebuild, so products that were removed or moved stop
                // answering to their old hot keys.
                HotKeyTable = new Dictionary<int, Product>();
                this.advTree1.AllowDrop = true;
                this.advTree1.DragDropEnabled = true;

                IEnumerable<string> groups = favManager.GetGroups();
                foreach (string group in groups)
                {
                    hasEntires = true;
                    Node groupNode = new Node();
                    groupNode.Text = group.RemoveLineBreaks();
                    // A group node keeps its raw name as a string Tag. The handlers tell groups
                    // from products by checking whether the Tag is a String or a Product. Group
                    // nodes themselves cannot be dragged.
                    groupNode.Tag = group;
                    groupNode.DragDropEnabled = false;
                    ScheduleNodes(groupNode, favManager.UserFavorties[group]);
                    advTree1.Nodes.Add(groupNode);
                    // If no group was open before the rebuild, only the first group is expanded.
                    // Otherwise the groups that were open before are opened again.
                    if (first)
                    {
                        if (expandedNodes.Count <= 0)
                        {
                            first = false;
                            groupNode.Expand();
                        }
                    }
                    if (expandedNodes.Contains(group))
                    {
                        groupNode.Expand();
                    }
                }
            }

            advTree1.AfterExpand += AdvTree1_AfterExpand;
            advTree1.AfterCollapse += AdvTree1_AfterExpand;

            // With no groups, the tree is hidden and the label is docked to fill the panel in its
            // place.
            advTree1.Visible = hasEntires;

            this.lblNoFavorites.Visible = !hasEntires;
            this.lblNoFavorites.Dock = hasEntires ? DockStyle.None : DockStyle.Fill;
        }

        /// <summary>
        /// Rebuilds the tree and hooks the key handlers used for hot-key entry. Each handler is
        /// removed before it is added, so repeated refreshes leave exactly one subscription;
        /// removing a handler that is not attached does nothing.
        /// </summary>
        public override void RefreshFavorites()
        {
            SetUpTree();
            layout.UI.UIHandleKeyPressEvent -= Fav_KeyPress;
            layout.UI.UIHandleKeyDownEvent -= Fav_KeyDown;
            layout.UI.UIHandleKeyPressEvent += Fav_KeyPress;
            layout.UI.UIHandleKeyDownEvent += Fav_KeyDown;

            SetLabelBtnCheckState();
        }

        /// <summary>
        /// Makes the tooltip, the image and the two check marks match the FavoriteLabels user
        /// setting. The two menu items always show opposite check states.
        /// </summary>
        private void SetLabelBtnCheckState()
        {
            btnGenerateLbl.Tooltip = Project.Project.Instance.settings.User.FavoriteLabels ? "New Favorites are inserted using new labels" : "New Favorites are inserted with the label they were saved as";
            btnGenerateLbl.Image = Project.Project.Instance.settings.User.FavoriteLabels ? ImgGenLbls : ImgUseLbls;

            this.btnCreateLables.Checked = Project.Project.Instance.settings.User.FavoriteLabels;
            this.btnUseSavedLbl.Checked = !Project.Project.Instance.settings.User.FavoriteLabels;
        }

        /// <summary>
        /// x and y are the width and height of the new bitmap, which is filled completely with
        /// silver.
        /// </summary>
        private Bitmap DrawFilledRectangle(int x, int y)
        {
            Bitmap bmp = new Bitmap(x, y);
            using (Graphics graph = Graphics.FromImage(bmp))
            {
                Rectangle ImageSize = new Rectangle(0, 0, x, y);
                graph.FillRectangle(Brushes.Silver, ImageSize);
            }
            return bmp;
        }

        /// <summary>
        /// Works on a copy of the favorite made with CopyProduct(-1, ...), so the stored favorite
        /// is not changed by relabeling. If the project schedule already has a product with the
        /// same catalog, that product is placed instead and keeps its own label. Otherwise a new
        /// label is generated when FavoriteLabels is on, or when the saved label is already used in
        /// the schedule. A product with an empty catalog is placed exactly as copied.
        /// </summary>
        private void StartPlaceCommand(Product aProd)
		{
            Product foundProd = Product.CopyProduct(-1, aProd);

			if (!String.IsNullOrEmpty(foundProd.Catalog))
			{
				Product Product = Project.Project.Instance.ProductSchedule.GetProductByCatalog(foundProd.Catalog, false);
				if (Product != null)
				{
					foundProd = Product;
				}
				else
				{
                    bool generateLabel = Project.Project.Instance.settings.User.FavoriteLabels;
                    if(!generateLabel && Project.Project.Instance.ProductSchedule.GetProductByLabel(foundProd.Label) != null)
                    {
                        generateLabel = true;
                    }

					if (generateLabel)
					{
						// Luminaires get the schedule's next luminaire label. Any other type gets
						// a label built from its manufacturer and catalog, checked against the
						// schedule's current products.
						if (foundProd.Type == Product.ObjectType.Luminaire)
						{
							foundProd.Label = Project.Project.Instance.ProductSchedule.GetNextLuminaireLabel(null);
						}
						else
						{
                            foundProd.Label = ProductManager.ControlLabelFromCatalog(foundProd.Manufacturer, foundProd.Catalog, Project.Project.Instance.ProductSchedule.Items.ToList());
                        }
					}
				}
			}

			PlaceOrientProduct cmd = new PlaceOrientProduct((OpenGLDesigner.OpenGLDesigner)layout);
			cmd.product = foundProd;
            layout.StartCommand(cmd);
        }

        /// <summary>
        /// Runs after the tree has already moved the node, so the groups are read back from the
        /// current node order. Only product nodes can be dropped; any other drop is cancelled and
        /// the tree is rebuilt. A product dropped onto another product joins that product's group.
        /// </summary>
        private void advTree1_AfterNodeDrop(object sender, TreeDragDropEventArgs e)
        {
            if (e.Node.Tag is Product)
            {
                string originalGroup = null;
                string newGroup = null;
                Product moveTarget = null;
                Product Product = (Product)e.Node.Tag;

                // The old parent is a group node, whose string Tag is the group's name.
                originalGroup = e.OldParentNode.Tag.ToString();

                if (e.NewParentNode.Tag is String)
                {
                    newGroup = e.NewParentNode.Tag.ToString();
                }
                else if (e.NewParentNode.Tag is Product && e.NewParentNode.Parent != null
                    && e.NewParentNode.Parent.Tag is String)
                {
                    newGroup = e.NewParentNode.Parent.Tag.ToString();
                    moveTarget = (Product)e.NewParentNode.Tag;
                }

                if (newGroup != null && originalGroup != null)
                {
                    if(moveTarget != null)
                    {
                        int targetIndex = favManager.UserFavorties[newGroup].GetIndexOfProduct(moveTarget);
                    }

                    // Moving to another group is refused, and the tree is restored, if that group
                    // already has a product with the same catalog. Otherwise both groups are
                    // rewritten from their node order and then saved.
                    if (newGroup != originalGroup)
                    {
                        if(favManager.UserFavorties[newGroup].GetProductByCatalog(Product.Catalog, false) == null)
                        {
                            List<Product> oldProductsList = BuildListFromNodes(originalGroup);
                            List<Product> newProductsList = BuildListFromNodes(newGroup);

                            if (oldProductsList != null && newProductsList != null)
                            {
                                favManager.ReplaceSchedule(originalGroup, new ProductManager(oldProductsList));
                                favManager.ReplaceSchedule(newGroup, new ProductManager(newProductsList));

                                SetUpTree();

                                favManager.SaveFavorites();
                            }
                        }
                        else
                        {
                            e.Cancel = true;
                            SetUpTree();
                        }
                    }
                    else
                    {
                        // When the product stays in the same group, only the order changes, so the
                        // group is rewritten from the new node order.
                        List<Product> productsList = BuildListFromNodes(originalGroup);
                        if (productsList != null)
                        {
                            favManager.ReplaceSchedule(originalGroup, new ProductManager(productsList));                            

                            SetUpTree();
                        }
                    }
                }
            }
            else
            {
                e.Cancel = true;
                SetUpTree();
            }
        }

        /// <summary>
        /// Finds the group node by its displayed text and collects its products in tree order. It
        /// also looks one level deeper, because a product dropped onto another product ends up as
        /// that product's child. It returns null when no node has that text, and an empty list for
        /// an empty group.
        /// </summary>
        private List<Product> BuildListFromNodes(String groupName)
        {
            Node groupNode = advTree1.FindNodeByText(groupName);
            List<Product> products = new List<Product>();
            if (groupNode != null)
            {
                foreach (Node itm in groupNode.Nodes)
                {
                    if (itm.Tag != null && itm.Tag is Product)
                    {
                        products.Add((Product)itm.Tag);
                    }
                    if (itm.HasChildNodes)
                    {
                        foreach (Node itm2 in itm.Nodes)
                        {
                            if (itm2.Tag != null && itm2.Tag is Product)
                            {
                                products.Add((Product)itm2.Tag);
                            }
                        }
                    }
                }

                return products;
            }
            return null;
        }

        /// <summary>
        /// A right-button release opens the context menu for the node under the pointer, or with
        /// its items disabled if there is none.
        /// </summary>
        private void advTree1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Node selected = advTree1.GetNodeAt(e.X, e.Y);
                ShowContextMenu(selected, e);
            }
        }

        /// <summary>
        /// Clears the hot-key box and remembers the clicked node in mDelete.Tag; the delete, sort
        /// and hot-key confirm handlers all read their target from there. Remove and Sort are
        /// enabled for any group or product node, but Change Hotkey only for product nodes.
        /// </summary>
        private void ShowContextMenu(Node selected, MouseEventArgs e)
        {
            this.txtHotKey.Text = "";
            if (selected != null && selected.Tag != null)
            {
                this.mDelete.Enabled = true;
                this.mSort.Enabled = true;
                mDelete.Tag = selected;

                this.btnHotkey.Enabled = (selected.Tag is Product);
            }
            else
            {
                this.mDelete.Enabled = false;
                this.mSort.Enabled = false;
                mDelete.Tag = null;

                this.btnHotkey.Enabled = false;
            }
            contextMenu1.Popup(advTree1.PointToScreen(e.Location));
        }

        /// <summary>
        /// For a product node, the product is removed from the group named by its parent node's
        /// text. For a group node, the whole group is removed, and the tree is rebuilt and the
        /// event logged only when RemoveGroup returns true.
        /// </summary>
        private void mDelete_Click(object sender, EventArgs e)
        {
            Product Product = null;
            string groupName = null;
            if (mDelete.Tag != null && mDelete.Tag is Node)
            {
                Node selected = (Node)mDelete.Tag;
                if (selected.Tag is Product)
                {
                    Product = (Product)selected.Tag;
                    if (selected.Parent != null)
                    {
                        groupName = selected.Parent.Text;
                    }
                }
                else if (selected.Tag is String)
                {
                    if (favManager.RemoveGroup(selected.Tag.ToString()))
                    {
                        SetUpTree();

                        layout.UI.AddLogEntry("", "FavoriteGroupRemoved");
                        layout.UI.AppCenterAddLogEntry("Favorite Group Removed", "Product Events");
                    }
                }
            }

            if (groupName != null && Product != null)
            {
                favManager.RemoveFavorite(groupName, Product);
                SetUpTree();

                layout.UI.AddLogEntry("", "FavoriteProductRemoved");
            }
        }

        /// <summary>
        /// Only group cells can be renamed, and only to a name longer than one character, so an
        /// empty name or a single-character name is rejected. RenameGroup returns the name it
        /// actually used, or null to refuse the rename. The tree is rebuilt in every case.
        /// </summary>
        private void advTree1_AfterCellEditComplete(object sender, CellEditEventArgs e)
        {
            if (e.Cell.Tag is String && e.NewText.Length > 1)
            {
                string newText = favManager.RenameGroup(((string)e.Cell.Tag), e.NewText);
                if(newText != null)
                {
                    e.Cell.Text = newText;
                    e.Cell.Tag = newText;
                    e.Cancel = false;
                    favManager.SaveFavorites();
                }
                else
                {
                    e.Cancel = true;
                }               
            }
            else
            {
                e.Cancel = true;
            }
            SetUpTree();
        }

        /// <summary>
        /// Adds an empty group named "New Group"; what happens if that name is already taken is up
        /// to AddSchedule.
        /// </summary>
        private void btnAddGroup_Click(object sender, EventArgs e)
        {
            favManager.AddSchedule("New Group", new ProductManager());
            SetUpTree();
        }

        /// <summary>
        /// Sorts the group that was right-clicked: for a product node this is the group of its
        /// parent, for a group node it is the group itself.
        /// </summary>
        private void mSort_Click(object sender, EventArgs e)
        {
            string groupName = null;
            if (mDelete.Tag != null && mDelete.Tag is Node)
            {
                Node selected = (Node)mDelete.Tag;
                if (selected.Tag is Product)
                {
                    if (selected.Parent != null)
                    {
                        groupName = selected.Parent.Text;
                    }
                }
                else if (selected.Tag is String)
                {
                    groupName = selected.Tag.ToString();
                }
            }

            if(groupName != null)
            {
                favManager.SortGroup(groupName);
                SetUpTree();
            }
        }

        /// <summary>
        /// Looks the number up by product ID in HotKeyTable and starts placing that product. An
        /// unknown number posts "Not Found!" to the status bar and then clears the status bar right
        /// away.
        /// </summary>
        public override void HotKeyEntered(int hotkey)
        {
            if (HotKeyTable != null && HotKeyTable.ContainsKey(hotkey))
            {
                StartPlaceCommand(HotKeyTable[hotkey]);

                layout.UI.AddLogEntry("", "FavoriteHotKeyed");
                layout.UI.AppCenterAddLogEntry("Favorite Hot Keyed", "Product Events");
            }
            else
            {
                layout.UI.RaiseUpdateUIStatus1("Not Found!");
                layout.UI.RaiseUpdateUIStatus1("");
            }
        }
        #endregion

        #region HotKey Functionality

        /// <summary>
        /// DuringHotKeyCode is true from the trigger key until Enter or any key other than a digit.
        /// UserHotKey collects the digits typed in that time.
        /// </summary>
        bool DuringHotKeyCode = false;
        string UserHotKey = "";

        /// <summary>
        /// Adds each typed character to the buffer while entry is active, except '*' and '`'.
        /// KeyPress comes after KeyDown, so the trigger key's own character arrives when entry is
        /// already active and shows the prompt instead.
        /// </summary>
        private void Fav_KeyPress(KeyPressEventArgs e)
        {
            if (DuringHotKeyCode)
            {

                if (e.KeyChar != '*' && e.KeyChar != '`')
                {
                    this.UserHotKey += e.KeyChar;
                    layout.UI.RaiseUpdateUIStatus1(String.Format("{0} - Press enter key to select", this.UserHotKey));
                }
                else
                {
                    layout.UI.RaiseUpdateUIStatus1("Type the favorite number");
                }

            }
        }

        /// <summary>
        /// Pressing '*' or '`' starts entry. Typing '1', '2' and then Enter gives "12" and calls
        /// HotKeyEntered(12). Any key other than a digit, a number-pad key or NumLock cancels and
        /// clears the buffer. The trigger check runs last, so pressing '*' during entry clears the
        /// buffer and starts entry again.
        /// </summary>
        private void Fav_KeyDown(KeyEventArgs e)
        {
            KeysConverter converter = new KeysConverter();
            string input = converter.ConvertToString(e.KeyData);
            if (DuringHotKeyCode)
            {
                if (e.KeyCode == Keys.Return)
                {
                    DuringHotKeyCode = false;
                    int hotkey = -1;
                    if (Int32.TryParse(this.UserHotKey, out hotkey))
                    {
                        HotKeyEntered(hotkey);
                    }
                    UserHotKey = "";
                }
                else if(!(e.KeyCode == Keys.NumPad0 || e.KeyCode == Keys.NumPad1 || e.KeyCode == Keys.NumPad2 || e.KeyCode == Keys.NumPad3 || e.KeyCode == Keys.NumPad4 || e.KeyCode == Keys.NumPad5 || e.KeyCode == Keys.NumPad6 || e.KeyCode == Keys.NumPad7 || e.KeyCode == Keys.NumPad8 || e.KeyCode == Keys.NumPad9 || e.KeyCode == Keys.NumLock
                    || input == "1" || input == "2" || input == "3" || input == "4" || input == "5" || input == "6" || input == "7" || input == "8" || input == "9" || input == "0"))
                {
                    DuringHotKeyCode = false;
                    UserHotKey = "";
                }
            }
            if (e.KeyCode == Keys.Multiply || e.KeyCode == Keys.Oemtilde)
            {
                DuringHotKeyCode = true;
            }
        }
        #endregion

        #region User Interaction

        /// <summary>
        /// Has no body; no wiring of it appears here.
        /// </summary>
        private void btnGenerateLbl_CheckedChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// The dialog result is not checked: the export goes ahead whenever a file name is set, and
        /// ForceExtension makes sure the name ends in .sdfavorites. Any exception is passed to
        /// HandleError instead of being thrown.
        /// </summary>
        private void btnExportFav_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog saveFileDialog1 = new SaveFileDialog())
            {
                saveFileDialog1.Filter = "SDFavorites|*.sdfavorites";
                saveFileDialog1.Title = "Export Favorites";
                saveFileDialog1.ShowDialog();

                // If the file name is not an empty string open it for saving.
                if (!String.IsNullOrEmpty(saveFileDialog1.FileName))
                {
                    try
                    {
                        favManager.ExportFavorites(IXRARIX.Common.FileIO.ForceExtension(saveFileDialog1.FileName, ".sdfavorites"));
                        layout.UI.AddLogEntry("", "FavoriteExport");
                        layout.UI.AppCenterAddLogEntry("Favorite Export", "Export");
                    }
                    catch (System.Exception except)
                    {
                        layout.UI.HandleError("Unable to export Favorites", except, "FavoritesManager");
                    }
                }
            }
        }

        /// <summary>
        /// Opens in the shared favorites templates folder when that folder exists. The chosen file
        /// is appended to the current favorites only when the dialog returns OK and
        /// VerifyFileFilter accepts the selection.
        /// </summary>
        private void btnImportFavorites_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.Title = "Select Favorite Export File";
            openFileDialog1.Multiselect = false;
            openFileDialog1.Filter = "SDFavorites | *.sdfavorites";
            if (Directory.Exists(Project.Project.Instance.Properties.CommonApplicationPath + "Templates\\Common\\Favorites\\"))
            {
                openFileDialog1.InitialDirectory = Project.Project.Instance.Properties.CommonApplicationPath + "Templates\\Common\\Favorites\\";
            }
            if (openFileDialog1.ShowDialog() == DialogResult.OK && OpenFileDialogResultVerification.VerifyFileFilter(openFileDialog1))
            {
                try
                {
                    favManager.ImportAppendFavorites(openFileDialog1.FileName);
                    SetUpTree();
                    layout.UI.AddLogEntry("", "FavoriteImport");
                    layout.UI.AppCenterAddLogEntry("Favorite Import", "Import");
                }
                catch (System.Exception except)
                {
                    layout.UI.HandleError("Unable to import Favorites", except, "FavoritesManager");
                }
            }
        }

        /// <summary>
        /// Both label menu items use this handler, and each click of either one flips
        /// FavoriteLabels and then updates the button to match.
        /// </summary>
        private void btnGenerateLbl_Click(object sender, EventArgs e)
        {
            Project.Project.Instance.settings.User.FavoriteLabels = !Project.Project.Instance.settings.User.FavoriteLabels;
            SetLabelBtnCheckState();
            this.advTree1.Focus();
        }

        /// <summary>
        /// Button2 (No) is the default answer, so pressing Enter does not clear the favorites.
        /// </summary>
        private void BtnReset_Click(object sender, EventArgs e)
        {
            if (layout.UI.ShowMessageBox("Clear Favorites", "Are you sure you want to clear your favorites? \nThis cannot be undone!", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                favManager.DeleteAllFavorites();
                SetUpTree();

                layout.UI.AddLogEntry("", "FavoriteClear");
                layout.UI.AppCenterAddLogEntry("Favorites Clear", "Product Events");
            }
        }

        /// <summary>
        /// Uses the product node remembered in mDelete.Tag and its parent's group name. Only
        /// numbers from 1 to 999 are accepted; text that does not parse gives 0, which is rejected.
        /// The tree is rebuilt even when nothing changed, which also refreshes HotKeyTable.
        /// </summary>
        private void BtnHotKeyConfirm_Click(object sender, EventArgs e)
        {
            Product Product = null;
            string groupName = null;
            if (mDelete.Tag != null && mDelete.Tag is Node)
            {
                Node selected = (Node)mDelete.Tag;
                if (selected.Tag is Product)
                {
                    Product = (Product)selected.Tag;
                    if (selected.Parent != null)
                    {
                        groupName = selected.Parent.Text;
                    }
                }
            }

            int newHotKey = 0;
            Int32.TryParse(this.txtHotKey.Text, out newHotKey);
            if(newHotKey > 0 && newHotKey < 1000 && groupName != null && Product != null )
            {
                favManager.ReHotKeyFavorite(groupName, Product, newHotKey);
            }

            SetUpTree();
        }

        /// <summary>
        /// Pressing Enter in the hot-key box confirms the number, just like clicking OK.
        /// </summary>
        private void TxtHotKey_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                BtnHotKeyConfirm_Click(null, null);
            }
        }
        #endregion

        #region Dynamic Sizing
        /// <summary>
        /// Estimates the height the tree needs: every visible row is counted at the height of the
        /// first group's row plus twice NodeSpacing. If that row has not been laid out yet, 16
        /// pixels is used instead. With a row height of 20 and a spacing of 2, three groups with
        /// one of them open and holding five products give 8 × 24 = 192.
        /// </summary>
        public int GetHeight()
        {
            int height = 0;
            int nodeHeight = 0;
            foreach (Node group in advTree1.Nodes)
            {
                if (nodeHeight == 0)
                {
                    if (group.Bounds.Height > 0)
                    {
                        nodeHeight = group.Bounds.Height + (advTree1.NodeSpacing * 2);
                    }
                    else
                    {
                        nodeHeight = 16 + (advTree1.NodeSpacing * 2);
                    }
                }

                height += nodeHeight;

                if (group.Expanded)
                {
                    height += group.Nodes.Count * nodeHeight;
                }

            }



            return height;
        }

        /// <summary>
        /// Also hooked to AfterCollapse, so opening or closing a group raises SizeChanged and the
        /// host can ask GetHeight for the new height.
        /// </summary>
        private void AdvTree1_AfterExpand(object sender, AdvTreeNodeEventArgs e)
        {
            this.OnSizeChanged(e);
        }
        #endregion

        /// <summary>
        /// A left press on a product node starts placing it right away, without waiting for the
        /// click to finish. A right press opens the context menu for the node under the pointer.
        /// </summary>
        private void advTree1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Node hovered = advTree1.GetNodeAt(e.Location);
                if (hovered != null && hovered.Tag != null && hovered.Tag is Product)
                {
                    StartPlaceCommand((Product)hovered.Tag);

                    layout.UI.AddLogEntry("", "FavoriteClicked");
                    layout.UI.AppCenterAddLogEntry("Favorite Clicked", "Product Events");
                }
            }
            if (e.Button == MouseButtons.Right)
            {
                Node selected = advTree1.GetNodeAt(e.X, e.Y);
                ShowContextMenu(selected, e);
            }
        }
    }
}
