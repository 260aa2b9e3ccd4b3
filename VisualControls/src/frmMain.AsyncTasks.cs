/*
 * Part of the main form that runs long asynchronous jobs under the project's AsyncManager. One job
 * imports entities copied in another project and pastes them into the active OpenGL designer. The
 * other is the license timer's startup sequence: offline mode and version checks, a license check,
 * session start, event hookups, online updates and cloud sync. Each job asks the manager for a
 * token and stops if none is returned; once it has entered its try block, it releases the token in
 * finally. A nested placeholder class hooks the manager's all-tasks-complete callback to close the
 * form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;

using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;

using VisualControls.Class;

using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using static IXRARIX.BaseDesigner.Information.ReadJsonRules;
using IXRARIX.BaseDesigner.Project;
using static IXRARIX.BaseDesigner.Project.AsyncManager;
using IXRARIX.Common;
using IXRARIX.ControlsDesigner;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;
using IXRARIX.SharedData;
using IXRARIX.SharedData.Data;

namespace VisualControls
{
    using Entity = IXRARIX.BaseDesigner.Drawing.Entity;
    public partial class frmMain : RibbonForm
    {
        public static string ProgramaDataFolderName = "Visual Controls";

        private delegate void SetProgressValue(bool isVisible, int value, int maxValue);

        private delegate void StringParameterWithStatusDelegate(string Text, int progressPercent, int progressMax);

        /// <summary>
        /// Reads a JSON request, imports its source project into a temporary design on a worker
        /// thread and trims that design to the requested entity IDs. The result goes to the
        /// clipboard and is pasted into the original designer through a Copy or PrintCopy command
        /// at the clipboard basepoint.
        /// </summary>
        private async void UI_CopyPasteFromOtherProject(string jsonLocation)
        {
            AsyncTaskToken token = Project.Instance.AsyncManager.RegisterTask("UI_CopyPasteFromOtherProject");
            // A null token means the manager did not register this task; the method returns before
            // the try, so TaskComplete is not called for it.
            if (token == null)
            {
                return;
            }

            try
            {
                // Only an OpenGL designer can receive the paste; with any other active designer
                // the method exits and finally still releases the token.
                OpenGLDesigner designer = Project.Instance.ActiveDesigner as OpenGLDesigner;
                if (designer == null)
                {
                    return;
                }

                CopyPasteExternalData data = Project.Instance.JsonRuleLookup.LoadCopyPasteData(jsonLocation);
                // If the request can't be loaded or its source folder is gone, the request file is
                // deleted, with any deletion error ignored, and nothing is imported.
                if (data == null || !Directory.Exists(data.sourceDataPath))
                {
                    if (File.Exists(jsonLocation))
                    {
                        try
                        {
                            FileIO.DeleteFile(jsonLocation);
                        }
                        catch
                        {
                        }
                    }
                    return;
                }

                // The ID is kept because the active designer can change during the awaited import;
                // it is used below to find the same designer again.
                int designerID = designer.DesignerID;
                designer.UI.ShowUIBusy(true, true);
                designer.UseWaitCursor = true;

                ProjectMerge importer = new ProjectMerge();
                try
                {
                    importer.Status += Importer_Status;
                    importer.copyPasteData = data;
                    // The import runs on a thread-pool thread so the form stays responsive; the
                    // code after the await resumes on the UI thread's context.
                    await Task.Run(() => importer.ImportProject(data.sourceDataPath));

                    // The temporary design is dropped from the project's design list, but its
                    // drawing data is still read below through tempDesignerID.
                    Design tempDesign = Project.Instance.GetSpaceFromDesignerID(importer.copyPasteResult.tempDesignerID);
                    if (tempDesign != null)
                    {
                        Project.Instance.Designs.Remove(tempDesign);
                    }
                    importer.Cleanup();
                    importer.Status -= Importer_Status;
                }
                catch (Exception ex)
                {
                    // Any import failure shows a message and clears the busy state; the return
                    // still runs the outer finally, which releases the token.
                    UI.ShowMessageBox("Unable to complete import", ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    designer.UI.ShowUIBusy(false, false);
                    designer.UseWaitCursor = false;
                    return;
                }

                UI.AddLogEntry("", "ImportProject", "");
                UI.AppCenterAddLogEntry("Import Project", "Import");

                BaseDesignerData drawingData = Project.Instance.GetDrawingData(importer.copyPasteResult.tempDesignerID);
                if (drawingData != null)
                {
                    // Entities not listed in the request are removed from the temporary drawing;
                    // if the import brought 10 entities and entIDs holds 3, 7 are removed.
                    foreach (Entity entity in drawingData.EntMgr.GetAllEntities())
                    {
                        if (!data.entIDs.Contains(entity.ID))
                        {
                            drawingData.EntMgr.RemoveEntity(entity, false);
                        }
                    }
                }

                DoCleanup(false, false);

                // If the user switched designers during the import, the open forms are searched
                // for the original designer by its saved ID, but only while its drawing data still
                // exists.
                designer = Project.Instance.ActiveDesigner as OpenGLDesigner;
                if (designer == null || designer.DesignerID != designerID)
                {
                    if (Project.Instance.GetDrawingData(designerID) != null)
                    {
                        foreach (Form form in Application.OpenForms)
                        {
                            OpenGLDesigner openDesigner = form as OpenGLDesigner;
                            if (openDesigner != null && openDesigner.DesignerID == designerID)
                            {
                                designer = openDesigner;
                                break;
                            }
                        }
                    }
                }

                if (designer == null)
                {
                    // With the original designer closed, only the form's own busy indicator is
                    // cleared and nothing is pasted.
                    ShowUIBusy(false, false);
                    return;
                }
                designer.CancelCurrentCommand();

                // If the temporary drawing data is gone, an empty array is used, so the clipboard
                // still receives a call with zero entities and the paste step is skipped.
                Entity[] entities = Project.Instance.GetDrawingData(importer.copyPasteResult.tempDesignerID)?.EntMgr.GetAllEntities()
                    .Where(x => data.entIDs.Contains(x.ID))
                    .ToArray() ?? new Entity[0];
                Project.Instance.CopyPasteMgr.AddToClipboard(importer.copyPasteResult.tempDesignerID, entities, false);
                designer.UI.ShowUIBusy(false, false);
                designer.UseWaitCursor = false;

                if (entities.Length != 0)
                {
                    Entity[] clipboardEntities = Project.Instance.CopyPasteMgr.GetFromClipboard(designer.DesignerID);
                    CopyRefImagesForCopyPaste(clipboardEntities);
                    if (clipboardEntities != null && clipboardEntities.Length != 0)
                    {
                        Copy copyCommand;
                        // Print designers need PrintCopy; every other OpenGL designer uses the
                        // plain Copy command.
                        PrintDesigner printDesigner = designer as PrintDesigner;
                        if (printDesigner != null)
                        {
                            copyCommand = new PrintCopy(printDesigner);
                        }
                        else
                        {
                            copyCommand = new Copy(designer);
                        }

                        designer.SelectedClear();
                        designer.PropertyPanel.SetEntityProperties((Entity[])null);
                        copyCommand.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                        designer.SetCurrentCommand(copyCommand);
                        // The external flag is set after the command becomes current but before
                        // QuickCopy, so the flag is already in place when QuickCopy runs.
                        copyCommand.copyAndPastedFromExternal = true;
                        copyCommand.QuickCopy(clipboardEntities, Project.Instance.CopyPasteMgr.ClipBoardSourceDesignerID, Project.Instance.CopyPasteMgr.ClipBoardBasepoint);
                    }
                }
            }
            finally
            {
                Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        /// <summary>
        /// Runs once per timer enable, because the timer is switched off at the start, and then
        /// works through the startup checks in a fixed order.
        /// </summary>
        private async void licenseTimer_Tick(object sender, EventArgs e)
        {
            AsyncTaskToken token = Project.Instance.AsyncManager.RegisterTask("licenseTimer_Tick");
            if (token == null)
            {
                return;
            }

            try
            {
                licenseTimer.Enabled = false;
                SetInitialOfflineMode();
                FileVersionCheck();

                // Without settings or a user, only offline mode and the version check run.
                if (Project.Instance.settings == null || Project.Instance.settings.User == null)
                {
                    return;
                }

                if (Project.Instance.SOO2Manager != null && Project.Instance.SOO2Manager.MigratedFromOldSOO)
                {
                    UI.ShowMessageBox("Old Sequence of Operations Detected", "This project contains an older version of the Sequence of Operations and it will now be replaced with the newer version.\nThe old Sequence of Operations will still exist in print pages and submittals, but can no longer be updated. \n We have attempted to bring over some of your older SOO data to the new format including names and room associations. \n Please double check configuration settings. ", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }

                if (Project.Instance.RFProperties != null && Project.Instance.settings.User.EnableRFFeatures)
                {
                    Project.Instance.RFProperties.Cleanup();
                }

                // The license check runs off the UI thread; ForceLogin runs after the await, back
                // on the UI context.
                LicenseStatus status = await Task.Run(() => CheckLicenseInfo());
                if (status != null && status.Relogin)
                {
                    ForceLogin(status, false);
                }

                await AppState.StartApplicationSession();

                if (Project.Instance.Connections != null && Project.Instance.settings.User.AlwaysRunCleanup)
                {
                    // Removing before adding keeps exactly one subscription even if this runs
                    // again, since removing a handler that isn't attached does nothing in C#.
                    Project.Instance.Connections.TreeUpdated -= RunCleanup;
                    Project.Instance.Connections.TreeUpdated += RunCleanup;
                }

                // Without connections, the online updates, cloud sync and riser refresh are all
                // skipped.
                if (Project.Instance.Connections == null)
                {
                    return;
                }
                Project.Instance.Connections.TreeUpdated -= ConnectionsUpdated;
                Project.Instance.Connections.TreeUpdated += ConnectionsUpdated;

                if (settings.IsOnline())
                {
                    // Reference files are not updated when debugging is enabled; rules are re-read
                    // only when Update reports true.
                    if (!settings.User.DebugEnabled)
                    {
                        try
                        {
                            if (await (FileUpdater?.Update()))
                            {
                                Project.Instance.JsonRuleLookup?.ReadAllRules();
                            }
                        }
                        catch (Exception ex)
                        {
                            UI_HandleSilentErrorLog("Unable to update refrence files", ex, ex.StackTrace, "");
                        }
                    }

                    // Each online step has its own try, so a failure in one is logged silently and
                    // the following steps still run.
                    try
                    {
                        if (Project.Instance != null && FileUpdater != null)
                        {
                            await Project.Instance.SetIsAgentOrEmployeeAsync();
                            await FileUpdater.DownloadPricing();
                        }
                    }
                    catch (Exception ex)
                    {
                        UI_HandleSilentErrorLog("Unable to update service pricing file", ex, "", "");
                    }

                    try
                    {
                        await AppState.SubmitDeltaLogs();
                    }
                    catch (Exception ex)
                    {
                        UI_HandleSilentErrorLog("Unable to submit product delta cache", ex, "", "");
                    }
                }

                SyncFromCloud();
                // Not awaited, so the token can be released before RefreshOldRisers finishes.
                Task.Run(() => RefreshOldRisers());
            }
            finally
            {
                Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        /// <summary>
        /// Bundles a reflected property with display name, category, description, current value,
        /// type and an optional converter type, which defaults to null.
        /// </summary>
        public class PropInfo
        {
            public PropertyInfo property;
            public string displayName;
            public string category;
            public string description;
            public object value;
            public Type propType;
            public Type typeConverter;

            public PropInfo(PropertyInfo Property, string DisplayName, string Category, string Description, object Value, Type PropType, Type TypeConverter = null)
            {
                property = Property;
                displayName = DisplayName;
                category = Category;
                description = Description;
                value = Value;
                propType = PropType;
                typeConverter = TypeConverter;
            }
        }

        /// <summary>
        /// Once the async manager reports that every task is done, re-enables new tasks, clears the
        /// project's dirty flag and closes the owning form; the alreadyActivated flag makes this
        /// run once.
        /// </summary>
        private class frmMainClosingPlaceholder : AsyncPlaceholder
        {
            public frmMain owner;

            public override void AllAsyncTasksComplete()
            {
                if (alreadyActivated)
                {
                    return;
                }
                alreadyActivated = true;

                Project.Instance.AsyncManager.blockNewAsyncTasks = false;
                Project.Instance.IsDirty = false;

                // Close has to run on the form's thread; Invoke marshals it there and waits until
                // it returns, and only then is the owner reference cleared.
                owner.Invoke(new Action(() =>
                {
                    owner.Close();
                }));
                owner = null;
            }
        }
    }
}
