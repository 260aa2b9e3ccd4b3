/*
 * Flags nLight networks where bridges are chained past a fixed depth on CAT5 wiring. The
 * constructor stores the product definitions and connection edges, and PerformAudit passes them to
 * the static Logic, which does all the work and can be called directly with the same inputs. From
 * each bridge-to-bridge CAT5 edge, Logic walks the run leading up to it and collects the products
 * found beyond the depth limit. It reports them together in at most one message, whose quick fixes
 * target the first offending edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
    public class NlightBridgeDepthAudit : Audit
    {
        private IEnumerable<ProductInformation> productDefinitions;
        private IEnumerable<Edge> connections;

        public NlightBridgeDepthAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections)
        {
            this.Info = new AuditMetaData()
                {
                    Name = "nLight Bridge Depth Audit",
                    Description = "Check for bridges that are nested more than 9 deep in the network tree.",
                    Category = AuditMetaData.Kind.nLight
                };
            this.Requirements.HasConnections = true;
            this.Requirements.HasNlight = true;
            this.Requirements.HasNetworkDevices = true;
            this.connections = connections;
            this.productDefinitions = productDefinitions;
        }

        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            // The list from Logic replaces this.Messages outright, and AddMetaDataToMessages runs
            // afterwards so it works on that new list.
            this.Messages = Logic(productDefinitions, connections);
            AddMetaDataToMessages();
            return this.Messages;
        }

        internal static List<AuditMessage> Logic(
            IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections)
        {
            // Either input being null throws with no parameter name, while an empty sequence is
            // accepted and yields no message.
            if (productDefinitions == null || connections == null)
            {
                throw new ArgumentNullException();
            }

            int maxBridgeDepth = 9;
            List<AuditMessage> messages = new List<AuditMessage>();

            // If no CAT5 wire definition is found among the products, the audit reports nothing.
            var nlightWire = ProductInformation.GetWire(productDefinitions,
                WireConnectionRule.ConnectionWire.CAT5);

            if (nlightWire != null)
            {
                // Only edges on the CAT5 wire whose two ends are both bridge products serve as
                // starting points. bridgeProds is a deferred query, evaluated again on each
                // Contains call.
                var bridgeProds = productDefinitions.Where(x => x.IsBridge()).Select(x => x.ID);
                var bridgeEdges = connections.Where(x =>
                    x.WireDefinition == nlightWire.ID && bridgeProds.Contains(x.From.ProductID) &&
                    bridgeProds.Contains(x.To.ProductID)).ToList();
                // Holds the IDs of edges already covered by an earlier walk, so a bridge edge that
                // lay on a previous run is not walked a second time.
                List<Guid> previouslyChecked = new List<Guid>();
                List<Entity> distantProducts = new List<Entity>();
                List<Edge> startNodes = new List<Edge>();

                foreach (var bridgeEdge in bridgeEdges)
                {
                    if (!previouslyChecked.Contains(bridgeEdge.ID))
                    {
                        var runBeforeNode = Edge.GetRunBeforeNode(bridgeEdge, connections);
                        previouslyChecked.AddRange(runBeforeNode.Select(x => x.ID));
                        var runProducts = Edge.GetRunProducts(runBeforeNode);

                        if (runProducts.Count() > maxBridgeDepth)
                        {
                            startNodes.Add(bridgeEdge);
                            // Products past the first nine are the offenders. With 12 products in
                            // the run, Skip(9) leaves the last three, and Take(12 - 9) keeps
                            // exactly those three.
                            distantProducts.AddRange(runProducts.Skip(maxBridgeDepth).Take(runProducts.Count() - maxBridgeDepth));
                        }
                    }
                }
                
                // All offending runs collapse into one message, and only the first offending start
                // edge receives the erase-connection fix.
                if (distantProducts.Count() > 0)
                {
                    AuditMessage msg = new AuditMessage("Bridge Depth Limit Exceeded", distantProducts);
                    msg.Description = $"More than {maxBridgeDepth} bridges deep";
                    AddQuickFix(msg, startNodes.First());
                    messages.Add(msg);
                }
            }
            
            return messages;
        }

        private static void AddQuickFix(AuditMessage msg, Edge node)
        {
            // Offers erasing the connection at the given edge, followed by a whole-project
            // auto-network fix identified by the NetworkAll key.
            AuditQuickFix.AddEraseConnectionFixForNode(msg, node);
            msg.AuditQuickFixes.Add(new AuditQuickFix("Auto-network project", msg, "NetworkAll"));
        }
    }
}
