/*
 * Sets up the main ribbon form at startup and fills its smart-room and audit grids. LoadInitialUI
 * sets up the MDI and ribbon chrome and resolves the common application data folder: a versioned
 * folder if it exists, otherwise an unversioned one. It creates the template and scratch folders,
 * then loads themed icons through IconHelper, IconPathHelper and DisabledIconHelper, which all
 * build paths from CommonApplicationPath. LoadInitialClassesOnActivated hides the form and builds
 * the explorer, open/save, backstage and UI controllers before handling command-line arguments.
 * FillSmarRoomGrid shows smart-room data with duplicates removed, and InitializeAuditColumns must
 * create the four audit columns before FillAuditGrid will add any rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common;
using IXRARIX.Common.WindowsControls;
using IXRARIX.Project;
using VisualControls.BackStage;
using VisualControls.Dialogs;
using VisualControls.SidePanels;

namespace VisualControls
{
    public partial class frmMain : RibbonForm
    {
        #region Initialize UI

        /// <summary>
        /// Order matters here: CommonApplicationPath is resolved before any IconHelper call,
        /// because every icon path is built from it.
        /// </summary>
        public void LoadInitialUI()
        {
            SplashScreen.UpdateStatusText("UI...");

            AppState = new ApplicationCloudState(this);

            DoubleBuffered = true;

            IsMdiContainer = true;

            dotNetBarManager1.MdiSystemItemVisible = false;
            Ribbonbar.MdiSystemItemVisible = false;

            commandBox.Visible = false;
            txtCommand.Visible = false;
            commandsItemPanel.Visible = false;

            lblStatus1.Text = "";
            lblStatus2.Text = "";

            // Export Button to State design
            btnSaveProjTemplate.Location = btnSaveAs.Location;
            // Calls the save-as radio handler directly with null sender and args so its effect
            // applies at startup; the handler must accept nulls.
            rdSaveAs_CheckedChanged(null, null);

            dotNetBarManager1.BottomDockSite.GetDocumentUIManager().Dock(bar2);

            Project_UISelectSidePanel(AppUIController.SidePanelTypes.CommandControls);

            tabStrip1.Dock = DockStyle.Top;

            try
            {
                // For version 3.2 this yields "Visual Controls\3.2" under CommonApplicationData;
                // if that folder is missing, the plain "Visual Controls" folder is used instead,
                // without checking that it exists.
                ProgramaDataFolderName = string.Format("Visual Controls\\{0}.{1}", Project.currentVersion.Major, Project.currentVersion.Minor);
                CommonApplicationPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + ProgramaDataFolderName + "\\";
                if (!Directory.Exists(CommonApplicationPath))
                {
                    ProgramaDataFolderName = "Visual Controls";
                    CommonApplicationPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + ProgramaDataFolderName + "\\";
                }

                CommonTemplatesPath = CommonApplicationPath + "Templates\\Common\\";
                UserTemplatesPath = CommonApplicationPath + "Templates\\User\\";
                ScratchDirectory = CommonApplicationPath + "Scratch\\";
                ScratchProductDirectory = CommonApplicationPath + "Scratch\\Products\\";

                // Each folder is created in its own try block so a failure on one does not stop
                // the others; the errors are swallowed silently.
                try
                {
                    FileIO.CreateAndValidateDirectory(CommonTemplatesPath);
                }
                catch { }
                
                try
                {
                    FileIO.CreateAndValidateDirectory(UserTemplatesPath);
                }
                catch
                { }

                try
                {
                    FileIO.CreateAndValidateDirectory(ScratchProductDirectory);
                }
                catch { }

                ProgramUpgrades.UpgradeFromLegacyVisualSolutions(CommonApplicationPath);
            }
            catch (Exception e)
            {
                // Any exception in the block above, including one from the legacy upgrade, ends up
                // here; startup carries on with whatever paths were already assigned.
                System.Windows.Forms.MessageBox.Show("Common app data folder needs to be created. " + CommonApplicationPath);
            }

            ApplyUISettings();

            // Icons
            btnUndo_scb.Image = this.IconHelper("Undo", 16);
            btnUndo_scb.DisabledImage = this.DisabledIconHelper("Undo", 16);

            btnRedo_scb.Image = this.IconHelper("Redo", 16);
            btnRedo_scb.DisabledImage = this.DisabledIconHelper("Redo", 16);

            saveImg = this.IconHelper("Save", 16);
            saveDirtyImg = this.IconHelper("SaveChangesPending", 16);
            FolderIcon = this.IconHelper("Folder", 32);

            btnOpenBrowse.Image = FolderIcon;
            btnSaveAs.Image = FolderIcon;
            btnSaveProjTemplate.Image = this.IconHelper("Save", 32);
            btnPrintNow.Image = this.IconHelper("ImportPDF", 32);

            btnExportNow.Image = this.IconHelper("Export", 32);
            btnOpenCloud.Image = this.IconHelper("Find", 32);

            btnPop.Image = this.IconHelper("float", 16);
            btnPop.Text = "";
        }

        /// <summary>
        /// Tries the exact-size themed PNG first and falls back to the 32-pixel one scaled down.
        /// For example, ("Undo", 16) tries Icons\&lt;theme&gt;\16\Undo.png; if that is absent it
        /// resizes Icons\&lt;theme&gt;\32\Undo.png to 16x16. It returns null when neither exists.
        /// </summary>
        public Image IconHelper(string name, int size)
        {
            var path = IconPathHelper(name, size.ToString());

            // IconPathHelper returns null rather than a path when the file is missing, so this
            // null check covers the missing-icon case.
            if (path != null && File.Exists(path))
            {
                return new Bitmap(path);
            }

            path = IconPathHelper(name, "32");

            if (!string.IsNullOrEmpty(path))
            {
                return ImageHelper.ResizeImage(path, size, size);
            }

            return null;
        }

        /// <summary>
        /// The theme folder is "dark" only for the Dark theme; every other theme maps to "light".
        /// This returns null instead of a non-existent path so callers can test for absence.
        /// </summary>
        public string IconPathHelper(string iconName, string size)
        {
            var searchPath = Path.Combine(new string[]{
                        this.CommonApplicationPath,
                        "Icons",
                        this.settings.User.Theme == ApplicationSettings.UserSettingsSection.Themes.Dark? "dark" : "light",
                        size, iconName + ".png"
                    });

            if (!File.Exists(searchPath))
            {
                return null;
            }

            return searchPath;
        }

        /// <summary>
        /// Disabled icons are neither themed nor stored per size: one file,
        /// Icons\Disabled\&lt;name&gt;_disable.png, is used as-is at 32 and resized for any other
        /// size, and null is returned when the file is missing.
        /// </summary>
        public Image DisabledIconHelper(string name, int size)
        {
            var path = Path.Combine(this.CommonApplicationPath, Path.Combine("Icons", Path.Combine("Disabled", name + "_disable.png")));

            if (path != null && File.Exists(path))
            {
                if (size != 32)
                    return ImageHelper.ResizeImage(path, size, size);
                return new Bitmap(path);
            }

            return null;
        }

        /// <summary>
        ///  this serves no purpose besides loading classes when the applicaton is opened instead of after the application has a change 
        ///   to be shown.
        /// </summary>
        public void LoadInitialClassesOnActivated()
        {
            SplashScreen.UpdateStatusText("Classes...");

            // Hides the form and pumps pending window messages so the hide takes effect before the
            // slower construction below.
            Hide();
            Application.DoEvents();

            // Starts each activation with a fresh, empty list of open designers.
            OpenDesigners = new List<int>();

            // The explorer and the controllers each receive this form; they are all constructed
            // before the command-line and crashed-file steps below run.
            projectExplorer1.Init(this);
            OpenSave = new ProjectOpenSave(this);
            PrintStageController = new VisualControls.BackStage.BackStagePrint(this);
            ExportStageController = new VisualControls.BackStage.BackStageExport(this);

            StageController = new VisualControls.BackStage.BackStageController(this);
            PurgeStageController = new Purge(this);
            SubmittalStageController = new BackStageSubmittal(this);
            UI = new AppUIController(null);
            
            commandLine.HandleCMDLineArgs(this);
            OpenSave.HasCrashedFiles();

            // The log handlers are attached only here, after command-line and crashed-file
            // handling have run.
            UI.UIAddLogEntry += UI_AddLogEntry;
            UI.UIAppCenterAddLogEntry += UI_AddAppCenterLogEntry;

            // The updater is given FileList.xlsx inside the common application data folder
            // resolved during LoadInitialUI.
            this.FileUpdater = new ReferenceFileUpdater(Path.Combine(CommonApplicationPath, "FileList.xlsx"));
        }
        #endregion

        /// <summary>
        /// When readJSON is false, the grid is rebuilt from the existing currentSmartRoomData
        /// without touching the rule lookup. The grid is cleared first in every case, so an early
        /// return leaves it empty.
        /// </summary>
        private void FillSmarRoomGrid(bool readJSON = true)
        {
            if (gridSmartRoom == null)
                return;

            // Smart-room event handling is turned off while rows change and is restored to its
            // previous value, not forced on, on each of the three exit paths.
            var enabled = EnableSmartRoomEvents;
            EnableSmartRoomEvents = false;

            var grid = this.gridSmartRoom.PrimaryGrid;
            IXRARIX.Common.WindowsControls.ControlHelper.BegingUpdates(gridSmartRoom);

            grid.Rows.Clear();

            if (readJSON)
            {
                // Rule data is loaded lazily on the shared project instance and reused on later
                // calls.
                if (Project.Instance.JsonRuleLookup == null)
                {
                    Project.Instance.JsonRuleLookup = new ReadJsonRules();
                    Project.Instance.JsonRuleLookup.ReadAllRules();
                }

                if(Project.Instance.JsonRuleLookup.smartRoomUserTypes == null)
                {
                    Project.Instance.JsonRuleLookup.ReadJsonSmartRooms();
                }

                // If smart-room types still could not be read, an empty list replaces the current
                // data so a later call with readJSON false also shows nothing.
                if (Project.Instance.JsonRuleLookup.smartRoomUserTypes == null)
                {
                    currentSmartRoomData = new List<ReadJsonRules.SmartRoomData>();
                    IXRARIX.Common.WindowsControls.ControlHelper.EndUpdates(gridSmartRoom);
                    EnableSmartRoomEvents = enabled;
                    return;
                }

                // Copies the list so later changes to currentSmartRoomData do not alter the shared
                // lookup.
                currentSmartRoomData = new List<ReadJsonRules.SmartRoomData>(Project.Instance.JsonRuleLookup.smartRoomUserTypes);
            }

            if (currentSmartRoomData == null || currentSmartRoomData.Count <= 0)
            {
                IXRARIX.Common.WindowsControls.ControlHelper.EndUpdates(gridSmartRoom);
                EnableSmartRoomEvents = enabled;
                return;
            }

            var roomTable = new List<Tuple<string, string, string, string>>();

            // Create the table of unique room types
            foreach (var item in currentSmartRoomData)
            {
                // Null fields become "" here, so the lower-casing comparison below never meets a
                // null.
                var tup = new Tuple<string, string, string, string>(
                    item.RoomType ?? "",
                    item.CodeType ?? "",
                    item.FamilyType ?? "",
                    item.DimmingType ?? "");

                // Keeps a row only if no earlier row matches on all four fields
                // case-insensitively. For example, ("Office","A","F","D") and
                // ("office","a","f","d") collapse into one row showing the first casing seen. Each
                // check scans the whole table, so the cost grows with the square of the item
                // count.
                if (roomTable.FirstOrDefault(x => {
                        return
                            x.Item1.ToLowerInvariant() == tup.Item1.ToLowerInvariant()
                            && x.Item2.ToLowerInvariant() == tup.Item2.ToLowerInvariant()
                            && x.Item3.ToLowerInvariant() == tup.Item3.ToLowerInvariant()
                            && x.Item4.ToLowerInvariant() == tup.Item4.ToLowerInvariant()
                            ;
                    }) == null)
                    roomTable.Add(tup);
            }

            // Sort the room types
            roomTable = roomTable.OrderBy(x => x.Item1).ToList();

            // Fill the grid
            foreach (var item in roomTable)
            {
                var row = new DevComponents.DotNetBar.SuperGrid.GridRow();
                // The row keeps its tuple in Tag, so handlers can read all four values back
                // without parsing cells.
                row.Tag = item;

                row.Cells.Add(new GridCell(item.Item1));
                row.Cells.Add(new GridCell(item.Item2));
                row.Cells.Add(new GridCell(item.Item3));
                row.Cells.Add(new GridCell(item.Item4));

                grid.Rows.Add(row);
            }

            IXRARIX.Common.WindowsControls.ControlHelper.EndUpdates(gridSmartRoom);
            EnableSmartRoomEvents = enabled;
        }

        /// <summary>
        /// Builds a context menu bar holding one "Delete Rooms" item and adds it to the form's
        /// controls. Calling this again creates new items and adds a second bar.
        /// </summary>
        private void SetupSmartRoomCellContextMenu()
        {
            this.btnSRDeleteRowMenuItem = new ButtonItem("btnSRDeleteRowMenuItem"){
                Size = new Size(214, 30),
                Text = "Delete Rooms",
                Image = RibbonXMLReader.IconHelper("SOORowDelete", 16)
            };

            // AutoExpandOnClick makes the parent item open its sub-items when clicked.
            this.cell_SRContextMenu = new DevComponents.DotNetBar.ButtonItem("cell_SRContextMenu") {
                AutoExpandOnClick = true
            };

            cell_SRContextMenu.SubItems.AddRange(new BaseItem[] {
                btnSRDeleteRowMenuItem,
            });

            // Cell ContextMenu Bar
            this.cell_SRContextMenuBar = new ContextMenuBar();
            ((System.ComponentModel.ISupportInitialize)(this.cell_SRContextMenuBar)).BeginInit();
            // These are fixed layout values for the context menu bar itself; the menu opens as a
            // popup from it.
            this.cell_SRContextMenuBar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.cell_SRContextMenuBar.IsMaximized = false;
            this.cell_SRContextMenuBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                cell_SRContextMenu
            });
            this.cell_SRContextMenuBar.Location = new System.Drawing.Point(4, 604);
            this.cell_SRContextMenuBar.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.cell_SRContextMenuBar.Name = "cell_SRContextMenuBar";
            this.cell_SRContextMenuBar.Size = new System.Drawing.Size(441, 28);
            this.cell_SRContextMenuBar.Stretch = true;
            this.cell_SRContextMenuBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.cell_SRContextMenuBar.TabStop = false;

            this.Controls.Add(this.cell_SRContextMenuBar);
        }

        /// <summary>
        /// Rebuilds the audit columns in the order Enabled, Name, Category, Description.
        /// FillAuditGrid adds cells in that same order and refuses to run with fewer than four
        /// columns.
        /// </summary>
        private void InitializeAuditColumns()
        {
            if (this.gridAudits == null)
                return;

            var grid = this.gridAudits.PrimaryGrid;

            IXRARIX.Common.WindowsControls.ControlHelper.BegingUpdates(gridAudits);
            grid.Columns.Clear();
            grid.Rows.Clear();

            DevComponents.DotNetBar.SuperGrid.Style.Padding p = new DevComponents.DotNetBar.SuperGrid.Style.Padding();
            // One padding instance is shared by every header and cell style below: 2 on the top,
            // left and right, and 0 at the bottom.
            p.Top = p.Left = p.Right = 2;
            p.Bottom = 0;

            GridColumn col = new GridColumn("Enabled");
            col.Tag = null;
            col.HeaderText = "";
            col.DisplayIndex = 0;
            col.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.None;
            col.AutoSizeMode = ColumnAutoSizeMode.None;
            col.ResizeMode = ColumnResizeMode.None;
            col.HeaderStyles.Default.Margin = p;
            col.CellStyles.Default.Margin = p;
            col.HeaderStyles.Default.AllowMultiLine = Tbool.False;
            col.HeaderStyles.Default.Alignment = Alignment.BottomLeft;
            col.CellStyles.Default.Alignment = Alignment.MiddleLeft;
            // The Enabled column edits the boolean cell value with a check box; it has no header
            // text and a fixed 24-pixel width.
            col.EditorType = typeof(GridCheckBoxXEditControl);
            col.MinimumWidth = 24;
            col.Width = 24;

            grid.Columns.Add(col);

            col = new GridColumn("Name");
            col.Tag = null;
            col.DisplayIndex = 0;
            col.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.None;
            col.AutoSizeMode = ColumnAutoSizeMode.Fill;
            col.ResizeMode = ColumnResizeMode.None;
            col.HeaderStyles.Default.Margin = p;
            col.CellStyles.Default.Margin = p;
            col.HeaderStyles.Default.AllowMultiLine = Tbool.False;
            col.HeaderStyles.Default.Alignment = Alignment.BottomLeft;
            col.CellStyles.Default.Alignment = Alignment.MiddleLeft;
            col.AllowEdit = false;

            grid.Columns.Add(col);

            col = new GridColumn("Category");
            col.Tag = null;
            col.DisplayIndex = 0;
            col.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.None;
            col.AutoSizeMode = ColumnAutoSizeMode.Fill;
            col.ResizeMode = ColumnResizeMode.None;
            col.HeaderStyles.Default.Margin = p;
            col.CellStyles.Default.Margin = p;
            col.HeaderStyles.Default.AllowMultiLine = Tbool.False;
            col.HeaderStyles.Default.Alignment = Alignment.BottomLeft;
            col.CellStyles.Default.Alignment = Alignment.MiddleLeft;
            col.AllowEdit = false;

            grid.Columns.Add(col);

            col = new GridColumn("Description");
            col.Tag = null;
            col.DisplayIndex = 0;
            col.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.None;
            // Description sizes to its cell content rather than filling the remaining width, and
            // both its header and cells may wrap.
            col.AutoSizeMode = ColumnAutoSizeMode.AllCellsExceptHeader;
            col.ResizeMode = ColumnResizeMode.None;
            col.HeaderStyles.Default.Margin = p;
            col.CellStyles.Default.Margin = p;
            col.HeaderStyles.Default.AllowMultiLine = Tbool.True;
            col.HeaderStyles.Default.Alignment = Alignment.BottomLeft;
            col.CellStyles.Default.Alignment = Alignment.MiddleLeft;
            col.AllowEdit = false;
            col.CellStyles.Default.AllowWrap = Tbool.True;

            grid.Columns.Add(col);

            IXRARIX.Common.WindowsControls.ControlHelper.EndUpdates(gridAudits);
        }

        /// <summary>
        /// Returns without touching the grid unless the columns exist and the audit manager and the
        /// user's disabled-audit list are both available. Otherwise it replaces every row.
        /// </summary>
        private void FillAuditGrid()
        {
            if (gridAudits == null || gridAudits.PrimaryGrid == null ||
                gridAudits.PrimaryGrid.Columns == null || gridAudits.PrimaryGrid.Columns.Count < 4)
                return;

            if (Project.Instance.AuditManager == null || this.settings == null || this.settings.User == null || this.settings.User.DisabledAudits == null)
                return;

            var grid = this.gridAudits.PrimaryGrid;
            IXRARIX.Common.WindowsControls.ControlHelper.BegingUpdates(gridAudits);
            grid.Rows.Clear();

            // Ordering by !CanIgnore puts ignorable audits first, because false sorts before true,
            // then mandatory ones; each group is ordered by category text and then by name.
            foreach (var audit in Project.Instance.AuditManager.GetAuditMetaDatas().OrderBy(x => !x.CanIgnore).ThenBy(x => x.Category.ToString()).ThenBy(x => x.Name).ToList())
            {
                // Only ignorable audits can show as disabled; a mandatory audit appears checked
                // even if its name is in DisabledAudits.
                var disabled = audit.CanIgnore && this.settings.User.DisabledAudits.Contains(audit.Name);

                var row = new GridRow();
                // The row keeps the audit name in Tag, the same value that DisabledAudits is
                // matched against.
                row.Tag = audit.Name;

                var c0 = new GridCell(!disabled);
                row.Cells.Add(c0);

                var c1 = new GridCell(audit.Name ?? "");
                row.Cells.Add(c1);

                var c2 = new GridCell(audit.Category);
                row.Cells.Add(c2);

                var c3 = new GridCell(audit.Description ?? "");
                row.Cells.Add(c3);

                grid.Rows.Add(row);

                // Mandatory audits get a read-only check box and grey text, so their checked state
                // cannot be changed from the grid.
                if (!audit.CanIgnore)
                {
                    c0.AllowEdit = false;
                    c1.CellStyles.Default.TextColor = Color.Gray;
                    c3.CellStyles.Default.TextColor = Color.Gray;
                    c2.CellStyles.Default.TextColor = Color.Gray;
                }
            }

            IXRARIX.Common.WindowsControls.ControlHelper.EndUpdates(gridAudits);
        }
    }
}
