/*
 * Lists the project's controls and luminaires as toolbox groups, searches products as the user
 * types, and starts designer commands that place, add or swap them. UpdateTools rebuilds the
 * groups from the product schedule; picks go through ToolSelected or StartPlaceFavoriteCommand,
 * which relabel products and start a PlaceOrientProduct command. Text of three or more characters
 * arms a 500 ms timer whose tick runs UpdateSearchResults, which fills the project, favorites and
 * database trees before FinishSearchResultsUpdate ends their batched updates. The key, mouse and
 * focus handlers share CurrentlyHighlightedNode and a few flags to move the highlight across trees
 * and keep results open.
 */
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Common;
using IXRARIX.Common.Extensions;
using IXRARIX.Common.WindowsControls;
using IXRARIX.ControlsDesigner.Commands;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.ControlsDesigner.Schedule;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.ProductSelection;
using IXRARIX.ProductSelection.PPServicePre;
using IXRARIX.Project;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using static IXRARIX.ProductSelection.ServiceEndpointController;


namespace IXRARIX.ControlsDesigner.SidePanels
{
    /// <summary>
    /// Builds on the base panel's txtSearch, pnlSearchResults, Tools, unusedProducts, favManager,
    /// mDelete and sort settings, and adds product lookups, labelling and placement on top of them.
    /// UpdateTools returns early while Designer is null, so nothing is built until
    /// SetToolboxDesigner supplies one.
    /// </summary>
    public class ProductsToolBoxPanel : BaseToolBoxPanel
    {
        /// <summary>
        /// Created once in the constructor and used by the selection dialog, the search additions
        /// and the product refreshes in this panel; after a successful addition its Tools
        /// collection is assigned back to this panel's Tools before the toolbox is rebuilt.
        /// </summary>
        private SelectionController sc;
        /// <summary>
        /// Rooted at the common products folder. It is the fallback when a catalog is not in the
        /// schedule (Btn_DoubleClick, PickCurrentDatabaseSearchResult), the source of offline
        /// search rows in CacheSearchResults, and is written by RefreshCachedProduct after a
        /// successful background refresh.
        /// </summary>
        LocalCacheController localCache;

        /// <summary>
        /// Marks search result nodes whose text IsDesignSelect accepts; loaded at 16 px in the
        /// constructor.
        /// </summary>
        public Image designSelectImage;
        /// <summary>
        /// An empty 16 by 16 bitmap given to every non-matching node, so that in a list with at
        /// least one match all node texts start at the same offset; a list with no match has its
        /// images removed by ClearNodeImages instead.
        /// </summary>
        public Image notDesignSelectImage;

        /// <summary>
        /// Debounce timer for typing: 500 ms interval, started by ShowPnlSearchResults or
        /// txtSearch_TextChanged and stopped by its own tick just before the search runs.
        /// </summary>
        private Timer txtSearchTimer;

        //This is used to allow for searching to resume when we accidentaly lost focus on the txtSearch control
        private Timer txtSearchLostFocusTimer;
        /// <summary>
        /// Set when text changes while txtSearchTimer is already running; the next tick only clears
        /// it, so the search waits one more interval. Example: keys at 0 ms and 300 ms; the tick at
        /// 500 ms clears the flag and the tick at 1000 ms runs the search, 700 ms after the last
        /// key.
        /// </summary>
        private bool RetimeTxtSearchTimer = false;
        /// <summary>
        /// Set by Tree_MouseDown and read by txtSearchLostFocusTimer_Tick: when true the tick gives
        /// focus back to txtSearch instead of hiding the results. Cleared in txtSearch_GotFocus, in
        /// that tick and whenever a result is picked.
        /// </summary>
        private bool DontHideSearchResults = false;

        //This is used to allow tree nodes to be colapsed and expanded while searching if necessarry
        private Node NodeToToggleExpanded = null;

        //These store the state of txtSearch for restoration after losing focus
        private int TxtSearchLastSelectedStart = 0;
        /// <summary>
        /// Both values are put back with txtSearch.Select in txtSearchLostFocusTimer_Tick, after
        /// focus has been returned.
        /// </summary>
        private int TxtSearchLastSelectedLength = 0;

        //This is used to keep track of the currently highlighted node in the search results
        private Node CurrentlyHighlightedNode = null;

        //This is used to cancel switching SelectedNodes when clicking on the filler Nodes
        private bool CancelNodeSelect = false;

        /// <summary>
        /// This is the end point controller for Pull
        /// </summary>
        ServiceEndpointController endPoint = new ServiceEndpointController();


        #region Component Designer generated code

        /// <summary>
        /// Assigned in the constructor, after InitializeComponent; both timers are created with it
        /// as their container, so Dispose(true) disposes them together.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion Component Designer generated code



        /// <summary>
        /// The timers held by components are disposed before the call is passed on to the base
        /// implementation; with disposing false only the base call runs.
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
        /// Items built and styled in InitializeComponent; their images come from the class resource
        /// file and their Text uses the library's HTML-like markup such as b and font tags.
        /// </summary>
        private DevComponents.DotNetBar.LabelItem labelItem1;
        private DevComponents.DotNetBar.Bar bar1;
        private DevComponents.DotNetBar.LabelItem labelItem5;
        private DevComponents.DotNetBar.ButtonItem buttonItem23;
        private DevComponents.DotNetBar.LabelItem labelItem8;
        private DevComponents.DotNetBar.LabelItem labelItem9;
        private DevComponents.DotNetBar.LabelItem labelItem10;
        private DevComponents.DotNetBar.LabelItem labelItem11;
        private DevComponents.DotNetBar.LabelItem labelItem12;
        private DevComponents.DotNetBar.LabelItem labelItem15;
        private ButtonItem buttonItem1;
        private ButtonItem buttonItem2;
        private ButtonItem buttonItem3;
        private ItemPanel itemPanel3;
        private ButtonItem buttonItem6;
        private ButtonItem buttonItem7;
        private ButtonItem buttonItem19;
        private ButtonItem buttonItem20;
        private ButtonItem buttonItem21;
        private ButtonItem buttonItem24;
        private ButtonItem buttonItem25;
        private ButtonItem buttonItem26;
        private ButtonItem buttonItem27;
        private ButtonItem buttonItem18;
        private ButtonItem buttonItem22;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductsToolBoxPanel));
            this.labelItem1 = new DevComponents.DotNetBar.LabelItem();
            this.bar1 = new DevComponents.DotNetBar.Bar();
            this.labelItem5 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem23 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem8 = new DevComponents.DotNetBar.LabelItem();
            this.labelItem9 = new DevComponents.DotNetBar.LabelItem();
            this.labelItem10 = new DevComponents.DotNetBar.LabelItem();
            this.labelItem11 = new DevComponents.DotNetBar.LabelItem();
            this.labelItem12 = new DevComponents.DotNetBar.LabelItem();
            this.labelItem15 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem3 = new DevComponents.DotNetBar.ButtonItem();
            this.itemPanel3 = new DevComponents.DotNetBar.ItemPanel();
            this.buttonItem6 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem7 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem18 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem19 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem20 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem21 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem22 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem24 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem25 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem26 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem27 = new DevComponents.DotNetBar.ButtonItem();
            this.resultPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(289, 4);
            // 
            // searchResults
            // 
            // 
            // 
            // 
            this.searchResults.BackgroundStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.searchResults.BackgroundStyle.Class = "ItemPanel";
            this.searchResults.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.searchResults.Size = new System.Drawing.Size(307, 295);
            // 
            // resultPanel
            // 
            // 
            // 
            // 
            this.resultPanel.Size = new System.Drawing.Size(323, 305);
            this.resultPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.resultPanel.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.resultPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.resultPanel.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.resultPanel.Style.CornerDiameter = 4;
            this.resultPanel.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.resultPanel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.resultPanel.Style.GradientAngle = 90;
            // 
            // propPanel
            // 
            this.propPanel.Size = new System.Drawing.Size(329, 621);
            // 
            // btnAddTools
            // 
            this.btnAddTools.Location = new System.Drawing.Point(29, 283);
            // 
            // txtSearch
            // 
            // 
            // 
            // 
            this.txtSearch.Border.BackColor = System.Drawing.Color.White;
            this.txtSearch.Border.BackColor2 = System.Drawing.Color.White;
            this.txtSearch.Border.BorderColor = System.Drawing.Color.White;
            this.txtSearch.Border.BorderColor2 = System.Drawing.Color.White;
            this.txtSearch.Border.BorderColorLight = System.Drawing.Color.White;
            this.txtSearch.Border.BorderColorLight2 = System.Drawing.Color.White;
            this.txtSearch.Border.Class = "TextBoxBorder";
            this.txtSearch.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSearch.Size = new System.Drawing.Size(274, 22);
            // 
            // btnCancelSearch
            // 
            this.btnCancelSearch.Location = new System.Drawing.Point(259, 4);
            // 
            // labelItem1
            // 
            this.labelItem1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.labelItem1.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem1.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem1.Name = "labelItem1";
            this.labelItem1.PaddingBottom = 1;
            this.labelItem1.PaddingLeft = 1;
            this.labelItem1.PaddingRight = 1;
            this.labelItem1.PaddingTop = 1;
            this.labelItem1.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem1.Text = "<b>Column</b>";
            // 
            // bar1
            // 
            this.bar1.AntiAlias = true;
            this.bar1.DockSide = DevComponents.DotNetBar.eDockSide.Top;
            this.bar1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.bar1.IsMaximized = false;
            this.bar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem5,
            this.buttonItem23});
            this.bar1.Location = new System.Drawing.Point(25, 627);
            this.bar1.Name = "bar1";
            this.bar1.PaddingBottom = 0;
            this.bar1.PaddingLeft = 0;
            this.bar1.PaddingRight = 0;
            this.bar1.PaddingTop = 0;
            this.bar1.Size = new System.Drawing.Size(211, 23);
            this.bar1.Stretch = true;
            this.bar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bar1.TabIndex = 0;
            this.bar1.TabStop = false;
            this.bar1.Text = "bar1";
            // 
            // labelItem5
            // 
            this.labelItem5.ForeColor = System.Drawing.Color.Black;
            this.labelItem5.Name = "labelItem5";
            this.labelItem5.Text = "<b>Controls</b>";
            // 
            // buttonItem23
            // 
            this.buttonItem23.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem23.Name = "buttonItem23";
            this.buttonItem23.Text = "Manage";
            // 
            // labelItem8
            // 
            this.labelItem8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.labelItem8.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem8.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem8.Name = "labelItem8";
            this.labelItem8.PaddingBottom = 1;
            this.labelItem8.PaddingLeft = 1;
            this.labelItem8.PaddingRight = 1;
            this.labelItem8.PaddingTop = 1;
            this.labelItem8.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem8.Stretch = true;
            this.labelItem8.Text = "<b>Controls</b>";
            // 
            // labelItem9
            // 
            this.labelItem9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.labelItem9.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem9.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem9.Name = "labelItem9";
            this.labelItem9.PaddingBottom = 1;
            this.labelItem9.PaddingLeft = 1;
            this.labelItem9.PaddingRight = 1;
            this.labelItem9.PaddingTop = 1;
            this.labelItem9.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem9.Text = "<b>Column</b>";
            // 
            // labelItem10
            // 
            this.labelItem10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.labelItem10.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem10.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem10.Name = "labelItem10";
            this.labelItem10.PaddingBottom = 1;
            this.labelItem10.PaddingLeft = 1;
            this.labelItem10.PaddingRight = 1;
            this.labelItem10.PaddingTop = 1;
            this.labelItem10.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem10.Stretch = true;
            this.labelItem10.Text = "<b>Controls</b>";
            // 
            // labelItem11
            // 
            this.labelItem11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.labelItem11.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem11.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem11.Name = "labelItem11";
            this.labelItem11.PaddingBottom = 1;
            this.labelItem11.PaddingLeft = 1;
            this.labelItem11.PaddingRight = 1;
            this.labelItem11.PaddingTop = 1;
            this.labelItem11.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem11.Stretch = true;
            this.labelItem11.Text = "<b>Controls</b>";
            // 
            // labelItem12
            // 
            this.labelItem12.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.labelItem12.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem12.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem12.Name = "labelItem12";
            this.labelItem12.PaddingBottom = 1;
            this.labelItem12.PaddingLeft = 1;
            this.labelItem12.PaddingRight = 1;
            this.labelItem12.PaddingTop = 1;
            this.labelItem12.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem12.Stretch = true;
            this.labelItem12.Text = "<b>Controls</b>";
            // 
            // labelItem15
            // 
            this.labelItem15.Name = "labelItem15";
            this.labelItem15.Text = "labelItem13";
            // 
            // buttonItem1
            // 
            this.buttonItem1.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem1.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem1.Image")));
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Text = "<b>A1 - 20RT5B 28T5</b><br/><font color=\'gray\'> SEMI-DIRECT, SC-0=1.2, SC-90=1.23<" +
    "/font>";
            // 
            // buttonItem2
            // 
            this.buttonItem2.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem2.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem2.Image")));
            this.buttonItem2.Name = "buttonItem2";
            this.buttonItem2.Text = "<b>A2 - 20RT5B 28T5</b><br/><font color=\'gray\'> SEMI-DIRECT, SC-0=1.2, SC-90=1.23<" +
    "/font>";
            // 
            // buttonItem3
            // 
            this.buttonItem3.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem3.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem3.Image")));
            this.buttonItem3.Name = "buttonItem3";
            this.buttonItem3.Text = "<b>A2 - CMPD</b><br/><font color=\'gray\'>CEILING MOUNT SENSOR</font>";
            // 
            // itemPanel3
            // 
            // 
            // 
            // 
            this.itemPanel3.BackgroundStyle.Class = "ItemPanel";
            this.itemPanel3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemPanel3.ContainerControlProcessDialogKey = true;
            this.itemPanel3.DragDropSupport = true;
            this.itemPanel3.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem6,
            this.buttonItem7});
            this.itemPanel3.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemPanel3.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.itemPanel3.Location = new System.Drawing.Point(64, 481);
            this.itemPanel3.Name = "itemPanel3";
            this.itemPanel3.ReserveLeftSpace = false;
            this.itemPanel3.Size = new System.Drawing.Size(200, 200);
            this.itemPanel3.TabIndex = 216;
            this.itemPanel3.Text = "itemPanel3";
            // 
            // buttonItem6
            // 
            this.buttonItem6.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem6.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem6.Image")));
            this.buttonItem6.Name = "buttonItem6";
            this.buttonItem6.Text = "<b>A2 - CMPD</b><br/><font color=\'gray\'>CEILING MOUNT SENSOR</font>";
            // 
            // buttonItem7
            // 
            this.buttonItem7.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem7.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem7.Image")));
            this.buttonItem7.Name = "buttonItem7";
            this.buttonItem7.Text = "<b>A1 - nCMPD</b><br/><font color=\'gray\'>WIRELESS WALL SITCH, LOAD CONTROLLER</fon" +
    "t>";
            // 
            // buttonItem18
            // 
            this.buttonItem18.CommandParameter = "";
            this.buttonItem18.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem18.Image")));
            this.buttonItem18.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem18.Name = "buttonItem18";
            this.buttonItem18.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem19,
            this.buttonItem20,
            this.buttonItem21});
            this.buttonItem18.Text = "Open in a new window";
            // 
            // buttonItem19
            // 
            this.buttonItem19.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem19.Image")));
            this.buttonItem19.Name = "buttonItem19";
            this.buttonItem19.Text = "Details";
            // 
            // buttonItem20
            // 
            this.buttonItem20.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem20.Image")));
            this.buttonItem20.Name = "buttonItem20";
            this.buttonItem20.Text = "List";
            // 
            // buttonItem21
            // 
            this.buttonItem21.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem21.Image")));
            this.buttonItem21.Name = "buttonItem21";
            this.buttonItem21.Text = "Thumbnail";
            // 
            // buttonItem22
            // 
            this.buttonItem22.CommandParameter = "";
            this.buttonItem22.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem22.Image")));
            this.buttonItem22.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem22.Name = "buttonItem22";
            this.buttonItem22.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem24,
            this.buttonItem25,
            this.buttonItem26});
            this.buttonItem22.Text = "Open in a new window";
            // 
            // buttonItem24
            // 
            this.buttonItem24.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem24.Image")));
            this.buttonItem24.Name = "buttonItem24";
            this.buttonItem24.Text = "Details";
            // 
            // buttonItem25
            // 
            this.buttonItem25.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem25.Image")));
            this.buttonItem25.Name = "buttonItem25";
            this.buttonItem25.Text = "List";
            // 
            // buttonItem26
            // 
            this.buttonItem26.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem26.Image")));
            this.buttonItem26.Name = "buttonItem26";
            this.buttonItem26.Text = "Thumbnail";
            // 
            // buttonItem27
            // 
            this.buttonItem27.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem27.Image")));
            this.buttonItem27.Name = "buttonItem27";
            this.buttonItem27.Text = "Details";
            // 
            // ProductsToolBoxPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ProductsToolBoxPanel";
            this.Size = new System.Drawing.Size(329, 662);
            this.resultPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            this.ResumeLayout(false);

        }

        
        /// <summary>
        /// Order of setup: InitializeComponent restyles the controls, then handlers are attached,
        /// icons loaded, useSymbols taken from user settings, the local cache opened, and finally
        /// the component container and both timers are created.
        /// </summary>
        public ProductsToolBoxPanel() : base()
        {
            // Resizes and restyles controls such as btnAdd, searchResults, resultPanel, propPanel
            // and txtSearch, and creates the label and button items declared above.
            InitializeComponent();
            sc = new SelectionController();
            sc.fromSchedule = false;
            // A click on the toolbox body closes an open result list; searchResults and
            // resultPanel map Enter to adding the checked results and Escape to ClearSearch.
            propPanel.Click += PropPanel_Click;
            searchResults.KeyDown += SearchResults_KeyDown;
            resultPanel.PreviewKeyDown += ResultPanel_PreviewKeyDown;

            // These handlers drive the type-ahead search: text changes start or restart the
            // debounce, focus loss arms the 1 ms timer, focus gain reopens the panel, and key
            // presses move the highlight.
            txtSearch.KeyDown += txtSearch_KeyDown;
            txtSearch.TextChanged += txtSearch_TextChanged;
            txtSearch.GotFocus += txtSearch_GotFocus;
            txtSearch.LostFocus += txtSearch_LostFocus;
            btnAddTools.Click += BtnAddTools_Click;
            this.btnAdd.Image = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("Find", 16);
            this.searchPDM = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("productwebsite", 16);
            this.searchProject = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("Controls", 16);
            designSelectImage = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("DesignSelect", 16);
            notDesignSelectImage = new Bitmap(16, 16);

            // useSymbols is the inverse of the user's ShowProductImages setting; with no settings
            // or user it keeps its previous value. UpdateTools reads the setting again, so a
            // change takes effect on the next rebuild.
            if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.User != null)
            {
                useSymbols = !Project.Project.Instance.settings.User.ShowProductImages;
            }
            // The cache works under CommonProductsPath, the same root CopyProductInfo copies
            // drawings from.
            localCache = new LocalCacheController(Project.Project.Instance.Properties.CommonProductsPath);

            components = new System.ComponentModel.Container();

            // 500 ms debounce; RetimeTxtSearchTimer explains how further typing delays the tick.
            txtSearchTimer = new Timer(components);
            txtSearchTimer.Interval = 500;
            txtSearchTimer.Tick += new EventHandler(txtSearchTimer_Tick);

            // Windows delivers WM_TIMER only when no other messages are waiting, so this tick runs
            // after the mouse press on a result tree that caused the focus loss has been handled
            // and has had the chance to set DontHideSearchResults.
            txtSearchLostFocusTimer = new Timer(components);
            //1ms based on https://github.com/dotnet/dotnet-api-docs/issues/1543
            txtSearchLostFocusTimer.Interval = 1;
            txtSearchLostFocusTimer.Tick += new EventHandler(txtSearchLostFocusTimer_Tick);
        }

        /// <summary>
        /// Enter and Escape while the result panel has focus: Enter adds every checked result
        /// through BtnAddTools_Click, Escape closes the search. Keys.Return and Keys.Enter share
        /// the value 13, so either test matches the same key.
        /// </summary>
        private void ResultPanel_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Enter)
            {
                BtnAddTools_Click(null, null);
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                ClearSearch();
                return;
            }
        }

        /// <summary>
        /// Adds every checked item in searchResults, then clears the search. The button is disabled
        /// for the loop because AddItemFromSearch calls Application.DoEvents, which would otherwise
        /// let a second click start another pass over the same items. Sender and arguments are
        /// unused, so the key handlers call it with nulls.
        /// </summary>
        private void BtnAddTools_Click(object sender, EventArgs e)
        {
            btnAddTools.Enabled = false;
            foreach (ButtonItem b in searchResults.Items)
            {
                AddItemFromSearch(b);
            }
            btnAddTools.Enabled = true;
            ClearSearch();
        }

        /// <summary>
        /// Adds one product from the checkbox list. Unchecked items, or any item while resultPanel
        /// is hidden, return null without work. Tag must be a searchItem; anything else makes the
        /// cast throw InvalidCastException.
        /// </summary>
        private ToolItem AddItemFromSearch(ButtonItem btn)
        {
            if (btn.Checked && resultPanel.Visible)
            {
                var OldName = btn.Text;
                // The suffix is painted before the blocking AddProduct call: Invalidate queues a
                // repaint and DoEvents processes it now. The original text is put back afterwards,
                // and the item is unchecked so a later pass skips it.
                btn.Text = btn.Text + " - Loading...";
                searchResults.Invalidate();
                Application.DoEvents();
                var ToolItem = AddProduct((searchItem)btn.Tag);
                btn.Checked = false;
                btn.Text = OldName;

                return ToolItem;
            }

            return null;
        }

        /// <summary>
        /// Overload for database tree picks; DoEvents lets queued painting, such as the cleared
        /// search box, run before the blocking AddProduct. Returns null when the product could not
        /// be added.
        /// </summary>
        private ToolItem AddItemFromSearch(searchItem item)
        {
            Application.DoEvents();
            var ToolItem = AddProduct(item);

            return ToolItem;
        }

        /// <summary>
        /// Clicking the toolbox body while the result list is open closes it; otherwise the click
        /// is ignored.
        /// </summary>
        private void PropPanel_Click(object sender, EventArgs e)
        {
            if (resultPanel.Visible)
            {
                ClearSearch();
                return;
            }
        }

        /// <summary>
        /// Same Enter and Escape mapping as ResultPanel_PreviewKeyDown, for when the item list
        /// itself has focus.
        /// </summary>
        private void SearchResults_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Enter)
            {
                BtnAddTools_Click(null, null);
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                ClearSearch();
                return;
            }
        }

        /// <summary>
        /// Handles a click on a search button. The button text is looked up as a catalog, first in
        /// the schedule, then in the local cache under UseLocalProductCache; a hit is placed
        /// directly with no category. On a miss the product is added from the search item, and a
        /// ToolItem without a Product leads to a connection check before anything is placed.
        /// HasSearchResults runs last on every path.
        /// </summary>
        private void Btn_DoubleClick(object sender, EventArgs e)
        {
            var Btn = (ButtonItem)sender;

            Product tool = Project.Project.Instance.ProductSchedule.GetProductByCatalog(Btn.Text, false);
            if (tool == null)
            {
                tool = localCache.GetProduct(Btn.Text, Project.Project.Instance.settings?.User?.UseLocalProductCache);
            }

            if (tool == null)
            {
                var ts = AddItemFromSearch(Btn);

                ClearSearch();
                if (ts != null)
                {
                    if (ts.Product == null)
                    {
                        // test ends true when the server is unreachable, with OfflineMode then
                        // switched on, or when OfflineMode was already on; only when both are
                        // false is the product-less ToolItem passed to ToolSelected.
                        bool test = !Project.Project.Instance.settings.IsOnline();
                        if (Project.Project.Instance != null && Project.Project.Instance.settings != null)
                        {
                            if (test)
                            {
                                Project.Project.Instance.settings.OfflineMode = true;
                            }
                            else
                            {
                                test = Project.Project.Instance.settings.OfflineMode;
                            }
                        }
                        if (test)
                        {
                            if (Designer != null)
                            {
                                Designer.UI.ShowMessageBox("Unable to select product", "Cannot connect to the server, changed to offline mode.", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                            }
                        }
                        else
                        {
                            // With no Product, ToolSelected runs ChooseTools or AddSymbol
                            // according to Tag, and for any other Tag its private overload
                            // receives null and calls AddSymbol.
                            ToolSelected(ts);
                        }
                    }
                    else
                    {
                        ToolSelected(ts);
                    }
                }
                else
                {
                    // ts is null when the button was not checked, when the result panel was
                    // hidden, or when AddProduct failed and has already shown its own
                    // notification.
                    if (Designer != null)
                    {
                        Designer.UI.ShowMessageBox("Unable to select product", "If the problem persist, send your file to Visual Support", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    }
                }
            }
            else
            {
                ClearSearch();
                ToolSelected(tool, null);
            }
            HasSearchResults();
        }

        /// <summary>
        /// Opens the favorites editor for the group whose name is in the menu button's Tag; unknown
        /// or empty group names do nothing. If the context menu's mDelete item carries a tree node
        /// tagged with a Product, that product is preselected in the editor.
        /// </summary>
        protected override void btnEditFavorites_Click(object sender, EventArgs e)
        {
            ButtonItem btn = sender as ButtonItem;
            if (btn != null && btn.Tag != null)
            {
                string grp = btn.Tag as string;
                if (grp != null && !string.IsNullOrEmpty(grp) && favManager.UserFavorties.ContainsKey(grp))
                {
                    FavoritesEditor dgn;
                    dgn = new FavoritesEditor(grp, "", -1, null);
                    dgn.Title = grp;
                    dgn.ApplyDesignerSettings(Project.Project.Instance.settings);
                    Designer.UI.RaiseActivateDesigner(dgn, Designer, null);
                    dgn.SetSchedule(grp);
                    if (mDelete.Tag != null)
                    {
                        Node nd = mDelete.Tag as Node;
                        if (nd != null)
                        {
                            Product p = nd.Tag as Product;
                            if (p != null)
                            {
                                dgn.SelectProduct(p);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A single click on a search button behaves exactly like a double click.
        /// </summary>
        private void searchResult_Click(object sender, EventArgs e)
        {
            Btn_DoubleClick(sender, null);
        }

        /// <summary>
        /// Full reload: tool groups are emptied first so UpdateTools rebuilds them from the
        /// schedule, then the panel groups and toolbox are redrawn and the filter reset to empty so
        /// every tool shows. While Designer is null UpdateTools does nothing and the groups stay
        /// empty.
        /// </summary>
        public override void LoadToolbox()
        {
            Tools.ToolGroups.Clear();
            UpdateTools();

            UpdatePanelsGroups();
            UpdateToolBox();
            SetFilter("");
        }

        /// <summary>
        /// Copies a product's .dwg files from the common products folder into the project's
        /// products folder under the same DataPath. Products without DataPath, or whose common
        /// folder does not exist, are skipped; a failure to create the target folder is reported
        /// and stops the copy.
        /// </summary>
        private void CopyProductInfo(Product tool)
        {
            if (!string.IsNullOrEmpty(tool.DataPath))
            {
                string fromPath = System.IO.Path.Combine(Project.Project.Instance.Properties.CommonProductsPath, tool.DataPath);
                string toPath = System.IO.Path.Combine(Project.Project.Instance.Properties.ProjectProductsPath, tool.DataPath);
                try
                {
                    FileIO.CreateAndValidateDirectory(toPath);
                }
                catch (Exception ex)
                {
                    Project.Project.Instance.ActiveDesigner.UI.HandleError("Product Information Not Copied", ex);
                    return;
                }
                if (Directory.Exists(fromPath))
                {
                    DirectoryInfo fromDirectory = new DirectoryInfo(fromPath);
                    DirectoryInfo toDirectory = new DirectoryInfo(toPath);
                    FileInfo[] fiFiles = fromDirectory.GetFiles("*.dwg", SearchOption.AllDirectories);
                    FileInfo[] fiFilesTo = toDirectory.GetFiles("*.dwg", SearchOption.AllDirectories);
                    // Copying is only attempted when the source has more .dwg files than the
                    // target, counting subfolders on both sides. Files are matched by name alone
                    // and copied into the top of toPath. Example: source a.dwg and sub\b.dwg,
                    // target a.dwg; 2 > 1, so b.dwg is copied to toPath\b.dwg. With equal counts
                    // nothing is copied, whatever the names.
                    if (fiFiles.Length > fiFilesTo.Length)
                    {
                        foreach (FileInfo fi in fiFiles)
                        {
                            bool exists = false;
                            foreach (FileInfo oFi in fiFilesTo)
                            {
                                if (fi.Name == oFi.Name)
                                {
                                    exists = true; 
                                    break; 
                                }
                            }
                            if (!exists)
                            {
                                try
                                {
                                    FileIO.CopyFile(fi.FullName, System.IO.Path.Combine(toPath, fi.Name));  
                                }
                                catch
                                {
                                    // Each file that fails to copy shows its own message box; the
                                    // loop then goes on with the next file.
                                    Designer.UI.ShowMessageBox("Product Information Not Copied", "Unable to copy all product information, you may need to go to schedule to update its information", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                }
                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for toolbox clicks. The placeholder items built in UpdateTools carry no
        /// Product and are told apart by Tag: addcontrol opens the selection dialog and addsymbol
        /// starts the add luminaire command. Everything else goes to the private overload with the
        /// item's Category, which decides relabelling.
        /// </summary>
        public override void ToolSelected(ToolItem tool)
        {
            if (tool.Product == null)
            {
                if (tool.Tag == "addcontrol")
                {
                    ChooseTools();
                    return;
                }
                else if (tool.Tag == "addsymbol")
                {
                    AddSymbol();
                    return;
                }
            }

            ToolSelected(tool.Product, tool.Category);
        }

        /// <summary>
        /// Places a favorite or cached product. A catalog already in the schedule reuses that
        /// schedule product, so its label, symbol and units stay as they are. Otherwise the copy
        /// may be relabelled and its 2D symbol rescaled from the favorite's units to the layout
        /// units. Products with an empty catalog skip both steps and are placed as copied.
        /// </summary>
        public override void StartPlaceFavoriteCommand(Product aProd)
        {
            // makes a copy of the product because the controller can modify it. We want to keep the original un modified
            // If it is a copy, we must perform these steps to get the right type

            Product product = Product.CopyProduct(-1, aProd);

            if (!string.IsNullOrEmpty(product.Catalog))
            {
                Product sProduct = Project.Project.Instance.ProductSchedule.GetProductByCatalog(product.Catalog, false);
                if (sProduct != null)
                {
                    product = sProduct;
                }
                else
                {
                    // shouldGetLabel starts as the inverse of btnUseSavedLbl and is also set when
                    // the saved label is already taken. Example: saved label C3 with the button
                    // checked keeps C3 unless the schedule already has a C3, in which case a new
                    // label is generated.
                    bool shouldGetLabel = !btnUseSavedLbl.Checked;
                    if (btnUseSavedLbl.Checked)
                    {
                        if (Project.Project.Instance.ProductSchedule.GetProductByLabel(product.Label) != null)
                        {
                            //the label already exists... behave as though the user picked use saved, but didn't know that already existed
                            shouldGetLabel = true;
                        }
                    }

                    if (shouldGetLabel)
                    {
                        if(product.Type == Product.ObjectType.Luminaire)
                        {
                            product.Label = Project.Project.Instance.ProductSchedule.GetNextLuminaireLabel();
                        }
                        else
                        {
                            //this will add a number if necessary to make the label unique
                            product.Label = ProductManager.ControlLabelFromCatalog(product.Manufacturer, product.Catalog, Project.Project.Instance.ProductSchedule.Items.ToList());
                        }                        
                    }

                    // Favorites without FavoriteProperties are treated as drawn in inches.
                    IXRARIX.BaseDesigner.Project.Units.Length favUnits = IXRARIX.BaseDesigner.Project.Units.Length.In;
                    IXRARIX.BaseDesigner.Products.FavoriteProperties fp = product.GetProperty<IXRARIX.BaseDesigner.Products.FavoriteProperties>();
                    if (fp != null)
                    {
                        favUnits = fp.Units;
                    }

                    if (favUnits != Project.Project.Instance.Units.LayoutUnits)
                    {
                        // scaleTo is one favorite unit expressed in layout units; every symbol and
                        // text entity is scaled by it about the origin in both directions. When
                        // the units already match this block is skipped.
                        double scaleTo = IXRARIX.BaseDesigner.Project.Units.ConvertTo(1, favUnits, Project.Project.Instance.Units.LayoutUnits);
                        foreach (var ent in product.Model2D.Symbol)
                        {
                            ent.Scale(new IXRARIX.BaseDesigner.Drawing.Vector3(0, 0, 0), scaleTo, scaleTo);
                        }
                        if (product.Model2DText != null)
                        {
                            foreach (var ent in product.Model2DText)
                            {
                                ent.Scale(new IXRARIX.BaseDesigner.Drawing.Vector3(0, 0, 0), scaleTo, scaleTo);
                            }
                        }
                    }
                }
            }

            // Requires Designer to be an OpenGLDesigner; any other type makes the cast throw.
            OpenGLDesigner.Commands.PlaceOrientProduct command = new OpenGLDesigner.Commands.PlaceOrientProduct((OpenGLDesigner.OpenGLDesigner)Designer);
            command.product = product;

            // The flag is set on whichever object is placed, which is the schedule product itself
            // when the catalog was found there.
            product.justLoadedFromFavorites = true;

            Designer.StartCommand(command);

            // After the command starts, the spec sheet is copied from the common application
            // folder, not the common products folder, into the project products folder under the
            // product's DataPath, when it exists there.
            if (!string.IsNullOrEmpty(product.SpecSheetFile) && !string.IsNullOrEmpty(product.DataPath))
            {
                var path = System.IO.Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, System.IO.Path.Combine(product.DataPath, product.SpecSheetFile));
                if (File.Exists(path))
                {
                    FileIO.CopyFile(path, System.IO.Path.Combine(Project.Project.Instance.Properties.ProjectProductsPath, System.IO.Path.Combine(product.DataPath, product.SpecSheetFile)));
                }

            }
        }

        /// <summary>
        /// Places a product chosen from the toolbox or the search. Drawing files are copied first,
        /// any running command is cancelled, and for the Controls and Luminaires categories a
        /// product not yet in the schedule gets a fresh label. A null category, as passed by search
        /// picks, keeps the label. Errors go to HandleError; a null product starts the add
        /// luminaire command.
        /// </summary>
        private void ToolSelected(Product product, string catagory = null)
        {
            if (product != null)
            {
                try
                {
                    CopyProductInfo(product);

                    Designer.CancelCurrentCommand();
                    if (catagory != null)
                    {
                        if ((catagory == "Controls" || catagory == "Luminaires"))
                        {
                            if (!Project.Project.Instance.ProductSchedule.Items.Contains(product))
                            {
                                if (product.Type == Product.ObjectType.Control)
                                {
                                    // A new control's label must be unique against both the
                                    // schedule and the unused toolbox products, so both lists are
                                    // gathered; a product already in one of them keeps its label.
                                    List<Product> allProducts = new List<Product>();
                                    List<int> controlIds = new List<int>();
                                    foreach (var p in Project.Project.Instance.ProductSchedule.GetSchedule())
                                    {
                                        allProducts.Add(p);
                                        controlIds.Add(p.SyncControlID);
                                    }
                                    foreach (ToolItem unused in Tools.ToolBoxPanel.unusedProducts)
                                    {
                                        allProducts.Add(unused.Product);
                                    }

                                    if (!allProducts.Contains(product))
                                    {
                                        product.Label = ProductManager.ControlLabelFromCatalog(product.Manufacturer, product.Catalog, allProducts.ToList());
                                    }
                                }
                                else if (product.Type == Product.ObjectType.Luminaire)
                                {
                                    // A luminaire whose catalog is lan in any letter case is
                                    // turned into a control labelled LAN; any other luminaire gets
                                    // the schedule's next luminaire label.
                                    if (product.Catalog.ToLower() == "lan")
                                    {
                                        product.Type = Product.ObjectType.Control;
                                        product.Label = "LAN";
                                    }
                                    else
                                    {
                                        product.Label = Project.Project.Instance.ProductSchedule.GetNextLuminaireLabel();
                                    }
                                }
                            }
                        }
                    }

                    OpenGLDesigner.Commands.PlaceOrientProduct command = new OpenGLDesigner.Commands.PlaceOrientProduct((OpenGLDesigner.OpenGLDesigner)Designer);
                    command.product = product;

                    // Inside a symbol group insert or internal drawing, the command runs only if
                    // SymbolGroupManager allows it for that drawing kind; otherwise a warning is
                    // shown and nothing is started.
                    bool shouldProceed = true;
                    if (Project.Project.Instance.SymGroupManager != null)
                    {
                        bool isDrawingInSGInserted = Project.Project.Instance.SymGroupManager.isDrawingGroupInsertDrawing(Designer.DesignerID);
                        bool isDrawingSGInternalDrawing = Project.Project.Instance.SymGroupManager.isDrawingGroupInternalDrawing(Designer.DesignerID);
                        if ((isDrawingInSGInserted || isDrawingSGInternalDrawing) && !IXRARIX.BaseDesigner.Project.SymbolGroupManager.CanExecuteCommand(command.Name, isDrawingInSGInserted))
                        {
                            shouldProceed = false;
                            Designer.UI.ShowNotificationBar($"Cannot perform this command while editing a symbol group{(isDrawingInSGInserted ? " insert" : "")}.", AppUIController.NotificationType.WARNING, AppUIController.StandardNotificationTime);
                        }
                    }

                    if (shouldProceed)
                    {
                        Designer.StartCommand(command);
                    }
                }
                catch (Exception ex)
                {
                    Designer.UI.HandleError("Cannot load a product.", ex, "ToolSelected");
                }
            }
            else
            {
                AddSymbol();
            }
        }

        /// <summary>
        /// Starts the command that adds default luminaire symbols; Designer must be a
        /// LayoutDesigner or the cast throws.
        /// </summary>
        private void AddSymbol()
        {
            AddLuminaire command = new AddLuminaire((LayoutDesigner)Designer);
            Designer.StartCommand(command);
        }

        /// <summary>
        /// Removes a tool from its group and, for Controls and for Luminaires items with a product,
        /// also removes the product from the schedule; Recent items are dropped from recentProducts
        /// and the toolbox saved. A group left empty is removed. isValid is cleared so the
        /// UpdateTools call that follows also rebuilds the panel groups.
        /// </summary>
        protected override void RemoveToolItem(ToolItem tool)
        {
            // Find the toolitem in the toolgroup
            foreach (ToolGroup tg in Tools.ToolGroups.ToList())
            {
                if (tg.Name == tool.Category)
                {
                    if (tg.Name == "Recent")
                    {
                        recentProducts.Remove(tool);
                        SaveToolbox();
                    }
                    if (tool.Product != null)
                    {
                        if (tool.Category == "Luminaires")
                        {
                            IXRARIX.Project.Project.Instance.ProductSchedule.RemoveItem(tool.Product.ID, false, true, true);
                        }
                    }
                    if (tg.Name == "Controls")
                    {
                        IXRARIX.Project.Project.Instance.ProductSchedule.RemoveItem(tool.Product.ID, false, true, true);
                    }
                    // The break after Remove is required because tg.Tools has just changed and
                    // this foreach cannot continue over it; the outer loop runs over a copy of
                    // ToolGroups for the same reason, since an emptied group is removed inside it.
                    foreach (ToolItem t in tg.Tools)
                    {
                        if (t == tool)
                        {
                            tg.Tools.Remove(tool);
                            if (tg.Tools.Count == 0)
                            {
                                // remove the toolgroup
                                Tools.ToolGroups.Remove(tg);
                            }
                            break;
                        }
                    }
                }
            }
            isValid = false;

            UpdateTools();
        }

        /// <summary>
        /// Builds the tools the first time a designer is supplied, since UpdateTools does nothing
        /// while Designer is null; later designer changes keep the existing groups once hasTools is
        /// true.
        /// </summary>
        public override void SetToolboxDesigner(IXRARIX.BaseDesigner.BaseDesigner myDesigner)
        {
            base.SetToolboxDesigner(myDesigner);
            if (!hasTools)
            {
                UpdateTools();
            }
        }

        /// <summary>
        /// Rebuilds the Controls and Luminaires groups from the schedule while keeping propPanel's
        /// scroll position. Each group starts with a non-removable placeholder (Add Control..., Add
        /// Luminaire...) that ToolSelected recognises by Tag, followed by the schedule products.
        /// Afterwards isValid is true and hasTools records whether any group exists.
        /// </summary>
        public override void UpdateTools()
        {
            if (Designer == null)
            {
                // don't do anything, designer isn't set yet
                return;
            }

            // g is groups.all and is not changed below, so both groups are rebuilt on each call
            // and the panel groups are refreshed at the end every time.
            groups g = groups.all;
            // Check if schedule changed, if so we need to rebuild groups
            if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.User != null)
            {
                useSymbols = !Project.Project.Instance.settings.User.ShowProductImages;
            }
            // Read before BegingUpdates and written back only when the scroll bar is visible, to
            // put the list back where it was after the groups are rebuilt.
            int ScrollPosition = propPanel.VerticalScroll.Value;
            ControlHelper.BegingUpdates(propPanel);

            int groupCount = Tools.ToolGroups.Count;

            List<ToolItem> tools = new List<ToolItem>();
            //this causes multiple  loops trough control products

            if (g == groups.all || g == groups.controls)
            {
                if (g == groups.controls)
                {
                    isValid = false;
                }
                ToolItem ti = new ToolItem()
                {
                    Name = "Add Control...",
                    Description = "Add control from advanced search",
                    Tag = "addcontrol",
                    CanRemove = false
                };
                tools.Add(ti);

                var controls = Project.Project.Instance.ProductSchedule.GetDesignQuantities(null, default(ProductManager.SortingType), true, false, false, false, true, false, true, true, true, false, true, true, false, false);
                // AddControlOrLuminaire sorts the counts, appends one ToolItem per product and
                // merges unused Control products into tools before the group is added.
                AddControlOrLuminaire(controls, "Controls", Product.ObjectType.Control, ref tools);

                AddToolGroup("Controls", tools, 0, false);
            }

            tools = new List<ToolItem>();
            if (g == groups.all || g == groups.luminaires)
            {
                // Any exception while collecting luminaires is swallowed, so the Luminaires group
                // is still added with whatever items were gathered, at least the placeholder.
                try
                {
                    ToolItem ti = new ToolItem();
                    ti.Name = "Add Luminaire...";
                    ti.Description = "Add default symbols from CAD file";
                    ti.Tag = "addsymbol";
                    ti.CanRemove = false;
                    tools.Add(ti);

                    var lums = Project.Project.Instance.ProductSchedule.GetDesignQuantities(null, default(ProductManager.SortingType), false, true, false, false, true, false, true, true, false, false, true, false, false, false);
                    AddControlOrLuminaire(lums, "Luminaires", Product.ObjectType.Luminaire, ref tools);

                }
                catch (Exception)
                {
                }

                // and the default symbols
                AddToolGroup("Luminaires", tools, 1, false);

            }


            // groupCount was taken before the rebuild, so a group appearing or disappearing also
            // triggers UpdatePanelsGroups.
            if (groupCount != Tools.ToolGroups.Count || isValid == false || g == groups.all)
            {
                UpdatePanelsGroups();
            }
            UpdateToolBox();
            if (propPanel.VerticalScroll.Visible)
            {
                propPanel.VerticalScroll.Value = ScrollPosition;
            }
            ControlHelper.EndUpdates(propPanel);
            isValid = true;
            hasTools = Tools.ToolGroups.Count > 0;

        }

        /// <summary>
        /// Turns product counts into ToolItems for one category and reconciles unusedProducts with
        /// the result. products.Sort() sets a base order that the stable LINQ OrderBy keeps among
        /// equal keys. PrimarySort Catalog groups by manufacturer, Category by category, anything
        /// else uses no group key; SecondarySort Label orders labels with CompoundStringCompare,
        /// Quantity orders by catalog text, and other values keep the Sort() order.
        /// </summary>
        private void AddControlOrLuminaire(List<ProductCount> products, string Category, Product.ObjectType type, ref List<ToolItem> tools)
        {
            products.Sort();
            if (PrimarySort == Sorting.Catalog)
            {
                switch (SecondarySort)
                {
                    case Sorting.Label:
                        products = products.OrderBy(x => x.Manufacturer).ThenBy(x => x.Label, new IXRARIX.Common.CompoundStringCompare()).ToList();
                        break;
                    case Sorting.Quantity:
                        products = products.OrderBy(x => x.Manufacturer).ThenBy(x => x.Catalog).ToList();
                        break;
                }
            }
            else if (PrimarySort == Sorting.Category)
            {
                switch (SecondarySort)
                {
                    case Sorting.Label:
                        products = products.OrderBy(x => x.Category).ThenBy(x => x.Label, new IXRARIX.Common.CompoundStringCompare()).ToList();
                        break;
                    case Sorting.Quantity:
                        products = products.OrderBy(x => x.Category).ThenBy(x => x.Catalog).ToList();
                        break;
                }
            }
            else
            {
                switch (SecondarySort)
                {
                    case Sorting.Label:
                        products = products.OrderBy(x => x.Label, new IXRARIX.Common.CompoundStringCompare()).ToList();
                        break;
                    case Sorting.Quantity:
                        products = products.OrderBy(x => x.Catalog).ToList();
                        break;
                }
            }
            foreach (var prod in products)
            {
                // Each item starts non-removable and tagged with the lower-case category (controls
                // or luminaires), which differs from the addcontrol and addsymbol tags of the
                // placeholders.
                ToolItem ti = new ToolItem();
                ti.CanRemove = false;
                ti.ID = prod.ProductID;
                ti.Name = prod.Label;
                if (prod.Catalog != null)
                {
                    ti.Description = prod.Catalog;
                }
                if (prod.Description != null)
                {
                    ti.LongDescription = prod.Description;
                }
                ti.Quantity = prod.Quantity;
                ti.Product = prod.product;
                ti.Tag = Category.ToLower();
                ti.Category = Category;
                // With useSymbols the thumbnail comes from the schedule; otherwise thumbnail.png
                // is read from the product's project folder. That path is built by plain
                // concatenation, so ProjectProductsPath and DataPath must each end with a
                // separator: root\ plus abc\ gives root\abc\thumbnail.png.
                if (useSymbols)
                {
                    Image thumb = Project.Project.Instance.ProductSchedule.GetThumbnail(ti.ID, true);
                    if (thumb != null)
                    {
                        ti.Image16x16 = ImageHelper.CreateThumbNail(thumb, 16);
                    }
                }
                else
                {
                    string path = Project.Project.Instance.Properties.ProjectProductsPath + prod.product.DataPath;
                    if (!string.IsNullOrEmpty(prod.product.DataPath) && Directory.Exists(path))
                    {

                        string fileName = path + "thumbnail.png";
                        if (File.Exists(fileName))
                        {
                            Image thumb = ImageHelper.LoadImageSafe(fileName);
                            ti.Image16x16 = ImageHelper.CreateThumbNail(thumb, 16);
                        }
                    }
                }

                tools.Add(ti);
            }

            // Unused products matching a listed product by catalog and label stay in
            // unusedProducts and are not added. Unmatched ones of this category are removed from
            // unusedProducts; unmatched ones of this product type from another category are added
            // here as removable items with no image. Removals are collected first because
            // unusedProducts is being enumerated.
            List<ToolItem> removals = new List<ToolItem>();
            foreach (ToolItem t in unusedProducts)
            {
                bool contains = false;
                foreach (ToolItem tool in tools.ToList())
                {
                    if (tool.Product != null && t.Product != null && tool.Product.Catalog == t.Product.Catalog && tool.Product.Label == t.Product.Label)
                    {
                        contains = true;
                        break;
                    }
                }
                if (!contains)
                {
                    if (t.Category == Category)
                    {
                        removals.Add(t);
                    }
                    else if (t.Product.Type == type)
                    {
                        // convert this tool into one of this type
                        t.Image16x16 = null;
                        t.CanRemove = true;
                        tools.Add(t);
                    }
                }
            }

            foreach (ToolItem t in removals)
            {
                unusedProducts.Remove(t);
            }
        }

        /// <summary>
        /// Opens the product selection dialog over the designer's form, seeded with the current
        /// search text. A non-null result means products were chosen: Tools is taken from sc and
        /// the toolbox rebuilt.
        /// </summary>
        public override void ChooseTools()
        {
            base.ChooseTools();
            var tools = sc.ShowSelectionDialog(Designer.ParentForm.Handle, Project.Project.Instance.settings, Project.Project.Instance.Properties.ProjectProductsPath, Project.Project.Instance.Properties.CommonProductsPath, Tools, txtSearch.Text);
            if (tools != null)
            {
                Tools = sc.Tools;
                UpdateTools();
                UpdatePanelsGroups();
                UpdateToolBox();
                // A single chosen product is placed at once; with several, they only appear in the
                // toolbox.
                if (tools.Count == 1)
                {
                    var command = new OpenGLDesigner.Commands.PlaceOrientProduct((OpenGLDesigner.OpenGLDesigner)Designer);
                    command.product = tools[0];
                    Designer.StartCommand(command);
                }
            }
            else
            if (!string.IsNullOrEmpty(sc.pathwayFilename))
            {
                // When the dialog returns no list but sc holds a pathway file name, that file is
                // imported instead.
                ImportPathwayProducts(sc.pathwayFilename);
            }
        }

        /// <summary>
        /// Adds a database search item to the project tools. On success sc.Tools becomes Tools, the
        /// toolbox is rebuilt and the status cleared; on failure an error notification names the
        /// catalog, the status text stays, and null is returned.
        /// </summary>
        public ToolItem AddProduct(searchItem searchItem)
        {
            Designer.UI.RaiseUpdateUIStatus1(String.Format("Adding product {0}...", searchItem.Catalog));

            var toolItem = sc.AddProductBySearch(Project.Project.Instance.settings, Project.Project.Instance.Properties.ProjectProductsPath, Project.Project.Instance.Properties.CommonProductsPath, Tools, searchItem);

            if (toolItem != null)
            {
                Tools = sc.Tools;
                UpdateTools();
                UpdatePanelsGroups();
                UpdateToolBox();
                Designer.UI.RaiseUpdateUIStatus1("");
                return toolItem;
            }
            else
            {
                Designer.UI.ShowNotificationBar("Cannot add " + searchItem.Catalog, AppUIController.NotificationType.ERROR);
                return toolItem;
            }
        }

        /// <summary>
        /// Looks the catalog up on the endpoint synchronously and adds only the first match, then
        /// copies its drawing files. Returns null when nothing matches or the addition fails.
        /// Unlike AddProduct it neither assigns Tools nor rebuilds the toolbox.
        /// </summary>
        public Product AddProductByCatalog(string catalog)
        {
            var catalogs = endPoint.GetCatalogSearchItems(catalog);
            if(catalogs != null && catalogs.Length > 0)
            {
                var toolItem = sc.AddProductBySearch(Project.Project.Instance.settings, Project.Project.Instance.Properties.ProjectProductsPath, Project.Project.Instance.Properties.CommonProductsPath, Tools, catalogs[0]);
                if (toolItem == null)
                {
                    return null;
                }
                CopyProductInfo(toolItem.Product);
                return toolItem.Product;
            }
            return null;
        }

        /// <summary>
        /// Reads a pathway file and starts placing it. The busy state is shown before the await and
        /// reset after it; a throwing ReadFile counts as failure rather than escaping, so the reset
        /// still runs. As an async void method it returns no task to observe, so the outer catch
        /// reports anything else through HandleError.
        /// </summary>
        public async void ImportPathwayProducts(string pathwayFilename)
        {
            try
            {
                Designer.UI.ShowNotificationBar("Loading Products...", AppUIController.NotificationType.INFO, 0, false);
                Designer.UI.ShowUIBusy(true, true);
                Designer.UseWaitCursor = true;
                bool success = false;
                var pathway = new PathwayController(pathwayFilename, Designer);
                try
                {
                    success = await pathway.ReadFile();
                }
                catch
                {
                    success = false;
                }

                // Busy state and notifications are reset on success and failure alike, before the
                // result is acted on.
                Designer.UI.CancelNotifications();
                Designer.UI.ShowUIBusy(false);
                Designer.UseWaitCursor = false;
                if (success)
                {
                    UpdateTools();
                    UpdatePanelsGroups();
                    UpdateToolBox();
                    Designer.UI.RaiseUpdateUIStatus1("Pathway Imported");

                    // The same PathwayController that read the file is handed to the command, so
                    // placement uses the data just loaded.
                    var command = new PlacePathway((OpenGLDesigner.OpenGLDesigner)Designer);
                    command.pathwayController = pathway;
                    Designer.StartCommand(command);
                }
                else
                {
                    Designer.UI.ShowNotificationBar("Unable to load any products", AppUIController.NotificationType.WARNING, AppUIController.StandardNotificationTime, false);
                }
            }
            catch (Exception ex)
            {
                Designer.UI.HandleError("Unable to load pathway file", ex);
            }
        }

        /// <summary>
        /// Refreshes every control in the given schedule from the server concurrently, regenerates
        /// their symbols, then reports how many succeeded. A null token from RegisterTask returns
        /// at once without refreshing; otherwise the finally block always passes the token to
        /// TaskComplete.
        /// </summary>
        protected override async Task RefreshAllProducts(ProductManager aSchedule)
        {
            var aToken = Project.Project.Instance.AsyncManager.RegisterTask("RefreshProducts");
            if (aToken == null)
            {
                return;
            }

            //since this is a method called in an async void, we are required to wrap this call in a try catch.
            //anything still thrown out of this try catch will be unhandled and will crash the app
            try
            {
                //copied from ProductRetrievedFromSearch, modified a bit to use multiple 
                List<Product> toRefreshFromServer = new List<Product>();
                // Only Control products are refreshed; luminaires in the schedule are left alone.
                toRefreshFromServer.AddRange(aSchedule.GetSchedule(Product.ObjectType.Control));

                List<Task> tasks = new List<Task>();
                ConcurrentDictionary<Product, Task<bool>> updateLog = new ConcurrentDictionary<Product, Task<bool>>();
#pragma warning disable 612, 618
                sc.projectProductsDir = Project.Project.Instance.Properties.ProjectProductsPath;
                Progress<ProductProgress> progress = new Progress<ProductProgress>();
                progress.ProgressChanged += AProgress_ProgressChanged;
#pragma warning restore 612, 618
                // Each refresh starts at once and is not awaited here; its task is stored in
                // updateLog for the summary, and a continuation applies the schedule's
                // PdmAttributes once it finishes. ResetDeviceProperties runs right after the
                // refresh starts, not after it completes.
                foreach (var product in toRefreshFromServer)
                {
                    Task<bool> test = sc.RefreshProductsFromPDMAsync(product, 
                    progress, 
                    true, 
                    true, 
                    true, 
                    false
                    , Project.Project.Instance.Properties.CommonProductsPath);
                    updateLog[product] = test;
                    product.ResetDeviceProperties();

                    Task task = test.ContinueWith(x => 
                    {
                        Project.Project.Instance.ProductSchedule.PdmAttributes?.SetProductAttributes(product);
                    });
                    if (task != null)
                    {
                        tasks.Add(task);
                    }
                }
                // Unwrap is needed because the continuation returns the regeneration Task; without
                // it the await would end as soon as regeneration started. The continuation runs
                // even if some attribute continuations faulted, since ContinueWith is given no
                // options.
                await Task.WhenAll(tasks.ToArray()).ContinueWith(t => RegenerateProductSymbols(aSchedule, toRefreshFromServer)).Unwrap();

                Designer.UI.RaiseUpdateUIStatus1("Summerizing update...");

                int successUpdateCount = 0;
                int unsuccessUpdateCount = 0;
                string unsuccessUpdateMessage = "";
                int songMethodCountToMax = 5;
                // Every refresh task has completed by now, so Result does not block; a refresh
                // that faulted makes Result throw and ends in the catch below. Only the first five
                // failures are named. Example: seven failures list five label and catalog lines
                // followed by a line with ..., while the status bar still reports 7.
                foreach (var product in updateLog.Keys)
                {
                    if (updateLog[product] != null && updateLog[product].Result)
                    {
                        successUpdateCount++;
                    }
                    else
                    {
                        unsuccessUpdateCount++;
                        if (unsuccessUpdateCount <= songMethodCountToMax) {
                            unsuccessUpdateMessage += $"{StringHelper.RemoveLineBreaks(product.Label)} - {StringHelper.RemoveLineBreaks(product.Catalog)}" + Environment.NewLine;
                            if(unsuccessUpdateCount == songMethodCountToMax) {
                                unsuccessUpdateMessage += " ... " + Environment.NewLine;
                            }
                        } 

                    }
                }


                if (unsuccessUpdateCount > 0)
                {
                    Designer.UI.RaiseUpdateUIStatus1($"Unable to Update: {unsuccessUpdateCount}, Updated: {successUpdateCount} product(s)");
                    Designer.UI.ShowMessageBox("Unable To Update Product(s)", "Could not refresh" + Environment.NewLine + unsuccessUpdateMessage + Environment.NewLine + "Unable to match catalog to database", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    Designer.UI.RaiseUpdateUIStatus1($"Updated: {successUpdateCount} product(s)");
                }
                
                // The favorites are saved and the toolbox redrawn after the summary; these steps
                // are skipped when anything above throws.
                Designer.UI.AddLogEntry("","FavoriteProductPDMRefresh");
                Designer.UI.AppCenterAddLogEntry("Favorite Product PDM Refresh", "Product Events");

                Project.Project.Instance.FavManager.SaveFavorites();

                UpdateToolBox();
            }
            catch (Exception ex)
            {
                Designer.UI.HandleError("Unable to update favorite group", ex);
            }
            finally
            {
                Project.Project.Instance.AsyncManager.TaskComplete(aToken);
            }

        }

        /// <summary>
        /// Helper function, which generates the symbol on each product and does so in an asynchronous manner to increase efficiency. Async version of the sequential RegenerateSymbols(Product)
        /// </summary>
        /// <param name="toRefreshFromServer"></param>
        /// <returns></returns>
        private async Task RegenerateProductSymbols(ProductManager aSchedule, List<Product> toRefreshFromServer)
        {
            // Registers its own task token, separate from the caller's; a null token skips
            // regeneration entirely and the caller goes on to the summary.
            var aToken = Project.Project.Instance.AsyncManager.RegisterTask("RegenerateProductSymbols");
            if (aToken == null)
            {
                return;
            }
            try
            {
                // products sharing a symbol file are generated sequentially, the others in parallel
                List<Product> sequentialgeneration = new List<Product>();
                // A product goes to the sequential list when any other product in the list has the
                // same non-null Model2DFile. Example: A and B use x.dwg, C uses y.dwg and D has
                // none; A and B are regenerated one after another, C and D in parallel. The
                // pairwise check costs n squared comparisons.
                foreach (Product product in toRefreshFromServer)
                {
                    string symb = product.Model2DFile;
                    if (symb != null)
                    {
                        foreach (Product assessProd in toRefreshFromServer)
                        {
                            if (assessProd != product)
                            {
                                if (assessProd.Model2DFile == symb)
                                {
                                    sequentialgeneration.Add(product);
                                    break;
                                }
                            }
                        }
                    }
                }

                Designer.UI.RaiseUpdateUIStatus1("Generating Synchronous symbols...");

                // Except leaves only products with a unique or missing symbol file for the
                // parallel pass.
                toRefreshFromServer = toRefreshFromServer.Except(sequentialgeneration).ToList();
                // The sequential products are regenerated synchronously on the current thread
                // before any parallel task is started.
                foreach (Product product in sequentialgeneration) {
                    aSchedule.RegenerateSymbols(product, true);
                }

                List<Task> refreshTasks = new List<Task>();

                Designer.UI.RaiseUpdateUIStatus1("Generating parallel symbols...");
                // Parallel.ForEach only launches the work: each body starts a Task.Run and records
                // it, and the lock is needed because the bodies add to the shared list
                // concurrently. The await below then waits for every regeneration.
                Parallel.ForEach(toRefreshFromServer, product =>
                {
                    Task refreshTask = Task.Run(() => aSchedule.RegenerateSymbols(product, true));
                    lock (refreshTasks)
                    {
                        refreshTasks.Add(refreshTask);
                    }
                });

                await Task.WhenAll(refreshTasks.Where(t => t != null));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Project.Project.Instance.AsyncManager.TaskComplete(aToken);
            }
        }

        /// <summary>
        /// Shows the luminaire editor modally over this panel with the given OK caption and
        /// place-after flag; the dialog is disposed when the using block ends, after its result is
        /// returned.
        /// </summary>
        protected override DialogResult ShowLuminaireEditor(Product lum, string OkText = "Save", bool placeAfter = false)
        {
            using (frmLuminaireDefine dlg = new frmLuminaireDefine(Designer))
            {
                dlg.SetLuminaire(lum);
                dlg.SetOKText(OkText);

                dlg.PlaceAfterAdd = placeAfter;

                return dlg.ShowDialog(this);
            }
        }

        /// <summary>
        /// Replaces the 2D symbol of project controls with the symbol of favorites sharing their
        /// catalog, compared case-insensitively. The source is one product when the context menu's
        /// mDelete item carries a product node, otherwise every control in the clicked favorites
        /// node and its children. Undo history is cleared and the project marked dirty afterwards.
        /// Nothing happens without an active designer or favorites.
        /// </summary>
        protected override void BtnSwapSymbols_Click(object sender, EventArgs e)
        {
            if (Project.Project.Instance.ActiveDesigner == null || favManager == null
                || favManager.UserFavorties == null)
            {
                return;
            }

            ButtonItem btn = sender as ButtonItem;
            if (btn != null && btn.Tag != null)
            {
                Node favNode = btn.Tag as Node;
                if (favNode != null)
                {
                    #region collect the favorite products
                    Dictionary<string, Product> favProdsDict = new Dictionary<string, Product>();

                    //save right click time if available
                    bool singleProductChecked = false;
                    // A right-clicked product needs a catalog, since matching is by catalog;
                    // without one a warning is shown and nothing is swapped.
                    if (mDelete.Tag != null)
                    {
                        Node nd = mDelete.Tag as Node;
                        if (nd != null)
                        {
                            Product p = nd.Tag as Product;
                            if (p != null)
                            {
                                if (string.IsNullOrWhiteSpace(p.Catalog))
                                {
                                    Project.Project.Instance.ActiveDesigner.UI.ShowNotificationBar("This favorite product has no catalog.", AppUIController.NotificationType.WARNING, AppUIController.StandardNotificationTime);
                                    return;
                                }
                                singleProductChecked = true;
                                favProdsDict.Add(p.Catalog.ToLowerInvariant(), p);
                            }
                        }
                    }

                    // The whole favorites subtree is walked only when no single product was taken.
                    if (!singleProductChecked)
                    {
                        GetFavSwapGetProductsWalk(favNode, ref favProdsDict);
                    }

                    // Nothing to swap: no control with a catalog was found among the chosen
                    // favorites.
                    if (favProdsDict.Keys.Count <= 0)
                    {
                        Project.Project.Instance.ActiveDesigner.UI.ShowNotificationBar("There are no controls in the selected favorites list.", AppUIController.NotificationType.WARNING, AppUIController.StandardNotificationTime);
                        return;
                    }
                    #endregion

                    #region collect project controls that match the favorite catalog
                    // Maps each matching project control to the favorite whose symbol it will get;
                    // non-control products and products without a catalog are never swapped.
                    ConcurrentDictionary<Product, Product> projectFavProdsDict = new ConcurrentDictionary<Product, Product>();
                    foreach (Product prod in Project.Project.Instance.ProductSchedule.Items)
                    {
                        if (prod.Type == Product.ObjectType.Control && !string.IsNullOrWhiteSpace(prod.Catalog))
                        {
                            string prodCatLower = prod.Catalog.ToLowerInvariant();
                            if (favProdsDict.ContainsKey(prodCatLower))
                            {
                                projectFavProdsDict.TryAdd(prod, favProdsDict[prodCatLower]);
                            }
                        }
                    }
                    // No project control shares a catalog with the chosen favorites; the message
                    // depends on whether one product or a whole list was used.
                    if (projectFavProdsDict.Keys.Count <= 0)
                    {
                        if (singleProductChecked)
                        {
                            Project.Project.Instance.ActiveDesigner.UI.ShowNotificationBar("There are no controls in the project currently whose catalog matches the selected favorite.", AppUIController.NotificationType.WARNING, AppUIController.StandardNotificationTime);
                        }
                        else
                        {
                            Project.Project.Instance.ActiveDesigner.UI.ShowNotificationBar("There are no controls in the project currently whose catalog matches with those in the selected favorites list.", AppUIController.NotificationType.WARNING, AppUIController.StandardNotificationTime);
                        }
                        return;
                    }
                    #endregion

                    // The save prompt comes before any change, since the swap ends by clearing
                    // undo history.
                    if (Project.Project.Instance.IsDirty)
                    {
                        Project.Project.Instance.UI.RaiseSaveProjectPrompt("Would you like to save before swapping symbols?  This cannot be undone.");
                    }
                    Project.Project.Instance.ActiveDesigner.CancelCurrentCommand();

                    HashSet<IXRARIX.BaseDesigner.Project.BaseDesignerData> layoutsOrGroupsWithProducts = new HashSet<IXRARIX.BaseDesigner.Project.BaseDesignerData>();

                    #region update symbols
                    foreach (Product prod in projectFavProdsDict.Keys)
                    {
                        // Favorites without a Model2D leave the project product unchanged. Model2D
                        // is deep-copied, while the file, layers and text fields are assigned as
                        // they are, and the cached thumbnail for the product is cleared.
                        if (projectFavProdsDict[prod].Model2D != null)
                        {
                            //update the symbol
                            prod.Model2D = projectFavProdsDict[prod].Model2D.DeepCopy() as IXRARIX.BaseDesigner.Drawing.BlockDefinition;
                            prod.Model2DFile = projectFavProdsDict[prod].Model2DFile;
                            prod.Model2DLayers = projectFavProdsDict[prod].Model2DLayers;
                            prod.Model2DText = projectFavProdsDict[prod].Model2DText;
                            prod.Model2dTextContent = projectFavProdsDict[prod].Model2dTextContent;

                            Project.Project.Instance.ProductSchedule.ClearThumbnail(prod.ID);

                            #region refresh product inserts in layouts or symbol groups
                            // Every insert of this product ID in every layout and symbol group is
                            // flagged for refresh and its Label attribute moved back to the top
                            // right; each designer data is recorded once in the set for the
                            // refresh pass below.
                            foreach (IXRARIX.BaseDesigner.Project.BaseDesignerData dd in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
                            {
                                var pis = dd.EntMgr.GetProductsByProductID(prod.ID);
                                foreach (var pi in pis)
                                {
                                    pi.refreshSymbol = true;
                                    pi.ResetLableLocation("Label", IXRARIX.BaseDesigner.Drawing.BlockAttribute.Position.TopRight);
                                }
                                layoutsOrGroupsWithProducts.Add(dd);
                            }
                            #endregion
                        }
                    }

                    // ForceSymbolUpdate is set before CheckProductsForRefreshFlag runs on each
                    // collected designer data.
                    Project.Project.Instance.ProductSchedule.ForceSymbolUpdate = true;
                    foreach (IXRARIX.BaseDesigner.Project.BaseDesignerData dd in layoutsOrGroupsWithProducts)
                    {
                        dd.EntMgr.CheckProductsForRefreshFlag();
                    }
                    #endregion

                    Project.Project.Instance.ActiveDesigner.RefreshDesigner();
                    // Undo history is cleared and the undo UI disabled, matching the prompt's
                    // warning that the swap cannot be undone.
                    Project.Project.Instance.ActiveDesigner.UndoRedo.ClearAllHistory();
                    Project.Project.Instance.ActiveDesigner.UI.SetUndoUI(false, null);
                    Project.Project.Instance.IsDirty = true;
                    Project.Project.Instance.UI.SetIsDirty();
                    if (singleProductChecked)
                    {
                        Project.Project.Instance.ActiveDesigner.UI.ShowNotificationBar(string.Format("Swapped the symbol for the selected product.", projectFavProdsDict.Keys.Count), AppUIController.NotificationType.INFO, AppUIController.StandardNotificationTime);
                    }
                    else
                    {
                        Project.Project.Instance.ActiveDesigner.UI.ShowNotificationBar(string.Format("Swapped the symbols for {0} products.", projectFavProdsDict.Keys.Count), AppUIController.NotificationType.INFO, AppUIController.StandardNotificationTime);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first walk of a favorites tree: a node whose Tag is a group name contributes that
        /// group's controls with a catalog, keyed by lower-case catalog, and then each child node
        /// is walked. The first product seen for a catalog is kept. Example: group A holds XY-1 and
        /// its child group B holds xy-1; A's product is stored.
        /// </summary>
        private void GetFavSwapGetProductsWalk(Node node, ref Dictionary<string, Product> favProdsDict)
        {
            var tag = node.Tag as string;
            if (tag != null && favManager != null && favManager.UserFavorties != null)
            {
                if (this.favManager.UserFavorties.ContainsKey(tag))
                {
                    foreach (Product prod in this.favManager.UserFavorties[tag].Items)
                    {
                        if (prod.Type == Product.ObjectType.Control && !string.IsNullOrWhiteSpace(prod.Catalog))
                        {
                            string prodCatLower = prod.Catalog.ToLowerInvariant();
                            if (!favProdsDict.ContainsKey(prodCatLower))
                            {
                                favProdsDict.Add(prodCatLower, prod);
                            }
                        }
                    }
                }
            }

            if (node.Nodes != null)
            {
                foreach (var subNodeObj in node.Nodes)
                {
                    Node subNode = subNodeObj as Node;
                    if (subNode != null)
                    {
                        GetFavSwapGetProductsWalk(subNode, ref favProdsDict);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the result panel. When the panel has not been built yet a fresh search is forced
        /// whatever UpdateSearchRequired says, and the tree handlers are attached once after the
        /// base call. A fresh search clears the highlight and starts the debounce timer; with
        /// false, as from txtSearch_GotFocus, the panel is only shown again.
        /// </summary>
        public override void ShowPnlSearchResults(bool UpdateSearchRequired = true)
        {
            bool SearchPnlInitRequired = pnlSearchResults == null;

            if (UpdateSearchRequired || SearchPnlInitRequired)
            {
                CurrentlyHighlightedNode = null;

                base.ShowPnlSearchResults(true);
                // While the timer runs, one more interval is requested instead of restarting it,
                // as in TextChanged.
                if (txtSearchTimer.Enabled)
                {
                    RetimeTxtSearchTimer = true;
                }
                else
                {
                    txtSearchTimer.Enabled = true;
                    // Only when the timer is newly started are the in-progress look and the panel
                    // text updated.
                    pnlSearchResults.UpdateInProgressAppearance();
                    pnlSearchResults.UpdatePanelText();
                }
            }
            else
            {
                base.ShowPnlSearchResults(false);
            }

            if (SearchPnlInitRequired)
            {
                // Only on the first build, so the tree handlers are not attached twice.
                AddEventsAfterInitializingResultsPnl();
            }
        }

        /// <summary>
        /// Keyboard handling while txtSearch has focus. Enter picks the highlighted result; Up and
        /// Down move within the current tree; Left and Right move to the neighbouring column on the
        /// same row; Escape clears the text and hides the panel. With nothing highlighted yet, any
        /// arrow highlights the first visible node of the leftmost expanded tree.
        /// </summary>
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Enter)
            {
                if (SearchResultsShown)
                {
                    e.Handled = true;
                    PickCurrentSearchResult();
                    return;
                }
            }

            if (e.KeyCode == Keys.Down)
            {
                if (SearchResultsShown)
                {
                    if (CurrentlyHighlightedNode == null)
                    {
                        // With no tree returned, the key does nothing.
                        var track = pnlSearchResults.GetLeftmostExpandedTree();
                        if (track != null)
                        {
                            //First preserve the scroll bar positions
                            //These settings need preserved because selecting a node
                            //will scroll the tree to the selected node automatically
                            Point OldScrollBarPos = track.AutoScrollPosition;

                            if (track.Nodes.Count > 0)
                            {
                                CurrentlyHighlightedNode = track.GetFirstVisibleNode();
                                track.SelectedNode = CurrentlyHighlightedNode;
                            }

                            if (track.AutoScrollPosition != OldScrollBarPos)
                            {
                                track.UpdateAutoScrollPositions();
                            }
                        }
                    }
                    else
                    {
                        // If the highlighted node no longer belongs to a SyncedAdvTree, the key
                        // does nothing.
                        var TreeWeAreIn = CurrentlyHighlightedNode.TreeControl as SyncedAdvTree;
                        if (TreeWeAreIn != null)
                        {
                            //First preserve the scroll bar positions
                            //These settings need preserved because selecting a node
                            //will scroll the tree to the selected node automatically
                            Point OldScrollBarPos = TreeWeAreIn.AutoScrollPosition;

                            // Down stops at the last real row: a null or filler next node leaves
                            // the highlight where it is.
                            Node NextHighlightRow = TreeWeAreIn.GetNextVisibleNode(CurrentlyHighlightedNode);
                            //Confirm it is okay to highlight the Node we want to
                            if (NextHighlightRow != null && !TreeWeAreIn.IsFillerNode(NextHighlightRow))
                            {
                                TreeWeAreIn.SelectedNode = NextHighlightRow;
                                CurrentlyHighlightedNode = NextHighlightRow;
                            }

                            //Reset the scroll bars after the selecting of the Node
                            //triggered scrolling behaviors
                            //This check is also done to stop scroll bar flicker
                            if (TreeWeAreIn.AutoScrollPosition != OldScrollBarPos)
                            {
                                TreeWeAreIn.UpdateAutoScrollPositions();
                            }
                        }
                    }
                }
            }
            else if (e.KeyCode == Keys.Up)
            {
                if (SearchResultsShown)
                {
                    if (CurrentlyHighlightedNode == null)
                    {
                        var track = pnlSearchResults.GetLeftmostExpandedTree();
                        if (track != null)
                        {
                            //First preserve the scroll bar positions
                            //These settings need preserved because selecting a node
                            //will scroll the tree to the selected node automatically
                            Point OldScrollBarPos = track.AutoScrollPosition;

                            if (track.Nodes.Count > 0)
                            {
                                CurrentlyHighlightedNode = track.GetFirstVisibleNode();
                                track.SelectedNode = CurrentlyHighlightedNode;
                            }

                            if (track.AutoScrollPosition != OldScrollBarPos)
                            {
                                track.UpdateAutoScrollPositions();
                            }
                        }
                    }
                    else
                    {
                        var TreeWeAreIn = CurrentlyHighlightedNode.TreeControl as SyncedAdvTree;
                        if (TreeWeAreIn != null)
                        {
                            //First preserve the scroll bar positions
                            //These settings need preserved because selecting a node
                            //will scroll the tree to the selected node automatically
                            Point OldScrollBarPos = TreeWeAreIn.AutoScrollPosition;

                            // Up has no filler test; it moves to any previous visible node and
                            // stops only at the top.
                            Node NextHighlightRow = TreeWeAreIn.GetPreviousVisibleNode(CurrentlyHighlightedNode);
                            if (NextHighlightRow != null)
                            {
                                //Confirm it is okay to highlight the Node we want to
                                TreeWeAreIn.SelectedNode = NextHighlightRow;
                                CurrentlyHighlightedNode = NextHighlightRow;
                            }

                            //Reset the scroll bars after the selecting of the Node
                            //triggered scrolling behaviors
                            //This check is also done to stop scroll bar flicker
                            if (TreeWeAreIn.AutoScrollPosition != OldScrollBarPos)
                            {
                                TreeWeAreIn.UpdateAutoScrollPositions();
                            }
                        }
                    }
                }
            }
            else if (e.KeyCode == Keys.Right)
            {
                if (SearchResultsShown)
                {
                    //turn off the key for good measure to stop inadvertant cursor movement
                    //https://stackoverflow.com/questions/2506821/how-to-suppress-the-sound-alert-when-in-key-down-event-of-arrow-is-pressed/3692753#3692753
                    //https://docs.devexpress.com/WindowsForms/401487/common-features/keyboard-locales
                    e.Handled = true;

                    if (CurrentlyHighlightedNode == null)
                    {
                        var track = pnlSearchResults.GetLeftmostExpandedTree();
                        if (track != null)
                        {
                            //First preserve the scroll bar positions
                            //These settings need preserved because selecting a node
                            //will scroll the tree to the selected node automatically
                            Point OldScrollBarPos = track.AutoScrollPosition;

                            if (track.Nodes.Count > 0)
                            {
                                CurrentlyHighlightedNode = track.GetFirstVisibleNode();
                                track.SelectedNode = CurrentlyHighlightedNode;
                            }

                            if (track.AutoScrollPosition != OldScrollBarPos)
                            {
                                track.UpdateAutoScrollPositions();
                            }
                        }
                    }
                    else
                    {
                        var RightTree = pnlSearchResults.GetTreeToRight(CurrentlyHighlightedNode.TreeControl as SyncedAdvTree);
                        var CurrentTree = CurrentlyHighlightedNode.TreeControl as SyncedAdvTree;
                        if (RightTree != null && CurrentTree != null)
                        {
                            //First preserve the scroll bar positions
                            //These settings need preserved because selecting a node
                            //will scroll the tree to the selected node automatically
                            Point OldScrollBarPos = RightTree.AutoScrollPosition;

                            //Fill the Gap with blank Nodes if necessary
                            if (RightTree.GetVisibleNodeCount() == CurrentTree.GetVisibleNodeCount())
                            {
                                // Right moves only when both trees have the same visible node
                                // count, and the highlight keeps its visible row index. Example:
                                // row 3 in the project column maps to row 3 in the column to its
                                // right; if that row is a filler or missing, the last visible node
                                // of that column is used instead. With different counts the key
                                // does nothing.
                                Node NextHighlightRow = RightTree.GetNodeFromVisibleIndex(CurrentTree.GetVisibleNodeIndex(CurrentlyHighlightedNode));
                                //Confirm it is okay to highlight the Node we want to
                                if (NextHighlightRow == null || (RightTree.IsFillerNode(NextHighlightRow)))
                                {
                                    NextHighlightRow = RightTree.GetLastVisibleNode();
                                }

                                // The highlight changes columns by clearing the old tree's
                                // selection and selecting the mapped node in the new one, so only
                                // one column shows a selected row.
                                CurrentTree.SelectedNode = null;
                                CurrentlyHighlightedNode = NextHighlightRow;
                                RightTree.SelectedNode = NextHighlightRow;
                            }

                            //Reset the scroll bars after the selecting of the Node
                            //triggered scrolling behaviors
                            //This check is also done to stop scroll bar flicker
                            if (RightTree.AutoScrollPosition != OldScrollBarPos)
                            {
                                RightTree.UpdateAutoScrollPositions();
                            }
                        }
                    }
                }
            }
            else if (e.KeyCode == Keys.Left)
            {
                if (SearchResultsShown)
                {
                    //turn off the key for good measure to stop inadvertant cursor movement
                    //https://stackoverflow.com/questions/2506821/how-to-suppress-the-sound-alert-when-in-key-down-event-of-arrow-is-pressed/3692753#3692753
                    //https://docs.devexpress.com/WindowsForms/401487/common-features/keyboard-locales
                    e.Handled = true;

                    if (CurrentlyHighlightedNode == null)
                    {
                        var track = pnlSearchResults.GetLeftmostExpandedTree();
                        if (track != null)
                        {
                            //First preserve the scroll bar positions
                            //These settings need preserved because selecting a node
                            //will scroll the tree to the selected node automatically
                            Point OldScrollBarPos = track.AutoScrollPosition;

                            if (track.Nodes.Count > 0)
                            {
                                CurrentlyHighlightedNode = track.GetFirstVisibleNode();
                                track.SelectedNode = CurrentlyHighlightedNode;
                            }

                            if (track.AutoScrollPosition != OldScrollBarPos)
                            {
                                track.UpdateAutoScrollPositions();
                            }
                        }
                    }
                    else
                    {
                        var LeftTree = pnlSearchResults.GetTreeToLeft(CurrentlyHighlightedNode.TreeControl as SyncedAdvTree);
                        var CurrentTree = CurrentlyHighlightedNode.TreeControl as SyncedAdvTree;
                        if (LeftTree != null && CurrentTree != null)
                        {
                            //First preserve the scroll bar positions
                            //These settings need preserved because selecting a node
                            //will scroll the tree to the selected node automatically
                            Point OldScrollBarPos = LeftTree.AutoScrollPosition;

                            //Fill the Gap with blank Nodes if necessary
                            if (LeftTree.GetVisibleNodeCount() == CurrentTree.GetVisibleNodeCount())
                            {
                                // Same row mapping as for Right, toward the column on the left.
                                Node NextHighlightRow = LeftTree.GetNodeFromVisibleIndex(CurrentTree.GetVisibleNodeIndex(CurrentlyHighlightedNode));
                                //Confirm it is okay to highlight the Node we want to
                                if (NextHighlightRow == null || (LeftTree.IsFillerNode(NextHighlightRow)))
                                {
                                    NextHighlightRow = LeftTree.GetLastVisibleNode();
                                }

                                CurrentTree.SelectedNode = null;
                                CurrentlyHighlightedNode = NextHighlightRow;
                                LeftTree.SelectedNode = NextHighlightRow;
                            }

                            //Reset the scroll bars after the selecting of the Node
                            //triggered scrolling behaviors
                            //This check is also done to stop scroll bar flicker
                            if (LeftTree.AutoScrollPosition != OldScrollBarPos)
                            {
                                LeftTree.UpdateAutoScrollPositions();
                            }
                        }
                    }
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape empties the text, which TextChanged ignores because the text is blank, so
                // the panel is hidden here explicitly.
                if (txtSearch != null)
                {
                    e.Handled = true;
                    txtSearch.Text = "";
                    HidePnlSearchResults();
                }
            }
        }

        /// <summary>
        /// Starts or restarts the search as text is typed. Blank or whitespace-only text changes
        /// nothing, so open results stay; one or two characters hide the results; three or more
        /// show them, or restart the debounce when they are already shown. Example: ab hides the
        /// list, abc starts the 500 ms timer.
        /// </summary>
        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            if (txtSearch != null)
            {
                if (string.IsNullOrWhiteSpace(txtSearch.Text))
                {
                    return;
                }
                if (txtSearch.Text.Length > 2)
                {
                    if (!SearchResultsShown)
                    {
                        ShowPnlSearchResults();
                    }
                    else
                    {
                        if (!txtSearchTimer.Enabled)
                        {
                            // A stopped timer means the last search has run, so the in-progress
                            // look is shown and a new interval started.
                            pnlSearchResults.UpdateInProgressAppearance();
                            txtSearchTimer.Enabled = true;
                        }
                        else
                        {
                            RetimeTxtSearchTimer = true;
                        }
                    }
                }
                else
                {
                    if (SearchResultsShown)
                    {
                        HidePnlSearchResults();
                    }
                }
            }
        }

        /// <summary>
        /// Arms the 1 ms timer that decides, once the click that took focus has been processed,
        /// whether to hide the results or give focus back. While it is pending further focus losses
        /// are ignored. NodeToToggleExpanded is cleared so only a group node pressed during this
        /// window is toggled later.
        /// </summary>
        private void txtSearch_LostFocus(object sender, EventArgs e)
        {
            if (txtSearch != null && txtSearchLostFocusTimer != null)
            {
                if (txtSearchLostFocusTimer.Enabled == false)
                {
                    //We Track the SelectionStart & Length, because they cannot be restored right away
                    TxtSearchLastSelectedStart = txtSearch.SelectionStart;
                    TxtSearchLastSelectedLength = txtSearch.SelectionLength;

                    NodeToToggleExpanded = null;

                    txtSearchLostFocusTimer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Reopens hidden results without searching again when the text has three or more
        /// characters, and drops any pending keep-open request.
        /// </summary>
        private void txtSearch_GotFocus(object sender, EventArgs e)
        {
            DontHideSearchResults = false;

            if (txtSearch != null)
            {
                if (string.IsNullOrWhiteSpace(txtSearch.Text))
                {
                    return;
                }
                if (txtSearch.Text.Length > 2)
                {
                    if (!SearchResultsShown)
                    {
                        ShowPnlSearchResults(false);
                    }
                }
            }
        }

        /// <summary>
        /// Debounce tick. A pending retime request uses up this tick; otherwise the timer is
        /// stopped before the awaited search so no further tick can start another one, and the next
        /// text change starts it again. If a search is still running, UpdateSearchResults returns
        /// at once and this text is not searched until it changes again.
        /// </summary>
        private async void txtSearchTimer_Tick(object sender, EventArgs e)
        {
            if (RetimeTxtSearchTimer)
            {
                RetimeTxtSearchTimer = false;
            }
            else
            {
                txtSearchTimer.Enabled = false;

                await UpdateSearchResults();
            }
        }

        //This will restore search results visibility if it was unintended, 
        //so that our search bar begin losing focus from is hidden again
        private void txtSearchLostFocusTimer_Tick(object sender, EventArgs e)
        {
            if (DontHideSearchResults)
            {
                DontHideSearchResults = false;

                if (txtSearch != null)
                {
                    // GotFocus is unhooked while focusing so its handler does not run for this
                    // programmatic focus, then the saved selection is put back.
                    txtSearch.GotFocus -= txtSearch_GotFocus;
                    txtSearch.Focus();
                    txtSearch.Select(TxtSearchLastSelectedStart, TxtSearchLastSelectedLength);
                    txtSearch.GotFocus += txtSearch_GotFocus;
                }
            }
            else
            {
                HidePnlSearchResults();
            }

            // A favorites group pressed while focus was leaving is toggled here; if the tree
            // already expanded or collapsed it, AfterExpand or AfterCollapse has cleared this
            // field and nothing happens.
            if (NodeToToggleExpanded != null)
            {
                if (NodeToToggleExpanded.Expanded)
                {
                    NodeToToggleExpanded.Collapse();
                }
                else
                {
                    NodeToToggleExpanded.Expand();
                }
                NodeToToggleExpanded = null;
            }

            // Stopped here so the tick runs once per focus loss.
            txtSearchLostFocusTimer.Enabled = false;
        }

        private void FavoritesTree_AfterCollapse(object sender, AdvTreeNodeEventArgs e)
        {
            // Clearing the pending toggle stops txtSearchLostFocusTimer_Tick from toggling a node
            // the tree has just collapsed itself.
            NodeToToggleExpanded = null;

            //Update the filler Nodes
            pnlSearchResults.ResetFillerNodes();
        }

        private void FavoritesTree_AfterExpand(object sender, AdvTreeNodeEventArgs e)
        {
            // Same for expansion; the visible row count has changed, so the filler nodes are reset
            // as after a collapse.
            NodeToToggleExpanded = null;

            pnlSearchResults.ResetFillerNodes();
        }

        private void FavoritesTreeGrpNode_NodeMouseDown(object sender, MouseEventArgs e)
        {
            // Recorded only while the lost-focus tick is pending, that is, when this press is what
            // took focus from txtSearch.
            if (txtSearchLostFocusTimer != null)
            {
                if (txtSearchLostFocusTimer.Enabled)
                {
                    NodeToToggleExpanded = sender as Node;
                }
            }
        }

        /// <summary>
        /// Hovering a node makes it the highlighted node, so keyboard moves continue from where the
        /// mouse is. Each tree keeps its own SelectedNode, so the previous tree's selection is
        /// cleared first; after selecting, the scroll position is restored by direct assignment.
        /// </summary>
        private void Node_NodeMouseEnter(object sender, EventArgs e)
        {
            if (CurrentlyHighlightedNode != null)
            {
                //Remove the highlight from the old highlighted Node
                AdvTree HighlightedTreeWeAreIn = CurrentlyHighlightedNode.TreeControl;
                if (HighlightedTreeWeAreIn != null)
                {
                    HighlightedTreeWeAreIn.SelectedNode = null;
                }
            }

            //Requires 2 casts because Nodes can contain the displayText of multiple tree nodes
            var UnHighlightThisNode = sender as Node;
            if (UnHighlightThisNode != null)
            {
                var TreeWeAreIn = UnHighlightThisNode.TreeControl as SyncedAdvTree;
                if (TreeWeAreIn != null)
                {
                    //First preserve the scroll bar positions
                    //These settings need preserved because selecting a node
                    //will scroll the tree to the selected node automatically
                    Point OldScrollBarPos = TreeWeAreIn.AutoScrollPosition;

                    //Only select the Node.
                    TreeWeAreIn.SelectedNode = UnHighlightThisNode;
                    CurrentlyHighlightedNode = UnHighlightThisNode;

                    //Reset the scroll bars after the selecting of the Node
                    //triggered scrolling behaviors
                    //This check is also done to stop scroll bar flicker
                    if (TreeWeAreIn.AutoScrollPosition != OldScrollBarPos)
                    {
                        TreeWeAreIn.AutoScrollPosition = OldScrollBarPos;
                    }
                }
            }
        }

        /// <summary>
        /// The mouse-press pick handlers act on CurrentlyHighlightedNode, not on sender; they
        /// depend on Node_NodeMouseEnter having already made the pressed node the highlighted one.
        /// </summary>
        private void ProjectNode_NodeMouseDown(object sender, MouseEventArgs e)
        {
            PickCurrentProjectSearchResult();
        }

        private void DatabaseNode_NodeMouseDown(object sender, MouseEventArgs e)
        {
            PickCurrentDatabaseSearchResult();
        }

        private void CacheNode_NodeMouseDown(object sender, MouseEventArgs e)
        {
            PickCacheSearchResult();
        }

        private void FavoritesNode_NodeMouseDown(object sender, MouseEventArgs e)
        {
            PickCurrentFavoritesSearchResult();
        }

        //This prevents the search result panel from closing early when we click on it by accident
        private void Tree_MouseDown(object sender, MouseEventArgs e)
        {
            DontHideSearchResults = true;
        }

        private void FillerNode_NodeMouseDown(object sender, MouseEventArgs e)
        {
            // Arms a one-shot cancel for the selection that follows this press.
            CancelNodeSelect = true;
        }

        //This allows us to cancel node select events when clicking on filler Nodes
        private void Tree_BeforeNodeSelect(object sender, AdvTreeNodeCancelEventArgs e)
        {
            // The flag is cleared after every select attempt, so only the first selection after a
            // filler press is cancelled; other selections, including those made in code, pass.
            e.Cancel = CancelNodeSelect;
            CancelNodeSelect = false;
        }

        /// <summary>
        /// Runs after a tree resets its filler nodes and gives each one the press handler; the
        /// HashSet keeps a node listed twice from getting two handlers.
        /// </summary>
        private void AddFillerNodeMouseDownEvents(object sender, EventArgs e)
        {
            SyncedAdvTree TreeWePerformedResetOn = sender as SyncedAdvTree;
            if (TreeWePerformedResetOn != null)
            {
                HashSet<Node> FillerNodes = new HashSet<Node>(TreeWePerformedResetOn.GetFillerNodes());
                foreach (var Node in FillerNodes)
                {
                    Node.NodeMouseDown += new MouseEventHandler(FillerNode_NodeMouseDown);
                }
            }
        }

        /// <summary>
        /// Enter dispatch: the tree owning the highlighted node decides which pick runs. The
        /// Database column holds searchItem rows online and catalog strings from the cache offline;
        /// PickCurrentDatabaseSearchResult acts only on searchItem tags.
        /// </summary>
        private void PickCurrentSearchResult()
        {
            if (CurrentlyHighlightedNode != null && pnlSearchResults != null && CurrentlyHighlightedNode.TreeControl != null)
            {
                if (CurrentlyHighlightedNode.TreeControl == pnlSearchResults.GetAdvTreeFromDataType(ProductSearchResultsPanel.DataType.Project))
                {
                    PickCurrentProjectSearchResult();
                    return;
                }
                if (CurrentlyHighlightedNode.TreeControl == pnlSearchResults.GetAdvTreeFromDataType(ProductSearchResultsPanel.DataType.Database))
                {
                    PickCurrentDatabaseSearchResult();
                    return;
                }
                if (CurrentlyHighlightedNode.TreeControl == pnlSearchResults.GetAdvTreeFromDataType(ProductSearchResultsPanel.DataType.Favorites))
                {
                    PickCurrentFavoritesSearchResult();
                    return;
                }
            }
        }

        private void PickCurrentProjectSearchResult()
        {
            if (CurrentlyHighlightedNode != null)
            {
                // Notice rows such as No Search Results Found have no Tag, so every pick method
                // ignores them.
                ToolItem toolSelected = CurrentlyHighlightedNode.Tag as ToolItem;
                if (toolSelected != null)
                {
                    //Set the text to empty string clears the search bar
                    txtSearch.Text = "";
                    //Just for maintenance of intended behavior
                    DontHideSearchResults = false;

                    ToolSelected(toolSelected);
                }
            }
        }

        private void PickCacheSearchResult()
        {
            if (CurrentlyHighlightedNode != null)
            {
                // Tag is a catalog string for cache rows; the cached product is placed through
                // StartPlaceFavoriteCommand, which reuses a schedule product or relabels the copy.
                // A tagless node with children is toggled instead.
                var product = CurrentlyHighlightedNode.Tag as string;
                if (product != null)
                {
                    //Set the text to empty string clears the search bar
                    txtSearch.Text = "";
                    //Just for maintenance of intended behavior
                    DontHideSearchResults = false;

                    // Unlike the other lookups, the cache is read with true here rather than with
                    // the user's UseLocalProductCache setting.
                    StartPlaceFavoriteCommand(localCache.GetProduct(product, true));

                    Designer.UI.AddLogEntry("", "CacheClicked");
                    Designer.UI.AppCenterAddLogEntry("Cache Clicked", "Product Events");
                }
                else
                {
                    //Handle userclicks on Favorite Groups by toggling the expanded state
                    if (CurrentlyHighlightedNode.Nodes.Count > 0)
                    {
                        if (CurrentlyHighlightedNode.Expanded)
                        {
                            CurrentlyHighlightedNode.Collapse();
                        }
                        else
                        {
                            CurrentlyHighlightedNode.Expand();
                        }
                    }
                }
            }
        }

        private void PickCurrentFavoritesSearchResult()
        {
            if (CurrentlyHighlightedNode != null)
            {
                // Product rows place the favorite through StartPlaceFavoriteCommand; group rows
                // carry no Tag and are expanded or collapsed instead.
                Product product = CurrentlyHighlightedNode.Tag as Product;
                if (product != null)
                {
                    //Set the text to empty string clears the search bar
                    txtSearch.Text = "";
                    //Just for maintenance of intended behavior
                    DontHideSearchResults = false;

                    StartPlaceFavoriteCommand(product);

                    Designer.UI.AddLogEntry("", "FavoriteClicked");
                    Designer.UI.AppCenterAddLogEntry("Favorite Clicked", "Product Events");
                }
                else
                {
                    //Handle userclicks on Favorite Groups by toggling the expanded state
                    if (CurrentlyHighlightedNode.Nodes.Count > 0)
                    {
                        if (CurrentlyHighlightedNode.Expanded)
                        {
                            CurrentlyHighlightedNode.Collapse();
                        }
                        else
                        {
                            CurrentlyHighlightedNode.Expand();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Background refresh of a product placed from the cache: after the delay the schedule
        /// product with this catalog, if any, is refreshed from the server, and on success its spec
        /// sheet is chosen, its symbols regenerated and the cache updated. No schedule product with
        /// that catalog means nothing is done.
        /// </summary>
        public async Task RefreshCachedProduct(string catalog)
        {
            // give us a chance to start placing the product and we want to refresh right after that so uses can get what they see
            await Task.Delay(5000);
            // The schedule is checked after the wait, and again after the refresh, since it can be
            // null by then.
            if (Project.Project.Instance.ProductSchedule != null)
            {
                Product product = Project.Project.Instance.ProductSchedule.GetProductByCatalog(catalog, false);
                if (product != null)
                {
                    // try to refresh the product in the background
                    try
                    {
                        Progress<ProductProgress> progress = new Progress<ProductProgress>();
                        progress.ProgressChanged += AProgress_ProgressChanged;
                        bool refreshed = await sc.RefreshProductsFromPDMAsync(product, progress, true, true, true, false, null, false);
                        if (refreshed && Project.Project.Instance.ProductSchedule != null)
                        {
                            Project.Project.Instance.ProductSchedule.TryToAutoSelectSpecSheet(product);
                            Project.Project.Instance.ProductSchedule.RegenerateSymbols(product, false);
                            localCache.AddToCache(product);
                        }
                    }
                    catch
                    {
                        // if an exception is throw we don't want to stop the user, because this in a background work
                    }
                }
            }
        }

        /// <summary>
        /// Forwards refresh progress text to the status bar; ignored while there is no designer or
        /// UI.
        /// </summary>
        private void AProgress_ProgressChanged(object sender, ProductProgress e)
        {
            if (Designer != null && Designer.UI != null)
            {
                Designer.UI.RaiseUpdateUIStatus1(e.Status);
            }
        }

        /// <summary>
        /// Database pick. The catalog is looked up in the schedule, then in the local cache, and
        /// only then added from the server. A cache hit is placed at once with a new label while
        /// RefreshCachedProduct runs in the background. ToolSelected is called with no category, so
        /// it does not relabel.
        /// </summary>
        private void PickCurrentDatabaseSearchResult()
        {
            if (CurrentlyHighlightedNode != null)
            {
                searchItem itemClicked = CurrentlyHighlightedNode.Tag as searchItem;
                if (itemClicked != null)
                {
                    //Set the text to empty string clears the search bar
                    txtSearch.Text = "";
                    //Just for maintenance of intended behavior
                    DontHideSearchResults = false;

                    Product tool = Project.Project.Instance.ProductSchedule.GetProductByCatalog(itemClicked.Catalog, false);
                    if (tool == null)
                    {
                        // in this case lets use the cache
                        tool = localCache.GetProduct(itemClicked.Catalog, Project.Project.Instance.settings?.User?.UseLocalProductCache);
                        if (tool != null)
                        {                            
                            // work around for a bug when DCHUB is wrong
                            if (itemClicked.Catalog.ToLowerInvariant().StartsWith("dchub "))
                            {
                                Project.Project.Instance.ProductSchedule.MakeDC2DCHub(tool);
                            }

                            // re-load in the background
                            Task taskup = Task.Run(() =>
                            {
                                return RefreshCachedProduct(itemClicked.Catalog);
                            });

                            tool.Label = "";
                            // The cached product gets a control label unique against the current
                            // schedule items.
                            tool.Label = ProductManager.ControlLabelFromCatalog(tool.Manufacturer, tool.Catalog, Project.Project.Instance.ProductSchedule.Items);
                        }
                    }

                    // Was not in cache, needs to add the item from the search
                    if (tool == null)
                    {
                        ToolItem ts = AddItemFromSearch(itemClicked);

                        // A ToolItem without a Product triggers the online check, with OfflineMode
                        // switched on when the server cannot be reached.
                        if (ts != null)
                        {
                            if (ts.Product == null)
                            {
                                bool test = false;
                                // Without settings test stays false and the product-less item goes
                                // to ToolSelected.
                                if (Project.Project.Instance != null && Project.Project.Instance.settings != null)
                                {
                                    test = !Project.Project.Instance.settings.IsOnline();
                                    if (test)
                                    {
                                        Project.Project.Instance.settings.OfflineMode = true;
                                    }
                                    else
                                    {
                                        test = Project.Project.Instance.settings.OfflineMode;
                                    }
                                }

                                if (test)
                                {
                                    if (Designer != null)
                                    {
                                        Designer.UI.ShowMessageBox("Unable to select product", "Cannot connect to the server, changed to offline mode.", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                                        return;
                                    }
                                }
                                else
                                {
                                    ToolSelected(ts);
                                    return;
                                }
                            }
                            else
                            {
                                ToolSelected(ts);
                                return;
                            }
                        }
                        else
                        {
                            if (Designer != null)
                            {
                                Designer.UI.ShowMessageBox("Unable to select product", "If the problem persist, send your file to Visual Support", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                                return;
                            }
                        }
                    }
                    else
                    {
                        ToolSelected(tool, null);
                    }
                }
            }
        }

        /// <summary>
        /// Like StartPlaceFavoriteCommand without the favorites extras: a schedule product with the
        /// same catalog is reused, otherwise the copy is relabelled only when its label is already
        /// taken; there is no unit scaling, spec sheet copy or favorites flag.
        /// </summary>
        private void StartPlaceCommand(Product aProd)
        {
            // makes a copy of the product because the controller can modify it. We want to keep the original un modified
            // If it is a copy, we must perform these steps to get the right type

            Product product = Product.CopyProduct(-1, aProd);

            if (!string.IsNullOrEmpty(product.Catalog))
            {
                Product sProduct = Project.Project.Instance.ProductSchedule.GetProductByCatalog(product.Catalog, false);
                if (sProduct != null)
                {
                    product = sProduct;
                }
                else
                {
                    bool shouldGetLabel = false;
                    if (Project.Project.Instance.ProductSchedule.GetProductByLabel(product.Label) != null)
                    {
                        shouldGetLabel = true;
                    }

                    if (shouldGetLabel)
                    {
                        if (product.Type == Product.ObjectType.Luminaire)
                        {
                            product.Label = Project.Project.Instance.ProductSchedule.GetNextLuminaireLabel();
                        }
                        else
                        {
                            //this will add a number if necessary to make the label unique
                            product.Label = ProductManager.ControlLabelFromCatalog(product.Manufacturer, product.Catalog, Project.Project.Instance.ProductSchedule.Items.ToList());
                        }
                    }
                }
            }

            OpenGLDesigner.Commands.PlaceOrientProduct command = new OpenGLDesigner.Commands.PlaceOrientProduct((OpenGLDesigner.OpenGLDesigner)Designer);
            command.product = product;

            Designer.StartCommand(command);
        }

        /// <summary>
        /// Runs one search pass, guarded by IsUpdatingSearch. Project and favorites trees are
        /// filled at once but their update batches stay open; the Database tree is filled from the
        /// endpoint, the local cache or an offline notice, and FinishSearchResultsUpdate then ends
        /// all batches so the three columns appear together. Every early return clears
        /// _IsUpdatingSearch first.
        /// </summary>
        private async Task UpdateSearchResults()
        {
            if (!IsUpdatingSearch)
            {
                _IsUpdatingSearch = true;
                if (txtSearch == null || !SearchResultsShown)
                {
                    _IsUpdatingSearch = false;
                    return;
                }
                if (string.IsNullOrWhiteSpace(txtSearch.Text))
                {
                    _IsUpdatingSearch = false;
                    return;
                }
                if (txtSearch.Text.Length < 2)
                {
                    _IsUpdatingSearch = false;
                    return;
                }

                // Project and favorites results come from local data and are filled before the
                // awaited server search.
                UpdateProjectSearchResults(txtSearch.Text);
                UpdateFavoritesSearchResults(txtSearch.Text);

                if (Project.Project.Instance.settings.OfflineMode)
                {
                    if (Project.Project.Instance.settings.User.UseLocalProductCache)
                    {
                        CacheSearchResults(txtSearch.Text);
                    }
                    else
                    {
                        UpdateDatabaseOffline();
                    }
                }
                else
                {
                    try
                    {
                        // The await is the only point where another tick can run; IsUpdatingSearch
                        // makes that tick return without touching the trees.
                        var catalogs = await endPoint.GetCatalogSearchItemsAsync(txtSearch.Text, false, true);
                        FinishUpdatingDatabaseSearchResults(catalogs);
                    }
                    catch (Exception ex)
                    {
                        // The catch ends the tree updates, clears the flag and reports the
                        // message. The database column keeps whatever nodes it had before.
                        _IsUpdatingSearch = false;
                        if (pnlSearchResults != null)
                        {
                            FinishSearchResultsUpdate(false);
                        }
                        Designer.UI.ShowNotificationBar(ex.Message, AppUIController.NotificationType.WARNING);
                    }
                }
            }
        }

        //Sets the design select image on the node, returns true when the node is design select
        private bool ApplyDesignSelectImage(Node node)
        {
            // The whole node text is checked, so each tree's text format is what IsDesignSelect
            // sees: the catalog alone in the Database column, composed strings in the project and
            // favorites columns.
            node.ImageAlignment = eCellPartAlignment.Default;
            if (Project.Project.Instance.JsonRuleLookup.IsDesignSelect(node.Text))
            {
                node.Image = designSelectImage;
                return true;
            }
            node.Image = notDesignSelectImage;
            return false;
        }

        /// <summary>
        /// Removes images from the top-level nodes of a collection only; child nodes keep theirs.
        /// </summary>
        private void ClearNodeImages(NodeCollection nodes)
        {
            foreach (Node node in nodes.OfType<Node>())
            {
                node.Image = null;
            }
        }

        /// <summary>
        /// Fills the Project column from the Controls group's own search; luminaire tools are not
        /// searched. The update batch begun here is ended by FinishSearchResultsUpdate, including
        /// after the no-results return.
        /// </summary>
        private void UpdateProjectSearchResults(string search)
        {
            if (pnlSearchResults == null)
            {
                return;
            }
            SyncedAdvTree tree = pnlSearchResults.GetAdvTreeFromDataType(ProductSearchResultsPanel.DataType.Project);
            if (tree == null)
            {
                return;
            }

            ControlHelper.BegingUpdates(tree);
            tree.ClearAllNodes();
            bool hasDesignSelect = false;
            foreach (ToolGroup tg in Tools.ToolGroups.ToList())
            {
                if (tg.Name == "Controls")
                {
                    List<ToolItem> results = tg.GetSearchResults(search);
                    if (results != null)
                    {
                        foreach (ToolItem item in results)
                        {
                            Node node = new Node();
                            node.Tag = item;
                            // Example: Name C1, Description AB-12 and LongDescription Wall switch
                            // give the text C1 : AB-12 and the tooltip C1 : AB-12 - Wall switch,
                            // with line breaks removed.
                            node.Text = StringHelper.RemoveLineBreaks(item.Name);
                            node.Tooltip = StringHelper.RemoveLineBreaks(item.Name);
                            if (!string.IsNullOrEmpty(item.Description))
                            {
                                node.Text = node.Text + " : " + StringHelper.RemoveLineBreaks(item.Description);
                                node.Tooltip = node.Tooltip + " : " + StringHelper.RemoveLineBreaks(item.Description);
                            }
                            if (!string.IsNullOrEmpty(item.LongDescription))
                            {
                                node.Tooltip = node.Tooltip + " - " + StringHelper.RemoveLineBreaks(item.LongDescription);
                            }
                            if (ApplyDesignSelectImage(node))
                            {
                                hasDesignSelect = true;
                            }
                            node.NodeMouseEnter += Node_NodeMouseEnter;
                            node.NodeMouseDown += ProjectNode_NodeMouseDown;
                            tree.Nodes.Add(node);
                        }
                    }
                }
            }

            if (tree.Nodes.Count <= 0)
            {
                Node noResults = new Node();
                noResults.Text = "No Search Results Found.";
                tree.Nodes.Add(noResults);
                return;
            }
            // Images are kept only when at least one row is design-select.
            if (!hasDesignSelect)
            {
                ClearNodeImages(tree.Nodes);
            }
        }

        /// <summary>
        /// Rebuilds the Favorites column as one expanded group node per favorites group with
        /// matching products; SYMBOL products are left out, and groups with no matches are disposed
        /// rather than shown. With no favorite groups the tree keeps its previous nodes. Every name
        /// from GetGroups must be a key of UserFavorties, or the lookup throws.
        /// </summary>
        private void UpdateFavoritesSearchResults(string search)
        {
            if (pnlSearchResults == null || Project.Project.Instance.FavManager == null)
            {
                return;
            }
            SyncedAdvTree tree = pnlSearchResults.GetAdvTreeFromDataType(ProductSearchResultsPanel.DataType.Favorites);
            if (tree == null)
            {
                return;
            }

            ControlHelper.BegingUpdates(tree);
            string[] favGroups = Project.Project.Instance.FavManager.GetGroups();
            if (favGroups.Length != 0)
            {
                // The expand and collapse handlers are detached while nodes are cleared and added,
                // and reattached at the end, so the rebuild does not run their filler reset and
                // toggle clearing.
                tree.AfterExpand -= FavoritesTree_AfterExpand;
                tree.AfterCollapse -= FavoritesTree_AfterCollapse;
                tree.ClearAllNodes();

                foreach (string grp in favGroups)
                {
                    bool hasDesignSelect = false;
                    Node grpNode = new Node();
                    grpNode.Text = grp;
                    grpNode.Expand();
                    grpNode.NodeMouseDown += FavoritesTreeGrpNode_NodeMouseDown;
                    grpNode.NodeMouseEnter += Node_NodeMouseEnter;

                    List<Product> found = Project.Project.Instance.FavManager.UserFavorties[grp].SearchProductsByCatalog(search);
                    if (found != null)
                    {
                        foreach (Product prod in found)
                        {
                            if (prod.Type != Product.ObjectType.SYMBOL)
                            {
                                Node node = new Node();
                                // Text and tooltip read ID - label:catalog; for ID 7, catalog AB-1
                                // and label C2 that is 7 - C2:AB-1.
                                node.Text = node.Tooltip = string.Format("{0} - {2}:{1}", prod.ID, StringHelper.RemoveLineBreaks(prod.Catalog), StringHelper.RemoveLineBreaks(prod.Label));
                                node.Tag = prod;
                                if (ApplyDesignSelectImage(node))
                                {
                                    hasDesignSelect = true;
                                }
                                node.NodeMouseEnter += Node_NodeMouseEnter;
                                node.NodeMouseDown += FavoritesNode_NodeMouseDown;
                                grpNode.Nodes.Add(node);
                            }
                        }
                    }

                    if (grpNode.Nodes.Count <= 0)
                    {
                        grpNode.Dispose();
                    }
                    else
                    {
                        tree.Nodes.Add(grpNode);
                        // The design-select decision is made per group, so one group can show
                        // images while another does not.
                        if (!hasDesignSelect)
                        {
                            ClearNodeImages(grpNode.Nodes);
                        }
                    }
                }

                if (tree.Nodes.Count <= 0)
                {
                    Node noResults = new Node();
                    noResults.Text = "No Search Results Found.";
                    tree.Nodes.Add(noResults);
                }

                tree.AfterExpand += FavoritesTree_AfterExpand;
                tree.AfterCollapse += FavoritesTree_AfterCollapse;
            }
        }

        /// <summary>
        /// Fills the Database column from endpoint results; Catalogs must not be null. Each row
        /// shows the catalog, keeps the searchItem as Tag for PickCurrentDatabaseSearchResult, and
        /// has a ProductType: Catalog tooltip. The scroll bar is placed on the rightmost column and
        /// this tree's batch ended before the other two are finished.
        /// </summary>
        private void FinishUpdatingDatabaseSearchResults(searchItem[] Catalogs)
        {
            if (pnlSearchResults == null)
            {
                return;
            }

            bool scrollBarSet = false;
            SyncedAdvTree tree = pnlSearchResults.GetAdvTreeFromDataType(ProductSearchResultsPanel.DataType.Database);
            if (tree != null)
            {
                ControlHelper.BegingUpdates(tree);
                bool hasDesignSelect = false;
                tree.ClearAllNodes();
                foreach (searchItem item in Catalogs)
                {
                    Node node = new Node();
                    node.Text = item.Catalog;
                    node.Tag = item;
                    node.Tooltip = string.Format("{0}: {1}", item.ProductType, item.Catalog);
                    if (ApplyDesignSelectImage(node))
                    {
                        hasDesignSelect = true;
                    }
                    node.NodeMouseEnter += Node_NodeMouseEnter;
                    node.NodeMouseDown += DatabaseNode_NodeMouseDown;
                    tree.Nodes.Add(node);
                }

                // An empty result shows a tagless notice row; images are cleared only when results
                // exist but none is design-select.
                if (Catalogs.Length == 0)
                {
                    Node noResults = new Node();
                    noResults.Text = "No Search Results Found.";
                    tree.Nodes.Add(noResults);
                }
                else if (!hasDesignSelect)
                {
                    ClearNodeImages(tree.Nodes);
                }

                scrollBarSet = true;
                pnlSearchResults.SetScrollBarForOnlyRightmostColumn();
                ControlHelper.EndUpdates(tree);
            }

            // scrollBarSet tells FinishSearchResultsUpdate whether the scroll bar still needs
            // placing.
            FinishSearchResultsUpdate(scrollBarSet);
        }

        /// <summary>
        /// Offline counterpart of the database fill: rows come from the local cache search, with
        /// the catalog string itself as Tag so CacheNode_NodeMouseDown can place it.
        /// </summary>
        private void CacheSearchResults(string search)
        {
            if (pnlSearchResults == null)
            {
                return;
            }

            bool scrollBarSet = false;
            SyncedAdvTree tree = pnlSearchResults.GetAdvTreeFromDataType(ProductSearchResultsPanel.DataType.Database);
            if (tree != null)
            {
                ControlHelper.BegingUpdates(tree);
                tree.ClearAllNodes();
                bool hasDesignSelect = false;
                string[] cached = localCache.SearchCache(search);
                foreach (string catalog in cached)
                {
                    Node node = new Node();
                    node.Text = catalog;
                    node.Tag = catalog;
                    if (ApplyDesignSelectImage(node))
                    {
                        hasDesignSelect = true;
                    }
                    node.NodeMouseEnter += Node_NodeMouseEnter;
                    node.NodeMouseDown += CacheNode_NodeMouseDown;
                    tree.Nodes.Add(node);
                }

                if (cached.Length == 0)
                {
                    Node noResults = new Node();
                    noResults.Text = "No Search Results Found.";
                    tree.Nodes.Add(noResults);
                }
                else if (!hasDesignSelect)
                {
                    ClearNodeImages(tree.Nodes);
                }

                scrollBarSet = true;
                pnlSearchResults.SetScrollBarForOnlyRightmostColumn();
                ControlHelper.EndUpdates(tree);
            }

            FinishSearchResultsUpdate(scrollBarSet);
        }

        /// <summary>
        /// Offline without a local cache the Database column only shows a notice; the other columns
        /// are still finished as usual.
        /// </summary>
        private void UpdateDatabaseOffline()
        {
            if (pnlSearchResults != null)
            {
                bool scrollBarSet = false;
                SyncedAdvTree tree = pnlSearchResults.GetAdvTreeFromDataType(ProductSearchResultsPanel.DataType.Database);
                if (tree != null)
                {
                    ControlHelper.BegingUpdates(tree);
                    tree.ClearAllNodes();
                    Node offline = new Node();
                    offline.Text = "Cannot Search Database While Offline.";
                    tree.Nodes.Add(offline);
                    scrollBarSet = true;
                    pnlSearchResults.SetScrollBarForOnlyRightmostColumn();
                    ControlHelper.EndUpdates(tree);
                }

                FinishSearchResultsUpdate(scrollBarSet);
            }
        }

        //Ends the updates of the project and favorites trees once the database tree is filled
        private void FinishSearchResultsUpdate(bool scrollBarSet)
        {
            // The scroll bar is placed at most once per search, here only when the Database fill
            // did not do it. _IsUpdatingSearch is cleared last so the next tick may search again;
            // pnlSearchResults must exist.
            foreach (var dataType in new[] { ProductSearchResultsPanel.DataType.Project, ProductSearchResultsPanel.DataType.Favorites })
            {
                SyncedAdvTree tree = pnlSearchResults.GetAdvTreeFromDataType(dataType);
                if (tree != null)
                {
                    if (!scrollBarSet)
                    {
                        scrollBarSet = true;
                        pnlSearchResults.SetScrollBarForOnlyRightmostColumn();
                    }
                    // Ends the batches opened by UpdateProjectSearchResults and
                    // UpdateFavoritesSearchResults.
                    ControlHelper.EndUpdates(tree);
                }
            }

            pnlSearchResults.UpdatePanelText();
            _IsUpdatingSearch = false;
        }

        /// <summary>
        /// Attaches the per-tree handlers once, when the result panel is first built: press
        /// tracking for keep-open, filler select cancelling and filler handler rewiring on all
        /// three trees, and expand or collapse handling on Favorites only. Calling it again
        /// attaches each handler a second time.
        /// </summary>
        public void AddEventsAfterInitializingResultsPnl()
        {
            foreach (var dataType in new[] { ProductSearchResultsPanel.DataType.Project, ProductSearchResultsPanel.DataType.Database, ProductSearchResultsPanel.DataType.Favorites })
            {
                SyncedAdvTree tree = pnlSearchResults.GetAdvTreeFromDataType(dataType);
                if (tree != null)
                {
                    tree.MouseDown += Tree_MouseDown;
                    tree.BeforeNodeSelect += Tree_BeforeNodeSelect;
                    tree.FillerNodesReset += AddFillerNodeMouseDownEvents;
                    if (dataType == ProductSearchResultsPanel.DataType.Favorites)
                    {
                        tree.AfterExpand += FavoritesTree_AfterExpand;
                        tree.AfterCollapse += FavoritesTree_AfterCollapse;
                    }
                }
            }
        }
    }
}
