namespace IXRARIX.ControlsDesigner.SidePanels
{
    partial class SmartRoomSubSensors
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

        private void InitializeComponent()
        {
            this.colImg = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.colType = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.tblGrids = new System.Windows.Forms.TableLayoutPanel();
            this.lblReqs = new DevComponents.DotNetBar.LabelX();
            this.gridSensors = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.gridColumn2 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.lblSensors = new DevComponents.DotNetBar.LabelX();
            this.gridRequirements = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.colDone = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.colReq = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.tblGrids.SuspendLayout();
            this.SuspendLayout();
            // 
            // colImg
            // 
            this.colImg.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.None;
            this.colImg.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colImg.CellStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colImg.MinimumWidth = 66;
            this.colImg.Name = "";
            this.colImg.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.None;
            this.colImg.Width = 66;
            // 
            // colType
            // 
            this.colType.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.colType.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colType.CellStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            this.colType.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            this.colType.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colType.Name = "Type";
            // 
            // tblGrids
            // 
            this.tblGrids.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tblGrids.ColumnCount = 1;
            this.tblGrids.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblGrids.Controls.Add(this.lblSensors, 0, 0);
            this.tblGrids.Controls.Add(this.gridSensors, 0, 1);
            this.tblGrids.Controls.Add(this.lblReqs, 0, 2);
            this.tblGrids.Controls.Add(this.gridRequirements, 0, 3);
            this.tblGrids.Location = new System.Drawing.Point(0, 5);
            this.tblGrids.Margin = new System.Windows.Forms.Padding(0);
            this.tblGrids.Name = "tblGrids";
            this.tblGrids.RowCount = 4;
            this.tblGrids.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblGrids.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblGrids.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblGrids.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblGrids.Size = new System.Drawing.Size(335, 483);
            this.tblGrids.TabIndex = 14;
            // 
            // lblReqs
            // 
            this.lblReqs.AutoSize = true;
            this.lblReqs.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblReqs.Location = new System.Drawing.Point(0, 3);
            this.lblReqs.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.lblReqs.Name = "lblReqs";
            this.lblReqs.Size = new System.Drawing.Size(142, 18);
            this.lblReqs.TabIndex = 14;
            this.lblReqs.Text = "Missing Requirements:";
            // 
            // gridSensors
            // 
            this.gridSensors.BackColor = System.Drawing.Color.White;
            this.gridSensors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridSensors.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridSensors.ForeColor = System.Drawing.Color.Black;
            this.gridSensors.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.gridSensors.Location = new System.Drawing.Point(0, 137);
            this.gridSensors.Margin = new System.Windows.Forms.Padding(0);
            this.gridSensors.Name = "gridSensors";
            this.gridSensors.PrimaryGrid.AllowEdit = false;
            this.gridSensors.PrimaryGrid.ColumnHeader.Visible = false;
            this.gridSensors.PrimaryGrid.Columns.Add(this.gridColumn1);
            this.gridSensors.PrimaryGrid.Columns.Add(this.gridColumn2);
            this.gridSensors.PrimaryGrid.DefaultRowHeight = 65;
            this.gridSensors.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.gridSensors.PrimaryGrid.MultiSelect = false;
            this.gridSensors.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            this.gridSensors.PrimaryGrid.ShowColumnHeader = false;
            this.gridSensors.PrimaryGrid.ShowRowDirtyMarker = false;
            this.gridSensors.PrimaryGrid.ShowRowHeaders = false;
            this.gridSensors.Size = new System.Drawing.Size(335, 346);
            this.gridSensors.TabIndex = 10;
            // 
            // gridColumn1
            // 
            this.gridColumn1.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.None;
            this.gridColumn1.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.gridColumn1.CellStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.gridColumn1.MinimumWidth = 66;
            this.gridColumn1.Name = "";
            this.gridColumn1.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.None;
            this.gridColumn1.Width = 66;
            // 
            // gridColumn2
            // 
            this.gridColumn2.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.gridColumn2.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.gridColumn2.CellStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            this.gridColumn2.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            this.gridColumn2.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.gridColumn2.Name = "Type";
            // 
            // lblSensors
            // 
            this.lblSensors.AutoSize = true;
            this.lblSensors.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSensors.Location = new System.Drawing.Point(0, 116);
            this.lblSensors.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.lblSensors.Name = "lblSensors";
            this.lblSensors.Size = new System.Drawing.Size(46, 18);
            this.lblSensors.TabIndex = 12;
            this.lblSensors.Text = "Sensors:";
            // 
            // gridRequirements
            // 
            this.gridRequirements.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridRequirements.BackColor = System.Drawing.Color.White;
            this.gridRequirements.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridRequirements.ForeColor = System.Drawing.Color.Black;
            this.gridRequirements.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.gridRequirements.Location = new System.Drawing.Point(0, 24);
            this.gridRequirements.Margin = new System.Windows.Forms.Padding(0);
            this.gridRequirements.Name = "gridRequirements";
            this.gridRequirements.PrimaryGrid.AllowEdit = false;
            this.gridRequirements.PrimaryGrid.AllowSelection = false;
            this.gridRequirements.PrimaryGrid.ColumnHeader.Visible = false;
            this.gridRequirements.PrimaryGrid.Columns.Add(this.colDone);
            this.gridRequirements.PrimaryGrid.Columns.Add(this.colReq);
            this.gridRequirements.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.gridRequirements.PrimaryGrid.MultiSelect = false;
            this.gridRequirements.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            this.gridRequirements.PrimaryGrid.ShowColumnHeader = false;
            this.gridRequirements.PrimaryGrid.ShowRowDirtyMarker = false;
            this.gridRequirements.PrimaryGrid.ShowRowHeaders = false;
            this.gridRequirements.Size = new System.Drawing.Size(335, 89);
            this.gridRequirements.TabIndex = 11;
            this.gridRequirements.PrimaryGrid.DefaultVisualStyles.GridPanelStyle.BorderPattern.All = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
            // 
            // colDone
            // 
            this.colDone.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.None;
            this.colDone.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colDone.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
            this.colDone.MinimumWidth = 25;
            this.colDone.Name = "";
            this.colDone.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.None;
            this.colDone.Width = 25;
            // 
            // colReq
            // 
            this.colReq.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.colReq.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colReq.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colReq.Name = "Requirement";
            // 
            // SmartRoomSubSensors
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tblGrids);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SmartRoomSubSensors";
            this.Size = new System.Drawing.Size(335, 492);
            this.tblGrids.ResumeLayout(false);
            this.tblGrids.PerformLayout();
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.SuperGrid.GridColumn colType;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colImg;
        private System.Windows.Forms.TableLayoutPanel tblGrids;
        private DevComponents.DotNetBar.LabelX lblReqs;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl gridSensors;
        private DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn1;
        private DevComponents.DotNetBar.SuperGrid.GridColumn gridColumn2;
        private DevComponents.DotNetBar.LabelX lblSensors;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl gridRequirements;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colDone;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colReq;
    }
}
