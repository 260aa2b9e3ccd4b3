/*
 * Warns when a gateway instance has more devices connected than the limit Connection reports for
 * it. Each gateway product in the schedule is expanded to its placed instances, and each
 * instance's device count and maximum are looked up by entity and drawing ID; the message wording
 * depends on whether the gateway is an nECY AIR.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.BaseDesigner.Audits
{
    public class NecyDeviceLimitAudit : Audit
    {
        public NecyDeviceLimitAudit()
        {
            DisplayName = "nECY Device Limit Audit";
            Description = "Check that the number of nLight devices on each nECY device does not exceed the maximum.";
            canIgnore = false;
            requiresConnections = true;
            requiresNlight = true;
            requiresNetworkDevices = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            foreach (Product nECY in IXRARIX.Project.Project.Instance.ProductSchedule.GetGateways().ToArray())
            {
                List<Drawing.DrawingEntity> instances = IXRARIX.Project.Project.Instance.ProductSchedule.GetAllProductInstances(nECY.ID);
                if (instances != null)
                {
                    foreach (Drawing.DrawingEntity instance in instances)
                    {
                        int numDevices = Connection.GetGatewayDeviceCount(instance.EntityID, instance.DrawingID);
                        int maxSupportedDevices = Connection.GetMaxNecyDevices(instance.DrawingID, instance.EntityID);
                        bool ethernet = true;
                        if (nECY.IsNecyAir())
                        {
                            ethernet = false;
                        }

                        // The test is strictly greater, so a count equal to the maximum passes.
                        // Example: 5 devices against a maximum of 4 on a non-AIR gateway gives "It
                        // is recommended to not have over 4 devices connected to each nECY". An
                        // AIR gateway gives "This nECY cannot have over 4 devices connected to
                        // it", and both wordings raise a Warning.
                        if (numDevices > maxSupportedDevices)
                        {
                            AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), String.Format("{0} {1} devices {2}",
                                ethernet ? "It is recommended to not have over" : "This nECY cannot have over" ,
                                maxSupportedDevices,
                                ethernet ? "connected to each nECY"  : "connected to it")
                                , instance.DrawingID, new List<Drawing.Entity>() { instance.Ent });
                            msg.Type = AuditMessage.MessageType.Warning;
                            msg.Description = String.Format("nECY has over {0} devices", maxSupportedDevices);
                            Messages.Add(msg);
                        }
                    }
                }
            }
        }
    }
}
