/*
 * Converts a panel schedule between CSV text and the designer's left and right grids. Import reads
 * the file as columns of cells. It uses the first "Row" column to sort each CSV row into voltage
 * barrier, group header, filler or data, and treats a second "Row" column as the start of a
 * right-hand panel. It then infers each column's content type, rebuilds the schedule's columns
 * from a template grid or as new text or checkbox columns, and fills the rows, with events off and
 * BeforeChange/AfterChange around the change for undo. Export walks both grids in step and writes
 * one CSV line per pair of items, padding either half so the fields line up. The shared file also
 * holds the designer's Dispose and InitializeComponent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner;
using AppUIController = IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Grid;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.PanelDesigner;
using IXRARIX.Common;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner
{
    public partial class PanelDesigner : BasePanelDesigner
    {
        /// <summary>
        /// Replaces the schedule's grids with ones built from the CSV file. Every validation
        /// failure shows an error bar and returns before BeforeChange is taken and before the
        /// schedule is touched, so a rejected file leaves the current schedule as it was.
        /// </summary>
        private void ImportFromCSV(string filename)
        {
            bool enableEvents = EnableEvents;
            // Events stay off while the grids are rebuilt; the finally block restores the earlier
            // value on every exit, including each early return.
            EnableEvents = false;
            try
            {
                // The dictionary is indexed [column][row], so csvDict[i][0] is the header of
                // column i and csvDict[0][r] is the first column's cell in CSV row r.
                Dictionary<int, Dictionary<int, string>> csvDict = new Dictionary<int, Dictionary<int, string>>();
                string failMessage = "";
                if (!CSVHelper.ReadCSVFile(filename, ref csvDict, ref failMessage, false))
                {
                    UI.ShowNotificationBar("Failed to import panel schedule, file already open or is corrupted.", AppUIController.NotificationType.Error);
                    return;
                }
                // A schedule needs the Row column plus at least one more column.
                if (csvDict.Count <= 1)
                {
                    UI.ShowNotificationBar("Failed to import panel schedule, not enough columns.", AppUIController.NotificationType.Error);
                    return;
                }
                if (csvDict[0][0] != "Row")
                {
                    UI.ShowNotificationBar("Failed to import panel schedule, missing row column.", AppUIController.NotificationType.Error);
                    return;
                }

                // Both start at -1 for "not found"; later tests use > 0, which works because
                // column 0 is already known to be the first Row column.
                int doublePanelGridStart = -1;
                int polesColStart = -1;
                // A second "Row" header starts the right-hand grid and must sit exactly halfway,
                // e.g. with 8 columns it must be column 4 so each half has 4. Only the first Poles
                // column before it is recorded, and the right half's Poles is read at the same
                // offset.
                for (int i = 1; i < csvDict.Count; i++)
                {
                    if (csvDict[i][0] == "Row")
                    {
                        doublePanelGridStart = i;
                        if (i * 2 != csvDict.Count)
                        {
                            UI.ShowNotificationBar("Failed to import panel schedule, improper number of columns for double panel.", AppUIController.NotificationType.Error);
                            return;
                        }
                        break;
                    }
                    else if (csvDict[i][0] == "Poles" && polesColStart < 0)
                    {
                        polesColStart = i;
                    }
                }

                // These sets hold CSV row numbers, classified from the Row column of each half.
                HashSet<int> vbRows0 = new HashSet<int>();       // VBs in left grid
                HashSet<int> vbRows1 = new HashSet<int>();       // VBs in right grid
                HashSet<int> grpRows = new HashSet<int>();       // group name rows
                HashSet<int> fillerRows = new HashSet<int>();    // only meaningful in single column grids - all empty columns must come after
                HashSet<int> fillerRows2 = new HashSet<int>();

                HashSet<int> poleDependRows0 = new HashSet<int>();
                HashSet<int> poleDependRows1 = new HashSet<int>();

                // Each CSV row is classified by the trimmed, lower-cased text of its Row cell:
                // "voltagebarrier" marks a VB, a "group:" prefix a group header, and empty text a
                // filler row. Group headers are only looked for in the left half.
                for (int i = 1; i < csvDict[0].Count; i++)
                {
                    string currHeader = StringHelper.TrimWhitespace(csvDict[0][i]).ToLowerInvariant();
                    if (currHeader == "voltagebarrier")
                    {
                        vbRows0.Add(i);
                    }
                    else if (currHeader.StartsWith("group:"))
                    {
                        grpRows.Add(i);
                    }
                    else if (currHeader == "")
                    {
                        fillerRows.Add(i);
                    }
                    // Rows with an empty Poles cell are recorded so type detection can ignore
                    // their empty cells in other columns.
                    if (polesColStart > 0 && csvDict[polesColStart][i] == "")
                    {
                        poleDependRows0.Add(i);
                    }
                    if (doublePanelGridStart > 0)
                    {
                        currHeader = StringHelper.TrimWhitespace(csvDict[doublePanelGridStart][i]).ToLowerInvariant();
                        if (currHeader == "voltagebarrier")
                        {
                            vbRows1.Add(i);
                        }
                        else if (currHeader == "")
                        {
                            fillerRows2.Add(i);
                        }
                        if (polesColStart > 0 && csvDict[polesColStart + doublePanelGridStart][i] == "")
                        {
                            poleDependRows1.Add(i);
                        }
                    }
                }
                // Group panels can be neither double nor contain VBs.
                if (vbRows0.Count > 0 || doublePanelGridStart > 0)
                {
                    if (grpRows.Count > 0)
                    {
                        UI.ShowNotificationBar("Failed to import panel schedule, cannot have double group panel or VBs in group panel.", AppUIController.NotificationType.Error);
                        return;
                    }
                }
                // In a group panel, rows with an empty Row cell are imported as data and counted
                // in type detection, instead of ending the import.
                if (grpRows.Count > 0)
                {
                    fillerRows.Clear();
                }

                PanelSchedule ps = new PanelSchedule();
                // The template grid is only used to match CSV headers to known column definitions.
                // A user-saved column file takes precedence over the shipped one, and built-in
                // defaults are created if neither yields columns.
                EGrid defaultGrid = new EGrid();
                string defaultCols = IXRARIX.Project.Project.Instance.Properties.CommonProductsPath + "UserDefaultPanelColumns.bin";
                if (System.IO.File.Exists(defaultCols) == false)
                {
                    defaultCols = IXRARIX.Project.Project.Instance.Properties.CommonProductsPath + "DefaultPanelColumns.bin";
                }
                LoadColumns(defaultGrid, defaultCols);
                if (defaultGrid.ColumnsCount() <= 0)
                {
                    ps.CreateDefaultColumns(defaultGrid, false);
                }

                // The undo snapshot is taken just before the schedule is first changed;
                // AfterChange below pairs with it.
                var undoBefore = BeforeChange();
                if (schedule == null)
                {
                    schedule = new PanelSchedule();
                }
                // Both grids are replaced with empty ones and bound to the on-screen grids through
                // Tag; a single-panel import also drops any previous right grid.
                schedule.LGrid = new EGrid();
                gridL.PrimaryGrid.Tag = schedule.LGrid;
                if (doublePanelGridStart > 0)
                {
                    schedule.RGrid = new EGrid();
                    gridR.PrimaryGrid.Tag = schedule.RGrid;
                    schedule.DoublePanel = true;
                }
                else
                {
                    schedule.RGrid = null;
                    gridR.PrimaryGrid.Tag = null;
                    schedule.DoublePanel = false;
                }
                schedule.GroupPanel = grpRows.Count > 0;

                // Columns are built from the left half only and mirrored into the right grid, so
                // the right half's headers are never read here. The loop stops before the second
                // Row column.
                for (int i = 0; i < (doublePanelGridStart > 0 ? doublePanelGridStart : csvDict.Count); i++)
                {
                    // Column 0 always becomes the built-in Row column in each grid.
                    if (i == 0 || i == doublePanelGridStart)
                    {
                        schedule.CreateDefaultColumn("Row", schedule.LGrid);
                        if (doublePanelGridStart > 0)
                        {
                            schedule.CreateDefaultColumn("Row", schedule.RGrid);
                        }
                        continue;
                    }
                    // A header that matches a template column reuses that definition only if the
                    // inferred type fits its data type: string always fits, bool needs Checkbox,
                    // the Poles column needs Poles, integer types need integers, and floating
                    // types accept integers or decimals. E.g. a template double column holding
                    // "1.5" matches, while one holding "abc" becomes a new column below.
                    ColInfo col = defaultGrid.GetAllColumns().FirstOrDefault(c => c.headerText == csvDict[i][0]);
                    string colType = DetermineColumnType(csvDict[i], vbRows0, grpRows, fillerRows, poleDependRows0);
                    if (col != null && csvDict[i][0] != "Row") // don't change the row column
                    {
                        bool matchExists = false;
                        if (col.dataType == typeof(string))
                        {
                            matchExists = true;
                        }
                        else if (col.dataType == typeof(bool))
                        {
                            if (colType == "Checkbox")
                            {
                                matchExists = true;
                            }
                        }
                        else if (col.headerText == "Poles")
                        {
                            if (colType == "Poles")
                            {
                                matchExists = true;
                            }
                        }
                        else if (col.dataType == typeof(int) || col.dataType == typeof(uint))
                        {
                            if (colType == "Numbers, Integers")
                            {
                                matchExists = true;
                            }
                        }
                        else if (col.dataType == typeof(double) || col.dataType == typeof(float) || col.dataType == typeof(decimal))
                        {
                            if (colType == "Numbers, Integers" || colType == "Numbers, Decimals")
                            {
                                matchExists = true;
                            }
                        }
                        if (matchExists)
                        {
                            schedule.CreateDefaultColumn(col.headerText, schedule.LGrid);
                            if (doublePanelGridStart > 0)
                            {
                                schedule.CreateDefaultColumn(col.headerText, schedule.RGrid);
                            }
                            continue;
                        }
                    }

                    // Any other column becomes a plain user column: bool for checkbox content and
                    // string for everything else, including unmatched numbers, with a 64-pixel
                    // manual width that the user can resize and move.
                    ColInfo newColInfo = schedule.LGrid.CreateColumn(typeof(ColInfo), colType == "Checkbox" ? typeof(bool) : typeof(string));
                    newColInfo.headerText = csvDict[i][0];
                    newColInfo.minWidth = 64;
                    newColInfo.manualWidth = 64;
                    newColInfo.headerHAlign = EGrid.HorizontalAlignments.Center;
                    newColInfo.headerVAlign = EGrid.VerticalAlignments.Center;
                    newColInfo.defaultHAlign = EGrid.HorizontalAlignments.Left;
                    newColInfo.defaultVAlign = EGrid.VerticalAlignments.Center;
                    newColInfo.sizeMode = EGrid.sizeModes.Manual;
                    newColInfo.userCanResize = true;
                    newColInfo.userCanMove = true;
                    if (colType == "Checkbox")
                    {
                        newColInfo.defaultValue = false;
                    }
                    else
                    {
                        newColInfo.defaultValue = "";
                    }
                    if (doublePanelGridStart > 0)
                    {
                        // The same column is created in the right grid so both halves keep
                        // identical layouts.
                        newColInfo = schedule.RGrid.CreateColumn(typeof(ColInfo), colType == "Checkbox" ? typeof(bool) : typeof(string));
                        newColInfo.headerText = csvDict[i][0];
                        newColInfo.minWidth = 64;
                        newColInfo.manualWidth = 64;
                        newColInfo.headerHAlign = EGrid.HorizontalAlignments.Center;
                        newColInfo.headerVAlign = EGrid.VerticalAlignments.Center;
                        newColInfo.defaultHAlign = EGrid.HorizontalAlignments.Left;
                        newColInfo.defaultVAlign = EGrid.VerticalAlignments.Center;
                        newColInfo.sizeMode = EGrid.sizeModes.Manual;
                        newColInfo.userCanResize = true;
                        newColInfo.userCanMove = true;
                        if (colType == "Checkbox")
                        {
                            newColInfo.defaultValue = false;
                        }
                        else
                        {
                            newColInfo.defaultValue = "";
                        }
                    }
                }

                // The left grid takes CSV columns 0 to doublePanelGridStart-1 and the right grid
                // the rest. Each call gets its own VB and filler sets, and the group set is shared
                // because double panels have none.
                if (doublePanelGridStart > 0)
                {
                    AddRowsDuringImport(csvDict, schedule.LGrid, 0, doublePanelGridStart - 1, vbRows0, grpRows, fillerRows);
                    AddRowsDuringImport(csvDict, schedule.RGrid, doublePanelGridStart, csvDict.Count - 1, vbRows1, grpRows, fillerRows2);
                }
                else
                {
                    AddRowsDuringImport(csvDict, schedule.LGrid, 0, csvDict.Count - 1, vbRows0, grpRows, fillerRows);
                }
                // The finished schedule is stored under the insert drawing and reference IDs
                // before the designer redraws.
                Project.Project.Instance.ProductSchedule.PanelMgr.AddOrSetPanelSchedule(insertDrawID, insertReference.ID, schedule);
                RefreshDesigner();

                AfterChange(undoBefore);
            }
            finally
            {
                EnableEvents = enableEvents;
            }
        }

        /// <summary>
        /// Appends one grid row per CSV data row from columns startX to endX. VB rows become merged
        /// read-only rows, and each run of data rows after a group header becomes a named group.
        /// Cell values are collected first and written only after all rows and groups exist.
        /// </summary>
        private void AddRowsDuringImport(Dictionary<int, Dictionary<int, string>> csvSubsection, EGrid eg, int startX, int endX, HashSet<int> vbRows, HashSet<int> grpRows, HashSet<int> fillerRows)
        {
            uint start = 0;
            string currName = null;
            RowInfo lastNonGroupRow = null;
            Dictionary<(uint, uint), string> to_merge = new Dictionary<(uint, uint), string>();
            // The row count comes from column 0 of the whole CSV for both halves, while each
            // half's row kinds come from the sets passed in.
            for (int i = 1; i < csvSubsection[0].Count; i++)
            {
                // Without groups, the first row with an empty Row cell ends the import and all
                // later rows are dropped.
                if (grpRows.Count <= 0 && fillerRows.Contains(i))
                {
                    break;
                }

                // A group header adds no grid row. It records where the group begins (the row
                // after the last data row, or 0) and its name with "Group: " removed; e.g. data
                // rows 0 and 1 followed by a header give start 2.
                if (grpRows.Contains(i))
                {
                    if (lastNonGroupRow == null)
                    {
                        start = 0;
                    }
                    else
                    {
                        start = lastNonGroupRow.rowIndex + 1;
                    }
                    currName = csvSubsection[startX][i].Replace("Group: ", "");
                    continue;
                }

                // A VB is placed right after the last data row and merged across every column as a
                // single row; a VB that comes before any data row is skipped.
                if (vbRows.Contains(i))
                {
                    if (lastNonGroupRow != null)
                    {
                        RowInfo vbRow = eg.CreateRow();
                        if (!eg.MoveRow(vbRow, lastNonGroupRow.rowIndex + 1))
                        {
                            eg.DeleteRow(vbRow, true);
                        }
                        CellInfo vbCell = eg.GetCell(0, vbRow.rowIndex);
                        vbCell.value = "";
                        eg.MergeCell(vbCell, (uint)eg.ColumnsCount(), 1, out string _, true, true);
                        vbRow.additionalInfo.Add("Voltage Barrier", true);
                        vbRow.readOnly = true;
                    }
                    continue;
                }

                RowInfo currRow = eg.CreateRow();
                // CSV column j goes to grid column j - startX, so the right half's Row column
                // lands in column 0 of the right grid; null cells are left out.
                for (int j = startX; j <= endX; j++)
                {
                    if (csvSubsection[j][i] != null)
                    {
                        to_merge.Add(((uint)(j - startX), currRow.rowIndex), csvSubsection[j][i]);
                    }
                }
                lastNonGroupRow = currRow;
                // The open group closes when the next CSV row is a group header or this is the
                // last row, and it spans start through the current row; e.g. start 2 and current
                // row 4 give 3 rows.
                if (currName != null)
                {
                    if (i == csvSubsection[0].Count - 1 || grpRows.Contains(i + 1))
                    {
                        GroupInfo newGrp = eg.GroupRows(start, currRow.rowIndex - start + 1, out string _, typeof(PanelGroupInfo));
                        if (newGrp != null)
                        {
                            newGrp.name = currName;
                        }
                        currName = null;
                    }
                }
            }
            // A cell whose value is still null after setting takes its column's default, such as
            // false for checkbox columns.
            foreach ((uint x, uint y) in to_merge.Keys)
            {
                eg.SetCellValue(x, y, to_merge[(x, y)], true);
                CellInfo cell = eg.GetCell(x, y);
                if (cell != null && cell.value == null)
                {
                    ColInfo col = eg.GetColumn(x);
                    cell.value = col.defaultValue;
                }
            }
        }
        /// <summary>
        /// Classifies a column by its data cells and returns the first that holds of Checkbox,
        /// Poles, integers, decimals, else Text. A header-only column is Text, but one whose data
        /// cells are all skipped returns Checkbox because every flag stays true.
        /// </summary>
        private string DetermineColumnType(Dictionary<int, string> colValues, HashSet<int> vbRows, HashSet<int> grpRows, HashSet<int> fillerRows, HashSet<int> poleDependRows)
        {
            if (colValues.Count <= 1)
            {
                return "Text";
            }
            bool onlyCheckboxes = true;
            bool onlyInts = true;
            bool onlyPoles = true;
            bool onlyDecimals = true;
            for (int i = 1; i < colValues.Count; i++)
            {
                if (vbRows.Contains(i) || grpRows.Contains(i) || fillerRows.Contains(i))
                {
                    continue;
                }
                // In rows with no pole value an empty cell is expected and says nothing about the
                // column's type.
                if (poleDependRows.Contains(i) && colValues[i] == "")
                {
                    continue;
                }

                string cellVal = StringHelper.TrimWhitespace(colValues[i].ToLowerInvariant());
                // "true" and "false" match in any case and keep only the checkbox option open.
                if (cellVal == "true" || cellVal == "false")
                {
                    onlyInts = false;
                    onlyPoles = false;
                    onlyDecimals = false;
                    continue;
                }
                onlyCheckboxes = false;
                bool hasDecimal = false;
                bool stringIsInvalid = false;
                bool hasMinus = false;
                // The scan runs on the untrimmed text and allows digits, at most one '.' or ',',
                // and a single '-' in first place. Any other character, including a space, makes
                // the cell text; e.g. "-2" is an integer, "1,5" a decimal, and "1.2.3" or " 4" are
                // text.
                foreach (char c in colValues[i])
                {
                    if (c == '.' || c == ',')
                    {
                        if (hasDecimal)
                        {
                            stringIsInvalid = true;
                            break;
                        }
                        hasDecimal = true;
                    }
                    else if (c == '-')
                    {
                        if (hasMinus || colValues[i][0] != '-')
                        {
                            stringIsInvalid = true;
                            break;
                        }
                        hasMinus = true;
                    }
                    else if (!Char.IsDigit(c))
                    {
                        stringIsInvalid = true;
                        break;
                    }
                }
                if (stringIsInvalid)
                {
                    onlyInts = false;
                    onlyDecimals = false;
                    onlyPoles = false;
                }
                else if (hasDecimal)
                {
                    onlyInts = false;
                    onlyPoles = false;
                }
                else if (hasMinus || StringHelper.IntFromDirtyString(cellVal) > 3)
                {
                    onlyPoles = false;
                }
            }
            if (onlyCheckboxes)
            {
                return "Checkbox";
            }
            else if (onlyPoles && colValues[0] == "Poles")
            {
                return "Poles";
            }
            else if (onlyInts)
            {
                return "Numbers, Integers";
            }
            else if (onlyDecimals)
            {
                return "Numbers, Decimals";
            }
            else
            {
                return "Text";
            }

        }

        /// <summary>
        /// Builds the whole CSV in memory and writes it once, reporting the result in the
        /// notification bar. The header line holds the left headers followed by the right ones,
        /// with a line break after the last header.
        /// </summary>
        private void ExportToCSV(string filename)
        {
            string outputFile = "";
            if (schedule.LGrid != null)
            {
                EGrid eg = schedule.LGrid;
                for (uint i = 0; i < eg.ColumnsCount(); i++)
                {
                    ColInfo col = eg.GetColumn(i);
                    ExportAddCell(col.headerText, ref outputFile, (i == eg.ColumnsCount() - 1 && schedule.RGrid == null) ? "\r\n" : ",");
                }
            }
            if (schedule.RGrid != null)
            {
                EGrid eg = schedule.RGrid;
                for (uint i = 0; i < eg.ColumnsCount(); i++)
                {
                    ColInfo col = eg.GetColumn(i);
                    ExportAddCell(col.headerText, ref outputFile, (i == eg.ColumnsCount() - 1) ? "\r\n" : ",");
                }
            }
            // Each grid has its own row index, and each pass writes one CSV line holding at most
            // one item from each grid until both run out. rightGroup remembers the last group
            // written for the left grid and leftGroup the last for the right grid.
            uint leftGridIndex = 0;
            uint rightGridIndex = 0;
            uint rightGroup = 0;
            uint leftGroup = 0;
            bool done = false;
            while (!done)
            {
                RowInfo lr = schedule.LGrid.GetRow(leftGridIndex);
                RowInfo rr = null;
                if (schedule.RGrid != null)
                {
                    rr = schedule.RGrid.GetRow(rightGridIndex);
                }
                if (lr == null && rr == null)
                {
                    done = true;
                    break;
                }
                if (lr != null)
                {
                    // A row that starts a new group gets its group header written instead, and the
                    // index is not advanced, so the row itself goes on the next line.
                    if (lr.groupID > 0 && lr.groupID != rightGroup)
                    {
                        rightGroup = lr.groupID;
                        GroupInfo grp = schedule.LGrid.GetGroup(lr.groupID);
                        ExportGroupHeader(grp, ref outputFile, LGrid);
                    }
                    else
                    {
                        ExportRow(lr, ref outputFile, LGrid, RGrid == null );
                        leftGridIndex++;
                        // When the right grid has run out, its half is padded: the left part
                        // already ends with a comma, so a 4-column right grid adds 3 commas and
                        // the line break.
                        if (rr == null && RGrid != null)
                        {
                            for (int i = 1; i < RGrid.ColumnsCount(); i++)
                            {
                                outputFile += ",";
                            }
                            outputFile += "\r\n";
                        }
                    }
                }
                else if (rr != null)
                {
                    // When the left grid has run out, one comma per left column leaves the left
                    // fields empty.
                    for (int i = 1; i <= LGrid.ColumnsCount(); i++)
                    {
                        outputFile += ",";
                    }
                }
                if (rr != null)
                {
                    if (rr.groupID > 0 && rr.groupID != leftGroup)
                    {
                        leftGroup = rr.groupID;
                        GroupInfo grp = schedule.RGrid.GetGroup(rr.groupID);
                        ExportGroupHeader(grp, ref outputFile, RGrid);
                    }
                    else
                    {
                        ExportRow(rr, ref outputFile, RGrid, true);
                        rightGridIndex++;
                    }
                }
            }
            // The narrower catches must come before IOException because PathTooLongException and
            // DirectoryNotFoundException derive from it.
            try
            {
                System.IO.File.WriteAllText(filename, outputFile);
                UI.ShowNotificationBar("Successfully exported panel schedule", AppUIController.NotificationType.Information);
            }
            catch (PathTooLongException)
            {
                UI.ShowNotificationBar("Failed to export panel schedule, file name too long", AppUIController.NotificationType.Error);
            }
            catch (DirectoryNotFoundException)
            {
                UI.ShowNotificationBar("Failed to export panel schedule, file directory not found", AppUIController.NotificationType.Error);
            }
            catch (IOException)
            {
                UI.ShowNotificationBar("Failed to export panel schedule, please verify the file you are attempting to save is not currently in use", AppUIController.NotificationType.Error);
            }
            catch (UnauthorizedAccessException)
            {
                UI.ShowNotificationBar("Failed to export panel schedule, visual controls in not authorized to modify the selected file", AppUIController.NotificationType.Error);
            }
            catch
            {
                UI.ShowNotificationBar("Failed to export panel schedule", AppUIController.NotificationType.Error);
            }
        }

        /// <summary>
        /// Writes one grid row's fields. lastRow ends the line; otherwise the row ends with a comma
        /// so the right grid can continue on the same line.
        /// </summary>
        private void ExportRow(RowInfo row, ref string csvString, EGrid grid, bool lastRow)
        {
            int polesForRow = PanelSchedule.DetermineRowPoleNumber(grid, row.rowIndex);
            bool containsPolesCol = grid.GetAllColumns().FirstOrDefault(x => x is PolesColInfo) != null;

            // A VB row is written as "Voltage Barrier" in the first field with the rest empty,
            // keeping the field count.
            if (PanelSchedule.RowIsVB(row))
            {
                ExportAddCell("Voltage Barrier", ref csvString, ",");
                for (int i = 2; i <= grid.ColumnsCount(); i++)
                {
                    if (lastRow && i == grid.ColumnsCount())
                    {
                        csvString += "\r\n";
                    }
                    else
                    {
                        csvString += ",";
                    }
                }
            }
            else
            {
                for (int i = 0; i < grid.ColumnsCount(); i++)
                {
                    string cellVal = "";
                    CellInfo ci = grid.GetCell((uint)i, row.rowIndex);
                    if (ci != null)
                    {
                        // A read-only cell is blanked only when the grid has a Poles column and
                        // the row has no poles; otherwise its displayed text is written.
                        if (!ci.readOnly || !containsPolesCol || polesForRow > 0)
                        {
                            cellVal = ci.DisplayedText();
                        }
                    }
                    ExportAddCell(cellVal, ref csvString, (i == grid.ColumnsCount() - 1 & lastRow) ? "\r\n" : ",");
                }
            }
        }
        /// <summary>
        /// Writes "Group: name", using "Unnamed" when the name is missing or blank, followed by
        /// empty fields for the other columns. The line ends only when this grid comes last on it,
        /// meaning the right grid or the only grid.
        /// </summary>
        private void ExportGroupHeader(GroupInfo grp, ref string csvString, EGrid grid)
        {
            string grpName = "Unnamed";
            if (grp != null && !String.IsNullOrWhiteSpace(grp.name))
            {
                grpName = grp.name;
            }
            bool useThisGrid = grid == RGrid || RGrid == null;
            ExportAddCell($"Group: {grpName}", ref csvString, (grid.ColumnsCount() <= 1 & useThisGrid) ? "\r\n" : ",");
            for (int i = 2; i <= grid.ColumnsCount(); i++)
            {
                if (useThisGrid && i == grid.ColumnsCount())
                {
                    csvString += "\r\n";
                }
                else
                {
                    csvString += ",";
                }
            }
        }

        /// <summary>
        /// Values containing a quote or comma are wrapped in quotes with inner quotes doubled, e.g.
        /// 5" becomes "5"""; null or empty writes only the separator.
        /// </summary>
        private void ExportAddCell(string cellValue, ref string csvString, string endingStr)
        {
            if (String.IsNullOrEmpty(cellValue))
            {
                csvString += endingStr;
            }
            else if (cellValue.Contains("\"") || cellValue.Contains(","))
            {
                string safeCellValue = cellValue.Replace("\"", "\"\"");
                csvString += "\"" + safeCellValue + "\"" + endingStr;
            }
            else
            {
                csvString += cellValue + endingStr;
            }
        }

        /// <summary>
        /// Holds a column header, a type name and a list of values.
        /// </summary>
        private class PreservedColumn
        {
            public string Header;
            public string ColType;
            public List<object> Values = new List<object>();
        }
        
        #region Preserved Functions

        /// <summary>
        /// Releases the designer's component container, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Sets up the split container and a hidden button that fills the left pane of splitMain
        /// and calls btnCreatePanel_Click when clicked, plus the merge and selection modes of both
        /// grids.
        /// </summary>
        private void InitializeComponent()
        {
            this.split = new System.Windows.Forms.SplitContainer();
            this.btnCreatePanel = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.gridL.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridL.PrimaryGrid.CellMergeMode =
    DevComponents.DotNetBar.SuperGrid.CellMergeMode.SingleRowAndColumn;
            this.gridL.PrimaryGrid.InitialSelection =
    DevComponents.DotNetBar.SuperGrid.RelativeSelection.OddRow;

            this.gridR.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridR.PrimaryGrid.CellMergeMode =
   DevComponents.DotNetBar.SuperGrid.CellMergeMode.SingleRowAndColumn;
            this.gridR.PrimaryGrid.InitialSelection =
    DevComponents.DotNetBar.SuperGrid.RelativeSelection.OddRow;

            ((System.ComponentModel.ISupportInitialize)(this.split)).BeginInit();
            this.split.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitMain
            // 
            // 
            // splitMain.Panel1
            // 
            this.splitMain.Panel1.Controls.Add(this.btnCreatePanel);
            this.splitMain.Size = new System.Drawing.Size(1827, 965);
            this.splitMain.SplitterDistance = 905;
            // 
            // gridL
            // 
            this.gridL.Size = new System.Drawing.Size(905, 965);
            // 
            // gridR
            // 
            this.gridR.Size = new System.Drawing.Size(917, 965);
            // 
            // split
            // 
            this.split.Location = new System.Drawing.Point(248, 295);
            this.split.Name = "split";
            // 
            // split.Panel1
            // 
            this.split.Panel1.AutoScroll = true;
            // 
            // split.Panel2
            // 
            this.split.Panel2.AutoScroll = true;
            this.split.Size = new System.Drawing.Size(711, 343);
            this.split.SplitterDistance = 354;
            this.split.TabIndex = 23;
            // 
            // btnCreatePanel
            // 
            this.btnCreatePanel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCreatePanel.ColorTable = DevComponents.DotNetBar.eButtonColor.MagentaWithBackground;
            this.btnCreatePanel.Dock = DockStyle.Fill;
            this.btnCreatePanel.Location = new System.Drawing.Point(0, 0);
            this.btnCreatePanel.Name = "btnCreatePanel";
            this.btnCreatePanel.Size = new System.Drawing.Size(905, 965);
            this.btnCreatePanel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCreatePanel.TabIndex = 1;
            this.btnCreatePanel.Text = "No panel schedule currently exists for this product.  Click here to create a panel schedule.";
            this.btnCreatePanel.Visible = false;
            this.btnCreatePanel.Click += new System.EventHandler(this.btnCreatePanel_Click);
            // 
            // PanelDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1827, 965);
            this.Controls.Add(this.split);
            this.Margin = new System.Windows.Forms.Padding(3, 3, 3, 3);
            this.Name = "PanelDesigner";
            this.Text = "PanelDesigner";
            this.Controls.SetChildIndex(this.split, 0);
            this.Controls.SetChildIndex(this.splitMain, 0);
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.split)).EndInit();
            this.split.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
