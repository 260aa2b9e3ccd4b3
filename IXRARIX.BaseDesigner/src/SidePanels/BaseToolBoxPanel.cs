/*
 * Keeps a ToolManager's tool groups and shows them as a tree, with each group node expanded and
 * one child per tool, while a dictionary maps every child node back to its ToolItem. LoadToolbox
 * clears the groups, lets UpdateTools refill them, rebuilds the tree with UpdatePanelsGroups and
 * then applies the filter with UpdateToolBox. That order matters because UpdateToolBox only walks
 * the nodes the last rebuild registered. The search box either narrows the tree by tool name and
 * description or shows a results panel laid over the tree, which is created the first time it is
 * needed. Removing a tool takes it out of its group, the recent list and the tree, and SaveToolbox
 * writes the recent tools and the other groups to the project data folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.BaseDesigner.SidePanels
{
    /// <summary>
    /// Tool box side panel: a search box over a tree of tool groups (one node per group, one
    /// child per tool). Double-clicking a tool selects it; the context menu removes it. Derived
    /// panels fill the groups (UpdateTools) and act on a selected tool (ToolSelected).
    /// </summary>
    public class BaseToolBoxPanel : UserControl
    {
        /// <summary>How project products are grouped and ordered.</summary>
        public enum Sorting { Category, Label, Catalog, Manufacturer, Quantity }

        /// <summary>Ribbon tabs the designers switch to.</summary>
        public enum ETabs { Home, ProductSchedule }

        /// <summary>Filter narrows the tool tree; Search looks products up in the results panel.</summary>
        public enum SearchModes { Filter, Search }

        /// <summary>Which tool groups a rebuild covers.</summary>
        protected enum groups { all, controls, luminaires }

        /// <summary>
        /// Set by the designer constructor or SetToolboxDesigner; it stays null when only the
        /// parameterless constructor runs.
        /// </summary>
        public BaseDesigner Designer { get; protected set; }
        /// <summary>
        /// The group list of this manager is the only source the tree is built from; it is created
        /// before InitializeComponent.
        /// </summary>
        public ToolManager Tools;
        /// <summary>
        /// Taken from the project instance when one exists at construction; SetToolboxDesigner
        /// tries again if it was null.
        /// </summary>
        public IXRARIX.Project.FavoritesManager favManager;

        public TextBoxX txtSearch;
        protected ButtonX btnAdd;
        protected ButtonX btnCancelSearch;
        protected ButtonX btnAddTools;
        protected ItemPanel searchResults;
        protected PanelEx resultPanel;
        protected Panel propPanel;
        protected AdvTree toolTree;
        protected CheckBoxX btnUseSavedLbl;
        protected ContextMenuStrip toolMenu;
        protected ButtonItem mDelete;
        protected Image searchPDM;
        protected Image searchProject;
        public ProductSearchResultsPanel pnlSearchResults;

        /// <summary>
        /// SaveToolbox writes only the entries that have a Product, ResetToolbox empties the list,
        /// and RemoveToolItem takes a removed tool out of it.
        /// </summary>
        public List<ToolItem> recentProducts = new List<ToolItem>();
        /// <summary>
        /// Emptied by ResetToolbox together with the recent list.
        /// </summary>
        public List<ToolItem> unusedProducts = new List<ToolItem>();

        /// <summary>
        /// True when the user turned product images off; it takes effect at the next
        /// UpdatePanelsGroups.
        /// </summary>
        protected bool useSymbols;
        /// <summary>
        /// False after the groups change, and true once UpdatePanelsGroups has rebuilt the tree
        /// from them.
        /// </summary>
        protected bool isValid;
        /// <summary>
        /// Set by UpdateTools to whether any group exists.
        /// </summary>
        protected bool hasTools;
        protected bool _IsUpdatingSearch;
        public bool IsUpdatingSearch { get { return _IsUpdatingSearch; } }
        /// <summary>
        /// True from ShowPnlSearchResults until HidePnlSearchResults; RerunSearch does nothing
        /// while it is false.
        /// </summary>
        public bool SearchResultsShown { get; protected set; }
        public SearchModes SearchMode { get; protected set; } = SearchModes.Filter;

        /// <summary>
        /// Both sorts are overwritten by ApplyUserSettings whenever the settings carry a user.
        /// </summary>
        public Sorting PrimarySort { get; set; } = Sorting.Category;
        public Sorting SecondarySort { get; set; } = Sorting.Label;

        /// <summary>The control whose height the search results panel fills (the panel itself if null).</summary>
        public Control ParentSizeReferenceControl { get; set; }

        /// <summary>
        /// Never null, because SetFilter turns null into an empty string; an empty filter shows
        /// every visible tool and every group.
        /// </summary>
        private string filter = "";
        /// <summary>
        /// The keys are node instances and group nodes are not added, so only tool nodes from the
        /// latest rebuild resolve. Clicks on group nodes or on stale nodes find nothing.
        /// </summary>
        private readonly Dictionary<Node, ToolItem> nodeTools = new Dictionary<Node, ToolItem>();

        public BaseToolBoxPanel()
        {
            Tools = new ToolManager(this);
            favManager = IXRARIX.Project.Project.Instance?.FavManager;
            // The tree, search box and menus exist only after this call, so no member that touches
            // them may run before it.
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the controls and the ToolManager already
        /// exist when Designer is set.
        /// </summary>
        public BaseToolBoxPanel(BaseDesigner myDesigner) : this()
        {
            Designer = myDesigner;
        }

        public virtual void SetToolboxDesigner(BaseDesigner myDesigner)
        {
            Designer = myDesigner;
            // The project instance may not have existed when the panel was built, so the lookup is
            // retried here.
            if (favManager == null) favManager = IXRARIX.Project.Project.Instance?.FavManager;
        }

        public virtual void ApplyUserSettings(IXRARIX.Project.ApplicationSettings settings)
        {
            // Null settings leave the colours, sorts and image choice unchanged.
            if (settings == null) return;
            BackColor = settings.PanelBackground;
            toolTree.BackColor = settings.PanelBackground;
            if (settings.User != null)
            {
                PrimarySort = settings.User.ProjectProductGrouping;
                SecondarySort = settings.User.ProjectProductSorting;
                useSymbols = !settings.User.ShowProductImages;
            }
            // The results panel exists only after it was first shown, hence the null check.
            pnlSearchResults?.ApplySettings(settings);
        }

        #region Tools
        public virtual void LoadToolbox()
        {
            // The groups are cleared first so that UpdateTools builds from nothing instead of
            // merging into old groups.
            Tools.ToolGroups.Clear();
            UpdateTools();
            UpdatePanelsGroups();
            UpdateToolBox();
        }

        /// <summary>Fills the tool groups; the base panel has none of its own.</summary>
        public virtual void UpdateTools()
        {
            hasTools = Tools.ToolGroups.Count > 0;
        }

        /// <summary>The project's products changed: the groups are built again.</summary>
        public void UpdateProjectTools()
        {
            // Only marks the tree out of date and refills the groups; the tree is not rebuilt
            // here, so SetUpTree or UpdatePanelsGroups must follow before the new tools show.
            isValid = false;
            UpdateTools();
        }

        public virtual void ChooseTools() { }

        public virtual void ToolSelected(ToolItem tool) { }

        public virtual void StartPlaceFavoriteCommand(Product aProd) { }

        protected virtual Task RefreshAllProducts(IXRARIX.Project.ProductManager aSchedule)
        {
            return Task.CompletedTask;
        }

        protected virtual DialogResult ShowLuminaireEditor(Product lum, string OkText = "Save", bool placeAfter = false)
        {
            return DialogResult.Cancel;
        }

        protected virtual void BtnSwapSymbols_Click(object sender, EventArgs e) { }

        protected virtual void btnEditFavorites_Click(object sender, EventArgs e) { }

        /// <summary>Sets the tools of the named group, adding the group at position when it is new.</summary>
        public void AddToolGroup(string name, List<ToolItem> tools, int position, bool sortable)
        {
            // Groups are matched by exact name, so a repeated name replaces the tools of one group
            // instead of adding a second group.
            var group = Tools.ToolGroups.FirstOrDefault(g => g.Name == name);
            if (group == null)
            {
                group = new ToolGroup(name, tools, IXRARIX.Project.Project.Instance?.settings, sortable);
                group.Position = position;
                group.CanSort = sortable;
                Tools.ToolGroups.Add(group);
            }
            else
            {
                // For an existing group a null list becomes an empty one, so the group stays with
                // no tools; a new group gets the list as passed. CanSort of an existing group is
                // left unchanged.
                group.SetTools(tools ?? new List<ToolItem>());
                group.Position = position;
            }
        }

        /// <summary>Removes a tool from its group; an emptied group goes too.</summary>
        protected virtual void RemoveToolItem(ToolItem tool)
        {
            // ToList iterates over a copy so groups can be removed during the loop. A group goes
            // only when this call removed the tool and left it empty, so an already empty group
            // stays.
            foreach (var tg in Tools.ToolGroups.ToList())
            {
                if (tg.Tools.Remove(tool) && tg.Tools.Count == 0)
                    Tools.ToolGroups.Remove(tg);
            }
            recentProducts.Remove(tool);
            isValid = false;
            // The tree and filter are rebuilt right away so the removed tool's node disappears.
            UpdatePanelsGroups();
            UpdateToolBox();
        }

        public void RemoveByLabel(string label)
        {
            // Takes the first tool, in group order, whose Name equals the label exactly; when
            // nothing matches, nothing happens.
            var tool = Tools.ToolGroups.SelectMany(g => g.Tools).FirstOrDefault(t => t.Name == label);
            if (tool != null) RemoveToolItem(tool);
        }

        public void EnableTools(bool enabled)
        {
            toolTree.Enabled = enabled;
            txtSearch.Enabled = enabled;
        }

        /// <summary>Builds the tree: one node per group (by position), one child per tool.</summary>
        public void UpdatePanelsGroups()
        {
            // BeginUpdate and EndUpdate batch the rebuild so the tree repaints once.
            toolTree.BeginUpdate();
            toolTree.Nodes.Clear();
            nodeTools.Clear();
            // OrderBy is stable, so groups with equal Position keep their order in the list.
            foreach (var group in Tools.ToolGroups.OrderBy(g => g.Position))
            {
                // The group node's Tag is the group name.
                Node gNode = new Node(group.Name) { Tag = group.Name, Expanded = true };
                foreach (var tool in group.Tools)
                {
                    Node n = new Node(tool.Name);
                    // The Tag holds the tool's Product when it has one, and otherwise the tool
                    // itself.
                    n.Tag = (object)tool.Product ?? tool;
                    // With symbols only the 16x16 image is used, even if it is null; otherwise the
                    // 32x32 image stands in when the small one is missing.
                    n.Image = useSymbols ? tool.Image16x16 : (tool.Image16x16 ?? tool.Image32x32);
                    n.Tooltip = tool.Description;
                    nodeTools[n] = tool;
                    gNode.Nodes.Add(n);
                }
                toolTree.Nodes.Add(gNode);
            }
            toolTree.EndUpdate();
            isValid = true;
        }

        public void SetUpTree()
        {
            UpdatePanelsGroups();
            UpdateToolBox();
        }

        /// <summary>Shows the tools that match the filter.</summary>
        public void UpdateToolBox()
        {
            // A tool node shows when the tool is Visible and matches the filter. For example, the
            // filter "led" shows a tool described as "LED downlight", because both sides are
            // lowered before comparing.
            foreach (var kv in nodeTools)
            {
                kv.Key.Visible = kv.Value.Visible && Matches(kv.Value);
            }
            foreach (Node g in toolTree.Nodes)
            {
                // With no filter every group node shows, even one whose tools are all hidden; with
                // a filter, a group shows only if one of its children is visible.
                g.Visible = string.IsNullOrEmpty(filter) || g.Nodes.Cast<Node>().Any(n => n.Visible);
            }
        }

        private bool Matches(ToolItem tool)
        {
            if (string.IsNullOrEmpty(filter)) return true;
            // ToLower uses the current culture on both the filter and the tool text.
            string f = filter.ToLower();
            return (tool.Name ?? "").ToLower().Contains(f) || (tool.Description ?? "").ToLower().Contains(f);
        }

        public void SetFilter(string text)
        {
            filter = text ?? "";
            UpdateToolBox();
        }

        /// <summary>Saves the Recent tools of the toolbox with the project.</summary>
        public void SaveToolbox()
        {
            string dir = IXRARIX.Project.Project.Instance?.Properties?.ProjectDataPath;
            // Without a project data folder that exists, nothing is saved and nothing is reported.
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) return;
            // Recent is written once, from recentProducts, and any group named Recent is skipped
            // so it is not written a second time.
            var doc = new XElement("Toolbox",
                new XElement("Recent", recentProducts.Where(t => t.Product != null).Select(t => t.CreateXML())),
                Tools.ToolGroups.Where(g => g.Name != "Recent").Select(g => g.CreateXML()));
            // Overwrites toolbox.xml in the project data folder.
            doc.Save(Path.Combine(dir, "toolbox.xml"));
        }

        /// <summary>Forgets the recent tools and builds the tool box afresh.</summary>
        public void ResetToolbox()
        {
            recentProducts.Clear();
            unusedProducts.Clear();
            // The field is reset directly, so the tree shows all tools after LoadToolbox while
            // txtSearch keeps its text.
            filter = "";
            LoadToolbox();
        }

        /// <summary>The tools as command entries, for the command search box.</summary>
        public List<CommandArgs> ToCommandItemList()
        {
            // One entry per tool in group order, so a tool in two groups appears twice;
            // OptionalObject carries the ToolItem back to whoever picks the entry.
            var list = new List<CommandArgs>();
            foreach (var tool in Tools.ToolGroups.SelectMany(g => g.Tools))
            {
                var args = new CommandArgs(tool.ID, tool.Name);
                args.Image16x16 = tool.Image16x16;
                args.OptionalObject = tool;
                list.Add(args);
            }
            return list;
        }

        private void toolTree_NodeDoubleClick(object sender, TreeNodeMouseEventArgs e)
        {
            ToolItem tool;
            if (e.Node != null && nodeTools.TryGetValue(e.Node, out tool))
            {
                ToolSelected(tool);
            }
        }

        private void toolTree_NodeMouseDown(object sender, TreeNodeMouseEventArgs e)
        {
            ToolItem tool;
            // Only a right-click on a tool node opens the menu; group nodes have no entry in
            // nodeTools.
            if (e.Button == MouseButtons.Right && e.Node != null && nodeTools.TryGetValue(e.Node, out tool))
            {
                // The node is stored on the menu item so the later click knows which tool was
                // right-clicked.
                mDelete.Tag = e.Node;
                mDelete.Enabled = tool.CanRemove;
                toolMenu.Show(toolTree, e.X, e.Y);
            }
        }

        private void mDelete_Click(object sender, EventArgs e)
        {
            var node = mDelete.Tag as Node;
            ToolItem tool;
            // CanRemove is checked again here, and the node must still be in the map, so a
            // right-click from before a tree rebuild removes nothing.
            if (node != null && nodeTools.TryGetValue(node, out tool) && tool.CanRemove)
            {
                RemoveToolItem(tool);
            }
        }
        #endregion

        #region Search
        public void SetSearchMode(SearchModes mode, bool dontClear = false)
        {
            SearchMode = mode;
            // dontClear keeps the current text, the tree filter and the results panel as they are.
            if (!dontClear) ClearSearch();
        }

        public void ClearSearch()
        {
            txtSearch.Text = "";
            HidePnlSearchResults();
            // Resetting the filter shows every visible tool again after the text is cleared.
            SetFilter("");
        }

        /// <summary>True when the results panel holds any result.</summary>
        public bool HasSearchResults()
        {
            // False when the panel was never created; otherwise true when the tree of any data
            // type in it has at least one node.
            bool any = pnlSearchResults != null && Enum.GetValues(typeof(ProductSearchResultsPanel.DataType)).Cast<ProductSearchResultsPanel.DataType>()
                .Any(t => pnlSearchResults.GetAdvTreeFromDataType(t)?.Nodes.Count > 0);
            // The Add button is also enabled when the item panel holds items, so its state can be
            // true while the method returns false.
            btnAddTools.Enabled = any || searchResults.Items.Count > 0;
            return any;
        }

        /// <summary>Shows the results panel over the tool tree, creating it the first time.</summary>
        public virtual void ShowPnlSearchResults(bool UpdateSearchRequired = true)
        {
            if (pnlSearchResults == null)
            {
                // Created once and docked to fill propPanel, so it covers the tool tree that
                // shares that panel.
                pnlSearchResults = new ProductSearchResultsPanel(IXRARIX.Project.Project.Instance?.settings);
                pnlSearchResults.Dock = DockStyle.Fill;
                propPanel.Controls.Add(pnlSearchResults);
            }
            // In Filter mode the tree is narrowed to the typed text; in Search mode, or when
            // UpdateSearchRequired is false, the filter is left as it is.
            if (SearchMode == SearchModes.Filter && UpdateSearchRequired)
            {
                SetFilter(txtSearch.Text);
            }
            pnlSearchResults.Visible = true;
            // BringToFront lifts the panel above the tool tree inside propPanel.
            pnlSearchResults.BringToFront();
            SearchResultsShown = true;
            ResetHeightOfSearchResultsPnl();
        }

        public void HidePnlSearchResults()
        {
            if (pnlSearchResults != null) pnlSearchResults.Visible = false;
            SearchResultsShown = false;
        }

        public void ResetHeightOfSearchResultsPnl()
        {
            if (pnlSearchResults == null) return;
            Control reference = ParentSizeReferenceControl ?? this;
            // Example: with a reference 662 high and txtSearch ending at 26 (4 + 22), the panel
            // gets a height of 636; a reference shorter than the search box gives 0.
            pnlSearchResults.Height = Math.Max(0, reference.Height - txtSearch.Bottom);
        }

        /// <summary>The search goes to the product data again (offline or online), keeping the text.</summary>
        public void ChangedToOfflineMode()
        {
            RerunSearch();
        }

        public void ChangedToOnlineMode()
        {
            RerunSearch();
        }

        private void RerunSearch()
        {
            if (!SearchResultsShown) return;
            // The text is saved before hiding and written back, so ShowPnlSearchResults reapplies
            // it as the filter in Filter mode.
            string text = txtSearch.Text;
            HidePnlSearchResults();
            txtSearch.Text = text;
            ShowPnlSearchResults(true);
        }
        #endregion

        /// <summary>
        /// The search row is placed on top, with the text box stretching and the cancel and add
        /// buttons anchored right. Below it, at y 30, propPanel holds the tool tree filling it and
        /// the hidden result panel docked top. The menu's single Remove item forwards to
        /// mDelete_Click with mDelete as sender, so the node stored in mDelete.Tag is the one
        /// removed.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtSearch = new TextBoxX();
            this.btnAdd = new ButtonX();
            this.btnCancelSearch = new ButtonX();
            this.btnAddTools = new ButtonX();
            this.searchResults = new ItemPanel();
            this.resultPanel = new PanelEx();
            this.propPanel = new Panel();
            this.toolTree = new AdvTree();
            this.btnUseSavedLbl = new CheckBoxX();
            this.toolMenu = new ContextMenuStrip();
            this.mDelete = new ButtonItem();
            this.SuspendLayout();
            this.txtSearch.Location = new Point(3, 4);
            this.txtSearch.Size = new Size(250, 22);
            this.txtSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnCancelSearch.Location = new Point(259, 4);
            this.btnCancelSearch.Size = new Size(22, 22);
            this.btnCancelSearch.Text = "x";
            this.btnCancelSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCancelSearch.Click += (s, e) => ClearSearch();
            this.btnAdd.Location = new Point(289, 4);
            this.btnAdd.Size = new Size(22, 22);
            this.btnAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnAdd.Click += (s, e) => ShowPnlSearchResults(true);
            this.searchResults.Dock = DockStyle.Fill;
            this.resultPanel.Controls.Add(this.searchResults);
            this.resultPanel.Dock = DockStyle.Top;
            this.resultPanel.Visible = false;
            this.btnAddTools.Text = "Add";
            this.btnAddTools.Enabled = false;
            this.btnAddTools.Dock = DockStyle.Bottom;
            this.resultPanel.Controls.Add(this.btnAddTools);
            this.btnUseSavedLbl.Text = "Use saved label";
            this.btnUseSavedLbl.Visible = false;
            this.toolTree.Dock = DockStyle.Fill;
            this.toolTree.NodeDoubleClick += toolTree_NodeDoubleClick;
            this.toolTree.NodeMouseDown += toolTree_NodeMouseDown;
            this.propPanel.AutoScroll = true;
            this.propPanel.Location = new Point(0, 30);
            this.propPanel.Size = new Size(329, 621);
            this.propPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.propPanel.Controls.Add(this.toolTree);
            this.propPanel.Controls.Add(this.resultPanel);
            this.mDelete.Text = "Remove";
            this.mDelete.Click += mDelete_Click;
            var deleteItem = new ToolStripMenuItem("Remove");
            deleteItem.Click += (s, e) => mDelete_Click(mDelete, e);
            this.toolMenu.Items.Add(deleteItem);
            this.Controls.Add(this.propPanel);
            this.Controls.Add(this.txtSearch);
            this.Controls.Add(this.btnCancelSearch);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnUseSavedLbl);
            this.Name = "BaseToolBoxPanel";
            this.Size = new Size(329, 662);
            this.ResumeLayout(false);
        }
    }
}
