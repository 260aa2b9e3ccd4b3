/*
 * Rebuilds the schedule builder's grid layout from the project's SOO2Manager, with events switched
 * off while it runs. It clears any copy selection, the selection, group headers, columns and rows,
 * then adds columns in a fixed order: a label column, the SOO name column, one column per visible
 * SOO2Column in each column group, and then the optional Notes and Narrative columns. Each group
 * with at least one visible column gets a ColumnGroupHeader spanning its columns' display indexes.
 * The display indexes of the label, name, notes and narrative columns are stored in fields for
 * other members of the partial class; notes and narrative get -1 when hidden.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.Project;
using IXRARIX.Common;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    /// <summary>
    /// SOO2SpaceConfigurationUI for use in the SOO2 Schedule Builder ribbon bar view. Displays current SOO2Manager
    /// configuration as a grid layout.
    /// </summary>
    public partial class SOO2SpaceConfigurationUI : UserControl
    {
        /// <summary>
        /// Builds the grid from the current SOO2Manager.
        /// </summary>
        public void BuildGrid()
        {
            // Without a grid nothing is cleared or rebuilt, and EnableEvents is never touched.
            if (mainGrid != null)
            {
                // The caller's EnableEvents value is kept so it can be put back at the end, after
                // the grid has been cleared and refilled.
                bool origEnableEvents = this.EnableEvents;
                this.EnableEvents = false;

                // Copy and selection state are cleared before the columns and rows they could
                // refer to are removed.
                ClearCopyCellSelection();

                mainGrid.Dock = DockStyle.Fill;
                GridPanel panel = mainGrid.PrimaryGrid;

                GridDeselectAll();

                // Group headers are cleared along with columns and rows, so a rebuild never leaves
                // headers pointing at old display indexes. Only columns are added back below; rows
                // stay empty here.
                panel.ColumnHeader.GroupHeaders.Clear();
                panel.Columns.Clear();
                panel.Rows.Clear();

                panel.DefaultRowHeight = rowHeight;

                // With no SOO2Manager the grid is left empty, with no columns at all.
                if (Project.Project.Instance.SOO2Manager != null)
                {
                    // One padding instance is shared as the header margin of every column built
                    // below.
                    DevComponents.DotNetBar.SuperGrid.Style.Padding padding = new DevComponents.DotNetBar.SuperGrid.Style.Padding();
                    padding.Bottom = 0;
                    padding.Left = 2;
                    padding.Right = 2;
                    padding.Top = 2;

                    // Build column headers
                    GridColumn labelColumn = new GridColumn("Label");
                    // The label column is tagged "label", the name column's Tag is null, and each
                    // data column's Tag is its SOO2Column name.
                    labelColumn.Tag = "label";
                    labelColumn.DisplayIndex = 0;
                    // The label column keeps display index 0 even when columnLabelVisible hides
                    // it, so data columns still start at 2.
                    lblColDisplayIndex = 0;
                    labelColumn.ColumnSortMode = ColumnSortMode.None;
                    labelColumn.ResizeMode = ColumnResizeMode.None;
                    // MinimumWidth equals Width and ResizeMode is None, so the label column stays
                    // at 36 px.
                    labelColumn.MinimumWidth = 36;
                    labelColumn.Width = 36;
                    labelColumn.HeaderStyles.Default.Margin = padding;
                    labelColumn.HeaderStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
                    labelColumn.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.BottomCenter;
                    labelColumn.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                    labelColumn.AutoSizeMode = ColumnAutoSizeMode.None;
                    labelColumn.Visible = Project.Project.Instance.SOO2Manager.columnLabelVisible;

                    panel.Columns.Add(labelColumn);

                    GridColumn nameColumn = new GridColumn("SOO");

                    //We don't save this column's display index in the fixed columns because we want to be able
                    //to edit its display index.
                    //Tag for this column will be used for checks in OnColumnDisplayIndexChanged
                    nameColumn.Tag = null;

                    nameColumn.DisplayIndex = 1;
                    nameColDisplayIndex = 1;
                    nameColumn.ColumnSortMode = ColumnSortMode.None;
                    nameColumn.ResizeMode = ColumnResizeMode.None;
                    // The name column has a minimum width but no set Width; its width comes from
                    // its AutoSizeMode.
                    nameColumn.MinimumWidth = minNameColumnWidth;                    
                    nameColumn.HeaderStyles.Default.Margin = padding;
                    nameColumn.HeaderStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
                    nameColumn.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.BottomLeft;
                    nameColumn.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                    // With the narrative column shown, the name column fills the free width and
                    // also fits its cells. With narratives hidden, Fill is dropped, so it only
                    // sizes to its contents.
                    nameColumn.AutoSizeMode = ColumnAutoSizeMode.Fill | ColumnAutoSizeMode.AllCells;
                    nameColumn.InfoImageOverlay = false;
                    if (!Project.Project.Instance.SOO2Manager.columnNarrativesVisible)
                    {
                        nameColumn.AutoSizeMode = ColumnAutoSizeMode.AllCells;
                    }
                    
                    panel.Columns.Add(nameColumn);

                    //Get all the column groups, sorting of columns id done in GetColumnGroupIDsInDisplayedOrder
                    List<int> columnGroupIDs = Project.Project.Instance.SOO2Manager.GetColumnGroupIDsInDisplayedOrder();
                    // Data columns start at display index 2, after the label column (0) and the
                    // name column (1).
                    int currColDispIndex = 2;
                    // gridWidth starts from the row header width only when row headers are shown,
                    // and each data column's width is added to it below.
                    int gridWidth = panel.ShowRowHeaders ? panel.RowHeaderWidth : 0;
                   
                    //Go through the column groups in sorted order,
                    //and add all the columns in those groups to the grid in sorted order.
                    foreach (int grpID in columnGroupIDs)
                    {
                        // A group ID with no matching group is skipped and takes no display
                        // indexes.
                        SOO2ColumnGroup colGrp = Project.Project.Instance.SOO2Manager.GetColumnGroup(grpID);

                        if (colGrp != null)
                        {
                            List<IXRARIX.Project.SOO2Column> columns = colGrp.GetAllVisibleColumns();
                            // A group with no visible columns gets no group header. Because of
                            // this check, columns.Count is never zero in the division below.
                            if (columns.Count > 0)
                            {
                                ColumnGroupHeader colGrpHeader = new ColumnGroupHeader();
                                colGrpHeader.HeaderText = colGrp.displayText;
                                // The header's Name is the group ID as text.
                                colGrpHeader.Name = colGrp.ID.ToString();
                                panel.ColumnHeader.GroupHeaders.Add(colGrpHeader);
                                int spreadRemainder = 0;

                                //If this group's min width is greater than the total visible column min width,
                                //we distribute the extra width among the columns.
                                if (colGrp.minWidth > colGrp.visibleColumnMinWidthSum)
                                {
                                    //We only count visible columns in distributing the leftover min width
                                    int groupWidthLeftover = colGrp.minWidth - colGrp.visibleColumnMinWidthSum;
                                    // The leftover is the group's minWidth minus the sum of its
                                    // visible columns' minimum widths. With 10 px left over and 3
                                    // columns, 10 % 3 = 1 and (10 - 1) / 3 = 3, so spreadRemainder
                                    // is 4, and every column in the group is widened by 4. With 9
                                    // px and 3 columns the result is 3. When minWidth is not
                                    // greater than the sum, spreadRemainder stays 0.
                                    spreadRemainder = (groupWidthLeftover - (groupWidthLeftover % columns.Count)) / columns.Count + (groupWidthLeftover % columns.Count);

                                }
                                    
                                //Go through all columns in the column group in displayed order, add them to the grid.
                                for (int colInd = 0; colInd < columns.Count; colInd++)
                                {
                                    GridColumn gridColumn = new GridColumn(columns[colInd].Name);
                                    gridColumn.Tag = columns[colInd].Name;

                                    gridColumn.CellStyles.Default.Alignment = Alignment.MiddleCenter;
                                    
                                    #region cell editor settings
                                    //The editing control for each cell depends on that column's data type, to be edited by same type of UI control.
                                    //For columns of type bool, we will edit cell values using GridCheckBoxXEditControl.
                                    //For columns of type int, we will edit cell values using GridIntegerInputEditControl.
                                    //For columns of type double, we will edit cell values using GridDoubleInputEditControl.
                                    //For columns of type string, no editor type needs to be specified, it is OK to use simple text box to
                                    //edit strings.
                                    //For columns of type SOOColor, we will edit cell values using GridColorPickerEditControl.
                                    if (columns[colInd].columnType == typeof(bool))
                                    {
                                        // Editor types are chosen by exact type match on
                                        // columnType. Any type not listed, such as string, keeps
                                        // the grid's default editor.
                                        gridColumn.EditorType = typeof(GridCheckBoxXEditControl);
                                    }
                                    else if (columns[colInd].columnType == typeof(int))
                                    {
                                        gridColumn.EditorType = typeof(GridIntegerInputEditControl);
                                    }
                                    else if (columns[colInd].columnType == typeof(double))
                                    {
                                        gridColumn.EditorType = typeof(GridDoubleInputEditControl);
                                    }
                                    else if (columns[colInd].columnType == typeof(SOO2DataManager.TimeOfDayEntry))
                                    {
                                        // TimeOfDayEntry columns get no EditorType. They only show
                                        // a 16 px "DayTime" icon at the right of a cell under the
                                        // mouse, with the cell text moved to the left.
                                        gridColumn.CellStyles.SelectedMouseOver.Image = RibbonXMLReader.IconHelper("DayTime", 16);
                                        gridColumn.CellStyles.SelectedMouseOver.ImageAlignment = Alignment.MiddleRight;
                                        gridColumn.CellStyles.MouseOver.Image = RibbonXMLReader.IconHelper("DayTime", 16);
                                        gridColumn.CellStyles.MouseOver.ImageAlignment = Alignment.MiddleRight;
                                        gridColumn.CellStyles.Default.Alignment = Alignment.MiddleLeft;
                                    }
                                    else if (columns[colInd].columnType == typeof(SOO2DataManager.SOOColor))
                                    {
                                        gridColumn.EditorType = typeof(GridColorPickerEditControl);
                                    }
                                    #endregion

                                    #region header settings
                                    // The header text is left empty because the header is drawn as
                                    // an image; the column's displayText is shown only in that
                                    // image and in the tooltip.
                                    gridColumn.HeaderText = "";
                                    gridColumn.ToolTip = columns[colInd].displayText;
                                    //Create Bitmap from the same text as header text
                                    gridColumn.HeaderStyles.Default.Image = GetHeaderBitmap(columns[colInd].displayText, panel.DefaultVisualStyles.ColumnHeaderStyles.Default.Background.Color1, columns[colInd].minWidth + spreadRemainder, colHeaderHeight);
                                    gridColumn.HeaderStyles.Default.ImageAlignment = Alignment.MiddleCenter;
                                    gridColumn.HeaderStyles.MouseOver.Image = GetHeaderBitmap(columns[colInd].displayText, panel.DefaultVisualStyles.ColumnHeaderStyles.MouseOver.Background.Color1, columns[colInd].minWidth + spreadRemainder, colHeaderHeight);
                                    gridColumn.HeaderStyles.MouseOver.ImageAlignment = Alignment.MiddleCenter;
                                    gridColumn.HeaderStyles.Selected.Image = GetHeaderBitmap(columns[colInd].displayText, panel.DefaultVisualStyles.ColumnHeaderStyles.Selected.Background.Color1, columns[colInd].minWidth + spreadRemainder, colHeaderHeight);
                                    gridColumn.HeaderStyles.Selected.ImageAlignment = Alignment.MiddleCenter;
                                    gridColumn.HeaderStyles.SelectedMouseOver.Image = GetHeaderBitmap(columns[colInd].displayText, panel.DefaultVisualStyles.ColumnHeaderStyles.SelectedMouseOver.Background.Color1, columns[colInd].minWidth + spreadRemainder, colHeaderHeight);
                                    gridColumn.HeaderStyles.SelectedMouseOver.ImageAlignment = Alignment.MiddleCenter;
                                  
                                    gridColumn.HeaderStyles.Default.Alignment = Alignment.MiddleCenter;
                                    gridColumn.HeaderStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
                                    gridColumn.HeaderStyles.Default.Margin = padding;
                                    #endregion
      
                                    // Display indexes increase by one across all groups, in the
                                    // order given by GetColumnGroupIDsInDisplayedOrder and then
                                    // GetAllVisibleColumns.
                                    gridColumn.DisplayIndex = currColDispIndex;
                                    currColDispIndex++;
                                    gridColumn.ColumnSortMode = ColumnSortMode.None;
                                    gridColumn.AutoSizeMode = ColumnAutoSizeMode.NotSet;
                                    gridColumn.ResizeMode = ColumnResizeMode.None;
                                    // MinimumWidth and Width are both minWidth plus
                                    // spreadRemainder, and with ResizeMode None and AutoSizeMode
                                    // NotSet the column keeps the width its header bitmap was
                                    // drawn for.
                                    gridColumn.MinimumWidth = columns[colInd].minWidth + spreadRemainder;
                                    gridColumn.Width = columns[colInd].minWidth + spreadRemainder;
                                    gridWidth += gridColumn.Width;
                                   
                                    panel.Columns.Add(gridColumn);
                                    // The group header spans from its first column's display index
                                    // to its last. For a group with a single column, both ends are
                                    // set in the same pass.
                                    if (colInd == 0)
                                    {
                                        colGrpHeader.StartDisplayIndex = gridColumn.DisplayIndex;
                                    }
                                    if (colInd == columns.Count - 1)
                                    {
                                        colGrpHeader.EndDisplayIndex = gridColumn.DisplayIndex;
                                    }
                                      
                                }
                            }
                        }
                    }
                    
                    // Notes and Narrative are added after all group columns, so Notes comes next
                    // to last and Narrative last when both are shown.
                    GridColumn notesColumn = null;

                    if (Project.Project.Instance.SOO2Manager.columnNotesVisible)
                    {
                        //Note column is also a fixed column.
                        notesColumn = new GridColumn("Notes");
                        notesColumn.HeaderText = "";
                        notesColumn.ToolTip = "NOTES";
                        notesColumn.Tag = null;
                        notesColumn.DisplayIndex = currColDispIndex;
                        // notesColDisplayIndex records where the notes column went. The else
                        // branch sets it to -1 when the column is hidden.
                        notesColDisplayIndex = currColDispIndex;
                        //We don't need to save Notes column index because we never change its tab order index,
                        //we will always make it stay at the second to last display index 

                        currColDispIndex++;
                        notesColumn.ColumnSortMode = ColumnSortMode.None;
                        notesColumn.AutoSizeMode = ColumnAutoSizeMode.None;
                        notesColumn.ResizeMode = ColumnResizeMode.None;
                        // Like the label column, the notes column is fixed at 36 px, and its
                        // header bitmaps are drawn at that width.
                        notesColumn.MinimumWidth = 36;
                        notesColumn.Width = 36;
                        notesColumn.HeaderStyles.Default.Image = GetHeaderBitmap("NOTES", panel.DefaultVisualStyles.ColumnHeaderStyles.Default.Background.Color1, 36, colHeaderHeight);
                        notesColumn.HeaderStyles.Default.ImageAlignment = Alignment.MiddleCenter;
                        notesColumn.HeaderStyles.MouseOver.Image = GetHeaderBitmap("NOTES", panel.DefaultVisualStyles.ColumnHeaderStyles.MouseOver.Background.Color1, 36, colHeaderHeight);
                        notesColumn.HeaderStyles.MouseOver.ImageAlignment = Alignment.MiddleCenter;
                        notesColumn.HeaderStyles.Selected.Image = GetHeaderBitmap("NOTES", panel.DefaultVisualStyles.ColumnHeaderStyles.Selected.Background.Color1, 36, colHeaderHeight);
                        notesColumn.HeaderStyles.Selected.ImageAlignment = Alignment.MiddleCenter;
                        notesColumn.HeaderStyles.SelectedMouseOver.Image = GetHeaderBitmap("NOTES", panel.DefaultVisualStyles.ColumnHeaderStyles.SelectedMouseOver.Background.Color1, 36, colHeaderHeight);
                        notesColumn.HeaderStyles.SelectedMouseOver.ImageAlignment = Alignment.MiddleCenter;
                        notesColumn.HeaderStyles.Default.Alignment = Alignment.MiddleCenter;
                        notesColumn.HeaderStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
                        notesColumn.HeaderStyles.Default.Margin = padding;
                        notesColumn.CellStyles.Default.Alignment = Alignment.MiddleCenter;
                        // Notes cells use GridLabelXEditControl rather than a text box editor.
                        notesColumn.EditorType = typeof(GridLabelXEditControl);
                        panel.Columns.Add(notesColumn);
                  

                    }
                    else
                    {
                        // -1 marks that no notes column exists in the current layout.
                        notesColDisplayIndex = -1;
                    }
                    //Fixed component for configuration text in spaces column group
                    //Narrative column is also a fixed column
                    GridColumn narrColumn = null;
                    if (Project.Project.Instance.SOO2Manager.columnNarrativesVisible)
                    {
                        narrColumn = new GridColumn("Narrative");
                        narrColumn.HeaderText = "";
                        narrColumn.ToolTip = "NARRATIVE";
                        narrColumn.Tag = null;
                        narrColumn.DisplayIndex = currColDispIndex;
                        // narrativeColDisplayIndex takes the next index, which is the last one
                        // whether or not the notes column was added.
                        narrativeColDisplayIndex = currColDispIndex;
                        //We don't need to save Narrative column index because we never change its tab order index,
                        //we will always make it stay at the last display index 

                        currColDispIndex++;
                        narrColumn.ColumnSortMode = ColumnSortMode.None;
                        // Unlike the notes column, Narrative has no fixed Width. It sizes to its
                        // cells with a 36 px minimum, though its header bitmaps are drawn 36 px
                        // wide.
                        narrColumn.AutoSizeMode = ColumnAutoSizeMode.AllCells;
                        
                        narrColumn.ResizeMode = ColumnResizeMode.None;
                        narrColumn.MinimumWidth = 36;
                        narrColumn.HeaderStyles.Default.Image = GetHeaderBitmap("NARRATIVE", panel.DefaultVisualStyles.ColumnHeaderStyles.Default.Background.Color1, 36, colHeaderHeight);
                        narrColumn.HeaderStyles.Default.ImageAlignment = Alignment.MiddleCenter;
                        narrColumn.HeaderStyles.MouseOver.Image = GetHeaderBitmap("NARRATIVE", panel.DefaultVisualStyles.ColumnHeaderStyles.MouseOver.Background.Color1, 36, colHeaderHeight);
                        narrColumn.HeaderStyles.MouseOver.ImageAlignment = Alignment.MiddleCenter;
                        narrColumn.HeaderStyles.Selected.Image = GetHeaderBitmap("NARRATIVE", panel.DefaultVisualStyles.ColumnHeaderStyles.Selected.Background.Color1, 36, colHeaderHeight);
                        narrColumn.HeaderStyles.Selected.ImageAlignment = Alignment.MiddleCenter;
                        narrColumn.HeaderStyles.SelectedMouseOver.Image = GetHeaderBitmap("NARRATIVE", panel.DefaultVisualStyles.ColumnHeaderStyles.SelectedMouseOver.Background.Color1, 36, colHeaderHeight);
                        narrColumn.HeaderStyles.SelectedMouseOver.ImageAlignment = Alignment.MiddleCenter;
                        narrColumn.HeaderStyles.Default.Alignment = Alignment.MiddleCenter;
                        narrColumn.HeaderStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
                        narrColumn.HeaderStyles.Default.Margin = padding;

                        narrColumn.CellStyles.Default.Alignment = Alignment.MiddleLeft;
                        narrColumn.EditorType = typeof(GridLabelXEditControl);
                        panel.Columns.Add(narrColumn);
                    }
                    else
                    {
                        // -1 marks that no narrative column exists in the current layout.
                        narrativeColDisplayIndex = -1;
                    }
                    //We don't save the display index because we never move notes column and the narrative column.
                }
                // Events are put back to the caller's value whether or not a SOO2Manager was
                // present, since this line is outside that check but inside the grid null check.
                this.EnableEvents = origEnableEvents;
            }
        }
    }
}
