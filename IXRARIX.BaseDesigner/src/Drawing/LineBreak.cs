/*
 * LineBreak holds a segment index, a Time value on that segment and a Width, which the size
 * argument fills.
 */
namespace IXRARIX.BaseDesigner.Drawing;

public struct LineBreak
{
	public int Segment;
	public double Time;
	public double Width;
	
	public LineBreak(int segment, double time, double size)
    {
		Segment = segment;
		Time = time;
		Width = size;
    }
}
