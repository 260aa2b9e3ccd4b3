using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace IXRARIX.Common
{
    /// <summary>
    /// Bitmap helpers: loading without keeping the file open, resizing, thumbnails, rotating,
    /// rounding corners and cropping. Each method returns a new bitmap and leaves its input as
    /// it was. Angles are in degrees, clockwise on screen.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Reads the file into memory first, so the file is not held open or locked. Null when
        /// it is missing or no image.
        /// </summary>
        public static Bitmap LoadImageSafe(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                    return null;
                using (var stream = new MemoryStream(File.ReadAllBytes(path)))
                using (var img = Image.FromStream(stream))
                {
                    // The copy keeps the file's resolution (under Mono a copy has none).
                    var copy = new Bitmap(img);
                    copy.SetResolution(img.HorizontalResolution, img.VerticalResolution);
                    return copy;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Pixel size read from the file header; empty when the file can't be read.
        /// </summary>
        public static Size GetDimensions(string path)
        {
            try
            {
                using (var stream = File.OpenRead(path))
                using (var img = Image.FromStream(stream, false, false))
                    return img.Size;
            }
            catch (Exception)
            {
                return Size.Empty;
            }
        }

        public static Bitmap ResizeImage(string path, int width, int height)
        {
            using (var img = LoadImageSafe(path))
                return img == null ? null : ResizeImage(img, width, height);
        }

        /// <summary>
        /// Stretches to exactly width x height.
        /// </summary>
        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            var result = new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.DrawImage(image, new Rectangle(0, 0, result.Width, result.Height));
            }
            return result;
        }

        public static Bitmap ResizeImageByHeight(Image image, int height)
        {
            return ResizeImage(image, (int)Math.Round(image.Width * (double)height / image.Height), height);
        }

        /// <summary>
        /// Scales down, keeping the shape, so neither side exceeds maxSize.
        /// </summary>
        public static Bitmap FitImage(Bitmap image, int maxSize)
        {
            double scale = Math.Min(1.0, maxSize / (double)Math.Max(image.Width, image.Height));
            return ResizeImage(image, (int)Math.Round(image.Width * scale), (int)Math.Round(image.Height * scale));
        }

        /// <summary>
        /// Fits the image in size x size keeping its shape. With square the result is size x
        /// size, the image centred on a transparent background.
        /// </summary>
        public static Bitmap CreateThumbNail(Image image, int size, bool square = false)
        {
            if (image == null)
                return null;
            double scale = size / (double)Math.Max(image.Width, image.Height);
            int w = Math.Max(1, (int)Math.Round(image.Width * scale));
            int h = Math.Max(1, (int)Math.Round(image.Height * scale));
            if (!square)
                return ResizeImage(image, w, h);

            var result = EmptyImage(size);
            using (var g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, new Rectangle((size - w) / 2, (size - h) / 2, w, h));
            }
            return result;
        }

        /// <summary>
        /// A fully transparent size x size bitmap.
        /// </summary>
        public static Bitmap EmptyImage(int size)
        {
            var result = new Bitmap(Math.Max(1, size), Math.Max(1, size), PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(result))
                g.Clear(Color.Transparent);
            return result;
        }

        public static Bitmap ColorFilledImage(int size, Color color)
        {
            var result = new Bitmap(Math.Max(1, size), Math.Max(1, size), PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(result))
                g.Clear(color);
            return result;
        }

        /// <summary>
        /// Makes the corners outside a rounded rectangle of the given radius transparent.
        /// </summary>
        public static Bitmap RoundImageCorners(Image image, int radius)
        {
            var result = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            int d = Math.Max(1, Math.Min(2 * radius, Math.Min(image.Width, image.Height)));
            using (var path = new GraphicsPath())
            using (var g = Graphics.FromImage(result))
            {
                path.AddArc(0, 0, d, d, 180, 90);
                path.AddArc(image.Width - d, 0, d, d, 270, 90);
                path.AddArc(image.Width - d, image.Height - d, d, d, 0, 90);
                path.AddArc(0, image.Height - d, d, d, 90, 90);
                path.CloseFigure();
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (var brush = new TextureBrush(image))
                    g.FillPath(brush, path);
            }
            return result;
        }

        /// <summary>
        /// Turns by the nearest multiple of 90 degrees (negative turns the other way).
        /// </summary>
        public static Bitmap RotateImage90Increment(Image image, int degrees)
        {
            if (image == null)
                return null;
            var result = new Bitmap(image);
            switch (((int)Math.Round(degrees / 90.0) % 4 + 4) % 4)
            {
                case 1: result.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
                case 2: result.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
                case 3: result.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
            }
            return result;
        }

        /// <summary>
        /// Rotates the image file in place, keeping its format.
        /// </summary>
        public static void RotateAndOverwrite(string path, int degrees)
        {
            ImageFormat format;
            using (var stream = File.OpenRead(path))
            using (var img = Image.FromStream(stream, false, false))
                format = img.RawFormat;
            using (var img = LoadImageSafe(path))
            using (var rotated = RotateImage90Increment(img, degrees))
                rotated.Save(path, format.Equals(ImageFormat.MemoryBmp) ? ImageFormat.Png : format);
        }

        /// <summary>
        /// Rotates by any angle about the centre; the canvas grows to hold the turned image and
        /// the uncovered corners are transparent.
        /// </summary>
        public static Bitmap RotateImage(Image image, double degrees)
        {
            if (image == null)
                return null;
            double rad = degrees * Math.PI / 180.0;
            double cos = Math.Abs(Math.Cos(rad)), sin = Math.Abs(Math.Sin(rad));
            int w = Math.Max(1, (int)Math.Ceiling(image.Width * cos + image.Height * sin));
            int h = Math.Max(1, (int)Math.Ceiling(image.Width * sin + image.Height * cos));
            var result = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(result))
            {
                g.Clear(Color.Transparent);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.TranslateTransform(w / 2f, h / 2f);
                g.RotateTransform((float)degrees);
                g.DrawImage(image, -image.Width / 2f, -image.Height / 2f, image.Width, image.Height);
            }
            return result;
        }

        /// <summary>
        /// Cuts the part of the image file inside bounds and, within it, the outline polygon;
        /// pixels outside the outline are transparent. bounds and polygon are fractions (0 to 1)
        /// of the image's width and height. Null when the file can't be read or bounds is empty.
        /// </summary>
        public static Bitmap PerformCrop(string path, RectangleF bounds, List<PointF> polygon)
        {
            using (var img = LoadImageSafe(path))
            {
                if (img == null)
                    return null;
                var px = new RectangleF(bounds.X * img.Width, bounds.Y * img.Height, bounds.Width * img.Width, bounds.Height * img.Height);
                int w = (int)Math.Round(px.Width), h = (int)Math.Round(px.Height);
                if (w <= 0 || h <= 0)
                    return null;

                var result = new Bitmap(w, h, PixelFormat.Format32bppArgb);
                using (var g = Graphics.FromImage(result))
                {
                    g.Clear(Color.Transparent);
                    if (polygon != null && polygon.Count >= 3)
                    {
                        var path2 = new GraphicsPath();
                        path2.AddPolygon(polygon.Select(p => new PointF(p.X * img.Width - px.X, p.Y * img.Height - px.Y)).ToArray());
                        g.SetClip(path2);
                    }
                    g.DrawImage(img, new RectangleF(0, 0, w, h), px, GraphicsUnit.Pixel);
                }
                return result;
            }
        }
    }
}
