/*
 * Builds a ProjectInfo snapshot of a project for the cloud, covering project properties, product
 * definitions, per-design product placements, rooms, background drawables and images,
 * product-to-product connections, and risers. Product definitions come first because they fill
 * map.productIds, and the later insert and connection steps index into that map. Each included
 * layout design then adds its hidden layers, product inserts, rooms grouped by label and wire
 * entities grouped by connection ID. After that loop, rooms sharing a label get one common id and
 * the connection tree is turned recursively into ToConnectionInfo records, default wire type
 * first. The hiddenLayers dictionary is shared by every step and is extended so that each included
 * design has an entry.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static IXRARIX.BaseDesigner.Cloud.ProjectInfoFactory;
using IXRARIX.BaseDesigner.Riser;
using IXRARIX.BaseDesigner.ScheduleDesigner;

namespace IXRARIX.BaseDesigner.Cloud
{
    /// <summary>
    /// Stateless apart from the two static flags at the bottom, which decide which background
    /// entities CreateInfo copies into Drawables.
    /// </summary>
    public static class ProjectInfoFactory
    {
        /// <summary>
        /// A null or empty includedDesigners means every layout design is exported. projectGuid
        /// becomes Properties.Id. Exceptions from riser generation are swallowed, so info is still
        /// returned with whatever risers were added before the failure.
        /// </summary>
        public static ProjectInfo CreateInfo(IXRARIX.Project.Project aProject, Guid projectGuid, Guid[] includedDesigners = null)
        {
            var info = new ProjectInfo();
            var map = new MappingToCloud();

            // Counts every room left out of roomLookup below. That includes rooms with a blank
            // label as well as self-crossing ones.
            info.SelfCrossingRoomsSkipped = 0;

            // The long cast stores the startup estimate as a whole number of minutes.
            var startupCalculator = new StartUpEstimationLogic(aProject.ProductSchedule);

            info.Properties = new ProjectPropertyInfo()
            {
                Id = projectGuid,
                Agency = aProject.Properties.AgencyNumber,
                CeilingHeight = aProject.Properties.ProjectCeilingHeight,
                CreatedBy = aProject.Properties.CreatedBy,
                ImperialUnits = aProject.Units.IsImperial,
                Location = aProject.Properties.CityState,
                PreparedFor = aProject.Properties.PreparedFor,
                ProjectNumber = aProject.Properties.ProjectNumber,
                StartUpTime = (long)startupCalculator.EstimatedMinutes,
                Title = aProject.Properties.Title,
                Summary = aProject.Properties.Summary
            };

            var designs = aProject.Designs;


            //for pulling min heights on labels
            var productLabelHeight = GetProductLabelHeight(aProject);

            //get product definitions
            foreach (var ps in aProject.ProductSchedule.GetDesignQuantities(designs, ProductManager.SortingType.ByProduct, true, true, false, true, false, false, false, true, true, false, true, false, false, false))
            {
                // Schedule entries without a product are skipped. Each one kept maps its schedule
                // ID to its Guid, and later lookups such as map.productIds[pi.ProductID] throw
                // KeyNotFoundException for any placed product whose ID was never added here.
                if (ps.product != null)
                {
                    // The indexer overwrites on a repeated ID, so later queries that return the
                    // same product do not throw here.
                    map.productIds[ps.product.ID] = ps.product.Guid;
                    // Every definition shares the same label height, the most common one across
                    // designs.
                    info.ProductDefinitions.Add(new ProductDefinitionInfo(ps.product, aProject.ProductSchedule.RemoveTextFromSymbols, productLabelHeight));
                }
            }

            //always add default wire type
            var defaultWireType = aProject.ProductSchedule.GetDefaultWireType(true);
            //always put in a cat5, it is used for a lot of our checks
            if (defaultWireType != null &&
                aProject.ProductSchedule.GetDesignQuantities(designs, ProductManager.SortingType.ByProduct, false, false, true, false, false, true, false, true, false, false, true, false, false, false).Where(x => x.ProductID == defaultWireType.ID).Any())
            {
                // The ID-to-Guid mapping is recorded whenever the default wire shows up in this
                // query, even if the rule check below keeps its definition out. This lets
                // connections drawn with it still resolve a wire Guid.
                map.productIds[defaultWireType.ID] = defaultWireType.Guid;
                //only add the product if it has wire connection rules
                var conn = defaultWireType.GetProperty<ConnectivityProperties>();
                if (conn != null && conn.WireConnectionRules != null && conn.WireConnectionRules.Count > 0)
                    info.ProductDefinitions.Add(new ProductDefinitionInfo(defaultWireType, aProject.ProductSchedule.RemoveTextFromSymbols, productLabelHeight));
            }

            //now add non-wire products that we didn't get
            foreach (var ps in aProject.ProductSchedule.GetDesignQuantities(designs, ProductManager.SortingType.ByProduct, false, false, true, false, false, false, false, false, false, false, true, false, false, false))
            {
                // The default wire type is excluded here because the block above already decided
                // whether to add it. When there is no default wire type, every entry with a
                // product is taken.
                if (ps.product != null && (defaultWireType == null || ps.product.ID != defaultWireType.ID))
                {
                    map.productIds[ps.product.ID] = ps.product.Guid;
                    info.ProductDefinitions.Add(new ProductDefinitionInfo(ps.product, aProject.ProductSchedule.RemoveTextFromSymbols, productLabelHeight));
                }
            }

            // Wire entities from all included designs, keyed by IConnectable.ConnectionID.
            // NodeConverterWorker looks them up by a connection node's ID.
            var wires = new Dictionary<int, List<DrawingEntity>>();
            // Rooms keyed by GetRoomKey, so labels " Lobby" and "LOBBY " both land under "LOBBY",
            // across designs as well as within one.
            var roomLookup = new Dictionary<string, List<DrawingEntity>>();
            // Product Guid to room name, gathered from every included design. A later design
            // overwrites an earlier one for the same Guid. RiserRooms reads it.
            var productRooms = new Dictionary<Guid, string>();
            // Keyed by design ID (int), with the hidden layer IDs as values. Later indexers such
            // as hiddenLayers[d.ID], hiddenLayers[room.DrawingID] and hiddenLayers[ent.DrawingID]
            // expect an entry for every included design.
            var hiddenLayers = IXRARIX.Project.Project.Instance.UI.GetHiddenLayersPerDrawingForCloud();
            // designs
            foreach (var d in aProject.GetLayoutDesignerData())
            {
                if (includedDesigners == null || includedDesigners.Length == 0 || includedDesigners.Contains(d.Guid))
                {
                    #region Hidden Layers
                    // info.HiddenLayers is keyed by design Guid, while the local dictionary is
                    // keyed by design ID.
                    if (hiddenLayers.ContainsKey(d.ID))
                        info.HiddenLayers[d.Guid] = hiddenLayers[d.ID];
                    else
                    {
                        // Adding an empty set here is what keeps the later hiddenLayers[...]
                        // indexers from throwing for designs that have no hidden layers.
                        hiddenLayers.Add(d.ID, new HashSet<int>());
                        info.HiddenLayers[d.Guid] = new HashSet<int>();
                    }                   
                    #endregion

                    #region Colors
                    // Holds only layers whose colour is not ByEntity. Copied background entities
                    // on those layers take the layer colour.
                    Dictionary<int, System.Drawing.Color> layerColors = new Dictionary<int, System.Drawing.Color>();
                    foreach (var l in d.EntMgr.Layers.GetAllLayers())
                    {
                        if (l.ColorMode != Layer.ColorModes.ByEntity)
                        {
                            layerColors[l.ID] = l.Color;
                        }
                    }
                    #endregion

                    #region Connections                 
                    // Runs once per included design, before that design's wires and connections
                    // are read.
                    aProject.Connections.UpdateConnectionEndPoints(d.ID);
                    #endregion

                    // A later design overwrites an earlier one for the same product Guid.
                    foreach (var p in d.EntMgr.GetProductGuidRoomName())
                        productRooms[p.Key] = p.Value;

                    // drawingIds is used after the loop to give each RoomInfo its design Guid.
                    map.drawingIds[d.ID] = d.Guid;
                    // A fresh entity map for each design. Product inserts, image backgrounds and,
                    // after the loop, rooms are added to it.
                    map.entityIds[d.ID] = new Dictionary<int, Guid>();

                    info.Designs.Add(new DesignInfo(d));
                    //add product insert
                    foreach (ProductInsert pi in d.EntMgr.GetAllProducts())
                    {
                        // Despite its name, this flag means hidden: it is true when the insert is
                        // on a hidden layer or not visible, and it is passed as
                        // ProductLocationInfo's last argument.
                        var layerID = false;
                        if (hiddenLayers[d.ID].Contains(pi.Layer) || !pi.Visible)
                        {
                            layerID = true;
                        }

                        map.entityIds[d.ID][pi.ID] = pi.Guid;

                        // Throws KeyNotFoundException if pi.ProductID was not collected by the
                        // product-definition queries above.
                        info.DesignProductInserts.Add(new ProductLocationInfo(pi, d.Guid, map.productIds[pi.ProductID],
                            aProject.DisplayIDManager.GetID(d.ID, pi.ID), layerID));
                    }

                    foreach (var e in d.EntMgr.GetAllType<Room>())
                    {
                        // Only rooms that are not self-crossing and have a non-blank normalised
                        // label go into roomLookup. All others are counted in
                        // SelfCrossingRoomsSkipped.
                        if (!e.IsSelfCrossing() && !string.IsNullOrWhiteSpace(GetRoomKey(e)))
                        {
                            if (roomLookup.ContainsKey(GetRoomKey(e)))
                                roomLookup[GetRoomKey(e)].Add(new DrawingEntity(d.ID, e));
                            else
                                roomLookup.Add(GetRoomKey(e), new List<DrawingEntity>() { new DrawingEntity(d.ID, e) });
                        }
                        else
                        {
                            info.SelfCrossingRoomsSkipped++;
                        }
                    }

                    //wires are all single ents in the background layer
                    foreach (var e in d.EntMgr.GetAllWires())
                    {
                        //could include traces, which are also drawables, and therefore get selected, but will not be included on the BOQ like wires we want
                        if (e is IConnectable e1)
                        {
                            // Entities that are not IConnectable are ignored. A connection drawn
                            // across several designs gathers all its pieces in one list.
                            if (!wires.ContainsKey(e1.ConnectionID))
                                wires[e1.ConnectionID] = new List<DrawingEntity>();
                            wires[e1.ConnectionID].Add(new DrawingEntity(d.ID, e));
                        }
                    }


                    // With the static defaults below (false, then true), this branch is skipped
                    // and the annotation branch runs.
                    if (includeAllDrawables)
                    {
                        // Replaces any list already stored for this design Guid.
                        info.Drawables[d.Guid] = new List<Entity>();
                        //send all background entities, including our products
                        foreach (var e in d.EntMgr.BackgroundEntities)
                        {
                            // Colours are set on the object DeepCopy returns, not on e itself.
                            var copy = e.DeepCopy();
                            if (layerColors.ContainsKey(copy.Layer))
                                copy.Color = layerColors[copy.Layer];

                            info.Drawables[d.Guid].Add(copy);
                        }
                    }
                    else if (!includeAllDrawables && includeAnnotationDrawables)
                    {
                        info.Drawables[d.Guid] = new List<Entity>();
                        foreach (var e in d.EntMgr.BackgroundEntities)
                        {
                            // Rectangle must match exactly, so subclasses of Rectangle are left
                            // out. The other types use is and also accept subclasses.
                            if (e is Polyline || e is Text ||
                                e is RevisionCloud || e.GetType() == typeof(Rectangle) ||
                                e is Arc
                                )
                            {
                                // As in the branch above, the layer colour overrides the entity
                                // colour only for layers in layerColors.
                                var copy = e.DeepCopy();
                                if (layerColors.ContainsKey(copy.Layer))
                                    copy.Color = layerColors[copy.Layer];
                                info.Drawables[d.Guid].Add(copy);
                            }
                        }
                    }


                    /// if the backbround is an imageframe, that should replace drawables
                    /// search for an image on the current designer, remove all background entities, and send the image frame
                    var images = d.EntMgr.GetAllType<ImageFrame>();
                    // The check is only for null. A non-null empty collection still takes this
                    // branch, so the rasterising path in the else runs only when GetAllType
                    // returns null.
                    if (images != null)
                    {
                        foreach (var bg in images)
                        {
                            // Image backgrounds get an entity mapping and a hidden flag, just like
                            // product inserts.
                            map.entityIds[d.ID][bg.ID] = bg.Guid;
                            info.DesignBackgrounds.Add(new DesignDrawingInfo(bg, d.Guid, hiddenLayers[d.ID].Contains(bg.Layer) || !bg.Visible));
                        }
                    }
                    else
                    {
                        // Rasterising applies only when not every background entity is being sent.
                        if (!includeAllDrawables)
                        {
                            //count the number of polylines, if many, generate a png background to replace them
                            if (d.EntMgr.GetAllType<Polyline>().Count > 100)
                            {
                                // This relies on the annotation branch having created the list for
                                // this design; if both static flags were false the entry would not
                                // exist. With, say, 101 polylines, the copied annotation entities
                                // are dropped and replaced by one rendered image.
                                info.Drawables[d.Guid].Clear();

                                // GetRandomFileName returns a random name of eight characters, a
                                // dot and three characters. The part before the dot is kept and
                                // ".png" is appended.
                                var imageFileName = Path.GetRandomFileName();
                                imageFileName = imageFileName.Split('.').First();
                                imageFileName += ".png";
                                var ImageFileName = d.CreateResourceFileName(imageFileName);

                                // bg can be null. In that case the cleared drawables are not
                                // replaced by anything.
                                ImageFrame bg = d.EntMgr.GetDesignBackgroundAsImage(8000, ImageFileName, true, true);
                                if (bg != null)
                                {
                                    map.entityIds[d.ID][bg.ID] = bg.Guid;

                                    // The hidden flag follows the same rule as for inserts: a
                                    // hidden layer or not visible.
                                    info.DesignBackgrounds.Add(new DesignDrawingInfo(bg, d.Guid, hiddenLayers[d.ID].Contains(bg.Layer) || !bg.Visible));

                                }

                            }
                        }
                    }
                }
            }

            // Counts the extra rooms that share a label within one drawing. For example, a label
            // with three rooms in drawing 1 and one in drawing 2 adds 2.
            var skippedCount = 0;
            foreach (var roomGroup in roomLookup)
            {
                // Only drawings holding more than one room with this label count, and each adds
                // its count minus one.
                foreach (var drawingsInRoom in roomGroup.Value.GroupBy(x => x.DrawingID).Where(x => x.Count() > 1))
                {
                    skippedCount += drawingsInRoom.Count() - 1;
                }

                var rooms = new List<RoomInfo>();
                // id becomes the Guid of the first room in the group, and every RoomInfo in the
                // group carries it. For example, rooms g1 in drawing 1 and g2 in drawing 2, both
                // labelled LOBBY, both get id g1.
                var id = Guid.Empty;
                foreach (var room in roomGroup.Value)
                {
                    if (id == Guid.Empty)
                        id = room.Ent.Guid;
                    var hidden = false;
                    // Same hidden rule as inserts. The indexer is safe because rooms come only
                    // from included designs, which all have an entry.
                    if (hiddenLayers[room.DrawingID].Contains(room.Ent.Layer) || !room.Ent.Visible)
                    {
                        hidden = true;
                    }
                    // The cast is safe because roomLookup only ever holds Room entities.
                    rooms.Add(new RoomInfo((Room)room.Ent, id, map.drawingIds[room.DrawingID], hidden));
                }

                //when we return entityIds, all rooms will be in the dictionary
                foreach (var room in roomGroup.Value)
                {
                    // Each room's own entity ID maps to the shared group id.
                    map.entityIds[room.DrawingID][room.EntityID] = id;
                }

                //we want all the rooms to get their own mapping, since they will be different cloud ids, but each will only take one of our entity ids
                info.DesignRooms.AddRange(rooms);
            }


            // Used to translate a wire type ID into the ConnectionWire key that the products'
            // connection rules are compared against.
            var wireTypes = aProject.ProductSchedule.GetAllWireTypes();
            var mapWireType = new Dictionary<int, WireConnectionRule.ConnectionWire>();
            foreach (var wt in wireTypes)
            {
                var cp = wt.GetProperty<ConnectivityProperties>();
                // Wire types with no rules get no entry. Any connection node using one throws
                // KeyNotFoundException, or the explicit exception, in NodeConverterWorker.
                if (cp != null && cp.WireConnectionRules != null && cp.WireConnectionRules.Count > 0)
                {
                    // Only the first rule key counts, so the result depends on the enumeration
                    // order of WireConnectionRules.
                    mapWireType[wt.ID] = cp.WireConnectionRules.First().Key;
                }
            }

            // Parent insert Guid to the connections leaving it, filled by NodeConverterWorker
            // through ref.
            var created = new Dictionary<Guid, List<ToConnectionInfo>>();
            // This first pass starts only from roots on the default wire type. It therefore puts
            // their connections into created ahead of those from the second pass.
            foreach (var c in aProject.Connections.ConnectionTree)
            {
                if (c.WireTypeID == aProject.ProductSchedule.GetDefaultWireType(true).ID)
                {
                    // Recursion walks every descendant of this root, whatever the descendant's
                    // wire type.
                    NodeConverterWorker(c, aProject.ProductSchedule.GetSchedule().ToList(), mapWireType, map.productIds, wires, info.DesignProductInserts, ref created, hiddenLayers);
                }
            }

            foreach (var c in aProject.Connections.ConnectionTree)
            {
                // This second pass covers the roots on every other wire type.
                if (c.WireTypeID != aProject.ProductSchedule.GetDefaultWireType(true).ID)
                {
                    NodeConverterWorker(c, aProject.ProductSchedule.GetSchedule().ToList(), mapWireType, map.productIds, wires, info.DesignProductInserts, ref created, hiddenLayers);
                }
            }

            foreach (var from in created.Keys)
            {
                // Lists are appended in the dictionary's key enumeration order.
                info.Connections.AddRange(created[from]);
            }

            // Removes repeated connection Ids and keeps the first occurrence. When the same node
            // is converted from both passes, the default-wire pass's copy wins.
            info.Connections = info.Connections.GroupBy(x => x.Id).Select(x => x.First()).ToList();

            //add Risers
            int skippedRisers = 0;
            // The guard reads the global Project.Instance, while the calls below go through
            // aProject.
            if (IXRARIX.Project.Project.Instance.RiserManager != null)
            {
                // Any exception inside stops riser export. Risers already added stay in info, and
                // the rest are dropped without notice.
                try
                {
                    aProject.RiserManager.GenerateAllRisers();
                    if (aProject.RiserManager.allRisers != null)
                    {
                        foreach (var riser in aProject.RiserManager.allRisers)
                        {
                            // AssociatedRooms come from RiserRooms. RiserRooms returns the first
                            // room Guid of a label group, which is the same shared id the
                            // DesignRooms entries carry, so the membership check below can match.
                            var newRiser = new RiserInfo()
                            {
                                Id = riser.Id,
                                Name = riser.title,
                                Riser = riser,
                                AssociatedProductInserts = riser.ReferencedProductLocations(),
                                AssociatedRooms = RiserRooms(riser, roomLookup, productRooms),
                            };

                            // The flag stays true only while every referenced insert Guid is in
                            // DesignProductInserts and then every associated room Guid is in
                            // DesignRooms.
                            var isRiserAmbiguous = true;
                            foreach (var insert in newRiser.AssociatedProductInserts)
                            {
                                var pi = info.DesignProductInserts.Where(x => x.Id == insert).FirstOrDefault();
                                if (pi == null)
                                {
                                    isRiserAmbiguous = false;
                                    break;
                                }
                            }

                            if (isRiserAmbiguous)
                            {
                                foreach (var room in newRiser.AssociatedRooms)
                                {
                                    // The room check runs only if every insert was found.
                                    var pi = info.DesignRooms.Where(x => x.Id == room).FirstOrDefault();
                                    if (pi == null)
                                    {
                                        isRiserAmbiguous = false;
                                        break;
                                    }
                                }
                            }

                            // A riser also needs at least one room or insert. Otherwise it is
                            // counted in skippedRisers instead of exported.
                            if (isRiserAmbiguous && (newRiser.AssociatedRooms.Count > 0 || newRiser.AssociatedProductInserts.Count > 0))
                                info.Risers.Add(newRiser);
                            else
                                skippedRisers++;
                        }
                    }
                }
                catch { }
            }

            return info;
        }

        /// <summary>
        /// Trims and upper-cases the label. RiserRooms applies the same normalisation in the
        /// opposite order, so both produce the same keys.
        /// </summary>
        private static string GetRoomKey(Room room) =>
            room.Label.Trim().ToUpper();

        /// <summary>
        /// Returns the most frequent ProductLabelHeight across all layout designs, not just the
        /// included ones. On a tie the height seen first wins, because GroupBy keeps
        /// first-appearance order and OrderByDescending is stable: [0.5, 0.66, 0.5, 0.66] gives
        /// 0.5. With no designs it returns 0.66.
        /// </summary>
        private static float GetProductLabelHeight(IXRARIX.Project.Project aProject)
        {
            var def = 0.66f;
            var heights = new List<float>();
            foreach (var d in aProject.GetLayoutDesignerData())
            {
                heights.Add(d.EntMgr.ProductLabelHeight);
            }
            if (heights.Count > 0)
            {
                var mostSelected = heights.GroupBy(value => value)
                    .OrderByDescending(group => group.Count())
                    .Select(group => group.Key).First();
                return mostSelected;
            }
            return def;
        }


        /// <summary>
        /// Walks the tree depth first. For each child whose product location and whose parent's
        /// location are both exported, it appends a ToConnectionInfo under the parent's Guid. Leaf
        /// nodes return at once.
        /// </summary>
        private static void NodeConverterWorker(ConnectionNode node, List<Product> schedule, Dictionary<int, WireConnectionRule.ConnectionWire> wireTypes,
            Dictionary<int, Guid> wireProducts, Dictionary<int, List<DrawingEntity>> connectionEnts, List<ProductLocationInfo> productLocations, ref Dictionary<Guid, List<ToConnectionInfo>> created,
            Dictionary<int, HashSet<int>> hiddenLayers)
        {
            if (node.HasChildren)
            {
                var product = schedule.Where(x => x.ID == node.Product.ProductID).FirstOrDefault();
                // defaultChildrenForType sums (count + 1) over the parent's rules that come before
                // the node's wire type. defaultIndexForPort is the count of the matching rule.
                // With rules [A: 4, B: 2] and wire B, they are 5 and 2.
                var defaultChildrenForType = 0;
                var defaultIndexForPort = 0;
                if (product != null)
                {
                    var wireProperty = product.GetProperty<ConnectivityProperties>();
                    if (wireProperty != null && wireProperty.WireConnectionRules != null)
                    {
                        // The missing-wire-type check runs inside this loop, so it fires only when
                        // the product has at least one rule.
                        foreach (var kvp in wireProperty.WireConnectionRules)
                        {
                            //rather than the Newtonsoft de-serialization, it gets confused and does not compare the downcasted versions that we expect
                            if (!wireTypes.ContainsKey(node.WireTypeID))
                                throw new Exception("Connection node corrupted, missing wire type for ID: " + node.WireTypeID + ".  Need to run cleanup code before syncing to cloud.");

                            // If no rule matches, defaultIndexForPort stays 0 and
                            // defaultChildrenForType covers every rule.
                            var equal = kvp.Key == wireTypes[node.WireTypeID];
                            if (equal)
                            {
                                defaultIndexForPort = kvp.Value.Count;
                                break;
                            }
                            else
                            {
                                defaultChildrenForType += kvp.Value.Count + 1;
                            }
                        }
                    }
                }
                // When the parent's location was not exported, p is null. No connections are
                // emitted from this node, but the recursion below still runs.
                var p = productLocations.Where(x => x.Id == node.Product.Guid).FirstOrDefault();
                foreach (var child in node.Children)
                {
                    var childPI = schedule.Where(x => x.ID == child.Product.ProductID).FirstOrDefault();
                    var portIndex = 0;
                    // Without a schedule product or rules, these stay at index 0 and count 1.
                    var portCount = 1;
                    if (childPI != null)
                    {
                        var childConn = childPI.GetProperty<ConnectivityProperties>();
                        if (childConn != null && childConn.WireConnectionRules != null)
                        {
                            // wireTypes[child.WireTypeID] throws KeyNotFoundException when the
                            // child's wire type has no rules.
                            portCount = childConn.GetMaxChildrenForWire(wireTypes[child.WireTypeID]);

                            foreach (var kvp in childConn.WireConnectionRules)
                            {
                                if (kvp.Key == wireTypes[child.WireTypeID])
                                    break;
                                // Same (count + 1) offset as for the parent. For child rules [A:
                                // 3, B: ...] and wire B, portIndex is 4.
                                portIndex += kvp.Value.Count + 1;
                            }
                        }
                    }

                    // A child number past the parent's port count for this wire is recomputed
                    // against the parent. When no rule matched, any ChildNumber above 0 is
                    // recomputed.
                    if (child.ChildNumber > defaultIndexForPort)
                    {
                        child.DetermineChildNumber(node);
                    }
                    // Continuing the example, a maximum of 2 children plus portIndex 4 gives
                    // portCount 6.
                    portCount += portIndex;
                    // Offsets the child number by the earlier rules' ports and clamps at 0.
                    // ChildNumber 1 with offset 5 gives 5, and ChildNumber 0 with offset 0 gives
                    // max(0, -1) = 0.
                    var childPortNumber = Math.Max(0, child.ChildNumber + defaultChildrenForType - 1);

                    if (productLocations.Where(x => x.Id == child.Product.Guid).FirstOrDefault() != null && p != null)
                    {
                        if (!created.ContainsKey(node.Product.Guid))
                            created[node.Product.Guid] = new List<ToConnectionInfo>();

                        // wireProducts[child.WireTypeID] throws if that wire type's Guid was never
                        // mapped. A child with no drawn wire entities passes null, and its
                        // connection then carries no geometry.
                        created[node.Product.Guid].Add(ConvertConnection(child, childPortNumber, portCount, wireProducts[child.WireTypeID],
                            child.Product.Guid, connectionEnts.ContainsKey(child.ID) ? connectionEnts[child.ID] : null, hiddenLayers));
                    }
                    // Recursion happens whether or not a connection was created for this child.
                    NodeConverterWorker(child, schedule, wireTypes, wireProducts, connectionEnts, productLocations, ref created, hiddenLayers);
                }
            }
        }

        /// <summary>
        /// Fills the ids, then sets start and end splines and cap texts from the wire entities.
        /// Knots are reversed when needed so that an end spline finishes at a product basepoint,
        /// and a start spline does not finish at the child's or parent's basepoint. node.Parent is
        /// dereferenced without a check, so node must be a child.
        /// </summary>
        private static ToConnectionInfo ConvertConnection(IXRARIX.BaseDesigner.Information.ConnectionNode node, int fromPort, int toPort, Guid wireGuid, Guid toInsertGuid,
            List<DrawingEntity> connectionEnts, Dictionary<int, HashSet<int>> hiddenLayers)
        {
            ToConnectionInfo info = new ToConnectionInfo()
            {
                Id = node.Guid,
                WireProductId = wireGuid,
                PortNumber = node.ChildNumber,
                FromProductLocationId = node.Parent.Product.Guid,
                ToProductLocationId = toInsertGuid
            };

            // With no entities, only the ids and port number are set.
            if (connectionEnts != null && connectionEnts.Count > 0)
            {
                // Exactly four entities are treated as a split wire. A jump node is told apart by
                // its stored end IDs. Any other node is split by drawing: entities outside
                // node.DrawingID become the start, and those inside it become the end.
                if (connectionEnts.Count == 4)
                {
                    //jump, consists of either 1 or 2 lines as well as the associated text
                    if (node is ConnectionNodeJump jump)
                    {
                        // Later entities overwrite earlier ones for the same slot.
                        foreach (var ent in connectionEnts)
                        {
                            if (ent.Ent != null)
                            {
                                if (ent.Ent is Spline s)
                                {
                                    var hidden = false;
                                    if (hiddenLayers[ent.DrawingID].Contains(s.Layer) || !s.Visible)
                                    {
                                        hidden = true;
                                    }

                                    // The end spline is matched on the spline's own ID and the
                                    // drawing ID, both from jump.EndWireID.
                                    if (s.ID == jump.EndWireID.EntityID)
                                    {
                                        if (ent.DrawingID == jump.EndWireID.DrawingID)
                                        {
                                            // Reversed if a knot touches the child's basepoint, or
                                            // failing that the parent's, without ending there. The
                                            // end spline then finishes on that product.
                                            if (SplineKnotsContainsPoint(s, node.Product.Basepoint) && !SplineEndsOnPoint(s, node.Product.Basepoint))
                                                s.ReversePreserveLineCaps();
                                            else if (node.Parent != null && SplineKnotsContainsPoint(s, node.Parent.Product.Basepoint) && !SplineEndsOnPoint(s, node.Parent.Product.Basepoint))
                                                s.ReversePreserveLineCaps();
                                            info.EndSpline = new SplineInfo(s, hidden);
                                            continue;
                                        }
                                    }
                                    //switch if necessary, it's not the end wire
                                    if (SplineKnotsContainsPoint(s, node.Product.Basepoint) && SplineEndsOnPoint(s, node.Product.Basepoint))
                                        s.ReversePreserveLineCaps();
                                    else if (node.Parent != null && SplineKnotsContainsPoint(s, node.Parent.Product.Basepoint) && SplineEndsOnPoint(s, node.Parent.Product.Basepoint))
                                        s.ReversePreserveLineCaps();
                                    // Any spline that is not the end wire becomes the start. It is
                                    // reversed whenever it ends on the child's or the parent's
                                    // basepoint.
                                    info.StartSpline = new SplineInfo(s, hidden);
                                }
                                if (ent.Ent is Text t)
                                {
                                    // Text is matched on the DrawingEntity's EntityID, not on the
                                    // Text's own ID.
                                    if (ent.EntityID == jump.EndTextID.EntityID)
                                    {
                                        if (ent.DrawingID == jump.EndTextID.DrawingID)
                                        {
                                            info.EndCapText = new TextInfo(t);
                                            continue;
                                        }
                                    }
                                    // Any text that is not the end text becomes the start cap.
                                    info.StartCapText = new TextInfo(t);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var ent in connectionEnts.GroupBy(ent => ent.DrawingID))
                        {
                            foreach (var cEnt in ent)
                            {
                                // Entities on a drawing other than the child's own are taken as
                                // the start half of the wire.
                                if (ent.Key != node.DrawingID)
                                {
                                    if (cEnt.Ent is Spline s)
                                    {
                                        var hidden = false;
                                        if (hiddenLayers[cEnt.DrawingID].Contains(s.Layer) || !s.Visible)
                                        {
                                            hidden = true;
                                        }

                                        //need to orient correctly, this is the end.  so if either the first item is at the parent or the second item is on the product, it should be okay?
                                        if (SplineKnotsContainsPoint(s, node.Product.Basepoint) && SplineEndsOnPoint(s, node.Product.Basepoint))
                                            s.ReversePreserveLineCaps();
                                        else if (node.Parent != null && SplineKnotsContainsPoint(s, node.Parent.Product.Basepoint) && SplineEndsOnPoint(s, node.Parent.Product.Basepoint))
                                            s.ReversePreserveLineCaps();
                                        // Uses the same start-orientation rule as the jump branch.
                                        info.StartSpline = new SplineInfo(s, hidden);
                                    }
                                    if (cEnt.Ent is Text t)
                                    {
                                        info.StartCapText = new TextInfo(t);
                                    }
                                }
                                else
                                {

                                    // Entities on the child's own drawing are taken as the end
                                    // half.
                                    if (cEnt.Ent is Spline s)
                                    {
                                        var hidden = false;
                                        if (hiddenLayers[cEnt.DrawingID].Contains(s.Layer) || !s.Visible)
                                        {
                                            hidden = true;
                                        }
                                        if (SplineKnotsContainsPoint(s, node.Product.Basepoint) && !SplineEndsOnPoint(s, node.Product.Basepoint))
                                            s.ReversePreserveLineCaps();
                                        else if (node.Parent != null && SplineKnotsContainsPoint(s, node.Parent.Product.Basepoint) && !SplineEndsOnPoint(s, node.Parent.Product.Basepoint))
                                            s.ReversePreserveLineCaps();
                                        // Uses the same end-orientation rule as the jump branch.
                                        info.EndSpline = new SplineInfo(s, hidden);
                                    }
                                    if (cEnt.Ent is Text t)
                                    {
                                        info.EndCapText = new TextInfo(t);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For any count other than four, every spline and text goes to the start
                    // slots, so the last of each kind wins.
                    foreach (var ent in connectionEnts)
                    {
                        if (ent.Ent != null)
                        {
                            if (ent.Ent is Spline s)
                            {
                                var hidden = false;
                                if (hiddenLayers[ent.DrawingID].Contains(s.Layer) || !s.Visible)
                                {
                                    hidden = true;
                                }
                                // Reversed unless it already ends on the child's basepoint. The
                                // parent is not checked here.
                                if (!SplineEndsOnPoint(s, node.Product.Basepoint))
                                    s.ReversePreserveLineCaps();
                                info.StartSpline = new SplineInfo(s, hidden);
                            }
                            if (ent.Ent is Text t)
                            {
                                info.StartCapText = new TextInfo(t);
                            }
                        }
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// For a room-type riser whose normalised room name is in roomLookup, only that group's
        /// first room Guid is returned. Otherwise, each referenced product location is mapped
        /// through productRooms to a room label and then to that group's first room Guid.
        /// Duplicates are removed, and locations with no known room are skipped.
        /// </summary>
        private static List<Guid> RiserRooms(Riser2 riser, Dictionary<string, List<DrawingEntity>> roomLookup, Dictionary<Guid, string> productRooms)
        {
            var inserts = new List<Guid>();

            if (riser.identity.riserType == R2Identifier.RiserTypes.room && roomLookup.ContainsKey(riser.identity.roomName.ToUpper().Trim()))
            {
                // The first entry's Guid is the shared id CreateInfo gave every room in the group.
                inserts.Add(roomLookup[riser.identity.roomName.ToUpper().Trim()].First().Ent.Guid);
                return inserts;
            }

            // A room-type riser whose name is not found also falls through to this product-based
            // lookup.
            foreach (var loc in riser.ReferencedProductLocations())
            {
                if (productRooms.ContainsKey(loc) && roomLookup.ContainsKey(productRooms[loc].ToUpper().Trim()))
                {
                    inserts.Add(roomLookup[productRooms[loc].ToUpper().Trim()].First().Ent.Guid);
                }
            }

            return inserts.Distinct().ToList();
        }

        private static bool SplineEndsOnPoint(Spline s, Vector3 pt)
        {
            // Last() throws on a spline with no knots.
            var last = s.Knots.Last();
            // Z is zeroed on both points, so only X and Y decide the result, using Vector3's
            // Equals.
            last = new Vector3(last.X, last.Y, 0);
            pt = new Vector3(pt.X, pt.Y, 0);
            return Equals(last, pt);
        }

        private static bool SplineKnotsContainsPoint(Spline s, Vector3 pt)
        {
            // Returns true as soon as any knot matches the point in X and Y. An empty knot list
            // gives false.
            var coord = new Vector3(pt.X, pt.Y, 0);
            foreach (var k in s.Knots)
            {
                var knot = new Vector3(k.X, k.Y, 0);
                if (Equals(knot, coord))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Neither flag is changed in the code shown. CreateInfo therefore copies only annotation
        /// entity types and can rasterise designs with more than 100 polylines.
        /// </summary>
        private static bool includeAllDrawables = false;
        private static bool includeAnnotationDrawables = true;
    }
}
