// Stand-in for the native renderer's entity records: what a Display entity hands the renderer,
// and the model-space outline the stand-in picks, bounds and draws it by.
using System;
using System.Collections.Generic;
using System.Linq;
using SelmeVex.AB_Math;
using SelmeVex.RenderService;

namespace SelmeVex.Entities
{
    internal class EntityData
    {
        public uint AppId;
        public string Kind;
        public List<Vector3> Points = new List<Vector3>();
        public List<int> Indexes;
        public bool Closed;
        public bool Area;
        public bool Pickable = true;
        public AB_Attributes.Color Color = new AB_Attributes.Color { a = 1 };
        public int Style;
        public float Thickness = 1;
        public int DepthLevel;
        public Plane Plane = new Plane(new Vector3(), new Vector3(1, 0, 0), new Vector3(0, 1, 0), 1);
        public double Radius, StartAngle, EndAngle = 360, Width, Height, Length;
        public string Text, File, Macro, FontName;
        public int HJustify, VJustify;
        public uint BlockId;
        public List<EntityData> Children = new List<EntityData>();

        /// <summary>Model-space outlines: each array is a chain of points (an area when Area is set).</summary>
        public List<Vector3[]> Parts(RendererState state, int depth = 0)
        {
            List<Vector3[]> parts = new List<Vector3[]>();
            switch (Kind)
            {
                case "Point":
                case "PointImage":
                    parts.Add(new[] { Points[0] });
                    break;
                case "Outline":
                    parts.Add(Points.ToArray());
                    break;
                case "PolyLine":
                    parts.Add(Closed && Points.Count > 2 ? Points.Concat(new[] { Points[0] }).ToArray() : Points.ToArray());
                    break;
                case "Spline":
                    parts.Add(Bezier(Points).ToArray());
                    break;
                case "Arc":
                case "CircleFill":
                    parts.Add(ArcPoints().Select(Plane.ToModel).ToArray());
                    break;
                case "Arrow":
                    {
                        Vector3 tip = Points[0], dir = Points[1];
                        Vector3 side = new Vector3(-dir.y, dir.x, 0);
                        Vector3 back = tip - Length * dir;
                        parts.Add(new[] { tip, back + (Length / 3) * side, back - (Length / 3) * side, tip });
                        break;
                    }
                case "Fill":
                case "Face":
                    {
                        List<int> idx = Indexes ?? Enumerable.Range(0, Points.Count).ToList();
                        for (int i = 0; i + 2 < idx.Count; i += 3)
                            parts.Add(new[] { Points[idx[i]], Points[idx[i + 1]], Points[idx[i + 2]] });
                        break;
                    }
                case "Text":
                case "TextFill":
                case "Image":
                    parts.Add(Box().Select(Plane.ToModel).ToArray());
                    break;
                case "BlockInstance":
                    EntityData block = depth < 32 ? state.FindBlock(BlockId) : null;
                    if (block != null)
                        foreach (EntityData child in block.Children)
                            if (child.Kind != "Block")
                                foreach (Vector3[] part in child.Parts(state, depth + 1))
                                    parts.Add(part.Select(Plane.ToModel).ToArray());
                    break;
            }
            return parts;
        }

        private List<Vector3> ArcPoints()
        {
            double sweep = EndAngle - StartAngle;
            if (sweep <= 0) sweep += 360;
            int n = Math.Max(8, (int)(sweep / 10));
            List<Vector3> pts = new List<Vector3>();
            for (int i = 0; i <= n; i++)
            {
                double a = (StartAngle + sweep * i / n) * Math.PI / 180;
                pts.Add(new Vector3(Radius * Math.Cos(a), Radius * Math.Sin(a), 0));
            }
            return pts;
        }

        /// <summary>The box a text or image covers in its plane: Width by Height, placed by its justification.</summary>
        private Vector3[] Box()
        {
            double w = Width, h = Height;
            double x0, y0;
            if (Kind == "Image") { x0 = -w / 2; y0 = -h / 2; }
            else
            {
                string[] lines = (Text ?? "").Replace("\r", "").Split('\n');
                if (w <= 0) w = lines.Max(l => l.Length) * Height * 0.6;
                h = lines.Length * Height;
                x0 = HJustify == 1 ? -w / 2 : HJustify == 2 ? -w : 0;
                y0 = VJustify == 2 ? -h / 2 : VJustify == 3 ? -h : 0;
            }
            return new[] { new Vector3(x0, y0, 0), new Vector3(x0 + w, y0, 0), new Vector3(x0 + w, y0 + h, 0), new Vector3(x0, y0 + h, 0), new Vector3(x0, y0, 0) };
        }

        /// <summary>Knot, control, control, knot per segment; other counts are drawn through the points.</summary>
        private static List<Vector3> Bezier(List<Vector3> p)
        {
            if (p.Count < 4 || p.Count % 4 != 0) return p.ToList();
            List<Vector3> pts = new List<Vector3>();
            for (int s = 0; s < p.Count; s += 4)
                for (int i = 0; i <= 16; i++)
                {
                    double t = i / 16.0, u = 1 - t;
                    pts.Add((u * u * u) * p[s] + (3 * u * u * t) * p[s + 1] + (3 * u * t * t) * p[s + 2] + (t * t * t) * p[s + 3]);
                }
            return pts;
        }
    }
}
