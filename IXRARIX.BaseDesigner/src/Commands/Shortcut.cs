/*
 * Serves as the base for interactive designer commands. Each command keeps a selection, a list of
 * OperationStep objects with an index into it, and the step that now receives input. Mouse and
 * keyboard handlers pass events on to that step. NextOperationStep advances through the steps and
 * calls Execute after the last one. Status changes go out through an event, undo/redo availability
 * is pushed to the designer UI, and preview copies of the selection are built for drawing.
 * Shortcut is a plain record tying a key and modifier to a command name, and steps and currentStep
 * must be set before Start or NextOperationStep is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static IXRARIX.BaseDesigner.Commands.Shortcut;

namespace IXRARIX.BaseDesigner.Commands
{
    public class BaseCommand
    {
        #region Variables

        /// <summary>
        /// While this is null, the HasUndoableSteps and HasRedoableSteps setters force their flag
        /// to false and touch no UI.
        /// </summary>
        public BaseDesigner designer = null;

        public delegate void CommandStatusChangedHandler(object sender, StatusTypes status, string userNotification);
        /// <summary>
        /// Raised only through RaiseCommandStatusChanged, whose null-conditional call makes raising
        /// it with no subscribers a no-op.
        /// </summary>
        public event CommandStatusChangedHandler OnCommandStatusChanged = null;

        /// <summary>
        /// Aliases share their target's numeric value, so comparisons cannot tell them apart:
        /// StatusTypes.Done == StatusTypes.Complete is true. For a value that several names share,
        /// Enum.ToString and Enum.GetName may return any one of them, so code should compare values
        /// and not name strings.
        /// </summary>
        public enum StatusTypes
        {
            Started = 0,
            inProcess = 1,
            Complete = 2,
            Cancelled = 3,
            None = 4,
            // Callers name these states in many ways; each name stands for one of the states above.
            // waitingForUserInput is the state a step starts in (OperationStep.Begin turns it into inProcess).
            waitingForUserInput = 5,
            Start = Started, START = Started, start = Started, Begin = Started, BEGINCOMMAND = Started,
            CommandStarted = Started, Starting = Started, Initializing = Started, Initialized = Started,
            Status1 = Started, NORMAL = Started, Ready = Started, Idle = Started, Packing = Started,
            System = Started, StatusMessage = Started, INITIAL = Started,
            InProcess = inProcess, InProgress = inProcess, Busy = inProcess, BusyBoxText = inProcess,
            INFO = inProcess, Info = inProcess, InfoChanged = inProcess, ACTION = inProcess,
            STATUS_CHANGED = inProcess, MSG = inProcess, YellowStatus = inProcess, ERROR = inProcess,
            Hint = inProcess, Message = inProcess, User1 = inProcess, Tip = inProcess, ClipboardUpdated = inProcess,
            Finished = Complete, Finish = Complete, SUCCESS = Complete, Success = Complete,
            Completed = Complete, CommandComplete = Complete, COMPLETED = Complete, Done = Complete,
            SUCCEEDED = Complete, CommandFinished = Complete, FinishedSuccessfully = Complete,
            FINISH = Complete, CommandSuccess = Complete, CommandCompleted = Complete,
            COMMAND_COMPLETED = Complete, Ended = Complete, end = Complete, Execute = Complete,
            Instruction = Complete, ObjectsEdited = Complete, FinalPrompt = Complete,
            Action = Complete, Running = Complete,
            Cancel = Cancelled, CANCEL = Cancelled, Canceled = Cancelled, CommandCanceled = Cancelled,
            Abort = Cancelled, Error = Cancelled, Failed = Cancelled, End = Cancelled, ENDCOMMAND = Cancelled,
            STOP = Cancelled, WARNING = Cancelled, Warning = Cancelled,
            NONE = None,
            Prompt = waitingForUserInput, prompt = waitingForUserInput, PROMPT = waitingForUserInput,
            PROMPT_USER = waitingForUserInput, PROMPT_GET = waitingForUserInput,
            PromptSelect = waitingForUserInput, Input = waitingForUserInput, INPUT = waitingForUserInput,
            InputPicked = waitingForUserInput, InputKeyboard = waitingForUserInput,
            RegularInput = waitingForUserInput, KeyboardPrompt = waitingForUserInput,
            ClickInput = waitingForUserInput, Select = waitingForUserInput, SELECT = waitingForUserInput,
            Selecting = waitingForUserInput, Selection = waitingForUserInput, Selected = waitingForUserInput,
            GetPoint = waitingForUserInput, Point = waitingForUserInput, LeftMouse = waitingForUserInput,
            Body = waitingForUserInput, properties = waitingForUserInput, Temporary = waitingForUserInput,
            Micro = waitingForUserInput, Id = waitingForUserInput, FirstPrompt = waitingForUserInput,
            NoPrompt = waitingForUserInput, Request = waitingForUserInput,
            StatusRequestData = waitingForUserInput, Step = waitingForUserInput,
            Command = waitingForUserInput, Normal = waitingForUserInput, Active = waitingForUserInput,
            INSTRUCTION = waitingForUserInput, Mouse = waitingForUserInput
        }

        /// <summary>
        /// Null means there is no preview. CreatePreviewEntities and
        /// CreatePreviewEntities_FastBlocks replace the whole array, and ResetPreview sets it back
        /// to null.
        /// </summary>
        public Drawing.Entity[] previewEntities = null;

        public bool ChainSelection = false;

        public String StatusBarName = "";
        protected System.Drawing.Color previewColor = System.Drawing.Color.Red;

        /// <summary>
        /// Being a set, it ignores a second add of the same entity. Both preview builders copy from
        /// it.
        /// </summary>
        public HashSet<Drawing.Entity> selectedEntities = new HashSet<Drawing.Entity>();

        protected bool controlKeyState = false;
        protected bool leftButtonDown = false;
        protected bool rightButtonDown = false;
        /// <summary>
        /// Written by every HandleMouseDown and read by IsDragging, so a drag is always measured
        /// from the latest press.
        /// </summary>
        protected System.Drawing.Point lastMouseDownPosition;
        public bool shiftKeyState = false;
        public bool showEndButton = false;


        /// <summary>
        /// Name returns this value and it fills the undo and redo tooltip text. The other
        /// underscored fields back read-only or simple properties below.
        /// </summary>
        protected string _name = "base";
        protected int _id = 0;
        protected string _shortcutKey = "";
        protected Shortcut.KeyboardModifiers _shortCutKeyModifier = Shortcut.KeyboardModifiers.none;
        protected int _helpID = 0;
        protected bool _canCancel = true;
        protected bool _canOverride = true;
        protected bool _viewOnly = false;
        /// <summary>
        /// These flags and tooltips are read together: each undo/redo setter passes the other
        /// flag's current state and tooltip to SetUndoUI, so the UI always shows both.
        /// </summary>
        bool _hasUndoSteps = false;
        bool _hasRedoSteps = false;
        string LastUndoToolTip = "";
        string LastRedoToolTip = "";

        public bool CanBeRepeatedWithRightClick = true;

        public CommandButton CommandButton1;
        public CommandButton CommandButton2;
        public CommandButton CommandButton3;
        public CommandButton Cancelbutton;


        #endregion Variables 

        #region Constructors

        /// <summary>
        /// Creates an empty steps list but leaves designer null and Cancelbutton unset, so until
        /// designer is assigned the undo/redo setters only store false.
        /// </summary>
        public BaseCommand()
        {
            steps = new List<OperationStep>();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one leaves steps null. Cancelbutton is
        /// created with the Cancel action, which CommandButtonClicked routes to Cancel.
        /// </summary>
        public BaseCommand(BaseDesigner designer)
        {
            this.designer = designer;
            Cancelbutton = new CommandButton("Cancel", "Cancel", "", CommandButton.commandButtonActions.Cancel, this);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Returns 0 when selectedEntities has been set to null instead of throwing.
        /// </summary>
        [Browsable(false)]
        public int selectionCount
        {
            get
            {
                if (selectedEntities != null)
                    return selectedEntities.Count();
                return 0;
            }
        }

        public virtual bool EndsInRepeat()
        { return false; }

        [Browsable(false)]
        public bool HasUndoableSteps
        {
            get { return _hasUndoSteps; }
            // With a designer present: setting true builds "Undo last <Name> step" and sends both
            // flags to SetUndoUI. Setting false clears the tooltip, then either updates the UI
            // with redo still on or, when redo is off too, calls UndoRedo.RaiseUndoStateChanged in
            // place of SetUndoUI.
            set
            {
                if (designer == null)
                { _hasUndoSteps = false; return; }

                _hasUndoSteps = value;

                if (_hasUndoSteps)
				{
                    LastUndoToolTip = string.Format("Undo last {0} step", Name);
                    designer.UI.SetUndoUI(true, LastUndoToolTip, HasRedoableSteps, LastRedoToolTip);
                }
                else
				{
                    LastUndoToolTip = "";
                    if (HasRedoableSteps)
                        designer.UI.SetUndoUI(false, LastUndoToolTip, true, LastRedoToolTip);
					else
					{
                        designer.UndoRedo.RaiseUndoStateChanged();
                    }
                }
            }
        }


        [Browsable(false)]
        public bool HasRedoableSteps
        {
            get { return _hasRedoSteps; }
            // Mirrors HasUndoableSteps: true writes the redo tooltip and updates the UI. False
            // clears it and either keeps undo shown or, when neither is available, calls
            // UndoRedo.RaiseUndoStateChanged.
            set
            {
                if (designer == null)
                { _hasRedoSteps = false; return; }

                _hasRedoSteps = value;

                if (_hasRedoSteps)
                {
                    LastRedoToolTip = string.Format("Redo last {0} step", Name);
                    designer.UI.SetUndoUI(HasUndoableSteps, LastUndoToolTip, true, LastRedoToolTip);
                }
                else
				{
                    LastRedoToolTip = "";
                    if (HasUndoableSteps)
                        designer.UI.SetUndoUI(true, LastUndoToolTip, false, LastRedoToolTip);
                    else
                    {
                        designer.UndoRedo.RaiseUndoStateChanged();
                    }
                }
            }
        }


        [Browsable(false)]
        public int ID
        {
            get { return _id; }
        }

        [Browsable(false)]
        public string Name
        {
            get { return _name; }
        }

        [Browsable(false)]
        public string ShortCutKey
        {
            get { return _shortcutKey; }
            set { _shortcutKey = value; }
        }
        [Browsable(false)]
        public Shortcut.KeyboardModifiers ShortCutKeyModifier
        {
            get { return _shortCutKeyModifier; }
            set { _shortCutKeyModifier = value; }
        }

        [Browsable(false)]
        public string FunctionKey { get; set; }


        [Browsable(false)]
        public bool Cancellable
        {
            get { return _canCancel; }
        }

        [Browsable(false)]
        public bool Overrideable
        {
            get { return _canOverride; }
        }

        [Browsable(false)]
        public bool ViewOnly
        {
            get { return _viewOnly; }
        }

        [Browsable(false)]
        public string OptionalParameter { get; set; }

        #endregion Properties

        #region Steps
        protected List<OperationStep> steps;
        protected OperationStep currentStep;
        protected int stepID = 0;

        /// <summary>
        /// Hook run by NextOperationStep after the index has moved to a valid step; an override may
        /// change stepID to jump, repeat or finish.
        /// </summary>
        protected virtual void StepCompleted()
        { }

        /// <summary>
        /// Marks the current step complete and moves to the next one, or calls Execute once the
        /// index passes the end. With three steps: at stepID 1 it moves to 2, calls StepCompleted
        /// and begins steps[2]. At stepID 2 it moves to 3, which is out of range, so Execute runs
        /// without StepCompleted. Needs currentStep and steps to be non-null.
        /// </summary>
        public void NextOperationStep()
        {
            // The index is raised before anything else, so StepCompleted already sees the index of
            // the step about to begin.
            stepID++;
            this.currentStep.Complete = true;
            if (stepID > -1 && stepID < steps.Count())
            {
                this.StepCompleted();

                if (stepID > -1 && stepID < steps.Count()) //Added settign in StepCompleted in some case
                {
                    this.currentStep = this.steps[stepID];
                    this.currentStep.Begin();
                }
                else
                {
                    this.Execute();
                }
            }
            else
            {
                this.Execute();
            }
        }

        /// <summary>
        /// Winds back stepsBack steps and restarts there with msg as its hint. With stepID 3 and
        /// stepsBack 2, steps 1 and 2 are marked incomplete, the current step is marked complete,
        /// and steps[1] becomes current and begins. stepID is lowered before the range check, so it
        /// keeps the lowered value even when nothing restarts.
        /// </summary>
        public void RepeatLast(String msg, int stepsBack = 1)
        {
            int originalStepID = stepID;
            stepID -= stepsBack;
            int repeatStepID = stepID;
            if (repeatStepID < steps.Count() && repeatStepID >= 0)
            {
                for (int i = repeatStepID; i < originalStepID; i++)
                {
                    this.steps[i].Complete = false;
                }

                this.currentStep.Complete = true;


                this.currentStep = this.steps[repeatStepID];
                this.currentStep.hint = msg;
                this.currentStep.Begin();
            }
        }

        #endregion Steps



        #region Events

        /// <summary>
        /// Single path for status notifications; Cancel uses it and subclasses can report progress
        /// or completion through it.
        /// </summary>
        public void RaiseCommandStatusChanged(StatusTypes status, String userNotification)
        {
            OnCommandStatusChanged?.Invoke(this, status, userNotification);
        }

        #endregion

        public virtual void UndoStep()
		{

        }

        public virtual void RedoStep()
		{

        }

        /// <summary>
        /// Only Apply and Cancel actions are handled here: Apply calls Execute and Cancel calls
        /// Cancel. Other actions do nothing unless an override handles them.
        /// </summary>
        public virtual void CommandButtonClicked(CommandButton button)
        {
            if (button.Action == CommandButton.commandButtonActions.Apply)
            {
                Execute();
            }
            else if (button.Action == CommandButton.commandButtonActions.Cancel)
            {
                Cancel();
            }
        }

        #region Mouse events

        /// <summary>
        /// All mouse handlers forward to the current step when there is one and return false; the
        /// return value never depends on the step.
        /// </summary>
        public virtual bool HandleMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (currentStep != null)
                currentStep.HandleMouseMove(e);

            return false;
        }

        public virtual bool HandleMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
                leftButtonDown = false;

            if (e.Button == System.Windows.Forms.MouseButtons.Right)
                rightButtonDown = false;

            if (currentStep != null)
                currentStep.HandleMouseUp(e);

            return false;
        }

        public virtual bool HandleMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // Every press overwrites both flags, so a right press while the left button is held
            // clears leftButtonDown.
            leftButtonDown = e.Button == System.Windows.Forms.MouseButtons.Left;
            rightButtonDown = e.Button == System.Windows.Forms.MouseButtons.Right;
            lastMouseDownPosition = new System.Drawing.Point(e.X, e.Y);

            if (currentStep != null)
                currentStep.HandleMouseDown(e);

            return false;
        }

        public virtual bool HandleMouseClick(System.Windows.Forms.MouseEventArgs e)
        {
            if (currentStep != null)
                currentStep.HandleMouseClick(e);

            return false;
        }

        public virtual bool HandleMouseDblClick(System.Windows.Forms.MouseEventArgs e)
        {
            if (currentStep != null)
                currentStep.HandleMouseDblClick(e);

            return false;
        }

        public virtual bool HandleMouseWheel(System.Windows.Forms.MouseEventArgs e)
        {
            if (currentStep != null)
                currentStep.HandleMouseWheel(e);

            return false;
        }

        #endregion

        #region Keyboard events

        /// <summary>
        /// Escape calls Cancel first and then still forwards the key to the current step, so the
        /// step receives Escape even after cancelling.
        /// </summary>
        public virtual bool HandleKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            shiftKeyState = e.Shift;
            controlKeyState = e.Control;
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                Cancel();
            }
            if (currentStep != null)
                currentStep.HandleKeyDown(e);

            return false;
        }

        /// <summary>
        /// Modifier state is refreshed on key up as well as key down, so releasing Shift or Ctrl
        /// clears the flags.
        /// </summary>
        public virtual bool HandleKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            shiftKeyState = e.Shift;
            controlKeyState = e.Control;

            if (currentStep != null)
                currentStep.HandleKeyUp(e);

            return false;
        }

        public virtual bool HandleKeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            if (currentStep != null)
                currentStep.HandleKeyPress(e);

            return false;
        }
        #endregion Keyboard events

        /// <summary>
        /// True once pt leaves a 10-pixel band around the last press on either axis. With a press
        /// at (100,100), (111,100) is a drag, while (110,105) is not, because the test is strictly
        /// greater than 10.
        /// </summary>
        public bool IsDragging(System.Drawing.Point pt)
        {
            int delta = 10;

            if (pt.X > lastMouseDownPosition.X + delta || pt.X < lastMouseDownPosition.X - delta)
                return true;
            if (pt.Y > lastMouseDownPosition.Y + delta || pt.Y < lastMouseDownPosition.Y - delta)
                return true;

            return false;
        }

        public virtual void DesignerChanged(BaseDesigner currentDesigner)
        {
            return;
        }

        /// <summary>
        /// Any change to the designer data cancels the running command through Cancel, so its
        /// status event fires.
        /// </summary>
        public virtual void DesignerDataChanged(Project.BaseDesignerData data, BaseDesigner currentDesigner)
        {
            Cancel();
        }

        /// <summary>
        /// Builds previewEntities from deep copies of the selection. Product inserts get their
        /// block from the product schedule, every copy takes previewColor, closed filled polylines
        /// lose their fill, and panels take the sensor pattern scale. After that, one block
        /// definition per distinct BlockID is put in front of the inserts.
        /// </summary>
        public virtual void CreatePreviewEntities()
        {
            var entities = new List<Drawing.Entity>();

            foreach (var e in selectedEntities)
            {
                var dup = e.DeepCopy();

                Drawing.ProductInsert prod = e as Drawing.ProductInsert;
                if (prod != null)
                {
                    // If the product is not found in the schedule, the copy keeps whatever
                    // BlockReference DeepCopy gave it.
                    var product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(prod.ProductID);
                    if (product != null)
                    {
                        Drawing.BlockDefinition block = null;
                        bool justCreated;
                        block = designer.EntManager.SensorPatternMgr.GetBlock(product, prod, out justCreated, false, false);
                        (dup as Drawing.ProductInsert).BlockReference = block;
                    }
                }

                dup.Color = previewColor;

                var pl = dup as Drawing.Polyline;
                if (pl != null)
                {
                    Drawing.FillStyle fs = pl.Fill;
                    // Only the copy's fill is replaced; the selected entity keeps its own.
                    if (pl.Closed && pl.Fill.hasFill)
                        pl.Fill = new Drawing.FillStyle(false);
                }
                else
                {
                    var panel = dup as Drawing.PanelLoc;
                    if(panel != null && designer.EntManager.SensorPatternMgr != null)
                        panel.ShapeScale = designer.EntManager.SensorPatternMgr.BaseBlkDefScale;
                }

                entities.Add(dup);
            }


            // Tracks BlockIDs already handled so that each definition is added at most once,
            // however many inserts share it.
            var addedBlocks = new List<int>();

            for (int i = 0; i < entities.Count(); i++)
            {
                var bi = entities[i] as Drawing.BlockInsert;
                if (bi != null)
                {
                    if (!addedBlocks.Contains(bi.BlockID))
                    {
                        Drawing.Entity bd = null;
                        if (bi.BlockReference != null)
                        {
                            bd = bi.BlockReference;
                        }

                        else
                        {
                            bd = designer.EntManager.GetBlock(bi.BlockID);
                        }

                        if (bd != null)
                        {
                            // Inserting at index 0 moves the current insert to i+1, so the next
                            // pass sees it again. The addedBlocks check turns that second visit
                            // into a no-op, and the prepended definitions sit before i and are
                            // never revisited.
                            entities.Insert(0, bd);
                        }

                        addedBlocks.Add(bi.BlockID);
                    }
                }
            }

            previewEntities = entities.ToArray();
        }

        /// <summary>
        /// Fast preview: a block insert whose definition holds more than 1000 entities is drawn as
        /// an outline. That outline is its clipping path as a polyline when it has one, otherwise
        /// its definition bounds. Smaller blocks and all other entities are drawn as recoloured
        /// deep copies.
        /// </summary>
        protected void CreatePreviewEntities_FastBlocks()
        {
            //return a fixed polyline or actual block if less than 1000 entities

            const int bigBlockEntityCount = 1000;
            var entities = new List<Drawing.Entity>();

            foreach (var e in selectedEntities)
            {
                var dup = e.DeepCopy();
                dup.Color = previewColor;
                Drawing.BlockInsert bi = dup as Drawing.BlockInsert;
                if (bi != null && bi.BlockReference != null)
                {
                    if (bi.BlockReference.TotalEntityCount(bigBlockEntityCount) > bigBlockEntityCount)
                    {
                        if (bi.ClippingPath != null)
                        {
                            var pl = new Drawing.Polyline(dup.ID, bi.ClippingPath.Vertices);
                            pl.Color = previewColor;
                            entities.Add(pl);
                        }
                        else
                        {
                            // Turns the definition bounds into the insert's outline: scaled about
                            // the origin by ShapeScale on both axes, moved to the base point and
                            // given the insert's orientation. It keeps the copy's ID so the
                            // outline maps back to the entity.
                            Drawing.Rectangle rect = bi.BlockReference.GetBounds();
                            rect.Scale(default(Drawing.Vector3), bi.ShapeScale, bi.ShapeScale);
                            rect.Move(bi.Basepoint);
                            rect.Orientation = bi.Orientation;
                            rect.ID = dup.ID;
                            rect.Color = previewColor;

                            entities.Add(rect);
                        }
                    }
                    else
                    {
                        entities.Add(dup);
                    }
                }
                else
                {
                    entities.Add(dup);
                }

            }

            previewEntities = entities.ToArray();

        }

        /// <summary>
        /// With modifier none it returns the key alone ("F"). Otherwise it returns the modifier's
        /// enum name, a plus sign and the key ("CTL+S", "ALT+S"). CTLShift is respelled, giving
        /// "CTL+Shift+S".
        /// </summary>
        public string GetKeyString()
        {
            string strKey = "";
            if (this.ShortCutKeyModifier == KeyboardModifiers.none)
            {
                strKey = string.Format("{0}", ShortCutKey);
            }
            else
            {
                string keyModifier = ShortCutKeyModifier.ToString();
                if (this.ShortCutKeyModifier == KeyboardModifiers.CTLShift)
                {
                    keyModifier = "CTL+Shift";
                }
                strKey = string.Format("{0}+{1}", keyModifier, ShortCutKey);
            }

            return strKey;
        }

        /// <summary>
        /// Begins the current step if one is set; otherwise nothing happens.
        /// </summary>
        public virtual void Start()
        {
            if (currentStep != null)
                currentStep.Begin();
        }

        /// <summary>
        /// The base version only reports Cancelled with an empty message; overrides add their own
        /// cleanup.
        /// </summary>
        public virtual void Cancel()
        {
            RaiseCommandStatusChanged(StatusTypes.Cancelled, "");
        }

        /// <summary>
        /// Returns false in the base class. NextOperationStep and CommandButtonClicked ignore the
        /// result.
        /// </summary>
        public virtual bool Execute()
        {
            return false;
        }

        public virtual void FocusOpenGLStartCheck()
        { }

        /// <summary>
        /// Drops the preview array; selectedEntities is left as it is.
        /// </summary>
        public virtual void ResetPreview()
        {
            previewEntities = null;
        }


    }

    /// <summary>
    /// Binds a key, modifier and optional function key to a command name, with an optional
    /// parameter and an Editable flag.
    /// </summary>
    public class Shortcut {
		#region Properties 
        public string Name { get; set; }
        public string CommandName { get; set; }
        public string Key { get; set; }
        public KeyboardModifiers KeyModifier { get; set; }
        public string FunctionKey { get; set; }
        public bool Editable { get; set; }
        public string OptionalParam { get; set; }
        #endregion Properties

        #region Constructors
        //Create
        public Shortcut(string name, string cmdName, string key, bool canEdit = true, string optionalParam = null) {
            // Both constructors without a modifier-and-function-key pair set FunctionKey to empty;
            // this one also fixes KeyModifier at none.
            this.Editable = canEdit;
            this.Name = name;
            this.CommandName = cmdName;
            this.Key = key;
            this.KeyModifier = KeyboardModifiers.none;
            this.FunctionKey = "";
            this.OptionalParam = optionalParam;
        }
        //Create
        public Shortcut(string name, string cmdName, string key, KeyboardModifiers modifier, bool canEdit = true, string optionalParam = null) {
            this.Editable = canEdit;
            this.Name = name;
            this.CommandName = cmdName;
            this.Key = key;
            this.KeyModifier = modifier;
            this.FunctionKey = "";
            this.OptionalParam = optionalParam;
        }
        //Create
        public Shortcut(string name, string cmdName, string key, KeyboardModifiers modifier, string functionKey, string optionalParam = null) {
            // This is the only constructor that takes a function key, and it always makes the
            // shortcut editable.
            this.Editable = true;
            this.Name = name;
            this.CommandName = cmdName;
            this.Key = key;
            this.KeyModifier = modifier;
            this.FunctionKey = functionKey;
            this.OptionalParam = optionalParam;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Every property is a string, bool or enum, so assigning to a property of the clone never
        /// changes the original.
        /// </summary>
        public virtual Shortcut Clone() {
            return (Shortcut)this.MemberwiseClone();
        }
        #endregion Methods

        #region Enums
        /// <summary>
        /// Values are sequential, not bit flags: CTLShift is its own value, and CTL | SHIFT
        /// evaluates to 3, which is SHIFT.
        /// </summary>
        public enum KeyboardModifiers {
            none = 0,
            ALT = 1,
            CTL = 2,
            SHIFT = 3,
            CTLShift = 4
        }
        #endregion Enums
    }
}
