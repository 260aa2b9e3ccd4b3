/*
 * Declares a single parameterless method, Deref, for implementing types.
 */
namespace IXRARIX.OpenGLDesigner
{
    public interface IFMPropInput
    {
        void Deref();
    }
}
