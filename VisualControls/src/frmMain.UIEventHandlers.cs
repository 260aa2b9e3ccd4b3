/*
 * Handles requests that designers and the project raise to the main form. These cover renaming
 * designer data and carrying the new name onto linked print pages, opening, closing and switching
 * designer tabs, message boxes, status and progress bars, error dialogs and logging, undo and
 * clipboard button state, and dispatching ribbon commands. A ribbon click goes from
 * AppCommand_Executed to ExecuteCommand. That method handles the file, backstage and pop-out
 * keywords itself and offers every other command first to the active designer, then to the project
 * explorer. Code that edits the tab strip sets the shared updatingTabs flag and afterwards
 * restores its earlier value. Pop-out windows live in the popOuts dictionary, which IsPoppedOut,
 * PopOutOpened and PopOutClosed keep current, while errorDialogOpen keeps error dialogs from
 * stacking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Management;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using DevComponents.Editors;
using IXRARIX.BaseDesigner;
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.ControlsDesigner;
using IXRARIX.ControlsDesigner.Schedule;
using IXRARIX.ControlsDesigner.SidePanels;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;
using IXRARIX.SubmittalGenerator;
using VisualControls.Properties;
using VisualControls.BackStage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IXRARIX.SharedData;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Net.Http;
using System.ServiceModel;
using UserControl = System.Windows.Forms.UserControl;


namespace VisualControls
{
    public partial class frmMain : DevComponents.DotNetBar.RibbonForm
    {
        #region main ui event methods

        /// <summary>
        /// Returns false when the ID has no designer data, or the new name is blank or no longer
        /// than two characters. An unchanged name returns true and changes nothing. For a space
        /// designer it also retitles the matching space. It then renames every print page in the
        /// layout print package that links to this layout alone, along with that page's title-block
        /// sheet numbers and drawing labels that were blank or still showed the page's old name.
        /// </summary>
        private bool UI_RenameDesignerData(int ID, string newName)
        {
            BaseDesignerData bdd = Project.Instance.GetDrawingData(ID);
            if (bdd == null || string.IsNullOrWhiteSpace(newName))
                return false;

            // Length is checked on the untrimmed name, so "A1" is rejected while "A12" is
            // accepted.
            if (newName.Length <= 2)
                return false;

            // The comparison is ordinal and case-sensitive, so renaming "room" to "Room" goes on
            // to the conflict check and the update.
            if (string.Equals(bdd.Name, newName))
                return true;

            // Conflict avoidance runs after the equality check, so an unchanged name is never
            // suffixed because it clashes with itself.
            newName = AvoidNameConflict(newName);

            bdd.Name = newName;

            if (bdd.KindOfDesigner == BaseDesignerData.Kind.Space)
            {
                Design space = Project.Instance.GetSpaceFromDesignerID(bdd.ID);

                if (null != space)
                {
                    space.Title = bdd.Name;
                }

                Design layoutPrintPack = Project.Instance.GetLayoutPrintPackage();
                if (null != layoutPrintPack)
                {
                    foreach (int designerID in layoutPrintPack.DesignerDataIDs)
                    {
                        PrintDesignerData pdd = Project.Instance.GetDrawingData(designerID) as PrintDesignerData;
                        if (pdd != null)
                        {
                            // Only pages whose link list holds exactly one ID equal to this one
                            // are renamed; a page linked to two layouts keeps its name.
                            if (pdd.LinkedLayoutIDs != null && pdd.LinkedLayoutIDs.Count() == 1 && pdd.LinkedLayoutIDs[0] == ID)
                            {
                                // The page's old name is kept before it is overwritten so that
                                // sheet numbers and labels still showing it can be recognised
                                // below.
                                string oldName = pdd.Name;

                                pdd.Name = newName;

                                //adjust drawing labels / elements
                                if (pdd.PageItems != null)
                                {
                                    foreach (var item in pdd.PageItems.ItemList)
                                    {
                                        TitleBlockPageItem tb = item as TitleBlockPageItem;
                                        if (tb != null)
                                        {
                                            // A sheet number that differs from the old page name
                                            // is left as it is; only blank or old-name values
                                            // follow the rename.
                                            if (string.IsNullOrWhiteSpace(tb.sheetNumber) || tb.sheetNumber == oldName)
                                                tb.sheetNumber = newName;
                                        }
                                        else
                                        {
                                            LayoutDrawingPageItem ldpi = item as LayoutDrawingPageItem;
                                            if (ldpi != null)
                                            {
                                                // Drawing items that point at other layouts on the
                                                // same page keep their labels.
                                                if (ldpi.DrawingID == ID)
                                                {
                                                    if (string.IsNullOrWhiteSpace(ldpi.Label) || ldpi.Label == oldName)
                                                        ldpi.Label = newName;
                                                }
                                            }
                                        }
                                    }
                                }


                            }
                        }
                    }
                }

            }

            return true;
        }

        /// <summary>
        /// Returns source unchanged if no layout data uses it. Otherwise it appends "_1", "_2" and
        /// so on to the original source until a free name is found. For example, if "Level" and
        /// "Level_1" exist, the result is "Level_2". The suffix is never stacked as in "Level_1_1".
        /// </summary>
        string AvoidNameConflict(string source)
        {
            string name = source;
            int label = 1;
            while (ConflictExists(name))
            {
                name = string.Format("{0}_{1}", source, label++);
            }
            return name;

        }

        /// <summary>
        /// Only layout designer data names are checked, with an exact case-sensitive match, so
        /// names used by print or other designers do not count as conflicts.
        /// </summary>
        bool ConflictExists(string name)
        {
            foreach (var item in Project.Instance.GetLayoutDesignerData())
            {
                if (item.Name == name)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Shows or hides the first ribbon tab whose text matches ribbonText ignoring case under
        /// invariant culture rules, then lays out the ribbon panel again. Any exception inside,
        /// including one from a null text, is swallowed, so a tab that is not found is a silent
        /// no-op.
        /// </summary>
        private void UI_UISetRibbonTabVisible(string ribbonText, bool visible)
        {
            try
            {
                foreach (BaseItem t in Ribbonbar.Items)
                {
                    if (t != null && t.Text.ToLowerInvariant() == ribbonText.ToLowerInvariant())
                    {
                        t.Visible = visible;
                        // Stops at the first match, so if two tabs share a text only the first
                        // changes.
                        break;
                    }
                }

                mainRibbonPanel.PerformLayout();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Returns -1 when the strip is hidden or nothing is selected, so callers must check the
        /// value before indexing Tabs.
        /// </summary>
        private int GetIndexOfActiveDesignerTab()
        {
            if (tabStrip1.Visible && tabStrip1.SelectedTabIndex >= 0)
                return tabStrip1.SelectedTabIndex;
            else
                return -1;
        }

        /// <summary>
        /// Removes the active designer's tab and chooses what to show next. A symbol designer
        /// always returns to the product schedule. A locked print page, when reselectRiserPage is
        /// set, returns to a locked page of the same name or else the last locked page. Otherwise
        /// it uses the explorer's last selected tab, then the last remaining tab, then the first
        /// layout data.
        /// </summary>
        private void UI_UIHandleActiveDesignerClose()
        {
            //remove tab of active designer
            int index = -1;
            object tabTag = null;
            if (tabStrip1.Visible)
            {
                index = GetIndexOfActiveDesignerTab();
                if (index >= 0)
                {
                    // updatingTabs is raised while the strip is edited so tab-change handling can
                    // tell the change is programmatic. Restoring the saved value instead of false
                    // keeps an outer update's flag intact.
                    bool saveUpdating = updatingTabs;
                    updatingTabs = true;

                    // The tag is read before removal so the fallback below can avoid reactivating
                    // the designer that was just closed.
                    tabTag = tabStrip1.Tabs[index].Tag;

                    tabStrip1.Tabs.RemoveAt(index);
                    tabStrip1.Update();

                    updatingTabs = saveUpdating;
                }
            }
            // Evaluated before any activation below, because ActiveDesigner changes once another
            // designer is activated.
            bool returnToloseSpec = ActiveDesigner is FavoritesEditor;
            //load a new active designer page
            if (ActiveDesigner is SymbolDesigner)
            {
                // This early return also skips the node selection and spec panel steps at the end.
                projectExplorer1.ActivateDesignerForData(Project.Instance.ProductSchedule);
                return;
            }
            else if (reselectRiserPage
            && ActiveDesigner as PrintDesigner != null
            && (ActiveDesigner as PrintDesigner).PrintData != null
            && !(ActiveDesigner as PrintDesigner).PrintData.UnlockedPage)
            {
                // Looks for an unlocked-flag-false page with the same name as the closing one, to
                // reactivate it; pages are matched by name, not by reference.
                List<BaseDesignerData> prints = Project.Instance.GetPrintDesignerData();
                List<PrintDesignerData> normalPrints = new List<PrintDesignerData>();
                foreach (BaseDesignerData print in prints)
                {
                    PrintDesignerData printD = print as PrintDesignerData;
                    if (printD != null && !printD.UnlockedPage)
                    {
                        if (printD.Name == (ActiveDesigner as PrintDesigner).PrintData.Name)
                        {
                            projectExplorer1.ActivateDesignerForData(printD);
                            projectExplorer1.SelectActiveDesignerNode();
                            return;
                        }
                        else
                        {
                            normalPrints.Add(printD);
                        }
                    }
                }
                // With no same-named page, the last locked page in project order is chosen.
                if (normalPrints.Count > 0)
                {
                    projectExplorer1.ActivateDesignerForData(normalPrints.Last());
                    projectExplorer1.SelectActiveDesignerNode();
                    return;
                }
            }
            // lastSelectedTabTag is used only if a tab for it still exists and it is not the tab
            // just removed. It is cleared afterwards so a later close does not reuse it.
            if (HasTabForThing(projectExplorer1.lastSelectedTabTag) && projectExplorer1.lastSelectedTabTag != tabTag)
            {
                projectExplorer1.ActivateDesignerForData(projectExplorer1.lastSelectedTabTag);
                projectExplorer1.lastSelectedTabTag = null;
            }
            else
            {
                // Falls back to the rightmost remaining tab, or to the first layout designer data
                // when no tabs are left; FirstOrDefault passes null if there are none.
                if (tabStrip1.Tabs.Count > 0)
                    projectExplorer1.ActivateDesignerForData(tabStrip1.Tabs[tabStrip1.Tabs.Count - 1].Tag);
                else
                    projectExplorer1.ActivateDesignerForData(Project.Instance.GetLayoutDesignerData().FirstOrDefault());
            }
            projectExplorer1.SelectActiveDesignerNode();
            // The spec side panel reopens only when closing a FavoritesEditor lands on a
            // LayoutDesigner.
            if (returnToloseSpec && ActiveDesigner as LayoutDesigner != null)
            {
                ActiveDesigner.UI.RaiseUISelectSidePanel(SidePanelTypes.Spec);//return to same spec panel open if closing losespec is active designer
            }
        }

        private void UI_UIShowMessageBox(string title, string message, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultbutton, out DialogResult result)
        {
            
          // The box is owned by the main form, and the choice is passed back through the out
          // parameter.
          result = MessageBoxEx.Show(this, message, title, buttons, icon, defaultbutton);
        }

        /// <summary>
        /// Last priority applied to the status bar; it starts at Normal to match the default bar
        /// colours.
        /// </summary>
        private Priority lastPriority = Priority.Normal;
        /// <summary>
        /// Recolours only when the priority changes. High gives white labels on the accent colour.
        /// Any other value except Rejected restores the defaults. Rejected leaves the current
        /// colours in place, so High followed by Rejected still shows the accent bar.
        /// </summary>
        private void UI_UIStatusBar1Priority(Priority priority)
        {
            if (priority != lastPriority)
            {
                if (priority == Priority.High)
                {
                    lblStatus2.ForeColor = lblStatus3.ForeColor = lblStatus1.ForeColor = Color.White;
                    this.bar2.BackColor = settings.AccentColor;
                }
                else if (priority != Priority.Rejected)
                {
                    lblStatus2.ForeColor = lblStatus3.ForeColor = lblStatus1.ForeColor = DefStatBarLblColor;
                    this.bar2.BackColor = DefStatBarColor;
                }

            }
            // Recorded even for Rejected, so after High then Rejected, a new High counts as a
            // change and is reapplied.
            lastPriority = priority;
        }

        public void UI_UIShowUIProgressBar(bool isVisible, int value, int maxValue)
        {
            // Passes straight to the left progress bar; the second variant below drives the right
            // bar with text.
            UpdateProgressBar(isVisible, value, maxValue);
        }
        public void UI_UIShowUIProgressBar2(bool isVisible, int value, int maxValue, string text)
        {
            UpdateProgressBarRight(isVisible, value, maxValue, text);
        }
        private void UI_UIShowToastNote(string message, bool isError)
        {
            ShowToastNote(message, isError);
        }

        void UI_UIShowBackStagePanel(IXRARIX.BaseDesigner.AppUIController.backStagePanels panel)
        {
            // Picks the backstage tab whose Tag string equals the enum name in lower case, for
            // example printout gives "printout". If no tag matches, the selection stays as it was,
            // but the backstage is still shown.
            foreach (BaseItem item in SubmittalTab.Tabs)
            {
                if (item.Tag != null && item.Tag.ToString() == panel.ToString().ToLower())
                {
                    SubmittalTab.SelectedTab = (SuperTabItem)item;
                    break;
                }
            }

            ShowBackStage();
        }

        #endregion

        #region  OPENING AND CLOSING PROJECTS AND ACTIVATING OPENED PROJECTS

        void LoadRecentFiles()
        {
            VisualControls.BackStage.RecentFilesAndPlaces files = new VisualControls.BackStage.RecentFilesAndPlaces();
            // The recent-files lists are filled by the static FillRecentsUI, which receives this
            // form.
            VisualControls.BackStage.RecentFilesAndPlaces.FillRecentsUI(this);
        }

        #endregion

        #region Project Notes

        private void UI_UpdateProjectProperties()
        {
            // The dashboard may not exist yet, so the refresh is skipped until it does.
            if (projectDashboard1 != null)
            {
                projectDashboard1.UpdateDashboard();
            }
        }

        #endregion
               
        #region Picture Panel

        private void UI_UpdateRoomLabelsVisibility()
        {
            // Skipped while the backstage is expanded or no designer is active; it applies again
            // on the next call once a designer is showing.
            if (ActiveDesigner != null && !buttonFile.Expanded)
            {
                ActiveDesigner.UpdateRoomLabelsVisibility();
            }
        }

        private void UI_UpdateNPSVisibility()
        {
            if (ActiveDesigner != null && !buttonFile.Expanded)
            {
                ActiveDesigner.UpdateNPSVisibility();
            }
        }
        private void UI_UpdateRoomFillsByAssignment()
        {
            // Unlike the two label updates above, this runs even while the backstage is open.
            if (ActiveDesigner != null)
            {
                ActiveDesigner.UpdateRoomFillsByAssignment();
            }
        }

        #region handle errors

        void UI_UIHandleKeyDownEvent(KeyEventArgs e)
        {
            // ctrl + Q for take to command line
            if (e.Control && e.KeyCode == Keys.Q)
            {
                txtCommand.Focus();
            }

            // escape to cancel current command
            if (e.KeyCode == Keys.Escape)
            {
                if (ActiveDesigner != null)
                    ActiveDesigner.CancelCurrentCommand();
            }
        }

        /// <summary>
        /// The context string is the current command name if there is one, otherwise the designer
        /// name, otherwise empty. The error is always forwarded as handled.
        /// </summary>
        public void UI_HandleError(string message, Exception ex, string source = "")
        {
            var activeDesiger = this.ActiveDesigner;
            string otherInfo = string.Empty;

           
            if(activeDesiger != null)
            {
                otherInfo = activeDesiger.DesignerName;
                if (!string.IsNullOrEmpty(activeDesiger.CurrentCommandName)) otherInfo = activeDesiger.CurrentCommandName;
            }

            UI_HandleError(message, ex, source, otherInfo, true);
        }

        /// <summary>
        /// Returns true when the exception message equals the previous one and less than 5 seconds
        /// have passed. The last message and time are updated on every call, even for a null
        /// exception. For example, the same message at t=0 and t=3 s gives true, and again at t=9 s
        /// gives false, because only 6 s have passed since the previous call.
        /// </summary>
        bool RapidlyRepeatedError(Exception ex)
        {
            bool ret = false;
            DateTime currTime = DateTime.Now;
            if (ex != null)
            {
                if(currTime.Subtract(lastErrorTime).TotalSeconds < 5 && string.Equals(lastErrorMessage, ex.Message))
                {
                    ret = true;
                }
            }

            lastErrorMessage = ex?.Message;
            lastErrorTime = currTime;

            return ret;
        }

        /// <summary>
        /// async void entry point. When no error dialog is open, it uploads the error unless it is
        /// a rapid repeat, then shows the dialog on the form's thread. A repeated error still shows
        /// the dialog but passes a null result to SetError. While a dialog is open, new errors are
        /// dropped with neither an upload nor a dialog.
        /// </summary>
        public async void UI_HandleError(string message, Exception ex, string source, string otherInfo, bool handled)
        {
            try
            {
                if (!this.errorDialogOpen)
                {
                    ApplicationCloudState.errorResult ret = null;
                    if (!RapidlyRepeatedError(ex))
                        ret = await this.AppState.SendApplicationError(message, ex, source, otherInfo, handled);

                    // Invoke runs the dialog on the form's thread whatever context the await
                    // resumed on.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        using (ErrorDialog dialog = new ErrorDialog())
                        {
                            // Set before ShowDialog so errors raised while the dialog is up are
                            // ignored by the check above.
                            this.errorDialogOpen = true;

                            if(Project.Instance?.settings != null)
                            {
                                // Theming applies only when a project with settings is loaded;
                                // otherwise the dialog keeps its default look.
                                dialog.BackColor = Project.Instance.settings.BackGroundColor;
                                Project.Instance.settings.ThemeAllControls(dialog);
                            }

                            dialog.SetError(message, ex, source, ret);
                            dialog.StartPosition = FormStartPosition.CenterParent;
                            dialog.FormClosed += Dialog_FormClosed;
                            dialog.ShowDialog(this);

                            // The open flag is cleared here when the dialog closes with Cancel.
                            // After any other result, Dialog_FormClosed clears
                            // errorDialogOpen.
                            if (dialog.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                            {
                                this.errorDialogOpen = false;
                            }
                        }
                    }));
                }
            }
            catch (Exception exception)
            {
                // A failure while handling the error shows a plain message box, so this method
                // does not call itself again.
                ErrorHandler.ShowSimpleErrorBox(this, exception.Message, "Handle Error");
            }
        }


        private void Dialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs for every close result, so the flag is cleared even when the Cancel check above
            // does not apply.
            errorDialogOpen = false;
        }

        /// <summary>
        /// Logs the error with a "Silent: " prefix and shows no dialog. The upload is registered
        /// with the project's AsyncManager so pending work is tracked. If registration returns
        /// null, nothing is sent.
        /// </summary>
        public async void UI_HandleSilentErrorLog(string message, Exception ex, string source = "", string otherInfo = "")
        {
            var task  = Project.Instance.AsyncManager.RegisterTask("UI_HandleSilentErrorLog");
            if(task == null)
            {
                return;
            }
            try
            {
                ApplicationCloudState.errorResult ret = await this.AppState.SendApplicationError("Silent: " + message, ex, source, otherInfo, true);
            }
            catch (Exception e)
            {
                throw;
            }
            finally
            {
                // Runs after success or a rethrown failure, so a registered task is always marked
                // complete.
                Project.Instance.AsyncManager.TaskComplete(task);
            }
        }

        #endregion

        public void UI_BringToFront()
        { 
            // Activate brings the form to the front and gives it focus.
            this.Activate();
        }
        #endregion

        #region app center logging

        public void UI_AddLogEntry(string message, string features, string parameters)
        {
            // Forwards to the app state; the two methods here only differ in which log they feed.
            AppState.SendApplicationLog(message, features, parameters);
        }
        public void UI_AddAppCenterLogEntry(string eventName, Dictionary<string, string> eventProperties)
        {
            AppState.SendAppCenterApplicationLog(eventName, eventProperties);
        }
        #endregion

       
        #region Activate designers

        /// <summary>
        /// Closes the selected tab, then shows ToActivate. If a pop-out exists under ToActivate's
        /// Title, the first remaining tab with a tag is activated instead, and no tab is added for
        /// ToActivate.
        /// </summary>
        private void UI_UICloseAndActivateDesigner(BaseDesigner ToActivate, BaseDesigner ToClose)
        {
            if (tabStrip1.Visible && tabStrip1.SelectedTab != null)
            {
                bool saveUpdating = updatingTabs;
                updatingTabs = true;
                tabStrip1.Tabs.Remove(tabStrip1.SelectedTab);
                updatingTabs = saveUpdating;
            }
            // popOuts is checked here with the designer's Title as the key.
            if (popOuts.ContainsKey(ToActivate.Title))
            {
                foreach (TabItem tab in tabStrip1.Tabs)
                {
                    if (tab.Tag != null)
                    {
                        UI_ActivateDesignerFromData(tab.Tag);
                        return;
                    }
                }
            }

            LayoutDesigner layout = ToActivate as LayoutDesigner;
            if (layout != null)
            {
                // Layout designers are tabbed under their drawing data so data-based activation
                // elsewhere finds the same tab; other designers use themselves as the tag.
                AddTabForDesigner(Project.Instance.GetDrawingData(layout.DesignerID), ToActivate);
                tabStrip1.Update();
            }
            else
            {
                AddTabForDesigner(ToActivate, ToActivate);
                tabStrip1.Update();
            }
            projectExplorer1.ActivatePage(ToActivate);
        }


        /// <summary>
        /// Add a tab for the designer without closing the previous active designer. Mainly for ribbon designer
        /// </summary>
        /// <param name="ToActivate"></param>
        private void UI_UICondenseDesigner(BaseDesigner ToActivate)
        {
            // Schedule designers are tabbed under the product schedule and SOO2 designers under
            // the SOO2 manager, so activation by that data object finds the tab; other designers
            // are their own tag.
            if (ToActivate is IXRARIX.BaseDesigner.ScheduleDesigner.BaseScheduleDesigner)
            {
                AddTabForDesigner(Project.Instance.ProductSchedule, ToActivate);
            }
            else if (ToActivate is SOO2Designer)
            {
                AddTabForDesigner(Project.Instance.SOO2Manager, ToActivate);
            }
            else
            {
                AddTabForDesigner(ToActivate, ToActivate);
            }

            projectExplorer1.ActivatePage(ToActivate);

            //Fixes ribbon not collapsing
            condenseDesignerTimer.Start();
        }

        /// <summary>
        /// "Wake up" the ribbon bar UI in the next couple seconds, sometimes re-configures the ribbon bar back into showing properly
        /// </summary>
        private void CondenseDesignerTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so each Start gives one tick. The dock site is widened by one pixel
            // and shrunk back, leaving its width unchanged while making it lay out again.
            condenseDesignerTimer.Stop();
            dockSite1.Width += 1;
            dockSite1.Width -= 1;
        }

        private void UI_ActivateDesigner(BaseDesigner ToActivate, BaseDesigner ActivatedFrom, object args)
        {
            // The designer is both the tab's data key and its content.
            AddTabForDesigner(ToActivate, ToActivate);
            projectExplorer1.ActivatePage(ToActivate);
        }

        /// <summary>
        /// Switch Designer
        /// </summary>
        /// <param name="ActivatedFrom"></param>
        /// <param name="args"></param>
        private void UI_ActivateSwitchDesigner(BaseDesigner ActivatedFrom, object args)
        {
            // Created once and reused on later calls; the designer is activated through the
            // project's UI event, not through the explorer.
            if (switchForm == null)
                switchForm = new SwitchDesigner(string.Format("Switch Schedule"), "", 90000000, null);

            Project.Instance.UI.RaiseActivateDesigner(switchForm, ActivatedFrom);

            switchForm.Show();
            switchForm.UpdateCaption();
            switchForm.ApplyDesignerSettings(Project.Instance.settings);
            switchForm.ActivateDesigner();
        }

        /// <summary>
        /// Activate KeyNotes Designer
        /// </summary>
        /// <param name="ActivatedFrom"></param>
        /// <param name="args"></param>
        private void UI_ActivateKeyNoteDesigner(BaseDesigner ActivatedFrom, object args)
        {
            // Keynotes and project notes use the same KeyNotesDesigner class and differ by the
            // final constructor flag; each instance is cached in its own field.
            if (notesForm == null)
                notesForm = new KeyNotesDesigner(string.Format("Keynotes"), "", 90000000, null, true);

            // The explorer activates keynotes through the string key "keynotes"; project notes use
            // "projectnotes".
            projectExplorer1.ActivateDesignerForData("keynotes");

            notesForm.Show();
            notesForm.UpdateCaption();
            notesForm.ApplyDesignerSettings(Project.Instance.settings);
            notesForm.ActivateDesigner();
        }

        /// <summary>
        /// Project Notes
        /// </summary>
        /// <param name="ActivatedFrom"></param>
        /// <param name="args"></param>
        private void UI_ActivateProjectNoteDesigner(BaseDesigner ActivatedFrom, object args)
        {
            if (projectNotesForm == null)
                projectNotesForm = new KeyNotesDesigner(string.Format("Project Notes"), "", 90000000, null, false);

            projectExplorer1.ActivateDesignerForData("projectnotes");

            // Only project notes close an open backstage before showing; keynotes do not.
            if (buttonFile.Expanded)
                HideBackStage();

            projectNotesForm.Show();
            projectNotesForm.UpdateCaption();
            projectNotesForm.ApplyDesignerSettings(Project.Instance.settings);
            projectNotesForm.ActivateDesigner();
        }

        #region simplified bom

        /// <summary>
        /// Builds the designer title from the insert name, else the product label, else its
        /// catalog, else "Panel: Undefined". Line breaks are then removed and the title is
        /// truncated before a new PanelDesigner is built for the drawing and insert.
        /// </summary>
        private void UI_UIActivatePanelDesigner(int aDrawID, ProductInsert aInsert)
        {
            string strName = null;

            if (string.IsNullOrWhiteSpace(aInsert.Name))
            {
                //get product based on product id          
                IXRARIX.BaseDesigner.Information.Product prod = Project.Instance.ProductSchedule.GetProduct(aInsert.ProductID);
                if (prod != null)
                {
                    if (!string.IsNullOrWhiteSpace(prod.Label))
                    {
                        strName = String.Format("Panel: {0}", prod.Label.Trim());
                    }
                    else if (!string.IsNullOrWhiteSpace(prod.Catalog))
                    {
                        strName = String.Format("Panel: {0}", prod.Catalog.Trim());
                    }
                }
            }
            else
            {
                strName = String.Format("Panel: {0}", aInsert.Name.Trim());
            }
            if (string.IsNullOrWhiteSpace(strName))
            {
                strName = "Panel: Undefined";
            }

            strName = StringHelper.RemoveLineBreaks(strName);

            //restrict the size of the name
            if (strName.Length > SCDropdownNodeHeight)
            {
                // For example, if SCDropdownNodeHeight is 20, a 25-character title becomes its
                // first 20 characters plus "...", which is 23 characters.
                strName = strName.Substring(0, SCDropdownNodeHeight) + "...";
            }

            // A new instance is built on every call. If a pop-out for it exists, IsPoppedOut
            // brings that window forward and the new instance is closed without activation.
            PanelDesigner pd = new PanelDesigner(strName, "", 90000000, null, aDrawID, aInsert);
            if (!IsPoppedOut(pd))
            {
                Project.Instance.UI.RaiseActivateDesigner(pd, Project.Instance.ActiveDesigner);

                pd.Show();
                pd.UpdateCaption();

                pd.ApplyDesignerSettings(Project.Instance.settings);
                pd.ActivateDesigner();
            }
            else
                pd.Close();
        }
        #endregion

        private void UI_ActivateDesignerFromData(object ToActivate)
        {
            projectExplorer1.ActivateDesignerForData(ToActivate);
        }

        #region tabs

        void SelectedTab_MouseLeave(object sender, EventArgs e)
        {
            // mouseDown marks a press on the selected tab; leaving the tab or releasing the button
            // clears it.
            if (mouseDown)
            {
                mouseDown = false;
            }
        }

        void SelectedTab_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }

        void SelectedTab_MouseDown(object sender, MouseEventArgs e)
        {
            mouseDown = true;
        }
        #endregion

        #endregion

        #region configure copy cut paste and undo redo

        /// <summary>
        /// Sets undo and redo enablement and shows the action names as tooltips, then copies the
        /// project's dirty state onto the form on every call.
        /// </summary>
        public void UI_UISetUndo(bool enableUndo, string undoActionName, bool enableRedo, string redoActionName)
        {
            btnUndo_scb.Enabled = enableUndo;
            btnRedo_scb.Enabled = enableRedo;

            btnUndo_scb.Tooltip = undoActionName;
            btnRedo_scb.Tooltip = redoActionName;


            isDirty = Project.Instance.IsDirty;
        }

        private void UI_SetDirtyFlag()
        {
            this.isDirty = Project.Instance.IsDirty;
        }

        private void UI_SetDirtyFlagTrue()
        {
            // The chained assignment sets the project flag first and then copies true to the
            // form's flag.
            this.isDirty = Project.Instance.IsDirty = true;
        }

        private void UI_UISetCopyPaste(bool enableCut, bool enableCopy, bool enablePaste)
        {
            // Each clipboard button follows its own flag; none is derived from another.
            btnCut_scb.Enabled = enableCut;
            btnCopy_scb.Enabled = enableCopy;
            btnPaste_scb.Enabled = enablePaste;
        }
        #endregion

        #region change dock tabs visible

        private void OnPropertiesChanged(IXRARIX.BaseDesigner.SidePanels.BasePropertiesPanel PropertyPanel, object properties)
        {
            // The Properties tab content is replaced with the given panel; the properties object
            // is not read here.
            this.rightTabSideBar.ChangeTabControl("Properties", PropertyPanel, false);
        }

        #endregion

        #region execute ribbon commands

        /// <summary>
        /// Reads CommandParameter as a string. If it parses as an integer, that becomes the command
        /// ID and a string Tag on a BaseItem sender becomes the parameter. Otherwise the ID stays 0
        /// and the raw string is the parameter. For example, "42" with Tag "savefile" gives ID 42
        /// and "savefile", while "pop" gives ID 0 and "pop". Nothing runs when the parameter is
        /// null.
        /// </summary>
        private void AppCommand_Executed(object sender, EventArgs e)
        {
            ICommandSource source = sender as ICommandSource;

            int CommandID = 0;
            if (source.CommandParameter != null)
            {
                string param = (string)(source.CommandParameter);

                if (int.TryParse((string)(source.CommandParameter), out CommandID))
                {
                    if (sender is BaseItem)
                    {
                        BaseItem bItem = (BaseItem)sender;
                        if (bItem.Tag != null && bItem.Tag is string)
                            param = bItem.Tag.ToString();
                    }
                }

                ExecuteCommand(CommandID, new CommandArgs(CommandID, "", param));
            }
        }

        /// <summary>
        /// Returns at once if CanExecuteCommand refuses. The keywords savefile, saveas, openfile,
        /// print, project and pop are handled here. Anything else goes to the active designer, then
        /// the explorer if the designer declines. With no active designer, handled keeps its
        /// initial true, so the explorer is not asked. ExecuteCommandComplete runs whenever handled
        /// is true, including every keyword case.
        /// </summary>
        public void ExecuteCommand(int CommandID, CommandArgs OptionalCommandArgs)
        {
            bool handled = true;
            bool commandExecuted = true;

            if (!CanExecuteCommand(CommandID, OptionalCommandArgs))
                return;               

            if (commandExecuted)
            {
                //Handle file additions/deletions
                switch (OptionalCommandArgs.OptionalParameter)
                {
                    case "savefile":
                        SaveProjectFile(OpenSave.LastOpenFile, false);
                        break;
                    case "saveas":
                        // When the save-as-new-project option is checked, the project is unlinked
                        // from sync before the save runs.
                        if (this.rdSaveAsNewProject.Checked)
                        {
                            Project.Instance.UnLinkProjectToSync();
                        }
                        OpenSave.SaveProject("", this, OpenSave.isTemplate);
                        break;
                    case "openfile":
                        OpenProject(OptionalCommandArgs.OptionalParameter);
                        break;
                    case "print":
                        UI_UIShowBackStagePanel(IXRARIX.BaseDesigner.AppUIController.backStagePanels.printout);
                        UI_UIShowBackStagePanel(IXRARIX.BaseDesigner.AppUIController.backStagePanels.printout);
                        break;
                    case "project":
                        UI_UIShowBackStagePanel(IXRARIX.BaseDesigner.AppUIController.backStagePanels.printout);
                        UI_UIShowBackStagePanel(IXRARIX.BaseDesigner.AppUIController.backStagePanels.printout);
                        break;

                    case "pop":
                        PopOutActiveDesigner();
                        break;
                    default:
                        if (ActiveDesigner != null)
                            handled = ActiveDesigner.ExecuteCommand(CommandID, OptionalCommandArgs);

                        if (!handled)
                            handled = projectExplorer1.ExecuteCommand(CommandID, OptionalCommandArgs);
                        break;
                }

                if (handled)
                    ExecuteCommandComplete(CommandID, OptionalCommandArgs);

            }
        }

        /// <summary>
        /// The designer is captured first because the close handling below changes ActiveDesigner.
        /// Its merged ribbon bars are removed from the main ribbon, another designer is activated
        /// by the normal close path, and then the explorer pops out the captured designer.
        /// Designers with canPopOut false are ignored.
        /// </summary>
        private void PopOutActiveDesigner()
        {
            BaseDesigner designer = ActiveDesigner;
            if (designer != null && designer.canPopOut)
            {
                // un-merge the merged ribbon bars from the main ribbon
                RibbonBarMergeContainer container = FindContainer(ActiveDesigner.Controls);
                // Only direct child controls of the designer are searched for the merge container.
                if(container != null)
                    foreach(var control in container.Controls)
                    {
                        RibbonControl rControl = control as RibbonControl;
                        if(rControl != null)
                            container.RemoveMergedRibbonBars(rControl);
                    }

                UI_UIHandleActiveDesignerClose();
                projectExplorer1.PopOutDesigner(designer);
            }
        }

        /// <summary>
        /// Keys on PopoutIdentifier. A live entry is brought to the front and true is returned,
        /// while a null entry is removed and false is returned.
        /// </summary>
        public bool IsPoppedOut(BaseDesigner designer)
        {
            if (popOuts.ContainsKey(designer.PopoutIdentifier()))
            {
                if (popOuts[designer.PopoutIdentifier()] != null)
                {
                    popOuts[designer.PopoutIdentifier()].BringToFront();
                    return true;
                }
                else
                    popOuts.Remove(designer.PopoutIdentifier());
            }

            return false;  
        }

        public void PopOutClosed(BaseDesigner designer)
        {
            // Removing a key that is absent is a no-op for Dictionary.
            popOuts.Remove(designer.PopoutIdentifier());
        }

        public void PopOutOpened(BaseDesigner designer, Form popout)
        {
            // The indexer replaces any earlier window stored under the same identifier.
            popOuts[designer.PopoutIdentifier()] = popout;
        }

        private RibbonBarMergeContainer FindContainer(Control.ControlCollection controls)
        {
            // Returns the first direct child of that type, or null; nested containers are not
            // found.
            foreach(var control in controls)
            {
                RibbonBarMergeContainer container = control as RibbonBarMergeContainer;
                if (container != null)
                    return container;
            }
            return null;
        }

        #endregion
        #region save data

        private void UI_SavePrintPageCopyPasteData(int designerID)
        {
            // Only print pages with page items are saved, to the data's DataPath; other designer
            // kinds and unknown IDs do nothing.
            BaseDesignerData bdd = Project.Instance.GetDrawingData(designerID);
            if (bdd != null)
            {
                PrintDesignerData printData = bdd as PrintDesignerData;
                if (printData != null)
                {
                    if (printData.PageItems != null)
                        printData.PageItems.Save(bdd.DataPath);
                }
            }
        }
        #endregion


        /// <summary>
        /// If entities are added to a drawing via copy - paste, their images can get muddled up unless unique filenames are given
        /// This method makes sure image frame entities have unique filenames
        /// </summary>
        /// <param name="ents"></param>
        private void CopyRefImagesForCopyPaste(ICollection<Entity> ents)
        {
            // A null collection is ignored; each call gives every qualifying frame its own file
            // copy.
            if (ents == null)
                return;

            foreach (Entity ent in ents)
            {
                ImageFrame imFrame = ent as ImageFrame;
                // Only frames whose file exists on disk are copied; others keep their current
                // filename.
                if (imFrame != null && !string.IsNullOrWhiteSpace(imFrame.Filename) && File.Exists(imFrame.Filename))
                {
                    //get image frame img filename
                    string imgFileName = Path.GetFileNameWithoutExtension(imFrame.Filename);
                    string imgFileType = Path.GetExtension(imFrame.Filename);

                    //strip out the numbers at the end of the filename
                    for (int i = imgFileName.Length - 1; i >= 0; i--)
                    {
                        // Trailing digits are stripped so copies renumber from the base name. For
                        // example, "photo12" becomes "photo", and an all-digit name such as "123"
                        // becomes empty and then "img".
                        if (Char.IsDigit(imgFileName[i]))
                            imgFileName = imgFileName.Remove(i, 1);
                        else
                            break;
                    }

                    if (string.IsNullOrWhiteSpace(imgFileName))
                        imgFileName = "img";

                    //create new filename
                    string newFileName = IXRARIX.Project.Project.Instance.ActiveDesigner.CreateResourceFileName(imgFileName, imgFileType);

                    //possibly only needed when filenames typed in manually?
                    if (File.Exists(newFileName))
                    {
                        // When the first candidate exists, base+1, base+2 and so on are tried
                        // until CreateResourceFileName returns a path not on disk, for example
                        // "photo1" and then "photo2".
                        int counter = 1;
                        do
                        {
                            newFileName = IXRARIX.Project.Project.Instance.ActiveDesigner.CreateResourceFileName(imgFileName + counter.ToString(), imgFileType);
                            counter++;
                        }
                        while (File.Exists(newFileName));
                    }

                    //copy image to new imgname
                    FileIO.CopyFile(imFrame.Filename, newFileName);
                    //redirect image frame to new img filename
                    imFrame.Filename = newFileName;
                }
            }
        }
    }
}
