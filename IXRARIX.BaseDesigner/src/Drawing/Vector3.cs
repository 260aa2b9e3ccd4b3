/*
 * Represents a point or direction as three doubles, with arithmetic operators, distances, dot and
 * cross products, and exact component-wise equality. The instance helpers forward to the static
 * versions or to VisualMath, so both call styles give the same results. The TypeConverter
 * attribute lets the property grid edit a value as "x,y,z" text through Vector3Converter.
 */
using System;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Drawing
{
    /// <summary>
    /// A point or direction in drawing units. A value type: copies never share state.
    /// </summary>
    [TypeConverter(typeof(Vector3Converter))]
    public struct Vector3 : IEquatable<Vector3>
    {
        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// The two-argument form puts the point on the Z = 0 plane.
        /// </summary>
        public Vector3(double x, double y) : this(x, y, 0) { }

        public Vector3(Vector3 copy) : this(copy.X, copy.Y, copy.Z) { }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        /// <summary>
        /// Hidden from the property grid because it is derived from X, Y and Z and has no setter.
        /// </summary>
        [Browsable(false)]
        public double Magnitude => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>
        /// Scales this vector to length 1; a zero vector stays zero.
        /// </summary>
        public void Normalize()
        {
            double m = Magnitude;
            // The check also avoids dividing by zero, which would set every component to NaN.
            if (m == 0) return;
            X /= m;
            Y /= m;
            Z /= m;
        }

        public Vector3 Negative() => new Vector3(-X, -Y, -Z);

        public double Distance(Vector3 other) => Distance(this, other);

        public double DotProduct(Vector3 other) => DotProduct(this, other);

        public Vector3 CrossProduct(Vector3 other) => CrossProduct(this, other);

        public Vector3 FitPointInRectangle(Rectangle rect) => VisualMath.FitPointInRectangle(this, rect);

        public Vector3 MidPointOfLine(Vector3 other) => VisualMath.MidPointOfLine(this, other);

        public static double Distance(Vector3 a, Vector3 b)
        {
            double dx = a.X - b.X, dy = a.Y - b.Y, dz = a.Z - b.Z;
            // For example, (0,0,0) to (3,4,12) gives sqrt(9 + 16 + 144) = 13.
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// Distance in the XY plane, Z ignored.
        /// </summary>
        public static double Distance2D(Vector3 a, Vector3 b)
        {
            double dx = a.X - b.X, dy = a.Y - b.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public static double DotProduct(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        /// <summary>
        /// Right-handed: (1,0,0) crossed with (0,1,0) gives (0*0 - 0*1, 0*0 - 1*0, 1*1 - 0*0) =
        /// (0,0,1).
        /// </summary>
        public static Vector3 CrossProduct(Vector3 a, Vector3 b) =>
            new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.X, -a.Y, -a.Z);
        public static Vector3 operator *(Vector3 a, double s) => new Vector3(a.X * s, a.Y * s, a.Z * s);
        public static Vector3 operator *(double s, Vector3 a) => new Vector3(a.X * s, a.Y * s, a.Z * s);
        public static Vector3 operator /(Vector3 a, double s) => new Vector3(a.X / s, a.Y / s, a.Z / s);
        /// <summary>
        /// Compares without tolerance, so points that differ only by rounding count as unequal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public bool Equals(Vector3 other) => this == other;

        public override bool Equals(object obj) => obj is Vector3 v && this == v;

        /// <summary>
        /// Hashes the same three components that == compares, so equal vectors hash alike.
        /// </summary>
        public override int GetHashCode() => (X, Y, Z).GetHashCode();

        /// <summary>
        /// Uses the current culture, unlike Vector3Converter, which formats with the invariant
        /// culture.
        /// </summary>
        public override string ToString() => $"{X}, {Y}, {Z}";
        public string ToString(string format) => $"{X.ToString(format)}, {Y.ToString(format)}, {Z.ToString(format)}";
    }
}
