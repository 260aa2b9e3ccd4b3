/*
 * Offers an update. The dialog shows a heading and read-only release notes, and Download copies
 * the file at downloadURL into the user's temp folder. On success the saved path goes to
 * InstallFile and the dialog closes with DialogResult OK. Later answers Cancel and leaves
 * InstallFile empty, so the caller reads InstallFile after the dialog ends.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Windows.Forms;

namespace VisualControls.Dialogs
{
    /// <summary>
    /// Offers a newer version: shows its release notes and, when accepted, downloads its installer
    /// into the temp folder (InstallFile), to be run when the program closes.
    /// </summary>
    public class frmUpdates : Form
    {
        private readonly string downloadURL;
        private readonly Label lblTitle = new Label();
        private readonly TextBox txtNotes = new TextBox();
        private readonly Button btnDownload = new Button();
        private readonly Button btnLater = new Button();

        public string InstallFile { get; private set; } = "";

        public frmUpdates(frmMain mainForm, string newVersion, string updateName, string downloadURL, string releaseNotes)
        {
            // Kept for BtnDownload_Click. When it is null or empty, the Download button stays
            // disabled below, so the handler cannot run without an address.
            this.downloadURL = downloadURL;
            Text = "Update available";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(520, 360);

            // With no update name, the main form's appTitle is used; a null mainForm leaves the
            // name empty before the version.
            lblTitle.Text = (string.IsNullOrEmpty(updateName) ? mainForm?.appTitle : updateName) + " " + newVersion + " is available.";
            lblTitle.SetBounds(12, 12, 496, 24);
            txtNotes.Multiline = true;
            txtNotes.ReadOnly = true;
            txtNotes.ScrollBars = ScrollBars.Vertical;
            txtNotes.Text = releaseNotes ?? "";
            txtNotes.SetBounds(12, 42, 496, 270);
            btnDownload.Text = "Download";
            btnDownload.SetBounds(312, 322, 96, 28);
            btnDownload.Enabled = !string.IsNullOrEmpty(downloadURL);
            btnDownload.Click += BtnDownload_Click;
            btnLater.Text = "Later";
            btnLater.SetBounds(412, 322, 96, 28);
            btnLater.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { lblTitle, txtNotes, btnDownload, btnLater });
            CancelButton = btnLater;
        }

        private async void BtnDownload_Click(object sender, EventArgs e)
        {
            // Disabled while the copy runs, so a second click cannot start another download into
            // the same file.
            btnDownload.Enabled = false;
            btnDownload.Text = "Downloading...";
            try
            {
                // The file name is the last segment of the URL's path. A path ending in a slash
                // yields an empty name, which falls back to update.exe.
                string name = Path.GetFileName(new Uri(downloadURL).LocalPath);
                if (string.IsNullOrEmpty(name))
                {
                    name = "update.exe";
                }
                // File.Create replaces any file of that name already in the temp folder.
                string file = Path.Combine(Path.GetTempPath(), name);
                using (HttpClient http = new HttpClient())
                using (Stream source = await http.GetStreamAsync(downloadURL))
                using (FileStream target = File.Create(file))
                {
                    await source.CopyToAsync(target);
                }
                // Set only after the using blocks have copied the whole stream and closed the
                // file, so the failure path never fills InstallFile.
                InstallFile = file;
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // On any failure the message is shown and the button is restored, so the user can
                // try again or choose Later.
                MessageBox.Show(this, "The update could not be downloaded. " + ex.Message, Text);
                btnDownload.Text = "Download";
                btnDownload.Enabled = true;
            }
        }
    }
}
