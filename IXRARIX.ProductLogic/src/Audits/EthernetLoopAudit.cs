/*
 * Warns when Ethernet and PoE cables together form a closed loop. Logic needs both wire
 * definitions and finds the nodes touched by edges of both kinds. From every Ethernet or PoE edge
 * at such a node it runs a depth-first WalkPathForLoop toward the edge's To end, and failing that
 * toward its From end. All edges whose walk meets an already visited node are gathered into one
 * warning.
 */
using Newtonsoft.Json;
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// Audit class
    /// </summary>
    public class EthernetLoopAudit : Audit
    {
        private IEnumerable<Edge> connections;
        private IEnumerable<ProductInformation> productDefinitions;
        public EthernetLoopAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections)
        {
            Info = new AuditMetaData()
            {
                Name = $"Ethernet/PoE Loop Audit",
                Description = "Check that users have not created a loop using the Ethernet and PoE cables.",
                Category = AuditMetaData.Kind.Advanced,
                CanIgnore = true
            };
            Requirements.HasConnections = true;
            this.productDefinitions = productDefinitions;
            this.connections = connections;
        }
        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            Messages = Logic(productDefinitions, connections);
            AddMetaDataToMessages();
            return Messages;
        }
        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> wireTypes, IEnumerable<Edge> connections)
        {
            if (wireTypes == null || connections == null)
            {
                throw new ArgumentNullException();
            }

            Guid ethernetWireID = Guid.Empty;
            Guid poeWireID = Guid.Empty;

            List<AuditMessage> msgs = new List<AuditMessage>();
            var w = ProductInformation.GetWire(wireTypes, WireConnectionRule.ConnectionWire.CAT5Ethernet);
            if (w != null)
            {
                ethernetWireID = w.ID;
            }
            w = ProductInformation.GetWire(wireTypes, WireConnectionRule.ConnectionWire.POE);
            if (w != null)
            {
                poeWireID = w.ID;
            }
            // If either wire definition is missing, the audit reports nothing, even for a loop
            // made of one wire type alone.
            if (poeWireID != Guid.Empty && ethernetWireID != Guid.Empty)
            {

                //Walk down Ethernet
                var wireids = new Guid[] { ethernetWireID, poeWireID };
                var ethernetEdges = connections.Where(x => x.WireDefinition == ethernetWireID);
                var fromEthernet = ethernetEdges.Select(x => x.From.ID).ToList();
                fromEthernet.AddRange(ethernetEdges.Select(x => x.To.ID));
                var uniqueFromEtherNet = fromEthernet.Distinct();

                var poeEdges = connections.Where(x => x.WireDefinition == poeWireID);
                var fromPoe = poeEdges.Select(x => x.From.ID).ToList();
                fromPoe.AddRange(poeEdges.Select(x => x.To.ID));
                var uniqueFromPoe = fromPoe.Distinct();

                // flaggedConnections is the full set of Ethernet and PoE edges the walk may
                // follow, not a list of results.
                List<Edge> flaggedConnections = poeEdges.ToList();
                flaggedConnections.AddRange(ethernetEdges);

                List<Edge> toFlag = new List<Edge>();


                if (ethernetEdges.Count() > 0 && poeEdges.Count() > 0)
                {
                    //a connection from each that are common in both lists
                    var commonGuids = uniqueFromPoe.Intersect(uniqueFromEtherNet);
                    // Walks start only at nodes carrying both an Ethernet and a PoE edge, so a
                    // loop is found only if a walk from such a node reaches it.
                    if (commonGuids.Count() > 0)
                    {
                        foreach (Guid product in commonGuids)
                        {
                            // An edge touching two such nodes is walked once per node, so toFlag
                            // may hold it twice.
                            foreach (var edge in connections.Where(x => (wireids.Contains(x.WireDefinition)) && (x.From.ID == product || x.To.ID == product)))
                            {
                                HashSet<Guid> visitedIds = new HashSet<Guid>();
                                if (WalkPathForLoop(edge, flaggedConnections, wireids, true, ref visitedIds))
                                {
                                    toFlag.Add(edge);
                                }
                                else
                                {
                                    // The up walk starts from an empty set, so nodes seen on the
                                    // way down do not count as revisits.
                                    visitedIds.Clear();
                                    if (WalkPathForLoop(edge, flaggedConnections, wireids, false, ref visitedIds))
                                    {
                                        toFlag.Add(edge);
                                    }
                                }
                            }
                        }

                        if (toFlag.Count() > 0)
                        {
                            // The From entity of every flagged edge is listed in a single warning,
                            // duplicates included.
                            var loopMsg = new AuditMessage("Ethernet and POE Loop", toFlag.Select(x => x.From).ToList<Entity>());
                            loopMsg.Description = "Cannot create a connection loop using Ethernet and POE wire types.";
                            loopMsg.Type = AuditMessage.MessageType.Warning;
                            msgs.Add(loopMsg);
                        }
                    }

                }
            }

            return msgs;
        }
        /// <summary>
        /// Recursive function which walks the path of two lists of connections to find a duplicate resulting in a loop
        /// </summary>
        /// <param name="last">The last known item that was walked</param>
        /// <param name="nodes">list of connections to walk through comparison</param>
        /// <param name="result">Check that we haven't been to this input previously to avoid infinite loops</param>
        private static bool WalkPathForLoop(Edge last, IEnumerable<Edge> nodes, Guid[] wireIds, bool down, ref HashSet<Guid> result)
        {
            // Down leaves the current edge at its To end and up at its From end. From there every
            // other edge is followed either way, so the branches off a node reached on the way up
            // are walked too.
            var at = down ? last.To.ID : last.From.ID;
            // Both ends of last are marked first, so any other edge back to either of them counts
            // as a loop. The one set is shared by every branch of the walk.
            result.Add(down ? last.From.ID : last.To.ID);
            result.Add(at);
            var next = nodes.Where(x => x != last && wireIds.Contains(x.WireDefinition) && (x.From.ID == at || x.To.ID == at));

            foreach (Edge item in next)
            {
                // id is the far end of item, and down is passed as item.From.ID == at so the
                // recursion moves away from at. Example: edges A-B, B-C and C-A walked down from
                // A-B mark A and B. The walk then recurses over B-C to mark C, and C-A finds A
                // already marked and returns true.
                var id = item.From.ID == at ? item.To.ID : item.From.ID;
                if (result.Contains(id) || WalkPathForLoop(item, nodes, wireIds, item.From.ID == at, ref result))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
