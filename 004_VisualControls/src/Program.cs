using System;
using System.Windows.Forms;

namespace VisualControls
{
    static class Program
    {
        /// <summary>
        /// The main entry point of the program: runs the main window until it is closed. A project
        /// file given as the first argument is opened by the window itself (Class/CommandLine.cs).
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }
    }
}
