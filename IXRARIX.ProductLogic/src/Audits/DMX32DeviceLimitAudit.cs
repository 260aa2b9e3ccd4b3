/*
 * Flags DMX runs that carry more than 32 products before the first device with more than one DMX
 * connection rule. For each end-of-run node that Edge finds, Logic takes the DMX edges leading up
 * to it and reverses them. It then counts products from the start of that list and flags the
 * excess edges, with one message per drawing. Each of those messages carries an erase-connection
 * quick fix for that end node.
 */
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// Audit class
    /// checks that there are not too many devices on one DMX run - recommended limit is 32
    /// </summary>
    public class DMX32DeviceLimitAudit : Audit
    {

        private IEnumerable<Edge> connections;
        private IEnumerable<ProductInformation> productDefinitions;
        /// <summary>
        /// This is a strict bound, so a trim of exactly 32 passes. The message text spells out 32
        /// itself rather than reading this field.
        /// </summary>
        private static int limit = 32;

        public DMX32DeviceLimitAudit(IEnumerable<Edge> connections, IEnumerable<ProductInformation> productDefinitions)
        {
            Info = new AuditMetaData()
            {
                Name = $"DMX 32 Device Limit Audit",
                Description = "Check that the number of connected devices on a DMX run does not exceed 32.",
                Category = AuditMetaData.Kind.DMX,
                CanIgnore = true
            };
            Requirements.HasConnections = true;
            this.connections = connections;
            this.productDefinitions = productDefinitions;
        }
        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            Messages = Logic(connections, productDefinitions);
            AddMetaDataToMessages();
            return Messages;
        }
        internal static List<AuditMessage> Logic(IEnumerable<Edge> connections, IEnumerable<ProductInformation> productDefinitions)
        {
            if (productDefinitions == null || connections == null)
            {
                throw new ArgumentNullException();
            }

            List<AuditMessage> msgs = new List<AuditMessage>();
            var wire = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.DMX);
            if (wire == null)
            {
                return msgs;
            }
            var ends = Edge.GetEndOfRunNodes(connections, wire.ID);

            if (ends != null && ends.Count() > 0)
            {
                foreach (var end in ends)
                {
                    //Walk Backwards to the other end
                    List<Edge> reverse = Edge.GetRunBeforeNode(end, connections.Where(x => x.WireDefinition == wire.ID)).ToList();
                    // Reverse works in place on the list made by ToList, so inserts and the
                    // GetRange below both use the reversed order.
                    reverse.Reverse();

                    var inserts = Edge.GetRunProducts(reverse);

                    // trim counts products up to, but not including, the first one whose DMX
                    // connection rule has more than one entry. A product with no definition or no
                    // DMX rule still counts toward trim.
                    var trim = 0;
                    foreach (var prod in inserts)
                    {
                        var prodInfo = productDefinitions.FirstOrDefault(x => x.ID == prod.ProductID);
                        if (prodInfo != null && prodInfo.Connectivity != null && prodInfo.Connectivity.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.DMX) && prodInfo.Connectivity.WireConnectionRules[WireConnectionRule.ConnectionWire.DMX].Count > 1)
                        {
                            break;
                        }
                        trim++;
                    }

                    List<Edge> toFlag = new List<Edge>();
                    if (trim > limit)
                    {
                        // The first trim - limit edges of the reversed list are flagged; for
                        // example, a trim of 40 flags the edges at indexes 0 to 7.
                        toFlag.AddRange(reverse.GetRange(0, trim - limit));
                    }

                    if (toFlag.Count > 0)
                    {
                        // Flagged edges are grouped by the drawing of their From end. Each group
                        // gets its own message, each message gets the same erase fix for end, and
                        // only To entities are listed.
                        var ordered = toFlag.OrderBy(x => x.From.DrawingID);
                        var last = Guid.Empty;
                        AuditMessage cur = null;
                        foreach (var edge in ordered)
                        {
                            if (last != edge.From.DrawingID)
                            {
                                last = edge.From.DrawingID;
                                cur = new AuditMessage("Device Run Limit Exceeded", new List<Entity>());
                                cur.Description = "More than 32 DMX Devices";
                                msgs.Add(cur);
                                AuditQuickFix.AddEraseConnectionFixForNode(cur, end);
                            }

                            if (cur != null)
                            {
                                if (edge.To != null && !cur.Entities.Contains(edge.To))
                                {
                                    cur.Entities.Add(edge.To);
                                }
                            }
                        }
                    }
                }
            }
            return msgs;
        }
    }
}
