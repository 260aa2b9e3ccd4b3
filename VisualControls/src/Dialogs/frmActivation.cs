/*
 * Shows an activation dialog: it fills a serial number, either taken from the current license or
 * newly generated, and takes an activation code from the user. Both go to a web licensing client.
 * On success it copies user and agency details into the main form's settings and the project
 * properties, saves the license file and closes with OK. Callers set isExpired, daysPastExpire,
 * CurrentLicense and loginReason before showing the form, because the Load handler reads them to
 * build the prompt and decide whether cancelling is allowed. Results can arrive from the direct
 * AcquireWebLicense call or from the client's LicenseChanged event, and both paths apply the same
 * settings updates.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using LT_Cloud_Base;
using LT_Cloud_Client29;
using System.Text;
using IXRARIX.Project;
namespace VisualControls.Dialogs
{
    public partial class frmActivation : MetroForm
    {
        public frmMain mainForm;
        private string version = "";
        int ProductID;
        private string CommonDataPath = "";
        public string loginReason;
        public int daysPastExpire;
        /// <summary>
        /// Number of days an expired license keeps working before activation is required. The Load
        /// handler clamps the remaining grace to the range 0 through this value.
        /// </summary>
        public int gracePeriodMax = 5;
        public bool isExpired;
        Random rand = new Random();
        /// <summary>
        /// Set only in the Load handler, and only for an expired license that has a license number.
        /// bCancel_Click reads it to choose the dialog result.
        /// </summary>
        public bool canCancel;
        public License CurrentLicense = new License();
        /// <summary>
        /// The main constructor replaces this instance so that it can set LicenseFile. With the
        /// parameterless constructor, this default instance is kept.
        /// </summary>
        LT_Cloud_Client29.UserLogin_Client client = new UserLogin_Client();
        /// <summary>
        /// Leaves mainForm unset and ProductID at zero.
        /// </summary>
        public frmActivation()
        {
            InitializeComponent();
        }
        public frmActivation(frmMain mainForm)
        {
            this.InitializeComponent();
            this.mainForm = mainForm;
            this.version = mainForm.appVersion;
            this.ProductID = 9402;
            this.CommonDataPath = mainForm.CommonApplicationPath;
            this.client = new UserLogin_Client();
            this.client.LicenseFile = Project.Instance.Properties.CommonApplicationPath + "License.lic";
            // Read-only while enabled, so the user can select and copy the serial number but
            // cannot edit it. This overrides the designer's disabled state.
            this.txtSerialNum.ReadOnly = true;
            this.txtSerialNum.Enabled = true;
            lnkAccountPage.LinkColor = System.Drawing.Color.FromArgb(0, 122, 204);
            if (mainForm.settings.User.Theme == ApplicationSettings.UserSettingsSection.Themes.Light)
            {
                this.txtSerialNum.ForeColor = Color.Black;
                this.txtSerialNum.BackColor = Color.White;
                this.txtActivationCode.ForeColor = Color.Black;
                this.txtActivationCode.BackColor = Color.White;
                this.txtActivationCode.FocusHighlightColor = Color.Black;
            }


        }
        /// <summary>
        /// Example: with gracePeriodMax 5 and daysPastExpire 3, grace is 2 and the prompt gains "2
        /// days left before a login is required.". With daysPastExpire 7, grace clamps to 0, no
        /// text is added and canCancel becomes false. With grace 1, every "days" in loginReason
        /// becomes "day". The text-change and key handlers are attached only at the end, so the
        /// prefilled values do not trigger OKEnabled.
        /// </summary>
        private void frmActivation_Load(object sender, EventArgs e)
        {
            this.lblError.Text = "";
            if (this.isExpired == true && !string.IsNullOrEmpty(this.CurrentLicense.LicenseNumber))
            {
                canCancel = true;
                int grace =  gracePeriodMax - daysPastExpire;
                if(grace < 0) { grace = 0; }
                if(grace > gracePeriodMax) { grace = gracePeriodMax; }
                if(grace > 0)
                {
                    this.loginReason = this.loginReason + " " + grace.ToString() + " days left before a login is required.";
                }
                if(grace == 0)
                {
                    canCancel = false;
                }
                else if(grace == 1)
                {
                    this.loginReason = this.loginReason.Replace("days", "day");
                }
            }
            if(this.CurrentLicense != null)
            {
                this.txtSerialNum.Text = this.CurrentLicense.SerialNumber;
            }
            // A generated serial is the four-digit product id plus twelve random digits, which
            // meets the 16-character minimum.
            if(string.IsNullOrEmpty(txtSerialNum.Text) || this.txtSerialNum.Text.Length < 16)
            {
                txtSerialNum.Text = CreateSerialNumber(this.ProductID.ToString());
            }
            this.txtSerialNum.Text = FormatCodeString(this.txtSerialNum.Text);
            if (canCancel)
            {
                // The stored activation code is prefilled only when cancelling is allowed, that
                // is, during the grace period.
                if (!string.IsNullOrEmpty(this.CurrentLicense.Activation) || this.CurrentLicense.Activation.Length == 16)
                {
                    this.txtActivationCode.Text = FormatCodeString(this.CurrentLicense.Activation);
                }
            }
            this.lblPrompt.Text = this.lblPrompt.Text + " " + this.loginReason;
            this.client.LicenseChanged += new UserLogin_Client.LicenseChangedHandler(Client_LicenseChanged);
            txtSerialNum.TextChanged += TxtUsername_TextChanged;
            txtActivationCode.TextChanged += TxtUsername_TextChanged;
            txtActivationCode.KeyDown += TxtPassword_KeyDown;
        }
        /// <summary>
        /// Takes the first 16 characters and splits them into four groups of four, joined by two
        /// spaces. For example, "9402123412341234" becomes "9402  1234  1234  1234". Characters
        /// past 16 are ignored. Input shorter than 16 characters makes Substring throw, and an
        /// all-zero placeholder is returned instead.
        /// </summary>
        private string FormatCodeString(string code)
        {
            if(string.IsNullOrEmpty(code)) { return ""; }
            try
            {
                StringBuilder sb = new StringBuilder(19);
                for (int i = 0; i < 4; i++)
                {
                    sb.Append(code.Substring(i * 4, 4));
                    if (i < 3)
                    {
                        sb.Append("  ");
                    }
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                code = "0000  0000  0000  0000";
            }
            return code;
        }
        private string CreateSerialNumber(string ProductID)
        {
            string code = "";
            code = ProductID.ToString();
            int tmp = 0;
            int i = 0;
            for (i = 0; i < 12; i++)
            {                
                // The upper bound of Random.Next is exclusive, so each digit is 1 through 8.
                tmp = rand.Next(1, 9);
                code += tmp.ToString();
            }
            return code;
        }
        /// <summary>
        /// Pressing Enter in the activation box runs the same path as clicking Activate.
        /// </summary>
        private void TxtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
            {
                this.bOK_Click(null, null);
            }
        }
        private void TxtUsername_TextChanged(object sender, EventArgs e)
        {
            this.OKEnabled();
        }
        /// <summary>
        /// Messages starting with "Client found" are replaced with a generic server message. Inputs
        /// are re-enabled so the user can retry.
        /// </summary>
        private void ShowError(string mes)
        {
            if (mes.StartsWith("Client found"))
            {
                mes = "Cannot contact the Visual server";
            }

            Application.DoEvents();
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Text = mes;
            this.EnableUI(true);
        }
        /// <summary>
        /// Runs when the client raises LicenseChanged. It applies the same settings updates as the
        /// success branch of bOK_Click, and also requires UserID above zero.
        /// </summary>
        void Client_LicenseChanged(License lic)
        {
            Application.DoEvents();
            if (lic.UserID > 0 && lic.Result == License.licenseResults.Success)
            {
                this.mainForm.settings.User.VisualUserID = lic.UserID;
                this.mainForm.settings.User.UserName = lic.UserName;
                this.mainForm.settings.User.NetworkUserName = Environment.UserName;
                this.mainForm.settings.User.AgencyNumber = lic.AgencyNumber;
                this.mainForm.settings.User.AgencyName = lic.AgencyName;
                Project.Instance.Properties.Company = lic.AgencyName;
                Project.Instance.Properties.CurrentUser = lic.UserName;
                this.mainForm.projectDashboard1.InitProjectDashBoard();
                this.client.SaveLicenseFile(lic, this.CommonDataPath);
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
            else
            {
                this.ShowError(lic.StatusMessage);
            }
            this.EnableUI(true);
        }
        public void EnableUI(bool en)
        {
            this.bOK.Enabled = en;
            this.txtSerialNum.Enabled = en;
            this.txtActivationCode.Enabled = en;
        }
        /// <summary>
        /// Activate is enabled only while both the serial number and the activation code are
        /// non-empty.
        /// </summary>
        public void OKEnabled()
        {
            this.bOK.Enabled = this.txtSerialNum.TextLength > 0 && this.txtActivationCode.Text.Length > 0;
        }

        /// <summary>
        /// Disables the inputs and shows progress text, then calls the licensing service. DoEvents
        /// lets the status text paint before the call blocks the UI thread. The serial number is
        /// sent as the formatted, space-separated text shown in the box.
        /// </summary>
        private void bOK_Click(object sender, EventArgs e)
        {
            this.EnableUI(false);
            this.lblError.Visible = true;
            this.lblError.ForeColor = System.Drawing.Color.DarkGray;
            this.lblError.Text = "Validating license...";
            Application.DoEvents();
            try
            {
                License license = this.client.AcquireWebLicense(this.ProductID.ToString(), this.version, "", this.txtSerialNum.Text, false, false, txtActivationCode.Text);
                if (license.Result == License.licenseResults.Success)
                {
                    this.lblError.Text = "Refreshing license...";
                    Application.DoEvents();

                    // A successful result also needs a positive UserID before the settings are
                    // updated and the license is saved.
                    if (license.UserID > 0 && license.Result == License.licenseResults.Success)
                    {
                        this.mainForm.settings.User.VisualUserID = license.UserID;
                        this.mainForm.settings.User.UserName = license.UserName;
                        this.mainForm.settings.User.NetworkUserName = Environment.UserName;
                        this.mainForm.settings.User.AgencyNumber = license.AgencyNumber;
                        this.mainForm.settings.User.AgencyName = license.AgencyName;
                        Project.Instance.Properties.Company = license.AgencyName;
                        Project.Instance.Properties.CurrentUser = license.UserName;
                        this.mainForm.projectDashboard1.InitProjectDashBoard();
                        this.lblError.Text = "Saving license...";
                        // The activation code is stored without spaces, so it can be formatted
                        // again when the dialog is next loaded.
                        license.Activation = this.txtActivationCode.Text.Replace(" ", "");
                        // Expiry is set to twelve months from now as a culture-dependent string,
                        // and the start date is cleared.
                        license.ExpireDate = DateTime.Now.AddMonths(12).ToString(); ;
                        license.StartDate = "";
                        Application.DoEvents();
                        this.client.SaveLicenseFile(license, this.CommonDataPath);
                        this.DialogResult = System.Windows.Forms.DialogResult.OK;
                        this.Close();
                    }
                    else
                    {
                        this.ShowError(license.StatusMessage);
                    }
                    this.EnableUI(true);
                    this.lblError.Text = "";
                }
                else
                {
                    this.ShowError(license.StatusMessage);
                }
            }
            catch (Exception ex)
            {
                // Exceptions go to the active designer's error handler. The inputs stay disabled.
                Project.Instance.ActiveDesigner.UI.HandleError("Cannot activate.", ex, "");
            }
        }
        /// <summary>
        /// When cancelling is allowed, closing still reports OK so the caller continues in the
        /// grace period. Otherwise it reports Cancel.
        /// </summary>
        private void bCancel_Click(object sender, EventArgs e)
        {
            if (this.canCancel)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
        }
        private void lnkAccountPage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenURL("https://www.licensing-portal.example/account/account.aspx?view=vc");
        }

        /// <summary>
        /// If the link cannot be opened, the failure is reported in a message box instead of being
        /// thrown.
        /// </summary>
        private void OpenURL(string url)
        {
            try
            {
                IXRARIX.Common.WebConnect.OpenLink(url);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot open url. " + ex.Message);
            }
        }

        /// <summary>
        /// Moves focus to the activation box each time the form becomes active. Focus errors are
        /// ignored.
        /// </summary>
        private void FrmActivation_Activated(object sender, EventArgs e)
        {
            try
            {
                txtActivationCode.Focus();
            }
            catch(Exception ex)
            {

            }
        }
    }
}
