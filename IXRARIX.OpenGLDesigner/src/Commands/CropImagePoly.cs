using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Common;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Crops a placed picture to a polygon: after the image is selected each left-click adds a
    /// vertex and a right-click crops. The static helpers turn a crop outline in drawing units
    /// into fractions of the image and write the cropped file; CropImage and the image search
    /// commands use them too.
    /// </summary>
    [DisplayName("Crop Image Polygon")]
    public class CropImagePoly : CropImage
    {
        private readonly List<Vector3> vertices = new List<Vector3>();

        public CropImagePoly(OpenGLDesigner designer) : base(designer)
        {
            _id = 154;
            _name = "CropImagePoly";
            _shortcutKey = "";
            StatusBarName = "CROP IMAGE POLYGON";
            DefineSteps();
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return Execute();
            if (imgToCrop != null && e.Button == MouseButtons.Left)
            {
                vertices.Add(OGdesigner.PickGetCursorData(e.X, e.Y).Point);
                RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{0} - Left-click next vertex or right-click to crop", StatusBarName));
                return true;
            }
            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            if (imgToCrop == null || vertices.Count == 0)
                return base.HandleMouseMove(e);
            OGdesigner.PreviewStart();
            List<Vector3> outline = new List<Vector3>(vertices) { OGdesigner.ConvertPixelLocTo3D(e.X, e.Y), vertices[0] };
            OGdesigner.PreviewAdd(new Polyline(OGdesigner.PreviewId(), outline.ToArray()) { Color = previewColor });
            OGdesigner.Draw();
            return true;
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            if (imgToCrop != null && vertices.Count > 2)
            {
                List<Vector3> boundary = new List<Vector3>(vertices) { vertices[0] };
                if (ValidCropPath(imgToCrop, boundary))
                {
                    undoRedo.CreateUndo(new Entity[] { imgToCrop });
                    double height = imgToCrop.Basepoint.Z;
                    RectangleF bounds = new RectangleF(0, 0, 1, 1);
                    BaseDesigner.Drawing.Rectangle rect = new BaseDesigner.Drawing.Rectangle(-1);
                    List<PointF> polygon = ConvertBoundaryToPercentage(imgToCrop, boundary, ref bounds, ref rect);
                    string source = string.IsNullOrEmpty(imgToCrop.CroppedFilename) ? imgToCrop.Filename : imgToCrop.CroppedFilename;
                    string newFile = Path.Combine(new FileInfo(imgToCrop.Filename).DirectoryName, Path.GetRandomFileName() + "_crop.png");
                    PerformCrop(source, newFile, bounds, polygon);
                    if (File.Exists(newFile))
                    {
                        if (string.IsNullOrEmpty(imgToCrop.CroppedFilename))
                        {
                            imgToCrop.CropBounds = (ImageFrame)imgToCrop.DeepCopy();
                            imgToCrop.CropBounds.Basepoint = imgToCrop.Basepoint - rect.Basepoint;
                        }
                        else if (imgToCrop.CropBounds != null)
                        {
                            imgToCrop.CropBounds.Basepoint = imgToCrop.CropBounds.Basepoint - rect.Basepoint;
                        }
                        imgToCrop.CroppedFilename = newFile;
                        imgToCrop.Width = rect.Width;
                        imgToCrop.Length = rect.Length;
                        imgToCrop.Basepoint = new Vector3(rect.Basepoint.X, rect.Basepoint.Y, height);
                    }
                    OGdesigner.SceneRemove(imgToCrop.ID);
                    OGdesigner.SceneAdd(new Entity[] { imgToCrop }, true);
                    undoRedo.CreateRedo(new Entity[] { imgToCrop });
                    CreateUndoItem(null);
                    RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Image cropped", StatusBarName));
                }
                else
                {
                    designer.UI?.ShowNotificationBar("Invalid crop boundary", BaseDesigner.AppUIController.NotificationType.Error, 4000);
                    RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Command Canceled", StatusBarName));
                }
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Command Canceled", StatusBarName));
            }
            vertices.Clear();
            OGdesigner.Draw();
            return true;
        }

        /// <summary>
        /// A crop outline is valid when it has at least three distinct points and its bounds
        /// overlap the image.
        /// </summary>
        public static bool ValidCropPath(ImageFrame image, List<Vector3> boundary)
        {
            if (image == null || boundary == null)
                return false;
            if (boundary.Select(p => new PointF((float)p.X, (float)p.Y)).Distinct().Count() < 3)
                return false;
            double left = image.Basepoint.X - image.Width / 2, right = image.Basepoint.X + image.Width / 2;
            double bottom = image.Basepoint.Y - image.Length / 2, top = image.Basepoint.Y + image.Length / 2;
            return boundary.Max(p => p.X) > left && boundary.Min(p => p.X) < right &&
                   boundary.Max(p => p.Y) > bottom && boundary.Min(p => p.Y) < top;
        }

        /// <summary>
        /// Returns the outline as fractions of the image (X from the left edge, Y from the top
        /// edge). bounds becomes the outline's bounding box in the same fractions, clipped to the
        /// image, and boundary that box in drawing units (centre, width along X, length along Y).
        /// </summary>
        public static List<PointF> ConvertBoundaryToPercentage(ImageFrame image, List<Vector3> points, ref RectangleF bounds, ref BaseDesigner.Drawing.Rectangle boundary)
        {
            double left = image.Basepoint.X - image.Width / 2, top = image.Basepoint.Y + image.Length / 2;
            List<PointF> result = points.Select(p => new PointF((float)((p.X - left) / image.Width), (float)((top - p.Y) / image.Length))).ToList();
            float minX = Math.Max(0f, result.Min(p => p.X)), maxX = Math.Min(1f, result.Max(p => p.X));
            float minY = Math.Max(0f, result.Min(p => p.Y)), maxY = Math.Min(1f, result.Max(p => p.Y));
            bounds = new RectangleF(minX, minY, Math.Max(0f, maxX - minX), Math.Max(0f, maxY - minY));
            double width = bounds.Width * image.Width, length = bounds.Height * image.Length;
            Vector3 centre = new Vector3(left + (minX + bounds.Width / 2) * image.Width, top - (minY + bounds.Height / 2) * image.Length, image.Basepoint.Z);
            boundary = new BaseDesigner.Drawing.Rectangle(-1, centre, width, length);
            return result;
        }

        /// <summary>
        /// Writes the part of the source image inside bounds, clipped to the polygon, to
        /// destination as PNG. Nothing is written when the source can't be read.
        /// </summary>
        public static void PerformCrop(string source, string destination, RectangleF bounds, List<PointF> polygon)
        {
            using (Bitmap cropped = ImageHelper.PerformCrop(source, bounds, polygon))
            {
                cropped?.Save(destination, ImageFormat.Png);
            }
        }
    }
}
