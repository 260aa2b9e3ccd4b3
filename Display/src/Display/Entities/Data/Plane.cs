/*
 * Builds a managed plane over a native one allocated through Module1.New, which PlaneRoot later
 * frees. The shorter constructors chain to the full one, defaulting the X axis to (1,0,0), the Y
 * axis to (0,1,0) and the scale to 1.0.
 */
using SelmeVex.AB_Math;
using Display.zRoot;
using System;

namespace Display.Entities.Data
{
    public class Plane : PlaneRoot
    {
        public Plane(Math.Vector3 origin) : this(origin, new Math.Vector3(1, 0, 0), new Math.Vector3(0, 1, 0), 1.0)
        {
        }

        public Plane(Math.Vector3 origin, Math.Vector3 dirX, Math.Vector3 dirY) : this(origin, dirX, dirY, 1.0)
        {
        }

        public unsafe Plane(Math.Vector3 origin, Math.Vector3 dirX, Math.Vector3 dirY, double scale)
            : base(Module1.New(new SelmeVex.AB_Math.Plane(origin.m_Instance, dirX.m_Instance, dirY.m_Instance, scale)))
        {
        }

        /// <summary>
        /// Each getter reads from the native plane and wraps the result in a new Vector3 on every
        /// call.
        /// </summary>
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
