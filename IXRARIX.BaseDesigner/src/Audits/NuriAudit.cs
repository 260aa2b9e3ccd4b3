/*
 * Runs two nURI checks for each of the catalogs "nuri dm50" and "nuri vm50". Nodes found for a
 * catalog are passed to AuditManager's ForbiddenDeviceOnBridge and DevicesOverDepthLimit, both
 * tagged with the "nURI" warning text. A catalog with no matching nodes is skipped.
 */
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.BaseDesigner.Audits
{
    public class NuriAudit : Audit
    {
        private string warningText = "nURI";

        /// <summary>
        /// Replaced for each catalog that has nodes, so after a run it holds the result for the
        /// last such catalog.
        /// </summary>
        private List<AuditMessage> overDepth = new List<AuditMessage>();

        public NuriAudit()
        {
            DisplayName = "nURI Audits";
            Description = "Check for nURIs connected to a bridge or have too many connected devicecs.";
            canIgnore = false;
            requiresConnections = true;
            requiresNlight = true;
            requiresNURI = true;
        }


        public override void PerformAudit(AuditManager AuditMgr)
        {
            CheckNuriProduct(AuditMgr, "nuri dm50");
            CheckNuriProduct(AuditMgr, "nuri vm50") ;
        }

        private void CheckNuriProduct(AuditManager AuditMgr, string catalog)
        {
            
            List<ConnectionNode> nuris = new List<ConnectionNode>();
            List<int> nuriLighting = new List<int>();
            AuditMgr.GetNodesContainingCatalogPart(catalog, ref nuris, ref nuriLighting);
            if (nuris.Count > 0)
            {
                AuditMgr.ForbiddenDeviceOnBridge(this, nuris, nuriLighting, warningText);
                // 50 is passed as the numeric argument of the depth-limit check for both catalogs.
                overDepth = AuditMgr.DevicesOverDepthLimit(this, 50, nuris, warningText);
            }
            
        }




    }
}
