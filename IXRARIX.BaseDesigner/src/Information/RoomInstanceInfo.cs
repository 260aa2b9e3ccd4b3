/*
 * Wraps a room outline for a property editor. Name, description, ceiling height and line style
 * come from a Room object attached afterwards through SetRoom, and until then getters give empty
 * or zero values and setters do nothing. Renaming first tells the UI about the old and new names
 * and flags the riser manager for regeneration, then stores the trimmed name. The S.O.O. property
 * maps a configuration ID onto assign, reassign and unassign calls on the project's SOO2Manager,
 * keyed by the base ID and the drawing ID kept in designerID. Area, colour and fill read the
 * wrapped entity itself.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Riser;
using IXRARIX.Project;
using System;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Information
{
    using Project = IXRARIX.Project;
    public class RoomInstanceInfo : BaseInstanceInfo
    {
        /// <summary>
        /// Drawing ID from the constructor. Configuration and GoToRiser pass it along so the
        /// project can find this room in the right drawing.
        /// </summary>
        internal int designerID;
        internal Room aRoom;

        public RoomInstanceInfo(int drawingID, Entity ent) : base(ent)
        {
            this.designerID = drawingID;
        }

        /// <summary>
        /// Must be called before the Room-backed properties do anything. Until then, Label,
        /// Description, Height and LineStyle return defaults and ignore writes.
        /// </summary>
        public void SetRoom(Room room)
        {
            aRoom = room;
        }

        /// <summary>
        /// Rooms carry no product: -1 is always returned, and SetProduct echoes id without storing
        /// it.
        /// </summary>
        public override int GetProduct()
        {
            return -1;
        }

        public override int SetProduct(int id)
        {
            return id;
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Product")]
        [System.ComponentModel.Editor("combo", "products")]
        [System.ComponentModel.Category("Room")]
        public override int ProductID
        {
            get
            {
                return GetProduct();
            }
            set
            {
                SetProduct(value);
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Name")]
        [System.ComponentModel.Category("Room")]
        public string Label
        {
            get
            {
                if (aRoom != null)
                {
                    return aRoom.Label;

                }
                return "";
            }

            set
            {
                if (aRoom != null)
                {
                    if (Project.Project.Instance.UI != null)
                    {
                        // This must run before the label is overwritten, because it needs
                        // aRoom.Label as the old name. It receives the new value untrimmed.
                        Project.Project.Instance.UI.UpdateRisersForRoomRenamed(aRoom.Label, value);
                    }

                    if( Project.Project.Instance.RiserManager != null )
                    {
                        Project.Project.Instance.RiserManager.regenerationRequired = true;
                    }

                    // Trim runs after the UI and riser manager have already been notified, so
                    // value must not be null. Surrounding spaces are removed only from the stored
                    // label.
                    aRoom.Label = value.Trim();
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Description")]
        [System.ComponentModel.Description("Daylight, Dimming, TimeClock...")]
        [System.ComponentModel.Category("Room")]
        public string Description
        {
            get
            {
                if (aRoom != null)
                {
                    return aRoom.Description;
                }
                return "";
            }

            set
            {
                if (aRoom != null)
                {
                    aRoom.Description = value;
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Height")]
        [System.ComponentModel.Description("Ceiling Height")]
        [System.ComponentModel.Category("Room")]
        public double Height
        {
            get
            {
                if (aRoom != null)
                {
                    return aRoom.Height;
                }
                return 0;
            }

            set
            {
                if (aRoom != null)
                {
                    // A negative ceiling height is silently ignored; for example, -3 keeps the
                    // previous height.
                    if (value >= 0)
                    {
                        aRoom.Height = value;
                    }
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("S.O.O.")]
        [System.ComponentModel.Editor("combo", "sooConfigurations")]
        [System.ComponentModel.Category("Room")]
        public int Configuration
        {
            get
            {
                // -1 stands for "no configuration". It is returned when the project or manager is
                // missing, or when the room has no assignment.
                if (Project.Project.Instance == null)
                {
                    return -1;
                }
                if (Project.Project.Instance.SOO2Manager == null)
                {
                    return -1;
                }

                SOO2Configuration c = Project.Project.Instance.SOO2Manager.GetAssignedConfiguration(ID, designerID);
                if (c == null)
                {
                    return -1;
                }
                return c.ID;
            }
            set
            {
                if (Project.Project.Instance == null)
                {
                    return;
                }
                if (Project.Project.Instance.SOO2Manager == null || Project.Project.Instance.DesignerData == null)
                {
                    return;
                }
                // Case trace with the room on configuration 3. Choosing existing configuration 5
                // reassigns the room to 5, and choosing 3 again changes nothing. An existing ID
                // below 1 unassigns the room from 3, and an ID the manager does not have calls
                // UnassignRoom. With no current assignment, only an existing ID above 0 assigns
                // the room.
                if (Project.Project.Instance.SOO2Manager.HasConfiguration(value))
                {
                    SOO2Configuration oldConfig = Project.Project.Instance.SOO2Manager.GetAssignedConfiguration(ID, designerID);
                    if (oldConfig != null)
                    {
                        if (value < 1)
                        {
                            Project.Project.Instance.SOO2Manager.UnassignRoomFromConfiguration(oldConfig, aRoom, designerID);
                            return;
                        }
                        else if (oldConfig.ID != value)
                        {
                            Project.Project.Instance.SOO2Manager.AssignRoomToConfiguration(Project.Project.Instance.SOO2Manager.GetConfiguration(value), aRoom, designerID);
                            return;
                        }
                    }
                    else if (value > 0)
                    {
                        Project.Project.Instance.SOO2Manager.AssignRoomToConfiguration(Project.Project.Instance.SOO2Manager.GetConfiguration(value), aRoom, designerID);
                        return;
                    }
                }
                else
                {
                    Project.Project.Instance.SOO2Manager.UnassignRoom(aRoom, designerID);
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Area")]
        [System.ComponentModel.Category("Room")]
        public double ZoneArea
        {
            get
            {
                // Gives -1 when the entity is missing or not a Polyline, otherwise the polygon's
                // area.
                if (Ent != null && Ent is Polyline)
                {
                    return ((Polyline)Ent).PolygonArea();
                }
                return -1;
            }
        }

        [Browsable(true)]
        [DisplayName("Color")]
        [Category("Display")]
        public System.Drawing.Color OutlineColor
        {
            get { if (Ent != null) return Ent.Color; else return System.Drawing.Color.Black; }
            set { if (Ent != null) { Ent.Color = value; } }
        }

        [DisplayName("Fill Style")]
        [Category("Display")]
        public FillStyle Fill
        {
            get 
            { 
                // Uses the entity itself as a Room, not aRoom. For other entity kinds it returns a
                // fresh unfilled FillStyle and drops writes.
                Room r = Ent as Room;
                if( r != null )
                {
                    return r.Fill;
                }
                return new FillStyle(false);
            }
            set 
            {
                Room r = Ent as Room;
                if( r != null )
                {
                    r.Fill = value;
                }
            }
        }


        [Browsable(true)]
        [DisplayName("Line Style")]
        [Category("Display")]
        public LineStyle LineStyle
        {
            get
            {
                if( aRoom != null )
                {
                    return aRoom.Style;
                }
                // Before SetRoom, a newly built solid style is returned each time, and writes are
                // dropped.
                return new LineStyle(5, LineStyle.openGLStyles.SOLID);
            }
            set
            {
                if( aRoom != null )
                {
                    aRoom.Style = value;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Riser")]
        [Category("Navigation")]
        [Description("Navigate to the corresponding riser for this room")]
        public R2Identifier? GoToRiser
        {
            get
            {
                // Gives no riser until the room is set or while the project has no UI.
                if (aRoom == null || Project.Project.Instance.UI == null)
                {
                    return null;
                }
                // The result stays null-capable: whatever the UI returns for this drawing and room
                // ID is shown as the navigation target.
                return Project.Project.Instance.UI.FindRiserIDForEnt(this.designerID, aRoom.ID);
            }
        }
    }
}
