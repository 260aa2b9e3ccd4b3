/*
 * Warns when a CAT5 nLight run does not carry enough bus power for the products on it. Logic finds
 * each run's start edges, walks every run forward, and records positive-buspower, non-Fresco
 * products as candidate power providers for the quick fixes. Each run is cut into segments at
 * products that ShouldStartNewSegment marks as boundaries. WalkHelper then sums buspower over each
 * segment's distinct locations, capping the supply counted before each consumer at maxPower. A
 * segment whose net power is negative yields one warning naming its consumers, with fixes drawn
 * from the providers collected across all runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.ProductLogic.Common;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
    public class NlightBuspowerAudit : Audit
    {
        private IEnumerable<ProductInformation> productDefinitions;
        private IEnumerable<Edge> connections;
        /// <summary>
        /// Cap on the supply counted between consumers, in the same units as Buspower. A product
        /// whose Buspower equals this value also acts as a segment boundary.
        /// </summary>
        private const int maxPower = 40;

        public NlightBuspowerAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections)
        {
            this.Info = new AuditMetaData()
                {
                    Name = "nLight Buspower Audit",
                    Description = "Check that each nLight CAT5 run has enough buspower.",
                    Category = AuditMetaData.Kind.nLight
                };
            this.Requirements.HasConnections = true;
            this.Requirements.HasNlight = true;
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
            
            List<AuditMessage> messages = new List<AuditMessage>();

            var nlightWire = ProductInformation.GetWire(productDefinitions,
                WireConnectionRule.ConnectionWire.CAT5);

            if (nlightWire != null)
            {
                var startNodes = EdgeHelper.GetRunStartNodes(connections, productDefinitions, nlightWire.ID);
                List<ProductInformation> powerProviders = new List<ProductInformation>();
                List<Edge[]> segments = new List<Edge[]>();

                foreach (var node in startNodes)
                {
                    // afterOnly: true keeps the walk to the edges from the start node onward.
                    var run = Edge.GetNodeRun(node, connections, afterOnly: true);

                    // A definition is added once for each placed product that uses it, so the same
                    // catalog can recur in powerProviders and in the place fixes built from that
                    // list.
                    foreach (var product in Edge.GetRunProducts(run))
                    {
                        var prod = productDefinitions.Where(x => x.ID == product.ProductID).FirstOrDefault();
                        if (prod != null && prod.NLightBusPower != null &&
                            !prod.IsFresco() && prod.NLightBusPower.Buspower > 0)
                        {
                            powerProviders.Add(prod);
                        }
                    }
                    
                    var tempSegments = GetSegments(run, productDefinitions);
                    segments.AddRange(tempSegments);
                }

                // Segments are judged independently, so one segment's surplus never offsets
                // another segment's deficit.
                foreach (var segment in segments)
                {
                    List<Entity> associatedEntities = new List<Entity>();
                    // A location shared by two edges in the segment, such as the middle product of
                    // a chain, is counted only once.
                    HashSet<Guid> seenLocations = new HashSet<Guid>();
                    double power = 0.0;
                    double cumulativeAdds = 0.0;
                    foreach (var edge in segment)
                    {
                        if (!seenLocations.Contains(edge.From.ID))
                        {
                            WalkHelper(edge.From, productDefinitions, ref power, ref associatedEntities, ref cumulativeAdds);
                            seenLocations.Add(edge.From.ID);
                        }

                        if (!seenLocations.Contains(edge.To.ID))
                        {
                            WalkHelper(edge.To, productDefinitions, ref power, ref associatedEntities, ref cumulativeAdds);
                            seenLocations.Add(edge.To.ID);
                        }
                    }

                    // The small tolerance keeps a balance of zero, give or take floating-point
                    // error, from being reported.
                    if (power < -1e-9)
                    {
                        AuditMessage msg = new AuditMessage("Low Power", associatedEntities);
                        msg.Type = AuditMessage.MessageType.Warning;
                        msg.Description = "Not enough buspower";
                        AddQuickFix(msg, powerProviders);
                        messages.Add(msg);
                    }
                }
            }
            
            return messages;
        }

        /// <summary>
        /// Adds one location's buspower to totalPower, where positive values supply and negative
        /// ones consume. cumulativeAdds tracks the supply seen since the last consumer, and only
        /// the part below maxPower counts. For example, with cumulativeAdds at 30, a 20 supply adds
        /// 10 and raises cumulativeAdds to 50. A further 5 supply then adds nothing, and a -15
        /// consumer subtracts 15, is listed, and resets cumulativeAdds to 0.
        /// </summary>
        private static void WalkHelper(ProductLocation location, IEnumerable<ProductInformation> productDefinitions, ref double totalPower, ref List<Entity> powerConsumers, ref double cumulativeAdds)
        {
            var prod = productDefinitions.Where(x => x.ID == location.ProductID).FirstOrDefault();
            // A location with no definition or no buspower data neither changes the total nor
            // resets cumulativeAdds.
            if (prod != null && prod.NLightBusPower != null)
            {
                double power = prod.NLightBusPower.Buspower;
                if (power > 0 && cumulativeAdds + power > maxPower)
                {
                    if (cumulativeAdds < maxPower)
                    {
                        totalPower += (maxPower - cumulativeAdds);
                    }
                }
                else
                {
                    totalPower += power;
                }

                if (power < 0)
                {
                    powerConsumers.Add(location);
                    cumulativeAdds = 0.0;
                }
                else
                {
                    // The full value is accumulated even when only part of it was counted, so any
                    // later supply before the next consumer adds nothing.
                    cumulativeAdds += power;
                }
            }
        }

        /// <summary>
        /// Splits a run, in its edge order, into edge arrays at boundary products. An edge leaving
        /// a boundary starts a new segment, and an edge entering one closes the current segment, so
        /// a boundary product ends one segment and begins the next. For example, A→B, B→C, C→D with
        /// only C a boundary gives [A→B, B→C] and [C→D].
        /// </summary>
        private static List<Edge[]> GetSegments(IEnumerable<Edge> run, IEnumerable<ProductInformation> productDefinitions)
        {
            List<Edge[]> segments = new List<Edge[]>();
            List<Edge> segment = null;
            foreach (var node in run)
            {
                // Edges that are null, lack a From location, or have an end with no definition are
                // dropped and do not split the current segment.
                if (node != null && node.From != null)
                {
                    var fromProd = productDefinitions.Where(x => x.ID == node.From.ProductID).FirstOrDefault();
                    var toProd = productDefinitions.Where(x => x.ID == node.To.ProductID).FirstOrDefault();
                    if (fromProd != null && toProd != null)
                    {
                        if (ShouldStartNewSegment(fromProd))
                        {
                            // An empty list left behind by an earlier close is discarded rather
                            // than stored.
                            if (segment != null && segment.Count > 0)
                            {
                                segments.Add(segment.ToArray());
                            }
                            
                            segment = new List<Edge>() { node };
                        }
                        else if (ShouldStartNewSegment(toProd))
                        {
                            if (segment == null)
                            {
                                segment = new List<Edge>();
                            }
                            
                            segment.Add(node);
                            segments.Add(segment.ToArray());
                            segment = new List<Edge>();
                        }
                        else
                        {
                            if (segment == null)
                            {
                                segment = new List<Edge>();
                            }
                            
                            segment.Add(node);
                        }
                    }
                }
            }

            // The last open segment is kept even when empty, which happens when the run ends on an
            // edge into a boundary. An empty segment sums to zero and raises no warning.
            if (segment != null)
            {
                segments.Add(segment.ToArray());
            }
            
            return segments;
        }

        /// <summary>
        /// A product with no connectivity or no buspower data is never a boundary. Otherwise any
        /// one of these makes it a boundary: it is network level, it has no CAT5 connection rule,
        /// its CAT5 rule list has more than one entry, it blocks power, or its buspower equals
        /// maxPower exactly.
        /// </summary>
        private static bool ShouldStartNewSegment(ProductInformation prod)
        {
            var connProps = prod.Connectivity;
            if (connProps != null && prod.NLightBusPower != null)
            {
                if (prod.IsNetworkLevel() ||
                    connProps.WireConnectionRules == null ||
                    !connProps.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5) ||
                    connProps.WireConnectionRules[WireConnectionRule.ConnectionWire.CAT5].Count > 1 ||
                    prod.NLightBusPower.BlocksPower ||
                    prod.NLightBusPower.Buspower == maxPower)
                {
                    return true;
                }
            }
            
            return false;
        }

        private static void AddQuickFix(AuditMessage msg, IEnumerable<ProductInformation> powerProviders)
        {
            // When providers exist, offers connecting to one already placed plus placing another
            // of each. When there are none, offers a default power pack, passed as a catalog
            // string rather than a definition.
            if (powerProviders.Count() > 0)
            {
                msg.AuditQuickFixes.Add(new AuditQuickFix("Connect to existing Power Pack/Supply", msg, "SmartConnect"));

                foreach (var prod in powerProviders)
                {
                    AuditQuickFix fix = new AuditQuickFix($"Place {prod.Catalog}", msg, "PlaceOrient");
                    fix.OptionalArgs = prod;
                    msg.AuditQuickFixes.Add(fix);
                }
            }
            else
            {
                AuditQuickFix fix = new AuditQuickFix("Place nPP16 D EFP (Power Pack)", msg, "PlaceOrient");
                fix.OptionalArgs = "NPP16 D EFP";
                msg.AuditQuickFixes.Add(fix);
            }

            // The nPS 80 fix is offered unless a provider's catalog already contains it. This also
            // covers the case with no providers. Providers without a catalog are skipped here.
            if (!powerProviders.Any(x => x.Catalog != null && x.Catalog.ToLowerInvariant().Contains("nps 80")))
            {
                AuditQuickFix fix = new AuditQuickFix("Place nPS 80 (Power Supply)", msg, "PlaceOrient");
                fix.OptionalArgs = "NPS 80";
                msg.AuditQuickFixes.Add(fix);
            }
        }
    }
}
