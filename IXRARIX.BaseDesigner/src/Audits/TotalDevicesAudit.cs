/*
 * Adds a single project-wide warning when the device count read from
 * AuditManager.totalDevicesCount reaches 20000.
 */
using System;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.Audits
{
    public class TotalDevicesAudit : Audit
    {
        public TotalDevicesAudit()
        {
            DisplayName = "Total Devices Audit";
            Description = "Check that the total number of the devices in the project does not exceed 20,000.";
            canIgnore = false;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            // The comparison is inclusive, so exactly 20000 devices already produces the warning.
            if (AuditMgr.totalDevicesCount >= 20000)
            {
                List<Entity> entities = new List<Entity>();
                // The message carries drawing ID -1 and an empty entity list instead of pointing
                // at any device.
                AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "It is recommended to not have over 20,000 devices in a project", -1, entities);
                msg.Type = AuditMessage.MessageType.Warning;
                msg.Description = "Over 20,000 devices in project.";
                Messages.Add(msg);
            }
        }
    }
}
