/*
 * Describes one placed product insert for the cloud. It records the design and product definition
 * the insert belongs to, along with its tag, position, switch zone, unique number and orientation.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Products;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Numerics;

namespace IXRARIX.BaseDesigner.Cloud
{
    public class ProductLocationInfo
    {
        public Guid Id;
        public Guid DesignId; // ProductLocations currently sent in bulk through a design so.

        public ProductLocationInfo()
        {
        }

        public ProductLocationInfo(ProductInsert insert, Guid designId, Guid productId, int uniqueID, bool hidden)
        {
            Id = insert.Guid;
            DesignId = designId;
            Definition = productId;
            Tag = insert.Name;
            Position = insert.Basepoint;
            SwitchZone = GetSwitchLeg(insert);

            // Orientation is to be in radians relative to vertical 90 deg CCW.
            Orientation = Quaternion.CreateFromAxisAngle(new System.Numerics.Vector3(0, 0, 1), (float)(insert.Orientation * (Math.PI / 180.0)));
            VCUniqueID = uniqueID;
            Hidden = hidden;
        }

        public Drawing.Vector3 Position { get; set; }
        /// <summary>
        /// Holds the product definition id passed to the constructor, not the insert's own Guid.
        /// </summary>
        public Guid Definition { get; set; }
        public int VCUniqueID;
        public string Tag { get; set; }
        public string SwitchZone { get; set; }
        [Browsable(false)]
        public List<DeviceAddress> Scans { get; set; }
        /// <summary>
        /// The constructor builds this from the insert's degrees as a rotation about the Z axis.
        /// For example, 90 degrees becomes pi/2 radians, a quaternion of about (0, 0, 0.707,
        /// 0.707).
        /// </summary>
        public Quaternion Orientation { get; set; }
        public bool Hidden { get; set; }

        /// <summary>
        /// Reads the "Switch" attribute first and falls back to "SwitchZone". When neither key
        /// exists it returns an empty string, not null.
        /// </summary>
        private static string GetSwitchLeg(ProductInsert insert)
        {
            if (insert.Attributes.ContainsKey("Switch"))
            {
                return insert.Attributes["Switch"].Value;
            }
            else if (insert.Attributes.ContainsKey("SwitchZone"))
            {
                return insert.Attributes["SwitchZone"].Value;
            }
            
            return string.Empty;
        }
    }
}
