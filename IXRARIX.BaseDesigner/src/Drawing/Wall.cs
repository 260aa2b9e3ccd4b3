using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Drawing
{
    /// <summary>
    /// A wall drawn as a polyline along its centre.
    /// </summary>
    [DisplayName("Wall")]
    public class Wall : Polyline
    {
        public Wall(int id, Vector3[] vertices) : base(id, vertices) { }

        public Wall(int id, Vector3[] vertices, bool closed, LineStyle style) : base(id, vertices, closed, style) { }

        private Wall() : base() { }
    }
}
