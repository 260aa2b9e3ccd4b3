/*
 * A side panel that shows the project's designs and print pages in an AdvTree, with a toolbar and
 * context menu that act on them. All tree, menu and button handlers are attached or detached
 * together through EnableEvents. Bulk operations such as unlocking risers turn EnableEvents off on
 * this panel and on the main form, then put back the earlier values. Init must run first, because
 * SetImages, the resize logic and the riser handlers all go through mainForm. ApplyUserSettings
 * recolors the tree, panel and filter box from application settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.AdvTree;
using VisualControls.Dialogs;
using System.Threading.Tasks;
using DevComponents.DotNetBar;
using IXRARIX.Common;

namespace VisualControls.SidePanels
{
    public partial class ProjectExplorer : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Icons cached by SetImages; ProjectImg being null is the signal that none of them have
        /// been loaded yet.
        /// </summary>
        Image ProjectImg, Design, PrintPage, ScheduleImg, BlankImg;
        Image ConflictsIcon, SOO, RoomAssign, Rename, Remove, RiserSettings, keyNotes, projectNotes, NewImg, Folder;
        Image AutoLayouts;
        Image LockedRiserPage, CustomizedRiserPage;
        private bool activated;
        private bool isRefreshing;
        frmMain mainForm;
        public bool isUpdating = false;
        public object lastSelectedTabTag = null;
        public object currentSelectedTabTag = null;
        private TemplateController templates;
        private Node lastNode;

        /// <summary>
        /// Backing field for EnableEvents; it starts false, so the constructor's first assignment
        /// of true attaches every handler exactly once.
        /// </summary>
        private bool _EnableEvents;
        private bool NodesSkipped = false;

        private int advTree1SizeOfLastUpdate = 0;
        /// <summary>
        /// List of nodes that won't be added until they are expanded because it's slow to add all of them
        /// </summary>
        private List<string> wereCollapsed;
        private Node tempNode;
        private Node currentNode;
        private bool isFilterUpdating;
        private bool ShiftOrCtrlPressed;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The project tree; its events are subscribed and unsubscribed as one group by the
        /// EnableEvents setter.
        /// </summary>
        private DevComponents.AdvTree.AdvTree advTree1;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.DotNetBar.ElementStyle elementStyle4;
        private DevComponents.DotNetBar.ElementStyle elementStyle2;
        private DevComponents.DotNetBar.ElementStyle elementStyle3;
        private DevComponents.DotNetBar.ContextMenuBar contextMenuBar1;
        private DevComponents.DotNetBar.Command projectCommand;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        /// <summary>
        /// Hidden by the constructor and shown only by SetImages, so the toolbar never appears
        /// without its icons.
        /// </summary>
        internal DevComponents.DotNetBar.Bar sideToolBar;
        internal DevComponents.DotNetBar.ButtonItem btnNew;
        private DevComponents.DotNetBar.ButtonItem btnNewMenuDesign;
        private DevComponents.DotNetBar.ButtonItem btnNewMenuPrint;
        internal DevComponents.DotNetBar.ButtonItem btnCopy;
        internal DevComponents.DotNetBar.ButtonItem btnRename;
        internal DevComponents.DotNetBar.ButtonItem btnDelete;
        internal DevComponents.DotNetBar.ButtonItem btnNewWindow;
        private DevComponents.DotNetBar.ButtonItem contextMenu1;
        private DevComponents.DotNetBar.ButtonItem mNewDesign;
        private DevComponents.DotNetBar.ButtonItem mNewPrint;
        internal DevComponents.DotNetBar.ButtonItem mRename;
        internal DevComponents.DotNetBar.ButtonItem mDelete;
        private DevComponents.DotNetBar.ButtonItem mSaveAsTemplate;
        private DevComponents.DotNetBar.ButtonItem btnManageTemplates;
        internal DevComponents.DotNetBar.ButtonItem mCopy;
        internal DevComponents.DotNetBar.ButtonItem btnRiserSettings;
        private DevComponents.DotNetBar.ButtonItem btnUseAtTemplateForDwgPages;
        private DevComponents.DotNetBar.ButtonItem btnImportPages;
        private DevComponents.DotNetBar.ButtonItem mImportPages;
        private DevComponents.AdvTree.ColumnHeader columnHeader1;
        private DevComponents.AdvTree.ColumnHeader columnHeader2;
        private DevComponents.DotNetBar.ButtonItem mRemoveAll;
        internal DevComponents.DotNetBar.ButtonItem btnGenerateSupplemental;
        private DevComponents.DotNetBar.PanelEx pnlFilter;
        private DevComponents.DotNetBar.ButtonX btnFilter2;
        private DevComponents.DotNetBar.Controls.TextBoxX txtFilter2;
        private DevComponents.DotNetBar.ButtonX btnFitlerIcon;
        private DevComponents.DotNetBar.ButtonItem mExpandAll;
        private DevComponents.DotNetBar.ButtonItem mCollapseAll;
        private DevComponents.DotNetBar.ButtonItem btnUnlockRisers;
        private DevComponents.DotNetBar.ButtonItem btnGenerateDetails;
        private DevComponents.DotNetBar.ButtonItem btnGenerateCADDetails;
        private DevComponents.DotNetBar.ButtonItem btnGenerateTextDetails;
        private DevComponents.DotNetBar.ButtonItem btnGenerateDCHubSchedules;

        /// <summary>
        /// Designer fields are null until InitializeComponent runs, so it must come before any line
        /// that touches a control.
        /// </summary>
        public ProjectExplorer()
        {
            InitializeComponent();
            panelEx1.Dock = DockStyle.Fill;
            // Attaches all handlers, because the backing field is still false at this point.
            EnableEvents = true;
            sideToolBar.Visible = false;
            btnFilter2.Visible = false;
            pnlFilter.Visible = false;
        }

        /// <summary>
        /// Setting true attaches every tree, menu and button handler, and setting false detaches
        /// them all. Setting the value it already has does nothing, so repeated assignments never
        /// stack duplicate subscriptions, which would make each handler run more than once.
        /// </summary>
        public bool EnableEvents
        {
            get
            {
                return _EnableEvents;
            }
            set
            {
                //if we start enabling events, then also link up events that update the object model
                if (value == true && _EnableEvents != true)
                {
                    // The flag is set before subscribing, so the guard above sees the new state on
                    // any later assignment.
                    _EnableEvents = true;
                    advTree1.AfterCollapse += new AdvTreeNodeEventHandler(advTree1_AfterCollapse);
                    advTree1.AfterExpand += new AdvTreeNodeEventHandler(advTree1_AfterExpand);
                    advTree1.BeforeCellEdit += new CellEditEventHandler(advTree1_BeforeCellEdit);
                    advTree1.SelectionChanged += new System.EventHandler(this.advTree1_SelectionChanged);
                    advTree1.BeforeNodeSelect += new AdvTreeNodeCancelEventHandler(advTree1_BeforeNodeSelect);
                    advTree1.AfterNodeSelect += new AdvTreeNodeEventHandler(advTree1_AfterNodeSelect);
                    advTree1.AfterNodeDrop += new TreeDragDropEventHandler(advTree1_AfterNodeDrop);
                    advTree1.NodeClick += new TreeNodeMouseEventHandler(advTree1_NodeClick);
                    advTree1.MouseDown += new System.Windows.Forms.MouseEventHandler(advTree1_MouseDown);
                    advTree1.MouseUp += new System.Windows.Forms.MouseEventHandler(advTree1_MouseUp);
                    projectCommand.Executed += new EventHandler(projectCommand_Executed);
                    mImportPages.Click += new EventHandler(mImportPages_Click);
                    btnManageTemplates.Click += new EventHandler(btnManageTemplates_Click);
                    mCopy.Click += new EventHandler(mCopy_Click);
                    mRename.Click += new EventHandler(mRename_Click);
                    mDelete.Click += new EventHandler(mDelete_Click);
                    mRemoveAll.Click += new EventHandler(mRemoveAll_Click);
                    mSaveAsTemplate.Click += new EventHandler(btnSaveAsTemplate_Click);
                    mExpandAll.Click += new EventHandler(mExpandAll_Click);
                    mCollapseAll.Click += new EventHandler(mCollapseAll_Click);
                    btnUseAtTemplateForDwgPages.Click += new EventHandler(btnUseAtTemplateForDwgPages_Click);
                    panelEx1.Resize += new System.EventHandler(this.panelEx1_Resize);
                    btnFilter2.Click += new System.EventHandler(this.btnFilter_Click);
                    txtFilter2.TextChanged += new System.EventHandler(this.txtFilter_TextChanged);
                    txtFilter2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtFilter2_KeyDown);
                    btnImportPages.Click += new EventHandler(btnImportPages_Click);
                    btnCopy.Click += new EventHandler(btnCopy_Click);
                    btnRename.Click += new EventHandler(btnRename_Click);
                    btnDelete.Click += new EventHandler(btnDelete_Click);
                    btnGenerateCADDetails.Click += new EventHandler(btnGenerateCADDetails_Click);
                    btnGenerateTextDetails.Click += new EventHandler(btnGenerateTextDetails_Click);
                    btnGenerateDCHubSchedules.Click += new EventHandler(btnGenerateDCHUBSchedules_Click);
                    // Wired to MouseUp rather than Click because the handler places the dialog at
                    // the mouse coordinates carried in MouseEventArgs.
                    btnRiserSettings.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnRiserSettings_MouseUp);
                    btnUnlockRisers.Click += new EventHandler(mUnlockRisers_Click);
                }
                else if (value == false && _EnableEvents == true)
                {
                    // Removal with a freshly created delegate still works, because delegates
                    // compare equal when they share a target and a method.
                    _EnableEvents = false;
                    advTree1.AfterCollapse -= new AdvTreeNodeEventHandler(advTree1_AfterCollapse);
                    advTree1.AfterExpand -= new AdvTreeNodeEventHandler(advTree1_AfterExpand);
                    advTree1.BeforeCellEdit -= new CellEditEventHandler(advTree1_BeforeCellEdit);
                    advTree1.SelectionChanged -= new System.EventHandler(this.advTree1_SelectionChanged);
                    advTree1.BeforeNodeSelect -= new AdvTreeNodeCancelEventHandler(advTree1_BeforeNodeSelect);
                    advTree1.AfterNodeSelect -= new AdvTreeNodeEventHandler(advTree1_AfterNodeSelect);
                    advTree1.AfterNodeDrop -= new TreeDragDropEventHandler(advTree1_AfterNodeDrop);
                    advTree1.NodeClick -= new TreeNodeMouseEventHandler(advTree1_NodeClick);
                    advTree1.MouseDown -= new System.Windows.Forms.MouseEventHandler(advTree1_MouseDown);
                    advTree1.MouseUp -= new System.Windows.Forms.MouseEventHandler(advTree1_MouseUp);
                    projectCommand.Executed -= new EventHandler(projectCommand_Executed);
                    mImportPages.Click -= new EventHandler(mImportPages_Click);
                    btnManageTemplates.Click -= new EventHandler(btnManageTemplates_Click);
                    mCopy.Click -= new EventHandler(mCopy_Click);
                    mRename.Click -= new EventHandler(mRename_Click);
                    mDelete.Click -= new EventHandler(mDelete_Click);
                    mRemoveAll.Click -= new EventHandler(mRemoveAll_Click);
                    mSaveAsTemplate.Click -= new EventHandler(btnSaveAsTemplate_Click);
                    mExpandAll.Click -= new EventHandler(mExpandAll_Click);
                    mCollapseAll.Click -= new EventHandler(mCollapseAll_Click);
                    btnUseAtTemplateForDwgPages.Click -= new EventHandler(btnUseAtTemplateForDwgPages_Click);
                    panelEx1.Resize -= new System.EventHandler(this.panelEx1_Resize);
                    btnFilter2.Click -= new System.EventHandler(this.btnFilter_Click);
                    txtFilter2.TextChanged -= new System.EventHandler(this.txtFilter_TextChanged);
                    txtFilter2.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.txtFilter2_KeyDown);
                    btnImportPages.Click -= new EventHandler(btnImportPages_Click);
                    btnCopy.Click -= new EventHandler(btnCopy_Click);
                    btnRename.Click -= new EventHandler(btnRename_Click);
                    btnDelete.Click -= new EventHandler(btnDelete_Click);
                    btnGenerateCADDetails.Click -= new EventHandler(btnGenerateCADDetails_Click);
                    btnGenerateTextDetails.Click -= new EventHandler(btnGenerateTextDetails_Click);
                    btnGenerateDCHubSchedules.Click -= new EventHandler(btnGenerateDCHUBSchedules_Click);
                    btnRiserSettings.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.btnRiserSettings_MouseUp);
                    btnUnlockRisers.Click -= new EventHandler(mUnlockRisers_Click);
                }
            }
        }

        /// <summary>
        /// Turns off automatic riser generation, marks each locked print designer page as unlocked
        /// and resets its print settings, then refreshes the explorer, the design manager and the
        /// tabs. If the active designer no longer exists it is closed, and if it was one of the
        /// pages just unlocked it is reactivated.
        /// </summary>
        private void mUnlockRisers_Click(object sender, EventArgs e)
        {
            IXRARIX.Project.Project.Instance.Properties.AutogenerateRisers = false;
            mainForm.ShowUIBusy(true, true);
            mainForm.UpdateStatus1("Unlocking Riser Pages...");

            // Saves both event flags, then disables them so tree and main form handlers do not
            // react while pages change. Both values are restored after the try/catch, on success
            // and on a caught failure alike.
            bool EE1 = EnableEvents;
            EnableEvents = false;
            bool EE2 = mainForm.EnableEvents;
            mainForm.EnableEvents = false;

            try
            {
                bool ActiveDesignerLocked = false;
                // Iterations run concurrently on thread-pool threads. The only shared local they
                // write is ActiveDesignerLocked, which they only ever set to true.
                Parallel.ForEach(IXRARIX.Project.Project.Instance.GetPrintDesignerData(), drawData =>
                {
                    // Entries that are not PrintDesignerData are skipped; pages that are already
                    // unlocked are left unchanged.
                    if (drawData is IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData data)
                    {
                        if (!data.UnlockedPage) { 
                            data.UnlockedPage = true; //unlock all riser pages only
                            // Records whether the currently open designer is one of the pages
                            // being unlocked, so it can be reactivated after the refresh.
                            if (mainForm.ActiveDesigner != null && mainForm.ActiveDesigner.DesignerID == data.ID)
                            {
                                ActiveDesignerLocked = true;
                            }
                            // Replaces the page's print settings with a newly constructed default
                            // PrintSettings.
                            data.PrintController.Settings = new IXRARIX.Print.PrintSettings();
                        }
                    }
                });
                
                mainForm.isDirty = true;
                UpdateProjectExplorer();
                UpdateDesignManager(0, true);
                mainForm.OrganizeTabs(false); //update tabs in case we are in mdi mode so we remove extra tabs from the riser that became hidden by the unlock riser
                // Only print designers are checked. If the designer's ID is gone from DesignerData
                // after the refresh it is closed; otherwise it is reactivated only if it was
                // unlocked above.
                if (mainForm.ActiveDesigner is IXRARIX.PrintPageDesigner.PrintDesigner)
                {
                    if (!IXRARIX.Project.Project.Instance.DesignerData.ContainsKey(mainForm.ActiveDesigner.DesignerID))
                    {
                        mainForm.ActiveDesigner.UI.RaiseCloseActiveDesigner();
                    }
                    else if(ActiveDesignerLocked)
                    {
                        mainForm.ActiveDesigner.ActivateDesigner();
                    }
                }
                mainForm.ShowUIBusy(false, false);
                mainForm.UpdateStatus1("Riser Pages Unlocked");
            }
            catch (Exception ex)
            {
                // On failure the busy state is cleared and the message is shown; pages already
                // unlocked by the parallel loop keep their new state.
                mainForm.ShowUIBusy(false, false);
                mainForm.UpdateStatus1("Unlocking Riser Pages failed");
                MessageBox.Show(this, ex.Message, "Unlock Riser Pages", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            EnableEvents = EE1;
            mainForm.EnableEvents = EE2;
        }

        /// <summary>
        /// Opens the riser settings dialog next to the cursor. On OK it copies the choices into
        /// project properties and user settings, saves settings, and regenerates all risers; Cancel
        /// changes nothing.
        /// </summary>
        private void btnRiserSettings_MouseUp(object sender, MouseEventArgs e)
        {
            using (frmRiserSettings form = new frmRiserSettings())
            {
                form.StartPosition = FormStartPosition.Manual;
                Point p = btnRiserSettings.PointToScreen(new Point(e.X, e.Y));
                int x = p.X;
                // Moves the dialog up by half its height so it is centered on the click point
                // vertically. For example, a 400 px dialog clicked at screen y 900 gets add = 200
                // and y = 700.
                int add = (int)Math.Round(form.Height * .5);
                int y = p.Y - add;
                // If the dialog's bottom plus a 10 px margin would pass the main form's bottom, it
                // moves up another half height. Continuing the example, bottom 700 + 400 + 10 =
                // 1110; with the form bottom at 1000 this gives y = 500, so the dialog ends at the
                // click point.
                if (y + form.Height + 10 > mainForm.Location.Y + mainForm.Height)
                {
                    y -= add;
                }
                form.Location = new Point(x, y);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    IXRARIX.Project.Project.Instance.Properties.AutogenerateRisers = form.AutoGenerate;
                    IXRARIX.Project.Project.Instance.settings.User.AutoRiserConvertToBlack = form.BlackWhite;
                    // These two are inverted: grouping luminaires in the dialog means not
                    // expanding them, and showing IDs means not hiding them.
                    IXRARIX.Project.Project.Instance.settings.User.AutoRiserExpandLuminaires = !form.GroupLums;
                    IXRARIX.Project.Project.Instance.settings.User.HideUniqueIds = !form.ShowIDs;
                    IXRARIX.Project.Project.Instance.Properties.IncludedRiserWireTypes = form.IncludedWireTypes;
                    IXRARIX.Project.Project.Instance.settings.User.ShowNetToNetPortNumsInRisers = form.ShowPortNums;
                    IXRARIX.Project.Project.Instance.Properties.RiserPageSize = form.PageSize;
                    IXRARIX.Project.Project.Instance.Properties.RiserMaxCols = form.MaxCols;
                    IXRARIX.Project.Project.Instance.Properties.RiserMaxRows = form.MaxRows;
                    IXRARIX.Project.Project.Instance.Properties.RiserMaxNetRows = form.MaxNetRows;
                    IXRARIX.Project.Project.Instance.Properties.IncludeRoomlessRisers = form.IncludeRoomlessRisers;
                    IXRARIX.Project.Project.Instance.Properties.IncludeSSIRisers = form.IncludeSSIRisers;
                    IXRARIX.Project.Project.Instance.Properties.IncludeUnconnectedSSIRisers = form.IncludeUnconnectedSSI;
                    // Settings are saved before GenerateAllRisers, so generation runs after the
                    // new values are stored.
                    mainForm.SaveSettings();
                    IXRARIX.Project.Project.Instance.RiserManager.GenerateAllRisers();
                }
            }
        }

        /// <summary>
        /// AfterExpand is detached during ExpandAll so it does not fire once per node. It is then
        /// invoked once by hand with null event args, so advTree1_AfterExpand has to tolerate a
        /// null e.
        /// </summary>
        private void mExpandAll_Click(object sender, EventArgs e)
        {
            advTree1.AfterExpand -= new AdvTreeNodeEventHandler(advTree1_AfterExpand);

            advTree1.ExpandAll();

            advTree1.AfterExpand += new AdvTreeNodeEventHandler(advTree1_AfterExpand);

            advTree1_AfterExpand(advTree1, null);
        }

        /// <summary>
        /// AfterCollapse is detached so CollapseAll does not raise it for each node. Unlike
        /// expand-all, the handler is not run afterward.
        /// </summary>
        private void mCollapseAll_Click(object sender, EventArgs e)
        {
            advTree1.AfterCollapse -= new AdvTreeNodeEventHandler(advTree1_AfterCollapse);
            advTree1.AutoScrollPosition = new Point(advTree1.AutoScrollPosition.X, 0); //Scroll Up for a clean collapse
            advTree1.CollapseAll();
            advTree1.AfterCollapse += new AdvTreeNodeEventHandler(advTree1_AfterCollapse);
        }

        /// <summary>
        /// Stores the main form that SetImages, the resize logic and the command handlers depend
        /// on. Call this once, before the panel is used.
        /// </summary>
        public void Init(frmMain main)
        {
            mainForm = main;
            advTree1.DragDropNodeCopyEnabled = false; //Don't allow node copy.  Only move.
            // Selection highlighting is hidden whenever the tree does not have focus.
            advTree1.HideSelection = true;
            //This tries to apply resize logic to slim down the form to fit on smaller screens
            panelEx1_Resize(null, null);
            // Sets the main form's tab strip to avoid flicker when switching MDI forms.
            main.tabStrip1.MdiNoFormActivateFlicker = true;
            // Subscribed here rather than in EnableEvents, so it stays attached regardless of that
            // flag. Calling Init again would attach it a second time.
            advTree1.AfterCellEditComplete += AdvTree1_AfterCellEditComplete;
        }

        /// <summary>
        /// Loads every icon once; the null check on ProjectImg makes later calls return
        /// immediately. Tree and most menu images are 16 px, while rename, delete, new, copy,
        /// unlock and import use iconSize, which is 20.
        /// </summary>
        private void SetImages()
        {
            if (ProjectImg == null)
            {
                int iconSize = 20;
                ProjectImg = mainForm.IconHelper("Project", 16);
                Design = mainForm.IconHelper("SelectDesign", 16);
                PrintPage = mainForm.IconHelper("PrintPages", 16);
                Rename = mainForm.IconHelper("RenameSelected", iconSize);
                Remove = mainForm.IconHelper("DeleteProduct", iconSize);
                AutoLayouts = mainForm.IconHelper("magicwand", 16);
                RiserSettings = mainForm.IconHelper("RiserAutoGenerate", 16);
                keyNotes = mainForm.IconHelper("addKeynote", 16);
                projectNotes = mainForm.IconHelper("addTextNote", 16);
                NewImg = mainForm.IconHelper("New", iconSize);
                SOO = mainForm.IconHelper("SOOTable", 16);
                RoomAssign = mainForm.IconHelper("SOORoomAssignment", 16);
                ScheduleImg = mainForm.IconHelper("PlaceLegend", 16);
                ConflictsIcon = mainForm.IconHelper("AuditError", 16);
                btnFitlerIcon.Image = mainForm.IconHelper("FilterMini", 16);
                Folder = mainForm.IconHelper("Folder", 16);

                // Chained assignments give the context menu item and the matching toolbar button
                // the same Image instance.
                mRename.Image = btnRename.Image = Rename;
                mDelete.Image = btnDelete.Image = mRemoveAll.Image = Remove;
                btnRiserSettings.Image = RiserSettings;
                btnGenerateSupplemental.Image = AutoLayouts;
                mCopy.Image = btnCopy.Image = mainForm.IconHelper("CopyProduct", iconSize);
                btnUnlockRisers.Image = mainForm.IconHelper("Unlock", iconSize);
                mNewDesign.Image = btnNew.Image = NewImg;
                btnNewMenuDesign.Image = Design;
                mNewPrint.Image = btnNewMenuPrint.Image = PrintPage;
                btnUseAtTemplateForDwgPages.Image = AutoLayouts;
                mImportPages.Image = btnImportPages.Image = mainForm.IconHelper("Import", iconSize);

                LockedRiserPage = mainForm.IconHelper("Lock", 16);
                CustomizedRiserPage = mainForm.IconHelper("Unlock", 16);
                // A 16 px empty image, matching the size of the tree icons.
                BlankImg = IXRARIX.Common.ImageHelper.EmptyImage(16);
                // Shows the toolbar only now that its images are assigned, completing the hide
                // done in the constructor.
                sideToolBar.Visible = true;
            }
        }

        bool tglFeatureCopy = true;
        /// <summary>
        /// Applies theme colors from the settings to the control, the tree, the main panel and the
        /// filter box.
        /// </summary>
        public void ApplyUserSettings(IXRARIX.Project.ApplicationSettings settings)
        {
            BackColor = settings.BackGroundColor;
            advTree1.BackgroundStyle.BackColor = settings.PanelBackground;
            advTree1.BackgroundStyle.BackColor2 = settings.PanelBackground;
            advTree1.BackgroundStyle.BorderColor = settings.BorderColor;
            advTree1.BackgroundStyle.BorderColor2 = settings.BorderColor;
            advTree1.ForeColor = settings.FontColor;
            // Indexes the tree's first style directly, so the Styles collection must contain at
            // least one entry.
            advTree1.Styles[0].TextColor = settings.FontColor;
            panelEx1.Style.BackColor1.Color = settings.PanelBackground;
            panelEx1.Style.BackColor2.Color = settings.PanelBackground;
            txtFilter2.BackColor = settings.PanelBackground;
            txtFilter2.ForeColor = settings.FontColor;
            // All four border colors are set to the panel background, so the filter box shows no
            // visible border against the panel.
            txtFilter2.BorderStyle = BorderStyle.None;
            txtFilter2.Border.BackColor = settings.PanelBackground;
            txtFilter2.Border.BackColor2 = settings.PanelBackground;
            txtFilter2.Border.BorderColor = settings.PanelBackground;
            txtFilter2.Border.BorderColor2 = settings.PanelBackground;
            pnlFilter.BackColor = settings.PanelBackground;

            // Clears any text the panel would otherwise draw over its background.
            panelEx1.Text = "";
            advTree1.Cursor = settings.DefaultCursor;
        }


    }
}
