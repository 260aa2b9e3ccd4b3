/*
 * Flags nECY system controllers that have more than two child connections when none of those
 * children is an nGWY2 touchscreen. PerformAudit scans AuditMgr.SystemControllers and keeps
 * network-level products whose catalog starts with "necy" in any case. It then checks their
 * children, and each offending controller gets one error message with quick fixes that erase its
 * connections.
 */
using System;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.BaseDesigner.Audits
{
    public class NecyNgwyGFXAudit : Audit
    {
        public NecyNgwyGFXAudit()
        {
            DisplayName = "nECY-nGWY2 GFX Audit";
            Description = "Check that nECYs do not have 3 connections unless one of them is a nGWY2 GFX.";
            canIgnore = false;
            requiresConnections = true;
            requiresNlight = true;
            requiresNetworkDevices = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            if (AuditMgr.SystemControllers != null && AuditMgr.SystemControllers.Count > 0)//there are system controllers in the project
            {
                foreach (ConnectionNode node in AuditMgr.SystemControllers)
                {
                    Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                    if (p != null && p.IsNetworkLevel())
                    {


                        //check that the system controller doesn't have > 2 connections (if they do, they have to be on a nGWY2 touchscreen)
                        bool nGWY2Found = false;
                        // Only child connections are counted, not the link to the parent. Example:
                        // three children with none a touchscreen give an error, three with one
                        // touchscreen pass, and a controller with two children is never checked.
                        if (p.Catalog.ToLowerInvariant().StartsWith("necy") && node.Children.Count > 2)
                        {
                            foreach (ConnectionNode child in node.Children)
                            {
                                Product childProd = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(child.Product.ProductID);
                                // One touchscreen child is enough to accept the controller, so the
                                // loop stops at the first one.
                                if (childProd != null && childProd.IsGatewayTouchscreen())
                                {
                                    nGWY2Found = true;
                                    break;
                                }
                            }
                            if (!nGWY2Found)
                            {
                                //add a message for errors
                                AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "nECY has too many Connections", node.DrawingID, new List<Drawing.Entity>() { (Drawing.Entity)node.Product });
                                msg.Type = AuditMessage.MessageType.Error;
                                msg.Description = "nECY can only have 3 connections if 1 is a nGWY2 GFX";
                                AddQuickFix(msg, node);
                                Messages.Add(msg);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Offers an erase-connection fix for the parent link when there is a parent, and one for
        /// each child link, all on the controller's drawing. The fixes returned by the helper are
        /// not kept here.
        /// </summary>
        private void AddQuickFix(AuditMessage msg, ConnectionNode node)
        {
            if (node.Parent != null)
            {
                AuditQuickFix.AddEraseConnectionFixForNode(msg, node, node.Parent.Product, node.DrawingID);
            }
            foreach (ConnectionNode child in node.Children)
            {
                AuditQuickFix.AddEraseConnectionFixForNode(msg, child, child.Product, node.DrawingID);
            }
        }
    }
}
