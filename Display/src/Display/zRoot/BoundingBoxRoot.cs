/*
 * Owns a native bounding box pointer and frees it through Module1.delete on Dispose or
 * finalization, unless ownedByDisplay is set. Clearing m_Instance after freeing makes a second
 * Dispose, or a later finalizer, do nothing.
 */
using System;

namespace Display.zRoot
{
    public class BoundingBoxRoot : IDisposable
    {
        internal unsafe SelmeVex.AB_Math.BoundingBox* m_Instance;
        internal bool ownedByDisplay;

        internal unsafe BoundingBoxRoot(SelmeVex.AB_Math.BoundingBox* instance)
        {
            m_Instance = instance;
            ownedByDisplay = false;
        }

        ~BoundingBoxRoot()
        {
            Dispose(false);
        }

        private unsafe void ReleaseInstance()
        {
            SelmeVex.AB_Math.BoundingBox* instance = m_Instance;
            if (instance != null && !ownedByDisplay)
            {
                Module1.delete(instance, 88UL);
                m_Instance = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            ReleaseInstance();
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose has already freed the native box, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }

        internal unsafe SelmeVex.AB_Math.BoundingBox* GetInstance()
        {
            return m_Instance;
        }
    }
}
