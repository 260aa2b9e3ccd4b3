/*
 * A point entity that keeps one location plus marker settings: style, size and thickness. Scale,
 * rotate and mirror each replace Location with the result of a helper inherited from Entity.
 */
namespace IXRARIX.BaseDesigner.Drawing;

public class Point : Entity
{
    public enum PointStyle
    {
        DOT,
        CROSS,
        XCROSS,
        ASTERISK,
        DIAMOND,
        SQUARE,
        CIRCLE,
        FILLEDSQUARE,
        PYRAMID,
        CUBE,
        SPHERE,
        TRIANGLE
    }

    /// <summary>
    /// The defaults are size 1, thickness 1 and a filled square.
    /// </summary>
    public Point(Vector3 loc, int id) : base(id)
    {
        Location = loc;
        Size = 1;
        Thickness = 1;
        Style = PointStyle.FILLEDSQUARE;
    }

    /// <summary>
    /// The parameterless constructor skips the defaults, so Size and Thickness stay 0 and Style is
    /// DOT, the enum's zero value.
    /// </summary>
    private Point() : base() { }

    public Vector3 Location { get; set; }

    public PointStyle Style { get; set; }

    public double Size { get; set; }

    public double Thickness { get; set; }

    public override void Move(Vector3 distance) => Location += distance;

    public override void Scale(Vector3 basepoint, double xScale, double yScale)
    {
        Location = ScalePoint2D(basepoint, Location, xScale, yScale);
    }

    /// <summary>
    /// The angle is passed through unchanged as degrees to RotatePoint2D.
    /// </summary>
    public override void Rotate(Vector3 rotateAbout, double degreeAngle)
    {
        Location = RotatePoint2D(rotateAbout, Location, degreeAngle);
    }

    /// <summary>
    /// Only Location changes. Style, size and thickness are not affected by any transform.
    /// </summary>
    public override void Mirror(Vector3 mirrorStart, Vector3 mirrorEnd)
    {
        Location = MirrorPoint(mirrorStart, mirrorEnd, Location);
    }
}
