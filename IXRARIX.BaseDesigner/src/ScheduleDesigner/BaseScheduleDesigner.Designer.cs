using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.BaseDesigner.Properties;
using Newtonsoft.Json;
using Point = System.Drawing.Point;

namespace IXRARIX.BaseDesigner.ScheduleDesigner;
public partial class BaseScheduleDesigner : BaseDesigner
{

	/// <summary>
	/// Builds the designer layout; column Tag values name schedule fields and CommandParameter
	/// codes route to designerCommand1, so keep both in step with handlers.
	/// </summary>
	private void InitializeComponent()
	{
			DevComponents.DotNetBar.SuperGrid.Style.Padding padding1 = new DevComponents.DotNetBar.SuperGrid.Style.Padding();
			DevComponents.DotNetBar.SuperGrid.Style.Padding padding16 = new DevComponents.DotNetBar.SuperGrid.Style.Padding();
			DevComponents.DotNetBar.SuperGrid.Style.Padding padding18 = new DevComponents.DotNetBar.SuperGrid.Style.Padding();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseScheduleDesigner));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor1 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
			DevComponents.DotNetBar.SuperGrid.Style.Thickness thickness2 = new DevComponents.DotNetBar.SuperGrid.Style.Thickness();
			DevComponents.DotNetBar.SuperGrid.Style.Background background6 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
			DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor2 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
			DevComponents.DotNetBar.SuperGrid.Style.Background background8 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
			DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern1 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
			DevComponents.DotNetBar.SuperGrid.Style.Padding padding17 = new DevComponents.DotNetBar.SuperGrid.Style.Padding();
			DevComponents.DotNetBar.SuperGrid.Style.Background background11 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
			DevComponents.DotNetBar.SuperGrid.Style.Background background13 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
			DevComponents.DotNetBar.SuperGrid.Style.Background background19 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
			DevComponents.DotNetBar.SuperGrid.Style.BorderPattern borderPattern4 = new DevComponents.DotNetBar.SuperGrid.Style.BorderPattern();
			DevComponents.DotNetBar.SuperGrid.Style.Background background23 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
			DevComponents.DotNetBar.SuperGrid.Style.Background background24 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
			DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor5 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
			DevComponents.DotNetBar.SuperGrid.Style.Background background26 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
			DevComponents.DotNetBar.SuperGrid.Style.Background background27 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
			DevComponents.DotNetBar.SuperGrid.Style.Background background28 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
			DevComponents.DotNetBar.SuperGrid.Style.Background background29 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
			DevComponents.DotNetBar.SuperGrid.Style.BorderColor borderColor7 = new DevComponents.DotNetBar.SuperGrid.Style.BorderColor();
			DevComponents.DotNetBar.SuperGrid.Style.Background background31 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
			this.colID = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colLabel = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colSymbol = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colRiser = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colImage = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colQty = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colCatalog = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colDescription = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colManufacturer = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colRooms = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colPhase = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.ribbonBarMerge2 = new DevComponents.DotNetBar.RibbonBarMergeContainer();
			this.ribbonBar5 = new DevComponents.DotNetBar.RibbonBar();
			this.btnColumns = new DevComponents.DotNetBar.ButtonItem();
			this.buttonItem20 = new DevComponents.DotNetBar.ButtonItem();
			this.btnImageSize = new DevComponents.DotNetBar.ButtonItem();
			this.btnHideZero = new DevComponents.DotNetBar.ButtonItem();
			this.btnNotes = new DevComponents.DotNetBar.ButtonItem();
			this.btnCADStyle = new DevComponents.DotNetBar.ButtonItem();
			this.btnSymbolGroups = new DevComponents.DotNetBar.ButtonItem();
			this.ribbonBar1 = new DevComponents.DotNetBar.RibbonBar();
			this.drpIncludePnl = new DevComponents.DotNetBar.PanelEx();
			this.drpIncludeLbl = new DevComponents.DotNetBar.LabelX();
			this.drpIncludeBtn = new DevComponents.DotNetBar.ButtonX();
			this.itemContainer2 = new DevComponents.DotNetBar.ItemContainer();
			this.lblGrouping = new DevComponents.DotNetBar.LabelItem();
			this.lblInclude = new DevComponents.DotNetBar.LabelItem();
			this.itemContainer1 = new DevComponents.DotNetBar.ItemContainer();
			this.drpGrouping = new DevComponents.DotNetBar.ComboBoxItem();
			this.comboItemByProduct = new DevComponents.Editors.ComboItem();
			this.comboItemByRoom = new DevComponents.Editors.ComboItem();
			this.comboItemByPhase = new DevComponents.Editors.ComboItem();
			this.comboItemByDesign = new DevComponents.Editors.ComboItem();
			this.controlContainerItem2 = new DevComponents.DotNetBar.ControlContainerItem();
			this.btnControls = new DevComponents.DotNetBar.ButtonItem();
			this.btnLuminaires = new DevComponents.DotNetBar.ButtonItem();
			this.btnWiring = new DevComponents.DotNetBar.ButtonItem();
			this.btnNonCat5 = new DevComponents.DotNetBar.ButtonItem();
			this.buttonItem4 = new DevComponents.DotNetBar.ButtonItem();
			this.txtWireLengthMultiplier = new DevComponents.DotNetBar.TextBoxItem();
			this.btnApplyMinimumLengths = new DevComponents.DotNetBar.ButtonItem();
			this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
			this.txtBetweenNetwork = new DevComponents.DotNetBar.TextBoxItem();
			this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
			this.txtBridgeAndRun = new DevComponents.DotNetBar.TextBoxItem();
			this.buttonItem3 = new DevComponents.DotNetBar.ButtonItem();
			this.txtCrossDesign = new DevComponents.DotNetBar.TextBoxItem();
			this.btnServices = new DevComponents.DotNetBar.ButtonItem();
			this.groupImport = new DevComponents.DotNetBar.RibbonBar();
			this.btnExportToAGILE = new DevComponents.DotNetBar.ButtonItem();
			this.btnExcel = new DevComponents.DotNetBar.ButtonItem();
			this.btnExcelImgs = new DevComponents.DotNetBar.ButtonItem();
			this.btnAgile = new DevComponents.DotNetBar.ButtonItem();
			this.btnAgileCSV = new DevComponents.DotNetBar.ButtonItem();
			this.btnPartialXMLExport = new DevComponents.DotNetBar.ButtonItem();
			this.btnExportPdfs = new DevComponents.DotNetBar.ButtonItem();
			this.groupClose = new DevComponents.DotNetBar.RibbonBar();
			this.btnClose = new DevComponents.DotNetBar.ButtonItem();
			this.dataGridViewX3 = new DevComponents.DotNetBar.Controls.DataGridViewX();
			this.superGridControl1 = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
			this.colFirst = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colSpares = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colCategory = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colEM = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colCrit = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colDivision = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colVoltage = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colWattage = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colSpecSheet = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colOpenSpecSheet = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colCustomLegendImg = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.gridNotes = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
			this.gridColumn4 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.gridColumn13 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.btnSymbolEdit = new DevComponents.DotNetBar.ButtonX();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.btnControlGrp = new DevComponents.DotNetBar.ButtonItem();
			this.btnAddControl = new DevComponents.DotNetBar.ButtonItem();
			this.btnButtonStation = new DevComponents.DotNetBar.ButtonItem();
			this.btnNewRelay = new DevComponents.DotNetBar.ButtonItem();
			this.btnNewSensor = new DevComponents.DotNetBar.ButtonItem();
			this.btnJBox = new DevComponents.DotNetBar.ButtonItem();
			this.btnAddLuminaire = new DevComponents.DotNetBar.ButtonItem();
			this.btnAddWire = new DevComponents.DotNetBar.ButtonItem();
			this.comboItem13 = new DevComponents.Editors.ComboItem();
			this.comboItem14 = new DevComponents.Editors.ComboItem();
			this.comboItem15 = new DevComponents.Editors.ComboItem();
			this.comboItem16 = new DevComponents.Editors.ComboItem();
			this.comboItem17 = new DevComponents.Editors.ComboItem();
			this.comboItem18 = new DevComponents.Editors.ComboItem();
			this.comboItem19 = new DevComponents.Editors.ComboItem();
			this.comboItem20 = new DevComponents.Editors.ComboItem();
			this.comboItem21 = new DevComponents.Editors.ComboItem();
			this.comboItem22 = new DevComponents.Editors.ComboItem();
			this.comboItem23 = new DevComponents.Editors.ComboItem();
			this.comboItem24 = new DevComponents.Editors.ComboItem();
			this.btnIncludeDescription = new DevComponents.DotNetBar.ButtonItem();
			this.btnIncludeSymbols = new DevComponents.DotNetBar.ButtonItem();
			this.btnIncludePDF = new DevComponents.DotNetBar.ButtonItem();
			this.btnProperties = new DevComponents.DotNetBar.ButtonItem();
			this.ribbonBar4 = new DevComponents.DotNetBar.RibbonBar();
			this.btnAddCustom = new DevComponents.DotNetBar.ButtonItem();
			this.btnAddService = new DevComponents.DotNetBar.ButtonItem();
			this.btnCopy = new DevComponents.DotNetBar.ButtonItem();
			this.btnDelete = new DevComponents.DotNetBar.ButtonItem();
			this.ribbonBar2 = new DevComponents.DotNetBar.RibbonBar();
			this.btnSymbolColorPicker = new DevComponents.DotNetBar.ColorPickerDropDown();
			this.btnFillColor = new DevComponents.DotNetBar.ColorPickerDropDown();
			this.btnTextColor = new DevComponents.DotNetBar.ColorPickerDropDown();
			this.btnLoadSensorPattern = new DevComponents.DotNetBar.ButtonItem();
			this.ribbonBar6 = new DevComponents.DotNetBar.RibbonBar();
			this.btnSpecSheet = new DevComponents.DotNetBar.ButtonItem();
			this.btnWebsite = new DevComponents.DotNetBar.ButtonItem();
			this.btnRefreshFromPDM = new DevComponents.DotNetBar.ButtonItem();
			this.btnConnectionSettings = new DevComponents.DotNetBar.ButtonItem();
			this.btnSwitchColors = new DevComponents.DotNetBar.ButtonItem();
			this.Products = new DevComponents.DotNetBar.RibbonBarMergeContainer();
			this.ribbonServices = new DevComponents.DotNetBar.RibbonBar();
			this.btnServiceCalculator = new DevComponents.DotNetBar.ButtonItem();
			this.btnServiceProps = new DevComponents.DotNetBar.ButtonItem();
			this.ribbonFavorites = new DevComponents.DotNetBar.RibbonBar();
			this.btnAddFavorite = new DevComponents.DotNetBar.ButtonItem();
			this.btnUpdateFavorite = new DevComponents.DotNetBar.ButtonItem();
			this.btnReplaceWFav = new DevComponents.DotNetBar.ButtonItem();
			this.ribbonBarMerge2.SuspendLayout();
			this.ribbonBar1.SuspendLayout();
			this.drpIncludePnl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewX3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.Products.SuspendLayout();
			this.SuspendLayout();
			// 
			// colID
			// 
			this.colID.AllowEdit = false;
			this.colID.Name = "ID";
			this.colID.Tag = "ProductID";
			this.colID.Visible = false;
			this.colID.Width = 20;
			// 
			// colLabel
			// 
			this.colLabel.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopCenter;
			this.colLabel.Name = "Label";
			this.colLabel.Tag = "Label";
			this.colLabel.Width = 70;
			// 
			// colSymbol
			// 
			this.colSymbol.AllowEdit = false;
			this.colSymbol.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
			padding1.Left = 8;
			padding1.Top = 5;
			this.colSymbol.CellStyles.Default.Margin = padding1;
			this.colSymbol.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.None;
			this.colSymbol.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridImageEditControl);
			this.colSymbol.Name = "Symbol";
			this.colSymbol.Width = 64;
			// 
			// colRiser
			// 
			this.colRiser.AllowEdit = false;
			this.colRiser.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
			padding16.Left = 8;
			padding16.Top = 5;
			this.colRiser.CellStyles.Default.Margin = padding16;
			this.colRiser.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.None;
			this.colRiser.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridImageEditControl);
			this.colRiser.Name = "Riser";
			this.colRiser.Visible = false;
			this.colRiser.Width = 64;
			// 
			// colImage
			// 
			this.colImage.AllowEdit = false;
			padding18.Left = 8;
			padding18.Top = 5;
			this.colImage.CellStyles.Default.Margin = padding18;
			this.colImage.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.None;
			this.colImage.EditorType = null;
			this.colImage.Name = "Image";
			this.colImage.RenderType = typeof(DevComponents.DotNetBar.SuperGrid.GridImageEditControl);
			this.colImage.Visible = false;
			this.colImage.Width = 64;
			// 
			// colQty
			// 
			this.colQty.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopCenter;
			this.colQty.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridIntegerInputEditControl);
			this.colQty.Name = "Qty";
			this.colQty.Tag = "Quantity";
			this.colQty.Width = 50;
			// 
			// colCatalog
			// 
			this.colCatalog.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.ColumnHeader;
			this.colCatalog.MinimumWidth = 20;
			this.colCatalog.Name = "Catalog";
			this.colCatalog.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.MoveFollowingElements;
			this.colCatalog.Tag = "Catalog";
			this.colCatalog.Width = 200;
			// 
			// colDescription
			// 
			this.colDescription.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.ColumnHeader;
			this.colDescription.MinimumWidth = 100;
			this.colDescription.Name = "Description";
			this.colDescription.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.MoveFollowingElements;
			this.colDescription.Tag = "Description";
			// 
			// colManufacturer
			// 
			this.colManufacturer.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.AllCells;
			this.colManufacturer.HeaderText = "Manufacturer";
			this.colManufacturer.MinimumWidth = 25;
			this.colManufacturer.Name = "Manufacturer";
			this.colManufacturer.Tag = "Manufacturer";
			this.colManufacturer.Width = 150;
			// 
			// colRooms
			// 
			this.colRooms.AllowEdit = false;
			this.colRooms.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelXEditControl);
			this.colRooms.HeaderText = "Rooms";
			this.colRooms.Name = "Rooms";
			this.colRooms.Tag = "RoomNames";
			this.colRooms.Visible = false;
			// 
			// colPhase
			// 
			this.colPhase.AllowEdit = false;
			this.colPhase.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelXEditControl);
			this.colPhase.HeaderText = "Phase";
			this.colPhase.Name = "Phase";
			this.colPhase.Tag = "PhaseNames";
			this.colPhase.Visible = false;
			// 
			// ribbonBarMerge2
			// 
			this.ribbonBarMerge2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
			this.ribbonBarMerge2.Controls.Add(this.ribbonBar5);
			this.ribbonBarMerge2.Controls.Add(this.ribbonBar1);
			this.ribbonBarMerge2.Controls.Add(this.groupImport);
			this.ribbonBarMerge2.Controls.Add(this.groupClose);
			this.ribbonBarMerge2.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			this.ribbonBarMerge2.Location = new System.Drawing.Point(0, 0);
			this.ribbonBarMerge2.Margin = new System.Windows.Forms.Padding(6, 9, 6, 9);
			this.ribbonBarMerge2.MergeRibbonGroupName = "Project";
			this.ribbonBarMerge2.MergeRibbonTabItemIndex = 1;
			this.ribbonBarMerge2.Name = "ribbonBarMerge2";
			this.ribbonBarMerge2.RibbonTabText = "Schedule";
			this.ribbonBarMerge2.Size = new System.Drawing.Size(1866, 202);
			this.ribbonBarMerge2.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBarMerge2.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBarMerge2.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBarMerge2.TabIndex = 15;
			this.ribbonBarMerge2.Tag = "controls";
			this.ribbonBarMerge2.Visible = false;
			// 
			// ribbonBar5
			// 
			this.ribbonBar5.AutoOverflowEnabled = true;
			// 
			// 
			// 
			this.ribbonBar5.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar5.ContainerControlProcessDialogKey = true;
			this.ribbonBar5.Dock = System.Windows.Forms.DockStyle.Left;
			this.ribbonBar5.DragDropSupport = true;
			this.ribbonBar5.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnColumns,
            this.btnImageSize,
            this.btnHideZero,
            this.btnNotes,
            this.btnCADStyle,
            this.btnSymbolGroups});
			this.ribbonBar5.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
			this.ribbonBar5.Location = new System.Drawing.Point(940, 0);
			this.ribbonBar5.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.ribbonBar5.Name = "ribbonBar5";
			this.ribbonBar5.Size = new System.Drawing.Size(436, 202);
			this.ribbonBar5.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
			this.ribbonBar5.TabIndex = 58;
			this.ribbonBar5.Text = "Format";
			// 
			// 
			// 
			this.ribbonBar5.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar5.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			// 
			// btnColumns
			// 
			this.btnColumns.AutoCollapseOnClick = false;
			this.btnColumns.AutoExpandOnClick = true;
			this.btnColumns.Image = ((System.Drawing.Image)(resources.GetObject("btnColumns.Image")));
			this.btnColumns.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnColumns.Name = "btnColumns";
			this.btnColumns.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem20});
			this.btnColumns.Text = "Columns";
			// 
			// buttonItem20
			// 
			this.buttonItem20.Name = "buttonItem20";
			this.buttonItem20.Text = "ButtonItem11";
			// 
			// btnImageSize
			// 
			this.btnImageSize.Image = global::IXRARIX.BaseDesigner.Properties.Resources.Note;
			this.btnImageSize.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnImageSize.Name = "btnImageSize";
			this.btnImageSize.SubItemsExpandWidth = 14;
			this.btnImageSize.Text = "Image Size";
			// 
			// btnHideZero
			// 
			this.btnHideZero.AutoCheckOnClick = true;
			this.btnHideZero.Checked = true;
			this.btnHideZero.Image = global::IXRARIX.BaseDesigner.Properties.Resources.Note;
			this.btnHideZero.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnHideZero.Name = "btnHideZero";
			this.btnHideZero.SubItemsExpandWidth = 14;
			this.btnHideZero.Text = "Hide Zero";
			this.btnHideZero.Tooltip = "Toggle display of zero qty schedule items";
			this.btnHideZero.Click += new System.EventHandler(this.btnHideZero_Click);
			// 
			// btnNotes
			// 
			this.btnNotes.AutoCheckOnClick = true;
			this.btnNotes.Image = global::IXRARIX.BaseDesigner.Properties.Resources.Note;
			this.btnNotes.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnNotes.Name = "btnNotes";
			this.btnNotes.SubItemsExpandWidth = 14;
			this.btnNotes.Text = "Notes";
			this.btnNotes.Click += new System.EventHandler(this.btnShowNotes_Click);
			// 
			// btnCADStyle
			// 
			this.btnCADStyle.AutoCheckOnClick = true;
			this.btnCADStyle.AutoExpandOnClick = true;
			this.btnCADStyle.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnCADStyle.CommandParameter = "";
			this.btnCADStyle.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnCADStyle.Name = "btnCADStyle";
			this.btnCADStyle.Stretch = true;
			this.btnCADStyle.SubItemsExpandWidth = 14;
			this.btnCADStyle.Text = "Block Style";
			this.btnCADStyle.Tooltip = "Toggle between using labels or CAD style text on symbols";
			this.btnCADStyle.Visible = false;
			// 
			// btnSymbolGroups
			// 
			this.btnSymbolGroups.AutoCheckOnClick = true;
			this.btnSymbolGroups.Image = global::IXRARIX.BaseDesigner.Properties.Resources.Note;
			this.btnSymbolGroups.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnSymbolGroups.Name = "btnSymbolGroups";
			this.btnSymbolGroups.SubItemsExpandWidth = 14;
			this.btnSymbolGroups.Text = "Symbol Groups";
			this.btnSymbolGroups.Tooltip = "Toggle display of symbol groups (must be grouping by product)";
			this.btnSymbolGroups.Click += new System.EventHandler(this.btnSymbolGroups_Click);
			// 
			// ribbonBar1
			// 
			this.ribbonBar1.AutoOverflowEnabled = true;
			// 
			// 
			// 
			this.ribbonBar1.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar1.ContainerControlProcessDialogKey = true;
			this.ribbonBar1.Controls.Add(this.drpIncludePnl);
			this.ribbonBar1.Dock = System.Windows.Forms.DockStyle.Left;
			this.ribbonBar1.DragDropSupport = true;
			this.ribbonBar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainer2,
            this.itemContainer1,
            this.btnControls,
            this.btnLuminaires,
            this.btnWiring,
            this.btnServices});
			this.ribbonBar1.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
			this.ribbonBar1.Location = new System.Drawing.Point(256, 0);
			this.ribbonBar1.Margin = new System.Windows.Forms.Padding(6, 9, 6, 9);
			this.ribbonBar1.Name = "ribbonBar1";
			this.ribbonBar1.Size = new System.Drawing.Size(684, 202);
			this.ribbonBar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
			this.ribbonBar1.TabIndex = 57;
			this.ribbonBar1.Text = "View";
			// 
			// 
			// 
			this.ribbonBar1.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar1.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			// 
			// drpIncludePnl
			// 
			this.drpIncludePnl.CanvasColor = System.Drawing.SystemColors.Control;
			this.drpIncludePnl.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
			this.drpIncludePnl.Controls.Add(this.drpIncludeLbl);
			this.drpIncludePnl.Controls.Add(this.drpIncludeBtn);
			this.drpIncludePnl.DisabledBackColor = System.Drawing.Color.Empty;
			this.drpIncludePnl.Enabled = false;
			this.drpIncludePnl.Location = new System.Drawing.Point(82, 51);
			this.drpIncludePnl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.drpIncludePnl.Name = "drpIncludePnl";
			this.drpIncludePnl.Size = new System.Drawing.Size(240, 46);
			this.drpIncludePnl.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.drpIncludePnl.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.drpIncludePnl.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
			this.drpIncludePnl.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.drpIncludePnl.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.drpIncludePnl.Style.GradientAngle = 90;
			this.drpIncludePnl.TabIndex = 60;
			this.drpIncludePnl.Visible = false;
			this.drpIncludePnl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.drpIncludePnl_MouseDown);
			// 
			// drpIncludeLbl
			// 
			this.drpIncludeLbl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			// 
			// 
			// 
			this.drpIncludeLbl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.drpIncludeLbl.Location = new System.Drawing.Point(3, 4);
			this.drpIncludeLbl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.drpIncludeLbl.Name = "drpIncludeLbl";
			this.drpIncludeLbl.PaddingLeft = 1;
			this.drpIncludeLbl.Size = new System.Drawing.Size(208, 39);
			this.drpIncludeLbl.TabIndex = 3;
			this.drpIncludeLbl.Text = "NA";
			this.drpIncludeLbl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.drpIncludePnl_MouseDown);
			// 
			// drpIncludeBtn
			// 
			this.drpIncludeBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.drpIncludeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.drpIncludeBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
			this.drpIncludeBtn.Location = new System.Drawing.Point(214, 4);
			this.drpIncludeBtn.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.drpIncludeBtn.Name = "drpIncludeBtn";
			this.drpIncludeBtn.Size = new System.Drawing.Size(22, 39);
			this.drpIncludeBtn.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
			this.drpIncludeBtn.TabIndex = 2;
			this.drpIncludeBtn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.drpIncludePnl_MouseDown);
			// 
			// itemContainer2
			// 
			// 
			// 
			// 
			this.itemContainer2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.itemContainer2.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
			this.itemContainer2.Name = "itemContainer2";
			this.itemContainer2.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.lblGrouping,
            this.lblInclude});
			// 
			// 
			// 
			this.itemContainer2.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.itemContainer2.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			// 
			// lblGrouping
			// 
			this.lblGrouping.Name = "lblGrouping";
			this.lblGrouping.PaddingTop = 8;
			this.lblGrouping.Text = "Grouping";
			// 
			// lblInclude
			// 
			this.lblInclude.Name = "lblInclude";
			this.lblInclude.PaddingTop = 8;
			this.lblInclude.Text = "Include";
			// 
			// itemContainer1
			// 
			// 
			// 
			// 
			this.itemContainer1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.itemContainer1.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
			this.itemContainer1.Name = "itemContainer1";
			this.itemContainer1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.drpGrouping,
            this.controlContainerItem2});
			// 
			// 
			// 
			this.itemContainer1.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.itemContainer1.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			// 
			// drpGrouping
			// 
			this.drpGrouping.ComboWidth = 160;
			this.drpGrouping.DropDownHeight = 106;
			this.drpGrouping.IsStandalone = true;
			this.drpGrouping.ItemHeight = 24;
			this.drpGrouping.Items.AddRange(new object[] {
            this.comboItemByProduct,
            this.comboItemByRoom,
            this.comboItemByPhase,
            this.comboItemByDesign});
			this.drpGrouping.Name = "drpGrouping";
			this.drpGrouping.Text = "Design Select";
			this.drpGrouping.SelectedIndexChanged += new System.EventHandler(this.drpGrouping_SelectedIndexChanged);
			// 
			// comboItemByProduct
			// 
			this.comboItemByProduct.Text = "By Product ";
			this.comboItemByProduct.Value = "ByProduct";
			// 
			// comboItemByRoom
			// 
			this.comboItemByRoom.Text = "By Room";
			this.comboItemByRoom.Value = "ByRoom";
			// 
			// comboItemByPhase
			// 
			this.comboItemByPhase.Text = "By Phase";
			this.comboItemByPhase.Value = "ByPhase";
			// 
			// comboItemByDesign
			// 
			this.comboItemByDesign.Text = "By Design";
			this.comboItemByDesign.Value = "ByDesign";
			// 
			// controlContainerItem2
			// 
			this.controlContainerItem2.AllowItemResize = false;
			this.controlContainerItem2.Control = this.drpIncludePnl;
			this.controlContainerItem2.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
			this.controlContainerItem2.Name = "controlContainerItem2";
			// 
			// btnControls
			// 
			this.btnControls.AutoCheckOnClick = true;
			this.btnControls.CanCustomize = false;
			this.btnControls.Checked = true;
			this.btnControls.Command = this.designerCommand1;
			this.btnControls.CommandParameter = "1803";
			this.btnControls.Image = global::IXRARIX.BaseDesigner.Properties.Resources.controls;
			this.btnControls.ImagePaddingHorizontal = 10;
			this.btnControls.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnControls.Name = "btnControls";
			this.btnControls.SubItemsExpandWidth = 14;
			this.btnControls.Text = "&Controls";
			this.btnControls.Tooltip = "Include Controls";
			this.btnControls.Click += new System.EventHandler(this.btnControls_Click);
			// 
			// btnLuminaires
			// 
			this.btnLuminaires.AutoCheckOnClick = true;
			this.btnLuminaires.AutoExpandOnClick = true;
			this.btnLuminaires.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnLuminaires.Checked = true;
			this.btnLuminaires.Command = this.designerCommand1;
			this.btnLuminaires.CommandParameter = "1802";
			this.btnLuminaires.Image = global::IXRARIX.BaseDesigner.Properties.Resources.luminaires;
			this.btnLuminaires.ImagePaddingHorizontal = 10;
			this.btnLuminaires.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnLuminaires.Name = "btnLuminaires";
			this.btnLuminaires.ShowSubItems = false;
			this.btnLuminaires.SubItemsExpandWidth = 14;
			this.btnLuminaires.Text = "&Luminaires";
			this.btnLuminaires.Tooltip = "Include Luminaires";
			this.btnLuminaires.Click += new System.EventHandler(this.btnLuminaires_Click);
			// 
			// btnWiring
			// 
			this.btnWiring.AutoCheckOnClick = true;
			this.btnWiring.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnWiring.Checked = true;
			this.btnWiring.CommandParameter = "";
			this.btnWiring.Image = global::IXRARIX.BaseDesigner.Properties.Resources.wires;
			this.btnWiring.ImagePaddingHorizontal = 20;
			this.btnWiring.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnWiring.Name = "btnWiring";
			this.btnWiring.SplitButton = true;
			this.btnWiring.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnNonCat5,
            this.buttonItem4,
            this.btnApplyMinimumLengths,
            this.buttonItem1,
            this.buttonItem2,
            this.buttonItem3});
			this.btnWiring.SubItemsExpandWidth = 14;
			this.btnWiring.Text = "&Wiring";
			this.btnWiring.Tooltip = "Include Wires";
			this.btnWiring.Click += new System.EventHandler(this.btnWiring_Click);
			// 
			// btnNonCat5
			// 
			this.btnNonCat5.AutoCheckOnClick = true;
			this.btnNonCat5.Name = "btnNonCat5";
			this.btnNonCat5.Text = "Include All Types";
			this.btnNonCat5.CheckedChanged += new System.EventHandler(this.btnNonCat5_CheckedChanged);
			// 
			// buttonItem4
			// 
			this.buttonItem4.BeginGroup = true;
			this.buttonItem4.Name = "buttonItem4";
			this.buttonItem4.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.txtWireLengthMultiplier});
			this.buttonItem4.Text = "Wire Length Multiplier";
			this.buttonItem4.Tooltip = "Multiplier to increase wire distance above straight line distance + height differ" +
    "ence";
			// 
			// txtWireLengthMultiplier
			// 
			this.txtWireLengthMultiplier.Name = "txtWireLengthMultiplier";
			this.txtWireLengthMultiplier.Text = "textBoxItem4";
			// 
			// btnApplyMinimumLengths
			// 
			this.btnApplyMinimumLengths.AutoCheckOnClick = true;
			this.btnApplyMinimumLengths.BeginGroup = true;
			this.btnApplyMinimumLengths.Name = "btnApplyMinimumLengths";
			this.btnApplyMinimumLengths.Text = "Use Minimum Distances for nLight";
			this.btnApplyMinimumLengths.Tooltip = "uncheck if bridges are placed accurately in plan";
			this.btnApplyMinimumLengths.CheckedChanged += new System.EventHandler(this.btnApplyMinimumLengths_CheckedChanged);
			// 
			// buttonItem1
			// 
			this.buttonItem1.Name = "buttonItem1";
			this.buttonItem1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.txtBetweenNetwork});
			this.buttonItem1.Text = "Between Network";
			this.buttonItem1.Tooltip = "minimum cable length between network backbone devices like nbrg and necy";
			// 
			// txtBetweenNetwork
			// 
			this.txtBetweenNetwork.Name = "txtBetweenNetwork";
			this.txtBetweenNetwork.Text = "textBoxItem1";
			this.txtBetweenNetwork.LostFocus += new System.EventHandler(this.txtBetweenNetwork_LostFocus);
			// 
			// buttonItem2
			// 
			this.buttonItem2.Name = "buttonItem2";
			this.buttonItem2.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.txtBridgeAndRun});
			this.buttonItem2.Text = "Between Bridge And Run";
			this.buttonItem2.Tooltip = "minimum distance between a brg and its first device";
			// 
			// txtBridgeAndRun
			// 
			this.txtBridgeAndRun.Name = "txtBridgeAndRun";
			this.txtBridgeAndRun.Text = "textBoxItem3";
			this.txtBridgeAndRun.LostFocus += new System.EventHandler(this.txtBridgeAndRun_LostFocus);
			// 
			// buttonItem3
			// 
			this.buttonItem3.Name = "buttonItem3";
			this.buttonItem3.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.txtCrossDesign});
			this.buttonItem3.Text = "Cross Design";
			this.buttonItem3.Tooltip = "Minimum length used for cross design wire lengths";
			// 
			// txtCrossDesign
			// 
			this.txtCrossDesign.Name = "txtCrossDesign";
			this.txtCrossDesign.Text = "textBoxItem2";
			this.txtCrossDesign.LostFocus += new System.EventHandler(this.txtCrossDesign_LostFocus);
			// 
			// btnServices
			// 
			this.btnServices.AutoCheckOnClick = true;
			this.btnServices.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnServices.Checked = true;
			this.btnServices.CommandParameter = "";
			this.btnServices.Image = global::IXRARIX.BaseDesigner.Properties.Resources.wires;
			this.btnServices.ImagePaddingHorizontal = 20;
			this.btnServices.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnServices.Name = "btnServices";
			this.btnServices.SplitButton = true;
			this.btnServices.SubItemsExpandWidth = 14;
			this.btnServices.Text = "&Services";
			this.btnServices.Tooltip = "Include Wires";
			this.btnServices.Click += new System.EventHandler(this.btnServices_Click);
			// 
			// groupImport
			// 
			this.groupImport.AutoOverflowEnabled = true;
			// 
			// 
			// 
			this.groupImport.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.groupImport.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.groupImport.ContainerControlProcessDialogKey = true;
			this.groupImport.Dock = System.Windows.Forms.DockStyle.Left;
			this.groupImport.DragDropSupport = true;
			this.groupImport.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnExportToAGILE});
			this.groupImport.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
			this.groupImport.Location = new System.Drawing.Point(128, 0);
			this.groupImport.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.groupImport.Name = "groupImport";
			this.groupImport.Size = new System.Drawing.Size(128, 202);
			this.groupImport.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
			this.groupImport.TabIndex = 52;
			this.groupImport.Text = "Export";
			// 
			// 
			// 
			this.groupImport.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.groupImport.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.groupImport.ItemClick += new System.EventHandler(this.GroupImport_ItemClick);
			// 
			// btnExportToAGILE
			// 
			this.btnExportToAGILE.AutoExpandOnClick = true;
			this.btnExportToAGILE.CommandParameter = "exporttable";
			this.btnExportToAGILE.Image = ((System.Drawing.Image)(resources.GetObject("btnExportToAGILE.Image")));
			this.btnExportToAGILE.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnExportToAGILE.Name = "btnExportToAGILE";
			this.btnExportToAGILE.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnExcel,
            this.btnExcelImgs,
            this.btnAgile,
            this.btnAgileCSV,
            this.btnPartialXMLExport,
            this.btnExportPdfs});
			this.btnExportToAGILE.Text = "Export";
			// 
			// btnExcel
			// 
			this.btnExcel.Name = "btnExcel";
			this.btnExcel.Text = "Excel";
			this.btnExcel.Click += new System.EventHandler(this.btnExcel_Click);
			// 
			// btnExcelImgs
			// 
			this.btnExcelImgs.Name = "btnExcelImgs";
			this.btnExcelImgs.Text = "Excel with Images";
			this.btnExcelImgs.Click += new System.EventHandler(this.btnExcelImgs_Click);
			// 
			// btnAgile
			// 
			this.btnAgile.Name = "btnAgile";
			this.btnAgile.Text = "Agile XML";
			this.btnAgile.Click += new System.EventHandler(this.btnExportToAGILE_Click);
			// 
			// btnAgileCSV
			// 
			this.btnAgileCSV.Name = "btnAgileCSV";
			this.btnAgileCSV.Text = "Agile CSV";
			this.btnAgileCSV.Click += new System.EventHandler(this.btnAgileCSVExport_Click);
			// 
			// btnPartialXMLExport
			// 
			this.btnPartialXMLExport.Name = "btnPartialXMLExport";
			this.btnPartialXMLExport.Text = "Custom XML Export";
			this.btnPartialXMLExport.Tooltip = "Pick specific products in your designs to export to agile";
			this.btnPartialXMLExport.Visible = false;
			this.btnPartialXMLExport.Click += new System.EventHandler(this.btnPartialXMLExport_Click);
			// 
			// btnExportPdfs
			// 
			this.btnExportPdfs.BeginGroup = true;
			this.btnExportPdfs.Name = "btnExportPdfs";
			this.btnExportPdfs.Text = "Spec Sheets";
			this.btnExportPdfs.Tooltip = "Create a folder of project product spec sheets";
			this.btnExportPdfs.Click += new System.EventHandler(this.btnExportPdfs_Click_1);
			// 
			// groupClose
			// 
			this.groupClose.AutoOverflowEnabled = true;
			// 
			// 
			// 
			this.groupClose.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.groupClose.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.groupClose.ContainerControlProcessDialogKey = true;
			this.groupClose.Dock = System.Windows.Forms.DockStyle.Left;
			this.groupClose.DragDropSupport = true;
			this.groupClose.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnClose});
			this.groupClose.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
			this.groupClose.Location = new System.Drawing.Point(0, 0);
			this.groupClose.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.groupClose.Name = "groupClose";
			this.groupClose.Size = new System.Drawing.Size(128, 202);
			this.groupClose.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
			this.groupClose.TabIndex = 52;
			// 
			// 
			// 
			this.groupClose.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.groupClose.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			// 
			// btnClose
			// 
			this.btnClose.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnClose.Name = "btnClose";
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// dataGridViewX3
			// 
			this.dataGridViewX3.BorderStyle = System.Windows.Forms.BorderStyle.None;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewX3.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridViewX3.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(57)))), ((int)(((byte)(91)))));
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewX3.DefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridViewX3.EnableHeadersVisualStyles = false;
			this.dataGridViewX3.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
			this.dataGridViewX3.Location = new System.Drawing.Point(22, 129);
			this.dataGridViewX3.Name = "dataGridViewX3";
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewX3.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridViewX3.RowHeadersWidth = 82;
			this.dataGridViewX3.Size = new System.Drawing.Size(766, 149);
			this.dataGridViewX3.TabIndex = 17;
			this.dataGridViewX3.Visible = false;
			// 
			// superGridControl1
			// 
			this.superGridControl1.BackColor = System.Drawing.Color.White;
			borderColor1.Bottom = System.Drawing.Color.Gray;
			this.superGridControl1.DefaultVisualStyles.AlternateColumnCellStyles.Default.BorderColor = borderColor1;
			thickness2.Bottom = 1;
			this.superGridControl1.DefaultVisualStyles.AlternateColumnCellStyles.Default.BorderThickness = thickness2;
			background6.Color1 = System.Drawing.Color.WhiteSmoke;
			this.superGridControl1.DefaultVisualStyles.AlternateRowCellStyles.Default.Background = background6;
			borderColor2.Bottom = System.Drawing.Color.Silver;
			this.superGridControl1.DefaultVisualStyles.AlternateRowCellStyles.Default.BorderColor = borderColor2;
			this.superGridControl1.DefaultVisualStyles.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopLeft;
			this.superGridControl1.DefaultVisualStyles.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
			background8.Color1 = System.Drawing.Color.White;
			background8.Color2 = System.Drawing.Color.White;
			this.superGridControl1.DefaultVisualStyles.CellStyles.Default.Background = background8;
			borderPattern1.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
			this.superGridControl1.DefaultVisualStyles.CellStyles.Default.BorderPattern = borderPattern1;
			this.superGridControl1.DefaultVisualStyles.CellStyles.Default.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			padding17.Bottom = 1;
			padding17.Left = 1;
			padding17.Right = 1;
			padding17.Top = 1;
			this.superGridControl1.DefaultVisualStyles.CellStyles.Default.Padding = padding17;
			this.superGridControl1.DefaultVisualStyles.CellStyles.Default.TextColor = System.Drawing.Color.Black;
			background11.BackFillType = DevComponents.DotNetBar.SuperGrid.Style.BackFillType.RadialHorzCenter;
			background11.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(241)))), ((int)(((byte)(193)))));
			background11.Color2 = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(227)))), ((int)(((byte)(134)))));
			this.superGridControl1.DefaultVisualStyles.CellStyles.Selected.Background = background11;
			this.superGridControl1.DefaultVisualStyles.CellStyles.Selected.TextColor = System.Drawing.Color.Black;
			background13.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.superGridControl1.DefaultVisualStyles.ColumnHeaderStyles.Default.Background = background13;
			this.superGridControl1.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = new System.Drawing.Font("Segoe UI", 9F);
			background19.Color1 = System.Drawing.Color.White;
			this.superGridControl1.DefaultVisualStyles.GridPanelStyle.Background = background19;
			borderPattern4.Bottom = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
			borderPattern4.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
			borderPattern4.Right = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
			borderPattern4.Top = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.None;
			this.superGridControl1.DefaultVisualStyles.GridPanelStyle.BorderPattern = borderPattern4;
			this.superGridControl1.DefaultVisualStyles.GridPanelStyle.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.superGridControl1.DefaultVisualStyles.GridPanelStyle.HorizontalLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.superGridControl1.DefaultVisualStyles.GridPanelStyle.TreeLinePattern = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Dash;
			this.superGridControl1.DefaultVisualStyles.GridPanelStyle.VerticalLinePattern = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Dash;
			background23.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.superGridControl1.DefaultVisualStyles.GroupHeaderStyles.Default.Background = background23;
			this.superGridControl1.DefaultVisualStyles.GroupHeaderStyles.Default.Font = new System.Drawing.Font("Segoe UI Semilight", 9.75F, System.Drawing.FontStyle.Bold);
			this.superGridControl1.DefaultVisualStyles.GroupHeaderStyles.Default.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			background24.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			background24.Color2 = System.Drawing.Color.Silver;
			this.superGridControl1.DefaultVisualStyles.HeaderStyles.Default.Background = background24;
			borderColor5.Left = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
			borderColor5.Right = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
			this.superGridControl1.DefaultVisualStyles.HeaderStyles.Default.BorderColor = borderColor5;
			this.superGridControl1.DefaultVisualStyles.HeaderStyles.Default.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
			background26.Color1 = System.Drawing.Color.White;
			background26.Color2 = System.Drawing.Color.White;
			this.superGridControl1.DefaultVisualStyles.RowStyles.Empty.Background = background26;
			background27.Color1 = System.Drawing.Color.White;
			this.superGridControl1.DefaultVisualStyles.RowStyles.MouseOver.Background = background27;
			background28.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
			background28.Color2 = System.Drawing.SystemColors.Window;
			this.superGridControl1.DefaultVisualStyles.RowStyles.Selected.Background = background28;
			this.superGridControl1.EnableFastScrolling = false;
			this.superGridControl1.ExpandButtonType = DevComponents.DotNetBar.SuperGrid.ExpandButtonType.Triangle;
			this.superGridControl1.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
			this.superGridControl1.Font = new System.Drawing.Font("Segoe UI", 10F);
			this.superGridControl1.ForeColor = System.Drawing.Color.Black;
			this.superGridControl1.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
			this.superGridControl1.Location = new System.Drawing.Point(34, 57);
			this.superGridControl1.Margin = new System.Windows.Forms.Padding(0);
			this.superGridControl1.Name = "superGridControl1";
			this.superGridControl1.PrimaryGrid.AllowEmptyCellSelection = true;
			this.superGridControl1.PrimaryGrid.ColumnGroupHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
			this.superGridControl1.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colFirst);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colID);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colLabel);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colSymbol);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colRiser);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colImage);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colQty);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colSpares);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colCategory);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colCatalog);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colDescription);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colEM);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colCrit);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colManufacturer);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colDivision);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colVoltage);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colWattage);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colSpecSheet);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colOpenSpecSheet);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colCustomLegendImg);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colRooms);
			this.superGridControl1.PrimaryGrid.Columns.Add(this.colPhase);
			this.superGridControl1.PrimaryGrid.DefaultRowHeight = 0;
			this.superGridControl1.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
			background29.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.superGridControl1.PrimaryGrid.DefaultVisualStyles.ColumnHeaderRowStyles.Default.RowHeader.Background = background29;
			this.superGridControl1.PrimaryGrid.DefaultVisualStyles.ColumnHeaderRowStyles.Default.RowHeader.TextColor = System.Drawing.Color.Black;
			borderColor7.Bottom = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			borderColor7.Left = System.Drawing.Color.Silver;
			borderColor7.Right = System.Drawing.Color.Silver;
			borderColor7.Top = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.superGridControl1.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.BorderColor = borderColor7;
			background31.Color1 = System.Drawing.Color.Silver;
			this.superGridControl1.PrimaryGrid.DefaultVisualStyles.HeaderStyles.Default.Background = background31;
			this.superGridControl1.PrimaryGrid.DefaultVisualStyles.HeaderStyles.Default.TextColor = System.Drawing.Color.Black;
			this.superGridControl1.PrimaryGrid.ExpandButtonType = DevComponents.DotNetBar.SuperGrid.ExpandButtonType.Triangle;
			this.superGridControl1.PrimaryGrid.GridLines = DevComponents.DotNetBar.SuperGrid.GridLines.Horizontal;
			this.superGridControl1.PrimaryGrid.InitialActiveRow = DevComponents.DotNetBar.SuperGrid.RelativeRow.First;
			this.superGridControl1.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.HomeCell;
			this.superGridControl1.PrimaryGrid.LevelIndentSize = new System.Drawing.Size(0, 10);
			this.superGridControl1.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.RowWithCellHighlight;
			this.superGridControl1.PrimaryGrid.ShowTreeButtons = true;
			this.superGridControl1.PrimaryGrid.VirtualRowHeight = 50;
			this.superGridControl1.Size = new System.Drawing.Size(1341, 403);
			this.superGridControl1.TabIndex = 19;
			this.superGridControl1.Text = "superGridControl1";
			this.superGridControl1.TouchEnabled = false;
			this.superGridControl1.CellClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellClickEventArgs>(this.superGridControl1_CellClick);
			this.superGridControl1.CellDoubleClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellDoubleClickEventArgs>(this.superGridControl1_CellDoubleClick_1);
			this.superGridControl1.CellValueChanged += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellValueChangedEventArgs>(this.superGridControl1_CellValueChanged);
			this.superGridControl1.ColumnHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridColumnHeaderClickEventArgs>(this.superGridControl1_ColumnHeaderClick);
			this.superGridControl1.EndEdit += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridEditEventArgs>(this.SuperGridControl1_EndEdit);
			this.superGridControl1.RowClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridRowClickEventArgs>(this.superGridControl1_RowClick);
			this.superGridControl1.SelectionChanged += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridEventArgs>(this.superGridControl1_SelectionChanged);
			this.superGridControl1.SelectionChanging += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridSelectionChangingEventArgs>(this.superGridControl1_SelectionChanging);
			this.superGridControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.superGridControl1_KeyDown);
			this.superGridControl1.Resize += new System.EventHandler(this.superGridControl1_Resize);
			// 
			// colFirst
			// 
			this.colFirst.AllowEdit = false;
			this.colFirst.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.None;
			this.colFirst.Name = "";
			this.colFirst.Width = 16;
			// 
			// colSpares
			// 
			this.colSpares.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopCenter;
			this.colSpares.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridIntegerInputEditControl);
			this.colSpares.HeaderText = "Spares";
			this.colSpares.Name = "Spares";
			this.colSpares.Tag = "Spares";
			this.colSpares.Visible = false;
			this.colSpares.Width = 50;
			// 
			// colCategory
			// 
			this.colCategory.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl);
			this.colCategory.Name = "Category";
			this.colCategory.Tag = "Category";
			this.colCategory.Width = 80;
			// 
			// colEM
			// 
			this.colEM.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
			this.colEM.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridCheckBoxXEditControl);
			this.colEM.Name = "EM";
			this.colEM.Width = 50;
			// 
			// colCrit
			// 
			this.colCrit.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
			this.colCrit.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridCheckBoxXEditControl);
			this.colCrit.Name = "Crit";
			this.colCrit.Width = 50;
			// 
			// colDivision
			// 
			this.colDivision.HeaderText = "Division";
			this.colDivision.Name = "Division";
			// 
			// colVoltage
			// 
			this.colVoltage.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.AllCells;
			this.colVoltage.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridIntegerInputEditControl);
			this.colVoltage.HeaderText = "Voltage";
			this.colVoltage.MinimumWidth = 25;
			this.colVoltage.Name = "Voltage";
			this.colVoltage.Tag = "Voltage";
			this.colVoltage.Width = 64;
			// 
			// colWattage
			// 
			this.colWattage.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.AllCells;
			this.colWattage.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridIntegerInputEditControl);
			this.colWattage.HeaderText = "Wattage";
			this.colWattage.MinimumWidth = 25;
			this.colWattage.Name = "Wattage";
			this.colWattage.Tag = "Wattage";
			this.colWattage.Width = 64;
			// 
			// colSpecSheet
			// 
			this.colSpecSheet.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
			this.colSpecSheet.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopLeft;
			this.colSpecSheet.CellStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopLeft;
			this.colSpecSheet.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.None;
			this.colSpecSheet.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl);
			this.colSpecSheet.HeaderText = "Spec Sheet";
			this.colSpecSheet.InfoImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
			this.colSpecSheet.Name = "Spec Sheet";
			this.colSpecSheet.RenderType = typeof(DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl);
			this.colSpecSheet.Width = 60;
			// 
			// colOpenSpecSheet
			// 
			this.colOpenSpecSheet.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.None;
			this.colOpenSpecSheet.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelXEditControl);
			this.colOpenSpecSheet.MinimumWidth = 38;
			this.colOpenSpecSheet.Name = "";
			this.colOpenSpecSheet.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.None;
			this.colOpenSpecSheet.Width = 38;
			// 
			// colCustomLegendImg
			// 
			this.colCustomLegendImg.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
			this.colCustomLegendImg.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridImageEditControl);
			this.colCustomLegendImg.Name = "Custom Legend Image";
			this.colCustomLegendImg.Visible = false;
			this.colCustomLegendImg.Width = 150;
			// 
			// gridNotes
			// 
			this.gridNotes.BackColor = System.Drawing.Color.White;
			this.gridNotes.EnableFastScrolling = false;
			this.gridNotes.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
			this.gridNotes.ForeColor = System.Drawing.Color.Black;
			this.gridNotes.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
			this.gridNotes.Location = new System.Drawing.Point(309, 34);
			this.gridNotes.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.gridNotes.Name = "gridNotes";
			this.gridNotes.PrimaryGrid.Columns.Add(this.gridColumn4);
			this.gridNotes.PrimaryGrid.Columns.Add(this.gridColumn13);
			this.gridNotes.PrimaryGrid.MultiSelect = false;
			this.gridNotes.PrimaryGrid.ShowRowHeaders = false;
			this.gridNotes.Size = new System.Drawing.Size(441, 230);
			this.gridNotes.TabIndex = 20;
			this.gridNotes.Text = "superGridControl2";
			this.gridNotes.CellValueChanged += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellValueChangedEventArgs>(this.gridNotes_CellValueChanged);
			this.gridNotes.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridNotes_MouseDown);
			// 
			// gridColumn4
			// 
			this.gridColumn4.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.DisplayedCellsExceptHeader;
			this.gridColumn4.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
			this.gridColumn4.DataPropertyName = "Print";
			this.gridColumn4.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridCheckBoxXEditControl);
			this.gridColumn4.HeaderText = "Print";
			this.gridColumn4.Name = "gridColumn4";
			// 
			// gridColumn13
			// 
			this.gridColumn13.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.ColumnHeader;
			this.gridColumn13.DataPropertyName = "Text";
			this.gridColumn13.HeaderText = "Text";
			this.gridColumn13.Name = "gridColumn13";
			// 
			// btnSymbolEdit
			// 
			this.btnSymbolEdit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnSymbolEdit.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnSymbolEdit.Location = new System.Drawing.Point(1380, 188);
			this.btnSymbolEdit.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.btnSymbolEdit.Name = "btnSymbolEdit";
			this.btnSymbolEdit.Size = new System.Drawing.Size(48, 30);
			this.btnSymbolEdit.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
			this.btnSymbolEdit.TabIndex = 21;
			this.btnSymbolEdit.Text = "Edit";
			this.btnSymbolEdit.Tooltip = "Edit Symbol";
			this.btnSymbolEdit.Visible = false;
			this.btnSymbolEdit.Click += new System.EventHandler(this.btnSymbolEdit_Click);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Location = new System.Drawing.Point(96, 248);
			this.splitContainer1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.btnSymbolEdit);
			this.splitContainer1.Panel1.Controls.Add(this.superGridControl1);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.gridNotes);
			this.splitContainer1.Panel2.Margin = new System.Windows.Forms.Padding(82, 92, 82, 92);
			this.splitContainer1.Size = new System.Drawing.Size(1443, 809);
			this.splitContainer1.SplitterDistance = 469;
			this.splitContainer1.SplitterWidth = 9;
			this.splitContainer1.TabIndex = 22;
			// 
			// btnControlGrp
			// 
			this.btnControlGrp.Name = "btnControlGrp";
			this.btnControlGrp.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnAddControl,
            this.btnButtonStation,
            this.btnNewRelay,
            this.btnNewSensor});
			this.btnControlGrp.Text = "Control";
			// 
			// btnAddControl
			// 
			this.btnAddControl.Name = "btnAddControl";
			this.btnAddControl.Text = "Product Search";
			this.btnAddControl.Click += new System.EventHandler(this.btnAddControl_Click);
			// 
			// btnButtonStation
			// 
			this.btnButtonStation.Name = "btnButtonStation";
			this.btnButtonStation.Text = "Button Station";
			this.btnButtonStation.Click += new System.EventHandler(this.btnNewSwitch_Click);
			// 
			// btnNewRelay
			// 
			this.btnNewRelay.Name = "btnNewRelay";
			this.btnNewRelay.Text = "Relay";
			this.btnNewRelay.Click += new System.EventHandler(this.btnNewRelay_Click);
			// 
			// btnNewSensor
			// 
			this.btnNewSensor.Name = "btnNewSensor";
			this.btnNewSensor.Text = "Sensor";
			this.btnNewSensor.Click += new System.EventHandler(this.btnNewSensor_Click);
			// 
			// btnJBox
			// 
			this.btnJBox.Name = "btnJBox";
			this.btnJBox.Text = "Junction Box";
			this.btnJBox.Click += new System.EventHandler(this.btnJBox_Click);
			// 
			// btnAddLuminaire
			// 
			this.btnAddLuminaire.Name = "btnAddLuminaire";
			this.btnAddLuminaire.Text = "Luminaire";
			this.btnAddLuminaire.Click += new System.EventHandler(this.btnAddLuminaire_Click);
			// 
			// btnAddWire
			// 
			this.btnAddWire.Name = "btnAddWire";
			this.btnAddWire.Text = "Wire";
			this.btnAddWire.Click += new System.EventHandler(this.btnAddWire_Click);
			// 
			// comboItem13
			// 
			this.comboItem13.ForeColor = System.Drawing.Color.White;
			this.comboItem13.Text = "test";
			// 
			// comboItem14
			// 
			this.comboItem14.ForeColor = System.Drawing.Color.White;
			this.comboItem14.Text = "test";
			// 
			// comboItem15
			// 
			this.comboItem15.ForeColor = System.Drawing.Color.White;
			this.comboItem15.Text = "test";
			// 
			// comboItem16
			// 
			this.comboItem16.ForeColor = System.Drawing.Color.White;
			this.comboItem16.Text = "test";
			// 
			// comboItem17
			// 
			this.comboItem17.ForeColor = System.Drawing.Color.White;
			this.comboItem17.Text = "test";
			// 
			// comboItem18
			// 
			this.comboItem18.ForeColor = System.Drawing.Color.White;
			this.comboItem18.Text = "test";
			// 
			// comboItem19
			// 
			this.comboItem19.ForeColor = System.Drawing.Color.White;
			this.comboItem19.Text = "test";
			// 
			// comboItem20
			// 
			this.comboItem20.ForeColor = System.Drawing.Color.White;
			this.comboItem20.Text = "test";
			// 
			// comboItem21
			// 
			this.comboItem21.Text = "By Product ";
			// 
			// comboItem22
			// 
			this.comboItem22.Text = "By Room";
			// 
			// comboItem23
			// 
			this.comboItem23.Text = "By Phase";
			// 
			// comboItem24
			// 
			this.comboItem24.Text = "By Design";
			// 
			// btnIncludeDescription
			// 
			this.btnIncludeDescription.AutoCheckOnClick = true;
			this.btnIncludeDescription.AutoCollapseOnClick = false;
			this.btnIncludeDescription.Checked = true;
			this.btnIncludeDescription.Name = "btnIncludeDescription";
			this.btnIncludeDescription.Text = "Descriptions";
			this.btnIncludeDescription.Tooltip = "Get category & description ";
			// 
			// btnIncludeSymbols
			// 
			this.btnIncludeSymbols.AutoCheckOnClick = true;
			this.btnIncludeSymbols.AutoCollapseOnClick = false;
			this.btnIncludeSymbols.Checked = true;
			this.btnIncludeSymbols.Name = "btnIncludeSymbols";
			this.btnIncludeSymbols.Text = "Symbols";
			this.btnIncludeSymbols.Tooltip = "Get latest dwg files";
			// 
			// btnIncludePDF
			// 
			this.btnIncludePDF.AutoCheckOnClick = true;
			this.btnIncludePDF.AutoCollapseOnClick = false;
			this.btnIncludePDF.Checked = true;
			this.btnIncludePDF.Name = "btnIncludePDF";
			this.btnIncludePDF.Text = "Spec Sheet";
			this.btnIncludePDF.Tooltip = "Get current pdf";
			// 
			// btnProperties
			// 
			this.btnProperties.AutoCheckOnClick = true;
			this.btnProperties.AutoCollapseOnClick = false;
			this.btnProperties.Checked = true;
			this.btnProperties.Name = "btnProperties";
			this.btnProperties.Text = "Connection Rules";
			this.btnProperties.Tooltip = "Reset connection rules";
			// 
			// ribbonBar4
			// 
			this.ribbonBar4.AutoOverflowEnabled = true;
			// 
			// 
			// 
			this.ribbonBar4.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar4.ContainerControlProcessDialogKey = true;
			this.ribbonBar4.Dock = System.Windows.Forms.DockStyle.Left;
			this.ribbonBar4.DragDropSupport = true;
			this.ribbonBar4.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnAddCustom,
            this.btnCopy,
            this.btnDelete});
			this.ribbonBar4.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
			this.ribbonBar4.Location = new System.Drawing.Point(0, 0);
			this.ribbonBar4.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.ribbonBar4.Name = "ribbonBar4";
			this.ribbonBar4.Size = new System.Drawing.Size(213, 235);
			this.ribbonBar4.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
			this.ribbonBar4.TabIndex = 2;
			this.ribbonBar4.Text = "Rows";
			// 
			// 
			// 
			this.ribbonBar4.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar4.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			// 
			// btnAddCustom
			// 
			this.btnAddCustom.AutoExpandOnClick = true;
			this.btnAddCustom.CommandParameter = "";
			this.btnAddCustom.Image = ((System.Drawing.Image)(resources.GetObject("btnAddCustom.Image")));
			this.btnAddCustom.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnAddCustom.Name = "btnAddCustom";
			this.btnAddCustom.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnControlGrp,
            this.btnAddLuminaire,
            this.btnAddWire,
            this.btnAddService,
            this.btnJBox});
			this.btnAddCustom.Text = "Add";
			this.btnAddCustom.Tooltip = "Create a custom type not avialable in database";
			// 
			// btnAddService
			// 
			this.btnAddService.Name = "btnAddService";
			this.btnAddService.Text = "Service";
			this.btnAddService.Click += new System.EventHandler(this.btnAddService_Click);
			// 
			// btnCopy
			// 
			this.btnCopy.CommandParameter = "";
			this.btnCopy.Image = ((System.Drawing.Image)(resources.GetObject("btnCopy.Image")));
			this.btnCopy.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Text = "Copy";
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.CommandParameter = "";
			this.btnDelete.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.Image")));
			this.btnDelete.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Text = "Delete";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// ribbonBar2
			// 
			this.ribbonBar2.AutoOverflowEnabled = true;
			// 
			// 
			// 
			this.ribbonBar2.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar2.ContainerControlProcessDialogKey = true;
			this.ribbonBar2.Dock = System.Windows.Forms.DockStyle.Left;
			this.ribbonBar2.DragDropSupport = true;
			this.ribbonBar2.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnSymbolColorPicker,
            this.btnFillColor,
            this.btnTextColor,
            this.btnLoadSensorPattern});
			this.ribbonBar2.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
			this.ribbonBar2.Location = new System.Drawing.Point(213, 0);
			this.ribbonBar2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.ribbonBar2.Name = "ribbonBar2";
			this.ribbonBar2.Size = new System.Drawing.Size(334, 235);
			this.ribbonBar2.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
			this.ribbonBar2.TabIndex = 0;
			this.ribbonBar2.Text = "Symbol";
			// 
			// 
			// 
			this.ribbonBar2.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar2.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			// 
			// btnSymbolColorPicker
			// 
			this.btnSymbolColorPicker.AutoExpandOnClick = true;
			this.btnSymbolColorPicker.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnSymbolColorPicker.Image = ((System.Drawing.Image)(resources.GetObject("btnSymbolColorPicker.Image")));
			this.btnSymbolColorPicker.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnSymbolColorPicker.Name = "btnSymbolColorPicker";
			this.btnSymbolColorPicker.SubItemsExpandWidth = 14;
			this.btnSymbolColorPicker.Tag = "";
			this.btnSymbolColorPicker.Text = "Color";
			this.btnSymbolColorPicker.Tooltip = "Change color of symbol entities, color will be visible when product layer color " +
    "mode is by entity";
			this.btnSymbolColorPicker.SelectedColorChanged += new System.EventHandler(this.btnSymbolColorPicker_SelectedColorChanged);
			// 
			// btnFillColor
			// 
			this.btnFillColor.AutoExpandOnClick = true;
			this.btnFillColor.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnFillColor.Image = ((System.Drawing.Image)(resources.GetObject("btnFillColor.Image")));
			this.btnFillColor.ImagePaddingHorizontal = 15;
			this.btnFillColor.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnFillColor.Name = "btnFillColor";
			this.btnFillColor.SubItemsExpandWidth = 14;
			this.btnFillColor.Tag = "";
			this.btnFillColor.Text = "Fill";
			this.btnFillColor.Tooltip = "Change Fill Color, color will be visible when product layer color mode is by enti" +
    "ty";
			this.btnFillColor.SelectedColorChanged += new System.EventHandler(this.BtnFillColor_SelectedColorChanged);
			// 
			// btnTextColor
			// 
			this.btnTextColor.AutoExpandOnClick = true;
			this.btnTextColor.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnTextColor.Image = ((System.Drawing.Image)(resources.GetObject("btnTextColor.Image")));
			this.btnTextColor.ImagePaddingHorizontal = 15;
			this.btnTextColor.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnTextColor.Name = "btnTextColor";
			this.btnTextColor.SubItemsExpandWidth = 14;
			this.btnTextColor.Tag = "";
			this.btnTextColor.Text = "Text";
			this.btnTextColor.Tooltip = "Change symbol text color, color will be visible when product layer color mode is" +
    " by entity and product names are shown";
			this.btnTextColor.SelectedColorChanged += new System.EventHandler(this.btnTextColor_SelectedColorChanged);
			// 
			// btnLoadSensorPattern
			// 
			this.btnLoadSensorPattern.AutoExpandOnClick = true;
			this.btnLoadSensorPattern.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnLoadSensorPattern.CommandParameter = "";
			this.btnLoadSensorPattern.Image = ((System.Drawing.Image)(resources.GetObject("btnLoadSensorPattern.Image")));
			this.btnLoadSensorPattern.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnLoadSensorPattern.Name = "btnLoadSensorPattern";
			this.btnLoadSensorPattern.Stretch = true;
			this.btnLoadSensorPattern.SubItemsExpandWidth = 14;
			this.btnLoadSensorPattern.Text = "Sensor Pattern";
			this.btnLoadSensorPattern.Tooltip = "Add a sensor pattern to a luminaire";
			this.btnLoadSensorPattern.Visible = false;
			// 
			// ribbonBar6
			// 
			this.ribbonBar6.AutoOverflowEnabled = true;
			// 
			// 
			// 
			this.ribbonBar6.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar6.ContainerControlProcessDialogKey = true;
			this.ribbonBar6.Dock = System.Windows.Forms.DockStyle.Left;
			this.ribbonBar6.DragDropSupport = true;
			this.ribbonBar6.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnSpecSheet,
            this.btnWebsite,
            this.btnRefreshFromPDM,
            this.btnConnectionSettings,
            this.btnSwitchColors});
			this.ribbonBar6.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
			this.ribbonBar6.Location = new System.Drawing.Point(547, 0);
			this.ribbonBar6.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.ribbonBar6.Name = "ribbonBar6";
			this.ribbonBar6.Size = new System.Drawing.Size(426, 235);
			this.ribbonBar6.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
			this.ribbonBar6.TabIndex = 4;
			this.ribbonBar6.Text = "Information";
			// 
			// 
			// 
			this.ribbonBar6.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonBar6.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			// 
			// btnSpecSheet
			// 
			this.btnSpecSheet.AutoExpandOnClick = true;
			this.btnSpecSheet.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnSpecSheet.CommandParameter = "";
			this.btnSpecSheet.Image = ((System.Drawing.Image)(resources.GetObject("btnSpecSheet.Image")));
			this.btnSpecSheet.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnSpecSheet.Name = "btnSpecSheet";
			this.btnSpecSheet.Stretch = true;
			this.btnSpecSheet.SubItemsExpandWidth = 14;
			this.btnSpecSheet.Text = "Spec Sheet";
			this.btnSpecSheet.Tooltip = "View Spec Sheet";
			this.btnSpecSheet.Click += new System.EventHandler(this.btnSpecSheet_Click);
			// 
			// btnWebsite
			// 
			this.btnWebsite.AutoExpandOnClick = true;
			this.btnWebsite.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnWebsite.CommandParameter = "";
			this.btnWebsite.Image = ((System.Drawing.Image)(resources.GetObject("btnWebsite.Image")));
			this.btnWebsite.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnWebsite.Name = "btnWebsite";
			this.btnWebsite.Stretch = true;
			this.btnWebsite.SubItemsExpandWidth = 14;
			this.btnWebsite.Text = "Website";
			this.btnWebsite.Tooltip = "View Website";
			this.btnWebsite.Click += new System.EventHandler(this.btnWebsite_Click);
			// 
			// btnRefreshFromPDM
			// 
			this.btnRefreshFromPDM.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnRefreshFromPDM.CommandParameter = "";
			this.btnRefreshFromPDM.Image = global::IXRARIX.BaseDesigner.Properties.Resources.database_refresh;
			this.btnRefreshFromPDM.ImagePaddingHorizontal = 12;
			this.btnRefreshFromPDM.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnRefreshFromPDM.Name = "btnRefreshFromPDM";
			this.btnRefreshFromPDM.SplitButton = true;
			this.btnRefreshFromPDM.Stretch = true;
			this.btnRefreshFromPDM.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnIncludeDescription,
            this.btnIncludeSymbols,
            this.btnIncludePDF,
            this.btnProperties});
			this.btnRefreshFromPDM.SubItemsExpandWidth = 14;
			this.btnRefreshFromPDM.Text = "Update Info";
			this.btnRefreshFromPDM.Tooltip = "Refresh Product info from Fabrikam Lighting";
			this.btnRefreshFromPDM.Click += new System.EventHandler(this.btnRefreshFromPDM_Click);
			// 
			// btnConnectionSettings
			// 
			this.btnConnectionSettings.AutoExpandOnClick = true;
			this.btnConnectionSettings.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnConnectionSettings.CommandParameter = "";
			this.btnConnectionSettings.Image = ((System.Drawing.Image)(resources.GetObject("btnConnectionSettings.Image")));
			this.btnConnectionSettings.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnConnectionSettings.Name = "btnConnectionSettings";
			this.btnConnectionSettings.Stretch = true;
			this.btnConnectionSettings.SubItemsExpandWidth = 14;
			this.btnConnectionSettings.Text = "Connection Rules";
			this.btnConnectionSettings.Tooltip = "How can a product be wired";
			this.btnConnectionSettings.Click += new System.EventHandler(this.btnConnectionSettings_Click);
			// 
			// btnSwitchColors
			// 
			this.btnSwitchColors.AutoExpandOnClick = true;
			this.btnSwitchColors.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnSwitchColors.CommandParameter = "";
			this.btnSwitchColors.Image = ((System.Drawing.Image)(resources.GetObject("btnSwitchColors.Image")));
			this.btnSwitchColors.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnSwitchColors.Name = "btnSwitchColors";
			this.btnSwitchColors.Stretch = true;
			this.btnSwitchColors.SubItemsExpandWidth = 14;
			this.btnSwitchColors.Text = "Switch Colors";
			this.btnSwitchColors.Tooltip = "Sets selected switch products to selected color option (if available)";
			// 
			// Products
			// 
			this.Products.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.Products.Controls.Add(this.ribbonServices);
			this.Products.Controls.Add(this.ribbonFavorites);
			this.Products.Controls.Add(this.ribbonBar6);
			this.Products.Controls.Add(this.ribbonBar2);
			this.Products.Controls.Add(this.ribbonBar4);
			this.Products.Location = new System.Drawing.Point(27, 423);
			this.Products.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Products.MergeRibbonGroupName = "Edit Products";
			this.Products.MergeRibbonTabItemIndex = 2;
			this.Products.Name = "Products";
			this.Products.Size = new System.Drawing.Size(1588, 235);
			this.Products.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.Products.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.Products.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.Products.TabIndex = 23;
			this.Products.Visible = false;
			// 
			// ribbonServices
			// 
			this.ribbonServices.AutoOverflowEnabled = true;
			// 
			// 
			// 
			this.ribbonServices.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonServices.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonServices.ContainerControlProcessDialogKey = true;
			this.ribbonServices.Dock = System.Windows.Forms.DockStyle.Left;
			this.ribbonServices.DragDropSupport = true;
			this.ribbonServices.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnServiceCalculator,
            this.btnServiceProps});
			this.ribbonServices.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
			this.ribbonServices.Location = new System.Drawing.Point(1276, 0);
			this.ribbonServices.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.ribbonServices.Name = "ribbonServices";
			this.ribbonServices.Size = new System.Drawing.Size(303, 235);
			this.ribbonServices.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
			this.ribbonServices.TabIndex = 5;
			this.ribbonServices.Text = "Service";
			// 
			// 
			// 
			this.ribbonServices.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonServices.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			// 
			// btnServiceCalculator
			// 
			this.btnServiceCalculator.AutoExpandOnClick = true;
			this.btnServiceCalculator.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnServiceCalculator.CommandParameter = "";
			this.btnServiceCalculator.Image = ((System.Drawing.Image)(resources.GetObject("btnServiceCalculator.Image")));
			this.btnServiceCalculator.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnServiceCalculator.Name = "btnServiceCalculator";
			this.btnServiceCalculator.Stretch = true;
			this.btnServiceCalculator.SubItemsExpandWidth = 14;
			this.btnServiceCalculator.Text = "Service Calculator";
			this.btnServiceCalculator.Tooltip = "Calculate the amount of startup service required for this project";
			this.btnServiceCalculator.Click += new System.EventHandler(this.btnServiceCalculator_Click);
			// 
			// btnServiceProps
			// 
			this.btnServiceProps.AutoExpandOnClick = true;
			this.btnServiceProps.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
			this.btnServiceProps.CommandParameter = "";
			this.btnServiceProps.Image = ((System.Drawing.Image)(resources.GetObject("btnServiceProps.Image")));
			this.btnServiceProps.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnServiceProps.Name = "btnServiceProps";
			this.btnServiceProps.Stretch = true;
			this.btnServiceProps.SubItemsExpandWidth = 14;
			this.btnServiceProps.Text = "Service Properties";
			this.btnServiceProps.Tooltip = "Calculate the amount of startup service required for this project";
			this.btnServiceProps.Click += new System.EventHandler(this.btnServiceProps_Click);
			// 
			// ribbonFavorites
			// 
			this.ribbonFavorites.AutoOverflowEnabled = true;
			// 
			// 
			// 
			this.ribbonFavorites.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonFavorites.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonFavorites.ContainerControlProcessDialogKey = true;
			this.ribbonFavorites.Dock = System.Windows.Forms.DockStyle.Left;
			this.ribbonFavorites.DragDropSupport = true;
			this.ribbonFavorites.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnAddFavorite,
            this.btnUpdateFavorite,
            this.btnReplaceWFav});
			this.ribbonFavorites.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
			this.ribbonFavorites.Location = new System.Drawing.Point(973, 0);
			this.ribbonFavorites.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.ribbonFavorites.Name = "ribbonFavorites";
			this.ribbonFavorites.Size = new System.Drawing.Size(303, 235);
			this.ribbonFavorites.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
			this.ribbonFavorites.TabIndex = 3;
			this.ribbonFavorites.Text = "Favorites";
			// 
			// 
			// 
			this.ribbonFavorites.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.ribbonFavorites.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			// 
			// btnAddFavorite
			// 
			this.btnAddFavorite.AutoExpandOnClick = true;
			this.btnAddFavorite.BeginGroup = true;
			this.btnAddFavorite.CommandParameter = "exporttable";
			this.btnAddFavorite.Image = ((System.Drawing.Image)(resources.GetObject("btnAddFavorite.Image")));
			this.btnAddFavorite.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnAddFavorite.Name = "btnAddFavorite";
			this.btnAddFavorite.Text = "Add";
			// 
			// btnUpdateFavorite
			// 
			this.btnUpdateFavorite.AutoExpandOnClick = true;
			this.btnUpdateFavorite.CommandParameter = "exporttable";
			this.btnUpdateFavorite.Image = ((System.Drawing.Image)(resources.GetObject("btnUpdateFavorite.Image")));
			this.btnUpdateFavorite.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnUpdateFavorite.Name = "btnUpdateFavorite";
			this.btnUpdateFavorite.Text = "Update";
			// 
			// btnReplaceWFav
			// 
			this.btnReplaceWFav.AutoExpandOnClick = true;
			this.btnReplaceWFav.Image = ((System.Drawing.Image)(resources.GetObject("btnReplaceWFav.Image")));
			this.btnReplaceWFav.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
			this.btnReplaceWFav.Name = "btnReplaceWFav";
			this.btnReplaceWFav.SubItemsExpandWidth = 14;
			this.btnReplaceWFav.Text = "Replace";
			// 
			// BaseScheduleDesigner
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
			this.ClientSize = new System.Drawing.Size(1924, 1050);
			this.Controls.Add(this.ribbonBarMerge2);
			this.Controls.Add(this.Products);
			this.Controls.Add(this.splitContainer1);
			this.Margin = new System.Windows.Forms.Padding(9, 12, 9, 12);
			this.Name = "BaseScheduleDesigner";
			this.Text = "ScheduleDesigner";
			this.Resize += new System.EventHandler(this.BaseScheduleDesigner_Resize);
			this.ribbonBarMerge2.ResumeLayout(false);
			this.ribbonBar1.ResumeLayout(false);
			this.drpIncludePnl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewX3)).EndInit();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.Products.ResumeLayout(false);
			this.ResumeLayout(false);

	}
}
