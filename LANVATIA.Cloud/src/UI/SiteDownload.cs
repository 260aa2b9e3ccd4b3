/*
 * Runs ProjectDownload.DownloadSite as soon as the form is shown, shows each progress report in
 * the label and the bar, and then closes itself. Any exception is stored in downloadException, so
 * the caller checks that field after ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using LANVATIA.Cloud.CloudJson;

namespace LANVATIA.Cloud.UI
{
    /// <summary>
    /// Downloads a site's project into the open project while showing its progress, then closes.
    /// A failed download is kept in downloadException rather than thrown.
    /// </summary>
    public class SiteDownload : MetroForm
    {
        private readonly LanvatiaApiWrapper client;
        private readonly Guid siteId;
        private readonly ProgressBarX progressBar;
        private readonly LabelX lblStatus;
        /// <summary>
        /// Null after a successful download; set to the thrown exception otherwise.
        /// </summary>
        public Exception downloadException;

        public SiteDownload(LanvatiaApiWrapper client, Guid siteId, string siteName)
        {
            this.client = client;
            this.siteId = siteId;
            Text = "Downloading " + siteName;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 70);
            lblStatus = new LabelX() { Location = new Point(8, 8), Size = new Size(344, 20), Text = "Starting..." };
            progressBar = new ProgressBarX() { Location = new Point(8, 36), Size = new Size(344, 22), Maximum = 100 };
            Controls.Add(lblStatus);
            Controls.Add(progressBar);
            Shown += SiteDownload_Shown;
        }

        private async void SiteDownload_Shown(object sender, EventArgs e)
        {
            // Progress<T> created on the UI thread posts each report back to it, so the controls
            // can be updated directly here.
            var progress = new Progress<ProgressData>(p =>
            {
                lblStatus.Text = p.Status;
                // The fraction is scaled and clamped to 0–100: 0.45 becomes 45, 1.2 becomes 100
                // and -0.1 becomes 0.
                progressBar.Value = Math.Max(0, Math.Min(100, (int)(p.Progress * 100)));
            });
            try
            {
                // GetEntryAssembly can return null, and then version 1.0 is passed instead.
                var version = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0);
                await ProjectDownload.DownloadSite(client, siteId, progress, version);
            }
            catch (Exception ex)
            {
                downloadException = ex;
            }
            // Runs after success and after failure alike, because the catch does not rethrow.
            Close();
        }
    }
}
