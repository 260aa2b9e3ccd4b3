/*
 * Flags phase outlines that have a vertex inside another phase outline on the same drawing. Each
 * ordered pair of outlines is tested with GeometryUtilities.IsPointFullyInPolygon, and an outline
 * is reported at most once per drawing, as an error with a reshape quick fix.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    public class PhaseWithinPhaseAudit : Audit
    {
        public PhaseWithinPhaseAudit()
        {
            DisplayName = "Phase Within Phase Audit";
            Description = "Check for phases that are within or overlapping with other phases.";
            canIgnore = false;
            requiresConnections = false;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            foreach (Project.BaseDesignerData bdd in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
            {
                List<Polyline> phases = IXRARIX.Project.Project.Instance.PhaseManager.GetPhaseOutlines(bdd.ID);
                List<int> phasesWithMessages = new List<int>();

                // Drawings with fewer than two outlines have no pair to test, so they skip the
                // loop.
                if (phases.Count > 1)
                {
                    for (int i = 0; i < phases.Count; i++)
                    {
                        for (int j = 0; j < phases.Count; j++)
                        {
                            // Only the inner outline j is flagged. Example: outline i spans 0 to
                            // 10 on both axes and outline j spans 2 to 4; j's vertices lie inside
                            // i, so j gets one message, while none of i's vertices lie inside j,
                            // so i gets none.
                            if (i != j && !phasesWithMessages.Contains(phases[j].ID))
                            {
                                foreach (Vector3 vertex in phases[j].Vertices)
                                {
                                    if (GeometryUtilities.IsPointFullyInPolygon(phases[i].Vertices, vertex))
                                    {
                                        phasesWithMessages.Add(phases[j].ID);
                                        AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Phase Within Phase", bdd.ID, new List<Drawing.Entity>() { phases[j] });
                                        msg.Type = AuditMessage.MessageType.Error;
                                        msg.Description = "Avoid nested or overlapping phase outlines";
                                        AddQuickFix(msg);
                                        Messages.Add(msg);
                                        // One vertex inside is enough. break ends this pair, and
                                        // phasesWithMessages keeps j from being flagged again
                                        // against later outlines.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void AddQuickFix(AuditMessage msg)
        {
            // The LineEdit quick fix targets the flagged outline through the message's entities.
            msg.AuditQuickFixes.Add(new AuditQuickFix("Reshape Phase", msg, "LineEdit") { Entities = msg.Entities });
        }
    }
}
