/*
 * Lays out riser diagrams of products in one EntityManager that the constructor creates, so every
 * Create call on an instance adds to the same drawing and returns it. CreateRiser picks root
 * connection nodes from its arguments. It then either draws a gateway layout (DrawGatewayRiser,
 * DrawBackboneHub, WalkHubTree, WalkBridgeTree) or hands the roots to ReadConnectionTree, which
 * walks each tree with WalkTree. The CreateNAirRiser overloads place room or bridge products
 * through nAirRiserWorker instead. Wired and air layouts share a serpentine grid cursor (rdRows,
 * rdReverse, rdMaxColumn) that StepLogic advances, and a symbol's position is its cell index times
 * rdCell. DrawWire and the Draw*Cable methods join neighbouring RiserNodes with polylines,
 * wire-type labels and plug glyphs, while UsedNodeIDs, DrawnNodes, AirEnts and the room lookup
 * keep growing across calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Common;
using IXRARIX.Project;
using Drawing = IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public class RiserGeneration
    {
        /// <summary>
        /// Highest symbol Y among the nodes of the first backbone hub, recorded by DrawHubWire for
        /// wire 0 and used to raise the top of the wire 1 run. DrawGatewayRiser resets it to 0.
        /// </summary>
        private double backboneYmax;
        /// <summary>
        /// Largest bridgeChildDepth seen on any hub port. DrawBackboneHub turns it into the X
        /// offset of the second hub: 5.5 * (depth + 1) + 0.75, so a depth of 2 gives 17.25.
        /// </summary>
        private int backboneDepth;
        /// <summary>
        /// Depth counter for bridge chains under one hub port. WalkHubTree sets it to 1 before each
        /// port, and WalkBridgeTree adds 1 after each recursive child bridge.
        /// </summary>
        private int bridgeChildDepth;
        /// <summary>
        /// Set by the first non-IsCat5 rightward horizontal cable and never cleared. From then on,
        /// later cables of that kind take the other end-point branch in DrawHorizontalRiserCable.
        /// </summary>
        private bool oneWireDrawn;
        private EntityManager entMgr;
        private ProductManager prodMgr;
        private IXRARIX.BaseDesigner.Information.Connection connectionMgr;
        private ZoneController zoneMgr;
        /// <summary>
        /// Cache of product block definitions keyed by product ID. It is replaced with an empty
        /// dictionary at the start of CreateRiser, of the air riser paths and of every
        /// nAirRiserWorker call.
        /// </summary>
        private Dictionary<int, BlockDefinition> ProductBlocks;
        /// <summary>
        /// Columns per row in the serpentine grid. Each Create call overwrites it, and StepLogic
        /// turns around at column rdMaxColumn - 1.
        /// </summary>
        private int rdMaxColumn = 4;
        /// <summary>
        /// Current grid row of the cursor. Rows grow downward: a symbol's Y is -row * rdCell.Y plus
        /// any run offset.
        /// </summary>
        private int rdRows;
        /// <summary>
        /// True while the serpentine runs right to left. StepLogic flips it at the row ends, and
        /// several callers clear it when a new tree starts.
        /// </summary>
        private bool rdReverse;
        /// <summary>
        /// Width and height of one grid cell. CreateRiser switches it to 5 x 5.2 for ethernet
        /// risers, and the vertical cables then use a matching 5.2 row gap.
        /// </summary>
        private Vector3 rdCell = new Vector3(4.2894, 4, 0);
        /// <summary>
        /// Fixed geometry offsets in drawing units, shared by the cable drawing methods to line
        /// wire ends up with the riser symbols.
        /// </summary>
        private const double Y_WIRE_OFFSET = 0.0679;
        private const double HT_SHORT_BLOCK_HEIGHT = 1.8646;
        private const double HT_LONG_BLOCK_HEIGHT = 2.0261;
        private const double Y_WIRE_GAP = 0.1615;
        private const double HT_ROW_SPACING = 4.0;
        private const double HT_ROW_GAP_FIX = 0.026;
        private const double BEGIN_X = 0.3533;
        private const double END_X = 0.2171;
        private const double X_WIRE_GAP = 0.1362;
        /// <summary>
        /// Hub layout cursor. bhCol counts bridges placed to the right on one hub port, bhRow
        /// counts ports handled, and bhRowStartPt is the origin of the current port's bridge row.
        /// </summary>
        private int bhCol;
        private int bhRow;
        private Vector3 bhRowStartPt;
        private int rBridgeID;
        /// <summary>
        /// Stays -1 until CreateRiser takes the bridge or room path and sets it to 1. A positive
        /// value lets ReadConnectionTree draw a bridge root at index 0 as a hub tree.
        /// </summary>
        private int brgRow = -1;
        /// <summary>
        /// IDs of connection nodes already placed. ReadConnectionTree skips roots found here and
        /// WalkBridgeTree skips nodes found here. Nothing in this class clears the set.
        /// </summary>
        private HashSet<int> UsedNodeIDs = new HashSet<int>();
        private int wireType = -1;
        /// <summary>
        /// Switches WalkTree to placing a single node per call with no child recursion, and
        /// switches the vertical cables to a 5.2 row gap.
        /// </summary>
        public bool ethernetRiser;

        /// <summary>
        /// Rooms and product inserts that took part in an nAir riser, collected for callers.
        /// </summary>
        public HashSet<DrawingEntity> AirEnts = new HashSet<DrawingEntity>();
        /// <summary>
        /// Connection nodes that have a symbol in this riser, filled by the walkers and by the
        /// gateway drawing code.
        /// </summary>
        public HashSet<ConnectionNode> DrawnNodes = new HashSet<ConnectionNode>();
        /// <summary>
        /// The EntityManager made here is the only one this instance uses. It draws riser symbol
        /// variations with labels 0.125 high.
        /// </summary>
        public RiserGeneration(ProductManager prodMgr, IXRARIX.BaseDesigner.Information.Connection connectionMgr, ZoneController zoneMgr)
        {
            entMgr = new EntityManager();
            entMgr.SymbolType = ProductManager.SymbolVariation.Riser;
            entMgr.ProductLabelHeight = 0.125f;
            this.prodMgr = prodMgr;
            this.connectionMgr = connectionMgr;
            this.zoneMgr = zoneMgr;

        }

        /// <summary>
        /// When true, a luminaire that repeats the previous product only raises that node's
        /// Quantity. After a walk, each node with Quantity above 1 gets its Label attribute
        /// rewritten as "(n) label", so three merged fixtures read "(3) label".
        /// </summary>
        public bool CombineLuminaires { get; set; }

        /// <summary>
        /// Picks the roots by testing arguments in a fixed order: ethernet flag; then PortID &lt; 0
        /// with BridgeID &gt; 0; then LayoutID and RoomID both set; then LayoutID with ZoneID; then
        /// LayoutID, PortID and BridgeID all set; otherwise the whole connection tree. Any
        /// exception makes it return null instead of the manager.
        /// </summary>
        public EntityManager CreateRiser(int columns, int LayoutID, int RoomID, int BridgeID, int PortID, int WireType, int ZoneID, bool EthernetRiser)
        {
            try
            {
                rdMaxColumn = columns;
                rdReverse = false;
                rdRows = 0;
                ProductBlocks = new Dictionary<int, BlockDefinition>();
                ethernetRiser = EthernetRiser;
                ConnectionNode[] nodes = null;
                // Builds one straight chain for the network riser: ancestors are inserted at the
                // front so the topmost comes first, then first children are appended down the
                // tree. For A → B → C with C's first child D, whose first child is E, the array is
                // [A, B, C, D, E]; later siblings are never followed.
                if (ethernetRiser) //get array with a single product that we're drawing a network riser from
                {
                    ConnectionNode node = connectionMgr.FindProductNode(BridgeID, LayoutID, WireType);
                    wireType = WireType;
                    if (node != null) //find the full networkbridge1->bridge2->gateway->switch tree for the product selected
                    {
                        List<ConnectionNode> flatConnectedTree = new List<ConnectionNode>();
                        flatConnectedTree.Add(node);
                        ConnectionNode parent = node.Parent;
                        while (parent != null)
                        {
                            flatConnectedTree.Insert(0, parent);
                            parent = parent.Parent;
                        }
                        parent = node;
                        while (parent.HasChildren)
                        {
                            flatConnectedTree.Add(parent.Children[0]);
                            parent = parent.Children[0];
                        }
                        nodes = flatConnectedTree.ToArray();
                        // Ethernet risers use a 5 x 5.2 cell instead of the default, which leaves
                        // room for the taller network symbols.
                        rdCell = new Vector3(5, 5.2, 0);
                        ReadConnectionTree(nodes);
                        return entMgr;
                    }
                    else
                    {
                        return entMgr;
                    }
                }
                else if (PortID < 0 && BridgeID > 0)
                {
                    // For a wire type that is set and not IsCat5, a gateway product gets the
                    // dedicated gateway layout. Otherwise the tree under the found node is walked,
                    // and a null node becomes a null root that ReadConnectionTree skips.
                    if (WireType > 0 && !prodMgr.IsCat5(WireType))
                    {
                        ConnectionNode node = connectionMgr.FindProductNode(BridgeID, LayoutID, WireType);
                        wireType = WireType;
                        if (node != null)
                        {
                            Product prod = prodMgr.GetProduct(node.Product.ProductID);
                            if (IsGateway(prod))
                            {
                                DrawGatewayRiser(node, prod);
                                return entMgr;
                            }
                        }
                        ReadConnectionTree(new ConnectionNode[] { node });
                    }
                    else
                    {
                        // For IsCat5 or unset wire types, it first looks up the product's
                        // connection without a wire filter and falls back to the first node among
                        // all of the product's wires.
                        ConnectionNode node = connectionMgr.FindProductConnection(BridgeID, LayoutID, WireType);
                        if (node == null)
                        {
                            List<ConnectionNode> networkCables = connectionMgr.FindNodeAllWires(BridgeID, LayoutID);
                            if (networkCables != null && networkCables.Count > 0)
                            {
                                node = networkCables[0];
                            }
                        }
                        // brgRow = 1 makes WalkHubTree lay a bridge's ports out with hub rules.
                        brgRow = 1;
                        if (node != null)
                        {
                            nodes = new ConnectionNode[] { node };
                            Product prod = prodMgr.GetProduct(node.Product.ProductID);
                            if (IsGateway(prod))
                            {
                                DrawGatewayRiser(node, prod);
                            }
                            else if (IsBridge(prod))
                            {
                                WalkHubTree(brgRow, node, null, new List<RiserNode>(), new Vector3(), -1);
                            }
                            else
                            {
                                // A plain product is drawn on its own at the origin. Its parent
                                // sits 4.5 units below it, and the child scan after that adds one
                                // more product above it.
                                Product pr = prodMgr.GetProduct(node.Product.ProductID);
                                ProductInsert insert = entMgr.AddProductLocation(new Vector3(), pr, null, true);
                                RiserNode last = new RiserNode(insert, pr, node.Children.Count(), null, node, RiserNode.position.Bottom, false);
                                AddIDToCell(last);
                                DrawnNodes.Add(node);

                                if (node.Parent != null)
                                {
                                    Product prd = prodMgr.GetProduct(node.Parent.Product.ProductID);
                                    // The parent is dropped 4.5 below, then shifted by minus its
                                    // riser-model bounds basepoint and right by half the bounds
                                    // width, so its drawing aligns with the child's insertion
                                    // point rather than its own block origin.
                                    ProductInsert parentInsert = entMgr.AddProductLocation(insert.Basepoint + new Vector3(0, -4.5, 0), prd, null, true);
                                    Drawing.Rectangle rec = prd.RiserModel.GetBounds(false, null);
                                    if (rec != null)
                                    {
                                        parentInsert.Move(-rec.Basepoint);
                                        parentInsert.Move(new Vector3(rec.Width / 2, 0, 0));
                                    }
                                    RiserNode parentLast = new RiserNode(parentInsert, prd, node.Parent.Children.Count(), null, node.Parent, RiserNode.position.Bottom, prd.IsLANCloud());
                                    AddIDToCell(parentLast, true);
                                    DrawnNodes.Add(node.Parent);
                                    // Joins parent and child with a three-segment cable running
                                    // from the point 4.5 below the origin up to the child's
                                    // basepoint.
                                    DrawLeftVertictalRiserCable(new Vector3(0, -4.5, 0), insert.Basepoint, last.WireTypeID);
                                }
                                ConnectionNode eth = null;
                                // Scans the children for one whose catalog passes the second
                                // prefix test while this product passes the first. When several
                                // match, the last one wins.
                                foreach (ConnectionNode n in node.Children)
                                {
                                    if (n.Product != null)
                                    {
                                        Product prd = prodMgr.GetProduct(n.Product.ProductID);
                                        if (pr.Catalog != null && pr.Catalog.ToLower().StartsWith("nethsw") && prd.Catalog != null && prd.Catalog.ToLower().StartsWith("fcs"))
                                        {
                                            eth = n;
                                        }
                                    }
                                }
                                if (eth != null)
                                {
                                    Product prd = prodMgr.GetProduct(eth.Product.ProductID);
                                    if (prd != null)
                                    {
                                        // The matching child is placed 4 units above the origin
                                        // and cabled down to a point just above the product.
                                        ProductInsert parentInsert = entMgr.AddProductLocation(new Vector3(0, 4, 0), prd, null, true);
                                        RiserNode parentLast = new RiserNode(parentInsert, prd, eth.Children.Count(), null, eth, RiserNode.position.Bottom, prd.IsLANCloud());
                                        AddIDToCell(parentLast, true);
                                        DrawnNodes.Add(node.Parent);
                                        DrawLeftVertictalRiserCable(parentInsert.Basepoint, new Vector3(0, .25, 0), parentLast.WireTypeID);
                                    }
                                }
                            }
                        }
                        return entMgr;
                    }
                }
                else if (LayoutID != -1 && RoomID != -1)
                {
                    // Room risers also enable bridge hub drawing. LayoutID 0 with RoomID 0 takes
                    // the network backbone instead of a room's nodes.
                    brgRow = 1;
                    if (LayoutID == 0 && RoomID == 0 && brgRow > 0)
                    {
                        nodes = connectionMgr.GetNetworkBackBone();
                        brgRow = 1;
                    }
                    else
                    {
                        nodes = connectionMgr.GetConnectionNodesByRoom(LayoutID, RoomID, true, true);
                    }
                }
                else if (LayoutID != -1 && ZoneID != -1)
                {
                    nodes = connectionMgr.GetConnectionNodesByZone(LayoutID, ZoneID, true);
                }
                else if (LayoutID != -1 && PortID > -1 && BridgeID > -1)
                {
                    // Uses the child on the bridge whose ChildNumber equals PortID. If the bridge
                    // or port is missing, nodes stays null and an empty riser comes back.
                    ConnectionNode parent = connectionMgr.FindProductConnection(BridgeID, LayoutID);
                    if (parent != null)
                    {
                        ConnectionNode child = parent.Children.Where(x => x.ChildNumber == PortID).FirstOrDefault();
                        if (child != null)
                        {
                            nodes = new ConnectionNode[] { child };
                        }
                    }
                }
                else
                {
                    // No selection matched, so every root in the connection tree is drawn.
                    nodes = connectionMgr.ConnectionTree.ToArray();
                }
                //lets go ahead and build a riser with the selected nodes
                ReadConnectionTree(nodes);
                // ReadConnectionTree accepts a null array, so branches that found nothing still
                // reach here.
                return entMgr;
            }
            catch (Exception ex)
            {
                Exception e = new Exception("Unable to draw riser", ex);
                return null;
            }
        }

        //Generate an nAir riser with the products in the room
        public EntityManager CreateNAirRiser(int columns, DrawingEntity radio, List<DrawingEntity> rooms)
        {

            // Air risers take only the column count from the arguments; the rooms drive the
            // layout.
            rdMaxColumn = columns;

            // Draws the products of every given room, then wraps everything in entMgr in a gray
            // frame.
            AirRiserForProducts(rooms);

            AddRoomBox();

            return entMgr;
        }

        /// <summary>
        /// Single-room variant; drawBox decides whether the gray frame is added.
        /// </summary>
        public EntityManager CreateNAirRiser(int columns, DrawingEntity radio, DrawingEntity room, bool drawBox)
        {

            rdMaxColumn = columns;

            AirRiserForProducts(new List<DrawingEntity>() { room });

            if (drawBox)
            {
                AddRoomBox();
            }

            return entMgr;
        }

        /// <summary>
        /// Draws just the one bridge symbol through the same worker the room risers use.
        /// </summary>
        public EntityManager CreateNAirRiser(int columns, DrawingEntity bridge, bool drawBox)
        {

            rdMaxColumn = columns;
            ProductBlocks = new Dictionary<int, BlockDefinition>();

            AirRiserForBridge(bridge);

            if (drawBox)
            {
                AddRoomBox();
            }

            return entMgr;
        }

        /// <summary>
        /// Wraps every entity in entMgr, including anything from earlier calls, in a temporary
        /// block to measure its bounds. It then draws a light gray rectangle 1 unit wider and 1
        /// unit longer from the same basepoint: 10 x 6 bounds give an 11 x 7 frame.
        /// </summary>
        private void AddRoomBox()
        {


            BlockDefinition block = new BlockDefinition(-1, entMgr.GetAllEntities());
            Drawing.Rectangle bounds = block.GetBounds(false, null);

            entMgr.CreateRectangle(bounds.Basepoint, bounds.Width + 1, bounds.Length + 1, Color.LightGray);
        }

        /// <summary>
        /// Runs in two passes. First it places room products that have no wire connection at all
        /// through nAirRiserWorker. Then it walks the wired connection trees of the rooms with
        /// WalkTree. Both passes continue the same grid cursor.
        /// </summary>
        private void AirRiserForProducts(List<DrawingEntity> rooms)
        {
            ProductBlocks = new Dictionary<int, BlockDefinition>();
            List<RiserNode> rNodes = new List<RiserNode>();
            RiserNode last = null;
            int currentColumn = 0;


            List<DrawingEntity> prods = new List<DrawingEntity>();
            // Grouping by DrawingID fetches each drawing's data once for all its rooms.
            foreach (var group in rooms.GroupBy(x => x.DrawingID))
            {
                BaseDesignerData drw = IXRARIX.Project.Project.Instance.GetDrawingData(group.Key);
                foreach (var room in group)
                {
                    var roomProducts = drw.EntMgr.GetRoomProducts(room.EntityID);

                    if (roomProducts != null)
                    {
                        // A room joins AirEnts only when GetRoomProducts returns a list. Sorting
                        // orders the products by their own comparison instead of insertion order.
                        AirEnts.Add(room);
                        //Sort roomProducts so that they're in the order of Label then module, instead of whatever order they got added in
                        roomProducts.Sort();

                        foreach (var product in roomProducts)
                        {
                            Product prod = prodMgr.GetProduct(product.ProductID);
                            if (prod != null)
                            {
                                ConnectivityProperties prop = prod.GetProperty<ConnectivityProperties>();
                                bool include = true;
                                // Only products whose connectivity flags IsnLightAir, that are not
                                // gateways and whose catalog lacks the excluded prefix, go into
                                // the candidate list.
                                if (prod.Catalog != null && prod.Catalog.ToLower().StartsWith("necyd"))
                                    include = false;
                                if (prop != null && prop.IsnLightAir && include && !prod.IsGateway())
                                {
                                    prods.Add(new DrawingEntity(drw.ID, product));
                                }
                            }
                        }
                    }
                }

            }




            //Go through a first time to make sure the last product is the wired one (not the orphaned one)
            //It will be rather inconvenient if the orphaned one was at row: 0 column: 3
            bool skipIndexIncrement = false;
            // Combinable nodes keyed by product ID, insert name and zone-ID set. HashSet keys
            // compare by reference here, so nAirRiserWorker scans the keys and compares zones with
            // ZoneIDsMatch rather than doing a dictionary lookup.
            Dictionary<Tuple<int, string, HashSet<int>>, RiserNode> previousNodes = new Dictionary<Tuple<int, string, HashSet<int>>, RiserNode>();
            // Only candidates with no wire nodes are placed in this pass. Wired ones are drawn by
            // the tree walk below.
            foreach (DrawingEntity prod in prods)
            {

                var nodes = connectionMgr.FindNodeAllWires(prod.EntityID, prod.DrawingID);

                if (nodes == null || nodes.Count == 0)
                {
                    last = nAirRiserWorker(false, last, (ProductInsert)prod.Ent, prod.DrawingID, ref currentColumn, ref skipIndexIncrement, ref previousNodes, new Vector3());
                    // A node that was merged into an earlier one is not added again, except when
                    // the list is still empty.
                    if (rNodes.Count == 0 || !skipIndexIncrement)
                    {
                        rNodes.Add(last);
                    }
                }
            }

            //Get the very last node in the SC networkBackBoneTree
            RiserNode lastProduct = rNodes.LastOrDefault();

            //Go through a second time to do the isolated products
            foreach (var group in rooms.GroupBy(x => x.DrawingID))
            {
                // For each room of each drawing, the inner loop runs over the whole room list
                // again. The rNodes check below keeps a root that was already walked from being
                // walked twice.
                BaseDesignerData drw = IXRARIX.Project.Project.Instance.GetDrawingData(group.Key);

                foreach (var room in group)
                {
                    foreach (DrawingEntity rm in rooms)
                    {
                        var roomNodes = IXRARIX.Project.Project.Instance.Connections.GetConnectionNodesByRoom(rm.DrawingID, rm.EntityID, true, true);
                        if (roomNodes != null)
                        {
                            foreach (ConnectionNode node in roomNodes)
                            {
                                int nodesSoFar = rNodes.Count();
                                // Skips nodes already in the riser, matched by connection node ID.
                                if (rNodes.Where(x => x.node != null && x.node.ID == node.ID).FirstOrDefault() == null)
                                {
                                    Product prod = prodMgr.GetProduct(node.Product.ProductID);
                                    if (prod != null)
                                    {
                                        ConnectivityProperties prop = prod.GetProperty<ConnectivityProperties>();
                                        // Network-level products and the excluded catalog prefix
                                        // are left out of the wired pass as well.
                                        if ((prop != null && prop.IsNetworkLevel) || prod.Catalog.ToLower().StartsWith("necyd"))
                                            continue;
                                    }

                                    if (lastProduct != null)
                                    {
                                        // If the last unwired product sits on the current row, the
                                        // wired trees start on a fresh row at column 0.
                                        if (lastProduct.Row == rdRows)   //detect if the SC backbone is too deep
                                        {
                                            rdRows++;  //and move down a row
                                            currentColumn = 0;       //start our left to right, one product per column setup in column 0 again
                                        }
                                    }

                                    // A right-to-left run left over from the previous tree is
                                    // cancelled, and the next tree starts at column 0, one row
                                    // lower when the last node is on the current row.
                                    if (rdReverse)     //there is a reverse detector in effect
                                    {
                                        rdReverse = false;
                                        currentColumn = 0;

                                        if (rNodes.Last().Row == rdRows)    //Make sure there isn't wired products on this row
                                            rdRows++;
                                    }

                                    // Off column 0, a node with a parent is moved one column
                                    // right, leaving a gap between trees.
                                    if (currentColumn != 0)    //move right one row
                                    {
                                        if (node.Parent != null)
                                        {
                                            currentColumn++;
                                        }
                                    }

                                    //walk
                                    WalkTree(currentColumn, node, null, rNodes, 1, new Vector3());
                                    // Carries on from the last placed node's column. With
                                    // rdMaxColumn 4, a tree ending at column 0 or 1 makes the next
                                    // one start one column further right; ending at column 2 or 3
                                    // sends the next tree to column 0 of a new row if the cursor
                                    // is still on that node's row.
                                    currentColumn = rNodes.Last().Column;

                                    //check where the last product is, and adjust
                                    if (currentColumn < rdMaxColumn - 2)
                                        currentColumn++;  //for spot that we start next
                                    else
                                        //else if we accidentally did too many columns
                                        if (rdRows == rNodes.Last().Row)
                                    {
                                        rdRows++;
                                        currentColumn = 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Rewrites labels of merged nodes as "(n) label" once all placement is done, so the
            // count is final.
            if (CombineLuminaires)
            {
                foreach (var elem in rNodes)
                {
                    if (elem.Quantity > 1 && elem.Symbol.Attributes.ContainsKey("Label"))
                    {
                        elem.Symbol.Attributes["Label"].Value = String.Format("({0}) {1}", elem.Quantity, elem.Symbol.Attributes["Label"].Value);
                    }
                }
            }

        }

        /// <summary>
        /// Resolves the drawing entity to a product insert and places it alone. A non-insert entity
        /// draws nothing.
        /// </summary>
        private void AirRiserForBridge(DrawingEntity airBridge)
        {
            ProductInsert airBridgeInsert = IXRARIX.Project.Project.Instance.GetEntity(airBridge) as ProductInsert;
            if (airBridgeInsert != null)
            {
                List<RiserNode> rNodes = new List<RiserNode>();
                RiserNode last = null;
                int currentColumn = 0;
                bool skipIndexIncrement = false;
                Dictionary<Tuple<int, string, HashSet<int>>, RiserNode> nodes = new Dictionary<Tuple<int, string, HashSet<int>>, RiserNode>();
                last = nAirRiserWorker(false, last, airBridgeInsert, airBridge.DrawingID, ref currentColumn, ref skipIndexIncrement, ref nodes);
                if (rNodes.Count == 0 || !skipIndexIncrement)
                {
                    rNodes.Add(last);
                }
            }

        }
        
        /// <summary>
        /// Places one air product at the cursor cell or merges it into an earlier node. It returns
        /// the node the caller should treat as the latest: the new node, or on a merge the matched
        /// node (wired) or the previous product (unwired). wasCombined reports whether a merge
        /// happened.
        /// </summary>
        private RiserNode nAirRiserWorker(bool isWired, RiserNode lastProduct, ProductInsert insert, int drawingID, ref int currentColumn, ref bool wasCombined, ref Dictionary<Tuple<int, string, HashSet<int>>, RiserNode> previousRiserNodes, Vector3 runOffset = new Vector3())
        {
            wasCombined = false;
            Vector3 ptRunOffset = runOffset;
            //Add the products at the same time
            Product prod = prodMgr.GetProduct(insert.ProductID);
            RiserNode last = null;
            // The block cache starts empty on every call, so blocks are reused only within this
            // call.
            ProductBlocks = new Dictionary<int, BlockDefinition>();
            var zones = GetZoneIDs(insert, drawingID);
            // Only luminaires whose connectivity flags IsnLight or IsnLightAir can be merged.
            bool combineWithLast = IsnLightEnabledLum(prod);


            // X replaces the run offset's X while Y adds to it. With the default cell, column 2 on
            // row 1 gives (8.5788, runOffset.Y - 4).
            ptRunOffset.X = currentColumn * rdCell.X;
            ptRunOffset.Y -= rdRows * rdCell.Y;


            if (insert != null)
                AirEnts.Add(new DrawingEntity(drawingID, insert.ID));

            if (lastProduct != null &&
                CombineLuminaires && combineWithLast)
            {
                // Wired products merge only with the immediately previous node. Unwired ones merge
                // with any earlier combinable node that has the same product ID, name and zone
                // set.
                if(isWired)
                {
                    var lastZones = GetZoneIDs(lastProduct.Symbol, drawingID);
                    if ((lastProduct.Symbol.ProductID == insert.ProductID &&
                        lastProduct.Symbol.Name == insert.Name &&
                        ZoneIDsMatch(lastZones, zones)))
                    {
                        wasCombined = true;
                        lastProduct.Quantity++;
                        last = lastProduct;
                    }
                }
                else
                {
                    // On a match the earlier node's Quantity rises but the previous product is
                    // returned, so the grid cursor does not move.
                    foreach(var key in previousRiserNodes.Keys)
                    {
                        if(key.Item1 == insert.ProductID &&
                            key.Item2 == insert.Name &&
                            ZoneIDsMatch(key.Item3, zones))
                        {
                            wasCombined = true;
                            previousRiserNodes[key].Quantity++;
                            last = lastProduct;
                        }
                    }
                    
                }
            }

            // New symbols are placed at the cell computed above. The insert name and any
            // SwitchZone attribute are copied onto the riser symbol.
            if (!wasCombined)
            {
                entMgr.ProductLabelHeight = 0.125f;
                //May speed it up to create the product block once

                BlockDefinition blockDefinition = default(BlockDefinition);
                // Creates the product block once per product ID and reuses it within this call.
                if (ProductBlocks.ContainsKey(prod.ID))
                {
                    blockDefinition = ProductBlocks[prod.ID];
                }
                else
                {
                    blockDefinition = entMgr.CreateAndStoreProductBlock(prod, true);
                    ProductBlocks[prod.ID] = blockDefinition; // same as .ADD b/c of the if check
                }
                ProductInsert symbol = entMgr.AddProductLocation(ptRunOffset, prod, null, true);
                symbol.Name = insert.Name;

                if (insert.Attributes.ContainsKey("SwitchZone"))
                {
                    symbol.AddAttribute("SwitchZone", insert.Attributes["SwitchZone"].Value);
                }

                // Zones come from the source insert in its own drawing, not from the riser symbol.
                last = new RiserNode(symbol, prod, 0, zoneMgr.GetProductZone(insert, drawingID), null, RiserNode.position.Bottom, false);
                int xScale = GetRiserXScale(last);
                // In a right-to-left run a double-width symbol is moved one cell left, so it
                // covers the cell it was given and the one before. At column 3 the X goes from
                // 12.8682 to 8.5788.
                if (rdReverse && xScale > 1)
                {
                    ptRunOffset = ptRunOffset - new Vector3((xScale - 1) * rdCell.X, 0, 0);
                    symbol.Basepoint = ptRunOffset;
                }

                // StepLogic records the cell on the node and moves the cursor. rdRows and
                // rdReverse are passed by ref, so the fields change directly.
                StepLogic(ref currentColumn, ref rdRows, ref rdReverse, lastProduct, last);
                AddIDToCell(last);

                // Registers the node so later identical luminaires can merge into it.
                if (CombineLuminaires && combineWithLast)
                {
                    previousRiserNodes.Add(new Tuple<int, string, HashSet<int>>(last.Symbol.ProductID, last.Symbol.Name, zones), last);
                }
            }

            return last;
        }

        /// <summary>
        /// Returns the set of non-null zone IDs on the insert, or null when the insert is null.
        /// ZoneIDsMatch treats null as equal only to null.
        /// </summary>
        private HashSet<int> GetZoneIDs(ProductInsert insert, int drawingID)
        {
            HashSet<int> ret = new HashSet<int>();

            if (insert == null)
                return null;
           
            var prodZoneList = zoneMgr.GetProductZone(insert, drawingID);

            foreach (var zn in prodZoneList)
            {
                if (zn != null)
                {
                    ret.Add(zn.ID);
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds a port label: "PORT n" from the node's ChildNumber, or "TO " plus the upper-cased
        /// room label with line breaks removed when the product's room is known. Labels of 45
        /// characters or more are cut to 45 and end in "...", so a 60-character prefix becomes 48
        /// characters.
        /// </summary>
        private string SetPortAttributeLabel(Dictionary<int, Room> productRoom, int port, ConnectionNode node)
        {
            string prefix = "PORT " + node.ChildNumber;

            int portLabelCharLimit = 45;

            if (productRoom != null && node != null && node.Product != null && productRoom.ContainsKey(node.Product.ID) && !String.IsNullOrEmpty(productRoom[node.Product.ID].Label))
            {
                prefix = "TO " + (productRoom[node.Product.ID].Label.RemoveLineBreaks().ToUpperInvariant());
            }

            if (prefix.Length < portLabelCharLimit)
                return prefix;
            else
                return prefix.Substring(0, portLabelCharLimit) + "...";
        }

        /// <summary>
        /// Writes the product's display ID next to its symbol unless the user hides unique IDs. The
        /// text is left and top aligned at 1.33 times the label height, 0.16625 for the 0.125
        /// default.
        /// </summary>
        private void AddIDToCell(RiserNode rnode, bool forceRight = false)
        {
            if (!IXRARIX.Project.Project.Instance.settings.User.HideUniqueIds && rnode.node != null)
            {
                string id = IXRARIX.Project.Project.Instance.DisplayIDManager.GetIDString(rnode.node.DrawingID, rnode.node.Product.ID);
                // Default offset is up and left of the insertion point. Bridges put the ID 2 units
                // below and other network-level products put it just below and left.
                Vector3 offset = new Vector3(-0.2, 1.9, 0);
                Product prod = prodMgr.GetProduct(rnode.node.Product.ProductID);
                if (prod != null)
                {
                    if (IsBridge(prod))
                    {
                        offset = new Vector3(0, -2, 0);
                    }
                    else
                    {
                        var connPropers = prod.GetProperty<ConnectivityProperties>();
                        if (connPropers != null)
                        {
                            if (connPropers.IsNetworkLevel)
                            {
                                offset = new Vector3(-0.25, -0.85, 0);
                            }
                        }
                    }
                }
                else if(forceRight)
                {
                    // The forceRight placement is used only when the product lookup fails. It puts
                    // the ID past the right half of the block bounds at the bottom edge.
                    var bounds = rnode.Symbol.BlockReference.GetBounds(false, null);
                    offset = new Vector3(bounds.Basepoint.X + bounds.Width / 2 + .1, bounds.Basepoint.Y, 0);
                }

                entMgr.CreateText(rnode.Symbol.Basepoint + offset, id, Color.Black, entMgr.ProductLabelHeight * 1.33f, Drawing.Text.HAlign.Left, Drawing.Text.VAlign.Top);
            }
        }

        /// <summary>
        /// Sets the node's Width in grid cells and returns it: 2 for blocks that RiserBlockIsNpanel
        /// recognises, 1 otherwise. StepLogic and the cable lengths read this width.
        /// </summary>
        private int GetRiserXScale(RiserNode node)
        {
            bool isnPanel = node.RiserBlockIsNpanel(node.Symbol);

            if (isnPanel)
            {
                node.Width = 2;
                return 2;
            }
            else
            {
                node.Width = 1;
                return 1;
            }
        }
        private void ReadConnectionTree(ConnectionNode[] nodes)
        {
            List<RiserNode> rNodes = new List<RiserNode>();
            // ethStart counts how many rows earlier trees took, so each new non-ethernet tree
            // starts below the previous one.
            int ethStart = 0;
            int currentColumn = 0;
            if (nodes != null)
            {
                // Each root not already used is walked. In an ethernet riser the chain is
                // continuous, and each node links to the last one placed before it.
                for (int i = 0; i < nodes.Count(); i++)
                {
                    if (nodes[i] != null && !UsedNodeIDs.Contains(nodes[i].ID))
                    {
                        Product prod = prodMgr.GetProduct(nodes[i].Product.ProductID);
                        if (ethernetRiser)
                        {
                            // The first ethernet node starts at column 0 with no predecessor.
                            // Later ones pass the last placed node and the returned column, so the
                            // chain continues along the grid.
                            if(i == 0)
                                currentColumn = WalkTree(0, nodes[i], null, rNodes, i + 1, new Vector3(0, -ethStart * rdCell.Y, 0));
                            else
                                currentColumn = WalkTree(currentColumn, nodes[i], rNodes.LastOrDefault(), rNodes, i + 1, new Vector3(0, -ethStart * rdCell.Y, 0));
                        }
                        else if(brgRow > 0 && IsBridge(prod) && i == 0)
                        {
                            // Only a bridge at index 0 gets the hub layout when brgRow is set.
                            WalkHubTree(brgRow, nodes[i], null, rNodes, new Vector3(), -1);
                        }
                        else if(!prod.IsNetworkLevel())
                        {
                            // Non-network roots start a separate tree. Network-level roots outside
                            // the cases above are not drawn.
                            WalkTree(0, nodes[i], null, rNodes, 1, new Vector3(0, -ethStart * rdCell.Y, 0));

                            // If the tree's last node is on row 2, ethStart grows by 3, and with
                            // the default cell the next tree starts at Y -12. The cursor row and
                            // direction are then reset for that tree.
                            if (rNodes.Last() != null)
                                ethStart += rNodes.Last().Row + 1;
                            else
                                ethStart += rdRows + 1;
                            rdReverse = false;
                            rdRows = 0;
                        }
                    }
                }
                // Label counts are applied after all roots are walked, so merges across the whole
                // riser are counted.
                if (CombineLuminaires)
                {
                    foreach (var elem in rNodes)
                    {
                        if (elem.Quantity > 1 && elem.Symbol.Attributes.ContainsKey("Label"))
                        {
                            elem.Symbol.Attributes["Label"].Value = String.Format("({0}) {1}", elem.Quantity, elem.Symbol.Attributes["Label"].Value);
                        }
                    }
                }
            }
        }

        //Sets current col and row for drawing purposes
        private void StepLogic(ref int Col, ref int Row, ref bool Reverse, RiserNode last, RiserNode current)
        {
            // The node takes the cursor cell as it is now, and the rest of the method moves the
            // cursor to the next cell. Every call in this class passes rdRows and rdReverse, so
            // Row and Reverse are those fields. With 4 columns and width-1 nodes, the cells used
            // are (0,0), (1,0), (2,0), (3,0), (3,1), (2,1), (1,1), (0,1), (0,2), and so on.
            current.Row = Row;
            current.Column = Col;

            // The first node only advances by its width, or in a single-column grid moves down a
            // row when it has children or no connection node.
            if (last != null)
            {
                bool doNormalStep = false;
                int row = last.Width;   //last item's width

                // At the right edge a forward run turns around: direction reverses, the column
                // stays at the last column and the row grows, so the next node sits directly
                // below. A run already reversed steps one column left.
                if (Col >= rdMaxColumn - 1)
                {
                    // With one column there is no serpentine and each node goes on a new row.
                    if (rdMaxColumn <= 1)
                    {
                        Row++;
                    }
                    else
                    {
                        if (!rdReverse)
                        {
                            rdReverse = true;
                            Col = rdMaxColumn - 1;

                            Row++;
                        }
                        else
                        {
                            Col--;
                        }
                    }
                }
                else
                    if (Col <= 0)
                {
                    // At the left edge a reverse run turns forward and moves down a row without
                    // changing the column. A double-width node that landed at column 0 is pushed
                    // to the next row itself and then stepped normally.
                    if (rdReverse)
                    {
                        if (row >= rdMaxColumn)
                            row = 1;

                        if (current.Width > 1 && Col == 0)
                        {
                            current.Row++;
                            doNormalStep = true;
                        }

                        rdReverse = false;
                        Row++;
                    }
                    else
                    {
                        // A forward run at or left of column 0 is clamped to 0 before stepping.
                        Col = 0;
                        doNormalStep = true;
                    }
                }
                else
                {
                    doNormalStep = true;
                }

                // Steps by the node's width in the current direction, so a double-width node moves
                // the cursor two cells.
                if (doNormalStep)
                {
                    if (!Reverse)
                    {
                        Col = Col + current.Width;
                    }
                    else
                    {
                        Col = Col - current.Width;
                    }
                    if (current.Width > 1)
                    {
                        // A wide node that runs past the right edge turns the run around on the
                        // next row. One that runs past the left edge in reverse restarts the next
                        // row forward from column 0.
                        if (Col >= rdMaxColumn && !Reverse)
                        {
                            Col = rdMaxColumn - 1;
                            rdReverse = true;
                            Row++;
                            return;
                        }
                        else if (Col < 0 && Reverse)
                        {
                            Col = 0;
                            current.Column = Col;
                            Row++;
                            Reverse = false;
                            return;
                        }

                        // In reverse a wide node's recorded column is moved to its left cell,
                        // matching the symbol shift done by the callers.
                        if (Reverse)
                        {
                            current.Column -= current.Width - 1;
                        }
                    }
                }
            }
            else
            {
                // Column advance for the first node only applies when the grid has more than one
                // column.
                if (rdMaxColumn > 1)
                {
                    Col = Col + current.Width;
                }
                else
                {
                    if (current.node == null || current.node.HasChildren)
                        Row++;
                }
            }
        }

        /// <summary>
        /// Places a bridge in a hub port's row, bhCol cells of 4.75 right of bhRowStartPt, labels
        /// its ports 1 to 7 and recurses into chained child bridges. Nodes already in UsedNodeIDs
        /// are not drawn again.
        /// </summary>
        private void WalkBridgeTree(int currentColumn, ConnectionNode node, RiserNode lastProduct, List<RiserNode> rNodes, Vector3 runOffset = new Vector3(), int maxChildren = -1)
        {
            rBridgeID++;
            bool checkcount = true;
            // checkcount stops further recursion once bhCol + 2 exceeds maxChildren: with
            // maxChildren 3 and bhCol 2, later child bridges get a text label instead of a symbol.
            if(maxChildren > 0)
            {
                if(bhCol + 2 > maxChildren)
                {
                    checkcount = false;
                }
            }

            DrawnNodes.Add(node);
            Vector3 ptRunOffset = runOffset;
            Product prod = prodMgr.GetProduct(node.Product.ProductID);

            if (!UsedNodeIDs.Contains(node.ID))
            {
                entMgr.ProductLabelHeight = 0.125f;

                BlockDefinition blockDefinition = default(BlockDefinition);
                if (ProductBlocks.ContainsKey(prod.ID))
                {
                    blockDefinition = ProductBlocks[prod.ID];
                }
                else
                {
                    entMgr.CreateAndStoreProductBlock(prod, true);
                }

                // Horizontal spacing between chained bridges is 4.75 units, measured from the row
                // start of the hub port.
                ptRunOffset = new Vector3(bhRowStartPt.X + (bhCol) * 4.75, bhRowStartPt.Y, 0);
                ProductInsert symbol = entMgr.AddProductLocation(ptRunOffset, prod, null, true);
                RiserNode last = new RiserNode(symbol, prod, node.Children.Count, zoneMgr.GetProductZone(node.Product, node.DrawingID), node, RiserNode.position.Bottom, false);
                AddIDToCell(last);
                rNodes.Add(last);

                if (lastProduct != null)
                {
                    // Draws the link from the previous bridge to the port line for this node's
                    // ChildNumber. ChildNumber must be 1 to 7 to index the offset table.
                    DrawBridgeConnection(bhCol, last.Symbol.Basepoint, node.ChildNumber - 1);
                }

                // Port 8 is cleared first. Callers label it separately.
                symbol.UpdateAttribute(string.Format("PORT {0}", 8), "", null, 1);

                // Children come from the connection manager's node for this ID, not from the node
                // passed in.
                var bridgeNode = connectionMgr.FindConnectionByID(node.ID);

                List<int> portsUsed = new List<int>();
                EntityManager thisDrawingsEntMan = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID);
                Dictionary<int, Room> productRoom = null;
                int roomDrawing = -1;
                if (thisDrawingsEntMan != null)
                {
                    // Room labels for port text come from this drawing's room list. It is
                    // refetched whenever a child lives in another drawing.
                    productRoom = thisDrawingsEntMan.GetProductRoomList(); //will equal NULL if no room is connected to the port
                    roomDrawing = node.DrawingID;
                }

                bool addedLabel = false;

                foreach (var n in bridgeNode.Children)
                {
                    Product nProd = prodMgr.GetProduct(n.Product.ProductID);
                    // Network-level children either become chained bridge symbols or "TO
                    // BRIDGE"/"TO SYSTEM CONTROLLER" text with the product name. All other
                    // children get room or port text.
                    if (nProd.IsNetworkLevel() && n != null)
                    {
                        // Only plain bridges are chained into the row: not hubs, not gateways, and
                        // only while checkcount allows it. Other network products are labelled
                        // instead.
                        if (!IsHubBridge(n) && !IsHubBridge(node) && !IsGateway(nProd) && checkcount)
                        {
                            if (!UsedNodeIDs.Contains(n.ID))
                            {
                                // bhCol moves right before the recursive call, so the child sits
                                // one 4.75 step further along the row.
                                bhCol++;
                                int cCol = currentColumn + 1;
                                addedLabel = true;
                                WalkBridgeTree(cCol, n, last, rNodes, new Vector3(), maxChildren);
                                bridgeChildDepth++;
                                symbol.UpdateAttribute(string.Format("PORT {0}", n.ChildNumber), "", null, 1);
                                portsUsed.Add(n.ChildNumber);
                            }
                        }
                        else
                        {
                            string label = "TO BRIDGE";
                            if (IsGateway(nProd))
                            {
                                label = "TO SYSTEM CONTROLLER";
                            }
                            if (!String.IsNullOrEmpty(n.Product.Name))
                            {
                                label += " " + n.Product.Name.ToUpperInvariant();
                            }
                            symbol.UpdateAttribute(string.Format("PORT {0}", n.ChildNumber), label, null, 1);

                            portsUsed.Add(n.ChildNumber);
                        }
                    }
                    else
                    {
                        // Switches the room list when the child's product lives in another
                        // drawing.
                        if (n.DrawingID != roomDrawing)
                        {
                            var otherEntMan = IXRARIX.Project.Project.Instance.GetDrawingEntities(n.DrawingID);
                            if (otherEntMan != null)
                            {
                                productRoom = otherEntMan.GetProductRoomList();
                                roomDrawing = n.DrawingID;
                            }
                        }
                        string prefix = "PORT " + n.ChildNumber;
                        if (productRoom != null && productRoom.ContainsKey(n.Product.ID) && !String.IsNullOrEmpty(productRoom[n.Product.ID].Label))
                        {
                            prefix = "TO " + (productRoom[n.Product.ID].Label.RemoveLineBreaks().ToUpperInvariant());
                        }
                        symbol.UpdateAttribute(string.Format("PORT {0}", n.ChildNumber), prefix, null, 1);
                        portsUsed.Add(n.ChildNumber);
                    }
                }

                //Add spares
                for (int i = 1; i < 8; i++)
                {
                    // Ports 1 to 7 that no child used are labelled "SPARE".
                    if (!portsUsed.Contains(i))
                        symbol.UpdateAttribute(string.Format("PORT {0}", i), "SPARE", null, 1);
                }

                // Marks the bridge placed so the other walkers skip it.
                UsedNodeIDs.Add(node.ID);

                // When a child bridge was chained, the port labels are limited to 15 characters to
                // fit beside the chain.
                if (addedLabel)
                {
                    last.LimitBridgePortLabels(15);
                }
            }
        }

        /// <summary>
        /// Draws a hub bridge at runOffset, fills its port 1 to 8 labels and, for hub bridges or
        /// those next to a gateway, draws each network-level port as a row of chained bridges.
        /// Every caller passes an empty rNodes, so rNodes[0] is this hub's node.
        /// </summary>
        private void WalkHubTree(int currentRow, ConnectionNode node, RiserNode lastProduct, List<RiserNode> rNodes, Vector3 runOffset = new Vector3(), int maxChildren = -1)
        {
            RiserNode last = lastProduct;
            Vector3 ptRunOffset = runOffset;
            Product prod = prodMgr.GetProduct(node.Product.ProductID);

            rBridgeID++;
            DrawnNodes.Add(node);

            entMgr.ProductLabelHeight = 0.125f;

            BlockDefinition blockDefinition = default(BlockDefinition);
            if (ProductBlocks.ContainsKey(prod.ID))
            {
                blockDefinition = ProductBlocks[prod.ID];
            }
            else
            {
                blockDefinition = entMgr.CreateAndStoreProductBlock(prod, true);
                ProductBlocks[prod.ID] = blockDefinition;
            }
            ProductInsert symbol = entMgr.AddProductLocation(ptRunOffset, prod, null, true);
            last = new RiserNode(symbol, prod, node.Children.Count(), zoneMgr.GetProductZone(node.Product, node.DrawingID), node, RiserNode.position.Bottom, false);
            rNodes.Add(last);
            AddIDToCell(last);

            // Children are taken in list order, and child i is labelled as port i + 1 whatever its
            // ChildNumber.
            List<ConnectionNode> bhSternPorts = node.Children;
            UsedNodeIDs.Add(node.ID);

            EntityManager thisDrawingsEntMan = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID);
            Dictionary<int, Room> productRoom = null;
            if (thisDrawingsEntMan != null)
            {
                productRoom = thisDrawingsEntMan.GetProductRoomList();
            }
            // Port rows and hub cables are placed relative to the hub's basepoint.
            Vector3 hubBoxPt = symbol.Basepoint;

            rNodes[0].Symbol.UpdateAttribute(string.Format("PORT {0}", 8), "", null, 1);

            // bhRow is reset here and grows once per port, or twice for ports that drew a bridge
            // row.
            bhRow = 0;
            for (int i = 0; i < bhSternPorts.Count(); i++)
            {

                // When a port's product lives in another drawing, the room list switches to that
                // drawing for the port label.
                if (bhSternPorts[i].DrawingID != thisDrawingsEntMan.ParentDesignerID)
                {
                    thisDrawingsEntMan = IXRARIX.Project.Project.Instance.GetDrawingEntities(bhSternPorts[i].DrawingID);
                    if (thisDrawingsEntMan != null)
                    {
                        productRoom = thisDrawingsEntMan.GetProductRoomList();
                    }
                }

                // Each port's bridge row starts at column 0.
                bhCol = 0;
                Product portProd = prodMgr.GetProduct(bhSternPorts[i].Product.ProductID);
                //Only climb into bridge trees
                if (IsHubBridge(node) || HasGateway(node))
                {
                    // Network-level ports start a bridge row 7.6248 right of the hub, with Y
                    // stepping 3.8375 per port: port index 0 starts 10.5696 below the hub and
                    // index 2 starts 2.8946 below.
                    if (portProd.IsNetworkLevel())
                    {
                        bhRowStartPt = new Vector3(hubBoxPt.X + 10.6248 - 3, hubBoxPt.Y - 6.7321 + (i - 1) * 3.8375, 0);
                        rNodes[0].Symbol.UpdateAttribute("PORT " + (i + 1), "", null, 1);
                        // Depth restarts at 1 per port, and after the walk backboneDepth keeps the
                        // deepest chain for spacing the second hub.
                        bridgeChildDepth = 1;
                        WalkBridgeTree(i, bhSternPorts[i], last, rNodes, new Vector3(), maxChildren);
                        if (bridgeChildDepth > backboneDepth)
                        {
                            backboneDepth = bridgeChildDepth;
                        }
                        // The hub-to-row cable shape is chosen by the port index.
                        DrawBridgeHubConnection(i, i, hubBoxPt);
                        bhRow++;
                    }
                    else
                    {
                        rNodes[0].Symbol.UpdateAttribute("PORT " + (i + 1), SetPortAttributeLabel(productRoom, i, bhSternPorts[i]), null, 1);
                    }
                    bhRow++;
                }
                else
                {
                    // Without hub or gateway context, port 8 reads "TO BRIDGE", and bridge
                    // children get "TO BRIDGE" plus their name instead of a row.
                    rNodes[0].Symbol.UpdateAttribute(string.Format("PORT {0}", 8), "TO BRIDGE", null, 1);
                    bhRow++;
                    if (IsBridge(portProd))
                    {
                        string label = "TO BRIDGE";
                        if (!String.IsNullOrEmpty(bhSternPorts[i].Product.Name))
                        {
                            label += " " + bhSternPorts[i].Product.Name.ToUpperInvariant();
                        }
                        rNodes[0].Symbol.UpdateAttribute("PORT " + (i + 1), label, null, 1);

                    }
                    else
                    {
                        rNodes[0].Symbol.UpdateAttribute("PORT " + (i + 1), SetPortAttributeLabel(productRoom, i, bhSternPorts[i]), null, 1);
                    }
                }
            }

            //Add spares
            for (int i = bhSternPorts.Count(); i < 7; i++)
            {
                // Ports from the child count up to 7 are labelled "SPARE": with 3 children, ports
                // 4 to 7.
                rNodes[0].Symbol.UpdateAttribute("PORT " + (i + 1), "SPARE", null, 1);
            }



            // system control not always connected, so check for a parent
            if (node.Parent != null && lastProduct == null)
            {
                // A top-level hub with a parent names the parent on port 8: system controller text
                // with reference label for a gateway, bridge text for a bridge, otherwise "SPARE".
                // A short port 8 stub cable is drawn either way.
                rNodes[0].Symbol.UpdateAttribute("PORT 8", "TO BRIDGE", null, 1);

                bhRow++;

                Product parentProd = prodMgr.GetProduct(node.Parent.Product.ProductID);
                if (IsGateway(parentProd))
                {
                    string label = "TO SYSTEM CONTROLLER " + parentProd.ReferenceLabel;
                    if (!String.IsNullOrEmpty(node.Parent.Product.Name))
                    {
                        label += " " + node.Parent.Product.Name.ToUpperInvariant();
                    }
                    rNodes[0].Symbol.UpdateAttribute("PORT 8", label, null, 1);
                }
                else if (IsBridge(parentProd))
                {
                    string label = "TO BRIDGE";
                    if (!String.IsNullOrEmpty(node.Parent.Product.Name))
                    {
                        label += " " + node.Parent.Product.Name.ToUpperInvariant();
                    }
                    rNodes[0].Symbol.UpdateAttribute("PORT 8", label, null, 1);
                }
                else
                {
                    rNodes[0].Symbol.UpdateAttribute("PORT 8", "SPARE", null, 1);
                }

                DrawPort8Cable(runOffset);
            }
            else if(node.Parent == null)
            {
                // A hub with no parent leaves port 8 as "SPARE" but still draws its stub.
                rNodes[0].Symbol.UpdateAttribute("PORT 8", "SPARE", null, 1);
                DrawPort8Cable(runOffset);
            }
        }

        /// <summary>
        /// Walks a tree of ethernet products and creates a wired riser
        /// </summary>
        private int WalkTree(int currentColumn, ConnectionNode node, RiserNode lastProduct, List<RiserNode> rNodes, int childCount = 1, Vector3 runOffset = new Vector3())
        {
            // Returns -1 for non-ethernet risers after recursing into same-wire children. For
            // ethernet risers it returns the cursor column so the caller can chain the next node.
            bool newProductPlaced = true;
            Vector3 ptRunOffset = runOffset;
            Product prod = prodMgr.GetProduct(node.Product.ProductID);
            RiserNode last = null;
            // The node is marked used before anything is drawn, so roots met again later are
            // skipped.
            UsedNodeIDs.Add(node.ID);
            
            // Previous-product positions are preliminary. The final basepoint is set after
            // StepLogic assigns the cell.
            if (lastProduct != null)
            {
                ptRunOffset.X = currentColumn * rdCell.X;
                ptRunOffset.Y -= rdRows * rdCell.Y;


                // A luminaire with connectivity properties repeating the previous product only
                // raises its Quantity. No symbol or cable is drawn, but its children are still
                // walked against the merged node.
                if (CombineLuminaires && lastProduct.Symbol.ProductID == node.Product.ProductID && IsLum(prod))
                {
                    newProductPlaced = false;
                    lastProduct.Quantity++;
                    last = lastProduct;
                }
            }

            if (newProductPlaced)
            {
                DrawnNodes.Add(node);
                entMgr.ProductLabelHeight = 0.125f;

                BlockDefinition blockDefinition = default(BlockDefinition);
                if (ProductBlocks.ContainsKey(prod.ID))
                {
                    blockDefinition = ProductBlocks[prod.ID];
                }
                else
                {
                    blockDefinition = entMgr.CreateAndStoreProductBlock(prod, true);
                    ProductBlocks[prod.ID] = blockDefinition;
                }
                ProductInsert symbol = entMgr.AddProductLocation(ptRunOffset, prod, null, true);

                // Every relay attribute combination builds the same RiserNode with zero children.
                if (node.Product.Attributes.ContainsKey("RelayLoad")
                    && node.Product.Attributes.ContainsKey("RelayFixture"))
                {
                    last = new RiserNode(symbol, prod, 0, zoneMgr.GetProductZone(node.Product, node.DrawingID), node, RiserNode.position.Bottom, false);
                }
                else if (node.Product.Attributes.ContainsKey("RelayLoad"))
                {
                    last = new RiserNode(symbol, prod, 0, zoneMgr.GetProductZone(node.Product, node.DrawingID), node, RiserNode.position.Bottom, false);
                }
                else if (node.Product.Attributes.ContainsKey("RelayFixture"))
                {
                    last = new RiserNode(symbol, prod, 0, zoneMgr.GetProductZone(node.Product, node.DrawingID), node, RiserNode.position.Bottom, false);
                }
                else
                {
                    last = new RiserNode(symbol, prod, 0, zoneMgr.GetProductZone(node.Product, node.DrawingID), node, RiserNode.position.Bottom, false);
                }
                // The node keeps its wire type so DrawWire only joins nodes on the same wire, and
                // its room so room names show only when the room changes.
                last.WireTypeID = node.WireTypeID;
                last.Room = GetRoomProduct(node.DrawingID, node.Product.ID);
                int xScale = GetRiserXScale(last);
                // Double-width symbols in a right-to-left run are moved one cell left, as in
                // nAirRiserWorker.
                if (rdReverse && xScale > 1)
                {
                    ptRunOffset = ptRunOffset - new Vector3((xScale - 1) * rdCell.X, 0, 0);
                    symbol.Basepoint = ptRunOffset;
                }

                if (lastProduct == null)
                {
                    // A root on a non-default wire type whose product also has a default
                    // connection is greyed.
                    if (node.WireTypeID != prodMgr.GetDefaultWireType().ID)
                    {
                        if (connectionMgr.FindProductConnection(node.Product.ID, node.DrawingID) != null)
                        {
                            last.Symbol.Color = Color.Gray;
                        }
                    }
                }
                rNodes.Add(last);

                // A root always shows its room name. A later node shows it when the previous node
                // had no room or a different room label.
                if (lastProduct == null && last.Room != null)
                {
                    last.AddRoomName();
                }
                if (lastProduct != null && last.Room != null)
                {
                    if (lastProduct.Room == null)
                    {
                        last.AddRoomName();
                    }
                    else if (last.Room != null && lastProduct.Room != null && last.Room.Label != lastProduct.Room.Label)
                    {
                        last.AddRoomName();
                    }
                }

                bool didCombineDraw = false;
                // Looks up every wire node of this product. More than one means the product sits
                // on several wires.
                List<ConnectionNode> wires = connectionMgr.QuickFindProductNodes(node.Product.ID, node.DrawingID);
                if (wires != null && wires.Count() > 1)
                {
                    // isDefaultWire ends false when the node's own wire type passes IsCat5.
                    bool isDefaultWire = true;
                    foreach (var tempwire in wires)
                    {
                        if (prodMgr.IsCat5(node.WireTypeID))
                        {
                            isDefaultWire = false;
                            break;
                        }
                    }

                    StringBuilder sb = new StringBuilder();
                    foreach (var wire in wires)
                    {
                        if (wire.WireTypeID != node.WireTypeID)
                        {
                            Product nextWire = prodMgr.GetProduct(wire.WireTypeID);
                            if (nextWire != null)
                            {
                                ConnectivityProperties prop = nextWire.GetProperty<ConnectivityProperties>();
                                if (prop != null)
                                {
                                    // Each other wire type with connectivity properties is
                                    // checked. When this node is on an IsCat5 wire, the default
                                    // and ethernet wire types are ignored.
                                    if (!prodMgr.IsCat5(node.WireTypeID) || (nextWire != prodMgr.GetDefaultWireType() && nextWire != prodMgr.GetEthernetWireType()))
                                    {
                                        // Wire types whose rules include CAT5 or LowVoltage are
                                        // drawn as a control product beside this one. Other types
                                        // are only listed in text.
                                        if ((!isDefaultWire && prop.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5))  //default wire (brown or blue depending)
                                         || (prop.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.LowVoltage))             //blue POE (Ethernet)
                                         || (prop.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5)))         //NNADM Line
                                        {
                                            // The product at the other end is the wire node's
                                            // first child, or its parent when it has no children.
                                            var childNode = wire.Children.FirstOrDefault();
                                            if (childNode == null && wire.Parent != null)
                                                childNode = wire.Parent;
                                            if (childNode != null)
                                            {
                                                Product others = prodMgr.GetProduct(childNode.Product.ProductID);

                                                // A control product on that wire is drawn in the
                                                // next cell to the right. This node's width grows by
                                                // one, so the pair takes two cells and the cursor
                                                // steps past both.
                                                if (others != null && others.Type == Product.ObjectType.Control && childNode.WireTypeID == nextWire.ID)
                                                {
                                                    last.Width++;
                                                    StepLogic(ref currentColumn, ref rdRows, ref rdReverse, lastProduct, last);
                                                    ptRunOffset.X = last.Column * rdCell.X;
                                                    ptRunOffset.Y = -last.Row * rdCell.Y + runOffset.Y;
                                                    last.Symbol.Basepoint = ptRunOffset;
                                                    didCombineDraw = true;


                                                    var others1 = prodMgr.GetProduct(childNode.Product.ProductID);
                                                    RiserNode ln = new RiserNode(entMgr.AddProductLocation(ptRunOffset + new Vector3(rdCell.X, 0, 0), others1, null, true)
                                                            , others1
                                                            , 0
                                                            , zoneMgr.GetProductZone(childNode.Product, childNode.DrawingID)
                                                            , childNode
                                                            , RiserNode.position.Bottom,
                                                            false);

                                                    // Both ends of that wire are marked used so the tree
                                                    // walk does not draw them again.
                                                    UsedNodeIDs.Add(childNode.ID);
                                                    if (childNode.Parent != null)
                                                        UsedNodeIDs.Add(childNode.Parent.ID);

                                                    AddIDToCell(ln);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Products on a non-default, non-ethernet wire are
                                            // greyed. Unless IDs are hidden, each far end is
                                            // listed as "WIRE TO id" under the label.
                                            if (nextWire != prodMgr.GetDefaultWireType() && nextWire != prodMgr.GetEthernetWireType())
                                            {
                                                last.Symbol.Color = Color.Gray;
                                            }
                                            if (!IXRARIX.Project.Project.Instance.settings.User.HideUniqueIds)
                                            {
                                                var childNode = wire.Children.FirstOrDefault();
                                                if (childNode != null)
                                                {
                                                    sb.AppendLine(String.Format("{0} TO {1} ", nextWire.Label, IXRARIX.Project.Project.Instance.DisplayIDManager.GetIDString(childNode.DrawingID, childNode.Product.ID)));
                                                }
                                                var itParent = wire.Parent;
                                                if (itParent != null)
                                                {
                                                    sb.AppendLine(String.Format("{0} TO {1} ", nextWire.Label, IXRARIX.Project.Project.Instance.DisplayIDManager.GetIDString(itParent.DrawingID, itParent.Product.ID)));
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The collected lines go below the symbol's Label attribute in one text
                    // entity.
                    if (sb.Length > 0)
                    {
                        //add some text to show other wire types being used
                        AddTextBelowLabel(symbol, sb.ToString());
                    }
                }
                // Normal placement: StepLogic picks the cell and the basepoint becomes cell times
                // rdCell plus the run offset.
                if (!didCombineDraw)
                {
                    StepLogic(ref currentColumn, ref rdRows, ref rdReverse, lastProduct, last);
                    ptRunOffset.X = last.Column * rdCell.X + runOffset.X;
                    ptRunOffset.Y = -last.Row * rdCell.Y + runOffset.Y;
                    last.Symbol.Basepoint = ptRunOffset;
                }

                // network tree root placement
                if (node.Parent != null && lastProduct == null)
                {
                    // A tree root under a bridge or gateway is labelled with the parent's
                    // reference label, optional bracketed name and port, for example "REF [Name]
                    // P3", and gets a start cable.
                    Product parentProd = prodMgr.GetProduct(node.Parent.Product.ProductID);
                    if (IsBridge(parentProd) || IsGateway(parentProd))
                    {
                        string txt = string.Format("{0} P{1}", parentProd.ReferenceLabel, node.ChildNumber);
                        if (!String.IsNullOrEmpty(node.Parent.Product.Name))
                        {
                            txt = string.Format("{0} [{1}] P{2}", parentProd.ReferenceLabel, node.Parent.Product.Name, node.ChildNumber);
                        }

                        entMgr.CreateText(ptRunOffset + new Vector3(-1.3879, 0, 0), txt, Color.Black, .125f, Drawing.Text.HAlign.Right, Drawing.Text.VAlign.Top);
                    }
                    else
                        if (parentProd != null)
                    {
                        // Under a "LAN" product or one whose catalog has the switch prefix, the
                        // parent's catalog text is shown instead.
                        if (parentProd.Catalog == "LAN" || parentProd.Catalog.ToLower().StartsWith("nethsw"))
                        {
                            entMgr.CreateText(ptRunOffset + new Vector3(-1.3879, 0, 0), parentProd.Catalog, Color.Black, .125f, Drawing.Text.HAlign.Right, Drawing.Text.VAlign.Top);
                        }
                    }

                    DrawStartCable(ptRunOffset);
                }


                // The cable to the previous node is left out for shunt catalogs and for the
                // excluded catalog prefix when this node's wire type carries a CAT5 rule.
                bool skipDrawWireCable = false;
                Product droppableCable = prodMgr.GetProduct(node.WireTypeID);
                if (droppableCable != null)
                {
                    ConnectivityProperties conn = droppableCable.GetProperty<ConnectivityProperties>();
                    if (conn != null)
                    {
                        if (!String.IsNullOrEmpty(prod.Catalog) && prod.Catalog.ToLower().Contains("shunt") && conn.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5))
                        {
                            skipDrawWireCable = true;
                        }
                        if (!String.IsNullOrEmpty(prod.Catalog) && prod.Catalog.ToLower().StartsWith("pcdm") && conn.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5))
                        {
                            skipDrawWireCable = true;
                        }
                    }
                }

                if (!skipDrawWireCable)
                {
                    DrawWire(lastProduct, last);
                }

                AddIDToCell(last, false);
            }

            // Ethernet risers stop here. ReadConnectionTree supplies the next node in the chain.
            if (!ethernetRiser) //using ethernet riser w/ shunt fixture drawing
            {
                // Only children on the same wire type continue this tree. Children on other wires
                // belong to other runs.
                for (int i = 0; i < node.Children.Count; i++)
                {
                    // Children start from the column passed in. The shared cursor fields, not this
                    // argument, carry the real position.
                    if (node.Children[i].WireTypeID == node.WireTypeID)
                        WalkTree(currentColumn, node.Children[i], last, rNodes, childCount + 1, runOffset);
                }
                return -1;
            }

            return currentColumn;
        }

        /// <summary>
        /// Climbs parents on the given wire type as long as the parent's product is in the insert
        /// list, and returns the highest node reached. It returns the input node when its parent is
        /// outside the list or missing.
        /// </summary>
        private ConnectionNode FindTopNodeInList(int wireID, ConnectionNode node, List<ProductInsert> inserts)
        {

            if (node != null && node.Parent != null && node.Parent.Product != null)
            {
                var nextNodeProdInsert = inserts.Where(x => x.ID == node.Parent.Product.ID).FirstOrDefault();
                if (nextNodeProdInsert != null)
                {
                    // The parent's node is looked up again on wireID, so the climb stays on one
                    // wire type.
                    var nextNode = connectionMgr.FindProductNode(nextNodeProdInsert.ID, node.Parent.DrawingID, wireID);
                    return FindTopNodeInList(wireID, nextNode, inserts);
                }
            }
            return node;
        }

        /// <summary>
        /// Moves a node's product, and then its descendants, from the unwired set into
        /// wired[parentID]. Descent stops at products that are not in the filtered list or are
        /// already recorded, which also ends loops. wired must already hold a list for parentID.
        /// </summary>
        private void AddAllChildrenInList(ConnectionNode node, int parentID, ref Dictionary<int, List<ProductInsert>> wired, ref HashSet<ProductInsert> unwired, ref List<ProductInsert> filtered)
        {
            if (node.Product != null && filtered.Contains(node.Product) && !wired[parentID].Contains(node.Product))
            {
                wired[parentID].Add(node.Product);
                unwired.Remove(node.Product);
                if (node.HasChildren)
                {
                    foreach (var child in node.Children)
                    {
                        AddAllChildrenInList(child, parentID, ref wired, ref unwired, ref filtered);
                    }
                }
            }
        }

        /// <summary>
        /// True when the parent or any child has a catalog containing either of the two substrings.
        /// The test is case-sensitive and only looks one level up and down.
        /// </summary>
        private bool HasGateway(ConnectionNode node)
        {
            if (node.Parent != null)
            {
                if (prodMgr.GetProduct(node.Parent.Product.ProductID).Catalog.Contains("GWY") || prodMgr.GetProduct(node.Parent.Product.ProductID).Catalog.Contains("ECY"))
                {
                    return true;
                }
            }
            foreach (ConnectionNode child in node.Children)
            {
                if (prodMgr.GetProduct(child.Product.ProductID).Catalog.Contains("GWY") || prodMgr.GetProduct(child.Product.ProductID).Catalog.Contains("ECY"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A bridge is a network-level product whose riser model carries both "PORT 1" and "PORT 8"
        /// attributes.
        /// </summary>
        private bool IsBridge(Product prod)
        {
            if (prod != null && prod.IsNetworkLevel())
            {
                if (prod.RiserModel != null && prod.RiserModel.Attributes != null)
                {
                    if (prod.RiserModel.Attributes.ContainsKey("PORT 1") && prod.RiserModel.Attributes.ContainsKey("PORT 8"))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Null-safe wrapper, so a missing product counts as not a gateway.
        /// </summary>
        private bool IsGateway(Product prod)
        {
            if (prod != null && prod.IsGateway())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A hub bridge is a bridge with at least two bridge children. The loop returns as soon as
        /// it counts the second one.
        /// </summary>
        private bool IsHubBridge(ConnectionNode node)
        {
            Product prod = prodMgr.GetProduct(node.Product.ProductID);
            int bridgeCount = 0;
            if (IsBridge(prod))
            {
                foreach (ConnectionNode child in node.Children)
                {
                    Product childProd = prodMgr.GetProduct(child.Product.ProductID);
                    if (IsBridge(childProd))
                    {
                        bridgeCount++;
                    }
                    if (bridgeCount > 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Combinable for air risers: a luminaire whose connectivity flags IsnLight or IsnLightAir.
        /// </summary>
        private bool IsnLightEnabledLum(Product prod)
        {
            if (prod != null && prod.Type == Product.ObjectType.Luminaire)
            {
                ConnectivityProperties prop = prod.GetProperty<ConnectivityProperties>();
                if (prop != null)
                {
                    if (prop.IsnLight || prop.IsnLightAir)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Combinable for wired risers: any luminaire with connectivity properties.
        /// </summary>
        private bool IsLum(Product prod)
        {
            if (prod != null && prod.Type == Product.ObjectType.Luminaire && prod.GetProperty<ConnectivityProperties>() != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Set equality of zone IDs. {1,2} matches {2,1}, {1} does not match {1,2}, and null
        /// matches only null.
        /// </summary>
        private bool ZoneIDsMatch(HashSet<int> x, HashSet<int> y)
        {
            if (x == null || y == null)
                return x == y;

            if (x.Count != y.Count)
                return false;

            foreach (int i in x)
            {
                if (!y.Contains(i))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Draws one backbone connection under a gateway. hubNumber 0 and 1 place hub bridges side
        /// by side, 2 draws only labelled text, and any other number draws nothing. Hub 0 must come
        /// before hub 1, because hub 0 sets backboneDepth and backboneYmax, which position hub 1
        /// and its wire.
        /// </summary>
        private void DrawBackboneHub(ConnectionNode node, int hubNumber, RiserNode scNode, Product product)
        {
            List<RiserNode> nodes = new List<RiserNode>();

            // A gateway child is walked as a wired tree starting at (3, -11) and joined by a fixed
            // cable with a plug at each end, one rotated 90.
            if (IsGateway(product))
            {
                WalkTree(0, node, null, new List<RiserNode>(), 0, new Vector3(3, -11, 0));
                Vector3[] pts = new Vector3[] { new Vector3(2.7, -9.2, 0), new Vector3(2.7, -11, 0), new Vector3(2.85, -11, 0) };
                entMgr.CreateLine(pts);
                DrawCat5Plug(pts[0], 90);
                DrawCat5Plug(pts[2]);
                return;
            }

            if (hubNumber == 0)
            {
                if (IsBridge(product))
                {
                    WalkHubTree(1, node, scNode, nodes, new Vector3(0, 0, 0));
                    // When the parent has several children, port labels of the hub nodes other
                    // than the gateway are limited to 17 characters.
                    if (node.Parent.Children.Count > 1)
                    {
                        foreach (var lastprod in nodes)
                        {
                            if (lastprod != scNode)
                                lastprod.LimitBridgePortLabels(17);
                        }
                    }
                }
                else
                {
                    // A non-bridge product only gets a "Port 1" caption, and DrawHubWire draws a
                    // stub for it.
                    entMgr.CreateText(new Vector3(-0.25, -7.400, 0), "Port 1", Color.Black, 0.125f, Drawing.Text.HAlign.Right, Drawing.Text.VAlign.Center);
                }
                DrawHubWire(0, nodes, 0, scNode, !IsBridge(product));
            }
            else if (hubNumber == 1)
            {
                // The second hub sits right of the deepest bridge chain: depth 1 gives 11.75.
                double offset = 5.5 * (backboneDepth + 1) + .75;
                if (IsBridge(product))
                {
                    WalkHubTree(1, node, scNode, new List<RiserNode>(), new Vector3(offset, 0, 0));
                }
                else
                {
                    entMgr.CreateText(new Vector3(-0.25, -7.700, 0), "Port 2", Color.Black, 0.125f, Drawing.Text.HAlign.Right, Drawing.Text.VAlign.Center);
                }
                DrawHubWire(1, nodes, offset, scNode, !IsBridge(product));
            }
            else if (hubNumber == 2)
            {
                string txt = string.Format("To {0}", product.ReferenceLabel);
                if (!String.IsNullOrEmpty(node.Product.Name))
                {
                    txt = string.Format("To {0} [{1}]", product.ReferenceLabel, node.Product.Name);
                }
                entMgr.CreateText(new Vector3(-0.8879, -8.150, 0), txt, Color.Black, .125f, Drawing.Text.HAlign.Right, Drawing.Text.VAlign.Top);
                DrawStartCable(new Vector3(.5, -8.150, 0));
            }
        }

        /// <summary>
        /// Draws the gateway at (0.5, -7.75). For each IsCat5 wire of the gateway it turns children
        /// into backbone hubs or labels, picks one network-port product to draw below, and labels
        /// the gateway's upstream parent once. USB wires draw the parent and grandparent products
        /// beside it.
        /// </summary>
        private void DrawGatewayRiser(ConnectionNode bridgeNode, Product nodeProduct)
        {
            Vector3 ptRunOffset = new Vector3(.5, -7.75, 0);
            RiserNode bridgeProductRiser = new RiserNode(entMgr.AddProductLocation(ptRunOffset, nodeProduct, null, true),
                                                         nodeProduct,
                                                         bridgeNode.Children.Count(),
                                                         zoneMgr.GetProductZone(bridgeNode.Product, bridgeNode.DrawingID),
                                                         bridgeNode,
                                                         RiserNode.position.Bottom,
                                                         false);
            // maxDepthPort numbers the backbone hubs in the order met, so the third and later ones
            // become text-only hub 2 entries.
            int maxDepthPort = 0;
            backboneDepth = 0;
            backboneYmax = 0;
            bool didSC = false;
            AddIDToCell(bridgeProductRiser);
            DrawnNodes.Add(bridgeNode);
            ConnectionNode networkPort = null;

            // Returns every wire node of the gateway product, and each is handled by its wire
            // type.
            List<ConnectionNode> nodelst = connectionMgr.FindNodeAllWires(bridgeNode.Product, bridgeNode.DrawingID);
            if (nodelst.Count > 0)
            {
                foreach(var widgedge in nodelst)
                {
                    Product ethwType = prodMgr.GetProduct(widgedge.WireTypeID);
                    if(ethwType != null && prodMgr.IsCat5(ethwType.ID))
                    {
                        foreach (var child in widgedge.Children)
                        {
                            if (child.Product != null)
                            {
                                Product prod = prodMgr.GetProduct(child.Product.ProductID);
                                // For gateways with the checked catalog prefix, children with any
                                // of three catalog prefixes are kept as the network port, and the
                                // last such child wins. Other gateways turn every child into a
                                // backbone hub.
                                if (nodeProduct.Catalog != null && nodeProduct.Catalog.ToLower().StartsWith("necy")
                                       && prod.Catalog != null)
                                {
                                    if (prod.Catalog.ToLower().StartsWith("nadr") || prod.Catalog.ToLower().StartsWith("fcs") || prod.Catalog.ToLower().StartsWith("cipgw"))
                                    {
                                        networkPort = child;
                                    }
                                    else if (IsGateway(prod))
                                    {
                                        string txt = string.Format("To {0}", prod.ReferenceLabel);
                                        if (!String.IsNullOrEmpty(child.Product.Name))
                                        {
                                            txt = string.Format("To {0} [{1}]", prod.ReferenceLabel, child.Product.Name);
                                        }
                                        entMgr.CreateText(ptRunOffset + new Vector3(-1.3879, 0, 0), txt, Color.Black, .125f, Drawing.Text.HAlign.Right, Drawing.Text.VAlign.Top);
                                        DrawStartCable(ptRunOffset + new Vector3(0, 0, 0));
                                    }
                                    else
                                    {
                                        DrawBackboneHub(child, maxDepthPort++, bridgeProductRiser, prod);
                                    }
                                }
                                else
                                {
                                    DrawBackboneHub(child, maxDepthPort++, bridgeProductRiser, prod);
                                }
                            }


                        }
                        // The network port is drawn 4.5 below the gateway, and its parent 8 below
                        // unless already drawn, each joined by a left vertical cable. Catalogs
                        // containing "air" are skipped. This only runs while the upstream label is
                        // still undone.
                        if (networkPort != null && !didSC)
                        {
                            var prod = prodMgr.GetProduct(networkPort.Product.ProductID);
                            if (prod != null && !prod.Catalog.ToLowerInvariant().Contains("air"))
                            {
                                ProductInsert riserInsert = entMgr.AddProductLocation(ptRunOffset + new Vector3(0, -4.5, 0), prod, null, true);
                                RiserNode parentLast = new RiserNode(riserInsert, prod, networkPort.Children.Count(), null, networkPort, RiserNode.position.Bottom, prod.IsLANCloud());
                                AddIDToCell(parentLast, true);
                                DrawnNodes.Add(widgedge.Parent);
                                DrawLeftVertictalRiserCable(riserInsert.Basepoint, ptRunOffset + new Vector3(0, -.5, 0), parentLast.WireTypeID);

                                if (networkPort.Parent != null)
                                {
                                    // DrawnNodes is compared by product ID so a parent drawn
                                    // elsewhere in this riser is not drawn twice.
                                    if (!DrawnNodes.Any(x => x.Product.ID == networkPort.Parent.Product.ID))
                                    {
                                        Product prdp = prodMgr.GetProduct(networkPort.Parent.Product.ProductID);
                                        ProductInsert parentInsert = entMgr.AddProductLocation(ptRunOffset + new Vector3(0, -8, 0), prdp, null, true);
                                        RiserNode parentPar = new RiserNode(parentInsert, prdp, networkPort.Parent.Children.Count(), null, networkPort.Parent, RiserNode.position.Bottom, prdp.IsLANCloud());
                                        AddIDToCell(parentPar, true);
                                        DrawnNodes.Add(networkPort.Parent);
                                        DrawLeftVertictalRiserCable(ptRunOffset + new Vector3(0, -8, 0), riserInsert.Basepoint + new Vector3(0, -.6, 0), parentLast.WireTypeID);
                                    }
                                }
                            }

                        }

                        // Only the first wire with a parent draws the upstream part. A gateway
                        // parent gets "To" text and a start cable.
                        if (widgedge.Parent != null && !didSC)
                        {
                            didSC = true;
                            Product prod = prodMgr.GetProduct(widgedge.Parent.Product.ProductID);
                            if (IsGateway(prod))
                            {
                                string txt1 = string.Format("To {0}", prod.ReferenceLabel);
                                if (!String.IsNullOrEmpty(widgedge.Parent.Product.Name))
                                {
                                    txt1 = string.Format("To {0} [{1}]", prod.ReferenceLabel, widgedge.Parent.Product.Name);
                                }
                                entMgr.CreateText(ptRunOffset + new Vector3(-1.3879, -.2, 0), txt1, Color.Black, .125f, Drawing.Text.HAlign.Right, Drawing.Text.VAlign.Top);
                                DrawStartCable(ptRunOffset + new Vector3(0, -.2, 0));
                            }
                            else
                                if (networkPort == null)
                            {
                                // Without a network port from the children, a non-gateway parent
                                // is drawn below as the network port in the same way.
                                networkPort = widgedge.Parent;
                                var prod1 = prodMgr.GetProduct(networkPort.Product.ProductID);
                                if (prod1 != null && !prod1.Catalog.ToLowerInvariant().Contains("air"))
                                {
                                    ProductInsert riserInsert = entMgr.AddProductLocation(ptRunOffset + new Vector3(0, -4.5, 0), prod1, null, true);
                                    RiserNode parentLast = new RiserNode(riserInsert, prod1, networkPort.Children.Count(), null, networkPort, RiserNode.position.Bottom, prod1.IsLANCloud());
                                    AddIDToCell(parentLast, true);
                                    DrawnNodes.Add(widgedge.Parent);
                                    DrawLeftVertictalRiserCable(riserInsert.Basepoint, ptRunOffset + new Vector3(0, -.25, 0), parentLast.WireTypeID);

                                    if (networkPort.Parent != null)
                                    {
                                        if (!DrawnNodes.Any(x => x.Product.ID == networkPort.Parent.Product.ID))
                                        {
                                            Product prdp = prodMgr.GetProduct(networkPort.Parent.Product.ProductID);
                                            ProductInsert parentInsert = entMgr.AddProductLocation(ptRunOffset + new Vector3(0, -8, 0), prdp, null, true);
                                            RiserNode parentPar = new RiserNode(parentInsert, prdp, networkPort.Parent.Children.Count(), null, networkPort.Parent, RiserNode.position.Bottom, prdp.IsLANCloud());
                                            AddIDToCell(parentPar, true);
                                            DrawnNodes.Add(networkPort.Parent);
                                            DrawLeftVertictalRiserCable(ptRunOffset + new Vector3(0, -8, 0), riserInsert.Basepoint + new Vector3(0, -.6, 0), parentLast.WireTypeID);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                string txt1 = string.Format("To {0}", prod.ReferenceLabel);
                                if (!String.IsNullOrEmpty(widgedge.Parent.Product.Name))
                                {
                                    txt1 = string.Format("To {0} [{1}]", prod.ReferenceLabel, widgedge.Parent.Product.Name);
                                }
                                entMgr.CreateText(ptRunOffset + new Vector3(-1.3879, -.2, 0), txt1, Color.Black, .125f, Drawing.Text.HAlign.Right, Drawing.Text.VAlign.Top);
                                DrawStartCable(ptRunOffset + new Vector3(0, -.2, 0));
                            }
                        }
                    }


                    // For a wire labelled "USB", the parent is drawn at the gateway's point in the
                    // Top position and the grandparent 3.65 right and 1.7 up.
                    if (ethwType != null && ethwType.Label == "USB" && widgedge.Parent != null)
                    {
                        var prd = prodMgr.GetProduct(widgedge.Parent.Product.ProductID);
                        RiserNode parentLast = new RiserNode(entMgr.AddProductLocation(ptRunOffset, prd, null, true),
                                                             prd,
                                                             widgedge.Parent.Children.Count(),
                                                           zoneMgr.GetProductZone(widgedge.Parent.Product, widgedge.Parent.DrawingID),
                                                             widgedge.Parent,
                                                             RiserNode.position.Top, 
                                                             false);

                        if (widgedge.Parent.Parent != null)
                        {
                            var USBProd = prodMgr.GetProduct(widgedge.Parent.Parent.Product.ProductID);

                            RiserNode USBParenttLast = new RiserNode(entMgr.AddProductLocation(ptRunOffset + new Vector3(3.65, 1.7, 0), USBProd, null, true),
                                                         USBProd,
                                                         widgedge.Parent.Parent.Children.Count(),
                                                         zoneMgr.GetProductZone(widgedge.Parent.Parent.Product, widgedge.Parent.Parent.DrawingID),
                                                         widgedge.Parent.Parent,
                                                         RiserNode.position.Top,
                                                         false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the cable from a backbone hub back to the gateway. stub limits it to a short
        /// horizontal piece for non-bridge products.
        /// </summary>
        private void DrawHubWire(int wireNumber, List<RiserNode> FirstHubNodes, double xStart, RiserNode scNode, bool stub)
        {
            if (wireNumber == 0)
            {
                Vector3[] pts;

                if (!stub)
                {
                    pts = new Vector3[]{ new Vector3(.6, -7.696, 0),
                                             new Vector3(0, -7.696, 0),
                                             new Vector3(0, -.273, 0),
                                             new Vector3(.221, -.273, 0) };
                }
                else
                {
                    pts = new Vector3[]{ new Vector3(.6, -7.696, 0),
                                             new Vector3(0, -7.696, 0)};
                }

                // The polyline is built in hub-local coordinates and then moved by a fixed offset
                // into place.
                entMgr.CreateLine(pts).Move(-new Vector3(0.228, -0.282, 0));
                DrawCat5Plug(pts[0]);



                // Records the highest hub-0 symbol so the wire 1 run can clear it.
                foreach (var n in FirstHubNodes)
                {
                    if (n.Symbol.Basepoint.Y > backboneYmax)
                    {
                        backboneYmax = n.Symbol.Basepoint.Y;
                    }
                }
            }
            else if (wireNumber == 1)
            {
                // The top of the wire 1 run rises by backboneYmax when positive: a Ymax of 3 puts
                // it at Y 28 before the move.
                double offset = 0;
                if (backboneYmax > 0)
                {
                    offset = backboneYmax;
                }

                Vector3[] pts = null;
                if (!stub)
                {
                    // The run ends at xStart + 5.385, so the hub offset from DrawBackboneHub picks
                    // the end.
                    pts = new Vector3[]{ new Vector3(5.751, 15.945, 0),
                                             new Vector3(4.900, 15.945, 0),
                                             new Vector3(4.900, 25 + offset, 0),
                                             new Vector3(xStart + 5.385, 25 + offset, 0),
                                             new Vector3(xStart + 5.385, 23.650, 0) };
                }
                else
                {
                    pts = new Vector3[]{ new Vector3(5.751, 15.945, 0),
                                             new Vector3(5.156, 15.945, 0)};
                }

                // The polyline is moved by -(5.385, 23.650), bringing its end to the hub's left
                // edge.
                entMgr.CreateLine(pts).Move(-new Vector3(5.385, 23.650, 0));
                DrawCat5Plug(pts[0]);
            }
        }

        /// <summary>
        /// Joins two consecutive nodes only when they share a wire type. Same row gives a
        /// horizontal cable. A row change at a column above 0 goes out to the right. A row change
        /// at column 0 goes out to the left.
        /// </summary>
        private void DrawWire(RiserNode last, RiserNode current)
        {
            if (last != null && last.WireTypeID == current.WireTypeID)
            {
                // Horizontal cable length follows the width of whichever node is on the left: the
                // previous node moving right, the current node moving left.
                if (last.Row == current.Row)
                {
                    if (current.Column > last.Column)
                    {
                        DrawHorizontalRiserCable(current.Symbol.Basepoint, last.Width, false, current.WireTypeID);
                    }
                    else
                    {
                        DrawHorizontalRiserCable(current.Symbol.Basepoint, current.Width, true, current.WireTypeID);
                    }
                }
                else if (current.Column > 0)
                {
                    // A right-edge turn where the columns differ uses the current width minus the
                    // column gap, at least 1, for the bottom span.
                    if (last.Column != current.Column)
                    {
                        DrawRightVertictalRiserCable(current.Symbol.Basepoint, Math.Max(1, current.Width - Math.Abs(last.Column - current.Column)), last.Width, current.WireTypeID);
                    }
                    else
                    {
                        DrawRightVertictalRiserCable(current.Symbol.Basepoint, last.Width, last.Width, current.WireTypeID);
                    }
                }
                else
                {
                    // At the left edge the cable spans the column gap between the two nodes, 0
                    // when both are in column 0.
                    DrawLeftVertictalRiserCable(current.Symbol.Basepoint, Math.Abs(last.Column - current.Column), current.WireTypeID);
                }
            }
        }

        /// <summary>
        /// Draws the three-leg cable from a hub port to its bridge row. The horizontal start drops
        /// 0.1887 per port below port 6, with an extra step for ports below 4, and childRow picks a
        /// fixed rise and run for that row. Rows outside -1 to 7 draw nothing.
        /// </summary>
        private void DrawBridgeHubConnection(int portStart, int childRow, Vector3 ptLoc)
        {
            var ptInitial = new Vector3(ptLoc.X + 1.7518, ptLoc.Y - (6 - portStart) * .1887, 0);

            if (portStart < 4)
            {
                ptInitial.Y -= .1887;
            }
            var rghtScoot = new Vector3(3, 0, 0);
            // Row 7 instead starts above the hub point and draws an extra leg from the hub to the
            // start.
            if (childRow == 7)
            {
                ptInitial = new Vector3(ptLoc.X, ptLoc.Y + .1887, 0);
                var pt1 = new Vector3(ptInitial.X + 8.1278, ptInitial.Y, 0) - rghtScoot;
                var pt2 = new Vector3(pt1.X, pt1.Y + 16.104, 0);
                var pt3 = new Vector3(pt2.X + 2.497, pt2.Y, 0);
                entMgr.CreateLine(new Vector3[] { ptLoc, ptInitial });
                entMgr.CreateLine(new Vector3[] { ptInitial, pt1 });
                entMgr.CreateLine(new Vector3[] { pt1, pt2 });
                entMgr.CreateLine(new Vector3[] { pt2, pt3 });
            }
            else
                if (childRow == 6)
            {
                var pt1 = new Vector3(ptInitial.X + 6.8793, ptInitial.Y, 0) - rghtScoot;
                var pt2 = new Vector3(pt1.X, pt1.Y + 12.4552, 0);
                var pt3 = new Vector3(pt2.X + 1.9937, pt2.Y, 0);
                entMgr.CreateLine(new Vector3[] { ptInitial, pt1 });
                entMgr.CreateLine(new Vector3[] { pt1, pt2 });
                entMgr.CreateLine(new Vector3[] { pt2, pt3 });
            }
            else
                if (childRow == 5)
            {
                var pt1 = new Vector3(ptInitial.X + 7.3577, ptInitial.Y, 0) - rghtScoot;
                var pt2 = new Vector3(pt1.X, pt1.Y + 8.8064, 0);
                var pt3 = new Vector3(pt2.X + 1.5153, pt2.Y, 0);
                entMgr.CreateLine(new Vector3[] { ptInitial, pt1 });
                entMgr.CreateLine(new Vector3[] { pt1, pt2 });
                entMgr.CreateLine(new Vector3[] { pt2, pt3 });
            }
            else
                if (childRow == 4)
            {
                var pt1 = new Vector3(ptInitial.X + 7.9159, ptInitial.Y, 0) - rghtScoot;
                var pt2 = new Vector3(pt1.X, pt1.Y + 5.1577, 0);
                var pt3 = new Vector3(pt2.X + .9571, pt2.Y, 0);
                entMgr.CreateLine(new Vector3[] { ptInitial, pt1 });
                entMgr.CreateLine(new Vector3[] { pt1, pt2 });
                entMgr.CreateLine(new Vector3[] { pt2, pt3 });
            }
            else
                    if (childRow == 3)
            {
                var pt1 = new Vector3(ptInitial.X + 8.3784, ptInitial.Y, 0) - rghtScoot;
                var pt2 = new Vector3(pt1.X, pt1.Y + 1.6976, 0);
                var pt3 = new Vector3(pt2.X + .4946, pt2.Y, 0);
                entMgr.CreateLine(new Vector3[] { ptInitial, pt1 });
                entMgr.CreateLine(new Vector3[] { pt1, pt2 });
                entMgr.CreateLine(new Vector3[] { pt2, pt3 });
            }
            else
                        if (childRow == 2)
            {
                var pt1 = new Vector3(ptInitial.X + 8.3784, ptInitial.Y, 0) - rghtScoot;
                var pt2 = new Vector3(pt1.X, pt1.Y - 1.9512, 0);
                var pt3 = new Vector3(pt2.X + .4946, pt2.Y, 0);
                entMgr.CreateLine(new Vector3[] { ptInitial, pt1 });
                entMgr.CreateLine(new Vector3[] { pt1, pt2 });
                entMgr.CreateLine(new Vector3[] { pt2, pt3 });
            }
            else
                            if (childRow == 1)
            {
                var pt1 = new Vector3(ptInitial.X + 7.9159, ptInitial.Y, 0) - rghtScoot;
                var pt2 = new Vector3(pt1.X, pt1.Y - 5.6, 0);
                var pt3 = new Vector3(pt2.X + .9571, pt2.Y, 0);
                entMgr.CreateLine(new Vector3[] { ptInitial, pt1 });
                entMgr.CreateLine(new Vector3[] { pt1, pt2 });
                entMgr.CreateLine(new Vector3[] { pt2, pt3 });
            }
            else
                            if (childRow == 0)
            {
                var pt1 = new Vector3(ptInitial.X + 7.3577, ptInitial.Y, 0) - rghtScoot;
                var pt2 = new Vector3(pt1.X, pt1.Y - 10.5696 + 1.321, 0);
                var pt3 = new Vector3(pt2.X + 1.5153, pt2.Y, 0);
                entMgr.CreateLine(new Vector3[] { ptInitial, pt1 });
                entMgr.CreateLine(new Vector3[] { pt1, pt2 });
                entMgr.CreateLine(new Vector3[] { pt2, pt3 });
            }
            else
                                if (childRow == -1)
            {
                var pt1 = new Vector3(ptInitial.X + 2.9201, ptInitial.Y, 0) - rghtScoot;
                var pt2 = new Vector3(pt1.X, pt1.Y - 7.3336, 0);
                var pt3 = new Vector3(pt2.X + .4754, pt2.Y, 0);
                entMgr.CreateLine(new Vector3[] { ptInitial, pt1 });
                entMgr.CreateLine(new Vector3[] { pt1, pt2 });
                entMgr.CreateLine(new Vector3[] { pt2, pt3 });
                DrawCat5Plug(pt3);
            }
        }

        /// <summary>
        /// Draws the link from the previous bridge in a chain: from 3 units left at the port's line
        /// height, across half way, then to the new bridge's basepoint. The first column draws
        /// nothing.
        /// </summary>
        private void DrawBridgeConnection(int currentCol, Vector3 ptLocation, int port)
        {   
            if (currentCol != 0)
            {
                int wShorter = 3;
                // Line heights for ports 1 to 7 below the bridge basepoint.
                double[] wireOffsets = new double[] { -1.32, -1.13, -.94, -.75, -.38, -.19, 0 };
                // wShorter / 2 is integer division, so the bend sits 1 unit left of the bridge,
                // not 1.5.
                Vector3 ptSNode = new Vector3(ptLocation.X - wShorter, ptLocation.Y + wireOffsets[port], 0);
                Vector3 ptENode = new Vector3(ptLocation.X - wShorter / 2, ptLocation.Y + wireOffsets[port], 0);
                Vector3 ptBENode = new Vector3(ptENode.X, ptLocation.Y, 0);
                Vector3 ptBNode = new Vector3(ptLocation.X, ptLocation.Y, 0);

                entMgr.CreateLine(new Vector3[] { ptSNode, ptENode, ptBENode, ptBNode });
            }
        }

        /// <summary>
        /// Draws the five-leg cable between neighbours on one row: out of the current symbol, up,
        /// across the cell span, down, into the other symbol. The wire-type label goes on the top
        /// leg, and plug glyphs appear only for IsCat5 wires.
        /// </summary>
        private void DrawHorizontalRiserCable(Vector3 ptLocation, int xScale, bool GoingLeft, int wireTypeID)
        {

            double beginX = BEGIN_X;
            double endX = END_X;
            double xWidthOffset = X_WIRE_GAP;

            Vector3 startStartWire = new Vector3();
            Vector3 startEndWire = new Vector3();
            Vector3 endStartWire = new Vector3();
            Vector3 endEndWire = new Vector3();
            Vector3 bottomStartWire = new Vector3();
            Vector3 bottomEndWire = new Vector3();
            // Top leg length is the cell width times the span minus the gap: a span of 1 gives
            // 4.1532, a span of 2 gives 8.4426.
            double middleWireLength = (rdCell.X * xScale) - X_WIRE_GAP;
            // Moving right, the cable starts just left of the current symbol and runs back left
            // over the previous cell.
            if (!GoingLeft)
            {
                startStartWire = new Vector3(ptLocation.X - xWidthOffset, ptLocation.Y - Y_WIRE_OFFSET, 0);
                startEndWire = new Vector3(startStartWire.X - beginX, startStartWire.Y, 0);
                endStartWire = new Vector3(startEndWire.X, startEndWire.Y + HT_LONG_BLOCK_HEIGHT, 0);
                endEndWire = new Vector3(endStartWire.X - middleWireLength, endStartWire.Y, 0);
                bottomStartWire = new Vector3(endEndWire.X, endEndWire.Y - HT_SHORT_BLOCK_HEIGHT, 0);
                bottomEndWire = new Vector3(bottomStartWire.X + endX, bottomStartWire.Y, 0);

                //extra wire if its a 2 conductor twist pair
                if (!prodMgr.IsCat5(wireTypeID))
                {
                    // The first non-IsCat5 rightward cable of this instance extends its bottom end
                    // by BEGIN_X. Later ones move the bottom end up to the start height instead.
                    if (!oneWireDrawn)
                    {
                        oneWireDrawn = true;
                        bottomEndWire.X = bottomStartWire.X + beginX;
                    }
                    else
                    {
                        bottomEndWire.Y = startStartWire.Y;
                    }

                    startStartWire.X = startStartWire.X + xWidthOffset;
                }

            }
            else
            {
                // Moving left, the cable runs right from the current symbol over its own span,
                // with the short and long heights swapped.
                startStartWire = new Vector3(ptLocation.X - xWidthOffset, ptLocation.Y + Y_WIRE_OFFSET, 0);
                startEndWire = new Vector3(startStartWire.X - endX + xWidthOffset - xWidthOffset, startStartWire.Y, 0);
                endStartWire = new Vector3(startEndWire.X, startEndWire.Y + HT_SHORT_BLOCK_HEIGHT, 0);
                endEndWire = new Vector3(endStartWire.X + middleWireLength, endStartWire.Y, 0);
                bottomStartWire = new Vector3(endEndWire.X, endEndWire.Y - HT_LONG_BLOCK_HEIGHT, 0);
                bottomEndWire = new Vector3(bottomStartWire.X + beginX + xWidthOffset - xWidthOffset, bottomStartWire.Y, 0);

                //extra wire if its a 2 conductor twist pair
                if (!prodMgr.IsCat5(wireTypeID))
                {
                    bottomEndWire.X += xWidthOffset;
                    startStartWire.Y = bottomEndWire.Y;
                }
            }
            // The label sits halfway along the top leg.
            AddWireLabel(endStartWire, endEndWire, wireTypeID);

            entMgr.CreateLine(new Vector3[] { startStartWire, startEndWire }, null, null, -1);
            entMgr.CreateLine(new Vector3[] { startEndWire, endStartWire }, null, null, -1);
            entMgr.CreateLine(new Vector3[] { endStartWire, endEndWire }, null, null, -1);
            entMgr.CreateLine(new Vector3[] { endEndWire, bottomStartWire }, null, null, -1);
            entMgr.CreateLine(new Vector3[] { bottomStartWire, bottomEndWire }, null, null, -1);

            if (prodMgr.IsCat5(wireTypeID))
            {
                DrawCat5Plug(startStartWire);
                DrawCat5Plug(bottomEndWire);
            }
        }

        /// <summary>
        /// Draws the seven-leg cable when a run turns around at the right edge. It leaves the
        /// current symbol, passes right of the cell span, rises one row plus HT_ROW_GAP_FIX (4.026,
        /// or 5.226 for ethernet), and comes back left into the node above.
        /// </summary>
        private void DrawRightVertictalRiserCable(Vector3 ptLocation, int bottomScale, int topScale, int wireTypeID)
        {
            double Y_Offset = X_WIRE_GAP;

            if (!prodMgr.IsCat5(wireTypeID))
                Y_Offset = 0;

            double endX = END_X;
            double rowGap = HT_ROW_SPACING;
            // Ethernet risers use 5.2 row spacing to match their 5.2 cell height.
            if (ethernetRiser)
            {
                rowGap = 5.2;
            }

            double xShortWireOffset = rdCell.X;

            Vector3 startStartWire = new Vector3(ptLocation.X - X_WIRE_GAP, ptLocation.Y + Y_WIRE_OFFSET, 0);
            Vector3 startEndWire = new Vector3(startStartWire.X - endX, startStartWire.Y, 0);
            Vector3 endStartWire = new Vector3(startEndWire.X, startEndWire.Y + HT_SHORT_BLOCK_HEIGHT, 0);
            Vector3 bottomStartWire = new Vector3(ptLocation.X + xShortWireOffset * bottomScale, endStartWire.Y, 0);
            // The rise leg sits bottomScale cells right of the current symbol, and the top leg
            // comes back topScale cells plus the wire gap.
            Vector3 bottomEndWire = new Vector3(bottomStartWire.X, bottomStartWire.Y + rowGap + HT_ROW_GAP_FIX, 0);
            Vector3 topStartWire = new Vector3(bottomEndWire.X - xShortWireOffset * topScale - X_WIRE_GAP - endX, bottomEndWire.Y, 0);
            Vector3 topEndWire = new Vector3(topStartWire.X, startEndWire.Y + rowGap + HT_ROW_GAP_FIX, 0);
            Vector3 endEndWire = new Vector3(topStartWire.X + endX, topEndWire.Y, 0);

            // Non-IsCat5 wires end a gap lower at both ends and start a gap further left.
            if (!prodMgr.IsCat5(wireTypeID))
            {
                endEndWire.Y -= Y_WIRE_GAP;

                startStartWire.Y -= Y_WIRE_GAP;
                startStartWire.X -= Y_Offset;
            }

            // The wire type label is placed halfway up the rise leg.
            AddWireLabel(bottomEndWire, bottomStartWire, wireTypeID);

            entMgr.CreateLine(new Vector3[] { startStartWire, startEndWire });
            entMgr.CreateLine(new Vector3[] { startEndWire, endStartWire });
            entMgr.CreateLine(new Vector3[] { endStartWire, bottomStartWire });
            entMgr.CreateLine(new Vector3[] { bottomStartWire, bottomEndWire });
            entMgr.CreateLine(new Vector3[] { bottomEndWire, topStartWire });
            entMgr.CreateLine(new Vector3[] { topStartWire, topEndWire });
            entMgr.CreateLine(new Vector3[] { topEndWire, endEndWire });

            if (prodMgr.IsCat5(wireTypeID))
            {
                DrawCat5Plug(startStartWire);
                DrawCat5Plug(endEndWire);
            }
        }

        /// <summary>
        /// Draws the three-leg cable at a left-edge turn: left out of the current symbol, up one
        /// row less HT_ROW_GAP_FIX, then right into the node above. The top leg is extended by
        /// xScale cells.
        /// </summary>
        private void DrawLeftVertictalRiserCable(Vector3 ptLocation, int xScale, int wireTypeID)
        {

            double Y_Offset = X_WIRE_GAP;

            if (!prodMgr.IsCat5(wireTypeID))
                Y_Offset = 0;

            double beginX = BEGIN_X;
            double rowGap = HT_ROW_SPACING;
            if (ethernetRiser)
            {
                rowGap = 5.2;
            }


            Vector3 startStartWire = new Vector3(ptLocation.X - Y_Offset, ptLocation.Y - Y_WIRE_OFFSET, 0);
            Vector3 startEndWire = new Vector3(startStartWire.X - beginX - Y_WIRE_GAP + Y_Offset, startStartWire.Y, 0);
            // Each extra cell of span pushes the rise leg one cell further left.
            if (xScale > 1)
            {
                startEndWire.X -= rdCell.X * (xScale - 1);
            }
            Vector3 endStartWire = new Vector3(startEndWire.X, startEndWire.Y + rowGap - HT_ROW_GAP_FIX, 0);
            Vector3 endEndWire = new Vector3(startEndWire.X + Y_WIRE_GAP + beginX - Y_Offset + xScale * rdCell.X, endStartWire.Y, 0);

            if (!prodMgr.IsCat5(wireTypeID))
            {
                endEndWire.X += Y_Offset;
            }

            // The label on the rise leg is right-aligned so it sits left of the cable.
            var txt = AddWireLabel(startEndWire, endStartWire, wireTypeID);
            if (txt != null)
            {
                txt.HorizontalAlignment = Drawing.Text.HAlign.Right;
            }

            entMgr.CreateLine(new Vector3[] { startStartWire, startEndWire });
            entMgr.CreateLine(new Vector3[] { startEndWire, endStartWire });
            entMgr.CreateLine(new Vector3[] { endStartWire, endEndWire });

            if (prodMgr.IsCat5(wireTypeID))
            {
                DrawCat5Plug(startStartWire);
                DrawCat5Plug(endEndWire);
            }
        }

        /// <summary>
        /// Point-to-point variant: the rise and run come from pt2 - pt1, so it can join symbols
        /// placed at arbitrary offsets. No wire-type label is added.
        /// </summary>
        private void DrawLeftVertictalRiserCable(Vector3 pt1, Vector3 pt2, int wireTypeID)
        {
            double Y_Offset = X_WIRE_GAP;

            if (!prodMgr.IsCat5(wireTypeID))
                Y_Offset = 0;

            double beginX = BEGIN_X;

            Vector3 startStartWire = new Vector3(pt1.X - Y_Offset, pt1.Y - Y_WIRE_OFFSET, 0);
            Vector3 startEndWire = new Vector3(startStartWire.X - beginX - Y_WIRE_GAP + Y_Offset, startStartWire.Y, 0);
            Vector3 endStartWire = new Vector3(startEndWire.X, startEndWire.Y + (pt2.Y - pt1.Y), 0);
            Vector3 endEndWire = new Vector3(startEndWire.X + Y_WIRE_GAP + beginX - Y_Offset + (pt2.X - pt1.X), endStartWire.Y, 0);

            if (!prodMgr.IsCat5(wireTypeID))
            {
                endEndWire.X += Y_Offset;
            }

            entMgr.CreateLine(new Vector3[] { startStartWire, startEndWire });
            entMgr.CreateLine(new Vector3[] { startEndWire, endStartWire });
            entMgr.CreateLine(new Vector3[] { endStartWire, endEndWire });

            if (prodMgr.IsCat5(wireTypeID))
            {
                DrawCat5Plug(startStartWire);
                DrawCat5Plug(endEndWire);
            }
        }


        /// <summary>
        /// Short L-shaped stub from a hub's port 8: up 0.1887, then right 1.7518.
        /// </summary>
        private void DrawPort8Cable(Vector3 ptLocation)
        {
            var pt1 = new Vector3(ptLocation.X, ptLocation.Y + .1887, 0);
            var pt2 = new Vector3(pt1.X + 1.7518, pt1.Y, 0);
            entMgr.CreateLine(new Vector3[] { ptLocation, pt1 });
            entMgr.CreateLine(new Vector3[] { pt1, pt2 });
        }

        /// <summary>
        /// Draws a 0.132 x 0.0718 rectangle centred vertically on the point, with a small tab on
        /// its right edge, and returns the lines so callers can rotate them.
        /// </summary>
        private List<Entity> DrawCat5Plug(Vector3 ptInitial)
        {
            double t = 0.132;
            double num = 0.0718;
            double ty = 0.0359;
            double px = .0059;
            double nx = .0382;
            double ny = .0168;
            ptInitial = new Vector3(ptInitial.X, ptInitial.Y - ty, 0);

            Vector3 pt1 = new Vector3(ptInitial.X, ptInitial.Y + num, 0);
            Vector3 pt2 = new Vector3(pt1.X + t, pt1.Y, 0);
            Vector3 pt3 = new Vector3(pt2.X, pt2.Y - num, 0);

            List<Entity> lines = new List<Entity>();
            lines.Add(entMgr.CreateLine(new Vector3[] { ptInitial, pt1 }));
            lines.Add(entMgr.CreateLine(new Vector3[] { pt1, pt2 }));
            lines.Add(entMgr.CreateLine(new Vector3[] { pt2, pt3 }));
            lines.Add(entMgr.CreateLine(new Vector3[] { pt3, ptInitial }));

            ptInitial = new Vector3(pt3.X, pt3.Y + ny, 0);
            pt1 = new Vector3(ptInitial.X, ptInitial.Y + nx, 0);
            pt2 = new Vector3(pt1.X + px, pt1.Y, 0);
            pt3 = new Vector3(pt2.X, pt2.Y - nx, 0);

            lines.Add(entMgr.CreateLine(new Vector3[] { pt1, pt2 }));
            lines.Add(entMgr.CreateLine(new Vector3[] { pt2, pt3 }));
            lines.Add(entMgr.CreateLine(new Vector3[] { pt3, ptInitial }));

            return lines;
        }

        /// <summary>
        /// Draws the plug glyph and rotates each of its lines about the same point.
        /// </summary>
        private void DrawCat5Plug(Vector3 pt, double orientation)
        {
            foreach (var ent in DrawCat5Plug(pt))
            {
                ent.Rotate(pt, orientation);
            }
        }

        /// <summary>
        /// Draws a plug just left of the point and a lead one unit long, ending in two arcs of
        /// radius Y_WIRE_OFFSET above and below the lead's end.
        /// </summary>
        private void DrawStartCable(Vector3 ptInitial)
        {
            Vector3 pt2 = new Vector3(ptInitial.X - 0.1379, ptInitial.Y - Y_WIRE_OFFSET, 0);
            Vector3 pt3 = new Vector3(ptInitial.X - 1.1379, ptInitial.Y - Y_WIRE_OFFSET, 0);

            double RAD = Y_WIRE_OFFSET;

            DrawCat5Plug(pt2);

            entMgr.CreateLine(new Vector3[] { pt2, pt3 });
            entMgr.CreateArc(new Vector3(pt3.X, pt3.Y - RAD, 0), RAD, 290, 90);
            entMgr.CreateArc(new Vector3(pt3.X, pt3.Y + RAD, 0), RAD, 110, 270);
        }

        /// <summary>
        /// Lazily caches each drawing's products grouped by room. A drawing with no data returns
        /// null and is not cached, so it is queried again on the next call.
        /// </summary>
        private Dictionary<Room, List<ProductInsert>> GetRoomProductLookup(int drawingID)
        {
            if (DrawingRoomLookup == null)
            {
                DrawingRoomLookup = new Dictionary<int, Dictionary<Room, List<ProductInsert>>>();
            }

            if (DrawingRoomLookup.ContainsKey(drawingID))
            {
                return DrawingRoomLookup[drawingID];
            }

            else
            {
                BaseDesignerData dd = IXRARIX.Project.Project.Instance.GetDrawingData(drawingID);
                if (dd != null)
                {
                    return DrawingRoomLookup[dd.ID] = dd.EntMgr.GetProductsGroupedByRoom();
                }
            }

            return null;
        }

        /// <summary>
        /// Per-drawing room lookup, created on first use and kept for the life of the instance.
        /// </summary>
        private Dictionary<int, Dictionary<Room, List<ProductInsert>>> DrawingRoomLookup;
        /// <summary>
        /// Returns the first room whose product list holds the insert ID, or null. The search is
        /// linear over every room of the drawing.
        /// </summary>
        private Room GetRoomProduct(int drawing, int insert)
        {
            Dictionary<Room, List<ProductInsert>> lookup = GetRoomProductLookup(drawing);
            if (lookup != null)
            {
                foreach (var elem in lookup)
                {
                    var product = elem.Value.Where(x => x.ID == insert).FirstOrDefault();
                    if (product != null)
                    {
                        return elem.Key;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Labels the midpoint of a segment, raised 0.5 in Z: (0,0)-(0,4) labels at (0, 2, 0.5).
        /// </summary>
        private Text AddWireLabel(Vector3 pt1, Vector3 pt2, int wireTypeID)
        {
            Vector3 diffVector = pt2 - pt1;

            Vector3 txtPt = pt1 + diffVector / 2;
            txtPt.Z += 0.5;

            return AddWireLabel(txtPt, wireTypeID);
        }

        private Text AddWireLabel(Vector3 pt1, int wireTypeID)
        {
            // Uses the default wire type's product unless another ID is given. The text gets a
            // wipeout so the cable line does not show through it.
            Product prod = prodMgr.GetDefaultWireType();
            if (wireTypeID != prodMgr.GetDefaultWireType().ID)
                prod = prodMgr.GetProduct(wireTypeID);
            if (prod != null)
            {
                Text txt = entMgr.CreateText(pt1, prod.Label, Color.Black, 0.125f, Drawing.Text.HAlign.Center, Drawing.Text.VAlign.Center);
                txt.HasWipeout = true;
                return txt;
            }
            return null;
        }

        /// <summary>
        /// Puts text centred below the symbol's Label attribute, 1.7 text heights lower. The
        /// attribute basepoint is added to the symbol basepoint, and a symbol without a Label
        /// attribute gets no text.
        /// </summary>
        private Text AddTextBelowLabel(ProductInsert symbol, string msg)
        {
            if (symbol.Attributes.ContainsKey("Label"))
            {
                BlockAttribute b = symbol.Attributes["Label"];
                return entMgr.CreateText(b.Basepoint - new Vector3(0, b.TextHeight * 1.7, 0) + symbol.Basepoint, msg, Color.Black, b.TextHeight, Drawing.Text.HAlign.Center, Drawing.Text.VAlign.Top);
            }

            return null;
        }
    }
}
