/*
 * Snapshots the project's SOO2 data manager as protobuf bytes for undo and redo, passing no
 * entities to the base memento. When the project has no SOO2 manager, dataManager stays null.
 * DefineMetaInfo registers the SOO2 schema along with this subtype and its one field.
 */
using IXRARIX.BaseDesigner;

namespace IXRARIX.ControlsDesigner.UndoRedo
{
    public class SOO2Memento : Memento
    {
        public SOO2Memento(IXRARIX.BaseDesigner.BaseDesigner designer)
            : base(null, designer, false)
        {
            if (IXRARIX.Project.Project.Instance.SOO2Manager != null)
            {
                // A private model with only the SOO2 schema is enough here, since this memento
                // serializes nothing else.
                ProtoBuf.Meta.RuntimeTypeModel model = ProtoBuf.Meta.TypeModel.Create();
                IXRARIX.Project.SOO2DataManager.DefineSOO2MetaInfo(model, IXRARIX.Project.SOO2DataManager.CurrentVersion);
                this.dataManager = IXRARIX.Project.ProtobufHelper<IXRARIX.Project.SOO2DataManager>.ToByteArray(IXRARIX.Project.Project.Instance.SOO2Manager, model);
            }
        }
        private SOO2Memento() { }

        public byte[] dataManager { get; set; }

        public override ProtoBuf.Meta.RuntimeTypeModel DefineMetaInfo(ProtoBuf.Meta.RuntimeTypeModel rtmodel)
        {
            ProtoBuf.Meta.RuntimeTypeModel model = base.DefineMetaInfo(rtmodel);

            IXRARIX.Project.SOO2DataManager.DefineSOO2MetaInfo(rtmodel, IXRARIX.Project.SOO2DataManager.CurrentVersion);
            
            if (!model.IsDefined(typeof(SOO2Memento)))
            {
                model[typeof(Memento)].AddSubType(101, typeof(SOO2Memento));
                ProtoBuf.Meta.MetaType mtype = model.Add(typeof(SOO2Memento), false);

                mtype.Add(1, "dataManager");
            }
            return model;
        }

    }
}
