using System;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Drawing
{
    /// <summary>
    /// A rectangle centred on Basepoint: Width runs along X and Length along Y before the shape's
    /// Orientation turns it about the centre.
    /// </summary>
    [DisplayName("Rectangle")]
    public class Rectangle : Shape
    {
        public Rectangle(int id) : base(id)
        {
        }

        public Rectangle(int id, Vector3 basepoint, double width, double length) : base(id)
        {
            Basepoint = basepoint;
            Width = width;
            Length = length;
        }

        protected Rectangle() : base() { }

        [Browsable(true), Category("Rectangle")]
        public virtual double Width { get; set; }

        [Browsable(true), Category("Rectangle")]
        public virtual double Length { get; set; }

        [Browsable(false), DisplayName("Area"), Category("Rectangle")]
        public virtual double Area => Math.Abs(Width * Length);

        /// <summary>
        /// The four corners, counter-clockwise from bottom-left (in the unrotated frame):
        /// bottom-left, bottom-right, top-right, top-left, each turned by Orientation about the
        /// centre.
        /// </summary>
        public Vector3[] GetVertices()
        {
            double w = Width / 2, l = Length / 2;
            var verts = new Vector3[]
            {
                new Vector3(Basepoint.X - w, Basepoint.Y - l, Basepoint.Z),
                new Vector3(Basepoint.X + w, Basepoint.Y - l, Basepoint.Z),
                new Vector3(Basepoint.X + w, Basepoint.Y + l, Basepoint.Z),
                new Vector3(Basepoint.X - w, Basepoint.Y + l, Basepoint.Z),
            };
            double angle = Orientation;
            if (angle != 0)
            {
                for (int i = 0; i < verts.Length; i++)
                    verts[i] = RotatePoint2D(Basepoint, verts[i], angle);
            }
            return verts;
        }

        /// <summary>
        /// The axis-aligned box around the (possibly rotated) rectangle, as a new rectangle.
        /// </summary>
        public Rectangle GetBounds()
        {
            var verts = GetVertices();
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (var v in verts)
            {
                minX = Math.Min(minX, v.X);
                minY = Math.Min(minY, v.Y);
                maxX = Math.Max(maxX, v.X);
                maxY = Math.Max(maxY, v.Y);
            }
            return new Rectangle(ID, new Vector3((minX + maxX) / 2, (minY + maxY) / 2, Basepoint.Z), maxX - minX, maxY - minY);
        }

        public bool PointInRectangle(Vector3 pt) => VisualMath.PointInRectangle(this, pt);

        /// <summary>
        /// Grows the rectangle by x on its left and right sides and by y on its top and bottom.
        /// </summary>
        public void Buffer(double x, double y)
        {
            Width += 2 * x;
            Length += 2 * y;
        }

        /// <summary>
        /// The centre is scaled about basepoint and the sides by the same factors.
        /// </summary>
        public override void Scale(Vector3 basepoint, double xScale, double yScale)
        {
            Basepoint = ScalePoint2D(basepoint, Basepoint, xScale, yScale);
            Width *= Math.Abs(xScale);
            Length *= Math.Abs(yScale);
        }

        public override Entity DeepCopy() => (Rectangle)MemberwiseClone();

        public override bool Equals(Entity obj)
        {
            if (!(obj is Rectangle r)) return false;
            return base.Equals(obj) && Math.Abs(r.Width - Width) < .01 && Math.Abs(r.Length - Length) < .01;
        }
    }
}
