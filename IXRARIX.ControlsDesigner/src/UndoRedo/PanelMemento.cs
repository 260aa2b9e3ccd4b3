/*
 * Snapshots a panel schedule for undo and redo: the constructor stores a deep copy, or leaves
 * PanelSchedule null when no panel is given, and DefineMetaInfo registers this subtype and its
 * single field on the memento's protobuf model.
 */
using System.Collections.Generic;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.ControlsDesigner.UndoRedo
{
    public class PanelMemento : Memento
    {
        public PanelSchedule PanelSchedule;

        public PanelMemento(PanelSchedule pnl, ICollection<Entity> ents, BaseDesigner.BaseDesigner designer)
            : base(ents, designer, false)
        {
            if (pnl != null)
                this.PanelSchedule = pnl.DeepCopy();
        }

        private PanelMemento() { }

        public override ProtoBuf.Meta.RuntimeTypeModel DefineMetaInfo(ProtoBuf.Meta.RuntimeTypeModel rtmodel)
        {
            ProtoBuf.Meta.RuntimeTypeModel model = base.DefineMetaInfo(rtmodel);

            ProductManager.DefineProductMetaInfo(rtmodel, ProductManager.CurrentVersion);

            if (!model.IsDefined(typeof(PanelMemento)))
            {
                model[typeof(Memento)].AddSubType(101, typeof(PanelMemento));
                ProtoBuf.Meta.MetaType mtype = model.Add(typeof(PanelMemento), false);

                // Tag 1 carries the copied schedule; it must stay stable so stored mementos still
                // read back.
                mtype.Add(1, "PanelSchedule");
            }
            return model;
        }

    }
}
