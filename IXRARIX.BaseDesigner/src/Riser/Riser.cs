/*
 * Defines a riser as a tree of nodes and builds its title and subtitle from project data. `R2Node`
 * and its subclasses form the trees: product nodes hold drawing entities and connection nodes,
 * parasite nodes hang off product nodes, link nodes jump to another riser's node, and bridge port
 * reference nodes record a bridge and port. `Riser2` keeps root nodes in `startNodes` and flattens
 * the trees on demand through `allNodes`, which the size, title, subtitle and location queries all
 * walk. Titles depend on the riser's `R2Identifier` and on the shared `Project.Instance` for
 * drawings, products, rooms and other risers. `Deref` on the riser breaks parent and child links
 * from the roots down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Common;

namespace IXRARIX.BaseDesigner.Riser
{
    /// <summary>
    /// Base tree node. The parent is a single back reference and the children are an owned list, so
    /// each node belongs to at most one parent link chain used by `GetTopNode`.
    /// </summary>
    public class R2Node
    {
        public R2Node parent = null;

        /// <summary>
        /// Position of the node. `Riser2.width` and `Riser2.height` take the maximum of these over
        /// all nodes.
        /// </summary>
        public int x = 0;
        public int y = 0;


        //Nodes: Remove all references to parent and children to make sure the garbage collector doesn't get confused by circular references.

        public virtual void Deref()
        {
            // The parent is cleared before descending, so a node cut loose this way no longer
            // points up into the tree.
            parent = null;

            //go recursive and remove all of the kids
            if (children != null)
            {
                foreach (R2Node n in children)
                {
                    n.Deref();
                }
                // Children are nulled after recursing; callers that walk a tree after `Deref` must
                // tolerate a null `children` list, as `GetAllNodesWalk` does.
                children = null;
            }
        }

        public List<R2Node> children = new List<R2Node>();

        //base type R2Node only copies its position. Override in derived to return what is needed
        public virtual R2Node DeepCopy()
        {
            // The copy has no parent and a fresh empty child list, so only the node itself is
            // duplicated, not its subtree.
            return new R2Node { x = this.x, y = this.y };
        }

        /// <summary>
        /// Climbs parent references to the root. At a root that is a link node with a destination,
        /// the climb continues from the destination, so a chain like product -&gt; link root -&gt;
        /// destination -&gt; its root returns that last root rather than the link.
        /// </summary>
        public R2Node GetTopNode()
        {
            if (parent == null)
            {
                //is the parent a link?
                R2RiserLinkNode temp = this as R2RiserLinkNode;
                if (temp != null)
                {
                    if (temp.destinationNode != null)
                    {
                        return temp.destinationNode.GetTopNode();
                    }
                }
                // A root that is not a link, or a link without a destination, is its own top node.
                return this;
            }
            return parent.GetTopNode();
        }
    }

    /// <summary>
    /// Tree node for a product. It can carry one parasite node, which `GetAllNodesWalk` visits
    /// right after this node and before its children.
    /// </summary>
    public class R2ProductNode : R2Node
    {
        public R2ParasiteNode parasite = null;


        /// <summary>
        /// Set of drawing entities, so adding the same entity twice keeps one entry.
        /// </summary>
        public HashSet<DrawingEntity> drawEnts = new HashSet<DrawingEntity>();

        public HashSet<ConnectionNode> nodes = new HashSet<ConnectionNode>();

        public int productID = 0; //used if the drawing entity refs are null

        public string group;

        public string roomName;

        //Adding new node, associated drawing entity should be definined
        public void AddNode(ConnectionNode node)
        {
            // The drawing entity is built from the connection node's drawing ID and its product's
            // ID, so the product must be set on the node before it is added.
            drawEnts.Add(new DrawingEntity(node.DrawingID, node.Product.ID));
            this.nodes.Add(node);
        }

        public void AddInsert(DrawingEntity drawEnt)
        {
            drawEnts.Add(drawEnt);
        }

        public override void Deref()
        {
            // The base call clears parent and children first; the parasite is then dereferenced
            // separately because it is not in the child list.
            base.Deref();

            if (parasite != null)
            {
                parasite.Deref();
                parasite = null;
            }
            // Both sets are nulled, and later code that reads `drawEnts`, such as
            // `GenerateSubTitle`, checks for null.
            this.drawEnts = null;
            this.nodes = null;
        }

        public override R2Node DeepCopy()
        {
            // The new node gets fresh sets filled with the same entries; parent, children and
            // parasite stay at their defaults, so the parasite is not carried into the copy.
            R2ProductNode node = new R2ProductNode();
            node.x = this.x;
            node.y = this.y;
            node.productID = this.productID;
            node.group = this.group;
            node.roomName = this.roomName;
            foreach(ConnectionNode n in this.nodes)
            {
                node.nodes.Add(n);
            }
            foreach(DrawingEntity d in this.drawEnts)
            {
                node.drawEnts.Add(d);
            }
            return node;
        }
    }

    /// <summary>
    /// Node attached to a product node through its `parasite` field rather than through `children`.
    /// </summary>
    public class R2ParasiteNode : R2Node
    {
        public ConnectionNode node = null;
        public int productID = 0;

        public override void Deref()
        {
            base.Deref();
            node = null;
        }
        public override R2Node DeepCopy()
        {
            // The copy points at the same connection node as the original.
            return new R2ParasiteNode { x = this.x, y = this.y, productID = this.productID, node = this.node};
        }
    }

    /// <summary>
    /// Node that refers to a node in another riser. `GetTopNode` and the bridge port title walk
    /// follow `destinationNode` when this node has no parent.
    /// </summary>
    public class R2RiserLinkNode : R2Node
    {
        public R2RiserLinkNode destinationNode = null;
        public Riser2 riser = null;

        public string linkRef;

        public override void Deref()
        {
            base.Deref();
            destinationNode = null;
            riser = null;
        }

        public override R2Node DeepCopy()
        {
            // The copy shares the destination node and riser with the original.
            return new R2RiserLinkNode { x = this.x, y = this.y, destinationNode = this.destinationNode, riser = this.riser, linkRef = this.linkRef };
        }
    }

    // Reference to a new riser made for a bridge port riser
    public class R2BridgePortRefNode : R2Node
    {
        public int drawingID;
        public int bridgeID;
        public int portNum;

        public override R2Node DeepCopy()
        {
            // Only the position and the three IDs are copied; no parent or children come along.
            R2BridgePortRefNode node = new R2BridgePortRefNode();
            node.x = this.x;
            node.y = this.y;
            node.drawingID = this.drawingID;
            node.bridgeID = this.bridgeID;
            node.portNum = this.portNum;
            return node;
        }
    }

    /// <summary>
    /// A riser built from one or more node trees rooted in `startNodes`. `identity` decides which
    /// branch of `GenerateTitle` runs, and `partNum` tells apart risers that share the same
    /// identity.
    /// </summary>
    public class Riser2
    {
        /// <summary>
        /// Limit passed to `TruncateLongString` for room names and labels in titles.
        /// </summary>
        private const int maxTitleLength = 128;

        public R2Identifier identity;
        public string title;
        public string subtitle;
        public int partNum;
        public string detailNum;

        /// <summary>
        /// A new Guid is assigned per instance, including when the object is built by
        /// deserialisation or copy code that does not set it.
        /// </summary>
        public Guid Id { get; private set; } = Guid.NewGuid();


        public List<R2Node> startNodes = new List<R2Node>();

        /// <summary>
        /// Rebuilt on every read by walking each root tree, so callers that use it more than once
        /// should keep a local copy, as `width` and `height` do.
        /// </summary>
        public List<R2Node> allNodes
        {
            get
            {
                List<R2Node> nodes = new List<R2Node>();
                // A null root list gives an empty list rather than an exception.
                if (startNodes == null) return nodes;
                foreach (R2Node node in startNodes)
                {
                    GetAllNodesWalk(node, ref nodes);
                }
                return nodes;
            }
        }

        /// <summary>
        /// Pre-order walk: a node is added, then its parasite subtree if it is a product node, then
        /// each child subtree in list order. Null nodes and null child lists are skipped, so trees
        /// already passed through `Deref` can still be walked.
        /// </summary>
        public static void GetAllNodesWalk(R2Node node, ref List<R2Node> nodes)
        {
            if (node != null)
            {
                nodes.Add(node);
                R2ProductNode pn = node as R2ProductNode;
                if (pn != null)
                {
                  if (pn.parasite != null) GetAllNodesWalk(pn.parasite, ref nodes);
                }
                if (node.children != null)
                {
                    foreach (R2Node n in node.children)
                    {
                        GetAllNodesWalk(n, ref nodes);
                    }
                }
            }
        }

        public int width
        {
            get
            {
                List<R2Node> nodes = allNodes;
                // Starts at 0, so an empty riser, or one whose nodes all have negative x, reports
                // a width of 0; for nodes at x = 0, 3 and 5 the result is 5.
                int width = 0;
                foreach (R2Node n in nodes)
                {
                    if (n.x > width) width = n.x;
                }
                return width;
            }
        }

        public int height
        {
            get
            {
                List<R2Node> nodes = allNodes;
                // Same rule as `width`, applied to y.
                int height = 0;
                foreach (R2Node n in nodes)
                {
                    if (n.y > height) height = n.y;
                }
                return height;
            }
        }

        //Nodes: Remove all references to parent and children to make sure the garbage collector doesn't get confused by circular references.

        public void Deref()
        {
            // Only root trees are dereferenced; `startNodes` itself is left in place with the same
            // roots.
            if (startNodes != null)
            {
                foreach (R2Node n in startNodes)
                {
                    n.Deref();
                }
            }
        }

        /// <summary>
        /// Works out whether this riser is one of several parts before building the title.
        /// </summary>
        public void GenerateTitle()
        {
            bool hasMultiParts = false;

            if (IXRARIX.Project.Project.Instance.RiserManager != null)
            {
                foreach (Riser2 r in IXRARIX.Project.Project.Instance.RiserManager.allRisers)
                {
                    // A riser with the same identity but a different part number means the title
                    // needs a part suffix. This riser is matched by identity but skipped because
                    // its own part number is equal.
                    if ((r.identity == this.identity) && (r.partNum != this.partNum))
                    {
                        hasMultiParts = true;
                        break;
                    }
                }
            }

            // With no riser manager, the title is built with no part suffix.
            GenerateTitle(hasMultiParts);
        }

        /// <summary>
        /// Builds the subtitle as a comma-separated list of layout names whose IDs match drawings
        /// the riser's product nodes refer to.
        /// </summary>
        public void GenerateSubTitle()
        {
            HashSet<int> foundDrawings = new HashSet<int>();

            foreach (R2Node node in this.allNodes)
            {
                // check for nodes with drawing ents 
                R2ProductNode pn = node as R2ProductNode;
                if (pn == null)
                {
                    continue;
                }

                // Product nodes that went through `Deref` have null sets and add nothing.
                if (pn.drawEnts == null)
                {
                    continue;
                }

                foreach (DrawingEntity drawing in pn.drawEnts)
                {
                    // If this found drawing entity is member of a symbol group, add the symbol group's insert to the list of found entities if it exists
                    ProductInsert insert = drawing.Ent as ProductInsert;
                    if (insert != null)
                    {
                        // For an entity whose product is a symbol group, the group's own drawing
                        // is added as well, so the layout holding the group insert can match.
                        Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                        if (product != null)
                        {
                            if (product.IsSymbolGroup)
                            {
                                // find the group to get the symbol group's insert
                                DrawingEntity? drawEnt = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupDrawingEntityForDrawingData(drawing.DrawingID);
                                if (drawEnt != null)
                                {
                                    foundDrawings.Add(drawEnt.Value.DrawingID);
                                }
                            }
                        }
                    }

                    // The entity's own drawing ID is always added, whether or not a group drawing
                    // was also found.
                    foundDrawings.Add(drawing.DrawingID);
                }
            }

            // convert all symbol group found drawing to primary insert drawing id
            // If this found drawing entity is member of a symbol group, replace the drawing with the drawing of symbol group's insert if it exists
            foreach (int drawingID in foundDrawings.ToArray())
            {
                SymbolGroup foundSymbolGroup = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(drawingID);
                if (foundSymbolGroup != null)
                {
                    DrawingEntity? groupInsert = foundSymbolGroup.GetInsertForDrawingID(drawingID);
                    if (groupInsert != null)
                    {
                        // The drawing ID is replaced by the group insert's drawing ID; if that ID
                        // is already present the set keeps one copy.
                        foundDrawings.Remove(drawingID);
                        foundDrawings.Add(groupInsert.Value.DrawingID);
                    }
                }
            }

            // Reset before appending, so calling this again does not repeat names.
            this.subtitle = "";
            // look for matching drawings in layouts
            IReadOnlyList<BaseDesignerData> layouts = IXRARIX.Project.Project.Instance.GetLayoutDesignerData();
            foreach (BaseDesignerData layout in layouts)
            {
                
                // Layouts are listed in the order `GetLayoutDesignerData` returns them, not in the
                // order drawings were found; for layouts "Level 1" and "Level 3" matching, the
                // subtitle is "Level 1, Level 3".
                if (foundDrawings.Contains(layout.ID))
                {
                    // add to subtitle

                    if (this.subtitle.Length > 0)
                    {
                        this.subtitle += ", ";
                    }

                    this.subtitle += layout.Name;
                }
            }
        }
        /// <summary>
        /// Sets `title` by riser type. Most branches return early with a fixed unidentified title
        /// when drawing data, its entity manager or the start insert cannot be found, and those
        /// titles never get a part suffix.
        /// </summary>
        public void GenerateTitle(bool hasMultiParts)
        {
            BaseDesignerData drawingData = null;
            switch (identity.riserType)
            {
                
                case R2Identifier.RiserTypes.network:
                    {

                        // Network risers are identified by the drawing and the start insert stored
                        // in the identity.
                        drawingData = IXRARIX.Project.Project.Instance.GetDrawingData(identity.drawingID);
                        if (drawingData == null)
                        {
                            title = "Unidentified Newtork Riser";
                            return;
                        }

                        if (drawingData.EntMgr == null)
                        {
                            title = "Unidentified Newtork Riser";
                            return;
                        }

                        // Test the insert to see if we have LAN Cloud insert. If so,
                        // set the product name to "LAN".
                        var insert = drawingData.EntMgr.GetProductInstance(identity.startInsertID) as ProductInsert;
                        if(insert == null)
                        {
                            title = "Unidentified Newtork Riser";
                            return;
                        }
                        bool isLAN = false;
                        var product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                        // A LAN cloud product replaces the product name with a fixed LAN title.
                        if(product != null && product.IsLANCloud())
                        {
                            isLAN = true;
                            title = "Network Riser - LAN";
                        }

                        if (!isLAN)
                        {
                            string designName = drawingData.Name != null ? drawingData.Name : "";
                            string productName = insert.Name;
                            // Name fallback: the insert name if not blank, else the product
                            // catalog or an empty string, else "Unknown Product" when the product
                            // is not in the schedule.
                            if (String.IsNullOrWhiteSpace(productName))
                            {
                                if (product == null)
                                {
                                    productName = "Unknown Product";
                                }
                                else
                                {
                                    productName = product.Catalog != null ? product.Catalog : "";
                                }
                            }

                            // The title ends with the product name; line breaks are removed so the
                            // title stays on one line.
                            title = StringHelper.RemoveLineBreaks(String.Format("Network Riser - {1}", designName, productName));

                        }

                        if (hasMultiParts)
                        {
                            // For part 2 of a split riser named "Network Riser - Switch", the
                            // result is "Network Riser - Switch - Part 2".
                            title += String.Format(" - Part {0}", partNum);
                        }

                    }
                    return;
                
                case R2Identifier.RiserTypes.bridge_port:
                    {
                        drawingData = IXRARIX.Project.Project.Instance.GetDrawingData(identity.drawingID);
                        if (drawingData == null)
                        {
                            title = "Unidentified Bridge Port Riser";
                            return;
                        }

                        if (drawingData.EntMgr == null)
                        {
                            title = "Unidentified Bridge Port Riser";
                            return;
                        }

                        // The bridge port riser's start insert is used only to look up its room
                        // later; the name in the title comes from the bridge found through the
                        // tree.
                        ProductInsert porterInsert = drawingData.EntMgr.GetProductInstance(identity.startInsertID) as ProductInsert;
                        if (porterInsert == null)
                        {
                            title = "Unidentified Bridge Port Riser";
                            return;
                        }

                        if (startNodes != null)
                        {

                            // An empty root list falls through to the unidentified title at the
                            // end of this case.
                            if (startNodes.Count > 0)
                            {
                                R2BridgePortRefNode bridgeRefNode = null;
                                R2Node node = startNodes[0];
                                // Climbs from the first root toward a bridge port reference node:
                                // at a link node with no parent it jumps to the link's
                                // destination, otherwise it moves to the parent. The loop stops at
                                // a reference node or at null.
                                while ((!(node is R2BridgePortRefNode)) && (node != null))
                                {

                                    R2RiserLinkNode rl = node as R2RiserLinkNode;
                                    if ((rl != null) && (node.parent == null))
                                    {
                                        //link node
                                        node = rl.destinationNode;
                                    }
                                    else
                                    {
                                        //product node
                                        node = node.parent;
                                    }
                                }

                                bridgeRefNode = node as R2BridgePortRefNode;
                                if (bridgeRefNode != null)
                                {


                                    // The bridge insert is looked up in the drawing recorded on
                                    // the reference node, which can differ from the identity's
                                    // drawing.
                                    BaseDesignerData bridgeData = IXRARIX.Project.Project.Instance.GetDrawingData(bridgeRefNode.drawingID);
                                    if (bridgeData != null)
                                    {
                                        if (bridgeData.EntMgr != null)
                                        {
                                            ProductInsert bridgeInsert = bridgeData.EntMgr.GetProductInstance(bridgeRefNode.bridgeID) as ProductInsert;
                                            if (bridgeInsert != null)
                                            {


                                                int portNumber = bridgeRefNode.portNum;
                                                string designName = drawingData.Name != null ? drawingData.Name : "";
                                                string productName = bridgeInsert.Name;
                                                // Same name fallback as the network case: insert
                                                // name, then catalog, then "Unknown Product".
                                                if (String.IsNullOrWhiteSpace(productName))
                                                {
                                                    Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(bridgeInsert.ProductID);
                                                    if (product == null)
                                                    {
                                                        productName = "Unknown Product";
                                                    }
                                                    else
                                                    {
                                                        productName = product.Catalog != null ? product.Catalog : "";
                                                    }
                                                }


                                                // A port number of 0 or below is shown as "Unknown";
                                                // for a bridge named "Switch" on port 3 the title
                                                // starts "Switch Port 3".
                                                if (portNumber > 0)
                                                {
                                                    title = StringHelper.RemoveLineBreaks(String.Format("{1} Port {2}", designName, productName, portNumber));
                                                }
                                                else
                                                {
                                                    title = StringHelper.RemoveLineBreaks(String.Format("{1} Port {2}", designName, productName, "Unknown"));
                                                }


                                                // The room is taken from the start insert in the
                                                // identity's drawing, not from the bridge's drawing.
                                                // A room with a blank label adds nothing.
                                                Room room = drawingData.EntMgr.GetProductRoom(porterInsert);
                                                if (room != null)
                                                {
                                                    if (!String.IsNullOrWhiteSpace(room.Label))
                                                    {
                                                        // The room label has line breaks removed before it
                                                        // is truncated, giving for example "Switch Port 3 -
                                                        // Lobby".
                                                        title += " - " + StringHelper.TruncateLongString(StringHelper.RemoveLineBreaks(room.Label), maxTitleLength);
                                                    }
                                                }

                                                if (hasMultiParts)
                                                {
                                                    title += String.Format(" - Part {0}", partNum);
                                                }
                                                return;

                                            }
                                        }
                                    }
                                }

                            }
                        }
                        // Reached when no reference node is found or any bridge lookup fails.
                        title = "Unidentified Bridge Port Riser";
                        return;
                    }

                // Room risers are identified by room name and primary wire type only, with no
                // drawing or insert.
                case R2Identifier.RiserTypes.room:
                    {


                        // Room Name
                        if (String.IsNullOrWhiteSpace(identity.roomName))
                        {
                            // for roomless devices
                            title = "Roomless Standalone Devices";
                            // A blank room name gives a fixed title and returns before the part
                            // suffix is added.
                            return;
                        }

                        // Computed up front though it is only used when the IsnLightAir check
                        // fails.
                        string designNames = GetDesignNamesForRoomName(identity.roomName);

                        // Do we have nLight Air devices? If we have devices that
                        // are nLight Air products, we use a specific riser title.
                        bool nLightAirFound = false;
                        // The product scan only runs for low-voltage risers; other wire types go
                        // straight to the design-name titles.
                        if (identity.primaryWireType == WireConnectionRule.ConnectionWire.LowVoltage)
                        {
                            foreach (R2Node node in allNodes)
                            {
                                R2ProductNode pnode = node as R2ProductNode;
                                if (pnode != null)
                                {
                                    // Product and parasite nodes are both checked by their stored
                                    // product IDs, and the first match ends the scan.
                                    var product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(pnode.productID);
                                    if (product != null && product.IsnLightAir())
                                    {
                                        nLightAirFound = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    R2ParasiteNode pan = node as R2ParasiteNode;
                                    if (pan != null)
                                    {
                                        var product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(pan.productID);
                                        if (product != null && product.IsnLightAir())
                                        {
                                            nLightAirFound = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        if (nLightAirFound)
                        {
                            // look for the radio of this room to figure out the nLight Air
                            // riser space title.

                            var entry = IXRARIX.Project.Project.Instance.Connections.AirConnectionTree.GetRoomRadio(identity.roomName);
                            // The radio entry is nullable; without a radio the title is the
                            // standalone form and the room name is not truncated.
                            if(entry != null)
                            {
                                // found a radio by that name. get the product insert for it. 
                                // If there is an product insert name, use it. Otherwise,
                                // just use the generic "Unnamed Radio"

                                string radioName = "Unnamed Radio";
                                var layout = IXRARIX.Project.Project.Instance.GetDrawingData(entry.Value.DrawingID);
                                if(layout != null && layout.EntMgr != null)
                                {
                                    var pi = layout.EntMgr.GetProductInstance(entry.Value.EntityID) as ProductInsert;
                                    if( pi != null)
                                    {
                                        if(!String.IsNullOrWhiteSpace(pi.Name))
                                        {
                                            radioName = pi.Name;
                                        }
                                        else
                                        {
                                            var product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(pi.ProductID);
                                            if(product!=null && String.IsNullOrWhiteSpace(pi.Name) && !String.IsNullOrWhiteSpace(product.Catalog))
                                            {
                                                radioName = "Unnamed " + product.Catalog;
                                            }
                                        }
                                    }
                                }

                                title = StringHelper.RemoveLineBreaks(String.Format("nLight Air {0} - {1}",
                                    radioName,                                    
                                    StringHelper.TruncateLongString(identity.roomName, maxTitleLength)));
                            }
                            else
                            {
                                title = StringHelper.RemoveLineBreaks(String.Format("nLight Air Standalone - {0}", identity.roomName));
                            }
                      
                        }
                        else if (String.IsNullOrWhiteSpace(designNames))
                        {

                            // No layout has a room with this name: low voltage gives just the
                            // truncated room name, and other wire types prefix their display name,
                            // for example "<wire name> - Lobby".
                            title = StringHelper.RemoveLineBreaks(String.Format("{0}{1}",
                                identity.primaryWireType == WireConnectionRule.ConnectionWire.LowVoltage ? "" : WireConnectionRule.DisplayFriendlyName(identity.primaryWireType) + " - ",
                                StringHelper.TruncateLongString(identity.roomName, maxTitleLength)));
                        }
                        else
                        {
                            // The title uses the first and third arguments: the fixed low-voltage
                            // label or the wire display name, then the truncated room name, for
                            // example "<label> - Lobby".
                            title = StringHelper.RemoveLineBreaks(String.Format("{0} - {2}",
                                identity.primaryWireType == WireConnectionRule.ConnectionWire.LowVoltage ? "nLight" : WireConnectionRule.DisplayFriendlyName(identity.primaryWireType),
                                designNames,
                                StringHelper.TruncateLongString(identity.roomName, maxTitleLength)));
                        }

                        // The part suffix applies to all three room title forms above, including
                        // the radio forms.
                        if (hasMultiParts)
                        {
                            title += String.Format(" - Part {0}", partNum);
                        }

                        return;
                    }
                // Any other riser type gives a fixed title with no part suffix.
                default:
                    title = "Unidentified Riser";
                    return;

            }
        }

        /// <summary>
        /// Returns the names of layouts that contain at least one room whose label equals
        /// `roomName` exactly, joined by ", " in layout order.
        /// </summary>
        public static string GetDesignNamesForRoomName(string roomName)
        {
            // Design Name
            string designNames = "";

            if (roomName == null)
            {
                // A null name returns an empty string without reading any layouts.
                return designNames;
            }

            IReadOnlyList<BaseDesignerData> layouts = IXRARIX.Project.Project.Instance.GetLayoutDesignerData();
            foreach (BaseDesignerData layout in layouts)
            {
                if (layout.EntMgr != null)
                {
                    Entity[] rooms = layout.EntMgr.GetAllRooms();
                    if (rooms != null)
                    {
                        foreach (Entity room in rooms)
                        {
                            Room roomInfo = room as Room;
                            if (roomInfo != null)
                            {
                                if (roomInfo.Label == roomName)
                                {
                                    // FOUND A ROOM WITH THE SAME NAME
                                    if (designNames.Length > 0)
                                    {
                                        designNames += ", " + layout.Name;
                                    }
                                    else
                                    {
                                        designNames += layout.Name;
                                    }

                                    // The first matching room is enough, so each layout name
                                    // appears at most once even if it holds several rooms with
                                    // that label.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return designNames;
        }

        /// <summary>
        /// Collects the Guid of each entity that the product nodes' drawing entities resolve to.
        /// Entities that fail to resolve are skipped, and the result is a list, so an entity
        /// referenced from several nodes appears once per reference.
        /// </summary>
        public List<Guid> ReferencedProductLocations()
        {
            List<Guid> locations = new List<Guid>();
            foreach (R2Node node in this.allNodes)
            {
                // check for nodes with drawing ents 
                R2ProductNode pn = node as R2ProductNode;
                if (pn == null)
                {
                    continue;
                }

                if (pn.drawEnts == null)
                {
                    continue;
                }


                foreach (DrawingEntity drawing in pn.drawEnts)
                {
                    Entity ent = IXRARIX.Project.Project.Instance.GetEntity(drawing);
                    if (ent != null)
                    {
                        locations.Add(ent.Guid);
                    }
                }
            }
            return locations;
        }




        /// <summary>
        /// Network risers are always treated as trees. Other types count as trees only when some
        /// node has more than one child; a set of simple chains returns false.
        /// </summary>
        public bool isTree()
        {
            if (identity.riserType == R2Identifier.RiserTypes.network) return true;

            foreach (R2Node n in allNodes)
            {
                if (n.children.Count > 1)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Value type that identifies what a riser is for. It is used for equality between risers, for
    /// example to find the other parts of a split riser.
    /// </summary>
    public struct R2Identifier
    {
        public enum RiserTypes
        {
            /// <summary>
            /// `network` is the first member and so has the underlying value 0, which is also the
            /// riser type of a default-constructed identifier.
            /// </summary>
            network,
            bridge_port,
            room,
            // Other names callers use for the members above.
            Network = network, Standard = network, Router = network, Control = network, Upper = network,
            Lower = bridge_port, Whip = bridge_port, Drop = bridge_port,
            device = room
        }


        private readonly RiserTypes _riserType;
        private readonly WireConnectionRule.ConnectionWire _primaryWireType;
        private readonly int _drawingID;
        private readonly int _startInsertID;
        private readonly string _roomName;

        /// <summary>
        /// Room-based identity; the drawing and insert IDs are set to -1 because room equality
        /// ignores them.
        /// </summary>
        public R2Identifier(RiserTypes Type, WireConnectionRule.ConnectionWire PrimaryWireType, string RoomName)
        {
            _riserType = Type;
            _primaryWireType = PrimaryWireType;
            _roomName = RoomName;
            _drawingID = -1;
            _startInsertID = -1;
        }

        /// <summary>
        /// Drawing-based identity for network and bridge port risers; the room name is null.
        /// </summary>
        public R2Identifier(RiserTypes Type, WireConnectionRule.ConnectionWire PrimaryWireType, int DrawingID, int StartInsertID)
        {
            _riserType = Type;
            _primaryWireType = PrimaryWireType;
            _roomName = null;
            _drawingID = DrawingID;
            _startInsertID = StartInsertID;
        }

        public RiserTypes riserType
        {
            get { return _riserType; }
        }

        public WireConnectionRule.ConnectionWire primaryWireType
        {
            get { return _primaryWireType; }
        }

        public int drawingID
        {
            get { return _drawingID; }
        }

        public int startInsertID
        {
            get { return _startInsertID; }
        }

        public string roomName
        {
            get { return _roomName; }
        }

        public override bool Equals(object obj)
        {
            if (obj is R2Identifier)
            {
                R2Identifier ident = (R2Identifier)obj;
                return (this == ident);
            }
            return false;
        }

        /// <summary>
        /// Riser type and wire type must match first. Room identities then compare room names by
        /// string equality, and every other type compares drawing ID and start insert ID. For
        /// example, two network identities on drawing 4, insert 17, both low voltage, are equal
        /// whatever their room names.
        /// </summary>
        public static bool operator==(R2Identifier x, R2Identifier y)
        {
            // make sure riser and wire types match
            if (x.riserType != y.riserType)
            {
                return false;
            }

            if (x.primaryWireType != y.primaryWireType)
            {
                return false;
            }

            // then check based on riser type
            switch (x.riserType)
            {
                case R2Identifier.RiserTypes.room:
                    return (x.roomName == y.roomName);

                default:
                    return ((x.drawingID == y.drawingID) && (x.startInsertID == y.startInsertID));
            }
        }

        public static bool operator !=(R2Identifier x, R2Identifier y)
        {
            return !(x == y);
        }

        public override int GetHashCode()
        {
            // Hashes the `ToString` text, which only includes fields that equality compares, so
            // equal identifiers always hash alike. Identifiers that differ only in wire type share
            // a hash.
            return this.ToString().GetHashCode();
        }

        public override string ToString()
        {
            if (riserType == R2Identifier.RiserTypes.room)
            {
                // A null room name is printed as empty text.
                return String.Format("{0}; Room: {1}", riserType.ToString(), roomName ?? "");
            }
            else
            {
                 return String.Format("{0}; DrawingID: {1}, StartInsertID : {2}", riserType.ToString(), drawingID, startInsertID);
            }
        }


    }

}
