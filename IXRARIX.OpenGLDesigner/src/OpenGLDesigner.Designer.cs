namespace IXRARIX.OpenGLDesigner {
    partial class OpenGLDesigner { 
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenGLDesigner));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.bar1 = new DevComponents.DotNetBar.Bar();
            this.contLeft = new DevComponents.DotNetBar.ItemContainer();
            this.btnZoomAll = new DevComponents.DotNetBar.ButtonItem();
            this.btnZoomExtents = new DevComponents.DotNetBar.ButtonItem();
            this.btnZoomIn = new DevComponents.DotNetBar.ButtonItem();
            this.btnZoomOut = new DevComponents.DotNetBar.ButtonItem();
            this.btnZoomLast = new DevComponents.DotNetBar.ButtonItem();
            this.btnPan = new DevComponents.DotNetBar.ButtonItem();
            this.contCenter = new DevComponents.DotNetBar.ItemContainer();
            this.btnSnapOnOff = new DevComponents.DotNetBar.ButtonItem();
            this.btnSnapEndpoint = new DevComponents.DotNetBar.ButtonItem();
            this.btnSnapMidpoint = new DevComponents.DotNetBar.ButtonItem();
            this.btnSnapIntersection = new DevComponents.DotNetBar.ButtonItem();
            this.btnSnapPerp = new DevComponents.DotNetBar.ButtonItem();
            this.btnSnapCenter = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer1 = new DevComponents.DotNetBar.ItemContainer();
            this.btnOrthoOnOff = new DevComponents.DotNetBar.ButtonItem();
            this.btnSnapGrid = new DevComponents.DotNetBar.ButtonItem();
            this.cmbSnapDistance = new DevComponents.DotNetBar.ComboBoxItem();
            this.contRight = new DevComponents.DotNetBar.ItemContainer();
            this.btnFilterOnOff = new DevComponents.DotNetBar.ButtonItem();
            this.btnFilterProduct = new DevComponents.DotNetBar.ButtonItem();
            this.btnFilterConnection = new DevComponents.DotNetBar.ButtonItem();
            this.btnFilterRooms = new DevComponents.DotNetBar.ButtonItem();
            this.btnFilterBackground = new DevComponents.DotNetBar.ButtonItem();
            this.btnFilterImage = new DevComponents.DotNetBar.ButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 1500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // bar1
            // 
            this.bar1.AntiAlias = true;
            this.bar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.bar1.DoubleClickBehavior = DevComponents.DotNetBar.eDoubleClickBarBehavior.None;
            this.bar1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.bar1.IsMaximized = false;
            this.bar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.contLeft,
            this.contCenter,
            this.contRight});
            this.bar1.Location = new System.Drawing.Point(0, 0);
            this.bar1.Name = "bar1";
            this.bar1.RoundCorners = false;
            this.bar1.SingleLineColor = System.Drawing.Color.Red;
            this.bar1.Size = new System.Drawing.Size(898, 41);
            this.bar1.Stretch = true;
            this.bar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.bar1.TabIndex = 10;
            this.bar1.TabStop = false;
            this.bar1.Text = "bar1";
            // 
            // contLeft
            // 
            // 
            // 
            // 
            this.contLeft.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.contLeft.FixedSize = new System.Drawing.Size(175, 0);
            this.contLeft.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Center;
            this.contLeft.MinimumSize = new System.Drawing.Size(175, 0);
            this.contLeft.Name = "contLeft";
            this.contLeft.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnZoomAll,
            this.btnZoomExtents,
            this.btnZoomIn,
            this.btnZoomOut,
            this.btnZoomLast,
            this.btnPan});
            // 
            // 
            // 
            this.contLeft.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.contLeft.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // btnZoomAll
            // 
            this.btnZoomAll.Command = this.designerCommand1;
            this.btnZoomAll.CommandParameter = "ZoomAll";
            this.btnZoomAll.ForeColor = System.Drawing.Color.White;
            this.btnZoomAll.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomAll.Image")));
            this.btnZoomAll.Name = "btnZoomAll";
            this.btnZoomAll.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.btnZoomAll.SymbolSize = 14F;
            this.btnZoomAll.Text = "zoomExtents";
            this.btnZoomAll.Tooltip = "Zoom Extents";
            // 
            // btnZoomExtents
            // 
            this.btnZoomExtents.Command = this.designerCommand1;
            this.btnZoomExtents.CommandParameter = "ZoomWindow";
            this.btnZoomExtents.ForeColor = System.Drawing.Color.White;
            this.btnZoomExtents.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomExtents.Image")));
            this.btnZoomExtents.Name = "btnZoomExtents";
            this.btnZoomExtents.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.btnZoomExtents.SymbolSize = 14F;
            this.btnZoomExtents.Text = "zoomWindow";
            this.btnZoomExtents.Tooltip = "Zoom Window";
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.Command = this.designerCommand1;
            this.btnZoomIn.CommandParameter = "ZoomIn";
            this.btnZoomIn.ForeColor = System.Drawing.Color.White;
            this.btnZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomIn.Image")));
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.btnZoomIn.SymbolSize = 14F;
            this.btnZoomIn.Text = "zoomIn";
            this.btnZoomIn.Tooltip = "Zoom In";
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.Command = this.designerCommand1;
            this.btnZoomOut.CommandParameter = "ZoomOut";
            this.btnZoomOut.ForeColor = System.Drawing.Color.White;
            this.btnZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomOut.Image")));
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.btnZoomOut.SymbolSize = 14F;
            this.btnZoomOut.Text = "zoomOut";
            this.btnZoomOut.Tooltip = "Zoom Out";
            // 
            // btnZoomLast
            // 
            this.btnZoomLast.Command = this.designerCommand1;
            this.btnZoomLast.CommandParameter = "ZoomLast";
            this.btnZoomLast.ForeColor = System.Drawing.Color.White;
            this.btnZoomLast.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomLast.Image")));
            this.btnZoomLast.Name = "btnZoomLast";
            this.btnZoomLast.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.btnZoomLast.SymbolSize = 14F;
            this.btnZoomLast.Text = "zoom last";
            this.btnZoomLast.Tooltip = "Last View";
            // 
            // btnPan
            // 
            this.btnPan.Command = this.designerCommand1;
            this.btnPan.CommandParameter = "Pan";
            this.btnPan.ForeColor = System.Drawing.Color.White;
            this.btnPan.Image = ((System.Drawing.Image)(resources.GetObject("btnPan.Image")));
            this.btnPan.Name = "btnPan";
            this.btnPan.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.btnPan.SymbolSize = 14F;
            this.btnPan.Tooltip = "Pan";
            // 
            // contCenter
            // 
            // 
            // 
            // 
            this.contCenter.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.contCenter.BeginGroup = true;
            this.contCenter.CanCustomize = false;
            this.contCenter.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Right;
            this.contCenter.Name = "contCenter";
            this.contCenter.ResizeItemsToFit = false;
            this.contCenter.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnSnapOnOff,
            this.btnSnapEndpoint,
            this.btnSnapMidpoint,
            this.btnSnapIntersection,
            this.btnSnapPerp,
            this.btnSnapCenter,
            this.itemContainer1,
            this.cmbSnapDistance});
            // 
            // 
            // 
            this.contCenter.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.contCenter.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // btnSnapOnOff
            // 
            this.btnSnapOnOff.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnSnapOnOff.ForeColor = System.Drawing.Color.White;
            this.btnSnapOnOff.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Shadow;
            this.btnSnapOnOff.Image = ((System.Drawing.Image)(resources.GetObject("btnSnapOnOff.Image")));
            this.btnSnapOnOff.Name = "btnSnapOnOff";
            this.btnSnapOnOff.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.btnSnapOnOff.SymbolSize = 16F;
            this.btnSnapOnOff.Text = "toggleObjectSnap";
            this.btnSnapOnOff.Tooltip = "Toggle Object Snap";
            this.btnSnapOnOff.Click += new System.EventHandler(this.btnSnapOnOff_Click);
            // 
            // btnSnapEndpoint
            // 
            this.btnSnapEndpoint.AutoCheckOnClick = true;
            this.btnSnapEndpoint.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnSnapEndpoint.ForeColor = System.Drawing.Color.White;
            this.btnSnapEndpoint.Image = ((System.Drawing.Image)(resources.GetObject("btnSnapEndpoint.Image")));
            this.btnSnapEndpoint.Name = "btnSnapEndpoint";
            this.btnSnapEndpoint.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(170)))), ((int)(((byte)(250)))));
            this.btnSnapEndpoint.SymbolSize = 14F;
            this.btnSnapEndpoint.Text = "endpointSnap";
            this.btnSnapEndpoint.Tooltip = "Endpoint Snap";
            this.btnSnapEndpoint.Click += new System.EventHandler(this.btnSnapSetting_Click);
            // 
            // btnSnapMidpoint
            // 
            this.btnSnapMidpoint.AutoCheckOnClick = true;
            this.btnSnapMidpoint.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnSnapMidpoint.ForeColor = System.Drawing.Color.White;
            this.btnSnapMidpoint.Image = ((System.Drawing.Image)(resources.GetObject("btnSnapMidpoint.Image")));
            this.btnSnapMidpoint.Name = "btnSnapMidpoint";
            this.btnSnapMidpoint.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(170)))), ((int)(((byte)(250)))));
            this.btnSnapMidpoint.SymbolSize = 14F;
            this.btnSnapMidpoint.Text = "midpointSnap";
            this.btnSnapMidpoint.Tooltip = "Midpoint Snap";
            this.btnSnapMidpoint.Click += new System.EventHandler(this.btnSnapSetting_Click);
            // 
            // btnSnapIntersection
            // 
            this.btnSnapIntersection.AutoCheckOnClick = true;
            this.btnSnapIntersection.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnSnapIntersection.ForeColor = System.Drawing.Color.White;
            this.btnSnapIntersection.Image = ((System.Drawing.Image)(resources.GetObject("btnSnapIntersection.Image")));
            this.btnSnapIntersection.Name = "btnSnapIntersection";
            this.btnSnapIntersection.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(170)))), ((int)(((byte)(250)))));
            this.btnSnapIntersection.SymbolSize = 14F;
            this.btnSnapIntersection.Text = "intersectionSnap";
            this.btnSnapIntersection.Tooltip = "Intersection Snap";
            this.btnSnapIntersection.Click += new System.EventHandler(this.btnSnapSetting_Click);
            // 
            // btnSnapPerp
            // 
            this.btnSnapPerp.AutoCheckOnClick = true;
            this.btnSnapPerp.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnSnapPerp.ForeColor = System.Drawing.Color.White;
            this.btnSnapPerp.Image = ((System.Drawing.Image)(resources.GetObject("btnSnapPerp.Image")));
            this.btnSnapPerp.Name = "btnSnapPerp";
            this.btnSnapPerp.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(170)))), ((int)(((byte)(250)))));
            this.btnSnapPerp.SymbolSize = 14F;
            this.btnSnapPerp.Text = "perpendicularSnap";
            this.btnSnapPerp.Tooltip = "Perpendicular Snap";
            this.btnSnapPerp.Click += new System.EventHandler(this.btnSnapSetting_Click);
            // 
            // btnSnapCenter
            // 
            this.btnSnapCenter.AutoCheckOnClick = true;
            this.btnSnapCenter.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnSnapCenter.ForeColor = System.Drawing.Color.White;
            this.btnSnapCenter.Image = ((System.Drawing.Image)(resources.GetObject("btnSnapCenter.Image")));
            this.btnSnapCenter.Name = "btnSnapCenter";
            this.btnSnapCenter.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(170)))), ((int)(((byte)(250)))));
            this.btnSnapCenter.SymbolSize = 20F;
            this.btnSnapCenter.Text = "centerSnap";
            this.btnSnapCenter.Tooltip = "Center Snap";
            this.btnSnapCenter.Click += new System.EventHandler(this.btnSnapSetting_Click);
            // 
            // itemContainer1
            // 
            // 
            // 
            // 
            this.itemContainer1.BackgroundStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.itemContainer1.BackgroundStyle.BorderLeftColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.itemContainer1.BackgroundStyle.BorderLeftWidth = 1;
            this.itemContainer1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer1.Name = "itemContainer1";
            this.itemContainer1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnOrthoOnOff,
            this.btnSnapGrid});
            // 
            // 
            // 
            this.itemContainer1.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.itemContainer1.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // btnOrthoOnOff
            // 
            this.btnOrthoOnOff.AutoCheckOnClick = true;
            this.btnOrthoOnOff.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnOrthoOnOff.ForeColor = System.Drawing.Color.White;
            this.btnOrthoOnOff.Image = ((System.Drawing.Image)(resources.GetObject("btnOrthoOnOff.Image")));
            this.btnOrthoOnOff.Name = "btnOrthoOnOff";
            this.btnOrthoOnOff.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(170)))), ((int)(((byte)(250)))));
            this.btnOrthoOnOff.SymbolSize = 20F;
            this.btnOrthoOnOff.Text = "orthoMode";
            this.btnOrthoOnOff.Tooltip = "Ortho Mode";
            this.btnOrthoOnOff.Click += new System.EventHandler(this.BtnOrthoOnOff_Click);
            // 
            // btnSnapGrid
            // 
            this.btnSnapGrid.AutoCheckOnClick = true;
            this.btnSnapGrid.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnSnapGrid.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnSnapGrid.ForeColor = System.Drawing.Color.Black;
            this.btnSnapGrid.Image = ((System.Drawing.Image)(resources.GetObject("btnSnapGrid.Image")));
            this.btnSnapGrid.Name = "btnSnapGrid";
            this.btnSnapGrid.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(170)))), ((int)(((byte)(250)))));
            this.btnSnapGrid.SymbolSize = 14F;
            this.btnSnapGrid.Tooltip = "Grid Snap";
            this.btnSnapGrid.Click += new System.EventHandler(this.btnSnapSetting_Click);
            // 
            // cmbSnapDistance
            // 
            this.cmbSnapDistance.DropDownHeight = 106;
            this.cmbSnapDistance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cmbSnapDistance.DropDownWidth = 72;
            this.cmbSnapDistance.ItemHeight = 18;
            this.cmbSnapDistance.Name = "cmbSnapDistance";
            this.cmbSnapDistance.PreventEnterBeep = true;
            this.cmbSnapDistance.Text = ".25";
            this.cmbSnapDistance.SelectedIndexChanged += new System.EventHandler(this.CmbSnapDistance_SelectedIndexChanged);
            this.cmbSnapDistance.LostFocus += new System.EventHandler(this.CmbSnapDistance_LostFocus);
            // 
            // contRight
            // 
            // 
            // 
            // 
            this.contRight.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.contRight.Name = "contRight";
            this.contRight.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnFilterOnOff,
            this.btnFilterProduct,
            this.btnFilterConnection,
            this.btnFilterRooms,
            this.btnFilterBackground,
            this.btnFilterImage});
            // 
            // 
            // 
            this.contRight.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.contRight.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // btnFilterOnOff
            // 
            this.btnFilterOnOff.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnFilterOnOff.ForeColor = System.Drawing.Color.White;
            this.btnFilterOnOff.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Shadow;
            this.btnFilterOnOff.Image = ((System.Drawing.Image)(resources.GetObject("btnFilterOnOff.Image")));
            this.btnFilterOnOff.Name = "btnFilterOnOff";
            this.btnFilterOnOff.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.btnFilterOnOff.SymbolSize = 14F;
            this.btnFilterOnOff.Text = "toggleSelectionFilters";
            this.btnFilterOnOff.Tooltip = "Toggle Selection Filters";
            this.btnFilterOnOff.Click += new System.EventHandler(this.btnFilterOnOff_Click);
            // 
            // btnFilterProduct
            // 
            this.btnFilterProduct.AutoCheckOnClick = true;
            this.btnFilterProduct.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnFilterProduct.ForeColor = System.Drawing.Color.White;
            this.btnFilterProduct.Image = ((System.Drawing.Image)(resources.GetObject("btnFilterProduct.Image")));
            this.btnFilterProduct.Name = "btnFilterProduct";
            this.btnFilterProduct.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.btnFilterProduct.SymbolSize = 14F;
            this.btnFilterProduct.Text = "productFilter";
            this.btnFilterProduct.Tooltip = "Product Selection";
            this.btnFilterProduct.Click += new System.EventHandler(this.btnFilterSetting_Click);
            // 
            // btnFilterConnection
            // 
            this.btnFilterConnection.AutoCheckOnClick = true;
            this.btnFilterConnection.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnFilterConnection.ForeColor = System.Drawing.Color.White;
            this.btnFilterConnection.Image = ((System.Drawing.Image)(resources.GetObject("btnFilterConnection.Image")));
            this.btnFilterConnection.Name = "btnFilterConnection";
            this.btnFilterConnection.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.btnFilterConnection.SymbolSize = 14F;
            this.btnFilterConnection.Text = "wireFilter";
            this.btnFilterConnection.Tooltip = "Wire Selection";
            this.btnFilterConnection.Click += new System.EventHandler(this.btnFilterSetting_Click);
            // 
            // btnFilterRooms
            // 
            this.btnFilterRooms.AutoCheckOnClick = true;
            this.btnFilterRooms.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnFilterRooms.ForeColor = System.Drawing.Color.White;
            this.btnFilterRooms.Image = ((System.Drawing.Image)(resources.GetObject("btnFilterRooms.Image")));
            this.btnFilterRooms.Name = "btnFilterRooms";
            this.btnFilterRooms.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.btnFilterRooms.SymbolSize = 14F;
            this.btnFilterRooms.Text = "roomFilter";
            this.btnFilterRooms.Tooltip = "Room Selection";
            this.btnFilterRooms.Click += new System.EventHandler(this.btnFilterSetting_Click);
            // 
            // btnFilterBackground
            // 
            this.btnFilterBackground.AutoCheckOnClick = true;
            this.btnFilterBackground.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnFilterBackground.ForeColor = System.Drawing.Color.White;
            this.btnFilterBackground.Image = ((System.Drawing.Image)(resources.GetObject("btnFilterBackground.Image")));
            this.btnFilterBackground.Name = "btnFilterBackground";
            this.btnFilterBackground.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.btnFilterBackground.SymbolSize = 14F;
            this.btnFilterBackground.Text = "backgroundFilter";
            this.btnFilterBackground.Tooltip = "Background Selection";
            this.btnFilterBackground.Click += new System.EventHandler(this.btnFilterSetting_Click);
            // 
            // btnFilterImage
            // 
            this.btnFilterImage.AutoCheckOnClick = true;
            this.btnFilterImage.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnFilterImage.ForeColor = System.Drawing.Color.White;
            this.btnFilterImage.Image = ((System.Drawing.Image)(resources.GetObject("btnFilterImage.Image")));
            this.btnFilterImage.Name = "btnFilterImage";
            this.btnFilterImage.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.btnFilterImage.SymbolSize = 14F;
            this.btnFilterImage.Text = "imageFilter";
            this.btnFilterImage.Tooltip = "Background Image Selection";
            this.btnFilterImage.Click += new System.EventHandler(this.btnFilterSetting_Click);
            // 
            // OpenGLDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(898, 484);
            this.Controls.Add(this.bar1);
            this.ForeColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "OpenGLDesigner";
            this.Text = "OpenGLDesigner";
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
