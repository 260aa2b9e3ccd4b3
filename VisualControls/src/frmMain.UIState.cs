/*
 * Drives the main ribbon window's settings, licensing and shutdown, along with its status bar,
 * progress displays, toasts and docked panels. ApplyUISettings loads ApplicationSettings.xml into
 * the shared settings object and applies the theme, window geometry, sidebar widths, autosave
 * interval and culture. UnLoadUI writes the geometry back, saves the same file and tears down
 * designers, project and form. CheckLicenseInfo fills the shared status and client fields:
 * ForceLogin shows status in the activation dialog, and UnLoadUI uses both to hand the web license
 * back. The isLoginDialogOpen flag links the two license methods, and designer forms are built
 * lazily and released by CloseChildForms.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using IXRARIX;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.BaseDesigner.Audits;
using IXRARIX.ControlsDesigner.Schedule;
using IXRARIX.Common;
using IXRARIX.Project;
using IXRARIX.ProductSelection;
using VisualControls.BackStage;
using VisualControls.Class;
using VisualControls.Dialogs;
using VisualControls.SidePanels;
using DevComponents.DotNetBar;
using System.IO;
using LANVATIA.Cloud;
using LANVATIA;
using LT_Cloud_Base;
using static IXRARIX.Project.ApplicationSettings.UserSettingsSection;
using System.ServiceModel;
using System.Net.Http;

namespace VisualControls
{
    public partial class frmMain : RibbonForm
    {
        /// <summary>
        /// Call this after the form's controls exist: it reads settings from disk and pushes them
        /// into the window, timers, thread culture and ribbon. It reads the same file that
        /// SaveSettings writes, so settings round-trip through CommonApplicationPath.
        /// </summary>
        public void ApplyUISettings()
        {
            Dialogs.SplashScreen.UpdateStatusText("Settings...");

            // On a repeated call the existing settings object is kept, and Open reloads into it.
            if (settings == null)
            {
                settings = new ApplicationSettings(this, this.UI);
            }

            // Window redraw is suspended while size, state and dock widths change, and is released
            // at the LockWindow(false) below once the tab side bars are positioned.
            LockWindow(true);

            settings.Open(CommonApplicationPath + "\\ApplicationSettings.xml");

            //Create AuditInstance here based off settings.xml
            AuditManager.GenerateAuditInstances(settings);
            // The offline-mode button and label are handed to settings here, after Open, so the
            // loaded offline state has controls to drive.
            settings.btnOfflineMode = btnOfflineMode;
            settings.lblOfflineMode = lblOfflineMode;

            if (OpenDesigners == null)
            {
                OpenDesigners = new System.Collections.Generic.List<int>();
            }

            // Null lists are replaced by empty ones so later code can add recent entries without
            // null checks.
            if (settings.RecentFiles == null)
            {
                settings.RecentFiles = new List<string>();
            }

            if (settings.RecentPlaces == null)
            {
                settings.RecentPlaces = new List<string>();
            }

            Dialogs.SplashScreen.UpdateStatusText("Theme...");
            // SetUITheme reads settings.User.Theme, so it must run after settings.Open.
            SetUITheme();
            
            // A zero width or height means no geometry was ever saved, for example on a first run,
            // so the window simply opens maximized.
            if (settings.WindowWidth == 0 || settings.WindowHeight == 0)
            {
                WindowState = FormWindowState.Maximized;
            }
            else
            {
                if ((int)this.WindowState != settings.WindowState)
                {
                    this.WindowState = (FormWindowState)settings.WindowState;
                }

                // A saved Minimized state is turned into Normal so the application never starts
                // hidden in the taskbar.
                if (this.WindowState == FormWindowState.Minimized)
                {
                    this.WindowState = FormWindowState.Normal;
                }

                this.Location = new Point(settings.WindowLeft, settings.WindowTop);
                this.Size = new Size(settings.WindowWidth, settings.WindowHeight);
            }

            // A saved width is used only if it is over 10 and under half the saved window width.
            // With a 1600-pixel window, 300 is applied and 900 is ignored. If the window width was
            // never saved (0), no width passes this test.
            if (settings.SideBarWidthRight > 10 && settings.SideBarWidthRight < settings.WindowWidth / 2)
            {
                dockSite2.Width = settings.SideBarWidthRight;
            }

            if (settings.SideBarWidthLeft > 10 && settings.SideBarWidthLeft < settings.WindowWidth / 2)
            {
                dockSite1.Width = settings.SideBarWidthLeft;
            }

            // The setting is in minutes and the timer takes milliseconds: 5 minutes gives 5 × 60 ×
            // 1000 = 300000.
            autoSaveTimer.Interval = (int)(settings.User.AutosaveInterval * 60.0 * 1000.0);

            LoadTabSideBarPositions(settings);

            LockWindow(false);

            // The culture is applied to the current thread only, and only after layout is done, so
            // it affects formatting and resources loaded from here on.
            if (settings.User.Culture != null)
            {
                Thread.CurrentThread.CurrentCulture = settings.User.Culture;
                Thread.CurrentThread.CurrentUICulture = settings.User.Culture;
            }

            btnOpenCloud.Visible = false;

            // With the LANVATIA option on, the sync tab is shown and the browse button is
            // relabelled to set it apart from the cloud source.
            if (settings.User.LANVATIAEnabled)
            {
                tabSync.Visible = true;
                btnOpenBrowse.Text = "Local";
            }
        }

        /// <summary>
        /// Builds a new LicenseStatus, stores it in the status field and returns it, or returns
        /// null while the activation dialog is open, so callers must handle null. Relogin is set
        /// when no user ID is known or the license is not valid.
        /// </summary>
        public LicenseStatus CheckLicenseInfo()
        {
            if (isLoginDialogOpen)
            {
                return null;
            }
            // Defaults are not expired, with 0 days past expiry; the branches below only change
            // them when the license check says so.
            status = new LicenseStatus();
            status.IsExpired = false;
            status.DaysPastExpire = 0;

            // The client is kept in a field because UnLoadUI uses it to return the web license at
            // shutdown.
            client = new LT_Cloud_Client29.UserLogin_Client();
            LicenseMng lm = new LicenseMng();
            License lic = null;
            
                lm.FillUserState(this, settings);
                client.LicenseFile = IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath + "License.lic";
                lm.FillUserState(this, settings);

            // A zero user ID after filling the user state means nobody is signed in, so a login is
            // requested whatever the license result turns out to be.
            if (settings.User.VisualUserID == 0)
            {
                status.Relogin = true;
            }

            if (IXRARIX.Project.Project.Instance.Properties != null && IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath != null)
            {
                try
                {
                    LT_Cloud_Client29.LicenseManagerCOMClient lmClient = new LT_Cloud_Client29.LicenseManagerCOMClient();

                    // Reads the locally stored license file before the server check.
                    License locallic = client.OpenLicenceFile();
                    string lastPhysicalLicenseActivation = null, lastPhysicalLicenseKey = null;
                    if (locallic != null && locallic.ID > 0)
                    {
                        lastPhysicalLicenseActivation = locallic.Activation;
                        lastPhysicalLicenseKey = locallic.SerialNumber;
                    }

                    //Call the HasValidLicense in this method, this is where it submits the license to see if it is valid or not
                    lic = client.HasValidLicense(productLicenseID.ToString(), appVersion, false, false).License;
                    status.License = lic;

                    // A license with no activation or no license number is forced to Expired with
                    // Relogin set, so the user is sent through activation again.
                    if (String.IsNullOrEmpty(lic.Activation) || String.IsNullOrEmpty(lic.LicenseNumber))
                    {
                        //This is part of switching license serial versions. All licenses before 2017 went by license number, all licenses after 2017 go by activation
                        status.Reason = "This is a one time activation, as our licensing scheme has changed.";
                        lic.StatusMessage = status.Reason;
                        lic.Result = License.licenseResults.Expired;
                        status.IsExpired = true;
                        status.Relogin = true;
                    }
                    else if (lic.Result == License.licenseResults.Valid)
                    {//This message is coming from the "hasvalidlicense" method.
                        // A valid result copies the user and agency identity from the license into
                        // the user settings.
                        settings.User.VisualUserID = lic.UserID;
                        settings.User.UserName = lic.UserName;
                        settings.User.AgencyNumber = lic.AgencyNumber;
                        settings.User.AgencyName = lic.AgencyName;
                    }
                    else
                    {
                        // Any result other than Valid or Expired wipes the stored identity. An
                        // Expired result keeps it, so the user's details stay while they renew.
                        if (lic.Result != License.licenseResults.Expired)
                        {
                            settings.User.VisualUserID = 0;
                            settings.User.UserName = "";
                            settings.User.AgencyNumber = "";
                            settings.User.AgencyName = "";
                        }                     

                        //This will show a message if it cannot find the right license
                        if (String.IsNullOrEmpty(lic.StatusMessage))
                        {
                            lic.StatusMessage = "Current status: " + lic.Result.ToString();
                        }

                        if (lic.Result != License.licenseResults.Expired)
                        {
                            lic.StatusMessage = "Could not verify license. " + lic.StatusMessage;
                        }

                        status.Reason = lic.StatusMessage;

                        status.IsExpired = (lic.Result == License.licenseResults.Expired);

                        DateTime startDate = DateTime.Now;

                        // DaysPastExpire is the whole number of days from the license start date
                        // to now, truncated by the cast: a start 10.9 days ago gives 10. If
                        // StartDate is missing or cannot be parsed, it stays at 0.
                        if (lic.StartDate != null && DateTime.TryParse(lic.StartDate, out startDate))
                        {
                            status.DaysPastExpire = (Int32)(DateTime.Now - startDate).TotalDays;
                        }

                        status.Relogin = true;
                    }
                }
                //If cannot activate, this throw out the cannot activate text
                catch (Exception ex)
                {
                    if(IXRARIX.Project.Project.Instance.ActiveDesigner != null)
                    {
                        IXRARIX.Project.Project.Instance.ActiveDesigner.UI.HandleError("Cannot activate.", ex, "");
                    }
                    // The failure status is built fresh and returned, so the status field keeps
                    // the object created above, whose License is still null.
                    return new LicenseStatus() { IsExpired = true, Reason = "Cannot activate " + ex.Message, Relogin = true };
                }
            }

            // Runs on every path that doesn't throw, including when the project properties check
            // skips the license block.
            DeviceInfoLog.AddLogEntries(this.AppState, this.CommonApplicationPath);

            return status;
        }

        /// <summary>
        /// Shows the modal activation dialog filled from a LicenseStatus, usually the one
        /// CheckLicenseInfo returned. While it is open, isLoginDialogOpen makes CheckLicenseInfo
        /// return null.
        /// </summary>
        public void ForceLogin(LicenseStatus status, bool canCancel = false)
        {
            try
            {
                //If user is forced to log out due to no license, etc. The timer for the "expiration" stops, allowing them to continuously work without having any kind of license.
                activateTimer.Enabled = false;
                licenseTimer.Enabled = false;

                // A missing reason gets a default prompt so the dialog never opens with empty
                // text.
                if (string.IsNullOrEmpty(status.Reason))
                {
                    status.Reason = "Enter your Visual Activation code to continue. ";
                }

                frmActivation f = new frmActivation(this);
                f.mainForm = this;
                f.loginReason = status.Reason;
                f.daysPastExpire = status.DaysPastExpire;
                f.isExpired = status.IsExpired;
                f.CurrentLicense = status.License;

                // An explicit canCancel from the caller wins. Otherwise cancelling is allowed
                // unless cancelling is meant to close the application.
                if (canCancel == true)
                {
                    f.canCancel = true;
                }
                else
                {
                    f.canCancel = !status.CloseIfCanceled;
                }

                isLoginDialogOpen = true;

                // Anything but OK counts as a cancel. With CloseIfCanceled set, the main form
                // closes and the method returns at once.
                if (f.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                {
                    if (status.CloseIfCanceled)
                    {
                        Close();
                        return;
                    }
                }

                isLoginDialogOpen = false;
            }
            catch (Exception ex)
            {
                // If the dialog cannot be built or shown, the error is reported and the
                // application closes, since it cannot go on without a login.
                MainForm.UI_HandleError("Cannot setup login dialog.", ex, "");
                Close();
            }
        }

        /// <summary>
        /// Side bar tab positions are pushed into settings first so they are included in the file
        /// written to the same path ApplicationSettings.xml is read from.
        /// </summary>
        public void SaveSettings()
        {
            SaveTabSideBarPositions();
            settings.Save(CommonApplicationPath + "\\ApplicationSettings.xml");
        }

        /// <summary>
        /// Shuts the application down in order: stop autosave, signal the OpenGL thread, end the
        /// online session or cache offline changes, record window geometry, save settings, close
        /// designers, release files, and finally destroy the project and dispose the form.
        /// </summary>
        public void UnLoadUI()
        {
            autoSaveTimer.Enabled = false;
            Project.Instance.KillOpenGLThread = true;

            // Online, the cloud session is ended and the license from the last CheckLicenseInfo is
            // handed back, if one was obtained. Offline, pending product changes are ended and
            // cached.
            if (!Project.Instance.settings.OfflineMode)
            {
                AppState.EndApplicationSession();

                if ((status != null) && ((status.License != null) && (client != null)))
                {
                    client.PutBackWebLicense(status.License, false);
                }
            }
            else
            {
                if (IXRARIX.Project.Project.Instance.ProductChangeLog != null)
                {
                    IXRARIX.Project.Project.Instance.ProductChangeLog.EndChanges();
                    IXRARIX.Project.Project.Instance.ProductChangeLog.CacheChanges();
                }
            }

            // A minimized state is never saved, so the state from before minimizing is kept for
            // the next start.
            if (WindowState != FormWindowState.Minimized) { settings.WindowState = (int)WindowState; }
            // Position and size are recorded only in Normal state, so a maximized window keeps its
            // earlier restored bounds in settings.
            if ((int)this.WindowState == (int)FormWindowState.Normal)
            {
                settings.WindowLeft = Left;
                settings.WindowTop = Top;
                settings.WindowWidth = Width;
                settings.WindowHeight = Height;
            }
            settings.SideBarWidthRight = this.rightSideBar.Width + 3;
            settings.SideBarWidthLeft = this.leftSideBar.Width + 3;

            // Geometry must be written into settings before this save or it would be lost.
            SaveSettings();

            UnloadMDIChildren();

            OpenSave.LockCurrentFile(false);
            OpenSave.ClearAutoSaveFile();

            CleanupScratchDir();

            AppState.CloseAppStarted();
            Project.Instance.DestroyProject();
            Dispose();
        }

        /// <summary>
        /// Deletes the whole scratch directory, as one of the last shutdown steps in UnLoadUI.
        /// </summary>
        private void CleanupScratchDir()
        {
            string errMsg = string.Empty;
            FileIO.DeleteEntireDirectory(this.ScratchDirectory, false, ref errMsg);
        }

        /// <summary>
        /// Closes every MDI child, last first. The closing flags are set on both the form and the
        /// project during the loop and cleared afterwards.
        /// </summary>
        public void UnloadMDIChildren()
        {
            isClosing = true;
            Project.Instance.isClosing = true;

            for (int f = this.MdiChildren.Length - 1; f >= 0; f--)
            {
                BaseDesigner dsgn = (BaseDesigner)this.MdiChildren[f];

                try
                {
                    // In child-form mode the designer's property panel is hidden and moved onto
                    // MainForm before the designer closes, so the panel stays with MainForm.
                    if (isChildForm)
                    {
                        dsgn.PropertyPanel.Visible = false;
                        this.MainForm.Controls.Add(dsgn.PropertyPanel);
                        dsgn.Close();
                    }
                    else
                    {
                        // The SOO2 designer's dirty flag is cleared first, so CloseForm sees it as
                        // unchanged.
                        if (dsgn is IXRARIX.ControlsDesigner.SOO2Designer)
                        {
                            dsgn.IsDirty = false;
                        }

                        dsgn.CloseForm();
                        dsgn.Dispose();
                    }
                }
                catch (Exception)
                {

                }
            }

            isClosing = false;
            Project.Instance.isClosing = false;
        }

        /// <summary>
        /// Reflects unsaved changes: each set refreshes the caption when the value changes, swaps
        /// the save button image and copies the value into Project.Instance.IsDirty.
        /// </summary>
        public bool isDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty != value)
                {
                    this.UpdateFormCaption();
                    if (_isDirty == false)
                    {
                        IXRARIX.Project.Project.Instance.ClearIsDirtyFlags();
                    }
                }
                _isDirty = value;

                // The setter can be called off the UI thread, so the button image is changed
                // through Invoke when needed.
                if (this.btnSave_scb.InvokeRequired)
                {
                    this.btnSave_scb.Invoke(new MethodInvoker(delegate
                    {
                        this.btnSave_scb.Image = _isDirty ? this.saveDirtyImg : this.saveImg;
                    }));
                }
                else
                {
                    this.btnSave_scb.Image = _isDirty ? this.saveDirtyImg : this.saveImg;
                }

                Project.Instance.IsDirty = _isDirty;
            }
        }

        /// <summary>
        /// Builds the window title from appTitle, a fixed version number and appVersion in
        /// parentheses. When a project file is open, its name without folders is added in brackets,
        /// so a path ending in Plant.prj adds " - [Plant.prj]".
        /// </summary>
        public void UpdateFormCaption()
        {
            string title = "";
            int desiredVersion = 2024;

            if (Project.Instance.Properties == null || String.IsNullOrEmpty(Project.Instance.Properties.FileName))
            {
                title = String.Format("{0} {2} ({1})", appTitle, appVersion, desiredVersion);

            }
            else
            {
                title = String.Format("{0} {3} ({1}) - [{2}]", appTitle, appVersion,
                Path.GetFileName(Project.Instance.Properties.FileName), desiredVersion);
            }

            // Marshals onto the UI thread when called from another thread, and blocks until the
            // title is set.
            if (this.InvokeRequired)
            {
                this.Invoke(
                    new MethodInvoker(
                               delegate { this.Text = title; }));
            }
            else
            {
                this.Text = title;
            }
        }

        /// <summary>
        /// Wraps the Win32 LockWindowUpdate call: passing the form handle freezes its drawing, and
        /// passing IntPtr.Zero releases the lock.
        /// </summary>
        public void LockWindow(bool locked)
        {
            try
            {
                if (locked)
                {
                    LockWindowUpdate(Handle);
                }
                else
                {
                    LockWindowUpdate(IntPtr.Zero);
                }
            }
            catch (EntryPointNotFoundException)
            {
                // Where the system has no user32 (Mono on Linux) the window draws without the lock.
            }
        }

        /// <summary>
        /// The backstage counts as visible exactly when the File button is expanded; Show and Hide
        /// below just set that flag.
        /// </summary>
        public bool BackStageVisible
        {
            get { return buttonFile.Expanded; }
        }

        public void HideBackStage()
        {
            buttonFile.Expanded = false;
        }

        public void ShowBackStage()
        {
            buttonFile.Expanded = true;
        }

        public void UpdateStatus1(string msg)
        {
            lblStatus1.Text = msg;
        }

        /// <summary>
        /// Writes the cursor coordinates with two decimals, so x = 12.345 shows "X:12.35". Both
        /// labels share a tooltip that adds the zoom rounded to a whole number. The separators
        /// follow the current culture, which ApplyUISettings may have changed.
        /// </summary>
        public void UpdateStatus2(double x, double y, double zoom)
        {
            lblStatus2.Text = String.Format("X:{0:N2}", x);
            lblStatus3.Text = String.Format("Y:{0:N2}", y);

            lblStatus2.Tooltip = lblStatus3.Tooltip = String.Format("({0:N2},{1:N2}) Zoom:{2:N0}", x, y, zoom);

        }

        /// <summary>
        /// Puts the same message in both coordinate labels, replacing the X and Y readout.
        /// </summary>
        public void UpdateStatus3(string msg)
        {
            lblStatus2.Text = msg;
            lblStatus3.Text = msg;
        }

        /// <summary>
        /// Busy mode shows the wait cursor and disables the side bars and the ribbon. Leaving busy
        /// mode also hides the progress bar; entering it leaves the bar as it is.
        /// </summary>
        public void ShowUIBusy(bool isBusy, bool showCircleProgress = false)
        {
            Cursor = isBusy ? Cursors.WaitCursor : DefaultCursor;
            projectExplorer1.UseWaitCursor = isBusy;
            leftTabSideBar.Enabled = !isBusy;
            rightTabSideBar.Enabled = !isBusy;
            Ribbonbar.Enabled = !isBusy;

            if (!isBusy)
            {
                progressBarItem1.Visible = false;
            }
        }

        /// <summary>
        /// Safe to call from any thread: off the UI thread it runs SetProgress through a
        /// synchronous Invoke.
        /// </summary>
        public void UpdateProgressBar(bool isVisible, int value, int maxValue)
        {
            if (this.progressBarItem1.InvokeRequired)
            {
                SetProgressValue d = new SetProgressValue(SetProgress);
                this.progressBarItem1.Invoke(d, new object[] { isVisible, value, maxValue });
            }
            else
            {
                SetProgress(isVisible, value, maxValue);
            }
        }

        private void SetProgress(bool isVisible, int value, int maxValue)
        {
            progressBarItem1.Visible = isVisible;
            progressBarItem1.Maximum = maxValue;
            progressBarItem1.Value = value;
            // A value of 0 shows a marquee for progress of unknown length; any positive value
            // shows a normal bar filled to value out of maxValue.
            progressBarItem1.ProgressType = value > 0 ? eProgressItemType.Standard : eProgressItemType.Marquee;
        }

        /// <summary>
        /// Off the UI thread it queues itself with BeginInvoke and returns at once, so the update
        /// runs later. progressPercent is used directly as the bar value against progressMax, so 30
        /// with a maximum of 60 shows half full. ProgressType is not changed here.
        /// </summary>
        public void UpdateStatusTextWithStatus(string Text, int progressPercent, int progressMax)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringParameterWithStatusDelegate(UpdateStatusTextWithStatus),
                    new object[] { Text, progressPercent, progressMax });
                return;
            }

            progressBarItem1.Maximum = progressMax;
            progressBarItem1.Value = progressPercent;
            progressBarItem1.Visible = true;

            lblStatus1.Text = Text;
        }

        //Circle Loader
        public void UpdateProgressBarRight(bool isVisible, int value, int maxValue, string text)
        {
            // There is no Invoke check here, so callers must already be on the UI thread.
            circularProgressItem2.Visible = isVisible;
            circularProgressItem2.Maximum = maxValue;
            circularProgressItem2.Value = value;
            circularProgressItem2.Text = text;
        }

        /// <summary>
        /// Errors show on dark red for 5000 ms; other notes use a blue background for 3000 ms.
        /// ToastBackColor and CustomGlowColor are static toast settings, so they stay in effect for
        /// later toasts.
        /// </summary>
        public void ShowToastNote(string msg, bool isError = false)
        {
            if (isError)
            {
                ToastNotification.ToastBackColor = Color.DarkRed;
                ToastNotification.CustomGlowColor = Color.FromArgb(28, Color.Gray);
                ToastNotification.Show(this,
                                        msg,
                                        null, 5000,
                                        eToastGlowColor.Gray,
                                        eToastPosition.BottomCenter);
            }
            else
            {
                ToastNotification.ToastBackColor = Color.FromArgb(47, 105, 200);
                ToastNotification.CustomGlowColor = Color.FromArgb(28, Color.Gray);
                ToastNotification.Show(this,
                                        msg,
                                        null, 3000,
                                        eToastGlowColor.Gray,
                                        eToastPosition.BottomCenter);
            }
        }

        /// <summary>
        /// Shows or hides the four right-side tabs by name. When all four are hidden, the right
        /// dock collapses; when any is shown again, it comes back at its previous width.
        /// </summary>
        public void SetVisibleRightPanels(bool props, bool layers, bool stats, bool auditCorrect)
        {
            rightTabSideBar.ChangeTabVisibility("Properties", props);
            rightTabSideBar.ChangeTabVisibility("Layers", layers);
            rightTabSideBar.ChangeTabVisibility("Statistics", stats);
            rightTabSideBar.ChangeTabVisibility("AuditCorrect", auditCorrect);

            if (props == false && layers == false && stats == false && auditCorrect == false)
            {
                // The dock's Enabled flag records whether it is already collapsed. A second hide
                // call does nothing, so the saved width is not overwritten with 0, and the Resize
                // handler is never detached or attached twice.
                if (dockSite2.Enabled == true)
                {
                    rightDockWidthBeforeHiding = dockSite2.Width;
                    rightSideBar.Hide();
                    dockSite2.Enabled = false;
                    // The resize handler is detached before the width is set to 0, so that handler
                    // does not run for the collapse. It is attached again only after the width is
                    // restored.
                    dockSite2.Resize -= dockSite2_Resize;
                    dockSite2.Width = 0;
                }
            }
            else if (dockSite2.Enabled == false)
            {
                rightSideBar.Show();
                dockSite2.Width = rightDockWidthBeforeHiding;
                dockSite2.Enabled = true;
                dockSite2.Resize += dockSite2_Resize;
            }
            rightSideBar.RecalcLayout();
            rightSideBar.Invalidate();
        }

        public void SetPropertyPanel(object objClass)
        {
        }

        /// <summary>
        /// Applies the Dark or Light colour set to the style manager, the status bar and the shared
        /// settings colours that other panels read. Any other theme value leaves those colours
        /// unchanged, but the rest of the method still runs.
        /// </summary>
        public void SetUITheme()
        {
            ShowTabWell(true);
            leftSideBar.Style = eDotNetBarStyle.StyleManagerControlled;
            Ribbonbar.Style = eDotNetBarStyle.StyleManagerControlled;

            if (settings.User.Theme == Themes.Dark)
            {
                styleManager1.ManagerStyle = eStyle.VisualStudio2012Dark;
                settings.BackGroundColor = Color.FromArgb(45, 45, 48);
                settings.PanelBackground = Color.FromArgb(42, 42, 42);
                settings.TexboxBackground = Color.FromArgb(64, 64, 64);
                settings.BorderColor = Color.FromArgb(42, 42, 42);
                settings.FontColor = Color.White;
                settings.AtlernateFontColor = Color.White;
                settings.AccentColor = Color.FromArgb(0, 122, 204);
                bar2.BackColor = Color.FromArgb(42, 42, 42);
                lblStatus1.ForeColor = lblStatus2.ForeColor = lblStatus3.ForeColor = Color.White;
                settings.SOO2GridColumnHeaderMouseOverColor = Color.FromArgb(106, 106, 109);
                settings.SOO2GridColumnHeaderSelectedColor = Color.FromArgb(74, 74, 79);
                settings.SOO2GridColumnHeaderSelectedMouseOverColor = Color.FromArgb(104, 194, 255);
                settings.SOO2GridLineColor = Color.FromArgb(68, 76, 97);
                settings.SOO2GridAlternateRowColor = Color.FromArgb(57, 57, 57);
                settings.SOO2GridCopySelectionBorderColor = Color.FromArgb(216, 121, 65);
                settings.TabSideBarMouseOverBackColor = Color.FromArgb(59, 59, 63);
                settings.ComboNormalBackColor = Color.Black;
                settings.ComboSelectedBackColor = Color.FromArgb(59, 59, 63);
                settings.ComboSelectedBorderColor = Color.FromArgb(123, 123, 132);
                settings.ComboSelectedBtnColor = Color.FromArgb(104, 192, 255);
                settings.ComboDropdownFormBorderColor = Color.FromArgb(0, 120, 215);
                settings.ProductSearchResultsBorderColor = Color.FromArgb(106, 106, 109);
                settings.ProductSearchResultsPanelBackColor = Color.Black;
                settings.SplitterBorderColor = Color.FromArgb(56, 56, 60);
                settings.RibbonDividerColor = Color.FromArgb(85, 85, 91);
            }
            else if (settings.User.Theme == Themes.Light)
            {
                styleManager1.ManagerStyle = eStyle.VisualStudio2012Light;
                settings.BackGroundColor = Color.FromArgb(239, 239, 239);
                settings.PanelBackground = Color.White;
                settings.TexboxBackground = Color.White;
                settings.BorderColor = Color.FromArgb(226, 226, 229);
                settings.FontColor = Color.Black;
                settings.AtlernateFontColor = Color.FromArgb(55, 101, 151);
                settings.AccentColor = Color.FromArgb(0, 122, 204);
                bar2.BackColor = Color.FromArgb(239, 239, 239);
                lblStatus1.ForeColor = lblStatus2.ForeColor = lblStatus3.ForeColor = Color.Black;
                settings.SOO2GridColumnHeaderMouseOverColor = Color.FromArgb(178, 185, 199);
                settings.SOO2GridColumnHeaderSelectedColor = Color.FromArgb(206, 210, 221);
                settings.SOO2GridColumnHeaderSelectedMouseOverColor = Color.FromArgb(104, 194, 255);
                settings.SOO2GridLineColor = Color.FromArgb(216, 219, 230);
                settings.SOO2GridAlternateRowColor = Color.FromArgb(233, 236, 242);
                settings.SOO2GridCopySelectionBorderColor = Color.FromArgb(216, 121, 65);
                settings.TabSideBarMouseOverBackColor = Color.FromArgb(163, 189, 227);
                settings.ComboNormalBackColor = Color.White;
                settings.ComboSelectedBackColor = Color.FromArgb(255, 255, 255);
                settings.ComboSelectedBorderColor = Color.FromArgb(155, 155, 157);
                settings.ComboSelectedBtnColor = Color.FromArgb(104, 192, 255);
                settings.ComboDropdownFormBorderColor = Color.FromArgb(0, 120, 215);
                settings.ProductSearchResultsBorderColor = Color.FromArgb(226, 226, 229);
                settings.ProductSearchResultsPanelBackColor = Color.White;
                settings.SplitterBorderColor = Color.FromArgb(226, 226, 229);
                settings.RibbonDividerColor = Color.FromArgb(196, 196, 198);
            }

            lblStatus1.Width = 410;
            lblStatus2.Width = lblStatus3.Width = 100;

            // The status bar defaults are captured after the theme colours, so later resets use
            // the active theme.
            DefStatBarColor = bar2.BackColor;
            DefStatBarLblColor = lblStatus3.ForeColor;

            UpdateStyles();

            // The recent files and places backstage is filled only for the main window, not for
            // child-form instances.
            if (!isChildForm)
            {
                new VisualControls.BackStage.RecentFilesAndPlaces();
                VisualControls.BackStage.RecentFilesAndPlaces.FillRecentsUI(this);
            }

            SetColors();
        }

        public virtual VisualControls.BackStage.BackStageController StageController { get; private set; }
        public virtual VisualControls.BackStage.BackStagePrint PrintStageController { get; private set; }
        public virtual VisualControls.BackStage.BackStageExport ExportStageController { get; private set; }
        public virtual VisualControls.BackStage.BackStageSubmittal SubmittalStageController { get; private set; }
        public virtual VisualControls.BackStage.Purge PurgeStageController { get; private set; }
        public virtual VisualControls.BackStage.NewsFeedHelper newsController { get; }
        public virtual ProjectOpenSave OpenSave { get; private set; }
        public virtual ApplicationCloudState AppState { get; private set; }
        public virtual LANVATIA.Cloud.CloudJson.LanvatiaApiWrapper nIAClient { get; private set; }
        public virtual frmMain MainForm { get; }
        public virtual IXRARIX.BaseDesigner.BaseDesigner ActiveDesigner { get; set; }

        /// <summary>
        /// Created on first read with a fresh layout designer and its tab side bars. Setting null,
        /// or calling CloseChildForms, makes the next read build a new one.
        /// </summary>
        public virtual IXRARIX.BaseDesigner.LayoutDesigner layoutForm
        {
            get
            {
                if (_layout == null)
                {
                    _layout = new IXRARIX.BaseDesigner.LayoutDesigner("layout", "", -1, null);
                    InitializeTabSideBars(_layout);
                }
                return _layout;
            }
            set { _layout = value; }
        }

        /// <summary>
        /// Built on first read and kept until replaced through the setter or released by
        /// CloseChildForms; the schedule, SOO2 and room-assignment properties below work the same
        /// way.
        /// </summary>
        public virtual IXRARIX.PrintPageDesigner.PrintDesigner printPageForm
        {
            get
            {
                if (_print == null)
                {
                    _print = new IXRARIX.PrintPageDesigner.PrintDesigner("Page", "", -1, null);
                }
                return _print;
            }
            set { _print = value; }
        }

        public virtual IXRARIX.ControlsDesigner.Schedule.ScheduleDesigner scheduleForm
        {
            get
            {
                if (_schedule == null)
                {
                    _schedule = new IXRARIX.ControlsDesigner.Schedule.ScheduleDesigner("Schedule", "", -1, null);
                }
                return _schedule;
            }
            set { _schedule = value; }
        }

        public virtual IXRARIX.ControlsDesigner.SOO2Designer aSOO2Form
        {
            get
            {
                if (_soo2 == null)
                {
                    _soo2 = new IXRARIX.ControlsDesigner.SOO2Designer("SOO Table", "", -1, null);
                }
                return _soo2;
            }
            set { _soo2 = value; }
        }

        public virtual IXRARIX.ControlsDesigner.RoomAssignmentDesigner aRoomAssignmentForm
        {
            get
            {
                if (_roomAssign == null)
                {
                    _roomAssign = new IXRARIX.ControlsDesigner.RoomAssignmentDesigner("SOO Assignment", "", -1, null);
                }
                return _roomAssign;
            }
            set { _roomAssign = value; }
        }

        /// <summary>
        /// Lazily built like the designers above, but CloseChildForms does not clear this field.
        /// </summary>
        public virtual IXRARIX.ControlsDesigner.CustomizeRibbonDesigner aCustomizeRibbonForm
        {
            get
            {
                if (_customizeRibbon == null)
                {
                    _customizeRibbon = new IXRARIX.ControlsDesigner.CustomizeRibbonDesigner("Customize Home", "", -1, null);
                }
                return _customizeRibbon;
            }
            set { _customizeRibbon = value; }
        }

        public virtual IXRARIX.BaseDesigner.ProjectDesigner.ProjectDashboard dashboardForm { get; }
        public virtual IXRARIX.ControlsDesigner.SwitchDesigner switchForm { get; set; }
        public virtual IXRARIX.ControlsDesigner.KeyNotesDesigner notesForm { get; set; }
        public virtual IXRARIX.ControlsDesigner.KeyNotesDesigner projectNotesForm { get; set; }

        public virtual IXRARIX.BaseDesigner.AppUIController UI { get; private set; }

        public virtual VisualControls.SidePanels.ProjectExplorer projectExplorer1 { get; }

        //This method closes the Layout, Schedule, SOO, Room Assignment and Print designers.
        public virtual void CloseChildForms()
        {
            // Each designer is closed and its field set to null, so the lazy properties build a
            // new instance on the next read; fields still null are skipped.
            if (_layout != null)
            {
                _layout.CloseForm();
                _layout = null;
            }
            if (_schedule != null)
            {
                _schedule.CloseForm();
                _schedule = null;
            }
            if (_soo2 != null)
            {
                _soo2.CloseForm();
                _soo2 = null;
            }
            if (_roomAssign != null)
            {
                _roomAssign.CloseForm();
                _roomAssign = null;
            }
            if (_print != null)
            {
                _print.CloseForm();
                _print = null;
            }
        }

        /// <summary>
        /// Set to an empty list by ApplyUISettings when it is null.
        /// </summary>
        public virtual List<int> OpenDesigners { get; set; }
    }
}
