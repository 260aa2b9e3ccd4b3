/*
 * Reports a Fresco that sits below another Fresco on the wire type the messages call CAT5. For
 * each node in AuditMgr.fcsnodes, a depth-first search of its subtree looks for a child on that
 * wire whose product is in AuditMgr.frescoDefIDs. The first match gives one error naming both
 * inserts, with erase or change-wire fixes from AddQuickFix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.Audits
{
    public class FrescoOnFrescoAudit : Audits.Audit
    {
        public FrescoOnFrescoAudit()
        {
            DisplayName = "Fresco On Fresco Audit";
            Description = "Check for Fresco devices connected together by CAT5.";
            canIgnore = false;
            requiresConnections = true;
            requiresFresco = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            // Fresco on Fresco
            if (AuditMgr.fcsnodes.Count > 0)
            {
                foreach (ConnectionNode fcsNode in AuditMgr.fcsnodes)
                {
                    // Only the first Fresco found below this node is reported, even if there are
                    // several.
                    ConnectionNode fcsNode2 = WalkDownLookingForProductOnWire(fcsNode, AuditMgr.frescoDefIDs, IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID);
                    if (fcsNode2 != null)
                    {
                        AuditMessage message = new AuditMessage(this, AuditMgr.IDs.GetNewID(), $"Fresco on Fresco via CAT5", fcsNode.DrawingID, new List<Entity>() { fcsNode.Product, fcsNode2.Product });
                        message.Description = $"Cannot be on CAT5 network of another Fresco";
                        message.Type = AuditMessage.MessageType.Error;
                        AddQuickFix(message, fcsNode, fcsNode2);
                        Messages.Add(message);
                    }
                }
            }
        }
        // Used for looking for other FCSs on the CAT5 network of this one!
        private ConnectionNode WalkDownLookingForProductOnWire(ConnectionNode start, List<int> productIDs, int wireTypeID)
        {
            // The search descends into every child whatever its wire; only the matching child's
            // own link must be on wireTypeID.
            foreach (ConnectionNode child in start.Children)
            {
                if (child.WireTypeID == wireTypeID)
                {
                    foreach (int ID in productIDs)
                    {
                        // A child with no product never matches, since the null-conditional gives
                        // null.
                        if (child.Product?.ProductID == ID)
                        {
                            return child;
                        }
                    }
                }
                // A child's whole subtree is searched before its next sibling; null means nothing
                // matched anywhere below start.
                ConnectionNode fcsNode = WalkDownLookingForProductOnWire(child, productIDs, wireTypeID);
                if (fcsNode != null)
                {
                    return fcsNode;
                }
            }
            return null;
        }

        private void AddQuickFix(AuditMessage msg, ConnectionNode upstreamNode, ConnectionNode downstreamNode)
        {
            // The upstream Fresco's first child link is offered for erasing whenever the upstream
            // node has children.
            if (upstreamNode.HasChildren)
            {
                AuditQuickFix.AddEraseConnectionFixForNode(msg, upstreamNode.Children.First(), upstreamNode.Children.First().Product, upstreamNode.DrawingID);
            }
            // If the downstream Fresco hangs off a different insert, the fix erases the link from
            // that parent.
            if (upstreamNode.Product.ID != downstreamNode.Parent.Product.ID && downstreamNode.Parent != null)
            {
                AuditQuickFix.AddEraseConnectionFixForNode(msg, upstreamNode, downstreamNode.Parent.Product, upstreamNode.DrawingID);
            }
            else
            {
                // Otherwise the downstream's parent is the upstream insert. The fix then swaps the
                // wire of the upstream node's first child, found by that child's connection ID, to
                // the A4 wire type.
                Entity[] ents = IXRARIX.Project.Project.Instance.GetDrawingEntities(upstreamNode.DrawingID).GetEntitiesByConnectionID(upstreamNode.Children.First().ID);
                if (ents.Length != 0)
                {
                    AuditQuickFix fix = new AuditQuickFix("Change to A4 wire", msg, AuditQuickFix.FixType.ChangeProduct);
                    fix.Entities.AddRange(ents);
                    fix.CanApplyAll = true;
                    fix.OptionalArgs = new Tuple<ConnectionNode, Product>(upstreamNode.Children.First(), IXRARIX.Project.Project.Instance.ProductSchedule.GetA4WireType());
                    msg.AuditQuickFixes.Add(fix);
                }
            }
        }
    }
}
