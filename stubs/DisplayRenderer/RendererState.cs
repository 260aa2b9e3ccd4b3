// Stand-in for the native OpenGL renderer (RenderService): keeps what the Display wrappers hand it
// (scene, blocks, preview, selection, materials, settings, view) and answers picking, extents and
// pixel questions from that. It renders with System.Drawing only where pixels are asked for.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SelmeVex.AB_Math;
using SelmeVex.Entities;

namespace SelmeVex.RenderService
{
    internal class RendererState
    {
        public IntPtr WindowHandle;
        public string ResourcePath;
        public int AntiAlias;
        public bool GLDebug;

        public readonly List<EntityData> Scene = new List<EntityData>();
        public readonly Dictionary<uint, EntityData> Blocks = new Dictionary<uint, EntityData>();
        public readonly List<EntityData> Preview = new List<EntityData>();
        public readonly List<EntityData> PickPoints = new List<EntityData>();
        public readonly HashSet<uint> Selected = new HashSet<uint>();
        public readonly HashSet<uint> HighLighted = new HashSet<uint>();
        public readonly Dictionary<string, FaceMaterials.MaterialData> Materials = new Dictionary<string, FaceMaterials.MaterialData>();
        public readonly Dictionary<string, object> Settings = new Dictionary<string, object>();

        public int Width = 1, Height = 1;
        public View.Camera Camera;
        public double Extents = 100.0;
        public int Aperture = 21;
        public bool PickGeneration = true;
        public AB_Attributes.Color Background = new AB_Attributes.Color { r = 1, g = 1, b = 1, a = 1 };

        // ---- view: a plan view centred on the camera origin, Extents model units high ----

        public double UnitsPerPixel => Extents / Math.Max(1, Height);
        public double ExtentsX => UnitsPerPixel * Width;
        public double ExtentsY => Extents;

        public Vector3 PixelTo3D(double px, double py)
        {
            return new Vector3(Camera.origin.x + (px - Width / 2.0) * UnitsPerPixel,
                               Camera.origin.y - (py - Height / 2.0) * UnitsPerPixel, 0);
        }

        public Vector2 ModelTo2D(Vector3 p)
        {
            return new Vector2((p.x - Camera.origin.x) / UnitsPerPixel + Width / 2.0,
                               Height / 2.0 - (p.y - Camera.origin.y) / UnitsPerPixel);
        }

        /// <summary>The extents that show the rectangle between two model corners.</summary>
        public double ExtentsFor(Vector3 a, Vector3 b)
        {
            double dx = Math.Abs(b.x - a.x), dy = Math.Abs(b.y - a.y);
            return Math.Max(dy, dx * Math.Max(1, Height) / Math.Max(1, Width));
        }

        public void ZoomTo(BoundingBox box)
        {
            if (box.count == 0) return;
            Camera.origin = new Vector3((box.min.x + box.max.x) / 2, (box.min.y + box.max.y) / 2, (box.min.z + box.max.z) / 2);
            double e = ExtentsFor(box.min, box.max);
            if (e > 0) Extents = e;
        }

        /// <summary>Scales the extents by (1 + delta), keeping the model point under the pixel in place.</summary>
        public void Zoom(double delta, double px, double py)
        {
            Vector3 before = PixelTo3D(px, py);
            Extents *= 1 + delta;
            Vector3 after = PixelTo3D(px, py);
            Camera.origin = Camera.origin + (before - after);
        }

        public void Pan(double dxPixels, double dyPixels)
        {
            Camera.origin = new Vector3(Camera.origin.x - dxPixels * UnitsPerPixel, Camera.origin.y + dyPixels * UnitsPerPixel, Camera.origin.z);
        }

        public BoundingBox SceneBounds()
        {
            BoundingBox box = new BoundingBox();
            foreach (EntityData e in Scene)
                foreach (Vector3[] part in e.Parts(this))
                    foreach (Vector3 p in part) box.Add(p);
            return box;
        }

        // ---- scene ----

        public void AddToScene(EntityData e)
        {
            RegisterBlocks(e);
            if (e.Kind != "Block") Scene.Add(e);
        }

        private void RegisterBlocks(EntityData e)
        {
            if (e.Kind != "Block") return;
            Blocks[e.AppId] = e;
            foreach (EntityData c in e.Children) RegisterBlocks(c);
        }

        /// <summary>A block definition from the scene, else one handed to the preview.</summary>
        public EntityData FindBlock(uint appId)
        {
            EntityData block;
            if (Blocks.TryGetValue(appId, out block)) return block;
            return FindIn(Preview, appId);
        }

        private static EntityData FindIn(List<EntityData> list, uint appId)
        {
            foreach (EntityData e in list)
            {
                if (e.Kind != "Block") continue;
                if (e.AppId == appId) return e;
                EntityData inner = FindIn(e.Children, appId);
                if (inner != null) return inner;
            }
            return null;
        }

        public void RemoveFromScene(uint appId)
        {
            Scene.RemoveAll(e => e.AppId == appId);
            Blocks.Remove(appId);
        }

        public void ClearScene()
        {
            Scene.Clear();
            Blocks.Clear();
        }

        // ---- picking, in pixels ----

        public List<uint> Pick(Vector2 c1, Vector2 c2, bool insideOnly)
        {
            double x1 = Math.Min(c1.x, c2.x), x2 = Math.Max(c1.x, c2.x);
            double y1 = Math.Min(c1.y, c2.y), y2 = Math.Max(c1.y, c2.y);
            List<uint> ids = new List<uint>();
            // The last entity added is drawn on top, so it is reported first.
            for (int i = Scene.Count - 1; i >= 0; i--)
            {
                EntityData e = Scene[i];
                if (!e.Pickable || ids.Contains(e.AppId)) continue;
                List<Vector2[]> parts = e.Parts(this).Select(p => p.Select(ModelTo2D).ToArray()).ToList();
                if (parts.Count == 0) continue;
                bool hit = insideOnly
                    ? parts.All(p => p.All(q => q.x >= x1 && q.x <= x2 && q.y >= y1 && q.y <= y2))
                    : parts.Any(p => Touches(p, e.Area, x1, y1, x2, y2));
                if (hit) ids.Add(e.AppId);
            }
            return ids;
        }

        private static bool Touches(Vector2[] p, bool area, double x1, double y1, double x2, double y2)
        {
            foreach (Vector2 q in p)
                if (q.x >= x1 && q.x <= x2 && q.y >= y1 && q.y <= y2) return true;
            for (int i = 0; i + 1 < p.Length; i++)
                if (SegmentHitsRect(p[i], p[i + 1], x1, y1, x2, y2)) return true;
            return area && Contains(p, new Vector2((x1 + x2) / 2, (y1 + y2) / 2));
        }

        private static bool SegmentHitsRect(Vector2 a, Vector2 b, double x1, double y1, double x2, double y2)
        {
            // Liang-Barsky clipping of the segment against the rectangle.
            double t0 = 0, t1 = 1, dx = b.x - a.x, dy = b.y - a.y;
            double[] pp = { -dx, dx, -dy, dy };
            double[] qq = { a.x - x1, x2 - a.x, a.y - y1, y2 - a.y };
            for (int i = 0; i < 4; i++)
            {
                if (pp[i] == 0) { if (qq[i] < 0) return false; continue; }
                double t = qq[i] / pp[i];
                if (pp[i] < 0) t0 = Math.Max(t0, t); else t1 = Math.Min(t1, t);
                if (t0 > t1) return false;
            }
            return true;
        }

        private static bool Contains(Vector2[] poly, Vector2 pt)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if ((poly[i].y > pt.y) != (poly[j].y > pt.y) &&
                    pt.x < (poly[j].x - poly[i].x) * (pt.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                    inside = !inside;
            return inside;
        }

        // ---- pixels ----

        /// <summary>Renders the given entities (or the scene) in plan at the current view, 24-bit BGR rows.</summary>
        public Bitmap Render(int width, int height, IEnumerable<EntityData> entities)
        {
            int w0 = Width, h0 = Height;
            Width = Math.Max(1, width);
            Height = Math.Max(1, height);
            try
            {
                Bitmap bm = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                using (Graphics g = Graphics.FromImage(bm))
                {
                    g.Clear(ToColor(Background));
                    foreach (EntityData e in entities ?? Scene)
                    {
                        bool marked = HighLighted.Contains(e.AppId) || Selected.Contains(e.AppId);
                        Color c = marked ? Color.Orange : ToColor(e.Color);
                        Image picture = e.Kind == "Image" ? Picture(e.File) : null;
                        foreach (Vector3[] part in e.Parts(this))
                        {
                            PointF[] pts = part.Select(ModelTo2D).Select(q => new PointF(InView(q.x, Width), InView(q.y, Height))).ToArray();
                            if (picture != null)
                            {
                                // An image's picture fills its box (top-left, top-right and
                                // bottom-left corners), outlined when selected.
                                g.DrawImage(picture, new[] { pts[3], pts[2], pts[0] });
                                if (marked) using (Pen pen = new Pen(c)) g.DrawLines(pen, pts);
                            }
                            else if (e.Area && pts.Length > 2) using (Brush b = new SolidBrush(c)) g.FillPolygon(b, pts);
                            else if (pts.Length > 1) using (Pen pen = new Pen(c)) g.DrawLines(pen, pts);
                            else if (pts.Length == 1) using (Brush b = new SolidBrush(c)) g.FillRectangle(b, pts[0].X - 1, pts[0].Y - 1, 3, 3);
                        }
                    }
                }
                return bm;
            }
            finally
            {
                Width = w0;
                Height = h0;
            }
        }

        /// <summary>A point on the view's far edge (a zoom to fit puts the extents' lines there) goes in its last pixel.</summary>
        private static float InView(double v, int size) => (float)(v >= size && v < size + 1 ? size - 1 : v);

        private readonly Dictionary<string, Image> Pictures = new Dictionary<string, Image>();

        /// <summary>An image file's picture, read once (as a managed file, so a '\' path opens under Mono); null when it can't be read.</summary>
        private Image Picture(string file)
        {
            Image picture = null;
            if (file != null && !Pictures.TryGetValue(file, out picture))
            {
                try { picture = Image.FromStream(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(file))); }
                catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException || ex is ArgumentException) { }
                Pictures[file] = picture;
            }
            return picture;
        }

        private static Color ToColor(AB_Attributes.Color c)
        {
            return Color.FromArgb(Clamp(c.a), Clamp(c.r), Clamp(c.g), Clamp(c.b));
        }

        private static int Clamp(float v) => Math.Max(0, Math.Min(255, (int)Math.Round(v * 255)));

        // ---- the native accessors the Display wrappers go through ----

        internal struct DebugPart
        {
            private readonly RendererState s;
            public DebugPart(RendererState s) { this.s = s; }
            private void Raise(string kind) => SelmeVex.EvneZo.SendErrorToNet_Net.HandleError(new Exception("Renderer " + kind + " error (generated for testing)"));
            public void Generate_Error() => Raise("generic");
            public void Generate_Error_BAD_DATA() => Raise("BAD_DATA");
            public void Generate_Error_OPENGL() => Raise("OPENGL");
            public void Generate_Error_RUNTIME() => Raise("RUNTIME");
            public void Generate_Error_SHADER() => Raise("SHADER");
            public void Generate_Error_SHUTDOWN() => Raise("SHUTDOWN");
            public void Generate_Error_STARTUP() => Raise("STARTUP");
            public void Generate_Error_WARNING() => Raise("WARNING");
        }

        internal struct ScenePart
        {
            private readonly RendererState s;
            public ScenePart(RendererState s) { this.s = s; }
            public AttributePart Attribute() => new AttributePart(s);
            public SettingsPart Lighting() => new SettingsPart(s, "Lighting.");
            public PickingPart Picking() => new PickingPart(s);
        }

        internal struct AttributePart
        {
            private readonly RendererState s;
            public AttributePart(RendererState s) { this.s = s; }
            public IdSetPart HighLight() => new IdSetPart(s, s.HighLighted, "HighLight");
            public MaterialPart FaceMaterial() => new MaterialPart(s);
        }

        internal struct IdSetPart
        {
            private readonly RendererState s;
            private readonly HashSet<uint> ids;
            private readonly string name;
            public IdSetPart(RendererState s, HashSet<uint> ids, string name) { this.s = s; this.ids = ids; this.name = name; }
            public void Add(uint appId) => ids.Add(appId);
            public void Clear() => ids.Clear();
            public void SetColor(AB_Attributes.Color c) => s.Settings[name + ".Color"] = c;
        }

        internal struct MaterialPart
        {
            private readonly RendererState s;
            public MaterialPart(RendererState s) { this.s = s; }
            public unsafe void Add(FaceMaterials.FaceMaterial* m) { FaceMaterials.MaterialData d = m->Data; s.Materials[d.AppName] = d; }
            public void Remove(string appName) => s.Materials.Remove(appName);
            public void Clear() => s.Materials.Clear();
        }

        internal struct PickingPart
        {
            private readonly RendererState s;
            public PickingPart(RendererState s) { this.s = s; }
            public void SetGeneration(bool value) => s.PickGeneration = value;
            public List<uint> GetEntityIds(Vector2 c1, Vector2 c2, bool insideOnly) => s.Pick(c1, c2, insideOnly);
            public List<uint> GetEntityIds(int x, int y)
            {
                double r = s.Aperture / 2.0;
                return s.Pick(new Vector2(x - r, y - r), new Vector2(x + r, y + r), false);
            }
            /// <summary>Keeps a copy of the current pick answers for the whole window.</summary>
            public void SaveBuffer() => s.Settings["Picking.SavedBuffer"] = s.Pick(new Vector2(0, 0), new Vector2(s.Width, s.Height), false);
        }

        /// <summary>A group of named settings (lighting); each call stores its value under its name.</summary>
        internal struct SettingsPart
        {
            private readonly RendererState s;
            private readonly string prefix;
            public SettingsPart(RendererState s, string prefix) { this.s = s; this.prefix = prefix; }
            private void Set(string name, object value) => s.Settings[prefix + name] = value;
            public SettingsPart Ambient() => new SettingsPart(s, prefix + "Ambient.");
            public void AdvancedRendering(bool v) => Set("AdvancedRendering", v);
            public void FaceMaterial_On(bool v) => Set("FaceMaterial_On", v);
            public void SunLight_On(bool v) => Set("SunLight_On", v);
            public void SunLight_Color(AB_Attributes.Color v) => Set("SunLight_Color", v);
            public void SunLight_Direction(Vector3 v) => Set("SunLight_Direction", v);
            public void LightPattern(double stepXY, double stepZ, double offsetZ) => Set("LightPattern", new[] { stepXY, stepZ, offsetZ });
            public void LightPattern_CutOff(double v) => Set("LightPattern_CutOff", v);
            public void LightPattern_OuterCutOff(double v) => Set("LightPattern_OuterCutOff", v);
            public void On(bool v) => Set("On", v);
            public void Level(double v) => Set("Level", v);
            public void SSAO_On(bool v) => Set("SSAO_On", v);
            public void SSAO_Bias(double v) => Set("SSAO_Bias", v);
            public void SSAO_KernelSize(int v) => Set("SSAO_KernelSize", v);
            public void SSAO_Radius(double v) => Set("SSAO_Radius", v);
            public void SSAO_NoiseTextureSize(int v) => Set("SSAO_NoiseTextureSize", v);
        }
    }
}
