// Stand-in for the DotNetBar SuperGrid control: an owner-drawn grid that shows the rows and cells of its
// primary panel, selects, edits values through its editor controls and raises the grid's events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid.Style;

namespace DevComponents.DotNetBar.SuperGrid
{
    public class SuperGridControl : ScrollableControl, ISupportInitialize
    {
        private readonly List<(GridElement item, int level)> lines = new List<(GridElement, int)>();
        private List<(GridColumn col, int x, int w)> spans = new List<(GridColumn, int, int)>();
        private int updateCount;
        private GridCell hotCell;
        private GridColumn resizing;
        private int resizeStartX, resizeStartWidth;
        private Control editorHost;
        private GridCell anchorCell;
        private readonly ToolTip toolTip = new ToolTip();
        private string shownTip;

        public SuperGridControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            PrimaryGrid = new GridPanel { Owner = this };
            AutoScroll = true;
            BackColor = SystemColors.Window;
        }

        public GridPanel PrimaryGrid { get; }
        public DefaultVisualStyles DefaultVisualStyles { get; set; } = new DefaultVisualStyles();
        public FilterColorTable FilterExprColors { get; } = new FilterColorTable();
        public string LicenseKey { get; set; }
        public bool EnableFastScrolling { get; set; } = true;
        public bool TouchEnabled { get; set; }
        public bool HScrollBarVisible { get; set; } = true;
        public bool VScrollBarVisible { get; set; } = true;
        public ExpandButtonType ExpandButtonType { get; set; } = ExpandButtonType.Square;

        public GridCell ActiveCell => PrimaryGrid.ActiveCell;
        public GridRow ActiveRow => PrimaryGrid.ActiveRow;
        public GridCell EditorCell { get; private set; }
        internal IGridCellEditControl CurrentEditor { get; private set; }

        public int VScrollOffset { get => -AutoScrollPosition.Y; set { AutoScrollPosition = new Point(-AutoScrollPosition.X, value); RecalcLayout(); } }
        public int HScrollOffset { get => -AutoScrollPosition.X; set { AutoScrollPosition = new Point(value, -AutoScrollPosition.Y); RecalcLayout(); } }

        public event EventHandler<GridCellClickEventArgs> CellClick;
        public event EventHandler<GridCellDoubleClickEventArgs> CellDoubleClick;
        public event EventHandler<GridCellValueChangedEventArgs> CellValueChanged;
        public event EventHandler<GridCellActivatedEventArgs> CellActivated;
        public event EventHandler<GridColumnHeaderClickEventArgs> ColumnHeaderClick;
        public event EventHandler<GridColumnGroupHeaderClickEventArgs> ColumnGroupHeaderClick;
        public event EventHandler<GridGroupHeaderClickEventArgs> GroupHeaderClick;
        public event EventHandler<GridRowClickEventArgs> RowClick;
        public event EventHandler<GridRowHeaderClickEventArgs> RowHeaderClick;
        public event EventHandler<GridColumnEventArgs> ColumnMoved;
        public event EventHandler<GridColumnEventArgs> ColumnResized;
        public event EventHandler<GridEditEventArgs> BeginEdit;
        public event EventHandler<GridEditEventArgs> EndEdit;
        public event EventHandler<GridEditEventArgs> EditorValueChanged;
        public event EventHandler<GridEventArgs> SelectionChanged;
        public event EventHandler<GridSelectionChangingEventArgs> SelectionChanging;
        public new event EventHandler<GridScrollEventArgs> Scroll;

        public void BeginInit() => BeginUpdate();
        public void EndInit() => EndUpdate();
        public void BeginUpdate() => updateCount++;
        public void EndUpdate() { if (updateCount > 0) updateCount--; RecalcLayout(); }

        public GridCell GetCell(int rowIndex, int columnIndex) => PrimaryGrid.GetCell(rowIndex, columnIndex);
        public SelectedElementCollection GetSelectedRows() => PrimaryGrid.SelectedRows;
        public SelectedElementCollection GetSelectedCells() => PrimaryGrid.SelectedCells;
        public SelectedElementCollection GetSelectedColumns() => PrimaryGrid.SelectedColumns;

        internal void OnCellValueChanged(GridCell cell, object oldValue, object newValue) =>
            CellValueChanged?.Invoke(this, new GridCellValueChangedEventArgs(cell.GridPanel, cell, oldValue, newValue));

        internal void OnCellActivated(GridPanel panel, GridCell oldCell, GridCell newCell) =>
            CellActivated?.Invoke(this, new GridCellActivatedEventArgs(panel, oldCell, newCell));

        internal void OnSelectionChanged(GridPanel panel)
        {
            Invalidate();
            SelectionChanged?.Invoke(this, new GridEventArgs(panel ?? PrimaryGrid));
        }

        internal void OnElementRemoved(GridElement e)
        {
            GridPanel p = PrimaryGrid;
            if (EditorCell != null && (EditorCell == e || EditorCell.GridRow == e || IsUnder(EditorCell, e))) EndCellEdit(false);
            if (p.ActiveCell != null && (p.ActiveCell.GridRow == e || IsUnder(p.ActiveCell, e))) p.SetActiveCell(null);
            if (hotCell != null && IsUnder(hotCell, e)) hotCell = null;
        }

        private static bool IsUnder(GridElement x, GridElement ancestor)
        {
            for (GridElement p = x; p != null; p = p.Parent) if (p == ancestor) return true;
            return false;
        }

        #region Styles

        private IEnumerable<VisualStyles<CellVisualStyle>> CellStyleChain(GridCell c, bool alternate)
        {
            yield return c.CellStyles;
            if (c.GridRow != null) yield return c.GridRow.CellStyles;
            if (c.GridColumn != null) yield return c.GridColumn.CellStyles;
            if (alternate) { yield return PrimaryGrid.DefaultVisualStyles.AlternateRowCellStyles; yield return DefaultVisualStyles.AlternateRowCellStyles; }
            yield return PrimaryGrid.DefaultVisualStyles.CellStyles;
            yield return DefaultVisualStyles.CellStyles;
        }

        /// <summary>The styles that apply to a part in the given state, most specific first, ending with the Default state.</summary>
        private static List<VisualStyle> Resolve<T>(IEnumerable<VisualStyles<T>> chain, bool selected, bool hot, bool readOnly) where T : VisualStyle, new()
        {
            var list = new List<VisualStyle>();
            var all = chain.ToList();
            if (selected && hot) list.AddRange(all.Select(s => s.SelectedMouseOver));
            if (selected) list.AddRange(all.Select(s => s.Selected));
            if (hot) list.AddRange(all.Select(s => s.MouseOver));
            if (readOnly) list.AddRange(all.Select(s => s.ReadOnly));
            list.AddRange(all.Select(s => s.Default));
            return list;
        }

        private static TV Pick<TV>(List<VisualStyle> styles, Func<VisualStyle, TV> get, Func<TV, bool> isSet, TV fallback)
        {
            foreach (VisualStyle s in styles)
            {
                TV v = get(s);
                if (isSet(v)) return v;
            }
            return fallback;
        }

        private Color PickColor(List<VisualStyle> s, Func<VisualStyle, Color> get, Color fallback) => Pick(s, get, c => !c.IsEmpty, fallback);
        private Color PickBack(List<VisualStyle> s, Color fallback) => Pick(s, v => v.Background?.Fill ?? Color.Empty, c => !c.IsEmpty, fallback);

        private static TextFormatFlags AlignFlags(Alignment a, bool wrap)
        {
            TextFormatFlags f = TextFormatFlags.NoPrefix | (wrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            switch (a)
            {
                case Alignment.TopLeft: return f | TextFormatFlags.Top | TextFormatFlags.Left;
                case Alignment.TopCenter: return f | TextFormatFlags.Top | TextFormatFlags.HorizontalCenter;
                case Alignment.TopRight: return f | TextFormatFlags.Top | TextFormatFlags.Right;
                case Alignment.MiddleCenter: return f | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
                case Alignment.MiddleRight: return f | TextFormatFlags.VerticalCenter | TextFormatFlags.Right;
                case Alignment.BottomLeft: return f | TextFormatFlags.Bottom | TextFormatFlags.Left;
                case Alignment.BottomCenter: return f | TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                case Alignment.BottomRight: return f | TextFormatFlags.Bottom | TextFormatFlags.Right;
                default: return f | TextFormatFlags.VerticalCenter | TextFormatFlags.Left;
            }
        }

        private static Rectangle Place(Size size, Rectangle r, Alignment a)
        {
            int x, y;
            switch (a)
            {
                case Alignment.TopCenter: case Alignment.MiddleCenter: case Alignment.BottomCenter: x = r.X + (r.Width - size.Width) / 2; break;
                case Alignment.TopRight: case Alignment.MiddleRight: case Alignment.BottomRight: x = r.Right - size.Width; break;
                default: x = r.X; break;
            }
            switch (a)
            {
                case Alignment.TopLeft: case Alignment.TopCenter: case Alignment.TopRight: y = r.Y; break;
                case Alignment.BottomLeft: case Alignment.BottomCenter: case Alignment.BottomRight: y = r.Bottom - size.Height; break;
                default: y = r.Y + (r.Height - size.Height) / 2; break;
            }
            return new Rectangle(new Point(x, y), size);
        }

        #endregion

        #region Layout

        private GridPanel Panel => PrimaryGrid;
        private bool HeaderShown => Panel.ShowColumnHeader && Panel.ColumnHeader.Visible;
        private int GroupHeaderHeight => HeaderShown && Panel.ColumnHeader.GroupHeaders.Count > 0 ? Font.Height + 8 : 0;
        private int RowHeaderWidth => Panel.ShowRowHeaders ? Math.Max(0, Panel.RowHeaderWidth) : 0;

        private Font CellFont(GridCell c) =>
            Pick(CellStyleChain(c, false).Select(s => (VisualStyle)s.Default).ToList(), s => s.Font, f => f != null, Pick(new List<VisualStyle> { Panel.DefaultVisualStyles.GridPanelStyle, DefaultVisualStyles.GridPanelStyle }, s => s.Font, f => f != null, Font));

        private Font HeaderFont(GridColumn col) =>
            Pick(HeaderStyles(col).Select(s => (VisualStyle)s.Default).ToList(), s => s.Font, f => f != null, Font);

        private IEnumerable<VisualStyles<ColumnHeaderVisualStyle>> HeaderStyles(GridColumn col)
        {
            if (col != null) yield return col.HeaderStyles;
            yield return Panel.DefaultVisualStyles.ColumnHeaderStyles;
            yield return DefaultVisualStyles.ColumnHeaderStyles;
        }

        private int ColumnHeaderHeight
        {
            get
            {
                if (!HeaderShown) return 0;
                if (Panel.ColumnHeader.RowHeight > 0) return Panel.ColumnHeader.RowHeight + GroupHeaderHeight;
                int h = Font.Height + 8;
                foreach (GridColumn c in Panel.Columns.GetDisplayColumns())
                {
                    var st = Resolve(HeaderStyles(c), false, false, false);
                    Image img = Pick(st, s => s.Image, i => i != null, null);
                    Font f = HeaderFont(c);
                    bool multi = Pick(st, s => s.AllowMultiLine, t => t != Tbool.NotSet, Tbool.NotSet) == Tbool.True;
                    int th = multi ? TextRenderer.MeasureText(c.HeaderText ?? "", f, new Size(Math.Max(10, c.Width - 6), 0), TextFormatFlags.WordBreak).Height : f.Height;
                    h = Math.Max(h, th + 8);
                    if (img != null) h = Math.Max(h, SafeHeight(img) + 4);
                }
                return h + GroupHeaderHeight;
            }
        }

        private static int SafeHeight(Image img) { try { return img.Height; } catch (ArgumentException) { return 0; } }
        private static int SafeWidth(Image img) { try { return img.Width; } catch (ArgumentException) { return 0; } }

        private int RowHeightOf(GridRow r)
        {
            if (r.RowHeight > 0) return r.RowHeight;
            int h = Math.Max(Panel.DefaultRowHeight > 0 ? Panel.DefaultRowHeight : Font.Height + 6, 4);
            foreach (GridCell c in r.Cells)
            {
                if (c.Value is Image img) h = Math.Max(h, SafeHeight(img) + 4);
                var st = c.CellStyles.Default;
                if (st.Image != null) h = Math.Max(h, SafeHeight(st.Image) + 4);
            }
            return h;
        }

        private int LineHeight(GridElement e) => e is GridRow r ? RowHeightOf(r) : Font.Height + 8;

        private string CellText(GridCell c)
        {
            object v = c.Value;
            if (v == null || v is Image || v is bool || v is Color) return "";
            return v.ToString();
        }

        /// <summary>Width a column needs for its cells (and header) under its auto-size mode.</summary>
        private int AutoWidth(GridColumn col, bool header, bool cells)
        {
            int w = col.MinimumWidth;
            if (header) w = Math.Max(w, TextRenderer.MeasureText(col.HeaderText ?? "", HeaderFont(col)).Width + 12);
            if (cells)
                foreach (GridRow r in Panel.AllRows())
                {
                    GridCell c = col.ColumnIndex < r.Cells.Count ? r.Cells[col.ColumnIndex] : null;
                    if (c == null) continue;
                    w = Math.Max(w, c.Value is Image img ? SafeWidth(img) + 6 : TextRenderer.MeasureText(CellText(c), CellFont(c)).Width + 10);
                }
            return w;
        }

        private bool layoutPending;
        private Point layoutScroll;

        /// <summary>Marks the layout stale; it is redone before the next paint or hit test.</summary>
        internal void RequestLayout()
        {
            layoutPending = true;
            Invalidate();
        }

        internal void EnsureLayout()
        {
            if ((layoutPending || layoutScroll != AutoScrollPosition) && updateCount == 0 && !IsDisposed) RecalcLayout();
        }

        /// <summary>Works out the column edges, the shown rows and groups, and the scroll area.</summary>
        public void RecalcLayout()
        {
            if (updateCount > 0 || IsDisposed) { layoutPending = true; return; }
            layoutPending = false;
            layoutScroll = AutoScrollPosition;
            lines.Clear();
            AddLines(Panel, 0);
            var cols = Panel.Columns.GetDisplayColumns();
            int available = Math.Max(0, ClientSize.Width - RowHeaderWidth);
            var widths = new Dictionary<GridColumn, int>();
            foreach (GridColumn c in cols)
            {
                switch (c.AutoSizeMode)
                {
                    case ColumnAutoSizeMode.AllCells: case ColumnAutoSizeMode.DisplayedCells: widths[c] = AutoWidth(c, true, true); break;
                    case ColumnAutoSizeMode.AllCellsExceptHeader: case ColumnAutoSizeMode.DisplayedCellsExceptHeader: widths[c] = AutoWidth(c, false, true); break;
                    case ColumnAutoSizeMode.ColumnHeader: widths[c] = AutoWidth(c, true, false); break;
                    default: widths[c] = Math.Max(c.Width, c.MinimumWidth); break;
                }
            }
            var fill = cols.Where(c => c.AutoSizeMode == ColumnAutoSizeMode.Fill).ToList();
            if (fill.Count > 0)
            {
                int rest = available - cols.Except(fill).Sum(c => widths[c]);
                foreach (GridColumn c in fill) widths[c] = Math.Max(c.MinimumWidth, rest / fill.Count);
            }
            spans = new List<(GridColumn, int, int)>();
            int x = RowHeaderWidth;
            foreach (GridColumn c in cols) { spans.Add((c, x, widths[c])); x += widths[c]; }
            int headerHeight = ColumnHeaderHeight;
            int y = headerHeight + AutoScrollPosition.Y;
            foreach (var (item, level) in lines)
            {
                int h = LineHeight(item);
                item.Bounds = new Rectangle(AutoScrollPosition.X, y, Math.Max(x, ClientSize.Width), h);
                if (item is GridRow r)
                    for (int i = 0; i < r.Cells.Count; i++)
                    {
                        var span = spans.FirstOrDefault(s => s.col.ColumnIndex == i);
                        r.Cells[i].Bounds = span.col == null ? Rectangle.Empty : new Rectangle(span.x + AutoScrollPosition.X, y, span.w, h);
                    }
                y += h;
            }
            AutoScrollMinSize = new Size(HScrollBarVisible ? x : 0, VScrollBarVisible ? y - AutoScrollPosition.Y : 0);
            PlaceEditor();
            Invalidate();
        }

        private void AddLines(GridContainer c, int level)
        {
            foreach (GridElement e in c.Rows)
            {
                if (!e.Visible || e is GridRow dr && dr.IsDeleted) continue;
                lines.Add((e, level));
                if (e is GridContainer sub && sub.Expanded) AddLines(sub, level + 1);
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (levent.AffectedControl == this) RecalcLayout();
        }

        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); RecalcLayout(); }

        protected override void OnClientSizeChanged(EventArgs e) { base.OnClientSizeChanged(e); RecalcLayout(); }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            RecalcLayout();
            Scroll?.Invoke(this, new GridScrollEventArgs(Panel, se));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            int before = AutoScrollPosition.Y;
            base.OnMouseWheel(e);
            if (AutoScrollPosition.Y != before)
            {
                RecalcLayout();
                Scroll?.Invoke(this, new GridScrollEventArgs(Panel, new ScrollEventArgs(ScrollEventType.ThumbPosition, -before, -AutoScrollPosition.Y, ScrollOrientation.VerticalScroll)));
            }
        }

        internal void EnsureVisible(GridRow row)
        {
            RecalcLayout();
            int top = ColumnHeaderHeight;
            if (row.Bounds.Top < top) VScrollOffset = VScrollOffset - (top - row.Bounds.Top);
            else if (row.Bounds.Bottom > ClientSize.Height) VScrollOffset = VScrollOffset + row.Bounds.Bottom - ClientSize.Height;
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            EnsureLayout();
            Graphics g = e.Graphics;
            Color panelBack = PickColor(new List<VisualStyle> { Panel.DefaultVisualStyles.GridPanelStyle, DefaultVisualStyles.GridPanelStyle }, s => s.Background?.Fill ?? Color.Empty, BackColor);
            using (var b = new SolidBrush(panelBack)) g.FillRectangle(b, ClientRectangle);
            Color hLine = PickColor(new List<VisualStyle> { Panel.DefaultVisualStyles.GridPanelStyle, DefaultVisualStyles.GridPanelStyle }, s => s.HorizontalLineColor, SystemColors.ControlLight);
            Color vLine = PickColor(new List<VisualStyle> { Panel.DefaultVisualStyles.GridPanelStyle, DefaultVisualStyles.GridPanelStyle }, s => s.VerticalLineColor, SystemColors.ControlLight);
            int headerHeight = ColumnHeaderHeight;
            int altIndex = 0;
            foreach (var (item, level) in lines)
            {
                Rectangle b = item.Bounds;
                bool shown = b.Bottom >= headerHeight && b.Top <= ClientSize.Height;
                if (item is GridRow row)
                {
                    if (shown) PaintRow(g, row, level, altIndex % 2 == 1, hLine, vLine);
                    altIndex++;
                }
                else if (item is GridGroup grp && shown)
                {
                    var st = Resolve(new[] { Panel.DefaultVisualStyles.GroupHeaderStyles, DefaultVisualStyles.GroupHeaderStyles }, false, false, false);
                    using (var br = new SolidBrush(PickBack(st, SystemColors.ControlLight))) g.FillRectangle(br, new Rectangle(0, b.Y, ClientSize.Width, b.Height));
                    Font f = Pick(st, s => s.Font, x => x != null, Font);
                    string text = (grp.Expanded ? "▾ " : "▸ ") + (grp.Text ?? grp.Value?.ToString() ?? "");
                    TextRenderer.DrawText(g, text, f, new Rectangle(b.X + 4 + level * Panel.LevelIndentSize.Width, b.Y, b.Width, b.Height),
                        PickColor(st, s => s.TextColor, ForeColor), TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
                    if (Panel.ShowGroupUnderline)
                        using (var p = new Pen(PickColor(st, s => s.UnderlineColor, SystemColors.ControlDark))) g.DrawLine(p, b.X, b.Bottom - 1, b.Right, b.Bottom - 1);
                }
            }
            if (HeaderShown) PaintHeader(g, headerHeight);
        }

        private void PaintRow(Graphics g, GridRow row, int level, bool alternate, Color hLine, Color vLine)
        {
            bool rowSelected = row.IsSelected;
            if (RowHeaderWidth > 0)
            {
                var rh = new Rectangle(0, row.Bounds.Y, RowHeaderWidth, row.Bounds.Height);
                g.FillRectangle(SystemBrushes.Control, rh);
                ControlPaint.DrawBorder3D(g, rh, Border3DStyle.Etched, Border3DSide.Right | Border3DSide.Bottom);
                string txt = row.RowHeaderText ?? (Panel.ActiveRow == row ? "►" : "");
                TextRenderer.DrawText(g, txt, Font, rh, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            }
            foreach (var span in spans)
            {
                GridCell cell = span.col.ColumnIndex < row.Cells.Count ? row.Cells[span.col.ColumnIndex] : null;
                var r = new Rectangle(span.x + AutoScrollPosition.X, row.Bounds.Y, span.w, row.Bounds.Height);
                if (r.Right < RowHeaderWidth || r.Left > ClientSize.Width) continue;
                bool selected = rowSelected || cell != null && cell.IsSelected || span.col.IsSelected;
                bool hot = cell != null && cell == hotCell;
                List<VisualStyle> st = cell != null
                    ? Resolve(CellStyleChain(cell, alternate && Panel.UseAlternateRowStyle), selected, hot, !cell.CanModify)
                    : Resolve(new[] { span.col.CellStyles, Panel.DefaultVisualStyles.CellStyles, DefaultVisualStyles.CellStyles }, selected, false, false);
                Color back = PickBack(st, selected ? Color.FromArgb(160, SystemColors.Highlight) : Color.Empty);
                if (!back.IsEmpty) using (var b = new SolidBrush(back)) g.FillRectangle(b, r);
                if (cell != null && cell == Panel.ActiveCell && Panel.SelectionGranularity != SelectionGranularity.Row)
                    using (var p = new Pen(SystemColors.Highlight)) g.DrawRectangle(p, r.X, r.Y, r.Width - 1, r.Height - 1);
                if (cell == null || cell == EditorCell && editorHost != null) continue;
                var margin = Pick(st, s => s.Margin, m => m != null && (m.Horizontal + m.Vertical) > 0, null);
                var padding = Pick(st, s => s.Padding, m => m != null && (m.Horizontal + m.Vertical) > 0, null);
                Rectangle content = Rectangle.FromLTRB(r.Left + 2 + (margin?.Left ?? 0) + (padding?.Left ?? 0), r.Top + (margin?.Top ?? 0) + (padding?.Top ?? 0),
                    r.Right - 2 - (margin?.Right ?? 0) - (padding?.Right ?? 0), r.Bottom - (margin?.Bottom ?? 0) - (padding?.Bottom ?? 0));
                if (span.col == spans[0].col && level > 0) content.X += level * Panel.LevelIndentSize.Width;
                if (span.col == spans[0].col && Panel.ShowTreeButtons && row.Rows.Count > 0)
                {
                    TextRenderer.DrawText(g, row.Expanded ? "▾" : "▸", Font, new Rectangle(content.X, content.Y, 14, content.Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
                    content.X += 14;
                }
                content.Width = Math.Max(0, content.Width);
                Alignment align = Pick(st, s => s.Alignment, a => a != Alignment.NotSet, Alignment.MiddleLeft);
                Type editor = cell.EditorType ?? cell.RenderType ?? span.col.RenderType ?? span.col.EditorType;
                object v = cell.Value;
                if (v is bool flag || editor == typeof(GridCheckBoxXEditControl))
                {
                    bool on = v is bool bv ? bv : v is string s && bool.TryParse(s, out bool pv) && pv;
                    ControlPaint.DrawCheckBox(g, Place(new Size(13, 13), content, align == Alignment.MiddleLeft ? Alignment.MiddleCenter : align), on ? ButtonState.Checked | ButtonState.Flat : ButtonState.Normal | ButtonState.Flat);
                }
                else if (v is Image img)
                    DrawImage(g, img, content, align);
                else if (v is Color col)
                {
                    Rectangle sw = Rectangle.Inflate(content, -2, -3);
                    using (var b = new SolidBrush(col)) g.FillRectangle(b, sw);
                    g.DrawRectangle(Pens.Gray, sw);
                }
                else if (typeof(GridButtonXEditControl).IsAssignableFrom(editor ?? typeof(object)))
                {
                    ButtonRenderer.DrawButton(g, Rectangle.Inflate(r, -1, -1), CellText(cell), Font, false, System.Windows.Forms.VisualStyles.PushButtonState.Normal);
                    DrawButtonImage(g, span.col, r);
                }
                else
                {
                    bool wrap = Pick(st, s => s.AllowWrap, t => t != Tbool.NotSet, Tbool.NotSet) == Tbool.True
                        || Pick(st, s => s.AllowMultiLine, t => t != Tbool.NotSet, Tbool.NotSet) == Tbool.True;
                    TextRenderer.DrawText(g, CellText(cell), Pick(st, s => s.Font, f => f != null, CellFont(cell)), content,
                        selected && back.IsEmpty ? SystemColors.HighlightText : PickColor(st, s => s.TextColor, ForeColor), AlignFlags(align, wrap));
                }
                Image styleImage = Pick(st, s => s.Image, i => i != null, null);
                if (styleImage != null) DrawImage(g, styleImage, content, Pick(st, s => s.ImageAlignment, a => a != Alignment.NotSet, Alignment.MiddleLeft));
                if (cell.InfoImage != null)
                    DrawImage(g, cell.InfoImage, Rectangle.Inflate(r, -2, -2), span.col.InfoImageAlignment);
            }
            if (Panel.GridLines == GridLines.Horizontal || Panel.GridLines == GridLines.Both)
                using (var p = new Pen(hLine)) g.DrawLine(p, RowHeaderWidth, row.Bounds.Bottom - 1, row.Bounds.Right, row.Bounds.Bottom - 1);
            if (Panel.GridLines == GridLines.Vertical || Panel.GridLines == GridLines.Both)
                using (var p = new Pen(vLine))
                    foreach (var span in spans) g.DrawLine(p, span.x + span.w - 1 + AutoScrollPosition.X, row.Bounds.Top, span.x + span.w - 1 + AutoScrollPosition.X, row.Bounds.Bottom);
        }

        private void DrawButtonImage(Graphics g, GridColumn col, Rectangle r)
        {
            if (col.EditControl is GridButtonXEditControl btn && btn.Image != null) DrawImage(g, btn.Image, r, Alignment.MiddleCenter);
        }

        private static void DrawImage(Graphics g, Image img, Rectangle r, Alignment a)
        {
            try
            {
                Size s = img.Size;
                if (s.Width > r.Width || s.Height > r.Height)
                {
                    double k = Math.Min((double)r.Width / Math.Max(1, s.Width), (double)r.Height / Math.Max(1, s.Height));
                    s = new Size(Math.Max(1, (int)(s.Width * k)), Math.Max(1, (int)(s.Height * k)));
                }
                g.DrawImage(img, Place(s, r, a));
            }
            catch (ArgumentException) { }
        }

        private void PaintHeader(Graphics g, int headerHeight)
        {
            int groupHeight = GroupHeaderHeight;
            g.FillRectangle(SystemBrushes.Control, new Rectangle(0, 0, ClientSize.Width, headerHeight));
            foreach (var span in spans)
            {
                var r = new Rectangle(span.x + AutoScrollPosition.X, groupHeight, span.w, headerHeight - groupHeight);
                span.col.Bounds = r;
                var st = Resolve(HeaderStyles(span.col), span.col.IsSelected, false, false);
                using (var b = new SolidBrush(PickBack(st, SystemColors.Control))) g.FillRectangle(b, r);
                ControlPaint.DrawBorder3D(g, r, Border3DStyle.Etched, Border3DSide.Right | Border3DSide.Bottom);
                Alignment align = Pick(st, s => s.Alignment, a => a != Alignment.NotSet, Alignment.MiddleLeft);
                bool multi = Pick(st, s => s.AllowMultiLine, t => t != Tbool.NotSet, Tbool.NotSet) == Tbool.True;
                Image img = Pick(st, s => s.Image, i => i != null, null);
                if (img != null) DrawImage(g, img, Rectangle.Inflate(r, -1, -1), Pick(st, s => s.ImageAlignment, a => a != Alignment.NotSet, Alignment.MiddleLeft));
                string text = span.col.HeaderText ?? "";
                if (span.col.SortDirection == SortDirection.Ascending && span.col.SortIndicator != SortIndicator.None) text += " ▲";
                if (span.col.SortDirection == SortDirection.Descending && span.col.SortIndicator != SortIndicator.None) text += " ▼";
                TextRenderer.DrawText(g, text, HeaderFont(span.col), Rectangle.Inflate(r, -3, -2), PickColor(st, s => s.TextColor, ForeColor), AlignFlags(align, multi));
            }
            foreach (ColumnGroupHeader gh in Panel.ColumnHeader.GroupHeaders)
            {
                var covered = spans.Where(s => s.col.DisplayIndex >= gh.StartDisplayIndex && s.col.DisplayIndex <= gh.EndDisplayIndex).ToList();
                if (covered.Count == 0) { gh.Bounds = Rectangle.Empty; continue; }
                int left = covered.Min(s => s.x) + AutoScrollPosition.X, right = covered.Max(s => s.x + s.w) + AutoScrollPosition.X;
                gh.Bounds = new Rectangle(left, 0, right - left, groupHeight);
                var st = Resolve(new[] { gh.HeaderStyles, Panel.DefaultVisualStyles.ColumnHeaderStyles, DefaultVisualStyles.ColumnHeaderStyles }, false, false, false);
                using (var b = new SolidBrush(PickBack(st, SystemColors.Control))) g.FillRectangle(b, gh.Bounds);
                ControlPaint.DrawBorder3D(g, gh.Bounds, Border3DStyle.Etched, Border3DSide.Right | Border3DSide.Bottom);
                TextRenderer.DrawText(g, gh.HeaderText ?? gh.Name ?? "", Font, gh.Bounds, PickColor(st, s => s.TextColor, ForeColor),
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
            }
        }

        #endregion

        #region Hit testing and mouse

        private GridElement LineAt(int y) { EnsureLayout(); return lines.Select(l => l.item).FirstOrDefault(e => y >= e.Bounds.Top && y < e.Bounds.Bottom); }

        private GridColumn ColumnAt(int x) { EnsureLayout(); return spans.Where(s => x >= s.x + AutoScrollPosition.X && x < s.x + s.w + AutoScrollPosition.X).Select(s => s.col).FirstOrDefault(); }

        /// <summary>The cell under a client point, or null.</summary>
        public GridCell GetCellAt(Point p)
        {
            if (p.Y < ColumnHeaderHeight) return null;
            GridColumn col = ColumnAt(p.X);
            return LineAt(p.Y) is GridRow r && col != null && col.ColumnIndex < r.Cells.Count ? r.Cells[col.ColumnIndex] : null;
        }

        public GridElement GetElementAt(int x, int y)
        {
            if (y < ColumnHeaderHeight) return ColumnAt(x);
            return (GridElement)GetCellAt(new Point(x, y)) ?? LineAt(y);
        }

        private GridColumn ResizeEdgeAt(Point p)
        {
            EnsureLayout();
            if (!HeaderShown || p.Y >= ColumnHeaderHeight || p.Y < GroupHeaderHeight) return null;
            foreach (var s in spans)
            {
                int edge = s.x + s.w + AutoScrollPosition.X;
                if (Math.Abs(p.X - edge) <= 3 && s.col.ResizeMode != ColumnResizeMode.None && s.col.ResizeMode != ColumnResizeMode.NoResize
                    && s.col.ResizeMode != ColumnResizeMode.Fixed && s.col.ResizeMode != ColumnResizeMode.FixedSize && s.col.AutoSizeMode != ColumnAutoSizeMode.Fill)
                    return s.col;
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && ResizeEdgeAt(e.Location) is GridColumn rc)
            {
                resizing = rc;
                resizeStartX = e.X;
                resizeStartWidth = spans.First(s => s.col == rc).w;
                return;
            }
            if (EditorCell != null && GetCellAt(e.Location) != EditorCell) EndCellEdit(true);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (resizing != null)
            {
                resizing.AutoSizeMode = ColumnAutoSizeMode.None;
                resizing.Width = Math.Max(resizing.MinimumWidth, resizeStartWidth + e.X - resizeStartX);
                return;
            }
            Cursor = ResizeEdgeAt(e.Location) != null ? Cursors.VSplit : Cursors.Default;
            GridCell c = GetCellAt(e.Location);
            if (c != hotCell) { hotCell = c; Invalidate(); }
            string tip = c != null ? (c.InfoImage != null ? c.InfoText : null) : e.Y < ColumnHeaderHeight ? ColumnAt(e.X)?.ToolTip : null;
            if (tip != shownTip) { shownTip = tip; toolTip.SetToolTip(this, tip); }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (hotCell != null) { hotCell = null; Invalidate(); }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (resizing != null)
            {
                GridColumn col = resizing;
                resizing = null;
                ColumnResized?.Invoke(this, new GridColumnEventArgs(Panel, col));
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            EnsureLayout();
            if (Cursor == Cursors.VSplit) return;
            int headerHeight = ColumnHeaderHeight;
            if (HeaderShown && e.Y < headerHeight)
            {
                if (e.Y < GroupHeaderHeight)
                {
                    ColumnGroupHeader gh = Panel.ColumnHeader.GroupHeaders.FirstOrDefault(h => h.Bounds.Contains(e.Location));
                    if (gh != null) ColumnGroupHeaderClick?.Invoke(this, new GridColumnGroupHeaderClickEventArgs(Panel, Panel.ColumnHeader, gh, e));
                }
                else if (ColumnAt(e.X) is GridColumn col) HeaderClicked(col, e);
                return;
            }
            GridElement line = LineAt(e.Y);
            if (line is GridGroup grp)
            {
                var ge = new GridGroupHeaderClickEventArgs(Panel, grp, e);
                GroupHeaderClick?.Invoke(this, ge);
                if (!ge.Cancel) grp.Expanded = !grp.Expanded;
                return;
            }
            if (!(line is GridRow row)) return;
            if (e.X < RowHeaderWidth)
            {
                var rh = new GridRowHeaderClickEventArgs(Panel, row, e);
                RowHeaderClick?.Invoke(this, rh);
                if (!rh.Cancel) SelectFromClick(row, null);
                return;
            }
            GridCell cell = GetCellAt(e.Location);
            if (cell != null && Panel.ShowTreeButtons && row.Rows.Count > 0 && spans.Count > 0 && cell.GridColumn == spans[0].col
                && e.X < cell.Bounds.X + 2 + 14 + LevelOf(row) * Panel.LevelIndentSize.Width)
            {
                row.Expanded = !row.Expanded;
                return;
            }
            bool wasActive = cell != null && cell == Panel.ActiveCell;
            SelectFromClick(row, cell);
            if (cell != null)
            {
                var ce = new GridCellClickEventArgs(Panel, cell, e);
                CellClick?.Invoke(this, ce);
                if (!ce.Cancel && e.Button == MouseButtons.Left && cell.CanModify)
                {
                    IGridCellEditControl ed = EditorFor(cell);
                    if (ed is IClickEditor) ClickEditCell(cell, ed);
                    else if (wasActive && Panel.KeyboardEditMode == KeyboardEditMode.EditOnEntry) BeginCellEdit(cell, true);
                }
            }
            RowClick?.Invoke(this, new GridRowClickEventArgs(Panel, row, e));
        }

        private static int LevelOf(GridElement e)
        {
            int level = 0;
            for (GridElement p = e.Parent; p != null && !(p is GridPanel); p = p.Parent) level++;
            return level;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            GridCell cell = GetCellAt(e.Location);
            if (cell == null) return;
            var de = new GridCellDoubleClickEventArgs(Panel, cell, e);
            CellDoubleClick?.Invoke(this, de);
            if (!de.Cancel && e.Button == MouseButtons.Left && cell.CanModify && !(EditorFor(cell) is IClickEditor)) BeginCellEdit(cell, true);
        }

        private void HeaderClicked(GridColumn col, MouseEventArgs e)
        {
            var he = new GridColumnHeaderClickEventArgs(Panel, col, e);
            ColumnHeaderClick?.Invoke(this, he);
            if (he.Cancel || e.Button != MouseButtons.Left) return;
            switch (Panel.ColumnHeaderClickBehavior)
            {
                case ColumnHeaderClickBehavior.SortAndReorder:
                    if (col.ColumnSortMode != ColumnSortMode.None) SortBy(col);
                    break;
                case ColumnHeaderClickBehavior.Select:
                    if (!Panel.MultiSelect || (ModifierKeys & Keys.Control) == 0) foreach (GridColumn c in Panel.Columns) c.SetSelected(false);
                    col.SetSelected(true);
                    OnSelectionChanged(Panel);
                    break;
            }
        }

        /// <summary>Sorts the rows of every level by the column's values, flipping the direction on each call.</summary>
        private void SortBy(GridColumn col)
        {
            SortDirection dir = col.SortDirection == SortDirection.Ascending ? SortDirection.Descending : SortDirection.Ascending;
            foreach (GridColumn c in Panel.Columns) c.SortDirection = SortDirection.None;
            col.SortDirection = dir;
            SortRows(Panel, col.ColumnIndex, dir);
            RecalcLayout();
        }

        private static void SortRows(GridContainer c, int index, SortDirection dir)
        {
            var items = c.Rows.ToList();
            var sorted = items.OrderBy(e => e is GridRow r && index < r.Cells.Count ? r.Cells[index].Value : null, Comparer<object>.Create(CompareValues)).ToList();
            if (dir == SortDirection.Descending) sorted.Reverse();
            c.Rows.Clear();
            foreach (GridElement e in sorted) c.Rows.Add(e);
            foreach (GridContainer sub in sorted.OfType<GridContainer>()) SortRows(sub, index, dir);
        }

        private static int CompareValues(object a, object b)
        {
            if (a == null) return b == null ? 0 : -1;
            if (b == null) return 1;
            if (a is IComparable ca && a.GetType() == b.GetType()) return ca.CompareTo(b);
            if (double.TryParse(a.ToString(), out double da) && double.TryParse(b.ToString(), out double db)) return da.CompareTo(db);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>Selects after a click: the row or the cell by the panel's granularity, extended with Ctrl or Shift.</summary>
        private void SelectFromClick(GridRow row, GridCell cell)
        {
            GridElement target = Panel.SelectionGranularity == SelectionGranularity.Cell && cell != null ? (GridElement)cell : row;
            if (!target.AllowSelection || !row.AllowSelection) { if (cell != null) Panel.SetActiveCell(cell); return; }
            var changing = new GridSelectionChangingEventArgs(Panel, target);
            SelectionChanging?.Invoke(this, changing);
            if (changing.Cancel) return;
            bool ctrl = Panel.MultiSelect && (ModifierKeys & Keys.Control) != 0;
            bool shift = Panel.MultiSelect && (ModifierKeys & Keys.Shift) != 0;
            List<GridRow> rows = Panel.AllRows();
            if (shift && anchorCell?.GridRow != null && rows.Contains(anchorCell.GridRow))
            {
                int a = rows.IndexOf(anchorCell.GridRow), b = rows.IndexOf(row);
                ClearSelection();
                for (int i = Math.Min(a, b); i <= Math.Max(a, b); i++)
                {
                    if (target is GridCell)
                    {
                        int c1 = Math.Min(anchorCell.ColumnIndex, cell.ColumnIndex), c2 = Math.Max(anchorCell.ColumnIndex, cell.ColumnIndex);
                        for (int k = c1; k <= c2 && k < rows[i].Cells.Count; k++) rows[i].Cells[k].SetSelected(true);
                    }
                    else if (rows[i].AllowSelection) rows[i].SetSelected(true);
                }
            }
            else if (ctrl) target.SetSelected(!target.IsSelected);
            else
            {
                ClearSelection();
                target.SetSelected(true);
                anchorCell = cell ?? row.Cells.FirstOrDefault();
            }
            if (cell != null) Panel.SetActiveCell(cell); else Panel.SetActiveRow(row);
            OnSelectionChanged(Panel);
        }

        private void ClearSelection()
        {
            foreach (GridRow r in Panel.AllRows()) { r.SetSelected(false); foreach (GridCell c in r.Cells) c.SetSelected(false); }
            foreach (GridColumn c in Panel.Columns) c.SetSelected(false);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: case Keys.Tab: return EditorCell == null || (keyData & Keys.KeyCode) != Keys.Tab;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || EditorCell != null) return;
            GridCell active = Panel.ActiveCell;
            List<GridRow> rows = Panel.AllRows().Where(r => r.Visible).ToList();
            int ri = active == null ? -1 : rows.IndexOf(active.GridRow);
            int ci = active?.ColumnIndex ?? 0;
            switch (e.KeyCode)
            {
                case Keys.Down: if (ri + 1 < rows.Count) MoveTo(rows[ri + 1], ci); e.Handled = true; break;
                case Keys.Up: if (ri > 0) MoveTo(rows[ri - 1], ci); e.Handled = true; break;
                case Keys.Right: if (active != null) MoveTo(active.GridRow, ci + 1); e.Handled = true; break;
                case Keys.Left: if (active != null) MoveTo(active.GridRow, ci - 1); e.Handled = true; break;
                case Keys.F2:
                case Keys.Enter:
                    if (active != null && active.CanModify && (e.KeyCode == Keys.F2 || Panel.KeyboardEditMode != KeyboardEditMode.EditOnF2))
                    {
                        IGridCellEditControl ed = EditorFor(active);
                        if (ed is IClickEditor) ClickEditCell(active, ed); else BeginCellEdit(active, true);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void MoveTo(GridRow row, int columnIndex)
        {
            if (row == null || row.Cells.Count == 0) return;
            columnIndex = Math.Max(0, Math.Min(columnIndex, row.Cells.Count - 1));
            SelectFromClick(row, row.Cells[columnIndex]);
            EnsureVisible(row);
        }

        #endregion

        #region Editing

        private IGridCellEditControl EditorFor(GridCell cell)
        {
            if (cell.EditorType != null && typeof(IGridCellEditControl).IsAssignableFrom(cell.EditorType))
                return (IGridCellEditControl)Activator.CreateInstance(cell.EditorType, cell.EditorParams ?? new object[0]);
            return cell.GridColumn?.EditControl;
        }

        private void ClickEditCell(GridCell cell, IGridCellEditControl ed)
        {
            ed.EditorCell = cell;
            var be = new GridEditEventArgs(Panel, cell, ed);
            BeginEdit?.Invoke(this, be);
            if (be.Cancel) return;
            ((IClickEditor)ed).ClickEdit(cell);
            EndEdit?.Invoke(this, new GridEditEventArgs(Panel, cell, ed));
            Invalidate();
        }

        /// <summary>Shows the cell's editor over it; BeginEdit handlers may cancel. Returns the editor, or null.</summary>
        internal IGridCellEditControl BeginCellEdit(GridCell cell, bool selectAll)
        {
            if (cell == null || !cell.CanModify) return null;
            if (EditorCell == cell) return CurrentEditor;
            if (EditorCell != null) EndCellEdit(true);
            IGridCellEditControl ed = EditorFor(cell) ?? new GridTextBoxXEditControl();
            if (ed is IReadOnlyEditor) return null;
            if (ed is IClickEditor) { ClickEditCell(cell, ed); return null; }
            if (Panel.ActiveCell != cell) Panel.SetActiveCell(cell);
            cell.GridRow?.EnsureVisible();
            var host = (Control)ed;
            ed.EditorCell = cell;
            host.Visible = false;
            if (host.Parent != this) Controls.Add(host);
            ed.EditorValue = cell.Value;
            var be = new GridEditEventArgs(Panel, cell, ed);
            BeginEdit?.Invoke(this, be);
            if (be.Cancel) { Controls.Remove(host); return null; }
            EditorCell = cell;
            CurrentEditor = ed;
            editorHost = host;
            ed.EditorValueChanged += Editor_ValueChanged;
            host.KeyDown += Editor_KeyDown;
            host.Leave += Editor_Leave;
            PlaceEditor();
            host.Visible = true;
            host.Focus();
            if (selectAll && host is TextBox tb) tb.SelectAll();
            Invalidate();
            return ed;
        }

        private void PlaceEditor()
        {
            if (editorHost == null || EditorCell == null) return;
            Rectangle r = EditorCell.Bounds;
            editorHost.Bounds = new Rectangle(r.X, r.Y, Math.Max(20, r.Width), Math.Max(r.Height, editorHost is ComboBox ? editorHost.Height : r.Height));
        }

        private void Editor_ValueChanged(object sender, EventArgs e)
        {
            if (EditorCell != null) EditorValueChanged?.Invoke(this, new GridEditEventArgs(Panel, EditorCell, CurrentEditor));
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) { EndCellEdit(false); e.Handled = e.SuppressKeyPress = true; Focus(); }
            else if (e.KeyCode == Keys.Enter && !(sender is ComboBox cb && cb.DroppedDown)) { EndCellEdit(true); e.Handled = e.SuppressKeyPress = true; Focus(); }
        }

        private void Editor_Leave(object sender, EventArgs e)
        {
            if (IsHandleCreated && !IsDisposed) BeginInvoke((Action)(() => { if (editorHost == sender) EndCellEdit(true); }));
        }

        /// <summary>Closes the editor; when committing, EndEdit handlers may cancel and the value goes into the cell.</summary>
        internal void EndCellEdit(bool commit)
        {
            if (EditorCell == null) return;
            GridCell cell = EditorCell;
            IGridCellEditControl ed = CurrentEditor;
            Control host = editorHost;
            EditorCell = null;
            CurrentEditor = null;
            editorHost = null;
            ed.EditorValueChanged -= Editor_ValueChanged;
            host.KeyDown -= Editor_KeyDown;
            host.Leave -= Editor_Leave;
            if (commit)
            {
                var ee = new GridEditEventArgs(Panel, cell, ed);
                EndEdit?.Invoke(this, ee);
                if (!ee.Cancel) cell.Value = ConvertLike(ed.EditorValue, cell.Value);
            }
            host.Visible = false;
            Controls.Remove(host);
            Invalidate();
        }

        /// <summary>Keeps the cell's value type when a text editor hands back a string; text that doesn't convert keeps the old value.</summary>
        private static object ConvertLike(object value, object old)
        {
            if (old == null || value == null || old.GetType() == value.GetType() || !(value is string s)) return value;
            if (old is Image) return old;
            try { return Convert.ChangeType(s, old.GetType()); }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException) { return old; }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing) toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
