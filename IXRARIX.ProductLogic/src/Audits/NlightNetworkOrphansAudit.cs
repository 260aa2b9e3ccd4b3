/*
 * Checks nLight CAT5 wiring by looking at where each run starts. PerformAudit calls the base
 * first, then replaces Messages with the list built by the static Logic. Logic works only on the
 * three sequences the constructor stored. A run that starts at a bridge always produces a warning.
 * A run that starts at an ordinary device produces a message only when a gateway controller is
 * actually placed in the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// Reports bridges at the top of a CAT5 run, and runs not reaching a bridge when the project
    /// places a gateway controller.
    /// </summary>
    public class NlightNetworkOrphansAudit : Audit
    {
        private IEnumerable<ProductInformation> productDefinitions;
        private IEnumerable<Edge> connections;
        private IEnumerable<ProductLocation> locations;

        /// <summary>
        /// Only stores the sequences. Nothing is checked or enumerated until PerformAudit, so a
        /// null input fails there.
        /// </summary>
        public NlightNetworkOrphansAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, IEnumerable<ProductLocation> locations)
        {
            this.Info = new AuditMetaData()
                {
                    Name = "Network Orphans Audit",
                    Description = "Check that all CAT5 nLight runs connect to a system controller if there is one in the project.",
                    Category = AuditMetaData.Kind.nLight
                };
            this.Requirements.HasConnections = true;
            this.Requirements.HasNlight = true;
            this.Requirements.HasNetworkDevices = true;
            this.connections = connections;
            this.productDefinitions = productDefinitions;
            this.locations = locations;
        }

        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            this.Messages = Logic(productDefinitions, connections, locations);
            AddMetaDataToMessages();
            return this.Messages;
        }

        internal static List<AuditMessage> Logic(
            IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections,
            IEnumerable<ProductLocation> locations)
        {
            if (productDefinitions == null || connections == null || locations == null)
            {
                // Empty sequences pass this check; only null is rejected.
                throw new ArgumentNullException();
            }

            List<AuditMessage> messages = new List<AuditMessage>();

            // A controller must be both network-level and a gateway. These lazy queries are
            // evaluated again for every location that the placement check tests.
            var controllers = productDefinitions.Where(x => x.IsNetworkLevel() && x.IsGateway());
            var controllerIds = controllers.Select(x => x.ID);
            // A controller only counts if it is actually placed, not merely defined.
            bool projectHasController = locations.Where(x => controllerIds.Contains(x.ProductID)).Count() > 0;

            // Find all nLight runs
            HashSet<Guid> checkedNodes = new HashSet<Guid>();
            // Without a CAT5 wire definition no run is examined, and the list returns empty.
            var nlightWire = ProductInformation.GetWire(productDefinitions,
                WireConnectionRule.ConnectionWire.CAT5);
            if (nlightWire != null)
            {
                var nodes = Edge.GetTopLevelNodes(connections, nlightWire.ID);
                foreach (var startNode in nodes)
                {
                    // Several top-level edges can start at the same location, and this check
                    // reports it only once.
                    if (!checkedNodes.Contains(startNode.From.ID))
                    {
                        // The start is marked before the product lookup. So a repeated start
                        // location is skipped even if its first visit matched no product.
                        checkedNodes.Add(startNode.From.ID);
                        // A location whose product ID matches no definition produces no message.
                        var fromProd = productDefinitions.Where(x => x.ID == startNode.From.ProductID).FirstOrDefault();

                        if (fromProd != null)
                        {
                            // An isolated bridge is always reported, even in projects without a
                            // controller.
                            if (fromProd.IsBridge())
                            {
                                // Raised even in projects without a controller, and typed as a
                                // Warning.
                                AuditMessage msg = new AuditMessage("Isolated Bridge", new List<Entity>() { startNode.From });
                                msg.Description = "Bridge not connected to nECY/nGWY";
                                msg.Type = AuditMessage.MessageType.Warning;
                                AddQuickFix(msg);
                                messages.Add(msg);
                            }
                            else if (!fromProd.IsTimeClockControl() && !fromProd.IsNetworkLevel() && projectHasController)
                            {
                                // Time clock controls and network-level devices are exempt. For
                                // example, with no placed gateway this branch never runs. This
                                // message keeps AuditMessage's default type.
                                AuditMessage msg = new AuditMessage("Not networked", new List<Entity>() { startNode.From });
                                msg.Description = "Run not connected to bridge";
                                AddQuickFix(msg);
                                messages.Add(msg);
                            }
                        }
                    }
                }
            }
            
            return messages;
        }

        private static void AddQuickFix(AuditMessage msg)
        {
            // Every message gets both fixes: a project-wide one keyed by the NetworkAll string,
            // and a Network fix limited to this message's entities.
            msg.AuditQuickFixes.Add(new AuditQuickFix("Auto-network project", msg, "NetworkAll"));
            msg.AuditQuickFixes.Add(new AuditQuickFix("Network", msg, AuditQuickFix.FixType.Network) { Entities = msg.Entities });
        }
    }
}
