// Stand-in for the ClipperLibrary polygon clipper and its DisplayMath.Vector3: the members
// ClipperLibraryDrawing calls. Closed subjects are clipped as filled areas (the result outlines
// come back closed, their first point repeated at the end); open subjects are cut into the pieces
// inside the clip area (intersection) or outside it (difference). The work is done by the region
// engine of the ClipperLib stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using ClipperLib;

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

        /// <summary>
        /// Clip paths are always taken as closed outlines.
        /// </summary>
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
            BoolOp op = clipType == ClipType.ctIntersection ? BoolOp.Intersection : BoolOp.Difference;
            var clip = clips.Select(ToPoints).ToList();

            // Result points keep the height of the input point they came from; new points take the
            // first subject's.
            var heights = new Dictionary<(double, double), double>();
            foreach (var p in subjects.SelectMany(s => s.pts).Concat(clips.SelectMany(c => c)))
                if (!heights.ContainsKey((p.X, p.Y))) heights[(p.X, p.Y)] = p.Z;
            double z = subjects.Count > 0 ? subjects[0].pts[0].Z : 0;
            Func<PointD, Vector3> back = p => new Vector3(p.X, p.Y, heights.TryGetValue((p.X, p.Y), out double h) ? h : z);

            var closed = subjects.Where(s => s.closed).Select(s => ToPoints(s.pts)).ToList();
            if (closed.Count > 0)
                foreach (var loop in Regions.Combine(closed, clip, op, FillRule.EvenOdd, FillRule.EvenOdd))
                {
                    // An outline equal to an input outline comes back in that input's own order.
                    var input = subjects.Where(s => s.closed).Select(s => s.pts).Concat(clips).FirstOrDefault(pts => SameOutline(loop, pts));
                    if (input != null)
                    {
                        solution.Add(new List<Vector3>(input));
                        continue;
                    }
                    var path = loop.Select(back).ToList();
                    path.Add(path[0]);
                    solution.Add(path);
                }

            var open = subjects.Where(s => !s.closed).Select(s => s.pts.Select(p => new PointD(p.X, p.Y)).ToList()).ToList();
            if (open.Count > 0)
                foreach (var piece in Regions.ClipOpen(open, clip, op, FillRule.EvenOdd))
                    solution.Add(piece.Select(back).ToList());
            return true;
        }

        private static List<PointD> ToPoints(List<Vector3> pts)
        {
            return pts.Select(p => new PointD(p.X, p.Y)).ToList();
        }

        /// <summary>
        /// The same points in the same cyclic order, either way round.
        /// </summary>
        private static bool SameOutline(List<PointD> loop, List<Vector3> input)
        {
            var pts = Regions.Clean(ToPoints(input));
            if (pts.Count != loop.Count) return false;
            int start = pts.FindIndex(p => p.X == loop[0].X && p.Y == loop[0].Y);
            if (start < 0) return false;
            bool forward = true, backward = true;
            for (int i = 0; i < loop.Count; i++)
            {
                PointD f = pts[(start + i) % pts.Count], b = pts[(start - i + pts.Count) % pts.Count];
                forward &= f.X == loop[i].X && f.Y == loop[i].Y;
                backward &= b.X == loop[i].X && b.Y == loop[i].Y;
            }
            return forward || backward;
        }
    }
}
