/*
 * Keeps a tree of connection nodes, where each node pairs a product insert on a drawing with its
 * wire. The code merges undo changes back into ConnectionTree, walks runs, counts free ports, sums
 * wattage and network sizes over runs, picks per-gateway device limits, and registers protobuf-net
 * field numbers. AddUndoChanges works on the shared ConnectionTree in a fixed order: ResetLookup,
 * then placing each node with FindNode, then BuildLookUp, then RemoveOrphanedTopLevelNodes. Run
 * queries climb Parent links to a root and then recurse through Children, collecting into HashSets
 * so that a node reached twice is held once. Drawings, the product schedule and symbol groups are
 * all read through the Project.Instance singleton.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;

using Newtonsoft.Json;
using IXRARIX.Project;
using System.Windows.Forms;
using ProtoBuf.Meta;

namespace IXRARIX.BaseDesigner.Information
{
    public partial class Connection
    {
        #region Variables

        /// <summary>
        /// Ascending set of 19 lengths, from .5 up to 300; it is public, static and not readonly,
        /// so every Connection shares one array.
        /// </summary>
        public static double[] CableLengths = { .5, 1, 2, 5, 8, 10, 15, 20, 25, 30, 35, 40, 50, 75, 100, 150, 200, 250, 300 };
        /// <summary>
        /// Takes no arguments and returns nothing, so a handler learns only that something changed
        /// and must re-read the tree itself.
        /// </summary>
        public delegate void ConnectionsChanged();

        #endregion


        #region Wiring Functionality

        /// <summary>
        /// Merges nodes restored by an undo step back into ConnectionTree. Each node first has its
        /// wire and product links refreshed from its current drawing, and is then placed under its
        /// parent, at top level, or nowhere. With a null list no node is merged, but the lookup is
        /// still rebuilt and orphaned top-level nodes are still removed.
        /// </summary>
        public void AddUndoChanges(IList<ConnectionNode> change)
        {
            if (change != null)
            {
                // Runs once, before any FindNode call in the loop; BuildLookUp only runs again
                // after every node has been placed.
                ResetLookup();

                foreach (ConnectionNode node in change)
                {
                    var drawing = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID);
                    if (drawing != null)
                    {
                        // WireID is updated only when exactly one entity carries this connection
                        // ID; with zero or several matches the node keeps its old WireID.
                        var entities = drawing.GetEntitiesByConnectionID(node.ID);
                        if (entities.Length == 1)
                        {
                            node.WireID = entities[0].ID;
                        }

                        // node.Product must be non-null here. The restored product is replaced by
                        // the live insert on the drawing. If that insert is missing or is not a
                        // ProductInsert, Product becomes null, and a null Product keeps the node
                        // out of ConnectionTree in every branch below.
                        if (drawing.GetProductInstance(node.Product.ID) is ProductInsert instance)
                        {
                            node.Product = instance;
                        }
                        else
                        {
                            node.Product = null;
                        }
                    }
                    else
                    {
                        // If the drawing itself no longer exists, the node loses its product and
                        // is not added to the tree.
                        node.Product = null;
                    }

                    // From here the node takes one of two paths: it already exists in the tree and
                    // is moved, or it is new and is inserted.
                    ConnectionNode nodeInTree = FindNode(ConnectionTree, node.ID);
                    if (nodeInTree != null)
                    {
                        //They are in the tree
                        //check position in tree
                        if (node.ParentID != nodeInTree.ParentID)
                        {
                            //They do not have the same parents

                            //Is the parent in the tree
                            ConnectionNode parent = FindNode(ConnectionTree, node.ParentID);
                            // The stale tree copy is dropped from top level only if it was top
                            // level and either the parent has no children or the node lost its
                            // product. For example, a top-level copy whose new parent already has
                            // children is kept whenever Product is non-null.
                            if (parent != null)
                            {
                                //parent is in the tree
                                if (nodeInTree.ParentID < 1 && (!parent.HasChildren || node.Product == null))
                                {
                                    //It is a top level
                                    ConnectionTree.Remove(nodeInTree);
                                }

                                // The node is attached only to a parent with no children yet. A
                                // parent that already has children is left alone, and the node is
                                // not linked anywhere on this path.
                                if (!parent.HasChildren && node.Product != null)
                                {
                                    //set node as parents child
                                    parent.Children.Add(node);

                                    //set node parent to new parent
                                    node.ReParentNodeLeaveWire(parent);

                                    //check all children to be sure they really exist
                                    TrimMissingChildren(node);
                                }
                            }
                            else
                            {
                                //parent node isn't in the lookup
                                node.ParentID = -1;
                                // The parent is not found, so the node is cut loose. It stays in
                                // the tree only if it still has a product; otherwise it is not
                                // re-added.
                                if (node.Product != null)
                                {
                                    // It becomes a top level
                                    ConnectionTree.Add(node);
                                }
                            }
                        }
                        else if (node.ParentID >= 1)
                        {
                            // Parent ID unchanged and at least 1: the parent is looked up again
                            // because the restored node object differs from the tree copy.
                            ConnectionNode parent = FindNode(ConnectionTree, node.ParentID);
                            if (parent != null)
                            {
                                // Whenever the parent exists, a top-level tree copy is removed,
                                // since the node belongs under the parent.
                                if (nodeInTree.ParentID < 1)
                                {
                                    ConnectionTree.Remove(nodeInTree);
                                }

                                // This uses the same rule as the moved-parent branch: the node is
                                // attached only to a childless parent that has a product.
                                if (!parent.HasChildren && node.Product != null)
                                {
                                    //set node as parents child
                                    parent.Children.Add(node);

                                    //set node parent to new parent
                                    node.ReParentNodeLeaveWire(parent);

                                    //check all children to be sure they really exist
                                    TrimMissingChildren(node);
                                }
                            }
                            else
                            {
                                //parent node isn't in the lookup
                                node.ParentID = -1;
                                // If the parent cannot be found, the node's ParentID is set to -1,
                                // and with a product it becomes a new root.
                                if (node.Product != null)
                                {
                                    // It becomes a top level
                                    ConnectionTree.Add(node);
                                }
                            }
                        }

                        //Did it gain distant children
                        if (node.HasChildren)
                        {
                            // Only one level is relinked here, unlike ConnectDistantOffspring,
                            // which recurses. Each listed child that already exists in the tree is
                            // detached from its old place and its tree copy is swapped into this
                            // slot. The list count never changes, so indexing by childNum stays
                            // valid.
                            for (int childNum = 0; childNum < node.Children.Count(); childNum++)
                            {
                                var child = node.Children[childNum];

                                ConnectionNode childInTree = FindNode(ConnectionTree, child.ID);
                                if (childInTree != null)
                                {
                                    // The child's tree copy either sits under a parent or is a
                                    // root. A copy already parented by this node is not removed,
                                    // because its slot is overwritten next.
                                    if (childInTree.Parent != null)
                                    {
                                        if (childInTree.Parent.ID != node.ID)
                                        {
                                            childInTree.Parent.Children.Remove(childInTree);
                                        }
                                    }
                                    else
                                    {
                                        ConnectionTree.Remove(childInTree);
                                    }

                                    node.Children[childNum] = childInTree;
                                    // The child keeps its own wire while its parent link is moved
                                    // to this node.
                                    childInTree.ReParentNodeLeaveWire(node);
                                }
                            }
                        }

                    }
                    else
                    {
                        //It isnt in the tree
                        if (node.ParentID <= 0)
                        {
                            // A new node with no parent becomes a root only if it has a product.
                            // Its subtree is then pruned of children whose products are gone.
                            if (node.Product != null)
                            {
                                // It becomes a top level
                                ConnectionTree.Add(node);

                                TrimMissingChildren(node);
                            }
                        }
                        else
                        {
                            // A new node with a parent ID is attached only if that parent exists
                            // in the tree and the node has a product. Unlike the moved-node path,
                            // the parent may already have children.
                            ConnectionNode parent = FindNode(ConnectionTree, node.ParentID);
                            if (parent != null)
                            {
                                if (node.Product != null)
                                {
                                    //set node as parents child
                                    parent.Children.Add(node);

                                    //set node parent to new parent
                                    node.ReParentNodeLeaveWire(parent);

                                    //check all children to be sure they really exist
                                    TrimMissingChildren(node);
                                }
                            }
                            else
                            {
                                // A parent ID that cannot be resolved is reset to -1, so the
                                // lookup built later does not point at a missing node.
                                node.ParentID = -1;
                                if (node.Product != null)
                                {
                                    // It becomes a top level
                                    ConnectionTree.Add(node);

                                    TrimMissingChildren(node);
                                }
                            }
                        }

                        //Did it gain distant children
                        if (node.HasChildren)
                        {
                            // Children of a newly inserted node may already exist elsewhere in the
                            // tree; they are relinked under this node through the whole subtree.
                            ConnectDistantOffspring(node);
                        }
                    }
                }
            }

            //Check for clusters
            //Create a testing lookup
            BuildLookUp(ConnectionTree, null);

            //remove orphans
            RemoveOrphanedTopLevelNodes();
        }

        /// <summary>
        /// Recursively relinks children whose nodes already exist in the tree, through the whole
        /// subtree. A node with no Product or no drawing for node.DrawingID is skipped.
        /// </summary>
        private void ConnectDistantOffspring(ConnectionNode node)
        {
            if (node != null && node.Children != null)
            {
                var nodeDrawing = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID);
                var ent = nodeDrawing != null && node.Product != null ? nodeDrawing.GetProductInstance(node.Product.ID) : null;
                // The subtree is visited only when this node's own product insert still exists on
                // its drawing. Otherwise neither this node nor any of its descendants is relinked.
                if (ent is ProductInsert)
                {
                    //check all children
                    for (int childNum = 0; childNum < node.Children.Count(); childNum++)
                    {
                        ConnectionNode child = node.Children[childNum];

                        ConnectionNode childInTree = FindNode(ConnectionTree, child.ID);
                        if (childInTree != null)
                        {
                            var drawing = IXRARIX.Project.Project.Instance.GetDrawingEntities(childInTree.DrawingID);
                            var childEnt = drawing.GetProductInstance(childInTree.Product.ID);
                            if (childEnt is ProductInsert)
                            {
                                // child is in the tree

                                // remove the child from existing parent or top level
                                if (childInTree.Parent != null)
                                {
                                    // A child already under this node is not removed from this
                                    // node's list; its slot is simply overwritten with the same
                                    // tree copy.
                                    if (childInTree.Parent.ID != node.ID)
                                    {
                                        childInTree.Parent.Children.Remove(childInTree);
                                    }
                                }
                                else
                                {
                                    ConnectionTree.Remove(childInTree);
                                }

                                //set child to be a child
                                node.Children[childNum] = childInTree;

                                //set child to have a parent
                                childInTree.ReParentNodeLeaveWire(node);

                                // The wire is refreshed by the same exactly-one-match rule used in
                                // AddUndoChanges.
                                var entities = drawing.GetEntitiesByConnectionID(childInTree.ID);
                                if (entities.Length == 1)
                                {
                                    childInTree.WireID = entities[0].ID;
                                }
                            }
                        }

                        // Recursion follows the slot after the swap, so the walk continues into
                        // the tree copy's own children.
                        ConnectDistantOffspring(node.Children[childNum]);
                    }
                }
            }
        }

        /// <summary>
        /// Walks a subtree and removes any node whose product insert has vanished from its drawing.
        /// A node whose insert is missing is removed from the parent found by ParentID, and its
        /// children are not visited. node.Product and the node's drawing must be non-null. A root
        /// with a missing insert is removed only if FindNode resolves its ParentID.
        /// </summary>
        private void TrimMissingChildren(ConnectionNode node)
        {
            if (node != null)
            {
                var document = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID);
                var ent = document.GetProductInstance(node.Product.ID);
                if (ent != null)
                {
                    if (node.HasChildren)
                    {
                        for (int childNum = 0; childNum < node.Children.Count; childNum++)
                        {
                            TrimMissingChildren(node.Children[childNum]);
                        }
                    }
                }
                else
                {
                    ConnectionNode parentInTree = FindNode(ConnectionTree, node.ParentID);
                    if (parentInTree != null)
                    {
                        parentInTree.Children.Remove(node);
                    }
                }
            }
        }

        /// <summary>
        /// Returns how many more wires of WireProductID the insert can take, or -1 when the data is
        /// missing or the product cannot take that wire type at all. The result starts at rule
        /// Count + 1 and loses one for a nethsw catalog, one for a parent, and one per child. For
        /// example, Count 3 gives 4; with a parent and 2 children the result is 1.
        /// </summary>
        public int NumberOfAvailablePorts(ProductInsert insert, int drawingID, int WireProductID)
        {
            //check inputs
            if (insert == null)
            {
                return -1;
            }

            //get product
            Product insProduct = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
            if (insProduct == null)
            {
                return -1;
            }

            //is it a symbol
            if (insProduct.IsSymbolGroup)
            {
                // For a symbol group, the result is the sum over the group's inner products, each
                // checked against the group data ID as its drawing. Inner results of -1, 2 and 0
                // give 2. The group returns -1 only when every inner product returns -1.
                SymbolGroup symGroup = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroup(insProduct.ID);
                if (symGroup == null)
                {
                    return -1;
                }

                //get symbol data
                BaseDesignerData symbolData = symGroup.GetDrawDataForInsert(drawingID, insert.ID);
                if (symbolData == null)
                {
                    return -1;
                }

                //count the symbol
                int count = 0;
                bool foundAProduct = false;
                foreach (ProductInsert productInsert in symbolData.EntMgr.GetAllProducts())
                {
                    int numOfPorts = NumberOfAvailablePorts(productInsert, symbolData.ID, WireProductID);
                    if (numOfPorts >= 0)
                    {
                        foundAProduct = true;
                        count += numOfPorts;
                    }
                }

                if (!foundAProduct)
                {
                    return -1;
                }

                return count;
            }

            //get product wires
            ConnectivityProperties prodWires = insProduct.GetProperty<ConnectivityProperties>();
            if (prodWires == null)
            {
                return -1;
            }

            // Both a missing connectivity property and a missing rule table mean the product takes
            // no wires, which is reported as -1.
            if (prodWires.WireConnectionRules == null)
            {
                return -1;
            }

            //get wire product
            var wireTypeID = GetWireType(WireProductID);

            //could the product accept this wire
            if (!prodWires.WireConnectionRules.ContainsKey(wireTypeID))
            {
                return -1;
            }

            // get the product rule
            WireConnectionRule wiringRules = prodWires.WireConnectionRules[wireTypeID];
            if (wiringRules == null)
            {
                return -1;
            }
            // A negative rule Count is treated as "cannot accept"; a Count of 0 still allows one
            // port.
            if (wiringRules.Count < 0)
            {
                return -1;
            }
            int schedROA_Ports = wiringRules.Count + 1;

            // Is the product a nethsw?
            if (insProduct.Catalog.Contains("nethsw"))
            {
                // The check is a case-sensitive substring match, so any catalog text containing
                // nethsw loses one port.
                schedROA_Ports--;  // the installer would not be able to distinguish ports, since they are unlabeled
            }

            // find the products connection node
            ConnectionNode insConNode = FindProductNode(insert.ID, drawingID, WireProductID);

            // With no node yet for this wire type, nothing is attached, so every scheduled port is
            // free.
            if (insConNode == null)
            {
                return schedROA_Ports;
            }

            // less 1 if the product has a parent
            if (insConNode.Parent != null)
            {
                // The upstream wire uses up one port.
                schedROA_Ports--;
            }

            //subtract products with the attached wire id
            if (insConNode.Children != null)
            {
                schedROA_Ports = schedROA_Ports - insConNode.Children.Count;
            }

            return schedROA_Ports;
        }

        /// <summary>
        /// Adds the Wattage of every product on the DC2DC runs that touch drawingEntity. The result
        /// is 0 when the schedule has no DC2DC wire. Nodes whose product is not in the schedule add
        /// nothing. Each node must have a non-null Product.
        /// </summary>
        public double GetDCRunWattage(DrawingEntity drawingEntity)
        {
            double wattage = 0;
            Product wireProduct = IXRARIX.Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.DC2DC);
            if (wireProduct == null)
            {
                return wattage;
            }

            var conns = IXRARIX.Project.Project.Instance.Connections;
            List<DrawingEntity> entities = new List<DrawingEntity>();
            entities.Add(drawingEntity);
            // The entity is wrapped in a one-item list because GetAllRunNodes takes a list.
            var nodes = conns.GetAllRunNodes(entities,wireProduct.ID);

            foreach(var node in nodes)
            {
                var product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                if (product != null)
                {
                    wattage += (double)product.Wattage;
                }
            }

            return wattage;
        }

        /// <summary>
        /// Walks the same DC2DC runs as GetDCRunWattage, but returns only the nodes whose product
        /// is a DC hub port. The result is an empty list when there is no DC2DC wire.
        /// </summary>
        public List<ConnectionNode> GetDCRunPorts(DrawingEntity drawingEntity)
        {
            List<ConnectionNode> ports = new List<ConnectionNode>();

            Product wireProduct = IXRARIX.Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.DC2DC);
            if (wireProduct == null)
            {
                return ports;
            }

            var conns = IXRARIX.Project.Project.Instance.Connections;
            List<DrawingEntity> entities = new List<DrawingEntity>();
            entities.Add(drawingEntity);
            var nodes = conns.GetAllRunNodes(entities, wireProduct.ID);

            foreach (var node in nodes)
            {
                var product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                if (product != null)
                {
                    if(product.IsDCHubPort())
                    {
                        ports.Add(node);
                    }
                }
            }

            return ports;
        }

        /// <summary>
        /// Gathers every node of every run touching the given entities. For each entity, the
        /// starting nodes come from its ConnectionID if it is IConnectable, and from its product
        /// connections if it is a ProductInsert; both can apply. Each start is climbed to its root,
        /// and the full subtree under each distinct root is collected.
        /// </summary>
        public HashSet<ConnectionNode> FindAllRunNodes(ICollection<DrawingEntity> drawEnts)
        {
            HashSet<ConnectionNode> rootNodes = new HashSet<ConnectionNode>();
            foreach (DrawingEntity drawingEntity in drawEnts)
            {
                BaseDesignerData data = IXRARIX.Project.Project.Instance.GetDrawingData(drawingEntity.DrawingID);
                if (data != null && data.EntMgr != null)
                {
                    Entity ent = data.EntMgr.GetEntity(drawingEntity.EntityID);
                    //If it is + symbol?
                    if (ent is IConnectable asConnectable)
                    {
                        ConnectionNode node = IXRARIX.Project.Project.Instance.Connections.FindConnectionByID(asConnectable.ConnectionID);
                        if (node == null)
                        {
                            // A connectable with no node in the tree adds nothing; the loop moves
                            // on to the next entity.
                            continue;
                        }
                        while (node.Parent != null)
                        {
                            node = node.Parent;
                        }
                        rootNodes.Add(node);
                    }

                    if (ent is ProductInsert asProdInst)
                    {
                        List<ConnectionNode> nodes = new List<ConnectionNode>();
                        // A non-null group means the product is a symbol group. Its inner products
                        // are searched using the group's data ID in place of the drawing ID.
                        SymbolGroup group = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroup(asProdInst.ProductID);
                        if (group != null)
                        {
                            BaseDesignerData grpData = group.GetDrawDataForInsert(drawingEntity.DrawingID, drawingEntity.EntityID);
                            if (grpData != null && grpData.EntMgr != null)
                            {
                                // for primary products inside the group
                                foreach (ProductInsert primaryInstance in grpData.EntMgr.GetAllProducts())
                                {
                                    nodes.AddRange(FindAllProductConnections(primaryInstance.ID, grpData.ID));
                                }
                            }
                        }
                        else
                        {
                            // a normal product
                            nodes = FindAllProductConnections(drawingEntity.EntityID, drawingEntity.DrawingID);
                        }

                        // get root node of the run(s) connected to the product
                        foreach (ConnectionNode item in nodes)
                        {
                            ConnectionNode node = item;
                            while (node.Parent != null)
                            {
                                node = node.Parent;
                            }
                            // The HashSet keeps one copy of a root reached from several entities,
                            // so each run is walked once.
                            rootNodes.Add(node);
                        }
                    }
                }
            }

            HashSet<ConnectionNode> found = new HashSet<ConnectionNode>();
            // collect the nodes for the entire run
            foreach (ConnectionNode run in rootNodes)
            {
                // All runs add into the same set, so a node reached from several runs appears only
                // once.
                GetEntireRunWalk(run, ref found);
            }

            return found;
        }

        /// <summary>
        /// Returns every node in the run containing node, starting from its root rather than from
        /// node. node must be non-null.
        /// </summary>
        public static HashSet<ConnectionNode> GetEntireRun(ConnectionNode node)
        {
            HashSet<ConnectionNode> found = new HashSet<ConnectionNode>();
            // find the entire run
            ConnectionNode rootNode = node;
            while (rootNode.Parent != null)
            {
                rootNode = rootNode.Parent;
            }
            GetEntireRunWalk(rootNode, ref found);
            return found;
        }
        /// <summary>
        /// Preorder walk adding node and all its descendants to found; recursion depth equals the
        /// depth of the run.
        /// </summary>
        static private void GetEntireRunWalk(ConnectionNode node, ref HashSet<ConnectionNode> found)
        {
            if (node == null)
            {
                return;
            }

            found.Add(node);

            foreach (ConnectionNode child in node.Children)
            {
                GetEntireRunWalk(child, ref found);
            }
        }

        /// <summary>
        /// Gets the number of devices downstream from the Gateway the given instance belongs to.
        /// </summary>
        /// <param name="insertID">The ID of the instance for which the network device count should be calculated.</param>
        /// <param name="drawingID">The ID of the drawing on which the instance resides.</param>
        /// <returns>The number of network devices downstream from the given instance.</returns>
        static public int GetGatewayDeviceCount(int insertID, int drawingID)
        {
            int downstreamDeviceCount = 0;
            BaseDesignerData data = null;
            // Finds the data for drawingID by a linear scan of layout and symbol-group data; the
            // first match wins.
            foreach (BaseDesignerData d in IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                if (d.ID == drawingID)
                {
                    data = d; break;
                }
            }

            if (data == null)
            {
                return downstreamDeviceCount;
            }
            if (data.EntMgr == null)
            {
                return downstreamDeviceCount;
            }
            ProductInsert sourcePI = data.EntMgr.GetProductInstance(insertID) as ProductInsert;
            if (sourcePI == null)
            {
                return downstreamDeviceCount;
            }

            // for determing the device count for a specific network
            HashSet<int> gatewayProdIDs = new HashSet<int>();
            // A Service product may be both a radio and a gateway, and then it is in both sets.
            HashSet<int> radioProdIDs = new HashSet<int>();
            foreach (Product product in IXRARIX.Project.Project.Instance.ProductSchedule.Items)
            {
                if (product.Type == Product.ObjectType.Service)
                {
                    if (product.IsRadio())
                    {
                        radioProdIDs.Add(product.ID);
                    }
                    if (product.IsGateway())
                    {
                        gatewayProdIDs.Add(product.ID);
                    }
                }
            }

            Product prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(sourcePI.ProductID);
            Product USBWireTypeProduct = IXRARIX.Project.Project.Instance.ProductSchedule.GetUSBWireType();
            if (prod == null)
            {
                return downstreamDeviceCount;
            }
            // A radio that is not a gateway defers to its gateway. Its USB run is searched up and
            // down for a gateway, and the count for the first one found is returned instead. With
            // several gateways, which one First picks is not defined by HashSet order.
            if (prod.IsRadio() && !prod.IsGateway() && USBWireTypeProduct != null)
            {
                ConnectionNode node = IXRARIX.Project.Project.Instance.Connections.FindProductConnection(insertID, drawingID, USBWireTypeProduct.ID);
                if (node != null)
                {
                    HashSet<DrawingEntity> foundGateways = new HashSet<DrawingEntity>();
                    FindConnectedProds(node, ref gatewayProdIDs, ref foundGateways, true);
                    // The start node is checked in both passes; the HashSet keeps one entry for
                    // it.
                    FindConnectedProds(node, ref gatewayProdIDs, ref foundGateways, false);
                    if (foundGateways.Any())
                    {
                        DrawingEntity gatewayDE = foundGateways.First();
                        return GetGatewayDeviceCount(gatewayDE.EntityID, gatewayDE.DrawingID);
                    }
                }
            }

            // The count starts from the leaves below this insert on its primary-wire run.
            Product primaryWireProd = IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
            if (primaryWireProd != null)
            {
                ConnectionNode node = IXRARIX.Project.Project.Instance.Connections.FindProductConnection(insertID, drawingID, primaryWireProd.ID);
                if (node != null)
                {
                    node.TotalLeafs(ref downstreamDeviceCount);
                }
            }

            // to be rebuilt when required for every gateway BOM calc
            Dictionary<int, int> prodNetworkSize = new Dictionary<int, int>();
            // Add throws if an ID repeats, so this relies on product IDs being unique in the
            // schedule.
            foreach (Product product in IXRARIX.Project.Project.Instance.ProductSchedule.Items.Where(p => p.Type == Product.ObjectType.Service || p.Type == Product.ObjectType.Luminaire))
            {
                ConnectivityProperties props = product.GetProperty<ConnectivityProperties>();
                if (props != null)
                {
                    prodNetworkSize.Add(product.ID, props.NetworkSize);
                }
            }

            // Are we using the USB wire type?
            if (USBWireTypeProduct != null)
            {
                // A radio source adds the NetworkSize of each product linked to it. For example, 4
                // leaves plus linked sizes 10 and 1 gives 15.
                if (radioProdIDs.Contains(sourcePI.ProductID))
                {
                    List<ProductInsert> linkedProds = IXRARIX.Project.Project.Instance.Connections.GetAllLinkedProducts(drawingID, insertID);
                    if (linkedProds != null)
                    {
                        foreach (ProductInsert linkedInstance in linkedProds)
                        {
                            // A linked product that is not an electrical or luminaire product
                            // with connectivity properties has no network size and is skipped.
                            int networkSize;
                            if (prodNetworkSize.TryGetValue(linkedInstance.ProductID, out networkSize))
                            {
                                downstreamDeviceCount += networkSize;
                            }
                        }
                    }
                }
                else
                {
                    // Any other source finds the radios on its USB run. For each radio found, the
                    // network sizes of its linked products are added to the leaf count.
                    ConnectionNode node = IXRARIX.Project.Project.Instance.Connections.FindProductConnection(insertID, drawingID, USBWireTypeProduct.ID);
                    if (node != null)
                    {
                        HashSet<DrawingEntity> foundGateways = new HashSet<DrawingEntity>();
                        FindConnectedProds(node, ref radioProdIDs, ref foundGateways, true);
                        FindConnectedProds(node, ref radioProdIDs, ref foundGateways, false);
                        if (foundGateways.Count > 0)
                        {
                            List<ProductInsert> linkedProds = null;
                            foreach (DrawingEntity drawEnt in foundGateways)
                            {
                                linkedProds = IXRARIX.Project.Project.Instance.Connections.GetAllLinkedProducts(drawEnt.DrawingID, drawEnt.EntityID);
                                if (linkedProds != null)
                                {
                                    foreach (ProductInsert linkedInstance in linkedProds)
                                    {
                                        int networkSize;
                                        if (prodNetworkSize.TryGetValue(linkedInstance.ProductID, out networkSize))
                                        {
                                            downstreamDeviceCount += networkSize;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return downstreamDeviceCount;
        }

        /// <summary>
        /// Returns the device limit for the insert, or -1 when the data is missing or the product
        /// is neither a gateway nor a radio. It returns 750 for a non-gateway radio and for a
        /// gateway that is not NecyAir. A NecyAir gateway gets 750 only if some repeater on the
        /// drawing has it as its closest Air product; otherwise it gets 150.
        /// </summary>
        public static int GetMaxNecyDevices(int drawingID, int insertID)
        {
            BaseDesignerData data = IXRARIX.Project.Project.Instance.GetDrawingData(drawingID);
            if (data == null)
            {
                return -1;
            }
            if (data.EntMgr == null)
            {
                return -1;
            }
            ProductInsert source = data.EntMgr.GetEntity(insertID) as ProductInsert;
            if (source == null)
            {
                return -1;
            }

            Product prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(source.ProductID);
            if (prod == null)
            {
                return -1;
            }

            // if its not a gateway, then it can only be a radio, which has 750 maxes
            if (!prod.IsGateway())
            {
                if (prod.IsRadio())
                {
                    return 750;
                }
                else
                {
                    return -1;
                }

            }

            // if its not NecyAir, then its NeocyOne
            if (!prod.IsNecyAir())
            {
                return 750;
            }

            // for finding air repeaters                  
            HashSet<int> repeaterIDs = new HashSet<int>();
            // for finding air radio and gateways
            HashSet<int> radioOrGateIDs = new HashSet<int>();

            foreach (Product ppp in IXRARIX.Project.Project.Instance.ProductSchedule.Items)
            {
                if (ppp.Type == Product.ObjectType.Service)
                {
                    // A product that is both a repeater and NecyAir goes only into repeaterIDs.
                    if (ppp.IsNecyRepl())
                    {
                        repeaterIDs.Add(ppp.ID);
                    }
                    else if (ppp.IsNecyAir())
                    {
                        radioOrGateIDs.Add(ppp.ID);
                    }
                }
            }

            // Without repeaters or Air products in the schedule, no closest match can exist, so
            // the lower limit applies.
            if (repeaterIDs.Count <= 0 || radioOrGateIDs.Count <= 0)
            {
                return 150;
            }

            HashSet<ProductInsert> found800Radios = new HashSet<ProductInsert>();
            HashSet<ProductInsert> found800Gateways = new HashSet<ProductInsert>();

            // found800Gateways collects repeater inserts, and found800Radios collects Air radio or
            // gateway inserts, all taken from this drawing only.
            foreach (var pi in data.EntMgr.GetAllProducts())
            {
                if (radioOrGateIDs.Contains(pi.ProductID))
                {
                    found800Radios.Add(pi);
                }
                else if (repeaterIDs.Contains(pi.ProductID))
                {
                    found800Gateways.Add(pi);
                }
            }

            if (found800Gateways.Count <= 0 || found800Radios.Count <= 0)
            {
                return 150;
            }

            // For each repeater, the nearest Air insert is found by basepoint distance. With
            // strict less-than, a tie keeps the one seen first. Distances of 3 to the source and 5
            // to another insert pick the source, giving 750.
            foreach (var g in found800Gateways)
            {
                ProductInsert closestRadio = null;
                double closestDist = 0;

                foreach (var r in found800Radios)
                {
                    //find closet green nodes
                    if (closestRadio == null)
                    {
                        closestRadio = r;
                        closestDist = Vector3.Distance(g.Basepoint, r.Basepoint);
                    }
                    else
                    {
                        double dist = Vector3.Distance(g.Basepoint, r.Basepoint);
                        if (dist < closestDist)
                        {
                            closestRadio = r;
                            closestDist = dist;
                        }
                    }
                }

                if (closestRadio == source)
                {
                    return 750;
                }
            }

            return 150;
        }

        /// <summary>
        /// Adds each node in the walk whose product ID is in prodIDs. With goingDown true it visits
        /// the whole subtree; with false it follows only the parent chain. A node with a null
        /// Product ends that branch, and nodes beyond it are not checked.
        /// </summary>
        static void FindConnectedProds(ConnectionNode node, ref HashSet<int> prodIDs, ref HashSet<DrawingEntity> found, bool goingDown)
        {
            if (node == null)
            {
                return;
            }
            if (node.Product == null)
            {
                return;
            }
            if (prodIDs.Contains(node.Product.ProductID))
            {
                // The match is stored as a drawing/insert pair, so callers can resolve it on its
                // own drawing.
                found.Add(new DrawingEntity(node.DrawingID, node.Product.ID));
            }

            if (node.Parent != null && !goingDown)
            {
                FindConnectedProds(node.Parent, ref prodIDs, ref found, goingDown);
            }
            if (node.HasChildren & goingDown)
            {
                foreach (ConnectionNode child in node.Children)
                {
                    FindConnectedProds(child, ref prodIDs, ref found, goingDown);
                }
            }

        }

        /// <summary>
        /// Depth-first search that stops at the first Fresco touchscreen at or below node. A node
        /// with no product, or with a product missing from the schedule, returns false without
        /// checking its children.
        /// </summary>
        public static bool RunContainsFresco(ConnectionNode node)
        {
            if (node == null || node.Product == null)
            {
                return false;
            }

            Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
            if (product == null)
            {
                return false;
            }
            if (product.IsFrescoTouchscreen())
            {
                return true;
            }

            if (node.HasChildren)
            {
                foreach (ConnectionNode child in node.Children)
                {
                    if (RunContainsFresco(child))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sums NetworkSize over node and its subtree; the walk starts at node, not at the run's
        /// root.
        /// </summary>
        public static int GetRunDeviceCount(ConnectionNode node)
        {
            int count = 0;
            GetRunDeviceCountWalk(node, ref count);
            return count;
        }
        /// <summary>
        /// A node lacking a product, a schedule entry or connectivity properties adds nothing, and
        /// its whole subtree is skipped.
        /// </summary>
        static void GetRunDeviceCountWalk(ConnectionNode node, ref int count)
        {
            if (node == null)
            {
                return;
            }
            if (node.Product == null)
            {
                return;
            }

            Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
            if (product == null)
            {
                return;
            }
            ConnectivityProperties conn = product.GetProperty<ConnectivityProperties>();
            if (conn == null)
            {
                return;
            }

            count += conn.NetworkSize;

            if (node.HasChildren)
            {
                foreach (ConnectionNode child in node.Children)
                {
                    GetRunDeviceCountWalk(child, ref count);
                }
            }
        }
        #endregion

        #region Metadata Definition

        /// <summary>
        /// Public and static, so its value is shared by every use of Connection.
        /// </summary>
        public static int CurrentVersion = 1;
        /// <summary>
        /// A null model falls back to RuntimeTypeModel.Default, the global protobuf-net model. The
        /// version 1 field layout is then applied.
        /// </summary>
        public static RuntimeTypeModel DefineConnectionMetaInfo(RuntimeTypeModel model, int version)
        {
            if (model == null)
            {
                model = RuntimeTypeModel.Default;
            }

            model = MetaInfoVersion1(model);

            return model;
        }
        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            // The guard makes repeat calls on the same model do nothing. Once data has been saved,
            // the field numbers form the stored format, and changing one would stop existing data
            // from being read.
            if (!model.IsDefined(typeof(ConnectionNode)))
            {
                MetaType type = model.Add(typeof(Connection), false);
                type.Add(1, "ConnectionTree");
                type.Add(3, "AirConnectionTree");
                type.Add(4, "WireLengthMultiplier");
                type.Add(5, "BridgeColors");
                // The fourth callback slot runs after deserialization, so OnDeserialized runs once
                // a Connection has been read.
                type.SetCallbacks(null, null, null, "OnDeserialized");

                MetaType connectionType = model.Add(typeof(ConnectionNode), false);
                connectionType.Add(1, "ID");
                connectionType.Add(2, "Product");
                connectionType.Add(3, "DrawingID");
                connectionType.Add(4, "WireID");
                connectionType.Add(5, "UserDistanceToParent");
                connectionType.Add(6, "Children");
                connectionType.Add(7, "WireTypeID");
                connectionType.Add(8, "ChildNumber");
                connectionType.Add(9, "ParentID");
                connectionType.Add(10, "Guid");

                // ConnectionNodeJump is written as a ConnectionNode subtype under tag 100; that
                // tag must stay clear of ConnectionNode's own field numbers.
                connectionType.AddSubType(100, typeof(ConnectionNodeJump));

                MetaType connectionNodeJumpType = model.Add(typeof(ConnectionNodeJump), false);
                connectionNodeJumpType.Add(1, "StartTextID");
                connectionNodeJumpType.Add(2, "StartWireID");
                connectionNodeJumpType.Add(3, "EndTextID");
                connectionNodeJumpType.Add(4, "EndWireID");
                connectionNodeJumpType.Add(5, "UserStartContent");
                connectionNodeJumpType.Add(6, "UserEndContent");

                MetaType airType = model.Add(typeof(AirConnections), false);
                airType.Add(1, "lookup");
                airType.Add(2, "RadioColors");

                // Both closed generic forms of ColorManager are registered, each at its own
                // CurrentVersion.
                ColorManager<int>.DefineColorManagerMetaInfo(model, ColorManager<int>.CurrentVersion);
                ColorManager<DrawingEntity>.DefineColorManagerMetaInfo(model, ColorManager<DrawingEntity>.CurrentVersion);


            }

            return model;
        }


        /// <summary>
        /// A null model falls back to RuntimeTypeModel.Default, as in DefineConnectionMetaInfo.
        /// </summary>
        public static RuntimeTypeModel DefineAirOnlynMetaInfo(RuntimeTypeModel model, int version)
        {
            if (model == null)
            {
                model = RuntimeTypeModel.Default;
            }

            model = AirOnlyMetaInfoVersion(model);

            return model;
        }
        public static RuntimeTypeModel AirOnlyMetaInfoVersion(RuntimeTypeModel model)
        {
            // AirConnections is registered with the lookup field only. If it is already defined,
            // for example by MetaInfoVersion1, nothing is added.
            if (!model.IsDefined(typeof(AirConnections)))
            {
                MetaType connectionType = model.Add(typeof(AirConnections), false);
                connectionType.Add(1, "lookup");
            }

            return model;
        }


        #endregion
    }

}
