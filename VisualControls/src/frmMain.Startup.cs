/*
 * Builds and starts the main ribbon window. The main constructor shows a splash screen on a
 * background thread, creates helpers and wires the Load, Activated, Shown and FormClosing
 * handlers. Load builds the project and news, the first Activated closes the splash and may open a
 * blank project, and Shown logs machine info once a month and, on the first run after install,
 * offers to import settings from an older data folder. Most control handlers are attached or
 * detached as one set through EnableEvents. InitializeTabSideBars rebuilds the left and right
 * side-bar tabs around a given designer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using IXRARIX.ControlsDesigner.SidePanels;
using LT_Cloud_Client29;
using VisualControls.BackStage;
using VisualControls.SidePanels;

namespace VisualControls
{
	public partial class frmMain : DevComponents.DotNetBar.RibbonForm
	{
		public string appTitle = "Visual Controls";
		public string appInternalName = "visualcontrols";
		/// <summary>
		/// Project file extension, including the leading dot.
		/// </summary>
		public string projectExtension = ".vsp";
		public string appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
		public Int32 appID = 2;
		public Int32 productLicenseID = 9402;

		/// <summary>
		/// Starts empty. Shown compares candidate import folders against it after trimming trailing
		/// separators, and a candidate that matches is skipped.
		/// </summary>
		public string CommonApplicationPath = "";
		public string CommonTemplatesPath = "";
		public string UserTemplatesPath = "";

		private UserLogin_Client client = new UserLogin_Client();

		/// <summary>
		/// Folder names under the common application data folder. They are appended after the
		/// versioned candidates in Shown, so they are only tried once no versioned folder can be
		/// imported.
		/// </summary>
		public string[] OldInstallPaths = new string[] { "Visual Controls 2017" };
		public virtual VisualControls.Class.CommandLine commandLine { get; } = new VisualControls.Class.CommandLine();

		/// <summary>
		/// Paths are relative to an install data folder and use backslash separators, so they are
		/// meant to be joined to a folder path ending in a separator.
		/// </summary>
		public string[] SettingCriticalImportFiles = new string[]
			{
                        "ApplicationSettings.xml",
				"License.lic",
				"license.xml",

			};
		public string[] SettingNonCriticalImportFiles = new string[]
			{
				"usr_words.txt",
"Products\\smartConnectUserDefaults.json",
"Products\\smartRoomUser.json",
"Products\\pdfSelections.json",
			};
		/// <summary>
		/// Empty, so no folder is in the critical group.
		/// </summary>
		public string[] SettingCriticalImportFolders = new string[0];
		/// <summary>
		/// Folder entries end in a separator, unlike the file entries above.
		/// </summary>
		public string[] SettingNonCriticalImportFolders = new string[] {
				"Templates\\User\\",
"UserFavorites\\"
			};

		/// <summary>
		/// Activated fires every time the window gains focus. This flag limits the one-time startup
		/// work in frmMain_Activated to the first activation.
		/// </summary>
		bool firstLoad = true;
		Dictionary<string, Form> popOuts = new Dictionary<string, Form>();
		DateTime lastErrorTime = DateTime.Now;

		/// <summary>
		/// Interval and Tick handler are set in each constructor: 1 ms for the main window and 100
		/// ms for a child form. Neither constructor starts it.
		/// </summary>
		System.Windows.Forms.Timer condenseDesignerTimer = new System.Windows.Forms.Timer();

		public bool TrackRibbonChanges = true;

		DateTime lastTabActivation = DateTime.Now;

		#region constructors
		public frmMain()
		{
			// Keeps the window hidden while the splash screen shows and the constructor is still
			// building controls.
			this.Visible = false;


			// The splash runs on its own thread so it keeps painting while the UI thread is busy
			// constructing. IsBackground means this thread alone will not keep the process
			// running.
			Thread splashScreen = new Thread(new ThreadStart(VisualControls.Dialogs.SplashScreen.ShowSplashScreen));
			splashScreen.IsBackground = true;
			splashScreen.Start();
			VisualControls.Dialogs.SplashScreen.UpdateStatusText("Starting...");

			// Must run before any handler is attached or any designer-created control is touched
			// below.
			InitializeComponent();
			// Only lifecycle events are attached here. Control events wait until EnableEvents is
			// set to true.
			this.Activated += new System.EventHandler(frmMain_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(frmMain_FormClosing);
			this.Load += new System.EventHandler(frmMain_Load);
			this.Shown += new System.EventHandler(frmMain_Shown);

			projectExplorer1 = new ProjectExplorer();
			// Stores the full Version object in the project's static field, while appVersion holds
			// it as a string.
			IXRARIX.Project.Project.currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

			btnPop.Visible = false;
			// Chained assignment clears all three status labels.
			lblStatus1.Text = lblStatus2.Text = lblStatus3.Text = "";

			// Only set when the designer code created the dashboard.
			if (fileCompareDashboard1 != null) { fileCompareDashboard1.mainForm = this; }
			newsController = new NewsFeedHelper(itemPanelRssNews, itmPnlProductNews);

			condenseDesignerTimer.Interval = 1;
			condenseDesignerTimer.Tick += CondenseDesignerTimer_Tick;

		}

		/// <summary>
		/// Child-form variant: there is no splash screen, no project version or news controller is
		/// set, dockSite2 resizing is hooked, and the form is switched to child mode at the end.
		/// </summary>
		public frmMain(bool isChildMDI)
		{
			InitializeComponent();
			this.Activated += new System.EventHandler(frmMain_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(frmMain_FormClosing);
			this.Load += new System.EventHandler(frmMain_Load);
			this.Shown += new System.EventHandler(frmMain_Shown);

			this.dockSite2.Resize += new System.EventHandler(dockSite2_Resize);

			projectExplorer1 = new ProjectExplorer();

			if (fileCompareDashboard1 != null) { fileCompareDashboard1.mainForm = this; }

			condenseDesignerTimer.Interval = 100;
			condenseDesignerTimer.Tick += CondenseDesignerTimer_Tick;
			SetAsChildForm();
		}
		#endregion

		#region Form Events
		/// <summary>
		/// Attaches or detaches the whole set of control, timer and form handlers at once. The
		/// guard compares the new value with _EnableEvents, so setting the same value twice does
		/// nothing and no handler is attached twice. The two branches mirror each other: a handler
		/// added to only one of them would stay attached after disabling, or would be attached
		/// again on each enable.
		/// </summary>
		public bool EnableEvents
		{
			get { return _EnableEvents; }
			set
			{
				if (value && !_EnableEvents)
				{
					_EnableEvents = true;
					Ribbonbar.SelectedRibbonTabChanged += Ribbonbar_SelectedRibbonTabChanged;
					buttonFile.ExpandChange += buttonFile_ExpandChange;
					// The File button is enabled only while events are on, so the backstage cannot
					// be opened before its handlers exist.
					buttonFile.Enabled = true;
					SubmittalTab.SelectedTabChanged += superTabControl1_SelectedTabChanged;
					listProjTemplates.ItemClick += listProjTemplates_ItemClick;
					// Recent places on the start page share the recent-project click handler.
					itmPnlStartRecentPlaces.ItemClick += listOpenRecentProject_ItemClick;
					helpItemPanel.ItemClick += helpItemPanel_ItemClick;
					AppCommand.Executed += AppCommand_Executed;
					txtProjTemplateName.TextChanged += txtProjTemplateName_TextChanged;
					// All three Save As radio buttons share one handler.
					rdSaveAsTemplate.CheckedChanged += rdSaveAs_CheckedChanged;
					rdSaveAsNewProject.CheckedChanged += rdSaveAs_CheckedChanged;
					rdSaveAsNewDraft.CheckedChanged += rdSaveAs_CheckedChanged;
					btnSaveProjTemplate.Click += btnSaveProjTemplate_Click;
					listSaveAsPlace.ItemClick += listSaveAsPlace_ItemClick;
					listOpenRecentProject.ItemClick += listOpenRecentProject_ItemClick;
					listOpenRecentPlace.ItemClick += listOpenRecentPlace_ItemClick;
					projectDashboard1.UserLoginClcked += btnChangeUser_Click;
					tabExit.Click += btnClose1_Click;
					txtCommand.KeyUp += txtCommand_KeyUp;
					txtCommand.LostFocus += txtCommand_LostFocus;
					txtCommand.TextChanged += txtCommand_TextChanged;
					btnOfflineMode.Click += btnOfflineMode_Click;
					leftSideBar.BeforeDockTselmeVexed += leftSideBar_BeforeDockTselmeVexed;
					rightSideBar.BeforeDockTselmeVexed += rightSideBar_BeforeDockTselmeVexed;
					btnShowProps.Click += btnShowProps_Click;
					tabStrip1.SelectedTabChanged += tabStrip1_SelectedTabChanged_1;
					tabStrip1.SelectedTabChanging += tabStrip1_SelectedTabChanging;
					tabStrip1.TabItemClose += tabStrip1_TabItemClose;
					tabStrip1.TabItemOpen += tabStrip1_TabItemOpen;
					tabStrip1.MouseCaptureChanged += tabStrip1_MouseCaptureChanged;
					commandBox.TextChanged += commandBox_TextChanged;
					commandBox.KeyDown += commandBox_KeyDown;
					commandBox.KeyUp += commandBox_KeyUp;
					commandBox.Leave += commandBox_Leave;
					licenseTimer.Tick += licenseTimer_Tick;
					autoSaveTimer.Tick += autoSaveTimer_Tick;
					activateTimer.Tick += activateTimer_Tick;
					tmrNagToSave.Tick += tmrNagToSave_Tick;
					tmrActivateDesigner.Tick += tmrActivateDesigner_Tick;
					tmrUpdateUI.Tick += tmrUpdateUI_Tick;
					btnCloseAllTabs.Click += btnCloseAllTabs_Click;
					btnCloseAllPrintTabs.Click += btnCloseAllPrintTabs_Click;

					// hook up events
					this.MdiChildActivate += new System.EventHandler(frmMain_MdiChildActivate);
					this.SizeChanged += frmMain_SizeChanged;
					this.VisibleChanged += frmMain_VisibleChanged;
				}
				else if (!value && _EnableEvents)
				{
					_EnableEvents = false;
					Ribbonbar.SelectedRibbonTabChanged -= Ribbonbar_SelectedRibbonTabChanged;
					buttonFile.ExpandChange -= buttonFile_ExpandChange;
					buttonFile.Enabled = false;
					SubmittalTab.SelectedTabChanged -= superTabControl1_SelectedTabChanged;
					listProjTemplates.ItemClick -= listProjTemplates_ItemClick;
					itmPnlStartRecentPlaces.ItemClick -= listOpenRecentProject_ItemClick;
					helpItemPanel.ItemClick -= helpItemPanel_ItemClick;
					AppCommand.Executed -= AppCommand_Executed;
					txtProjTemplateName.TextChanged -= txtProjTemplateName_TextChanged;
					rdSaveAsTemplate.CheckedChanged -= rdSaveAs_CheckedChanged;
					rdSaveAsNewProject.CheckedChanged -= rdSaveAs_CheckedChanged;
					rdSaveAsNewDraft.CheckedChanged -= rdSaveAs_CheckedChanged;
					btnSaveProjTemplate.Click -= btnSaveProjTemplate_Click;
					listSaveAsPlace.ItemClick -= listSaveAsPlace_ItemClick;
					listOpenRecentProject.ItemClick -= listOpenRecentProject_ItemClick;
					listOpenRecentPlace.ItemClick -= listOpenRecentPlace_ItemClick;
					projectDashboard1.UserLoginClcked -= btnChangeUser_Click;
					tabExit.Click -= btnClose1_Click;
					txtCommand.KeyUp -= txtCommand_KeyUp;
					txtCommand.LostFocus -= txtCommand_LostFocus;
					txtCommand.TextChanged -= txtCommand_TextChanged;
					btnOfflineMode.Click -= btnOfflineMode_Click;
					leftSideBar.BeforeDockTselmeVexed -= leftSideBar_BeforeDockTselmeVexed;
					rightSideBar.BeforeDockTselmeVexed -= rightSideBar_BeforeDockTselmeVexed;
					btnShowProps.Click -= btnShowProps_Click;
					tabStrip1.SelectedTabChanged -= tabStrip1_SelectedTabChanged_1;
					tabStrip1.SelectedTabChanging -= tabStrip1_SelectedTabChanging;
					tabStrip1.TabItemClose -= tabStrip1_TabItemClose;
					tabStrip1.TabItemOpen -= tabStrip1_TabItemOpen;
					tabStrip1.MouseCaptureChanged -= tabStrip1_MouseCaptureChanged;
					commandBox.TextChanged -= commandBox_TextChanged;
					commandBox.KeyDown -= commandBox_KeyDown;
					commandBox.KeyUp -= commandBox_KeyUp;
					commandBox.Leave -= commandBox_Leave;
					licenseTimer.Tick -= licenseTimer_Tick;
					autoSaveTimer.Tick -= autoSaveTimer_Tick;
					activateTimer.Tick -= activateTimer_Tick;
					tmrNagToSave.Tick -= tmrNagToSave_Tick;
					tmrActivateDesigner.Tick -= tmrActivateDesigner_Tick;
					tmrUpdateUI.Tick -= tmrUpdateUI_Tick;
					btnCloseAllTabs.Click -= btnCloseAllTabs_Click;
					btnCloseAllPrintTabs.Click -= btnCloseAllPrintTabs_Click;
					// Removal with a new delegate instance still works, because delegates compare
					// equal when they have the same target and method.
					this.MdiChildActivate -= new System.EventHandler(frmMain_MdiChildActivate);
					this.SizeChanged -= frmMain_SizeChanged;
					this.VisibleChanged -= frmMain_VisibleChanged;
				}
			}
		}
		#endregion

		/// <summary>
		/// Clears both side bars and adds fresh tabs. The right bar holds Properties, Display and
		/// Audit panels from the given designer. The left bar holds the project explorer, the
		/// designer's toolbox and a new Smart Room panel built on layoutForm. It then restores
		/// saved bar positions and the selected panels.
		/// </summary>
		public virtual void InitializeTabSideBars(BaseDesigner designer)
		{

			#region Clear and setup right side bar
			if (rightTabSideBar != null)
			{
				if (rightTabSideBar.tabCount > 0)
				{
					// Every tab is removed before the new set is added, so calling this again for
					// another designer does not duplicate tabs.
					foreach (string item in rightTabSideBar.GetAllTabNames())
						rightTabSideBar.RemoveTab(item, false);
				}

				// Label updates stay off while tabs are added and are turned back on at the end of
				// the block.
				rightTabSideBar.enableLabelUpdates = false;

				// PropertiesTab
				rightTabSideBar.AddTab("Properties", null);

				//StyleElementsTab
				rightTabSideBar.AddTab("Display", null);

				// audit/correct
				rightTabSideBar.AddTab("AuditCorrect", null);
				// Only the shown text changes. Later calls still address this tab by its key
				// "AuditCorrect".
				rightTabSideBar.ChangeTabDisplayedText("AuditCorrect", "Audit");

				rightTabSideBar.SelectTab("Display", true);
				rightTabSideBar.useDesiredTabWidth = true;

				#region Properties and display panels
				// A missing or disposed panel hides its tab instead of removing it, so the key
				// stays valid for later visibility changes.
				if (designer.PropertyPanel != null && !designer.PropertyPanel.IsDisposed)
				{
					rightTabSideBar.ChangeTabControl("Properties", designer.PropertyPanel);
					designer.PropertyPanel.Visible = true;
					rightTabSideBar.ChangeTabVisibility("Properties", true);
				}
				else rightTabSideBar.ChangeTabVisibility("Properties", false);

				if (designer.LayersPanel != null && !designer.LayersPanel.IsDisposed)
				{
					rightTabSideBar.ChangeTabControl("Display", designer.LayersPanel);
					designer.LayersPanel.Visible = true;
					rightTabSideBar.ChangeTabVisibility("Display", true);
				}
				else rightTabSideBar.ChangeTabVisibility("Display", false);
				#endregion

				// Right side panel Audit Tab 
				if (designer.AuditCorrectPanel != null && !designer.AuditCorrectPanel.IsDisposed)
				{

					rightTabSideBar.ChangeTabControl("AuditCorrect", designer.AuditCorrectPanel);
					// The audit panel is given the side bar itself rather than a container, so it
					// can reach its own tab.
					designer.AuditCorrectPanel.PanelContainer = null;
					designer.AuditCorrectPanel.TabSideBar = rightTabSideBar;

					rightTabSideBar.ChangeTabVisibility("AuditCorrect", true);
				}
				else rightTabSideBar.ChangeTabVisibility("AuditCorrect", false);

				rightTabSideBar.enableEvents = true;
				rightTabSideBar.enableLabelUpdates = true;
			}
			#endregion

			#region Clear and setup left side bar
			if (leftTabSideBar != null)
			{
				if (leftTabSideBar.tabCount > 0)
				{
					foreach (string item in leftTabSideBar.GetAllTabNames())
						leftTabSideBar.RemoveTab(item, false);
				}

				// The Smart Room panel is built on layoutForm, not on the designer argument. The
				// direct cast throws InvalidCastException if layoutForm is not a BaseDesigner.
				// Each call creates a new panel.
				BaseDesigner designer1 = (BaseDesigner)layoutForm;
				designer1.SmartRoomPanel = new SmartRoomPanel(layoutForm);

				leftTabSideBar.enableLabelUpdates = false;
				// This is used by the project Manager
				// Project Tab
				leftTabSideBar.AddTab("Project", projectExplorer1);

				// I know that its Product Picker, but I decided to change it to Products here because thats what the customers will  know.
				// Product Tab
				leftTabSideBar.AddTab("Products", designer.ToolBoxPanel);

				// This tab is added here but hidden again in frmMain_Shown.
				leftTabSideBar.AddTab("SmartRoom", designer1.SmartRoomPanel);
				leftTabSideBar.ChangeTabDisplayedText("SmartRoom", "Smart Room");

				leftTabSideBar.enableEvents = true;
				leftTabSideBar.enableLabelUpdates = true;
			}
			#endregion

			// Saved positions are applied only after both bars have all their tabs.
			LoadTabSideBarPositions(IXRARIX.Project.Project.Instance.settings);

			// Called once for each boolean value, after positions are restored.
			Project_UISaveSidePanelSelected(true);
			Project_UISaveSidePanelSelected(false);
		}


		/// <summary>
		/// async void, so Load returns to the message loop at the await at its end. Anything after
		/// the await runs later on the UI thread.
		/// </summary>
		async void frmMain_Load(object sender, System.EventArgs e)
		{
            this.Visible = false;
			LoadInitialUI();
			btnCopy_scb.Visible = false;
			btnCut_scb.Visible = false;
			btnPaste_scb.Visible = false;

			RebuildProjectInstance();
			UpdateFormCaption();
			LoadRecentFiles();

			if (settings.User.ShowNews)
			{
				// The panel must be loaded in the news controller before the tab is activated.
				VisualControls.Dialogs.SplashScreen.UpdateStatusText("News...");
				// The backstage and news panel are shown, and the backstage tabs are disabled,
				// before the feed arrives.
				ShowBackStage();
				UI_UIShowBackStagePanel(IXRARIX.BaseDesigner.AppUIController.backStagePanels.News);
				EnableSuperTabs(false);
				// The feeds are fetched on the thread pool. The continuation runs on the UI
				// synchronization context because FillInNews updates controls. Without
				// TaskContinuationOptions, it runs whether or not the fetch succeeded.
				System.Threading.Tasks.Task.Run(() =>
				{
					return newsController.GetRssFeeds();
				}).ContinueWith((task) =>
				{
					newsController.FillInNews(settings.FontColor);
				}, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
			}
			else
			{
				// With news turned off, the panel shows a single placeholder line instead.
				itemPanelRssNews.Items.Clear();
				itemPanelRssNews.AddItem("News not loaded (showNews = false)");
			}

			ShowUIBusy(false);
			this.Show();
			// Activating here raises Activated, which runs the first-activation work in
			// frmMain_Activated.
			this.Activate();

			leftTabSideBar.ResizeLabels();
			rightTabSideBar.ResizeLabels();

			// Any exception from the PDF library's license setup is ignored, so startup goes on.
			try
			{
				IXRARIX.Common.IronPdfHelper.SetLicense();
			}
			catch (Exception)
			{
			}

			await SetupnIAClient();
		}

		void frmMain_Shown(object sender, EventArgs e)
		{
			ShowUIBusy(false);

			// The Smart Room tab added in InitializeTabSideBars starts out hidden.
			leftTabSideBar.ChangeTabVisibility("SmartRoom", false);

			leftTabSideBar.ResizeLabels();
			rightTabSideBar.ResizeLabels();

			// All of these settings get saved while creating it. Therefor its not needed to save this again.
			// instead only update pieces of information.
			bool settingsChanged = StartupTrackingEvent();

			// The flag is cleared and saved before the search, so the import prompt is never shown
			// again, even if the user declines or the import fails. The save also persists any
			// month and year written by StartupTrackingEvent, which is why settingsChanged is
			// reset.
			if (settings.IsFirstRunAfterInstall)
			{
				// only prompt for old settings the very first time
				settings.IsFirstRunAfterInstall = false;
				SaveSettings();
				settingsChanged = false;

				#region *** find paths ***
				string importFolderPath = null;
				DirectoryInfo progDataDir = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Visual Controls"));

				List<Version> versionFolderList = new List<Version>();
				Version curVersion = Assembly.GetExecutingAssembly().GetName().Version;
				curVersion = new Version(curVersion.Major, curVersion.Minor);
				foreach (var dir in progDataDir.GetDirectories())
				{
					Version test = new Version();
					if (Version.TryParse(dir.Name, out test) && test < curVersion)
					{
						versionFolderList.Add(test);
					}
				}
				// Sorted and reversed so the newest older version is tried first.
				if (versionFolderList.Count > 1)
				{
					versionFolderList.Sort();
					versionFolderList.Reverse();
				}
				List<string> possiblePaths = new List<string>();
				foreach (var ver in versionFolderList)
				{
					string verpath = Path.Combine("Visual Controls", ver.ToString());
					if (Path.Combine(progDataDir.FullName, verpath).TrimEnd(Path.DirectorySeparatorChar) != this.CommonApplicationPath.TrimEnd(Path.DirectorySeparatorChar))
					{
						possiblePaths.Add(verpath);
					}
				}
				// Old install names go after the versioned folders, so the loop tries them last.
				possiblePaths.AddRange(OldInstallPaths);
				string foundVerName = null;
				foreach (string verpath in possiblePaths)
				{
					// The first path that CanImportFromPath accepts ends the loop. foundVerName
					// only matters when importFolderPath is non-null afterwards.
					foundVerName = verpath;
					// For example, verpath "Visual Controls\5.1" gives "<common app data>\Visual
					// Controls\5.1\".
					importFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + verpath + "\\";

					if (CanImportFromPath(importFolderPath))
					{
						break;
					}
					else
					{
						importFolderPath = null;
					}
				}
				if (!String.IsNullOrWhiteSpace(importFolderPath))
				{
					var dialogResult = UI.ShowMessageBox("Import Settings", $"A previous version of Visual Controls ({foundVerName}) was found on your computer.\nWould you like to import your settings from that version?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
					if (dialogResult == DialogResult.Yes)
					{
						ImportSettingsFromPreviousVersion(importFolderPath);
					}
				}
				#endregion
			}

			// Still true only when the tracking event changed the month or year and no first-run
			// save has happened since.
			if (settingsChanged)
			{
				// settings still needed saving
				SaveSettings();
			}


			// must be done after UI is visible so checking the audit queue can spawn UI.
			SetupFeedbackTimer();
		}

		/// <summary>
		/// Returns true only when the current month or year differs from the stored pair, after
		/// logging one machine-info entry and storing the new month and year. The caller must then
		/// save the settings. Running it again in the same month returns false and logs nothing.
		/// </summary>
		private bool StartupTrackingEvent()
		{
			DateTime now = DateTime.Now;
			if ((now.Year != settings.MIlastYear) || (now.Month != settings.MIlastMonth))
			{
				// Zero-pads the month. Month 3 gives "YYYY-03", and month 11 gives "YYYY-11".
				string date = string.Format("{0}-{1}{2}", now.Year, (now.Month < 10 ? "0" : "") , now.Month);
				string device = string.Format("{0}",  SystemInformation.ComputerName.ToString() );
				string os = string.Format("{0}, 64bit: {1}", System.Environment.OSVersion.ToString(), System.Environment.Is64BitOperatingSystem.ToString());
				string processor = string.Format("{0}", System.Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER"));
				Tuple<string, string, string> driverinfo = GetGLTextInfo();
				string gpuName = driverinfo.Item1;
				string gpuDriverVersion = driverinfo.Item2;
				string gpuDriverDate = driverinfo.Item3;
				string displayResolution = null;
				// If there is no primary screen, the empty rectangle yields "0x0" rather than a
				// blank value.
				Rectangle screen = Rectangle.Empty;
				if (Screen.PrimaryScreen != null)
				{
					screen = Screen.PrimaryScreen.Bounds;
				}
				displayResolution = string.Format("{0}x{1}", screen.Width, screen.Height);

				if (String.IsNullOrWhiteSpace(date)) date = "Unknown";
				if (String.IsNullOrWhiteSpace(device)) device = "Unknown";
				if (String.IsNullOrWhiteSpace(os)) os = "Unknown";
				if (String.IsNullOrWhiteSpace(processor)) processor = "Unknown";
				// The GPU fields are null when the GL file is missing or a label is not found, so
				// each one falls back to "Unknown".
				if (String.IsNullOrWhiteSpace(gpuName)) gpuName = "Unknown";
				if (String.IsNullOrWhiteSpace(gpuDriverVersion)) gpuDriverVersion = "Unknown";
				if (String.IsNullOrWhiteSpace(gpuDriverDate)) gpuDriverDate = "Unknown";
				if (String.IsNullOrWhiteSpace(displayResolution)) displayResolution = "Unknown";

				UI_AddAppCenterLogEntry("MachineInfo", new Dictionary<string, string>()
				{
					{"Date", date },
					{"Device", device },
					{"OS", os },
					{"Processor", processor },
					{"GpuName", gpuName },
					{"GpuDriverVersion", gpuDriverVersion },
					{"GpuDriverDate", gpuDriverDate },
					{"ScreenResolution", displayResolution },
				});

				// set so event only gets saved once a month.
				settings.MIlastMonth = now.Month;
				settings.MIlastYear = now.Year;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns Name, Driver, DriverDate from the GL.txt file. If any of those fail, null is returned. since this is a config file and not enum, it is not guaranteed to always be the same.
		/// </summary>
		/// <returns>GPU name (Item1), Driver Version (Item2) and Date (Item3)</returns>
		public static Tuple<string, string, string> GetGLTextInfo()
		{
			string gpuName = null;
			string driverVersion = null;
			string driverDate = null;

			string commonInstallLocation = null;
			// Location precedence: the project's common application path first, then the common
			// application data folder joined with ProgramaDataFolderName. Either value must end in
			// a separator, because the file's relative path is appended by plain concatenation.
			if (IXRARIX.Project.Project.Instance.Properties != null && IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath != null)
			{
				commonInstallLocation = IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath;
			}
			if (commonInstallLocation == null && ProgramaDataFolderName != null)
			{
				commonInstallLocation = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + ProgramaDataFolderName + "\\";
			}
			if (commonInstallLocation != null)
			{
				string file = commonInstallLocation + "DisplayResources\\GL_DEBUG\\GL.txt";
				if (File.Exists(file))
				{
					try
					{
						//Most Recent Driver Info
						//-----------------------
						//GPU Name : NVIDIA Quadro M3000M
						//GPU Driver Version : 28.18
						//GPU Driver Date : 2/7/2013 12:00:00 AM
						string content = File.ReadAllText(file);
						if (!String.IsNullOrWhiteSpace(content))
						{
							// Each field is read by finding its label, skipping the label's
							// length, and taking the text up to the next CRLF. A value on the last
							// line with no CRLF after it stays null.
							int startIndex = content.IndexOf("GPU Name : ");
							int endIndex = -1;
							if (startIndex > 0)
							{
								// 11 is the length of "GPU Name : ".
								startIndex += 11;
								endIndex = content.IndexOf("\r\n", startIndex);
								if (endIndex > startIndex)
								{
									gpuName = content.Substring(startIndex, endIndex - (startIndex));
								}
							}

							startIndex = content.IndexOf("GPU Driver Version : ");
							endIndex = -1;
							if (startIndex > 0)
							{
								// 21 is the length of "GPU Driver Version : ".
								startIndex += 21;
								endIndex = content.IndexOf("\r\n", startIndex);
								if (endIndex > startIndex)
								{
									driverVersion = content.Substring(startIndex, endIndex - (startIndex));
								}
							}

							startIndex = content.IndexOf("GPU Driver Date : ");
							endIndex = -1;
							if (startIndex > 0)
							{
								// 18 is the length of "GPU Driver Date : ".
								startIndex += 18;
								endIndex = content.IndexOf("\r\n", startIndex);
								if (endIndex > startIndex)
								{
									driverDate = content.Substring(startIndex, endIndex - (startIndex));
								}
							}
						}
					}
					catch
					{
						// error loading file
					}
				}
			}
			// Item1 is the GPU name, Item2 the driver version and Item3 the driver date. Read
			// errors are swallowed above, so the fields simply stay null.
			return new Tuple<string, string, string>(gpuName, driverVersion, driverDate);
		}

		void frmMain_Activated(object sender, EventArgs e)
		{
			// Runs only on the first activation of the main window. Child forms skip it.
			if (isChildForm == false && firstLoad == true)
			{
				firstLoad = false;
				LoadInitialClassesOnActivated();
				// The splash is closed here rather than in Load, so it stays up until the window
				// has actually been activated.
				VisualControls.Dialogs.SplashScreen.CloseSplashScreen();
				InsureFormVisible();
				IXRARIX.ControlsDesigner.CustomizeRibbonDesigner.RibbonBarWidth = this.Ribbonbar.Width;

				// A blank project is created only when news is off and no file is open, opening or
				// recorded as last opened. When news is on, the backstage news panel is shown
				// instead.
				if (settings.User.ShowNews == false && String.IsNullOrEmpty(OpenSave.LastOpenFile) && !OpenSave.hasOpenFile && !OpenSave.isOpening)
				{
					NewProjectFile();
				}

				// While a file is still opening, control events are left off here.
				if (!OpenSave.isOpening)
				{
					EnableEvents = true;
				}
			}
		}

		/// <summary>
		/// Toggles nine backstage tabs together. The Exit tab is not among them.
		/// </summary>
		internal void EnableSuperTabs(bool enabled)
		{
			tabImport.Enabled = enabled;
			tabSave.Enabled = enabled;
			tabSaveAs.Enabled = enabled;
			tabSubmittal.Enabled = enabled;
			tabPrint.Enabled = enabled;
			tabProject.Enabled = enabled;
			tabPurge.Enabled = enabled;
			tabExport.Enabled = enabled;
			tabSync.Enabled = enabled;
		}

		/// <summary>
		/// This is called after load to set the default state to offline before checking their login,
		/// but before the first time the ribbon tab is selected.
		/// </summary>
		internal void SetInitialOfflineMode()
		{
			// ONLY SET ONLINE MODE ON PAGE TABS (First entry and when manually clicked)
			// FIRST TIME   - (called by tmrUpdateUI_tick)
			// SECONDARY     - (called by Ribbonbar_SelectedRibbonTabChanged(object sender, EventArgs e))

			if (initialOnlineModeSet == false && settings != null)
			{
				// The block runs only once, because initialOnlineModeSet is set inside it.
				settings.UpdateOfflineModeControlsAppearances();
				settings.OfflineMode = false;
				if (settings.OfflineMode) this.RetryChangeToOnlineMode();
				initialOnlineModeSet = true;

				// This also checks if the layoutDesigner is open and updates its toolbox to either search results mode or category mode.
				if (!settings.OfflineMode && IXRARIX.Project.Project.Instance != null && IXRARIX.Project.Project.Instance.ActiveDesigner != null)
				{
					// The toolbox switches to search mode only when the active designer is a
					// LayoutDesigner. Any other designer is left alone.
					LayoutDesigner layoutDesigner = IXRARIX.Project.Project.Instance.ActiveDesigner as LayoutDesigner;
					if (layoutDesigner != null) layoutDesigner.ChangeToolBoxToSearchMode(true);
				}
			}
		}
	}
}
