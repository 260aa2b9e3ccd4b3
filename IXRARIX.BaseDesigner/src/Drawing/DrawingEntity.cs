/*
 * Identifies an entity by a drawing ID and an entity ID, and can also carry the Entity itself.
 * Equality and hashing use only the two IDs, so a value with Ent null equals one that holds the
 * entity.
 */
using System;


namespace IXRARIX.BaseDesigner.Drawing
{
    /// <summary>
    /// A combination of a Drawing ID and an Entity ID;
    /// </summary>
    public struct DrawingEntity : IEquatable<DrawingEntity>
    {
        public DrawingEntity(int DrawingID, Entity ent)
        {
            this.DrawingID = DrawingID;
            // ent must not be null, because its ID is read.
            this.EntityID = ent.ID;
            this.Ent = ent;
        }
        public DrawingEntity(int DrawingID, int ent)
        {
            this.DrawingID = DrawingID;
            this.EntityID = ent;
            this.Ent = null;
        }

        public int DrawingID { get; set; }
        public int EntityID { get; set; }

        public Entity Ent { get; set; }

        public bool Equals(DrawingEntity dwgent)
        {
            if(dwgent.DrawingID == this.DrawingID && dwgent.EntityID == this.EntityID)
            {
                return true;
            }
            return false;
        }

        public DrawingEntity Clone()
        {
            // The clone refers to the same Ent object.
            return new DrawingEntity(this.DrawingID, this.EntityID) { Ent = this.Ent };
        }

        /// <summary>
        /// Hashes the same two IDs that Equals compares, so equal values land in the same
        /// dictionary bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.DrawingID, this.EntityID).GetHashCode();
        }

        public override string ToString()
        {
            return $"DrawID: {this.DrawingID}, EntityID: {this.EntityID}";
        }
    }
}
