/*
 * Declares one method, SubInsertSelected, which accepts a drawing entity that may be null.
 */
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public interface IPickSymGrpCommand
    {
        void SubInsertSelected(DrawingEntity? drawEnt);
    }
}
