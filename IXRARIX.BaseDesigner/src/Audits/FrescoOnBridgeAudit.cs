/*
 * Reports Fresco devices connected to a bridge by handing the audit manager's Fresco nodes and
 * definition IDs, with "Fresco" as the warning text, to its shared ForbiddenDeviceOnBridge check.
 */
namespace IXRARIX.BaseDesigner.Audits
{
    public class FrescoOnBridgeAudit : Audit
    {
        private string warningText = "Fresco";

        public FrescoOnBridgeAudit()
        {
            DisplayName = "Fresco On Bridge Audit";
            Description = "Check for Fresco devices connected to a bridge.";

            canIgnore = false;

            requiresConnections = true;
            requiresNlight = true;
            requiresNetworkDevices = true;
            requiresFresco = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            // The check runs only when the audit manager has collected at least one Fresco node.
            if (AuditMgr.fcsnodes.Count > 0)
            {
                AuditMgr.ForbiddenDeviceOnBridge(this, AuditMgr.fcsnodes, AuditMgr.frescoDefIDs, warningText);
            }
        }
    }
}
