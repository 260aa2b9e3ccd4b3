/*
 * Finds network-level devices lying more than nine deep in an nLight tree and reports them grouped
 * by drawing. For each ConnectionTree entry on the default nLight wire type, walkBridgeTree
 * collects every node past the limit into beyondLimit. Those nodes are then sorted by drawing ID,
 * and one message per drawing lists them, with quick fixes built from the first node on that
 * drawing.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.Audits
{
    public class NlightBridgeDepthAudit : Audit
    {

        public NlightBridgeDepthAudit()
        {
            DisplayName = "nLight Bridge Depth Audit";
            Description = "Check for bridges that are nested more than 9 deep in the network tree.";
            canIgnore = false;
            requiresConnections = true;
            requiresNlight = true;
            requiresNetworkDevices = true;
            
        }

       
        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            
            
            foreach (ConnectionNode node in AuditMgr.ConnectionMgr.ConnectionTree)
            {
                // A fresh list is used for each entry, so each tree is grouped and reported on its
                // own. Two trees on the same drawing give two messages.
                List<ConnectionNode> beyondLimit = new List<ConnectionNode>();
                if (node.WireTypeID == IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID)
                {
                    walkBridgeTree(0, node, beyondLimit);
                    if (beyondLimit.Count > 0)
                    {
                        IOrderedEnumerable<Information.ConnectionNode> beyondSorted = beyondLimit.OrderBy(x => x.DrawingID);
                        int currentDrawingID = -1;
                        AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Bridge Depth Limit", -1, new List<Entity>());
                        // Sorting puts a drawing's nodes next to each other, so a new message
                        // opens each time the drawing ID changes. Example: nodes on drawings 3, 3
                        // and 5 give one message with two entities for drawing 3 and one message
                        // with one entity for drawing 5.
                        foreach (ConnectionNode n in beyondSorted)
                        {
                            //if a new drawing, create a new message
                            if (currentDrawingID != n.DrawingID)
                            {
                                currentDrawingID = n.DrawingID;
                                //create a message object
                                msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Bridge Depth Limit", n.DrawingID, new List<Entity>());
                                msg.Description = "More than 9 bridges deep";
                                // Quick fixes come only from the first node of each drawing group.
                                // Later nodes in the same group only add entities.
                                AddQuickFix(msg, n);
                                Messages.Add(msg);
                            }
                            if (msg != null && n.Product != null)
                            {
                                msg.Entities.Add(n.Product);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// currentCount is the number of network-level products on the path down to and including
        /// node. Recursion stops at a node with no product or with a product that is not
        /// network-level, so only unbroken runs of such products are counted. Example: a chain of
        /// 12 gives counts 1 to 12, and the nodes at counts 10, 11 and 12 are added.
        /// </summary>
        private void walkBridgeTree(int currentCount, ConnectionNode node, List<ConnectionNode> beyondLimit)
        {
            if (node.Product != null)
            {
                Product prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                if(prod != null && prod.IsNetworkLevel())
                {
                    currentCount++;
                    if (currentCount > 9)
                    {
                        beyondLimit.Add(node);
                    }
                
                    foreach (ConnectionNode child in node.Children)
                    {
                        walkBridgeTree(currentCount, child, beyondLimit);
                    }
                }
                

                
            }
        }

        private void AddQuickFix(AuditMessage msg, ConnectionNode node)
        {
            AuditQuickFix.AddEraseConnectionFixForNode(msg, node, node.Product, node.DrawingID);
            // Besides erasing this node's connection, offers the NetworkAll action on the whole
            // project.
            msg.AuditQuickFixes.Add(new AuditQuickFix("Auto-network project", msg, "NetworkAll"));
        }
    }
}
