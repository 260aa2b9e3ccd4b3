using IXRARIX.BaseDesigner.SidePanels;
using DevComponents.DotNetBar;
namespace IXRARIX.PrintPageDesigner.SidePanels
{
    partial class LayerManagerPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region " Component Designer generated code "

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private DevComponents.AdvTree.AdvTree advTree1;
        private DevComponents.AdvTree.Node node1;
        private DevComponents.AdvTree.ColumnHeader columnHeader1;
        private DevComponents.AdvTree.ColumnHeader columnHeader2;
        private DevComponents.AdvTree.ColumnHeader columnHeader3;
        private ColorPickerButton colorPickerButton1;
        private ColorPickerButton colorPickerButton2;
        private ButtonItem buttonItem1;
        private ButtonItem btnColorByEntity;
        private ElementStyle elementStyle1;
        internal DevComponents.DotNetBar.Bar sideToolBar;
        internal DevComponents.DotNetBar.ButtonItem btnIdentify;
        internal DevComponents.DotNetBar.ButtonItem btnHideLayers;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.ContextMenuBar contextMenuBar1;
        private DevComponents.DotNetBar.ButtonItem contextMenu1;
        internal DevComponents.DotNetBar.ButtonItem mDelete;
        private DevComponents.DotNetBar.ButtonItem btnAddLayer;
        private DevComponents.DotNetBar.ButtonItem btnAddChild;
        private DevComponents.DotNetBar.ElementStyle active;
        internal DevComponents.DotNetBar.ButtonItem mRename;
        private DevComponents.AdvTree.ColumnHeader colEntCount;
        private DevComponents.DotNetBar.ButtonItem btnShowCounts;
        internal DevComponents.DotNetBar.Bar barSyncLayers;
        private DevComponents.DotNetBar.CheckBoxItem chkSyncLayers;
        private DevComponents.DotNetBar.ButtonItem buttonItem2;
        internal DevComponents.DotNetBar.ButtonItem buttonItem4;
        internal DevComponents.DotNetBar.ButtonItem buttonItem3;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayerManagerPanel));
            this.advTree1 = new DevComponents.AdvTree.AdvTree();
            this.columnHeader1 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader2 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader3 = new DevComponents.AdvTree.ColumnHeader();
            this.colEntCount = new DevComponents.AdvTree.ColumnHeader();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.colorPickerButton2 = new DevComponents.DotNetBar.ColorPickerButton();
            this.node1 = new DevComponents.AdvTree.Node();
            this.active = new DevComponents.DotNetBar.ElementStyle();
            this.contextMenuBar1 = new DevComponents.DotNetBar.ContextMenuBar();
            this.contextMenu1 = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowCounts = new DevComponents.DotNetBar.ButtonItem();
            this.mRename = new DevComponents.DotNetBar.ButtonItem();
            this.btnAddChild = new DevComponents.DotNetBar.ButtonItem();
            this.mDelete = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.btnColorByEntity = new DevComponents.DotNetBar.ButtonItem();
            this.colorPickerButton1 = new DevComponents.DotNetBar.ColorPickerButton();
            this.sideToolBar = new DevComponents.DotNetBar.Bar();
            this.btnAddLayer = new DevComponents.DotNetBar.ButtonItem();
            this.btnHideLayers = new DevComponents.DotNetBar.ButtonItem();
            this.btnIdentify = new DevComponents.DotNetBar.ButtonItem();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.barSyncLayers = new DevComponents.DotNetBar.Bar();
            this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem4 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem3 = new DevComponents.DotNetBar.ButtonItem();
            this.chkSyncLayers = new DevComponents.DotNetBar.CheckBoxItem();
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).BeginInit();
            this.advTree1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sideToolBar)).BeginInit();
            this.panelEx1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barSyncLayers)).BeginInit();
            this.SuspendLayout();
            // 
            // advTree1
            // 
            this.advTree1.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            // 
            // 
            // 
            this.advTree1.BackgroundStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(231)))), ((int)(((byte)(227)))), ((int)(((byte)(231)))));
            this.advTree1.BackgroundStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(48)))));
            this.advTree1.BackgroundStyle.Class = "TreeBorderKey";
            this.advTree1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.advTree1.CellEdit = true;
            this.advTree1.Columns.Add(this.columnHeader1);
            this.advTree1.Columns.Add(this.columnHeader2);
            this.advTree1.Columns.Add(this.columnHeader3);
            this.advTree1.Columns.Add(this.colEntCount);
            this.advTree1.ColumnStyleNormal = this.elementStyle1;
            this.advTree1.ColumnsVisible = false;
            this.advTree1.Controls.Add(this.colorPickerButton2);
            this.advTree1.DoubleClickTogglesNode = false;
            this.advTree1.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
            this.advTree1.ExpandWidth = 16;
            this.advTree1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.advTree1.ForeColor = System.Drawing.Color.Black;
            this.advTree1.GridColumnLines = false;
            this.advTree1.Indent = 8;
            this.advTree1.KeyboardSearchEnabled = false;
            this.advTree1.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.advTree1.Location = new System.Drawing.Point(1, 24);
            this.advTree1.Margin = new System.Windows.Forms.Padding(0);
            this.advTree1.MultiSelect = true;
            this.advTree1.Name = "advTree1";
            this.advTree1.NodeHorizontalSpacing = 0;
            this.advTree1.Nodes.AddRange(new DevComponents.AdvTree.Node[] {
            this.node1});
            this.advTree1.NodeStyle = this.elementStyle1;
            this.advTree1.NodeStyleExpanded = this.elementStyle1;
            this.advTree1.PathSeparator = ";";
            this.advTree1.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.FullRowSelect;
            this.advTree1.Size = new System.Drawing.Size(243, 376);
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
            // 
            // columnHeader1
            // 
            this.columnHeader1.CellsBackColor = System.Drawing.Color.White;
            this.columnHeader1.MinimumWidth = 32;
            this.columnHeader1.Name = "columnHeader1";
            this.columnHeader1.StretchToFill = true;
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width.Absolute = 125;
            // 
            // columnHeader2
            // 
            this.columnHeader2.CellsBackColor = System.Drawing.Color.White;
            this.columnHeader2.MinimumWidth = 24;
            this.columnHeader2.Name = "columnHeader2";
            this.columnHeader2.Text = "Editable";
            this.columnHeader2.Width.Absolute = 24;
            this.columnHeader2.Width.AutoSize = true;
            // 
            // columnHeader3
            // 
            this.columnHeader3.CellsBackColor = System.Drawing.Color.White;
            this.columnHeader3.MinimumWidth = 24;
            this.columnHeader3.Name = "columnHeader3";
            this.columnHeader3.Text = "Color Mode";
            this.columnHeader3.Width.Absolute = 24;
            this.columnHeader3.Width.AutoSize = true;
            // 
            // colEntCount
            // 
            this.colEntCount.Name = "colEntCount";
            this.colEntCount.Text = "Entities";
            this.colEntCount.Visible = false;
            this.colEntCount.Width.Absolute = 150;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            // 
            // colorPickerButton2
            // 
            this.colorPickerButton2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.colorPickerButton2.BackColor = System.Drawing.Color.Transparent;
            this.colorPickerButton2.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.colorPickerButton2.Image = ((System.Drawing.Image)(resources.GetObject("colorPickerButton2.Image")));
            this.colorPickerButton2.Location = new System.Drawing.Point(18, 60);
            this.colorPickerButton2.Margin = new System.Windows.Forms.Padding(0);
            this.colorPickerButton2.Name = "colorPickerButton2";
            this.colorPickerButton2.SelectedColorImageRectangle = new System.Drawing.Rectangle(2, 2, 12, 12);
            this.colorPickerButton2.Size = new System.Drawing.Size(42, 32);
            this.colorPickerButton2.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.colorPickerButton2.TabIndex = 0;
            this.colorPickerButton2.Visible = false;
            this.colorPickerButton2.SelectedColorChanged += new System.EventHandler(this.colorPickerButton2_SelectedColorChanged);
            this.colorPickerButton2.PopupOpen += new System.EventHandler(this.colorPickerButton2_PopupOpen);
            this.colorPickerButton2.Leave += new System.EventHandler(this.colorPickerButton2_Leave);
            this.colorPickerButton2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.colorPickerButton2_MouseClick);
            // 
            // node1
            // 
            this.node1.Name = "node1";
            this.node1.Text = "node1";
            // 
            // active
            // 
            this.active.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.active.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.active.Name = "active";
            // 
            // contextMenuBar1
            // 
            this.contextMenuBar1.DockSide = DevComponents.DotNetBar.eDockSide.Document;
            this.contextMenuBar1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contextMenuBar1.IsMaximized = false;
            this.contextMenuBar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.contextMenu1});
            this.contextMenuBar1.Location = new System.Drawing.Point(0, 248);
            this.contextMenuBar1.Margin = new System.Windows.Forms.Padding(4);
            this.contextMenuBar1.Name = "contextMenuBar1";
            this.contextMenuBar1.ProcessMnemonics = false;
            this.contextMenuBar1.Size = new System.Drawing.Size(208, 25);
            this.contextMenuBar1.Stretch = true;
            this.contextMenuBar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.contextMenuBar1.TabIndex = 30;
            this.contextMenuBar1.TabStop = false;
            // 
            // contextMenu1
            // 
            this.contextMenu1.AutoExpandOnClick = true;
            this.contextMenu1.Name = "contextMenu1";
            this.contextMenu1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnShowCounts,
            this.mRename,
            this.btnAddChild,
            this.mDelete});
            this.contextMenu1.Text = "contextMenu";
            // 
            // btnShowCounts
            // 
            this.btnShowCounts.AutoCheckOnClick = true;
            this.btnShowCounts.Name = "btnShowCounts";
            this.btnShowCounts.Text = "Show Entity Count";
            this.btnShowCounts.CheckedChanged += new System.EventHandler(this.BtnShowCounts_CheckedChanged);
            // 
            // mRename
            // 
            this.mRename.CommandParameter = "rename";
            this.mRename.Image = ((System.Drawing.Image)(resources.GetObject("mRename.Image")));
            this.mRename.ImageSmall = ((System.Drawing.Image)(resources.GetObject("mRename.ImageSmall")));
            this.mRename.Name = "mRename";
            this.mRename.Text = "Rename";
            this.mRename.Tooltip = "Rename selected item";
            this.mRename.Click += new System.EventHandler(this.mRename_Click);
            // 
            // btnAddChild
            // 
            this.btnAddChild.Name = "btnAddChild";
            this.btnAddChild.Text = "Add Child Layer";
            this.btnAddChild.Click += new System.EventHandler(this.btnAddChild_Click);
            // 
            // mDelete
            // 
            this.mDelete.BeginGroup = true;
            this.mDelete.CommandParameter = "";
            this.mDelete.Image = ((System.Drawing.Image)(resources.GetObject("mDelete.Image")));
            this.mDelete.Name = "mDelete";
            this.mDelete.Text = "Remove";
            this.mDelete.Tooltip = "Delete layer its children and entities";
            this.mDelete.Click += new System.EventHandler(this.mDelete_Click);
            // 
            // buttonItem1
            // 
            this.buttonItem1.FixedSize = new System.Drawing.Size(40, 10);
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Text = "By Entity";
            // 
            // btnColorByEntity
            // 
            this.btnColorByEntity.FixedSize = new System.Drawing.Size(150, 24);
            this.btnColorByEntity.Name = "btnColorByEntity";
            this.btnColorByEntity.Text = "By Entity";
            // 
            // colorPickerButton1
            // 
            this.colorPickerButton1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.colorPickerButton1.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.colorPickerButton1.Image = ((System.Drawing.Image)(resources.GetObject("colorPickerButton1.Image")));
            this.colorPickerButton1.Location = new System.Drawing.Point(75, 66);
            this.colorPickerButton1.Name = "colorPickerButton1";
            this.colorPickerButton1.SelectedColorImageRectangle = new System.Drawing.Rectangle(2, 2, 12, 12);
            this.colorPickerButton1.Size = new System.Drawing.Size(37, 23);
            this.colorPickerButton1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.colorPickerButton1.TabIndex = 1;
            // 
            // sideToolBar
            // 
            this.sideToolBar.AccessibleDescription = "Bar1 (Bar1)";
            this.sideToolBar.AccessibleName = "Bar1";
            this.sideToolBar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.sideToolBar.AntiAlias = true;
            this.sideToolBar.CanMove = false;
            this.sideToolBar.CanUndock = false;
            this.sideToolBar.Dock = System.Windows.Forms.DockStyle.Top;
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
            this.sideToolBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sideToolBar.TabIndex = 198;
            this.sideToolBar.TabStop = false;
            this.sideToolBar.Text = "Bar1";
            // 
            // btnAddLayer
            // 
            this.btnAddLayer.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnAddLayer.Image = ((System.Drawing.Image)(resources.GetObject("btnAddLayer.Image")));
            this.btnAddLayer.Name = "btnAddLayer";
            this.btnAddLayer.Text = "Add";
            this.btnAddLayer.Tooltip = "Add new layer and make it active";
            this.btnAddLayer.Click += new System.EventHandler(this.btnAddLayer_Click);
            // 
            // btnHideLayers
            // 
            this.btnHideLayers.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnHideLayers.CommandParameter = "";
            this.btnHideLayers.FixedSize = new System.Drawing.Size(60, 0);
            this.btnHideLayers.Image = ((System.Drawing.Image)(resources.GetObject("btnHideLayers.Image")));
            this.btnHideLayers.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.btnHideLayers.Name = "btnHideLayers";
            this.btnHideLayers.Text = "Hide";
            this.btnHideLayers.Tooltip = "Hide layers by selecting entities";
            this.btnHideLayers.Click += new System.EventHandler(this.btnHideLayers_Click);
            // 
            // btnIdentify
            // 
            this.btnIdentify.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnIdentify.CommandParameter = "";
            this.btnIdentify.FixedSize = new System.Drawing.Size(80, 0);
            this.btnIdentify.Image = ((System.Drawing.Image)(resources.GetObject("btnIdentify.Image")));
            this.btnIdentify.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.btnIdentify.Name = "btnIdentify";
            this.btnIdentify.Text = "Identify";
            this.btnIdentify.Tooltip = "Show all entities on a layer by clicking entities";
            this.btnIdentify.Click += new System.EventHandler(this.btnIdentify_Click);
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.barSyncLayers);
            this.panelEx1.Controls.Add(this.contextMenuBar1);
            this.panelEx1.Controls.Add(this.sideToolBar);
            this.panelEx1.Controls.Add(this.advTree1);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(245, 400);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 197;
            this.panelEx1.Text = "panelEx1";
            this.panelEx1.Resize += new System.EventHandler(this.panelEx1_Resize);
            // 
            // barSyncLayers
            // 
            this.barSyncLayers.AccessibleDescription = "Bar1 (Bar1)";
            this.barSyncLayers.AccessibleName = "Bar1";
            this.barSyncLayers.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.barSyncLayers.AntiAlias = true;
            this.barSyncLayers.CanMove = false;
            this.barSyncLayers.CanUndock = false;
            this.barSyncLayers.Dock = System.Windows.Forms.DockStyle.Top;
            this.barSyncLayers.DockedBorderStyle = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.barSyncLayers.DockSide = DevComponents.DotNetBar.eDockSide.Document;
            this.barSyncLayers.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.barSyncLayers.IsMaximized = false;
            this.barSyncLayers.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.chkSyncLayers});
            this.barSyncLayers.ItemSpacing = 3;
            this.barSyncLayers.Location = new System.Drawing.Point(0, 29);
            this.barSyncLayers.Margin = new System.Windows.Forms.Padding(0);
            this.barSyncLayers.Name = "barSyncLayers";
            this.barSyncLayers.PaddingBottom = 0;
            this.barSyncLayers.PaddingLeft = 5;
            this.barSyncLayers.PaddingRight = 5;
            this.barSyncLayers.PaddingTop = 0;
            this.barSyncLayers.RoundCorners = false;
            this.barSyncLayers.SingleLineColor = System.Drawing.Color.Transparent;
            this.barSyncLayers.Size = new System.Drawing.Size(245, 29);
            this.barSyncLayers.Stretch = true;
            this.barSyncLayers.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.barSyncLayers.TabIndex = 199;
            this.barSyncLayers.TabStop = false;
            this.barSyncLayers.Text = "Bar1";
            // 
            // buttonItem2
            // 
            this.buttonItem2.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem2.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem2.Image")));
            this.buttonItem2.Name = "buttonItem2";
            this.buttonItem2.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem4});
            this.buttonItem2.Text = "Add";
            this.buttonItem2.Tooltip = "Add new layer and make it active";
            // 
            // buttonItem4
            // 
            this.buttonItem4.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem4.CommandParameter = "";
            this.buttonItem4.FixedSize = new System.Drawing.Size(80, 0);
            this.buttonItem4.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem4.Image")));
            this.buttonItem4.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem4.Name = "buttonItem4";
            this.buttonItem4.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem3});
            this.buttonItem4.Text = "Identify";
            this.buttonItem4.Tooltip = "Show all entities on a layer by clicking entities";
            // 
            // buttonItem3
            // 
            this.buttonItem3.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem3.CommandParameter = "";
            this.buttonItem3.FixedSize = new System.Drawing.Size(60, 0);
            this.buttonItem3.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem3.Image")));
            this.buttonItem3.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem3.Name = "buttonItem3";
            this.buttonItem3.Text = "Hide";
            this.buttonItem3.Tooltip = "Hide layers by selecting entities";
            // 
            // chkSyncLayers
            // 
            this.chkSyncLayers.Name = "chkSyncLayers";
            this.chkSyncLayers.Text = "Sync Layers To Design";
            this.chkSyncLayers.Click += new System.EventHandler(this.chkSyncLayers_Click);
            // 
            // LayerManagerPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.Controls.Add(this.panelEx1);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "LayerManagerPanel";
            this.Size = new System.Drawing.Size(245, 400);
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).EndInit();
            this.advTree1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sideToolBar)).EndInit();
            this.panelEx1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barSyncLayers)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
