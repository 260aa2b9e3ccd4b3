/*
 * Lets an object expose a read-write FillStyle for its fill.
 */
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.Drawing
{
    public interface IFillStylable
    {
        FillStyle Fill { get; set; }
    }
}
