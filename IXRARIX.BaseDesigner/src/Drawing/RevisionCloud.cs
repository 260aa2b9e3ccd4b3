using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Drawing
{
    /// <summary>
    /// A closed outline drawn as a chain of half-circle arcs bulging outwards, each about
    /// ArcLength long, to mark a revised area.
    /// </summary>
    [DisplayName("Revision Cloud")]
    public class RevisionCloud : Polyline
    {
        double _arcLength = 1;

        public RevisionCloud(int id, Vector3[] vertices, double arcLength, LineStyle style) : base(id, vertices, true, style)
        {
            ArcLength = arcLength;
        }

        private RevisionCloud() : base() { }

        /// <summary>
        /// The chord of each arc. Zero and negative values are ignored.
        /// </summary>
        [Browsable(true), DisplayName("Arc Length"), Category("Revision Cloud")]
        public double ArcLength
        {
            get => _arcLength;
            set { if (value > 0) _arcLength = value; }
        }

        /// <summary>
        /// The arcs along the outline, worked out from the vertices on each read.
        /// </summary>
        [Browsable(false)]
        public Arc[] Cloud
        {
            get
            {
                if (Vertices == null || Vertices.Length < 2) return null;
                var pts = new List<Vector3>(Vertices);
                if (pts[0] != pts[pts.Count - 1]) pts.Add(pts[0]);
                // Signed area: positive when the outline runs counter-clockwise.
                double signed = 0;
                for (int i = 0; i < pts.Count - 1; i++)
                    signed += pts[i].X * pts[i + 1].Y - pts[i + 1].X * pts[i].Y;
                bool ccw = signed >= 0;
                var arcs = new List<Arc>();
                for (int i = 0; i < pts.Count - 1; i++)
                {
                    Vector3 a = pts[i], b = pts[i + 1];
                    double len = Vector3.Distance2D(a, b);
                    if (len <= 0) continue;
                    int n = Math.Max(1, (int)Math.Round(len / ArcLength));
                    for (int k = 0; k < n; k++)
                    {
                        Vector3 p = a + (b - a) * ((double)k / n);
                        Vector3 q = a + (b - a) * ((double)(k + 1) / n);
                        Vector3 c = (p + q) / 2;
                        // A counter-clockwise sweep from p bulges to the right of p->q, which is
                        // outside for a counter-clockwise outline; otherwise sweep from q.
                        Vector3 from = ccw ? p : q;
                        double start = Math.Atan2(from.Y - c.Y, from.X - c.X) * 180 / Math.PI;
                        if (start < 0) start += 360;
                        double end = (start + 180) % 360;
                        arcs.Add(new Arc(-1, c, Vector3.Distance2D(p, q) / 2, start, end) { Color = Color, Layer = Layer, Style = Style });
                    }
                }
                return arcs.ToArray();
            }
        }
    }
}
