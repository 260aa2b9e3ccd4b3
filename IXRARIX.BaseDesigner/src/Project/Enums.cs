/*
 * Lists the kinds of input an operation takes and the kinds of operation steps.
 */
namespace IXRARIX.BaseDesigner.Project
{
    public enum OperationInputType{ Coordinate, Angle, Distance}
    public enum OperationType { Basepoint, SelectOne, SelectMany, SelectAdd, SelectRemove, RepeatLast, Angle, Distance}
}
