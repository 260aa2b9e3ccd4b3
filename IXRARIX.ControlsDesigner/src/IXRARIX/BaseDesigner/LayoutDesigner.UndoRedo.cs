/*
 * Restores a layout design to the state held in one memento while retiring the state held in
 * another, so one method serves both stepping back and stepping forward through the change
 * history. ApplyMemento first swaps entity sets in this design and in any other designs listed in
 * the mementos. It then rebuilds project-wide managers from protobuf byte snapshots, all read
 * through one temporary type model: products, symbol groups, connections, zones, phases, layers,
 * labels, switches, groups, keynotes, RF, SOO2 configurations and corrections. Every entity edit
 * flows into a single EntityChanges accumulator, which is handed to RefreshDesigner once before
 * the UI events, riser handling and refresh flags run. If the connection conditions check fails,
 * nothing is applied and the history is flagged to be cleared instead.
 */
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.ControlsDesigner.UndoRedo;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.KeyNoteManager;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.OpenGLDesigner;
using Timer = System.Windows.Forms.Timer;
using SelectionGroup = IXRARIX.BaseDesigner.Drawing.SelectionGroup;

namespace IXRARIX.BaseDesigner
{
    public partial class LayoutDesigner : OpenGLDesigner.OpenGLDesigner
    {
        #region Undo Redo

        /// <summary>
        /// changeTo is the state to restore and changeFrom is the state now shown, which is being
        /// replaced. Both are cast to LayoutMemento, so any other memento type throws here. Most
        /// sections below act only when the matching snapshot field is non-null, so a null field
        /// leaves that part of the project as it currently is.
        /// </summary>
        public override void ApplyMemento(Memento changeTo, Memento changeFrom)
        {
            LayoutMemento toMemento = (LayoutMemento)changeTo;
            LayoutMemento fromMemento = (LayoutMemento)changeFrom;
            // This refresh of the phase manager's insert lookup runs before the condition check,
            // so it happens even when the method returns early.
            if (IXRARIX.Project.Project.Instance.PhaseManager != null)
            {
                IXRARIX.Project.Project.Instance.PhaseManager.UpdateExistingInsertsLookup();
            }
            // When the designs do not meet the connection conditions recorded with changeFrom, no
            // entity or manager is touched; the history is instead flagged to be cleared after
            // this call returns.
            if (!DesignsHaveOriginalConnectionConditions(changeFrom))
            {
                UndoRedo.ClearHistoryAfterApplyMemento = true;
                return;
            }
            // Other designs affected by the same change are handled first, design by design. The
            // outgoing entities are removed from that design's entity manager, and the loop below
            // then hands it the incoming ones. A design ID with no drawing data, or with a null
            // entity array, is skipped.
            if (fromMemento.OtherDesignUndo != null)
            {
                foreach (int desID in fromMemento.OtherDesignUndo.Keys)
                {
                    var drawingData = IXRARIX.Project.Project.Instance.GetDrawingData(desID);

                    if (drawingData != null && fromMemento.OtherDesignUndo[desID] != null)
                    {
                        drawingData.EntMgr.RemoveEntities(fromMemento.OtherDesignUndo[desID]);
                    }
                }
            }

            if (toMemento.OtherDesignUndo != null)
            {
                foreach (int desID in toMemento.OtherDesignUndo.Keys)
                {
                    var drawingData = IXRARIX.Project.Project.Instance.GetDrawingData(desID);

                    if (drawingData != null && toMemento.OtherDesignUndo[desID] != null)
                    {
                        drawingData.EntMgr.TakeUndoRedoEnts(toMemento.OtherDesignUndo[desID]);
                    }
                }
            }

            // changes gathers every added, modified and removed entity for the single
            // RefreshDesigner call near the end. roomsNeedingRFRefresh is a set, so a room holding
            // several changed products is counted only once.
            EntityChanges changes = new EntityChanges();
            HashSet<Entity> roomsNeedingRFRefresh = new HashSet<Entity>();

            if (changeTo.Ents != null)
            {
                // Incoming entities are first marked modified; once they have been placed further
                // down, they are also marked added.
                changes.ModifiedEnts(changeTo.Ents);
            }

            // RF bookkeeping for the outgoing entities runs only while RF results are current (not
            // Dirty) or a calculation is running. The room that most tightly contains each
            // outgoing product is queued for an RF refresh.
            if (changeFrom.Ents != null && RFManager != null )
            {
                if (!RFManager.Dirty || RFManager.calcsRunning )
                {
                    var products = changeFrom.Ents.OfType<ProductInsert>();
                    foreach (ProductInsert p in products)
                    {
                        Room r = EntManager.GetSmallestContainingRoom(p);

                        if (r != null)
                        {
                            roomsNeedingRFRefresh.Add(r);
                        }
                    }

                    // Any Room among the outgoing entities clears all RF calculations at once.
                    // Otherwise, a polyline whose ID matches an RF drawing area of this design
                    // triggers the clear, and one match is enough, hence the break.
                    if (changeFrom.Ents.Any(x => x is Room))
                    {
                        EntManager.RaiseClearRFCalcs();
                    }
                    else
                    {
                        var polylines = changeFrom.Ents.OfType<Polyline>();
                        foreach (Polyline polyline in polylines)
                        {
                            if (IXRARIX.Project.Project.Instance.RFProperties.GetAllDrawingAreas(DesignerID)
                                .Any(x => x.Key.EntityID == polyline.ID))
                            {
                                EntManager.RaiseClearRFCalcs();
                                break;
                            }
                        }
                    }
                }
            }

            // Main restore block. The outgoing entities are removed before the incoming ones are
            // taken, and whatever RemoveEntities reports back is recorded as removed.
            if (changeTo != null && changeFrom != null)
            {
                if (EntManager != null)
                {
                    changes.RemovedEnts(EntManager.RemoveEntities(changeFrom.Ents), false);
                    EntManager.TakeUndoRedoEnts(changeTo.Ents);
                    EntManager.SyncNPSAttributes(changeTo.Ents);

                    // The air connection tree hears about outgoing products only while the default
                    // scene is active. The incoming products are reported under the same condition
                    // later on.
                    if (ViewManager != null && ViewManager.ActiveView == Scenes.Default)
                    {
                        IXRARIX.Project.Project.Instance.Connections.AirConnectionTree.ProductsChanged(changeFrom.Ents, DesignerID);
                    }
                }

                // create a new model using only version info from the protobuf model
                RuntimeTypeModel tempModel = TypeModel.Create();
                // Each manager registers its protobuf metadata at its current version on
                // tempModel. The same model is passed to every ByteToObject call in this method,
                // so all snapshots here are read with these definitions.
                EntityManager.EntityManager.DefineEntityMetaInfo(tempModel, EntityManager.EntityManager.CurrentVersion);
                Connection.DefineConnectionMetaInfo(tempModel, Connection.CurrentVersion);
                ZoneController.DefineZoneManagerMetaInfo(tempModel, ZoneController.CurrentVersion);
                ProductManager.DefineProductMetaInfo(tempModel, ProductManager.CurrentVersion);
                SwitchPlateManager.DefineMetaInfo(tempModel, SwitchPlateManager.CurrentProtoVersion);
                RFPropertiesManager.DefineMetaInfo(tempModel, RFPropertiesManager.CurrentProtoVersion);
                SOO2DataManager.DefineSOO2MetaInfo(tempModel, SOO2DataManager.CurrentVersion);
                Connection.DefineAirOnlynMetaInfo(tempModel, Connection.CurrentVersion);
                PhaseController.DefinePhaseMetaInfo(tempModel, PhaseController.CurrentVersion);
                CorrectionsManager.DefineCorrectionMgrMetaInfo(tempModel, CorrectionsManager.CurrentVersion);
                KeyNoteManager.KeyNoteManager.DefineMetaInfo(tempModel, KeyNoteManager.KeyNoteManager.CurrentVersion);
                ProductGroupManager.DefineMetaInfo(tempModel, ProductGroupManager.CurrentVersion);
                SymbolGroupManager.DefineMetaInfo(tempModel, SymbolGroupManager.CurrentVersion);

                // The product schedule and the symbol group manager are replaced wholesale from
                // their snapshots. This must happen before the symbol-group designer loop below,
                // which looks up the group and its product label in these new instances.
                if (toMemento.ProductSchedule != null)
                {
                    IXRARIX.Project.Project.Instance.ProductSchedule =
                        ProtobufHelper<ProductManager>.ByteToObject(toMemento.ProductSchedule, tempModel);
                }

                if (toMemento.SymbolGroups != null)
                {
                    IXRARIX.Project.Project.Instance.SymGroupManager = 
                        ProtobufHelper<SymbolGroupManager>.ByteToObject(toMemento.SymbolGroups, tempModel);
                }
                
                // have to get a list of designers and remove the deleted ones after imprinting. Otherwise you get confused redoing an imprint sometimes.
                if (fromMemento.SymbolGroupEntManagers != null || toMemento.SymbolGroupEntManagers != null)
                {
                    // Only one of the two dictionaries can be null here, because the enclosing
                    // test requires at least one to exist. The null one becomes empty, so the key
                    // comparisons treat it as holding no designers. For example, from {7} and to
                    // null makes to empty, and design 7 is removed.
                    if (fromMemento.SymbolGroupEntManagers == null)
                    {
                        fromMemento.SymbolGroupEntManagers = new Dictionary<int, byte[]>();
                    }
                    else if (toMemento.SymbolGroupEntManagers == null)
                    {
                        toMemento.SymbolGroupEntManagers = new Dictionary<int, byte[]>();
                    }

                    // remove unneeded designers
                    foreach (var key in fromMemento.SymbolGroupEntManagers.Keys)
                    {
                        // A key present in from but not in to means that symbol group drawing does
                        // not exist in the target state, so its design is removed. A key present
                        // in both keeps its designer, but the entity manager is rebuilt from the
                        // target snapshot and its ParentDesignerID is reset to the owning
                        // designer's ID.
                        if (!toMemento.SymbolGroupEntManagers.ContainsKey(key))
                        {
                            Design d = IXRARIX.Project.Project.Instance.GetSpaceFromDesignerID(key);

                            if (d != null)
                            {
                                IXRARIX.Project.Project.Instance.RemoveDesign(d, BaseDesignerData.Kind.SymbolGroup_Drawing, true);
                            }
                        }
                        else
                        {
                            BaseDesignerData bDD = IXRARIX.Project.Project.Instance.GetDrawingData(key);
                            if (bDD != null)
                            {
                                bDD.EntMgr = ProtobufHelper<EntityManager.EntityManager>.ByteToObject(
                                    toMemento.SymbolGroupEntManagers[key], tempModel);
                                bDD.EntMgr.ParentDesignerID = bDD.ID;
                            }
                        }
                    }

                    // add needed designers
                    foreach (var key in toMemento.SymbolGroupEntManagers.Keys)
                    {
                        // A key present only in the target state gets a new design named after the
                        // product label, registered as a SymbolGroup_Drawing with a fresh Guid and
                        // the key as its designer ID. Its entity manager is attached only after
                        // registration.
                        if (!fromMemento.SymbolGroupEntManagers.ContainsKey(key))
                        {
                            SymbolGroup symGrp = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(key);
                            Information.Product p =  IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(symGrp.ProductID);
                            Design des = IXRARIX.Project.Project.Instance.AddDesign( p.Label, 0);
                            BaseDesignerData bDD =
                                new BaseDesignerData(key, Guid.NewGuid(), p.Label, true );
                            bDD.KindOfDesigner = BaseDesignerData.Kind.SymbolGroup_Drawing;
                            IXRARIX.Project.Project.Instance.RegisterNewDesignerData(des, bDD, false);

                            bDD.EntMgr = ProtobufHelper<EntityManager.EntityManager>.ByteToObject(
                                toMemento.SymbolGroupEntManagers[key], tempModel);
                            bDD.EntMgr.ParentDesignerID = bDD.ID;
                        }
                    }

                }

                // How connections are restored depends on a user setting. With
                // UseConnectionMgrUndo on, the whole connection tree is replaced from the
                // snapshot. With it off, only the node changes stored with each memento are taken
                // back and reapplied.
                if (IXRARIX.Project.Project.Instance.settings.User.UseConnectionMgrUndo)
                {
                    if (toMemento.ConnectionMgr != null)
                    {
                        IXRARIX.Project.Project.Instance.Connections.SetConnectionTree(
                            ProtobufHelper<Connection>.ByteToObject(toMemento.ConnectionMgr, tempModel), EntManager);
                    }
                }
                else
                {
                    // The outgoing nodes are removed before the incoming ones are added. The
                    // tree-updated event fires only when at least one side carried node changes.
                    IXRARIX.Project.Project.Instance.Connections.RemoveUndoChange( fromMemento.GetNodes);
                    IXRARIX.Project.Project.Instance.Connections.AddUndoChanges(toMemento.GetNodes);

                    if (fromMemento.GetNodes != null || toMemento.GetNodes != null)
                    {
                        IXRARIX.Project.Project.Instance.Connections.RaiseTreeUpdated();
                    }

                    // A Text linked to a connection (ConnectionID > 0) is dropped when the lookup
                    // by that ID returns null or fewer than two entities; for example, a Text
                    // whose lookup returns only one entity. It is removed from the manager and
                    // recorded as removed.
                    if (toMemento != null && toMemento.Ents != null)
                    {
                        List<Entity> makeMeNull = new List<Entity>();
                        foreach (Entity e in toMemento.Ents)
                        {
                            // toss this puppy if it is the port number on a switch plate once it has ben uncoupled by initial masterless.
                            if (e is Text t && t.ConnectionID > 0)
                            {
                                Entity[] eArray = EntManager.GetEntitiesByConnectionID(t.ConnectionID);

                                if (eArray == null || eArray.Length < 2)
                                {
                                    makeMeNull.Add(t);
                                    changes.RemovedEnt(t, true);
                                    EntManager.RemoveEntity(t, true);
                                }
                            }
                        }

                        // This rewrites the memento's own entity array, so the dropped Text
                        // entities are also left out of the added-entities pass below, and out of
                        // any later application of this memento.
                        toMemento.Ents = toMemento.Ents.Except(makeMeNull).ToArray();
                    }
                }

                // Connection end points are recomputed for this designer once the connection state
                // has been restored, and every entity returned is marked modified.
                changes.ModifiedEnts(
                    IXRARIX.Project.Project.Instance.Connections.UpdateConnectionEndPoints(DesignerID));

                if (toMemento.AirConnections != null)
                {
                    AirConnections ac = ProtobufHelper<AirConnections>.ByteToObject(toMemento.AirConnections, tempModel);
                    IXRARIX.Project.Project.Instance.Connections.SetAirConnectionTree(ac);
                }

                if (toMemento.ZoneMgr != null)
                {
                    IXRARIX.Project.Project.Instance.ZoneManager.SetZoneList(ProtobufHelper<ZoneController>.ByteToObject(toMemento.ZoneMgr, tempModel), this);
                }

                // The phase snapshot is not installed as the live manager. Instead, its outlines
                // are synced into the live phase manager for this designer, and the resulting
                // label changes are merged into changes.
                if (toMemento.PhaseMgr != null)
                {
                    PhaseController phaseController = ProtobufHelper<PhaseController>.ByteToObject(toMemento.PhaseMgr, tempModel);
                    IXRARIX.Project.Project.Instance.PhaseManager.SyncOutlinesOnUndo(phaseController, DesignerID);
                    EntityChanges phaseLabelChanges = IXRARIX.Project.Project.Instance.PhaseManager.SyncLabels(DesignerID, null);
                    changes.Combine(phaseLabelChanges);
                }

                // Layer restore works by comparing two snapshots. A layer's identity here means
                // its ID, GlobalID, IsSystemLayer flag, whether it has a parent, and the parent's
                // ID. Layers whose identity changes are removed and re-added, while layers whose
                // identity holds but whose display settings change are updated in place.
                if (toMemento.LayerMgr != null || fromMemento.LayerMgr != null)
                {
                    LayerManager tolayers = toMemento.LayerMgr != null
                        ? ProtobufHelper<LayerManager>.ByteToObject(toMemento.LayerMgr, tempModel)
                        : null;
                    LayerManager fromlayers = fromMemento.LayerMgr != null
                        ? ProtobufHelper<LayerManager>.ByteToObject(fromMemento.LayerMgr, tempModel)
                        : null;

                    List<Layer> layersAdd = new List<Layer>();
                    List<Layer> layersModify = new List<Layer>();
                    List<Layer> layersRemove = new List<Layer>();

                    // When both snapshots exist, layersRemove starts with every outgoing layer,
                    // and each incoming layer with a matching identity is taken off it. For
                    // example, if layer 5 keeps its identity but its name changes from "A" to "B",
                    // it leaves layersRemove and goes into layersModify; if its name stays the
                    // same, it is left untouched.
                    if (tolayers != null && fromlayers != null)
                    {
                        layersRemove.AddRange(fromlayers.GetAllLayers());

                        foreach (Layer layer in tolayers.GetAllLayers())
                        {
                            Layer existing = layersRemove.FirstOrDefault(x => x.ID == layer.ID);
                            if (existing != null)
                            {
                                // Same ID but different identity: the incoming layer is queued to
                                // be added, while the outgoing layer stays in layersRemove, so the
                                // old one goes first and the new one takes its place.
                                if (existing.GlobalID != layer.GlobalID ||
                                    existing.IsSystemLayer != layer.IsSystemLayer ||
                                    (existing.Parent == null) != (layer.Parent == null) ||
                                    (existing.Parent != null && existing.Parent.ID != layer.Parent.ID))
                                {
                                    layersAdd.Add(layer);
                                }
                                else
                                {
                                    layersRemove.Remove(existing);
                                    if (existing.Name != layer.Name ||
                                        existing.FullName != layer.FullName ||
                                        existing.Mode != layer.Mode ||
                                        existing.ColorMode != layer.ColorMode ||
                                        existing.Color != layer.Color)
                                    {
                                        layersModify.Add(layer);
                                    }
                                }
                            }
                            else
                            {
                                layersAdd.Add(layer);
                            }
                        }
                    }
                    else if (tolayers != null)
                    {
                        layersAdd.AddRange(tolayers.GetAllLayers());
                    }
                    else
                    {
                        layersRemove.AddRange(fromlayers.GetAllLayers());
                    }
                    //Layers are created if they dont exist already.
                    if (toMemento.Ents != null && tolayers != null)
                    {
                        // fromLayer is read from tolayers. If an incoming entity's layer exists in
                        // the target snapshot but the live manager lacks it, or holds it with a
                        // different identity, that target layer is queued to be added. This covers
                        // cases where the two snapshots agree but the live layer set does not.
                        foreach (Entity ent in toMemento.Ents)
                        {
                            Layer originalLayer = EntManager.Layers.GetLayer(ent.Layer);
                            Layer fromLayer = tolayers.GetLayer(ent.Layer);

                            if (fromLayer != null)
                            {
                                if (originalLayer == null || originalLayer != null &&
                                                          (originalLayer.GlobalID !=
                                                           fromLayer.GlobalID ||
                                                           originalLayer.IsSystemLayer !=
                                                           fromLayer.IsSystemLayer ||
                                                           (originalLayer.Parent == null) !=
                                                           (fromLayer.Parent == null) ||
                                                           (originalLayer.Parent != null &&
                                                            originalLayer.Parent.ID !=
                                                            fromLayer.Parent.ID)))
                                {
                                    if (!layersAdd.Contains(fromLayer))
                                    {
                                        layersAdd.Add(fromLayer);
                                    }
                                }
                            }
                        }
                    }

                    // Remove pass. A layer is removed only if the live layer with that ID still
                    // has the snapshot layer's identity, so a layer replaced in the meantime is
                    // left alone.
                    foreach (Layer layer in layersRemove)
                    {
                        Layer existing = EntManager.Layers.GetLayer(layer.ID);

                        if (existing != null &&
                            existing.GlobalID == layer.GlobalID &&
                            existing.IsSystemLayer == layer.IsSystemLayer &&
                            (existing.Parent == null) == (layer.Parent == null) &&
                            ((existing.Parent == null) || (existing.Parent.ID == layer.Parent.ID)))
                        {
                            // A global layer (GlobalID > 0) is kept if any other designer has
                            // entities on its counterpart, found through FindLayerFromGlobal; the
                            // search stops at the first such designer. A layer with a GlobalID of
                            // zero or less is removed straight away.
                            if (existing.GlobalID > 0)
                            {
                                Dictionary<EntityManager.EntityManager, Layer> checkFor = new Dictionary<EntityManager.EntityManager, Layer>();
                                
                                bool haveOthers = false;
                                foreach (BaseDesignerData bdd in IXRARIX.Project.Project.Instance.DesignerData.Values)
                                {
                                    Layer temp = bdd.EntMgr.Layers.FindLayerFromGlobal(existing.GlobalID);

                                    if (temp != null)
                                    {
                                        if (bdd.ID != DesignerID)
                                        {
                                            Entity[] others = bdd.EntMgr.GetEntitiesByLayer(temp.ID);

                                            if (others != null && others.Length > 0)
                                            {
                                                haveOthers = true;
                                                break;
                                            }
                                            else
                                            {
                                                checkFor.Add(bdd.EntMgr, temp);
                                            }
                                        }
                                        else
                                        {
                                            checkFor.Add(EntManager, temp);
                                        }
                                    }
                                }

                                if (!haveOthers)
                                {
                                    EntManager.Layers.RemoveLayer(existing, false, false);
                                }
                            }
                            else
                            {
                                EntManager.Layers.RemoveLayer(existing, false, false);
                            }
                        }
                    }

                    // Add pass. The identity test runs again, so a layer queued both by the diff
                    // and by the entity scan is added only once, and a live layer that already
                    // matches is not added at all.
                    foreach (Layer layer in layersAdd)
                    {
                        Layer existing = EntManager.Layers.GetLayer(layer.ID);

                        if (existing == null || existing.GlobalID != layer.GlobalID ||
                            existing.IsSystemLayer != layer.IsSystemLayer || (existing.Parent == null) != (layer.Parent == null) ||
                            (existing.Parent != null && existing.Parent.ID != layer.Parent.ID))
                        {
                            EntManager.Layers.AddLayer(layer);
                        }
                    }

                    // Modify pass. The live Layer object is kept and updated in place from the
                    // snapshot through MatchLayerSettings; it is never swapped out.
                    foreach (Layer layer in layersModify)
                    {
                        Layer existing = EntManager.Layers.GetLayer(layer.ID);

                        if (existing != null && existing.GlobalID == layer.GlobalID &&
                            existing.IsSystemLayer == layer.IsSystemLayer && (existing.Parent == null) == (layer.Parent == null) &&
                            ((existing.Parent == null) || (existing.Parent.ID == layer.Parent.ID)))
                        {
                            existing.MatchLayerSettings(layer, true);
                        }
                    }
                }

                // Unlike most other fields, the room label manager is stored as an object rather
                // than as bytes and is installed directly. The current labels are removed first
                // and those removals merged into changes, then SetEntityManager binds the
                // installed manager to this design.
                if (toMemento.RoomMgr != null)
                {
                    EntityChanges roomLabelChanges = EntManager.RoomLabels.RemoveAll();
                    changes.Combine(roomLabelChanges);
                    EntManager.RoomLabels = toMemento.RoomMgr;
                    EntManager.RoomLabels.SetEntityManager(EntManager);
                }

                // Wire length labels follow the same pattern, and they are resynced straight away
                // when they are shown, so the visible labels match the restored wires.
                if (toMemento.WireLabelMgr != null)
                {
                    EntityChanges wireLabelChanges = EntManager.WireLengthLabels.RemoveAll();
                    changes.Combine(wireLabelChanges);
                    EntManager.WireLengthLabels = toMemento.WireLabelMgr;
                    EntManager.WireLengthLabels.SetEntityManager(EntManager);

                    if (EntManager.WireLengthLabels.ShowWireLabels)
                    {
                        EntityChanges changesNow = EntManager.WireLengthLabels.SyncLabels();
                        changes.Combine(changesNow);
                    }
                }

                if (toMemento.SwitchMgr != null)
                {
                    IXRARIX.Project.Project.Instance.SwitchSchedule =
                        ProtobufHelper<SwitchPlateManager>.ByteToObject(toMemento.SwitchMgr, tempModel);
                }

                // Selection groups are deserialized as a list and handed to the entity manager as
                // a whole set.
                if (toMemento.Groups != null)
                {
                    List<SelectionGroup> groups =
                        ProtobufHelper<List<SelectionGroup>>.ByteToObject(toMemento.Groups, tempModel);
                    EntManager.SetAllGroups(groups);
                }

                if (toMemento.ProductGroups != null)
                {
                    IXRARIX.Project.Project.Instance.ProdGroupManager =
                        ProtobufHelper<ProductGroupManager>.ByteToObject(toMemento.ProductGroups, tempModel);
                }

                if (toMemento.Keynotes != null)
                {
                    IXRARIX.Project.Project.Instance.KeyNoteManager =
                        ProtobufHelper<KeyNoteManager.KeyNoteManager>.ByteToObject(toMemento.Keynotes, tempModel);
                }

                if (toMemento.RFMgr != null)
                {
                    IXRARIX.Project.Project.Instance.RFProperties = ProtobufHelper<RFPropertiesManager>.ByteToObject(toMemento.RFMgr, tempModel);
                }

                // oldManager holds the target state (from toMemento), and newManager holds the
                // current state (from fromMemento). Both are temporary copies, compared so that
                // only the differences are applied to the live SOO2 manager. This section runs
                // only when both snapshots and the live manager exist.
                if (toMemento.SOO2Mgr != null && fromMemento.SOO2Mgr != null && IXRARIX.Project.Project.Instance.SOO2Manager != null)
                {
                    SOO2DataManager oldManager = ProtobufHelper<SOO2DataManager>.ByteToObject(toMemento.SOO2Mgr, tempModel);
                    SOO2DataManager newManager = ProtobufHelper<SOO2DataManager>.ByteToObject(fromMemento.SOO2Mgr, tempModel);

                    if (oldManager != null && newManager != null)
                    {
                        //get a list of those that need to be recreated, and those that need just new values
                        List<SOO2Configuration> addConfigs = new List<SOO2Configuration>();
                        List<SOO2Configuration> updateConfigs = new List<SOO2Configuration>();
                        List<SOO2Configuration> deleteConfigs = new List<SOO2Configuration>();

                        List<SOO2Configuration> oldConfigs = oldManager.GetAllConfigurations();
                        List<SOO2Configuration> updatedConfigs = newManager.GetAllConfigurations();

                        // Configurations are matched by Name. A target configuration with a
                        // current counterpart is taken off updatedConfigs, and is queued for
                        // update if Matches fails; one with no counterpart is queued to be
                        // created. For example, target {A, B} against current {B', C}, where B
                        // differs from B': A is created, B is updated and C is deleted.
                        foreach (SOO2Configuration oldConfig in oldConfigs)
                        {
                            SOO2Configuration toRemoveAdd = null;
                            foreach (SOO2Configuration newConfig in updatedConfigs)
                            {
                                if (newConfig.Name == oldConfig.Name)
                                {
                                    toRemoveAdd = newConfig;

                                    if (!oldConfig.Matches(newConfig, false, true))
                                    {
                                        updateConfigs.Add(oldConfig);
                                    }
                                    break;
                                }
                            }

                            if (toRemoveAdd != null)
                            {
                                updatedConfigs.Remove(toRemoveAdd);
                            }
                            else
                            {
                                addConfigs.Add(oldConfig);
                            }
                        }

                        // Whatever is left in updatedConfigs exists now but not in the target
                        // state, so it is removed from the live manager.
                        foreach (SOO2Configuration newConfig in updatedConfigs)
                        {
                            deleteConfigs.Add(newConfig);
                        }

                        

                        foreach (SOO2Configuration c in addConfigs)
                        {
                            //create this puppy and put it in tha manager
                            IXRARIX.Project.Project.Instance.SOO2Manager.CreateCopyOfConfiguration(c, null);
                        }

                        foreach (SOO2Configuration c in updateConfigs)
                        {
                            // Properties are copied from the target configuration onto the live
                            // configuration found by that target configuration's ID.
                            SOO2DataManager.CopyConfigurationProperties(c, IXRARIX.Project.Project.Instance.SOO2Manager.GetConfiguration(c.ID));
                        }

                        foreach (SOO2Configuration c in deleteConfigs)
                        {
                            //scrap this puppy and take it out of deh manager
                            IXRARIX.Project.Project.Instance.SOO2Manager.RemoveConfiguration(c.ID);
                        }

                        // The names are swapped here too: oldLinks holds the current room
                        // assignments and newLinks holds the target ones, both keyed by
                        // configuration ID.
                        Dictionary<int, HashSet<DrawingEntity>> oldLinks = newManager.GetAllRoomAssignments();
                        Dictionary<int, HashSet<DrawingEntity>> newLinks = oldManager.GetAllRoomAssignments();

                        //process and check for differences in the room assinments
                        foreach (int configID in newLinks.Keys)
                        {
                            // If the configuration has no current assignments, all of its target
                            // rooms are assigned, but only if the live manager already has that
                            // configuration. Each room is resolved through its drawing's entity
                            // manager, and only Room entities are assigned.
                            if (!oldLinks.Keys.Contains(configID))
                            {
                                //need to see if the config exists
                                //if it is not in the manager currently, we have already processed it above

                                if (IXRARIX.Project.Project.Instance.SOO2Manager.HasConfiguration(configID))
                                {
                                    //add all the rooms associated with this config
                                    foreach (DrawingEntity ent in newLinks[configID])
                                    {
                                        BaseDesignerData bdd = IXRARIX.Project.Project.Instance.GetDrawingData(ent.DrawingID);
                                        if (bdd != null && bdd.EntMgr != null)
                                        {
                                            Entity origEnt = bdd.EntMgr.GetEntity(ent.EntityID);
                                            if (origEnt is Room r)
                                            {
                                                IXRARIX.Project.Project.Instance.SOO2Manager.AssignRoomToConfiguration(
                                                    IXRARIX.Project.Project.Instance.SOO2Manager.GetConfiguration(configID),
                                                    r, ent.DrawingID);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //compare this pairing
                                foreach (DrawingEntity ent in newLinks[configID])
                                {
                                    // The (-1, -1) DrawingEntity marks "not found", and the
                                    // DrawingID > 0 test checks for it. Matched pairs are removed
                                    // from oldLinks, so once the loop finishes, oldLinks holds
                                    // only assignments that are absent from the target state.
                                    DrawingEntity found = new DrawingEntity(-1, -1);
                                    foreach (DrawingEntity eTest in oldLinks[configID])
                                    {
                                        if (eTest.Equals(ent))
                                        {
                                            found = eTest;
                                            break;
                                        }
                                    }

                                    if (found.DrawingID > 0)
                                    {
                                        //this pairing did match something in the old links
                                        //remove it from the checked links dict so we do not need to check again
                                        oldLinks[configID].Remove(found);
                                    }
                                    else
                                    {
                                        //this pairing didn't match something in the old links and we need to add it
                                        BaseDesignerData bdd = IXRARIX.Project.Project.Instance.GetDrawingData(ent.DrawingID);
                                        if (bdd != null && bdd.EntMgr != null)
                                        {
                                            Entity origEnt = bdd.EntMgr.GetEntity(ent.EntityID);
                                            if (origEnt is Room r)
                                            {
                                                IXRARIX.Project.Project.Instance.SOO2Manager.AssignRoomToConfiguration(
                                                    IXRARIX.Project.Project.Instance.SOO2Manager.GetConfiguration(configID), r,
                                                    ent.DrawingID);
                                            }
                                        }
                                    }
                                }
                            }
                           
                        }

                        //remove everything that is left in the old check dict
                        foreach (int configID in oldLinks.Keys)
                        {
                            foreach (DrawingEntity ent in oldLinks[configID])
                            {
                                BaseDesignerData bdd = IXRARIX.Project.Project.Instance.GetDrawingData(ent.DrawingID);
                                if (bdd != null && bdd.EntMgr != null)
                                {
                                    Entity origEnt = bdd.EntMgr.GetEntity(ent.EntityID);
                                    if (origEnt is Room r)
                                    {
                                        IXRARIX.Project.Project.Instance.SOO2Manager.UnassignRoomFromConfiguration(
                                            IXRARIX.Project.Project.Instance.SOO2Manager.GetConfiguration(configID), r, ent.DrawingID);
                                    }
                                }
                            }
                        }

                        // Both temporary managers are discarded with DeleteManager once the live
                        // manager has been brought into line.
                        oldManager.DeleteManager();
                        newManager.DeleteManager();
                    }
                }

                // originalManager holds the target corrections and newManager the current ones.
                // currentCorrections is newManager's own dictionary, so removing keys from it
                // changes only that temporary copy. After the loop, it holds the corrections that
                // exist now but are absent from the target state.
                if (toMemento.CorrectionsMgr != null && fromMemento.CorrectionsMgr != null && IXRARIX.Project.Project.Instance.CorrectionManager != null)
                {
                    CorrectionsManager originalManager = ProtobufHelper<CorrectionsManager>.ByteToObject(toMemento.CorrectionsMgr, tempModel);
                    CorrectionsManager newManager = ProtobufHelper<CorrectionsManager>.ByteToObject(fromMemento.CorrectionsMgr, tempModel);
                    Dictionary<int, Correction> currentCorrections = newManager.Corrections;
                    List<Correction> addExisting = new List<Correction>();
                    List<Correction> updateExisting = new List<Correction>();

                    if (originalManager != null && newManager != null)
                    {
                        // A target key that also exists now is queued for update when the two
                        // entries differ under !=, and is then taken out of currentCorrections. A
                        // target key that does not exist now is queued to be added.
                        foreach (int key in originalManager.Corrections.Keys)
                        {
                            if (currentCorrections.ContainsKey(key))
                            {
                                //Find the difference so we remove the corrections not within the list.
                                if (currentCorrections[key] != originalManager.Corrections[key])
                                {
                                    updateExisting.Add(originalManager.Corrections[key]);
                                }

                                currentCorrections.Remove(key);
                            }
                            else
                            {
                                addExisting.Add(originalManager.Corrections[key]);
                            }
                        }
                    }
                    else if (originalManager != null)
                    {
                        addExisting.AddRange(originalManager.GetAllCorrections());
                    }
                    else if (newManager != null)
                    {
                        currentCorrections = newManager.Corrections;
                    }

                    // Additions replace any live correction with the same ID with a deep-copied
                    // target correction. Updates do the same, but only when the live manager has
                    // that ID. Leftover current corrections are removed, and the audit panel is
                    // refreshed only when something changed.
                    if (addExisting.Count > 0 || updateExisting.Count > 0 || currentCorrections.Count > 0)
                    {
                        foreach (Correction c in addExisting)
                        {
                            IXRARIX.Project.Project.Instance.CorrectionManager.RemoveCorrection(c.ID);
                            c.DeepCopy();
                            c.AssignToManager(IXRARIX.Project.Project.Instance.CorrectionManager);
                        }

                        foreach (Correction c in updateExisting)
                        {
                            if (IXRARIX.Project.Project.Instance.CorrectionManager.HasCorrection(c.ID))
                            {
                                IXRARIX.Project.Project.Instance.CorrectionManager.RemoveCorrection(c.ID);
                                c.DeepCopy();
                                c.AssignToManager(IXRARIX.Project.Project.Instance.CorrectionManager);
                            }
                        }
                       
                        foreach (Correction c in currentCorrections.Values)
                        {
                            IXRARIX.Project.Project.Instance.CorrectionManager.RemoveCorrection(c.ID);
                        }

                        if (AuditCorrectPanel != null)
                        {
                            AuditCorrectPanel.RefreshCorrections();
                        }
                    }
                }

                // Lookups are invalidated after every entity and manager swap, so the room and
                // product queries below start from the settled state.
                EntManager.InvalidateLookups();

                if (changeTo.Ents != null)
                {
                    // Incoming entities are now marked added as well, after the Text clean-up has
                    // already shortened the array.
                    changes.AddedEnts(changeTo.Ents);

                    if (ViewManager != null && ViewManager.ActiveView == Scenes.Default)
                    {
                        IXRARIX.Project.Project.Instance.Connections.AirConnectionTree.ProductsChanged(changeTo.Ents, DesignerID);
                    }

                    // The RF handling mirrors the outgoing pass. In addition, product inserts
                    // among all modified and added entities are reported through
                    // RaiseProductsUpdated before the containing rooms are queued.
                    if (RFManager != null)
                    {
                        if (!RFManager.Dirty || RFManager.calcsRunning)
                        {
                            EntManager.RaiseProductsUpdated(changes.CombinedModifiedAdded.OfType<ProductInsert>().ToList());
                            var products = changeTo.Ents.OfType<ProductInsert>();
                            foreach (ProductInsert p in products)
                            {
                                Room r = EntManager.GetSmallestContainingRoom(p);

                                if (r != null)
                                {
                                    roomsNeedingRFRefresh.Add(r);
                                }
                            }

                            if (changeTo.Ents.Any(x => x is Room))
                            {
                                EntManager.RaiseClearRFCalcs();
                            }
                            else
                            {
                                var polylines = changeTo.Ents.OfType<Polyline>();
                                foreach (Polyline polyline in polylines)
                                {
                                    if (IXRARIX.Project.Project.Instance.RFProperties.GetAllDrawingAreas(DesignerID)
                                        .Any(x => x.Key.EntityID == polyline.ID))
                                    {
                                        EntManager.RaiseClearRFCalcs();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Sensor patterns are recomputed against all products in the manager. Their
                // changes are merged after the room name labels, which are refreshed only when
                // room names are shown.
                EntityChanges itemsChanged = EntManager.SensorPatternMgr.UpdatePatterns(EntManager.Products, false);
                
                if (EntManager.RoomLabels.ShowRoomNames)
                {
                    EntityChanges roomNameChanges = EntManager.RoomLabels.AllRoomLabels();
                    changes.Combine(roomNameChanges);
                }

                changes.Combine(itemsChanged);

                // Block inserts that come back without a resolved block reference are relinked by
                // their BlockID. For example, BlockID 4 gets GetBlock(4), while an insert with
                // BlockID 0 or less is left as it is.
                foreach (Entity ent in changes.CombinedModifiedAdded)
                {
                    if (ent is BlockInsert r && r.BlockReference == null && r.BlockID > 0)
                    {
                        r.BlockReference = EntManager.GetBlock(r.BlockID);
                    }
                }

                IXRARIX.Project.Project.Instance.Connections.UpdateProductInsertReferences(EntManager);
                UI.RaiseDesignerPropsChanged(this);

                // Rooms queued for an RF refresh are marked modified only if they are not already
                // among the changes, which avoids duplicate entries.
                foreach (Entity e in roomsNeedingRFRefresh)
                {
                    if (!changes.AllChanges.Contains(e))
                    {
                        changes.ModifiedEnt(e);
                    }
                }


            }

            // This step runs even when the main block was skipped. Rooms among all the changes are
            // passed to UpdateRoomsLookup, and every room it returns is marked modified as well.
            List<Entity> rooms = new List<Entity>();
            foreach(Entity e in changes.AllChanges)
            {
                if (e is Room)
                {
                    rooms.Add(e);
                }
            }
            
            foreach (Room r in EntManager.UpdateRoomsLookup(rooms))
            {
                changes.ModifiedEnt(r);
            }

            // The collected changes reach RefreshDesigner once, as separate added, modified and
            // removed lists.
            RefreshDesigner(changes.Added, changes.Modified, changes.Removed);

            IXRARIX.Project.Project.Instance.UI.RaiseUpdateRoomLabelsVisibility();
            IXRARIX.Project.Project.Instance.UI.RaiseUpdateViewManagerPanel();

            // AutogenerateRisers is switched off while renamed rooms are reported, and switched
            // back on afterwards only if it was on to begin with.
            bool wasRiserSetting = IXRARIX.Project.Project.Instance.Properties.AutogenerateRisers;
            bool roomNamesChanged = false;
            IXRARIX.Project.Project.Instance.Properties.AutogenerateRisers = false;

            if (changeTo.Ents != null && changeFrom.Ents != null)
            {
                // Rooms are paired across the two states by ID, and the first match ends the inner
                // search. For example, room 3 labelled "Lobby" before and "Entry" after leads to
                // UpdateRisersForRoomRenamed("Lobby", "Entry").
                foreach (Entity eTo in changeTo.Ents)
                {
                    if (eTo is Room rTo)
                    {
                        foreach (Entity eFrom in changeFrom.Ents)
                        {
                            if (eFrom is Room rFrom && rFrom.ID == rTo.ID)
                            {
                                if (rTo.Label == rFrom.Label)
                                {
                                    break;
                                }

                                roomNamesChanged = true;
                                IXRARIX.Project.Project.Instance.UI.UpdateRisersForRoomRenamed(rFrom.Label, rTo.Label);
                                break;
                            }
                        }
                    }
                }
            }

            // RaiseAfterRisersRegenerated fires once, and only when the setting was on and at
            // least one room was renamed.
            if (wasRiserSetting)
            {
                IXRARIX.Project.Project.Instance.Properties.AutogenerateRisers = true;
                if (roomNamesChanged)
                {
                    IXRARIX.Project.Project.Instance.UI.RaiseAfterRisersRegenerated();
                }

            }

            // The riser regeneration flag is set on every successful apply, whatever changed, and
            // the product group manager receives the full list of changes for this designer to
            // decide whether a refresh is needed.
            IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired = true;
            IXRARIX.Project.Project.Instance.ProdGroupManager.SetRefreshIfRequired(DesignerID, changes.AllChanges.ToList());

            SetSensorPatternUI();
            IXRARIX.Project.Project.Instance.UI.RaiseUpdateNPSVisibility();
        }

        #endregion
    }
}
