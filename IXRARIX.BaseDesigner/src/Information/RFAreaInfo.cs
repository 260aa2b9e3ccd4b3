/*
 * Wraps a polyline drawn as an RF attenuation area so a property editor can edit its barrier loss,
 * top and bottom heights, colour and line style. The constructor looks up the area's RF settings
 * by drawing ID and entity ID, and hooks the drawing's RF manager to the AreaRFInfoChanged event.
 * Each accepted change to loss or height is stored first and then raises the event, so the RF
 * manager is told its calculations are out of date. When the settings or the polyline are missing,
 * getters return fallback values and setters do nothing. The product members are inert stubs.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.Project;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Information
{
    using Project = IXRARIX.Project;
    public class RFAreaInfo : BaseInstanceInfo
    {
        /// <summary>
        /// The constructor's entity cast to Polyline. It is null for any other entity kind, and
        /// then ZoneArea returns -1 and LineStyle falls back to a default.
        /// </summary>
        internal Polyline aArea;
        /// <summary>
        /// Per-area RF settings, fetched once in the constructor. If the lookup gives null, the RF
        /// getters return 0 and the RF setters return without raising the event.
        /// </summary>
        private AreaProperties rfProperties;

        public RFAreaInfo(int drawingID, Entity ent) : base(ent)
        {
            aArea = ent as Polyline;
            // Precondition: Project.Project.Instance and its RFProperties must already exist,
            // since both are dereferenced here without a check.
            rfProperties = Project.Project.Instance.RFProperties.GetAreaProperties(drawingID, ent.ID);
            // DesignerData must hold an entry for drawingID with an RF manager. From here on,
            // every accepted loss or height edit calls that manager's RaiseCalculationsDirty.
            AreaRFInfoChanged += new rfAttenuationAreaChanged(Project.Project.Instance.DesignerData[drawingID].RFMgr.RaiseCalculationsDirty);
        }

        public event rfAttenuationAreaChanged AreaRFInfoChanged;

        public delegate void rfAttenuationAreaChanged();

        /// <summary>
        /// RF areas carry no product. GetProduct always gives -1, and SetProduct only echoes id
        /// without storing it, so ProductID writes are lost.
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
        [System.ComponentModel.DisplayName("Barrier Loss")]
        [System.ComponentModel.Category("Attenuation Area")]
        [System.ComponentModel.Editor("combo", "rfMaterials")]
        [System.ComponentModel.Description("Loss factor of the material in the area")]
        public int Attenuation
        {

            get
            {
                if (rfProperties != null)
                {
                    return rfProperties.LossFactor;
                }
                return 0;
            }
            set
            {
                if (rfProperties == null)
                {
                    return;
                }
                // The new loss is stored before the event fires, so the handler sees the updated
                // value. Any int is accepted, including negative ones.
                rfProperties.LossFactor = value;

                if (AreaRFInfoChanged != null)
                {
                    AreaRFInfoChanged();
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Top Height")]
        [System.ComponentModel.Category("Attenuation Area")]
        public double Height
        {
            get
            {
                if (rfProperties != null)
                {
                    return rfProperties.Height;
                }
                return 0;
            }
            set
            {
                // Negative values are silently dropped and raise no event. For example, setting -2
                // keeps the old top height. Nothing checks that the top stays above BottomHeight.
                if (value >= 0 && rfProperties != null)
                {
                    rfProperties.Height = value;

                    if (AreaRFInfoChanged != null)
                    {
                        AreaRFInfoChanged();
                    }
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Bottom Height")]
        [System.ComponentModel.Category("Attenuation Area")]
        public double BottomHeight
        {
            get
            {
                if (rfProperties != null)
                {
                    return rfProperties.BottomHeight;
                }
                return 0;
            }
            set
            {
                if (value >= 0 && rfProperties != null)
                {
                    // Same rule as Height: a negative bottom height is ignored and does not mark
                    // the RF calculations dirty.
                    rfProperties.BottomHeight = value;
                    if (AreaRFInfoChanged != null)
                    {
                        AreaRFInfoChanged();
                    }
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Area")]
        [System.ComponentModel.Category("Attenuation Area")]
        public double ZoneArea
        {
            get
            {
                // Gives -1 instead of an area when the entity was not a Polyline, so callers can
                // tell "no shape" apart from a zero area.
                if (aArea != null)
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
            // Falls back to black when there is no entity; the setter then does nothing.
            get { if (Ent != null) return Ent.Color; else return System.Drawing.Color.Black; }
            set { if (Ent != null) { Ent.Color = value; } }
        }

        [Browsable(true)]
        [DisplayName("Line Style")]
        [Category("Display")]
        public LineStyle LineStyle
        {
            get
            {
                if (aArea != null)
                {
                    return aArea.Style;
                }
                // Returns a newly built solid style on each call when there is no polyline. Writes
                // are dropped in that case.
                return new LineStyle(5, LineStyle.openGLStyles.SOLID);
            }
            set
            {
                if (aArea != null)
                {
                    aArea.Style = value;
                }
            }
        }
    }
}
