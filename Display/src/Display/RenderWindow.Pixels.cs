namespace Display
{
    using System;
    using System.Collections.Generic;
    using Display.Entities;
    using Display.Entities.Data;
    using Display.Math;

    public partial class RenderWindow
    {
        /// <summary>
        /// Starts a renderer drawing into the window; resourcePath is where its resources are read
        /// from.
        /// </summary>
        public unsafe RenderWindow(IntPtr windowHandle, string resourcePath, int antiAliasLevel, bool debug)
            : base(Module1.RenderService_New(windowHandle, resourcePath, antiAliasLevel, debug))
        {
            Debug_Tools = new Debug_Tools(m_Instance);
            HighLight = new HighLight(m_Instance);
            Lighting = new Lighting(m_Instance);
            Material = new Material(m_Instance);
            Picking = new Picking(m_Instance);
            PickPoint = new PickPoint(m_Instance);
            Preview = new Preview(m_Instance);
            Scene = new Scene(m_Instance);
            Selected = new Selected(m_Instance);
            View = new View(m_Instance);
        }

        /// <summary>The model point under a window pixel, on the plane Z = 0.</summary>
        public unsafe Vector3 PixelLocationTo3D(int positionX, int positionY)
        {
            Vector3 v = new Vector3(Module1.PixelTo3D(m_Instance, positionX, positionY));
            GC.KeepAlive(this);
            return v;
        }

        /// <summary>The window pixel a model point shows at.</summary>
        public unsafe Vector2 ModelLocationTo2D(Vector3 location)
        {
            SelmeVex.AB_Math.Vector2 p = Module1.ModelTo2D(m_Instance, location.m_Instance);
            GC.KeepAlive(this);
            return new Vector2(p.x, p.y);
        }

        /// <summary>The extents that show the plan rectangle between two model corners.</summary>
        public unsafe double ExtentsFromWindow(Vector3 corner1, Vector3 corner2)
        {
            double e = Module1.ExtentsFor(m_Instance, corner1.m_Instance, corner2.m_Instance);
            GC.KeepAlive(this);
            return e;
        }

        public unsafe Pixels DrawToPixels(int width, int height)
        {
            Pixels p = new Pixels(Module1.DrawToPixels(m_Instance, width, height, null));
            GC.KeepAlive(this);
            return p;
        }

        /// <summary>Draws only the given entities, at the current view.</summary>
        public unsafe Pixels DrawToPixels(int width, int height, List<Entity> entities)
        {
            List<SelmeVex.Entities.EntityData> data = new List<SelmeVex.Entities.EntityData>();
            foreach (Entity e in entities)
            {
                data.Add(e.data);
            }
            Pixels p = new Pixels(Module1.DrawToPixels(m_Instance, width, height, data));
            GC.KeepAlive(this);
            return p;
        }

        /// <summary>Writes the scene and the face materials to an XML file that AddFile reads back.</summary>
        public unsafe void SaveEntities(string fileName)
        {
            Module1.SaveEntities(m_Instance, fileName);
            GC.KeepAlive(this);
        }

        public unsafe void AddFile(string fileName)
        {
            Module1.AddFile(m_Instance, fileName);
            GC.KeepAlive(this);
        }

        public unsafe void SetBackgroundColor(ColorRGBA color)
        {
            Module1.SetBackgroundColor(m_Instance, color.ToNative());
            GC.KeepAlive(this);
        }

        public unsafe void SetGridColor(ColorRGBA color)
        {
            Module1.Set(m_Instance, "GridColor", color.ToNative());
            GC.KeepAlive(this);
        }

        public unsafe void SetPageSize(Vector2 size)
        {
            Module1.Set(m_Instance, "PageSize", size.m_Instance);
            GC.KeepAlive(this);
        }

        /// <summary>The rubber-band window between two pixel corners, shown while selecting.</summary>
        public unsafe void SelectionWindow(Vector2 corner1, Vector2 corner2, Picking.WindowMode mode)
        {
            Module1.Set(m_Instance, "SelectionWindow", new[] { corner1.m_Instance, corner2.m_Instance });
            Module1.Set(m_Instance, "SelectionWindowMode", (int)mode);
            GC.KeepAlive(this);
        }
    }
}
