/*
 * Shows the project's product schedule in a grid, with ribbon controls for which categories to
 * include, how rows are grouped, which columns show, colours and minimum wire lengths. The main
 * constructor hooks grid events, sets up the context menus and the selection-reset timer, and
 * builds the colour-switch submenu from the rule lookup. ActivateDesigner runs each time the
 * designer is shown. It reloads toggles and column visibility from the user settings and clears
 * cached symbol images when symbol-related settings have changed. On the first activation it
 * selects the saved grouping and sets up wire lengths; on later ones it calls FillTable. Most
 * state lives on Project.Project.Instance, in its settings, ProductSchedule and Connections
 * objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using DevComponents.Editors;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common;
using IXRARIX.Project;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DevCD = DevComponents.DotNetBar;
using Path = System.IO.Path;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
    using Project = IXRARIX.Project;
	public partial class BaseScheduleDesigner : BaseDesigner
	{
		/// <summary>
		/// Points at the project's current ProductSchedule; ActivateDesigner reassigns it on every
		/// activation so it follows the project's instance.
		/// </summary>
		protected ProductManager schedule;
		/// <summary>
		/// Stays true until the first ActivateDesigner, which uses it to choose between restoring
		/// the grouping dropdown and calling FillTable directly.
		/// </summary>
		protected bool isFirstTimeRefreshed = true;
		public int imageSize = 48;
		/// <summary>
		/// Limits the truncation warning to once per designer instance.
		/// </summary>
		private bool manufacturerTruncateWarned = false;
		/// <summary>
		/// RemoveTextFromSymbols as it was at the last image clear; ActivateDesigner compares it
		/// with the current value to decide whether cached images must be dropped.
		/// </summary>
		private bool lastSymbolStyle;
		/// <summary>
		/// ShowWifiArcs as it was at the last image clear. It starts false and the constructor does
		/// not set it, so if ShowWifiArcs is true the first activation clears images.
		/// </summary>
		private bool lastDrawWifiArcSetting;

		protected Dictionary<int, Image> layoutImgs;
		protected Dictionary<int, Image> riserImgs;
		protected Dictionary<int, Image> sensorImgs;

		private bool _CustomButtonAdded;
		private DevComponents.DotNetBar.ButtonItem btnBackgroundColor;
		private DropdownWithCheckboxes drpInclude;
		public List<string> includedGroups;
		private List<GridRow> prev2RowSelection;
		private List<GridRow> prevRowSelection;
		/// <summary>
		/// Created in the main constructor with a 100 ms interval; its Tick handler resets the
		/// previous-row selection lists.
		/// </summary>
		private System.Windows.Forms.Timer autoResetPrevRowSelectionTmr;
		private bool failedToExportExcelImgs;
		private DevComponents.DotNetBar.ButtonItem btnDeleteCustomLegendImage;
		private DevComponents.DotNetBar.ContextMenuBar customLegendImg_ContextMenuBar;
		private DevComponents.DotNetBar.ButtonItem customLegendImg_ContextMenu;
		private DevComponents.DotNetBar.ButtonItem btnAddNote;
		private DevComponents.DotNetBar.ButtonItem btnDeleteNote;
		private DevComponents.DotNetBar.ContextMenuBar gridNotes_ContextMenuBar;
		private DevComponents.DotNetBar.ButtonItem gridNotes_ContextMenu;
		private System.ComponentModel.IContainer components;
		protected DevComponents.DotNetBar.RibbonBarMergeContainer ribbonBarMerge2;
		internal DevComponents.DotNetBar.RibbonBar ribbonBar1;
		protected DevComponents.DotNetBar.ItemContainer itemContainer1;
		private DevComponents.DotNetBar.Controls.DataGridViewX dataGridViewX3;
		private DevComponents.Editors.ComboItem comboItemByProduct;
		private DevComponents.Editors.ComboItem comboItemByRoom;
		private DevComponents.Editors.ComboItem comboItemByPhase;
		protected GridColumn colID;
		private GridColumn colLabel;
		private GridColumn colSymbol;
		private GridColumn colRiser;
		private GridColumn colImage;
		private GridColumn colQty;
		private GridColumn colCatalog;
		private GridColumn colDescription;
		private GridColumn colManufacturer;
		private GridColumn colRooms;
		private GridColumn colPhase;
		private GridColumn colEM;
		private DevComponents.Editors.ComboItem comboItemByDesign;
		private GridColumn colCategory;
		public SuperGridControl superGridControl1;
		private GridColumn colSpecSheet;
		private DevComponents.DotNetBar.ButtonItem btnNonCat5;
		protected DevComponents.DotNetBar.ButtonItem btnClose;
		protected DevComponents.DotNetBar.ButtonItem btnExportToAGILE;
		private DevComponents.DotNetBar.ButtonItem btnExcel;
		private DevComponents.DotNetBar.ButtonItem btnExcelImgs;
		private DevComponents.DotNetBar.ButtonItem btnAgile;
		private DevComponents.DotNetBar.ButtonItem btnPartialXMLExport;
		private SuperGridControl gridNotes;
		private GridColumn gridColumn4;
		private GridColumn gridColumn13;
		private DevComponents.DotNetBar.ButtonX btnSymbolEdit;
		private DevComponents.DotNetBar.ButtonItem btnExportPdfs;
		private System.Windows.Forms.SplitContainer splitContainer1;
		protected DevComponents.DotNetBar.ButtonItem btnControls;
		protected DevComponents.DotNetBar.ButtonItem btnLuminaires;
		private GridColumn colSpares;
		protected DevComponents.DotNetBar.ComboBoxItem drpGrouping;
		protected DevComponents.DotNetBar.ButtonItem btnWiring;
		private DevComponents.DotNetBar.RibbonBar ribbonBar5;
		internal DevComponents.DotNetBar.ButtonItem btnColumns;
		internal DevComponents.DotNetBar.ButtonItem buttonItem20;
		private DevComponents.DotNetBar.ButtonItem btnImageSize;
		protected DevComponents.DotNetBar.ButtonItem btnHideZero;
		protected DevComponents.DotNetBar.ButtonItem btnNotes;
		internal DevComponents.DotNetBar.ButtonItem btnCADStyle;
		private DevComponents.DotNetBar.ItemContainer itemContainer2;
		private DevComponents.Editors.ComboItem comboItem13;
		private DevComponents.Editors.ComboItem comboItem14;
		private DevComponents.Editors.ComboItem comboItem15;
		private DevComponents.Editors.ComboItem comboItem16;
		private DevComponents.Editors.ComboItem comboItem17;
		private DevComponents.Editors.ComboItem comboItem18;
		private DevComponents.Editors.ComboItem comboItem19;
		private DevComponents.Editors.ComboItem comboItem20;
		private DevComponents.Editors.ComboItem comboItem21;
		private DevComponents.Editors.ComboItem comboItem22;
		private DevComponents.Editors.ComboItem comboItem23;
		private DevComponents.Editors.ComboItem comboItem24;
		private DevComponents.DotNetBar.ButtonItem btnControlGrp;
		private DevComponents.DotNetBar.ButtonItem btnAddControl;
		private DevComponents.DotNetBar.ButtonItem btnButtonStation;
		private DevComponents.DotNetBar.ButtonItem btnNewRelay;
		private DevComponents.DotNetBar.ButtonItem btnNewSensor;
		private DevComponents.DotNetBar.ButtonItem btnAddLuminaire;
		protected DevComponents.DotNetBar.ButtonItem btnAddWire;
		public DevComponents.DotNetBar.ButtonItem btnIncludeDescription;
		public DevComponents.DotNetBar.ButtonItem btnIncludeSymbols;
		public DevComponents.DotNetBar.ButtonItem btnIncludePDF;
		public DevComponents.DotNetBar.ButtonItem btnProperties;
		private DevComponents.DotNetBar.RibbonBar ribbonBar4;
		internal DevComponents.DotNetBar.ButtonItem btnAddCustom;
		internal DevComponents.DotNetBar.ButtonItem btnCopy;
		protected DevComponents.DotNetBar.ButtonItem btnDelete;
		private DevComponents.DotNetBar.RibbonBar ribbonBar2;
		private DevComponents.DotNetBar.ColorPickerDropDown btnSymbolColorPicker;
		private DevComponents.DotNetBar.ColorPickerDropDown btnFillColor;
		private DevComponents.DotNetBar.ColorPickerDropDown btnTextColor;
		internal DevComponents.DotNetBar.ButtonItem btnLoadSensorPattern;
		private DevComponents.DotNetBar.RibbonBar ribbonBar6;
		internal DevComponents.DotNetBar.ButtonItem btnWebsite;
		internal DevComponents.DotNetBar.ButtonItem btnRefreshFromPDM;
		internal DevComponents.DotNetBar.ButtonItem btnConnectionSettings;
		private DevComponents.DotNetBar.RibbonBarMergeContainer Products;
		protected DevComponents.DotNetBar.ButtonItem btnAddFavorite;
		protected DevComponents.DotNetBar.ButtonItem btnUpdateFavorite;
		protected DevComponents.DotNetBar.ButtonItem btnReplaceWFav;
		protected DevComponents.DotNetBar.RibbonBar groupImport;
		protected DevComponents.DotNetBar.RibbonBar groupClose;
		protected DevComponents.DotNetBar.LabelItem lblGrouping;
		protected DevComponents.DotNetBar.LabelItem lblInclude;
		protected DevComponents.DotNetBar.RibbonBar ribbonFavorites;
		private GridColumn colCustomLegendImg;
		protected DevComponents.DotNetBar.ButtonItem btnServices;
		private DevComponents.DotNetBar.ButtonItem btnAddService;
		protected DevComponents.DotNetBar.RibbonBar ribbonServices;
		internal DevComponents.DotNetBar.ButtonItem btnServiceCalculator;
		private DevComponents.DotNetBar.ControlContainerItem controlContainerItem2;
		protected DevComponents.DotNetBar.PanelEx drpIncludePnl;
		protected DevComponents.DotNetBar.LabelX drpIncludeLbl;
		protected DevComponents.DotNetBar.ButtonX drpIncludeBtn;
		private DevComponents.DotNetBar.ButtonItem btnApplyMinimumLengths;
		private DevComponents.DotNetBar.ButtonItem buttonItem4;
		private DevComponents.DotNetBar.TextBoxItem txtWireLengthMultiplier;
		private DevComponents.DotNetBar.ButtonItem buttonItem1;
		private DevComponents.DotNetBar.TextBoxItem txtBetweenNetwork;
		private DevComponents.DotNetBar.ButtonItem buttonItem2;
		private DevComponents.DotNetBar.TextBoxItem txtBridgeAndRun;
		private DevComponents.DotNetBar.ButtonItem buttonItem3;
		private DevComponents.DotNetBar.TextBoxItem txtCrossDesign;
		internal DevComponents.DotNetBar.ButtonItem btnSpecSheet;
		private GridColumn colCrit;
		private GridColumn colVoltage;
		private GridColumn colWattage;
		private DevComponents.DotNetBar.ButtonItem btnJBox;
		private GridColumn colFirst;
		protected DevComponents.DotNetBar.ButtonItem btnSymbolGroups;
		private GridColumn colDivision;
		private GridColumn colOpenSpecSheet;
		internal DevComponents.DotNetBar.ButtonItem btnServiceProps;
		internal DevComponents.DotNetBar.ButtonItem btnSwitchColors;
		private DevComponents.DotNetBar.ButtonItem btnAgileCSV;

		/// <summary>
		/// Only builds the controls. It creates no timer, undo controller, schedule reference,
		/// context menus or colour buttons, so code that relies on those needs the public
		/// constructor.
		/// </summary>
		protected BaseScheduleDesigner()
		{
			InitializeComponent();
		}

		public BaseScheduleDesigner(string title, string summary, int id, Design design)
			: base(title, summary, id, design)
		{
			InitializeComponent();

			autoResetPrevRowSelectionTmr = new System.Windows.Forms.Timer();
			autoResetPrevRowSelectionTmr.Interval = 100;
			autoResetPrevRowSelectionTmr.Tick += autoResetPrevRowSelectionTmr_Tick;

			// The grid builds OpenSpecSheetBtn editors for this column and passes this designer as
			// the constructor argument given in EditorParams.
			this.colOpenSpecSheet.EditorType = typeof(OpenSpecSheetBtn);
			this.colOpenSpecSheet.EditorParams = new object[] { this };

			DesignerName = "schedule";
			this.UndoRedo = new UndoController(this, 20);
			this.schedule = Project.Project.Instance.ProductSchedule;

			superGridControl1.Scroll += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridScrollEventArgs>(this.superGridControl1_Scroll);


			this.designerIcon16 = RibbonXMLReader.IconHelper("PlaceLegend", 16);

			btnSymbolEdit.Image = RibbonXMLReader.IconHelper("LayerEdit", 16);
			btnSymbolEdit.Text = "";
			btnSymbolEdit.Size = new Size(18, 18);

			// Captures the current symbol style so that the first activation clears images only
			// for a real change or a forced update.
			this.lastSymbolStyle = Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols;

			this.canPopOut = true;

			SetupCustomLegendImageContextMenu();
			SetupGrideNotesContextMenu();
			
			txtWireLengthMultiplier.LostFocus += txtWireLengthMultiplier_LostFocus;

			// BeginEdit and the first CellActivated handler are hooked before the blocker, and
			// multicast events run handlers in subscription order. The blocker therefore sees each
			// activation after SuperGridControl1_CellActivated has handled it.
			this.superGridControl1.BeginEdit += SuperGridControl1_BeginEdit;
			this.superGridControl1.CellActivated += SuperGridControl1_CellActivated;
			this.superGridControl1.CellActivated += superGridControl1_CellActivated_Blocker;
			this.btnFillColor.PopupOpen += new DevComponents.DotNetBar.DotNetBarManager.PopupOpenEventHandler(this.BtnFillColor_PopupOpen);

			// Colour options are sorted with CompoundStringCompare, then "XX" is inserted at index
			// 0 so it always heads the submenu whatever the sort gives.
			var models = Project.Project.Instance.JsonRuleLookup.possibleColorOptions.OrderBy(x => x, new CompoundStringCompare()).ToList();
			models.Insert(0, "XX");
			foreach (var model in models)
			{
				DevComponents.DotNetBar.ButtonItem colorbtn = new DevComponents.DotNetBar.ButtonItem("btn" + model);
				colorbtn.Text = model;
				// Tag carries the raw option string for SwitchColorBtn_Click; the tooltip comes
				// from the rule lookup's description for that option.
				colorbtn.Tag = model;
				colorbtn.Tooltip = Project.Project.Instance.JsonRuleLookup.GetColorOptionDescription(model);
				colorbtn.Click += SwitchColorBtn_Click;
				this.btnSwitchColors.SubItems.Add(colorbtn);
			}

		}

		/// <summary>
		/// Stops cells in child rows of a product group or symbol group from staying active, except
		/// in the Spec Sheet and PDF columns. Top-level rows have no GridRow parent, so the as-cast
		/// gives null and they pass through unchanged. For example, clicking Qty on a row under a
		/// product group clears the grid's active cell and selection, while clicking Spec Sheet on
		/// the same row leaves them alone.
		/// </summary>
		private void superGridControl1_CellActivated_Blocker(object sender, GridCellActivatedEventArgs e)
		{
			var cell = e.NewActiveCell;
			if (cell == null || cell.GridRow == null)
			{
				return;
			}
			var parent = (cell.GridRow.Parent as GridRow);
			if (parent != null)
			{
				// The pattern test fails when the parent's Tag is null or is not a ProductCount,
				// so such rows are never blocked.
				if (parent.Tag as ProductCount is ProductCount totals)
				{
					// if we are on a parent disallow files
					if (totals.product.IsProductGroup || totals.product.IsSymbolGroup)
					{
						string name = cell.GridColumn.Name;
						if (name != "Spec Sheet" && name != "PDF")
						{
							// reset the selected cells
							if (sender is SuperGridControl sgControl)
							{
								// The active cell is cleared before the selected cells and the
								// row's own selection, so the row ends with nothing active or
								// selected.
								sgControl.PrimaryGrid.SetActiveCell(null);
								sgControl.PrimaryGrid.ClearSelectedCells();
							}
							cell.GridRow.IsSelected = false;
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Only shows the message. The flag is set before the dialog opens, so repeated calls, even
		/// ones made while the dialog is still open, do not stack further warnings.
		/// </summary>
		public void WarnManufacturerTruncated()
		{
			if (!manufacturerTruncateWarned)
			{
				manufacturerTruncateWarned = true;
				MessageBox.Show("Some manufacturer names were longer than 50 characters and have been truncated to avoid sync issues.", "Manufacturer Truncated", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		public override void ApplyDesignerSettings(ApplicationSettings settings)
		{
			this.BackColor = settings.BackGroundColor;
			Project.Project.Instance.settings.ThemeSuperGrid(this.superGridControl1);
			Project.Project.Instance.settings.ThemeSuperGrid(this.gridNotes);
			// The notes grid is hidden every time settings are applied, whatever its state was
			// before.
			gridNotes.Visible = false;
			Project.Project.Instance.settings.ThemeControl(this.drpGrouping);

			Project.Project.Instance.settings.ThemeControl(this.drpIncludePnl);
			this.drpIncludePnl.BackColor = settings.ComboNormalBackColor;
			this.drpIncludePnl.Style.BackColor1.Color = settings.ComboNormalBackColor;
			this.drpIncludePnl.Style.BackColor2.Color = settings.ComboNormalBackColor;
			this.drpIncludePnl.Style.BorderColor.Color = settings.ComboSelectedBorderColor;
			this.drpIncludePnl.Style.ForeColor.Color = settings.FontColor;

			this.drpIncludeLbl.ForeColor = settings.FontColor;
			this.drpIncludeLbl.BackColor = settings.ComboNormalBackColor;
			this.drpIncludeLbl.BackgroundStyle.BackColor = settings.ComboNormalBackColor;
			this.drpIncludeLbl.BackgroundStyle.BackColor2 = settings.ComboNormalBackColor;
			this.drpIncludeLbl.BackgroundStyle.BorderColor = settings.ComboSelectedBorderColor;
			this.drpIncludeLbl.BackgroundStyle.BorderColor2 = settings.ComboSelectedBorderColor;

			this.drpIncludeBtn.ForeColor = settings.FontColor;
			this.drpIncludeBtn.BackColor = settings.ComboNormalBackColor;
			this.drpIncludeBtn.ColorTable = eButtonColor.Flat;
			this.drpIncludeBtn.ColorTable = eButtonColor.Flat;
			this.drpIncludeBtn.BackColor = settings.ComboSelectedBackColor;
			this.drpIncludeBtn.ForeColor = settings.FontColor;
			this.drpIncludeBtn.BackColor = settings.ComboNormalBackColor;
			this.drpIncludeBtn.ForeColor = settings.FontColor;
			this.drpIncludeBtn.ColorTable = eButtonColor.Flat;
			// The arrow image is drawn to the button's current size in the font colour, so it
			// follows theme changes.
			this.drpIncludeBtn.Image = DropdownWithCheckboxes.GetDropdownImage(this.drpIncludeBtn.Size.Width, this.drpIncludeBtn.Size.Height, settings.FontColor);

			// The order matters. Panel1 first takes the container's old back colour, and only then
			// does the container switch to the accent colour, which stays visible around the
			// panels and at the splitter.
			splitContainer1.Panel1.BackColor = splitContainer1.BackColor;
			splitContainer1.BackColor = Project.Project.Instance.settings.AccentColor;
			// Aims the splitter at two thirds of the height using integer division. For example,
			// height 600 gives 400 and height 100 gives 66. The distance is applied only when it
			// lies strictly inside the range the panel minimum sizes allow, so an out-of-range
			// value is never given to SplitterDistance.
			int distance = 2 * (splitContainer1.Height / 3);
			if (distance > splitContainer1.Panel1MinSize && distance < (splitContainer1.Height - splitContainer1.Panel2MinSize))
			{
				splitContainer1.SplitterDistance = distance;
			}
		}

		/// <summary>
		/// Gives each listed column a fixed visibility, then replaces the saved set with the names
		/// of all columns that are now visible. Columns not listed here, such as the
		/// open-spec-sheet column, keep their current visibility and are saved if they are visible.
		/// </summary>
		public void SetDefaultColumnVisibilities()
		{
			superGridControl1.PrimaryGrid.Columns["ID"].Visible = false;
			superGridControl1.PrimaryGrid.Columns["Label"].Visible = true;
			superGridControl1.PrimaryGrid.Columns["Symbol"].Visible = true;
			superGridControl1.PrimaryGrid.Columns["Riser"].Visible = false;
			superGridControl1.PrimaryGrid.Columns["Image"].Visible = false;
			superGridControl1.PrimaryGrid.Columns["Qty"].Visible = true;
			superGridControl1.PrimaryGrid.Columns["Spares"].Visible = false;
			superGridControl1.PrimaryGrid.Columns["Category"].Visible = true;
			superGridControl1.PrimaryGrid.Columns["Catalog"].Visible = true;
			superGridControl1.PrimaryGrid.Columns["Description"].Visible = true;
			superGridControl1.PrimaryGrid.Columns["EM"].Visible = true;
			superGridControl1.PrimaryGrid.Columns["Crit"].Visible = false;
			superGridControl1.PrimaryGrid.Columns["Manufacturer"].Visible = true;
			superGridControl1.PrimaryGrid.Columns["Voltage"].Visible = false;
			superGridControl1.PrimaryGrid.Columns["Wattage"].Visible = false;
			superGridControl1.PrimaryGrid.Columns["Spec Sheet"].Visible = true;
			superGridControl1.PrimaryGrid.Columns["Custom Legend Image"].Visible = false;
			superGridControl1.PrimaryGrid.Columns["Rooms"].Visible = false;
			superGridControl1.PrimaryGrid.Columns["Phase"].Visible = false;
			superGridControl1.PrimaryGrid.Columns["Division"].Visible = false;
			Project.Project.Instance.settings.User.scheduleVisibleColumns = new System.Collections.Generic.HashSet<string>();
			foreach (var item in superGridControl1.PrimaryGrid.Columns)
			{
				if (item is GridColumn gc)
				{
					if (gc.Visible)
					{
						Project.Project.Instance.settings.User.scheduleVisibleColumns.Add(gc.Name);
					}
				}
			}
		}

		public override void ActivateDesigner()
		{
			// The project's schedule object may have been replaced while another designer was
			// active, so the reference is refreshed first.
			this.schedule = Project.Project.Instance.ProductSchedule;

			// The non-Cat5 handler is detached while its checked state is loaded from settings, so
			// the programmatic change does not run it; it is reattached after the column loop.
			this.btnNonCat5.CheckedChanged -= btnNonCat5_CheckedChanged;
			btnControls.Checked = Project.Project.Instance.settings.User.scheduleIncludeControls;
			btnLuminaires.Checked = Project.Project.Instance.settings.User.scheduleIncludeLuminaires;
			btnWiring.Checked = Project.Project.Instance.settings.User.scheduleIncludeWires;
			btnServices.Checked = Project.Project.Instance.settings.User.scheduleIncludeServices;
			btnNonCat5.Checked = Project.Project.Instance.settings.User.scheduleIncludeNonCat5;
			// Hide Zero is the inverse of the stored include-zeros setting.
			btnHideZero.Checked = !Project.Project.Instance.settings.User.scheduleIncludeZeros;

			// Symbol groups only apply when sorting by product. For other sort types the button is
			// disabled and unchecked without touching the stored setting.
			if (Project.Project.Instance.settings.User.scheduleSortType == ProductManager.SortingType.ByProduct)
			{
				this.btnSymbolGroups.Enabled = true;
				this.btnSymbolGroups.Checked = Project.Project.Instance.settings.User.scheduleShowSymbolGroups;
			}
			else
			{
				this.btnSymbolGroups.Enabled = false;
				this.btnSymbolGroups.Checked = false;
			}

			// A missing or empty saved set falls back to the defaults, which also write a fresh
			// set back to the settings.
			if (Project.Project.Instance.settings.User.scheduleVisibleColumns == null ||
				Project.Project.Instance.settings.User.scheduleVisibleColumns.Count == 0)
			{
				SetDefaultColumnVisibilities();
			}
			foreach (var item in superGridControl1.PrimaryGrid.Columns)
			{
				if (item is GridColumn gc)
				{
					// The open-spec-sheet column has no entry of its own and follows the Spec
					// Sheet column's saved visibility. Every other column is visible only if its
					// name is in the saved set.
					if (gc == colOpenSpecSheet)
					{
						gc.Visible = Project.Project.Instance.settings.User.scheduleVisibleColumns.Contains(colSpecSheet.Name);
					}
					else
					{
						gc.Visible = Project.Project.Instance.settings.User.scheduleVisibleColumns.Contains(gc.Name);
					}
				}
			}
			btnNonCat5.CheckedChanged += btnNonCat5_CheckedChanged;

			// Cached images are cleared when an update is forced or when either setting differs
			// from the last recorded value. For example, if RemoveTextFromSymbols changed from
			// false to true, 34 no longer matches, images are cleared and true is recorded.
			// ForceSymbolUpdate is reset so that it triggers only once.
			if (Project.Project.Instance.ProductSchedule.ForceSymbolUpdate || lastSymbolStyle != Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols || lastDrawWifiArcSetting != Project.Project.Instance.settings.User.ShowWifiArcs)
			{
				if (Project.Project.Instance.ProductSchedule.ForceSymbolUpdate)
				{
					Project.Project.Instance.ProductSchedule.ForceSymbolUpdate = false;
				}
				ClearSavedImages();
				this.lastSymbolStyle = Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols;
				this.lastDrawWifiArcSetting = Project.Project.Instance.settings.User.ShowWifiArcs;
			}

			base.ActivateDesigner();
			UI.RaiseUpdateUIStatus1("");
			UI.ClearCoordinateStatus("");
			UI.SetCopyPasteUI(false, false, false);
			UI.SetPropertiesUI(false);

			this.UndoRedo.RaiseUndoStateChanged();
			// The fill-colour popup is opened at a point above and left of the screen origin and
			// closed straight away.
			this.btnFillColor.Popup(new Point(-200, -200));
			this.btnFillColor.ClosePopup();

			// On the first activation this finds the grouping item whose string Value equals the
			// saved sort type's name, such as "ByRoom" for ByRoom. Only items with a string Value
			// are compared, and index 0 is used if none matches.
			if (this.isFirstTimeRefreshed)
			{
				var tmp_index = 0;
				for (int i = 0; i < drpGrouping.Items.Count; i++)
				{
					if (drpGrouping.Items[i] is DevComponents.Editors.ComboItem crtItem)
					{
						if (crtItem.Value is string str)
						{
							if (str == Project.Project.Instance.settings.User.scheduleSortType.ToString())
							{
								tmp_index = i;
								break;
							}
						}
					}
				}
				drpGrouping.SelectedIndex = tmp_index;
				drpIncludeLbl.Text = GetIncludedGroupsText();
				isFirstTimeRefreshed = false;
				SetupWireLengths();
			}
			else
			{
				// Later activations rebuild the table directly because the grouping dropdown is
				// already set.
				FillTable();
			}

			// adjust icon spacing to account for font height differences
			btnControls.ImagePaddingVertical = btnWiring.Size.Height - (btnControls.Size.Height - btnControls.ImagePaddingVertical);
			// Each button's padding is set to the reference height minus its height without
			// padding. For example, Wiring at 60 and Controls at 56 with padding 4 gives 60 - 52 =
			// 8. Notes is matched to Hide Zero rather than Wiring.
			btnLuminaires.ImagePaddingVertical = btnWiring.Size.Height - (btnLuminaires.Size.Height - btnLuminaires.ImagePaddingVertical);
			btnNotes.ImagePaddingVertical = btnHideZero.Size.Height - (btnNotes.Size.Height - btnNotes.ImagePaddingVertical);
			btnServices.ImagePaddingVertical = btnWiring.Size.Height - (btnServices.Size.Height - btnServices.ImagePaddingVertical);

			// service items
			ribbonServices.Visible = btnServiceCalculator.Visible = btnServiceCalculator.Enabled = btnServiceProps.Visible = Project.Project.Instance.isUserAgentOrEmployee;
			// The chained assignment just before this line sets the services ribbon and its
			// calculator and properties buttons to the same agent-or-employee flag. The layout is
			// then recalculated so the ribbon reflects the change.
			ribbonServices.RecalcLayout();
			ribbonServices.Refresh();

			// The handler is detached while the checkbox is loaded from
			// Connections.ApplyMinimumLengths, so the sync is not treated as a user change.
			this.btnApplyMinimumLengths.CheckedChanged -= new System.EventHandler(this.btnApplyMinimumLengths_CheckedChanged);
			this.btnApplyMinimumLengths.Checked = Project.Project.Instance.Connections.ApplyMinimumLengths;
			this.btnApplyMinimumLengths.CheckedChanged += new System.EventHandler(this.btnApplyMinimumLengths_CheckedChanged);

			// The dropdowns and favourite buttons are rebuilt on each activation, so they reflect
			// the current project and settings.
			SetColumnDropDown();
			SetImageSizeDropDown();
			SetupAddFavBtn();
			SetupUpdateFavBtn();
			SetupReplWFavBtn();

			LoadSensorPatternUI();

			UpdatePDFExportBtn();

			this.SetWireMultiplierField();

			// CAD style being checked means text is kept on symbols, so it is the inverse of
			// RemoveTextFromSymbols.
			this.btnCADStyle.Checked = !Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols;

			SetupNotes();

			// Selection-dependent UI starts disabled each time the designer is activated.
			EnableSelectionUI(false);

			// The minimum-length boxes are rewritten from Connections on every activation, so
			// unsaved edits in them are replaced.
			this.txtBetweenNetwork.Text = Project.Project.Instance.Connections.MinimumBridgeToBridgeLength.ToString();
			this.txtBridgeAndRun.Text = Project.Project.Instance.Connections.MinimumBridgeToRunLength.ToString();
			this.txtCrossDesign.Text = Project.Project.Instance.Connections.MinimumCrossDesignLength.ToString();
		}
	}
}
