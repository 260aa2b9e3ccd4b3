/*
 * Generates SOO configurations for rooms in this drawing that have none yet. A room generated in
 * this run can share a configuration with an earlier room when FindMatchingConfiguration returns a
 * configuration other than the one just generated. Start either runs Execute at once on a
 * preselected set, or begins a room-only selection step that repeats until a right-click calls
 * Execute. Execute works on the selection, or on every unassigned room when nothing is selected.
 * It wraps all changes in one undo/redo pair and finishes by refreshing room assignments and
 * configuration names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using IXRARIX.Common;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;
using static IXRARIX.BaseDesigner.AppUIController;


namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Generate SOO configurations by room name, 
    /// Preview would create too much clutter by generating them all at once 
    /// so it has to be excecute only.
    /// </summary>
    [DisplayName("Auto-generate SOO")]
    class GenerateSOOByName : baseOpenGLCommand
    {
        /// <summary>
        /// Taken once in the constructor from the project instance and used by every Execute call
        /// on this command object.
        /// </summary>
        SOO2DataManager SOOMgr;
        SelectionStep select;
        /// <summary>
        /// Passed by ref to GenerateRoomSOOConfig for each room and never reset here, so its value
        /// carries over between rooms and between Execute calls on the same command object.
        /// </summary>
        int counter;

        public GenerateSOOByName(OpenGLDesigner designer)
            : base(designer)
        {
            _id = (int)CommandsOpenGL.GenerateSOOByName;
            _name = "GenerateSOOByName";
            _shortcutKey = "son";
            StatusBarName = "GENERATE SOO BY ROOM NAME";
            showEndButton = true;
            DefineSteps();

            SOOMgr = Project.Project.Instance.SOO2Manager; ;
        }

        private void DefineSteps()
        {
            select = new SelectionStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click to select rooms to include", StatusBarName), "Select");
            select.CmdFilter = new EntityManager.SelectionFilter[] { EntityManager.SelectionFilter.Room };
            // With stepsBack set to 1, this step loops back to the room selection, so the user
            // keeps adding rooms until a right-click reaches HandleMouseUp.
            RepeatStep getBasePoint = new RepeatStep(select, this, StatusTypes.Step, string.Format("{0} - Select more rooms or right-click to complete", StatusBarName), "GetBasepoint", stepsBack: 1);

            steps = new List<OperationStep>() { select, getBasePoint };
        }

        /// <summary>
        /// Replaces the designer's highlight with the accumulated selectedEntities after each step,
        /// so the highlighted rooms are exactly the ones Execute will process.
        /// </summary>
        protected override void StepCompleted()
        {
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(selectedEntities);
            OGdesigner.Draw();
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click ends selection and generates; other buttons go to the base step
            // handling.
            if (e.Button == MouseButtons.Right)
                return Execute();
            else
                return base.HandleMouseUp(e);
        }

        public override void Start()
        {
            // With nothing preselected the user is prompted to pick rooms; otherwise generation
            // runs straight away on the preselection.
            if (selectedEntities.Count() == 0)
            {
                RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{0} - Command Started", StatusBarName));

                currentStep = select;
                currentStep.Begin();
            }
            else
                Execute();
        }
        public override bool Execute()
        {
            List<Room> unassignedRooms = SOOMgr.GetAllUnassignedRoomsInDrawing(OGdesigner.DesignerID);
            List<SOO2Configuration> generationConfigs= new List<SOO2Configuration>();

            // The limit is checked once, before anything is generated; hitting it shows a warning
            // and returns false with nothing changed and no undo recorded.
            if (SOOMgr.configurationCount >= SOO2DataManager.maxNumberOfConfigurations)
            {
                designer.UI.ShowMessageBox("Cannot Generate Configuration", string.Format("The project cannot have more than {0} configurations.", SOO2DataManager.maxNumberOfConfigurations), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }

            // An empty selection means every unassigned room in this drawing is processed.
            if (selectionCount == 0)
                selectedEntities = unassignedRooms.ToHashSet<Entity>();

            OGdesigner.PreviewEnd();
            // Undo state is captured before any configuration is created; the matching
            // CreateRedo(null) and CreateUndoItem at the end turn the whole run into one undo
            // step.
            undoRedo.CreateUndo(null);

            foreach (Entity ent in selectedEntities)
            {
                if (ent is Room)
                {
                    Room room = (Room)ent;
                    // Selected rooms that already have an assignment are skipped.
                    if (unassignedRooms.Contains(room))
                    {
                        //Generate the configuration
                        string name = StringHelper.TrimRoomNumbers(room.Label);
                        SOO2Configuration cfg = RoomSOOGeneration.GenerateRoomSOOConfig(designer.DesignerID, room.ID, SOOMgr, true, ref counter, true);

                        // Find existing configuration to add the room to (that has the same product pallette).  If no configuration exists with given pallette, then
                        // try finding a configuration that has a unique name not entirely comprised of rooms.
                        SOO2Configuration matchConfig = SOOMgr.FindMatchingConfiguration(generationConfigs, cfg, name.ToLower());
                        // When a match is found, the freshly generated configuration is deleted
                        // and the room is assigned to the match instead.
                        if (matchConfig != cfg)
                        {
                            cfg.DeleteConfiguration();
                        }

                        // A blank result is deleted, and its room is left unassigned.
                        if(SOOMgr.IsBlankConfiguration(matchConfig))
                        {
                            Project.Project.Instance.UI.ShowNotificationBar("The configuration you attempted to generate would have been blank, and thus, was not added.", NotificationType.Warning);
                            matchConfig.DeleteConfiguration();
                        }
                        else
                        {
                            // Create and assign the configuration
                            if (!SOOMgr.HasConfiguration(matchConfig))
                            {
                                // A configuration not yet in the manager takes the trimmed room
                                // label as its name. It is added to generationConfigs so later
                                // rooms in this same loop can be matched against it.
                                matchConfig.RenameConfiguration(name);
                                SOOMgr.AddConfiguration(matchConfig);
                                generationConfigs.Add(matchConfig);
                            }

                            SOOMgr.AssignRoomToConfiguration(matchConfig, room, designer.DesignerID);
                        }
                    }
                }
            }
            // Update the ref list after we've settled the configuration that were generated for unassigned rooms because
            // we don't need "matching" configurations.  The matching configuration is only applied to the name.
            SOOMgr.UpdateRoomAssignments();
            // Called with true here, while GenerateSOOByRoom passes false.
            SOOMgr.UpdateNamesByRoomAssignment(true);
                   
            OGdesigner.SelectedClear();

            // The redo snapshot is paired with the CreateUndo(null) taken before the loop, and
            // CreateUndoItem registers the pair.
            undoRedo.CreateRedo(null);
            CreateUndoItem();
            RaiseCommandStatusChanged(StatusTypes.Completed, string.Format("{0} - Command Finished", StatusBarName));

            return true;
        }
    }
}
