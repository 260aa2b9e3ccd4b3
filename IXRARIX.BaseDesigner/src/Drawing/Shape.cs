using System;
using System.ComponentModel;
using System.Numerics;

namespace IXRARIX.BaseDesigner.Drawing
{
	#region Shape
	public class Shape : Entity, ILineStylable, IFillStylable
	{
		#region Shape Fields

		public OrientationMatrix RotationMaxtrix; //use this to control orientation
		internal IXRARIX.BaseDesigner.Drawing.Rectangle bounds; //(X, Y) of the bottom left and a (width, height) 
        internal const double DegreesToRadians = 0.01745329;
		private const float Tolerance = 0.01f;
        protected double _shapescale = 1.0;
		#endregion

		public Shape(int id) : base(id)
		{
			// Orientation 0 and tilt 0 give I = (1, 0, 0), J = (0, 1, 0) and K = (0, 0, 1).
			RotationMaxtrix = CreateLCSfromAngles(0, 0); //Generate a default Local Coordinate System!!
			Basepoint = new Vector3(0,0,0);
		}

		/// <summary>
		/// Use this protected constructor for building shapes.
		/// </summary>
		protected Shape()
		{

		}

		#region Class Properties

		/// <summary>
		/// Orientation of the shape in degrees
		/// </summary>
		[Browsable(true), Category("Position")]
		public virtual double Orientation
		{
			get
			{
				// Orientation is kept negated in the matrix. The getter and setter both negate, so
				// the property reads back the value that was written.
				return -CSOrientation(RotationMaxtrix);
			}

			set
			{
				RotationMaxtrix = OrientationChange(-value, RotationMaxtrix);
			}
		}

		/// <summary>
		/// Position of the base point of the shape.
		/// </summary>
		[Browsable(true), DisplayName("Location"), Category("Position")]
		[Editor("2d", "")]
		public virtual Vector3 Basepoint { get; set; }

		/// <summary>
		/// Tilt of the shape in degrees
		/// </summary>
		[Browsable(false)]
		public double Tilt
		{
			get
			{
				return CSTilt(RotationMaxtrix);
			}

			set
			{
				RotationMaxtrix = TiltChange(value, RotationMaxtrix);
			}
		}

		[Browsable(false), DisplayName("Scale")]
		public double ShapeScale
		{
			get
			{
				return _shapescale;
			}
			set
			{
				// Zero and negative values are ignored, so ShapeScale stays positive and never
				// changes sign.
				if (value>0)
				{
					_shapescale = value;
				}
			}
		}

		/// <summary>
		/// Line style of the <see cref="IDrawable"/>
		/// </summary>
		[Category("Display"), DisplayName("Line Style")]
		public LineStyle Style { get; set; }

		/// <summary>
		/// Fill style of the <see cref="IDrawable"/>
		/// </summary>
		[Category("Display"), DisplayName("Fill Style")]
		public FillStyle Fill { get; set; }

		/// <summary>
		/// Box indicating the minimum and maximum (x, y)'s. Note that this may be null.
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				if (this.bounds != null)
				{
					// A copy is returned, so callers cannot change this shape's bounds through it.
					return (IXRARIX.BaseDesigner.Drawing.Rectangle)this.bounds.DeepCopy();
				}
				return null;
			}
		}

		#endregion

		#region Helper Functions

		/// <summary>
		/// Calculates the Orientation of the local coordinate system <see cref="LCS"/>.
		/// </summary>
		/// <param name="Local">The local coordinate system being evaluated.</param>
		/// <returns>The value of the Orientation.</returns>
		public static double CSOrientation(OrientationMatrix Local)
		{
			// Atan2yDeg takes (X, Y) in that order, so the angle is measured from the Y axis.
			// Subtracting 90 measures it from X instead. Example: I = (1, 0, 0) gives 90 - 90 = 0.
			return ( Atan2yDeg(Local.I.X, Local.I.Y) - 90 );
		}

		/// <summary>
		/// Calculates the Tilt of the local coordinate system <see cref="LCS"/>.
		/// </summary>
		/// <param name="Local">The local coordinate system being evaluated.</param>
		/// <returns>The value of the Tilt.</returns>
		public static double CSTilt(OrientationMatrix Local)
		{
			// Acos of K.Z gives 0 to 180 degrees, and the sign is taken from J.Z. Example: K.Z =
			// 0.5 gives 60, reported as -60 when J.Z is negative.
			double output = Math.Acos(Local.K.Z) / DegreesToRadians;
			if (Local.J.Z < 0) // negative tilt
			{
				output = -output;
			}
			return output;
		}

		/// <summary>
		/// Multiplying two orientation matrices.
		/// </summary>
		public static OrientationMatrix OrientationMatrixMultiply(OrientationMatrix m1, OrientationMatrix m2)
		{
			OrientationMatrix output = new OrientationMatrix();
			// Each output column is m1 applied to the matching column of m2, which is the product
			// m1 × m2 with I, J and K as columns.
			output.I.X = m1.I.X * m2.I.X + m1.J.X * m2.I.Y + m1.K.X * m2.I.Z;
			output.J.X = m1.I.X * m2.J.X + m1.J.X * m2.J.Y + m1.K.X * m2.J.Z;
			output.K.X = m1.I.X * m2.K.X + m1.J.X * m2.K.Y + m1.K.X * m2.K.Z;
			output.I.Y = m1.I.Y * m2.I.X + m1.J.Y * m2.I.Y + m1.K.Y * m2.I.Z;
			output.J.Y = m1.I.Y * m2.J.X + m1.J.Y * m2.J.Y + m1.K.Y * m2.J.Z;
			output.K.Y = m1.I.Y * m2.K.X + m1.J.Y * m2.K.Y + m1.K.Y * m2.K.Z;
			output.I.Z = m1.I.Z * m2.I.X + m1.J.Z * m2.I.Y + m1.K.Z * m2.I.Z;
			output.J.Z = m1.I.Z * m2.J.X + m1.J.Z * m2.J.Y + m1.K.Z * m2.J.Z;
			output.K.Z = m1.I.Z * m2.K.X + m1.J.Z * m2.K.Y + m1.K.Z * m2.K.Z;
			return output;
		}


		/// <summary>
		/// set the rotation by quaterion
		/// </summary>
		/// <param name="q"></param>
		public void SetOrientationByQuaterion(System.Numerics.Quaternion q)
		{
			// All four quaternion components are negated. q and -q describe the same rotation.
			RotationMaxtrix = new OrientationMatrix(-q.X, -q.Y, -q.Z, -q.W);
		}

		/// <summary>
		/// Calculates the local matrix resulting from a change in orientation of the current coordinate system.
		/// </summary>
		/// <param name="Orientation">The required change in Orientation.</param>
		/// <param name="Local">The local coordinate system being adjusted.</param>
        /// <returns>The updated LCS, based on the change of Orientation.</returns>
        public OrientationMatrix OrientationChange(double Orientation, OrientationMatrix Local)
		{
            double Tilt = CSTilt(Local) * degreeToRadian;
            Orientation *= degreeToRadian;
            return new OrientationMatrix
            {
                I = new Vector3(Math.Cos(Orientation), -Math.Sin(Orientation), 0),
                J = new Vector3(Math.Cos(Tilt) * Math.Sin(Orientation), Math.Cos(Tilt) * Math.Cos(Orientation), Math.Sin(Tilt)),
                K = new Vector3(-Math.Sin(Tilt) * Math.Sin(Orientation), -Math.Sin(Tilt) * Math.Cos(Orientation), Math.Cos(Tilt))
            };
		}

		/// <summary>
		/// Calculates the local matrix resulting from a change in tilt of the current coordinate system.
		/// </summary>
		/// <param name="Tilt">The required change in Tilt.</param>
		/// <param name="Local">The local coordinate system being adjusted.</param>
        /// <returns>The updated LCS, based on the change of Tilt.</returns>
        public OrientationMatrix TiltChange(double Tilt, OrientationMatrix Local)
		{
            double Orientation = CSOrientation(Local) * DegreesToRadians;
            Tilt *= degreeToRadian;
            // The orientation is read from Local and the tilt is replaced, so the heading is kept
            // while the shape tips.
            return new OrientationMatrix
            {
                I = new Vector3(Math.Cos(Orientation), -Math.Sin(Orientation), 0),
                J = new Vector3(Math.Sin(Orientation) * Math.Cos(Tilt), Math.Cos(Orientation) * Math.Cos(Tilt), Math.Sin(Tilt)),
                K = new Vector3(-Math.Sin(Tilt) * Math.Sin(Orientation), -Math.Sin(Tilt) * Math.Cos(Orientation), Math.Cos(Tilt))
            };
		}

		/// <summary>
		/// Creates the orientation matrix when provided rotations to the Y-axis, and the X axis, which is the cross-product of Y and Z axis.
		/// </summary>
		/// <param name="Orientation">The Rotation of the local Y axis.</param>
		/// <param name="Tilt">THe amount sweeped by the resultant X axis; and the quantity for which the local Z axis is based.</param>
        /// <returns>The resulting LCS.</returns>
        public static OrientationMatrix CreateLCSfromAngles(double Orientation, double Tilt)
		{
			OrientationMatrix output = new OrientationMatrix();
			Tilt *= degreeToRadian;
			Orientation *= degreeToRadian;
			output.I = new Vector3(Math.Cos(Orientation), -Math.Sin(Orientation), 0);
			output.J = new Vector3(Math.Cos(Tilt) * Math.Sin(Orientation), Math.Cos(Tilt) * Math.Cos(Orientation), Math.Sin(Tilt));
			output.K = new Vector3(-Math.Sin(Tilt) * Math.Sin(Orientation), -Math.Sin(Tilt) * Math.Cos(Orientation), Math.Cos(Tilt));
			return output;
		}

		/// <summary>
		/// Calculates the arctangent of Y/X, but ensures the coterminal angle between 0 and 2pi (excluding 2pi).
		/// </summary>
		/// <param name="X">The first value.</param>
		/// <param name="Y">The second value.</param>
		internal static double Atan2y(double X, double Y)
		{
			if (X > 0) // Q1 or Q4 or Y axis
			{
				if (Y > 0) // Q1 or Y axis
				{
					return Math.Atan(X / Y);
				}
				return Math.Atan(-X / Y);
			}
			else if (X < 0) // Q2 or Q3
			{
				if (Y > 0) // Q2
				{
					return -Math.Atan(-X / Y);
				}
				return -Math.Atan(-Y / -X); // Q3
			}
			else // X is 0
			{
				if (Y >= 0) // Positive Y, or both zero
				{
					return 0;
				}
				else
				{
					return Math.PI;
				}
			}
		}

		/// <summary>
		/// Uses the atan2(X, Y) function to calculate the arctangent, accounting for the 4 quadrants, as well as any zero cases.
		/// <br></br> Adapted from http://adndevblog.typepad.com/autocad/2012/07/how-to-use-real-angle-in-net-arx.html</br>
		/// And https://stackoverflow.com/questions/12247186/arctangent-in-net-which-handles-all-quadrants</br>
		/// And https://docs.microsoft.com/en-us/dotnet/api/system.math.atan2?view=netframework-4.7
		/// </summary>
		internal static double Atan2yDeg(double X, double Y)
		{
			// any value between -π and π; you must convert this to a positive value to replicate the way AutoCAD outputs angles
			double angle = Math.Atan2(X, Y);
			if (angle < 0.0)
			{
				angle += (2.0 * Math.PI);
			}
			// The result lies in [0, 360). Example: Atan2(-1, 0) is -π/2, shifted to 3π/2, which
			// is about 270 degrees.
			return angle = angle / DegreesToRadians; //convert to degrees before returning
		}
        #endregion

        public override Entity DeepCopy()
        {
            // MemberwiseClone copies fields shallowly. Reference-type fields are shared between
            // the original and the copy.
            return (Shape)MemberwiseClone();
        }
        public override void Move(Vector3 distance)
        {
            this.Basepoint += distance;
        }
        public override void Scale(Vector3 basepoint, double xScale, double yScale)
        {
	        Basepoint = ScalePoint2D(basepoint, Basepoint, xScale, yScale);
	        // ShapeScale is a single factor, and it follows xScale only.
	        ShapeScale *= xScale;
        }

        public override void Rotate(Vector3 rotateAbout, double degreeAngle)
        {
	        Basepoint = RotatePoint2D(rotateAbout, Basepoint, degreeAngle); //rotate the basepoint  (and up (90) and right (0) in case the shape is not symmetrical)
	        // The basepoint is turned about rotateAbout, and the shape turns by the same angle so
	        // it keeps its pose relative to that point.
	        Orientation += degreeAngle;
        }

        public override void Mirror(Vector3 mirrorStart, Vector3 mirrorEnd)
        {
	        // Each axis is offset from the basepoint so it can be mirrored as a point. The
	        // mirrored basepoint is then subtracted to turn it back into a direction.
	        Vector3 right = Basepoint + -RotationMaxtrix.I;
	        Vector3 up = Basepoint + -RotationMaxtrix.J;
	        Vector3 normal = Basepoint + -RotationMaxtrix.K;

			Basepoint = MirrorPoint(mirrorStart, mirrorEnd, Basepoint); //mirror the basepoint
	        right = MirrorPoint(mirrorStart, mirrorEnd, right); //mirror right for a local shifting
	        up = MirrorPoint(mirrorStart, mirrorEnd, up); //mirror up for a local shifting
	        normal = MirrorPoint(mirrorStart, mirrorEnd, normal);

			right -= Basepoint; //remove the mirrored basepoint from i j
	        up -= Basepoint;
	        normal -= Basepoint;
	        // The axes are made unit length again before they are stored in the matrix.
	        right.Normalize();
	        up.Normalize();
	        normal.Normalize();

	        RotationMaxtrix.I = right;
	        RotationMaxtrix.J = up;
	        RotationMaxtrix.K = normal;
	        // The Tilt setter rebuilds I, J and K from the orientation of the mirrored I. The
	        // mirrored J and K are replaced, and the result has zero tilt.
	        Tilt = 0; //set the tilt to 0 INSTEAD of the orientation so it doesn't rotate!
        }

        public override double ZDepth()
        {
	        return Basepoint.Z;
        }

        public override Vector3 GetBasepoint()
        {
	        return Basepoint;
        }
        public override bool Equals(Entity obj)
        {
            var item = obj as Shape;

            if (item == null)
            {
                return false;
            }
            return base.Equals(obj)
                &&item.Basepoint == Basepoint
                && item.RotationMaxtrix == RotationMaxtrix
                && (Math.Abs(item.Orientation - Orientation) < Tolerance)
                && (Math.Abs(item.ShapeScale - ShapeScale) < Tolerance)
                && item.bounds == bounds
                && item.Style == Style
                && item.Fill == Fill;
        }
        
    }
	#endregion
}
