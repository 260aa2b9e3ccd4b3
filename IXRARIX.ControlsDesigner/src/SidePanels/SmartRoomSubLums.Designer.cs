namespace IXRARIX.ControlsDesigner.SidePanels
{
    partial class SmartRoomSubLums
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblTitle = new DevComponents.DotNetBar.LabelX();
            this.gridLums = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.colImg = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.colCatalog = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.colEdit = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.colDelete = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblTitle.Location = new System.Drawing.Point(0, 6);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(62, 18);
            this.lblTitle.TabIndex = 9;
            this.lblTitle.Text = "Luminaires:";
            // 
            // gridLums
            // 
            this.gridLums.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridLums.BackColor = System.Drawing.Color.White;
            this.gridLums.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridLums.ForeColor = System.Drawing.Color.Black;
            this.gridLums.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.gridLums.Location = new System.Drawing.Point(0, 30);
            this.gridLums.Name = "gridLums";
            this.gridLums.PrimaryGrid.AllowEdit = false;
            this.gridLums.PrimaryGrid.ColumnHeader.Visible = false;
            this.gridLums.PrimaryGrid.Columns.Add(this.colImg);
            this.gridLums.PrimaryGrid.Columns.Add(this.colCatalog);
            this.gridLums.PrimaryGrid.Columns.Add(this.colEdit);
            this.gridLums.PrimaryGrid.Columns.Add(this.colDelete);
            this.gridLums.PrimaryGrid.DefaultRowHeight = 65;
            this.gridLums.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.gridLums.PrimaryGrid.MultiSelect = false;
            this.gridLums.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            this.gridLums.PrimaryGrid.ShowColumnHeader = false;
            this.gridLums.PrimaryGrid.ShowRowDirtyMarker = false;
            this.gridLums.PrimaryGrid.ShowRowHeaders = false;
            this.gridLums.Size = new System.Drawing.Size(335, 459);
            this.gridLums.TabIndex = 10;
            // 
            // colImg
            // 
            this.colImg.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.None;
            this.colImg.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colImg.CellStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colImg.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colImg.MinimumWidth = 66;
            this.colImg.Name = "";
            this.colImg.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.None;
            this.colImg.Width = 66;
            // 
            // colCatalog
            // 
            this.colCatalog.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.colCatalog.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colCatalog.CellStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            this.colCatalog.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            this.colCatalog.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colCatalog.Name = "Catalog";
            // 
            // colEdit
            // 
            this.colEdit.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.None;
            this.colEdit.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colEdit.CellStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colEdit.MinimumWidth = 34;
            this.colEdit.Name = "";
            this.colEdit.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.None;
            this.colEdit.Width = 34;
            // 
            // colDelete
            // 
            this.colDelete.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.None;
            this.colDelete.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colDelete.CellStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colDelete.MinimumWidth = 34;
            this.colDelete.Name = "";
            this.colDelete.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.None;
            this.colDelete.Width = 34;
            // 
            // SmartRoomSubLums
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.gridLums);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SmartRoomSubLums";
            this.Size = new System.Drawing.Size(335, 492);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevComponents.DotNetBar.LabelX lblTitle;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl gridLums;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colImg;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colCatalog;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colEdit;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colDelete;
    }
}
