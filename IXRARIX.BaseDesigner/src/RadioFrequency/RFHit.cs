/*
 * Records a wall crossing and classifies its angle as entering, leaving or parallel.
 */
using System;

namespace IXRARIX.BaseDesigner.RadioFrequency
{
    public class RFHit
    {
        public enum HitDirection
        {
            enter = 0,
            leave = 1,
            parallel = 2,
        }
        public RFHit(RFWall wall, RFEntity area, double mag, double angle)
        {
            Wall = wall;
            Area = area;
            Magnitude = mag;

            // Angles under a right angle mean entering and are kept; larger ones mean leaving and
            // are mirrored, so 2.0 rad becomes about 1.14 rad. Exactly PI/2 keeps the parallel
            // defaults.
            if (angle < Math.PI / 2)
            {
                Direction = HitDirection.enter;
                Angle = angle;
            }
            else if (angle > Math.PI / 2)
            {
                Direction = HitDirection.leave;
                Angle = Math.PI - angle;
            }
        }

        public RFWall Wall { get; internal set; }
        public RFEntity Area { get; internal set; }
        public double Magnitude { get; internal set; }

        /// <summary>
        /// These initial values stand unless the constructor overwrites them.
        /// </summary>
        public HitDirection Direction { get; internal set; } = HitDirection.parallel;
        public double Angle { get; internal set; } = Math.PI / 2;
    }
}
