/*
 * Connects the main window to the shared project singleton and handles the project file lifecycle:
 * rebuilding a project instance, opening, creating and saving files, cloud download and sync, and
 * closing the form. RebuildProjectInstance fills Project.Instance with this form, its settings and
 * its path properties before events are wired. FinalizeProjectUI then completes start-up and calls
 * CheckForSyncStatus, which can call ShowProjectComments to add a Site Notes side tab fed by
 * nIAClient. The event-handling region holds handlers that map project UI requests onto the ribbon
 * tabs and the left and right side bars. SwitchDesignerTab moves the active designer's panels into
 * the side bars whenever a different MDI child becomes active.
 */
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Cloud;
using static IXRARIX.BaseDesigner.Project.AsyncManager;
using IXRARIX.BaseDesigner.ProjectDesigner;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner;
using IXRARIX.Project;
using LANVATIA.Cloud;
using LANVATIA.Cloud.CloudJson;
using LANVATIA.Cloud.UI;
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace VisualControls
{
    /// <summary>
    /// Summary description for frmMain.
    /// </summary>
    public partial class frmMain : DevComponents.DotNetBar.RibbonForm
    {
        /// <summary>
        /// Must run after CreateProject so that every assignment below lands on the new instance.
        /// The sub-paths are built by plain string concatenation, so CommonApplicationPath is
        /// expected to end with a separator: "C:\App\" gives "C:\App\Products\", while "C:\App"
        /// would give "C:\AppProducts\".
        /// </summary>
        internal void RebuildProjectInstance()
        {
            // Updates the splash text before the instance is rebuilt, which is the part that can
            // take time.
            VisualControls.Dialogs.SplashScreen.UpdateStatusText("Project...");
            Project.Instance.CreateProject();
            Project.Instance.MDIForm = this;
            Project.Instance.settings = this.settings;
            Project.Instance.CADController = new CADController();
            Project.Instance.Properties.CurrentUser = System.Environment.UserName;
            Project.Instance.Properties.CommonApplicationPath = CommonApplicationPath;
            Project.Instance.Properties.CommonProductsPath = CommonApplicationPath + @"Products\";
            Project.Instance.Properties.CommonSubmittalPath = CommonApplicationPath + @"Submittals\";
            Project.Instance.Properties.CommonScratchPath = ScratchDirectory;

            // wire up events
            WireProjectEvents();
            // The toolbox is reset only when both the layout and its toolbox panel exist. On the
            // first build either one can still be null, and then the reset is skipped.
            if (_layout != null && layoutForm.ToolBoxPanel != null)
            {
                layoutForm.ToolBoxPanel.ResetToolbox();
            }
            // Copies the form's current designer into the new instance, so project code keeps
            // seeing the designer that is already on screen.
            Project.Instance.ActiveDesigner = this.ActiveDesigner;

            // remove temp files associated with cloud open/sync
            nIAClient?.ClearLastFileData();

            _layout?.SetShowSyncChanges(false);
        }

        /// <summary>
        /// Recalculates the ribbon, resumes and runs any pending layout on the main panel, then
        /// selects the first visible tab, so a hidden tab is never left selected.
        /// </summary>
        public virtual void RefreshRibbon()
        {
            Ribbonbar.RecalcLayout();
            mainRibbonPanel.ResumeLayout();
            mainRibbonPanel.PerformLayout();
            Ribbonbar.SelectFirstVisibleRibbonTab();
        } //end refresh ribbon

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            base.WndProc(ref m);
        } //endm WndProc

        /// <summary>
        /// Closing goes through three gates in order: the save prompt, which can cancel; running
        /// async tasks, which defer the close; and only then the teardown, where events are
        /// unwired, the form is hidden and the UI is unloaded.
        /// </summary>
        private void frmMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Cancel covers both a user Cancel and a failed save, because SaveProjectPrompt
            // returns Cancel in both cases.
            if (SaveProjectPrompt() == System.Windows.Forms.DialogResult.Cancel)
            {
                e.Cancel = true;
                return;
            }

            // While tasks are still running the close is cancelled, new async tasks are blocked,
            // and a placeholder that holds a reference to this form is registered with the async
            // manager.
            if (IXRARIX.Project.Project.Instance.AsyncManager != null && IXRARIX.Project.Project.Instance.AsyncManager.tasksRunning)
            {
                e.Cancel = true;
                IXRARIX.Project.Project.Instance.AsyncManager.blockNewAsyncTasks = true;
                frmMainClosingPlaceholder placeholder = new frmMainClosingPlaceholder();
                placeholder.owner = this;
                IXRARIX.Project.Project.Instance.AsyncManager.RegisterPlaceholder(placeholder);
                ShowToastNote("Waiting for async task to complete", true);
                return;
            }

            // These flags are set before any events are unwired, so they are already in place
            // while the rest of the teardown runs.
            TryingToClose = true;
            EnableEvents = false;
            // The active designer's events are unwired before the project's, and then each
            // dashboard, explorer and stage controller is silenced. Each one is null-checked
            // because any of them may never have been created.
            if (ActiveDesigner != null) DeWireMDIChildEvents(ActiveDesigner, false);
            DeWireProjectEvents();
            if (dashboardForm != null) dashboardForm.EnableEvents = false;
            if (projectDashboard1 != null) projectDashboard1.EnableEvents = false;
            if (projectExplorer1 != null) projectExplorer1.EnableEvents = false;
            if (StageController != null) StageController.DeWireEvents();
            if (PrintStageController != null) PrintStageController.DeWireEvents();
            if (ExportStageController != null) ExportStageController.DeWireEvents();
            if (SubmittalStageController != null) SubmittalStageController.DeWireEvents();
            if (PurgeStageController != null) PurgeStageController.DeWireEvents();
            Hide();
            UnLoadUI();
        }

        /// <summary>
        /// Prompt the end-user to save the current project before exiting.
        /// </summary>
        public DialogResult SaveProjectPrompt(string overrideMsg = null)
        {
            // The default question is replaced only when overrideMsg is non-null, so an empty
            // string still replaces it.
            var msg = "Would you like to save your project before closing?";
            if(overrideMsg != null)
            {
                msg = overrideMsg;
            }
            // The result works out as follows: a clean project gives No; Yes followed by a
            // successful save gives Yes; Yes followed by a failed save gives Cancel; Cancel gives
            // Cancel; No falls through and gives No. The local isDirty flag is cleared on every
            // path except Cancel.
            if (IXRARIX.Project.Project.Instance.IsDirty)
            {
                System.Windows.Forms.DialogResult response = ActiveDesigner.UI.ShowMessageBox("Save?", msg, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                if (response == System.Windows.Forms.DialogResult.Yes)
                {
                    // Saves to the file that was last opened. SaveProjectFile can instead go
                    // through SaveProject when the open file is a template.
                    if (SaveProjectFile(OpenSave.LastOpenFile, false))
                    {
                        isDirty = false;
                        return DialogResult.Yes;
                    }
                    else
                    {
                        return DialogResult.Cancel;
                    }
                } //end save project
                else if (response == System.Windows.Forms.DialogResult.Cancel)
                {
                    return DialogResult.Cancel;
                } //end cancelled
            } //end if the document is dirty
            isDirty = false;
            return DialogResult.No;
        } //end save project prompter

        /// <summary>
        /// Turns this form into an MDI container and hides the Project tab and the File and Save
        /// buttons. It also clears BeginGroup on the copy button, which removes the group break
        /// before it.
        /// </summary>
        public virtual void SetAsChildForm()
        {
            this.IsMdiContainer = true;
            isChildForm = true;
            leftTabSideBar.ChangeTabVisibility("Project", false);
            buttonFile.Visible = false;
            btnSave_scb.Visible = false;
            btnCopy_scb.BeginGroup = false;
        } //end set as a child form

        public virtual bool NewProjectFile()
        {
            // A user default template replaces the blank project template only when settings, the
            // user settings and the path are all present and the file exists on disk. Otherwise
            // the blank template under CommonApplicationPath is used.
            string templateFileName = CommonApplicationPath + @"Templates\Common\Project\Blank Project.vsp";
            if (settings != null && settings.User != null && !string.IsNullOrEmpty(settings.User.DefaultUserTemplate) 
                && File.Exists(settings.User.DefaultUserTemplate))
            {
                templateFileName = settings.User.DefaultUserTemplate;
            }
            // The return value of the open call is ignored, so this method reports true even if
            // the template fails to open.
            OpenSave.OpenProjectFile(templateFileName, this, false, "", false);

            return true;
        }

        public virtual bool OpenProject(string initialDirectory)
        {
            return OpenSave.OpenProjectFromFolder(initialDirectory, this);
        }

        public virtual bool OpenProjectFile(string fileName, bool creatingComparisonFile = false)
        {
            return OpenSave.OpenProjectFile(fileName, this, false, "", creatingComparisonFile);
        }

        /// <summary>
        /// This is an async void handler, so it returns to the message loop at the first await,
        /// while OpenCloudFile continues on the UI thread.
        /// </summary>
        private async void btnOpenCloud_Click(Object sender, EventArgs e)
        {
            await OpenCloudFile();
        }
        /// <summary>
        /// The flow is: a health check, a login if needed, a site picker, a new blank project, then
        /// a download dialog, followed by zoom, logging and comments. The button caption is saved
        /// first and restored at the end on every path that gets past the health check.
        /// </summary>
        private async Task OpenCloudFile(string filter = null)
        {
            var buttonText = btnOpenCloud.Text;
            // An unavailable service stops the method here, before the caption has been changed,
            // so nothing needs to be restored.
            bool cloudAvail = await nIAClient.CheckHealth();
            if (!cloudAvail)
            {
                UI.ShowMessageBox("Cloud Unavailable", "Service is currently unavailable. " + "\r\n\r\n" + nIAClient.GetVersionSummary(), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            
            // A login that fails or is dismissed leaves LoggedIn false. The block below is then
            // skipped and the method only restores the caption.
            if (!nIAClient.LoggedIn)
            {
                btnOpenCloud.Text = "Logging in...";
                await nIAClient.Login(this.Handle);
            }

            if (nIAClient.LoggedIn)
            {
                Image imgBuilding = IconHelper("SelectDesign", 16);
                Image imgFolder = IconHelper("Folder", 16);

                using (var cloudSiteSelect = new LANVATIASiteSelect(nIAClient, imgBuilding, imgFolder, false))
                {
                    // The filter is applied only when it is non-empty, so the default null opens
                    // the picker unfiltered.
                    if(!string.IsNullOrEmpty(filter))
                    {
                        cloudSiteSelect.SetFilter(filter);
                    }
                    if (cloudSiteSelect.ShowDialog(this) == DialogResult.OK)
                    {
                        // new project will clear and get ready for download
                        NewProjectFile();
                        try
                        {
                            Progress<ProgressData> progress = new Progress<ProgressData>();
                            using (SiteDownload siteDownloadForm = new SiteDownload(nIAClient, cloudSiteSelect.SiteGuid, cloudSiteSelect.SiteName))
                            {
                                siteDownloadForm.ShowDialog(this);

                                // The download dialog records its own exception instead of
                                // throwing. It is reported here, and the zoom and comment steps
                                // below still run afterwards.
                                if (siteDownloadForm.downloadException != null)
                                {
                                    UI_HandleError("Project download error", siteDownloadForm.downloadException, "");
                                }
                            }

                            // after downloading, try to zoom into project
                            if (ActiveDesigner != null)
                            {
                                // Zooms only when the active designer is an OpenGLDesigner. Other
                                // designer types are left as they are.
                                IXRARIX.OpenGLDesigner.OpenGLDesigner openGLDesignerForm = ActiveDesigner as IXRARIX.OpenGLDesigner.OpenGLDesigner;
                                if (openGLDesignerForm != null)
                                {
                                    openGLDesignerForm.ZoomAll();
                                }
                            }

                            // LastSync is non-null only when the project is linked to a cloud
                            // project. Its ProjectId is used for the log entry, and its ProjectId
                            // together with the chosen site GUID are used for the comments panel.
                            if (Project.Instance.LastSync != null)
                            {
                                // log that we are opening the project
                                UI_AddLogEntry("", "LANVATIACloudOpen", Project.Instance.LastSync.ProjectId.ToString());
                                ShowProjectComments(Project.Instance.LastSync.ProjectId, cloudSiteSelect.SiteGuid); 
                            }
                        }
                        catch (Exception ex)
                        {
                            UI_HandleError("Error downloading site", ex, "open cloud file");
                        }
                    }
                }
            }

            btnOpenCloud.Text = buttonText;
        }

        /// <summary>
        /// Warns when the file was saved by a newer build than the running assembly. Nothing
        /// happens when the stored version is empty or cannot be parsed.
        /// </summary>
        public void FileVersionCheck()
        {
            if(!string.IsNullOrEmpty(Project.Instance.Properties.LastSavedApplicationVersion))
            {
                var assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                System.Version lastSavedVersion = null;
                if (System.Version.TryParse(Project.Instance.Properties.LastSavedApplicationVersion, out lastSavedVersion))
                {
                    bool tooNew = false;
                    if (lastSavedVersion.Major > assemblyVersion.Major)
                    {
                        tooNew = true;
                    }
                    else if (lastSavedVersion.Major == assemblyVersion.Major && lastSavedVersion.Minor > assemblyVersion.Minor)
                    {
                        tooNew = true;
                    }
                    else if (lastSavedVersion.Major == assemblyVersion.Major && lastSavedVersion.Minor == assemblyVersion.Minor && lastSavedVersion.Build > assemblyVersion.Build)
                    {
                        tooNew = true;
                    }
                    else if (lastSavedVersion.Major == assemblyVersion.Major && lastSavedVersion.Minor == assemblyVersion.Minor && lastSavedVersion.Build == assemblyVersion.Build && lastSavedVersion.Revision > assemblyVersion.Revision)
                    {
                        tooNew = true;
                    }
                    if (tooNew)
                    {
                        // The message names the saved version, but the file is still opened. This
                        // is only a warning.
                        string updateMsg = String.Format("You opened a file from a newer version of Visual Controls ({0}).\r\nIf you save this file in this older version of Visual Controls, you may lose data.\r\n\r\nPlease update to the latest version of Visual Controls.", lastSavedVersion);
                        UI.ShowMessageBox("File Version", updateMsg, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        /// <summary>
        /// Close this application.
        /// </summary>
        public void Exit()
        {
            // Application.Exit raises FormClosing on open forms, so frmMain_FormClosing can still
            // cancel the exit by way of the save prompt or running async tasks.
            Application.Exit();
        }

        /// <summary>
        /// Called from splash screen to ensure the project and UI are all set up for use.
        /// </summary>
        public virtual void FinalizeProjectUI()
        {
            // Settings are reassigned here because the project instance may have been rebuilt
            // after RebuildProjectInstance last set them.
            Project.Instance.settings = this.settings;

            UpdateFormCaption();
            UpdateStatus1(Project.Instance.Properties.Title);

            // Each call adds one more subscription to OnSpacePropsChanged.
            IXRARIX.Project.Project.Instance.OnSpacePropsChanged +=new IXRARIX.Project.Project.SpacePropsChangedHandler(Project_SpacePropsChanged);
            this.projectExplorer1.Init(this);

            if (!hasFinalized)
            {
                this.hasFinalized = true;
            }

            // The sync check can show a message box or add the Site Notes tab, and it runs while
            // the splash screen is still open. The splash screen is closed right after it.
            CheckForSyncStatus();
            VisualControls.Dialogs.SplashScreen.CloseSplashScreen();

            // Cleanup is skipped when debugging is enabled in the user settings.
            if (!settings.User.DebugEnabled)
            {
                DoCleanup(true, true);
            }
            // The license timer is started last, once the project and UI are finished.
            licenseTimer.Enabled = true;
        }

        /// <summary>
        /// creates the lanvatia cloud client
        /// </summary>
        async Task SetupnIAClient()
        {
            // The client is created only once. After that, and also while settings is still null,
            // this method does nothing.
            if (nIAClient == null && settings != null)
            {
                // The endpoint setting is chosen by DebugEnabled and cast to the environment enum.
                // It reads Project.Instance.settings, which RebuildProjectInstance and
                // FinalizeProjectUI set to this form's settings.
                PCAData pcaData = await MSALPublicClientApplication.CreateClientForEnvironment((LANVATIAEnvironment)(settings.User.DebugEnabled ? Project.Instance.settings.User.LANVATIAEndpoint : Project.Instance.settings.User.LANVATIAUserEndpoint), CommonApplicationPath);
                nIAClient = new LANVATIA.Cloud.CloudJson.LanvatiaApiWrapper(pcaData);
            }
        }

        private static bool LastSaveVersionCloudCompliantCheck(ProjectProperties properties)
        {
            if (!string.IsNullOrEmpty(properties?.LastSavedApplicationVersion))
            {
                System.Version lastSavedVersion = new System.Version();
                System.Version minVersion = new System.Version("1.12.0.0");
                // was last saved version parsable
                if (System.Version.TryParse(properties.LastSavedApplicationVersion, out lastSavedVersion))
                {
                    // Uses Version's relational operator, which compares the components in order.
                    if (lastSavedVersion < minVersion)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// check to see if we added/updated a comment to the site and then open the comment window.
        /// </summary>
        internal void CheckForSyncStatus()
        {
            // if LastSync is not null, we are probably opening an isd that came from Submittal Generator
            if (Project.Instance.LastSync != null)
            {
                // check for file version compatibility
                if (!LastSaveVersionCloudCompliantCheck(Project.Instance.Properties))
                {
                    // The message names the saved version and the site, and the project is then
                    // unlinked. Because of the return below, none of the refresh, comment or log
                    // steps run for an old file.
                    UI.ShowMessageBox("Cloud Link Broken", "This file was last saved by v" + Project.Instance.Properties.LastSavedApplicationVersion + " which does not support the Visual Cloud." +
                        "\r\nThis broke the link between the file and the cloud." +
                        "\r\nYou can use Cloud Open to search for" +
                        "\r\n\r\n" + Project.Instance.LastSync.SiteName + 
                        "\r\n\r\nto open a new file that will sync changes with the cloud.", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    // After unlinking, the cloud comments panel is not opened for this file.
                    Project.Instance.UnLinkProjectToSync();
                    return;
                }

                // project properties will need to update for the comment icon - DP:39451
                UI.RaiseUpdateProjectProperties();
                // for updated products blocks, layout properties will need to be refreshed - DP:39457
                projectExplorer1.RefreshNodes();
                // Product blocks and entities are refreshed only when the active designer is a
                // LayoutDesigner.
                LayoutDesigner layoutDesigner = ActiveDesigner as LayoutDesigner;
                if (layoutDesigner != null)
                {
                    layoutDesigner.EntManager.RefreshProductBlocks();
                    layoutDesigner.RefreshAllEnts();
                }

                ShowProjectComments(Project.Instance.LastSync.ProjectId, Project.Instance.LastSync.SiteId);

                // The sync is logged last, after the comments panel has been shown.
                UI.AddLogEntry("", "LANVATIASyncToFile", Project.Instance.LastSync.ProjectId.ToString());
            }
        }

        /// <summary>
        /// Adds the Site Notes tab only if the side bar does not already report a "site notes" tab,
        /// so repeated calls do not add duplicate tabs or duplicate event subscriptions.
        /// </summary>
        internal void ShowProjectComments(Guid projectId, Guid siteId)
        {
            if (!this.leftTabSideBar.HasTab("site notes"))
            {
                CommentList commentList = new CommentList(nIAClient, projectId, siteId, Project.Instance.settings, CommonApplicationPath);
                this.leftTabSideBar.AddTab("Site Notes", commentList);
                // The Site Notes panel is selected first. If the client reports no comments, the
                // selection falls back to the Project Explorer below.
                IXRARIX.Project.Project.Instance.UI.RaiseUISelectSidePanel(AppUIController.SidePanelTypes.SiteComments);
                // Clicking an entity in the comment list is forwarded through
                // CommentViewer_UIFindAndSelect to the project UI's find-and-select request.
                commentList.EntityClicked += CommentViewer_UIFindAndSelect;
                IXRARIX.Project.Project.Instance.UI.ShowComments += commentList.FillCommentsUI;
                // share object
                this.layoutForm.SiteComments = commentList;

                if (!nIAClient.HasComments())
                {
                    IXRARIX.Project.Project.Instance.UI.RaiseUISelectSidePanel(AppUIController.SidePanelTypes.ProjectExplorer);
                }

                // Fills the list once right away. Later fills come through the ShowComments event.
                commentList.FillCommentsUI(null, null, false);
            }
        }

        /// <summary>
        /// Forwards a clicked comment's entity id unchanged to the project UI.
        /// </summary>
        private void CommentViewer_UIFindAndSelect(Guid id)
        {
            IXRARIX.Project.Project.Instance.UI.RaiseFindAndSelect(id);
        }

        /// <summary>
        /// Gets a new file name from the end-user to save the project as.
        /// </summary>
        /// <returns>The file name entered.</returns>
        public virtual string GetNewFilename(string initialDirectory, string title, string append)
        {
            using (System.Windows.Forms.SaveFileDialog fileOpen = new System.Windows.Forms.SaveFileDialog())
            {
                fileOpen.Filter = "VSP files (*.vsp)|*.vsp";
                fileOpen.Title = title;
                // The suggested name is the current file name without its extension, then "_", the
                // append text and ".vsp". For example, "Office.vsp" with append "Copy" becomes
                // "Office_Copy.vsp".
                fileOpen.FileName = System.IO.Path.GetFileNameWithoutExtension(IXRARIX.Project.Project.Instance.Properties.FileName) + "_" + append + ".vsp";
                fileOpen.InitialDirectory = initialDirectory;

                try
                {
                    if (fileOpen.ShowDialog(this) == System.Windows.Forms.DialogResult.OK && fileOpen.FileName != "")
                    {
                        // The chosen name is passed through FileIO.ForceExtension with ".vsp"
                        // before it is returned.
                        return IXRARIX.Common.FileIO.ForceExtension(fileOpen.FileName, ".vsp");
                    }
                }
                catch (System.IO.PathTooLongException)
                {
                    UI.ShowMessageBox("File name/path too long.", "The name and/or path of the file you are attempting to save is too long.\r\nPlease choose a path that is under 248 characters\r\nand make sure the name + path is under 260 characters.", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                catch (System.IO.DirectoryNotFoundException)
                {
                    UI.ShowMessageBox("File directory not found.", "The path you are trying to save to could not be found.\r\nPlease check that the path you entered is valid.", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                catch (System.IO.IOException)
                {
                    UI.ShowMessageBox("Failed to save file.", "Please check that the file you are attempting to save is not being used by another process.", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                catch (Exception ex)
                {
                    UI_HandleError("Cannot save file.", ex, "");
                }
            }
            return null;
        }

        /// <summary>
        /// Save the project
        /// </summary>
        public virtual bool SaveProject(string initialDirectory)
        {
            return OpenSave.SaveProject(initialDirectory, this, OpenSave.isTemplate, false);
        }

        public virtual bool SaveProjectFile(string fileName, bool saveAsTemplate = false)
        {
            // When the open file is a template and this call is not saving as a template, fileName
            // is ignored and the save goes through SaveProject with an empty initial directory.
            if (!saveAsTemplate && OpenSave.isTemplate)
            {
                return SaveProject("");
            }

            // The project's data path is passed along with the file name.
            return OpenSave.SaveProjectFile(fileName, this, false, IXRARIX.Project.Project.Instance.Properties.ProjectDataPath, saveAsTemplate, false);
        }

        #region Project Event Handling

        /// <summary>
        /// The index counts only RibbonTabItem entries and skips any other ribbon items. For
        /// example, with items [tab A, button, tab B], index 1 means tab B. An empty name keeps the
        /// current text. An out-of-range index changes nothing, but the ribbon is still refreshed.
        /// </summary>
        private void UI_UIUpdateRibbonTab(int index, string name, bool visible, bool selected)
        {
            int curIndex = 0;
            foreach (DevComponents.DotNetBar.BaseItem item in this.Ribbonbar.Items)
            {
                if (item is DevComponents.DotNetBar.RibbonTabItem)
                {
                    if (curIndex == index)
                    {
                        if (!string.IsNullOrEmpty(name))
                        {
                            item.Text = name;
                        }
                        item.Visible = visible;
                        // Selection uses the same index, so both methods count tabs in the same
                        // way.
                        if (selected) this.Project_UISelectRibbonTab(index);
                        break;
                    }
                    curIndex++;
                }
            }
            this.Ribbonbar.Refresh();
            this.Ribbonbar.Update();
        }

        /// <summary>
        /// Counts tabs the same way as UI_UIUpdateRibbonTab. The explorer's isUpdating flag is set
        /// only for the duration of the selection change and is cleared afterwards.
        /// </summary>
        private void Project_UISelectRibbonTab(int index)
        {
            projectExplorer1.isUpdating = true;
            int curIndex = 0;
            foreach (DevComponents.DotNetBar.BaseItem item in this.Ribbonbar.Items)
            {
                if (item is DevComponents.DotNetBar.RibbonTabItem)
                {
                    if (curIndex == index)
                    {
                        this.Ribbonbar.SelectedRibbonTabItem = (DevComponents.DotNetBar.RibbonTabItem)item;
                        break;
                    }
                    curIndex++;
                }
            }
            projectExplorer1.isUpdating = false;
        }

        private void UI_ReCalcRibbon()
        {
        }

        /// <summary>
        /// Maps each panel type to a tab name on the left or right side bar. ProductSelection and
        /// ProductMining both select "Products". Any other value does nothing.
        /// </summary>
        private void Project_UISelectSidePanel(AppUIController.SidePanelTypes panel)
        {
            switch (panel)
            {
                case AppUIController.SidePanelTypes.Display:
                    this.rightTabSideBar.SelectTab("Display", true);
                    break;
                case AppUIController.SidePanelTypes.Properties:
                    this.rightTabSideBar.SelectTab("Properties", true);
                    break;
                case AppUIController.SidePanelTypes.Statistics:
                    this.rightTabSideBar.SelectTab("Statistics", true);
                    break;
                case AppUIController.SidePanelTypes.ProjectExplorer:
                    this.leftTabSideBar.SelectTab("Project", true);
                    break;
                case AppUIController.SidePanelTypes.ProductSelection:
                    this.leftTabSideBar.SelectTab("Products", true);
                    break;
                case AppUIController.SidePanelTypes.SiteComments:
                    this.leftTabSideBar.SelectTab("Site Notes", true);
                    break;
                case AppUIController.SidePanelTypes.ProductMining:
                    this.leftTabSideBar.SelectTab("Products", true);
                    break;
                case AppUIController.SidePanelTypes.AuditAndCorrect:
                    this.rightTabSideBar.SelectTab("AuditCorrect", true);
                    break;
                case AppUIController.SidePanelTypes.SmartRoom:
                    this.leftTabSideBar.SelectTab("SmartRoom", true);
                    break;
                case AppUIController.SidePanelTypes.DetailsPanel:
                    this.rightTabSideBar.SelectTab("Results", true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Uses the same mapping as Project_UISelectSidePanel. After the visibility change, the
        /// side bar that owns the tab is recalculated, so its layout reflects the added or removed
        /// tab.
        /// </summary>
        private void Project_UISetSidePanelVisibile(AppUIController.SidePanelTypes panel, bool visible)
        {
            switch (panel)
            {
                case AppUIController.SidePanelTypes.Display:
                    this.rightTabSideBar.ChangeTabVisibility("Display", visible);
                    this.rightSideBar.RecalcLayout();
                    break;
                case AppUIController.SidePanelTypes.Properties:
                    this.rightTabSideBar.ChangeTabVisibility("Properties", visible);
                    this.rightSideBar.RecalcLayout();
                    break;
                case AppUIController.SidePanelTypes.Statistics:
                    this.rightTabSideBar.ChangeTabVisibility("Statistics", visible);
                    this.rightSideBar.RecalcLayout();
                    break;
                case AppUIController.SidePanelTypes.ProjectExplorer:
                    this.leftTabSideBar.ChangeTabVisibility("Project", visible);
                    this.leftSideBar.RecalcLayout();
                    break;
                case AppUIController.SidePanelTypes.ProductSelection:
                    this.leftTabSideBar.ChangeTabVisibility("Products", visible);
                    this.leftSideBar.RecalcLayout();
                    break;
                case AppUIController.SidePanelTypes.SiteComments:
                    this.leftTabSideBar.ChangeTabVisibility("Site Notes", visible);
                    this.leftSideBar.RecalcLayout();
                    break;
                case AppUIController.SidePanelTypes.ProductMining:
                    this.leftTabSideBar.ChangeTabVisibility("Products", visible);
                    this.leftSideBar.RecalcLayout();
                    break;
                case AppUIController.SidePanelTypes.AuditAndCorrect:
                    this.rightTabSideBar.ChangeTabVisibility("AuditCorrect", visible);
                    this.rightSideBar.RecalcLayout();
                    break;
                case AppUIController.SidePanelTypes.SmartRoom:
                    this.leftTabSideBar.ChangeTabVisibility("SmartRoom", visible);
                    this.leftSideBar.RecalcLayout();
                    break;
                case AppUIController.SidePanelTypes.DetailsPanel:
                    this.rightTabSideBar.ChangeTabVisibility("Results", visible);
                    this.rightSideBar.RecalcLayout();
                    break;
            }
        }

        /// <summary>
        /// Saves the current tab of the right side bar when right is true, otherwise of the left
        /// one. Project_UILoadSidePanelSelected restores it later.
        /// </summary>
        private void Project_UISaveSidePanelSelected(bool right)
        {
            if (right)
            {
                rightTabSideBar.SaveSelectedTab();
            }
            else
            {
                leftTabSideBar.SaveSelectedTab();
            }
        }
        /// <summary>
        /// Restores the tab saved by Project_UISaveSidePanelSelected on the same side.
        /// </summary>
        private void Project_UILoadSidePanelSelected(bool right)
        {
            if (right)
            {
                rightTabSideBar.LoadPreviousSelectedTab();
            }
            else
            {
                leftTabSideBar.LoadPreviousSelectedTab();
            }
        }

        /// <summary>
        /// Starts the UI update timer and records which designer changed. The first change while
        /// the value is 0 stores that designer's ID, for example 5. A second change while it is
        /// positive turns it into -1, and it then stays -1 until it is reset. A null designer while
        /// the value is 0 leaves it at 0.
        /// </summary>
        private void Project_OnDesignerPropsChanged(BaseDesigner designer)
        {
            tmrUpdateUI.Enabled = true;
            if (designerIDToUpdate == 0 && designer != null)
            {
                designerIDToUpdate = designer.DesignerID;
            }
            else if (designerIDToUpdate > 0)
            {
                designerIDToUpdate = -1;
            }
        }

        /// <summary>
        /// Project-level and space-level property changes both rebuild the project explorer in the
        /// same way.
        /// </summary>
        private void Project_OnProjectPropsChanged()
        {
            projectExplorer1.UpdateProjectExplorer(this);
        }

        private void Project_SpacePropsChanged(IXRARIX.Project.Design space)
        {
            projectExplorer1.UpdateProjectExplorer(this);
        }

        private void Project_OnOpenDesigner(BaseDesigner designer)
        {
            projectExplorer1.ActivatePage(designer);
        }

        /// <summary>
        /// Every MDI activation is passed to SwitchDesignerTab with the active child cast to
        /// BaseDesigner.
        /// </summary>
        public void frmMain_MdiChildActivate(System.Object sender, System.EventArgs e)
        {
            SwitchDesignerTab((BaseDesigner)this.ActiveMdiChild);
        }

        public void SwitchDesignerTab(BaseDesigner newDesigner)
        {
            // Returns early while a file is opening, while the form is closing, while tabs are
            // being updated, or before OpenSave exists.
            if (this.OpenSave == null || OpenSave.isOpening || isClosing || updatingTabs) return;

            // If the active designer is already the active MDI child, nothing needs to be swapped.
            // Only the pop-out button and the explorer selection are refreshed.
            if (ActiveDesigner != null && ActiveDesigner == (BaseDesigner)this.ActiveMdiChild)
            {
                // changing library, just update the project explorer
                btnPop.Visible = ActiveDesigner.canPopOut;
                projectExplorer1.SelectedTabChanged(ActiveDesigner);
                return;
            }

            if (this.ActiveMdiChild is BaseDesigner)
            {
                // The previous designer is recorded before the switch, because the schedule check
                // and the event unwiring below both use it.
                IXRARIX.Project.Project.Instance.PreviousDesigner = ActiveDesigner;
                ActiveDesigner = newDesigner;
                IXRARIX.Project.Project.Instance.ActiveDesigner = ActiveDesigner;
                // The SmartRoom tab is hidden on every switch. A live SmartRoom panel is also
                // cancelled first.
                if ((ActiveDesigner.SmartRoomPanel != null) && !ActiveDesigner.SmartRoomPanel.IsDisposed)
                {
                    ActiveDesigner.SmartRoomPanel.Cancel();
                    leftTabSideBar.ChangeTabVisibility("SmartRoom", false);
                }
                else
                {
                    leftTabSideBar.ChangeTabVisibility("SmartRoom", false);
                }

                // Each of the designer's live panels is moved into its side-bar tab and shown. A
                // missing or disposed panel hides its tab instead.
                if ((ActiveDesigner.PropertyPanel != null) && !ActiveDesigner.PropertyPanel.IsDisposed)
                {
                    rightTabSideBar.ChangeTabControl("Properties", ActiveDesigner.PropertyPanel, false);
                    ActiveDesigner.PropertyPanel.Visible = true;
                    rightTabSideBar.ChangeTabVisibility("Properties", true);
                }
                else
                {
                    rightTabSideBar.ChangeTabVisibility("Properties", false);
                }

                if ((ActiveDesigner.LayersPanel != null) && !ActiveDesigner.LayersPanel.IsDisposed)
                {
                    rightTabSideBar.ChangeTabControl("Display", ActiveDesigner.LayersPanel, false);
                    ActiveDesigner.LayersPanel.Visible = true;
                    rightTabSideBar.ChangeTabVisibility("Display", true);
                }
                else
                {
                    rightTabSideBar.ChangeTabVisibility("Display", false);
                }

                if ((ActiveDesigner.StatisticsPanel != null) && !ActiveDesigner.StatisticsPanel.IsDisposed)
                {
                    rightTabSideBar.ChangeTabControl("Statistics", ActiveDesigner.StatisticsPanel, false);
                    ActiveDesigner.StatisticsPanel.Visible = true;
                    rightTabSideBar.ChangeTabVisibility("Statistics", true);
                }
                else
                {
                    rightTabSideBar.ChangeTabVisibility("Statistics", false);
                }

                if ((ActiveDesigner.ToolBoxPanel != null) && !ActiveDesigner.ToolBoxPanel.IsDisposed)
                {
                    leftTabSideBar.ChangeTabControl("Products", ActiveDesigner.ToolBoxPanel, false);
                    ActiveDesigner.ToolBoxPanel.Visible = true;
                    leftTabSideBar.ChangeTabVisibility("Products", true);
                }
                else
                {
                    leftTabSideBar.ChangeTabVisibility("Products", false);
                }

                if ((ActiveDesigner.AuditCorrectPanel != null) && !ActiveDesigner.AuditCorrectPanel.IsDisposed)
                {
                    this.rightTabSideBar.ChangeTabControl("AuditCorrect", ActiveDesigner.AuditCorrectPanel, false);
                    ((BaseAuditPanel)ActiveDesigner.AuditCorrectPanel).PanelContainer = null;
                    ((BaseAuditPanel)ActiveDesigner.AuditCorrectPanel).TabSideBar = this.rightTabSideBar;
                    rightTabSideBar.ChangeTabVisibility("AuditCorrect", true);
                }
                else
                {
                    rightTabSideBar.ChangeTabVisibility("AuditCorrect", false);
                }

                // The layout toolbox tree is rebuilt only when leaving a schedule or symbol
                // designer.
                if (IXRARIX.Project.Project.Instance.PreviousDesigner is IXRARIX.BaseDesigner.ScheduleDesigner.BaseScheduleDesigner || IXRARIX.Project.Project.Instance.PreviousDesigner is IXRARIX.ControlsDesigner.Schedule.SymbolDesigner)
                {
                    if (this.layoutForm != null && this.layoutForm.ToolBoxPanel != null)
                    {
                        this.layoutForm.ToolBoxPanel.SetUpTree();
                    } //end if the layout form and toolbox panel are both valid
                } //end if the previous form was a schedule form (which were the only types that may change types)

                this.leftSideBar.RecalcLayout();

                projectExplorer1.SelectedTabChanged(ActiveDesigner);

                UpdateStatus1(ActiveDesigner.Title);
                SetVisibleRightPanels(
                    ActiveDesigner.PropertyPanel != null,
                    ActiveDesigner.LayersPanel != null,
                    ActiveDesigner.StatisticsPanel != null,
                    ActiveDesigner.AuditCorrectPanel != null
                );
                if (ActiveDesigner.canPopOut)
                {
                    btnPop.Visible = true;
                }
                // Events are unwired from the previous designer before they are wired to the new
                // one, so the form does not stay subscribed to both.
                DeWireMDIChildEvents(IXRARIX.Project.Project.Instance.PreviousDesigner);
                WireMDIChildEvents(ActiveDesigner);


                // The list of open designer IDs is rebuilt from the MDI children whenever their
                // count differs from lastMDICount.
                if ((base.MdiChildren.Length != lastMDICount) && this.OpenDesigners != null)
                {
                    this.OpenDesigners.Clear();

                    foreach (BaseDesigner designer in base.MdiChildren)
                    {
                        this.OpenDesigners.Add(designer.DesignerID);
                    } //end foreach designer
                } //end if the count does not match

                // Import is enabled only while a LayoutDesigner is active.
                this.tabImport.Enabled = (this.ActiveDesigner is LayoutDesigner);

                lastMDICount++;
            } //endif the active MDI is not null
        } //end tab changed

        /// <summary>
        /// The timer disables itself first, so each enable gives exactly one activation. A failure
        /// is reported with the designer's data path instead of being thrown.
        /// </summary>
        private void activateTimer_Tick(Object sender, System.EventArgs e)
        {
            activateTimer.Enabled = false;
            try
            {
                ActiveDesigner.ActivateDesigner();
            }
            catch (System.Exception ex)
            {
                ActiveDesigner.UI.HandleError("Error setting up designer.", ex, "activate, Path: " + ActiveDesigner.DesignerDataPath);
            }
        }

        #endregion
    }
}
