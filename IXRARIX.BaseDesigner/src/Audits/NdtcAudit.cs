/*
 * Checks nDTC controls, and ARP controls with DTC in their catalog, for device limits, links to
 * network devices and a PS 150 power supply. GetNDTCAuditNodes sorts each insert's connection
 * nodes into three lists: nDTC nodes on the default (CAT5) wire, ARP DTC nodes on that wire, and
 * low-voltage nodes of nDTCs whose catalog contains "npws". PerformAudit then walks the CAT5 trees
 * up and down from each node to count devices and spot network-level products. It also walks the
 * low-voltage trees to find a PS 150, and adds one error message per failing node.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    public class NdtcAudit : Audits.Audit
    {
        public NdtcAudit()
        {
            DisplayName = "nDTC Audits";
            Description = "Check that nDTCs have a power supply, aren't networked, and don't have too many connected devicecs.";
            canIgnore = false;
            requiresConnections = true;
            requiresNlight = true;
            requiresNDTC = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            // CAT5WireType is the default wire type fetched with true. Its ID and the LV wire's ID
            // are the only wire types that node gathering keeps.
            Product CAT5WireType = IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
            Product LVWireType = IXRARIX.Project.Project.Instance.ProductSchedule.GetLVWireType();
            List<ConnectionNode> ndtcCat5Nodes = new List<ConnectionNode>();
            List<ConnectionNode> arpNodes = new List<ConnectionNode>();
            List<ConnectionNode> ndtcLVNodes = new List<ConnectionNode>();
            // The three lists start empty and are filled in place. If no control product
            // qualifies, they stay empty and nothing below runs.
            GetNDTCAuditNodes(AuditMgr, ref ndtcCat5Nodes, ref arpNodes, ref ndtcLVNodes, CAT5WireType.ID, LVWireType.ID);

            // The low-voltage check further down also sits inside this block, so it runs only when
            // at least one CAT5 or ARP node was gathered.
            if (ndtcCat5Nodes.Count > 0 || arpNodes.Count > 0)
            {
                // nDTC Device Limit & Non-Network Audit
                foreach (ConnectionNode childNode in ndtcCat5Nodes)
                {
                    int numDevices = 0;
                    bool hasBadNetwork = false;
                    // Two walks start from the same node: going down covers its whole subtree, and
                    // going up covers only its chain of parents. Neither walk counts the starting
                    // node, because each call starts with startingNode true.
                    NDTCAuditCAT5Walk(childNode, true, ref hasBadNetwork, ref numDevices);
                    NDTCAuditCAT5Walk(childNode, false, ref hasBadNetwork, ref numDevices);

                    // Exactly 127 passes. The count is in NetworkSize units, not simply nodes.
                    if (numDevices > 127)
                    {
                        AuditMessage message = new AuditMessage(this, AuditMgr.IDs.GetNewID(), $"nDTC devices cannot handle over 127 digital devices", childNode.DrawingID, new List<Entity>() { childNode.Product });
                        message.Type = AuditMessage.MessageType.Error;
                        message.Description = $"nDTC has over 127 devices";
                        Messages.Add(message);
                    }
                    if (hasBadNetwork)
                    {
                        AuditMessage message = new AuditMessage(this, AuditMgr.IDs.GetNewID(), $"nDTC devices cannot be connected to network devices like nBRG/nECY", childNode.DrawingID, new List<Entity>() { childNode.Product });
                        message.Type = AuditMessage.MessageType.Error;
                        message.Description = $"nDTC connected to network device";
                        // The erase fix targets this node together with its own product.
                        AuditQuickFix.AddEraseConnectionFixForNode(message, childNode, childNode.Product, childNode.DrawingID);
                        Messages.Add(message);
                    }
                }
                // ARP DTC nodes get the same walk but only the network-device check; their device
                // count is not limited here.
                foreach (ConnectionNode childNode in arpNodes)
                {
                    int numDevices = 0;
                    bool hasBadNetwork = false;
                    NDTCAuditCAT5Walk(childNode, true, ref hasBadNetwork, ref numDevices);
                    NDTCAuditCAT5Walk(childNode, false, ref hasBadNetwork, ref numDevices);

                    if (hasBadNetwork)
                    {
                        AuditMessage message = new AuditMessage(this, AuditMgr.IDs.GetNewID(), $"ARPs with DTC option cannot be connected to network devices like nBRG/nECY", childNode.DrawingID, new List<Entity>() { childNode.Product });
                        message.Type = AuditMessage.MessageType.Error;
                        message.Description = $"ARP DTC connected to network device";
                        AuditQuickFix.AddEraseConnectionFixForNode(message, childNode, childNode.Product, childNode.DrawingID);
                        Messages.Add(message);
                    }
                }

                foreach (ConnectionNode lvNode in ndtcLVNodes)
                {
                    // A PS 150 may be either below the node or on its parent chain. The message is
                    // raised only if neither walk finds one.
                    if (!NDTCAuditFindPowerSupply(lvNode, true) && !NDTCAuditFindPowerSupply(lvNode, false))
                    {
                        AuditMessage message = new AuditMessage(this, AuditMgr.IDs.GetNewID(), $"nDTC needs to be connected to a PS 150 power supply via low voltage wire", lvNode.DrawingID, new List<Entity>() { lvNode.Product });
                        message.Type = AuditMessage.MessageType.Error;
                        message.Description = $"nDTC needs PS 150";
                        AddBusPowerQuickFix(message);
                        Messages.Add(message);
                    }
                }
            }
        }

        private void AddBusPowerQuickFix(AuditMessage msg)
        {
            // A fix that links to an existing supply is always offered; the second fix places a
            // new one.
            msg.AuditQuickFixes.Add(new AuditQuickFix("Connect to existing Power Supply", msg, "SmartConnect"));
            Product ps150Product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProductByCatalog("ps 150", false);
            // When the schedule has no product for "ps 150", the place command gets the catalog
            // text as its argument. Otherwise it gets the Product, labelled by its Catalog or, if
            // that is empty, by its Label.
            if (ps150Product == null)
            {
                AuditQuickFix fix = new AuditQuickFix("Place PS 150 (Power Supply)", msg, "PlaceOrient");
                fix.OptionalArgs = "PS 150";
                msg.AuditQuickFixes.Add(fix);
            }
            else
            {
                AuditQuickFix fix = new AuditQuickFix($"Place {(string.IsNullOrEmpty(ps150Product.Catalog) ? ps150Product.Label : ps150Product.Catalog)}", msg, "PlaceOrient");
                fix.OptionalArgs = ps150Product;
                msg.AuditQuickFixes.Add(fix);
            }
        }

        // Gets the connection nodes on CAT5 wire for nDTCs and ARPs with DTC unit dials, and on low voltage wire for nDTC power supplies.
        private void GetNDTCAuditNodes(AuditManager AuditMgr, ref List<ConnectionNode> ndtcCat5Nodes, ref List<ConnectionNode> arpNodes, ref List<ConnectionNode> ndtcLVNodes, int cat5WireID, int lvWireID)
        {
            HashSet<int> ndtcIDs = new HashSet<int>();
            HashSet<int> arpDtcIDs = new HashSet<int>();
            // Only Control products are considered. An nDTC goes into ndtcIDs even if its catalog
            // would also pass the ARP test.
            foreach (Product prod in IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule(Information.Product.ObjectType.Control))
            {
                if (prod.IsNDTC())
                {
                    ndtcIDs.Add(prod.ID);
                }
                else if (prod.Catalog != null)
                {
                    string catalog = prod.Catalog.ToLower();
                    // Case-insensitive match. Example: a catalog of "ARP-DTC" lowercases to
                    // "arp-dtc", which starts with "arp" and contains "dtc", so it is taken;
                    // "DTC-ARP" is not.
                    if (catalog.StartsWith("arp") && catalog.Contains("dtc"))
                    {
                        arpDtcIDs.Add(prod.ID);
                    }
                }
            }
            // There is nothing to gather when neither kind is in the schedule.
            if (ndtcIDs.Count <= 0 && arpDtcIDs.Count <= 0)
            {
                return;
            }

            foreach (BaseDesignerData drawingData in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
            {
                foreach (int ID in ndtcIDs)
                {
                    ProductInsert[] products = drawingData.EntMgr.GetProductsByProductID(ID);
                    bool isNDTCPS = false;
                    Product prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(ID);
                    if (prod != null && prod.Catalog != null)
                    {
                        // Only nDTCs whose catalog contains "npws", ignoring case, have
                        // low-voltage nodes gathered and a power supply required.
                        isNDTCPS = prod.Catalog.ToLowerInvariant().Contains("npws");
                    }
                    if (products != null && products.Length != 0)
                    {
                        foreach (ProductInsert pi in products)
                        {
                            bool ndtcPSHasPSNode = false;
                            // Nodes come from AuditMgr.DrawingProductLookup, keyed by drawing ID
                            // and then insert ID. An insert missing from it has no nodes; if it is
                            // an "npws" nDTC, it is reported below.
                            if (AuditMgr.DrawingProductLookup.ContainsKey(drawingData.ID) && AuditMgr.DrawingProductLookup[drawingData.ID].ContainsKey(pi.ID))
                            {
                                foreach (ConnectionNode node in AuditMgr.DrawingProductLookup[drawingData.ID][pi.ID])
                                {
                                    // Nodes on any other wire, and low-voltage nodes of nDTCs
                                    // without "npws", are left out.
                                    if (node.WireTypeID == cat5WireID)
                                    {
                                        ndtcCat5Nodes.Add(node);
                                    }
                                    else if (node.WireTypeID == lvWireID && isNDTCPS)
                                    {
                                        ndtcLVNodes.Add(node);
                                        ndtcPSHasPSNode = true;
                                    }
                                }
                            }
                            // An "npws" nDTC with no low-voltage node at all can't be walked for a
                            // supply, so it is reported here instead.
                            if (!ndtcPSHasPSNode && isNDTCPS)
                            {
                                AuditMessage message = new AuditMessage(this, AuditMgr.IDs.GetNewID(), $"nDTC needs to be connected to a PS 150 power supply via low voltage wire", drawingData.ID, new List<Entity>() { pi });
                                message.Type = AuditMessage.MessageType.Error;
                                message.Description = $"nDTC needs PS 150";
                                // This message goes straight to AuditMgr.AddToGroups rather than
                                // into Messages, and it carries no quick fix.
                                AuditMgr.AddToGroups(IXRARIX.Project.Project.Instance.GetDrawingData(drawingData.ID), new List<AuditMessage>() { message });
                            }
                        }
                    }
                }

                foreach (int ID in arpDtcIDs)
                {
                    ProductInsert[] products = drawingData.EntMgr.GetProductsByProductID(ID);
                    if (products != null && products.Length != 0)
                    {
                        foreach (ProductInsert pi in products)
                        {
                            if (AuditMgr.DrawingProductLookup.ContainsKey(drawingData.ID) && AuditMgr.DrawingProductLookup[drawingData.ID].ContainsKey(pi.ID))
                            {
                                foreach (ConnectionNode node in AuditMgr.DrawingProductLookup[drawingData.ID][pi.ID])
                                {
                                    // Only the CAT5 nodes of ARP DTC inserts are kept; these
                                    // inserts are not checked for power.
                                    if (node.WireTypeID == cat5WireID)
                                    {
                                        arpNodes.Add(node);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //Walks node children/parents down to find if any can be linked to a PS 150.
        private bool NDTCAuditFindPowerSupply(ConnectionNode node, bool goingDown)
        {
            // A node with no product, or whose product is missing from the schedule, ends that
            // branch, so a PS 150 beyond it is not found. Unlike the CAT5 walk, the starting node
            // itself can match.
            if (node != null && node.Product != null)
            {
                Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                if (product != null)
                {
                    // The catalog must start with "ps 150", ignoring case, so "PS 150" matches and
                    // "XPS 150" does not.
                    if (product.Catalog != null && product.Catalog.ToLowerInvariant().StartsWith("ps 150"))
                    {
                        return true;
                    }
                    // Going down searches every child subtree and returns on the first hit; going
                    // up follows only the parent chain.
                    if (goingDown)
                    {
                        if (node.HasChildren)
                        {
                            foreach (ConnectionNode child in node.Children)
                            {
                                if (NDTCAuditFindPowerSupply(child, goingDown))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    else if (node.Parent != null && NDTCAuditFindPowerSupply(node.Parent, goingDown))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //Walks node children/parents down so devices can be counted and numbers of devices / if devices are network devices for ndtcs/arps with dtc unit dials.
        private void NDTCAuditCAT5Walk(ConnectionNode node, bool goingDown, ref bool hasNetwork, ref int deviceCount, bool startingNode = true)
        {
            if (node != null)
            {
                // The starting node is skipped, so the nDTC or ARP itself is not counted. A node
                // with no product, or one missing from the schedule, adds nothing, but the walk
                // still continues past it.
                if (!startingNode && node.Product != null)
                {
                    Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                    if (product != null)
                    {
                        ConnectivityProperties conProps = product.GetProperty<ConnectivityProperties>();
                        if (conProps != null)
                        {
                            if (conProps.IsNetworkLevel)
                            {
                                hasNetwork = true;
                            }

                            // A product with connectivity properties adds its NetworkSize instead
                            // of 1. Example: a downward walk that reaches three plain devices and
                            // one product with NetworkSize 4 gives 3 + 4 = 7.
                            deviceCount += conProps.NetworkSize;
                        }
                        else
                        {
                            deviceCount += 1; // This product has no connectivity properties, its just a normal device count it..
                        }
                    }
                }
                // Recursive calls pass startingNode false, so only the top call skips its own
                // node.
                if (goingDown)
                {
                    if (node.HasChildren)
                    {
                        foreach (ConnectionNode child in node.Children)
                        {
                            NDTCAuditCAT5Walk(child, goingDown, ref hasNetwork, ref deviceCount, false);
                        }
                    }
                }
                else if (node.Parent != null)
                {
                    NDTCAuditCAT5Walk(node.Parent, goingDown, ref hasNetwork, ref deviceCount, false);
                }
            }
        }
    }
}
