/*
 * Keeps named lists of drawing entities for partial export, each entry pairing a drawing ID with a
 * product insert in it. Lists are created, renamed, filled and emptied here; each successful
 * change marks the shared project dirty, and most also raise PartialExportUIUpdate with a short
 * status message. GetProductCountFromList turns a list into one ProductCount per product ID by
 * resolving each entry through the project's drawing data, and GetGroupingForExport groups those
 * counts by design, room, phase or product. The static meta-info methods register the Lookup field
 * with a protobuf RuntimeTypeModel so the lists can be saved and loaded.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Project
{
    public class PartialXMLExportManager
    {
        /// <summary>
        /// DefineMetaInfo takes a version argument but always applies MetaInfoVersion1, whatever
        /// this value is.
        /// </summary>
        public static int CurrentProtoVersion = 1;
        public static string SaveFileName= "CustomExportLists.bin";

        /// <summary>
        /// Maps list name to its entries; the HashSet keeps one copy of equal entries, and the
        /// removals below build a new DrawingEntity, so they rely on DrawingEntity's equality to
        /// find the stored one.
        /// </summary>
        private Dictionary<string, HashSet<DrawingEntity>> Lookup = new Dictionary<string, HashSet<DrawingEntity>>();

        public bool AddNewList(string name)
        {
            // Only this method and GetNextName trim; the other methods match keys exactly, so
            // callers must pass the trimmed name.
            name = name.Trim();
            if(!Lookup.ContainsKey(name))
            {
                Lookup.Add(name, new HashSet<DrawingEntity>());
                UpdateStatus("Added List");
                IXRARIX.Project.Project.Instance.IsDirty = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Suffixes the trimmed root with the first free number, e.g. with "List" and "List 1"
        /// taken, the loop stops at i = 2 and returns "List 2"; it does not create the list.
        /// </summary>
        public string GetNextName(string root)
        {
            string name = root.Trim();
            if (!Lookup.ContainsKey(name)) return name;
            var i = 1;
            for (; Lookup.ContainsKey($"{name} {i}"); i++)
            {
                
            }
            return $"{name} {i}";
        }

        public bool DeleteList(string name)
        {
            if(Lookup.ContainsKey(name))
            {
                Lookup.Remove(name);
                IXRARIX.Project.Project.Instance.IsDirty = true;
                UpdateStatus("Removed List");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the same HashSet to the new key, so the entries are kept; it fails when oldName is
        /// missing or newName is already used, including renaming a list to its own name, and
        /// raises no status event.
        /// </summary>
        public bool RenameList(string oldName, string newName)
        {
            if (Lookup.ContainsKey(oldName) && !Lookup.ContainsKey(newName))
            {
                Lookup[newName] = Lookup[oldName];
                IXRARIX.Project.Project.Instance.IsDirty = true;
                Lookup.Remove(oldName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true and marks the project dirty even when the entry was already in the list,
        /// since the HashSet.Add result is not checked.
        /// </summary>
        public bool AddToList(string key, int drawingID, ProductInsert item)
        {
            if(Lookup.ContainsKey(key))
            {
                Lookup[key].Add(new DrawingEntity(drawingID, item));
                IXRARIX.Project.Project.Instance.IsDirty = true;
                UpdateStatus("Added to List");
                return true;
            }
            return false;
        }

        /// <summary>
        /// items must not be null, as the loop enumerates it; an empty items list still returns
        /// true and marks the project dirty.
        /// </summary>
        public bool AddToList(string key, int drawingID, IList<ProductInsert> items)
        {
            if (Lookup.ContainsKey(key))
            {
                foreach(var item in items)
                    Lookup[key].Add(new DrawingEntity(drawingID, item));
                IXRARIX.Project.Project.Instance.IsDirty = true;
                UpdateStatus("Added to List");
                return true;
            }
            return false;
        }

        /// <summary>
        /// raiseUpdate false lets a caller removing many entries suppress the per-entry status
        /// event; the result is true whenever the list exists, even if the entry was not in it.
        /// </summary>
        public bool RemoveFromList(string key, DrawingEntity dwgEnt, bool raiseUpdate = true)
        {
            if (Lookup.ContainsKey(key))
            {
                Lookup[key].Remove(dwgEnt);
                if(raiseUpdate)
                    UpdateStatus("Removed From List");
                IXRARIX.Project.Project.Instance.IsDirty = true;
                return true;
            }
            return false;
        }

        public bool RemoveFromList(string key, int drawingID, ProductInsert item)
        {
            if (Lookup.ContainsKey(key))
            {
                Lookup[key].Remove(new DrawingEntity(drawingID, item));
                UpdateStatus("Removed From List");
                IXRARIX.Project.Project.Instance.IsDirty = true;
                return true;
            }
            return false;
        }

        public bool RemoveFromList(string key, int drawingID, IList<ProductInsert> items)
        {
            if (Lookup.ContainsKey(key))
            {
                foreach (var item in items)
                    Lookup[key].Remove(new DrawingEntity(drawingID, item));
                IXRARIX.Project.Project.Instance.IsDirty = true;
                UpdateStatus("Removed From List");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the list's entries in drawingID whose entity is one of the products with the
        /// given product ID in that drawing; an unknown key or a drawing with no entity manager
        /// adds nothing.
        /// </summary>
        public List<DrawingEntity> GetMatchingProducts(string key, int drawingID, int productID)
        {
            List<DrawingEntity> list = new List<DrawingEntity>();
            if (Lookup.ContainsKey(key))
            {
                foreach (var item in Lookup[key])
                {
                    if(item.DrawingID == drawingID)
                    {
                        var entMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(drawingID);
                        if(entMgr != null)
                        {
                            var prod = entMgr.GetProductsByProductID(productID);
                            foreach (var product in prod)
                                if (product.ID == item.EntityID)
                                    list.Add(item);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Groups entries by drawing so each drawing's data and room list are fetched once, then
        /// adds each entry that still resolves to a ProductInsert to the count for its product ID.
        /// E.g. three inserts of product 7 spread over drawings 1 and 2 give one ProductCount with
        /// Quantity 3 and three DrawEnts; entries whose drawing or entity can no longer be found
        /// are skipped.
        /// </summary>
        public List<ProductCount> GetProductCountFromList(string key)
        {
            Dictionary<int, ProductCount> productCounts = new Dictionary<int, ProductCount>();
            if (Lookup.ContainsKey(key) && Lookup[key] != null)
            {
                foreach (var drawingGrouping in Lookup[key].GroupBy(x => x.DrawingID))
                {
                    var drawing = IXRARIX.Project.Project.Instance.GetDrawingData(drawingGrouping.Key);
                    if(drawing != null)
                    {
                        var roomList = drawing.EntMgr.GetProductRoomList();
                        foreach (var item in drawingGrouping)
                        {
                            var prod = drawing.EntMgr.GetEntity(item.EntityID) as ProductInsert;
                            if(prod != null)
                            {
                                if (productCounts.ContainsKey(prod.ProductID))
                                {
                                    productCounts[prod.ProductID].Quantity += 1;
                                    productCounts[prod.ProductID].AddDesign(drawing);
                                    if (roomList.ContainsKey(prod.ID))
                                        productCounts[prod.ProductID].AddRoom(roomList[prod.ID]);
                                    productCounts[prod.ProductID].DrawEnts.Add(new DrawingEntity(drawing.ID, prod));
                                }
                                else
                                {
                                    // The first entry for a product creates its count at quantity
                                    // 1, using the product definition from the project's
                                    // ProductSchedule.
                                    ProductCount newCount = new ProductCount(IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(prod.ProductID), 1);
                                    newCount.AddDesign(drawing);
                                    productCounts[prod.ProductID] = newCount;
                                    if (roomList.ContainsKey(prod.ID))
                                        productCounts[prod.ProductID].AddRoom(roomList[prod.ID]);
                                    newCount.DrawEnts.Add(new DrawingEntity(drawing.ID, prod));
                                }
                            }
                        }
                    }
                }
            }
            // Counts come back in dictionary enumeration order, not sorted.
            return productCounts.Values.ToList();
        }

        /// <summary>
        /// Returns a snapshot array of the names, so later list changes do not alter it.
        /// </summary>
        public string[] GetListNames()
        {
            return Lookup.Keys.ToArray();
        }

        public IEnumerable<IGrouping<string, ProductCount>> GetGroupingForExport(string key, ProductManager.SortingType grouping)
        {
            return GetGroupingForExport(GetProductCountFromList(key), grouping);
        }

        /// <summary>
        /// Group keys are the name strings each ProductCount exposes, so only counts with exactly
        /// the same string fall into one group; ByProduct and any unlisted sorting value group by
        /// product ID text. GroupBy is deferred and runs when the result is enumerated.
        /// </summary>
        public IEnumerable<IGrouping<string, ProductCount>> GetGroupingForExport(List<ProductCount> items, ProductManager.SortingType grouping)
        {
            switch (grouping)
            {
                case ProductManager.SortingType.ByDesign: return items.GroupBy(x => x.DesignNames);
                case ProductManager.SortingType.ByRoom: return items.GroupBy(x => x.RoomNames);
                case ProductManager.SortingType.ByPhase: return items.GroupBy(x => x.PhaseNames);
                case ProductManager.SortingType.ByProduct:
                default:
                    return items.GroupBy(x => x.ProductID.ToString());
            }
        }

        #region UI Communication
        public event PartialExportUpdated PartialExportUIUpdate;
        public delegate void PartialExportUpdated(string msg);
        /// <summary>
        /// Virtual so a subclass can handle status messages itself; nothing happens when no handler
        /// is attached.
        /// </summary>
        protected virtual void UpdateStatus(string msg)
        {
            if (PartialExportUIUpdate != null)
                PartialExportUIUpdate(msg);
        }
        #endregion

        #region ProtoBuf Meta Data
        /// <summary>
        /// A null model falls back to protobuf's RuntimeTypeModel.Default, and the same model is
        /// returned after registration.
        /// </summary>
        public static RuntimeTypeModel DefineMetaInfo(RuntimeTypeModel model, int version)
        {
            if (model == null)
                model = RuntimeTypeModel.Default;
            model = MetaInfoVersion1(model);

            return model;
        }

        /// <summary>
        /// DrawingEntity is registered first because Lookup's values hold DrawingEntity instances;
        /// the IsDefined guards make repeated calls on the same model do nothing.
        /// </summary>
        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            if (!model.IsDefined(typeof(DrawingEntity)))
                EntityManager.EntityManager.DefineEntityMetaInfo(model, EntityManager.EntityManager.CurrentVersion);

            if (!model.IsDefined(typeof(PartialXMLExportManager)))
            {
                // Passing false turns off protobuf's default member discovery, so only the Lookup
                // member added as field 1 is serialized; changing that number would stop older
                // saved files from loading their lists.
                var partMeta = model.Add(typeof(PartialXMLExportManager), false);
                partMeta.Add(1, "Lookup");
                partMeta.SetCallbacks(null, null, null, "OnDeserialized");
            }
            return model;
        }
        #endregion
    }
}
