/*
 * Reports EXT150 units that are wired directly to another EXT150. PerformAudit collects the EXT150
 * nodes, flags each one whose parent is also in that set, and gives each flagged unit a quick fix
 * to erase the link and another to erase the unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.BaseDesigner.Audits
{
    public class EXT150LinkedAudit : Audit
    {
        public EXT150LinkedAudit()
        {
            DisplayName = "EXT150 Linked Audit";
            Description = "Check for EXT150s that are connected directly together.";
            canIgnore = false;
            requiresConnections = true;
            requiresNlight = true;
            requiresEXT150 = true;
        }

       

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            //find EXT150s that are connected directly to other EXT150s
            List<ConnectionNode> extenders = new List<ConnectionNode>();
            List<int> drawingIDs = new List<int>();
            // Called with "ext150", this fills extenders by reference. drawingIDs is filled
            // alongside but is not read here.
            AuditMgr.GetNodesContainingCatalogPart("ext150", ref extenders, ref drawingIDs);
            //find EXT150s that are connected to other EXT150s
            foreach (ConnectionNode node2 in extenders)
            {
                // Only the child side of a link is flagged, so a chain of three EXT150s gives two
                // messages, one for each unit after the first. A node whose parent is not an
                // EXT150 is skipped even if its own child is one.
                if (node2.Parent != null && extenders.Contains(node2.Parent))
                {
                    //there is a connection issue!
                    //create a message object
                    AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "EXT150", node2.DrawingID, new List<Drawing.Entity>() { (Drawing.Entity)node2.Product });
                    msg.Description = "Cannot connect EXT150s";
                    AddQuickFix(msg, node2);
                    Messages.Add(msg);

                }
            }
        }

        private void AddQuickFix(AuditMessage msg, ConnectionNode node)
        {
            // The erase-connection helper can return null, so CanApplyAll is set only when a fix
            // came back. The second fix always offers to erase the flagged unit itself.
            AuditQuickFix fix = AuditQuickFix.AddEraseConnectionFixForNode(msg, node, node.Product, node.DrawingID);
            if (fix != null)
            {
                fix.CanApplyAll = true;
            }

            AuditQuickFix eraseFix = new AuditQuickFix("Erase extra EXT150", msg, "Erase");
            eraseFix.CanApplyAll = true;
            eraseFix.Entities.Add((Drawing.Entity)node.Product);
            msg.AuditQuickFixes.Add(eraseFix);
        }
    }
}
