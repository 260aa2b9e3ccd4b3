using System;
using System.Windows.Forms;

namespace IXRARIX.ProductSelection
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Runs the selection form on this STA thread until it is closed.
            Application.Run(new frmProdSelection());
        }
    }
}
