using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.EntityManager
{
    using Project = IXRARIX.Project;
    public partial class EntityManager 
    {
        /// <summary>
        /// Checks the line thickness and repeat verts.
        /// </summary>
        private void FixLineThicknessAndRepeatVerts()
        {
            // Polylines left with fewer than two vertices are collected here and removed only
            // after the parallel loop ends, so the buckets are not changed while it is still
            // enumerating them.
            ConcurrentBag<Polyline> badLines = new ConcurrentBag<Polyline>();
            Parallel.ForEach(GetAllEntities(), aEnt =>
            {
                if (aEnt is ILineStylable stylableEnt)
                {
                    // A thickness below 1 is raised to exactly 1. The existing style value is
                    // carried over into the new LineStyle so only the width changes.
                    if (stylableEnt.Style.Thickness < 1)
                    {
                        stylableEnt.Style = new LineStyle(1, stylableEnt.Style.Style);
                    }

                    if (aEnt is Polyline pline)
                    {
                        // Repeated vertices are cleaned first and the count is checked afterwards.
                        // A line whose points were all the same collapses below two vertices and
                        // is then removed.
                        pline.CleanUpRepeatedVerticies();
                        if (pline.Vertices.Length < 2)
                        {
                            badLines.Add(pline);
                        }
                    }
                }
            });

            RemoveEntities(badLines.ToArray());
        }

        /// <summary>
        /// Gets the product label.
        /// </summary>
        /// <param name="prod">The product.</param>
        /// <returns></returns>
        public string GetProductLabel(ProductInsert prod)
        {
            if (prod != null)
            {
                var product = Project.Project.Instance.ProductSchedule.GetProduct(prod.ProductID);
                // Null is returned both when the product is unknown and when its catalog is empty.
                if (product != null && !string.IsNullOrEmpty(product.Catalog))
                {
                    return product.Catalog;
                }
            }
            return null;
        }

        /// <summary>
        /// Cleans up entities.
        /// </summary>
        public void CleanupEntities()
        {
            List<int> entsToRemove = new List<int>();

            // An entity can be listed more than once, for example empty text that also has an ID
            // below 1. A repeat removal finds nothing and returns null, so nothing is reported
            // twice.
            foreach (Text text in GetAllType<Text>())
            {
                if (string.IsNullOrEmpty(text.Content))
                {
                    entsToRemove.Add(text.ID);
                }
            }

            foreach (Polyline polyline in GetAllType<Polyline>())
            {
                // A polyline needs at least two vertices to draw anything.
                if (polyline.Vertices.Length < 2)
                {
                    entsToRemove.Add(polyline.ID);
                }
                else if (polyline.Vertices.Length == 2)
                {
                    //Check it's not just a line with same start and end vertices                    
                    if (polyline.Vertices[0] == polyline.Vertices[1])
                    {
                        entsToRemove.Add(polyline.ID);
                    }
                }
            }

            foreach (Arc arc in GetAllType<Arc>())
            {
                if (arc.Radius <= 0)
                {
                    entsToRemove.Add(arc.ID);
                }
            }

            foreach (Rectangle rect in GetAllType<Rectangle>())
            {
                // Only an exact zero width or length is removed. Negative sizes are kept.
                if (rect.Width == 0 || rect.Length == 0)
                {
                    entsToRemove.Add(rect.ID);
                }
            }

            foreach (var ent in GetAllEntities())
            {
                // Any entity with an ID below 1 is removed, whatever its type.
                if (ent.ID < 1)
                {
                    entsToRemove.Add(ent.ID);
                }
            }

            RemoveEntities(entsToRemove);
        }

        #region Adding, Updating, Taking & Set Ents

        /// <summary>
        /// Adds to manager.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <param name="ent">The ent.</param>
        /// <param name="bucket">The bucket.</param>
        /// <param name="allowActiveLayerOverride">if set to <c>true</c> [allow active layer override].</param>
        public void AddToManager(int layer, Entity ent, Bucket bucket, bool allowActiveLayerOverride = true)
        {
            ent.Layer = layer;
            // The active layer overrides the requested layer unless the override is turned off or
            // the active layer is a system layer. In either of those cases the passed layer is
            // kept.
            if (allowActiveLayerOverride && Layers.ActiveLayer != null && !Layers.ActiveLayer.IsSystemLayer)
            {
                ent.Layer = Layers.ActiveLayer.ID;      //we want all ents to be auto assigned to the active layer
            }

            // TryAdd silently ignores an ID that is already present, so a duplicate add leaves the
            // earlier entity in place. The casts for Products, Rooms and Blocks throw
            // InvalidCastException if the entity is not of the matching type.
            switch (bucket)
            {
                case Bucket.Background: background.TryAdd(ent.ID, ent); break;
                // Adding a product invalidates the cached lookups, which may otherwise miss the
                // new product.
                case Bucket.Products: products.TryAdd(ent.ID, (ProductInsert)ent); InvalidateLookups(); break;
                case Bucket.Wires: wires.TryAdd(ent.ID, ent); break;
                // A new room clears the RF calculations, since results computed before the room
                // was added no longer cover it.
                case Bucket.Rooms: rooms.TryAdd(ent.ID, (Room)ent); RaiseClearRFCalcs(); break;
                case Bucket.Blocks: blocks.TryAdd(ent.ID, (BlockDefinition)ent); break;
                default: background.TryAdd(ent.ID, ent); break;
            }

            HasAutoSaveChanges = true;
        }

        /// <summary>
        /// Takes the ents from the passed list, should normally be only used for undo/redo or copy paste
        /// </summary>
        /// <param name="ents">The ents.</param>
        public void TakeUndoRedoEnts(IList<Entity> ents)
        {
            if (ents != null)
            {
                HasAutoSaveChanges = true;
                foreach (Entity ent in ents)
                {
                    bool added = false;
                    // The order of these checks decides the bucket. A ProductInsert also matches
                    // the later type tests, so it has to be caught first.
                    if (ent is ProductInsert prod)      //products have to be checked first as they are based off polylines and would get added to the lines backgruond list
                    {
                        added = true;
                        // The indexer overwrites any entry that already has this ID. AddToManager
                        // instead uses TryAdd, which keeps the existing entry.
                        products[ent.ID] = prod;
                    }
                    else if (ent is IConnectable con)
                    {
                        // A connectable item with ConnectionID 0 or less is not treated as wiring.
                        // It drops through to the background bucket.
                        if ( con.ConnectionID > 0)
                        {
                            wires[ent.ID] = ent;
                            added = true;
                        }
                    }
                    else if (ent is Room)
                    {
                        rooms[ent.ID] = (Room)ent;
                        added = true;
                    }
                    else if (ent is BlockInsert)
                    {
                        // A BlockInsert is relinked to its definition when one is already loaded,
                        // but added stays false, so the insert itself is stored in the background
                        // bucket. A definition that arrives later in the same list is not linked
                        // back.
                        var bl = (BlockInsert)ent;

                        if (blocks.ContainsKey(bl.BlockID))
                        {
                            bl.BlockReference = blocks[bl.BlockID];
                        }
                    }
                    else if (ent is BlockDefinition)
                    {
                        var block = (BlockDefinition)ent;
                        blocks[block.ID] = block;
                        added = true;
                    }

                    // Anything not claimed by a typed bucket, including unknown types, ends up in
                    // the background.
                    if (!added)
                    {
                        background[ent.ID] = ent;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the ents directly, this is used on loading and should not normally be used otherwise
        /// </summary>
        /// <param name="ents"></param>
        public void SetEntities(IList<Entity> ents)
        {
            TakeUndoRedoEnts(ents);
            // The ID manager is seeded only after every entity has been taken in, so newly issued
            // IDs are based on the highest loaded ID.
            IdentityManager = new IDManager(GetHighestID());
        }
        #endregion
        #region Child & Static Manager Lookups

        /// <summary>
        /// Background Entities return
        /// </summary>
        public Entity[] BackgroundEntities { get { return background.Values.ToArray(); } }

        /// <summary>
        /// Gets the products.
        /// </summary>
        public ProductInsert[] Products { get { return products.Values.ToArray(); } }

        /// <summary>
        /// Gets the blocks.
        /// </summary>
        public BlockDefinition[] Blocks { get { return blocks.Values.ToArray(); } }
        #endregion
        #region Product lookups

        /// <summary>
        /// Gets all products that are defined as being able to have multiple boards attached
        /// </summary>
        /// <returns></returns>
        public List<ProductInsert> GetInsertsThatCanHaveMultipleChildren()
        {
            List<ProductInsert> fnd = new List<ProductInsert>();
            var prods = Project.Project.Instance.ProductSchedule.GetProductsSupportMultipleChildren();
            foreach(var aProd in prods)
            {
                fnd.AddRange(GetProductsByProductID(aProd.ID));
            }

            return fnd;
        }

        /// <summary>
        /// Gets the inserts with catalog containing.
        /// </summary>
        /// <param name="searchString">The search string.</param>
        /// <returns></returns>
        public List<ProductInsert> GetInsertsWithCatalogContaining(string searchString)
        {
            List<ProductInsert> fnd = new List<ProductInsert>();
            var prods = Project.Project.Instance.ProductSchedule.SearchProductsByCatalog(searchString);
            foreach (var aProd in prods)
            {
                fnd.AddRange(GetProductsByProductID(aProd.ID));
            }

            return fnd;
        }

        /// <summary>
        /// Gets the inserts that are n light air bridge.
        /// </summary>
        /// <returns></returns>
        public List<ProductInsert> GetInsertsThatAreNLightAirBridge()
        {
            List<ProductInsert> fnd = new List<ProductInsert>();
            var prods = Project.Project.Instance.ProductSchedule.GetNLightAirAccessPoints();
            foreach (var aProd in prods)
            {
                fnd.AddRange(GetProductsByProductID(aProd.ID));
            }

            return fnd;
        }
        #endregion
        #region Product Block Lookups

        /// <summary>
        /// Gets the product symbols.
        /// </summary>
        public BlockDefinition[] GetProductSymbols()
        {
            return productBlocks.Values.ToArray();
        }

        #endregion
        #region Layer Lookups

        /// <summary>
        /// Gets the layers.
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, Layer> GetLayers()
        {
            Dictionary<int, Layer> layers = new Dictionary<int, Layer>();
            foreach (var l in Layers.GetLayers)
            {
                layers.Add(l.ID, l);
            }
            return layers;
        }

        /// <summary>
        /// Gets the entities from the specified layer.
        /// </summary>
        /// <param name="layerID">The layer id.</param>
        /// <param name="IncludeChildLayers">if set to <c>true</c> [include child layers].</param>
        /// <returns></returns>
        public Entity[] GetEntitiesByLayer(int layerID, bool IncludeChildLayers = false)
        {
            var layer = Layers.GetLayer(layerID);
            if (layer != null)
            {
                // The search covers the background, rooms, products and wires buckets. Block
                // definitions are never returned by a layer lookup.
                ConcurrentBag<Entity> entsOnLayer = new ConcurrentBag<Entity>();

                //search background items only - this is faster for large drawings
                Parallel.ForEach(background.Values, ent => FindEntsOnLayer(layerID, ent, entsOnLayer));

                if (IncludeChildLayers)
                {
                    foreach (var child in layer.GetChildren)
                    {
                        // Each child call also includes its own children, so the whole subtree
                        // beneath the layer is gathered.
                        Entity[] chilEntities = GetEntitiesByLayer(child.ID, true);
                        if (chilEntities != null)
                        {
                            foreach (var ent in chilEntities)
                            {
                                entsOnLayer.Add(ent);
                            }
                        }
                    }
                }
                //seperate for each on the other buckets. this does not seem to work as well when all parts of a foreach are grouped together
                Parallel.ForEach(rooms.Values, ent => FindEntsOnLayer(layerID, ent, entsOnLayer));
                Parallel.ForEach(products.Values, ent => FindEntsOnLayer(layerID, ent, entsOnLayer));
                Parallel.ForEach(wires.Values, ent => FindEntsOnLayer(layerID, ent, entsOnLayer));

                return entsOnLayer.ToArray();
            }
            else
            {
                // An unknown layer ID gives an empty array rather than null.
                return new Entity[0];
            }
        }

        private void FindEntsOnLayer(int layerID, Entity ent, ConcurrentBag<Entity> found)
        {
            if (ent.Layer == layerID)
            {
                found.Add(ent);
            }
        }
        #endregion
        #region General Lookups

        /// <summary>
        /// Finds the products in a certain radius orders by closest to furthest
        /// </summary>
        /// <param name="center">The center.</param>
        /// <param name="radius">The radius.</param>
        /// <returns></returns>
        public ProductInsert[] FindProductsInRadius(ProductInsert center, double radius)
        {
            Dictionary<ProductInsert, double> fnd = new Dictionary<ProductInsert, double>();

            //helps with lower radius values
            foreach (ProductInsert insert in Products)
            {
                // The center insert is excluded by reference. A different insert at the same spot
                // is still returned.
                if (insert != center)
                {
                    // Inserts that share the center's basepoint are always included with distance
                    // 0, even when the radius is 0 or negative.
                    if (center.Basepoint != insert.Basepoint)
                    {
                        double distance = Vector3.Distance(center.Basepoint, insert.Basepoint);
                        // The comparison is strict. For example, a center at (0,0,0) and an insert
                        // at (3,4,0) are 5 apart, so they match for a radius of 6 but not for a
                        // radius of 5.
                        if (distance < radius)
                        {
                            fnd[insert] = distance;
                        }
                    }
                    else
                    {
                        fnd[insert] = 0;
                    }
                }
            }

            if (fnd.Count > 0)
            {
                // Results are ordered from closest to furthest. Several products tied at distance
                // 0 come out in no guaranteed relative order.
                return fnd.OrderBy(x => x.Value).Select(x => x.Key).ToArray();
            }

            //nothing found so return new empty array
            return new ProductInsert[] { };
        }

        /// <summary>
        /// Finds the products in a certain radius from a point orders by closest to furthest
        /// </summary>
        /// <param name="center">The center.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="ignoreZ">if set to <c>true</c> [ignore z].</param>
        /// <returns></returns>
        public ProductInsert[] FindProductsInRadius(Vector3 center, double radius, bool ignoreZ = false)
        {
            Dictionary<ProductInsert, double> fnd = new Dictionary<ProductInsert, double>();

            //helps with lower radius values
            foreach (ProductInsert insert in Products)
            {
                // Equality here compares all three coordinates, even when ignoreZ is set. A
                // product directly above or below the center therefore goes through the distance
                // path, where ignoreZ makes its distance 0.
                if (center != insert.Basepoint)
                {
                    double distance;
                    // With ignoreZ both points are flattened to Z = 0. For example, (0,0,0) and
                    // (3,4,10) measure 5 instead of about 11.18.
                    if (ignoreZ)
                    {
                        Vector3 a = new Vector3(center.X, center.Y, 0);
                        Vector3 b = new Vector3(insert.Basepoint.X, insert.Basepoint.Y, 0);
                        distance = Vector3.Distance(a, b);
                    }
                    else
                    {
                        distance = Vector3.Distance(center, insert.Basepoint);
                    }

                    if (distance < radius)
                    {
                        fnd[insert] = distance;
                    }
                }
                else
                {
                    fnd[insert] = 0;
                }

            }

            if (fnd.Count > 0)
            {
                return fnd.OrderBy(x => x.Value).Select(x => x.Key).ToArray();
            }

            //nothing found so return new empty array
            return new ProductInsert[] { };
        }

        /// <summary>
        /// Finds any text items that in the background that have a connectionID set.  This allows a transition between verion 11 and 12.
        /// </summary>
        private void MoveConnectionTextFromBackgroundToWires()
        {
            List<Text> backgroundText = new List<Text>();

            if (background != null && background.Count > 0)
            {
                foreach (var aItem in background.Values)
                {
                    // Only text with a positive ConnectionID is moved. The items are gathered
                    // first and moved afterwards, so the scan finishes before any bucket changes.
                    if (aItem is Text thisText && thisText.ConnectionID > 0)
                    {
                        backgroundText.Add(thisText);
                    }
                }

                foreach(var aText in backgroundText)
                {
                    Entity removedEnt = null;       //unused
                    background.TryRemove(aText.ID, out removedEnt);
                    // TryAdd does nothing if wires already holds this ID, although the text has
                    // already been taken out of the background.
                    wires.TryAdd(aText.ID, aText);
                }
            }
        }

        /// <summary>
        /// Gets the entities that have the connection ID passed.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public Entity[] GetEntitiesByConnectionID(int id)
        {
            // Only the wires bucket is searched. Connected items are expected to live there, not
            // in the background.
            var wireWires = wires.Values.ToArray();
            List<Entity> fnd = new List<Entity>();
            this.FindEntByConnectionID(wireWires, id, ref fnd);

            return fnd.ToArray();
        }

        private void FindEntByConnectionID(IList<Entity> ents, int id, ref List<Entity> found)
        {
            foreach (Entity ent in ents)
            {
                if (ent is IConnectable con)
                {
                    // An id of 0 or less never matches, because only positive connection IDs
                    // count.
                    if ( con.ConnectionID > 0 && con.ConnectionID == id)
                    {
                        found.Add(ent);         //this could be a text or a polyline
                    }
                }
            }
        }

        /// <summary>
        /// Returns a drawing Entity for the passed ID
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public Entity GetEntity(int id)
        {
            // Buckets are checked in a fixed order: products, wires, rooms, background, blocks. If
            // the same ID exists in more than one bucket, the first match wins.
            if (products.ContainsKey(id))
            {
                return products[id];
            }
            else if (wires.ContainsKey(id))
            {
                return wires[id];
            }
            else if (rooms.ContainsKey(id))
            {
                return rooms[id];
            }
            else if (background.ContainsKey(id))
            {
                return background[id];
            }
            else if (blocks.ContainsKey(id))
            {
                return blocks[id];
            }

            return null;
        }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public Entity GetEntity(Guid id)
        {
            // This is a linear scan over every entity, and it returns null when no entity has the
            // Guid.
            return GetAllEntities().Where(x => x.Guid == id).FirstOrDefault();
        }

        /// <summary>
        /// Gets a block ref.
        /// </summary>
        /// <param name="ID">The identifier.</param>
        /// <returns></returns>
        public BlockDefinition GetBlock(int ID)
        {
            // Drawing blocks take precedence over product blocks when both hold the same ID.
            if (blocks.ContainsKey(ID))
            {
                return blocks[ID];
            }
            else if(productBlocks.ContainsKey(ID))
            {
                return productBlocks[ID];
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Gets a block ref.
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Entity GetProductOrBlockOrBlockDef(int ID)
        {
            if (products.ContainsKey(ID))
            {
                return products[ID];
            }
            else if (blocks.ContainsKey(ID))
            {
                return blocks[ID];
            }
            else if (productBlocks.ContainsKey(ID))
            {
                return productBlocks[ID];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a shared block ref.
        /// </summary>
        /// <param name="productID">The identifier.</param>
        /// <returns></returns>
        public BlockDefinition GetProductBlock(int productID)
        {
            if (SensorPatternMgr != null)
            {
                return SensorPatternMgr.GetProductBlockDef(productID);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the product entity marker.
        /// </summary>
        /// <param name="ID">The identifier.</param>
        /// <returns></returns>
        public ProductInsert GetProductInstance(int ID)
        {
            if (products.ContainsKey(ID))
            {
                return products[ID];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the products.
        /// </summary>
        /// <returns></returns>
        public ProductInsert[] GetAllProducts()
        {
            return products.Values.ToArray();
        }

        /// <summary>
        /// Gets all wires.
        /// </summary>
        /// <returns></returns>
        public Entity[] GetAllWires()
        {
            return wires.Values.ToArray();
        }

        /// <summary>
        /// Gets the entity con.
        /// </summary>
        /// <param name="ID">The identifier.</param>
        /// <returns></returns>
        public Entity GetConnectionEnt(int ID)
        {
            if (wires.ContainsKey(ID))
            {
                return wires[ID];
            }
            else
            {
                return null;
            }
        }
        #endregion
        #region Removing Data

        /// <summary>
        /// Removes the entity.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public Entity RemoveEntity(int id, bool closeTabs = true)
        {
            Entity removed = null;

            // The finally block runs after the return value has been set, so open tabs are closed
            // for whatever was actually removed.
            try
            {
                HasAutoSaveChanges = true;

                if (products.ContainsKey(id))
                {
                    products.TryRemove(id, out ProductInsert value);
                    removed = value;
                    return removed;
                }
                else if (wires.ContainsKey(id))
                {
                    wires.TryRemove(id, out removed);
                    return removed;
                }
                else if (rooms.ContainsKey(id))
                {
                    Room aroom = rooms[id];
                    // Removing a room also drops its entry from the room-to-products lookup, so
                    // that lookup no longer references the deleted room.
                    if (RoomProductsLookup.ContainsKey(aroom))
                    {
                        var list = new List<ProductInsert>();
                        RoomProductsLookup.TryRemove(aroom,out list);
                    }
                    rooms.TryRemove(id, out aroom);
                    removed = aroom;
                    return removed;
                }
                else if (background.ContainsKey(id))
                {
                    background.TryRemove(id, out removed);
                    return removed;
                }
                else if (blocks.ContainsKey(id))
                {
                    blocks.TryRemove(id, out BlockDefinition value);
                    removed = value;
                    return removed;
                }

                // An ID that no bucket holds returns null and closes no tabs, but it still marks
                // the drawing as changed for autosave.
                return null;
            }
            finally
            {
                //attempt to remove any tabs from open designers
                if (Project.Project.Instance.UI != null && removed != null && closeTabs)
                {
                    Project.Project.Instance.UI.RemoveTabsForDeletedEntities(ParentDesignerID, new Entity[] { removed });
                }
            }
        }

        /// <summary>
        /// Removes the specified entity from the system
        /// </summary>
        /// <param name="ent">The ent.</param>
        /// <param name="closeTabs">If true then will attempt to close any open designers for this entity.</param>
        /// <returns></returns>
        public Entity RemoveEntity(Entity ent, bool closeTabs = true)
        {
            if (ent != null)
            {
                return RemoveEntity(ent.ID, closeTabs);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Removes list of ents from the system
        /// </summary>
        /// <param name="ents">The ents.</param>
        /// <returns></returns>
        public Entity[] RemoveEntities(IEnumerable<Entity> ents)
        {
            List<Entity> removed = new List<Entity>();
            if (ents != null)
            {
                foreach (Entity ent in ents)
                {
                    if (ent != null)
                    {
                        // Tabs are not closed one at a time here. They are closed once for the
                        // whole batch after the loop.
                        var e = RemoveEntity(ent, false);
                        if (e != null)
                        {
                            removed.Add(e);
                        }
                    }
                }
            }

            // The UI is notified even when nothing was removed, and in that case it receives an
            // empty list.
            if (Project.Project.Instance.UI != null)
            {
                Project.Project.Instance.UI.RemoveTabsForDeletedEntities(ParentDesignerID, removed);
            }

            return removed.ToArray();
        }

        /// <summary>
        /// Removes the entity based on it's ID value
        /// </summary>
        /// <param name="ents">The ents.</param>
        /// <returns></returns>
        public Entity[] RemoveEntities(IEnumerable<int> ents)
        {
            List<Entity> removed = new List<Entity>();
            if (ents != null)
            {
                foreach (int entID in ents)
                {
                    // IDs that are not found are skipped, and duplicate IDs are removed only once.
                    var e = RemoveEntity(entID, false);
                    if (e != null)
                    {
                        removed.Add(e);
                    }
                }
            }

            if (Project.Project.Instance.UI != null)
            {
                Project.Project.Instance.UI.RemoveTabsForDeletedEntities(ParentDesignerID, removed);
            }

            return removed.ToArray();
        }
        #endregion
    }
}
