/*
 * Renders entities into bitmaps. Each overload wraps the entities in a block, inserts it, moves it
 * so the bounds' basepoint is at the origin, scales it to the image and shifts it to the image
 * centre before drawing it through ToGDI. The background colour is also used as the wipe-out
 * colour, so empty fills are painted over with the background. An overload returns null when the
 * entities are null or empty, a size is not positive, or required bounds are missing.
 */
using IXRARIX.ProductLogicFactory;
using System.Drawing;
using System.Drawing.Drawing2D;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.BaseDesigner.Drawing
{
    public class ToGDIimageHelper
    {
        /// <summary>
        /// Draws a square image at size × rescale pixels and shrinks it to size when rescale is not
        /// 1. The largest side of the bounds, or of boundsOverride when given, fills 85% of the
        /// image. For example, size 100, rescale 2 and DPI 96 give phi ≈ 2.083. With bounds 10 × 5,
        /// the scale is ≈ 0.177.
        /// </summary>
        public static System.Drawing.Bitmap CreateEntityImage(Entity[] ents,
            int size, System.Drawing.Color c, int rescale = 1, IXRARIX.BaseDesigner.Drawing.Rectangle boundsOverride = null)
        {
            if (ents != null && ents.Length > 0 && size > 0)
            {
                Bitmap bmp = new Bitmap(size * rescale, size * rescale);

                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.PageUnit = GraphicsUnit.Pixel;
                    g.Clear(c);
                    g.SmoothingMode = SmoothingMode.AntiAlias;

                    ToGDI togdi = new ToGDI();
                    togdi.WipeOutColor = c;
                    togdi.DrawEmptyFillsAsWipeOut = true;

                    BlockDefinition bld = new BlockDefinition(-1, ents);
                    Rectangle bound = bld.GetBounds(false, null, null, false);
                    BlockInsert ins = new BlockInsert(-1, new Vector3(0, 0), bld);
                    double scale = System.Math.Max(bound.Width, bound.Length);
                    if (boundsOverride != null)
                    {
                        scale = System.Math.Max(boundsOverride.Width, boundsOverride.Length);
                        ins.Move(-boundsOverride.Basepoint);
                    }
                    else
                    {
                        ins.Move(-bound.Basepoint);
                    }

                    // phi is the image side divided by the DPI, the unit the scale and the
                    // centring move are expressed in.
                    float phi = size * rescale / g.DpiY;
                    double sz = phi / scale * 0.85;
                    ins.Scale(new Vector3(0, 0, 0), sz, sz);

                    ins.Move(new Vector3(phi / 2, phi / 2, 0));
                    ins.Color = System.Drawing.Color.White;
                    togdi.EntityToGraphics(g, ins, 1f, size * rescale);
                }

                if (rescale != 1)
                {
                    return (Bitmap)IXRARIX.BaseDesigner.ScheduleDesigner.BaseScheduleDesigner.ResizeImage(bmp, size, size);
                }
                return bmp;
            }
            return null;
        }

        /// <summary>
        /// Sizes the image to the bounds' proportions: width 200 with bounds 10 wide and 5 long
        /// gives 200 × 100 pixels. The larger side fills the image with no margin, and antialiasing
        /// is off.
        /// </summary>
        public static System.Drawing.Bitmap CreateEntityImage(Entity[] ents,
            int width, System.Drawing.Color c, IXRARIX.BaseDesigner.Drawing.Rectangle bounds)
        {
            if (ents != null && ents.Length > 0 && width > 0 && bounds != null)
            {
                double aspectAdj = (bounds.Length / bounds.Width);
                Bitmap bmp = new Bitmap(width, (int)(width * aspectAdj));

                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.PageUnit = GraphicsUnit.Pixel;
                    g.Clear(c);
                    g.SmoothingMode = SmoothingMode.None;

                    ToGDI togdi = new ToGDI();
                    togdi.WipeOutColor = c;
                    togdi.DrawEmptyFillsAsWipeOut = true;

                    BlockDefinition bld = new BlockDefinition(-1, ents);
                    BlockInsert ins = new BlockInsert(-1, new Vector3(0, 0), bld);
                    double scale = System.Math.Max(bounds.Width, bounds.Length); ;
                    scale = System.Math.Max(bounds.Width, bounds.Length);
                    ins.Move(-bounds.Basepoint);

                    float phi = System.Math.Max(bmp.Width, bmp.Height) / g.DpiY;
                    double sz = phi / (double)scale;
                    ins.Scale(new Vector3(0, 0, 0), sz, sz);

                    // Centres horizontally by half the larger image side and vertically by half
                    // the image height, both divided by the DPI.
                    ins.Move(new Vector3(phi / 2, (bmp.Height / g.DpiY) / 2, 0));
                    ins.Color = System.Drawing.Color.White;
                    togdi.EntityToGraphics(g, ins, 1f, bmp.Height);
                }

                return bmp;
            }
            return null;
        }

        /// <summary>
        /// Fits the entities into a white width × length image. Each axis loses 8 pixels before its
        /// scale is taken. The smaller scale is used, so both axes fit.
        /// </summary>
        public static System.Drawing.Bitmap CreateEntityImage(Entity[] ents,
            int width, int length)
        {
            if (ents != null && ents.Length > 0 && width > 0 && length > 0)
            {
                Bitmap bmp = new Bitmap(width, length);

                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.PageUnit = GraphicsUnit.Pixel;
                    g.Clear(Color.White);
                    g.SmoothingMode = SmoothingMode.HighQuality;

                    ToGDI togdi = new ToGDI();
                    togdi.WipeOutColor = Color.White;
                    togdi.DrawEmptyFillsAsWipeOut = true;

                    BlockDefinition bld = new BlockDefinition(-1, ents);
                    Rectangle bound = bld.GetBounds(false, null, null, false);
                    BlockInsert ins = new BlockInsert(-1, new Vector3(0, 0), bld);
                    ins.Move(-bound.Basepoint);

                    double xScale = (width - 8) / (bound.Width * g.DpiX);
                    double yScale = (length - 8) / (bound.Length * g.DpiY);
                    double scale = System.Math.Min(xScale, yScale);
                    ins.Scale(new Vector3(0, 0, 0), scale, scale);

                    // Both centring offsets divide by DpiY, while the scales above use DpiX for
                    // the width.
                    ins.Move(new Vector3(width / g.DpiY / 2, length / g.DpiY / 2, 0));
                    ins.Color = System.Drawing.Color.White;
                    togdi.EntityToGraphics(g, ins, 1f, length);
                }
                return bmp;
            }
            return null;
        }
    }
}
