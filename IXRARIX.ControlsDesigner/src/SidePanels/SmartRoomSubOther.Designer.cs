namespace IXRARIX.ControlsDesigner.SidePanels
{
    partial class SmartRoomSubOther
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

        #region Designer generated code

        private void InitializeComponent()
        {
            this.gridDevices = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.colImg = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.colType = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.gridRequirements = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.colDone = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.colReq = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.lblDevices = new DevComponents.DotNetBar.LabelX();
            this.tblGrids = new System.Windows.Forms.TableLayoutPanel();
            this.lblReqs = new DevComponents.DotNetBar.LabelX();
            this.tblGrids.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridDevices
            // 
            this.gridDevices.BackColor = System.Drawing.Color.White;
            this.gridDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridDevices.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridDevices.ForeColor = System.Drawing.Color.Black;
            this.gridDevices.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.gridDevices.Location = new System.Drawing.Point(0, 137);
            this.gridDevices.Margin = new System.Windows.Forms.Padding(0);
            this.gridDevices.Name = "gridDevices";
            this.gridDevices.PrimaryGrid.AllowEdit = false;
            this.gridDevices.PrimaryGrid.ColumnHeader.Visible = false;
            this.gridDevices.PrimaryGrid.Columns.Add(this.colImg);
            this.gridDevices.PrimaryGrid.Columns.Add(this.colType);
            this.gridDevices.PrimaryGrid.DefaultRowHeight = 65;
            this.gridDevices.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.First;
            this.gridDevices.PrimaryGrid.MultiSelect = false;
            this.gridDevices.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            this.gridDevices.PrimaryGrid.ShowColumnHeader = false;
            this.gridDevices.PrimaryGrid.ShowRowDirtyMarker = false;
            this.gridDevices.PrimaryGrid.ShowRowHeaders = false;
            this.gridDevices.Size = new System.Drawing.Size(335, 346);
            this.gridDevices.TabIndex = 10;
            // 
            // colImg
            // 
            this.colImg.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.None;
            this.colImg.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colImg.CellStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colImg.MinimumWidth = 66;
            this.colImg.Name = "";
            this.colImg.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.FixedSize;
            this.colImg.Width = 66;
            // 
            // colType
            // 
            this.colType.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.AllCells;
            this.colType.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colType.CellStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            this.colType.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            this.colType.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colType.Name = "Type";
            // 
            // gridRequirements
            // 
            this.gridRequirements.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gridRequirements.BackColor = System.Drawing.Color.White;
            this.gridRequirements.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridRequirements.ForeColor = System.Drawing.Color.Black;
            this.gridRequirements.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.gridRequirements.Location = new System.Drawing.Point(0, 24);
            this.gridRequirements.Margin = new System.Windows.Forms.Padding(0);
            this.gridRequirements.Name = "gridRequirements";
            this.gridRequirements.PrimaryGrid.AllowEdit = false;
            this.gridRequirements.PrimaryGrid.AllowSelection = false;
            this.gridRequirements.PrimaryGrid.ColumnHeader.Visible = false;
            this.gridRequirements.PrimaryGrid.Columns.Add(this.colDone);
            this.gridRequirements.PrimaryGrid.Columns.Add(this.colReq);
            this.gridRequirements.PrimaryGrid.DefaultVisualStyles.GridPanelStyle.BorderPattern.All = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            this.gridRequirements.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.First;
            this.gridRequirements.PrimaryGrid.MultiSelect = false;
            this.gridRequirements.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            this.gridRequirements.PrimaryGrid.ShowColumnHeader = false;
            this.gridRequirements.PrimaryGrid.ShowRowDirtyMarker = false;
            this.gridRequirements.PrimaryGrid.ShowRowHeaders = false;
            this.gridRequirements.Size = new System.Drawing.Size(335, 89);
            this.gridRequirements.TabIndex = 11;
            // 
            // colDone
            // 
            this.colDone.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.None;
            this.colDone.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colDone.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colDone.MinimumWidth = 25;
            this.colDone.Name = "";
            this.colDone.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.FixedSize;
            this.colDone.Width = 25;
            // 
            // colReq
            // 
            this.colReq.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.AllCells;
            this.colReq.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colReq.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colReq.Name = "Requirement";
            // 
            // lblDevices
            // 
            this.lblDevices.AutoSize = true;
            // 
            // 
            // 
            this.lblDevices.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDevices.Location = new System.Drawing.Point(0, 116);
            this.lblDevices.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.lblDevices.Name = "lblDevices";
            this.lblDevices.Size = new System.Drawing.Size(45, 18);
            this.lblDevices.TabIndex = 12;
            this.lblDevices.Text = "Devices:";
            // 
            // tblGrids
            // 
            this.tblGrids.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tblGrids.ColumnCount = 1;
            this.tblGrids.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblGrids.Controls.Add(this.lblDevices, 0, 0);
            this.tblGrids.Controls.Add(this.gridDevices, 0, 1);
            this.tblGrids.Controls.Add(this.lblReqs, 0, 2);
            this.tblGrids.Controls.Add(this.gridRequirements, 0, 3);
            this.tblGrids.Location = new System.Drawing.Point(0, 6);
            this.tblGrids.Margin = new System.Windows.Forms.Padding(0);
            this.tblGrids.Name = "tblGrids";
            this.tblGrids.RowCount = 4;
            this.tblGrids.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblGrids.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblGrids.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblGrids.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblGrids.Size = new System.Drawing.Size(335, 483);
            this.tblGrids.TabIndex = 13;
            // 
            // lblReqs
            // 
            this.lblReqs.AutoSize = true;
            // 
            // 
            // 
            this.lblReqs.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblReqs.Location = new System.Drawing.Point(0, 3);
            this.lblReqs.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.lblReqs.Name = "lblReqs";
            this.lblReqs.Size = new System.Drawing.Size(142, 18);
            this.lblReqs.TabIndex = 14;
            this.lblReqs.Text = "Mising Requirements:";
            // 
            // SmartRoomSubOther
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tblGrids);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SmartRoomSubOther";
            this.Size = new System.Drawing.Size(335, 492);
            this.tblGrids.ResumeLayout(false);
            this.tblGrids.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.SuperGrid.SuperGridControl gridDevices;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colType;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl gridRequirements;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colReq;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colDone;
        private DevComponents.DotNetBar.LabelX lblDevices;
        private System.Windows.Forms.TableLayoutPanel tblGrids;
        private DevComponents.DotNetBar.LabelX lblReqs;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colImg;
    }
}
