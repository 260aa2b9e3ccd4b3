/*
 * Draws a curve as a chain of cubic Bézier segments and keeps it in two forms: Knots with two
 * ControlPoints handles per segment, and CombinedKnotsCps with four points per segment in the
 * order knot, handle, handle, knot. Most editing methods change Knots or ControlPoints and then
 * call CreateCombinedKnotsCps. That call rebuilds the combined array, regenerates smooth handles
 * through a tridiagonal solve when needed, and then applies ShapeScale. Evaluation and length
 * measurement read only the combined array. Move, Mirror and Rotate transform all three arrays in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using IXRARIX.BaseDesigner.Information;

using ProtoBuf;

namespace IXRARIX.BaseDesigner.Drawing
{
    using Project = IXRARIX.Project;
    [DisplayName("Spline")]
	public class Spline : Shape, IConnectable
    {
        /// <summary>
        /// Points the curve passes through, in drawing order; segment i runs from Knots[i] to
        /// Knots[i + 1].
        /// </summary>
        public Vector3[] Knots;
        public double Tension;
        /// <summary>
        /// Two handles per segment: ControlPoints[2i] follows Knots[i] and ControlPoints[2i + 1]
        /// precedes Knots[i + 1], so a consistent spline has 2 * (Knots.Length - 1) entries.
        /// </summary>
        public Vector3[] ControlPoints;
        public bool Closed;
        /// <summary>
        /// Four points per segment; with three knots it holds eight points and the middle knot
        /// appears at positions 3 and 4. Unlike the other two arrays it carries ShapeScale.
        /// </summary>
        public Vector3[] CombinedKnotsCps;

        public Spline(int id) : base(id)
        {
            Tension = 0.5;
            Closed = false;
        }

        /// <summary>
        /// Splits a combined array back into knots and handles, and its length must be a multiple
        /// of four. For eight points the knots come from positions 0, 3 and 7 and the handles from
        /// 1, 2, 5 and 6, while position 4 is not read.
        /// </summary>
        public Spline(int id, Vector3[] CombinedKnotandControlPoints) : base(id)
        {
            CombinedKnotsCps = CombinedKnotandControlPoints;
            List<Vector3> KnotsList = new List<Vector3>();
            List<Vector3> ControlPointsList = new List<Vector3>();
            for (int i = 0; i < CombinedKnotsCps.Length; i += 4)
            {
                if(i == 0)
                    KnotsList.Add(CombinedKnotsCps[i]);
                ControlPointsList.Add(CombinedKnotsCps[i + 1]);
                ControlPointsList.Add(CombinedKnotsCps[i + 2]);
                KnotsList.Add(CombinedKnotsCps[i + 3]);
            }
            Knots = KnotsList.ToArray();
            ControlPoints = ControlPointsList.ToArray();
        }

        private Spline() { }

		[Browsable(true), ReadOnly(true), Category("DEBUG")]
		public Int32 ConnectionID { get; set; }
		public LineCap StartCap { get; set; }
        public LineCap EndCap { get; set; }
        /// <summary>
        /// No constructor here assigns Breaks, so it is null until set.
        /// </summary>
        public List<LineBreak> Breaks { get; set; }

		/// <summary>
		/// Returns the two handles of a single bowed segment, computed in the XY plane: the chord
		/// is scaled by 0.75 about its midpoint and pushed sideways along the left-hand
		/// perpendicular. Example: start (0,0), end (8,0), dynamic, no product: length 8, points
		/// (1,0) and (7,0), bow 8 / 4 = 2, result (1,2) and (7,2).
		/// </summary>
		public static Vector3[] CPsForWireArc(Vector3 start, Vector3 end, IXRARIX.BaseDesigner.Information.Product wireProd, bool dynamic, double curveHeight)
        {
			Vector3 dir = end - start;
            dir.Z = 0;
            double height = dir.Magnitude;
            // A zero-length chord leaves dir zero, so perp is zero and the points get no sideways
            // offset.
            if (height > 0)
                dir.Normalize();
            Vector3 perp = new Vector3(-dir.Y, dir.X, 0);

            Polyline p = new Polyline(-1, new Vector3[] { start, end });
            for (int i = 0; i < p.Vertices.Length; i++)
                p.Vertices[i].Z = 0;
            Vector3 center = p.Vertices[0] + (dir * height) / 2.0;
            p.Scale(center, 0.75, 0.75);
            // With dynamic the bow is a quarter of the chord length, otherwise curveHeight; either
            // is multiplied by the wire modifier, which is 1 when wireProd is null.
            double bowHeight = (dynamic ? height / 4f : curveHeight ) * WireArcHeightModifier(wireProd?.GetConnectionWire());
            p.Move(perp * bowHeight);

            return p.Vertices;
        }

		/// <summary>
		/// Lowers the bow by 0.075 per unit of the enum's numeric value: a value of 2 gives 0.85,
		/// and no value gives 1.0. A value of 14 or more gives a negative factor, which puts the
		/// bow on the opposite side.
		/// </summary>
		public static double WireArcHeightModifier(Products.WireConnectionRule.ConnectionWire? wire)
		{
			if (!wire.HasValue) return 1.0;
			return 1.0 - (int)wire.Value * 0.075;
		}

		/// <summary>
		/// Does nothing with fewer than two knots. When there are at least two handles they are
		/// used as given, two per segment, so ControlPoints then needs 2 * (Knots.Length - 1)
		/// entries. Setting ControlPoints to null or to fewer than two entries makes the method
		/// regenerate smooth handles instead.
		/// </summary>
		public void CreateCombinedKnotsCps()
        {
            if (Knots.Length > 1)
            {
                if (ControlPoints != null && ControlPoints.Length > 1)
                {
                    if (Knots.Length > 2)
                    {
                        List<Vector3> combinedPoints = new List<Vector3>();

                        int cpIndex = 0;
                        for (int i = 0; i < Knots.Length - 1; i++)
                        {
                            combinedPoints.Add(Knots[i]);
                            combinedPoints.Add(ControlPoints[cpIndex++]);
                            combinedPoints.Add(ControlPoints[cpIndex++]);
                            combinedPoints.Add(Knots[i + 1]);
                        }
                        CombinedKnotsCps = combinedPoints.ToArray();
                    }
                    else
                    {
                        List<Vector3> combinedPoints = new List<Vector3>();
                        combinedPoints.Add(Knots[0]);
                        combinedPoints.Add(ControlPoints[0]);
                        combinedPoints.Add(ControlPoints[1]);
                        combinedPoints.Add(Knots[1]);

                        CombinedKnotsCps = combinedPoints.ToArray();
                    }

                }
                else
                {
                    //Generate Control Points
                    GetControlPointsV3();
                }

                // Scaling runs on a freshly built array each time, so repeated rebuilds do not
                // compound ShapeScale.
                applyScale();
            }
        }

        /// <summary>
        /// Scales only CombinedKnotsCps, so Knots and ControlPoints keep their unscaled values.
        /// Example: Basepoint (1,1), scale 2, point (3,2) becomes (5,3).
        /// </summary>
        private void applyScale()
        {
            if (ShapeScale != 1 && CombinedKnotsCps != null)
            {
                for (int i = 0; i < CombinedKnotsCps.Length; i++)
                {
                    Vector3 temp = CombinedKnotsCps[i] - Basepoint;

                    // Computes Basepoint + (p - Basepoint) * scale, which keeps the point on the
                    // same side of Basepoint as the original.
                    CombinedKnotsCps[i] = temp * ShapeScale + Basepoint;
                }
            }
        }

        /// <summary>
        /// Finds the handle across the same knot as handle cp, or -1. It locates the first equal
        /// point in CombinedKnotsCps and looks at the point before it. A knot there means cp opens
        /// a segment, so its partner is the previous segment's closing handle cp - 1. Otherwise cp
        /// closes a segment and its partner is cp + 1, which can be past the end and is
        /// range-checked by the caller. With three knots, cp 2 pairs with 1 and cp 1 with 2.
        /// </summary>
        private int FindIndexOfMirrorCP(int cp)
        {
            Vector3 cpCoord = ControlPoints[cp];

            int cpIndex = -1;
            for (int i = 0; i < CombinedKnotsCps.Length; i++)
            {
                if(CombinedKnotsCps[i] == cpCoord)
                {
                    cpIndex = i;
                    break;
                }
            }

            // A point that is not found, or is found at position 0, yields -1.
            if(cpIndex > 0)
            {
                if (Knots.Contains(CombinedKnotsCps[cpIndex-1])){
                    // The first control point of the spline has no preceding segment, so it has
                    // no partner and -1 is returned.
                    if (cp == 0)
                    {
                        return -1;
                    }
                    else
                    {
                        return cp - 1;
                    }
                }
                else
                {
                    return cp + 1;
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Calculate two Control points for Spline with 2+ nodes
        /// Taken from http://www.codeproject.com/Articles/31859/Draw-a-Smooth-Curve-through-a-Set-of-2D-Points-wit
        /// </summary>
        private void GetControlPointsV3()
        {
            //Array to contain the nodes for the Spline
            Vector3[] pnV1 = null;

            //Array to contain the "first" of the control points
            Vector3[] pnV2 = null;

            if (Knots == null)
            {
                throw new ArgumentNullException("knots");
            }

            var n = Knots.Length - 1;
            pnV1 = new Vector3[n];
            pnV2 = new Vector3[n];

            if (n < 1)
            {
                throw new ArgumentException("At least two knot points required", "knots");
            }

            // With one segment the first and last rows of the system below would be the same
            // entry, so the handles come from CPsForWireArc instead, with a height of
            // ConvertFeetTo(3, true) from the project units.
            if (n == 1)
            {
                ControlPoints = CPsForWireArc(Knots[0], Knots[1], null, false, Project.Project.Instance.Units.ConvertFeetTo(3, true)).ToArray();
                CombinedKnotsCps = new Vector3[] { Knots[0], ControlPoints[0], ControlPoints[1], Knots[1]};

                return;
            }

            // Calculate first Bezier control points
            // Right hand side vector
            var rhs = new double[n];

            // Set right hand side X values
            for (var i = 1; i < n - 1; ++i)
            {
                // Interior rows come from matching first and second derivatives at each inner
                // knot: P1[i-1] + 4 P1[i] + P1[i+1] = 4 K[i] + 2 K[i+1], where P1 are the first
                // handles.
                rhs[i] = 4 * Knots[i].X + 2 * Knots[i + 1].X;
            }
            // First row, from a zero second derivative at the start: 2 P1[0] + P1[1] = K[0] + 2
            // K[1].
            rhs[0] = Knots[0].X + 2 * Knots[1].X;
            // Last row 2 P1[n-2] + 7 P1[n-1] = 8 K[n-1] + K[n], halved so its off-diagonal is 1
            // and its diagonal 3.5, as GetFirstControlPoints expects.
            rhs[n - 1] = (8 * Knots[n - 1].X + Knots[n].X) / 2.0;
            // Get first control points X-values
            var x = GetFirstControlPoints(rhs);

            // Set right hand side Y values
            for (var i = 1; i < n - 1; ++i)
            {
                rhs[i] = 4 * Knots[i].Y + 2 * Knots[i + 1].Y;
            }
            rhs[0] = Knots[0].Y + 2 * Knots[1].Y;
            rhs[n - 1] = (8 * Knots[n - 1].Y + Knots[n].Y) / 2.0;
            // Get first control points Y-values
            var y = GetFirstControlPoints(rhs);

            // Fill output arrays.
            for (var i = 0; i < n; ++i)
            {
                // First control point
                pnV1[i] = new Vector3(x[i], y[i],0);

                // Second control point
                if (i < n - 1)
                    pnV2[i] = new Vector3(2 * Knots[i + 1].X - x[i + 1],
                        2 * Knots[i + 1].Y - y[i + 1], 0);
                else
                    pnV2[i] = new Vector3((Knots[n].X + x[n - 1]) / 2,
                        (Knots[n].Y + y[n - 1]) / 2, 0);
            }

            // Each second handle mirrors the next first handle across the shared knot, which keeps
            // the tangent continuous, and the last one is the midpoint of the end knot and the
            // last first handle. All handles get Z 0. Example: knots (0,0), (1,1), (2,0) give
            // first handles (1/3, 1/2) and (4/3, 1), and second handles (2/3, 1) and (5/3, 1/2).
            List<Vector3> combinedControlAndPoints = new List<Vector3>();
            List<Vector3> controlPoints = new List<Vector3>();

            //Converts output arrays to a one combined control array
            for (int i = 0; i < Knots.Length - 1; i++)
            {
                combinedControlAndPoints.Add(Knots[i]);
                combinedControlAndPoints.Add(pnV1[i]);
                combinedControlAndPoints.Add(pnV2[i]);

                controlPoints.Add(pnV1[i]);
                controlPoints.Add(pnV2[i]);

                combinedControlAndPoints.Add(Knots[i + 1]);
            }

            ControlPoints = controlPoints.ToArray();
            CombinedKnotsCps = combinedControlAndPoints.ToArray();
        }

        /// <summary>
        /// Solves a tridiagonal system for one of coordinates (x or y)
        /// of first Bezier control points
        /// Adapted from http://www.codeproject.com/Articles/31859/Draw-a-Smooth-Curve-through-a-Set-of-2D-Points-wit
        /// </summary>
        /// <param name="rhs">Right hand side vector</param>
        /// <returns>Solution vector</returns>
        private static double[] GetFirstControlPoints(double[] rhs)
        {
            // Solves the tridiagonal system with ones beside the diagonal and a diagonal of 2,
            // then 4, then 3.5 in the last row. It uses forward elimination, with tmp keeping each
            // row's eliminated upper coefficient, then back substitution. Example: rhs [2, 5]
            // gives x1 = (5 - 1) / 3 = 4/3 and x0 = 1 - 0.5 * 4/3 = 1/3.
            int n = rhs.Length;
            var x = new double[n]; // Solution vector
            var tmp = new double[n]; // Temp workspace

            var b = 2.0;
            x[0] = rhs[0] / b;
            for (var i = 1; i < n; i++) // Decomposition and forward substitution
            {
                tmp[i] = 1 / b;
                b = (i < n - 1 ? 4.0 : 3.5) - tmp[i];
                x[i] = (rhs[i] - x[i - 1]) / b;
            }
            for (int i = 1; i < n; i++)
            {
                x[n - i - 1] -= tmp[n - i] * x[n - i]; // Backsubstitution
            }
            return x;
        }

        /// <summary>
        /// Copies the shape field by field and gives the copy its own three point arrays, so
        /// replacing elements in one does not touch the other. The Breaks list is still shared.
        /// </summary>
        public override Entity DeepCopy()
        {
            Spline p = (Spline)this.MemberwiseClone();

            if (Knots != null)
            {
                p.Knots = (Vector3[])Knots.Clone();
            }
            if (ControlPoints != null)
            {
                p.ControlPoints = (Vector3[])ControlPoints.Clone();
            }
            if (CombinedKnotsCps != null)
            {
                p.CombinedKnotsCps = (Vector3[])CombinedKnotsCps.Clone();
            }
            
            return p;
        }

        /// <summary>
        /// Shifts all three arrays in place so they stay in step without a rebuild; each must be
        /// non-null.
        /// </summary>
        public override void Move(Vector3 distance)
        {
            for (int i = 0; i < Knots.Length; i++)
            {
                Knots[i] += distance;
            }
            for (int i = 0; i < ControlPoints.Length; i++)
            {
                ControlPoints[i] += distance;
            }
            for (int i = 0; i < CombinedKnotsCps.Length; i++)
            {
                CombinedKnotsCps[i] += distance;
            }
        }

        /// <summary>
        /// Like Move, this transforms every array point by point instead of rebuilding, so the
        /// scaled combined points are mirrored as they stand.
        /// </summary>
        public override void Mirror(Vector3 mirrorStart, Vector3 mirrorEnd)
        {
            for (int i = 0; i < Knots.Length; ++i)
            {
                Knots[i] = MirrorPoint(mirrorStart, mirrorEnd, Knots[i]);
            }
            for (int i = 0; i < ControlPoints.Length; ++i)
            {
                ControlPoints[i] = MirrorPoint(mirrorStart, mirrorEnd, ControlPoints[i]);
            }
            for (int i = 0; i < CombinedKnotsCps.Length; ++i)
            {
                CombinedKnotsCps[i] = MirrorPoint(mirrorStart, mirrorEnd, CombinedKnotsCps[i]);
            }
        }

        /// <summary>
        /// Moves the handle nearest to location by distance in the XY plane and then rebuilds.
        /// Every handle's Z is set to 0 during the search, but location's Z is not. On a tie the
        /// first handle wins. With no handles nothing moves, and the rebuild regenerates them. The
        /// partner handle is not adjusted here.
        /// </summary>
        public void MoveClosetControlPt(Vector3 distance, Vector3 location)
        {
            int indexOfMovedControlPt = -1;
            double minDistance = Double.MaxValue;
            for (int i = 0; i < ControlPoints.Length; i++)
            {
				ControlPoints[i].Z = 0;
				double currDist = Vector3.Distance(ControlPoints[i], location);
                if (currDist < minDistance)
                {
                    indexOfMovedControlPt = i;
                    minDistance = currDist;
                }
            }
            if(indexOfMovedControlPt > -1)
            {
				distance.Z = 0;
				ControlPoints[indexOfMovedControlPt] += distance;
            }
            this.CreateCombinedKnotsCps();
        }
        /// <summary>
        /// Only inner knots are candidates, so with two knots nothing moves. After a move
        /// ControlPoints is emptied, so the rebuild regenerates smooth handles through the new knot
        /// position.
        /// </summary>
        public void MoveClosetInternalKnot(Vector3 distance, Vector3 location)
        {
            int indexOfMovedKnot = -1;
            double minDistance = Double.MaxValue;
            location.Z = 0;
            for (int i = 1; i < Knots.Length - 1; i++)
            {
                Knots[i].Z = 0;
                double currDist = Vector3.Distance(Knots[i], location);
                if (currDist < minDistance)
                {
                    indexOfMovedKnot = i;
                    minDistance = currDist;
                }
            }
            if (indexOfMovedKnot > -1)
            {
                distance.Z = 0;
                Knots[indexOfMovedKnot] += distance;
                ControlPoints = new Vector3[0];
            }
            this.CreateCombinedKnotsCps();
        }

        /// <summary>
        /// Moves one handle and, when there are two or more segments, moves its partner by the
        /// opposite amount. This keeps a mirrored pair mirrored: if P2 = 2K - P1, then P2 - d = 2K
        /// - (P1 + d). Out-of-range indices are ignored.
        /// </summary>
        public void MoveControlPoint(int cpIndex, Vector3 displacement)
        {
            if (ControlPoints.Length == 0 || cpIndex <= -1 || cpIndex >= ControlPoints.Length)
                return;
            ControlPoints[cpIndex] += displacement;

            //move the mirror image control point backwards by displacement if mirrored one exists
            if (ControlPoints.Length > 2)
            {
                // The combined array must hold the moved coordinate before FindIndexOfMirrorCP
                // searches it, or the lookup finds nothing.
                CreateCombinedKnotsCps();
                int mirrorCpIndex = FindIndexOfMirrorCP(cpIndex);
                if (mirrorCpIndex > -1 && mirrorCpIndex < ControlPoints.Length)
                {
                    ControlPoints[mirrorCpIndex] -= displacement;
                }
            }
            CreateCombinedKnotsCps();
        }
        /// <summary>
        /// Moves the knot at knotIndex, which may be an end knot. With more than two handles,
        /// ControlPoints is nulled so the rebuild regenerates them. With one segment, handles
        /// (knotIndex - 1) * 2 and the next index move too when in range: knot 1 moves handles 0
        /// and 1, while knot 0 maps to -2 and -1 and moves none.
        /// </summary>
        public void MoveClosetInternalKnot(int knotIndex, Vector3 displacement)
        {
            if (Knots.Length == 0 || knotIndex <= -1 || knotIndex >= Knots.Length)
                return;
            Knots[knotIndex] += displacement;

            if (ControlPoints.Length > 2)
            {
                //when there are more control points, we need to regenerate the cps to keep the spline smooth
                ControlPoints = null;
            }
            else
            {
                //when there are only two cps, we just move the two cps of the two connected splines by displacement
                if ((knotIndex - 1) * 2 >= 0 && (knotIndex - 1) * 2 < ControlPoints.Length)
                    ControlPoints[(knotIndex - 1) * 2] += displacement;
                if ((knotIndex - 1) * 2 + 1 < ControlPoints.Length && (knotIndex - 1) * 2 + 1 >= 0)
                    ControlPoints[(knotIndex - 1) * 2 + 1] += displacement;
            }
            this.CreateCombinedKnotsCps();
            
        }
        
        /// <summary>
        /// Rotates every array point by point, in the same way as Move and Mirror.
        /// </summary>
        public override void Rotate(Vector3 rotateAbout, double degreeAngle)
        {
            for (int i = 0; i < Knots.Length; ++i)
            {
                Knots[i] = RotatePoint2D(rotateAbout, Knots[i], degreeAngle);
            }
            for (int i = 0; i < ControlPoints.Length; ++i)
            {
                ControlPoints[i] = RotatePoint2D(rotateAbout, ControlPoints[i], degreeAngle);
            }
            for (int i = 0; i < CombinedKnotsCps.Length; ++i)
            {
                    CombinedKnotsCps[i] = RotatePoint2D(rotateAbout, CombinedKnotsCps[i], degreeAngle);
            }
        }

        /// <summary>
        /// Reversing the handle list also swaps each segment's pair, so K0 C0 C1 K1 becomes K1 C1
        /// C0 K0, the same curve traced backwards. The caps are swapped so they stay on the same
        /// ends.
        /// </summary>
        public void Reverse()
        {
            LineCap tempCap = StartCap;
            LineCap tempCap2 = EndCap;

            this.Knots = Enumerable.Reverse(this.Knots).ToArray();
            this.ControlPoints = Enumerable.Reverse(this.ControlPoints).ToArray();
            CreateCombinedKnotsCps();

            StartCap = tempCap2;
            EndCap = tempCap;
        }

        /// <summary>
        /// Same reversal, but StartCap and EndCap keep their values and so now sit at the opposite
        /// ends of the curve.
        /// </summary>
        public void ReversePreserveLineCaps()
        {
            this.Knots = Enumerable.Reverse(this.Knots).ToArray();
            this.ControlPoints = Enumerable.Reverse(this.ControlPoints).ToArray();
            CreateCombinedKnotsCps();
        }


        /// <summary>
        /// Gives each segment an equal share of t whatever its length, and throws outside 0 to 1.
        /// Example with three segments (twelve points) and t 0.5: 12 * 0.5 = 6, segment start index
        /// 4, local t (6 - 4) / 4 = 0.5. At t 1 the index is 12, which is pulled back to 8 with
        /// local t 1, giving the last knot.
        /// </summary>
        public Vector3 SplineLineAtTime(double t)
        {
            Vector3 point = new Vector3();
            if (t >= 0 && t <= 1)
            {
                int count = CombinedKnotsCps.Length / 4;

                int index = 0;
                if(count > 1)
                {
                    double temping = CombinedKnotsCps.Length * t;
                    index = (Int32)(temping / 4) * 4;

                    if (t < 1)    
                        t = (temping - index) / 4.0;
                    if (t < 0 || t > 1)
                        t = 0;

                    if (index + 3 > CombinedKnotsCps.Length)
                        index = CombinedKnotsCps.Length - 4;
                }

                // Cubic Bernstein form (1-t)^3 P0 + 3(1-t)^2 t P1 + 3(1-t) t^2 P2 + t^3 P3 over
                // the chosen four points; Z is set to 0.
                point.X = Math.Pow((1 - t), 3) * CombinedKnotsCps[index].X +
                        3 * Math.Pow((1 - t), 2) * t * CombinedKnotsCps[index + 1].X +
                        3 * (1 - t) * Math.Pow(t, 2) * CombinedKnotsCps[index + 2].X +
                        Math.Pow(t, 3) * CombinedKnotsCps[index + 3].X;

                point.Y = Math.Pow((1 - t), 3) * CombinedKnotsCps[index].Y +
                        3 * Math.Pow((1 - t), 2) * t * CombinedKnotsCps[index + 1].Y +
                        3 * (1 - t) * Math.Pow(t, 2) * CombinedKnotsCps[index + 2].Y +
                        Math.Pow(t, 3) * CombinedKnotsCps[index + 3].Y;
                point.Z = 0;
                return point;
            }
            else
                throw new ArgumentException("t value must be between 0 and 1");
        }

        /// <summary>
        /// Sums the chords through 10 * Knots.Length + 1 evenly spaced samples; three knots give 31
        /// points and 30 chords. The samples come from CombinedKnotsCps, so ShapeScale is included.
        /// </summary>
        public double GetSplineLength()
        {
            int numPoints = 10 * Knots.Length;
            List<Vector3> pointList = new List<Vector3>();
            for (int i = 0; i <= numPoints; i++)
            {
                double t = (((double)i) / ((double)numPoints));
                pointList.Add(SplineLineAtTime(t));
            }
            Polyline p = new Polyline(-1, pointList.ToArray());

            return p.TotalLength();
        }


        /// <summary>
        /// Builds two arcs whose centres lie at distance scale from pt on opposite sides, at pt +
        /// (0.5, 0.866) * scale and pt - (0.5, 0.866) * scale. Both arcs take this spline's ID,
        /// Style and Color.
        /// </summary>
        public Entity[] GetJumpEndCap(double scale, Vector3 pt)
        {
            return new Entity[]{
                new Arc(this.ID, pt + new Vector3(-scale * Math.Cos(120 * Math.PI / 180), Math.Sin(120 * Math.PI / 180) * scale, 0), scale, 120, -120){ Style = this.Style, Color = this.Color },
                new Arc(this.ID, pt + new Vector3(scale * Math.Cos(120 * Math.PI / 180), -Math.Sin(120 * Math.PI / 180) * scale, 0), scale, -60, 60){ Style = this.Style, Color = this.Color }
            };
        }

        /// <summary>
        /// Rebuilds Knots from the segment ends in CombinedKnotsCps when the two disagree on order.
        /// ControlPoints and the combined array are left as they are.
        /// </summary>
        internal void FixKnotsOutOfOrder()
        {
            if (HasKnotsOutOfOrder())
            {
                List<Vector3> KnotsList = new List<Vector3>();
                for (int i = 0; i < CombinedKnotsCps.Length; i += 4)
                {
                    if (i == 0)
                        KnotsList.Add(CombinedKnotsCps[i]);
                    KnotsList.Add(CombinedKnotsCps[i + 3]);
                }
                Knots = KnotsList.ToArray();
            }

        }

        /// <summary>
        /// For each combined point equal to a knot, checks that the lowest matching knot index
        /// never decreases; equal indices pass because inner knots appear twice. Example: Knots [B,
        /// A, C] with combined A ... B gives index 1, then 0, and returns true.
        /// </summary>
        private bool HasKnotsOutOfOrder()
        {
            Int32 prevIndex = 0;
            for (int i = 0; i < CombinedKnotsCps.Length; i++)
            {
                for (int k = 0; k < Knots.Length; k++)
                {
                    if (Knots[k] == CombinedKnotsCps[i])
                    {
                        if (k < prevIndex)
                        {
                            return true;
                        }
                        prevIndex = k;
                        break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// When the handle count is not two per segment, rebuilds Knots and handles from the
        /// combined array, whose length must be a multiple of four. With more than two knots the
        /// handles are dropped and regenerated; with two, the extracted pair is kept.
        /// </summary>
        internal void FixKnotsCPsLength()
        {
            if (HasIncorrectKnotsOrCpLength())
            {
                List<Vector3> KnotsList = new List<Vector3>();
                List<Vector3> ControlPointsList = new List<Vector3>();
                for (int i = 0; i < CombinedKnotsCps.Length; i += 4)
                {
                    if (i == 0)
                        KnotsList.Add(CombinedKnotsCps[i]);
                    KnotsList.Add(CombinedKnotsCps[i + 3]);
                    ControlPointsList.Add(CombinedKnotsCps[i + 1]);
                    ControlPointsList.Add(CombinedKnotsCps[i + 2]);
                }
                Knots = KnotsList.ToArray();
                if (Knots.Length > 2)
                {
                    ControlPoints = null;
                }
                else
                {
                    ControlPoints = ControlPointsList.ToArray();
                }
                CreateCombinedKnotsCps();
            }

        }

        /// <summary>
        /// Expects 2 * (Knots.Length - 1) handles, so four knots need six.
        /// </summary>
        private bool HasIncorrectKnotsOrCpLength()
        {
            Int32 cpsNum = Knots.Length - 1;

            if(ControlPoints.Length != cpsNum * 2)
            {
                return true;
            }
            return false;
        }
    }
}
