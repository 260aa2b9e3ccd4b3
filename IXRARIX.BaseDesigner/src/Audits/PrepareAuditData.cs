/*
 * Builds an AuditData snapshot of the project for the shared audit engine. It also builds a
 * MappingToCloud that records which GUID in that snapshot stands for each project-side product,
 * drawing, entity and connection node ID. PrepareData runs in an order it depends on: products
 * first so productIds exist, then quantities, then drawings whose inserts, rooms and splines fill
 * entityIds, then symbol-group lookups that read those entity maps, then phase outlines,
 * connections and air access points. The Convert overloads copy fields one type at a time between
 * project types and SharedData types. The last group turns audit messages and quick fixes from the
 * engine back into project AuditMessage objects, resolving entities through Project.Instance.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    using BaseDesigner = IXRARIX.BaseDesigner;
    /// <summary>
    /// Every member is static; the mapping built by PrepareData is returned to the caller rather
    /// than kept on the class.
    /// </summary>
    public class PrepareAuditData
    {
        /// <summary>
        /// auditMgr is optional: when it is null, the warnings about missing symbol-group mappings
        /// are dropped through the null-conditional calls. The map lookups below use dictionary
        /// indexers, so every counted product, insert product and wire type must appear in the
        /// product schedule, or a KeyNotFoundException is thrown.
        /// </summary>
        internal static (AuditData data, BaseDesigner.Cloud.MappingToCloud map) PrepareData(IXRARIX.Project.Project aProject, AuditManager auditMgr = null)
        {
            AuditData data = new AuditData();
            // Because the audits use 2 different data structs, we need a mapping between the two
            var map = new BaseDesigner.Cloud.MappingToCloud();

            // Unit enums are cast by numeric value, so the project and shared enums must keep
            // matching values.
            data.Units = Convert(aProject.Units);
            data.ProjectCeilingHeight = aProject.Properties.ProjectCeilingHeight;

            // Each schedule product becomes a ProductDefinition whose ID is the product's Guid.
            // productIds records the int ID to Guid pair, and the later loops use it to translate
            // insert.ProductID, productCount.ProductID and WireTypeID.
            foreach (var product in aProject.ProductSchedule.GetSchedule())
            {
                var definition = Convert(product);

                map.productIds[product.ID] = definition.ID;
                data.ProductDefinitions.Add(definition);



                var nLightProps = product.GetProperty<Products.ConnectivityProperties>();
                // Convert returns null for null properties, so every definition gets a
                // DeviceProperties entry, possibly holding null.
                data.DeviceProperties[definition.ID] = Convert(nLightProps);
                if (nLightProps != null && nLightProps.BusPowerRules != null)
                {
                    // Only the bus-power rule stored under this exact key is carried over; rules
                    // under any other key are not copied.
                    if (nLightProps.BusPowerRules.ContainsKey("nLight Buspower"))
                    {
                        data.nLightBusPower[definition.ID] = Convert(nLightProps.BusPowerRules["nLight Buspower"]);
                    }
                }

                if (product.Type == Product.ObjectType.Luminaire)
                {
                    if (nLightProps != null)
                    {
                        //If the fixture does not have its own internal network size, following layers of logic
                        //need to be used to determine its internal network size.
                        if (nLightProps.NetworkSize == 0)
                        {
                            // This branch runs only for a luminaire with connectivity properties,
                            // a NetworkSize of 0 and an InternalModulus wire rule; otherwise the
                            // converted size is kept. Example: a Model2D symbol with three
                            // SensorPoint entries and no occupancy sensor gives 0 + 3 = 3. With an
                            // occupancy sensor the result is 1. With neither a sensor nor a model
                            // it stays 0.
                            if (nLightProps.WireConnectionRules != null && nLightProps.WireConnectionRules.ContainsKey(Products.WireConnectionRule.ConnectionWire.InternalModulus))
                            {
                                var internalModCount = 0;
                                //If the fixture has an occupancy sensor, it can only have up to 1 network size.
                                if (product.GetProperty<OccupancySensorProperties>() != null)
                                {
                                    internalModCount = 1;
                                }
                                //If not, the internal connectors of the model will be counted to make the network size.
                                else if (product.Model2D != null)
                                {
                                    internalModCount = product.Model2D.Symbol.Where(x => x is SensorPoint).Count();
                                }

                                // The sum is written to the converted copy in DeviceProperties,
                                // not to the product's own property. The entry is non-null here
                                // because nLightProps was non-null when it was converted.
                                data.DeviceProperties[definition.ID].NetworkSize += internalModCount;
                            }
                        }
                    }
                }
            }

            // The flags are passed as given. Counts are stored under the definition Guid, so each
            // counted product must already be in productIds.
            foreach (var productCount in aProject.ProductSchedule.GetDesignQuantities(aProject.Designs, IXRARIX.Project.ProductManager.SortingType.ByProduct, true, true, true, true, false, false, false, true, true, false, true))
            {
                // Counts without a resolved product are skipped.
                if (productCount.product != null)
                {
                    var guid = map.productIds[productCount.ProductID];
                    data.ProductCounts[guid] = productCount.Quantity;
                }
            }

            foreach (var drawData in aProject.GetLayoutOrSymbolGroupInsertDesignerData())
            {
                drawData.EntMgr.InvalidateLookups();
                var drawing = Convert(drawData);
                // Only layout drawings get a drawingIds entry; symbol-group drawings still get
                // entity maps. Phase outlines and edge wires look drawings up in drawingIds, so
                // those resolve only for layouts.
                if (drawData.KindOfDesigner == BaseDesignerData.Kind.Layout)
                {
                    map.drawingIds[drawData.ID] = drawing.ID;
                }

                // A fresh inner map is created for every drawing, keyed by entity ID and valued by
                // the converted Guid. It replaces any earlier map for the same drawing ID.
                map.entityIds[drawData.ID] = new Dictionary<int, Guid>();

                foreach (var insert in drawData.EntMgr.GetAllProducts())
                {
                    // The display ID that DisplayIDManager gives for this drawing and insert
                    // becomes the location's VCUniqueID.
                    var productLocation = Convert(insert, map.productIds[insert.ProductID], drawing.ID, aProject.DisplayIDManager.GetID((int)drawData.ID, (int)insert.ID));
                    map.entityIds[drawData.ID][insert.ID] = productLocation.ID;
                    data.ProductLocations.Add(productLocation);
                    if (insert.Attributes != null)
                    {
                        // Only the presence of the NPS attribute counts; its value is not read.
                        if (insert.Attributes.ContainsKey("NPS"))
                        {
                            data.NPSDevices.Add(productLocation.ID);
                        }
                    }
                }

                // Rooms are handled after all inserts of the drawing, because the room-product
                // lookup below reads the insert Guids already stored in this drawing's entity map.
                // A room product that is not among GetAllProducts for this drawing makes the
                // indexer throw.
                foreach (var room in drawData.EntMgr.GetAllType<Drawing.Room>())
                {
                    var aRoom = Convert(room, drawing.ID);
                    map.entityIds[drawData.ID][room.ID] = aRoom.ID;
                    data.Rooms.Add(aRoom);

                    List<ProductInsert> roomProducts = drawData.EntMgr.GetRoomProducts(room);
                    List<Guid> roomProductIds = new List<Guid>();

                    foreach (var roomProduct in roomProducts)
                    {
                        roomProductIds.Add(map.entityIds[drawData.ID][roomProduct.ID]);
                    }
                    // Each room maps to a list of insert Guids; the symbol-group pass below may
                    // later rewrite that list.
                    data.RoomProducts[aRoom.ID] = roomProductIds;

                }
                // Splines are registered only in the entity map and are not added to the audit
                // data. Later lookups by entity ID, such as the wire check in WalkNodes, can then
                // resolve them.
                foreach (var spline in drawData.EntMgr.GetAllType<Spline>())
                {
                    var converted = Convert((Drawing.Entity)spline, drawing.ID);
                    map.entityIds[drawData.ID][spline.ID] = converted.ID;
                }
            }
            // In each group lookup, the outer key is used as a drawing ID in entityIds, the inner
            // key as an insert ID in that drawing, and the inner value as the ID of the drawing
            // that insert refers to.
            foreach (SymbolGroup symbolGroup in aProject.SymGroupManager.GetAllGroups())
            {
                foreach (KeyValuePair<int, Dictionary<int, int>> inserts in symbolGroup.GetLookup())
                {
                    foreach (KeyValuePair<int, int> insertLayout in inserts.Value)
                    {
                        // When the drawing is missing, the empty map created here makes the next
                        // check fail, so the pair is logged twice and then skipped.
                        if (!map.entityIds.TryGetValue(inserts.Key, out Dictionary<int, Guid> entDict))
                        {
                            auditMgr?.LogWarningAsAudit(null, $"Drawing {inserts.Key} missing in entity map — created empty mapping.", (int)inserts.Key);
                            entDict = new Dictionary<int, Guid>();
                            map.entityIds[inserts.Key] = entDict;
                        }

                        if (!entDict.TryGetValue(insertLayout.Key, out Guid guid))
                        {
                            auditMgr?.LogWarningAsAudit(null, $"Missing insert {insertLayout.Key} in drawing {inserts.Key} — skipping mapping.", (int)inserts.Key);
                            continue;
                        }

                        if (!map.entityIds.ContainsKey(insertLayout.Value))
                        {
                            map.entityIds[insertLayout.Value] = new Dictionary<int, Guid>();
                            auditMgr?.LogWarningAsAudit(null, $"Referenced layout {insertLayout.Value} missing — created empty entry.", insertLayout.Value);
                        }

                        // Every entity of the referenced drawing is mapped to this insert's Guid.
                        // If several inserts refer to the same drawing, the last one processed
                        // wins.
                        foreach (int key in map.entityIds[insertLayout.Value].Keys)
                        {
                            map.symbolEntToLayoutEnt[map.entityIds[insertLayout.Value][key]] = guid;
                        }

                        // The mapping above is kept even when the referenced drawing data cannot
                        // be loaded; only the room reassignment is skipped.
                        var layout = aProject.GetDrawingData(insertLayout.Value);
                        if (layout == null)
                        {
                            continue;
                        }
                        // The query is deferred, so it is evaluated again at each AddRange that
                        // uses it.
                        IEnumerable<Guid> newInsertGuids = from i in layout.EntMgr.Products
                                                           select i.Guid;

                        //Get the room assignments
                        foreach (Guid key in data.RoomProducts.Keys)
                        {
                            // A room that listed the insert replaces it with every product of the
                            // referenced drawing. Example: [A, G], where G refers to a drawing
                            // with products P1 and P2, becomes [A, P1, P2]. Only the lists change
                            // and the dictionary keys stay the same, so enumerating Keys here is
                            // allowed.
                            if (data.RoomProducts[key].Contains(guid))
                            {
                                data.RoomProducts[key].Remove(guid);
                                data.RoomProducts[key].AddRange(newInsertGuids);
                            }
                        }
                    }
                }
            }

            foreach (var value in aProject.PhaseManager.GetAllOutlines())
            {
                foreach (var line in value.Value)
                {
                    var drawEntity = line.Line;
                    var entity = aProject.GetEntity(drawEntity);
                    // Outline entities that do not resolve, or that are not polylines, are
                    // skipped. For the rest, the indexer requires the outline's drawing to be a
                    // layout.
                    if (entity != null)
                    {
                        if (entity is Polyline polyline)
                        {
                            data.PhaseOutlines.Add(Convert(polyline, map.drawingIds[drawEntity.DrawingID]));
                        }
                    }
                }
            }

            var convertedNodes = new List<Edge>();
            // Each root of the connection tree is walked depth-first, and every child adds edges
            // to the shared list.
            foreach (var node in aProject.Connections.ConnectionTree)
            {
                WalkNodes(ref convertedNodes, node, map, data.ProductLocations);
            }

            data.Connections = convertedNodes;
            // The user's disabled-audit list is assigned directly and is not copied.
            data.IgnoredAudits = aProject.settings.User.DisabledAudits;

            foreach (DrawingEntity entity in aProject.Connections.AirConnectionTree.GetAllAccessPoints())
            {
                List<DrawingEntity> roomEntities = aProject.Connections.AirConnectionTree.GetRoomsOnAccesPoint((int)entity.EntityID, (int)entity.DrawingID);
                // Each access point gets a fresh list of room Guids, replacing any earlier list
                // for the same key. Both the access point and each of its rooms must be in the
                // entity map.
                data.RadioInsertRoomAssignments[map.entityIds[entity.DrawingID][(int)entity.EntityID]] = new List<Guid>();
                foreach (DrawingEntity roomEntity in roomEntities)
                {
                    data.RadioInsertRoomAssignments[map.entityIds[entity.DrawingID][(int)entity.EntityID]].Add(map.entityIds[roomEntity.DrawingID][(int)roomEntity.EntityID]);
                }
            }

            return (data, map);
        }

        /// <summary>
        /// Walks the tree pre-order and emits one Edge per child whose parent is non-null and whose
        /// parent drawing has an entity map. A child that fails that test is skipped together with
        /// its whole subtree, because the recursion happens only inside the test.
        /// </summary>
        private static void WalkNodes(ref List<Edge> convertedNodes, ConnectionNode node, BaseDesigner.Cloud.MappingToCloud map, IEnumerable<ProductLocation> locations)
        {
            foreach (var child in node.Children)
            {
                if (child.Parent != null && map.entityIds.ContainsKey(child.Parent.DrawingID))
                {
                    // The endpoints are found by a linear scan of all locations. FirstOrDefault
                    // leaves From or To null when no location carries the mapped Guid.
                    var from = locations.Where(x => x.ID == map.entityIds[child.Parent.DrawingID][child.Parent.Product.ID]).FirstOrDefault();
                    var to = locations.Where(x => x.ID == map.entityIds[child.DrawingID][child.Product.ID]).FirstOrDefault();
                    var edge = Convert(node, child.Guid, from, to, map.productIds[child.WireTypeID]);
                    // A wire is attached only when WireID is positive, resolves in the child
                    // drawing's entity map, and that drawing is a layout.
                    if (child.WireID > 0 && map.entityIds.ContainsKey(child.DrawingID) && map.entityIds[child.DrawingID].ContainsKey(child.WireID) && map.drawingIds.ContainsKey(child.DrawingID))
                    {
                        edge.Wire = new SharedData.Data.Entity() { ID = map.entityIds[child.DrawingID][child.WireID], DrawingID = map.drawingIds[child.DrawingID] };
                    }
                    // nodeIds maps the child's int ID to the edge ID, which is the child's Guid.
                    map.nodeIds[child.ID] = edge.ID;
                    convertedNodes.Add(edge);

                    if (child.HasChildren)
                    {
                        WalkNodes(ref convertedNodes, child, map, locations);
                    }
                }
            }
        }
        internal static SharedData.Data.Units Convert(BaseDesigner.Project.Units units)
        {
            var converted = new SharedData.Data.Units();
            converted.LayoutUnits = (SharedData.Data.Units.Length)units.LayoutUnits;
            converted.PageUnits = (SharedData.Data.Units.Length)units.PageUnits;

            return converted;
        }
        /// <summary>
        /// The array keeps the input order of the points.
        /// </summary>
        private static SharedData.Data.Vector3[] Convert(IList<BaseDesigner.Drawing.Vector3> pts)
        {
            var ret = new List<SharedData.Data.Vector3>();
            foreach (var pt in pts)
            {
                ret.Add(Convert(pt));
            }

            return ret.ToArray();
        }
        private static SharedData.Data.Vector3 Convert(BaseDesigner.Drawing.Vector3 pt)
        {
            var ret = new SharedData.Data.Vector3();
            ret.X = pt.X;
            ret.Y = pt.Y;
            ret.Z = pt.Z;

            return ret;
        }
        /// <summary>
        /// The definition ID is the product Guid, the same value PrepareData stores in productIds.
        /// </summary>
        internal static ProductDefinition Convert(BaseDesigner.Information.Product product)
        {
            var converted = new ProductDefinition();

            converted.Catalog = product.Catalog;
            converted.Manufacturer = product.Manufacturer;
            converted.ID = product.Guid;
            converted.Kind = Convert(product.Type);
            converted.Category = product.Category;
            converted.IsEmergency = product.IsEmergency;
            converted.IsCritical = product.IsCritical;
            converted.IsTunableWhite = product.IsTuneableWhiteFixture();

            return converted;
        }
        internal static ProductDefinition.ProductType Convert(Product.ObjectType type)
        {
            // The enum is shifted by one, so an ObjectType with value 0 becomes the ProductType
            // with value 1.
            return (ProductDefinition.ProductType)(((int)type) + 1);
        }
        private static SharedData.Data.Drawing Convert(BaseDesignerData dwg)
        {
            SharedData.Data.Drawing drawing = new SharedData.Data.Drawing();
            drawing.Name = dwg.Name;
            drawing.ID = dwg.Guid;
            return drawing;
        }
        /// <summary>
        /// SwitchZone is set from the attribute's Value only when that attribute exists; otherwise
        /// it keeps its default.
        /// </summary>
        private static ProductLocation Convert(ProductInsert insert, Guid definitionID, Guid drawingID, int uid)
        {
            ProductLocation used = new ProductLocation()
            {
                Position = Convert(insert.Basepoint),
                ID = insert.Guid,
                ProductID = definitionID,
                DrawingID = drawingID,
                VCUniqueID = uid
            };

            // Attributes may be null, as the NPS check in the caller also allows.
            if (insert.Attributes != null && insert.Attributes.ContainsKey("SwitchZone"))
            {
                used.SwitchZone = insert.Attributes["SwitchZone"].Value;
            }

            return used;
        }
        /// <summary>
        /// The room label becomes the Name, and the room Height becomes the CeilingHeight.
        /// </summary>
        private static SharedData.Data.Room Convert(BaseDesigner.Drawing.Room room, Guid drawingID)
        {
            return new SharedData.Data.Room()
            {
                Name = room.Label,
                CeilingHeight = room.Height,
                Verticies = Convert(room.Vertices),
                ID = room.Guid,
                DrawingID = drawingID
            };
        }
        private static SharedData.Data.Line Convert(BaseDesigner.Drawing.Polyline polyline, Guid drawingID)
        {
            return new SharedData.Data.Line()
            {
                Verticies = Convert(polyline.Vertices),
                ID = polyline.Guid,
                DrawingID = drawingID
            };
        }
        private static SharedData.Data.Entity Convert(BaseDesigner.Drawing.Entity entity, Guid drawingID)
        {
            return new SharedData.Data.Entity()
            {
                ID = entity.Guid,
                DrawingID = drawingID
            };
        }

        /// <summary>
        /// The edge takes its ID from the child but its ChildNumber from the parent node passed in.
        /// </summary>
        private static Edge Convert(BaseDesigner.Information.ConnectionNode node, Guid childId, ProductLocation parent , ProductLocation insert, Guid wireType)
        {
            return new Edge()
            {
                ID = childId,
                From = parent,
                To = insert,
                WireDefinition = wireType,
                ChildNumber = node.ChildNumber
            };
        }
        /// <summary>
        /// A null input returns null. Otherwise all listed flags and counts are copied, and the
        /// wire rules are copied through a new dictionary.
        /// </summary>
        private static SharedData.Data.ConnectivityProperties Convert(BaseDesigner.Products.ConnectivityProperties prop)
        {
            if (prop == null) return null;
            return new SharedData.Data.ConnectivityProperties()
            {
                IsnLightAir = prop.IsnLightAir,
                IsBatteryPowered = prop.IsBatteryPowered,
                IsJOT = prop.IsJOT,
                IsNetworkLevel = prop.IsNetworkLevel,
                IsnLight = prop.IsnLight,
                NetworkSize = prop.NetworkSize,
                MaxChildren = prop.MaxChildren,
                WireConnectionRules = Convert(prop.WireConnectionRules),
                Priority = prop.Priority,
                DaliAddressCount = prop.DaliAddressCount
            };
        }
        /// <summary>
        /// Every converted rule gets the Kind member named here, whatever its source. Only
        /// Buspower, BlocksPower and PowersBothWays are passed on.
        /// </summary>
        private static SharedData.Data.BuspowerRule Convert(BaseDesigner.Products.BuspowerRule prop)
        {
            if (prop == null) return null;
            SharedData.Data.BuspowerRule rule = new SharedData.Data.BuspowerRule(SharedData.Data.BuspowerRule.Kind.nLight, prop.Buspower, prop.BlocksPower, prop.PowersBothWays);

            return rule;
        }
        /// <summary>
        /// This is the reverse of the conversion above, with the same fields except
        /// DaliAddressCount, which is left at its default.
        /// </summary>
        internal static Products.ConnectivityProperties Convert(SharedData.Data.ConnectivityProperties prop)
        {
            if (prop == null) return null;
            return new Products.ConnectivityProperties()
            {
                IsnLightAir = prop.IsnLightAir,
                IsBatteryPowered = prop.IsBatteryPowered,
                IsJOT = prop.IsJOT,
                IsNetworkLevel = prop.IsNetworkLevel,
                IsnLight = prop.IsnLight,
                NetworkSize = prop.NetworkSize,
                MaxChildren = prop.MaxChildren,
                WireConnectionRules = Convert(prop.WireConnectionRules),
                Priority = prop.Priority
            };
        }
        /// <summary>
        /// A null input returns null. Keys are converted by numeric cast, and each rule keeps only
        /// its Count.
        /// </summary>
        private static Dictionary<SharedData.Data.WireConnectionRule.ConnectionWire, SharedData.Data.WireConnectionRule> Convert(Dictionary<BaseDesigner.Products.WireConnectionRule.ConnectionWire, BaseDesigner.Products.WireConnectionRule> wireRules)
        {
            if (wireRules == null) return null;
            var converted = new Dictionary<SharedData.Data.WireConnectionRule.ConnectionWire, SharedData.Data.WireConnectionRule>();
            foreach (var kvp in wireRules)
            {
                converted[Convert(kvp.Key)] = Convert(kvp.Value);
            }
            return converted;
        }

        private static Dictionary<BaseDesigner.Products.WireConnectionRule.ConnectionWire, BaseDesigner.Products.WireConnectionRule> Convert(Dictionary<SharedData.Data.WireConnectionRule.ConnectionWire, SharedData.Data.WireConnectionRule> wireRules)
        {
            if (wireRules == null) return null;
            var converted = new Dictionary<BaseDesigner.Products.WireConnectionRule.ConnectionWire, BaseDesigner.Products.WireConnectionRule>();
            foreach (var kvp in wireRules)
            {
                converted[Convert(kvp.Key)] = Convert(kvp.Value);
            }
            return converted;
        }
        private static SharedData.Data.WireConnectionRule.ConnectionWire Convert(BaseDesigner.Products.WireConnectionRule.ConnectionWire wire)
        {
            // Values are the same
            return (SharedData.Data.WireConnectionRule.ConnectionWire)wire;
        }
        private static BaseDesigner.Products.WireConnectionRule.ConnectionWire Convert(SharedData.Data.WireConnectionRule.ConnectionWire wire)
        {
            // Values are the same
            return (BaseDesigner.Products.WireConnectionRule.ConnectionWire)wire;
        }
        private static SharedData.Data.WireConnectionRule Convert(BaseDesigner.Products.WireConnectionRule wire)
        {
            return new SharedData.Data.WireConnectionRule(wire.Count);
        }
        private static BaseDesigner.Products.WireConnectionRule Convert(SharedData.Data.WireConnectionRule wire)
        {
            return new BaseDesigner.Products.WireConnectionRule(wire.Count);
        }
        /// <summary>
        /// Entities are grouped by DrawingID, and one project message is made per group whose
        /// drawing resolves. Groups with unknown drawings are dropped, so the result can be empty.
        /// A message with no entities becomes a single message with drawing -1, no entities and no
        /// quick fixes. Every message gets audit null and ID 0, and Source must be non-null.
        /// </summary>
        public static List<AuditMessage> Convert(SharedData.Data.AuditMessage aMessage)
        {
            List<AuditMessage> messages = new List<AuditMessage>();

            if (aMessage.Entities != null && aMessage.Entities.Count > 0)
            {
                foreach (var entities in from x in aMessage.Entities
                                         group x by x.DrawingID into g

                                         select g)
                {
                    BaseDesignerData drawing = IXRARIX.Project.Project.Instance.GetDrawingData(entities.Key);
                    if (drawing != null)
                    {
                        // Entities that do not resolve in the project are left out of the message.
                        var cloudMsg = new AuditMessage(null, 0, aMessage.Title, drawing.ID, ConvertAuditEnts(entities));
                        cloudMsg.Description = aMessage.Description;
                        cloudMsg.AuditName = aMessage.Source.Name;
                        // The message type is cast by numeric value between the two enums.
                        cloudMsg.Type = (AuditMessage.MessageType)aMessage.Type;
                        if (aMessage.AuditQuickFixes != null)
                        {
                            // The returned list is not needed here, because the call already
                            // stores it on cloudMsg.
                            Convert(aMessage.AuditQuickFixes, cloudMsg);
                        }
                        messages.Add(cloudMsg);
                    }
                }
            }
            else
            {
                var cloudMsg = new AuditMessage(null, 0, aMessage.Title, -1, null);
                cloudMsg.Description = aMessage.Description;
                cloudMsg.AuditName = aMessage.Source.Name;
                cloudMsg.Type = (AuditMessage.MessageType)aMessage.Type;

                messages.Add(cloudMsg);
            }
           
            return messages;
        }

        /// <summary>
        /// Builds a project fix for each incoming fix and then replaces msg.AuditQuickFixes with
        /// the new list, dropping any fixes it held before.
        /// </summary>
        public static List<AuditQuickFix> Convert(List<IXRARIX.SharedData.Data.AuditQuickFix> fixes, AuditMessage msg)
        {
            List<AuditQuickFix> ret = new List<AuditQuickFix>();
            foreach (var fix in fixes)
            {
                AuditQuickFix cloudFix = new AuditQuickFix(fix.Message, msg, (AuditQuickFix.FixType)fix.Type);
                cloudFix.CanApplyAll = fix.CanApplyAll;
                cloudFix.CommandName = fix.CommandName;
                cloudFix.OptionalArgs = fix.OptionalArgs;
                cloudFix.Entities = ConvertAuditEnts(fix.Entities);
                cloudFix.UseTooltipEnt = fix.UseTooltipEnt;
                ret.Add(cloudFix);
            }
            msg.AuditQuickFixes = ret;
            return ret;
        }
        /// <summary>
        /// Flattens the results: one engine message can yield several project messages or none.
        /// </summary>
        public static List<AuditMessage> Convert(List<IXRARIX.SharedData.Data.AuditMessage> messages)
        {
            List<AuditMessage> ret = new List<AuditMessage>();
            foreach (var aMessage in messages)
            {
                var converted = Convert(aMessage);
                if (converted != null) ret.AddRange(converted);
            }

            return ret;
        }

        /// <summary>
        /// Null IDs and entities that cannot be found are skipped; the order of the rest is kept.
        /// </summary>
        private static List<Drawing.Entity> ConvertAuditEnts(IEnumerable<IXRARIX.SharedData.Data.Entity> ids)
        {
            List<Drawing.Entity> tipEnts = new List<Drawing.Entity>();
            foreach (var id in ids)
            {
                if (id != null)
                {
                    Drawing.Entity ent = IXRARIX.Project.Project.Instance.GetEntity(id.DrawingID, id.ID);
                    if (ent != null)
                    {
                        tipEnts.Add(ent);
                    }
                }
            }

            return tipEnts;
        }
    }
}
