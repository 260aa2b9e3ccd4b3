/*
 * Reports Fresco devices, meaning definitions whose uppercased catalog contains "7TSN", that sit
 * on a run reaching any bridge product. Logic builds the set of Fresco IDs, the edges touching a
 * Fresco device at either end, and the bridge IDs chosen by IsBridge. It then passes them to
 * ForbiddenDeviceOnBridge, which walks the run of each Fresco edge. Every offending device is
 * gathered into one error message, so the audit returns at most one message.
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
    /// Check for Fresco devices on a run that reaches a bridge.
    /// </summary>
    public class FrescoOnBridgeAudit : Audit
    {
        private IEnumerable<Edge> connections;
        private IEnumerable<ProductInformation> productDefinitions;

        /// <summary>
        /// Creates the audit.
        /// </summary>
        /// <param name="productDefinitions">product definitions</param>
        /// <param name="connections">graph</param>
        public FrescoOnBridgeAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections) : base()
        {
            Info = new AuditMetaData
            {
                Name = "Fresco On Bridge Audit",
                Description = "Check for Fresco devices connected to a bridge.",
                Category = AuditMetaData.Kind.Fresco
            };
            this.Requirements.HasConnections = true;
            this.Requirements.HasNlight = true;
            this.Requirements.HasNetworkDevices = true;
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
        /// Throws ArgumentNullException when either input is null. Empty definitions, no Fresco
        /// definitions or no Fresco edges give an empty list.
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
                IEnumerable<ProductInformation> Fcs = productDefimnitions.Where(x => x.Catalog != null && x.Catalog.ToUpper().Contains("7TSN"));
                if (Fcs.Count() > 0)
                {
                    IEnumerable<Guid> ids = Fcs.Select(x => x.ID).Distinct();
                    // There is no wire filter here, so an edge of any wire type can lead to a
                    // bridge.
                    IEnumerable<Edge> FcsNodes = connections.Where(x => ids.Contains(x.From.ProductID) || ids.Contains(x.To.ProductID));

                    IEnumerable<Guid> brgIds = productDefimnitions.Where(x => x.IsBridge()).Select(x => x.ID);

                    if (FcsNodes.Count() > 0)
                    {
                        var msg = ForbiddenDeviceOnBridge(FcsNodes, connections, ids, brgIds, WarningText);
                        if (msg != null)
                        {
                            rtn.Add(msg);
                        }
                    }
                }
            }
            

            return rtn;
        }

        /// <summary>
        /// Returns null when there are no bridge IDs, no Fresco edges, or no Fresco edge whose run
        /// has an edge with a bridge at either end. The first hit creates the message, and later
        /// hits only add their device when it is not already listed.
        /// </summary>
        internal static AuditMessage ForbiddenDeviceOnBridge(IEnumerable<Edge> fcsNodes, IEnumerable<Edge> allNodes, IEnumerable<Guid> fcsIds, IEnumerable<Guid> bridgeIds, string warningText)
        {
            AuditMessage auditMessage = null;
            if(bridgeIds != null && bridgeIds.Count() > 0 && fcsNodes != null && fcsNodes.Count() > 0 && fcsNodes != null)
            {
                foreach(var node in fcsNodes)
                {
                    if(IXRARIX.SharedData.Data.Edge.GetNodeRun(node, allNodes, false)
                        .Where(x => bridgeIds.Contains(x.From.ProductID) || bridgeIds.Contains(x.To.ProductID)).Count() > 0){
                        if(auditMessage == null)
                        {
                            Entity entity;
                            // The Fresco end is From when From is Fresco, otherwise To. An edge
                            // joining two Fresco devices therefore adds only its From end.
                            if (fcsIds.Contains(node.From.ProductID)){
                                entity = node.From;
                            }
                            else
                            {
                                entity = node.To;
                            }
                            auditMessage = new AuditMessage($"{warningText} on Bridge", new List<Entity> { entity });
                            auditMessage.Description = "Cannot be on network";
                            auditMessage.Type = AuditMessage.MessageType.Error;
                        }
                        else
                        {
                            Entity entity;
                            if (fcsIds.Contains(node.From.ProductID))
                            {
                                entity = node.From;
                            }
                            else
                            {
                                entity = node.To;
                            }

                            if (!auditMessage.Entities.Contains(entity))
                            {
                                auditMessage.Entities.Add(entity);
                            }
                        }

                        // Adds an erase-connection fix for each offending edge, so a device
                        // reached by several edges gets several fixes on the one message.
                        AuditQuickFix.AddEraseConnectionFixForNode(auditMessage, node);
                    }
                }
            }

            return auditMessage;
        }

        /// <summary>
        /// Used as the start of the message title, which gives "Fresco on Bridge".
        /// </summary>
        private static string WarningText = "Fresco";
    }
}
