/*
 * Warns when two nLight AIR adapters share one CAT5 run. Logic picks the adapter catalog and the
 * CAT5 wire definition and hands them to IllegalOnRun, a general check for two catalogs that may
 * not appear on the same run. Passing the same catalog as both arguments turns it into a check for
 * more than one such product. IllegalOnRun walks each run from its top-level start edges on that
 * wire and gathers every offending location into a single warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
    public class NltairOnNltairAudit : Audit
    {
        private IEnumerable<ProductInformation> productDefinitions;
        private IEnumerable<Edge> connections;

        public NltairOnNltairAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections)
        {
            this.Info = new AuditMetaData()
                {
                    Name = "nLTAIR on nLTAIR Audit",
                    Description = "Check for nLight AIR Adapters that are connected directly together.",
                    Category = AuditMetaData.Kind.NLightAir
                };
            this.Requirements.HasConnections = true;
            this.Requirements.HasNlightAir = true;
            this.Requirements.HasNetworkDevices = true;
            this.connections = connections;
            this.productDefinitions = productDefinitions;
        }

        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            this.Messages = Logic(productDefinitions, connections);
            AddMetaDataToMessages();
            return this.Messages;
        }

        internal static List<AuditMessage> Logic(
            IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections)
        {
            if (productDefinitions == null || connections == null)
            {
                throw new ArgumentNullException();
            }

            // This catalog is passed as both aCatalog and bCatalog, so IllegalOnRun applies its
            // same-catalog rule.
            var catalog = "NECYD NLTAIR";
            var productWire = ProductInformation.GetWire(productDefinitions,
                WireConnectionRule.ConnectionWire.CAT5);

            return IllegalOnRun(productDefinitions, connections, catalog, catalog, productWire);
        }

        /// <summary>
        /// Returns an empty list when wire is null, but throws when any other argument is null.
        /// </summary>
        internal static List<AuditMessage> IllegalOnRun(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, string aCatalog, string bCatalog, ProductInformation wire)
        {
            if (productDefinitions == null || connections == null || aCatalog == null || bCatalog == null)
            {
                throw new ArgumentNullException();
            }

            List<AuditMessage> messages = new List<AuditMessage>();
            // Matching is a substring test against the upper-cased product catalog, so aCatalog
            // and bCatalog only match when given in upper case, as they are here.
            var aProducts = productDefinitions.Where(x => x.Catalog != null && x.Catalog.ToUpper().Contains(aCatalog)).Select(x => x.ID);
            var bProducts = productDefinitions.Where(x => x.Catalog != null && x.Catalog.ToUpper().Contains(bCatalog)).Select(x => x.ID);

            List<ProductLocation> baddies = new List<ProductLocation>();

            if (wire != null)
            {
                var nodes = Edge.GetTopLevelNodes(connections, wire.ID);
                foreach (var startNode in nodes)
                {
                    // A start edge has nothing before it, so the run holds the edges after it on
                    // this wire alone.
                    var run = Edge.GetNodeRun(startNode, connections, afterOnly: false);
                    var runProducts = Edge.GetRunProducts(run);
                    var foundAProds = runProducts.Where(x => aProducts.Contains(x.ProductID));
                    var foundBProds = runProducts.Where(x => bProducts.Contains(x.ProductID));

                    // With the same catalog, every match is flagged once the run holds two or
                    // more. With different catalogs, both sets are flagged only when each is
                    // present. For example, one A and one B flags both, while two As and no B
                    // flags none.
                    if (aCatalog == bCatalog)
                    {
                        if (foundAProds.Count() > 1)
                        {
                            baddies.AddRange(foundAProds);
                        }
                    }
                    else
                    {
                        if (foundAProds.Count() > 0 && foundBProds.Count() > 0)
                        {
                            // found both catalogs on the run
                            baddies.AddRange(foundAProds);
                            baddies.AddRange(foundBProds);
                        }
                    }
                }

                // Locations from every run go into one message. A location can appear more than
                // once if it is found on several runs or matches both catalogs.
                if (baddies.Count() > 0)
                {
                    AuditMessage msg = new AuditMessage($"{aCatalog} to {bCatalog}", baddies.Select(x => (Entity)x).ToList());
                    msg.Description = $"Cannot connect {aCatalog} to {bCatalog}";
                    // wire cannot be null here, because this block is only reached when a wire was
                    // found.
                    msg.Description += " with " + wire.Catalog;
                    msg.Type = AuditMessage.MessageType.Warning;
                    messages.Add(msg);
                }
            }

            return messages;
        }
    }
}
