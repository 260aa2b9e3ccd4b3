/*
 * Flags ethernet runs on which more than 20 gateway products sit in one unbroken stretch. Logic
 * finds the CAT5 ethernet wire definition and takes each ethernet edge not already covered by an
 * earlier run. It walks that edge's full run with Edge.GetNodeRun and counts gateways in run
 * order, restarting the count at each LAN cloud and stopping at any other known product.
 * PerformAudit calls the base method, runs Logic on the stored inputs and then adds metadata to
 * the resulting messages.
 */
using IXRARIX.SharedData.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// This audit checks that no more than 20 nECYs
    /// are daisy chained together with ethernet.
    /// </summary>
    public class NecyDaisyChainLimitAudit : Audit
    {
        private IEnumerable<ProductInformation> productDefinitions;
        private IEnumerable<Edge> connections;

        public NecyDaisyChainLimitAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections) : base()
        {
            Info = new AuditMetaData()
            {
                Name = "nECY Daisy Chain Limit Audit",
                Description = "Check that the number of nECYs daisy chained together does not exceed 20.",
                Category = AuditMetaData.Kind.nLight,
            };
            Requirements.HasConnections = true;
            Requirements.HasNlight = true;
            Requirements.HasNetworkDevices = true;
            this.connections = connections;
            this.productDefinitions = productDefinitions;
        }

        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            Messages = Logic(this.productDefinitions, connections);
            AddMetaDataToMessages();
            return Messages;
        }

        /// <summary>
        /// Throws ArgumentNullException when either input is null, and returns no messages when no
        /// CAT5 ethernet wire definition exists.
        /// </summary>
        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections)
        {
            List<AuditMessage> messages = new List<AuditMessage>();

            if(productDefinitions == null || connections == null)
            {
                throw new ArgumentNullException();
            }

            var ethernetWireType = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.CAT5Ethernet);
            if (ethernetWireType == null)
            {
                return messages;
            }

            // Holds the IDs of every edge already walked. A run reached again through another of
            // its edges is skipped, so each run gives at most one message.
            var unique_runs = new List<Guid>();
            foreach (var node in connections.Where(x => x.WireDefinition == ethernetWireType.ID))
            {
                if (unique_runs.Contains(node.ID))
                {
                    continue;
                }
                var nodeRun = Edge.GetNodeRun(node, connections, false);
                unique_runs.AddRange(nodeRun.Select(x => x.ID));
                var nodeChainCount = 0;
                foreach (var insert in Edge.GetRunProducts(nodeRun))
                {
                    // Products with no matching definition are passed over without changing the
                    // count or ending the walk.
                    ProductInformation product = productDefinitions.Where(x => x.ID == insert.ProductID).FirstOrDefault();
                    if (product != null)
                    {
                        if (product.IsLANCloud())
                        {
                            // A stretch already over 20 is kept by breaking here; otherwise the
                            // count restarts. For example, 12 gateways, a LAN cloud and 12 more
                            // gateways end with a count of 12, not 24.
                            if (nodeChainCount > 20)
                            {
                                break;
                            }
                            nodeChainCount = 0;
                        } else if (product.IsGateway())
                        {
                            nodeChainCount++;
                        } else
                        {
                            //end the chain at any other device
                            break;
                        }
                    }
                }
                // Strict limit: 20 gateways pass, 21 alert. A longer stretch before a LAN cloud
                // ends the walk there, so it is flagged too.
                if (nodeChainCount > 20) {
                    // The message lists every product on the run, not only the gateways in the
                    // long stretch.
                    var msg = new AuditMessage($"Cannot have over 20 nECYs connected together with ethernet", Edge.GetRunProducts(nodeRun).Select(x => (Entity)x).ToList());
                    msg.Type = AuditMessage.MessageType.Error;
                    msg.Description = $"Over 20 nECYs daisy-chained";
                    messages.Add(msg);
                }
            }        
            return messages;
        }

    }
}
