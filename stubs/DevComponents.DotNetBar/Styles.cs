// Stand-in for the DotNetBar UI library: plain style holders (colours, borders, padding) that the
// controls read when they draw; no theming engine.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevComponents.DotNetBar
{
    /// <summary>Style of a control part: colours, border, corners, padding, text.</summary>
    public class ElementStyle
    {
        public ElementStyle() { }
        public ElementStyle(Color textColor) { TextColor = textColor; }

        public event EventHandler StyleChanged;
        private Color _backColor = Color.Empty;

        public string Name { get; set; } = "";
        public string Class { get; set; } = "";
        public eCornerType CornerType { get; set; }
        public int CornerDiameter { get; set; } = 4;
        public Color BackColor { get => _backColor; set { _backColor = value; StyleChanged?.Invoke(this, EventArgs.Empty); } }
        public Color BackColor2 { get; set; } = Color.Empty;
        public int BackColorGradientAngle { get; set; }
        public eColorSchemePart BackColorSchemePart { get; set; }
        public eColorSchemePart BackColor2SchemePart { get; set; }
        public Color TextColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public Color BorderColorLight { get; set; } = Color.Empty;
        public Color BorderColorLight2 { get; set; } = Color.Empty;
        public Color BorderColor2 { get; set; } = Color.Empty;
        public eStyleBorderType Border { get => BorderTop; set { BorderTop = BorderBottom = BorderLeft = BorderRight = value; } }
        public int BorderWidth { get => BorderTopWidth; set { BorderTopWidth = BorderBottomWidth = BorderLeftWidth = BorderRightWidth = value; } }
        public eStyleBorderType BorderTop { get; set; }
        public eStyleBorderType BorderBottom { get; set; }
        public eStyleBorderType BorderLeft { get; set; }
        public eStyleBorderType BorderRight { get; set; }
        public int BorderTopWidth { get; set; }
        public int BorderBottomWidth { get; set; }
        public int BorderLeftWidth { get; set; }
        public int BorderRightWidth { get; set; }
        public Color BorderTopColor { get; set; } = Color.Empty;
        public Color BorderBottomColor { get; set; } = Color.Empty;
        public Color BorderLeftColor { get; set; } = Color.Empty;
        public Color BorderRightColor { get; set; } = Color.Empty;
        public eColorSchemePart BorderTopColorSchemePart { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingBottom { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public Font Font { get; set; }
        public bool WordWrap { get; set; }
        public int MaximumHeight { get; set; }
        public eStyleTextAlignment TextAlignment { get; set; }
        public eStyleBackgroundImage BackgroundImagePosition { get; set; }
        public Image BackgroundImage { get; set; }

        /// <summary>Paints background and border of this style into the bounds.</summary>
        internal void Paint(Graphics g, Rectangle r)
        {
            // This stub paints only a solid BackColor and straight, square-cornered borders. It
            // ignores BackColor2, BackColorGradientAngle, CornerType, CornerDiameter,
            // BackgroundImage and the colour-scheme parts. DotNetBar, by contrast, draws gradient
            // backgrounds and rounded corners from these settings.
            if (!BackColor.IsEmpty)
                using (var b = new SolidBrush(BackColor)) g.FillRectangle(b, r);
            Color bc = BorderColor.IsEmpty ? Color.Gray : BorderColor;
            void Side(eStyleBorderType t, int w, Color c, Point a, Point z)
            {
                if (t == eStyleBorderType.None || w <= 0) return;
                using (var p = new Pen(c.IsEmpty ? bc : c, w)) g.DrawLine(p, a, z);
            }
            int right = r.Right - 1, bottom = r.Bottom - 1;
            Side(BorderTop, BorderTopWidth, BorderTopColor, new Point(r.Left, r.Top), new Point(right, r.Top));
            Side(BorderBottom, BorderBottomWidth, BorderBottomColor, new Point(r.Left, bottom), new Point(right, bottom));
            Side(BorderLeft, BorderLeftWidth, BorderLeftColor, new Point(r.Left, r.Top), new Point(r.Left, bottom));
            Side(BorderRight, BorderRightWidth, BorderRightColor, new Point(right, r.Top), new Point(right, bottom));
        }
    }

    /// <summary>A colour given directly or by a colour-scheme part.</summary>
    public class ColorEx
    {
        public Color Color { get; set; } = Color.Empty;
        public eColorSchemePart ColorSchemePart { get; set; }
        public int Alpha { get; set; } = 255;

        /// <summary>The colour in effect: the direct colour, else the scheme part's plain system colour.</summary>
        internal Color Resolve(Color fallback)
        {
            // Scheme parts map to fixed system colours here, whatever the active style. DotNetBar
            // instead takes them from the colour table of its current style.
            if (!Color.IsEmpty) return Color;
            switch (ColorSchemePart)
            {
                case eColorSchemePart.PanelBackground:
                case eColorSchemePart.PanelBackground2:
                case eColorSchemePart.BarBackground:
                case eColorSchemePart.BarBackground2: return SystemColors.Control;
                case eColorSchemePart.PanelText:
                case eColorSchemePart.ItemText: return SystemColors.ControlText;
                case eColorSchemePart.None: return fallback;
                default: return SystemColors.ControlDark;
            }
        }
    }

    /// <summary>Style of a PanelEx: colours, border, gradient and text alignment.</summary>
    public class ItemStyle
    {
        public ColorEx BackColor1 { get; } = new ColorEx();
        public ColorEx BackColor2 { get; } = new ColorEx();
        public ColorEx BorderColor { get; } = new ColorEx();
        public ColorEx ForeColor { get; } = new ColorEx();
        public eBorderType Border { get; set; }
        public eBorderSide BorderSide { get; set; } = eBorderSide.All;
        public int BorderWidth { get; set; } = 1;
        public int GradientAngle { get; set; }
        public StringAlignment Alignment { get; set; }
        public StringAlignment LineAlignment { get; set; } = StringAlignment.Center;
        public eCornerType CornerType { get; set; }
        public int CornerDiameter { get; set; }
        public eBackgroundImagePosition BackgroundImagePosition { get; set; }
    }

    /// <summary>One stop of a background gradient.</summary>
    public class BackgroundColorBlend
    {
        public BackgroundColorBlend() { }
        public BackgroundColorBlend(Color color, float position) { Color = color; Position = position; }
        public Color Color { get; set; }
        public float Position { get; set; }
    }

    /// <summary>The shortcuts assigned to an item.</summary>
    public class ShortcutsCollection : List<eShortcut> { }
}
