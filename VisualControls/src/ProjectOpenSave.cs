/*
 * Opens, saves, autosaves and recovers zipped project archives for the main form, and marks open
 * files with lock files kept beside them. An open copies the archive to a shared temp folder,
 * extracts it into a new scratch folder under OpenProjects, reads project.xml into the shared
 * Project.Instance, loads the design folders through AddSpace, and then tidies folders, symbol
 * styles and products before the UI is enabled again. A save runs the other way: designers and
 * project.xml are written into the scratch folder, zipped to a temp file and moved into place, and
 * the previous file is kept as ".vcbk". When background tasks are running, an open is deferred
 * through a placeholder that replays it on the main form's thread once they finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using VisualControls.BackStage;
using VisualControls.Dialogs;
using IXRARIX.PrintPageDesigner;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner;
using IXRARIX.Project;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.BaseDesigner.Riser;
using IXRARIX.BaseDesigner.Products;
using DevComponents.DotNetBar;
using static IXRARIX.BaseDesigner.Project.AsyncManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.ControlsDesigner.DesignerClasses;
using ViewModifier = IXRARIX.BaseDesigner.ViewModifier;

namespace VisualControls
{
    /// <summary>
    /// One instance lives for the whole session. Its session number, counters, flags and file paths
    /// carry over from one open to the next, which is why OpenProjectFile resets its counters at
    /// the start of every load, and why the lock, autosave and status methods depend on the state
    /// that the last open or save left behind.
    /// </summary>
    public class ProjectOpenSave
    {
        /// <summary>
        /// Path of the file the user works on. Lock files and the autosave folder name are derived
        /// from it. It is empty before the first open, after a template or comparison file is
        /// opened, and for a project that has never been saved. The first autosave then gives such
        /// a project a dated scratch name, and a Save As gives it the chosen path.
        /// </summary>
        public string LastOpenFile = "";
        /// <summary>
        /// Main form this object drives. OpenProjectFile assigns it the form it is given, while the
        /// lock, autosave, cancel and status methods use this field and not a parameter.
        /// </summary>
        private frmMain _mainForm;
        /// <summary>
        /// Used only in the constructor, to draw the lock session number.
        /// </summary>
        private System.Random cRandom = new Random();

        /// <summary>
        /// Progress denominator for an open. It is reset to 10 at the start of each load and then
        /// derived from the number of design nodes before the folders are read.
        /// </summary>
        private int maxSteps = 10;
        
        /// <summary>
        /// Name of the current scratch folder under OpenProjects. It is rebuilt from the shortened
        /// file name and a random suffix on every non-autosave open. Crash recovery uses it to name
        /// its own scratch folder, so before any open it still holds its starting value.
        /// </summary>
        protected string projectID = "10000";
        /// <summary>
        /// Highest compatibility level this build reads. OpenProjectFile refuses files that store a
        /// higher level, and SaveProjectFile writes this value into every project.xml.
        /// </summary>
        private int currentCompatibility = 1;
        
        /// <summary>
        /// Copied from the caller's flag at the start of each SaveProjectFile call. While it is
        /// true, both UpdateStatus overloads are silent, and the save skips the busy UI, zipping,
        /// the backup and locking. AutoSaveFile sets it back to false after its save, so an open
        /// that follows shows its status normally.
        /// </summary>
        bool isAutoSave;
        /// <summary>
        /// Raised while an open or a save is under way. CancelOpen, the end of a successful open
        /// and the end of SaveProjectFile lower it.
        /// </summary>
        bool isBusy = false;
        /// <summary>
        /// Public flag that is true from the start of loading, or from the moment an open is
        /// deferred, until the designers have been read. AutoSaveFile returns at once while it is
        /// set, so a half-loaded project is never written to the autosave folder.
        /// </summary>
        public bool isOpening = false;
        /// <summary>
        /// Becomes true after the first open that completes, and nothing here sets it back. It
        /// decides whether the current project is unloaded before an open, whether CancelOpen
        /// restarts the timers or makes a new project, whether autosave runs, and whether a
        /// declined lock prompt shows the backstage.
        /// </summary>
        public bool hasOpenFile;
        /// <summary>
        /// Counts opens that reached the end of OpenProjectFile. HasCrashedFiles offers recovery
        /// only while it is at most one.
        /// </summary>
        int fileOpenCount;
        /// <summary>
        /// True after a file from a templates folder is opened, after a comparison file is loaded,
        /// and during a save as template. SaveProjectFile overwrites it with its saveAsTemplate
        /// argument, and each open recomputes it from the file path.
        /// </summary>
        public bool isTemplate;
        
        /// <summary>
        /// Set to false each time one of the Save As dialogs here is shown.
        /// </summary>
        public bool ShowNagMessage;
        /// <summary>
        /// Reset at the start of each open and increased once for every design node in each of the
        /// two loading passes.
        /// </summary>
        private int pageCount;
        /// <summary>
        /// Percentage added to the splash progress for each folder AddSpace reads. It is derived
        /// from maxSteps, so 70 / 7 gives 10.
        /// </summary>
        int progInc;
        /// <summary>
        /// Number of AddSpace calls in the current open. Times progInc it gives the progress value,
        /// so the third folder with progInc 10 reports 30.
        /// </summary>
        int currentCount;
        /// <summary>
        /// Folder that holds the latest autosave copy, or empty when there is none. AutoSaveFile
        /// replaces it, ClearAutoSaveFile deletes it, and both a Save As and a completed open set
        /// it back to empty.
        /// </summary>
        private string AutoSavePath = "";
        /// <summary>
        /// Layout designers read in the current open. The first one, at count 0, sets
        /// selectedPageID.
        /// </summary>
        private int layoutCount;
        /// <summary>
        /// Starts with the stored selecteddesigner value and is then replaced by the ID of the
        /// first layout that AddSpace reads.
        /// </summary>
        private int selectedPageID;
        /// <summary>
        /// Stored in the lock file as decimal text and compared as text, so UnlockFile needs no
        /// number parsing of the lock content.
        /// </summary>
        private int lockFileSessionID;

        /// <summary>
        /// Each instance picks a random session number from 0 to 999998. It is written into lock
        /// files so that UnlockFile only deletes locks this session created.
        /// </summary>
        public ProjectOpenSave(frmMain mainForm)
        {
            _mainForm = mainForm;
            lockFileSessionID = cRandom.Next(0, 999999);
        }

        /// <summary>
        /// Asks about unsaved changes, shows an open dialog for project and backup files, and hands
        /// the chosen file to OpenProjectFile. Every path returns true, including a cancelled
        /// dialog or a failed open, so the caller learns nothing about success. A failure is
        /// reported through UI_HandleError together with curStatus, which names the step that was
        /// running.
        /// </summary>
        public bool OpenProjectFromFolder(string initialDirectory, frmMain mainForm)
        {
            // Cancel leaves before the file dialog is shown, and the current project stays as it
            // is.
            if (mainForm.SaveProjectPrompt() == DialogResult.Cancel)
            {
                return true;
            }

            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.InitialDirectory = initialDirectory;
                dialog.Title = "Open Project...";
                dialog.Filter = "VSP files (*.vsp)|*.vsp|Backup Files (*.vcbk)|*.vcbk;";
                dialog.FilterIndex = 1;
                dialog.RestoreDirectory = true;
                dialog.Multiselect = false;
                // Names the step in progress. The error handler receives it, so a failure report
                // says where the open stopped.
                string curStatus = "creating dialog";

                // Both an OK result and a file that passes the filter check are required. If the
                // check fails, nothing is opened and the method still returns true.
                if (dialog.ShowDialog(mainForm) == DialogResult.OK && IXRARIX.BaseDesigner.DesignerClasses.OpenFileDialogResultVerification.VerifyFileFilter(dialog))
                {
                    try
                    {
                        // Same deferral as in OpenProjectFile. Because of this early return, the
                        // current file is not unlocked here; the replayed open unlocks it later.
                        if (Project.Instance.AsyncManager != null && Project.Instance.AsyncManager.tasksRunning)
                        {
                            Project.Instance.AsyncManager.blockNewAsyncTasks = true;
                            OpenProjectFilePlaceholder task = new OpenProjectFilePlaceholder();
                            task.owner = this;
                            task.filename = dialog.FileName;
                            task.mainForm = mainForm;
                            task.isAutoSaveParam = false;
                            task.scratchDirectory = "";
                            Project.Instance.AsyncManager.RegisterPlaceholder(task);
                            return true;
                        }

                        curStatus = "unLocking current file";

                        // Releases this session's lock on the project that is open now, before
                        // anything new is loaded. OpenProjectFile later unlocks the same file
                        // again; the second call finds no lock file and does nothing.
                        LockCurrentFile(false);

                        if (string.IsNullOrEmpty(initialDirectory))
                        {
                            initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        }

                        curStatus = "Opening project file";

                        // Its return value is not used, because OpenProjectFile shows its own
                        // messages for refusals and failures.
                        OpenProjectFile(dialog.FileName, mainForm, false, "");
                    }
                    catch (Exception ex)
                    {
                        mainForm.UI_HandleError("Unable to open file", ex, curStatus);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reads only the layout units by taking project.xml out of the archive, matching its name
        /// in any letter case. If several entries match, only the first is extracted.
        /// </summary>
        public static Units.Length ReadFileUnits(string filename, string scratch)
        {
            // A random temp name inside the given scratch folder, so two reads of different
            // archives do not write to the same file.
            string xmlFileTemp = Path.Combine(scratch, Path.GetRandomFileName());

            using (var archive = ZipFile.OpenRead(filename))
            {
                // ZipArchiveEntry.Name is the last segment of the entry path, so a project.xml
                // stored in a subfolder of the archive matches as well. If no entry matches,
                // nothing is extracted, and doc.Load below throws because the temp file does not
                // exist.
                foreach (var entry in archive.Entries.Where(e => string.Equals(e.Name, "project.xml",StringComparison.OrdinalIgnoreCase)))
                {
                    entry.ExtractToFile(xmlFileTemp);
                    break;
                }
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(xmlFileTemp);
            // The descendant XPath finds a properties element at any depth under any project
            // element. The layoutunits value is cast straight to the enum, so any integer stored
            // there is passed on as it is.
            var ele = (XmlElement)doc.SelectSingleNode("//project//properties");
            return (Units.Length)XMLHelper.GetIntFromChildNode(ele, "layoutunits", 1);
        }

        /// <summary>
        /// Loads a project archive into the shared Project.Instance and rebuilds the UI around it.
        /// A normal open checks the file, its extension, its lock and the save prompt, then copies
        /// and extracts the archive into a new scratch folder. With isAutoSaveParam the caller has
        /// already filled scratchDirectory, so those checks, the copy and the extraction are
        /// skipped. A comparison file is loaded for the compare dashboard without lock checks or
        /// the recent-files list. It returns false when the open is refused or cancelled, and true
        /// when it finishes or is deferred.
        /// </summary>
        public bool OpenProjectFile(string fileName, frmMain mainForm, bool isAutoSaveParam, string scratchDirectory, bool creatingComparisonFile = false)
        {
            // The command in progress is cancelled first, even when the open is then deferred or
            // refused.
            if (mainForm.ActiveDesigner != null)
            {
                mainForm.ActiveDesigner.CancelCurrentCommand();
            }

            // While async tasks run, the open is deferred through a placeholder rather than run
            // now. isOpening and the disabled events mark the app as busy in the meantime, and the
            // return of true means "accepted", not "opened".
            if (Project.Instance.AsyncManager != null && Project.Instance.AsyncManager.tasksRunning)
            {
                Project.Instance.AsyncManager.blockNewAsyncTasks = true;
                OpenProjectFilePlaceholder task = new OpenProjectFilePlaceholder();
                task.owner = this;
                task.filename = fileName;
                task.mainForm = mainForm;
                task.isAutoSaveParam = isAutoSaveParam;
                task.scratchDirectory = scratchDirectory;
                task.creatingComparisonFile = creatingComparisonFile;
                Project.Instance.AsyncManager.RegisterPlaceholder(task);
                isOpening = true;
                mainForm.EnableEvents = false;
                return true;
            }

            try
            {

                // Events stay off for the whole load. The finally block turns them on again on
                // every path through this try, including the early refusals.
                mainForm.EnableEvents = false;

                if (mainForm.leftTabSideBar != null)
                {
                    // The Site Notes side tab is removed before the current project is replaced.
                    mainForm.leftTabSideBar.RemoveTab("Site Notes", false);
                }

                if (mainForm.ActiveDesigner != null &&
                    mainForm.ActiveDesigner.SmartRoomPanel != null && !mainForm.ActiveDesigner.SmartRoomPanel.IsDisposed)
                {
                    // An open smart-room panel is cancelled while the designer it belongs to still
                    // exists.
                    mainForm.ActiveDesigner.SmartRoomPanel.Cancel();
                }
                if (Project.Instance.RiserManager != null)
                {
                    // Clearing risers can mark the project dirty. The flag is restored so the save
                    // prompt below only asks about real user changes.
                    bool dirtyFlag = mainForm.isDirty;
                    Project.Instance.RiserManager.ClearAllRisers();
                    mainForm.isDirty = dirtyFlag;
                }
                
                // The save prompt runs after the current command and smart-room panel are
                // cancelled, so any pending edit is settled before the user is asked. Cancel
                // aborts the whole open and leaves the current project untouched.
                if (!string.IsNullOrEmpty(LastOpenFile))
                {
                    if (mainForm.SaveProjectPrompt() == DialogResult.Cancel)
                    {
                        // The comparison dashboard disabled its own events before asking for this
                        // open, so every early exit has to turn them back on.
                        if (creatingComparisonFile)
                        {
                            mainForm.fileCompareDashboard1.EnableEvents = true;
                        }
                        return false;
                    }
                }
                else if (mainForm.isDirty)
                {
                    if (mainForm.SaveProjectPrompt() == DialogResult.Cancel)
                    {
                        if (creatingComparisonFile)
                        {
                            mainForm.fileCompareDashboard1.EnableEvents = true;
                        }
                        return false;
                    }
                }

                // The active designer is switched back to the default scene before its project is
                // replaced.
                if (mainForm.ActiveDesigner != null && mainForm.ActiveDesigner.ViewManager != null)
                {
                    if (mainForm.ActiveDesigner.ViewManager.ActiveView != ViewModifier.Scenes.Default)
                    {
                        mainForm.ActiveDesigner.ViewManager.SetScene(ViewModifier.Scenes.Default, false);
                    }
                }

                // The prompt above settled the old project's changes, so the flag is cleared
                // before anything of the new project is loaded.
                mainForm.isDirty = false;
                // isRubyGenerFile marks the open of a ".vcbk" backup, and newFilename holds the
                // ".vsp" name it takes at the end. generatedFileLocked is set by HasFileLock when
                // the user opens a locked file anyway.
                bool isRubyGenerFile = false;
                string newFilename = null;
                bool generatedFileLocked = false;

                // The file checks, the lock prompt and the UI preparation apply only to a normal
                // open. Autosave recovery passes an empty file name and a scratch folder that is
                // already filled.
                if (!isAutoSaveParam)
                {
                    if (!System.IO.File.Exists(fileName))
                    {
                        ErrorHandler.ShowSimpleErrorBox(mainForm, $"File '{fileName}' does not exist.", "Open Project");
                        CancelOpen(mainForm, creatingComparisonFile);
                        return false;
                    }

                    // Both names are lower-cased before the test, so "Job.VSP" passes.
                    // projectExtension itself is compared as it is given.
                    if (!fileName.ToLower().EndsWith(mainForm.projectExtension) && !fileName.ToLower().EndsWith(".vcbk"))
                    {
                        ErrorHandler.ShowSimpleErrorBox(mainForm, "File extension not supported.", "Open Project");
                        CancelOpen(mainForm, creatingComparisonFile);
                        return false;
                    }

                    // Comparison files are opened read-only as far as locks go: no lock check
                    // here, and no lock is taken after loading.
                    if (!creatingComparisonFile)
                    {
                        // A refused lock returns here before the form is disabled or set busy, so
                        // no CancelOpen is needed. The finally block still turns events back on.
                        if (HasFileLock(fileName, ref generatedFileLocked))
                        {
                            if (creatingComparisonFile)
                            {
                                mainForm.fileCompareDashboard1.EnableEvents = true;
                            }
                            return false;
                        }
                    }

                    // Backups are kept out of the recent-files list below through isRubyGenerFile.
                    if (fileName.ToLower().EndsWith(".vcbk"))
                    {
                        isRubyGenerFile = true;
                        // A ".vcbk" backup opens as if it were a ".vsp" next to it. If that name
                        // is already taken, a free duplicate name is used so the backup never
                        // overwrites an existing project. The file name is switched over only
                        // after loading, near the end of the open.
                        newFilename = fileName.Replace(".vcbk", ".vsp");
                        if (System.IO.File.Exists(newFilename))
                        {
                            FileInfo existingFile = new FileInfo(newFilename);
                            newFilename = Path.Combine(existingFile.Directory.ToString(), FileIO.FindAvailableDuplicateFileName(existingFile));
                        }
                    }

                    if (mainForm.ActiveDesigner != null && mainForm.ActiveDesigner.UndoRedo != null)
                    {
                        // Undo history refers to the project being closed, so it is cleared and
                        // the undo button is turned off before loading.
                        mainForm.ActiveDesigner.UndoRedo.ClearAllHistory();
                        mainForm.UI_UISetUndo(false, null, false, null);
                    }

                    // The active designer is nulled only while the backstage hides, so hiding it
                    // does not act on the designer that is about to be replaced, and then it is
                    // put back.
                    var previousDesigner = mainForm.ActiveDesigner;
                    mainForm.ActiveDesigner = null;
                    mainForm.HideBackStage();
                    mainForm.ActiveDesigner = previousDesigner;
                    
                    // From here the busy state and the splash progress are shown. CancelOpen or
                    // the end of the open turns the busy state off.
                    mainForm.ShowUIBusy(true, false);

                    UpdateStatus("Loading Project...", 5, 100);
                    mainForm.UpdateProgressBar(true, 5, 100);

                    // Autosave and the save reminder are stopped for the load. They start again at
                    // the end of the open, or in CancelOpen when a project was already open.
                    _mainForm.autoSaveTimer.Enabled = false;
                    _mainForm.tmrNagToSave.Enabled = false;
                }

                // Only when a project is already loaded: its updates are sent unless it came from
                // a templates folder, its OpenGL thread is asked to stop, and its layout
                // notifications are cancelled.
                if (hasOpenFile)
                {
                    //close and release project resources
                    if (!IsThisATemplate(LastOpenFile))
                    {
                        mainForm.AppState.SendProjectUpdates();
                    }

                    // Only a flag for the OpenGL thread to read; nothing here waits for the thread
                    // to stop.
                    Project.Instance.KillOpenGLThread = true;

                    UpdateStatus("Unloading current project...", 7, 100);

                    mainForm.layoutForm?.UI?.CancelNotifications();
                }

                #region Open project

                // The main form stays disabled from here until the project explorer is rebuilt.
                // Every failure path afterwards has to go through CancelOpen, which turns it back
                // on.
                mainForm.Enabled = false;

                // LastOpenFile still names the file that is being left, since it changes to the
                // new project only near the end, so this removes the lock on the old file. A
                // comparison open leaves that lock alone, because the user's project stays the one
                // in use.
                if (!creatingComparisonFile)
                {
                    LockCurrentFile(false);
                }

                //Add file to MRU list
                if (System.IO.File.Exists(fileName) && !isAutoSaveParam && !isRubyGenerFile && !creatingComparisonFile)
                {
                    RecentFilesAndPlaces.AddFileToMRU(fileName, mainForm);
                    RecentFilesAndPlaces.FillRecentsUI(mainForm);
                    mainForm.SaveSettings();
                }
                // From here isOpening marks the load itself, and AutoSaveFile does nothing until
                // it is cleared after the designers are read.
                isBusy = true;
                isOpening = true;

                //Clear Counters
                pageCount = 0;
                maxSteps = 10;
                currentCount = 0;

                //build new project.  Since we read data right into the active project instance, must rebuild
                //first.
                _mainForm = mainForm;
                // A file under any templates folder, common or user, is loaded as a template. Its
                // file name is emptied below, NewProject gives it a new identity after loading,
                // and it is not locked.
                isTemplate = false;
                if (IsThisATemplate(fileName) || IsThisACommonTemplate(fileName))
                {
                    isTemplate = true;
                }
                

                mainForm.RebuildProjectInstance();
                // The fresh instance gets the path at once. It may be changed below for a locked
                // file, a template, an autosave recovery or a backup.
                Project.Instance.Properties.FileName = fileName;

                // The user chose to open a file locked by someone else, so this session works
                // under a free duplicate name. It then never writes to, or locks, the original
                // file.
                if (generatedFileLocked)
                {
                    FileInfo existingFile = new FileInfo(fileName);
                    Project.Instance.Properties.FileName = Path.Combine(existingFile.DirectoryName, FileIO.FindAvailableDuplicateFileName(existingFile));
                }

                if (!isAutoSaveParam)
                {
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        if (string.IsNullOrEmpty(Project.Instance.Properties.Title))
                        {
                            Project.Instance.Properties.Title = System.IO.Path.GetFileNameWithoutExtension(fileName);
                        }

                        // A template keeps no file name, so its first save goes through the Save
                        // As dialog instead of writing into the templates folder.
                        if (isTemplate)
                        {
                            Project.Instance.Properties.FileName = "";
                        }
                    }

                    //get scratch directory
                    projectID = GetTempDirectoryName(fileName) + "_" + System.IO.Path.GetRandomFileName();

                    scratchDirectory = mainForm.CommonApplicationPath + "OpenProjects\\" + projectID + "\\";
                }
                
                // Every project path is built on the scratch folder by plain string joining, which
                // works only because scratchDirectory ends in a backslash. In autosave recovery
                // this is the folder the caller supplied.
                Project.Instance.Properties.ProjectDataPath = scratchDirectory;
                Project.Instance.Properties.ProjectProductsPath = Project.Instance.Properties.ProjectDataPath + "products\\";
                // The temp path is the shared Scratch folder of the application, unlike the
                // per-open data path above.
                Project.Instance.Properties.ProjectTempPath = mainForm.CommonApplicationPath + "Scratch\\";
                Project.Instance.Properties.ProjectSubmittalPath = Project.Instance.Properties.ProjectDataPath + "Submittals\\";

                UpdateStatus("Copying...", 9, 100);
                
                // Stays empty for autosave recovery; the delete near the end is guarded by the
                // same flag.
                string localCopyFileName = "";
                if (!isAutoSaveParam)
                {
                    //copy locally
                    localCopyFileName = System.IO.Path.Combine(Project.Instance.Properties.ProjectTempPath, Path.GetFileName(fileName));
                    // The archive is copied into the shared Scratch folder, and extraction reads
                    // this local copy, not the user's file.
                    FileIO.CopyFile(fileName, localCopyFileName);

                    //clean folder
                    UpdateStatus("Extracting...", 12, 100);
                    // A leftover folder with the same name would make ExtractToDirectory fail on
                    // existing files, so it is cleared first. A failed delete is only logged.
                    if (Directory.Exists(scratchDirectory))
                    {
                        try
                        {
                            Directory.Delete(scratchDirectory, true);
                        }
                        catch (Exception ex)
                        {
                            mainForm.UI_HandleSilentErrorLog("Could not delete an existing open projects directory", ex);                            
                        }
                    }



                    //rebuild folder on extract
                    try
                    {
                        // The scratch folder and its Scratch subfolder must both exist before
                        // extraction. If either cannot be made, the open is abandoned through
                        // CancelOpen.
                        FileIO.CreateAndValidateDirectory(scratchDirectory);
                        FileIO.CreateAndValidateDirectory(scratchDirectory + "Scratch\\");
                    }
                    catch (Exception ex)
                    {
                        mainForm.UI_HandleError("Cannot open Project.", ex, "");
                        CancelOpen(mainForm, creatingComparisonFile);
                        return false;
                    }

                    //extract
                    try
                    {
                        // The handlers below are ordered from specific to general. FileNotFound,
                        // PathTooLong and DirectoryNotFound derive from IOException, and
                        // ArgumentNullException derives from ArgumentException, so each must come
                        // before its base type to reach its own message.
                        UpdateStatus("Extracting...", 15, 100);
                        //解压VSP文件
                        ZipFile.ExtractToDirectory(localCopyFileName, scratchDirectory);
                    }
                    catch (FileNotFoundException ex)
                    {
                        // Each typed handler closes the splash first so its message box is
                        // visible, then logs the exception type name and cancels the open.
                        SplashScreen.CloseSplashScreen();
                        mainForm.UI.ShowMessageBox("Cannot open Project", "The project file could not be found.",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        mainForm.UI.SilentlyLogError("Cannot open Project.", ex, "System.IO.FileNotFoundException");
                        CancelOpen(mainForm, creatingComparisonFile);
                        return false;
                    }
                    catch (PathTooLongException ex)
                    {
                        SplashScreen.CloseSplashScreen();
                        mainForm.UI.ShowMessageBox("Cannot open Project", "The file name provided is too long.",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        mainForm.UI.SilentlyLogError("Cannot open Project.", ex, "System.IO.PathTooLongException");
                        CancelOpen(mainForm, creatingComparisonFile);
                        return false;
                    }
                    catch (DirectoryNotFoundException ex)
                    {
                        SplashScreen.CloseSplashScreen();
                        mainForm.UI.ShowMessageBox("Cannot open Project", "The folder for the file cannot be found.",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        mainForm.UI.SilentlyLogError("Cannot open Project.", ex, "System.IO.DirectoryNotFoundException");
                        CancelOpen(mainForm, creatingComparisonFile);
                        return false;
                    }
                    catch (IOException ex)
                    {
                        SplashScreen.CloseSplashScreen();
                        mainForm.UI.ShowMessageBox("Cannot open Project", "The project file is corrupted and cannot be opened.",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        mainForm.UI.SilentlyLogError("Cannot open Project.", ex, "System.IO.IOException");
                        CancelOpen(mainForm, creatingComparisonFile);
                        return false;
                    }
                    catch (InvalidDataException ex)
                    {
                        SplashScreen.CloseSplashScreen();
                        mainForm.UI.ShowMessageBox("Cannot open Project", "The project file is corrupted and cannot be opened.",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        mainForm.UI.SilentlyLogError("Cannot open Project.", ex, "System.IO.InvalidDataException");
                        CancelOpen(mainForm, creatingComparisonFile);
                        return false;
                    }
                    catch (NotSupportedException ex)
                    {
                        SplashScreen.CloseSplashScreen();
                        mainForm.UI.ShowMessageBox("Cannot open Project", "The project file is corrupted and cannot be opened.",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        mainForm.UI.SilentlyLogError("Cannot open Project.", ex, "System.NotSupportedException");
                        CancelOpen(mainForm, creatingComparisonFile);
                        return false;
                    }
                    catch (ArgumentNullException ex)
                    {
                        SplashScreen.CloseSplashScreen();
                        mainForm.UI.ShowMessageBox("Cannot open Project", "The file name provided is not valid.",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        mainForm.UI.SilentlyLogError("Cannot open Project.", ex, "System.ArgumentNullException");
                        CancelOpen(mainForm, creatingComparisonFile);
                        return false;
                    }
                    catch (ArgumentException ex)
                    {
                        SplashScreen.CloseSplashScreen();
                        mainForm.UI.ShowMessageBox("Cannot open Project", "The file name provided is not valid.",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        mainForm.UI.SilentlyLogError("Cannot open Project.", ex, "System.ArgumentException");
                        CancelOpen(mainForm, creatingComparisonFile);
                        return false;
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        SplashScreen.CloseSplashScreen();
                        mainForm.UI.ShowMessageBox("Cannot open Project", "Visual Controls was denied access to the file.",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        mainForm.UI.SilentlyLogError("Cannot open Project.", ex, "System.UnauthorizedAccessException");
                        CancelOpen(mainForm, creatingComparisonFile);
                        return false;
                    }
                    catch (Exception ex)
                    {
                        // Any other exception goes to the general error handler, without a message
                        // of its own.
                        mainForm.UI_HandleError("Cannot open Project.", ex, "");
                        CancelOpen(mainForm, creatingComparisonFile);
                        return false;
                    }
                }

                // Reset so that the first layout read in this open becomes the selected page.
                layoutCount = 0;

                //read project node
                UpdateStatus("Create Project...", 20, 100);
                XmlDocument doc = new XmlDocument();
                XmlElement ele = null;
                // Read from the scratch folder by name. After recovery this is the autosave copy
                // the caller supplied.
                doc.Load(scratchDirectory + "Project.xml");
                // The descendant XPath does not require properties to be a direct child of the
                // root.
                ele = (XmlElement)doc.SelectSingleNode("//project//properties");

                if (Project.Instance.Properties == null)
                {
                    Project.Instance.Properties = new ProjectProperties();
                }

                string savedFilename = XMLHelper.GetStringFromChildNode(ele, "filename");
                // An autosaved project.xml records the real project path. Any value over five
                // characters takes the place of the empty file name that recovery passes in.
                if (isAutoSaveParam && savedFilename.Length > 5)
                {
                    fileName = savedFilename;
                    Project.Instance.Properties.FileName = savedFilename;
                }

                // The stored level is kept in compat and copied into the properties once
                // everything else has been read.
                int compat = XMLHelper.GetIntFromChildNode(ele, "compatibility");
                // Files written with a newer compatibility level than this build knows are refused
                // before anything else is loaded. Saving always writes currentCompatibility.
                if (compat > currentCompatibility)
                {
                    // CancelOpen runs before the message, so the form is enabled and the busy
                    // state is cleared. When no project was open before, CancelOpen has already
                    // created an empty one by the time the message appears.
                    CancelOpen(mainForm, creatingComparisonFile);
                    SplashScreen.CloseSplashScreen();
                    Project.Instance.UI.ShowMessageBox("Cannot open project", "This project is newer than your " +
                                                                              "current version of " + frmMain.ProgramaDataFolderName + "." +
                                                                              "\r\n" +
                                                                              "Download the latest version to open this Project.",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    return false;
                }

                Project.Instance.Properties.CloudID = XMLHelper.GetIntFromChildNode(ele, "cloudid");
                // A cloud ID of 0 means none was stored, so a new one is made rather than sharing
                // 0 between projects.
                if (Project.Instance.Properties.CloudID == 0)
                {
                    Project.Instance.CreateNewCloudID();
                }
                Project.Instance.Properties.AtomicID = XMLHelper.GetIntFromChildNode(ele, "atomicID");
                Project.Instance.Properties.Title = XMLHelper.GetStringFromChildNode(ele, "title");
                Project.Instance.Properties.Company = XMLHelper.GetStringFromChildNode(ele, "company");
                Project.Instance.Properties.AgencyNumber = XMLHelper.GetStringFromChildNode(ele, "agencynumber");
                Project.Instance.Properties.Summary = XMLHelper.GetStringFromChildNode(ele, "summary");
                Project.Instance.Properties.CreatedBy = XMLHelper.GetStringFromChildNode(ele, "createdby");
                Project.Instance.Properties.Created = XMLHelper.GetDateFromChildNode(ele, "created");
                Project.Instance.Properties.Modified = XMLHelper.GetDateFromChildNode(ele, "modified");
                // The single-field location from older files is not stored directly.
                // ConvertOldLocation receives it only after street, city, state and zip have been
                // read, so it sees both the old value and the split address fields.
                string location = XMLHelper.GetStringFromChildNode(ele, "location");
                Project.Instance.Properties.Street = XMLHelper.GetStringFromChildNode(ele, "street");
                Project.Instance.Properties.City = XMLHelper.GetStringFromChildNode(ele, "city");
                Project.Instance.Properties.State = XMLHelper.GetStringFromChildNode(ele, "state");
                Project.Instance.Properties.Zip = XMLHelper.GetStringFromChildNode(ele, "zip");
                Project.Instance.Properties.ConvertOldLocation(location);
                Project.Instance.Properties.ProjectNumber = XMLHelper.GetStringFromChildNode(ele, "projectnumber");
                // A missing startingid node reads as 1, the same value a blank save writes.
                Project.Instance.Properties.StartingID = XMLHelper.GetIntFromChildNode(ele, "startingid", 1);
                Project.Instance.Properties.PreparedFor = XMLHelper.GetStringFromChildNode(ele, "preparedfor");
                Project.Instance.Properties.ProjectCeilingHeight = XMLHelper.GetDoubleFromChildNode(ele, "projectceilingheight");
                // A stored ceiling height of zero or less is treated as missing and replaced by
                // 10.
                if (Project.Instance.Properties.ProjectCeilingHeight <= 0)
                {
                    Project.Instance.Properties.ProjectCeilingHeight = 10;
                }
                Project.Instance.Properties.ProjectCodeType = XMLHelper.GetStringFromChildNode(ele, "projectcodetype");
                Project.Instance.Properties.ProjectLogoFile = XMLHelper.GetStringFromChildNode(ele, "projectlogofile");
                Project.Instance.Properties.TitleBlockFile = XMLHelper.GetStringFromChildNode(ele, "titleblockfile");
                //validate creator before project open
                if (string.IsNullOrEmpty(Project.Instance.Properties.CreatedBy))
                {
                    // A file without a creator takes the current user's preferred name, or the
                    // user name when no preferred name is set.
                    if (!string.IsNullOrEmpty(mainForm.settings.User.PreferedName))
                    {
                        Project.Instance.Properties.CreatedBy = mainForm.settings.User.PreferedName;
                    }
                    else
                    {
                        Project.Instance.Properties.CreatedBy = mainForm.settings.User.UserName;
                    }
                }

                // Both GUIDs are read exactly as saved. SaveProjectFile writes them back under the
                // same element names.
                Project.Instance.Properties.LANVATIASiteGuid = XMLHelper.GetGuidFromChildNode(ele, "soasiteguid");
                Project.Instance.Properties.LANVATIAProjectGuid = XMLHelper.GetGuidFromChildNode(ele, "soaprojectguid");


                // The default of 1 applies when layoutunits is absent; ReadFileUnits uses the same
                // default.
                Project.Instance.Units.LayoutUnits = (Units.Length)XMLHelper.GetIntFromChildNode(ele, "layoutunits", 1);

                // The read-only flag is checked when saving: SaveProjectFile refuses unless the
                // network user ID matches CurrentUser.
                Project.Instance.Properties.ReadOnly = XMLHelper.GetBoolFromChildNode(ele, "readonly");
                Project.Instance.Properties.SyncTitleBlocks = XMLHelper.GetBoolFromChildNode(ele, "synctitleblocks");

                Project.Instance.Properties.SyncTitleBlocks = true;

                // The version is parsed after loading, and files from old builds get switch labels
                // turned on in their layouts.
                Project.Instance.Properties.LastSavedApplicationVersion = XMLHelper.GetStringFromChildNode(ele, "lastsavedapplicationversion");

                Project.Instance.Properties.InitialTemplateFilename = XMLHelper.GetStringFromChildNode(ele, "initialtemplatefilename");
                
                Project.Instance.Properties.Compatibility = compat;
                // activeTime is stored in minutes. It is applied only after loading, and never for
                // templates.
                var savedTime = XMLHelper.GetIntFromChildNode(ele, "activeTime");
                Project.Instance.ActiveTime.ReadUserTimes(XMLHelper.GetChildNode(ele, "userTime"));
                
                //Open designer to this page initially
                selectedPageID = XMLHelper.GetIntFromChildNode(ele, "selecteddesigner");

                // The next six values have defaults for missing nodes: a page size of "ARCH E" and
                // 10 columns, with roomless and SSI risers included and unconnected SSI risers
                // left out. The range checks below then replace values that are too small.
                Project.Instance.Properties.AutogenerateRisers = XMLHelper.GetBoolFromChildNode(ele, "autogeneraterisers");
                Project.Instance.Properties.RiserPageSize = XMLHelper.GetStringFromChildNode(ele, "riserpagesize", "ARCH E");
                Project.Instance.Properties.RiserMaxCols = XMLHelper.GetIntFromChildNode(ele, "risermaxcols", 10);
                Project.Instance.Properties.RiserMaxRows = XMLHelper.GetIntFromChildNode(ele, "risermaxrows");
                Project.Instance.Properties.RiserMaxNetRows = XMLHelper.GetIntFromChildNode(ele, "risermaxnetrows");
                // The true defaults mean files written before these options existed include
                // roomless and SSI risers.
                Project.Instance.Properties.IncludeRoomlessRisers = XMLHelper.GetBoolFromChildNode(ele, "includeroomlessrisers", true);
                Project.Instance.Properties.IncludeSSIRisers = XMLHelper.GetBoolFromChildNode(ele, "includessirisers", true);
                Project.Instance.Properties.IncludeUnconnectedSSIRisers = XMLHelper.GetBoolFromChildNode(ele, "includeunconnectedssirisers");

                // Riser limits under 4 count as unset. Columns fall back to 10, rows to the riser
                // manager's maxima for control and network risers.
                if (Project.Instance.Properties.RiserMaxCols < 4)
                {
                    Project.Instance.Properties.RiserMaxCols = 10;
                }

                if (Project.Instance.Properties.RiserMaxRows < 4)
                {
                    Project.Instance.Properties.RiserMaxRows = R2Manager.GetMaxRows(R2Identifier.RiserTypes.Control);
                }

                if (Project.Instance.Properties.RiserMaxNetRows < 4)
                {
                    Project.Instance.Properties.RiserMaxNetRows = R2Manager.GetMaxRows(R2Identifier.RiserTypes.Network);
                }

                // A page size not found among the known imperial sizes falls back to "ARCH E".
                if (!ApplicationSettings.ImperialSizes.ContainsKey(Project.Instance.Properties.RiserPageSize))
                {
                    Project.Instance.Properties.RiserPageSize = "ARCH E";
                }

                // The list is rebuilt from nothing on every open. A missing node leaves wireTypes
                // null, which skips the loop and leads straight to the defaults.
                var wireTypes = XMLHelper.GetStringListFromChildNode(ele, "includedriserwiretypes");
                Project.Instance.Properties.IncludedRiserWireTypes = new List<WireConnectionRule.ConnectionWire>();
                if (wireTypes != null)
                {
                    // Wire type names are matched exactly against enum names. Unknown names are
                    // dropped, and if none survive the four default wire types are used.
                    foreach (string s in wireTypes)
                    {
                        foreach (var e in Enum.GetValues(typeof(WireConnectionRule.ConnectionWire)))
                        {
                            if (e.ToString() == s)
                            {
                                Project.Instance.Properties.IncludedRiserWireTypes.Add((WireConnectionRule.ConnectionWire) e);
                                break;
                            }
                        }
                    }
                }

                if (Project.Instance.Properties.IncludedRiserWireTypes.Count <= 0)
                {
                    Project.Instance.Properties.IncludedRiserWireTypes.Add(WireConnectionRule.ConnectionWire.LowVoltage);
                    Project.Instance.Properties.IncludedRiserWireTypes.Add(WireConnectionRule.ConnectionWire.CAT5Ethernet);
                    Project.Instance.Properties.IncludedRiserWireTypes.Add(WireConnectionRule.ConnectionWire.CAT5);
                    Project.Instance.Properties.IncludedRiserWireTypes.Add(WireConnectionRule.ConnectionWire.A4);
                }


                //read versioning
                var versioningEle = (XmlElement)doc.SelectSingleNode("project/versioning");
                // The path is taken from the document node, so it matches only a versioning
                // element directly under the root project element. When there is none, every
                // component is taken to be at this build's current version.
                var versioning = new ProjectProperties.FileVersioning();
                if (versioningEle != null)
                {
                    versioning.Project = XMLHelper.GetIntFromChildNode(versioningEle, "project");
                    versioning.Layout = XMLHelper.GetIntFromChildNode(versioningEle, "layout");
                    versioning.Print = XMLHelper.GetIntFromChildNode(versioningEle, "print");
                    versioning.Riser = XMLHelper.GetIntFromChildNode(versioningEle, "riser");
                    versioning.EntityManager = XMLHelper.GetIntFromChildNode(versioningEle, "entitymanager");
                    versioning.ProductManager = XMLHelper.GetIntFromChildNode(versioningEle, "productmanager");
                    versioning.ZoneManager = XMLHelper.GetIntFromChildNode(versioningEle, "zonemanager");
                    versioning.ConnectionManager = XMLHelper.GetIntFromChildNode(versioningEle, "connectionmanager");
                }
                else
                {
                    versioning.Project = Project.Instance.CurrentVersion;
                    versioning.Layout = LayoutDesigner.CurrentVersion;
                    versioning.Riser = RiserDesigner.CurrentVersion;
                    versioning.Print = IXRARIX.PrintPageDesigner.PrintDesigner.CurrentVersion;
                    versioning.EntityManager = IXRARIX.BaseDesigner.EntityManager.EntityManager.CurrentVersion;
                    versioning.ProductManager = IXRARIX.Project.ProductManager.CurrentVersion;
                    versioning.ZoneManager = ZoneController.CurrentVersion;
                    versioning.ConnectionManager = IXRARIX.BaseDesigner.Information.Connection.CurrentVersion;
                }

                Project.Instance.Properties.Versioning = versioning;

                // OpenProject needs Properties, including Versioning, filled in first, because the
                // managers it loads read those values.
                Project.Instance.OpenProject(scratchDirectory, isTemplate, "");

                // The products side panel holds its own reference to the favourites manager, so it
                // is pointed at the new project's one. If the tab is missing or of another type,
                // nothing changes.
                var designerTabControl = _mainForm.leftTabSideBar.GetTabControl("Products") as IXRARIX.BaseDesigner.SidePanels.BaseToolBoxPanel;
                if (designerTabControl != null)
                {
                    designerTabControl.favManager = Project.Instance.FavManager;
                }

                //Open DesignData nodes
                var printNode = XMLHelper.GetChildNode(ele, "printsettings");
                // SaveProjectFile appends the default print settings inside the properties
                // element, which is where they are read back from.
                Project.Instance.settings.DefaultPrintSettings.FromXMLNode(printNode);

                if (!isAutoSaveParam)
                {
                    // Skipped for autosave recovery, which loads from a folder that was already
                    // prepared.
                    OpenTitleBlock(scratchDirectory);
                }

                // From here ele refers to the designs element, which holds one child per folder.
                ele = (XmlElement)doc.SelectSingleNode("//project//designs");
                // The progress bar steps through at most 70 percent. For example, 4 designs give
                // maxSteps 7 and progInc 10, so AddSpace reports 10, 20 and so on. A designs node
                // with no children gives maxSteps -1 and a negative progInc.
                maxSteps = ele.ChildNodes.Count * 2 - 1;
                progInc = 70 / (maxSteps);

                // The designer dictionary starts empty and is filled by AddSpace. Design nodes are
                // read in two passes, non-print folders first and print folders second, whatever
                // their order in the file.
                Project.Instance.DesignerData = new Dictionary<int, BaseDesignerData>();
                //Open all NON-PRINT PAGE designers...
                foreach (XmlNode node in ele.ChildNodes)
                {
                    XmlNode propertiesNode = XMLHelper.GetChildNode(node, "properties");

                    if (!XMLHelper.GetBoolFromChildNode(propertiesNode, "isprintpacket"))
                        AddSpace(node, propertiesNode, isTemplate);
                    // pageCount goes up for every node in both passes, so it ends at twice the
                    // number of designs.
                    pageCount++;
                }
                //Open all PRINT PAGE designers...
                foreach (XmlNode node in ele.ChildNodes)
                {
                    XmlNode propertiesNode = XMLHelper.GetChildNode(node, "properties");

                    if (XMLHelper.GetBoolFromChildNode(propertiesNode, "isprintpacket"))
                        AddSpace(node, propertiesNode, isTemplate);
                    pageCount++;
                }

                // The designer ID manager is set up only after both passes, once every designer ID
                // in the file is known.
                Project.Instance.InitializeDesignerIDMgr();
                
                //for backward compatability we need to switch over to the new 3-printpacket design
                TransistionToThreePrintPackets();

                // The fixed folder order is Supplemental at 0, Designs at 1 and Risers at 2. A
                // missing folder is recreated and moved into its slot, and the gap is logged.
                if (Project.Instance.Designs.FirstOrDefault(x=> x.Title == "Supplemental") == null)
                {
                    mainForm.UI.SilentlyLogError("Project was missing Supplemental print page folder", new Exception("Missing Supplemental Folder"), "Project Open");
                    // The folder is removed from wherever AddDesign placed it and inserted at its
                    // fixed position.
                    var newFolder = Project.Instance.AddDesign("Supplemental", 0);
                    newFolder.isPrintPacket = true;
                    Project.Instance.Designs.Remove(newFolder);
                    Project.Instance.Designs.Insert(0, newFolder);
                    
                }

                // Every print folder whose title starts with "design" counts. Duplicates are
                // merged into the first one, keeping its page order and adding only IDs it does
                // not already have.
                var things = (Project.Instance.Designs.Where(x=>x.Title.ToLowerInvariant().StartsWith("design") && x.isPrintPacket));
                var designFolders = things.ToArray();
                if (designFolders.Length == 0)
                {
                    mainForm.UI.SilentlyLogError("Project was missing Designs print page folder", new Exception("Missing Designs Folder"), "Project Open");
                    var newFolder = Project.Instance.AddDesign("Designs", 0);
                    newFolder.isPrintPacket = true;
                    Project.Instance.Designs.Remove(newFolder);
                    Project.Instance.Designs.Insert(1, newFolder);
                }
                else if (designFolders.Length > 1)
                {
                    // The first matching folder in list order is kept, and the others are merged
                    // into it and removed.
                    var mainFolder = designFolders[0];

                    for (int i = 1; i < designFolders.Length; ++i)
                    {
                        foreach (var id in designFolders[i].DesignerDataIDs)
                        {
                            if (!mainFolder.DesignerDataIDs.Contains(id))
                            {
                                mainFolder.DesignerDataIDs.Add(id);
                            }
                        }

                        Project.Instance.Designs.Remove(designFolders[i]);
                    }
                }
                // Index 2 is in range because the blocks above leave at least a Supplemental
                // folder and one design folder in the list.
                if (Project.Instance.Designs.FirstOrDefault(x => x.Title == "Risers") == null)
                {
                    mainForm.UI.SilentlyLogError("Project was missing Risers print page folder", new Exception("Missing Risers Folder"), "Project Open");
                    var newFolder = Project.Instance.AddDesign("Risers", 0);
                    newFolder.isPrintPacket = true;
                    Project.Instance.Designs.Remove(newFolder);
                    Project.Instance.Designs.Insert(2, newFolder);
                }
                // Files whose saved version has each of its four parts at or below the limits
                // checked here get switch labels turned on in every layout. A version string that
                // does not parse skips this step.
                System.Version version = null;
                if (System.Version.TryParse(Project.Instance.Properties.LastSavedApplicationVersion, out version))
                {
                    if (version.Major <= 1 && version.Minor <= 10 && version.Build <= 1 && version.Revision <= 30)
                    {
                        foreach (var o in Project.Instance.DesignerData.Values)
                        {
                            if (o != null && o.KindOfDesigner == BaseDesignerData.Kind.Layout)
                            {
                                if (o.EntMgr != null)
                                {
                                    o.EntMgr.ShowSwitchLabels = true;
                                }
                            }
                        }
                    }
                }

                Project.Instance.CleanupBadImageFrames();
                Project.Instance.OpenSOOManager(scratchDirectory);

                // A template is loaded like a project and then reset by NewProject, which gives it
                // a fresh cloud ID and new GUIDs. Its revisions file is removed, so the new
                // project starts without the template's revision history.
                if (isTemplate)
                {
                    NewProject(mainForm);
                    // Set after NewProject, so the new project records which template it came
                    // from.
                    Project.Instance.Properties.InitialTemplateFilename = fileName;

                    try
                    {
                        // File.Delete does not throw when the file is missing, and any other
                        // failure is ignored, so a template without revisions opens normally.
                        File.Delete(Project.Instance.Properties.ProjectDataPath + "Revisions.xml");
                    }
                    catch (Exception ex)
                    {
                        //swallow it
                    }
                }
                else
                {
                    // Only a real project becomes the last project and folder in settings.
                    isTemplate = false;
                    mainForm.settings.LastProjectFile = fileName;
                    mainForm.settings.LastProjectFolder = Path.GetDirectoryName(fileName);
                }


                // The dashboard, global layers, symbol styles, corrections and zone labels are set
                // up from the newly loaded instance and the same scratch folder.
                mainForm.projectDashboard1.InitProjectDashBoard();
                Project.Instance.OpenGlobalLayers(scratchDirectory);

                Project.Instance.EnforceSymbolStyleSettings();

                Project.Instance.OpenCorrectionsManager(scratchDirectory);

                Project.Instance.ZoneManager.InitializeZoneLabels();

                #endregion

                // Loading of data is done here. The steps below work on the loaded project and the
                // UI.
                isOpening = false;
                #region Finalize the open
                UpdateStatus("Finalize Project...", 90, 100);

                // Any print page holding an old riser item is unlocked and renamed "<name> Old",
                // or "<name> Old (2)", "(3)" and so on if that name is taken, so the saved file
                // keeps the converted page beside the new ones.
                bool oldRiserPagesFound = false;
                foreach (PrintDesignerData data in Project.Instance.GetPrintDesignerData())
                {
                    if (data != null)
                    {
                        bool hasRisers = false;
                        // The item list is copied first because Update may change the collection
                        // while it is being walked.
                        foreach (var item in data.PageItems.ItemList.ToArray())
                        {
                            var riser = item as RiserPageItem;
                            if (riser != null)
                            {
                                if (riser != null)
                                {
                                    riser.Update();
                                    oldRiserPagesFound = true;
                                    hasRisers = true;
                                }
                            }
                        }

                        if (hasRisers)
                        {
                            data.UnlockedPage = true;
                            var oldName = data.Name + " Old";
                            // n starts at 2 because the plain " Old" name counts as the first.
                            int n = 2;
                            while (Project.Instance.GetPrintDesignerData().FirstOrDefault(x => x.Name == oldName) != null)
                            {
                                oldName = $"{data.Name} Old ({n})";
                                ++n;
                            }

                            data.Name = oldName;
                        }
                    
                    }
                }

                Project.Instance.ProductSchedule.PanelMgr.RemoveBadPanelSchedules();

                // The count is taken now and shown to the user only after the designer is active,
                // near the end of the open.
                int missingProducts = CheckForMissingProducts();

                Project.Instance.SymGroupManager.FixCorruptedGroups();
                
                //Fill TabStrip
                mainForm.tabStrip1.Tabs.Clear();

                //populate project explorer
                UpdateStatus("Building Project Explorer...", 93, 100);
                // The explorer is rebuilt for the new project.
                mainForm.projectExplorer1.OpenProjectExplorer(mainForm);
                // On start-up the form may not be shown yet. It has to be visible before a
                // designer is activated in it.
                if (mainForm.Visible == false)
                {
                    Application.DoEvents();
                    mainForm.Show();
                }

                // The main form, disabled before the scratch folder was prepared, is enabled again
                // only once the explorer exists.
                mainForm.Enabled = true;

                UpdateStatus("Checking Symbols...", 96, 100);
                // DoubleCheckSymbolStyle runs here, before the first designer is active.
                // FixBadSymbolStyles runs as the very last step, once risers are generated.
                DoubleCheckSymbolStyle();

                IXRARIX.BaseDesigner.Drawing.SensorPoint.LoadCoveragePatterns();

                UpdateStatus("Activating Designer...", 98, 100);
                
                // The first layout designer data is activated. With no layouts, FirstOrDefault
                // passes null.
                mainForm.projectExplorer1.ActivateDesignerForData(Project.Instance.GetLayoutDesignerData().FirstOrDefault());

                Project.Instance.FixCorruptedLayers();

                // With autogeneration on, all risers are rebuilt; otherwise only the special-case
                // block definitions are created.
                if (Project.Instance.Properties.AutogenerateRisers)
                {
                    Project.Instance.RiserManager.GenerateAllRisers();
                }
                else
                {
                    Project.Instance.RiserManager.GenerateSpecialCaseBlockDefs();
                }

                UpdateStatus("Complete!", 100, 100);

                // The new name is applied only after loading so that the backup file itself is
                // what gets read. LastOpenFile, and with it the lock, then points at the new .vsp.
                if (isRubyGenerFile)
                {
                    fileName = newFilename;
                    Project.Instance.Properties.FileName = fileName;
                }

                mainForm.ShowUIBusy(false, false);

                #endregion

                // LastOpenFile is set before locking because LockCurrentFile locks whatever
                // LastOpenFile names. Templates are never locked.
                LastOpenFile = Project.Instance.Properties.FileName;
                // A fresh open has no autosave copy yet. After a recovery, HasCrashedFiles has
                // already removed the autosave folder it copied from.
                AutoSavePath = "";

                if (!creatingComparisonFile && !IsThisATemplate(LastOpenFile))
                {
                    LockCurrentFile(true);
                }

                if (savedTime > 0 && isTemplate == false)
                {
                    // The stored minutes become a TimeSpan, so 90 gives 1 hour 30 minutes.
                    Project.Instance.ActiveTime.SetInitialTime(new TimeSpan(0, savedTime, 0));
                }

                Project.Instance.ActiveTime.Start();

                mainForm.projectExplorer1.UpdateDesignManager(0, true);

                mainForm.SubmittalStageController.OpenSubmittal();

                ValidateUserProjectInfo(Project.Instance.settings);
                mainForm.FinalizeProjectUI();
                // The project is marked clean again after the final steps, so a fresh open does
                // not ask to be saved.
                mainForm.isDirty = false;
                isBusy = false;

                // From now on CancelOpen keeps this project instead of making a new one, and
                // AutoSaveFile may run.
                hasOpenFile = true;

                mainForm.EnableSuperTabs(true);

                fileOpenCount++;

                // The timers stopped before loading start again, and autosave can begin for the
                // new project.
                _mainForm.autoSaveTimer.Enabled = true;
                _mainForm.tmrNagToSave.Enabled = true;

                mainForm.Activate();

                mainForm.projectExplorer1.HighlightDesigner(Project.Instance.GetLayoutDesignerData().FirstOrDefault());

                // Zoom-all and the Layout ribbon tab apply only when the active designer is an
                // OpenGL designer.
                var l = mainForm.ActiveDesigner as OpenGLDesigner;
                if (l != null)
                {
                    l.ZoomAll();
                    mainForm.ActiveDesigner.UI.RaiseUISelectRibbonTab(MainUIController.RibbonTabName.Layout);
                }
                
                // Old riser pages were found and converted in the loop above. A tip is always
                // shown, and the longer prompt only for users with news on.
                if (oldRiserPagesFound)
                {
                    Project.Instance.ActiveDesigner.UI.ShowNotificationBar("All old risers in this project have been converted to static linework.",
                        AppUIController.NotificationType.Tip, AppUIController.StandardNotificationTime, true);
                    if (mainForm.settings.User.ShowNews)
                    {
                        string message = "We have implemented new riser generation logic as of 1.9. " + Environment.NewLine + Environment.NewLine +
                                         "All existing risers have been converted to static linework. " + Environment.NewLine +
                                         "They will no longer update once this file is saved in 1.9. " +
                                         Environment.NewLine +
                                         "                                                               " +
                                         Environment.NewLine +
                                         "Would you like to work on a copy of this file?";

                        SplashScreen.CloseSplashScreen();
                        var result = Project.Instance.ActiveDesigner.UI.ShowMessageBox("Please Read!", message, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        if (result == DialogResult.Yes)
                        {
                            // For a backup open, fileName already holds the new ".vsp" name here,
                            // so the copy is placed in that folder.
                            string dir = Path.GetDirectoryName(fileName);
                            mainForm.SaveProject(dir);
                        }

                    }

                }

                // The plural follows the count, so 1 gives "product" and 3 gives "products". A
                // display time of 0 is passed for this warning.
                if (missingProducts > 0)
                {
                    Project.Instance.ActiveDesigner.UI.ShowNotificationBar(
                        string.Format("File contains {0} corrupted product{1}, check schedule and replace all corrupted products.", missingProducts, missingProducts > 1 ? "s" : ""),
                        AppUIController.NotificationType.Warning, 0, true);
                }

                //smart room proximity optimizations
                frmSmartRoomDialog.previousCodeSelected = null;
                // These static fields remember the last choices in the smart-room and correction
                // dialogs. They are cleared, so choices from the previous project are not offered
                // again.
                frmSmartRoomDialog.previousFamilySelected = null;
                frmSmartRoomDialog.previousDimmingSelected = null;
                frmSmartRoomDialog.previousRoomTypeSelected = null;
                IXRARIX.OpenGLDesigner.DesignerClasses.frmCreateCorrection.defaultAssignedTo = null;

                mainForm.layoutForm?.SetDistanceLabel("");

                try
                {
                    // CleanupFile returns how many unused images it removed. The status bar
                    // reports it only when the number is above zero.
                    int imagesRemoved = Project.Instance.CleanupFile();
                    if (imagesRemoved > 0)
                        mainForm.UpdateStatus1(string.Format("Removed {0} unused image files to reduce file size", imagesRemoved));
                }
                catch (Exception ex)
                {
                    mainForm.UI_HandleError("Unable to remove all unused images", ex, "Project Cleanup");
                }

                try
                {
                    // SOO data is fetched on a thread-pool task without waiting for it. This catch
                    // only sees errors raised while starting the task, not failures inside it.
                    if (Project.Instance.ProductSchedule != null )
                    {
                        Task.Run(() => Project.Instance.ProductSchedule.GetMissingSOOData());
                    }
                }
                catch (Exception ex)
                {
                    mainForm.UI_HandleSilentErrorLog("Unable to get SOO attributes in background", ex, "GetMissingSOOData");
                }


                if (!isAutoSaveParam)
                {
                    try
                    {
                        // The local copy in the shared Scratch folder is no longer needed once
                        // extraction is done. A failed delete is reported but does not stop the
                        // open.
                        FileIO.DeleteFile(localCopyFileName);
                    }
                    catch (Exception ex)
                    {
                        mainForm.UI_HandleError("Unable to delete local copy of file", ex, "DeleteFile");
                    }
                }


                // Each open starts its own product change log on the application's common path. A
                // failure to start it is only logged.
                Project.Instance.ProductChangeLog = new IXRARIX.BaseDesigner.ProjectDeltaCache.ProductChanges(Project.Instance.Properties.CommonApplicationPath);
                try
                {
                    Project.Instance.ProductChangeLog.StartChanges();
                }
                catch (Exception ex)
                {
                    mainForm.UI_HandleSilentErrorLog("Unable to start product change log", ex, "StartChanges");
                    
                }

                //run the rf calculations for all RF calculated designers only if their values are off.
                foreach (var designer in Project.Instance.DesignerData.Values)
                {
                    // RF calculations are raised only for designers flagged RFCalculated that have
                    // an RF manager, and not at all in debug mode.
                    if (designer.EntMgr.RFCalculated && designer.RFMgr != null && !Project.Instance.settings.User.DebugEnabled)
                    {
                        designer.RFMgr.RaiseRunCalcs();
                    }
                }

                // A comparison file must never be mistaken for the user's open file. Clearing
                // LastOpenFile and marking it a template keeps it away from saving over it and
                // from locking.
                if (creatingComparisonFile)
                {
                    LastOpenFile = "";
                    isTemplate = true;
                    mainForm.fileCompareDashboard1.ContinueCreatingComparisonFile();
                }

                // Runs last, after the designer is active and risers exist, so its refresh acts on
                // the designer that is now on screen.
                FixBadSymbolStyles();
            }
            finally
            {
                // The finally block runs on every exit from the try, so these calls also run after
                // a refusal, when the old project is still loaded.
                if (Project.Instance.UI != null)
                {
                    Project.Instance.UI.RaiseUpdateNPSVisibility();
                    Project.Instance.UI.RemoveResultsTab();
                }
                mainForm.layoutForm.LayersPanel.UpdateViews(mainForm.layoutForm.ViewManager);
                mainForm.EnableEvents = true;
                mainForm.isDirty = false;

                
            }

            // Reached only when the whole open completes.
            return true;
        }

        /// <summary>
        /// Makes every layout and symbol-group designer use the same label and catalog display as
        /// the first one, and brings RemoveTextFromSymbols in line with it. If the first designer
        /// already disagrees with the schedule flag, all designers are reset to labels off and
        /// catalog off.
        /// </summary>
        private void FixBadSymbolStyles()
        {
            bool first = true;
            bool before = false;
            bool beforeCatalog = false;
            bool differenceFound = false;
            foreach (var data in Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                if (first)
                {
                    first = false;
                    before = data.EntMgr.ShowProductLabels;
                    beforeCatalog = data.EntMgr.ShowProductCatalog;
                    // The rule is that with RemoveTextFromSymbols true the first designer shows
                    // labels, and with it false it shows neither labels nor catalog. Any other
                    // combination turns the flag off and resets all designers to both off.
                    if ((Project.Instance.ProductSchedule.RemoveTextFromSymbols && !before) || (!Project.Instance.ProductSchedule.RemoveTextFromSymbols && (before || beforeCatalog)))
                    {
                        differenceFound = true;
                        Project.Instance.ProductSchedule.RemoveTextFromSymbols = false;
                        before = false;
                        beforeCatalog = false;
                        break;
                    }
                }
                else
                {
                    if (before != data.EntMgr.ShowProductLabels || beforeCatalog != data.EntMgr.ShowProductCatalog)
                    {
                        differenceFound = true;
                        break;
                    }
                }
            }

            if (differenceFound)
            {
                // Reached only when the first designer agreed with the flag and a later one
                // differed, because a mismatch on the first designer has already set the flag to
                // false.
                if (Project.Instance.ProductSchedule.RemoveTextFromSymbols && before && !beforeCatalog && Project.Instance.settings != null && Project.Instance.settings.User.GoogleStyleUIds)
                {
                    Project.Instance.DisplayIDManager.ResetGoogleIds();
                }

                Project.Instance.ProductSchedule.ChangeSymbolStyle(!Project.Instance.ProductSchedule.RemoveTextFromSymbols);
                foreach (var data in Project.Instance.GetLayoutOrSymbolGroupDesignerData())
                {
                    // For each designer, the cached base symbols are cleared, the agreed flags are
                    // applied, catalog labels are added and every product is marked for a symbol
                    // refresh. Then that designer's connection end points are updated.
                    data.EntMgr.SensorPatternMgr.ClearBaseSymbols();
                    data.EntMgr.ShowProductLabels = before;
                    data.EntMgr.ShowProductCatalog = beforeCatalog;
                    Project.Instance.ActiveDesigner.EntManager.AddCatalogLabel(data.EntMgr.Products);
                    foreach (var p in data.EntMgr.Products)
                    {
                        p.refreshSymbol = true;
                    }

                    data.EntMgr.CheckProductsForRefreshFlag();
                    Project.Instance.Connections.UpdateConnectionEndPoints(data.ID);
                }

                // Only an OpenGL active designer is redrawn. For any other kind, the cast gives
                // null and the call is skipped.
                var designer = Project.Instance.ActiveDesigner as OpenGLDesigner;
                designer?.RefreshDesigner(null, designer.EntManager.Products, null);
            }
        }

        /// <summary>
        /// Aligns each designer's label flag with RemoveTextFromSymbols, applying the style change
        /// again once for each designer that differed.
        /// </summary>
        private void DoubleCheckSymbolStyle()
        {
            foreach (var data in Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                if (data.EntMgr.ShowProductLabels != Project.Instance.ProductSchedule.RemoveTextFromSymbols)
                {
                    data.EntMgr.ShowProductLabels = Project.Instance.ProductSchedule.RemoveTextFromSymbols;
                    Project.Instance.ProductSchedule.ChangeSymbolStyle(!Project.Instance.ProductSchedule.RemoveTextFromSymbols);
                }
            }
        }

        /// <summary>
        /// Accented characters are removed and the name is cut to the limit before trimming. For
        /// example "Café Lobby Main" becomes "Cafe Lobby" with the default limit of 10.
        /// </summary>
        string GetTempDirectoryName(string fileName, int limit = 10)
        {
            string item = Path.GetFileNameWithoutExtension(fileName);
            item = StringHelper.RemoveAccentCharacters(item);
            if (item.Length > limit)
            {
                item = item.Substring(0, limit);
            }

            // Trim runs after the cut, so a space left at the end of the ten characters is
            // dropped, and a name made only of spaces becomes empty.
            return item.Trim();
        }

        /// <summary>
        /// When the stored title block path does not exist, the first ".dwg" in the scratch folder
        /// is used. If import produces no symbol, or an empty one, the title block setting is
        /// cleared.
        /// </summary>
        void OpenTitleBlock(string scratchDirectory)
        {

            if (!System.IO.File.Exists(Project.Instance.Properties.TitleBlockPath))
            {
                // Only files directly in the scratch folder are searched, not subfolders, and the
                // first ".dwg" in enumeration order is taken.
                var files = Directory.EnumerateFiles(scratchDirectory);
                if (files != null)
                {
                    var file = files.Where(x => x.ToLower().EndsWith(".dwg")).FirstOrDefault();
                    if (file != null)
                    {
                        string filename = System.IO.Path.GetFileName(file);

                        Project.Instance.Properties.TitleBlockFile = filename;
                    }
                }
            }

            if (System.IO.File.Exists(Project.Instance.Properties.TitleBlockPath))
            {
                CADController.ImportProjectTitleBlockSymbol();
            }

            if (Project.Instance.Properties.TitleblockSymbol == null)
            {
                Project.Instance.Properties.TitleBlockFile = "";
            }
            else if (Project.Instance.Properties.TitleblockSymbol.Length == 0)
            {
                Project.Instance.Properties.TitleBlockFile = "";
                Project.Instance.Properties.TitleblockSymbol = null;
            }
        }

        /// <summary>
        /// Restores the UI after a failed open. If no project was open before, a new empty project
        /// is created so the app never sits without a project.
        /// </summary>
        private void CancelOpen(frmMain mainForm, bool creatingComparisonFile)
        {
            // Undoes the UI changes made by the open so far, in the order they matter to the user:
            // the splash goes first so the form can be activated and seen.
            SplashScreen.CloseSplashScreen();

            _mainForm.Enabled = true;
            _mainForm.Activate();

            _mainForm.ShowUIBusy(false, false);
            // The dirty flag was already cleared before loading, so the old project stays marked
            // clean after a cancelled open.
            _mainForm.isDirty = false;
            _mainForm.UpdateStatus1("");
            _mainForm.UpdateProgressBar(false, 0, 100);

            isBusy = false;
            isOpening = false;

            if (creatingComparisonFile)
            {
                mainForm.fileCompareDashboard1.EnableEvents = true;
            }

            if (hasOpenFile)
            {
                _mainForm.autoSaveTimer.Enabled = true;
                _mainForm.tmrNagToSave.Enabled = true;
            }
            else
            {
                _mainForm.NewProjectFile();
            }
        }

        /// <summary>
        /// Files with exactly one print folder are split into three. Pages holding only risers move
        /// to "Risers", pages holding only layout drawings move to "Design Pages", and everything
        /// else stays in the original folder, now titled "Supplemental". Files that already have
        /// several folders only get their old titles renamed.
        /// </summary>
        public void TransistionToThreePrintPackets()
        {
            // printPackets is a deferred query, so Count and First run it again. The two
            // AddPrintPacket calls come after First, so they cannot change which folder becomes
            // Supplemental.
            var printPackets = Project.Instance.Designs.Where(x=>x.isPrintPacket);
            if (printPackets.Count() == 1)
            {
                var newSupplemental = printPackets.First();
                newSupplemental.Title = "Supplemental";
                
                var newDesign = Project.Instance.AddPrintPacket();
                newDesign.Title = "Design Pages";

                var newRisers = Project.Instance.AddPrintPacket();
                newRisers.Title = "Risers";

                // Moved pages are collected and removed after the loop, because DesignerDataIDs
                // cannot change while it is being enumerated.
                List<int> pagesToMove = new List<int>();
                foreach (var page in newSupplemental.DesignerDataIDs)
                {
                    // A page ID with no print data behind it stays in Supplemental.
                    var designer = Project.Instance.GetPrintDesignerData().Where(x=>x.ID == page).FirstOrDefault();
                    bool hasDefinedLayout = false;
                    bool hasRisers = false;
                    if (designer != null && designer is PrintDesignerData)
                    {
                        foreach (var data in (designer as PrintDesignerData).PageItems.ItemList)
                        {
                            if (data is LayoutDrawingPageItem) hasDefinedLayout = true;
                            if (data is RiserPageItem) hasRisers = true;
                            if (hasRisers && hasDefinedLayout) break;
                        }

                        if (hasRisers && !hasDefinedLayout)
                        {
                            newRisers.DesignerDataIDs.Add(page);
                            pagesToMove.Add(page);
                            continue;
                        }

                        if (hasDefinedLayout && !hasRisers)
                        {
                            newDesign.DesignerDataIDs.Add(page);
                            pagesToMove.Add(page);
                            continue;
                        }
                    }
                }

                // Except also removes duplicate IDs from what is left in Supplemental.
                newSupplemental.DesignerDataIDs = newSupplemental.DesignerDataIDs.Except(pagesToMove).ToList();
            }
            else
            {
                //rename supplemental to it only has Cover, TOC, TNC pages
                var designerPages = printPackets.Where(x => x.Title == "Pages").FirstOrDefault();
                if (designerPages != null) designerPages.Title = "Supplemental";

                //Cleanup site packet name transition
                var sitePackets = printPackets.Where(x => x.Title == "Layouts").FirstOrDefault();
                // "Layouts" becomes "Designs", and a "Design Pages" folder becomes "Design". Both
                // still start with "design", so the merge step in OpenProjectFile, which runs
                // after this method, treats them as design folders.
                if (sitePackets != null) sitePackets.Title = "Designs";
                sitePackets = printPackets.Where(x => x.Title == "Design Pages").FirstOrDefault();
                if (sitePackets != null) sitePackets.Title = "Design";
            }
        }

        /// <summary>
        /// Adds one design folder and reads its designers. Layout names that clash with an existing
        /// layout of another ID get a suffix, for example "Floor" becomes "Floor_1", then
        /// "Floor_2".
        /// </summary>
        void AddSpace(XmlNode spaceNode, XmlNode propsNode, bool isTemplateParam)
        {
            // Counted before the folder is read, so the first folder already reports progInc
            // percent.
            currentCount++;

            int id = XMLHelper.GetIntFromChildNode(propsNode, "id");
            string title = XMLHelper.GetStringFromChildNode(propsNode, "title");
            string summary = XMLHelper.GetStringFromChildNode(propsNode, "summary");

            //create design folders in moved project state
            Design ds = Project.Instance.AddDesign(title, summary, id);
            // The folder is created under its saved ID and title. "Drawing" becomes "Design" in
            // the local name used for layouts and symbol groups, while the folder's own title
            // changes only inside the designer loop, so a folder without designers keeps its saved
            // title.
            title = title.Replace("Drawing", "Design");

            ds.isPrintPacket = XMLHelper.GetBoolFromChildNode(propsNode, "isprintpacket");
            
            XmlNode childNode = null;

            foreach (XmlNode node in XMLHelper.GetChildNode(spaceNode, "designers"))
            {
                childNode = node;
                int designerID = XMLHelper.GetIntFromChildNode(childNode, "id");
                string designerName = XMLHelper.GetStringFromChildNode(childNode, "title");
                string designerSummary = XMLHelper.GetStringFromChildNode(childNode, "summary");
                bool tabbed = XMLHelper.GetBoolFromChildNode(childNode, "tabbed");
                // A designer node without a guid gets a new one.
                Guid guid = XMLHelper.GetGuidOrNewGuidFromChildNode(childNode, "guid");
                title = title.Replace("Drawing", "Design");
                ds.Title = ds.Title.Replace("Drawing", "Design");
                // For example, with progInc 10 the third folder reports 30. Every designer in the
                // same folder reports the same value.
                UpdateStatus(ds.Title + ", " + designerName + "...", progInc * currentCount, 100);

                // Element names come from KindDescription, lower-cased when saved. Any other name
                // matches no case, and that designer is skipped without adding data.
                switch (node.Name)
                {
                    case "layout":
                        
                        // The first layout read becomes the page selected on open.
                        if (layoutCount == 0)
                        {
                            selectedPageID = designerID;
                        }
                        layoutCount++;
                        // Layouts take the folder title as their name. The saved designer title is
                        // used only for print pages and for the status line.
                        var samenames = Project.Instance.GetLayoutDesignerData().Where(x => x.Name.ToLower() == title.ToLower());

                        if (samenames != null && samenames.Count() > 0)
                        {
                            foreach (var ldata in samenames)
                            {
                                // The comparison ignores case, so "floor" clashes with "Floor". A
                                // name already held only by this same designer ID is kept as it
                                // is.
                                if (ldata.ID != designerID)
                                {
                                    string renamed = title;
                                    int c = 1;
                                    while (Project.Instance.GetLayoutDesignerData().Where(x => x.Name.ToLower() == renamed.ToLower()).FirstOrDefault() != null)
                                    {
                                        renamed = title + string.Format("_{0}", c++);
                                    }

                                    title = renamed;
                                    break;
                                }
                            }
                        }
                        
                        ds.AddData(designerID, LayoutDesigner.ReadDesignerData(designerID, guid, title));
                        break;
                    
                    case "printpage":
                        ds.AddData(designerID, PrintDesigner.ReadDesignerData(designerID, guid, designerName));
                        break;

                    case "symbolgroup":
                        var symGroupData = LayoutDesigner.ReadDesignerData(designerID, guid, title, BaseDesignerData.Kind.SymbolGroup);
                        symGroupData.KindOfDesigner = BaseDesignerData.Kind.SymbolGroup;
                        ds.AddData(designerID, symGroupData);
                        break;
                }


            }
        }

        /// <summary>
        /// Fills in missing user and project identity fields with defaults so that saving and
        /// display never see empty values.
        /// </summary>
        public void ValidateUserProjectInfo(ApplicationSettings settings)
        {
            // A missing user name falls back to the Windows account name.
            if (String.IsNullOrEmpty(settings.User.UserName))
            {
                settings.User.UserName = System.Environment.UserName;
            }

            if (String.IsNullOrEmpty(settings.User.NetworkUserName))
            {
                settings.User.UserName = System.Environment.UserName;
            }

            if (String.IsNullOrEmpty(settings.User.AgencyNumber))
            {
                settings.User.AgencyNumber = "123";
            }

            if (String.IsNullOrEmpty(settings.User.AgencyName))
            {
                settings.User.AgencyName = "Jalrotra Controls";
            }

            if (String.IsNullOrEmpty(Project.Instance.Properties.Company))
            {
                // Company falls back to the agency name, which is filled in just above when it is
                // missing.
                Project.Instance.Properties.Company = settings.User.AgencyName;
            }

            if (String.IsNullOrEmpty(Project.Instance.Properties.CurrentUser))
            {
                // CurrentUser is the name that SaveProjectFile compares against when the project
                // is read-only.
                Project.Instance.Properties.CurrentUser = settings.User.UserName;
            }

            if (String.IsNullOrEmpty(Project.Instance.Properties.CreatedBy))
            {
                if (!string.IsNullOrEmpty(settings.User.PreferedName))
                {
                    Project.Instance.Properties.CreatedBy = settings.User.PreferedName;
                }
                else
                {
                    Project.Instance.Properties.CreatedBy = settings.User.UserName;
                }
            }
        }

        /// <summary>
        /// OpenProjectFile calls this after loading a template, so the result is a separate
        /// project. The cloud ID and GUIDs are renewed and the identity fields are reset from the
        /// current user's settings. Print pages are refreshed after the company fields change, so
        /// their title blocks show the new values, and the history is cleared.
        /// </summary>
        public void NewProject(frmMain mainForm)
        {
            //update project atts
            Project.Instance.CreateNewCloudID();
            Project.Instance.Properties.Title = "";
            Project.Instance.Properties.Created = DateTime.Now;
            Project.Instance.Properties.Modified = DateTime.Now;
            if (string.IsNullOrEmpty(mainForm.settings.User.PreferedName))
            {
                Project.Instance.Properties.CreatedBy = mainForm.settings.User.UserName;
            }
            else
            {
                Project.Instance.Properties.CreatedBy = mainForm.settings.User.PreferedName;
            }
            
            Project.Instance.Properties.Company = mainForm.settings.User.AgencyName;
            Project.Instance.Properties.AgencyNumber = mainForm.settings.User.AgencyNumber;

            if (Project.Instance.History != null)
            {
                Project.Instance.History.ClearHistory();
            }

            Project.Instance.Properties.SyncTitleBlocks = true;

            //update project pages with current company info.
            foreach (var designerData in Project.Instance.GetPrintDesignerData())
            {
                designerData.ApplyProjectSettings(true, false);
            }

            Project.Instance.ReGuidProject();

           ValidateUserProjectInfo(Project.Instance.settings);
        }

        /// <summary>
        /// Writes or removes the lock for LastOpenFile. When LastOpenFile is empty nothing happens,
        /// so callers must set LastOpenFile before locking a newly opened or saved file.
        /// </summary>
        public void LockCurrentFile(bool locked)
        {
            if (string.IsNullOrEmpty(LastOpenFile))
            {
                return;
            }

            // The lock sits beside the project under the same name with a ".lck" extension.
            var filename = GetLockFileLocation(LastOpenFile);
            // With IgnoreLockFiles on, no lock is written and any existing one is removed,
            // whatever locked asks for.
            if (Project.Instance.settings.User.IgnoreLockFiles)
            {
                UnlockFile(filename);
                return;
            }

            try
            {
                if (locked)
                {
                    // Lock content is "NetworkUserName,sessionID"; UnlockFile compares the second
                    // field against this session.
                    File.WriteAllText(filename, _mainForm.settings.User.NetworkUserName + "," + lockFileSessionID.ToString());
                }
                else
                {
                    UnlockFile(filename);
                }
            }
            catch (Exception)
            {
                // Errors only produce a warning box. The open or save that called this goes on
                // either way.
                if (locked)
                {
                    MessageBox.Show(_mainForm, "File will not appear locked, you can contine working", "Unable to create lock file", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    MessageBox.Show(_mainForm, "Unable to delete lock file" + Environment.NewLine +
                        " you can delete it manually to avoid errant lock warning", "Unable to delete lock file", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Takes either a project path or a lock path and does not throw. An empty argument or a
        /// missing lock does nothing, and read or delete errors turn into a warning box.
        /// </summary>
        public void UnlockFile(string lockFile)
        {
            if (string.IsNullOrEmpty(lockFile))
            {
                return;
            }

            // The argument may be a project path or an existing lock path. ChangeExtension maps
            // both to the same ".lck" file, for example "C:\p\a.vsp" and "C:\p\a.lck" both give
            // "C:\p\a.lck".
            lockFile = GetLockFileLocation(lockFile);

            try
            {
                if (File.Exists(lockFile))
                {
                    // With IgnoreLockFiles on, any existing lock is removed whatever session wrote
                    // it.
                    if (_mainForm.settings != null && _mainForm.settings.User.IgnoreLockFiles)
                    {
                        File.Delete(lockFile);
                        return;
                    }
                    // Lock files hold "user,session", or just "session" in the one-field form. A
                    // lock is deleted only when its session field matches ours, so a lock left by
                    // another user or another running instance stays in place.
                    var txt = File.ReadAllText(lockFile).Split(',');
                    // Content with more than two comma-separated fields is never deleted here, and
                    // neither is an empty file, which gives one empty field.
                    if (txt.Length == 1)
                    {
                        if (txt[0] == lockFileSessionID.ToString())
                        {
                            File.Delete(lockFile);
                        }
                    }
                    else if (txt.Length == 2)
                    {
                        if (txt[1] == lockFileSessionID.ToString())
                        {
                            File.Delete(lockFile);
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show(_mainForm, "Unable to delete lock file" + Environment.NewLine +
                                           " you can delete it manually to avoid errant lock warning", "Unable to delete lock file",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Clears our own stale lock first, so only a lock held by another session or user counts.
        /// If the user chooses to open anyway, forcedUnlock tells the caller to give the project a
        /// duplicate file name instead of reusing the locked one.
        /// </summary>
        public bool HasFileLock(string projectFile, ref bool forcedUnlock)
        {
            UnlockFile(projectFile);

            bool locked = File.Exists(GetLockFileLocation(projectFile));

            if (locked)
            {
                SplashScreen.CloseSplashScreen();
                _mainForm.Activate();
                // TopMost is raised only while the prompt is up, so the question is not hidden
                // behind the splash screen or other windows.
                _mainForm.TopMost = true;
                if (MessageBox.Show(_mainForm, "File is locked or in use by another user. Still want to open?" +
                                               System.Environment.NewLine + "You will work on a copy if you proceed",
                        "File Lock",
                        System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Hand) ==
                    DialogResult.Yes)
                {
                    forcedUnlock = true;
                    locked = false;
                }
                else
                {
                    //don't show back stage on application start up.
                    if (_mainForm.OpenSave != null && !_mainForm.OpenSave.hasOpenFile)
                    {
                        _mainForm.ShowBackStage();
                    }
                }

                _mainForm.TopMost = false;
            }

            // True only when another session's lock exists and the user answered No. Yes returns
            // false with forcedUnlock set.
            return locked;
        }

        /// <summary>
        /// An empty path gives an empty lock path, which UnlockFile then treats as nothing to do.
        /// </summary>
        public string GetLockFileLocation(string projectFile)
        {
            if (string.IsNullOrEmpty(projectFile))
            {
                return "";
            }

            // A name without an extension simply gets ".lck" added.
            return Path.ChangeExtension(projectFile, "lck");
        }

        /// <summary>
        /// Save As entry point. Template locations are swapped for the Personal folder with an
        /// empty name, so a template is never overwritten by accident.
        /// </summary>
        public bool SaveProject(string initialDirectory, frmMain mainForm, bool isTemplateParam, bool saveAsBlank = false)
        {
            bool isTemp = false;
            // The dialog is disposed by hand on each exit, both after a handled save and after the
            // catch blocks.
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();

            dialog.Filter = "VSP files (*.vsp)|*.vsp";
            dialog.Title = "Save Project As...";
            ShowNagMessage = false;
            // The dialog suggests only the current file's name; the folder comes from
            // initialDirectory.
            dialog.FileName = System.IO.Path.GetFileName(Project.Instance.Properties.FileName);

            if (IsThisATemplate(initialDirectory))
            {
                isTemp = true;
                initialDirectory = Environment.SpecialFolder.Personal.ToString();
                dialog.FileName = "";
            }
            else if (isTemplateParam)
            {
                dialog.FileName = "";
            }

            dialog.InitialDirectory = initialDirectory;

            try
            {
                // An OK with an empty name counts as a cancel and falls through to return false.
                if (dialog.ShowDialog(mainForm) == System.Windows.Forms.DialogResult.OK && dialog.FileName != "")
                {
                    //not auto saving
                    AutoSavePath = "";
                    string fileName = FileIO.ForceExtension(dialog.FileName, ".vsp");
                    // The save writes from the project's current scratch folder. isTemp, true when
                    // initialDirectory pointed into a templates folder, is passed on as
                    // saveAsTemplate, so that save is not locked.
                    bool save = SaveProjectFile(fileName, mainForm, false, Project.Instance.Properties.ProjectDataPath, isTemp, saveAsBlank);
                    if (save)
                    {
                        BackStage.RecentFilesAndPlaces.AddFileToMRU(fileName, mainForm);
                        BackStage.RecentFilesAndPlaces.FillRecentsUI(mainForm);
                        mainForm.SaveSettings();
                    }

                    dialog.Dispose();
                    return save;
                }

            }
            catch (System.IO.PathTooLongException ex)
            {
                // These handlers catch errors from the dialog and the steps above. Most errors
                // inside SaveProjectFile are caught and reported there and do not reach here.
                _mainForm.UI.ShowMessageBox("File name/path too long.", "The name and/or path of the file you are attempting to save is too long." +
                    "\r\nPlease choose a path that is under 248 characters" +
                    "\r\nand make sure the name + path is under 260 characters.", MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                //Eat Exception
            }
            catch (System.IO.DirectoryNotFoundException ex)
            {
                _mainForm.UI.ShowMessageBox("File directory not found.", "The path you are trying to save to could not be found." +
                    "\r\nPlease check that the path you entered is valid.", MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                //Eat Exception
            }
            catch (System.IO.IOException ex)
            {
                _mainForm.UI.ShowMessageBox("Failed to save file.", "Please check that the file you are attempting to save is not being used by another process.", MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                //Eat Exception
            }
            catch (Exception ex)
            {
                _mainForm.UI_HandleError("Cannot save file.", ex);
            }
            dialog.Dispose();

            return false;
        }

        /// <summary>
        /// Keeps a recoverable copy of unsaved work. The designers changed since the last autosave
        /// and the project files are written into the scratch folder, which is then copied to
        /// OpenProjects\AutoSave\&lt;project name&gt;\, where HasCrashedFiles looks after a crash. A
        /// project with no unsaved changes needs no copy, so an older one is dropped.
        /// </summary>
        public void AutoSaveFile()
        {
            // Nothing happens without a form, before the first open has finished, or while an open
            // is loading.
            if (_mainForm == null || !hasOpenFile || isOpening)
            {
                return;
            }

            try
            {
                if (!_mainForm.isDirty)
                {
                    if (!string.IsNullOrEmpty(AutoSavePath) && Directory.Exists(AutoSavePath))
                    {
                        Directory.Delete(AutoSavePath, true);
                    }
                    AutoSavePath = "";
                    return;
                }

                // An autosave is no "save as": a project still unsaved from a template stays one.
                bool wasTemplate = isTemplate;
                string scratch = Project.Instance.Properties.ProjectDataPath;
                // Saves into the scratch folder under LastOpenFile. When that is empty,
                // SaveProjectFile names the project by date and sets LastOpenFile, which then also
                // names the autosave folder.
                SaveProjectFile(LastOpenFile, _mainForm, true, scratch, false);
                isTemplate = wasTemplate;
                // Cleared after the save, so status updates are shown again for whatever runs
                // next.
                isAutoSave = false;

                // For example, LastOpenFile "C:\Jobs\Lobby.vsp" gives the folder
                // OpenProjects\AutoSave\Lobby\ under the common application path.
                string target = _mainForm.CommonApplicationPath + "OpenProjects\\AutoSave\\" + Path.GetFileNameWithoutExtension(LastOpenFile) + "\\";
                // Both the previous autosave folder and the target are removed first, so the copy
                // never mixes with old files, even when the project has been renamed since the
                // last autosave.
                foreach (string old in new[] { AutoSavePath, target })
                {
                    if (!string.IsNullOrEmpty(old) && Directory.Exists(old))
                    {
                        Directory.Delete(old, true);
                    }
                }
                FileIO.CopyDirectory(scratch, target);
                AutoSavePath = target;
            }
            catch (Exception ex)
            {
                // Autosave errors are only logged, so a failed autosave never interrupts the user.
                _mainForm.UI_HandleSilentErrorLog("Cannot auto save Project.", ex);
            }
        }

        /// <summary>
        /// Recovery is offered only for the first open, in a single running instance, and outside
        /// debug mode. Otherwise the autosave folder could belong to a live session.
        /// </summary>
        public bool HasCrashedFiles()
        {
            if (_mainForm.settings.User.DebugEnabled)
            {
                return false;
            }

            if (fileOpenCount > 1)
            {
                return false;
            }

            // The program's exe is this assembly (it is also the entry assembly, which a host that
            // loads the program, such as a test runner's app domain, does not have).
            int otherProcessCount = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location)).Count();
            if (otherProcessCount > 1)
            {
                return false;
            }

            string autoSaveFolder = _mainForm.CommonApplicationPath + "OpenProjects\\AutoSave\\";

            if (Directory.Exists(autoSaveFolder))
            {
                DirectoryInfo autoSaveInfo = new DirectoryInfo(autoSaveFolder);
                autoSaveInfo.Refresh();
                var dirs = autoSaveInfo.GetDirectories();
                if (dirs != null && dirs.Length > 0)
                {
                    // Only the most recently written autosave folder is offered, and only if it
                    // holds a Project.xml.
                    var selected = dirs.OrderByDescending(d => d.LastWriteTimeUtc).First();
                    if (selected != null && File.Exists(Path.Combine(selected.FullName, "Project.xml")))
                    {
                        SplashScreen.CloseSplashScreen();
                        _mainForm.Show();
                        _mainForm.Activate();

                        var result = DialogResult.No;
                        // The dialog is given the folder name, which is the project name.
                        // GetFileNameWithoutExtension drops anything after the last dot, so a
                        // folder "Lobby.v2" shows as "Lobby".
                        using (frmAutosaveRecover crashForm = new frmAutosaveRecover(Path.GetFileNameWithoutExtension(selected.Name)))
                        {
                            result = crashForm.ShowDialog(_mainForm);
                        }

                        // Yes recovers into a new scratch folder and opens it, OK saves the
                        // autosave straight into a chosen file, and any other answer discards all
                        // autosaves.
                        if (result == DialogResult.Yes)
                        {
                            try
                            {
                                // The autosave is copied into a scratch folder and the original
                                // removed, then opened in autosave mode with an empty file name.
                                // The real name comes from project.xml.
                                string scratch = _mainForm.CommonApplicationPath + "OpenProjects\\Project_" + projectID + "\\";

                                FileIO.CopyDirectory(selected.FullName, scratch);
                                Directory.Delete(selected.FullName, true);
                                return OpenProjectFile("", _mainForm, true, scratch);
                            }
                            catch (Exception ex)
                            {
                                // If the copy, the delete or the open fails, the error is shown
                                // and the method falls through to return false.
                                _mainForm.UI_HandleError("Cannot open autosave file.", ex);
                            }
                        }
                        else if (result == DialogResult.OK)
                        {
                            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
                            dialog.Filter = "VSP files (*.vsp)|*.vsp";
                            dialog.Title = "Save Project As...";
                            ShowNagMessage = false;
                            // The suggested name is the autosave folder name, which is the project
                            // name.
                            dialog.FileName = selected.Name;

                            try
                            {
                                if (dialog.ShowDialog(_mainForm) == System.Windows.Forms.DialogResult.OK && dialog.FileName != "")
                                {
                                    dialog.FileName = FileIO.ForceExtension(dialog.FileName, ".vsp");

                                    // The autosave is zipped straight into the chosen file,
                                    // leaving out any ".zip" files inside. The return of false
                                    // means no project was opened.
                                    var filesInDir = Directory.EnumerateFiles(selected.FullName, "*.*", SearchOption.AllDirectories);
                                    filesInDir = filesInDir.Except(filesInDir.Where(x => x.EndsWith(".zip")));
                                    
                                    CreateZipFromFileNames(selected.FullName + "\\", dialog.FileName, filesInDir);

                                    try
                                    {
                                        if (Directory.Exists(autoSaveFolder))
                                        {
                                            // Every autosave folder is deleted, not only the one
                                            // just saved.
                                            Directory.Delete(autoSaveFolder, true);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        _mainForm.UI_HandleError("Cannot delete autosave file.", ex);
                                    }

                                    dialog.Dispose();
                                    // Both timers start again, since no open follows this path to
                                    // restart them.
                                    _mainForm.autoSaveTimer.Enabled = true;
                                    _mainForm.tmrNagToSave.Enabled = true;
                                    _mainForm.UI.ShowMessageBox("File saved", "The file has been successfully saved.", MessageBoxButtons.OK,
                                                        MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);

                                    return false;
                                }

                            }
                            catch (System.IO.PathTooLongException ex)
                            {
                                _mainForm.UI.ShowMessageBox("File name/path too long.", "The name and/or path of the file you are attempting to save is too long." +
                                    "\r\nPlease choose a path that is under 248 characters" +
                                    "\r\nand make sure the name + path is under 260 characters.", MessageBoxButtons.OK,
                                                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                                //Eat Exception
                            }
                            catch (System.IO.DirectoryNotFoundException ex)
                            {
                                _mainForm.UI.ShowMessageBox("File directory not found.", "The path you are trying to save to could not be found." +
                                    "\r\nPlease check that the path you entered is valid.", MessageBoxButtons.OK,
                                                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                                //Eat Exception
                            }
                            catch (System.IO.IOException ex)
                            {
                                _mainForm.UI.ShowMessageBox("Failed to save file.", "Please check that the file you are attempting to save is not being used by another process.", MessageBoxButtons.OK,
                                                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                                //Eat Exception
                            }
                            catch (Exception ex)
                            {
                                _mainForm.UI_HandleError("Cannot save file.", ex);
                            }

                            dialog.Dispose();
                            _mainForm.UI.ShowMessageBox("Cannot save file", "VC was unable to save the file.", MessageBoxButtons.OK,
                                                   MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            // After a failed save the recovery prompt is shown again.
                            return HasCrashedFiles();
                        }
                        else
                        {
                            try
                            {
                                if (Directory.Exists(autoSaveFolder))
                                {
                                    Directory.Delete(autoSaveFolder, true);
                                }
                            }
                            catch (Exception ex)
                            {
                                _mainForm.UI_HandleError("Cannot delete autosave file.", ex);
                            }

                            _mainForm.autoSaveTimer.Enabled = true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Drops this session's autosave copy. If that fails, the status bar is cleared and the
        /// error is reported, but the pruning below still runs.
        /// </summary>
        public void ClearAutoSaveFile()
        {
            if (_mainForm == null) return;

            if (!string.IsNullOrEmpty(AutoSavePath) && Directory.Exists(AutoSavePath))
            {
                try
                {
                    Directory.Delete(AutoSavePath, true);
                }
                catch (Exception ex)
                {
                    UpdateStatus("");
                    _mainForm.UI_HandleError("Cannot release autosave.", ex);
                }
            }

            // Scratch folders untouched for more than 10 days are deleted. Folders still in use
            // are skipped because the delete fails quietly.
            string path = _mainForm.CommonApplicationPath + "OpenProjects";

            //old logic - clean older than 10 days
            if (Directory.Exists(path))
            {
                foreach (string folder in Directory.GetDirectories(path).ToList())
                {
                    DirectoryInfo info = new DirectoryInfo(folder);
                    // For example, a folder last written 11 days ago is removed, while one written
                    // 9 days ago is kept.
                    if (info.LastWriteTime < DateTime.Now.AddDays(-10))
                    {
                        try
                        {
                            Directory.Delete(folder, true);
                        }
                        catch (Exception)
                        {
                            // ignore exception
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes scratch subfolders that no designer uses, except the products, project and
        /// submittals folders. It then removes product folders that no scheduled or special product
        /// refers to.
        /// </summary>
        private void CleanProjectFolder(string folder)
        {
            //old logic
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                foreach (string df in Directory.GetDirectories(folder).ToList())
                {
                    string dir = new DirectoryInfo(df).Name;

                    bool found = false;
                    // The three fixed folders are matched without regard to case, so "Products" is
                    // kept as well.
                    if (dir.ToLower() == "products" || dir.ToLower() == "project" || dir.ToLower() == "submittals")
                    {
                        found = true;
                    }
                    else
                    {                        
                        // A folder is also kept when some designer's FolderName has it as its
                        // directory part. For example, a FolderName of "Layout3\" gives "Layout3"
                        // through GetDirectoryName.
                        foreach (var data in Project.Instance.ListOfAllDesigners())
                        {
                            dir = new DirectoryInfo(df).Name;
                            if (System.IO.Path.GetDirectoryName(data.FolderName) == dir)
                            {
                                found = true;
                                break;
                            }
                        }
                    }

                    //don't delete templates
                    if (dir == "Project_10000")
                    {
                        found = false;
                    }

                    if (!found)
                    {
                        try
                        {
                            Directory.Delete(df, true);
                        }
                        catch (Exception)
                        {
                            found = false;
                        }                        
                    }
                }

                // Paths of products still in use: each product in the design quantities is matched
                // by ID to the schedule, and every control product with a data path is added. The
                // set drops duplicate paths.
                HashSet<string> aveapp = new HashSet<string>();
                foreach (var ql in Project.Instance.ProductSchedule.GetDesignQuantities(null, default(IXRARIX.Project.ProductManager.SortingType), true, true, false, true, true, false, true, true, true, false, true).ToList())
                {
                    foreach (Product pdata in Project.Instance.ProductSchedule.Items)
                    {
                        if (pdata.ID == ql.ProductID)
                        {
                            string applicationProductPath = Project.Instance.Properties.ProjectProductsPath + pdata.DataPath;

                            aveapp.Add(applicationProductPath);
                            break;
                        }
                    }
                }

                foreach (var q in Project.Instance.ProductSchedule.GetSchedule(Product.ObjectType.Control))
                {
                    if (!string.IsNullOrEmpty(q.DataPath))
                    {
                        string applicationProductPath = Project.Instance.Properties.ProjectProductsPath + q.DataPath;

                        aveapp.Add(applicationProductPath);

                    }
                }

                if(!string.IsNullOrEmpty(Project.Instance.Properties.ProjectProductsPath) && Directory.Exists(Project.Instance.Properties.ProjectProductsPath))
                foreach (string d in Directory.GetDirectories(Project.Instance.Properties.ProjectProductsPath).ToList())
                {
                    // Only second-level folders under products can be deleted here; the first
                    // level is kept.
                    if(!string.IsNullOrEmpty(d) && Directory.Exists(d))
                    foreach (string dsd in Directory.GetDirectories(d).ToList())
                    {
                            bool found = false;
                            foreach (string a in aveapp)
                            {
                                // A product folder is kept when any used path contains its full
                                // path, compared without case, so a used path inside it also keeps
                                // it.
                                if (a.ToLower().Contains(dsd.ToLower()))
                                {
                                    found = true;
                                    break;
                                }
                            }

                            if (!found)
                            {
                                try
                                {
                                    Directory.Delete(dsd, true);
                                }
                                catch (Exception)
                                {
                                    found = false;
                                }
                            }
                        }
                    
                }
            }

        }

        /// <summary>
        /// Writes project.xml and designer data into the scratch folder. Unless this is an
        /// autosave, it then zips the folder into fileName, keeps the earlier file as ".vcbk", and
        /// locks the new file. The return value is false only for refusals before writing starts;
        /// save errors are reported and still return true.
        /// </summary>
        public bool SaveProjectFile(string fileName, frmMain mainForm, bool isAutoSaveParam, string scratchDirectory,
            bool saveAsTemplate, bool saveAsBlank = false)
        {
            // isAutoSave is set first because every UpdateStatus call below depends on it.
            isAutoSave = isAutoSaveParam;
            isBusy = true;
            isTemplate = saveAsTemplate;

            if (string.IsNullOrEmpty(fileName))
            {
                if (isAutoSave)
                {
                    // An autosave of a project that has never been saved is named by date. For
                    // example a short date of 3/14/2024 gives "Scratch\New Project 3_14_2024".
                    fileName = string.Format("{0}Scratch\\New Project {1}", _mainForm.CommonApplicationPath, DateTime.Now.ToShortDateString().Replace("/", "_"));
                    LastOpenFile = fileName;
                }
                else
                {
                    // A normal save without a name becomes Save As, which calls back here with the
                    // chosen name. False is returned, so the caller does not count this call as
                    // the save.
                    SaveProject(_mainForm.settings.LastProjectFolder, mainForm, isTemplate, saveAsBlank);
                    return false;
                }
            }
            

            // A read-only project can be saved only by the user recorded as CurrentUser.
            if (Project.Instance.Properties.ReadOnly)
            {
                if (mainForm.settings.ActivationState.NetworkUserID != Project.Instance.Properties.CurrentUser)
                {
                    mainForm.ShowToastNote("File is locked by: " + Project.Instance.Properties.CurrentUser + "!", true);
                    return false;
                }
            }
            
            // The common templates folder is always refused. The user templates folder is refused
            // only when the call is not a save as template.
            if (IsThisACommonTemplate(fileName))
            {
                mainForm.ActiveDesigner.UI.ShowMessageBox("Save", "Cannot save to the default templates directory.",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1);
                return false;
            }
            else if (IsThisATemplate(fileName) && saveAsTemplate == false)
            {
                mainForm.ActiveDesigner.UI.ShowMessageBox("Save", "Cannot save to the templates directory.",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1);
                return false;
            }

            if (Project.Instance.ProductSchedule != null)
            {
                // Spares are moved into their old-style storage before anything is written.
                Project.Instance.ProductSchedule.SaveSparesToOld();
            }

            int designerDataSaved = 0;
            int designerDataToSave = 0;

            #region Save
            // A normal save shows the busy UI. An autosave only makes sure the scratch folder
            // exists and ignores failures.
            if (!isAutoSave)
            {
                mainForm.ShowUIBusy(true, false);
                mainForm.UpdateProgressBar(true, 10, 100);

                UpdateStatus("Saving Project...");
            }
            else
            {
                if (!System.IO.Directory.Exists(scratchDirectory))
                {
                    try
                    {
                        FileIO.CreateAndValidateDirectory(scratchDirectory);
                    }
                    catch
                    {
                        //do nothing - may not be able to get to certain folder (ppl directory comes to mind)
                    }
                }
            }

            try
            {
                // The extension is added only when the name lacks it and no file of that exact
                // name exists, so "C:\Jobs\Lobby" gains projectExtension.
                if (!fileName.ToLower().EndsWith(mainForm.projectExtension) && !System.IO.File.Exists(fileName))
                {
                    fileName = fileName + mainForm.projectExtension;
                }

                XmlDocument doc = new XmlDocument();
                XmlElement xProject = null;

                // project.xml is rebuilt from an empty document on every save, so nothing that is
                // not written below carries over from the previous file.
                doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><project></project>");
                xProject = (XmlElement)doc.SelectSingleNode("/project");

                // A save as template keeps the Modified date and leaves the last project folder
                // setting alone.
                if (!saveAsTemplate)
                {
                    Project.Instance.Properties.Modified = DateTime.Now;
                    _mainForm.settings.LastProjectFolder = System.IO.Path.GetDirectoryName(fileName);
                }

                if (saveAsBlank)
                {
                    // With an empty ProjectLogoFile, logoFile is just the scratch folder, and
                    // File.Exists is false for a folder, so nothing is deleted. The title block
                    // check below works the same way.
                    string logoFile = scratchDirectory + Project.Instance.Properties.ProjectLogoFile;
                    if (!string.IsNullOrWhiteSpace(logoFile) && System.IO.File.Exists(logoFile))
                    {
                        try
                        {
                            System.IO.File.Delete(logoFile);
                        }
                        catch
                        {
                        }
                    }

                    string titleBlockFile = scratchDirectory + Project.Instance.Properties.TitleBlockFile;
                    if (!string.IsNullOrWhiteSpace(titleBlockFile) && System.IO.File.Exists(titleBlockFile))
                    {
                        try
                        {
                            System.IO.File.Delete(titleBlockFile);
                        }
                        catch
                        {
                        }
                    }

                    Project.Instance.Properties.Title = "";
                    Project.Instance.Properties.Company = "";
                    Project.Instance.Properties.CloudID = 0;
                    Project.Instance.Properties.AtomicID = 0;
                    Project.Instance.Properties.AgencyNumber = "";
                    Project.Instance.Properties.Summary = "";
                    Project.Instance.Properties.CreatedBy = "";
                    Project.Instance.Properties.Street = "";
                    Project.Instance.Properties.City = "";
                    Project.Instance.Properties.State = "";
                    Project.Instance.Properties.Zip = "";
                    Project.Instance.Properties.ProjectNumber = "";
                    Project.Instance.Properties.StartingID = 1;
                    Project.Instance.Properties.PreparedFor = "";
                    Project.Instance.Properties.ProjectLogoFile = "";
                    Project.Instance.Properties.TitleBlockFile = "";
                    Project.Instance.Properties.InitialTemplateFilename = "";
                    Project.Instance.Properties.Created = DateTime.Now;
                    Project.Instance.Properties.ProjectCodeType = "Not Specified";
                    mainForm.projectDashboard1.UpdateDashboard();

                    // A blank file carries no revision history.
                    string revisionsFile = scratchDirectory + "Revisions.xml";
                    if (System.IO.File.Exists(revisionsFile))
                    {
                        try
                        {
                            System.IO.File.Delete(revisionsFile);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    mainForm.projectDashboard1.SaveDashBoard(scratchDirectory);
                }

                try
                {
                    // The schedule is logged only for real saves of projects that have no atomic
                    // ID yet.
                    if (Project.Instance.Properties.AtomicID < 1 && !isAutoSaveParam && !saveAsTemplate && !saveAsBlank)
                    {
                        _mainForm.AppState.LogProjectSchedule();
                    }
                }
                catch
                {
                }

                // FileName changes before the properties are written, so the filename node holds
                // the target path. Autosave recovery reads the real path back from that node.
                Project.Instance.Properties.FileName = fileName;

                //add properties node
                XmlElement xProperties = doc.CreateElement("properties");
                XMLHelper.ToNode(xProperties, doc, "cloudid", Project.Instance.Properties.CloudID);
                XMLHelper.ToNode(xProperties, doc, "atomicid", Project.Instance.Properties.AtomicID);
                XMLHelper.ToNode(xProperties, doc, "title", Project.Instance.Properties.Title);
                XMLHelper.ToNode(xProperties, doc, "company", Project.Instance.Properties.Company);
                XMLHelper.ToNode(xProperties, doc, "agencynumber", Project.Instance.Properties.AgencyNumber);
                XMLHelper.ToNode(xProperties, doc, "summary", Project.Instance.Properties.Summary);
                XMLHelper.ToNode(xProperties, doc, "created", Project.Instance.Properties.Created);
                XMLHelper.ToNode(xProperties, doc, "createdby", Project.Instance.Properties.CreatedBy);
                XMLHelper.ToNode(xProperties, doc, "modified", Project.Instance.Properties.Modified);
                XMLHelper.ToNode(xProperties, doc, "istemplate", saveAsTemplate);
                XMLHelper.ToNode(xProperties, doc, "readonly", Project.Instance.Properties.ReadOnly);
                XMLHelper.ToNode(xProperties, doc, "synctitleblocks", Project.Instance.Properties.SyncTitleBlocks);
                XMLHelper.ToNode(xProperties, doc, "compatibility", currentCompatibility);
                XMLHelper.ToNode(xProperties, doc, "street", Project.Instance.Properties.Street);
                XMLHelper.ToNode(xProperties, doc, "city", Project.Instance.Properties.City);
                XMLHelper.ToNode(xProperties, doc, "state", Project.Instance.Properties.State);
                XMLHelper.ToNode(xProperties, doc, "zip", Project.Instance.Properties.Zip);

                XMLHelper.ToNode(xProperties, doc, "projectnumber", Project.Instance.Properties.ProjectNumber);
                XMLHelper.ToNode(xProperties, doc, "startingid", Project.Instance.Properties.StartingID);
                XMLHelper.ToNode(xProperties, doc, "preparedfor", Project.Instance.Properties.PreparedFor);
                XMLHelper.ToNode(xProperties, doc, "filename", Project.Instance.Properties.FileName);
                XMLHelper.ToNode(xProperties, doc, "initialtemplatefilename", Project.Instance.Properties.InitialTemplateFilename);
                // The running assembly's version is stored, and the next open reads it back as
                // LastSavedApplicationVersion.
                XMLHelper.ToNode(xProperties, doc, "lastsavedapplicationversion", Assembly.GetExecutingAssembly().GetName().Version.ToString());
                XMLHelper.ToNode(xProperties, doc, "projectceilingheight", Project.Instance.Properties.ProjectCeilingHeight.ToString());
                XMLHelper.ToNode(xProperties, doc, "projectcodetype", Project.Instance.Properties.ProjectCodeType);
                XMLHelper.ToNode(xProperties, doc, "projectlogofile", Project.Instance.Properties.ProjectLogoFile);
                XMLHelper.ToNode(xProperties, doc, "titleblockfile", Project.Instance.Properties.TitleBlockFile);
                XMLHelper.ToNode(xProperties, doc, "autogeneraterisers", Project.Instance.Properties.AutogenerateRisers);
                XMLHelper.ToNode(xProperties, doc, "riserpagesize", Project.Instance.Properties.RiserPageSize);
                XMLHelper.ToNode(xProperties, doc, "risermaxcols", Project.Instance.Properties.RiserMaxCols);
                XMLHelper.ToNode(xProperties, doc, "risermaxrows", Project.Instance.Properties.RiserMaxRows);
                XMLHelper.ToNode(xProperties, doc, "risermaxnetrows", Project.Instance.Properties.RiserMaxNetRows);
                XMLHelper.ToNode(xProperties, doc, "includeroomlessrisers", Project.Instance.Properties.IncludeRoomlessRisers);
                XMLHelper.ToNode(xProperties, doc, "includessirisers", Project.Instance.Properties.IncludeSSIRisers);
                XMLHelper.ToNode(xProperties, doc, "includeunconnectedssirisers", Project.Instance.Properties.IncludeUnconnectedSSIRisers);
                XMLHelper.ToNode(xProperties, doc, "soasiteguid", Project.Instance.Properties.LANVATIASiteGuid.ToString());
                XMLHelper.ToNode(xProperties, doc, "soaprojectguid", Project.Instance.Properties.LANVATIAProjectGuid.ToString());
                List<string> wireList = new List<string>();
                if (Project.Instance.Properties.IncludedRiserWireTypes != null)
                {
                    foreach (var w in Project.Instance.Properties.IncludedRiserWireTypes)
                    {
                        wireList.Add(w.ToString());
                    }
                }

                // Wire types are saved by enum name, the form that the open matches against.
                XMLHelper.ToNode(xProperties, doc, "includedriserwiretypes", wireList);
                XMLHelper.ToNode(xProperties, doc, "activeTime", Project.Instance.ActiveTime.TotalActiveTime);
                Project.Instance.ActiveTime.WriteUserTimes(doc, xProperties);

                XMLHelper.ToNode(xProperties, doc, "layoutunits", (int)Project.Instance.Units.LayoutUnits);

                // The active MDI child is used if it is a designer, otherwise the active designer.
                // With neither, 0 is written.
                var selectedDesigner = mainForm.ActiveMdiChild as IXRARIX.BaseDesigner.BaseDesigner ?? mainForm.ActiveDesigner;
                XMLHelper.ToNode(xProperties, doc, "selecteddesigner", selectedDesigner?.DesignerID ?? 0);

                // IDs are joined with a trailing comma, so 3, 7 and 9 give "3,7,9,".
                string openDesigners = "";
                foreach (int id in mainForm.OpenDesigners)
                {
                    openDesigners = openDesigners + id.ToString() + ",";
                }

                XMLHelper.ToNode(xProperties, doc, "opendesigners", openDesigners);

                XmlNode childNode = Project.Instance.settings.DefaultPrintSettings.ToXMLNode(doc);
                xProperties.AppendChild(childNode);
                xProject.AppendChild(xProperties);

                // A template keeps no undo or change history from the project it was saved from.
                if (saveAsTemplate)
                {
                    Project.Instance.History.ClearHistory();
                }
                if (!isAutoSave)
                    mainForm.UpdateProgressBar(true, 20, 100);

                XmlElement xVersions = doc.CreateElement("versioning");
                XMLHelper.ToNode(xVersions, doc, "project", Project.Instance.CurrentVersion);
                XMLHelper.ToNode(xVersions, doc, "layout", LayoutDesigner.CurrentVersion);
                XMLHelper.ToNode(xVersions, doc, "riser", RiserDesigner.CurrentVersion);
                XMLHelper.ToNode(xVersions, doc, "print", PrintDesigner.CurrentVersion);
                XMLHelper.ToNode(xVersions, doc, "EntityManager", IXRARIX.BaseDesigner.EntityManager.EntityManager.CurrentVersion);
                XMLHelper.ToNode(xVersions, doc, "ProductManager", IXRARIX.Project.ProductManager.CurrentVersion);
                XMLHelper.ToNode(xVersions, doc, "zonemanager", ZoneController.CurrentVersion);
                XMLHelper.ToNode(xVersions, doc, "connectionmanager", IXRARIX.BaseDesigner.Information.Connection.CurrentVersion);
                XMLHelper.ToNode(xVersions, doc, "soomanager", SOO2DataManager.CurrentVersion);
                XMLHelper.ToNode(xVersions, doc, "correctionsmanager", CorrectionsManager.CurrentVersion);


                xProject.AppendChild(xVersions);


                //add open spaces node

                mainForm.ActiveDesigner?.SaveDesignerState();
                XmlElement xDesigns = doc.CreateElement("designs");
                xProject.AppendChild(xDesigns);

                XmlElement xSpace;

                // The progress total is the number of designs plus five, which leaves room for the
                // steps that save single files.
                designerDataToSave = Project.Instance.Designs.Count+5;//5 ticks for single save nodes.

                // Every design folder gets a node, including empty ones, in the order of
                // Project.Instance.Designs.
                foreach (Design ds in Project.Instance.Designs)
                {
                    xSpace = doc.CreateElement("design");

                    XmlElement xSpaceProps = doc.CreateElement("properties");
                    XMLHelper.ToNode(xSpaceProps, doc, "id", ds.DesignID.ToString());
                    XMLHelper.ToNode(xSpaceProps, doc, "title", ds.Title);
                    XMLHelper.ToNode(xSpaceProps, doc, "summary", ds.Summary);
                    XMLHelper.ToNode(xSpaceProps, doc, "isprintpacket", ds.isPrintPacket);
                    xSpace.AppendChild(xSpaceProps);

                    var childNodes = doc.CreateElement("designers");

                    foreach (int dataID in ds.DesignerDataIDs)
                    {
                        // IDs with no designer data behind them are skipped and get no node.
                        BaseDesignerData data = Project.Instance.GetDrawingData(dataID);

                        if (data != null)
                        {
                            PrintDesignerData printData = data as PrintDesignerData;
                            // Print pages are written only when unlocked; locked pages keep their
                            // existing folder and get no designer node.
                            if (printData == null || printData.UnlockedPage)
                            {
                                UpdateStatus(string.Format("Saving {0}...", data.Name));
                                if (!isAutoSaveParam)
                                {
                                    // For example, with 4 designs the total is 9, so after 3
                                    // designers the bar shows 3 of 9.
                                    mainForm.UpdateProgressBar(true, designerDataSaved, designerDataToSave);
                                }

                                // FolderName is appended directly, so it has to end in a separator
                                // for the file names added below, such as entities.bin.
                                string datapath = scratchDirectory + data.FolderName;
                                // A designer whose folder cannot be created is left out of
                                // project.xml altogether.
                                try
                                {
                                    if (!System.IO.Directory.Exists(datapath))
                                    {
                                        FileIO.CreateAndValidateDirectory(datapath);
                                    }
                                }
                                catch
                                {
                                    //do nothing - may not be able to get to certain folder (ppl directory comes to mind)
                                    continue;
                                }

                                //save data
                                if (saveAsBlank)
                                {
                                    // In a blank save, non-print designers lose their entities
                                    // file and resource folder, and no designer is saved. Print
                                    // folders keep their existing data.
                                    if (!ds.isPrintPacket)
                                    {
                                        string entfile = datapath + "entities.bin";
                                        if (System.IO.File.Exists(entfile))
                                        {
                                            try
                                            {
                                                System.IO.File.Delete(entfile);
                                            }
                                            catch 
                                            {
                                            }
                                        }
                                        DeleteDirectory(datapath + "resource");
                                    }
                                }
                                else if (isAutoSave)
                                {
                                    // Autosave rewrites a designer only when it has changes since
                                    // the last autosave.
                                    if (data.HasAutoSaveChanges())
                                    {
                                        data.Save(datapath);
                                    }
                                }
                                else
                                {
                                    data.Save(datapath);
                                }

                                //add datapath to designer node
                                XmlElement xDesigner = doc.CreateElement(data.KindDescription.ToLower());
                                XMLHelper.ToNode(xDesigner, doc, "id", data.ID.ToString());
                                XMLHelper.ToNode(xDesigner, doc, "title", data.Name);
                                XMLHelper.ToNode(xDesigner, doc, "summary", "");
                                string path = saveAsBlank ? "" : Path.GetDirectoryName(data.DataPath);
                                XMLHelper.ToNode(xDesigner, doc, "datapath", path);
                                XMLHelper.ToNode(xDesigner, doc, "tabbed", 0);
                                XMLHelper.ToNode(xDesigner, doc, "guid", data.Guid.ToString());

                                childNodes.AppendChild(xDesigner);

                                designerDataSaved++;
                            }
                        }
                    }


                    xSpace.AppendChild(childNodes);

                    xDesigns.AppendChild(xSpace);
                }

                if (!isAutoSave)
                {
                    mainForm.UpdateProgressBar(true, 80, 100);
                }

                UpdateStatus("Saving project files...");
                // Project-level files are written after the designer folders, and blank and
                // autosave modes are passed through.
                Project.Instance.SaveProject(scratchDirectory, false,"", saveAsBlank, isAutoSave);
                UpdateStatus("Saving submittal files...");
                if(saveAsBlank)
                {
                    string submittal = scratchDirectory + "submittal.bin";
                    if (System.IO.File.Exists(submittal))
                    {
                        try
                        {
                            System.IO.File.Delete(submittal);
                        }
                        catch 
                        {
                        }
                    }
                }
                else
                {
                    mainForm.SubmittalStageController.SaveSubmittal(scratchDirectory);
                }

                UpdateStatus("Clean folder structure...");
                
                // A blank save then deletes the products, project and submittals folders and every
                // top-level file except project.xml, which is rewritten just below. Designer
                // folders stay.
                if(saveAsBlank)
                {
                    if (!string.IsNullOrEmpty(scratchDirectory) && Directory.Exists(scratchDirectory))
                    {
                        var dirs = Directory.GetDirectories(scratchDirectory);
                        if (dirs != null)
                        {
                            foreach(var d in dirs)
                            {
                                string dir = new DirectoryInfo(d).Name;

                                if (dir.ToLower() == "products" || dir.ToLower() == "project" || dir.ToLower() == "submittals")
                                {
                                    DeleteDirectory(d);
                                }
                            }
                        }

                        var files = Directory.GetFiles(scratchDirectory);
                        if (files != null)
                        {
                            foreach (var f in files)
                            {
                                if (new FileInfo(f).Name.ToLower() != "project.xml")
                                {
                                    try
                                    {
                                        System.IO.File.Delete(f);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                        }
                    }
                }
                else if (!isAutoSave)
                {
                    // Unused designer and product folders are pruned only on normal saves, not on
                    // autosaves.
                    CleanProjectFolder(scratchDirectory);
                }

                UpdateStatus("Write project content...");

                // project.xml is written after every designer and project file, so it reflects all
                // the data written above.
                XmlTextWriter writer = new XmlTextWriter(scratchDirectory + "Project.xml", null);
                writer.Formatting = Formatting.Indented;
                doc.Save(writer);
                writer.Close();
                doc = null;
                writer = null;

                UpdateStatus("Write filelock content...");

                // Locks on both the target and the previous file are cleared before the file is
                // replaced, then the lock is taken again on the new name further down. Up to 10
                // attempts are made.
                if (!isAutoSave)
                {
                    var count = 0;
                    var trying = true;
                    while (count < 10)
                    {
                        count++;
                        try
                        {
                            UnlockFile(GetLockFileLocation(fileName));
                            if (!IsThisATemplate(LastOpenFile))
                            {
                                UnlockFile(GetLockFileLocation(LastOpenFile));
                            }

                            trying = false;
                        }
                        catch (Exception)
                        {

                        }

                        if (!trying)
                        {
                            break;
                        }
                    }

                    UpdateStatus("Finalizing...");

                    mainForm.UpdateProgressBar(true, 90, 100);

                    UpdateStatus("Compressing file...");
                    // The zip is built in the temp folder first, so the target file is replaced
                    // only once a complete archive exists.
                    string zipPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                    var filesToZip = Directory.EnumerateFiles(scratchDirectory, "*.*", SearchOption.AllDirectories);
                    // Any ".zip" already inside the scratch folder is left out of the archive.
                    filesToZip = filesToZip.Except(filesToZip.Where(x => x.EndsWith(".zip")));
                    CreateZipFromFileNames(scratchDirectory, zipPath, filesToZip);



                    //move to selected file location
                    UpdateStatus("Finalizing...");

                    string directory = Path.GetDirectoryName(fileName);

                    // If the folder still cannot be created, the copy below fails and the error
                    // reaches the outer catch.
                    if (!Directory.Exists(directory))
                    {
                        try
                        {
                            FileIO.CreateAndValidateDirectory(directory);
                        }
                        catch
                        {
                        }
                    }

                    // The previous file is kept next to the new one as ".vcbk", which is the
                    // backup type the open dialog accepts.
                    if (System.IO.File.Exists(fileName))
                    {
                        // The attributes are reset, so a read-only project file can still be moved
                        // aside to ".vcbk".
                        File.SetAttributes(fileName, FileAttributes.Normal);
                        FileIO.MoveFile(fileName, Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + ".vcbk"), true);
                    }

                    try
                    {
                        // The target is deleted first because File.Copy without overwrite throws
                        // when the target exists.
                        FileIO.DeleteFile(fileName);
                        System.IO.File.Copy(zipPath, fileName);
                        System.IO.File.Delete(zipPath);
                    }
                    catch
                    {
                        // If the copy fails and the target is gone, the backup is moved back to
                        // the project name before rethrowing, so the user keeps the previous file
                        // under its own name.
                        string backupFile = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + ".vcbk");
                        if (!System.IO.File.Exists(fileName) && System.IO.File.Exists(backupFile))
                        {
                            FileIO.MoveFile(backupFile, fileName, true);
                        }
                        throw;
                    }

                    //Clear UI
                    LastOpenFile = fileName;

                    UpdateStatus("Project Saved!");
                    mainForm.UpdateFormCaption();

                    // A save as template takes no lock.
                    if (!saveAsTemplate)
                    {
                        LockCurrentFile(true);
                    }

                    mainForm.ShowUIBusy(false, false);
                    mainForm.isDirty = false;
                }

                if (mainForm.ActiveDesigner != null)
                {
                    var designer = mainForm.ActiveDesigner as PrintDesigner;
                    if (designer != null)
                    {
                        designer.RefreshDesigner();
                    }
                }

                // The toast appears only for saves made from the backstage.
                if (!isAutoSaveParam && mainForm.BackStageVisible)
                {
                    mainForm.ShowToastNote("File saved!");
                }

            }
            catch (Exception ex)
            {
                UpdateStatus("");
                mainForm.ShowUIBusy(false, false);
                string error = "Cannot save Project.";
                if (isAutoSave == true)
                {
                    error = "Cannot auto save Project.";
                }

                // For "cannot access" errors, the quoted path in the message is used to list the
                // processes holding that file, and their names are added to the error report.
                string protection = "";
                if (ex.Message.ToLower().Contains("cannot access"))
                {
                    // For a message such as "The process cannot access the file
                    // 'C:\Jobs\Lobby.vsp' because...", start and end mark the two quotes and file
                    // becomes C:\Jobs\Lobby.vsp. A quote at position 0 is not used.
                    int start = ex.Message.IndexOf("'");
                    int end = ex.Message.LastIndexOf("'");
                    if (start > 0 && end > 0)
                    {
                        start++;
                        string file = ex.Message.Substring(start, end - start);
                        if (System.IO.File.Exists(file))
                        {
                            foreach (Process p in FileProcessLock.WhoIsLocking(file))
                            {
                                if (p.MainModule != null && p.MainModule.ModuleName != null)
                                {
                                    protection = protection + p.MainModule.ModuleName + Environment.NewLine;
                                }
                            }
                        }
                    }
                }

                mainForm.UI_HandleError(error, ex, protection);

            }
            #endregion

            isBusy = false;
            return true;
        }

        /// <summary>
        /// Deletes files one at a time and recurses into subfolders. Any file that cannot be
        /// removed is left behind, and then the folder delete fails silently.
        /// </summary>
        private void DeleteDirectory(string dir)
        {
            if (Directory.Exists(dir))
            {
                var files = Directory.GetFiles(dir);
                if (files != null)
                {
                    foreach (var file in files)
                    {
                        try
                        {
                            System.IO.File.Delete(file);
                        }
                        catch
                        {
                        }
                    }
                }

                foreach (var d in Directory.GetDirectories(dir))
                {
                    DeleteDirectory(d);
                }
            }

            try
            {
                // Non-recursive Directory.Delete fails on a folder that still holds entries, which
                // is why files and subfolders are removed first.
                Directory.Delete(dir);
            }
            catch
            {
            }
        }


        /// <summary>
        /// Archive entry names are taken relative to the parent of rootDirectroy. With a trailing
        /// backslash that parent is the folder itself, so for example "C:\s\P\Project.xml" becomes
        /// the entry "Project.xml".
        /// </summary>
        private static void CreateZipFromFileNames(string rootDirectroy, string zipFileName, IEnumerable<string> fileNames)
        {
            var parentDirName = Directory.GetParent(rootDirectroy).FullName + "\\";
            using (var zip = ZipFile.Open(zipFileName, ZipArchiveMode.Create))
            {
                foreach (var file in fileNames)
                {
                    // EnumerateFiles is lazy, so files can disappear between listing and zipping.
                    // Those that are gone are skipped.
                    if (File.Exists(file))
                    {
                        // A separator left at the front (Mono lists "dir\" + "/name") would make the
                        // entry an absolute path that opening refuses to extract.
                        var entryName = file.Substring(parentDirName.Length).TrimStart('\\', '/');
                        zip.CreateEntryFromFile(file, entryName);
                    }
                }
            }
        }

        /// <summary>
        /// Status text only, with no progress, and silent during an autosave.
        /// </summary>
        protected void UpdateStatus(string mes)
        {
            if (!isAutoSave)
            {
                _mainForm.UpdateStatus1(mes);
            }
        }

        /// <summary>
        /// Case is ignored, so any path containing the data folder name followed by "\Templates"
        /// counts, whatever the file. An empty or null path is not a template.
        /// </summary>
        public static bool IsThisATemplate(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            // Any path under the data folder's "templates" directory counts, including the
            // "common" subfolder, whichever separator the path is written with.
            return path.Replace('/', '\\').ToLower().Contains(frmMain.ProgramaDataFolderName.ToLower() + "\\templates");
        }

        /// <summary>
        /// The same match as IsThisATemplate, limited to the common subfolder. A path in a user
        /// templates folder returns false here.
        /// </summary>
        public static bool IsThisACommonTemplate(string path)
        {
            return path.Replace('/', '\\').ToLower().Contains(frmMain.ProgramaDataFolderName.ToLower() + "\\templates\\common");
        }

        /// <summary>
        /// Counts product IDs that designers use but the schedule cannot find. Each one becomes a
        /// corrupted placeholder product, and the ID seed is refreshed so new products do not reuse
        /// them.
        /// </summary>
        private static int CheckForMissingProducts()
        {
            int result = 0;
            HashSet<int> productIDs = new HashSet<int>();
            foreach (var designer in Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                // The set keeps each product ID once, so an ID used in several designers is
                // counted once.
                productIDs.UnionWith(designer.EntMgr.Products.Select(pi => pi.ProductID));
            }

            // The missing IDs are copied to an array first, so AddCorruptedProduct can change the
            // schedule without affecting the query being walked.
            foreach(var bad in productIDs.Where(id => Project.Instance.ProductSchedule.GetProduct(id) == null).ToArray())
            {
                result++;
                Project.Instance.ProductSchedule.AddCorruptedProduct(bad);
            }
            if (result > 0)
            {
                Project.Instance.ProductSchedule.UpdateIDManagerSeed();
            }

            return result;
        }

        /// <summary>
        /// Status and progress are shown only when not autosaving. progressMax goes to the splash
        /// screen, while the main progress bar is always out of 100.
        /// </summary>
        protected void UpdateStatus(string mes, int value, int progressMax)
        {
            if (!isAutoSave)
            {
                _mainForm.UpdateStatus1(mes);
                _mainForm.UpdateProgressBar(true, value, 100);
                VisualControls.Dialogs.SplashScreen.UdpateStatusTextWithStatus(mes, value, progressMax);
            }
        }

        /// <summary>
        /// Deferred open request, queued while background tasks are still running. It carries every
        /// argument of OpenProjectFile so the call can be replayed unchanged once the AsyncManager
        /// reports all tasks complete.
        /// </summary>
        private class OpenProjectFilePlaceholder : AsyncPlaceholder
        {
            public ProjectOpenSave owner;
            public string filename;
            public frmMain mainForm;
            public bool isAutoSaveParam;
            public string scratchDirectory;
            public bool creatingComparisonFile;
            public override void AllAsyncTasksComplete()
            {
                // Guard against a second completion callback opening the same file twice; the flag
                // is set before any work so a re-entrant call also returns early.
                if(alreadyActivated)
                {
                    return;
                }
                alreadyActivated = true;
                // Lift the block that was set when this placeholder was registered before
                // reopening, so the open itself and anything it starts can queue async work again.
                Project.Instance.AsyncManager.blockNewAsyncTasks = false;
                // AllAsyncTasksComplete may be raised off the UI thread, so the open is marshalled
                // back onto the main form's thread with Invoke, which waits for it to finish.
                mainForm.Invoke((Action)(() =>
                {
                    owner.OpenProjectFile(filename, mainForm, isAutoSaveParam, scratchDirectory, creatingComparisonFile);
                }));
                // Drop the references once the open has run so the placeholder does not keep the
                // form or this object alive.
                owner = null;
                mainForm = null;
            }
        }
    }
}
