// Stand-in for ClipperLib's ClipperOffset: grows or shrinks closed outlines and buffers open
// paths with flat ends, mitred corners squared off past the miter limit, and the result cleaned
// of self-overlaps by a positive-fill union.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClipperLib
{
    public class ClipperOffset
    {
        private readonly List<(List<PointD> path, EndType end)> paths = new List<(List<PointD>, EndType)>();

        /// <param name="miterLimit">Largest corner reach, in multiples of the offset, before a corner is squared off.</param>
        /// <param name="arcTolerance">Only round joins use it; kept for the call's form.</param>
        public ClipperOffset(double miterLimit = 2.0, double arcTolerance = 0.25)
        {
            MiterLimit = miterLimit;
            ArcTolerance = arcTolerance;
        }

        public double MiterLimit { get; set; }

        public double ArcTolerance { get; set; }

        /// <summary>
        /// Only mitred joins are offered (the one join the program asks for).
        /// </summary>
        public void AddPath(List<IntPoint> path, JoinType joinType, EndType endType)
        {
            paths.Add((Regions.Clean(path.Select(p => new PointD(p.X, p.Y)).ToList()), endType));
        }

        /// <summary>
        /// Positive delta grows closed outlines, negative shrinks them; open paths are buffered by
        /// delta on both sides (nothing for a negative delta).
        /// </summary>
        public void Execute(ref PolyTree solution, double delta)
        {
            if (solution == null)
                solution = new PolyTree();
            solution.Clear();

            // Outlines are grown outward whichever way they were drawn: the one reaching lowest
            // decides, and all closed outlines are turned with it.
            var closed = paths.Where(p => p.end == EndType.etClosedPolygon && p.path.Count >= 3).Select(p => p.path).ToList();
            if (closed.Count > 0)
            {
                var lowest = closed.OrderBy(p => p.Min(q => q.Y)).First();
                if (Regions.Area(lowest) < 0)
                    closed = closed.Select(p => Enumerable.Reverse(p).ToList()).ToList();
            }

            var raw = new List<List<PointD>>();
            foreach (var path in closed)
                raw.Add(OffsetClosed(path, delta));
            if (delta > 0)
                foreach (var p in paths.Where(p => p.end == EndType.etOpenButt && p.path.Count >= 2))
                    raw.Add(OffsetOpen(p.path, delta));

            var loops = Regions.Combine(raw, new List<List<PointD>>(), BoolOp.Union, FillRule.Positive, FillRule.Positive);
            BuildTree(solution, loops);
        }

        private List<PointD> OffsetClosed(List<PointD> path, double delta)
        {
            int n = path.Count;
            var normals = Enumerable.Range(0, n).Select(i => Normal(path[i], path[(i + 1) % n])).ToList();
            var result = new List<PointD>();
            for (int i = 0; i < n; i++)
                Join(result, path[i], normals[(i + n - 1) % n], normals[i], delta);
            return result;
        }

        private List<PointD> OffsetOpen(List<PointD> path, double delta)
        {
            int n = path.Count;
            var normals = Enumerable.Range(0, n - 1).Select(i => Normal(path[i], path[i + 1])).ToList();
            var result = new List<PointD> { Add(path[0], normals[0], delta) };
            for (int i = 1; i < n - 1; i++)
                Join(result, path[i], normals[i - 1], normals[i], delta);
            result.Add(Add(path[n - 1], normals[n - 2], delta));
            // Flat end, then back along the other side.
            result.Add(Add(path[n - 1], normals[n - 2], -delta));
            for (int i = n - 2; i >= 1; i--)
                Join(result, path[i], Neg(normals[i]), Neg(normals[i - 1]), delta);
            result.Add(Add(path[0], normals[0], -delta));
            return result;
        }

        /// <summary>
        /// The corner at p between the edge before (normal n1) and after (normal n2).
        /// </summary>
        private void Join(List<PointD> result, PointD p, PointD n1, PointD n2, double delta)
        {
            double sin = n1.X * n2.Y - n1.Y * n2.X;
            double cos = n1.X * n2.X + n1.Y * n2.Y;
            if (Math.Abs(sin) < 1e-12 && cos > 0)
            {
                result.Add(Add(p, n1, delta));
                return;
            }
            if (sin * delta < 0 && Math.Abs(sin) >= 1e-12)
            {
                // Inner corner: the two offset edges cross; the loop through p is removed by the union.
                result.Add(Add(p, n1, delta));
                result.Add(p);
                result.Add(Add(p, n2, delta));
                return;
            }

            double r = 1 + cos;
            double limit = MiterLimit > 1 ? MiterLimit : 1;
            if (r >= 2 / (limit * limit))
            {
                result.Add(new PointD(p.X + (n1.X + n2.X) * delta / r, p.Y + (n1.Y + n2.Y) * delta / r));
                return;
            }

            // Squared off: cut the mitre at distance |delta| from p, across the corner's bisector.
            var e1 = new PointD(-n1.Y, n1.X);
            var e2 = new PointD(-n2.Y, n2.X);
            double bx = n1.X + n2.X, by = n1.Y + n2.Y, bl = Math.Sqrt(bx * bx + by * by);
            var b = bl < 1e-12 ? new PointD(e1.X, e1.Y) : new PointD(bx / bl, by / bl);
            double t = delta * (1 - (n1.X * b.X + n1.Y * b.Y)) / (e1.X * b.X + e1.Y * b.Y);
            double s = delta * ((n2.X * b.X + n2.Y * b.Y) - 1) / (e2.X * b.X + e2.Y * b.Y);
            result.Add(new PointD(p.X + n1.X * delta + e1.X * t, p.Y + n1.Y * delta + e1.Y * t));
            result.Add(new PointD(p.X + n2.X * delta - e2.X * s, p.Y + n2.Y * delta - e2.Y * s));
        }

        /// <summary>
        /// Unit normal on the right of a to b (outward for a counter-clockwise outline).
        /// </summary>
        private static PointD Normal(PointD a, PointD b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, len = Math.Sqrt(dx * dx + dy * dy);
            return new PointD(dy / len, -dx / len);
        }

        private static PointD Add(PointD p, PointD n, double delta)
        {
            return new PointD(p.X + n.X * delta, p.Y + n.Y * delta);
        }

        private static PointD Neg(PointD n)
        {
            return new PointD(-n.X, -n.Y);
        }

        /// <summary>
        /// Each outline's parent is the smallest outline around it.
        /// </summary>
        private static void BuildTree(PolyTree tree, List<List<PointD>> loops)
        {
            var order = loops.OrderByDescending(l => Math.Abs(Regions.Area(l))).ToList();
            var nodes = new List<(List<PointD> loop, PolyNode node)>();
            foreach (var loop in order)
            {
                var node = new PolyNode();
                node.Contour.AddRange(loop.Select(p => new IntPoint((long)Math.Round(p.X), (long)Math.Round(p.Y))));
                PolyNode parent = tree;
                var probe = InnerPoint(loop);
                for (int i = nodes.Count - 1; i >= 0; i--)
                    if (Regions.PointInPolygon(probe, nodes[i].loop, 0) == 1)
                    {
                        parent = nodes[i].node;
                        break;
                    }
                node.parent = parent;
                parent.children.Add(node);
                nodes.Add((loop, node));
            }
        }

        /// <summary>
        /// A point just inside the outline, near the middle of its first edge.
        /// </summary>
        private static PointD InnerPoint(List<PointD> loop)
        {
            PointD a = loop[0], b = loop[1];
            double dx = b.X - a.X, dy = b.Y - a.Y, len = Math.Sqrt(dx * dx + dy * dy);
            double side = Regions.Area(loop) > 0 ? 1 : -1;
            double d = len * 1e-6 * side;
            return new PointD((a.X + b.X) / 2 - dy / len * d, (a.Y + b.Y) / 2 + dx / len * d);
        }
    }
}
