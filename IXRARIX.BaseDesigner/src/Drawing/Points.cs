/*
 * AttributePoint is an entity located at a single base point, and every transform acts on that
 * point. DeepCopy rebuilds the object by reflection. ConnectionPoint is an AttributePoint with a
 * fixed display color.
 */
#region Using Directives
using System;
using System.Drawing;
using System.ComponentModel;
#endregion

namespace IXRARIX.BaseDesigner.Drawing;

public class AttributePoint : Entity
{
    public AttributePoint(int id, Vector3 basepoint) : base(id) 
    {
        Basepoint = basepoint;
    }

    private AttributePoint() : base() { }

    [Browsable(true), DisplayName("Location"), Category("Position"), Editor("2d", "")]
    public Vector3 Basepoint { get; set; }

    public override void Move(Vector3 distance) => Basepoint += distance;

    public override void Scale(Vector3 basepoint, double xScale, double yScale) 
    { 
        Basepoint = ScalePoint2D(basepoint, Basepoint, xScale, yScale); 
    }

    public override void Rotate(Vector3 rotateAbout, double degreeAngle) 
    { 
        Basepoint = RotatePoint2D(rotateAbout, Basepoint, degreeAngle); 
    }

    public override void Mirror(Vector3 mirrorStart, Vector3 mirrorEnd) 
    { 
        Basepoint = MirrorPoint(mirrorStart, mirrorEnd, Basepoint); 
    }

    /// <summary>
    /// Needs a public constructor taking (int, Vector3) on the runtime type, and returns null if
    /// creation fails. It then copies each public property that has both accessors, so
    /// reference-typed values end up shared.
    /// </summary>
    public override Entity DeepCopy()
    {
        Entity newEnt = null;
        try
        {
            newEnt = Activator.CreateInstance(GetType(), ID, Basepoint) as Entity;
            if (newEnt == null) return null;
        }
        catch { return null; }
        newEnt.ID = ID;
        foreach (var property in GetType().GetProperties())
        {
            if(property.CanRead && property.CanWrite)
                property.SetValue(newEnt, property.GetValue(this));
        }
        return newEnt;
    }
}

public class ConnectionPoint : AttributePoint
{
    public ConnectionPoint(int id, Vector3 basepoint) : base(id, basepoint) 
    {
        Color = Color.FromArgb(22, 158, 215);
    }

    /// <summary>
    /// Goes through the public base constructor, so it gets a Guid and Visible true. It does not
    /// get the blue color set by the other constructor.
    /// </summary>
    private ConnectionPoint() : base(-1, new(0, 0, 0)) { }
}
