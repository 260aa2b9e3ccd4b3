/*
 * Interactive review of room-to-radio wireless assignments: hovering a device or room draws
 * preview lines from the room to its assigned radio and to each candidate radio from RFManager,
 * coloured by signal strength. When the selection step completes, the hovered room is reassigned
 * to a candidate radio, cycling through the sorted candidates on repeated clicks in the same room,
 * and each change becomes an undo item. Tab cycles the display mode, and Return or parameter 3
 * opens the assign-all dialog. ShowResult writes currentRoom, assignedRadioInsert and
 * optimalRadioInsertsList on every hover, and StepCompleted reads them, so a click acts on
 * whatever the last hover computed. Undo, redo and the room-fill toggle start another command and
 * then restart this one, with isInturrupted suppressing setup and teardown.
 */
using IXRARIX.BaseDesigner;
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.SharedData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Display RF Connections")]
    public class RFConnections : baseOpenGLCommand
    {
        /// <summary>
        /// Hover draws only the room under the cursor; SubOptimal draws every room whose assigned
        /// strength compares lower than its best candidate's; All draws every room. Tab cycles in
        /// this order, and UpdateParameter maps 0, 1 and 2 to these values.
        /// </summary>
        public enum DisplayMode
        {
            Hover,
            SubOptimal,
            All
        }

        private string ribbonTabName = "Signal Review";
        /// <summary>
        /// Ribbon tab shown while the command runs and hidden again in CompleteCommand.
        /// </summary>
        private int RfRibbonIndex = 6;
        /// <summary>
        /// Built in Start: products of this design whose product is air-compatible and is not an
        /// access point. Only these react to hover or trigger the out-of-room warning.
        /// </summary>
        private List<ProductInsert> allDesignEndDevices;

        private SelectionStep SingleSelectionStep;
        private RepeatStep RepeatSingleSelectionStep;
        /// <summary>
        /// Candidates for the room last shown, in RFManager's sort order; the first entry is
        /// treated as the best, and StepCompleted picks from this list.
        /// </summary>
        private List<ProductInsert> optimalRadioInsertsList;
        /// <summary>
        /// An empty DrawingEntity (EntityID 0) when the room has no radio or the radio is not a
        /// product in this design; assignedRadioInsert is null in those cases.
        /// </summary>
        private DrawingEntity assignedRadio;
        private ProductInsert assignedRadioInsert;
        /// <summary>
        /// currentRoom is the room being hovered; lastRoom is the room of the last reassignment,
        /// used to tell a repeated click from a new room and to keep its lines shown while the
        /// cursor stays at the click point.
        /// </summary>
        private Room currentRoom, lastRoom;
        private Dictionary<Room, ProductInsert> originalRepeaterRoomAssignments;
        /// <summary>
        /// True while this command starts another command and then itself again, so the restarted
        /// Start skips its one-time setup and Cancel skips CompleteCommand.
        /// </summary>
        private bool isInturrupted;
        /// <summary>
        /// Number of undo items made in this run and of steps undone since; they decide
        /// HasUndoableSteps and HasRedoableSteps.
        /// </summary>
        private int undoCounter;
        private int redoCounter;
        private int ribbonTabIndex;
        private Point lastClickLocation;

        [Browsable(true)]
        [DisplayName("Current Display Mode")]
        [Description("Which display mode is active")]
        public DisplayMode CurrentDisplayMode { get; set; }

        [Browsable(true)]
        [DisplayName("Assignment Fills")]
        [Description("Whether or not room fills are on by assignment")]
        public bool AssignmentFillsOn { get; set; }

        public RFConnections(OpenGLDesigner designer) : base(designer)
        {
            this._id = 140;
            this._name = "reviewRFConnections";
            this._shortcutKey = "rc";
            StatusBarName = "REVIEW RF CONNECTIONS";
            showEndButton = true;
            DefineSteps();
        }

        private void DefineSteps()
        {
            // Window selection is off, so a click picks one entity; the RepeatStep is built around
            // the same selection step.
            SingleSelectionStep = new SelectionStep(this, StatusTypes.Request, $"{StatusBarName} - Hover over a device or to see its connections. Press Tab to show all sub-optimal connections. Left-click device to change connection to optimal radio. Right-click to end.", "Select") { allowWindowSelect = false };

            RepeatSingleSelectionStep = new RepeatStep(SingleSelectionStep, this, StatusTypes.Request, $"{StatusBarName} - Hover over a device or to see its connections. Left-click device to change connection to optimal radio. Right-click to end.", "GetBasepoint");

            steps = new List<OperationStep> { SingleSelectionStep, RepeatSingleSelectionStep };
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            base.HandleMouseMove(e);
            // Only the first picked id is used; 0 stands for nothing under the cursor.
            var ids = OGdesigner.PickGetEntityIds(e.X, e.Y);
            int entityID = 0;

            if (ids.Count > 0)
            {
                entityID = (int)ids[0];
            }

            if (entityID > 0)
            {
                ProductInsert prodInsert = designer.EntManager.GetProductInstance(entityID) as ProductInsert;

                if (prodInsert != null)
                {
                    // Products that are not tracked end devices are ignored and leave earlier
                    // previews on screen.
                    if (prodInsert != null && allDesignEndDevices.Contains(prodInsert))
                    {
                        ShowResult(prodInsert);
                    }
                }
                else if (designer.EntManager.GetRoomDictionary().ContainsKey(entityID))
                {
                    // currentRoom changes only when the cursor enters a different room, so a later
                    // click reassigns that room.
                    if (currentRoom != designer.EntManager.GetRoomDictionary()[entityID])
                    {
                        OGdesigner.PreviewDelete(-2);
                        currentRoom = designer.EntManager.GetRoomDictionary()[entityID];
                    }

                    ShowResult(currentRoom);
                }
            }
            else
            {
                // Over empty space the hover lines (id -2) are removed. If the cursor is still
                // exactly where the last left click happened and a room was reassigned, that room
                // is drawn again so the click's result stays visible.
                OGdesigner.PreviewDelete(-2);

                if (lastClickLocation == e.Location && lastRoom != null)
                {
                    ShowResult(lastRoom); //lingering
                }
                else
                {
                    // Clearing these makes a following StepCompleted see no room and do nothing.
                    optimalRadioInsertsList = null;
                    currentRoom = null;
                    assignedRadioInsert = null;
                }
            }

            return true;
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // Right button ends the command through Execute; left button only records where the
            // click happened. The base handler runs for both.
            if (e.Button == MouseButtons.Right)
            {
                RaiseCommandStatusChanged(StatusTypes.Success, "");
                Execute();
            }
            else if (e.Button == MouseButtons.Left)
            {
                lastClickLocation = e.Location;
            }
            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Runs the general Undo command and then restarts this command. Example: after two
        /// assignments undoCounter is 2; one undo gives undoCounter 1 and redoCounter 1, so both
        /// undo and redo stay enabled; a second undo brings undoCounter to 0 and disables undo.
        /// </summary>
        public override void UndoStep()
        {
            isInturrupted = true;
            Undo undo = new Undo((OpenGLDesigner)designer);
            designer.StartCommand(undo);
            undoCounter--;
            redoCounter++;
            HasRedoableSteps = true;
            if (undoCounter <= 0) { HasUndoableSteps = false; }
            designer.StartCommand(this);
            isInturrupted = false;
        }

        public override void RedoStep()
        {
            // Mirrors UndoStep: the Redo command runs, counters shift one step back toward undo,
            // and this command restarts.
            isInturrupted = true;
            Redo redo = new Redo((OpenGLDesigner)designer);
            designer.StartCommand(redo);
            undoCounter++;
            redoCounter--;
            HasUndoableSteps = true;
            if (redoCounter <= 0) { HasRedoableSteps = false; }
            designer.StartCommand(this);
            isInturrupted = false;
        }

        protected override void StepCompleted()
        {
            // No room is hovered. A warning appears only if the selected entity is a tracked end
            // device, meaning it lies outside every room; any other selection returns before
            // base.StepCompleted.
            if (currentRoom == null)
            {
                bool isRadio = (selectedEntities.FirstOrDefault() as ProductInsert != null && allDesignEndDevices.Contains(selectedEntities.FirstOrDefault() as ProductInsert));

                if (isRadio)
                {
                    designer.UI.ShowNotificationBar("Can't assign devices that aren't in rooms", NotificationType.Warning, StandardNotificationTime);
                }
                else
                {
                    return;
                }
            }
            else if (optimalRadioInsertsList == null || optimalRadioInsertsList.Count() == 0)
            {
                designer.UI.ShowNotificationBar("No optimal radio found", NotificationType.Warning, StandardNotificationTime);
            }
            else
            {
                try
                {
                    // Snapshot before the assignment so the undo item brackets only this change.
                    undoRedo.CreateUndo();
                    ProductInsert radio;
                    HashSet<Room> rooms = new HashSet<Room> { currentRoom };

                    // A different room from the last reassignment starts a fresh record of earlier
                    // assignments.
                    if (lastRoom != currentRoom) { originalRepeaterRoomAssignments = new Dictionary<Room, ProductInsert>(); }

                    // The best candidate is picked when the assigned radio is not a candidate, or
                    // when this is a new room whose assigned radio is not already the best.
                    // Otherwise the next candidate is taken, wrapping around: with 3 candidates
                    // and the assigned one at index 2, (2 + 1) % 3 = 0 picks the first again.
                    if (!optimalRadioInsertsList.Contains(assignedRadioInsert) || (currentRoom != lastRoom && optimalRadioInsertsList.FirstOrDefault() != assignedRadioInsert))
                    {
                        radio = optimalRadioInsertsList.First();
                    }
                    else
                    {
                        int index = optimalRadioInsertsList.FindIndex(x => x == assignedRadioInsert);
                        index = (index + 1) % optimalRadioInsertsList.Count();
                        radio = optimalRadioInsertsList[index];
                    }

                    foreach (var pair in originalRepeaterRoomAssignments) //remove the previous repeater room assignments
                    {
                        if (pair.Value != null)
                        {
                            Project.Project.Instance.Connections.AirConnectionTree.AddRoomsToAccessPoint(pair.Value.ID, designer.DesignerID, designer.DesignerID, new List<Room> { pair.Key }, true, false, true);
                        }
                        else
                        {
                            Project.Project.Instance.Connections.AirConnectionTree.RemoveRoomsFromAccessPoint(designer.DesignerID, new List<Room> { pair.Key });
                        }
                    }
                    // Recorded so the next click in the same room cycles instead of restarting at
                    // the best candidate.
                    lastRoom = currentRoom;

                    Project.Project.Instance.Connections.AirConnectionTree.AddRoomsToAccessPoint(radio.ID, designer.DesignerID, designer.DesignerID, rooms.ToList(), true, false, false);

                    if (rooms.Count > 1)
                    {
                        designer.UI.ShowNotificationBar("Additional rooms may have been assigned due to autonomous bridging requirements", NotificationType.Success, StandardNotificationTime);
                    }
                    designer.RefreshDesigner();

                    // A new assignment enables undo and disables redo; RefreshConnections then
                    // redraws the current mode with the new assignment.
                    undoRedo.CreateRedo();
                    CreateUndoItem();
                    undoCounter++;
                    HasUndoableSteps = true;
                    HasRedoableSteps = false;
                    RefreshConnections();
                }
                catch (Exception ex)
                {
                    // On failure no redo snapshot or undo item is created, and the step still
                    // completes below.
                    designer.UI.ShowNotificationBar("Connection could not be made: " + ex.Message, NotificationType.Error);
                }
            }
            base.StepCompleted();
        }

        public override bool HandleKeyUp(KeyEventArgs e)
        {
            // Tab cycles Hover, SubOptimal, All, then back to Hover; Return runs the assign-all
            // dialog and redraws.
            if (e.KeyCode == Keys.Tab)
            {
                if (CurrentDisplayMode == DisplayMode.Hover)
                {
                    CurrentDisplayMode = DisplayMode.SubOptimal;
                }
                else if (CurrentDisplayMode == DisplayMode.SubOptimal)
                {
                    CurrentDisplayMode = DisplayMode.All;
                }
                else
                {
                    CurrentDisplayMode = DisplayMode.Hover;
                }

                RefreshConnections();
            }
            else if (e.KeyCode == Keys.Return)
            {
                FixAll();
                RefreshConnections();
            }
            return base.HandleKeyUp(e);
        }

        /// <summary>
        /// Each mode restarts the preview, clearing earlier lines. SubOptimal and All draw every
        /// room with isPreview false, so their assignment lines get id -1 and survive the
        /// PreviewDelete(-2) calls made while hovering. Hover mode draws nothing until the cursor
        /// moves.
        /// </summary>
        private void RefreshConnections()
        {
            switch (CurrentDisplayMode)
            {
                case DisplayMode.Hover:
                    RaiseCommandStatusChanged(StatusTypes.Request, $"{StatusBarName} - Hover over a device or to see its connections. Press Tab to show all sub-optimal connections. Left-click device to change connection to optimal radio. Right-click to end.");
                    OGdesigner.PreviewEnd();
                    OGdesigner.PreviewStart();
                    break;

                case DisplayMode.SubOptimal:
                    RaiseCommandStatusChanged(StatusTypes.Request, $"{StatusBarName} - Showing all sub-optimal connections. Press Tab to show all connections. Left-click device to change connection to optimal radio. Right-click to end.");
                    OGdesigner.PreviewEnd();
                    OGdesigner.PreviewStart();
                    foreach (Room room in designer.EntManager.GetAllRooms())
                    {
                        ShowResult(room, false);
                    }
                    // The room loop leaves the shared candidate fields describing the last room
                    // drawn; showing currentRoom again resets them to the hovered room before any
                    // click.
                    if (currentRoom != null) { ShowResult(currentRoom); }
                    break;

                case DisplayMode.All:
                    RaiseCommandStatusChanged(StatusTypes.Request, $"{StatusBarName} - Showing all connections. Press Tab to show connections on hover. Left-click device to change connection to optimal radio. Right-click to end.");
                    OGdesigner.PreviewEnd();
                    OGdesigner.PreviewStart();
                    foreach (Room room in designer.EntManager.GetAllRooms())
                    {
                        ShowResult(room, false);
                    }
                    if (currentRoom != null) { ShowResult(currentRoom); }
                    break;
            }

            OGdesigner.Draw();
        }

        private void FixAll()
        {
            // Everything the dialog changes is wrapped in one undo item, which is recorded even
            // when the dialog reports failures.
            undoRedo.CreateUndo();
            string message = "";
            int failedCount = 0;

            using (var dialog = new DesignerClasses.frmRFAssignAll(designer.RFManager))
            {
                dialog.ShowDialog();
                // FailedCount is taken only together with a non-null ErrorMessage; a non-empty
                // message is shown in place of the count.
                if (dialog.ErrorMessage != null)
                {
                    message = dialog.ErrorMessage;
                    failedCount = dialog.FailedCount;
                }
            }

            if (!String.IsNullOrEmpty(message))
            {
                designer.UI.ShowNotificationBar("Re-assignments could not be made: " + message, NotificationType.Error);
            }
            else if (failedCount > 0)
            {
                designer.UI.ShowNotificationBar(failedCount + " rooms couldn't be reassigned.", NotificationType.Warning, StandardNotificationTime);
            }
            Project.Project.Instance.Connections.AirConnectionTree.RaiseAirTreeUpdated();

            undoRedo.CreateRedo();
            CreateUndoItem();
            undoCounter++;
            HasUndoableSteps = true;
            HasRedoableSteps = false;

            OGdesigner.Draw();
        }

        /// <summary>
        /// Draws one line from the room's basepoint to the radio's. Id -2 marks a hover line
        /// removed by PreviewDelete(-2); -1 is not removed by it. Green is strong and orange is
        /// weak; a null room or radio, or no signal, draws nothing. A thick solid line marks the
        /// current assignment, thick dashed the radio the next click would pick, and thin dashed
        /// the other candidates.
        /// </summary>
        private void DrawConnection(Room room, ProductInsert radio, RFManager.SignalStrength strength, bool isCurrentAssignment, bool isNextRadio, bool isPreview)
        {
            if (room == null || radio == null || strength == RFManager.SignalStrength.None)
            {
                return;
            }
            Polyline line = new Polyline(isPreview ? -2 : -1, new Vector3[] { room.GetBasepoint(), radio.GetBasepoint() });

            switch (strength)
            {
                case RFManager.SignalStrength.Strong:
                    line.Color = Color.Green;
                    break;

                case RFManager.SignalStrength.Weak:
                    line.Color = Color.Orange;
                    break;

                case RFManager.SignalStrength.None:
                    line.Color = Color.Red;
                    break;
            }

            if (isCurrentAssignment)
            {
                line.Style = new LineStyle(3, LineStyle.openGLStyles.SOLID);
            }
            else if (isNextRadio)
            {
                line.Style = new LineStyle(3, LineStyle.openGLStyles.DASHED);
            }
            else
            {
                line.Style = new LineStyle(1, LineStyle.openGLStyles.DASHED);
            }

            OGdesigner.PreviewAdd(line);
        }

        private void ShowResult(ProductInsert deviceInsert, bool isPreview = true)
        {
            OGdesigner.PreviewDelete(-2);
            // The smallest containing room is used, so a device inside nested rooms belongs to the
            // innermost one.
            Room room = designer.EntManager.GetSmallestContainingRoom(deviceInsert);

            if (room != null)
            {
                if (currentRoom != room)
                {
                    currentRoom = room;
                }
                ShowResult(room, isPreview);
            }
            else
            {
                // Devices outside every room get a label 2 units above their basepoint instead of
                // connection lines.
                Text text = new Text(-2, "Device is not in a room")
                {
                    Color = previewColor,
                    Font = new Font(FontFamily.GenericSansSerif, 1),
                    HorizontalAlignment = Text.HAlign.Center,
                    VerticalAlignment = Text.VAlign.Bottom,
                    HasWipeout = true,
                    Basepoint = deviceInsert.GetBasepoint() + new Vector3(0, 2, 0)
                };

                OGdesigner.PreviewAdd(text);
            }
        }

        /// <summary>
        /// Besides drawing, this sets assignedRadio, assignedRadioInsert and
        /// optimalRadioInsertsList for the room, which StepCompleted reads on the next click.
        /// </summary>
        private void ShowResult(Room room, bool isPreview = true)
        {
            OGdesigner.PreviewDelete(-2);
            string message = "";

            // A missing radio becomes an empty DrawingEntity, so EntityID 0 means no assignment
            // from here on.
            assignedRadio = Project.Project.Instance.Connections.AirConnectionTree.GetRoomRadio(room.ID, designer.DesignerID) ?? new DrawingEntity();

            // A radio from another design is noted but not looked up here; the next line then
            // finds no product and clears it.
            if (assignedRadio.EntityID != 0 && assignedRadio.DrawingID != designer.DesignerID)
            {
                message = "Cross design signal not calculated";
            }
            assignedRadioInsert = designer.EntManager.GetProductInstance(assignedRadio.EntityID) as ProductInsert;
            if (assignedRadioInsert == null) { assignedRadio = new DrawingEntity(); }

            RFManager.SignalStrength assignedStrength = designer.RFManager.GetSignalStrengthToRoom(room.ID, assignedRadioInsert);
            optimalRadioInsertsList = designer.RFManager.GetSortedPossibleRadiosForRoom(room.ID);

            // A null list returns after the old hover lines are gone, so nothing is drawn for this
            // room.
            if (optimalRadioInsertsList == null)
            {
                return;
            }
            if (optimalRadioInsertsList.Count() == 0 && String.IsNullOrEmpty(message))
            {
                message = "No good assignment";
            }

            // FirstOrDefault gives null on an empty list, so otherStrength is then the strength
            // for no radio.
            RFManager.SignalStrength otherStrength = designer.RFManager.GetSignalStrengthToRoom(room.ID, optimalRadioInsertsList.FirstOrDefault());
            // In SubOptimal mode the background pass skips rooms already at least as strong as
            // their best candidate; hover passes always draw.
            if (CurrentDisplayMode == DisplayMode.SubOptimal && !isPreview && (assignedStrength >= otherStrength)) { return; }

            DrawConnection(room, assignedRadioInsert, assignedStrength, true, false, isPreview);
            // Candidate lines are drawn only for the hovered room, always as hover previews.
            if (room == currentRoom)
            {
                ProductInsert nextOptimal = null;
                // Uses the same wrap-around rule as StepCompleted, so the thick dashed line shows
                // the radio a click would assign.
                if (assignedRadioInsert != null && optimalRadioInsertsList.Contains(assignedRadioInsert))
                {
                    int index = optimalRadioInsertsList.FindIndex(x => x == assignedRadioInsert);
                    index = (index + 1) % optimalRadioInsertsList.Count();
                    nextOptimal = optimalRadioInsertsList[index];
                }
                else
                {
                    nextOptimal = optimalRadioInsertsList.FirstOrDefault();
                }
                foreach (ProductInsert radio in optimalRadioInsertsList)
                {
                    DrawConnection(room, radio, designer.RFManager.GetSignalStrengthToRoom(room.ID, radio), (radio == assignedRadioInsert), (radio == nextOptimal), true);
                }
            }

            if (isPreview && !String.IsNullOrEmpty(message))
            {
                Text text = new Text(-2, message)
                {
                    Color = previewColor,
                    Font = new Font(FontFamily.GenericSansSerif, 1),
                    HorizontalAlignment = Text.HAlign.Center,
                    VerticalAlignment = Text.VAlign.Center,
                    HasWipeout = true
                };

                // The label goes 2 units below the room's basepoint when the radio is at or above
                // it, or when there is no radio, and 2 units above otherwise, so it sits on the
                // side away from the line.
                if (assignedRadioInsert == null || assignedRadioInsert.Basepoint.Y >= room.GetBasepoint().Y)
                {
                    text.Basepoint = room.GetBasepoint() - new Vector3(0, 2, 0);
                }
                else
                {
                    text.Basepoint = room.GetBasepoint() + new Vector3(0, 2, 0);
                }

                OGdesigner.PreviewAdd(text);
            }
        }

        private void CompleteCommand()
        {
            // The current tab is remembered unless it is the RF tab, then restored before the RF
            // tab is hidden.
            ribbonTabIndex = designer.GetCurrentRibbonTab() != RfRibbonIndex ? designer.GetCurrentRibbonTab() : ribbonTabIndex;
            designer.UI.RaiseUISelectRibbonTab(ribbonTabIndex);
            designer.UI.UpdateRibbonTab(RfRibbonIndex, ribbonTabName, false, false);

            // The air scene is removed only when more than one view modifier is active and one of
            // them is a WirelessModifier.
            if (designer.ViewManager.ActiveModifiers.Count > 1 && designer.ViewManager.ActiveModifiers.Any(x => x is WirelessModifier))
            {
                designer.ViewManager.RemoveScene(Scenes.nLightAir);
                designer.UI.RaiseUpdateViewManagerPanel();
            }
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            designer.RefreshDesigner();
            OGdesigner.Draw();
        }

        public void UpdateParameter()
        {
            int pIndex = -1;
            // An empty parameter keeps pIndex at -1 and leaves the mode unchanged; a non-numeric
            // one makes TryParse output 0, which selects Hover.
            if (!String.IsNullOrEmpty(OptionalParameter)) { Int32.TryParse(OptionalParameter, out pIndex); }

            switch (pIndex)
            {
                case 0:
                    CurrentDisplayMode = DisplayMode.Hover;
                    break;

                case 1:
                    CurrentDisplayMode = DisplayMode.SubOptimal;
                    break;

                case 2:
                    CurrentDisplayMode = DisplayMode.All;
                    break;

                case 3:
                    FixAll();
                    // After FixAll the parameter is set back to the number of the current mode, so
                    // it names a mode again.
                    OptionalParameter = $"{(int)CurrentDisplayMode}";
                    break;
            }
            RefreshConnections();
            OGdesigner.FocusGLControl();
        }

        public override void Start()
        {
            // Without finished calculations the command ends at once.
            if (designer.RFManager == null || designer.RFManager.Dirty)
            {
                designer.UI.ShowNotificationBar("Calculations must be completed first.", NotificationType.Error);
                Execute();
                return;
            }

            // One-time setup, skipped when this command is restarted after undo, redo or the
            // room-fill toggle.
            if (!isInturrupted)
            {
                var allAccessPoints = Project.Project.Instance.ProductSchedule.GetNLightAirAccessPoints();
                var allEndpoints = Project.Project.Instance.ProductSchedule.GetNLightAirCompatible(true);
                allDesignEndDevices = new List<ProductInsert>();

                foreach (var i in designer.EntManager.Products)
                {
                    var prodInsert = i as ProductInsert;
                    if (prodInsert != null && allEndpoints.Exists(x => x.ID == prodInsert.ProductID) && !allAccessPoints.Exists(x => x.ID == prodInsert.ProductID))
                    {
                        allDesignEndDevices.Add(prodInsert);
                    }
                }
                // The tab active before the RF tab is shown, restored later by CompleteCommand.
                ribbonTabIndex = designer.GetCurrentRibbonTab();
                designer.UI.UpdateRibbonTab(RfRibbonIndex, ribbonTabName, true, true);

                if (AssignmentFillsOn)
                {
                    // The toggle command runs in between, so isInturrupted makes the restarted
                    // Start skip this block; AssignmentFillsOn is set true again before the
                    // restart.
                    isInturrupted = true;
                    ToggleWirelessRoomAssignments roomFillOn = new ToggleWirelessRoomAssignments((OpenGLDesigner)designer);
                    designer.StartCommand(roomFillOn);
                    AssignmentFillsOn = true;
                    designer.StartCommand(this);
                    isInturrupted = false;
                }

                designer.UI.RaiseUISelectSidePanel(SidePanelTypes.Properties);
            }

            // Applies the mode from OptionalParameter and redraws before the selection step
            // begins.
            UpdateParameter();
            selectedEntities.Clear();
            currentStep = SingleSelectionStep;
            currentStep.Begin();
        }

        public override void Cancel()
        {
            // While interrupted the ribbon, scene and preview stay as they are, because the
            // command is about to restart.
            if (!isInturrupted)
            {
                CompleteCommand();
            }
            RaiseCommandStatusChanged(StatusTypes.Cancel, $"{StatusBarName} - Command Finished");
        }

        public override bool Execute()
        {
            // Reached from a right click or from a failed Start; it always tears down the ribbon,
            // scene and preview.
            CompleteCommand();
            RaiseCommandStatusChanged(StatusTypes.Success, $"{StatusBarName} - Command Finished");
            return true;
        }
    }
}
