namespace IXRARIX.SubmittalGenerator.docEditors {
    partial class AdvPackageEditor {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvPackageEditor));
            this.advTree1 = new DevComponents.AdvTree.AdvTree();
            this.columnHeader1 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader2 = new DevComponents.AdvTree.ColumnHeader();
            this.node1 = new DevComponents.AdvTree.Node();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.contextMenuBar1 = new DevComponents.DotNetBar.ContextMenuBar();
            this.contextMenu1 = new DevComponents.DotNetBar.ButtonItem();
            this.mRename = new DevComponents.DotNetBar.ButtonItem();
            this.mAddPDF = new DevComponents.DotNetBar.ButtonItem();
            this.btnCheckAll = new DevComponents.DotNetBar.ButtonItem();
            this.btnUncheckAll = new DevComponents.DotNetBar.ButtonItem();
            this.mDelete = new DevComponents.DotNetBar.ButtonItem();
            this.bar1 = new DevComponents.DotNetBar.Bar();
            this.checkBoxItem1 = new DevComponents.DotNetBar.CheckBoxItem();
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            this.SuspendLayout();
            // 
            // advTree1
            // 
            this.advTree1.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.advTree1.AllowExternalDrop = false;
            this.advTree1.BackColor = System.Drawing.SystemColors.Window;
            this.advTree1.BackgroundStyle.Class = "TreeBorderKey";
            this.advTree1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.advTree1.CellEdit = true;
            this.advTree1.Columns.Add(this.columnHeader1);
            this.advTree1.Columns.Add(this.columnHeader2);
            this.advTree1.ColumnsVisible = false;
            this.advTree1.ExpandButtonSize = new System.Drawing.Size(1, 1);
            this.advTree1.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Image;
            this.advTree1.ExpandWidth = 6;
            this.advTree1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.advTree1.GridColumnLines = false;
            this.advTree1.GridLinesColor = System.Drawing.Color.Silver;
            this.advTree1.GridRowLines = true;
            this.advTree1.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.advTree1.Location = new System.Drawing.Point(13, 23);
            this.advTree1.Margin = new System.Windows.Forms.Padding(0);
            this.advTree1.Name = "advTree1";
            this.advTree1.Nodes.AddRange(new DevComponents.AdvTree.Node[] {
            this.node1});
            this.advTree1.NodesConnector = this.nodeConnector1;
            this.advTree1.NodeSpacing = 4;
            this.advTree1.NodeStyle = this.elementStyle1;
            this.advTree1.PathSeparator = ";";
            this.advTree1.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.HighlightCells;
            this.advTree1.Size = new System.Drawing.Size(181, 317);
            this.advTree1.Styles.Add(this.elementStyle1);
            this.advTree1.TabIndex = 0;
            this.advTree1.Text = "advTree1";
            this.advTree1.AfterCheck += new DevComponents.AdvTree.AdvTreeCellEventHandler(this.advTree1_AfterCheck);
            this.advTree1.BeforeCellEdit += new DevComponents.AdvTree.CellEditEventHandler(this.advTree1_BeforeCellEdit);
            this.advTree1.AfterCellEditComplete += new DevComponents.AdvTree.CellEditEventHandler(this.advTree1_AfterCellEditComplete);
            this.advTree1.NodeDragStart += new System.EventHandler(this.advTree1_NodeDragStart);
            this.advTree1.AfterNodeDrop += new DevComponents.AdvTree.TreeDragDropEventHandler(this.advTree1_AfterNodeDrop);
            this.advTree1.NodeClick += new DevComponents.AdvTree.TreeNodeMouseEventHandler(this.advTree1_NodeClick);
            this.advTree1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.advTree1_MouseClick);
            this.advTree1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.advTree1_MouseUp);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Name = "columnHeader1";
            this.columnHeader1.StretchToFill = true;
            this.columnHeader1.Text = "Column";
            this.columnHeader1.Width.Absolute = 150;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Name = "columnHeader2";
            this.columnHeader2.Text = "Column";
            this.columnHeader2.Width.Absolute = 20;
            // 
            // node1
            // 
            this.node1.Expanded = true;
            this.node1.Name = "node1";
            this.node1.Text = "node1";
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            this.elementStyle1.WordWrap = true;
            // 
            // contextMenuBar1
            // 
            this.contextMenuBar1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contextMenuBar1.IsMaximized = false;
            this.contextMenuBar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.contextMenu1});
            this.contextMenuBar1.Location = new System.Drawing.Point(13, 344);
            this.contextMenuBar1.Margin = new System.Windows.Forms.Padding(4);
            this.contextMenuBar1.Name = "contextMenuBar1";
            this.contextMenuBar1.ProcessMnemonics = false;
            this.contextMenuBar1.Size = new System.Drawing.Size(157, 25);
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
            this.mRename,
            this.mAddPDF,
            this.btnCheckAll,
            this.btnUncheckAll,
            this.mDelete});
            this.contextMenu1.Text = "contextMenu";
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
            // mAddPDF
            // 
            this.mAddPDF.Name = "mAddPDF";
            this.mAddPDF.Text = "Add PDF";
            this.mAddPDF.Click += new System.EventHandler(this.mAddPDF_Click);
            // 
            // btnCheckAll
            // 
            this.btnCheckAll.Name = "btnCheckAll";
            this.btnCheckAll.Text = "Check All";
            this.btnCheckAll.Click += new System.EventHandler(this.btnCheckAll_Click);
            // 
            // btnUncheckAll
            // 
            this.btnUncheckAll.Name = "btnUncheckAll";
            this.btnUncheckAll.Text = "Uncheck All";
            this.btnUncheckAll.Click += new System.EventHandler(this.btnUncheckAll_Click);
            // 
            // mDelete
            // 
            this.mDelete.BeginGroup = true;
            this.mDelete.CommandParameter = "";
            this.mDelete.Image = ((System.Drawing.Image)(resources.GetObject("mDelete.Image")));
            this.mDelete.Name = "mDelete";
            this.mDelete.Text = "Remove";
            this.mDelete.Tooltip = "Delete Section";
            this.mDelete.Click += new System.EventHandler(this.mDelete_Click);
            // 
            // bar1
            // 
            this.bar1.AntiAlias = true;
            this.bar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.bar1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.bar1.IsMaximized = false;
            this.bar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.checkBoxItem1});
            this.bar1.Location = new System.Drawing.Point(0, 0);
            this.bar1.Margin = new System.Windows.Forms.Padding(2);
            this.bar1.Name = "bar1";
            this.bar1.Size = new System.Drawing.Size(213, 25);
            this.bar1.Stretch = true;
            this.bar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bar1.TabIndex = 35;
            this.bar1.TabStop = false;
            this.bar1.Text = "bar1";
            // 
            // checkBoxItem1
            // 
            this.checkBoxItem1.Name = "checkBoxItem1";
            this.checkBoxItem1.Text = "Select All";
            this.checkBoxItem1.CheckedChanged += new DevComponents.DotNetBar.CheckBoxChangeEventHandler(this.checkBoxItem1_CheckedChanged);
            // 
            // AdvPackageEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.advTree1);
            this.Controls.Add(this.bar1);
            this.Controls.Add(this.contextMenuBar1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "AdvPackageEditor";
            this.Size = new System.Drawing.Size(213, 379);
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.AdvTree.AdvTree advTree1;
        private DevComponents.AdvTree.Node node1;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.DotNetBar.ContextMenuBar contextMenuBar1;
        private DevComponents.DotNetBar.ButtonItem contextMenu1;
        internal DevComponents.DotNetBar.ButtonItem mRename;
        private DevComponents.DotNetBar.ButtonItem mAddPDF;
        internal DevComponents.DotNetBar.ButtonItem mDelete;
        private DevComponents.DotNetBar.ButtonItem btnCheckAll;
        private DevComponents.DotNetBar.ButtonItem btnUncheckAll;
        private DevComponents.DotNetBar.Bar bar1;
        private DevComponents.DotNetBar.CheckBoxItem checkBoxItem1;
        private DevComponents.AdvTree.ColumnHeader columnHeader1;
        private DevComponents.AdvTree.ColumnHeader columnHeader2;
    }
}
