/*
 * Flags URI devices connected to ECY devices over the "Cat5e nLight" wire type by delegating the
 * whole check to AuditManager.CheckForDisallowedProductConnection.
 */
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.Audits
{
    public class NuriOnNecyAudit : Audit
    {
        public NuriOnNecyAudit()
        {
            DisplayName = "nURI On nECY Audit";
            Description = "Check for nURI devices connected to nECYs.";
            canIgnore = false;
            requiresConnections = true;
            requiresNlight = true;
            requiresNetworkDevices = true;
            requiresEXT150 = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            AuditMgr.CheckForDisallowedProductConnection(this, "URI", "ECY", "Cat5e nLight");
        }
    }
}
