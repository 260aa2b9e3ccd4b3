/*
 * Flags pairs of product placements in the same drawing whose X/Y positions are closer than a
 * tolerance, with one error message per pair. PerformAudit passes the stored placements and
 * definitions to the static Logic with a fixed tolerance of 0.1, then adds audit metadata. Logic
 * compares every ordered pair within a drawing and keeps a set of ID keys so each unordered pair
 * is reported once. It looks up both products' definitions to add catalog names to the description
 * and to the two "Move" quick fixes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
    public class ProductOverlapAudit : Audit
    {
        private IEnumerable<ProductLocation> inserts;
        private IEnumerable<ProductDefinition> definitions;
        public ProductOverlapAudit(IEnumerable<ProductLocation> inserts, IEnumerable<ProductDefinition> definitions)
        {
            Info = new AuditMetaData()
            {
                Name = "Product Overlap Audit",
                Description = "Check for products that are overlapping each other.",
                Category = AuditMetaData.Kind.General
            };

            this.inserts = inserts;
            this.definitions = definitions;
        }

        /// <summary>
        /// The base call runs first. Messages is then replaced by the new result before
        /// AddMetaDataToMessages is called, so each run reports only what it found.
        /// </summary>
        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            this.Messages = Logic(inserts, definitions, tolerance: 0.1);
            AddMetaDataToMessages();
            return this.Messages;
        }

        /// <summary>
        /// Logic is static and takes every input as an argument, so it uses no instance state. A
        /// null collection or a negative tolerance throws before any work is done.
        /// </summary>
        internal static List<AuditMessage> Logic(IEnumerable<ProductLocation> inserts, IEnumerable<ProductDefinition> definitions, double tolerance)
        {
            if (inserts == null || definitions == null)
            {
                throw new ArgumentNullException();
            }

            if (tolerance < 0)
            {
                throw new ArgumentException();
            }

            List<AuditMessage> messages = new List<AuditMessage>();
            HashSet<string> alreadyAdded = new HashSet<string>();

            double tol = tolerance;

            Vector3 topLocation = new Vector3();
            Vector3 lowLocation = new Vector3();

            // Grouping by drawing means only placements in the same drawing are compared; two
            // placements at the same spot in different drawings are never flagged.
            var ins = inserts.GroupBy(x => x.DrawingID);
            foreach (var g in ins)
            {
                foreach (var toplevel in g)
                {
                    foreach (var lowlevel in g)
                    {
                        if (lowlevel != toplevel)
                        {
                            // Z is set to zero on both points so the distance is planar: (0,0,5)
                            // and (0.05,0.05,0) are about 0.071 apart, below 0.1, so they count as
                            // overlapping.
                            lowLocation = new Vector3(lowlevel.Position.X, lowlevel.Position.Y, 0);
                            topLocation = new Vector3(toplevel.Position.X, toplevel.Position.Y, 0);

                            var diff = Vector3.Distance(lowLocation, topLocation);

                            if (diff < tol)
                            {
                                var msg = new AuditMessage("Overlap", new List<Entity>() { toplevel, lowlevel });
                                msg.Description = "Move or delete product";
                                msg.Type = AuditMessage.MessageType.Error;
                                // Both orders of the two IDs are stored because the nested loops
                                // visit each pair twice. After (A,B) records "AB" and "BA", the
                                // later (B,A) visit finds its key and adds nothing.
                                var key1 = toplevel.ID.ToString() + lowlevel.ID.ToString();
                                var key2 = lowlevel.ID.ToString() + toplevel.ID.ToString();

                                if (!alreadyAdded.Contains(key1) && !alreadyAdded.Contains(key2))
                                {
                                    // If several definitions share an ID, the first match is used.
                                    // A missing definition leaves the description as it is and
                                    // passes a null catalog to the quick fix.
                                    var topdef = definitions.Where(x => x.ID == toplevel.ProductID).FirstOrDefault();

                                    if (topdef != null)
                                    {
                                        msg.Description += topdef.Catalog;
                                    }

                                    var lowdef = definitions.Where(x => x.ID == lowlevel.ProductID).FirstOrDefault();

                                    if (lowdef != null)
                                    {
                                        msg.Description += " " + lowdef.Catalog;
                                    }
                                    alreadyAdded.Add(key1);
                                    alreadyAdded.Add(key2);
                                    AddQuickFix(msg, toplevel, topdef?.Catalog);
                                    AddQuickFix(msg, lowlevel, lowdef?.Catalog);
                                    messages.Add(msg);
                                }
                            }
                        }
                    }
                }
            }

            return messages;
        }

        /// <summary>
        /// Adds a "Move" quick fix for a single placement. It is labelled with the catalog, or with
        /// "device" when the catalog is null or empty.
        /// </summary>
        private static void AddQuickFix(AuditMessage msg, ProductLocation insert, string catalog)
        {
            if (string.IsNullOrEmpty(catalog))
            {
                catalog = "device";
            }
            msg.AuditQuickFixes.Add(
                    new AuditQuickFix("Move " + catalog, msg, "Move")
                    {
                        Entities = new List<Entity>() { insert }
                    }
                );
        }
    }
}
