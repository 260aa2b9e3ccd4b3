/*
 * Runs one step of a smart-room wizard: the user defines control zones, places a power pack for
 * each zone, and watches a requirements list built from the room type's config values. Start binds
 * the parent panel, fills both grids and turns on events. Clicking the add row opens
 * frmControlZone, looks up a power pack and starts a placement command. UpdateAfterInsertPlaced,
 * called from outside once the product is placed, records the insert under the zone in the static
 * insertIDsForZones, adds the zone row and re-evaluates the requirements, which sets allComplete.
 * Finish copies the grid's zones back to the parent and releases it.
 */
namespace IXRARIX.ControlsDesigner.SidePanels
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using DevComponents.DotNetBar;
	using DevComponents.DotNetBar.SuperGrid;
	using IXRARIX.BaseDesigner;
	using IXRARIX.BaseDesigner.DesignerClasses;
	using IXRARIX.BaseDesigner.Drawing;
	using IXRARIX.BaseDesigner.Information;
	using IXRARIX.BaseDesigner.SidePanels;
	using IXRARIX.Common;
	using IXRARIX.Common.WindowsControls;
	using IXRARIX.Project;
	using IXRARIX.ProductSelection;

	using Application = System.Windows.Forms.Application;
	using Control = System.Windows.Forms.Control;
	using ControlZone = IXRARIX.BaseDesigner.SidePanels.BaseSmartRoomPanel.ControlZone;
	using Image = System.Drawing.Image;
	using Label = DevComponents.DotNetBar.LabelX;
	using MessageBox = System.Windows.Forms.MessageBox;

	/// <summary>
	/// Eco Mode - Smart Room Panel
	/// </summary>
	public partial class SmartRoomSubPowerPacks : UserControl, ISmartRoomSub
	{
		/// <summary>
		/// All the zones have been placed and the room is Eco-Mode compliant
		/// </summary>
		public bool allComplete = false;

		/// <summary>
		/// A dictionary for holding all the Control Insert IDs for a zone
		/// </summary>
		public static Dictionary<ControlZone, HashSet<int>> insertIDsForZones;

		/// <summary>
		/// The parent
		/// </summary>
		public BaseSmartRoomPanel parent { get; set; }


		/// <summary>
		/// Are events enabled for controls on the panel
		/// </summary>
		private bool _EnableEvents = false;

		/// <summary>
		/// The setter attaches or detaches the handlers only when the value actually changes, so
		/// setting true twice never subscribes twice. Grid-building methods save this value, set it
		/// false, and restore it afterwards so that rebuilding rows raises no clicks or resizes.
		/// </summary>
		public bool EnableEvents
		{
			get { return _EnableEvents; }
			set
			{
				// Enable
				if (value && !_EnableEvents)
				{
					_EnableEvents = true;

					gridZones.CellClick += gridZones_CellClick;
					SizeChanged += ResizeGrid_event;
				}
				// Disable
				else if (!value && _EnableEvents)
				{
					_EnableEvents = false;

					gridZones.CellClick -= gridZones_CellClick;
					SizeChanged -= ResizeGrid_event;
				}
			}
		}

		private void ResizeGrid_event(object sender, EventArgs e)
		{
			ResizeGrid();
		}

		/// <summary>
		/// Creates the instance of the Eco-Mode sub panel.
		/// </summary>
		public SmartRoomSubPowerPacks()
		{
			InitializeComponent();
		}

		/// <summary>
		/// If false then that last zone wan't placed and should be removed
		/// The escape test is there to detect if escape was pressed in which case we leave
		/// the status as false like a normal zone abort.
		/// </summary>
		private bool waitingToPlaceShunt = false;
		/// <summary>
		/// These fields describe a placement in progress. UpdateAfterInsertPlaced ignores an insert
		/// unless waitingToPlaceShunt is set and the insert's product ID matches
		/// expectedPlaceProductID. zoneBeingPlaced is the zone that gets the insert, and
		/// additionalProd is a second product still queued for placement.
		/// </summary>
		private int expectedPlaceProductID = -1;
		private ControlZone zoneBeingPlaced;
		Product additionalProd = null;

		/// <summary>
		/// Nexts the clicked.
		/// </summary>
		public void NextClicked()
		{
			// If any requirement is unmet, the user must answer Yes to move on. After that the
			// next step is the first enabled one, checked in this order: switches, sensors,
			// extras; if none is enabled the wizard finishes.
			if (!allComplete
				&& parent.designer.UI.ShowMessageBox("Continue?", "You have not completed all the requirements for this room,\r\nare you sure you would like to continue?",
					MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
			{
				return;
			}

			if (parent.doSwitches)
			{
				parent.ChangeStep(BaseSmartRoomPanel.subStep.Switch);
			}
			else if (parent.doSensors)
			{
				parent.ChangeStep(BaseSmartRoomPanel.subStep.Sensor);
			}
			else if (parent.doOther)
			{
				parent.ChangeStep(BaseSmartRoomPanel.subStep.Extra);
			}
			else
			{
				parent.Finish();
			}
		}

		/// <summary>
		/// Backs the clicked.
		/// </summary>
		public void BackClicked()
		{
			parent.ChangeStep(BaseSmartRoomPanel.subStep.RoomSelection);
		}
		#region Contract methods

		/// <summary>
		/// Start the subpanel moving to product insertion
		/// </summary>
		///<param name="Parent"></param>
		public void Start(BaseSmartRoomPanel Parent)
		{
			// parent must be set before loading, since both load methods read it. Events are
			// enabled last so the grid rebuild raises no clicks.
			parent = Parent;
			parent.designer.CancelCurrentCommand();

			LoadGrid();
			LoadRequirementsGrid();

			UpdateNextImage();
			EnableEvents = true;
		}

		/// <summary>
		/// Finish the subpanel
		/// </summary>
		public void Finish()
		{
			// Rebuilds parent.zones from the grid in display order. The add row has no ControlZone
			// tag, so it is skipped.
			parent.zones = new List<ControlZone>();
			foreach (GridElement element in gridZones.PrimaryGrid.Rows)
			{
				GridRow row = element as GridRow;
				if (row != null)
				{
					ControlZone zone = row.Tag as ControlZone;
					if (zone != null) parent.zones.Add(zone);
				}
			}
			// Rooms with critical items are forced through the extra step. Because parent is
			// cleared afterwards, gridZones_CellClick returns early until Start is called again.
			if (parent.hasCritical) parent.doOther = true;
			parent = null;
		}

		#endregion

		/// <summary>
		/// Gets the next switch leg.
		/// </summary>
		/// <returns></returns>
		private string GetNextSwitchLeg()
		{
			// Tries the strings for 1, 2, 3 and so on, lowercased, and returns the first one that
			// no zone uses as SwitchLeg. For example, if the strings for 1 and 2 are both taken,
			// the string for 3 is returned. The counter is incremented after each test, but the
			// returned string is the one just tested.
			int testingLetter = 1;
			string testingLetterString = null;
			bool letterAlreadyUsed = false;

			do
			{
				testingLetterString = StringHelper.ConvertInttoAlpha(testingLetter).ToLowerInvariant();
				letterAlreadyUsed = false;

				foreach (GridElement element in gridZones.PrimaryGrid.Rows)
				{
					GridRow row = element as GridRow;
					if (row != null)
					{
						ControlZone zone = row.Tag as ControlZone;
						if (zone != null && zone.SwitchLeg == testingLetterString)
						{
							letterAlreadyUsed = true;
							break;
						}
					}
				}

				testingLetter++;
			}
			while (letterAlreadyUsed);

			return testingLetterString;
		}

		#region Grid
		/// <summary>
		/// Loads the grid.
		/// </summary>
		public void LoadGrid()
		{
			bool before = EnableEvents;
			EnableEvents = false;
			gridZones.BegingUpdates();

			gridZones.DefaultVisualStyles.GridPanelStyle.BorderColor.All = Project.Instance.settings.PanelBackground;

			// Row 0 is always the add row. Its two empty cells keep it aligned with the edit and
			// delete columns, and its null Tag is how CellClick tells it apart from zone rows.
			gridZones.PrimaryGrid.Rows.Clear();

			// Add the row for the plus sign
			GridRow plusRow = new GridRow();
			plusRow.Cells.Add(new GridCell("Add Control Zone"));
			plusRow.Cells.Add(new GridCell()); // Just so we're all lined up properly where we get edit/delete buttons
			plusRow.Cells.Add(new GridCell());

			// Set the plus image
			plusRow.Cells[0].CellStyles.Default.Image = RibbonXMLReader.IconHelper("Add", 32);
			gridZones.PrimaryGrid.Rows.Add(plusRow);

			// Add all the other rows
			if (parent.zones != null)
			{
				// Zones already held by the parent are added after the add row, in the parent's
				// list order.
				foreach (var zone in parent.zones)
				{
					CreateRow(zone);
				}
			}

			gridZones.EndUpdates();
			EnableEvents = before;
		}

		/// <summary>
		/// Creates the row.
		/// </summary>
		/// <param name="zone">The control zone.</param>
		/// <returns>The row as created</returns>
		public GridRow CreateRow(ControlZone zone)
		{
			bool before = EnableEvents;
			EnableEvents = false;

			GridRow row = new GridRow();
			// The Tag carries the zone. Cell 1 is the edit button and cell 2 the delete button;
			// gridZones_CellClick depends on those column indices.
			row.Tag = zone;

			row.Cells.Add(new GridCell("  " + zone.ToString()));
			row.Cells.Add(new GridCell()); // Edit button
			row.Cells.Add(new GridCell()); // Delete button

			// Set cell images and styles
			row.Cells[1].CellStyles.Default.Image = RibbonXMLReader.IconHelper("LayerEdit", 22);
			row.Cells[2].CellStyles.Default.Image = RibbonXMLReader.IconHelper("DeleteProduct", 22);

			gridZones.PrimaryGrid.Rows.Add(row);

			EnableEvents = before;
			return row;
		}
		#endregion grid

		/// <summary>
		/// Updates the next image.
		/// </summary>
		public void UpdateNextImage()
		{
			// Passes true while requirements remain unmet.
			parent.NextStatus(!allComplete);
		}

		#region apply rules
		/// <summary>
		/// Apply the Project settings to the control.
		/// </summary>
		public void ApplySettings(ApplicationSettings settings)
		{
			settings.ThemeAllControls(this);
			settings.ThemeSuperGridSmartRoom(gridZones);
			settings.ThemeSuperGridSmartRoom(gridRequirements);

			// The chained assignment sets both the label's and the panel's background.
			lblReqs.BackColor = BackColor = settings.PanelBackground;
			lblZones.BackColor = BackColor = settings.PanelBackground;
		}

		#endregion

		#region Requirements Grid Section

		/// <summary>
		/// Loads the requirements grid.
		/// </summary>
		public void LoadRequirementsGrid()
		{
			// Builds one row per requirement, tagged with its key and starting in the unmet state.
			// UpdateRequirementsGrid then sets the real states. ResizeGrid runs last because the
			// zone grid's height depends on how many requirement rows there are.
			bool before = EnableEvents;
			EnableEvents = false;

			gridRequirements.BegingUpdates();
			gridRequirements.PrimaryGrid.Rows.Clear();

			foreach (Tuple<string, string> item in GetRequirements(parent))
			{
				GridRow row = new GridRow();
				row.Tag = item.Item1;
				row.Cells.Add(new GridCell(" ") { InfoImage = global::IXRARIX.ControlsDesigner.Properties.Resources.error, InfoText = "Requirements Not Met" });
				row.Cells.Add(new GridCell(item.Item2));
				gridRequirements.PrimaryGrid.Rows.Add(row);
			}

			UpdateRequirementsGrid();

			gridRequirements.EndUpdates();
			EnableEvents = before;
			ResizeGrid();
		}

		/// <summary>
		/// Updates the requirements grid.
		/// </summary>
		public void UpdateRequirementsGrid()
		{
			// With no requirement rows, allComplete keeps its previous value. GetRequirements
			// returns no rows only when the parent or its config values are null.
			if (gridRequirements.PrimaryGrid.Rows.Count > 0)
			{
				// Without a room, designer or entity manager, the status is reported from the last
				// computed allComplete.
				if (parent.room == null || parent.designer == null || parent.designer.EntManager == null)
				{
					parent.NextStatus(!allComplete);
					return;
				}

				// Prep the Data
				bool controlZoneExists = false;
				bool dimmingZoneExists = false;
				bool daylightZoneExists = false;
				bool nonDimmingDaylightZoneExists = false;

				// A zone counts only if at least one of its recorded insert IDs is among this
				// room's products. insertIDsForZones is static, so zones recorded in other rooms
				// are present but fail this test.
				List<ProductInsert> roomInserts = parent.designer.EntManager.GetRoomProducts(parent.room);

				if (insertIDsForZones != null)
				{
					foreach (var zone in insertIDsForZones.Keys)
					{
						if (insertIDsForZones[zone].Count > 0)
						{
							bool containsControl = false;
							foreach (int ID in insertIDsForZones[zone])
							{
								if (roomInserts.FirstOrDefault(x => x.ID == ID) != null) // Not every room has a control, not all controls are in each zone
								{
									containsControl = true;
									break;
								}
							}

							if (containsControl)
							{
								controlZoneExists = true;

								// Daylight zones with Dimming "No" count as non-dimming daylight.
								// Other daylight zones count as both dimming and dimming daylight.
								// Non-daylight zones count as dimming unless Dimming is "No". For
								// example, a single daylight zone with "No" satisfies
								// non_dimming_daylight_zone and any_zone, but not dimming_zone.
								if (zone.Daylight)
								{
									if (zone.Dimming == "No")
									{
										nonDimmingDaylightZoneExists = true;
									}
									else
									{
										dimmingZoneExists = true;
										daylightZoneExists = true;
									}
								}
								else
								{
									if (zone.Dimming != "No")
									{
										dimmingZoneExists = true;
									}
								}
							}
						}
					} // End For Loop
				}


				// allComplete starts true and is cleared by any unmet row. Met rows are hidden, so
				// the grid shows only missing requirements. Any tag other than the three named
				// ones, such as "any_zone", is met by any control zone.
				allComplete = true;
				foreach (GridElement element in gridRequirements.PrimaryGrid.Rows)
				{
					GridRow row = element as GridRow;
					if (row != null)
					{
						string tag = row.Tag as string;
						if (tag != null && row.Cells.Count >= 1)
						{
							if (tag == "dimming_zone") // Check to see if a dimming zone exists
							{
								if (dimmingZoneExists)
								{
									row.Cells[0].InfoImage = Properties.Resources.check_16;
									row.Cells[0].InfoText = "Requirements Met";
									row.Visible = false;
								}
								else
								{
									row.Cells[0].InfoImage = Properties.Resources.error;
									row.Cells[0].InfoText = "Requirements Not Met";
									allComplete = false;
									row.Visible = true;
								}
							}

							else if (tag == "dimming_daylight_zone") // Check to see if a dimming daylight zone exists
							{
								if (daylightZoneExists)
								{
									row.Cells[0].InfoImage = Properties.Resources.check_16;
									row.Cells[0].InfoText = "Requirements Met";
									row.Visible = false;
								}
								else
								{
									row.Cells[0].InfoImage = Properties.Resources.error;
									row.Cells[0].InfoText = "Requirements Not Met";
									allComplete = false;
									row.Visible = true;
								}
							}

							else if (tag == "non_dimming_daylight_zone") // Check to see if a non-dimming daylight zone exists
							{
								if (nonDimmingDaylightZoneExists)
								{
									row.Cells[0].InfoImage = Properties.Resources.check_16;
									row.Cells[0].InfoText = "Requirements Met";
									row.Visible = false;
								}
								else
								{
									row.Cells[0].InfoImage = Properties.Resources.error;
									row.Cells[0].InfoText = "Requirements Not Met";
									allComplete = false;
									row.Visible = true;
								}
							}

							else if (controlZoneExists) // Check to see if a control zone exists
							{
								row.Cells[0].InfoImage = Properties.Resources.check_16;
								row.Cells[0].InfoText = "Requirements Met";
								row.Visible = false;
							}
							else
							{
								row.Cells[0].InfoImage = Properties.Resources.error;
								row.Cells[0].InfoText = "Requirements Not Met";
								allComplete = false;
								row.Visible = true;
							}
						}
					}
				}
			}

			parent.NextStatus(!allComplete);
		}

		#endregion

		/// <summary>
		/// Call this from outside when new products are placed into the room.
		/// Updates the status of the placed zones.
		/// </summary>
		public void UpdatePlacedZones()
		{
			// Re-evaluates the requirements against the room's current products.
			UpdateRequirementsGrid();
		}

		#region Zone placement
		/// <summary>
		/// The add row asks for a new zone and starts placing its power pack; a zone row's edit
		/// cell changes the zone and its delete cell removes it.
		/// </summary>
		private void gridZones_CellClick(object sender, GridCellClickEventArgs e)
		{
			// A click on the add row, whichever column is hit, starts a new zone. On a zone row,
			// only columns 1 and 2 act.
			GridRow row = e.GridCell?.GridRow;
			if (row == null || parent == null) return;
			ControlZone zone = row.Tag as ControlZone;
			if (zone == null)
			{
				frmControlZone dlg = new frmControlZone() { SwitchLeg = GetNextSwitchLeg() };
				if (dlg.ShowDialog(this) != DialogResult.OK) return;
				// The emergency flag comes from the dialog's Power value; the remaining lookup
				// flags are passed as false. Critical power changes which product GetProduct
				// returns. If there is no pack or no product, the user is warned and nothing is
				// placed.
				ReadJsonRules.smartRoom2PowerPack pack = Project.Instance.JsonRuleLookup.GetPowerPack(parent.selectedSolutionType, dlg.Dimming, dlg.Power == "Emergency", false, false, false, false);
				Product product = pack == null ? null : parent.GetProduct(pack.Catalog, dlg.Power == "Critical");
				if (product == null)
				{
					parent.designer.UI.ShowMessageBox("Power Pack", "No power pack fits this zone.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				additionalProd = string.IsNullOrWhiteSpace(pack.AdditionalCatalog) ? null : parent.GetProduct(pack.AdditionalCatalog);
				// The new zone is not yet in the grid. Its row is added only when the power pack
				// is actually placed, so cancelling placement leaves no row.
				zoneBeingPlaced = new ControlZone(dlg.SwitchLeg, dlg.Daylight, dlg.Dimming);
				PlaceProduct(product);
			}
			else if (e.GridCell.ColumnIndex == 1)
			{
				// Only the switch leg is preset in the dialog. The zone's daylight and dimming
				// values are replaced with whatever the dialog returns.
				frmControlZone dlg = new frmControlZone() { SwitchLeg = zone.SwitchLeg };
				if (dlg.ShowDialog(this) != DialogResult.OK) return;
				zone.SwitchLeg = dlg.SwitchLeg;
				zone.Daylight = dlg.Daylight;
				zone.Dimming = dlg.Dimming;
				row.Cells[0].Value = "  " + zone.ToString();
				UpdateRequirementsGrid();
			}
			else if (e.GridCell.ColumnIndex == 2)
			{
				// Removing the zone's insert IDs from the static map means its inserts no longer
				// count toward requirements.
				gridZones.PrimaryGrid.Rows.Remove(row);
				insertIDsForZones?.Remove(zone);
				UpdateRequirementsGrid();
			}
		}

		private void PlaceProduct(Product product)
		{
			// Arms the wait state before starting the command so that UpdateAfterInsertPlaced can
			// recognise the insert. The cast requires the parent's designer to be an
			// OpenGLDesigner; any other type throws InvalidCastException.
			waitingToPlaceShunt = true;
			expectedPlaceProductID = product.ID;
			OpenGLDesigner.Commands.PlaceOrientProduct command = new OpenGLDesigner.Commands.PlaceOrientProduct((OpenGLDesigner.OpenGLDesigner)parent.designer);
			command.product = product;
			parent.designer.StartCommand(command);
		}

		/// <summary>
		/// A placed power pack joins the zone being placed (its row is added with the first one);
		/// the pack's additional product is placed next.
		/// </summary>
		public void UpdateAfterInsertPlaced(ProductInsert insert)
		{
			// Inserts that arrive while nothing is awaited, or that belong to a different product,
			// are ignored.
			if (!waitingToPlaceShunt || insert == null || insert.ProductID != expectedPlaceProductID || zoneBeingPlaced == null) return;
			waitingToPlaceShunt = false;
			if (insertIDsForZones == null) insertIDsForZones = new Dictionary<ControlZone, HashSet<int>>();
			// Only the first insert for a zone creates its row. The additional product's insert is
			// added to the same set, because zoneBeingPlaced stays unchanged.
			if (!insertIDsForZones.ContainsKey(zoneBeingPlaced))
			{
				insertIDsForZones[zoneBeingPlaced] = new HashSet<int>();
				CreateRow(zoneBeingPlaced);
			}
			insertIDsForZones[zoneBeingPlaced].Add(insert.ID);
			insert.UpdateAttribute("SwitchZone", zoneBeingPlaced.SwitchLeg);
			// additionalProd is cleared before placing, so it is placed only once. PlaceProduct
			// re-arms the wait with that product's ID. A pack with an additional catalog therefore
			// ends up with two insert IDs under one zone row.
			if (additionalProd != null)
			{
				Product next = additionalProd;
				additionalProd = null;
				PlaceProduct(next);
			}
			UpdateRequirementsGrid();
		}
		#endregion

		#region Statics
		/// <summary>
		/// A flag counts only when its value is exactly the string "True". For example,
		/// manual_dimming "True" with dl_switching "False" yields only dimming_zone. If no flag is
		/// set, the single any_zone requirement is returned instead.
		/// </summary>
		public static List<Tuple<string, string>> GetRequirements(BaseSmartRoomPanel parent)
		{
			List<Tuple<string, string>> returned = new List<Tuple<string, string>>();

			if (parent == null) return returned;
			if (parent.selectedRoomTypeConfigValues == null) return returned;

			if (parent.selectedRoomTypeConfigValues.ContainsKey("manual_dimming") && parent.selectedRoomTypeConfigValues["manual_dimming"] == "True")
				returned.Add(new Tuple<string, string>("dimming_zone", "Dimming Zone"));
			if (parent.selectedRoomTypeConfigValues.ContainsKey("dl_dimming") && parent.selectedRoomTypeConfigValues["dl_dimming"] == "True")
				returned.Add(new Tuple<string, string>("dimming_daylight_zone", "Dimming Daylight Zone"));
			if (parent.selectedRoomTypeConfigValues.ContainsKey("dl_switching") && parent.selectedRoomTypeConfigValues["dl_switching"] == "True")
				returned.Add(new Tuple<string, string>("non_dimming_daylight_zone", "Non-Dimming Daylight Zone"));

			if (returned.Count <= 0) returned.Add(new Tuple<string, string>("any_zone", "At Least 1 Zone"));

			return returned;
		}
		#endregion
		
		private void ResizeGrid()
		{
			// For example, with Height 492, gridZones at Y 24 and two requirement rows, the new
			// height is 492 - 24 - 62 - 25 = 381.
			gridZones.Size = new System.Drawing.Size(gridZones.Width, Height - gridZones.Location.Y - gridRequirements.PrimaryGrid.Rows.Count * 31 - 25); // 31: row height + 1 for borders, 25: 13 above & 12 below
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container when it exists, then the base control.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer Generated Code

		/// <summary>
		/// Initializes the component.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblReqs = new DevComponents.DotNetBar.LabelX();
			this.gridZones = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
			this.colZone = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colEdit = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colDelete = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.tblGrids = new System.Windows.Forms.TableLayoutPanel();
			this.lblZones = new DevComponents.DotNetBar.LabelX();
			this.gridRequirements = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
			this.colDone = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.colReq = new DevComponents.DotNetBar.SuperGrid.GridColumn();
			this.tblGrids.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblReqs
			// 
			this.lblReqs.AutoSize = true;
			// 
			// 
			// 
			this.lblReqs.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblReqs.Location = new System.Drawing.Point(3, 373);
			this.lblReqs.Name = "lblReqs";
			this.lblReqs.Size = new System.Drawing.Size(122, 18);
			this.lblReqs.TabIndex = 9;
			this.lblReqs.Text = "Missing Requirements:";
			// 
			// gridZones
			// 
			this.gridZones.BackColor = System.Drawing.Color.White;
			this.gridZones.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridZones.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
			this.gridZones.ForeColor = System.Drawing.Color.Black;
			this.gridZones.LicenseKey = "YOUR-LICENSE-KEY";
			this.gridZones.Location = new System.Drawing.Point(0, 24);
			this.gridZones.Margin = new System.Windows.Forms.Padding(0);
			this.gridZones.Name = "gridZones";
			// 
			// 
			// 
			this.gridZones.PrimaryGrid.AllowEdit = false;
			// 
			// 
			// 
			this.gridZones.PrimaryGrid.ColumnHeader.Visible = false;
			this.gridZones.PrimaryGrid.Columns.Add(this.colZone);
			this.gridZones.PrimaryGrid.Columns.Add(this.colEdit);
			this.gridZones.PrimaryGrid.Columns.Add(this.colDelete);
			this.gridZones.PrimaryGrid.DefaultRowHeight = 65;
			this.gridZones.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.FirstVisible;
			this.gridZones.PrimaryGrid.MultiSelect = false;
			this.gridZones.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Cell;
			this.gridZones.PrimaryGrid.ShowColumnHeader = false;
			this.gridZones.PrimaryGrid.ShowRowDirtyMarker = false;
			this.gridZones.PrimaryGrid.ShowRowHeaders = false;
			this.gridZones.Size = new System.Drawing.Size(335, 346);
			this.gridZones.TabIndex = 10;
			// 
			// colZone
			// 
			this.colZone.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
			// 
			// 
			// 
			this.colZone.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
			this.colZone.CellStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
			this.colZone.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
			this.colZone.CellStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
			// 
			// 
			// 
			this.colZone.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
			this.colZone.Name = "Zone";
			// 
			// colEdit
			// 
			this.colEdit.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.None;
			// 
			// 
			// 
			this.colEdit.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
			this.colEdit.MinimumWidth = 34;
			this.colEdit.Name = "";
			this.colEdit.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.None;
			this.colEdit.Width = 34;
			// 
			// colDelete
			// 
			this.colDelete.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.None;
			// 
			// 
			// 
			this.colDelete.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
			this.colDelete.MinimumWidth = 34;
			this.colDelete.Name = "";
			this.colDelete.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.None;
			this.colDelete.Width = 34;
			// 
			// tblGrids
			// 
			this.tblGrids.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tblGrids.ColumnCount = 1;
			this.tblGrids.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblGrids.Controls.Add(this.lblZones, 0, 0);
			this.tblGrids.Controls.Add(this.gridZones, 0, 1);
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
			// lblZones
			// 
			this.lblZones.AutoSize = true;
			// 
			// 
			// 
			this.lblZones.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblZones.Location = new System.Drawing.Point(0, 3);
			this.lblZones.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.lblZones.Name = "lblZones";
			this.lblZones.Size = new System.Drawing.Size(80, 18);
			this.lblZones.TabIndex = 12;
			this.lblZones.Text = "Control Zones:";
			// 
			// gridRequirements
			// 
			this.gridRequirements.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gridRequirements.BackColor = System.Drawing.Color.White;
			this.gridRequirements.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
			this.gridRequirements.ForeColor = System.Drawing.Color.Black;
			this.gridRequirements.LicenseKey = "YOUR-LICENSE-KEY";
			this.gridRequirements.Location = new System.Drawing.Point(0, 394);
			this.gridRequirements.Margin = new System.Windows.Forms.Padding(0);
			this.gridRequirements.Name = "gridRequirements";
			// 
			// 
			// 
			this.gridRequirements.PrimaryGrid.AllowEdit = false;
			this.gridRequirements.PrimaryGrid.AllowSelection = false;
			this.gridRequirements.PrimaryGrid.ColumnHeader.Visible = false;
			this.gridRequirements.PrimaryGrid.Columns.Add(this.colDone);
			this.gridRequirements.PrimaryGrid.Columns.Add(this.colReq);
			this.gridRequirements.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.FirstVisible;
			this.gridRequirements.PrimaryGrid.MultiSelect = false;
			this.gridRequirements.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Cell;
			this.gridRequirements.PrimaryGrid.ShowColumnHeader = false;
			this.gridRequirements.PrimaryGrid.ShowRowDirtyMarker = false;
			this.gridRequirements.PrimaryGrid.ShowRowHeaders = false;
			this.gridRequirements.Size = new System.Drawing.Size(335, 89);
			this.gridRequirements.TabIndex = 11;
			// 
			// 
			// 
			this.gridRequirements.PrimaryGrid.DefaultVisualStyles.GridPanelStyle.BorderPattern.All = ((DevComponents.DotNetBar.SuperGrid.Style.LinePattern)(-2));
			// 
			// colDone
			// 
			this.colDone.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.None;
			// 
			// 
			// 
			this.colDone.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
			// 
			// 
			// 
			this.colDone.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
			this.colDone.MinimumWidth = 25;
			this.colDone.Name = "";
			this.colDone.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.None;
			this.colDone.Width = 25;
			// 
			// colReq
			// 
			this.colReq.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
			// 
			// 
			// 
			this.colReq.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
			this.colReq.CellStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
			this.colReq.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
			// 
			// 
			// 
			this.colReq.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
			this.colReq.Name = "Requirement";
			// 
			// SmartRoomSubPowerPacks
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.tblGrids);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ForeColor = System.Drawing.Color.Black;
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "SmartRoomSubPowerPacks";
			this.Size = new System.Drawing.Size(335, 492);
			this.tblGrids.ResumeLayout(false);
			this.tblGrids.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		#region Designer Components
		/// <summary>
		/// InitializeComponent does not assign this field, so Dispose's null check skips it.
		/// </summary>
		private IContainer components;
		private LabelX lblReqs;
		/// <summary>
		/// Holds the add row followed by one row per zone.
		/// </summary>
		private SuperGridControl gridZones;
		private GridColumn colZone;
		private GridColumn colEdit;
		private GridColumn colDelete;
		private System.Windows.Forms.TableLayoutPanel tblGrids;
		/// <summary>
		/// Holds one row per requirement, with met rows hidden.
		/// </summary>
		private SuperGridControl gridRequirements;
		private GridColumn colDone;
		private GridColumn colReq;
		private LabelX lblZones;
		#endregion
	}
}
