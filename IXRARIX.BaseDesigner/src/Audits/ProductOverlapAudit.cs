/*
 * Reports pairs of products whose insertion points coincide in plan, within each drawing data the
 * AuditManager lists. Every product in a drawing is compared with every other one using only X and
 * Y. Each overlapping pair becomes one error message that names both products' labels and offers a
 * Move quick fix for each insert.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using System;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Audits
{
    public class ProductOverlapAudit : Audit
    {

        public ProductOverlapAudit() : base()
        {
            this.DisplayName = "Product Overlap Audit";
            this.Description = "Check for products that are overlapping each other.";
            canIgnore = false;
            requiresConnections = false;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            Vector3 v1 = new Vector3();

            foreach (BaseDesignerData data in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
            {
                // Pair keys are kept per drawing, so a pair with the same IDs in another drawing
                // is reported again.
                HashSet<string> FoundPairs = new HashSet<string>();

                ProductInsert[] products = data.EntMgr.GetAllProducts();

                double invalidDist = .1; //product basepoint overlap will be detected if the two insert points are within inches apart.

                foreach (ProductInsert prodInsert1 in products)
                {
                    foreach (ProductInsert prodInsert2 in products)
                    {
                        if (prodInsert1 == prodInsert2)
                        {
                            continue;
                        }

                        // Z is set to 0 on both points, so two devices stacked at different
                        // heights at the same spot still count as overlapping.
                        Vector3 v2 = new Vector3(prodInsert2.Basepoint.X, prodInsert2.Basepoint.Y, 0);
                        v1 = new Vector3(prodInsert1.Basepoint.X, prodInsert1.Basepoint.Y, 0);

                        double prodDist = Vector3.Distance(v2, v1);

                        if (prodDist < invalidDist)
                        {
                            AuditMessage message = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Overlap", data.ID, new List<Entity>() { prodInsert1, prodInsert2 });
                            message.Type = AuditMessage.MessageType.Error;

                            // The double loop meets each pair twice, as (a, b) and (b, a). Storing
                            // both ID orders lets only the first meeting add a message.
                            string pair1 = prodInsert1.ID.ToString() + prodInsert2.ID.ToString();
                            string pair2 = prodInsert2.ID.ToString() + prodInsert1.ID.ToString();

                            if (!FoundPairs.Contains(pair1) && !FoundPairs.Contains(pair2))
                            {
                                var products1 = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(prodInsert1.ProductID);
                                // A product missing from the schedule leaves its label out of the
                                // description.
                                if (products1 != null)
                                    message.Description += products1.Label;

                                var products2 = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(prodInsert2.ProductID);
                                if (products2 != null)
                                    message.Description += " " + products2.Label;

                                FoundPairs.Add(pair1);
                                FoundPairs.Add(pair2);

                                // Each quick fix moves one of the two inserts, and falls back to
                                // the word device when the catalog is null or empty.
                                AddQuickFix(message, prodInsert1, products1?.Catalog);
                                AddQuickFix(message, prodInsert2, products2?.Catalog);
                                Messages.Add(message);
                            }
                        }
                    }
                }
            }
        }

        private void AddQuickFix(AuditMessage msg, ProductInsert insert, string catalog)
        {
            if (String.IsNullOrEmpty(catalog))
            {
                catalog = "device";
            }
            msg.AuditQuickFixes.Add(new AuditQuickFix("Move " + catalog, msg, "Move") { Entities = new List<Entity>() { insert } });
        }
    }
}
