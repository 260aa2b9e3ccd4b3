// Stand-in for the ClipperLibrary polygon clipper and its DisplayMath.Vector3: the members
// ClipperLibraryDrawing calls. Subject paths are cut where they cross the clip polygons; the pieces
// inside the even-odd filled clip area (intersection) or outside it (difference) are returned.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DisplayMath
{
    public struct Vector3
    {
        public double X, Y, Z;
        public Vector3(double x, double y, double z) { X = x; Y = y; Z = z; }
    }
}

namespace ClipperLibrary
{
    using DisplayMath;

    public enum PolyType { ptSubject, ptClip }
    public enum ClipType { ctIntersection, ctDifference }
    public enum PolyFillType { pftEvenOdd }

    public class Clipper
    {
        private readonly List<(List<Vector3> pts, bool closed)> subjects = new List<(List<Vector3>, bool)>();
        private readonly List<List<Vector3>> clips = new List<List<Vector3>>();

        public Clipper(int initOptions) { }

        public bool AddPath(List<Vector3> path, PolyType polyType, bool Closed)
        {
            if (path == null || path.Count < 2) return false;
            if (polyType == PolyType.ptClip) clips.Add(new List<Vector3>(path));
            else subjects.Add((new List<Vector3>(path), Closed));
            return true;
        }

        public bool Execute(ClipType clipType, ref List<List<Vector3>> solution, PolyFillType subjFillType, PolyFillType clipFillType)
        {
            solution = new List<List<Vector3>>();
            bool keepInside = clipType == ClipType.ctIntersection;
            foreach (var (pts, closed) in subjects)
            {
                var path = new List<Vector3>(pts);
                if (closed && !Same(path[0], path[path.Count - 1])) path.Add(path[0]);
                var pieces = new List<List<Vector3>>();
                List<Vector3> cur = null;
                for (int i = 0; i + 1 < path.Count; i++)
                {
                    // Each segment is split at every crossing with a clip edge; a part is kept when its
                    // middle lies on the wanted side.
                    var cuts = new List<double> { 0, 1 };
                    foreach (var poly in clips)
                        for (int j = 0; j < poly.Count; j++)
                            if (Intersect(path[i], path[i + 1], poly[j], poly[(j + 1) % poly.Count], out double t)) cuts.Add(t);
                    cuts = cuts.Distinct().OrderBy(t => t).ToList();
                    for (int k = 0; k + 1 < cuts.Count; k++)
                    {
                        if (cuts[k + 1] - cuts[k] < 1e-12) continue;
                        Vector3 a = Lerp(path[i], path[i + 1], cuts[k]), b = Lerp(path[i], path[i + 1], cuts[k + 1]);
                        bool inside = Inside(Lerp(a, b, 0.5));
                        if (inside == keepInside)
                        {
                            if (cur == null || !Same(cur[cur.Count - 1], a)) { cur = new List<Vector3> { a }; pieces.Add(cur); }
                            cur.Add(b);
                        }
                        else cur = null;
                    }
                }
                // A closed subject that is kept across its start point joins its last piece to the first.
                if (closed && pieces.Count > 1 && Same(pieces[pieces.Count - 1].Last(), pieces[0][0]))
                {
                    var last = pieces[pieces.Count - 1];
                    last.AddRange(pieces[0].Skip(1));
                    pieces.RemoveAt(0);
                }
                solution.AddRange(pieces);
            }
            return true;
        }

        private bool Inside(Vector3 p)
        {
            bool inside = false;
            foreach (var poly in clips)
                for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
                    if ((poly[i].Y > p.Y) != (poly[j].Y > p.Y) &&
                        p.X < (poly[j].X - poly[i].X) * (p.Y - poly[i].Y) / (poly[j].Y - poly[i].Y) + poly[i].X)
                        inside = !inside;
            return inside;
        }

        private static bool Intersect(Vector3 a, Vector3 b, Vector3 c, Vector3 d, out double t)
        {
            t = 0;
            double rx = b.X - a.X, ry = b.Y - a.Y, sx = d.X - c.X, sy = d.Y - c.Y;
            double den = rx * sy - ry * sx;
            if (Math.Abs(den) < 1e-12) return false;
            t = ((c.X - a.X) * sy - (c.Y - a.Y) * sx) / den;
            double u = ((c.X - a.X) * ry - (c.Y - a.Y) * rx) / den;
            return t > 0 && t < 1 && u >= 0 && u <= 1;
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, double t) => new Vector3(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t, a.Z + (b.Z - a.Z) * t);
        private static bool Same(Vector3 a, Vector3 b) => Math.Abs(a.X - b.X) < 1e-9 && Math.Abs(a.Y - b.Y) < 1e-9;
    }
}
