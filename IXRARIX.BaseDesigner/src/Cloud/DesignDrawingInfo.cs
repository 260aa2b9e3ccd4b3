/*
 * Turns one placed image frame of a design into a serializable record with its id, owning design,
 * file name, base point, orientation, scaled size and hidden flag.
 */
using Newtonsoft.Json;
using System;
using System.Drawing;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.Cloud
{
    public class DesignDrawingInfo
    {
        public Guid Id;
        public Guid DesignId;
        /// <summary>
        /// Excluded from JSON, so the bitmap never travels with the record.
        /// </summary>
        [JsonIgnore]
        public Bitmap Image;

        public DesignDrawingInfo()
        {
        }

        public DesignDrawingInfo(ImageFrame img, Guid designId, bool hidden)
        {
            // A non-empty cropped file name wins over the plain one.
            Filename = String.IsNullOrEmpty(img.CroppedFilename) ? img.Filename : img.CroppedFilename;
            Id = img.Guid;
            DesignId = designId;

            // Orientation is to be in deg relative to basepoint corner (1st point) CCW.
            Position = img.Basepoint;
            Orientation = img.Orientation;
            Hidden = hidden;
            // Width and length are scaled by ShapeScale, so a 10 by 4 frame at scale 2 gives 20 by
            // 8, flat at Z 0.
            Size = new Vector3
            {
                X = img.Width * img.ShapeScale,
                Y = img.Length * img.ShapeScale,
                Z = 0
            };
        }

        public Vector3 Position { get; set; }
        public Vector3 Size { get; set; }

        public double Orientation { get; set; }
        public string Filename { get; set; }
        public bool Hidden { get; set; }
    }
}
