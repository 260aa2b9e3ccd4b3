/*
 * Wraps a native two-component vector, reads and writes its components through X and Y, and does
 * basic 2D arithmetic.
 */
namespace Display.Math
{
    /// <summary>A point in the window (pixels) or on the plan; held by value like Vector3.</summary>
    public class Vector2
    {
        internal SelmeVex.AB_Math.Vector2 m_Instance;

        public Vector2() { }

        public Vector2(double x, double y)
        {
            m_Instance = new SelmeVex.AB_Math.Vector2(x, y);
        }

        public double X { get { return m_Instance.x; } set { m_Instance.x = value; } }
        public double Y { get { return m_Instance.y; } set { m_Instance.y = value; } }

        public double Length
        {
            get { return System.Math.Sqrt(X * X + Y * Y); }
        }

        public static Vector2 Normalize(Vector2 v)
        {
            double l = v.Length;
            // A zero-length vector comes back as a copy instead of being divided by zero. Example:
            // (3,4) has length 5 and gives (0.6, 0.8).
            return l > 0 ? new Vector2(v.X / l, v.Y / l) : new Vector2(v.X, v.Y);
        }

        public static double Dot(Vector2 a, Vector2 b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        /// <summary>
        /// Returns a new vector; neither operand changes.
        /// </summary>
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
    }
}
