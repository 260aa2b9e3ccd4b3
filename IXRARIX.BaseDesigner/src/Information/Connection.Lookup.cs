/*
 * Keeps and queries the wire connection tree: a forest of ConnectionNode objects in
 * ConnectionTree, mirrored by two caches. lookUp maps a connection ID to its node, and
 * productLookUp maps a drawing ID, then a product insert ID, to the nodes on that insert. Both
 * caches are rebuilt by walking the tree. Deleting wires or inserts changes the tree first, then
 * removes the drawing entities tagged with the affected connection IDs and records them in a
 * PerDesignEntityChanges. Callers that edit the tree directly must call ResetLookup or
 * RefreshProductLookup afterwards, or lookups may return detached nodes or miss new ones.
 */
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Drawing;
using System.Collections.Generic;
using System;
using IXRARIX.BaseDesigner.EntityManager;
using System.ServiceModel.Configuration;
using System.Linq;
using System.Runtime.CompilerServices;
using IXRARIX.BaseDesigner.Project;
using System.Xml.Serialization;

namespace IXRARIX.BaseDesigner.Information
{
    public partial class Connection
    {
        /// <summary>
        /// A node is a bridge when it carries the default wire type and links to its parent, or to
        /// its first child, on another drawing, and exactly one of the two drawings has a Text
        /// label for its end. For example, a label for the node on page 3 but none for the parent
        /// on page 5 gives true. Labels on both pages, or on neither, gives false for that pair.
        /// </summary>
        public bool isBridgeConnection(ConnectionNode node)
        {
            //1. First Make sure the node is a hornbill wire.
            var hornbill = IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
            // With no default wire type defined, no node can be a bridge.
            if (hornbill == null) return false;
            if (node.WireTypeID != hornbill.ID) return false;

            //2. See if the node points to something on a different page.
            if(node.Parent != null)
            {
                // Only a parent on a different drawing is checked; a parent on the same page never
                // makes a bridge.
                if(node.Parent.DrawingID != node.DrawingID)
                {
                    ConnectionNode parentConnection = node.Parent;

                    var thisPage = IXRARIX.Project.Project.Instance.GetDrawingData(node.DrawingID);
                    var otherPage = IXRARIX.Project.Project.Instance.GetDrawingData(parentConnection.DrawingID);

                    // A label counts as present when any Text entity on the page has a
                    // ConnectionID equal to the node's own ID.
                    bool hasThisLabelHere = thisPage.EntMgr.GetAllEntities().FirstOrDefault(x => x is IXRARIX.BaseDesigner.Drawing.Text t && t.ConnectionID == node.ID) != null;
                    bool hasOtherLabelHere = otherPage.EntMgr.GetAllEntities().FirstOrDefault(y => y is IXRARIX.BaseDesigner.Drawing.Text t && t.ConnectionID == parentConnection.ID) != null;

                    // Returns as soon as the parent side gives a mismatch, so the child side is
                    // checked only when it doesn't.
                    if(hasThisLabelHere != hasOtherLabelHere) return true;

                }
            }

            if(node.HasChildren == true)
            {
                // Only the first child is checked, even when the node has several children.
                if (node.Children[0].DrawingID != node.DrawingID)
                {
                    ConnectionNode childConnection = node.Children[0];

                    var thisPage = IXRARIX.Project.Project.Instance.GetDrawingData(node.DrawingID);
                    var otherPage = IXRARIX.Project.Project.Instance.GetDrawingData(childConnection.DrawingID);

                    bool hasThisLabelHere = thisPage.EntMgr.GetAllEntities().FirstOrDefault(x => x is IXRARIX.BaseDesigner.Drawing.Text t && t.ConnectionID == node.ID) != null;
                    bool hasOtherLabelHere = otherPage.EntMgr.GetAllEntities().FirstOrDefault(y => y is IXRARIX.BaseDesigner.Drawing.Text t && t.ConnectionID == childConnection.ID) != null;

                    if (hasThisLabelHere != hasOtherLabelHere) return true;
                }
            }

            // Reached when there is no cross-drawing neighbour, or every such neighbour has
            // matching label presence.
            return false;
        }

        /// <summary>
        /// After the jump node is built, ResetLookup rebuilds lookUp and every Parent and ParentID
        /// from ConnectionTree, so the caches match the tree's current shape.
        /// </summary>
        public ConnectionNodeJump ConvertConnectionToJump(ConnectionNode parent, ConnectionNode child)
        {
            //make the jump
            ConnectionNodeJump jump = new ConnectionNodeJump(parent, child);

            //reset the look up tables.
            ResetLookup();

            return jump;
        }

        private ConnectionNode FindNode(List<ConnectionNode> children, ProductInsert start, int drawingID, int wireTypeID)
        {
            // Matches on the insert's ID only; the start insert stands in for its ID in the
            // FindProductNode search.
            return FindProductNode(children, start.ID, drawingID, wireTypeID);
        }

        /// <summary>
        /// Returns null, not an empty list, when the drawing has no entity manager, the insert
        /// isn't on that drawing, or the tree hasn't been built. An empty list means the search ran
        /// and found nothing.
        /// </summary>
        public List<ConnectionNode> FindNodeAllWires(int insertID, int drawingID)
        {
            var entMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(drawingID);
            if (entMgr == null) return null;
            var start = entMgr.GetProductInstance(insertID);
            if (start == null) return null;
            if (ConnectionTree == null) return null;
            List<ConnectionNode> found = new List<ConnectionNode>();
            FindNodeAllWiresWorker(ConnectionTree, start, drawingID, ref found);
            return found;
        }

        /// <summary>
        /// Same search as the overload above, but skips the check that the insert is present on the
        /// drawing.
        /// </summary>
        public List<ConnectionNode> FindNodeAllWires(ProductInsert start, int drawingID)
        {
            if (ConnectionTree == null) return null;
            List<ConnectionNode> found = new List<ConnectionNode>();
            FindNodeAllWiresWorker(ConnectionTree, start, drawingID, ref found);
            return found;
        }

        /// <summary>
        /// Collects every node whose product ID and drawing both match, on any wire type. When a
        /// node matches, the search does not go below it, so a node for the same insert nested
        /// under a match is not collected. The search only goes deeper under nodes that don't
        /// match.
        /// </summary>
        private void FindNodeAllWiresWorker(List<ConnectionNode> children, ProductInsert start, int drawingID, ref List<ConnectionNode> found)
        {

            if (children == null) return;
            foreach (ConnectionNode child in children)
            {
                if (child.Product.ID == start.ID && child.DrawingID == drawingID)
                {
                    found.Add(child);
                }
                else
                {
                    FindNodeAllWiresWorker(child.Children, start, drawingID, ref found);
                }
            }
        }

        /// <summary>
        /// Never returns null: with no tree, the worker returns at once and the list stays empty.
        /// </summary>
        public List<ConnectionNode> FindAllNodesOnDrawing(int drawingID)
        {
            List<ConnectionNode> found = new List<ConnectionNode>();
            FindAllNodesOnDrawingWorker(ConnectionTree, drawingID, ref found);
            return found;
        }

        /// <summary>
        /// Unlike the FindNodeAllWires search, this one goes into the children of matching nodes
        /// too, so every node on the drawing is found at any depth.
        /// </summary>
        public void FindAllNodesOnDrawingWorker(List<ConnectionNode> children, int drawingID, ref List<ConnectionNode> found)
        {
            if (children == null) return;
            foreach (ConnectionNode child in children)
            {
                if (child.DrawingID == drawingID)
                {
                    found.Add(child);
                }
                FindAllNodesOnDrawingWorker(child.Children, drawingID, ref found);
            }
        }

        /// <summary>
        /// Resets the connection lookup table.
        /// </summary>
        public void ResetLookup()
        {
            // Clearing first drops entries for nodes that are no longer in the tree.
            lookUp.Clear();
            BuildLookUp(ConnectionTree, null);
        }

        /// <summary>
        /// Walks the whole forest depth first, adding each node to lookUp and rewriting its Parent
        /// and ParentID from its actual place in the tree. If two nodes share an ID, the one
        /// visited later replaces the earlier one in lookUp.
        /// </summary>
        private void BuildLookUp(List<ConnectionNode> children, ConnectionNode parent = null)
        {
            if (children == null) return;
            foreach (var child in children)
            {
                lookUp[child.ID] = child;
                if (parent != null)
                {
                    child.Parent = parent;
                    child.ParentID = child.Parent.ID;
                }
                else
                {
                    // Top-level nodes get ParentID -1, which matches what the delete code writes
                    // when it detaches a node.
                    child.Parent = null;
                    child.ParentID = -1;
                }
                if (child.HasChildren)
                {
                    BuildLookUp(child.Children, child);
                }
            }
        }

        /// <summary>
        /// Safe to call on a node absent from either cache. The productLookUp step removes the
        /// whole list for the node's product on its drawing, not just this node. Other nodes on the
        /// same insert stay missing from QuickFindProductNodes until the product lookup is rebuilt.
        /// </summary>
        private void RemoveFromLookUps(ConnectionNode node)
        {
            if (lookUp != null)
            {
                if (lookUp.ContainsKey(node.ID)) lookUp.Remove(node.ID);
            }
            if (productLookUp != null)
            {
                if (productLookUp.ContainsKey(node.DrawingID))
                {
                    if (node.Product != null)
                    {
                        if (productLookUp[node.DrawingID] != null)
                        {
                            if (productLookUp[node.DrawingID].ContainsKey(node.Product.ID))
                            {
                                productLookUp[node.DrawingID].Remove(node.Product.ID);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds nodes to productLookUp without clearing it first, so callers clear it before a
        /// rebuild. Building twice without a clear would list each node twice. Nodes with no
        /// Product are skipped, but their children are still visited.
        /// </summary>
        private void BuildProductLookUp(List<ConnectionNode> children)
        {
            if (productLookUp == null)
            {
                productLookUp = new Dictionary<int, Dictionary<int, List<ConnectionNode>>>();
            }
            if (children == null) return;
            foreach (var child in children)
            {
                if (child.Product != null)
                {
                    if (!productLookUp.ContainsKey(child.DrawingID))
                    {
                        productLookUp[child.DrawingID] = new Dictionary<int, List<ConnectionNode>>();
                    }
                    if (!productLookUp[child.DrawingID].ContainsKey(child.Product.ID))
                    {
                        productLookUp[child.DrawingID][child.Product.ID] = new List<ConnectionNode>();
                    }
                    productLookUp[child.DrawingID][child.Product.ID].Add(child);
                }
                if (child.HasChildren)
                {
                    BuildProductLookUp(child.Children);
                }
            }
            // Runs at the end of every recursive call, so the timestamp left behind is the one set
            // when the top-level call finishes.
            ProductLookUpLastRefresh = DateTime.Now;
        }

        /// <summary>
        /// Builds the table only on first use. An existing table is returned as it is, however old;
        /// GetRecentProductLookup or RefreshProductLookup bring it up to date.
        /// </summary>
        public Dictionary<int, Dictionary<int, List<ConnectionNode>>> GetProductLookup()
        {
            if (productLookUp != null) return productLookUp;
            BuildProductLookUp(ConnectionTree);
            return productLookUp;
        }


        /// <summary>
        /// Expects productLookUp to be built already. The old product's list is emptied but kept
        /// under its key, and the node isn't added under the replacement until the next rebuild.
        /// </summary>
        public void ChangeNodeInsertReference(ConnectionNode node, ProductInsert replacement)
        {
            if (productLookUp.ContainsKey(node.DrawingID))
            {
                if (productLookUp[node.DrawingID].ContainsKey(node.Product.ID))
                {
                    productLookUp[node.DrawingID][node.Product.ID].Clear();
                }
            }
            node.Product = replacement;
        }

        /// <summary>
        /// Rebuilds at once whatever the age of the table, creating it if it doesn't exist yet.
        /// </summary>
        public void RefreshProductLookup()
        {
            if (productLookUp != null)
            {
                productLookUp.Clear();
            }
            BuildProductLookUp(ConnectionTree);
        }

        /// <summary>
        /// Rebuilds productLookUp only when more than the given number of milliseconds have passed
        /// since the last build, or builds it if it doesn't exist. With the default of 0, any time
        /// passed at all forces a rebuild.
        /// </summary>
        public void GetRecentProductLookup(int milliseconds = 0)
        {
            if (productLookUp == null)
            {
                BuildProductLookUp(ConnectionTree);
                return;
            }
            // The stored time minus now is negative, so Math.Abs turns it into elapsed time. With
            // milliseconds = 60000, a build 30000 ms ago is kept, and one 90000 ms ago is rebuilt.
            if (Math.Abs((int)(ProductLookUpLastRefresh - DateTime.Now).TotalMilliseconds) > milliseconds)//its been longer than the given interval since the last refresh.
            {
                productLookUp.Clear();
                BuildProductLookUp(ConnectionTree);
            }
        }

        public List<ConnectionNode> QuickFindProductNodes(int productID, int drawingID)
        {
            // Accepts a table up to one minute old, so nodes added or moved within that minute may
            // not be found yet.
            GetRecentProductLookup(1000 * 60);
            if (productLookUp.ContainsKey(drawingID))
            {
                if (productLookUp[drawingID].ContainsKey(productID))
                {
                    // Returns the list held in the cache itself, so changing it changes
                    // productLookUp. Returns null when the drawing or product has no entry.
                    return productLookUp[drawingID][productID];
                }
            }
            return null;
        }

        public ConnectionNode FindNode(int connectionID)
        {
            return FindNode(ConnectionTree, connectionID);
        }

        /// <summary>
        /// A cache hit returns at once, at any level of the recursion. On a miss, the walk adds
        /// every node it passes to lookUp, so later searches for those IDs are single lookups.
        /// Returns null when the ID is nowhere in the tree.
        /// </summary>
        private ConnectionNode FindNode(List<ConnectionNode> children, int connectionID)
        {
            if (lookUp.ContainsKey(connectionID))
            {
                return lookUp[connectionID];
            }
            if (children != null)
            {
                foreach (var child in children)
                {
                    // The node is cached before its ID is compared, so even nodes passed on the
                    // way to the target are cached.
                    lookUp[child.ID] = child;
                    if (child.ID == connectionID) return child;
                    var found = FindNode(child.Children, connectionID);
                    if (found != null) return found;
                }
            }
            return null;
        }


        //find node from guid
        private ConnectionNode FindNode(List<ConnectionNode> children, Guid connectionID)
        {
            // Matches on Guid instead of ID and never reads the cache first, but it still caches
            // each node it passes under its integer ID.
            if (children != null)
            {
                foreach (var child in children)
                {
                    lookUp[child.ID] = child;
                    if (child.Guid == connectionID) return child;
                    var found = FindNode(child.Children, connectionID);
                    if (found != null) return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets all the nodes and their children connected to a product instance.
        /// </summary>
        public List<ConnectionNode> GetAllRunNodes(List<DrawingEntity> products, int wireID)
        {
            // The HashSet keeps each node once when runs from several products overlap. The list
            // it produces has no defined order.
            var nodes = new HashSet<ConnectionNode>();
            foreach (DrawingEntity product in products)
            {
                // FindProductNode looks for the node for this entity on its drawing and on the
                // given wire type. Products with no such node add nothing.
                var found = FindProductNode(product.EntityID, product.DrawingID, wireID);

                if (found != null)
                {
                    WalkUpNodeOnWireType(found, wireID, ref nodes);
                }
                if (found != null)
                {
                    WalkDownNodeOnWireType(found, wireID, ref nodes);
                }
            }
            return nodes.ToList();
        }

        /// <summary>
        /// Uses the node's own wire type. A null node gives an empty list, not null.
        /// </summary>
        public List<ConnectionNode> GetAllRunNodes(ConnectionNode node)
        {
            var nodes = new HashSet<ConnectionNode>();

            if (node != null)
            {
                WalkUpNodeOnWireType(node, node.WireTypeID, ref nodes);
                WalkDownNodeOnWireType(node, node.WireTypeID, ref nodes);
            }
            return nodes.ToList();
        }

        public PerDesignEntityChanges WireDeleted(Entity[] ents, int drawingID)
        {
            // An empty selection returns an empty change set without touching the tree.
            if (ents.Length == 0) return new PerDesignEntityChanges();
            List<Entity> all = new List<Entity>();
            List<Entity> wires = new List<Entity>();
            List<Text> labels = new List<Text>();
            List<Entity> inserts = new List<Entity>();
            HashSet<int> delID = new HashSet<int>();

            foreach (Entity ent in ents)
            {
                // Text is tested before IConnectable, so a label with a ConnectionID is sorted as
                // a wire entity as well as a label. Entities with a ConnectionID of 0 or less are
                // ignored.
                if (ent is Text text)
                {
                    if (text.ConnectionID > 0)
                    {
                        wires.Add(text);
                        labels.Add(text);
                    }
                }
                else if (ent is IConnectable o)
                {
                    if (o.ConnectionID > 0)
                    {
                        wires.Add(ent);
                    }
                }
                else if (ent is ProductInsert)
                {
                    inserts.Add(ent);
                }
            }
            // Wire entities come before inserts in the loop, so wire removals change the tree
            // before any insert is handled.
            all.AddRange(wires);
            all.AddRange(inserts);

            var split = new List<ConnectionNode>();
            var changes = new PerDesignEntityChanges();

            HashSet<int> nodesDeleted = new HashSet<int>();


            changes.ShiftEntitiesToModified = false;

            foreach (Entity e in all)
            {
                int thpid = 0;
                if (e is ProductInsert product)
                {
                    HandleInsertDelete(product, drawingID, ref changes);
                }
                else if (e is IConnectable th)
                {
                    // nodesDeleted is reset for each entity. It starts with this connection and
                    // gains any parent or child IDs removed along with it, whose drawing entities
                    // are erased further down.
                    nodesDeleted.Clear();
                    nodesDeleted.Add(th.ConnectionID);

                    thpid = th.ConnectionID;
                    // delID stops a second pass over one connection when several selected entities
                    // share it, such as a wire and its label. It also skips connections already
                    // removed as a side effect.
                    if (thpid > 0 && !delID.Contains(thpid))
                    {
                        delID.Add(thpid);
                        var node = FindNode(ConnectionTree, thpid);
                        if (node != null)
                        {
                            var drawingsChanged = new HashSet<int>();
                            drawingsChanged.Add(node.DrawingID);

                            // When the node's drawing is inside a symbol group, the drawing that
                            // holds the group's insert is marked changed as well.
                            var grp = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(node.DrawingID);
                            if (grp != null)
                            {
                                var ie = grp.GetInsertForDrawingID(node.DrawingID);
                                if (ie.HasValue) drawingsChanged.Add(ie.Value.DrawingID);
                            }
                            if (node.Parent != null)
                            {
                                grp = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(node.Parent.DrawingID);
                                if (grp != null)
                                {
                                    var ie = grp.GetInsertForDrawingID(node.Parent.DrawingID);
                                    if (ie.HasValue) drawingsChanged.Add(ie.Value.DrawingID);
                                }


                                if (node.Parent.HasChildren == true && node.Parent.Children.Count > 1) //for safety
                                {
                                    split.Add(node.Parent);
                                }

                                RemoveFromLookUps(node);
                                // RemoveFromLookUps runs before the node is detached, so neither
                                // cache keeps it after it leaves its parent.
                                node.Parent.Children.Remove(node);

                                if (node.Parent.DrawingID != node.DrawingID)
                                {
                                    drawingsChanged.Add(node.Parent.DrawingID);
                                }

                                // A top-level parent left with no children is deleted too. Its ID
                                // goes into delID so it won't be processed again, and into
                                // nodesDeleted so its entities are erased.
                                if (node.Parent.Parent == null && node.Parent.Children.Count == 0) //remove top level node if it has no children
                                {
                                    RemoveFromLookUps(node.Parent);
                                    ConnectionTree.Remove(node.Parent);
                                    delID.Add(node.Parent.ID);
                                    nodesDeleted.Add(node.Parent.ID);
                                }

                                // A detached node that still has children becomes the head of its
                                // own branch. It is added to ConnectionTree, as a normal node,
                                // only when its product insert is on its own drawing.
                                if (node.HasChildren) //top level node of a branch
                                {
                                    node.Parent = null;
                                    node.WireID = -1;
                                    node.ParentID = -1;
                                    //is it the same as the product top level?
                                    if (IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID).GetProductInstance(node.Product.ID) != null)
                                    {
                                        node = ConvertJumpToNormal(node);
                                        ConnectionTree.Add(node);
                                    }
                                }
                            }
                            else
                            {
                                //top level node.
                                RemoveFromLookUps(node);
                                // The top-level node itself is being deleted. Each child is
                                // detached and converted from a jump to a normal node. Children
                                // with their own children become new top-level nodes; childless
                                // children are deleted with it.
                                ConnectionTree.Remove(node);
                                if (node.HasChildren)
                                {
                                    for (int i = 0; i < node.Children.Count; i++)
                                    {
                                        var child = node.Children[i];
                                        child.Parent = null;
                                        child.WireID = -1;
                                        child.ParentID = -1;
                                        //convert children into top level nodes
                                        child = ConvertJumpToNormal(child);
                                        drawingsChanged.Add(child.DrawingID);
                                        if (child.HasChildren)
                                        {
                                            ConnectionTree.Add(child);
                                        }
                                        else
                                        {
                                            delID.Add(child.ID);
                                            nodesDeleted.Add(child.ID);
                                        }
                                    }
                                    // Rebuilds lookUp and every Parent link, since the promoted
                                    // children may be new instances made by ConvertJumpToNormal.
                                    ResetLookup();
                                }
                            }

                            // For every affected drawing, the entities tagged with each deleted
                            // connection ID are recorded in the change set and then removed from
                            // that drawing's entity manager.
                            foreach (int drawingToUpdate in drawingsChanged)
                            {
                                var entMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(drawingToUpdate);
                                foreach (int nodeConnectionId in nodesDeleted)
                                {
                                    var ent = entMgr.GetEntitiesByConnectionID(nodeConnectionId);
                                    changes.RemovedEnts(drawingToUpdate, ent);
                                    entMgr.RemoveEntities(ent);
                                }
                            }
                        }
                    }
                }
            }

            // Runs once, after all removals, so the tree is tidied and the update event raised a
            // single time per call.
            RemoveOrphanedTopLevelNodes();
            RaiseTreeUpdated();
            return changes;
        }

        /// <summary>
        /// Handles every node on the deleted insert, including nodes on products inside the
        /// insert's group drawing. Each node is either joined, so its parent links straight to its
        /// child, or split, so its children become new top-level runs.
        /// </summary>
        private void HandleInsertDelete(ProductInsert insert, int drawingID, ref PerDesignEntityChanges changes)
        {
            // Adding to found assumes the insert search returned a list; FindNodeAllWires returns
            // null when no tree exists.
            List<ConnectionNode> found = FindNodeAllWires(insert, drawingID);

            var grp = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroup(insert.ProductID);
            if (grp != null)
            {
                var drawData = grp.GetDrawDataForInsert(drawingID, insert.ID);
                if (drawData != null)
                {
                    if (drawData.EntMgr != null)
                    {
                        foreach (ProductInsert childInsert in drawData.EntMgr.GetAllProducts())
                        {
                            found.AddRange(FindNodeAllWires(childInsert, drawData.ID));
                        }
                    }
                }
            }
            foreach (ConnectionNode node in found)
            {
                bool joinSplitNece = true;

                // A join needs a parent on the same drawing whose product and the deleted insert
                // both allow at most one child on this wire type, as GetProductMaxChildren
                // reports. It also needs at most one child, on the same drawing. Any failed test
                // leaves the case as a split.
                if (node.Parent == null) joinSplitNece = false;

                if (joinSplitNece && node.Parent != null && node.Parent.DrawingID != node.DrawingID) joinSplitNece = false;
                if (joinSplitNece && node.Parent != null && node.Parent.Product != null && GetProductMaxChildren(node.Parent.Product, node.WireTypeID) > 1) joinSplitNece = false;
                if (joinSplitNece && GetProductMaxChildren(insert, node.WireTypeID) > 1) joinSplitNece = false;
                if (joinSplitNece && node.Children.Count > 1) joinSplitNece = false;
                if (joinSplitNece && node.Children.Count > 0 && node.Children[0] != null && node.Children[0].DrawingID != node.DrawingID) joinSplitNece = false;

                if (joinSplitNece == true)
                {
                    //Join the branches
                    var entMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID);
                    var ents = entMgr.GetEntitiesByConnectionID(node.ID);
                    if (ents != null)
                    {
                        changes.RemovedEnts(node.DrawingID, entMgr.RemoveEntities(ents));
                    }
                    // stringyChildren holds the same list as node.Children, so replacing an entry
                    // below also changes the node's own children.
                    var stringyChildren = node.Children;
                    for (int i = 0; i < stringyChildren.Count; i++)
                    {

                        entMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(stringyChildren[i].DrawingID);
                        var childEnts = entMgr.GetEntitiesByConnectionID(stringyChildren[i].ID);
                        if (childEnts != null)
                        {
                            changes.RemovedEnts(stringyChildren[i].DrawingID, entMgr.RemoveEntities(childEnts));
                        }
                        stringyChildren[i] = ConvertJumpToNormal(stringyChildren[i]);
                        node.Parent.Children.Add(stringyChildren[i]);

                        if (ents != null)
                        {
                            // A new spline wire is drawn only when the node had exactly one
                            // entity, and it reuses that entity's layer. For a chain A to B to C
                            // where deleting B removes one wire, C is re-hung under A with a new
                            // wire from A's basepoint to C's.
                            if (ents.Length == 1)
                            {
                                var edge = entMgr.CreateSplineWire(
                                    node.Parent.Product.Basepoint,
                                    stringyChildren[i].Product.Basepoint,
                                    IXRARIX.Project.Project.Instance.settings.User.DynamicWireHeight,
                                    IXRARIX.Project.Project.Instance.settings.User.DefaultWireHeight,
                                    IXRARIX.Project.Project.Instance.ProductSchedule.GetWireColor(node.Parent.WireTypeID),
                                    IXRARIX.Project.Project.Instance.ProductSchedule.GetWireStyle(node.Parent.WireTypeID),
                                    ents[0].Layer);
                                changes.AddedEnt(stringyChildren[i].DrawingID, edge);
                                stringyChildren[i].ReParentNode(node.Parent, edge);
                            }
                        }
                    }
                    RemoveFromLookUps(node);
                    // The joined node is removed only after its children have been added to the
                    // parent.
                    node.Parent.Children.Remove(node);
                }
                else
                {
                    var entMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID);
                    var ents = entMgr.GetEntitiesByConnectionID(node.ID);
                    if (ents != null)
                    {
                        changes.RemovedEnts(node.DrawingID, entMgr.RemoveEntities(ents));
                    }
                    var children = node.Children;
                    for (int i = 0; i < children.Count; i++)
                    {
                        entMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(children[i].DrawingID);
                        // Erases entities tagged with the deleted node's ID on each child's
                        // drawing, which covers the part of a cross-drawing wire drawn on the
                        // child's page.
                        var entbranch = entMgr.GetEntitiesByConnectionID(node.ID);
                        if (entbranch != null)
                        {
                            if (entbranch.Count() > 0)
                            {
                                changes.RemovedEnts(children[i].DrawingID, entMgr.RemoveEntities(entbranch));
                            }
                        }
                        var entstub = entMgr.GetEntitiesByConnectionID(children[i].ID);
                        if (entstub != null)
                        {
                            if (entstub.Count() > 0)
                            {
                                changes.RemovedEnts(children[i].DrawingID, entMgr.RemoveEntities(entstub));
                            }
                        }
                        // The child's stub can also be drawn on the deleted node's drawing, so
                        // that drawing is searched for the child's ID as well.
                        entMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID);
                        entstub = entMgr.GetEntitiesByConnectionID(children[i].ID);
                        if (entstub != null)
                        {
                            if (entstub.Count() > 0)
                            {
                                changes.RemovedEnts(node.DrawingID, entMgr.RemoveEntities(entstub));
                            }
                        }
                        children[i].WireID = -1;
                        children[i].Parent = null;
                        children[i].ParentID = -1;
                        // Each child is detached and added as a top-level normal node, starting a
                        // run of its own.
                        ConnectionTree.Add(ConvertJumpToNormal(children[i]));
                    }
                    if (node.Parent != null)
                    {
                        entMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.Parent.DrawingID);
                        var entstub = entMgr.GetEntitiesByConnectionID(node.ID);
                        if (entstub != null)
                        {
                            if (entstub.Count() > 0)
                            {
                                changes.RemovedEnts(node.Parent.DrawingID, entMgr.RemoveEntities(entstub));
                            }
                        }
                        RemoveFromLookUps(node);
                        node.Parent.Children.Remove(node);
                    }
                    else
                    {
                        // A top-level node is removed from ConnectionTree directly, since it has
                        // no parent list to leave.
                        ConnectionTree.Remove(node);
                        RemoveFromLookUps(node);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new ConnectionNode from the jump's ID, Parent, Product, drawing, wire type,
        /// WireID, Children and Guid. Any other node is returned unchanged. Callers must use the
        /// returned instance. Until ResetLookup runs, lookUp and the children's Parent still point
        /// to the old jump object.
        /// </summary>
        private ConnectionNode ConvertJumpToNormal(ConnectionNode node)
        {
            if (node is ConnectionNodeJump)
            {
                ConnectionNodeJump jumpNode = node as ConnectionNodeJump;
                return new ConnectionNode(jumpNode.ID, jumpNode.Parent, jumpNode.Product, jumpNode.DrawingID, jumpNode.WireTypeID) { WireID = jumpNode.WireID, Children = jumpNode.Children, Guid = jumpNode.Guid };
            }
            return node;
        }

        /// <summary>
        /// Builds a change set of the entities that deleting the given entities would take with
        /// them, without changing the tree or the drawings. The given entities are listed first.
        /// </summary>
        public PerDesignEntityChanges GetImmediateConnections(IList<Entity> ents, int drawingID, bool erasing)
        {
            var changes = new PerDesignEntityChanges();

            changes.RemovedEnts(drawingID, ents);
            foreach (Entity e in ents)
            {
                if (e is ProductInsert insert)
                {
                    var connected = FindNodeAllWires(insert, drawingID);
                    var grp = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroup(insert.ProductID);
                    if (grp != null)
                    {
                        var drawData = grp.GetDrawDataForInsert(drawingID, insert.ID);
                        if (drawData != null)
                        {
                            if (drawData.EntMgr != null)
                            {
                                // The products inside the insert's group drawing are listed too,
                                // and their nodes are added to the ones to check.
                                changes.RemovedEnts(drawData.ID, drawData.EntMgr.GetAllProducts());
                                foreach (ProductInsert childInsert in drawData.EntMgr.GetAllProducts())
                                {
                                    connected.AddRange(FindNodeAllWires(childInsert, drawData.ID));
                                }
                            }
                        }
                    }

                    foreach (ConnectionNode node in connected)
                    {
                        // Nodes on an insert are checked with their children, because the insert
                        // is removed together with its stubs. A single wire is checked without its
                        // children.
                        GetImmediateConnectionsCheckNode(node, ref changes, true, erasing);
                    }
                }
                else if (e is IConnectable wire)
                {
                    var node = FindNode(wire.ConnectionID);
                    if (node != null)
                    {
                        GetImmediateConnectionsCheckNode(node, ref changes, false, erasing);
                    }
                }
            }
            return changes;
        }

        /// <summary>
        /// The node's own entities are always listed. With includeChildren, child-tagged entities
        /// on this drawing are listed, plus those on the child's own drawing when it is elsewhere.
        /// A parent on another drawing adds the node-tagged entities there.
        /// </summary>
        private void GetImmediateConnectionsCheckNode(ConnectionNode node, ref PerDesignEntityChanges effected, bool includeChildren, bool erasing)
        {
            var entMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID);
            var ents = entMgr.GetEntitiesByConnectionID(node.ID);
            if (ents != null)
            {
                effected.RemovedEnts(node.DrawingID, ents);
            }
            if (includeChildren)
            {
                foreach (ConnectionNode child in node.Children)
                {
                    ents = entMgr.GetEntitiesByConnectionID(child.ID);
                    if (ents != null)
                    {
                        effected.RemovedEnts(node.DrawingID, ents);
                    }
                    if (child.DrawingID != node.DrawingID)
                    {
                        ents = IXRARIX.Project.Project.Instance.GetDrawingEntities(child.DrawingID).GetEntitiesByConnectionID(child.ID);
                        if (ents != null)
                        {
                            effected.RemovedEnts(child.DrawingID, ents);
                        }
                    }
                }
            }
            if (node.Parent != null)
            {
                if (node.Parent.DrawingID != node.DrawingID)
                {
                    entMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.Parent.DrawingID);
                    // While erasing, a top-level parent on another drawing with no child other
                    // than this one would be left empty, so its own entities are listed as well.
                    if (erasing && node.Parent.Children.Count <= 1 && node.Parent.Parent == null)
                    {
                        var parentEnts = entMgr.GetEntitiesByConnectionID(node.Parent.ID);
                        if (parentEnts != null && parentEnts.Length > 0)
                        {
                            effected.RemovedEnts(node.Parent.DrawingID, parentEnts);
                        }
                    }
                    ents = entMgr.GetEntitiesByConnectionID(node.ID);
                    if (ents != null && ents.Length > 0)
                    {
                        effected.RemovedEnts(node.Parent.DrawingID, ents);
                    }
                }
            }
        }
    }
}
