// Stand-in for the DotNetBar UI library: dock sites and the manager that names them. A dock site is a
// plain docked panel holding its bars; no floating or dragging of bars.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Base of the layout descriptions of a dock site.</summary>
    public class DocumentBaseContainer
    {
    }

    /// <summary>A bar placed in a dock site with its size.</summary>
    public class DocumentBarContainer : DocumentBaseContainer
    {
        public DocumentBarContainer() { }
        public DocumentBarContainer(Bar bar, int width, int height) { Bar = bar; Size = new Size(width, height); }
        public Bar Bar { get; set; }
        public Size Size { get; set; }
    }

    /// <summary>The layout of the bars in a dock site.</summary>
    public class DocumentDockContainer : DocumentBaseContainer
    {
        public DocumentDockContainer() { }
        public DocumentDockContainer(DocumentBaseContainer[] documents, eOrientation orientation)
        {
            Documents.AddRange(documents);
            Orientation = orientation;
        }
        public List<DocumentBaseContainer> Documents { get; } = new List<DocumentBaseContainer>();
        public eOrientation Orientation { get; set; }
    }

    /// <summary>Docks bars into a dock site.</summary>
    public class DocumentUIManager
    {
        private readonly DockSite _site;
        internal DocumentUIManager(DockSite site) { _site = site; }

        /// <summary>Puts the bar into the site, after the bars already there.</summary>
        public void Dock(Bar bar)
        {
            if (bar.Parent != _site) _site.Controls.Add(bar);
            bar.Dock = _site.Dock == DockStyle.Left || _site.Dock == DockStyle.Right ? DockStyle.Top : DockStyle.Left;
            bar.Visible = true;
        }
    }

    /// <summary>An edge of a form holding docked bars.</summary>
    public class DockSite : Panel
    {
        public DocumentUIManager GetDocumentUIManager() => new DocumentUIManager(this);
        private DocumentDockContainer _doc;
        public DocumentDockContainer DocumentDockContainer
        {
            get => _doc;
            set
            {
                _doc = value;
                if (value == null) return;
                foreach (var d in value.Documents)
                    if (d is DocumentBarContainer b && b.Bar != null)
                    {
                        if (b.Bar.Parent != this) Controls.Add(b.Bar);
                        b.Bar.Dock = DockStyle.Fill;
                    }
            }
        }
    }

    /// <summary>A dock tab item showing a control.</summary>
    public class DockContainerItem : BaseItem
    {
        public DockContainerItem() { }
        public DockContainerItem(string name, string text) : base(name, text) { }
        public Control Control { get; set; }
        internal override Control CreateView() => Control;
        internal override void ApplyView() { if (Control != null) Control.Visible = Visible; }
    }

    /// <summary>The panel of a dock tab.</summary>
    public class PanelDockContainer : PanelEx
    {
        public DockContainerItem DockContainerItem { get; set; }
    }

    /// <summary>Arguments of a popup being opened.</summary>
    public class PopupOpenEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>Names the dock sites of a form and dispatches its shortcuts to its items.</summary>
    public class DotNetBarManager : Component
    {
        public delegate void PopupOpenEventHandler(object sender, PopupOpenEventArgs e);

        public DotNetBarManager() { }
        public DotNetBarManager(IContainer container) { container?.Add(this); }

        public List<eShortcut> AutoDispatchShortcuts { get; } = new List<eShortcut>();
        public DockSite LeftDockSite { get; set; }
        public DockSite RightDockSite { get; set; }
        public DockSite TopDockSite { get; set; }
        public DockSite BottomDockSite { get; set; }
        public DockSite ToolbarLeftDockSite { get; set; }
        public DockSite ToolbarRightDockSite { get; set; }
        public DockSite ToolbarTopDockSite { get; set; }
        public DockSite ToolbarBottomDockSite { get; set; }
        public bool EnableFullSizeDock { get; set; }
        public bool ApplyDocumentBarStyle { get; set; }
        public bool UseGlobalColorScheme { get; set; }
        public bool MdiSystemItemVisible { get; set; }
        public string LicenseKey { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public Form ParentForm { get; set; }
    }
}
