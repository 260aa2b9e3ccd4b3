using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.Project;
using IXRARIX.Common.Windows;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.ViewModifier;


namespace IXRARIX.BaseDesigner
{
    public partial class BaseDesigner : Form, IBaseDesigner
    {
        protected bool canClose = false;
        protected bool _isDirty = false;
        protected int lastSelectRibbonTab = 0;
        public bool canPopOut = false;
        public bool isPoppedOut = false;

        //The 3 side panels for a 1.5 window, drop 'em whenever we need 'em..
        public BasePropertiesPanel PropertyPanel;
        public BaseLayersPanel LayersPanel;
        public BaseStatisticsPanel StatisticsPanel;
        public BaseToolBoxPanel ToolBoxPanel;
        public BaseCorrectionsPanel AuditCorrectPanel;
        public BaseSmartRoomPanel SmartRoomPanel;
        public BaseAuditPanel SiteComments;
        public Print.PrintController PrintController;
        public DesignerClasses.BaseCADController ExportController;

        public Commands.CommandController CMDController;       

        public IXRARIX.Project.Design design;

        public AppUIController UI;
        public UndoController UndoRedo;

        public bool isUpdating { get;set; }
        public bool isClosing { get; set; }

        public int NotificationBarHeight;


        public bool HasActivated { get; set; }

        public Commands.BaseCommand LastCommand { get; set; }

        private int _designerID;
        /// <summary>
        /// a bool to indicate that the designer was initialzed
        /// </summary>
        protected bool fileSystemInitialized = false;
        public List<ButtonItem> rfOnlyBtns;

        /// <summary>
        /// the icon shown for this designer, if it has one
        /// </summary>
        protected Image designerIcon16;

        #region DUMMY HOOKS DO NOT USE THESE UNLESS WE FIND A BETTER PLACE TO PUT THE IDEA

        public virtual void SetSensorPatternUI() { }
        #endregion

        #region DESIGNER DATA ENCAPSULATION

        /// <summary>
        /// Set the underlying data using the guid, dont look for it by ID, because that sucks ass
        /// </summary>
        /// <param name="data"></param>
        /// <param name="designer"></param>
        public virtual void SetDesignerData(Project.BaseDesignerData data, bool fakeDesigner = false)
        {
            //save the current settings per the current active designer,  currently this only cares about dragging settings for designer3d
            IXRARIX.Project.Project.Instance.PreviousDesignerData = IXRARIX.Project.Project.Instance.GetDrawingData(this.DesignerID);

            // The outgoing command is remembered so SwitchDesignerData can notify it. This is
            // skipped while the DesignAudit command runs and for fake designers, so the previous
            // remembered command stays in place in both cases.
            if (this.CurrentCommandName != "DesignAudit" && !fakeDesigner)
            { 
                IXRARIX.Project.Project.Instance.PreviousDesignerCommand = this.currentCommand;
            }

            this.DesignerData = data;
            this.DesignerID = data.ID;

            design = IXRARIX.Project.Project.Instance.GetSpaceFromDesignerID(data.ID);

            Title = data.Name;

            // A fake designer only takes on the data, id, design and title. No panel reset, no
            // switch notification, and no new ViewManager is made.
            if (!fakeDesigner)
            { 
                if (this.PropertyPanel != null)
                {
                    // Properties are cleared before switching, so the panel never shows entities
                    // from the old data against the new.
                    this.PropertyPanel.SetProperties(null, false);
                }
                this.SwitchDesignerData(data);
                this.ViewManager = new IXRARIX.BaseDesigner.ViewModifier.ViewManager(data);
                this.ViewManager.Designer = this;
            }

        }

        /// <summary>
        /// the underlying data for drawing, and pulling and pushing final data
        /// </summary>
        protected Project.BaseDesignerData DesignerData;

        public EntityManager.EntityManager EntManager
        {
            // While DesignerData is null, the override set by OverrideEntityManager is used. Once
            // data is set, the data's manager always wins and the override is ignored.
            get { return (DesignerData == null) ? entityManager : DesignerData.EntMgr; }
        }

        private EntityManager.EntityManager entityManager { get; set; }

        /// <summary>
        /// Override underlying data for a short period to allow FIRST DETECTION designs..
        /// </summary>
        /// <param name="mgr"></param>
        public void OverrideEntityManager(EntityManager.EntityManager mgr)
        {
            entityManager = mgr;
        }

        /// <summary>
        /// Manage Drawing this data
        /// </summary>
        public ViewManager ViewManager { get; set; }

        /// <summary>
        /// the rf object on the data if there is one...
        /// </summary>
        public RadioFrequency.RFManager RFManager
        {
            get
            {
                if (DesignerData == null)
                {
                    return null;
                }
                return DesignerData.RFMgr;
            }
        }

        //the command the user is currently doing on the designer
        //this is most important to the mouse and keyboard controls..
        public Commands.BaseCommand currentCommand;

        public string CurrentCommandName
        {
            get { return (currentCommand != null) ? currentCommand.Name : ""; }
        }


        public Project.BaseDesignerData.Kind? DesignerDataKind { get { return (DesignerData == null) ? (Project.BaseDesignerData.Kind?)null : DesignerData.KindOfDesigner; } }

        public Guid? DesignerDataId { get { return (DesignerData == null) ? (Guid?)null : DesignerData.Guid; } }

        public virtual void ResetOriginalTextInTextEditCommand()
        {
            return;
        }

        /// <summary>
        /// Defining a new interface to get the entities selected in current command. For svgf
        /// </summary>
        /// <returns>The entities currently selected in the command, if no command then null</returns>
        public List<Entity> currentCommandSelectedEntities
        {
            get
            {
                // Returns a copy, so changes to the list do not affect the command's selection.
                // Use the Add and Remove methods instead.
                return (currentCommand != null) ? currentCommand.selectedEntities.ToList():null;
            }
        }

        public bool RemoveSelectedCommandEntity(Entity ent)
        {
            if (ent == null)
            {
                return false;
            }
            return RemoveSelectedCommandEntity(ent.ID);
        }

        public bool RemoveSelectedCommandEntity(int entID)
        {
            bool removed = false;

            if (currentCommand != null)
            {
                if (currentCommand.selectedEntities != null)
                {
                    // Removal matches by ID, not by reference, and takes only the first match.
                    Entity ent = currentCommand.selectedEntities.FirstOrDefault(x => (x.ID == entID));
                    if (ent != null)
                    {
                        currentCommand.selectedEntities.Remove(ent);
                        removed = true;
                    }
                }
                
            }

            return removed;
        }

        public void AddSelectedCommandEntities(IList<Entity> ents)
        {
            if (currentCommand != null && ents != null)
            {
                if (currentCommand.selectedEntities != null)
                {
                    foreach(Entity ent in ents)
                    {
                        if (ent != null)
                        {
                            currentCommand.selectedEntities.Add(ent);
                        }
                    }
                }
            }
        }
        #endregion

        #region TITLE SUMMERY AND MISC
        /// <summary>
        /// The designer title for the notebook tabs etc..
        /// </summary>
        public virtual string Title { get; set; }

        /// <summary>
        /// The Summary of form contents, for long mouse overs indlude any files associated and save date of last save..(future)
        /// </summary>
        public string Summary { get; set; }


        /// <summary>
        /// The id of the designer, the database id of the designer for other instance details
        /// </summary>
        public int DesignerID { get { return _designerID; } set { _designerID = value; } }

        /// <summary>
        /// Distinguish if the current calling handle is to a printpage or not..
        /// </summary>
        public bool IsPrintPage
        {
            get
            {
                return (this.PrintController != null);
            }
        }

        /// <summary>
        /// if a designer supports fancy icons, 16.png32 for it
        /// </summary>
        public virtual Image DesignerIcon16 { get { return designerIcon16; } }
        #endregion

        #region DESIGNER HANDLING FUNCTIONS
        public string DesignerName = "base";
        private string mDesignerDataPath = "";
        /// <summary>
        /// ALL PURPOSE, FILEIO , if we havent crated a folder for this designer yet, do it now..
        /// </summary>
        public string DesignerDataPath
        {
            get
            {
                // The path is rebuilt on every read from the current DesignerID, so changing the
                // id moves to a different folder. For example, DesignerName "base" with id 12
                // gives "<ProjectDataPath>base_12\". The trailing backslash is relied on by the
                // callers that append names.
                mDesignerDataPath = IXRARIX.Project.Project.Instance.Properties.ProjectDataPath + DesignerName + "_" + DesignerID.ToString() + "\\";
                try
                {
                    // Failures are swallowed, so a read of this property never throws. Callers
                    // that need the folder to exist should use CreateDesignerFolder, which reports
                    // errors.
                    IXRARIX.Common.FileIO.CreateAndValidateDirectory(mDesignerDataPath);
                }
                catch
                {
                }
                return mDesignerDataPath;
            }
        }

        public string DesignerFolderName { get { return DesignerName + "_" + DesignerID.ToString() + "\\"; } }
        /// <summary>
        /// make sure the folder exists for this juicy designer
        /// REFACTORED USING EXCEPTIONS FOR THE UI 3-14-15
        /// </summary>
        public virtual void CreateDesignerFolder()
        {
            try
            {
                IXRARIX.Common.FileIO.CreateAndValidateDirectory(this.DesignerDataPath);
            }
            catch (Exception ex)
            {
                UI.HandleError("Cannot create directory", ex, "CreateDesignerFolder()");
            }
        }

        /// <summary>
        /// Creates a unique file name under the resource subfolder for a specific designer... 
        /// Current only used for sldworks file names...
        /// </summary>
        /// <param name="originalFileName"></param>
        /// <param name="extensionNoPeriod">Extension if any (i.e. docx, pdf, xlsx etc)</param>
        /// <returns></returns>
        public string CreateResourceFileName(string originalFileName, string extensionNoPeriod)
        {
            string resourceFolder = this.DesignerDataPath + "resource\\";
            if (!Directory.Exists(resourceFolder))
            {
                Directory.CreateDirectory(resourceFolder);
            }
            
            // The name comes from Path.GetRandomFileName, so originalFileName is not used and does
            // not appear in it. An empty extension still leaves a trailing period.
            string newFileName = Path.Combine(resourceFolder, Path.GetRandomFileName() + "." + extensionNoPeriod);            
            return newFileName;
        }

        /// <summary>
        /// keyword to use for UI LayoutQueueHandler windows to persist the values of designer tool windows
        /// </summary>
        /// <returns></returns>
        public virtual string PopoutIdentifier()
        {
            return this.Title;
        }

        /// <summary>
        /// Track if we need to prompt the user to save changes
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return this._isDirty;
            }
            set
            {
                this._isDirty = value;
            }
        }
        #endregion

        public delegate void ExecuteProjectCommandHandler(int CommandID, Commands.CommandArgs OptionalCommandArgs);
        public event ExecuteProjectCommandHandler ExecuteThisProjectCommand;

        public BaseDesigner(string title, string summary, int id, IXRARIX.Project.Design design)
        {
            InitializeComponent();

            this.isUpdating = true;
            this.DesignerID = id;
            this.Title = title;
            this.Summary = summary;
            this.design = design;

            this.CMDController = new Commands.CommandController(this);

            this.UI = new AppUIController(this);
            this.UpdateCaption();
            this.isUpdating = false;
        }

        public BaseDesigner(): base()
        {
            InitializeComponent();            
        }

        #region STD FORM HANDLING
        /// <summary>
        /// standard closing for a designer / managed form,, can be overriden i.e for dirty checking etc..
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseDesigner_FormClosing(object sender, FormClosingEventArgs e)
        {
            isClosing = true;

            // When the MDI parent closes and this designer is not closable, the handler returns
            // without cancelling, so the form really closes. In every other case closing only
            // hides the form, unless CloseForm set canClose first.
            if (e.CloseReason == CloseReason.MdiFormClosing && canClose == false)
            {
                return;
            }
            this.Visible = false;
            e.Cancel = !canClose;
        }
        #endregion

        #region GENERAL FUNCTIONS

        public virtual void SaveDesigner(string ScratchDirectory, bool SaveAsTemplate)
        {
        }

        public virtual void SaveDesignerState()
        {
        }

        public virtual void OpenDesigner(string ScratchDirectory, bool FromTemplate)
        {
        }

        /// <summary>
        /// Show the dialog to set properties on this designer..
        /// </summary>
        public virtual void ApplyProjectSettings(bool overrideExisting, bool overrideSheetName)
        {
        }

        /// <summary>
        /// Get the app settings and try and interpret them
        /// Property Panel, Popouts, shortcuts, and toolbox shipped so far, 
        /// THIS MIGHT CHANGE WIDELY AS WE ADD TO THE LAYOUT MANAGER
        /// </summary>
        /// <param name="settings"></param>
        public virtual void ApplyDesignerSettings(ApplicationSettings settings)
        {
            if (this.LayersPanel != null)
            {
                this.LayersPanel.ApplyUserSettings(IXRARIX.Project.Project.Instance.settings);
            }

            if (this.PropertyPanel != null)
            {
                this.PropertyPanel.ApplyUserSettings(IXRARIX.Project.Project.Instance.settings);
            }
            if (this.AuditCorrectPanel != null)
            {
                this.AuditCorrectPanel.ApplyUserSettings(IXRARIX.Project.Project.Instance.settings);
            }
            if (this.ToolBoxPanel != null)
            {
                this.ToolBoxPanel.ApplyUserSettings(IXRARIX.Project.Project.Instance.settings);
            }

            if (this.currentCommand != null)
            {
                // Shortcut keys are reapplied only while a command is running.
                settings.ShortCuts.ApplyShorcutKeys(this.CMDController.GetCommands());
            }
        }

        /// <summary> Apply an object filter.  can be used for ranking or other queries..
        /// The user can defire to apply a filter to 
        /// which entities / bjects will be visible / selectable..  Not all derived designer debit are required
        /// to implement this, as a visibility battle has brokenout between layers and this tool
        /// </summary>
        public virtual void ApplyObjectFilter(object obj) {}

        /// <summary>
        /// Open the ribbon based windows on the MDI form..
        /// </summary>
        public virtual void ShowDesigner()
        {
        }

        public virtual void ActivateDesigner()
        {
            this.HasActivated = true;
            this.isClosing = false;
            if (this.ToolBoxPanel != null)
            {
                this.ToolBoxPanel.UpdateProjectTools();
            }            
        }

        public virtual void SwitchDesignerData(Project.BaseDesignerData data)
        {
            //save per designer camera settings
            if (IXRARIX.Project.Project.Instance.PreviousDesignerData != null && IXRARIX.Project.Project.Instance.PreviousDesignerCommand != null)
            {
                // The remembered command from the previously active designer is told the data
                // changed. It receives this designer, not its own.
                IXRARIX.Project.Project.Instance.PreviousDesignerCommand.DesignerDataChanged(data, this);
            }

        }

        /// <summary>
        /// Call before OPEN designer, especially for closing temporary toolbox this designer, i.e designer 3d,, we "close" it, 
        /// so a second one wont load in for Bytheway..
        /// </summary>
        public virtual void ChangeScene(Scenes scene)
        {
        }
        
        public virtual void DeActivateDesigner()
        {
            IXRARIX.Project.Project.Instance.PreviousDesigner = this;
        }

        /// <summary>
        /// only really useful for designerSpreadSheet, which can have complicated item to item dependencies
        /// that should update when data changes, like animation update2d(), until that designer gets fixed.
        /// </summary>
        public virtual void RefreshDesigner()
        {
        }

        /// <summary>
        /// Called on data change with added, and removed lists to update the desginer UI,  (more efficent updates,, gui calls are slow)
        /// </summary>
        public virtual void RefreshDesigner(Entity[] added, Entity[] updated, Entity[] removed)
        {
        }

        /// <summary>
        /// Called by the layers panel on UI Change to reflect the underlying change on a designer that it is the maintainer of those entities
        /// so that it can update its internal state and gui
        /// </summary>
        public virtual void LayerStateChanged(Entity[] added, Entity[] updated, Entity[] removed)
        {
        }


        /// <summary>
        /// dump / delete all resources
        /// </summary>
        public virtual void UnloadDesigner()
        {
        }

        /* Handle a menu/ribbon command ID by taking the appropriate actions
         * return the command id to carry it on to forms the original launches from..
         * */
        public virtual bool ExecuteCommand(int CommandID, Commands.CommandArgs OptionalCommandArgs)
        {
            return false;
        }

        /// <summary>
        /// Defines additional functionality for executing a command ID
        /// </summary>
        /// <param name="CommandID">The command ID to execute with additional functionality</param>
        /// <param name="OptionalCommandArgs">Additional command arguments</param>
        /// <returns>Returns true if successful else false</returns>
        public virtual bool ExecuteCommandComplete(int CommandID, Commands.CommandArgs OptionalCommandArgs)
        {
            return true;
        }

        /// <summary> Occaionally when we process command, we check to see
        /// if a known bad race condition is going to freak us out,, so
        /// evoke the command processor's ability to determine that
        /// operation
        /// </summary>
        public virtual bool CanExecuteCommand(int CommandID, Commands.CommandArgs OptionalCommandArgs)
        {
            return true;
        }

        /// <summary>
        /// In the event of a data change, update the caption as necessary
        /// </summary>
        public virtual void UpdateCaption()
        {
            this.Text = this.Title;
        }

        /// <summary>
        /// use this to handle adding a custom icon to dialogs etc..  NOT PREFEARRED for main dialogs, 
        /// but when used on menus as Flags..
        /// </summary>
        /// <param name="img"></param>
        protected void SetFormIcon(Image img)
        {
            Icon = IXRARIX.Common.Windows.Windows.SetFormIcon(img);
        }

       

        /// <summary>
        /// Return the unique ID of the main window for use in multiple instances..
        /// </summary>
        /// <returns></returns>
        public virtual string GetDesignerTitle()
        {
            return Title;
        }        

        public int GetCurrentRibbonTab()
        {
            return this.lastSelectRibbonTab;
        }

        public virtual Bitmap GetImageFromEntities(int width, int height, List<Drawing.Entity> dbEntities, Color? background = null)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Defines changes to the interface in response to the selected ribbon tab changed event in the base form, if any.
        /// </summary>
        /// <param name="name">The previously selected ribbon tab name</param>
        /// <param name="index">The currently selected ribbon tab index number. </param>
        public virtual void SelectedRibbonTabChanged(string name, int index)
        {
            this.lastSelectRibbonTab = index;
        }

        public virtual Memento CreateMemento(ICollection<Entity> ents)
        {
            var mem = new Memento(ents, this, false);
            return mem;
        }        

        public virtual void ApplyMemento(Memento changeTo, Memento changeFrom)
        {
        }

        /// <summary>
        /// Clean up a form and guarantee its dispose.. for garbabe collectors
        /// </summary>
        public void CloseForm()
        {
            this.isClosing = true;
            this.UnloadDesigner();
            // canClose has to be set before Close, otherwise the FormClosing handler cancels the
            // close and only hides the form. Both branches do the same thing.
            this.canClose = true;
            if (this.Visible)
            {
                Close();
                Dispose();
            }
            else
            {
                Close();
                Dispose();
            }
        }
        

        protected void designerCommand1_Executed(object sender, EventArgs e)
        {
            // this guys thinks he's a ribbon button.. this is a complicated one.

            ICommandSource cmd = sender as ICommandSource;

            // Numeric parameters run as that command id with no name. Otherwise cmdID is 0 after
            // the failed TryParse, and the parameter text is passed as the command name. The cast
            // to string throws if the parameter is not a string, and the handler assumes the
            // sender is a BaseItem.
            if (cmd.CommandParameter != null)
            {
                int cmdID = -1;

                //We need the item, so we can handle dynamically 
                //maybe the tag contains a better name than the commandparameter for this referebce..
                string tag = "";
                BaseItem item = (BaseItem)sender;
                if (item.Tag != null)
                {
                    tag = item.Tag.ToString();
                }

                if (Int32.TryParse((string)cmd.CommandParameter, out cmdID))
                {
                    ExecuteCommand(cmdID, new Commands.CommandArgs(cmdID, "", tag));
                }
                else
                {

                    ExecuteCommand(cmdID, new Commands.CommandArgs(cmdID, item.CommandParameter.ToString(), tag));
                }

            }
        }

        public void StartCommand(string cmdName, string cmdParameter)
        {
            // Id 0 with a name means the command is picked by name, not by id.
            ExecuteCommand(0, new Commands.CommandArgs(0, cmdName, cmdParameter));
        }

        protected void projectCommand1_Executed(object sender, EventArgs e)
        {
            ICommandSource source = sender as ICommandSource;

            string cmdIDstring = "";
            if (source.CommandParameter != null)
            {
                cmdIDstring = source.CommandParameter.ToString();
            }

            // Only numeric parameters are forwarded to project listeners. There is no null check
            // on the event, so it throws when nothing is subscribed.
            if(String.IsNullOrEmpty(cmdIDstring) == false)
            {
                int cmdID = -1;
                if (int.TryParse(cmdIDstring, out cmdID))
                {
                    //We need the item, so we can handle dynamically 
                    //maybe the tag contains a better name than the commandparameter for this referebce..
                    BaseItem item = (BaseItem)sender;
                    string tag = "";
                    if (item.Tag != null && item.Tag is string)
                    {
                        tag = item.Tag.ToString();
                    }

                    ExecuteThisProjectCommand(cmdID, new Commands.CommandArgs(cmdID, "", tag));
                }
            }            
        }
        #region Desginer Event Handlers
        private void BaseDesigner_Deactivate(object sender, EventArgs e)
        {
            DeActivateDesigner();
        }
        #endregion

        #region Mouse Key Wrappers

        /// <summary>
        /// Prepares the command by setting it as the currentcommand in the designer.
        /// </summary>
        /// <param name="cmd">The command to prepare</param>
        public void StartCommand(IXRARIX.BaseDesigner.Commands.BaseCommand cmd)
        {
            // The outgoing command is cancelled before its selection is read, so whatever Cancel
            // does to selectedEntities is what the new command inherits. If the cancel raises
            // Cancelled through the status handler, currentCommand is set to null first and the
            // new command starts with an empty set.
            if (currentCommand != null)
            {
                currentCommand.Cancel();
            }

            // Carry the selection across commands: the new command gets the same HashSet instance,
            // not a copy, so edits made by either command show in the other. With no running
            // command it starts empty rather than null, which keeps RemoveSelectedCommandEntity
            // and AddSelectedCommandEntities working.
            HashSet<Entity> selectedEntities = (currentCommand != null) ? currentCommand.selectedEntities : new HashSet<Entity>();

            // Subclass hook for restoring saved properties onto the command. It runs before the
            // command becomes current, so CurrentCommandName still reports the outgoing command
            // while it runs.
            this.SetSavedCmdProps(cmd);

            currentCommand = cmd;
            currentCommand.designer = this;
            
            // Each start adds one more handler subscription. Only the Cancelled and Complete paths
            // of CurrentCommand_OnCommandStatusChanged remove it, so a command object started
            // twice without ending gets the handler twice.
            currentCommand.OnCommandStatusChanged += new Commands.BaseCommand.CommandStatusChangedHandler(CurrentCommand_OnCommandStatusChanged);
            
            // The selection must be attached before Start, because Start may read or raise events
            // that read selectedEntities.
            currentCommand.selectedEntities = selectedEntities;
            
            cmd.FocusOpenGLStartCheck();
            
            currentCommand.Start();
            
            
        }

        /// <summary>
        /// Unlike the single-argument overload, this one drops the previous selection. The set is
        /// toSelect, or an empty set when toSelect is null. Duplicate entities in toSelect collapse
        /// through ToHashSet.
        /// </summary>
        public void StartCommand(Commands.BaseCommand cmd, List<Entity> toSelect)
        {
            if (currentCommand != null)
            {
                currentCommand.Cancel();
            }

            this.SetSavedCmdProps(cmd);

            currentCommand = cmd;
            currentCommand.designer = this;
            currentCommand.OnCommandStatusChanged += CurrentCommand_OnCommandStatusChanged;

            if (toSelect != null)
            {
                currentCommand.selectedEntities = toSelect.ToHashSet();
            }
            else
            {
                currentCommand.selectedEntities = new HashSet<Entity>();
            }
            
            cmd.FocusOpenGLStartCheck();

            currentCommand.Start();
        }

        /// <summary>
        /// Resumes the command.
        /// </summary>
        /// <param name="cmd">The command to resume.</param>
        public void ResumeCommand(Commands.BaseCommand cmd)
        {
            // Resume does not cancel the running command, set designer, or call Start. It only
            // rebinds the current command and its status handler, so cmd must already be set up
            // for this designer.
            currentCommand = cmd;            
            currentCommand.OnCommandStatusChanged += new Commands.BaseCommand.CommandStatusChangedHandler(CurrentCommand_OnCommandStatusChanged);
            cmd.FocusOpenGLStartCheck();
        }

        /// <summary>
        /// Cancels the current command
        /// </summary>
        public void CancelCurrentCommand()
        {
            if (currentCommand != null)
            {
                currentCommand.Cancel();
            }
        }

        protected virtual void SetSavedCmdProps(Commands.BaseCommand cmd) { }

        /// <summary>
        /// Handles the mouse move event
        /// </summary>
        /// <param name="e">The mouse event arguements</param>
        /// <returns></returns>
        public virtual bool HandleMouseMove(MouseEventArgs e)
        {
            return (currentCommand != null && currentCommand.HandleMouseMove(e));
        }

        /// <summary>
        /// Handles the mouse up event
        /// </summary>
        /// <param name="e">The mouse event arguments</param>
        /// <returns></returns>
        public virtual bool HandleMouseUp(MouseEventArgs e)
        {
            return (currentCommand != null && currentCommand.HandleMouseUp(e));
        }

        public virtual bool HandleMouseDown(MouseEventArgs e)
        {
            return (currentCommand != null && currentCommand.HandleMouseDown(e));
        }

        public virtual bool HandleMouseClick(MouseEventArgs e)
        {
            return (currentCommand != null && currentCommand.HandleMouseClick(e));
        }

        public virtual bool HandleMouseDblClick(MouseEventArgs e)
        {
            return (currentCommand != null && currentCommand.HandleMouseDblClick(e));
        }

        public virtual bool HandleMouseWheel(MouseEventArgs e)
        {
            return (currentCommand != null && currentCommand.HandleMouseWheel(e));
        }

        public virtual bool HandleKeyPress(KeyPressEventArgs e)
        {
            // A key press goes to the UI when there is no command or when the command does not
            // consume it. The method itself always returns false.
            if (currentCommand == null)
            {
                UI.RaiseKeyPressEvent(e);
            }
            else if (!currentCommand.HandleKeyPress(e))
            {
                UI.RaiseKeyPressEvent(e);
            }

            return false;
        }

        public virtual bool HandleKeyDown(KeyEventArgs e)
        {
            // Key-down is always raised to the UI first, whatever the command does with it.
            UI.RaiseKeyDownEvent(e);

            if (currentCommand != null)
            {
                // An overrideable command lets a matching shortcut launch another command through
                // ExecuteCommand. The current command is not given the key in that case, and the
                // method returns false.
                if (currentCommand.Overrideable)
                {
                    Commands.BaseCommand cmd = this.CMDController.GetCMDByShortCut(e);
                    if (cmd != null)
                    {
                        ExecuteCommand(cmd.ID, new Commands.CommandArgs(cmd.ID, cmd.Name, cmd.OptionalParameter == null ? "" : cmd.OptionalParameter));
                    }
                    else
                    {
                        return currentCommand.HandleKeyDown(e);
                    }
                }
                else
                {
                    return currentCommand.HandleKeyDown(e);
                }
            }
            else
            {
                // With no running command, a shortcut key starts its command directly through the
                // controller. This bypasses StartCommand, so designer, SetSavedCmdProps and
                // selectedEntities are not set here.
                currentCommand = this.CMDController.GetCMDByShortCut(e);
                if (currentCommand != null)
                {
                    currentCommand.OnCommandStatusChanged += new Commands.BaseCommand.CommandStatusChangedHandler(CurrentCommand_OnCommandStatusChanged);
                    currentCommand.FocusOpenGLStartCheck();
                    currentCommand.Start();
                }                
            }
            return false;
        }

        public virtual bool HandleKeyUp(KeyEventArgs e)
        {
            return (currentCommand != null && currentCommand.HandleKeyUp(e));
        }

        /// <summary>
        /// Updates the current command when a status has changed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="status">The status of the command</param>
        /// <param name="userNotification">Notification to send to the user</param>
        public void CurrentCommand_OnCommandStatusChanged(object sender, Commands.BaseCommand.StatusTypes status, string userNotification)
        {
            if (!string.IsNullOrEmpty(userNotification))
            {
                UI.RaiseUpdateUIStatus1(userNotification);
            }

            // Started updates the property panel for every command except the Select and
            // PrintSelect families. Matching is by name prefix, so any command whose Name starts
            // with "Select" is skipped too. A designer without a property panel skips the update.
            if (status == Commands.BaseCommand.StatusTypes.Started
                && this.PropertyPanel != null
                && !currentCommand.Name.StartsWith("Select")
                && !currentCommand.Name.StartsWith("PrintSelect"))
            {
                this.PropertyPanel.SetCommandProperties(currentCommand);
            }
            else if (status == Commands.BaseCommand.StatusTypes.Cancelled || status == Commands.BaseCommand.StatusTypes.Complete)
            {
                // Keep a reference before clearing currentCommand so CommandEnded and the name
                // checks below still see the command that just finished.
                Commands.BaseCommand lastCommand = currentCommand;
                if (currentCommand != null)
                {
                    // The handler is removed before currentCommand is nulled, so a second
                    // Cancelled or Complete from the same command does not come back here. If it
                    // did, lastCommand would be null and lastCommand.Name would fail below.
                    currentCommand.OnCommandStatusChanged -= new Commands.BaseCommand.CommandStatusChangedHandler(CurrentCommand_OnCommandStatusChanged);
                }
                // Clearing currentCommand before CommandEnded lets an override start a new command
                // from CommandEnded without it being overwritten afterward.
                currentCommand = null;
                CommandEnded(status, lastCommand);

                if (status == Commands.BaseCommand.StatusTypes.Cancelled)
                {
                    UI.RaiseUpdateUIStatus1("");
                }

                // View-only commands (CalculateRF, Zoom, Undo, Redo, Toggle, Pan, by name prefix)
                // end without reloading the selected side panel, so the panel keeps its state
                // across them.
                if (!lastCommand.Name.StartsWith("CalculateRF") &&
                    !lastCommand.Name.StartsWith("Zoom") &&
                    !lastCommand.Name.StartsWith("Undo") &&
                    !lastCommand.Name.StartsWith("Redo") &&
                    !lastCommand.Name.StartsWith("Toggle") &&
                    !lastCommand.Name.StartsWith("Pan"))
                {
                    UI.RaiseUILoadSidePanelSelected(true);
                }
            }
        }

        public virtual void CommandEnded(Commands.BaseCommand.StatusTypes status, Commands.BaseCommand lastCommand)
        {

        }
        #endregion


        public virtual void ChangedToOfflineMode()
        {

        }
        public virtual void ChangedToOnlineMode()
        {

        }

        public virtual void UpdateRoomLabelsVisibility()
        {

        }

        public virtual void UpdateNPSVisibility()
        {

        }

        public virtual void UpdateRoomFillsByAssignment()
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Exceptions from the base dispose are swallowed, so disposing twice or during
            // teardown does not throw to the caller.
            try
            {
                base.Dispose(disposing);
            }
            catch (Exception)
            {
                //Fail siletly for now... 9-8-15
            }
        }

    }
}
