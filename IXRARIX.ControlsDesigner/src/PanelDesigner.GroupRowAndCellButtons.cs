/*
 * Handles the panel designer's toolbar and right-click buttons for columns, groups, rows, voltage
 * barriers and cells, and captures and restores column values around a grid rebuild. Toolbar
 * handlers read the current selection through GetColumnIndexesFromSelectedCells,
 * GetGroupIDsFromSelectedCells or GetRowIndexesFromSelectedCells, while right-click handlers act
 * on rightClickedElement. Batch edits follow one sequence: BeforeChange returns an undo token,
 * EnableEvents is switched off, per-item helpers run with their refresh and undo flags off, and
 * then RefreshDesigner and AfterChange run once. Row and group additions apply to both the left
 * and right grids when present and renumber rows afterwards. CaptureGridState records each
 * column's values by header text so RestoreGridState can write them back, converting them or
 * falling back to defaults when a column's type has changed.
 */
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Grid;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.ControlsDesigner.DesignerClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using static IXRARIX.BaseDesigner.Information.PanelSchedule;

namespace IXRARIX.ControlsDesigner
{
    public partial class PanelDesigner : BaseDesigner.PanelDesigner.BasePanelDesigner
    {
        #region Event Handlers

        /// <summary>
        /// Deletes every selected column except the row column, as one undoable step.
        /// </summary>
        private void btnDeleteColumn_Click(object sender, EventArgs e)
        {
            // EnableEvents acts as a re-entrancy guard: the handlers here set it to false while
            // they edit, so clicks and grid events raised during an edit return at once.
            if (!EnableEvents) { return; }
            var colIndexes = GetColumnIndexesFromSelectedCells();
            // Index 0 is the row column, which is never deleted, so it is dropped before the
            // emptiness check; a selection made only of row-column cells therefore shows the
            // error.
            colIndexes.Remove(0);
            if (colIndexes.Count <= 0)
            {
                UI.ShowNotificationBar("You must select the columns you wish to delete, cannot delete row column", AppUIController.NotificationType.Error);
                return;
            }
            // The undo token is taken before any column is touched, so the whole batch becomes one
            // undo entry that AfterChange closes.
            var undoRedo = BeforeChange();
            // The previous EnableEvents value is saved here and put back at the end.
            var initialized = EnableEvents;
            EnableEvents = false;
            // Columns are deleted from the highest index down, e.g. 5 and then 2, so any
            // renumbering of later columns after a deletion cannot move a column that is still
            // waiting to be deleted.
            foreach (var colIndex in colIndexes.OrderByDescending(x => x))
                DeleteColumn(colIndex, false, false);
            RefreshDesigner();
            AfterChange(undoRedo);
            EnableEvents = initialized;
        }
        /// <summary>
        /// The context-menu version deletes only the right-clicked column, read from the
        /// GridColumn's ColInfo tag, and passes true for both flags so DeleteColumn handles refresh
        /// and undo itself.
        /// </summary>
        private void rcBtnDeleteColumn_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }
            if (rightClickedElement is GridColumn c && c.Tag is ColInfo colInfo)
            {
                if (colInfo.colIndex == 0)
                {
                    UI.ShowNotificationBar("Cannot delete row column", AppUIController.NotificationType.Error);
                    return;
                }
                DeleteColumn(colInfo.colIndex, true, true);
            }
        }

        /// <summary>
        /// Adds a new group, sized and configured by the dialog, to each grid that exists, built
        /// from freshly created rows.
        /// </summary>
        private void btnAddGroup_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }
            // Only the left grid's group count is compared with MaxGroups.
            if (schedule.LGrid.GroupsCount() >= schedule.MaxGroups)
            {
                UI.ShowNotificationBar("Cannot add group, already at max (can increase max groups in properties)", AppUIController.NotificationType.Error);
                return;
            }
            // The using declaration disposes the dialog when the method exits, whether or not OK
            // was chosen.
            using var groupForm = new frmEditPanelGroup(schedule);
            if (groupForm.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                // Here events are switched off before BeforeChange, and they are set back to true
                // unconditionally at the end rather than restored.
                EnableEvents = false;
                var undoRedo = BeforeChange();
                if (schedule.LGrid != null)
                {
                    var g = schedule.LGrid;
                    // Create the group.
                    RowInfo start = null;
                    // Creates groupForm.Rows new rows and keeps the first as the group's start;
                    // e.g. Rows = 3 creates three rows, and the group starts at the first one's
                    // index.
                    for (int i = 0; i < groupForm.Rows; i++)
                    {
                        var row = g.CreateRow();
                        if (start == null)
                            start = row;
                    }
                    // The rows are grouped from the first new row's index for the requested count,
                    // with PanelGroupInfo as the requested type; the result is cast to it so the
                    // dialog's name, type and limits can be set.
                    var group = g.GroupRows(start.rowIndex, (uint)groupForm.Rows, out _, typeof(PanelGroupInfo)) as PanelGroupInfo;
                    group.name = groupForm.GroupName;
                    group.groupType = groupForm.GroupType;
                    group.maxWatts = groupForm.MaxWatts;
                    group.maxCircuits = groupForm.MaxCircuits;
                }
                if (schedule.RGrid != null)
                {
                    // The right grid gets the same number of new rows and a group with the same
                    // dialog settings.
                    var g = schedule.RGrid;
                    // Create the group.
                    RowInfo start = null;
                    for (int i = 0; i < groupForm.Rows; i++)
                    {
                        var row = g.CreateRow();
                        if (start == null)
                            start = row;
                    }
                    var group = g.GroupRows(start.rowIndex, (uint)groupForm.Rows, out _, typeof(PanelGroupInfo)) as PanelGroupInfo;
                    group.name = groupForm.GroupName;
                    group.groupType = groupForm.GroupType;
                    group.maxWatts = groupForm.MaxWatts;
                    group.maxCircuits = groupForm.MaxCircuits;
                }
                // Renumbering runs after groups exist on both sides, so row labels include the new
                // rows.
                ResetRowNumbers(schedule.LGrid);
                if (schedule.RGrid != null) { ResetRowNumbers(schedule.RGrid); }
                RefreshDesigner();
                AfterChange(undoRedo);
                EnableEvents = true;
            }
        }

        /// <summary>
        /// Copies every selected group in one undoable step, in ascending group ID order.
        /// </summary>
        private void btnCopyGroup_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }
            if (!EnableEvents) { return; }
            // Each entry pairs a side flag, which is true for the right grid, with a group ID on
            // that side.
            var gIDs = GetGroupIDsFromSelectedCells();
            if (gIDs.Count <= 0)
            {
                UI.ShowNotificationBar("You must select the groups you wish to copy", AppUIController.NotificationType.Error);
                return;
            }
            // The limit counts the groups that would exist after copying: with 3 groups, 2
            // selected and MaxGroups 4, 3 + 2 = 5 > 4, so nothing is copied.
            if (gIDs.Count + schedule.LGrid.GroupsCount() > schedule.MaxGroups)
            {
                UI.ShowNotificationBar("Cannot copy groups, already at max (can increase max groups in properties)", AppUIController.NotificationType.Error);
                return;
            }
            var undoRedo = BeforeChange();
            var initialized = EnableEvents;
            EnableEvents = false;
            // CopyGroup is called with both flags false, so refresh and undo run once after the
            // loop.
            foreach (var gID in gIDs.OrderBy(x => x.Item2))
                CopyGroup(gID.Item1, gID.Item2, false, false);
            RefreshDesigner();
            AfterChange(undoRedo);
            EnableEvents = initialized;
        }
        /// <summary>
        /// Copies only the right-clicked group and lets CopyGroup refresh and record undo itself.
        /// </summary>
        private void rcBtnCopyGroup_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }
            if (schedule.LGrid.GroupsCount() >= schedule.MaxGroups)
            {
                UI.ShowNotificationBar("Cannot copy group, already at max (can increase max groups in properties)", AppUIController.NotificationType.Error);
                return;
            }
            // The first argument is true when the clicked group sits on the right grid's primary
            // panel.
            if (rightClickedElement is GridGroup g && g.Tag is GroupInfo gi)
                CopyGroup(g.GridPanel == gridR.PrimaryGrid, gi.id, true, true);
        }

        /// <summary>
        /// Deletes the selected groups as one undoable step.
        /// </summary>
        private void btnDeleteGroup_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }
            var gIDs = GetGroupIDsFromSelectedCells();
            if (gIDs.Count <= 0)
            {
                UI.ShowNotificationBar("You must select the groups you wish to delete", AppUIController.NotificationType.Error);
                return;
            }
            var undoRedo = BeforeChange();
            var initialized = EnableEvents;
            EnableEvents = false;
            // The highest group ID is deleted first, which matches the descending order used for
            // columns and rows.
            foreach (var gID in gIDs.OrderByDescending(x => x.Item2))
                DeleteGroup(gID.Item1, gID.Item2, false, false);
            RefreshDesigner();
            AfterChange(undoRedo);
            EnableEvents = initialized;
        }
        /// <summary>
        /// Deletes only the right-clicked group, resolving its side the same way the copy does.
        /// </summary>
        private void rcBtnDeleteGroup_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }
            if (rightClickedElement is GridGroup g && g.Tag is GroupInfo gi)
                DeleteGroup(g.GridPanel == gridR.PrimaryGrid, gi.id, true, true);
        }

        /// <summary>
        /// Appends one row to each grid that exists, renumbers that grid, and then has
        /// ValidatePoleCells check the pole cells against the new rows.
        /// </summary>
        private void btnAddRow_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }

            EnableEvents = false;

            var undoRedo = BeforeChange();
            if (schedule.LGrid != null)
            {
                schedule.LGrid.CreateRow();
                ResetRowNumbers(schedule.LGrid);
            }
            if (schedule.RGrid != null)
            {
                schedule.RGrid.CreateRow();
                ResetRowNumbers(schedule.RGrid);
            }

            ValidatePoleCells();

            RefreshDesigner();
            AfterChange(undoRedo);

            EnableEvents = true;
        }
        /// <summary>
        /// Copies the selected rows but leaves out any that no longer resolve to a row or that are
        /// voltage-barrier rows.
        /// </summary>
        private void btnCopyRow_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }
            var rowIndexes = GetRowIndexesFromSelectedCells();
            // ToArray takes a snapshot so entries can be removed from rowIndexes while the loop
            // runs.
            foreach (var rI in rowIndexes.ToArray())
            {
                // Item1 picks the right grid when true and the left grid otherwise; Item2 is the
                // row index within that grid.
                var r = (rI.Item1 ? schedule.RGrid : schedule.LGrid).GetRow(rI.Item2);
                if (r == null)
                    rowIndexes.Remove(rI);
                else if (PanelSchedule.RowIsVB(r))
                    rowIndexes.Remove(rI);
            }
            // The emptiness check runs after filtering, so a selection made only of barrier rows
            // reports that nothing is selected.
            if (rowIndexes.Count <= 0)
            {
                UI.ShowNotificationBar("You must select the rows you wish to copy", AppUIController.NotificationType.Error);
                return;
            }
            var undoRedo = BeforeChange();
            var initialized = EnableEvents;
            EnableEvents = false;
            // Rows are copied in ascending index order, with refresh and undo deferred to the
            // calls after the loop.
            foreach (var rowIndex in rowIndexes.OrderBy(x => x.Item2))
                CopyRow(rowIndex.Item1, rowIndex.Item2, false, false);
            // Both grids are renumbered because the copies add rows, and the pole cells are then
            // checked again.
            ResetRowNumbers(schedule.LGrid);
            if (schedule.RGrid != null)
                ResetRowNumbers(schedule.RGrid);
            ValidatePoleCells();
            RefreshDesigner();
            AfterChange(undoRedo);
            EnableEvents = initialized;
        }
        /// <summary>
        /// Deletes the selected rows as one undoable step and checks the pole cells again
        /// afterwards.
        /// </summary>
        private void btnDeleteRow_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }
            var rowIndexes = GetRowIndexesFromSelectedCells();
            if (rowIndexes.Count <= 0)
            {
                UI.ShowNotificationBar("You must select the rows you wish to delete", AppUIController.NotificationType.Error);
                return;
            }
            var undoRedo = BeforeChange();
            var initialized = EnableEvents;
            EnableEvents = false;
            // Rows are deleted from the highest index down, so renumbering after one deletion
            // cannot move a row that is still queued.
            foreach (var rowIndex in rowIndexes.OrderByDescending(x => x.Item2))
                DeleteRow(rowIndex.Item1, rowIndex.Item2, false, false);
            ValidatePoleCells();
            RefreshDesigner();
            AfterChange(undoRedo);
            EnableEvents = initialized;
        }
        /// <summary>
        /// Toggles the voltage barrier on each selected row but skips the row directly above a
        /// barrier row that was handled in the same pass.
        /// </summary>
        private void btnToggleVB_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }
            var rowIndexes = GetRowIndexesFromSelectedCells();
            if (rowIndexes.Count <= 0)
            {
                UI.ShowNotificationBar("You must select the rows you wish to toggle voltage barriers on", AppUIController.NotificationType.Error);
                return;
            }
            var undoRedo = BeforeChange();
            var initialized = EnableEvents;
            EnableEvents = false;
            // These sets hold, for each side, the indexes of rows that were already barrier rows
            // when this pass reached them.
            var lRowsChanged = new HashSet<uint>();
            var rRowsChanged = new HashSet<uint>();
            // Descending order is required: a barrier row must be recorded before the row above it
            // is checked. For example, with rows 4 (barrier) and 3 selected, row 4 is recorded and
            // toggled, and then row 3 finds 3 + 1 = 4 in the set and is skipped.
            foreach (var rowIndex in rowIndexes.OrderByDescending(x => x.Item2))
            {
                var grid = rowIndex.Item1 ? schedule.RGrid : schedule.LGrid;
                // Don't double toggle
                if (PanelSchedule.RowIsVB(grid.GetRow(rowIndex.Item2)))
                {
                    // An existing barrier row is recorded for its side and is still toggled below.
                    if (rowIndex.Item1) rRowsChanged.Add(rowIndex.Item2); else lRowsChanged.Add(rowIndex.Item2);
                }
                else if (rowIndex.Item1 && rRowsChanged.Contains(rowIndex.Item2 + 1) || !rowIndex.Item1 && lRowsChanged.Contains(rowIndex.Item2 + 1))
                    continue;
                // ToggleVoltageBarrier gets the grid and row index with refresh and undo deferred
                // to the calls after the loop.
                ToggleVoltageBarrier(grid, rowIndex.Item2, false, false);
            }
            RefreshDesigner();
            AfterChange(undoRedo);
            EnableEvents = initialized;
        }

        /// <summary>
        /// The cell buttons hand off to the cell helpers; CopySelectedCells gets true only for cut.
        /// </summary>
        private void btnCopyCell_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }
            CopySelectedCells(false);
        }
        private void btnCutCell_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }
            CopySelectedCells(true);
        }
        private void btnPasteCell_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }
            PasteSelectedCells();
        }
        private void btnClearCell_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }
            ClearSelectedCells();
        }

        /// <summary>
        /// Edits the right-clicked group: the dialog's static Previous* fields are filled from the
        /// group, and then the new name, type, limits and row count are applied to the matching
        /// group on each side.
        /// </summary>
        private void rcBtnEditGroup_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }
            if (rightClickedElement is GridGroup g && g.Tag is PanelGroupInfo pgi)
            {
                frmEditPanelGroup.PreviousName = pgi.name;
                // The group's unsigned height is cast to int for the dialog's row count.
                frmEditPanelGroup.PreviousRows = (int)pgi.height;
                frmEditPanelGroup.PreviousType = pgi.groupType;
                frmEditPanelGroup.PreviousMaxWatts = pgi.maxWatts;
                frmEditPanelGroup.PreviousMaxCircuits = pgi.maxCircuits;
                using var groupForm = new frmEditPanelGroup(schedule);
                if (groupForm.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    EnableEvents = false;
                    var undoRedo = BeforeChange();
                    // Both IDs start as the clicked group's ID, and the ID for the other side is
                    // then replaced by the matching group FindMatchingGroup finds there; gID1 is
                    // used for the left grid and gID2 for the right.
                    var gID1 = pgi.id; var gID2 = pgi.id;
                    if (schedule.RGrid != null)
                    {
                        // The clicked group's panel tag holds the EGrid it belongs to, which shows
                        // which side was clicked.
                        if ((rightClickedElement.GridPanel as GridPanel).Tag == schedule.RGrid)
                            gID1 = FindMatchingGroup(true, pgi.id);
                        else
                            gID2 = FindMatchingGroup(false, pgi.id);
                    }
                    if (schedule.LGrid != null)
                    {
                        EGrid G = schedule.LGrid;
                        PanelGroupInfo group = G.GetGroup(gID1) as PanelGroupInfo;
                        group.name = groupForm.GroupName;
                        group.groupType = groupForm.GroupType;
                        group.maxCircuits = groupForm.MaxCircuits;
                        group.maxWatts = groupForm.MaxWatts;
                        // To grow the group, a new row is created and moved into each position
                        // from the group's current end to its new end; e.g. startingRow 4, height
                        // 2 and Rows 4 fill positions 6 and 7.
                        if (group.height < groupForm.Rows)
                        {
                            // Add our rows to this group to make up the difference.
                            for (uint r = group.startingRow + group.height; r < group.startingRow + groupForm.Rows; r++)
                            {
                                var row = G.CreateRow();
                                G.MoveRow(row, r);
                                // Get the old group for this row and reduce it by one.
                                if (row.groupID > 0)
                                {
                                    var g2 = G.GetGroup(row.groupID);
                                    if (g2 != null)
                                    {
                                        // If the moved-in row carries another group's ID, that
                                        // group gives up its first row: its height drops by one
                                        // and its start moves down one.
                                        g2.height--;
                                        g2.startingRow++;
                                    }
                                }
                                // The row and each of its cells are then assigned to this group.
                                row.groupID = group.id;
                                foreach (var cell in G.GetRowCells(row))
                                    cell.groupID = group.id;
                            }
                        }
                        else if (group.height > groupForm.Rows)
                        {
                            // Delete the rows that no-longer fit in our group.
                            for (uint r = group.startingRow + group.height - 1; r > group.startingRow + groupForm.Rows - 1; r--)
                                G.DeleteRow(r, true);
                        }
                        // Height is set after either branch, so an unchanged row count updates
                        // only the name, type and limits. When shrinking, rows are deleted from
                        // the group's last row back toward its new end; e.g. startingRow 4, height
                        // 4 and Rows 2 delete rows 7 and then 6.
                        group.height = (uint)groupForm.Rows;
                        ResetRowNumbers(schedule.LGrid);
                    }
                    // The right grid repeats the same steps on the group identified by gID2.
                    if (schedule.RGrid != null)
                    {
                        EGrid G = schedule.RGrid;
                        PanelGroupInfo group = G.GetGroup(gID2) as PanelGroupInfo;
                        group.name = groupForm.GroupName;
                        group.groupType = groupForm.GroupType;
                        group.maxCircuits = groupForm.MaxCircuits;
                        group.maxWatts = groupForm.MaxWatts;
                        if (group.height < groupForm.Rows)
                        {
                            // Add our rows to this group to make up the difference.
                            for (uint r = group.startingRow + group.height; r < group.startingRow + groupForm.Rows; r++)
                            {
                                var row = G.CreateRow();
                                G.MoveRow(row, r);
                                // Get the old group for this row and reduce it by one.
                                if (row.groupID > 0)
                                {
                                    var g2 = G.GetGroup(row.groupID);
                                    if (g2 != null)
                                    {
                                        g2.height--;
                                        g2.startingRow++;
                                    }
                                }
                                row.groupID = group.id;
                                foreach (var cell in G.GetRowCells(row))
                                    cell.groupID = group.id;
                            }
                        }
                        else if (group.height > groupForm.Rows)
                        {
                            // Delete the rows that no-longer fit in our group.
                            for (uint r = group.startingRow + group.height - 1; r > group.startingRow + groupForm.Rows - 1; r--)
                                G.DeleteRow(r, true);
                        }
                        group.height = (uint)groupForm.Rows;
                        ResetRowNumbers(schedule.RGrid);
                    }
                    // The designer refreshes and the undo entry closes once, after both sides are
                    // updated.
                    RefreshDesigner();
                    AfterChange(undoRedo);

                    EnableEvents = true;
                }
            }
        }

        #endregion

        #region State Preservation Methods

        /// <summary>
        /// Snapshots each column of the grid's EGrid as its header text, a type label and one value
        /// per row in GetAllRows order, keyed by header text.
        /// </summary>
        private Dictionary<string, PreservedColumn> CaptureGridState(SuperGridControl grid)
        {
            var result = new Dictionary<string, PreservedColumn>();

            // The primary grid's tag holds the EGrid
            var egrid = grid?.PrimaryGrid?.Tag as EGrid;
            // A grid whose primary panel carries no EGrid yields an empty dictionary, so a later
            // restore changes no cells.
            if (egrid != null)
            {
                foreach (var colInfo in egrid.GetAllColumns())
                {
                    // The type label is CustomType when it is set, otherwise the runtime class
                    // name of the column info.
                    var pc = new PreservedColumn
                    {
                        Header = colInfo.headerText,
                        ColType = !string.IsNullOrEmpty(colInfo?.CustomType)
                                  ? colInfo.CustomType
                                  : colInfo.GetType().Name
                    };
                    foreach (var row in egrid.GetAllRows())
                    {
                        var cell = egrid.GetCell(colInfo.colIndex, row.rowIndex);
                        // A missing cell is stored as null, which keeps positions aligned with row
                        // order; restore skips nulls.
                        pc.Values.Add(cell?.value);
                    }
                    // Columns with the same header text overwrite one another here, so only the
                    // last one's values are kept.
                    result[colInfo.headerText] = pc;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes preserved values back into columns whose header text matches, pairing rows by
        /// position, and then repopulates the control through FillGrid.
        /// </summary>
        private void RestoreGridState(SuperGridControl grid, Dictionary<string, PreservedColumn> preserved)
        {
            // With any null input the method returns before touching cells, and FillGrid is not
            // called.
            if (grid == null || grid.PrimaryGrid == null || preserved == null)
                return;

            var egrid = grid.PrimaryGrid.Tag as EGrid;
            if (egrid == null)
                return;

            foreach (var colInfo in egrid.GetAllColumns())
            {
                // Columns with no saved entry under their header keep their current values.
                if (preserved.TryGetValue(colInfo.headerText, out var saved))
                {
                    var newColType = !string.IsNullOrEmpty(colInfo?.CustomType)
                                     ? colInfo.CustomType
                                     : colInfo.GetType().Name;
                    var oldColType = saved.ColType ?? "";

                    // A type counts as changed only when the labels differ ignoring case; a
                    // missing saved type compares as an empty label.
                    var columnTypeChanged = !string.Equals(newColType, oldColType, StringComparison.InvariantCultureIgnoreCase);

                    var rows = egrid.GetAllRows().ToList();
                    // The loop stops at the shorter of the current rows and the saved values, so
                    // rows beyond the saved count keep their values and extra saved values are
                    // dropped.
                    for (int i = 0; i < rows.Count && i < saved.Values.Count; i++)
                    {
                        var val = saved.Values[i];
                        // Null saved values leave their cells as they are.
                        if (val == null) continue;

                        if (columnTypeChanged)
                        {
                            bool restored = false;

                            // Whether the value reads as a double, under the current culture,
                            // decides which conversion branch runs.
                            bool parsed = double.TryParse(val?.ToString(), out double valDouble);
                            string valStr = val?.ToString()?.Trim() ?? "";

                            // newColType already applies the same CustomType rule, so this yields
                            // the same label.
                            var type = !string.IsNullOrEmpty(colInfo?.CustomType)
                                     ? colInfo.CustomType
                                     : newColType;

                            if (parsed)
                            {
                                // Number-like types accept the parsed value only within the
                                // column's Min and Max entries, which default to 0 and
                                // double.MaxValue; a Min or Max entry that fails to parse becomes
                                // 0. E.g. Min 0, Max 100 and a saved 150 write the column default
                                // instead.
                                if (type.Contains("Number") || type.Contains("Decimal") || type.Contains("Min/Max"))
                                {
                                    double min = 0, max = double.MaxValue;
                                    if (colInfo.additionalInfo.ContainsKey("Min"))
                                        double.TryParse(colInfo.additionalInfo["Min"].ToString(), out min);
                                    if (colInfo.additionalInfo.ContainsKey("Max"))
                                        double.TryParse(colInfo.additionalInfo["Max"].ToString(), out max);

                                    if (valDouble >= min && valDouble <= max)
                                        egrid.SetCellValue(colInfo.colIndex, rows[i].rowIndex, valDouble);
                                    else
                                        egrid.SetCellValue(colInfo.colIndex, rows[i].rowIndex, colInfo.defaultValue);

                                    restored = true;
                                }
                                else if (parsed && type.Contains("Text"))
                                {
                                    // A numeric value moving into a text column is kept as its
                                    // trimmed string.
                                    egrid.SetCellValue(colInfo.colIndex, rows[i].rowIndex, valStr);
                                    restored = true;
                                }
                                else if (parsed && type.IndexOf("min", StringComparison.InvariantCultureIgnoreCase) >= 0)
                                {
                                    // Any other label containing min in any case gets the same
                                    // range check, reading Min and Max only when they exist and
                                    // are not null.
                                    double min = 0, max = double.MaxValue;
                                    if (colInfo.additionalInfo.TryGetValue("Min", out var minObj) && minObj != null)
                                        double.TryParse(minObj.ToString(), out min);
                                    if (colInfo.additionalInfo.TryGetValue("Max", out var maxObj) && maxObj != null)
                                        double.TryParse(maxObj.ToString(), out max);
                                    if (valDouble >= min && valDouble <= max)
                                        egrid.SetCellValue(colInfo.colIndex, rows[i].rowIndex, valDouble);
                                    else
                                        egrid.SetCellValue(colInfo.colIndex, rows[i].rowIndex, colInfo.defaultValue);
                                    restored = true;
                                }
                                else if (parsed)
                                {
                                    if (
                                        (oldColType.Contains("Number") && type.Contains("Decimal")) ||
                                        (oldColType.Contains("Decimal") && type.Contains("Number"))
                                    )
                                    {
                                        if (type.Contains("Decimal"))
                                            egrid.SetCellValue(colInfo.colIndex, rows[i].rowIndex, Convert.ToDouble(valDouble));
                                        else
                                            egrid.SetCellValue(colInfo.colIndex, rows[i].rowIndex, Convert.ToInt32(Math.Round(valDouble)));
                                        restored = true;
                                    }
                                }
                            }
                            else if (type.Contains("Text"))
                            {
                                // A value that does not parse as a number is kept as trimmed text
                                // only when the new type is a text type.
                                egrid.SetCellValue(colInfo.colIndex, rows[i].rowIndex, valStr);
                                restored = true;
                            }

                            // Any value no branch handled gets the column default, e.g. the text
                            // abc moving into a Number column.
                            if (!restored)
                            {
                                egrid.SetCellValue(colInfo.colIndex, rows[i].rowIndex, colInfo.defaultValue);
                            }
                        }
                        else
                        {
                            // When the type is unchanged, number columns still check each value:
                            // unparsable values get the default, and so do out-of-range values
                            // when both Min and Max exist. Other types take the saved value as is.
                            if (newColType.ToLowerInvariant().Contains("number"))
                            {
                                if (double.TryParse(val.ToString(), out double numVal))
                                {
                                    if (colInfo.additionalInfo.ContainsKey("Min") &&
                                        colInfo.additionalInfo.ContainsKey("Max"))
                                    {
                                        double min = 0, max = double.MaxValue;
                                        double.TryParse(colInfo.additionalInfo["Min"].ToString(), out min);
                                        double.TryParse(colInfo.additionalInfo["Max"].ToString(), out max);

                                        if (numVal < min || numVal > max)
                                        {
                                            egrid.SetCellValue(colInfo.colIndex, rows[i].rowIndex, colInfo.defaultValue);
                                            // continue skips writing the raw value below for this
                                            // row.
                                            continue;
                                        }
                                    }

                                    // The saved object itself is written, not the parsed double.
                                    egrid.SetCellValue(colInfo.colIndex, rows[i].rowIndex, val);
                                }
                                else
                                {
                                    egrid.SetCellValue(colInfo.colIndex, rows[i].rowIndex, colInfo.defaultValue);
                                }
                            }
                            else
                            {
                                egrid.SetCellValue(colInfo.colIndex, rows[i].rowIndex, val);
                            }
                        }
                    }
                }
            }

            // FillGrid runs after every value is written, so the control shows the restored data.
            FillGrid(grid);
        }

        #endregion
    }
}
