/*
 * Creates an axis-aligned rectangular room from two opposite corners picked by the inherited
 * two-point rectangle steps. The presetRoomName flag lets the caller keep a name for one run;
 * otherwise Start generates the next default name and focuses the Name field. Start always reloads
 * the project ceiling height. Execute needs both corners complete and builds a five-point closed
 * outline from them. It then creates and registers the room, syncs labels and sensor patterns and
 * records undo and redo. Finally it passes the room to the configuration, RF, naming-dialog and
 * smart-panel code.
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
    public class RoomRectangular2pt : Rectangle2pt
    {
        /// <summary>
        /// When true, Start keeps the current RoomName and does not focus the Name field.
        /// </summary>
        public bool presetRoomName = false;
        /// <summary>
        /// Read from the project at construction and reloaded at each Start, so the project ceiling
        /// height replaces an earlier value.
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

        public RoomRectangular2pt(LayoutDesigner designer) : base(designer)
        {
            _id = 8;
			_name = "RoomRectangular2pt";
            _shortcutKey = "r";

			this.StatusBarName = "ROOM 2PT RECTANGULAR";
			
            focusOpenGLStart = false;

			// A throwaway room provides the default room style, and Execute copies it from
			// aLineStyle onto the new room.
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
            // Negative values are ignored and the previous height stays; zero is accepted.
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
                designer.PropertyPanel.SelectPropertyText("Name", StatusBarName);
            }
            // Cleared after every Start, so a preset name applies to one run only.
            presetRoomName = false;
        }

        public override bool Execute()
        {
            // The preview is ended on both the create path and the cancel path.
            OGdesigner.PreviewEnd();

            // The command goes by the two corner points' Complete flags rather than by a point
            // count.
            if (pt1.Complete && pt2.Complete)
            {
                // The undo snapshot starts before any entity changes, and the redo is captured
                // once the room and its labels are selected.
                undoRedo.CreateUndo(null);

                // The corners run pt1, (pt2.X, pt1.Y), pt2, (pt1.X, pt2.Y), pt1, with Z 0 on the
                // two derived corners. With pt1=(1,2) and pt2=(5,6) this gives
                // (1,2),(5,2),(5,6),(1,6),(1,2).
                List<Vector3> poly = new List<Vector3>() { pt1.Location, new Vector3(pt2.Location.X, pt1.Location.Y,0), pt2.Location, new Vector3(pt1.Location.X,pt2.Location.Y,0), pt1.Location };
                Room addedRoom = designer.EntManager.CreateRoom(poly.ToArray(), this.RoomName, null, null);
                addedRoom.Color = aColor;
                addedRoom.Style = aLineStyle;
                addedRoom.Height = height;
                addedRoom.Fill = aFillStyle;
                // update rooms lookup - and clear preexisting rooms from scene
                List<Room> preExisting = designer.EntManager.UpdateRoomsLookup(new List<Entity>() { addedRoom });
                // Pre-existing rooms returned by the lookup update are removed from the scene and
                // added back, so the scene takes their current state.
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
                // Labels are synced regardless; only the scene update needs ShowRoomNames, and the
                // label entities join the selection either way.
                if (designer.EntManager.RoomLabels.ShowRoomNames)
                {
                    OGdesigner.SceneRemove(labelChanges.CombinedRemovedModified);
                    OGdesigner.SceneAdd(labelChanges.CombinedModifiedAdded, true);
                }

                foreach (Entity entity in labelChanges.CombinedModifiedAdded)
                    this.selectedEntities.Add(entity);

                // The room and its label entities are the set that redo records and that the
                // pattern update receives.
                undoRedo.CreateRedo(this.selectedEntities);
                CreateUndoItem();

                // Patterns are recomputed for the new room and its labels only while some patterns
                // are visible.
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
                    // An unresolved configuration id leaves the room unassigned.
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
                    // Runs modally after the room is in the scene and undo history, so Execute
                    // blocks until the dialog closes.
                    IXRARIX.ControlsDesigner.DesignerClasses.frmRoomAssign frmAssignRoom = new DesignerClasses.frmRoomAssign();
                    frmAssignRoom.SetRoom(base.designer.DesignerID, addedRoom.ID);
                    frmAssignRoom.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    frmAssignRoom.ShowDialog();
                }

                // if the smart panel is open, let it know we made a room  
                if(designer.SmartRoomPanel != null && designer.SmartRoomPanel.currentStepIndex == BaseDesigner.SidePanels.BaseSmartRoomPanel.subStep.CeillingHeight)
                {
                    // The smart room panel hears of the room only while it is on its
                    // ceiling-height step.
                    designer.SmartRoomPanel.CreatedRoom(addedRoom);
                }
            }
            else
            {
                // Without both corners no room is made, yet the redraw and the riser flag below
                // still run and true is returned.
                RaiseCommandStatusChanged(StatusTypes.Prompt, String.Format("{0} - Command Canceled", this.StatusBarName));
            }

            OGdesigner.Draw();

            //-- Raise riser flag - To regenerate riser polyline
            if (IXRARIX.Project.Project.Instance.RiserManager != null) IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired = true;

            return true;
        }
    }
}
