/*
 * Wraps the renderer's vector in a managed class. The arithmetic operators call the renderer's own
 * vector operators and wrap each result in a new Vector3, so neither operand is changed. Cross and
 * Dot are worked out here from the X, Y and Z properties. Equality compares exact coordinate
 * values.
 */
namespace Display.Math
{
    /// <summary>
    /// A model-space point or direction; the renderer's own vector is held by value, so a copy
    /// never shares its coordinates with the original.
    /// </summary>
    public class Vector3
    {
        internal SelmeVex.AB_Math.Vector3 m_Instance;

        public Vector3() { }

        public Vector3(double x, double y, double z)
        {
            m_Instance = new SelmeVex.AB_Math.Vector3(x, y, z);
        }

        internal Vector3(SelmeVex.AB_Math.Vector3 v)
        {
            m_Instance = v;
        }

        public double X { get { return m_Instance.x; } set { m_Instance.x = value; } }
        public double Y { get { return m_Instance.y; } set { m_Instance.y = value; } }
        public double Z { get { return m_Instance.z; } set { m_Instance.z = value; } }

        public double Length
        {
            get { return m_Instance.Length(); }
        }

        /// <summary>Scales this vector to length 1 in place; a zero vector stays zero.</summary>
        public void Normalize()
        {
            double l = Length;
            // A zero length skips the division, so a zero vector never becomes NaN. For (3, 0, 4)
            // the length is 5, the factor is 0.2, and the result is (0.6, 0, 0.8).
            if (l > 0) m_Instance = (1.0 / l) * m_Instance;
        }

        public static Vector3 Normalize(Vector3 v)
        {
            // Normalize reassigns only r.m_Instance, so the field of the caller's v is never
            // reassigned.
            Vector3 r = new Vector3(v.m_Instance);
            r.Normalize();
            return r;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            // Standard right-handed cross product. For (1,0,0) × (0,1,0), the terms are 0·0−0·1,
            // 0·0−1·0 and 1·1−0·0, which gives (0,0,1).
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static double Dot(Vector3 a, Vector3 b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.m_Instance + b.m_Instance); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.m_Instance - b.m_Instance); }
        public static Vector3 operator *(double s, Vector3 a) { return new Vector3(s * a.m_Instance); }
        public static Vector3 operator *(Vector3 a, double s) { return new Vector3(s * a.m_Instance); }
        /// <summary>
        /// Divides by multiplying by the reciprocal. When s is 0, 1.0 / s is double infinity and no
        /// exception is thrown.
        /// </summary>
        public static Vector3 operator /(Vector3 a, double s) { return new Vector3((1.0 / s) * a.m_Instance); }

        /// <summary>Equal when all three coordinates are equal.</summary>
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            // The reference check comes first, so two nulls are equal. One null is unequal to
            // anything else. Exact double comparison means 0.1 + 0.2 and 0.3 are not equal.
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Vector3 v && this == v; }

        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919); }

        /// <summary>
        /// The numbers are formatted with the current culture, so the decimal separator depends on
        /// the machine's settings.
        /// </summary>
        public override string ToString() { return "(" + X + ", " + Y + ", " + Z + ")"; }
    }
}
