/*
 * Port directions held in a byte: None is zero, and each other direction has its own single bit.
 */
namespace IXRARIX.OpenGLDesigner.Commands
{
    public enum NetPortDirection : byte
    {
        None = 0,
        Up = 1,
        Down = 2,
        Left = 4,
        Right = 8
    }
}
