namespace IXRARIX.ControlsDesigner.SidePanels
{
    partial class SmartRoomSubBoundaries
    {
        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>Clean up any resources being used.</summary>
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
            this.lblShape = new DevComponents.DotNetBar.LabelX();
            this.btnRectangle = new DevComponents.DotNetBar.ButtonX();
            this.btnPolygon = new DevComponents.DotNetBar.ButtonX();
            this.btnExisting = new DevComponents.DotNetBar.ButtonX();
            this.btnRecreate = new DevComponents.DotNetBar.ButtonX();
            this.flowShape = new System.Windows.Forms.FlowLayoutPanel();
            this.lblBackground = new DevComponents.DotNetBar.LabelX();
            this.gridElements = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.colImg = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.colElements = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.flowShape.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblShape
            // 
            this.lblShape.AutoSize = true;
            this.lblShape.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblShape.Location = new System.Drawing.Point(1, 6);
            this.lblShape.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.lblShape.Name = "lblShape";
            this.lblShape.Size = new System.Drawing.Size(35, 18);
            this.lblShape.TabIndex = 12;
            this.lblShape.Text = "Shape";
            // 
            // btnRectangle
            // 
            this.btnRectangle.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRectangle.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnRectangle.BackColor = System.Drawing.Color.LightGray;
            this.btnRectangle.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnRectangle.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRectangle.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnRectangle.Location = new System.Drawing.Point(3, 3);
            this.btnRectangle.Name = "btnRectangle";
            this.btnRectangle.Size = new System.Drawing.Size(110, 64);
            this.btnRectangle.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRectangle.TabIndex = 23;
            this.btnRectangle.Text = "Rectangle";
            // 
            // btnPolygon
            // 
            this.btnPolygon.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnPolygon.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnPolygon.BackColor = System.Drawing.Color.LightGray;
            this.btnPolygon.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnPolygon.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPolygon.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnPolygon.Location = new System.Drawing.Point(119, 3);
            this.btnPolygon.Name = "btnPolygon";
            this.btnPolygon.Size = new System.Drawing.Size(110, 64);
            this.btnPolygon.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnPolygon.TabIndex = 24;
            this.btnPolygon.Text = "Polygon";
            // 
            // btnExisting
            // 
            this.btnExisting.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExisting.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnExisting.BackColor = System.Drawing.Color.LightGray;
            this.btnExisting.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnExisting.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExisting.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnExisting.Location = new System.Drawing.Point(3, 73);
            this.btnExisting.Name = "btnExisting";
            this.btnExisting.Size = new System.Drawing.Size(110, 64);
            this.btnExisting.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnExisting.TabIndex = 25;
            this.btnExisting.Text = "Existing";
            // 
            // btnRecreate
            // 
            this.btnRecreate.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRecreate.BackColor = System.Drawing.Color.LightGray;
            this.btnRecreate.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRecreate.Location = new System.Drawing.Point(2, 88);
            this.btnRecreate.Name = "btnRecreate";
            this.btnRecreate.Size = new System.Drawing.Size(175, 25);
            this.btnRecreate.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRecreate.TabIndex = 24;
            this.btnRecreate.Text = "Make or choose different room";
            // 
            // flowShape
            // 
            this.flowShape.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowShape.Controls.Add(this.btnRectangle);
            this.flowShape.Controls.Add(this.btnPolygon);
            this.flowShape.Controls.Add(this.btnExisting);
            this.flowShape.Location = new System.Drawing.Point(0, 27);
            this.flowShape.Name = "flowShape";
            this.flowShape.Size = new System.Drawing.Size(335, 60);
            this.flowShape.TabIndex = 25;
            // 
            // lblBackground
            // 
            this.lblBackground.AutoSize = true;
            this.lblBackground.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBackground.Location = new System.Drawing.Point(1, 125);
            this.lblBackground.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.lblBackground.Name = "lblBackground";
            this.lblBackground.Size = new System.Drawing.Size(201, 18);
            this.lblBackground.TabIndex = 12;
            this.lblBackground.Text = "Add Background Elements (Optional):";
            // 
            // gridElements
            // 
            this.gridElements.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridElements.BackColor = System.Drawing.Color.White;
            this.gridElements.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridElements.ForeColor = System.Drawing.Color.Black;
            this.gridElements.LicenseKey = "<SUPERGRID-LICENSE-KEY>";
            this.gridElements.Location = new System.Drawing.Point(1, 150);
            this.gridElements.Name = "gridElements";
            // 
            // 
            // 
            this.gridElements.PrimaryGrid.AllowEdit = false;
            // 
            // 
            // 
            this.gridElements.PrimaryGrid.ColumnHeader.Visible = false;
            this.gridElements.PrimaryGrid.Columns.Add(this.colImg);
            this.gridElements.PrimaryGrid.Columns.Add(this.colElements);
            this.gridElements.PrimaryGrid.DefaultRowHeight = 65;
            this.gridElements.PrimaryGrid.GridLines = DevComponents.DotNetBar.SuperGrid.GridLines.None;
            this.gridElements.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.gridElements.PrimaryGrid.MultiSelect = false;
            this.gridElements.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            this.gridElements.PrimaryGrid.ShowColumnHeader = false;
            this.gridElements.PrimaryGrid.ShowRowDirtyMarker = false;
            this.gridElements.PrimaryGrid.ShowRowHeaders = false;
            this.gridElements.Size = new System.Drawing.Size(334, 459);
            this.gridElements.TabIndex = 10;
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
            // colElements
            // 
            this.colElements.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.AllCells;
            this.colElements.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colElements.CellStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            this.colElements.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            this.colElements.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelXEditControl);
            this.colElements.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colElements.Name = "Element";
            // 
            // SmartRoomSubBoundaries
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblShape);
            this.Controls.Add(this.flowShape);
            this.Controls.Add(this.btnRecreate);
            this.Controls.Add(this.lblBackground);
            this.Controls.Add(this.gridElements);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SmartRoomSubBoundaries";
            this.Size = new System.Drawing.Size(335, 492);
            this.flowShape.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevComponents.DotNetBar.LabelX lblShape;
        private DevComponents.DotNetBar.ButtonX btnRectangle;
        private DevComponents.DotNetBar.ButtonX btnPolygon;
        private DevComponents.DotNetBar.ButtonX btnRecreate;
        private System.Windows.Forms.FlowLayoutPanel flowShape;
        private DevComponents.DotNetBar.ButtonX btnExisting;
        private DevComponents.DotNetBar.LabelX lblBackground;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl gridElements;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colElements;
        private DevComponents.DotNetBar.SuperGrid.GridColumn colImg;
    }
}
