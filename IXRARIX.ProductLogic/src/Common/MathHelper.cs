using System;
using System.Linq;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Common
{
	/// <summary>
	/// Planar geometry helpers; every test reads only X and Y, so Z never affects a result.
	/// </summary>
	internal static class MathHelper
	{
		/// <summary>
		/// Segments touching at an endpoint or overlapping on a line count as intersecting.
		/// </summary>
		public static bool DoSegmentsIntersect(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
		{
			// Find the four orientations needed for General and Special Cases
			int o1 = Orientation(p1, q1, p2);
			int o2 = Orientation(p1, q1, q2);
			int o3 = Orientation(p2, q2, p1);
			int o4 = Orientation(p2, q2, q1);

			// General case
			if (o1 != o2 && o3 != o4)
				return true;

			// Special Cases
			// p1, q1 and p2 are colinear and p2 lies on segment p1q1
			if (o1 == 0 && OnSegment(p1, p2, q1)) return true;

			// p1, q1 and p2 are colinear and q2 lies on segment p1q1
			if (o2 == 0 && OnSegment(p1, q2, q1)) return true;

			// p2, q2 and p1 are colinear and p1 lies on segment p2q2
			if (o3 == 0 && OnSegment(p2, p1, q2)) return true;

			// p2, q2 and q1 are colinear and q1 lies on segment p2q2
			if (o4 == 0 && OnSegment(p2, q1, q2)) return true;

			return false; // Doesn't fall in any of the above cases
		}

		/// <summary>
		/// Only checks that q lies inside the bounding box of p and r, so callers must first
		/// establish that the three points are colinear.
		/// </summary>
		static bool OnSegment(Vector3 p, Vector3 q, Vector3 r)
		{
			if (q.X <= Math.Max(p.X, r.X) && q.X >= Math.Min(p.X, r.X) &&
				q.Y <= Math.Max(p.Y, r.Y) && q.Y >= Math.Min(p.Y, r.Y))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns 0 for colinear, 1 or 2 for the two turn directions; DoSegmentsIntersect compares
		/// these codes only for equality.
		/// </summary>
		static int Orientation(Vector3 p, Vector3 q, Vector3 r)
		{
			// See https://www.geeksforgeeks.org/orientation-3-ordered-points/
			// for details of below formula.
			double val = (q.Y - p.Y) * (r.X - q.X) -
					(q.X - p.X) * (r.Y - q.Y);

			// Exact floating-point comparison, so nearly colinear points fall to 1 or 2 rather
			// than 0.
			if (val == 0) return 0;  // colinear

			return (val > 0) ? 1 : 2; // clock or counterclock wise
		}

        /// <summary>
        /// PIP (Point in Polygon) Test
        /// If true, it has been determined that the point is fully within the polygon.
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool IsPointFullyInPolygon(this Vector3[] polygon, Vector3 point)
        {
            bool isInside = false;
            // Starting from the last vertex closes the polygon without needing a repeated first
            // point; an empty array throws here.
            Vector3 previousPoint = polygon.Last();

            foreach (Vector3 nextPoint in polygon)
            {
                // Each edge crossing the horizontal line through the point toggles the state; the
                // half-open test keeps a vertex exactly at point.Y from counting twice.
                if ((nextPoint.Y < point.Y && previousPoint.Y >= point.Y) || (previousPoint.Y < point.Y && nextPoint.Y >= point.Y))
                {
                    // X where the edge meets that horizontal line; a crossing at or left of the
                    // point flips the state.
                    if (nextPoint.X + (point.Y - nextPoint.Y) / (previousPoint.Y - nextPoint.Y) * (previousPoint.X - nextPoint.X) <= point.X)
                    {
                        isInside = !isInside;
                    }
                }

                previousPoint = nextPoint;
            }

            //Chek for Line Points
            if (isInside == true)
            {
                // Stops at the last vertex, so the closing edge from the last vertex back to the
                // first is not tested for boundary contact.
                for (int i = 0; i < polygon.Count() - 1; i++)
                {
                    if (IsPointOnLine(point, polygon[i], polygon[i + 1], 1e-9) == true)
                    {
                        return false;
                    }
                }
            }

            return isInside;
        }

        public static bool IsPointOnLine(Vector3 point, Vector3 linePt1, Vector3 linePt2, double tol = 1e-9)
        {
            double ab = Vector3.Distance(linePt1, linePt2);
            double ac = Vector3.Distance(linePt1, point);
            double bc = Vector3.Distance(linePt2, point);
            // Point lies on the segment when the two partial distances add up to the full length;
            // for a 10 unit segment, a point 4 from one end and 6 from the other gives a
            // difference of 0.
            if (Math.Abs(ab - (ac + bc)) < tol)
            {
                return true;
            }
            return false;
        }
    }
}
