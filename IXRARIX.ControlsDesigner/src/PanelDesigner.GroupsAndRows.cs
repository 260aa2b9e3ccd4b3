/*
 * Adds, edits and removes columns, rows, groups and VB rows on a panel schedule that has a left
 * grid and, for double panels, a right grid, keeping both grids in step. Each mutating method
 * saves EnableEvents and clears it, optionally opens an undo step with BeforeChange, edits
 * schedule.LGrid and schedule.RGrid, renumbers rows, then optionally calls AfterChange and
 * RefreshDesigner before restoring EnableEvents. When a right grid exists, a row or group picked
 * on one side is mapped to its counterpart on the other side so both sides change together. Groups
 * are paired by their position in id order, and rows by counting non-VB rows. CreateColumn builds
 * a matching column on each grid according to the dialog's column type, then re-merges VB rows so
 * they span the new column count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Grid;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.ControlsDesigner.DesignerClasses;

namespace IXRARIX.ControlsDesigner
{
    // ReSharper disable once InconsistentNaming
    public partial class PanelDesigner : IXRARIX.BaseDesigner.PanelDesigner.BasePanelDesigner
    {
        /// <summary>
        /// Edits a column by rebuilding it. The old column is deleted, a new one is created from
        /// the dialog's settings and is appended, then it is moved back to the old column's index,
        /// so the edited column keeps its place.
        /// </summary>
        private void rcBtnEditColumn_Click(object sender, EventArgs e)
        {
            // Other methods here clear EnableEvents during bulk edits, so this handler does not
            // start an edit while one of those is running.
            if (!EnableEvents) return;

            var colInfo = rightClickedElement as GridColumn;
            if (colInfo != null)
            {
                var epc = colInfo.Tag as ColInfo;
                if (epc != null)
                {
                    using (var dlg = new DesignerClasses.frmEditPanelColumn(epc))
                    {
                        if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                        {
                            // Only one PolesColInfo column may exist. The column being edited is
                            // skipped by comparing colIndex, so an existing Poles column can be
                            // edited and kept as Poles. This check returns before BeforeChange, so
                            // a rejected edit leaves no undo step.
                            if (dlg.ColType == "Poles")
                            {
                                foreach (ColInfo ci in schedule.LGrid.GetAllColumns())
                                {
                                    if ((ci.colIndex != epc.colIndex) && (ci is PolesColInfo))
                                    {
                                        UI.ShowNotificationBar("You cannot have more than one Poles column in your panel schedule", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime, true);
                                        return;
                                    }
                                }
                            }
                            EnableEvents = false;
                            var undoVal = BeforeChange();
                            // State of both UI grids is taken before the column is rebuilt and put
                            // back after RefreshDesigner, which runs in between.
                            var L_Columns = CaptureGridState(gridL);
                            var R_Columns = CaptureGridState(gridR);
                            var colIdx = epc.colIndex;

                            // The delete must come first. CreateColumn refuses a Poles column
                            // while the left grid still has one, so editing a Poles column would
                            // otherwise yield no new column.
                            DeleteColumn(epc.colIndex, false, false);
                            var newColIdx = CreateColumn(dlg);
                            MoveColumn(newColIdx, colIdx);

                            RefreshDesigner();

                            RestoreGridState(gridL, L_Columns);
                            RestoreGridState(gridR, R_Columns);
                            AfterChange(undoVal);
                            EnableEvents = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes circuit numbers into column 0 of every non-VB row, in row order. The left grid
        /// starts at 1 and the right grid at 2. The step is 2 for a double panel and 1 otherwise,
        /// so a double panel numbers the left side 1,3,5 and the right side 2,4,6. VB rows and rows
        /// with no cell in column 0 are skipped and use up no number.
        /// </summary>
        private void ResetRowNumbers(EGrid eg)
        {
            int rowNum = 1;
            if (eg == schedule.RGrid)
                rowNum = 2;
            var rows = eg.GetAllRows();
            foreach (var ri in rows)
            {
                if (!PanelSchedule.RowIsVB(ri))
                {
                    var c = eg.GetCell(0, ri.rowIndex);
                    if (c != null)
                    {
                        c.value = rowNum.ToString();
                        if (schedule.DoublePanel)
                            rowNum += 2;
                        else
                            rowNum += 1;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a unique HashSet of column indexes of selected cells.
        /// </summary>
        /// <returns></returns>
        private HashSet<uint> GetColumnIndexesFromSelectedCells()
        {
            // Indexes from both grids go into one set without recording the side. Column 2
            // selected on the left and on the right therefore appears once.
            HashSet<uint> uniqColIndexes = new HashSet<uint>();
            if (schedule == null) return uniqColIndexes;

            // Null checks are made on the schedule's grids, but cells are read from the matching
            // UI grids gridL and gridR.
            if (schedule.LGrid != null)
            {
                var selectedLCells = GetSelectedCellInfos(gridL.PrimaryGrid);
                foreach (var cell in selectedLCells)
                {
                    uniqColIndexes.Add(cell.colIndex);
                }
            }

            if (schedule.RGrid != null)
            {
                var selectedRCells = GetSelectedCellInfos(gridR.PrimaryGrid);
                foreach (var cell in selectedRCells)
                {
                    uniqColIndexes.Add(cell.colIndex); // HashSet prevents dupes
                }
            }

            return uniqColIndexes;
        }

        /// <summary>
        /// Returns a HashSet of unique rows with the Right grid indicated by a bool value and row index in tuple.
        /// </summary>
        /// <returns></returns>
        private HashSet<(bool rightGrid, uint rowIndex)> GetRowIndexesFromSelectedCells()
        {
            // The bool keeps the same index on different sides apart. Cells selected in row 3 of
            // both grids give (false, 3) and (true, 3), and further cells in those rows add
            // nothing.
            HashSet<(bool, uint)> uniqRowIndices = new HashSet<(bool, uint)>();
            if (schedule == null) return uniqRowIndices;

            if (schedule.LGrid != null)
            {
                var selectedLCells = GetSelectedCellInfos(gridL.PrimaryGrid);
                foreach (var cell in selectedLCells)
                {
                    uniqRowIndices.Add((rightGrid: false, rowIndex: cell.rowIndex)); // HashSet prevents dupes
                }
            }

            if (schedule.RGrid != null)
            {
                var selectedRCells = GetSelectedCellInfos(gridR.PrimaryGrid);
                foreach (var cell in selectedRCells)
                {
                    uniqRowIndices.Add((rightGrid: true, rowIndex: cell.rowIndex)); // HashSet prevents dupes
                }
            }

            return uniqRowIndices;
        }

        /// <summary>
        /// Gets a unique HashSet of groupIDs of selected cells. Will be identified in left grid or right grid, with a 
        /// bool value, alongside the ID itself.
        /// </summary>
        /// <returns></returns>
        private HashSet<(bool, uint)> GetGroupIDsFromSelectedCells()
        {
            HashSet<(bool, uint)> uniqGroupIDs = new HashSet<(bool, uint)>();
            if (schedule == null) return uniqGroupIDs;

            if (schedule.LGrid != null)
            {
                var selectedLCells = GetSelectedCellInfos(gridL.PrimaryGrid);
                foreach (var cell in selectedLCells)
                {
                    // A groupID of 0 marks an ungrouped row (CopyGroup sets it to 0 to ungroup
                    // copied rows), so those rows add no entry.
                    if(cell.groupID > 0)
                        uniqGroupIDs.Add((rightGrid: false, groupID: cell.groupID)); // HashSet prevents dupes
                }
            }

            if (schedule.RGrid != null)
            {
                var selectedRCells = GetSelectedCellInfos(gridR.PrimaryGrid);
                foreach (var cell in selectedRCells)
                {
                    if (cell.groupID > 0)
                        uniqGroupIDs.Add((rightGrid: true, groupID: cell.groupID)); // HashSet prevents dupes
                }
            }

            return uniqGroupIDs;
        }

        /// <summary>
        /// If the row is a VB, it is deleted. If the row just below it is a VB, that row is deleted
        /// instead. Otherwise a VB is added through the UI row found at column 0 of rowIndex.
        /// Clicking a row that sits directly above a barrier therefore removes the barrier rather
        /// than adding a second one.
        /// </summary>
        private void ToggleVoltageBarrier(EGrid eg, uint rowIndex, bool doUndo = true, bool doRefresh = true)
        {
            if (eg == null) return;

            // The side is found by comparing the data grid with the Tag of the right UI grid's
            // primary grid, which holds the right EGrid.
            var rightGrid = eg == gridR.PrimaryGrid.Tag;

            if (PanelSchedule.RowIsVB(eg, rowIndex))
            {
                DeleteRow(rightGrid, rowIndex, doUndo, doRefresh);
                return;
            }
            else if (PanelSchedule.RowIsVB(eg, rowIndex + 1))
            {
                DeleteRow(eg == gridR.PrimaryGrid.Tag, rowIndex + 1, doUndo, doRefresh);
                return;
            }

            // AddVoltageBarrier takes a SuperGrid GridRow, so the UI cell at column 0 of rowIndex
            // is looked up. If no such cell is found, nothing is added.
            GridRow rowUnder = null;
            if (rightGrid)
            {
                var under = FindGridCell(0, rowIndex, gridR.PrimaryGrid.Rows);
                if (under != null)
                    rowUnder = under.GridRow;
            }
            else
            {
                var under = FindGridCell(0, rowIndex, gridL.PrimaryGrid.Rows);
                if (under != null)
                    rowUnder = under.GridRow;
            }

            if (rowUnder != null)
                AddVoltageBarrier(rowUnder, doUndo, doRefresh);
        }

        /// <summary>
        /// Pairs a group with the group at the same position on the other side, ordering each side
        /// by id. For example, left ids 3,7,9 and grpID 7 give position 2. With right ids 4,8, the
        /// result is 8. It returns 0 for a single panel or when the other side has fewer groups. If
        /// grpID is not found, the position ends at the group count, so the group at that position
        /// is returned.
        /// </summary>
        private uint FindMatchingGroup(bool rightGrid, uint grpID)
        {
            if (schedule.RGrid == null) return 0;
            
            EGrid parentGrid = null;
            EGrid oppoGrid = null;

            if (rightGrid)
            {
                parentGrid = schedule.RGrid;
                oppoGrid = schedule.LGrid;
            }
            else
            {
                parentGrid = schedule.LGrid;
                oppoGrid = schedule.RGrid;
            }

            var source = parentGrid.GetAllGroups().OrderBy(x => x.id);
            int idx = 0;
            foreach (var ii in source)
            {
                // idx is 1-based: it is incremented before the comparison, so a match on the first
                // group leaves idx at 1.
                idx++;
                if (ii.id == grpID)
                {
                    break;
                }
            }
            foreach (var xix in oppoGrid.GetAllGroups().OrderBy(x => x.id))
            {
                // The loop counts idx down over the other side's groups and returns the id of the
                // group where it reaches zero.
                idx--;
                if (idx <= 0)
                {
                    return xix.id;
                }
            }
            return 0;
        }

        /// <summary>
        /// Duplicates a group by appending copies of its rows to the end of each grid and grouping
        /// the copies as a new group with the same settings. On a double panel, the counterpart
        /// group on the other side is copied too.
        /// </summary>
        private void CopyGroup(bool rightGrid, uint grpID, bool doUndo = true, bool doRefresh = true)
        {
            if (schedule == null) return;

            bool restoreEvents = EnableEvents;
            EnableEvents = false;

            BaseDesigner.UndoRedo undoVal = null;
            if (doUndo)
            {
                undoVal = BeforeChange();
            }

            // If double panel, we're sending a r if left, l if right as parameter.
            uint pLeft = grpID;
            uint pRight = grpID;
            if (schedule.RGrid != null)
            {
                if (rightGrid)
                {
                    // Only the other side's id needs mapping. The side the user picked keeps grpID
                    // as it was passed in.
                    pLeft = FindMatchingGroup(true, grpID);
                }
                else
                {
                    pRight = FindMatchingGroup(false, grpID);
                }
            }

            if (schedule.LGrid != null)
            {
                var lGrid = schedule.LGrid;
                var lGroup = lGrid.GetGroup(pLeft) as PanelGroupInfo;
                var lRows = lGrid.GetGroupRows(lGroup);

                // The row count before copying is the index of the first appended copy. For
                // example, with 10 rows and a 3-row group, the copies land at 10, 11 and 12, and
                // GroupRows is called with start 10 and count 3.
                uint endRowIndex = (uint)lGrid.RowsCount();
                foreach (var ri in lRows)
                {
                    lGrid.CopyRow(ri);
                    lGrid.GetRow((uint)(lGrid.RowsCount() - 1)).groupID = 0; // Ungrouping VB. Will regroup after 'for each'.
                }

                string newGrpName;
                var newGrp = lGrid.GroupRows(endRowIndex, (uint)lGrid.RowsCount() - endRowIndex, out newGrpName, typeof(PanelGroupInfo)) as PanelGroupInfo;
                if (newGrp != null)
                {
                    // The new group takes the source group's name, type and limits. The name that
                    // GroupRows generates in newGrpName is not used.
                    newGrp.name = lGroup.name;
                    newGrp.groupType = lGroup.groupType;
                    newGrp.maxWatts = lGroup.maxWatts;
                    newGrp.maxCircuits = lGroup.maxCircuits;
                }

                // Renumbering after the rows are appended gives the copies circuit numbers that
                // follow on from the existing rows.
                ResetRowNumbers(schedule.LGrid);
            }
            if (schedule.RGrid != null)
            {
                var rGrid = schedule.RGrid;
                var rGroup = rGrid.GetGroup(pRight) as PanelGroupInfo;
                var rRows = rGrid.GetGroupRows(rGroup);

                uint endRowIndex = (uint)rGrid.RowsCount();
                foreach (var ri in rRows)
                {
                    rGrid.CopyRow(ri);
                    rGrid.GetRow((uint)(rGrid.RowsCount() - 1)).groupID = 0; // Ungrouping VB. Will regroup after 'for each'.
                }

                string newGrpName;
                var newGrp2 = rGrid.GroupRows(endRowIndex, (uint)rGrid.RowsCount() - endRowIndex, out newGrpName, typeof(PanelGroupInfo)) as PanelGroupInfo;
                if (newGrp2 != null)
                {
                    newGrp2.name = rGroup.name;
                    newGrp2.groupType = rGroup.groupType;
                    newGrp2.maxWatts = rGroup.maxWatts;
                    newGrp2.maxCircuits = rGroup.maxCircuits;
                }

                ResetRowNumbers(schedule.RGrid);
            }

            if (doUndo)
                AfterChange(undoVal);
            if (doRefresh)
                RefreshDesigner();
            // EnableEvents is set back to its earlier value, not to true, so a call made from
            // inside another edit with events off leaves them off.
            EnableEvents = restoreEvents;
        }

        /// <summary>
        /// Deletes the group on the picked side and, on a double panel, its counterpart at the same
        /// id-ordered position on the other side. Both grids are then renumbered.
        /// </summary>
        private void DeleteGroup(bool rightGrid, uint grpID, bool doUndo = true, bool doRefresh = true)
        {
            if (schedule == null) return;

            bool restoreEvents = EnableEvents;
            EnableEvents = false;

            BaseDesigner.UndoRedo undoVal = null;
            if (doUndo)
            {
                undoVal = BeforeChange();
            }

            // If double panel, we're sending a r if left, l if right as parameter.
            uint pLeft = grpID;
            uint pRight = grpID;
            if (schedule.RGrid != null)
            {
                if (rightGrid)
                {
                    pLeft = FindMatchingGroup(true, grpID);
                }
                else
                {
                    pRight = FindMatchingGroup(false, grpID);
                }
            }

            if (schedule.LGrid != null)
            {
                schedule.LGrid.DeleteGroup(pLeft, false);
                ResetRowNumbers(schedule.LGrid);
            }

            if (schedule.RGrid != null)
            {
                schedule.RGrid.DeleteGroup(pRight, false);
                ResetRowNumbers(schedule.RGrid);
            }

            if (doUndo)
                AfterChange(undoVal);
            if (doRefresh)
                RefreshDesigner();
            EnableEvents = restoreEvents;
        }

        /// <summary>
        /// Deletes a row and, on a double panel, the row across from it on the other side. The
        /// other side's index is found by counting rows without VB rows. Picking a VB row deletes
        /// only on the picked side. A request for the right side on a single panel returns without
        /// doing anything.
        /// </summary>
        private void DeleteRow(bool rightGrid, uint rowIndex, bool doUndo = true, bool doRefresh = true)
        {
            if (schedule == null || (rightGrid && schedule.RGrid == null)) return;

            bool restoreEvents = EnableEvents;
            EnableEvents = false;

            BaseDesigner.UndoRedo undoVal = null;
            if (doUndo)
            {
                undoVal = BeforeChange();
            }

            // If double panel, we're sending a r if left, l if right as parameter.
            uint pLeft = rowIndex;
            uint pRight = rowIndex;
            bool bothGridsImpact = false;
            if (schedule.RGrid != null)
            {
                // with double panels, the index in left grid and right grid don't match if VB present. Delete rows from both grids that are relevant.
                if (rightGrid)
                {
                    var pCurrent = this.RGrid;
                    var pOpposite = this.LGrid;
                    // A VB row has no counterpart on the other side. bothGridsImpact therefore
                    // ends up limiting the delete to the current grid, despite its name.
                    if (PanelSchedule.RowIsVB(pCurrent, rowIndex))
                    {
                        bothGridsImpact = true;
                    }
                    else
                    {
                        // currGridVBCounter counts the non-VB rows above rowIndex. The walk below
                        // then stops on the opposite grid's non-VB row that has the same ordinal,
                        // counting VB rows in the index.
                        uint currGridVBCounter = 0;
                        for (uint ix = 0; ix < rowIndex; ix++)
                        {
                            if (!PanelSchedule.RowIsVB(pCurrent, ix))
                            {
                                currGridVBCounter++;
                            }
                        }
                        // We are at our row index. Realizing that the opposite grid is partially weighted by VB's so the proper row index should match against that.
                        // To accomplish that, match current row filtered for 'non VB' against the opposite grid which includes the VB's.
                        pLeft = 0;
                        // Worked example: right rowIndex 3 with no VB above gives a count of 3,
                        // raised to 4. The left rows are 0, 1 (VB), 2, 3, 4. The count drops at
                        // rows 0, 2, 3 and 4, pLeft ends at 5, and the decrement gives 4. Right
                        // row 3 therefore pairs with left row 4.
                        currGridVBCounter++;
                        do
                        {
                            if (!PanelSchedule.RowIsVB(pOpposite, pLeft))
                            {
                                currGridVBCounter--;
                            }
                            pLeft++;
                        } while (currGridVBCounter > 0);
                        // While loop inherent overshoot occurs. Restore accuracy after -= VB inconsistency.
                        pLeft--;
                    }
                }
                else
                {
                    var pCurrent = this.LGrid;
                    var pOpposite = this.RGrid;
                    if (PanelSchedule.RowIsVB(pCurrent, rowIndex))
                    {
                        bothGridsImpact = true;
                    }
                    else
                    {
                        // This mirrors the right-grid branch with the roles swapped: non-VB rows
                        // above rowIndex are counted on the left, then pRight walks the right
                        // grid.
                        uint currGridVBCounter = 0;
                        for (uint ix = 0; ix < rowIndex; ix++)
                        {
                            if (!PanelSchedule.RowIsVB(pCurrent, ix))
                            {
                                currGridVBCounter++;
                            }
                        }
                        // We are at our row index. Realizing that the opposite grid is partially weighted by VB's so the proper row index should match against that.
                        // To accomplish that, match current row filtered for 'non VB' against the opposite grid which includes the VB's.
                        pRight = 0;
                        currGridVBCounter++;
                        do
                        {
                            if (!PanelSchedule.RowIsVB(pOpposite, pRight))
                            {
                                currGridVBCounter--;
                            }
                            pRight++;
                        } while (currGridVBCounter > 0);
                        // While loop inherent overshoot occurs. Restore accuracy after -= VB inconsistency.
                        pRight--;
                    }
                }
            }

            if (schedule.LGrid != null)
            {
                // On the left, the row is skipped only when a right-side VB row was picked.
                if (!rightGrid || !bothGridsImpact)
                {
                    var lGrid = schedule.LGrid;
                    uint tempRow = pLeft;

                    // After the delete, the row that moved up into tempRow is checked. If it is a
                    // VB row, it is deleted too, so deleting the row directly above a barrier also
                    // removes that barrier.
                    lGrid.DeleteRow(tempRow, true);
                    if (PanelSchedule.RowIsVB(lGrid, tempRow))
                    {
                        lGrid.DeleteRow(tempRow, true);
                    }

                    ResetRowNumbers(lGrid);
                }                
            }
            if (schedule.RGrid != null)
            {
                // On the right, the row is skipped only when a left-side VB row was picked.
                if (rightGrid || !bothGridsImpact)
                {
                    var rGrid = schedule.RGrid;
                    uint tempRow = pRight;

                    rGrid.DeleteRow(tempRow, true);
                    if (PanelSchedule.RowIsVB(rGrid, tempRow))
                    {
                        rGrid.DeleteRow(tempRow, true);
                    }

                    ResetRowNumbers(rGrid);
                }                
            }

            // Pole cells are re-applied before the refresh, so the refreshed view shows pole spans
            // that match the new row order.
            if (doRefresh)
            {
                ValidatePoleCells();
                RefreshDesigner();
            }
            if (doUndo)
                AfterChange(undoVal);
            EnableEvents = restoreEvents;
        }

        /// <summary>
        /// Copies a row using the same side mapping as DeleteRow. A picked VB row is copied only on
        /// its own side. ResetRowNumbers runs only when doRefresh is true, unlike DeleteRow, which
        /// always renumbers.
        /// </summary>
        private void CopyRow(bool rightGrid, uint rowIndex, bool doUndo = true, bool doRefresh = true)
        {
            if (schedule == null || (rightGrid && schedule.RGrid == null)) return;

            bool restoreEvents = EnableEvents;
            EnableEvents = false;

            BaseDesigner.UndoRedo undoVal = null;
            if (doUndo)
            {
                undoVal = BeforeChange();
            }

            // If double panel, we're sending a r if left, l if right as parameter.
            uint pLeft = rowIndex;
            uint pRight = rowIndex;
            bool bothGridsImpact = false;
            if (schedule.RGrid != null)
            {
                // with double panels, the index in left grid and right grid don't match if VB present. Copy rows from both grids that are relevant.
                if (rightGrid)
                {
                    // The mapping here repeats the one in DeleteRow. The picked row's ordinal
                    // among non-VB rows chooses the opposite-grid row with the same ordinal.
                    var pCurrent = this.RGrid;
                    var pOpposite = this.LGrid;
                    if (PanelSchedule.RowIsVB(pCurrent, rowIndex))
                    {
                        bothGridsImpact = true;
                    }
                    else
                    {
                        uint currGridVBCounter = 0;
                        for (uint ix = 0; ix < rowIndex; ix++)
                        {
                            if (!PanelSchedule.RowIsVB(pCurrent, ix))
                            {
                                currGridVBCounter++;
                            }
                        }
                        // We are at our row index. Realizing that the opposite grid is partially weighted by VB's so the proper row index should match against that.
                        // To accomplish that, match current row filtered for 'non VB' against the opposite grid which includes the VB's.
                        pLeft = 0;
                        currGridVBCounter++;
                        do
                        {
                            if (!PanelSchedule.RowIsVB(pOpposite, pLeft))
                            {
                                currGridVBCounter--;
                            }
                            pLeft++;
                        } while (currGridVBCounter > 0);
                        // While loop inherent overshoot occurs. Restore accuracy after -= VB inconsistency.
                        pLeft--;
                    }
                }
                else
                {
                    // This is the left-grid case: non-VB rows above rowIndex are counted on the
                    // left, and pRight walks the right grid to the row with the same ordinal.
                    var pCurrent = this.LGrid;
                    var pOpposite = this.RGrid;
                    if (PanelSchedule.RowIsVB(pCurrent, rowIndex))
                    {
                        bothGridsImpact = true;
                    }
                    else
                    {
                        uint currGridVBCounter = 0;
                        for (uint ix = 0; ix < rowIndex; ix++)
                        {
                            if (!PanelSchedule.RowIsVB(pCurrent, ix))
                            {
                                currGridVBCounter++;
                            }
                        }
                        // We are at our row index. Realizing that the opposite grid is partially weighted by VB's so the proper row index should match against that.
                        // To accomplish that, match current row filtered for 'non VB' against the opposite grid which includes the VB's.
                        pRight = 0;
                        currGridVBCounter++;
                        do
                        {
                            if (!PanelSchedule.RowIsVB(pOpposite, pRight))
                            {
                                currGridVBCounter--;
                            }
                            pRight++;
                        } while (currGridVBCounter > 0);
                        // While loop inherent overshoot occurs. Restore accuracy after -= VB inconsistency.
                        pRight--;
                    }
                }
            }

            if (schedule.LGrid != null)
            {
                // The same side rules as in DeleteRow apply: left is skipped only when a
                // right-side VB row was picked, and right is skipped only when a left-side VB row
                // was picked.
                if (!rightGrid || !bothGridsImpact)
                {
                    var lGrid = schedule.LGrid;
                    uint tempRow = pLeft;

                    lGrid.CopyRow(tempRow);

                    if (doRefresh)
                    {
                        ResetRowNumbers(lGrid);
                    }
                }
            }
            if (schedule.RGrid != null)
            {
                if (rightGrid || !bothGridsImpact)
                {
                    var rGrid = schedule.RGrid;
                    uint tempRow = pRight;

                    rGrid.CopyRow(tempRow);

                    if (doRefresh)
                    {
                        ResetRowNumbers(rGrid);
                    }
                }
            }

            // With doRefresh false, pole validation, renumbering and the view refresh are all left
            // to the caller.
            if (doRefresh)
            {
                ValidatePoleCells();
                RefreshDesigner();
            }
            if (doUndo)
                AfterChange(undoVal);
            EnableEvents = restoreEvents;
        }

        /// <summary>
        /// Ensures that pole cells on each grid never are zero (the default value when a row does not exist).
        /// </summary>
        private void ValidatePoleCells()
        {
            // Each grid is handled the same way. The Poles column is found by type, and every pole
            // cell holding a uint above 1 is set to 1 and then back to its value, which re-applies
            // its effect on the rows that follow it.
            if (schedule.LGrid != null)
            {
                var grid = schedule.LGrid;
                var poleCi = grid.GetAllColumns().FirstOrDefault(x => x is PolesColInfo);
                if (poleCi != null && grid.RowsCount() > 0)
                {
                    // Rows are walked from last to first. The loop ends when decrementing 0 wraps
                    // to uint.MaxValue, so for 3 rows it visits 2, 1 and 0.
                    for (uint iRow = (uint)(grid.RowsCount() - 1); iRow != uint.MaxValue; iRow--)
                    {
                        var poleCell = grid.GetCell(poleCi.colIndex, iRow);

                        if (poleCell != null)
                        {
                            var value = poleCell.value;
                            // Pole columns are created with type uint, so only uint values are
                            // handled. A value of 0 or 1, or any other type, is left untouched.
                            if (value is uint)
                            {
                                uint val = (uint)value;
                                if (val > 1)
                                {
                                    uint target = val;
                                    grid.SetCellValue(poleCell.colIndex, poleCell.rowIndex, 1U, false); // Changes pole(s) in following rows (default value present) 
                                    grid.SetCellValue(poleCell.colIndex, poleCell.rowIndex, target, false);
                                }
                            }
                        }
                    }
                }
            }
            if (schedule.RGrid != null)
            {
                var grid = schedule.RGrid;
                var poleCi = grid.GetAllColumns().FirstOrDefault(x => x is PolesColInfo);
                if (poleCi != null && grid.RowsCount() > 0)
                {
                    // The right grid gets the same bottom-up pass, with the same wrap at 0 ending
                    // the loop.
                    for (uint iRow = (uint)(grid.RowsCount() - 1); iRow != uint.MaxValue; iRow--)
                    {
                        var poleCell = grid.GetCell(poleCi.colIndex, iRow);

                        if (poleCell != null)
                        {
                            var value = poleCell.value;
                            if (value is uint)
                            {
                                var val = (uint)value;
                                if (val > 1)
                                {
                                    uint target = val;
                                    grid.SetCellValue(poleCell.colIndex, poleCell.rowIndex, 1U, false); // Changes pole(s) in following rows (default value present) 
                                    grid.SetCellValue(poleCell.colIndex, poleCell.rowIndex, target, false);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates matching columns on both grids from the dialog's settings, choosing the cell
        /// type by ColType. VB rows are then re-merged so they cover the new column. It returns the
        /// left column's colIndex, or 0 when a Poles column is refused or no left column was made.
        /// </summary>
        private uint CreateColumn(frmEditPanelColumn epc)
        {
            ColInfo columnL = null, columnR = null;
            // A Poles column is refused if the left grid already has one. Its combo offers 1 to 3
            // as uint values. A default that fails to parse becomes 0.
            if (epc.ColType == "Poles")
            {
                foreach (var ci in schedule.LGrid.GetAllColumns())
                {
                    if (ci is PolesColInfo)
                        return 0; // Not allowed to make a column with the same type here.
                }

                #region Poles Block

                var combo_cols = new List<(string, object)>();
                for (uint i = 1; i <= 3; i++)
                    combo_cols.Add((i.ToString(), i));

                uint.TryParse(epc.Default, out uint defPole);
                columnL = CreateGridColumn(schedule.LGrid, typeof(PolesColInfo), typeof(uint),
                    defPole, epc, combo_cols);
                columnR = CreateGridColumn(schedule.RGrid, typeof(PolesColInfo), typeof(uint),
                    defPole, epc, combo_cols);

                #endregion
            }
            else if (epc.ColType != null && epc.ColType.Contains("Min/Max"))
            {
                #region Min/Max Block

                var combo = new List<(string, object)>();
                // Combo values run from Min to Max inclusive. They are uint when Min is not
                // negative and int otherwise, and the default takes the same type. For example,
                // Min -2 and Max 2 give int values -2 to 2, while Min 0 and Max 3 give uint values
                // 0 to 3.
                bool unsigned = epc.Min >= 0;
                for (int i = (int)epc.Min; i <= epc.Max; i++)
                {
                    if (unsigned)
                        combo.Add((i.ToString(), (uint)i));
                    else
                        combo.Add((i.ToString(), i));
                }

                int.TryParse(epc.Default, out int defval);

                var def_value = unsigned ? (uint)defval : (object)defval;

                if (schedule.LGrid != null)
                {
                    var ci = (schedule.LGrid.CreateColumn(typeof(ComboColInfo), unsigned ? typeof(uint) : typeof(int), def_value) as ComboColInfo);
                    columnL = ci;
                    ci.additionalInfo["Min"] = epc.Min;
                    ci.additionalInfo["Max"] = epc.Max;
                    ci.CustomType = epc.ColType;
                    ci.headerVAlign = IXRARIX.BaseDesigner.Grid.EGrid.VerticalAlignments.Center;
                    ci.headerHAlign = IXRARIX.BaseDesigner.Grid.EGrid.HorizontalAlignments.Center;
                    ci.comboValues = combo;
                    ci.headerText = epc.ColName;
                    ci.defaultHAlign = epc.HAlign;
                    ci.defaultVAlign = epc.VAlign;
                    ci.sizeMode = epc.PanelWidth;
                    // A FixedWidth of 0 or less falls back to 1. minWidth is the smaller of
                    // manualWidth and 38, so a width of 60 gives a minimum of 38 and a width of 1
                    // gives 1.
                    ci.manualWidth = epc.FixedWidth > 0 ? epc.FixedWidth : 1;
                    ci.minWidth = Math.Min(ci.manualWidth, 38); // For Panel VB
                    ci.additionalInfo.Add("Pole Dependant", epc.SubPoleDepends);
                }
                if (schedule.RGrid != null)
                {
                    // The right column is set up field for field like the left one, so both sides
                    // share their header, combo values and width rules.
                    var ci = (schedule.RGrid.CreateColumn(typeof(ComboColInfo), unsigned ? typeof(uint) : typeof(int), def_value) as ComboColInfo);
                    columnR = ci;
                    ci.additionalInfo["Min"] = epc.Min;
                    ci.additionalInfo["Max"] = epc.Max;
                    ci.CustomType = epc.ColType;
                    ci.headerVAlign = IXRARIX.BaseDesigner.Grid.EGrid.VerticalAlignments.Center;
                    ci.headerHAlign = IXRARIX.BaseDesigner.Grid.EGrid.HorizontalAlignments.Center;
                    ci.comboValues = combo;
                    ci.headerText = epc.ColName;
                    ci.defaultHAlign = epc.HAlign;
                    ci.defaultVAlign = epc.VAlign;
                    ci.sizeMode = epc.PanelWidth;
                    ci.manualWidth = epc.FixedWidth > 0 ? epc.FixedWidth : 1;
                    ci.minWidth = Math.Min(ci.manualWidth, 38); // For Panel VB
                    ci.additionalInfo.Add("Pole Dependant", epc.SubPoleDepends);
                }

                #endregion
            }
            else if (epc.ColType == "Checkbox")
            {
                // The checkbox default is true only when the text equals "true" in any letter
                // case. Any other text gives false.
                bool defVal = epc.Default.ToLowerInvariant() == "true";
                columnL = CreateGridColumn(schedule.LGrid, typeof(ColInfo), typeof(bool), defVal, epc, null);
                columnR = CreateGridColumn(schedule.RGrid, typeof(ColInfo), typeof(bool), defVal, epc, null);
            }
            else if (epc.ColType.Contains("Number"))
            {
                // ColType containing "Decimal" makes a double column. Any other "Number" type
                // makes an int column.
                bool bDecType = epc.ColType.Contains("Decimal");
                // A default that fails to parse becomes 0, as in the Min/Max branch.
                double.TryParse(epc.Default ?? "0", out double dblDef);
                int.TryParse(epc.Default ?? "0", out int intDef);
                var numericVal = bDecType ? (object)dblDef : (object)intDef;

                columnL = CreateGridColumn(schedule.LGrid, typeof(ColInfo), bDecType ? typeof(double) : typeof(int), numericVal, epc, null);
                columnR = CreateGridColumn(schedule.RGrid, typeof(ColInfo), bDecType ? typeof(double) : typeof(int), numericVal, epc, null);
            }
            else
            {
                // Every other type becomes a string column with the dialog's default text used as
                // is.
                columnL = CreateGridColumn(schedule.LGrid, typeof(ColInfo), typeof(string), epc.Default, epc, null);
                columnR = CreateGridColumn(schedule.RGrid, typeof(ColInfo), typeof(string), epc.Default, epc, null);
            }

            // Merge new column to voltage barriers.
            if (columnL != null)
            {
                foreach (var ri in schedule.LGrid.GetAllRows())
                {
                    if (PanelSchedule.RowIsVB(ri))
                    {
                        // Each VB row's first cell is unmerged and then merged across the current
                        // column count, so the barrier spans the new column. This happens only on
                        // a grid where a column was just created.
                        var firstC = schedule.LGrid.GetCell(0, ri.rowIndex);
                        if (firstC != null)
                        {
                            schedule.LGrid.UnmergeCell(firstC, true);
                            schedule.LGrid.MergeCell(firstC, (uint)schedule.LGrid.ColumnsCount(), 1, out string id, true, true);
                        }
                    }
                }
            }
            if (columnR != null)
            {
                foreach (var ri in schedule.RGrid.GetAllRows())
                {
                    if (PanelSchedule.RowIsVB(ri))
                    {
                        var firstC = schedule.RGrid.GetCell(0, ri.rowIndex);
                        if (firstC != null)
                        {
                            schedule.RGrid.UnmergeCell(firstC, true);
                            schedule.RGrid.MergeCell(firstC, (uint)schedule.RGrid.ColumnsCount(), 1, out string id, true, true);
                        }
                    }
                }
            }

            // The left column's index is the one returned, and the caller moves that column into
            // place.
            return columnL != null ? columnL.colIndex : 0;
        }
    }
}
