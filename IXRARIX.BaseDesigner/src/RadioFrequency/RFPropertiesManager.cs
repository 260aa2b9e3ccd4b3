/*
 * Keeps the RF (radio frequency) settings of a project: per-room and per-area properties keyed by
 * drawing and entity, plus shared libraries of materials, attenuation zone factors and named
 * free-space loss factors. Initialize must run after construction or protobuf deserialization,
 * because it creates the ID source the libraries draw from and merges in the JSON defaults from
 * the common application path. Room and area entries are created, copied between drawings, looked
 * up and pruned against each drawing's entity manager. Materials and attenuation areas take IDs
 * from one shared idManager. The static meta-info methods register the protobuf layout used to
 * save and load the manager.
 */
namespace IXRARIX.BaseDesigner.RadioFrequency 
{
    using Project = IXRARIX.Project;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IXRARIX.BaseDesigner.Drawing;
    using ProtoBuf;
    using ProtoBuf.Meta;
    using IXRARIX.BaseDesigner.EntityManager;
    using IXRARIX.BaseDesigner.Information;
    using System.IO;

    public class RFPropertiesManager
    {
        public static string SaveFilename = "RFManager.bin";
        public static int CurrentProtoVersion = 1;

        /// <summary>
        /// Keyed by DrawingEntity (drawing ID plus entity ID), so the same entity ID can carry
        /// separate properties in different drawings.
        /// </summary>
        private Dictionary<DrawingEntity, RoomProperties> Rooms;
        private Dictionary<DrawingEntity, AreaProperties> Areas;
        private List<RFMaterial> Materials;
        private List<ZoneFactor> AttenuationAreas;
        /// <summary>
        /// Built with a case-insensitive comparer, so "Office" and "office" name the same factor.
        /// </summary>
        private Dictionary<string, double> FreeSpaceLossFactors;
        /// <summary>
        /// Null until Initialize runs, so AddMaterialToLibrary and AddAttenuationAreaToLibrary must
        /// not be called before then. It is not in the protobuf layout, so it is rebuilt on every
        /// load.
        /// </summary>
        private IDManager idManager;
        /// <summary>
        /// Neither this nor airGap is serialized; Initialize derives both from Materials each time.
        /// </summary>
        private int defaultRoomMaterial;
        private int airGap;

        public RFPropertiesManager()
        {
            Rooms = new Dictionary<DrawingEntity, RoomProperties>();
            Areas = new Dictionary<DrawingEntity, AreaProperties>();
            Materials = new List<RFMaterial>();
            AttenuationAreas = new List<ZoneFactor>();
            FreeSpaceLossFactors = new Dictionary<string, double>(StringComparer.InvariantCultureIgnoreCase);
        }

        public void Initialize()
        {
            // Seeded from the highest ID already in either library, so IDs handed out from here on
            // are drawn from one source shared by materials and attenuation areas.
            idManager = new IDManager(MaxID());

            // Add in the default materials if we don't have any (new assembly or old assembly)
            if (Materials.Count == 0)
            {
                ReadDefaultMaterials();
            }
            else // If we have materials, see if the confirguration custom file has changed
            {
                UpdateDefaultMaterials();
            }

            // Air is looked up after the defaults are merged, so a file-supplied "Air" is reused
            // and no second one is added.
            var airGapMat = Materials.Find(x => x.Name == "Air");

            if(airGapMat == null)
            {
                AddMaterialToLibrary("Air", 0.0, 0.0, 0.0);
                // Re-found by name because AddMaterialToLibrary does not return the new material
                // or its ID.
                airGap = Materials.Find(x => x.Name == "Air").ID;
            }
            else
            {
                airGap = airGapMat.ID;
            }

            // Set the default material
            if (Materials.Count > 0)
            {
                // Air has just been ensured, so the list holds at least one entry here. The
                // default is Air only when no other material came before it.
                defaultRoomMaterial = Materials.First().ID;  // Use the first material in the list
            }

            // Add in the default attenuation areas if we don't have any (new assembly or old assembly)
            if (AttenuationAreas.Count == 0)
            {
                ReadDefaultAttentuationAreas();
            }
            else // If we have attenuation areas, see if the confirguration custom file has changed
            {
                UpdateDefaultAttenuationAreas();
            }

            // Always re-read, unlike materials and areas. Each named entry overwrites the stored
            // value, and saved factors missing from the file are kept.
            ReadDefaultFreeSpaceLosses();
        }

        private void ReadDefaultMaterials()
        {
            string filePath = Path.Combine(IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath, "rf_materials.json");

            if (File.Exists(filePath))
            {
                var material = ReadJsonRules.ReadNoteJSON<RFMaterial>(filePath);

                if (material != null)
                {
                    foreach (var mat in material)
                    {
                        // The JSON value is per foot, while AddMaterialToLibrary takes a per-inch
                        // loss. For example, a file value of 6.0 is stored as 0.5.
                        AddMaterialToLibrary(mat.Name, mat.Permittivity, mat.Conductivity, mat.LossPerFoot / 12.0);
                    }
                }
            }
        }

        private void ReadDefaultAttentuationAreas()
        {
            string filePath = Path.Combine(IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath, "rf_areaFactors.json");

            if (File.Exists(filePath))
            {
                var zoneFactors = ReadJsonRules.ReadNoteJSON<ZoneFactor>(filePath);

                if (zoneFactors != null)
                {
                    foreach (var zoneFactor in zoneFactors)
                    {
                        AddAttenuationAreaToLibrary(zoneFactor.Name, zoneFactor.LossPerFoot);
                    }
                }
            }
        }

        private void ReadDefaultFreeSpaceLosses()
        {
            string filePath = Path.Combine(IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath, "rf_freespaceloss.json");

            if (File.Exists(filePath))
            {
                var zoneFactors = ReadJsonRules.ReadNoteJSON<ZoneFactor>(filePath);

                if (this.FreeSpaceLossFactors == null)
                {
                    // A dictionary made here uses the default ordinal comparer, so lookups become
                    // case-sensitive, unlike one made in the constructor.
                    this.FreeSpaceLossFactors = new Dictionary<string, double>();
                }

                if (zoneFactors != null)
                {
                    foreach (var zoneFactor in zoneFactors)
                    {
                        this.FreeSpaceLossFactors[zoneFactor.Name] = zoneFactor.LossPerFoot;
                    }
                }
            }
        }

        private void UpdateDefaultMaterials()
        {
            string filePath = Path.Combine(IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath, "rf_materials.json");

            if (File.Exists(filePath))
            {
                var materials = ReadJsonRules.ReadNoteJSON<RFMaterial>(filePath);

                if (materials != null)
                {
                    foreach (var material in materials)
                    {
                        // Matched by exact, case-sensitive name. A renamed entry in the file is
                        // added as a new material and the old one stays.
                        var existingMat = Materials.Find(x => x.Name == material.Name);

                        if (existingMat != null)
                        {
                            // Existing materials take the file values directly, including
                            // LossPerFoot without the division by 12 applied to new entries, and
                            // keep their ID so stored references stay valid.
                            existingMat.IndexOfRefraction = material.IndexOfRefraction;
                            existingMat.LossPerFoot = material.LossPerFoot;
                            existingMat.Permittivity = material.Permittivity;
                            existingMat.Conductivity = material.Conductivity;
                        }
                        else
                        {
                            AddMaterialToLibrary(material.Name, material.Permittivity, material.Conductivity, material.LossPerFoot / 12.0);
                        }
                    }
                }
            }
        }

        private void UpdateDefaultAttenuationAreas()
        {
            string filePath = Path.Combine(IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath, "rf_areaFactors.json");

            if (File.Exists(filePath))
            {
                var zoneFactors = ReadJsonRules.ReadNoteJSON<ZoneFactor>(filePath);

                if (zoneFactors != null)
                {
                    foreach (var area in zoneFactors)
                    {
                        var existingArea = AttenuationAreas.Find(x => x.Name == area.Name);

                        if (existingArea != null)
                        {
                            // Only the loss is refreshed; the ID is kept so AreaProperties that
                            // refer to it still resolve.
                            existingArea.LossPerFoot = area.LossPerFoot;
                        }
                        else
                        {
                            AddAttenuationAreaToLibrary(area.Name, area.LossPerFoot);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns the largest ID across materials and attenuation areas, or 1 when both are empty.
        /// Example: material IDs 3 and 7 with area ID 5 give 7.
        /// </summary>
        private int MaxID()
        {
            int maxID = 1;

            // Get the max ID from the materials

            if (Materials != null && Materials.Count > 0)
            {
                maxID = Math.Max(maxID, Materials.Select(x => x.ID).ToArray().Max());
            }

            if (AttenuationAreas != null && AttenuationAreas.Count > 0)
            {
                maxID = Math.Max(maxID, AttenuationAreas.Select(x => x.ID).ToArray().Max());
            }

            return maxID;
        }

        // This should be called after a merge or a new revision, to remove any RF components that don't have a Drawing & Entity
        public void Cleanup()
        {
            // Union removes duplicate drawing IDs. ToList takes a snapshot first, because entries
            // are removed from Rooms and Areas inside the loop.
            foreach (var drawingID in Rooms.Select(x => x.Key.DrawingID).Union(Areas.Select(x => x.Key.DrawingID)).ToList())
            {
                var entityManager = Project.Project.Instance.GetDrawingEntities(drawingID);

                if (entityManager != null)
                {
                    // Keys are collected before removal, since removing from a Dictionary while
                    // enumerating it throws.
                    var roomsToRemove = Rooms.Where(x => x.Key.DrawingID == drawingID).Select(x => x.Key.EntityID).ToList();

                    foreach (var roomID in roomsToRemove)
                    {
                        var ent = entityManager.GetEntity(roomID);

                        if (ent == null)
                        {
                            // A new DrawingEntity is built as the key, which only finds the entry
                            // if DrawingEntity compares by value.
                            Rooms.Remove(new DrawingEntity(drawingID, roomID));
                        }
                    }

                    var areaToRemove = Areas.Where(x => x.Key.DrawingID == drawingID).Select(x => x.Key.EntityID).ToList();

                    foreach (var areaID in areaToRemove)
                    {
                        var ent = entityManager.GetEntity(areaID);

                        if (ent == null)
                        {
                            Areas.Remove(new DrawingEntity(drawingID, areaID));
                        }
                    }
                }
                else
                {
                    // Remove any entites for this drawing
                    var rmList = Rooms.Where(x => x.Key.DrawingID == drawingID).Select(x => x.Key).ToList();
                    // The drawing itself no longer resolves, so every room and area entry recorded
                    // for it is dropped.
                    var aList = Areas.Where(x => x.Key.DrawingID == drawingID).Select(x => x.Key).ToList();

                    foreach (var rm in rmList)
                    {
                        Rooms.Remove(rm);
                    }

                    foreach (var a in aList)
                    {
                        Areas.Remove(a);
                    }
                }
            }
        }

        /// <summary>
        /// Creates and stores a default entry on first request, so any valid Room gets properties.
        /// Returns null if the drawing is missing or the entity is not a Room, and then nothing is
        /// stored.
        /// </summary>
        public RoomProperties GetRoomProperties(int drawingID, int roomID)
        {
            DrawingEntity de = new DrawingEntity(drawingID, roomID);
            var entityManager = Project.Project.Instance.GetDrawingEntities(drawingID);

            if (entityManager != null)
            {
                var entity = entityManager.GetEntity(roomID) as IXRARIX.BaseDesigner.Drawing.Room;

                if (entity != null)
                {
                    if (Rooms.ContainsKey(de))
                    {
                        return Rooms[de];
                    }
                    else
                    {
                        // The assignment stores the new object and returns it in one step.
                        return Rooms[de] = new RoomProperties(entity, -1, 0.0);
                    }
                }
            }

            return null;
        }

        public Dictionary<DrawingEntity, RoomProperties> GetAllDrawingRooms(int drawingID)
        {
            // Returns a new dictionary, so adding or removing keys does not touch Rooms, but the
            // RoomProperties values are the same objects the manager holds.
            return Rooms.Where(x => x.Key.DrawingID == drawingID).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Unlike GetRoomProperties, this never creates an entry. It returns null unless the entity
        /// is a Polyline and properties were assigned with AssignAreaProperties or copied.
        /// </summary>
        public AreaProperties GetAreaProperties(int drawingID, int areaID)
        {
            DrawingEntity de = new DrawingEntity(drawingID, areaID);
            var entityManager = Project.Project.Instance.GetDrawingEntities(drawingID);

            if (entityManager != null)
            {
                var entity = entityManager.GetEntity(areaID) as IXRARIX.BaseDesigner.Drawing.Polyline;

                if (entity != null)
                {
                    if (Areas.ContainsKey(de))
                    {
                        return Areas[de];
                    }
                }
            }

            return null;
        }

        public Dictionary<DrawingEntity, AreaProperties> GetAllDrawingAreas(int drawingID)
        {
            return Areas.Where(x => x.Key.DrawingID == drawingID).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Replaces any entry already stored for this room; no check is made that the room belongs
        /// to the drawing.
        /// </summary>
        public RoomProperties AssignRoomProperties(int drawingID, IXRARIX.BaseDesigner.Drawing.Room room, MaterialThickness material, double freeSpaceLoss)
        {
            DrawingEntity de = new DrawingEntity(drawingID, room.ID);
            return Rooms[de] = new RoomProperties(room, material, freeSpaceLoss);
        }

        public RoomProperties CopyRoomProperties(int originalDrawingID, IXRARIX.BaseDesigner.Drawing.Room originalRoom, int copyDrawingID, IXRARIX.BaseDesigner.Drawing.Room copyRoom)
        {
            DrawingEntity ode = new DrawingEntity(originalDrawingID, originalRoom.ID);

            if (Rooms.ContainsKey(ode))
            {
                // The destination drawing's RF calculations are flagged dirty before the copy, and
                // only when there is something to copy.
                var designerData = Project.Project.Instance.DesignerData[copyDrawingID];
                designerData.RFMgr.RaiseCalculationsDirty();
                DrawingEntity de = new DrawingEntity(copyDrawingID, copyRoom.ID);
                // DeepCopy keeps later edits to the copy from changing the original. Returns null
                // when the original room has no properties.
                return Rooms[de] = Rooms[ode].DeepCopy();
            }

            return null;
        }

        public void RemoveRoomProperties(int drawingID, IXRARIX.BaseDesigner.Drawing.Room room)
        {
            DrawingEntity de = new DrawingEntity(drawingID, room.ID);

            if (Rooms.ContainsKey(de))
            {
                Rooms.Remove(de);
            }
        }

        /// <summary>
        /// Overwrites any existing entry. The attenuation ID is not checked against
        /// AttenuationAreas here.
        /// </summary>
        public AreaProperties AssignAreaProperties(int drawingID, IXRARIX.BaseDesigner.Drawing.Polyline area, int attentuationID, double height, double bottomHeight)
        {
            DrawingEntity de = new DrawingEntity(drawingID, area.ID);
            return Areas[de] = new AreaProperties(attentuationID, height, bottomHeight);
        }

        public AreaProperties CopyAreaProperties(int originalDrawingID, IXRARIX.BaseDesigner.Drawing.Polyline OriginalArea, int copyDrawingID, IXRARIX.BaseDesigner.Drawing.Polyline copyArea)
        {
            DrawingEntity ode = new DrawingEntity(originalDrawingID, OriginalArea.ID);

            if (Areas.ContainsKey(ode))
            {
                var designerData = Project.Project.Instance.DesignerData[copyDrawingID];
                designerData.RFMgr.RaiseCalculationsDirty();
                DrawingEntity de = new DrawingEntity(copyDrawingID, copyArea.ID);
                return Areas[de] = Areas[ode].DeepCopy();
            }

            return null;
        }

        public void RemoveAreaProperties(int drawingID, int areaID)
        {
            DrawingEntity de = new DrawingEntity(drawingID, areaID);

            if(Areas.ContainsKey(de))
            {
                Areas.Remove(de);
            }
        }

        /// <summary>
        /// Copies every room and area entry of one drawing to another, keeping entity IDs and
        /// overwriting matching destination entries. ToArray is needed because new keys are added
        /// to the same dictionaries during the loop. Unlike the single-item copies, this does not
        /// flag calculations dirty.
        /// </summary>
        public void CopyDesigner(int sourceDesignerID, int destinationDesignerID)
        {
            foreach(var roomDE in Rooms.Keys.Where(x => x.DrawingID == sourceDesignerID).ToArray())
            {
                DrawingEntity de = new DrawingEntity(destinationDesignerID, roomDE.EntityID);
                Rooms[de] = Rooms[roomDE].DeepCopy();
            }

            foreach (var areaDE in Areas.Keys.Where(x => x.DrawingID == sourceDesignerID).ToArray())
            {
                DrawingEntity de = new DrawingEntity(destinationDesignerID, areaDE.EntityID);
                Areas[de] = Areas[areaDE].DeepCopy();
            }
        }

        /// <summary>
        /// Names are not checked for duplicates; the name lookups in Initialize take the first
        /// match.
        /// </summary>
        public void AddMaterialToLibrary(string matName, double perm, double cond, double lossPerInch)
        {
            Materials.Add(new RFMaterial(idManager.GetNewID(), matName, perm, cond, lossPerInch));
        }

        public void AddAttenuationAreaToLibrary(string name, double lossPerFoot)
        {
            AttenuationAreas.Add(new ZoneFactor(idManager.GetNewID(), name, lossPerFoot));
        }

        public RFMaterial GetMaterial(int id)
        {
            // Returns null when no material has the ID.
            return Materials.Where(x => x.ID == id).FirstOrDefault();
        }

        public RFMaterial[] GetAllMaterials()
        {
            // Returns a copy of the list, but the RFMaterial objects are shared, so edits to them
            // change the library.
            return Materials.ToArray();
        }

        public MaterialThickness GetAirGap()
        {
            // A zero-thickness layer that uses the Air material ID found in Initialize.
            return new MaterialThickness(airGap, 0.0);
        }

        public ZoneFactor GetZoneFactor(int id)
        {
            return AttenuationAreas.Where(x => x.ID == id).FirstOrDefault();
        }

        public ZoneFactor[] GetAllZoneFactors()
        {
            return AttenuationAreas.ToArray();
        }

        public Dictionary<string,double> GetAllFreeSpaceLossFactors()
        {
            // Returns the live dictionary, so changes made by callers change the manager's own
            // factors.
            return FreeSpaceLossFactors;
        }


        /// <summary>
        /// Unknown names give 0.0 rather than an exception.
        /// </summary>
        public double GetFreeSpaceLossFactor(string name)
        {
            if (FreeSpaceLossFactors.ContainsKey(name))
            {
                return FreeSpaceLossFactors[name];
            }

            return 0.0;
        }

        /// <summary>
        /// Returns the name whose loss is nearest to the given value. With {A: 2.0, B: 3.5} and
        /// loss 3.0 the gaps are 1.0 and 0.5, so B is returned. OrderBy is stable, so a tie goes to
        /// the first entry enumerated.
        /// </summary>
        public string GetFreeSpaceLossFactorName(double loss)
        {
            var closest = FreeSpaceLossFactors.OrderBy(e => Math.Abs(e.Value - loss)).FirstOrDefault();

            // For an empty dictionary FirstOrDefault gives a default pair whose Key is null, and
            // the method returns null.
            if (closest.Key != null)
            {
                return closest.Key;
            }

            return null;
        }

        /// <summary>
        /// A null model falls back to RuntimeTypeModel.Default. The version argument is not read:
        /// the version 1 layout is always applied.
        /// </summary>
        public static RuntimeTypeModel DefineMetaInfo(RuntimeTypeModel model, int version)
        {
            if (model == null)
            {
                model = RuntimeTypeModel.Default;
            }

            model = MetaInfoVersion1(model);

            return model;
        }

        /// <summary>
        /// Field numbers are the wire format of the saved data, so changing or reusing a number
        /// breaks reading files written earlier. New members need new numbers.
        /// </summary>
        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            // DrawingEntity is the key type of Rooms and Areas, so its layout is registered first
            // through EntityManager.
            if (!model.IsDefined(typeof(DrawingEntity)))
            {
                EntityManager.DefineEntityMetaInfo(model, EntityManager.CurrentVersion);
            }

            // Only the manager type is tested. If it is already defined, all the types below are
            // assumed to be defined too.
            if (!model.IsDefined(typeof(RFPropertiesManager)))
            {
                // Passing false turns off the default behaviour, so only the members listed here
                // are serialized and everything else is rebuilt by Initialize.
                MetaType dragMeta = model.Add(typeof(RFPropertiesManager), false);
                dragMeta.Add(1, "Rooms");
                dragMeta.Add(2, "Areas");
                dragMeta.Add(3, "Materials");
                dragMeta.Add(4, "AttenuationAreas");
                dragMeta.Add(5, "FreeSpaceLossFactors");

                MetaType modulesMeta = model.Add(typeof(RFMaterial), false);
                modulesMeta.Add(1, "ID");
                modulesMeta.Add(2, "Name");
                modulesMeta.Add(3, "Permittivity");
                modulesMeta.Add(4, "Conductivity");
                modulesMeta.Add(5, "LossPerFoot");
                modulesMeta.Add(6, "IndexOfRefraction");

                MetaType typeMeta = model.Add(typeof(RoomProperties), false);
                typeMeta.Add(1, "WallDefault");
                typeMeta.Add(2, "Floor");
                typeMeta.Add(3, "Ceiling");
                typeMeta.Add(4, "WallSegments");
                typeMeta.Add(5, "FreeSpaceLoss");

                MetaType proTypeMeta = model.Add(typeof(MaterialThickness), false);
                proTypeMeta.Add(1, "MaterialID");
                proTypeMeta.Add(2, "Thickness");

                MetaType prodModuleMeta = model.Add(typeof(ZoneFactor), false);
                prodModuleMeta.Add(1, "ID");
                prodModuleMeta.Add(2, "Name");
                prodModuleMeta.Add(3, "LossPerFoot");

                // Area properties store their height, loss factor and bottom height. The
                // attenuation ID passed to AssignAreaProperties has no field of its own in this
                // layout.
                MetaType panelMeta = model.Add(typeof(AreaProperties), false);
                panelMeta.Add(1, "Height");
                panelMeta.Add(2, "LossFactor");
                panelMeta.Add(3, "BottomHeight");


            }

            return model;
        }
    }
}
