/*
 * Runs the main form's backstage (File menu), command palette and ribbon handlers. A project
 * import shows a file dialog, runs the merge on a background task and then refreshes the project
 * explorer. Both the ribbon text box and the command box feed one shared commandsItemPanel, filled
 * from the active designer's commands and toolbox. The backstage lists open recent projects,
 * places and templates, and save templates. Tab and expand events refresh the matching stage
 * controller, and beforeTheme is recorded on expand so it can be compared on collapse.
 * Project.Instance.AsyncManager tokens bracket the async import work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.ControlsDesigner;
using IXRARIX.ControlsDesigner.Commands;
using IXRARIX.ControlsDesigner.Schedule;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using IXRARIX.Common;
using VisualControls.BackStage;
using VisualControls.Class;

namespace VisualControls
{
    using Shortcut = IXRARIX.BaseDesigner.Commands.Shortcut;
    public partial class frmMain : RibbonForm
    {
        #region Import Project

        /// <summary>
        /// Outer import wrapper. A null token from RegisterTask ends the call before anything runs.
        /// Because this is async void, no caller can observe its exceptions, so every exception
        /// from ImportProject is caught here and shown as a message box. The token is released in
        /// finally, so a failed import still frees it.
        /// </summary>
        private async void UI_ImportProject()
        {
            var token = Project.Instance.AsyncManager.RegisterTask("UI_ImportProject");
            if (token == null)
                return;

            try
            {
                await ImportProject();
            }
            catch (Exception ex)
            {
                UI.ShowMessageBox("Unable to complete import", ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            finally
            {
                Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        private async System.Threading.Tasks.Task ImportProject()
        {
            // Takes a second token under its own name, separate from the wrapper's. If this one
            // comes back null, the import does nothing and gives the user no message.
            var token = Project.Instance.AsyncManager.RegisterTask("ImportProject");
            if (token == null)
                return;

            try
            {
                OpenFileDialog odf = new OpenFileDialog();

                odf.Title = @"Select Visual Controls File";
                odf.Multiselect = false;

                odf.Filter = @"Visual Controls Files (.vsp)|*.vsp;";
                // The import goes ahead only when the user confirms the dialog and
                // VerifyFileFilter accepts the chosen file against the .vsp filter. Cancelling
                // skips the logging and refresh below.
                if (odf.ShowDialog() == DialogResult.OK && OpenFileDialogResultVerification.VerifyFileFilter(odf))
                {
                    try
                    {
                        ProjectMerge importer = new ProjectMerge();
                        // The status handler is attached before the merge starts so its progress
                        // messages reach the status bar. It is detached again after Cleanup.
                        importer.Status += Importer_Status;
                        // ImportProject runs on a thread-pool thread so the form stays responsive.
                        // The lines after the await continue on the UI thread.
                        await System.Threading.Tasks.Task.Run(() =>
                        {
                            importer.ImportProject(odf.FileName);
                        });
                        importer.Cleanup();
                        importer.Status -= Importer_Status;
                    }
                    catch (Exception ex)
                    {
                        // Merge errors are shown here and not rethrown. Logging and the explorer
                        // refresh below therefore still run after a failed merge.
                        UI.ShowMessageBox("Unable to complete import", ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }

                    //Log Import
                    UI.AddLogEntry("", "ImportProject", "");
                    UI.AppCenterAddLogEntry("Import Project", "Import");

                    // Refreshes the explorer so the merged content appears.
                    projectExplorer1.UpdateProjectExplorer();
                    projectExplorer1.UpdateDesignManager(0, true);
                }
            }
            catch (Exception ex)
            {
                // Passes errors from the dialog or filter check up to UI_ImportProject, which
                // shows them.
                throw ex;
            }
            finally
            {
                Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        /// <summary>
        /// Forwards progress text from ProjectMerge to the form's status display.
        /// </summary>
        private void Importer_Status(string msg)
        {
            UpdateStatus1(msg);
        }

        /// <summary>
        /// A command is allowed only when the project allows it and every open BaseDesigner form
        /// allows it. The first refusal returns false at once. With no designer forms open, the
        /// project's answer alone decides.
        /// </summary>
        protected bool CanExecuteCommand(int CommandID, CommandArgs OptionalCommandArgs)
        {
            if (!Project.Instance.CanExecuteCommand(CommandID, OptionalCommandArgs))
                return false;

            foreach (Form f in Application.OpenForms)
            {
                if (f is BaseDesigner && !((BaseDesigner)f).CanExecuteCommand(CommandID, OptionalCommandArgs))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Notifies the project first, then each open BaseDesigner form in Application.OpenForms
        /// order. Always returns true.
        /// </summary>
        protected bool ExecuteCommandComplete(int CommandID, CommandArgs OptionalCommandArgs)
        {
            Project.Instance.ExecuteCommandComplete(CommandID, OptionalCommandArgs);
            foreach (Form f in Application.OpenForms)
            {
                if (f is BaseDesigner)
                    ((BaseDesigner)f).ExecuteCommandComplete(CommandID, OptionalCommandArgs);
            }

            return true;
        }

        #endregion // Import Project

        #region Command Pallet

        /// <summary>
        /// Fills the panel with placeholder items: one "Insert: n" entry for each n from 0 to the
        /// text length inclusive. For example, the text "ab" gives three items: Insert: 0, Insert:
        /// 1 and Insert: 2.
        /// </summary>
        private void UpdateCommandList()
        {
            int i = 0;
            commandsItemPanel.BeginUpdate();
            commandsItemPanel.Items.Clear();

            for (i = 0; i <= commandBox.Text.Length; i++)
            {
                ButtonItem newItem = new ButtonItem();
                newItem.Text = @"Insert: " + i;
                newItem.ItemAlignment = eItemAlignment.Far;
                commandsItemPanel.Items.Add(newItem);
            }
            commandsItemPanel.EndUpdate();
            commandsItemPanel.Refresh();
        }

        /// <summary>
        /// Hides the panel when the box is empty or nothing matches. Otherwise it places the panel
        /// above the command box.
        /// </summary>
        private void commandBox_TextChanged(object sender, EventArgs e)
        {
            if (commandBox.Text.Length == 0)
            {
                commandsItemPanel.Visible = false;
                return;
            }
            FilterCommands(commandBox.Text, commandsItemPanel);

            if (commandsItemPanel.Items.Count == 0)
            {
                commandsItemPanel.Visible = false;
                return;
            }

            // Subtracting the form's client origin from the box's screen origin gives the box
            // position in form coordinates. Top = boxY − (panel height + 3), so the panel's bottom
            // edge sits 3 pixels above the box. For example, with boxY 500 and a panel height of
            // 200, Top is 297.
            Point src = PointToScreen(Point.Empty);
            Point destination = commandBox.PointToScreen(Point.Empty);
            commandsItemPanel.Top = destination.Y - src.Y - (commandsItemPanel.Height + 3);
            commandsItemPanel.Left = destination.X - src.X - 3;
            commandsItemPanel.Width = commandBox.Width * 2;

            // Focus goes back to the box so the user can keep typing while the list is shown.
            commandBox.Focus();
            commandsItemPanel.Visible = true;
        }

        private void commandBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape clears the text and hides the list through the same reset used when the box
            // loses focus.
            if (e.KeyCode == Keys.Escape)
            {
                commandBox_Leave(null, null);
                return;
            }
        }

        private void commandBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Down arrow moves focus into the visible list, so an item can be chosen with the
            // keyboard.
            if (e.KeyCode == Keys.Down && commandsItemPanel.Visible)
                commandsItemPanel.Focus();
        }

        /// <summary>
        /// Rebuilds the panel from scratch each time. The text is lowercased once here and
        /// AddFilter lowercases each name, so matching ignores case. ActiveDesigner is dereferenced
        /// without a check, so this must only run while a designer is active. Toolbox commands are
        /// added after the designer's own commands.
        /// </summary>
        public void FilterCommands(string cmdText, ItemPanel commandsItemPanel)
        {
            commandsItemPanel.BeginUpdate();

            commandsItemPanel.Items.Clear();
            cmdText = cmdText.ToLower();

            // get the designer's commands
            AddFilter(cmdText, ActiveDesigner.CMDController.ToCommandItemList(), commandsItemPanel);

            // get the tool box
            if (ActiveDesigner.ToolBoxPanel != null)
                AddFilter(cmdText, ActiveDesigner.ToolBoxPanel.ToCommandItemList(), commandsItemPanel);

            commandsItemPanel.EndUpdate();
            commandsItemPanel.Refresh();
        }

        /// <summary>
        /// A command matches when its name starts with the text, or, for text longer than two
        /// characters, contains it anywhere. For example, "li" matches "Line" but not "Align",
        /// while "lig" matches "Align" through Contains.
        /// </summary>
        private void AddFilter(string cmdText, List<CommandArgs> cmds, ItemPanel commandsItemPanel)
        {
            foreach (CommandArgs cmd in cmds)
                if (cmd.Name.ToLower().StartsWith(cmdText) || (cmdText.Length > 2 && cmd.Name.ToLower().Contains(cmdText)))
                {
                    ButtonItem newItem = new ButtonItem();
                    // The label reads "Category → Name". A shortcut is appended as "(key)", or as
                    // "(modifier + key)" using the modifier's enum name when a modifier is set.
                    newItem.Text = string.Format("{0} → {1}", cmd.Category.ToString(), cmd.Name);

                    if (!string.IsNullOrEmpty(cmd.ShortCut))
                    {
                        if (cmd.ShortCutModifier == Shortcut.KeyboardModifiers.none)
                            newItem.Text += string.Format(" ({0})", cmd.ShortCut);
                        else
                            newItem.Text += string.Format(" ({0} + {1})", cmd.ShortCutModifier.ToString(), cmd.ShortCut);
                    }

                    // The Tag keeps the CommandArgs so B_Click can recover which command was
                    // picked.
                    newItem.Tag = cmd;
                    newItem.Image = cmd.Image16x16;
                    newItem.ButtonStyle = eButtonStyle.ImageAndText;
                    newItem.Click += new EventHandler(B_Click);

                    // Commands without an icon get a blank 16×16 image, so every item has one.
                    if (newItem.Image == null)
                        newItem.Image = Properties.Resources.blank16;

                    newItem.ItemAlignment = eItemAlignment.Far;
                    commandsItemPanel.Items.Add(newItem);
                }
        }

        private void B_Click(object sender, EventArgs e)
        {
            // The palette is closed and cleared before the command runs, so the command executes
            // with focus back on the form.
            CommandArgs cmd = (CommandArgs)((BaseItem)sender).Tag;
            commandBox_Leave(null, null);
            ExecuteCommand(cmd.ID, cmd);
        }

        /// <summary>
        /// Shared reset for Escape, item clicks and leaving the box: it hides the list, empties the
        /// text and focuses the form.
        /// </summary>
        private void commandBox_Leave(object sender, EventArgs e)
        {
            commandsItemPanel.Visible = false;
            commandBox.Text = "";
            Focus();
        }

        #endregion // quick command

        #region Menu Code

        /// <summary>
        /// Ribbon text-box version of the palette, using the same panel. The panel drops below the
        /// box: Top = boxY + box height + 2. Its width is twice TextBoxWidth. Left = boxX − (width
        /// − TextBoxWidth + 5), so its right edge ends 5 pixels short of the box's right edge. For
        /// example, with a width of 150 the panel is 300 wide and spans boxX − 155 to boxX + 145.
        /// </summary>
        private void txtCommand_TextChanged(object sender, EventArgs e)
        {
            string cmdText = txtCommand.TextBox.Text;

            if (cmdText.Length == 0)
            {
                commandsItemPanel.Visible = false;
                return;
            }

            FilterCommands(cmdText, commandsItemPanel);
            if (commandsItemPanel.Items.Count == 0)
            {
                commandsItemPanel.Visible = false;
                return;
            }

            Point src = PointToScreen(Point.Empty);
            Point destination = txtCommand.TextBox.PointToScreen(Point.Empty);

            commandsItemPanel.AutoSize = true;
            commandsItemPanel.Top = destination.Y - src.Y + (txtCommand.TextBox.Height + 2);
            commandsItemPanel.Width = txtCommand.TextBoxWidth * 2;
            commandsItemPanel.Left = destination.X - src.X - (commandsItemPanel.Width - txtCommand.TextBoxWidth + 5);

            txtCommand.Focus();
            commandsItemPanel.Visible = true;
        }

        private void txtCommand_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape resets the ribbon box the same way losing focus does.
            if (e.KeyCode == Keys.Escape)
            {
                txtCommand_LostFocus(null, null);
            }
        }

        /// <summary>
        /// Hides the shared panel, empties the ribbon text box and returns focus to the form.
        /// </summary>
        private void txtCommand_LostFocus(object sender, EventArgs e)
        {
            commandsItemPanel.Visible = false;
            txtCommand.TextBox.Text = "";
            Focus();
        }

        /// <summary>
        /// The item's Tag holds a folder path, and items without a Tag are ignored. An existing
        /// folder is passed to SaveProject. For a missing folder, the user is offered removal from
        /// the recent-places list, and answering No leaves the list unchanged.
        /// </summary>
        private void listSaveAsPlace_ItemClick(object sender, EventArgs e)
        {
            if (sender is BaseItem)
            {
                BaseItem item = (BaseItem)sender;
                if (item.Tag == null)
                    return;

                string path = (string)item.Tag;
                string path2 = path;
                if (Directory.Exists(path))
                    SaveProject(path);
                else
                {
                    if (MessageBox.Show(MainForm, @"Folder does not exist." + Environment.NewLine + Environment.NewLine + path + Environment.NewLine + Environment.NewLine + @"Want to remove it from the list?", @"Error", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                        RecentFilesAndPlaces.RemovePlaceFromMRU(path2, this);
                }
            }
        }

        /// <summary>
        /// CommandParameter chooses the action. "default" sets the default user template, storing
        /// an empty string when the path ends with "Blank Project.vsp", then refills the list and
        /// saves settings. "delete" asks first, with No as the default button, then deletes the
        /// file and refills the list. Any other item opens the template as a project. Any exception
        /// is reported through UI_HandleError.
        /// </summary>
        private void listProjTemplates_ItemClick(object sender, EventArgs e)
        {
            BaseItem item = sender as BaseItem;
            if (item != null)
            {
                try
                {
                    if (item.Tag != null)
                    {
                        if (item.CommandParameter != null && item.CommandParameter.ToString() == "default")
                        {
                            if (item.Tag.ToString().EndsWith("Blank Project.vsp"))
                                Project.Instance.settings.User.DefaultUserTemplate = String.Empty;
                            else
                                Project.Instance.settings.User.DefaultUserTemplate = item.Tag.ToString();
                            RecentFilesAndPlaces.FillProjectTemplates(this, listProjTemplates, string.Empty, CommonTemplatesPath, UserTemplatesPath);
                            SaveSettings();
                        }
                        else if (item.CommandParameter != null && item.CommandParameter.ToString() == "delete")
                        {
                            if (UI.ShowMessageBox("Delete Template", "Are you sure you want to remove this template?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                            {
                                FileIO.DeleteFile(item.Tag.ToString());
                                RecentFilesAndPlaces recentFilesAndPlaces = new RecentFilesAndPlaces();
                                RecentFilesAndPlaces.FillProjectTemplates(this, listProjTemplates, string.Empty, CommonTemplatesPath, UserTemplatesPath);
                            }
                        }
                        else
                        {
                            OpenProjectFile(item.Tag.ToString(), creatingComparisonFile: false);
                            // Case-insensitive check: template names containing "smart room" run
                            // the Smart Room setup right after opening.
                            if (item.Text.ToUpper().Contains("SMART ROOM"))
                            {
                                //save automatically and open the Full Width Room to enable Smart Room.
                                StartSmartRoom();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    UI_HandleError("Cannot open project template.", ex);
                }
            }
        }

        /// <summary>
        /// Runs only when the active designer is a LayoutDesigner. Labels are toggled first, then
        /// SmartRoom2 executes on the same designer.
        /// </summary>
        private void StartSmartRoom()
        {
            LayoutDesigner ld = ActiveDesigner as LayoutDesigner;
            if (ld != null)
            {
                (new ToggleLabelVisibility(ld)).Execute();
                (new SmartRoom2(ld)).Execute();
            }
        }

        /// <summary>
        /// An empty Tag opens the project browser at the desktop folder. An existing file opens
        /// directly. A missing file offers removal from the recent-files list.
        /// </summary>
        private void listOpenRecentProject_ItemClick(object sender, EventArgs e)
        {
            if (sender is BaseItem)
            {
                BaseItem item = (BaseItem)sender;
                if (item.Tag == null)
                    return;
                if (string.IsNullOrEmpty(item.Tag.ToString()))
                    OpenProject(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                else
                {
                    string path = item.Tag.ToString();
                    if (File.Exists(path))
                        OpenProjectFile(item.Tag.ToString(), creatingComparisonFile: false);
                    else
                    {
                        if (MessageBox.Show(MainForm, @"File does not exist." + Environment.NewLine + Environment.NewLine + path + Environment.NewLine + Environment.NewLine + @"Want to remove it from the list?", @"Error", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                            RecentFilesAndPlaces.RemoveFileFromMRU(path, this);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as recent projects, but for folders. An existing folder is passed to
        /// OpenProject, which receives a folder rather than a file.
        /// </summary>
        private void listOpenRecentPlace_ItemClick(object sender, EventArgs e)
        {
            BaseItem item = sender as BaseItem;
            if (item != null && item.Tag != null)
            {
                if (string.IsNullOrEmpty(item.Tag.ToString()))
                    OpenProject(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                else
                {
                    string path = item.Tag.ToString();
                    if (Directory.Exists(path))
                        OpenProject(item.Tag.ToString());
                    else
                    {
                        if (MessageBox.Show(MainForm, @"Folder does not exist." + Environment.NewLine + Environment.NewLine + path + Environment.NewLine + Environment.NewLine + @"Want to remove it from the list?", @"Error", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                            RecentFilesAndPlaces.RemovePlaceFromMRU(path, this);
                    }
                }
            }
        }

        /// <summary>
        /// Switches between saving a template and a normal Save As. The template name box and
        /// button show only in template mode. Calling the TextChanged handler recomputes whether
        /// the template button is enabled for the current name.
        /// </summary>
        private void rdSaveAs_CheckedChanged(object sender, EventArgs e)
        {
            btnSaveProjTemplate.Visible = (rdSaveAsTemplate.Checked);
            btnSaveAs.Visible = !rdSaveAsTemplate.Checked;
            txtProjTemplateName.Visible = rdSaveAsTemplate.Checked;
            txtProjTemplateName_TextChanged(null, null);
        }

        private void btnSaveProjTemplate_Click(object sender, EventArgs e)
        {
            // UserTemplatesPath is concatenated directly, so it must end with a separator. For
            // example, the name "Office A" becomes <UserTemplatesPath>Project\Office A.vsp after
            // sanitising.
            string path = UserTemplatesPath + "Project\\" + StringHelper.SanitizeFileNameString(txtProjTemplateName.Text) + ".vsp";
            bool exists = File.Exists(path);

            // When the file exists, answering Yes clears the flag so the save goes ahead and
            // overwrites it. Answering No leaves the flag set and nothing is saved.
            if (exists && MessageBox.Show(MainForm, "A template by that name exists, do you want to overwrite it?", "Overwrite Existing?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                exists = false;

            // After a successful save, the name is cleared, the button disabled, the Save As panel
            // shown again and the template list refilled with the new path.
            if (!exists && SaveProjectFile(path, true)) //Path, MakeDefaults
            {
                txtProjTemplateName.Text = "";
                btnSaveProjTemplate.Enabled = false;

                UI_UIShowBackStagePanel(backStagePanels.SaveAs);

                RecentFilesAndPlaces.FillProjectTemplates(this, listProjTemplates, path, CommonTemplatesPath, UserTemplatesPath);

                //Log SaveTemplate
                UI.AddLogEntry("", "SaveTemplate", "");
                UI.AppCenterAddLogEntry("Save Template", "Project");
            }
        }

        private void txtProjTemplateName_TextChanged(object sender, EventArgs e)
        {
            // The button is enabled only for a name that is not blank or whitespace and has no
            // invalid file-name characters.
            btnSaveProjTemplate.Enabled = txtProjTemplateName.Text.Length > 0 &&
                                           !string.IsNullOrWhiteSpace(txtProjTemplateName.Text) &&
                                           txtProjTemplateName.Text.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        #endregion // menu code

        #region Stage Controller Events

        /// <summary>
        /// Fires on both expand and collapse of the File button, and is ignored while the form is
        /// closing. dTag is read before any tab switch.
        /// </summary>
        private async void buttonFile_ExpandChange(object sender, EventArgs e)
        {
            if (TryingToClose)
                return;

            string dTag = SubmittalTab.SelectedTab.Tag.ToString();
            if (buttonFile.Expanded)
            {
                // Recorded on expand so the collapse branch can call UpdateTheme only when the
                // theme actually changed.
                beforeTheme = settings.User.Theme;

                // Select the main tab to push exit stage off the screen (also allows user to close via ribbon bar)
                if (dTag == "exit")
                    SubmittalTab.SelectedTab = (SuperTabItem)SubmittalTab.Tabs[6]; // select the open/start stage tag

                // if a file is open setup the stage
                if (!OpenSave.hasOpenFile)
                    return;

                if (dTag == "print")
                {
                    // For print, the stage UI refreshes before any risers are regenerated. For
                    // submittal, risers are regenerated first and then the stage UI is awaited.
                    // Regeneration happens only while regenerationRequired is set.
                    PrintStageController.UpdateUI(true);
                    if (Project.Instance.RiserManager != null && Project.Instance.RiserManager.regenerationRequired)
                        Project.Instance.RiserManager.GenerateAllRisers();
                }
                else if (dTag == "submittal")
                {
                    if (Project.Instance.RiserManager != null && Project.Instance.RiserManager.regenerationRequired)
                        Project.Instance.RiserManager.GenerateAllRisers();
                    await SubmittalStageController.UpdateUI();
                }
                else if (dTag == "export")
                {
                    if (ExportStageController != null)
                        ExportStageController.UpdateUI();
                }
                else if (dTag == "purge")
                {
                    PurgeStageController.CheckPurgeSavings();
                }
                else if (dTag == "settings")
                {
                    SettingsOpened();
                }

                if (ActiveDesigner != null)
                {
                    // Only an OpenGLDesigner saves its camera when the backstage opens.
                    OpenGLDesigner openGLD = ActiveDesigner as OpenGLDesigner;
                    if (openGLD != null)
                        openGLD.SaveLastCamera();
                }
            }
            else
            {
                // On collapse, an exit selection does nothing. Otherwise, with no open file a new
                // project is created, and with an open file the dashboard pushes any pending
                // edits.
                if (dTag != "exit")
                {
                    if (!OpenSave.hasOpenFile)
                        NewProjectFile();
                    else if (projectDashboard1 != null)
                        projectDashboard1.UpdateProjectIfDirty();

                    // Settings opened while the backstage was up are closed and saved here. The
                    // designer is then reactivated so it takes input again.
                    if (dTag == "settings") // they were previously there and opened, close and save settings
                        SettingsClosed();
                    if (beforeTheme != settings.User.Theme)
                        UpdateTheme();

                    if (ActiveDesigner != null)
                        ActiveDesigner.ActivateDesigner();
                }
            }
        }

        /// <summary>
        /// The exit tab is never kept selected. The selection change is cancelled and the popup
        /// closed instead.
        /// </summary>
        private async void superTabControl1_SelectedTabChanged(object sender, SuperTabStripSelectedTabChangedEventArgs e)
        {
            string tag = SubmittalTab.SelectedTab.Tag.ToString();
            if (tag == "exit")
            {
                e.Cancel = true;
                buttonFile.ClosePopup();
            }

            if (tag == "info")
                projectDashboard1.ApplyUserSettings(settings);
            if (tag == "print")
            {
                if (PrintStageController != null)
                    PrintStageController.UpdateUI(true);
            }
            else if (tag == "export")
            {
                if (ExportStageController != null)
                    ExportStageController.UpdateUI();
            }
            else if (tag == "submittal")
            {
                if (SubmittalStageController != null)
                    await SubmittalStageController.UpdateUI();
            }
            else if (tag == "save")
            {
                // Selecting the save tab shows the Save panel, hides the backstage and saves
                // straight to the last opened file. The false argument is the same flag that
                // btnSaveProjTemplate_Click passes as true.
                UI_UIShowBackStagePanel(backStagePanels.Save);
                HideBackStage();
                SaveProjectFile(OpenSave.LastOpenFile, false);
            }
            else if (tag == "purge")
                PurgeStageController.CheckPurgeSavings();
            else if (tag == "settings")
                SettingsOpened();
            else if (tag == "install")
                cloudSync1.Activate(this);

            // if the old parameter was info, then the other tab was closed, save the changes
            if (e.OldValue != null)
            {
                string oldtag = e.OldValue.Tag as string;
                if (oldtag != null && oldtag == "info")
                {
                    if (projectDashboard1 != null)
                        projectDashboard1.UpdateProjectIfDirty();
                }
            }
        }

        #endregion // Stage Controller Events

        #region Ribbon Events

        /// <summary>
        /// Ignored while the explorer is updating or while ribbon tracking is off. The designer
        /// receives the selected tab's text and its index among RibbonTabItems only, found by
        /// matching Text; other item types are not counted. For example, with the tabs Home, Insert
        /// and View and View selected, the index is 2.
        /// </summary>
        private void Ribbonbar_SelectedRibbonTabChanged(object sender, EventArgs e)
        {
            if (projectExplorer1.isUpdating)
                return;

            if (TrackRibbonChanges)
            {
                RibbonControl l_Ribbonbar = (RibbonControl)sender;
                if (ActiveDesigner != null)
                {
                    int i = 0;
                    int old = 0;
                    foreach (BaseItem item in Ribbonbar.Items)
                    {
                        if (item is RibbonTabItem)
                        {
                            if (item.Text == Ribbonbar.SelectedRibbonTabItem.Text)
                            {
                                old = i;
                                break;
                            }
                            i += 1;
                        }
                    }

                    ActiveDesigner.SelectedRibbonTabChanged(Ribbonbar.SelectedRibbonTabItem.Text, old);
                }
            }
        }

        #endregion // Ribbon Events

        #region Utlity Methods

        /// <summary>
        /// Finds the first tab whose Tag is BaseDesignerData with the given ID and removes it. The
        /// currently selected tab is never removed; the call returns instead. With no match,
        /// nothing happens.
        /// </summary>
        public void RemoveTabForDrawingID(int drawingID)
        {
            TabItem ti = null;
            foreach (TabItem tab in tabStrip1.Tabs)
            {
                BaseDesignerData data = tab.Tag as BaseDesignerData;
                if (data != null && data.ID == drawingID)
                {
                    ti = tab;
                    break;
                }
            }

            if (ti != null)
            {
                if (tabStrip1.SelectedTab == ti)
                    return;

                tabStrip1.Tabs.Remove(ti);
                tabStrip1.Refresh();
            }
        }

        /// <summary>
        /// Matches a PanelDesigner tab by both insertDrawID and insertReference.ID. insertReference
        /// is dereferenced without a check. A selected tab is left in place.
        /// </summary>
        public void RemoveTabForPanelSchedule(int drawingID, int insertID)
        {
            TabItem ti = null;
            foreach (TabItem tab in tabStrip1.Tabs)
            {
                PanelDesigner data = tab.Tag as PanelDesigner;
                if (data != null && data.insertDrawID == drawingID && data.insertReference.ID == insertID)
                {
                    ti = tab;
                    break;
                }
            }

            if (ti != null)
            {
                if (tabStrip1.SelectedTab == ti)
                    return;

                tabStrip1.Tabs.Remove(ti);
                tabStrip1.Refresh();
            }
        }

        /// <summary>
        /// Matches a SymbolDesigner tab by its source product's ID. Designers without a
        /// SourceProduct are skipped, and a selected tab is left in place.
        /// </summary>
        public void RemoveTabForSymbolDesigner(int productID)
        {
            TabItem ti = null;
            foreach (TabItem tab in tabStrip1.Tabs)
            {
                SymbolDesigner data = tab.Tag as SymbolDesigner;
                if (data != null && data.SourceProduct != null && data.SourceProduct.ID == productID)
                {
                    ti = tab;
                    break;
                }
            }

            if (ti != null)
            {
                if (tabStrip1.SelectedTab == ti)
                    return;

                tabStrip1.Tabs.Remove(ti);
                tabStrip1.Refresh();
            }
        }

        #endregion
    }
}
