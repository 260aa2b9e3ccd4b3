/*
 * Flags Ethernet chains that hold more than 20 nECY gateways in a row. PerformAudit looks up the
 * Ethernet wire type and starts a recursive walk from each ConnectionTree entry on that wire type.
 * The walk counts gateways down each path, resets the count at LAN clouds, and reports against the
 * first gateway it met. If the wire type, connection manager or tree is missing, nothing is
 * checked.
 */
using System;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.Audits
{
    public class NecyDaisyChainLimitAudit : Audit
    {
        public NecyDaisyChainLimitAudit()
        {
            DisplayName = "nECY Daisy Chain Limit Audit";
            Description = "Check that the number of nECYs daisy chained together does not exceed 20.";
            canIgnore = false;
            requiresConnections = true;
            requiresNlight = true;
            requiresNetworkDevices = true;
            
        }

        

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            Product ETHwiretype = IXRARIX.Project.Project.Instance.ProductSchedule.GetEthernetWireType(true);
            if (ETHwiretype == null || AuditMgr.ConnectionMgr == null || AuditMgr.ConnectionMgr.ConnectionTree == null)
            {
                return;
            }
            foreach (ConnectionNode node in AuditMgr.ConnectionMgr.ConnectionTree)
            {

                if (node.WireTypeID == ETHwiretype.ID)
                {
                    // Each walk starts with a zero count and no first nECY. Its result is ignored,
                    // so a report from one entry does not stop the others.
                    NecyDaisyChainWalk(AuditMgr, node, 0, null, node.DrawingID);
                }
            }
        }

        /// <summary>
        /// Returns true once a message is added, which unwinds the whole recursion, so each
        /// starting entry yields at most one message. count is passed by value, so each branch
        /// counts only the gateways on its own path from the start, and sibling branches do not add
        /// up.
        /// </summary>
        private bool NecyDaisyChainWalk(AuditManager AuditMgr, ConnectionNode node, int count, ProductInsert firstNECY, int firstNECYDrawID)
        {
            int DrawID = firstNECYDrawID;
            ProductInsert firstNECY1 = firstNECY;
            if (node != null && node.Product != null)
            {
                Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                if (p != null)
                {

                    // A LAN cloud resets the count to zero but keeps firstNECY1, so a later
                    // message still points at the first gateway seen on the path.
                    if (p.IsLANCloud())
                    {
                        count = 0;
                    }
                    else if (p.IsGateway())//it's a gateway!
                    {
                        count++;
                        if (firstNECY1 == null)
                        {
                            firstNECY1 = node.Product;
                            DrawID = node.DrawingID;
                        }
                        else if (count >= 21)
                        {
                            // Example: gateways g1 to g21 in a row give counts 1 to 21. g1 is
                            // recorded as the first nECY, and at g21 the count reaches 21, so the
                            // error is raised against g1 on g1's drawing.
                            AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Cannot have over 20 nECYs connected together with ethernet", DrawID, new List<Entity>() { (Entity)firstNECY1 });
                            msg.Type = AuditMessage.MessageType.Error;
                            msg.Description = string.Format("Over 20 nECYs daisy-chained");
                            Messages.Add(msg);
                            return true;
                        }
                    }
                    // Children are visited only when the product was found in the schedule, so a
                    // node with no product or an unknown product ends that path.
                    if (node.HasChildren)
                    {
                        foreach (ConnectionNode child in node.Children)
                        {
                            if (NecyDaisyChainWalk(AuditMgr, child, count, firstNECY1, DrawID))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
