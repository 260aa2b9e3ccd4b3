/*
 * Reports devices on Fresco or nLight AIR wire runs whose bus power draw is not covered by the
 * supply on the same run. Logic looks up the A4 and low-voltage wire definitions and walks every
 * edge that uses either one. It expands each edge to its run with Edge.GetNodeRun and passes each
 * run once to FindUnderPoweredDevices. The wire of the edge that first reaches a run decides
 * whether Fresco or nLight AIR bus power values are read. In those values a positive number is
 * supply and a negative one is a draw, and each run with uncovered draws yields one error message
 * listing those devices.
 */
using IXRARIX.SharedData.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// Check Fresco and nLight AIR runs for devices without enough bus power.
    /// </summary>
    public class FrescoAndNlightAirBuspowerAudit : Audit
    {
        private IEnumerable<Edge> connections;
        private IEnumerable<ProductInformation> productDefinitions;

        /// <summary>
        /// Creates the audit.
        /// </summary>
        /// <param name="productDefinitions">product definitions</param>
        /// <param name="connections">graph</param>
        public FrescoAndNlightAirBuspowerAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections) : base()
        {
            Info = new AuditMetaData
            {
                Name = "Fresco And nLight AIR Buspower Audits",
                Description = "Check both Fresco and nLight AIR devices for bus power.",
                Category = AuditMetaData.Kind.Fresco
            };
            this.Requirements.HasConnections = true;
            this.productDefinitions = productDefinitions;
            this.connections = connections;
        }
        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            this.Messages = Logic(productDefimnitions: this.productDefinitions, connections: this.connections);
            AddMetaDataToMessages();
            return this.Messages;
        }

        /// <summary>
        /// Throws ArgumentNullException when either input is null.
        /// </summary>
        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefimnitions, IEnumerable<Edge> connections)
        {
            if (productDefimnitions == null || connections == null)
            {
                throw new ArgumentNullException();
            }

            var rtn = new List<AuditMessage>();
            
            var fcsWire = ProductInformation.GetWire(productDefimnitions, WireConnectionRule.ConnectionWire.A4);
            var nlWire = ProductInformation.GetWire(productDefimnitions, WireConnectionRule.ConnectionWire.LowVoltage);
            var checkedRuns = new List<Guid>();
            var wireIds = new List<Guid>();
            bool fcsFirst;
            List<Entity> lowPower;
            // This stays Guid.Empty when no A4 wire is defined, so every run is then read with
            // nLight AIR values.
            Guid firstWireId = Guid.Empty;
            if(fcsWire != null)
            {
                firstWireId = fcsWire.ID;
                wireIds.Add(fcsWire.ID);
            }
            if (nlWire != null)
            {
                wireIds.Add(nlWire.ID);
            }
            // With neither wire defined, no edge is checked and the returned list is empty.
            if (wireIds.Count > 0)
            {
                foreach (var node in connections.Where(x => wireIds.Contains(x.WireDefinition)))
                {
                    fcsFirst = node.WireDefinition == firstWireId;
                    var run = Edge.GetNodeRun(node, connections, false);
                    var firstDevice = run.FirstOrDefault();
                    // Records the IDs of every edge in the run. A later run is skipped when its
                    // first edge's ID is already among them.
                    if(firstDevice != null && !checkedRuns.Contains(firstDevice.ID))
                    {
                        checkedRuns.AddRange(run.Select(x => x.ID));
                        lowPower = FindUnderPoweredDevices(productDefimnitions, run, fcsFirst);
                        lowPower.Distinct();
                        if(lowPower.Count() > 0)
                        {
                            var msg = new AuditMessage("Low Power", lowPower);
                            msg.Type = AuditMessage.MessageType.Error;
                            msg.Description = "Not enough bus power available";
                            rtn.Add(msg);
                        }
                    }
                }
            }

            return rtn;
        }

        /// <summary>
        /// Sums every positive value on the run into one supply and collects every product with a
        /// negative value. Products with a zero value, including those without a matching
        /// definition, count as neither. The collected draws are then covered one by one from that
        /// supply.
        /// </summary>
        private static List<Entity> FindUnderPoweredDevices(IEnumerable<ProductInformation> productDefimnitions, IEnumerable<Edge> run, bool FrescoOrNLAir)
        {
            List<Entity> UnderPowered = new List<Entity>();
            double buspower = 0;
            foreach(var product in Edge.GetRunProducts(run))
            {
                double productbuspower = 0;
                if (FrescoOrNLAir)
                {
                    productbuspower = GetFrescoBusPower(product.ProductID, productDefimnitions);
                }
                else
                {
                    productbuspower = GetNLightAirBusPower(product.ProductID, productDefimnitions);
                }

                if(productbuspower < 0)
                {
                    UnderPowered.Add(product);
                }else if(productbuspower > 0)
                {
                    buspower += productbuspower;
                }
            }

            UnderPowered.Distinct();
            // A device is covered only while the remaining supply still holds its whole draw. For
            // example, a supply of 15 and three draws of -6 leave 9, then 3; the third would take
            // it to -3, so it stays in the returned list with every draw after it.
            while(buspower > 0 && UnderPowered.Count > 0)
            {
                // Draws are covered in the order GetRunProducts returned them, and the loop stops
                // at the first draw that does not fit. A large early draw can therefore leave
                // smaller later draws uncovered even when they would fit. The value is looked up
                // again here because the list holds entities, not numbers.
                var device = (ProductLocation)UnderPowered.First();
                double needed;
                if (FrescoOrNLAir)
                {
                    needed = GetFrescoBusPower(device.ProductID, productDefimnitions);
                }
                else
                {
                    needed = GetNLightAirBusPower(device.ProductID, productDefimnitions);
                }
                if (buspower + needed < 0)
                {
                    break;
                }
                buspower += needed;
                UnderPowered.Remove(UnderPowered.First());
            }
            return UnderPowered;
        }

        /// <summary>
        /// Uses the first definition with a matching ID. Returns 0 when no definition matches or it
        /// has no Fresco bus power data.
        /// </summary>
        private static double GetFrescoBusPower(Guid productID, IEnumerable<ProductInformation> products)
        {
            var product = products.Where(x => x.ID == productID).FirstOrDefault();
            if(product != null && product.FrescoBusPower != null)
            {
                return product.FrescoBusPower.Buspower;
            }

            return 0.0;
        }

        /// <summary>
        /// Same lookup as GetFrescoBusPower, but reads the nLight AIR bus power data instead.
        /// </summary>
        private static double GetNLightAirBusPower(Guid productID, IEnumerable<ProductInformation> products)
        {
            var product = products.Where(x => x.ID == productID).FirstOrDefault();
            if (product != null && product.NLightAirBusPower != null)
            {
                return product.NLightAirBusPower.Buspower;
            }

            return 0.0;
        }
    }
}
