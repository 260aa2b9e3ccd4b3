/*
 * Wraps the shell32 calls that set and read the current process's explicit AppUserModelID, which
 * Windows uses to group taskbar buttons. RunningOnWin7 reports whether the system is Windows 7 or
 * later.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Drawing.Imaging;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Principal;

namespace IXRARIX.Common.Windows
{
    public static class Taskbar
    {
        [DllImport("shell32.dll")]
        static extern void SetCurrentProcessExplicitAppUserModelID(
            [MarshalAs(UnmanagedType.LPWStr)] string AppID);

        [DllImport("shell32.dll")]
        static extern void GetCurrentProcessExplicitAppUserModelID(
           [MarshalAs(UnmanagedType.LPWStr)] out string AppID);

        public static void SetCurrentProcessAppId(string appId)
        {
            SetCurrentProcessExplicitAppUserModelID(appId);
        }

        public static string GetCurrentProcessAppId()
        {
            var appId = string.Empty;
            GetCurrentProcessExplicitAppUserModelID(out appId);
            return appId;
        }

        /// <summary>
        /// Gets a value indicating whether the application is running on Windows 7 or later.
        /// </summary>
        public static bool RunningOnWin7
        {
            get
            {
                // Windows 7 is NT version 6.1. Without a compatibility manifest, later systems may
                // report 6.2, which still compares at or above 6.1, so the result is true either
                // way.
                return Environment.OSVersion.Platform == PlatformID.Win32NT
                   && Environment.OSVersion.Version.CompareTo(new Version(6, 1)) >= 0;
            }
        }

    }
}
