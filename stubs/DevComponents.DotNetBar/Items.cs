// Stand-in for the DotNetBar UI library: items (buttons, labels, text/combo/check boxes, hosted
// controls, containers) as components that hold their state and sub-items, show as plain WinForms
// controls inside an item container, show their sub-items as a drop-down menu, and raise their events
// when used.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>An item that hands a parameter to the command it runs.</summary>
    public interface ICommandSource
    {
        Command Command { get; set; }
        object CommandParameter { get; set; }
    }

    /// <summary>A command shared by several items; Executed is raised with the item as sender.</summary>
    public class Command : Component
    {
        public Command() { }
        public Command(IContainer container) { container?.Add(this); }
        public string Name { get; set; }
        public event EventHandler Executed;
        public void Execute(ICommandSource source) => Executed?.Invoke(source ?? (object)this, EventArgs.Empty);
    }

    /// <summary>The sub-items of an item or the items of a container; tells its owner of changes.</summary>
    public class SubItemsCollection : Collection<BaseItem>
    {
        private readonly BaseItem _owner;
        private int _updating;
        internal event EventHandler Changed;

        public SubItemsCollection() { }
        internal SubItemsCollection(BaseItem owner) { _owner = owner; }

        public void AddRange(BaseItem[] items)
        {
            _updating++;
            try { foreach (var i in items) Add(i); }
            finally { _updating--; }
            OnChanged();
        }

        public void AddRange(IEnumerable<BaseItem> items) => AddRange(items.ToArray());
        public BaseItem this[string name] => this.FirstOrDefault(i => i.Name == name);
        public bool Contains(string name) => this.Any(i => i.Name == name);
        public int IndexOf(string name) { for (int i = 0; i < Count; i++) if (this[i].Name == name) return i; return -1; }
        public void Remove(string name) { var i = this[name]; if (i != null) Remove(i); }
        public void Sort() => Sort(Comparer<BaseItem>.Create((a, b) => string.Compare(a.Text, b.Text, StringComparison.CurrentCulture)));
        public void Sort(IComparer<BaseItem> comparer)
        {
            var list = this.ToList();
            list.Sort(comparer);
            _updating++;
            try { Clear(); foreach (var i in list) Add(i); }
            finally { _updating--; }
            OnChanged();
        }

        public BaseItem[] ToArray() => this.ToArray<BaseItem>();
        public void RemoveRange(int index, int count)
        {
            _updating++;
            try { for (int i = 0; i < count; i++) RemoveAt(index); }
            finally { _updating--; }
            OnChanged();
        }

        protected override void InsertItem(int index, BaseItem item)
        {
            base.InsertItem(index, item);
            item.Parent = _owner;
            OnChanged();
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            if (item.Parent == _owner) item.Parent = null;
            OnChanged();
        }

        protected override void ClearItems()
        {
            foreach (var i in this) if (i.Parent == _owner) i.Parent = null;
            base.ClearItems();
            OnChanged();
        }

        protected override void SetItem(int index, BaseItem item)
        {
            base.SetItem(index, item);
            item.Parent = _owner;
            OnChanged();
        }

        internal void OnChanged()
        {
            if (_updating > 0) return;
            Changed?.Invoke(this, EventArgs.Empty);
            _owner?.OnSubItemsChanged();
        }
    }

    /// <summary>Base of all items: state, sub-items and the events every item raises.</summary>
    public class BaseItem : Component, ICommandSource
    {
        private static readonly ToolTip SharedTip = new ToolTip();
        private string _text = "";
        private bool _visible = true, _enabled = true;
        private Image _image;
        private string _tooltip;
        internal Control View;

        public BaseItem() { SubItems = new SubItemsCollection(this); }
        public BaseItem(string name) : this() { Name = name; }
        public BaseItem(string name, string text) : this() { Name = name; _text = text ?? ""; }

        public string Name { get; set; } = "";
        public string GlobalName { get; set; } = "";
        public bool GlobalItem { get; set; }
        public object Tag { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        public string KeyTips { get; set; }
        public bool CanCustomize { get; set; }
        public bool BeginGroup { get; set; }
        public bool Stretch { get; set; }
        public bool AutoCollapseOnClick { get; set; } = true;
        public bool AutoExpandOnClick { get; set; }
        public bool ShowSubItems { get; set; } = true;
        public eItemAlignment ItemAlignment { get; set; }
        public ShortcutsCollection Shortcuts { get; } = new ShortcutsCollection();
        public Cursor Cursor { get; set; }
        public SubItemsCollection SubItems { get; }
        public BaseItem Parent { get; internal set; }
        public object CommandParameter { get; set; }
        public Command Command { get; set; }
        public Size FixedSize { get; set; }
        public int SubItemsExpandWidth { get; set; }

        public virtual string Text { get => _text; set { _text = value ?? ""; UpdateView(); } }
        public virtual bool Visible { get => _visible; set { _visible = value; UpdateView(); } }
        public virtual bool Enabled { get => _enabled; set { _enabled = value; UpdateView(); } }
        public virtual Image Image { get => _image; set { _image = value; UpdateView(); } }
        public string Tooltip { get => _tooltip; set { _tooltip = value; UpdateView(); } }

        public int Width { get => Size.Width; set => Size = new Size(value, Size.Height); }
        public int Height { get => Size.Height; set => Size = new Size(Size.Width, value); }
        private Size _size;
        public Size Size
        {
            get => View != null ? View.Size : _size;
            set { _size = value; if (View != null && value.Width > 0 && value.Height > 0) View.Size = value; }
        }

        public Rectangle DisplayRectangle => View != null ? View.Bounds : new Rectangle(Point.Empty, _size);

        /// <summary>The control that shows this item, or the one that shows its nearest container.</summary>
        public Control ContainerControl
        {
            get
            {
                if (View?.Parent != null) return View.Parent;
                for (var p = Parent; p != null; p = p.Parent) if (p.View != null) return p.View;
                return _container;
            }
        }
        internal Control _container;

        private bool _expanded;
        public bool Expanded
        {
            get => _expanded;
            set { if (_expanded != value) SetExpanded(value); }
        }

        /// <summary>Opens or closes the item's drop-down.</summary>
        internal virtual void SetExpanded(bool value)
        {
            if (value) ShowPopupBelow(); else ClosePopup();
        }

        /// <summary>Marks the item expanded or not and raises ExpandChange.</summary>
        internal void SetExpandedState(bool value)
        {
            if (_expanded == value) return;
            _expanded = value;
            ExpandChange?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Click;
        public event EventHandler ExpandChange;
        public event DotNetBarManager.PopupOpenEventHandler PopupOpen;
        public event EventHandler PopupClose;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event EventHandler MouseEnter;
        public event EventHandler MouseLeave;
        public event EventHandler TextChanged;
        public event EventHandler GotFocus;
        public event EventHandler LostFocus;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;

        public bool InvokeRequired => ContainerControl?.InvokeRequired ?? false;
        public object Invoke(Delegate method, params object[] args) =>
            InvokeRequired ? ContainerControl.Invoke(method, args) : method.DynamicInvoke(args);

        public Point PointToScreen(Point p)
        {
            var c = View ?? ContainerControl;
            return c != null ? c.PointToScreen(p) : p;
        }

        /// <summary>Runs the item as if the user clicked it.</summary>
        public void RaiseClick() => OnClick(EventArgs.Empty);

        protected virtual void OnClick(EventArgs e)
        {
            Click?.Invoke(this, e);
            Command?.Execute(this);
            for (Control c = ContainerControl; c != null; c = c.Parent)
                if (c is IItemHost h) { h.OnItemClick(this); break; }
            if (AutoCollapseOnClick)
                for (var p = Parent; p != null; p = p.Parent) p.ClosePopup();
        }

        public virtual void RecalcSize() { if (View != null) View.PerformLayout(); }
        public void Refresh() { if (!PostToViewThread(Refresh)) { ApplyView(); View?.Refresh(); } }
        public virtual BaseItem Copy() { var c = (BaseItem)MemberwiseClone(); c.View = null; return c; }
        public object Clone() => Copy();

        protected void RaiseTextChanged() => TextChanged?.Invoke(this, EventArgs.Empty);
        protected void RaiseMouseDown(MouseEventArgs e) => MouseDown?.Invoke(this, e);
        protected void RaiseMouseUp(MouseEventArgs e) => MouseUp?.Invoke(this, e);

        internal virtual void OnSubItemsChanged() { }

        #region view: the plain control that shows the item in a container

        /// <summary>Makes the control that shows this item; null when it shows nothing.</summary>
        internal virtual Control CreateView()
        {
            var b = new Button { AutoSize = true, FlatStyle = FlatStyle.Flat, Margin = new Padding(1) };
            b.FlatAppearance.BorderSize = 0;
            b.Click += (s, e) =>
            {
                if (SubItems.Count > 0 && (AutoExpandOnClick || Click == null)) ShowPopupBelow();
                else RaiseClick();
            };
            return b;
        }

        /// <summary>Gets the item's view, making it on first use, and hooks the common events.</summary>
        internal Control GetView(Control host)
        {
            if (host != null) _container = host;
            if (View == null || View.IsDisposed)
            {
                View = CreateView();
                if (View == null) return null;
                View.MouseDown += (s, e) => MouseDown?.Invoke(this, e);
                View.MouseUp += (s, e) => MouseUp?.Invoke(this, e);
                View.MouseEnter += (s, e) => MouseEnter?.Invoke(this, e);
                View.MouseLeave += (s, e) => MouseLeave?.Invoke(this, e);
                View.GotFocus += (s, e) => GotFocus?.Invoke(this, e);
                View.LostFocus += (s, e) => LostFocus?.Invoke(this, e);
                View.KeyDown += (s, e) => KeyDown?.Invoke(this, e);
                View.KeyUp += (s, e) => KeyUp?.Invoke(this, e);
                if (_size.Width > 0 && _size.Height > 0) { View.AutoSize = false; View.Size = _size; }
                if (FixedSize.Width > 0 && FixedSize.Height > 0) { View.AutoSize = false; View.Size = FixedSize; }
            }
            UpdateView();
            return View;
        }

        /// <summary>Hands the action to the thread that made the view when called from another (Mono's WinForms is not safe across threads); false when the caller runs it.</summary>
        private bool PostToViewThread(Action action)
        {
            var v = View;
            if (v == null || v.IsDisposed || !v.IsHandleCreated || !v.InvokeRequired) return false;
            v.BeginInvoke(action);
            return true;
        }

        /// <summary>Copies the item's state onto its view, on the view's thread.</summary>
        internal void UpdateView() { if (!PostToViewThread(ApplyView)) ApplyView(); }

        /// <summary>Copies the item's state onto its view.</summary>
        internal virtual void ApplyView()
        {
            if (View == null || View.IsDisposed) return;
            View.Visible = _visible;
            View.Enabled = _enabled;
            if (!(View is TextBoxBase) && !(View is ComboBox)) View.Text = Markup.Plain(_text);
            if (View is ButtonBase bb) bb.Image = _image;
            if (View is Label lb) lb.Image = _image;
            SharedTip.SetToolTip(View, _tooltip);
        }

        #endregion

        #region popup: the sub-items as a drop-down menu

        private ContextMenuStrip _menu;

        /// <summary>Shows the sub-items as a menu at the screen point.</summary>
        public void Popup(Point screenPoint)
        {
            ClosePopup();
            _menu = new ContextMenuStrip();
            foreach (var i in SubItems) { var m = i.CreateMenuItem(); if (m != null) _menu.Items.Add(m); }
            _menu.Closed += (s, e) =>
            {
                if (_menu != s) return;
                _menu = null;
                _expanded = false;
                PopupClose?.Invoke(this, EventArgs.Empty);
                ExpandChange?.Invoke(this, EventArgs.Empty);
            };
            _expanded = true;
            PopupOpen?.Invoke(this, new PopupOpenEventArgs());
            ExpandChange?.Invoke(this, EventArgs.Empty);
            _menu.Show(screenPoint);
        }

        public void Popup(int x, int y) => Popup(new Point(x, y));

        public void ClosePopup() { if (_menu != null) _menu.Close(); else if (_expanded) SetExpanded(false); }

        private void ShowPopupBelow()
        {
            var c = View ?? ContainerControl;
            Popup(c != null ? c.PointToScreen(new Point(0, View != null ? View.Height : 0)) : Cursor.Position);
        }

        /// <summary>Makes the menu entry that shows this item in a drop-down.</summary>
        internal virtual ToolStripItem CreateMenuItem()
        {
            if (!Visible) return null;
            var m = new ToolStripMenuItem(Markup.Plain(Text), Image) { Enabled = Enabled, ToolTipText = Tooltip, Tag = this };
            foreach (var i in SubItems) { var s = i.CreateMenuItem(); if (s != null) m.DropDownItems.Add(s); }
            if (SubItems.Count == 0) m.Click += (s, e) => RaiseClick();
            m.MouseDown += (s, e) => MouseDown?.Invoke(this, e);
            m.MouseUp += (s, e) => MouseUp?.Invoke(this, e);
            m.MouseEnter += (s, e) => MouseEnter?.Invoke(this, e);
            m.MouseLeave += (s, e) => MouseLeave?.Invoke(this, e);
            return m;
        }

        #endregion
    }

    /// <summary>A button item: text, image, checked state, optional drop-down of sub-items.</summary>
    public class ButtonItem : BaseItem
    {
        private bool _checked;
        public ButtonItem() { }
        public ButtonItem(string name) : base(name) { }
        public ButtonItem(string name, string text) : base(name, text) { }

        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                if (value && !string.IsNullOrEmpty(OptionGroup) && Parent != null)
                    foreach (var o in Parent.SubItems.OfType<ButtonItem>())
                        if (o != this && o.OptionGroup == OptionGroup) o.Checked = false;
                UpdateView();
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler CheckedChanged;
        public bool AutoCheckOnClick { get; set; }
        public string OptionGroup { get; set; }
        public eButtonStyle ButtonStyle { get; set; }
        public eImagePosition ImagePosition { get; set; }
        public int ImagePaddingHorizontal { get; set; }
        public int ImagePaddingVertical { get; set; }
        public eButtonColor ColorTable { get; set; }
        public string Symbol { get; set; }
        public float SymbolSize { get; set; }
        public Color SymbolColor { get; set; }
        public bool SplitButton { get; set; }
        public Image DisabledImage { get; set; }
        public Image PressedImage { get; set; }
        public Image ImageSmall { get; set; }
        public Size ImageFixedSize { get; set; }
        public Color ForeColor { get; set; } = Color.Empty;
        public eHotTrackingStyle HotTrackingStyle { get; set; }
        public bool ClickAutoRepeat { get; set; }
        public string NotificationMarkText { get; set; }
        public Point NotificationMarkOffset { get; set; }
        public Point PopupLocation { get; set; }
        public ePopupSide PopupSide { get; set; }
        public ePopupType PopupType { get; set; }
        public int PopupWidth { get; set; }

        /// <summary>Flashes the item to draw attention; a plain stand-in only repaints it.</summary>
        public void Pulse() => View?.Invalidate();
        public void Pulse(int count) => View?.Invalidate();

        protected override void OnClick(EventArgs e)
        {
            if (AutoCheckOnClick) Checked = !Checked;
            base.OnClick(e);
        }

        internal override Control CreateView()
        {
            var v = base.CreateView();
            ((Button)v).TextImageRelation = ImagePosition == eImagePosition.Top ? TextImageRelation.ImageAboveText
                : ImagePosition == eImagePosition.Bottom ? TextImageRelation.TextAboveImage
                : ImagePosition == eImagePosition.Right ? TextImageRelation.TextBeforeImage : TextImageRelation.ImageBeforeText;
            return v;
        }

        internal override void ApplyView()
        {
            base.ApplyView();
            if (View is Button b)
            {
                b.BackColor = _checked ? SystemColors.Highlight : Color.Transparent;
                b.ForeColor = _checked ? SystemColors.HighlightText : (ForeColor.IsEmpty ? SystemColors.ControlText : ForeColor);
                b.UseVisualStyleBackColor = !_checked;
            }
        }

        internal override ToolStripItem CreateMenuItem()
        {
            var m = base.CreateMenuItem() as ToolStripMenuItem;
            if (m != null) m.Checked = _checked;
            return m;
        }
    }

    /// <summary>A text label item.</summary>
    public class LabelItem : BaseItem
    {
        public LabelItem() { }
        public LabelItem(string name) : base(name) { }
        public LabelItem(string name, string text) : base(name, text) { }
        public Color ForeColor { get; set; } = Color.Empty;
        public Color BackColor { get; set; } = Color.Empty;
        public eBorderType BorderType { get; set; }
        public eBorderSide BorderSide { get; set; }
        public Color SingleLineColor { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingBottom { get; set; }
        public bool WordWrap { get; set; }
        public eImagePosition ImagePosition { get; set; }
        public StringAlignment TextAlignment { get; set; }
        public StringAlignment TextLineAlignment { get; set; } = StringAlignment.Center;
        public Font Font { get; set; }
        public bool FontBold { get; set; }
        public bool MouseDownCapture { get; set; }

        internal override Control CreateView()
        {
            var l = new Label { AutoSize = !WordWrap, Margin = new Padding(1) };
            l.Click += (s, e) => RaiseClick();
            return l;
        }

        internal override void ApplyView()
        {
            base.ApplyView();
            if (View is Label l)
            {
                if (!ForeColor.IsEmpty) l.ForeColor = ForeColor;
                if (!BackColor.IsEmpty) l.BackColor = BackColor;
                if (Font != null) l.Font = Font;
                else if (FontBold) l.Font = new Font(l.Font, FontStyle.Bold);
                l.Padding = new Padding(PaddingLeft, PaddingTop, PaddingRight, PaddingBottom);
                // Both branches give BorderStyle.None, so no border is drawn whatever BorderType,
                // BorderSide or SingleLineColor say, while the library's label item draws the
                // chosen border.
                l.BorderStyle = BorderType == eBorderType.None ? BorderStyle.None : BorderStyle.None;
            }
        }

        internal override ToolStripItem CreateMenuItem() =>
            Visible ? new ToolStripLabel(Text, Image) { ForeColor = ForeColor.IsEmpty ? SystemColors.ControlText : ForeColor } : null;
    }

    /// <summary>An item holding a text box.</summary>
    public class TextBoxItem : BaseItem
    {
        public TextBoxItem() { TextBox.TextChanged += (s, e) => RaiseTextChanged(); }
        public TextBoxItem(string name) : this() { Name = name; }
        public TextBoxItem(string name, string text) : this() { Name = name; Text = text; }
        public Controls.TextBoxX TextBox { get; } = new Controls.TextBoxX();
        public override string Text { get => TextBox.Text; set => TextBox.Text = value ?? ""; }
        public int TextBoxWidth { get => TextBox.Width; set => TextBox.Width = value; }
        public int TextBoxHeight { get => TextBox.Height; set => TextBox.Height = value; }
        public string WatermarkText { get => TextBox.WatermarkText; set => TextBox.WatermarkText = value; }
        public Color WatermarkColor { get => TextBox.WatermarkColor; set => TextBox.WatermarkColor = value; }
        public void Focus() => TextBox.Focus();
        internal override Control CreateView() => TextBox;
        internal override ToolStripItem CreateMenuItem() => Visible ? new ToolStripControlHost(GetView(null)) : null;
    }

    /// <summary>An item holding a combo box.</summary>
    public class ComboBoxItem : BaseItem
    {
        public ComboBoxItem() { ComboBoxEx.SelectedIndexChanged += (s, e) => SelectedIndexChanged?.Invoke(this, e); }
        public ComboBoxItem(string name) : this() { Name = name; }
        public ComboBoxItem(string name, string text) : this() { Name = name; Caption = text; }
        public Controls.ComboBoxEx ComboBoxEx { get; } = new Controls.ComboBoxEx();
        public event EventHandler SelectedIndexChanged;
        public ComboBox.ObjectCollection Items => ComboBoxEx.Items;
        public override string Text { get => ComboBoxEx.Text; set => ComboBoxEx.Text = value ?? ""; }
        public string Caption { get; set; }
        public bool AlwaysShowCaption { get; set; }
        public bool IsStandalone { get; set; } = true;
        public bool FontCombo { get; set; }
        public bool PreventEnterBeep { get; set; }
        public Color LabelForeColor { get; set; }
        public int ComboWidth { get => ComboBoxEx.Width; set => ComboBoxEx.Width = value; }
        public int DropDownHeight { get => ComboBoxEx.DropDownHeight; set { if (value > 0) ComboBoxEx.DropDownHeight = value; } }
        public int DropDownWidth { get => ComboBoxEx.DropDownWidth; set { if (value > 0) ComboBoxEx.DropDownWidth = value; } }
        public int ItemHeight { get => ComboBoxEx.ItemHeight; set { if (value > 0) ComboBoxEx.ItemHeight = value; } }
        public ComboBoxStyle DropDownStyle { get => ComboBoxEx.DropDownStyle; set => ComboBoxEx.DropDownStyle = value; }
        public int SelectedIndex { get => ComboBoxEx.SelectedIndex; set => ComboBoxEx.SelectedIndex = value; }
        public object SelectedItem { get => ComboBoxEx.SelectedItem; set => ComboBoxEx.SelectedItem = value; }
        internal override Control CreateView() => ComboBoxEx;
        internal override ToolStripItem CreateMenuItem() => Visible ? new ToolStripControlHost(GetView(null)) : null;
    }

    /// <summary>Arguments of a check-box item's CheckedChanged.</summary>
    public class CheckBoxChangeEventArgs : EventArgs
    {
        public CheckBoxChangeEventArgs(bool newChecked, eEventSource source) { NewChecked = newChecked; EventSource = source; }
        public bool NewChecked { get; }
        public eEventSource EventSource { get; }
    }
    public enum eEventSource { Code, Mouse, Keyboard }
    public delegate void CheckBoxChangeEventHandler(object sender, CheckBoxChangeEventArgs e);

    /// <summary>A check-box item.</summary>
    public class CheckBoxItem : BaseItem
    {
        private bool _checked;
        public CheckBoxItem() { }
        public CheckBoxItem(string name) : base(name) { }
        public CheckBoxItem(string name, string text) : base(name, text) { }
        public event CheckBoxChangeEventHandler CheckedChanged;
        public bool Checked { get => _checked; set => SetChecked(value, eEventSource.Code); }
        public eCheckBoxStyle CheckBoxStyle { get; set; }
        public eCheckBoxPosition CheckBoxPosition { get; set; }

        private void SetChecked(bool value, eEventSource source)
        {
            if (_checked == value) return;
            _checked = value;
            if (View is CheckBox c) c.Checked = value;
            CheckedChanged?.Invoke(this, new CheckBoxChangeEventArgs(value, source));
        }

        internal override Control CreateView()
        {
            // Any change made on the check box reports Mouse, keyboard toggles included, so
            // eEventSource.Keyboard never appears here. CheckBoxStyle.RadioButton still shows a
            // plain check box, where the library draws a radio button for that style.
            var c = new CheckBox { AutoSize = true, Checked = _checked, Margin = new Padding(1) };
            c.CheckedChanged += (s, e) => { SetChecked(c.Checked, eEventSource.Mouse); };
            c.Click += (s, e) => RaiseClick();
            return c;
        }

        internal override ToolStripItem CreateMenuItem()
        {
            if (!Visible) return null;
            var m = new ToolStripMenuItem(Text) { Checked = _checked, CheckOnClick = true, Enabled = Enabled };
            m.CheckedChanged += (s, e) => SetChecked(m.Checked, eEventSource.Mouse);
            return m;
        }
    }

    /// <summary>An item hosting any control.</summary>
    public class ControlContainerItem : BaseItem
    {
        public ControlContainerItem() { }
        public ControlContainerItem(string name) : base(name) { }
        public ControlContainerItem(string name, string text) : base(name, text) { }
        private Control _control;
        public Control Control { get => _control; set { _control = value; View = null; } }
        public bool AllowItemResize { get; set; }
        public eMenuVisibility MenuVisibility { get; set; }
        internal override Control CreateView() => _control;
        internal override void ApplyView() { if (_control != null) _control.Visible = Visible; }
        internal override ToolStripItem CreateMenuItem() => Visible && _control != null ? new ToolStripControlHost(GetView(null)) : null;
    }

    /// <summary>A container laying out its sub-items in a row or column.</summary>
    public class ItemContainer : BaseItem
    {
        public ItemContainer() { }
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public ElementStyle TitleStyle { get; } = new ElementStyle();
        public ElementStyle TitleMouseOverStyle { get; } = new ElementStyle();
        public bool TitleVisible { get; set; }
        public eOrientation LayoutOrientation { get; set; }
        public int ItemSpacing { get; set; }
        public eHorizontalItemsAlignment HorizontalItemAlignment { get; set; }
        public eVerticalItemsAlignment VerticalItemAlignment { get; set; }
        public Size MinimumSize { get; set; }
        public bool ResizeItemsToFit { get; set; }
        public bool MultiLine { get; set; }

        internal override Control CreateView()
        {
            var p = new ItemLayoutPanel(SubItems) { Margin = new Padding(0) };
            p.FlowDirection = LayoutOrientation == eOrientation.Vertical ? FlowDirection.TopDown : FlowDirection.LeftToRight;
            p.WrapContents = MultiLine;
            if (MinimumSize.Width > 0 || MinimumSize.Height > 0) p.MinimumSize = MinimumSize;
            return p;
        }

        internal override void OnSubItemsChanged() { (View as ItemLayoutPanel)?.Rebuild(); }
        internal override void ApplyView() { if (View != null) { View.Visible = Visible; View.Enabled = Enabled; } }
        /// <summary>
        /// A container yields no menu entry, so when it sits among an item's sub-items, its own
        /// sub-items are missing from the drop-down. In the library, containers inside popups still
        /// show their items.
        /// </summary>
        internal override ToolStripItem CreateMenuItem() => null;
    }

    /// <summary>A gallery: an item container whose sub-items also show as a popup.</summary>
    public class GalleryContainer : ItemContainer
    {
        /// <summary>
        /// These are only stored, and no popup is ever built from PopupGalleryItems, which the
        /// library shows when EnableGalleryPopup is set. That collection is made without an owner,
        /// so items added to it keep Parent null and no owner hears of the change.
        /// </summary>
        public bool EnableGalleryPopup { get; set; }
        public bool StretchGallery { get; set; }
        public Size DefaultSize { get; set; }
        public SubItemsCollection PopupGalleryItems { get; } = new SubItemsCollection();
    }

    /// <summary>A button item that picks a colour from a colour dialog.</summary>
    public class ColorPickerDropDown : ButtonItem
    {
        private Color _color = Color.Empty;
        public ColorPickerDropDown() { }
        public ColorPickerDropDown(string name, string text) : base(name, text) { }
        public event EventHandler SelectedColorChanged;
        public Rectangle SelectedColorImageRectangle { get; set; }
        public Color SelectedColor
        {
            get => _color;
            set { if (_color == value) return; _color = value; SelectedColorChanged?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>
        /// Every click opens the WinForms ColorDialog, starting on black while no colour is picked,
        /// before the Click handlers run, whereas the library's colour picker drops down a palette.
        /// Cancelling leaves SelectedColor as it was and raises no SelectedColorChanged.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            using (var d = new ColorDialog { Color = _color.IsEmpty ? Color.Black : _color })
                if (d.ShowDialog() == DialogResult.OK) SelectedColor = d.Color;
            base.OnClick(e);
        }

        internal override Control CreateView()
        {
            var b = new Button { AutoSize = true, FlatStyle = FlatStyle.Flat, Margin = new Padding(1) };
            b.Click += (s, e) => RaiseClick();
            return b;
        }
    }

    /// <summary>A colour swatch item.</summary>
    public class ColorItem : BaseItem
    {
        public ColorItem() { }
        public ColorItem(string name, string text, Color color) : base(name, text) { Color = color; }
        /// <summary>
        /// The colour is only stored. With no CreateView of its own, the item shows as the base
        /// flat button with its text, not as the coloured swatch the library draws.
        /// </summary>
        public Color Color { get; set; }
    }

    /// <summary>A progress bar item.</summary>
    public class ProgressBarItem : BaseItem
    {
        private int _value, _min, _max = 100;
        public ProgressBarItem() { }
        public ProgressBarItem(string name) : base(name) { }
        public int Value { get => _value; set { _value = Math.Max(_min, Math.Min(_max, value)); UpdateView(); } }
        public int Minimum { get => _min; set { _min = value; UpdateView(); } }
        public int Maximum { get => _max; set { _max = value; UpdateView(); } }
        public eProgressItemType ProgressType { get; set; }
        public Color ChunkColor { get; set; }
        public float ChunkGradientAngle { get; set; }
        public ElementStyle BackStyle { get; } = new ElementStyle();
        public eMenuVisibility MenuVisibility { get; set; }
        public bool RecentlyUsed { get; set; }
        internal override Control CreateView() => new ProgressBar { Width = Math.Max(Width, 100), Height = 16 };
        internal override void ApplyView()
        {
            base.ApplyView();
            if (View is ProgressBar p)
            {
                p.Minimum = _min; p.Maximum = Math.Max(_min, _max); p.Value = Math.Max(_min, Math.Min(_max, _value));
                p.Style = ProgressType == eProgressItemType.Marquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
            }
        }
        public void Refresh() => UpdateView();
    }

    /// <summary>A busy indicator item.</summary>
    public class CircularProgressItem : ProgressBarItem
    {
        private bool _running;
        public eCircularProgressType ProgressBarType { get; set; }
        public Color ProgressColor { get; set; }
        public Color SpokeBorderLight { get; set; }
        /// <summary>
        /// Running shows only as the inherited bar switching to marquee style. ProgressBarType,
        /// ProgressColor and SpokeBorderLight are never read, while the library's item draws a
        /// circular busy indicator.
        /// </summary>
        public bool IsRunning { get => _running; set { _running = value; ProgressType = value ? eProgressItemType.Marquee : eProgressItemType.Standard; UpdateView(); } }
        public void Start() => IsRunning = true;
        public void Stop() => IsRunning = false;
    }
}

namespace DevComponents.DotNetBar
{
    public enum eItemDock { Left, Right, Top, Bottom }

    /// <summary>A row of sub-items; those docked Left come first, those docked Right last.</summary>
    public class ItemDockContainer : ItemContainer
    {
        private readonly Dictionary<BaseItem, eItemDock> _dock = new Dictionary<BaseItem, eItemDock>();
        public bool LastChildFill { get; set; }
        public void SetDock(BaseItem item, eItemDock dock) { _dock[item] = dock; OnSubItemsChanged(); }

        internal override Control CreateView()
        {
            Func<BaseItem, int> rank = i => !_dock.TryGetValue(i, out var d) ? 1 : d == eItemDock.Left || d == eItemDock.Top ? 0 : 2;
            return new ItemLayoutPanel(() => SubItems.OrderBy(rank)) { Margin = new Padding(0), WrapContents = false };
        }
    }

    /// <summary>The application button: expanding it shows the backstage over the form.</summary>
    public class Office2007StartButton : ButtonItem
    {
        public Office2007StartButton() { }
        public Control BackstageTab { get; set; }

        internal override void SetExpanded(bool value)
        {
            var tab = BackstageTab;
            if (tab == null) { base.SetExpanded(value); return; }
            if (value) { tab.Dock = DockStyle.Fill; tab.Visible = true; tab.BringToFront(); }
            else tab.Visible = false;
            SetExpandedState(value);
        }

        protected override void OnClick(EventArgs e)
        {
            if (BackstageTab != null) Expanded = !Expanded;
            base.OnClick(e);
        }
    }
}
