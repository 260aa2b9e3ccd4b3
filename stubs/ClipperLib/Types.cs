// Stand-in for ClipperLib's point, join/end kinds and result tree: the members the Offset command uses.
using System.Collections.Generic;

namespace ClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y)
        {
            X = x;
            Y = y;
        }
    }

    public enum JoinType
    {
        jtMiter,
    }

    public enum EndType
    {
        etClosedPolygon,
        etOpenButt,
    }

    /// <summary>
    /// One outline of a result: outer outlines hold their holes as children, holes the outlines
    /// inside them.
    /// </summary>
    public class PolyNode
    {
        internal PolyNode parent;
        internal readonly List<PolyNode> children = new List<PolyNode>();

        public List<IntPoint> Contour { get; } = new List<IntPoint>();

        /// <summary>
        /// The next node in depth-first order (children before siblings); null after the last.
        /// </summary>
        public PolyNode GetNext()
        {
            if (children.Count > 0)
                return children[0];
            for (PolyNode node = this; node.parent != null; node = node.parent)
            {
                int i = node.parent.children.IndexOf(node);
                if (i + 1 < node.parent.children.Count)
                    return node.parent.children[i + 1];
            }
            return null;
        }
    }

    /// <summary>
    /// The root of a result; it has no contour of its own.
    /// </summary>
    public class PolyTree : PolyNode
    {
        public PolyNode GetFirst()
        {
            return children.Count > 0 ? children[0] : null;
        }

        internal void Clear()
        {
            children.Clear();
        }
    }
}
