using DevComponents.DotNetBar;

namespace IXRARIX.PrintPageDesigner
{
    partial class PrintDesigner
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        internal DevComponents.DotNetBar.ButtonItem ButtonItem31;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem50;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem51;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem45;
        internal DevComponents.DotNetBar.ButtonItem btnViewCropRemove;
        internal DevComponents.DotNetBar.ButtonItem btnColumns;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem4;
        internal DevComponents.DotNetBar.ButtonItem btnRows;
        internal DevComponents.DotNetBar.ButtonItem btnNewRow;
        internal DevComponents.DotNetBar.ButtonItem btnInsertRow;
        internal DevComponents.DotNetBar.ButtonItem btnRemoveRow;
        internal DevComponents.DotNetBar.ButtonItem btnExpandAllRows;
        internal DevComponents.DotNetBar.ButtonItem btnCollapseAll;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem34;
        internal DevComponents.DotNetBar.ItemContainer itemContainer3;
        internal DevComponents.DotNetBar.ComboBoxItem comboFont;
        internal DevComponents.DotNetBar.ComboBoxItem comboFontSize;
        internal DevComponents.DotNetBar.ButtonItem btnResetFonts;
        internal DevComponents.DotNetBar.ItemContainer ItemContainer6;
        internal DevComponents.DotNetBar.ButtonItem btnBold;
        internal DevComponents.DotNetBar.ButtonItem btnItalic;
        internal DevComponents.DotNetBar.ButtonItem btnUnderline;
        internal DevComponents.DotNetBar.ButtonItem TextLeft;
        internal DevComponents.DotNetBar.ButtonItem TextCenter;
        internal DevComponents.DotNetBar.ButtonItem TextRight;
        internal DevComponents.DotNetBar.ButtonItem btnTextvAlign;
        internal DevComponents.DotNetBar.ButtonItem btnvAlignT;
        internal DevComponents.DotNetBar.ButtonItem btnvAlignM;
        internal DevComponents.DotNetBar.ButtonItem btnvAlignB;
        internal DevComponents.DotNetBar.ColorPickerDropDown bTextColor;
        internal DevComponents.DotNetBar.ButtonItem btnSaveOBJ2;
        internal DevComponents.DotNetBar.ButtonItem btnSaveOBJ1;
        internal DevComponents.DotNetBar.ItemContainer ItemContainer29;
        internal DevComponents.DotNetBar.ButtonItem bProperties;
        internal DevComponents.DotNetBar.ButtonItem bSendToFront;
        internal DevComponents.DotNetBar.ButtonItem bSendToBack;
        internal DevComponents.DotNetBar.ButtonItem bLockItem;
        internal DevComponents.DotNetBar.ItemContainer ItemContainer30;
        internal DevComponents.DotNetBar.ButtonItem bLineWeight;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem35;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem38;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem39;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem40;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem41;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem42;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem43;
        internal DevComponents.DotNetBar.ColorPickerDropDown bLineColor;
        internal DevComponents.DotNetBar.ColorPickerDropDown bBackColor;
        internal DevComponents.DotNetBar.ButtonItem btnInsertImage;
        internal DevComponents.DotNetBar.ButtonItem btnModifyImage;
        internal DevComponents.DotNetBar.ButtonItem btnClearImage;
        internal DevComponents.DotNetBar.ButtonItem btnProductImages;
        internal DevComponents.DotNetBar.ButtonItem bCut2;
        internal DevComponents.DotNetBar.ButtonItem bCopy2;
        internal DevComponents.DotNetBar.LabelItem LabelItem12;
        internal DevComponents.DotNetBar.GalleryContainer galUserNotes;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem32;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem15;
        internal DevComponents.DotNetBar.ControlContainerItem btnToolTableContainer;
        internal DevComponents.DotNetBar.LabelItem LabelItem11;
        internal DevComponents.DotNetBar.GalleryContainer galUserTemplates;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem10;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem18;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem19;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem21;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem16;
        internal DevComponents.DotNetBar.LabelItem LabelItem14;
        internal DevComponents.DotNetBar.GalleryContainer galUserTitleBlocks1;
        internal DevComponents.DotNetBar.ButtonItem btnSyncTitleBlocks2;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem22;
        internal DevComponents.DotNetBar.GalleryContainer snapshotGallery;
        internal DevComponents.DotNetBar.RibbonTabItem propsRibbonTab;
        internal DevComponents.DotNetBar.ItemContainer ItemContainer21;
        internal DevComponents.DotNetBar.CheckBoxItem chkShowScale;
        internal DevComponents.DotNetBar.ComboBoxItem cmbIllustrationViews;
        internal DevComponents.DotNetBar.ComboBoxItem cmbScaleFrom;
        internal DevComponents.DotNetBar.ComboBoxItem cmbScaleTo;
        internal DevComponents.DotNetBar.LabelItem lblScaleTo;
        internal DevComponents.DotNetBar.ButtonItem btnShowContours;
        internal DevComponents.DotNetBar.ButtonItem btnShowLumLabels;
        internal DevComponents.DotNetBar.ButtonItem btnShowTemplates;
        internal DevComponents.DotNetBar.ButtonItem btnShowFilledSymbols;
        internal DevComponents.DotNetBar.ButtonItem btnShowPhotomWebs;
        internal DevComponents.DotNetBar.ButtonItem btnIllLayers;
        internal DevComponents.DotNetBar.ButtonItem btnOutlines;
        internal DevComponents.DotNetBar.ButtonItem btnShowCalcOutlines;
        internal DevComponents.DotNetBar.ButtonItem btnShowMaskZones;
        internal DevComponents.DotNetBar.ButtonItem btnShowStatOutlines;
        internal DevComponents.DotNetBar.ButtonItem btnViewCrop;
        private DevComponents.DotNetBar.ButtonItem buttonItem64;
        public DevComponents.DotNetBar.ButtonItem btnDrawingList;
        private DevComponents.DotNetBar.ButtonItem buttonItem2;
        internal DevComponents.DotNetBar.ButtonItem btnPageAddBlank;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem36;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem37;
        private ButtonItem buttonItem11;
        internal ButtonItem buttonItem5;
        internal ButtonItem buttonItem9;
        internal ButtonItem buttonItem12;
        internal ButtonItem buttonItem23;
        internal LabelItem labelItem1;
        internal ButtonItem buttonItem3;
        public ButtonItem btnSaveNote;
        internal LabelItem labelItem2;
        internal ButtonItem buttonItem24;
        internal ButtonItem buttonItem13;
        private ButtonItem btnArc;
        private ButtonItem btnLine;
        private ButtonItem btnCircle;
        private ButtonItem buttonItem25;
        private ButtonItem btnRect;
        private ButtonItem btnPolygon;
        private ButtonItem buttonItem52;
        private ButtonItem buttonItem87;
        private ButtonItem buttonItem7;
        private ButtonItem buttonItem14;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintDesigner));
            this.btnArc = new DevComponents.DotNetBar.ButtonItem();
            this.btnLine = new DevComponents.DotNetBar.ButtonItem();
            this.btnCircle = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem25 = new DevComponents.DotNetBar.ButtonItem();
            this.btnRect = new DevComponents.DotNetBar.ButtonItem();
            this.btnPolygon = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem52 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem87 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem1 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem3 = new DevComponents.DotNetBar.ButtonItem();
            this.btnSaveNote = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem2 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem24 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem13 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem14 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem7 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem23 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem11 = new DevComponents.DotNetBar.ButtonItem();
            this.btnPageAddBlank = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem36 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem37 = new DevComponents.DotNetBar.ButtonItem();
            this.ItemContainer21 = new DevComponents.DotNetBar.ItemContainer();
            this.chkShowScale = new DevComponents.DotNetBar.CheckBoxItem();
            this.cmbIllustrationViews = new DevComponents.DotNetBar.ComboBoxItem();
            this.cmbScaleFrom = new DevComponents.DotNetBar.ComboBoxItem();
            this.cmbScaleTo = new DevComponents.DotNetBar.ComboBoxItem();
            this.lblScaleTo = new DevComponents.DotNetBar.LabelItem();
            this.itemContainer3 = new DevComponents.DotNetBar.ItemContainer();
            this.comboFont = new DevComponents.DotNetBar.ComboBoxItem();
            this.comboFontSize = new DevComponents.DotNetBar.ComboBoxItem();
            this.btnResetFonts = new DevComponents.DotNetBar.ButtonItem();
            this.ItemContainer6 = new DevComponents.DotNetBar.ItemContainer();
            this.btnBold = new DevComponents.DotNetBar.ButtonItem();
            this.btnItalic = new DevComponents.DotNetBar.ButtonItem();
            this.btnUnderline = new DevComponents.DotNetBar.ButtonItem();
            this.TextLeft = new DevComponents.DotNetBar.ButtonItem();
            this.TextCenter = new DevComponents.DotNetBar.ButtonItem();
            this.TextRight = new DevComponents.DotNetBar.ButtonItem();
            this.btnTextvAlign = new DevComponents.DotNetBar.ButtonItem();
            this.btnvAlignT = new DevComponents.DotNetBar.ButtonItem();
            this.btnvAlignM = new DevComponents.DotNetBar.ButtonItem();
            this.btnvAlignB = new DevComponents.DotNetBar.ButtonItem();
            this.bTextColor = new DevComponents.DotNetBar.ColorPickerDropDown();
            this.ItemContainer29 = new DevComponents.DotNetBar.ItemContainer();
            this.bProperties = new DevComponents.DotNetBar.ButtonItem();
            this.bSendToFront = new DevComponents.DotNetBar.ButtonItem();
            this.bSendToBack = new DevComponents.DotNetBar.ButtonItem();
            this.bLockItem = new DevComponents.DotNetBar.ButtonItem();
            this.ItemContainer30 = new DevComponents.DotNetBar.ItemContainer();
            this.bLineWeight = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem35 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem38 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem39 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem40 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem41 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem42 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem43 = new DevComponents.DotNetBar.ButtonItem();
            this.bLineColor = new DevComponents.DotNetBar.ColorPickerDropDown();
            this.bBackColor = new DevComponents.DotNetBar.ColorPickerDropDown();
            this.propsRibbonTab = new DevComponents.DotNetBar.RibbonTabItem();
            this.ButtonItem45 = new DevComponents.DotNetBar.ButtonItem();
            this.btnViewCropRemove = new DevComponents.DotNetBar.ButtonItem();
            this.btnSaveOBJ2 = new DevComponents.DotNetBar.ButtonItem();
            this.btnSaveOBJ1 = new DevComponents.DotNetBar.ButtonItem();
            this.btnInsertImage = new DevComponents.DotNetBar.ButtonItem();
            this.btnModifyImage = new DevComponents.DotNetBar.ButtonItem();
            this.btnClearImage = new DevComponents.DotNetBar.ButtonItem();
            this.btnProductImages = new DevComponents.DotNetBar.ButtonItem();
            this.LabelItem12 = new DevComponents.DotNetBar.LabelItem();
            this.galUserNotes = new DevComponents.DotNetBar.GalleryContainer();
            this.ButtonItem32 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem15 = new DevComponents.DotNetBar.ButtonItem();
            this.btnToolTableContainer = new DevComponents.DotNetBar.ControlContainerItem();
            this.LabelItem11 = new DevComponents.DotNetBar.LabelItem();
            this.galUserTemplates = new DevComponents.DotNetBar.GalleryContainer();
            this.ButtonItem10 = new DevComponents.DotNetBar.ButtonItem();
            this.LabelItem14 = new DevComponents.DotNetBar.LabelItem();
            this.galUserTitleBlocks1 = new DevComponents.DotNetBar.GalleryContainer();
            this.btnSyncTitleBlocks2 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem22 = new DevComponents.DotNetBar.ButtonItem();
            this.snapshotGallery = new DevComponents.DotNetBar.GalleryContainer();
            this.btnShowContours = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowLumLabels = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowTemplates = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowFilledSymbols = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowPhotomWebs = new DevComponents.DotNetBar.ButtonItem();
            this.btnIllLayers = new DevComponents.DotNetBar.ButtonItem();
            this.btnOutlines = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowCalcOutlines = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowMaskZones = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowStatOutlines = new DevComponents.DotNetBar.ButtonItem();
            this.btnViewCrop = new DevComponents.DotNetBar.ButtonItem();
            this.btnColumns = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem4 = new DevComponents.DotNetBar.ButtonItem();
            this.btnRows = new DevComponents.DotNetBar.ButtonItem();
            this.btnNewRow = new DevComponents.DotNetBar.ButtonItem();
            this.btnInsertRow = new DevComponents.DotNetBar.ButtonItem();
            this.btnRemoveRow = new DevComponents.DotNetBar.ButtonItem();
            this.btnExpandAllRows = new DevComponents.DotNetBar.ButtonItem();
            this.btnCollapseAll = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem34 = new DevComponents.DotNetBar.ButtonItem();
            this.bCut2 = new DevComponents.DotNetBar.ButtonItem();
            this.bCopy2 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem18 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem19 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem21 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem16 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem64 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem31 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem50 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem51 = new DevComponents.DotNetBar.ButtonItem();
            this.btnDrawingList = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem5 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem9 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem12 = new DevComponents.DotNetBar.ButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            this.SuspendLayout();
            // 
            // bar1
            // 
            this.bar1.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.bar1.Size = new System.Drawing.Size(1394, 45);
            // 
            // btnArc
            // 
            this.btnArc.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnArc.Command = this.designerCommand1;
            this.btnArc.CommandParameter = "Arc";
            this.btnArc.Image = ((System.Drawing.Image)(resources.GetObject("btnArc.Image")));
            this.btnArc.ImagePaddingHorizontal = 12;
            this.btnArc.ImagePaddingVertical = 4;
            this.btnArc.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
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
            this.btnLine.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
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
            this.btnCircle.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.btnCircle.Name = "btnCircle";
            this.btnCircle.Text = "Circle";
            // 
            // buttonItem25
            // 
            this.buttonItem25.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem25.Command = this.designerCommand1;
            this.buttonItem25.CommandParameter = "DrawTextPrint";
            this.buttonItem25.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem25.Image")));
            this.buttonItem25.ImagePaddingHorizontal = 12;
            this.buttonItem25.ImagePaddingVertical = 4;
            this.buttonItem25.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem25.Name = "buttonItem25";
            this.buttonItem25.Text = "Text";
            this.buttonItem25.Tooltip = "Text ( T )";
            // 
            // btnRect
            // 
            this.btnRect.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnRect.Command = this.designerCommand1;
            this.btnRect.CommandParameter = "Rectangle2pt";
            this.btnRect.Image = ((System.Drawing.Image)(resources.GetObject("btnRect.Image")));
            this.btnRect.ImagePaddingHorizontal = 12;
            this.btnRect.ImagePaddingVertical = 4;
            this.btnRect.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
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
            this.btnPolygon.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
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
            this.buttonItem52.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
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
            // labelItem1
            // 
            this.labelItem1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem1.BeginGroup = true;
            this.labelItem1.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem1.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem1.Name = "labelItem1";
            this.labelItem1.PaddingBottom = 1;
            this.labelItem1.PaddingLeft = 10;
            this.labelItem1.PaddingTop = 1;
            this.labelItem1.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem1.Text = "Templates";
            // 
            // buttonItem3
            // 
            this.buttonItem3.BeginGroup = true;
            this.buttonItem3.Command = this.designerCommand1;
            this.buttonItem3.CommandParameter = "managenotes";
            this.buttonItem3.Name = "buttonItem3";
            this.buttonItem3.Text = "&Manage Note Templates";
            // 
            // btnSaveNote
            // 
            this.btnSaveNote.Command = this.designerCommand1;
            this.btnSaveNote.CommandParameter = "savenote";
            this.btnSaveNote.Enabled = false;
            this.btnSaveNote.Name = "btnSaveNote";
            this.btnSaveNote.Text = "Save Note as a Template";
            // 
            // labelItem2
            // 
            this.labelItem2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem2.BeginGroup = true;
            this.labelItem2.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem2.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem2.Name = "labelItem2";
            this.labelItem2.PaddingBottom = 1;
            this.labelItem2.PaddingLeft = 10;
            this.labelItem2.PaddingTop = 1;
            this.labelItem2.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem2.Text = "Templates";
            // 
            // buttonItem24
            // 
            this.buttonItem24.BeginGroup = true;
            this.buttonItem24.Command = this.designerCommand1;
            this.buttonItem24.CommandParameter = "managecadnotes";
            this.buttonItem24.Name = "buttonItem24";
            this.buttonItem24.Text = "&Manage Note Templates";
            // 
            // buttonItem13
            // 
            this.buttonItem13.Command = this.designerCommand1;
            this.buttonItem13.CommandParameter = "PlaceDWGNote";
            this.buttonItem13.Name = "buttonItem13";
            this.buttonItem13.Text = "&Choose From File";
            // 
            // buttonItem14
            // 
            this.buttonItem14.Command = this.designerCommand1;
            this.buttonItem14.CommandParameter = "CropDrawing";
            this.buttonItem14.Name = "buttonItem14";
            this.buttonItem14.Text = "Rectangle";
            // 
            // buttonItem7
            // 
            this.buttonItem7.Command = this.designerCommand1;
            this.buttonItem7.CommandParameter = "CropDrawingPolygon";
            this.buttonItem7.Name = "buttonItem7";
            this.buttonItem7.Text = "Polygon";
            // 
            // buttonItem23
            // 
            this.buttonItem23.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem23.Image")));
            this.buttonItem23.Name = "buttonItem23";
            this.buttonItem23.Text = "Apex";
            this.buttonItem23.Tooltip = "Apex";
            // 
            // buttonItem11
            // 
            this.buttonItem11.Name = "buttonItem11";
            this.buttonItem11.Text = "buttonItem5";
            // 
            // btnPageAddBlank
            // 
            this.btnPageAddBlank.BeginGroup = true;
            this.btnPageAddBlank.CommandParameter = "pageaddblank";
            this.btnPageAddBlank.Name = "btnPageAddBlank";
            this.btnPageAddBlank.Text = "<b>Add a &blank page</b>";
            // 
            // ButtonItem36
            // 
            this.ButtonItem36.CommandParameter = "savepagedeftemplate";
            this.ButtonItem36.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem36.Image")));
            this.ButtonItem36.Name = "ButtonItem36";
            this.ButtonItem36.Text = "Save this page as the default page";
            // 
            // ButtonItem37
            // 
            this.ButtonItem37.CommandParameter = "savepagetemplate";
            this.ButtonItem37.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem37.Image")));
            this.ButtonItem37.Name = "ButtonItem37";
            this.ButtonItem37.Text = "Save this page as a template";
            // 
            // ItemContainer21
            // 
            // 
            // 
            // 
            this.ItemContainer21.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer21.ItemSpacing = 0;
            this.ItemContainer21.Name = "ItemContainer21";
            this.ItemContainer21.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.chkShowScale,
            this.cmbScaleFrom,
            this.cmbScaleTo,
            this.lblScaleTo});
            // 
            // 
            // 
            this.ItemContainer21.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.ItemContainer21.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // chkShowScale
            // 
            this.chkShowScale.Name = "chkShowScale";
            this.chkShowScale.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.cmbIllustrationViews});
            this.chkShowScale.Text = "Scale:";
            this.chkShowScale.Tooltip = "Lock illustration to scale";
            // 
            // cmbIllustrationViews
            // 
            this.cmbIllustrationViews.AlwaysShowCaption = true;
            this.cmbIllustrationViews.Caption = " View:";
            this.cmbIllustrationViews.ComboWidth = 75;
            this.cmbIllustrationViews.DropDownHeight = 160;
            this.cmbIllustrationViews.IsStandalone = true;
            this.cmbIllustrationViews.ItemHeight = 17;
            this.cmbIllustrationViews.Name = "cmbIllustrationViews";
            this.cmbIllustrationViews.Stretch = true;
            // 
            // cmbScaleFrom
            // 
            this.cmbScaleFrom.AlwaysShowCaption = true;
            this.cmbScaleFrom.ComboWidth = 70;
            this.cmbScaleFrom.DropDownHeight = 160;
            this.cmbScaleFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cmbScaleFrom.IsStandalone = true;
            this.cmbScaleFrom.ItemHeight = 17;
            this.cmbScaleFrom.Name = "cmbScaleFrom";
            // 
            // cmbScaleTo
            // 
            this.cmbScaleTo.AlwaysShowCaption = true;
            this.cmbScaleTo.Caption = "\'= ";
            this.cmbScaleTo.ComboWidth = 70;
            this.cmbScaleTo.DropDownHeight = 160;
            this.cmbScaleTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cmbScaleTo.IsStandalone = true;
            this.cmbScaleTo.ItemHeight = 17;
            this.cmbScaleTo.Name = "cmbScaleTo";
            // 
            // lblScaleTo
            // 
            this.lblScaleTo.Name = "lblScaleTo";
            this.lblScaleTo.Text = "\'";
            // 
            // itemContainer3
            // 
            // 
            // 
            // 
            this.itemContainer3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer3.BeginGroup = true;
            this.itemContainer3.ItemSpacing = 0;
            this.itemContainer3.Name = "itemContainer3";
            this.itemContainer3.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.comboFont,
            this.comboFontSize,
            this.btnResetFonts});
            // 
            // 
            // 
            this.itemContainer3.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.itemContainer3.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // comboFont
            // 
            this.comboFont.ComboWidth = 175;
            this.comboFont.DropDownHeight = 400;
            this.comboFont.DropDownWidth = 242;
            this.comboFont.FontCombo = true;
            this.comboFont.ItemHeight = 14;
            this.comboFont.Name = "comboFont";
            // 
            // comboFontSize
            // 
            this.comboFontSize.ComboWidth = 45;
            this.comboFontSize.DropDownHeight = 160;
            this.comboFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.comboFontSize.ItemHeight = 17;
            this.comboFontSize.Name = "comboFontSize";
            // 
            // btnResetFonts
            // 
            this.btnResetFonts.CommandParameter = "fontreset";
            this.btnResetFonts.Image = ((System.Drawing.Image)(resources.GetObject("btnResetFonts.Image")));
            this.btnResetFonts.Name = "btnResetFonts";
            this.btnResetFonts.Tooltip = "Reset page fonts(PROMPTED)";
            // 
            // ItemContainer6
            // 
            // 
            // 
            // 
            this.ItemContainer6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer6.BeginGroup = true;
            this.ItemContainer6.Name = "ItemContainer6";
            this.ItemContainer6.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnBold,
            this.btnItalic,
            this.btnUnderline,
            this.TextLeft,
            this.TextCenter,
            this.TextRight,
            this.btnTextvAlign,
            this.bTextColor});
            // 
            // 
            // 
            this.ItemContainer6.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.ItemContainer6.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // btnBold
            // 
            this.btnBold.CommandParameter = "setbold";
            this.btnBold.Image = ((System.Drawing.Image)(resources.GetObject("btnBold.Image")));
            this.btnBold.Name = "btnBold";
            this.btnBold.Text = "Bold";
            // 
            // btnItalic
            // 
            this.btnItalic.CommandParameter = "setitalic";
            this.btnItalic.Image = ((System.Drawing.Image)(resources.GetObject("btnItalic.Image")));
            this.btnItalic.Name = "btnItalic";
            this.btnItalic.Text = "Italic";
            // 
            // btnUnderline
            // 
            this.btnUnderline.CommandParameter = "setunderline";
            this.btnUnderline.Image = ((System.Drawing.Image)(resources.GetObject("btnUnderline.Image")));
            this.btnUnderline.Name = "btnUnderline";
            this.btnUnderline.Text = "Underline";
            // 
            // TextLeft
            // 
            this.TextLeft.CommandParameter = "alignleft";
            this.TextLeft.Image = ((System.Drawing.Image)(resources.GetObject("TextLeft.Image")));
            this.TextLeft.Name = "TextLeft";
            this.TextLeft.Text = "Align Left";
            // 
            // TextCenter
            // 
            this.TextCenter.CommandParameter = "aligncenter";
            this.TextCenter.Image = ((System.Drawing.Image)(resources.GetObject("TextCenter.Image")));
            this.TextCenter.Name = "TextCenter";
            this.TextCenter.Text = "Align Center";
            // 
            // TextRight
            // 
            this.TextRight.CommandParameter = "alignright";
            this.TextRight.Image = ((System.Drawing.Image)(resources.GetObject("TextRight.Image")));
            this.TextRight.Name = "TextRight";
            this.TextRight.Text = "Align Right";
            // 
            // btnTextvAlign
            // 
            this.btnTextvAlign.AutoExpandOnClick = true;
            this.btnTextvAlign.Image = ((System.Drawing.Image)(resources.GetObject("btnTextvAlign.Image")));
            this.btnTextvAlign.Name = "btnTextvAlign";
            this.btnTextvAlign.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnvAlignT,
            this.btnvAlignM,
            this.btnvAlignB});
            this.btnTextvAlign.Text = "ButtonItem32";
            // 
            // btnvAlignT
            // 
            this.btnvAlignT.CommandParameter = "valigntop";
            this.btnvAlignT.Image = ((System.Drawing.Image)(resources.GetObject("btnvAlignT.Image")));
            this.btnvAlignT.Name = "btnvAlignT";
            this.btnvAlignT.OptionGroup = "textvalign";
            this.btnvAlignT.Text = "&Top";
            // 
            // btnvAlignM
            // 
            this.btnvAlignM.CommandParameter = "valignmiddle";
            this.btnvAlignM.Image = ((System.Drawing.Image)(resources.GetObject("btnvAlignM.Image")));
            this.btnvAlignM.Name = "btnvAlignM";
            this.btnvAlignM.OptionGroup = "textvalign";
            this.btnvAlignM.Text = "&Middle";
            // 
            // btnvAlignB
            // 
            this.btnvAlignB.CommandParameter = "valignbottom";
            this.btnvAlignB.Image = ((System.Drawing.Image)(resources.GetObject("btnvAlignB.Image")));
            this.btnvAlignB.Name = "btnvAlignB";
            this.btnvAlignB.OptionGroup = "textvalign";
            this.btnvAlignB.Text = "&Bottom";
            // 
            // bTextColor
            // 
            this.bTextColor.AutoExpandOnClick = true;
            this.bTextColor.CommandParameter = "";
            this.bTextColor.Image = ((System.Drawing.Image)(resources.GetObject("bTextColor.Image")));
            this.bTextColor.Name = "bTextColor";
            this.bTextColor.SelectedColorImageRectangle = new System.Drawing.Rectangle(2, 14, 16, 4);
            this.bTextColor.Text = "Text Color";
            // 
            // ItemContainer29
            // 
            // 
            // 
            // 
            this.ItemContainer29.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer29.BeginGroup = true;
            this.ItemContainer29.Name = "ItemContainer29";
            this.ItemContainer29.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.bProperties,
            this.bSendToFront,
            this.bSendToBack,
            this.bLockItem});
            // 
            // 
            // 
            this.ItemContainer29.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.ItemContainer29.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // bProperties
            // 
            this.bProperties.CommandParameter = "showprops";
            this.bProperties.Image = ((System.Drawing.Image)(resources.GetObject("bProperties.Image")));
            this.bProperties.Name = "bProperties";
            this.bProperties.Text = "ButtonItem31";
            // 
            // bSendToFront
            // 
            this.bSendToFront.CommandParameter = "sendtofront";
            this.bSendToFront.Image = ((System.Drawing.Image)(resources.GetObject("bSendToFront.Image")));
            this.bSendToFront.Name = "bSendToFront";
            this.bSendToFront.Text = "Bring to front";
            this.bSendToFront.Tooltip = "Bring item to the front";
            // 
            // bSendToBack
            // 
            this.bSendToBack.CommandParameter = "sendtoback";
            this.bSendToBack.Image = ((System.Drawing.Image)(resources.GetObject("bSendToBack.Image")));
            this.bSendToBack.Name = "bSendToBack";
            this.bSendToBack.Text = "Send to back";
            this.bSendToBack.Tooltip = "Send item to the back";
            // 
            // bLockItem
            // 
            this.bLockItem.CommandParameter = "itemlock";
            this.bLockItem.Image = ((System.Drawing.Image)(resources.GetObject("bLockItem.Image")));
            this.bLockItem.Name = "bLockItem";
            this.bLockItem.Text = "Lock";
            this.bLockItem.Tooltip = "Lock page item position";
            // 
            // ItemContainer30
            // 
            // 
            // 
            // 
            this.ItemContainer30.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer30.BeginGroup = true;
            this.ItemContainer30.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Center;
            this.ItemContainer30.Name = "ItemContainer30";
            this.ItemContainer30.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.bLineWeight,
            this.bLineColor,
            this.bBackColor});
            // 
            // 
            // 
            this.ItemContainer30.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.ItemContainer30.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // bLineWeight
            // 
            this.bLineWeight.AutoExpandOnClick = true;
            this.bLineWeight.Image = ((System.Drawing.Image)(resources.GetObject("bLineWeight.Image")));
            this.bLineWeight.Name = "bLineWeight";
            this.bLineWeight.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ButtonItem35,
            this.ButtonItem38,
            this.ButtonItem39,
            this.ButtonItem40,
            this.ButtonItem41,
            this.ButtonItem42,
            this.ButtonItem43});
            this.bLineWeight.Text = "ButtonItem34";
            // 
            // ButtonItem35
            // 
            this.ButtonItem35.CommandParameter = "lineweight";
            this.ButtonItem35.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem35.Image")));
            this.ButtonItem35.Name = "ButtonItem35";
            this.ButtonItem35.OptionGroup = "lineweight";
            this.ButtonItem35.Tag = "0";
            this.ButtonItem35.Text = "None";
            // 
            // ButtonItem38
            // 
            this.ButtonItem38.CommandParameter = "lineweight";
            this.ButtonItem38.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem38.Image")));
            this.ButtonItem38.Name = "ButtonItem38";
            this.ButtonItem38.OptionGroup = "lineweight";
            this.ButtonItem38.Tag = "1";
            this.ButtonItem38.Text = "Thin";
            // 
            // ButtonItem39
            // 
            this.ButtonItem39.CommandParameter = "lineweight";
            this.ButtonItem39.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem39.Image")));
            this.ButtonItem39.Name = "ButtonItem39";
            this.ButtonItem39.OptionGroup = "lineweight";
            this.ButtonItem39.Tag = "2";
            this.ButtonItem39.Text = "Thick";
            // 
            // ButtonItem40
            // 
            this.ButtonItem40.CommandParameter = "lineweight";
            this.ButtonItem40.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem40.Image")));
            this.ButtonItem40.Name = "ButtonItem40";
            this.ButtonItem40.OptionGroup = "lineweight";
            this.ButtonItem40.Tag = "3";
            this.ButtonItem40.Text = "Thicker";
            // 
            // ButtonItem41
            // 
            this.ButtonItem41.CommandParameter = "lineweight";
            this.ButtonItem41.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem41.Image")));
            this.ButtonItem41.Name = "ButtonItem41";
            this.ButtonItem41.OptionGroup = "lineweight";
            this.ButtonItem41.Tag = "4";
            this.ButtonItem41.Text = "Thicker 2";
            // 
            // ButtonItem42
            // 
            this.ButtonItem42.CommandParameter = "lineweight";
            this.ButtonItem42.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem42.Image")));
            this.ButtonItem42.Name = "ButtonItem42";
            this.ButtonItem42.OptionGroup = "lineweight";
            this.ButtonItem42.Tag = "5";
            this.ButtonItem42.Text = "Thicker 3";
            // 
            // ButtonItem43
            // 
            this.ButtonItem43.CommandParameter = "lineweight";
            this.ButtonItem43.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem43.Image")));
            this.ButtonItem43.Name = "ButtonItem43";
            this.ButtonItem43.OptionGroup = "lineweight";
            this.ButtonItem43.Tag = "6";
            this.ButtonItem43.Text = "Thickest";
            // 
            // bLineColor
            // 
            this.bLineColor.AutoExpandOnClick = true;
            this.bLineColor.Image = ((System.Drawing.Image)(resources.GetObject("bLineColor.Image")));
            this.bLineColor.Name = "bLineColor";
            this.bLineColor.SelectedColorImageRectangle = new System.Drawing.Rectangle(2, 14, 16, 4);
            this.bLineColor.Text = "ColorPickerDropDown1";
            // 
            // bBackColor
            // 
            this.bBackColor.AutoExpandOnClick = true;
            this.bBackColor.Image = ((System.Drawing.Image)(resources.GetObject("bBackColor.Image")));
            this.bBackColor.Name = "bBackColor";
            this.bBackColor.SelectedColorImageRectangle = new System.Drawing.Rectangle(0, 13, 18, 5);
            this.bBackColor.Text = "Fill Color";
            // 
            // propsRibbonTab
            // 
            this.propsRibbonTab.Checked = true;
            this.propsRibbonTab.Name = "propsRibbonTab";
            this.propsRibbonTab.Text = "PROPERTIES";
            // 
            // ButtonItem45
            // 
            this.ButtonItem45.CommandParameter = "crop";
            this.ButtonItem45.Name = "ButtonItem45";
            this.ButtonItem45.Text = "&Crop View";
            // 
            // btnViewCropRemove
            // 
            this.btnViewCropRemove.CommandParameter = "removecrop";
            this.btnViewCropRemove.Name = "btnViewCropRemove";
            this.btnViewCropRemove.Text = "&Reset View";
            // 
            // btnSaveOBJ2
            // 
            this.btnSaveOBJ2.CommandParameter = "setdefaultobject";
            this.btnSaveOBJ2.GlobalName = "setdefaultobject";
            this.btnSaveOBJ2.Name = "btnSaveOBJ2";
            this.btnSaveOBJ2.Text = "Save as Default";
            this.btnSaveOBJ2.Tooltip = "Save as your default item template";
            // 
            // btnSaveOBJ1
            // 
            this.btnSaveOBJ1.BeginGroup = true;
            this.btnSaveOBJ1.CommandParameter = "saveobject";
            this.btnSaveOBJ1.Name = "btnSaveOBJ1";
            this.btnSaveOBJ1.Text = "Save as User Template...";
            this.btnSaveOBJ1.Tooltip = "Save to user template library";
            // 
            // btnInsertImage
            // 
            this.btnInsertImage.CommandParameter = "insertimage";
            this.btnInsertImage.GlobalName = "insertimage";
            this.btnInsertImage.Name = "btnInsertImage";
            this.btnInsertImage.Text = "&Insert";
            // 
            // btnModifyImage
            // 
            this.btnModifyImage.CommandParameter = "modifyimage";
            this.btnModifyImage.Name = "btnModifyImage";
            this.btnModifyImage.Text = "&Modify";
            // 
            // btnClearImage
            // 
            this.btnClearImage.CommandParameter = "clearimage";
            this.btnClearImage.GlobalName = "clearimage";
            this.btnClearImage.Name = "btnClearImage";
            this.btnClearImage.Text = "&Clear";
            // 
            // btnProductImages
            // 
            this.btnProductImages.BeginGroup = true;
            this.btnProductImages.CommandParameter = "updateproductimages";
            this.btnProductImages.GlobalName = "updateproductimages";
            this.btnProductImages.Name = "btnProductImages";
            this.btnProductImages.Text = "&Product Images...";
            this.btnProductImages.Visible = false;
            // 
            // LabelItem12
            // 
            this.LabelItem12.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.LabelItem12.BeginGroup = true;
            this.LabelItem12.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.LabelItem12.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.LabelItem12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.LabelItem12.Name = "LabelItem12";
            this.LabelItem12.PaddingBottom = 1;
            this.LabelItem12.PaddingLeft = 10;
            this.LabelItem12.PaddingTop = 1;
            this.LabelItem12.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.LabelItem12.Text = "Select Note Template";
            // 
            // galUserNotes
            // 
            // 
            // 
            // 
            this.galUserNotes.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.galUserNotes.BeginGroup = true;
            this.galUserNotes.MinimumSize = new System.Drawing.Size(200, 200);
            this.galUserNotes.Name = "galUserNotes";
            this.galUserNotes.Text = "GalleryContainer1";
            // 
            // 
            // 
            this.galUserNotes.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.galUserNotes.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // ButtonItem32
            // 
            this.ButtonItem32.BeginGroup = true;
            this.ButtonItem32.CommandParameter = "notefromfile";
            this.ButtonItem32.Name = "ButtonItem32";
            this.ButtonItem32.Text = "Insert Note From File";
            // 
            // ButtonItem15
            // 
            this.ButtonItem15.CommandParameter = "tempmannote";
            this.ButtonItem15.Name = "ButtonItem15";
            this.ButtonItem15.Text = "&Manage Note Templates";
            // 
            // btnToolTableContainer
            // 
            this.btnToolTableContainer.AllowItemResize = false;
            this.btnToolTableContainer.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
            this.btnToolTableContainer.Name = "btnToolTableContainer";
            this.btnToolTableContainer.Text = "ControlContainerItem1";
            // 
            // LabelItem11
            // 
            this.LabelItem11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.LabelItem11.BeginGroup = true;
            this.LabelItem11.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.LabelItem11.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.LabelItem11.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.LabelItem11.Name = "LabelItem11";
            this.LabelItem11.PaddingBottom = 1;
            this.LabelItem11.PaddingLeft = 10;
            this.LabelItem11.PaddingTop = 1;
            this.LabelItem11.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.LabelItem11.Text = "Select User Template";
            // 
            // galUserTemplates
            // 
            // 
            // 
            // 
            this.galUserTemplates.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.galUserTemplates.BeginGroup = true;
            this.galUserTemplates.MinimumSize = new System.Drawing.Size(200, 200);
            this.galUserTemplates.Name = "galUserTemplates";
            this.galUserTemplates.Text = "GalleryContainer1";
            // 
            // 
            // 
            this.galUserTemplates.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.galUserTemplates.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // ButtonItem10
            // 
            this.ButtonItem10.BeginGroup = true;
            this.ButtonItem10.CommandParameter = "tempmanuser";
            this.ButtonItem10.Name = "ButtonItem10";
            this.ButtonItem10.Text = "&Manage User Templates";
            // 
            // LabelItem14
            // 
            this.LabelItem14.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.LabelItem14.BeginGroup = true;
            this.LabelItem14.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.LabelItem14.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.LabelItem14.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.LabelItem14.Name = "LabelItem14";
            this.LabelItem14.PaddingBottom = 1;
            this.LabelItem14.PaddingLeft = 10;
            this.LabelItem14.PaddingTop = 1;
            this.LabelItem14.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.LabelItem14.Text = "Select User Template";
            // 
            // galUserTitleBlocks1
            // 
            // 
            // 
            // 
            this.galUserTitleBlocks1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.galUserTitleBlocks1.BeginGroup = true;
            this.galUserTitleBlocks1.MinimumSize = new System.Drawing.Size(200, 200);
            this.galUserTitleBlocks1.Name = "galUserTitleBlocks1";
            this.galUserTitleBlocks1.Text = "GalleryContainer1";
            // 
            // 
            // 
            this.galUserTitleBlocks1.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.galUserTitleBlocks1.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // btnSyncTitleBlocks2
            // 
            this.btnSyncTitleBlocks2.BeginGroup = true;
            this.btnSyncTitleBlocks2.CommandParameter = "synctitleblocks";
            this.btnSyncTitleBlocks2.Name = "btnSyncTitleBlocks2";
            this.btnSyncTitleBlocks2.Text = "Keep all Titleblocks Synchronized";
            // 
            // ButtonItem22
            // 
            this.ButtonItem22.CommandParameter = "tempmantb";
            this.ButtonItem22.Name = "ButtonItem22";
            this.ButtonItem22.Text = "&Manage Titleblock Templates";
            // 
            // snapshotGallery
            // 
            // 
            // 
            // 
            this.snapshotGallery.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.snapshotGallery.EnableGalleryPopup = false;
            this.snapshotGallery.MinimumSize = new System.Drawing.Size(500, 250);
            this.snapshotGallery.Name = "snapshotGallery";
            this.snapshotGallery.Text = "GalleryContainer1";
            // 
            // 
            // 
            this.snapshotGallery.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.snapshotGallery.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // btnShowContours
            // 
            this.btnShowContours.BeginGroup = true;
            this.btnShowContours.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnShowContours.CommandParameter = "showcontours";
            this.btnShowContours.Image = ((System.Drawing.Image)(resources.GetObject("btnShowContours.Image")));
            this.btnShowContours.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnShowContours.Name = "btnShowContours";
            this.btnShowContours.Text = "Contours";
            // 
            // btnShowLumLabels
            // 
            this.btnShowLumLabels.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnShowLumLabels.CommandParameter = "showluminairelabels";
            this.btnShowLumLabels.Image = ((System.Drawing.Image)(resources.GetObject("btnShowLumLabels.Image")));
            this.btnShowLumLabels.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnShowLumLabels.Name = "btnShowLumLabels";
            this.btnShowLumLabels.Text = "Labels";
            // 
            // btnShowTemplates
            // 
            this.btnShowTemplates.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnShowTemplates.CommandParameter = "showtemplates";
            this.btnShowTemplates.Image = ((System.Drawing.Image)(resources.GetObject("btnShowTemplates.Image")));
            this.btnShowTemplates.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnShowTemplates.Name = "btnShowTemplates";
            this.btnShowTemplates.Text = "Templates";
            // 
            // btnShowFilledSymbols
            // 
            this.btnShowFilledSymbols.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnShowFilledSymbols.CommandParameter = "showfillsymbols";
            this.btnShowFilledSymbols.Image = ((System.Drawing.Image)(resources.GetObject("btnShowFilledSymbols.Image")));
            this.btnShowFilledSymbols.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnShowFilledSymbols.Name = "btnShowFilledSymbols";
            this.btnShowFilledSymbols.Text = "Symbol";
            // 
            // btnShowPhotomWebs
            // 
            this.btnShowPhotomWebs.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnShowPhotomWebs.CommandParameter = "showphotomweb";
            this.btnShowPhotomWebs.Image = ((System.Drawing.Image)(resources.GetObject("btnShowPhotomWebs.Image")));
            this.btnShowPhotomWebs.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnShowPhotomWebs.Name = "btnShowPhotomWebs";
            this.btnShowPhotomWebs.Text = "Web";
            // 
            // btnIllLayers
            // 
            this.btnIllLayers.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnIllLayers.Image = ((System.Drawing.Image)(resources.GetObject("btnIllLayers.Image")));
            this.btnIllLayers.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnIllLayers.Name = "btnIllLayers";
            this.btnIllLayers.Text = "Layers";
            // 
            // btnOutlines
            // 
            this.btnOutlines.AutoExpandOnClick = true;
            this.btnOutlines.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnOutlines.CommandParameter = "showmasks";
            this.btnOutlines.Image = ((System.Drawing.Image)(resources.GetObject("btnOutlines.Image")));
            this.btnOutlines.ImagePaddingHorizontal = 10;
            this.btnOutlines.ImagePaddingVertical = 0;
            this.btnOutlines.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnOutlines.Name = "btnOutlines";
            this.btnOutlines.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnShowCalcOutlines,
            this.btnShowMaskZones,
            this.btnShowStatOutlines});
            this.btnOutlines.Text = "Outlines";
            // 
            // btnShowCalcOutlines
            // 
            this.btnShowCalcOutlines.CommandParameter = "showcalcoutlines";
            this.btnShowCalcOutlines.Name = "btnShowCalcOutlines";
            this.btnShowCalcOutlines.Text = "Display Calc Zone Outlines";
            // 
            // btnShowMaskZones
            // 
            this.btnShowMaskZones.CommandParameter = "showmasks";
            this.btnShowMaskZones.Name = "btnShowMaskZones";
            this.btnShowMaskZones.Text = "Display Mask Zone Outlines";
            // 
            // btnShowStatOutlines
            // 
            this.btnShowStatOutlines.CommandParameter = "showstatoutlines";
            this.btnShowStatOutlines.Name = "btnShowStatOutlines";
            this.btnShowStatOutlines.Text = "Display Statistical Zone Outlines";
            // 
            // btnViewCrop
            // 
            this.btnViewCrop.BeginGroup = true;
            this.btnViewCrop.CommandParameter = "crop2";
            this.btnViewCrop.GlobalItem = false;
            this.btnViewCrop.GlobalName = "CropView";
            this.btnViewCrop.Image = ((System.Drawing.Image)(resources.GetObject("btnViewCrop.Image")));
            this.btnViewCrop.ImagePaddingHorizontal = 12;
            this.btnViewCrop.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnViewCrop.Name = "btnViewCrop";
            this.btnViewCrop.NotificationMarkOffset = new System.Drawing.Point(1, 1);
            this.btnViewCrop.SplitButton = true;
            this.btnViewCrop.Text = "Crop Selection";
            this.btnViewCrop.Tooltip = "Creates a new drawing of just a cropped area";
            // 
            // btnColumns
            // 
            this.btnColumns.AutoCollapseOnClick = false;
            this.btnColumns.AutoExpandOnClick = true;
            this.btnColumns.Image = ((System.Drawing.Image)(resources.GetObject("btnColumns.Image")));
            this.btnColumns.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnColumns.Name = "btnColumns";
            this.btnColumns.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ButtonItem4});
            this.btnColumns.Text = "Columns";
            // 
            // ButtonItem4
            // 
            this.ButtonItem4.Name = "ButtonItem4";
            this.ButtonItem4.Text = "ButtonItem11";
            // 
            // btnRows
            // 
            this.btnRows.AutoExpandOnClick = true;
            this.btnRows.BeginGroup = true;
            this.btnRows.Image = ((System.Drawing.Image)(resources.GetObject("btnRows.Image")));
            this.btnRows.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnRows.Name = "btnRows";
            this.btnRows.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnNewRow,
            this.btnInsertRow,
            this.btnRemoveRow,
            this.btnExpandAllRows,
            this.btnCollapseAll});
            this.btnRows.Text = "Rows";
            // 
            // btnNewRow
            // 
            this.btnNewRow.CommandParameter = "addrow";
            this.btnNewRow.GlobalName = "addrow";
            this.btnNewRow.Name = "btnNewRow";
            this.btnNewRow.Text = "Add Row";
            // 
            // btnInsertRow
            // 
            this.btnInsertRow.CommandParameter = "insertrow";
            this.btnInsertRow.GlobalName = "insertrow";
            this.btnInsertRow.Name = "btnInsertRow";
            this.btnInsertRow.Text = "Insert Row";
            // 
            // btnRemoveRow
            // 
            this.btnRemoveRow.CommandParameter = "removerow";
            this.btnRemoveRow.GlobalName = "removerow";
            this.btnRemoveRow.Name = "btnRemoveRow";
            this.btnRemoveRow.Text = "Remove Row";
            // 
            // btnExpandAllRows
            // 
            this.btnExpandAllRows.BeginGroup = true;
            this.btnExpandAllRows.CommandParameter = "expandall";
            this.btnExpandAllRows.Name = "btnExpandAllRows";
            this.btnExpandAllRows.Text = "&Expand all Rows";
            // 
            // btnCollapseAll
            // 
            this.btnCollapseAll.CommandParameter = "collapseall";
            this.btnCollapseAll.Name = "btnCollapseAll";
            this.btnCollapseAll.Text = "&Collapse all Rows";
            // 
            // ButtonItem34
            // 
            this.ButtonItem34.BeginGroup = true;
            this.ButtonItem34.CommandParameter = "exporttable";
            this.ButtonItem34.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem34.Image")));
            this.ButtonItem34.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.ButtonItem34.Name = "ButtonItem34";
            this.ButtonItem34.Text = "Export";
            // 
            // bCut2
            // 
            this.bCut2.CommandParameter = "cut";
            this.bCut2.Enabled = false;
            this.bCut2.GlobalName = "cut";
            this.bCut2.Image = ((System.Drawing.Image)(resources.GetObject("bCut2.Image")));
            this.bCut2.Name = "bCut2";
            this.bCut2.Text = "Cut";
            this.bCut2.Tooltip = "Cut page item(s)";
            // 
            // bCopy2
            // 
            this.bCopy2.CommandParameter = "copy";
            this.bCopy2.Enabled = false;
            this.bCopy2.GlobalName = "copy";
            this.bCopy2.Image = ((System.Drawing.Image)(resources.GetObject("bCopy2.Image")));
            this.bCopy2.Name = "bCopy2";
            this.bCopy2.Text = "Copy";
            this.bCopy2.Tooltip = "Copy page item(s)";
            // 
            // ButtonItem18
            // 
            this.ButtonItem18.BeginGroup = true;
            this.ButtonItem18.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem18.Image")));
            this.ButtonItem18.Name = "ButtonItem18";
            this.ButtonItem18.Text = "Search for Templates Online...";
            // 
            // ButtonItem19
            // 
            this.ButtonItem19.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem19.Image")));
            this.ButtonItem19.Name = "ButtonItem19";
            this.ButtonItem19.Text = "Browse for Templates...";
            // 
            // ButtonItem21
            // 
            this.ButtonItem21.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem21.Image")));
            this.ButtonItem21.Name = "ButtonItem21";
            this.ButtonItem21.Text = "Save Current Template...";
            // 
            // ButtonItem16
            // 
            this.ButtonItem16.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem16.Image")));
            this.ButtonItem16.Name = "ButtonItem16";
            this.ButtonItem16.Text = "Apex";
            this.ButtonItem16.Tooltip = "Apex";
            // 
            // buttonItem64
            // 
            this.buttonItem64.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem64.Command = this.designerCommand1;
            this.buttonItem64.CommandParameter = "402";
            this.buttonItem64.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem64.Image")));
            this.buttonItem64.ImagePaddingHorizontal = 20;
            this.buttonItem64.ImagePaddingVertical = 2;
            this.buttonItem64.Name = "buttonItem64";
            this.buttonItem64.Text = "Note";
            // 
            // ButtonItem31
            // 
            this.ButtonItem31.BeginGroup = true;
            this.ButtonItem31.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem31.Image")));
            this.ButtonItem31.Name = "ButtonItem31";
            this.ButtonItem31.Text = "Search for Templates Online...";
            // 
            // ButtonItem50
            // 
            this.ButtonItem50.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem50.Image")));
            this.ButtonItem50.Name = "ButtonItem50";
            this.ButtonItem50.Text = "Browse for Templates...";
            // 
            // ButtonItem51
            // 
            this.ButtonItem51.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem51.Image")));
            this.ButtonItem51.Name = "ButtonItem51";
            this.ButtonItem51.Text = "Save Current Template...";
            // 
            // btnDrawingList
            // 
            this.btnDrawingList.AutoExpandOnClick = true;
            this.btnDrawingList.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnDrawingList.Command = this.designerCommand1;
            this.btnDrawingList.CommandParameter = "";
            this.btnDrawingList.Image = ((System.Drawing.Image)(resources.GetObject("btnDrawingList.Image")));
            this.btnDrawingList.ImagePaddingHorizontal = 16;
            this.btnDrawingList.ImagePaddingVertical = 0;
            this.btnDrawingList.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnDrawingList.Name = "btnDrawingList";
            this.btnDrawingList.PopupSide = DevComponents.DotNetBar.ePopupSide.Bottom;
            this.btnDrawingList.Stretch = true;
            this.btnDrawingList.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem2});
            this.btnDrawingList.SubItemsExpandWidth = 14;
            this.btnDrawingList.Text = "Select";
            this.btnDrawingList.Tooltip = "Insert a drawing view";
            // 
            // buttonItem2
            // 
            this.buttonItem2.Name = "buttonItem2";
            this.buttonItem2.Text = "buttonItem2";
            // 
            // buttonItem5
            // 
            this.buttonItem5.BeginGroup = true;
            this.buttonItem5.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem5.Image")));
            this.buttonItem5.Name = "buttonItem5";
            this.buttonItem5.Text = "Search for Templates Online...";
            // 
            // buttonItem9
            // 
            this.buttonItem9.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem9.Image")));
            this.buttonItem9.Name = "buttonItem9";
            this.buttonItem9.Text = "Browse for Templates...";
            // 
            // buttonItem12
            // 
            this.buttonItem12.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem12.Image")));
            this.buttonItem12.Name = "buttonItem12";
            this.buttonItem12.Text = "Save Current Template...";
            // 
            // PrintDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1394, 532);
            this.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.Name = "PrintDesigner";
            this.Text = "PrintDesigner";
            this.Resize += new System.EventHandler(this.PrintDesigner_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
