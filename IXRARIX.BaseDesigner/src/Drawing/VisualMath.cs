using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Drawing
{
    /// <summary>
    /// Static geometry helpers. Points are Vector3 values, and most 2D routines read only X and Y
    /// and ignore Z.
    /// </summary>
    public class VisualMath
    {
        /// <summary>
        /// Returns the nearest distance to a point from a line segment.
        /// </summary>
        public static double DistanceBetweenPtandLineSegment(Vector3 a, Vector3 b, Vector3 pt)
        {
            //https://stackoverflow.com/questions/849211/shortest-distance-between-a-point-and-a-line-segment
            var l2 = Math.Pow(Vector3.Distance(a, b), 2);

            // A zero-length segment would make t divide by zero, so the distance to the single
            // point is returned instead.
            if (l2 == 0) //line is a just a point
            {
                return Vector3.Distance(a, pt);
            };

            // t is the fraction along a->b of the perpendicular foot. For a=(0,0), b=(2,0),
            // pt=(1,1): t=2/4=0.5, so the foot is (1,0) and the distance is 1.
            var t = Vector3.DotProduct(pt - a, b - a) / l2;
            // A t outside [0,1] means the foot lies off the segment, so the nearer endpoint is the
            // closest point.
            if (t < 0)
            { // the point is before the critical point nearest to this point on the line
                return Vector3.Distance(pt, a);
            }
            if (t > 1)
            {// the point is after the critical point nearest to this point on the line
                return Vector3.Distance(pt, b);
            }
            var proj = a + t * (b - a);

            return Vector3.Distance(pt, proj);
        }

        /// <summary>
        /// Given a line defined by a point on the line and a direction, returns the distance from that line to a point
        /// </summary>
        public static double DistanceBetweenPtandLine(Vector3 ptOnLine, Vector3 lineDirection, Vector3 pt)
        {
            //https://math.stackexchange.com/a/917337
            Vector3 r = ptOnLine - pt;
            // The length is taken before normalizing, because Normalize changes r in place.
            var magR = r.Magnitude;
            r.Normalize();
            lineDirection.Normalize();

            // |dir x r̂| is the sine of the angle between the line and r, so magR*sin gives the
            // perpendicular distance. For a zero direction the cross product is zero, so the
            // result is zero rather than an error.
            return magR * Vector3.CrossProduct(lineDirection, r).Magnitude;
        }

        public static Vector3 MidPointOfLine(Vector3 pt1, Vector3 pt2)
        {
            var direction = pt2 - pt1;
            // A zero direction cannot be normalized, so identical points return pt1.
            if (direction != default(Vector3))
            {
                double magnitude = direction.Magnitude;
                direction.Normalize();
                return pt1 + (direction * magnitude * 0.5);
            }
            else
            {
                return pt1;
            }
        }

        public static Vector3 PointProjectedToLine(Vector3 a, Vector3 b, Vector3 pt)
        {
            //https://stackoverflow.com/questions/849211/shortest-distance-between-a-point-and-a-line-segment
            var l2 = Math.Pow(Vector3.Distance(b, a), 2);
            // Unlike the segment version, t is not clamped, so the result can lie beyond a or b.
            // If a==b, l2 is zero and t is NaN or infinite.
            var t = Vector3.DotProduct(pt - a, b - a) / l2;

            return a + t * (b - a);
        }

        public static bool CalculateLineLineIntersection2D(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, out Vector3 intersection)
        {
            // Based on https://stackoverflow.com/a/14795482
            // Also https://mathworld.wolfram.com/Line-LineIntersection.html
            double A1 = p1.X - p0.X;
            double B1 = p1.Y - p0.Y;
            double A2 = p3.X - p2.X;
            double B2 = p3.Y - p2.Y;

            intersection = new Vector3(0, 0, 0);

            // A denominator below 1e-9 means the lines are parallel or collinear, and both are
            // reported as no intersection. Collinear overlaps count as misses here.
            if (Math.Abs(A2 * B1 - A1 * B2) < 1.0E-9)
            {
                return false;
            }

            // Get UA and UB
            double uA = (B1 * (p0.X - p2.X) - A1 * (p0.Y - p2.Y)) / (A2 * B1 - A1 * B2);
            // uB carries the denominator with the opposite sign, so it keeps the same orientation
            // as uA.
            double uB = (A2 * (p0.Y - p2.Y) - B2 * (p0.X - p2.X)) / (A1 * B2 - A2 * B1);

            // check if they are both inside of [0, 1]
            if (uA >= 0 && uA <= 1 && uB >= 0 && uB <= 1)
            {
                // Only X and Y are set. Z stays 0 from the initialisation above, whatever the
                // input Z values are.
                intersection.X = p0.X + (uB * A1);
                intersection.Y = p0.Y + (uB * B1);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the closest points p on line AB and q on line CD and returns their midpoint. For
        /// intersecting lines this is the crossing point. s and t are not clamped, so the points
        /// may lie outside the segments.
        /// </summary>
        public static bool CalculateLineLineIntersection(Vector3 line1Point1, Vector3 line1Point2, Vector3 line2Point1, Vector3 line2Point2, out Vector3 midPointIntersection)
        {
            // https://math.stackexchange.com/a/1897980

            double LENGTH_TOL = 0.00001;

            // Returns the shorted line segment that joins the two input line segments or outputs false
            Vector3 p;
            Vector3 q;
            midPointIntersection = new Vector3();

            // Test that both lines are at least as long (length) as the tol value
            // Start by first building vectors representing the line segments
            Vector3 a = line1Point1;
            Vector3 b = line1Point2;
            Vector3 c = line2Point1;
            Vector3 d = line2Point2;

            Vector3 ca = a - c;
            Vector3 db = d - c;

            var len2MagnitudeCD = db.Magnitude;
            // Lines shorter than LENGTH_TOL have no usable direction, so the call fails.
            if (len2MagnitudeCD < LENGTH_TOL)
            {
                return false;
            }

            Vector3 ba = b - a;

            var len1MagnitudeAB = ba.Magnitude;
            if (len1MagnitudeAB < LENGTH_TOL)
            {
                return false;
            }

            // Next compute dot products
            var daX = ca.X * db.X;
            var daY = ca.Y * db.Y;
            var daZ = ca.Z * db.Z;
            var da = daX + daY + daZ;

            var cbX = db.X * ba.X;
            var cbY = db.Y * ba.Y;
            var cbZ = db.Z * ba.Z;
            var cb = cbX + cbY + cbZ;

            var abX = ca.X * ba.X;
            var abY = ca.Y * ba.Y;
            var abZ = ca.Z * ba.Z;
            var ab = abX + abY + abZ;

            var d2X = db.X * db.X;
            var d2Y = db.Y * db.Y;
            var d2Z = db.Z * db.Z;
            var d2 = d2X + d2Y + d2Z;

            var b2X = ba.X * ba.X;
            var b2Y = ba.Y * ba.Y;
            var b2Z = ba.Z * ba.Z;
            var b2 = b2X + b2Y + b2Z;

            // Compute denominator
            var n2a = b2 * d2;
            var n2b = cb * cb;
            var n2 = n2a - n2b;

            // Compute numerator
            var n1a = da * cb;
            var n1b = ab * d2;
            var n1 = n1a - n1b;

            // Test if n2 is close to 0
            var n2Magnitude = Math.Abs(n2);
            // n2 = |ba|²|db|² - (ba·db)², which is |ba x db|². A value near 0 means the lines are
            // parallel, and there is no unique closest pair.
            if (n2Magnitude < LENGTH_TOL)
            {
                return false;
            }

            // s is the parameter on AB, where 0 is a and 1 is b, and t is the parameter on CD.
            var s = n1 / n2;

            // Compute other quantities
            var t = (da + cb * s) / d2;

            p = a + s * ba;
            q = c + t * db;

            // When the lines are skew, p and q differ, and the midpoint splits the shortest
            // connecting segment.
            midPointIntersection.X = (p.X + q.X) / 2;
            midPointIntersection.Y = (p.Y + q.Y) / 2;
            midPointIntersection.Z = (p.Z + q.Z) / 2;

            return true;
        }

        public static double DistancePoint2Line(double x, double y, double ux, double uy, double vx, double vy)
        {
            var segmentLenSquared = Math.Pow(vx - ux, 2) + Math.Pow(vy - uy, 2);
            // t is not clamped, so this gives the distance to the infinite line through u and v.
            // Coincident u and v divide by zero.
            var t = (((x - ux) * (vx - ux)) + ((y - uy) * (vy - uy))) / segmentLenSquared;

            var projectionX = ux + (t * (vx - ux));
            var projectionY = uy + (t * (vy - uy));
            return Math.Sqrt(Math.Pow(projectionX - x, 2) + Math.Pow(projectionY - y, 2));
        }

        public static double RadianToDegree(double angle)
        {
            return angle * (180.0 / Math.PI);
        }

        /// <summary>
        /// Sums (x2-x1)(y2+y1) over consecutive vertices. Only pairs inside Vertices are used, so
        /// the closing edge adds a term only if the last vertex repeats the first. A sum of exactly
        /// zero, as for a degenerate polygon, reports clockwise.
        /// </summary>
        public static bool Polygon2DWindingIsCW(Polyline aline)
        {
            if (aline.Closed)
            {
                double poly2DWindingAlgoSum = 0;
                for (int i = 0; i < aline.Vertices.Length - 1; i++)
                {
                    // For the CW square (0,0),(0,1),(1,1),(1,0),(0,0) the terms are 0,2,0,-0...
                    // which sum to 2, so the result is clockwise.
                    var poly2DWindingAlgoIterVal = (aline.Vertices[i + 1].X - aline.Vertices[i].X) * (aline.Vertices[i + 1].Y + aline.Vertices[i].Y);
                    poly2DWindingAlgoSum += poly2DWindingAlgoIterVal;
                }
                //https://stackoverflow.com/a/1165943/8481190
                // for CW this is positive, CCW is neg
                if (poly2DWindingAlgoSum < 0)
                    return false;
                else
                    return true;
            }
            else
            {
                throw new ArgumentException("Line must be closed");
            }
        }

        /// <summary>
        /// convert a decimal or float to a simplified fraction expression
        /// </summary>
        /// <param name="value">decimal value to be simplified</param>
        /// <param name="error">tolerance to what value can be different from the value</param>
        /// <returns></returns>
        public static Fraction RealToFraction(double value, double error)
        {
            if (error <= 0.0 || error >= 1.0)
            {
                throw new ArgumentOutOfRangeException("error", "Must be between 0 and 1 (exclusive).");
            }

            // The sign is stripped so the search runs on a non-negative value and is put back on
            // the numerator at the end.
            int sign = Math.Sign(value);

            if (sign == -1)
            {
                value = Math.Abs(value);
            }

            // Consider the allowable error proportional to the size of the value.
            if (sign != 0)
            {
                // The error becomes relative. With error 0.01 and value 50, anything within 0.5 is
                // accepted. A zero value keeps the absolute error.
                error *= value;
            }

            // Separate the integer part from the fractional part.
            // The integer part will be incorporated into numerator later.
            int wholeValue = (int)Math.Floor(value);
            // Math.Floor on a value beyond int range gives an undefined int cast.
            value -= wholeValue;

            // The fractional part is close enough to a whole number.
            if (value < error)
            {
                return new Fraction(sign * wholeValue, 1);
            }

            if (1 - error < value)
            {
                return new Fraction(sign * (wholeValue + 1), 1);
            }

            // a/b and c/d are the left and right fractions.
            // m/n is the median fraction.
            // Initialize left to 0/1 and right to 1/1.
            int a = 0, b = 1;
            int c = 1, d = 1;
            int m, n;

            // Repeat until the median fraction is within error range.
            // Otherwise, replace the left or right fraction with the median.
            while (true)
            {
                // Calculate the median fraction
                m = a + c;
                n = b + d;

                // The comparisons are multiplied by n to avoid dividing.
                if ((value + error) * n < m)
                {
                    c = m;
                    d = n;
                }
                else if (m < (value - error) * n)
                {
                    a = m;
                    b = n;
                }
                else
                {
                    break;
                }
            }

            // Merge the integer part before returning the computed fraction.
            return new Fraction((wholeValue * n + m) * sign, n);
        }

        /// <summary>
        /// A plain numerator and denominator pair. It is not reduced or normalised beyond what
        /// RealToFraction produces.
        /// </summary>
        public struct Fraction
        {
            public Fraction(int n, int d)
            {
                N = n;
                D = d;
            }
            public int N { get; private set; }
            public int D { get; private set; }
        }

        public static bool SplinesIntersect(Spline one, Spline two, int segments)
        {
            // Only splines whose CombinedKnotsCps has exactly 4 entries are tested. Any other
            // spline pair returns false.
            if (one.CombinedKnotsCps.Length == 4 && two.CombinedKnotsCps.Length == 4)
            {
                //in order to avoid having to pick a number of segments for the curve, we
                //approximate a curve with a bunch of lines. We can set the number of lines
                //to whatever.
                // The last piece of each spline, up to t=1, is not tested, so a wire that starts
                // where the other one ends is not counted as crossing it.
                for (int i = 0; i < segments - 1; i++)
                {
                    var ptA = one.SplineLineAtTime(((double)i / (double)(segments)));
                    var ptD = one.SplineLineAtTime(((double)(i + 1) / (double)(segments)));
                    for (int j = 0; j < segments - 1; j++)
                    {
                        var ptB = two.SplineLineAtTime(((double)j / (double)(segments)));
                        var ptC = two.SplineLineAtTime(((double)(j + 1) / (double)(segments)));

                        if (DoSegmentsIntersect(ptA, ptD, ptB, ptC))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public static bool SplinesRectangleIntersect(Spline spline, Rectangle rec, int segments)
        {
            var recVertices = rec.GetVertices();
            // The spline is sampled at i/segments, up to and including t=1.
            for (int pair = 0; pair < segments; pair++)
            {
                //in order to avoid having to pick a number of segments for the curve, we
                //approximate a curve with a bunch of lines. We can set the number of lines
                //to whatever.
                var ptA = spline.SplineLineAtTime((double)pair / (double)segments);
                var ptB = spline.SplineLineAtTime((double)(pair + 1) / (double)segments);

                //cycle around vertices
                for (int i = 0; i < recVertices.Length - 1; i++)
                {
                    var ptC = recVertices[i];
                    var ptD = recVertices[i + 1];
                    if(DoSegmentsIntersect(ptA, ptB, ptC, ptD))
                    {
                        return true;
                    }
                }
            }
            return false;

        }

        /// <summary>
        /// Only consecutive vertex pairs are tested, so a closing edge counts only if stored as a
        /// repeated vertex. The test is 2D.
        /// </summary>
        public static bool LinesIntersect(Polyline one, Polyline two)
        {
            for (int i = 0; i < one.Vertices.Length - 1; i++)
            {
                var pt1 = one.Vertices[i];
                var pt2 = one.Vertices[i + 1];
                for (int j = 0; j < two.Vertices.Length - 1; j++)
                {
                    var pt3 = two.Vertices[j];
                    var pt4 = two.Vertices[j + 1];
                    if (DoSegmentsIntersect(pt1, pt2, pt3, pt4))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool PointInRectangle(Rectangle bounds, Vector3 pt)
        {
            var verts = bounds.GetVertices();
            // verts[0] is treated as the minimum corner and verts[2] as the maximum. The bounds
            // are inclusive.
            var ptLower = verts[0];
            var ptUpper = verts[2];
            if (pt.X <= ptUpper.X && pt.X >= ptLower.X &&
                pt.Y <= ptUpper.Y && pt.Y >= ptLower.Y)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Clamps pt into the box from verts[0] (lower) to verts[2] (upper), keeping Z. For a box
        /// (0,0)-(10,10), (15,-3) becomes (10,0).
        /// </summary>
        public static Vector3 FitPointInRectangle(Vector3 pt, Rectangle rect)
        {
            Vector3 result = new Vector3();
            var verts = rect.GetVertices();
            double minCpX = pt.X;
            double minCpY = pt.Y;
            for (int i = 0; i < 4; i++)
            {
                if(i == 0)
                {
                    minCpX = Math.Max(minCpX, verts[i].X);
                    minCpY = Math.Max(minCpY, verts[i].Y);
                }
                else if(i == 2)
                {
                    minCpX = Math.Min(minCpX, verts[i].X);
                    minCpY = Math.Min(minCpY, verts[i].Y);
                }
            }
            result = new Vector3(minCpX, minCpY, pt.Z);
            return result;
        }

        // Given three collinear points p, q, r, the function checks if
        // point q lies on line segment 'pr'
        public static bool OnSegment(Vector3 p, Vector3 q, Vector3 r)
        {
            if (q.X <= Math.Max(p.X, r.X) && q.X >= Math.Min(p.X, r.X) &&
                    q.Y <= Math.Max(p.Y, r.Y) && q.Y >= Math.Min(p.Y, r.Y))
                return true;
            return false;
        }

        /// <summary>
        /// To find orientation of ordered triplet (p, q, r).
        /// The function returns following values
        /// 0 --> p, q and r are collinear
        /// 1 --> Clockwise
        /// 2 --> Counterclockwise
        /// </summary>
        /// <param name="p"></param>
        /// <param name="q"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        static int Orientation(Vector3 p, Vector3 q, Vector3 r)
        {
            // See https://www.geeksforgeeks.org/orientation-3-ordered-points/ 
            // for details of below formula. 
            double val = (q.Y - p.Y) * (r.X - q.X) -
                      (q.X - p.X) * (r.Y - q.Y);

            // Exact zero comparison, so nearly collinear points count as clockwise or
            // counterclockwise.
            if (val == 0) return 0;  // collinear 

            return (val > 0) ? 1 : 2; // clock or counterclock wise 
        }

        public static bool IsPointOnLine(Vector3 point, Vector3 linePt1, Vector3 linePt2, double tol = 1e-9)
        {
            //https://stackoverflow.com/a/6824176/8481190
            var lineLength = Vector3.Distance(linePt1, linePt2);
            // The point lies on the segment when |AP|+|PB| equals |AB| within tol. Points on the
            // line beyond the ends give a larger sum and fail.
            var altLength = Vector3.Distance(linePt1, point) + Vector3.Distance(linePt2, point);

            if (Math.Abs(lineLength - altLength) < tol)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 2D test on X and Y. Touching endpoints and collinear overlaps count as intersections.
        /// </summary>
        public static bool DoSegmentsIntersect(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            // Find the four orientations needed for general and 
            // special cases 
            int o1 = Orientation(p1, q1, p2);
            int o2 = Orientation(p1, q1, q2);
            int o3 = Orientation(p2, q2, p1);
            int o4 = Orientation(p2, q2, q1);

            // General case 
            if (o1 != o2 && o3 != o4)
                return true;

            // Special Cases 
            // p1, q1 and p2 are collinear and p2 lies on segment p1q1 
            if (o1 == 0 && OnSegment(p1, p2, q1)) return true;

            // p1, q1 and q2 are collinear and q2 lies on segment p1q1 
            if (o2 == 0 && OnSegment(p1, q2, q1)) return true;

            // p2, q2 and p1 are collinear and p1 lies on segment p2q2 
            if (o3 == 0 && OnSegment(p2, p1, q2)) return true;

            // p2, q2 and q1 are collinear and q1 lies on segment p2q2 
            if (o4 == 0 && OnSegment(p2, q1, q2)) return true;

            return false; //Doesn't fall in any of the above cases 
        }

        /// <summary>
        /// Calculates the point where a ray intersects with a given flat plane
        /// </summary>
        /// <param name="rayOrigin"></param>
        /// <param name="rayVector"></param>
        /// <param name="planePoint"></param>
        /// <param name="planeNormal"></param>
        /// <param name="intersectionPoint"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        public static bool CalculateRayPlaneIntersection(Vector3 rayOrigin, Vector3 rayVector, Vector3 planePoint, Vector3 planeNormal, out Vector3 intersectionPoint, double tol = 1e-9)
        {
            // https://www.geeksforgeeks.org/program-for-point-of-intersection-of-a-line-and-a-plane/
            intersectionPoint = new Vector3();
            // A direction perpendicular to the normal runs parallel to the plane. A ray lying in
            // the plane is also reported as no hit.
            if (Math.Abs(Vector3.DotProduct(rayVector, planeNormal)) <= tol)
            {
                // Vectors are orthogonal, therefore there is no intersection
                return false;
            }
            else
            {
                // t is measured in units of rayVector, not normalized length.
                var t = Vector3.DotProduct(planeNormal, planePoint - rayOrigin) / Vector3.DotProduct(planeNormal, rayVector);
                // Only hits in front of the origin count. t==0, with the origin on the plane,
                // counts as a hit.
                if (t < 0)
                {
                    // Intersection behind ray origin
                    return false;
                }
                else
                {
                    intersectionPoint = rayOrigin + (t * rayVector);
                    return true;
                }
            }
        }


        /// <summary>
        /// For the first 3 points of this planar polygon, calculates the point where
        /// the passed in ray sends from a point and a direction intersects with its plane.
        /// 
        /// Note that the direction of the ray matters, if the ray is traveling in the opposite
        /// direction of where the intersection is, it is considered not intersetcing
        /// </summary>
        /// <param name="rayOrigin"></param>
        /// <param name="rayVector"></param>
        /// <param name="planePoints"></param>
        /// <param name="intersectionPoint"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        public static bool CalculateRayPlaneIntersection(Vector3 rayOrigin, Vector3 rayVector, Vector3[] planePoints, out Vector3 intersectionPoint, double tol = 1e-9)
        {
            intersectionPoint = new Vector3();
            // The normal comes from the first three points, so those three must not be collinear
            // or the normal is zero.
            if(GeometryUtilities.IsPlanar(planePoints, tol) && planePoints.Length >= 3)
            {
                var vec1 = planePoints[1] - planePoints[0];
                var vec2 = planePoints[2] - planePoints[0];
                var planeNormal = Vector3.CrossProduct(vec1, vec2);
                return CalculateRayPlaneIntersection(rayOrigin, rayVector, planePoints[0], planeNormal, out intersectionPoint, tol);
            }
            return false;
        }

        /// <summary>
        /// Calculates if a ray, with direction and origin, intersects at the plane of a polygon,
        /// and that intersection point is within the bounds of the polygon
        /// </summary>
        /// <param name="rayOrigin"></param>
        /// <param name="rayVector"></param>
        /// <param name="verts"></param>
        /// <param name="intersectionPoint"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        public static bool CalculateRayPolygonIntersection(Vector3 rayOrigin, Vector3 rayVector, Vector3[] verts, out Vector3 intersectionPoint, double tol = 1e-9)
        {
            // The polygon test runs only when the plane hit succeeds, thanks to the short-circuit
            // &&.
            return CalculateRayPlaneIntersection(rayOrigin, rayVector, verts, out intersectionPoint, tol) && GeometryUtilities.IsPointInPolygon(verts, intersectionPoint);
        }


        /// <summary>
        /// Given:
        ///     a convex polygon,
        ///     a start of line segment,
        ///     a vector that goes from the start of the line segment to the end line segment,
        /// Determine:
        ///     if this convex polygon intersects with the line segment, and if it does, the percentage of the vector magnitude the line must travel to hit the polygon.
        /// 
        /// The magnitude is outputted instead of the intersection point to preserve numerical precision.
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="polygon"></param>
        /// <param name="magnitude"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        public static bool LineConvexPolygonIntersection(Vector3 startPoint, Vector3 endPoint, Vector3[] polygon, out double magnitude, double tol = 1e-9)
        {
            // https://stackoverflow.com/a/14897639, but adapted to 3D.
            Vector3 directionVec = endPoint - startPoint;
            // The first three vertices set the polygon plane, so they must not be collinear. The
            // polygon needs at least 3 points.
            Vector3 polygonNormal = Vector3.CrossProduct(polygon[1] - polygon[0], polygon[2] - polygon[0]);
            magnitude = 0;

            // This algorithm relies on the polygon closing back on itself. If it does not, then we
            // need to shift it

            var convexPointsRelative = new Vector3[0];
            // The edge loop below needs the first point repeated at the end to form the closing
            // edge.
            if (polygon[0] == polygon[polygon.Length - 1])
            {
                convexPointsRelative = new Vector3[polygon.Length];
                for (int i = 0; i < polygon.Length; i++) 
                {
                    // Vertices are moved so startPoint is the origin. Then each edge's cross
                    // product is the normal of the plane through the start point and that edge.
                    convexPointsRelative[i] = polygon[i] - startPoint;
                }
            }
            else
            {
                // polygon does not close on itself, add points explicitly
                convexPointsRelative = new Vector3[polygon.Length + 1];
                for (int i = 0; i < polygon.Length; i++)
                {
                    convexPointsRelative[i] = polygon[i] - startPoint;
                }

                convexPointsRelative[convexPointsRelative.Length - 1] = convexPointsRelative[0];
            }

            Vector3[] N = new Vector3[convexPointsRelative.Length - 1];
            for(int i = 0; i < N.Length; i++)
            {
                // N[i] is normal to the wedge plane spanned by the start point and edge i.
                N[i] = Vector3.CrossProduct(convexPointsRelative[i], convexPointsRelative[i + 1]);
            }

            // The direction must be on the same side of every edge plane, all below tol or all at
            // least -tol, to pass through the polygon's cone.
            if (Vector3.DotProduct(N[0], directionVec) < tol)
            { //if still inside after, fail

                for (int i = 0; i < N.Length; i++)
                {
                    if (Vector3.DotProduct(N[i], directionVec) >= tol)
                    {
                        return false;
                    }
                }
            }
            else
            { //if turns outside after N[0]*D=TOL, fail

                for (int i = 0; i < N.Length; i++)
                {

                    if (Vector3.DotProduct(N[i], directionVec) < -tol)
                    {
                        return false;
                    }
                }
            }

            // This is the fraction of directionVec needed to reach the polygon plane. For example,
            // 0.5 means the hit is halfway to endPoint. Outside [0,1], the hit lies beyond the
            // segment.
            magnitude = Vector3.DotProduct(polygonNormal, convexPointsRelative[0]) / Vector3.DotProduct(polygonNormal, directionVec);
            if (magnitude < 0 || magnitude > 1)
            {
                return false;
            }
            // If we've made it this far, it means that a line from origin with a direction can hit the convex polygon.

            return true;
        }

        /// <summary>
        /// Angles are in degrees. The result lies in [0,360). Z is ignored.
        /// </summary>
        public static double MirrorOrientation(double orientation, Vector3 mirrorStart, Vector3 mirrorEnd)
        {
            //https://stackoverflow.com/questions/3509695/reflecting-a-vector-on-a-plane
            if (mirrorStart == mirrorEnd)
                return orientation;

            double retVal = 0.0;

            // A vertical mirror reflects about 90°, giving 180-θ. For example, 30 becomes 150.
            if (Math.Abs(mirrorStart.X - mirrorEnd.X) <= 0.00001)
            {
                retVal = (180.0 - orientation) % 360.0;
                while (retVal < 0) retVal += 360.0;
                //i: angle of incidence is 90-orientation
                //r = 180 - 90 - incidence or
                //r = 90-(90-orientation)
                //plane is at 90 degrees, result will be 180-orientation
            }
            else if (Math.Abs(mirrorStart.Y - mirrorEnd.Y) <= 0.00001)
            {
                // A horizontal mirror reflects about 0°, giving -θ. For example, 30 becomes 330.
                retVal = (0.0 - orientation) % 360.0;
                while (retVal < 0) retVal += 360.0;
                //same as above
                //plane is the same as the x axis, mirror of 0 is 0, mirror of 90 is -90, (90-180)=-90
            }
            else
            {
                //convert the other angle to x>=0
                Vector3 orderedStart, orderedEnd;
                // The points are ordered by X, so diff.X is positive and the line angle lies in
                // (-90°,90°).
                if (mirrorStart.X < mirrorEnd.X)
                {
                    orderedStart = mirrorStart;
                    orderedEnd = mirrorEnd;
                }
                else
                {
                    orderedStart = mirrorEnd;
                    orderedEnd = mirrorStart;
                }
                //at this point ordered x >= 0, the difference between two orders is x >= 0
                Vector3 diff = orderedEnd - orderedStart;
                double diffMag = Math.Sqrt(diff.X * diff.X + diff.Y * diff.Y);

                // Acos gives 0..180, and the sign of Y picks the half-plane. A line at 45° mirrors
                // 10° to 80°.
                double planeAngle = RadianToDegree(Math.Acos(diff.X / diffMag)) * (diff.Y < 0 ? -1 : 1);
                retVal = (2.0 * planeAngle - orientation) % 360.0;
                while (retVal < 0) retVal += 360.0;

                //(2a - α) mod 360° = β
                //https://stackoverflow.com/questions/6247153/angle-from-2d-unit-vector
                //https://stackoverflow.com/questions/3509428/how-do-i-reflect-in-a-2d-plane-about-an-arbitrary-line
            }

            return retVal;
        }

        /// <summary>
        /// Lexicographic by X, then Y. This sort order is what makeHullPresorted relies on.
        /// </summary>
        public static int SortCoordinates(Vector3 x, Vector3 y)
        {
            if (x.X != y.X)
                return x.X.CompareTo(y.X);
            return x.Y.CompareTo(y.Y);
        }
        // http://en.wikibooks.org/wiki/Algorithm_Implementation/Geometry/Convex_hull/Monotone_chain
        public static List<Vector3> makeHull(List<Vector3> points)
        {
            // Sorts the caller's list in place.
            points.Sort(SortCoordinates);
            return makeHullPresorted(points);
        }

        private static List<Vector3> makeHullPresorted(List<Vector3> points)
        {
            // Lists with 0 or 1 points return as they are, and the same list is returned.
            if (points.Count <= 1)
                return points;

            // Andrew's monotone chain algorithm. Positive y coordinates correspond to "up"
            // as per the mathematical convention, instead of "down" as per the computer
            // graphics convention. This doesn't affect the correctness of the result.

            List<Vector3> upperHull = new List<Vector3>();
            foreach (Vector3 p in points)
            {
                while (upperHull.Count >= 2)
                {
                    Vector3 q = upperHull[upperHull.Count - 1];
                    Vector3 r = upperHull[upperHull.Count - 2];
                    // The cross product is ≥0, so collinear points are dropped as well as
                    // non-convex turns. The hull keeps only extreme corners.
                    if ((q.X - r.X) * (p.Y - r.Y) >= (q.Y - r.Y) * (p.X - r.X))
                        upperHull.Remove(upperHull.Last());
                    else
                        break;
                }
                upperHull.Add(p);
            }
            // The last point of each chain is the first point of the other chain, so it is removed
            // to avoid a duplicate.
            upperHull.Remove(upperHull.Last());
            // http://en.wikibooks.org/wiki/Talk:Algorithm_Implementation/Geometry/Convex_hull/Monotone_chain

            List<Vector3> lowerHull = new List<Vector3>();
            for (int i = points.Count - 1; i >= 0; i--)
            {
                Vector3 p = points[i];
                while (lowerHull.Count >= 2)
                {
                    Vector3 q = lowerHull[lowerHull.Count - 1];
                    Vector3 r = lowerHull[lowerHull.Count - 2];
                    if ((q.X - r.X) * (p.Y - r.Y) >= (q.Y - r.Y) * (p.X - r.X))
                        lowerHull.Remove(lowerHull.Last());
                    else
                        break;
                }
                lowerHull.Add(p);
            }
            lowerHull.Remove(lowerHull.Last());

            // When all points are the same, both chains hold one equal point. Equals on List
            // compares references, though, so this condition never holds for two separate lists.
            if (!(upperHull.Count == 1 && upperHull.Equals(lowerHull)))
                upperHull.AddRange(lowerHull);
            return upperHull;
        }

        public static Vector3 FindCornerPoint2d(IEnumerable<Vector3> points, bool top, bool right)
        {
            if (points == null)
                throw new ArgumentNullException("points");
            // Count() enumerates the sequence, and it runs three times here, so a lazy source is
            // walked repeatedly.
            if (points.Count() == 0)
                throw new ArgumentException("points");
            double averageX = 0;
            double averageY = 0;
            var offsetSelfEdges = new List<Vector3>();
            foreach (var pt in points)
            {
                averageX += pt.X;
                averageY += pt.Y;
                // Z is flattened to 0, so the returned corner always has Z=0.
                offsetSelfEdges.Add(new Vector3(pt.X, pt.Y, 0));
            }

            averageX /= points.Count();
            averageY /= points.Count();

            Vector3 averagePt = new Vector3(averageX, averageY, 0);
            // The search starts at the centroid. Only points on the requested side in X can
            // replace it.
            Vector3 retVal = new Vector3(averageX, averageY, 0);
            foreach (var pt in offsetSelfEdges)
            {
                // A point replaces the current one only if it is no further from the requested X
                // side and strictly further up for top, or no higher for bottom. The final else
                // takes the first candidate on the right side while the current point is still the
                // centroid.
                if (right && pt.X >= retVal.X)
                {
                    if (top && pt.Y > retVal.Y)
                        retVal = pt;
                    else if (!top && pt.Y <= retVal.Y)
                        retVal = pt;
                    else if (retVal == averagePt)
                        retVal = pt;
                }
                else if (!right && pt.X <= retVal.X)
                {
                    if (top && pt.Y > retVal.Y)
                        retVal = pt;
                    else if (!top && pt.Y <= retVal.Y)
                        retVal = pt;
                    else if (retVal == averagePt)
                        retVal = pt;
                }
            }
            return retVal;
        }
    }
}
