// Stand-in engine for ClipperLib: boolean operations on closed outlines (even-odd, non-zero,
// positive, negative fill) by splitting all edges where they meet and keeping the pieces that
// have the result region on exactly one side, then linking them into outlines.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClipperLib
{
    internal struct PointD
    {
        public double X, Y;

        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    internal enum FillRule { EvenOdd, NonZero, Positive, Negative }

    internal enum BoolOp { Intersection, Union, Difference, Xor }

    internal static class Regions
    {
        private struct Edge
        {
            public PointD A, B;
            public bool Clip;
        }

        /// <summary>
        /// Closed outlines of the result: outer ones counter-clockwise (positive area), holes
        /// clockwise, without a repeated end point.
        /// </summary>
        public static List<List<PointD>> Combine(List<List<PointD>> subject, List<List<PointD>> clip, BoolOp op, FillRule subjectFill, FillRule clipFill)
        {
            var edges = new List<Edge>();
            AddEdges(edges, subject, false);
            AddEdges(edges, clip, true);
            if (edges.Count == 0)
                return new List<List<PointD>>();

            double scale = Scale(edges);
            // All points closer than eps (scale * 1e-10) are merged into one before any edge is
            // split, so two distinct input points this near each other become a single point of
            // the result. ClipperLib instead rounds coordinates to an integer grid and compares
            // them exactly.
            var points = new PointTable(scale * 1e-10);
            foreach (var e in edges) { points.Find(e.A); points.Find(e.B); }

            // Split every edge where any other edge touches or crosses it.
            var pieces = new HashSet<(int, int)>();
            foreach (var split in SplitAll(edges, edges, points))
                foreach (var piece in split)
                    if (piece.Item1 != piece.Item2)
                        pieces.Add(piece.Item1 < piece.Item2 ? piece : (piece.Item2, piece.Item1));

            // Keep each piece with the result on one side only, directed with the result on its left.
            var outgoing = new Dictionary<int, List<int>>();
            var directed = new List<(int from, int to)>();
            foreach (var (a, b) in pieces)
            {
                PointD pa = points[a], pb = points[b];
                double dx = pb.X - pa.X, dy = pb.Y - pa.Y, len = Math.Sqrt(dx * dx + dy * dy);
                double d = Math.Min(len / 4, scale * 1e-8);
                var mid = new PointD((pa.X + pb.X) / 2, (pa.Y + pb.Y) / 2);
                var left = new PointD(mid.X - dy / len * d, mid.Y + dx / len * d);
                var right = new PointD(mid.X + dy / len * d, mid.Y - dx / len * d);
                bool inLeft = Inside(left, edges, op, subjectFill, clipFill);
                bool inRight = Inside(right, edges, op, subjectFill, clipFill);
                if (inLeft == inRight)
                    continue;
                var edge = inLeft ? (a, b) : (b, a);
                if (!outgoing.TryGetValue(edge.Item1, out var list))
                    outgoing[edge.Item1] = list = new List<int>();
                list.Add(directed.Count);
                directed.Add(edge);
            }

            return Link(directed, outgoing, points);
        }

        /// <summary>
        /// The parts of open paths inside (intersection) or outside (other operations) the
        /// filled clip outlines; a part running along a clip edge counts as inside.
        /// </summary>
        public static List<List<PointD>> ClipOpen(List<List<PointD>> open, List<List<PointD>> clip, BoolOp op, FillRule clipFill)
        {
            var clipEdges = new List<Edge>();
            AddEdges(clipEdges, clip, true);
            var result = new List<List<PointD>>();
            var all = new List<Edge>(clipEdges);
            foreach (var path in open)
                for (int i = 0; i + 1 < path.Count; i++)
                    all.Add(new Edge { A = path[i], B = path[i + 1] });
            if (all.Count == 0)
                return result;
            double scale = Scale(all);
            var points = new PointTable(scale * 1e-10);
            foreach (var e in all) { points.Find(e.A); points.Find(e.B); }

            foreach (var path in open)
            {
                var segs = new List<Edge>();
                for (int i = 0; i + 1 < path.Count; i++)
                    segs.Add(new Edge { A = path[i], B = path[i + 1] });
                List<PointD> current = null;
                foreach (var split in SplitAll(segs, clipEdges, points))
                    foreach (var (a, b) in split)
                    {
                        if (a == b)
                            continue;
                        PointD pa = points[a], pb = points[b];
                        var mid = new PointD((pa.X + pb.X) / 2, (pa.Y + pb.Y) / 2);
                        bool inside = OnEdge(mid, clipEdges, scale * 1e-9) || Fills(Winding(mid, clipEdges, true), clipFill);
                        if (inside == (op == BoolOp.Intersection))
                        {
                            if (current == null)
                            {
                                current = new List<PointD> { pa };
                                result.Add(current);
                            }
                            current.Add(pb);
                        }
                        else
                            current = null;
                    }
            }
            return result;
        }

        public static double Area(List<PointD> path)
        {
            double a = 0;
            for (int i = 0, j = path.Count - 1; i < path.Count; j = i++)
                a += (path[j].X * path[i].Y - path[i].X * path[j].Y);
            return a / 2;
        }

        /// <summary>
        /// 1 inside, 0 outside, -1 on the outline.
        /// </summary>
        public static int PointInPolygon(PointD p, List<PointD> path, double eps)
        {
            bool inside = false;
            for (int i = 0, j = path.Count - 1; i < path.Count; j = i++)
            {
                PointD a = path[j], b = path[i];
                // A point within eps of any edge counts as on the outline. ClipperLib's
                // PointInPolygon makes this test exactly on integer coordinates, with no
                // tolerance.
                if (DistanceToSegment(p, a, b) <= eps)
                    return -1;
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside ? 1 : 0;
        }

        private static void AddEdges(List<Edge> edges, List<List<PointD>> paths, bool clip)
        {
            foreach (var raw in paths)
            {
                var path = Clean(raw);
                if (path.Count < 3)
                    continue;
                for (int i = 0; i < path.Count; i++)
                    edges.Add(new Edge { A = path[i], B = path[(i + 1) % path.Count], Clip = clip });
            }
        }

        /// <summary>
        /// Drops repeated points, including an end point equal to the start.
        /// </summary>
        internal static List<PointD> Clean(List<PointD> path)
        {
            var result = new List<PointD>();
            foreach (var p in path)
                if (result.Count == 0 || !Same(result[result.Count - 1], p))
                    result.Add(p);
            while (result.Count > 1 && Same(result[0], result[result.Count - 1]))
                result.RemoveAt(result.Count - 1);
            return result;
        }

        private static bool Same(PointD a, PointD b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        private static double Scale(List<Edge> edges)
        {
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (var e in edges)
                foreach (var p in new[] { e.A, e.B })
                {
                    minX = Math.Min(minX, p.X); maxX = Math.Max(maxX, p.X);
                    minY = Math.Min(minY, p.Y); maxY = Math.Max(maxY, p.Y);
                }
            double extent = Math.Max(maxX - minX, maxY - minY);
            double far = Math.Max(Math.Max(Math.Abs(maxX), Math.Abs(minX)), Math.Max(Math.Abs(maxY), Math.Abs(minY)));
            return Math.Max(Math.Max(extent, far * 1e-4), 1e-12);
        }

        /// <summary>
        /// Each edge of targets cut at every point where an edge of others meets it, as point
        /// index pairs in order along the edge.
        /// </summary>
        private static IEnumerable<List<(int, int)>> SplitAll(List<Edge> targets, List<Edge> others, PointTable points)
        {
            foreach (var e in targets)
            {
                var cuts = new List<(double t, int id)> { (0, points.Find(e.A)), (1, points.Find(e.B)) };
                double minX = Math.Min(e.A.X, e.B.X), maxX = Math.Max(e.A.X, e.B.X);
                double minY = Math.Min(e.A.Y, e.B.Y), maxY = Math.Max(e.A.Y, e.B.Y);
                double dx = e.B.X - e.A.X, dy = e.B.Y - e.A.Y, len2 = dx * dx + dy * dy;
                foreach (var o in others)
                {
                    if (Math.Max(o.A.X, o.B.X) < minX - points.Eps || Math.Min(o.A.X, o.B.X) > maxX + points.Eps ||
                        Math.Max(o.A.Y, o.B.Y) < minY - points.Eps || Math.Min(o.A.Y, o.B.Y) > maxY + points.Eps)
                        continue;
                    foreach (var p in Meet(e.A, e.B, o.A, o.B, points.Eps))
                    {
                        double t = ((p.X - e.A.X) * dx + (p.Y - e.A.Y) * dy) / len2;
                        if (t > 0 && t < 1)
                            cuts.Add((t, points.Find(p)));
                    }
                }
                cuts.Sort((x, y) => x.t.CompareTo(y.t));
                var split = new List<(int, int)>();
                for (int i = 0; i + 1 < cuts.Count; i++)
                    split.Add((cuts[i].id, cuts[i + 1].id));
                yield return split;
            }
        }

        /// <summary>
        /// Where segment cd touches or crosses segment ab: the crossing point, or for collinear
        /// overlapping segments the ends of the overlap.
        /// </summary>
        private static IEnumerable<PointD> Meet(PointD a, PointD b, PointD c, PointD d, double eps)
        {
            double rx = b.X - a.X, ry = b.Y - a.Y, sx = d.X - c.X, sy = d.Y - c.Y;
            double denom = rx * sy - ry * sx;
            double lenR = Math.Sqrt(rx * rx + ry * ry), lenS = Math.Sqrt(sx * sx + sy * sy);
            if (lenR == 0 || lenS == 0)
                yield break;
            if (Math.Abs(denom) > 1e-12 * lenR * lenS)
            {
                double t = ((c.X - a.X) * sy - (c.Y - a.Y) * sx) / denom;
                double u = ((c.X - a.X) * ry - (c.Y - a.Y) * rx) / denom;
                double tolT = eps / lenR, tolU = eps / lenS;
                if (t >= -tolT && t <= 1 + tolT && u >= -tolU && u <= 1 + tolU)
                {
                    // Prefer an existing end point when the crossing falls on one.
                    if (Math.Abs(u) <= tolU) yield return c;
                    else if (Math.Abs(u - 1) <= tolU) yield return d;
                    else yield return new PointD(a.X + t * rx, a.Y + t * ry);
                }
                yield break;
            }
            // Parallel: only collinear overlaps matter; then c and d lying on ab are cuts.
            if (DistanceToLine(c, a, b) > eps)
                yield break;
            if (DistanceToSegment(c, a, b) <= eps) yield return c;
            if (DistanceToSegment(d, a, b) <= eps) yield return d;
        }

        private static double DistanceToLine(PointD p, PointD a, PointD b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            return Math.Abs((p.X - a.X) * dy - (p.Y - a.Y) * dx) / Math.Sqrt(dx * dx + dy * dy);
        }

        internal static double DistanceToSegment(PointD p, PointD a, PointD b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, len2 = dx * dx + dy * dy;
            double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2));
            double x = a.X + t * dx - p.X, y = a.Y + t * dy - p.Y;
            return Math.Sqrt(x * x + y * y);
        }

        private static bool OnEdge(PointD p, List<Edge> edges, double eps)
        {
            return edges.Any(e => DistanceToSegment(p, e.A, e.B) <= eps);
        }

        private static int Winding(PointD p, List<Edge> edges, bool clip)
        {
            int w = 0;
            foreach (var e in edges)
            {
                if (e.Clip != clip)
                    continue;
                double cross = (e.B.X - e.A.X) * (p.Y - e.A.Y) - (p.X - e.A.X) * (e.B.Y - e.A.Y);
                if (e.A.Y <= p.Y && e.B.Y > p.Y && cross > 0) w++;
                else if (e.B.Y <= p.Y && e.A.Y > p.Y && cross < 0) w--;
            }
            return w;
        }

        private static bool Fills(int winding, FillRule rule)
        {
            switch (rule)
            {
                case FillRule.EvenOdd: return (winding & 1) != 0;
                case FillRule.NonZero: return winding != 0;
                case FillRule.Positive: return winding > 0;
                default: return winding < 0;
            }
        }

        private static bool Inside(PointD p, List<Edge> edges, BoolOp op, FillRule subjectFill, FillRule clipFill)
        {
            bool s = Fills(Winding(p, edges, false), subjectFill);
            bool c = Fills(Winding(p, edges, true), clipFill);
            switch (op)
            {
                case BoolOp.Intersection: return s && c;
                case BoolOp.Union: return s || c;
                case BoolOp.Difference: return s && !c;
                default: return s != c;
            }
        }

        /// <summary>
        /// Follows the directed pieces into closed outlines. Where several leave one point, the
        /// one turning furthest right is taken, so outlines that only touch stay apart.
        /// </summary>
        private static List<List<PointD>> Link(List<(int from, int to)> directed, Dictionary<int, List<int>> outgoing, PointTable points)
        {
            var used = new bool[directed.Count];
            var result = new List<List<PointD>>();
            for (int start = 0; start < directed.Count; start++)
            {
                if (used[start])
                    continue;
                var loop = new List<int>();
                int current = start;
                bool closed = false;
                while (true)
                {
                    used[current] = true;
                    var (from, to) = directed[current];
                    loop.Add(from);
                    if (to == directed[start].from)
                    {
                        closed = true;
                        break;
                    }
                    int next = -1;
                    double best = double.MaxValue;
                    if (outgoing.TryGetValue(to, out var candidates))
                    {
                        PointD pf = points[from], pt = points[to];
                        double back = Math.Atan2(pf.Y - pt.Y, pf.X - pt.X);
                        foreach (int c in candidates)
                        {
                            if (used[c])
                                continue;
                            PointD pn = points[directed[c].to];
                            // Clockwise sweep from the way back to each way out.
                            double turn = back - Math.Atan2(pn.Y - pt.Y, pn.X - pt.X);
                            while (turn <= 0) turn += 2 * Math.PI;
                            if (turn < best) { best = turn; next = c; }
                        }
                    }
                    if (next < 0)
                        break;
                    current = next;
                }
                if (!closed)
                    continue;
                var path = DropStraightPoints(loop.Select(i => points[i]).ToList());
                if (path.Count >= 3 && Math.Abs(Area(path)) > 0)
                    result.Add(path);
            }
            return result;
        }

        private static List<PointD> DropStraightPoints(List<PointD> path)
        {
            bool changed = true;
            while (changed && path.Count >= 3)
            {
                changed = false;
                for (int i = 0; i < path.Count && path.Count >= 3; i++)
                {
                    PointD prev = path[(i + path.Count - 1) % path.Count], p = path[i], next = path[(i + 1) % path.Count];
                    double ax = p.X - prev.X, ay = p.Y - prev.Y, bx = next.X - p.X, by = next.Y - p.Y;
                    double cross = ax * by - ay * bx;
                    double la = Math.Sqrt(ax * ax + ay * ay), lb = Math.Sqrt(bx * bx + by * by);
                    if (Math.Abs(cross) <= 1e-10 * la * lb && ax * bx + ay * by > 0)
                    {
                        path.RemoveAt(i);
                        changed = true;
                        i--;
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// Numbers points, treating points closer than eps as one; the first one seen keeps its
        /// exact coordinates.
        /// </summary>
        private class PointTable
        {
            private readonly Dictionary<(long, long), List<int>> cells = new Dictionary<(long, long), List<int>>();
            private readonly List<PointD> list = new List<PointD>();

            public PointTable(double eps)
            {
                Eps = eps;
            }

            public double Eps { get; }

            public PointD this[int i]
            {
                get { return list[i]; }
            }

            public int Find(PointD p)
            {
                long cx = (long)Math.Floor(p.X / Eps), cy = (long)Math.Floor(p.Y / Eps);
                for (long x = cx - 1; x <= cx + 1; x++)
                    for (long y = cy - 1; y <= cy + 1; y++)
                        if (cells.TryGetValue((x, y), out var ids))
                            foreach (int id in ids)
                                if (Math.Abs(list[id].X - p.X) <= Eps && Math.Abs(list[id].Y - p.Y) <= Eps)
                                    return id;
                if (!cells.TryGetValue((cx, cy), out var cell))
                    cells[(cx, cy)] = cell = new List<int>();
                cell.Add(list.Count);
                list.Add(p);
                return list.Count - 1;
            }
        }
    }
}
