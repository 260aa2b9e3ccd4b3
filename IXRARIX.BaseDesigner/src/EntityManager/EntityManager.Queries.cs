/*
 * Attaches text attributes (labels such as PID, switch, tag, wattage, address, catalog, zone) to
 * product inserts, and answers queries over the manager's entity dictionaries for selection, type
 * lookup, block usage, room contents and image frames. Each label has a list overload that loops
 * over inserts and a single-insert overload that works out the text, mostly from the
 * Project.Project.Instance singleton, and hands it to AddAttribue, which creates or updates the
 * attribute, its visibility, text height and placement. The query methods read the products,
 * wires, rooms, background, blocks and productBlocks collections. GetEntities applies selection
 * filters in order and drops entities on locked layers. GetRoomProducts caches its result per room
 * in RoomProductsLookup.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using IXRARIX.Project;
using System.Threading.Tasks;

namespace IXRARIX.BaseDesigner.EntityManager
{
    using Project = IXRARIX.Project;
    public partial class EntityManager
    {
        public List<Entity> AddPIDLable(IList<ProductInsert> inserts)
        {
            var list = new List<Entity>();
            // hiddenIDs is a deferred LINQ query, so each Contains call below enumerates the
            // schedule items again. Inserts whose product is marked Hidden get no PID label and
            // are left out of the returned list.
            var hiddenIDs = Project.Project.Instance.ProductSchedule.Items.Where(x => x.Hidden).Select(p => p.ID);
            foreach (var insert in inserts)
            {
                if (!hiddenIDs.Contains(insert.ProductID))
                {
                    list.Add(AddPIDLabel(insert));
                }
            }

            return list;
        }

        public Entity AddPIDLabel(ProductInsert insert)
        {
            // The PID text is looked up by this designer's ParentDesignerID together with the
            // insert's own ID, not its product ID.
            var id = Project.Project.Instance.DisplayIDManager.GetIDString(ParentDesignerID, insert.ID);
            AddAttribue(ref insert, "PID", id, ShowPID);
            return insert;
        }

        public List<Entity> AddSwitchLabel(IList<ProductInsert> inserts)
        {
            var list = new List<Entity>();
            foreach (var insert in inserts)
            {
                list.Add(AddSwitchLabel(insert));
            }

            return list;
        }
        public Entity AddSwitchLabel(ProductInsert insert)
        {
            // An empty switch text removes an existing Switch attribute. Passing it to AddAttribue
            // would not work, because empty values keep the old text.
            var id = Project.Project.Instance.SwitchSchedule.GetLocationSwitchSchedule(ParentDesignerID, insert.ID);
            if (!string.IsNullOrEmpty(id))
            {
                AddAttribue(ref insert, "Switch", id, ShowSwitchLabels);
            }
            else if (insert.Attributes.ContainsKey("Switch"))
            {
                insert.Attributes.Remove("Switch");
            }

            // SwitchZone is never created here. An existing one only follows ShowSwitchLabels and
            // is re-placed unless the user has dragged it.
            if (insert.Attributes.ContainsKey("SwitchZone"))
            {
                insert.Attributes["SwitchZone"].Visible = ShowSwitchLabels;
                if (!insert.Attributes["SwitchZone"].UserMoved)
                    insert.ResetAttributeLocation(insert.Attributes["SwitchZone"].Alignment, SensorPatternMgr.GetProductBlockDef(insert.ProductID));
            }

            return insert;
        }

        public List<Entity> AddTag(IList<ProductInsert> inserts)
        {
            var list = new List<Entity>();
            foreach (var insert in inserts)
            {
                list.Add(AddTag(insert));
            }

            return list;
        }

        public Entity AddTag(ProductInsert insert)
        {
            // The tag text is the insert's Name.
            AddAttribue(ref insert, "Tag", insert.Name, ShowProductTags);
            return insert;
        }

        public List<Entity> AddWattage(IList<ProductInsert> inserts)
        {
            // Dictionary.Add throws if GetAllLuminaires yields the same product ID twice.
            Dictionary<int, double> lookup = new Dictionary<int, double>();
            foreach (var product in Project.Project.Instance.ProductSchedule.GetAllLuminaires())
            {

                lookup.Add(product.ID, product.Wattage);
            }

            var list = new List<Entity>();
            // Only inserts whose product is a luminaire are labelled, so the returned list can be
            // shorter than the input.
            foreach (var insert in inserts.Where(l => lookup.ContainsKey(l.ProductID)))
            {

                list.Add(AddWattage(insert, lookup[insert.ProductID]));
            }

            return list;
        }
        public Entity AddWattage(ProductInsert insert, double watts)
        {
            // The number uses default formatting, so 40 becomes "40W" and 12.5 becomes "12.5W"
            // (decimal separator per current culture).
            AddAttribue(ref insert, "Wattage", $"{watts}W", ShowLuminaireWattage);
            return insert;
        }

        public List<Entity> AddDeviceAddress(IList<ProductInsert> inserts)
        {
            var list = new List<Entity>();
            foreach (var insert in inserts)
            {
                list.Add(AddDeviceAddress(insert));
            }

            return list;
        }

        public Entity AddDeviceAddress(ProductInsert insert)
        {
            // GetAddressDisplayString is called with false; its result is the attribute text.
            AddAttribue(ref insert, "Address", insert.GetAddressDisplayString(false), ShowDeviceAddress);

            return insert;
        }

        public List<Entity> AddLoad(IList<ProductInsert> inserts)
        {
            var list = new List<Entity>();
            foreach (var insert in inserts)
            {
                list.Add(AddLoad(insert));
            }

            return list;
        }

        public Entity AddLoad(ProductInsert insert)
        {
            // A null value leaves an existing RelayLoad attribute's text alone. A new one is added
            // only when ShowLoadLabels is on, and it starts hidden because its text is empty.
            AddAttribue(ref insert, "RelayLoad", null, ShowLoadLabels);

            return insert;
        }

        /// <summary>
        /// Placement comes from the user's DefaultAttributePositions for attributeName, or Top when there
        /// is none. Passing an empty or null value keeps an existing attribute's text. An attribute
        /// is only shown when it is visible and its text is non-empty.
        /// </summary>
        public void AddAttribue(ref ProductInsert insert, string attributeName, string value, bool visible = true)
        {
            // The position starts as Top and is replaced only when the user settings hold an entry
            // for this attribute name.
            var pos = BlockAttribute.Position.Top;
            if (Project.Project.Instance.settings.User.DefaultAttributePositions != null && Project.Project.Instance.settings.User.DefaultAttributePositions.ContainsKey(attributeName))
            {
                pos = Project.Project.Instance.settings.User.DefaultAttributePositions[attributeName];
            }

            // Existing attribute: re-align, refresh text, visibility, height and location, then
            // return without adding a second copy.
            if (insert.Attributes.ContainsKey(attributeName))
            {
                if (insert.Attributes[attributeName].Alignment != pos)
                {
                    // Alignment changes only when the configured position differs. The location is
                    // reset here only for attributes the user has not moved.
                    insert.Attributes[attributeName].ChangeAlignment(pos);
                    if (!insert.Attributes[attributeName].UserMoved)
                        insert.ResetAttributeLocation(pos, SensorPatternMgr.GetProductBlockDef(insert.ProductID));
                }
                // The value is written only when it is non-empty and different, so an empty or
                // null value never clears existing text.
                if (!string.IsNullOrEmpty(value) && insert.Attributes[attributeName].Value != value)
                {
                    insert.Attributes[attributeName].Value = value;
                }
                // Visibility is assigned first and then narrowed. For example, visible=true with
                // Value "" ends hidden, while visible=false stays hidden whatever the text.
                insert.Attributes[attributeName].Visible = visible;
                if (insert.Attributes[attributeName].Visible)
                    insert.Attributes[attributeName].Visible = !string.IsNullOrEmpty(insert.Attributes[attributeName].Value);
                // The text height is re-applied on every call, so a changed ProductLabelHeight
                // reaches labels that already exist.
                insert.Attributes[attributeName].TextHeight = this.ProductLabelHeight;
                insert.ResetAttributeLocation(pos, SensorPatternMgr.GetProductBlockDef(insert.ProductID));
                return;
            }
            //new attribute
            if (visible)
            {
                var prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                float height = ProductLabelHeight;
                var attribute = insert.AddAttribute(attributeName, value, height, pos);
                attribute.ChangeAlignment(pos);
                attribute.Visible = visible;
                if (attribute.Visible)
                    attribute.Visible = !string.IsNullOrEmpty(value);
                // The location is recomputed against the product's block definition after the new
                // attribute's alignment is set.
                insert.ResetAttributeLocation(pos, SensorPatternMgr.GetProductBlockDef(insert.ProductID));
            }
        }

        public List<Entity> AddCatalogLabel(IList<ProductInsert> inserts)
        {
            var list = new List<Entity>();
            foreach (var insert in inserts)
            {
                list.Add(AddCatalogLabel(insert));
            }

            return list;
        }

        public Entity AddCatalogLabel(ProductInsert insert)
        {
            // When the product is not in the schedule, an empty catalog string is passed. That
            // keeps an existing Catalog attribute's text, and a newly added one starts hidden.
            var catalogNum = "";
            var product = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
            if (product != null)
            {
                catalogNum = product.Catalog;
            }

            AddAttribue(ref insert, "Catalog", catalogNum, ShowProductCatalog);

            return insert;
        }

        public List<Entity> AddLabel(IList<ProductInsert> inserts)
        {
            var list = new List<Entity>();
            foreach (var insert in inserts)
            {
                list.Add(AddLabel(insert));
            }

            return list;
        }

        public Entity AddLabel(ProductInsert insert)
        {
            // An insert whose product is missing from the schedule is returned unchanged, with no
            // Label attribute.
            var product = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
            if (product != null)
            {
                var label = product.Label ?? string.Empty;
                // With GoogleStyleUIds enabled, the display ID from DisplayIDManager replaces the
                // product's Label text.
                if (Project.Project.Instance.settings.User.GoogleStyleUIds)
                {
                    label = Project.Project.Instance.DisplayIDManager.GetIDGoogle(insert);
                }

                // Luminaires, and symbol groups that are not DC hubs, are always requested
                // visible, even when ShowProductLabels is off.
                AddAttribue(ref insert, "Label", label, ShowProductLabels || product.Type == Product.ObjectType.Luminaire || (product.IsSymbolGroup && !product.IsDCHub()));
            }

            return insert;
        }

        public List<Entity> AddZoneAttribute(IList<ProductInsert> inserts)
        {
            var list = new List<Entity>();
            foreach (var insert in inserts)
            {
                list.Add(AddZoneAttribute(insert));
            }

            return list;
        }

        public Entity AddZoneAttribute(ProductInsert insert)
        {
            // The zone label depends on both the designer ID and the insert.
            var zoneLabel = Project.Project.Instance.ZoneManager.GetZoneLabel(ParentDesignerID, insert);
            AddAttribue(ref insert, "Zone", zoneLabel, ShowProductZoneLabels);

            return insert;
        }

        /// <summary>
        /// IDs that match no filter, or that land on a locked layer, are skipped. The result keeps
        /// input order and can be shorter than ids.
        /// </summary>
        public Entity[] GetEntities(int[] ids, SelectionFilter[] filters, bool layerFilter = true)
        {
            var list = new List<Entity>();
            foreach (var id in ids)
            {
                Entity ent = GetEntities(id, filters, layerFilter);

                if (ent != null)
                {
                    list.Add(ent);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Filters are tried in array order and the first hit wins. With { Rooms, Products }, an ID
        /// present in both returns the room.
        /// </summary>
        public Entity GetEntities(int id, SelectionFilter[] filters, bool layerFilter = true)
        {
            Entity ent = null;

            foreach (var filter in filters)
            {
                if (filter == SelectionFilter.Products)
                {
                    if (products.TryGetValue(id, out var prod))
                    {
                        ent = prod;
                        break;
                    }
                }
                else if (filter == SelectionFilter.Connections)
                {
                    // TryGetValue resets ent to null on a miss, so a failed lookup never leaves an
                    // earlier value behind.
                    if (wires.TryGetValue(id, out ent))
                    {
                        break;
                    }
                }
                else if (filter == SelectionFilter.Rooms)
                {
                    if (rooms.TryGetValue(id, out var room))
                    {
                        ent = room;
                        break;
                    }
                }
                else if (filter == SelectionFilter.Background)
                {
                    // A Background hit that is an ImageFrame is returned only if Images is also
                    // among the filters. Otherwise ent becomes null and the loop stops, so later
                    // filters are not tried.
                    if (background.TryGetValue(id, out ent))
                    {
                        if (!filters.Contains(SelectionFilter.Images))
                        {
                            if (ent is ImageFrame)
                            {
                                ent = null;
                                break;
                            }
                        }

                        break;
                    }
                }
                else if (filter == SelectionFilter.Images)
                {
                    // Under Images alone, a background entity that is not an ImageFrame is
                    // discarded and the search goes on to the next filter.
                    if (background.TryGetValue(id, out ent))
                    {
                        if (ent is ImageFrame)
                        {
                            break;
                        }

                        ent = null;
                    }
                }
            }

            // With layerFilter on, entities on a Locked layer come back as null. An entity whose
            // layer is not found is still returned.
            if (ent != null && layerFilter)
            {
                var layer = Layers.GetLayer(ent.Layer);
                if (layer != null && layer.Mode == Layer.Modes.Locked)
                {
                    return null;
                }
            }

            return ent;
        }

        /// <summary>
        /// The match is on exact runtime type, so subclasses of Polyline are not included. Products
        /// are not searched.
        /// </summary>
        public List<Polyline> GetAllLines()
        {
            var list = new List<Polyline>();

            GetTypeFromEnts(BackgroundEntities, ref list);
            GetTypeFromEnts(wires.Values.ToArray(), ref list);
            GetTypeFromEnts(rooms.Values.ToArray(), ref list);

            return list;
        }

        public List<BlockDefinition> GetAllBlockDefs()
        {
            var list = new List<BlockDefinition>();

            // Definitions are collected from background entities, shared blocks and product
            // blocks, in that order.
            GetTypeFromEnts(background.Values.ToArray(), ref list);
            GetTypeFromEnts(blocks.Values.ToArray(), ref list);
            GetTypeFromEnts(productBlocks.Values.ToArray(), ref list);

            return list;
        }


        public List<ProductInsert> GetAllInsertsThatReferenceBlock(BlockDefinition blkdef)
        {
            // A null definition gives null rather than an empty list.
            if (blkdef != null)
            {
                List<ProductInsert> list = new List<ProductInsert>();
                foreach (var insert in Products)
                {
                    if (insert.BlockID == blkdef.ID)
                    {
                        list.Add(insert as ProductInsert);
                    }
                }
                return list;
            }

            return null;
        }

        //hand back TypeOf(T)
        public List<T> GetAllType<T>() where T : Entity
        {
            // Searches the same three sources as GetAllLines (background, wires, rooms) with an
            // exact-type match, so product inserts and subclasses of T are never returned.
            var list = new List<T>();

            GetTypeFromEnts(BackgroundEntities, ref list);
            GetTypeFromEnts(wires.Values.ToArray(), ref list);
            GetTypeFromEnts(rooms.Values.ToArray(), ref list);

            return list;
        }

        public static void GetTypeFromEnts<T>(IList<Entity> ents, ref List<T> lines) where T : Entity
        {
            foreach (var ent in ents)
            {
                // GetType() equality rather than "is" means a derived type does not count as T.
                if (ent.GetType() == typeof(T))
                {
                    lines.Add(ent as T);
                }
            }
        }

        public List<Layer> GetAllLayersFlattened()
        {
            // The layers are read from a deep copy of the layer manager, not from Layers itself.
            var layerMgrCopy = Layers.DeepCopy();
            return layerMgrCopy.GetAllLayers();
        }
        /// <summary>
        /// Maps block definitions to their inserts. Background BlockInserts are grouped under the
        /// definitions in blocks, and a definition with no inserts gets no key. Each product insert
        /// is then added under its BlockReference, whose key is created on demand. As a side
        /// effect, any attribute an insert carries that its block definition lacks is copied onto
        /// the definition.
        /// </summary>
        public Dictionary<BlockDefinition, List<BlockInsert>> GetBlockLookup()
        {
            Dictionary<BlockDefinition, List<BlockInsert>> lookup = new Dictionary<BlockDefinition, List<BlockInsert>>();

            var inserts = new List<BlockInsert>();
            GetTypeFromEnts(BackgroundEntities, ref inserts);

            foreach (var def in blocks.Values)
            {
                var insertsOfDef = inserts.Where(x => x.BlockID == def.ID);
                if (insertsOfDef != null && insertsOfDef.Any())
                    lookup.Add(def, insertsOfDef.ToList());
            }

            if (Products != null && Products.Length > 0)
            {
                foreach (var insert in Products)
                {
                    if (!lookup.Keys.Contains(insert.BlockReference))
                        lookup[insert.BlockReference] = new List<BlockInsert>();

                    foreach (var attributeName in insert.Attributes.Keys)
                    {
                        if (!insert.BlockReference.Attributes.ContainsKey(attributeName))
                        {
                            var newAttribute = insert.Attributes[attributeName].DeepCopy();
                            // The copied attribute's value is cleared, so the definition holds the
                            // attribute's shape but none of one insert's text.
                            newAttribute.Value = "";
                            insert.BlockReference.Attributes.Add(attributeName, newAttribute);
                        }
                    }

                    lookup[insert.BlockReference].Add(insert as BlockInsert);
                }
            }

            return lookup;
        }

        public Entity[] FilterEntSelection(int[] pickedIDs, SelectionFilter[] filter = null)
        {
            if (filter == null)
            {
                // A null filter means every category, tried as Background, Connections, Products,
                // Rooms, Images. Image frames therefore come back through the Background branch
                // because Images is present.
                return GetEntities(pickedIDs, new SelectionFilter[] { SelectionFilter.Background, SelectionFilter.Connections, SelectionFilter.Products, SelectionFilter.Rooms, SelectionFilter.Images });
            }
            else
            {
                return GetEntities(pickedIDs, filter);
            }
        }

        public Entity[] SelectSimilar(Entity ent)
        {
            List<Entity> list = new List<Entity>();

            var ents = GetEntitiesByLayer(ent.Layer, false);
            if (ents != null)
            {
                // Similar means the same layer and the exact same runtime type as ent.
                var matches = ents.Where(x => x.GetType() == ent.GetType());
                if (matches != null && matches.Any())
                {
                    list.AddRange(matches);
                }
            }
            return list.ToArray();
        }
        public Entity FilterEntSelection(int pickedID, SelectionFilter[] filter = null, bool layerFilter = true)
        {
            if (filter == null)
            {
                return GetEntities(pickedID, new SelectionFilter[] { SelectionFilter.Background, SelectionFilter.Connections, SelectionFilter.Products, SelectionFilter.Rooms, SelectionFilter.Images }, layerFilter);
            }
            else
            {
                return GetEntities(pickedID, filter, layerFilter);
            }
        }

        /// <summary>
        /// Returns 0 when the ID matches nothing, or is filtered out by category or locked layer.
        /// </summary>
        public int FilterIdSelection(int pickedID, SelectionFilter[] filter = null)
        {
            Entity ent = FilterEntSelection(pickedID, filter);
            if (ent != null)
            {
                return ent.ID;
            }
            else
                return 0;
        }

        public int[] FilterIdSelection(int[] pickedIDs, SelectionFilter[] filter = null)
        {
            Entity[] ents = FilterEntSelection(pickedIDs, filter);
            // When nothing survives the filters, null is returned rather than an empty array.
            if (ents != null && ents.Any())
            {
                var idArr = new int[ents.Count()];
                for (var i = 0; i < idArr.Length; i++)
                {
                    idArr[i] = ents[i].ID;
                }

                return idArr;
            }

            return null;
        }

        public List<ProductInsert> GetRoomProducts(Room room)
        {
            // A cached list is returned as is. Once a room is in RoomProductsLookup, its products
            // are not recomputed here.
            if (RoomProductsLookup != null && RoomProductsLookup.ContainsKey(room))
                return RoomProductsLookup[room];

            List<ProductInsert> fullList = GetProductsInRegion(room.Vertices);

            // Products inside inner rooms are subtracted. A room region holding 10 inserts with an
            // inner room holding 3 yields 7.
            foreach (Room innerRoom in GetInnerRooms(room))
            {
                foreach (ProductInsert insert in GetProductsInRegion(innerRoom.Vertices))
                {
                    fullList.Remove(insert);
                }
            }

            // The cache is created lazily on first use. It is a ConcurrentDictionary, so
            // concurrent calls may compute the same room and the later assignment wins.
            if (RoomProductsLookup == null)
                RoomProductsLookup = new ConcurrentDictionary<Room, List<ProductInsert>>();

            RoomProductsLookup[room] = fullList;

            return fullList;
        }

        public List<ProductInsert> GetProductsInRegion(Vector3[] points)
        {
            ConcurrentBag<ProductInsert> result = new ConcurrentBag<ProductInsert>();

            // Each insert's base point is tested against the polygon in parallel over a snapshot
            // of products. Because a ConcurrentBag is used, the order of the returned list is not
            // fixed.
            Parallel.ForEach(products.Values.ToArray(), (p) =>
            {
                var pt = new Point(p.Basepoint, -1);
                if (GeometryUtilities.IsPointInPolygon(points, pt.Location))
                    result.Add(p);
            });

            return result.ToList();
        }

        /// <summary>
        /// First pass goes newest first (highest ID) and returns the first frame on a non-hidden
        /// layer that contains a product. When only one frame exists, the product test is skipped.
        /// If none qualifies, the largest non-hidden frame by Area is returned, and null if every
        /// frame is hidden or has no known layer. Example: visible frames with ID 5 (empty) and ID
        /// 3 (has products) return 3.
        /// </summary>
        public ImageFrame GetMainImageFrame()
        {
            var frames = GetAllType<ImageFrame>();
            if (frames.Count > 0)
            {
                foreach (var frame in frames.OrderByDescending(x => x.ID))
                {
                    var layer = Layers.GetLayer(frame.Layer);
                    if (layer != null && layer.Mode != Layer.Modes.Hidden)
                    {
                        if (frames.Count > 1 && GetProductsInRegion(frame.GetVertices()).Count == 0)
                        {
                            continue;
                        }

                        return frame;
                    }
                }

                foreach (var frame in frames.OrderByDescending(x => x.Area))
                {
                    var layer = Layers.GetLayer(frame.Layer);
                    if (layer != null && layer.Mode != Layer.Modes.Hidden)
                    {
                        return frame;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same selection rules as GetMainImageFrame, but collects every visible frame that has
        /// products. The fallback returns a one-item list holding the largest visible frame, and
        /// null comes back when there are no frames or all are hidden.
        /// </summary>
        public List<ImageFrame> GetImageFramesWithProducts()
        {
            var frames = GetAllType<ImageFrame>();
            var imageFrames = new List<ImageFrame>();
            if (frames.Count > 0)
            {
                foreach (var frame in frames.OrderByDescending(x => x.ID))
                {
                    var layer = Layers.GetLayer(frame.Layer);
                    if (layer != null && layer.Mode != Layer.Modes.Hidden)
                    {
                        if (frames.Count > 1 && GetProductsInRegion(frame.GetVertices()).Count == 0)
                        {
                            continue;
                        }
                        imageFrames.Add(frame);
                    }
                }

                if (imageFrames.Count > 0)
                {
                    return imageFrames;
                }

                foreach (var frame in frames.OrderByDescending(x => x.Area))
                {
                    var layer = Layers.GetLayer(frame.Layer);
                    if (layer != null && layer.Mode != Layer.Modes.Hidden)
                    {
                        imageFrames.Add(frame);

                        return imageFrames;
                    }
                }
            }

            return null;
        }
    }
}
