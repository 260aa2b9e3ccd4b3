/*
 * Builds and runs a two-part SOO2 editor: a main SuperGrid of cells and a collapsible notes grid
 * below it in a split container, with right-click menus for hiding columns or groups, editing rows
 * and cells, and deleting notes. The constructor wires only key handlers; every grid and menu
 * handler is attached and detached together through EnableEvents. Each edit handler saves
 * EnableEvents, turns it off, takes a BeforeChange value, applies the change, passes that value to
 * AfterChange only on success, and restores the saved state. Close detaches everything and
 * disposes cached images.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner;
using IXRARIX.Common;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    using UndoRedo = IXRARIX.BaseDesigner.UndoRedo;
    public partial class SOO2SpaceConfigurationUI : UserControl
    {
        /// <summary>
        /// Layout sizes in pixels: notes and narrative columns span 36 to 512, and the name column
        /// is at least 128 wide.
        /// </summary>
        public const int rowHeight = 22;
        public const int minNotesColumnWidth = 36;
        public const int maxNotesColumnWidth = 512;
        public const int minNarrativeColumnWidth = 36;
        public const int maxNarrativeColumnWidth = 512;
        public const int minNameColumnWidth = 128;
        public const int colHeaderHeight = 192;

        /// <summary>
        /// Display indexes of the fixed columns, -1 until assigned. The hide handler compares a
        /// right-clicked column's DisplayIndex against these to choose between a SOO2Manager flag
        /// and an SOO2Column, so a stale index would hide the wrong column.
        /// </summary>
        private int nameColDisplayIndex = -1;
        private int lblColDisplayIndex = -1;
        private int notesColDisplayIndex = -1;
        private int narrativeColDisplayIndex = -1;
        private AppUIController appUi = null;
        private IXRARIX.BaseDesigner.BaseDesigner designer = null;
        /// <summary>
        /// Header bitmaps owned by this control; Close disposes each non-null one and then drops
        /// the dictionary.
        /// </summary>
        private Dictionary<HeaderImageKey, Bitmap> columnHeaderTextImages = null;
        /// <summary>
        /// Starts false, so no grid or menu handler runs and neither grid is editable until a
        /// caller sets EnableEvents to true.
        /// </summary>
        private bool _EnableEvents = false;
        private ContextMenuBar columnHeader_ContextMenuBar = null;
        private ButtonItem columnHeader_ContextMenu = null;
        private ButtonItem btnHideColumnMenuItem = null;
        /// <summary>
        /// Set just before the column menu pops up and reset by its PopupClose handler; the hide
        /// handler does nothing while it is null.
        /// </summary>
        private GridColumn rightClickedColumn = null;
        private ContextMenuBar columnGroupHeader_ContextMenuBar = null;
        private ButtonItem columnGroupHeader_ContextMenu = null;
        private ButtonItem btnHideColumnGroupMenuItem = null;
        private ColumnGroupHeader rightClickedColumnGroup = null;
        private ContextMenuBar cell_ContextMenuBar = null;
        private ContextMenuBar cellNote_ContextMenuBar = null;
        private ButtonItem cell_ContextMenu = null;
        private ButtonItem cellNote_ContextMenu = null;
        private ButtonItem btnAddRowMenuItem = null;
        private ButtonItem btnDeleteRowMenuItem = null;
        private ButtonItem btnClearCellsMenuItem = null;
        private ButtonItem btnCopyRowMenuItem = null;
        private ButtonItem btnCopyCellMenuItem = null;
        private ButtonItem btnCutCellMenuItem = null;
        private ButtonItem btnPasteCellMenuItem = null;
        private ButtonItem btnDeleteNoteMenuItem = null;
        private int copyX = -1;
        private int copyY = -1;
        private Form NoteDropdownForm = null;
        private FlowLayoutPanel NoteDropdownFlowPanel = null;
        private GridCell NoteDropdownCell = null;
        private Dictionary<string, bool> NoteDropdownCheckBoxDictionary = null;

        /// <summary>
        /// Refreshed on every KeyDown and KeyUp of either grid, even while events are off, and
        /// exposed read-only through holdingCTRL and holdingSHIFT.
        /// </summary>
        private bool _holdingCTRL = false;
        private bool _holdingSHIFT = false;
        private HashSet<CellCopyInfo> copiedCells = null;
        private int copyWidth = 0;
        private int copyHeight = 0;
        private bool isCutting = false;
        private Color CopySelectionBorderColor;
        private Image NoteDropdownCheckedImage = null;
        private Image NoteDropdownUncheckedImage = null;
        private string CurrentlySelectedNoteDropdownLabel = null;
        private Image warningIcon = null;

        private IContainer components = null;
        private Panel sooContainer;
        private SuperGridControl mainGrid;
        private SplitContainer splitMain;
        private SuperGridControl notesGrid;
        private GridColumn colReference;
        private GridColumn colNote;

        /// <summary>
        /// Only the key handlers are attached here, so Ctrl and Shift tracking works even while
        /// events are disabled; cell, click and menu handlers wait until EnableEvents is set to
        /// true. The ui and designr references are kept until Close clears them.
        /// </summary>
        public SOO2SpaceConfigurationUI(AppUIController ui, IXRARIX.BaseDesigner.BaseDesigner designr)
        {
            appUi = ui;
            designer = designr;
            
            // Setup this UI:
            this.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            this.Dock = DockStyle.Fill;

            InitializeComponent();
            InitializeNoteDropdownPanel();
            SetupColumnHeaderContextMenu();
            SetupColumnGroupHeaderContextMenu();
            SetupCellContextMenu();
            SetupNotesGrid();
            SetupNotesCellContextMenu();

            // Register support for keyboard shortcuts:
            this.mainGrid.KeyDown += mainGrid_KeyDown;
            this.mainGrid.KeyUp += mainGrid_KeyUp;
            this.notesGrid.KeyDown += notesGrid_KeyDown;
            this.notesGrid.KeyUp += notesGrid_KeyUp;
        }

        /// <summary>
        /// Turning events off first detaches every grid and menu handler and locks both grids
        /// against editing before the key handlers are removed and the images are disposed.
        /// </summary>
        public void Close()
        {
            EnableEvents = false;

            // Unregister keyboard shortcuts:
            this.mainGrid.KeyDown -= mainGrid_KeyDown;
            this.mainGrid.KeyUp -= mainGrid_KeyUp;
            this.notesGrid.KeyDown -= notesGrid_KeyDown;
            this.notesGrid.KeyUp -= notesGrid_KeyUp;

            if (columnHeaderTextImages != null)
            {
                // Only the bitmaps are disposed while the keys are enumerated; the dictionary
                // itself is not modified inside the loop and is dropped afterwards.
                foreach (HeaderImageKey key in columnHeaderTextImages.Keys)
                {
                    if (columnHeaderTextImages[key] != null)
                        columnHeaderTextImages[key].Dispose();
                }
                columnHeaderTextImages = null;
            }

            // The position is saved only while notes are shown; a collapsed panel already stored
            // its distance when ShowNotes hid it.
            if (splitMain != null && !splitMain.Panel2Collapsed)
                initialNotesSplitterDist = splitMain.SplitterDistance;

            HideNoteDropdown();

            if (NoteDropdownCheckedImage != null)
            {
                NoteDropdownCheckedImage.Dispose();
                NoteDropdownCheckedImage = null;
            }

            if (NoteDropdownUncheckedImage != null)
            {
                NoteDropdownUncheckedImage.Dispose();
                NoteDropdownUncheckedImage = null;
            }

            appUi = null;
            designer = null;
        }

        /// <summary>
        /// Setting the value it already has does nothing, so a handler is never subscribed twice or
        /// removed when absent. Handlers save the old value, set it to false and restore it, so a
        /// cell value written back by code does not re-enter CellValueChanged.
        /// </summary>
        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                // Enable events only if they were previously disabled:
                if (value == true && !_EnableEvents)
                {
                    _EnableEvents = true;
                    if (mainGrid != null)
                    {
                        mainGrid.CellValueChanged += mainGrid_CellValueChanged;
                        mainGrid.ColumnHeaderClick += mainGrid_ColumnHeaderClick;
                        mainGrid.ColumnGroupHeaderClick += mainGrid_ColumnGroupHeaderClick;
                        mainGrid.CellClick += mainGrid_CellClick;
                        mainGrid.RowHeaderClick += mainGrid_RowHeaderClick;
                        mainGrid.LostFocus += mainGrid_LostFocus;
                        // Editing is allowed only while CellValueChanged is subscribed, so every
                        // user edit passes through the handler that validates and records it.
                        mainGrid.PrimaryGrid.AllowEdit = true;
                        mainGrid.SelectionChanged += mainGrid_SelectionChanged;
                    }

                    if (notesGrid != null)
                    {
                        notesGrid.CellValueChanged += notesGrid_CellValueChanged;
                        notesGrid.CellClick += notesGrid_CellClick;
                        notesGrid.PrimaryGrid.AllowEdit = true;
                    }

                    // Each menu and item is null-checked separately, so the switch works whichever
                    // menus have been built.
                    if (columnHeader_ContextMenu != null)
                        columnHeader_ContextMenu.PopupClose += columnHeader_ContextMenu_PopupClose;

                    if (columnGroupHeader_ContextMenu != null)
                        columnGroupHeader_ContextMenu.PopupClose += columnGroupHeader_ContextMenu_PopupClose;

                    if (btnHideColumnMenuItem != null)
                        btnHideColumnMenuItem.MouseUp += btnHideColumnMenuItem_MouseUp;

                    if (btnHideColumnGroupMenuItem != null)
                        btnHideColumnGroupMenuItem.MouseUp += btnHideColumnGroupMenuItem_MouseUp;

                    if (btnAddRowMenuItem != null)
                        btnAddRowMenuItem.MouseUp += btnAddRowMenuItem_MouseUp;

                    if (btnDeleteRowMenuItem != null)
                        btnDeleteRowMenuItem.MouseUp += btnDeleteRowMenuItem_MouseUp;

                    if (btnClearCellsMenuItem != null)
                        btnClearCellsMenuItem.MouseUp += btnClearCellsMenuItem_MouseUp;

                    if (btnCopyRowMenuItem != null)
                        btnCopyRowMenuItem.MouseUp += btnCopyRowMenuItem_MouseUp;

                    if (btnCopyCellMenuItem != null)
                        btnCopyCellMenuItem.MouseUp += btnCopyCellMenuItem_MouseUp;

                    if (btnCutCellMenuItem != null)
                        btnCutCellMenuItem.MouseUp += btnCutCellMenuItem_MouseUp;

                    if (btnPasteCellMenuItem != null)
                        btnPasteCellMenuItem.MouseUp += btnPasteCellMenuItem_MouseUp;

                    if (btnDeleteNoteMenuItem != null)
                        btnDeleteNoteMenuItem.MouseUp += btnDeleteNoteMenuItem_MouseUp;


                }
                // Disable events only if they were previously enabled:
                else if (value == false && _EnableEvents)
                {
                    _EnableEvents = false;
                    if (mainGrid != null)
                    {
                        mainGrid.CellValueChanged -= mainGrid_CellValueChanged;
                        mainGrid.ColumnHeaderClick -= mainGrid_ColumnHeaderClick;
                        mainGrid.ColumnGroupHeaderClick -= mainGrid_ColumnGroupHeaderClick;
                        mainGrid.CellClick -= mainGrid_CellClick;
                        mainGrid.RowHeaderClick -= mainGrid_RowHeaderClick;
                        mainGrid.LostFocus -= mainGrid_LostFocus;
                        mainGrid.SelectionChanged -= mainGrid_SelectionChanged;
                        mainGrid.PrimaryGrid.AllowEdit = false;
                    }

                    if (notesGrid != null)
                    {
                        notesGrid.CellValueChanged -= notesGrid_CellValueChanged;
                        notesGrid.CellClick -= notesGrid_CellClick;
                        notesGrid.PrimaryGrid.AllowEdit = false;
                    }

                    if (columnHeader_ContextMenu != null)
                        columnHeader_ContextMenu.PopupClose -= columnHeader_ContextMenu_PopupClose;

                    if (columnGroupHeader_ContextMenu != null)
                        columnGroupHeader_ContextMenu.PopupClose -= columnGroupHeader_ContextMenu_PopupClose;

                    if (btnHideColumnMenuItem != null)
                        btnHideColumnMenuItem.MouseUp -= btnHideColumnMenuItem_MouseUp;

                    if (btnHideColumnGroupMenuItem != null)
                        btnHideColumnGroupMenuItem.MouseUp -= btnHideColumnGroupMenuItem_MouseUp;

                    if (btnAddRowMenuItem != null)
                        btnAddRowMenuItem.MouseUp -= btnAddRowMenuItem_MouseUp;

                    if (btnDeleteRowMenuItem != null)
                        btnDeleteRowMenuItem.MouseUp -= btnDeleteRowMenuItem_MouseUp;

                    if (btnClearCellsMenuItem != null)
                        btnClearCellsMenuItem.MouseUp -= btnClearCellsMenuItem_MouseUp;

                    if (btnCopyRowMenuItem != null)
                        btnCopyRowMenuItem.MouseUp -= btnCopyRowMenuItem_MouseUp;

                    if (btnCopyCellMenuItem != null)
                        btnCopyCellMenuItem.MouseUp -= btnCopyCellMenuItem_MouseUp;

                    if (btnCutCellMenuItem != null)
                        btnCutCellMenuItem.MouseUp -= btnCutCellMenuItem_MouseUp;

                    if (btnPasteCellMenuItem != null)
                        btnPasteCellMenuItem.MouseUp -= btnPasteCellMenuItem_MouseUp;

                    if (btnDeleteNoteMenuItem != null)
                        btnDeleteNoteMenuItem.MouseUp -= btnDeleteNoteMenuItem_MouseUp;


                }
            }
        }
        public bool holdingCTRL { get { return _holdingCTRL; } }
        public bool holdingSHIFT { get { return _holdingSHIFT; } }

        /// <summary>
        /// Reports false when splitMain is null. Showing restores the saved splitter distance when
        /// it still fits; hiding stores the current distance for the next show.
        /// </summary>
        public bool ShowNotes
        {
            get {
                return splitMain != null ? !splitMain.Panel2Collapsed : false;
            }
            set
            {
                if (splitMain != null)
                {
                    if(value && splitMain.Panel2Collapsed)
                    {
                        splitMain.Panel2Collapsed = false;
                        // A saved distance fits when it lies between Panel1MinSize and Height
                        // minus Panel2MinSize minus SplitterWidth. Example: Height 400,
                        // Panel2MinSize 25, SplitterWidth 4 gives a limit of 371, so a saved 390
                        // fails and is replaced by round(400 × 0.75) = 300, raised to
                        // Panel1MinSize if that is larger.
                        if (initialNotesSplitterDist >= splitMain.Panel1MinSize && initialNotesSplitterDist <= splitMain.Height - splitMain.Panel2MinSize - splitMain.SplitterWidth)
                        {
                            splitMain.SplitterDistance = initialNotesSplitterDist;
                        }
                        else
                        {
                            // Grid panel takes up 75% of the height by default:
                            initialNotesSplitterDist = Math.Max((int)Math.Round(splitMain.Height * 0.75), splitMain.Panel1MinSize);
                            splitMain.SplitterDistance = initialNotesSplitterDist;
                        }
                    }
                    else if (!value && !splitMain.Panel2Collapsed)
                    {
                        splitMain.Panel2Collapsed = true;
                        initialNotesSplitterDist = splitMain.SplitterDistance;
                    }
                }
            }
        }

        /// <summary>
        /// Events are off so that writing e.OldValue back on failure does not raise this handler
        /// again.
        /// </summary>
        private void notesGrid_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
        {
            bool eventState = this.EnableEvents;
            this.EnableEvents = false;

            UndoRedo beforeLastChange = BeforeChange();
            string errStr = null;
            // ChangeNoteCellValue reports success by its return value; errStr starts null, so a
            // refusal without text only reverts the cell and shows no message.
            if (ChangeNoteCellValue(e.GridCell, e.OldValue, e.NewValue, ref errStr))
            {
                AfterChange(beforeLastChange);
            }
            else
            {
                e.GridCell.Value = e.OldValue;
                if (!string.IsNullOrWhiteSpace(errStr))
                    appUi.ShowMessageBox("Change Value Failed", errStr, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }

            this.EnableEvents = eventState;
        }

        /// <summary>
        /// A right-click opens the note menu only on rows whose Tag is a string, the code the
        /// delete handler hands to RemoveNote. A left click opens the note editor in the note
        /// column, or starts inline editing in the reference column when that cell allows it.
        /// </summary>
        private void notesGrid_CellClick(object sender, GridCellClickEventArgs e)
        {
            if (e.MouseEventArgs.Button == MouseButtons.Right)
            {
                if (cellNote_ContextMenu != null && e.GridCell.GridRow.Tag is string)
                    cellNote_ContextMenu.Popup(notesGrid.PointToScreen(e.MouseEventArgs.Location));
            }
            else
            {
                if(e.GridCell.ColumnIndex == colNote.ColumnIndex)
                {
                    ShowNoteEditor(e.GridCell);
                }
                else if (e.GridCell.ColumnIndex == colReference.ColumnIndex && e.GridCell.AllowEdit)
                {
                    e.GridCell.BeginEdit(true);
                }
            }
        }

        private void notesGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // Track the modifier keys here, since the grid uses the first key press
            // of a typed value to open the cell editor.
            _holdingCTRL = e.Control;
            _holdingSHIFT = e.Shift;

            if (!EnableEvents)
                return;

            // Clearing goes through the same commit path as an edit, from the kept text to an
            // empty string, and a refusal writes the kept text back. Unlike the CellValueChanged
            // path, no message is shown here even if errStr is set.
            if(e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                if(notesGrid.ActiveCell != null)
                {
                    bool eventState = EnableEvents;
                    EnableEvents = false;
                    UndoRedo beforeLastChange = BeforeChange();
                    string errStr = null;

                    // A non-string value reads as null, and null is what a refused clear writes
                    // back.
                    string oldValue = notesGrid.ActiveCell.Value as string;
                    notesGrid.ActiveCell.Value = "";
                    // The text kept before the cell was emptied is passed as the old value.
                    if (ChangeNoteCellValue(notesGrid.ActiveCell, oldValue, "", ref errStr))
                    {
                        AfterChange(beforeLastChange);
                    }
                    else
                    {
                        notesGrid.ActiveCell.Value = oldValue;
                    }

                    EnableEvents = eventState;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                NotesGridDeselectAll();
            }
            else if(!holdingCTRL && !holdingSHIFT && notesGrid.ActiveCell != null)
            {
                // KeyCode range map can be found here: https://msdn.microsoft.com/en-us/library/system.windows.forms.keys(v=vs.110).aspx
                if (e.KeyCode == Keys.Return || (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z) 
                    || (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9) || (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9) 
                    || (e.KeyCode >= Keys.Multiply && e.KeyCode <= Keys.Divide) || (e.KeyCode >= Keys.Oem1 && e.KeyCode <= Keys.OemBackslash))
                {
                    // Accepted keys are Return, letters, top-row and keypad digits, the keypad
                    // range from Multiply to Divide, and the range Oem1 to OemBackslash. The outer
                    // test rules out Ctrl and Shift, so Shift with a letter opens nothing.
                    if (notesGrid.ActiveCell.ColumnIndex == colNote.ColumnIndex)
                    {
                        ShowNoteEditor(notesGrid.ActiveCell);
                    }
                    else if (notesGrid.ActiveCell.ColumnIndex == colReference.ColumnIndex && notesGrid.ActiveCell.AllowEdit)
                    {
                        notesGrid.ActiveCell.BeginEdit(true);
                    }
                }
            }
        }

        /// <summary>
        /// Releasing a key updates both flags, so holdingCTRL and holdingSHIFT fall back once the
        /// modifier is let go.
        /// </summary>
        private void notesGrid_KeyUp(object sender, KeyEventArgs e)
        {
            _holdingCTRL = e.Control;
            _holdingSHIFT = e.Shift;
        }

        /// <summary>
        /// Uses the notes grid's active cell; the row's Tag string is the code passed to
        /// SOO2Manager.RemoveNote. Only after RemoveNote succeeds is the row removed, FillPanel
        /// called and AfterChange given the BeforeChange value; a refusal leaves the grid as it was
        /// and shows a message.
        /// </summary>
        private void btnDeleteNoteMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            if(notesGrid.PrimaryGrid.ActiveCell != null)
            {
                string noteCode = notesGrid.PrimaryGrid.ActiveCell.GridRow.Tag as string;
                if (noteCode != null)
                {
                    bool eventState = EnableEvents;
                    EnableEvents = false;

                    UndoRedo beforeLastChange = BeforeChange();

                    if(Project.Project.Instance.SOO2Manager.RemoveNote(noteCode))
                    {
                        notesGrid.PrimaryGrid.Rows.RemoveAt(notesGrid.PrimaryGrid.ActiveCell.GridRow.Index);
                        FillPanel();
                        AfterChange(beforeLastChange);
                    }
                    else
                    {
                        appUi.ShowMessageBox("Note Deletion Failed", "Failed to delete the selected note.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }


                    EnableEvents = eventState;
                }
            }
        }

        /// <summary>
        /// The copy selection is cleared on every edit, accepted or not. errStr starts with generic
        /// text, so a refusal always shows a message, carrying ChangeCellValue's own text when it
        /// replaced that default.
        /// </summary>
        private void mainGrid_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
        {
            bool eventState = this.EnableEvents;
            this.EnableEvents = false;
            ClearCopyCellSelection();

            UndoRedo beforeLastChange = BeforeChange();
            string errStr = "Could not change the cell to this value.";
            if (ChangeCellValue(e.GridCell, e.OldValue, e.NewValue, ref errStr))
            {
                AfterChange(beforeLastChange);
            }
            else
            {
                e.GridCell.Value = e.OldValue;
                appUi.ShowMessageBox("Change Value Failed", errStr, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }

            this.EnableEvents = eventState;
        }

        /// <summary>
        /// Only a column with a non-null Tag, or one sitting at the notes or narrative display
        /// index, gets the menu; the hide handler uses that Tag as the key for
        /// SOO2Manager.GetColumn.
        /// </summary>
        private void mainGrid_ColumnHeaderClick(object sender, GridColumnHeaderClickEventArgs e)
        {
            if (e.MouseEventArgs.Button == MouseButtons.Right)
            {
                if (e.GridColumn.Tag != null || e.GridColumn.DisplayIndex == notesColDisplayIndex || e.GridColumn.DisplayIndex == narrativeColDisplayIndex)
                {
                    if(columnHeader_ContextMenu != null)
                    {
                        // Stored before the popup so the hide item knows which column was clicked.
                        rightClickedColumn = e.GridColumn;
                        columnHeader_ContextMenu.Popup(mainGrid.PointToScreen(e.MouseEventArgs.Location));
                    }
                }
            }
        }

        /// <summary>
        /// Picks the target by display index: the label, notes and narrative columns switch off a
        /// SOO2Manager visibility flag, and any other column is looked up by its Tag. Each branch
        /// acts only if the target is visible now, so hiding an already hidden column takes no
        /// BeforeChange value and rebuilds nothing. The designer's column buttons are refreshed
        /// when it is a SOO2Designer, then BuildGrid and FillPanel run before AfterChange.
        /// </summary>
        private void btnHideColumnMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            if(rightClickedColumn != null && Project.Project.Instance.SOO2Manager != null)
            {
                if(rightClickedColumn.DisplayIndex == lblColDisplayIndex)
                {
                    if(Project.Project.Instance.SOO2Manager.columnLabelVisible)
                    {
                        bool eventState = this.EnableEvents;
                        this.EnableEvents = false;
                        UndoRedo beforeLastHange = BeforeChange();

                        Project.Project.Instance.SOO2Manager.columnLabelVisible = false;
                        if (designer != null)
                        {
                            SOO2Designer thisDesigner = designer as SOO2Designer;
                            if (thisDesigner != null)
                            {
                                thisDesigner.RefreshColumnButtons();
                            }
                        }

                        BuildGrid();
                        FillPanel();
                        AfterChange(beforeLastHange);

                        EnableEvents = eventState;
                    }
                }
                else if (rightClickedColumn.DisplayIndex == notesColDisplayIndex)
                {
                    if (Project.Project.Instance.SOO2Manager.columnNotesVisible)
                    {
                        bool eventState = this.EnableEvents;
                        this.EnableEvents = false;
                        UndoRedo beforeLastHange = BeforeChange();

                        Project.Project.Instance.SOO2Manager.columnNotesVisible = false;
                        if (designer != null)
                        {
                            SOO2Designer thisDesigner = designer as SOO2Designer;
                            if (thisDesigner != null)
                            {
                                thisDesigner.RefreshColumnButtons();
                            }
                        }

                        BuildGrid();
                        FillPanel();
                        AfterChange(beforeLastHange);

                        EnableEvents = eventState;
                    }
                }
                else if (rightClickedColumn.DisplayIndex == narrativeColDisplayIndex)
                {
                    if (Project.Project.Instance.SOO2Manager.columnNarrativesVisible)
                    {
                        bool eventState = this.EnableEvents;
                        this.EnableEvents = false;
                        UndoRedo beforeLastHange = BeforeChange();

                        Project.Project.Instance.SOO2Manager.columnNarrativesVisible = false;
                        if (designer != null)
                        {
                            SOO2Designer thisDesigner = designer as SOO2Designer;
                            if (thisDesigner != null)
                            {
                                thisDesigner.RefreshColumnButtons();
                            }
                        }

                        BuildGrid();
                        FillPanel();
                        AfterChange(beforeLastHange);

                        EnableEvents = eventState;
                    }
                }
                else
                {
                    // A non-string Tag reaches GetColumn as null; whenever the lookup returns
                    // null, nothing is hidden and no change is recorded.
                    SOO2Column thisSOO2Column = Project.Project.Instance.SOO2Manager.GetColumn(rightClickedColumn.Tag as string);
                    if(thisSOO2Column != null && thisSOO2Column.Visible)
                    {
                        bool eventState = this.EnableEvents;
                        this.EnableEvents = false;
                        UndoRedo beforeLastHange = BeforeChange();

                        thisSOO2Column.Visible = false;
                        if (designer != null)
                        {
                            SOO2Designer thisDesigner = designer as SOO2Designer;
                            if (thisDesigner != null)
                            {
                                thisDesigner.RefreshColumnButtons();
                            }
                        }

                        BuildGrid();
                        FillPanel();
                        AfterChange(beforeLastHange);

                        EnableEvents = eventState;
                    }
                }
            }
        }

        /// <summary>
        /// Clearing here means a hide click without a fresh right-click on a header does nothing.
        /// </summary>
        private void columnHeader_ContextMenu_PopupClose(object sender, EventArgs e)
        {
            rightClickedColumn = null;
        }

        /// <summary>
        /// Unlike column headers, any group header opens the menu when the menu exists; its Name is
        /// read as the group id later.
        /// </summary>
        private void mainGrid_ColumnGroupHeaderClick(object sender, GridColumnGroupHeaderClickEventArgs e)
        {
            if (e.MouseEventArgs.Button == MouseButtons.Right && columnGroupHeader_ContextMenu != null)
            {
                rightClickedColumnGroup = e.GroupHeader;
                columnGroupHeader_ContextMenu.Popup(mainGrid.PointToScreen(e.MouseEventArgs.Location));
            }
        }

        /// <summary>
        /// The group id comes from the header Name, and ids below zero are ignored. The whole group
        /// is hidden under a single BeforeChange and AfterChange pair.
        /// </summary>
        private void btnHideColumnGroupMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            if(rightClickedColumnGroup != null && Project.Project.Instance.SOO2Manager != null)
            {
                int groupId = -1;
                Int32.TryParse(rightClickedColumnGroup.Name, out groupId);
                if(groupId >= 0)
                {
                    SOO2ColumnGroup sooColumnGroup = Project.Project.Instance.SOO2Manager.GetColumnGroup(groupId);
                    if(sooColumnGroup != null)
                    {
                        // Only currently visible columns are hidden, and a group with none visible
                        // is skipped with no BeforeChange value taken. Example: a group with 3 of
                        // 5 columns visible hides those 3, then rebuilds the grid once rather than
                        // once per column.
                        List<SOO2Column> visibleColumns = sooColumnGroup.GetAllVisibleColumns();
                        if(visibleColumns.Count > 0)
                        {
                            // As with the single-column hide, events are off while the columns
                            // are hidden and the grid is rebuilt.
                            bool eventState = this.EnableEvents;
                            this.EnableEvents = false;
                            UndoRedo beforeLastHange = BeforeChange();

                            foreach(SOO2Column col in visibleColumns)
                            {
                                col.Visible = false;
                            }

                            // The as cast gives null when designer is null or not a SOO2Designer,
                            // so the button refresh is simply skipped in both cases.
                            SOO2Designer thisDesigner = designer as SOO2Designer;
                            if (thisDesigner != null)
                            {
                                thisDesigner.RefreshColumnButtons();
                            }
                            
                            BuildGrid();
                            FillPanel();
                            AfterChange(beforeLastHange);

                            EnableEvents = eventState;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reset when the menu closes, so a later click cannot hide a group chosen earlier.
        /// </summary>
        private void columnGroupHeader_ContextMenu_PopupClose(object sender, EventArgs e)
        {
            rightClickedColumnGroup = null;
        }
    }
}
