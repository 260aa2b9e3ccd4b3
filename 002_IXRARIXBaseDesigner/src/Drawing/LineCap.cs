namespace IXRARIX.BaseDesigner.Drawing;

/// <summary>
/// The end decoration for a line. The default is None.
/// </summary>
public struct LineCap
{
    public enum CapStyle
    {
        None,
        Arrow,
        S_Cap,
    }

    public CapStyle Style;

    public LineCap(CapStyle cap = CapStyle.None)
    {
        Style = cap;
    }
}
