using System.Drawing;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner.ProjectDesigner;
using IXRARIX.BaseDesigner.SidePanels;
using VisualControls.Class;

namespace VisualControls
{
    partial class frmMain
    {
        /// <summary>
        /// Builds the form: creates every control, then lets the designer parts set them up in order.
        /// </summary>
        private void InitializeComponent()
        {
            InitializeComponentPart1();
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
            InitializeComponentPart5();
            InitializeComponentPart6();
        }

        /// <summary>
        /// Creates the controls the other parts set up, and sets up the ribbon, the backstage tab
        /// control and the Save As page, which no other part does.
        /// </summary>
        private void InitializeComponentPart1()
        {
            this.components = new System.ComponentModel.Container();
            this.Ribbonbar = new RibbonControl();
            this.treeExport = new AdvTree();
            this.btnSave_scb = new ButtonItem();
            this.btnPaste_scb = new ButtonItem();
            this.btnUndo_scb = new ButtonItem();
            this.btnRedo_scb = new ButtonItem();
            this.buttonItem106 = new ButtonItem();
            this.buttonItem101 = new ButtonItem();
            this.buttonItem157 = new ButtonItem();
            this.buttonItem202 = new ButtonItem();
            this.buttonItem203 = new ButtonItem();
            this.buttonItem204 = new ButtonItem();
            this.buttonItem205 = new ButtonItem();
            this.buttonItem206 = new ButtonItem();
            this.buttonItem207 = new ButtonItem();
            this.buttonItem208 = new ButtonItem();
            this.buttonItem31 = new ButtonItem();
            this.buttonItem32 = new ButtonItem();
            this.buttonItem33 = new ButtonItem();
            this.buttonItem53 = new ButtonItem();
            this.buttonItem54 = new ButtonItem();
            this.AppCommand = new Command(this.components);
            this.panelDockContainer1 = new PanelDockContainer();
            this.dockContainerItem1 = new DockContainerItem();
            this.dockSite2 = new DockSite();
            this.dockSite1 = new DockSite();
            this.dockSite3 = new DockSite();
            this.dockSite4 = new DockSite();
            this.dockSite5 = new DockSite();
            this.dockSite6 = new DockSite();
            this.dockSite7 = new DockSite();
            this.dockSite8 = new DockSite();
            this.dotNetBarManager1 = new DotNetBarManager(this.components);
            this.mainRibbonPanel = new RibbonPanel();
            this.ribbonPanel2 = new RibbonPanel();
            this.ribbonBar7 = new RibbonBar();
            this.ribbonBar6 = new RibbonBar();
            this.ribbonPanel6 = new RibbonPanel();
            this.ribbonBar17 = new RibbonBar();
            this.ribbonBar16 = new RibbonBar();
            this.buttonFile = new Office2007StartButton();
            this.SubmittalTab = new SuperTabControl();
            this.tabPnlHelp = new SuperTabControlPanel();
            this.tabHelp = new SuperTabItem();
            this.tabPnlStart = new SuperTabControlPanel();
            this.tabStart = new SuperTabItem();
            this.tabPnlOpen = new SuperTabControlPanel();
            this.tabOpen = new SuperTabItem();
            this.tabPrint = new SuperTabItem();
            this.menuFileContainer = new ItemContainer();
            this.menuFileTwoColumnContainer = new ItemContainer();
            this.menuFileItems = new ItemContainer();
            this.buttonItem20 = new ButtonItem();
            this.buttonItem21 = new ButtonItem();
            this.buttonFileSaveAs = new ButtonItem();
            this.itemContainer12 = new ItemContainer();
            this.labelItem1 = new LabelItem();
            this.buttonItem56 = new ButtonItem();
            this.buttonItem57 = new ButtonItem();
            this.buttonItem58 = new ButtonItem();
            this.buttonItem59 = new ButtonItem();
            this.buttonItem23 = new ButtonItem();
            this.buttonItem24 = new ButtonItem();
            this.buttonItem25 = new ButtonItem();
            this.menuFileMRU = new ItemContainer();
            this.labelItem8 = new LabelItem();
            this.buttonItem26 = new ButtonItem();
            this.buttonItem27 = new ButtonItem();
            this.buttonItem2 = new ButtonItem();
            this.buttonItem29 = new ButtonItem();
            this.menuFileBottomContainer = new ItemContainer();
            this.buttonOptions = new ButtonItem();
            this.buttonExit = new ButtonItem();
            this.helpItemPanel = new ItemPanel();
            this.buttonItem76 = new ButtonItem();
            this.buttonItem75 = new ButtonItem();
            this.buttonItem74 = new ButtonItem();
            this.buttonItem73 = new ButtonItem();
            this.buttonItem77 = new ButtonItem();
            this.buttonItem8 = new ButtonItem();
            this.buttonItem9 = new ButtonItem();
            this.buttonItem10 = new ButtonItem();
            this.buttonItem11 = new ButtonItem();
            this.buttonItem12 = new ButtonItem();
            this.labelX4 = new LabelX();
            this.labelX1 = new LabelX();
            this.labelX2 = new LabelX();
            this.contextMenuBar1 = new ContextMenuBar();
            this.leftSideBar = new Bar();
            this.bar2 = new Bar();
            this.lblStatus1 = new LabelItem();
            this.contViewSystem = new ItemContainer();
            this.lblStatus2 = new LabelItem();
            this.dockContainerItem4 = new DockContainerItem();
            this.rightSideBar = new Bar();
            this.circularProgressItem1 = new CircularProgressItem();
            this.commandBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.commandsItemPanel = new ItemPanel();
            this.buttonItem19 = new ButtonItem();
            this.txtCommand = new TextBoxItem();
            this.listPrintPages = new System.Windows.Forms.ListView();
            this.labelX7 = new LabelX();
            this.tabPnlProject = new SuperTabControlPanel();
            this.tabProject = new SuperTabItem();
            this.tabPnlExport = new SuperTabControlPanel();
            this.PanelEx2 = new PanelEx();
            this.btnExportNow = new DevComponents.DotNetBar.ButtonX();
            this.tabExport = new SuperTabItem();
            this.tabPnlSaveAs = new SuperTabControlPanel();
            this.labelX9 = new LabelX();
            this.tabSaveAs = new SuperTabItem();
            this.btnSaveAs = new DevComponents.DotNetBar.ButtonX();
            this.btnOpenBrowse = new DevComponents.DotNetBar.ButtonX();
            this.btnSaveProjTemplate = new DevComponents.DotNetBar.ButtonX();
            this.txtProjTemplateName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnCut_scb = new ButtonItem();
            this.btnCopy_scb = new ButtonItem();
            this.lblStatus3 = new LabelItem();
            this.buttonItem22 = new ButtonItem();
            this.tabStrip1 = new TabStrip();
            this.tabItem2 = new TabItem();
            this.commandContainer = new ControlContainerItem();
            this.progressBarItem1 = new ProgressBarItem();
            this.projectDashboard1 = new ProjectDashboard();
            this.listOpenRecentProject = new ItemPanel();
            this.listOpenRecentPlace = new ItemPanel();
            this.listSaveAsPlace = new ItemPanel();
            this.styleManager1 = new StyleManager(this.components);
            this.numPrintCopies = new DevComponents.Editors.IntegerInput();
            this.btnPrintNow = new DevComponents.DotNetBar.ButtonX();
            this.licenseTimer = new Timer(this.components);
            this.autoSaveTimer = new Timer(this.components);
            this.activateTimer = new Timer(this.components);
            this.labelItem2 = new LabelItem();
            this.tPrint = new ButtonItem();
            this.btnProjectRefresh = new ButtonItem();
            this.tabPnlSave = new SuperTabControlPanel();
            this.tabSave = new SuperTabItem();
            this.btnPrintSetup = new DevComponents.DotNetBar.ButtonX();
            this.cmbPrinterSelect = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.tmrNagToSave = new Timer(this.components);
            this.btnShowProps = new ButtonItem();
            this.tabPnlImport = new SuperTabControlPanel();
            this.panelEx3 = new PanelEx();
            this.tabImport = new SuperTabItem();
            this.lblPrintCopies = new LabelX();
            this.pnlPreviewContainer = new VisualControls.Class.UnScrollablePanel();
            this.tabPnlPrint = new SuperTabControlPanel();
            this.lblPrintProgress = new LabelX();
            this.ProgressBarX1 = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.tmrActivateDesigner = new Timer(this.components);
            this.tmrUpdateUI = new Timer(this.components);
            this.circularProgressItem2 = new CircularProgressItem();
            this.tabPnlSubmittal = new SuperTabControlPanel();
            this.tabSubmittal = new SuperTabItem();
            this.panel1 = new Panel();
            this.controlContainerItem1 = new ControlContainerItem();
            this.pnlSubmittalCol3 = new Panel();
            this.pnlSubmittalCol2 = new Panel();
            this.pnlSubmittalCol1 = new Panel();
            this.lblSubmittalCol3 = new LabelX();
            this.lblSubmittalCol2 = new LabelX();
            this.lblSubmittalCol1 = new LabelX();
            this.panelEx1 = new PanelEx();
            this.lblBackStageExport = new LabelX();
            this.drpPageSize = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.contextMenuBar2 = new ContextMenuBar();
            this.btnHelpWebsite = new ButtonItem();
            this.btnHelpDocumentation = new ButtonItem();
            this.btnHelpEmail = new ButtonItem();
            this.pictureBox1 = new PictureBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.docPreview1 = new IXRARIX.SubmittalGenerator.docEditors.docPreview();
            this.chkSubmittalPaginate = new CheckBox();
            this.btnCreateReport = new DevComponents.DotNetBar.ButtonX();
            this.lblPreview = new LabelX();
            this.rightTabSideBar = new TabSideBar();
            this.leftTabSideBar = new TabSideBar();
            this.lblOfflineMode = new LabelItem();
            this.btnOfflineMode = new ButtonItem();
            this.panelEx4 = new PanelEx();
            this.btnImport5 = new DevComponents.DotNetBar.ButtonX();
            this.btnImport4 = new DevComponents.DotNetBar.ButtonX();
            this.btnImport2 = new DevComponents.DotNetBar.ButtonX();
            this.btnImport3 = new DevComponents.DotNetBar.ButtonX();
            this.btnImport1 = new DevComponents.DotNetBar.ButtonX();
            this.lblBackStageImport = new LabelX();
            this.btnNlightResources = new ButtonItem();
            this.lblRssNews = new LabelX();
            this.itemPanelRssNews = new ItemPanel();
            this.itmPnlProductNews = new ItemPanel();
            this.lblSubmittal = new LabelX();
            this.btnReset = new DevComponents.DotNetBar.ButtonX();
            this.lblStartProductNews = new LabelX();
            this.itmPnlStartRecentPlaces = new ItemPanel();
            this.lblStartRecents = new LabelX();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.tblLayoutStart = new TableLayoutPanel();
            this.listProjTemplates = new ItemPanel();
            this.lblHelp = new LabelX();
            this.labelX6 = new LabelX();
            this.lblSaveAs = new LabelX();
            this.lblProject = new LabelX();
            this.lblStart = new LabelX();
            this.tabPnlPurge = new SuperTabControlPanel();
            this.labelX5 = new LabelX();
            this.chkUnreferencedCuts = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkPDFOriginals = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkProductImages = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkUnusedProducts = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkAllCuts = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkAllImages = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.btnDoPurge = new DevComponents.DotNetBar.ButtonX();
            this.tabPurge = new SuperTabItem();
            this.labelX14 = new LabelX();
            this.labelX13 = new LabelX();
            this.labelX12 = new LabelX();
            this.labelX11 = new LabelX();
            this.labelX10 = new LabelX();
            this.labelX8 = new LabelX();
            this.btnPop = new ButtonItem();
            this.nodeConnector1 = new NodeConnector();
            this.elementStyle1 = new ElementStyle();
            this.labelX15 = new LabelX();
            this.columnHeader1 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader2 = new DevComponents.AdvTree.ColumnHeader();
            this.contextMenuTabs = new ContextMenuBar();
            this.buttonItem1 = new ButtonItem();
            this.btnCloseAllTabs = new ButtonItem();
            this.btnCloseAllPrintTabs = new ButtonItem();
            this.btnTrainingVideos = new ButtonItem();
            this.tabPnlSettings = new SuperTabControlPanel();
            this.lblSettings = new LabelX();
            this.tabSettings = new SuperTabItem();
            this.tabCtrlSettings = new DevComponents.DotNetBar.SuperTabControl();
            this.tabPnlSettingsApplication = new SuperTabControlPanel();
            this.pnlApplication = new System.Windows.Forms.Panel();
            this.tabSettingsApplication = new SuperTabItem();
            this.tabSmartRoomPnl = new SuperTabControlPanel();
            this.pnlSmartRooms = new System.Windows.Forms.Panel();
            this.btnSRClear = new ButtonX();
            this.btnSRExport = new ButtonX();
            this.btnSRImport = new ButtonX();
            this.gridSmartRoom = new SuperGridControl();
            this.labelX16 = new LabelX();
            this.tabSettingsSmartRooms = new SuperTabItem();
            this.tabSmartConnectPnl = new SuperTabControlPanel();
            this.pnlSmartConnect = new System.Windows.Forms.Panel();
            this.btnSCClear = new ButtonX();
            this.btnSCExport = new ButtonX();
            this.btnSCImport = new ButtonX();
            this.gridSmartConnect = new SuperGridControl();
            this.labelX17 = new LabelX();
            this.tabSettingsSmartConnect = new SuperTabItem();
            this.tabHotKeyPnl = new SuperTabControlPanel();
            this.pnlKeyboard = new System.Windows.Forms.Panel();
            this.lblSelectKey = new LabelX();
            this.cmbShortcutModifier = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblModifier = new LabelX();
            this.cmbShortcutKey = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.listShortcuts = new DevComponents.DotNetBar.Controls.ListViewEx();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.lblKey = new LabelX();
            this.labelX21 = new LabelX();
            this.tabSettingsKeyboard = new SuperTabItem();
            this.lblSelectedSettingDesc = new LabelX();
            this.flowSettingsApplication = new System.Windows.Forms.FlowLayoutPanel();
            this.btnSettingsRestoreDefaults = new ButtonX();
            this.lblSelectedSettingTitle = new LabelX();
            this.superTabControlPanel1 = new SuperTabControlPanel();
            this.tabExit = new SuperTabItem();
            this.btnNewsletter = new ButtonItem();
            this.superTabControlPanel2 = new SuperTabControlPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.gridAudits = new SuperGridControl();
            this.labelX18 = new LabelX();
            this.tabSettingsAudits = new SuperTabItem();
            this.txtSubmittalDate = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.panel3 = new System.Windows.Forms.Panel();
            this.ImperialTemplateToggle = new FancyToggle();
            this.labelX3 = new LabelX();
            this.tabPnlCompare = new SuperTabControlPanel();
            this.tabCompare = new SuperTabItem();
            this.lblProjCompare = new LabelX();
            this.fileCompareDashboard1 = new VisualControls.Dialogs.FileCompareDashboard();
            this.tabPnlSync = new SuperTabControlPanel();
            this.lblSyncTitle = new LabelX();
            this.tabSync = new SuperTabItem();
            this.cloudSync1 = new VisualControls.BackStage.CloudSync();
            this.panelEx5 = new PanelEx();
            this.chkOpenAfterPrint = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.btnOpenCloud = new DevComponents.DotNetBar.ButtonX();
            this.lblSaveAsTemplate = new DevComponents.DotNetBar.LabelX();
            this.rdSaveAsTemplate = new System.Windows.Forms.RadioButton();
            this.lblSaveAsNewProject = new DevComponents.DotNetBar.LabelX();
            this.rdSaveAsNewProject = new System.Windows.Forms.RadioButton();
            this.lblSaveAsNewDraft = new DevComponents.DotNetBar.LabelX();
            this.rdSaveAsNewDraft = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SubmittalTab)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabCtrlSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPrintCopies)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeExport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.leftSideBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rightSideBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bar2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuTabs)).BeginInit();
            this.Ribbonbar.SuspendLayout();
            this.ribbonPanel2.SuspendLayout();
            this.ribbonPanel6.SuspendLayout();
            this.SubmittalTab.SuspendLayout();
            this.tabPnlSaveAs.SuspendLayout();
            this.tabPnlStart.SuspendLayout();
            this.tblLayoutStart.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tabPnlSync.SuspendLayout();
            this.panelEx5.SuspendLayout();
            this.tabPnlOpen.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tabPnlSettings.SuspendLayout();
            this.tabCtrlSettings.SuspendLayout();
            this.tabPnlSettingsApplication.SuspendLayout();
            this.pnlApplication.SuspendLayout();
            this.tabSmartConnectPnl.SuspendLayout();
            this.pnlSmartConnect.SuspendLayout();
            this.superTabControlPanel2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabSmartRoomPnl.SuspendLayout();
            this.pnlSmartRooms.SuspendLayout();
            this.tabHotKeyPnl.SuspendLayout();
            this.pnlKeyboard.SuspendLayout();
            this.tabPnlHelp.SuspendLayout();
            this.tabPnlSubmittal.SuspendLayout();
            this.tabPnlPrint.SuspendLayout();
            this.tabPnlCompare.SuspendLayout();
            this.tabPnlExport.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.tabPnlImport.SuspendLayout();
            this.panelEx4.SuspendLayout();
            this.tabPnlProject.SuspendLayout();
            this.tabPnlPurge.SuspendLayout();
            this.dockSite1.SuspendLayout();
            this.leftSideBar.SuspendLayout();
            this.dockSite2.SuspendLayout();
            this.rightSideBar.SuspendLayout();
            this.pnlPreviewContainer.SuspendLayout();
            // 
            // Ribbonbar: the application button, the quick access buttons and the command box
            // 
            this.buttonFile.Name = "buttonFile";
            this.buttonFile.Text = "File";
            this.buttonFile.BackstageTab = this.SubmittalTab;
            this.Ribbonbar.Controls.Add(this.mainRibbonPanel);
            this.Ribbonbar.Controls.Add(this.ribbonPanel2);
            this.Ribbonbar.Controls.Add(this.ribbonPanel6);
            this.Ribbonbar.Dock = DockStyle.Top;
            this.Ribbonbar.Items.AddRange(new BaseItem[] {
            this.buttonFile,
            this.btnSave_scb,
            this.btnUndo_scb,
            this.btnRedo_scb,
            this.btnCut_scb,
            this.btnCopy_scb,
            this.btnPaste_scb,
            this.btnPop,
            this.txtCommand});
            this.Ribbonbar.Name = "Ribbonbar";
            this.Ribbonbar.TabIndex = 0;
            this.mainRibbonPanel.Name = "mainRibbonPanel";
            this.ribbonPanel2.Controls.Add(this.ribbonBar7);
            this.ribbonPanel2.Controls.Add(this.ribbonBar6);
            this.ribbonPanel2.Name = "ribbonPanel2";
            this.ribbonPanel6.Controls.Add(this.ribbonBar17);
            this.ribbonPanel6.Controls.Add(this.ribbonBar16);
            this.ribbonPanel6.Name = "ribbonPanel6";
            this.ribbonBar6.Name = "ribbonBar6";
            this.ribbonBar7.Name = "ribbonBar7";
            this.ribbonBar16.Name = "ribbonBar16";
            this.ribbonBar17.Name = "ribbonBar17";
            // 
            // status bar: online / offline switch
            // 
            this.bar2.Items.AddRange(new BaseItem[] {
            this.lblOfflineMode,
            this.btnOfflineMode});
            // 
            // SubmittalTab: the backstage pages
            // 
            this.SubmittalTab.Controls.Add(this.tabPnlProject);
            this.SubmittalTab.Controls.Add(this.tabPnlSave);
            this.SubmittalTab.Controls.Add(this.tabPnlSaveAs);
            this.SubmittalTab.Controls.Add(this.tabPnlPrint);
            this.SubmittalTab.Controls.Add(this.tabPnlExport);
            this.SubmittalTab.Controls.Add(this.tabPnlSubmittal);
            this.SubmittalTab.Controls.Add(this.tabPnlStart);
            this.SubmittalTab.Controls.Add(this.tabPnlOpen);
            this.SubmittalTab.Controls.Add(this.tabPnlImport);
            this.SubmittalTab.Controls.Add(this.tabPnlPurge);
            this.SubmittalTab.Controls.Add(this.tabPnlCompare);
            this.SubmittalTab.Controls.Add(this.tabPnlSync);
            this.SubmittalTab.Controls.Add(this.tabPnlSettings);
            this.SubmittalTab.Controls.Add(this.tabPnlHelp);
            this.SubmittalTab.Controls.Add(this.superTabControlPanel1);
            this.SubmittalTab.Dock = DockStyle.Fill;
            this.SubmittalTab.Name = "SubmittalTab";
            this.SubmittalTab.Tabs.AddRange(new BaseItem[] {
            this.tabProject,
            this.tabSave,
            this.tabSaveAs,
            this.tabPrint,
            this.tabExport,
            this.tabSubmittal,
            this.tabStart,
            this.tabOpen,
            this.tabImport,
            this.tabPurge,
            this.tabCompare,
            this.tabSync,
            this.tabSettings,
            this.tabHelp,
            this.tabExit});
            this.SubmittalTab.SelectedTabIndex = 6;
            this.SubmittalTab.Visible = false;
            // 
            // tabPnlSaveAs
            // 
            this.tabPnlSaveAs.Controls.Add(this.lblSaveAs);
            this.tabPnlSaveAs.Controls.Add(this.rdSaveAsNewProject);
            this.tabPnlSaveAs.Controls.Add(this.lblSaveAsNewProject);
            this.tabPnlSaveAs.Controls.Add(this.rdSaveAsNewDraft);
            this.tabPnlSaveAs.Controls.Add(this.lblSaveAsNewDraft);
            this.tabPnlSaveAs.Controls.Add(this.rdSaveAsTemplate);
            this.tabPnlSaveAs.Controls.Add(this.lblSaveAsTemplate);
            this.tabPnlSaveAs.Controls.Add(this.txtProjTemplateName);
            this.tabPnlSaveAs.Controls.Add(this.btnSaveAs);
            this.tabPnlSaveAs.Controls.Add(this.btnSaveProjTemplate);
            this.tabPnlSaveAs.Controls.Add(this.labelX9);
            this.tabPnlSaveAs.Controls.Add(this.listSaveAsPlace);
            this.tabPnlSaveAs.Dock = DockStyle.Fill;
            this.tabPnlSaveAs.Name = "tabPnlSaveAs";
            this.tabPnlSaveAs.TabItem = this.tabSaveAs;
            this.tabSaveAs.AttachedControl = this.tabPnlSaveAs;
            this.tabSaveAs.Name = "tabSaveAs";
            this.lblSaveAs.Font = new Font("Segoe UI", 36F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblSaveAs.Location = new Point(22, 9);
            this.lblSaveAs.Name = "lblSaveAs";
            this.lblSaveAs.Size = new Size(260, 100);
            this.lblSaveAs.Text = "Save As";
            this.rdSaveAsNewProject.Checked = true;
            this.rdSaveAsNewProject.Location = new Point(30, 120);
            this.rdSaveAsNewProject.Name = "rdSaveAsNewProject";
            this.rdSaveAsNewProject.Size = new Size(200, 24);
            this.rdSaveAsNewProject.Text = "New Project";
            this.lblSaveAsNewProject.Location = new Point(240, 120);
            this.lblSaveAsNewProject.Name = "lblSaveAsNewProject";
            this.lblSaveAsNewProject.Size = new Size(420, 24);
            this.lblSaveAsNewProject.Text = "Save a copy as a new project of its own.";
            this.rdSaveAsNewDraft.Location = new Point(30, 150);
            this.rdSaveAsNewDraft.Name = "rdSaveAsNewDraft";
            this.rdSaveAsNewDraft.Size = new Size(200, 24);
            this.rdSaveAsNewDraft.Text = "New Draft";
            this.lblSaveAsNewDraft.Location = new Point(240, 150);
            this.lblSaveAsNewDraft.Name = "lblSaveAsNewDraft";
            this.lblSaveAsNewDraft.Size = new Size(420, 24);
            this.lblSaveAsNewDraft.Text = "Save a copy as a new draft of this project.";
            this.rdSaveAsTemplate.Location = new Point(30, 180);
            this.rdSaveAsTemplate.Name = "rdSaveAsTemplate";
            this.rdSaveAsTemplate.Size = new Size(200, 24);
            this.rdSaveAsTemplate.Text = "Project Template";
            this.lblSaveAsTemplate.Location = new Point(240, 180);
            this.lblSaveAsTemplate.Name = "lblSaveAsTemplate";
            this.lblSaveAsTemplate.Size = new Size(420, 24);
            this.lblSaveAsTemplate.Text = "Save as a template for new projects.";
            this.txtProjTemplateName.Location = new Point(30, 220);
            this.txtProjTemplateName.Name = "txtProjTemplateName";
            this.txtProjTemplateName.Size = new Size(300, 24);
            this.txtProjTemplateName.WatermarkText = "Template name";
            this.btnSaveAs.Location = new Point(30, 260);
            this.btnSaveAs.Name = "btnSaveAs";
            this.btnSaveAs.Command = this.AppCommand;
            this.btnSaveAs.CommandParameter = "saveas";
            this.btnSaveAs.Size = new Size(140, 60);
            this.btnSaveAs.Text = "Browse";
            this.btnSaveProjTemplate.Enabled = false;
            this.btnSaveProjTemplate.Name = "btnSaveProjTemplate";
            this.btnSaveProjTemplate.Size = new Size(140, 60);
            this.btnSaveProjTemplate.Text = "Save Template";
            this.labelX9.Location = new Point(30, 340);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new Size(300, 30);
            this.labelX9.Text = "Recent Places";
            this.listSaveAsPlace.Location = new Point(30, 375);
            this.listSaveAsPlace.Name = "listSaveAsPlace";
            this.listSaveAsPlace.Size = new Size(600, 380);
            // 
            // timers
            // 
            this.tmrActivateDesigner.Interval = 100;
        }
    }
}
