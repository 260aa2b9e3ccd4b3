// Stand-in for the DotNetBar SuperGrid library: enums and event-args types the grid uses and raises.
using System;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.SuperGrid
{
    public enum CellDragBehavior { None, ExtendSelection }
    public enum CellMergeMode { None, Cells, SingleRowAndColumn, Vertical, Horizontal }
    public enum ColumnAutoSizeMode { NotSet, None, AllCells, AllCellsExceptHeader, DisplayedCells, DisplayedCellsExceptHeader, ColumnHeader, Fill }
    public enum ColumnDragBehavior { None, Move }
    public enum ColumnHeaderClickBehavior { None, Select, SortAndReorder, CheckBox }
    public enum ColumnResizeMode { None, MoveFollowingElements, Fixed, FixedSize, Auto, AutoFit, NoResize, FitIfPossible, FillFollowingElement }
    public enum ColumnSortMode { None, Single, Multiple }
    public enum ExpandButtonType { NotSet, None, Circle, Square, Triangle }
    public enum GridLines { None, Horizontal, Vertical, Both }
    public enum KeyboardEditMode { EditOnEntry, EditOnEnter, EditOnF2, EditProgrammatically }
    public enum RelativeRow { None, First, FirstVisible, Last, LastVisible }
    public enum RelativeSelection { None, First, FirstVisible, HomeCell, OddRow, Last, LastVisible }
    public enum RowDragBehavior { None, Move, GroupMove, ExtendSelection }
    public enum SelectionGranularity { Cell, Row, RowWithCellHighlight }
    public enum SortDirection { None, Ascending, Descending }
    public enum SortIndicator { None, Ascending, Descending, Auto }

    public class GridEventArgs : EventArgs
    {
        public GridEventArgs(GridPanel gridPanel) { GridPanel = gridPanel; }
        public GridPanel GridPanel { get; }
    }

    public class GridCancelEventArgs : GridEventArgs
    {
        public GridCancelEventArgs(GridPanel gridPanel) : base(gridPanel) { }
        public bool Cancel { get; set; }
    }

    public class GridCellClickEventArgs : GridCancelEventArgs
    {
        public GridCellClickEventArgs(GridPanel gridPanel, GridCell gridCell, MouseEventArgs e) : base(gridPanel) { GridCell = gridCell; MouseEventArgs = e; }
        public GridCell GridCell { get; }
        public MouseEventArgs MouseEventArgs { get; }
    }

    public class GridCellDoubleClickEventArgs : GridCellClickEventArgs
    {
        public GridCellDoubleClickEventArgs(GridPanel gridPanel, GridCell gridCell, MouseEventArgs e) : base(gridPanel, gridCell, e) { }
    }

    public class GridCellValueChangedEventArgs : GridEventArgs
    {
        public GridCellValueChangedEventArgs(GridPanel gridPanel, GridCell gridCell, object oldValue, object newValue) : base(gridPanel)
        { GridCell = gridCell; OldValue = oldValue; NewValue = newValue; }
        public GridCell GridCell { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public class GridCellActivatedEventArgs : GridEventArgs
    {
        public GridCellActivatedEventArgs(GridPanel gridPanel, GridCell oldCell, GridCell newCell) : base(gridPanel) { OldActiveCell = oldCell; NewActiveCell = newCell; }
        public GridCell OldActiveCell { get; }
        public GridCell NewActiveCell { get; }
    }

    public class GridColumnEventArgs : GridEventArgs
    {
        public GridColumnEventArgs(GridPanel gridPanel, GridColumn column) : base(gridPanel) { GridColumn = column; }
        public GridColumn GridColumn { get; }
    }

    public class GridColumnHeaderClickEventArgs : GridCancelEventArgs
    {
        public GridColumnHeaderClickEventArgs(GridPanel gridPanel, GridColumn column, MouseEventArgs e) : base(gridPanel) { GridColumn = column; MouseEventArgs = e; }
        public GridColumn GridColumn { get; }
        public MouseEventArgs MouseEventArgs { get; }
    }

    public class GridColumnGroupHeaderClickEventArgs : GridCancelEventArgs
    {
        public GridColumnGroupHeaderClickEventArgs(GridPanel gridPanel, GridColumnHeader columnHeader, ColumnGroupHeader groupHeader, MouseEventArgs e) : base(gridPanel)
        { GridColumnHeader = columnHeader; GroupHeader = groupHeader; MouseEventArgs = e; }
        public GridColumnHeader GridColumnHeader { get; }
        public ColumnGroupHeader GroupHeader { get; }
        public MouseEventArgs MouseEventArgs { get; }
    }

    public class GridGroupHeaderClickEventArgs : GridCancelEventArgs
    {
        public GridGroupHeaderClickEventArgs(GridPanel gridPanel, GridGroup group, MouseEventArgs e) : base(gridPanel) { GridGroup = group; MouseEventArgs = e; }
        public GridGroup GridGroup { get; }
        public MouseEventArgs MouseEventArgs { get; }
    }

    public class GridRowClickEventArgs : GridCancelEventArgs
    {
        public GridRowClickEventArgs(GridPanel gridPanel, GridRow row, MouseEventArgs e) : base(gridPanel) { GridRow = row; MouseEventArgs = e; }
        public GridRow GridRow { get; }
        public MouseEventArgs MouseEventArgs { get; }
    }

    public class GridRowHeaderClickEventArgs : GridRowClickEventArgs
    {
        public GridRowHeaderClickEventArgs(GridPanel gridPanel, GridRow row, MouseEventArgs e) : base(gridPanel, row, e) { }
    }

    public class GridEditEventArgs : GridCancelEventArgs
    {
        public GridEditEventArgs(GridPanel gridPanel, GridCell gridCell, IGridCellEditControl editControl) : base(gridPanel) { GridCell = gridCell; EditControl = editControl; }
        public GridCell GridCell { get; }
        public IGridCellEditControl EditControl { get; }
    }

    public class GridScrollEventArgs : GridEventArgs
    {
        public GridScrollEventArgs(GridPanel gridPanel, ScrollEventArgs e) : base(gridPanel) { ScrollEventArgs = e; }
        public ScrollEventArgs ScrollEventArgs { get; }
    }

    public class GridSelectionChangingEventArgs : GridCancelEventArgs
    {
        public GridSelectionChangingEventArgs(GridPanel gridPanel, GridElement element) : base(gridPanel) { Element = element; }
        public GridElement Element { get; }
    }
}
