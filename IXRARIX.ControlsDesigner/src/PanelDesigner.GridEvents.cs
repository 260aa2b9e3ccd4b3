/*
 * Event handlers and helpers for a pair of SuperGrid panels, gridL and gridR, each backed by an
 * EGrid model stored in its PrimaryGrid.Tag, with CellInfo, RowInfo and ColInfo objects stored in
 * the grid cell, row and column Tags. Edits, clears, pastes and cuts go through the model first
 * and are wrapped in BeforeChange/AfterChange snapshots, or ForgetChange when nothing is applied;
 * the visible cells are then rewritten to match. The EnableEvents flag is switched off around any
 * code that changes the grids itself, so the handlers here skip the events that those changes
 * raise. Copy runs in two steps: CopySelectedCells stores its selection in the toCopy fields and
 * starts copyTimer, and CopyTimer_Tick later clears the cells or draws a copy border. After a key
 * command, the grid that was used is kept from editing until preventEditTimer switches editing
 * back on.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.BaseDesigner;
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Grid;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.PanelDesigner;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace IXRARIX.ControlsDesigner
{
    public partial class PanelDesigner : BasePanelDesigner
    {
        void Grid_ColumnResized(object sender, GridColumnEventArgs e)
        {
            // Model widths are saved only for resizes the user makes; resizes done by code while
            // EnableEvents is off are not recorded.
            if (!EnableEvents) return;
            if (e.GridColumn == null) return;
            ColInfo col = e.GridColumn.Tag as ColInfo;
            if (col != null)
            {
                // The ColInfo keeps the user's chosen width so the column can be rebuilt at that
                // size later.
                col.manualWidth = e.GridColumn.Width;
            }
        }
        void Grid_SelectionChanged(object sender, GridEventArgs e)
        {
            if (!EnableEvents) return;
            // If the changed panel now has nothing selected, there is no selection to make
            // exclusive, and the other grid is left as it is.
            if (e.GridPanel.SelectedColumnCount <= 0 && e.GridPanel.SelectedRowCount <= 0 && e.GridPanel.SelectedCellCount <= 0) return;
            // Clearing the other grid's selection may raise SelectionChanged for that grid, and
            // this handler would then clear the first grid in turn; with events off, that second
            // call returns at once.
            EnableEvents = false;
            // Any panel that is not the left primary grid is treated as the right one, so at most
            // one of the two grids keeps a selection.
            GridPanel otherGridPanel = (e.GridPanel == gridL.PrimaryGrid) ? gridR.PrimaryGrid : gridL.PrimaryGrid;
            if (otherGridPanel != null)
            {
                if (otherGridPanel.SelectedColumnCount > 0) otherGridPanel.ClearSelectedColumns();
                if (otherGridPanel.SelectedRowCount > 0) otherGridPanel.ClearSelectedRows();
                if (otherGridPanel.SelectedCellCount > 0) otherGridPanel.ClearSelectedCells();
            }
            EnableEvents = true;
        }
        void Grid_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
        {
            if (!EnableEvents) return;
            // The snapshot is taken before anything changes, so each exit below must end with
            // ForgetChange or AfterChange to settle it.
            BaseDesigner.UndoRedo snapshot = BeforeChange();
            ClearCopyBorder();

            CellInfo bCi = e.GridCell.Tag as CellInfo;
            if (bCi == null) return;
            EGrid bEg = e.GridPanel.Tag as EGrid;
            if (bEg == null) return;
            ColInfo bCol = bEg.GetColumn(bCi.colIndex);
            RowInfo bRow = bEg.GetRow(bCi.rowIndex);
            if (bCol == null || bRow == null)
            {
                ForgetChange(snapshot);
                return;
            }

            // The old pole number is read before SetCellValue writes the model. It stays 0 for
            // columns whose data type is not uint.
            uint oldPN = 0;
            if (bCol.dataType == typeof(uint))
            {
                oldPN = (uint)bCi.value;
            }
            object newVal = e.NewValue;
            // A combo column shows display strings, but the model stores the paired value. For
            // example, if comboValues holds ("A", 5), an edit to "A" is written as 5. The first
            // matching pair wins, and text that matches no pair is passed on as the string itself.
            ComboColInfo bComboColInfo = e.GridCell.GridColumn.Tag as ComboColInfo;
            if (bComboColInfo != null)
            {
                string sNewVal = newVal as string;
                if (sNewVal != null)
                {
                    for (int j = 0; j < bComboColInfo.comboValues.Count; j++)
                    {
                        (string, object) pair = bComboColInfo.comboValues[j];
                        if (pair.Item1 == sNewVal)
                        {
                            newVal = pair.Item2;
                            break;
                        }
                    }
                }
            }
            // SetCellValue validates the value in the model; false means the edit was refused and
            // the model is left as it was.
            if (!bEg.SetCellValue(bCol.colIndex, bRow.rowIndex, newVal, false))
            {
                // The grid cell is put back to the model's current value. Events are turned off so
                // that this assignment does not come back into this handler as a new edit.
                bool GridL_OldEnableEvents = EnableEvents;
                EnableEvents = false;
                ComboCellInfo comboCI = bCi as ComboCellInfo;
                if (comboCI != null)
                {
                    e.GridCell.Value = comboCI.displayText;
                }
                else
                {
                    e.GridCell.Value = bCi.value.ToString();
                }
                EnableEvents = GridL_OldEnableEvents;

                ForgetChange(snapshot);
                return;
            }

            // In a poles column, the new value is read from the CellInfo after the write succeeds
            // and is compared with the value captured before it. Re-entering the same number
            // records no undo step and calls no PoleCellUpdated.
            PolesColInfo polesCol = e.GridCell.GridColumn.Tag as PolesColInfo;
            if (polesCol != null)
            {
                if (bCi.value is uint newPN)
                {
                    if (newPN == oldPN)
                    {
                        ForgetChange(snapshot);
                        return;
                    }
                    PoleCellUpdated(bCi, oldPN, newPN, e.GridPanel, bEg);
                }
            }

            // The property panel is refreshed from the schedule before the undo snapshot is
            // closed.
            PropertyPanel.SetProperties(schedule);

            AfterChange(snapshot);
        }

        #region subpole, non-subpole, voltage barrier functions
        /// <summary>
        /// A cell is marked as covered by a sub-pole by painting it gray, swapping in a label
        /// editor, blanking its text and locking it. AppearNonSubPole undoes each of these changes.
        /// </summary>
        void AppearSubPole(CellInfo ci, GridPanel grid)
        {
            // Cells are found by their model coordinates through the CellInfo and RowInfo tags,
            // not by their grid position, so grouping or reordering in the view does not matter.
            GridCell cell = FindGridCell(ci.colIndex, ci.rowIndex, grid.Rows);
            if (cell != null)
            {
                cell.CellStyles.Default.Background.Color1 = Color.Gray;
                cell.CellStyles.Default.Background.Color2 = Color.Gray;
                cell.EditorType = typeof(GridLabelEditControl);
                cell.Value = "";
                cell.AllowEdit = false;
            }
        }
        void AppearVoltageBarrierCell(GridCell cell)
        {
            // The barrier strip is filled with the project's font colour on both gradient ends,
            // giving a solid line.
            cell.CellStyles.Default.Background.Color1 = Project.Project.Instance.settings.FontColor;
            cell.CellStyles.Default.Background.Color2 = Project.Project.Instance.settings.FontColor;
        }
        void AppearNonSubPole(CellInfo ci, GridPanel grid)
        {
            GridCell cell = FindGridCell(ci.colIndex, ci.rowIndex, grid.Rows);
            if (cell != null)
            {
                // The cell's look is set back to the panel background, the default editor and
                // editable state. Its text is rebuilt from the model: display text for combo
                // cells, the raw value otherwise.
                cell.CellStyles.Default.Background.Color1 = Project.Project.Instance.settings.PanelBackground;
                cell.CellStyles.Default.Background.Color2 = Project.Project.Instance.settings.PanelBackground;
                cell.EditorType = null;
                ComboCellInfo comboCI = ci as ComboCellInfo;
                if (comboCI != null)
                {
                    cell.Value = comboCI.displayText;
                }
                else
                {
                    cell.Value = ci.value;
                }
                cell.AllowEdit = true;
            }
        }
        GridCell FindGridCell(uint colIndex, uint rowIndex, GridPanel grid)
        {
            // A null panel gives null, the same result as a cell that is not found.
            if (grid == null) return null;
            return FindGridCell(colIndex, rowIndex, grid.Rows);
        }
        /// <summary>
        /// Searches rows depth-first, going into GridGroup children, for the row whose
        /// RowInfo.rowIndex matches, then for the cell whose CellInfo.colIndex matches.
        /// </summary>
        GridCell FindGridCell(uint colIndex, uint rowIndex, GridItemsCollection rows)
        {
            if (rows == null) return null;
            foreach (GridElement row in rows)
            {
                GridRow G_row = row as GridRow;
                if (G_row != null)
                {
                    RowInfo inf = row.Tag as RowInfo;
                    if (inf != null)
                    {
                        // Rows that have no RowInfo tag are skipped without being searched.
                        if (inf.rowIndex != rowIndex) continue;
                        foreach (GridCell cell in G_row.Cells)
                        {
                            CellInfo inf2 = cell.Tag as CellInfo;
                            if (inf2 != null)
                            {
                                if (inf2.colIndex == colIndex) return cell;
                            }
                        }
                        // Row indices are treated as unique. Once the matching row is found, the
                        // search ends there even if no cell in it has the column. For example, a
                        // search for (col 9, row 3) returns null at row 3 and does not look at
                        // later rows.
                        return null;
                    }
                }
                else
                {
                    GridGroup G_group = row as GridGroup;
                    if (G_group != null)
                    {
                        GridCell result2 = FindGridCell(colIndex, rowIndex, G_group.Rows);
                        // A null result from a group does not end the search; the scan goes on to
                        // the rows after the group.
                        if (result2 != null) return result2;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Counts the model rows that PanelSchedule does not classify as voltage barriers. A null
        /// EGrid gives 0.
        /// </summary>
        int GetNonVBRows(EGrid eg)
        {
            int count = 0;
            if (eg != null)
            {
                RowInfo[] rows = eg.GetAllRows().ToArray();
                for (int i = 0; i < rows.Length; i++)
                {
                    if (!PanelSchedule.RowIsVB(rows[i])) ++count;
                }
            }
            return count;
        }
        /// <summary>
        /// Inserts a voltage-barrier row right after the given row, both in the EGrid model and as
        /// a thin grid row. Returns false with nothing changed when a precondition fails or a model
        /// step fails.
        /// </summary>
        bool AddVoltageBarrier(GridRow row, bool doUndo = true, bool doRefresh = true)
        {
            if (row == null) return false;
            RowInfo row_inf = row.Tag as RowInfo;
            if (row_inf != null)
            {
                EGrid eg = row.GridPanel.Tag as EGrid;
                if (eg != null)
                {
                    // The row must have a model cell in column 0, must not already be a barrier,
                    // and must have a pole number of at most 1. These checks return before
                    // EnableEvents or undo state is touched.
                    if (eg.GetCell(0, row_inf.rowIndex) == null) return false;
                    if (PanelSchedule.RowIsVB(row_inf)) return false;
                    if (DetermineRowPoleNumber(row) > 1) return false;

                    // The previous EnableEvents value is saved and restored on every exit below,
                    // so nested callers keep their own setting.
                    bool GridL_OldEnableEvents = EnableEvents;
                    EnableEvents = false;

                    BaseDesigner.UndoRedo snapshot = null;
                    // Callers that group several changes into one undo step pass doUndo false;
                    // snapshot then stays null through the rollback paths.
                    if (doUndo) snapshot = BeforeChange();

                    // The new model row is created and then moved to rowIndex + 1. Each later
                    // failure deletes it again, so a half-built barrier never stays in the model.
                    RowInfo vb_row_inf = eg.CreateRow();
                    if (!eg.MoveRow(vb_row_inf, row_inf.rowIndex + 1))
                    {
                        eg.DeleteRow(vb_row_inf, true);
                        EnableEvents = GridL_OldEnableEvents;
                        ForgetChange(snapshot);
                        return false;
                    }
                    CellInfo vb_ci = eg.GetCell(0, vb_row_inf.rowIndex);
                    if (vb_ci == null)
                    {
                        eg.DeleteRow(vb_row_inf, true);
                        EnableEvents = GridL_OldEnableEvents;
                        ForgetChange(snapshot);
                        return false;
                    }
                    vb_ci.value = "";
                    // The barrier's column-0 cell is merged across every model column, one row
                    // high, so the whole row becomes a single cell with empty text.
                    if (!eg.MergeCell(vb_ci, (uint)eg.ColumnsCount(), 1, out _, true, true))
                    {
                        eg.DeleteRow(vb_row_inf, true);
                        EnableEvents = GridL_OldEnableEvents;
                        ForgetChange(snapshot);
                        return false;
                    }
                    // The "Voltage Barrier" entry and readOnly mark the row for later checks on
                    // barrier rows and keep it from being edited.
                    vb_row_inf.additionalInfo.Add("Voltage Barrier", true);
                    vb_row_inf.readOnly = true;

                    GridRow vb_grid_row = new GridRow();
                    vb_grid_row.Tag = vb_row_inf;
                    // The view row goes at the given row's position in the panel plus one,
                    // matching the model move above.
                    row.GridPanel.Rows.Insert(row.RowIndex + 1, vb_grid_row);

                    vb_grid_row.RowHeight = 4;
                    vb_grid_row.AllowEdit = false;

                    // Every grid cell in the barrier row gets the same merged CellInfo as its Tag.
                    // A lookup by column 0 or a selection of any part of the strip therefore
                    // resolves to that one cell.
                    CellInfo vb_cell = eg.GetCell(0, vb_row_inf.rowIndex);
                    for (int j = 0; j < row.GridPanel.Columns.Count; j++)
                    {
                        GridCell vb_grid_cell = new GridCell();
                        vb_grid_cell.Tag = vb_cell;
                        vb_grid_cell.EditorType = typeof(GridLabelEditControl);
                        vb_grid_cell.Value = "";
                        vb_grid_cell.AllowEdit = false;
                        vb_grid_row.Cells.Add(vb_grid_cell);

                        AppearVoltageBarrierCell(vb_grid_cell);
                    }

                    if (doUndo) AfterChange(snapshot);
                    if (doRefresh) RefreshDesigner();
                    EnableEvents = GridL_OldEnableEvents;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Gives the pole number PanelSchedule computes for the row's model index. It returns 0
        /// when the row, its RowInfo, its panel or its EGrid is missing.
        /// </summary>
        int DetermineRowPoleNumber(GridRow row)
        {
            if (row == null) return 0;
            RowInfo row_inf = row.Tag as RowInfo;
            if (row_inf != null)
            {
                if (row.GridPanel != null)
                {
                    EGrid eg =row.GridPanel.Tag as EGrid;
                    if (eg != null)
                    {
                        return PanelSchedule.DetermineRowPoleNumber(eg, row_inf.rowIndex);
                    }
                }
            }
            return 0;
        }
        #endregion

        void Grid_LostFocus(object sender, EventArgs e)
        {
            // Once focus has left the grid, KeyUp events go to other controls, so the modifier
            // flags are reset here to keep them from staying set.
            _holdingCTRL = false;
            _holdingSHIFT = false;
        }
        void Grid_KeyUp(object sender, KeyEventArgs e)
        {
            _holdingCTRL = e.Control;
            _holdingSHIFT = e.Shift;
        }
        void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            // The modifier flags are updated before the EnableEvents check, so they stay current
            // even while handlers are disabled.
            _holdingCTRL = e.Control;
            _holdingSHIFT = e.Shift;

            if (!EnableEvents) return;
            SuperGridControl sC = sender as SuperGridControl;
            if (sC != null)
            {
                bool previousEvents = EnableEvents;
                // The commands below change selection and cell values themselves. If those changes
                // raise CellValueChanged or SelectionChanged, the handlers return at their
                // EnableEvents check. The finally block restores the flag even if a command
                // throws.
                EnableEvents = false;
                try
                {
                    // Ctrl+A without Shift selects all in this grid and clears the other grid, so
                    // the selection stays in one grid.
                    if (e.KeyCode == Keys.A && holdingCTRL && !holdingSHIFT)
                    {
                        e.Handled = true;
                        sC.PrimaryGrid.SelectAll();
                        GridPanel otherGridPanel = (sC.PrimaryGrid == gridL.PrimaryGrid) ? gridR.PrimaryGrid : gridL.PrimaryGrid;
                        if (otherGridPanel.SelectedColumnCount > 0) otherGridPanel.ClearSelectedColumns();
                        if (otherGridPanel.SelectedRowCount > 0) otherGridPanel.ClearSelectedRows();
                        if (otherGridPanel.SelectedCellCount > 0) otherGridPanel.ClearSelectedCells();
                        // Editing is turned off for this grid, and any grid held by an earlier
                        // command is released first, so only one grid is held at a time.
                        // PreventEditTimer_Tick turns editing back on.
                        sC.PrimaryGrid.AllowEdit = false;
                        if (preventEditGrid != null) preventEditGrid.AllowEdit = true;
                        preventEditGrid = sC.PrimaryGrid;
                        preventEditTimer.Start();
                    }
                    else if (e.KeyCode == Keys.Escape)
                    {
                        e.Handled = true;
                        sC.PrimaryGrid.ClearSelectedColumns();
                        sC.PrimaryGrid.ClearSelectedRows();
                        sC.PrimaryGrid.ClearSelectedCells();
                        sC.PrimaryGrid.AllowEdit = false;
                        if (preventEditGrid != null) preventEditGrid.AllowEdit = true;
                        preventEditGrid = sC.PrimaryGrid;
                        preventEditTimer.Start();
                    }
                    else if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
                    {
                        e.Handled = true;
                        ClearSelectedCells();
                    }
                    else if (e.KeyCode == Keys.C || e.KeyCode == Keys.X)
                    {
                        // C or X with Shift held, or without Ctrl, is not handled and goes on to
                        // the grid. With Ctrl only, X copies and then clears.
                        if (holdingCTRL && !holdingSHIFT)
                        {
                            e.Handled = true;
                            CopySelectedCells(e.KeyCode == Keys.X);
                        }
                    }
                    else if (e.KeyCode == Keys.V && holdingCTRL && !holdingSHIFT)
                    {
                        e.Handled = true;
                        PasteSelectedCells();
                    }
                }
                finally
                {
                    EnableEvents = previousEvents;
                }
            }
        }

        #region key-commands functions
        /// <summary>
        /// The left grid's selection is used first; the right grid is used only when the left has
        /// nothing selected. The same order is used for paste and copy.
        /// </summary>
        void ClearSelectedCells()
        {
            HashSet<CellInfo> selectedCells = GetSelectedCellInfos(gridL.PrimaryGrid);
            SuperGridControl theGrid = gridL;
            if (selectedCells.Count <= 0)
            {
                selectedCells = GetSelectedCellInfos(gridR.PrimaryGrid);
                theGrid = gridR;
                if (selectedCells.Count <= 0)
                {
                    // With no selection in either grid, an error is shown and the right grid is
                    // locked from editing, with no undo snapshot taken.
                    UI.ShowNotificationBar("Could not clear, no cells selected", NotificationType.Error, StandardNotificationTime, true);
                    theGrid.PrimaryGrid.AllowEdit = false;
                    if (preventEditGrid != null) preventEditGrid.AllowEdit = true;
                    preventEditGrid = theGrid.PrimaryGrid;
                    preventEditTimer.Start();
                    return;
                }
            }

            EGrid eg = theGrid.PrimaryGrid.Tag as EGrid;
            if (eg != null)
            {
                BaseDesigner.UndoRedo snapshot = BeforeChange();

                // ClearCells changes the model and the view. The property panel is then refreshed,
                // and the snapshot is committed as one undo step.
                ClearCells(GetSelectedCellInfos(theGrid.PrimaryGrid), theGrid.PrimaryGrid, eg);

                theGrid.PrimaryGrid.AllowEdit = false;
                if (preventEditGrid != null) preventEditGrid.AllowEdit = true;
                preventEditGrid = theGrid.PrimaryGrid;
                preventEditTimer.Start();

                PropertyPanel.SetProperties(schedule);

                AfterChange(snapshot);
            }
        }
        void PasteSelectedCells()
        {
            // The snapshot is taken before the grids are checked, and any existing copy border is
            // removed at the same point.
            BaseDesigner.UndoRedo snapshot = BeforeChange();
            ClearCopyBorder();

            HashSet<CellInfo> selectedCells = GetSelectedCellInfos(gridL.PrimaryGrid);
            SuperGridControl theGrid = gridL;
            if (selectedCells.Count <= 0)
            {
                selectedCells = GetSelectedCellInfos(gridR.PrimaryGrid);
                theGrid = gridR;
                if (selectedCells.Count <= 0)
                {
                    UI.ShowNotificationBar("Could not paste, no cells selected", NotificationType.Error, StandardNotificationTime, true);
                    theGrid.PrimaryGrid.AllowEdit = false;
                    if (preventEditGrid != null) preventEditGrid.AllowEdit = true;
                    preventEditGrid = theGrid.PrimaryGrid;
                    preventEditTimer.Start();
                    return;
                }
            }
            EGrid eg = theGrid.PrimaryGrid.Tag as EGrid;
            if (eg != null)
            {
                // PasteFromClipboard writes into the model from the selected cells and returns in
                // changedCells only the cells it changed. A false return cancels the snapshot.
                if (!eg.PasteFromClipboard((ICollection<CellInfo>)selectedCells, out HashSet<CellInfo> changedCells, false, false, false))
                {
                    UI.ShowNotificationBar("Could not paste", NotificationType.Error, StandardNotificationTime, true);
                    theGrid.PrimaryGrid.AllowEdit = false;
                    if (preventEditGrid != null) preventEditGrid.AllowEdit = true;
                    preventEditGrid = theGrid.PrimaryGrid;
                    preventEditTimer.Start();
                    ForgetChange(snapshot);
                    return;
                }

                foreach (CellInfo ci in changedCells)
                {
                    // Each changed model cell is found in the active panel by its model
                    // coordinates; cells that have no visible GridCell are skipped.
                    GridCell cell = FindGridCell(ci.colIndex, ci.rowIndex, theGrid.PrimaryGrid);
                    if (cell != null)
                    {
                        PolesColInfo polesCol = cell.GridColumn.Tag as PolesColInfo;
                        if (polesCol != null)
                        {
                            if (ci.value is uint newPN)
                            {
                                // The grid cell still shows its pre-paste value, because it is
                                // rewritten only after this block. That value is used as the old
                                // pole number, or 1 when the cell does not hold a uint.
                                uint oldPN = 1;
                                if (cell.Value is uint val)
                                {
                                    oldPN = val;
                                }
                                PoleCellUpdated(ci, oldPN, newPN, theGrid.PrimaryGrid, eg);
                            }
                        }

                        // The view is synced from the model, with display text for combo cells and
                        // the raw value otherwise.
                        ComboCellInfo comboCI = ci as ComboCellInfo;
                        if (comboCI != null)
                        {
                            cell.Value = comboCI.displayText;
                        }
                        else
                        {
                            cell.Value = ci.value;
                        }
                    }
                }

                theGrid.PrimaryGrid.AllowEdit = false;
                if (preventEditGrid != null) preventEditGrid.AllowEdit = true;
                preventEditGrid = theGrid.PrimaryGrid;
                preventEditTimer.Start();

                PropertyPanel.SetProperties(schedule);

                AfterChange(snapshot);
            }
        }
        /// <summary>
        /// Checks the selection, puts it on the clipboard, and stores it in the toCopy fields for
        /// CopyTimer_Tick. The clear for a cut and the copy border happen on that later tick, not
        /// here.
        /// </summary>
        void CopySelectedCells(bool cutting = false)
        {
            ClearCopyBorder();

            HashSet<CellInfo> selectedCells = GetSelectedCellInfos(gridL.PrimaryGrid);
            SuperGridControl theGrid = gridL;
            if (selectedCells.Count <= 0)
            {
                selectedCells = GetSelectedCellInfos(gridR.PrimaryGrid);
                theGrid = gridR;
                if (selectedCells.Count <= 0)
                {
                    UI.ShowNotificationBar("Could not copy, no cells selected", NotificationType.Error, StandardNotificationTime, true);
                    theGrid.PrimaryGrid.AllowEdit = false;
                    if (preventEditGrid != null) preventEditGrid.AllowEdit = true;
                    preventEditGrid = theGrid.PrimaryGrid;
                    preventEditTimer.Start();
                    return;
                }
            }
            EGrid eg = theGrid.PrimaryGrid.Tag as EGrid;
            if (eg != null)
            {
                EGrid.SelectedCellsInfo sci = EGrid.GatherSelectedCellsInfo((ICollection<CellInfo>)selectedCells);
                // The selection must be one rectangle of at least 1×1 cells within a single group,
                // or nothing is copied.
                if (!sci.isRectangle || sci.multipleGroups || sci.width < 1 || sci.height < 1)
                {
                    UI.ShowNotificationBar("Could not copy, selection must be a rectangle and not contain voltage barriers", NotificationType.Error, StandardNotificationTime, true);
                    theGrid.PrimaryGrid.AllowEdit = false;
                    if (preventEditGrid != null) preventEditGrid.AllowEdit = true;
                    preventEditGrid = theGrid.PrimaryGrid;
                    preventEditTimer.Start();
                    return;
                }

                // Rows from sci.Y to sci.Y + height - 1 are checked one by one. A single barrier
                // row in that range rejects the whole copy; for example, Y = 4 and height = 3
                // checks rows 4, 5 and 6.
                for (uint j = sci.Y; j < sci.Y + sci.height; ++j)
                {
                    if (PanelSchedule.RowIsVB(eg, j))
                    {
                        UI.ShowNotificationBar("Could not copy, cannot copy voltage barriers", NotificationType.Error, StandardNotificationTime, true);
                        theGrid.PrimaryGrid.AllowEdit = false;
                        if (preventEditGrid != null) preventEditGrid.AllowEdit = true;
                        preventEditGrid = theGrid.PrimaryGrid;
                        preventEditTimer.Start();
                        return;
                    }
                }

                eg.CopyCellsToClipboard((ICollection<CellInfo>)selectedCells);

                // These fields are shared with CopyTimer_Tick. A second copy before the tick
                // replaces them, so only the latest selection is acted on.
                toCopyGrid = eg;
                toCopyCells = selectedCells;
                cutAfterCopy = cutting;
                toCopySelectedCellInfo = sci;
                toCopyGridPanel = theGrid.PrimaryGrid;
                copyTimer.Start();

                theGrid.PrimaryGrid.AllowEdit = false;
                if (preventEditGrid != null) preventEditGrid.AllowEdit = true;
                preventEditGrid = theGrid.PrimaryGrid;
                preventEditTimer.Start();
            }
        }
        /// <summary>
        /// Stops the timer first so it fires once per copy, then writes the stored cells to the
        /// clipboard again.
        /// </summary>
        void CopyTimer_Tick(object sender, EventArgs e)
        {
            copyTimer.Stop();
            if (toCopyCells != null && toCopyGrid != null)
            {
                toCopyGrid.CopyCellsToClipboard((ICollection<CellInfo>)toCopyCells);
            }
            if (cutAfterCopy)
            {
                // For a cut, the cells are cleared as one undo step, after the clipboard already
                // holds their values.
                BaseDesigner.UndoRedo snapshot = BeforeChange();

                ClearCells(toCopyCells, toCopyGridPanel, toCopyGrid);

                PropertyPanel.SetProperties(schedule);

                AfterChange(snapshot);
            }
            else
            {
                // The border bounds are inclusive: with X = 2 and width = 3, the border covers
                // columns 2 to 4, and rows are worked out the same way.
                SetCopyBorder(toCopyGridPanel, toCopyCells, toCopySelectedCellInfo.X, (toCopySelectedCellInfo.X + toCopySelectedCellInfo.width - 1), toCopySelectedCellInfo.Y, (toCopySelectedCellInfo.Y + toCopySelectedCellInfo.height - 1));
            }
            // The shared fields are cleared so a later tick without a new copy finds nothing to
            // copy.
            toCopyCells = null;
            toCopyGrid = null;
            toCopyGridPanel = null;
            toCopySelectedCellInfo = null;
        }
        void PreventEditTimer_Tick(object sender, EventArgs e)
        {
            // Releases the grid held by the last key command and clears the reference, so the next
            // command does not release it again.
            preventEditTimer.Stop();
            if (preventEditGrid != null)
            {
                preventEditGrid.AllowEdit = true;
                preventEditGrid = null;
            }
        }
        /// <summary>
        /// Collects the CellInfos of a panel's selection as the union of whole selected rows, the
        /// cells of selected columns, and individually selected cells. The HashSet removes cells
        /// reached in more than one way, including merged cells whose grid cells share one
        /// CellInfo.
        /// </summary>
        HashSet<CellInfo> GetSelectedCellInfos(GridPanel grid)
        {
            HashSet<CellInfo> cis = new HashSet<CellInfo>();
            if (grid == null) return cis;

            HashSet<int> selectedColumnsIndices = new HashSet<int>();
            // Selected columns are recorded by ColumnIndex so each row can test its cells against
            // them without a nested search.
            foreach (object column in grid.SelectedColumns)
            {
                GridColumn col = column as GridColumn;
                if (col != null)
                {
                    selectedColumnsIndices.Add(col.ColumnIndex);
                }
            }
            // Only GridRow items found directly in grid.Rows are scanned here. Cells in rows under
            // a GridGroup are included only when they are individually selected.
            foreach (GridElement e in grid.Rows)
            {
                GridRow row = e as GridRow;
                if (row != null)
                {
                    if (row.IsSelected)
                    {
                        foreach (GridCell cell in row.Cells)
                        {
                            CellInfo ci = cell.Tag as CellInfo;
                            if (ci != null)
                            {
                                cis.Add(ci);
                            }
                        }
                        // A fully selected row already holds all its cells, so the column check is
                        // skipped for it.
                        continue;
                    }
                    else if (selectedColumnsIndices.Count > 0)
                    {
                        foreach (GridCell cell in row.Cells)
                        {
                            CellInfo ci = cell.Tag as CellInfo;
                            if (ci != null && selectedColumnsIndices.Contains(cell.ColumnIndex))
                            {
                                cis.Add(ci);
                            }
                        }
                    }
                }
            }
            // Individually selected cells are added last, to fill in selections that are neither
            // whole rows nor whole columns.
            foreach (object cell in grid.SelectedCells)
            {
                GridCell selCell = cell as GridCell;
                if (selCell != null)
                {
                    CellInfo ci = selCell.Tag as CellInfo;
                    if (ci != null)
                    {
                        cis.Add(ci);
                    }
                }
            }
            return cis;
        }
        #endregion
    }
}
