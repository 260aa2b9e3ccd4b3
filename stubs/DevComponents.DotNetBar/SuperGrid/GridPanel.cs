// Stand-in for the DotNetBar SuperGrid library: the grid panel (columns, rows, selection, active cell).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevComponents.DotNetBar.SuperGrid.Style;

namespace DevComponents.DotNetBar.SuperGrid
{
    public class GridPanel : GridContainer
    {
        public GridPanel()
        {
            Columns = new GridColumnCollection(this);
            ColumnHeader = new GridColumnHeader { Parent = this };
            Expanded = true;
        }

        internal SuperGridControl Owner { get; set; }

        public GridColumnCollection Columns { get; }
        public GridColumnHeader ColumnHeader { get; }
        public DefaultVisualStyles DefaultVisualStyles { get; set; } = new DefaultVisualStyles();
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool ShowRowHeaders { get; set; } = true;
        public bool ShowRowDirtyMarker { get; set; } = true;
        public bool ShowColumnHeader { get; set; } = true;
        public bool ShowTreeButtons { get; set; }
        public bool ShowGroupUnderline { get; set; } = true;
        public bool ShowTreeLines { get; set; }
        public bool MultiSelect { get; set; } = true;
        public bool UseAlternateRowStyle { get; set; }
        public bool AllowEmptyCellSelection { get; set; }
        public bool KeepRowsSorted { get; set; } = true;
        public RelativeSelection InitialSelection { get; set; } = RelativeSelection.None;
        public RelativeRow InitialActiveRow { get; set; } = RelativeRow.None;
        public SelectionGranularity SelectionGranularity { get; set; } = SelectionGranularity.Cell;
        public int DefaultRowHeight { get; set; } = 20;
        public int RowHeaderWidth { get; set; } = 20;
        public int VirtualRowHeight { get; set; }
        public Size LevelIndentSize { get; set; } = new Size(20, 4);
        public ColumnHeaderClickBehavior ColumnHeaderClickBehavior { get; set; } = ColumnHeaderClickBehavior.SortAndReorder;
        public ColumnHeaderClickBehavior ColumnGroupHeaderClickBehavior { get; set; } = ColumnHeaderClickBehavior.SortAndReorder;
        public ColumnDragBehavior ColumnDragBehavior { get; set; } = ColumnDragBehavior.Move;
        public CellDragBehavior CellDragBehavior { get; set; } = CellDragBehavior.ExtendSelection;
        public RowDragBehavior RowDragBehavior { get; set; } = RowDragBehavior.ExtendSelection;
        public GridLines GridLines { get; set; } = GridLines.Both;
        public CellMergeMode CellMergeMode { get; set; }
        public KeyboardEditMode KeyboardEditMode { get; set; } = KeyboardEditMode.EditOnEntry;
        public ExpandButtonType ExpandButtonType { get; set; } = ExpandButtonType.NotSet;

        public GridCell ActiveCell { get; private set; }
        public GridRow ActiveRow { get; private set; }

        /// <summary>Every row of the panel (also in groups and under other rows) in display order, deleted ones left out.</summary>
        public List<GridRow> AllRows()
        {
            var list = new List<GridRow>();
            Collect(this, list);
            return list;
        }

        private static void Collect(GridContainer c, List<GridRow> list)
        {
            foreach (GridElement e in c.Rows)
            {
                if (e is GridRow r) { if (r.IsDeleted) continue; list.Add(r); Collect(r, list); }
                else if (e is GridGroup g) Collect(g, list);
            }
        }

        private IEnumerable<GridCell> AllCells() => AllRows().SelectMany(r => r.Cells);

        public GridCell GetCell(int rowIndex, int columnIndex)
        {
            List<GridRow> rows = AllRows();
            if (rowIndex < 0 || rowIndex >= rows.Count) return null;
            GridRow row = rows[rowIndex];
            return columnIndex >= 0 && columnIndex < row.Cells.Count ? row.Cells[columnIndex] : null;
        }

        public void SetActiveRow(GridRow row)
        {
            ActiveRow = row;
            if (row == null || ActiveCell?.GridRow != row) SetActiveCell(row == null ? null : row.Cells.FirstOrDefault());
            else Owner?.Invalidate();
        }

        public bool SetActiveCell(GridCell cell)
        {
            if (cell == ActiveCell) return true;
            GridCell old = ActiveCell;
            if (Owner != null && Owner.EditorCell != null && Owner.EditorCell != cell) Owner.EndCellEdit(true);
            ActiveCell = cell;
            if (cell != null) ActiveRow = cell.GridRow;
            else ActiveRow = null;
            Owner?.OnCellActivated(this, old, cell);
            Owner?.Invalidate();
            return true;
        }

        public SelectedElementCollection SelectedRows => new SelectedElementCollection(AllRows().Where(r => r.IsSelected));
        public SelectedElementCollection SelectedCells => new SelectedElementCollection(AllCells().Where(c => c.IsSelected));
        public SelectedElementCollection SelectedColumns => new SelectedElementCollection(Columns.Where(c => c.IsSelected));
        public int SelectedRowCount => AllRows().Count(r => r.IsSelected);
        public int SelectedCellCount => AllCells().Count(c => c.IsSelected);
        public int SelectedColumnCount => Columns.Count(c => c.IsSelected);

        public SelectedElementCollection GetSelectedRows() => SelectedRows;
        public SelectedElementCollection GetSelectedCells() => SelectedCells;

        private void ChangeSelection(Action change)
        {
            change();
            Owner?.OnSelectionChanged(this);
        }

        public void ClearSelectedRows() => ChangeSelection(() => { foreach (GridRow r in AllRows()) r.SetSelected(false); });
        public void ClearSelectedCells() => ChangeSelection(() => { foreach (GridCell c in AllCells()) c.SetSelected(false); });
        public void ClearSelectedColumns() => ChangeSelection(() => { foreach (GridColumn c in Columns) c.SetSelected(false); });

        public void ClearAll()
        {
            ChangeSelection(() =>
            {
                foreach (GridRow r in AllRows()) { r.SetSelected(false); foreach (GridCell c in r.Cells) c.SetSelected(false); }
                foreach (GridColumn c in Columns) c.SetSelected(false);
            });
        }

        /// <summary>Adds a row, cell or column to the selection.</summary>
        public void Select(GridElement element)
        {
            if (element == null || !element.AllowSelection) return;
            ChangeSelection(() => element.SetSelected(true));
        }

        public void SelectAll()
        {
            ChangeSelection(() =>
            {
                foreach (GridRow r in AllRows())
                {
                    if (!r.AllowSelection) continue;
                    if (SelectionGranularity == SelectionGranularity.Cell) foreach (GridCell c in r.Cells) c.SetSelected(true);
                    else r.SetSelected(true);
                }
            });
        }

        /// <summary>Marks every row deleted; PurgeDeletedRows then drops them.</summary>
        public void DeleteAll()
        {
            foreach (GridRow r in AllRows()) r.IsDeleted = true;
            InvalidateLayout();
        }

        public void PurgeDeletedRows() => Purge(this);

        private static void Purge(GridContainer c)
        {
            foreach (GridElement e in c.Rows.ToList())
            {
                if (e is GridRow r && r.IsDeleted) c.Rows.Remove(r);
                else if (e is GridContainer sub) Purge(sub);
            }
        }
    }
}
