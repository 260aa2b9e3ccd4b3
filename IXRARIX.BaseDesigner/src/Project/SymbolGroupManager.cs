/*
 * Keeps the project's symbol groups keyed by product ID and coordinates them with the project
 * singleton. Each group ties a product to an internal drawing, plus one drawing copy per placed
 * insert. Adding an insert places a product location on the target drawing, registers new
 * SymbolGroup designer data, has the UI resync it from a source drawing, and records the mapping
 * on the group. Removal walks those mappings back to delete designs, entities and the schedule
 * item. The dictionary is serialized with protobuf-net through a runtime type model, and a
 * post-deserialize callback lets each group restore itself.
 */
using IXRARIX.Project;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using System.IO;
using IXRARIX.Common;

namespace IXRARIX.BaseDesigner.Project
{
    using Project = IXRARIX.Project.Project;

    /// <summary>
    /// Only the symbolGroups field is mapped for serialization in MetaInfoVersion1, so any new
    /// state added to this class is lost across save and load unless it is also registered there.
    /// </summary>
    public class SymbolGroupManager
    {
        #region Fields

        /// <summary>
        /// Keyed by each group's ProductID. AddGroup uses TryAdd, so a second group with an
        /// existing product ID is rejected and the first one stays.
        /// </summary>
        private ConcurrentDictionary<int, SymbolGroup> symbolGroups = new ConcurrentDictionary<int, SymbolGroup>();

        /// <summary>
        /// Checked by CanExecuteCommand when not inserting. The set uses the default comparer, so
        /// matching is ordinal and case-sensitive.
        /// </summary>
        private static HashSet<string> forbiddenCommandNames = new HashSet<string> { "ZonePolyline", "ZoneRectangle2pt", "ZoneSelect", "Zone", "SymbolGroup", "ProdGroupPoly", "ProdGroupRectangle", "PhaseRectangle", "PhasePolyline", "RoomPolygonal", "RoomRectangular", "RoomRectangular2pt", "SmartRoom", "SmartRoom2", "CreateSmartRoom", "AutoRoomGenerator", "ConnectProductCrossDesigner", "AddPanelLoc", "AutoGenPanelSchedules", "DebugAddDCHub", "DebugLoadProducts" };
        /// <summary>
        /// Used when inserting. It holds every name of the general set except
        /// ConnectProductCrossDesigner, plus placement, drawing, copy and import commands.
        /// </summary>
        private static HashSet<string> forbiddenInsertCommandNames = new HashSet<string> { "ZonePolyline", "ZoneRectangle2pt", "ZoneSelect", "Zone", "SymbolGroup", "ProdGroupPoly", "ProdGroupRectangle", "PhaseRectangle", "PhasePolyline", "RoomPolygonal", "RoomRectangular", "RoomRectangular2pt", "SmartRoom", "SmartRoom2", "CreateSmartRoom", "AutoRoomGenerator", "AddPanelLoc", "AutoGenPanelSchedules", "DebugAddDCHub", "DebugLoadProducts", "AddControl", "AddLuminaire", "AutoGenPanelSchedules", "AutoPlace", "ComboImport", "CompareImages", "ImportCADSymbol", "ModulusWizard", "nAirToWired", "nWiredToAir", "PlaceFolderOfSymbols", "PlaceImageOrPacket", "PlacePathway", "PlacePDFPacket", "ReplaceBackgrounds", "SearchImage", "Place", "PlaceOrient", "PlaceSetQty", "Mirror", "Copy", "CreateCorrection", "Array", "ArrayByQuantity", "Arc", "AttenuationPolygon", "AttenuationRectangle", "Circle", "ClosedPolyline", "DebugNetMap", "Text", "DrawWall", "FindAndReplaceEnt", "Hatch", "HatchRectangular", "ImportCAD", "ImportCADSymbolFolder", "ImportVisual", "Leader", "Line", "nGon", "nppManyToOne", "PlaceImage", "PlaceNoteCallout", "Rectangle", "Rectangle2pt", "RevCloud", "RevCloudRectangular" };
        /// <summary>
        /// A mutable static rather than a const. SerializeToFile takes its path from the caller and
        /// does not read this value.
        /// </summary>
        public static string SaveFilename = "symbolGroups.bin";

        /// <summary>
        /// Passed by ToByteArray to DefineMetaInfo, which applies the version 1 mapping whatever
        /// number it receives.
        /// </summary>
        public static int CurrentVersion = 1;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Returns true when the name is absent from the chosen set. For example, "Copy" gives
        /// false with isInsert true and true with isInsert false. A null name is not in either set,
        /// so it is allowed.
        /// </summary>
        public static bool CanExecuteCommand(string cmdName, bool isInsert)
        {
            if (isInsert)
            {
                return !forbiddenInsertCommandNames.Contains(cmdName);
            }
            return !forbiddenCommandNames.Contains(cmdName);
        }

        /// <summary>
        /// TryGetValue leaves retVal null when no group is registered for the product ID, so the
        /// caller gets null rather than an exception.
        /// </summary>
        public SymbolGroup GetGroup(int productID)
        {
            SymbolGroup retVal = null;
            symbolGroups.TryGetValue(productID, out retVal);
            return retVal;
        }

        /// <summary>
        /// The returned set is a snapshot, so adding to or removing from it does not change the
        /// dictionary. The groups in it are the same objects the dictionary holds.
        /// </summary>
        public HashSet<SymbolGroup> GetAllGroups()
        {
            return symbolGroups.Values.ToHashSet();
        }

        /// <summary>
        /// Does a linear scan over all groups. Returns null when no group uses that internal
        /// drawing.
        /// </summary>
        public SymbolGroup GetGroupForInternalDrawingID(int drawID)
        {
            return symbolGroups.Values.FirstOrDefault(x => x.InternalDrawID == drawID);
        }

        /// <summary>
        /// Before storing, copies the first layout's label and tag visibility flags onto the
        /// group's internal drawing. This happens even when TryAdd then returns false for a
        /// duplicate product ID. A null group returns false with no side effects.
        /// </summary>
        public bool AddGroup(SymbolGroup grp)
        {
            if (grp != null)
            {
                var dd = Project.Instance.GetDrawingData(grp.InternalDrawID);
                if (dd != null)
                {
                    MatchViewPropertiesToFirstLayout(dd.EntMgr);
                }
                return symbolGroups.TryAdd(grp.ProductID, grp);
            }
            return false;
        }

        /// <summary>
        /// Delegates to the product ID overload. A null group returns false.
        /// </summary>
        public bool RemoveGroup(SymbolGroup grp, bool refreshDesigner = true)
        {
            if (grp != null)
            {
                return RemoveGroup(grp.ProductID, refreshDesigner);
            }
            return false;
        }

        /// <summary>
        /// TryRemove overwrites grp through its out parameter. If the key is already gone, grp ends
        /// up null and the method returns false without touching any drawing.
        /// </summary>
        public bool RemoveGroup(int productID, bool refreshDesigner = true)
        {
            SymbolGroup grp = GetGroup(productID);
            symbolGroups.TryRemove(productID, out grp);

            if (grp != null)
            {
                var allGroupInserts = grp.GetGroupInserts();
                // Collects insert entities per drawing, so that each drawing's entity manager gets
                // a single RemoveEntities call.
                Dictionary<int, HashSet<Entity>> drawingToInsertEntsHash = new Dictionary<int, HashSet<Entity>>();
                HashSet<int> designerIDsToRemove = new HashSet<int>();
                // Seeds the set with the internal drawing, so the group's master design is deleted
                // along with each insert's own copy.
                designerIDsToRemove.Add(grp.InternalDrawID);

                foreach (var insert in allGroupInserts)
                {
                    if (!drawingToInsertEntsHash.ContainsKey(insert.DrawingID))
                    {
                        drawingToInsertEntsHash.Add(insert.DrawingID, new HashSet<Entity>());
                    }
                    drawingToInsertEntsHash[insert.DrawingID].Add(insert.Ent);
                    // Finds the copy recorded by AddedInsert from the drawing ID and the insert's
                    // entity ID. An insert with no recorded copy only adds its entity for removal.
                    var drawData = grp.GetDrawDataForInsert(insert.DrawingID, insert.EntityID);
                    if (drawData != null)
                    {
                        designerIDsToRemove.Add(drawData.ID);
                    }
                }

                foreach (var designerID in designerIDsToRemove)
                {
                    Design d = Project.Instance.GetSpaceFromDesignerID(designerID);
                    if (d != null)
                    {
                        Project.Instance.RemoveDesign(d, BaseDesignerData.Kind.SymbolGroup, false);
                    }
                }
                foreach (var dw in drawingToInsertEntsHash.Keys)
                {
                    var dd = Project.Instance.GetDrawingData(dw);
                    if (dd != null && dd.EntMgr != null)
                    {
                        dd.EntMgr.RemoveEntities(drawingToInsertEntsHash[dw]);
                        // Refreshes only the active designer, and only when it shows a drawing
                        // that lost entities and refreshDesigner is true. RemoveGroups passes
                        // false here and refreshes once at the end instead.
                        if (Project.Instance.ActiveDesigner != null & refreshDesigner && Project.Instance.ActiveDesigner.DesignerID == dw)
                        {
                            Project.Instance.ActiveDesigner.RefreshDesigner();
                        }
                    }
                }
                //remove groupinsert from productschedule
                Project.Instance.ProductSchedule.RemoveItem(grp.ProductID, false, false, true);
                // Returns true once the group has left the dictionary, even when some of its
                // designs or drawings could not be found.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copied group -> new productID -> need copy in productmanager
        /// </summary>
        /// <param name="orig"></param>
        /// <param name="copy"></param>
        public void CopiedGroupProduct(Product orig, Product copy)
        {
            // Returns without effect when the original product has no group. The copied group gets
            // a newly registered internal drawing, filled from the original's internal drawing,
            // instead of sharing the original's InternalDrawID. None of the original's inserts are
            // carried over.
            SymbolGroup origGrp = GetGroup(orig.ID);
            if (origGrp == null) { return; }

            var origGrpDesigner = Project.Instance.AddDesign("", 0);
            BaseDesignerData copiedData = new BaseDesignerData(-1, Guid.NewGuid(), "", true, BaseDesignerData.Kind.SymbolGroup);
            // copiedData.ID is read only after this registration call, first by the resync and
            // then by the new group's constructor.
            Project.Instance.RegisterNewDesignerData(origGrpDesigner, copiedData, true);

            //make a duplicate of group internal drawing
            Project.Instance.UI.ResyncSymbolGroupInstance(origGrp.InternalDrawID, copiedData.ID);

            SymbolGroup copiedGrp = new SymbolGroup(copy.ID, copiedData.ID);
            // Registers through Project.Instance.SymGroupManager rather than directly on this
            // instance. AddGroup also syncs the view flags of the new internal drawing.
            Project.Instance.SymGroupManager.AddGroup(copiedGrp);
        }

        /// <summary>
        /// Gives a copied insert its own drawing. The source is preferably the original insert's
        /// recorded copy, so per-instance content follows it. If that copy is missing, it falls
        /// back to the group's internal drawing. It returns early when the copied product is
        /// missing or not a symbol group, when no group exists, or when no source drawing is found.
        /// The group is looked up by the copied insert's product ID, so the original and the copy
        /// stay in one group.
        /// </summary>
        public void HandleCopiedSymbolGroupInsert(ProductInsert originalInsert, ProductInsert copiedInsert, int originalDrawingID, int targetDrawingID)
        {
            Product copiedProduct = Project.Instance.ProductSchedule.GetProduct(copiedInsert.ProductID);
            if (copiedProduct == null || !copiedProduct.IsSymbolGroup) { return; }
            SymbolGroup grp = GetGroup(copiedInsert.ProductID);
            if (grp == null) { return; }
            BaseDesignerData drawData = grp.GetDrawDataForInsert(originalDrawingID, originalInsert.ID);
            if (drawData == null)
            {
                drawData = Project.Instance.GetDrawingData(grp.InternalDrawID);
                if (drawData == null) return;
            }

            //register a new drawing for this symbolgroup instance
            var grpInsertDesigner = Project.Instance.AddDesign("", 0);
            BaseDesignerData copiedData = new BaseDesignerData(-1, Guid.NewGuid(), "", true, BaseDesignerData.Kind.SymbolGroup);
            Project.Instance.RegisterNewDesignerData(grpInsertDesigner, copiedData, true);
            Project.Instance.UI.ResyncSymbolGroupInstance(drawData.ID, copiedData.ID);

            // Records that targetDrawingID plus copiedInsert.ID maps to the new drawing.
            // GetDrawDataForInsert and RemoveGroup resolve inserts through this mapping later.
            grp.AddedInsert(targetDrawingID, copiedInsert.ID, copiedData.ID);
        }

        /// <summary>
        /// Made more public 9/21/23 so ProductLocations can also call this to make newly placed product insert view properties the same as the ones on layout
        /// </summary>
        /// <param name="entMgr"></param>
        public static void MatchViewPropertiesToFirstLayout(EntityManager.EntityManager entMgr)
        {
            // First throws InvalidOperationException when the project has no layout designer data,
            // so both AddGroup and outside callers depend on at least one layout existing. Only
            // the nine Show flags below are copied.
            var firstLayoutDD = Project.Instance.GetLayoutDesignerData().First();
            entMgr.ShowLoadLabels = firstLayoutDD.EntMgr.ShowLoadLabels;
            entMgr.ShowNPS = firstLayoutDD.EntMgr.ShowNPS;
            entMgr.ShowPID = firstLayoutDD.EntMgr.ShowPID;
            entMgr.ShowProductCatalog = firstLayoutDD.EntMgr.ShowProductCatalog;
            entMgr.ShowProductLabels = firstLayoutDD.EntMgr.ShowProductLabels;
            entMgr.ShowProductTags = firstLayoutDD.EntMgr.ShowProductTags;
            entMgr.ShowProductZoneLabels = firstLayoutDD.EntMgr.ShowProductZoneLabels;
            entMgr.ShowSwitchLabels = firstLayoutDD.EntMgr.ShowSwitchLabels;
            entMgr.ShowLuminaireWattage = firstLayoutDD.EntMgr.ShowLuminaireWattage;
        }

        /// <summary>
        /// A null collection is ignored. Each group is removed without its own refresh, and the
        /// active designer is redrawn at most once afterwards rather than once per group.
        /// </summary>
        public void RemoveGroups(ICollection<SymbolGroup> groups, bool refreshDesigner = true)
        {
            if (groups == null) return;
            foreach (var group in groups)
            {
                RemoveGroup(group, refreshDesigner: false);
            }
            if (Project.Instance.ActiveDesigner != null & refreshDesigner)
            {
                Project.Instance.ActiveDesigner.RefreshDesigner();
            }
        }

        /// <summary>
        /// Returns null at the first missing piece: the product, the target drawing or its entity
        /// manager, the group, the group's internal drawing or its entity manager, or a failed
        /// product location. The per-insert designer is created only after the location exists, so
        /// an early return registers no design.
        /// </summary>
        public ProductInsert AddGroupInsert(int productID, int drawingID, Vector3 location)
        {
            Product product = Project.Instance.ProductSchedule.GetProduct(productID);
            if (product == null)
            {
                return null;
            }
            BaseDesignerData dd = Project.Instance.GetDrawingData(drawingID);
            if (dd == null)
            {
                return null;
            }
            EntityManager.EntityManager entMgr = dd.EntMgr;
            if (entMgr == null)
            {
                return null;
            }
            SymbolGroup grp = null;
            if (!symbolGroups.TryGetValue(productID, out grp))
            {
                return null;
            }
            var symDD = Project.Instance.GetDrawingData(grp.InternalDrawID);
            if (symDD == null)
            {
                return null;
            }

            if (symDD.EntMgr == null)
            {
                return null;
            }
            // Only X and Y come from the caller; Z is always set to 10.
            var zoneFacility = dd.EntMgr.AddProductLocation(new Vector3(location.X, location.Y, 10), product);
            if (zoneFacility == null)
            {
                return null;
            }
            //register a new drawing for this symbolgroup instance
            var grpInsertDesigner = Project.Instance.AddDesign(dd.Name, 0);
            BaseDesignerData groupInsertDD = new BaseDesignerData(-1, Guid.NewGuid(), dd.Name, true, BaseDesignerData.Kind.SymbolGroup);
            Project.Instance.RegisterNewDesignerData(grpInsertDesigner, groupInsertDD, true);
            Project.Instance.UI.ResyncSymbolGroupInstance(grp.InternalDrawID, groupInsertDD.ID);

            // Maps drawingID and the new entity's ID to the fresh drawing. The returned value is
            // the placed insert entity itself.
            grp.AddedInsert(drawingID, zoneFacility.ID, groupInsertDD.ID);
            return zoneFacility;
        }

        /// <summary>
        /// True when the drawing is some group's master drawing, as opposed to a per-insert copy
        /// that isDrawingGroupInsertDrawing detects.
        /// </summary>
        public bool isDrawingGroupInternalDrawing(int drawingID)
        {
            var symGrp = GetGroupForInternalDrawingID(drawingID);
            return symGrp != null;
        }

        public bool isDrawingGroupInsertDrawing(int drawingID)
        {
            var symGrp = GetGroupFromInsertDrawingID(drawingID);
            return symGrp != null;
        }

        /// <summary>
        /// Snapshots the values into an array before looping. Returns the first group whose
        /// recorded insert drawings include the ID, testing each group's ID collection in turn.
        /// </summary>
        public SymbolGroup GetGroupFromInsertDrawingID(int drawingID)
        {
            if (symbolGroups != null)
            {
                var allSymGroups = symbolGroups.Values.ToArray();
                foreach (var grp in allSymGroups)
                {
                    if (grp.GetInsertDrawDataIDs().Contains(drawingID))
                    {
                        return grp;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first non-null answer from any group's GetInsertForDrawingID, or null when
        /// no group recognizes the drawing ID.
        /// </summary>
        public DrawingEntity? GetGroupDrawingEntityForDrawingData(int drawingID)
        {
            if (symbolGroups != null)
            {
                var allSymGroups = symbolGroups.Values.ToArray();
                foreach (var grp in allSymGroups)
                {
                    var insertHash = grp.GetInsertForDrawingID(drawingID);
                    if (insertHash != null)
                    {
                        return insertHash;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Should match DefineMetaInfo in ClassExtensions of DesignerData
        /// </summary>
        /// <param name="model"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public static ProtoBuf.Meta.RuntimeTypeModel DefineMetaInfo(ProtoBuf.Meta.RuntimeTypeModel model, int version)
        {
            // A null model falls back to RuntimeTypeModel.Default, so the mapping is registered on
            // the shared default model and reused by later calls. The version argument does not
            // change which mapping is applied.
            if (model == null)
            {
                model = ProtoBuf.Meta.RuntimeTypeModel.Default;
            }

            model = MetaInfoVersion1(model);

            return model;
        }

        public static ProtoBuf.Meta.RuntimeTypeModel MetaInfoVersion1(ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // The IsDefined guards make repeated calls on one model harmless. Members are added by
            // name, so renaming symbolGroups or the four SymbolGroup members breaks the mapping at
            // runtime. The numbers 1 to 4 are wire tags and must stay the same for existing data
            // to load.
            if (!model.IsDefined(typeof(SymbolGroupManager)))
            {
                ProtoBuf.Meta.MetaType metaType10 = model.Add(typeof(SymbolGroupManager), false);
                metaType10.Add(1, "symbolGroups");
                // In protobuf-net the fourth callback slot is the after-deserialize hook, so
                // OnDeserialized runs once the fields have been filled.
                metaType10.SetCallbacks(null, null, null, "OnDeserialized");
            }

            if (!model.IsDefined(typeof(SymbolGroup)))
            {
                ProtoBuf.Meta.MetaType metaType2 = model.Add(typeof(SymbolGroup), false);
                metaType2.Add(1, "ProductID");
                metaType2.Add(2, "InternalDrawID");
                metaType2.Add(3, "ProdInsertDrawIDLookup");
                metaType2.Add(4, "IsDCHUB");
            }
            return model;
        }

        /// <summary>
        /// Converts this object to byte stream
        /// </summary>
        /// <returns></returns>
        public byte[] ToByteArray()
        {
            // Rebuilds the model on each call. After the first call this only hits the IsDefined
            // checks on the default model.
            var model = DefineMetaInfo(null, CurrentVersion);
            using (MemoryStream dataStream = new MemoryStream())
            {
                try
                {
                    // A failed serialize is passed on to the caller, so no partial bytes are
                    // returned.
                    model.Serialize(dataStream, this);
                }
                catch (Exception)
                {
                    throw;
                }
                // Reads the bytes only after Serialize has finished writing into the stream.
                return dataStream.ToArray();
            }
        }

        /// <summary>
        /// Serializes this object instance
        /// </summary>
        /// <param name="path"></param>
        public void SerializeToFile(string path)
        {
            // The bytes are produced before the file is opened, so a failed serialize leaves any
            // existing file untouched. A successful one overwrites it completely.
            File.WriteAllBytes(path, ToByteArray());
        }

        /// <summary>
        /// Converts the incoming byte array to an object instance
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="version"></param>
        /// <param name="existing"></param>
        /// <returns></returns>
        static public SymbolGroupManager byteToObject(byte[] arr, int version, ProtoBuf.Meta.RuntimeTypeModel existing = null)
        {
            // Deserializes into a fresh manager that starts with an empty dictionary. Any
            // exception while reading, such as unreadable bytes, returns null instead of
            // propagating, so callers must handle null. A null array throws in the MemoryStream
            // constructor, before the try block.
            var model = DefineMetaInfo(existing, version);
            using (System.IO.MemoryStream dataStream = new System.IO.MemoryStream(arr))
            {
                try
                {
                    return (SymbolGroupManager)model.Deserialize(dataStream, new SymbolGroupManager(), typeof(SymbolGroupManager));
                }
                catch
                {
                    //fallback on June 2021 PowerSchedule release. user already sees problems, but we dont want other things to stop working.
                    return null;
                }
            }
        }

        protected void OnDeserialized()
        {
            // Makes sure the dictionary is non-null after loading, then lets each group run its
            // own OnDeserialized over the snapshot from GetAllGroups.
            if (symbolGroups == null)
            {
                symbolGroups = new ConcurrentDictionary<int, SymbolGroup>();
                return;
            }
            if (symbolGroups == null)
            {
                symbolGroups = new ConcurrentDictionary<int, SymbolGroup>();
                return;
            }
            var allHashes = GetAllGroups();
            foreach (var group in allHashes)
            {
                group.OnDeserialized();
            }
        }

        /// <summary>
        /// Runs FixCorruptedLookup on every group. Nothing in deserialization calls it, so the
        /// caller decides when repair happens.
        /// </summary>
        public void FixCorruptedGroups()
        {
            var allHashes = GetAllGroups();
            foreach (var group in allHashes)
            {
                group.FixCorruptedLookup();
            }
        }

        /// <summary>
        /// Returns false when the drawing or its entity manager is missing. A product insert is
        /// allowed unless its product is unknown or is itself a symbol group, which prevents
        /// nesting groups. Any other entity is refused when it is a Room, a product-group boundary
        /// or its text on this drawing, a zone outline, a room label, or a phase outline.
        /// </summary>
        public static bool EntAllowedInSymbolGroup(int drawingID, Entity ent)
        {
            BaseDesignerData designerData = Project.Instance.GetDrawingData(drawingID);
            if (designerData == null) { return false; }
            if (designerData.EntMgr == null) { return false; }
            ProductInsert prodInsert = ent as ProductInsert;
            if (prodInsert != null)
            {
                var prod = Project.Instance.ProductSchedule.GetProduct(prodInsert.ProductID);
                if (prod == null)
                {
                    return false;
                }
                else if (prod.IsSymbolGroup)
                {
                    return false;
                }
            }
            else
            {
                if (ent is Room)
                {
                    return false;
                }
                if (Project.Instance.ProdGroupManager.Boundaries.FirstOrDefault(x => { return x.DrawID == drawingID && (x.BoundEntID == ent.ID || x.TextEntID == ent.ID); }) != null) {//prodgroups
                    return false;
                }
                if (Project.Instance.ZoneManager.GetZoneFromOutline(ent, drawingID) != null) //zone outlines
                {
                    return false;
                }
                if (designerData.EntMgr.RoomLabels != null)
                {
                    Text t = ent as Text;
                    if (t != null && designerData.EntMgr.RoomLabels.IsRoomLabel(t))
                    {
                        return false;
                    }
                }
                if (Project.Instance.PhaseManager.GetAllSelectedOutlines(new Entity[] { ent }, drawingID, true).Count > 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Asks each group in turn and returns the first designer data found for the drawing and
        /// insert pair, or null.
        /// </summary>
        public BaseDesignerData GetDrawDataForGroupInsert(int drawID, int insertID)
        {
            if (symbolGroups != null)
            {
                foreach (var grp in symbolGroups.Values)
                {
                    var draw = grp.GetDrawDataForInsert(drawID, insertID);
                    if (draw != null) return draw;
                }
            }
            return null;
        }

        /// <summary>
        /// Pairs dimming-driver ports with NIO controls inside DC hub groups. Hidden control
        /// products whose lowercased catalog equals "dd" count as drivers. Those whose catalog
        /// starts with "nio" and does not contain "ezph" count as NIO. Each hub's internal drawing
        /// and every insert drawing are scanned separately.
        /// </summary>
        public Dictionary<DrawingEntity, DrawingEntity> DetermineNiosPerDDPort()
        {
            HashSet<int> ddProductIDs = new HashSet<int>();
            HashSet<int> niosProductIDs = new HashSet<int>();

            foreach (Product prod in Project.Instance.ProductSchedule.Items)
            {
                if (prod.Type == Product.ObjectType.Control && prod.Hidden)
                {
                    var cat = prod.Catalog.ToLowerInvariant();
                    if (cat == "dd")
                    {
                        ddProductIDs.Add(prod.ID);
                    }
                    else if (cat.StartsWith("nio") && !cat.Contains("ezph"))
                    {
                        niosProductIDs.Add(prod.ID);
                    }
                }
            }

            Dictionary<DrawingEntity, DrawingEntity> retVal = new Dictionary<DrawingEntity, DrawingEntity>();

            foreach (var grp in GetAllGroups())
            {
                if (grp.IsDCHUB)
                {
                    List<int> internalDrawingIDS = grp.GetInsertDrawDataIDs().ToList();
                    internalDrawingIDS.Add(grp.InternalDrawID);
                    foreach (var id in internalDrawingIDS)
                    {
                        var dd = Project.Instance.GetDrawingData(id);
                        if (dd != null && dd.EntMgr != null)
                        {
                            Dictionary<int, ProductInsert> dimmingDriverPorts = new Dictionary<int, ProductInsert>();
                            Dictionary<ProductInsert, (int, int)> nioMinMaxPorts = new Dictionary<ProductInsert, (int, int)>();
                            foreach (var ent in dd.EntMgr.Products)
                            {
                                if (ddProductIDs.Contains(ent.ProductID))
                                {
                                    // The port number is parsed from the entity name, and
                                    // non-positive results are skipped. A later driver with the
                                    // same port in the same drawing replaces the earlier one.
                                    int portNum = StringHelper.IntFromDirtyString(ent.Name);
                                    if (portNum > 0)
                                    {
                                        dimmingDriverPorts[portNum] = ent;
                                    }
                                }
                                else if (niosProductIDs.Contains(ent.ProductID) && ent.Attributes != null && ent.Attributes.ContainsKey("SwitchZone"))
                                {
                                    // The SwitchZone text is split at its first '-'. The minimum
                                    // comes from the text before the dash, and the maximum from
                                    // the text starting at the dash. splitChar > 0 requires some
                                    // text before it. A range is kept only when min is positive
                                    // and max exceeds min.
                                    var splitChar = ent.Attributes["SwitchZone"].Value.IndexOf('-');
                                    if (splitChar > 0)
                                    {
                                        int minPort = StringHelper.IntFromDirtyString(ent.Attributes["SwitchZone"].Value.Substring(0, splitChar));
                                        int maxPort = StringHelper.IntFromDirtyString(ent.Attributes["SwitchZone"].Value.Substring(splitChar));
                                        if (minPort > 0 && maxPort > minPort)
                                        {
                                            nioMinMaxPorts[ent] = (minPort, maxPort);
                                        }
                                    }
                                }
                            }

                            //Figure out which nios products connect to which dd products
                            foreach (var portNum in dimmingDriverPorts.Keys)
                            {
                                // Picks the first NIO whose inclusive range contains the port. For
                                // example, a range of (1, 8) pairs port 5 but not port 9. A port
                                // with no covering range is left out.
                                var nio = nioMinMaxPorts.Keys.FirstOrDefault(n => nioMinMaxPorts[n].Item1 <= portNum && nioMinMaxPorts[n].Item2 >= portNum);
                                if (nio != null)
                                {
                                    // Both the key and the value carry the scanned drawing's ID,
                                    // so pairs found in different drawings are kept apart.
                                    retVal.Add(new DrawingEntity(id, dimmingDriverPorts[portNum]), new DrawingEntity(id, nio));
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        #endregion Methods
    }
}
