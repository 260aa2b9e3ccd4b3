/*
 * Raises one project-wide warning when the audit manager's flags show the project holds both nPODA
 * and nPODM products; the flags themselves are set by the audit manager, not here.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Audits
{
    public class NpodaAndNpodmAudit : Audit
    {
        public NpodaAndNpodmAudit()
        {
            DisplayName = "nPODA And nPODM Audit";
            Description = "Check that the project doesn't contain both nPODA and nPODM switches.";

            canIgnore = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            if(AuditMgr.projectHasNpodm && AuditMgr.projectHasNpoda)
            {
                //just a dummy entity list
                List<Entity> entityList = new List<Entity>();
                // The message uses -1 in place of a drawing ID and an empty entity list, so it
                // names no entities.
                AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "This project contains both nPODA and nPODM type products.", -1, entityList);
                msg.Type = AuditMessage.MessageType.Warning;
                msg.Description = "Both nPODA and nPODM in project.";
                AddQuickFix(msg);
                Messages.Add(msg);
            }            
        }

        /// <summary>
        /// The MessageOnly quick fix carries only the advice text.
        /// </summary>
        private void AddQuickFix(AuditMessage msg)
        {
            AuditQuickFix f = new AuditQuickFix("It is not recommended to mix nPODM and nPODA switches in a project", msg, AuditQuickFix.FixType.MessageOnly);
            msg.AuditQuickFixes.Add(f);
        }
    }
}
