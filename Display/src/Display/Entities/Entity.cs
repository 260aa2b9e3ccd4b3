using System;
using System.Collections.Generic;
using Display.AttributeSystem;
using Display.Entities.Data;
using Display.Math;
using SelmeVex.Entities;

namespace Display.Entities
{
    /// <summary>
    /// Base of every display entity: the renderer's record of it, named by the application id
    /// the caller gives (several entities may share one id; picking reports the id).
    /// </summary>
    public class Entity : IDisposable
    {
        internal unsafe SelmeVex.Entities.Entity* m_Instance;
        internal bool ownedByDisplay;
        internal readonly EntityData data;

        internal unsafe Entity(int appId, string kind)
        {
            data = new EntityData { AppId = (uint)appId, Kind = kind };
            m_Instance = Module1.Entity_New(data);
        }

        public int AppId
        {
            get { return (int)data.AppId; }
        }

        internal void Apply(Attributes attributes)
        {
            if (attributes != null) attributes.ApplyTo(data);
        }

        internal static List<SelmeVex.AB_Math.Vector3> Native(List<Vector3> points)
        {
            List<SelmeVex.AB_Math.Vector3> list = new List<SelmeVex.AB_Math.Vector3>();
            foreach (Vector3 p in points) list.Add(p.m_Instance);
            return list;
        }

        ~Entity()
        {
            Dispose(false);
        }

        /// <summary>
        /// The renderer keeps its own reference to what it was handed, so the handle is released
        /// here whether or not the display holds the entity.
        /// </summary>
        private unsafe void ReleaseInstance()
        {
            SelmeVex.Entities.Entity* instance = m_Instance;
            if (instance != null)
            {
                Module1.Entity_Destructor(instance);
                Module1.delete(instance, 16UL);
                m_Instance = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            ReleaseInstance();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class Point : Entity
    {
        public Point(int appId, Vector3 location, PointAt attributes) : base(appId, "Point")
        {
            data.Points.Add(location.m_Instance);
            Apply(attributes);
        }
    }

    public class PointImage : Entity
    {
        public PointImage(int appId, string fileName, Vector3 location, double scale) : base(appId, "PointImage")
        {
            data.File = fileName;
            data.Points.Add(location.m_Instance);
            data.Plane.scale = scale;
        }
    }

    public class PolyLine : Entity
    {
        public PolyLine(int appId, List<Vector3> points, WireAt attributes) : this(appId, points, false, attributes)
        {
        }

        public PolyLine(int appId, List<Vector3> points, bool closed, WireAt attributes) : base(appId, "PolyLine")
        {
            data.Points.AddRange(Native(points));
            data.Closed = closed;
            Apply(attributes);
        }
    }

    public partial class Spline
    {
        /// <summary>The points are knot, control, control, knot for each curve segment in turn.</summary>
        public Spline(int appId, List<Vector3> points, bool closed, List<Segment> segments, WireAt attributes) : base(appId, "Spline")
        {
            data.Points.AddRange(Native(points));
            data.Closed = closed;
            Segments = segments;
            Apply(attributes);
        }

        public List<Segment> Segments { get; }
    }

    /// <summary>A circular arc in the plane, angles in degrees counter-clockwise from the plane's X axis.</summary>
    public class Arc : Entity
    {
        public Arc(int appId, Plane plane, double radius, WireAt attributes) : this(appId, plane, radius, 0.0, 360.0, attributes)
        {
        }

        public unsafe Arc(int appId, Plane plane, double radius, double startAngle, double endAngle, WireAt attributes) : base(appId, "Arc")
        {
            data.Plane = *plane.m_Instance;
            data.Radius = radius;
            data.StartAngle = startAngle;
            data.EndAngle = endAngle;
            Apply(attributes);
        }
    }

    public class CircleFill : Entity
    {
        public unsafe CircleFill(int appId, Plane plane, double radius, FillAt attributes) : base(appId, "CircleFill")
        {
            data.Plane = *plane.m_Instance;
            data.Radius = radius;
            Apply(attributes);
        }
    }

    /// <summary>An arrow head with its tip at the location, pointing along the direction.</summary>
    public class Arrow : Entity
    {
        public Arrow(int appId, Vector3 location, Vector3 direction, ArrowAt attributes) : base(appId, "Arrow")
        {
            data.Points.Add(location.m_Instance);
            data.Points.Add(Vector3.Normalize(direction).m_Instance);
            Apply(attributes);
        }
    }

    /// <summary>Filled triangles: every three vertices make one.</summary>
    public class FaceFill : Entity
    {
        public FaceFill(int appId, List<Vector3> vertices, FillAt attributes) : base(appId, "Fill")
        {
            data.Points.AddRange(Native(vertices));
            Apply(attributes);
        }
    }

    /// <summary>Triangles given by index triples into the vertices, with a normal per vertex.</summary>
    public class Face : Entity
    {
        public Face(int appId, List<Vector3> vertices, List<Vector3> normals, List<int> indexes, FaceAt attributes) : base(appId, "Face")
        {
            data.Points.AddRange(Native(vertices));
            data.Indexes = new List<int>(indexes);
            data.Area = true;
            Normals = normals;
            Apply(attributes);
        }

        public List<Vector3> Normals { get; }
    }

    public partial class Text
    {
        /// <summary>A width of 0 lets the text take the width of its longest line.</summary>
        public unsafe Text(int appId, string text, Plane plane, double width, double height, TextAt attributes) : base(appId, "Text")
        {
            data.Text = text;
            data.Plane = *plane.m_Instance;
            data.Width = width;
            data.Height = height;
            data.Area = true;
            Apply(attributes);
        }
    }

    /// <summary>The mask behind a text: the text's box filled in the attribute colour.</summary>
    public class TextFill : Entity
    {
        public unsafe TextFill(int appId, string text, Plane plane, double width, double height, TextAt attributes) : base(appId, "TextFill")
        {
            data.Text = text;
            data.Plane = *plane.m_Instance;
            data.Width = width;
            data.Height = height;
            data.Area = true;
            Apply(attributes);
        }
    }

    /// <summary>An image file shown Width by Height, centred on the plane origin.</summary>
    public class Image : Entity
    {
        public unsafe Image(int appId, string fileName, Plane plane, double width, double height, ImageAt attributes) : base(appId, "Image")
        {
            data.File = fileName;
            data.Plane = *plane.m_Instance;
            data.Width = width;
            data.Height = height;
            data.Area = true;
            Apply(attributes);
        }
    }

    /// <summary>
    /// A block definition: its entities are drawn only through block instances that name the
    /// block's id.
    /// </summary>
    public class Block : Entity
    {
        public Block(int appId, List<Entity> entities) : base(appId, "Block")
        {
            foreach (Entity e in entities)
            {
                data.Children.Add(e.data);
                e.ownedByDisplay = true;
            }
        }
    }

    /// <summary>The block with id blockId drawn at the plane; sub-entities travel with the instance.</summary>
    public class BlockInstance : Entity
    {
        public BlockInstance(int appId, Plane plane, int blockId) : this(appId, plane, blockId, new List<Entity>(), null)
        {
        }

        public BlockInstance(int appId, Plane plane, int blockId, WireAt attributes) : this(appId, plane, blockId, new List<Entity>(), attributes)
        {
        }

        public BlockInstance(int appId, Plane plane, int blockId, List<Entity> subEntities) : this(appId, plane, blockId, subEntities, null)
        {
        }

        public unsafe BlockInstance(int appId, Plane plane, int blockId, List<Entity> subEntities, WireAt attributes) : base(appId, "BlockInstance")
        {
            data.Plane = *plane.m_Instance;
            data.BlockId = (uint)blockId;
            foreach (Entity e in subEntities)
            {
                data.Children.Add(e.data);
                e.ownedByDisplay = true;
            }
            Apply(attributes);
        }
    }

    /// <summary>A block instance of a product assembly.</summary>
    public class AssemblyInstance : BlockInstance
    {
        public AssemblyInstance(int appId, Plane plane, int blockId) : base(appId, plane, blockId)
        {
        }

        public AssemblyInstance(int appId, Plane plane, int blockId, WireAt attributes) : base(appId, plane, blockId, attributes)
        {
        }
    }
}
