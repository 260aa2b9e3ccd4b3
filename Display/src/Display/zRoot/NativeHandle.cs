/*
 * Owns a pointer to a native ProjectExplorer and releases it through IDisposable. Disposal runs
 * the native destructor, frees the memory through Module1.delete and zeroes the pointer, but only
 * when the pointer is non-null and ownedByDisplay is false, so a second Dispose does nothing.
 */
namespace Display.zRoot
{
    using SelmeVex.AB_Convert_ProjectExplorer_NET;
    using Display;
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    public class NativeHandle : IDisposable
    {
        internal unsafe SelmeVex.AB_Convert_ProjectExplorer_NET.ProjectExplorer* m_Instance;
        /// <summary>
        /// When true, the native object is left alone on dispose; the constructor starts it false,
        /// making the handle the owner.
        /// </summary>
        internal bool ownedByDisplay;

        internal unsafe NativeHandle(SelmeVex.AB_Convert_ProjectExplorer_NET.ProjectExplorer* instance)
        {
            m_Instance = instance;
            ownedByDisplay = false;
        }

        private unsafe void DisposeInstance()
        {
            SelmeVex.AB_Convert_ProjectExplorer_NET.ProjectExplorer* explorer;
            SelmeVex.AB_Convert_ProjectExplorer_NET.ProjectExplorer* instance = m_Instance;
            if ((instance != null) && !ownedByDisplay)
            {
                explorer = instance;
                Module1.ProjectExplorer_Destructor(explorer);
                Module1.delete(explorer, 0x178L);
                // Zeroing the pointer makes a repeated dispose skip the release, and GetInstance
                // callers then see null instead of freed memory.
                m_Instance = (SelmeVex.AB_Convert_ProjectExplorer_NET.ProjectExplorer*)0L;
            }
        }

        private unsafe void FinalizeInstance()
        {
            SelmeVex.AB_Convert_ProjectExplorer_NET.ProjectExplorer* explorer;
            SelmeVex.AB_Convert_ProjectExplorer_NET.ProjectExplorer* instance = m_Instance;
            // These are the same release steps as DisposeInstance, used on the disposing == false
            // path.
            if ((instance != null) && !ownedByDisplay)
            {
                explorer = instance;
                Module1.ProjectExplorer_Destructor(explorer);
                Module1.delete(explorer, 0x178L);
                m_Instance = (SelmeVex.AB_Convert_ProjectExplorer_NET.ProjectExplorer*)0L;
            }
        }

        internal unsafe SelmeVex.AB_Convert_ProjectExplorer_NET.ProjectExplorer* GetInstance()
        {
            return this.m_Instance;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DisposeInstance();
            }
            else
            {
                this.FinalizeInstance();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // The native object is already released, so finalization is suppressed to avoid a
            // second pass.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
