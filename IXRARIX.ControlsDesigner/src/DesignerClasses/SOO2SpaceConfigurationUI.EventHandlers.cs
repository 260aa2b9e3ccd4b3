/*
 * Routes mouse and keyboard events on the main SOO2 grid to inline editing, time and narrative
 * dialogs, the note dropdown and the copy, cut, paste and delete commands, and builds the context
 * menus those clicks open. Ctrl and Shift state is kept in _holdingCTRL and _holdingSHIFT: key
 * events refresh them and losing focus clears them, and click-to-edit is skipped while either
 * modifier is held. Note edits flow from ShowNoteEditor into ChangeNoteCellValue, which keeps the
 * project's SOO2Manager notes in step with the notes grid. Note rows are matched to stored notes
 * through the row Tag, and the panel and notes grid are refilled after structural changes. The
 * EnableEvents flag turns off shortcut and label handling, and it is switched off while code
 * writes cell values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.PropertyPanel;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    using UndoRedo = IXRARIX.BaseDesigner.UndoRedo;
    /// <summary>
    /// User Interface for editing a project's SOO2 space configurations.
    /// </summary>
    public partial class SOO2SpaceConfigurationUI : UserControl
    {
        #region Events Handlers

        // Fires when a user single clicks on a cell
        // The intent is to start cell editing when the focus is on a time or string cell.
        private void mainGrid_CellClick(object sender, GridCellClickEventArgs e)
        {
            // A right click only pops up the cell context menu and never starts editing, whichever
            // column was clicked.
            if(e.MouseEventArgs.Button == MouseButtons.Right)
            {
                if(cell_ContextMenu != null)
                {
                    // The mouse location is converted to screen coordinates through mainGrid,
                    // because Popup expects a screen point.
                    cell_ContextMenu.Popup(mainGrid.PointToScreen(e.MouseEventArgs.Location));
                }
            }
            else if(!holdingCTRL && !holdingSHIFT && e.GridCell != null && Project.Project.Instance.SOO2Manager != null)
            {
                // This is reached only for a click with neither Ctrl nor Shift held, on a real
                // cell, with a loaded SOO2Manager, so modifier clicks are left to the grid's own
                // selection handling.
                if(e.GridCell.GridColumn != null )
                {
                    // The column Tag holds the key that GetColumn resolves. Columns with no
                    // matching SOO2Column (col is null) are the fixed notes, name and narrative
                    // columns, which are told apart below by column index.
                    SOO2Column col = Project.Project.Instance.SOO2Manager.GetColumn(e.GridCell.GridColumn.Tag as string);
                    if(col != null)
                    {
                        if(col.columnType == typeof(SOO2DataManager.TimeOfDayEntry))
                        {
                            // Time cells are split by click position: a click in the rightmost 16
                            // pixels opens the time dialog, and a click anywhere else edits
                            // inline. For example, with cell X 100 and width 80, clicks at X 164
                            // or more open the dialog.
                            if(e.MouseEventArgs.X >= e.GridCell.LocationRelative.X + e.GridCell.Size.Width - 16)
                            {
                                // The dialog's screen position is worked out from this control,
                                // not from the grid.
                                Point p = this.PointToScreen(new Point(e.MouseEventArgs.X, e.MouseEventArgs.Y));
                                EditTimeEntryDialog(e.GridCell, p.X, p.Y);
                            }
                            else
                            {
                                // Passing true to BeginEdit starts the inline editor at once, on
                                // this single click.
                                e.GridCell.BeginEdit(true);
                            }
                        }
                        else if(col.columnType == typeof(string) || col.columnType == typeof(int) || col.columnType == typeof(double))
                        {
                            // Only string, int and double columns open an editor on click. Clicks
                            // on any other column type do nothing.
                            e.GridCell.BeginEdit(true);
                        }
                    }
                    else if(e.GridCell.ColumnIndex == notesColDisplayIndex)
                    {
                        // A click on a notes cell opens the note dropdown rather than an inline
                        // editor.
                        ShowNoteDropdown(e.GridCell);
                    }
                    else if(e.GridCell.ColumnIndex == nameColDisplayIndex)
                    {
                        e.GridCell.BeginEdit(true);
                    }
                    else if(e.GridCell.ColumnIndex == narrativeColDisplayIndex)
                    {
                        // Narrative cells are edited only through a dialog, never inline.
                        EditNarrativeDialog(e.GridCell);
                    }
                }                
            }
        }

        /// <summary>
        /// A right click on a row header opens the same context menu as a cell right click, so the
        /// row commands can be reached from the header too.
        /// </summary>
        private void mainGrid_RowHeaderClick(object sender, GridRowHeaderClickEventArgs e)
        {
            if(e.MouseEventArgs.Button == MouseButtons.Right && cell_ContextMenu != null)
            {
                // The location is converted through mainGrid to a screen point, as in the cell
                // click handler.
                cell_ContextMenu.Popup(mainGrid.PointToScreen(e.MouseEventArgs.Location));
            }
        }

        // Fires when the the main grid looses focus.
        private void mainGrid_LostFocus(object sender, EventArgs e)
        {
            // Clearing both flags here stops a Ctrl or Shift that was released in another window
            // from staying set. A stuck flag would block click-to-edit in the handler above.
            _holdingCTRL = false;
            _holdingSHIFT = false;
        }

        private void mainGrid_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // The flags are taken from the event's modifier state on every key press, so they stay
            // right even when the modifier was pressed before the grid had focus.
            _holdingCTRL = e.Control;
            _holdingSHIFT = e.Shift;
            // While EnableEvents is false the modifier flags are still tracked, but no shortcut or
            // edit-start is acted on.
            if(EnableEvents)
            {
                if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
                {
                    // Delete and Backspace both go to DeleteOrClearSelected.
                    DeleteOrClearSelected();
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    // Escape clears both the grid selection and any pending copy-cell selection.
                    GridDeselectAll();
                    ClearCopyCellSelection();
                }
                else if (e.KeyCode == Keys.A && holdingCTRL && !holdingSHIFT) // Select All
                {
                    // Ctrl+A selects all, but only when Shift is not held.
                    mainGrid.PrimaryGrid.SelectAll();
                }
                else if (e.KeyCode == Keys.C && holdingCTRL && !holdingSHIFT) // Copy
                {
                    // Do copy command
                    CopySelectedCells(false);
                }
                else if (e.KeyCode == Keys.X && holdingCTRL && !holdingSHIFT) // Cut
                {
                    // Ctrl+X calls CopySelectedCells with true; Ctrl+C calls the same method with
                    // false.
                    CopySelectedCells(true);
                }
                else if (e.KeyCode == Keys.V && holdingCTRL && !holdingSHIFT) // Paste
                {
                    // Ctrl+V pastes through the same method as the Paste Cells menu item.
                    PasteSelectedCells();
                    // After a paste the stored Ctrl flag is reset. The next KeyDown or KeyUp sets
                    // it again from its event.
                    _holdingCTRL = false;
                }
                else if(e.KeyCode == Keys.Enter || (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z) || (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9) ||
                    (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9) || (e.KeyCode >= Keys.Multiply && e.KeyCode <= Keys.Divide) ||
                    (e.KeyCode >= Keys.Oem1 && e.KeyCode <= Keys.OemBackslash)) // Allow letters and numbers to enter edit
                {
                    // Enter, letters, top-row and numpad digits, the numpad operator range from
                    // Multiply to Divide, and the OEM punctuation range start inline editing. This
                    // happens only when exactly one cell is selected and the active cell has both
                    // a row and a column.
                    if(mainGrid != null && mainGrid.ActiveCell != null && mainGrid.PrimaryGrid != null && mainGrid.PrimaryGrid.SelectedCellCount == 1 &&
                        mainGrid.ActiveCell.GridRow != null && mainGrid.ActiveCell.GridColumn != null)
                    {
                        // This uses the same column lookup through the column Tag as the click
                        // handler.
                        SOO2Column col = Project.Project.Instance.SOO2Manager.GetColumn(mainGrid.ActiveCell.GridColumn.Tag as string);
                        if(col != null)
                        {
                            // Unlike a click, a keystroke on a time-of-day cell always edits
                            // inline and never opens the time dialog.
                            if(col.columnType == typeof(SOO2DataManager.TimeOfDayEntry) || col.columnType == typeof(string) ||
                                col.columnType == typeof(int) || col.columnType == typeof(double))
                            {
                                // AllowEdit is checked so read-only cells are not forced into edit
                                // mode by typing.
                                if(mainGrid.ActiveCell.AllowEdit)
                                {
                                    mainGrid.ActiveCell.BeginEdit(true);
                                }
                            }
                        }
                        else if(mainGrid.ActiveCell.ColumnIndex == nameColDisplayIndex || mainGrid.ActiveCell.ColumnIndex == notesColDisplayIndex)
                        {
                            // By keyboard, name and notes cells are edited inline, although a
                            // click on a notes cell opens the dropdown. Narrative cells are not
                            // matched here, so typing on them starts no editor.
                            if(mainGrid.ActiveCell.AllowEdit)
                            {
                                mainGrid.ActiveCell.BeginEdit(true);
                            }
                        }   
                    }
                }
            }
        }

        private void mainGrid_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // On key release the flags are refreshed too, so letting go of Ctrl sets _holdingCTRL
            // back to false.
            _holdingCTRL = e.Control;
            _holdingSHIFT = e.Shift;
        }

        // fires when the selection changes
        private void mainGrid_SelectionChanged(object sender, GridEventArgs e)
        {
            // The null-conditional call means nothing happens when no one has subscribed to
            // selectionChanged.
            selectionChanged?.Invoke();
        }

        // Right click menu item to add a row
        private void btnAddRowMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            // These menu handlers run on MouseUp, that is, when the mouse button is released over
            // the menu item.
            ShowAddRowDialog();
        }

        // Right click menu to delete selected rows.
        private void btnDeleteRowMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            // Rows are deleted first so that RefreshButtons sees the updated row state.
            DeleteSelectedRows();
            // Buttons are refreshed only when the owning designer is a SOO2Designer. With any
            // other designer the deletion happens without a refresh.
            SOO2Designer designer = this.designer as SOO2Designer;
            if (designer != null)
                designer.RefreshButtons();
        }

        // Right click menu to clear the selected cells
        private void btnClearCellsMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            // This clears only the contents of the selected cells and keeps their rows.
            ClearSelectedCells();
        }

        // Right click menu to copy the selected rows
        private void btnCopyRowMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            // This copies whole selected rows, which is separate from the cell copy below.
            CopySelectedRows();
        }

        // Right click menu to copy selected cells
        private void btnCopyCellMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            // The menu copy passes false, the same call Ctrl+C makes.
            CopySelectedCells(false);
        }

        // Right click menu to cut selected cells
        private void btnCutCellMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            // The menu cut goes through CutSelectedCells, while Ctrl+X calls
            // CopySelectedCells(true).
            CutSelectedCells();
        }

        // Right click menu to paste selected cells into selected rows
        private void btnPasteCellMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            // Pastes the copied cells into the current selection, as Ctrl+V does.
            PasteSelectedCells();
        }

        private void NoteDropdownLbl_MouseEnter(object sender, EventArgs e)
        {
            // Dropdown label events are ignored while EnableEvents is false.
            if(EnableEvents)
            {
                LabelX lbl = sender as LabelX;
                // The sender must be a LabelX that is not disposed before it is passed on.
                if(lbl != null && !lbl.IsDisposed)
                {
                    // Moving the mouse over a label highlights it in the note dropdown.
                    SelectNoteDropdownLabel(lbl);
                }
            }
        }

        private void NoteDropdownLbl_MouseUp(object sender, MouseEventArgs e)
        {
            if(EnableEvents)
            {
                LabelX lbl = sender as LabelX;
                if(lbl != null && !lbl.IsDisposed)
                {
                    // Releasing the mouse on a label toggles that label's entry.
                    ToggleNoteDropdownLbl(lbl);
                }
            }
        }
        #endregion Events Handlers


        #region Event Declarations
        /// <summary>
        /// Delegate for the selectionChanged event.
        /// </summary>
        public delegate void SelectionChanged();

        /// <summary>
        /// Event that fires when selection changes.
        /// </summary>
        public event SelectionChanged selectionChanged;

        /// <summary>
        /// Pops up a dialog box allowing the user to set the text of the SOO note.
        /// </summary>
        /// <param name="cell">GridCell - Cell whose value is the SOO note's key.</param>
        private void ShowNoteEditor(GridCell cell)
        {
            // The using block disposes the dialog on every path, including an early return on
            // Cancel.
            using (TextEditor dialog = new TextEditor())
            {
                // A cell whose value is not a string is treated as having no note, and the dialog
                // shows an empty string.
                string oldValue = cell.Value as string;
                dialog.Value = oldValue;
                if (dialog.Value == null)
                    dialog.Value = "";
                dialog.Text = "SOO Note:";
                dialog.IncludeFont = false;
                // Note text is capped at 2000 characters by the dialog.
                dialog.MaxNumberOfCharacters = 2000;
                DialogResult dr = dialog.ShowDialog(designer); // designer gets around a weird zorder issue
                // Cancel leaves the cell and the notes untouched.
                if (dr == DialogResult.Cancel)
                    return;
                // Only a changed value is applied. A null old value counts as changed when the
                // user confirms an empty string, because "" is not equal to null.
                if (dialog.Value != null && dialog.Value != oldValue)
                {
                    // BeforeChange captures the undo state before anything changes. AfterChange is
                    // called only on success, so a failed edit records no undo step.
                    UndoRedo oldState = BeforeChange();
                    bool previousEnableEvents = EnableEvents;
                    // Events are switched off while code writes cell.Value, so handlers gated on
                    // EnableEvents do not react to those writes.
                    EnableEvents = false;
                    string errorMessage = null;
                    if (ChangeNoteCellValue(cell, oldValue, dialog.Value, ref errorMessage))
                    {
                        cell.Value = dialog.Value;
                        AfterChange(oldState);
                    }
                    else
                    {
                        // On failure the cell gets its old value back, and a warning is shown only
                        // when the error message is not blank.
                        cell.Value = oldValue;
                        if (!string.IsNullOrWhiteSpace(errorMessage))
                            appUi.ShowMessageBox("Change Value Failed", errorMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    // The earlier EnableEvents setting is restored rather than set to true, so a
                    // caller that had events off keeps them off.
                    EnableEvents = previousEnableEvents;
                }
            }
        }
        /// <summary>
        /// Creates and appends a new note grid row to bottom of the note grid.
        /// </summary>
        private void AddBlankNoteRow()
        {
            // Does nothing when the notes grid or its primary grid is missing.
            if (notesGrid == null)
                return;
            if (notesGrid.PrimaryGrid == null)
                return;
            GridRow gridrow = new GridRow();
            // The two cells stand for the reference and note columns that ChangeNoteCellValue
            // reads.
            gridrow.Cells.Add(new GridCell());
            gridrow.Cells.Add(new GridCell());
            // The row gets no Tag, so ChangeNoteCellValue treats it as a new note that is not yet
            // stored.
            notesGrid.PrimaryGrid.Rows.Add(gridrow);
        }

        /// <summary>
        /// Changes the value in the SOO note grid.  This includes edits to a note value,
        /// note ref values, adding notes, and removing notes.
        /// </summary>
        /// <param name="cell">GridCell - The cell whose value is being changed.</param>
        /// <param name="oldVal">object - Old cell value.</param>
        /// <param name="NewVal">object - New cell value.</param>
        /// <param name="errorMessage">string - Error message if the change to the value fails.</param>
        /// <returns>bool - True if the value change succeeds, false if the change failed.</returns>
        private bool ChangeNoteCellValue(GridCell cell, object oldVal, object NewVal, ref string errorMessage)
        {
            // Both the cell and the SOO2Manager are required, because every later step reads or
            // changes manager notes.
            if (cell == null || Project.Project.Instance.SOO2Manager == null)
                return false;
            if (cell.GridRow == null)
                return false;
            // At least two cells are needed because both the reference and the note cell of the
            // row are read.
            if (cell.GridRow.Cells.Count < 2)
                return false;

            // Get new note key
            string newNoteKey = null;
            // The key comes from NewVal when the reference cell itself is being edited, because
            // that cell still holds the old value. Otherwise it is read from the row's reference
            // cell.
            if (cell.ColumnIndex == colReference.ColumnIndex)
            {
                newNoteKey = NewVal as string;
            }
            else
            {
                newNoteKey = (cell.GridRow.Cells[colReference.ColumnIndex]).Value as string;
            }
            if(newNoteKey != null)
            {
                // Commas are removed from the key, and newlines and tabs become spaces. For
                // example, "A,1\tB" becomes "A1 B".
                newNoteKey = newNoteKey.Replace(",", "");
                newNoteKey = newNoteKey.Replace("\n", " ");
                newNoteKey = newNoteKey.Replace("\t", " ");
                // When cleaning changed a typed reference, the cell is updated to show the cleaned
                // key.
                if(cell.ColumnIndex == colReference.ColumnIndex && newNoteKey != NewVal as string)
                {
                    cell.Value = newNoteKey;
                }
            }

            // Get new note value
            string newNoteValue = null;
            // The value is chosen the same way: NewVal for the note column, otherwise the row's
            // note cell.
            if(cell.ColumnIndex == colNote.ColumnIndex)
            {
                newNoteValue = NewVal as string;
            }
            else
            {
                newNoteValue = (cell.GridRow.Cells[colNote.ColumnIndex]).Value as string;
            }
            // The row Tag holds the key of the stored note this row shows. A null Tag means the
            // row is not yet backed by a note.
            string oldNoteKey = cell.GridRow.Tag as string;
            if(oldNoteKey != null)
            {
                // Blanking both reference and note on an existing row removes the note, and the
                // panel and notes grid are then rebuilt.
                if (string.IsNullOrWhiteSpace(newNoteKey) && string.IsNullOrWhiteSpace(newNoteValue)) // Remove note row
                {
                    if (Project.Project.Instance.SOO2Manager.RemoveNote(oldNoteKey))
                    {
                        FillPanel();
                        FillNotes();
                        return true;
                    }
                    else
                    {
                        errorMessage = "Could not remove note.";
                        return false;
                    }
                }
                else
                {
                    // The stored value is read before any change, both to skip needless edits and
                    // to allow a rollback.
                    string tempNoteValue = Project.Project.Instance.SOO2Manager.GetNote(oldNoteKey);
                    bool edited = false;
                    if (tempNoteValue != newNoteValue)
                    {
                        if (!Project.Project.Instance.SOO2Manager.EditNote(oldNoteKey, newNoteValue))
                        {
                            errorMessage = "Could not edit note.";
                            return false;
                        }
                        // This flag records that the value was already changed, so a failed rename
                        // can undo it below.
                        edited = true;
                    }
                    if(!string.IsNullOrWhiteSpace(newNoteKey) && newNoteKey != oldNoteKey)
                    {
                        // RenameNote is called with the new key first and the old key second. If
                        // it fails, the value edit is rolled back so neither change persists.
                        if(!Project.Project.Instance.SOO2Manager.RenameNote(newNoteKey, oldNoteKey))
                        {
                            if(edited)
                            {
                                Project.Project.Instance.SOO2Manager.EditNote(oldNoteKey, tempNoteValue);
                            }
                            errorMessage = "Could not edit note.\nReference already used.";
                            return false;
                        }
                        // The Tag moves to the new key so later edits on this row target the
                        // renamed note.
                        cell.GridRow.Tag = newNoteKey;
                        FillPanel();
                        FillNotes();
                    }
                    // Returns true when nothing changed, or when only the value changed; in that
                    // case no refill is done.
                    return true;
                }
            }
            else
            {
                // A new row is stored only once both key and value are filled. With only one
                // filled, the method returns true and leaves the partial row in the grid. For
                // example, typing a reference first adds nothing, and typing the note afterwards
                // triggers AddNote.
                if(!string.IsNullOrWhiteSpace(newNoteKey) && !string.IsNullOrWhiteSpace(newNoteValue))
                {
                    if(Project.Project.Instance.SOO2Manager.HasNote(newNoteKey))
                    {
                        errorMessage = "Could not add note.\nReference already used.";
                        // For a duplicate reference, the reference cell is blanked when the note
                        // column was edited. When the reference cell itself was edited, it is left
                        // to the caller, which ShowNoteEditor resets to the old value.
                        if(cell.ColumnIndex != colReference.ColumnIndex)
                        {
                            cell.GridRow.Cells[colReference.ColumnIndex].Value = "";
                        }
                        return false;
                    }
                    else if(Project.Project.Instance.SOO2Manager.AddNote(newNoteKey, newNoteValue))
                    {
                        // The grid is rebuilt with the new note, then scrolled to its row, keeping
                        // the edited column.
                        FillNotes();
                        ScrollToSelectedNoteRow(newNoteKey, cell.ColumnIndex);
                        return true;
                    }
                    else
                    {
                        errorMessage = "Could not add note.";
                        return false;
                    }
                }
                return true;
            }
        }
        #endregion Event Declarations

        #region Setup Code
        /// <summary>
        /// Setup for the column header context menu.
        /// </summary>
        private void SetupColumnHeaderContextMenu()
        {
            // The icon is a 16-pixel image loaded by name through IconHelper.
            Bitmap tempBitmap = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerHidden", 16);

            btnHideColumnMenuItem = new ButtonItem("btnHideColumnMenuItem");
            btnHideColumnMenuItem.Size = new System.Drawing.Size(214, 30);
            btnHideColumnMenuItem.Text = "Hide Column";
            btnHideColumnMenuItem.Image = tempBitmap;

            // The ButtonItem acts as the menu container: its SubItems become the menu entries, and
            // it is placed on a ContextMenuBar.
            columnHeader_ContextMenu = new ButtonItem("columnHeader_ContextMenu");
            columnHeader_ContextMenu.AutoExpandOnClick = true;
            columnHeader_ContextMenu.SubItems.AddRange(new BaseItem[] {
            this.btnHideColumnMenuItem});
            columnHeader_ContextMenu.Text = "contextMenu";

            // columnHeader_ContextMenuBar
            this.columnHeader_ContextMenuBar = new ContextMenuBar();
            ((System.ComponentModel.ISupportInitialize)(this.columnHeader_ContextMenuBar)).BeginInit();
            this.columnHeader_ContextMenuBar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnHeader_ContextMenuBar.IsMaximized = false;
            this.columnHeader_ContextMenuBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.columnHeader_ContextMenu});
            this.columnHeader_ContextMenuBar.Location = new System.Drawing.Point(4, 604);
            this.columnHeader_ContextMenuBar.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.columnHeader_ContextMenuBar.Name = "columnHeader_ContextMenuBar";
            this.columnHeader_ContextMenuBar.Size = new System.Drawing.Size(441, 28);
            this.columnHeader_ContextMenuBar.Stretch = true;
            this.columnHeader_ContextMenuBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.columnHeader_ContextMenuBar.TabStop = false;
            // The bar is added to this control's Controls collection.
            this.Controls.Add(this.columnHeader_ContextMenuBar);
        }

        /// <summary>
        /// Setup for the column group header context menu.
        /// </summary>
        private void SetupColumnGroupHeaderContextMenu()
        {
            // The column group header menu is built the same way as the column header menu, with a
            // single Hide Column Group entry.
            Bitmap tempBitmap = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerHidden", 16);
            btnHideColumnGroupMenuItem = new ButtonItem("btnHideColumnGroupMenuItem");
            btnHideColumnGroupMenuItem.Size = new System.Drawing.Size(214, 30);
            btnHideColumnGroupMenuItem.Text = "Hide Column Group";
            btnHideColumnGroupMenuItem.Image = tempBitmap;

            columnGroupHeader_ContextMenu = new ButtonItem("columnGroupHeader_ContextMenu");
            columnGroupHeader_ContextMenu.AutoExpandOnClick = true;
            columnGroupHeader_ContextMenu.SubItems.AddRange(new BaseItem[] {
            this.btnHideColumnGroupMenuItem});
            columnGroupHeader_ContextMenu.Text = "contextMenu";

            this.columnGroupHeader_ContextMenuBar = new ContextMenuBar();
            ((System.ComponentModel.ISupportInitialize)(this.columnGroupHeader_ContextMenuBar)).BeginInit();
            this.columnGroupHeader_ContextMenuBar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnGroupHeader_ContextMenuBar.IsMaximized = false;
            this.columnGroupHeader_ContextMenuBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.columnGroupHeader_ContextMenu});
            this.columnGroupHeader_ContextMenuBar.Location = new System.Drawing.Point(4, 604);
            this.columnGroupHeader_ContextMenuBar.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.columnGroupHeader_ContextMenuBar.Name = "columnGroupHeader_ContextMenuBar";
            this.columnGroupHeader_ContextMenuBar.Size = new System.Drawing.Size(441, 28);
            this.columnGroupHeader_ContextMenuBar.Stretch = true;
            this.columnGroupHeader_ContextMenuBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.columnGroupHeader_ContextMenuBar.TabStop = false;
            // The bar is added to this control's Controls collection.
            this.Controls.Add(this.columnGroupHeader_ContextMenuBar);
        }

        /// <summary>
        /// Setup for the cell grid context menu.
        /// </summary>
        private void SetupCellContextMenu()
        {
            // cell_ContextMenu is the menu that the cell and row-header right-click handlers pop
            // up.
            Bitmap tempBitmap = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("New", 16);
            btnAddRowMenuItem = new ButtonItem("btnAddRowMenuItem");
            btnAddRowMenuItem.Size = new System.Drawing.Size(214, 30);
            btnAddRowMenuItem.Text = "Add Row";
            btnAddRowMenuItem.Image = tempBitmap;

            tempBitmap = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("SOORowCopy", 16);
            btnCopyRowMenuItem = new ButtonItem("btnCopyRowMenuItem");
            btnCopyRowMenuItem.Size = new System.Drawing.Size(214, 30);
            btnCopyRowMenuItem.Text = "Copy Rows";
            btnCopyRowMenuItem.Image = tempBitmap;

            tempBitmap = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("SOORowDelete", 16);
            btnDeleteRowMenuItem = new ButtonItem("btnAddRowMenuItem");
            btnDeleteRowMenuItem.Size = new System.Drawing.Size(214, 30);
            btnDeleteRowMenuItem.Text = "Delete Rows";
            btnDeleteRowMenuItem.Image = tempBitmap;

            // The separator divides the row commands from the cell commands in the menu.
            Separator separator = new Separator();
            separator.SeparatorOrientation = eDesignMarkerOrientation.Vertical;
            tempBitmap = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("SOOCellCopy", 16);
            btnCopyCellMenuItem = new ButtonItem("btnCopyCellMenuItem");
            btnCopyCellMenuItem.Size = new System.Drawing.Size(214, 30);
            btnCopyCellMenuItem.Text = "Copy Cells";
            btnCopyCellMenuItem.Image = tempBitmap;

            tempBitmap = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("SOOCellCut", 16);
            btnCutCellMenuItem = new ButtonItem("btnCutCellMenuItem");
            btnCutCellMenuItem.Size = new System.Drawing.Size(214, 30);
            btnCutCellMenuItem.Text = "Cut Cells";
            btnCutCellMenuItem.Image = tempBitmap;

            tempBitmap = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("SOOCellPaste", 16);
            btnPasteCellMenuItem = new ButtonItem("btnPasteCellMenuItem");
            btnPasteCellMenuItem.Size = new System.Drawing.Size(214, 30);
            btnPasteCellMenuItem.Text = "Paste Cells";
            btnPasteCellMenuItem.Image = tempBitmap;

            tempBitmap = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("Erase", 16);
            btnClearCellsMenuItem = new ButtonItem("btnClearCellsMenuItem");
            btnClearCellsMenuItem.Size = new System.Drawing.Size(214, 30);
            btnClearCellsMenuItem.Text = "Clear Cells";
            btnClearCellsMenuItem.Image = tempBitmap;

            cell_ContextMenu = new ButtonItem("cell_ContextMenu");
            cell_ContextMenu.AutoExpandOnClick = true;
            // The order of SubItems is the order in which the entries appear in the menu.
            cell_ContextMenu.SubItems.AddRange(new BaseItem[] {
            this.btnAddRowMenuItem,
            this.btnCopyRowMenuItem,
            this.btnDeleteRowMenuItem,
            separator,
            this.btnCopyCellMenuItem,
            this.btnCutCellMenuItem,
            this.btnPasteCellMenuItem,
            this.btnClearCellsMenuItem});
            this.columnGroupHeader_ContextMenu.Text = "contextMenu";
            // cell_ContextMenuBar
            this.cell_ContextMenuBar = new ContextMenuBar();
            ((System.ComponentModel.ISupportInitialize)(this.cell_ContextMenuBar)).BeginInit();
            this.cell_ContextMenuBar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cell_ContextMenuBar.IsMaximized = false;
            this.cell_ContextMenuBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.cell_ContextMenu});
            this.cell_ContextMenuBar.Location = new System.Drawing.Point(4, 604);
            this.cell_ContextMenuBar.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.cell_ContextMenuBar.Name = "cell_ContextMenuBar";
            this.cell_ContextMenuBar.Size = new System.Drawing.Size(441, 28);
            this.cell_ContextMenuBar.Stretch = true;
            this.cell_ContextMenuBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.cell_ContextMenuBar.TabStop = false;
            // The bar is added to this control's Controls collection.
            this.Controls.Add(this.cell_ContextMenuBar);
        }      

        /// <summary>
        /// Sets up the note grid
        /// </summary>
        private void SetupNotesGrid()
        {
            // Setup Notes grid
            colNote.CellStyles.SelectedMouseOver.Image = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerEdit", 16);
            // The edit icon appears at the right of a note cell only while the mouse is over it,
            // whether or not the cell is selected.
            colNote.CellStyles.SelectedMouseOver.ImageAlignment = Alignment.MiddleRight;
            colNote.CellStyles.MouseOver.Image = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerEdit", 16);
            colNote.CellStyles.MouseOver.ImageAlignment = Alignment.MiddleRight;
            // The default style gets a transparent 16x16 bitmap, so it has an image of the same
            // size and alignment that stays invisible.
            Bitmap tempBitmap = new Bitmap(16, 16);
            using (Graphics gfx = Graphics.FromImage(tempBitmap))
            {
                // Clearing to Transparent makes every pixel of the placeholder fully transparent.
                gfx.Clear(System.Drawing.Color.Transparent);
            }
            colNote.CellStyles.Default.Image = tempBitmap as System.Drawing.Image;
            colNote.CellStyles.Default.ImageAlignment = Alignment.MiddleRight;
        }                
        #endregion Setup Code
    }
}
