using System;
using System.Windows.Forms;
using System.Runtime.InteropServices; 

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    public static class ControlExtensions
    {

        [DllImport("user32.dll")]
        public static extern bool LockWindowUpdate(IntPtr hWndLock);

        public static void Suspend(this Control control)
        {
            // LockWindowUpdate locks only one window at a time, so Suspend on a second control
            // replaces the first lock. Where the system has no user32 (Mono on Linux) the control
            // draws without the lock.
            try { LockWindowUpdate(control.Handle); } catch (EntryPointNotFoundException) { }
        }

        public static void Resume(this Control control)
        {
            // Passing zero releases whichever window is currently locked, not necessarily this
            // control.
            try { LockWindowUpdate(IntPtr.Zero); } catch (EntryPointNotFoundException) { }
        }
    }
}
