using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace VisualControls
{
    /// <summary>
    /// Finds the processes that hold a file open, so a failed save can name the program that
    /// locks the file. Where the system lists each process's open files (/proc/&lt;pid&gt;/fd),
    /// those are read; elsewhere no process is named.
    /// </summary>
    public static class FileProcessLock
    {
        public static List<Process> WhoIsLocking(string path)
        {
            var result = new List<Process>();
            string full = Path.GetFullPath(path);
            if (!Directory.Exists("/proc"))
                return result;
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                int pid;
                if (!int.TryParse(Path.GetFileName(dir), out pid))
                    continue;
                try
                {
                    foreach (string fd in Directory.GetFiles(Path.Combine(dir, "fd")))
                    {
                        if (ReadLink(fd) == full)
                        {
                            result.Add(Process.GetProcessById(pid));
                            break;
                        }
                    }
                }
                catch (Exception) { } // a process that ended or whose files can't be read is skipped
            }
            return result;
        }

        private static string ReadLink(string link)
        {
            var buffer = new byte[4096];
            int n = readlink(link, buffer, buffer.Length);
            return n <= 0 ? null : System.Text.Encoding.UTF8.GetString(buffer, 0, n);
        }

        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        private static extern int readlink(string path, byte[] buffer, int size);
    }
}
