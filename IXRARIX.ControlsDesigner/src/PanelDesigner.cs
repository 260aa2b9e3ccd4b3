/*
 * Sets up and refreshes a panel schedule editor for one inserted product on a drawing. The full
 * constructor builds the property panel and two undo controllers, loads the ribbon from XML and
 * hooks its buttons by name through a recursive walk. It then fetches the schedule for the drawing
 * and insert, keeping it only if its left grid has columns. RefreshDesigner refills both grids and
 * switches the split view, property panel, create button and ribbon bars on or off, depending on
 * whether a schedule exists and whether it is double or grouped. The LGrid and RGrid helpers
 * return null whenever schedule is null, so callers must check.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Grid;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.PanelDesigner;
using IXRARIX.ControlsDesigner.SidePanels;
using IXRARIX.ProductSelection;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner
{
    public partial class PanelDesigner : BasePanelDesigner
    {
        #region Instance Varaibles
        /// <summary>
        /// Filled by SetupDesignerBtnsWalk and keyed by the button's Name. RefreshDesigner checks
        /// ContainsKey first, so a name missing from the ribbon XML is simply skipped.
        /// </summary>
        Dictionary<string, ButtonItem> ribbonButtonLookup = new Dictionary<string, ButtonItem>();
        /// <summary>
        /// Keyed by the ribbon bar's Text, not its Name. RefreshDesigner looks up "Group", "Row",
        /// "Column" and "Cell" here.
        /// </summary>
        Dictionary<string, RibbonBar> ribbonBarLookup = new Dictionary<string, RibbonBar>();

        /// <summary>
        /// Built in the constructor around a separate LayoutDesigner that is loaded with the insert
        /// drawing's data.
        /// </summary>
        BaseDesigner.UndoRedo OverallUndoRedo = null;

        HashSet<CellInfo> toCopyCells = null;
        EGrid toCopyGrid = null;
        bool cutAfterCopy = false;
        EGrid.SelectedCellsInfo toCopySelectedCellInfo = null;
        GridPanel toCopyGridPanel = null;

        HashSet<CellInfo> copyBorderCells = new HashSet<CellInfo>();
        GridPanel copyBorderGrid = null;

        GridPanel preventEditGrid = null;
        Timer copyTimer = null;
        Timer preventEditTimer = null;

        ContextMenuBar rightClick_ContextMenuBar = null;
        ButtonItem rightClick_ContextMenu = null;
        GridElement rightClickedElement = null;

        /// <summary>
        /// Starts false. RefreshDesigner clears it while the grids are refilled and then puts back
        /// whatever value it had before.
        /// </summary>
        bool EnableEvents = false;
        /// <summary>
        /// Exposed read-only through holdingCTRL. Nothing shown here sets it.
        /// </summary>
        bool _holdingCTRL = false;
        bool _holdingSHIFT = false;

        private System.ComponentModel.IContainer components = null;
        private SplitContainer split;
        private ButtonX btnCreatePanel;
        #endregion

        #region Constructor
        /// <summary>
        /// Runs only InitializeComponent. The timers, ribbon wiring, undo controllers and schedule
        /// loading are skipped, so those fields stay null.
        /// </summary>
        public PanelDesigner()
        {
            InitializeComponent();
        }

        public PanelDesigner(string title, string summary, int id, Project.Design design, int insertDrawID, ProductInsert insert)
            : base(title, summary, id, design)
        {
            InitializeComponent();

            SetupRightClickContextMenu();

            // Both grids treat clicks on a column group header as checkbox toggles.
            gridL.PrimaryGrid.ColumnGroupHeaderClickBehavior = ColumnHeaderClickBehavior.CheckBox;
            gridR.PrimaryGrid.ColumnGroupHeaderClickBehavior = ColumnHeaderClickBehavior.CheckBox;

            // Both timers get a 1 ms interval, but neither is started here.
            copyTimer = new Timer();
            copyTimer.Interval = 1;
            copyTimer.Tick += CopyTimer_Tick;

            preventEditTimer = new Timer();
            preventEditTimer.Interval = 1;
            preventEditTimer.Tick += PreventEditTimer_Tick;

            // These must be set before GetPanelSchedule below, because that call reads both of
            // them.
            this.insertDrawID = insertDrawID;
            this.insertReference = insert;
            // The panel starts hidden and with no properties. RefreshDesigner shows it and fills
            // it once a schedule exists.
            PropertyPanel = new LayoutPropertiesPanel(this);
            PropertyPanel.SetProperties(null, false);
            PropertyPanel.Visible = false;

            UndoRedo = new UndoCommandController(this, 20);
            // This LayoutDesigner serves only to hold the insert drawing's data for
            // OverallUndoRedo. It is not shown to the user.
            LayoutDesigner ld = new LayoutDesigner("layout", "", insertDrawID, null);
            ld.SetDesignerData(Project.Project.Instance.GetDrawingData(insertDrawID), false);
            OverallUndoRedo = new BaseDesigner.UndoRedo(ld);

            designerIcon16 = RibbonXMLReader.IconHelper("PanelSchedule", 16);
            SetFormIcon(designerIcon16);

            // The ribbon comes from PanelRibbon.xml. Only the first RibbonBarMergeContainer among
            // the direct child controls is walked, so buttons in any later container get neither a
            // handler nor a lookup entry.
            RibbonXMLReader.Read(this, "PanelRibbon.xml");
            foreach (Control c in Controls)
            {
                RibbonBarMergeContainer rbmc = c as RibbonBarMergeContainer;
                if (rbmc != null)
                {
                    SetupDesignerBtnsWalk(rbmc);
                    break;
                }
            }

            // Looked up by drawing id and insert entity id. The result can be null, which leaves
            // the designer in its "create panel" state.
            schedule = Project.Project.Instance.ProductSchedule.PanelMgr.GetPanelSchedule(insertDrawID, insertReference.ID);


            // A schedule is kept only if it exists and its left grid has at least one column. For
            // example, a schedule whose LGrid has 0 columns, or whose LGrid is null, is set to
            // null and handled as if none existed.
            if (schedule != null) //if false then create panel button lets you initiate creating a panel schedule
            {
                if (schedule.LGrid != null && schedule.LGrid.ColumnsCount() > 0)
                {
                    // The grid model objects ride along in each grid's PrimaryGrid.Tag.
                    gridL.PrimaryGrid.Tag = schedule.LGrid;
                    gridR.PrimaryGrid.Tag = schedule.RGrid;

                    // These change events are subscribed only for a schedule that was kept.
                    schedule.DoublePanelChanged += DoublePanelChanged;
                    schedule.GroupPanelChanged += GroupPanelChanged;
                }
                else
                {
                    schedule = null;
                }
            }


            // Grid events are attached to both grids whether or not a schedule was found.
            AddGridEvents(gridL);
            AddGridEvents(gridR);


            canPopOut = true;
        } //end constructor(big 1)
        #endregion

        #region Helpers (because schedule could be null do not use these unless checked)
        private EGrid LGrid
        {
            get
            {
                if (schedule != null)
                {
                    return schedule.LGrid;
                }
                return null;
            }
        }

        private EGrid RGrid
        {
            get
            {
                if (schedule != null)
                {
                    return schedule.RGrid;
                }
                return null;
            }
        }

        public ProductInsert insertReference
        {
            get;
            set;
        }

        public int insertDrawID
        {
            get;
            set;
        }

        public IXRARIX.BaseDesigner.Information.PanelSchedule schedule
        {
            get;
            set;
        }
        #endregion

        #region Properties
        public bool holdingCTRL
        {
            get
            {
                return _holdingCTRL;
            }
        }
        public bool holdingSHIFT
        {
            get
            {
                return _holdingSHIFT;
            }
        }

        /// <summary>
        /// Adds the row counts of both grids. For example, 12 left rows plus 10 right rows gives
        /// 22. With no schedule it gives 0. The right grid is counted even when DoublePanel is off.
        /// </summary>
        public int PanelSize
        {
            get
            {
                int size = 0;
                if (LGrid != null)
                {
                    size += LGrid.RowsCount();
                }
                if (RGrid != null)
                {
                    size += RGrid.RowsCount();
                }
                return size;
            }
        }
        #endregion

        #region Interface Events

        ////////////////ext choice events////////////////
        private void SetupDesignerBtnsWalk(object obj)
        {
            // Walks the tree recursively. A ButtonItem is registered and gets its click handler. A
            // RibbonBar is registered by Text and its Items are walked. Any other Control has its
            // Controls walked. A null or any other object is ignored.
            if (obj == null)
            {
                return;
            }
            ButtonItem b = obj as ButtonItem;
            if (b != null)
            {
                // The name is registered before the switch, so a named button without a handler
                // can still be found by RefreshDesigner.
                if (!string.IsNullOrWhiteSpace(b.Name))
                {
                    ribbonButtonLookup[b.Name] = b;
                }

                // Each case returns at once, so the sub-items of a ButtonItem are never walked.
                // Names not listed fall through to default with no handler attached.
                switch (b.Name)
                {
                    case "btnCreatePanel":
                        b.Click += new EventHandler(btnCreatePanel_Click);
                        return;
                    case "btnImportPanel":
                        b.Click += new EventHandler(btnImportPanel_Click);
                        return;
                    case "btnExportPanel":
                        b.Click += new EventHandler(btnExportPanel_Click);
                        return;
                    case "btnDeletePanel":
                        b.Click += new EventHandler(btnDeletePanel_Click);
                        return;


                        //Column
                    case "btnRestoreDefaultColumns":
                        b.Click += new EventHandler(btnRestoreDefaultColumns_Click);
                        return;
                    case "btnSetDefaultColumns":
                        b.Click += new EventHandler(btnSetDefaultColumns_Click);
                        return;
                    case "btnAddColumn":
                        b.Click += new EventHandler(btnAddColumn_Click);
                        return;
                    case "btnCopyColumn":
                        b.Click += new EventHandler(btnCopyColumn_Click);
                        return;
                    case "btnDeleteColumn":
                        b.Click += new EventHandler(btnDeleteColumn_Click);
                        return;


                        //Group
                    case "btnAddGroup":
                        b.Click += new EventHandler(btnAddGroup_Click);
                        return;
                    case "btnCopyGroup":
                        b.Click += new EventHandler(btnCopyGroup_Click);
                        return;
                    case "btnDeleteGroup":
                        b.Click += new EventHandler(btnDeleteGroup_Click);
                        return;


                        //Row
                    case "btnAddRow":
                        b.Click += new EventHandler(btnAddRow_Click);
                        return;
                    case "btnCopyRow":
                        b.Click += new EventHandler(btnCopyRow_Click);
                        return;
                    case "btnDeleteRow":
                        b.Click += new EventHandler(btnDeleteRow_Click);
                        return;


                        //Cell
                    case "btnToggleVB":
                        b.Click += new EventHandler(btnToggleVB_Click);
                        return;
                    case "btnCopyCell":
                        b.Click += new EventHandler(btnCopyCell_Click);
                        return;
                    case "btnCutCell":
                        b.Click += new EventHandler(btnCutCell_Click);
                        return;
                    case "btnPasteCell":
                        b.Click += new EventHandler(btnPasteCell_Click);
                        return;
                    case "btnClearCell":
                        b.Click += new EventHandler(btnClearCell_Click);
                        return;
                    default:
                        return;
                }
            }

            // Ribbon bars are registered under their Text, which is what RefreshDesigner's lookups
            // match against.
            RibbonBar rb = obj as RibbonBar;
            if (rb != null)
            {
                if (!string.IsNullOrWhiteSpace(rb.Text))
                {
                    ribbonBarLookup[rb.Text] = rb;
                }
                if (rb.Items != null)
                {
                    foreach (Object o in rb.Items)
                    {
                        SetupDesignerBtnsWalk(o);
                    }
                }
                return;
            }

            else
            {
                // Recursion into child controls covers containers that sit between the form and
                // its ribbon bars.
                Control c = obj as Control;
                if (c != null && c.Controls != null)
                {
                    foreach (Object o in c.Controls)
                    {
                        SetupDesignerBtnsWalk(o);
                    }
                    return;
                }
            }
        }
        #endregion

        #region Basic
        /// <summary>
        /// Create a text string that should be unique by the panel schedule information
        /// </summary>
        /// <returns></returns>
        public override string PopoutIdentifier()
        {
            // Built from the drawing id and the insert entity id. For example, drawing 5 with
            // entity 17 gives "Dwg:5;Enity17".
            return string.Format("Dwg:{0};Enity{1}", insertDrawID, insertReference.ID);
        }

        /// <summary>
        /// Called by the command to cause the designer to update itself now that its completed the change
        /// </summary>
        public override void RefreshDesigner()
        {
            // The old value is restored instead of forcing true, so a refresh that runs inside
            // another suppressed section leaves events suppressed.
            bool oldEnableEvents = EnableEvents;
            EnableEvents = false;

            // Both grids are refilled whether or not a schedule exists.
            FillGrid(gridL);
            FillGrid(gridR);

            //make sure side panel grayed and synced if no panel schedule or not.
            if (schedule != null)
            {
                // The right grid's half of the split is shown only for a double panel.
                this.splitMain.Panel2Collapsed = !schedule.DoublePanel;

                PropertyPanel.Enabled = true;
                PropertyPanel.Visible = true;
                PropertyPanel.SetProperties(schedule);
            }
            else
            {
                this.splitMain.Panel2Collapsed = true;
                PropertyPanel.SetProperties(null, false);
                PropertyPanel.Visible = false;
                PropertyPanel.Enabled = false;
            }

            // The create button and the left grid are mutually exclusive. The right grid's
            // visibility is controlled by collapsing Panel2 above.
            btnCreatePanel.Visible = schedule == null;
            gridL.Visible = schedule != null;

            if (schedule != null)
            {
                // Group and Row are opposites. A grouped panel enables Group and disables Row, and
                // an ungrouped panel does the reverse.
                if (ribbonBarLookup.ContainsKey("Group"))
                {
                    ribbonBarLookup["Group"].Enabled = schedule.GroupPanel;
                }
                if (ribbonBarLookup.ContainsKey("Row"))
                {
                    ribbonBarLookup["Row"].Enabled = !schedule.GroupPanel;
                }
                if (ribbonBarLookup.ContainsKey("Column"))
                {
                    ribbonBarLookup["Column"].Enabled = true;
                }
                if (ribbonBarLookup.ContainsKey("Cell"))
                {
                    ribbonBarLookup["Cell"].Enabled = true;
                }

                // Export and delete need a schedule to act on. Create and import buttons are not
                // touched in either branch.
                if (ribbonButtonLookup.ContainsKey("btnExportPanel"))
                {
                    ribbonButtonLookup["btnExportPanel"].Enabled = true;
                }
                if (ribbonButtonLookup.ContainsKey("btnDeletePanel"))
                {
                    ribbonButtonLookup["btnDeletePanel"].Enabled = true;
                }
            }
            else
            {
                // With no schedule, all four bars are disabled, so only panel-level buttons stay
                // usable.
                if (ribbonBarLookup.ContainsKey("Group"))
                {
                    ribbonBarLookup["Group"].Enabled = false;
                }
                if (ribbonBarLookup.ContainsKey("Row"))
                {
                    ribbonBarLookup["Row"].Enabled = false;
                }
                if (ribbonBarLookup.ContainsKey("Column"))
                {
                    ribbonBarLookup["Column"].Enabled = false;
                }
                if (ribbonBarLookup.ContainsKey("Cell"))
                {
                    ribbonBarLookup["Cell"].Enabled = false;
                }

                if (ribbonButtonLookup.ContainsKey("btnExportPanel"))
                {
                    ribbonButtonLookup["btnExportPanel"].Enabled = false;
                }
                if (ribbonButtonLookup.ContainsKey("btnDeletePanel"))
                {
                    ribbonButtonLookup["btnDeletePanel"].Enabled = false;
                }
            }

            // Restored only after every UI change above, so no event handler sees the state while
            // it is half updated.
            EnableEvents = oldEnableEvents;
        }
        #endregion
    }
}
