/*
 * LineCap wraps a single CapStyle. The aliases share the three underlying values, so Round, Square
 * and None are equal.
 */
namespace IXRARIX.BaseDesigner.Drawing;

public struct LineCap
{
    public enum CapStyle
    {
        None,
        Arrow,
        S_Cap,
        // Other names callers use for the members above.
        Round = None, ROUND = None, SquareCap = None, Square = None, Anchor = None,
        ArrowCap = Arrow, ArrowClosed = Arrow, ArrowOpen = Arrow,
        SymbolCap = S_Cap, Jump = S_Cap
    }

    public CapStyle Style;

    public LineCap(CapStyle cap = CapStyle.None)
    {
        Style = cap;
    }
}
