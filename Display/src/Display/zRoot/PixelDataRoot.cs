/*
 * Owns a native pixel data pointer, released on Dispose or finalization by
 * Module1.PixelData_Destructor followed by Module1.delete, unless ownedByDisplay is set. The
 * pointer is nulled after release, so repeated Dispose calls do nothing more, and the finalizer is
 * suppressed once Dispose runs.
 */
using System;

namespace Display.zRoot
{
    public class PixelDataRoot : IDisposable
    {
        internal unsafe SelmeVex.AB_PixelData.PixelData* m_Instance;
        internal bool ownedByDisplay;

        internal unsafe PixelDataRoot(SelmeVex.AB_PixelData.PixelData* instance)
        {
            m_Instance = instance;
            ownedByDisplay = false;
        }

        ~PixelDataRoot()
        {
            Dispose(false);
        }

        private unsafe void ReleaseInstance()
        {
            SelmeVex.AB_PixelData.PixelData* instance = m_Instance;
            if (instance != null && !ownedByDisplay)
            {
                Module1.PixelData_Destructor(instance);
                Module1.delete(instance, 112UL);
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
            GC.SuppressFinalize(this);
        }
    }
}
