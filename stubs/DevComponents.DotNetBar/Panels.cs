// Stand-in for the DotNetBar UI library: panels (styled panel, expandable panel) on WinForms Panel.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>A panel painted from its ItemStyle (back colour, border, text).</summary>
    public class PanelEx : Panel
    {
        public PanelEx() { SetStyle(ControlStyles.ResizeRedraw, true); }
        public ItemStyle Style { get; } = new ItemStyle();
        /// <summary>
        /// This stub never paints with StyleMouseOver or StyleMouseDown, while DotNetBar's PanelEx
        /// switches to them when the mouse hovers or presses.
        /// </summary>
        public ItemStyle StyleMouseOver { get; } = new ItemStyle();
        public ItemStyle StyleMouseDown { get; } = new ItemStyle();
        public Color DisabledBackColor { get; set; } = Color.Empty;
        public Color CanvasColor { get; set; }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public override string Text { get => base.Text; set { base.Text = value; Invalidate(); } }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Here only BackColor1 is painted, as a solid fill, whereas DotNetBar blends it into
            // BackColor2 along the style's gradient angle.
            var back = Style.BackColor1.Resolve(BackColor);
            if (!Enabled && !DisabledBackColor.IsEmpty) back = DisabledBackColor;
            using (var b = new SolidBrush(back)) e.Graphics.FillRectangle(b, ClientRectangle);
            if (Style.Border != eBorderType.None)
                using (var p = new Pen(Style.BorderColor.Resolve(SystemColors.ControlDark), Math.Max(1, Style.BorderWidth)))
                {
                    var r = ClientRectangle; r.Width--; r.Height--;
                    if ((Style.BorderSide & eBorderSide.Top) != 0) e.Graphics.DrawLine(p, r.Left, r.Top, r.Right, r.Top);
                    if ((Style.BorderSide & eBorderSide.Bottom) != 0) e.Graphics.DrawLine(p, r.Left, r.Bottom, r.Right, r.Bottom);
                    if ((Style.BorderSide & eBorderSide.Left) != 0) e.Graphics.DrawLine(p, r.Left, r.Top, r.Left, r.Bottom);
                    if ((Style.BorderSide & eBorderSide.Right) != 0) e.Graphics.DrawLine(p, r.Right, r.Top, r.Right, r.Bottom);
                }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (string.IsNullOrEmpty(Text)) return;
            using (var b = new SolidBrush(Style.ForeColor.Resolve(ForeColor)))
            using (var f = new StringFormat { Alignment = Style.Alignment, LineAlignment = Style.LineAlignment })
                e.Graphics.DrawString(Text, Font, b, ClientRectangle, f);
        }
    }

    /// <summary>Arguments of an expandable panel's ExpandedChanged.</summary>
    public class ExpandedChangeEventArgs : EventArgs
    {
        public ExpandedChangeEventArgs(eEventSource source, bool newExpandedValue) { EventSource = source; NewExpandedValue = newExpandedValue; }
        public eEventSource EventSource { get; }
        public bool NewExpandedValue { get; }
    }
    public delegate void ExpandChangeEventHandler(object sender, ExpandedChangeEventArgs e);

    /// <summary>A panel with a title bar that collapses it to the title.</summary>
    public class ExpandablePanel : PanelEx
    {
        private bool _expanded = true;
        private int _expandedHeight, _expandedWidth;

        public ExpandablePanel()
        {
            TitlePanel = new PanelEx { Dock = DockStyle.Top, Height = 26 };
            TitlePanel.Style.Alignment = StringAlignment.Near;
            TitlePanel.Click += (s, e) => { if (ExpandOnTitleClick || ExpandButtonVisible) Expanded = !Expanded; };
            Controls.Add(TitlePanel);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control != TitlePanel) TitlePanel?.SendToBack();
        }

        public PanelEx TitlePanel { get; }
        public ItemStyle TitleStyle => TitlePanel.Style;
        public string TitleText { get => TitlePanel.Text; set => TitlePanel.Text = value; }
        /// <summary>
        /// AnimationTime is stored but never used: Expanded resizes at once, while DotNetBar
        /// animates the collapse over this many milliseconds.
        /// </summary>
        public int AnimationTime { get; set; }
        public eCollapseDirection CollapseDirection { get; set; }
        public bool HideControlsWhenCollapsed { get; set; } = true;
        public bool ExpandOnTitleClick { get; set; }
        public bool ExpandButtonVisible { get; set; } = true;
        /// <summary>
        /// This stub draws no expand button, so these images are never shown.
        /// </summary>
        public Image ButtonImageExpand { get; set; }
        public Image ButtonImageCollapse { get; set; }
        public event ExpandChangeEventHandler ExpandedChanged;

        public bool Expanded
        {
            get => _expanded;
            set
            {
                if (_expanded == value) return;
                _expanded = value;
                bool sideways = CollapseDirection == eCollapseDirection.LeftToRight || CollapseDirection == eCollapseDirection.RightToLeft
                    || Dock == DockStyle.Left || Dock == DockStyle.Right;
                if (!value)
                {
                    _expandedHeight = Height; _expandedWidth = Width;
                    if (sideways) Width = TitlePanel.Height; else Height = TitlePanel.Height;
                }
                else if (sideways) Width = Math.Max(_expandedWidth, Width);
                else Height = Math.Max(_expandedHeight, Height);
                foreach (Control c in Controls) if (c != TitlePanel && HideControlsWhenCollapsed) c.Visible = value;
                ExpandedChanged?.Invoke(this, new ExpandedChangeEventArgs(eEventSource.Code, value));
            }
        }
    }
}
