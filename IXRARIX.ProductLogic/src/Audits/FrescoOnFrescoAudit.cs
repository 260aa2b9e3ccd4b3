/*
 * Reports CAT5 runs that join more than one Fresco device, meaning a definition whose uppercased
 * catalog contains "7TSN". Logic finds the CAT5 wire definition, then checks every CAT5 edge that
 * touches a Fresco device. It expands that edge's run over CAT5 edges only and lists the Fresco
 * products on it. A run with two or more of them yields an error message naming all of them, plus
 * an erase-connection fix for the edge that found it. existingDevices keeps the same group from
 * being reported again.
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
    /// Check for Fresco devices sharing one CAT5 run.
    /// </summary>
    public class FrescoOnFrescoAudit : Audit
    {
        private IEnumerable<Edge> connections;
        private IEnumerable<ProductInformation> productDefinitions;

        /// <summary>
        /// Creates the audit.
        /// </summary>
        /// <param name="productDefinitions">product definitions</param>
        /// <param name="connections">graph</param>
        public FrescoOnFrescoAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections) : base()
        {
            Info = new AuditMetaData
            {
                Name = "Fresco On Fresco Audit",
                Description = "Check for Fresco devices connected together by CAT5.",
                Category = AuditMetaData.Kind.Fresco
            };
            this.Requirements.HasConnections = true;
            this.Requirements.HasFresco = true;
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
        /// Throws ArgumentNullException when either input is null. With no definitions, no CAT5
        /// wire or no Fresco definitions, the list is empty.
        /// </summary>
        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefimnitions, IEnumerable<Edge> connections)
        {
            if(productDefimnitions == null || connections == null)
            {
                throw new ArgumentNullException();
            }

            var rtn = new List<AuditMessage>();
            if (productDefimnitions.Count() > 0)
            {
                var wire = IXRARIX.SharedData.Data.ProductInformation.GetWire(productDefimnitions, WireConnectionRule.ConnectionWire.CAT5);
                if(wire == null)
                {
                    return rtn;
                }

                var ids = productDefimnitions.Where(x => x.Catalog != null && x.Catalog.ToUpper().Contains("7TSN")).Select(x => x.ID);

                var existingDevices = new List<ProductLocation>();
                if (ids.Count() > 0)
                {
                    foreach(var node in connections.Where(x => x.WireDefinition == wire.ID && (ids.Contains(x.From.ProductID) || ids.Contains(x.To.ProductID))))
                    {
                        // The run is built from CAT5 edges only, so Fresco devices joined through
                        // other wire types are not counted together.
                        var devicesOnThisRun = Edge.GetRunProducts(Edge.GetNodeRun(node, connections.Where(x=> x.WireDefinition == wire.ID), false)).Where(x => ids.Contains(x.ProductID));
                        if(devicesOnThisRun.Count() > 1)
                        {
                            // warn stays true only when every device on the run was already
                            // reported. For example, after A and B are reported, another edge of
                            // the same run finds A and B again and is skipped. A run of A, B and C
                            // is reported again, though, because C is new.
                            var warn = true;
                            foreach(var product in devicesOnThisRun)
                            {
                                if(!existingDevices.Contains(product))
                                {
                                    warn = false;
                                }
                            }
                            if (!warn)
                            {
                                var msg = new AuditMessage("Fresco on Fresco via CAT5", devicesOnThisRun.Select(x => (Entity)x).ToList());
                                msg.Description = "Cannot be on CAT5 network of another Fresco";
                                msg.Type = AuditMessage.MessageType.Error;

                                AddQuickFix(msg, node);
                                rtn.Add(msg);
                                existingDevices.AddRange(devicesOnThisRun);
                            }
                        }
                    }
                }
            }

            return rtn;
        }

        /// <summary>
        /// Skips a null edge; the helper's return value is not used.
        /// </summary>
        private static void AddQuickFix(AuditMessage msg, Edge node)
        {
            if (node != null)
            {
                AuditQuickFix.AddEraseConnectionFixForNode(msg, node);
            }
        }
    }
}
