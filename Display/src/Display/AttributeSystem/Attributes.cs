/*
 * Describes how entities are drawn: each Attributes subclass holds style values and copies them
 * into a renderer EntityData record through ApplyTo. The base ApplyTo writes colour and depth
 * level. Every override calls it first and then writes its own fields, so a subclass can change
 * what the base wrote, as FillAt does with alpha. PointAt alone keeps its values in a native
 * object made through Module1.New, which the base finalizer deletes; the other classes keep plain
 * properties. Style enums reach EntityData as their int values.
 */
using Display.Entities.Data;

namespace Display.AttributeSystem
{
    public enum LineStyle
    {
        solid,
        DASH_D,
        SOLID_HAIRLINE
    }

    public enum PointStyle
    {
        square,
        CIRCULAR,
        HorizontalCross,
        Cross,
        HVCross,
        Circle,
        TriUp,
        TriDown,
        X
    }

    public enum ArrowStyle
    {
        FilledArrow
    }

    public enum HorizontalJustify
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    /// <summary>Top hangs the text below its point, Middle centres it, the others set it above.</summary>
    public enum VerticalJustify
    {
        Base = 0,
        Bottom = 1,
        Middle = 2,
        Top = 3,
        Up = 4
    }

    public enum TextStyle
    {
        Model = 0,
        HUD = 1
    }

    /// <summary>
    /// How an entity is drawn. Each attribute hands its values to the renderer's record of the
    /// entity it is given to.
    /// </summary>
    public abstract class Attributes
    {
        /// <summary>
        /// Native object held by this instance; among the classes here only PointAt sets it, and
        /// the finalizer deletes it when it is non-null.
        /// </summary>
        internal unsafe void* m_Instance;

        public ColorRGBA Color { get; set; }

        public int DepthLevel { get; set; }

        /// <summary>
        /// Overrides call this first, so anything they write afterwards wins over the colour and
        /// depth set here.
        /// </summary>
        internal virtual void ApplyTo(SelmeVex.Entities.EntityData d)
        {
            d.Color = Color.ToNative();
            d.DepthLevel = DepthLevel;
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes the object, so the native object lives
        /// until then; clearing the pointer after deleting it means a second pass finds null and
        /// does nothing.
        /// </summary>
        unsafe ~Attributes()
        {
            if (m_Instance != null)
            {
                Module1.delete(m_Instance, 0);
                m_Instance = null;
            }
        }
    }

    public class WireAt : Attributes
    {
        /// <summary>
        /// Depth level defaults to 0.
        /// </summary>
        public WireAt(ColorRGBA color, LineStyle style, float thickness) : this(color, style, thickness, 0)
        {
        }

        public WireAt(ColorRGBA color, LineStyle style, float thickness, int depthLevel)
        {
            Color = color;
            Style = style;
            Thickness = thickness;
            DepthLevel = depthLevel;
        }

        /// <summary>A caller's own line-style enum is taken by its number.</summary>
        public WireAt(ColorRGBA color, System.Enum style, float thickness) : this(color, (LineStyle)System.Convert.ToInt32(style), thickness, 0)
        {
        }

        /// <summary>
        /// Example: a caller's enum member with value 2 becomes SOLID_HAIRLINE; a value outside 0-2
        /// is kept as an unnamed LineStyle, and Convert.ToInt32 throws OverflowException when the
        /// value does not fit in an int.
        /// </summary>
        public WireAt(ColorRGBA color, System.Enum style, float thickness, int depthLevel) : this(color, (LineStyle)System.Convert.ToInt32(style), thickness, depthLevel)
        {
        }

        public LineStyle Style { get; set; }

        public float Thickness { get; set; }

        internal override void ApplyTo(SelmeVex.Entities.EntityData d)
        {
            base.ApplyTo(d);
            // The renderer gets the style as its enum number, so DASH_D arrives as 1.
            d.Style = (int)Style;
            d.Thickness = Thickness;
        }
    }

    public partial class PointAt
    {
        public unsafe PointAt(ColorRGBA color, PointStyle style, float size, float thickness)
        {
            Color = color;
            // The values go straight into the native PointAt record; DepthLevel is not set here,
            // so it stays 0.
            m_Instance = Module1.New(new SelmeVex.AB_Attributes.PointAt { color = color.ToNative(), style = (int)style, size = size, thickness = thickness });
        }

        /// <summary>A caller's own point-style enum is taken by its number.</summary>
        public PointAt(ColorRGBA color, System.Enum style, float size, float thickness) : this(color, (PointStyle)System.Convert.ToInt32(style), size, thickness)
        {
        }

        internal override unsafe void ApplyTo(SelmeVex.Entities.EntityData d)
        {
            SelmeVex.AB_Attributes.PointAt p;
            // p is filled by ToDisplay before any of its fields are read below.
            ToDisplay(&p);
            base.ApplyTo(d);
            d.Style = p.style;
            d.Thickness = p.thickness;
            // The point size travels in the Length field.
            d.Length = p.size;
        }
    }

    public class TextAt : Attributes
    {
        public TextAt(ColorRGBA color)
        {
            Color = color;
            // Only this constructor defaults the font; the full constructor takes fontName as
            // given, null included.
            FontName = "Arial";
        }

        public TextAt(TextStyle style, ColorRGBA color, string fontName, VerticalJustify verticalJustify, HorizontalJustify horizontalJustify, int depthLevel)
        {
            Style = style;
            Color = color;
            FontName = fontName;
            VerticalJustify = verticalJustify;
            HorizontalJustify = horizontalJustify;
            DepthLevel = depthLevel;
        }

        public TextStyle Style { get; set; }
        public string FontName { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public HorizontalJustify HorizontalJustify { get; set; }
        public VerticalJustify VerticalJustify { get; set; }

        internal override void ApplyTo(SelmeVex.Entities.EntityData d)
        {
            base.ApplyTo(d);
            d.Style = (int)Style;
            d.FontName = FontName;
            d.HJustify = (int)HorizontalJustify;
            d.VJustify = (int)VerticalJustify;
        }
    }

    public class ArrowAt : Attributes
    {
        public ArrowAt(ColorRGBA color, ArrowStyle style, double length, bool flatShaded)
        {
            Color = color;
            Style = style;
            Length = length;
            FlatShaded = flatShaded;
        }

        public ArrowStyle Style { get; set; }
        public double Length { get; set; }
        public bool FlatShaded { get; set; }

        internal override void ApplyTo(SelmeVex.Entities.EntityData d)
        {
            base.ApplyTo(d);
            d.Style = (int)Style;
            d.Length = Length;
            // Area is true only while Style is FilledArrow, the one named member.
            d.Area = Style == ArrowStyle.FilledArrow;
        }
    }

    /// <summary>An unfilled FillAt draws nothing; noPick leaves the fill out of picking.</summary>
    public class FillAt : Attributes
    {
        public FillAt() : this(false, 0)
        {
        }

        public FillAt(bool noPick, int depthLevel)
        {
            NoPick = noPick;
            DepthLevel = depthLevel;
        }

        public FillAt(ColorRGBA color, bool filled, bool noPick, int depthLevel)
        {
            Color = color;
            Filled = filled;
            NoPick = noPick;
            DepthLevel = depthLevel;
        }

        public bool Filled { get; set; }
        public bool NoPick { get; set; }

        internal override void ApplyTo(SelmeVex.Entities.EntityData d)
        {
            base.ApplyTo(d);
            // Every FillAt marks the entity as an area, whether it is filled or not.
            d.Area = true;
            d.Pickable = !NoPick;
            // Must follow base.ApplyTo, which sets d.Color; clearing alpha before that call would
            // be undone. Example: red (255,0,0,255) with Filled false reaches the renderer with
            // alpha 0.
            if (!Filled) d.Color.a = 0;
        }
    }

    public class ImageAt : Attributes
    {
        public ImageAt()
        {
            // Starts as an empty string rather than null, so ApplyTo hands the renderer a null
            // Macro only if a caller sets one.
            Macro = "";
        }

        public string Macro { get; set; }

        internal override void ApplyTo(SelmeVex.Entities.EntityData d)
        {
            base.ApplyTo(d);
            d.Macro = Macro;
        }
    }

    public class FaceAt : Attributes
    {
        public FaceAt(ColorRGBA color)
        {
            Color = color;
        }
    }

    public class ColorAt : Attributes
    {
        public ColorAt(ColorRGBA color)
        {
            Color = color;
        }
    }
}
