/*
 * Handles selection, clearing, deletion and dialog-based editing for the main configuration grid.
 * Each grid row maps to a configuration through an integer Tag, and each data column maps to a
 * manager column through a string Tag; the name, label and notes columns are recognised by display
 * index instead. Every edit is wrapped in BeforeChange and AfterChange so it becomes one undo
 * step. EnableEvents is switched off around grid changes and then set back to its earlier value,
 * so a nested call does not turn events back on early. ClearCopyCellSelection is called before
 * dialog edits so that old copy highlights do not survive the change.
 */
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.BaseDesigner;
using IXRARIX.Project;
using static IXRARIX.Project.SOO2DataManager;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    using UndoRedo = IXRARIX.BaseDesigner.UndoRedo;
    public partial class SOO2SpaceConfigurationUI : UserControl
    {
        /// <summary>
        /// Removes the border highlight from each copied cell that still lies inside the grid, then
        /// resets the copy state. The reset sits outside the guard, so the cut flag, cell list,
        /// origin (-1,-1) and size (0×0) are cleared even when the grid or manager is null.
        /// </summary>
        public void ClearCopyCellSelection()
        {
            if (copiedCells is not null && mainGrid is not null && IXRARIX.Project.Project.Instance.SOO2Manager is not null && mainGrid.PrimaryGrid is not null)
            {
                foreach (CellCopyInfo cell in copiedCells)
                {
                    // The stored coordinates are checked against the current column and row
                    // counts, so an entry outside the grid is skipped and never reaches GetCell.
                    if (cell.x >= 0 && cell.y >= 0 && cell.x < mainGrid.PrimaryGrid.Columns.Count && cell.y < mainGrid.PrimaryGrid.Rows.Count)
                    {
                        // GetCell takes the row first; y holds the row and x holds the column.
                        GridCell gridCell = mainGrid.PrimaryGrid.GetCell(cell.y, cell.x);
                        if (gridCell is not null)
                        {
                            // All four sides get no line pattern, zero thickness and a colour with
                            // zero alpha, which removes the copy outline completely.
                            gridCell.CellStyles.Default.BorderPattern.Left = LinePattern.None;
                            gridCell.CellStyles.Default.BorderThickness.Left = 0;
                            gridCell.CellStyles.Default.BorderColor.Left = Color.FromArgb(0, 0, 0, 0);
                            gridCell.CellStyles.Default.BorderPattern.Right = LinePattern.None;
                            gridCell.CellStyles.Default.BorderThickness.Right = 0;
                            gridCell.CellStyles.Default.BorderColor.Right = Color.FromArgb(0, 0, 0, 0);
                            gridCell.CellStyles.Default.BorderPattern.Top = LinePattern.None;
                            gridCell.CellStyles.Default.BorderThickness.Top = 0;
                            gridCell.CellStyles.Default.BorderColor.Top = Color.FromArgb(0, 0, 0, 0);
                            gridCell.CellStyles.Default.BorderPattern.Bottom = LinePattern.None;
                            gridCell.CellStyles.Default.BorderThickness.Bottom = 0;
                            gridCell.CellStyles.Default.BorderColor.Bottom = Color.FromArgb(0, 0, 0, 0);
                        }
                    }
                }
            }
            isCutting = false;
            copiedCells = null;
            copyX = -1;
            copyY = -1;
            copyWidth = 0;
            copyHeight = 0;
        }

        /// <summary>
        /// Tells whether a set of cells fills a solid rectangle with no gaps. It finds the bounding
        /// box from the lowest and highest column and row, then checks that every position in that
        /// box is in the set. The ref outputs are written only when the result is true. Example:
        /// cells at (col,row) (1,2),(2,2),(1,3),(2,3) give x=1, y=2, width=2, height=2. If (2,3) is
        /// missing, the check at c=2, r=3 fails and the method returns false.
        /// </summary>
        bool IsCellRectangle(HashSet<GridCell> cells, ref int x, ref int y, ref int width, ref int height)
        {
            if (cells is null)
                return false;
            if (mainGrid is null)
                return false;
            if (cells.Count <= 0 || mainGrid.PrimaryGrid is null)
                return false;

            // With one element the loop runs once and returns that cell as a 1×1 rectangle. A null
            // entry returns false.
            if (cells.Count == 1)
            {
                foreach (GridCell cell in cells)
                {
                    if (cell is null) { return false; }
                    width = 1;
                    height = 1;
                    x = cell.ColumnIndex;
                    y = cell.RowIndex;
                    return true;
                }
            }

            // The starting values are int.MaxValue and -1, so the first cell always replaces them.
            int minCol = int.MaxValue;
            int maxCol = -1;
            int minRow = int.MaxValue;
            int maxRow = -1;

            foreach (GridCell cell in cells)
            {
                if (cell is null) { return false; }
                if (cell.ColumnIndex < minCol) { minCol = cell.ColumnIndex; }
                if (cell.ColumnIndex > maxCol) { maxCol = cell.ColumnIndex; }
                if (cell.RowIndex < minRow) { minRow = cell.RowIndex; }
                if (cell.RowIndex > maxRow) { maxRow = cell.RowIndex; }
            }

            // Each position in the box scans the whole set. The cost grows as width×height×count,
            // which suits small selections.
            for (int c = minCol; c <= maxCol; c++)
            {
                for (int r = minRow; r <= maxRow; r++)
                {
                    bool contains = false;
                    foreach (GridCell cell in cells)
                    {
                        if (cell.ColumnIndex == c && cell.RowIndex == r)
                        {
                            contains = true;
                            break;
                        }
                    }
                    if (!contains)
                    {
                        // not a rectangle
                        return false;
                    }
                }
            }

            // it is a rectangle
            x = minCol;
            y = minRow;
            width = maxCol - minCol + 1;
            height = maxRow - minRow + 1;
            return true;
        }

        /// <summary>
        /// When every cell is selected, the whole manager is deleted, its column groups are rebuilt
        /// and the panel is refilled, all as one undo step. Otherwise each selected cell is reset
        /// to its default or empty note. Rows that are selected directly, or whose cells are all
        /// selected, have their configurations removed. After that the panel is refilled if any
        /// rows were removed; if not, the selection is cleared.
        /// </summary>
        public void DeleteOrClearSelected()
        {
            if (IXRARIX.Project.Project.Instance.SOO2Manager is null || mainGrid is null) { return; }
            if (mainGrid.PrimaryGrid is null) { return; }
            if (mainGrid.PrimaryGrid.Columns is null || mainGrid.PrimaryGrid.Rows is null) { return; }
            if (mainGrid.PrimaryGrid.Columns.Count <= 0 || mainGrid.PrimaryGrid.Rows.Count <= 0) { return; }

            bool enableEvents = EnableEvents;

            // Example: 5 columns × 4 rows with 20 selected cells takes the delete-all path.
            // Nineteen selected cells take the per-cell path.
            if (mainGrid.PrimaryGrid.SelectedCellCount == mainGrid.PrimaryGrid.Columns.Count * mainGrid.PrimaryGrid.Rows.Count)
            {
                UndoRedo undoAll = BeforeChange();

                // delete all
                EnableEvents = false;
                IXRARIX.Project.Project.Instance.SOO2Manager.DeleteManager();
                IXRARIX.Project.Project.Instance.SOO2Manager.InitializeColumnGroups();
                FillPanel();
                EnableEvents = enableEvents;

                AfterChange(undoAll);

                return;
            }

            // Name and label cells are included so that a fully selected row can reach
            // Columns.Count in the count below. ClearCell skips those columns itself. Selected
            // rows are left out here because they are gathered directly into rowsToRemove.
            HashSet<GridCell> cells = GetAllSelectedCells(true, false, true);
            // The method returns only when there are no cells and no selected rows, so a selection
            // of rows alone still removes those rows.
            if (cells.Count <= 0 && mainGrid.PrimaryGrid.SelectedRowCount <= 0) { return; }
            HashSet<GridRow> rowsToRemove = new HashSet<GridRow>();
            foreach (object row in mainGrid.PrimaryGrid.SelectedRows)
            {
                GridRow gridRow = row as GridRow;
                if (gridRow is not null)
                {
                    rowsToRemove.Add(gridRow);
                }
            }

            EnableEvents = false;

            UndoRedo undo = BeforeChange();

            bool removeRows = false;
            bool changedNotes = false;

            // Counts the selected cells in each row. A row whose count reaches the column count is
            // fully selected and is removed. Example: with 6 columns, the sixth selected cell in a
            // row adds that row.
            Dictionary<GridRow, int> rowCellCounts = new Dictionary<GridRow, int>();

            foreach (GridCell cell in cells)
            {
                if (ClearCell(cell))
                {
                    changedNotes = true;
                }
                if (!rowCellCounts.Keys.Contains(cell.GridRow))
                {
                    rowCellCounts.Add(cell.GridRow, 1);
                }
                else
                {
                    rowCellCounts[cell.GridRow] += 1;
                }
                if (rowCellCounts[cell.GridRow] == mainGrid.PrimaryGrid.Columns.Count)
                {
                    rowsToRemove.Add(cell.GridRow);
                }
            }

            // When removeRows is set, the tail of the method refills the whole panel instead of
            // only deselecting.
            if (rowsToRemove.Count > 0)
            {
                removeRows = true;
            }

            // remove selected rows
            foreach (GridRow row in rowsToRemove)
            {
                // Rows whose Tag is not an int have no configuration behind them and are not
                // removed from the manager.
                if (row.Tag is int)
                {
                    int configIndex = (int)row.Tag;
                    IXRARIX.Project.Project.Instance.SOO2Manager.RemoveConfiguration(configIndex);
                }
            }

            EnableEvents = enableEvents;
            AfterChange(undo);

            // Removing configurations changes which rows exist, so the panel is rebuilt. Otherwise
            // only the selection is cleared, and the notes column is resized only when a note was
            // emptied.
            if (removeRows)
            {
                FillPanel();
                return;
            }
            else
            {
                GridDeselectAll();
                if (changedNotes)
                {
                    RecalcNotesColSize();
                }
                return;
            }
        }

        /// <summary>
        /// Clears cell, row and column selections and the active row with events off. It then
        /// restores the earlier EnableEvents value rather than forcing it to true.
        /// </summary>
        public void GridDeselectAll()
        {
            if (mainGrid is not null && mainGrid.PrimaryGrid is not null)
            {
                bool oldValue = EnableEvents;
                EnableEvents = false;
                mainGrid.PrimaryGrid.ClearSelectedCells();
                mainGrid.PrimaryGrid.ClearSelectedRows();
                mainGrid.PrimaryGrid.ClearSelectedColumns();
                mainGrid.PrimaryGrid.SetActiveRow(null);
                EnableEvents = oldValue;
            }
        }

        /// <summary>
        /// Does the same reset as GridDeselectAll, but for the notes grid.
        /// </summary>
        public void NotesGridDeselectAll()
        {
            if (notesGrid is not null && notesGrid.PrimaryGrid is not null)
            {
                bool oldValue = EnableEvents;
                EnableEvents = false;
                notesGrid.PrimaryGrid.ClearSelectedCells();
                notesGrid.PrimaryGrid.ClearSelectedRows();
                notesGrid.PrimaryGrid.ClearSelectedColumns();
                notesGrid.PrimaryGrid.SetActiveRow(null);
                EnableEvents = oldValue;
            }
        }

        /// <summary>
        /// Resets one cell. A notes cell becomes an empty string. A data cell gets its column's
        /// default value, written to the manager and then read back for display. The name and label
        /// columns are left alone. The method returns true only when a note was emptied; resetting
        /// a data cell still returns false.
        /// </summary>
        public bool ClearCell(GridCell cell)
        {
            bool changed = false;

            if (cell is not null)
            {
                GridColumn col = cell.GridColumn;
                GridRow row = cell.GridRow;
                if (col is not null && row is not null)
                {
                    // Column type is decided by DisplayIndex, compared with the stored indexes of
                    // the special columns.
                    if (col.DisplayIndex != nameColDisplayIndex && col.DisplayIndex != lblColDisplayIndex)
                    {
                        if (col.DisplayIndex == notesColDisplayIndex)
                        {
                            object obj = row.Tag;
                            if (obj is int)
                            {
                                int configIndex = (int)obj;
                                SOO2Configuration config = IXRARIX.Project.Project.Instance.SOO2Manager.GetConfiguration(configIndex);
                                if (config != null)
                                {
                                    config.configurationNote = "";
                                    cell.Value = "";
                                    changed = true;
                                }
                            }
                        }
                        else
                        {
                            // Any other column is looked up in the manager by its string Tag. A
                            // column with no match is left unchanged.
                            SOO2Column column = IXRARIX.Project.Project.Instance.SOO2Manager.GetColumn(col.Tag as string);
                            if (column != null)
                            {
                                object obj = row.Tag;
                                if (obj is int)
                                {
                                    int configIndex = (int)obj;
                                    SOO2Configuration config = IXRARIX.Project.Project.Instance.SOO2Manager.GetConfiguration(configIndex);
                                    if (config != null)
                                    {
                                        object defaultObject = null;
                                        try
                                        {
                                            if (column.columnType == typeof(TimeOfDayEntry))
                                            {
                                                defaultObject = TimeOfDayEntry.FromString(column.defaultValue);
                                                IXRARIX.Project.Project.Instance.SOO2Manager.SetCellValue(config, column, defaultObject);
                                                // The cell shows the string form of the value read
                                                // back from the manager, not the default it was
                                                // given.
                                                TimeOfDayEntry entry = (TimeOfDayEntry)IXRARIX.Project.Project.Instance.SOO2Manager.GetCellValue(config, column);
                                                cell.Value = entry.ToString();
                                            }
                                            else
                                            {
                                                // The default string is converted to the column's
                                                // type. For example "0" with an int column gives 0.
                                                // A string that cannot be converted throws, the
                                                // empty catch swallows it, and the cell keeps its
                                                // old value.
                                                defaultObject = Convert.ChangeType(column.defaultValue, column.columnType);
                                                if (defaultObject != null)
                                                {
                                                    IXRARIX.Project.Project.Instance.SOO2Manager.SetCellValue(config, column, defaultObject);
                                                    cell.Value = IXRARIX.Project.Project.Instance.SOO2Manager.GetCellValue(config, column);
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Returns the union of the directly selected cells, the cells of selected rows and every
        /// cell of selected columns. Because the result is a set, a cell covered by more than one
        /// of these is counted once. The flags turn off the name and label cells, row expansion or
        /// column expansion.
        /// </summary>
        public HashSet<GridCell> GetAllSelectedCells(bool includeNameCells = true, bool includeSelectedRows = true, bool includeSelectedColumns = true)
        {
            HashSet<GridCell> result = new HashSet<GridCell>();
            // Each guard returns an empty set rather than null, so callers can read Count without
            // a null check.
            if (IXRARIX.Project.Project.Instance.SOO2Manager is null || mainGrid is null) { return result; }
            if (mainGrid.PrimaryGrid is null) { return result; }
            if (mainGrid.PrimaryGrid.Columns is null || mainGrid.PrimaryGrid.Rows is null) { return result; }
            if (mainGrid.PrimaryGrid.Columns.Count <= 0 || mainGrid.PrimaryGrid.Rows.Count <= 0) { return result; }

            foreach (Object obj in mainGrid.PrimaryGrid.SelectedCells)
            {
                GridCell cell = obj as GridCell;
                if (cell is not null)
                {
                    // Cells are filtered by comparing ColumnIndex with the name and label display
                    // indexes.
                    if (includeNameCells || (cell.ColumnIndex != nameColDisplayIndex && cell.ColumnIndex != lblColDisplayIndex))
                    {
                        result.Add(cell);
                    }
                }
            }
            if (includeSelectedRows)
            {
                foreach (Object obj in mainGrid.PrimaryGrid.SelectedRows)
                {
                    GridRow row = obj as GridRow;
                    if (row is not null)
                    {
                        foreach (GridCell cell in row.Cells)
                        {
                            if (includeNameCells || (cell.ColumnIndex != nameColDisplayIndex && cell.ColumnIndex != lblColDisplayIndex))
                            {
                                result.Add(cell);
                            }
                        }
                    }
                }
            }
            if (includeSelectedColumns)
            {
                foreach (Object obj in mainGrid.PrimaryGrid.SelectedColumns)
                {
                    GridColumn col = obj as GridColumn;
                    if (col is not null)
                    {
                        // Whole columns are filtered by their DisplayIndex. Every row is then read
                        // for a column that passes.
                        if (includeNameCells || (col.DisplayIndex != nameColDisplayIndex && col.DisplayIndex != lblColDisplayIndex))
                        {
                            for (int row = 0; row < mainGrid.PrimaryGrid.Rows.Count; row++)
                            {
                                GridCell cell = mainGrid.PrimaryGrid.GetCell(row, col.ColumnIndex);
                                if (cell is not null)
                                {
                                    result.Add(cell);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the configuration indexes (row Tags) touched by the selection. If any column is
        /// selected, every row counts, because a column spans all rows. Otherwise the result is the
        /// union of selected rows and the rows that own selected cells. Rows without an int Tag are
        /// skipped.
        /// </summary>
        public HashSet<int> GetAllRowsWithSelectedCells()
        {
            HashSet<int> result = new HashSet<int>();
            if (IXRARIX.Project.Project.Instance.SOO2Manager is null || mainGrid is null) { return result; }
            if (mainGrid.PrimaryGrid is null) { return result; }
            if (mainGrid.PrimaryGrid.Columns is null || mainGrid.PrimaryGrid.Rows is null) { return result; }
            if (mainGrid.PrimaryGrid.Columns.Count <= 0 || mainGrid.PrimaryGrid.Rows.Count <= 0) { return result; }

            if (mainGrid.PrimaryGrid.SelectedColumnCount > 0)
            {
                foreach (GridElement element in mainGrid.PrimaryGrid.Rows)
                {
                    GridRow row = element as GridRow;
                    if (row != null)
                    {
                        if (row.Tag is int)
                        {
                            int configIndex = (int)row.Tag;
                            result.Add(configIndex);
                        }
                    }
                }
            }
            else
            {
                foreach (Object obj in mainGrid.PrimaryGrid.SelectedRows)
                {
                    GridRow row = obj as GridRow;
                    if (row is not null)
                    {
                        if (row.Tag is int)
                        {
                            int configIndex = (int)row.Tag;
                            result.Add(configIndex);
                        }
                    }
                }
                foreach (Object obj in mainGrid.PrimaryGrid.SelectedCells)
                {
                    GridCell cell = obj as GridCell;
                    if (cell is not null)
                    {
                        GridRow row = cell.GridRow;
                        if (row is not null)
                        {
                            if (row.Tag is int)
                            {
                                int configIndex = (int)row.Tag;
                                result.Add(configIndex);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Commits an in-place edit that is still open, so that its value reaches the grid before
        /// other code reads it. mainGrid is not checked for null here.
        /// </summary>
        public void FinishCellEdit()
        {
            if (mainGrid.EditorCell != null)
            {
                mainGrid.EditorCell.EndEdit();
            }
        }

        /// <summary>
        /// Opens the time-of-day editor for a cell in a TimeOfDayEntry column. The dialog is
        /// centred horizontally on X with its top at Y. Example: X=400 and dialog width 201 give
        /// 201/2.0=100.5, which Math.Round rounds to even as 100, so the left edge is 300. On OK,
        /// the dawn/dusk choice sets schedule_on to DUSK and schedule_off to DAWN on the same row.
        /// Any other choice writes the new entry only if it differs.
        /// </summary>
        public void EditTimeEntryDialog(GridCell cell, int X = 0, int Y = 0)
        {
            if (IXRARIX.Project.Project.Instance.SOO2Manager is null || mainGrid is null || cell is null || designer is null) { return; }
            if (cell.GridColumn is null || cell.GridRow is null) { return; }
            SOO2Column column = IXRARIX.Project.Project.Instance.SOO2Manager.GetColumn(cell.GridColumn.Tag as string);
            if (column is null) { return; }
            if (column.columnType != typeof(TimeOfDayEntry)) { return; }
            if (cell.GridRow.Tag is int)
            {
                int configIndex = (int)cell.GridRow.Tag;
                SOO2Configuration config = IXRARIX.Project.Project.Instance.SOO2Manager.GetConfiguration(configIndex);
                if (config is null) { return; }

                using (frmSOO2EditTimeOfDay editForm = new frmSOO2EditTimeOfDay())
                {
                    object cellValue = config.GetCellValue(column);
                    // The editor is shown only when the stored value really is a TimeOfDayEntry.
                    // For any other value nothing happens.
                    if (cellValue is TimeOfDayEntry)
                    {
                        editForm.StartPosition = FormStartPosition.Manual;
                        editForm.Location = new Point(X - (int)Math.Round(editForm.Width / 2.0), Y);
                        editForm.InitializeBeforeShow(IXRARIX.Project.Project.Instance.SOO2Manager, (TimeOfDayEntry)cellValue);
                        if (editForm.ShowDialog(designer) == DialogResult.OK)
                        {
                            if (editForm.dawnDusk)
                            {
                                int schCol = -1, iluCol = -1;
                                // Both schedule columns are found in the grid by name. If either
                                // is missing, the method returns without changing anything.
                                if (mainGrid.PrimaryGrid.Columns.Contains("schedule_on"))
                                {
                                    schCol = mainGrid.PrimaryGrid.Columns["schedule_on"].ColumnIndex;
                                }
                                if (mainGrid.PrimaryGrid.Columns.Contains("schedule_off"))
                                {
                                    iluCol = mainGrid.PrimaryGrid.Columns["schedule_off"].ColumnIndex;
                                }
                                if (schCol < 0 || iluCol < 0) { return; } // error with the ids... indicates a bug

                                GridCell schedCell = cell.GridRow.Cells[schCol];
                                if (schedCell is null) { return; }
                                GridCell iluCell = cell.GridRow.Cells[iluCol];
                                if (iluCell is null) { return; }

                                String old1 = schedCell.Value as String;
                                String old2 = iluCell.Value as String;
                                // Both cells must hold strings; if either does not, nothing is
                                // changed.
                                if (old1 is null || old2 is null) { return; }

                                // The comparison ignores case. When the row already shows dusk on
                                // and dawn off, no write is made and no undo step is recorded.
                                if (old1.ToLower() != "dusk" || old2.ToLower() != "dawn")
                                {
                                    SOO2Column schColRef = IXRARIX.Project.Project.Instance.SOO2Manager.GetColumn("schedule_on");
                                    if (schColRef is null) { return; }
                                    SOO2Column iluColRef = IXRARIX.Project.Project.Instance.SOO2Manager.GetColumn("schedule_off");
                                    if (iluColRef is null) { return; }

                                    // The undo snapshot is taken before events are turned off and
                                    // before any value is written. Each new value is stored in the
                                    // configuration and in its grid cell, so the display matches
                                    // without a refill.
                                    UndoRedo undo = BeforeChange();
                                    bool enableEvents = EnableEvents;
                                    EnableEvents = false;
                                    ClearCopyCellSelection();
                                    config.SetCellValue(schColRef, new TimeOfDayEntry("DUSK"));
                                    schedCell.Value = "DUSK";
                                    config.SetCellValue(iluColRef, new TimeOfDayEntry("DAWN"));
                                    iluCell.Value = "DAWN";
                                    AfterChange(undo);
                                    EnableEvents = enableEvents;
                                }
                            }
                            else if (editForm.timeEntry != (TimeOfDayEntry)cellValue)
                            {
                                // Only an entry that differs from the stored value is written. The
                                // cell shows the entry's string form.
                                UndoRedo undo = BeforeChange();
                                bool enableEvents = EnableEvents;
                                EnableEvents = false;
                                ClearCopyCellSelection();
                                TimeOfDayEntry newHoursEntry = editForm.timeEntry;
                                config.SetCellValue(column, newHoursEntry);
                                cell.Value = newHoursEntry.ToString();
                                AfterChange(undo);
                                EnableEvents = enableEvents;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the narrative editor for the cell's configuration. On OK, and only when the text
        /// differs, the narrative is stored, the panel is refilled and AfterChange records the
        /// edit.
        /// </summary>
        public void EditNarrativeDialog(GridCell cell)
        {
            if (IXRARIX.Project.Project.Instance.SOO2Manager is null || mainGrid is null || cell is null || designer is null) { return; }
            if (cell.GridColumn is null || cell.GridRow is null) { return; }
            if (cell.GridRow.Tag is int)
            {
                int configIndex = (int)cell.GridRow.Tag;
                SOO2Configuration config = IXRARIX.Project.Project.Instance.SOO2Manager.GetConfiguration(configIndex);
                if (config is null) { return; }

                using (frmSOO2EditNarrative editForm = new frmSOO2EditNarrative(config))
                {
                    if (editForm.ShowDialog() == DialogResult.OK)
                    {
                        UndoRedo undo = BeforeChange();
                        bool enableEvents = EnableEvents;
                        EnableEvents = false;
                        if (config.configurationNarrative != editForm.Value)
                        {
                            config.configurationNarrative = editForm.Value;
                            FillPanel();
                            AfterChange(undo);
                        }
                        EnableEvents = enableEvents;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the undo snapshot from the designer when it is a SOO2Designer, and null
        /// otherwise. Callers pass the result unchanged to AfterChange.
        /// </summary>
        UndoRedo BeforeChange()
        {
            if (designer is not null)
            {
                SOO2Designer soo2Designer = designer as SOO2Designer;
                if (soo2Designer is not null)
                {
                    return soo2Designer.BeforeChange();
                }
            }

            return null;
        }

        /// <summary>
        /// Passes the snapshot to the designer. When the narrative column is shown (index 0 or
        /// more), it also refills the panel. Neither step runs if designer is null.
        /// </summary>
        void AfterChange(UndoRedo undo)
        {
            if (designer is not null)
            {
                SOO2Designer soo2Designer = designer as SOO2Designer;
                if (soo2Designer is not null)
                {
                    soo2Designer.AfterChange(undo);
                }

                if (narrativeColDisplayIndex >= 0)
                {
                    // since narrative is generated on the fly, and doesn't work the same way as other cells,
                    // redrawing via SOO2Designer.AfterChange isn't enough, because the underlying cell value doesn't
                    // actually change in the same notification cycle.
                    FillPanel();
                }
            }
        }
        
        /// <summary>
        /// Opens the note picker below a cell, placed in screen coordinates. The picker is moved
        /// left or above the cell when it would run past the screen edge, and its height follows
        /// the number of notes. The method stops early if the picker is already open, if the row
        /// has no int Tag, or if the configuration has no notes; in the last case a toast message
        /// is shown.
        /// </summary>
        public void ShowNoteDropdown(GridCell cell)
        {
            if (cell is null) { return; }

            // Enabled marks the picker as open. It is set to true just before Show.
            if (NoteDropdownForm.Enabled) { return; }

            if (cell.GridRow is null || cell.GridColumn is null) { return; }
            if (cell.GridRow.Tag is int)
            {
                int configIndex = (int)cell.GridRow.Tag;
                SOO2Configuration config = IXRARIX.Project.Project.Instance.SOO2Manager.GetConfiguration(configIndex);
                if (config is null) { return; }

                // SetupNoteDropdownPanel fills NoteDropdownCheckBoxDictionary, and the empty check
                // below depends on it.
                SetupNoteDropdownPanel(config);

                if (NoteDropdownCheckBoxDictionary.Count <= 0)
                {
                    appUi.ShowToastNote("There are no notes currently for this SOO to choose from.", false);
                    return;
                }
            }
            else
            {
                return;
            }

            NoteDropdownCell = cell;

            Point screenPos = this.PointToScreen(new Point(0, 0));

            // The control's screen origin plus the cell's relative position, minus the scroll
            // offsets, gives the cell on screen. y is the cell's bottom edge. The -1 lets the
            // picker border overlap the cell border.
            int x = screenPos.X + cell.LocationRelative.X - 1 - mainGrid.HScrollOffset;
            int y = screenPos.Y + cell.LocationRelative.Y + cell.Size.Height - 1 - mainGrid.VScrollOffset;

            Rectangle bounds = Screen.FromControl(this).Bounds;

            // The width is at least 64 and grows to the column width. For a narrower column near
            // the right edge, x moves left so that the right edges line up. Example: column 40
            // wide, x=1900, bounds width 1920: 1964 overflows, 1876≥0, so x becomes 1876.
            int width = 64;

            if (cell.GridColumn.Width >= width)
            {
                width = cell.GridColumn.Width;
            }
            else if (x + width > bounds.Width && x - width + cell.GridColumn.Width >= bounds.X)
            {
                x -= width - cell.GridColumn.Width;
            }
            // The height is one rowHeight per entry plus 2 for the border, held between 1 and 10
            // entries. Example: rowHeight 20 with 12 entries gives 242, which is capped to 202.
            int height = NoteDropdownFlowPanel.Controls.Count * rowHeight + 2;

            if (height > rowHeight * 10 + 2) // don't allow more than this many entries
            {
                height = rowHeight * 10 + 2;
            }
            else if (height < rowHeight + 2) // don't allow less than this many entries
            {
                height = rowHeight + 2;
            }

            // If the picker would overflow the bottom and fits above, it moves up by its height
            // plus the row height, so it sits directly above the cell.
            if (y + height > bounds.Height && y - height - cell.GridRow.RowHeight >= bounds.Y)
            {
                y -= height + cell.GridRow.RowHeight;
            }

            // Setting the minimum and maximum sizes to the same value fixes the size. The panel is
            // inset 1px on each side to leave a border.
            NoteDropdownForm.Size = new Size(width, height);
            NoteDropdownForm.MinimumSize = new Size(width, height);
            NoteDropdownForm.MaximumSize = new Size(width, height);
            NoteDropdownFlowPanel.Size = new Size(width - 2, height - 2);
            NoteDropdownFlowPanel.Location = new Point(1, 1);

            foreach (Object obj in NoteDropdownFlowPanel.Controls)
            {
                Control control = obj as Control;
                if (control is not null)
                {
                    // Each entry is stretched to the panel's inner width.
                    control.Size = new Size(NoteDropdownForm.Size.Width - 2, control.Size.Height);
                }
            }

            // Deactivate is subscribed each time the picker is shown, so it closes when it loses
            // focus.
            NoteDropdownForm.Deactivate += NoteDropdownForm_Deactivate;
            NoteDropdownForm.Location = new Point(x, y);
            NoteDropdownForm.Enabled = true;
            NoteDropdownForm.Show();
        }

        /// <summary>
        /// Closes the note picker as soon as it loses activation.
        /// </summary>
        void NoteDropdownForm_Deactivate(object sender, EventArgs e)
        {
            HideNoteDropdown();
        }
    }
}
