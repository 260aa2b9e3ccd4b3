namespace IXRARIX.BaseDesigner
{
    public partial class LayoutDesigner : IXRARIX.OpenGLDesigner.OpenGLDesigner
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayoutDesigner));
            this.labelItem1 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem223 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem224 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem225 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem2 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem226 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem227 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem53 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem54 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem55 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem67 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem68 = new DevComponents.DotNetBar.ButtonItem();
            this.btnAngle = new DevComponents.DotNetBar.ButtonItem();
            this.btnDistance = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem13 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem86 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem10 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem16 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem39 = new DevComponents.DotNetBar.ButtonItem();
            this.btnConnectBridge = new DevComponents.DotNetBar.ButtonItem();
            this.btnRoomRect = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem26 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem29 = new DevComponents.DotNetBar.ButtonItem();
            this.btnToggleRoomLbl = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem25 = new DevComponents.DotNetBar.ButtonItem();
            this.btnZoneRect = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem19 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem8 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem5 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem6 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem11 = new DevComponents.DotNetBar.ButtonItem();
            this.btnLabelHeight = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem74 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem76 = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowTags = new DevComponents.DotNetBar.ButtonItem();
            this.btnLabelVisibility = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowCatalog = new DevComponents.DotNetBar.ButtonItem();
            this.btnPIDToggle = new DevComponents.DotNetBar.ButtonItem();
            this.btnPIDShowHide = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem85 = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowZoneLabels = new DevComponents.DotNetBar.ButtonItem();
            this.btnSymbolScale = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem6 = new DevComponents.DotNetBar.LabelItem();
            this.btnRings = new DevComponents.DotNetBar.ButtonItem();
            this.btnFOV = new DevComponents.DotNetBar.ButtonItem();
            this.btnPatternVisibility = new DevComponents.DotNetBar.ButtonItem();
            this.btnArray = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem5 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem7 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem17 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem4 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem83 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem57 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem66 = new DevComponents.DotNetBar.ButtonItem();
            this.btnArc = new DevComponents.DotNetBar.ButtonItem();
            this.btnLine = new DevComponents.DotNetBar.ButtonItem();
            this.btnCircle = new DevComponents.DotNetBar.ButtonItem();
            this.btnText = new DevComponents.DotNetBar.ButtonItem();
            this.btnRect = new DevComponents.DotNetBar.ButtonItem();
            this.btnPolygon = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem52 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem87 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem23 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem24 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem34 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem22 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem21 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem37 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem20 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem71 = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer3 = new DevComponents.DotNetBar.ItemContainer();
            this.buttonItem36 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem38 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem40 = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer6 = new DevComponents.DotNetBar.ItemContainer();
            this.buttonItem41 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem42 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem43 = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer10 = new DevComponents.DotNetBar.ItemContainer();
            this.buttonItem44 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem45 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem46 = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer11 = new DevComponents.DotNetBar.ItemContainer();
            this.buttonItem47 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem48 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem51 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem28 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem33 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem35 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem60 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem62 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem63 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem64 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem65 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem69 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem77 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem78 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem79 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem49 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem50 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem59 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem84 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem81 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem80 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem15 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem61 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem70 = new DevComponents.DotNetBar.ButtonItem();
            this.btnPanelSchedule = new DevComponents.DotNetBar.ButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            this.SuspendLayout();
            // 
            // bar1
            // 
            this.bar1.Size = new System.Drawing.Size(1624, 29);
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
            this.labelItem1.Text = "labelItem1";
            // 
            // buttonItem223
            // 
            this.buttonItem223.Name = "buttonItem223";
            this.buttonItem223.Text = "buttonItem223";
            // 
            // buttonItem224
            // 
            this.buttonItem224.Name = "buttonItem224";
            this.buttonItem224.Text = "buttonItem224";
            // 
            // buttonItem225
            // 
            this.buttonItem225.Name = "buttonItem225";
            this.buttonItem225.Text = "buttonItem225";
            // 
            // labelItem2
            // 
            this.labelItem2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem2.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem2.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem2.Name = "labelItem2";
            this.labelItem2.PaddingBottom = 1;
            this.labelItem2.PaddingLeft = 10;
            this.labelItem2.PaddingTop = 1;
            this.labelItem2.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem2.Text = "labelItem2";
            // 
            // buttonItem226
            // 
            this.buttonItem226.Name = "buttonItem226";
            this.buttonItem226.Text = "buttonItem226";
            // 
            // buttonItem227
            // 
            this.buttonItem227.Name = "buttonItem227";
            this.buttonItem227.Text = "buttonItem227";
            // 
            // buttonItem53
            // 
            this.buttonItem53.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem53.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem53.Image")));
            this.buttonItem53.ImagePaddingHorizontal = 10;
            this.buttonItem53.ImagePaddingVertical = 4;
            this.buttonItem53.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem53.Name = "buttonItem53";
            this.buttonItem53.Text = "Group";
            // 
            // buttonItem54
            // 
            this.buttonItem54.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem54.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem54.Image")));
            this.buttonItem54.ImagePaddingHorizontal = 10;
            this.buttonItem54.ImagePaddingVertical = 4;
            this.buttonItem54.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem54.Name = "buttonItem54";
            this.buttonItem54.Text = "Ungroup";
            // 
            // buttonItem55
            // 
            this.buttonItem55.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem55.Command = this.designerCommand1;
            this.buttonItem55.CommandParameter = "Trim";
            this.buttonItem55.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem55.Image")));
            this.buttonItem55.ImagePaddingHorizontal = 10;
            this.buttonItem55.ImagePaddingVertical = 4;
            this.buttonItem55.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem55.Name = "buttonItem55";
            this.buttonItem55.Text = "Trim";
            // 
            // buttonItem67
            // 
            this.buttonItem67.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem67.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem67.Image")));
            this.buttonItem67.ImagePaddingHorizontal = 10;
            this.buttonItem67.ImagePaddingVertical = 4;
            this.buttonItem67.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem67.Name = "buttonItem67";
            this.buttonItem67.Text = "Extend";
            // 
            // buttonItem68
            // 
            this.buttonItem68.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem68.Command = this.designerCommand1;
            this.buttonItem68.CommandParameter = "Offset";
            this.buttonItem68.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem68.Image")));
            this.buttonItem68.ImagePaddingHorizontal = 10;
            this.buttonItem68.ImagePaddingVertical = 4;
            this.buttonItem68.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem68.Name = "buttonItem68";
            this.buttonItem68.Text = "Offset";
            // 
            // btnAngle
            // 
            this.btnAngle.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnAngle.Command = this.designerCommand1;
            this.btnAngle.CommandParameter = "Angle";
            this.btnAngle.Image = ((System.Drawing.Image)(resources.GetObject("btnAngle.Image")));
            this.btnAngle.ImagePaddingHorizontal = 12;
            this.btnAngle.ImagePaddingVertical = 4;
            this.btnAngle.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.btnAngle.Name = "btnAngle";
            this.btnAngle.SubItemsExpandWidth = 14;
            this.btnAngle.Text = "Angle";
            // 
            // btnDistance
            // 
            this.btnDistance.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnDistance.Command = this.designerCommand1;
            this.btnDistance.CommandParameter = "Distance";
            this.btnDistance.Image = ((System.Drawing.Image)(resources.GetObject("btnDistance.Image")));
            this.btnDistance.ImagePaddingHorizontal = 12;
            this.btnDistance.ImagePaddingVertical = 4;
            this.btnDistance.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.btnDistance.Name = "btnDistance";
            this.btnDistance.Text = "Distance";
            // 
            // buttonItem13
            // 
            this.buttonItem13.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem13.Command = this.designerCommand1;
            this.buttonItem13.CommandParameter = "MeasureArea";
            this.buttonItem13.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem13.Image")));
            this.buttonItem13.ImagePaddingHorizontal = 12;
            this.buttonItem13.ImagePaddingVertical = 4;
            this.buttonItem13.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem13.Name = "buttonItem13";
            this.buttonItem13.Text = "Area";
            // 
            // buttonItem86
            // 
            this.buttonItem86.Command = this.designerCommand1;
            this.buttonItem86.CommandParameter = "";
            this.buttonItem86.Image = global::IXRARIX.ControlsDesigner.Properties.Resources.magic_wand;
            this.buttonItem86.Name = "buttonItem86";
            this.buttonItem86.Text = "Auto Connect";
            this.buttonItem86.Tooltip = "Automatically place wires between selected controls";
            // 
            // buttonItem10
            // 
            this.buttonItem10.Command = this.designerCommand1;
            this.buttonItem10.CommandParameter = "ConnectProductCrossDesigner";
            this.buttonItem10.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem10.Image")));
            this.buttonItem10.Name = "buttonItem10";
            this.buttonItem10.Text = "Cross Designs";
            // 
            // buttonItem16
            // 
            this.buttonItem16.Command = this.designerCommand1;
            this.buttonItem16.CommandParameter = "SplineBreak";
            this.buttonItem16.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem16.Image")));
            this.buttonItem16.Name = "buttonItem16";
            this.buttonItem16.Text = "Line Break";
            // 
            // buttonItem39
            // 
            this.buttonItem39.Command = this.designerCommand1;
            this.buttonItem39.CommandParameter = "SplineBreakReset";
            this.buttonItem39.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem39.Image")));
            this.buttonItem39.Name = "buttonItem39";
            this.buttonItem39.Text = "Break Reset";
            // 
            // btnConnectBridge
            // 
            this.btnConnectBridge.Name = "btnConnectBridge";
            this.btnConnectBridge.Text = "To Bridge";
            // 
            // btnRoomRect
            // 
            this.btnRoomRect.Command = this.designerCommand1;
            this.btnRoomRect.CommandParameter = "RoomRectangular2pt";
            this.btnRoomRect.Image = global::IXRARIX.ControlsDesigner.Properties.Resources.Rectangle_24x24;
            this.btnRoomRect.Name = "btnRoomRect";
            this.btnRoomRect.Text = "Rectangle";
            // 
            // buttonItem26
            // 
            this.buttonItem26.Command = this.designerCommand1;
            this.buttonItem26.CommandParameter = "RoomRectangular";
            this.buttonItem26.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem26.Image")));
            this.buttonItem26.Name = "buttonItem26";
            this.buttonItem26.Text = "Rectangle 3pt";
            // 
            // buttonItem29
            // 
            this.buttonItem29.Command = this.designerCommand1;
            this.buttonItem29.CommandParameter = "RoomPolygonal";
            this.buttonItem29.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem29.Image")));
            this.buttonItem29.Name = "buttonItem29";
            this.buttonItem29.Text = "Polygonal";
            // 
            // btnToggleRoomLbl
            // 
            this.btnToggleRoomLbl.AutoCheckOnClick = false;
            this.btnToggleRoomLbl.BeginGroup = true;
            this.btnToggleRoomLbl.Command = this.designerCommand1;
            this.btnToggleRoomLbl.CommandParameter = "ToggleRoomLabels";
            this.btnToggleRoomLbl.Name = "btnToggleRoomLbl";
            this.btnToggleRoomLbl.Text = "Room Labels";
            // 
            // buttonItem25
            // 
            this.buttonItem25.Command = this.designerCommand1;
            this.buttonItem25.CommandParameter = "Zone";
            this.buttonItem25.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem25.Image")));
            this.buttonItem25.Name = "buttonItem25";
            this.buttonItem25.Text = "By Selection";
            // 
            // btnZoneRect
            // 
            this.btnZoneRect.Command = this.designerCommand1;
            this.btnZoneRect.CommandParameter = "ZoneRectangle2pt";
            this.btnZoneRect.Image = ((System.Drawing.Image)(resources.GetObject("btnZoneRect.Image")));
            this.btnZoneRect.Name = "btnZoneRect";
            this.btnZoneRect.Text = "By Rectangle";
            // 
            // buttonItem19
            // 
            this.buttonItem19.Command = this.designerCommand1;
            this.buttonItem19.CommandParameter = "ZonePolyline";
            this.buttonItem19.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem19.Image")));
            this.buttonItem19.Name = "buttonItem19";
            this.buttonItem19.Text = "By Polyline";
            // 
            // buttonItem8
            // 
            this.buttonItem8.Command = this.designerCommand1;
            this.buttonItem8.CommandParameter = "DeZone";
            this.buttonItem8.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem8.Image")));
            this.buttonItem8.Name = "buttonItem8";
            this.buttonItem8.Text = "DeZone";
            this.buttonItem8.Tooltip = "Remove product from all associated zones";
            // 
            // labelItem5
            // 
            this.labelItem5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem5.BeginGroup = true;
            this.labelItem5.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem5.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem5.Name = "labelItem5";
            this.labelItem5.PaddingBottom = 1;
            this.labelItem5.PaddingLeft = 10;
            this.labelItem5.PaddingTop = 1;
            this.labelItem5.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem5.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem6,
            this.buttonItem11});
            this.labelItem5.Text = "Labels";
            // 
            // buttonItem6
            // 
            this.buttonItem6.AutoCheckOnClick = true;
            this.buttonItem6.Command = this.designerCommand1;
            this.buttonItem6.CommandParameter = "ToggleZoneLabel";
            this.buttonItem6.Image = global::IXRARIX.ControlsDesigner.Properties.Resources.Area;
            this.buttonItem6.Name = "buttonItem6";
            this.buttonItem6.Text = "Zone";
            // 
            // buttonItem11
            // 
            this.buttonItem11.AutoCheckOnClick = true;
            this.buttonItem11.Command = this.designerCommand1;
            this.buttonItem11.CommandParameter = "ToggleZoneLabel";
            this.buttonItem11.Image = global::IXRARIX.ControlsDesigner.Properties.Resources.Area;
            this.buttonItem11.Name = "buttonItem11";
            this.buttonItem11.Text = "Zone";
            // 
            // btnLabelHeight
            // 
            this.btnLabelHeight.Command = this.designerCommand1;
            this.btnLabelHeight.CommandParameter = "ChangeLabelSize";
            this.btnLabelHeight.Image = ((System.Drawing.Image)(resources.GetObject("btnLabelHeight.Image")));
            this.btnLabelHeight.Name = "btnLabelHeight";
            this.btnLabelHeight.Text = "Label Height";
            // 
            // buttonItem74
            // 
            this.buttonItem74.Command = this.designerCommand1;
            this.buttonItem74.CommandParameter = "MoveBlockLabel";
            this.buttonItem74.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem74.Image")));
            this.buttonItem74.Name = "buttonItem74";
            this.buttonItem74.Text = "Move";
            // 
            // buttonItem76
            // 
            this.buttonItem76.Command = this.designerCommand1;
            this.buttonItem76.CommandParameter = "ResetLabel";
            this.buttonItem76.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem76.Image")));
            this.buttonItem76.Name = "buttonItem76";
            this.buttonItem76.Text = "Reset Locations";
            // 
            // btnShowTags
            // 
            this.btnShowTags.AutoCheckOnClick = true;
            this.btnShowTags.Checked = true;
            this.btnShowTags.Command = this.designerCommand1;
            this.btnShowTags.CommandParameter = "ToggleTag";
            this.btnShowTags.Image = ((System.Drawing.Image)(resources.GetObject("btnShowTags.Image")));
            this.btnShowTags.Name = "btnShowTags";
            this.btnShowTags.Text = "Tags";
            // 
            // btnLabelVisibility
            // 
            this.btnLabelVisibility.AutoCheckOnClick = true;
            this.btnLabelVisibility.Checked = true;
            this.btnLabelVisibility.Command = this.designerCommand1;
            this.btnLabelVisibility.CommandParameter = "ToggleLabel";
            this.btnLabelVisibility.Name = "btnLabelVisibility";
            this.btnLabelVisibility.Text = "Visible";
            // 
            // btnShowCatalog
            // 
            this.btnShowCatalog.AutoCheckOnClick = true;
            this.btnShowCatalog.Command = this.designerCommand1;
            this.btnShowCatalog.CommandParameter = "ToggleCatalogDisplay";
            this.btnShowCatalog.Image = ((System.Drawing.Image)(resources.GetObject("btnShowCatalog.Image")));
            this.btnShowCatalog.Name = "btnShowCatalog";
            this.btnShowCatalog.Text = "Catalog";
            // 
            // btnPIDToggle
            // 
            this.btnPIDToggle.AutoCheckOnClick = true;
            this.btnPIDToggle.Command = this.designerCommand1;
            this.btnPIDToggle.CommandParameter = "TogglePIDDisplay";
            this.btnPIDToggle.Image = ((System.Drawing.Image)(resources.GetObject("btnPIDToggle.Image")));
            this.btnPIDToggle.Name = "btnPIDToggle";
            this.btnPIDToggle.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnPIDShowHide,
            this.buttonItem85});
            this.btnPIDToggle.Text = "Product ID";
            // 
            // btnPIDShowHide
            // 
            this.btnPIDShowHide.AutoCheckOnClick = true;
            this.btnPIDShowHide.Command = this.designerCommand1;
            this.btnPIDShowHide.CommandParameter = "TogglePIDDisplay";
            this.btnPIDShowHide.Image = ((System.Drawing.Image)(resources.GetObject("btnPIDShowHide.Image")));
            this.btnPIDShowHide.Name = "btnPIDShowHide";
            this.btnPIDShowHide.Text = "Show/Hide";
            // 
            // buttonItem85
            // 
            this.buttonItem85.Command = this.designerCommand1;
            this.buttonItem85.CommandParameter = "ResetPIDDisplay";
            this.buttonItem85.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem85.Image")));
            this.buttonItem85.Name = "buttonItem85";
            this.buttonItem85.Text = "Reset Numbering";
            this.buttonItem85.Tooltip = "Remove any gaps in numbering";
            // 
            // btnShowZoneLabels
            // 
            this.btnShowZoneLabels.AutoCheckOnClick = true;
            this.btnShowZoneLabels.Command = this.designerCommand1;
            this.btnShowZoneLabels.CommandParameter = "ToggleZoneLabel";
            this.btnShowZoneLabels.Image = global::IXRARIX.ControlsDesigner.Properties.Resources.Area;
            this.btnShowZoneLabels.Name = "btnShowZoneLabels";
            this.btnShowZoneLabels.Text = "Zone";
            // 
            // btnSymbolScale
            // 
            this.btnSymbolScale.AutoExpandOnClick = true;
            this.btnSymbolScale.Image = ((System.Drawing.Image)(resources.GetObject("btnSymbolScale.Image")));
            this.btnSymbolScale.Name = "btnSymbolScale";
            this.btnSymbolScale.Text = "Control Symbol Scale";
            // 
            // labelItem6
            // 
            this.labelItem6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem6.BeginGroup = true;
            this.labelItem6.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem6.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem6.Name = "labelItem6";
            this.labelItem6.PaddingBottom = 1;
            this.labelItem6.PaddingLeft = 10;
            this.labelItem6.PaddingTop = 1;
            this.labelItem6.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem6.Text = "Sensor Coverage Patterns";
            // 
            // btnRings
            // 
            this.btnRings.AutoCheckOnClick = true;
            this.btnRings.Category = "scp";
            this.btnRings.Command = this.designerCommand1;
            this.btnRings.CommandParameter = "SensorPatternRing";
            this.btnRings.Image = ((System.Drawing.Image)(resources.GetObject("btnRings.Image")));
            this.btnRings.Name = "btnRings";
            this.btnRings.OptionGroup = "scp";
            this.btnRings.Text = "Rings";
            // 
            // btnFOV
            // 
            this.btnFOV.AutoCheckOnClick = true;
            this.btnFOV.Category = "scp";
            this.btnFOV.Command = this.designerCommand1;
            this.btnFOV.CommandParameter = "SensorPatternFOV";
            this.btnFOV.Image = ((System.Drawing.Image)(resources.GetObject("btnFOV.Image")));
            this.btnFOV.Name = "btnFOV";
            this.btnFOV.OptionGroup = "scp";
            this.btnFOV.Text = "Patterns";
            // 
            // btnPatternVisibility
            // 
            this.btnPatternVisibility.AutoCheckOnClick = true;
            this.btnPatternVisibility.Category = "scp";
            this.btnPatternVisibility.Checked = true;
            this.btnPatternVisibility.Command = this.designerCommand1;
            this.btnPatternVisibility.CommandParameter = "ToggleSensorPatterns";
            this.btnPatternVisibility.Name = "btnPatternVisibility";
            this.btnPatternVisibility.OptionGroup = "scp";
            this.btnPatternVisibility.Text = "Off";
            // 
            // btnArray
            // 
            this.btnArray.AutoExpandOnClick = true;
            this.btnArray.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnArray.CommandParameter = " ";
            this.btnArray.Image = ((System.Drawing.Image)(resources.GetObject("btnArray.Image")));
            this.btnArray.ImagePaddingHorizontal = 12;
            this.btnArray.ImagePaddingVertical = 4;
            this.btnArray.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.btnArray.Name = "btnArray";
            this.btnArray.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem5,
            this.buttonItem7});
            this.btnArray.Text = "Array";
            // 
            // buttonItem5
            // 
            this.buttonItem5.Command = this.designerCommand1;
            this.buttonItem5.CommandParameter = "Array";
            this.buttonItem5.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem5.Image")));
            this.buttonItem5.Name = "buttonItem5";
            this.buttonItem5.Text = "By Spacing";
            // 
            // buttonItem7
            // 
            this.buttonItem7.Command = this.designerCommand1;
            this.buttonItem7.CommandParameter = "ArrayByQuantity";
            this.buttonItem7.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem7.Image")));
            this.buttonItem7.Name = "buttonItem7";
            this.buttonItem7.Text = "By Quantity";
            // 
            // buttonItem17
            // 
            this.buttonItem17.AutoExpandOnClick = true;
            this.buttonItem17.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem17.CommandParameter = "";
            this.buttonItem17.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem17.Image")));
            this.buttonItem17.ImagePaddingHorizontal = 10;
            this.buttonItem17.ImagePaddingVertical = 4;
            this.buttonItem17.Name = "buttonItem17";
            this.buttonItem17.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem4,
            this.buttonItem1});
            this.buttonItem17.SubItemsExpandWidth = 14;
            this.buttonItem17.Text = "Scale";
            // 
            // buttonItem4
            // 
            this.buttonItem4.Command = this.designerCommand1;
            this.buttonItem4.CommandParameter = "Scale";
            this.buttonItem4.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem4.Image")));
            this.buttonItem4.Name = "buttonItem4";
            this.buttonItem4.Text = "Scale";
            // 
            // buttonItem1
            // 
            this.buttonItem1.Command = this.designerCommand1;
            this.buttonItem1.CommandParameter = "ScaleByReference";
            this.buttonItem1.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem1.Image")));
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Text = "By Reference";
            // 
            // buttonItem83
            // 
            this.buttonItem83.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem83.Command = this.designerCommand1;
            this.buttonItem83.CommandParameter = "LineEdit";
            this.buttonItem83.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem83.Image")));
            this.buttonItem83.ImagePaddingVertical = 3;
            this.buttonItem83.Name = "buttonItem83";
            this.buttonItem83.Stretch = true;
            this.buttonItem83.SubItemsExpandWidth = 14;
            this.buttonItem83.Text = "Stretch";
            this.buttonItem83.Tooltip = "Edit Line/Room segment or vertex";
            // 
            // buttonItem57
            // 
            this.buttonItem57.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem57.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem57.Image")));
            this.buttonItem57.ImagePaddingHorizontal = 12;
            this.buttonItem57.ImagePaddingVertical = 4;
            this.buttonItem57.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem57.Name = "buttonItem57";
            this.buttonItem57.Text = "Group";
            // 
            // buttonItem66
            // 
            this.buttonItem66.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem66.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem66.Image")));
            this.buttonItem66.ImagePaddingHorizontal = 12;
            this.buttonItem66.ImagePaddingVertical = 4;
            this.buttonItem66.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem66.Name = "buttonItem66";
            this.buttonItem66.Text = "Ungroup";
            // 
            // btnArc
            // 
            this.btnArc.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnArc.Command = this.designerCommand1;
            this.btnArc.CommandParameter = "Arc";
            this.btnArc.Image = ((System.Drawing.Image)(resources.GetObject("btnArc.Image")));
            this.btnArc.ImagePaddingHorizontal = 12;
            this.btnArc.ImagePaddingVertical = 4;
            this.btnArc.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.btnArc.Name = "btnArc";
            this.btnArc.Text = "Arc";
            // 
            // btnLine
            // 
            this.btnLine.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnLine.Command = this.designerCommand1;
            this.btnLine.CommandParameter = "line";
            this.btnLine.Image = ((System.Drawing.Image)(resources.GetObject("btnLine.Image")));
            this.btnLine.ImagePaddingHorizontal = 12;
            this.btnLine.ImagePaddingVertical = 4;
            this.btnLine.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.btnLine.Name = "btnLine";
            this.btnLine.Text = "Line";
            this.btnLine.Tooltip = "Line ( L )";
            // 
            // btnCircle
            // 
            this.btnCircle.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnCircle.Command = this.designerCommand1;
            this.btnCircle.CommandParameter = "Circle";
            this.btnCircle.Image = ((System.Drawing.Image)(resources.GetObject("btnCircle.Image")));
            this.btnCircle.ImagePaddingHorizontal = 12;
            this.btnCircle.ImagePaddingVertical = 4;
            this.btnCircle.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.btnCircle.Name = "btnCircle";
            this.btnCircle.Text = "Circle";
            // 
            // btnText
            // 
            this.btnText.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnText.Command = this.designerCommand1;
            this.btnText.CommandParameter = "Text";
            this.btnText.Image = ((System.Drawing.Image)(resources.GetObject("btnText.Image")));
            this.btnText.ImagePaddingHorizontal = 12;
            this.btnText.ImagePaddingVertical = 4;
            this.btnText.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.btnText.Name = "btnText";
            this.btnText.Text = "Text";
            this.btnText.Tooltip = "Text ( T )";
            // 
            // btnRect
            // 
            this.btnRect.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnRect.Command = this.designerCommand1;
            this.btnRect.CommandParameter = "Rectangle2pt";
            this.btnRect.Image = ((System.Drawing.Image)(resources.GetObject("btnRect.Image")));
            this.btnRect.ImagePaddingHorizontal = 12;
            this.btnRect.ImagePaddingVertical = 4;
            this.btnRect.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.btnRect.Name = "btnRect";
            this.btnRect.Text = "Rectangle";
            // 
            // btnPolygon
            // 
            this.btnPolygon.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnPolygon.Command = this.designerCommand1;
            this.btnPolygon.CommandParameter = "ClosedPolyline";
            this.btnPolygon.Image = ((System.Drawing.Image)(resources.GetObject("btnPolygon.Image")));
            this.btnPolygon.ImagePaddingHorizontal = 12;
            this.btnPolygon.ImagePaddingVertical = 4;
            this.btnPolygon.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.btnPolygon.Name = "btnPolygon";
            this.btnPolygon.Text = "Polygon";
            this.btnPolygon.Tooltip = "Polygon ( P )";
            // 
            // buttonItem52
            // 
            this.buttonItem52.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem52.Command = this.designerCommand1;
            this.buttonItem52.CommandParameter = "RevCloud";
            this.buttonItem52.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem52.Image")));
            this.buttonItem52.ImagePaddingHorizontal = 12;
            this.buttonItem52.ImagePaddingVertical = 4;
            this.buttonItem52.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem52.Name = "buttonItem52";
            this.buttonItem52.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem87});
            this.buttonItem52.Text = "Cloud";
            // 
            // buttonItem87
            // 
            this.buttonItem87.Command = this.designerCommand1;
            this.buttonItem87.CommandParameter = "RevCloudRectangular";
            this.buttonItem87.Name = "buttonItem87";
            this.buttonItem87.Text = "Rectangle";
            // 
            // buttonItem23
            // 
            this.buttonItem23.ClickAutoRepeat = true;
            this.buttonItem23.Command = this.designerCommand1;
            this.buttonItem23.CommandParameter = "302";
            this.buttonItem23.GlobalName = "zoomin";
            this.buttonItem23.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem23.Image")));
            this.buttonItem23.Name = "buttonItem23";
            this.buttonItem23.Text = "Zoom In";
            this.buttonItem23.Tooltip = "Zoom In (MOUSE SCROLL, PAGE UP)";
            // 
            // buttonItem24
            // 
            this.buttonItem24.ClickAutoRepeat = true;
            this.buttonItem24.Command = this.designerCommand1;
            this.buttonItem24.CommandParameter = "303";
            this.buttonItem24.GlobalName = "zoomout";
            this.buttonItem24.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem24.Image")));
            this.buttonItem24.Name = "buttonItem24";
            this.buttonItem24.Text = "Zoom Out";
            this.buttonItem24.Tooltip = "Zoom Out (MOUSE SCROLL, PAGE DOWN)";
            // 
            // buttonItem34
            // 
            this.buttonItem34.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem34.Command = this.designerCommand1;
            this.buttonItem34.CommandParameter = "Array";
            this.buttonItem34.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem34.Image")));
            this.buttonItem34.ImagePaddingHorizontal = 10;
            this.buttonItem34.ImagePaddingVertical = 4;
            this.buttonItem34.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem34.Name = "buttonItem34";
            this.buttonItem34.Text = "Array";
            // 
            // buttonItem22
            // 
            this.buttonItem22.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem22.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem22.Image")));
            this.buttonItem22.ImagePaddingHorizontal = 10;
            this.buttonItem22.ImagePaddingVertical = 4;
            this.buttonItem22.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem22.Name = "buttonItem22";
            this.buttonItem22.Text = "Group";
            // 
            // buttonItem21
            // 
            this.buttonItem21.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem21.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem21.Image")));
            this.buttonItem21.ImagePaddingHorizontal = 10;
            this.buttonItem21.ImagePaddingVertical = 4;
            this.buttonItem21.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem21.Name = "buttonItem21";
            this.buttonItem21.Text = "Ungroup";
            // 
            // buttonItem2
            // 
            this.buttonItem2.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem2.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem2.Image")));
            this.buttonItem2.ImagePaddingHorizontal = 10;
            this.buttonItem2.ImagePaddingVertical = 4;
            this.buttonItem2.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem2.Name = "buttonItem2";
            this.buttonItem2.Text = "Trim";
            // 
            // buttonItem37
            // 
            this.buttonItem37.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem37.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem37.Image")));
            this.buttonItem37.ImagePaddingHorizontal = 10;
            this.buttonItem37.ImagePaddingVertical = 4;
            this.buttonItem37.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem37.Name = "buttonItem37";
            this.buttonItem37.Text = "Extend";
            // 
            // buttonItem20
            // 
            this.buttonItem20.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem20.Command = this.designerCommand1;
            this.buttonItem20.CommandParameter = "Offset";
            this.buttonItem20.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem20.Image")));
            this.buttonItem20.ImagePaddingHorizontal = 10;
            this.buttonItem20.ImagePaddingVertical = 4;
            this.buttonItem20.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem20.Name = "buttonItem20";
            this.buttonItem20.Text = "Offset";
            // 
            // buttonItem71
            // 
            this.buttonItem71.ForeColor = System.Drawing.Color.White;
            this.buttonItem71.Name = "buttonItem71";
            this.buttonItem71.Symbol = "\uF067";
            this.buttonItem71.SymbolColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(170)))), ((int)(((byte)(250)))));
            this.buttonItem71.SymbolSize = 14F;
            this.buttonItem71.Text = "buttonItem4";
            // 
            // itemContainer3
            // 
            // 
            // 
            // 
            this.itemContainer3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer3.BeginGroup = true;
            this.itemContainer3.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer3.Name = "itemContainer3";
            this.itemContainer3.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem36,
            this.buttonItem38,
            this.buttonItem40});
            // 
            // 
            // 
            this.itemContainer3.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.itemContainer3.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // buttonItem36
            // 
            this.buttonItem36.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem36.Command = this.designerCommand1;
            this.buttonItem36.CommandParameter = "Array";
            this.buttonItem36.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem36.Image")));
            this.buttonItem36.ImagePaddingHorizontal = 10;
            this.buttonItem36.ImagePaddingVertical = 4;
            this.buttonItem36.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem36.Name = "buttonItem36";
            this.buttonItem36.Text = "Array";
            // 
            // buttonItem38
            // 
            this.buttonItem38.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem38.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem38.Image")));
            this.buttonItem38.ImagePaddingHorizontal = 10;
            this.buttonItem38.ImagePaddingVertical = 4;
            this.buttonItem38.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem38.Name = "buttonItem38";
            this.buttonItem38.Text = "Group";
            // 
            // buttonItem40
            // 
            this.buttonItem40.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem40.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem40.Image")));
            this.buttonItem40.ImagePaddingHorizontal = 10;
            this.buttonItem40.ImagePaddingVertical = 4;
            this.buttonItem40.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem40.Name = "buttonItem40";
            this.buttonItem40.Text = "Ungroup";
            // 
            // itemContainer6
            // 
            // 
            // 
            // 
            this.itemContainer6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer6.BeginGroup = true;
            this.itemContainer6.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer6.Name = "itemContainer6";
            this.itemContainer6.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem41,
            this.buttonItem42,
            this.buttonItem43});
            // 
            // 
            // 
            this.itemContainer6.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.itemContainer6.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // buttonItem41
            // 
            this.buttonItem41.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem41.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem41.Image")));
            this.buttonItem41.ImagePaddingHorizontal = 10;
            this.buttonItem41.ImagePaddingVertical = 4;
            this.buttonItem41.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem41.Name = "buttonItem41";
            this.buttonItem41.Text = "Trim";
            // 
            // buttonItem42
            // 
            this.buttonItem42.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem42.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem42.Image")));
            this.buttonItem42.ImagePaddingHorizontal = 10;
            this.buttonItem42.ImagePaddingVertical = 4;
            this.buttonItem42.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem42.Name = "buttonItem42";
            this.buttonItem42.Text = "Extend";
            // 
            // buttonItem43
            // 
            this.buttonItem43.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem43.Command = this.designerCommand1;
            this.buttonItem43.CommandParameter = "Offset";
            this.buttonItem43.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem43.Image")));
            this.buttonItem43.ImagePaddingHorizontal = 10;
            this.buttonItem43.ImagePaddingVertical = 4;
            this.buttonItem43.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem43.Name = "buttonItem43";
            this.buttonItem43.Text = "Offset";
            // 
            // itemContainer10
            // 
            // 
            // 
            // 
            this.itemContainer10.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer10.BeginGroup = true;
            this.itemContainer10.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer10.Name = "itemContainer10";
            this.itemContainer10.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem44,
            this.buttonItem45,
            this.buttonItem46});
            // 
            // 
            // 
            this.itemContainer10.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.itemContainer10.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // buttonItem44
            // 
            this.buttonItem44.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem44.Command = this.designerCommand1;
            this.buttonItem44.CommandParameter = "Array";
            this.buttonItem44.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem44.Image")));
            this.buttonItem44.ImagePaddingHorizontal = 10;
            this.buttonItem44.ImagePaddingVertical = 4;
            this.buttonItem44.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem44.Name = "buttonItem44";
            this.buttonItem44.Text = "Array";
            // 
            // buttonItem45
            // 
            this.buttonItem45.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem45.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem45.Image")));
            this.buttonItem45.ImagePaddingHorizontal = 10;
            this.buttonItem45.ImagePaddingVertical = 4;
            this.buttonItem45.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem45.Name = "buttonItem45";
            this.buttonItem45.Text = "Group";
            // 
            // buttonItem46
            // 
            this.buttonItem46.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem46.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem46.Image")));
            this.buttonItem46.ImagePaddingHorizontal = 10;
            this.buttonItem46.ImagePaddingVertical = 4;
            this.buttonItem46.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem46.Name = "buttonItem46";
            this.buttonItem46.Text = "Ungroup";
            // 
            // itemContainer11
            // 
            // 
            // 
            // 
            this.itemContainer11.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer11.BeginGroup = true;
            this.itemContainer11.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer11.Name = "itemContainer11";
            this.itemContainer11.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem47,
            this.buttonItem48,
            this.buttonItem51});
            // 
            // 
            // 
            this.itemContainer11.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.itemContainer11.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // buttonItem47
            // 
            this.buttonItem47.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem47.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem47.Image")));
            this.buttonItem47.ImagePaddingHorizontal = 10;
            this.buttonItem47.ImagePaddingVertical = 4;
            this.buttonItem47.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem47.Name = "buttonItem47";
            this.buttonItem47.Text = "Trim";
            // 
            // buttonItem48
            // 
            this.buttonItem48.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem48.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem48.Image")));
            this.buttonItem48.ImagePaddingHorizontal = 10;
            this.buttonItem48.ImagePaddingVertical = 4;
            this.buttonItem48.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem48.Name = "buttonItem48";
            this.buttonItem48.Text = "Extend";
            // 
            // buttonItem51
            // 
            this.buttonItem51.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem51.Command = this.designerCommand1;
            this.buttonItem51.CommandParameter = "Offset";
            this.buttonItem51.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem51.Image")));
            this.buttonItem51.ImagePaddingHorizontal = 10;
            this.buttonItem51.ImagePaddingVertical = 4;
            this.buttonItem51.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem51.Name = "buttonItem51";
            this.buttonItem51.Text = "Offset";
            // 
            // buttonItem28
            // 
            this.buttonItem28.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem28.Command = this.designerCommand1;
            this.buttonItem28.CommandParameter = "nGon";
            this.buttonItem28.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem28.Image")));
            this.buttonItem28.ImagePaddingHorizontal = 10;
            this.buttonItem28.ImagePaddingVertical = 4;
            this.buttonItem28.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem28.Name = "buttonItem28";
            this.buttonItem28.Text = "Shape";
            // 
            // buttonItem33
            // 
            this.buttonItem33.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem33.Command = this.designerCommand1;
            this.buttonItem33.CommandParameter = "PlaceFolderOfSymbols";
            this.buttonItem33.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem33.Image")));
            this.buttonItem33.ImagePaddingHorizontal = 10;
            this.buttonItem33.ImagePaddingVertical = 4;
            this.buttonItem33.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem33.Name = "buttonItem33";
            this.buttonItem33.Text = "Bulk Symbol";
            this.buttonItem33.Tooltip = "Import Symbol folder";
            // 
            // buttonItem35
            // 
            this.buttonItem35.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem35.Command = this.designerCommand1;
            this.buttonItem35.CommandParameter = "402";
            this.buttonItem35.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem35.Image")));
            this.buttonItem35.ImagePaddingHorizontal = 10;
            this.buttonItem35.ImagePaddingVertical = 4;
            this.buttonItem35.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem35.Name = "buttonItem35";
            this.buttonItem35.Text = "Note";
            this.buttonItem35.Visible = false;
            // 
            // buttonItem60
            // 
            this.buttonItem60.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem60.Command = this.designerCommand1;
            this.buttonItem60.CommandParameter = "ViewNW";
            this.buttonItem60.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem60.Image")));
            this.buttonItem60.ImagePaddingHorizontal = 10;
            this.buttonItem60.ImagePaddingVertical = 4;
            this.buttonItem60.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem60.Name = "buttonItem60";
            // 
            // buttonItem62
            // 
            this.buttonItem62.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem62.Command = this.designerCommand1;
            this.buttonItem62.CommandParameter = "ViewWest";
            this.buttonItem62.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem62.Image")));
            this.buttonItem62.ImagePaddingHorizontal = 10;
            this.buttonItem62.ImagePaddingVertical = 4;
            this.buttonItem62.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem62.Name = "buttonItem62";
            // 
            // buttonItem63
            // 
            this.buttonItem63.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem63.Command = this.designerCommand1;
            this.buttonItem63.CommandParameter = "ViewSW";
            this.buttonItem63.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem63.Image")));
            this.buttonItem63.ImagePaddingHorizontal = 10;
            this.buttonItem63.ImagePaddingVertical = 4;
            this.buttonItem63.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem63.Name = "buttonItem63";
            // 
            // buttonItem64
            // 
            this.buttonItem64.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem64.Command = this.designerCommand1;
            this.buttonItem64.CommandParameter = "ViewNorth";
            this.buttonItem64.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem64.Image")));
            this.buttonItem64.ImagePaddingHorizontal = 10;
            this.buttonItem64.ImagePaddingVertical = 4;
            this.buttonItem64.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem64.Name = "buttonItem64";
            // 
            // buttonItem65
            // 
            this.buttonItem65.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem65.Command = this.designerCommand1;
            this.buttonItem65.CommandParameter = "ViewPlan";
            this.buttonItem65.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem65.Image")));
            this.buttonItem65.ImagePaddingHorizontal = 10;
            this.buttonItem65.ImagePaddingVertical = 4;
            this.buttonItem65.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem65.Name = "buttonItem65";
            // 
            // buttonItem69
            // 
            this.buttonItem69.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem69.Command = this.designerCommand1;
            this.buttonItem69.CommandParameter = "ViewSouth";
            this.buttonItem69.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem69.Image")));
            this.buttonItem69.ImagePaddingHorizontal = 10;
            this.buttonItem69.ImagePaddingVertical = 4;
            this.buttonItem69.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem69.Name = "buttonItem69";
            // 
            // buttonItem77
            // 
            this.buttonItem77.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem77.Command = this.designerCommand1;
            this.buttonItem77.CommandParameter = "ViewNE";
            this.buttonItem77.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem77.Image")));
            this.buttonItem77.ImagePaddingHorizontal = 10;
            this.buttonItem77.ImagePaddingVertical = 4;
            this.buttonItem77.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem77.Name = "buttonItem77";
            // 
            // buttonItem78
            // 
            this.buttonItem78.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem78.Command = this.designerCommand1;
            this.buttonItem78.CommandParameter = "ViewEast";
            this.buttonItem78.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem78.Image")));
            this.buttonItem78.ImagePaddingHorizontal = 10;
            this.buttonItem78.ImagePaddingVertical = 4;
            this.buttonItem78.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem78.Name = "buttonItem78";
            // 
            // buttonItem79
            // 
            this.buttonItem79.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem79.Command = this.designerCommand1;
            this.buttonItem79.CommandParameter = "ViewSE";
            this.buttonItem79.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem79.Image")));
            this.buttonItem79.ImagePaddingHorizontal = 10;
            this.buttonItem79.ImagePaddingVertical = 4;
            this.buttonItem79.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.buttonItem79.Name = "buttonItem79";
            // 
            // buttonItem49
            // 
            this.buttonItem49.Command = this.designerCommand1;
            this.buttonItem49.CommandParameter = "DrawSpeedTest";
            this.buttonItem49.ImagePaddingVertical = 3;
            this.buttonItem49.Name = "buttonItem49";
            this.buttonItem49.Stretch = true;
            this.buttonItem49.SubItemsExpandWidth = 14;
            this.buttonItem49.Text = "Draw Speed";
            // 
            // buttonItem50
            // 
            this.buttonItem50.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem50.Command = this.designerCommand1;
            this.buttonItem50.CommandParameter = "PickBufferSave";
            this.buttonItem50.ImagePaddingVertical = 3;
            this.buttonItem50.Name = "buttonItem50";
            this.buttonItem50.Stretch = true;
            this.buttonItem50.SubItemsExpandWidth = 14;
            this.buttonItem50.Text = "PickBuffer Save";
            // 
            // buttonItem59
            // 
            this.buttonItem59.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem59.Command = this.designerCommand1;
            this.buttonItem59.CommandParameter = "DepthBufferSave";
            this.buttonItem59.ImagePaddingVertical = 3;
            this.buttonItem59.Name = "buttonItem59";
            this.buttonItem59.Stretch = true;
            this.buttonItem59.SubItemsExpandWidth = 14;
            this.buttonItem59.Text = "DepthBuffer Save";
            // 
            // buttonItem84
            // 
            this.buttonItem84.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem84.Command = this.designerCommand1;
            this.buttonItem84.CommandParameter = "ExportDispData";
            this.buttonItem84.ImagePaddingVertical = 3;
            this.buttonItem84.Name = "buttonItem84";
            this.buttonItem84.Stretch = true;
            this.buttonItem84.SubItemsExpandWidth = 14;
            this.buttonItem84.Text = "Export DispData";
            // 
            // buttonItem81
            // 
            this.buttonItem81.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem81.Command = this.designerCommand1;
            this.buttonItem81.CommandParameter = "ImportDispData";
            this.buttonItem81.ImagePaddingVertical = 3;
            this.buttonItem81.Name = "buttonItem81";
            this.buttonItem81.Stretch = true;
            this.buttonItem81.SubItemsExpandWidth = 14;
            this.buttonItem81.Text = "Import DispData";
            // 
            // buttonItem80
            // 
            this.buttonItem80.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem80.Command = this.designerCommand1;
            this.buttonItem80.CommandParameter = "MouseRotate";
            this.buttonItem80.ImagePaddingVertical = 3;
            this.buttonItem80.Name = "buttonItem80";
            this.buttonItem80.Stretch = true;
            this.buttonItem80.SubItemsExpandWidth = 14;
            this.buttonItem80.Text = "Mouse Rotate";
            // 
            // buttonItem15
            // 
            this.buttonItem15.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem15.Command = this.designerCommand1;
            this.buttonItem15.CommandParameter = "DispModeToggle";
            this.buttonItem15.ImagePaddingVertical = 3;
            this.buttonItem15.Name = "buttonItem15";
            this.buttonItem15.Stretch = true;
            this.buttonItem15.SubItemsExpandWidth = 14;
            this.buttonItem15.Text = "DispMode Toggle";
            // 
            // buttonItem61
            // 
            this.buttonItem61.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem61.Command = this.designerCommand1;
            this.buttonItem61.CommandParameter = "EdgeDispToggle";
            this.buttonItem61.ImagePaddingVertical = 3;
            this.buttonItem61.Name = "buttonItem61";
            this.buttonItem61.Stretch = true;
            this.buttonItem61.SubItemsExpandWidth = 14;
            this.buttonItem61.Text = "EdgeDisp Toggle";
            // 
            // buttonItem70
            // 
            this.buttonItem70.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem70.Command = this.designerCommand1;
            this.buttonItem70.CommandParameter = "TogglePerspective";
            this.buttonItem70.ImagePaddingVertical = 3;
            this.buttonItem70.Name = "buttonItem70";
            this.buttonItem70.Stretch = true;
            this.buttonItem70.SubItemsExpandWidth = 14;
            this.buttonItem70.Text = "Toggle Perspective";
            // 
            // btnPanelSchedule
            // 
            this.btnPanelSchedule.Command = this.designerCommand1;
            this.btnPanelSchedule.CommandParameter = "OpenPanelSchedule";
            this.btnPanelSchedule.Image = ((System.Drawing.Image)(resources.GetObject("btnPanelSchedule.Image")));
            this.btnPanelSchedule.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnPanelSchedule.Name = "btnPanelSchedule";
            this.btnPanelSchedule.SubItemsExpandWidth = 14;
            this.btnPanelSchedule.Text = "Panel Schedule";
            this.btnPanelSchedule.Tooltip = "View Panel Schedule";
            // 
            // LayoutDesigner
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1624, 629);
            this.Name = "LayoutDesigner";
            this.Text = "frmCADPage";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.LayoutDesigner_DragDrop);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.LayoutDesigner_DragOver);
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
