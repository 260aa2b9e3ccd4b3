/*
 * Reports nLight AIR control inserts that have no connection on the low-voltage wire type. The set
 * of qualifying products is built from the schedule and filtered by GetNLightAirBusPower. Each
 * drawing's inserts are then matched against that set, and the unconnected ones are gathered into
 * one warning per drawing with quick fixes for connecting or placing a power supply.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    public class UnconnectedNlightAirAudit : Audit
    {
        public UnconnectedNlightAirAudit()
        {
            DisplayName = "Unconnected nLight AIR Audit";
            Description = "Check for nLight AIR devices that are missing low voltage connections.";
            canIgnore = false;
            requiresConnections = false;
            requiresNlightAir = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            foreach (Project.BaseDesignerData bdd in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
            {
                // Stays -1 when the schedule has no LV wire type, and then every qualifying insert
                // is treated as unconnected.
                int lvwireTypeID = -1;
                Product lvwireTypeProduct = IXRARIX.Project.Project.Instance.ProductSchedule.GetLVWireType();
                if (lvwireTypeProduct != null)
                {
                    lvwireTypeID = lvwireTypeProduct.ID;
                }

                // Rebuilt for each drawing from the whole schedule, so the set is the same on
                // every pass.
                HashSet<int> nLightAirProductIDs = new HashSet<int>();
                foreach (Product item in IXRARIX.Project.Project.Instance.ProductSchedule.Items)
                {
                    if (item.Type == Product.ObjectType.Control)
                    {
                        if (item.IsnLightAir())
                        {
                            //is an nLight Air device, check that it's not the bus power
                            double busPower = GetNLightAirBusPower(item.ID);
                            // Only a negative bus power qualifies. Zero, which
                            // GetNLightAirBusPower also returns when the product or its
                            // connectivity properties are missing, and positive values are left
                            // out.
                            if (busPower < 0)
                            {
                                nLightAirProductIDs.Add(item.ID);
                            }
                        }
                    }
                }

                // Returning here ends the whole audit, not just this drawing, since the set would
                // be empty for every drawing.
                if (nLightAirProductIDs.Count <= 0)
                {
                    return;
                }

                List<Drawing.Entity> unpowered = new List<Drawing.Entity>();
                foreach (ProductInsert product in bdd.EntMgr.GetAllProducts())
                {
                    if (nLightAirProductIDs.Contains(product.ProductID))
                    {
                        if (lvwireTypeID >= 0)
                        {
                            //Have a lv type, check the connections
                            ConnectionNode lvNode = IXRARIX.Project.Project.Instance.Connections.FindProductNode(product.ID, bdd.ID, lvwireTypeID);
                            if (lvNode == null)
                            {
                                unpowered.Add(product);
                            }
                        }
                        else
                        {
                            unpowered.Add(product);
                        }
                    }
                }

                if (unpowered.Count > 0)
                {
                    // All unconnected inserts of the drawing share this one message as its
                    // entities.
                    AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Unconnected nLight AIR", bdd.ID, unpowered);
                    msg.Type = AuditMessage.MessageType.Warning;
                    msg.Description = "nLight AIR devices mising LV connections";
                    AddQuickFix(msg);
                    Messages.Add(msg);
                }
            }
        }

        /// <summary>
        /// Returns the connectivity bus power for the named bus, or 0 when the product or its
        /// connectivity properties cannot be found.
        /// </summary>
        private double GetNLightAirBusPower(int productID)
        {
            Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(productID);
            if (product != null)
            {
                ConnectivityProperties connectivity = product.GetProperty<ConnectivityProperties>();
                if (connectivity != null)
                {
                    return connectivity.GetBusPower(product, "nLight Air Buspower");
                }
            }
            return 0;
        }

        private void AddQuickFix(AuditMessage msg)
        {
            msg.AuditQuickFixes.Add(new AuditQuickFix("Connect to existing Power Supply", msg, "SmartConnect"));
            // Looks the catalog up in the schedule. When it is absent, the place fix carries the
            // catalog string as OptionalArgs; when it is present, the fix carries the product
            // itself and is labelled by its catalog or label.
            Product ps = IXRARIX.Project.Project.Instance.ProductSchedule.GetProductByCatalog("ps 150", false);
            if (ps == null)
            {
                AuditQuickFix auditQuickFix = new AuditQuickFix("Place PS 150 (Power Supply)", msg, "PlaceOrient");
                auditQuickFix.OptionalArgs = "PS 150";
                msg.AuditQuickFixes.Add(auditQuickFix);
            }
            else
            {
                AuditQuickFix auditQuickFix = new AuditQuickFix(String.Format("Place {0}", !String.IsNullOrEmpty(ps.Catalog) ? ps.Catalog : ps.Label), msg, "PlaceOrient");
                auditQuickFix.OptionalArgs = ps;
                msg.AuditQuickFixes.Add(auditQuickFix);
            }
        }
    }
}
