using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.BaseDesigner.Products;

namespace IXRARIX.BaseDesigner.Drawing
{
    /// <summary>
    /// The spot in a product symbol where a sensor sits: its lens and facing choose the coverage
    /// pattern drawn around placed copies of the product. A lens of "Custom" uses the rings and
    /// field of view kept on the point itself.
    /// </summary>
    public class SensorPoint : AttributePoint
    {
        /// <summary>
        /// Coverage of each known lens, by lens name; filled by LoadCoveragePatterns.
        /// </summary>
        public static Dictionary<string, OccupancySensorProperties> coveragePatterns = new Dictionary<string, OccupancySensorProperties>();

        /// <summary>
        /// The lens names offered for a sensor point, with the catalog of the product whose
        /// coverage each one uses.
        /// </summary>
        public static Dictionary<string, string> lensTypes = new Dictionary<string, string>();

        public SensorPoint(int id, Vector3 basepoint) : base(id, basepoint) { }

        private SensorPoint() : base(-1, new Vector3()) { }

        [Browsable(true), DisplayName("Lens"), Category("Sensor")]
        public string LensType { get; set; }

        /// <summary>
        /// Facing of the lens in degrees.
        /// </summary>
        [Browsable(true), Category("Sensor")]
        public double Orientation { get; set; }

        [Browsable(false)]
        public Dictionary<int, Entity[]> CustomCoverageRing { get; set; }

        [Browsable(false)]
        public Dictionary<int, Entity[]> CustomCoverageFOV { get; set; }

        public override void Rotate(Vector3 rotateAbout, double degreeAngle)
        {
            base.Rotate(rotateAbout, degreeAngle);
            Orientation += degreeAngle;
        }

        public override void Mirror(Vector3 mirrorStart, Vector3 mirrorEnd)
        {
            base.Mirror(mirrorStart, mirrorEnd);
            Orientation = VisualMath.MirrorOrientation(Orientation, mirrorStart, mirrorEnd);
        }

        /// <summary>
        /// Rebuilds the lens table from the open project's product schedule: each product with
        /// occupancy coverage becomes a lens under its label.
        /// </summary>
        public static void LoadCoveragePatterns()
        {
            var patterns = new Dictionary<string, OccupancySensorProperties>();
            var lenses = new Dictionary<string, string>();
            var schedule = IXRARIX.Project.Project.Instance?.ProductSchedule;
            if (schedule != null)
            {
                foreach (var product in schedule.GetSchedule(null))
                {
                    var occupancy = product.GetProperty<OccupancySensorProperties>();
                    if (occupancy == null || string.IsNullOrEmpty(product.Label) || patterns.ContainsKey(product.Label))
                        continue;
                    patterns[product.Label] = occupancy;
                    lenses[product.Label] = product.Catalog;
                }
            }
            coveragePatterns = patterns;
            lensTypes = lenses;
        }
    }
}
