/*
 * Shorter Spline constructors that chain to the full one with an empty segment list; the one
 * without closed makes an open spline.
 */
using System.Collections.Generic;
using Display.AttributeSystem;
using Display.Entities.Data;
using Display.Math;

namespace Display.Entities
{
    public partial class Spline  : Entity
    {
        public Spline(int appId, List<Vector3> points, bool closed, WireAt attributes) : this(appId, points, closed, new List<Segment>(), attributes)
        {
        }
        public Spline(int appId, List<Vector3> points, WireAt attributes) : this(appId, points, false, new List<Segment>(), attributes)
        {
        }
    }
}
