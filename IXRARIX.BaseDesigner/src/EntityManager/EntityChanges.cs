using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.EntityManager
{
    /// <summary>
    /// The entities one operation added, removed and modified, by entity ID, so the scene and the
    /// undo history can be brought up to date in one go. An entity removed and then added again
    /// counts as modified while ShiftRepeatsToModified is set.
    /// </summary>
    public class EntityChanges
    {
        readonly Dictionary<int, Entity> added = new Dictionary<int, Entity>();
        readonly Dictionary<int, Entity> removed = new Dictionary<int, Entity>();
        readonly Dictionary<int, Entity> modified = new Dictionary<int, Entity>();

        public EntityChanges() : this(true) { }

        public EntityChanges(bool shiftRepeatsToModified)
        {
            ShiftRepeatsToModified = shiftRepeatsToModified;
        }

        public bool ShiftRepeatsToModified { get; set; }

        public Entity[] Added => added.Values.ToArray();
        public Entity[] Removed => removed.Values.ToArray();
        public Entity[] Modified => modified.Values.ToArray();

        /// <summary>
        /// What must be (re)drawn: modified then added.
        /// </summary>
        public Entity[] CombinedModifiedAdded => modified.Values.Concat(added.Values).ToArray();

        /// <summary>
        /// What must leave the scene first: removed then modified.
        /// </summary>
        public Entity[] CombinedRemovedModified => removed.Values.Concat(modified.Values).ToArray();

        public IEnumerable<Entity> AllChanges => added.Values.Concat(removed.Values).Concat(modified.Values);

        public bool HasChanges => added.Count > 0 || removed.Count > 0 || modified.Count > 0;

        public void AddedEnt(Entity ent)
        {
            if (ent == null) return;
            if (ShiftRepeatsToModified && removed.Remove(ent.ID))
            {
                modified[ent.ID] = ent;
                return;
            }
            modified.Remove(ent.ID);
            added[ent.ID] = ent;
        }

        /// <summary>
        /// Records a removal; only the entity itself is recorded, whatever recursive says.
        /// </summary>
        public void RemovedEnt(Entity ent, bool recursive = true)
        {
            if (ent == null) return;
            added.Remove(ent.ID);
            modified.Remove(ent.ID);
            removed[ent.ID] = ent;
        }

        public void ModifiedEnt(Entity ent)
        {
            if (ent == null) return;
            if (added.ContainsKey(ent.ID))
            {
                added[ent.ID] = ent;
                return;
            }
            if (removed.ContainsKey(ent.ID)) return;
            modified[ent.ID] = ent;
        }

        public void AddedEnts(IEnumerable<Entity> ents)
        {
            if (ents == null) return;
            foreach (var e in ents) AddedEnt(e);
        }

        public void RemovedEnts(IEnumerable<Entity> ents, bool recursive = true)
        {
            if (ents == null) return;
            foreach (var e in ents) RemovedEnt(e, recursive);
        }

        public void ModifiedEnts(IEnumerable<Entity> ents)
        {
            if (ents == null) return;
            foreach (var e in ents) ModifiedEnt(e);
        }

        /// <summary>
        /// Adds another set of changes that happened after these.
        /// </summary>
        public void Combine(EntityChanges other)
        {
            if (other == null) return;
            RemovedEnts(other.removed.Values.ToList());
            AddedEnts(other.added.Values.ToList());
            ModifiedEnts(other.modified.Values.ToList());
        }
    }
}
