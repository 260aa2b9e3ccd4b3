/*
 * Reports errors for nDTC controllers and for ARP controllers with a DTC option by walking wire
 * runs in the connection graph. Logic first looks up the CAT5 and low-voltage wire definitions.
 * GetNDTCAuditNodes then sorts the edges touching those controllers into CAT5, ARP and low-voltage
 * lists. Each nPWS product is checked for a PS 150 on its low-voltage insert run.
 * NDTCAuditCAT5Walk adds up device counts and looks for network-level products along each CAT5 or
 * ARP run. PerformAudit wraps Logic with the base class steps and stores the result in Messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;


namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// This audit checks that nDTC devices have power
    /// and are not connected to networks.
    /// </summary>
    public class NdtcAudit : Audit
    {
        /// <summary>
        /// Held as given at construction and read again on each PerformAudit call.
        /// </summary>
        private IEnumerable<ProductInformation> productDefinitions;
        private IEnumerable<Edge> connections;

        public NdtcAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections) : base()
        {
            Info = new AuditMetaData()
            {
                Name = "nDTC Audits",
                Description = "Check that nDTCs have a power supply, aren't networked, and don't have too many connected devicecs.",
                Category = AuditMetaData.Kind.nLight,
            };
            Requirements.HasConnections = true;
            Requirements.HasNlight = true;
            Requirements.HasNDTC = true;
            this.connections = connections;
            this.productDefinitions = productDefinitions;
        }

        public override List<AuditMessage> PerformAudit()
        {
            // The base call runs before Logic, and AddMetaDataToMessages runs after Messages is
            // replaced, so the metadata is attached to the messages from this run.
            base.PerformAudit();
            Messages = Logic(this.productDefinitions, connections);
            AddMetaDataToMessages();
            return Messages;
        }

        /// <summary>
        /// Static and internal, so the rules can be run directly on a product list and an edge list
        /// without building the audit object. Throws ArgumentNullException when either argument is
        /// null, and returns an empty list when the CAT5 or the low-voltage wire definition cannot
        /// be found.
        /// </summary>
        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections)
        {
            List<AuditMessage> messages = new List<AuditMessage>();

            if (productDefinitions == null || connections == null)
            {
                throw new ArgumentNullException();
            }

            var ndtcProdCat5WireType = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.CAT5);
            var ndtcProdLVWireType = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.LowVoltage);
            if(ndtcProdCat5WireType == null || ndtcProdLVWireType == null)
            {
                return messages;
            }

            var ndtcCat5Edges = new List<Edge>();
            var ndtcArpEdges = new List<Edge>();
            var ndtcLVEdges = new List<Edge>();
            // The three lists are passed by ref but stay the empty lists made here when no nDTC or
            // ARP DTC product exists.
            GetNDTCAuditNodes(productDefinitions, connections, ref ndtcCat5Edges, ref ndtcArpEdges, ref ndtcLVEdges, ndtcProdCat5WireType.ID, ndtcProdLVWireType.ID);

            // Matching ignores case on the catalog text. The query is deferred, so it is evaluated
            // again each time Contains is called in the run check below.
            var ps150Ids = productDefinitions.Where(x => x.Catalog != null && x.Catalog.ToLower().Contains("ps 150")).Select(x =>  x.ID);

            //maybe redundant next check but doesn't hurt
            foreach (var product in productDefinitions)
            {
                if (product != null && product.Catalog != null && product.Catalog.ToLowerInvariant().Contains("npws"))
                {
                    // Every placed product, on any run, whose ProductID is this nPWS definition is
                    // checked on its own and can raise its own message.
                    foreach (var nPWS in IXRARIX.SharedData.Data.Edge.GetRunProducts(connections).Where(x => x.ProductID == product.ID))
                    {
                        var found_ps150 = false;
                        //insert walk stuck in a foreach for now as maybe it will change in the future, but it's all one insert.
                        var insert = IXRARIX.SharedData.Data.Edge.GetInsertEdge(nPWS, ndtcProdLVWireType.ID,connections);
                        if(insert != null)
                        {
                            // Walks the whole run from that insert edge and succeeds when any
                            // product on it is one of the PS 150 definitions.
                            found_ps150 = IXRARIX.SharedData.Data.Edge.GetRunProducts(IXRARIX.SharedData.Data.Edge.GetNodeRun(insert, connections, false)).Where(x => ps150Ids.Contains(x.ProductID)).Count() > 0;
                        }

                        // A missing insert edge leaves found_ps150 false, so an unwired nPWS is
                        // reported the same way as one wired to a run with no PS 150.
                        if (!found_ps150)
                        {
                            var msg = new AuditMessage(string.Format("nDTC needs to be connected to a PS 150 power supply via low voltage wire"), new List<Entity>() { nPWS });
                            msg.Type = AuditMessage.MessageType.Error;
                            msg.Description = string.Format("nDTC needs PS 150");
                            AddBusPowerQuickFix(msg,productDefinitions);
                            messages.Add(msg);
                        }
                    }
                }

            }

            //Check for too many devices on one nDTC
            //Check for Network
            if (ndtcCat5Edges.Count > 0 || ndtcArpEdges.Count > 0)
            {
                // Each nDTC CAT5 edge gets fresh counters, so the totals are per run walked. An
                // edge with nDTC products at both ends appears twice in the list and is walked
                // twice.
                foreach (var edge in ndtcCat5Edges)
                {
                    var deviceCount = 0;
                    var hasNetwork = false;
                    NDTCAuditCAT5Walk(edge, productDefinitions, connections, ref hasNetwork, ref deviceCount);
                    // The limit is strict: NetworkSize values summing to 127 pass, while 100 + 28
                    // = 128 raises the error.
                    if (deviceCount > 127)
                    {
                        var msg = new AuditMessage(string.Format($"nDTC devices cannot handle over 127 digital devices"), new List<Entity>() { edge.From });
                        msg.Type = AuditMessage.MessageType.Error;
                        msg.Description = string.Format($"nDTC has over 127 devices");
                        messages.Add(msg);
                    }
                    if (hasNetwork)
                    {
                        var msg = new AuditMessage(string.Format($"nDTC devices cannot be connected to network devices like nBRG/nECY"), new List<Entity>() { edge.From });
                        msg.Type = AuditMessage.MessageType.Error;
                        msg.Description = string.Format($"nDTC connected to network device");
                        AuditQuickFix.AddEraseConnectionFixForNode(msg, edge);
                        messages.Add(msg);
                    }
                }
                // ARP edges are collected whatever their wire type, and only the network check is
                // applied to them.
                foreach (var edge in ndtcArpEdges)
                {
                    var pcount = 0;
                    var hasNetwork = false;
                    NDTCAuditCAT5Walk(edge, productDefinitions, connections, ref hasNetwork, ref pcount);
                    if (hasNetwork)
                    {
                        var msg = new AuditMessage(string.Format($"ARPs with DTC option cannot be connected to network devices like nBRG/nECY"), new List<Entity>() { edge.From });
                        msg.Type = AuditMessage.MessageType.Error;
                        msg.Description = string.Format($"ARP DTC connected to network device");
                        AuditQuickFix.AddEraseConnectionFixForNode(msg, edge);
                        messages.Add(msg);
                    }
                }
            }
            return messages;
        }

        /// <summary>
        /// Always adds the SmartConnect fix first, then one PlaceOrient fix. When the products hold
        /// no PS 150 definition, the catalog string "PS 150" is passed as OptionalArgs. Otherwise
        /// the first matching ProductInformation object is passed, and its catalog text is used in
        /// the fix label.
        /// </summary>
        private static void AddBusPowerQuickFix(AuditMessage msg, IEnumerable<ProductInformation> products)
        {
            msg.AuditQuickFixes.Add(new AuditQuickFix("Connect to existing Power Supply", msg, "SmartConnect"));
            var ps150 = products.Where(x => x.Catalog != null && x.Catalog.ToUpper().Contains("PS 150")).FirstOrDefault();
            if (ps150 == null)
            {
                var qfix = new AuditQuickFix("Place PS 150 (Power Supply)", msg, "PlaceOrient");
                qfix.OptionalArgs = "PS 150";
                msg.AuditQuickFixes.Add(qfix);
            }
            else
            {
                var qfix = new AuditQuickFix(string.Format("Place {0}", ps150.Catalog), msg, "PlaceOrient");
                qfix.OptionalArgs = ps150;
                msg.AuditQuickFixes.Add(qfix);
            }
        }

        /// <summary>
        /// Control-type products are split into nDTC IDs (by IsNDTC) and ARP DTC IDs (catalog
        /// starts with "arp" and contains "dtc", ignoring case). IsNDTC is tested first, so a
        /// product matching both counts only as an nDTC. Edges are then chosen by the product at
        /// either end, matching the wire ID for the nDTC lists but any wire for ARP.
        /// </summary>
        private static void GetNDTCAuditNodes(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections,
            ref List<Edge> ndtcCat5Nodes, ref List<Edge> arpNodes, ref List<Edge> ndtcLVNodes, Guid cat5WireID, Guid lvWireID)
        {
            //look and see if the product is an nDTC or an ARP with DTC option
            HashSet<Guid> ndtcProdIDs = new HashSet<Guid>();
            HashSet<Guid> arpProdIDs = new HashSet<Guid>();
            foreach (var prod in productDefinitions.Where(x => x.Kind == ProductDefinition.ProductType.Control))
            {
                if (prod.IsNDTC())
                {
                    ndtcProdIDs.Add(prod.ID);
                }
                else if (prod.Catalog != null)
                {
                    var cLower = prod.Catalog.ToLower();
                    if (cLower.StartsWith("arp") && cLower.Contains("dtc"))
                    {
                        arpProdIDs.Add(prod.ID);
                    }
                }
            }

            // When neither set has IDs, the ref lists are left untouched and stay the caller's
            // empty lists.
            if (ndtcProdIDs.Count > 0 || arpProdIDs.Count > 0)
            {
                ndtcCat5Nodes = connections.Where(x => ndtcProdIDs.Contains(x.From.ProductID) && x.WireDefinition == cat5WireID).ToList();
                var cat5Nodes = connections.Where(x => ndtcProdIDs.Contains(x.To.ProductID) && x.WireDefinition == cat5WireID).ToList();
                ndtcCat5Nodes.AddRange(cat5Nodes);

                ndtcLVNodes = connections.Where(x => ndtcProdIDs.Contains(x.From.ProductID) && x.WireDefinition == lvWireID).ToList();
                var lvNodes = connections.Where(x => ndtcProdIDs.Contains(x.To.ProductID) && x.WireDefinition == lvWireID).ToList();
                ndtcLVNodes.AddRange(lvNodes);

                arpNodes = connections.Where(x => arpProdIDs.Contains(x.From.ProductID)).ToList();
                var arpNodesWhere = connections.Where(x => arpProdIDs.Contains(x.To.ProductID)).ToList();
                arpNodes.AddRange(arpNodesWhere);
            }
        }



        /// <summary>
        /// Adds to the caller's counters instead of resetting them, and only ever sets hasNetwork
        /// to true, so each caller starts a walk at zero and false. Run products with no matching
        /// definition are skipped and add nothing.
        /// </summary>
        private static void NDTCAuditCAT5Walk(Edge node, IEnumerable<ProductInformation> productDefinitions,
            IEnumerable<Edge> connections, ref bool hasNetwork, ref int deviceCount)
        {
            //From and To are not order dependent
            var currentRun = Edge.GetRunProducts(Edge.GetNodeRun(node, connections, false));
            for (var i = 0; i < currentRun.Length; i++)
            {
                var insert = currentRun[i];
                ProductInformation product = productDefinitions.Where(x => x.ID == insert.ProductID).FirstOrDefault();
                if (product != null)
                {
                    if (product.IsNetworkLevel())
                    {
                        hasNetwork = true;
                    }
                    if (product.Connectivity != null)
                    {
                        // NetworkSize is added once for each product on the run, so a product type
                        // placed three times adds its size three times.
                        deviceCount += product.Connectivity.NetworkSize;
                    }
                }
            }
        }
    }
}
