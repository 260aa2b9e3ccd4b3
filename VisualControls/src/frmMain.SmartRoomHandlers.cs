/*
 * Keeps the smart room grid and the list currentSmartRoomData in step through cell edits, a
 * right-click menu, row deletion, JSON import and export, and clearing. Each grid row's Tag holds
 * a four-string tuple (room, code, family, dimming type) that serves as the key tying the row to
 * entries in the list, always compared case-insensitively. The handlers that change the grid or
 * the list save EnableSmartRoomEvents, set it to false for the duration, and then restore the
 * saved value. Import merges the file's entries with the existing ones and drops blank,
 * inverted-size or overlapping entries before the grid is filled again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using DevComponents.DotNetBar.SuperGrid;
using Microsoft.Win32;
using Newtonsoft.Json;
using VisualControls.Dialogs;
using IXRARIX.BaseDesigner;
using IXRARIX.Common;
using static IXRARIX.Common.Logging;
using IXRARIX.Project;
using IXRARIX.SharedData;
using SmartRoomData = IXRARIX.BaseDesigner.Information.ReadJsonRules.SmartRoomData;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace VisualControls
{
    public partial class frmMain : RibbonForm
    {
        #region Event Delegates
        private void gridSmartRoom_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
        {
            // The previous value is kept instead of setting true at the end, so a caller that had
            // already turned the flag off gets it back off.
            bool prevEnableSmartRoomEvents = EnableSmartRoomEvents;
            EnableSmartRoomEvents = false;

            // e.NewValue as string yields null for any non-string value, so such values are
            // rejected and reverted just like blank text.
            if (string.IsNullOrWhiteSpace(e.NewValue as string))
            {
                UI.ShowMessageBox("Edit Smart Room Cell", "Cannot change cell value to blank.",
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                // Only the cell is reverted; the row Tag and the list were never touched on this
                // path, so they still hold the old key.
                e.GridCell.Value = e.OldValue;
            }
            else
            {
                // Rows without a tuple Tag keep the new cell value, but neither the list nor the
                // Tag is updated for them.
                if (e.GridCell.GridRow.Tag is Tuple<string, string, string, string> oldValues)
                {
                    // Column index picks which tuple item takes the new value (0 room, 1 code, 2
                    // family, 3 dimming), and the other three keep their old values. Example:
                    // setting column 2 of a row tagged ("Office","A","F1","D") to "F2" builds
                    // ("Office","A","F2","D"). Any other column index leaves all four old values.
                    string anyRoom = e.GridCell.ColumnIndex == 0 ? (e.NewValue as string) : oldValues.Item1;
                    string anyCodeType = e.GridCell.ColumnIndex == 1 ? (e.NewValue as string) : oldValues.Item2;
                    string anyFamilyType = e.GridCell.ColumnIndex == 2 ? (e.NewValue as string) : oldValues.Item3;
                    string anyDimmingType = e.GridCell.ColumnIndex == 3 ? (e.NewValue as string) : oldValues.Item4;


                    Tuple<string, string, string, string> newValues = new Tuple<string, string, string, string>
                    (
                        anyRoom,
                        anyCodeType,
                        anyFamilyType,
                        anyDimmingType
                    );

                    // The new key is compared with every other tagged row, ignoring case, and the
                    // edited row is skipped by index. So changing "Lab" to "lab" still passes,
                    // while matching another row's four values in a different case counts as a
                    // duplicate.
                    bool isDuplicateRow = false;
                    foreach (GridElement element in gridSmartRoom.PrimaryGrid.Rows)
                    {
                        if (element is GridRow gridRow)
                        {
                            if (gridRow.Tag is Tuple<string, string, string, string> rowTag)
                            {
                                if (gridRow.Index != e.GridCell.RowIndex)
                                {
                                    if (rowTag.Item1.ToLowerInvariant() == newValues.Item1.ToLowerInvariant() &&
                                        rowTag.Item2.ToLowerInvariant() == newValues.Item2.ToLowerInvariant() &&
                                        rowTag.Item3.ToLowerInvariant() == newValues.Item3.ToLowerInvariant() &&
                                        rowTag.Item4.ToLowerInvariant() == newValues.Item4.ToLowerInvariant())
                                    {
                                        isDuplicateRow = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (isDuplicateRow)
                    {
                        UI.ShowMessageBox("Edit Smart Room Cell", "Could not change cell value, another row already exists with the same values.",
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                        e.GridCell.Value = e.OldValue;
                    }
                    else
                    {
                        // Every list entry matching the old key is rewritten, not only the first,
                        // so entries that share a key but differ in room sizes are renamed
                        // together.
                        foreach (SmartRoomData smartRoomData in currentSmartRoomData)
                        {
                            if (smartRoomData.RoomType.ToLowerInvariant() == oldValues.Item1.ToLowerInvariant() &&
                                smartRoomData.CodeType.ToLowerInvariant() == oldValues.Item2.ToLowerInvariant() &&
                                smartRoomData.FamilyType.ToLowerInvariant() == oldValues.Item3.ToLowerInvariant() &&
                                smartRoomData.DimmingType.ToLowerInvariant() == oldValues.Item4.ToLowerInvariant())
                            {
                                    smartRoomData.RoomType = anyRoom;
                                    smartRoomData.CodeType = anyCodeType;
                                    smartRoomData.FamilyType = anyFamilyType;
                                    smartRoomData.DimmingType = anyDimmingType;
                            }
                        }
                        // The Tag is replaced only after the list is updated, so the next edit or
                        // delete on this row searches the list under the new key.
                        e.GridCell.GridRow.Tag = newValues;
                    }
                }
            }

            EnableSmartRoomEvents = prevEnableSmartRoomEvents;
        }

        /// <summary>
        /// Only a right click opens the context menu, placed at the click point converted from grid
        /// to screen coordinates. Other buttons are ignored here.
        /// </summary>
        private void gridSmartRoom_CellClick(object sender, GridCellClickEventArgs e)
        {
            if (e.MouseEventArgs.Button == MouseButtons.Right)
            {
                if (cell_SRContextMenu != null)
                {
                    cell_SRContextMenu.Popup(gridSmartRoom.PointToScreen(e.MouseEventArgs.Location));
                }
            }
        }

        /// <summary>
        /// Removes every row that has a selected cell, along with all list entries whose key
        /// matches that row's Tag.
        /// </summary>
        private void btnSRDeleteRowMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            if (gridSmartRoom == null)
            {
                return;
            }
            if (gridSmartRoom.PrimaryGrid == null)
            {
                return;
            }

            if (currentSmartRoomData == null)
            {
                // An empty list is created so the matching loop below can run even when no data
                // was loaded.
                currentSmartRoomData = new List<SmartRoomData>();
            }

            bool prevEnableSmartRoomEvents = EnableSmartRoomEvents;
            EnableSmartRoomEvents = false;

            // The rows are copied into their own list first, so rows can be removed from the grid
            // while this separate collection is walked.
            List<GridRow> selectedRows = GetAllRowsWithSelectedCells(gridSmartRoom).ToList();
            foreach (GridRow row in selectedRows)
            {
                if (row.Tag is Tuple<string, string, string, string> oldValues)
                {
                    // The list is walked backwards so RemoveAt does not shift entries that are
                    // still to be checked. Every entry with the row's key is removed, whatever its
                    // sizes.
                    for (int i = currentSmartRoomData.Count - 1; i >= 0; i--)
                    {
                        if (currentSmartRoomData[i].RoomType.ToLowerInvariant() == oldValues.Item1.ToLowerInvariant() &&
                            currentSmartRoomData[i].CodeType.ToLowerInvariant() == oldValues.Item2.ToLowerInvariant() &&
                            currentSmartRoomData[i].FamilyType.ToLowerInvariant() == oldValues.Item3.ToLowerInvariant() &&
                            currentSmartRoomData[i].DimmingType.ToLowerInvariant() == oldValues.Item4.ToLowerInvariant())
                        {
                            currentSmartRoomData.RemoveAt(i);
                        }
                    }

                    // The row is removed by its current RowIndex at the moment of removal. Rows
                    // without a tuple Tag stay in the grid.
                    gridSmartRoom.PrimaryGrid.Rows.RemoveAt(row.RowIndex);
                }
            }

            EnableSmartRoomEvents = prevEnableSmartRoomEvents;
        }

        #endregion

        #region Miscellaneous UI Eventing

        private void btnSRImport_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Title = "Select JSON...";
                ofd.Filter = "JSON files (*.json)|*.json;";
                ofd.FilterIndex = 1;
                ofd.RestoreDirectory = true;
                ofd.Multiselect = false;

                if (ofd.ShowDialog() == DialogResult.OK && IXRARIX.BaseDesigner.DesignerClasses.OpenFileDialogResultVerification.VerifyFileFilter(ofd))
                {
                    bool prevEnableSmartRoomEvents = EnableSmartRoomEvents;
                    EnableSmartRoomEvents = false;

                    // The copy lets the old entries be put back if the file yields nothing. new
                    // List requires currentSmartRoomData to be non-null at this point.
                    List<SmartRoomData> oldData = new List<SmartRoomData>(currentSmartRoomData);
                    currentSmartRoomData = IXRARIX.Project.Project.Instance.JsonRuleLookup.ReadSmartRoomJSON(ofd.FileName);
                    if (currentSmartRoomData.Count <= 0)
                    {
                        UI.ShowMessageBox("Import Custom Smart Rooms", "Could not import any rooms from the selected file.",
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        currentSmartRoomData = oldData;
                    }
                    else
                    {
                        // Imported entries come first and the old ones follow. Conflicts are
                        // removed at the later index, so when an imported entry clashes with an
                        // existing one, the imported entry wins; within the file, the first
                        // occurrence wins.
                        currentSmartRoomData.AddRange(oldData);
                        bool containsInvalidData = false;
                        // Walking backwards means entry i is compared only with entries before it,
                        // and removing i leaves those lower indices unchanged. containsInvalidData
                        // is reset for each entry.
                        for (int i = currentSmartRoomData.Count - 1; i >= 0; i--)
                        {
                            containsInvalidData = false;
                            // An entry is dropped if any key text is blank or its minimum size is
                            // larger than its maximum.
                            if (string.IsNullOrWhiteSpace(currentSmartRoomData[i].RoomType) ||
                                string.IsNullOrWhiteSpace(currentSmartRoomData[i].CodeType) ||
                                string.IsNullOrWhiteSpace(currentSmartRoomData[i].FamilyType) ||
                                string.IsNullOrWhiteSpace(currentSmartRoomData[i].DimmingType) ||
                                currentSmartRoomData[i].MinRoomSize > currentSmartRoomData[i].MaxRoomSize)
                            {
                                containsInvalidData = true;
                            }
                            else
                            {
                                string roomType = currentSmartRoomData[i].RoomType.ToLowerInvariant();
                                string codeType = currentSmartRoomData[i].CodeType.ToLowerInvariant();
                                string familyType = currentSmartRoomData[i].FamilyType.ToLowerInvariant();
                                string dimmingType = currentSmartRoomData[i].DimmingType.ToLowerInvariant();
                                int minSize = currentSmartRoomData[i].MinRoomSize;
                                int maxSize = currentSmartRoomData[i].MaxRoomSize;
                                
                                for (int j = 0; j < i; j++)
                                {
                                    // Earlier entries that are themselves invalid are ignored as
                                    // conflict partners.
                                    if (!string.IsNullOrWhiteSpace(currentSmartRoomData[j].RoomType) && 
                                        !string.IsNullOrWhiteSpace(currentSmartRoomData[j].CodeType) && 
                                        !string.IsNullOrWhiteSpace(currentSmartRoomData[j].FamilyType) && 
                                        !string.IsNullOrWhiteSpace(currentSmartRoomData[j].DimmingType) && 
                                        currentSmartRoomData[j].MinRoomSize <= currentSmartRoomData[j].MaxRoomSize)
                                    {
                                        string itemRoomType = currentSmartRoomData[j].RoomType.ToLowerInvariant();
                                        string itemCodeType = currentSmartRoomData[j].CodeType.ToLowerInvariant();
                                        string itemFamilyType = currentSmartRoomData[j].FamilyType.ToLowerInvariant();
                                        string itemDimmingType = currentSmartRoomData[j].DimmingType.ToLowerInvariant();
                                        int itemMinSize = currentSmartRoomData[j].MinRoomSize;
                                        int itemMaxSize = currentSmartRoomData[j].MaxRoomSize;

                                        // True when the two size ranges overlap, with a size of
                                        // zero or less meaning no bound on that side. Example: i
                                        // spans 10–20 and j spans 20–30; 30 > 10 holds but 20 < 20
                                        // fails, so ranges that only touch at 20 do not overlap
                                        // and both are kept. If j spans 15–30, then 15 < 20 holds
                                        // and they overlap.
                                        bool roomSizesValid = (minSize <= 0 && itemMinSize <= 0) ||
                                            (maxSize <= 0 && itemMaxSize <= 0) ||
                                            (minSize <= 0 && maxSize <= 0) ||
                                            (itemMinSize <= 0 && itemMaxSize <= 0) ||
                                            ((itemMaxSize > minSize || itemMaxSize <= 0) &&
                                                (itemMinSize < maxSize || maxSize <= 0));

                                        // An entry with the same key, ignoring case, and an
                                        // overlapping size range as any earlier valid entry is
                                        // marked for removal.
                                        if (roomType == itemRoomType &&
                                            codeType == itemCodeType &&
                                            familyType == itemFamilyType &&
                                            dimmingType == itemDimmingType &&
                                            roomSizesValid)
                                        {
                                            containsInvalidData = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (containsInvalidData)
                            {
                                currentSmartRoomData.RemoveAt(i);
                            }
                        }

                        // Reached only when the file gave at least one entry, after all invalid
                        // and overlapping entries have been removed.
                        FillSmarRoomGrid(false);
                    }

                    // The flag is restored inside the confirmed branch only, because it is changed
                    // only there.
                    EnableSmartRoomEvents = prevEnableSmartRoomEvents;
                }
            }
        }        
        /// <summary>
        /// With a null list the handler returns silently; an empty list shows a message instead.
        /// </summary>
        private void btnSRExport_Click(object sender, EventArgs e)
        {
            if (currentSmartRoomData == null)
            {
                return;
            }

            if (currentSmartRoomData.Count <= 0)
            {
                UI.ShowMessageBox("Export Custom Smart Rooms", "There are no smart rooms to export.",
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                return;
            }

            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Title = "Select File Name...";
                sfd.Filter = "JSON files (*.json)|*.json;";
                sfd.FilterIndex = 1;
                sfd.RestoreDirectory = true;

                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // The chosen name is passed through FileIO.ForceExtension with ".json", and
                    // the blank check below guards that result before saving.
                    sfd.FileName = FileIO.ForceExtension(sfd.FileName, ".json");
                    if (!string.IsNullOrWhiteSpace(sfd.FileName))
                    {
                        // The success message appears only when SaveSmartRoomUserTypes returns
                        // true; a false result shows nothing here.
                        if (IXRARIX.Project.Project.Instance.JsonRuleLookup.SaveSmartRoomUserTypes(currentSmartRoomData, sfd.FileName))
                        {
                            UI.ShowMessageBox("Export Custom Smart Rooms", "Custom smart rooms exported successfully.",
                                MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                        }
                    }
                }
            }
        }        
        /// <summary>
        /// With a null list nothing happens, and the grid is not cleared either.
        /// </summary>
        private void btnSRClear_Click(object sender, EventArgs e)
        {
            if (currentSmartRoomData == null)
            {
                return;
            }

            // A new empty list is assigned instead of clearing the old one, then every grid row is
            // removed so no Tag refers to entries that are gone.
            currentSmartRoomData = new List<SmartRoomData>();
            gridSmartRoom.PrimaryGrid.Rows.Clear();
        }
        #endregion
    }
}
