/*
 * Copies, cuts and pastes rectangular blocks of cells in the SOO2 configuration grid. Copying
 * stores each selected cell's value as text in copiedCells, with the block's origin and size in
 * copyX, copyY, copyWidth and copyHeight, and draws a dashed outline around the block. Cutting
 * does the same and sets isCutting; the source cells are emptied later, during the paste. Pasting
 * checks the target selection against the copied block, then writes each value through
 * PasteCellValue, which converts it to the target column's type and records the prior value of
 * each cell it overwrites or clears. If any write fails, the recorded values are written back; the
 * whole paste runs between BeforeChange and AfterChange with EnableEvents switched off.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public partial class SOO2SpaceConfigurationUI : UserControl
    {
        /// <summary>
        /// Entry point for copy and, with performCut true, for cut. A selection of whole rows is
        /// handed to CopySelectedRows and cannot be cut or mixed with cell selections. A cell
        /// selection must form one rectangle. The copy state this method leaves behind is what
        /// PasteSelectedCells reads.
        /// </summary>
        public void CopySelectedCells(bool performCut = false)
        {
            // Called before every guard, so it runs even when the copy returns early.
            ClearCopyCellSelection();
            if (mainGrid == null || IXRARIX.Project.Project.Instance.SOO2Manager == null || designer == null || appUi == null)
                return;
            if (mainGrid.PrimaryGrid == null)
                return;
            HashSet<GridCell> selectedCells = GetAllSelectedCells(false, false, true);
            // A selection of whole rows takes a separate path. Mixing rows with cells, or cutting
            // rows, is refused with a warning and the selection is dropped.
            if (mainGrid.PrimaryGrid.SelectedRowCount > 0)
            {
                if (selectedCells.Count > 0)
                {
                    appUi.ShowMessageBox("Copy Failed", "Cannot copy both cells and rows simultaneously.",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    GridDeselectAll();
                    return;
                }
                if (performCut)
                {
                    appUi.ShowMessageBox("Copy Failed", "Cannot perform cut on rows.",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

                    GridDeselectAll();
                    return;
                }
                CopySelectedRows();
                return;
            }

            // Nothing selected: deselect and return without setting any new copy state.
            if (selectedCells.Count <= 0)
            {
                GridDeselectAll();
                return;
            }

            // IsCellRectangle fills the copy origin and size fields through ref. When the check
            // fails they are reset to -1, -1, 0 and 0.
            if (!IsCellRectangle(selectedCells, ref copyX, ref copyY, ref copyWidth, ref copyHeight))
            {
                appUi.ShowMessageBox("Copy Failed", "Must select either a single cell or a rectangle of selected cells to copy.",
                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                copyX = -1;
                copyY = -1;
                copyWidth = 0;
                copyHeight = 0;

                GridDeselectAll();
                return;
            }

            // The cut flag is fixed here, but nothing is cleared yet; PasteCellValue empties each
            // source cell when it pastes it.
            isCutting = performCut;
            copiedCells = new HashSet<CellCopyInfo>();
            bool needsRecalculate = false;
            // These are the last column and row index of the block, used to find its edges.
            // Example: copyX 2 and copyWidth 3 give farRight 4, so columns 2, 3 and 4 belong to
            // the block.
            int farRight = copyX + copyWidth - 1;
            int farDown = copyY + copyHeight - 1;
            // The grid selection is dropped before the loop, and the dashed borders drawn below
            // mark the copied block in its place.
            GridDeselectAll();
            foreach (GridCell cell in selectedCells)
            {
                // Any cell that cannot be resolved to a configuration and a column aborts the
                // whole copy through needsRecalculate. The loop stops at the first such cell, and
                // the state is reset after the loop.
                if(cell == null)
                {
                    needsRecalculate = true;
                    break;
                }
                if (cell.GridRow == null || cell.GridColumn == null)
                {
                    needsRecalculate = true;
                    break;
                }

                // Rows carry the configuration ID in their Tag. A row without an int tag fails the
                // whole copy.
                if (cell.GridRow.Tag is int rowID)
                {
                    IXRARIX.Project.SOO2Configuration config = IXRARIX.Project.Project.Instance.SOO2Manager.GetConfiguration(rowID);
                    if (config == null)
                    {
                        needsRecalculate = true;
                        break;
                    }
                    // Notes and label columns are matched by display index and read straight from
                    // the configuration. The note entry is flagged isNote and the label entry uses
                    // colName "label"; PasteCellValue and the paste rollback test for both.
                    if (cell.ColumnIndex == notesColDisplayIndex)
                    {
                        copiedCells.Add(new CellCopyInfo(cell.ColumnIndex, cell.RowIndex, config.configurationNote, true, config.ID));
                    }
                    else if (cell.ColumnIndex == lblColDisplayIndex)
                    {
                        copiedCells.Add(new CellCopyInfo(cell.ColumnIndex, cell.RowIndex, config.label, false, config.ID, "label"));
                    }
                    else if (cell.GridColumn.Tag is string columnName)
                    {
                        // Other columns carry the data column name in their Tag. The value is read
                        // from the manager and stored as text, or as null when the manager returns
                        // none, so paste must parse it again by this column's type.
                        IXRARIX.Project.SOO2Column column = IXRARIX.Project.Project.Instance.SOO2Manager.GetColumn(columnName.ToString());
                        if (column == null)
                        {
                            needsRecalculate = true;
                            break;
                        }
                        object cellValue = IXRARIX.Project.Project.Instance.SOO2Manager.GetCellValue(config, column);
                        if (cellValue == null)
                        {
                            copiedCells.Add(new CellCopyInfo(cell.ColumnIndex, cell.RowIndex, null, false, config.ID, column.Name));
                        }
                        else
                        {
                            copiedCells.Add(new CellCopyInfo(cell.ColumnIndex, cell.RowIndex, cellValue.ToString(), false, config.ID, column.Name));
                        }
                    }
                    else
                    {
                        needsRecalculate = true;
                        break;
                    }
                }
                else
                {
                    needsRecalculate = true;
                    break;
                }


                // Only cells on the block's edges get a dashed side, so the block shows as one
                // outline; a single cell gets all four sides. Styling happens inside the loop, so
                // cells styled before a later failure must be reset below.
                if (cell.ColumnIndex == copyX)
                {
                    cell.CellStyles.Default.BorderPattern.Left = DevComponents.DotNetBar.SuperGrid.Style.LinePattern.Dash;
                    cell.CellStyles.Default.BorderThickness.Left = 2;
                    cell.CellStyles.Default.BorderColor.Left = CopySelectionBorderColor;
                }

                if (cell.ColumnIndex == farRight)
                {
                    cell.CellStyles.Default.BorderPattern.Right = LinePattern.Dash;
                    cell.CellStyles.Default.BorderThickness.Right = 2;
                    cell.CellStyles.Default.BorderColor.Right = CopySelectionBorderColor;
                }

                if (cell.RowIndex == copyY)
                {
                    cell.CellStyles.Default.BorderPattern.Top = LinePattern.Dash;
                    cell.CellStyles.Default.BorderThickness.Top = 2;
                    cell.CellStyles.Default.BorderColor.Top = CopySelectionBorderColor;
                }
                if (cell.RowIndex == farDown)
                {
                    cell.CellStyles.Default.BorderPattern.Bottom = LinePattern.Dash;
                    cell.CellStyles.Default.BorderThickness.Bottom = 2;
                    cell.CellStyles.Default.BorderColor.Bottom = CopySelectionBorderColor;
                }

            }
            // A failed copy discards copiedCells and the block and clears the cut flag. It also
            // strips the border from every selected cell, because cells before the failing one
            // were already styled.
            if (needsRecalculate)
            {
                appUi.ShowMessageBox("Copy Failed", "An error occured during copy.",
                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                copiedCells = null;
                copyX = -1;
                copyY = -1;
                copyWidth = 0;
                copyHeight = 0;
                isCutting = false;
                foreach (GridCell cell in selectedCells)
                {
                    if (cell != null)
                    {
                        cell.CellStyles.Default.BorderPattern.Left = LinePattern.NotSet;
                        cell.CellStyles.Default.BorderThickness.Left = 0;
                        cell.CellStyles.Default.BorderColor.Left = System.Drawing.Color.FromArgb(0, 0, 0, 0);

                        cell.CellStyles.Default.BorderPattern.Right = LinePattern.NotSet;
                        cell.CellStyles.Default.BorderThickness.Right = 0;
                        cell.CellStyles.Default.BorderColor.Right = System.Drawing.Color.FromArgb(0, 0, 0, 0);

                        cell.CellStyles.Default.BorderPattern.Top = LinePattern.NotSet;
                        cell.CellStyles.Default.BorderThickness.Top = 0;
                        cell.CellStyles.Default.BorderColor.Top = System.Drawing.Color.FromArgb(0, 0, 0, 0);


                        cell.CellStyles.Default.BorderPattern.Bottom = LinePattern.NotSet;
                        cell.CellStyles.Default.BorderThickness.Bottom = 0;
                        cell.CellStyles.Default.BorderColor.Bottom = System.Drawing.Color.FromArgb(0, 0, 0, 0);
                    }
                }

                return;
            }

        }

        /// <summary>
        /// A cut is a copy with isCutting set. The source cells are emptied only when the block is
        /// pasted.
        /// </summary>
        public void CutSelectedCells()
        {
            CopySelectedCells(true);
        }

        /// <summary>
        /// Pastes the block recorded by the last copy or cut into the current selection. Every
        /// write goes through PasteCellValue, which collects each changed cell's previous value in
        /// originalCellValues. If any write fails, the loop stops, the collected values are written
        /// back and a warning is shown.
        /// </summary>
        public void PasteSelectedCells()
        {
            if (mainGrid == null || IXRARIX.Project.Project.Instance.SOO2Manager == null || designer == null || appUi == null || copiedCells == null)
                return;
            if (mainGrid.PrimaryGrid == null)
                return;
            // With no copied cells, no columns or no rows there is nothing to paste into.
            if (copiedCells.Count <= 0 || mainGrid.PrimaryGrid.Columns.Count <= 0 || mainGrid.PrimaryGrid.Rows.Count <= 0)
                return;
            HashSet<GridCell> selectedCells = GetAllSelectedCells(false, true, true);
            if (selectedCells.Count <= 0)
                return;

            int selectedX = -1;
            int selectedY = -1;
            int selectedWidth = 0;
            int selectedHeight = 0;
            bool shouldAbortPaste = false;
            // The three flags choose how the block is laid out. A single copied cell, when not
            // cut, goes into every selected cell whatever the selection's shape. A copied row of
            // several cells can be repeated down several rows, and a copied column of several
            // cells across several columns. A cut never uses these modes.
            bool isOneToOneCopy = copiedCells.Count == 1 && !isCutting;
            bool isWidthExpansion = copyWidth > 1 && copyHeight == 1 && !isCutting;
            bool isHeightExpansion = copyWidth == 1 && copyHeight > 1 && !isCutting;
            //Corner case if the user selects a single cell and does a paste, always perform the operation
            if (!isOneToOneCopy)
            {

                // The selection must be a rectangle. A single selected cell is the top-left
                // anchor, and the whole block must fit inside the grid. Example: anchor column 5
                // with copyWidth 3 needs columns 5 to 7, so a grid of 7 columns fails, because 5 +
                // 3 - 1 = 7 is not below 7.
                if (!IsCellRectangle(selectedCells, ref selectedX, ref selectedY, ref selectedWidth, ref selectedHeight))
                {
                    shouldAbortPaste = true;
                }
                else if (selectedWidth == 1 && selectedHeight == 1)
                {
                    if (selectedX + copyWidth - 1 >= mainGrid.PrimaryGrid.Columns.Count)
                    {
                        shouldAbortPaste = true;
                    }
                    else if (selectedY + copyHeight - 1 >= mainGrid.PrimaryGrid.Rows.Count)
                    {
                        shouldAbortPaste = true;
                    }
                }

                else if (selectedWidth != copyWidth || selectedHeight != copyHeight)
                {
                    // A selection of a different size is allowed only in the expansion modes. For
                    // a copied row, the selection must be one column wide, with the block fitting
                    // to its right, or exactly the row's width. Its height then sets how many rows
                    // receive the copy.
                    if (isWidthExpansion)
                    {
                        if (selectedWidth == 1)
                        {
                            if (selectedX + copyWidth - 1 >= mainGrid.PrimaryGrid.Columns.Count)
                            {
                                shouldAbortPaste = true;
                            }
                        }
                        else if (selectedWidth != copyWidth)
                        {
                            shouldAbortPaste = true;
                        }
                    }
                    else if (isHeightExpansion)
                    {
                        // Same rule turned sideways for a copied column: the selection is one row
                        // high with the block fitting below it, or exactly the column's height.
                        // Its width then sets how many columns are filled.
                        if (selectedHeight == 1)
                        {
                            if (selectedY + copyHeight - 1 >= mainGrid.PrimaryGrid.Rows.Count)
                            {
                                shouldAbortPaste = true;
                            }
                        }
                        else if (selectedHeight != copyHeight)
                        {
                            shouldAbortPaste = true;
                        }
                    }
                    else
                    {
                        // Any other size difference cannot be mapped onto the block and is
                        // refused.
                        shouldAbortPaste = true;
                    }
                }
            }
            if (shouldAbortPaste)
            {
                appUi.ShowMessageBox("Paste Failed", "Must select either a single cell to be the top-left or a rectangle of selected cells equal to the size of the cells being copied.",
                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }
            // From here on the grid changes. BeforeChange is paired with the AfterChange call at
            // the end, which runs after both success and rollback. EnableEvents is switched off,
            // and its previous value is restored at the end.
            IXRARIX.BaseDesigner.UndoRedo undo = BeforeChange();
            GridDeselectAll();
            bool curEnableEvents = EnableEvents;
            // A cut always clears the copy marking afterwards, since its source cells are emptied.
            // A plain copy clears it only when a pasted value lands inside the copied block.
            bool needsSelectionClearRefresh = isCutting;
            bool needsNotesColResize = false;
            EnableEvents = false;
            // This is the offset from the copied block to the selection's top-left. Example: a
            // block copied from column 2, row 3 and pasted at column 5, row 7 gives deltaX 3 and
            // deltaY 4, so the copied cell at (3, 4) goes to (6, 8). In one-to-one mode selectedX
            // and selectedY stay -1, and the offsets are unused.
            int deltaX = selectedX - copyX;
            int deltaY = selectedY - copyY;
            List<CellCopyInfo> originalCellValues = new List<CellCopyInfo>();
            foreach (CellCopyInfo cell in copiedCells)
            {
                if (isOneToOneCopy)
                {
                    // One-to-one mode writes the single copied value into each selected cell.
                    // Pasting over the copied cell itself triggers the marking clear.
                    foreach (GridCell gridCell in selectedCells)
                    {
                        shouldAbortPaste = !PasteCellValue(cell, gridCell.ColumnIndex, gridCell.RowIndex, ref originalCellValues);
                        if (shouldAbortPaste)
                            break;
                        if(gridCell.ColumnIndex == notesColDisplayIndex)
                        {
                            needsNotesColResize = true;
                        }
                        if (cell.x == gridCell.ColumnIndex && cell.y == gridCell.RowIndex)
                        {
                            needsSelectionClearRefresh = true;
                        }
                    }
                }
                else if(isWidthExpansion)
                {
                    // Width expansion repeats each copied cell down selectedHeight rows at the
                    // same shifted column. Example: a row copied from row 3 and pasted onto a
                    // selection starting at row 7 that is 3 rows high fills rows 7, 8 and 9.
                    for(int cntr = 0; cntr < selectedHeight; ++cntr)
                    {
                        shouldAbortPaste = !PasteCellValue(cell, cell.x + deltaX,cell.y + deltaY + cntr, ref originalCellValues);
                        if (shouldAbortPaste)
                            break;
                        if (cell.x + deltaX == notesColDisplayIndex)
                        {
                            needsNotesColResize = true;
                        }
                        // True when this target lies inside the copied block, meaning a source
                        // cell was overwritten.
                        if (cell.x + deltaX >= copyX && cell.x + deltaX <= (copyX + copyWidth - 1) && cell.y + deltaY + cntr >= copyY && cell.y + deltaY + cntr <= (copyY + copyHeight - 1))
                        {
                            needsSelectionClearRefresh = true;
                        }
                    }
                }
                else if (isHeightExpansion)
                {
                    // Height expansion repeats each copied cell across selectedWidth columns at
                    // the same shifted row.
                    for (int cntr = 0; cntr < selectedWidth; ++cntr)
                    {
                        shouldAbortPaste = !PasteCellValue(cell, cell.x + deltaX + cntr, cell.y + deltaY, ref originalCellValues);
                        if (shouldAbortPaste)
                            break;
                        if (cell.x + deltaX + cntr == notesColDisplayIndex)
                        {
                            needsNotesColResize = true;
                        }
                        if (cell.x + deltaX + cntr >= copyX && cell.x + deltaX + cntr <= (copyX + copyWidth - 1) && cell.y + deltaY >= copyY && cell.y + deltaY <= (copyY + copyHeight - 1))
                        {
                            needsSelectionClearRefresh = true;
                        }
                    }
                }
                else
                {
                    // Plain block paste: each copied cell moves by the offset, and each is pasted
                    // once. Cuts always come here.
                    shouldAbortPaste = !PasteCellValue(cell, cell.x + deltaX, cell.y + deltaY, ref originalCellValues);
                    if (shouldAbortPaste)
                        break;
                    if (cell.x + deltaX == notesColDisplayIndex)
                    {
                        needsNotesColResize = true;
                    }
                    if (cell.x + deltaX >= copyX && cell.x + deltaX <= (copyX + copyWidth - 1) && cell.y + deltaY >= copyY && cell.y + deltaY <= (copyY + copyHeight - 1))
                    {
                        needsSelectionClearRefresh = true;
                    }
                }
                // Stop at the first failure; cells already written are rolled back below.
                if (shouldAbortPaste)
                    break;
            }

            if (shouldAbortPaste)
            {
                // Rollback writes each recorded prior value back. Notes and labels are restored as
                // text. Values of other columns are parsed again by their column and shown again
                // in the grid cell at the recorded position. Entries come from overwritten targets
                // and, for a cut, from source cells emptied during this paste.
                foreach (CellCopyInfo cell in originalCellValues)
                {
                    IXRARIX.Project.SOO2Configuration config = IXRARIX.Project.Project.Instance.SOO2Manager.GetConfiguration(cell.rowID);
                    if (cell.isNote)
                    {
                        config.configurationNote = cell.value;
                    }
                    else
                    {
                        if (cell.colName == "label")
                        {
                            config.label = cell.value;
                        }
                        else
                        {
                            IXRARIX.Project.SOO2Column column = IXRARIX.Project.Project.Instance.SOO2Manager.GetColumn(cell.colName);
                            bool unused = false;
                            object obj = column.GetCellValue(cell.value, ref unused);
                            IXRARIX.Project.Project.Instance.SOO2Manager.SetCellValue(config, column, obj);
                            GridCell gridCell = mainGrid.GetCell(cell.y, cell.x);
                            if (column.columnType == typeof(IXRARIX.Project.SOO2DataManager.TimeOfDayEntry))
                            {
                                //Needed to override formatting
                                gridCell.Value = IXRARIX.Project.Project.Instance.SOO2Manager.GetCellValue(config, column)?.ToString();
                            }
                            else
                            {
                                gridCell.Value = IXRARIX.Project.Project.Instance.SOO2Manager.GetCellValue(config, column);
                            }
                        }
                    }
                }
                appUi.ShowMessageBox("Paste Failed", "Column data types must match in order to paste data.",
                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }

            // Runs after success and after rollback alike.
            if (needsSelectionClearRefresh)
            {
                ClearCopyCellSelection();
            }
            // The notes column is resized once, after all writes, and only if any target was in
            // it.
            if (needsNotesColResize)
            {
                RecalcNotesColSize();
            }

            // Restores the event setting saved before the writes, then closes the change opened by
            // BeforeChange.
            EnableEvents = curEnableEvents;
            AfterChange(undo);
        }

        /// <summary>
        /// Writes one copied value into the grid cell at column pasteCellX, row pasteCellY and into
        /// that row's configuration. Returns false when the target is outside the grid or cannot be
        /// resolved, or when the value cannot be converted to the target column's type. Before
        /// changing a cell it adds that position's current value to originalCellValues unless the
        /// position is already listed, so the list keeps the earliest value for each position.
        /// </summary>
        private bool PasteCellValue(CellCopyInfo cellInfo, int pasteCellX, int pasteCellY, ref List<CellCopyInfo> originalCellValues)
        {
            if (originalCellValues == null)
                return false;
            // A target beyond the grid's last column or row fails, which aborts the paste. This is
            // how a block that runs off the grid is caught.
            if (pasteCellX < 0 || pasteCellX >= mainGrid.PrimaryGrid.Columns.Count || pasteCellY < 0 || pasteCellY >= mainGrid.PrimaryGrid.Rows.Count)
            {
                return false;
            }
            // For a cut, the source cell is emptied here, at its first paste, and its copied value
            // is recorded for rollback. A source position that is already listed, such as one an
            // earlier write in this paste landed on, is not cleared, so the value pasted there
            // survives.
            if (isCutting)
            {
                // GetCell takes the row index first, then the column.
                GridCell cell = mainGrid.GetCell(cellInfo.y, cellInfo.x);
                if (cell != null)
                {
                    bool needsAdd = true;
                    foreach (CellCopyInfo copyInfo in originalCellValues)
                    {
                        if (copyInfo.x == cellInfo.x && copyInfo.y == cellInfo.y)
                        {
                            needsAdd = false;
                            break;
                        }
                    }
                    if (needsAdd)
                    {
                        originalCellValues.Add(cellInfo);
                        ClearCell(cell);
                    }
                }
            }
            IXRARIX.Project.SOO2Configuration configuration = IXRARIX.Project.Project.Instance.SOO2Manager.GetConfiguration(cellInfo.rowID);
            if (configuration == null)
                return false;
            IXRARIX.Project.SOO2Column column = null;
            object value = null;
            // A value copied from the notes or label column is taken as raw text. Other values are
            // parsed by their source column, which may differ from the target's column.
            if (cellInfo.x == notesColDisplayIndex || cellInfo.colName == "label")
            {
                value = cellInfo.value;
            }
            else
            {
                // Values from other columns are parsed back from text by their source column. A
                // missing source column fails the write.
                column = IXRARIX.Project.Project.Instance.SOO2Manager.GetColumn(cellInfo.colName);
                if (column == null)
                    return false;
                bool isNumeric = false;
                value = column.GetCellValue(cellInfo.value, ref isNumeric);
            }

            // The target must resolve to a row whose Tag holds a configuration ID that the manager
            // knows.
            GridCell pasteCell = mainGrid.GetCell(pasteCellY, pasteCellX);
            if (pasteCell == null)
                return false;
            if(pasteCell.GridRow == null || pasteCell.GridColumn == null)
                return false;
            if(pasteCell.GridRow.Tag == null)
                return false;
            if (pasteCell.GridRow.Tag is int rowID)
            {
                IXRARIX.Project.SOO2Configuration rowConfig = IXRARIX.Project.Project.Instance.SOO2Manager.GetConfiguration(rowID);
                if (rowConfig == null)
                    return false;
                // Each target is selected in turn, so the pasted area ends up selected.
                mainGrid.PrimaryGrid.Select(pasteCell);
                // A notes target keeps only note keys known to the manager and always returns
                // true. It clears the note when nothing valid remains.
                if (pasteCell.ColumnIndex == notesColDisplayIndex)
                {
                    bool needsAdd = true;
                    foreach (CellCopyInfo copyInfo in originalCellValues)
                    {
                        if (copyInfo.x == pasteCellX && copyInfo.y == pasteCellY)
                        {
                            needsAdd = false;
                            break;
                        }
                    }
                    if (needsAdd)
                        originalCellValues.Add(new CellCopyInfo(pasteCellX, pasteCellY, rowConfig.configurationNote, true, rowConfig.ID));

                    if (value == null)
                    {
                        rowConfig.configurationNote = "";
                        pasteCell.Value = "";
                    }
                    else
                    {
                        string noteStr = null;
                        if (value.GetType() == typeof(string))
                        {
                            noteStr = (string)value;
                        }
                        else
                        {
                            noteStr = value.ToString();
                        }
                        if (string.IsNullOrWhiteSpace(noteStr))
                        {
                            rowConfig.configurationNote = "";
                            pasteCell.Value = "";
                        }
                        else
                        {
                            // Line breaks and tabs become spaces before the keys are checked.
                            noteStr = noteStr.Replace("\n", " ");
                            noteStr = noteStr.Replace("\t", " ");
                            // A comma list is split, sorted and rebuilt from the keys that HasNote
                            // accepts; pieces are checked exactly as split, without trimming.
                            // Example: "B,A,Q", where only A and B exist, becomes "A,B".
                            if (noteStr.Contains(','))
                            {
                                string splitCpy = "";
                                string[] notes = noteStr.Split(',');
                                if (notes != null)
                                {
                                    List<string> sortedNotes = notes.ToList();
                                    sortedNotes.Sort();
                                    foreach (string noteKey in sortedNotes)
                                    {
                                        if (IXRARIX.Project.Project.Instance.SOO2Manager.HasNote(noteKey))
                                        {
                                            splitCpy += splitCpy.Length > 0 ? "," + noteKey : noteKey;
                                        }
                                    }
                                }
                                rowConfig.configurationNote = splitCpy;
                                pasteCell.Value = splitCpy;
                            }
                            else if (IXRARIX.Project.Project.Instance.SOO2Manager.HasNote(noteStr))
                            {
                                rowConfig.configurationNote = noteStr;
                                pasteCell.Value = noteStr;
                            }
                            else
                            {
                                rowConfig.configurationNote = "";
                                pasteCell.Value = "";
                            }
                        }
                    }
                    return true;
                }
                else if (pasteCell.GridColumn.Tag is string columnTag)
                {
                    // Other targets need a column name in their column Tag. A target column
                    // without one falls through to return false.
                    IXRARIX.Project.SOO2Column pasteCellColumn = IXRARIX.Project.Project.Instance.SOO2Manager.GetColumn(columnTag);
                    if (pasteCellColumn == null)
                        return false;
                    bool needsAdd = true;
                    foreach (CellCopyInfo copyInfo in originalCellValues)
                    {
                        if (copyInfo.x == pasteCellX && copyInfo.y == pasteCellY)
                        {
                            needsAdd = false;
                            break;
                        }
                    }
                    if (needsAdd)
                    {
                        object curCellValue = IXRARIX.Project.Project.Instance.SOO2Manager.GetCellValue(rowConfig, pasteCellColumn);
                        // A target whose current value is null is recorded with a null value for
                        // rollback.
                        originalCellValues.Add(new CellCopyInfo(pasteCellX, pasteCellY, curCellValue == null ? null : curCellValue.ToString(), false, rowConfig.ID, pasteCellColumn.Name));
                    }

                    // String columns take any value as text, and null becomes an empty string.
                    if (pasteCellColumn.columnType == typeof(string))
                    {
                        if (value == null)
                        {
                            value = "";
                            pasteCell.Value = "";
                        }
                        else if(value.GetType() != typeof(string))
                        {
                            value = value.ToString();
                        }

                        bool res1 = IXRARIX.Project.Project.Instance.SOO2Manager.SetCellValue(rowConfig, pasteCellColumn, value);
                        pasteCell.Value = IXRARIX.Project.Project.Instance.SOO2Manager.GetCellValue(rowConfig, pasteCellColumn);
                        return res1;
                    }

                    // A value whose type differs from the target column is converted: an int
                    // becomes a double, text is parsed to double or int, a double reaches int only
                    // through its text, and text becomes a TimeOfDayEntry. Other mismatches fail
                    // for double and int columns. For other column types the value goes to
                    // SetCellValue unchanged. A null value skips conversion.
                    if (value != null && pasteCellColumn.columnType != value.GetType())
                    {
                        if (pasteCellColumn.columnType == typeof(double))
                        {
                            if (value.GetType() == typeof(int))
                            {
                                value = (double)(int)value;
                            }
                            else if(value.GetType() == typeof(string))
                            {
                                double val = 0.0;
                                if (!double.TryParse((string)value, out val))
                                    return false;
                                value = val;
                            }
                            else
                                return false;
                        }
                        else if (pasteCellColumn.columnType == typeof(int))
                        {
                            // Example: 2.0 gives the text "2" and the int 2, while 2.5 gives text
                            // that int.TryParse rejects, so the paste fails.
                            if (value.GetType() == typeof(double))
                            {
                                value = value.ToString();
                                int val = 0;
                                if (!int.TryParse((string)value, out val))
                                    return false;
                                value = val;
                            }
                            else if(value.GetType() == typeof(string))
                            {
                                int val = 0;
                                if (!int.TryParse((string)value, out val))
                                    return false;
                                value = val;
                            }
                            else
                                return false;
                        }
                        else if (pasteCellColumn.columnType == typeof(IXRARIX.Project.SOO2DataManager.TimeOfDayEntry))
                        {
                            if(value.GetType() == typeof(string))
                            {
                                value = IXRARIX.Project.SOO2DataManager.TimeOfDayEntry.FromString((string)value);
                                if (value == null)
                                    return false;
                            }
                        }
                    }
                    // The grid shows the value read back from the manager after the set, not the
                    // value passed in.
                    bool res = IXRARIX.Project.Project.Instance.SOO2Manager.SetCellValue(rowConfig, pasteCellColumn, value);
                    if (pasteCellColumn.columnType == typeof(IXRARIX.Project.SOO2DataManager.TimeOfDayEntry))
                    {
                        //Needed to override formatting
                        pasteCell.Value = IXRARIX.Project.Project.Instance.SOO2Manager.GetCellValue(rowConfig, pasteCellColumn).ToString();
                    }
                    else
                    {
                        pasteCell.Value = IXRARIX.Project.Project.Instance.SOO2Manager.GetCellValue(rowConfig, pasteCellColumn);
                    }
                    return res;

                }
            }
            // A row Tag that is not an int fails.
            return false;
        }

    }
}
