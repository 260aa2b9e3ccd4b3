using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Drawing
{
    /// <summary>
    /// A named closed outline of a room, with its ceiling height.
    /// </summary>
    [DisplayName("Room")]
    public class Room : Polyline
    {
        public Room(int id, string label) : this(id, label, new Vector3[0]) { }

        public Room(int id, string label, Vector3[] vertices) : base(id, vertices, true)
        {
            Label = label;
        }

        private Room() : base() { }

        [Browsable(true), DisplayName("Name"), Category("Room")]
        public string Label { get; set; }

        [Browsable(true), Category("Room")]
        public string Description { get; set; }

        [Browsable(true), Category("Room")]
        public double Height { get; set; }

        [Browsable(true), ReadOnly(true), Category("Room")]
        public double Area => PolygonArea();

        /// <summary>
        /// The polygons drawn as the room's fill (the outline less inner rooms); worked out by
        /// the entity manager, not saved.
        /// </summary>
        [Browsable(false)]
        public List<List<Vector3>> FillPaths { get; set; }

        public override Entity DeepCopy()
        {
            var copy = (Room)base.DeepCopy();
            if (FillPaths != null)
                copy.FillPaths = FillPaths.ConvertAll(p => new List<Vector3>(p));
            return copy;
        }

        public override bool Equals(Entity obj)
        {
            if (!(obj is Room r)) return false;
            return base.Equals(obj) && r.Label == Label && r.Description == Description && r.Height == Height;
        }

        public override string ToString() => Label;
    }
}
