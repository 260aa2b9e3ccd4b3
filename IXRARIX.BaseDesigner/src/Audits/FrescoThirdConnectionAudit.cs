/*
 * Flags a Fresco node that has a parent plus exactly two children when the number of network-level
 * products among those three links is not exactly one. Each failing node in AuditMgr.fcsnodes gets
 * its own error message, with an erase fix for each of its links.
 */
using System;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.Audits
{
    public class FrescoThirdConnectionAudit : Audits.Audit
    {
        public FrescoThirdConnectionAudit()
        {
            DisplayName = "Fresco Third Connection Audit";
            Description = "Check that Frescos do not have 3 connections unless one of them is to a network.";
            canIgnore = false;
            requiresConnections = true;
            requiresFresco = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            // Fresco With 2 Connctions AND 1 Parent ie CAT5 from a PS maybe
            if (AuditMgr.fcsnodes.Count > 0)
            {
                foreach (ConnectionNode fcsNode in AuditMgr.fcsnodes)
                {
                    // Only this shape is checked: exactly three links, with a parent that holds a
                    // product. Nodes with any other link count are not reported.
                    if (fcsNode.Children.Count == 2 && fcsNode.Parent != null && fcsNode.Parent.Product != null)
                    {
                        int numNetworks = 0;
                        foreach (ConnectionNode childNode in fcsNode.Children)
                        {
                            // A child without a product can't be looked up, so it counts as a
                            // non-network link.
                            if (childNode.Product == null)
                            {
                                continue;
                            }
                            // Node products are inserts, so network level is decided on the
                            // schedule product found through ProductID. A product missing from the
                            // schedule counts as non-network.
                            Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(childNode.Product.ProductID);
                            if (product != null && product.IsNetworkLevel())
                            {
                                numNetworks += 1;
                            }
                        }
                        Product parentProduct = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(fcsNode.Parent.Product.ProductID);
                        if (parentProduct != null && parentProduct.IsNetworkLevel())
                        {
                            numNetworks += 1;
                        }
                        // Exactly one network passes. Example: a network parent and two plain
                        // devices give 1 and pass. A plain parent with plain children gives 0, and
                        // two network children give 2; both are flagged.
                        if (numNetworks != 1)
                        {
                            AuditMessage message = new AuditMessage(this, AuditMgr.IDs.GetNewID(), $"FCS has too many Connections", fcsNode.DrawingID, new List<Entity>() { fcsNode.Product });
                            message.Type = AuditMessage.MessageType.Error;
                            message.Description = $"FCS can only have 3 connections if 1 is network";
                            AddQuickFix(message, fcsNode);
                            Messages.Add(message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Offers one erase fix per link, parent first and then each child with a product, so the
        /// user picks which connection to drop.
        /// </summary>
        private void AddQuickFix(AuditMessage msg, ConnectionNode node)
        {
            if (node.Parent != null)
            {
                // The parent link is addressed through this node paired with the parent's product.
                // Each child link below is addressed through the child node and its own product.
                AuditQuickFix.AddEraseConnectionFixForNode(msg, node, node.Parent.Product, node.DrawingID);
            }
            foreach (ConnectionNode child in node.Children)
            {
                if (child.Product != null)
                {
                    AuditQuickFix.AddEraseConnectionFixForNode(msg, child, child.Product, node.DrawingID);
                }
            }
        }
    }
}
