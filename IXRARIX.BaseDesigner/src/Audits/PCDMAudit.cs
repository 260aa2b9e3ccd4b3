/*
 * Flags product inserts of PCDM-type products that have no connection of the project's 0-10V wire
 * type. It first gathers the schedule IDs of PCDM products. Only if there is at least one such
 * product and a 0-10V wire type exists does it walk every drawing the audit manager supplies. For
 * each matching insert it asks the project's connections for a connection of that wire type.
 * Unconnected inserts are collected per drawing, giving one message per drawing that lists them
 * all.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace IXRARIX.BaseDesigner.Audits
{
    using Project = IXRARIX.Project;
    public class PCDMAudit : Audit
    {
        public PCDMAudit()
        {
            DisplayName = string.Format("Unconnected PCDM Audit");
            Description = string.Format("PCDM devices should be connected with 0-10V devices.");
            canIgnore = true;
            requiresConnections = true;   
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            // These are schedule product IDs, not insert IDs; inserts are matched against them
            // through their ProductID.
            HashSet<int> productIDs = new HashSet<int>();
            foreach (var prod in Project.Project.Instance.ProductSchedule.Items)
            {
                if (prod.IsPCDM())
                {
                    productIDs.Add(prod.ID);
                }
            }
            if (productIDs.Count > 0)
            {
                Product zeroTenConnection = Project.Project.Instance.ProductSchedule.GetZeroTenWireType();
                // Without a 0-10V wire type no connection can be looked up, so the audit reports
                // nothing at all.
                if (zeroTenConnection != null)
                {
                    foreach (var drawingData in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
                    {
                        // Drawings without an entity manager have no inserts to check and are
                        // passed over.
                        if (drawingData.EntMgr != null)
                        {
                            List<Entity> badEnts = new List<Entity>();
                            foreach (var prodInsert in drawingData.EntMgr.Products)
                            {
                                if (productIDs.Contains(prodInsert.ProductID))
                                {
                                    // A null result means this insert has no 0-10V connection on
                                    // this drawing.
                                    if (Project.Project.Instance.Connections.FindProductConnection(prodInsert.ID, drawingData.ID, zeroTenConnection.ID) == null)
                                    {
                                        badEnts.Add(prodInsert);
                                    }
                                }
                            }
                            if (badEnts.Count > 0)
                            {
                                AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "PCDM devices should be connected with 0-10V devices.", drawingData.ID, badEnts);
                                Messages.Add(msg);
                            }
                        }
                    }
                }
            }
        }
    }
}
