/*
 * Validates and builds parent-child links between product inserts in the connection trees that
 * Connection keeps, one wire type at a time. AddBridgeConnections2 finds or creates the parent's
 * node and passes the pair to ConnectNext. ConnectNext either hands the decision to
 * ConnectNextUsingPriority, when both products carry a positive priority, or applies the catalog,
 * gateway and switch rules itself. Each path ends in one of four ways: it adds a new
 * ConnectionNode under the parent, moves an existing root node under it, reverses a linear run so
 * the link can point the allowed way, or throws. The recursive Run* helpers decide whether a run
 * may be reversed, and all of these methods share the lookUp map, the tree lists and
 * lastConnectErrorMessage.
 */
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;
using System.Linq;
using Newtonsoft.Json;

namespace IXRARIX.BaseDesigner.Information
{
    using Project = IXRARIX.Project;
    public partial class Connection
    {
        /// <summary>
        /// Decides from product data alone whether from may parent to on this wire. The wire's type
        /// is the key of its first connection rule. from must list that type with at least one rule
        /// entry, to must list the type at all, and to's Priority may not exceed from's. Example:
        /// from Priority 3 and to Priority 2 gives true, while from 1 and to 2 gives false. Null
        /// products or missing ConnectivityProperties throw rather than return false.
        /// </summary>
        static bool CanConnect(Product from, Product to, Product wire)
        {
            if (from == null || to == null || wire == null)
            {
                throw new ArgumentNullException();
            }
            ConnectivityProperties fProp = from.GetProperty<ConnectivityProperties>();
            ConnectivityProperties tProp = to.GetProperty<ConnectivityProperties>();
            ConnectivityProperties wProp = wire.GetProperty<ConnectivityProperties>();

            if (fProp == null || tProp == null || wProp == null)
            {
                throw new Exception("Connectivity info missing");
            }

            // Runs before the rule checks, so a gateway pair on the default wire throws even when
            // the rules below would also have refused it.
            NlightBetweenGateways(from, to, wire);

            var targetWireType = wProp.WireConnectionRules.FirstOrDefault().Key;

            var canConnect =
                fProp.WireConnectionRules.ContainsKey(targetWireType) &&
                fProp.WireConnectionRules[targetWireType].Count > 0 &&
                tProp.WireConnectionRules.ContainsKey(targetWireType);
            if (canConnect)
            {
                if (tProp.Priority > fProp.Priority)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Node-level check used by the priority path. It adds the state of existing nodes to the
        /// product check. to may be null, which means the target has no node on this wire yet. A to
        /// node that already has a parent is refused, so only run roots can be moved under from.
        /// The last step compares from's current children with the rule count for the wire.
        /// </summary>
        static bool CanConnect(ConnectionNode from, ConnectionNode to, Product fromProduct, Product toProduct, Product wire)
        {
            if (fromProduct == null || toProduct == null || wire == null)
            {
                throw new ArgumentNullException();
            }
            if (from == null)
            {
                throw new ArgumentNullException();
            }
            // A WireID above zero marks from as already wired, so its wire type must equal this
            // wire's ID; an unwired from accepts any wire here.
            if (from.WireID > 0 && from.WireTypeID != wire.ID)
            {
                return false;
            }
            if (to != null)
            {
                if (to.WireTypeID != wire.ID)
                {
                    return false;
                }
            }
            if (!CanConnect(fromProduct, toProduct, wire))
            {
                return false;
            }
            if (to != null && to.Parent != null)
            {
                return false;
            }
            return CanAcceptChildren(from, fromProduct, wire);
        }

        /// <summary>
        /// Checks if a production can accept any more children (connections) given the wire we are connecting with.
        /// </summary>
        /// <param name="from">The target node</param>
        /// <param name="fromProduct">The target product</param>
        /// <param name="wire">The wire from the target connection</param>
        static bool CanAcceptChildren(ConnectionNode from, Product fromProduct, Product wire)
        {
            ConnectivityProperties fProp = fromProduct.GetProperty<ConnectivityProperties>();
            ConnectivityProperties wProp = wire.GetProperty<ConnectivityProperties>();

            if (fProp == null || wProp == null)
            {
                throw new Exception("Connectivity info missing");
            }

            var targetWireType = wProp.WireConnectionRules.FirstOrDefault().Key;

            // The number of entries in from's rule list for the wire type serves as the child
            // limit, compared with all of from's children. Example: two entries and two existing
            // children gives false, while two entries and one child gives true.
            var nChildrenCan = fProp.WireConnectionRules[targetWireType].Count;
            if (from.Children.Count >= nChildrenCan)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The method either returns true or throws; no path returns false, so callers depend on
        /// the exception. The test works in both directions: it refuses when to's product starts
        /// from's run, or when from's product starts to's run, with both nodes on one drawing.
        /// Example: in the run A→B→C, connecting from C to A's node finds A as C's run start and
        /// throws.
        /// </summary>
        static bool CheckForLoop(ConnectionNode from, ConnectionNode to)
        {
            //check if we're going to be part of a loop by connecting the last connection and the newly create connection to another
            if (to == null)
            {
                return true; //connecting something we havent before so we cant be creating a loop
            }
            if (from == null)
            {
                return true; //sanity check
            }

            if ((to.Product == FindRunStartProduct(from) && to.DrawingID == from.DrawingID) || (from.Product == FindRunStartProduct(to) && to.DrawingID == from.DrawingID))
            {
                throw new Exception("Connection would create a loop");
            }

            return true;
        }
        /// <summary>
        /// Throws when from's product insert has the same ID as to on the same drawing. The same
        /// insert ID on a different drawing passes.
        /// </summary>
        static void CheckForSelfConnect(ConnectionNode from, ProductInsert to, int toDrawing)
        {
            if (from == null || to == null)
            {
                return;//if we cant find the to/from full element dont run the check
            }
            else if (from.DrawingID == toDrawing && from.Product.ID == to.ID)
            {
                throw new Exception("Cannot connect a product to itself");
            }
        }

        /// <summary>
        /// Get in between nLight CAT5 nodes when both nodes are gateways produce a message 
        /// nLight CAT5 takes precedence over all other wire types and can not connect gateway to gateway
        /// </summary>
        /// <param name="fromProduct">The from product.</param>
        /// <param name="toProduct">The to product.</param>
        /// <param name="wire">The wire.</param>
        /// <exception cref="Exception"></exception>
        static void NlightBetweenGateways(Product fromProduct, Product toProduct, Product wire)
        {
            // The wire ID is compared with the default wire type from the project's product
            // schedule, and both products must report IsGateway for the throw.
            if (fromProduct.IsGateway() && toProduct.IsGateway() && wire.ID == Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID)
            {
                throw new Exception("Can not directly connect two gateway/system controllers");
            }
        }

        /// <summary>
        /// Priority logic applies only when both products exist, both have ConnectivityProperties
        /// and both priorities are above zero. A zero or negative priority on either side sends
        /// ConnectNext and AddBridgeConnections2 down their rule-based paths instead.
        /// </summary>
        private bool CanUsePriorityLogic(Product fromProduct, Product toProduct)
        {
            if (fromProduct == null || toProduct == null)
            {
                return false;
            }
            ConnectivityProperties fProp = fromProduct.GetProperty<ConnectivityProperties>();
            ConnectivityProperties toProp = toProduct.GetProperty<ConnectivityProperties>();
            if (fProp == null || toProp == null)
            {
                return false;
            }
            if (fProp.Priority <= 0 || toProp.Priority <= 0)
            {
                return false; //cannot use priority logic
            }
            return true;
        }

        /// <summary>
        /// Connects prod under last using product priorities, trying these options in order. First
        /// a direct last→prod link. Then reversing prod's run so that it hangs under last. Finally
        /// the opposite direction, prod→last. Every exception raised inside is caught and rethrown
        /// as a plain Exception carrying only its message. Any branch that does not return falls
        /// through to the same throw with the default message.
        /// </summary>
        private ConnectionNode ConnectNextUsingPriority(ConnectionNode last, ProductInsert prod, Spline wire, int WireProductID, int drawingID, ref List<Entity> reversed)
        {
            Product newProduct = Project.Project.Instance.ProductSchedule.GetProduct(prod.ProductID);
            Product lastProduct = Project.Project.Instance.ProductSchedule.GetProduct(last.Product.ProductID);
            Product wireProduct = Project.Project.Instance.ProductSchedule.GetProduct(WireProductID);


            // existingNode is prod's node in this wire's tree, or null when prod is not yet
            // connected on this wire.
            ConnectionNode existingNode = FindNode(GetConnectionTree(WireProductID), prod, drawingID, WireProductID);

            string errorMessage = "Unable to make connection";
            try
            {


                // The return value is ignored; this call matters only through its exception.
                CheckForLoop(last, existingNode);

                CheckForSelfConnect(last, prod, drawingID);

                // Direct case: last may parent prod, and existingNode is either absent or a run
                // root.
                if (CanConnect(last, existingNode, lastProduct, newProduct, wireProduct))
                {
                    if (existingNode == null) //isnt already connected to the tree
                    {
                        // A new node parented to last is registered in lookUp under its new ID.
                        ConnectionNode n = new ConnectionNode(IDs.GetNewID(), last, prod, wire, drawingID, WireProductID);
                        last.Children.Add(n);
                        lookUp[n.ID] = n;
                        return n;
                    }
                    else
                    {
                        // The existing root is attached as a child of last, gets its child number
                        // relative to last, takes this wire type and is re-parented, with the
                        // spline when one is supplied. Removing it from the tree list afterwards
                        // keeps it from being listed both as a root and as a child.
                        last.Children.Add(existingNode);  //add the incoming node to our existing node
                        existingNode.DetermineChildNumber(last);
                        existingNode.WireTypeID = WireProductID;
                        if (wire != null)
                        {
                            existingNode.ReParentNode(last, wire);
                        }
                        else
                        {
                            existingNode.ReParentNode(last);
                        }

                        GetConnectionTree(WireProductID).Remove(existingNode);
                        lookUp[existingNode.ID] = existingNode;
                        return existingNode;
                    }
                }
                else if (CanConnect(lastProduct, newProduct, wireProduct) && existingNode != null && RunCanBeReversed(existingNode) && existingNode.Parent != null)
                {
                    return ReverseRunAndConnect(last, existingNode, WireProductID, wire, drawingID, ref reversed);
                }
                else if (CanConnect(newProduct, lastProduct, wireProduct))
                {
                    if (existingNode != null && RunCanBeReversed(existingNode))
                    {
                        if (existingNode.Parent == null)
                        {
                            // prod's node is a root, so its chain is reversed and the returned
                            // node becomes the new start. The old root leaves the tree list before
                            // the recursion.
                            var newStart = ReverseChainRecursive(existingNode, null, ref reversed);
                            if (newStart != null)
                            {
                                GetConnectionTree(WireProductID).Remove(existingNode);

                                // The call recurses with the reversed run's new start as the
                                // parent and last as the child. It uses last.DrawingID because
                                // last.Product lies on that drawing, so the next lookup finds its node.
                                return ConnectNextUsingPriority(newStart, last.Product, wire, WireProductID, last.DrawingID, ref reversed);
                            }
                            else
                            {
                                throw new Exception(" Failed attempting to reverse node, connection structure compromised, we recommend you revert to last save");
                            }
                        }
                    }
                    else if (existingNode != null && RunCanBeReversed(last))
                    {
                        return ReverseRunAndConnect(existingNode, last, WireProductID, wire, last.DrawingID, ref reversed);
                    }
                }
            }
            catch (Exception ce)
            {
                // Only the message is kept; the original exception type and stack trace are not
                // carried into the rethrown exception.
                errorMessage = ce.Message;
            }

            throw new Exception(errorMessage);
        }

        /// <summary>
        /// Links endNode's product under last through a new node, then reverses endNode's run onto
        /// that node with ReverseNode. Three conditions must hold: endNode's run qualifies for
        /// reversal, last has fewer children on this wire than its limit, and endNode has fewer
        /// children on this wire than its limit. Example: with limits of 1, where neither node has
        /// a child on the wire, the link succeeds; if endNode already holds one child, the end-node
        /// message is thrown. The later branches only pick which message the caller receives.
        /// </summary>
        private ConnectionNode ReverseRunAndConnect(ConnectionNode last, ConnectionNode endNode, int WireProductID, Spline wire, int drawingID, ref List<Entity> reversed)
        {
            var startMaxChildren = GetProductMaxChildren(last.Product, WireProductID);
            var endNodeMaxChildren = GetProductMaxChildren(endNode.Product, WireProductID);

            if (RunCanBeReversed(endNode) && endNode.GetChildCountForWireType(WireProductID) < endNodeMaxChildren && last.GetChildCountForWireType(WireProductID) < startMaxChildren)
            {
                //create a connection between the 2 nodes
                ConnectionNode connection = new ConnectionNode(IDs.GetNewID(), last, endNode.Product, wire, drawingID, WireProductID);

                // ReverseNode receives a node that is already a child of last and already
                // registered in lookUp.
                last.Children.Add(connection);
                lookUp[connection.ID] = connection;
                ReverseNode(connection, endNode, ref reversed);
                return connection;
            }
            else if (endNode.GetChildCountForWireType(WireProductID) >= endNodeMaxChildren)
            {
                throw new Exception(" Could not reverse run, end node couldn't accept another child connection.");
            }
            else if (last.GetChildCountForWireType(WireProductID) > startMaxChildren)
            {
                throw new Exception(" Start node couldn't accept another child connection.");
            }
            else if (endNode.WireID <= 0)
            {
                throw new Exception("End node wire missing");
            }
            else
            {
                throw new Exception(" Could not reverse run because its in middle of a run or connected to the network");
            }
        }

        /// <summary>
        /// Handles connecting the next product in the chain.
        /// </summary>
        /// <param name="wire">The wire to use when creating a <see cref="ConnectionNode"/>.</param>
        /// <param name="last">The previous connection in the chain.</param>
        /// <param name="prod">The next product to connect.</param>
        /// <returns></returns>
        private ConnectionNode ConnectNext(ConnectionNode last, ProductInsert prod, Spline wire, int WireProductID, int drawingID, ref List<Entity> reversed)
        {


            Product newProduct = Project.Project.Instance.ProductSchedule.GetProduct(prod.ProductID);
            Product lastProduct = Project.Project.Instance.ProductSchedule.GetProduct(last.Product.ProductID);

            // When both products have positive priorities, the whole decision moves to
            // ConnectNextUsingPriority and none of the rules below run.
            if (CanUsePriorityLogic(lastProduct, newProduct))
            {
                return ConnectNextUsingPriority(last, prod, wire, WireProductID, drawingID, ref reversed);
            }

            // Each rule stops the connection by throwing. When ApplyLANCloudRule reports that it
            // handled the pair, ApplyNethswNecyRule and the two gateway checks are skipped.
            ApplynBRGParentRule(lastProduct, newProduct);
            if (ApplyLANCloudRule(lastProduct, newProduct))
            {
                //it was handled already
            }
            else
            {
                ApplyNethswNecyRule(last, prod, WireProductID);

                // A gateway child on the default wire passes this check only under a gateway or
                // under a product whose catalog starts with "nethsw", compared without case. The
                // next check then refuses a gateway parent, so only the non-gateway "nethsw"
                // parent survives both.
                if (WireProductID == Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID &&
                    !lastProduct.Catalog.ToLowerInvariant().StartsWith("nethsw") &&
                    (newProduct.IsGateway()) && !lastProduct.IsGateway())
                {
                    throw new Exception(" System controller products must be at the top level");
                }
                if (newProduct.IsGateway() && lastProduct.IsGateway() && WireProductID == Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID)
                {
                    throw new Exception("Can not directly connect two gateway/system controllers");
                }
            }

            // The switch rule is applied to both ends. For prod, its node is looked up in
            // ConnectionTree and may be null when prod is not connected yet.
            ApplySwitchRule(last.Product, lastProduct, last, WireProductID);
            ApplySwitchRule(prod, newProduct, FindNode(ConnectionTree, prod, drawingID, WireProductID), WireProductID);

            GeneralConnectionOrderRule(last, lastProduct, newProduct, WireProductID);
            // Passes when the new product has no wire rules at all, or has a rule for this wire's
            // type. Fails when the product or its properties are missing.
            if (!GetProductAllowedParents(prod, WireProductID))
            {
                throw new Exception(" Can not be connected on this type of wire");
            }

            // mChildren is last's child limit on this wire. A value of zero skips everything below
            // and throws the "doesn't accept connection" exception.
            int mChildren = GetProductMaxChildren(last.Product, WireProductID);

            bool isDefaultLine = (WireProductID == Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID);

            ConnectivityProperties prodConnectivity = newProduct.GetProperty<ConnectivityProperties>();
            ConnectivityProperties lastConnectivity = lastProduct.GetProperty<ConnectivityProperties>();

            // On the default wire, both products need ConnectivityProperties and matching IsnLight
            // flags. The one exception is a LAN cloud last product, which may parent a product
            // whose flag differs.
            if (isDefaultLine)
            {
                if (prodConnectivity != null && lastConnectivity != null &&
                    prodConnectivity.IsnLight != lastConnectivity.IsnLight)
                {
                    if (!lastProduct.IsLANCloud())
                    {
                        throw new Exception(" Product is not nlight compatible");
                    }
                }
                else if (prodConnectivity == null || lastConnectivity == null)
                {
                    throw new Exception(" Product connectivity information missing");
                }
            }

            if (mChildren > 0)
            {
                // existingNode is prod's node on this wire; null means prod joins the tree for the
                // first time.
                ConnectionNode existingNode = FindNode(GetConnectionTree(WireProductID), prod, drawingID, WireProductID);

                //unset this, it really only exists after we create a spline but before we create the connection
                if (wire != null)
                {
                    // The zeroing happens before any branch below, so the spline's Z values are
                    // cleared even when the connection is then refused.
                    for (int i = 0; i < wire.CombinedKnotsCps.Length; i++)
                    {
                        wire.CombinedKnotsCps[i].Z = 0;
                    }
                    for (int i = 0; i < wire.Knots.Length; i++)
                    {
                        wire.Knots[i].Z = 0;
                    }
                }
                if (existingNode != null) //already connected to the tree
                {
                    if (existingNode.Parent == null)/*parent is null means the existing node has no existing connection connected to it*/
                    {
                        // A root is about to move under last. If the start of last's run is prod
                        // itself on the same drawing, the link would close a loop. That case sets
                        // lastConnectErrorMessage and returns null instead of throwing, and
                        // AddBridgeConnections2 then returns null as well.
                        if (FindRunStartProduct(last).ID == prod.ID && last.DrawingID == drawingID)//prevent loops
                        {
                            lastConnectErrorMessage = " Connection would create loop";
                            return null;
                        }
                        else if (last.GetChildCountForWireType(WireProductID) < mChildren)
                        {
                            last.Children.Add(existingNode);  //add the incoming node to our existing node
                            existingNode.DetermineChildNumber(last);
                            existingNode.WireTypeID = WireProductID;
                            if (wire != null)
                            {
                                existingNode.ReParentNode(last, wire);
                            }
                            else
                            {
                                existingNode.ReParentNode(last);
                            }

                            GetConnectionTree(WireProductID).Remove(existingNode);
                            lookUp[existingNode.ID] = existingNode;
                            return existingNode;
                        }
                        else if (RunCanBeReversed(existingNode))
                        {
                            var newStart = ReverseChainRecursive(existingNode, null, ref reversed);
                            if (newStart != null)
                            {
                                GetConnectionTree(WireProductID).Remove(existingNode);

                                return ConnectNext(newStart, last.Product, wire, WireProductID, last.DrawingID, ref reversed);
                            }
                            else
                            {
                                throw new Exception(" Failed attempting to reverse node, connection structure compromised, we recommend you revert to last save");
                            }
                        }
                    }
                    else
                    {
                        // prod's node already has a parent, so the link needs its run reversed.
                        // This branch repeats ReverseRunAndConnect's checks and messages inline,
                        // without the end-node wire check.
                        var endMaxChildren = GetProductMaxChildren(existingNode.Product, WireProductID);
                        if (RunCanBeReversed(existingNode) && existingNode.GetChildCountForWireType(WireProductID) < endMaxChildren && last.GetChildCountForWireType(WireProductID) < mChildren)
                        {
                            //create a connection between the 2 nodes
                            ConnectionNode connection = new ConnectionNode(IDs.GetNewID(), last, existingNode.Product, wire, drawingID, WireProductID);

                            last.Children.Add(connection);
                            lookUp[connection.ID] = connection;
                            ReverseNode(connection, existingNode, ref reversed);
                            return connection;
                        }
                        else if (existingNode.GetChildCountForWireType(WireProductID) >= endMaxChildren)
                        {
                            throw new Exception(" Could not reverse run, end node couldn't accept another child connection.");
                        }
                        else if (last.GetChildCountForWireType(WireProductID) > mChildren)
                        {
                            throw new Exception(" Start node couldn't accept another child connection.");
                        }
                        else
                        {
                            throw new Exception(" Could not reverse run because its in middle of a run or connected to the network");
                        }
                    }
                }
                else
                {

                    // prod has no node yet; one is added under last if last has room on this wire.
                    if (last.GetChildCountForWireType(WireProductID) < mChildren)
                    {
                        ConnectionNode myNode = new ConnectionNode(IDs.GetNewID(), last, prod, wire, drawingID, WireProductID);
                        last.Children.Add(myNode);
                        lookUp[myNode.ID] = myNode;
                        return myNode;
                    }
                    else if (RunCanBeReversed(last))
                    {
                        var newStart = ReverseChainRecursive(last, null, ref reversed);
                        if (newStart != null)
                        {
                            GetConnectionTree(WireProductID).Remove(last);
                            RemoveFromLookUps(last);
                            return ConnectNext(newStart, prod, wire, WireProductID, drawingID, ref reversed);
                        }
                        else
                        {
                            throw new Exception(" Failed attempting to reverse node, connection structure compromised, we recommend you revert to last save");
                        }
                    }
                }
                // Reached when no branch above returned. It clears any message left by an earlier
                // loop refusal before throwing.
                lastConnectErrorMessage = "";

                throw new Exception(" Product couldn't accept another connection on this wire");
            }
            else
            {
                throw new Exception(" Product doesn't accept connection on this wire");
            }
        }


        /// <summary>
        /// Walks Parent links up to the root and returns the root's product insert. The recursion
        /// depth equals the number of nodes above this one.
        /// </summary>
        static ProductInsert FindRunStartProduct(ConnectionNode node)
        {
            if (node.Parent != null)
            {
                return FindRunStartProduct(node.Parent);
            }
            else
            {
                return node.Product;
            }
        }

        /// <summary>
        /// A node qualifies only if it is a run root or a leaf and has at most one child. Every
        /// node on its path must stay on its drawing and must not be a ConnectionNodeJump. No node
        /// on the path may take more than one child on the node's wire type, and the run's leaf
        /// must not be a product that takes no children. The upstream checks run only when the node
        /// has a parent.
        /// </summary>
        bool RunCanBeReversed(ConnectionNode node, bool topLevel = true)
        {//this should consider if the run is on a single drawing and wire, and doesnt currently have any nodes with children
            if (topLevel && node.HasChildren && node.Parent != null)
            {
                return false;
            }

            if (node.Children.Count > 1)
            {
                return false;
            }

            if (!RunAllOnSameDrawingDownstream(node, node.DrawingID))
            {
                return false;
            }

            if (RunHasBridgeDownstream(node, node.WireTypeID))
            {
                return false;
            }

            if (node.Parent != null)
            {
                if (!RunAllOnSameDrawingUpstream(node, node.DrawingID))
                {
                    return false;
                }

                if (RunHasBridgeUpstream(node, node.WireTypeID))
                {
                    return false;
                }
            }

            if (RunHasEndRunProduct(node))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Follows the first child at each level, because the loop returns on its first pass, down
        /// to the leaf. It returns true when that leaf's product takes fewer than one child on the
        /// leaf's wire type. Example: a leaf with a limit of 0 gives true, while a leaf with a
        /// limit of 1 gives false.
        /// </summary>
        bool RunHasEndRunProduct(ConnectionNode node)
        {
            if (!node.HasChildren)
            {
                if (GetProductMaxChildren(node.Product, node.WireTypeID) < 1)
                {
                    return true;
                }
            }
            else
            {
                foreach (ConnectionNode item in node.Children)
                {
                    return RunHasEndRunProduct(item);
                }
            }
            return false;
        }


        /// <summary>
        /// Returns true as soon as a node on the first-child path, starting with node itself, has
        /// no product or can take more than one child on wireID. Reaching a leaf whose limits are
        /// all 1 or less gives false. Example: limits of 1, 1 and 4 down the run give true at the
        /// third node.
        /// </summary>
        bool RunHasBridgeDownstream(ConnectionNode node, int wireID)
        {
            if (node.Product == null)
            {
                return true;
            }
            if (GetProductMaxChildren(node.Product, wireID) <= 1)
            {
                foreach (ConnectionNode item in node.Children)
                {
                    return RunHasBridgeDownstream(item, wireID);
                }
            }
            else
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Same test walking Parent links toward the root, starting with node itself. A root with a
        /// limit of 1 or less ends the walk with false.
        /// </summary>
        bool RunHasBridgeUpstream(ConnectionNode node, int wireID)
        {
            if (node.Product == null)
            {
                return true;
            }
            if (GetProductMaxChildren(node.Product, wireID) <= 1)
            {
                if (node.Parent != null)
                {
                    return RunHasBridgeUpstream(node.Parent, wireID);
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when node and every node down the first-child path share drawingId. Any
        /// ConnectionNodeJump node, or any node on another drawing, gives false.
        /// </summary>
        bool RunAllOnSameDrawingDownstream(ConnectionNode node, int drawingId)
        {
            if (node is ConnectionNodeJump)
            {
                return false;
            }

            if (node.DrawingID == drawingId)
            {
                foreach (ConnectionNode item in node.Children)
                {
                    return RunAllOnSameDrawingDownstream(item, drawingId);
                }
            }
            else
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// True when node and every ancestor up to the root share drawingId. A ConnectionNodeJump
        /// node, or a node on another drawing, gives false.
        /// </summary>
        bool RunAllOnSameDrawingUpstream(ConnectionNode node, int drawingId)
        {
            if (node is ConnectionNodeJump)
            {
                return false;
            }

            if (node.DrawingID == drawingId)
            {
                if (node.Parent != null)
                {
                    return RunAllOnSameDrawingUpstream(node.Parent, drawingId);
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Depth-first search of node and all its descendants, following every child and not only
        /// the first, for an insert with this ID on this drawing.
        /// </summary>
        private bool InsertAlreadyInRun(ConnectionNode node, int insertID, int insertDrawing)
        {
            if (node.Product != null && node.Product.ID == insertID && node.DrawingID == insertDrawing)
            {
                return true;
            }
            if (node.HasChildren)
            {
                foreach (ConnectionNode item in node.Children)
                {
                    if (InsertAlreadyInRun(item, insertID, insertDrawing))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Checks node first and then each ancestor up to the root.
        /// </summary>
        private bool InsertAlreadyInRunUpstream(ConnectionNode node, int insertID, int insertDrawing)
        {
            if (node.Product != null && node.Product.ID == insertID && node.DrawingID == insertDrawing)
            {
                return true;
            }
            if (node.Parent != null)
            {
                if (InsertAlreadyInRunUpstream(node.Parent, insertID, insertDrawing))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Child limit for an insert on the wire whose product ID is wireID. A product that prefers
        /// to be parent on that wire type is capped at 1 whatever its rules say. A missing product
        /// or missing properties give 0, which ConnectNext treats as "accepts no connection" and
        /// RunHasEndRunProduct treats as an end-run product.
        /// </summary>
        public int GetProductMaxChildren(ProductInsert instance, int wireID)
        {
            int returnValue = 0;
            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(instance.ProductID);
            if (prod != null)
            {
                ConnectivityProperties prop = prod.GetProperty<ConnectivityProperties>();
                if (prop != null)
                {
                    if (prop.CheckPrefersToBeParentForWire(GetWireType(wireID)))
                    {
                        return 1;
                    }
                    else
                    {
                        return prop.GetMaxChildrenForWire(GetWireType(wireID));
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns false when the product or its ConnectivityProperties are missing. Null rules
        /// count as allowing every wire type.
        /// </summary>
        public bool GetProductAllowedParents(ProductInsert instance, int wireID)
        {
            bool returnValue = false;
            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(instance.ProductID);
            if (prod != null)
            {
                ConnectivityProperties prop = prod.GetProperty<ConnectivityProperties>();
                if (prop != null)
                {
                    if (prop.WireConnectionRules == null || prop.WireConnectionRules.ContainsKey(GetWireType(wireID)))
                    {
                        returnValue = true;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// ProductID here is the wire product's ID, and the wire's type is the key of its first
        /// connection rule. Generic is returned when the product or its properties are missing, or
        /// its rules are null or empty, so an unknown wire ID behaves as a Generic wire for every
        /// caller above.
        /// </summary>
        public WireConnectionRule.ConnectionWire GetWireType(int ProductID)
        {
            var fail = WireConnectionRule.ConnectionWire.Generic;
            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(ProductID);
            if (prod == null)
            {
                return fail;
            }
            ConnectivityProperties prop = prod.GetProperty<ConnectivityProperties>();
            if (prop != null)
            {
                if (prop.WireConnectionRules != null && prop.WireConnectionRules.Count > 0)
                {
                    return prop.WireConnectionRules.First().Key;//this assumes only one wire type per product
                }
            }
            return fail;
        }

        /// <summary>
        /// Checks a string of the catalog number of a product to find which wire type it belongs to
        /// </summary>
        /// <param name="catalogOrLabel">Catalog number or label for the product to check</param>
        /// <returns>The WireConnectionRule.ConnectionWire of the associated catalog number</returns>
        public static WireConnectionRule.ConnectionWire? GetWireTypeFromString(string catalogOrLabel)
        {
            // Matching is a case-insensitive substring search, checked top to bottom, so the order
            // decides overlaps: "internal modulus" is tested before "modulus", "ethernet" before
            // "cat5", and the short "dc" last. Example: "CAT5 Ethernet" lowercases to "cat5
            // ethernet" and returns CAT5Ethernet, not CAT5. A string that matches nothing returns
            // null. A null argument throws NullReferenceException at ToLowerInvariant.
            string cLow = catalogOrLabel.ToLowerInvariant();
            if (cLow.Contains("dmx"))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.DMX);
                return WireConnectionRule.ConnectionWire.DMX;
            }
            else if (cLow.Contains("a4") || cLow.StartsWith("rs485"))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.A4);
                return WireConnectionRule.ConnectionWire.A4;
            }
            else if ((cLow.Contains("lv") || cLow.Contains("low")))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.LowVoltage);
                return WireConnectionRule.ConnectionWire.LowVoltage;
            }
            else if (cLow.Contains("line"))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.LineVoltage);
                return WireConnectionRule.ConnectionWire.LineVoltage;
            }
            else if (cLow.Contains("usb"))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.USB);
                return WireConnectionRule.ConnectionWire.USB;
            }
            else if (cLow.Contains("0-10"))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.zero10);
                return WireConnectionRule.ConnectionWire.zero10;
            }
            else if (cLow.Contains("dali"))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.DALI);
                return WireConnectionRule.ConnectionWire.DALI;
            }
            else if (cLow.Contains("internal modulus"))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.InternalModulus);
                return WireConnectionRule.ConnectionWire.InternalModulus;
            }
            else if (cLow.Contains("modulus"))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.Modulus);
                return WireConnectionRule.ConnectionWire.Modulus;
            }
            else if (cLow.Contains("poe"))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.POE);
                return WireConnectionRule.ConnectionWire.POE;
            }
            else if (cLow.Contains("ethernet"))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.CAT5Ethernet);
                return WireConnectionRule.ConnectionWire.CAT5Ethernet;
            }
            else if (cLow.Contains("cat5") || cLow.Contains("nlight"))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.CAT5);
                return WireConnectionRule.ConnectionWire.CAT5;
            }
            else if (cLow.Contains("ws485"))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.WS485);
                return WireConnectionRule.ConnectionWire.WS485;
            }
            else if (cLow.Contains("fiber"))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.Fiber);
                return WireConnectionRule.ConnectionWire.Fiber;
            }
            else if (cLow.Contains("dc"))
            {
                new ConnectivityProperties(WireConnectionRule.ConnectionWire.DC2DC);
                return WireConnectionRule.ConnectionWire.DC2DC;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Links insert parentInsert on parentDrawing as parent of child on childDrawing over
        /// wireType. On success it returns a list holding the child's node and then the parent's
        /// node. It returns null when no entity exists for the parent, or when ConnectNext refuses
        /// because of a loop. Product rules are checked here only when priority logic cannot be
        /// used, and ConnectNext checks again. Both ConnectNext calls pass a null spline, so no
        /// wire geometry is attached. Any other refusal propagates as an exception.
        /// </summary>
        public List<ConnectionNode> AddBridgeConnections2(int parentDrawing, int parentInsert, ProductInsert child, int childDrawing, int wireType, ref List<Entity> reversed)
        {
            Entity element = Project.Project.Instance.GetEntity(new DrawingEntity(parentDrawing, parentInsert));
            if (element != null)
            {
                // The cast throws InvalidCastException if the entity under that key is not a
                // ProductInsert.
                ProductInsert parent = (ProductInsert)element;
                ConnectionNode lc = FindNode(ConnectionTree, parent, parentDrawing, wireType);
                ConnectionNode lc2 = FindNode(ConnectionTree, child, childDrawing, wireType);

                Product prod = Project.Project.Instance.ProductSchedule.GetProduct(child.ProductID);
                Product prodParent = Project.Project.Instance.ProductSchedule.GetProduct(parent.ProductID);


                if (!CanUsePriorityLogic(prodParent, prod))  //if we cant use priority logic
                {
                    // Compares raw IDs and drawings, as CheckForSelfConnect does on the priority
                    // path.
                    if (parentDrawing == childDrawing && parentInsert == child.ID)
                    {
                        throw new Exception("Cannot connect a product to itself");
                    }

                    if (ApplyLANCloudRule(prodParent, prod))
                    {
                        //it was handled already
                    }
                    else
                    {
                        // This gate tests IsEthernetSwitch where ConnectNext tests a catalog
                        // prefix. The gateway-pair check below throws on every wire except the
                        // Ethernet type, where ConnectNext throws only on the default wire.
                        if (!prodParent.IsEthernetSwitch() && prod.IsGateway() && !prodParent.IsGateway() && wireType == Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID)
                        {
                            throw new Exception("System controller products must be at the top level, select bridge then select the controller from the dropdown");
                        }
                        else if (prod.IsGateway() && prodParent.IsGateway() && wireType != Project.Project.Instance.ProductSchedule.GetEthernetWireType(true).ID)
                        {
                            throw new Exception("Cannot directly connect system controllers/gateways with Cat5 nLight");
                        }
                    }

                    ApplySwitchRule(parent, prodParent, lc, wireType);
                    ApplySwitchRule(child, prod, lc2, wireType);

                    ApplynBRGParentRule(prodParent, prod);

                    ConnectivityProperties prodConnectivity = prod.GetProperty<ConnectivityProperties>();
                    ConnectivityProperties pareConnectivity = prodParent.GetProperty<ConnectivityProperties>();

                    bool isDefaultLine = (wireType == Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID);

                    // The IsnLight flags must match on the default wire, unless the parent is a
                    // LAN cloud product.
                    if (prodConnectivity != null && isDefaultLine && prodConnectivity.IsnLight != pareConnectivity.IsnLight)
                    {
                        if (!prodParent.IsLANCloud())
                        {
                            throw new Exception(" Product is not nlight compatible");
                        }
                    }
                    else if (prodConnectivity == null)
                    {
                        throw new Exception(" Product connectivity information missing");
                    }
                }

                List<ConnectionNode> addedNodes = new List<ConnectionNode>();

                // The parent has no node on this wire yet, so a temporary root is made first. It
                // is added to ConnectionTree only after ConnectNext succeeds.
                if (lc == null)
                {
                    //we create a node for the top product we are connecting to if we dont already have one
                    ConnectionNode tempNode = new ConnectionNode(IDs.GetNewID(), null, parent, parentDrawing, wireType);
                    lookUp[tempNode.ID] = tempNode; //add it to our lookups (this is a new node and wont have been added yet
                    //now our initial product has a connection added so we cant add it to our tree

                    var n = ConnectNext(tempNode, child, null, wireType, childDrawing, ref reversed);
                    // n is null only after ConnectNext's loop refusal, in which case the method
                    // falls through to return null.
                    if (n != null)
                    {
                        addedNodes.Add(n);
                        addedNodes.Add(tempNode);
                        //the call to ConnectNext above will insert lookups 
                        //as well as remove any moved nodes
                        ConnectionTree.Add(tempNode);//add our temp node which we've now connected properly to the end of the tree
                        RaiseTreeUpdated();
                        return addedNodes;
                    } 
                }
                else
                {
                    // The parent already has a node, so ConnectNext attaches to it directly and no
                    // root is added to ConnectionTree here.
                    var n = ConnectNext(lc, child, null, wireType, childDrawing, ref reversed);
                    if (n != null)
                    {
                        addedNodes.Add(n);
                        addedNodes.Add(lc);
                        //the call to ConnectNext above will insert lookups 
                        //as well as remove any moved nodes
                        RaiseTreeUpdated();
                        return addedNodes;
                    }
                }
            }
            return null;
        }


    }
}
