using System;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Drawing
{
    [DisplayName("Leader")]
    public class Arrow : Entity
    {
        public Arrow(int id, Vector3 location, Vector3 direction)
            : base(id)
        {
            Location = location;
            Direction = direction;
            // The default size is one foot, expressed in the current project's units.
            Size = IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(1, true);
            LocationIsBase = true;
        }

        public bool LocationIsBase { get; set; }
        public Vector3 Location { get; set; }
        public Vector3 Direction { get; set; }
        public double Size { get; set; }

        /// <summary>
        /// Location is transformed here and in the other overrides; rotating also turns Direction
        /// by the same angle. Direction and Size are otherwise left unchanged, so scaling and
        /// mirroring do not change the arrow's heading or size.
        /// </summary>
        public override void Move(Vector3 distance)
        {
            Location += distance;
        }

        public override void Scale(Vector3 basepoint, double xScale, double yScale)
        {
            Location = ScalePoint2D(basepoint, Location, xScale, yScale);
        }

        public override void Rotate(Vector3 rotateAbout, double degreeAngle)
        {
            Location = RotatePoint2D(rotateAbout, Location, degreeAngle);
            Direction = RotatePoint2D(new Vector3(), Direction, degreeAngle);
        }

        public override void Mirror(Vector3 mirrorStart, Vector3 mirrorEnd)
        {
            Location = MirrorPoint(mirrorStart, mirrorEnd, Location);
        }

        private const double Tolerance = 0.01;
        /// <summary>
        /// Location and Direction must match exactly with ==. Size is compared within 0.01.
        /// </summary>
        public override bool Equals(Entity obj)
        {
            Arrow arr = obj as Arrow;
            if (arr == null)
            { return false; }
            bool retVal =
              base.Equals(arr) &&
              arr.Location == Location &&
              arr.Direction == Direction &&
              Math.Abs(arr.Size - Size) < Tolerance;

            return retVal;
        }
    }
}
