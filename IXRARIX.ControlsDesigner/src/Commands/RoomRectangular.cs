/*
 * Creates a room from three picked corners, computing the fourth so the four corners form a
 * parallelogram. Start always generates a fresh default name and reloads the project ceiling
 * height before the inherited picking begins. Once at least three points exist, Execute builds the
 * closed outline, creates and registers the room, syncs labels and sensor patterns and records
 * undo and redo. It then passes the room to the configuration, RF, naming-dialog and smart-panel
 * code.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.OpenGLDesigner;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.ControlsDesigner.Commands
{
    using Rectangle = IXRARIX.OpenGLDesigner.Commands.Rectangle;
    [DisplayName("Room")]
    public class RoomRectangular : Rectangle
    {
        /// <summary>
        /// Read from the project at construction and reloaded at every Start, so the project
        /// ceiling height replaces any earlier value.
        /// </summary>
        private double height = IXRARIX.Project.Project.Instance.Properties.ProjectCeilingHeight;

		[Browsable(true)]
		[DisplayName("S.O.O.")]
		[Editor("combo", "sooConfigurations")]
        public int Configuration { get; set; } = -1; // -1 default signifies no configuration, project default collection
        [Browsable(true)]
        [DisplayName("Walls")]
        [Category("RF")]
        [Editor("combo", "rfMaterials")]
        public IXRARIX.BaseDesigner.RadioFrequency.MaterialThickness WallMaterial { get; set; } = new IXRARIX.BaseDesigner.RadioFrequency.MaterialThickness(-1, 0);

        public RoomRectangular(LayoutDesigner designer) : base(designer)
        {
            _id = 8;
			_name = "RoomRectangular";
            _shortcutKey = "r3";

			this.StatusBarName = "ROOM 3PT RECTANGULAR";
			
            focusOpenGLStart = false;

			Points = new List<Vector3>();

			// A throwaway room supplies the default room style, which Execute copies from
			// aLineStyle onto the created room.
			Room room = new Room(-1, "");
			this.aLineStyle = room.Style;

            showPreviewDimensions = true;
			
            DefineSteps();
        }

		[Browsable(true)]
		[DisplayName("Name")]
		[Description("Label of room")]
        public string RoomName { get; set; }

        [Browsable(true)]
        [DisplayName("Height")]
        [Description("Ceiling Height")]
        [Category("Room")]
        public double Height
        {
            get { return height; }
            // Negative heights are ignored, keeping the old value; zero is allowed.
            set { if (value >= 0) height = value; }
        }

        [Browsable(true)]
        [DisplayName("Room Loss")]
        [Category("RF")]
		[Editor("combo", "rfFreeSpaceLoss")]
        public double FreeSpaceLoss { get; set; }

        public override void Start()
        {
            // There is no preset-name option here, so every Start overwrites RoomName with the
            // next default name.
            this.RoomName = IXRARIX.Project.Project.Instance.GetNextDefaultRoomName();
            height = IXRARIX.Project.Project.Instance.Properties.ProjectCeilingHeight;

            base.Start();

            // Selecting the Name text lets the user replace the generated name right away.
            designer.PropertyPanel.SelectPropertyText("Name", StatusBarName);
        }

        public override bool Execute()
        {
            // The preview is ended whether the room is created or the command is cancelled.
            OGdesigner.PreviewEnd();

            if (Points.Count > 2)
            {
                // The undo snapshot starts before the point list or any entity changes; redo is
                // recorded after the room and its labels are selected.
                undoRedo.CreateUndo(null);

                // The fourth corner is P0 + (P2 - P1), opposite P1. With P0=(0,0), P1=(4,0) and
                // P2=(4,3) it is (4,3) - (4,0) = (0,3). Both Adds change Points itself.
                Points.Add(Points[2] - (Points[1] - Points[0]));
                // Repeating the first corner closes the ring: (0,0),(4,0),(4,3),(0,3),(0,0).
                Points.Add(Points[0]);

                Room addedRoom = designer.EntManager.CreateRoom(Points.ToArray(), this.RoomName, null, null);
                addedRoom.Color = aColor;
                addedRoom.Style = aLineStyle;
                addedRoom.Height = height;
                addedRoom.Fill = aFillStyle;

                // update rooms lookup - and clear preexisting rooms from scene
                List<Room> preExisting = designer.EntManager.UpdateRoomsLookup(new List<Entity>() { addedRoom });
                // Pre-existing rooms returned by the lookup update are removed from the scene and
                // added back, so the scene shows their current state.
                if (preExisting.Count > 0)
                {
                    OGdesigner.SceneRemove(preExisting.ToArray());
                    OGdesigner.SceneAdd(preExisting.ToArray(), true);
                }

                // add created room to the scene
                OGdesigner.SceneAdd(new Entity[] { addedRoom }, true);
                this.selectedEntities.Clear();
                this.selectedEntities.Add(addedRoom);

                //-- if labels are to be created, sync label and add any added created labels
                BaseDesigner.EntityManager.EntityChanges labelChanges = designer.EntManager.RoomLabels.SyncLabels(
                    new List<Entity>() { addedRoom });
                // SyncLabels always runs; only putting the labels into the scene waits on
                // ShowRoomNames. The label entities join the selection either way.
                if (designer.EntManager.RoomLabels.ShowRoomNames)
                {
                    OGdesigner.SceneRemove(labelChanges.CombinedRemovedModified);
                    OGdesigner.SceneAdd(labelChanges.CombinedModifiedAdded, true);
                }

                foreach (Entity entity in labelChanges.CombinedModifiedAdded)
                    this.selectedEntities.Add(entity);

                // The room plus its label entities form the redo set, and the same set is passed
                // to the sensor pattern update.
                undoRedo.CreateRedo(this.selectedEntities);
                CreateUndoItem();

                // Only the new room and its labels get pattern updates, and only when some
                // patterns are visible.
                if (designer.EntManager.SensorPatternMgr.SomePatternsVisible)
                {
                    BaseDesigner.EntityManager.EntityChanges changes = designer.EntManager.SensorPatternMgr.UpdatePatterns(this.selectedEntities);
                    OGdesigner.SceneRemove(changes.CombinedRemovedModified);
                    OGdesigner.SceneAdd(changes.CombinedModifiedAdded, true);
                }

                RaiseCommandStatusChanged(StatusTypes.Prompt, String.Format("{1} - Created rectangle Room {0}", addedRoom.Label, this.StatusBarName));

                designer.UI.RaiseDesignerPropsChanged(designer);

                // Attach to S.O.O. if selected
                if (addedRoom != null && Configuration > 0 && IXRARIX.Project.Project.Instance.SOO2Manager != null)
                {
                    // A configuration id that does not resolve leaves the room outside any
                    // configuration.
                    IXRARIX.Project.SOO2Configuration soo2Configuration = IXRARIX.Project.Project.Instance.SOO2Manager.GetConfiguration(Configuration);
                    if (soo2Configuration != null)
                    {
                        IXRARIX.Project.Project.Instance.SOO2Manager.AssignRoomToConfiguration(soo2Configuration, addedRoom, base.designer.DesignerID);
                    }
                }
				// Room RF Properties
				if (addedRoom != null && IXRARIX.Project.Project.Instance.RFProperties != null)
				{
					IXRARIX.Project.Project.Instance.RFProperties.AssignRoomProperties(base.designer.DesignerID, addedRoom, WallMaterial, FreeSpaceLoss);
				}

                // If user settings is for Prompting for Name
                if (IXRARIX.Project.Project.Instance.settings.User.PromptForRoomName)
                {
                    // Shown modally after the room is committed, so Execute waits here until the
                    // dialog closes.
                    IXRARIX.ControlsDesigner.DesignerClasses.frmRoomAssign frmAssignRoom = new DesignerClasses.frmRoomAssign();
                    frmAssignRoom.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    frmAssignRoom.SetRoom(base.designer.DesignerID, addedRoom.ID);
                    frmAssignRoom.ShowDialog();
                }

                // if the smart panel is open, let it know we made a room
                if (designer.SmartRoomPanel != null && designer.SmartRoomPanel.currentStepIndex == BaseDesigner.SidePanels.BaseSmartRoomPanel.subStep.CeillingHeight)
                {
                    // The smart room panel is notified only while it is on its ceiling-height
                    // step.
                    designer.SmartRoomPanel.CreatedRoom(addedRoom);
                }
            }
            else
            {
                // With fewer than three points nothing is created; the redraw, the riser flag and
                // the true result still follow.
                RaiseCommandStatusChanged(StatusTypes.Prompt, String.Format("{0} - Command Canceled", this.StatusBarName));
            }

            OGdesigner.Draw();

            //-- Raise riser flag - To regenerate riser polyline
            if (IXRARIX.Project.Project.Instance.RiserManager != null) IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired = true;

            return true;
        }
    }
}
