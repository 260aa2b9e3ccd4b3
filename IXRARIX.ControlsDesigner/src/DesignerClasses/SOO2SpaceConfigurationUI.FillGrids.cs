/*
 * Loads the project's SOO2 configurations into the main grid and its notes into the notes grid,
 * and carries out the row and cell commands that change them: add, delete, copy and clear. Each
 * grid row's Tag holds a configuration ID or a note key, and the scroll helpers use that Tag to
 * find a row again after a refill. Commands that edit data switch EnableEvents off while they
 * work, call BeforeChange before the edit and pass its result to AfterChange, and then call
 * FillPanel, because the grid is rebuilt from the manager rather than patched in place. The add
 * and copy paths stop at 500 configurations.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.Common.WindowsControls;
using IXRARIX.OpenGLDesigner;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.ControlsDesigner.Properties;
using IXRARIX.Common;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.ControlsDesigner;
using DevComponents.DotNetBar.SuperGrid.Style;
using static IXRARIX.Project.SOO2DataManager;
using IXRARIX.ProductSelection;
using System.Xml.Linq;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    using IXRARIX.CADImportExport;

    public partial class SOO2SpaceConfigurationUI : UserControl
    {
        /// <summary>
        /// Rebuilds every row of the main grid from the SOO2 manager. Each row holds, in order, the
        /// label cell, the name cell, one cell for each custom column, then the notes and narrative
        /// cells when those columns are visible. The widths of the notes and narrative columns are
        /// then sized from the widest text that was measured.
        /// </summary>
        public void FillPanel()
        {
            if (this.mainGrid != null && Project.Project.Instance.SOO2Manager != null)
            {
                var pg = this.mainGrid.PrimaryGrid;
                // Updates are suspended before the null check, so the early return must still call
                // EndUpdates to keep the pair balanced.
                ControlHelper.BegingUpdates(this.mainGrid);
                if(pg == null)
                {
                    ControlHelper.EndUpdates(this.mainGrid);
                    return;
                }

                BuildGrid();

                // colName holds the Narrative column, and its width comes from maxWidthName, which
                // is measured from narrative text.
                var colName = pg.Columns["Narrative"];
                var colNotes = pg.Columns["Notes"];

                var font = this.mainGrid.Font;

                // With no configurations the grid keeps only what BuildGrid produced, and neither
                // column width is changed.
                if (Project.Project.Instance.SOO2Manager.configurationCount > 0)
                {
                    List<SOO2Configuration> configs = null;
                    // The sort key follows what the user can see: the label when the label column
                    // is shown, otherwise the display text.
                    if (Project.Project.Instance.SOO2Manager.columnLabelVisible)
                    {
                        configs = Common.StringHelper.sortCollectionByProperty(Project.Project.Instance.SOO2Manager.GetAllConfigurations(), "label", false, true);
                    }
                    else
                    {
                        configs = Common.StringHelper.sortCollectionByProperty(Project.Project.Instance.SOO2Manager.GetAllConfigurations(), "displayText", false, false);
                    }

                    // Row headers number the rows from 1 in sorted order. They are display
                    // positions, not configuration IDs.
                    int count = 1;
                    // 36 is the smallest width either measured column can get, however short its
                    // text.
                    double maxWidthNotes = 36;
                    double maxWidthName = 36;
                    foreach (SOO2Configuration config in configs)
                    {
                        //draw label and displayText for each row
                        var newRow = new GridRow();
                        // ScrollToSelectedRow finds a row again by this configuration ID.
                        newRow.Tag = config.ID;
                        newRow.RowHeaderText = count.ToString();
                        count++;
                        GridCell labelCell = new GridCell(StringHelper.RemoveLineBreaks(config.label));
                        newRow.Cells.Add(labelCell);
                        GridCell nameCell = new GridCell(StringHelper.RemoveLineBreaks(config.displayText));
                        // A configuration with no assigned rooms still gets a row, but its name
                        // cell shows a warning icon with tooltip text.
                        if (Project.Project.Instance.SOO2Manager.GetAssignedRooms(config).Count == 0)
                        {
                            nameCell.InfoText = "There are no rooms assigned to this SOO";
                            nameCell.InfoImage = warningIcon;
                        }
                        newRow.Cells.Add(nameCell);

                        //parse each custom column in the row from columns in the config
                        foreach (var cItem in pg.Columns)
                        {
                            var col = cItem as GridColumn;
                            if (col != null && col.Tag != null)
                            {
                                string cLabel = col.Tag as string;
                                if (cLabel == "label")
                                    continue;
                                if (cLabel != null)
                                {
                                    SOO2Column soo2col = Project.Project.Instance.SOO2Manager.GetColumn(cLabel);
                                    if (soo2col != null)
                                    {
                                        object cValue = config.GetCellValue(soo2col);
                                        // A missing value still adds an empty cell, so the cells
                                        // that follow keep their column positions.
                                        if (cValue == null)
                                        {
                                            GridCell valueCell = new GridCell();
                                            newRow.Cells.Add(valueCell);
                                            continue;
                                        }

                                        if (soo2col.columnType == typeof(SOO2DataManager.TimeOfDayEntry))
                                        {
                                            // A time-of-day column that holds a value of some
                                            // other type shows an empty string instead of the raw
                                            // value.
                                            if (cValue is SOO2DataManager.TimeOfDayEntry)
                                            {
                                                var enty = (SOO2DataManager.TimeOfDayEntry)cValue;
                                                GridCell valueCell = new GridCell(enty.ToString());
                                                newRow.Cells.Add(valueCell);
                                            }
                                            else
                                            {
                                                GridCell valueCell = new GridCell("");
                                                newRow.Cells.Add(valueCell);
                                            }

                                            
                                            
                                        }
                                        else if (soo2col.columnType == typeof(string))
                                        {
                                            GridCell valueCell = new GridCell(StringHelper.RemoveLineBreaks(cValue as string));
                                            newRow.Cells.Add(valueCell);
                                        }
                                        else if (soo2col.columnType == typeof(SOO2DataManager.SOOColor)) //special case
                                        {
                                            // A colour value is unwrapped to its Color, so the
                                            // cell holds the colour itself rather than the wrapper
                                            // object.
                                            GridCell valueCell = new GridCell(((SOO2DataManager.SOOColor)cValue).Color);
                                            newRow.Cells.Add(valueCell);
                                        }
                                        else
                                        {
                                            // Any other column type passes its value to the cell
                                            // unchanged.
                                            GridCell valueCell = new GridCell(cValue);
                                            newRow.Cells.Add(valueCell);
                                        }
                                    }
                                }
                            }
                        }

                        if (Project.Project.Instance.SOO2Manager.columnNotesVisible) // notes column
                        {
                            string noteString = null;
                            GridCell nCell;
                            // Only non-empty notes are measured, so rows without notes never widen
                            // the notes column.
                            if (string.IsNullOrEmpty(config.configurationNote))
                            {
                                noteString = "";
                            }
                            else
                            {
                                noteString = StringHelper.RemoveLineBreaks(config.configurationNote);
                                using (Graphics g = this.CreateGraphics()) // measure width of the string
                                {
                                    SizeF size = g.MeasureString(noteString, font);
                                    // 16 pixels are added to the measured text width as padding.
                                    // For example, a note measuring 100.4 px gives 116.4, which
                                    // replaces the 36 floor.
                                    double cellWidth = Convert.ToDouble(size.Width) + 16;
                                    if (maxWidthNotes < cellWidth)
                                    {
                                        maxWidthNotes = cellWidth;
                                    }
                                }
                            }
                            nCell = new GridCell(noteString);
                            newRow.Cells.Add(nCell);
                        }


                         if (Project.Project.Instance.SOO2Manager.columnNarrativesVisible) // narrative column
                        {

                            string narrativeString = null;
                            // A configuration with no narrative of its own shows the narrative
                            // that the manager generates for it.
                            if (string.IsNullOrEmpty(config.configurationNarrative))
                            {
                                narrativeString = Project.Project.Instance.SOO2Manager.GetNarrative(config);
                            }
                            else
                            {
                                narrativeString = config.configurationNarrative;
                            }
                            GridCell cCell;
                            using (Graphics g = this.CreateGraphics()) // measure width of the string
                            {
                                SizeF size = g.MeasureString(narrativeString, font);
                                double cellWidth = Convert.ToDouble(size.Width) + 16;
                                if (maxWidthName < cellWidth)
                                {
                                    maxWidthName = cellWidth;
                                }
                            }
                            cCell = new GridCell(narrativeString);
                            // The lock image marks a generated narrative. A narrative the user
                            // entered gets the spacer image instead.
                            if(string.IsNullOrEmpty(config.configurationNarrative))
                                cCell.CellStyles.Default.Image = Resources.lock_16;
                            else
                                cCell.CellStyles.Default.Image = Resources.spacer16;

                            newRow.Cells.Add(cCell);
                        }
                        pg.Rows.Add(newRow);
                    }

                    //column width should be based on text
                    if (colNotes != null)
                    {
                        // Both widths are capped at 512. A note measuring 700 px gives 716, which
                        // becomes 512; a 26 px result stays at the 36 floor.
                        colNotes.Width = (int)Math.Round(Math.Min(512, maxWidthNotes));
                    }
                    if (colName != null)
                    {
                        colName.Width = (int)Math.Round(Math.Min(512, maxWidthName));
                    }
                }

                ControlHelper.EndUpdates(this.mainGrid);
            }
        }

        /// <summary>
        /// The selection helper returns a set, so a row with several selected cells is counted
        /// once.
        /// </summary>
        public int GetSelectionRowCount()
            {
                //count rows with selection
                return GetAllRowsWithSelectedCells().Count;
            }

            public int GetSelectionCellCount()
            {
                //count selected cells
                return this.mainGrid.GetSelectedCells().Count;
            }

            /// <summary>
            /// A null copy buffer means nothing has been copied, so the count is 0.
            /// </summary>
            public int GetCopiedCellCount()
            {
                if(copiedCells == null)
                    return 0;
                return copiedCells.Count();
            }

            /// <summary>
            /// Rebuilds the notes grid as one row per note, sorted by key, followed by a blank row.
            /// Events stay off during the refill, and their earlier state is restored on both
            /// exits.
            /// </summary>
            public void FillNotes()
            {
                if (this.notesGrid != null)
                {
                    var oldEnableEvents = EnableEvents;
                    EnableEvents = false;

                    ControlHelper.BegingUpdates(this.notesGrid);
                    var pg = this.notesGrid.PrimaryGrid;
                    if (pg == null)
                    {
                        ControlHelper.EndUpdates(this.notesGrid);

                        EnableEvents = oldEnableEvents;
                        return;
                    }

                    // The old rows are removed even when there is no manager, which leaves the
                    // grid empty with no blank row.
                    pg.Rows.Clear();
                    if (Project.Project.Instance.SOO2Manager != null)
                    {
                        var notes = Project.Project.Instance.SOO2Manager.GetAllNotes();
                        if (notes != null)
                        {
                            // The keys are copied to a list and sorted so that the rows appear in
                            // key order.
                            var noteKeys = notes.Keys.ToList();
                            noteKeys.Sort();
                            foreach (var noteKey in noteKeys)
                            {
                                var newRow = new GridRow();
                                var codeCell = new GridCell();
                                codeCell.Value = noteKey;
                                // ScrollToSelectedNoteRow finds the row again by this key.
                                newRow.Tag = noteKey;
                                newRow.Cells.Add(codeCell);

                                var noteCell = new GridCell();
                                noteCell.Value = notes[noteKey];
                                newRow.Cells.Add(noteCell);

                                pg.Rows.Add(newRow);
                            }
                        }

                        //add final blank comment
                        AddBlankNoteRow();
                    }

                    ControlHelper.EndUpdates(this.notesGrid);

                    EnableEvents = oldEnableEvents;
                }
            }

            /// <summary>
            /// Makes active, and scrolls to, the row whose Tag equals the given configuration ID. A
            /// value of -1 or less does nothing.
            /// </summary>
            public void ScrollToSelectedRow(int scrollToRow)
            {
                if(scrollToRow > -1 && this.mainGrid != null && this.mainGrid.PrimaryGrid != null && this.mainGrid.PrimaryGrid.Rows != null)
                {
                    foreach(GridElement element in this.mainGrid.PrimaryGrid.Rows)
                    {
                        var row = element as GridRow;
                        if(row != null)
                        {
                            object tag = row.Tag;
                            if(tag is int)
                            {
                                var cfgId = (int)tag;
                                if(cfgId == scrollToRow)
                                {
                                    //select row
                                    this.mainGrid.PrimaryGrid.SetActiveRow(row);

                                    //scroll to row
                                    this.mainGrid.VScrollOffset = row.Index * rowHeight - (row.Index > 0 ? 1 : 0);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Selects the note row whose key matches, selects its cell at colIndex, and scrolls
            /// the notes grid to it. Any existing selection is cleared first, even when no row
            /// matches.
            /// </summary>
            public void ScrollToSelectedNoteRow(string scrollToRow, int colIndex = 0)
            {
                NotesGridDeselectAll();
                if(scrollToRow != null && this.notesGrid != null && this.notesGrid.PrimaryGrid != null && this.notesGrid.PrimaryGrid.Rows != null)
                {
                    var height = 0;

                    foreach(GridElement element in this.notesGrid.PrimaryGrid.Rows)
                    {
                        var row = element as GridRow;
                        if(row != null)
                        {
                            //increment total height of rows to final position
                            height += row.Bounds.Height;

                            var tag = row.Tag as string;
                            if(tag == scrollToRow)
                            {
                               
                                //select row 
                                this.notesGrid.PrimaryGrid.SetActiveRow(row);

                                //select name cell
                                this.notesGrid.PrimaryGrid.Select(row.Cells[colIndex]);

                                //scroll to row
                                this.notesGrid.VScrollOffset = height - (row.Index > 0 ? 1 : 0);
                            }
                        }
                    }
                }
            }

            //cache vertical headers in dictionary
            public Bitmap GetHeaderBitmap(string headerText, Color color, int width = 36, int height = 192) 
            {
                // Returns a bitmap with the header text drawn vertically on a solid background,
                // cached by text and colour. The dictionary is created on first use.
                if (this.columnHeaderTextImages == null)
                {
                    this.columnHeaderTextImages = new Dictionary<HeaderImageKey, Bitmap>();
                }

                HeaderImageKey key = new HeaderImageKey(headerText, color);
                // A cached entry is dropped if it is null, returned if its size equals the
                // requested size, and otherwise disposed and replaced. The cache therefore owns
                // the bitmaps it holds.
                if(this.columnHeaderTextImages.Keys.Contains(key))
                {
                    if(this.columnHeaderTextImages[key] == null)
                    {
                        this.columnHeaderTextImages.Remove(key);
                    }
                    else if(this.columnHeaderTextImages[key].Size.Width == width && this.columnHeaderTextImages[key].Size.Height == height)
                    {
                        return this.columnHeaderTextImages[key];
                    }
                    else
                    {
                        Bitmap cached = this.columnHeaderTextImages[key];
                        this.columnHeaderTextImages.Remove(key);
                        cached.Dispose();
                    }
                }

                // Each side is clamped between twice the font size and 1000. For example, with a
                // 8.25 pt font the minimum is 16.5, which rounds to 16 under the default
                // midpoint-to-even rounding, so a width of 10 becomes 16.
                int actualWidth = width;
                int actualHeight = height;
                if(width < (this.mainGrid.Font.Size*2.0f))
                {
                    actualWidth = (int)(Math.Round(this.mainGrid.Font.Size * 2.0f));
                }
                else if(width > 1000)
                {
                    actualWidth = 1000;
                }
                if(height < (this.mainGrid.Font.Size*2.0f))
                {
                    actualHeight = (int)(Math.Round(this.mainGrid.Font.Size * 2.0f));
                }
                else if(height > 1000)
                {
                    actualHeight = 1000;
                }

                Bitmap bmp = new Bitmap(actualWidth, actualHeight);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    System.Drawing.SolidBrush drawBrush = new System.Drawing.SolidBrush(Project.Project.Instance.settings.FontColor);
                    System.Drawing.StringFormat strFmt = new System.Drawing.StringFormat();
                    strFmt.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;

                    g.Clear(color);
                    // After the 270° rotation the x axis points up the bitmap. Drawing at x =
                    // -height therefore starts the text at the bottom edge, and the y value
                    // centres the text across the width, moved 3 px toward the edge.
                    g.RotateTransform(270f);
                    g.DrawString(headerText, this.mainGrid.Font, drawBrush, -height, (width/2) - (g.MeasureString(headerText, this.mainGrid.Font).Height/2) - 3, strFmt);
                    drawBrush.Dispose();
                }

                // The new bitmap is stored under the key, replacing any entry removed above, and
                // that same instance is returned.
                this.columnHeaderTextImages[key] = bmp;
                return bmp;
            }

            /// <summary>
            /// Opens the add-row dialog and, on OK, creates a named configuration. The grid is then
            /// refilled and scrolled to the new row, and the designer's buttons are refreshed.
            /// </summary>
            public void ShowAddRowDialog()
            {
                if (Project.Project.Instance.SOO2Manager != null && this.mainGrid != null && this.designer != null)
                {
                    if(this.mainGrid.PrimaryGrid == null)
                    {
                        return;
                    }
                    if(this.mainGrid.PrimaryGrid.Columns == null)
                    {
                        return;
                    }
                    if(this.mainGrid.PrimaryGrid.Columns.Count <= 0)
                    {
                        return;
                    }
                    // The limit is checked before the dialog opens. At 500 configurations the user
                    // gets a warning and nothing more happens.
                    if(Project.Project.Instance.SOO2Manager.configurationCount >= 500)
                    {
                        appUi.ShowMessageBox("Cannot Add Configuration",
                        string.Format("The project cannot have more than {0} configurations.", 500), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // The copy buffer is cleared before the add, so cells copied earlier are no
                    // longer available to paste.
                    ClearCopyCellSelection();

                    using (frmSOO2AddRow addRowForm = new frmSOO2AddRow())
                    {
                        if (addRowForm.ShowForm(Project.Project.Instance.SOO2Manager) == DialogResult.OK)
                        {
                            // The undo state is captured before CreateConfiguration so that
                            // AfterChange can record the addition.
                            var undoAction = BeforeChange();

                            //disable events to prevent refills
                            var oldEnableEvents = EnableEvents;
                            EnableEvents = false;

                            SOO2Configuration newRow = Project.Project.Instance.SOO2Manager.CreateConfiguration(addRowForm.rowName);
                            if(newRow == null)
                            {
                                EnableEvents = oldEnableEvents;
                                return;
                            }

                            // The refill runs while events are still off. Events are switched back
                            // on only after the grid has been rebuilt and the new row brought into
                            // view.
                            FillPanel();
                            ScrollToSelectedRow(newRow.ID);

                            EnableEvents = oldEnableEvents;

                            AfterChange(undoAction);

                            //enable/disable buttons
                            SOO2Designer soo2Designer = this.designer as SOO2Designer;
                            if(soo2Designer != null)
                            {
                                soo2Designer.RefreshButtons();
                            }
                        }
                    }
                }
            }
            
            /// <summary>
            /// Removes the configuration behind every row that has a selected cell, records the
            /// change for undo, and then refills the grid.
            /// </summary>
            public void DeleteSelectedRows()
            {
                //get selected indices
                HashSet<int> indices = GetAllRowsWithSelectedCells();
              
                if(indices.Count > 0)
                {
                    var undoAction = BeforeChange();
                    
                    //disable events to prevent refills
                    var oldEnableEvents = EnableEvents;
                    EnableEvents = false;

                    int lowestCodeChar = int.MaxValue;
                    int curLabel = 0;
                    // The set holds configuration IDs, the same values stored in each row's Tag.
                    foreach ( int id in indices)
                    {
                        var config = Project.Project.Instance.SOO2Manager.GetConfiguration(id);
                        if(config != null)
                        {
                            curLabel = StringHelper.ConvertFromAlpha(config.label);
                            if(curLabel > 0 && curLabel < lowestCodeChar)
                            {
                                lowestCodeChar = curLabel;
                            }
                        }

                        //remove from view data
                        Project.Project.Instance.SOO2Manager.RemoveConfiguration(id);
                    }
                    EnableEvents = oldEnableEvents;

                    // Here AfterChange runs before the refill, and FillPanel runs with events back
                    // on.
                    AfterChange(undoAction);
                    FillPanel();
                }
            }

            /// <summary>
            /// Clears each selected cell as one undo step, then clears the grid selection and the
            /// copy buffer.
            /// </summary>
            public void ClearSelectedCells()
            {
                //use selected cells
                HashSet<GridCell> cells = GetAllSelectedCells(false, true, true);
                
                if(cells.Count > 0)
                {
                    var oldEnableEvents = EnableEvents;
                    EnableEvents = false;

                    var undoAction = BeforeChange();

                    bool narrativeChange = false;

                    foreach (var cell in cells)
                    {
                        // ClearCell returns true when a cell that affects column sizing changed.
                        // The sizes are then recalculated once after the loop rather than once per
                        // cell.
                        if(ClearCell(cell))
                            narrativeChange = true;
                    }

                    if(narrativeChange)
                        RecalcNotesColSize();
                    
                    EnableEvents = oldEnableEvents;

                    AfterChange(undoAction);

                    GridDeselectAll();
                    ClearCopyCellSelection();
                }
            }
            
            /// <summary>
            /// Copies the configuration of each selected row under a new unique name of the form
            /// "base (n)" and a new unique label, then refills the grid. The whole batch is one
            /// undo step.
            /// </summary>
            public void CopySelectedRows()
            {
                //get selected indices
                HashSet<int> indices = GetAllRowsWithSelectedCells();
                
                if(indices.Count > 0)
                {
                    var undoAction = BeforeChange();
                    
                    //disable events to prevent refills
                    var oldEnableEvents = EnableEvents;
                    EnableEvents = false;

                    foreach (int ind in indices)
                    {
                        // The limit is checked before each copy. Copies made before the limit is
                        // reached are kept, and the warning is shown once because the loop then
                        // stops.
                        if(Project.Project.Instance.SOO2Manager.configurationCount >= 500)
                        {
                            appUi.ShowMessageBox("Cannot Copy Configurations",
                            string.Format("The project cannot have more than {0} configurations.", 500), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            break;
                        }

                        SOO2Configuration sourceRow = Project.Project.Instance.SOO2Manager.GetConfiguration(ind);
                        if(sourceRow == null)
                        {
                            // A missing configuration is skipped; EnableEvents, AfterChange and
                            // FillPanel still run after the loop.
                            continue;
                        }
                        
                        //find new name for row copy
                        string sourceName = sourceRow.displayText;
                        string newName = "";
                        
                        // A blank name falls back to "copy", which also ensures the name has a
                        // last character for the check below.
                        if(string.IsNullOrWhiteSpace(sourceName)) //ensure source name
                        {
                            sourceName = "copy";
                        }
                        
                        int leftParenIndex = -1;
                        int addVal = 0;
                        
                        // A name that does not end in ")" or has no "(" gets " (0)" appended. For
                        // example, "Office" becomes "Office (0)".
                        if(sourceName[sourceName.Length-1] != ')' ||
                           sourceName.IndexOf('(') < 0)
                        {
                            //add (0) if there isn't one 
                            sourceName = sourceName + " (0)";
                        }
                        
                        //have a number at the end
                        leftParenIndex = sourceName.IndexOf('(');
                        
                        // The empty-bodied loop moves leftParenIndex to the last "(" in the name.
                        for(;sourceName.IndexOf('(', leftParenIndex+1) >= 0; 
                             leftParenIndex = sourceName.IndexOf('(', leftParenIndex+1));

                        //verify parenth is last char, and get num if so
                        //otherwise, start next row with (1) and change name
                        if(leftParenIndex < sourceName.Length-2)
                        {
                            int.TryParse(sourceName.Substring(leftParenIndex+1, sourceName.Length-2-leftParenIndex), out addVal);
                        }
                        
                        // newName keeps everything before the last "(", trailing space included,
                        // for example "Office ". A name that starts with "(" leaves the base
                        // empty.
                        if(leftParenIndex != 0)
                        {
                            newName = sourceName.Substring(0, leftParenIndex);
                        }
                        
                        //ensure no name conflicts
                        List<string> allNames = Project.Project.Instance.SOO2Manager.GetAllConfigurationNames();
                        
                        // The counter always goes up at least once, so "Lab (3)" first tries "Lab
                        // (4)", and then continues until the name is not already in use.
                        do
                        {
                            addVal++;
                            sourceName = newName + "(" + addVal.ToString() + ")";
                        }while(allNames.Contains(sourceName)); //check every time
                        
                        var oldRow = Project.Project.Instance.SOO2Manager.GetConfiguration(ind);
                        // update SOO2 Label
                        var newRow = Project.Project.Instance.SOO2Manager.CopyConfiguration(ind, sourceName);
                        if(newRow != null)
                        {
                            // The copy is marked as not having a custom name.
                            newRow.CustomName = false;

                            if(oldRow != null && oldRow.label != null && oldRow.label.Length > 0)
                            {
                                string newLbl;
                                int newRowNum = 2;
                                string subLbl = "";
                                // The copy's label is cleared before the search, so that if the
                                // copy already appears among all configurations, its own label
                                // cannot block a candidate.
                                newRow.label = "";
                                // Trailing digits are removed to get the label base. "A12" gives
                                // "A", "B" stays "B", and a single-digit label gives an empty
                                // base. For an all-digit label such as "12", only the last digit
                                // is removed, giving "1".
                                if (char.IsDigit(oldRow.label[oldRow.label.Length - 1]))
                                {

                                    int labelBaseSubStringEnd = oldRow.label.Length - 1;
                                    for (int i = oldRow.label.Length - 2; i >= 0; i--)
                                    {
                                        if (!char.IsDigit(oldRow.label[i]))
                                        {
                                            labelBaseSubStringEnd = i + 1;
                                            break;
                                        }
                                    }
                                    if (labelBaseSubStringEnd > 0)
                                    {
                                        subLbl = oldRow.label.Substring(0, labelBaseSubStringEnd);
                                    }
                                }
                                else
                                {
                                    subLbl = oldRow.label;
                                }
                                // Numbers are tried from 2 upward until no configuration has that
                                // label. For example, with base "A" and "A2" already in use, the
                                // copy gets "A3".
                                do
                                {
                                    newLbl = subLbl + newRowNum.ToString();
                                    newRowNum++;
                                } while (Project.Project.Instance.SOO2Manager.GetAllConfigurations().FirstOrDefault(x => x.label == newLbl) != null);
                                newRow.label = newLbl;
                            }
                        }
                    }
                    
                    EnableEvents = oldEnableEvents;

                    AfterChange(undoAction);
                    FillPanel();
                }
            }

    }
}
