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

        internal override void ApplyView()
        {
            var owner = (Parent as RibbonControl.RootItem)?.Owner;
            base.ApplyView();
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
        /// <summary>
        /// Both flags are stored and ignored here, while DotNetBar's ribbon shows the MDI child's
        /// system buttons and allows ribbon customization when they are set.
        /// </summary>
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
        private Form _mergedChild;

        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); OnParentChanged(e); }

        private void OnMdiChildActivate(object sender, EventArgs e)
        {
            var child = _hookedForm?.ActiveMdiChild;
            if (child == _mergedChild) return;
            foreach (var m in _merged.ToList()) m.RemoveMergedRibbonBars(this);
            if (_mergedChild != null) { _mergedChild.ControlAdded -= OnChildControlAdded; _mergedChild.ControlRemoved -= OnChildControlRemoved; }
            _mergedChild = child;
            if (child == null) return;
            child.ControlAdded += OnChildControlAdded;
            child.ControlRemoved += OnChildControlRemoved;
            var containers = child.Controls.OfType<RibbonBarMergeContainer>().ToList();
            foreach (var m in containers) m.MergeRibbonBars(this);
            var first = containers.Where(m => m.AutoActivateTab).Select(m => m.MergedTab).FirstOrDefault(t => t != null && t.Visible);
            if (first != null) SelectedRibbonTabItem = first;
        }

        private void OnChildControlAdded(object sender, ControlEventArgs e) => (e.Control as RibbonBarMergeContainer)?.MergeRibbonBars(this);
        private void OnChildControlRemoved(object sender, ControlEventArgs e) => (e.Control as RibbonBarMergeContainer)?.RemoveMergedRibbonBars(this);

        /// <summary>Moves the container's ribbon bars into a new tab, placed at its merge index.</summary>
        internal void Merge(RibbonBarMergeContainer c)
        {
            var row = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
            var tab = new RibbonTabItem { Text = c.RibbonTabText ?? c.Name, Name = c.Name, Panel = new RibbonPanel() };
            tab.Panel.Controls.Add(row);
            tab.MergedFrom = c;
            c.MergedTab = tab;
            foreach (var bar in c.Controls.Cast<Control>().ToList())
            {
                c.MovedBars.Add(bar);
                bar.Dock = DockStyle.None;
                row.Controls.Add(bar);
            }
            Items.Insert(Math.Max(0, Math.Min(c.MergeRibbonTabItemIndex, Items.Count)), tab);
            _merged.Add(c);
        }

        /// <summary>Gives the container its ribbon bars back and takes its tab out.</summary>
        internal void Unmerge(RibbonBarMergeContainer c)
        {
            var tab = c.MergedTab;
            if (tab == null) return;
            Items.Remove(tab);
            if (_selected == tab) { _selected = null; SelectFirstVisibleRibbonTab(); }
            foreach (var bar in c.MovedBars) c.Controls.Add(bar);
            c.MovedBars.Clear();
            tab.Panel.Parent?.Controls.Remove(tab.Panel);
            tab.Panel.Dispose();
            c.MergedTab = null;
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
        /// <summary>
        /// This stub never reads MergeRibbonGroupName or StretchLastRibbonBar, while in DotNetBar
        /// the merged tab joins the named tab group and the last ribbon bar stretches to fill the
        /// row.
        /// </summary>
        public string MergeRibbonGroupName { get; set; }
        public bool AutoActivateTab { get; set; } = true;
        public bool StretchLastRibbonBar { get; set; }
        internal RibbonTabItem MergedTab;
        internal readonly List<Control> MovedBars = new List<Control>();

        /// <summary>Shows this container's ribbon bars as a tab of the ribbon.</summary>
        public void MergeRibbonBars(RibbonControl ribbon)
        {
            if (MergedTab == null) ribbon?.Merge(this);
        }

        /// <summary>Takes this container's tab out of the ribbon again.</summary>
        public void RemoveMergedRibbonBars(RibbonControl ribbon) => ribbon?.Unmerge(this);
    }
}
