/*
 * Enum of eight file kinds with implicit values in declared order, 0 for ixrarix through 7 for
 * risermodel.
 */
using System.Drawing.Drawing2D;

namespace IXRARIX.ProductSelection
{
    public enum fileTypes
    {
        ixrarix,
        image,
        thumnail,
        specsheet,
        productxml,
        model2d,
        model3d,
        risermodel
    }
}
