/*
 * OrientationMatrix holds three basis vectors, I, J and K. They can be given directly, derived
 * from a quaternion, or built from orientation and tilt angles. Equality compares the three
 * vectors.
 */
#region Using Directives
using System;
#endregion

namespace IXRARIX.BaseDesigner.Drawing;

public struct OrientationMatrix
{
    public Vector3 I;
    public Vector3 J;
    public Vector3 K;

    public OrientationMatrix(Vector3 i, Vector3 j, Vector3 k)
    {
        I = i;
        J = j;
        K = k;
    }

    /// <summary>
    /// Standard conversion from a unit quaternion. I, J and K are the columns of the rotation
    /// matrix, that is, where the x, y and z axes are carried. The identity quaternion (0,0,0,1)
    /// gives (1,0,0), (0,1,0) and (0,0,1).
    /// </summary>
    public OrientationMatrix(float x, float y, float z, float w)
    {
        I = new(1 - (2f * y * y) - (2f * z * z), (2f * x * y) + (2f * z * w), (2f * x * z) - (2f * y * w));
        J = new((2f * x * y) - (2f * z * w), 1 - (2f * x * x) - (2f * z * z), (2f * y * z) + (2f * x * w));
        K = new((2f * x * z) + (2f * y * w), (2f * y * z) - (2f * x * w), 1 - (2f * x * x) - (2f * y * y));
    }

    public OrientationMatrix(double orientationRadians, double tiltRadians)
    {
        I = new Vector3(Math.Cos(orientationRadians), -Math.Sin(orientationRadians), 0);
        J = new Vector3(Math.Cos(tiltRadians)*Math.Sin(orientationRadians), Math.Cos(tiltRadians)*Math.Cos(orientationRadians), Math.Sin(tiltRadians));
        K = new Vector3(-Math.Sin(tiltRadians)*Math.Sin(orientationRadians), -Math.Sin(tiltRadians)*Math.Cos(orientationRadians), Math.Cos(tiltRadians));
    }

    public OrientationMatrix DeepCopy() => (OrientationMatrix)MemberwiseClone();

    public override bool Equals(object obj)
    {
        if (!(obj is OrientationMatrix)) return false;
        var om = (OrientationMatrix)obj;
        return om.I == I && om.J == J && om.K == K;
    }

    public override int GetHashCode()
    {
        var hashCode = -110436397;
        hashCode = hashCode * -1521134295 + I.GetHashCode();
        hashCode = hashCode * -1521134295 + J.GetHashCode();
        hashCode = hashCode * -1521134295 + K.GetHashCode();
        return hashCode;
    }

    public static bool operator ==(OrientationMatrix om1, OrientationMatrix om2) => om1.Equals(om2);

    public static bool operator !=(OrientationMatrix om1, OrientationMatrix om2) => !om1.Equals(om2);
}
