/*
 * Generates SOO configurations for unassigned rooms in this drawing, one generated configuration
 * per room, with no matching against other rooms and no renaming. Start runs Execute at once on a
 * preselected set, or begins a repeating room-only selection that a right-click ends. Execute uses
 * the selection, or every unassigned room when nothing is selected. Blank results are deleted, and
 * the rest are added to the manager and assigned to their room. All changes form one undo/redo
 * pair, followed by a refresh of assignments and names.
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
    /// Generate SOO configurations,
    /// Preview would create too much clutter by generating them all at once 
    /// so it has to be excecute only.
    /// </summary>
    [DisplayName("Auto-generate SOO")]
    class GenerateSOOByRoom : baseOpenGLCommand
    {
        SOO2DataManager SOOMgr;
        SelectionStep select;
        int counter;

        public GenerateSOOByRoom(OpenGLDesigner designer) 
            : base(designer)
        {
            _id = (int)CommandsOpenGL.GenerateSOOByRoom;
            _name = "GenerateSOOByRoom";
            _shortcutKey = "sor";
            StatusBarName = "GENERATE SOO BY ROOM";
            showEndButton = true;
            DefineSteps();

            SOOMgr = Project.Project.Instance.SOO2Manager; ;
        }

        private void DefineSteps()
        {
            select = new SelectionStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click to select rooms to include", StatusBarName), "Select");
            select.CmdFilter = new EntityManager.SelectionFilter[] { EntityManager.SelectionFilter.Room };
            // Loops back one step to the room selection, so rooms accumulate until a right-click
            // calls Execute from HandleMouseUp.
            RepeatStep getBasePoint = new RepeatStep(select, this, StatusTypes.Step, string.Format("{0} - Select more rooms or right-click to complete", StatusBarName), "GetBasepoint", stepsBack: 1);

            steps = new List<OperationStep>() { select, getBasePoint };
        }

        /// <summary>
        /// Keeps the on-screen highlight in step with selectedEntities after each selection step.
        /// </summary>
        protected override void StepCompleted()
        {
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(selectedEntities);
            OGdesigner.Draw();
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return Execute();
            else
                return base.HandleMouseUp(e);
        }

        public override void Start()
        {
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

            // Checked once, before any generation; at the limit a warning is shown and false is
            // returned without touching undo or the selection.
            if (SOOMgr.configurationCount >= SOO2DataManager.maxNumberOfConfigurations)
            {
                designer.UI.ShowMessageBox("Cannot Generate Configuration", string.Format("The project cannot have more than {0} configurations.", SOO2DataManager.maxNumberOfConfigurations), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }

            // Falls back to every unassigned room when the user selected nothing.
            if (selectionCount == 0)
                selectedEntities = unassignedRooms.ToHashSet<Entity>();

            OGdesigner.PreviewEnd();
            // Undo state is captured before the loop; the CreateRedo and CreateUndoItem at the end
            // close this same single undo step.
            undoRedo.CreateUndo(null);

            foreach (Entity ent in selectedEntities)
            {
                if (ent is Room)
                {
                    Room room = (Room)ent;
                    // Rooms that already have an assignment are left as they are.
                    if (unassignedRooms.Contains(room))
                    {
                        // The counter field is passed by ref and is never reset on this command
                        // object, so it carries over across rooms and across runs.
                        SOO2Configuration cfg = RoomSOOGeneration.GenerateRoomSOOConfig(designer.DesignerID, room.ID, SOOMgr, true, ref counter, true);

                        // A blank configuration is deleted and its room stays unassigned.
                        if (SOOMgr.IsBlankConfiguration(cfg))
                        {
                            Project.Project.Instance.UI.ShowNotificationBar("The configuration you attempted to generate would have been blank, and thus, was not added.", NotificationType.Warning);
                            cfg.DeleteConfiguration();
                        }
                        else
                        {
                            // Added only if the manager does not already hold it, so the same
                            // configuration is never added twice.
                            if (!SOOMgr.HasConfiguration(cfg))
                            {
                                SOOMgr.AddConfiguration(cfg);
                            }

                            SOOMgr.AssignRoomToConfiguration(cfg, room, designer.DesignerID);
                        }
                    }
                }
            }

            SOOMgr.UpdateRoomAssignments();
            // Called with false here, whereas GenerateSOOByName passes true.
            SOOMgr.UpdateNamesByRoomAssignment(false);
            OGdesigner.SelectedClear();

            // Completes the undo/redo pair started before the loop.
            undoRedo.CreateRedo(null);
            CreateUndoItem();
            RaiseCommandStatusChanged(StatusTypes.Completed, string.Format("{0} - Command Finished", StatusBarName));

            return true;
        }
    }
}
