/*
 * Describes wall build-ups as a material ID plus a thickness, and keeps them per room with one
 * entry per room vertex, alongside a default wall, a free-space loss value and private floor and
 * ceiling slots. A comparer matches two build-ups by material ID and near-equal thickness, and
 * hashes on the ID alone. RoomProperties copies every material it receives, and DeepCopy copies
 * each held material again, so rooms built or copied here hold their own instances. ZoneFactor
 * pairs an ID and a name with a loss per foot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using db = IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.RadioFrequency
{
    public sealed class MaterialThickness
    {
        public int MaterialID;
        public double Thickness;

        private MaterialThickness()
        {
        }

        public MaterialThickness(int id, double thickness)
        {
            MaterialID = id;
            Thickness = thickness;
        }
    }

    public class RFWallMaterialComparer : EqualityComparer<MaterialThickness>
    {
        /// <summary>
        /// One shared instance serves all callers, and the private constructor keeps it the only
        /// one.
        /// </summary>
        public static RFWallMaterialComparer Instance { get; } = new RFWallMaterialComparer();

        private RFWallMaterialComparer()
        {
        }

        /// <summary>
        /// Same material with thicknesses within 0.001 counts as equal. Example: 4.0 and 4.0005
        /// match, but 4.0 and 4.002 do not.
        /// </summary>
        public override bool Equals(MaterialThickness x, MaterialThickness y)
        {
            if (x.MaterialID != y.MaterialID)
            {
                return false;
            }

            return Math.Abs(x.Thickness - y.Thickness) < 0.001;
        }

        public override int GetHashCode(MaterialThickness obj)
        {
            // Hashing on MaterialID alone keeps equal items in the same bucket: 4.0 and 4.0005
            // with ID 3 both hash as 3, whereas a hash built on thickness could split them.
            return obj.MaterialID.GetHashCode();
        }
    }

    public class RoomProperties
    {
        private RoomProperties()
        {
        }

        /// <summary>
        /// Creates one wall segment per room vertex, keyed 0 to n-1, each starting with the default
        /// material. Example: 4 vertices give segments 0 to 3.
        /// </summary>
        public RoomProperties(db.Room room, int wallMaterial, double wallThickness)
        {
            // This overload leaves FreeSpaceLoss at 0. Each segment gets its own instance, so
            // editing one leaves WallDefault and the other segments unchanged.
            WallDefault = new MaterialThickness(wallMaterial, wallThickness);
            WallSegments = new Dictionary<int, MaterialThickness>();
            // A room with no vertices gets an empty segment map.
            for(var i = 0; i < room.Vertices.Length; i++)
            {
                WallSegments[i] = new MaterialThickness(wallMaterial, wallThickness);
            }
        }

        public RoomProperties(db.Room room, MaterialThickness material, double freeSpaceLoss)
        {
            // Copies the given material so the room never holds the caller's instance.
            WallDefault = new MaterialThickness(material.MaterialID, material.Thickness);
            WallSegments = new Dictionary<int, MaterialThickness>();
            for (var i = 0; i < room.Vertices.Length; i++)
            {
                WallSegments[i] = new MaterialThickness(material.MaterialID, material.Thickness);
            }

            FreeSpaceLoss = freeSpaceLoss;
        }


        public MaterialThickness WallDefault { get; set; }
        private MaterialThickness Floor { get; set; }
        private MaterialThickness Ceiling { get; set; }
        private Dictionary<int, MaterialThickness> WallSegments { get; set; }
        public double FreeSpaceLoss { get; set; }

        public RoomProperties DeepCopy()
        {
            // MemberwiseClone copies references, so WallDefault, Floor, Ceiling and the
            // WallSegments dictionary are replaced by copies that the original does not share.
            Func<MaterialThickness, MaterialThickness> copyOf = m => m == null ? null : new MaterialThickness(m.MaterialID, m.Thickness);
            var copy = (RoomProperties)this.MemberwiseClone();
            copy.WallDefault = copyOf(WallDefault);
            copy.Floor = copyOf(Floor);
            copy.Ceiling = copyOf(Ceiling);
            // The ?. keeps a null map null in the copy, and keys carry over, so segment indices
            // still line up with the room's vertices.
            copy.WallSegments = WallSegments?.ToDictionary(x => x.Key, x => copyOf(x.Value));
            return copy;
        }
    }

    public class ZoneFactor
    {
        private ZoneFactor()
        {
        }

        public ZoneFactor(int id, string name, double lossPerFoot)
        {
            ID = id;
            Name = name;
            LossPerFoot = lossPerFoot;
        }

        /// <summary>
        /// Internal setters let only this assembly change a factor after construction.
        /// </summary>
        public int ID { get; internal set; }
        public string Name { get; internal set; }
        public double LossPerFoot { get; internal set; }
    }
}
