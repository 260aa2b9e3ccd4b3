using Display.zRoot;

namespace Display.Math
{
    /// <summary>An axis-aligned box in model space that grows with each point added.</summary>
    public class BoundingBox : BoundingBoxRoot
    {
        public unsafe BoundingBox() : base(Module1.New(new SelmeVex.AB_Math.BoundingBox()))
        {
        }

        public unsafe void Add(Vector3 point)
        {
            m_Instance->Add(point.m_Instance);
        }
    }
}
