/*
 * Warns when the nLight devices counted along a CAT5 run total more than 128. Logic resolves the
 * Modulus, internal Modulus and CAT5 wire definitions and collects the edges where counting
 * starts. It then walks each run's products in order, keeping a running total, and gathers every
 * product at which that total is above 128 into one warning. Modulus head units count as 17 plus
 * their attached sensors, which CountConnectedModulusSensors finds by following the Modulus wire
 * to the internal Modulus run. A network-level bridge resets the running total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;
using Newtonsoft.Json;

namespace IXRARIX.ProductLogic.Audits
{
    public class Nlight128DeviceLimitAudit : Audit
    {
        private IEnumerable<ProductInformation> productDefinitions;
        private IEnumerable<Edge> connections;

        public Nlight128DeviceLimitAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections)
        {
            Info = new AuditMetaData() {
                Name = "nLight 128 Device Limit Audit",
                Description = "Check that the number of nLight devices on a CAT5 run does not exceed 128.",
                Category = AuditMetaData.Kind.nLight
            };

            Requirements.HasConnections = true;
            Requirements.HasNlight = true;
            this.connections = connections;
            this.productDefinitions = productDefinitions;
        }

        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();

            Messages = Logic(productDefinitions, connections);

            AddMetaDataToMessages();

            return Messages;
        }

        /// <summary>
        /// Without a CAT5 wire definition this returns an empty list. A missing Modulus or internal
        /// Modulus wire leaves its ID as Guid.Empty, and that ID is still passed on to sensor
        /// counting.
        /// </summary>
        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections)
        {
            // arg null check
            if (productDefinitions == null || connections == null)
            {
                throw new ArgumentNullException();
            }

            // messages to display
            List<AuditMessage> outputMessages = new List<AuditMessage>();
            // id of modulus cables
            Guid modulusWireID = Guid.Empty;
            // id of nlightccc cables
            Guid nlightCCCWireID = Guid.Empty;

            // look for ids
            var modulusWire = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.Modulus);
            if (modulusWire != null)
            {
                modulusWireID = modulusWire.ID;
            }

            var nlightCCCWire = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.InternalModulus);
            if (nlightCCCWire != null)
            {
                nlightCCCWireID = nlightCCCWire.ID;
            }

            var nlightWireAll = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.CAT5);
            if (nlightWireAll != null)
            {

                // lists and dicts to track audit info
                List<Entity> overLimitCabinets = new List<Entity>();
                List<Edge> abortConnections = new List<Edge>();
                // A top-level CAT5 edge starts a count only when its source product has a
                // definition and is not network level.
                var topLevelNodes = Edge.GetTopLevelNodes(connections, nlightWireAll.ID);

                foreach (var node in topLevelNodes)
                {
                    var nodeProduct = productDefinitions.Where(x => x.ID == node.From.ProductID).FirstOrDefault();

                    if (nodeProduct != null && !nodeProduct.IsNetworkLevel())
                    {
                        abortConnections.Add(node);
                    }
                }

                var networkLevelIDs = productDefinitions.Where(x => x.IsNetworkLevel()).Select(x => x.ID);

                // Also starts counts at CAT5 edges that go from a network-level product to a
                // non-network-level one, so runs fed from network equipment are counted from their
                // first device.
                var networkLevelNodes = connections.Where(x => x.WireDefinition == nlightWireAll.ID && networkLevelIDs.Contains(x.From.ProductID) && !networkLevelIDs.Contains(x.To.ProductID)).ToList();
                abortConnections.AddRange(networkLevelNodes);

                foreach (var abortConnection in abortConnections)
                {
                    // Each starting edge gets its own fresh total. A product lying on two counted
                    // runs can therefore be flagged twice.
                    var linkedProducts = Edge.GetRunProducts(Edge.GetNodeRun(abortConnection, connections, true));
                    // deviceCount is not reset for each product. A product with no definition, or
                    // a bridge, adds whatever value the previous product set, which is 1 at the
                    // start of a run.
                    int deviceCount = 1;
                    int runDeviceCount = 0;

                    foreach (var product in linkedProducts)
                    {
                        var p = productDefinitions.Where(x => x.ID == product.ProductID).FirstOrDefault();
                        if (p != null)
                        {
                            if (p.IsNetworkLevel() && p.IsBridge())
                            {
                                runDeviceCount = 0;
                            }
                            else if (p.IsModulusHeadUnit())
                            {
                                // A head unit with three counted sensors adds 20.
                                deviceCount = 17;
                                deviceCount += CountConnectedModulusSensors(product, modulusWireID, nlightCCCWireID, connections, productDefinitions);
                            }
                            else
                            {
                                deviceCount = p.DeviceCount();
                            }
                        }

                        runDeviceCount += deviceCount;

                        // Every product at which the total is above 128 is flagged, not only the
                        // first. With products of 50 each, the totals run 50, 100, 150, so the
                        // third product and any later ones are listed.
                        if (runDeviceCount > 128)
                        {
                            overLimitCabinets.Add(product);
                        }
                    }
                }

                // All flagged products from all runs go into a single warning.
                if (overLimitCabinets.Count > 0)
                {
                    AuditMessage msg = new AuditMessage("Device Run Limit Exceeded", overLimitCabinets);
                    msg.Description = "Beyond Limit";
                    msg.Type = AuditMessage.MessageType.Warning;

                    outputMessages.Add(msg);
                }
            }

            return outputMessages;
        }

        /// <summary>
        /// Takes the insert's Modulus edge, follows that run to its last node, takes that node's
        /// internal Modulus edge, and sums DeviceCount over the Control products along the run from
        /// there. If either edge is missing, the result is 0.
        /// </summary>
        private static int CountConnectedModulusSensors(ProductLocation insert, Guid modWireID, Guid internalModID, IEnumerable<Edge> connections, IEnumerable<ProductInformation> productDefinitions)
        {
            int sensorCount = 0;

            // find the modulus wire on the insert, then that headend to headend run, then the last node of that run
            var cat5Edge = Edge.GetInsertEdge(insert, modWireID, connections);
            if (cat5Edge == null)
            {
                return 0;
            }
            var lastCat5Edge = Edge.GetInsertEdge(Edge.GetNodeRun(cat5Edge, connections, false).Last().To, internalModID, connections);
            if (lastCat5Edge == null)
            {
                return 0;
            }


            var subRun = Edge.GetRunProducts(Edge.GetNodeRun(lastCat5Edge, connections, false));
            


            // Products without a definition, or of another kind, add nothing. For example, Control
            // products counting 2, 2 and 3 sum to 7, which the cap below turns into 5.
            for (int i = 0; i < subRun.Length; i++)
            {
                var lastRunNode = subRun[i];
                var endOfRunProduct = productDefinitions.Where(x => x.ID == lastRunNode.ProductID).FirstOrDefault();
                if (endOfRunProduct != null && endOfRunProduct.Kind == ProductDefinition.ProductType.Control )
                {
                    sensorCount += endOfRunProduct.DeviceCount();
                }
            }

            return Math.Min(5, sensorCount); // cant be more than 5 sensors on a module
        }
    }
}
