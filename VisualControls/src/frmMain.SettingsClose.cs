/*
 * Handles the closing of the settings backstage, plus the shortcut editor and smart-connect grid
 * it uses. SettingsClosed commits pending edits (the selected shortcut, smart-connect rules and
 * smart-room data). It then compares values captured in the before-fields with the current user
 * settings to pick which costly refreshes to run, reloads RF properties through a protobuf-net
 * type model, copies edited shortcuts from list view tags into the settings, and saves.
 * LoadShortCuts fills the key and modifier combos and the list, whose item tags hold the working
 * Shortcut objects that SaveKeyToListview and WarnDuplicateKey check for clashes. UpdateTheme
 * rebuilds tabs and panels, and the last two methods build the smart-connect grid's menu and
 * columns.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Audits;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using static IXRARIX.BaseDesigner.Information.ReadJsonRules;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.BaseDesigner.ScheduleDesigner;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Common.Extensions;
using IXRARIX.Common.WindowsControls;
using IXRARIX.ControlsDesigner.Schedule;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using static IXRARIX.Project.ApplicationSettings;
using IXRARIX.SubmittalGenerator;
using Newtonsoft.Json;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using VisualControls.SidePanels;
using Shortcut = IXRARIX.BaseDesigner.Commands.Shortcut;

namespace VisualControls
{
	/// <summary>
	/// Root user interface of the application. Most of the UI is contained within a sequence of <see cref="DevComponents.DotNetBar.TabItem"/>
	/// objects inside the <see cref="tabStrip1"/> control.
	/// </summary>
	public partial class frmMain : DevComponents.DotNetBar.RibbonForm
	{ 
		#region private methods
		/// <summary>
		/// Called when Settings is closed
		/// </summary>
		private void SettingsClosed()
		{
			// handle weirdness
			if (settingsClosing)
			{
				// Reentry guard: a call that arrives while a close is already running drops any
				// pending reopen request and returns, so the commit steps below run once per
				// close.
				settingsOpenAfterClose = false;
				return;
			}
			// Set before any commit step so that nested calls triggered by the work below hit the
			// guard; it is cleared near the end, just before a pending reopen is honored.
			settingsClosing = true;

			// unregister from events
			EnableSettingBackstageEvents = false;

			// tell the users that they can display warnings of wires crossing zones again
			SmartConnect.RefreshWireSettings = true;
			ConnectProduct2.RefreshWireSettings = true;

			// Commit the currentShortcutItem first
			SaveKeyToListview();

			// Commit the smartConnect rules
			SaveCurrentSmartConnectRules();

			// Commit the smartRoom rules
			SaveCurrentSmartRoomData();

			// handle rf buttons in each document
			if (layoutForm != null && layoutForm.rfOnlyBtns != null)
			{
				// Shows or hides every RF-only ribbon button of the layout form to match the RF
				// feature setting.
				foreach (ButtonItem bi in layoutForm.rfOnlyBtns)
				{
					bi.Visible = settings.User.EnableRFFeatures;
				}
			}

			// do stuff
			if (ActiveDesigner != null)
			{
				// Returns the active designer to the default scene before its view manager panel
				// is refreshed.
				ActiveDesigner.ChangeScene(IXRARIX.BaseDesigner.ViewModifier.Scenes.Default);
				// SPR00025985
				UI_UpdateViewManagerPanel();
			}

			if (IXRARIX.Project.Project.Instance.settings.User.EnableRFFeatures)
			{
				string path = IXRARIX.Project.Project.Instance.Properties.ProjectDataPath;

				// A fresh protobuf-net type model is built, and each manager registers its meta
				// info at the version stored in the project properties, or at the type's current
				// version where none is stored; the RF file is then read through this model.
				RuntimeTypeModel model = TypeModel.Create();
				IXRARIX.BaseDesigner.EntityManager.EntityManager.DefineEntityMetaInfo(model, IXRARIX.Project.Project.Instance.Properties.Versioning.EntityManager);
				IXRARIX.BaseDesigner.Information.Connection.DefineConnectionMetaInfo(model, IXRARIX.Project.Project.Instance.Properties.Versioning.ConnectionManager);
				IXRARIX.Project.ZoneController.DefineZoneManagerMetaInfo(model, IXRARIX.Project.Project.Instance.Properties.Versioning.ZoneManager);
				IXRARIX.Project.ProductManager.DefineProductMetaInfo(model, IXRARIX.Project.Project.Instance.Properties.Versioning.ProductManager);
				IXRARIX.BaseDesigner.Project.PartialXMLExportManager.DefineMetaInfo(model, IXRARIX.BaseDesigner.Project.PartialXMLExportManager.CurrentProtoVersion);
				IXRARIX.Project.UniqueDisplayID.DefineUniqueDisplayIDMetaInfo(model, IXRARIX.Project.UniqueDisplayID.CurrentVersion);
				IXRARIX.BaseDesigner.Project.SwitchPlateManager.DefineMetaInfo(model, IXRARIX.BaseDesigner.Project.SwitchPlateManager.CurrentProtoVersion);
				IXRARIX.BaseDesigner.RadioFrequency.RFPropertiesManager.DefineMetaInfo(model, IXRARIX.BaseDesigner.RadioFrequency.RFPropertiesManager.CurrentProtoVersion);
				IXRARIX.Project.SOODataManager.DefineMetaInfo(model, IXRARIX.Project.SOODataManager.CurrentProtoVersion);
				IXRARIX.BaseDesigner.Project.PhaseController.DefinePhaseMetaInfo(model, IXRARIX.BaseDesigner.Project.PhaseController.CurrentVersion);

				// An empty manager is assigned first, so RFProperties is non-null and gets
				// initialized even when no saved file exists.
				IXRARIX.Project.Project.Instance.RFProperties = new IXRARIX.BaseDesigner.RadioFrequency.RFPropertiesManager();

				// The file name is appended to ProjectDataPath with no separator added, so the
				// path must already end in one.
				string filename = path + IXRARIX.BaseDesigner.RadioFrequency.RFPropertiesManager.SaveFilename;
				if (IXRARIX.Project.Project.Instance.settings.User.EnableRFFeatures && File.Exists(filename))
				{
					try
					{
						IXRARIX.Project.Project.Instance.RFProperties = IXRARIX.Project.ProtobufHelper<IXRARIX.BaseDesigner.RadioFrequency.RFPropertiesManager>.FileToObject(filename, model);
					}
					catch (Exception e)
					{
						// A failed read falls back to a new empty manager and reports the error
						// instead of keeping a partly read object.
						IXRARIX.Project.Project.Instance.RFProperties = new IXRARIX.BaseDesigner.RadioFrequency.RFPropertiesManager();
						UI.HandleError("Unable to open project RF manager", e);
					}
				}

				// Initialize runs on whichever manager is now assigned, whether it was loaded from
				// the file or newly created.
				IXRARIX.Project.Project.Instance.RFProperties.Initialize();
			}
			else
			{
				// With RF disabled, the project still gets an empty manager, which replaces any RF
				// data loaded earlier.
				IXRARIX.Project.Project.Instance.RFProperties = new IXRARIX.BaseDesigner.RadioFrequency.RFPropertiesManager();
			}

			#region Refresh Symbols & Riser rebuild

			// beforeBlockStyle holds the block-style flag captured earlier; symbols are
			// regenerated only when the user toggled it, because that work touches every product
			// in every layout or symbol group designer.
			if (beforeBlockStyle != settings.User.UseCADStyleBlocks)
			{
				// Yea - it's slow but it's correct
				IXRARIX.Project.Project.Instance.ProductSchedule.RegenerateAllSymbols();

				foreach (BaseDesignerData des in IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
				{
					// Labels are shown only for non-CAD-style blocks: UseCADStyleBlocks true gives
					// ShowProductLabels false.
					des.EntMgr.ShowProductLabels = !settings.User.UseCADStyleBlocks;
					foreach (ProductInsert pi in des.EntMgr.Products)
					{
						// Every product is flagged so that CheckProductsForRefreshFlag rebuilds
						// its symbol; connection end points are then updated for this designer's
						// ID.
						pi.refreshSymbol = true;
					}

					des.EntMgr.CheckProductsForRefreshFlag();
					IXRARIX.Project.Project.Instance.Connections.UpdateConnectionEndPoints(des.ID);
				}

				// Clear flags for rebuilding schedule images
				scheduleForm.ClearSavedImages();
			}

			// Risers are regenerated on every close, whether or not the block style changed.
			IXRARIX.Project.Project.Instance.RiserManager.GenerateAllRisers();
			#endregion

			#region Generate Audits if pref changed
			// Audits are regenerated only when the disabled set differs. For example, before {A,B}
			// and now {A,C} have equal counts, but B is missing, so they regenerate; before {A}
			// and now {A,B} differ in count.
			if (beforeIgnoredAudits.Count() != settings.User.DisabledAudits.Count() ||
				!beforeIgnoredAudits.All(settings.User.DisabledAudits.Contains))
			{
				AuditManager.GenerateAuditInstances(settings);
			}
			#endregion

			#region refresh Shortcuts
			// Copies each edited key from a list view tag back into the project shortcut with the
			// same name; the inner loop stops at the first name match whose tag is a Shortcut.
			foreach (ListViewItem lvi in listShortcuts.Items)
			{
				foreach (IXRARIX.BaseDesigner.Commands.Shortcut shortcut in IXRARIX.Project.Project.Instance.settings.ShortCuts.Shortcuts)
				{
					if (lvi.Text == shortcut.Name)
					{
						Shortcut tagSh = lvi.Tag as Shortcut;
						if (tagSh != null)
						{
							shortcut.Key = tagSh.Key;
							shortcut.KeyModifier = tagSh.KeyModifier;
							break;
						}
					}
				}
			}
			#endregion

			// The timer takes milliseconds while the setting is in minutes: 5 becomes 5 * 60 *
			// 1000 = 300000, and the cast drops any fraction.
			autoSaveTimer.Interval = (int)(settings.User.AutosaveInterval * 60 * 1000);

			#region Anti Alias comparison check
			bool showAntiAliasChange = false;
			if (beforeAntiAlias != settings.User.AntiAlias)
			{
				showAntiAliasChange = true;
			}
			#endregion

			if (ActiveDesigner != null)
			{
				if (showAntiAliasChange)
				{
					// The restart notice goes through the active designer's UI, so it is shown
					// only when a designer is active.
					ActiveDesigner.UI.ShowMessageBox("Restart", "These changes require a program restart.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				}
				#region Update & Activate ShortCut keys // Toolbar views
				// Keys are applied to the active designer's commands before that designer is
				// reactivated.
				IXRARIX.Project.Project.Instance.settings.ShortCuts.ApplyShorcutKeys(ActiveDesigner.CMDController.GetCommands());
				ActiveDesigner.ActivateDesigner();
				#endregion
			}

			// Saving comes after every setting and shortcut update above, so the stored settings
			// include them.
			SaveSettings();

			// re-register from events
			EnableSettingBackstageEvents = true;
			ToggleOnImg = null ;
			ToggleOffImg = null; 
			settingsClosing = false;
			// A reopen requested while this close ran is honored only now, after the guard flag is
			// cleared, so SettingsOpened does not overlap the close.
			if (settingsOpenAfterClose)
			{
				settingsOpenAfterClose = false;
				SettingsOpened();
			}
		}
		/// <summary>
		/// Redistribute images when theme changes
		/// </summary>
		private void UpdateTheme()
		{
			UI.AddLogEntry("", "ThemeChanged", "");
			UI.AppCenterAddLogEntry("ThemeChanged", "User Settings");
			// Child forms are closed and, below, all tabs are cleared so that designers rebuild
			// their tabs with the new icon set.
			this.CloseChildForms();
			// A non-null active designer is replaced by layoutForm; a null one stays null.
			ActiveDesigner = ActiveDesigner == null ? null : layoutForm;

			// Update the ProjectExplorer tree with the new icons.
			projectExplorer1.RefreshIconSet();

			// All designers can drop their current associations
			this.tabStrip1.Tabs.Clear();
			
			projectExplorer1.UpdateProjectExplorer(this);
			List<BaseDesignerData> designers = IXRARIX.Project.Project.Instance.GetLayoutDesignerData();
			// Because the tabs were cleared above, the first layout designer is activated again;
			// with no layouts, nothing is activated.
			if (designers != null && designers.Count() > 0)
			{
				projectExplorer1.ActivateDesignerForData(designers.First(), false);				
			}			

			if (ActiveDesigner != null)
			{
				// Tell all of the smart controls to pickup the new colors
				if (ActiveDesigner.PropertyPanel != null)
				{
					// Each panel re-reads its colors from settings and is skipped when null.
					ActiveDesigner.PropertyPanel.ApplyUserSettings(settings);
				}
				if (ActiveDesigner.LayersPanel != null)
				{
					ActiveDesigner.LayersPanel.ApplyUserSettings(settings);
				}

				// Set audit correction colors for instance of AuditCorrectionPanel
				if (ActiveDesigner.AuditCorrectPanel != null)
				{
					ActiveDesigner.AuditCorrectPanel.ApplyUserSettings(settings);
				}
				if (projectExplorer1 != null)
				{
					projectExplorer1.ApplyUserSettings(settings);
				}
				if (ActiveDesigner.ToolBoxPanel != null)
				{
					ActiveDesigner.ToolBoxPanel.ApplyUserSettings(settings);
				}
			}

			initializedSettings = false;	// force designer to revert back to property panel
		}

		private void LoadShortCuts()
		{
			// DropDownList allows only listed values, so each combo's Text is one of the strings
			// added here, which the Enum.Parse calls elsewhere rely on.
			cmbShortcutKey.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbShortcutModifier.DropDownStyle = ComboBoxStyle.DropDownList;

			// The leading empty entry means no key.
			cmbShortcutKey.Items.Add("");
			cmbShortcutKey.Items.AddRange(GetAlphaChars());
			cmbShortcutKey.Items.AddRange(GetSpecialKeys());
			cmbShortcutKey.Items.AddRange(GetFunctionKeys());

			// The enum member named none is listed as an empty string; SaveKeyToListview maps an
			// empty modifier back to none and passes other names to Enum.Parse.
			foreach (object o in Enum.GetValues(typeof(IXRARIX.BaseDesigner.Commands.Shortcut.KeyboardModifiers)))
			{
				if (o.ToString() == "none")
				{
					cmbShortcutModifier.Items.Add("");
					continue;
				}
				cmbShortcutModifier.Items.Add(o.ToString());
			}

			// BeginUpdate and EndUpdate suspend repainting while the list is rebuilt.
			listShortcuts.BeginUpdate();
			listShortcuts.Items.Clear();
			foreach (IXRARIX.BaseDesigner.Commands.Shortcut shortcut in IXRARIX.Project.Project.Instance.settings.ShortCuts.Shortcuts)
			{
				// Column 0 holds the shortcut name and column 1 the formatted key that duplicate
				// checks compare against; the tag holds the Clone result, which edits change until
				// SettingsClosed copies them into the settings.
				ListViewItem lvi = new ListViewItem(shortcut.Name);
				lvi.SubItems.Add(BaseShortcutController.GetKeyString(shortcut));
				lvi.Tag = shortcut.Clone();
				listShortcuts.Items.Add(lvi);
			}
			listShortcuts.EndUpdate();
		}
		private string[] GetAlphaChars()
		{
			List<string> output = new List<string>();
			// Yields the 26 strings A through Z.
			for (int i = 65; i <= 90; i++)	// A-Z
			{
				output.Add(((char)i).ToString());				
			}
			return output.ToArray();
		}
		private string[] GetFunctionKeys()
		{
			List<string> output = new List<string>();
			// Yields F1 through F12.
			for (int i = 1; i <= 12; i++)
			{
				output.Add(string.Format("F{0}", i.ToString()));
			}
			return output.ToArray();
		}
		private string[] GetSpecialKeys()
		{
			return new string[] { "+", "-", "<", ">", "BACKSPACE", "DELETE", "END", "ENTER", "ESCAPE", "HOME", "INSERT", "PAGEDOWN", "PAGEUP", "SPACE" };
		}

		protected void WarnDuplicateKey()
		{
			// Does nothing while the editor is being filled by code or is disabled.
			if (isShortcutUpdating || !cmbShortcutKey.Enabled)
				return;

			if (currentShortcutItem != null)
			{
				// An empty modifier combo means none; any other text must name an enum member, or
				// Enum.Parse throws.
				Shortcut.KeyboardModifiers key = Shortcut.KeyboardModifiers.none;
				if (!string.IsNullOrEmpty(cmbShortcutModifier.Text))
					key = (Shortcut.KeyboardModifiers)Enum.Parse(typeof(Shortcut.KeyboardModifiers), cmbShortcutModifier.Text);

				// A throwaway Shortcut with empty name fields only formats the chosen key the same
				// way the key column is formatted, so the two strings compare directly.
				string newKey = BaseShortcutController.GetKeyString(new Shortcut("", "", cmbShortcutKey.Text, key));

				// Begin Clear
				labelX4.Text = "";
				// The label is cleared first so that a previous warning disappears when the new
				// key has no clash; red is set for any message that follows.
				labelX4.ForeColor = System.Drawing.Color.Red;
				// End  Clear

				foreach (ListViewItem lvi in listShortcuts.Items)
				{
					// A clash is a non-empty key string equal to another item's key column; the
					// current item is skipped by name, and only the first clash found is reported.
					if (!string.IsNullOrEmpty(newKey) && lvi.SubItems[1].Text == newKey && lvi.Text != currentShortcutItem.Text)
					{
						Shortcut sc = IXRARIX.Project.Project.Instance.settings.ShortCuts.GetShortcutByName(lvi.Text);
						if (sc != null)
						{
							// The wording matches SaveKeyToListview: an editable clash loses its
							// key, while a non-editable one blocks the change.
							if (sc.Editable)
							{
								// Messgage system
								labelX4.Text = "*** Warning: Duplicate macro for " + lvi.Text + " will be deleted. ***";
								return;
							}
							else
							{
								labelX4.Text = "*** Warning: Duplicate macro exists for " + lvi.Text + " and is not editable. ***";
								return;
							}
						}
					}
				}
			}
		}

		private void EnableKeyEditer(bool en)
		{
			labelX1.Enabled = en;
			labelX2.Enabled = en;
			lblKey.Enabled = en;
			lblModifier.Enabled = en;
			cmbShortcutKey.Enabled = en;
			cmbShortcutModifier.Enabled = en;
		}

		private void SaveKeyToListview()
		{
			// Uses the same guards as WarnDuplicateKey, so a key is committed only from a user
			// edit in an enabled editor.
			if (isShortcutUpdating || !cmbShortcutKey.Enabled)
				return;

			if (currentShortcutItem != null)
			{
				string newKey = "";
				bool dup = false;
				Shortcut.KeyboardModifiers key = Shortcut.KeyboardModifiers.none;
				if (!string.IsNullOrEmpty(cmbShortcutModifier.Text))
					key = (Shortcut.KeyboardModifiers)Enum.Parse(typeof(Shortcut.KeyboardModifiers), cmbShortcutModifier.Text);

				newKey = BaseShortcutController.GetKeyString(new Shortcut("", "", cmbShortcutKey.Text, key));

				foreach (ListViewItem lvi in listShortcuts.Items)
				{
					// Finds the first other item already using the key. If it is editable, its key
					// column and tag are blanked so the key moves to the current item; if not, dup
					// stops the commit and the current item keeps its old key.
					if (!string.IsNullOrEmpty(newKey) && lvi.SubItems[1].Text == newKey && lvi.Text != currentShortcutItem.Text)
					{
						Shortcut sc = IXRARIX.Project.Project.Instance.settings.ShortCuts.GetShortcutByName(lvi.Text);
						if (sc != null)
						{
							if (sc.Editable)
							{
								lvi.SubItems[1].Text = "";
								// The tag gets an empty Shortcut rather than null, so the refresh
								// in SettingsClosed copies an empty key into that project
								// shortcut.
								lvi.Tag = new Shortcut("", "", "", IXRARIX.BaseDesigner.Commands.Shortcut.KeyboardModifiers.none);
								break;
							}
							else
							{
								dup = true;
								break;
							}
						}
					}
				}

				if (dup)
					return;

				// Perform change related to duplicate key.

				Shortcut sh = (Shortcut)currentShortcutItem.Tag;
				// The current item's tag is edited in place and its key column is reformatted from
				// it, keeping column and tag in step.
				sh.Key = cmbShortcutKey.Text;
				if (cmbShortcutModifier.Text == "")
				{
					sh.KeyModifier = IXRARIX.BaseDesigner.Commands.Shortcut.KeyboardModifiers.none;
				}
				else
				{
					object oKey = Enum.Parse(typeof(Shortcut.KeyboardModifiers), cmbShortcutModifier.Text);
					sh.KeyModifier = (Shortcut.KeyboardModifiers)oKey;
				}
				currentShortcutItem.SubItems[1].Text = BaseShortcutController.GetKeyString(sh);
				currentShortcutItem.Tag = sh;
			}
		}

		/// <summary>
		/// Saves the current smart room data to file before the settings window is closed.
		/// </summary>
		private void SaveCurrentSmartRoomData()
		{
			// The working list is copied into a new list and saved, then the data is read back
			// from file so the lookup matches what was written.
			IXRARIX.Project.Project.Instance.JsonRuleLookup.smartRoomUserTypes = new List<SmartRoomData>(currentSmartRoomData);
			IXRARIX.Project.Project.Instance.JsonRuleLookup.SaveSmartRoomUserTypes();

			// Reload the smart room data as it may have been modified by the user.
			IXRARIX.Project.Project.Instance.JsonRuleLookup.ReadJsonSmartRooms();
		}

		/// <summary>
		/// Saves the current smart connect rules to file before the settings window is closed.
		/// </summary>
		private void SaveCurrentSmartConnectRules()
		{
			// Uses the same copy-then-save as the smart-room data, without reading the rules back.
			IXRARIX.Project.Project.Instance.JsonRuleLookup.smartConnectUserDefaultRules = new List<SmartConnectRow>(currentSmartConnectRules);
			IXRARIX.Project.Project.Instance.JsonRuleLookup.SaveSmartConnectUserRules();
		}

		private void SetupSmartConnectCellContextMenu()
		{
			// Builds a one-entry menu: the delete item sits under a popup parent item, which sits
			// on a context menu bar added to the form's controls.
			btnSCDeleteRowMenuItem = new ButtonItem("btnSCDeleteRowMenuItem");
			btnSCDeleteRowMenuItem.Size = new Size(214, 30);
			btnSCDeleteRowMenuItem.Text = "Delete Rules";
			btnSCDeleteRowMenuItem.Image = RibbonXMLReader.IconHelper("SOORowDelete", 16);

			cell_SCContextMenu = new ButtonItem("cell_SCContextMenu");
			cell_SCContextMenu.AutoExpandOnClick = true;
			cell_SCContextMenu.SubItems.AddRange(new BaseItem[] { btnSCDeleteRowMenuItem });

			cell_SCContextMenuBar = new ContextMenuBar();
			((System.ComponentModel.ISupportInitialize)(this.cell_SCContextMenuBar)).BeginInit();
			cell_SCContextMenuBar.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			cell_SCContextMenuBar.IsMaximized = false;
			cell_SCContextMenuBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] { cell_SCContextMenu });
			cell_SCContextMenuBar.Location = new System.Drawing.Point(4, 604);
			cell_SCContextMenuBar.Margin = new System.Windows.Forms.Padding(4);
			cell_SCContextMenuBar.Name = "cell_SCContextMenuBar";
			cell_SCContextMenuBar.Size = new System.Drawing.Size(441, 28);
			cell_SCContextMenuBar.Stretch = true;
			cell_SCContextMenuBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			cell_SCContextMenuBar.TabStop = false;

			this.Controls.Add(cell_SCContextMenuBar);
		}

		private void InitializeSmartConnectColumns()
		{
			if (gridSmartConnect == null)
			{
				return;
			}
			// Retrieve the primary grid.
			GridPanel panel = gridSmartConnect.PrimaryGrid;

			// All rebuilding happens between BegingUpdates and EndUpdates; the early return above
			// skips both when the grid is missing.
			ControlHelper.BegingUpdates(gridSmartConnect);

			SCHideDropdown();

			// Clear out any old columns and rows that have been added to the grid.
			panel.Columns.Clear();
			// Rows are cleared along with the columns, so existing rule rows must be added again
			// after this call.
			panel.Rows.Clear();

			// Create and setup new Columns to be placed inside of the grid.
			GridColumn nameCol = new GridColumn("Catalog 1");
			nameCol.Tag = null; // not editable

			nameCol.DisplayIndex = 0;
			nameCol.ColumnSortMode = ColumnSortMode.None;
			nameCol.AutoSizeMode = ColumnAutoSizeMode.None;
			nameCol.ResizeMode = ColumnResizeMode.Auto;

			// One Padding instance is shared by the header and cell styles of all three columns.
			DevComponents.DotNetBar.SuperGrid.Style.Padding p = new DevComponents.DotNetBar.SuperGrid.Style.Padding();
			p.Bottom = 0;
			p.Left = 2;
			p.Right = 2;
			p.Top = 2;
			nameCol.HeaderStyles.Default.Margin = p;
			nameCol.CellStyles.Default.Margin = p;

			nameCol.HeaderStyles.Default.AllowMultiLine = Tbool.True;
			nameCol.HeaderStyles.Default.Alignment = Alignment.MiddleCenter;
			nameCol.CellStyles.Default.Alignment = Alignment.MiddleLeft;
			// Fill overrides the None set above, so the columns share the grid width.
			nameCol.AutoSizeMode = ColumnAutoSizeMode.Fill;
			panel.Columns.Add(nameCol);

			//-----------------------------------------------
			GridColumn catalog2Col = new GridColumn("Catalog 2");
			catalog2Col.Tag = null; // not editable

			catalog2Col.DisplayIndex = 0;
			catalog2Col.ColumnSortMode = ColumnSortMode.None;
			catalog2Col.AutoSizeMode = ColumnAutoSizeMode.None;
			catalog2Col.ResizeMode = ColumnResizeMode.Auto;

			catalog2Col.HeaderStyles.Default.Margin = p;
			catalog2Col.CellStyles.Default.Margin = p;

			catalog2Col.HeaderStyles.Default.AllowMultiLine = Tbool.True;
			catalog2Col.HeaderStyles.Default.Alignment = Alignment.MiddleCenter;
			catalog2Col.CellStyles.Default.Alignment = Alignment.MiddleLeft;
			catalog2Col.AutoSizeMode = ColumnAutoSizeMode.Fill;
			panel.Columns.Add(catalog2Col);

			//---------------------------------------------------

			// Create the Wire Type column
			GridColumn wireCol = new GridColumn("Wire Type");
			wireCol.Tag = null; // not editable

			wireCol.DisplayIndex = 0;
			wireCol.ColumnSortMode = ColumnSortMode.None;
			wireCol.AutoSizeMode = ColumnAutoSizeMode.None;
			wireCol.ResizeMode = ColumnResizeMode.Auto;

			wireCol.HeaderStyles.Default.Margin = p;
			wireCol.CellStyles.Default.Margin = p;

			wireCol.HeaderStyles.Default.AllowMultiLine = Tbool.True;
			wireCol.HeaderStyles.Default.Alignment = Alignment.MiddleCenter;
			wireCol.CellStyles.Default.Alignment = Alignment.MiddleLeft;
			wireCol.AutoSizeMode = ColumnAutoSizeMode.Fill;

			// Only the wire type column gets a custom editor; the two catalog columns use the
			// default one.
			wireCol.EditorType = typeof(GridLabelXEditControl);
			panel.Columns.Add(wireCol);

			// End signifies to the GridControl to finalize its update request and re-draw the grid to accomadate the newly updated grid.
			ControlHelper.EndUpdates(gridSmartConnect);
		}
		#endregion
	}
}
