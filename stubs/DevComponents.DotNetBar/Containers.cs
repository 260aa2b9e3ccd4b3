// Stand-in for the DotNetBar UI library: item containers (item panel, ribbon bar, bar, context-menu
// bar, list box) that lay out their items plainly in a flow panel and raise ItemClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>A control that shows items and hears which one was clicked.</summary>
    internal interface IItemHost
    {
        void OnItemClick(BaseItem item);
    }

    /// <summary>Flow panel showing the views of a list of items.</summary>
    internal class ItemLayoutPanel : FlowLayoutPanel
    {
        private readonly Func<IEnumerable<BaseItem>> _items;
        private int _suspended;

        public ItemLayoutPanel(SubItemsCollection items) : this(() => items) { }

        public ItemLayoutPanel(Func<IEnumerable<BaseItem>> items)
        {
            _items = items;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Rebuild();
        }

        public void BeginUpdate() => _suspended++;
        public void EndUpdate() { if (_suspended > 0) _suspended--; Rebuild(); }

        /// <summary>Puts the views of the current items into the panel, in order.</summary>
        public void Rebuild()
        {
            if (_suspended > 0 || IsDisposed) return;
            SuspendLayout();
            var views = new List<Control>();
            foreach (var item in _items())
            {
                var v = item.GetView(this);
                if (v != null) { views.Add(v); if (v.Parent != this) v.Parent?.Controls.Remove(v); }
            }
            foreach (var c in Controls.Cast<Control>().Except(views).ToList()) Controls.Remove(c);
            for (int i = 0; i < views.Count; i++)
            {
                if (views[i].Parent != this) Controls.Add(views[i]);
                Controls.SetChildIndex(views[i], i);
                SetFlowBreak(views[i], false);
            }
            ResumeLayout(true);
            Parent?.PerformLayout();
            Parent?.Parent?.PerformLayout();
        }
    }

    /// <summary>Base of the controls that show a list of items.</summary>
    public class ItemControl : Panel, IItemHost
    {
        internal readonly ItemLayoutPanel Layout;
        internal readonly BaseItem _root;
        private eOrientation _orientation;

        public ItemControl() : this(new BaseItem()) { }

        internal ItemControl(BaseItem root)
        {
            _root = root;
            Layout = new ItemLayoutPanel(_root.SubItems) { Dock = DockStyle.Top };
            Controls.Add(Layout);
            _root._container = this;
            _root.SubItems.Changed += (s, e) => Layout.Rebuild();
        }

        public SubItemsCollection Items => _root.SubItems;

        /// <summary>Keeps the item row docked first, so controls docked Fill take the space below it.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (Layout != null && e.Control != Layout) Layout.SendToBack();
        }
        public event EventHandler ItemClick;
        void IItemHost.OnItemClick(BaseItem item) => ItemClick?.Invoke(item, EventArgs.Empty);

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        public string LicenseKey { get; set; }
        public bool ContainerControlProcessDialogKey { get; set; }
        public bool DragDropSupport { get; set; }
        public bool AntiAlias { get; set; }
        /// <summary>
        /// ItemSpacing and ResizeItemsToFit are only stored. The flow panel keeps each view's own
        /// margin and size, while DotNetBar spaces and resizes the items by these values.
        /// </summary>
        public int ItemSpacing { get; set; }
        public bool ResizeItemsToFit { get; set; }
        public bool MultiLine { get => Layout.WrapContents; set => Layout.WrapContents = value; }
        /// <summary>
        /// Both alignment properties are only stored. Items always flow from the top left corner,
        /// unlike DotNetBar, which aligns them as set.
        /// </summary>
        public eHorizontalItemsAlignment HorizontalItemAlignment { get; set; }
        public eVerticalItemsAlignment VerticalItemAlignment { get; set; }
        public eOrientation LayoutOrientation
        {
            get => _orientation;
            set { _orientation = value; Layout.FlowDirection = value == eOrientation.Vertical ? FlowDirection.TopDown : FlowDirection.LeftToRight; }
        }

        public void BeginUpdate() => Layout.BeginUpdate();
        public void EndUpdate() => Layout.EndUpdate();
        public void RecalcLayout() => Layout.Rebuild();
        public void RefreshItems() => Layout.Rebuild();
        public override void Refresh() { Layout.Rebuild(); base.Refresh(); }

        public override Size GetPreferredSize(Size proposedSize)
        {
            var pref = Layout.GetPreferredSize(Size.Empty);
            int below = Controls.Cast<Control>().Where(c => c != Layout && c.Visible && c.Dock == DockStyle.Bottom).Sum(c => c.Height);
            int wide = Controls.Cast<Control>().Where(c => c != Layout && c.Visible && c.Dock == DockStyle.Bottom).Select(c => c.PreferredSize.Width).DefaultIfEmpty(0).Max();
            return new Size(Math.Max(pref.Width, wide) + 2, pref.Height + below + 2);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            BackgroundStyle.Paint(e.Graphics, ClientRectangle);
        }
    }

    /// <summary>A panel listing items (buttons, labels ...) in a row or column.</summary>
    public class ItemPanel : ItemControl
    {
        public bool FitButtonsToContainerWidth { get; set; }
        public bool ReserveLeftSpace { get; set; }
        public eScrollBarAppearance ScrollBarAppearance { get; set; }
        public BaseItem SelectedItem { get; set; }
        public void AddItem(BaseItem item) => Items.Add(item);
        public void AddItem(string text) => Items.Add(new LabelItem { Text = text });
        public ItemPanel() { AutoScroll = true; LayoutOrientation = eOrientation.Vertical; }
    }

    /// <summary>One entry of a ListBoxAdv.</summary>
    public class ListBoxItem : LabelItem
    {
        private CheckState _state;
        public ListBoxItem() { }
        public CheckState CheckState { get => _state; set { _state = value; if (View is CheckBox c) c.CheckState = value; } }
        public Color TextColor { get => ForeColor; set => ForeColor = value; }
        internal override Control CreateView()
        {
            var c = new CheckBox { AutoSize = true, CheckState = _state };
            c.CheckStateChanged += (s, e) => _state = c.CheckState;
            c.Click += (s, e) => RaiseClick();
            return c;
        }
    }

    /// <summary>A list of items, optionally with check boxes.</summary>
    public class ListBoxAdv : ItemPanel
    {
        /// <summary>
        /// CheckBoxesVisible and SelectionMode are only stored. Every ListBoxItem shows a check box
        /// whatever this value is, and no item is ever selected. In DotNetBar's ListBoxAdv, check
        /// boxes appear only when CheckBoxesVisible is true.
        /// </summary>
        public bool CheckBoxesVisible { get; set; }
        public string CheckStateMember { get; set; }
        public eSelectionMode SelectionMode { get; set; }
    }

    /// <summary>A group of items with a title, shown in a ribbon tab.</summary>
    public class RibbonBar : ItemControl
    {
        private readonly Label _title = new Label { Dock = DockStyle.Bottom, TextAlign = ContentAlignment.MiddleCenter, Height = 16 };

        public RibbonBar() { Controls.Add(_title); Dock = DockStyle.Left; AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink; }
        public override string Text { get => base.Text; set { base.Text = value; _title.Text = value; } }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control != _title) _title?.SendToBack();
        }
        public bool TitleVisible { get => _title.Visible; set => _title.Visible = value; }
        public ElementStyle TitleStyle { get; } = new ElementStyle();
        public ElementStyle TitleStyleMouseOver { get; } = new ElementStyle();
        public ElementStyle BackgroundMouseOverStyle { get; } = new ElementStyle();
        public bool AutoOverflowEnabled { get; set; }
        public bool AutoSizeItems { get; set; }
        public bool CanCustomize { get; set; }
        /// <summary>
        /// DialogLauncherVisible is only stored in this stub. No launcher button is drawn beside
        /// the title, whereas DotNetBar's ribbon bar shows one there when the property is true.
        /// </summary>
        public bool DialogLauncherVisible { get; set; }
    }

    /// <summary>A tool bar, menu bar or status bar showing items.</summary>
    public class Bar : ItemControl, ISupportInitialize
    {
        public Bar() { }
        public void BeginInit() { }
        public void EndInit() { }
        public Bar(string text) { Text = text; }
        public bool IsMaximized { get; set; }
        public bool Stretch { get; set; }
        public int PaddingBottom { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public Color SingleLineColor { get; set; }
        /// <summary>
        /// CanUndock, CanMove and CanAutoHide are only stored. This stub bar stays where WinForms
        /// docks it, whereas a DotNetBar bar can be floated, moved and auto-hidden when they allow
        /// it.
        /// </summary>
        public bool CanUndock { get; set; }
        public bool CanMove { get; set; }
        public bool CanAutoHide { get; set; }
        public bool CanCustomize { get; set; }
        public bool RoundCorners { get; set; }
        public bool AutoSyncBarCaption { get; set; }
        public bool CloseSingleTab { get; set; }
        public bool EqualButtonSize { get; set; }
        public int DockTabStripHeight { get; set; }
        public eDockSide DockSide { get; set; }
        public eOrientation DockOrientation { get; set; }
        public eTabStripAlignment DockTabAlignment { get; set; }
        public eBorderType DockedBorderStyle { get; set; }
        public eDoubleClickBarBehavior DoubleClickBehavior { get; set; }
        public eLayoutType LayoutType { get; set; }
        public eBarType BarType { get; set; }
        public eBackgroundImagePosition BackgroundImagePosition { get; set; }
        public DockContainerItem SelectedDockContainerItem { get; set; }
        public event EventHandler BeforeDockTselmeVexed;
        public bool ProcessMnemonics { get; set; }
        public bool WrapItemsDock { get; set; }
    }

    /// <summary>Holds context menus (button items whose sub-items are the menu) for controls.</summary>
    public class ContextMenuBar : Bar
    {
        private readonly Dictionary<Control, BaseItem> _menus = new Dictionary<Control, BaseItem>();

        public ContextMenuBar() { Visible = false; }
        public ContextMenuBar(IContainer container) : this() { }

        /// <summary>Shows the item's sub-items as the control's right-click menu.</summary>
        public void SetContextMenuEx(Control control, BaseItem menu)
        {
            if (control == null) return;
            if (_menus.ContainsKey(control)) control.MouseUp -= OnControlMouseUp;
            if (menu == null) { _menus.Remove(control); return; }
            _menus[control] = menu;
            control.MouseUp += OnControlMouseUp;
        }


        private void OnControlMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && sender is Control c && _menus.TryGetValue(c, out var m))
                m.Popup(c.PointToScreen(e.Location));
        }
    }

    /// <summary>A separator line between items.</summary>
    public class Separator : BaseItem
    {
        public Separator() { }
        public Separator(string name) : base(name) { }
        public eDesignMarkerOrientation SeparatorOrientation { get; set; }

        internal override Control CreateView() =>
            SeparatorOrientation == eDesignMarkerOrientation.Vertical
                ? new Label { AutoSize = false, Width = 2, Height = 24, BorderStyle = BorderStyle.Fixed3D, Margin = new Padding(3) }
                : new Label { AutoSize = false, Height = 2, Width = 60, BorderStyle = BorderStyle.Fixed3D, Margin = new Padding(3) };

        internal override void ApplyView() { if (View != null) View.Visible = Visible; }
        internal override ToolStripItem CreateMenuItem() => Visible ? new ToolStripSeparator() : null;
    }
}
