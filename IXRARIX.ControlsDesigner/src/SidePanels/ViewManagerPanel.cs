/*
 * Shows the designer's view modifiers as a multi-column tree (a DotNetBar AdvTree): one bold
 * header per modifier, the layer hierarchy under the layer header, and legend swatches or on/off
 * rows under the other headers. InitializeLayers rebuilds the whole tree from the ViewManager and
 * LayerManager after each change, keeping the layer nodes' expansion and the scroll position.
 * Mouse handlers on cells cycle layer modes, toggle modifier bool properties by reflection,
 * highlight wiring or DC nodes, and open the shared colorPickerButton2. Its SelectedColorChanged
 * handler writes the colour to whatever activeModifierForColor and activePropertyForColor point
 * at, or to the selected layers when both are null. Layer mode and colour edits collect layer IDs
 * in LayerIDsUpdated, which RefreshSpecificLayers turns into entity lists for the designer to show
 * or hide, sometimes after a one-second Windows Forms timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner;
using IXRARIX.Project;
using IXRARIX.ControlsDesigner.Commands;
using System.Drawing;
using IXRARIX.BaseDesigner.Drawing;
using DevComponents.DotNetBar;
using DevComponents.AdvTree;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.Common.WindowsControls;
using IXRARIX.Common.Extensions;

namespace IXRARIX.ControlsDesigner.SidePanels
{
    using Rectangle = System.Drawing.Rectangle;
    using Point = System.Drawing.Point;
    public class ViewManagerPanel : IXRARIX.BaseDesigner.SidePanels.BaseLayersPanel
    {
        #region Definition

        /// <summary>
        /// The designer passed to the constructor; used for scene changes, entity queries, starting
        /// commands, RF state and error reporting.
        /// </summary>
        private IXRARIX.BaseDesigner.BaseDesigner designer;
        /// <summary>
        /// Source of the modifiers shown as headers and of ActiveView and ActiveModifiers; set only
        /// through UpdateViews, so nothing rebuilds until that has run.
        /// </summary>
        private IXRARIX.BaseDesigner.ViewModifier.ViewManager viewManager;
        /// <summary>
        /// Layer store read for every layer row and written by the mode, colour, rename and add
        /// handlers; UpdateLayers can replace it with another manager.
        /// </summary>
        private IXRARIX.BaseDesigner.EntityManager.LayerManager layerManager;
        /// <summary>
        /// Ensures the automatic ExpandAll of the first layer subtree happens only on the first
        /// rebuild that finds one, so later rebuilds leave the user's expansion alone.
        /// </summary>
        private bool initialExpansionDone = false;
        //list of layer ids changed by user and need to be refreshed
        List<int> LayerIDsUpdated = new List<int>();

        /// <summary>
        /// Resource images used until LoadImages replaces them with icon-helper images at the end
        /// of the constructor; the first tree build in the constructor still draws with these.
        /// </summary>
        Image LayerHidden = Properties.Resources.Layer_Inactive_16x16;
        Image LayerLocked = Properties.Resources.Layer_Uneditable_16x16;
        Image ByLayer = Properties.Resources.ByLayer_16x16;
        Image LayerEditable = Properties.Resources.Layer_Editable_16x16;
        Image LayerLocal = Properties.Resources.Layer_Editable_16x16;
        Image ColorByEntity = Properties.Resources.Layer_ColorByEntity;
        Image ActiveLayer = Properties.Resources.bullet_green;

        /// <summary>
        /// True once the "By Entity" button has been appended to the colour picker popup;
        /// colorPickerButton2_PopupOpen resets it when that button is no longer in SubItems, so it
        /// is added again.
        /// </summary>
        private bool _CustomButtonAdded = false;
        /// <summary>
        /// Set by advTree1_MouseClick when a zones-by-panel swatch opens the picker; the next
        /// ZonesByPanelNode_NodeClick clears it and returns, so the same click does not also select
        /// and zoom to the panel.
        /// </summary>
        private bool ignoreZoneNodeClick = false;
        /// <summary>
        /// Set after a click on a layer mode or colour cell; advTree1_DoubleClick then replays the
        /// event as a click instead of making the layer active.
        /// </summary>
        private bool ignoreDoubleClick = false;

        /// <summary>
        /// Mirrors btnShowCounts.Checked; while true, layer rows get an entity count cell taken
        /// from entCounts.
        /// </summary>
        private bool showEntityCount = false;
        /// <summary>
        /// With onlyShowActiveView set, every optional header except the active view's is skipped;
        /// with showAllViews set, headers are added even when the modifier's Useful() returns
        /// false.
        /// </summary>
        private bool onlyShowActiveView = false;
        private bool showAllViews = false;

        /// <summary>
        /// Map from layer ID to entity count built by ByLayerEntityCount; null until counts are
        /// first asked for, and AddLayerNodes builds it only when null, so counts are only
        /// recounted when the toggle is checked again.
        /// </summary>
        private Dictionary<int, int> entCounts = null;

        /// <summary>
        /// Icons for the checked and unchecked states of bool rows and for the two RF action rows,
        /// loaded once at 16 pixels.
        /// </summary>
        private Image chkOn = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("Visible", 16);
        private Image chkOff = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerHidden", 16);
        private Image calculateRF = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("RFCalculate", 16);
        private Image reviewRF = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("RFArrowToggle", 16);

        #endregion

        #region Initialization

        /// <summary>
        /// Build order matters: InitializeComponent creates advTree1 and the picker used by
        /// ApplyUserSettings, UpdateViews sets viewManager and does the first rebuild, and the
        /// context menu buttons only exist after SetupSystemLayerContextMenu, which right-clicks
        /// need.
        /// </summary>
        public ViewManagerPanel(IXRARIX.BaseDesigner.BaseDesigner myDesigner) : 
            base (myDesigner)
        {
            InitializeComponent();
            designer = myDesigner;
            ApplyUserSettings(Project.Project.Instance.settings);

            //Setup Layers
            UpdateViews(myDesigner.ViewManager);

            //Setup color picker firstime selection iserui
            colorPickerButton2.Show();
            // Opens the popup once far off screen, then hides and collapses the picker; it stays
            // invisible until a colour cell click places it over that cell.
            colorPickerButton2.Popup(new Point(-200, -200));
            colorPickerButton2.Visible = false;
            colorPickerButton2.Expanded = false;
            colorPickerButton2.Hide();

            panelEx1_Resize(null, null);

            LoadImages();
            SetupSystemLayerContextMenu();
        }

        /// <summary>
        /// Copies the user's background, border and font colours onto the tree, the table and the
        /// panel; Styles[0] is elementStyle1, the tree's NodeStyle, so the font colour reaches row
        /// text.
        /// </summary>
        public override void ApplyUserSettings(ApplicationSettings settings)
        {
            colorPickerButton2.BackColor = Color.White;
            advTree1.BackgroundStyle.BackColor = settings.PanelBackground;
            advTree1.BackgroundStyle.BorderColor = settings.BorderColor;
            advTree1.BackgroundStyle.BorderColor2 = settings.BorderColor;
            advTree1.ForeColor = settings.FontColor;
            advTree1.Styles[0].TextColor = settings.FontColor;

            tableLayoutPanel1.BackColor = settings.PanelBackground;
            this.BackColor = settings.PanelBackground;

            panelEx1_Resize(null, null);
        }

        /// <summary>
        /// Throws away and rebuilds every tree node. Headers are added in a fixed order with the
        /// layer header first; the breadCrumb string records the stage reached and is passed to
        /// HandleError if any step throws, so the report names the builder that failed.
        /// </summary>
        private void InitializeLayers()
        {
            string breadCrumb = "begin initialization";
            try
            {
                #region Pre-check

                // Nested calls during a rebuild, for example from a scene change or an expand
                // event, return here instead of clearing the tree while it is being filled.
                if (initializing)
                {
                    return;
                }

                initializing = true;

                // When the active view is switched back to the default, this call returns without
                // building, leaving the flag cleared so a later call can run.
                if(!RevertViewIfActiveUseless())
                {
                    initializing = false;
                    return;
                }

                // Detached while nodes are built and expanded, because advTree1_BeforeExpand
                // changes the scene and rebuilds whenever a modifier header expands; the
                // programmatic Expand calls below would otherwise trigger it.
                advTree1.BeforeExpand -= advTree1_BeforeExpand;

                #endregion

                #region Presave Structure

                //disable UI changes for AdvTree1
                IXRARIX.Common.WindowsControls.ControlHelper.BegingUpdates(advTree1);

                panelEx1_Resize(null, null);

                breadCrumb = "saving expanded nodes";

                //save which nodes were expanded before clearing them.
                List<object> expandedTags = new List<object>();

                // Captured before the nodes are cleared so the rebuilt tree can be scrolled back
                // to the same place.
                int scrollPosition = advTree1.AutoScrollPosition.Y;
                // Only expansion under the previous layer header is remembered; layerNode still
                // points at that header here. The saved tags are boxed layer IDs and List.Contains
                // compares with Equals, so a boxed 5 from the old tree matches the new boxed 5.
                if (layerNode != null)
                {
                    foreach (Node node in layerNode.Nodes)
                    {
                        expandedTags.AddRange(GetAllExpandedNodes(node));
                    }
                }

                //clear all nodes
                advTree1.DisposeAndClear();

                #endregion

                #region Recreate Node Structure

                breadCrumb = "layer nodes";

                // AddLayerNodes always adds its header and sets layerNode; each later builder may
                // add nothing when its modifier is missing or not useful.
                AddLayerNodes();

                breadCrumb = "air nodes";

                AddnLightAirNodes();

                breadCrumb = "signal nodes";

                AddnLightSignalNodes();

                breadCrumb = "wiring nodes";

                AddWiringViewNodes();

                breadCrumb = "dc wiring nodes";

                AddDCViewNodes();

                breadCrumb = "product nodes";

                AddProductViewNodes();

                breadCrumb = "material nodes";

                AddMaterialNodes();

                breadCrumb = "room nodes";

                AddRoomViewNodes();

                breadCrumb = "soo nodes";

                AddSOOViewNodes();

                breadCrumb = "pluglpde nodes";

                AddPlugloadNodes();

                breadCrumb = "zones by panel nodes";
                AddZonesByPanelNodes();

                #endregion

                #region Rexpansion

                breadCrumb = "re-expansion";

                //collapse all to expand previously expanded nodes
                advTree1.CollapseAll();
                if (layerNode != null)
                {
                    foreach (Node node in layerNode.Nodes)
                    {
                        ExpandNodesByList(node, ref expandedTags);
                    }
                }

                //auto expand the first node
                if (advTree1.Nodes.Count > 0 &&
                    !initialExpansionDone &&
                    advTree1.Nodes[0].Nodes.Count > 0)
                {
                    Node expandNode = advTree1.Nodes[0].Nodes[0];
                    if (expandNode != null)
                    {
                        expandNode.ExpandAll();
                        initialExpansionDone = true;
                    }
                }

                //expand current Scenes Header or Selected View Node header
                foreach (Node n in advTree1.Nodes)
                {
                    var tag = n.Tag;

                    var mod = tag as BaseViewModifier;
                    if (mod != null && viewManager.ActiveModifiers.Any(x => x == mod))
                    {
                        n.Expand();

                        if (mod is LayerModifier && n.Nodes.Count > 0)
                        {
                            n.Nodes[0].Expand();
                        }
                        else if (mod is RFMaterialModifier)
                        {
                            n.ExpandAll();
                        }
                    }
                }

                #endregion
                #region End Initialization

                // Restores the vertical scroll saved before the nodes were cleared.
                advTree1.AutoScrollPosition = new Point(0, scrollPosition);

                //enable UI changes
                ControlHelper.EndUpdates(advTree1);

                // Reattached only after every programmatic expand, so from here on a user
                // expanding a header switches the scene.
                advTree1.BeforeExpand += advTree1_BeforeExpand;

                initializing = false;

                #endregion
            }
            catch (Exception ex)
            {
                // Errors are reported through the designer UI together with the stage name; the
                // flag is reset so a later call can rebuild, but the tree may be left partly
                // built.
                if (designer != null && designer.UI != null)
                {
                    designer.UI.HandleError("Unable to setup Layer Manager", ex, breadCrumb);
                }

                initializing = false;
            }
        }

        /// <summary>
        /// Replaces the field images with icon-helper images at 16 pixels and sets the toolbar
        /// icons at 20 pixels.
        /// </summary>
        private void LoadImages()
        {
            int size = 16;

            this.LayerHidden = RibbonXMLReader.IconHelper("LayerHidden", size);
            this.LayerLocked = RibbonXMLReader.IconHelper("LayerLock", size);
            this.ByLayer = RibbonXMLReader.IconHelper("Layers", size);
            this.LayerEditable = RibbonXMLReader.IconHelper("LayerEdit", size);
            this.LayerLocal = RibbonXMLReader.IconHelper("LayerLocal", size);
            this.ColorByEntity = RibbonXMLReader.IconHelper("LayerColorByEntity", size);

            this.btnAddLayer.Image = RibbonXMLReader.IconHelper("New", 20);
            this.ActiveLayer = RibbonXMLReader.IconHelper("LayerSelected", size);
            this.btnHideLayers.Image = RibbonXMLReader.IconHelper("LayerHidden", 20);
            this.btnIdentify.Image = RibbonXMLReader.IconHelper("LayerIdentify", 20);
        }

        /// <summary>
        /// Creates the layer context menu in code and adds it to a ContextMenuBar on this control.
        /// The four mode entries and Select Layer are tagged with a layer ID later by
        /// ShowLayersContextMenu; the remaining entries act on the tree's selected nodes.
        /// </summary>
        private void SetupSystemLayerContextMenu()
        {
            btnShowCounts = new ButtonItem();
            // AutoCheckOnClick flips Checked on each click, which raises CheckedChanged and so
            // runs BtnShowCounts_CheckedChanged.
            btnShowCounts.AutoCheckOnClick = true;
            btnShowCounts.Name = "btnShowCounts";
            btnShowCounts.Text = "Show Entity Count";
            btnShowCounts.CheckedChanged += BtnShowCounts_CheckedChanged;

            mRename = new ButtonItem();
            mRename.CommandParameter = "rename";
            mRename.Image = RibbonXMLReader.IconHelper("Symbol", 16);
            mRename.Name = "mRename";
            mRename.Text = "Rename";
            mRename.Tooltip = "Rename selected item";
            mRename.Click += mRename_Click;

            btnAddChild = new ButtonItem();
            btnAddChild.Image = RibbonXMLReader.IconHelper("LayerLocalAdd", 16);
            btnAddChild.Name = "btnAddChild";
            btnAddChild.Text = "Add Local Child Layer";
            btnAddChild.Click += btnAddChild_Click;

            btnAddGlobalChild = new ButtonItem();
            btnAddGlobalChild.Image = RibbonXMLReader.IconHelper("LayerGlobalAdd", 16);
            btnAddGlobalChild.Name = "btnAddGlobalChild";
            btnAddGlobalChild.Text = "Add Global Child Layer";
            btnAddGlobalChild.Click += btnAddGlobalChild_Click;

            mDelete = new ButtonItem();
            mDelete.CommandParameter = "";
            mDelete.Image = RibbonXMLReader.IconHelper("DeleteProduct", 16);
            mDelete.Name = "mDelete";
            mDelete.Text = "Remove";
            mDelete.Tooltip = "Delete layer its children and entities";
            mDelete.Click += mDelete_Click;

            btnSelectLayer = new ButtonItem();
            btnSelectLayer.CommandParameter = "";
            btnSelectLayer.Image = RibbonXMLReader.IconHelper("Find", 16);
            btnSelectLayer.Name = "mSelect";
            btnSelectLayer.Text = "Select Layer Entities";
            btnSelectLayer.Tooltip = "Select all entities on layer";
            btnSelectLayer.Click += BtnSelectLayer_Click;

            btnToGlobal = new ButtonItem();
            btnToGlobal.Image = RibbonXMLReader.IconHelper("LayerGlobal", 16);
            btnToGlobal.Name = "btnToGlobal";
            btnToGlobal.Text = "Convert To Global";
            btnToGlobal.Tooltip = "Converts layer to global and adds or pairs layers on other designs";
            btnToGlobal.Click += btnToGlobal_Click;

            btnToLocal = new ButtonItem();
            btnToLocal.Image = RibbonXMLReader.IconHelper("LayerLocal", 16);
            btnToLocal.Name = "btnToLocal";
            btnToLocal.Text = "Convert To Local";
            btnToLocal.Tooltip = "Converts layer to local and removes link to layers on other designs";
            btnToLocal.Click += btnToLocal_Click;

            sepLayer = new Separator();
            sepLayer.SeparatorOrientation = eDesignMarkerOrientation.Vertical;

            btnByLayers = new ButtonItem("btnByLayers");
            btnByLayers.Size = new System.Drawing.Size(214, 30);
            btnByLayers.Text = "By Layers";
            btnByLayers.Image = RibbonXMLReader.IconHelper("Layers", 16);
            btnByLayers.Click += BtnByLayers_Click;

            btnShowLayer = new ButtonItem("btnShowLayer");
            btnShowLayer.Size = new System.Drawing.Size(214, 30);
            btnShowLayer.Text = "Show Layer";
            btnShowLayer.Image = RibbonXMLReader.IconHelper("LayerEdit", 16);
            btnShowLayer.Click += BtnShowLayer_Click;

            btnLockLayer = new ButtonItem("btnLockLayer");
            btnLockLayer.Size = new System.Drawing.Size(214, 30);
            btnLockLayer.Text = "Lock Layer";
            btnLockLayer.Image = RibbonXMLReader.IconHelper("LayerLock", 16);
            btnLockLayer.Click += BtnLockLayer_Click;

            btnHideLayer = new ButtonItem("btnHideLayer");
            btnHideLayer.Size = new System.Drawing.Size(214, 30);
            btnHideLayer.Text = "Hide Layer";
            btnHideLayer.Image = RibbonXMLReader.IconHelper("LayerHidden", 16);
            btnHideLayer.Click += BtnHideLayer_Click;

            contextMenuLayers = new ButtonItem("contextMenuLayers");
            this.contextMenuLayers.AutoExpandOnClick = true;

            this.contextMenuLayers.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                btnByLayers,
                btnShowLayer,
                btnLockLayer,
                btnHideLayer,
                sepLayer,
                this.btnAddChild,
                this.btnAddGlobalChild,
                btnShowCounts,
                btnSelectLayer,
                this.mRename,
                this.mDelete,
                btnToGlobal,
                btnToLocal
            });

            this.contextMenuBarLayers = new DevComponents.DotNetBar.ContextMenuBar();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBarLayers)).BeginInit();
            // contextMenuBarLayers
            this.contextMenuBarLayers.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contextMenuBarLayers.IsMaximized = false;
            this.contextMenuBarLayers.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.contextMenuLayers});
            this.contextMenuBarLayers.Location = new System.Drawing.Point(4, 604);
            this.contextMenuBarLayers.Margin = new System.Windows.Forms.Padding(4);
            this.contextMenuBarLayers.Name = "contextMenuBarLayers";
            this.contextMenuBarLayers.Size = new System.Drawing.Size(441, 28);
            this.contextMenuBarLayers.Stretch = true;
            this.contextMenuBarLayers.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.contextMenuBarLayers.TabStop = false;
            this.Controls.Add(this.contextMenuBarLayers);
        }

        #endregion

        #region Handlers - View/Designer

        /// <summary>
        /// Sets which entries are visible for the right-clicked layer, then pops the menu up at the
        /// click point converted to screen coordinates; a null layer or a layer whose mode is
        /// locked by its parent shows nothing.
        /// </summary>
        private void ShowLayersContextMenu(Layer layer, System.Drawing.Point location)
        {
            if (layer != null)
            {
                if (layer.ParentModeLock)
                {
                    return;
                }

                // System layers hide every structural entry and keep only the mode buttons and
                // Select Layer; a local layer (GlobalID below 0) also cannot get a global child.
                btnShowCounts.Visible = !layer.IsSystemLayer;

                mRename.Visible = !layer.IsSystemLayer;
                btnAddChild.Visible = !layer.IsSystemLayer;
                btnAddGlobalChild.Visible = !layer.IsSystemLayer && !(layer.GlobalID < 0);
                mDelete.Visible = !layer.IsSystemLayer;
                sepLayer.Visible = !layer.IsSystemLayer;

                // Convert To Local and Convert To Global are exclusive: a non-system layer with
                // GlobalID 0 or more shows only Convert To Local, a negative one only Convert To
                // Global.
                if (!layer.IsSystemLayer)
                {
                    btnToLocal.Visible = layer.GlobalID >= 0;
                    btnToGlobal.Visible = !btnToLocal.Visible;
                }
                else
                {
                    btnToLocal.Visible = false;
                    btnToGlobal.Visible = false;
                }

                // Only BtnSelectLayer_Click reads these tags; the mode buttons go through
                // LayerStateBtnHelper, which acts on the selected nodes.
                btnByLayers.Tag = layer.ID;
                btnShowLayer.Tag = layer.ID;
                btnLockLayer.Tag = layer.ID;
                btnHideLayer.Tag = layer.ID;
                btnSelectLayer.Tag = layer.ID;

                // The entry for the layer's current mode is hidden. Example: a Hidden leaf layer
                // shows Show Layer and Lock Layer, no Hide Layer, and no Select Layer.
                btnByLayers.Visible = !(layer.Mode == Layer.Modes.ByLayer);
                btnShowLayer.Visible = !(layer.Mode == Layer.Modes.Editable);
                btnLockLayer.Visible = !(layer.Mode == Layer.Modes.Locked);
                btnHideLayer.Visible = !(layer.Mode == Layer.Modes.Hidden);

                btnSelectLayer.Visible = false;
                if (layer.Mode == Layer.Modes.Editable || layer.Mode == Layer.Modes.ByLayer)
                {
                    btnSelectLayer.Visible = true;
                }

                // Overrides the value set above, so By Layers shows exactly when the layer has
                // children, whatever its mode.
                btnByLayers.Visible = layer.HasChildren;

                contextMenuLayers.Popup(advTree1.PointToScreen(location));
            }         
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Switches the panel and the view manager to another layer manager, then rebuilds so the
        /// rows come from it.
        /// </summary>
        public override void UpdateLayers(IXRARIX.BaseDesigner.EntityManager.LayerManager layerMgr)
        {
            layerManager = layerMgr;
            //update views
            viewManager.OverrideLayerMgr(layerMgr);

            InitializeLayers();
        }

        /// <summary>
        /// A null argument changes nothing. Otherwise the layer manager is taken from the view
        /// manager's designer, so the panel and the view manager use the same layers before the
        /// rebuild.
        /// </summary>
        public override void UpdateViews(IXRARIX.BaseDesigner.ViewModifier.ViewManager views)
        {
            if (views != null)
            {
                viewManager = views;
                layerManager = views.Designer.EntManager.Layers;

                viewManager.OverrideLayerMgr(views.Designer.EntManager.Layers);

                InitializeLayers();
            }
        }

        /// <summary>
        /// Rebuilds only after a ViewManager has been supplied, since every builder reads
        /// viewManager.
        /// </summary>
        public override void UpdatePanel()
        {
            if (viewManager != null)
            {
                InitializeLayers();
            }
        }

        /// <summary>
        /// Updates the "ShowLabels" check cell under the room and SOO headers in place, without a
        /// rebuild. Both show the active designer's RoomLabels.ShowRoomNames; a missing designer,
        /// entity manager or label set leaves the cells as they are.
        /// </summary>
        public void UpdateRoomLabelsButton()
        {
            if (viewManager != null &&
                Project.Project.Instance.ActiveDesigner != null &&
                Project.Project.Instance.ActiveDesigner.EntManager != null &&
                Project.Project.Instance.ActiveDesigner.EntManager.RoomLabels != null)
            {
                List<BaseViewModifier> modifiers = new List<BaseViewModifier>();
                BaseViewModifier roommod = viewManager.GetModifier<RoomModifier>();
                BaseViewModifier soomod = viewManager.GetModifier<SOOModifier>();
                if (roommod != null)
                {
                    modifiers.Add(roommod);
                }
                if (soomod != null)
                {
                    modifiers.Add(soomod);
                }

                foreach (BaseViewModifier mod in modifiers)
                {
                    DevComponents.AdvTree.Node modNode = GetRoomLabelsCell(mod);
                    if (modNode != null && modNode.Cells != null)
                    {
                        foreach (Cell cell in modNode.Cells)
                        {
                            // Only the check cell passes: BoolCell gives it a bool tag and an
                            // image, while the row's text and spacer cells lack one or the other.
                            if (cell != null && cell.Images != null && cell.Images.Image != null && cell.Tag is bool)
                            {
                                cell.Tag = Project.Project.Instance.ActiveDesigner.EntManager.RoomLabels.ShowRoomNames;
                                cell.Images.ResetImage();
                                cell.Images.Image = Project.Project.Instance.ActiveDesigner.EntManager.RoomLabels.ShowRoomNames ? chkOn : chkOff;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Refresh Methods
        /// <summary>
        /// Walks the given nodes recursively, or the whole tree when null, and redraws the mode,
        /// colour and local cells of each node whose tag parses as a layer ID. Header and legend
        /// nodes fail the parse and are only descended into.
        /// </summary>
        private void refreshLayerIcons(DevComponents.AdvTree.NodeCollection nc)
        {
            if (nc == null)
            {
                nc = advTree1.Nodes;
            }

            foreach (DevComponents.AdvTree.Node layerNode in nc)
            {
                int tagInt = -1;
                if (layerNode.Tag != null && Int32.TryParse(layerNode.Tag.ToString(), out tagInt))
                {
                    Layer currentLayer = layerManager.GetLayer(tagInt);
                    if (currentLayer != null)
                    {
                        // Cell indices follow CreateLayerNode: 0 is the name, 1 mode, 2 colour, 3
                        // local marker.
                        layerNode.Cells[1].Images.ResetImage();
                        layerNode.Cells[1].Images.Image = GetLayerModeImage(currentLayer.Mode, currentLayer.HasChildren, currentLayer.ParentModeLock);
                        layerNode.Cells[2].Images.Image = GetColorModeImage(currentLayer.ColorMode, currentLayer.Color, currentLayer.HasChildren, currentLayer.ParentColorLock);
                        layerNode.Cells[2].Tooltip = GetColorModeToolTip(currentLayer.ColorMode, currentLayer.ParentColorLock);
                        layerNode.Cells[3].Images.Image = GetIsLocalImage(currentLayer.GlobalID);
                    }
                }

                if (layerNode.Nodes.Count > 0)
                {
                    refreshLayerIcons(layerNode.Nodes);
                }
            }
        }

        /// <summary>
        /// Runs only when the designer is an OpenGLDesigner. Each layer ID waiting in
        /// LayerIDsUpdated is widened with all of its descendants, and the entities on Hidden
        /// layers are switched off while the entities on all other layers are redrawn. The list is
        /// then cleared and the project marked dirty.
        /// </summary>
        private void RefreshSpecificLayers()
        {
            if (designer is IXRARIX.OpenGLDesigner.OpenGLDesigner)
            {
                List<Entity> turnOn = new List<Entity>();
                List<Entity> turnOff = new List<Entity>();

                //add children layers to list
                List<int> childIDs = new List<int>();
                foreach (var layerID in LayerIDsUpdated)
                {
                    //add child layers
                    Layer currentParent = layerManager.GetLayer(layerID);
                    if (currentParent != null)
                    {
                        AddChildLayerIDs(currentParent, ref childIDs);
                    }
                }
                // Example: LayerIDsUpdated [3] where layer 3 has child 7 and grandchild 9 becomes
                // [3, 7, 9]; Distinct below also drops IDs that were queued twice, such as a
                // parent added by several child edits.
                LayerIDsUpdated.AddRange(childIDs);

                //get entities
                foreach (int layerID in LayerIDsUpdated.Distinct())
                {
                    Layer l = layerManager.GetLayer(layerID);
                    Entity[] entities = designer.EntManager.GetEntitiesByLayer(layerID, false);

                    if (entities != null && entities.Count() > 0)
                    {
                        if (l.Mode == Layer.Modes.Hidden)
                        {
                            turnOff.AddRange(entities);
                        }
                        else
                        {
                            // An insert is redrawn with its block and every other insert of that
                            // block, since changing how one is shown can affect the others.
                            List<Entity> newoff = new List<Entity>();

                            //if there are inserts in the list add their blocks and all inserts that reference them to be redrawn
                            foreach (var d in entities)
                            {
                                if (d is BlockInsert i && i.BlockReference != null)
                                {
                                    newoff.Add(i.BlockReference);
                                    newoff.AddRange(designer.EntManager.GetAllInsertsThatReferenceBlock(i.BlockReference));
                                }
                            }
                            newoff.AddRange(entities);

                            //add each entity only once
                            turnOn.AddRange(
                                newoff.GroupBy(x => x.ID).Select(x => x.First())
                                );
                        }
                    }
                }

                // The null first argument and the two arrays are passed as they stand; the
                // designer applies the on and off lists.
                designer.LayerStateChanged(null, turnOn.ToArray(), turnOff.ToArray());
                LayerIDsUpdated.Clear();
                designer.UI.SetIsDirtyTrue();
            }
        }

        /// <summary>
        /// Debounces refreshes after mode clicks with a Windows Forms timer that ticks on the UI
        /// thread. The first call creates and starts a 1000 ms timer; a call while it runs restarts
        /// it. Clicks less than a second apart therefore give one RefreshSpecificLayers call, one
        /// second after the last.
        /// </summary>
        private void Timer()
        {
            if (delay == null)
            {
                delay = new Timer();
                delay.Interval = 1000;
                delay.Tick += DoRefresh;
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
        /// Enables or disables every ButtonItem on the side toolbar; other item types are left
        /// alone.
        /// </summary>
        private void ToolBarEnabled(bool enabled)
        {
            foreach (var tool in sideToolBar.Items)
            {
                var b = tool as ButtonItem;
                if (b != null)
                {
                    b.Enabled = enabled;
                }
            }
        }
        #endregion

        #region Visibility
        /// <summary>
        /// Despite the name, the argument is the toolbar's new visibility: false hides it and docks
        /// the tree to fill the panel, true shows it and places the undocked tree 37 pixels down.
        /// </summary>
        public override void HideToolbar(bool visible)
        {
            sideToolBar.Visible = visible;
            if (!visible)
            {
                advTree1.Location = new System.Drawing.Point(1, 1);
                advTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            }
            else
            {
                advTree1.Location = new System.Drawing.Point(1, 37);
                advTree1.Dock = System.Windows.Forms.DockStyle.None;
            }
        }
        #endregion

        #region Header Node Creation

        /// <summary>
        /// Always adds the layer header, with no Useful() check, and records it in layerNode for
        /// the next rebuild. Top-level layers come from GetLayers; CreateLayerNode adds their
        /// descendants. The toolbar is enabled only while the active view is the layer view.
        /// </summary>
        private void AddLayerNodes()
        {
            var layerView = viewManager.GetModifier<LayerModifier>();
            if (viewManager.ActiveView != layerView.View)
            {
                ToolBarEnabled(false);
            }
            else
            {
                ToolBarEnabled(true);
            }

            DevComponents.AdvTree.Node modifier = DisplayHeaderNode(layerView);
            modifier.NodeClick += ExpandableNode_Click;

            advTree1.Nodes.Add(modifier);
            layerNode = modifier;

            // Counts are made only the first time they are needed; afterwards the stored map is
            // reused until BtnShowCounts_CheckedChanged recounts.
            if (showEntityCount && entCounts == null)
            {
                //create the count for counting items
                entCounts = ByLayerEntityCount();
            }

            foreach (Layer layer in layerManager.GetLayers)
            {
                DevComponents.AdvTree.Node child = CreateLayerNode(layer);
                modifier.Nodes.Add(child);
            }

            //show local layer column if any layer is local
            advTree1.Columns[3].Visible = layerManager.GetAllLayers().Exists(x => x.GlobalID == -1);

            //if no layer has been activated, set first one active
            if (modifier.Nodes.Count > 0 && layerManager.ActiveLayer == null)
            {
                SetActiveLayerStyle(modifier.Nodes[0]);
                modifier.Nodes[0].Tooltip = "Entities are added to system layers";
            }

            if (layerView != null && viewManager.ActiveView == layerView.View)
            {
                advTree1.SelectedNode = modifier;
            }
        }

        /// <summary>
        /// Builds the room view header, the pattern shared by the other optional builders: it is
        /// added only when the modifier exists and is Useful() or showAllViews is set, it is
        /// skipped by onlyShowActiveView unless its view is active, and it becomes the selected
        /// node when its view is the active view.
        /// </summary>
        private void AddRoomViewNodes()
        {
            var roomView = viewManager.GetModifier<RoomModifier>();

            if (roomView != null)
            {
                if (showAllViews || roomView.Useful())
                {
                    if (onlyShowActiveView)
                    {
                        if (viewManager.ActiveView != roomView.View)
                        {
                            return;
                        }
                    }

                    DevComponents.AdvTree.Node modifier = DisplayHeaderNode(roomView);
                    modifier.NodeClick += ExpandableNode_Click;

                    // The row's tag "ShowLabels" is the modifier property that advTree1_MouseClick
                    // flips by reflection when the check cell is clicked.
                    modifier.Nodes.Add(
                        CreateBoolNode(
                            "ShowLabels",
                            "Room Names",
                            roomView.ShowLabels
                            )
                        );

                    advTree1.Nodes.Add(modifier);

                    if (viewManager.ActiveView == roomView.View)
                    {
                        advTree1.SelectedNode = modifier;
                    }

                }
            }
        }

        /// <summary>
        /// Same header pattern as the room view, with a "ShowLabels" check row followed by one
        /// swatch row per legend entry.
        /// </summary>
        private void AddSOOViewNodes()
        {
            var sooView = viewManager.GetModifier<SOOModifier>();

            if (sooView != null)
            {
                if (showAllViews || sooView.Useful())
                {
                    if (onlyShowActiveView)
                    {
                        if (viewManager.ActiveView != sooView.View)
                        {
                            return;
                        }
                    }

                    DevComponents.AdvTree.Node modifier = DisplayHeaderNode(sooView);
                    modifier.NodeClick += ExpandableNode_Click;

                    modifier.Nodes.Add(
                        CreateBoolNode(
                            "ShowLabels",
                            "SOO Names",
                            sooView.ShowLabels
                            )
                        );

                    foreach (KeyValuePair<string, Color> colorItem in sooView.GetLegend())
                    {
                        // These swatches are tagged "Labels", which advTree1_MouseClick does not
                        // treat as an editable colour, so clicking them opens no picker.
                        modifier.Nodes.Add(
                            CreateColorNode("Labels", colorItem.Key, colorItem.Value)
                            );
                    }

                    advTree1.Nodes.Add(modifier);

                    if (viewManager.ActiveView == sooView.View)
                    {
                        advTree1.SelectedNode = modifier;
                    }

                }
            }
        }

        /// <summary>
        /// Plug load header with no legend rows.
        /// </summary>
        private void AddPlugloadNodes()
        {
            var view = viewManager.GetModifier<PlugLoad>();

            if (view != null)
            {
                if (showAllViews || view.Useful())
                {
                    if (onlyShowActiveView)
                    {
                        if (viewManager.ActiveView != view.View)
                        {
                            return;
                        }
                    }

                    DevComponents.AdvTree.Node modifier = DisplayHeaderNode(view);
                    modifier.NodeClick += ExpandableNode_Click;

                    advTree1.Nodes.Add(modifier);

                    if (viewManager.ActiveView == view.View)
                    {
                        advTree1.SelectedNode = modifier;
                    }
                    else
                    {
                        // When this view is not active, a blank child is added so the header has
                        // something to expand; expanding a header is handled by
                        // advTree1_BeforeExpand, which switches to its view.
                        modifier.Nodes.Add(new DevComponents.AdvTree.Node(string.Empty));
                    }
                }
            }
        }

        /// <summary>
        /// Zones-by-panel header: one colour row per panel, with the unassigned entry first and the
        /// others sorted by CompoundStringCompare. Rows that map to a panel carry its tag and a
        /// click handler that selects and zooms to that panel.
        /// </summary>
        private void AddZonesByPanelNodes()
        {
            var zView = viewManager.GetModifier<ZonesByPanelModifier>();

            if (zView != null)
            {
                if (showAllViews || zView.Useful())
                {
                    if (onlyShowActiveView)
                    {
                        if (viewManager.ActiveView != zView.View)
                        {
                            return;
                        }
                    }

                    DevComponents.AdvTree.Node modifier = DisplayHeaderNode(zView);
                    modifier.NodeClick += ExpandableNode_Click;

                    var colors = zView.GetLegend();

                    // The unassigned entry gets the tag DrawingEntity(-1, -1) and no click
                    // handler, and is removed from the legend dictionary so the sorted loop does
                    // not add it again.
                    if (colors.ContainsKey("No Assigned Panel"))
                    {
                        var node = CreateColorNode("ColorMode", "No Assigned Panel", colors["No Assigned Panel"]);
                        node.Tag = new DrawingEntity(-1, -1);
                        modifier.Nodes.Add(node);

                        colors.Remove("No Assigned Panel");
                    }

                    //sort by text
                    foreach (string key in colors.Keys.OrderBy(x => x, new IXRARIX.Common.CompoundStringCompare()))
                    {
                        var node = CreateColorNode("ColorMode", key, colors[key]);
                       // Keys missing from panelsByLegendName become plain swatch rows with no tag
                       // and no click action.
                       if (zView.panelsByLegendName.ContainsKey(key))
                        {
                            var id = zView.panelsByLegendName[key];
                            node.Tag = id;
                            node.NodeClick += ZonesByPanelNode_NodeClick;
                        }
                        modifier.Nodes.Add(node);
                    }

                    advTree1.Nodes.Add(modifier);

                    if (viewManager.ActiveView == zView.View)
                    {
                        advTree1.SelectedNode = modifier;
                    }
                }
            } 
        }

        /// <summary>
        /// Selecting a zones-by-panel row selects and zooms to its panel, switching designers first
        /// when the panel is in another drawing. The panel is found through the DrawingEntity tag's
        /// drawing and entity IDs; a missing drawing, entity manager or entity does nothing.
        /// </summary>
        private void ZonesByPanelNode_NodeClick(object sender, EventArgs e)
        {
            if (ignoreZoneNodeClick)
            {
                ignoreZoneNodeClick = false;
                return;
            }

            var n = sender as DevComponents.AdvTree.Node;

            if (n != null)
            {
                DrawingEntity d;

                var t = n.Tag;
                if (t is DrawingEntity)
                {
                    d = (DrawingEntity)t;

                    var dd = Project.Project.Instance.GetDrawingData(d.DrawingID);
                    if (dd != null && dd.EntMgr != null)
                    {
                        var ent = dd.EntMgr.GetEntity(d.EntityID);
                        if (ent != null)
                        {
                            // The Select command below runs on Project.Instance.ActiveDesigner, so
                            // the panel's drawing has to be activated first.
                            if (dd.ID != designer.DesignerID)
                            {
                                //select proper designer
                                Project.Project.Instance.UI.RaiseActivateDesignerFromData(dd);
                            }

                            var curDesigner = Project.Project.Instance.ActiveDesigner as OpenGLDesigner.OpenGLDesigner;
                            if (curDesigner != null)
                            {
                                //select the panel entity
                                OpenGLDesigner.Commands.Select cmd = new OpenGLDesigner.Commands.Select(curDesigner);

                                // QuickSelectZoom is called after StartCommand has begun the
                                // Select command.
                                curDesigner.StartCommand(cmd);

                                var s = new List<Entity> { ent };

                                cmd.QuickSelectZoom(s);

                                //select proper sidepanel
                                Project.Project.Instance.UI.RaiseUISelectSidePanel(IXRARIX.BaseDesigner.AppUIController.SidePanelTypes.ViewManager);

                                //find node and select it
                                foreach (var o in advTree1.Nodes)
                                {
                                    var node = o as DevComponents.AdvTree.Node;
                                    if (node != null && node.Tag is ZonesByPanelModifier)
                                    {
                                        node.ExpandAll();

                                        //select proper child node
                                        foreach (var oo in node.Nodes)
                                        {
                                            var childNode = oo as DevComponents.AdvTree.Node;
                                            if (childNode != null)
                                            {
                                                t = childNode.Tag;
                                                if (t is DrawingEntity)
                                                {
                                                    var dd2 = (DrawingEntity)t;

                                                    if (dd2.DrawingID == d.DrawingID
                                                        && dd2.EntityID == d.EntityID)
                                                    {
                                                        advTree1.SelectedNode = childNode;
                                                        return;
                                                    }
                                                }
                                            }
                                        }

                                        // Stops after the first zones-by-panel header whether or
                                        // not a matching row was found.
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }   
        }

        /// <summary>
        /// Wiring header with one swatch row per legend entry; row text is what
        /// WiringModifier.GetSelectedNode matches when a row is clicked or recoloured, and the
        /// "ColorMode" tag makes the swatch open the picker.
        /// </summary>
        private void AddWiringViewNodes()
        {
            var wiring = viewManager.GetModifier<WiringModifier>();

            if (wiring != null)
            {
                if (showAllViews || wiring.Useful())
                {
                    if (onlyShowActiveView)
                    {
                        if (viewManager.ActiveView != wiring.View)
                        {
                            return;
                        }
                    }

                    DevComponents.AdvTree.Node modifier = DisplayHeaderNode(wiring);
                    modifier.NodeClick += ExpandableNode_Click;

                    foreach (KeyValuePair<string, Color> colorItem in wiring.GetLegend())
                    {
                        modifier.Nodes.Add(
                            CreateColorNode("ColorMode", colorItem.Key, colorItem.Value)
                            );
                    }

                    advTree1.Nodes.Add(modifier);

                    // While a wiring node is highlighted (InHighlightMode), the header is not made
                    // the selected node.
                    if (viewManager.ActiveView == wiring.View && !wiring.InHighlightMode)
                    {
                        advTree1.SelectedNode = modifier;
                    }
                }
            }
        }

        /// <summary>
        /// Product header with one swatch row per category, sorted with the default string
        /// comparer. Row text must equal a productCategoryColors Category for the picker to open on
        /// that row; a null legend gives a header with no rows.
        /// </summary>
        private void AddProductViewNodes()
        {
            var layerView = viewManager.GetModifier<ProductModifier>();

            if (layerView != null)
            {
                if (showAllViews || layerView.Useful())
                {
                    if (onlyShowActiveView)
                    {
                        if (viewManager.ActiveView != layerView.View)
                        {
                            return;
                        }
                    }

                    DevComponents.AdvTree.Node modifier = DisplayHeaderNode(layerView);
                    modifier.NodeClick += ExpandableNode_Click;

                    Dictionary<string, Color> colorDictionary = layerView.GetLegend();
                    if (colorDictionary != null)
                    {
                        List<string> keys = new List<string>();
                        keys.AddRange(colorDictionary.Keys);
                        keys.Sort();
                        foreach (string key in keys)
                        {
                            modifier.Nodes.Add(
                                CreateColorNode("ColorMode", key, colorDictionary[key])
                                );
                        }
                    }

                    advTree1.Nodes.Add(modifier);

                    if (viewManager.ActiveView == layerView.View)
                    {
                        advTree1.SelectedNode = modifier;
                    }
                }
            }
        }

        /// <summary>
        /// Wireless header with a first row for the AirProducts colour and, only while this
        /// modifier is active, one row per radio legend entry.
        /// </summary>
        private void AddnLightAirNodes()
        {
            var view = viewManager.GetModifier<WirelessModifier>();

            if (view != null)
            {
                if (showAllViews || view.Useful())
                {
                    if (onlyShowActiveView)
                    {
                        if (viewManager.ActiveView != view.View)
                        {
                            return;
                        }
                    }

                    DevComponents.AdvTree.Node modifier = DisplayHeaderNode(view);
                    modifier.NodeClick += ExpandableNode_Click;

                    // The "AirProducts" cell tag is not "ColorMode", so advTree1_MouseClick opens
                    // no picker for this row; the legend rows below are tagged "ColorMode" and map
                    // to radios through GetSelectedRadio on their text.
                    modifier.Nodes.Add(
                        CreateColorNode("AirProducts", "Air Compatible", view.AirProducts)
                        );

                    if (viewManager.ActiveModifiers.Contains(view))
                    {
                        var legend = view.GetLegend();
                        if (legend != null)
                        {
                            foreach (var section in legend)
                            {
                                modifier.Nodes.Add(
                                    CreateColorNode("ColorMode", section.Key, section.Value)
                                    );
                            }
                        }
                    }

                    advTree1.Nodes.Add(modifier);

                    if (viewManager.ActiveView == view.View)
                    {
                        advTree1.SelectedNode = modifier;
                    }
                }
            }
        }

        /// <summary>
        /// DC header built like the wiring header; DCModifier.GetSelectedNode turns a row's text
        /// into a hub number, with -1 meaning no hub matched.
        /// </summary>
        private void AddDCViewNodes()
        {
            var wiring = viewManager.GetModifier<DCModifier>();

            if (wiring != null)
            {
                if (showAllViews || wiring.Useful())
                {
                    if (onlyShowActiveView)
                    {
                        if (viewManager.ActiveView != wiring.View)
                        {
                            return;
                        }
                    }

                    DevComponents.AdvTree.Node modifier = DisplayHeaderNode(wiring);
                    modifier.NodeClick += ExpandableNode_Click;

                    foreach (KeyValuePair<string, Color> colorItem in wiring.GetLegend())
                    {
                        modifier.Nodes.Add(
                            CreateColorNode("ColorMode", colorItem.Key, colorItem.Value)
                            );
                    }

                    advTree1.Nodes.Add(modifier);

                    if (viewManager.ActiveView == wiring.View && !wiring.InHighlightMode)
                    {
                        advTree1.SelectedNode = modifier;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false, and switches to Scenes.Default, when no active modifier is Useful. A
        /// non-None scene with an empty ActiveModifiers list is also reverted, because viewIsGood
        /// stays false.
        /// </summary>
        private bool RevertViewIfActiveUseless()
        {
            bool viewIsGood = false;

            //if active veiw is no longer useful, revert back to base view
            if (viewManager.ActiveView != Scenes.Default)
            {
                foreach (BaseViewModifier mod in viewManager.ActiveModifiers)
                {
                    if (mod.Useful())
                    {
                        viewIsGood = true;
                    }
                }

                if (!viewIsGood)
                {
                    // Runs while InitializeLayers has initializing set, so any rebuild this scene
                    // change asks for returns at the guard.
                    designer.ChangeScene(Scenes.Default);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// RF material header, built only when the user setting EnableRFFeatures is on. Wall, room
        /// loss and zone loss legends each get a group header only when they have entries; their
        /// rows have null cell tags, so clicking them only closes the picker.
        /// </summary>
        private void AddMaterialNodes()
        {
            if (Project.Project.Instance.settings.User.EnableRFFeatures)
            {
                var view = viewManager.GetModifier<RFMaterialModifier>();

                if (view != null)
                {
                    if (showAllViews || view.Useful())
                    {
                        if (onlyShowActiveView)
                        {
                            if (viewManager.ActiveView != view.View)
                            {
                                return;
                            }
                        }

                        DevComponents.AdvTree.Node modifier = DisplayHeaderNode(view);
                        modifier.NodeClick += ExpandableNode_Click;

                        var legendDictionary = view.GetWallColorLegend();

                        if (legendDictionary != null && legendDictionary.Count > 0)
                        {
                            var b = CreateHeaderNode("Wall Materials");
                            modifier.Nodes.Add(b);

                            foreach (KeyValuePair<string, Color> colorItem in legendDictionary)
                            {
                                b.Nodes.Add(
                                    CreateColorNode(null, colorItem.Key, colorItem.Value)
                                    );
                            }
                        }

                        legendDictionary = view.GetRoomLossColorLegend();
                        if (legendDictionary != null && legendDictionary.Count > 0)
                        {
                            var b = CreateHeaderNode("Room Losses");
                            modifier.Nodes.Add(b);

                            foreach (KeyValuePair<string, Color> colorItem in legendDictionary)
                            {
                                b.Nodes.Add(
                                    CreateColorNode(null, colorItem.Key, colorItem.Value)
                                    );
                            }
                        }

                        legendDictionary = view.GetZoneLossColorLegend();
                        if (legendDictionary != null && legendDictionary.Count > 0)
                        {
                            var b = CreateHeaderNode("Zone Losses");
                            modifier.Nodes.Add(b);

                            foreach (KeyValuePair<string, Color> colorItem in legendDictionary)
                            {
                                b.Nodes.Add(
                                    CreateColorNode(null, colorItem.Key, colorItem.Value)
                                    );
                            }
                        }


                        advTree1.Nodes.Add(modifier);

                        if (viewManager.ActiveView == view.View)
                        {
                            advTree1.SelectedNode = modifier;
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// RF signal header, built only with EnableRFFeatures on. Clicking the header both expands
        /// it and runs btnCalculateRF_Click. It holds a recalculate row, a review row, then one
        /// display-only swatch row per legend entry.
        /// </summary>
        private void AddnLightSignalNodes()
        {
            if (Project.Project.Instance.settings.User.EnableRFFeatures)
            {
                var view = viewManager.GetModifier<RFSignalModifier>();

                if (view != null)
                {
                    if (showAllViews || view.Useful())
                    {
                        if (onlyShowActiveView)
                        {
                            if (viewManager.ActiveView != view.View)
                            {
                                return;
                            }
                        }

                        DevComponents.AdvTree.Node modifier = DisplayHeaderNode(view);
                        modifier.NodeClick += ExpandableNode_Click;

                        modifier.NodeClick += btnCalculateRF_Click;
                        modifier.Nodes.Add(CreateCalculateRFNode());

                        modifier.Nodes.Add(CreateReviewRFAssignmentsNode());


                        var legend = view.GetLegend();
                        if (legend != null)
                        {
                            foreach (var section in legend)
                            {
                                modifier.Nodes.Add(
                                    CreateColorNode(null, section.Key, section.Value)
                                    );
                            }
                        }


                        advTree1.Nodes.Add(modifier);

                        if (viewManager.ActiveView == view.View)
                        {
                            advTree1.SelectedNode = modifier;
                        }
                    }
                }
            }
        }
        #endregion

        #region Node Support
        /// <summary>
        /// Appends the IDs of all descendants of the layer depth first, skipping null children.
        /// Example: 3 with children 7 and 8, where 7 has child 9, adds 7, 9, 8.
        /// </summary>
        private void AddChildLayerIDs(Layer layer, ref List<int> childIDs)
        {
            foreach (var d in layer.GetChildren)
            {
                if (d != null)
                {
                    childIDs.Add(d.ID);

                    if (d.HasChildren)
                    {
                        AddChildLayerIDs(d, ref childIDs);
                    }
                }
            }
        }
        /// <summary>
        /// Header node whose Tag is the modifier itself; InitializeLayers, GetRoomLabelsCell,
        /// advTree1_BeforeExpand and advTree1_MouseClick all find a header or a row's header
        /// through this tag. The bold font is made from the tree font at the same size.
        /// </summary>
        private DevComponents.AdvTree.Node DisplayHeaderNode(BaseViewModifier modifier)
        {
            DevComponents.AdvTree.Node header = new DevComponents.AdvTree.Node();
            header.Text = modifier.Name;
            header.Tag = modifier;
            header.DragDropEnabled = false;
            header.Editable = false;
            header.Style = new ElementStyle();
            header.Style.Font = new System.Drawing.Font(advTree1.Font.FontFamily, (float)this.advTree1.Font.Size, System.Drawing.FontStyle.Bold);

            return header;
        }

        /// <summary>
        /// Depth-first search for the first node whose tag is a boxed Int32 equal to the ID; only
        /// layer nodes carry Int32 tags, so this finds a layer row or returns null.
        /// </summary>
        private DevComponents.AdvTree.Node FindNodeByTag(int tag, DevComponents.AdvTree.NodeCollection nodes)
        {
            foreach (DevComponents.AdvTree.Node subnode in nodes)
            {
                if (subnode.Tag != null && subnode.Tag is Int32 && (Int32)subnode.Tag == tag)
                {
                    return subnode;
                }

                if (subnode.HasChildNodes)
                {
                    var n = FindNodeByTag(tag, subnode.Nodes);
                    if (n != null)
                    {
                        return n;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Applies one mode change and updates the visible mode icons. Each layer it changes is
        /// queued in LayerIDsUpdated for RefreshSpecificLayers; an unknown ID does nothing.
        /// </summary>
        private void ChangeLayerStateWorker(int layerID, Layer.Modes state)
        {
            Layer layer = layerManager.GetLayer(layerID);
            if (layer != null)
            {
                LayerIDsUpdated.Add(layer.ID);
                //modify the status
                if (layerManager.ActiveLayer == layer)
                {
                    //active layer can only be on
                    layer.Mode = Layer.Modes.Editable;
                }
                else
                {
                    layer.Mode = state;
                }

                //set parent layers to by layer
                if (layer.Parent != null && layer.Parent.Mode != Layer.Modes.ByLayer)
                {
                    var parent = layer.Parent;
                    while (parent != null)
                    {
                        LayerIDsUpdated.Add(parent.ID);

                        parent.Mode = Layer.Modes.ByLayer;
                        parent = parent.Parent;
                    }
                }

                //modify the cells
                DevComponents.AdvTree.Node found = FindNodeByTag(layerID, advTree1.Nodes);
                if (found != null)
                {
                    found.Cells[1].Images.ResetImage();
                    found.Cells[1].Images.Image = GetLayerModeImage(layer.Mode, layer.HasChildren, layer.ParentModeLock);
                    found.Cells[1].Tooltip = SetModeTooltip(layer.Mode, layer.ParentModeLock);

                    // Redraws the mode cells of direct child rows only and queues those children;
                    // deeper descendants are added later by RefreshSpecificLayers.
                    if (found.HasChildNodes && layer.HasChildren)
                    {
                        foreach (DevComponents.AdvTree.Node child in found.Nodes)
                        {
                            var sublayer = layer.GetChildren.Where(x => x.ID == (Int32)child.Tag).FirstOrDefault();
                            if (sublayer != null)
                            {
                                child.Cells[1].Images.ResetImage();
                                child.Cells[1].Images.Image = GetLayerModeImage(sublayer.Mode, sublayer.HasChildren, sublayer.ParentModeLock);
                                child.Cells[1].Tooltip = SetModeTooltip(sublayer.Mode, sublayer.ParentModeLock);

                                LayerIDsUpdated.Add(sublayer.ID);
                            }
                        }                      
                    }
                }
            }
        }
        /// <summary>
        /// Single-layer change with an immediate entity refresh.
        /// </summary>
        public override void ChangeLayerState(int layerID, Layer.Modes state)
        {
            ChangeLayerStateWorker(layerID, state);
            RefreshSpecificLayers();
        }

        /// <summary>
        /// Applies the same mode to each ID, then refreshes once; advTree1_MouseClick passes
        /// doRefresh false and leaves the refresh to the debounce timer.
        /// </summary>
        private void ChangeLayerState(List<int> layerIDs, Layer.Modes state, bool doRefresh = true)
        {
            foreach (int layerID in layerIDs)
            {
                ChangeLayerStateWorker(layerID, state);
            }

            if (doRefresh)
            {
                RefreshSpecificLayers();
            }
        }

        /// <summary>
        /// Collects the tags of the node and its descendants that are expanded; a collapsed node
        /// adds nothing and hides its whole subtree, even where deeper nodes are expanded.
        /// </summary>
        private List<object> GetAllExpandedNodes(Node node)
        {
            List<object> answer = new List<object>();

            if (node != null)
            {
                if (node.Expanded)
                {
                    answer.Add(node.Tag);

                    if (node.Nodes != null && node.Nodes.Count > 0)
                    {
                        foreach (Node n in node.Nodes)
                        {
                            answer.AddRange(GetAllExpandedNodes(n));
                        }
                    }
                }
            }

            return answer;
        }

        /// <summary>
        /// Selects the layer's row as a code action and asks the UI to bring this side panel
        /// forward; an ID with no row does nothing.
        /// </summary>
        public override void SelectLayer(int layerID)
        {
            var node = FindNodeByTag(layerID, advTree1.Nodes);
            if (node != null)
            {
                //select layer 
                advTree1.SelectNode(node, DevComponents.AdvTree.eTreeAction.Code);

                //bring up panel
                designer.UI.RaiseUISelectSidePanel(IXRARIX.BaseDesigner.AppUIController.SidePanelTypes.ViewManager);
            }
        }

        /// <summary>
        /// Returns the layer of the first selected row whose tag parses to a positive ID and is not
        /// a system layer, or null. A failed TryParse sets layerID to 0, so header and legend rows
        /// drop out at the &gt; 0 test.
        /// </summary>
        private Layer GetFirstSelectedLayer()
        {
            Layer currentLayer = null;

            foreach (DevComponents.AdvTree.Node layerNode in advTree1.SelectedNodes)
            {
                int layerID = -1;
                if (layerNode.Tag != null) Int32.TryParse(layerNode.Tag.ToString(), out layerID);
                if (layerID > 0)
                {
                    Layer layer = layerManager.GetLayer(layerID);
                    if (layer != null && !layer.IsSystemLayer)
                    {
                        currentLayer = layer;
                        break;
                    }
                }
            }

            return currentLayer;
        }

        /// <summary>
        /// Same filter as GetFirstSelectedLayer, but collects every match in selection order; an
        /// empty list means nothing usable is selected.
        /// </summary>
        private List<Layer> GetAllSelectedLayers()
        {
            List<Layer> currentLayers = new List<Layer>();

            foreach (DevComponents.AdvTree.Node layerNode in advTree1.SelectedNodes)
            {
                int layerID = -1;
                if (layerNode.Tag != null) Int32.TryParse(layerNode.Tag.ToString(), out layerID);
                if (layerID > 0)
                {
                    Layer layer = layerManager.GetLayer(layerID);
                    if (layer != null && !layer.IsSystemLayer)
                    {
                        currentLayers.Add(layer);
                    }
                }
            }

            return currentLayers;
        }

        /// <summary>
        /// Returns the "ShowLabels" row under the header whose tag is this exact modifier object
        /// (reference comparison on object), or null when there is no such header or row.
        /// </summary>
        private DevComponents.AdvTree.Node GetRoomLabelsCell(BaseViewModifier modifier)
        {
            if (advTree1 == null) return null;

            foreach (var o in advTree1.Nodes)
            {
                var node = o as DevComponents.AdvTree.Node;
                if (node != null && node.Tag == modifier)
                {
                    var n = SearchRoomLabelsCell(node);
                    if (n != null)
                    {
                        return n;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search of the node and its descendants for the first node whose string tag
        /// is "ShowLabels".
        /// </summary>
        private DevComponents.AdvTree.Node SearchRoomLabelsCell(DevComponents.AdvTree.Node curNode)
        {
            if (curNode == null) return null;

            string s = curNode.Tag as string;
            if (s != null && s == "ShowLabels")
            {
                return curNode;
            }

            foreach (var o in curNode.Nodes)
            {
                var result = SearchRoomLabelsCell(o as DevComponents.AdvTree.Node);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Expands the node when its tag is in the list and then checks its children; a node not in
        /// the list stops the descent, so its descendants stay collapsed.
        /// </summary>
        private void ExpandNodesByList(DevComponents.AdvTree.Node curNode, ref List<object> nodesTagsToExpand)
        {
            if (curNode != null)
            {
                if (nodesTagsToExpand.Contains(curNode.Tag))
                {
                    curNode.Expand();

                    if (curNode.Nodes != null && curNode.Nodes.Count > 0)
                    {
                        foreach (Node node in curNode.Nodes)
                        {
                            ExpandNodesByList(node, ref nodesTagsToExpand);
                        }
                    }
                }
            }
        }
        #endregion

        #region Node Creator
        /// <summary>
        /// Builds a layer row and, recursively, rows for its children sorted by name. The cell
        /// order (name, mode 1, colour 2, local 3, optional count 4) is what refreshLayerIcons,
        /// ChangeLayerStateWorker and the columns rely on.
        /// </summary>
        private DevComponents.AdvTree.Node CreateLayerNode(Layer layer, int level = 0)
        {
            DevComponents.AdvTree.Node n = new DevComponents.AdvTree.Node();
            n.Tag = (Int32)layer.ID;
            n.Text = layer.Name;
            n.Tooltip = layer.Name;

            n.Cells.Add(LayerModeCell(layer.Mode, layer.HasChildren, layer.ParentModeLock));
            n.Cells.Add(ColorModeCell(layer.ColorMode, layer.Color, layer.HasChildren, layer.ParentColorLock));

            n.Cells.Add(IsLocalCell(layer.GlobalID));

            // The count cell is added only for counts above 0, formatted with group separators in
            // the current culture, e.g. 12345 becomes "12,345" under en-US.
            if (showEntityCount && entCounts != null && entCounts.ContainsKey(layer.ID))
            {
                //add count for counting item numbers
                var count = entCounts[layer.ID];

                if (count > 0)
                {
                    var c = new Cell(string.Format("{0:N0}", count));
                    c.Tooltip = "Entities on layer";
                    n.Cells.Add(c);
                }
            }

            // System layer rows cannot be edited, so they cannot be renamed in the tree.
            if (layer.IsSystemLayer)
            {
                n.Editable = false;
            }

            n.DragDropEnabled = false;

            //if the current layer we are process is the active layer
            if (layer == layerManager.ActiveLayer)
            {
                SetActiveLayerStyle(n);
                n.Expand();
                if (n.Parent != null)
                {
                    n.Parent.Expand();
                }
            }
            else
            {
                // Rows other than the active one get a blank 16-pixel image, so their text lines
                // up with the active row's bullet.
                n.Image = Properties.Resources.spacer16;
            }

            if (layer.HasChildren)
            {
                foreach (Layer child in layer.GetChildren.OrderBy(x => x.Name))
                {
                    n.Nodes.Add(CreateLayerNode(child, level + 1));
                }
            }

            return n;
        }

        /// <summary>
        /// Groups every entity by its Layer ID and counts each group; layers with no entities have
        /// no key. Example: entities on layers 1, 1 and 4 give {1: 2, 4: 1}.
        /// </summary>
        private Dictionary<int, int> ByLayerEntityCount()
        {
            return designer.EntManager.GetAllEntities().GroupBy(x => x.Layer, (x, y) => new { Layer = x, Count = y.Count() })
                                    .ToDictionary(x => x.Layer, x => x.Count);
        }

        /// <summary>
        /// Legend row: the node text is cell 0, an empty cell fills column 1, and the swatch lands
        /// in column 2. The swatch's tag is propName, which decides what advTree1_MouseClick does
        /// when it is clicked.
        /// </summary>
        private DevComponents.AdvTree.Node CreateColorNode(string propName, string text, Color c)
        {
            var node = new DevComponents.AdvTree.Node();
            node.Text = text;
            node.Editable = false;
            node.DragDropEnabled = false;

            node.Cells.Add(new DevComponents.AdvTree.Cell());
            node.Cells.Add(
                ColorCell(propName, c)
            );

            return node;
        }

        private DevComponents.AdvTree.Node CreateHeaderNode(string headerTitle)
        {
            var node = new DevComponents.AdvTree.Node();
            node.Text = headerTitle;
            node.Editable = false;
            node.DragDropEnabled = false;

            return node;
        }

        /// <summary>
        /// Check row: the node tag is the modifier property name that is flipped by reflection, and
        /// the check cell's bool tag holds the current value; a click writes the negation.
        /// </summary>
        private DevComponents.AdvTree.Node CreateBoolNode(string propName, string text, bool flag)
        {
            var node = new DevComponents.AdvTree.Node();
            node.Tag = propName;
            node.Text = text;
            node.Editable = false;
            node.DragDropEnabled = false;

            node.Cells.Add(new DevComponents.AdvTree.Cell());
            node.Cells.Add(
                BoolCell(flag, flag)
            );

            return node;
        }

        /// <summary>
        /// Row that runs the RF calculation when clicked; it is enabled only while RF data is dirty
        /// or some device is not yet calculated, the same test btnCalculateRF_Click uses.
        /// </summary>
        private DevComponents.AdvTree.Node CreateCalculateRFNode()
        {
            var node = new DevComponents.AdvTree.Node();
            node.Text = "Recalculate Signal Strength";
            node.Editable = false;
            node.DragDropEnabled = false;
            node.NodeClick += btnCalculateRF_Click;

            node.Cells.Add(new DevComponents.AdvTree.Cell());

            var cell = new DevComponents.AdvTree.Cell();
            cell.Tag = "Calculate";
            cell.Editable = false;
            cell.Images.Image = calculateRF;

            node.Cells.Add(cell);

            node.Enabled = designer.RFManager.Dirty || !designer.RFManager.AllDevicesCalced;

            return node;
        }


        /// <summary>
        /// Row that starts the RF connections review; it is disabled while RF data is dirty.
        /// </summary>
        private DevComponents.AdvTree.Node CreateReviewRFAssignmentsNode()
        {
            var node = new DevComponents.AdvTree.Node();
            node.Text = "Review nLight Air Network";
            node.Editable = false;
            node.DragDropEnabled = false;
            node.NodeClick += btnReviewRF_Click;

            node.Cells.Add(new DevComponents.AdvTree.Cell());

            var cell = new DevComponents.AdvTree.Cell();
            cell.Tag = "Review";
            cell.Editable = false;
            cell.Images.Image = reviewRF;

            node.Cells.Add(cell);

            node.Enabled = !designer.RFManager.Dirty;

            return node;
        }

        /// <summary>
        /// Styles[1] is the bold "active" style added second in InitializeComponent; the green
        /// bullet and the tooltip mark where new entities go.
        /// </summary>
        private void SetActiveLayerStyle(DevComponents.AdvTree.Node n)
        {
            n.Image = ActiveLayer;
            n.Style = advTree1.Styles[1];
            n.Tooltip = "Entities are added to this active layer";
        }

        /// <summary>
        /// Delegates to LayerManager.ConvertToGlobal.
        /// </summary>
        private void LocalToGlobal(Layer localLayer)
        {
            layerManager.ConvertToGlobal(localLayer);
        }

        /// <summary>
        /// Unlinks a global layer and its descendants. For each layer, every designer's local copy
        /// of its global layer gets GlobalID -1 and the global layer is removed from the project.
        /// Children are handled even when the global lookup fails.
        /// </summary>
        private void GlobalToLocal(Layer layer)
        {
            if (Project.Project.Instance.GlobalLayers != null)
            {
                Layer globalLayer = Project.Project.Instance.GlobalLayers.GetLayer(layer.GlobalID);
                if (globalLayer != null &&
                    Project.Project.Instance.DesignerData != null)
                {
                    foreach (var designerData in Project.Project.Instance.DesignerData.Values)
                    {
                        Layer localLayer = designerData.EntMgr.Layers.FindLayerFromGlobal(globalLayer.ID);
                        if (localLayer != null)
                        {
                            localLayer.GlobalID = -1;
                        }
                    }

                    Project.Project.Instance.GlobalLayers.RemoveLayer(
                        globalLayer, 
                        true, 
                        false);
                }               
            }
        
            if (layer.HasChildren)
            {
                foreach (var child in layer.GetChildren)
                {
                    GlobalToLocal(child);
                }
            }
        }

        #endregion

        #region Node Cell Maker
        /// <summary>
        /// The "LayerMode" tag sends clicks on this cell to mode cycling in advTree1_MouseClick; a
        /// mode locked by the parent shows the lock icon and tooltip.
        /// </summary>
        private DevComponents.AdvTree.Cell LayerModeCell(Layer.Modes mode, bool hasChildren = false, bool isLocked = false)
        {
            DevComponents.AdvTree.Cell cell = new DevComponents.AdvTree.Cell();
            cell.Tag = "LayerMode";
            cell.Tooltip = SetModeTooltip(mode, isLocked);
            cell.Images.Image = GetLayerModeImage(mode, hasChildren, isLocked);
            cell.Editable = false;

            return cell;
        }

        /// <summary>
        /// Example: Hidden gives "Layer Mode: Hidden"; a parent lock replaces the text regardless
        /// of mode.
        /// </summary>
        private string SetModeTooltip(Layer.Modes mode, bool isLocked = false)
        {
            if (isLocked == true)
            {
                return "Layer Mode: locked by parent layer setting";
            }
            return "Layer Mode: " + mode.ToString();
        }

        /// <summary>
        /// The cell's tag is the bool value itself, which advTree1_MouseClick and
        /// UpdateRoomLabelsButton read as the current state.
        /// </summary>
        private DevComponents.AdvTree.Cell BoolCell(object tag, bool aValue)
        {
            DevComponents.AdvTree.Cell cell = new DevComponents.AdvTree.Cell();
            cell.Tag = aValue;
            cell.Images.Image = (aValue) ? chkOn : chkOff;
            cell.Editable = false;

            return cell;
        }

        /// <summary>
        /// Shows the local icon for a negative GlobalID and a blank spacer otherwise; the tooltip
        /// is the same in both cases.
        /// </summary>
        private DevComponents.AdvTree.Cell IsLocalCell(int globalID)
        {
            DevComponents.AdvTree.Cell cell = new DevComponents.AdvTree.Cell();
            cell.Tag = "localLayer";
            cell.Images.Image = (globalID >= 0) ? Properties.Resources.spacer16 : LayerLocal;
            cell.Tooltip = "Layer is local to design";
            cell.Editable = false;

            return cell;
        }

        /// <summary>
        /// A parent lock takes precedence over the mode; Editable and any mode not listed use the
        /// editable icon.
        /// </summary>
        private Image GetLayerModeImage(Layer.Modes mode, bool hasChildren = false, bool isLocked = false)
        {
            if (isLocked == true)
            {
                return LayerLocked;
            }
            switch (mode)
            {
                case Layer.Modes.Hidden:
                    return LayerHidden;
                case Layer.Modes.Locked:
                    return LayerLocked;
                case Layer.Modes.ByLayer:
                    return ByLayer;
                default:
                    return LayerEditable;
            };
        }

        /// <summary>
        /// Shows a colour swatch for ByLayer. Otherwise it shows the By Layer icon for parents
        /// and the by-entity icon for leaves. A lock from a parent shows the lock icon instead.
        /// Each call draws a new 15×15 bitmap.
        /// </summary>
        private Image GetColorModeImage(Layer.ColorModes mode, Color color, bool hasChildren = false, bool isLocked = false)
        {
            if (isLocked == true)
            {
                return Properties.Resources.lock_16;
            }
            if (mode == Layer.ColorModes.ByLayer)
            {
                Bitmap bmp = new Bitmap(15, 15);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    using (Brush b = new System.Drawing.SolidBrush(color))
                    {
                        g.FillRectangle(b, new Rectangle(0, 0, bmp.Width, bmp.Height));
                    }
                }
                return bmp;
            }
            else
            {
                if (hasChildren)
                {
                    return ByLayer;
                }
                else
                {
                    return ColorByEntity;
                }
            }
        }

        /// <summary>
        /// Any GlobalID of -1 or below counts as local.
        /// </summary>
        private Image GetIsLocalImage(int globalID)
        {
            if (globalID <= -1)
            {
                return LayerLocal;
            }

            return Properties.Resources.spacer16;
        }

        /// <summary>
        /// The "ColorMode" tag makes a click on a layer's colour cell open the picker for that
        /// layer.
        /// </summary>
        private DevComponents.AdvTree.Cell ColorModeCell(Layer.ColorModes mode, Color color, bool hasChildren = false, bool isLocked = false)
        {
            DevComponents.AdvTree.Cell cell = new DevComponents.AdvTree.Cell();
            cell.Tag = "ColorMode";
            cell.Editable = false;
            cell.Images.Image = GetColorModeImage(mode, color, hasChildren, isLocked);
            cell.Tooltip = GetColorModeToolTip(mode, isLocked);

            return cell;
        }

        private string GetColorModeToolTip(Layer.ColorModes mode, bool isLocked = false)
        {
            if (isLocked == true)
            {
                return "Color Mode: locked by parent layer setting";
            }
            return "Color Mode: " + mode.ToString();
        }

        /// <summary>
        /// Passing ByLayer makes GetColorModeImage draw a plain swatch of the colour; a new bitmap
        /// is created for each cell.
        /// </summary>
        private DevComponents.AdvTree.Cell ColorCell(string propertyName, Color color)
        {
            DevComponents.AdvTree.Cell cell = new DevComponents.AdvTree.Cell();
            cell.Tag = propertyName;
            cell.Editable = false;
            cell.Images.Image = GetColorModeImage(Layer.ColorModes.ByLayer, color);

            return cell;
        }
        #endregion

        #region Handlers - Events
        /// <summary>
        /// Timer tick handler: detaches itself and drops the timer reference, so the next Timer
        /// call starts a fresh one-second wait, then applies the queued layer changes.
        /// </summary>
        private void DoRefresh(object sender, EventArgs e)
        {
            delay.Tick -= DoRefresh;
            delay = null;

            RefreshSpecificLayers();
        }

        private Timer delay;

        /// <summary>
        /// Set when a legend swatch opens the picker (activePropertyForColor holds the row text).
        /// While both are null, a picked colour goes to the selected layers instead.
        /// </summary>
        private object activeModifierForColor;
        private string activePropertyForColor;
        private DevComponents.AdvTree.NodeCollection beforeCancel;
        /// <summary>
        /// Set by advTree1_BeforeExpand so the MouseClick that follows an expand on a header is
        /// ignored and does not also act on a cell.
        /// </summary>
        private bool justExpanded = false;

        /// <summary>
        /// Reentrancy guard for InitializeLayers, cleared on every exit path of that method.
        /// </summary>
        private bool initializing = false;

        #region Color

        /// <summary>
        /// Adds a "By Entity" item to the bottom of the picker popup once; if that item has been
        /// removed from the popup's SubItems, the flag is reset and a new one is added.
        /// advTree1_MouseClick later shows, hides or relabels it through BtnByEntity.
        /// </summary>
        private void colorPickerButton2_PopupOpen(object sender, EventArgs e)
        {
            if (BtnByEntity != null)
            {
                if (!colorPickerButton2.SubItems.Contains(BtnByEntity))
                {
                    _CustomButtonAdded = false;
                }
            }
            if (!_CustomButtonAdded)
            {
                ButtonItem emit = new ButtonItem();
                emit.Text = "By Entity";
                emit.Image = ColorByEntity;
                emit.BeginGroup = true;
                emit.Click += ByEntityClick;
                colorPickerButton2.SubItems.Add(emit);

                _CustomButtonAdded = true;

                BtnByEntity = emit;
            }
        }

        private void colorPickerButton2_MouseClick(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Applies a picked colour. When a legend swatch opened the picker, the colour goes to the
        /// store for that modifier type, the scene is redrawn and the tree rebuilt. Otherwise it is
        /// set on each selected layer. The picker is hidden at the end either way.
        /// </summary>
        private void colorPickerButton2_SelectedColorChanged(object sender, EventArgs e)
        {
            if (activeModifierForColor != null && activePropertyForColor != null)
            {
                if (activeModifierForColor is ProductModifier)
                {
                    // Only R, G and B are copied into the matching category row, so alpha is not
                    // stored; the rows are saved and the scene is re-applied before the loop
                    // stops.
                    foreach (var o in Project.Project.Instance.JsonRuleLookup.productCategoryColors)
                    {
                        if (o.Category == activePropertyForColor)
                        {
                            o.R = colorPickerButton2.SelectedColor.R;
                            o.G = colorPickerButton2.SelectedColor.G;
                            o.B = colorPickerButton2.SelectedColor.B;

                            Project.Project.Instance.JsonRuleLookup.SaveProductCategoryColors();

                            designer.ChangeScene(viewManager.ActiveView);

                            break;
                        }
                    }  
                }
                else if (activeModifierForColor is WiringModifier)
                {
                    var wiringView = activeModifierForColor as WiringModifier;
                    if (wiringView != null)
                    {
                        // The wiring row text names the bridge; the project is marked dirty and
                        // redrawn only when UpdateColor reports a change.
                        var connectionNode = wiringView.GetSelectedNode(activePropertyForColor);
                        if (connectionNode != null &&
                             Project.Project.Instance.Connections.BridgeColors.UpdateColor(
                                connectionNode.ID,
                                colorPickerButton2.SelectedColor
                                ))
                        {
                            Project.Project.Instance.IsDirty = true;
                            designer.ChangeScene(viewManager.ActiveView);
                        }
                    }
                }
                else if (activeModifierForColor is WirelessModifier)
                {
                    var wirelessView = activeModifierForColor as WirelessModifier;
                    if (wirelessView != null)
                    {
                        var entity = wirelessView.GetSelectedRadio(activePropertyForColor);
                        // A DrawingID of 0 or below means the row text matched no radio.
                        if (entity.DrawingID > 0 &&
                            Project.Project.Instance.Connections.AirConnectionTree.RadioColors.UpdateColor(
                                entity,
                                colorPickerButton2.SelectedColor
                                ))
                        {
                            Project.Project.Instance.IsDirty = true;
                            designer.ChangeScene(viewManager.ActiveView);
                        }
                    }
                }
                else if (activeModifierForColor is ZonesByPanelModifier)
                {
                    var zview = activeModifierForColor as ZonesByPanelModifier;
                    if (zview != null)
                    {
                        // The panel comes from the selected row's DrawingEntity tag, not from
                        // activePropertyForColor, and only panels already in ZoneByPanelColors are
                        // updated.
                        if (advTree1.SelectedNode != null)
                        {
                            DrawingEntity panelID;
                            var t = advTree1.SelectedNode.Tag;
                            if (t is DrawingEntity)
                            {
                                panelID = (DrawingEntity)t;

                                if (Project.Project.Instance.ZoneManager.ZoneByPanelColors.ContainsKey(panelID))
                                {
                                    Project.Project.Instance.ZoneManager.ZoneByPanelColors.UpdateColor(
                                    panelID,
                                    colorPickerButton2.SelectedColor
                                    );

                                    Project.Project.Instance.IsDirty = true;
                                    designer.ChangeScene(viewManager.ActiveView);
                                }
                            }

                        }
                    }
                }
                else if (activeModifierForColor is DCModifier)
                {
                    var dcView = activeModifierForColor as DCModifier;
                    if (dcView != null)
                    {
                        var hubImage = dcView.GetSelectedNode(activePropertyForColor);
                        // -1 means the row text matched no hub; on success the modifier's stored
                        // node colour is also updated before the redraw.
                        if (hubImage != -1 &&
                             Project.Project.Instance.Connections.DCHubColors.UpdateColor(
                                hubImage,
                                colorPickerButton2.SelectedColor
                                ))
                        {
                            Project.Project.Instance.IsDirty = true;
                            dcView.UpdateNodeColor(hubImage);
                            designer.ChangeScene(viewManager.ActiveView);
                        }
                    }
                }
                else
                {
                    // Fallback for other modifiers: sets a Color property whose name equals
                    // activePropertyForColor; a missing or non-Color property changes nothing.
                    System.Reflection.PropertyInfo pi = activeModifierForColor.GetType().GetProperty(activePropertyForColor);
                    if (pi != null && pi.PropertyType == typeof(Color))
                    {
                        pi.SetValue(activeModifierForColor, colorPickerButton2.SelectedColor, null);
                        designer.ChangeScene(viewManager.ActiveView);
                    }
                }

                // Cleared so the next colour pick goes back to layer mode unless a swatch click
                // sets them again.
                activePropertyForColor = null;
                activeModifierForColor = null;

                InitializeLayers();
            }
            else
            {
                // Header and legend rows fail the integer parse and are skipped; each changed
                // layer is queued so its entities are redrawn.
                foreach (DevComponents.AdvTree.Node layerNode in advTree1.SelectedNodes)
                {
                    int layerID = 0;
                    if (layerNode.Tag != null && Int32.TryParse(layerNode.Tag.ToString(), out layerID))
                    {
                        layerManager.SetLayerColor(layerID, colorPickerButton2.SelectedColor);
                        LayerIDsUpdated.Add(layerID);
                    }
                }

                refreshLayerIcons(advTree1.SelectedNodes);
                RefreshSpecificLayers();
            }
            colorPickerButton2.Visible = false;
        }
        private void colorPickerButton2_Leave(object sender, EventArgs e)
        {
            colorPickerButton2.Visible = false;
        }

        /// <summary>
        /// The popup's extra button: sets every selected layer row with a parsed ID of 0 or more to
        /// take colours from its entities, refreshes their icons, hides the picker and redraws the
        /// queued layers.
        /// </summary>
        private void ByEntityClick(Object senter, EventArgs e)
        {
            //reset color to entitites
            if (advTree1.SelectedNodes != null)
            {
                foreach (DevComponents.AdvTree.Node layerNode in advTree1.SelectedNodes)
                {
                    int layerID = -1;
                    if (layerNode.Tag != null && Int32.TryParse(layerNode.Tag.ToString(), out layerID))
                    {
                        if (layerID > -1)
                        {
                            layerManager.SetLayerColorByEntity(layerID);
                            LayerIDsUpdated.Add(layerID);
                        }
                    }
                }

                refreshLayerIcons(advTree1.SelectedNodes);
            }

            colorPickerButton2.Visible = false;
            RefreshSpecificLayers();
        }
        #endregion
        #region Layer Structure
        /// <summary>
        /// Left-click dispatcher. On layer rows it cycles the mode or opens the picker; on rows
        /// under a header it flips bool properties or opens the picker for legend swatches. It also
        /// clears or sets wiring and DC highlights. The first click after a header expand is
        /// ignored.
        /// </summary>
        private void advTree1_MouseClick(object sender, MouseEventArgs e)
        {
            if (justExpanded)
            {
                justExpanded = false;
            }
            else
            {
                // Right clicks are handled by advTree1_MouseUp, which shows the context menu.
                if (e.Button != MouseButtons.Right)
                {
                    var cell = advTree1.GetCellAt(e.X, e.Y);

                    if (cell != null && cell.Tag != null)
                    {
                        int id = -1;
                        BaseViewModifier modifier;
                        // Only rows whose tag parses as an integer, which are layer rows, reach
                        // the mode and colour switch.
                        if (cell.Parent != null &&
                            cell.Parent.Tag != null &&
                            Int32.TryParse(cell.Parent.Tag.ToString(), out id))
                        {
                            Layer layer = layerManager.GetLayer(id);
                            switch (cell.Tag.ToString())
                            {
                                case "LayerMode":
                                    if (layer != null && !layer.ParentModeLock)
                                    {
                                        // GetNextMode picks the next mode after the clicked
                                        // layer's, and it is applied to every selected row, not
                                        // only the clicked one. The entity refresh waits for the
                                        // one-second debounce in Timer.
                                        Layer.Modes newMode
                                            = layerManager.GetNextMode(layer.Mode);
                                        LayerStateBtnHelper(newMode, false);

                                        Timer();

                                        ignoreDoubleClick = true;
                                    }
                                    break;
                                case "ColorMode":
                                    // For parent layers the popup button reads "By Layer", for
                                    // leaves "By Entity"; activeModifierForColor stays null, so
                                    // the pick goes to the selected layers.
                                    if (layer != null && !layer.ParentColorLock)
                                    {
                                        if (BtnByEntity != null)
                                        {
                                            BtnByEntity.Visible = true;

                                            BtnByEntity.Text = (layer.HasChildren)
                                               ? "By Layer"
                                               : "By Entity";
                                        }

                                        // The picker sits over the clicked cell's image; the
                                        // change handler is detached while SelectedColor is set
                                        // from code, so showing the current colour does not count
                                        // as a pick.
                                        colorPickerButton2.Location = new Point(cell.ImageBounds.X, cell.ImageBounds.Y);
                                        colorPickerButton2.SelectedColorChanged -= colorPickerButton2_SelectedColorChanged;
                                        colorPickerButton2.SelectedColor = layerManager.GetLayerColor(layer.ID);
                                        colorPickerButton2.Visible = true;
                                        colorPickerButton2.Expanded = true;

                                        colorPickerButton2.SelectedColorChanged += colorPickerButton2_SelectedColorChanged;
                                    }
                                    ignoreDoubleClick = true;
                                    break;
                                default:
                                    ignoreDoubleClick = false;
                                    break;
                            }
                        }

                        // A row under a modifier header has that modifier as its grandparent's
                        // tag; this covers check rows and legend swatches.
                        if (cell.Parent.Parent != null)
                        {
                            modifier = cell.Parent.Parent.Tag as BaseViewModifier;
                            if (modifier != null)
                            {
                                object tag = cell.Tag;

                                // Check cell: flips the bool property named by the row's tag,
                                // redraws the scene and rebuilds so the icon shows the new value.
                                if (tag is bool)
                                {
                                    bool aValue = (bool)tag;

                                    if (cell.Parent.Tag != null)
                                    {
                                        System.Reflection.PropertyInfo pi = modifier.GetType().GetProperty(cell.Parent.Tag.ToString());
                                        if (pi != null && pi.PropertyType == typeof(bool))
                                        {
                                            pi.SetValue(modifier, !aValue, null);
                                            designer.ChangeScene(viewManager.ActiveView);
                                            InitializeLayers();
                                        }
                                    }
                                }
                                else
                                {
                                    if (tag is string)
                                    {
                                        string ttag = tag as string;

                                        if (ttag != null)
                                        {
                                            if (ttag == "ColorMode")
                                            {
                                                if (modifier is ProductModifier)
                                                {
                                                    var prodView = modifier as ProductModifier;

                                                    // Finds the category whose name equals the row text
                                                    // and opens the picker with its stored colour;
                                                    // FromArgb with three values gives full alpha.
                                                    if (Project.Project.Instance.JsonRuleLookup.productCategoryColors != null)
                                                    {
                                                        //look for the category row
                                                        foreach (var row in Project.Project.Instance.JsonRuleLookup.productCategoryColors)
                                                        {
                                                            if (row.Category == cell.Parent.Text)
                                                            {
                                                                var c = System.Drawing.Color.FromArgb(row.R, row.G, row.B);

                                                                if (cell.Images.Image != null)
                                                                {
                                                                    if (btnColorByEntity != null)
                                                                    {
                                                                        BtnByEntity.Visible = false;
                                                                    }

                                                                    colorPickerButton2.Location = new Point(cell.ImageBounds.X, cell.ImageBounds.Y);
                                                                    colorPickerButton2.SelectedColorChanged -= colorPickerButton2_SelectedColorChanged;
                                                                    colorPickerButton2.SelectedColor = c;
                                                                    colorPickerButton2.Visible = true;
                                                                    colorPickerButton2.Expanded = true;

                                                                    colorPickerButton2.SelectedColorChanged += colorPickerButton2_SelectedColorChanged;

                                                                    activeModifierForColor = modifier;
                                                                    activePropertyForColor = cell.Parent.Text;
                                                                }

                                                                break;
                                                            }
                                                        }  
                                                    }
                                                    
                                                    
                                                }

                                                if (ttag == "ColorMode")
                                                {
                                                    // Transparent marks "no colour found"; the picker
                                                    // below opens only when one of the branches found a
                                                    // colour and the cell has an image.
                                                    System.Drawing.Color c = System.Drawing.Color.Transparent;

                                                    if (modifier is WiringModifier && Project.Project.Instance.Connections.BridgeColors != null)
                                                    {
                                                        var wiringView = modifier as WiringModifier;
                                                        var node = wiringView.GetSelectedNode(cell.Parent.Text);
                                                        if (node != null)
                                                        {
                                                            Project.Project.Instance.Connections.BridgeColors.TryGet(node.ID, out c);
                                                        }
                                                    }
                                                    else if (modifier is WirelessModifier && Project.Project.Instance.Connections.AirConnectionTree.RadioColors != null)
                                                    {
                                                        var wirelessView = modifier as WirelessModifier;
                                                        var entity = wirelessView.GetSelectedRadio(cell.Parent.Text);
                                                        if (entity.DrawingID > 0)
                                                        {
                                                            Project.Project.Instance.Connections.AirConnectionTree.RadioColors.TryGet(entity, out c);
                                                        }
                                                    }
                                                    else if (modifier is ZonesByPanelModifier && Project.Project.Instance.ZoneManager != null)
                                                    {
                                                        var zone = modifier as ZonesByPanelModifier;
                                                        if (cell.Parent != null && Project.Project.Instance.ZoneManager.ZoneByPanelColors != null)
                                                        {
                                                            tag = cell.Parent.Tag;
                                                            if (tag is DrawingEntity)
                                                            {
                                                                DrawingEntity panelID = (DrawingEntity)tag;
                                                                if (Project.Project.Instance.ZoneManager.ZoneByPanelColors.ContainsKey(panelID))
                                                                {
                                                                    Project.Project.Instance.ZoneManager.ZoneByPanelColors.TryGet(panelID, out c);

                                                                    // Clicking this swatch also fires the row's
                                                                    // NodeClick; the flag makes that handler skip the
                                                                    // panel jump once.
                                                                    ignoreZoneNodeClick = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else if (modifier is DCModifier && Project.Project.Instance.Connections.DCHubColors != null)
                                                    {
                                                        var dcView = modifier as DCModifier;
                                                        var hubImage = dcView.GetSelectedNode(cell.Parent.Text);
                                                        if (hubImage != -1)
                                                        {
                                                            Project.Project.Instance.Connections.DCHubColors.TryGet(hubImage, out c);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Other modifiers: the current colour is read from a
                                                        // Color property named by the cell tag.
                                                        System.Reflection.PropertyInfo pi = modifier.GetType().GetProperty(ttag);
                                                        if (pi != null && pi.PropertyType == typeof(System.Drawing.Color))
                                                        {
                                                            object anObj = pi.GetValue(modifier);
                                                            if (anObj != null && anObj is System.Drawing.Color)
                                                            {
                                                                System.Drawing.Color nColor = (System.Drawing.Color)anObj;
                                                                c = nColor;
                                                            }
                                                        }
                                                    }

                                                    if (c != System.Drawing.Color.Transparent && cell.Images.Image != null)
                                                    {
                                                        if (btnColorByEntity != null)
                                                        {
                                                            BtnByEntity.Visible = false;
                                                        }

                                                        colorPickerButton2.Location = new Point(cell.ImageBounds.X, cell.ImageBounds.Y);
                                                        colorPickerButton2.SelectedColorChanged -= colorPickerButton2_SelectedColorChanged;
                                                        colorPickerButton2.SelectedColor = c;
                                                        colorPickerButton2.Visible = true;
                                                        colorPickerButton2.Expanded = true;

                                                        colorPickerButton2.SelectedColorChanged += colorPickerButton2_SelectedColorChanged;

                                                        activeModifierForColor = modifier;
                                                        activePropertyForColor = cell.Parent.Text;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                                        

                            }
                        }
                        // A cell whose tag is the wiring modifier itself clears the wiring
                        // highlight, redraws and rebuilds, and ends the handler.
                        if (cell.Tag != null)
                        {
                            var wiringView = cell.Tag as WiringModifier;
                            if (wiringView != null)
                            {
                                wiringView.SetHighlightedNode(null);
                                designer.ChangeScene(viewManager.ActiveView);
                                InitializeLayers();

                                return;
                            }
                        }

                        // The same for a DC modifier, with -1 clearing the highlighted hub.
                        if (cell.Tag != null)
                        {
                            var dcView = cell.Tag as DCModifier;
                            if (dcView != null)
                            {
                                dcView.SetHighlightedNode(-1);
                                designer.ChangeScene(viewManager.ActiveView);
                                InitializeLayers();
                            }
                        }
                    }
                    else
                    {
                        //click was on a cell without a tag
                        if (cell != null)
                        {
                            // A cell with no tag under a header: its text is passed to the wiring
                            // or DC modifier as a node to highlight, then the scene is redrawn and
                            // the tree rebuilt.
                            if (cell.Parent != null && cell.Parent.Parent != null)
                            {
                                //the view
                                BaseViewModifier viewMod = cell.Parent.Parent.Tag as BaseViewModifier;
                                if (viewMod != null)
                                {
                                    var wiringView = viewMod as WiringModifier;
                                    if (wiringView != null)
                                    {
                                        var node = wiringView.GetSelectedNode(cell.Text);
                                        wiringView.SetHighlightedNode(node);
                                        designer.ChangeScene(viewManager.ActiveView);
                                        InitializeLayers();
                                    }

                                    var dcView = viewMod as DCModifier;
                                    if (dcView != null)
                                    {
                                        var hubImage = dcView.GetSelectedNode(cell.Text);
                                        dcView.SetHighlightedNode(hubImage);
                                        designer.ChangeScene(viewManager.ActiveView);
                                        InitializeLayers();
                                    }
                                }
                            }
                        }
                        //close color chooser
                        colorPickerButton2.Visible = false;
                        colorPickerButton2.Expanded = false;
                        ignoreDoubleClick = false;
                    }
                }
            }
        }

        /// <summary>
        /// Right button release: if the row under the pointer is a layer with a positive ID, the
        /// layer context menu opens at that point; header and legend rows parse to 0 and show
        /// nothing.
        /// </summary>
        private void advTree1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var node = advTree1.GetNodeAt(e.X, e.Y);
                if (node != null && node.Tag != null)
                {
                    int layerID = -1;
                    Int32.TryParse(node.Tag.ToString(), out layerID);

                    if (layerID > 0)
                    {
                        var layer = layerManager.GetLayer(layerID);
                        if (layer != null)
                        {
                            ShowLayersContextMenu(layer, e.Location);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancelling selection of a row that is already selected leaves the current
        /// multi-selection as it is, which matters because the mode, colour and menu actions act on
        /// every selected row.
        /// </summary>
        private void advTree1_BeforeNodeSelect(object sender, DevComponents.AdvTree.AdvTreeNodeCancelEventArgs e)
        {
            if (advTree1.SelectedNodes.Contains(e.Node))
            {
                e.Cancel = true;
                beforeCancel = advTree1.SelectedNodes;
            }
        }

        /// <summary>
        /// Expanding a modifier header switches the designer to that header's view and rebuilds the
        /// tree; justExpanded makes the next MouseClick ignored. Detached while InitializeLayers
        /// runs.
        /// </summary>
        private void advTree1_BeforeExpand(object sender, DevComponents.AdvTree.AdvTreeNodeEventArgs e)
        {
            if (e.Node != null && e.Node.Tag != null)
            {
                //allow usersro select layer views by clicking expansion icon
                var mod = e.Node.Tag as BaseViewModifier;

                if (mod != null)
                {
                    designer.ChangeScene(mod.View);
                    InitializeLayers();
                    justExpanded = true;
                }
            }
        }

        /// <summary>
        /// Any change of selection closes an open colour picker.
        /// </summary>
        private void advTree1_SelectionChanged(object sender, EventArgs e)
        {
            if (colorPickerButton2.Visible)
            {
                colorPickerButton2.Visible = false;
            }
        }

        /// <summary>
        /// Renames the layer named by the edited row's tag; only editable rows are handled, so
        /// system layers, whose rows are not editable, keep their names.
        /// </summary>
        private void advTree1_AfterCellEdit(object sender, DevComponents.AdvTree.CellEditEventArgs e)
        {
            if (e.Cell.Parent != null && e.Cell.Parent.Editable)
            {
                int id = -1;
                if (e.Cell.Parent.Tag != null)
                {
                    Int32.TryParse(e.Cell.Parent.Tag.ToString(), out id);
                }
                if (id > -1)
                {
                    layerManager.SetLayerName(id, e.NewText);
                }
            }
        }

        private void advTree1_AfterCellEditComplete(object sender, DevComponents.AdvTree.CellEditEventArgs e)
        {
            // The new name is kept only when the cell tag is a string and the text has at least
            // two characters, so "A" is cancelled and "AB" accepted; the tree is rebuilt either
            // way.
            if (e.Cell.Tag is string && e.NewText.Length > 1) //Name
            {
                Layer layer = layerManager.GetLayer(
                    Int32.Parse(e.Cell.Parent.Tag.ToString())
                    );

                if (layer != null)
                {
                    layer.Name = e.NewText;
                    e.Cancel = false;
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

            InitializeLayers();
        }

        /// <summary>
        /// Refuses a drop onto a row that is not editable, such as a header or a system layer.
        /// </summary>
        private void advTree1_BeforeNodeDrop(object sender, DevComponents.AdvTree.TreeDragDropEventArgs e)
        {
            if (e.NewParentNode.Editable == false)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A double-click on a layer row makes it the active layer and sets it Editable; a system
        /// layer clears the active layer instead. Just after a mode or colour cell click, the
        /// double-click is replayed as a click, so a quick second click acts again.
        /// </summary>
        private void advTree1_DoubleClick(object sender, EventArgs e)
        {
            if (!ignoreDoubleClick)
            {
                Layer layer = GetLayerAtClick((MouseEventArgs)e);
                if (layer != null)
                {
                    layerManager.ActiveLayer = layer.IsSystemLayer ? null : layer;
                    if (layerManager.ActiveLayer != null)
                    {
                        //active layer can only be on
                        layerManager.ActiveLayer.Mode = Layer.Modes.Editable;
                    }

                    InitializeLayers();
                }
            }
            else
            {
                advTree1_MouseClick(sender, (MouseEventArgs)e);
            }
        }

        /// <summary>
        /// Clicking a header row expands it, which goes through advTree1_BeforeExpand and switches
        /// to that header's view.
        /// </summary>
        private void ExpandableNode_Click(object sender, EventArgs e)
        {
            var n = sender as DevComponents.AdvTree.Node;

            if (n != null)
            {
                n.Expand();
            }
        }
        #endregion
        #region Rename|Remove|Add Layers

        /// <summary>
        /// Starts the designer's "LayerSelect" command through ExecuteCommand.
        /// </summary>
        private void btnIdentify_Click(object sender, EventArgs e)
        {
            designer.ExecuteCommand(0, new IXRARIX.BaseDesigner.Commands.CommandArgs(0, "LayerSelect", ""));
        }

        /// <summary>
        /// Starts the designer's "LayerHide" command through ExecuteCommand.
        /// </summary>
        private void btnHideLayers_Click(object sender, EventArgs e)
        {
            designer.ExecuteCommand(0, new IXRARIX.BaseDesigner.Commands.CommandArgs(0, "LayerHide", ""));
        }

        private void panelEx1_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Deletes the selected non-system layers: the DeleteLayer command runs first with the
        /// list, and only if it was not cancelled are the layers removed from the manager. Undo
        /// history is then cleared and the undo buttons reset.
        /// </summary>
        private void mDelete_Click(object sender, EventArgs e)
        {
            List<Layer> selected = GetAllSelectedLayers();
            if (selected.Count > 0)
            {
                OpenGLDesigner.Commands.DeleteLayer cmd = new OpenGLDesigner.Commands.DeleteLayer((OpenGLDesigner.OpenGLDesigner)designer);
                cmd.selected = selected;

                designer.StartCommand(cmd);

                if (!cmd.Cancelled)
                {
                    foreach (var layer in selected)
                    {
                        layerManager.RemoveLayer(
                            layer, 
                            true, 
                            false);
                    }

                    designer.UndoRedo.ClearAllHistory();
                    designer.UI.SetUndoUI(false, null, false, null);
                }
            }
        }

        /// <summary>
        /// Selects and zooms to every entity on the layer whose ID the context menu stored in the
        /// button's Tag; an empty layer shows a short warning instead.
        /// </summary>
        private void BtnSelectLayer_Click(object sender, EventArgs e)
        {
            var item = sender as ButtonItem;

            if (item != null && item.Tag is Int32)
            {
                var layerID = (Int32)item.Tag;

                var entsOnLayer = designer.EntManager.GetAllEntities().Where(x => x.Layer == layerID);

                if (entsOnLayer.Count() > 0)
                {
                    OpenGLDesigner.Commands.Select cmd = new OpenGLDesigner.Commands.Select((OpenGLDesigner.OpenGLDesigner)designer);

                    designer.StartCommand(cmd);

                    cmd.QuickSelectZoom(entsOnLayer.ToList());
                }

                else
                {
                    designer.UI.ShowNotificationBar("No entities on selected layer", IXRARIX.BaseDesigner.AppUIController.NotificationType.Warning, IXRARIX.BaseDesigner.AppUIController.ShortNotificationTime, true);
                }
            }
        }

        /// <summary>
        /// Starts the RF connections command on the designer, which must be an OpenGLDesigner for
        /// the cast.
        /// </summary>
        private void btnReviewRF_Click(object sender, EventArgs e)
        {
            OpenGLDesigner.Commands.RFConnections cmd = new OpenGLDesigner.Commands.RFConnections((OpenGLDesigner.OpenGLDesigner)designer);

            designer.StartCommand(cmd);
        }

        /// <summary>
        /// Starts CalculateRF only while RF data is dirty or some device is not calculated;
        /// otherwise a click does nothing.
        /// </summary>
        private void btnCalculateRF_Click(object sender, EventArgs e)
        {

            if (designer.RFManager.Dirty || !designer.RFManager.AllDevicesCalced)
            {
                CalculateRF cmd = new CalculateRF((IXRARIX.OpenGLDesigner.OpenGLDesigner)designer);

                designer.StartCommand(cmd);
            }

        }

        /// <summary>
        /// Converts each selected non-system layer to global through the layer manager, then
        /// rebuilds so the local markers update.
        /// </summary>
        private void btnToGlobal_Click(object sender, EventArgs e)
        {
            foreach (Layer layer in GetAllSelectedLayers())
            {
                if (!layer.IsSystemLayer)
                {
                    LocalToGlobal(layer);
                }
            }
            InitializeLayers();
        }

        /// <summary>
        /// Unlinks each selected non-system layer and its children from the project's global
        /// layers, then rebuilds.
        /// </summary>
        private void btnToLocal_Click(object sender, EventArgs e)
        {
            foreach (Layer layer in GetAllSelectedLayers())
            {
                if (!layer.IsSystemLayer)
                {
                    GlobalToLocal(layer);
                }
            }
            InitializeLayers();
        }

        /// <summary>
        /// Adds a top-level local layer with a generated name, black colour, ByEntity colouring and
        /// ByLayer mode, makes it the active layer and rebuilds.
        /// </summary>
        private void btnAddLocalLayer_Click(object sender, EventArgs e)
        {
            var newLayer = layerManager.AddLayer(
              layerManager.GetNewLayerName(),
              Color.Black,
              BaseDesigner.Drawing.Layer.ColorModes.ByEntity,
              BaseDesigner.Drawing.Layer.Modes.ByLayer,
              null,
              false,
              -1,
              -1
              );
            layerManager.ActiveLayer = newLayer;
            InitializeLayers();
        }

        /// <summary>
        /// Adds the layer to the project's global layers; this design's local copy, found through
        /// FindLayerFromGlobal, becomes active, and if none is found the active layer stays as it
        /// was.
        /// </summary>
        private void btnAddGlobalLayer_Click(object sender, EventArgs e)
        {
            var newLayer = Project.Project.Instance.GlobalLayers.AddLayer(
              layerManager.GetNewLayerName(),
              Color.Black,
              BaseDesigner.Drawing.Layer.ColorModes.ByEntity,
              BaseDesigner.Drawing.Layer.Modes.ByLayer,
              null,
              false,
              -1,
              -1
              );

            layerManager.ActiveLayer = layerManager.FindLayerFromGlobal(newLayer.ID) ?? layerManager.ActiveLayer;

            InitializeLayers();
        }

        /// <summary>
        /// Adds a global child under the first selected layer's global layer; when that layer has
        /// no global counterpart no layer is created, but the parent is still set to ByLayer before
        /// the rebuild.
        /// </summary>
        private void btnAddGlobalChild_Click(object sender, EventArgs e)
        {
            Layer parent = GetFirstSelectedLayer();
            if (parent == null) return;

            var globalParent = Project.Project.Instance.GlobalLayers.FindLayer(parent.GlobalID, null);
            if (globalParent != null)
            {
                var newLayer = Project.Project.Instance.GlobalLayers.AddLayer(
                  layerManager.GetNewLayerName(),
                  Color.Black,
                  BaseDesigner.Drawing.Layer.ColorModes.ByEntity,
                  BaseDesigner.Drawing.Layer.Modes.ByLayer,
                  globalParent,
                  false,
                  -1,
                  -1
                  );

                layerManager.ActiveLayer = layerManager.FindLayerFromGlobal(newLayer.ID) ?? layerManager.ActiveLayer;
            }

            parent.Mode = Layer.Modes.ByLayer;

            InitializeLayers();
        }

        /// <summary>
        /// Adds a local child under the first selected non-system layer, makes it active, sets the
        /// parent to ByLayer and rebuilds; with no usable selection nothing happens.
        /// </summary>
        private void btnAddChild_Click(object sender, EventArgs e)
        {
            Layer parent = GetFirstSelectedLayer();
            if (parent == null) return;

            var newLayer = layerManager.AddLayer(
              layerManager.GetNewLayerName(),
              Color.Black,
              BaseDesigner.Drawing.Layer.ColorModes.ByEntity,
              BaseDesigner.Drawing.Layer.Modes.ByLayer,
              parent,
              false,
              -1,
              -1
              );
            layerManager.ActiveLayer = newLayer;
            parent.Mode = Layer.Modes.ByLayer;
            InitializeLayers();
        }

        /// <summary>
        /// Starts in-place editing of the first selected row; advTree1_AfterCellEdit and
        /// advTree1_AfterCellEditComplete apply or reject the new name.
        /// </summary>
        private void mRename_Click(object sender, EventArgs e)
        {
            if (advTree1.SelectedNodes.Count > 0)
            {
                advTree1.SelectedNodes[0].BeginEdit();
            }

        }

        /// <summary>
        /// Shows or hides the Entities column and recounts every time the toggle is turned on, so
        /// checking it again picks up entities added since.
        /// </summary>
        private void BtnShowCounts_CheckedChanged(object sender, EventArgs e)
        {
            colEntCount.Visible = showEntityCount = btnShowCounts.Checked;

            if (showEntityCount)
            {
                //create the count for counting items
                entCounts = ByLayerEntityCount();
            }

            InitializeLayers();
        }
        private void BtnByLayers_Click(object sender, EventArgs e)
        {
            LayerStateBtnHelper(Layer.Modes.ByLayer);
        }

        private void BtnShowLayer_Click(object sender, EventArgs e)
        {
            LayerStateBtnHelper(Layer.Modes.Editable);
        }

        private void BtnLockLayer_Click(object sender, EventArgs e)
        {
            LayerStateBtnHelper(Layer.Modes.Locked);
        }

        private void BtnHideLayer_Click(object sender, EventArgs e)
        {
            LayerStateBtnHelper(Layer.Modes.Hidden);
        }

        /// <summary>
        /// Hides the menu bar, collects the Int32 tags of the selected rows (only layer rows have
        /// them) and applies the mode to each; doRefresh false leaves the entity refresh to the
        /// caller.
        /// </summary>
        private void LayerStateBtnHelper(Layer.Modes mode, bool doRefresh = true)
        {
            contextMenuBarLayers.Hide();
            List<Int32> currentLayers = new List<Int32>();
            if (advTree1.SelectedNodes != null)
            {
                foreach (DevComponents.AdvTree.Node layerNode in advTree1.SelectedNodes)
                {
                    int tag;
                    if (layerNode.Tag is Int32)
                    {
                        tag = (int)layerNode.Tag;
                        
                        currentLayers.Add(tag);
                    }
                }
                ChangeLayerState(currentLayers, mode, doRefresh);
            }
        }

        /// <summary>
        /// Returns the layer of the row under the mouse point, or null when there is no row or its
        /// tag does not parse as an integer.
        /// </summary>
        private IXRARIX.BaseDesigner.Drawing.Layer GetLayerAtClick(MouseEventArgs e)
        {
            var node = advTree1.GetNodeAt(e.X, e.Y);
            if (node != null && node.Tag != null)
            {
                int layerID = -1;
                if (Int32.TryParse(node.Tag.ToString(), out layerID))
                {
                    return layerManager.GetLayer(layerID);
                }
            }
            return null;
            
        }

        #endregion
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Closing the popup hides the picker button again, whether or not a colour was picked.
        /// </summary>
        private void colorPickerButton2_PopupClose(object sender, EventArgs e)
        {
            colorPickerButton2.Visible = false;
        }

        /// <summary>
        /// Layout of the tree, toolbar and picker. Column order matches the cell order of layer
        /// rows; Styles[0] (elementStyle1) and Styles[1] (active) are what ApplyUserSettings and
        /// SetActiveLayerStyle use; MultiSelect and CellEdit are on, and DoubleClickTogglesNode is
        /// off so double-clicks only reach advTree1_DoubleClick.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewManagerPanel));
            this.advTree1 = new DevComponents.AdvTree.AdvTree();
            this.columnHeader1 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader2 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader3 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader4 = new DevComponents.AdvTree.ColumnHeader();
            this.colEntCount = new DevComponents.AdvTree.ColumnHeader();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.colorPickerButton2 = new DevComponents.DotNetBar.ColorPickerButton();
            this.active = new DevComponents.DotNetBar.ElementStyle();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.btnColorByEntity = new DevComponents.DotNetBar.ButtonItem();
            this.colorPickerButton1 = new DevComponents.DotNetBar.ColorPickerButton();
            this.sideToolBar = new DevComponents.DotNetBar.Bar();
            this.btnAddLayer = new DevComponents.DotNetBar.ButtonItem();
            this.addLocalLayer = new DevComponents.DotNetBar.ButtonItem();
            this.addGlobalLayer = new DevComponents.DotNetBar.ButtonItem();
            this.btnHideLayers = new DevComponents.DotNetBar.ButtonItem();
            this.btnIdentify = new DevComponents.DotNetBar.ButtonItem();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).BeginInit();
            this.advTree1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sideToolBar)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // advTree1
            this.advTree1.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.advTree1.BackgroundStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(231)))), ((int)(((byte)(227)))), ((int)(((byte)(231)))));
            this.advTree1.BackgroundStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(48)))));
            this.advTree1.BackgroundStyle.Class = "TreeBorderKey";
            this.advTree1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.advTree1.CellEdit = true;
            this.advTree1.Columns.Add(this.columnHeader1);
            this.advTree1.Columns.Add(this.columnHeader2);
            this.advTree1.Columns.Add(this.columnHeader3);
            this.advTree1.Columns.Add(this.columnHeader4);
            this.advTree1.Columns.Add(this.colEntCount);
            this.advTree1.ColumnStyleNormal = this.elementStyle1;
            this.advTree1.ColumnsVisible = false;
            this.advTree1.Controls.Add(this.colorPickerButton2);
            this.advTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advTree1.DoubleClickTogglesNode = false;
            this.advTree1.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
            this.advTree1.ExpandWidth = 16;
            this.advTree1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.advTree1.ForeColor = System.Drawing.Color.Black;
            this.advTree1.GridColumnLines = false;
            this.advTree1.Indent = 8;
            this.advTree1.KeyboardSearchEnabled = false;
            this.advTree1.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.advTree1.Location = new System.Drawing.Point(0, 29);
            this.advTree1.Margin = new System.Windows.Forms.Padding(0);
            this.advTree1.MultiSelect = true;
            this.advTree1.Name = "advTree1";
            this.advTree1.NodeHorizontalSpacing = 0;
            this.advTree1.NodeStyle = this.elementStyle1;
            this.advTree1.NodeStyleExpanded = this.elementStyle1;
            this.advTree1.PathSeparator = ";";
            this.advTree1.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.FullRowSelect;
            this.advTree1.Size = new System.Drawing.Size(245, 371);
            this.advTree1.Styles.Add(this.elementStyle1);
            this.advTree1.Styles.Add(this.active);
            this.advTree1.TabIndex = 0;
            this.advTree1.Text = "advTree1";
            this.advTree1.TileGroupLineColor = System.Drawing.Color.White;
            this.advTree1.AfterCellEdit += new DevComponents.AdvTree.CellEditEventHandler(this.advTree1_AfterCellEdit);
            this.advTree1.AfterCellEditComplete += new DevComponents.AdvTree.CellEditEventHandler(this.advTree1_AfterCellEditComplete);
            this.advTree1.SelectionChanged += new System.EventHandler(this.advTree1_SelectionChanged);
            this.advTree1.BeforeNodeSelect += new DevComponents.AdvTree.AdvTreeNodeCancelEventHandler(this.advTree1_BeforeNodeSelect);
            this.advTree1.BeforeNodeDrop += new DevComponents.AdvTree.TreeDragDropEventHandler(this.advTree1_BeforeNodeDrop);
            this.advTree1.DoubleClick += new System.EventHandler(this.advTree1_DoubleClick);
            this.advTree1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.advTree1_MouseClick);
            this.advTree1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.advTree1_MouseUp);
            // columnHeader1
            this.columnHeader1.CellsBackColor = System.Drawing.Color.White;
            this.columnHeader1.MinimumWidth = 32;
            this.columnHeader1.Name = "columnHeader1";
            this.columnHeader1.StretchToFill = true;
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width.Absolute = 125;
            // columnHeader2
            this.columnHeader2.CellsBackColor = System.Drawing.Color.White;
            this.columnHeader2.MinimumWidth = 24;
            this.columnHeader2.Name = "columnHeader2";
            this.columnHeader2.Text = "Editable";
            this.columnHeader2.Width.Absolute = 24;
            this.columnHeader2.Width.AutoSize = true;
            // columnHeader3
            this.columnHeader3.CellsBackColor = System.Drawing.Color.White;
            this.columnHeader3.MinimumWidth = 24;
            this.columnHeader3.Name = "columnHeader3";
            this.columnHeader3.Text = "Color Mode";
            this.columnHeader3.Width.Absolute = 24;
            this.columnHeader3.Width.AutoSize = true;
            // columnHeader4
            this.columnHeader4.CellsBackColor = System.Drawing.Color.White;
            this.columnHeader4.MinimumWidth = 24;
            this.columnHeader4.Name = "columnHeader4";
            this.columnHeader4.Text = "Is Local";
            this.columnHeader4.Width.Absolute = 24;
            this.columnHeader4.Width.AutoSize = true;
            // colEntCount
            this.colEntCount.Name = "colEntCount";
            this.colEntCount.Text = "Entities";
            this.colEntCount.Visible = false;
            this.colEntCount.Width.Absolute = 150;
            // elementStyle1
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            // colorPickerButton2
            this.colorPickerButton2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.colorPickerButton2.BackColor = System.Drawing.Color.Transparent;
            this.colorPickerButton2.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.colorPickerButton2.Image = ((System.Drawing.Image)(resources.GetObject("colorPickerButton2.Image")));
            this.colorPickerButton2.Location = new System.Drawing.Point(18, 60);
            this.colorPickerButton2.Margin = new System.Windows.Forms.Padding(0);
            this.colorPickerButton2.Name = "colorPickerButton2";
            this.colorPickerButton2.SelectedColorImageRectangle = new System.Drawing.Rectangle(2, 2, 12, 12);
            this.colorPickerButton2.Size = new System.Drawing.Size(42, 32);
            this.colorPickerButton2.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.colorPickerButton2.TabIndex = 0;
            this.colorPickerButton2.Visible = false;
            this.colorPickerButton2.SelectedColorChanged += new System.EventHandler(this.colorPickerButton2_SelectedColorChanged);
            this.colorPickerButton2.PopupOpen += new System.EventHandler(this.colorPickerButton2_PopupOpen);
            this.colorPickerButton2.PopupClose += new System.EventHandler(this.colorPickerButton2_PopupClose);
            this.colorPickerButton2.Leave += new System.EventHandler(this.colorPickerButton2_Leave);
            this.colorPickerButton2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.colorPickerButton2_MouseClick);
            // active
            this.active.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.active.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold);
            this.active.Name = "active";
            // buttonItem1
            this.buttonItem1.FixedSize = new System.Drawing.Size(40, 10);
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Text = "By Entity";
            // btnColorByEntity
            this.btnColorByEntity.FixedSize = new System.Drawing.Size(150, 24);
            this.btnColorByEntity.Image = global::IXRARIX.ControlsDesigner.Properties.Resources.Layer_ColorByEntity;
            this.btnColorByEntity.Name = "btnColorByEntity";
            this.btnColorByEntity.Text = "By Entity";
            // colorPickerButton1
            this.colorPickerButton1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.colorPickerButton1.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.colorPickerButton1.Image = ((System.Drawing.Image)(resources.GetObject("colorPickerButton1.Image")));
            this.colorPickerButton1.Location = new System.Drawing.Point(75, 66);
            this.colorPickerButton1.Name = "colorPickerButton1";
            this.colorPickerButton1.SelectedColorImageRectangle = new System.Drawing.Rectangle(2, 2, 12, 12);
            this.colorPickerButton1.Size = new System.Drawing.Size(37, 23);
            this.colorPickerButton1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.colorPickerButton1.TabIndex = 1;
            // sideToolBar
            this.sideToolBar.AccessibleDescription = "Bar1 (Bar1)";
            this.sideToolBar.AccessibleName = "Bar1";
            this.sideToolBar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.sideToolBar.AntiAlias = true;
            this.sideToolBar.CanMove = false;
            this.sideToolBar.CanUndock = false;
            this.sideToolBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sideToolBar.DockedBorderStyle = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.sideToolBar.DockSide = DevComponents.DotNetBar.eDockSide.Document;
            this.sideToolBar.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.sideToolBar.IsMaximized = false;
            this.sideToolBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnAddLayer,
            this.btnHideLayers,
            this.btnIdentify});
            this.sideToolBar.ItemSpacing = 3;
            this.sideToolBar.Location = new System.Drawing.Point(0, 0);
            this.sideToolBar.Margin = new System.Windows.Forms.Padding(0);
            this.sideToolBar.Name = "sideToolBar";
            this.sideToolBar.PaddingBottom = 0;
            this.sideToolBar.PaddingLeft = 5;
            this.sideToolBar.PaddingRight = 5;
            this.sideToolBar.PaddingTop = 0;
            this.sideToolBar.RoundCorners = false;
            this.sideToolBar.SingleLineColor = System.Drawing.Color.Transparent;
            this.sideToolBar.Size = new System.Drawing.Size(245, 29);
            this.sideToolBar.Stretch = true;
            this.sideToolBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.sideToolBar.TabIndex = 198;
            this.sideToolBar.TabStop = false;
            this.sideToolBar.Text = "Bar1";
            // btnAddLayer
            this.btnAddLayer.AutoExpandOnClick = true;
            this.btnAddLayer.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnAddLayer.Image = ((System.Drawing.Image)(resources.GetObject("btnAddLayer.Image")));
            this.btnAddLayer.Name = "btnAddLayer";
            this.btnAddLayer.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.addLocalLayer,
            this.addGlobalLayer});
            this.btnAddLayer.Text = "Add";
            this.btnAddLayer.Tooltip = "Add new layer and make it active";
            // addLocalLayer
            this.addLocalLayer.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.addLocalLayer.Name = "addLocalLayer";
            this.addLocalLayer.Text = "Local Layer";
            this.addLocalLayer.Tooltip = "Add new layer to this design and make it active";
            this.addLocalLayer.Click += new System.EventHandler(this.btnAddLocalLayer_Click);
            // addGlobalLayer
            this.addGlobalLayer.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.addGlobalLayer.Name = "addGlobalLayer";
            this.addGlobalLayer.Text = "Global Layer";
            this.addGlobalLayer.Tooltip = "Add new layer that is synced across project and make it active";
            this.addGlobalLayer.Click += new System.EventHandler(this.btnAddGlobalLayer_Click);
            // btnHideLayers
            this.btnHideLayers.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnHideLayers.CommandParameter = "";
            this.btnHideLayers.FixedSize = new System.Drawing.Size(60, 0);
            this.btnHideLayers.Image = ((System.Drawing.Image)(resources.GetObject("btnHideLayers.Image")));
            this.btnHideLayers.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.btnHideLayers.Name = "btnHideLayers";
            this.btnHideLayers.Text = "Hide";
            this.btnHideLayers.Tooltip = "Hide layers by selecting entities";
            this.btnHideLayers.Click += new System.EventHandler(this.btnHideLayers_Click);
            // btnIdentify
            this.btnIdentify.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnIdentify.CommandParameter = "";
            this.btnIdentify.FixedSize = new System.Drawing.Size(80, 0);
            this.btnIdentify.Image = ((System.Drawing.Image)(resources.GetObject("btnIdentify.Image")));
            this.btnIdentify.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.btnIdentify.Name = "btnIdentify";
            this.btnIdentify.Text = "Identify";
            this.btnIdentify.Tooltip = "Show all entities on a layer by clicking entities";
            this.btnIdentify.Click += new System.EventHandler(this.btnIdentify_Click);
            // tableLayoutPanel1
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.advTree1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.sideToolBar, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(245, 400);
            this.tableLayoutPanel1.TabIndex = 201;
            // ViewManagerPanel
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.Controls.Add(this.tableLayoutPanel1);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "ViewManagerPanel";
            this.Size = new System.Drawing.Size(245, 400);
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).EndInit();
            this.advTree1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sideToolBar)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        #endregion

        /// <summary>
        /// The button colorPickerButton2_PopupOpen adds to the picker popup; advTree1_MouseClick
        /// shows it for layer colours and hides it for legend colours.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem BtnByEntity;
        private DevComponents.DotNetBar.ContextMenuBar contextMenuBarLayers;
        private DevComponents.DotNetBar.ButtonItem contextMenuLayers;
        private DevComponents.DotNetBar.ButtonItem btnShowCounts;
        internal DevComponents.DotNetBar.ButtonItem mRename;
        private DevComponents.DotNetBar.ButtonItem btnAddChild;
        private DevComponents.DotNetBar.ButtonItem btnAddGlobalChild;
        internal DevComponents.DotNetBar.ButtonItem mDelete;
        private DevComponents.DotNetBar.ButtonItem btnByLayers;
        private DevComponents.DotNetBar.ButtonItem btnShowLayer;
        private DevComponents.DotNetBar.ButtonItem btnSelectLayer;
        private DevComponents.DotNetBar.ButtonItem btnLockLayer;
        private DevComponents.DotNetBar.ButtonItem btnHideLayer;
        private DevComponents.DotNetBar.ButtonItem btnToGlobal;
        private DevComponents.DotNetBar.ButtonItem btnToLocal;
        private DevComponents.DotNetBar.Separator sepLayer;
        private System.ComponentModel.IContainer components;

        #region Definition
        private DevComponents.AdvTree.AdvTree advTree1;
        private DevComponents.AdvTree.ColumnHeader columnHeader1;
        private DevComponents.AdvTree.ColumnHeader columnHeader2;
        private DevComponents.AdvTree.ColumnHeader columnHeader3;
        private DevComponents.DotNetBar.ColorPickerButton colorPickerButton2;
        private DevComponents.DotNetBar.ColorPickerButton colorPickerButton1;
        private ButtonItem buttonItem1;
        private ButtonItem btnColorByEntity;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        internal DevComponents.DotNetBar.Bar sideToolBar;
        internal DevComponents.DotNetBar.ButtonItem btnIdentify;
        internal DevComponents.DotNetBar.ButtonItem btnHideLayers;
        private ButtonItem btnAddLayer;
        private DevComponents.DotNetBar.ElementStyle active;
        private DevComponents.AdvTree.ColumnHeader colEntCount;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ButtonItem addLocalLayer;
        private ButtonItem addGlobalLayer;
        private DevComponents.AdvTree.ColumnHeader columnHeader4;

        /// <summary>
        /// Layer header from the latest build; the next InitializeLayers reads it before clearing
        /// the tree to save which layer rows were expanded.
        /// </summary>
        private DevComponents.AdvTree.Node layerNode;
        #endregion
    }
}
