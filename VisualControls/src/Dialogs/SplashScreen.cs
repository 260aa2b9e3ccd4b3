/*
 * Keeps one start-up splash window, which runs its own message loop on whichever thread calls
 * ShowSplashScreen, while other threads update or close it through static methods. A lock guards
 * the shared instance, the close request and the latest status text. Updates and closing are
 * posted to the splash's thread with BeginInvoke and never wait for it. A close requested too
 * early for the window to receive it is caught when the window is first shown.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace VisualControls.Dialogs
{
    /// <summary>
    /// The start-up window: shown on its own thread while the main window loads, with a status
    /// line and a progress bar that the loading code updates from its thread.
    /// </summary>
    public class SplashScreen : Form
    {
        private static readonly object sync = new object();
        private static SplashScreen instance;
        /// <summary>
        /// Never reset once set, so a ShowSplashScreen call after CloseSplashScreen returns without
        /// showing anything.
        /// </summary>
        private static bool closeRequested;
        /// <summary>
        /// The latest status text, kept so a splash created after an update still starts with it.
        /// </summary>
        private static string pendingText = "";

        private readonly Label lblTitle = new Label();
        private readonly Label lblStatus = new Label();
        private readonly ProgressBar progress = new ProgressBar();

        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            Size = new Size(480, 220);
            BackColor = Color.FromArgb(45, 45, 48);
            ForeColor = Color.White;

            lblTitle.Text = "Visual Controls";
            lblTitle.Font = new Font("Segoe UI", 24F);
            lblTitle.SetBounds(24, 40, 430, 60);

            lblStatus.Font = new Font("Segoe UI", 9F);
            lblStatus.SetBounds(24, 150, 430, 20);

            progress.SetBounds(24, 176, 430, 12);
            progress.Visible = false;

            Controls.Add(lblTitle);
            Controls.Add(lblStatus);
            Controls.Add(progress);
        }

        /// <summary>
        /// Runs the splash window on the calling thread until CloseSplashScreen is called.
        /// </summary>
        public static void ShowSplashScreen()
        {
            SplashScreen splash;
            lock (sync)
            {
                // At most one splash runs at a time; a second call returns while the first is
                // still open.
                if (instance != null || closeRequested)
                {
                    return;
                }
                splash = new SplashScreen();
                splash.lblStatus.Text = pendingText;
                instance = splash;
            }
            try
            {
                Application.Run(splash);
            }
            catch (Exception)
            {
                // a splash that cannot be shown does not stop the program
            }
            lock (sync)
            {
                // Cleared once the loop ends, so later updates find no window and are dropped.
                instance = null;
            }
        }

        public static void UpdateStatusText(string text)
        {
            // A value of -1 changes only the text and leaves the progress bar as it was.
            UdpateStatusTextWithStatus(text, -1, 0);
        }

        /// <summary>
        /// Shows the text and, when value is 0 or more, the progress value out of progressMax.
        /// </summary>
        public static void UdpateStatusTextWithStatus(string text, int value, int progressMax)
        {
            SplashScreen splash;
            lock (sync)
            {
                pendingText = text ?? "";
                splash = instance;
            }
            InvokeOn(splash, () =>
            {
                splash.lblStatus.Text = text ?? "";
                if (value >= 0 && progressMax > 0)
                {
                    splash.progress.Maximum = progressMax;
                    // Out-of-range values are clamped: value 150 with progressMax 100 shows 100,
                    // and -1 never reaches here.
                    splash.progress.Value = Math.Max(0, Math.Min(value, progressMax));
                    splash.progress.Visible = true;
                }
            });
        }

        public static void CloseSplashScreen()
        {
            SplashScreen splash;
            lock (sync)
            {
                closeRequested = true;
                splash = instance;
            }
            InvokeOn(splash, () => splash.Close());
        }

        private static void InvokeOn(SplashScreen splash, Action action)
        {
            // A window without a handle cannot take BeginInvoke, so the action is dropped.
            if (splash == null || splash.IsDisposed || !splash.IsHandleCreated)
            {
                return;
            }
            try
            {
                splash.BeginInvoke(action);
            }
            catch (Exception)
            {
                // the window closed meanwhile
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            bool close;
            lock (sync)
            {
                // A close request dropped by InvokeOn before the handle existed is acted on here,
                // once the window shows.
                close = closeRequested;
            }
            if (close)
            {
                Close();
            }
        }
    }
}
