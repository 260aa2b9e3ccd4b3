/*
 * Collects static polygon and line helpers that mostly work in the XY plane: planarity and
 * point-in-polygon tests, rectangle outlines and bounds, rotation, overlap tests, winding, line
 * intersection and triangulation through LibTessDotNet. GetIntersectionInfo records, for each
 * outer edge, the inner-polygon vertices lying on it; GetIntersectionPoints flattens those
 * records, and GetSubGroupsFromIntersections walks them to trace closed sub-outlines. Those
 * routines, ClosedPolygonIsClockwise and GetVerticesSurroundingInner expect closed lists whose
 * last point repeats the first, and they pick walking directions from ClosedPolygonIsClockwise.
 * PolygonsIntersect2D builds separating axes and relies on ProjectPolygon and IntervalDistance for
 * each one. The only shared state is the public degreeToRadian field read by RotatePoints2D.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace IXRARIX.BaseDesigner.Drawing
{
    /// <summary>
    /// Most comparisons here are exact double equality. Results therefore depend on bit-equal
    /// coordinates unless a tolerance is passed in or hard-coded.
    /// </summary>
    public static class GeometryUtilities
    {
        /// <summary>
        /// Reports whether every vertex lies within planarTolerance of a single plane. An empty
        /// array is not planar. One to three points always count as planar, even when they coincide
        /// or are collinear.
        /// </summary>
        public static bool IsPlanar(Vector3[] verts, double planarTolerance)
        {
            if (verts.Length == 0)
                return false;
            if (verts.Length <= 3)
                return true;
            else
            {
                // Newell's method: each edge, including the wrap-around edge from the last vertex
                // to the first, adds to a normal whose length is twice the enclosed area. For the
                // unit square (0,0,0),(1,0,0),(1,1,0),(0,1,0), only the edge (1,1)->(0,1) adds to
                // Z, giving (1+1)*(1-0) = 2, so the normal is (0,0,2).
                Vector3 normal = new Vector3();
                for (int i = 0; i < verts.Length; i++)
                {
                    normal.X += (verts[i].Z + verts[(i + 1) % verts.Length].Z) * (verts[i].Y - verts[(i + 1) % verts.Length].Y);
                    normal.Y += (verts[i].X + verts[(i + 1) % verts.Length].X) * (verts[i].Z - verts[(i + 1) % verts.Length].Z);
                    normal.Z += (verts[i].Y + verts[(i + 1) % verts.Length].Y) * (verts[i].X - verts[(i + 1) % verts.Length].X);
                }
                // A zero normal means the vertices are collinear or their signed area cancels out,
                // so no plane can be derived and the polygon is reported as not planar.
                if (normal.Magnitude == 0)
                    return false;
                normal.Normalize();
                // planeDistance is d in n·p + d = 0, fixed by the first vertex. Because Normalize
                // made n unit length, |n·p + d| below is each vertex's true distance from that
                // plane.
                double planeDistance = -normal.DotProduct(verts[0]);
                for (int i = 0; i < verts.Length; i++)
                {
                    if (Math.Abs(normal.DotProduct(verts[i]) + planeDistance) > planarTolerance)
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Even-odd crossing test: it counts how many edges a ray from testPoint towards -X
        /// crosses, and an odd count means inside. The vertices may be open or repeat the first
        /// point at the end, because a zero-length closing edge never passes the straddle test. An
        /// empty array leaves j at -1, the loop never runs, and the result is false.
        /// </summary>
        public static bool IsPointInPolygon(Vector3[] polygon, Vector3 testPoint)
        {
            bool result = false;
            int j = polygon.Count() - 1;
            for (int i = 0; i < polygon.Count(); i++)
            {
                // One end must be strictly below testPoint.Y and the other at or above it.
                // Horizontal edges therefore never pass, and the division below never has a zero
                // denominator. A vertex exactly at the ray's height is counted once when the
                // boundary passes through it and twice, with no net change, when the boundary only
                // touches it.
                if ((polygon[i].Y < testPoint.Y && polygon[j].Y >= testPoint.Y) ||
                    (polygon[j].Y < testPoint.Y && polygon[i].Y >= testPoint.Y))
                {
                    // Interpolates the edge's X at testPoint.Y. For the square
                    // (0,0),(4,0),(4,4),(0,4) and point (2,2), the edge (4,0)-(4,4) meets at X =
                    // 4, which is not left of 2. The edge (0,4)-(0,0) meets at X = 0, so result
                    // flips once and ends true.
                    if ((polygon[i].X + (testPoint.Y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) *
                         (polygon[j].X - polygon[i].X)) < testPoint.X)
                    {
                        result = !result;
                    }
                }

                // j trails i, so the first pass pairs the last vertex with the first and the
                // wrap-around edge is included.
                j = i;
            }

            return result;
        }
        /// <summary>
        /// Extension method built on the same crossing test, but it also rejects points lying on an
        /// edge. polygon.Last() throws InvalidOperationException on an empty array.
        /// </summary>
        public static bool IsPointFullyInPolygon(this Vector3[] polygon, Vector3 point)
        {
            var result = false;
            var j = polygon.Last();
            foreach (var p in polygon)
            {
                if ((p.Y < point.Y && j.Y >= point.Y) || (j.Y < point.Y && p.Y >= point.Y))
                {
                    // Uses <= where IsPointInPolygon uses <, so a crossing exactly at point.X
                    // still flips the result. Boundary points on left-hand edges then reach the
                    // edge check below instead of being dropped early.
                    if (p.X + (point.Y - p.Y) / (j.Y - p.Y) * (j.X - p.X) <= point.X)
                    {
                        result = !result;
                    }
                }
                j = p;
            }
            if (result)
            {
                // The edge check only runs for points found inside, and it uses a fixed tolerance
                // of 0.1. It pairs consecutive vertices only, so the closing edge is checked only
                // when the array repeats its first vertex at the end.
                double tolerance = 0.1;
                for (int i = 0; i < polygon.Count() - 1; i++)
                {
                    if (VisualMath.IsPointOnLine(point, polygon[i], polygon[i + 1], tolerance))
                        return false;
                }

            }
            return result;

        }
        /// <summary>
        /// Exact test of whether testPoint lies on the closed segment between the two points. A
        /// point equal to either end is on the segment, and a zero-length segment contains nothing
        /// else.
        /// </summary>
        public static bool IsPointOnLine(Vector3 testPoint, Vector3 linePoint1, Vector3 linePoint2)
        {
            if (testPoint == linePoint1 || testPoint == linePoint2)
                return true;
            if (linePoint1 == linePoint2)
                return false;
            double slope = 0;
            double offset = 0;
            // A vertical segment is marked by slope = 0 and offset = 0 and matched through the X
            // comparison in the first clause below. A horizontal segment along y = 0 yields the
            // same pair, but the bounding-box checks that follow still confine a match to the
            // segment itself.
            if (linePoint1.X == linePoint2.X)
            {
                slope = 0;
                offset = 0;
            }
            else
            {
                slope = (linePoint2.Y - linePoint1.Y) / (linePoint2.X - linePoint1.X);
                offset = linePoint1.Y - (slope * linePoint1.X);
            }
            // For (0,0)-(4,2): slope 0.5, offset 0. The point (2,1) satisfies the line equation
            // and lies inside both ranges, so it returns true. The point (6,3) is on the line but
            // outside the X range, so it returns false.
            if ((slope == 0 && offset == 0 && testPoint.X == linePoint1.X) || (testPoint.Y == (slope * testPoint.X) + offset))
            {
                // The line equation alone accepts any point on the infinite line. These X and Y
                // range checks, written for either end order, keep only points between the
                // endpoints.
                if (((testPoint.X >= linePoint1.X) && (testPoint.X <= linePoint2.X)) || ((testPoint.X >= linePoint2.X) && (testPoint.X <= linePoint1.X)))
                {
                    if (((testPoint.Y >= linePoint1.Y) && (testPoint.Y <= linePoint2.Y)) || ((testPoint.Y >= linePoint2.Y) && (testPoint.Y <= linePoint1.Y)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// returns closed list of points
        /// first/last = same
        /// </summary>
        /// <param name="rectangle"></param>
        /// <returns></returns>
        public static Vector3[] GetClosedLinePtsFromRectangle(Rectangle rectangle)
        {
            // Basepoint is the rectangle's centre, Width runs along X and Length along Y. The five
            // points go bottom-left, bottom-right, top-right, top-left and back to bottom-left.
            // For centre (10,20,0), width 4 and length 2 this gives
            // (8,19),(12,19),(12,21),(8,21),(8,19), all at the centre's Z.
            List<Vector3> pts = new List<Vector3>();
            Vector3 bottomLeft = new Vector3(rectangle.Basepoint.X - rectangle.Width / 2, rectangle.Basepoint.Y - rectangle.Length / 2, rectangle.Basepoint.Z);
            pts.Add(bottomLeft);
            Vector3 bottomRight = bottomLeft + new Vector3(rectangle.Width, 0, 0);
            Vector3 topRight = bottomRight + new Vector3(0, rectangle.Length, 0);
            Vector3 topLeft = topRight + new Vector3(-rectangle.Width, 0, 0);
            pts.Add(bottomRight);
            pts.Add(topRight);
            pts.Add(topLeft);
            pts.Add(bottomLeft);
            // A non-zero Orientation is applied by wrapping the points in a Polyline with id -1
            // and rotating it about the centre. The rotated vertex array is returned in place of
            // the unrotated list.
            if (rectangle.Orientation != 0)
            {
                Polyline line = new Polyline(-1, pts.ToArray());
                line.Rotate(rectangle.Basepoint, rectangle.Orientation);
                return line.Vertices;
            }
            else
            {
                return pts.ToArray();
            }
        }
        /// <summary>
        /// returns an open rectangle that wraps the given points
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static Rectangle GetBounds2D(ICollection<Vector3> points)
        {
            // Null input or fewer than two points returns null rather than a zero-size rectangle.
            if (points == null)
                return null;
            if (points.Count <= 1)
                return null;
            // Double.MinValue is the most negative double, so the first point always replaces all
            // four sentinels.
            double minX = Double.MaxValue, maxX = Double.MinValue, minY = Double.MaxValue, maxY = Double.MinValue;
            foreach (Vector3 point in points)
            {
                if (point.X < minX)
                    minX = point.X;
                if (point.X > maxX)
                    maxX = point.X;
                if (point.Y < minY)
                    minY = point.Y;
                if (point.Y > maxY)
                    maxY = point.Y;
            }
            // Width and Length are the X and Y extents, and Basepoint is the box centre with Z
            // forced to 0. For points (1,2) and (5,8) this gives width 4, length 6 and base
            // (3,5,0).
            Rectangle rect = new Rectangle(-1);
            rect.Width = maxX - minX;
            rect.Length = maxY - minY;
            rect.Basepoint = new Vector3(minX + rect.Width / 2, minY + rect.Length / 2, 0);
            return rect;
        }
        /// <summary>
        /// Multiply by this value to turn degrees into radians; RotatePoints2D reads it on every
        /// call.
        /// </summary>
        public static double degreeToRadian = (Math.PI / 180.0);
        /// <summary>
        /// rotation around a point in the xy plane -- z is unchanged
        /// </summary>
        /// <param name="points"></param>
        /// <param name="rotateAbout"></param>
        /// <param name="degree"></param>
        /// <returns></returns>
        public static List<Vector3> RotatePoints2D(ICollection<Vector3> points, Vector3 rotateAbout, double degree)
        {
            // Returns a new list and leaves the input collection as it was. Null input returns
            // null.
            if (points == null)
                return null;
            List<Vector3> ret = new List<Vector3>();
            if ((degree % 360) == 0) //avoid floating point inaccuracies when a full rotation occurs
            {
                ret.AddRange(points);
                return ret;
            }

            // Standard rotation about rotateAbout; positive degrees turn counterclockwise when Y
            // points up. Rotating (1,0) about the origin by 90 gives cos ≈ 6e-17 and sin = 1, so
            // the result is about (0,1). Each point keeps its own Z.
            double angle = degree * degreeToRadian;
            double cosA = Math.Cos(angle);
            double sinA = Math.Sin(angle);
            foreach (Vector3 point in points)
            {
                double x = cosA * (point.X - rotateAbout.X) - sinA * (point.Y - rotateAbout.Y) + rotateAbout.X;
                double y = sinA * (point.X - rotateAbout.X) + cosA * (point.Y - rotateAbout.Y) + rotateAbout.Y;
                ret.Add(new Vector3(x, y, point.Z));
            }
            return ret;
        }
        /// <summary>
        /// Determines if two polygons intersect in the xy plane
        /// The z coordinate is ignored
        /// </summary>
        /// <param name="polyA"></param>
        /// <param name="polyB"></param>
        /// <returns></returns>
        public static bool PolygonsIntersect2D(ICollection<Vector3> polyA, ICollection<Vector3> polyB)
        {
            // Null input or either polygon with fewer than three points reports no intersection.
            if (polyA == null || polyB == null)
                return false;
            if (polyA.Count < 3 || polyB.Count < 3)
                return false;
            // These are the XY bounding boxes of both polygons, used below for a cheap early
            // rejection.
            double minAx = Double.MaxValue, minAy = Double.MaxValue, minBx = Double.MaxValue, minBy = Double.MaxValue;
            double maxAx = Double.MinValue, maxAy = Double.MinValue, maxBx = Double.MinValue, maxBy = Double.MinValue;
            HashSet<Vector3> allPoints = new HashSet<Vector3>();
            foreach (Vector3 point in polyA)
            {
                allPoints.Add(point);
                if (point.X < minAx)
                    minAx = point.X;
                if (point.X > maxAx)
                    maxAx = point.X;
                if (point.Y < minAy)
                    minAy = point.Y;
                if (point.Y > maxAy)
                    maxAy = point.Y;
            }
            foreach (Vector3 point in polyB)
            {
                allPoints.Add(point);
                if (point.X < minBx)
                    minBx = point.X;
                if (point.X > maxBx)
                    maxBx = point.X;
                if (point.Y < minBy)
                    minBy = point.Y;
                if (point.Y > maxBy)
                    maxBy = point.Y;
            }

            // Boxes that do not overlap prove the polygons are apart. Boxes that merely touch fall
            // through to the full test.
            if (minAx > maxBx || minBx > maxAx || minAy > maxBy || minBy > maxAy)
                return false;

            // Overwritten by ProjectPolygon for every axis. The polygon-size check above
            // guarantees both projections actually run.
            double minAProj = 0, minBProj = 0, maxAProj = 0, maxBProj = 0;
            // This is a separating-axis test, with the axes built as perpendiculars to the
            // edges of both polygons.
            foreach (ICollection<Vector3> poly in new[] { polyA, polyB })
            {
                Vector3[] verts = poly.ToArray();
                for (int i = 0; i < verts.Length; i++)
                {
                    // The modulo closes the loop, so the edge from the last vertex back to the
                    // first is also tested.
                    Vector3 next = verts[(i + 1) % verts.Length];
                    double edgeX = next.X - verts[i].X;
                    double edgeY = next.Y - verts[i].Y;
                    // A zero-length edge has no perpendicular; this skip also covers the repeated
                    // closing vertex of a closed list.
                    if (edgeX == 0 && edgeY == 0)
                        continue;
                    // normal
                    Vector3 axis = new Vector3(-edgeY, edgeX, 0);
                    axis.Normalize();
                    ProjectPolygon(axis, polyA, ref minAProj, ref maxAProj);
                    ProjectPolygon(axis, polyB, ref minBProj, ref maxBProj);
                    // A positive interval distance is a gap along this axis, so the axis separates
                    // the polygons. Overlapping or touching projections keep the search going.
                    if (IntervalDistance(minAProj, maxAProj, minBProj, maxBProj) > 0)
                        return false;
                }
            }

            // No edge normal separated the shapes. For convex polygons this proves they overlap or
            // touch.
            return true;
        }
        /// <summary>
        /// Returns the signed gap between two 1D intervals: positive is a gap and negative is
        /// overlap. For A = [0,2], B = [3,5]: the gaps are 1 and -5, A starts first so the sign of
        /// 1 is used, and the result is +1. For A = [0,4], B = [3,5] the result is -1. When the
        /// chosen distance is exactly 0, 0/0 yields NaN, which fails the caller's &gt; 0 test.
        /// </summary>
        private static double IntervalDistance(double minA, double maxA, double minB, double maxB)
        {
            double distLeftToRight = minB - maxA;
            double distRightToLeft = minA - maxB;
            // tell me which one was less... but only if they do not overlap.
            bool leftIsLessDistance = minA < minB;
            double direction;
            // if the one polygon's mix is less than the other how, then its on the left. 
            // so the left side needs to be moved right.
            direction = leftIsLessDistance ? (distLeftToRight / Math.Abs(distLeftToRight)) : (distRightToLeft / Math.Abs(distRightToLeft));
            double distLessValue = Math.Min(Math.Abs(distLeftToRight), Math.Abs(distRightToLeft));

            return direction * distLessValue;
        }

        /// <summary>
        /// Projects every vertex onto axis and writes the smallest and largest dot products. Null
        /// input or fewer than three points returns without touching min and max.
        /// </summary>
        public static void ProjectPolygon(Vector3 axis, ICollection<Vector3> polygon, ref double min, ref double max)
        {
            if (polygon == null)
                return;
            if (polygon.Count < 3)
                return;
            Vector3[] verts = polygon.ToArray();
            double d = axis.DotProduct(verts[0]);
            min = d;
            max = d;
            for (int i = 0; i < verts.Length; i++)
            {
                // The else-if is enough here, because min and max both start at the first vertex's
                // projection.
                d = verts[i].DotProduct(axis);
                if (d < min)
                    min = d;
                else if (d > max)
                    max = d;
            }
        }
        /// <summary>
        /// Sums (x2 - x1)(y2 + y1) over consecutive pairs without wrapping, so the closing edge
        /// counts only if the list repeats its first point. For (0,0),(0,1),(1,1),(1,0),(0,0) the
        /// sum is 2, which is clockwise with Y up. Null input, fewer than three points or zero area
        /// gives false.
        /// </summary>
        public static bool ClosedPolygonIsClockwise(List<Vector3> poly)
        {
            if (poly == null)
                return false;
            if (poly.Count <= 2)
                return false;
            double sum = 0;
            for (int i = 0; i < poly.Count - 1; i++)
            {
                int nextIndex = i + 1;
                sum = sum + (poly[nextIndex].X - poly[i].X) * (poly[nextIndex].Y + poly[i].Y);
            }
            return sum > 0;
        }

        /// <summary>
        /// Returns a list of vector3 that represent the points where the inner list intersects the outer list
        /// only one list needs to be clockwise/counterclockwise... it determines both arrangements
        /// </summary>
        /// <param name="polyOuter">points in clockwise or counterclockwise order</param>
        /// <param name="polyInner">points in clockwise or counterclockwise order</param>
        /// <returns></returns>
        public static List<Vector3> GetIntersectionPoints(List<Vector3> polyOuter, List<Vector3> polyInner)
        {
            // Flattens the vertices recorded on every outer edge. The HashSet drops repeats as
            // Vector3 equality defines them, such as a vertex recorded on two edges that share an
            // endpoint. The returned order is not defined.
            HashSet<Vector3> intersections = new HashSet<Vector3>();
            List<IntersectionLineSegmentInfo> info = GetIntersectionInfo(polyOuter, polyInner);
            if (info.Count > 0)
            {
                foreach (IntersectionLineSegmentInfo seg in info)
                {
                    foreach (IntersectionPointInfo p in seg.intersectionPoints)
                        intersections.Add(p.value);
                }
            }
            return intersections.ToList();
        }

        /// <summary>
        /// Describes one outer edge from P1 to P2. P1 and P2 hold indices into the outer list.
        /// </summary>
        public class IntersectionLineSegmentInfo
        {
            public IntersectionPointInfo P1;
            public IntersectionPointInfo P2;
            /// <summary>
            /// Holds the inner-polygon vertices lying on this edge, with listIndex indexing the
            /// inner list, ordered by distance from P1.
            /// </summary>
            public List<IntersectionPointInfo> intersectionPoints;
            public IntersectionLineSegmentInfo()
            {
                P1 = new IntersectionPointInfo();
                P2 = new IntersectionPointInfo();
                intersectionPoints = new List<IntersectionPointInfo>();
            }
        }
        /// <summary>
        /// A point paired with an index into whichever list it came from; the default constructor
        /// gives index 0 and a default Vector3.
        /// </summary>
        public class IntersectionPointInfo
        {
            public int listIndex;
            public Vector3 value;
            public IntersectionPointInfo()
            {
                listIndex = 0;
                value = new Vector3();
            }
            public IntersectionPointInfo(int ListIndex, Vector3 Value)
            {
                listIndex = ListIndex;
                value = Value;
            }
        }

        /// <summary>
        /// Finds inner vertices lying exactly on outer edges, not points where edges cross. It adds
        /// one entry per outer edge j to j+1, including edges with nothing on them, so entry j
        /// always matches outer edge j. GetSubGroupsFromIntersections relies on that when it steps
        /// to neighbouring entries. Both lists are treated as closed: the last inner vertex is
        /// skipped as a repeat of the first. Null input or two or fewer points returns an empty
        /// list.
        /// </summary>
        public static List<IntersectionLineSegmentInfo> GetIntersectionInfo(List<Vector3> polyOuter, List<Vector3> polyInner)
        {
            List<IntersectionLineSegmentInfo> infoList = new List<IntersectionLineSegmentInfo>();
            if (polyOuter == null || polyInner == null)
                return infoList;
            if (polyOuter.Count <= 2 || polyInner.Count <= 2)
                return infoList;

            for (int j = 0; j < polyOuter.Count - 1; j++)
            {
                IntersectionLineSegmentInfo seg = new IntersectionLineSegmentInfo();
                seg.P1.value = polyOuter[j];
                seg.P1.listIndex = j;
                seg.P2.value = polyOuter[j + 1];
                seg.P2.listIndex = j + 1;
                double lineSlope = 0;
                double lineOffset = 0;
                // Vertical edges use the same slope = 0, offset = 0 marker as IsPointOnLine,
                // matched by the X comparison in the on-line test below.
                if (seg.P1.value.X == seg.P2.value.X)
                {
                    lineSlope = 0;
                    lineOffset = 0;
                }
                else
                {
                    lineSlope = (seg.P2.value.Y - seg.P1.value.Y) / (seg.P2.value.X - seg.P1.value.X);
                    lineOffset = seg.P1.value.Y - (lineSlope * seg.P1.value.X);
                }
                // True when both polygons share an orientation; it only decides the order of
                // vertices that are equally far from P1.
                bool isWindingReversed = ClosedPolygonIsClockwise(polyInner) == ClosedPolygonIsClockwise(polyOuter);
                for (int i = 0; i < polyInner.Count - 1; i++)
                {
                    // A vertex equal to P1 goes to the front, since nothing on the edge can be
                    // nearer to P1.
                    if (polyInner[i].X == seg.P1.value.X)
                    {
                        if (polyInner[i].Y == seg.P1.value.Y)
                        {
                            seg.intersectionPoints.Insert(0, new IntersectionPointInfo(i, polyInner[i]));
                            continue;
                        }
                    }
                    // A vertex equal to P2 is appended, since it is the farthest possible point on
                    // the edge.
                    if (polyInner[i].X == seg.P2.value.X)
                    {
                        if (polyInner[i].Y == seg.P2.value.Y)
                        {
                            seg.intersectionPoints.Add(new IntersectionPointInfo(i, polyInner[i]));
                            continue;
                        }
                    }
                    if ((lineSlope == 0 && lineOffset == 0 && polyInner[i].X == seg.P1.value.X) || (polyInner[i].Y == (lineSlope * polyInner[i].X) + lineOffset))
                    {
                        if (((polyInner[i].X >= seg.P1.value.X) && (polyInner[i].X <= seg.P2.value.X)) || ((polyInner[i].X >= seg.P2.value.X) && (polyInner[i].X <= seg.P1.value.X)))
                        {
                            if (((polyInner[i].Y >= seg.P1.value.Y) && (polyInner[i].Y <= seg.P2.value.Y)) || ((polyInner[i].Y >= seg.P2.value.Y) && (polyInner[i].Y <= seg.P1.value.Y)))
                            {
                                if (seg.intersectionPoints.Count <= 0)
                                {
                                    seg.intersectionPoints.Add(new IntersectionPointInfo(i, polyInner[i]));
                                }
                                else
                                {
                                    // Keeps the list sorted by distance from P1. On edge
                                    // (0,0)->(10,0), vertex (6,0) is added first. Then (2,0), at
                                    // distance 2 < 6, is inserted ahead of it, giving
                                    // [(2,0),(6,0)].
                                    double pointValue = Vector3.Distance(seg.P1.value, polyInner[i]);
                                    bool addOK = false;
                                    for (int j2 = 0; j2 < seg.intersectionPoints.Count; j2++)
                                    {
                                        double intersectionValue = Vector3.Distance(seg.P1.value, seg.intersectionPoints[j2].value);
                                        if (pointValue < intersectionValue)
                                        {
                                            seg.intersectionPoints.Insert(j2, new IntersectionPointInfo(i, polyInner[i]));
                                            addOK = true;
                                            break;
                                        }
                                        else if (pointValue == intersectionValue)
                                        {
                                            // On equal distances the new vertex goes before the
                                            // existing one unless the windings match. In that case
                                            // scanning continues and it lands after the equal
                                            // entries.
                                            if (!isWindingReversed)
                                            {
                                                seg.intersectionPoints.Insert(j2, new IntersectionPointInfo(i, polyInner[i]));
                                                addOK = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (!addOK)
                                    {
                                        seg.intersectionPoints.Add(new IntersectionPointInfo(i, polyInner[i]));
                                    }
                                }
                            }
                        }
                    }
                }
                infoList.Add(seg);
            }
            return infoList;
        }

        /// <summary>
        /// Traces closed outlines from the inner and outer polygons using the per-edge records from
        /// GetIntersectionInfo. Each trace starts at one recorded inner vertex and follows the
        /// inner polygon in its own winding until it reaches another vertex that touches an outer
        /// edge. There it moves along that outer edge, or along the outer polygon, until it rejoins
        /// the inner polygon, and it ends on returning to the start. Null input returns an empty
        /// list. A trace is dropped when it runs along an outer edge, finds no next edge or grows
        /// too long.
        /// </summary>
        public static List<List<Vector3>> GetSubGroupsFromIntersections(List<Vector3> outer, List<Vector3> inner, List<IntersectionLineSegmentInfo> intersectInfo)
        {
            List<List<Vector3>> subList = new List<List<Vector3>>();
            if (outer == null || inner == null || intersectInfo == null)
                return subList;
            bool isClockwise = ClosedPolygonIsClockwise(inner);
            bool isInvertedIntersect = !ClosedPolygonIsClockwise(outer);//if the intersections return visits the intersection points in reverse order(intersectionPoints[] is generated in the same order no matter what)

            foreach (IntersectionLineSegmentInfo info in intersectInfo)
            {
                if (info.intersectionPoints.Count > 0)
                {
                    foreach (IntersectionPointInfo pointInfo in info.intersectionPoints)
                    {
                        // A vertex equal to the edge's P2 is skipped as a start point; it is also
                        // P1 of the following edge.
                        if (pointInfo.value == info.P2.value)
                            continue;
                        List<Vector3> sub = new List<Vector3>();
                        sub.Add(pointInfo.value);
                        bool onInner = true;
                        bool changedGroup = false;
                        bool firstOptionOK = true;

                        int curIndex = pointInfo.listIndex;
                        // Upper bound on trace length: a walk that has not closed after visiting
                        // more vertices than both polygons hold together is abandoned.
                        int maxVertCount = inner.Count + outer.Count;
                        IntersectionLineSegmentInfo nextSegment = null;

                        Vector3 curPoint = pointInfo.value;
                        do
                        {
                            if (onInner)
                            {
                                //find next inner path
                                nextSegment = intersectInfo.FirstOrDefault(x => x.intersectionPoints.FirstOrDefault(y => y.listIndex == curIndex) != null);
                                if (nextSegment == null)
                                {
                                    // Index 0 and the last index name the same closing vertex, so
                                    // the other one is tried before giving up. curIndex is
                                    // restored afterwards.
                                    if (curIndex == 0)
                                    {
                                        curIndex = inner.Count - 1;
                                        nextSegment = intersectInfo.FirstOrDefault(x => x.intersectionPoints.FirstOrDefault(y => y.listIndex == curIndex) != null);
                                        curIndex = 0;
                                    }
                                    else if (curIndex == inner.Count - 1)
                                    {
                                        curIndex = 0;
                                        nextSegment = intersectInfo.FirstOrDefault(x => x.intersectionPoints.FirstOrDefault(y => y.listIndex == curIndex) != null);
                                        curIndex = inner.Count - 1;
                                    }
                                }
                                // The vertex touches no outer edge, so the walk keeps following
                                // the inner polygon in its own winding. The wrap skips the
                                // repeated closing index.
                                if (nextSegment == null)
                                {
                                    if (isClockwise)
                                    {
                                        curIndex++;
                                        if (curIndex >= inner.Count - 1)
                                            curIndex = 0;
                                    }
                                    else
                                    {
                                        curIndex--;
                                        if (curIndex < 0)
                                            curIndex = inner.Count - 2;
                                    }
                                    firstOptionOK = false;
                                }
                                else if (firstOptionOK == false)
                                {
                                    // The walk has come along the inner polygon to a vertex on an
                                    // outer edge, so it now leaves the inner path. First it finds
                                    // this vertex's position among the vertices recorded on that
                                    // edge.
                                    IntersectionPointInfo pair = nextSegment.intersectionPoints.FirstOrDefault(x => x.listIndex == curIndex);
                                    int nextIndex = nextSegment.intersectionPoints.IndexOf(pair);
                                    // Outer polygon counterclockwise: move towards P2 to the next
                                    // recorded vertex, or past the edge's end.
                                    if (isInvertedIntersect)
                                    {
                                        if (nextIndex < nextSegment.intersectionPoints.Count - 1)
                                        {
                                            curIndex = nextSegment.intersectionPoints[nextIndex + 1].listIndex;

                                        }
                                        else
                                        {
                                            // The vertex sits on the edge's end corner, which is
                                            // also the start of the next edge. The walk continues
                                            // into the next entry, skipping its entry 0 because
                                            // that is the same corner.
                                            if (nextSegment.P2.value == inner[curIndex])
                                            {
                                                nextIndex = intersectInfo.IndexOf(nextSegment);
                                                nextIndex++;
                                                if (nextIndex >= intersectInfo.Count)
                                                    nextIndex = 0;
                                                nextSegment = intersectInfo[nextIndex];
                                                if (nextSegment.intersectionPoints.Count > 1)
                                                {
                                                    curIndex = nextSegment.intersectionPoints[1].listIndex;
                                                }
                                                else
                                                {
                                                    curIndex = nextSegment.P2.listIndex;
                                                    onInner = false;
                                                }
                                            }
                                            else
                                            {
                                                curIndex = nextSegment.P2.listIndex;
                                                onInner = false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Mirror of the branch above for a clockwise outer
                                        // polygon: move towards P1 and back to the previous edge
                                        // entry.
                                        if (nextIndex > 0)
                                        {
                                            curIndex = nextSegment.intersectionPoints[nextIndex - 1].listIndex;

                                        }
                                        else
                                        {
                                            if (nextSegment.P1.value == inner[curIndex])
                                            {
                                                nextIndex = intersectInfo.IndexOf(nextSegment);
                                                nextIndex--;
                                                if (nextIndex < 0)
                                                    nextIndex = intersectInfo.Count - 1;
                                                nextSegment = intersectInfo[nextIndex];
                                                if (nextSegment.intersectionPoints.Count > 1)
                                                {
                                                    curIndex = nextSegment.intersectionPoints[nextSegment.intersectionPoints.Count - 2].listIndex;
                                                }
                                                else
                                                {
                                                    curIndex = nextSegment.P1.listIndex;
                                                    onInner = false;
                                                }
                                            }
                                            else
                                            {
                                                curIndex = nextSegment.P1.listIndex;
                                                onInner = false;
                                            }
                                        }
                                    }
                                    // changedGroup records that the walk has left the plain inner
                                    // path. Setting firstOptionOK to true makes the next visit
                                    // step along the inner polygon instead of jumping again.
                                    changedGroup = true;
                                    firstOptionOK = true;
                                }
                                else
                                {
                                    // At the start vertex, or just after a jump, the walk takes
                                    // one inner step. If that inner edge has both ends recorded on
                                    // the same outer edge, it lies along the outer boundary, and
                                    // the trace is dropped.
                                    int prevIndex = curIndex;
                                    if (isClockwise)
                                    {
                                        curIndex++;
                                        if (curIndex >= inner.Count - 1)
                                            curIndex = 0;
                                    }
                                    else
                                    {
                                        curIndex--;
                                        if (curIndex < 0)
                                            curIndex = inner.Count - 2;
                                    }
                                    if (intersectInfo.FirstOrDefault(x => x.intersectionPoints.FirstOrDefault(y => y.listIndex == prevIndex) != null && x.intersectionPoints.FirstOrDefault(y => y.listIndex == curIndex) != null) != null)
                                    {
                                        sub = null;
                                    }
                                    firstOptionOK = false;
                                }
                            }
                            else
                            {
                                // On the outer polygon with a counterclockwise outer polygon: take
                                // the edge starting at curIndex. Enter the inner polygon at its
                                // first recorded vertex, or keep going to the edge's P2.
                                if (isInvertedIntersect)
                                {
                                    nextSegment = intersectInfo.FirstOrDefault(x => x.P1.listIndex == (curIndex == outer.Count - 1 ? 0 : curIndex));
                                    if (nextSegment == null)
                                    {
                                        sub = null;
                                    }
                                    else if (nextSegment.intersectionPoints.Count > 0)
                                    {
                                        curIndex = nextSegment.intersectionPoints[0].listIndex;
                                        onInner = true;
                                    }
                                    else
                                    {
                                        curIndex = nextSegment.P2.listIndex;
                                    }
                                }
                                else
                                {
                                    // Clockwise outer polygon: take the edge ending at curIndex.
                                    // Enter at its last recorded vertex, or move back to P1.
                                    nextSegment = intersectInfo.FirstOrDefault(x => x.P2.listIndex == (curIndex == 0 ? outer.Count - 1 : curIndex));
                                    if (nextSegment == null)
                                    {
                                        sub = null;
                                    }
                                    else if (nextSegment.intersectionPoints.Count > 0)
                                    {
                                        curIndex = nextSegment.intersectionPoints[nextSegment.intersectionPoints.Count - 1].listIndex;
                                        onInner = true;
                                    }
                                    else
                                    {
                                        curIndex = nextSegment.P1.listIndex;
                                    }
                                }
                                changedGroup = true;
                                firstOptionOK = true;
                            }
                            // Appends the current vertex from the list the walk is on, skipping
                            // immediate repeats, and tracks it for the closing check.
                            if (sub != null)
                            {
                                if (onInner)
                                {
                                    if (sub.Count <= 0)
                                        sub.Add(inner[curIndex]);
                                    else if (sub[sub.Count - 1] != inner[curIndex])
                                        sub.Add(inner[curIndex]);
                                    curPoint = inner[curIndex];
                                }
                                else
                                {
                                    if (sub.Count <= 0)
                                        sub.Add(outer[curIndex]);
                                    else if (sub[sub.Count - 1] != outer[curIndex])
                                        sub.Add(outer[curIndex]);
                                    curPoint = outer[curIndex];
                                }
                                if (sub.Count > maxVertCount)
                                {
                                    sub = null;
                                }
                            }
                        } while (sub != null && (curPoint != pointInfo.value || (onInner == false || changedGroup == false)));
                        if (sub != null)
                        {
                            // More than three points means at least a triangle plus the repeated
                            // closing point; smaller traces are dropped.
                            if (sub.Count > 3)
                            {
                                // remove doubled out in lines
                                for (int j = 0; j < sub.Count - 1; j++)
                                {
                                    // For the first point the previous neighbour is Count - 2,
                                    // because the last entry repeats the first.
                                    int prevIndex = j == 0 ? sub.Count - 2 : j - 1;
                                    int nextIndex = j + 1;
                                    // The two segments share sub[j], so parallel means collinear,
                                    // and the middle point is removed. j is decremented to recheck
                                    // the new neighbour.
                                    if (AreParallel(sub[prevIndex], sub[j], sub[j], sub[nextIndex]) == true)
                                    {
                                        sub.RemoveAt(j);
                                        if (j == 0)
                                        {
                                            // Removing the first point also replaces the stale
                                            // closing copy with the new first point, so the
                                            // outline stays closed.
                                            sub.RemoveAt(sub.Count - 1);
                                            sub.Add(sub[0]);
                                        }
                                        j--;
                                    }
                                }
                                subList.Add(sub);
                            }
                        }
                    }
                }
            }
            return subList;
        }

        /// <summary>
        /// Joins the inner polygon into the outer outline as one polygon. The join is a slit from
        /// the inner polygon's leftmost vertex straight left to the nearest outer boundary point.
        /// For outer (0,0),(10,0),(10,10),(0,10),(0,0) with inner square 4..6, the slit runs from
        /// (4,6) to (0,6). The result is (0,0),(10,0),(10,10),(0,10),(0,6), around the inner
        /// square, then (4,6),(0,6),(0,0). Null input or two or fewer points returns null.
        /// </summary>
        public static List<Vector3> GetVerticesSurroundingInner(List<Vector3> outer, List<Vector3> inner)
        {
            if (outer == null || inner == null)
                return null;
            if (outer.Count <= 2 || inner.Count <= 2)
                return null;

            // The leftmost inner vertex, with the highest Y on ties, is where the slit leaves the
            // inner polygon.
            Vector3 leftmost = GetLeftmostVector(inner, out int index);
            Vector3 rightMostIntersect = new Vector3(Double.MinValue, leftmost.Y, 0);
            int intersectIndex = 0;
            int nextIndex = 0;
            for (int i = 0; i < outer.Count; i++)
            {
                nextIndex = i + 1;
                if (i == outer.Count - 1)
                {
                    nextIndex = 0;
                }
                // An outer vertex exactly at the slit's height is a candidate if it is not right
                // of leftmost. The rightmost such candidate wins.
                if (outer[i].Y == leftmost.Y)
                {
                    if (outer[i].X > rightMostIntersect.X)
                    {
                        if (outer[i].X <= leftmost.X)
                        {
                            rightMostIntersect = outer[i];
                            intersectIndex = i;
                        }
                    }
                }
                else if (outer[i].X >= leftmost.X && outer[nextIndex].X >= leftmost.X)
                {
                    // An edge with both ends at or right of leftmost.X cannot meet the leftward
                    // ray.
                    continue;
                }
                else if ((outer[i].Y > leftmost.Y && outer[nextIndex].Y < leftmost.Y) || (outer[nextIndex].Y > leftmost.Y && outer[i].Y < leftmost.Y))
                {
                    // An edge strictly straddling the height is intersected with the horizontal
                    // line through leftmost, given by leftmost and a point one unit to its left.
                    Vector3 intersect = GetIntersectionPoint(outer[i], outer[nextIndex], new Vector3(leftmost.X - 1, leftmost.Y, leftmost.Z), leftmost);
                    if (intersect.X != Double.NaN)
                    {
                        if (intersect.X > rightMostIntersect.X)
                        {
                            if (intersect.X <= leftmost.X)
                            {
                                rightMostIntersect = intersect;
                                intersectIndex = i;
                            }
                        }
                    }
                }
            }
            // Copies outer vertices up to and including the start of the hit edge, dropping
            // adjacent duplicates, then adds the slit's outer end.
            List<Vector3> ordering = new List<Vector3>();
            for (int i = 0; i <= intersectIndex; i++)
            {
                if (ordering.Count == 0)
                    ordering.Add(outer[i]);
                else if (ordering[ordering.Count - 1] != outer[i])
                    ordering.Add(outer[i]);
            }
            if (ordering[ordering.Count - 1] != rightMostIntersect)
                ordering.Add(rightMostIntersect);
            // The inner polygon is walked backwards when both polygons share an orientation, so it
            // always runs opposite to the outer outline.
            bool isWindingReversed = ClosedPolygonIsClockwise(inner) == ClosedPolygonIsClockwise(outer);
            nextIndex = index;
            do
            {
                if (ordering[ordering.Count - 1] != inner[nextIndex])
                    ordering.Add(inner[nextIndex]);
                if (!isWindingReversed)
                {
                    nextIndex++;
                    if (nextIndex >= inner.Count)
                        nextIndex = 0;
                }
                else
                {
                    nextIndex--;
                    if (nextIndex < 0)
                        nextIndex = inner.Count - 1;
                }
            }
            while (nextIndex != index);
            // Returning to leftmost and then the slit's outer end makes a zero-width channel, so
            // one outline encloses the ring.
            if (ordering[ordering.Count - 1] != leftmost)
                ordering.Add(leftmost);
            if (ordering[ordering.Count - 1] != rightMostIntersect)
                ordering.Add(rightMostIntersect);
            // The remaining outer vertices complete the outline after the hit edge.
            for (int i = intersectIndex + 1; i < outer.Count; i++)
            {
                if (ordering[ordering.Count - 1] != outer[i])
                    ordering.Add(outer[i]);
            }
            return ordering;
        }


        /// <summary>
        /// Same as the overload below, discarding the index.
        /// </summary>
        public static Vector3 GetLeftmostVector(List<Vector3> vectors)
        {
            return GetLeftmostVector(vectors, out int index);
        }
        /// <summary>
        /// Picks the smallest X and breaks ties by the largest Y. An empty list returns the
        /// sentinel (Double.MaxValue, Double.MinValue, 0) with index 0.
        /// </summary>
        public static Vector3 GetLeftmostVector(List<Vector3> vectors, out int index)
        {
            Vector3 leftMostVector = new Vector3(Double.MaxValue, Double.MinValue, 0);
            int tempIndex = 0;
            for (int i = 0; i < vectors.Count; i++)
            {
                if (vectors[i].X < leftMostVector.X)
                {
                    leftMostVector = vectors[i];
                    tempIndex = i;
                }
                else if (vectors[i].X == leftMostVector.X)
                {
                    if (vectors[i].Y > leftMostVector.Y)
                    {
                        leftMostVector = vectors[i];
                        tempIndex = i;
                    }
                }
            }
            index = tempIndex;
            return leftMostVector;
        }
        /// <summary>
        /// Exact slope comparison with vertical lines handled apart. (1,1)-(2,2) and (0,0)-(3,3)
        /// both have slope 1, so they are parallel. A pair with equal X, including a zero-length
        /// pair, counts as vertical.
        /// </summary>
        public static bool AreParallel(Vector3 line1V1, Vector3 line1V2, Vector3 line2V1, Vector3 line2V2)
        {
            if (line1V1.X == line1V2.X)
            {
                if (line2V1.X == line2V2.X)
                {
                    //both are vertical
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (line2V1.X == line2V2.X)
            {
                return false;
            }
            else
            {
                return (((line1V1.Y - line1V2.Y) / (line1V1.X - line1V2.X)) == ((line2V1.Y - line2V2.Y) / (line2V1.X - line2V2.X)));
            }
        }

        /// <summary>
        /// Intersects the two infinite lines, not segments, and the result always has Z = 0. Two
        /// vertical lines or equal slopes give (NaN, NaN, 0).
        /// </summary>
        public static Vector3 GetIntersectionPoint(Vector3 line1V1, Vector3 line1V2, Vector3 line2V1, Vector3 line2V2)
        {
            double slope1, offset1, slope2, offset2;
            if (line1V1.X == line1V2.X)//line 1 is vertical
            {
                if (line2V1.X == line2V2.X)//both lines are vertical
                {
                    return new Vector3(Double.NaN, Double.NaN, 0);
                }
                // (x2*y1 - x1*y2)/(x2 - x1) is the line's Y intercept. The slope is then recovered
                // from whichever point has non-zero X.
                offset2 = ((line2V2.X * line2V1.Y) - (line2V1.X * line2V2.Y)) / (line2V2.X - line2V1.X);
                if (line2V1.X != 0)
                {
                    slope2 = (line2V1.Y - offset2) / line2V1.X;
                }
                else
                {
                    slope2 = (line2V2.Y - offset2) / line2V2.X;
                }
                return new Vector3(line1V1.X, (slope2 * line1V1.X) + offset2, 0);
            }
            else if (line2V1.X == line2V2.X)//line 2 is vertical
            {
                offset1 = ((line1V2.X * line1V1.Y) - (line1V1.X * line1V2.Y)) / (line1V2.X - line1V1.X);
                if (line1V1.X != 0)
                {
                    slope1 = (line1V1.Y - offset1) / line1V1.X;
                }
                else
                {
                    slope1 = (line1V2.Y - offset1) / line1V2.X;
                }
                return new Vector3(line2V1.X, (slope1 * line2V1.X) + offset1, 0);
            }
            else
            {
                offset1 = ((line1V2.X * line1V1.Y) - (line1V1.X * line1V2.Y)) / (line1V2.X - line1V1.X);
                if (line1V1.X != 0)
                {
                    slope1 = (line1V1.Y - offset1) / line1V1.X;
                }
                else
                {
                    slope1 = (line1V2.Y - offset1) / line1V2.X;
                }
                offset2 = ((line2V2.X * line2V1.Y) - (line2V1.X * line2V2.Y)) / (line2V2.X - line2V1.X);
                if (line2V1.X != 0)
                {
                    slope2 = (line2V1.Y - offset2) / line2V1.X;
                }
                else
                {
                    slope2 = (line2V2.Y - offset2) / line2V2.X;
                }
                if (slope1 == slope2)
                    return new Vector3(Double.NaN, Double.NaN, 0);
                // For (0,0)-(2,2) and (0,2)-(2,0): slopes 1 and -1, intercepts 0 and 2, so x =
                // (2-0)/(1+1) = 1 and the point is (1,1).
                double intercectX = (offset2 - offset1) / (slope1 - slope2);
                return new Vector3(intercectX, (slope1 * intercectX) + offset1, 0);
            }
        }
        /// <summary>
        /// Copies every vertex into a LibTessDotNet contour, narrowing each coordinate from double
        /// to float.
        /// </summary>
        private static LibTessDotNet.ContourVertex[] CreateContour(Polyline line)
        {
            LibTessDotNet.ContourVertex[] vertices = new LibTessDotNet.ContourVertex[line.Vertices.Length];
            for (int i = 0; i < line.Vertices.Length; i++)
            {
                vertices[i].Position = new LibTessDotNet.Vec3((float)line.Vertices[i].X, (float)line.Vertices[i].Y, (float)line.Vertices[i].Z);
            }
            return vertices;
        }
        private static Vector3 ConvertToV3(LibTessDotNet.Vec3 pt)
        {
            return new Vector3(pt.X, pt.Y, pt.Z);
        }
        /// <summary>
        /// Triangulates one outline and returns a flat list in which every three consecutive points
        /// form one triangle. Null input or no vertices returns an empty list.
        /// </summary>
        public static List<Vector3> Tesselate(Polyline line)
        {
            List<Vector3> triPoints = new List<Vector3>();
            if (line != null && line.Vertices != null && line.Vertices.Length != 0)
            {
                // Marks the caller's polyline as closed when its first and last vertices are
                // equal; this change persists after the call.
                if (line.Closed == false && object.Equals(line.Vertices[0], line.Vertices[line.Vertices.Length - 1]))
                {
                    line.Closed = true;
                }
                bool isCW = VisualMath.Polygon2DWindingIsCW(line);
                LibTessDotNet.Tess tess = new LibTessDotNet.Tess();
                tess.AddContour(CreateContour(line), isCW ? LibTessDotNet.ContourOrientation.Clockwise : LibTessDotNet.ContourOrientation.CounterClockwise);
                // EvenOdd filling with polygons of at most three vertices makes each element a
                // triangle. Elements holds three vertex indices per triangle.
                tess.Tessellate(LibTessDotNet.WindingRule.EvenOdd, LibTessDotNet.ElementType.Polygons, (3), null, default(LibTessDotNet.Vec3));
                int numTriangles = tess.ElementCount;
                for (int i = 0; i < numTriangles; i++)
                {
                    triPoints.Add(ConvertToV3(tess.Vertices[tess.Elements[i * 3]].Position));
                    triPoints.Add(ConvertToV3(tess.Vertices[tess.Elements[i * 3 + 1]].Position));
                    triPoints.Add(ConvertToV3(tess.Vertices[tess.Elements[i * 3 + 2]].Position));
                }
            }
            return triPoints;
        }
        /// <summary>
        /// Triangulates the room outline with each inner room added as a further contour, and
        /// returns one three-point list per triangle. room and inner must not be null.
        /// </summary>
        public static List<List<Vector3>> TesselateWithHoles(Polyline room, List<Room> inner)
        {
            List<List<Vector3>> triangles = new List<List<Vector3>>();
            bool isCW = VisualMath.Polygon2DWindingIsCW(room);
            LibTessDotNet.Tess tess = new LibTessDotNet.Tess();
            tess.AddContour(CreateContour(room), isCW ? LibTessDotNet.ContourOrientation.Clockwise : LibTessDotNet.ContourOrientation.CounterClockwise);
            foreach (Room r in inner)
            {
                // An inner room wound the same way as the outline has its Vertices array replaced
                // by a reversed copy. This changes the caller's Room objects.
                if (VisualMath.Polygon2DWindingIsCW(r) == isCW)
                {
                    r.Vertices = Enumerable.Reverse(r.Vertices).ToArray();
                }
                tess.AddContour(CreateContour(r), VisualMath.Polygon2DWindingIsCW(r) ? LibTessDotNet.ContourOrientation.Clockwise : LibTessDotNet.ContourOrientation.CounterClockwise);
            }
            // With the EvenOdd rule, areas inside both the outline and an inner contour are left
            // out of the triangles.
            tess.Tessellate(LibTessDotNet.WindingRule.EvenOdd, LibTessDotNet.ElementType.Polygons, 3);
            int numTriangles = tess.ElementCount;
            for (int i = 0; i < numTriangles; i++)
            {
                Vector3 v1 = ConvertToV3(tess.Vertices[tess.Elements[i * 3]].Position);
                Vector3 v2 = ConvertToV3(tess.Vertices[tess.Elements[i * 3 + 1]].Position);
                Vector3 v3 = ConvertToV3(tess.Vertices[tess.Elements[i * 3 + 2]].Position);
                triangles.Add(new List<Vector3>() { v1, v2, v3 });
            }
            return triangles;
        }
    }
}
