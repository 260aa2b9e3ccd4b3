/*
 * Flags product locations that have more connections on a wire type than their rules allow, or
 * connections on a wire type they have no rule for. Logic first maps each wire definition to the
 * first connection-wire key in its rules. It then groups each location's edges by wire definition
 * and compares each group's size with the limit from the location's own product rules. All
 * offending locations go into one shared "Bad Connections" message, which PerformAudit stamps with
 * Info.
 */
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
	public class ConnectionsNotSupportedByRulesAudit : Audit
	{
		IEnumerable<ProductInformation> productDefinitions = null;
		IEnumerable<Edge> connections = null;
		IEnumerable<ProductLocation> productLocations = null;

		public ConnectionsNotSupportedByRulesAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, IEnumerable<ProductLocation> productLocations)
		{
			Info = new AuditMetaData
			{
				Name = "Connections Not Supported By Rules Audit",
				Description = "Check for any connections that are not supported by the product connection rules.",
				Category = AuditMetaData.Kind.General
			};

			Requirements.HasConnections = true;
			this.productDefinitions = productDefinitions;
			this.connections = connections;
			this.productLocations = productLocations;
		}

		public override List<AuditMessage> PerformAudit()
		{
			base.PerformAudit();

			Messages = Logic(productDefinitions, connections, productLocations);
			AddMetaDataToMessages();
			return Messages;
		}

		internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, IEnumerable<ProductLocation> productLocations)
		{
			if (productDefinitions == null || connections == null || productLocations == null)
			{
				throw new ArgumentNullException();
			}

			List<AuditMessage> messages = new List<AuditMessage>();
			// Keyed by wire product ID; wires without connectivity or rules are left out, so their
			// edges are never judged.
			Dictionary<Guid, WireConnectionRule.ConnectionWire> wireRulesByProduct = new Dictionary<Guid, WireConnectionRule.ConnectionWire>();
			foreach (ProductInformation prod in productDefinitions)
			{
				if (prod.Kind != ProductDefinition.ProductType.Wire) continue;
				if (prod.Connectivity == null) continue;
				if (prod.Connectivity.WireConnectionRules.Count <= 0) continue;
				wireRulesByProduct[prod.ID] = prod.Connectivity.WireConnectionRules.FirstOrDefault().Key;
			}

			AuditMessage bad = null;
			foreach(var insert in productLocations)
			{
				// An edge counts for the insert whether the insert is its From or its To end.
				var withInsert = connections.Where(x => x.From == insert || x.To == insert);
				if (withInsert == null) continue;
				if (withInsert.Count() <= 0) continue;
				var edgesByWire = withInsert.GroupBy(x => x.WireDefinition);
				foreach (var group in edgesByWire)
				{
					// Groups on a wire that is not in the map are skipped entirely.
					if (!wireRulesByProduct.ContainsKey(group.Key)) continue;
					// An insert whose product is missing from the definitions is treated as having no rules.
					ConnectivityProperties insertProperties = productDefinitions.Where(x => x.ID == insert.ProductID).FirstOrDefault()?.Connectivity;
					int connectionLimit = -1;
					if (insertProperties != null && insertProperties.WireConnectionRules != null && insertProperties.WireConnectionRules.ContainsKey(wireRulesByProduct[group.Key]))
					{
						// The limit is the rule's count plus one: two entries allow three edges of
						// that wire, and a fourth flags the insert. A value of -1 means the insert
						// has no rule for this wire type, which always flags it.
						connectionLimit = insertProperties.WireConnectionRules[wireRulesByProduct[group.Key]].Count + 1;
					}
					if (connectionLimit > -1)
					{
						if (group.Count() > connectionLimit)
						{
							// The message is created on the first offence only, so the result
							// holds at most one message. An insert that breaks the rules on
							// several wires is added once per wire.
							if (bad == null)
							{
								bad = new AuditMessage("Bad Connections", new List<Entity>());
								bad.Description = "Has connections not supported by Rules";
								messages.Add(bad);
							}
							bad.Entities.Add(insert);
						}
					} else
					{
						if (bad == null)
						{
							bad = new AuditMessage("Bad Connections", new List<Entity>());
							bad.Description = "Has connections not supported by Rules";
							messages.Add(bad);
						}
						bad.Entities.Add(insert);
					}
				}
			}

			return messages;
		}
	}
}
