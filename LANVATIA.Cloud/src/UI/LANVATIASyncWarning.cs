/*
 * Modal dialog shown before work on a cloud-synchronised project. The user can continue, which
 * syncs now, or open the project as a copy. With autoSync the sync starts from the constructor.
 * Syncing checks the online setting, checks service health, logs in, then calls UpdateProject,
 * with progress reported back through Progress<ProgressData>. Success closes the dialog with OK.
 * Failure shows a message and a runtime-added OK button that closes with Abort. "Open as a copy"
 * closes with No.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using IXRARIX.BaseDesigner.Cloud;
using IXRARIX.Project;
using LANVATIA.Cloud.CloudJson;
using LANVATIA.Projects;
using System;
using System.Linq;
using System.Windows.Forms;

namespace LANVATIA.Cloud.UI
{
    public partial class LANVATIASyncWarning : MetroForm
    {
        /// <summary>
        /// Set once login succeeds and UpdateProject has been attempted, even if UpdateProject then
        /// threw.
        /// </summary>
        public bool DownloadedChanges { get; private set; } = false;
        private LanvatiaApiWrapper wrapper;
        /// <summary>
        /// Used to marshal SetProgress onto the UI thread through Invoke.
        /// </summary>
        private delegate void SetProgressValue(int value, string step, string timeRemaining);

        /// <summary>
        /// The progress controls stay hidden until a sync starts. With autoSync the click handler
        /// runs with null sender and args before the form is shown.
        /// </summary>
        public LANVATIASyncWarning(string siteName, LanvatiaApiWrapper client, bool autoSync = false)
        {
            InitializeComponent();
            wrapper = client;
            ShowProgress(false);

            if (autoSync)
            {
                labelX1.Text = $"Synchronizing with <b>{siteName}</b>";
                btnSelectSite_Click(null, null);
            }
            else
            {
                labelX1.Text = $"This file synchronizes changes with <b>{siteName}</b>. Changes you make will affect what other people see when they access this project from the cloud.";
            }
        }

        /// <summary>
        /// Disabling the button first stops a second click from starting another sync. When offline
        /// or without a wrapper, success stays true and the dialog closes with OK without syncing.
        /// </summary>
        private async void btnSelectSite_Click(object sender, EventArgs e)
        {
            this.btnContinue.Enabled = false;
            var success = true;
            bool online = Project.Instance.settings.IsOnline();

            if (online && wrapper != null)
            {
                btnContinue.Visible = false;
                btnAsACopy.Visible = false;

                if (await wrapper.CheckHealth())
                {

                    // A Progress<T> created here on the UI thread raises ProgressChanged on that
                    // thread's synchronization context.
                    var progress = new Progress<ProgressData>();
                    progress.ProgressChanged += Progress_ProgressChanged;

                    try
                    {
                        ShowProgress(true);
                        Wrapper_Progress(0.0, "Logging in...", string.Empty);
                        await wrapper.Login(this.Handle);
                        try
                        {
                            success = await wrapper.UpdateProject(Project.Instance, true, false, progress, System.Reflection.Assembly.GetEntryAssembly().GetName().Version, false, true);
                        }
                        catch (Exception ex)
                        {
                            ShowProgress(false);
                            // 401 and 403 get fixed messages; other errors show the exception's
                            // message. Only errors from UpdateProject are logged here, while login
                            // errors are only shown.
                            if (LanvatiaApiWrapper.IsStatusCodeError(401, ex))
                            {
                                labelX1.Text = $"Missing or bad authentication.  Cloud sync will not be allowed.";
                            }
                            else if (LanvatiaApiWrapper.IsStatusCodeError(403, ex))
                            {
                                labelX1.Text = $"You do not have access to the cloud entity associated with this file. " +
                                    $"Cloud sync will not be allowed. " +
                                    $"Please contact the original Visual Controls designer or your organization admin for access to the organization associated with this file.";
                            }
                            else
                            {
                                labelX1.Text = $"Error getting file data. " + ex.Message;
                            }
                            ErrorLogging.LogException(ex, Project.Instance.Properties.LanvatiaErrorLogs);
                            success = false;
                        }

                        DownloadedChanges = true;
                    }
                    catch (Exception ex)
                    {
                        ShowProgress(false);
                        labelX1.Text = $"Error logging in. " + ex.Message;
                        success = false;
                    }
                }
                else
                {
                    labelX1.Text = $"Service unavailable. You can continue working and sync your changes later.";
                    success = false;
                }
            }

            //log all errors to text file
            if (wrapper?.BatchedErrors != null)
            {
                foreach (var item in wrapper.BatchedErrors)
                {
                    ErrorLogging.LogException(item, Project.Instance.Properties.LanvatiaErrorLogs);
                }
            }
            if (wrapper?.SyncErrors != null)
            {
                foreach (var item in wrapper.SyncErrors.Values)
                {
                    ErrorLogging.LogException(item, Project.Instance.Properties.LanvatiaErrorLogs);
                }
            }

            if (success)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                // The OK button is centred with Width/2 minus half its width; with a 150-wide
                // button that is Width/2 − 75, on the row of the hidden Continue button.
                ShowProgress(false);
                labelX1.TextAlignment = System.Drawing.StringAlignment.Center;
                var ok = new ButtonX() { Text = "OK", Size = this.btnContinue.Size };
                ok.Location = new System.Drawing.Point((this.Width / 2) - (ok.Width / 2), this.btnContinue.Location.Y);
                this.Controls.Add(ok);
                ok.Click += OkBtn_Click;
            }
        }

        private void OkBtn_Click(object sender, EventArgs e)
        {
            // Abort lets the caller tell a failed sync apart from OK (synced) and No (copy).
            this.DialogResult = DialogResult.Abort;
            this.Close();
        }

        private void Progress_ProgressChanged(object sender, ProgressData e)
        {
            // Scales the 0–1 fraction to a percent by truncation: 0.999 becomes 99, 0.42 becomes
            // 42.
            SetProgress((int)(e.Progress * 100), e.Status, e.CompletionTime);
        }

        /// <summary>
        /// Uses Invoke when called off the UI thread and calls SetProgress directly otherwise; the
        /// fraction is scaled the same way in both cases.
        /// </summary>
        private void Wrapper_Progress(double percent, string step, string timeRemaining)
        {
            if (lblStatus.InvokeRequired && !lblStatus.IsDisposed)
            {
                SetProgressValue set = new SetProgressValue(SetProgress);
                lblStatus.Invoke(set, (int)(percent * 100), step, timeRemaining);
            }
            else
            {
                SetProgress((int)(percent * 100), step, timeRemaining);
            }
        }
        /// <summary>
        /// Returns early once the controls are disposed, for example when progress arrives after
        /// the form has closed. A null timeRemaining clears the time label.
        /// </summary>
        private void SetProgress(int percent, string step, string timeRemaining)
        {
            if (lblStatus.IsDisposed || progressBarX1.IsDisposed)
                return;
            progressBarX1.Value = percent;
            lblStatus.Text = step;
            if (timeRemaining != null)
                lblTime.Text = $"Completing at ~{timeRemaining}";
            else lblTime.Text = String.Empty;
        }

        /// <summary>
        /// Shows or hides the status label, progress bar and time label together.
        /// </summary>
        private void ShowProgress(bool show)
        {
            lblStatus.Visible = show;
            progressBarX1.Visible = show;
            lblTime.Visible = show;
        }

        private void btnAsACopy_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.No;
            this.Close();
        }
    }
}
