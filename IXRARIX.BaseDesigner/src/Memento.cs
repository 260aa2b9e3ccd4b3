using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using ProtoBuf.Meta;

namespace IXRARIX.BaseDesigner
{
    /// <summary>
    /// An undo snapshot: copies of the entities of one designer as they were, plus entities of
    /// other designs the same change touched (OtherDesignUndo, by designer ID) and the connection
    /// nodes it touched. Designers derive their own snapshots from it for their extra data.
    /// </summary>
    public class Memento
    {
        public Entity[] Ents;
        public int DesignerID;
        public Dictionary<int, IList<Entity>> OtherDesignUndo = new Dictionary<int, IList<Entity>>();
        public ConnectionNode[] Nodes = new ConnectionNode[0];

        /// <summary>
        /// keepReferences keeps the given entity objects instead of copying them.
        /// </summary>
        public Memento(ICollection<Entity> ents, BaseDesigner designer, bool keepReferences)
        {
            DesignerID = designer != null ? designer.DesignerID : -1;
            Ents = Snapshot(ents, keepReferences);
        }

        protected Memento() { }

        public ConnectionNode[] GetNodes => Nodes;

        static Entity[] Snapshot(IEnumerable<Entity> ents, bool keepReferences)
        {
            if (ents == null) return new Entity[0];
            var list = ents.Where(e => e != null);
            return keepReferences ? list.ToArray() : list.Select(e => e.DeepCopy()).ToArray();
        }

        /// <summary>
        /// Records the state of entities of another design changed by the same operation.
        /// </summary>
        public void AdditionalDesignUndo(int designerID, IEnumerable<Entity> ents)
        {
            if (OtherDesignUndo == null)
                OtherDesignUndo = new Dictionary<int, IList<Entity>>();
            OtherDesignUndo[designerID] = Snapshot(ents, false);
        }

        public void AddNodes(IEnumerable<ConnectionNode> nodes)
        {
            if (nodes != null)
                Nodes = (Nodes ?? new ConnectionNode[0]).Concat(nodes.Where(n => n != null)).ToArray();
        }

        /// <summary>
        /// Registers the snapshot's saved fields (and the entity types) in the model.
        /// </summary>
        public virtual RuntimeTypeModel DefineMetaInfo(RuntimeTypeModel rtmodel)
        {
            var model = EntityManager.EntityManager.DefineEntityMetaInfo(rtmodel, EntityManager.EntityManager.CurrentVersion);
            if (!model.IsDefined(typeof(Memento)))
            {
                MetaType meta = model.Add(typeof(Memento), false);
                meta.Add(1, "Ents");
                meta.Add(2, "DesignerID");
            }
            return model;
        }

        /// <summary>
        /// True when both arrays hold the same bytes (two nulls count as equal).
        /// </summary>
        protected static bool ByteArrayCompare(byte[] a, byte[] b)
        {
            if (a == null || b == null) return a == b;
            return a.Length == b.Length && a.SequenceEqual(b);
        }

        /// <summary>
        /// Lets a pair of snapshots drop data that is the same in both; the base keeps only what
        /// changed already, so it drops nothing.
        /// </summary>
        public virtual void TrimUnchangedInfo(ref Memento before, ref Memento after) { }

        /// <summary>
        /// Points the snapshot at another entity manager; the base holds no manager data.
        /// </summary>
        public virtual void ChangeEntManager(EntityManager.EntityManager entMgr) { }
    }
}
