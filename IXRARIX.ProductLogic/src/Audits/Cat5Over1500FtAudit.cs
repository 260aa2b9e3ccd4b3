/*
 * Warns about CAT5 runs whose accumulated wire length exceeds 1500. The constructor stores the
 * inputs and labels the audit with a unit-dependent distance, and PerformAudit hands them to the
 * static Logic. Logic walks each run from its top-level edge, summing lengths from the supplied
 * IWireLength, and builds a warning with a message-only quick fix whenever the running total is
 * over the limit.
 */
using IXRARIX.SharedData.Data;
using IXRARIX.SharedData.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
	public class Cat5Over1500FtAudit : Audit
	{
		Units units;
		IEnumerable<Edge> connections;
		IEnumerable<ProductInformation> productDefinitions;
		IWireLength wireLength;

		public Cat5Over1500FtAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, Units units, IWireLength wireLength)
		{
			this.units = units;

			Info = new AuditMetaData
			{
				Name = $"CAT5 Over {Distance(units)} Audit",
				Description = $"Check for CAT5 runs that are over {Distance(units)}.",
				Category = AuditMetaData.Kind.nLight
			};

			Requirements.HasConnections = true;
			this.wireLength = wireLength;
			this.productDefinitions = productDefinitions;
			this.connections = connections;
		}

        /// <summary>
        /// Returns display text only; the limit tested in Logic is the literal 1500 whatever the
        /// units.
        /// </summary>
        private static string Distance(Units units)
        {
            // build check based on units
            return units.IsImperial ? "1500 FT" : "450 M"; // equates to same 1500 FT limit
        }

        public override List<AuditMessage> PerformAudit()
		{
			base.PerformAudit();

			Messages = Logic(productDefinitions, connections, units, wireLength);
			AddMetaDataToMessages();
			return Messages;
		}

		internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, Units units, IWireLength wireLength)
		{
			List<AuditMessage> messages = new List<AuditMessage>();
			if (productDefinitions == null || connections == null || units == null)
			{
				throw new ArgumentNullException();
			}

			//find the top level nodes that match the wireDefinition
			ProductInformation prod = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.CAT5);
            // Without a CAT5 wire definition there are no runs to check, so an empty list is
            // returned.
            if (prod == null)
            {
                return messages;
            }
			IEnumerable<Edge> startingNodes = Edge.GetTopLevelNodes(connections, prod.ID);

			//walk the nodes to try and reach the end of the run by length
			if (startingNodes.Count() > 0)
			{
				foreach (Edge node in startingNodes)
				{
					double nodeCount = 0;
					Edge[] nodes = Edge.GetNodeRun(node, connections, false);
					List<Edge> alreadyChecked = new List<Edge>();
					foreach (Edge edge in nodes)
					{
						ProductInformation prodInfo = productDefinitions.Where(x => x.ID == edge.From.ProductID).FirstOrDefault();
						if (prodInfo != null)
						{
							// A bridge at the From end restarts the running total at zero, and
							// that edge's own length is not added.
							if (prodInfo.IsBridge() == true)
							{
								nodeCount = 0;
							}
							else
							{
								nodeCount += wireLength.GetWireLength(edge, true);
								// Example: edge lengths 600, 700 and 300 give totals of 600, 1300,
								// then 1600, so the third edge raises a warning. The total is not
								// reset afterwards, so every later non-bridge edge in the run
								// raises another.
								if (nodeCount > 1500)
								{
									// alreadyChecked holds the edges before the current one, so
									// the warning covers the products of the current edge and
									// those after it.
									ProductLocation[] inserts = Edge.GetRunProducts(nodes.Except(alreadyChecked));
									AuditMessage msg =
										new AuditMessage(
											"CAT5 length",
											inserts.Select(x => (Entity)x).ToList())
									{
										Type = AuditMessage.MessageType.Warning,
										Description = $"CAT5 over {Distance(units)}."
									};
									AddQuickFix(msg, units);
									messages.Add(msg);
								}
							}
						}
						// Edges whose From product has no definition are still marked checked but
						// add no length.
						alreadyChecked.Add(edge);
					}
				}
			}
			return messages;
		}

		static void AddQuickFix(AuditMessage msg, Units units)
		{
			AuditQuickFix qf = new AuditQuickFix($"CAT5 cables should never exceed {Distance(units)} in length", msg, AuditQuickFix.FixType.MessageOnly);
			msg.AuditQuickFixes.Add(qf);
		}
	}
}
