/*
 * Owns the native plane that Plane allocates. On Dispose or finalization it frees the plane with
 * Module1.delete alone, without a separate destructor call, unless ownedByDisplay is set.
 */
using System;

namespace Display.zRoot
{
    public class PlaneRoot : IDisposable
    {
        internal unsafe SelmeVex.AB_Math.Plane* m_Instance;
        internal bool ownedByDisplay;

        internal unsafe PlaneRoot(SelmeVex.AB_Math.Plane* instance)
        {
            m_Instance = instance;
            ownedByDisplay = false;
        }

        ~PlaneRoot()
        {
            Dispose(false);
        }

        private unsafe void ReleaseInstance()
        {
            SelmeVex.AB_Math.Plane* instance = m_Instance;
            if (instance != null && !ownedByDisplay)
            {
                Module1.delete(instance, 232UL);
                m_Instance = null;
            }
        }

        /// <summary>
        /// Runs the same release whether called from Dispose or the finalizer; the disposing flag
        /// is not consulted.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            ReleaseInstance();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
