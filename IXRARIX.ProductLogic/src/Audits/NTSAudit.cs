using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// Checks project for nTS 7IN NPWS products without a power supply.
    /// </summary>
    public class NTSAudit : Audit
    {

        private IEnumerable<Edge> connections;
        private IEnumerable<ProductInformation> productDefinitions;
        private IEnumerable<ProductLocation> productLocations;

        /// <summary>
        /// Constructor for the NTS Audit class.
        /// </summary>
        /// <param name="productDefinitions">The enumerable of product definitions.</param>
        /// <param name="connections">The enumerable of connections in the net graph.</param>
        /// <param name="productLocations">The enumerable of product locations in the model.</param>
        public NTSAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, IEnumerable<ProductLocation> productLocations)
        {
            Info = new AuditMetaData { Name = "nTS Audit", Description = "Check for nTS devices without power supplies.", Category = AuditMetaData.Kind.nLight };
            Requirements.HasNlight = true;
            this.productDefinitions = productDefinitions;
            this.connections = connections;
            this.productLocations = productLocations;
        }

        /// <summary>
        /// Call Logic with the proper data to perform the audit.
        /// </summary>
        /// <returns>A list of messages describing the results from the audit.</returns>
        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            Messages = Logic(productDefinitions, connections, productLocations);
            AddMetaDataToMessages();
            return Messages;
        }

        /// <summary>
        /// Performs the audit check on nTS product locations.
        /// </summary>
        /// <param name="productDefinitions">The enumerable of product definitions.</param>
        /// <param name="connections">The enumerable of connections in the net graph.</param>
        /// <param name="productLocations">The enumerable of product locations in the model.</param>
        /// <returns>A list of messages describing the results from the audit.</returns>
        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, IEnumerable<ProductLocation> productLocations)
        {
            if (productDefinitions == null)
            {
                // Only the definitions are checked here; null connections or locations fail later
                // when they are enumerated.
                throw new ArgumentNullException();
            }
            List<AuditMessage> messages = new List<AuditMessage>();
            ProductInformation LVwire = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.LowVoltage);

            HashSet<Guid> ntsWithoutPS = new HashSet<Guid>();
            HashSet<Guid> psIDs = new HashSet<Guid>();
            foreach (ProductInformation prodDef in productDefinitions)
            {
                // Catalog matching is case-insensitive, and a null catalog is treated as empty so
                // it matches neither prefix.
                string catalog = prodDef.Catalog == null ? "" : prodDef.Catalog.ToLowerInvariant();
                if (catalog.StartsWith("nts 7in") && catalog.Contains("npws"))
                {
                    ntsWithoutPS.Add(prodDef.ID);
                }
                else if (catalog.StartsWith("fcs ps10"))
                {
                    psIDs.Add(prodDef.ID);
                }
            }
            // Keyed by location ID, so each flagged device can be removed once it turns up in a
            // wire run; whatever is left at the end never sits on any LV wire run.
            Dictionary<Guid, ProductLocation> result = productLocations.Where(l => ntsWithoutPS.Contains(l.ProductID)).ToDictionary(l => l.ID, l => l);
            // No matching definitions or no placed devices means nothing to report, so an empty
            // list is returned before any wiring is examined.
            if (!ntsWithoutPS.Any() || !result.Any())
            {
                return messages;
            }
            // Without an LV wire definition no device can be wired to a supply, so every matching
            // location is reported together in one message.
            if (LVwire == null)
            {
                messages.Add(new AuditMessage("Missing Power Supply", result.Values.ToList<Entity>()) { Type = AuditMessage.MessageType.Error, Description = "Must connect NTS 7IN NPWS to a FCS PS10 power supply." });
                return messages;
            }

            List<Guid> LVwireIds = new List<Guid>();
            List<Edge[]> nodesToBeChecked = new List<Edge[]>();
            foreach (Edge LVwireType in connections.Where(c => c.WireDefinition == LVwire.ID))
            {
                // Each LV edge yields its whole run, so edges on the same run would produce the
                // same run again.
                Edge[] run = Edge.GetNodeRun(LVwireType, connections, false);
                Edge firstEdge = run.FirstOrDefault();

                // If first connection in run already exists in list, node has already been checked
                if (firstEdge != null && !LVwireIds.Contains(firstEdge.ID))
                {
                    LVwireIds.AddRange(run.Select(x => x.ID));
                    nodesToBeChecked.Add(run);
                }
            }

            foreach (Edge[] run in nodesToBeChecked)
            {
                bool hasPS = false;
                // Collected per run, so a device is reported with the other devices on its run and
                // not on its own.
                Dictionary<Guid, ProductLocation> NPWSWithoutPS = new Dictionary<Guid, ProductLocation>();
                foreach (Edge LVwireType in run)
                {
                    if (ntsWithoutPS.Contains(LVwireType.From.ProductID))
                    {
                        if (!NPWSWithoutPS.ContainsKey(LVwireType.From.ID))
                        {
                            // Removing from result before the power-supply check means a device on
                            // any LV run is never reported alone, even when its run has no supply.
                            result.Remove(LVwireType.From.ID);
                            NPWSWithoutPS[LVwireType.From.ID] = LVwireType.From;
                        }
                    }
                    else if (psIDs.Contains(LVwireType.From.ProductID))
                    {
                        hasPS = true;
                    }

                    if (ntsWithoutPS.Contains(LVwireType.To.ProductID))
                    {
                        if (!NPWSWithoutPS.ContainsKey(LVwireType.To.ID))
                        {
                            result.Remove(LVwireType.To.ID);
                            NPWSWithoutPS[LVwireType.To.ID] = LVwireType.To;
                        }
                    }
                    else if (psIDs.Contains(LVwireType.To.ProductID))
                    {
                        hasPS = true;
                    }
                }
                // A run with a PS10 anywhere on it clears every matching device on that run,
                // whichever end of the edge each sits on.
                if (NPWSWithoutPS.Any() && !hasPS)
                {
                    messages.Add(new AuditMessage("Missing Power Supply", NPWSWithoutPS.Values.ToList<Entity>()) { Type = AuditMessage.MessageType.Error, Description = "Must connect NTS 7IN NPWS to a FCS PS10 power supply." });
                }
            }
            // Devices still here are on no LV run, so each gets its own message.
            foreach (ProductLocation v in result.Values)
            {
                messages.Add(new AuditMessage("Missing Power Supply", new List<Entity>() { v }) { Type = AuditMessage.MessageType.Error, Description = "Must connect NTS 7IN NPWS to a FCS PS10 power supply." });
            }
            return messages;
        }
    }
}
