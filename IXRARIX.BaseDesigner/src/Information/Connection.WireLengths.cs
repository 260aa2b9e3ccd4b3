/*
 * Manages a tree of ConnectionNode objects, each holding a ProductInsert on one drawing and a link
 * to its parent node, and turns it into drawn wires, searches and wire bills.
 * RebuildDesignFromConnectionMgr clears a designer's wires and products, promotes every node whose
 * drawing differs from its parent's to a root, snapshots products for undo and resets IDs. It then
 * lets RebuildWire draw one spline per parent-child pair on that designer, tagging each spline
 * with the child's ID. The search helpers walk ConnectionTree depth first by product instance,
 * drawing and wire type, and lookUp holds the same nodes alongside the tree, so removals go
 * through RemoveFromLookUps or BuildLookUp to keep both in step. The length methods chain ceiling
 * height, a multiplier, minimums and user overrides before snapping to cable lengths, and
 * MeasureWireLength2 and ConvertSpoolLengths tally those lengths per wire type or pack them onto
 * spools.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace IXRARIX.BaseDesigner.Information
{
    public partial class Connection
    {
        #region Copy Connections
        /// <summary>
        /// Copies only nodes on sourceDesign into destinationDesign with new IDs, keyed by the old
        /// ID. Children whose parent was not mapped get a new parent that has no wire type (-1),
        /// and that parent is added to the map under its old ID so its other children reuse it.
        /// </summary>
        private void BuildCopyMap(ConnectionNode node, int sourceDesign, int destinationDesign, Dictionary<int, ConnectionNode> copymap)
        {
            // Nodes on other drawings are not copied here, but the recursion below still runs for
            // them, so source-drawing descendants further down are still reached.
            if (node.DrawingID == sourceDesign)
            {
                // A copied root keeps its wire type and gets no parent in the destination.
                if (node.Parent == null)    // top of tree
                {
                    copymap[node.ID] = new ConnectionNode(IDs.GetNewID(), null, node.Product, destinationDesign, node.WireTypeID);
                }
                else if (node.Parent != null && node.Parent.DrawingID == sourceDesign)  // lower tree
                {
                    // The walk is parent first, so a parent on the source drawing is usually
                    // mapped already. It is missing only when that parent hangs under a node on
                    // another drawing, because such a parent fails both branches above and is
                    // never copied itself.
                    if (copymap.ContainsKey(node.Parent.ID))
                    {
                        copymap[node.ID] = new ConnectionNode(IDs.GetNewID(), copymap[node.Parent.ID], node.Product, destinationDesign, node.WireTypeID);
                        // The link is set both ways: the constructor receives the copied parent,
                        // and the copy must also be added to the parent's Children or walks from
                        // the top would not find it.
                        copymap[node.Parent.ID].Children.Add(copymap[node.ID]);
                    }
                    else// parent not mapped yet, so make a new parent for it
                    {
                        // first make a new copymap entry for our parent
                        ConnectionNode newParent = new ConnectionNode(IDs.GetNewID(), null, node.Parent.Product, destinationDesign, -1);
                        // then a child that's linked to that new parent
                        copymap[node.ID] = new ConnectionNode(IDs.GetNewID(), newParent, node.Product, destinationDesign, node.WireTypeID);
                        // fix the parent's child reference
                        newParent.Children.Add(copymap[node.ID]);
                        // finally, add the new parent to the copymap
                        copymap[node.Parent.ID] = newParent;
                    }
                }
            }

            // Recursion happens for every node, copied or not.
            if (node.HasChildren)
            {
                foreach (var child in node.Children)
                {
                    BuildCopyMap(child, sourceDesign, destinationDesign, copymap);
                }
            }
        }

        #region Midpoints of a symbol

        /// <summary>
        /// Side 0 to 3 selects one edge of the block's bounds and returns its midpoint, shifted by
        /// the insert's base point, so the bounds are treated as relative to the base point. For
        /// side 3 the points read are sidepts[3] and sidepts[4]. A side outside 0 to 3, or no
        /// bounds at all, gives the base point itself.
        /// </summary>
        public static Vector3 MidPointOnSymbolBounds(int side, ProductInsert insert)
        {
            if (side >= 0 && side < 4)
            {
                IXRARIX.BaseDesigner.Drawing.Rectangle bounds = null;
                // Cached bounds are used when present; GetBounds(false) is only called when none
                // are cached.
                if (insert.BlockReference.Bounds != null)
                {
                    bounds = insert.BlockReference.Bounds;
                }
                else
                {
                    bounds = insert.BlockReference.GetBounds(false);
                }
                if (bounds != null)
                {
                    Vector3[] sidepts = GeometryUtilities.GetClosedLinePtsFromRectangle(bounds);
                    return Midpoint(sidepts[side + 1], sidepts[side]) + insert.Basepoint;
                }
            }
            return insert.Basepoint;
        }

        /// <summary>
        /// Halfway point between two vectors, e.g. (0,0,0) and (4,2,0) give (0,0,0) + (4,2,0)/2 =
        /// (2,1,0).
        /// </summary>
        private static Vector3 Midpoint(Vector3 v1, Vector3 v2)
        {
            Vector3 RawDistanceV3 = v2 - v1;
            return v1 + RawDistanceV3 / 2.0;
        }

        #endregion

        #region Argon

        /// <summary>
        /// Re-points each node's Product at the ProductInsert currently held under the same entity
        /// ID, so nodes refer to live objects after entities were reloaded or replaced. Nodes whose
        /// entity is missing or is not a ProductInsert keep their old reference.
        /// </summary>
        public void UpdateProductInsertReferences(EntityManager.EntityManager designer)
        {
            foreach (ConnectionNode node in lookUp.Values)
            {
                EntityManager.EntityManager em = designer;
                // Nodes on the designer's own drawing use the passed manager; others look up their
                // drawing's manager from the project, which may be null.
                if (node.DrawingID != designer.ParentDesignerID)
                    em = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID);

                if (em != null)
                {
                    Entity ent = em.GetEntity(node.Product.ID);
                    if (ent != null && ent is ProductInsert)
                    {
                        node.Product = (ProductInsert)ent;
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: wires and products are cleared, cross-design nodes are detached and made
        /// roots, products are snapshotted for undo, IDs are reset, and only then are wires redrawn
        /// from the tree.
        /// </summary>
        public void RebuildDesignFromConnectionMgr(EntityManager.EntityManager designer)
        {

            // remove all wires and products in the designer we save-evaled or imported, those will be reformulated from the book here...
            Entity[] d_wires = designer.GetAllWires();
            // Everything removed here is expected to be recreated from the connection tree, so the
            // tree is the only source kept for wires.
            ProductInsert[] d_products = designer.GetAllProducts();
            designer.RemoveEntities(d_wires);
            designer.RemoveEntities(d_products);

            // get all cross-designer connections, they will become new root nodes
            HashSet<ConnectionNode> xDesigner = new HashSet<ConnectionNode>();
            // Nodes are collected first and moved in a separate loop because the move adds to
            // ConnectionTree, and changing a List while a foreach walks it throws.
            foreach (var tlnode in ConnectionTree)
            {
                FindCrossDesignNodes(tlnode, ref xDesigner);
            }

            // remove cross designer nodes from parents as they become root nodes
            foreach (var node in xDesigner)
            {
                // The detached node takes its whole subtree with it into the new root position.
                if (node.Parent != null)
                {
                    node.Parent.Children.Remove(node);
                }

                // ParentID and WireID are cleared because a root has no parent and the wire that
                // led to it was removed above.
                node.Parent = null;
                node.ParentID = -1;
                node.WireID = -1;
                ConnectionTree.Add(node);
            }

            // before we start making connections, we must copy all products into the undo/redo because the 
            // system manipulates the basepoints and if anything undoes (even if they were "changed") bad things happen
            foreach (var node in this.lookUp.Values)
            {
                // Each product is snapshotted in the entity manager of its own drawing; nodes
                // whose drawing has no manager are skipped.
                EntityManager.EntityManager em = designer;
                if (node.DrawingID != designer.ParentDesignerID)
                    em = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID);

                if (em != null)
                    em.TakeUndoRedoEnts(new Entity[] { node.Product });
            }

            // this makes sure that the IDmanager's max ID is right before we start making children
            designer.ResetMaxID();
            // With cross-design nodes now roots, wires are drawn only between parent and child
            // nodes that share a drawing.
            CreateAllWiresFromConnectionMgr(designer);
        }

        /// <summary>
        /// Walks each root, and RebuildWire recurses through its whole subtree.
        /// </summary>
        public void CreateAllWiresFromConnectionMgr(EntityManager.EntityManager designer)
        {
            foreach (var node in ConnectionTree)
            {
                RebuildWire(node, designer);
            }
        }

        /// <summary>
        /// Collects every child whose drawing differs from its parent's at any depth, since the
        /// recursion continues below such children too. The HashSet keeps each node once.
        /// </summary>
        private void FindCrossDesignNodes(ConnectionNode node, ref HashSet<ConnectionNode> xDesign)
        {
            foreach (var child in node.Children)
            {
                if (child.DrawingID != node.DrawingID)
                    xDesign.Add(child);

                FindCrossDesignNodes(child, ref xDesign);
            }
        }

        /// <summary>
        /// For each parent-child pair both on this designer's drawing with products, draws a
        /// two-point spline from the parent's base point to the child's. Style, colour, product and
        /// layer all come from the parent node's WireTypeID. The layer is the child of the
        /// Connections system layer named after the wire type's label, falling back to the
        /// Connections layer itself. The spline belongs to the child: the child stores WireID and
        /// the spline stores the child's ID as ConnectionID.
        /// </summary>
        private void RebuildWire(ConnectionNode node, EntityManager.EntityManager designer)
        {
            foreach (var child in node.Children)
            {
                //updates spline + linear distance, but only for wires designer created (other designers do this anyway and may load after this one...)
                if (node.DrawingID == designer.ParentDesignerID && child.DrawingID == designer.ParentDesignerID && node.Product != null && child.Product != null)
                {
                    Product wiretype = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.WireTypeID);
                    LineStyle type = IXRARIX.Project.Project.Instance.ProductSchedule.GetWireStyle(node.WireTypeID);
                    Color color = IXRARIX.Project.Project.Instance.ProductSchedule.GetWireColor(node.WireTypeID);
                    int layer = designer.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Connections).ID;
                    if (wiretype != null)
                    {
                        Layer wiretypelayer = designer.Layers.FindLayer(wiretype.Label, designer.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Connections).GetChildren);
                        if (wiretypelayer != null)
                        {
                            layer = wiretypelayer.ID;
                        }
                    }

                    Vector3 start = node.Product.Basepoint;
                    Vector3 end = child.Product.Basepoint;

                    // When the drawing has a group drawing entity whose entity is a ProductInsert,
                    // that insert's base point replaces the product's as the wire end. The same is
                    // done for the child's end below.
                    var start_dd = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupDrawingEntityForDrawingData(node.DrawingID);
                    if (start_dd != null)
                    {
                        var start_pi = start_dd.Value.Ent as ProductInsert;
                        if (start_pi != null)
                        {
                            start = start_pi.Basepoint;
                        }
                    }
                    var end_dd = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupDrawingEntityForDrawingData(child.DrawingID);
                    if (end_dd != null)
                    {
                        var end_pi = end_dd.Value.Ent as ProductInsert;
                        if (end_pi != null)
                        {
                            end = end_pi.Basepoint;
                        }
                    }

                    Spline wire = designer.CreateSpline(new Vector3[] { start, end }, color, type, layer);
                    child.WireID = wire.ID;
                    wire.ConnectionID = child.ID;

                    // The first and last knots are passed as the wire ends, together with the
                    // user's dynamic and default wire height settings.
                    designer.WireReset(ref wire, wire.Knots[0], wire.Knots[wire.Knots.Count() - 1], wiretype, IXRARIX.Project.Project.Instance.settings.User.DynamicWireHeight, IXRARIX.Project.Project.Instance.settings.User.DefaultWireHeight);
                }

                // Recursion runs for every child, whether or not a wire was drawn for it, so
                // deeper same-drawing pairs are still wired.
                RebuildWire(child, designer);
            }
        }
        #endregion

        #region Utilities
        // find a node by instance ID.
        // if a node has wireype id set, we get the one under which it is connected
        public ConnectionNode FindProductConnection(int instanceID, int drawingID)
        {
            // prefer wired connections
            ConnectionNode node = FindProductNode(ConnectionTree, instanceID, drawingID, IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID);
            // The Ethernet wire type is tried only when the default type gave no node. Nodes with
            // no wire type match in either search.
            if (node == null)
                node = FindProductNode(ConnectionTree, instanceID, drawingID, IXRARIX.Project.Project.Instance.ProductSchedule.GetEthernetWireType(true).ID);   // find the ethernet connection
            return node;
        }

        /// <summary>
        /// Same depth-first search as the overload above, but with one caller-chosen wire type and
        /// no fallback.
        /// </summary>
        public ConnectionNode FindProductConnection(int instanceID, int drawingID, int wireTypeID)
        {
            return FindProductNode(ConnectionTree, instanceID, drawingID, wireTypeID);
        }

        /// <summary>
        /// Returns every node for the product instance on that drawing, in all roots and regardless
        /// of wire type. The roots are copied to an array first.
        /// </summary>
        public List<ConnectionNode> FindAllProductConnections(int instanceID, int drawingID)
        {
            List<ConnectionNode> results = new List<ConnectionNode>();
            if (ConnectionTree != null)
            {
                var array = this.ConnectionTree.ToArray();
                foreach (var node in array)    // run through top level, this repetitive because FindProduct does exactly this
                {                                // but if there is a wireType provided it could fuck up
                    results.AddRange(FindAllNodes(node, instanceID, drawingID));
                }
            }
            return results;
        }

        /// <summary>
        /// Once a node matches, its descendants are not searched, so a match nested under another
        /// match of the same product is not returned.
        /// </summary>
        private List<ConnectionNode> FindAllNodes(ConnectionNode node, int instanceID, int drawingID)
        {
            List<ConnectionNode> result = new List<ConnectionNode>();
            if (node != null)
            {
                if (node.Product.ID == instanceID && node.DrawingID == drawingID)
                {
                    result.Add(node);
                }
                else
                {
                    var children = node.Children.ToArray(); // make copy cuz you cant modify a collection when iterating over it
                    foreach (var child in children)
                    {
                        result.AddRange(FindAllNodes(child, instanceID, drawingID));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the product's node through the default/Ethernet lookup, then walks up to the node
        /// that starts its run under a bridge.
        /// </summary>
        public ConnectionNode FindProductBridgeNode(int instanceID, int drawingID)
        {
            ConnectionNode node = this.FindProductConnection(instanceID, drawingID);
            if (node != null)
            {
                return this.FindBridgeNodeOfRun(node);
            }
            return null;
        }

        /// <summary>
        /// Walks up from the given node. It returns the first node that is neither network level
        /// nor a bridge while its parent is one of those. For example, with bridge B above device
        /// D1 above device D2, starting at D2: D1 is not a bridge, so it moves up to D1, whose
        /// parent B is, so D1 is returned. Products missing from the schedule or without a catalog
        /// are passed over. The walk gives null on reaching a root or a parent with no product.
        /// </summary>
        private ConnectionNode FindBridgeNodeOfRun(ConnectionNode node)
        {
            if (node.Parent != null && node.Parent.Product != null)
            {
                var parentProd = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Parent.Product.ProductID);
                if (parentProd != null && parentProd.Catalog != null)
                {
                    if (parentProd.IsNetworkLevel() || parentProd.IsBridge())
                    {
                        var thisProd = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);

                        if (thisProd != null && thisProd.Catalog != null)
                        {
                            if (!(thisProd.IsNetworkLevel() || thisProd.IsBridge()))
                            {
                                return node;
                            }
                        }
                    }
                }

                return this.FindBridgeNodeOfRun(node.Parent);
            }
            return null;
        }

        public ConnectionNode FindProductNode(int instanceID, int drawingID, int wireTypeID)
        {
            return FindProductNode(ConnectionTree, instanceID, drawingID, wireTypeID);
        }

        public ConnectionNode FindConnectionByID(int connectionID)
        {
            return FindNode(ConnectionTree, connectionID);
        }

        public ConnectionNode FindConnectionByID(Guid connectionID)
        {
            return FindNode(ConnectionTree, connectionID);
        }

        /// <summary>
        /// Depth-first, parent before children, and returns the first match. A match whose wire
        /// type differs from the one asked for is skipped together with its whole subtree, because
        /// the continue jumps past the recursion. For example, a node for product 7 with wire type
        /// 5, searched with wire type 3, is skipped and nothing under it is searched.
        /// </summary>
        private ConnectionNode FindProductNode(List<ConnectionNode> children, int productID, int drawingID, int wireTypeID)
        {
            if (children != null)
            {
                foreach (var child in children)
                {
                    if (child.Product.ID == productID && child.DrawingID == drawingID)
                    {
                        // Any WireTypeID of 0 or less, such as the -1 given by BuildCopyMap,
                        // counts as having no wire type.
                        var hasWireType = child.WireTypeID > 0;
                        if (hasWireType && child.WireTypeID == wireTypeID)  // child has the requested wiretype, take it
                        {
                            return child;
                        }
                        else if (!hasWireType)  // child has no wiretype, take it
                        {
                            return child;
                        }
                        continue;   // child has another wiretype, skip it and its children
                    }

                    ConnectionNode result = FindProductNode(child.Children, productID, drawingID, wireTypeID);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Gathers every matching node not in toDelete and returns the set only when it holds two
        /// or more; a single match or none gives null.
        /// </summary>
        private HashSet<ConnectionNode> FindOverlappingProductNodes(int productID, int drawingID, int wireTypeID, ICollection<ConnectionNode> toDelete)
        {
            HashSet<ConnectionNode> results = new HashSet<ConnectionNode>();
            FindOverlappingProductNodes(ConnectionTree, productID, drawingID, wireTypeID, toDelete, ref results);
            if (results.Count > 1)
            {
                return results;
            }
            return null;
        }

        /// <summary>
        /// Unlike FindProductNode, this descends below every node, including matches and nodes of
        /// other wire types, so all matches in the tree are found.
        /// </summary>
        private void FindOverlappingProductNodes(List<ConnectionNode> children, int productID, int drawingID, int wireTypeID, ICollection<ConnectionNode> toDelete, ref HashSet<ConnectionNode> found)
        {
            if (children != null)
            {
                foreach (var child in children)
                {
                    if (child.Product.ID == productID && child.DrawingID == drawingID && !toDelete.Contains(child))
                    {
                        var hasWireType = child.WireTypeID > 0;
                        if (hasWireType && child.WireTypeID == wireTypeID)  // child has the requested wiretype, take it
                        {
                            found.Add(child);
                        }
                        else if (!hasWireType)  // child has no wiretype, take it
                        {
                            found.Add(child);
                        }
                    }

                    FindOverlappingProductNodes(child.Children, productID, drawingID, wireTypeID, toDelete, ref found);
                }
            }
        }
        #endregion
        #endregion

        #region Calculations

        /// <summary>
        /// Adds one piece per included node to totals, keyed first by the node's WireTypeID and
        /// then by the snapped length, incrementing Quantity when that length is already present. A
        /// DrawingID of 0 or less includes nodes on all drawings. Otherwise only nodes on that
        /// drawing are included, plus cross-drawing nodes when IncludeCrossConnects is set. Each
        /// node's length is the wire to its parent, so roots contribute only if GetWireLength gives
        /// them a positive length.
        /// </summary>
        private ConnectionNode MeasureWireLength2(List<ConnectionNode> children, Dictionary<int, Dictionary<double, LengthDetail>> totals, bool userLengths, double multiplier, int DrawingID, bool IncludeCrossConnects = false)
        {
            if (children != null)
            {
                Product DefaultWireType = IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
                int defaultWireTypeID = -1;
                if (DefaultWireType != null)
                {
                    defaultWireTypeID = DefaultWireType.ID;
                }

                foreach (var v in children)
                {
                    // A node off the given drawing counts as cross-drawing when its parent or any
                    // of its direct children is on that drawing.
                    bool isCrossDrawingConnection = false;
                    if ((DrawingID) != v.DrawingID)
                    {
                        if (v.Parent != null && DrawingID == v.Parent.DrawingID)
                        {
                            isCrossDrawingConnection = true;
                        }
                        if (v.HasChildren)
                        {
                            foreach (var c in v.Children)
                            {
                                if (DrawingID == c.DrawingID)
                                {
                                    isCrossDrawingConnection = true;
                                }
                            }
                        }

                    }
                    if (DrawingID <= 0 || (DrawingID > 0 && DrawingID == v.DrawingID) || (IncludeCrossConnects && isCrossDrawingConnection))
                    {
                        // Only the default wire type is snapped to CAT5 lengths here, using the
                        // standard list rather than user values.
                        double d = GetWireLength(v, v.WireTypeID == defaultWireTypeID, false);
                        // For positive d, nl is never less than d: the default type snaps up, and
                        // other types use d itself. The subtraction below therefore ends the loop
                        // after one pass, so each node adds exactly one piece. For example, with
                        // preferred lengths 25, 50 and 100, a default-type d of 40 is counted
                        // under key 50.
                        while (d > 0.0)
                        {
                            double nl;
                            if (v.WireTypeID == defaultWireTypeID)
                            {
                                nl = NearestLength(d, true);
                            }
                            else
                            {
                                nl = d;
                            }
                            nl = nl > 0.0 ? nl : 0.0;
                            if (nl > 0.0)
                            {
                                if (totals.ContainsKey(v.WireTypeID))
                                {
                                    if (totals[v.WireTypeID].ContainsKey(nl))
                                    {
                                        totals[v.WireTypeID][nl].Quantity++;
                                    }
                                    else
                                    {
                                        // The LengthDetail records the default wire type's catalog
                                        // for every wire type key.
                                        totals[v.WireTypeID].Add(nl, new LengthDetail(nl, 1, DefaultWireType.Catalog));
                                    }
                                }
                                else
                                {
                                    totals[v.WireTypeID] = new Dictionary<double, LengthDetail>();
                                    if (nl > 0.0)
                                    {
                                        totals[v.WireTypeID].Add(nl, new LengthDetail(nl, 1, DefaultWireType.Catalog));
                                    }
                                }
                            }
                            d -= nl;
                        }
                    }
                    if (v.HasChildren)
                    {
                        MeasureWireLength2(v.Children, totals, userLengths, multiplier, DrawingID, IncludeCrossConnects);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Packs the lengths onto spools of spoolSize, largest first, and returns a single entry
        /// keyed by spoolSize holding the spool count and a description. The caller's list is the
        /// one sorted and emptied, so it is empty afterwards. An empty list gives null. For
        /// example, spool 1000 with 600, 500, 300 and 200: 600 then 300 fill the first spool to 100
        /// left; nothing fits, so 500 starts spool 2 and 200 joins it, giving 2 spools.
        /// </summary>
        public Dictionary<double, LengthDetail> ConvertSpoolLengths(double spoolSize, List<double> lengths, string catalog)
        {
            double sum = 0;
            int pieces = 0;
            var pList = lengths;
            double remainder = spoolSize;
            int spoolsneeded = 1;

            if (pList.Count > 0)
            {
                pieces = pList.Count();
                sum = pList.Sum();
                // Sorting then reversing gives descending order, which CanFitPiece relies on to
                // try the largest pieces first.
                pList.Sort();
                pList.Reverse();
                // subtract smallest item from remainder of spool, if negative start a new spool
                while (pList.Count > 0)
                {
                    // A piece fitted; a new spool is counted only when the last one is exactly
                    // full and pieces remain.
                    if (CanFitPiece(ref remainder, ref pList))
                    {
                        if (remainder == 0)
                        {
                            remainder = spoolSize;
                            if (pList.Count > 0)
                            {
                                spoolsneeded++;
                            }
                        }
                    }
                    else    // cant fit any more pieces
                    {
                        // does this piece fit on an empty spool?
                        double largestL = pList.First();
                        // A piece longer than a spool adds ceil(length / spoolSize) whole spools
                        // and leaves the current spool's remainder for later pieces. For example,
                        // 1500 on 1000-foot spools adds 2.
                        if (largestL > spoolSize) // it wont, the spool count and add how many are needed for this size
                        {
                            spoolsneeded += (int)Math.Ceiling(largestL / spoolSize);
                            pList.Remove(largestL);
                            continue;
                        }
                        else
                        {
                            // No remaining piece fits the current spool, so a fresh spool is
                            // opened with the largest piece on it.
                            remainder = spoolSize;    // start a new spool
                            remainder = remainder - largestL;
                            pList.Remove(largestL);
                            ++spoolsneeded;
                        }
                    }
                }
                // When preferred CAT5 lengths exist, the description says the spool covers runs
                // above the largest preferred length; otherwise it says all runs. The total is
                // printed with no decimals.
                string desc = "";
                if (IXRARIX.Project.Project.Instance.settings != null && IXRARIX.Project.Project.Instance.settings.User != null)
                {
                    if (IXRARIX.Project.Project.Instance.settings.User.PreferredCAT5Lengths != null && IXRARIX.Project.Project.Instance.settings.User.PreferredCAT5Lengths.Count() > 0)
                    {
                        desc = string.Format("{3} Spool used for runs over {0}'. {1} wires {2:N0}' total", IXRARIX.Project.Project.Instance.settings.User.PreferredCAT5Lengths.Max(), pieces, sum, catalog);
                    }
                    else
                    {
                        desc = string.Format("{2} Spool used for all runs. {0} wires {1:N0}' total", pieces, sum, catalog);
                    }
                }
                else
                {
                    desc = string.Format("{2} Spool used for all runs. {0} wires {1:N0}' total", pieces, sum, catalog);
                }
                return new Dictionary<double, LengthDetail>() { { spoolSize, new LengthDetail(spoolSize, spoolsneeded, desc, catalog) } };
            }
            return null;
        }

        /// <summary>
        /// Takes the first piece, in list order, that fits the remaining spool and shrinks the
        /// spool by it. Removing from the list inside the foreach only works because the method
        /// returns right after; going on with the loop would throw.
        /// </summary>
        private bool CanFitPiece(ref double spool, ref List<double> pieces)
        {
            foreach (var p in pieces)
            {
                if (p <= spool)
                {
                    spool = spool - p;
                    pieces.Remove(p);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a node's wire length in feet in this order: linear distance, the ceiling run
        /// added, the WireLengthMultiplier applied, then the minimum length enforced. It then
        /// either snaps the result to a cable length or rounds it up. It gives -1 for a null node
        /// or one whose drawing is not in DesignerData.
        /// </summary>
        public double GetWireLength(ConnectionNode leaf, bool useCAT5Lengths = true, bool useUserLengths = false)
        {

            if (leaf != null && IXRARIX.Project.Project.Instance.DesignerData.ContainsKey(leaf.DrawingID))
            {
                // LinearDistance is used in layout units here; conversion to feet happens only at
                // the end.
                double length = leaf.LinearDistance;

                length = ApplyCeilingHeightDifference(leaf, length);
                length *= WireLengthMultiplier;
                length = ApplyMinimumWireLength(leaf, length);

                // A positive user distance replaces everything computed above. It is returned
                // rounded up in feet when no preferred lengths exist or it is longer than the
                // largest of them; otherwise it falls through and is snapped like a computed
                // length.
                if (UseUserDistanceOverrides && leaf.UserDistanceToParent > 0.0)
                {
                    length = leaf.UserDistanceToParent;
                    double dlength = Math.Ceiling(IXRARIX.Project.Project.Instance.Units.ConvertToFeet(length, true));
                    if (IXRARIX.Project.Project.Instance.settings == null || IXRARIX.Project.Project.Instance.settings.User == null || IXRARIX.Project.Project.Instance.settings.User.PreferredCAT5Lengths == null ||
                    IXRARIX.Project.Project.Instance.settings.User.PreferredCAT5Lengths.Count() <= 0 || dlength > IXRARIX.Project.Project.Instance.settings.User.PreferredCAT5Lengths.Max())
                    {
                        return dlength;
                    }
                }
                
                // For example, with cable lengths 25, 50 and 100, a length of 37.2 feet is
                // returned as 50, while without snapping it would be 38.
                if (useCAT5Lengths)
                {
                    return NearestLength(IXRARIX.Project.Project.Instance.Units.ConvertToFeet(length, true), useUserLengths);
                }

                return Math.Ceiling(IXRARIX.Project.Project.Instance.Units.ConvertToFeet(length, true));
            }
            return -1;
        }

        // adds the run up to the ceiling and back down, unless both ends and the run are low and short
        public double ApplyCeilingHeightDifference(ConnectionNode leaf, double distance)
        {
            // Root nodes have no wire to a parent, so their distance is returned unchanged.
            double length = distance;
            if (leaf != null && leaf.Parent != null)
            {
                // Five feet in layout units. The ceiling run is skipped only when both ends and
                // the distance itself are all at or below that.
                double lowLimit = IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(5.0, true);
                if (leaf.Product.Basepoint.Z <= lowLimit && leaf.Parent.Product.Basepoint.Z <= lowLimit && distance <= lowLimit)
                {
                    return length;
                }

                Room leafRoom = IXRARIX.Project.Project.Instance.DesignerData[leaf.DrawingID].EntMgr.GetProductRoom(leaf.Product);
                Room parentRoom = IXRARIX.Project.Project.Instance.DesignerData[leaf.Parent.DrawingID].EntMgr.GetProductRoom(leaf.Parent.Product);
                double leafCeiling = leafRoom == null ? IXRARIX.Project.Project.Instance.Properties.ProjectCeilingHeight : leafRoom.Height;
                double parentCeiling = parentRoom == null ? IXRARIX.Project.Project.Instance.Properties.ProjectCeilingHeight : parentRoom.Height;
                // Adds twice the gap between the higher of the two ceilings and the higher end.
                // For example, ceilings 9 and 10 with ends at 1 and 4 add 2 * (10 - 4) = 12. Rooms
                // come from each node's own drawing, and an end outside any room uses the project
                // ceiling height.
                length += Math.Abs(2.0 * (Math.Max(leafCeiling, parentCeiling) - Math.Max(leaf.Product.Basepoint.Z, leaf.Parent.Product.Basepoint.Z)));
            }
            return length;
        }

        /// <summary>
        /// Active only when ApplyMinimumLengths is set. A link with network-level products at both
        /// ends uses MinimumBridgeToBridgeLength, one with such a product at one end uses
        /// MinimumBridgeToRunLength, and any other link uses 0. The minimum is converted from feet
        /// to layout units and returned when it exceeds the distance.
        /// </summary>
        public double ApplyMinimumWireLength(ConnectionNode leaf, double distance)
        {
            if (ApplyMinimumLengths)
            {
                double minimum = 0;
                if (leaf != null && leaf.Parent != null)
                {
                    Product parentProd = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(leaf.Parent.Product.ProductID);
                    Product leafProd = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(leaf.Product.ProductID);
                    if (parentProd != null && leafProd != null)
                    {
                        bool parentIsNetworkLevel = parentProd.IsNetworkLevel();
                        bool leafIsNetworkLevel = leafProd.IsNetworkLevel();
                        if (parentIsNetworkLevel || leafIsNetworkLevel)
                        {
                            minimum = MinimumBridgeToRunLength;
                            if (parentIsNetworkLevel && leafIsNetworkLevel)
                            {
                                minimum = MinimumBridgeToBridgeLength;
                            }
                        }
                        minimum = IXRARIX.BaseDesigner.Project.Units.ConvertTo(minimum, IXRARIX.BaseDesigner.Project.Units.Length.Feet, IXRARIX.Project.Project.Instance.Units.LayoutUnits);
                        if (minimum > distance)
                        {
                            return minimum;
                        }
                    }

                    // runs between two designs, none of them a symbol group, get the cross design length
                    if (leaf.DrawingID != leaf.Parent.DrawingID
                        && IXRARIX.Project.Project.Instance.GetDrawingData(leaf.DrawingID).KindOfDesigner != IXRARIX.BaseDesigner.Project.BaseDesignerData.Kind.SymbolGroup
                        && IXRARIX.Project.Project.Instance.GetDrawingData(leaf.Parent.DrawingID).KindOfDesigner != IXRARIX.BaseDesigner.Project.BaseDesignerData.Kind.SymbolGroup)
                    {
                        return IXRARIX.BaseDesigner.Project.Units.ConvertTo(MinimumCrossDesignLength, IXRARIX.BaseDesigner.Project.Units.Length.Feet, IXRARIX.Project.Project.Instance.Units.LayoutUnits);
                    }
                }
            }
            return distance;
        }

        /// <summary>
        /// Returns the first length in list order that is at least val, so the result is the next
        /// length up only when the list is ascending. Preferred user lengths replace CableLengths
        /// only when userValues is set and the list is non-empty. An empty list rounds val up, a
        /// negative val gives 0, and a val above every length is also rounded up. For example, with
        /// 25, 50 and 100, 37.2 gives 50 and 130 gives 131.
        /// </summary>
        public double NearestLength(double val, bool userValues = false)
        {
            var cableLengths = CableLengths;
            if (IXRARIX.Project.Project.Instance.settings != null && IXRARIX.Project.Project.Instance.settings.User != null && IXRARIX.Project.Project.Instance.settings.User.PreferredCAT5Lengths != null
                && IXRARIX.Project.Project.Instance.settings.User.PreferredCAT5Lengths.Count() > 0 && userValues)
            {
                cableLengths = IXRARIX.Project.Project.Instance.settings.User.PreferredCAT5Lengths;
            }
            if (cableLengths.Count() == 0)
            {
                return Math.Ceiling(val);
            }
            double prev = 0;    // get the previous length >= val else return itself
            if (val < 0)
            {
                return prev;
            }
            foreach (double l in cableLengths)
            {
                if (val > l)
                {
                    prev = l;
                }
                else if (val <= l)
                {
                    return l;
                }
            }
            return Math.Ceiling(val);
        }
        #endregion

        #region Air Connections
        /// <summary>
        /// Returns the products in every room served by the access point RadioInsertID whose
        /// product ID is in the schedule's air-compatible list. Each room's products are read from
        /// that room's own drawing, and drawings with no data are skipped.
        /// </summary>
        public List<ProductInsert> GetAllLinkedProducts(int DrawingID, int RadioInsertID)
        {
            List<ProductInsert> products = new List<ProductInsert>();
            var drawingEnts = AirConnectionTree.GetRoomsOnAccesPoint(RadioInsertID, DrawingID);
            var payLoads = IXRARIX.Project.Project.Instance.ProductSchedule.GetNLightAirCompatible(true);
            List<int> payLoadIds = new List<int>();
            foreach (var p in payLoads)
            {
                payLoadIds.Add(p.ID);
            }

            foreach (var de in drawingEnts)
            {
                var db = IXRARIX.Project.Project.Instance.GetDrawingData(de.DrawingID);
                if (db != null)
                {
                    var DwgProds = db.EntMgr.GetRoomProducts(de.EntityID);
                    if (DwgProds != null)
                    {
                        foreach (var dp in DwgProds)
                        {
                            if (payLoadIds.Contains(dp.ProductID))
                            {
                                products.Add(dp);
                            }
                        }
                    }
                }
            }
            return products;
        }

        /// <summary>
        /// Undoes a set of added connections, matching nodes by ID in the current tree. A non-root
        /// node is detached from its parent along with its subtree. A root is removed after its
        /// children are made roots, but only children whose product still exists in their drawing
        /// are kept in the tree. The lookups are rebuilt from the tree at the end.
        /// </summary>
        public void RemoveUndoChange(IList<ConnectionNode> change)
        {
            if (change != null)
            {
                foreach (var node in change)
                {
                    var n = FindNode(this.ConnectionTree, node.ID);
                    if (n != null)
                    {
                        // if this node has parent, just remove it from parent
                        if (n.Parent != null)
                        {
                            RemoveFromLookUps(n);
                            n.Parent.Children.Remove(n);
                        }
                        else // this is a toplevel node so remove children out of this tree and move up
                        {
                            if (n.HasChildren)
                            {
                                // Promoted children lose their parent link, and WireID is set to 0
                                // because the wire to the removed root no longer stands.
                                foreach (var ch in n.Children)
                                {
                                    ch.Parent = null;
                                    ch.WireID = 0;
                                    ch.ParentID = -1;
                                    EntityManager.EntityManager dch = IXRARIX.Project.Project.Instance.GetDrawingEntities(ch.DrawingID);
                                    if (dch != null)
                                    {
                                        var prod = dch.GetProductInstance(ch.Product.ID);
                                        if (prod != null)
                                        {
                                            this.ConnectionTree.Add(ch);
                                        }
                                    }
                                }
                            }
                            RemoveFromLookUps(n);
                            ConnectionTree.Remove(n);
                        }
                    }
                }
                BuildLookUp(this.ConnectionTree); // need to repopulate the look up
            }
        }
        #endregion

        #region Extra functions
        /// <summary>
        /// Runs GetAllRunNodes through the project's Connections for every wire type in the
        /// schedule, then gathers the wire entities on currentDrawing belonging to each run. The
        /// HashSet keeps a wire once even if several runs reach it.
        /// </summary>
        public (List<ConnectionNode> runs, List<Entity> Wires) GetRunInformationAllWires(List<DrawingEntity> products, int currentDrawing)
        {
            List<ConnectionNode> runs = new List<ConnectionNode>();
            HashSet<Entity> Wires = new HashSet<Entity>();

            var wiretypes = IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule(Product.ObjectType.Wire);
            foreach (var w in wiretypes)
            {
                List<ConnectionNode> crun = IXRARIX.Project.Project.Instance.Connections.GetAllRunNodes(products, w.ID);
                foreach (var r in crun)
                {
                    GetNodeEntities(currentDrawing, r, ref Wires);
                }

                if (crun != null)
                {
                    runs.AddRange(crun);
                }
            }

            return (runs, Wires.ToList());
        }

        /// <summary>
        /// Same as GetRunInformationAllWires but for a single wire type.
        /// </summary>
        public (List<ConnectionNode> runs, List<Entity> Wires) GetRunInformation(List<DrawingEntity> products, int wiretype, int currentDrawing)
        {
            List<ConnectionNode> runs = IXRARIX.Project.Project.Instance.Connections.GetAllRunNodes(products, wiretype);

            HashSet<Entity> Wires = new HashSet<Entity>();
            foreach (var r in runs)
            {
                GetNodeEntities(currentDrawing, r, ref Wires);
            }

            return (runs, Wires.ToList());
        }

        /// <summary>
        /// Collects the entities on that drawing whose ConnectionID is the node's ID, which for
        /// wires drawn by RebuildWire is the wire from the node's parent. It then recurses only
        /// into children with the same wire type, so a child of another type and everything below
        /// it are left out.
        /// </summary>
        private void GetNodeEntities(int drawingID, ConnectionNode node, ref HashSet<Entity> wires)
        {
            var ents = IXRARIX.Project.Project.Instance.GetDrawingEntities(drawingID);
            if (ents != null)
            {
                Entity[] tmpWires = ents.GetEntitiesByConnectionID(node.ID);
                if (tmpWires != null)
                {
                    foreach (var wi in tmpWires)
                    {
                        wires.Add(wi);
                    }
                }
                foreach (var r in node.Children)
                {
                    if (r.WireTypeID == node.WireTypeID) // could be bridge to access point
                    {
                        GetNodeEntities(drawingID, r, ref wires);
                    }
                }
            }
        }

        // this should only be called after a manual connection removal to not remove regular nodes when the
        // last child is deleted
        private void RemoveOrphanedTopLevelNodes()
        {
            // get orphans
            List<ConnectionNode> result = new List<ConnectionNode>();
            // Childless roots are gathered first and removed in a second loop, because removing
            // from ConnectionTree inside its own foreach would throw.
            foreach (var tl in this.ConnectionTree)
            {
                if (!tl.HasChildren)
                    result.Add(tl);
            }
            // remove
            foreach (var rm in result)
            {
                // Each removed root is dropped from the lookups as well, so lookUp holds no node
                // the tree no longer has.
                RemoveFromLookUps(rm);
                this.ConnectionTree.Remove(rm);
            }
        }
        #endregion
    }
}
