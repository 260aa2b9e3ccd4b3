/*
 * Holds the state of the main ribbon form: settings and shortcut-editing fields, SmartConnect and
 * SmartRoom grid data with their context menus and dropdown, project folder paths, timers, the
 * open designer views, and the controls placed on the form. Two public boolean properties,
 * EnableSettingBackstageEvents and EnableSmartConnectEvents, attach or detach groups of event
 * handlers. Each property works through a private backing flag and acts only when the requested
 * value differs from that flag, so handlers are never attached twice in a row. Two user32
 * functions are imported for window repaint locking and for loading cursors from files.
 */
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX;
using IXRARIX.BaseDesigner;
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.ProjectDesigner;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Common;
using IXRARIX.ControlsDesigner;
using IXRARIX.ControlsDesigner.Schedule;
using IXRARIX.OpenGLDesigner;
using IXRARIX.PrintPageDesigner;
using IXRARIX.ProductSelection;
using IXRARIX.SharedData;
using IXRARIX.SubmittalGenerator;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using VisualControls.Class;
using VisualSolutions.Properties;


namespace VisualControls
{
    public partial class frmMain : RibbonForm
    {
        public bool initializedSettings = false;
        #region Settings Variables
        #region Shortcuts
        /// <summary>
        /// The shortcut list row being edited; as a reference field it is null until assigned.
        /// </summary>
        private System.Windows.Forms.ListViewItem currentShortcutItem;
        /// <summary>
        /// Starts false.
        /// </summary>
        private bool isShortcutUpdating = false;
        /// <summary>
        /// Attaches or detaches four handlers together: the selection change of listShortcuts, the
        /// selection changes of cmbShortcutKey and cmbShortcutModifier, and the Click of
        /// btnSettingsRestoreDefaults; the getter only reports the backing flag.
        /// </summary>
        public bool EnableSettingBackstageEvents
        {
            get => _EnableSettingBackstageEvents;
            set
            {
                // Subscribing only on a false-to-true change matters because adding the same
                // delegate with += twice makes it run twice per event; setting true twice in a row
                // therefore leaves one subscription of each handler.
                if (value && !_EnableSettingBackstageEvents)
                {
                    // The flag is set before the handlers are added, so it already reads true for
                    // anything raised while they are being attached.
                    _EnableSettingBackstageEvents = true;
                    listShortcuts.SelectedIndexChanged += listViewEx1_SelectedIndexChanged;
                    cmbShortcutKey.SelectedIndexChanged += cmbShortuctKey_SelectedIndexChanged;
                    cmbShortcutModifier.SelectedIndexChanged += cmbShortuctModifier_SelectedIndexChanged;
                    btnSettingsRestoreDefaults.Click += btnSettingsRestoreDefaults_Click;
                }
                else if (!value && _EnableSettingBackstageEvents)
                {
                    // Detaching removes exactly the four handlers added above, keeping each add
                    // paired with one remove; setting false while already false does nothing.
                    _EnableSettingBackstageEvents = false;
                    listShortcuts.SelectedIndexChanged -= listViewEx1_SelectedIndexChanged;
                    cmbShortcutKey.SelectedIndexChanged -= cmbShortuctKey_SelectedIndexChanged;
                    cmbShortcutModifier.SelectedIndexChanged -= cmbShortuctModifier_SelectedIndexChanged;
                    btnSettingsRestoreDefaults.Click -= btnSettingsRestoreDefaults_Click;
                }
            }
        }
        #endregion
        #region SmartConnect
        /// <summary>
        /// Same guarded attach and detach as EnableSettingBackstageEvents, but for the SmartConnect
        /// grid's CellValueChanged, CellClick and Scroll events, the delete-row menu item's
        /// MouseUp, and the Click of the import, export and clear buttons; the backing flag changes
        /// even when some of these controls are null.
        /// </summary>
        public bool EnableSmartConnectEvents
        {
            get => _EnableSmartConnectEvents;
            set
            {
                if (value && !_EnableSmartConnectEvents)
                {
                    _EnableSmartConnectEvents = true;
                    // Each control is checked for null on its own, so a missing grid or button
                    // only skips its own handlers while the rest are still attached. A control
                    // that is null when this runs gets no handler from this call, so the controls
                    // should exist before the property is set to true.
                    if (gridSmartConnect != null)
                    {
                        gridSmartConnect.CellValueChanged += gridSmartConnect_CellValueChanged;
                        gridSmartConnect.CellClick += gridSmartConnect_CellClick;
                        gridSmartConnect.Scroll += gridSmartConnect_Scroll;
                    }

                    // The delete-row item is a plain field rather than a placed control, which is
                    // why it gets its own null check like the others.
                    if (btnSCDeleteRowMenuItem != null)
                    {
                        btnSCDeleteRowMenuItem.MouseUp += btnSCDeleteRowMenuItem_MouseUp;
                    }

                    if (btnSCImport != null)
                    {
                        btnSCImport.Click += btnSCImport_Click;
                    }

                    if (btnSCExport != null)
                    {
                        btnSCExport.Click += btnSCExport_Click;
                    }

                    if (btnSCClear != null)
                    {
                        btnSCClear.Click += btnSCClear_Click;
                    }
                }
                else if (!value && _EnableSmartConnectEvents)
                {
                    // Clearing the flag first mirrors the enable path; the same null checks guard
                    // each removal, and removing a handler that was never added is a no-op for
                    // .NET events.
                    _EnableSmartConnectEvents = false;
                    if (gridSmartConnect != null)
                    {
                        gridSmartConnect.CellValueChanged -= gridSmartConnect_CellValueChanged;
                        gridSmartConnect.CellClick -= gridSmartConnect_CellClick;
                        gridSmartConnect.Scroll -= gridSmartConnect_Scroll;
                    }

                    if (btnSCDeleteRowMenuItem != null)
                    {
                        btnSCDeleteRowMenuItem.MouseUp -= btnSCDeleteRowMenuItem_MouseUp;
                    }

                    if (btnSCImport != null)
                    {
                        btnSCImport.Click -= btnSCImport_Click;
                    }

                    if (btnSCExport != null)
                    {
                        btnSCExport.Click -= btnSCExport_Click;
                    }

                    if (btnSCClear != null)
                    {
                        btnSCClear.Click -= btnSCClear_Click;
                    }
                }
            }
        }
        /// <summary>
        /// The SmartConnect rule rows, typed as ReadJsonRules.SmartConnectRow; null until assigned.
        /// </summary>
        private List<ReadJsonRules.SmartConnectRow> currentSmartConnectRules;
        /// <summary>
        /// Font colors named for good and bad catalog entries in the SmartConnect grid: DarkGreen
        /// here, DarkRed on the next line.
        /// </summary>
        private Color SmartConnectGoodCatalogFontColor = Color.DarkGreen;
        private Color SmartConnectBadCatalogFontColor = Color.DarkRed;



        #region SCContextMenu
        /// <summary>
        /// Context menu bar, its root item and the delete-row item for SmartConnect cells;
        /// EnableSmartConnectEvents wires the delete-row item's MouseUp.
        /// </summary>
        private DevComponents.DotNetBar.ContextMenuBar cell_SCContextMenuBar;
        private DevComponents.DotNetBar.ButtonItem cell_SCContextMenu;
        private DevComponents.DotNetBar.ButtonItem btnSCDeleteRowMenuItem;
        #endregion
        #region SC Dropdown
        /// <summary>
        /// Size limits for the SmartConnect dropdown tree in pixels; as plain arithmetic, the
        /// maximum height of 300 equals 15 node heights of 20 and the minimum height of 60 equals
        /// 3.
        /// </summary>
        private const int SCDropdownTreeMinWidth = 210;
        private const int SCDropdownTreeMinHeight = 60;
        private const int SCDropdownTreeMaxHeight = 300;
        private const int SCDropdownNodeHeight = 20;
        /// <summary>
        /// Pop-up form, tree, target grid cell and wire type list for the SmartConnect dropdown;
        /// all are null until assigned.
        /// </summary>
        private System.Windows.Forms.Form SCDropdownForm;
        private AdvTree SCDropdownTree;
        private GridCell SCDropdownCell;
        private List<string> SCWireTypes;
        #endregion

        #endregion SmartConnect
        #region SmartRoom
        /// <summary>
        /// SmartRoom data rows, typed as ReadJsonRules.SmartRoomData; null until assigned.
        /// </summary>
        private List<ReadJsonRules.SmartRoomData> currentSmartRoomData;
        #region SRContextMenu
        /// <summary>
        /// Context menu bar, root item and delete-row item for SmartRoom cells, paralleling the
        /// SmartConnect menu fields.
        /// </summary>
        private DevComponents.DotNetBar.ContextMenuBar cell_SRContextMenuBar;
        private DevComponents.DotNetBar.ButtonItem cell_SRContextMenu;
        private DevComponents.DotNetBar.ButtonItem btnSRDeleteRowMenuItem;
        #endregion
        #endregion
        #endregion
        #region Settings Private Vars
        /// <summary>
        /// Starts at the Light theme value.
        /// </summary>
        private IXRARIX.Project.ApplicationSettings.UserSettingsSection.Themes beforeTheme = IXRARIX.Project.ApplicationSettings.UserSettingsSection.Themes.Light;
        /// <summary>
        /// Starts at the Low anti-alias value.
        /// </summary>
        private IXRARIX.Project.ApplicationSettings.UserSettingsSection.AntiAliases beforeAntiAlias = IXRARIX.Project.ApplicationSettings.UserSettingsSection.AntiAliases.Low;
        /// <summary>
        /// Starts false; beforeIgnoredAudits on the next line starts null.
        /// </summary>
        private bool beforeBlockStyle = false;
        private List<string> beforeIgnoredAudits;
        /// <summary>
        /// Backing flags for the two event properties; both default to false, so the first
        /// assignment of true attaches the handlers.
        /// </summary>
        private bool _EnableSettingBackstageEvents;
        private bool _EnableSmartConnectEvents;

        /// <summary>
        /// Further event flags that also default to false.
        /// </summary>
        private bool _EnableSmartRoomEvents;
        private bool _EnableAuditEvents;
        /// <summary>
        /// Both flags start false.
        /// </summary>
        private bool settingsClosing = false;
        private bool settingsOpenAfterClose = false;
        /// <summary>
        /// Made by ApplyUISettings on the first start and handed to the project, so edits made
        /// through this field are visible to everything that reads Project.Instance.settings.
        /// </summary>
        public IXRARIX.Project.ApplicationSettings settings;
        /// <summary>
        /// Images for the on and off states of settings toggles; null until assigned.
        /// </summary>
        private Image ToggleOnImg;
        private Image ToggleOffImg;
        private DevComponents.DotNetBar.LabelX settingsMousedOverPropLbl;
        private DevComponents.DotNetBar.LabelX settingsSelectedPropLbl;
        #endregion
        #region REST API Stuff
        /// <summary>
        /// Project, product and scratch folder paths; all null until assigned.
        /// </summary>
        public string ProjectDirectory;
        public string ProjectProductsDirectory;
        public string ScratchDirectory;
        public string ScratchProductDirectory;
        /// <summary>
        /// Created together with the form, so the license status object is non-null from
        /// construction onward.
        /// </summary>
        LicenseStatus status = new LicenseStatus();
        #endregion

        #region Images
        /// <summary>
        /// A plain save icon and a colored save icon, both taken from the project resources when
        /// the form is constructed.
        /// </summary>
        private Image saveImg = Resources.save;
        private Image saveDirtyImg = Resources.save_color;
        public Image FolderIcon;
        #endregion
        /// <summary>
        /// Null until assigned.
        /// </summary>
        private ReferenceFileUpdater FileUpdater;
        private bool isLoginDialogOpen = false;


        private bool isClosing = false;
        /// <summary>
        /// Starts at 333 pixels.
        /// </summary>
        private int rightDockWidthBeforeHiding = 333;
        /// <summary>
        /// Default colors for the status bar background and its label text, given as explicit RGB
        /// values.
        /// </summary>
        public Color DefStatBarColor = Color.FromArgb(41, 57, 85);
        public Color DefStatBarLblColor = Color.FromArgb(241, 243, 247);

        /// <summary>
        /// References to the layout, print, schedule, SOO2, room assignment and ribbon
        /// customization designers; each starts null.
        /// </summary>
        private LayoutDesigner _layout = null;
        private PrintDesigner _print = null;
        private ScheduleDesigner _schedule = null;
        private SOO2Designer _soo2 = null;
        private RoomAssignmentDesigner _roomAssign = null;
        private CustomizeRibbonDesigner _customizeRibbon = null;

        /// <summary>
        /// Backing value for the form's dirty state; defaults to false.
        /// </summary>
        private bool _isDirty;
        private bool isChildForm = false;
        private bool hasFinalized = false;
        private bool initialOnlineModeSet = false;
        private bool reselectRiserPage = false;
        /// <summary>
        /// Timers declared here; they are null until created.
        /// </summary>
        private Timer cleanUpDelay;
        private Timer FeedbackTimer;
        /// <summary>
        /// Event enable flag; defaults to false.
        /// </summary>
        private bool _EnableEvents;

        /// <summary>
        /// Public flag that starts false.
        /// </summary>
        public bool TryingToClose = false;
        /// <summary>
        /// Defaults to 0, as does lastMDICount on the next line.
        /// </summary>
        private int designerIDToUpdate;
        public int lastMDICount;

        /// <summary>
        /// Both start at their defaults, false and null.
        /// </summary>
        private bool errorDialogOpen;
        private string lastErrorMessage;
        private bool mouseDown;
        /// <summary>
        /// Public flag that starts false.
        /// </summary>
        public bool updatingTabs = false;
        /// <summary>
        /// Container for the form's components.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Public ribbon control.
        /// </summary>
        public RibbonControl Ribbonbar;
        private ButtonItem btnSave_scb;
        private ButtonItem btnPaste_scb;
        private ButtonItem btnUndo_scb;
        private ButtonItem btnRedo_scb;
        private ButtonItem buttonItem106;
        private ButtonItem buttonItem101;
        private ButtonItem buttonItem157;
        private ButtonItem buttonItem202;
        private ButtonItem buttonItem203;
        private ButtonItem buttonItem204;
        private ButtonItem buttonItem205;
        private ButtonItem buttonItem206;
        private ButtonItem buttonItem207;
        private ButtonItem buttonItem208;
        private ButtonItem buttonItem31;
        private ButtonItem buttonItem32;
        private ButtonItem buttonItem33;
        private ButtonItem buttonItem53;
        private ButtonItem buttonItem54;
        /// <summary>
        /// Internal application command object.
        /// </summary>
        internal Command AppCommand;
        private PanelDockContainer panelDockContainer1;
        private DockContainerItem dockContainerItem1;
        private DockSite dockSite2;
        private DockSite dockSite1;
        private DockSite dockSite3;
        private DockSite dockSite4;
        private DockSite dockSite5;
        private DockSite dockSite6;
        private DockSite dockSite7;
        private DockSite dockSite8;
        private DotNetBarManager dotNetBarManager1;
        private RibbonPanel mainRibbonPanel;
        private RibbonPanel ribbonPanel2;
        private RibbonBar ribbonBar7;
        private RibbonBar ribbonBar6;
        private RibbonPanel ribbonPanel6;
        private RibbonBar ribbonBar17;
        private RibbonBar ribbonBar16;
        /// <summary>
        /// Start button of the ribbon's file menu.
        /// </summary>
        private Office2007StartButton buttonFile;
        /// <summary>
        /// Tab control that holds the start, open, save, print, export and other backstage panels
        /// declared below.
        /// </summary>
        private SuperTabControl SubmittalTab;
        private SuperTabControlPanel tabPnlHelp;
        private SuperTabItem tabHelp;
        private SuperTabControlPanel tabPnlStart;
        private SuperTabItem tabStart;
        private SuperTabControlPanel tabPnlOpen;
        private SuperTabItem tabOpen;
        private SuperTabItem tabPrint;
        private ItemContainer menuFileContainer;
        private ItemContainer menuFileTwoColumnContainer;
        private ItemContainer menuFileItems;
        private ButtonItem buttonItem20;
        private ButtonItem buttonItem21;
        private ButtonItem buttonFileSaveAs;
        private ItemContainer itemContainer12;
        private LabelItem labelItem1;
        private ButtonItem buttonItem56;
        private ButtonItem buttonItem57;
        private ButtonItem buttonItem58;
        private ButtonItem buttonItem59;
        private ButtonItem buttonItem23;
        private ButtonItem buttonItem24;
        private ButtonItem buttonItem25;
        private ItemContainer menuFileMRU;
        private LabelItem labelItem8;
        private ButtonItem buttonItem26;
        private ButtonItem buttonItem27;
        private ButtonItem buttonItem2;
        private ButtonItem buttonItem29;
        private ItemContainer menuFileBottomContainer;
        private ButtonItem buttonOptions;
        private ButtonItem buttonExit;
        private ItemPanel helpItemPanel;
        private ButtonItem buttonItem76;
        private ButtonItem buttonItem75;
        private ButtonItem buttonItem74;
        private ButtonItem buttonItem73;
        private ButtonItem buttonItem77;
        private ButtonItem buttonItem8;
        private ButtonItem buttonItem9;
        private ButtonItem buttonItem10;
        private ButtonItem buttonItem11;
        private ButtonItem buttonItem12;
        private LabelX labelX4;
        private LabelX labelX1;
        private LabelX labelX2;
        private ContextMenuBar contextMenuBar1;
        private Bar leftSideBar;
        internal Bar bar2;
        internal LabelItem lblStatus1;
        internal ItemContainer contViewSystem;
        internal LabelItem lblStatus2;
        private DockContainerItem dockContainerItem4;
        private Bar rightSideBar;
        private CircularProgressItem circularProgressItem1;
        private DevComponents.DotNetBar.Controls.TextBoxX commandBox;
        private ItemPanel commandsItemPanel;
        private ButtonItem buttonItem19;
        private TextBoxItem txtCommand;
        internal System.Windows.Forms.ListView listPrintPages;
        private LabelX labelX7;
        private SuperTabControlPanel tabPnlProject;

        private SuperTabItem tabProject;
        internal SuperTabControlPanel tabPnlExport;
        internal PanelEx PanelEx2;
        public DevComponents.DotNetBar.ButtonX btnExportNow;
        internal SuperTabItem tabExport;
        private SuperTabControlPanel tabPnlSaveAs;
        private LabelX labelX9;
        private SuperTabItem tabSaveAs;
        private DevComponents.DotNetBar.ButtonX btnSaveAs;
        private DevComponents.DotNetBar.ButtonX btnOpenBrowse;
        private DevComponents.DotNetBar.ButtonX btnSaveProjTemplate;
        private DevComponents.DotNetBar.Controls.TextBoxX txtProjTemplateName;
        private ButtonItem btnCut_scb;
        private ButtonItem btnCopy_scb;
        internal LabelItem lblStatus3;
        private ButtonItem buttonItem22;
        public TabStrip tabStrip1;
        private TabItem tabItem2;
        private ControlContainerItem commandContainer;
        private ProgressBarItem progressBarItem1;
        /// <summary>
        /// Public project dashboard control.
        /// </summary>
        public ProjectDashboard projectDashboard1;
        public ItemPanel listOpenRecentProject;
        public ItemPanel listOpenRecentPlace;
        public ItemPanel listSaveAsPlace;
        public StyleManager styleManager1;
        /// <summary>
        /// Numeric input for the print copy count; public like the print and printer selection
        /// controls near it.
        /// </summary>
        public DevComponents.Editors.IntegerInput numPrintCopies;
        public DevComponents.DotNetBar.ButtonX btnPrintNow;
        /// <summary>
        /// Timers for license checks, auto-save and activation; autoSaveTimer and activateTimer are
        /// public.
        /// </summary>
        private Timer licenseTimer;
        public Timer autoSaveTimer;
        public Timer activateTimer;
        internal LabelItem labelItem2;
        internal ButtonItem tPrint;
        internal ButtonItem btnProjectRefresh;
        private SuperTabControlPanel tabPnlSave;
        private SuperTabItem tabSave;
        public DevComponents.DotNetBar.ButtonX btnPrintSetup;
        public DevComponents.DotNetBar.Controls.ComboBoxEx cmbPrinterSelect;
        /// <summary>
        /// Public timer named for save reminders.
        /// </summary>
        public Timer tmrNagToSave;
        internal ButtonItem btnShowProps;
        internal SuperTabControlPanel tabPnlImport;
        internal PanelEx panelEx3;
        internal SuperTabItem tabImport;
        public LabelX lblPrintCopies;
        /// <summary>
        /// Print preview container of the project's UnScrollablePanel type.
        /// </summary>
        public VisualControls.Class.UnScrollablePanel pnlPreviewContainer;
        public SuperTabControlPanel tabPnlPrint;
        public LabelX lblPrintProgress;
        internal DevComponents.DotNetBar.Controls.ProgressBarX ProgressBarX1;
        private Timer tmrActivateDesigner;
        private Timer tmrUpdateUI;
        private CircularProgressItem circularProgressItem2;
        private SuperTabControlPanel tabPnlSubmittal;
        private SuperTabItem tabSubmittal;
        private Panel panel1;
        private ControlContainerItem controlContainerItem1;
        internal Panel pnlSubmittalCol3;
        internal Panel pnlSubmittalCol2;
        internal Panel pnlSubmittalCol1;
        internal LabelX lblSubmittalCol3;
        internal LabelX lblSubmittalCol2;
        internal LabelX lblSubmittalCol1;
        private PanelEx panelEx1;
        private LabelX lblBackStageExport;
        public DevComponents.DotNetBar.Controls.ComboBoxEx drpPageSize;
        private ContextMenuBar contextMenuBar2;
        public ButtonItem btnHelpWebsite;
        public ButtonItem btnHelpDocumentation;
        public ButtonItem btnHelpEmail;
        private PictureBox pictureBox1;
        private TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Public document preview control from the submittal generator's editors.
        /// </summary>
        public IXRARIX.SubmittalGenerator.docEditors.docPreview docPreview1;
        public CheckBox chkSubmittalPaginate;
        internal DevComponents.DotNetBar.ButtonX btnCreateReport;
        public LabelX lblPreview;
        public TabSideBar rightTabSideBar;
        public TabSideBar leftTabSideBar;
        private LabelItem lblOfflineMode;
        private ButtonItem btnOfflineMode;
        private PanelEx panelEx4;
        public DevComponents.DotNetBar.ButtonX btnImport5;
        public DevComponents.DotNetBar.ButtonX btnImport4;
        public DevComponents.DotNetBar.ButtonX btnImport2;
        public DevComponents.DotNetBar.ButtonX btnImport3;
        public DevComponents.DotNetBar.ButtonX btnImport1;
        private LabelX lblBackStageImport;
        public ButtonItem btnNlightResources;
        private LabelX lblRssNews;
        public ItemPanel itemPanelRssNews;
        public ItemPanel itmPnlProductNews;
        internal LabelX lblSubmittal;
        internal DevComponents.DotNetBar.ButtonX btnReset;
        private LabelX lblStartProductNews;
        public ItemPanel itmPnlStartRecentPlaces;
        private LabelX lblStartRecents;

        private TableLayoutPanel tableLayoutPanel3;
        protected TableLayoutPanel tblLayoutStart;
        public ItemPanel listProjTemplates;
        internal LabelX lblHelp;
        internal LabelX labelX6;
        internal LabelX lblSaveAs;
        internal LabelX lblProject;
        internal LabelX lblStart;
        private SuperTabControlPanel tabPnlPurge;
        internal LabelX labelX5;
        /// <summary>
        /// Public check boxes for the purge options, acted on through btnDoPurge.
        /// </summary>
        public DevComponents.DotNetBar.Controls.CheckBoxX chkUnreferencedCuts;
        public DevComponents.DotNetBar.Controls.CheckBoxX chkPDFOriginals;
        public DevComponents.DotNetBar.Controls.CheckBoxX chkProductImages;
        public DevComponents.DotNetBar.Controls.CheckBoxX chkUnusedProducts;
        public DevComponents.DotNetBar.Controls.CheckBoxX chkAllCuts;
        public DevComponents.DotNetBar.Controls.CheckBoxX chkAllImages;
        public DevComponents.DotNetBar.ButtonX btnDoPurge;
        public SuperTabItem tabPurge;
        private LabelX labelX14;
        private LabelX labelX13;
        private LabelX labelX12;
        private LabelX labelX11;
        private LabelX labelX10;
        private LabelX labelX8;
        private ButtonItem btnPop;
        private NodeConnector nodeConnector1;
        private ElementStyle elementStyle1;
        private LabelX labelX15;
        private DevComponents.AdvTree.ColumnHeader columnHeader1;
        private DevComponents.AdvTree.ColumnHeader columnHeader2;
        public AdvTree treeExport;
        private ContextMenuBar contextMenuTabs;
        private ButtonItem buttonItem1;
        private ButtonItem btnCloseAllTabs;
        private ButtonItem btnCloseAllPrintTabs;
        public ButtonItem btnTrainingVideos;
        private SuperTabControlPanel tabPnlSettings;
        internal LabelX lblSettings;
        private SuperTabItem tabSettings;
        /// <summary>
        /// Settings tab control whose pages hold the application, SmartRoom, SmartConnect, keyboard
        /// and audit settings.
        /// </summary>
        private DevComponents.DotNetBar.SuperTabControl tabCtrlSettings;
        private SuperTabControlPanel tabPnlSettingsApplication;
        private System.Windows.Forms.Panel pnlApplication;
        private SuperTabItem tabSettingsApplication;
        private SuperTabControlPanel tabSmartRoomPnl;
        private System.Windows.Forms.Panel pnlSmartRooms;
        private ButtonX btnSRClear;
        private ButtonX btnSRExport;
        private ButtonX btnSRImport;
        /// <summary>
        /// Grid showing SmartRoom rows, with its clear, export and import buttons declared just
        /// above.
        /// </summary>
        private SuperGridControl gridSmartRoom;
        private LabelX labelX16;
        private SuperTabItem tabSettingsSmartRooms;
        private SuperTabControlPanel tabSmartConnectPnl;
        private System.Windows.Forms.Panel pnlSmartConnect;
        private ButtonX btnSCClear;
        private ButtonX btnSCExport;
        private ButtonX btnSCImport;
        /// <summary>
        /// Grid that EnableSmartConnectEvents subscribes to; its clear, export and import buttons
        /// are declared just above.
        /// </summary>
        private SuperGridControl gridSmartConnect;
        private LabelX labelX17;
        private SuperTabItem tabSettingsSmartConnect;
        private SuperTabControlPanel tabHotKeyPnl;
        private System.Windows.Forms.Panel pnlKeyboard;
        private LabelX lblSelectKey;
        /// <summary>
        /// Modifier and key combo boxes plus the shortcut list whose selection changes are wired by
        /// EnableSettingBackstageEvents.
        /// </summary>
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbShortcutModifier;
        private LabelX lblModifier;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbShortcutKey;
        private DevComponents.DotNetBar.Controls.ListViewEx listShortcuts;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private LabelX lblKey;
        private LabelX labelX21;
        private SuperTabItem tabSettingsKeyboard;
        private LabelX lblSelectedSettingDesc;
        private System.Windows.Forms.FlowLayoutPanel flowSettingsApplication;
        /// <summary>
        /// Restore-defaults button whose Click is wired by EnableSettingBackstageEvents.
        /// </summary>
        private ButtonX btnSettingsRestoreDefaults;
        private LabelX lblSelectedSettingTitle;
        private SuperTabControlPanel superTabControlPanel1;
        private SuperTabItem tabExit;
        public ButtonItem btnNewsletter;
        private SuperTabControlPanel superTabControlPanel2;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Grid for audit settings.
        /// </summary>
        private SuperGridControl gridAudits;
        private LabelX labelX18;
        private SuperTabItem tabSettingsAudits;
        public DevComponents.DotNetBar.Controls.TextBoxX txtSubmittalDate;
        private System.Windows.Forms.Panel panel3;
        /// <summary>
        /// Public toggle control of the FancyToggle type.
        /// </summary>
        public FancyToggle ImperialTemplateToggle;
        private LabelX labelX3;

        internal SuperTabControlPanel tabPnlCompare;
        internal SuperTabItem tabCompare;
        private LabelX lblProjCompare;
        /// <summary>
        /// Public file comparison dashboard shown on the compare tab.
        /// </summary>
        public VisualControls.Dialogs.FileCompareDashboard fileCompareDashboard1;






        private SuperTabControlPanel tabPnlSync;

        internal LabelX lblSyncTitle;
        private SuperTabItem tabSync;
        /// <summary>
        /// Cloud sync backstage control on the sync tab.
        /// </summary>
        private VisualControls.BackStage.CloudSync cloudSync1;
        private PanelEx panelEx5;
        public DevComponents.DotNetBar.Controls.CheckBoxX chkOpenAfterPrint;
        private DevComponents.DotNetBar.ButtonX btnOpenCloud;
        private DevComponents.DotNetBar.LabelX lblSaveAsTemplate;
        /// <summary>
        /// Three radio buttons with labels for save-as modes: template, new project and new draft.
        /// </summary>
        private System.Windows.Forms.RadioButton rdSaveAsTemplate;
        private DevComponents.DotNetBar.LabelX lblSaveAsNewProject;
        private System.Windows.Forms.RadioButton rdSaveAsNewProject;
        private DevComponents.DotNetBar.LabelX lblSaveAsNewDraft;
        private System.Windows.Forms.RadioButton rdSaveAsNewDraft;
        /// <summary>
        /// Win32 LockWindowUpdate stops painting of the given window until it is called again with
        /// IntPtr.Zero; only one window can be locked at a time, and it returns false on failure.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool LockWindowUpdate(IntPtr hWndLock);
        /// <summary>
        /// Win32 LoadCursorFromFile loads a cursor from a .cur or .ani file and returns its handle,
        /// or IntPtr.Zero if loading fails.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr LoadCursorFromFile(string fileName);

    }
}
