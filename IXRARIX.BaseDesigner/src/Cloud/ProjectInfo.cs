/*
 * Holds one project's content as flat lists of Guid-keyed entries (designs, rooms, product
 * inserts, product definitions, backgrounds, connections), plus per-key drawable entities, and
 * compares or merges two such snapshots. MergeInfos takes each entry of this instance, finds the
 * same id in a previous snapshot and in file data, hands all three to
 * MergeJSON.AutoMergeToFileNested, and swaps the merged object into the file data's list.
 * ApplyConflictResolution later applies one merge result back into this instance's own lists.
 * FilterResponse copies out only requested ids, and the static helpers diff two snapshots by id,
 * serialized content or position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Cloud.Merge;
using IXRARIX.BaseDesigner.Drawing;
using Newtonsoft.Json;
using ProtoBuf;

namespace IXRARIX.BaseDesigner.Cloud
{
    public class ProjectInfo
    {
        public ProjectPropertyInfo Properties;
        public List<DesignInfo> Designs = new List<DesignInfo>();
        public List<RoomInfo> DesignRooms = new List<RoomInfo>();
        public List<ProductLocationInfo> DesignProductInserts = new List<ProductLocationInfo>();
        public List<ProductDefinitionInfo> ProductDefinitions = new List<ProductDefinitionInfo>();
        public List<DesignDrawingInfo> DesignBackgrounds = new List<DesignDrawingInfo>();
        public Dictionary<Guid, List<Entity>> Drawables = new Dictionary<Guid, List<Entity>>();

        public List<RiserInfo> Risers = new List<RiserInfo>();
        public List<ToConnectionInfo> Connections = new List<ToConnectionInfo>();

        public Dictionary<Guid, HashSet<int>> HiddenLayers = new Dictionary<Guid, HashSet<int>>();

        public int SelfCrossingRoomsSkipped;

        /// <summary>
        /// Searches in a fixed order (designs, product definitions, backgrounds, product inserts,
        /// connections, rooms, then Properties) and returns the first match, so an id present in
        /// two lists resolves to the earlier list. Returns null when nothing matches.
        /// </summary>
        public object GetEntityById(Guid id)
        {
            var design = Designs.Where(x => x.Id == id).FirstOrDefault();
            if (design != null)
                return design;

            var productdef = ProductDefinitions.Where(x => x.Id == id).FirstOrDefault();
            if (productdef != null)
                return productdef;

            var designbackground = DesignBackgrounds.Where(x => x.Id == id).FirstOrDefault();
            if (designbackground != null)
                return designbackground;

            foreach (var productInsert in DesignProductInserts)
            {
                if (productInsert.Id == id)
                    return productInsert;
            }

            foreach (var conn in Connections)
            {
                if (conn.Id == id)
                    return conn;
            }

            foreach (var room in DesignRooms)
            {
                if (room.Id == id)
                    return room;
            }

            if (Properties != null)
                if (Properties.Id == id)
                    return Properties;

            return null;
        }       

        /// <summary>
        /// One string per room in DesignRooms order, formatted as name, a dot, then the design id.
        /// A room named Kitchen in design 6f1c… gives "Kitchen.6f1c…"; string.Format writes a null
        /// name as empty, giving ".6f1c…".
        /// </summary>
        public List<string> GetRoomNameGuidConcatenated()
        {
            var roomNameGuids = new List<string>();

            foreach (var room in DesignRooms)
            {
                roomNameGuids.Add(string.Format("{0}.{1}", room.Name, room.DesignId));
            }

            return roomNameGuids;
        }

        /// <summary>
        /// Except yields a distinct set difference, so this returns each id found in the second
        /// list but not in the first, with duplicates collapsed.
        /// </summary>
        public static List<Guid> FindCloudAddedConnections(List<ToConnectionInfo> originals, List<ToConnectionInfo> cloudProductLocations)
        {
            var cloudIds = cloudProductLocations.Select(x => x.Id);
            var originalIds = originals.Select(x => x.Id);

            return cloudIds.Except(originalIds).ToList();
        }

        /// <summary>
        /// The mirror of the previous method: ids in the first list that no longer appear in the
        /// second, again distinct.
        /// </summary>
        public static List<Guid> FindCloudDeletedConnections(List<ToConnectionInfo> originals, List<ToConnectionInfo> cloudProductLocations)
        {
            var cloudIds = cloudProductLocations.Select(x => x.Id);
            var originalIds = originals.Select(x => x.Id);

            return originalIds.Except(cloudIds).ToList();
        }

        /// <summary>
        /// Only ids present in both lists are compared; ids found in just one list are never
        /// reported here. Both objects are serialized with Json.NET and compared ignoring case, so
        /// any differing serialized field marks the id as changed, but a difference only in letter
        /// case does not.
        /// </summary>
        public static List<Guid> FindCloudChangedConnections(List<ToConnectionInfo> originals, List<ToConnectionInfo> cloudProductLocations)
        {
            var changedIds = new List<Guid>();
            foreach (var fileNode in originals)
            {
                // When the second list holds the same id twice, only its first entry is compared.
                var cloudInfo = cloudProductLocations.Where(x => x.Id == fileNode.Id).FirstOrDefault();
                if (cloudInfo != null)
                {
                    var cloudInfoJson = JsonConvert.SerializeObject(cloudInfo);
                    var fileNodeJson = JsonConvert.SerializeObject(fileNode);

                    if (string.Equals(cloudInfoJson, fileNodeJson, StringComparison.OrdinalIgnoreCase) == false)
                    {
                        changedIds.Add(fileNode.Id);
                    }
                }
            }

            return changedIds;
        }

        /// <summary>
        /// Filters this project to only include the requested ids
        /// </summary>
        /// <returns></returns>
        public ProjectInfo FilterResponse(IEnumerable<Guid> ids)
        {
            //Filters the response to mirror the request.
            var response = new ProjectInfo();

            // Properties is copied only when its own id is among the requested ids; otherwise the
            // response keeps null.
            if(Properties != null)
            {
                if (ids.Contains(Properties.Id))
                    response.Properties = Properties;
            }

            // The response's lists are new, but their elements are the same objects as in this
            // instance, not copies.
            response.Designs = Designs.Where(x => ids.Contains(x.Id)).ToList();
            response.ProductDefinitions = ProductDefinitions.Where(x => ids.Contains(x.Id)).ToList();
            response.DesignBackgrounds = DesignBackgrounds.Where(x => ids.Contains(x.Id)).ToList();

            // Drawables is keyed separately from entity ids: this first pass keeps, for each key,
            // only the entities whose Guid was requested, and skips keys that end up empty.
            foreach (var designId in Drawables.Keys)
            {
                var toAddDrawables = Drawables[designId].Where(x => ids.Contains(x.Guid)).ToList();
                if (toAddDrawables.Any())
                    response.Drawables[designId] = toAddDrawables;
            }

            // Runs after the per-entity pass, so when a key itself is requested its whole list
            // replaces the filtered one; that list object is shared with this instance.
            foreach (var drawables in Drawables.Where(x => ids.Contains(x.Key)))
                response.Drawables[drawables.Key] = drawables.Value;

            response.Connections = Connections.Where(x => ids.Contains(x.Id)).ToList();
            response.DesignProductInserts = DesignProductInserts.Where(x => ids.Contains(x.Id)).ToList();
            response.DesignRooms = DesignRooms.Where(x => ids.Contains(x.Id)).ToList();

            return response;
        }

        public List<BaseMergeResult> MergeInfos(ProjectInfo last, ProjectInfo fileData)
        {
            var results = new List<BaseMergeResult>();

            // Runs when file data has properties and either the previous snapshot or this instance
            // does. With no previous properties, before falls back to the file's properties, so
            // before and after are the same object.
            if((last.Properties != null || Properties != null) && fileData.Properties != null)
            {
                var before = last.Properties ?? fileData.Properties;
                var after = fileData.Properties;
                var ignores = GetIgnoredPaths(after);
                var result = MergeJSON.AutoMergeToFileNested(after.Id, before, after, Properties, ignores);
                fileData.Properties = ((ProjectPropertyInfo)result.Result);
                results.Add(result);
            }

            //This seems to be faster than generic merging json for entire file
            foreach (var design in Designs.ToArray())
            {
                // before can be null when the previous snapshot lacks this design; it is still
                // passed to the merge.
                var before = last.Designs.Where(x => x.Id == design.Id).FirstOrDefault();
                var after = fileData.Designs.Where(x => x.Id == design.Id).FirstOrDefault();
                // Entries missing from the file data are skipped and produce no merge result.
                if(after != null)
                {
                    var result = MergeJSON.AutoMergeToFileNested(design.Id, before, after, design);

                    // Remove then Add moves the merged entry to the end of the file's list, so
                    // list order changes after each merge.
                    if (fileData.Designs.Remove(fileData.Designs.Where(x => x.Id == design.Id).FirstOrDefault()))
                    {
                        fileData.Designs.Add((DesignInfo)result.Result);
                    }

                    results.Add(result);
                }
            }

            foreach (var img in DesignBackgrounds.ToArray())
            {
                var beforeProd = last.DesignBackgrounds.Where(x => x.Id == img.Id).FirstOrDefault();
                var prod = fileData.DesignBackgrounds.Where(x => x.Id == img.Id).FirstOrDefault();
                if(prod != null)
                {
                    // Backgrounds get logical stops from GetLogicalStops but no ignore list, since
                    // null is passed in that position.
                    var result = MergeJSON.AutoMergeToFileNested(img.Id, beforeProd, prod, img, null, GetLogicalStops(img));
                    if (fileData.DesignBackgrounds.Remove(fileData.DesignBackgrounds.Where(x => x.Id == img.Id).FirstOrDefault()))
                    {
                        fileData.DesignBackgrounds.Add((DesignDrawingInfo)result.Result);
                    }

                    results.Add(result);
                }
            }

            foreach (var prodDef in ProductDefinitions.ToArray())
            {
                var Id = prodDef.Id;
                var before = last.ProductDefinitions.Where(x => x.Id == Id).FirstOrDefault();
                var after = fileData.ProductDefinitions.Where(x => x.Id == Id).FirstOrDefault();

                if(after != null)
                { 
                    // Product definitions and product inserts get both an ignore list and logical
                    // stops, each chosen by runtime type.
                    var result = MergeJSON.AutoMergeToFileNested(Id, before, after, prodDef, GetIgnoredPaths(after), GetLogicalStops(prodDef));
                    if (fileData.ProductDefinitions.Remove(fileData.ProductDefinitions.Where(x => x.Id == Id).FirstOrDefault()))
                    {
                        fileData.ProductDefinitions.Add((ProductDefinitionInfo)result.Result);
                    }

                    results.Add(result);
                }
            }

            foreach (var prod in DesignProductInserts.ToArray())
            {
                var Id = prod.Id;
                var beforeProd = last.DesignProductInserts.Where(x => x.Id == Id).FirstOrDefault();
                var prodLocInfo = fileData.DesignProductInserts.Where(x => x.Id == Id).FirstOrDefault();

                if(prodLocInfo != null)
                { 
                    var result = MergeJSON.AutoMergeToFileNested(Id, beforeProd, prodLocInfo, prod, GetIgnoredPaths(prodLocInfo), GetLogicalStops(prod));
                    if (fileData.DesignProductInserts.Remove(fileData.DesignProductInserts.Where(x => x.Id == Id).FirstOrDefault()))
                    {
                        fileData.DesignProductInserts.Add((ProductLocationInfo)result.Result);
                    }

                    results.Add(result);
                }
            }

            // Rooms are grouped by DesignId and matched on both Id and DesignId, so the same room
            // id under two designs is merged as two separate entries.
            var roomsGroupedByDesign = DesignRooms.GroupBy(x => x.DesignId);
            foreach (var design in roomsGroupedByDesign)
            {
                foreach (var room in design)
                {
                    var Id = room.Id;
                    var before = last.DesignRooms.Where(x => x.Id == Id && x.DesignId == design.Key).FirstOrDefault();
                    var after = fileData.DesignRooms.Where(x => x.Id == Id && x.DesignId == design.Key).FirstOrDefault();

                    if (after != null)
                    {
                        // GetLogicalStops returns null for RoomInfo, so rooms merge with neither
                        // ignores nor stops.
                        var result = MergeJSON.AutoMergeToFileNested(Id, before, after, room, null, GetLogicalStops(room));
                        if (fileData.DesignRooms.Remove(fileData.DesignRooms.Where(x => x.Id == Id && x.DesignId == design.Key).FirstOrDefault()))
                        {
                            fileData.DesignRooms.Add((RoomInfo)result.Result);
                        }

                        results.Add(result);
                    }
                }
            }

            // The file's connection list is modified inside this loop, which is safe only while
            // fileData is a different instance from this one.
            foreach (var conn in Connections)
            {
                var Id = conn.Id;
                var before = last.Connections.Where(x => x.Id == Id).FirstOrDefault();
                var after = fileData.Connections.Where(x => x.Id == Id).FirstOrDefault();

                if (after != null)
                { 
                    var result = MergeJSON.AutoMergeToFileNested(Id, before, after, conn, null, GetLogicalStops(conn));
                    if (fileData.Connections.Remove(fileData.Connections.Where(x => x.Id == Id).FirstOrDefault()))
                    {
                        fileData.Connections.Add((ToConnectionInfo)result.Result);
                    }

                    results.Add(result);
                }
            }

            return results;
        }

        /// <summary>
        /// Looks for the result's id in a fixed order (designs, backgrounds, product definitions,
        /// product inserts, rooms, connections), applies the merge to the first hit, and returns
        /// true. Properties are never checked, so a result carrying the properties id returns false
        /// and changes nothing. The updated entry moves to the end of its list.
        /// </summary>
        public bool ApplyConflictResolution(BaseMergeResult mergeResult)
        {
            var design = Designs.Where(x => x.Id == mergeResult.Id).FirstOrDefault();
            if (design != null)
            {
                var res = MergeJSON.AutoMerge(mergeResult, design);
                if (Designs.Remove(Designs.Where(x => x.Id == mergeResult.Id).FirstOrDefault()))
                {
                    Designs.Add(res);
                }
                return true;
            }

            var designBackground = DesignBackgrounds.Where(x => x.Id == mergeResult.Id).FirstOrDefault();
            if(designBackground != null)
            {
                var res = MergeJSON.AutoMerge(mergeResult, designBackground);
                if (DesignBackgrounds.Remove(DesignBackgrounds.Where(x => x.Id == mergeResult.Id).FirstOrDefault()))
                {
                    DesignBackgrounds.Add(res);
                }
                return true;
            }

            var prod = ProductDefinitions.Where(x => x.Id == mergeResult.Id).FirstOrDefault();
            if (prod != null)
            {
                var res = MergeJSON.AutoMerge(mergeResult, prod);
                if (ProductDefinitions.Remove(ProductDefinitions.Where(x => x.Id == mergeResult.Id).FirstOrDefault()))
                {
                    ProductDefinitions.Add(res);
                }
                return true;
            }

            var prodinfo = DesignProductInserts.Where(x => x.Id == mergeResult.Id).FirstOrDefault();
            if (prodinfo != null)
            {
                var res = MergeJSON.AutoMerge(mergeResult, prodinfo);
                if (DesignProductInserts.Remove(DesignProductInserts.Where(x => x.Id == mergeResult.Id).FirstOrDefault()))
                {
                    DesignProductInserts.Add(res);
                }                

                return true;
            }

            // Rooms are matched on Id alone here, so with duplicate room ids across designs only
            // the first room in the list is updated.
            var room = DesignRooms.Where(x => x.Id == mergeResult.Id).FirstOrDefault();
            if (room != null)
            {
                var res = MergeJSON.AutoMerge(mergeResult, room);
                if (DesignRooms.Remove(DesignRooms.Where(x => x.Id == mergeResult.Id).FirstOrDefault()))
                {
                    DesignRooms.Add(res);
                }
                return true;
            }

            var conn = Connections.Where(x => x.Id == mergeResult.Id).FirstOrDefault();
            if (conn != null)
            {
                var res = MergeJSON.AutoMerge(mergeResult, conn);
                if (Connections.Remove(Connections.Where(x => x.Id == mergeResult.Id).FirstOrDefault()))
                {
                    Connections.Add(res);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Field paths passed to the merge as ignores, picked by runtime type; the is checks also
        /// match subclasses. A dotted path such as "Orientation.IsIdentity" names a nested member.
        /// Any other type gets null.
        /// </summary>
        static List<string> GetIgnoredPaths(object obj)
        {
            if (obj is ProductDefinitionInfo)
            {
                return new List<string>() { "Model2DText" };
            }

            if(obj is DesignDrawingInfo)
            {
                return new List<string>() { "Filename", "Image" };
            }

            if(obj is ProductLocationInfo)
            {
                return new List<string>() { "Scans", "Orientation.IsIdentity"};
            }

            return null;
        }

        /// <summary>
        /// Property names passed to the merge as logical stops, picked by runtime type. RoomInfo
        /// returns null explicitly, which is the same result as the fallback.
        /// </summary>
        public static string[] GetLogicalStops(object creationDTO)
        {
            if (creationDTO is ProductDefinitionInfo)
            {
                return new string[] { "Model2DText", "Symbol" };
            }

            if (creationDTO is ProductLocationInfo)
            {
                return new string[] { "Position", "Orientation" };
            }

            if (creationDTO is ToConnectionInfo)
            {
                return new string[] { "StartCapText", "EndCapText", "StartSpline", "EndSpline" };
            }

            if (creationDTO is RoomInfo)
            {
                return null;
            }

            if (creationDTO is DesignDrawingInfo)
            {
                return new string[] { "Size", "Position" };
            }

            return null;
        }

        //For auto column resizer, to fix column for model name change
        public static Dictionary<Guid, Vector3> FindProductLocationMoves(ProjectInfo before, ProjectInfo now)
        {
            var bProds = before.DesignProductInserts;
            var nProds = now.DesignProductInserts;

            Dictionary<Guid, Vector3> movedProds = new Dictionary<Guid, Vector3>();

            foreach (var prod in nProds)
            {
                var bProd = bProds.Where(x => x.Id == prod.Id).FirstOrDefault();
                if(bProd != null)
                {
                    // Subtraction order matters: the value is how far the insert moved from its
                    // earlier position.
                    var dif = prod.Position - bProd.Position;
                    //Allow for floating point
                    if(Math.Abs(dif.X) > 0.01 || Math.Abs(dif.Y) > 0.01)
                    {
                        movedProds[prod.Id] = dif;
                    }
                }
            }

            return movedProds;
        }

        //For auto column resizer, to add a column for new rows
        public static List<Guid> AddedProductLocation(ProjectInfo before, ProjectInfo now)
        {
            var bProds = before.DesignProductInserts;
            var nProds = now.DesignProductInserts;

            if(bProds != null && nProds != null)
            {
                // Ids in now but not in before, distinct, in the order they first appear in now.
                var added = nProds.Select(x => x.Id).ToList().Except(bProds.Select(x => x.Id)).ToList();
                return added;
            }

            // Null, not an empty list, when either snapshot has no insert list; callers must check
            // for null.
            return null;
        }

        //For auto column resizer, to remove a column for deleted rows
        public static Dictionary<Guid, List<Vector3>> RemovedProductLocations(ProjectInfo before, ProjectInfo now)
        {
            var bProds = before.DesignProductInserts;
            var nProds = now.DesignProductInserts;

            if (bProds != null && nProds != null)
            {
                var removedIds = bProds.Select(x => x.Id).ToList().Except(nProds.Select(x => x.Id).ToList());

                // Reads positions from the before snapshot, since removed inserts no longer exist
                // in now; an id listed twice in before contributes both positions.
                var removed = bProds.Where(x => removedIds.Contains(x.Id)).ToList();

                var removedByDesign = new Dictionary<Guid, List<Vector3>>();
                foreach (var prod in removed)
                {
                    if (removedByDesign.ContainsKey(prod.DesignId))
                    {
                        removedByDesign[prod.DesignId].Add(prod.Position);
                    }
                    else
                    {
                        removedByDesign[prod.DesignId] = new List<Vector3>() { prod.Position };
                    }
                }

                return removedByDesign;
            }

            return null;
        }

        /// <summary>
        /// Gets whether more product definitions in this file have symbol text than not.
        /// </summary>
        /// <returns></returns>
        public bool ControlSymbolsHaveText()
        {
            // Counts definitions whose Model2DText is non-null with Length above zero against all
            // others. A tie or an empty list yields false, since 0 > 0 is false; two with text and
            // one without yields true.
            var haveText = 0;
            var noText = 0;

            foreach (var prod in ProductDefinitions)
            {
                if (prod.Model2DText != null && prod.Model2DText.Length > 0)
                    haveText++;
                else
                    noText++;
            }

            return haveText > noText;
        }
    }
}
