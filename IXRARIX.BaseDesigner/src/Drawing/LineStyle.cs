/*
 * LineStyle is a value type that pairs a dash style with a positive thickness. Equality and the
 * hash both use the two.
 */
namespace IXRARIX.BaseDesigner.Drawing;

public struct LineStyle
{
    public enum openGLStyles
    {
        SOLID,
        HIDDEN,
        BORDER,
        CENTER,
        DASHDOT,
        DASHED,
        DIVIDE,
        DOT,
        PHANTOM,
        WIDEDOT,
    }

    public openGLStyles Style;
    private int _Thickness;

    /// <summary>
    /// _Thickness is set to 1 first, so a thickness argument of zero or below leaves 1. For
    /// example, new LineStyle(0) has thickness 1. default(LineStyle) skips this constructor and has
    /// thickness 0.
    /// </summary>
    public LineStyle(int thickness, openGLStyles style = openGLStyles.SOLID)
    {
        _Thickness = 1;
        Style = style;
        Thickness = thickness;
    }

    /// <summary>
    /// Values of zero or below are ignored, and the previous thickness is kept.
    /// </summary>
    public int Thickness 
    { 
        get => _Thickness; 
        set { if (value > 0) _Thickness = value; } 
    }

    public override bool Equals(object obj)
    {
        if (obj is not LineStyle ls) return false;
        return ls.Style == Style && ls.Thickness == Thickness;
    }

    public override int GetHashCode()
    {
        var hashCode = 710878286;
        hashCode = hashCode * -1521134295 + Style.GetHashCode();
        hashCode = hashCode * -1521134295 + _Thickness.GetHashCode();
        return hashCode;
    }

    public static bool operator ==(LineStyle ls1, LineStyle ls2) => ls1.Equals(ls2);

    public static bool operator !=(LineStyle ls1, LineStyle ls2) => !ls1.Equals(ls2);
}
