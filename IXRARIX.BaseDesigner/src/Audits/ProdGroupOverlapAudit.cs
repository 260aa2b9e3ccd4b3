/*
 * Turns each invalid boundary reported by the product group manager into a warning that the
 * overlapping groups will be ignored, with a "LineEdit" quick fix. PerformAudit clears earlier
 * messages, then copies the boundary collection into an array. Boundaries whose drawing, entity
 * manager or boundary entity cannot be found are skipped.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.SharedData.Data;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    public class ProdGroupOverlapAudit : Audit
    {
        public ProdGroupOverlapAudit() : base()
        {
            DisplayName = "Catalog Group Overlap Audit";
            Description = "Check for any catalog groups that intersect or overlap with another catalog group.";
            canIgnore = false;
            requiresConnections = false;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            Messages.Clear();
            // ToArray takes a snapshot, so the loop does not enumerate the manager's live
            // collection.
            var boundaries = IXRARIX.Project.Project.Instance.ProdGroupManager.InvalidBoundaries.ToArray();

            foreach (var bound in boundaries)
            {
                var drawData = IXRARIX.Project.Project.Instance.GetDrawingData(bound.DrawID);
                if (drawData == null || drawData.EntMgr == null)
                {
                    continue;
                }

                var drawEnt = drawData.EntMgr.GetEntity(bound.BoundEntID);
                if (drawEnt == null)
                {
                    continue;
                }
                List<Drawing.Entity> ents = new List<Drawing.Entity>() { drawEnt };

                // Each message takes a new ID from the audit manager.
                AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Invalid Catalog Group", drawData.ID, ents);
                msg.Type = AuditMessage.MessageType.Warning;
                msg.Description = "Intersecting or overlapping catalog groups will be ignored";

                // Add fix
                AddQuickFix(msg);

                // Add message
                Messages.Add(msg);
            }
        }

        private void AddQuickFix(AuditMessage msg)
        {
            var balanceFix = new AuditQuickFix("Reshape catalog groups", msg, "LineEdit");
            // The fix shares the message's entity list object rather than a copy.
            balanceFix.Entities = msg.Entities;
            msg.AuditQuickFixes.Add(balanceFix);
        }
    }
}
