// Stand-in for the DotNetBar UI library: the ribbon (tab row + one panel of ribbon bars per tab), and
// the merge containers whose ribbon bars a designer window lends to the main ribbon while it is the
// active MDI child.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>The panel of one ribbon tab; holds ribbon bars side by side.</summary>
    public class RibbonPanel : PanelEx
    {
        public RibbonPanel() { Dock = DockStyle.Fill; }
        public RibbonTabItem RibbonTabItem { get; internal set; }
    }

    /// <summary>A ribbon tab: selecting it shows its panel.</summary>
    public class RibbonTabItem : ButtonItem
    {
        private RibbonPanel _panel;
        public RibbonTabItem() { }
        public RibbonPanel Panel { get => _panel; set { _panel = value; if (value != null) value.RibbonTabItem = this; } }
        internal RibbonBarMergeContainer MergedFrom;

        protected override void OnClick(EventArgs e)
        {
            if ((Parent as RibbonControl.RootItem)?.Owner is RibbonControl rc) rc.SelectedRibbonTabItem = this;
            base.OnClick(e);
        }

        internal override void UpdateView()
        {
            var owner = (Parent as RibbonControl.RootItem)?.Owner;
            base.UpdateView();
            if (View is Button b && owner != null) b.Font = new Font(b.Font, owner.SelectedRibbonTabItem == this ? FontStyle.Bold : FontStyle.Regular);
        }
    }

    /// <summary>A ribbon: a row of tabs and other items over the selected tab's panel.</summary>
    public class RibbonControl : ItemControl
    {
        internal class RootItem : BaseItem { internal RibbonControl Owner; }

        private readonly Panel _panelArea = new Panel { Dock = DockStyle.Fill };
        private RibbonTabItem _selected;
        private Form _hookedForm;

        public RibbonControl() : base(new RootItem())
        {
            ((RootItem)_root).Owner = this;
            Height = 130;
            Controls.Add(_panelArea);
            _panelArea.BringToFront();
            Items.Changed += (s, e) => { foreach (var t in Items.OfType<RibbonTabItem>()) AttachPanel(t); };
            Layout.FlowDirection = FlowDirection.LeftToRight;
        }

        public event EventHandler SelectedRibbonTabChanged;
        public bool MdiSystemItemVisible { get; set; }
        public bool CanCustomize { get; set; }

        public RibbonTabItem SelectedRibbonTabItem
        {
            get => _selected;
            set
            {
                if (_selected == value) return;
                var old = _selected;
                _selected = value;
                foreach (Control c in _panelArea.Controls) c.Visible = value?.Panel == c;
                if (value?.Panel != null) { AttachPanel(value); value.Panel.Visible = true; value.Panel.BringToFront(); }
                old?.UpdateView();
                value?.UpdateView();
                SelectedRibbonTabChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void SelectFirstVisibleRibbonTab() =>
            SelectedRibbonTabItem = Items.OfType<RibbonTabItem>().FirstOrDefault(t => t.Visible) ?? SelectedRibbonTabItem;

        private void AttachPanel(RibbonTabItem t)
        {
            if (t.Panel != null && t.Panel.Parent != _panelArea)
            {
                _panelArea.Controls.Add(t.Panel);
                t.Panel.Dock = DockStyle.Fill;
                t.Panel.Visible = t == _selected;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is RibbonPanel p && p != null && _panelArea != null && p.Parent == this)
            {
                Controls.Remove(p);
                _panelArea.Controls.Add(p);
                p.Visible = p.RibbonTabItem != null && p.RibbonTabItem == _selected;
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            var f = FindForm();
            if (f == _hookedForm) return;
            if (_hookedForm != null) _hookedForm.MdiChildActivate -= OnMdiChildActivate;
            _hookedForm = f;
            if (f != null) f.MdiChildActivate += OnMdiChildActivate;
        }

        #region merging the active MDI child's ribbon bars

        private readonly List<RibbonBarMergeContainer> _merged = new List<RibbonBarMergeContainer>();

        private void OnMdiChildActivate(object sender, EventArgs e)
        {
            foreach (var m in _merged.ToList()) m.RemoveMergedRibbonBars(this);
            var child = _hookedForm?.ActiveMdiChild;
            if (child == null) return;
            var containers = child.Controls.OfType<RibbonBarMergeContainer>().ToList();
            foreach (var m in containers) m.MergeRibbonBars(this);
            var first = containers.Select(m => m.MergedTab).FirstOrDefault(t => t != null && t.Visible);
            if (containers.Any(m => m.AutoActivateTab) && first != null) SelectedRibbonTabItem = first;
        }

        internal void Merge(RibbonBarMergeContainer c)
        {
            var tab = new RibbonTabItem { Text = c.RibbonTabText ?? c.Name, Name = c.Name,  Panel = new RibbonPanel() };
            tab.MergedFrom = c;
            c.MergedTab = tab;
            c.Parent?.Controls.Remove(c);
            c.Dock = DockStyle.Fill;
            c.Visible = true;
            tab.Panel.Controls.Add(c);
            int tabIndex = Math.Max(0, Math.Min(c.MergeRibbonTabItemIndex, Items.Count));
            Items.Insert(tabIndex, tab);
            _merged.Add(c);
        }

        internal void Unmerge(RibbonBarMergeContainer c)
        {
            var tab = c.MergedTab;
            if (tab == null) return;
            if (_selected == tab) _selected = null;
            Items.Remove(tab);
            tab.Panel.Controls.Remove(c);
            tab.Panel.Dispose();
            c.MergedTab = null;
            c.Visible = false;
            c.HomeParent?.Controls.Add(c);
            _merged.Remove(c);
        }

        #endregion
    }

    /// <summary>Ribbon bars a designer window lends to the main ribbon as a tab of its own.</summary>
    public class RibbonBarMergeContainer : PanelEx
    {
        public RibbonBarMergeContainer() { Visible = false; }
        public int MergeRibbonTabItemIndex { get; set; }
        public string RibbonTabText { get; set; }
        public string MergeRibbonGroupName { get; set; }
        public bool AutoActivateTab { get; set; } = true;
        public bool StretchLastRibbonBar { get; set; }
        internal RibbonTabItem MergedTab;
        internal Control HomeParent;

        /// <summary>Shows this container's ribbon bars as a tab of the ribbon.</summary>
        public void MergeRibbonBars(RibbonControl ribbon)
        {
            if (MergedTab != null) return;
            HomeParent = Parent;
            ribbon.Merge(this);
        }

        /// <summary>Takes this container's tab out of the ribbon again.</summary>
        public void RemoveMergedRibbonBars(RibbonControl ribbon) => ribbon?.Unmerge(this);
    }
}
