using System;
using System.Reflection;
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
            Application.Run(CreateMainWindow());
        }

        /// <summary>The main window as the program starts it.</summary>
        internal static frmMain CreateMainWindow()
        {
            var mainForm = new frmMain();
            // The window loads its classes and first project when it is first activated, and a
            // desktop activates a window as it is shown, before its Shown event. On a bare X
            // server (Xvfb with no window manager) nothing does, so the window is activated here
            // as it first becomes visible, when no window is active: Shown then finds what
            // Activated set up, as on a desktop.
            EventHandler activate = null;
            activate = (s, e) =>
            {
                if (!mainForm.Visible)
                    return;
                mainForm.VisibleChanged -= activate;
                if (Form.ActiveForm == null)
                    typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mainForm, new object[] { EventArgs.Empty });
            };
            mainForm.VisibleChanged += activate;
            return mainForm;
        }
    }
}
