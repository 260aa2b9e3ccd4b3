/*
 * Models a circular arc from a centre (Basepoint), a radius and start and end angles in degrees.
 * Orientation is added to both angles whenever positions are computed. The two GetVertices
 * overloads turn the arc into polyline points, either at one-degree steps or in a set number of
 * equal segments. Scale, Rotate and Mirror change the centre, radius and angles in place. Equals
 * and Similar compare arcs with different strictness.
 */
using System;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Drawing
{
    public class Arc : Shape
    {
        /// <summary>
        /// Only the style is set here; Radius stays at zero and both angles at zero until they are
        /// assigned.
        /// </summary>
        public Arc(int id)
            : base(id)
        {
            Style = new LineStyle(1, LineStyle.openGLStyles.SOLID);
        }

        /// <summary>
        /// Values go through the property setters, so a radius of zero or less is dropped and
        /// Radius stays zero.
        /// </summary>
        public Arc(int id, Vector3 center, double radius, double startAngle, double endAngle)
            : base(id)
        {
            Basepoint = center;
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
            Style = new LineStyle(1, LineStyle.openGLStyles.SOLID);
        }

        private Arc()
        { }

        private double _Radius;

        [Browsable(true)]
        [Category("Arc")]
        public double Radius
        {
            get { return _Radius; }
            // A value of zero or less is ignored without error, and the earlier radius is kept.
            set
            {
                if (value > 0.0)
                {
                    _Radius = value;
                }
            }

        }

        [Browsable(false)]
        [Category("Arc")]
        public double StartAngle { get; set; }

        [Browsable(false)]
        [Category("Arc")]
        public double EndAngle { get; set; }
        public int ConnectionID = 0;

        public Vector3[] GetVertices()
        {
            // One vertex per whole degree of sweep plus the exact end point. For example,
            // StartAngle 10 and EndAngle 100.5 give 91 slots: 90 at one-degree steps from 10, then
            // the end at 100.5. The sweep is truncated toward zero, so the last step can be
            // shorter than a degree.
            // An end before the start wraps through 360, as in GetVertices(int numSegments).
            double sweep = EndAngle - StartAngle < 0 ? EndAngle - StartAngle + 360.0 : EndAngle - StartAngle;
            Vector3[] retVal = new Vector3[(int)sweep + 1];
            // The end point is computed first, so the loop below only fills the whole-degree slots
            // before it. With equal start and end angles the array holds just this one point.
            double angle = (EndAngle + Orientation) * degreeToRadian;
            retVal[retVal.Length - 1] = Basepoint + new Vector3(Math.Cos(angle) * Radius, Math.Sin(angle) * Radius, Basepoint.Z);
            for (int i = 0; i < retVal.Length - 1; i++)
            {
                angle = (StartAngle + Orientation + i) * degreeToRadian;
                retVal[i] = Basepoint + new Vector3(Math.Cos(angle) * Radius, Math.Sin(angle) * Radius, Basepoint.Z);
            }

            return retVal;
        }

        /// <summary>
        /// Returns numSegments + 1 points spread evenly over the sweep, wrapping through 360 when
        /// the start is not below the end. For example, StartAngle 300, EndAngle 30 and four
        /// segments give steps of (360 - 300 + 30) / 4 = 22.5, so the points sit at 300, 322.5,
        /// 345, 367.5 and 390 degrees. Equal angles give a full circle here, unlike the
        /// parameterless overload.
        /// </summary>
        public Vector3[] GetVertices(int numSegments)
        {
            Vector3[] retVal = new Vector3[numSegments + 1];
            double angleSize = 0;
            if (StartAngle < EndAngle)
            {
                angleSize = (EndAngle - StartAngle) / numSegments;
            }
            else
            {
                angleSize = (360.0 - StartAngle + EndAngle) / numSegments;
            }
            for (int i = 0; i < numSegments; i++)
            {
                Vector3 v = Basepoint;
                v.X += this.Radius * Math.Cos((StartAngle + (i * angleSize) + Orientation) * Entity.degreeToRadian);
                v.Y += this.Radius * Math.Sin((StartAngle + (i * angleSize) + Orientation) * Entity.degreeToRadian);

                retVal[i] = v;
            }

            // The last point is placed at the end of the sweep, so the output ends at EndAngle.
            Vector3 last = Basepoint;
            last.X += this.Radius * Math.Cos((StartAngle + (numSegments * angleSize) + Orientation) * Entity.degreeToRadian);
            last.Y += this.Radius * Math.Sin((StartAngle + (numSegments * angleSize) + Orientation) * Entity.degreeToRadian);
            retVal[numSegments] = last;

            return retVal;
        }

        /// <summary>
        /// Uses the absolute difference of the raw angles, so 0 to 360 counts as a circle but 10 to
        /// 10 does not.
        /// </summary>
        public bool IsCircle()
        {
            if (Math.Abs(EndAngle - StartAngle) >= 360)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any pending ShapeScale is first folded into the radius and then reset to 1. Only xScale
        /// changes the radius; yScale only moves the centre. For example, ShapeScale 2, Radius 3
        /// and xScale 1.5 give 6 and then 9. A negative result is rejected by the Radius setter.
        /// </summary>
        public override void Scale(Vector3 basepoint, double xScale, double yScale)
        {
            if (ShapeScale != 1.0)
            {
                Radius *= ShapeScale;
            }

            Basepoint = ScalePoint2D(basepoint, Basepoint, xScale, yScale);

            Radius *= xScale;

            ShapeScale = 1;
        }

        /// <summary>
        /// The angles are shifted but not wrapped, so repeated rotations can leave them outside 0
        /// to 360.
        /// </summary>
        public override void Rotate(Vector3 rotateAbout, double degreeAngle)
        {
            Basepoint = RotatePoint2D(rotateAbout, Basepoint, degreeAngle);
            StartAngle += degreeAngle;
            EndAngle += degreeAngle;
        }

        private const double Tolerance = 0.1;
        /// <summary>
        /// Radius and angles must each differ by less than 0.1, and for the integer ConnectionID
        /// that means equality. The centre must match exactly. Angles are compared as stored, so 0
        /// and 360 differ.
        /// </summary>
        public override bool  Equals(Entity obj)
        {
            Arc arc = obj as Arc;
            if (arc == null)
            {
                return false;
            }

            bool retVal =
                base.Equals(arc) &&
                Math.Abs(arc.Radius - Radius) < Tolerance &&
                Math.Abs(arc.StartAngle - StartAngle) < Tolerance &&
                Math.Abs(arc.EndAngle - EndAngle) < Tolerance &&
                Math.Abs((double)arc.ConnectionID - ConnectionID) < Tolerance &&
                arc.Basepoint == Basepoint;
            ;

            return retVal;
        }

        /// <summary>
        /// Requires the same colour and exactly equal radius and angles. The centre is not
        /// compared, so the same arc placed elsewhere counts as similar. compare is read before the
        /// type check, so it must not be null.
        /// </summary>
        public override bool Similar(Entity compare)
        {
            if (compare.Color == Color)
            {
                Arc arc2 = compare as Arc;
                if (arc2 != null)
                {
                    if ((arc2.Radius == Radius) &&
                (arc2.StartAngle == this.StartAngle) &&
                (arc2.EndAngle == this.EndAngle))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override void Mirror(Vector3 mirrorStart, Vector3 mirrorEnd)
        {

            Vector3 startVector = Basepoint;
            startVector.X += this.Radius * Math.Cos((StartAngle + Orientation) * Entity.degreeToRadian);
            startVector.Y += this.Radius * Math.Sin((StartAngle + Orientation) * Entity.degreeToRadian);

            Vector3 endVector = Basepoint;
            endVector.X += this.Radius * Math.Cos((EndAngle + Orientation) * Entity.degreeToRadian);
            endVector.Y += this.Radius * Math.Sin((EndAngle + Orientation) * Entity.degreeToRadian);

            startVector = MirrorPoint(mirrorStart, mirrorEnd, startVector);
            endVector = MirrorPoint(mirrorStart, mirrorEnd, endVector);
            Basepoint = MirrorPoint(mirrorStart, mirrorEnd, Basepoint);

            Vector3 axis = Basepoint;

            // These are unit directions from the mirrored centre to the mirrored end points; their
            // angles become the new start and end angles.
            Vector3 startVectorPrime = startVector - axis;
            Vector3 endVectorPrime = endVector - axis;
            startVectorPrime.Normalize();
            endVectorPrime.Normalize();

            // Pushes the mirrored end point two units along the end direction turned a quarter
            // turn clockwise, to use as a test point for the sign check below.
            Vector3 yVector = new Vector3(endVectorPrime.Y, -endVectorPrime.X, 0);
            yVector = endVector + yVector * 2;
            Vector3 checkVectorV1 = yVector - startVector;

            Vector3 checkVectorV2 = endVector - startVector;
            Vector3 angleEndVector;
            // IEEERemainder wraps the difference of the two chord angles into -pi to pi, so only
            // its sign matters. If it is positive, the mirrored start stays the start; otherwise
            // the two points swap roles.
            if (0 < Math.IEEERemainder(Math.Atan2(checkVectorV1.Y, checkVectorV1.X) - Math.Atan2(checkVectorV2.Y, checkVectorV2.X), 2 * Math.PI) * 57.29577951308232)
            {
                angleEndVector = startVectorPrime;
            }
            else
            {
                angleEndVector = endVectorPrime;
            }

            Vector3 angleStartVector;
            // Takes whichever direction was not used for the start, so the new end comes from the
            // other mirrored point.
            if (startVectorPrime == angleEndVector)
            {
                angleStartVector = endVectorPrime;
            }
            else
            {
                angleStartVector = startVectorPrime;
            }

            // Atan2 returns degrees in -180 to 180, so the new angles may be negative. Orientation
            // is subtracted here, since the end points were built with it added.
            double finalStartAngle = Math.Atan2(angleEndVector.Y, angleEndVector.X) * 57.29577951308232 - Orientation;
            double finalEndAngle = Math.Atan2(angleStartVector.Y, angleStartVector.X) * 57.29577951308232 - Orientation;

            StartAngle = finalStartAngle;
            EndAngle = finalEndAngle;

        }

    }
}
