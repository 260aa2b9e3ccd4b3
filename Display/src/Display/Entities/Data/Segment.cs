using Display.Math;

namespace Display.Entities.Data
{
    /// <summary>
    /// A drawn piece of a spline: from time TRange.X on segment SegRange.X to time TRange.Y on
    /// segment SegRange.Y.
    /// </summary>
    public class Segment
    {
        public Segment(float startTime, int startSegment, float endTime, int endSegment)
        {
            TRange = new Vector2(startTime, endTime);
            SegRange = new Vector2(startSegment, endSegment);
        }

        public Vector2 TRange { get; }

        public Vector2 SegRange { get; }
    }
}
