/*
 * Signs in to the cloud service, uploads or updates the open project, and manages the site access
 * QR codes for it, all inside one user control. Activate must run first: it sets MainForm and the
 * API client, checks service health, logs in, and then PostLoginLogic loads the saved site and
 * token when the project was synced before. The upload button goes to CreateProject when LastSync
 * has no ProjectId and to UpdateProject otherwise; both report progress through Progress callbacks
 * and then save the project file. The QR handlers share currentToken and currentTokenDTO, and they
 * unhook their own events while setting controls from code, so that only user edits send updates
 * to the server.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Cloud;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.Project;
using LANVATIA.Cloud;
using LANVATIA.Cloud.CloudJson;
using LANVATIA.Cloud.UI;
using LANVATIA.Org;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace VisualControls.BackStage
{
    public partial class CloudSync : UserControl
    {
        /// <summary>
        /// Assigned only in Activate; most handlers use it for icons, toasts, saving and settings,
        /// so they depend on Activate having run first.
        /// </summary>
        frmMain MainForm;
        /// <summary>
        /// Taken from the main form, or created in Activate when the main form has none;
        /// btnChangeEnv_Click replaces it with a client for another environment.
        /// </summary>
        LanvatiaApiWrapper client;
        /// <summary>
        /// Position in the list returned by GetAccessTokens. The Next and Previous buttons move it,
        /// and GetToken sets it back to 0 when it falls outside the list.
        /// </summary>
        int currentToken;
        /// <summary>
        /// The token the QR panel is showing. The expiry and kind handlers send their changes for
        /// this token's Key and store the token the server returns.
        /// </summary>
        SiteAccessCodeBaseDto currentTokenDTO;
        private delegate void SetProgressValue(bool visible, double percent, string step, string completionTime);
        /// <summary>
        /// Layout designer IDs picked in the design selection dialog. It is null until the dialog
        /// is confirmed, and null again after a cancel; null is passed on as a null GUID array.
        /// </summary>
        int[] SelectedDesigners;
        /// <summary>
        /// Error log folder read from the project properties in Activate. It stays empty if the
        /// properties are null.
        /// </summary>
        string logsPath = "";

        public CloudSync()
        {
            // The calls below touch the designer's controls, so this call must come first.
            // inputTimer is already created, because field initializers run before the constructor
            // body.
            InitializeComponent();
            SetProgress(false);
            SetQrPanel(false);
            HookCheckBoxEvents();
            SetUploadButtonState();
            VisibleChanged += CloudSync_VisibleChanged;
            HideErrors();
            btnNextQR.Visible = false;
            btnPreviousQR.Visible = false;
            // One second of quiet after the last date edit before InputTimer_Tick sends the
            // change.
            inputTimer.Interval = 1000;
            inputTimer.Tick += InputTimer_Tick;
            btnSelectDesigns.Visible = false;
            btnAddQR.Visible = false;
            lblSignedIn.Visible = false;
        }

        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread and can touch controls. It is used
        /// once per burst of edits: each tick stops it.
        /// </summary>
        Timer inputTimer = new Timer();
        /// <summary>
        /// These icons are loaded once in Activate, the first time SiteIcon is still null, and are
        /// handed to the site selection dialog and the copy button.
        /// </summary>
        Image OrgIcon { get; set; }
        Image SiteIcon { get; set; }
        Image CopyIcon { get; set; }
        private void CloudSync_VisibleChanged(object sender, EventArgs e)
        {
            BackColor = lblStatus.BackColor; //The proper color for the form changes depending on if the panel is visible
        }


        /// <summary>
        /// Shows or hides the status label, the bar and the completion label together. progress is
        /// a fraction from 0 to 1, scaled to the bar's 0–100 range: 0.42 becomes 42.
        /// </summary>
        private void SetProgress(bool visible, double progress = 0, string status = "", string completionTime = "")
        {
            lblProgressStatus.Visible = visible;
            progessUpload.Visible= visible;
            lblCompletionTime.Visible= visible;
            lblProgressStatus.Text = status;
            progessUpload.ProgressType = eProgressItemType.Standard;
            progessUpload.Value = (int)(progress * 100);
            if (!String.IsNullOrEmpty(completionTime))
            {
                lblCompletionTime.Text = "Completing at: ~" + completionTime;
            } 
            else
            {
                lblCompletionTime.Text = String.Empty;
            }
        }

        /// <summary>
        /// visible only matters when a code is given. An empty or null code always hides the panel
        /// and keeps the old image.
        /// </summary>
        private void SetQrPanel(bool visible, string code = "")
        {
            pnlQrCode.Visible = visible;
            if (!String.IsNullOrEmpty(code))
            {
                // Draws the code string as a QR image and zooms it into the 200×200 picture box.
                Image image = IXRARIX.Common.QrCode.CreateQRCode(code);
                imgQR.Image = image;
                imgQR.SizeMode = PictureBoxSizeMode.Zoom;
                
                
            }
            else
            {
                pnlQrCode.Visible = false;
            }
        }

        /// <summary>
        /// Panel visibility follows whether a token exists. The string overload may then hide it
        /// again when the token's QrCodeString is empty.
        /// </summary>
        private void SetQrPanel(bool visible, SiteAccessCodeBaseDto token)
        {
            pnlQrCode.Visible = token != null;
            if (token != null)
            {
                SetQrPanel(visible, token.QrCodeString);
                SetQrDate(token.ExpirationDate);
                datePickQR.Visible = token.AccessType == LANVATIA.Org.AccessType.Normal;

                // Detaching the handler keeps this programmatic selection from firing
                // drpQrKind_SelectedIndexChanged, which would send a kind update to the server.
                drpQrKind.SelectedIndexChanged -= drpQrKind_SelectedIndexChanged;
                drpQrKind.SelectedIndex = token.AccessType == LANVATIA.Org.AccessType.Normal ? 1 : 0;
                drpQrKind.SelectedIndexChanged += drpQrKind_SelectedIndexChanged;

                drpQrExpireKind.SelectedIndexChanged -= drpQrExpireKind_SelectedIndexChanged;
                // Index 0 is "Never" and index 1 is "On Date" in the designer's item list; the
                // handler is detached for the same reason as above.
                drpQrExpireKind.SelectedIndex = QrNeverExpires(token) ? 0 : 1;
                drpQrExpireKind.SelectedIndexChanged += drpQrExpireKind_SelectedIndexChanged;

                SetTokenOptionVisibility(token);
                
                IXRARIX.Common.FileIO.DeleteFile(Project.Instance.Properties.LANVATIAAccesQRIconPath);
                btnCopyQRToClipboard.Image = CopyIcon;
            }
        }

        /// <summary>
        /// Besides setting visibility, this records the token as currentTokenDTO, which the later
        /// kind and expiry updates target. Normal tokens show the expiry choice, and the date
        /// picker only when a real expiry date exists; every other access type hides both.
        /// </summary>
        private void SetTokenOptionVisibility(SiteAccessCodeBaseDto token)
        {
            currentTokenDTO = token;
            if(token.AccessType == LANVATIA.Org.AccessType.Normal)
            {
                QrExpireKindVisible(true);
                bool neverExpires = QrNeverExpires(token);
                QrDateVisible(!neverExpires);
            }
            else
            {
                QrExpireKindVisible(false);
                QrDateVisible(false);
            }
        }

        /// <summary>
        /// TextChanged is detached so that setting the value here does not start the debounce timer
        /// and send the same date back to the server.
        /// </summary>
        private void SetQrDate(System.DateTime date)
        {
            datePickQR.TextChanged -= datePickQR_TextChanged;
            datePickQR.Value = date;
            datePickQR.TextChanged += datePickQR_TextChanged;
        }

        /// <summary>
        /// Temp tokens count as never expiring. A Normal token counts as never expiring when its
        /// expiry is more than 100 years ahead, as with the DateTime.MaxValue sent by the "Never"
        /// choice. Any other access type returns false.
        /// </summary>
        private bool QrNeverExpires(SiteAccessCodeBaseDto token)
        {
            if(token.AccessType == LANVATIA.Org.AccessType.Temp)
            {
                return true;
            }
            else if (token.AccessType == LANVATIA.Org.AccessType.Normal)
            {
                return token.ExpirationDate > DateTime.Now.AddYears(100);
            }
            else
            {
                return false;
            }
        }

        private void QrDateVisible(bool visible)
        {
            lblQrDate.Visible = visible;
            datePickQR.Visible = visible;
        }

        private void QrExpireKindVisible(bool visible)
        {
            lblQrExpire.Visible = visible;
            drpQrExpireKind.Visible = visible;
        }

        /// <summary>
        /// Only direct CheckBoxX children of pnlRequirements are hooked; any change just refreshes
        /// the upload button.
        /// </summary>
        private void HookCheckBoxEvents()
        {
            foreach (Control control in pnlRequirements.Controls)
            {
                if (control is CheckBoxX box)
                {
                    box.AutoCheck = true;
                    box.CheckedChanged += Check_CheckedChanged;
                }
            }
        }
        private void Check_CheckedChanged(object sender, EventArgs e)
        {
            SetUploadButtonState();
        }
        /// <summary>
        /// Always re-enables the button. A project with no LastSync record gets "Upload Project",
        /// and one synced before gets "Update Project".
        /// </summary>
        private void SetUploadButtonState()
        {
            btnUpload.Enabled = true;
            if (IXRARIX.Project.Project.Instance.LastSync == null)
            {
                btnUpload.Text = "Upload Project";
                btnUpload.Tooltip = "Select Site/Org and Upload Project";
            }
            else
            {
                btnUpload.Text = "Update Project";
                btnUpload.Tooltip = "Updates project in cloud and saves file";
            }
        }
        private void CheckProjectRequirements()
        {
            SetUploadButtonState();
        }

        /// <summary>
        /// Makes the error box visible and appends one line per call. With no exception, message is
        /// written as it is; CreateProject also uses this path to print its debug summary lines.
        /// With an exception, it logs it, adds the outer and inner messages, and for the three
        /// ProblemDetails exception types also adds the Title and Detail lines when Result is
        /// present.
        /// </summary>
        private void HandleError(string message, Exception ex = null, Guid? id = null)
        {
            {
                txtErrorMessages.Visible = lblErrors.Visible = true;
                if (ex != null)
                {
                    string output = message + " : ";
                    ErrorLogging.LogException(ex, message, id);

                    if (ex.InnerException != null)
                    {
                        output += ex.Message;
                        output += " Inner: " + ex.InnerException.Message + Environment.NewLine;
                    }
                    else
                    {
                        output += ex.Message + Environment.NewLine;

                    }
                    txtErrorMessages.AppendText(output);
                    if (ex is LANVATIA.Cloud.ApiException<ProblemDetails> problem)
                    {
                        if(problem.Result != null) //The HTTP Service it's calling to cloud didn't forward the cloud problem
                        {
                            txtErrorMessages.AppendText(problem.Result.Title + Environment.NewLine);
                            txtErrorMessages.AppendText(problem.Result.Detail + Environment.NewLine);
                        }
                    } 
                    else if(ex is LANVATIA.Org.ApiException<LANVATIA.Org.ProblemDetails> problem2)
                    {
                        if (problem2.Result != null) //The HTTP Service it's calling to cloud didn't forward the cloud problem
                        {
                            txtErrorMessages.AppendText(problem2.Result.Title + Environment.NewLine);
                            txtErrorMessages.AppendText(problem2.Result.Detail + Environment.NewLine);
                        }
                    }
                    else if (ex is LANVATIA.Projects.ApiException<LANVATIA.Org.ProblemDetails> problem3)
                    {
                        if (problem3.Result != null) //The HTTP Service it's calling to cloud didn't forward the cloud problem
                        {
                            txtErrorMessages.AppendText(problem3.Result.Title + Environment.NewLine);
                            txtErrorMessages.AppendText(problem3.Result.Detail + Environment.NewLine);
                        }
                    }

                }
                else
                {
                    txtErrorMessages.AppendText(message + Environment.NewLine);
                }
            }
        }
        /// <summary>
        /// Clears the accumulated text as well as hiding the box, so each upload or update starts
        /// with an empty log.
        /// </summary>
        private void HideErrors()
        {
            txtErrorMessages.Text = string.Empty;
            txtErrorMessages.Visible = lblErrors.Visible = false;
        }
        /// <summary>
        /// A null or empty message shows the bare "Status" heading, which is how Login and GetToken
        /// clear an earlier message.
        /// </summary>
        private void SetStatus(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                this.lblStatus.Text = "Status";
            }
            else
            {
                this.lblStatus.Text = "Status - " + message;
            }
        }

        /// <summary>
        /// async void, so the caller cannot await it and exceptions are not returned to it. The
        /// upload button stays hidden until PostLoginLogic decides it may be shown.
        /// </summary>
        public async void Activate(frmMain mainForm)
        {
            if (Project.Instance.Properties != null)
            {
                logsPath = Project.Instance.Properties.LanvatiaErrorLogs;
            }
            MainForm = mainForm;

            client = mainForm.nIAClient;
            btnUpload.Visible = false;
            btnUpload.Enabled = true;
            // The QR navigation and add buttons use the user's accent color for their symbols.
            btnNextQR.SymbolColor = btnPreviousQR.SymbolColor = btnAddQR.SymbolColor = mainForm.settings.AccentColor;
            // The image is loaded only once; after that it replaces the "..." text set by the
            // designer.
            if(btnSelectDesigns.Image == null)
            {
                btnSelectDesigns.Text = null;
                btnSelectDesigns.Image = mainForm.IconHelper("BackstageSettings", 24);
            }
            if(SiteIcon == null)
            {
                SiteIcon = MainForm.IconHelper("SelectDesign", 16);
                OrgIcon = MainForm.IconHelper("Folder", 16);
                CopyIcon = MainForm.IconHelper("Copy", 24);
            }
            
            SetQrPanel(false);

            if (Project.Instance.settings.User.DebugEnabled) 
            {
                btnDebug.Visible = true; 
            }

            HideErrors();

            if (client == null)
            {
                // Debug users sign in against LANVATIAEndpoint, everyone else against LANVATIAUserEndpoint.
                if (Project.Instance.settings.User.DebugEnabled)
                {
                    // The cast turns the stored endpoint setting into an environment value for the
                    // sign-in client; which setting is used depends on the debug flag, as noted
                    // above.
                    PCAData _initial = await MSALPublicClientApplication.CreateClientForEnvironment((LANVATIAEnvironment)Project.Instance.settings.User.LANVATIAEndpoint, mainForm.CommonApplicationPath);
                    client = new LanvatiaApiWrapper(_initial);
                }
                else
                {
                    PCAData _initial = await MSALPublicClientApplication.CreateClientForEnvironment((LANVATIAEnvironment)Project.Instance.settings.User.LANVATIAUserEndpoint, mainForm.CommonApplicationPath); 
                    client = new LanvatiaApiWrapper(_initial);
                }
                
            }
            // Sets the upload button text and tooltip from LastSync before login, even though the
            // button stays hidden until PostLoginLogic.
            CheckProjectRequirements();

            // Login runs only when the health check passes, and the site and token load only after
            // a successful login. A failed login leaves a separate sign-in button at the upload
            // button's place.
            if (await client.CheckHealth())
            {
                if (await this.Login())
                {
                    await PostLoginLogic();
                }
                else
                {
                    SetStatus("Unable to authenticate");
                    AddLoginButton();
                }
            }
            else
            {
                SetStatus("Service unavailable, try again later");
                // The version summary is passed as a plain message, so it appears as one line in
                // the error box with nothing logged.
                HandleError(client.GetVersionSummary());
                btnUpload.Visible = false;
            }
            // Puts the bottom buttons in the corner for the current size. With the designer's
            // 973×698 size and a 48×23 debug button, this gives (921, 671), and the 78-wide
            // change-environment button goes 4 pixels to its left at x = 839.
            btnDebug.Location = new System.Drawing.Point(this.Width - btnDebug.Width - 4, this.Height - btnDebug.Height - 4);
            btnChangeEnv.Location = new System.Drawing.Point(btnDebug.Location.X - 4 - btnChangeEnv.Width, btnDebug.Location.Y);
            lblSignedIn.Location = new System.Drawing.Point(4, btnDebug.Location.Y);
        }

        /// <summary>
        /// When LastSync points at a site, it fetches the site and then the saved token to restore
        /// the QR panel. The upload button is shown only if both calls succeed. The three status
        /// code checks are independent, so the last matching one decides the status text.
        /// </summary>
        private async Task PostLoginLogic()
        {
            if (Project.Instance.LastSync != null && Project.Instance.LastSync.SiteId != Guid.Empty)
            {
                try
                {
                    await client.GetSite(Project.Instance.LastSync.SiteId);
                    await GetToken(Project.Instance.LastSync.AccessTokenId);
                    SetStatus("Project Previously Uploaded");
                    btnUpload.Visible = true;
                }
                catch (Exception ex)
                {
                    if(LanvatiaApiWrapper.IsStatusCodeError(401, ex))
                    {   
                        SetStatus("Not authenticated");
                    }
                    if (LanvatiaApiWrapper.IsStatusCodeError(403, ex))
                    {
                        SetStatus("You do not have permissions to access this site. Contact Admin.");
                    }
                    if (LanvatiaApiWrapper.IsStatusCodeError(404, ex))
                    {
                        SetStatus("Site does not exist in current environment");
                    }
                    HandleError("Error accessing site", ex);
                }               
            }
            else
            {
                // A project that was never synced has no site for a QR code, so only the upload
                // button is shown.
                pnlQrCode.Visible = false;
                btnUpload.Visible = true;
            }
        }

        private async Task<bool> Login()
        {
            try
            {
                SetStatus("Logging in...");
                // The control's window handle goes to the client's login call.
                var res = await client.Login(this.Handle);
                // Clears "Logging in..." whether or not res is true. The "Not Logged In" status
                // below is only reached after an exception.
                SetStatus(null);
                UpdateLoginStatus();
                return res;
            }
            catch (Exception ex)
            {
                HandleError("Login Error", ex);
            }
            SetStatus("Not Logged In");
            return false;
        }

        private void UpdateLoginStatus()
        {
            if (client.LoggedIn)
            {
                // This text tells debug users that clicking the label signs out; the click is
                // handled by lblSignedIn_Click.
                lblSignedIn.Text = "Signed in as " + client.UserName + " in " +client.GetEnvironmentName() + " (click to sign out)";
            }
            else
            {
                lblSignedIn.Text = "Signed out on " + client.GetEnvironmentName() + " environment";
            }
            // Only debug users see the sign-in label.
            lblSignedIn.Visible = MainForm.settings.User.DebugEnabled;
        }

        /// <summary>
        /// Each call adds a new button at the upload button's position and size. SignIn_Click
        /// removes it after a successful login; a failed attempt leaves it in place.
        /// </summary>
        private void AddLoginButton()
        {
            var signIn = new ButtonX();
            signIn.Text = "Sign in";
            signIn.Width = btnUpload.Width;
            signIn.Height = btnUpload.Height;
            signIn.Location = btnUpload.Location;
            signIn.ColorTable = eButtonColor.OrangeWithBackground;
            signIn.Click += SignIn_Click;
            this.Controls.Add(signIn);
        }

        /// <summary>
        /// The sender is detached and removed before PostLoginLogic, which may then show the upload
        /// button in the same spot.
        /// </summary>
        private async void SignIn_Click(object sender, EventArgs e)
        {
            var signed = await Login();
            if (signed)
            {
                if(sender is ButtonX btn)
                {
                    btn.Click -= SignIn_Click;
                    this.Controls.Remove(btn);
                }                
                await PostLoginLogic();
            }
        }

        /// <summary>
        /// Returns the client's result, or false after writing the error to the box. The "Creating
        /// Token..." status is left for the caller to replace.
        /// </summary>
        public async Task<bool> CreateToken(Guid siteID)
        {
            try
            {
                SetStatus("Creating Token...");

                return await client.CreateAccessCode(siteID);

            }
            catch (Exception ex)
            {
                HandleError("Token Error", ex);
            }
            return false;
        }

        private async void btnUpload_Click(object sender, EventArgs e)
        {
            // Both buttons stay disabled while the awaited upload or update runs, so a second
            // click cannot start another one. Neither Create nor Update passes its exceptions on,
            // so the lines that re-enable them are reached.
            btnUpload.Enabled = false;
            btnSelectDesigns.Enabled = false;
            if(UploadAllowed())
            {
                if(Project.Instance.LastSync != null && Project.Instance.LastSync.ProjectId != Guid.Empty)
                {
                    // An existing ProjectId means the project is already in the cloud, so it is
                    // updated in place. The entry assembly's version is sent with the data.
                    await UpdateProject(Assembly.GetEntryAssembly().GetName().Version);
                    MainForm.UI_AddLogEntry("", "LANVATIAUpdate", Project.Instance.LastSync.ProjectId.ToString()); 
                } 
                else
                {
                    await CreateProject(Assembly.GetEntryAssembly().GetName().Version);
                    // CreateProject can end without a sync record, for example after the site
                    // dialog is cancelled, so the log entry is written only when one exists.
                    if (Project.Instance.LastSync != null)
                    {
                        MainForm.UI_AddLogEntry("", "LANVATIAUpload", Project.Instance.LastSync.ProjectId.ToString());
                    }
                }
            }
            btnUpload.Enabled = true;
            btnSelectDesigns.Enabled = true;
            SetUploadButtonState();
        }
        /// <summary>
        /// Progress&lt;T&gt; created on the UI thread raises this on that thread. The visibility
        /// check drops reports that arrive after SetProgress(false) has hidden the bar.
        /// </summary>
        private void Progress_ProgressChanged(object sender, ProgressData e)
        {
            if (lblProgressStatus.Visible)
            {
                SetProgress(true, e.Progress, e.Status, e.CompletionTime);
            }
        }
        /// <summary>
        /// The update is shown as five sub-steps, each reporting its own 0–1 progress;
        /// currentUpdateStep counts the finished ones.
        /// </summary>
        double totalUpdateSteps = 5;
        double currentUpdateStep = 0;
        private void Progress_UpdateProgress(object sender, ProgressData e)
        {
            if (lblProgressStatus.Visible)
            {
                // With two finished sub-steps and a report of 0.5, the bar shows (2 + 0.5) / 5 =
                // 0.5, which is 50.
                SetProgress(true, (currentUpdateStep + e.Progress) / totalUpdateSteps, e.Status, e.CompletionTime);
            }

            // Each report at Progress == 1 counts one sub-step as finished, after it is shown.
            // Later reports are then offset by the finished count.
            if (e.Progress == 1)
            {
                currentUpdateStep++;
            }
        }

        /// <summary>
        /// Blocks the upload while any symbol group insert designer is present, and tells the user
        /// to ungroup. The loop stops at the first one, so the message has a single line.
        /// </summary>
        private bool UploadAllowed()
        {
            StringBuilder sb = new StringBuilder();
            bool isAllow = true;
            foreach (var data in Project.Instance.GetLayoutOrSymbolGroupInsertDesignerData())
            {
                if (data.KindOfDesigner == BaseDesignerData.Kind.SymbolGroupInsert)
                {
                    isAllow = false;
                    sb.AppendLine("Ungroup all Symbol Groups");
                    break;
                }
            }
            if (!isAllow)
            {
                Project.Instance.UI.ShowMessageBox("Cannot Upload", "Please make the following changes before uploading:" + Environment.NewLine + Environment.NewLine + sb.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return isAllow;
        }

        /// <summary>
        /// Gets a site (from LastSync or the site selection dialog), makes sure the site details
        /// are complete, then creates a sub-site, uses the site directly, or creates a site in an
        /// organisation. After that it re-GUIDs and uploads the project. Any exception is caught
        /// here. Afterwards it lists the client's collected errors and, when a site is known,
        /// creates and shows a token and saves the project. It returns false only on the early
        /// exits.
        /// </summary>
        private async Task<bool> CreateProject(Version vcVersion)
        {
            Guid site = Guid.Empty;
            Guid org = Guid.Empty;
            bool hasSite = false;
            if(Project.Instance.LastSync != null)
            {
                if(Project.Instance.LastSync.SiteId != Guid.Empty)
                {
                    site = Project.Instance.LastSync.SiteId;
                    hasSite = true;
                }
                if(Project.Instance.LastSync.ProjectId != Guid.Empty)
                {
                    // A project that already has an ID belongs to the update path, so create stops
                    // here.
                    SetStatus("Project already exist should not be in create logic");
                    return false;
                }
            }

            // Stays true unless the selection dialog says otherwise, so a site taken from LastSync
            // gets a new sub-site under it.
            bool createSubSite = true;

            Stopwatch timer = new Stopwatch();
            try
            {
                HideErrors();
                if (site == Guid.Empty)
                {
                    using (LANVATIASiteSelect select = new LANVATIASiteSelect(client, SiteIcon, OrgIcon, true))
                    {
                            if (select.ShowDialog(this) == DialogResult.OK)
                            {
                                site = select.SiteGuid;
                                org = select.OrgGuid;
                                createSubSite = select.CreateSubSite;
                            }
                    }
                }

                // Cancelling the selection dialog leaves both IDs empty, which skips the upload.
                // The method still goes on to report errors and returns true.
                if (site != Guid.Empty || org != Guid.Empty)
                {
                    SiteCreateOrPatchDto siteInfo = SiteCreationHelper.ConvertProjectInfoToSite(Project.Instance.Properties);

                    // The address dialog appears only when the details are invalid and no site was
                    // known before. The values it returns are copied into the project properties;
                    // cancelling aborts with false.
                    if (!LANVATIASiteAddress.ValidSiteAddress(siteInfo) && !hasSite)
                    {
                        using (LANVATIASiteAddress info = new LANVATIASiteAddress(siteInfo))
                        {
                                if (info.ShowDialog(this) == DialogResult.OK)
                                {
                                    siteInfo = info.SiteInfo;
                                    Project.Instance.Properties.Title = siteInfo.Name;
                                    Project.Instance.Properties.Street = siteInfo.AddressLine1;
                                    Project.Instance.Properties.City = siteInfo.City;
                                    Project.Instance.Properties.State = siteInfo.StateProvince;
                                    Project.Instance.Properties.Zip = siteInfo.Zip;
                                    Project.Instance.UI.RaiseUpdateProjectProperties();
                                }
                                else
                                {
                                    return false;
                                }
                        }
                    }

                    // The name check is skipped when LastSync already has a site.
                    if (string.IsNullOrEmpty(siteInfo.Name) && !hasSite)
                    {
                        SetStatus("Project must have a name to upload");
                        return false;
                    }
                    SetProgress(true);
                    timer.Start();
                    Guid siteID = Guid.Empty;
                    // A sub-site is created under the chosen site by default. When the dialog
                    // turned sub-site creation off, the chosen site is used as it is. With only an
                    // organisation picked, a new site is created in it.
                    if (createSubSite && site != Guid.Empty)
                    {
                        try
                        {
                            SetProgress(true, 0, "Creating Site");
                            siteID = await client.CreateSubSiteForUser(site, siteInfo);
                                
                        }
                        catch (Exception exc)
                        {
                                // The site is cleared before rethrowing, so the outer catch
                                // reports the error and the token and save step further down is
                                // skipped.
                                site = Guid.Empty;

                                siteID = Guid.Empty;
                                SetProgress(false, 0);
                                throw exc;
                        }
                    }
                    else
                    {
                        if (!createSubSite && site != Guid.Empty)
                        {
                            siteID = site;
                        }
                        else if (org != Guid.Empty)
                        {
                            try
                            {
                                SetProgress(true, 0, "Creating Site");
                                siteID = await client.CreateSiteForUserInOrg(org, siteInfo);
                            }
                            catch (Exception e)
                            {
                                // The same clearing as above, so a failed site creation in the
                                // organisation also skips the token and save step.
                                site = Guid.Empty;

                                siteID = Guid.Empty;
                                org = Guid.Empty;
                                SetProgress(false, 0);
                                throw e;
                            }
                        }
                    }
 
                    if (siteID != Guid.Empty)
                    {
                        site = siteID;
                        // The new site ID is stored in the project properties before the project
                        // is re-GUIDed and uploaded.
                        IXRARIX.Project.Project.Instance.Properties.LANVATIASiteGuid = site;
                        Project.Instance.ReGuidProject();

                        var progress = new Progress<LANVATIA.Cloud.CloudJson.ProgressData>();
                        progress.ProgressChanged += Progress_ProgressChanged;

                        // A null GUID array is passed when no designs were picked in the selection
                        // dialog.
                        await client.UploadNewProject(site, Project.Instance, progress, vcVersion, GetDesignGuidsFromInts(SelectedDesigners) );

                        SetProgress(false);
                        timer.Stop();
                        SetStatus("Upload Complete");
                    }
                }
            }
            catch (Exception ex)
            {
                SetProgress(false);
                HandleError("Upload Error", ex);
                IXRARIX.Common.ErrorHandler.SendErrorToText(ex, logsPath);
                // This is not document opening, it becomes slow if log is written into DataBase.
                if (Project.Instance.UI != null) Project.Instance.UI.SilentlyLogError("Upload Error", ex, "", site.ToString());
            }

            // The client collects per-item failures in these collections during the upload; each
            // one is shown in the box and written to the log file.
            if (client.SyncErrors != null && client.SyncErrors.Count > 0)
            {
                foreach (var item in client.SyncErrors)
                {
                    HandleError($"Sync Error - Id :{item.Key}", item.Value);
                    LogException(item.Value, item.Key);
                }
            }
            if (client.BatchedErrors != null && client.BatchedErrors.Count > 0)
            {
                foreach (var item in client.BatchedErrors)
                {
                    HandleError("Upload Error", item);
                    LogException(item);
                }
            }

            // This runs whenever a site ID survived, which includes an exception thrown by the
            // upload itself after the site was created. GetToken with no ID shows the token at
            // currentToken.
            if (site != Guid.Empty)
            {

                await CreateToken(site);
                await GetToken();

                TriggerSave();

                ShowSiteNoteDialog();
            }

            if (Project.Instance.settings.User.DebugEnabled)
            {
                if ((site != Guid.Empty))
                {
                    // When nothing failed, the box is used for an upload summary, so the heading
                    // is renamed to match.
                    lblErrors.Text = txtErrorMessages.Visible ? "Error Messages" : "Upload Information";
                    HandleError($"Site ID: {site}");
                    if (Project.Instance.LastSync != null)
                    {
                        HandleError($"Project ID: {Project.Instance.LastSync.ProjectId}");
                        HandleError("Access URL: " + Project.Instance.LastSync.AccessToken);
                        if (Project.Instance.LastSync.Records != null)
                        {
                            // Counts the batch records by endpoint type to report products, rooms,
                            // images and risers.
                            int productCount = Project.Instance.LastSync.Records
                            .Where(x => x.EndPoint == UploadRecord.Endpoints.Productbatch).Count();
                            int roomCount = Project.Instance.LastSync.Records
                                .Where(x => x.EndPoint == UploadRecord.Endpoints.ProductLocationbatch).Count();
                            int imageCount = Project.Instance.LastSync.Records
                                .Where(x => x.EndPoint == UploadRecord.Endpoints.ProjectFilebatch).Count();
                            int riserCount = Project.Instance.LastSync.Records
                                .Where(x => x.EndPoint == UploadRecord.Endpoints.Riserbatch).Count();

                            HandleError($"Project Info: Products {productCount}, Rooms {roomCount}, Images {imageCount}, Risers {riserCount} ");

                            // The milliseconds are cut to whole seconds before dividing by 60.0:
                            // 90,500 ms gives 90 s and "1.50min".
                            HandleError($"Upload time: {timer.ElapsedMilliseconds / 1000 / 60.0:N2}min");
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Opens the project comments only when the sync record has both a site and a project ID.
        /// </summary>
        private void ShowSiteNoteDialog()
        {
            if (Project.Instance.LastSync != null && Project.Instance.LastSync.SiteId != Guid.Empty
                && Project.Instance.LastSync.ProjectId != Guid.Empty)
            {
                MainForm.ShowProjectComments(Project.Instance.LastSync.ProjectId, Project.Instance.LastSync.SiteId);
            }
        }

        /// <summary>
        /// Writes to the error log folder taken from the project in Activate.
        /// </summary>
        private bool LogException(Exception error, Guid? id = null)
        {
            return ErrorLogging.LogException(error, logsPath, id);
        }

        /// <summary>
        /// Sends the changed project through the client and reports progress as five sub-steps. The
        /// step counter is reset before the callback is hooked so that a previous run's count does
        /// not carry over. The error lists, save, history clear, toast and comments dialog run
        /// whether the update succeeded or failed, and the method always returns true.
        /// </summary>
        private async Task<bool> UpdateProject(Version vcVersion)
        {
            try
            {
                HideErrors();
                SetProgress(true);
                currentUpdateStep = 0;
                var progress = new Progress<LANVATIA.Cloud.CloudJson.ProgressData>();
                progress.ProgressChanged += Progress_UpdateProgress;

                await client.UpdateProject(Project.Instance, true, true, progress, vcVersion);

                SetProgress(false);

                SetStatus("Update Complete");
            }
            catch (Exception ex)
            {
                SetProgress(false);
                HandleError("Update Error", ex);
                IXRARIX.Common.ErrorHandler.SendErrorToText(ex, logsPath);
                
                // This is not document opening, it becomes slow if log is written into DataBase.
                if (Project.Instance.UI != null) Project.Instance.UI.SilentlyLogError("Update Error", ex, "", Project.Instance.LastSync.SiteId.ToString());
            }

            if (client.SyncErrors != null && client.SyncErrors.Count > 0)
            {
                foreach (var item in client.SyncErrors)
                {
                    HandleError($"Sync Error - Id:{item.Key}", item.Value);
                    LogException(item.Value, item.Key);
                }
            }
            if (client.BatchedErrors != null && client.BatchedErrors.Count > 0)
            {
                foreach (var item in client.BatchedErrors)
                {
                    HandleError("Sync Error", item);
                    LogException(item);
                }
            }

            // The project file is saved to the last opened path even after a failed update.
            MainForm.SaveProjectFile(MainForm.OpenSave.LastOpenFile);
            MainForm.layoutForm?.UndoRedo?.ClearAllHistory();
            AlertSyncComplete();
            ShowSiteNoteDialog();
            return true;
        }

        /// <summary>
        /// With a known file path, debug users save through SaveProject into that file's folder,
        /// and other users overwrite the file itself. A project with no saved path is saved to the
        /// desktop. The undo history is then cleared and the toast raised.
        /// </summary>
        private void TriggerSave()
        {
            if (!string.IsNullOrEmpty(MainForm.OpenSave.LastOpenFile))
            {
                if (MainForm.settings.User.DebugEnabled)
                {
                    MainForm.SaveProject(Path.GetDirectoryName(MainForm.OpenSave.LastOpenFile));
                }
                else
                {
                    MainForm.SaveProjectFile(MainForm.OpenSave.LastOpenFile);
                }
            }
            else
            {
                MainForm.SaveProject(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            }
            MainForm.layoutForm?.UndoRedo?.ClearAllHistory();
            AlertSyncComplete();
        }
        /// <summary>
        /// The toast appears only when the backstage view is hidden; otherwise the status label
        /// already shows the result.
        /// </summary>
        private void AlertSyncComplete()
        {
            if (!MainForm.BackStageVisible)
            {
                MainForm.ShowToastNote("Cloud sync complete!");
            }
        }

        private void btnDebug_Click(object sender, EventArgs e)
        {
            // The debug form always opens against the Release environment, whatever the client is
            // using.
            using (LANVATIA.Cloud.UI.frmLANVATIADebug debug = new LANVATIA.Cloud.UI.frmLANVATIADebug(LANVATIAEnvironment.Release, MainForm.CommonApplicationPath))
            {
                debug.SiteIcon = MainForm.IconHelper("SelectDesign", 16);
                debug.OrgIcon = MainForm.IconHelper("Folder", 16);
                debug.ShowDialog(this);
            }
        }

        /// <summary>
        /// Disables itself while the calls run. After creating a code, it shows the last token in
        /// the returned list and moves currentToken to that token by its key.
        /// </summary>
        private async void btnAddQR_Click(object sender, EventArgs e)
        {
            btnAddQR.Enabled = false;
            if (Project.Instance.LastSync != null && Project.Instance.LastSync.SiteId != Guid.Empty)
            {
                try
                {
                    await client.CreateAccessCode(Project.Instance.LastSync.SiteId);
                    SiteAccessCodeBaseDto last = (await client.GetAccessTokens(Project.Instance.LastSync.SiteId)).Last();
                    await GetToken(last.Key);

                }
                catch (Exception ex)
                {
                    HandleError("Error adding token", ex);
                }

            }
            btnAddQR.Enabled = true;
        }

        /// <summary>
        /// Only changes the index; GetToken fetches the list again and falls back to the first
        /// token if the index is out of range. Focus moves to the panel, away from the button being
        /// clicked.
        /// </summary>
        private async void btnNextQR_Click(object sender, EventArgs e)
        {
            currentToken++;
            pnlQrCode.Focus();
            await GetToken();
        }

        private async void btnPreviousQR_Click(object sender, EventArgs e)
        {
            currentToken--;
            pnlQrCode.Focus();
            await GetToken();
        }

        /// <summary>
        /// Does nothing unless LastSync has a site. A different environment only adds a warning
        /// line; the fetch still goes ahead. A token matching tokenId wins and sets currentToken.
        /// Otherwise currentToken picks the token, and an out-of-range index falls back to the
        /// first.
        /// </summary>
        private async Task GetToken(Guid? tokenId = null)
        {
            if (Project.Instance.LastSync != null && Project.Instance.LastSync.SiteId != Guid.Empty)
            {

                SetStatus("Getting Token...");

                if (Project.Instance.LastSync.Environment != LANVATIAEnvironment.Local && Project.Instance.LastSync.Environment != client.EnvironmentId)
                {
                    HandleError("Currently logged into a different environment then project was uploaded in");
                }

                try
                {
                    SiteAccessCodeBaseDto token = null;
                    IEnumerable<SiteAccessCodeBaseDto> tokens = null;
                    try
                    {
                        tokens = await client.GetAccessTokens(Project.Instance.LastSync.SiteId);
                    }
                    catch (Exception e)
                    {
                        // A 204 reply is treated as an empty list: one access code is created and
                        // the list is fetched again. Any other error goes to the outer catch.
                        if (LanvatiaApiWrapper.IsStatusCodeError(204, e))
                        {
                            SetStatus("Creating Token...");
                            await client.CreateAccessCode(Project.Instance.LastSync.SiteId);
                            SetStatus("Getting Token...");
                            tokens = await client.GetAccessTokens(Project.Instance.LastSync.SiteId);
                        }
                        else
                        {
                            throw e;
                        }
                    }
                    
                    if (tokens != null)
                    {
                        if (tokenId != null)
                        {
                            foreach(var secToken in tokens.ToArray())
                            {
                                if (secToken.Key == tokenId)
                                {
                                    // The matching token's position becomes currentToken, so Next
                                    // and Previous carry on from it.
                                    currentToken = Array.IndexOf(tokens.ToArray(), secToken);
                                    token = secToken;
                                }
                            }
                        }

                        if (token == null)
                        {
                            // With 3 tokens, indexes 0 to 2 are used as they are; 3 or -1 fall
                            // back to index 0 and the first token.
                            if (currentToken <= tokens.Count() - 1 && currentToken > -1)
                            {
                                token = tokens.ToArray()[currentToken];
                            }
                            else
                            {
                                currentToken = 0;
                                token = tokens.FirstOrDefault();
                            }
                        }
                        
                    }
                    if (token != null && !string.IsNullOrEmpty(token.QrCodeString))
                    {
                        // The shown token's code string and key are written into the sync record,
                        // which is stored with the project when it is saved.
                        Project.Instance.LastSync.AccessToken = token.QrCodeString;
                        Project.Instance.LastSync.AccessTokenId = token.Key;
                        //Quick fix for projects uploaded before this part of the code existed
                        if(Project.Instance.LastSync.Environment < 0)
                        {
                            Project.Instance.LastSync.Environment = client.EnvironmentId;
                        }
                        SetStatus(null);
                    }
                    SetQrPanel(true, token);
                    // The Previous button shows only when there is an earlier token, and Next only
                    // when there is a later one.
                    btnPreviousQR.Visible = currentToken > 0;
                    btnNextQR.Visible = currentToken < tokens.Count() - 1;

                }
                catch (Exception ex)
                {
                    HandleError("Token Error", ex);
                }
            }
        }

        /// <summary>
        /// Restarting the timer on each keystroke means the tick fires only after a second with no
        /// edits.
        /// </summary>
        private void datePickQR_TextChanged(object sender, EventArgs e)
        {
            inputTimer.Stop();
            inputTimer.Start();
        }

        /// <summary>
        /// Sends the new expiry only when the text parses, a token is shown, the date is in the
        /// future and differs from the current one, and a site is known. Otherwise it re-renders
        /// the current token, which puts the stored date back into the picker.
        /// </summary>
        private async void InputTimer_Tick(object sender, EventArgs e)
        {
            inputTimer.Stop();
            pnlQrCode.Focus();
            if (DateTime.TryParse(datePickQR.Text, out DateTime date) 
                && currentTokenDTO != null
                && date > DateTime.Now
                && date != currentTokenDTO.ExpirationDate
                && Project.Instance.LastSync != null && Project.Instance.LastSync.SiteId != Guid.Empty
                )
            {
                try
                {
                    currentTokenDTO = await client.UpdateAccessTokenExipireDate(currentTokenDTO.Key, Project.Instance.LastSync.SiteId, date);
                    SetQrPanel(true, currentTokenDTO);
                }
                catch (Exception ex)
                {
                    // The panel is re-rendered from the unchanged token, so the picker goes back
                    // to the date the server still has.
                    HandleError("Error updating token", ex);
                    SetQrPanel(true, currentTokenDTO);
                }
            }
            else if(currentTokenDTO != null)
            {
                SetQrPanel(true, currentTokenDTO);
            }
        }

        /// <summary>
        /// A cancelled dialog returns null, which also clears IncludedDesigns on an existing sync
        /// record.
        /// </summary>
        private void btnSelectDesigns_Click(object sender, EventArgs e)
        {
            SelectedDesigners = GetSelectedDesigns();
            if(Project.Instance.LastSync != null)
            {
                Project.Instance.LastSync.IncludedDesigns = GetDesignGuidsFromInts(SelectedDesigners);
            }
        }
        /// <summary>
        /// Maps designer IDs to designer GUIDs; IDs with no matching layout designer are skipped,
        /// and null input gives null.
        /// </summary>
        private Guid[] GetDesignGuidsFromInts(int[] ids)
        {
            if (ids == null)
            {
                return null;
            }
            List<Guid> ret = new List<Guid>();
            var designs = Project.Instance.GetLayoutDesignerData();
            foreach (var id in ids)
            {
                var des = designs.Where(x => x.ID == id).FirstOrDefault();
                if(des != null)
                {
                    ret.Add(des.Guid);
                }
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Fills the selection dialog with labels of the form "Name (N products)" mapped to
        /// designer IDs; two designers with the same label keep only the later ID. Preselected are
        /// the previously included designs, or all designs when none are recorded. originals is
        /// empty when there is no sync record. Returns the checked IDs on OK and null otherwise.
        /// </summary>
        private int[] GetSelectedDesigns()
        {
            using (frmDesignSelect selector = new frmDesignSelect())
            {
                selector.SetLabel = "Select which designs to sync to cloud";
                var designs = Project.Instance.GetLayoutDesignerData();
                Dictionary<string, int> cant = new Dictionary<string, int>();
                foreach (var des in designs)
                {
                    cant[$"{des.Name} ({des.EntMgr.Products.Length} products)"] = des.ID;
                }
                List<int> originals = new List<int>();
                if (Project.Instance.LastSync != null && (Project.Instance.LastSync.IncludedDesigns?.Length > 0))
                {
                    selector.Selected = new List<int>();
                    
                    foreach (var des in Project.Instance.GetLayoutDesignerData())
                    {
                        if (Project.Instance.LastSync.IncludedDesigns.Contains(des.Guid))
                        {
                            selector.Selected.Add(des.ID);
                            originals.Add(des.ID);
                        }
                    }
                }
                else if(Project.Instance.LastSync != null)
                {
                    originals = designs.Select(x => x.ID).ToList();
                    selector.Selected = designs.Select(X => X.ID).ToList();
                }
                else
                {
                    selector.Selected = designs.Select(X => X.ID).ToList();
                }
                selector.SetupModal(cant);

                selector.ShowDialog(this);
                if (selector.DialogResult == DialogResult.OK)
                {
                    if (selector != null)
                    {
                        // Designs that were in originals but are now unchecked get new GUIDs. For
                        // example, originals {1, 2, 3} and a selection of {1, 3} re-GUIDs design
                        // 2.
                        var uncheckedDesigns = originals.Except(selector.Selected).ToList();
                        if (uncheckedDesigns.Any())
                        {
                            Project.Instance.ReGuidDesigns(uncheckedDesigns);
                        }
                        return selector.Selected.ToArray();
                    } 
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the stored credentials and runs the full login again. A failure adds the sign-in
        /// button, as in Activate.
        /// </summary>
        private async void lblSignedIn_Click(object sender, EventArgs e)
        {
            btnUpload.Visible = false;
            client.ClearCredentials();
            if (await Login())
            {
                await PostLoginLogic();
            }
            else
            {
                SetStatus("Unable to authenticate");
                AddLoginButton();
            }
        }

        private async void btnChangeEnv_Click(object sender, EventArgs e)
        {
            client.ClearCredentials();
            btnUpload.Visible = false;
            // Builds a client for the environment that SyncInfo.UpcycleEnvironment returns for the
            // current one. The user signs in again through the added button.
            var info = await MSALPublicClientApplication.CreateClientForEnvironment(SyncInfo.UpcycleEnvironment(client.Settings.EnvironmentId), MainForm.CommonApplicationPath);
            client = new LanvatiaApiWrapper(info);
            UpdateLoginStatus();
            AddLoginButton();
        }

        private void btnDebug_VisibleChanged(object sender, EventArgs e)
        {
            // The environment button is shown and hidden together with the debug button.
            btnChangeEnv.Visible = btnDebug.Visible;
        }

        /// <summary>
        /// Also the copy button's Click handler; a panel with no image copies nothing.
        /// </summary>
        private void imgQR_Click(object sender, EventArgs e)
        {
            if (imgQR.Image != null)
            {
                Clipboard.SetImage(imgQR.Image);
                this.MainForm.ShowToastNote("QR Code Image Added To Clipboard");
            }
        }

        private void imgQR_MouseEnter(object sender, EventArgs e)
        {
            imgQR.BorderStyle = BorderStyle.FixedSingle;
        }

        private void imgQR_MouseLeave(object sender, EventArgs e)
        {
            imgQR.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// A selected text containing "temporary" sends isTemp true. If the update fails,
        /// currentTokenDTO stays the old token. Visibility is refreshed from whichever token is
        /// current either way.
        /// </summary>
        private async void drpQrKind_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (drpQrKind.SelectedItem != null && drpQrKind.SelectedItem.ToString() != null && Project.Instance.LastSync != null)
            {
                bool isTemp = drpQrKind.SelectedItem.ToString().ToLower().Contains("temporary");
                try
                {
                    currentTokenDTO = await client.UpdateAccessTokenKind(currentTokenDTO.Key, Project.Instance.LastSync.SiteId, isTemp);
                }
                catch (Exception ex)
                {
                    HandleError("Error updating token", ex);
                }
                SetTokenOptionVisibility(currentTokenDTO);
            }
        }

        /// <summary>
        /// "Never" sends DateTime.MaxValue, which QrNeverExpires reads as never expiring. "On Date"
        /// only shows the picker; nothing is sent until a date is typed and the debounce timer
        /// fires.
        /// </summary>
        private async void drpQrExpireKind_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (drpQrExpireKind.SelectedItem != null && drpQrKind.SelectedItem.ToString() != null && Project.Instance.LastSync != null)
            {
                if (drpQrExpireKind.SelectedItem.ToString().Equals("never", StringComparison.InvariantCultureIgnoreCase))
                {
                    try
                    {
                        currentTokenDTO = await client.UpdateAccessTokenExipireDate(currentTokenDTO.Key, Project.Instance.LastSync.SiteId, DateTime.MaxValue);
                        SetQrDate(currentTokenDTO.ExpirationDate);
                        SetTokenOptionVisibility(currentTokenDTO);
                    }
                    catch (Exception ex)
                    {
                        HandleError("Error updating token", ex);
                    }
                }
                else
                {
                    QrDateVisible(true);
                }
            }
        }
    }
}
