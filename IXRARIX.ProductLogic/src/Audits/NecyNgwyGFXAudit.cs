/*
 * Flags network-level gateways that feed more than two CAT5 connections when none of those
 * connections reaches a touchscreen gateway. Logic groups CAT5 edges by the placement at their
 * From end, checks each group's size and destinations, and attaches a quick fix that erases the
 * group's last edge.
 */
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
	public class NecyNgwyGFXAudit : Audit
	{
		private IEnumerable<ProductInformation> productDefinitions;

		private IEnumerable<Edge> connections;

		public NecyNgwyGFXAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections)
		{
			Info = new AuditMetaData
			{
				Name = "nECY-nGWY2 GFX Audit",
				Description = "Check that nECYs do not have 3 connections unless one of them is a nGWY2 GFX.",
				Category = AuditMetaData.Kind.nLight
			};
			Requirements.HasConnections = true;
			Requirements.HasNlight = true;
			Requirements.HasNetworkDevices = true;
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

		internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections)
		{
			if (productDefinitions == null || connections == null)
			{
				throw new ArgumentNullException();
			}
			List<AuditMessage> messages = new List<AuditMessage>();
			IEnumerable<ProductInformation> controllers = productDefinitions.Where(x => x.IsGateway() && x.IsNetworkLevel());
			IEnumerable<ProductInformation> touchScreens = productDefinitions.Where(x => x.IsGatewayTouchscreen());
			IEnumerable<Guid> controllerIds = controllers.Select(x => x.ID);
			IEnumerable<Guid> touchScreenIds = touchScreens.Select(x => x.ID);
			ProductInformation nlightWire = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.CAT5);
			// Only edges whose From end is a controller are grouped, so a connection drawn with
			// the controller at the To end is not counted. For example, three edges out of one
			// controller with none to a touchscreen give one Error, and the same three with one to
			// a touchscreen give none.
			var groups = connections
				.Where(x => x.WireDefinition == nlightWire.ID && controllerIds.Contains(x.From.ProductID))
				.GroupBy(node => node.From.ID, node => node, (id, nodes) => new { Id = id, Nodes = nodes.ToList() });
			foreach (var group in groups)
			{
				if (group.Nodes.Count() > 2)
				{
					if (group.Nodes.FirstOrDefault(x => touchScreenIds.Contains(x.To.ProductID)) == null)
					{
						// The message is anchored on the far end of the group's first edge.
						ProductLocation location = group.Nodes.First().To;
						AuditMessage message = new AuditMessage("nECY has too many Connections", new List<Entity> { location });
						message.Type = AuditMessage.MessageType.Error;
						message.Description = "nECY can only have 3 connections if 1 is a nGWY2 GFX";
						// Erasing the last edge leaves a three-edge group with two, which passes;
						// a larger group would still be flagged.
						AddQuickFix(message, group.Nodes.LastOrDefault());
						messages.Add(message);
					}
				}
			}
			return messages;
		}

		private static void AddQuickFix(AuditMessage msg, Edge node)
		{
			AuditQuickFix.AddEraseConnectionFixForNode(msg, node);
		}
	}
}
