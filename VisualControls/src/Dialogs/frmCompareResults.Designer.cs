namespace VisualControls.Dialogs
{
    partial class frmCompareResults
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblGrouping = new DevComponents.DotNetBar.LabelX();
            this.cmboGrouping = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.cmboItmNone = new DevComponents.Editors.ComboItem();
            this.cmboItmByDesign = new DevComponents.Editors.ComboItem();
            this.cmboItmByRoom = new DevComponents.Editors.ComboItem();
            this.cmboItmByPhase = new DevComponents.Editors.ComboItem();
            this.tblTop = new System.Windows.Forms.TableLayoutPanel();
            this.pnlSorting = new System.Windows.Forms.Panel();
            this.lblSorting = new DevComponents.DotNetBar.LabelX();
            this.cmboSorting = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.cmboItmLabel = new DevComponents.Editors.ComboItem();
            this.cmboItmCatalog = new DevComponents.Editors.ComboItem();
            this.cmboItmDifference = new DevComponents.Editors.ComboItem();
            this.pnlGrouping = new System.Windows.Forms.Panel();
            this.btnExport = new DevComponents.DotNetBar.ButtonX();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.gridResults = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.colLabel = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.colCatalog = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.colDifference = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.tblTop.SuspendLayout();
            this.pnlSorting.SuspendLayout();
            this.pnlGrouping.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblGrouping
            // 
            this.lblGrouping.AutoSize = true;
            this.lblGrouping.BackColor = System.Drawing.Color.White;
            this.lblGrouping.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblGrouping.ForeColor = System.Drawing.Color.Black;
            this.lblGrouping.Location = new System.Drawing.Point(3, 3);
            this.lblGrouping.Name = "lblGrouping";
            this.lblGrouping.Size = new System.Drawing.Size(55, 18);
            this.lblGrouping.TabIndex = 0;
            this.lblGrouping.Text = "Grouping:";
            this.lblGrouping.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // cmboGrouping
            // 
            this.cmboGrouping.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cmboGrouping.DisplayMember = "Text";
            this.cmboGrouping.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboGrouping.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboGrouping.Enabled = false;
            this.cmboGrouping.ForeColor = System.Drawing.Color.Black;
            this.cmboGrouping.FormattingEnabled = true;
            this.cmboGrouping.ItemHeight = 18;
            this.cmboGrouping.Items.AddRange(new object[] {
            this.cmboItmNone,
            this.cmboItmByDesign,
            this.cmboItmByRoom,
            this.cmboItmByPhase});
            this.cmboGrouping.Location = new System.Drawing.Point(64, 3);
            this.cmboGrouping.Name = "cmboGrouping";
            this.cmboGrouping.Size = new System.Drawing.Size(132, 24);
            this.cmboGrouping.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboGrouping.TabIndex = 1;
            // 
            // cmboItmNone
            // 
            this.cmboItmNone.Text = "None";
            this.cmboItmNone.Value = "None";
            // 
            // cmboItmByDesign
            // 
            this.cmboItmByDesign.Text = "By Design";
            this.cmboItmByDesign.Value = "Drawing";
            // 
            // cmboItmByRoom
            // 
            this.cmboItmByRoom.Text = "By Room";
            this.cmboItmByRoom.Value = "Room";
            // 
            // cmboItmByPhase
            // 
            this.cmboItmByPhase.Text = "By Phase";
            this.cmboItmByPhase.Value = "Phase";
            // 
            // tblTop
            // 
            this.tblTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tblTop.BackColor = System.Drawing.Color.FromArgb(211, 211, 211);
            this.tblTop.ColumnCount = 3;
            this.tblTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblTop.Controls.Add(this.pnlSorting, 1, 0);
            this.tblTop.Controls.Add(this.pnlGrouping, 0, 0);
            this.tblTop.Controls.Add(this.btnExport, 2, 0);
            this.tblTop.ForeColor = System.Drawing.Color.Black;
            this.tblTop.Location = new System.Drawing.Point(12, 12);
            this.tblTop.Margin = new System.Windows.Forms.Padding(0);
            this.tblTop.Name = "tblTop";
            this.tblTop.RowCount = 1;
            this.tblTop.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblTop.Size = new System.Drawing.Size(502, 34);
            this.tblTop.TabIndex = 5;
            // 
            // pnlSorting
            // 
            this.pnlSorting.BackColor = System.Drawing.Color.FromArgb(211, 211, 211);
            this.pnlSorting.Controls.Add(this.lblSorting);
            this.pnlSorting.Controls.Add(this.cmboSorting);
            this.pnlSorting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSorting.ForeColor = System.Drawing.Color.Black;
            this.pnlSorting.Location = new System.Drawing.Point(200, 0);
            this.pnlSorting.Margin = new System.Windows.Forms.Padding(0);
            this.pnlSorting.Name = "pnlSorting";
            this.pnlSorting.Size = new System.Drawing.Size(200, 34);
            this.pnlSorting.TabIndex = 7;
            // 
            // lblSorting
            // 
            this.lblSorting.AutoSize = true;
            this.lblSorting.BackColor = System.Drawing.Color.White;
            this.lblSorting.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSorting.ForeColor = System.Drawing.Color.Black;
            this.lblSorting.Location = new System.Drawing.Point(14, 3);
            this.lblSorting.Name = "lblSorting";
            this.lblSorting.Size = new System.Drawing.Size(44, 18);
            this.lblSorting.TabIndex = 0;
            this.lblSorting.Text = "Sorting:";
            this.lblSorting.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // cmboSorting
            // 
            this.cmboSorting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cmboSorting.DisplayMember = "Text";
            this.cmboSorting.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboSorting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboSorting.Enabled = false;
            this.cmboSorting.ForeColor = System.Drawing.Color.Black;
            this.cmboSorting.FormattingEnabled = true;
            this.cmboSorting.ItemHeight = 18;
            this.cmboSorting.Items.AddRange(new object[] {
            this.cmboItmLabel,
            this.cmboItmCatalog,
            this.cmboItmDifference});
            this.cmboSorting.Location = new System.Drawing.Point(64, 3);
            this.cmboSorting.Name = "cmboSorting";
            this.cmboSorting.Size = new System.Drawing.Size(132, 24);
            this.cmboSorting.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboSorting.TabIndex = 1;
            // 
            // cmboItmLabel
            // 
            this.cmboItmLabel.Text = "Label";
            this.cmboItmLabel.Value = "Label";
            // 
            // cmboItmCatalog
            // 
            this.cmboItmCatalog.Text = "Catalog";
            this.cmboItmCatalog.Value = "Catalog";
            // 
            // cmboItmDifference
            // 
            this.cmboItmDifference.Text = "Difference";
            this.cmboItmDifference.Value = "Quantity";
            // 
            // pnlGrouping
            // 
            this.pnlGrouping.BackColor = System.Drawing.Color.FromArgb(211, 211, 211);
            this.pnlGrouping.Controls.Add(this.lblGrouping);
            this.pnlGrouping.Controls.Add(this.cmboGrouping);
            this.pnlGrouping.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGrouping.ForeColor = System.Drawing.Color.Black;
            this.pnlGrouping.Location = new System.Drawing.Point(0, 0);
            this.pnlGrouping.Margin = new System.Windows.Forms.Padding(0);
            this.pnlGrouping.Name = "pnlGrouping";
            this.pnlGrouping.Size = new System.Drawing.Size(200, 34);
            this.pnlGrouping.TabIndex = 6;
            // 
            // btnExport
            // 
            this.btnExport.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExport.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnExport.Location = new System.Drawing.Point(403, 3);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(96, 28);
            this.btnExport.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnExport.TabIndex = 2;
            this.btnExport.Text = "Export";
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(430, 453);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(85, 27);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 78;
            this.btnOK.Text = "OK";
            // 
            // gridResults
            // 
            this.gridResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridResults.BackColor = System.Drawing.Color.White;
            this.gridResults.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridResults.ForeColor = System.Drawing.Color.Black;
            this.gridResults.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.gridResults.Location = new System.Drawing.Point(12, 49);
            this.gridResults.Name = "gridResults";
            this.gridResults.PrimaryGrid.AllowEdit = false;
            this.gridResults.PrimaryGrid.ColumnDragBehavior = DevComponents.DotNetBar.SuperGrid.ColumnDragBehavior.None;
            this.gridResults.PrimaryGrid.ColumnGroupHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            this.gridResults.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            this.gridResults.PrimaryGrid.Columns.Add(this.colLabel);
            this.gridResults.PrimaryGrid.Columns.Add(this.colCatalog);
            this.gridResults.PrimaryGrid.Columns.Add(this.colDifference);
            this.gridResults.PrimaryGrid.InitialActiveRow = DevComponents.DotNetBar.SuperGrid.RelativeRow.None;
            this.gridResults.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.gridResults.PrimaryGrid.ShowGroupUnderline = false;
            this.gridResults.PrimaryGrid.ShowRowHeaders = false;
            this.gridResults.Size = new System.Drawing.Size(503, 399);
            this.gridResults.TabIndex = 79;
            // 
            // colLabel
            // 
            this.colLabel.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.ColumnHeader;
            this.colLabel.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colLabel.CellStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
            this.colLabel.Name = "Label";
            this.colLabel.Tag = "Label";
            // 
            // colCatalog
            // 
            this.colCatalog.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.AllCells;
            this.colCatalog.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colCatalog.CellStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            this.colCatalog.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            this.colCatalog.Name = "Catalog";
            this.colCatalog.Tag = "Catalog";
            // 
            // colDifference
            // 
            this.colDifference.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.ColumnHeader;
            this.colDifference.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colDifference.CellStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
            this.colDifference.Name = "Delta";
            this.colDifference.Tag = "Difference";
            // 
            // frmCompareResults
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(526, 482);
            this.Controls.Add(this.gridResults);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tblTop);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "frmCompareResults";
            this.RenderFormIcon = false;
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Comparison Results";
            this.TitleText = "Comparison Results";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmCompareResults_FormClosed);
            this.tblTop.ResumeLayout(false);
            this.pnlSorting.ResumeLayout(false);
            this.pnlSorting.PerformLayout();
            this.pnlGrouping.ResumeLayout(false);
            this.pnlGrouping.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private DevComponents.DotNetBar.LabelX lblGrouping;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboGrouping;
        private DevComponents.Editors.ComboItem cmboItmNone;
        private DevComponents.Editors.ComboItem cmboItmByRoom;
        private DevComponents.Editors.ComboItem cmboItmByPhase;
        private DevComponents.Editors.ComboItem cmboItmByDesign;
        private DevComponents.DotNetBar.ButtonX btnExport;
        private System.Windows.Forms.TableLayoutPanel tblTop;
        private System.Windows.Forms.Panel pnlSorting;
        private DevComponents.DotNetBar.LabelX lblSorting;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboSorting;
        private DevComponents.Editors.ComboItem cmboItmLabel;
        private DevComponents.Editors.ComboItem cmboItmCatalog;
        private DevComponents.Editors.ComboItem cmboItmDifference;
        private System.Windows.Forms.Panel pnlGrouping;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl gridResults;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colLabel;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colCatalog;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colDifference;
    }
}
