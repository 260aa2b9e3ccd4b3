/*
 * Colors products and connectable entities by the bridge whose connection tree holds them.
 * CreateBridgeLookup collects bridge nodes from every layout or symbol-group designer and walks
 * each bridge's subtree with RunWorker to map every node ID to its bridge. It then has the
 * project's BridgeColors assign colors and fills portColors for bridges that reach this drawing.
 * ModifyEntity reads those maps and marks unbridged default-wire items with OrphanedRun. Selecting
 * a bridge switches to highlight mode, where only that bridge keeps its color. While active, the
 * view rebuilds and redraws on each connection tree update.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace IXRARIX.BaseDesigner.ViewModifier
{
    using Project = IXRARIX.Project;
    public class WiringModifier : BaseViewModifier
    {
        /// <summary>
        /// Used only to reach the designer for a redraw after a tree update.
        /// </summary>
        private ViewManager viewManager;

        /// <summary>
        /// Bridge nodes in product-then-insert order; null until the first CreateBridgeLookup.
        /// </summary>
        private List<ConnectionNode> bridges;
        /// <summary>
        /// A non-null value means highlight mode. CreateBridgeLookup clears it when BridgeColors no
        /// longer holds its ID.
        /// </summary>
        private ConnectionNode selectedBridge;

        /// <summary>
        /// Captured once at construction for the product path of ModifyEntity; the connection path
        /// asks for the default wire type again on each call.
        /// </summary>
        private int defaultWireTypeID;

        /// <summary>
        /// All bridge IDs that have children used on this drawing
        /// </summary>
        private HashSet<int> bridgeIDsReferencedOnDrawing;

        /// <summary>
        /// Maps legend text to bridge node. GetLegend fills it so that GetSelectedNode can turn a
        /// chosen legend entry back into a node.
        /// </summary>
        private Dictionary<string, ConnectionNode> legendLookup;
        /// <summary>
        /// Maps bridge ID to drawn color. Only bridges in bridgeIDsReferencedOnDrawing get entries,
        /// including dimmed ones in highlight mode.
        /// </summary>
        private Dictionary<int, Color> portColors;
        /// <summary>
        /// Maps node ID to the ID of the bridge whose subtree holds the node; a bridge maps to
        /// itself.
        /// </summary>
        private Dictionary<int, int> parentNodeLookup;

        public Color OrphanedRun { get; set; } = Color.HotPink;

        public WiringModifier(BaseDesignerData designer, ViewManager viewMgr) : base(designer)
        {
            Active = false;
            viewManager = viewMgr;
            defaultWireTypeID = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID;
            Name = "nLight Network";
            view = Scenes.Connections;
        }

        public bool InHighlightMode => selectedBridge != null;

        /// <summary>
        /// Needs parentNodeLookup and portColors, which InitializeView builds. An item under a
        /// colored bridge takes that bridge's color. Otherwise highlight mode dims it, and normal
        /// mode draws products passing IsnLightEnabled and failing IsnLightAir in OrphanedRun.
        /// </summary>
        public override void ModifyEntity(ref Entity ent)
        {
            ProductInsert prod = ent as ProductInsert;
            if (prod != null)
            {
                ConnectionNode prodNode = Project.Project.Instance.Connections.FindProductNode(ent.ID, designer.ID,
                    defaultWireTypeID);

                if (prodNode != null && parentNodeLookup.ContainsKey(prodNode.ID) &&
                    portColors.ContainsKey(parentNodeLookup[prodNode.ID]))
                {
                    ent.Color = portColors[parentNodeLookup[prodNode.ID]];
                }
                else if (selectedBridge != null)
                {
                    ent.Color = Demphesized;
                }
                else
                {
                    Product prodType = Project.Project.Instance.ProductSchedule.GetProduct(prod.ProductID);
                    if (prodType != null && prodType.IsnLightEnabled() && !prodType.IsnLightAir())
                        ent.Color = OrphanedRun;
                    else
                        ent.Color = Demphesized;
                }
            }
            else
            {
                IConnectable node = ent as IConnectable;
                if (node != null)
                {
                    if (parentNodeLookup.ContainsKey(node.ConnectionID) && portColors.ContainsKey(parentNodeLookup[node.ConnectionID]))
                    {
                        ent.Color = portColors[parentNodeLookup[node.ConnectionID]];
                    }
                    else if (selectedBridge != null)
                    {
                        ent.Color = Demphesized;
                    }
                    else
                    {
                        // Outside highlight mode, an unbridged connection on the default wire type
                        // is flagged OrphanedRun; any other is dimmed.
                        var connection = Project.Project.Instance.Connections.FindConnectionByID(node.ConnectionID);
                        if (connection != null &&
                            connection.WireTypeID == Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID)
                            ent.Color = OrphanedRun;
                        else
                            ent.Color = Demphesized;
                    }
                }
                else
                {
                    // Entities that are neither products nor connectable are always dimmed.
                    ent.Color = Demphesized;
                }
            }
        }

        /// <summary>
        /// Sets a specific node (nLight bridge) to be highlighted
        /// </summary>
        public void SetHighlightedNode(ConnectionNode node)
        {
            // Passing null leaves highlight mode. The lookup is rebuilt at once so that portColors
            // reflect the choice.
            selectedBridge = node;
            CreateBridgeLookup();
        }

        #region Overrides BaseViewModifier

        public override void InitializeView()
        {
            base.InitializeView();
            colorGenerator.Reset();
            CreateBridgeLookup();

            // Removing before adding keeps a single subscription even if InitializeView runs
            // repeatedly.
            Project.Project.Instance.Connections.TreeUpdated -= Connections_TreeUpdated;
            Project.Project.Instance.Connections.TreeUpdated += Connections_TreeUpdated;
        }

        public override void Off(bool maintainFlags = false)
        {
            Project.Project.Instance.Connections.TreeUpdated -= Connections_TreeUpdated;

            base.Off();
        }

        #endregion

        private void Connections_TreeUpdated()
        {
            // A handler left on a designer that is not the active one unsubscribes itself instead
            // of rebuilding.
            if (Project.Project.Instance.ActiveDesigner != null && designer != null && designer.ID != Project.Project.Instance.ActiveDesigner.DesignerID)
            {
                Project.Project.Instance.Connections.TreeUpdated -= Connections_TreeUpdated;
                return;
            }
            CreateBridgeLookup();

            // Only products and wires are handed to the redraw.
            List<Entity> redrawEntities = new List<Entity>();
            redrawEntities.AddRange(designer.EntMgr.Products);
            redrawEntities.AddRange(designer.EntMgr.GetAllWires());

            if (viewManager != null && viewManager.Designer != null)
            {
                viewManager.Designer.RefreshDesigner(null, redrawEntities.ToArray(), null);
            }
        }

        /// <summary>
        /// Creates a node lookup
        /// </summary>
        private void CreateBridgeLookup()
        {
            bridges = new List<ConnectionNode>();

            Dictionary<int, List<ProductInsert>> bridgesByDesignerID = new Dictionary<int, List<ProductInsert>>();
            // Candidates come from every layout or symbol-group designer, not just this one, since
            // RunWorker follows a bridge's children onto any drawing.
            foreach (var designer in Project.Project.Instance.GetLayoutOrSymbolGroupInsertDesignerData())
            {
                bridgesByDesignerID[designer.ID] = designer.EntMgr.GetInsertsThatCanHaveMultipleChildren();
            }

            // products that support multiple children are bridges
            var productsSupportMultipleChildren = Project.Project.Instance.ProductSchedule.GetProductsSupportMultipleChildren();
            if (productsSupportMultipleChildren != null)
            {
                // Sorting products, then inserts, fixes the bridge order and therefore the order
                // of legend entries.
                productsSupportMultipleChildren.Sort();
                foreach (int designerID in bridgesByDesignerID.Keys)
                {
                    foreach (Product prod in productsSupportMultipleChildren)
                    {
                        List<ProductInsert> products = bridgesByDesignerID[designerID].Where(x => x.ProductID == prod.ID).ToList();
                        if (products != null)
                        {
                            products.Sort();
                            foreach (ProductInsert insert in products)
                            {
                                ConnectionNode node = Project.Project.Instance.Connections.FindProductConnection(insert.ID, designerID);
                                if (node != null)
                                    bridges.Add(node);
                            }
                        }
                    }
                }
            }

            bridgeIDsReferencedOnDrawing = new HashSet<int>();
            parentNodeLookup = new Dictionary<int, int>();
            foreach (var bridge in bridges)
            {
                // Each bridge starts its own walk with itself as parent.
                this.RunWorker(bridge, bridge.ID);
            }

            // Bridges ordered by how many nodes they own, then by ID, go to PopulateColors. For
            // example, bridge 7 owning 3 nodes and bridge 4 owning 5 give [7, 4].
            int[] sortedBridges =
                parentNodeLookup.GroupBy(x => x.Value)
                .OrderBy(x => x.Count())
                .ThenBy(x => x.Key)
                .Select(x => x.Key)
                .ToArray();
            Project.Project.Instance.Connections.BridgeColors.PopulateColors(sortedBridges);

            portColors = new Dictionary<int, Color>();
            // A selected bridge that no longer has a color entry ends highlight mode.
            if (selectedBridge != null && !Project.Project.Instance.Connections.BridgeColors.ContainsKey(selectedBridge.ID))
                selectedBridge = null;

            if (selectedBridge != null)
            {
                Color selectedBridgeColor = Project.Project.Instance.Connections.BridgeColors.GetOrAddColor(selectedBridge.ID);
                // Only bridges reaching this drawing get entries; in highlight mode all but the
                // selected one get Demphesized.
                foreach (int id in bridgeIDsReferencedOnDrawing)
                {
                    if (id == selectedBridge.ID)
                        portColors[id] = selectedBridgeColor;
                    else
                        portColors[id] = Demphesized;
                }
            }
            else
            {
                foreach (var id in bridgeIDsReferencedOnDrawing)
                {
                    portColors[id] = Project.Project.Instance.Connections.BridgeColors.GetOrAddColor(id);
                }
            }
        }

        /// <summary>
        /// A depth-first walk that stops at any other bridge, so a nested bridge keeps its own
        /// subtree. Every visited node maps to parentNodeID, and a node on this drawing marks that
        /// bridge as referenced.
        /// </summary>
        private void RunWorker(ConnectionNode node, int parentNodeID)
        {
            if (bridges.Any(x => x.ID == node.ID) && node.ID != parentNodeID)
                return;
            parentNodeLookup[node.ID] = parentNodeID;
            if (node.DrawingID == designer.ID)
                bridgeIDsReferencedOnDrawing.Add(parentNodeID);
            foreach (var child in node.Children)
            {
                RunWorker(child, parentNodeID);
            }
        }

        public override Dictionary<string, Color> GetLegend()
        {
            CreateBridgeLookup();

            Dictionary<string, Color> retVal = new Dictionary<string, Color>();
            legendLookup = new Dictionary<string, ConnectionNode>();

            // "Not Networked" is always first and matches the OrphanedRun-or-dimmed choice
            // ModifyEntity makes.
            retVal["Not Networked"] = InHighlightMode ? Demphesized : OrphanedRun;

            foreach (var bridge in bridges)
            {
                // Bridges that do not reach this drawing, or whose product is missing from the
                // schedule, are left out.
                if (portColors.ContainsKey(bridge.ID))
                {
                    var scheduleProduct = Project.Project.Instance.ProductSchedule.GetProduct(bridge.Product.ProductID);
                    if (scheduleProduct == null)
                    {
                        continue;
                    }
                    // The key is the catalog, plus the insert name in brackets, plus "#ID" on a
                    // clash. Two unnamed bridges with the same catalog and IDs 5 and 12 give
                    // "catalog" and "catalog #12".
                    string key = scheduleProduct.Catalog;
                    if (!string.IsNullOrEmpty(bridge.Product.Name))
                        key = $"{key} [{bridge.Product.Name}]";
                    if (retVal.ContainsKey(key)) // make sure unique key
                        key = $"{key} #{bridge.ID}";
                    legendLookup[key] = bridge;
                    if (selectedBridge == null)
                    {
                        retVal[key] = portColors[bridge.ID];
                    }
                    else if (selectedBridge.ID == bridge.ID)
                    {
                        retVal[key] = portColors[bridge.ID];
                    }
                    else
                        retVal[key] = Demphesized;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Gets a selected node by its name (from the legend)
        /// </summary>
        public ConnectionNode GetSelectedNode(string nodeName)
        {
            // Returns null before GetLegend has run, or for a name that is not a bridge entry,
            // such as "Not Networked".
            if (legendLookup != null && legendLookup.ContainsKey(nodeName))
                return legendLookup[nodeName];
            return null;
        }

        /// <summary>
        /// Builds the lookup on the first call. Even with no bridges found, it reports useful if
        /// any layout or symbol-group designer has an insert that can have multiple children.
        /// </summary>
        public override bool Useful()
        {
            if (bridges == null)
                CreateBridgeLookup();

            if (bridges != null && bridges.Count > 0)
                return true;

            var sources = Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData();
            foreach (var designer in sources)
            {
                List<ProductInsert> wirable = designer.EntMgr.GetInsertsThatCanHaveMultipleChildren();
                if (wirable != null && wirable.Count() > 0)
                    return true;
            }
            return false;
        }    
    }
}
