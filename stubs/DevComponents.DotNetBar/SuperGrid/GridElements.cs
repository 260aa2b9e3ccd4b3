// Stand-in for the DotNetBar SuperGrid library: the grid's data model (panel, rows, groups, columns, cells).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using DevComponents.DotNetBar.SuperGrid.Style;

namespace DevComponents.DotNetBar.SuperGrid
{
    public abstract class GridElement
    {
        private bool visible = true;
        private bool isSelected;

        public GridElement Parent { get; internal set; }
        public object Tag { get; set; }
        public bool AllowSelection { get; set; } = true;

        public GridPanel GridPanel
        {
            get
            {
                for (GridElement e = Parent; e != null; e = e.Parent)
                    if (e is GridPanel p) return p;
                return null;
            }
        }

        public SuperGridControl SuperGrid => (this as GridPanel ?? GridPanel)?.Owner;

        public bool Visible { get => visible; set { visible = value; InvalidateLayout(); } }

        public virtual bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value) return;
                isSelected = value;
                SuperGrid?.OnSelectionChanged(GridPanel);
            }
        }

        internal void SetSelected(bool value) => isSelected = value;

        private Rectangle bounds;
        public Rectangle Bounds { get { SuperGrid?.EnsureLayout(); return bounds; } internal set => bounds = value; }

        public void InvalidateRender() => SuperGrid?.Invalidate();
        public void InvalidateLayout() => SuperGrid?.RequestLayout();
    }

    /// <summary>An element that holds rows (panel, row with child rows, group).</summary>
    public abstract class GridContainer : GridElement
    {
        private bool expanded;
        protected GridContainer() { Rows = new GridItemsCollection(this); }

        public GridItemsCollection Rows { get; }

        public bool Expanded
        {
            get => expanded;
            set { if (expanded != value) { expanded = value; InvalidateLayout(); } }
        }

        public int Index => Parent is GridContainer c ? c.Rows.IndexOf(this) : -1;
    }

    public class GridItemsCollection : Collection<GridElement>
    {
        private readonly GridContainer owner;
        internal GridItemsCollection(GridContainer owner) { this.owner = owner; }

        protected override void InsertItem(int index, GridElement item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
            owner.InvalidateLayout();
        }

        protected override void RemoveItem(int index)
        {
            GridElement e = this[index];
            SuperGridControl grid = owner.SuperGrid;
            base.RemoveItem(index);
            grid?.OnElementRemoved(e);
            e.Parent = null;
            owner.InvalidateLayout();
        }

        protected override void SetItem(int index, GridElement item) { RemoveItem(index); InsertItem(index, item); }

        protected override void ClearItems()
        {
            SuperGridControl grid = owner.SuperGrid;
            foreach (GridElement e in this) { grid?.OnElementRemoved(e); e.Parent = null; }
            base.ClearItems();
            owner.InvalidateLayout();
        }
    }

    public class GridRow : GridContainer
    {
        public GridRow() { Cells = new GridCellCollection(this); }

        /// <summary>A row with one cell per value.</summary>
        public GridRow(params object[] values) : this()
        {
            if (values != null)
                foreach (object v in values) Cells.Add(new GridCell(v));
        }

        public GridCellCollection Cells { get; }
        public CellVisualStyles CellStyles { get; set; } = new CellVisualStyles();
        public int RowHeight { get; set; }
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool IsDeleted { get; set; }
        public string RowHeaderText { get; set; }
        public bool Checked { get; set; }

        /// <summary>Position of the row among all rows of its panel, in display order.</summary>
        public int RowIndex => GridPanel?.AllRows().IndexOf(this) ?? -1;
        public int GridIndex => RowIndex;

        public GridCell this[int index] => Cells[index];
        public GridCell this[string columnName] => Cells[columnName];

        public bool IsActive => GridPanel?.ActiveRow == this;

        public void EnsureVisible()
        {
            for (GridElement p = Parent; p is GridContainer c && !(p is GridPanel); p = p.Parent) c.Expanded = true;
            SuperGrid?.EnsureVisible(this);
        }
    }

    public class GridGroup : GridContainer, IDisposable
    {
        public GridGroup() { Expanded = true; }
        public GridGroup(string text) : this() { Text = text; }

        public string Text { get; set; }
        public object Value { get; set; }
        public GridColumn Column { get; set; }

        public void Dispose()
        {
            (Parent as GridContainer)?.Rows.Remove(this);
        }
    }

    public class GridCellCollection : Collection<GridCell>
    {
        private readonly GridRow owner;
        internal GridCellCollection(GridRow owner) { this.owner = owner; }

        /// <summary>The cell under the column of that name.</summary>
        public GridCell this[string columnName]
        {
            get
            {
                GridColumn col = owner.GridPanel?.Columns[columnName];
                return col != null && col.ColumnIndex < Count ? this[col.ColumnIndex] : null;
            }
        }

        public void AddRange(GridCell[] cells) { foreach (GridCell c in cells) Add(c); }

        public GridCell this[GridColumn column] => column != null && column.ColumnIndex < Count ? this[column.ColumnIndex] : null;

        protected override void InsertItem(int index, GridCell item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
            owner.InvalidateLayout();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
            owner.InvalidateLayout();
        }

        protected override void ClearItems()
        {
            foreach (GridCell c in this) c.Parent = null;
            base.ClearItems();
            owner.InvalidateLayout();
        }
    }

    public class GridCell : GridElement
    {
        private object value;

        public GridCell() { }
        public GridCell(object value) { this.value = value; }

        public object Value
        {
            get => value;
            set
            {
                object old = this.value;
                this.value = value;
                if (!Equals(old, value)) SuperGrid?.OnCellValueChanged(this, old, value);
                InvalidateRender();
            }
        }

        public GridRow GridRow => Parent as GridRow;
        public GridColumn GridColumn => GridPanel?.Columns.ByIndex(ColumnIndex);
        public int ColumnIndex => GridRow?.Cells.IndexOf(this) ?? -1;
        public int RowIndex => GridRow?.RowIndex ?? -1;
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public CellVisualStyles CellStyles { get; set; } = new CellVisualStyles();
        public Type EditorType { get; set; }
        public Type RenderType { get; set; }
        public object[] EditorParams { get; set; }
        public string InfoText { get; set; }
        public Image InfoImage { get; set; }
        public Size Size => Bounds.Size;
        public Point LocationRelative => Bounds.Location;
        public bool IsActiveCell => GridPanel?.ActiveCell == this;
        public bool IsEditing => SuperGrid?.EditorCell == this;
        public IGridCellEditControl EditControl => SuperGrid?.EditorCell == this ? SuperGrid.CurrentEditor : null;

        /// <summary>True when every level (cell, row, column, panel) lets the cell be edited.</summary>
        public bool CanModify
        {
            get
            {
                GridRow row = GridRow;
                GridColumn col = GridColumn;
                GridPanel panel = GridPanel;
                return AllowEdit && !ReadOnly && row != null && row.AllowEdit && !row.ReadOnly
                    && (col == null || col.AllowEdit && !col.ReadOnly) && (panel == null || panel.AllowEdit && !panel.ReadOnly);
            }
        }

        public IGridCellEditControl BeginEdit(bool selectAll) => SuperGrid?.BeginCellEdit(this, selectAll);
        public void EndEdit() { if (IsEditing) SuperGrid.EndCellEdit(true); }
        public void CancelEdit() { if (IsEditing) SuperGrid.EndCellEdit(false); }

        public override string ToString() => value?.ToString() ?? "";
    }

    public class GridColumn : GridElement
    {
        private string headerText;
        private int width = 100;
        private IGridCellEditControl editControl;
        private Type editorType;
        private object[] editorParams;

        public GridColumn() { }
        public GridColumn(string name) { Name = name; }

        public string Name { get; set; }
        public string HeaderText { get => headerText ?? Name; set => headerText = value; }
        public int ColumnIndex => GridPanel?.Columns.IndexOf(this) ?? -1;
        public int DisplayIndex { get; set; } = -1;
        public int Width { get => width; set { width = value; InvalidateLayout(); } }
        public int MinimumWidth { get; set; } = 5;
        public ColumnAutoSizeMode AutoSizeMode { get; set; } = ColumnAutoSizeMode.NotSet;
        public ColumnResizeMode ResizeMode { get; set; } = ColumnResizeMode.MoveFollowingElements;
        public ColumnSortMode ColumnSortMode { get; set; } = ColumnSortMode.Single;
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public string ToolTip { get; set; }
        public string DataPropertyName { get; set; }
        public SortIndicator SortIndicator { get; set; } = SortIndicator.Auto;
        public SortDirection SortDirection { get; internal set; }
        public Alignment InfoImageAlignment { get; set; } = Alignment.MiddleRight;
        public bool InfoImageOverlay { get; set; }
        public Type RenderType { get; set; }
        public object[] RenderParams { get; set; }
        public CellVisualStyles CellStyles { get; set; } = new CellVisualStyles();
        public ColumnHeaderVisualStyles HeaderStyles { get; set; } = new ColumnHeaderVisualStyles();

        public Type EditorType { get => editorType; set { editorType = value; editControl = null; } }
        public object[] EditorParams { get => editorParams; set { editorParams = value; editControl = null; } }

        /// <summary>The column's editor, made from EditorType and EditorParams on first use.</summary>
        public IGridCellEditControl EditControl
        {
            get
            {
                if (editControl == null && EditorType != null && typeof(IGridCellEditControl).IsAssignableFrom(EditorType))
                    editControl = (IGridCellEditControl)Activator.CreateInstance(EditorType, EditorParams ?? new object[0]);
                return editControl;
            }
        }

        public override string ToString() => Name;
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly GridPanel owner;
        internal GridColumnCollection(GridPanel owner) { this.owner = owner; }

        public GridColumn this[string name] => this.FirstOrDefault(c => c.Name == name);

        public bool Contains(string name) => this.Any(c => c.Name == name);

        internal GridColumn ByIndex(int i) => i >= 0 && i < Count ? this[i] : null;

        /// <summary>Visible columns in display order.</summary>
        public List<GridColumn> GetDisplayColumns() =>
            this.Select((c, i) => (c, i)).Where(t => t.c.Visible).OrderBy(t => t.c.DisplayIndex < 0 ? t.i : t.c.DisplayIndex).ThenBy(t => t.i).Select(t => t.c).ToList();

        protected override void InsertItem(int index, GridColumn item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
            owner.InvalidateLayout();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
            owner.InvalidateLayout();
        }

        protected override void ClearItems()
        {
            foreach (GridColumn c in this) c.Parent = null;
            base.ClearItems();
            owner.InvalidateLayout();
        }
    }

    public class ColumnGroupHeader
    {
        public string Name { get; set; }
        public string HeaderText { get; set; }
        public int StartDisplayIndex { get; set; }
        public int EndDisplayIndex { get; set; }
        public object Tag { get; set; }
        public ColumnHeaderVisualStyles HeaderStyles { get; set; } = new ColumnHeaderVisualStyles();
        public Rectangle Bounds { get; internal set; }
    }

    public class GridColumnHeader : GridElement
    {
        public List<ColumnGroupHeader> GroupHeaders { get; } = new List<ColumnGroupHeader>();
        public int RowHeight { get; set; }
        public string RowHeaderText { get; set; }
    }

    public class SelectedElementCollection : List<GridElement>
    {
        public SelectedElementCollection() { }
        public SelectedElementCollection(IEnumerable<GridElement> items) : base(items) { }
    }

    public class FilterColorTable
    {
        public Color SysFunction { get; set; }
        public Color Function { get; set; }
        public Color Operator { get; set; }
        public Color Variable { get; set; }
        public Color Date { get; set; }
        public Color Error { get; set; }
    }
}
