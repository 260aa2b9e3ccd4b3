/*
 * FillStyle is a value type that records whether a shape is filled, its solid color, and whether
 * the fill is pickable. Equality and hashing both cover all three fields.
 */
#region Using Directives
using System;
using System.Drawing;
#endregion

namespace IXRARIX.BaseDesigner.Drawing;

public struct FillStyle
{
    public bool hasFill;
    public Color Solid;
    public bool Pickable;

    /// <summary>
    /// The shorter constructors default Solid to White and Pickable to false.
    /// </summary>
    public FillStyle(bool hasFill)
    {
        this.hasFill = hasFill;
        Solid = Color.White;
        Pickable = false;
    }

    public FillStyle(bool hasFill, Color color)
    {
        this.hasFill = hasFill;
        Solid = color;
        Pickable = false;
    }

    public FillStyle(bool hasFill, Color color, bool pickable)
    {
        this.hasFill = hasFill;
        Solid = color;
        Pickable = pickable;
    }

    public override bool Equals(object obj)
    {
        if (!(obj is FillStyle)) return false;
        var ls = (FillStyle)obj;
        // base.Equals here is ValueType.Equals, which compares every field, so Pickable also takes
        // part even though it is not listed. This matches GetHashCode.
        return base.Equals(ls)
            && ls.hasFill == hasFill
            && ls.Solid == Solid;
    }

    public override int GetHashCode()
    {
        var hashCode = -1226966090;
        hashCode = hashCode * -1521134295 + hasFill.GetHashCode();
        hashCode = hashCode * -1521134295 + Solid.GetHashCode();
        hashCode = hashCode * -1521134295 + Pickable.GetHashCode();
        return hashCode;
    }

    public static bool operator ==(FillStyle ls1, FillStyle ls2)
    {
        return ls1.Equals(ls2);
    }

    public static bool operator !=(FillStyle ls1, FillStyle ls2)
    {
        return !ls1.Equals(ls2);
    }
}
