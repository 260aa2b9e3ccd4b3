using System;
using System.IO;
using System.Windows.Forms;

namespace IXRARIX.Common
{
    /// <summary>
    /// Error reporting: writes error text to a file of its own in a log folder, or shows it in a
    /// plain message box.
    /// </summary>
    public static class ErrorHandler
    {
        /// <summary>
        /// Writes the text to a new file "Error_&lt;time&gt;.txt" in the folder, creating it.
        /// </summary>
        public static void SendErrorToText(string text, string logsFolder)
        {
            FileIO.CreateAndValidateDirectory(logsFolder);
            string name = "Error_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".txt";
            string path = Path.Combine(logsFolder, name);
            for (int n = 1; File.Exists(path); n++)
                path = Path.Combine(logsFolder, Path.GetFileNameWithoutExtension(name) + "_" + n + ".txt");
            File.WriteAllText(path, text);
        }

        public static void SendErrorToText(Exception ex, string logsFolder)
        {
            SendErrorToText(DateTime.Now + Environment.NewLine + ex, logsFolder);
        }

        public static void ShowSimpleErrorBox(IWin32Window owner, string message, string caption)
        {
            MessageBox.Show(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
