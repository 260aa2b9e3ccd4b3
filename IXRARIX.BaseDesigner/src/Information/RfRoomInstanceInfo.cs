/*
 * Exposes a room entity to a property grid and adds radio signal-loss settings taken from the
 * project's per-drawing RF room properties. Name, description, height and area hide the base room
 * members with new, so which version runs depends on the static type the caller uses. Changes to
 * ceiling height, wall material or room loss are stored first and then RoomRFInfoChanged is
 * raised, so the RF manager sees calculations as dirty only after the new value is in place.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.Project;
using IXRARIX.SharedData;

namespace IXRARIX.BaseDesigner.Information
{
    using Project = IXRARIX.Project;
    /// <summary>
    /// Room sheet that adds signal-loss settings; any change that affects radio coverage raises
    /// RoomRFInfoChanged, which marks the drawing's RF calculations dirty.
    /// </summary>
    public class RfRoomInstanceInfo : RoomInstanceInfo
    {
        private int drawingID;
        private RoomProperties rfProperties;

        public RfRoomInstanceInfo(int drawingID, Entity ent) : base(drawingID, ent)
        {
            this.drawingID = drawingID;
            // The lookup may give null when the room has no RF entry; the getters then fall back
            // to null walls and zero loss.
            rfProperties = Project.Project.Instance.RFProperties.GetRoomProperties(drawingID, ent.ID);
            // The handler is bound at construction, so the drawing must already have designer data
            // with an RF manager.
            RoomRFInfoChanged += new rfRoomInfoChanged(Project.Project.Instance.DesignerData[drawingID].RFMgr.RaiseCalculationsDirty);
        }
        /// <summary>
        /// Handlers get no arguments, so they learn only that some RF-relevant value changed, not
        /// which one or its new value.
        /// </summary>
        public event rfRoomInfoChanged RoomRFInfoChanged;

        public delegate void rfRoomInfoChanged();

        /// <summary>
        /// Because this hides the base Label, a caller holding the object as RoomInstanceInfo runs
        /// the base setter, which notifies risers and trims the text; through this type the label
        /// is stored as given, with no riser update and no RF event.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Name")]
        [System.ComponentModel.Category("Room")]
        public new string Label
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
                    aRoom.Label = value;
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Description")]
        [System.ComponentModel.Description("Daylight, Dimming, TimeClock...")]
        [System.ComponentModel.Category("Room")]
        public new string Description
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
        public new double Height
        {
            get
            {
                if (aRoom != null)
                {
                    return aRoom.Height;
                }
                return 0;
            }

            // A missing room or a negative height is ignored and raises no event; a valid value
            // raises RoomRFInfoChanged, which the base Height never does.
            set
            {
                if (aRoom != null)
                {
                    if (value >= 0)
                    {
                        aRoom.Height = value;

                        if (RoomRFInfoChanged != null)
                        {
                            RoomRFInfoChanged();
                        }
                    }
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Area")]
        [System.ComponentModel.Category("Room")]
        public new double ZoneArea
        {
            get
            {
                // Area is recomputed from the polygon on each read; any other entity type gives
                // -1.
                if (Ent != null && Ent is Polyline)
                {
                    return ((Polyline)Ent).PolygonArea();
                }
                return -1;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Walls")]
        [System.ComponentModel.Category("Signal Loss")]
        [System.ComponentModel.Description("Wall material for signal loss calculations")]
        public MaterialThickness Walls
        {
            get
            {
                if (rfProperties != null)
                {
                    return rfProperties.WallDefault;
                }
                return null;
            }
            // Every assignment raises the event, even when the new material equals the current one
            // or is null.
            set
            {
                // The getter tolerates missing RF properties, but the setter assumes they exist.
                rfProperties.WallDefault = value;
                if (RoomRFInfoChanged != null)
                {
                    RoomRFInfoChanged();
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Room Loss")]
        [System.ComponentModel.Category("Signal Loss")]
        [System.ComponentModel.Description("Average signal loss due to room furnishings")]
        public double FreeSpaceLoss
        {
            get
            {
                if (rfProperties != null)
                {
                    return rfProperties.FreeSpaceLoss;
                }
                return 0;
            }
            // As with Walls, writing the same value again still marks the RF calculations dirty.
            set
            {
                // Free-space loss has no range check, unlike Height.
                rfProperties.FreeSpaceLoss = value;
                if (RoomRFInfoChanged != null)
                {
                    RoomRFInfoChanged();
                }
            }
        }
    }
}
