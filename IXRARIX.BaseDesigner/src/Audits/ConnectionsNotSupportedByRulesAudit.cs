/*
 * Flags product inserts whose connections exceed, or fall outside, the wire connection rules of
 * their product. PerformAudit first builds two lookups from the project's product schedule:
 * product ID to ConnectivityProperties, and wire-type product ID to the one ConnectionWire kind
 * taken from that wire's own rules. It then walks every product insert in each layout or
 * group-symbol drawing and checks each of the insert's connection nodes against these lookups.
 * Offending inserts go into one shared AuditMessage per drawing, which is created on the first
 * offence.
 */
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using static IXRARIX.BaseDesigner.Products.WireConnectionRule;
using IXRARIX.Project;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    public class ConnectionsNotSupportedByRulesAudit : Audits.Audit
    {
        public ConnectionsNotSupportedByRulesAudit()
        {
            DisplayName = "Connections Not Supported By Rules Audit";
            Description = "Check for any connections that are not supported by the product connection rules.";
            canIgnore = false;
            requiresConnections = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            // Keyed by schedule product ID (ProductInsert.ProductID), not by insert ID. Products
            // without ConnectivityProperties get no entry, and their inserts are skipped below.
            Dictionary<int, ConnectivityProperties> productConnectionRules = new Dictionary<int, ConnectivityProperties>();
            foreach (Product product in IXRARIX.Project.Project.Instance.ProductSchedule.Items)
            {
                ConnectivityProperties conProps = product.GetProperty<ConnectivityProperties>();
                if (conProps != null)
                {
                    productConnectionRules[product.ID] = conProps;
                }
            }

            // Each wire type resolves to the key of the first entry of its WireConnectionRules, in
            // enumeration order. Wires with null or empty rules get no entry, so connection nodes
            // on those wires are ignored by the checks below.
            Dictionary<int, ConnectionWire> wireIdToWireConnectionTypeMap = new Dictionary<int, ConnectionWire>();
            foreach (Product product in IXRARIX.Project.Project.Instance.ProductSchedule.GetAllWireTypes())
            {
                ConnectivityProperties conProps = product.GetProperty<ConnectivityProperties>();
                if (conProps != null && conProps.WireConnectionRules != null && conProps.WireConnectionRules.Count > 0)
                {
                    wireIdToWireConnectionTypeMap[product.ID] = conProps.WireConnectionRules.FirstOrDefault().Key;
                }
            }

            foreach (BaseDesignerData drawingData in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
            {
                // Reset for each drawing, so a drawing gets at most one message, and that message
                // lists every offending insert on it.
                AuditMessage connectionRuleErrorMessage = null;
                foreach (Drawing.ProductInsert product in drawingData.EntMgr.GetAllProducts())
                {
                    // Looked up by insert ID and drawing ID, so these are the nodes of this one
                    // placement only.
                    List<ConnectionNode> allConnectionNodesForProduct = IXRARIX.Project.Project.Instance.Connections.FindAllProductConnections(product.ID, drawingData.ID);
                    if (allConnectionNodesForProduct != null && allConnectionNodesForProduct.Count > 0
                        && productConnectionRules.ContainsKey(product.ProductID))
                    {
                        // Running total of links on Generic wires. It is set to -1 once the insert
                        // has been flagged, so the Generic check after the loop is skipped and the
                        // insert is added only once.
                        int numConnections = 0;
                        foreach (ConnectionNode conNode in allConnectionNodesForProduct)
                        {
                            if (wireIdToWireConnectionTypeMap.ContainsKey(conNode.WireTypeID))
                            {
                                ConnectionWire wireType = wireIdToWireConnectionTypeMap[conNode.WireTypeID];

                                // Generic links are summed across all of the insert's nodes and
                                // judged together after the loop; every other wire kind is judged
                                // node by node.
                                if (wireType == ConnectionWire.Generic)
                                {
                                    numConnections += conNode.Parent != null ? 1 : 0; // This looks goofy BUT this node is the CONNECTION not the devices.
                                    numConnections += conNode.Children.Count;
                                }
                                else
                                {
                                    // The insert's own rules must list this wire kind; if they
                                    // don't, the else branch flags the insert at once.
                                    if (productConnectionRules[product.ProductID].WireConnectionRules != null && productConnectionRules[product.ProductID].WireConnectionRules.ContainsKey(wireIdToWireConnectionTypeMap[conNode.WireTypeID]))
                                    {
                                        // A node's link count is its parent (if any) plus its
                                        // children, and the limit is the number of rule entries
                                        // for this wire kind plus one. Example: two entries allow
                                        // three links, so a node with a parent and three children
                                        // (4) is flagged, while one with a parent and two children
                                        // (3) passes.
                                        if (((conNode.Parent != null ? 1 : 0) + conNode.Children.Count) > productConnectionRules[product.ProductID].WireConnectionRules[wireIdToWireConnectionTypeMap[conNode.WireTypeID]].Count + 1)
                                        {
                                            // The message object is already in Messages, so
                                            // products added later to its Entities on this drawing
                                            // appear in that same message.
                                            if (connectionRuleErrorMessage == null)
                                            {
                                                connectionRuleErrorMessage = new AuditMessage(this, AuditMgr.IDs.GetNewID(), $"Connection Rules do not allow the connections these devices have.\r\nNeed to update rules or delete connections.", drawingData.ID, new List<Drawing.Entity>());
                                                connectionRuleErrorMessage.Description = "Has connections not supported by Rules";
                                                Messages.Add(connectionRuleErrorMessage);
                                            }
                                            connectionRuleErrorMessage.Entities.Add(product);
                                            numConnections = -1; // Flag this as a bad set already.
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (connectionRuleErrorMessage == null)
                                        {
                                            connectionRuleErrorMessage = new AuditMessage(this, AuditMgr.IDs.GetNewID(), $"Connection Rules do not allow the connections these devices have.\r\nNeed to update rules or delete connections.", drawingData.ID, new List<Drawing.Entity>());
                                            connectionRuleErrorMessage.Description = "Has connections not supported by Rules";
                                            Messages.Add(connectionRuleErrorMessage);
                                        }
                                        connectionRuleErrorMessage.Entities.Add(product);
                                        numConnections = -1; // Flag this as a bad set already.
                                        break;
                                    }
                                }
                            }
                        }

                        // Zero means the insert has no Generic links, so there is nothing to
                        // check; -1 means it was already flagged.
                        if (numConnections > 0)
                        {
                            // The same plus-one limit, applied to the combined Generic total.
                            // Example: one Generic rule entry allows two links, so Generic nodes
                            // contributing 1 and 2 links (3 in total) are flagged.
                            if (productConnectionRules[product.ProductID].WireConnectionRules != null && productConnectionRules[product.ProductID].WireConnectionRules.ContainsKey(ConnectionWire.Generic))
                            {
                                if (numConnections > productConnectionRules[product.ProductID].WireConnectionRules[ConnectionWire.Generic].Count + 1)
                                {
                                    if (connectionRuleErrorMessage == null)
                                    {
                                        connectionRuleErrorMessage = new AuditMessage(this, AuditMgr.IDs.GetNewID(), $"Connection Rules do not allow the connections these devices have.\r\nNeed to update rules or delete connections.", drawingData.ID, new List<Drawing.Entity>());
                                        connectionRuleErrorMessage.Description = "Has connections not supported by Rules";
                                        Messages.Add(connectionRuleErrorMessage);
                                    }
                                    connectionRuleErrorMessage.Entities.Add(product);
                                }
                            }
                            else
                            {
                                // The insert has Generic links but its rules have no Generic
                                // entry, so any number of them is flagged.
                                if (connectionRuleErrorMessage == null)
                                {
                                    connectionRuleErrorMessage = new AuditMessage(this, AuditMgr.IDs.GetNewID(), $"Connection Rules do not allow the connections these devices have.\r\nNeed to update rules or delete connections.", drawingData.ID, new List<Drawing.Entity>());
                                    connectionRuleErrorMessage.Description = "Has connections not supported by Rules";
                                    Messages.Add(connectionRuleErrorMessage);
                                }
                                connectionRuleErrorMessage.Entities.Add(product);
                            }
                        }
                    }
                }
            }
        }
    }
}
