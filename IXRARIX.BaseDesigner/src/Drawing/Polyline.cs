using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.BaseDesigner.Drawing
{
    /// <summary>
    /// A line through a list of vertices, open or closed (a closed line joins the last vertex back
    /// to the first). Rooms, walls, hatches and revision clouds build on it.
    /// </summary>
    [DisplayName("Polyline")]
    public class Polyline : Entity, ILineStylable, IFillStylable, IConnectable
    {
        protected FillStyle fill;

        public Polyline(int id, params Vector3[] vertices) : this(id, vertices, false) { }

        public Polyline(int id, Vector3[] vertices, bool closed) : this(id, vertices, closed, new LineStyle(1)) { }

        public Polyline(int id, Vector3[] vertices, bool closed, LineStyle style) : base(id)
        {
            Vertices = vertices ?? new Vector3[0];
            Closed = closed;
            Style = style;
        }

        protected Polyline() : base() { }

        [Browsable(false)]
        public Vector3[] Vertices { get; set; }

        [Browsable(true), Category("Display")]
        public bool Closed { get; set; }

        [Category("Display"), DisplayName("Line Style")]
        public LineStyle Style { get; set; }

        [Category("Display"), DisplayName("Fill Style")]
        public virtual FillStyle Fill { get => fill; set => fill = value; }

        [Browsable(false)]
        public LineCap StartCap { get; set; }

        [Browsable(false)]
        public LineCap EndCap { get; set; }

        [Browsable(true), ReadOnly(true), Category("DEBUG")]
        public int ConnectionID { get; set; }

        /// <summary>
        /// The segments as point pairs; a closed line adds the closing segment unless the last
        /// vertex already repeats the first.
        /// </summary>
        IEnumerable<(Vector3 a, Vector3 b)> Segments()
        {
            if (Vertices == null) yield break;
            for (int i = 0; i < Vertices.Length - 1; i++)
                yield return (Vertices[i], Vertices[i + 1]);
            if (Closed && Vertices.Length > 2 && Vertices[0] != Vertices[Vertices.Length - 1])
                yield return (Vertices[Vertices.Length - 1], Vertices[0]);
        }

        public override Entity DeepCopy()
        {
            var copy = (Polyline)MemberwiseClone();
            copy.Vertices = (Vector3[])Vertices?.Clone();
            return copy;
        }

        public override void Move(Vector3 distance)
        {
            for (int i = 0; i < Vertices.Length; i++)
                Vertices[i] += distance;
        }

        public override void Scale(Vector3 basepoint, double xScale, double yScale)
        {
            for (int i = 0; i < Vertices.Length; i++)
                Vertices[i] = ScalePoint2D(basepoint, Vertices[i], xScale, yScale);
        }

        public override void Rotate(Vector3 rotateAbout, double degreeAngle)
        {
            for (int i = 0; i < Vertices.Length; i++)
                Vertices[i] = RotatePoint2D(rotateAbout, Vertices[i], degreeAngle);
        }

        public override void Mirror(Vector3 mirrorStart, Vector3 mirrorEnd)
        {
            for (int i = 0; i < Vertices.Length; i++)
                Vertices[i] = MirrorPoint(mirrorStart, mirrorEnd, Vertices[i]);
        }

        /// <summary>
        /// Axis-aligned box of the vertices (centre, width, length); null for no vertices.
        /// </summary>
        public Rectangle GetBounds()
        {
            if (Vertices == null || Vertices.Length == 0) return null;
            double minX = Vertices.Min(v => v.X), maxX = Vertices.Max(v => v.X);
            double minY = Vertices.Min(v => v.Y), maxY = Vertices.Max(v => v.Y);
            return new Rectangle(-1, new Vector3((minX + maxX) / 2, (minY + maxY) / 2, 0), maxX - minX, maxY - minY);
        }

        /// <summary>
        /// The centre of the bounds.
        /// </summary>
        public override Vector3 GetBasepoint()
        {
            var b = GetBounds();
            return b == null ? new Vector3() : b.Basepoint;
        }

        public override double ZDepth() => Vertices != null && Vertices.Length > 0 ? Vertices[0].Z : 0;

        /// <summary>
        /// The vertex nearest the requested corner (top or bottom, left or right) of the line.
        /// </summary>
        public Vector3 FindCorner(bool top, bool left) => VisualMath.FindCornerPoint2d(Vertices, top, !left);

        /// <summary>
        /// Enclosed area by the shoelace formula, always positive, in the XY plane.
        /// </summary>
        public double PolygonArea()
        {
            if (Vertices == null || Vertices.Length < 3) return 0;
            double sum = 0;
            for (int i = 0; i < Vertices.Length; i++)
            {
                var a = Vertices[i];
                var b = Vertices[(i + 1) % Vertices.Length];
                sum += a.X * b.Y - b.X * a.Y;
            }
            return Math.Abs(sum / 2);
        }

        public double TotalLength() => Segments().Sum(s => Vector3.Distance(s.a, s.b));

        public double AverageSegmentLength()
        {
            int count = Segments().Count();
            return count == 0 ? 0 : TotalLength() / count;
        }

        /// <summary>
        /// Drops each vertex that repeats the one before it.
        /// </summary>
        public void CleanUpRepeatedVerticies()
        {
            if (Vertices == null || Vertices.Length < 2) return;
            var kept = new List<Vector3> { Vertices[0] };
            for (int i = 1; i < Vertices.Length; i++)
                if (Vertices[i] != kept[kept.Count - 1])
                    kept.Add(Vertices[i]);
            Vertices = kept.ToArray();
        }

        /// <summary>
        /// True when two segments that don't share an end cross each other.
        /// </summary>
        public bool IsSelfCrossing()
        {
            var segs = Segments().Where(s => s.a != s.b).ToList();
            for (int i = 0; i < segs.Count; i++)
            {
                for (int j = i + 2; j < segs.Count; j++)
                {
                    if (i == 0 && j == segs.Count - 1 && segs[j].b == segs[0].a) continue;
                    if (VisualMath.DoSegmentsIntersect(segs[i].a, segs[i].b, segs[j].a, segs[j].b))
                        return true;
                }
            }
            return false;
        }

        public override bool Equals(Entity obj)
        {
            if (!(obj is Polyline p)) return false;
            return base.Equals(obj) && p.Closed == Closed && p.Style == Style
                && p.Vertices != null && Vertices != null && p.Vertices.SequenceEqual(Vertices);
        }
    }
}
