/*
 * Holds one in-memory clipboard of drawing entities copied from a single source drawing and
 * prepares them for pasting. AddToClipboard records the source drawing ID, deep-copies the
 * entities, then pulls in or drops linked label texts (room, zone, phase and wire-length) so
 * labels and their owners travel together, and stamps the copy time. SaveExternalData then records
 * the IDs of the entities and of related products, connections, zones, phases, configurations and
 * symbol-group drawings in a shared data file, puts that file's path on the Windows clipboard and
 * saves the project data. GetFromClipboard removes zone entities whose zones no longer exist
 * before returning the set, and ClipBoardBasepoint supplies the paste reference point.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using System.IO;
using IXRARIX.BaseDesigner.EntityManager;

namespace IXRARIX.Project
{
    /// <summary>
    /// All clipboard state lives in instance fields, so one instance holds one clipboard; each
    /// AddToClipboard call replaces the previous contents, source ID, basepoint flag and copy time.
    /// </summary>
    public class CopyPasteManager
    {
        /// <summary>
        /// ID of the drawing the entities came from. UpdateForLinkedEnts, RemoveDeletedZones and
        /// SaveExternalData use it to look up that drawing's zones, phases, labels and connections,
        /// so it must be set before any of them run.
        /// </summary>
        private int DesignerCopiedFrom;

        /// <summary>
        /// The copied entities. Null means empty, either before any copy or after ClearClipboard,
        /// and paste-time pruning can shrink it.
        /// </summary>
        private Entity[] Entities;

        /// <summary>
        /// True only after the overload that takes an explicit basepoint; while false,
        /// ClipBoardBasepoint derives the point from the entities instead of reading Basepoint.
        /// </summary>
        private bool UserSetBasepoint;

        /// <summary>
        /// Read only while UserSetBasepoint is true; the overload without a basepoint leaves the
        /// old value in place but unused.
        /// </summary>
        private Vector3 Basepoint;

        /// <summary>
        /// Checks the stored array only and does not run RemoveDeletedZones, so it can be true
        /// while GetFromClipboard returns null after every entity has been pruned.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                return !((this.Entities == null) || (this.Entities.Length == 0));
            }
        }

        /// <summary>
        /// Set by each AddToClipboard before SaveExternalData runs, because SaveExternalData reads
        /// copiedDate.Value to stamp the external data down to the second.
        /// </summary>
        public DateTime? copiedDate;

        /// <summary>
        /// Copies without a user basepoint, so ClipBoardBasepoint later computes one from a single
        /// block insert or from the entities' bounds.
        /// </summary>
        public bool AddToClipboard(int ID, Entity[] Ents, bool saveExternal = true)
        {
            // The source ID is assigned first because UpdateForLinkedEnts looks up the source
            // drawing's labels, zones and phases through it.
            this.DesignerCopiedFrom = ID;
            AddEntities(Ents);
            // Runs after the deep copy, so the linked-label pass works on the freshly copied array
            // and replaces it.
            UpdateForLinkedEnts();
            this.UserSetBasepoint = false;
            copiedDate = System.DateTime.Now;

            // Passing false keeps the copy in memory only: nothing is written to disk or placed on
            // the Windows clipboard.
            if (saveExternal)
            {
                SaveExternalData();
            }

            // Every path that returns normally returns true.
            return true;
        }

        /// <summary>
        /// Same sequence as the other overload, but it stores the given basepoint and marks it as
        /// user-set, so ClipBoardBasepoint returns it unchanged.
        /// </summary>
        public bool AddToClipboard(int ID, Entity[] Ents, Vector3 basepoint, bool saveExternal = true)
        {
            this.DesignerCopiedFrom = ID;
            AddEntities(Ents);
            UpdateForLinkedEnts();
            this.Basepoint = basepoint;
            this.UserSetBasepoint = true;
            copiedDate = System.DateTime.Now;

            if (saveExternal)
            {
                SaveExternalData();
            }

            return true;
        }

        /// <summary>
        /// Only the entities are cleared; the source ID, basepoint and copy time remain, and
        /// CanPaste becomes false.
        /// </summary>
        public void ClearClipboard()
        {
            this.Entities = null;
        }

        /// <summary>
        /// Builds a new array of DeepCopy results in input order and replaces Entities with it. A
        /// null Ents array throws in the foreach.
        /// </summary>
        private void AddEntities(Entity[] Ents)
        {
            var tempList = new List<Entity>();
            foreach (Entity ent in Ents)
            {
                if (ent is IConnectable)
                {
                    IConnectable conn = ent as IConnectable;
                    // After DeepCopy, the source entity's ConnectionID is assigned onto the copy,
                    // so a connectable copy carries the same connection ID as its original
                    // whatever DeepCopy does with it.
                    Entity entityCopy = ent.DeepCopy();
                    (entityCopy as IConnectable).ConnectionID = conn.ConnectionID;
                    tempList.Add(entityCopy);
                    continue;
                }
                tempList.Add(ent.DeepCopy());
            }
            this.Entities = tempList.ToArray();
        }

        /// <summary>
        /// DestinationID is not read; the result depends only on the stored entities. The stored
        /// array itself is returned, so changes to its elements change the clipboard contents.
        /// </summary>
        public Entity[] GetFromClipboard(int DestinationID)
        {
            if (Entities == null)
            {
                return Entities;
            }
            if (Entities.Length == 0)
            {
                return Entities;
            }

            // Pruning runs on every paste, so zones deleted between copy and paste are taken into
            // account; the early returns above skip it for an empty clipboard.
            RemoveDeletedZones();

            if (Entities == null)
            {
                return Entities;
            }
            // If pruning removed everything, the clipboard is cleared, so the value returned here
            // is the now-null Entities and CanPaste turns false.
            if (Entities.Length == 0)
            {
                ClearClipboard();
                return Entities;
            }

            return Entities;
        }

        /// <summary>
        /// Drops zone entities whose zones are gone. A polyline on the source drawing's Zones
        /// system layer is kept when a zone of the source drawing, or failing that any zone in the
        /// project, lists its ID in OutlineIDs; otherwise it is removed. Nothing is pruned when
        /// there is no zone manager or the source drawing has no Zones layer.
        /// </summary>
        private void RemoveDeletedZones()
        {
            if (Project.Instance.ZoneManager == null) return;
            if (Entities == null) return;

            // Removals are collected in a set and applied after both loops, so Entities is not
            // changed while it is being enumerated.
            var toRemove = new HashSet<Entity>();
            var zones = Project.Instance.ZoneManager.GetZonesByDrawing(this.DesignerCopiedFrom);
            // Zone outlines and zone labels are drawn on the source drawing's Zones system layer;
            // every other polyline (line, room, wall, hatch, revision cloud) and text is pasted.
            var zonesLayer = Project.Instance.GetDrawingEntities(this.DesignerCopiedFrom)?.Layers?.GetSystemLayerByType(LayerManager.SystemLayers.Zones);
            if (zonesLayer == null) return;
            foreach (var ent in Entities)
            {
                if (ent is Polyline line && line.Layer == zonesLayer.ID)
                {
                    // The source drawing's zones are checked first; the project-wide scan below
                    // runs only when that check fails.
                    bool existsInCopiedZones = zones.Any(z => z.OutlineIDs != null && z.OutlineIDs.Contains(line.ID));

                    if (!existsInCopiedZones)
                    {
                        bool existsInAnyZone = false;
                        if (Project.Instance.ZoneManager.Zones != null)
                        {
                            foreach (var z in Project.Instance.ZoneManager.Zones.Values)
                            {
                                if (z.OutlineIDs != null && z.OutlineIDs.Contains(line.ID))
                                {
                                    existsInAnyZone = true;
                                    break;
                                }
                            }
                        }

                        if (!existsInAnyZone)
                        {
                            toRemove.Add(ent);
                        }
                    }
                }
            }

            // A text on the Zones layer is a zone's label; it is dropped when no zone of the
            // source drawing still has it as its label.
            foreach (var ent in Entities)
            {
                if (ent is Text text && text.Layer == zonesLayer.ID)
                {
                    if (!zones.Any(z => z.LabelText != null && z.LabelText.ID == text.ID))
                    {
                        toRemove.Add(text);
                    }
                }
            }

            // Entities is reassigned only when something was removed; otherwise the array
            // reference stays the same.
            if (toRemove.Count > 0)
            {
                var newEntities = Entities.Where(e => !toRemove.Contains(e)).ToArray();
                this.Entities = newEntities;
            }
        }

        /// <summary>
        /// Still reports the stored source ID after ClearClipboard, since clearing resets only the
        /// entities.
        /// </summary>
        public int ClipBoardSourceDesignerID
        {
            get
            {
                return this.DesignerCopiedFrom;
            }
        }

        /// <summary>
        /// With a user basepoint, that point is returned as is. Otherwise, a set made of one
        /// BlockInsert plus only BlockDefinitions uses the insert's basepoint: for example, 3
        /// entities with 1 insert and 2 definitions gives 3 == 2 + 1. Any other mix, such as two
        /// inserts, builds a throwaway BlockDefinition with ID -1 from all non-definition entities
        /// and uses its bounds basepoint. An empty clipboard yields the origin.
        /// </summary>
        public Vector3 ClipBoardBasepoint
        {
            get
            {
                if (Entities == null) return new Vector3(0, 0, 0);
                if (Entities.Length == 0) return new Vector3(0, 0, 0);

                if (!UserSetBasepoint)
                {
                    var BlockInserts = Entities.ToList().Where(x => x is BlockInsert).ToList();
                    var BlockDefinitions = Entities.ToList().Where(x => x is BlockDefinition).ToList();
                    if (BlockInserts.Count == 1)
                    {
                        if (Entities.Count() == (BlockDefinitions.Count + 1))
                        {
                            return (BlockInserts[0] as BlockInsert).Basepoint;
                        }
                    }

                    // Block definitions are left out, so only the drawn entities decide the
                    // bounds.
                    var def = new BlockDefinition(-1, Entities.Except(BlockDefinitions).ToArray());
                    return def.GetBounds().Basepoint;
                }
                return Basepoint;
            }
        }

        /// <summary>
        /// Rooms and zone or phase outlines pull in their label texts when those are missing. Texts
        /// that are room, zone or phase labels are dropped when their owner was not copied, and
        /// other texts are dropped when the source drawing marks them as wire-length labels.
        /// Entities are matched by ID. Labels are added as the objects the managers return, without
        /// a DeepCopy here.
        /// </summary>
        private void UpdateForLinkedEnts()
        {
            var designer = Project.Instance.GetDrawingData(this.DesignerCopiedFrom);
            if (designer == null) return;
            if (Entities == null) return;
            if (designer.EntMgr == null || Entities.Length == 0) return;

            // Additions and removals are applied only after the loop, so every check inside it
            // sees the copy before any labels were added or removed.
            HashSet<Entity> updatedEnts = new HashSet<Entity>();
            HashSet<Entity> toRemoveEnts = new HashSet<Entity>();

            List<Polyline> phaseOutlines = new List<Polyline>();
            if (Project.Instance.PhaseManager != null)
            {
                phaseOutlines = Project.Instance.PhaseManager.GetPhaseOutlines(this.DesignerCopiedFrom);
            }

            // Null entries are dropped first, so the ID lookups below never dereference a null
            // entity.
            List<Entity> filteredList = new List<Entity>();
            foreach (Entity entity in this.Entities)
            {
                if (entity != null)
                {
                    filteredList.Add(entity);
                }
            }
            this.Entities = filteredList.ToArray();
            foreach (Entity ent in this.Entities)
            {
                if (ent is Room rm)
                {
                    if (designer.EntMgr.RoomLabels != null)
                    {
                        Text lbl = designer.EntMgr.RoomLabels.GetRoomLabel(rm);
                        if (lbl != null)
                        {
                            // A label already present in the copy is not added a second time.
                            if (Entities.FirstOrDefault(x => x.ID == lbl.ID) == null)
                            {
                                updatedEnts.Add(lbl);
                            }
                        }
                    }
                }
                else if (ent is Text text)
                {
                    if (designer.EntMgr.RoomLabels != null)
                    {
                        // A room label is decided here alone. The continue skips the zone, phase
                        // and wire-length checks, and the label is removed when its room is not in
                        // the copy.
                        Room labelRoom = designer.EntMgr.RoomLabels.GetLabelRoom(text);
                        if (labelRoom != null)
                        {
                            if (Entities.FirstOrDefault(x => x.ID == labelRoom.ID) == null)
                            {
                                toRemoveEnts.Add(text);
                            }
                            continue;
                        }
                    }

                    bool exists = false;
                    if (Project.Instance.ZoneManager != null && Project.Instance.ZoneManager.Zones != null)
                    {
                        // A zone label survives only if every outline of its zone is in the copy;
                        // a single missing outline ID removes it. Finding the owning zone ends the
                        // scan.
                        foreach (Zone z in Project.Instance.ZoneManager.Zones.Values)
                        {
                            if (z.LabelText != null && z.LabelText.ID == text.ID)
                            {
                                exists = true;
                                foreach (var id in z.OutlineIDs)
                                {
                                    if (Entities.FirstOrDefault(x => x.ID == id) == null)
                                    {
                                        toRemoveEnts.Add(text);
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                    // Only texts that label no zone reach the phase and wire-length checks.
                    if (!exists)
                    {
                        bool removeLabel = false;
                        if (Project.Instance.PhaseManager != null)
                        {
                            Phase phase = Project.Instance.PhaseManager.GetEntityPhase(text, this.DesignerCopiedFrom);
                            if (phase != null)
                            {
                                var outlines = Project.Instance.PhaseManager.GetPhaseOutlines(phase);
                                if (outlines != null)
                                {
                                    foreach (var linkedLbl in outlines)
                                    {
                                        DrawingEntity drw = linkedLbl.Label;
                                        // The first phase outline whose label is this text
                                        // decides. The text is removed when that outline's line
                                        // entity was not copied, and the loop stops either way.
                                        if (drw.EntityID == text.ID)
                                        {
                                            if (Entities.FirstOrDefault(x => x.ID == linkedLbl.Line.EntityID) == null)
                                            {
                                                removeLabel = true;
                                                toRemoveEnts.Add(text);
                                                break;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // The wire-length check runs only when the phase check did not already
                        // remove the text.
                        if (!removeLabel)
                        {
                            if (designer.EntMgr.WireLengthLabels != null && designer.EntMgr.WireLengthLabels.IsWireLengthText(text))
                            {
                                toRemoveEnts.Add(text);
                            }
                        }
                    }
                    continue;
                }
                else
                {
                    // Any other entity may be a zone outline of the source drawing; if so, its
                    // zone's label is pulled in when missing. Only entities that are not zone
                    // outlines are tested as phase outlines.
                    Zone linkedZone = null;
                    if (Project.Instance.ZoneManager != null)
                    {
                        linkedZone = Project.Instance.ZoneManager.GetZoneFromOutline(ent,this.DesignerCopiedFrom);
                    }

                    if (linkedZone != null)
                    {
                        if (linkedZone.LabelText != null)
                        {
                            if (this.Entities.FirstOrDefault(x => x.ID == linkedZone.LabelText.ID) == null)
                            {
                                updatedEnts.Add(linkedZone.LabelText);
                            }
                        }
                    }
                    else
                    {
                        // phaseOutlines was filled once before the loop and stays empty when there
                        // is no phase manager, so this branch never reaches the PhaseManager calls
                        // without one.
                        if (phaseOutlines.Contains(ent))
                        {
                            foreach (var lbl in Project.Instance.PhaseManager.GetLinkedLabels(DesignerCopiedFrom, ent))
                            {
                                if (this.Entities.FirstOrDefault(x => x.ID == lbl.ID) == null)
                                {
                                    updatedEnts.Add(lbl);
                                }
                            }
                        }
                    }
                }
            }

            // Added labels come first, followed by the existing entities in their original order.
            // Each removal is a text taken from Entities, and List.Remove drops its first match.
            var updatedEntList = updatedEnts.ToList();
            updatedEntList.AddRange(this.Entities);

            foreach(var removeEnt in toRemoveEnts)
            {
                updatedEntList.Remove(removeEnt);
            }

            this.Entities = updatedEntList.ToArray();
        }

        /// <summary>
        /// Returns early, before anything is written, for an empty clipboard or a missing source
        /// drawing. For Print drawings only entity IDs are recorded, then the drawing is saved and
        /// a UI event is raised. Other drawings also collect related IDs and save the product
        /// schedule and each project manager. copiedDate must be set beforehand, which
        /// AddToClipboard does.
        /// </summary>
        public void SaveExternalData()
        {
            if (this.Entities == null) return;
            if (this.Entities.Length < 1) return;

            var designer = Project.Instance.GetDrawingData(this.DesignerCopiedFrom);
            if (designer == null) return;
            bool isPrint = designer.KindOfDesigner == BaseDesignerData.Kind.Print;

            // The copy time is split into fields down to seconds, so fractions of a second are not
            // kept.
            var externalData = new ReadJsonRules.CopyPasteExternalData
            {
                sourceDataPath = Project.Instance.Properties.ProjectDataPath,
                sourceDesigner = this.DesignerCopiedFrom,
                entIDs = new List<int>(),
                connectionIDs = new List<int>(),
                productIDs = new List<int>(),
                zoneIDs = new List<int>(),
                phaseIDs = new List<int>(),
                configIDs = new List<int>(),
                symbolGroupDrawingIDs = new List<int>(),
                year = copiedDate.Value.Year,
                month = copiedDate.Value.Month,
                day = copiedDate.Value.Day,
                hour = copiedDate.Value.Hour,
                minute = copiedDate.Value.Minute,
                second = copiedDate.Value.Second
            };

            List<Zone> zones = new List<Zone>();
            ConnectionNode[] Nodes = null;
            // Connection nodes and zones are fetched only for non-print drawings, which are the
            // only ones that use them.
            if (!isPrint)
            {
                Nodes = Project.Instance.Connections.GetConnectionNodesByDrawingID(this.DesignerCopiedFrom);
                if (Project.Instance.ZoneManager != null)
                {
                    zones = Project.Instance.ZoneManager.GetZonesByDrawing(this.DesignerCopiedFrom);
                }
            }

            foreach (var ent in this.Entities)
            {
                externalData.entIDs.Add(ent.ID);

                // Print drawings record entity IDs and nothing else.
                if(isPrint) continue;

                if (ent is ProductInsert insert)
                {
                    // Each product is processed once. A later insert of the same product skips the
                    // symbol-group expansion but still adds its own connections and zones below.
                    if (!externalData.productIDs.Contains(insert.ProductID))
                    {
                        externalData.productIDs.Add(insert.ProductID);
                        //Add SymbolGroup paths and drawing IDs too
                        Product pd = Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                        // A symbol group also brings the products of its internal drawing, that
                        // drawing's ID and, when one exists, the drawing data kept for this
                        // particular insert.
                        if (pd != null && pd.IsSymbolGroup)
                        {
                            SymbolGroup group = Project.Instance.SymGroupManager.GetGroup(pd.ID);
                            if (group != null)
                            {
                                BaseDesignerData groupDoc = Project.Instance.GetDrawingData(group.InternalDrawID);
                                if (groupDoc != null && groupDoc.EntMgr != null)
                                {
                                    externalData.symbolGroupDrawingIDs.Add(group.InternalDrawID);
                                    foreach (var symProd in groupDoc.EntMgr.GetAllProducts())
                                    {
                                        if (!externalData.productIDs.Contains(symProd.ProductID))
                                        {
                                            externalData.productIDs.Add(symProd.ProductID);
                                            foreach (var conn in Nodes.Where(x => x.Product.ID == insert.ID))
                                            {
                                                externalData.connectionIDs.Add(conn.ID);
                                                if (!externalData.productIDs.Contains(conn.WireTypeID))
                                                {
                                                    externalData.productIDs.Add(conn.WireTypeID);
                                                }
                                            }
                                        }
                                    }
                                    BaseDesignerData insertSpec = group.GetDrawDataForInsert(this.DesignerCopiedFrom, insert.ID);
                                    if (insertSpec != null)
                                    {
                                        externalData.symbolGroupDrawingIDs.Add(insertSpec.ID);
                                    }
                                }
                            }
                        }
                    }
                    // Connection nodes attached to this insert add their IDs and their wire-type
                    // product IDs, each product ID once.
                    foreach (var conn in Nodes.Where(x => x.Product.ID == insert.ID))
                    {
                        externalData.connectionIDs.Add(conn.ID);
                        if (!externalData.productIDs.Contains(conn.WireTypeID))
                        {
                            externalData.productIDs.Add(conn.WireTypeID);
                        }
                    }

                    // Records, once each, every zone of the source drawing whose ContainedProducts
                    // holds this insert.
                    if (Project.Instance.ZoneManager != null)
                    {
                        foreach (var zone in zones.Where(x => x.ContainedProducts.ContainsKey(insert.ID)))
                        {
                            if (!externalData.zoneIDs.Contains(zone.ID))
                            {
                                externalData.zoneIDs.Add(zone.ID);
                            }
                        }
                    }
                }
                else if (ent is Room room) 
                {
                    // A room contributes the ID of its assigned SOO2 configuration, once per
                    // configuration.
                    var soo2config = Project.Instance.SOO2Manager.GetAssignedConfiguration(room.ID, this.DesignerCopiedFrom);
                    if (soo2config != null)
                    {
                        if (!externalData.configIDs.Contains(soo2config.ID))
                        {
                            externalData.configIDs.Add(soo2config.ID);
                        }
                    }
                }
                else if (ent is Polyline line)
                {
                    // A polyline is first checked as a zone outline; its phase is looked up only
                    // when no zone owns it.
                    var zone = zones.FirstOrDefault(x => x.OutlineIDs.Contains(line.ID));
                    if (zone != null)
                    {
                        if (!externalData.zoneIDs.Contains(zone.ID))
                        {
                            externalData.zoneIDs.Add(zone.ID);
                        }
                    }
                    else if (Project.Instance.PhaseManager != null)
                    {
                        var phase = Project.Instance.PhaseManager.GetEntityPhase(line, this.DesignerCopiedFrom);
                        if (phase != null)
                        {
                            if (!externalData.phaseIDs.Contains(phase.ID))
                            {
                                externalData.phaseIDs.Add(phase.ID);
                            }
                        }
                    }
                }
            }

            // The copy-paste data is handed to the JSON rule lookup first. Then the path built
            // from CommonApplicationPath and copyPasteDataFilename is put on the Windows clipboard
            // under the custom format VC_CopyPaste. Clipboard.SetData needs an STA thread.
            Project.Instance.JsonRuleLookup.SaveCopyPasteData(externalData);
            Clipboard.SetData("VC_CopyPaste", Path.Combine(Project.Instance.Properties.CommonApplicationPath, ReadJsonRules.copyPasteDataFilename));
            // The source drawing is saved to its own data path in both the print and non-print
            // cases.
            designer.Save(designer.DataPath);
            if (isPrint)
            {
                Project.Instance.UI.RaiseSavePrintPageCopyPasteData(this.DesignerCopiedFrom);
                return;
            }
            else
            {
                Project.Instance.ProductSchedule.Save(Project.Instance.Properties.ProjectDataPath, true);
                // A fresh protobuf runtime model is built, and each manager's type metadata is
                // registered on it at its current version; the ProtobufHelper SerializeToFile
                // calls below pass this model.
                var proto = ProtoBuf.Meta.TypeModel.Create();
                IXRARIX.BaseDesigner.EntityManager.EntityManager.DefineEntityMetaInfo(proto, EntityManager.CurrentVersion);
                IXRARIX.BaseDesigner.Information.Connection.DefineConnectionMetaInfo(proto, IXRARIX.BaseDesigner.Information.Connection.CurrentVersion);
                ZoneController.DefineZoneManagerMetaInfo(proto, ZoneController.CurrentVersion);
                PhaseController.DefinePhaseMetaInfo(proto, PhaseController.CurrentVersion);
                ProductGroupManager.DefineMetaInfo(proto, ProductGroupManager.CurrentVersion);
                SymbolGroupManager.DefineMetaInfo(proto, SymbolGroupManager.CurrentVersion);
                // Each file is written under ProjectDataPath, and only when its manager exists.
                if (Project.Instance.GlobalLayers != null)
                {
                    ProtobufHelper<LayerManager>.SerializeToFile(Path.Combine(Project.Instance.Properties.ProjectDataPath, "globallayers.bin"), Project.Instance.GlobalLayers, proto);
                }
                SOO2DataManager.DefineSOO2MetaInfo(proto, SOO2DataManager.CurrentVersion);
                if (Project.Instance.Connections != null)
                {
                    ProtobufHelper<Connection>.SerializeToFile(Path.Combine(Project.Instance.Properties.ProjectDataPath, "connections.bin"), Project.Instance.Connections, proto);
                }
                if (Project.Instance.SOO2Manager != null)
                {
                    ProtobufHelper<SOO2DataManager>.SerializeToFile(Path.Combine(Project.Instance.Properties.ProjectDataPath, SOO2DataManager.SaveFilename), Project.Instance.SOO2Manager, proto);
                }
                if (Project.Instance.ZoneManager != null)
                {
                    string filePath = Path.Combine(Project.Instance.Properties.ProjectDataPath, "zones.bin");
                    // The zone manager writes zones.bin through its own SerializeToFile, without
                    // the shared protobuf model.
                    Project.Instance.ZoneManager.SerializeToFile(filePath);
                }
                if (Project.Instance.PhaseManager != null)
                {
                    ProtobufHelper<PhaseController>.SerializeToFile(Path.Combine(Project.Instance.Properties.ProjectDataPath, PhaseController.SaveFilename), Project.Instance.PhaseManager, proto);
                }
                if (Project.Instance.ProdGroupManager != null)
                {
                    ProtobufHelper<ProductGroupManager>.SerializeToFile(Path.Combine(Project.Instance.Properties.ProjectDataPath, ProductGroupManager.SaveFilename), Project.Instance.ProdGroupManager, proto);
                }
                if (Project.Instance.SymGroupManager != null)
                {
                    ProtobufHelper<SymbolGroupManager>.SerializeToFile(Path.Combine(Project.Instance.Properties.ProjectDataPath, SymbolGroupManager.SaveFilename), Project.Instance.SymGroupManager, proto);
                }
            }
        }
    }
}
