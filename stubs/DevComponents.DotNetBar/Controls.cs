// Stand-in for the DotNetBar UI library: the stand-alone controls of the DotNetBar namespace (button,
// label, colour picker, property grid) built on their WinForms twins.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    internal static class Markup
    {
        private static readonly Regex Tag = new Regex("<[^>]+>");

        /// <summary>Text with the library's simple markup reduced to plain text (line breaks kept).</summary>
        public static string Plain(string text) =>
            string.IsNullOrEmpty(text) || text.IndexOf('<') < 0 ? text
                : System.Net.WebUtility.HtmlDecode(Tag.Replace(Regex.Replace(text, "<br\\s*/?>", "\n", RegexOptions.IgnoreCase), ""));

        internal static readonly ToolTip Tip = new ToolTip();
    }

    /// <summary>A button with optional drop-down sub-items and a checked state.</summary>
    public class ButtonX : Button, ICommandSource
    {
        private readonly BaseItem _root = new BaseItem();
        private bool _checked;
        private string _tooltip;

        public ButtonX() { _root._container = this; }

        public eDotNetBarStyle Style { get; set; }
        public eButtonColor ColorTable { get; set; }
        public SubItemsCollection SubItems => _root.SubItems;
        public eImagePosition ImagePosition { get; set; }
        public eButtonTextAlignment TextAlignment { get; set; }
        /// <summary>
        /// Symbol, SymbolSize and SymbolColor are only stored and nothing is drawn. DotNetBar's
        /// ButtonX draws the symbol glyph on the button.
        /// </summary>
        public string Symbol { get; set; }
        public float SymbolSize { get; set; }
        public Color SymbolColor { get; set; }
        public Color TextColor { get => ForeColor; set => ForeColor = value; }
        public bool AutoExpandOnClick { get; set; }
        public bool AutoCheckOnClick { get; set; }
        public bool ShowSubItems { get; set; } = true;
        public bool SplitButton { get; set; }
        public Size ImageFixedSize { get; set; }
        public int ImageTextSpacing { get; set; }
        public int SubItemsExpandWidth { get; set; }
        public bool DisabledImagesGrayScale { get; set; }
        public ShortcutsCollection Shortcuts { get; } = new ShortcutsCollection();
        public object CommandParameter { get; set; }
        public Command Command { get; set; }
        public event EventHandler CheckedChanged;

        public string Tooltip { get => _tooltip; set { _tooltip = value; Markup.Tip.SetToolTip(this, value); } }

        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                FlatStyle = value ? FlatStyle.Flat : FlatStyle.Standard;
                CheckedChanged?.Invoke(this, EventArgs.Empty);
                Invalidate();
            }
        }

        public bool Expanded
        {
            get => _root.Expanded;
            set => _root.Expanded = value;
        }

        public void Popup(Point screenPoint) => _root.Popup(screenPoint);
        public void ClosePopup() => _root.ClosePopup();

        protected override void OnClick(EventArgs e)
        {
            if (AutoCheckOnClick) Checked = !Checked;
            if (SubItems.Count > 0 && (AutoExpandOnClick || ShowSubItems && !SplitButton))
                _root.Popup(PointToScreen(new Point(0, Height)));
            base.OnClick(e);
            Command?.Execute(this);
        }
    }

    /// <summary>A label with a background style, image and simple markup.</summary>
    public class LabelX : Label
    {
        private string _text;
        public LabelX() { }
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        public eBorderType BorderType { get; set; }
        public eImagePosition ImagePosition { get; set; }
        public int ImageTextSpacing { get; set; }
        public int PaddingLeft { get => Padding.Left; set => Padding = new Padding(value, Padding.Top, Padding.Right, Padding.Bottom); }
        public int PaddingTop { get => Padding.Top; set => Padding = new Padding(Padding.Left, value, Padding.Right, Padding.Bottom); }
        /// <summary>
        /// WordWrap is only stored and does not change how the text wraps, unlike DotNetBar's
        /// LabelX.
        /// </summary>
        public bool WordWrap { get; set; }
        public bool EnableMarkup { get; set; } = true;
        public bool FontBold { get => Font.Bold; set => Font = new Font(Font, value ? FontStyle.Bold : FontStyle.Regular); }
        private StringAlignment _align, _lineAlign = StringAlignment.Center;
        public StringAlignment TextAlignment { get => _align; set { _align = value; UpdateAlign(); } }
        public StringAlignment TextLineAlignment { get => _lineAlign; set { _lineAlign = value; UpdateAlign(); } }

        /// <summary>
        /// With EnableMarkup on, the stub strips the tags and shows plain text. DotNetBar renders
        /// that markup as formatting such as bold text and colours.
        /// </summary>
        public override string Text { get => _text ?? base.Text; set { _text = value; base.Text = EnableMarkup ? Markup.Plain(value) : value; } }

        private void UpdateAlign()
        {
            int col = _align == StringAlignment.Near ? 0 : _align == StringAlignment.Center ? 1 : 2;
            int row = _lineAlign == StringAlignment.Near ? 0 : _lineAlign == StringAlignment.Center ? 1 : 2;
            TextAlign = (ContentAlignment)(1 << (row * 4 + col));
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            BackgroundStyle.Paint(e.Graphics, ClientRectangle);
        }
    }

    /// <summary>A button that picks a colour.</summary>
    public class ColorPickerButton : ButtonX
    {
        private Color _color = Color.Empty;
        public event EventHandler SelectedColorChanged;
        public event EventHandler PopupOpen;
        public event EventHandler PopupClose;
        public Rectangle SelectedColorImageRectangle { get; set; }
        public ColorItem[][] CustomStandardColors { get; set; }
        public Color SelectedColor
        {
            get => _color;
            set { if (_color == value) return; _color = value; Invalidate(); SelectedColorChanged?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>Opens the drop-down at a screen point. The stand-in has no drop-down: its items are
        /// prepared (PopupOpen) and it closes again; a colour is picked by clicking the button.</summary>
        public new void Popup(Point screenPoint)
        {
            PopupOpen?.Invoke(this, EventArgs.Empty);
            PopupClose?.Invoke(this, EventArgs.Empty);
        }

        private void Pick()
        {
            PopupOpen?.Invoke(this, EventArgs.Empty);
            using (var d = new ColorDialog { Color = _color.IsEmpty ? Color.Black : _color, FullOpen = true })
            {
                if (CustomStandardColors != null) d.CustomColors = CustomStandardColors.SelectMany(r => r).Take(16).Select(i => i.Color.R | i.Color.G << 8 | i.Color.B << 16).ToArray();
                if (d.ShowDialog(FindForm()) == DialogResult.OK) SelectedColor = d.Color;
            }
            PopupClose?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnClick(EventArgs e)
        {
            // A click opens the Windows colour dialog, whereas DotNetBar's ColorPickerButton drops
            // down its own colour palette.
            if (SubItems.Count == 0) Pick();
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            var r = SelectedColorImageRectangle.IsEmpty ? new Rectangle(3, Height - 7, Width - 6, 4) : SelectedColorImageRectangle;
            if (!_color.IsEmpty) using (var b = new SolidBrush(_color)) pevent.Graphics.FillRectangle(b, r);
        }
    }

    /// <summary>Looks of a property grid.</summary>
    public class AdvPropertyGridAppearance
    {
        public ElementStyle CategoryStyle { get; set; } = new ElementStyle();
    }

    /// <summary>A property grid: a tree with one row per property of the selected object (name, value);
    /// editing the value cell sets the property through its type converter.</summary>
    public class AdvPropertyGrid : Control, ISupportInitialize
    {
        private object _selected;

        public void BeginInit() { }
        public void EndInit() { }

        public AdvPropertyGrid()
        {
            PropertyTree = new DevComponents.AdvTree.AdvTree { Dock = DockStyle.Fill };
            PropertyTree.Columns.Add(new DevComponents.AdvTree.ColumnHeader("Property"));
            PropertyTree.Columns.Add(new DevComponents.AdvTree.ColumnHeader("Value"));
            PropertyTree.AfterCellEdit += OnAfterCellEdit;
            Controls.Add(PropertyTree);
        }

        public DevComponents.AdvTree.AdvTree PropertyTree { get; }
        public Color GridLinesColor { get => PropertyTree.GridLinesColor; set => PropertyTree.GridLinesColor = value; }
        public AdvPropertyGridAppearance Appearance { get; } = new AdvPropertyGridAppearance();
        public ePropertySort PropertySort { get; set; }
        public ePropertySort SubPropertiesDefaultSort { get; set; }

        public object SelectedObject
        {
            get => _selected;
            set { _selected = value; RefreshProperties(); }
        }

        /// <summary>Rebuilds the rows from the selected object's browsable properties.</summary>
        public void RefreshProperties()
        {
            PropertyTree.BeginUpdate();
            PropertyTree.Nodes.Clear();
            if (_selected != null)
            {
                var props = TypeDescriptor.GetProperties(_selected).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable);
                // Any sort other than None puts the rows in one flat list ordered by category and
                // then name. DotNetBar's grid shows categorized properties grouped under category
                // rows.
                if (PropertySort != ePropertySort.None) props = props.OrderBy(p => p.Category).ThenBy(p => p.DisplayName);
                foreach (var p in props)
                {
                    var n = new DevComponents.AdvTree.Node(p.DisplayName) { Tag = p };
                    n.Cells[0].Editable = false;
                    n.Cells.Add(new DevComponents.AdvTree.Cell(p.Converter.ConvertToString(p.GetValue(_selected))) { Editable = !p.IsReadOnly });
                    PropertyTree.Nodes.Add(n);
                }
            }
            PropertyTree.EndUpdate();
        }

        private void OnAfterCellEdit(object sender, DevComponents.AdvTree.CellEditEventArgs e)
        {
            if (!(e.Cell.Parent?.Tag is PropertyDescriptor p) || _selected == null) return;
            try { p.SetValue(_selected, p.Converter.ConvertFromString(e.NewText)); }
            catch (Exception) { e.Cancel = true; }
        }
    }
}
