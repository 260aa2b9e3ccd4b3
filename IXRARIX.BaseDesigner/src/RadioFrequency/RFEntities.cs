using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.RadioFrequency
{
    /// <summary>
    /// A wall or wall material of the radio model: how much signal it takes per foot of
    /// thickness.
    /// </summary>
    public class RFMaterial
    {
        public RFMaterial() { }

        public RFMaterial(int id, string name, double permittivity, double conductivity, double lossPerInch)
        {
            ID = id;
            Name = name;
            Permittivity = permittivity;
            Conductivity = conductivity;
            LossPerFoot = lossPerInch * 12.0;
            IndexOfRefraction = Math.Sqrt(Math.Max(permittivity, 0));
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public double Permittivity { get; set; }
        public double Conductivity { get; set; }
        /// <summary>Loss in dB per foot of material.</summary>
        public double LossPerFoot { get; set; }
        public double IndexOfRefraction { get; set; }

        public override string ToString() => Name;
    }

    /// <summary>
    /// Something a radio path can cross: CalculateLoss gives the dB it takes (for walls from the
    /// angle of the crossing, for rooms and zones from the distance run inside).
    /// </summary>
    public abstract class RFEntity
    {
        protected RFEntity(int id, double height)
        {
            ID = id;
            Height = height;
        }

        public int ID { get; }
        public double Height { get; }

        public abstract double CalculateLoss(double value);

        /// <summary>
        /// Drawing distance in feet (the loss tables are per foot).
        /// </summary>
        protected static double InFeet(double distance)
        {
            var project = IXRARIX.Project.Project.Instance;
            if (project?.Units != null && !project.Units.IsImperial)
                return project.Units.ConvertToFeet(distance, true);
            return distance;
        }
    }

    /// <summary>
    /// A room outline; the open space inside costs FreeSpaceLoss dB per foot.
    /// </summary>
    public class RFRoom : RFEntity
    {
        public RFRoom(int id, Vector3[] vertices, double height, double freeSpaceLoss) : base(id, height)
        {
            Vertices = (Vector3[])vertices.Clone();
            FreeSpaceLoss = freeSpaceLoss;
        }

        public Vector3[] Vertices { get; }
        public double FreeSpaceLoss { get; }

        public override double CalculateLoss(double distance) => FreeSpaceLoss * InFeet(distance);
    }

    /// <summary>
    /// An attenuation area (shelving, machinery ...) from BottomHeight up to ZoneHeight. Its
    /// loss per foot comes from its zone factor, weighted by how much of the room's height it
    /// fills: GFCoeffA * share^GFCoeffB, at most 1.
    /// </summary>
    public class RFZone : RFEntity
    {
        public RFZone(int id, Vector3[] vertices, double height, double bottomHeight, int lossFactor, double roomHeight, double gfCoeffA, double gfCoeffB) : base(id, height)
        {
            Vertices = (Vector3[])vertices.Clone();
            BottomHeight = bottomHeight;
            LossFactor = lossFactor;
            RoomHeight = roomHeight;
            GFCoeffA = gfCoeffA;
            GFCoeffB = gfCoeffB;
        }

        public Vector3[] Vertices { get; }
        public double ZoneHeight => Height;
        public double BottomHeight { get; }
        /// <summary>ID of the zone factor giving the loss per foot.</summary>
        public int LossFactor { get; }
        public double RoomHeight { get; }
        public double GFCoeffA { get; }
        public double GFCoeffB { get; }

        public double HeightFactor
        {
            get
            {
                if (RoomHeight <= 0) return 1;
                double share = Math.Max(0, Math.Min(1, (Height - BottomHeight) / RoomHeight));
                return Math.Min(1, GFCoeffA * Math.Pow(share, GFCoeffB));
            }
        }

        public override double CalculateLoss(double distance)
        {
            var factor = IXRARIX.Project.Project.Instance?.RFProperties?.GetZoneFactor(LossFactor);
            if (factor == null) return 0;
            return factor.LossPerFoot * InFeet(distance) * HeightFactor;
        }
    }

    /// <summary>
    /// One wall segment from Start to End belonging to a room or zone (ParentID). Crossing it
    /// head-on costs StandardLoss; at an angle the path through it is longer by 1/cos(angle).
    /// </summary>
    public class RFWall : RFEntity
    {
        const double MinCos = 0.1;

        public RFWall(int id, Vector3 start, Vector3 end, double height, int parentID, MaterialThickness material) : base(id, height)
        {
            Start = start;
            End = end;
            ParentID = parentID;
            Material = material;
        }

        public Vector3 Start { get; }
        public Vector3 End { get; }
        public int ParentID { get; }
        public MaterialThickness Material { get; }

        /// <summary>
        /// dB taken by the wall at a head-on crossing: loss per inch times thickness in inches.
        /// </summary>
        public double StandardLoss
        {
            get
            {
                if (Material == null) return 0;
                var material = IXRARIX.Project.Project.Instance?.RFProperties?.GetMaterial(Material.MaterialID);
                if (material == null) return 0;
                return material.LossPerFoot / 12.0 * Material.Thickness;
            }
        }

        /// <summary>
        /// angle: radians between the path and the wall's normal (0 = head-on).
        /// </summary>
        public override double CalculateLoss(double angle) => StandardLoss / Math.Max(Math.Abs(Math.Cos(angle)), MinCos);
    }

    public class RFRoomComparer : EqualityComparer<RFRoom>
    {
        public static RFRoomComparer Instance { get; } = new RFRoomComparer();

        private RFRoomComparer() { }

        public override bool Equals(RFRoom x, RFRoom y)
        {
            if (x == null || y == null) return x == y;
            return Math.Abs(x.Height - y.Height) < 0.001 && Math.Abs(x.FreeSpaceLoss - y.FreeSpaceLoss) < 0.001
                && x.Vertices.SequenceEqual(y.Vertices);
        }

        public override int GetHashCode(RFRoom obj) => obj.Vertices.Length ^ obj.Height.GetHashCode();
    }

    public class RFZoneComparer : EqualityComparer<RFZone>
    {
        public static RFZoneComparer Instance { get; } = new RFZoneComparer();

        private RFZoneComparer() { }

        public override bool Equals(RFZone x, RFZone y)
        {
            if (x == null || y == null) return x == y;
            return Math.Abs(x.Height - y.Height) < 0.001 && Math.Abs(x.BottomHeight - y.BottomHeight) < 0.001
                && x.LossFactor == y.LossFactor && Math.Abs(x.RoomHeight - y.RoomHeight) < 0.001
                && x.Vertices.SequenceEqual(y.Vertices);
        }

        public override int GetHashCode(RFZone obj) => obj.Vertices.Length ^ obj.LossFactor;
    }
}
