/*
 * Captures a snapshot of project-wide and layout-level design state for undo and redo. The
 * constructor builds one protobuf type model and registers each manager's schema on it. It then
 * serializes each manager into its own byte array, while room and wire-length labels are kept as
 * deep-copied objects. ChangeEntManager later re-captures only the layer, room and wire-label
 * parts from another entity manager. DefineMetaInfo registers this class's fields so the memento
 * itself can be serialized, and TrimUnchangedInfo compares a before/after pair and nulls the parts
 * that did not change, so the stored pair is smaller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.KeyNoteManager;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.BaseDesigner.Products;

namespace IXRARIX.ControlsDesigner.UndoRedo
{
    public class LayoutMemento : Memento
    {
        /// <summary>
        /// Each byte array holds one manager serialized with the model built in the constructor, so
        /// it is only meaningful when read with a model carrying the same definitions.
        /// </summary>
        public byte[] ZoneMgr;
        public byte[] LayerMgr;
        /// <summary>
        /// Room and wire-label managers are held as deep copies rather than bytes, and
        /// TrimUnchangedInfo compares RoomMgr entry by entry instead of as bytes.
        /// </summary>
        public RoomManager RoomMgr;
        public WireLabelManager WireLabelMgr;
        public byte[] ConnectionMgr;
        public byte[] AirConnections;
        public byte[] SwitchMgr;
        public byte[] SOO2Mgr; 
        public byte[] RFMgr;
        public byte[] PhaseMgr;
        public byte[] CorrectionsMgr;
        public byte[] Keynotes;
        public byte[] Groups;
        public byte[] ProductGroups;
        public byte[] SymbolGroups;
        /// <summary>
        /// Serialized entity managers of symbol-group drawings, keyed by drawing data ID, covering
        /// each group's own drawing and its insert drawings; TrimUnchangedInfo may remove entries
        /// or null the whole dictionary.
        /// </summary>
        public Dictionary<int, byte[]> SymbolGroupEntManagers;
        public byte[] ProductSchedule;

        public LayoutMemento(ICollection<Entity> ents, BaseDesigner.BaseDesigner designer)
            : base(ents, designer, false)
        {
            // The Define calls below register the schemas that the ToByteArray calls need, so they
            // run before any serialization.
            ProtoBuf.Meta.RuntimeTypeModel model = ProtoBuf.Meta.TypeModel.Create();
            
            EntityManager.DefineEntityMetaInfo(model, EntityManager.CurrentVersion);
            Connection.DefineAirOnlynMetaInfo(model, Connection.CurrentVersion);
            ZoneController.DefineZoneManagerMetaInfo(model, ZoneController.CurrentVersion);
            ProductManager.DefineProductMetaInfo(model, ProductManager.CurrentVersion);
            SwitchPlateManager.DefineMetaInfo(model, SwitchPlateManager.CurrentProtoVersion);
            SOO2DataManager.DefineSOO2MetaInfo(model, SOO2DataManager.CurrentVersion);
            RFPropertiesManager.DefineMetaInfo(model, RFPropertiesManager.CurrentProtoVersion);
            PhaseController.DefinePhaseMetaInfo(model, PhaseController.CurrentVersion);
            CorrectionsManager.DefineCorrectionMgrMetaInfo(model, CorrectionsManager.CurrentVersion);
            KeyNoteManager.DefineMetaInfo(model, KeyNoteManager.CurrentVersion);
            ProductGroupManager.DefineMetaInfo(model, ProductGroupManager.CurrentVersion);
            SymbolGroupManager.DefineMetaInfo(model, SymbolGroupManager.CurrentVersion);

            this.ZoneMgr = ProtobufHelper<ZoneController>.ToByteArray(Project.Project.Instance.ZoneManager, model);
            this.LayerMgr = ProtobufHelper<LayerManager>.ToByteArray(designer.EntManager.Layers, model);
            // Deep copies keep the snapshot from following later edits to the live label managers.
            this.RoomMgr = designer.EntManager.RoomLabels.DeepCopy();
            this.WireLabelMgr = designer.EntManager.WireLengthLabels.DeepCopy();
            
            SwitchMgr = ProtobufHelper<SwitchPlateManager>.ToByteArray(IXRARIX.Project.Project.Instance.SwitchSchedule, model);
            SOO2Mgr = ProtobufHelper<SOO2DataManager>.ToByteArray(IXRARIX.Project.Project.Instance.SOO2Manager, model);
            RFMgr = ProtobufHelper<RFPropertiesManager>.ToByteArray(IXRARIX.Project.Project.Instance.RFProperties, model);
            AirConnections = ProtobufHelper<AirConnections>.ToByteArray(Project.Project.Instance.Connections.AirConnectionTree, model);
            PhaseMgr = ProtobufHelper<PhaseController>.ToByteArray(IXRARIX.Project.Project.Instance.PhaseManager, model);
            CorrectionsMgr = ProtobufHelper<CorrectionsManager>.ToByteArray(IXRARIX.Project.Project.Instance.CorrectionManager, model);
            Keynotes = ProtobufHelper<KeyNoteManager>.ToByteArray(IXRARIX.Project.Project.Instance.KeyNoteManager, model);
            // Groups and layers are read from the designer's entity manager, while the other
            // managers come from Project.Project.Instance.
            Groups = ProtobufHelper<List<SelectionGroup>>.ToByteArray(designer.EntManager.GetAllGroups(), model);
            ProductGroups = ProtobufHelper<ProductGroupManager>.ToByteArray(IXRARIX.Project.Project.Instance.ProdGroupManager, model);
            SymbolGroups = ProtobufHelper<SymbolGroupManager>.ToByteArray(IXRARIX.Project.Project.Instance.SymGroupManager, model);
            ProductSchedule = ProtobufHelper<ProductManager>.ToByteArray(IXRARIX.Project.Project.Instance.ProductSchedule, model);
            SymbolGroupEntManagers = new Dictionary<int, byte[]>();
            foreach (SymbolGroup sg in Project.Project.Instance.SymGroupManager.GetAllGroups())
            {
                BaseDesignerData dat = Project.Project.Instance.GetDrawingData(sg.InternalDrawID);
                // A group whose drawing data is missing or has no entity manager is skipped
                // entirely, including all of its insert drawings.
                if (dat != null && dat.EntMgr != null)
                {
                    // Dictionary.Add throws ArgumentException if the same drawing ID is reached
                    // twice, whether across groups or through inserts, so each ID must occur only
                    // once.
                    SymbolGroupEntManagers.Add(dat.ID, ProtobufHelper<EntityManager>.ToByteArray(dat.EntMgr, model));
                    foreach (int id in sg.GetInsertDrawDataIDs())
                    {
                        dat = Project.Project.Instance.GetDrawingData(id);
                        if (dat != null && dat.EntMgr != null)
                            SymbolGroupEntManagers.Add(dat.ID, ProtobufHelper<EntityManager>.ToByteArray(dat.EntMgr, model));
                    }
                }
            }
        }

        /// <summary>
        /// Re-captures only LayerMgr, RoomMgr and WireLabelMgr from the given entity manager and
        /// leaves every project-wide byte array from construction untouched, so its model needs
        /// only the three schemas defined here.
        /// </summary>
        public override void ChangeEntManager(EntityManager entMgr)
        {
            ProtoBuf.Meta.RuntimeTypeModel model = ProtoBuf.Meta.TypeModel.Create();

            EntityManager.DefineEntityMetaInfo(model, EntityManager.CurrentVersion);
            Connection.DefineAirOnlynMetaInfo(model, Connection.CurrentVersion);
            ProductManager.DefineProductMetaInfo(model, ProductManager.CurrentVersion);

            this.LayerMgr = ProtobufHelper<LayerManager>.ToByteArray(entMgr.Layers, model);
            this.RoomMgr = entMgr.RoomLabels.DeepCopy();
            this.WireLabelMgr = entMgr.WireLengthLabels.DeepCopy();
        }

        /// <summary>
        /// Parameterless constructor gives the protobuf model a way to create an empty instance
        /// before filling the registered fields.
        /// </summary>
        private LayoutMemento() { }

        /// <summary>
        /// The IsDefined check makes a second call on the same model skip re-registering this
        /// subtype and its fields.
        /// </summary>
        public override ProtoBuf.Meta.RuntimeTypeModel DefineMetaInfo(ProtoBuf.Meta.RuntimeTypeModel rtmodel)
        {
            ProtoBuf.Meta.RuntimeTypeModel model = base.DefineMetaInfo(rtmodel);
            ProductManager.DefineProductMetaInfo(rtmodel, ProductManager.CurrentVersion);

            if (!model.IsDefined(typeof(LayoutMemento)))
            {
                // Subtype tag 101 identifies LayoutMemento inside a serialized Memento, so
                // changing it stops previously stored data from reading back as this type.
                model[typeof(Memento)].AddSubType(101, typeof(LayoutMemento));
                ProtoBuf.Meta.MetaType mtype = model.Add(typeof(LayoutMemento), false);

                // Tags are the wire identity of each member and the strings must match member
                // names; renumbering, or renaming a field without updating its string, breaks
                // reading existing data.
                mtype.Add(1, "ConnectionMgr");
                mtype.Add(2, "ZoneMgr");
                mtype.Add(3, "LayerMgr");
                mtype.Add(5, "RoomMgr");
                mtype.Add(6, "OtherDesignUndo");
                mtype.Add(7, "WireLabelMgr");
                mtype.Add(8, "SwitchMgr");
                mtype.Add(9, "SOO2Mgr");
                mtype.Add(10, "RFMgr");
                mtype.Add(11, "AirConnections");
                mtype.Add(12, "PhaseMgr");
                mtype.Add(13, "CorrectionsMgr");
                mtype.Add(14, "Keynotes");
                mtype.Add(15, "Groups");
                mtype.Add(16, "ProductGroups");
                mtype.Add(17, "SymbolGroups");
                mtype.Add(18, "SymbolGroupEntManagers");
                mtype.Add(19, "ProductSchedule");
            }
            return model;
        }

        /// <summary>
        /// Trims invariant data out of the undo and redos to reduce size
        /// </summary>
        /// <param name="before">The before state</param>
        /// <param name="after">The after state</param>
        public override void TrimUnchangedInfo(ref Memento before, ref Memento after)
        {
            // The as casts yield null for any other Memento type, so a mixed pair is left
            // untouched; LayerMgr and WireLabelMgr are never compared here and are always kept.
            LayoutMemento beforeLayout = before as LayoutMemento, afterLayout = after as LayoutMemento;

            // ensure both are layout mementos
            if (beforeLayout != null && afterLayout != null)
            {
                // zone managers
                if (ByteArrayCompare(beforeLayout.ZoneMgr, afterLayout.ZoneMgr))
                    beforeLayout.ZoneMgr = afterLayout.ZoneMgr = null;

                // switches
                if (ByteArrayCompare(beforeLayout.SwitchMgr, afterLayout.SwitchMgr))
                    beforeLayout.SwitchMgr = afterLayout.SwitchMgr = null;

                // connections
                if (ByteArrayCompare(beforeLayout.ConnectionMgr, afterLayout.ConnectionMgr))
                    beforeLayout.ConnectionMgr = afterLayout.ConnectionMgr = null;

                // radio freqs
                if (ByteArrayCompare(beforeLayout.RFMgr, afterLayout.RFMgr))
                    beforeLayout.RFMgr = afterLayout.RFMgr = null;

                // air connections
                if (ByteArrayCompare(beforeLayout.AirConnections, afterLayout.AirConnections))
                    beforeLayout.AirConnections = afterLayout.AirConnections = null;

                // phase manager
                if (ByteArrayCompare(beforeLayout.PhaseMgr, afterLayout.PhaseMgr))
                    beforeLayout.PhaseMgr = afterLayout.PhaseMgr = null;

                // soo2s
                if (ByteArrayCompare(beforeLayout.SOO2Mgr, afterLayout.SOO2Mgr))
                    beforeLayout.SOO2Mgr = afterLayout.SOO2Mgr = null;

                // corrections
                if (ByteArrayCompare(beforeLayout.CorrectionsMgr, afterLayout.CorrectionsMgr))
                    beforeLayout.CorrectionsMgr = afterLayout.CorrectionsMgr = null;

                // keynotes
                if (ByteArrayCompare(beforeLayout.Keynotes, afterLayout.Keynotes))
                    beforeLayout.Keynotes = afterLayout.Keynotes = null;

                // groups
                if (ByteArrayCompare(beforeLayout.Groups, afterLayout.Groups))
                    beforeLayout.Groups = afterLayout.Groups = null;

                // product groups
                if (ByteArrayCompare(beforeLayout.ProductGroups, afterLayout.ProductGroups))
                    beforeLayout.ProductGroups = afterLayout.ProductGroups = null;

                // symbol groups
                if (ByteArrayCompare(beforeLayout.SymbolGroups, afterLayout.SymbolGroups))
                    beforeLayout.SymbolGroups = afterLayout.SymbolGroups = null;

                // symbol group ent managers
                if (beforeLayout.SymbolGroupEntManagers != null && afterLayout.SymbolGroupEntManagers != null)
                {
                    // Matching starts true only when sizes agree, so a size difference alone keeps
                    // both dictionaries even after equal entries are removed.
                    bool entMgrsMatch = beforeLayout.SymbolGroupEntManagers.Count == afterLayout.SymbolGroupEntManagers.Count;
                    // Keys are copied to an array because entries are removed inside the loop, and
                    // removing from a Dictionary while enumerating its Keys throws
                    // InvalidOperationException.
                    int[] keys = beforeLayout.SymbolGroupEntManagers.Keys.ToArray();
                    for (int i = 0; i < keys.Length; ++i)
                    {
                        int key = keys[i];

                        // key mismatch
                        if (!afterLayout.SymbolGroupEntManagers.ContainsKey(key))
                        {
                            // A key present only in before stays there; keys present only in after
                            // are never visited and stay in after.
                            entMgrsMatch = false;
                            continue;
                        }

                        // true -> compare was equal
                        if (ByteArrayCompare(beforeLayout.SymbolGroupEntManagers[key], afterLayout.SymbolGroupEntManagers[key]))
                        {
                            // trim entry as close as possible
                            beforeLayout.SymbolGroupEntManagers.Remove(key);
                            // Example: before {1:A, 2:B} and after {1:A, 2:C} leave only key 2 in
                            // both, with entMgrsMatch false, so both dictionaries are kept.
                            afterLayout.SymbolGroupEntManagers.Remove(key);
                        }
                        else
                            entMgrsMatch = false;
                    }
                    // Every key matched and was removed, so both dictionaries are empty and are
                    // replaced by null; if ShowRoomNames differs below or either RoomMgr is null,
                    // both room managers are kept.
                    if (entMgrsMatch)
                        beforeLayout.SymbolGroupEntManagers = afterLayout.SymbolGroupEntManagers = null;
                }

                // product schedules
                if (ByteArrayCompare(beforeLayout.ProductSchedule, afterLayout.ProductSchedule))
                    beforeLayout.ProductSchedule = afterLayout.ProductSchedule = null;

                // room label managers
                if (beforeLayout.RoomMgr != null && afterLayout.RoomMgr != null &&
                    beforeLayout.RoomMgr.ShowRoomNames == afterLayout.RoomMgr.ShowRoomNames)
                {
                    // lookups used for comparison
                    Dictionary<Room, Text>  beforeLookup = beforeLayout.RoomMgr.GetLookup(),
                                            afterLookup = afterLayout.RoomMgr.GetLookup();

                    // both lookups missing
                    if (beforeLookup == null && afterLookup == null)
                    {
                        // Neither side has a lookup, so there is nothing to compare; if only one
                        // side has one, both managers are kept.
                        beforeLayout.RoomMgr = afterLayout.RoomMgr = null;
                    }
                    // check if both lookups are not null
                    else if (beforeLookup != null && afterLookup != null)
                    {
                        // Count is never negative, so this means both lookups are empty.
                        if (beforeLookup.Count <= 0 && afterLookup.Count <= 0)
                        {
                            beforeLayout.RoomMgr = afterLayout.RoomMgr = null;
                        }
                        else if (afterLookup.Count == beforeLookup.Count)
                        {
                            // Equal counts plus every before key found in after means identical
                            // key sets; texts are compared with !=, so Text's equality operator
                            // decides a match, which is reference identity unless it is
                            // overloaded.
                            bool allRoomsMatch = true;
                            
                            // compare keys first
                            foreach (Room originalRoom in beforeLookup.Keys)
                                if (!afterLookup.ContainsKey(originalRoom))
                                {
                                    allRoomsMatch = false;
                                    break;
                                }
                                // then compare texts
                                else if (afterLookup[originalRoom] != beforeLookup[originalRoom])
                                {
                                    allRoomsMatch = false;
                                    break;
                                }

                            // A missing key or differing text keeps both room managers, and
                            // lookups of different sizes never reach this block and are also kept.
                            if (allRoomsMatch)
                                beforeLayout.RoomMgr = afterLayout.RoomMgr = null;
                        }
                    }
                }
            }
        }
    }
}
