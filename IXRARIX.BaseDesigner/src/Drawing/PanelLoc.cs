/*
 * Represents a panel location marker: a square drawn around Basepoint, with a tag name and a list
 * of circuit records. Scaling and rotating store their effect in ShapeScale and Orientation, which
 * GetVertices reads to size and turn the square. DeepCopy copies properties by reflection and
 * gives the copy its own circuit list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Drawing
{
    public class PanelLoc : Shape
    {
        /// <summary>
        /// New markers start magenta, with a dashed line style and an empty circuit list.
        /// </summary>
        public PanelLoc(int id, Vector3 basepoint)
            : base(id)
        {
            Basepoint = basepoint;
            Circuits = new List<Products.PanelCircuitInfo>();
            Color = System.Drawing.Color.Magenta;
            Style = new LineStyle(5, LineStyle.openGLStyles.DASHED);
        }

        private PanelLoc()
        { }

        [Browsable(true)]
        [DisplayName("Tag")]
        [Category("Panel Location")]
        public string Name { get; set; }

        [Browsable(false)]
        public FillStyle Fill { get; set; }

        [Browsable(true)]
        [Category("Panel Location")]
        public List<Products.PanelCircuitInfo> Circuits { get; set; }

        public override void Move(Vector3 distance)
        {
            Basepoint = Basepoint + distance;
        }

        /// <summary>
        /// yScale only moves the basepoint, and xScale alone multiplies ShapeScale, so the square
        /// stays square. For example, ShapeScale 1 and xScale 2 give 2, doubling the side from 2.3
        /// to 4.6.
        /// </summary>
        public override void Scale(Vector3 basepoint,double xScale,double yScale)
        {
            Basepoint = ScalePoint2D(basepoint, Basepoint, xScale, yScale);
            ShapeScale *= xScale;
        }

        public override void Rotate(Vector3 rotateAbout, double degreeAngle)
        {
            Basepoint = RotatePoint2D(rotateAbout, Basepoint, degreeAngle);
            // Orientation adds up and is not wrapped into 0 to 360.
            Orientation += degreeAngle;
        }

        public override void Mirror(Vector3 mirrorStart, Vector3 mirrorEnd)
        {
            // Points one negated axis away from the basepoint are mirrored along with it. The
            // normalised directions from the new basepoint to those images replace the three axes,
            // and Tilt is cleared.
            Vector3 iaVector = Basepoint + RotationMaxtrix.I.Negative();
            Vector3 jaVector = Basepoint + RotationMaxtrix.J.Negative();
            Vector3 kaVector = Basepoint + RotationMaxtrix.K.Negative();
            Basepoint = MirrorPoint(mirrorStart, mirrorEnd, Basepoint);
            Vector3 newiaVector = MirrorPoint(mirrorStart, mirrorEnd, iaVector);
            Vector3 newjaVector = MirrorPoint(mirrorStart, mirrorEnd, jaVector);
            Vector3 newkaVector = MirrorPoint(mirrorStart, mirrorEnd, kaVector);

            newiaVector = newiaVector - Basepoint;
            newjaVector = newjaVector - Basepoint;
            newkaVector = newkaVector - Basepoint;

            newiaVector.Normalize();
            newjaVector.Normalize();
            newkaVector.Normalize();

            RotationMaxtrix.I = newiaVector;
            RotationMaxtrix.J = newjaVector;
            RotationMaxtrix.K = newkaVector;
            Tilt = 0;
        }

        public override Entity DeepCopy()
        {
            Entity retVal = null;
            try
            {
                // The runtime type needs a public constructor taking (int, Vector3). If there is
                // none, it throws, or the result is not an Entity, null is returned instead of an
                // exception.
                retVal = Activator.CreateInstance(this.GetType(), new object[] { ID, Basepoint }) as Entity;
                if (retVal == null)
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
            retVal.ID = ID;
            // Each public property that can be read and written is copied by plain assignment, so
            // any reference-typed value such as Fill is shared. Circuits is skipped and rebuilt
            // below from each entry's DeepCopy.
            System.Reflection.PropertyInfo[] pis = this.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo pi in pis)
            {
                if ((!pi.CanRead) || (!pi.CanWrite))
                {
                    continue;
                }
                if (pi.Name == "Circuits")
                { continue; }
                pi.SetValue(retVal, pi.GetValue(this));
            }
            // With no source list, the copy keeps whatever list its constructor created.
            if (Circuits != null)
            {
                PanelLoc pl = retVal as PanelLoc;
                if (pl != null)
                {
                    pl.Circuits = new List<Products.PanelCircuitInfo>();
                    foreach (Products.PanelCircuitInfo info in Circuits)
                    {
                        pl.Circuits.Add(info.DeepCopy());
                    }
                }
            }
            return retVal;
        }

        public Vector3[] GetVertices()
        {
            // This is half the side, 2.3 times ShapeScale over 2. With ShapeScale 1, the corners
            // sit 1.15 from the basepoint on each axis.
            double size = (2.3 * this.ShapeScale) / 2.0;
            List<Vector3> vertices = new List<Vector3>();
            // Five points with the first repeated close the square; each point is then rotated
            // about the basepoint by Orientation.
            vertices.AddRange(new Vector3[] {
                new Vector3(Basepoint.X - size, Basepoint.Y - size, Basepoint.Z),
                new Vector3(Basepoint.X + size, Basepoint.Y - size, Basepoint.Z),
                new Vector3(Basepoint.X + size, Basepoint.Y + size, Basepoint.Z),
                new Vector3(Basepoint.X - size , Basepoint.Y + size, Basepoint.Z),
                new Vector3(Basepoint.X - size, Basepoint.Y - size, Basepoint.Z)
            });
            List<Vector3> rotatedVertices = new List<Vector3>();
            foreach (Vector3 vertex in vertices)
            {
                rotatedVertices.Add(this.RotatePoint2D(this.Basepoint, vertex, Orientation));
            }

            return rotatedVertices.ToArray();
        }
    }
}
