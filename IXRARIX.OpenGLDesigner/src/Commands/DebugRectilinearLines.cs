/*
 * Draws each connection in this drawing's connection tree as an axis-aligned wire path between the
 * two products' basepoints, cut into colored cable pieces of fixed stock lengths. Execute clears
 * the preview, then DrawRectilinearLines rebuilds the length-to-color map and walks the tree. Each
 * parent/child pair is routed by GetPoints and cut by SplitLineToLengths, and the pieces collect
 * in wires until they are added to the scene in one call. The offsets dictionary counts the wires
 * already drawn at each basepoint, so later wires starting there are shifted aside. When the last
 * cable is longer than the path it covers, the leftover is shown as a circle at the path's end.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class DebugRectilinearLines : baseOpenGLCommand
    {
        #region Fields

        //different colors for different lengths
        public static double[] CableLengths = new double[] { 5, 15, 20, 30, 50 };
        /// <summary>
        /// The cable lengths above must stay in ascending order, because NearestLength relies on
        /// that to pick the smallest length that fits; these colors pair with them by index, so
        /// there must be at least as many colors as lengths.
        /// </summary>
        public static System.Drawing.Color[] Colors = new[] { System.Drawing.Color.Red, System.Drawing.Color.Blue, System.Drawing.Color.Yellow, System.Drawing.Color.Green, System.Drawing.Color.Purple };

        /// <summary>
        /// Used only when minimizeExcess is on: a chosen length above 1.33 times the remaining
        /// distance is swapped for the next shorter stock length.
        /// </summary>
        private double ExcessivePercentage = 1.33;
        private bool showExcess = true;
        /// <summary>
        /// Leftover cable longer than this is drawn as a circle; smaller leftovers are not shown.
        /// </summary>
        private double ExcessViewTrigger = 2;
        private bool minimizeExcess = false;

        private List<Entity> wires = new List<Entity>();
        /// <summary>
        /// Number of wires already drawn at each basepoint; GetOffsetPosition shifts a wire's start
        /// by 0.25 per earlier wire so that parallel wires do not overlap.
        /// </summary>
        private Dictionary<Vector3, int> offsets = new Dictionary<Vector3, int>();

        /// <summary>
        /// Map from stock length to color, rebuilt by SetUpColors at the start of each run and read
        /// by SplitLineToLengths.
        /// </summary>
        public static Dictionary<double, System.Drawing.Color> CableColors = null;

        #endregion

        #region Constructors

        public DebugRectilinearLines(OpenGLDesigner designer) : base(designer)
        {
            _id = 33;
            _name = "DebugRectilinearLines";
            _shortcutKey = "tl";
            StatusBarName = "CONDUIT";
        }

        #endregion

        #region Methods

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd(); //Clear any temporary visual artifacts in the 3D view shown during the command.

            DrawRectilinearLines();

            // All wire and circle entities go into the scene together, after the whole tree has
            // been walked.
            OGdesigner.SceneAdd(wires.ToArray(), true);
            OGdesigner.Draw();

            RaiseCommandStatusChanged(StatusTypes.Finish,
                string.Format("{0} - Cleared All Ents and Products", StatusBarName));
            return true;
        }

        private void DrawRectilinearLines()
        {
            SetUpColors();

            foreach (var val in Project.Project.Instance.Connections.ConnectionTree)
            {
                RecursiveWorker(val);
            }
        }

        private void RecursiveWorker(ConnectionNode node)
        {
            // The recursion continues into every child even when the pair is skipped, so deeper
            // pairs on this drawing are still drawn below a node that belongs to another drawing.
            foreach (var child in node.Children)
            {
                // A wire is drawn only when both ends of the pair are on this designer's drawing.
                if (child.DrawingID == designer.DesignerID && node.DrawingID == designer.DesignerID)
                {
                    DrawRectilinearWire(node.Product, child.Product);
                }
                RecursiveWorker(child);
            }
        }

        private void DrawRectilinearWire(ProductInsert a, ProductInsert b)
        {
            if (a != null && b != null)
            {
                // Entries start at zero so the first wire at a basepoint is not shifted.
                if (!offsets.ContainsKey(a.Basepoint))
                {
                    offsets[a.Basepoint] = 0;
                }
                if (!offsets.ContainsKey(b.Basepoint))
                {
                    offsets[b.Basepoint] = 0;
                }

                // Only the straight and L-shaped routes are used here, since midPointJog is passed
                // as false.
                SplitLineToLengths(GetPoints(a.Basepoint, b.Basepoint, false), CableLengths);

                // Counts are raised after drawing, so the next wire touching either basepoint is
                // offset one step further.
                offsets[a.Basepoint]++;
                offsets[b.Basepoint]++;
            }
        }

        private Vector3[] GetPoints(Vector3 a, Vector3 b, bool midPointJog)
        {
            // Only the start point is shifted; the end stays on b's basepoint.
            a = GetOffsetPosition(a);

            bool isVert = false;

            Vector3 normal = a - b;
            normal.Normalize();

            // The first leg follows the axis with the larger difference: for a=(0,0) and b=(3,10)
            // the Y component dominates, giving (0,0) to (0,10) to (3,10).
            if (Math.Abs(normal.Y) > Math.Abs(normal.X))
            {
                isVert = true;
            }

            //straight
            if (a.X == b.X || a.Y == b.Y)
            {
                // Exact equality in X or Y, checked after the offset shift, means a single segment
                // already runs along one axis.
                return new Vector3[] { a, b };
            }
            else
            {
                //standard L shape
                if (!midPointJog)
                {
                    if (isVert)
                    {
                        return new Vector3[] { a, new Vector3(a.X, b.Y, a.Z), b };
                    }
                    return new Vector3[] { a, new Vector3(b.X, a.Y, a.Z), b };
                }
                else //Z shape
                {
                    // The Z route jogs halfway between a and b: when the vertical difference
                    // dominates, it crosses horizontally to the midpoint's X, runs vertically
                    // there, then crosses to b; otherwise it does the same with X and Y swapped.
                    var offset = VisualMath.MidPointOfLine(a, b);

                    if (isVert)
                    {
                        return new Vector3[] { a, new Vector3(offset.X, a.Y, a.Z), new Vector3(offset.X, b.Y, b.Z), b };
                    }
                    return new Vector3[] { a, new Vector3(a.X, offset.Y, a.Z), new Vector3(b.X, offset.Y, b.Z), b };
                }
            }
        }

        private Vector3 GetOffsetPosition(Vector3 position)
        {
            if (offsets.ContainsKey(position))
            {
                // Example: with two earlier wires at this point the shift is 0.5, which moves the
                // start to (X+0.5, Y-0.5) at the same Z.
                var offset = 0.25 * offsets[position];
                return new Vector3(position.X + offset, position.Y - offset, position.Z);
            }

            return position;
        }

        private void DrawLine(Vector3[] pts, System.Drawing.Color color)
        {
            LineStyle style = new LineStyle(3, LineStyle.openGLStyles.SOLID);

            wires.Add(designer.EntManager.CreateLine(pts, color, style));
        }

        private void DrawCircle(Vector3 top, double radius, System.Drawing.Color color)
        {
            LineStyle style = new LineStyle(3, LineStyle.openGLStyles.SOLID);

            // The center sits one radius below the given point, so the circle's top touches that
            // point; its Z is always 0.
            wires.Add(designer.EntManager.CreateArc(new Vector3(top.X, top.Y - radius, 0), radius, 0, 360, color, style));
        }

        private void SplitLineToLengths(Vector3[] pts, double[] lengths)
        {
            if (lengths.Length == 0)
            {
                //exit function if no lengths sent.
                return;
            }

            // totalDistance counts down by each chosen stock length and ends at zero or below; a
            // negative value is the cable left over after the last piece.
            double totalDistance = Length(pts);
            List<Vector3> newSplitPoints = new List<Vector3>();
            newSplitPoints.AddRange(pts);

            var newColor = System.Drawing.Color.White;

            while (totalDistance > 0)
            {
                // Trace: a path 120 long gets pieces of 50, 50 and 20 with nothing left over; a
                // path 37 long gets one 50 piece covering all of it, with 13 left over.
                double neededLengths = NearestLength(totalDistance, lengths);

                // When the rest of the path fits in the chosen cable, the whole remainder is drawn
                // as one piece, and totalDistance then drops to zero or below, ending the loop.
                if (Length(newSplitPoints.ToArray()) <= neededLengths)
                {
                    newColor = CableColors[neededLengths];
                    DrawLine(newSplitPoints.ToArray(), CableColors[neededLengths]);
                }
                else
                {
                    var newlinePoint = SubLineOfLengthX(newSplitPoints.ToArray(), neededLengths);

                    //draw newlinePoint in the style for wire for the provided length
                    DrawLine(newlinePoint.ToArray(), CableColors[neededLengths]);
                    newColor = CableColors[neededLengths];
                    //remove the points we just added
                    for (int i = 0; i < newlinePoint.Length - 1; i++)
                    {
                        // Dropping every returned point except the cut point, and then putting the
                        // cut point first, makes the remaining path start where this piece ended.
                        newSplitPoints.Remove(newlinePoint[i]);
                    }

                    //add this last newLinePoint to the new array of points
                    newSplitPoints.Insert(0, newlinePoint.ToList().Last());
                }

                totalDistance = totalDistance - neededLengths;
            }

            // Example: 13 left over gives a circle of radius 13/(2π), about 2.07, drawn in the
            // last piece's color at the path's end.
            if (showExcess && Math.Abs(totalDistance) > ExcessViewTrigger)
            {
                //C = 2πR
                //C/2π = R
                var radius = Math.Abs(totalDistance) / (Math.PI * 2);
                DrawCircle(pts.Last(), radius, newColor);
            }
        }

        private static double Length(Vector3[] pts)
        {
            double ret = 0.0;

            // Repeated consecutive points add nothing; fewer than two points give 0.
            for (int i = 0; i < pts.Length - 1; i++)
            {
                if (pts[i] != pts[i + 1])
                {
                    ret += Vector3.Distance(pts[i], pts[i + 1]);
                }
            }

            return ret;
        }

        /// <summary>
        /// Walks the segments adding up their lengths, and once a segment would pass desiredLength
        /// it adds the point distFrom along that segment and stops. Example: (0,0),(10,0),(10,10)
        /// with 15 gives (0,0),(10,0),(10,5). The caller uses it only when the path is longer than
        /// desiredLength, so the cut point is reached.
        /// </summary>
        private static Vector3[] SubLineOfLengthX(Vector3[] pts, double desiredLength)
        {

            double totalLength = 0.0;
            List<Vector3> retPts = new List<Vector3>();

            for (int i = 0; i < pts.Length - 1; i++)
            {
                if (pts[i] != pts[i + 1])
                {
                    retPts.Add(pts[i]);

                    var pt1 = pts[i];
                    var pt2 = pts[i + 1];
                    var dist = Vector3.Distance(pt1, pt2);

                    if (dist + totalLength > desiredLength)
                    {
                        //this point's new lenth will be desiredLength - totalLength, so we need a point totalLengthPoint away from pt1 between pt1 and pt2
                        Vector3 normal = pt2 - pt1;
                        normal.Normalize();
                        var distFrom = desiredLength - totalLength;
                        retPts.Add(new Vector3(normal.X * distFrom, normal.Y * distFrom, normal.Z * distFrom) + pt1);
                        break;
                    }
                    totalLength += dist;
                }
            }

            return retPts.ToArray();
        }

        /// <summary>
        /// Returns the first allowed length not below val, or the last one when val exceeds them
        /// all; a negative val gives 0. Example: val 37 passes 5, 15, 20 and 30 and stops at 50.
        /// </summary>
        private double NearestLength(double val, double[] allowedLengths)
        {
            double ret = 0;

            if (val < 0)
            {
                return ret;
            }

            int count = 0;
            foreach (var item in allowedLengths)
            {
                if (val > item)
                {
                    ret = item;
                }
                else if (val <= item)
                {
                    ret = item;
                    break;
                }

                count++;
            }

            // With minimizeExcess on, val 6 first picks 15, and since 15 > 1.33 × 6 = 7.98 it
            // falls back to 5. When the first length was chosen, count is 0 and no fallback
            // happens.
            if (minimizeExcess && ret > ExcessivePercentage * val && count - 1 >= 0)
            {
                ret = allowedLengths[count - 1];
            }

            return ret;
        }

        private static void SetUpColors()
        {
            new BaseViewModifier(null);
            // A fresh dictionary is built on each run; a duplicate length in CableLengths would
            // keep the later color.
            CableColors = new Dictionary<double, System.Drawing.Color>();

            for (int i = 0; i < CableLengths.Length; i++)
            {
                CableColors[CableLengths[i]] = Colors[i];
            }
        }
        #endregion
    }
}
