/*
 * Removes selected rooms from their air connection access point. If rooms are already selected
 * when the command starts, it acts at once. Otherwise it switches to the default scene and runs a
 * repeating room-only selection, updating the preview and a running count after every pick until a
 * right-click calls Execute. Execute and Cancel both restore the scene that was active before. A
 * completed removal raises the air tree update event and records an undo item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;
using IXRARIX.ProductSelection;
using IXRARIX.BaseDesigner;
using System.ComponentModel;
using Display;
using Display.Entities;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.BaseDesigner.Project;
using Entity = IXRARIX.BaseDesigner.Drawing.Entity;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Disconnect Air Room")]
    public class DisconnectAirRoom : baseOpenGLCommand
    {
        public DisconnectAirRoom(OpenGLDesigner designer) : base(designer)
        {
            _id = 1;
            _name = ("DisconnectAirRoom");
            _shortcutKey = ("wa");
            StatusBarName = ("DISCONNECT AIR ROOM");
            previewColor = System.Drawing.Color.Black;
            showEndButton = true;
            DefineSteps();
        }

        /// <summary>
        /// Rooms from the current selection, with duplicates merged by entity ID; other entity
        /// types are dropped.
        /// </summary>
        protected List<Room> SelectedRooms
        {
            get
            {
                Dictionary<int, Room> rooms = new Dictionary<int, Room>();
                foreach (Entity entity in selectedEntities)
                    if (entity is Room) rooms[entity.ID] = (Room)entity;
                return rooms.Values.ToList();
            }
        }

        protected SelectionStep pick;
        protected RepeatStep repeat;
        /// <summary>
        /// The scene to return to; sceneChanged guards the restore so a command that never switched
        /// scenes leaves the view alone.
        /// </summary>
        private IXRARIX.BaseDesigner.ViewModifier.Scenes priorScene;
        bool sceneChanged = false;

        protected virtual void DefineSteps()
        {
            pick = new SelectionStep(
                this,
                StatusTypes.LeftMouse,
                StatusBarName + " - Left-click to select room(s) connected rooms",
                "Select");
            // Restricts picks to rooms.
            pick.CmdFilter = new EntityManager.SelectionFilter[] { EntityManager.SelectionFilter.Room };
            repeat = new RepeatStep(
                pick,
                this,
                StatusTypes.LeftMouse,
                "{0} - Left-click to select additional rooms",
                StatusBarName,
                1);
            steps = new List<OperationStep>
            {
                pick,
                repeat
            };
        }

        /// <summary>
        /// Rebuilds the preview from scratch each time and rewrites both step hints with the
        /// current room count, so three picked rooms give "3 Room(s) selected".
        /// </summary>
        protected override void StepCompleted()
        {
            CreatePreviewEntities();
            OGdesigner.PreviewEnd();
            OGdesigner.PreviewStart();
            OGdesigner.PreviewAdd(previewEntities);
            pick.hint = repeat.hint = string.Format("{1} - {0} Room(s) selected, select more or right-click to finish - Press Control + left-click to deselect an object", SelectedRooms.Count(), StatusBarName);
            OGdesigner.Draw();
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return Execute();
            }
            else
            {
                return base.HandleMouseUp(e);
            }
        }

        private Dictionary<int, Display.Entities.Block> ParentBlocks = new Dictionary<int, Display.Entities.Block>();

        public override void Start()
        {
            // Null entries are purged from the air tree lookup before any room is handled.
            Project.Project.Instance.Connections.AirConnectionTree.RemoveNullsInLookup();


            if (SelectedRooms.Count > 0)
            {
                Execute();
            }
            else
            {
                priorScene = designer.ViewManager.ActiveView;
                sceneChanged = true;
                designer.ChangeScene(IXRARIX.BaseDesigner.ViewModifier.Scenes.Default);
                currentStep = pick;
                // Called once before the first click so the preview and a hint showing 0 rooms are
                // in place from the start.
                StepCompleted();
                currentStep.Begin();
                RaiseCommandStatusChanged(StatusTypes.Mouse, StatusBarName + " - Left-click to select Room(s) to connect contained nAir products to access point");
            }
        }

        public override void Cancel()
        {
            if (sceneChanged) designer.ChangeScene(priorScene);
            base.Cancel();
        }

        public override bool Execute()
        {
            // Restores the earlier scene before anything else, on both the immediate path from
            // Start and the right-click path.
            if (sceneChanged) designer.ChangeScene(priorScene);

            undoRedo.CreateUndo(null);
            undoRedo.CreateUndo(null);
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();

            // With no rooms selected, nothing is disconnected and only the status message explains
            // why.
            if (SelectedRooms.Count > 0)
            {
                // Rooms are removed for this designer's ID, and then listeners on the air tree are
                // told it changed.
                Project.Project.Instance.Connections.AirConnectionTree.RemoveRoomsFromAccessPoint(designer.DesignerID, SelectedRooms);
                Project.Project.Instance.Connections.AirConnectionTree.RaiseAirTreeUpdated();
                selectedEntities.Clear();
                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem(null);
                RaiseCommandStatusChanged(StatusTypes.Normal, StatusBarName + " - Made nlight air connection");
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Normal, StatusBarName + " - You must select 1 or more rooms");
            }

            OGdesigner.Draw();

            return true;
        }
    }
}
