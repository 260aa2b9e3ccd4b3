// Stand-in for the native renderer's data types (SelmeVex.*), compiled into Display.dll: plain
// structs the Display wrappers point at. Objects with state hold a handle to a managed object.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SelmeVex.AB_Math
{
    internal struct Vector3
    {
        public double x, y, z;
        public Vector3(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(double s, Vector3 a) => new Vector3(s * a.x, s * a.y, s * a.z);
        public double Length() => Math.Sqrt(x * x + y * y + z * z);
    }

    internal struct Vector2
    {
        public double x, y;
        public Vector2(double x, double y) { this.x = x; this.y = y; }
    }

    /// <summary>An axis-aligned box; empty until the first point is added.</summary>
    internal struct BoundingBox
    {
        public Vector3 min, max;
        public int count;

        public void Add(Vector3 p)
        {
            if (count++ == 0) { min = p; max = p; return; }
            min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
            max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
        }

        public void Add(BoundingBox b)
        {
            if (b.count == 0) return;
            Add(b.min);
            Add(b.max);
        }
    }

    /// <summary>A placement: origin, three axes and a uniform scale.</summary>
    internal struct Plane
    {
        public Vector3 origin, dirX, dirY, dirZ;
        public double scale;

        public Plane(Vector3 origin, Vector3 dirX, Vector3 dirY, double scale)
        {
            this.origin = origin;
            this.dirX = dirX;
            this.dirY = dirY;
            dirZ = new Vector3(dirX.y * dirY.z - dirX.z * dirY.y, dirX.z * dirY.x - dirX.x * dirY.z, dirX.x * dirY.y - dirX.y * dirY.x);
            this.scale = scale;
        }

        public Vector3 Origin() => origin;
        public Vector3 DirX() => dirX;
        public Vector3 DirY() => dirY;
        public Vector3 DirZ() => dirZ;

        /// <summary>Maps a point given in plane coordinates to model coordinates.</summary>
        public Vector3 ToModel(Vector3 p) => origin + (scale * p.x) * dirX + (scale * p.y) * dirY + (scale * p.z) * dirZ;
    }
}

namespace SelmeVex.View
{
    /// <summary>Looks at its origin (the view centre) along -direction; angles in degrees.</summary>
    internal struct Camera
    {
        public AB_Math.Vector3 origin;
        public double angleX, angleY;
    }

    internal enum FaceDisplayMode { Invalid = 0 }

    internal enum EdgeDisplayMode { }
}

namespace SelmeVex.AB_Attributes
{
    internal struct Color
    {
        public float r, g, b, a;
    }

    internal struct PointAt
    {
        public Color color;
        public int style;
        public float size, thickness;
    }

    internal enum GridStyle { Dots = 1 }
}

namespace SelmeVex
{
    /// <summary>Native objects that carry state hold a GC handle to it; this reads and frees it.</summary>
    internal struct Handle
    {
        public IntPtr value;

        public static Handle Of(object o) => new Handle { value = GCHandle.ToIntPtr(GCHandle.Alloc(o)) };
        public object Target => value == IntPtr.Zero ? null : GCHandle.FromIntPtr(value).Target;

        public void Free()
        {
            if (value != IntPtr.Zero) GCHandle.FromIntPtr(value).Free();
            value = IntPtr.Zero;
        }
    }
}

namespace SelmeVex.Entities
{
    internal struct Entity
    {
        public Handle data;
        public EntityData Data => (EntityData)data.Target;
    }
}

namespace SelmeVex.FaceMaterials
{
    internal struct FaceMaterial
    {
        public Handle data;
        public MaterialData Data => (MaterialData)data.Target;
    }

    /// <summary>What the renderer keeps of a face material: its name, kind and parameters.</summary>
    internal class MaterialData
    {
        public string AppName;
        public string Kind;
        public Dictionary<string, object> Values = new Dictionary<string, object>();
    }
}

namespace SelmeVex.AB_PixelData
{
    internal struct PixelData
    {
        public Handle data;
        public byte[] Bytes => (byte[])data.Target;
    }
}

namespace SelmeVex.AB_Convert_ProjectExplorer_NET
{
    internal struct ProjectExplorer
    {
        public Handle data;
        public ExplorerData Data => (ExplorerData)data.Target;

        // Record types of the native explorer's vectors (used only by Module1's STL helpers).
        internal struct Surface { }
        internal struct AuxData { }
        internal struct CalcData { }
    }

    /// <summary>
    /// What the stand-in knows of a calculation folder: it reads no calculation files, so it holds
    /// no surfaces, and reports a read error when the folder does not exist.
    /// </summary>
    internal class ExplorerData
    {
        public string Directory;
        public bool ReadErrors;
        public List<string> Shown = new List<string>();
    }
}

namespace SelmeVex.RenderService
{
    internal struct RenderService
    {
        public Handle data;
        public RendererState State => (RendererState)data.Target;

        public RendererState.DebugPart Debug() => new RendererState.DebugPart(State);
        public RendererState.ScenePart Scene() => new RendererState.ScenePart(State);
    }
}
