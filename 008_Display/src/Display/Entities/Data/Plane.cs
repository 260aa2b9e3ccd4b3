using SelmeVex.AB_Math;
using Display.zRoot;
using System;

namespace Display.Entities.Data
{
    /// <summary>
    /// Each property builds a new managed Vector3 from the native plane on every read, so edits to
    /// the result never reach the plane.
    /// </summary>
    public class Plane : PlaneRoot
    {
        public unsafe Math.Vector3 Origin
        {
            get { return new Math.Vector3(m_Instance->Origin());}
        }

        public unsafe Math.Vector3 DirX
        {
            get { return new Math.Vector3(m_Instance->DirX()); }
        }

        public unsafe Math.Vector3 DirY
        {
            get { return new Math.Vector3(m_Instance->DirY()); }
        }

        public unsafe Math.Vector3 DirZ
        {
            get { return new Math.Vector3(m_Instance->DirZ()); }
        }

    }
}
