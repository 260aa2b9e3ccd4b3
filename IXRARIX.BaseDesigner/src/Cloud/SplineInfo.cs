/*
 * Copies a spline's knots, control points, combined points, colour and line style into a record
 * with a hidden flag.
 */
using IXRARIX.BaseDesigner.Drawing;
using System.Drawing;

namespace IXRARIX.BaseDesigner.Cloud
{
    public class SplineInfo
    {
        public Vector3[] CombinedKnotsCps;

        public SplineInfo(Spline s, bool hidden)
        {
            // A null spline still yields a record, with only Hidden set and the geometry left
            // null.
            if (s != null)
            {
                Knots = s.Knots;
                ControlPoints = s.ControlPoints;
                Color = s.Color;
                Style = s.Style;
                CombinedKnotsCps = s.CombinedKnotsCps;
            }

            Hidden = hidden;
        }

        public Vector3[] Knots { get; set; }
        public Vector3[] ControlPoints { get; set; }
        /// <summary>
        /// The constructor sets neither cap, so both keep their defaults.
        /// </summary>
        public LineCap StartCap { get; set; }
        public LineCap EndCap { get; set; }
        public Color Color { get; set; }
        public LineStyle Style { get; set; }
        public bool Hidden { get; set; }
    }
}
