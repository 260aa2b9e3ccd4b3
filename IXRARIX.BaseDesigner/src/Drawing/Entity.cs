/*
 * Entity is the abstract base for drawable items. It holds an ID, a Guid, visibility, color and
 * layer, and it leaves Move, Scale, Rotate and Mirror to each subclass. Subclasses build those
 * transforms from the protected helpers, which work on a single point in the XY plane and keep its
 * Z. Entities sort by ID.
 */
#region Using Directives
using System;
using System.Drawing;
using Newtonsoft.Json;
using System.ComponentModel;
using System.ComponentModel.Design;
#endregion

namespace IXRARIX.BaseDesigner.Drawing;

public abstract class Entity : IComparable<Entity>
{
    /// <summary>
    /// Factor that turns degrees into radians in RotatePoint2D; for example, 90 times this value is
    /// π/2.
    /// </summary>
    public static double degreeToRadian = Math.PI / 180;

    /// <summary>
    /// Only this constructor assigns a new Guid and sets Visible to true. The parameterless
    /// constructor below leaves Visible false.
    /// </summary>
    public Entity(int id)
    {
        ID = id;
        Guid = Guid.NewGuid();
        Visible = true;
    }

    protected Entity() : base() { }

    [Browsable(true), ReadOnly(true), Category("DEBUG")]
    public int ID { get; internal set; }

    [JsonIgnore]
    [Browsable(true), ReadOnly(true), Category("DEBUG")]
    public Guid Guid { get; internal set; }

    [Browsable(false)]
    public bool Visible { get; set; }

    [Browsable(true), DisplayName("Color"), Category("Display")]
    public virtual Color Color { get; set; }

    [Browsable(true), Editor("combo", "layers"), Category("Display")]
    public int Layer { get; set; }

    /// <summary>
    /// MemberwiseClone is shallow, so array and object members stay shared with the copy unless a
    /// subclass overrides this to copy them.
    /// </summary>
    public virtual Entity DeepCopy() => (Entity)MemberwiseClone();

    public abstract void Move(Vector3 distance);
    public abstract void Scale(Vector3 basepoint, double xScale, double yScale);
    public abstract void Rotate(Vector3 rotateAbout, double degreeAngle);
    public abstract void Mirror(Vector3 mirrorStart, Vector3 mirrorEnd);

    /// <summary>
    /// Rotates counter-clockwise about rotateAbout for a positive angle. For example, rotating
    /// (1,0) about the origin by 90 gives cos 0 and sin 1, so X = 0*1 - 1*0 = 0 and Y = 1*1 + 0*0 =
    /// 1, which is (0,1) up to rounding.
    /// </summary>
    protected Vector3 RotatePoint2D(Vector3 rotateAbout, Vector3 ptToRotate, double degree)
    {
        var radian = degree * degreeToRadian;
        var (cos, sin) = (Math.Cos(radian), Math.Sin(radian));
        var X = cos * (ptToRotate.X - rotateAbout.X) - sin * (ptToRotate.Y - rotateAbout.Y) + rotateAbout.X;
        var Y = sin * (ptToRotate.X - rotateAbout.X) + cos * (ptToRotate.Y - rotateAbout.Y) + rotateAbout.Y;
        return new Vector3(X, Y, ptToRotate.Z);
    }

    /// <summary>
    /// Scales the offset from scaleAbout and adds scaleAbout back, so Z comes through unchanged.
    /// For example, about (1,1), the point (3,2) with factors 2 and 3 has offset (2,1), which
    /// becomes (4,3), and the result is (5,4).
    /// </summary>
    protected Vector3 ScalePoint2D(Vector3 scaleAbout, Vector3 ptToScale, double xScale, double yScale)
    {
        var offset = ptToScale - scaleAbout;
        offset.X *= xScale;
        offset.Y *= yScale;
        return offset + scaleAbout;
    }

    /// <summary>
    /// Reflects pt through the point that VisualMath.PointProjectedToLine returns, so X and Y
    /// become 2*pOnLine - pt. The original Z replaces the projection's Z in the result.
    /// </summary>
    protected Vector3 MirrorPoint(Vector3 mirrorStart, Vector3 mirrorEnd, Vector3 pt)
    {
        var mirrorZ = pt.Z;
        var pOnLine = VisualMath.PointProjectedToLine(mirrorStart, mirrorEnd, pt);
        pOnLine.Z = 0;
        var pV = pOnLine - pt;
        var mirrorPt = pOnLine + pV;
        var mirrored = new Vector3(mirrorPt.X, mirrorPt.Y, mirrorZ);
        return mirrored;
    }

    /// <summary>
    /// Only Visible, Layer and Color are compared, so entities with different IDs or Guids can be
    /// equal. A null argument fails the type test and returns false.
    /// </summary>
    public virtual bool Equals(Entity obj)
    {
        if (!(obj is Entity e)) return false;
        return e.Visible == Visible
            && e.Layer == Layer
            && e.Color == Color;
    }

    public virtual double ZDepth() => 0;

    public virtual bool Similar(Entity compare) => false;

    public virtual Vector3 GetBasepoint() => new();

    /// <summary>
    /// Orders by ID in ascending order. A null other sorts before this entity, and equal IDs return
    /// 0.
    /// </summary>
    public virtual int CompareTo(Entity other)
    {
        if (other == null) return 1;
        if (other.ID == ID) return 0;
        else if (ID >= other.ID) return 1;
        else return -1;
    }
}
