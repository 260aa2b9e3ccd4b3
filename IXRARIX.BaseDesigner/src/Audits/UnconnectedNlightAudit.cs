/*
 * Reports nLight devices that have no connection. For each layout or group symbol drawing, it
 * compares the drawing's product inserts against AuditMgr.DrawingProductLookup. When the drawing
 * has lookup entries, each nLight-enabled, non-nLight-Air insert missing from them gets its own
 * message with a smart-connect fix. When the drawing has no entry at all, a single "No
 * Connections" message is added if any wireable device is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.BaseDesigner.Audits
{
    public class UnconnectedNlightAudit : Audit
    {
        public UnconnectedNlightAudit()
        {
            DisplayName = "Unconnected nLight Audit";
            Description = "Check for unconnected nLight devices.";
            canIgnore = false;
            requiresConnections = true;
            requiresNlight = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            foreach (Project.BaseDesignerData data in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
            {
                ProductInsert[] devices = data.EntMgr.GetAllProducts();
                // The per-drawing lookup is keyed by product insert ID, and an insert whose ID is
                // absent is treated as unconnected.
                if (AuditMgr.DrawingProductLookup.ContainsKey(data.ID))
                {
                    Dictionary<int, List<ConnectionNode>> productNodeLookup = AuditMgr.DrawingProductLookup[data.ID];
                    foreach (ProductInsert pi in devices)
                    {
                        if (!productNodeLookup.ContainsKey(pi.ID))
                        {
                            Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(pi.ProductID);
                            if (p != null && p.IsnLightEnabled() && !p.IsnLightAir())
                            {
                                AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Not Connected", data.ID, new List<Entity>() { pi });
                                Product prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(pi.ProductID);
                                if (prod != null)
                                {
                                    msg.Description = string.Format("{0}:{1}", prod.Label, prod.Catalog);
                                }
                                // prod comes from the same schedule lookup as p, which was already
                                // checked to be non-null, so its Catalog can label the fix.
                                AddQuickFix(msg, prod.Catalog);
                                Messages.Add(msg);
                            }
                        }
                    }
                }
                else if (devices.Count() > 0)
                {
                    bool found = false;
                    foreach(ProductInsert pi in devices)
                    {
                        Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(pi.ProductID);
                        if (p != null && p.IsnLightEnabled() && !p.IsnLightAir() && !p.IsGateway())
                        {
                            BaseDesigner.Products.ConnectivityProperties rule = p.GetProperty<BaseDesigner.Products.ConnectivityProperties>();
                            if (rule != null && rule.WireConnectionRules != null && rule.WireConnectionRules.ContainsKey(BaseDesigner.Products.WireConnectionRule.ConnectionWire.CAT5))
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                    if (found)
                    {
                        // One message with no entities per drawing, however many devices qualify,
                        // because the loop stops at the first match.
                        AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "No Connections", data.ID, new List<Entity>());
                        Messages.Add(msg);
                    }
                }
            }
        }

        /// <summary>
        /// A null or empty catalog falls back to the word "device" in the fix label. The fix's
        /// Entities is assigned the message's own list object, so both refer to the same list.
        /// </summary>
        private void AddQuickFix(AuditMessage msg, string catalog)
        {
            if (string.IsNullOrEmpty(catalog))
            {
                catalog = "device";
            }
            msg.AuditQuickFixes.Add(new AuditQuickFix("Connect " + catalog, msg, "SmartConnect") { Entities = msg.Entities });
        }
    }
}
