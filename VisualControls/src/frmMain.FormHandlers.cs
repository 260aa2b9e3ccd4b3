namespace VisualControls
{
	using DevComponents.DotNetBar;
	using IXRARIX.BaseDesigner;
	using static IXRARIX.BaseDesigner.AppUIController;
	using IXRARIX.BaseDesigner.Commands;
	using IXRARIX.BaseDesigner.Drawing;
	using IXRARIX.BaseDesigner.EntityManager;
	using IXRARIX.BaseDesigner.Information;
	using IXRARIX.BaseDesigner.Project;
	using IXRARIX.BaseDesigner.ScheduleDesigner;
	using IXRARIX.BaseDesigner.SidePanels;
	using IXRARIX.Common;
	using IXRARIX.ControlsDesigner;
	using IXRARIX.ControlsDesigner.SidePanels;
	using IXRARIX.OpenGLDesigner;
	using IXRARIX.OpenGLDesigner.Commands;
	using IXRARIX.PrintPageDesigner;
	using IXRARIX.PrintPageDesigner.DesignerClasses;
	using IXRARIX.PrintPageDesigner.PageItems;
	using IXRARIX.Project;
	using LANVATIA.Cloud.CloudJson;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Threading.Tasks;
	using System.Windows.Forms;
	using VisualControls.BackStage;
	using VisualControls.Class;

	public partial class frmMain : RibbonForm
	{
		private async Task SyncFromCloud()
		{
			// Sync runs only for a project that has synced before, meaning a non-empty ProjectId,
			// and only when a client exists.
			if (nIAClient != null && IXRARIX.Project.Project.Instance.LastSync != null && IXRARIX.Project.Project.Instance.LastSync.ProjectId != Guid.Empty)
			{
				var progress = new Progress<ProgressData>();
				progress.ProgressChanged += Progress_ProgressChanged;

				bool updated = false;
				try
				{
					if (await nIAClient.CheckHealth())
					{
						// A new login is not started while one is already in progress; if one is
						// still pending, LoggedIn stays false and this round is skipped.
						if (!nIAClient.LoggedIn && !nIAClient.LoggingIn)
						{
							await nIAClient.Login(this.Handle);
						}

						if (nIAClient.LoggedIn)
						{
							await nIAClient.UpdateProject(IXRARIX.Project.Project.Instance, true, false, progress, Assembly.GetEntryAssembly().GetName().Version, true, true);
							// Set only after UpdateProject completes, so any exception also skips
							// the designer refresh below.
							updated = true;
						}
					}
				}
				catch (Exception ex)
				{
					// Failure communicating w/server
					UI.SilentlyLogError("Background cloud sync", ex, $"background sync", null);
				}

				if (updated && ActiveDesigner is BaseDesigner designer && designer.DesignerDataKind == BaseDesignerData.Kind.Layout)
					designer.RefreshDesigner();
			}
		}

		private void Progress_ProgressChanged(object sender, ProgressData e)
		{
			// Progress is a fraction scaled to percent and truncated, e.g. 0.427 shows 42 of 100.
			UI.ShowProgressBar(true, (int)(e.Progress * 100), 100);
		}

		private void btnChangeUser_Click(object sender, EventArgs e = null)
		{
			LicenseStatus lStatus = CheckLicenseInfo();
			ForceLogin(lStatus, true);
		}

		private void tmrNagToSave_Tick(object sender, EventArgs e)
		{
			// don't do the save nag if debuggin is enabled (makes it past the dirty trash)
			if (settings.User.DebugEnabled)
				return;

			// don't do the save nag if the user has turned it off
			if (!settings.User.DoSaveNag)
				return;

			// dont do the save nag if the form should't be shown
			if (Visible && CanFocus == false)
				return;

			// The nag appears only while the project is still a template and has unsaved changes.
			if (OpenSave.isTemplate && isDirty == true)
			{
				// The timer is turned off before the modal prompt so repeated ticks cannot stack
				// dialogs; this method never turns it back on.
				tmrNagToSave.Enabled = false; // disable the nag until after the user has handled the current one
				if (ActiveDesigner.UI.ShowMessageBox("Save?", "Would you like to save your project for the first time ?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
					OpenSave.SaveProject(settings.LastProjectFolder, this, OpenSave.isTemplate);
			}
		}

		private void btnShowProps_Click(object sender, EventArgs e)
		{
			UI_UIShowBackStagePanel(backStagePanels.New);
		}

		private void frmMain_SizeChanged(object sender, EventArgs e)
		{
			CustomizeRibbonDesigner.RibbonBarWidth = Ribbonbar.Width;
			// The print stage is resized only while the File backstage is open on the tab tagged
			// "print".
			if (buttonFile.Expanded && SubmittalTab.SelectedTab.Tag.ToString() == "print")
			{
				PrintStageController.Resize();
			}

			CustomizeRibbonDesigner ribbonDesigner = ActiveDesigner as CustomizeRibbonDesigner;
			if (ribbonDesigner != null)
			{
				ribbonDesigner.RibbonResized();
			}
		}

		private void helpItemPanel_ItemClick(object sender, EventArgs e)
		{
			BackStageHelp.HelpSelected((string)((BaseItem)sender).Tag, this);
		}

		#region Form Resize and Event Handling

		/// <summary>
		/// Lefts the side bar side bar tab control before dock tab displayed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void leftSideBar_BeforeDockTselmeVexed(object sender, EventArgs e)
		{
			// updatingTabs stops this handler from re-entering while it sets the selection, and
			// while tabs are rebuilt elsewhere.
			if (updatingTabs)
				return;
			updatingTabs = true;

			DockContainerItem selectedTab = (DockContainerItem)sender;
			if (selectedTab != null)
			{
				leftSideBar.SelectedDockContainerItem = selectedTab;
			}

			if (ActiveDesigner != null)
			{
				projectExplorer1.UpdateDesignManager(0, true);
			}

			updatingTabs = false;
		}

		/// <summary>
		/// Rights the side bar side bar tab control before dock tab displayed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void rightSideBar_BeforeDockTselmeVexed(object sender, EventArgs e)
		{
			if (updatingTabs)
				return;
			updatingTabs = true;

			DockContainerItem selectedTab = (DockContainerItem)sender;
			if (selectedTab != null)
			{
				rightSideBar.SelectedDockContainerItem = selectedTab;
			}

			updatingTabs = false;
		}

		/// <summary>
		/// Updates the project explorer and the active designer's side panels.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void tmrUpdateUI_Tick(object sender, EventArgs e)
		{
			// Zero or any negative ID refreshes the design manager with ID 0.
			if (designerIDToUpdate <= 0)
			{
				projectExplorer1.UpdateDesignManager(0, true);
			}
			else
			{
				projectExplorer1.UpdateDesignManager(designerIDToUpdate, true);
			}

			// Reset so the next scheduled refresh does not reuse this designer ID.
			designerIDToUpdate = 0;

			// Refresh the toolbox and layers panels.
			if (ActiveDesigner.ToolBoxPanel != null)
				ActiveDesigner.ToolBoxPanel.UpdateTools();
			if (ActiveDesigner.LayersPanel != null)
				ActiveDesigner.LayersPanel.UpdatePanel();

			// The timer disables itself, so each enable gives exactly one deferred refresh.
			tmrUpdateUI.Enabled = false;
		}

		/// <summary>
		/// A delegate specifically for handling the mdi tab stripping antics of the main window.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SuperTabStripTabItemCloseEventArgs"/> instance containing the event data.</param>
		private void mdiTabStrip_TabItemClose(object sender, SuperTabStripTabItemCloseEventArgs e)
		{
			//Ignore closing while the tabs are being updated
			bool existingWindow = updatingTabs;
			if (existingWindow == true)
				return;

			//find out what designer is coresponding to this tab, and close it.
			e.Tab.Visible = false;
			// The tab's Tag must be a BaseDesigner. Closing only deactivates and hides the
			// designer and its tab.
			BaseDesigner designer = (BaseDesigner)e.Tab.Tag;
			designer.DeActivateDesigner();
			designer.Visible = false;
		}

		/// <summary>
		/// Fires when a window becomes was open
		/// </summary>
		/// <param name="childToActivate">The child to activate.</param>
		public void ShowMdiChild(Form childToActivate)
		{
			if (tabStrip1.Visible == false)
				return;

			//The new Mdi child form was created so the left sidebar needs to be refreshed
			leftSideBar.RecalcLayout();
		}

		/// <summary>
		/// Gets the ID of the mdi client.
		/// </summary>
		/// <returns>The ID of the mdi Client form</returns>
		public MdiClient GetMDIClient()
		{
			foreach (Control c in Controls)
			{
				if (c is MdiClient)
				{
					return ((MdiClient)c);
				}
			}
			// Callers get an exception, never null, when the form holds no MdiClient.
			throw new InvalidOperationException("No MDIClient !!!");
		}

		/// <summary>
		/// If this form is not visiable, move it back to the default screen.
		/// </summary>
		public void InsureFormVisible()
		{
			if (!WindowPosition.IsOnScreen(this))
			{
				Screen screen = Screen.FromPoint(Cursor.Position);
				// The form moves to the top-left corner of the screen under the cursor.
				Location = (screen.Bounds.Location);
			}
		}

		#endregion Form Resize and Event Handling

		#region Settings Management

		/// <summary>
		/// Handles the Click event of the btnOfflineMode control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void btnOfflineMode_Click(object sender, EventArgs e)
		{
			if (settings != null)
			{
				// unregister event, change status, then reinitialize event so it won't recursively call setting offline mode
				((ButtonItem)btnOfflineMode).Click -= btnOfflineMode_Click;
				bool oldMode = settings.OfflineMode;
				settings.OfflineMode = !settings.OfflineMode;
				if (oldMode && settings.OfflineMode)
				{ // If going from offline to online mode failed because the server cannot be reached.
					RetryChangeToOnlineMode();
				}
				((ButtonItem)btnOfflineMode).Click += btnOfflineMode_Click;
			}
		}

		/// <summary>
		/// Retries the change to online mode.
		/// </summary>
		private void RetryChangeToOnlineMode()
		{
			if (settings != null && settings.OfflineMode)
			{
				// Each Retry clears OfflineMode and recurses; if the server is still unreachable
				// the mode stays offline and the prompt returns. Cancel leaves the app offline.
				DialogResult dr = ActiveDesigner.UI.ShowMessageBox("Cannot Connect to Server", "Visual Controls cannot connect to the server.\nWould you like to retry or continue in offline mode?", MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				if (dr == DialogResult.Retry)
				{
					settings.OfflineMode = false;
					RetryChangeToOnlineMode();
				}
			}
		}

		/// <summary>
		/// Determines whether this instance [can import from path] the specified path.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns>
		///   <c>true</c> if this instance [can import from path] the specified path; otherwise, <c>false</c>.
		/// </returns>
		private bool CanImportFromPath(string path)
		{
			if (!Directory.Exists(path))
				return false;

			foreach (string folder in SettingCriticalImportFolders)
			{
				// Paths are joined by plain concatenation, so path must end in a backslash.
				// UserFavorites is the only critical folder allowed to be absent, but every
				// critical file must exist.
				if ((!Directory.Exists(path + folder)) && folder != "UserFavorites\\")
					return false;
			}

			foreach (string file in SettingCriticalImportFiles)
			{
				if (!File.Exists(path + file))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Imports the settings from previous version.
		/// </summary>
		private void ImportSettingsFromPreviousVersion(string oldVersionPath)
		{
			bool importFailed = false;
			string backupPath = CommonApplicationPath + @"ImportSettingsBackup\";

			// Both maps go from backup location to original location, and the rollback below walks
			// them.
			Dictionary<string, string> tempBackups = new Dictionary<string, string>();
			Dictionary<string, string> tempFileBackups = new Dictionary<string, string>();

			// Critical folders, then critical files, are imported in that order, stopping at the
			// first failure; results of non-critical imports never fail the import.
			foreach (string importFolder in SettingCriticalImportFolders)
			{
				if (!ImportFolderFromPreviousVersion(oldVersionPath, importFolder, backupPath, ref tempBackups))
				{
					importFailed = true;
					break;
				}
			}

			if (!importFailed)
			{
				foreach (string importFile in SettingCriticalImportFiles)
				{
					if (!ImportFileFromPreviousVersion(oldVersionPath, importFile, backupPath, ref tempFileBackups))
					{
						importFailed = true;
						break;
					}
				}

				if (!importFailed)
				{
					foreach (string importFolder in SettingNonCriticalImportFolders)
					{
						ImportFolderFromPreviousVersion(oldVersionPath, importFolder, backupPath, ref tempBackups);
					}

					foreach (string importFile in SettingNonCriticalImportFiles)
					{
						ImportFileFromPreviousVersion(oldVersionPath, importFile, backupPath, ref tempFileBackups);
					}
				}
			}

			if (!importFailed)
			{ // Import from previous version was successful

				UI.ShowMessageBox("Import Settings", "Visual Controls was able to successfully import settings and will now shut down.\nPlease restart Visual Controls.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				if (Directory.Exists(backupPath))
				{
					string errorMsg = null;
					FileIO.DeleteEntireDirectory(backupPath, true, ref errorMsg);
				}
				// The settings are reopened from the imported file before first-run is cleared and
				// saved, so the imported values are the ones written back.
				settings.Open(CommonApplicationPath + @"\ApplicationSettings.xml");
				settings.IsFirstRunAfterInstall = false;
				SaveSettings();
				Close();
			}
			else
			{ // Unsuccessful: import not successful, restore default configurations
				UI.ShowMessageBox("Import Settings", "VC was not able to successfully import settings and will now shut down.\nPlease restart Visual Controls.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);

				string errorMsg = null;
				// Rollback restores a folder only if its backup still exists and the current copy
				// could be deleted first.
				foreach (string backupLocation in tempBackups.Keys)
				{
					if (Directory.Exists(backupLocation))
					{
						if (FileIO.DeleteEntireDirectory(tempBackups[backupLocation], false, ref errorMsg))
						{
							FileIO.CopyDirectory(backupLocation, tempBackups[backupLocation]);
						}
					}
				}
				foreach (string backupFileLocation in tempFileBackups.Keys)
				{
					// Files are copied back over the current file and the backup is then removed;
					// a failure on one file is ignored so the rest are still restored.
					if (File.Exists(backupFileLocation))
					{
						try
						{
							File.Copy(backupFileLocation, tempFileBackups[backupFileLocation], true);
							File.Delete(backupFileLocation);
						}
						catch { }
					}
				}

				if (Directory.Exists(backupPath))
				{
					FileIO.DeleteEntireDirectory(backupPath, false, ref errorMsg);
				}
				// IsFirstRunAfterInstall is not cleared here, unlike on success.
				SaveSettings();
				Close();
			}
		}

		private bool ImportFolderFromPreviousVersion(string oldVersionPath, string folderPath, string backupPath, ref Dictionary<string, string> folderBackups)
		{
			string path = oldVersionPath + folderPath;
			if (!Directory.Exists(path))
			{
				// UserFavorites is optional in an older version, so its absence is not a failure.
				return folderPath == "UserFavorites\\";
			}

			string currentPath = CommonApplicationPath + folderPath;
			try
			{
				if (Directory.Exists(currentPath))
				{
					if (!Directory.Exists(backupPath))
					{
						Directory.CreateDirectory(backupPath);
					}

					// The backup folder is named after the import folder with its backslashes
					// removed, e.g. "A\\B\\" becomes "AB"; if that folder exists or is already
					// recorded, a counter is appended ("AB1", "AB2", ...) so earlier backups are
					// never overwritten.
					string backupDirectory = backupPath + new string(folderPath.Where(c => c != '\\').ToArray());
					int num = 1;
					while (Directory.Exists(backupDirectory + "\\") || folderBackups.ContainsKey(backupDirectory + "\\"))
					{
						backupDirectory = backupPath + new string(folderPath.Where(c => c != '\\').ToArray()) + num.ToString();
						num++;
					}
					backupDirectory = backupDirectory + "\\";

					// The current folder is copied to the backup before it is deleted, and is
					// recorded for rollback only after the delete succeeds.
					FileIO.CopyDirectory(currentPath, backupDirectory);
					string errorMsg = null;
					if (!FileIO.DeleteEntireDirectory(currentPath, false, ref errorMsg))
					{
						return false;
					}
					folderBackups.Add(backupDirectory, currentPath);
				}
				// The old version's folder is copied into the location that was just emptied, or
				// that did not exist before.
				FileIO.CopyDirectory(path, currentPath);
			}
			catch
			{
				return false;
			}
			return true;
		}

		private bool ImportFileFromPreviousVersion(string oldVersionPath, string filePath, string backupPath, ref Dictionary<string, string> fileBackups)
		{
			string path = oldVersionPath + filePath;
			if (!File.Exists(path))
			{
				return false;
			}

			string currentPath = CommonApplicationPath + filePath;
			try
			{
				if (File.Exists(currentPath))
				{
					if (!Directory.Exists(backupPath))
					{
						Directory.CreateDirectory(backupPath);
					}

					string backupFileLocation = backupPath + Path.GetFileName(filePath);
					int num = 1;
					while (File.Exists(backupFileLocation) || fileBackups.ContainsKey(backupFileLocation))
					{
						// A taken backup name gets a counter before the extension, e.g. "a.xml"
						// becomes "a1.xml", then "a2.xml".
						backupFileLocation = backupPath + Path.GetFileNameWithoutExtension(filePath) + num.ToString() + Path.GetExtension(filePath);
						num++;
					}

					File.Copy(currentPath, backupFileLocation, true);
					fileBackups.Add(backupFileLocation, currentPath);
				}
				File.Copy(path, currentPath, true);
			}
			catch
			{
				return false;
			}
			return true;
		}

		#endregion Settings Management

		private void frmMain_VisibleChanged(object sender, EventArgs e)
		{
			if (this.Visible)
			{
				this.BringToFront();
			}
		}

		/// <summary>
		/// Updates the user interface elements of VC the Layer Manager UI items.
		/// </summary>
		public void UI_UpdateViewManagerPanel()
		{
			if (rightTabSideBar != null)
			{
				Control displayTab = rightTabSideBar.GetTabControl("Display");
				if (displayTab != null)
				{
					ViewManagerPanel panel = displayTab as ViewManagerPanel;
					if (panel != null)
					{
						panel.UpdatePanel();
					}
				}
			}
		}

		/// <summary>
		/// Finds the page item block instance.
		/// </summary>
		/// <param name="drawID">The draw ID.</param>
		/// <param name="pageItemID">The page item ID.</param>
		/// <param name="instance">The instance.</param>
		private void UI_FindPageItemBlockInstance(int drawID, int pageItemID, ref BlockInsert instance)
		{
			PrintDesigner.FindPageItemBlockInstance(drawID, pageItemID, ref instance);
		}

		/// <summary>
		/// saves the current active project as a blank template
		/// </summary>
		private void UI_SaveBlank()
		{
			if (OpenSave != null)
				OpenSave.SaveProject(OpenSave.LastOpenFile, this, true, true);
		}

		/// <summary>
		/// Clears the all layout undo history.
		/// </summary>
		private void UI_ClearAllLayoutUndoHistory()
		{
			if (this.layoutForm != null)
			{
				if (this.layoutForm.UndoRedo != null)
					this.layoutForm.UndoRedo.ClearAllHistory();
				if (this.layoutForm.UI != null)
					this.layoutForm.UI.SetUndoUI();
			}
		}

		/// <summary>
		/// Deletes the connections.
		/// </summary>
		/// <param name="nodes">The nodes.</param>
		private void UI_DeleteConnections(List<ConnectionNode> nodes)
		{
			OpenGLDesigner openDesigner = ActiveDesigner as OpenGLDesigner;
			// Nothing is erased unless an OpenGL designer is active and at least one node is
			// given.
			if (openDesigner != null && nodes != null && nodes.Count > 0)
			{
				Erase eraseCommand = new Erase(openDesigner);
				// Connection entities are erased with no undo record and no property updates.
				eraseCommand.SetProperties = false;
				eraseCommand.WriteUndo = false;
				// Entities are grouped by drawing ID so each designer is erased in one call.
				Dictionary<int, List<Entity>> entities = new Dictionary<int, List<Entity>>();
				foreach (ConnectionNode node in nodes)
				{
					int designerID = node.DrawingID;
					int connectionID = node.ID;

					EntityManager entManager = null;
					if (designerID == openDesigner.DesignerID)
					{ // Current Designer ID
						entManager = openDesigner.EntManager;
					}
					else
					{ // Other Designer ID
						// Nodes whose drawing data cannot be found are skipped.
						BaseDesignerData data = IXRARIX.Project.Project.Instance.GetDrawingData(designerID);
						if (data != null)
						{
							entManager = data.EntMgr;
						}
					}

					if (entManager != null)
					{
						Entity[] remainingEnts = entManager.GetEntitiesByConnectionID(connectionID);
						if (remainingEnts != null && remainingEnts.Length > 0)
						{
							if (!entities.ContainsKey(designerID))
							{
								entities.Add(designerID, new List<Entity>());
							}
							entities[designerID].AddRange(remainingEnts);
						}
					}
				}

				foreach (int designerID in entities.Keys)
				{
					// Only the active designer uses the command instance; other drawings go
					// through the static erase.
					if (designerID == openDesigner.DesignerID)
					{ // Current Designer ID
						eraseCommand.QuickErase(entities[designerID]);
					}
					else
					{ // Other Designer ID
						Erase.QuickEraseOtherDesign(entities[designerID], designerID, true, false);
					}
				}
			}
		}

		/// <summary>
		/// Handles the TabMoved event of the tabStrip1 control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="TabStripTabMovedEventArgs" /> instance containing the event data.</param>
		private void tabStrip1_TabMoved(object sender, TabStripTabMovedEventArgs e)
		{
			// Pull the designer from the tab, and find out if it is popped out (or if it can pop out)
			if (e.Tab.Tag is BaseDesigner)
			{
				BaseDesigner tabDesigner = e.Tab.Tag as BaseDesigner;
				if (tabDesigner != null)
				{
					// Dragging the active designer's tab, when it can pop out, cancels the move
					// and pops the designer out instead.
					if (tabDesigner.canPopOut && ActiveDesigner == tabDesigner)
					{
						e.Cancel = true;
						PopOutActiveDesigner();
					}
				}
			}
			else if (e.Tab.Tag != null && e.Tab.Tag is ProductManager)
			{
				// ScheduleDesigner cannot be moved or repositioned
				if (ActiveDesigner is BaseScheduleDesigner)
				{
					e.Cancel = true;
					PopOutActiveDesigner();
				}
			}
			else if (e.Tab.Tag != null && e.Tab.Tag is SOO2DataManager)
			{
				// SOO2Designer cannot be moved or repositioned
				if (ActiveDesigner is SOO2Designer)
				{
					e.Cancel = true;
					PopOutActiveDesigner();
				}
			}
		}

		/// <summary>
		/// Refreshes the old risers (unhides them if they were hidden)
		/// </summary>
		private void RefreshOldRisers()
		{
			// Any exception stops the remaining risers from being refreshed, and nothing is
			// reported.
			try
			{
				// Get all print designers currently instantiated
				foreach (PrintDesignerData printData in IXRARIX.Project.Project.Instance.GetPrintDesignerData())
				{
					if (printData != null)
					{
						// Check to see if the page item is actually a riser
						foreach (BasePageItem pageItem in printData.PageItems.ItemList.ToArray())
						{
							RiserPageItem rpageItem = pageItem as RiserPageItem;
							if (rpageItem != null)
							{
								if (rpageItem != null)
								{
									// If the page item is a riser, then update it. This checks the visibility, position,
									// and the entity list in the riser page item and updates them to the most current settings (if they are out of date)
									rpageItem.Update();
								}
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Save the side bar tab control layout order.
		/// </summary>
		public void SaveTabSideBarPositions()
		{
			if (IXRARIX.Project.Project.Instance.settings == null) return;
			if (IXRARIX.Project.Project.Instance.settings.User == null) return;

			// Store the side bar order.
			IXRARIX.Project.Project.Instance.settings.User.LeftSBTabPositions = null;
			if (leftTabSideBar != null)
			{
				List<string> leftOrder = leftTabSideBar.GetAllTabNamesOrdered();
				if (leftOrder != null && leftOrder.Count > 0)
				{
					IXRARIX.Project.Project.Instance.settings.User.LeftSBTabPositions = leftOrder;
				}
			}

			IXRARIX.Project.Project.Instance.settings.User.RightSBTabPositions = null;
			if (rightTabSideBar != null)
			{
				List<string> rightOrder = rightTabSideBar.GetAllTabNamesOrdered();
				if (rightOrder != null && rightOrder.Count > 0)
				{
					IXRARIX.Project.Project.Instance.settings.User.RightSBTabPositions = rightOrder;
				}
			}
		}

		/// <summary>
		/// Load the side bar tab control layout order.
		/// </summary>
		/// <param name="settings">The settings.</param>
		public void LoadTabSideBarPositions(ApplicationSettings settings)
		{
			if (settings == null) return;
			if (settings.User == null) return;

			// Load the tab positions. Given a null parameter, the tabs will get sorted into the default order.
			if (leftTabSideBar != null)
			{
				leftTabSideBar.LoadTabPositions(settings.User.LeftSBTabPositions);
			}
			if (rightTabSideBar != null)
			{
				rightTabSideBar.LoadTabPositions(settings.User.RightSBTabPositions);
			}
		}

		/// <summary>
		/// Handles the Click event of the btnCloseAllTabs control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void btnCloseAllTabs_Click(object sender, EventArgs e)
		{
			// Ignore all tab changes
			updatingTabs = true;

			// Remove all tabs from the tabstrip except the currently selected one
			TabItem selectedTab = tabStrip1.SelectedTab;
			tabStrip1.Tabs.Clear();
			tabStrip1.Tabs.Add(selectedTab);

			updatingTabs = false;

			// Organize the tabs via the private function
			OrganizeTabs(false);
		}

		/// <summary>
		/// Handles the Click event of the btnCloseAllPrintTabs control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void btnCloseAllPrintTabs_Click(object sender, EventArgs e)
		{
			// When the selected tab belongs to a print designer, closing the active designer is
			// also handled after the print tabs are organized.
			if (tabStrip1.SelectedTab.Tag is PrintDesignerData)
			{
				OrganizeTabs(true);
				UI_UIHandleActiveDesignerClose();

			}
			else
			{
				OrganizeTabs(true);
			}

		}


		/// <summary>
		/// Handles the Resize event of the dockSite2 control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void dockSite2_Resize(object sender, EventArgs e)
		{
			// An OpenGL designer keeps this dock site at least 225 pixels wide.
			if (ActiveDesigner != null && ActiveDesigner is OpenGLDesigner && dockSite2.Width < 225)
			{
				dockSite2.Width = 225;
			}
		}

		/// <summary>
		/// Handles the Click event of the tabExit control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void tabExit_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Remove all selected page items from the page item list.
		/// </summary>
		/// <param name="command">The command.</param>
		private void UI_RemoveSelectedPageItems(BaseCommand command)
		{
			PrintDesigner.RemoveSelectedPageItems(command);
		}
	}
}
