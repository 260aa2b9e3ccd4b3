/*
 * Lets an object expose a read-write LineStyle for its outline.
 */
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.Drawing
{
    public interface ILineStylable
    {
        LineStyle Style { get; set; }
    }
}
