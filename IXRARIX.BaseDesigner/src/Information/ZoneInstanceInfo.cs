/*
 * Wraps a lighting zone's outline for a property editor, forwarding values to a Zone model
 * attached through SetZone. The Zone category covers name, description, load text, wattage
 * override, computed total wattage and area. The Relay category exposes the zone's relay info
 * object, and the Label category edits the zone's LabelProperties. Colour and line style are
 * written both to the outline entity and to the zone so the two stay in step. Each property checks
 * for a missing zone, or missing label properties, and then returns a fixed default and ignores
 * writes.
 */
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Information
{
    public class ZoneInstanceInfo : BaseInstanceInfo
    {
        /// <summary>
        /// Null until SetZone is called. Every zone-backed property checks it before use.
        /// </summary>
        private Zone aZone;

        public ZoneInstanceInfo(Entity ent) : base(ent)
        {
        }

        /// <summary>
        /// Until this is called, Label, Description, Load, wattage, relay and label-format
        /// properties give defaults and discard writes.
        /// </summary>
        public void SetZone(Zone zone)
        {
            aZone = zone;
        }

        /// <summary>
        /// Zones carry no product: -1 is always returned, and SetProduct only echoes id, so
        /// ProductID writes are lost.
        /// </summary>
        public override int GetProduct()
        {
            return -1;
        }

        public override int SetProduct(int id)
        {
            return id;
        }

        /// <summary>
        /// Returns the zone's label Text, or null when there is no zone or no label text yet.
        /// </summary>
        public Text GetLabelText()
        {
            if (aZone != null && aZone.LabelText != null)
            {
                return aZone.LabelText;
            }
            return null;
        }

        [Browsable(false)]
        [DisplayName("Product")]
        [Editor("combo", "products")]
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

        [Browsable(true)]
        [DisplayName("Name")]
        [Category("Zone")]
        public string Label
        {
            get
            {
                if (aZone != null)
                {
                    return aZone.Label;
                }
                return "";
            }

            set
            {
                if (aZone != null)
                {
                    aZone.Label = value;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Description")]
        [Description("Daylight, Dimming, TimeClock...")]
        [Category("Zone")]
        public string Description
        {
            get
            {
                if (aZone != null)
                {
                    return aZone.Description;
                }
                return "";
            }

            set
            {
                if (aZone != null)
                {
                    aZone.Description = value;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Load Type")]
        [Description("eg Downlights")]
        [Category("Zone")]
        public string Load
        {
            get
            {
                if (aZone != null)
                {
                    return aZone.UserLoadDescription;
                }
                return "";
            }

            set
            {
                if (aZone != null)
                {
                    aZone.UserLoadDescription = value;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Watts Override")]
        [Description("Override for calculated wattage of all non-nLight fixtures in this zone")]
        [Category("Zone")]
        public double LoadWatts
        {
            get
            {
                if (aZone != null)
                {
                    // The override is only stored on the zone here. TotalWattage is read
                    // separately and has no setter.
                    return aZone.UserLoadOverride;
                }
                return 0;
            }

            set
            {
                if (aZone != null)
                {
                    aZone.UserLoadOverride = value;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Total Wattage")]
        [Description("Sum of the wattage of all non-nLight fixtures in this zone")]
        [Category("Zone")]
        public double TotalWattage
        {
            get
            {
                if (aZone != null)
                {
                    // Read-only: the value comes from the zone and cannot be edited through this
                    // wrapper.
                    return aZone.TotalWattage;
                }
                return 0;
            }
        }

        [Browsable(true)]
        [DisplayName("Area")]
        [Category("Zone")]
        public double ZoneArea
        {
            get
            {
                if (Ent != null && Ent is Polyline)
                {
                    // Gives -1 when the entity is missing or not a Polyline, so a non-shape can be
                    // told apart from a zero area.
                    return ((Polyline)Ent).PolygonArea();
                }
                return -1;
            }
        }

        [Browsable(true)]
        [DisplayName("Relay Info")]
        [Category("Relay")]
        public RelayZoneInfo RelayInfo
        {
            get
            {
                if (aZone != null)
                {
                    // RelayZoneInfo is a reference type, since null is returned for it. Editing
                    // the returned object's members therefore changes the zone's own relay info.
                    return aZone.RelayInfo;
                }
                return null;
            }
            set
            {
                if (aZone != null)
                {
                    aZone.RelayInfo = value;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Color")]
        [Category("Display")]
        public System.Drawing.Color OutlineColor
        {
            get { if (Ent != null) return Ent.Color; else return System.Drawing.Color.Black; }
            // The colour goes both to the outline entity and to the zone's highlight colour.
            // Either write is skipped when its target is missing.
            set { if (Ent != null) { Ent.Color = value; } if (aZone != null) { aZone.HightlightColor = value; } }
        }

        [Browsable(true)]
        [DisplayName("Line Style")]
        [Category("Display")]
        public LineStyle LineStyle
        {
            get
            {
                if (Ent != null && Ent is Polyline)
                {
                    return ((Polyline)Ent).Style;
                }
                // When the entity is not a Polyline, a newly built solid style is returned each
                // time.
                return new LineStyle(5, LineStyle.openGLStyles.SOLID);
            }
            set
            {
                if (Ent != null && Ent is Polyline)
                {
                    ((Polyline)Ent).Style = value;
                    // The zone copy is updated only when the outline is a Polyline, so a
                    // non-polyline entity leaves the zone's LineStyle unchanged.
                    if (aZone != null)
                    {
                        aZone.LineStyle = value;
                    }
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Font")]
        [Category("Label")]
        public System.Drawing.Font LabelFont
        {
            get
            {
                if (aZone != null && aZone.LabelProperties != null)
                {
                    return aZone.LabelProperties.Font;
                }
                // A null font means the zone or its label properties are missing. The setter then
                // drops the value.
                return null;
            }
            set
            {
                if (aZone != null && aZone.LabelProperties != null)
                {
                    aZone.LabelProperties.Font = value;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Width")]
        [Category("Label")]
        public double LabelWidth
        {
            get
            {
                if (aZone != null && aZone.LabelProperties != null)
                {
                    return aZone.LabelProperties.Width;
                }
                // Every Label-category property uses the same guard. Defaults are width 0, left
                // and bottom alignment, no wipeout, orientation 0 and the origin as location.
                return 0.0;
            }
            set
            {
                if (aZone != null && aZone.LabelProperties != null)
                {
                    aZone.LabelProperties.Width = value;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Horizontal Align")]
        [Category("Label")]
        public Text.HAlign LabelHorizontalAlignment
        {
            get
            {
                if (aZone != null && aZone.LabelProperties != null)
                {
                    return aZone.LabelProperties.HorizontalAlignment;
                }
                return Text.HAlign.Left;
            }
            set
            {
                if (aZone != null && aZone.LabelProperties != null)
                {
                    aZone.LabelProperties.HorizontalAlignment = value;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Vertical Align")]
        [Category("Label")]
        public Text.VAlign LabelVerticalAlignment
        {
            get
            {
                if (aZone != null && aZone.LabelProperties != null)
                {
                    return aZone.LabelProperties.VerticalAlignment;
                }
                return Text.VAlign.Bottom;
            }
            set
            {
                if (aZone != null && aZone.LabelProperties != null)
                {
                    aZone.LabelProperties.VerticalAlignment = value;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Wipeout")]
        [Category("Label")]
        public bool LabelHasWipeout
        {
            get
            {
                if (aZone != null && aZone.LabelProperties != null)
                {
                    return aZone.LabelProperties.HasWipeout;
                }
                return false;
            }
            set
            {
                if (aZone != null && aZone.LabelProperties != null)
                {
                    aZone.LabelProperties.HasWipeout = value;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Orientation")]
        [Category("Label")]
        public double LabelOrientation
        {
            get
            {
                if (aZone != null && aZone.LabelProperties != null)
                {
                    return aZone.LabelProperties.Orientation;
                }
                return 0.0;
            }
            set
            {
                if (aZone != null && aZone.LabelProperties != null)
                {
                    aZone.LabelProperties.Orientation = value;
                }
            }
        }

        /// <summary>
        /// Marked virtual, so a subclass may change where the label location is stored or how it is
        /// checked.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Location")]
        [Editor("2d", "")]
        [Category("Label")]
        public virtual Vector3 LabelBasepoint
        {
            get
            {
                if (aZone != null && aZone.LabelProperties != null)
                {
                    return aZone.LabelProperties.Basepoint;
                }
                // A new origin vector is returned when there is nothing to read. Writes are
                // discarded in that case.
                return new Vector3(0, 0, 0);
            }
            set
            {
                if (aZone != null && aZone.LabelProperties != null)
                {
                    aZone.LabelProperties.Basepoint = value;
                }
            }
        }
    }
}
