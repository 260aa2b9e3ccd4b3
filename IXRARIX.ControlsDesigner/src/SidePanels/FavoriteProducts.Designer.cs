namespace IXRARIX.ControlsDesigner.SidePanels
{
    partial class FavoriteProducts
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FavoriteProducts));
            this.advTree1 = new DevComponents.AdvTree.AdvTree();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.colorPickerButton2 = new DevComponents.DotNetBar.ColorPickerButton();
            this.node1 = new DevComponents.AdvTree.Node();
            this.contextMenuBar1 = new DevComponents.DotNetBar.ContextMenuBar();
            this.contextMenu1 = new DevComponents.DotNetBar.ButtonItem();
            this.mDelete = new DevComponents.DotNetBar.ButtonItem();
            this.btnAddGroup = new DevComponents.DotNetBar.ButtonItem();
            this.mSort = new DevComponents.DotNetBar.ButtonItem();
            this.btnHotkey = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem1 = new DevComponents.DotNetBar.LabelItem();
            this.txtHotKey = new DevComponents.DotNetBar.TextBoxItem();
            this.btnHotKeyConfirm = new DevComponents.DotNetBar.ButtonItem();
            this.lblNoFavorites = new System.Windows.Forms.Label();
            this.btnImportExport = new DevComponents.DotNetBar.ButtonX();
            this.btnExportFav = new DevComponents.DotNetBar.ButtonItem();
            this.btnImportFavorites = new DevComponents.DotNetBar.ButtonItem();
            this.btnReset = new DevComponents.DotNetBar.ButtonItem();
            this.btnGenerateLbl = new DevComponents.DotNetBar.ButtonX();
            this.btnCreateLables = new DevComponents.DotNetBar.ButtonItem();
            this.btnUseSavedLbl = new DevComponents.DotNetBar.ButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).BeginInit();
            this.advTree1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // advTree1
            // 
            this.advTree1.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.advTree1.BackColor = System.Drawing.Color.White;
            this.advTree1.BackgroundStyle.BackColor = System.Drawing.Color.White;
            this.advTree1.BackgroundStyle.BorderColor = System.Drawing.Color.White;
            this.advTree1.BackgroundStyle.Class = "TreeBorderKey";
            this.advTree1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.advTree1.CausesValidation = false;
            this.advTree1.CellEdit = true;
            this.advTree1.ColumnStyleNormal = this.elementStyle1;
            this.advTree1.ColumnsVisible = false;
            this.advTree1.Controls.Add(this.colorPickerButton2);
            this.advTree1.DoubleClickTogglesNode = false;
            this.advTree1.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
            this.advTree1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.advTree1.ForeColor = System.Drawing.Color.Black;
            this.advTree1.GridColumnLines = false;
            this.advTree1.Indent = 0;
            this.advTree1.KeyboardSearchEnabled = false;
            this.advTree1.LicenseKey = "<DOTNETBAR-LICENSE-KEY>";
            this.advTree1.Location = new System.Drawing.Point(18, 55);
            this.advTree1.Margin = new System.Windows.Forms.Padding(0);
            this.advTree1.Name = "advTree1";
            this.advTree1.NodeHorizontalSpacing = 0;
            this.advTree1.Nodes.AddRange(new DevComponents.AdvTree.Node[] {
            this.node1});
            this.advTree1.NodeStyle = this.elementStyle1;
            this.advTree1.NodeStyleExpanded = this.elementStyle1;
            this.advTree1.PathSeparator = ";";
            this.advTree1.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.HighlightCells;
            this.advTree1.Size = new System.Drawing.Size(225, 424);
            this.advTree1.Styles.Add(this.elementStyle1);
            this.advTree1.TabIndex = 6;
            this.advTree1.Text = "advTree1";
            this.advTree1.TileGroupLineColor = System.Drawing.Color.White;
            this.advTree1.AfterExpand += new DevComponents.AdvTree.AdvTreeNodeEventHandler(this.AdvTree1_AfterExpand);
            this.advTree1.AfterCellEditComplete += new DevComponents.AdvTree.CellEditEventHandler(this.advTree1_AfterCellEditComplete);
            this.advTree1.AfterNodeDrop += new DevComponents.AdvTree.TreeDragDropEventHandler(this.advTree1_AfterNodeDrop);
            this.advTree1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.advTree1_MouseDown);
            this.advTree1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.advTree1_MouseUp);
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.Color.Black;
            // 
            // colorPickerButton2
            // 
            this.colorPickerButton2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.colorPickerButton2.BackColor = System.Drawing.Color.Transparent;
            this.colorPickerButton2.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.colorPickerButton2.Image = ((System.Drawing.Image)(resources.GetObject("colorPickerButton2.Image")));
            this.colorPickerButton2.Location = new System.Drawing.Point(18, 719);
            this.colorPickerButton2.Margin = new System.Windows.Forms.Padding(0);
            this.colorPickerButton2.Name = "colorPickerButton2";
            this.colorPickerButton2.SelectedColorImageRectangle = new System.Drawing.Rectangle(2, 2, 12, 12);
            this.colorPickerButton2.Size = new System.Drawing.Size(64, 31);
            this.colorPickerButton2.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.colorPickerButton2.TabIndex = 0;
            this.colorPickerButton2.Visible = false;
            // 
            // node1
            // 
            this.node1.Expanded = true;
            this.node1.Name = "node1";
            this.node1.Text = "node1";
            // 
            // contextMenuBar1
            // 
            this.contextMenuBar1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contextMenuBar1.IsMaximized = false;
            this.contextMenuBar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.contextMenu1});
            this.contextMenuBar1.Location = new System.Drawing.Point(2, 244);
            this.contextMenuBar1.Margin = new System.Windows.Forms.Padding(4);
            this.contextMenuBar1.Name = "contextMenuBar1";
            this.contextMenuBar1.ProcessMnemonics = false;
            this.contextMenuBar1.Size = new System.Drawing.Size(258, 25);
            this.contextMenuBar1.Stretch = true;
            this.contextMenuBar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.contextMenuBar1.TabIndex = 31;
            this.contextMenuBar1.TabStop = false;
            // 
            // contextMenu1
            // 
            this.contextMenu1.AutoExpandOnClick = true;
            this.contextMenu1.Name = "contextMenu1";
            this.contextMenu1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.mDelete,
            this.btnAddGroup,
            this.mSort,
            this.btnHotkey});
            this.contextMenu1.Text = "contextMenu";
            // 
            // mDelete
            // 
            this.mDelete.CommandParameter = "";
            this.mDelete.Image = ((System.Drawing.Image)(resources.GetObject("mDelete.Image")));
            this.mDelete.Name = "mDelete";
            this.mDelete.Text = "Remove";
            this.mDelete.Tooltip = "Delete layer its children and entities";
            this.mDelete.Click += new System.EventHandler(this.mDelete_Click);
            // 
            // btnAddGroup
            // 
            this.btnAddGroup.Name = "btnAddGroup";
            this.btnAddGroup.Text = "Add Group";
            this.btnAddGroup.Click += new System.EventHandler(this.btnAddGroup_Click);
            // 
            // mSort
            // 
            this.mSort.Name = "mSort";
            this.mSort.Text = "Sort A-Z";
            this.mSort.Click += new System.EventHandler(this.mSort_Click);
            // 
            // btnHotkey
            // 
            this.btnHotkey.AutoCollapseOnClick = false;
            this.btnHotkey.BeginGroup = true;
            this.btnHotkey.Name = "btnHotkey";
            this.btnHotkey.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem1,
            this.txtHotKey,
            this.btnHotKeyConfirm});
            this.btnHotkey.Text = "Change Hotkey #";
            // 
            // labelItem1
            // 
            this.labelItem1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem1.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem1.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem1.Name = "labelItem1";
            this.labelItem1.PaddingBottom = 1;
            this.labelItem1.PaddingLeft = 10;
            this.labelItem1.PaddingTop = 1;
            this.labelItem1.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem1.Text = "Enter new number";
            // 
            // txtHotKey
            // 
            this.txtHotKey.Name = "txtHotKey";
            this.txtHotKey.WatermarkColor = System.Drawing.SystemColors.GrayText;
            this.txtHotKey.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtHotKey_KeyDown);
            // 
            // btnHotKeyConfirm
            // 
            this.btnHotKeyConfirm.Name = "btnHotKeyConfirm";
            this.btnHotKeyConfirm.Text = "OK";
            this.btnHotKeyConfirm.Click += new System.EventHandler(this.BtnHotKeyConfirm_Click);
            // 
            // lblNoFavorites
            // 
            this.lblNoFavorites.AutoSize = true;
            this.lblNoFavorites.Location = new System.Drawing.Point(26, 416);
            this.lblNoFavorites.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblNoFavorites.Name = "lblNoFavorites";
            this.lblNoFavorites.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.lblNoFavorites.Size = new System.Drawing.Size(173, 18);
            this.lblNoFavorites.TabIndex = 32;
            this.lblNoFavorites.Text = "Add favorites from project schedule";
            this.lblNoFavorites.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblNoFavorites.Visible = false;
            // 
            // btnImportExport
            // 
            this.btnImportExport.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnImportExport.AutoExpandOnClick = true;
            this.btnImportExport.BackColor = System.Drawing.Color.White;
            this.btnImportExport.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnImportExport.Image = ((System.Drawing.Image)(resources.GetObject("btnImportExport.Image")));
            this.btnImportExport.Location = new System.Drawing.Point(232, 22);
            this.btnImportExport.Name = "btnImportExport";
            this.btnImportExport.Size = new System.Drawing.Size(28, 24);
            this.btnImportExport.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnImportExport.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnExportFav,
            this.btnImportFavorites,
            this.btnReset});
            this.btnImportExport.TabIndex = 7;
            this.btnImportExport.Tooltip = "Share Favorites";
            // 
            // btnExportFav
            // 
            this.btnExportFav.GlobalItem = false;
            this.btnExportFav.Image = ((System.Drawing.Image)(resources.GetObject("btnExportFav.Image")));
            this.btnExportFav.Name = "btnExportFav";
            this.btnExportFav.Text = "Export";
            this.btnExportFav.Tooltip = "Exports a file you can share";
            this.btnExportFav.Click += new System.EventHandler(this.btnExportFav_Click);
            // 
            // btnImportFavorites
            // 
            this.btnImportFavorites.GlobalItem = false;
            this.btnImportFavorites.Image = ((System.Drawing.Image)(resources.GetObject("btnImportFavorites.Image")));
            this.btnImportFavorites.Name = "btnImportFavorites";
            this.btnImportFavorites.Text = "Import";
            this.btnImportFavorites.Tooltip = "Adds list to your favorites with a shared file you select";
            this.btnImportFavorites.Click += new System.EventHandler(this.btnImportFavorites_Click);
            // 
            // btnReset
            // 
            this.btnReset.BeginGroup = true;
            this.btnReset.GlobalItem = false;
            this.btnReset.Name = "btnReset";
            this.btnReset.Text = "Clear";
            this.btnReset.Tooltip = "Remove All Favorites";
            this.btnReset.Click += new System.EventHandler(this.BtnReset_Click);
            // 
            // btnGenerateLbl
            // 
            this.btnGenerateLbl.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnGenerateLbl.AutoExpandOnClick = true;
            this.btnGenerateLbl.BackColor = System.Drawing.Color.White;
            this.btnGenerateLbl.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnGenerateLbl.Image = ((System.Drawing.Image)(resources.GetObject("btnGenerateLbl.Image")));
            this.btnGenerateLbl.Location = new System.Drawing.Point(233, 55);
            this.btnGenerateLbl.Name = "btnGenerateLbl";
            this.btnGenerateLbl.Size = new System.Drawing.Size(28, 24);
            this.btnGenerateLbl.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnGenerateLbl.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnCreateLables,
            this.btnUseSavedLbl});
            this.btnGenerateLbl.TabIndex = 1;
            this.btnGenerateLbl.Tooltip = "Use saved lbl or generate new labels";
            // 
            // btnCreateLables
            // 
            this.btnCreateLables.Name = "btnCreateLables";
            this.btnCreateLables.Text = "Create New Labels";
            this.btnCreateLables.Click += new System.EventHandler(this.btnGenerateLbl_Click);
            // 
            // btnUseSavedLbl
            // 
            this.btnUseSavedLbl.Name = "btnUseSavedLbl";
            this.btnUseSavedLbl.Text = "Use Saved Labels";
            this.btnUseSavedLbl.Click += new System.EventHandler(this.btnGenerateLbl_Click);
            // 
            // FavoriteProducts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnImportExport);
            this.Controls.Add(this.advTree1);
            this.Controls.Add(this.btnGenerateLbl);
            this.Controls.Add(this.lblNoFavorites);
            this.Controls.Add(this.contextMenuBar1);
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "FavoriteProducts";
            this.Size = new System.Drawing.Size(264, 513);
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).EndInit();
            this.advTree1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevComponents.AdvTree.AdvTree advTree1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.DotNetBar.ColorPickerButton colorPickerButton2;
        private DevComponents.AdvTree.Node node1;
        private DevComponents.DotNetBar.ContextMenuBar contextMenuBar1;
        private DevComponents.DotNetBar.ButtonItem contextMenu1;
        internal DevComponents.DotNetBar.ButtonItem mDelete;
        private DevComponents.DotNetBar.ButtonItem btnAddGroup;
        private DevComponents.DotNetBar.ButtonItem mSort;
        private System.Windows.Forms.Label lblNoFavorites;
        public DevComponents.DotNetBar.ButtonX btnGenerateLbl;
        public DevComponents.DotNetBar.ButtonX btnImportExport;
        private DevComponents.DotNetBar.ButtonItem btnExportFav;
        private DevComponents.DotNetBar.ButtonItem btnImportFavorites;
        private DevComponents.DotNetBar.ButtonItem btnCreateLables;
        private DevComponents.DotNetBar.ButtonItem btnUseSavedLbl;
        private DevComponents.DotNetBar.ButtonItem btnReset;
        private DevComponents.DotNetBar.ButtonItem btnHotkey;
        private DevComponents.DotNetBar.LabelItem labelItem1;
        private DevComponents.DotNetBar.TextBoxItem txtHotKey;
        private DevComponents.DotNetBar.ButtonItem btnHotKeyConfirm;
    }
}
