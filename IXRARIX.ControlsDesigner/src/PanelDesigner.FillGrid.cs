/*
 * Rebuilds two SuperGrid controls from the EGrid models kept in each grid's PrimaryGrid.Tag, and
 * ties the designer's activation, deactivation, theming and mouse handling to those grids.
 * ActivateDesigner fills both grids, takes an overall undo snapshot if none is held yet, and only
 * then turns EnableEvents on. DeActivateDesigner either discards that snapshot or commits it to
 * the main layout designer as one undo point. The click and column-move handlers here return at
 * once while EnableEvents is false, so grid changes made by code do not reach the model.
 * Right-click handlers store the clicked element in rightClickedElement and show one shared
 * context menu, choosing its visible items by their string Tag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.Project;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.PanelDesigner;
using IXRARIX.BaseDesigner.Drawing;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.Common.WindowsControls;
using IXRARIX.BaseDesigner.Grid;

namespace IXRARIX.ControlsDesigner
{
    public partial class PanelDesigner : IXRARIX.BaseDesigner.PanelDesigner.BasePanelDesigner
    {
        /// <summary>
        /// Clears the grid and rebuilds its columns, group headers, rows and cells from the EGrid
        /// in PrimaryGrid.Tag. If the Tag is not an EGrid, the grid is still cleared and left
        /// empty. A null grid returns before EnableEvents is touched.
        /// </summary>
        void FillGrid(SuperGridControl grid)
        {
            if (grid == null) return;

            // Events stay off while cells are created and given values, so the handlers do not
            // treat them as user edits. The saved value is put back at the end instead of forcing
            // true.
            bool preE = EnableEvents;
            EnableEvents = false;

            // Pairs with EndUpdates below; every path after this point reaches that call, so the
            // grid is not left suspended.
            grid.BegingUpdates();

            // The stored copy-border cells belong to this panel, and its rows are cleared next, so
            // the references would point at removed cells.
            if (copyBorderGrid == grid.PrimaryGrid)
            {
                copyBorderGrid = null;
                copyBorderCells.Clear();
            }

            grid.PrimaryGrid.Columns.Clear();
            grid.PrimaryGrid.Rows.Clear();

            EGrid eGrid = grid.PrimaryGrid.Tag as EGrid;
            if (eGrid != null)
            {
                // The chained assignment gives the control and the panel's default cell style the
                // same font.
                grid.Font = grid.PrimaryGrid.DefaultVisualStyles.CellStyles.Default.Font = eGrid.defaultFont;
                grid.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.Font = eGrid.defaultHeaderFont;

                //Header margin
                DevComponents.DotNetBar.SuperGrid.Style.Padding headerMargin = new DevComponents.DotNetBar.SuperGrid.Style.Padding();
                // One Padding instance is made here and assigned to every column header below.
                headerMargin.Bottom = 0;
                headerMargin.Left = 2;
                headerMargin.Right = 2;
                headerMargin.Top = 2;

                // Display indices follow the order GetAllColumns returns, starting at 0.
                // Grid_ColumnMoved later compares these positions with ColInfo.colIndex.
                int di = 0;
                foreach (ColInfo columnInfo in eGrid.GetAllColumns())
                {
                    GridColumn column = new GridColumn();
                    // The ColInfo kept in Tag is what the header-click and column-move handlers
                    // read back.
                    column.Tag = columnInfo;

                    column.HeaderText = columnInfo.headerText;
                    column.DisplayIndex = di++;
                    column.Visible = columnInfo.visible;
                    column.MinimumWidth = columnInfo.minWidth;
                    // Sorting is off, so a header click never reorders rows away from the model's
                    // row order.
                    column.ColumnSortMode = ColumnSortMode.None;

                    column.HeaderStyles.Default.Margin = headerMargin;

                    // A column without its own header font falls back to the grid's default header
                    // font.
                    if (columnInfo.headerFont == null)
                    {
                        column.HeaderStyles.Default.Font = eGrid.defaultHeaderFont;
                    }
                    else
                    {
                        column.HeaderStyles.Default.Font = columnInfo.headerFont;
                    }

                    column.CellStyles.Default.Font = columnInfo.defaultFont;

                    column.AllowEdit = !columnInfo.readOnly;

                    // The combo test comes before the bool test, so a ComboColInfo whose dataType
                    // is bool still gets a combo editor. Only the display strings (Item1) of the
                    // value pairs are listed, and DropDownList permits no typed text.
                    ComboColInfo comboColInfo = columnInfo as ComboColInfo;
                    if (comboColInfo != null)
                    {
                        column.EditorType = typeof(GridComboBoxExEditControl);
                        // If EditControl is not of the combo type, the column keeps the editor
                        // type but gets no item list.
                        GridComboBoxExEditControl comboEdit = column.EditControl as GridComboBoxExEditControl;
                        if (comboEdit != null)
                        {
                            List<string> items = new List<string>();
                            foreach ((string, object) item in comboColInfo.comboValues)
                            {
                                items.Add(item.Item1);
                            }
                            comboEdit.DataSource = items.ToArray();
                            comboEdit.DropDownStyle = ComboBoxStyle.DropDownList;
                        }
                    }
                    else if (columnInfo.dataType == typeof(bool))
                    {
                        column.EditorType = typeof(GridCheckBoxXEditControl);
                    }

                    if (columnInfo.multilineHeader)
                    {
                        column.HeaderStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
                    }
                    else
                    {
                        column.HeaderStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                    }

                    if (columnInfo.multilineCells)
                    {
                        column.CellStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
                    }
                    else
                    {
                        column.CellStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
                    }
                    // AUTOSIZE_ALL maps to AllCells, AUTOSIZE_ADAPT to Fill and AUTOSIZE_HEADER to
                    // DisplayedCellsExceptHeader, none of them resizable by the user. Any other
                    // mode uses manualWidth, and only then does userCanResize count.
                    switch (columnInfo.sizeMode)
                    {
                        case EGrid.sizeModes.AUTOSIZE_ALL:
                            column.AutoSizeMode = ColumnAutoSizeMode.AllCells;
                            column.ResizeMode = ColumnResizeMode.None;
                            break;
                        case EGrid.sizeModes.AUTOSIZE_ADAPT:
                            column.AutoSizeMode = ColumnAutoSizeMode.Fill;
                            column.ResizeMode = ColumnResizeMode.None;
                            break;
                        case EGrid.sizeModes.AUTOSIZE_HEADER:
                            column.AutoSizeMode = ColumnAutoSizeMode.DisplayedCellsExceptHeader;
                            column.ResizeMode = ColumnResizeMode.None;
                            break;
                        default:
                            column.AutoSizeMode = ColumnAutoSizeMode.None;
                            column.Width = columnInfo.manualWidth;
                            if (columnInfo.userCanResize)
                            {
                                column.ResizeMode = ColumnResizeMode.FillFollowingElement;
                            }
                            else
                            {
                                column.ResizeMode = ColumnResizeMode.None;
                            }
                            break;
                    }
                    // The horizontal and vertical settings combine into one of nine alignments.
                    // Any horizontal value other than CENTER or RIGHT counts as left, and any
                    // vertical value other than MIDDLE or TOP counts as bottom. For example, RIGHT
                    // with TOP gives TopRight, and an unmatched horizontal value with MIDDLE gives
                    // MiddleLeft.
                    switch (columnInfo.headerHAlign)
                    {
                        case EGrid.HorizontalAlignments.CENTER:
                            switch (columnInfo.headerVAlign)
                            {
                                case EGrid.VerticalAlignments.MIDDLE:
                                    column.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                                    break;
                                case EGrid.VerticalAlignments.TOP:
                                    column.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopCenter;
                                    break;
                                default:
                                    column.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.BottomCenter;
                                    break;
                            }
                            break;
                        case EGrid.HorizontalAlignments.RIGHT:
                            switch (columnInfo.headerVAlign)
                            {
                                case EGrid.VerticalAlignments.MIDDLE:
                                    column.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleRight;
                                    break;
                                case EGrid.VerticalAlignments.TOP:
                                    column.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopRight;
                                    break;
                                default:
                                    column.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.BottomRight;
                                    break;
                            }
                            break;
                        default:
                            switch (columnInfo.headerVAlign)
                            {
                                case EGrid.VerticalAlignments.MIDDLE:
                                    column.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                                    break;
                                case EGrid.VerticalAlignments.TOP:
                                    column.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopLeft;
                                    break;
                                default:
                                    column.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.BottomLeft;
                                    break;
                            }
                            break;
                    }
                    // Cell content alignment uses the same nine-way mapping as the header above,
                    // taken from defaultHAlign and defaultVAlign.
                    switch (columnInfo.defaultHAlign)
                    {
                        case EGrid.HorizontalAlignments.CENTER:
                            switch (columnInfo.defaultVAlign)
                            {
                                case EGrid.VerticalAlignments.MIDDLE:
                                    column.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                                    break;
                                case EGrid.VerticalAlignments.TOP:
                                    column.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopCenter;
                                    break;
                                default:
                                    column.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.BottomCenter;
                                    break;
                            }
                            break;
                        case EGrid.HorizontalAlignments.RIGHT:
                            switch (columnInfo.defaultVAlign)
                            {
                                case EGrid.VerticalAlignments.MIDDLE:
                                    column.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleRight;
                                    break;
                                case EGrid.VerticalAlignments.TOP:
                                    column.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopRight;
                                    break;
                                default:
                                    column.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.BottomRight;
                                    break;
                            }
                            break;
                        default:
                            switch (columnInfo.defaultVAlign)
                            {
                                case EGrid.VerticalAlignments.MIDDLE:
                                    column.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                                    break;
                                case EGrid.VerticalAlignments.TOP:
                                    column.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopLeft;
                                    break;
                                default:
                                    column.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.BottomLeft;
                                    break;
                            }
                            break;
                    }

                    grid.PrimaryGrid.Columns.Add(column);
                }

                // gid is the group id of the group header being filled, with 0 meaning top level.
                // A header is made only when groupID changes between rows in GetAllRows order. So
                // rows from groups 1, 2, 1 produce two separate headers for group 1.
                uint gid = 0;
                GridGroup gridGroup = null;
                bool groupReadOnly = false;
                foreach (RowInfo rowInfo in eGrid.GetAllRows())
                {
                    // Consecutive rows with the same groupID skip this block and reuse gridGroup
                    // and groupReadOnly.
                    if (rowInfo.groupID != gid)
                    {
                        if (rowInfo.groupID > 0)
                        {
                            GroupInfo gInfo = eGrid.GetGroup(rowInfo.groupID);
                            // A row whose group cannot be found is skipped entirely. gid resets to
                            // 0 so the next row looks up its group again.
                            if (gInfo == null)
                            {
                                gid = 0;
                                continue;
                            }
                            if (gid != gInfo.id)
                            {
                                gid = gInfo.id;
                                groupReadOnly = gInfo.readOnly;
                                gridGroup = new GridGroup();
                                gridGroup.Tag = gInfo;
                                gridGroup.Text = "     " + gInfo.name;
                                gridGroup.Expanded = true;
                                grid.PrimaryGrid.Rows.Add(gridGroup);
                            }
                        }
                        else
                        {
                            // A groupID of 0 ends the current group; following rows go straight
                            // into the primary grid.
                            groupReadOnly = false;
                            gid = 0;
                            gridGroup = null;
                        }
                    }

                    GridRow row = new GridRow();
                    row.Tag = rowInfo;

                    // Inside a group, a row is editable only if neither the row nor its group is
                    // read-only.
                    if (gridGroup != null)
                    {
                        gridGroup.Rows.Add(row);
                        row.AllowEdit = !rowInfo.readOnly && !groupReadOnly;
                    }
                    else
                    {
                        grid.PrimaryGrid.Rows.Add(row);
                        row.AllowEdit = !rowInfo.readOnly;
                    }

                    // Rows that PanelSchedule.RowIsVB accepts are shown as thin 4-pixel strips.
                    if (PanelSchedule.RowIsVB(rowInfo))
                    {
                        row.RowHeight = 4;
                    }

                    // One GridCell is added per model column, including hidden ones, so a cell's
                    // position in the row matches its column index.
                    for (uint i = 0; i < eGrid.ColumnsCount(); ++i)
                    {
                        CellInfo cellInfo = eGrid.GetCell(i, rowInfo.rowIndex);
                        // A missing model cell becomes a non-editable empty label. Its Tag is the
                        // row's column-0 CellInfo, so handlers reading Tag as CellInfo still find
                        // the row through rowIndex.
                        if (cellInfo == null)
                        {
                            GridCell cell = new GridCell();
                            cell.Tag = eGrid.GetCell(0, rowInfo.rowIndex);
                            cell.EditorType = typeof(GridLabelEditControl);
                            cell.Value = "";
                            cell.AllowEdit = false;
                            row.Cells.Add(cell);
                            AppearVoltageBarrierCell(cell);
                        }
                        else
                        {
                            // A null value is replaced by the column default and written back into
                            // the model's CellInfo, not only into the grid.
                            if (cellInfo.value == null)
                            {
                                ColInfo columnInfo = eGrid.GetColumn(i);
                                cellInfo.value = columnInfo.defaultValue;
                            }
                            GridCell cell = new GridCell();
                            cell.Tag = cellInfo;
                            ComboCellInfo comboCellInfo = cellInfo as ComboCellInfo;
                            // Combo cells show their display text; every other cell shows its
                            // value's ToString result.
                            if (comboCellInfo != null)
                            {
                                cell.Value = comboCellInfo.displayText;
                            }
                            else
                            {
                                cell.Value = cellInfo.value.ToString();
                            }

                            if (PanelSchedule.RowIsVB(eGrid, rowInfo.rowIndex))
                            {
                                AppearVoltageBarrierCell(cell);
                            }

                            // Cell editing is set per cell, separately from the column and row
                            // AllowEdit values set above.
                            cell.AllowEdit = !cellInfo.readOnly;

                            row.Cells.Add(cell);

                            // AppearSubPole runs only when both the column and the row pass the
                            // sub-pole tests, and only after the cell has been added to the row.
                            if (PanelSchedule.ColumnIsSubPole(eGrid, cellInfo.colIndex)
                                && PanelSchedule.RowIsSubPole(eGrid, cellInfo.rowIndex)
                                )
                            {
                                AppearSubPole(cellInfo, grid.PrimaryGrid);
                            }
                        }
                    }
                }
            }

            grid.EndUpdates();
            EnableEvents = preE;
        }

        /// <summary>
        /// Applies theme settings to the form, the property panel and both grids, then resets both
        /// models' default and header fonts to this form's Font. Font is read after
        /// ThemeAllControls has run. Events stay off through RefreshDesigner so the rebuild is not
        /// taken as edits.
        /// </summary>
        public override void ApplyDesignerSettings(ApplicationSettings settings)
        {
            bool oldEnable = EnableEvents;
            EnableEvents = false;
            this.BackColor = settings.BackGroundColor;

            PropertyPanel.ApplyUserSettings(settings);
            settings.ThemeAllControls(this);
            settings.ThemePanelGrid(gridL);
            settings.ThemePanelGrid(gridR);
            if (LGrid != null)
            {
                LGrid.defaultFont = LGrid.defaultHeaderFont = Font;
            }
            if (RGrid != null)
            {
                RGrid.defaultFont = RGrid.defaultHeaderFont = Font;
            }

            RefreshDesigner();
            EnableEvents = oldEnable;
        }

        /// <summary>
        /// If there is nothing to undo or no before-snapshot, the snapshot is dropped. Otherwise
        /// the redo state is captured and all edits made while the designer was active are
        /// committed as one undo point in the main layout designer, at insertDrawID.
        /// </summary>
        public override void DeActivateDesigner()
        {
            if (!this.UndoRedo.CanUndo || !OverallUndoRedo.BeforeSet)
            {
                OverallUndoRedo.ForgetBefore();
            }
            else
            {
                OverallUndoRedo.CreateRedo(null);
                // Without a main layout designer the redo is created but no undo point is
                // committed anywhere.
                IXRARIX.BaseDesigner.BaseDesigner designerToInsertChange = IXRARIX.Project.Project.Instance.UI.GetMainLayoutDesigner();
                if (designerToInsertChange != null)
                {
                    designerToInsertChange.UndoRedo.CommitUndoPoint("Panel Schedule Updated", OverallUndoRedo, insertDrawID);
                }
            }
            base.DeActivateDesigner();
        }
        /// <summary>
        /// The order matters: the grids are filled with events off, then the undo baseline is
        /// taken, and only at the end are events enabled for user edits.
        /// </summary>
        public override void ActivateDesigner()
        {
            base.ActivateDesigner();

            UI.RaiseUpdateUIStatus1("");
            UI.ClearCoordinateStatus("");
            UI.SetCopyPasteUI(false, false, false);
            UI.SetPropertiesUI(false);
            UndoRedo.RaiseUndoStateChanged();


            FillGrid(gridL);
            FillGrid(gridR);

            // A snapshot already held from an earlier activation is kept, so repeated activations
            // extend the same undo step.
            if (!OverallUndoRedo.BeforeSet)
            {
                OverallUndoRedo.CreateUndo(null);
            }

            RefreshDesigner();


            // Set to true regardless of its value before activation, unlike the save-and-restore
            // used in the other methods.
            EnableEvents = true;
        }

        private void CloseThisForm()
        {
            Close();
        }
        /// <summary>
        /// The base unload runs before the form closes.
        /// </summary>
        public override void UnloadDesigner()
        {
            base.UnloadDesigner();
            CloseThisForm();
        }

        /// <summary>
        /// Each call adds another subscription, so calling it twice on one grid makes every handler
        /// run twice per event.
        /// </summary>
        void AddGridEvents(SuperGridControl grid)
        {
            grid.CellValueChanged += Grid_CellValueChanged;
            grid.KeyDown += Grid_KeyDown;
            grid.KeyUp += Grid_KeyUp;
            grid.LostFocus += Grid_LostFocus;
            grid.SelectionChanged += Grid_SelectionChanged;
            grid.ColumnResized += Grid_ColumnResized;
            grid.CellClick += Grid_CellClick;
            grid.ColumnHeaderClick += Grid_ColumnHeaderClick;
            grid.GroupHeaderClick += Grid_GroupHeaderClick;
            grid.ColumnMoved += Grid_ColumnMoved;
        }

        /// <summary>
        /// A right-click on a group header shows only the menu items tagged "Group".
        /// </summary>
        private void Grid_GroupHeaderClick(object sender, GridGroupHeaderClickEventArgs e)
        {
            if (!EnableEvents) return;

            if (e.MouseEventArgs.Button == MouseButtons.Right)
            {
                rightClickedElement = e.GridGroup;
                foreach (object o in rightClick_ContextMenu.SubItems)
                {
                    BaseItem bi = o as BaseItem;
                    if (bi != null)
                    {
                        bi.Visible = bi.Tag as string == "Group";
                    }
                }
                rightClick_ContextMenu.Popup(e.GridPanel.SuperGrid.PointToScreen(e.MouseEventArgs.Location));
            }
        }

        /// <summary>
        /// Columns with colIndex 0, or without a ColInfo tag, get no context menu. For the rest,
        /// only items tagged "Column" are shown.
        /// </summary>
        private void Grid_ColumnHeaderClick(object sender, GridColumnHeaderClickEventArgs e)
        {
            if (!EnableEvents) return;

            if (e.MouseEventArgs.Button == MouseButtons.Right)
            {
                rightClickedElement = e.GridColumn;
                ColInfo columnInfo = e.GridColumn.Tag as ColInfo;
                if (columnInfo != null)
                {
                    if (columnInfo.colIndex == 0)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
                foreach (object o in rightClick_ContextMenu.SubItems)
                {
                    BaseItem bi = o as BaseItem;
                    if (bi != null)
                    {
                        bi.Visible = bi.Tag as string == "Column";
                    }
                }
                rightClick_ContextMenu.Popup(e.GridPanel.SuperGrid.PointToScreen(e.MouseEventArgs.Location));
            }
        }

        /// <summary>
        /// Right-clicks on rows that PanelSchedule.RowIsVB accepts open no menu. Items tagged
        /// "Cell" always show. Items tagged "Row" show only when the schedule is not a group panel.
        /// </summary>
        private void Grid_CellClick(object sender, GridCellClickEventArgs e)
        {
            if (!EnableEvents) return;

            if (e.MouseEventArgs.Button == MouseButtons.Right)
            {
                CellInfo cellInfo = e.GridCell.Tag as CellInfo;
                if (cellInfo != null)
                {
                    EGrid eGrid = e.GridPanel.Tag as EGrid;
                    if (eGrid != null)
                    {
                        RowInfo rowInfo = eGrid.GetRow(cellInfo.rowIndex);
                        if (rowInfo == null)
                        {
                            return;//shouldn't ever get here.
                        }
                        if (PanelSchedule.RowIsVB(rowInfo))
                        {
                            return;
                        }
                        rightClickedElement = e.GridCell;
                        foreach (object o in rightClick_ContextMenu.SubItems)
                        {
                            BaseItem bi = o as BaseItem;
                            if (bi != null)
                            {
                                bi.Visible = (bi.Tag as string == "Cell") || (bi.Tag as string == "Row" && !schedule.GroupPanel);
                            }
                        }
                        rightClick_ContextMenu.Popup(e.GridPanel.SuperGrid.PointToScreen(e.MouseEventArgs.Location));
                    }
                }
            }
        }

        /// <summary>
        /// After the user drags a column, its new DisplayIndex is compared with the model's
        /// colIndex. For example, dragging colIndex 3 to display position 1 calls MoveColumn(3, 1).
        /// On success the before-snapshot becomes an undo step through AfterChange; otherwise
        /// ForgetChange discards it. The grid is rebuilt either way, which restores the displayed
        /// order if the move was refused.
        /// </summary>
        private void Grid_ColumnMoved(object sender, GridColumnEventArgs e)
        {
            if (!EnableEvents) return;

            GridColumn column = e.GridColumn;
            if (column == null || !EnableEvents)
            {
                return;
            }

            ColInfo colInfo = column.Tag as ColInfo;
            if (colInfo != null)
            {
                uint newIndex = (uint)column.DisplayIndex;
                uint oldIndex = colInfo.colIndex;
                if (newIndex == oldIndex)
                {
                    return;
                }

                // Events stay off while the model changes and the grid is rebuilt, so the rebuild
                // does not fire this handler again.
                bool oldEnable = EnableEvents;
                EnableEvents = false;

                BaseDesigner.UndoRedo changes = BeforeChange();
                if (MoveColumn(oldIndex, newIndex))
                {
                    AfterChange(changes);
                }
                else
                {
                    ForgetChange(changes);
                }

                RefreshDesigner();
                EnableEvents = oldEnable;
            }
        }
    }
}
