/*
 * Geometry helpers on the display library's vector types: point-to-line distance in 3D and 2D, the
 * closest approach of two 3D lines, projection of a point onto a line, and conversion to and from
 * the drawing Vector3. Each line is treated as infinite through its two points, so results can lie
 * beyond the segment ends.
 */
using System;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Drawing;
using Vector2 = Display.Math.Vector2;
using Vector3 = Display.Math.Vector3;

namespace IXRARIX.OpenGLDesigner
{
    public static class DisplayMath
    {
        /// <summary>
        /// Divides the length of the cross product, which is the area of the parallelogram the two
        /// vectors span, by the base length. For point (0,2,0) and line (0,0,0)-(3,0,0) the cross
        /// product has length 6, giving 6 / 3 = 2.
        /// </summary>
        public static double Point2Line(Vector3 point, Vector3 linePoint1, Vector3 linePoint2)
        {
            Vector3 toPoint = point - linePoint1;
            Vector3 lineDirection = linePoint2 - linePoint1;
            return Vector3.Cross(toPoint, lineDirection).Length / lineDirection.Length;
        }

        public static double Point2Line(Vector2 point, Vector2 linePoint1, Vector2 linePoint2)
        {
            // Closest distance
            Vector2 p = point - linePoint1;
            // Splits p into a part along the line, |p| times the cosine of the angle, and finds
            // the rest by Pythagoras; Max guards against a tiny negative value from rounding. For
            // point (3,4) and line (0,0)-(1,0): |p| = 5, cosine 0.6, along 3, distance 4.
            double distanceP = p.Length;
            double pDotQ = Vector2.Dot(Vector2.Normalize(linePoint2 - linePoint1), Vector2.Normalize(p));
            double distanceCos = distanceP * pDotQ;
            double distance = System.Math.Sqrt(System.Math.Max(0.0, distanceP * distanceP - distanceCos * distanceCos));
            return distance;
        }

        /// <summary>
        /// Finds the parameters mua and mub of the closest points on the two infinite lines and
        /// returns the midpoint of those points, which is the crossing point when the lines meet.
        /// Returns false with a zero vector when either line is shorter than EPS, or when the lines
        /// are within about 5.7 degrees of parallel, because denom equals the product of the
        /// squared lengths and the squared sine of the angle.
        /// </summary>
        public static bool LineLine(Vector3 line1Point1, Vector3 line1Point2, Vector3 line2Point1, Vector3 line2Point2, out Vector3 intersectionPoint)
        {
            double EPS = 0.00001;
            Vector3 p = new Vector3();
            Vector3 q = new Vector3();
            intersectionPoint = new Vector3();

            Vector3 A = line1Point1;
            Vector3 B = line1Point2;
            Vector3 C = line2Point1;
            Vector3 D = line2Point2;

            Vector3 CA = A - C;
            Vector3 CD = D - C;

            if (CD.Length < EPS)
                return false;

            Vector3 AB = B - A;
            if (AB.Length < EPS)
                return false;

            double d1343 = CA.X * CD.X + CA.Y * CD.Y + CA.Z * CD.Z;
            double d4321 = CD.X * AB.X + CD.Y * AB.Y + CD.Z * AB.Z;
            double d1321 = CA.X * AB.X + CA.Y * AB.Y + CA.Z * AB.Z;
            double d4343 = CD.X * CD.X + CD.Y * CD.Y + CD.Z * CD.Z;
            double d2121 = AB.X * AB.X + AB.Y * AB.Y + AB.Z * AB.Z;

            double denom = d2121 * d4343 - d4321 * d4321;

            double numer = d1343 * d4321 - d1321 * d4343;

            // A near-zero denominator means the lines are parallel. The threshold 0.01 is taken
            // relative to the squared lengths, so it holds for short lines as for long ones.
            if (Math.Abs(denom) < 0.01 * d2121 * d4343)
                return false;

            // Example: A(0,0,0), B(2,0,0), C(1,-1,0), D(1,1,0) give d1343 = 2, d4321 = 0, d1321 =
            // -2 and d4343 = d2121 = 4, so denom is 16, numer is 8, mua and mub are both 0.5, and
            // both closest points are (1,0,0).
            double mua = numer / denom;
            double mub = (d1343 + d4321 * mua) / d4343;

            p.X = A.X + mua * AB.X;
            p.Y = A.Y + mua * AB.Y;
            p.Z = A.Z + mua * AB.Z;

            q.X = C.X + mub * CD.X;
            q.Y = C.Y + mub * CD.Y;
            q.Z = C.Z + mub * CD.Z ;

            intersectionPoint = (p + q) / 2;

            return true;
        }

        public static Vector3 ProjectPoint2Line(Vector3 point, Vector3 linePoint1, Vector3 linePoint2)
        {
            Vector3 result;
            // Scales the line direction by the dot product divided by its squared length. For
            // point (1,1,0) on line (0,0,0)-(2,0,0) the factor is 2 / 4 = 0.5, so the result is
            // (1,0,0).
            result = linePoint1 + Vector3.Dot(point - linePoint1, linePoint2 - linePoint1) / Math.Pow((linePoint2 - linePoint1).Length, 2) * (linePoint2 - linePoint1);
            return result;
        }

        public static Vector3 toVector(IXRARIX.BaseDesigner.Drawing.Vector3 v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }
        /// <summary>
        /// The list overloads convert one element at a time and keep the order.
        /// </summary>
        public static List<Vector3> toVector(List<IXRARIX.BaseDesigner.Drawing.Vector3> v)
        {
            List<Vector3> list = new List<Vector3>();
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(toVector(v[i]));
            }
            return list;
        }
        public static IXRARIX.BaseDesigner.Drawing.Vector3 toVector(Vector3 v)
        {
            return new IXRARIX.BaseDesigner.Drawing.Vector3(v.X, v.Y, v.Z);
        }
        public static List<IXRARIX.BaseDesigner.Drawing.Vector3> toVector(List<Vector3> v)
        {
            List<IXRARIX.BaseDesigner.Drawing.Vector3> list = new List<IXRARIX.BaseDesigner.Drawing.Vector3>();
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(toVector(v[i]));
            }
            return list;
        }
    }
}
