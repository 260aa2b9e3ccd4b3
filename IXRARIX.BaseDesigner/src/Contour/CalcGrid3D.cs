/*
 * Builds iso-contour segments from a rectangular grid of sampled points. CalcGrid3D holds the
 * points in a flat column-major array, where column c and row r sit at index c*Rows + r, and
 * reports the maximum, minimum and mean of their Eh values. ContourLineHorizontal walks every cell
 * of that grid for each requested level and counts the cell edges the level crosses. It splits
 * crossed cells into quarters with interpolated values, up to three times, and emits two-point
 * segments placed by linear interpolation along crossed edges. JoinLinesRecursive then chains
 * segments whose ends coincide within 0.01 on each axis. The caller must fill every entry of
 * points before contouring, because the constructor leaves them null.
 */
using IXRARIX.BaseDesigner.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Contour
{
    /// <summary>
    /// Sample grid: dimensions, an origin and the flat point array. The statistics are recomputed
    /// from points on every property read and are never cached.
    /// </summary>
    public class CalcGrid3D
    {
        public Vector3 Orgin;
        public double Width;
        public double Length;
        /// <summary>
        /// Holds rows*columns entries. The contour code reads column c, row r at c*Rows + r, so the
        /// array must be filled in that order.
        /// </summary>
        public GridPoint3D[] points;

        public CalcGrid3D(double width, double length, int columns, int rows)
        {
            this.Width = width;
            this.Length = length;
            this.Columns = columns;
            this.Rows = rows;
            this.Orgin = new Vector3(0, 0, 0);
            // Entries start null, and callers must assign every GridPoint3D before reading
            // statistics or contouring.
            points = new GridPoint3D[rows*columns];
        }

        public int Columns { get; set; }
        public int Rows { get; set; }


        /// <summary>
        /// Each read scans all points again, so the cost grows linearly with Rows*Columns.
        /// </summary>
        public double Maximum
        {
            get
            {
                return Max();
            }
        }

        public double Minimum
        {
            get
            {
                return Min();
            }
        }

        public double Average
        {
            get
            {
                return Ave();
            }
        }


        /// <summary>
        /// Linear scan seeded with the first point's Eh. With zero or one point it returns 0 rather
        /// than that point's value, and with more than one point every entry must be non-null.
        /// </summary>
        private double Max()
        {
            double max = 0;
            if (points.Length > 1)
            {
                max = points[0].Eh;
                for (int i = 1; i < points.Length; i++)
                {
                    if (points[i].Eh > max)
                    {
                        max = points[i].Eh;
                    }
                }
            }

            return max;
        }

        /// <summary>
        /// Mirrors Max with the comparison reversed, including the return of 0 when there is at
        /// most one point.
        /// </summary>
        private double Min()
        {
            double min = 0;
            if (points.Length > 1)
            {
                min = points[0].Eh;
                for (int i = 1; i < points.Length; i++)
                {
                    if (points[i].Eh < min)
                    {
                        min = points[i].Eh;
                    }
                }
            }

            return min;
        }

        /// <summary>
        /// Arithmetic mean of Eh. Only the single-point case checks for null, so with several
        /// points any null entry throws. Example: Eh values 2, 4 and 9 give 15 / 3 = 5.
        /// </summary>
        private double Ave()
        {
            double ave = 0;
            if (points.Length > 1)
            {
                for (int i = 0; i < points.Length; i++)
                {
                    ave = ave + points[i].Eh;
                }

                return ave / points.Length;
            }
            else if (points.Length == 1)
            {
                if (points[0] != null)
                    return points[0].Eh;
                else
                    return 0;
            }

            return 0;
        }


        /// <summary>
        /// One sample: a position and the Eh value that is compared against contour levels.
        /// </summary>
        public class GridPoint3D
        {
            public Vector3 Location;
            /// <summary>
            /// The value being contoured. Crossing tests and interpolation weights use this field,
            /// while Location only supplies positions.
            /// </summary>
            public double Eh;
            public bool IsMax;
            public bool IsMin;
        }



    }



    /// <summary>
    /// Stateless helpers that turn a CalcGrid3D into contour segments and then chain and measure
    /// them.
    /// </summary>
    public class IsoContour3D
    {
        /// <summary>
        /// A polyline stored as an array of vertices. A default Line has null Verticies, which
        /// TryJoin checks for.
        /// </summary>
        public struct Line
        {
            public Vector3[] Verticies;

            /// <summary>
            /// Copies the list into a fresh array, so later changes to the list do not reach the
            /// line.
            /// </summary>
            public Line(IList<Vector3> pts)
            {
                Verticies = pts.ToArray();
            }
        }

        /// <summary>
        /// All segments for one contour level, kept in the order the grid walk found them.
        /// </summary>
        public struct ContourLine
        {
            public Line[] Lines;
        }

        /// <summary>
        /// Returns one ContourLine per entry in Contours, at the same index. Each level is
        /// processed independently over the whole grid, so the cost is the number of levels times
        /// the number of cells.
        /// </summary>
        public static IsoContour3D.ContourLine[] ContourLineHorizontal(CalcGrid3D Grid, double[] Contours)
        {
            ContourLine[] cLines = new ContourLine[Contours.Length];

            for (int i = 0; i < Contours.Length; i++)
            {
                List<Line> segments = new List<Line>();
                double isov = Contours[i];

                // The loops stop one short of Columns and Rows because each cell uses the next
                // column and row. A grid with a single column or row has no cells and yields empty
                // Lines for every level.
                for (int col = 0; col < Grid.Columns - 1; col++)
                {
                    for (int row = 0; row < Grid.Rows - 1; row++)
                    {
                        int[] indices = new int[4];
                        // Corners follow the TopLeft, BottomLeft, BottomRight, TopRight order that
                        // HitCount and AddSegment expect, with row+1 treated as the top. Example:
                        // Rows = 3, col = 1, row = 0 gives indices 4, 3, 6, 7.
                        indices[0] = col * Grid.Rows + row + 1;
                        indices[1] = col * Grid.Rows + row;
                        indices[2] = (col + 1) * Grid.Rows + row;
                        indices[3] = (col + 1) * Grid.Rows + row + 1;

                        int hitCount = HitCount(Grid.points[indices[0]], Grid.points[indices[1]],
                            Grid.points[indices[2]], Grid.points[indices[3]], isov);

                        if (hitCount <= 1 && hitCount > 0)
                        {
                            segments.Add(AddSegment(Grid.points[indices[0]], Grid.points[indices[1]],
                            Grid.points[indices[2]], Grid.points[indices[3]], isov));
                        }
                        else if (hitCount >= 2)
                        {
                            // A cell with two or more crossings is split into four quarters. A
                            // quarter with one or two crossings yields a segment, and one with
                            // more is split again, to at most three levels of splitting.
                            CalcGrid3D.GridPoint3D[][] points = Create4SubCellsHorizontal(Grid.points[indices[0]], Grid.points[indices[1]],
                            Grid.points[indices[2]], Grid.points[indices[3]], isov);

                            for (int j = 0; j < 4; j++)
                            {
                                if (HitCount(points[j][0], points[j][1], points[j][2], points[j][3], isov) <= 2 &&
                                    HitCount(points[j][0], points[j][1], points[j][2], points[j][3], isov) > 0)
                                {
                                    segments.Add(AddSegment(points[j][0], points[j][1], points[j][2], points[j][3], isov));
                                }
                                else if(HitCount(points[j][0], points[j][1], points[j][2], points[j][3], isov) > 2)
                                {
                                    // Second level: a quarter whose four edges are all crossed, as
                                    // at a saddle, is quartered again.
                                    CalcGrid3D.GridPoint3D[][] sub = Create4SubCellsHorizontal(points[j][0], points[j][1], points[j][2], points[j][3], isov);
                                    for (int k = 0; k < 4; k++)
                                    {
                                        int sohitCount = HitCount(sub[k][0], sub[k][1], sub[k][2], sub[k][3], isov);
                                        if (sohitCount > 0 && sohitCount <= 2)
                                        {
                                            segments.Add(AddSegment(sub[k][0], sub[k][1], sub[k][2], sub[k][3], isov));
                                        }
                                        else if(sohitCount > 2)
                                        {
                                            CalcGrid3D.GridPoint3D[][] tsub = Create4SubCellsHorizontal(sub[k][0], sub[k][1], sub[k][2], sub[k][3], isov);
                                            for (int l = 0; l < 4; l++)
                                            {
                                                int tstohitCount = HitCount(tsub[l][0], tsub[l][1], tsub[l][2], tsub[l][3], isov);
                                                if (tstohitCount > 0 && tstohitCount <= 2)
                                                {
                                                    segments.Add(AddSegment(tsub[l][0], tsub[l][1], tsub[l][2], tsub[l][3], isov));
                                                }
                                                else if (tstohitCount > 2)
                                                {
                                                    // At the third level no further split is made, so a
                                                    // quarter with four crossings still gets a single
                                                    // segment from AddSegment.
                                                    segments.Add(AddSegment(tsub[l][0], tsub[l][1], tsub[l][2], tsub[l][3], isov));
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }



                // Segments stay as unjoined two-point lines here, and joining is left to JoinLines
                // or JoinLinesRecursive.
                Line[] temp = segments.ToArray();
                cLines[i].Lines = new Line[temp.Length];
                for (int j = 0; j < temp.Length; j++)
                {
                    cLines[i].Lines[j] = temp[j];
                }
            }

            return cLines;
        }


        /// <summary>
        /// Splits a cell into four quarters, each returned in the same TopLeft, BottomLeft,
        /// BottomRight, TopRight order so it can be passed back into HitCount, AddSegment or this
        /// method. New edge points take the mean Eh of their two corners, and the centre takes a
        /// bilinear blend of all four.
        /// </summary>
        internal static CalcGrid3D.GridPoint3D[][] Create4SubCellsHorizontal(CalcGrid3D.GridPoint3D TopLeft, CalcGrid3D.GridPoint3D BottomLeft, CalcGrid3D.GridPoint3D BottomRight, CalcGrid3D.GridPoint3D TopRight, double IsoValue)
        {
            CalcGrid3D.GridPoint3D[][] subGrid = new CalcGrid3D.GridPoint3D[4][];

            // mid[0] is the left edge midpoint, mid[1] the bottom, mid[2] the right and mid[3] the
            // top.
            Vector3[] mid = CreateMidPointLocations(TopLeft, BottomLeft, BottomRight, TopRight);
            // The centre point takes its X from the bottom edge midpoint and its Y and Z from the
            // left edge midpoint.
            CalcGrid3D.GridPoint3D organizingGridPoint = new CalcGrid3D.GridPoint3D();
            organizingGridPoint.Location.X = mid[1].X;
            organizingGridPoint.Location.Y = mid[0].Y;
            organizingGridPoint.Location.Z = mid[0].Z;


            // These are fractions of the way from TopLeft to BottomRight. When TopLeft.X equals
            // BottomLeft.X and BottomRight.Y equals BottomLeft.Y, both fractions are 0.5 and every
            // corner weight is 0.25, so corners with Eh 0, 10, 20 and 30 give a centre of 15. A
            // cell with no extent along X or Y divides zero by zero, and the centre Eh becomes
            // NaN.
            double xMultiplier = (mid[1].X - TopLeft.Location.X) / (BottomRight.Location.X - TopLeft.Location.X);
            double yMultiplier = (mid[0].Y - TopLeft.Location.Y) / (BottomRight.Location.Y - TopLeft.Location.Y);
            double interpolateValue = TopLeft.Eh * (1 - xMultiplier) * (1 - yMultiplier) + TopRight.Eh * xMultiplier * (1 - yMultiplier) +
                BottomLeft.Eh * (1 - xMultiplier) * yMultiplier + BottomRight.Eh * xMultiplier * yMultiplier;
            organizingGridPoint.Eh = interpolateValue;

            // The top and bottom midpoints reuse the centre X and keep their own edge's Y and Z.
            // The left and right midpoints keep their own edge's X.
            CalcGrid3D.GridPoint3D top = new CalcGrid3D.GridPoint3D();
            top.Location = new Vector3(organizingGridPoint.Location.X, TopLeft.Location.Y, TopLeft.Location.Z);
            top.Eh = (TopLeft.Eh + TopRight.Eh) / 2;

            CalcGrid3D.GridPoint3D bottom = new CalcGrid3D.GridPoint3D();
            bottom.Location = new Vector3(organizingGridPoint.Location.X, BottomLeft.Location.Y, BottomLeft.Location.Z);
            bottom.Eh = (BottomRight.Eh + BottomLeft.Eh) / 2;

            CalcGrid3D.GridPoint3D left = new CalcGrid3D.GridPoint3D();
            left.Location = new Vector3(TopLeft.Location.X, organizingGridPoint.Location.Y, organizingGridPoint.Location.Z);
            left.Eh = (TopLeft.Eh + BottomLeft.Eh) / 2;

            CalcGrid3D.GridPoint3D right = new CalcGrid3D.GridPoint3D();
            right.Location = new Vector3(TopRight.Location.X, organizingGridPoint.Location.Y, organizingGridPoint.Location.Z);
            right.Eh = (BottomRight.Eh + TopRight.Eh) / 2;

            // subGrid[0] is the top-left quarter, [1] the bottom-left, [2] the bottom-right and
            // [3] the top-right. The original corner objects are shared by reference, not copied.
            subGrid[0] = new CalcGrid3D.GridPoint3D[] { TopLeft, left, organizingGridPoint, top };
            subGrid[1] = new CalcGrid3D.GridPoint3D[] { left, BottomLeft, bottom, organizingGridPoint };
            subGrid[2] = new CalcGrid3D.GridPoint3D[] { organizingGridPoint, bottom, BottomRight, right };
            subGrid[3] = new CalcGrid3D.GridPoint3D[] { top, organizingGridPoint, right, TopRight };

            return subGrid;
        }

        /// <summary>
        /// Counts the cell edges the level crosses, walking TopLeft, BottomLeft, BottomRight,
        /// TopRight and back to TopLeft. An edge counts when one end has Eh at or below IsoValue
        /// and the other is above it, so a corner exactly on the level is treated as below. Around
        /// the closed loop these changes come in pairs, so the result is 0, 2 or 4.
        /// </summary>
        internal static int HitCount(CalcGrid3D.GridPoint3D TopLeft, CalcGrid3D.GridPoint3D BottomLeft, CalcGrid3D.GridPoint3D BottomRight, CalcGrid3D.GridPoint3D TopRight, double IsoValue)
        {
            int hitCount = 0;
            // Example: TopLeft Eh 5, BottomLeft Eh 15 and IsoValue 10 match the first clause.
            // IsoValue 15 does not match, because 15 is not below 15.
            if ((IsoValue >= TopLeft.Eh && IsoValue < BottomLeft.Eh) || (IsoValue < TopLeft.Eh && IsoValue >= BottomLeft.Eh))
            {
                hitCount++;
            }

            if ((IsoValue >= BottomLeft.Eh && IsoValue < BottomRight.Eh) || (IsoValue < BottomLeft.Eh && IsoValue >= BottomRight.Eh))
            {
                hitCount++;
            }

            if ((IsoValue >= BottomRight.Eh && IsoValue < TopRight.Eh) || (IsoValue < BottomRight.Eh && IsoValue >= TopRight.Eh))
            {
                hitCount++;
            }

            if ((IsoValue >= TopRight.Eh && IsoValue < TopLeft.Eh) || (IsoValue < TopRight.Eh && IsoValue >= TopLeft.Eh))
            {
                hitCount++;
            }

            return hitCount;
        }

        /// <summary>
        /// Returns the edge midpoints in the order left, bottom, right, top.
        /// Create4SubCellsHorizontal reads only indexes 0 and 1.
        /// </summary>
        internal static Vector3[] CreateMidPointLocations(CalcGrid3D.GridPoint3D TopLeft, CalcGrid3D.GridPoint3D BottomLeft, CalcGrid3D.GridPoint3D BottomRight, CalcGrid3D.GridPoint3D TopRight)
        {
            return new Vector3[]
            {
                new Vector3((TopLeft.Location.X + BottomLeft.Location.X)/2, (TopLeft.Location.Y + BottomLeft.Location.Y)/2, (TopLeft.Location.Z + BottomLeft.Location.Z)/2),
                new Vector3((BottomLeft.Location.X + BottomRight.Location.X)/2, (BottomRight.Location.Y + BottomLeft.Location.Y)/2, (BottomRight.Location.Z + BottomLeft.Location.Z)/2),
                new Vector3((TopRight.Location.X + BottomRight.Location.X)/2, (TopRight.Location.Y + BottomLeft.Location.Y)/2, (TopRight.Location.Z + BottomLeft.Location.Z)/2),
                new Vector3((TopRight.Location.X + TopLeft.Location.X)/2, (TopRight.Location.Y + TopLeft.Location.Y)/2, (TopRight.Location.Z + TopLeft.Location.Z)/2),
            };

        }

        /// <summary>
        /// Builds one segment from the first crossed edge in the order pt0-pt1, pt1-pt2, pt2-pt3,
        /// pt3-pt0 and the next crossed edge after it. It uses the same crossing test as HitCount.
        /// With four crossings it pairs pt0-pt1 with pt1-pt2 and ignores the other two edges.
        /// </summary>
        internal static Line AddSegment(CalcGrid3D.GridPoint3D pt0, CalcGrid3D.GridPoint3D pt1, CalcGrid3D.GridPoint3D pt2, CalcGrid3D.GridPoint3D pt3, double IsoValue)
        {
            Vector3 firstPt = new Vector3(0, 0, 0);
            Vector3 secondPt = new Vector3(0, 0, 0);

            if ((IsoValue >= pt0.Eh && IsoValue < pt1.Eh) || (IsoValue < pt0.Eh && IsoValue >= pt1.Eh))
            {
                firstPt = LerpPtsValue(pt0, pt1, IsoValue);

                if ((IsoValue >= pt1.Eh && IsoValue < pt2.Eh) || (IsoValue < pt1.Eh && IsoValue >= pt2.Eh))
                {
                    secondPt = LerpPtsValue(pt1, pt2, IsoValue);
                    return LineAdd(firstPt, secondPt);
                }
                else if ((IsoValue >= pt2.Eh && IsoValue < pt3.Eh) || (IsoValue < pt2.Eh && IsoValue >= pt3.Eh))
                {
                    // Argument order does not change the result, because LerpPtsValue gives the
                    // same point whichever end comes first.
                    secondPt = LerpPtsValue(pt3, pt2, IsoValue);
                    return LineAdd(firstPt, secondPt);
                }
                else if ((IsoValue >= pt0.Eh && IsoValue < pt3.Eh) || (IsoValue < pt0.Eh && IsoValue >= pt3.Eh))
                {
                    secondPt = LerpPtsValue(pt0, pt3, IsoValue);
                    return LineAdd(firstPt, secondPt);
                }
            }
            else if ((IsoValue >= pt1.Eh && IsoValue < pt2.Eh) || (IsoValue < pt1.Eh && IsoValue >= pt2.Eh))
            {
                firstPt = LerpPtsValue(pt1, pt2, IsoValue);

                if ((IsoValue >= pt2.Eh && IsoValue < pt3.Eh) || (IsoValue < pt2.Eh && IsoValue >= pt3.Eh))
                {
                    secondPt = LerpPtsValue(pt3, pt2, IsoValue);
                    return LineAdd(firstPt, secondPt);
                }
                else if ((IsoValue >= pt0.Eh && IsoValue < pt3.Eh) || (IsoValue < pt0.Eh && IsoValue >= pt3.Eh))
                {
                    secondPt = LerpPtsValue(pt0, pt3, IsoValue);
                    return LineAdd(firstPt, secondPt);
                }
            }
            else if ((IsoValue >= pt2.Eh && IsoValue < pt3.Eh) || (IsoValue < pt2.Eh && IsoValue >= pt3.Eh))
            {
                // Only pt2-pt3 and pt3-pt0 are left, so the second crossing is taken on pt3-pt0
                // without testing it.
                firstPt = LerpPtsValue(pt3, pt2, IsoValue);
                secondPt = LerpPtsValue(pt0, pt3, IsoValue);
                return LineAdd(firstPt, secondPt);
            }

            // Reached when no crossing was found, in which case both ends remain at (0, 0, 0).
            return LineAdd(firstPt, secondPt);
        }

        /// <summary>
        /// Finds the point between the two locations where Eh would equal IsoValue, assuming Eh
        /// varies linearly along the edge. Example: pt1 Eh 10 at x = 0, pt2 Eh 20 at x = 4 and
        /// IsoValue 12 give a multiplier of 0.8 and x = 0.8.
        /// </summary>
        internal static Vector3 LerpPtsValue(CalcGrid3D.GridPoint3D pt1, CalcGrid3D.GridPoint3D pt2, double IsoValue)
        {
            // AddSegment calls this only on crossed edges, where the two Eh values differ, so the
            // denominator is not zero there.
            double multiplier = (IsoValue - pt2.Eh) / (pt1.Eh - pt2.Eh);

            double x = pt2.Location.X + (pt1.Location.X - pt2.Location.X) * multiplier;
            double y = pt2.Location.Y + (pt1.Location.Y - pt2.Location.Y) * multiplier;
            double z = pt2.Location.Z + (pt1.Location.Z - pt2.Location.Z) * multiplier;
            return new Vector3(x, y, z);


        }

        /// <summary>
        /// Wraps two points as a two-vertex Line.
        /// </summary>
        internal static Line LineAdd(Vector3 pt1, Vector3 pt2)
        {
            Line line = new Line()
            {
                Verticies = new Vector3[]
                {
                    pt1,
                    pt2
                }
            };
            return line;
        }

        /// <summary>
        /// Repeats JoinLines until a pass stops reducing the count. One pass joins each line at
        /// most once, so a chain of four segments A-B-C-D goes to 2 lines, then 1, and a third pass
        /// confirms there is no change.
        /// </summary>
        public static Line[] JoinLinesRecursive(Line[] Lines)
        {
            int totalLines = Lines.Length;

            do
            {
                totalLines = Lines.Length;
                Lines = JoinLines(Lines);
            }
            while (totalLines > Lines.Length);

            return Lines;
        }

        /// <summary>
        /// A single joining pass. It takes lines in order, merges each with the first remaining
        /// line that shares an endpoint, and emits the merged line without trying to extend it
        /// again in this pass.
        /// </summary>
        public static Line[] JoinLines(Line[] Lines)
        {
            List<Line> joined = new List<Line>();
            List<Line> unjoined = new List<Line>();
            unjoined.AddRange(Lines);

            while (unjoined.Count > 0)
            {
                Line u = unjoined[0];
                unjoined.RemoveAt(0);

                Line match;
                bool foundMatch = false;
                if (TryJoin(u, ref unjoined, out match))
                {
                    foundMatch = true;
                    u = match;
                    joined.Add(match);
                }

                if (!foundMatch)
                {
                    joined.Add(u);
                }
            }

            return joined.ToArray();
        }

        /// <summary>
        /// Searches unjoined for a line touching either end of segment within Equal3d's tolerance.
        /// It removes the first hit from unjoined and returns the two concatenated so the shared
        /// ends meet, reversing segment where needed. Segments with null or fewer than two vertices
        /// never join.
        /// </summary>
        static bool TryJoin(Line segment, ref List<Line> unjoined, out Line match)
        {
            if (segment.Verticies != null && segment.Verticies.Length > 1)
            {
                Vector3 start = segment.Verticies[0];
                Vector3 end = segment.Verticies[segment.Verticies.Length - 1];

                foreach (Line c in unjoined)
                {
                    if (MatchStart(start, c))
                    {
                        List<Vector3> pts = new List<Vector3>();
                        // Start meets start, so segment is reversed to make its start the junction
                        // with the start of c.
                        pts.AddRange(segment.Verticies.Reverse());
                        pts.AddRange(c.Verticies);
                        pts.Distinct();
                        // The enumerator is not advanced after this removal, because the method
                        // returns at once. Continuing the loop after removing an item would throw.
                        unjoined.Remove(c);
                        match = new Line(pts);
                        return true;
                    }
                    else if (MatchEnd(start, c))
                    {
                        List<Vector3> pts = new List<Vector3>();
                        pts.AddRange(c.Verticies);
                        pts.AddRange(segment.Verticies);
                        pts.Distinct();
                        unjoined.Remove(c);
                        match = new Line(pts);
                        return true;
                    }
                    else if (MatchStart(end, c))
                    {
                        List<Vector3> pts = new List<Vector3>();
                        pts.AddRange(segment.Verticies);
                        pts.AddRange(c.Verticies);
                        pts.Distinct();
                        unjoined.Remove(c);
                        match = new Line(pts);
                        return true;
                    }
                    else if (MatchEnd(end, c))
                    {
                        List<Vector3> pts = new List<Vector3>();
                        pts.AddRange(c.Verticies);
                        pts.AddRange(segment.Verticies.Reverse());
                        pts.Distinct();
                        unjoined.Remove(c);
                        match = new Line(pts);
                        return true;
                    }
                }
            }

            // With no match, an empty Line is returned through out and unjoined is unchanged.
            match = new Line(new Vector3[] { });
            return false;
        }

        /// <summary>
        /// Both helpers index into segment.Verticies, so every line in unjoined must have at least
        /// one vertex.
        /// </summary>
        static bool MatchStart(Vector3 pt, Line segment)
        {
            return Equal3d(segment.Verticies[0], pt);
        }

        static bool MatchEnd(Vector3 pt, Line segment)
        {
            return Equal3d(segment.Verticies[segment.Verticies.Length - 1], pt);
        }

        /// <summary>
        /// Per-axis box test with inclusive bounds. For example, (0, 0, 0) and (0.004, 0.009, 0)
        /// count as equal, while (0.02, 0, 0) does not.
        /// </summary>
        static bool Equal3d(Vector3 v1, Vector3 v2)
        {
            double tolerance = 0.01;
            if( (System.Math.Abs(v1.X - v2.X) <= tolerance) && (System.Math.Abs(v1.Y - v2.Y) <= tolerance) && (System.Math.Abs(v1.Z - v2.Z) <= tolerance))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accumulates Vector3.CrossProduct over each pair of consecutive edge vectors and returns
        /// half the Magnitude of the sum. With fewer than three vertices the loop does not run and
        /// the sum stays at its default.
        /// </summary>
        static double ContourLineEnclosedArea(Line line)
        {
            Vector3 sum = default(Vector3);
            if (line.Verticies.Length > 2)
            {
                Vector3 a = line.Verticies[1] - line.Verticies[0];
                for (int i = 1; i < line.Verticies.Length - 1; i++)
                {
                    Vector3 ta = a;
                    a = line.Verticies[i + 1] - line.Verticies[i];
                    sum += Vector3.CrossProduct(ta, a);
                }
            }

            return sum.Magnitude / 2;
        }

        /// <summary>
        /// Signed area of the polyline's outline projected onto the XY plane, computed from a fan
        /// of triangles around the first vertex. Z is ignored, the last vertex need not repeat the
        /// first, and counter-clockwise order in X and Y gives a positive result.
        /// </summary>
        static double ContourLineSimpleArea(Line line)
        {
            double sum = 0;
            if (line.Verticies.Length > 2)
            {
                Vector3 vert0 = line.Verticies[0];
                for (int i = 1; i < line.Verticies.Length - 1; i++)
                {
                    Vector3 a = line.Verticies[i];
                    Vector3 b = line.Verticies[i + 1];

                    // Each term is twice the signed area of triangle (vert0, a, b). Example: the
                    // unit square (0,0), (1,0), (1,1), (0,1) gives 1 for each of its two
                    // triangles, so 2 / 2 = 1.
                    sum += vert0.X * (a.Y - b.Y) + a.X * (b.Y - vert0.Y) + b.X * (vert0.Y - a.Y);
                }
            }

            return sum / 2;
        }

    }
}
