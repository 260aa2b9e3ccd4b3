/*
 * Shows the layer hierarchy of a LayerManager as a tree and lets the user change layer modes,
 * colors, names and the active layer. Most changes end in initializeLayers, which throws away
 * every node and rebuilds the tree from layerManager. Before clearing, it records which layers are
 * expanded and restores them afterwards, matching them by layer ID. Clicks on the mode and color
 * cells change layers through layerManager, refresh the row icons, then call RefreshSpecificLayers
 * to raise ViewportLayersChanged and mark the design dirty. Mode changes are debounced by a
 * one-second timer; color changes notify at once. The ignoreDoubleClick flag is shared by
 * MouseClick and DoubleClick, so a double-click on a cell is not taken as "activate layer".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Common.Extensions;
using IXRARIX.Common.WindowsControls;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.PageItems;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;

namespace IXRARIX.PrintPageDesigner.SidePanels
{
    public partial class LayerManagerPanel : BaseLayersPanel
    {
        /// <summary>
        /// Handlers receive the Viewport property as it is when RefreshSpecificLayers runs, which
        /// may be null.
        /// </summary>
        public delegate void ViewportLayersChangedHandler(LayoutDrawingPageItem sender);

        private PrintDesigner designer;
        /// <summary>
        /// Source of every layer shown. Node tags hold this manager's layer IDs, so the tree is
        /// only valid while this reference is unchanged or has just been rebuilt through
        /// UpdateLayers.
        /// </summary>
        private LayerManager layerManager;
        private List<int> LayerIDsUpdated = new List<int>();

        public event ViewportLayersChangedHandler ViewportLayersChanged;
        public LayoutDrawingPageItem Viewport { get; set; }

        /// <summary>
        /// Set to true by advTree1_MouseClick when the click hit a LayerMode or ColorMode cell. The
        /// DoubleClick that follows then replays the cell click instead of changing the active
        /// layer.
        /// </summary>
        private bool ignoreDoubleClick;        
        private bool showEntityCount;
        /// <summary>
        /// Maps layer ID to entity count. It is filled by ByLayerEntityCount: initializeLayers
        /// fills it only when it is null, and BtnShowCounts_CheckedChanged refills it each time
        /// counts are switched on.
        /// </summary>
        private Dictionary<int, int> entCounts;
        /// <summary>
        /// Makes sure the first root node is fully expanded only on the first rebuild that produces
        /// nodes. Later rebuilds keep the user's expansion instead.
        /// </summary>
        private bool initialExpansionDone;

        Image LayerHidden;
        Image LayerLocked;
        Image ByLayer;
        Image LayerEditable;
        Image ColorByEntity;
        Image ActiveLayer;
        /// <summary>
        /// Debounce timer used by Timer(). DoRefresh sets it back to null, so the next mode click
        /// starts a new one.
        /// </summary>
        Timer delay;
        /// <summary>
        /// Tracks whether the "By Entity" item has been added to the color picker's popup.
        /// BtnByEntity keeps a reference to that item so it can be relabelled and checked for.
        /// </summary>
        private bool _CustomButtonAdded;
        private ButtonItem BtnByEntity;
        private NodeCollection beforeCancel;

        public LayerManagerPanel(PrintDesigner myDesigner) : base(myDesigner)
        {
            // LoadImages must run before initializeLayers, because CreateNode and the icon helpers
            // read the image fields it fills.
            InitializeComponent();
            designer = myDesigner;

            ApplyUserSettings(IXRARIX.Project.Project.Instance.settings);
            LoadImages();

            if (designer.EntManager != null)
            {
                this.layerManager = designer.EntManager.Layers;
                initializeLayers();
            }

            // Shows the picker, pops it up off screen at (-200, -200), then hides and collapses
            // it. The picker has then been opened once before the first ColorMode click moves it
            // over a cell.
            this.colorPickerButton2.Show();
            this.colorPickerButton2.Popup(new System.Drawing.Point(-200, -200));
            this.colorPickerButton2.Visible = false;
            this.colorPickerButton2.Expanded = false;
            this.colorPickerButton2.Hide();

            // Called with nulls so the tree is placed under the toolbar even before any real
            // resize happens.
            panelEx1_Resize(null, null);
            
        }

        /// <summary>
        /// Styles[0] is elementStyle1, the normal node style from the designer, so setting its
        /// TextColor recolors every row that is not active. The resize call at the end lays the
        /// tree out again after the colors change.
        /// </summary>
        public override void ApplyUserSettings(IXRARIX.Project.ApplicationSettings settings)
        {
            this.colorPickerButton2.BackColor = System.Drawing.Color.White;
            this.advTree1.BackgroundStyle.BackColor = settings.PanelBackground;
            this.advTree1.BackgroundStyle.BorderColor = settings.BorderColor;
            this.advTree1.BackgroundStyle.BorderColor2 = settings.BorderColor;
            this.advTree1.ForeColor = settings.FontColor;
            this.advTree1.Styles[0].TextColor = settings.FontColor;
            this.panelEx1.Style.BackColor1.Color = settings.PanelBackground;
            this.panelEx1.Style.BackColor2.Color = settings.PanelBackground;
            this.panelEx1.Style.BorderColor.Color = settings.PanelBackground;
            this.BackColor = settings.PanelBackground;
            this.panelEx1_Resize(null, null);
        }

        /// <summary>
        /// Swaps in another manager and rebuilds the tree. Expansion is kept for any layer whose ID
        /// also exists in the new manager.
        /// </summary>
        public override void UpdateLayers(LayerManager layerMgr)
        {
            layerManager = layerMgr;
            initializeLayers();
        }

        /// <summary>
        /// Wether active layer should display design or viewport layers
        /// </summary>
        public bool SyncLayers { get { return chkSyncLayers.Checked; }
            // When true, the tree is disabled and initializeLayers leaves it empty. The value is
            // also pushed to the current Viewport, if there is one.
            set
            {
                chkSyncLayers.Checked = value;
                advTree1.Enabled = !value;

                if (Viewport != null)
                    Viewport.SyncLayersToDesign = value;
            }
        }

        /// <summary>
        /// The parameter becomes sideToolBar.Visible. The tree is placed at (1, 37) with docking
        /// off, so later panelEx1_Resize calls size it by hand.
        /// </summary>
        public override void HideToolbar(bool visible)
        {
            sideToolBar.Visible = visible;

            if (!visible)
            {
                advTree1.Location = new System.Drawing.Point(1, 37);
                advTree1.Dock = DockStyle.None;
            }
            else
            {
                advTree1.Location = new System.Drawing.Point(1, 37);
                advTree1.Dock = DockStyle.None;
            }

        }

        /// <summary>
        /// Full rebuild. It saves expanded layer tags and the scroll offset, disposes all nodes,
        /// recreates them from layerManager, collapses everything, re-expands the saved tags and
        /// restores the scroll offset. Any exception is reported through designer.UI when one is
        /// available.
        /// </summary>
        private void initializeLayers()
        {
            try
            {
                ControlHelper.BegingUpdates(advTree1);
                panelEx1_Resize(null, null);
                List<object> nodesTagsToExpand = new List<object>();
                int oldAutoscroll = advTree1.AutoScrollPosition.Y;
                foreach (Node n in advTree1.Nodes)
                {
                    nodesTagsToExpand.AddRange(GetAllExpandedNodes(n));
                }


                // Tags must be collected before this call, because the old nodes are disposed
                // here.
                AdvTreeExt.DisposeAndClear(advTree1);

                if (!SyncLayers)
                {
                    // Counts are computed lazily here only when none are cached. Toggling counts
                    // on always recounts in BtnShowCounts_CheckedChanged.
                    if (showEntityCount && entCounts == null)
                        entCounts = ByLayerEntityCount();

                    foreach (var l in layerManager.GetLayers)
                    {
                        advTree1.Nodes.Add(CreateNode(l));
                    }

                    // With no active layer, the first root row gets the active icon and style, and
                    // its tooltip is replaced to say that entities go to system layers.
                    if (advTree1.Nodes.Count > 0 && layerManager.ActiveLayer == null)
                    {
                        SetActiveLayerStyle(advTree1.Nodes[0]);
                        advTree1.Nodes[0].Tooltip = "Entities are added to system layers";
                    }

                    // Undoes the expansion CreateNode applied to the active layer, so only saved
                    // expansions plus the one-time first-root expansion stay.
                    advTree1.CollapseAll();

                    foreach (Node n in advTree1.Nodes)
                    {
                        ExpandNodesByList(n, ref nodesTagsToExpand);
                    }

                    if (advTree1.Nodes.Count > 0 && !initialExpansionDone)
                    {
                        var first = advTree1.Nodes[0];

                        if (first != null)
                        {
                            first.ExpandAll();
                            initialExpansionDone = true;
                        }
                            
                    }

                    advTree1.AutoScrollPosition = new System.Drawing.Point(0, oldAutoscroll);
                }
                ControlHelper.EndUpdates(advTree1);
            }
            catch (Exception ex)
            {
                if (designer != null && designer.UI != null)
                    designer.UI.HandleError("Unable to setup Layer Manager", ex);
            }
        }

        /// <summary>
        /// Depth-first walk that records a node's tag only when it is expanded, and goes into
        /// children only under expanded nodes. For example, if A is expanded and its child B is
        /// collapsed but B's child C is expanded, the result is [A]; C is not recorded.
        /// </summary>
        private List<object> GetAllExpandedNodes(Node node)
        {
            List<object> nodeTags = new List<object>();

            if (node != null && node.Expanded)
            {
                nodeTags.Add(node.Tag);

                if (node.Nodes != null && node.Nodes.Count > 0)
                {
                    foreach (Node n in node.Nodes)
                    {
                        nodeTags.AddRange(GetAllExpandedNodes(n));
                    }
                }
            }
            return nodeTags;
        }

        /// <summary>
        /// Mirror of GetAllExpandedNodes: it expands a node whose tag is in the list and descends
        /// only through matched nodes. Tags are boxed ints, and List&lt;object&gt;.Contains uses
        /// Equals, so a boxed 5 from the old tree matches a boxed 5 in the new one.
        /// </summary>
        private void ExpandNodesByList(Node curNode, ref List<object> nodesTagsToExpand)
        {
            if (curNode != null && nodesTagsToExpand.Contains(curNode.Tag ))
            {
                curNode.Expand();
            
                if(curNode.Nodes != null && curNode.Nodes.Count > 0)
                {
                    foreach(Node n in curNode.Nodes)
                    {
                        ExpandNodesByList(n, ref nodesTagsToExpand);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a node and, recursively, its subtree. Cells[0] is the node's own name cell,
        /// Cells[1] is the mode cell and Cells[2] is the color cell; refreshLayerIcons and
        /// ChangeLayerState rely on these indexes. Cells[3] holds the entity count only when counts
        /// are shown and the count is above zero. Children are added sorted by name.
        /// </summary>
        private Node CreateNode(Layer layer, int level = 0)
        {
            Node n = new Node();
            n.Tag = layer.ID;
            n.Text = layer.Name;

            n.Cells.Add(LayerModeCell(layer.Mode, layer.HasChildren, layer.ParentModeLock));
            n.Cells.Add(ColorModeCell(layer.ColorMode, layer.Color, layer.HasChildren, layer.ParentColorLock));

            if (showEntityCount && entCounts != null)
            {
                if (entCounts.ContainsKey(layer.ID))
                {
                    var count = entCounts[layer.ID];
                    if(count > 0)
                    {
                        // N0 formats with group separators and no decimals; for example, 12345
                        // becomes "12,345" under a culture that uses commas.
                        var entCount = new Cell(string.Format("{0:N0}", count));
                        entCount.Tooltip = "Entities on layer";
                        n.Cells.Add(entCount);
                    }
                }
            }

            if (layer.IsSystemLayer)
            {
                // Blocks renaming system layers. advTree1_AfterCellEdit and
                // advTree1_BeforeNodeDrop also check this flag.
                n.Editable = false;
            }

            n.DragDropEnabled = false;

            //active (selected) layer
            if (layer == layerManager.ActiveLayer)
            {
                SetActiveLayerStyle(n);
                n.Expand();
                if (n.Parent != null)
                    n.Parent.Expand();
            }
            else
            {
                // Non-active rows get the spacer16 resource in the image slot that the active
                // layer uses for its marker icon.
                n.Image = (Image)Properties.Resources.spacer16;
            }

            if (layer.HasChildren)
            {
                foreach (var c in layer.GetChildren.OrderBy(x => x.Name))
                {
                    n.Nodes.Add(CreateNode(c, level + 1));
                }
            }

            return n;
        }

        /// <summary>
        /// Styles[1] is the bold "active" ElementStyle added second in the designer.
        /// </summary>
        private void SetActiveLayerStyle(Node n)
        {
            n.Image = ActiveLayer;
            n.Style = advTree1.Styles[1];
            n.Tooltip = "Entities are added to this active layer";
        }

        /// <summary>
        /// Passing null refreshes the whole tree. Each node's descendants are refreshed too,
        /// because a parent's lock settings can change the icons its children show.
        /// </summary>
        private void refreshLayerIcons(NodeCollection nc)
        {
            if (nc == null)
                nc = advTree1.Nodes;

            foreach(Node n in nc)
            {
                refreshLayerIcons(n);

                if (n.Nodes.Count > 0)
                    refreshLayerIcons(n.Nodes);
            }
        }

        /// <summary>
        /// The tag is parsed through ToString, so boxed ints work. A row whose tag does not parse,
        /// or whose layer no longer exists, is left unchanged.
        /// </summary>
        private void refreshLayerIcons(Node n)
        {
            int layerID = -1;

            if (n.Tag != null && int.TryParse(n.Tag.ToString(), out layerID))
            {
                var layer = layerManager.GetLayer(layerID);

                if (layer != null)
                {
                    n.Cells[1].Images.ResetImage();
                    n.Cells[1].Images.Image = GetLayerModeImage(layer.Mode, layer.HasChildren, layer.ParentModeLock);
                    
                    n.Cells[2].Images.Image = GetColorModeImage(layer.ColorMode, layer.Color, layer.HasChildren, layer.ParentColorLock);
                }
            }
        }

        /// <summary>
        /// The "LayerMode" tag is the key advTree1_MouseClick switches on. The cell is not
        /// text-editable, so clicks cycle the mode instead of starting an edit.
        /// </summary>
        private Cell LayerModeCell(Layer.Modes mode, bool hasChildren = false, bool isLocked = false)
        {
            Cell c = new Cell();
            c.Tag = "LayerMode";
            if (!isLocked)
                c.Tooltip = "Layer Mode: " + mode.ToString();
            else
                c.Tooltip = "Layer Mode: locked by parent layer setting";
            c.Images.Image = GetLayerModeImage(mode, hasChildren, isLocked);
            c.Editable = false;
         
            return c;
        }

        private void LoadImages()
        {
            // Tree cells use 16-pixel icons, while the three toolbar buttons get 20-pixel
            // versions.
            int imgSize = 16;
            LayerHidden = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerHidden", imgSize);
            LayerLocked = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerLock", imgSize);
            ByLayer = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("Layers", imgSize);
            LayerEditable = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerEdit", imgSize);
            ColorByEntity = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerColorByEntity", imgSize);
            btnAddLayer.Image = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("New", 20);
            ActiveLayer = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerSelected", imgSize);
            btnHideLayers.Image = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerHidden", 20);
            btnIdentify.Image = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerIdentify", 20);
        }

        /// <summary>
        /// A parent lock wins over the layer's own mode and shows the lock icon. Otherwise Hidden,
        /// Locked and ByLayer map to their own icons, and any other mode, such as Editable, gets
        /// the edit icon.
        /// </summary>
        private Image GetLayerModeImage(Layer.Modes mode, bool hasChildren = false, bool isLocked = false)
        {
            if (isLocked)
                return LayerLocked;

            Image img;
            switch (mode)
            {
                case Layer.Modes.Hidden:
                    img = LayerHidden;
                    break;
                case Layer.Modes.Locked:
                    img = LayerLocked;
                    break;
                case Layer.Modes.ByLayer:
                    img = ByLayer;
                    break;
                default:
                    img = LayerEditable;
                    break;
            }

            return img;
        }

        /// <summary>
        /// The "ColorMode" tag makes a click open the color picker over this cell, unless the
        /// parent locks the color.
        /// </summary>
        private Cell ColorModeCell(Layer.ColorModes mode, System.Drawing.Color color, bool hasChildren = false, bool isLocked = false)
        {
            Cell c = new Cell();
            c.Tag = "ColorMode";
            if (!isLocked)
                c.Tooltip = "Color Mode: " + mode.ToString();
            else
                c.Tooltip = "Color Mode: locked by parent layer setting";
            c.Editable = false;
            c.Images.Image = GetColorModeImage(mode, color, hasChildren, isLocked);
            return c;
        }

        /// <summary>
        /// For ByLayer color, a new 15x15 bitmap filled with the layer color is made on every call;
        /// a red layer shows a red square. For other color modes, parent layers show the ByLayer
        /// icon and leaf layers show the by-entity icon. A parent color lock shows the lock icon.
        /// </summary>
        private Image GetColorModeImage(Layer.ColorModes mode, System.Drawing.Color color, bool hasChildren = false, bool isLocked = false)
        {
            if (isLocked)
                return LayerLocked;

            if (mode == Layer.ColorModes.ByLayer)
            {
                var img = new System.Drawing.Bitmap(15, 15);
                using (var g = System.Drawing.Graphics.FromImage(img))
                {
                    using (var b = new System.Drawing.SolidBrush(color))
                    {
                        g.FillRectangle(b, new System.Drawing.Rectangle(0, 0, img.Width, img.Height));
                    }
                }
                return img;
            }
            else
            {
                if (hasChildren)
                    return ByLayer;
                else
                    return ColorByEntity;
            }
        }


        /// <summary>
        /// Hides the picker when focus leaves it, so a stale picker does not stay over the tree.
        /// </summary>
        private void colorPickerButton2_Leave(object sender, EventArgs e)
        {
            this.colorPickerButton2.Visible = false;
        }

        /// <summary>
        /// Debounces notification after mode clicks. The first call creates and starts a 1000 ms
        /// timer. Each later call made while it is running restarts it, so three quick clicks give
        /// one RefreshSpecificLayers call about a second after the last one.
        /// </summary>
        private void Timer()
        {
            if (delay == null)
            {
                delay = new Timer();
                delay.Interval = 1000;
                delay.Tick += new EventHandler(DoRefresh);
                delay.Start();
            }
            else
            {
                if (delay.Enabled)
                {
                    delay.Stop();
                    delay.Start();
                }
            }
        }

        /// <summary>
        /// Unhooks the handler and drops the timer, so the next Timer() call creates a fresh one.
        /// </summary>
        private void DoRefresh(object sender, EventArgs e)
        {
            delay.Tick -= DoRefresh;
            delay = null;
            RefreshSpecificLayers();
        }

        /// <summary>
        /// Adds a "By Entity" item to the picker's popup. If the item saved in BtnByEntity is no
        /// longer among the picker's SubItems, the flag is cleared so the item is added again,
        /// which keeps it to one copy.
        /// </summary>
        private void colorPickerButton2_PopupOpen(object sender, EventArgs e)
        {
            if (BtnByEntity != null)
            {
                if (!this.colorPickerButton2.SubItems.Contains(BtnByEntity))
                {
                    _CustomButtonAdded = false;
                }
            }
            if (!_CustomButtonAdded)
            {
                ButtonItem item = new ButtonItem();
                item.Text = "By Entity";
                item.Image = ColorByEntity;
                item.BeginGroup = true;
                item.Click += new EventHandler(ByEntityClick);
                this.colorPickerButton2.SubItems.Add(item);
                _CustomButtonAdded = true;
                BtnByEntity = item;
            }
        }

        /// <summary>
        /// Applies by-entity coloring to every selected row, not only the one clicked, then updates
        /// icons and notifies straight away, without the debounce timer.
        /// </summary>
        private void ByEntityClick(object senter, EventArgs e)
        {
            foreach (Node n in advTree1.SelectedNodes)
            {
                var layerID = int.Parse(n.Tag.ToString());
                layerManager.SetLayerColorByEntity(layerID);
                LayerIDsUpdated.Add(layerID);
            }
            refreshLayerIcons(advTree1.SelectedNodes);
            this.colorPickerButton2.Visible = false;
            RefreshSpecificLayers();
        }

        /// <summary>
        /// Acts only while the picker is visible. advTree1_MouseClick sets SelectedColor before
        /// making the picker visible, so preloading the current color does not count as a change.
        /// </summary>
        private void colorPickerButton2_SelectedColorChanged(object sender, EventArgs e)
        {
            if (this.colorPickerButton2.Visible)
            {
                foreach (Node n in advTree1.SelectedNodes)
                {
                    var layerID = int.Parse(n.Tag.ToString());
                    layerManager.SetLayerColor(layerID, this.colorPickerButton2.SelectedColor);
                    LayerIDsUpdated.Add(layerID);
                }
                refreshLayerIcons(advTree1.SelectedNodes);
                this.colorPickerButton2.Visible = false;
                RefreshSpecificLayers();
            }
        }

        /// <summary>
        /// Passes the current Viewport, possibly null, to subscribers, and marks the design dirty.
        /// designer.UI must be non-null when designer is set.
        /// </summary>
        private void RefreshSpecificLayers()
        {
            if (ViewportLayersChanged != null)
                ViewportLayersChanged(Viewport);

            if(designer != null)
                designer.UI.SetIsDirtyTrue();
           
        }

        /// <summary>
        /// Depth-first collection of every descendant ID, skipping null children. For A with child
        /// B, which has child C, the list gets B's ID and then C's.
        /// </summary>
        private void AddChildLayerIDs(Layer layer, ref List<int> childIDs)
        {
            foreach (var c in layer.GetChildren)
            {
                if (c != null)
                {
                    childIDs.Add(c.ID);
                    if (c.HasChildren)
                    {
                        AddChildLayerIDs(c, ref childIDs);
                    }
                }
            }
        }

        private void colorPickerButton2_MouseClick(object sender, MouseEventArgs e)
        {
        }

        private void advTree1_MouseClick(object sender, MouseEventArgs e)
        {
            // Only mode and color cells carry a string Tag. Clicks on a name or count cell, or on
            // empty space, go to the hiding code at the end.
            var c = advTree1.GetCellAt(e.X, e.Y);

            if (c != null && c.Tag != null)
            {

                Layer l = layerManager.GetLayer(int.Parse(c.Parent.Tag.ToString()));

                switch (c.Tag.ToString())
                {
                    // Changes the whole selection, not only the clicked row. The first selected
                    // layer without a parent lock is moved to its next mode by IncrementLayerMode,
                    // and every later selected layer is set to that same mode, so all unlocked
                    // selected layers end up equal. The active layer is forced back to Editable so
                    // new entities can still go on it.
                    case "LayerMode":
                        bool first = false;
                        Layer.Modes firstVal = Layer.Modes.Editable;

                        foreach (Node node in advTree1.SelectedNodes)
                        {
                            Layer selectedLayer = layerManager.GetLayer(int.Parse(node.Tag.ToString()));
                            if (selectedLayer != null)
                            {
                                if (!selectedLayer.ParentModeLock)
                                {
                                    if (first)
                                    {
                                        layerManager.SetLayerMode(selectedLayer.ID, firstVal);
                                    }
                                    else
                                    {
                                        var m = layerManager.IncrementLayerMode(selectedLayer.ID);
                                        if (layerManager.ActiveLayer == m)
                                        {
                                            m.Mode = Layer.Modes.Editable;
                                            firstVal = Layer.Modes.Editable;
                                        }
                                        else
                                            firstVal = m.Mode;
                                        first = true;
                                    }
                                    refreshLayerIcons(node);
                                    LayerIDsUpdated.Add(selectedLayer.ID);
                                }

                            }
                        }

                        break;

                    // Puts the picker over the clicked cell's image, preloads the layer color and
                    // opens it. The extra item reads "By Layer" for layers with children, matching
                    // the icon GetColorModeImage shows for them.
                    case "ColorMode":
                        if (l != null && !l.ParentColorLock)
                        {
                            this.colorPickerButton2.Location = new System.Drawing.Point(c.ImageBounds.X, c.ImageBounds.Y);
                            colorPickerButton2.SelectedColor = layerManager.GetLayerColor(int.Parse(c.Parent.Tag.ToString()));
                            this.colorPickerButton2.Visible = true;
                            this.colorPickerButton2.Expanded = true;

                            if (BtnByEntity != null)
                            {
                                BtnByEntity.Text = (l.HasChildren ? "By Layer" : "By Entity");
                            }
                        }
                        // Returns without the timer; color changes notify on their own when a
                        // color or "By Entity" is picked.
                        ignoreDoubleClick = true;
                        return;

                    default:
                        ignoreDoubleClick = false;
                        return;
                }
                // Reached only from the LayerMode case. The timer delays notification, and the
                // flag makes a quick second click count as another mode step instead of an
                // activation.
                Timer();
                ignoreDoubleClick = true;
                return;
            }
           
            this.colorPickerButton2.Visible = false;
            this.colorPickerButton2.Expanded = false;
            ignoreDoubleClick = false;
        }

        /// <summary>
        /// Clicking a row that is already selected is cancelled, so a multi-selection survives a
        /// click on one of its mode or color cells. This is what lets the mode and color handlers
        /// act on several layers at once.
        /// </summary>
        private void advTree1_BeforeNodeSelect(object sender, AdvTreeNodeCancelEventArgs e)
        {
            if (advTree1.SelectedNodes.Contains(e.Node))
            {
                e.Cancel = true;
                beforeCancel = advTree1.SelectedNodes;
            }
        }

        /// <summary>
        /// Any change of selection closes the picker, so a color choice cannot land on a different
        /// set of rows.
        /// </summary>
        private void advTree1_SelectionChanged(object sender, EventArgs e)
        {
            if (this.colorPickerButton2.Visible)
            {
                this.colorPickerButton2.Visible = false;
            }
        }

        /// <summary>
        /// Renames through layerManager only for editable nodes, which excludes system layers. If
        /// the tag does not parse, layerID stays -1 and nothing is renamed.
        /// </summary>
        private void advTree1_AfterCellEdit(object sender, CellEditEventArgs e)
        {
            if (e.Cell.Parent != null && e.Cell.Parent.Editable)
            {
                if (e.Cell.Parent.Tag != null)
                {
                    int layerID = -1;
                    int.TryParse(e.Cell.Parent.Tag.ToString(), out layerID);
                    if (layerID > -1)
                    {
                        layerManager.SetLayerName(layerID, e.NewText);
                    }
                }
            }
        }

        /// <summary>
        /// Refuses drops under a node that is not editable, such as a system layer.
        /// </summary>
        private void advTree1_BeforeNodeDrop(object sender, TreeDragDropEventArgs e)
        {
            if (!e.NewParentNode.Editable)
                e.Cancel = true;
        }

        /// <summary>
        /// Without the flag, the double-clicked layer becomes active; a system layer clears the
        /// active layer instead, so entities go to system layers. The active layer is forced to
        /// Editable, and the rebuild moves the active style. With the flag set, the double-click is
        /// replayed as one more cell click.
        /// </summary>
        private void advTree1_DoubleClick(object sender, EventArgs e)
        {
            if (!ignoreDoubleClick)
            {
                var layer = GetLayerAtClick((MouseEventArgs)e);

                if (layer != null)
                {
                    layerManager.ActiveLayer = (layer.IsSystemLayer ? null : layer);

                    if (layerManager.ActiveLayer != null)
                    {
                        layerManager.ActiveLayer.Mode = Layer.Modes.Editable; 
                    }

                    initializeLayers();
                }
            }
            else
            {
                advTree1_MouseClick(sender, (MouseEventArgs)e);
            }
        }

        /// <summary>
        /// Selects the matching row as if it had been clicked with the mouse, then asks the UI to
        /// show the layers side panel. Unknown IDs are ignored.
        /// </summary>
        public override void SelectLayer(int layerID)
        {
            var node = FindNodeByTag(layerID, advTree1.Nodes);

            if(node != null)
            {
                advTree1.SelectNode(node, DevComponents.AdvTree.eTreeAction.Mouse);
                designer.UI.RaiseUISelectSidePanel(IXRARIX.BaseDesigner.AppUIController.SidePanelTypes.Layers);
            }
        }

        /// <summary>
        /// Depth-first search that returns the first node whose tag equals the ID. It unboxes Tag
        /// as an int, which matches the tags CreateNode sets.
        /// </summary>
        Node FindNodeByTag(int tag, NodeCollection nodes)
        {
            foreach (Node n in nodes)
            {
                if (n.Tag != null && (int)n.Tag == tag)
                {
                    return n;
                }

                if (n.HasChildNodes)
                {
                    Node found = FindNodeByTag(tag, n.Nodes);
                    if (found != null)
                        return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the mode directly on the layer, then updates the icons of that layer's row and of
        /// its direct children. Grandchildren are not revisited.
        /// </summary>
        public override void ChangeLayerState(int layerID, Layer.Modes state)
        {
            var layer = layerManager.GetLayer(layerID);

            if (layer != null)
            {
                layer.Mode = state;

                var node = FindNodeByTag(layerID, advTree1.Nodes);
                if (node != null)
                {
                    node.Cells[1].Images.ResetImage();
                    node.Cells[1].Images.Image = GetLayerModeImage(layer.Mode, layer.HasChildren, layer.ParentModeLock);

                    // go through the children of the passed-in node and reset the mode icons. (updating all the layers at once can be slow.)
                    if (node.HasChildNodes && layer.HasChildren) 
                    {
                        foreach (Node child in node.Nodes)
                        {
                            var cLayer = layer.GetChildren.Where(x => x.ID == (int)child.Tag).FirstOrDefault();
                            if (cLayer != null)
                            {
                                child.Cells[1].Images.ResetImage();
                                child.Cells[1].Images.Image = GetLayerModeImage(cLayer.Mode, cLayer.HasChildren, cLayer.ParentModeLock);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts the designer command named "LayerSelect", as if by a button press.
        /// </summary>
        private void btnIdentify_Click(object sender, EventArgs e)
        {
            designer.ExecuteCommand(CommandActivateSource.Buttonpress, new IXRARIX.BaseDesigner.Commands.CommandArgs(CommandActivateSource.Buttonpress, "LayerSelect"));
        }

        /// <summary>
        /// Starts the designer command named "LayerHide", as if by a button press.
        /// </summary>
        private void btnHideLayers_Click(object sender, EventArgs e)
        {
            designer.ExecuteCommand(CommandActivateSource.Buttonpress, new IXRARIX.BaseDesigner.Commands.CommandArgs(CommandActivateSource.Buttonpress, "LayerHide"));
        }

        /// <summary>
        /// Places the tree under the toolbar and gives it the rest of the panel. With the toolbar
        /// at 0 and 29 tall in a 400-high panel, the tree starts at y = 29 and is 371 high.
        /// </summary>
        private void panelEx1_Resize(object sender, EventArgs e)
        {
            advTree1.Location = new System.Drawing.Point(1, sideToolBar.Top + sideToolBar.Height);
            advTree1.Size = new System.Drawing.Size(panelEx1.Width - 1, panelEx1.Height - advTree1.Top);
        }

        private void advTree1_MouseUp(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Collects the selected layers with an ID above 0 that are not system layers, then hands
        /// them to a DeleteLayer command started through the designer.
        /// </summary>
        private void mDelete_Click(object sender, EventArgs e)
        {
            List<Layer> selected = new List<Layer>();
            foreach (Node node in advTree1.SelectedNodes)
            {
                int layerID = -1;
                int.TryParse(node.Tag.ToString(), out layerID);
                if (layerID > 0)
                {
                    var l = layerManager.GetLayer(layerID);

                    if (l != null)
                    {
                        //check if not system layer
                        if (!l.IsSystemLayer)
                        {
                            selected.Add(l);
                        }
                    }
                }
            }

            if (selected != null)
            {
                DeleteLayer cmd = new DeleteLayer(designer);
                cmd.selected = selected;
                designer.StartCommand(cmd);
            }
        }

        /// <summary>
        /// Adds a root layer named "New Layer" in black, colored by entity and with ByLayer mode,
        /// makes it active and rebuilds so it shows with the active style.
        /// </summary>
        private void btnAddLayer_Click(object sender, EventArgs e)
        {
            var l = layerManager.AddLayer("New Layer", System.Drawing.Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer);
            layerManager.ActiveLayer = l;
            initializeLayers();
        }

        /// <summary>
        /// Same as adding a layer, but the parent is the first selected non-system layer, and null
        /// is passed when there is none.
        /// </summary>
        private void btnAddChild_Click(object sender, EventArgs e)
        {
            var parent = GetFirstSelectedLayer();
            var l = layerManager.AddLayer("New Layer", System.Drawing.Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, parent);
            layerManager.ActiveLayer = l;
            initializeLayers();
        }

        /// <summary>
        /// Returns the first layer, in SelectedNodes order, that has an ID above 0 and is not a
        /// system layer, or null when none qualifies.
        /// </summary>
        private Layer GetFirstSelectedLayer()
        {
            Layer selected = null;
            foreach (Node node in advTree1.SelectedNodes)
            {
                int layerID = -1;
                int.TryParse(node.Tag.ToString(), out layerID);
                if (layerID > 0)
                {
                    var l = layerManager.GetLayer(layerID);

                    if (l != null)
                    {
                        if (!l.IsSystemLayer)
                        {
                            selected = l;
                            break;
                        }
                    }
                }
            }
            return selected;
        }

        /// <summary>
        /// Hit-tests the row under the pointer. Only IDs above 0 are looked up.
        /// </summary>
        private Layer GetLayerAtClick(MouseEventArgs e)
        {
            var node = advTree1.GetNodeAt(e.X, e.Y);

            //id layer row
            if (node != null)
            {
                int layerID = -1;
                int.TryParse(node.Tag.ToString(), out layerID);
                if (layerID > 0)
                {
                    return layerManager.GetLayer(layerID);
                }
            }

            return null;
        }

        /// <summary>
        /// The edit is accepted only when the edited cell's Tag is a string and the new text has
        /// more than one character: "A" is cancelled and "AB" renames the layer. The tree is
        /// rebuilt either way, so it always shows the stored names.
        /// </summary>
        private void advTree1_AfterCellEditComplete(object sender, CellEditEventArgs e)
        {
            if (e.Cell.Tag is string && e.NewText.Length > 1)
            {
                var l = layerManager.GetLayer(int.Parse(e.Cell.Parent.Tag.ToString()));
                if (l != null)
                {
                    l.Name = e.NewText;
                    e.Cancel = false;
                }
                else
                    e.Cancel = true;
            }
            else
                e.Cancel = true;

            initializeLayers();
        }

        /// <summary>
        /// Starts an in-place edit of the first selected row; the edit handlers then save the new
        /// name.
        /// </summary>
        private void mRename_Click(object sender, EventArgs e)
        {
            if (advTree1.SelectedNodes.Count > 0)
                advTree1.SelectedNodes[0].BeginEdit();
        }

        /// <summary>
        /// Groups all entities by their layer ID. Layers without entities get no key, so CreateNode
        /// adds no count cell for them.
        /// </summary>
        private Dictionary<int, int> ByLayerEntityCount()
        {
            var ents = designer.EntManager.GetAllEntities();
            var grp = ents.GroupBy(x => x.Layer);
            var res = grp.ToDictionary(x => x.Key, x => x.Count());

            return res;
        }

        /// <summary>
        /// Column visibility follows the menu check. Counts are taken again each time they are
        /// switched on, so they reflect the current entities, and the rebuild adds or drops the
        /// count cells.
        /// </summary>
        private void BtnShowCounts_CheckedChanged(object sender, EventArgs e)
        {
            colEntCount.Visible = showEntityCount = btnShowCounts.Checked;
            if(showEntityCount)
            {
                entCounts = ByLayerEntityCount();
            }
            initializeLayers();
        }

        /// <summary>
        /// The checkbox has already toggled by the time this runs. The setter pushes the value to
        /// the viewport and enables or disables the tree, the rebuild empties or refills it, and
        /// subscribers are notified.
        /// </summary>
        private void chkSyncLayers_Click(object sender, EventArgs e)
        {
            SyncLayers = chkSyncLayers.Checked;
            initializeLayers();
            RefreshSpecificLayers();
        }
    }
}
