/*
 * Lets the user click the vertices of a closed outline and turns it into a room entity that the
 * entity manager registers, the scene shows and undo can reverse. Start names the room and reloads
 * the project ceiling height before the inherited point picking begins. Execute runs when picking
 * ends. With at least three points it closes the ring, creates the room, syncs its label and
 * sensor patterns and records undo and redo. It then hands the room to the configuration, RF,
 * naming-dialog and smart-panel code. The property-panel values are applied to the room only
 * inside Execute.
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
    [DisplayName("Room")]
    public class RoomPolygonal : ClosedPolyline
    {
        /// <summary>
        /// When true, the next Start keeps the RoomName already set and does not focus the Name
        /// field. Start resets it to false, so it covers one run only.
        /// </summary>
        public bool presetRoomName = false;
        /// <summary>
        /// Read from the project at construction and reloaded at each Start, so a height set before
        /// Start is replaced by the project ceiling height.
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

        public RoomPolygonal(LayoutDesigner designer) : base(designer)
        {
            _id = 18;
            _name = "RoomPolygonal";
            _shortcutKey = "rp";

            this.StatusBarName = "ROOM POLYGONAL";

            focusOpenGLStart = false;

            Points = new List<Vector3>();

            // A throwaway room supplies the default room line style, and Execute later copies
            // LineStyle onto the created room.
            Room room = new Room(-1, "");
            this.LineStyle = room.Style;

            showPreviewDimensions = true;

            basepoint.hint = String.Format("{0} - Left-click to select first vertex", StatusBarName);
            repeat.hint = String.Format("{0} - Left-click to select next vertex or right-click to finish", StatusBarName);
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
            // Negative values are ignored and the previous height is kept; zero is accepted.
            set { if (value >= 0) height = value; }
        }

        [Browsable(true)]
        [DisplayName("Room Loss")]
        [Category("RF")]
		[Editor("combo", "rfFreeSpaceLoss")]
        public double FreeSpaceLoss { get; set; }

        public override void Start()
        {
            if (!this.presetRoomName)
            {
                this.RoomName = IXRARIX.Project.Project.Instance.GetNextDefaultRoomName();
            }
            height = IXRARIX.Project.Project.Instance.Properties.ProjectCeilingHeight;

            base.Start();

            if (!presetRoomName)
            {
                // Selecting the Name text lets the user type over the generated name at once; a
                // preset name skips this.
                designer.PropertyPanel.SelectPropertyText("Name", StatusBarName);
            }
            presetRoomName = false;
        }

        public override bool Execute()
        {
            // The preview is ended on both the create path and the cancel path.
            OGdesigner.PreviewEnd();

            if (Points.Count > 2)
            {
                // The undo snapshot starts before any entity changes, and the matching redo is
                // taken once the room and its labels are in the selection.
                undoRedo.CreateUndo(null);

                // make sure last point connects to first point
                if (this.Points[0] == this.Points[this.Points.Count - 1])
                    this.Points.RemoveAt(this.Points.Count - 1);
                // Dropping a clicked closing vertex first leaves exactly one closing point:
                // A,B,C,A becomes A,B,C and then A,B,C,A, the same result as clicking only A,B,C.
                this.Points.Add(this.Points[0]);

                Room addedRoom = designer.EntManager.CreateRoom(Points.ToArray(), this.RoomName, null, null);
                addedRoom.Color = LineColor;
                addedRoom.Style = LineStyle;
                addedRoom.Height = height;
                addedRoom.Fill = aFillStyle;

                // update rooms lookup - and clear preexisting rooms from scene
                List<Room> preExisting = designer.EntManager.UpdateRoomsLookup(new List<Entity>() { addedRoom });
                // Rooms that the lookup update reports as pre-existing are taken out of the scene
                // and added back, so the scene picks up their current state.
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
                // Labels are synced in the entity manager even when room names are hidden. Only
                // the scene update depends on ShowRoomNames, and the label entities still join the
                // selection below.
                if (designer.EntManager.RoomLabels.ShowRoomNames)
                {
                    OGdesigner.SceneRemove(labelChanges.CombinedRemovedModified);
                    OGdesigner.SceneAdd(labelChanges.CombinedModifiedAdded, true);
                }

                foreach (Entity entity in labelChanges.CombinedModifiedAdded)
                    this.selectedEntities.Add(entity);

                // The selection now holds the room plus its label changes, and that set is what
                // redo records and what the pattern update receives.
                undoRedo.CreateRedo(this.selectedEntities);
                CreateUndoItem();

                // Patterns are recomputed only for the new room and its labels, and only when some
                // patterns are visible.
                if (designer.EntManager.SensorPatternMgr.SomePatternsVisible)
                {
                    BaseDesigner.EntityManager.EntityChanges changes = designer.EntManager.SensorPatternMgr.UpdatePatterns(this.selectedEntities);
                    OGdesigner.SceneRemove(changes.CombinedRemovedModified);
                    OGdesigner.SceneAdd(changes.CombinedModifiedAdded, true);
                }

                RaiseCommandStatusChanged(StatusTypes.Prompt, String.Format("{1} - Created polygonal Room {0}", addedRoom.Label, this.StatusBarName));

                designer.UI.RaiseDesignerPropsChanged(designer);

                // Attach to S.O.O. if selected  
                if (addedRoom != null && Configuration > 0 && IXRARIX.Project.Project.Instance.SOO2Manager != null)
                {
                    // An id that the manager cannot resolve to a configuration leaves the room
                    // unassigned.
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
                    // The dialog is modal, so Execute does not return until the user closes it. By
                    // then the room is already in the scene and in the undo history.
                    IXRARIX.ControlsDesigner.DesignerClasses.frmRoomAssign frmAssignRoom = new DesignerClasses.frmRoomAssign();
                    frmAssignRoom.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    frmAssignRoom.SetRoom(base.designer.DesignerID, addedRoom.ID);
                    frmAssignRoom.ShowDialog();
                }

                // if the smart panel is open, let it know we made a room  
                if(designer.SmartRoomPanel != null && designer.SmartRoomPanel.currentStepIndex == BaseDesigner.SidePanels.BaseSmartRoomPanel.subStep.CeillingHeight)
                {
                    // The smart room panel is told about the room only while it is on its
                    // ceiling-height step.
                    designer.SmartRoomPanel.CreatedRoom(addedRoom);
                }

            }
            else
            {
                // Fewer than three points creates nothing, but Execute still redraws, raises the
                // riser flag and returns true.
                RaiseCommandStatusChanged(StatusTypes.Prompt, String.Format("{0} - Command Canceled", this.StatusBarName));
            }

            OGdesigner.Draw();

            //-- Raise riser flag - To regenerate riser polyline
            if (IXRARIX.Project.Project.Instance.RiserManager != null) IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired = true;

            return true;
        }
    }
}
