/*
 * Builds SOO configurations for rooms. The user picks rooms, or picks none, which means every
 * unassigned room in the drawing. On right-click, or at once when started with a selection, each
 * picked room that is still unassigned gets a generated configuration. A candidate that matches
 * one already made in this run is discarded in favour of the match. Blank ones are dropped with a
 * warning, and new ones are added to the SOO manager before the room is assigned. An undo snapshot
 * before and a redo snapshot after bracket the run, and room assignments and names are refreshed
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using IXRARIX.Common;
using System.ComponentModel;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.EntityManager;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// This class is used to create SOO configurations programatically by checking product capabilities
    /// </summary>
    [DisplayName("Auto-generate SOO")]
    public class GenerateSOOByCapability : baseOpenGLCommand
    {
        /// <summary>
        /// Project-wide SOO manager captured at construction; Execute reads and writes
        /// configurations and room assignments through it.
        /// </summary>
        private SOO2DataManager SOOMgr;
        private SelectionStep select;
        /// <summary>
        /// Passed by reference to every room generation call, so its value carries across rooms in
        /// one run and across later runs of the same command instance.
        /// </summary>
        private int counter;

        public GenerateSOOByCapability(OpenGLDesigner designer) : base(designer)
        {
            _id = 135;
            _name = "GenerateSOOByCapability";
            _shortcutKey = "soc";
            StatusBarName = "GENERATE SOO BY CAPABILITIES";
            showEndButton = true;
            DefineSteps();
            SOOMgr = Project.Project.Instance.SOO2Manager;
        }

        private void DefineSteps()
        {
            // Only rooms can be picked; the repeat step below wraps this step so the user can keep
            // adding rooms until right-click.
            select = new SelectionStep(this, StatusTypes.Start, string.Format("{0} - Left-click to select rooms to include", StatusBarName), "Select")
            {
                CmdFilter = new EntityManager.SelectionFilter[] { EntityManager.SelectionFilter.ROOM }
            };
            var repeat = new RepeatStep(select, this, StatusTypes.Select, string.Format("{0} - Select more rooms or right-click to complete", StatusBarName), "GetBasepoint", 1);
            steps = new List<OperationStep>() { select, repeat };
        }

        /// <summary>
        /// Mirrors the command's accumulated selection into the designer's highlight after each
        /// pick.
        /// </summary>
        protected override void StepCompleted()
        {
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(selectedEntities);
            OGdesigner.Draw();
        }

        public override bool HandleMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            // Right-click ends picking and runs generation at once; Execute's result becomes the
            // handled flag.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                return Execute();
            }

            return base.HandleMouseUp(e);
        }

        public override void Start()
        {
            // With nothing preselected, room picking begins; otherwise the preselected entities
            // are processed right away without prompting.
            if (selectedEntities.Count() == 0)
            {
                RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Command Started", StatusBarName));
                currentStep = select;
                currentStep.Begin();
            }
            else
            {
                Execute();
            }
        }

        public override bool Execute()
        {
            List<Room> unassignedRooms = SOOMgr.GetAllUnassignedRoomsInDrawing(OGdesigner.DesignerID);
            List<SOO2Configuration> results = new List<SOO2Configuration>();

            // This check runs before any change, so hitting the cap leaves the project untouched.
            if (SOOMgr.configurationCount >= 500)
            {
                designer.UI.ShowMessageBox("Cannot Generate Configuration", string.Format("The project cannot have more than {0} configurations.", 500), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }

            // An empty selection stands for all unassigned rooms in this drawing.
            if (base.selectionCount == 0)
            {
                selectedEntities = unassignedRooms.ToHashSet<Entity>();
            }

            OGdesigner.PreviewEnd();
            // The undo snapshot is taken before any configuration is generated, so the whole batch
            // undoes as one step.
            undoRedo.CreateUndo(null);

            // Entities that are not rooms, and rooms that already have an assignment, are skipped
            // without a message.
            foreach (Entity ent in selectedEntities)
            {
                if (ent is Room)
                {
                    Room r = (Room)ent;
                    if (unassignedRooms.Contains(r))
                    {
                        // Generates a candidate configuration for this room; the counter is
                        // updated by reference.
                        SOO2Configuration unverified = RoomSOOGeneration.GenerateRoomSOOConfig(designer.DesignerID, r.ID, SOOMgr, true, ref counter, false);

                        // Searches the configurations created earlier in this run for one equal to
                        // the candidate. If a different object comes back, the candidate is
                        // redundant and is deleted below. For example, with two rooms holding
                        // identical products, the second room's candidate is deleted and both
                        // rooms share the first room's configuration.
                        SOO2Configuration config = SOOMgr.FindMatchingConfiguration(results, unverified);

                        if (config != unverified) { unverified.DeleteConfiguration(); /* we accept this because the configuration already exists, and has no need to be regenerated */ }
                        if (SOOMgr.IsBlankConfiguration(config)) //blank configurations are not allowed!
                        {
                            designer.UI.ShowNotificationBar("The configuration you attempted to generate would have been blank, and thus, was not added.", AppUIController.NotificationType.Warning);
                            // The blank configuration is deleted and the room is skipped, so it
                            // stays unassigned.
                            config.DeleteConfiguration();
                            continue;
                        }
                        // Keeps a configuration the manager already holds, such as one reused from
                        // results, from being added twice.
                        if (!SOOMgr.HasConfiguration(config))
                        {
                            SOOMgr.AddConfiguration(config);
                            results.Add(config);
                        }

                        // Runs for both new and reused configurations.
                        SOOMgr.AssignRoomToConfiguration(config, r, designer.DesignerID);
                    }
                }
            }

            // Assignments and names are refreshed only once, after every room has been processed.
            SOOMgr.UpdateRoomAssignments();
            SOOMgr.UpdateNamesByRoomAssignment(true);
            OGdesigner.SelectedClear();

            undoRedo.CreateRedo(null);
            CreateUndoItem(null);
            RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{0} - Command Finished", StatusBarName));
            return true;
        }
    }
}
