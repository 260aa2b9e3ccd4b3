using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
	/// <summary> Find nlight products that aren't connected to anything </summary>
	public class UnconnectedNlightAudit : Audit
	{
		IEnumerable<ProductInformation> productDefinitions;
		IEnumerable<Edge> connections;
		IEnumerable<ProductLocation> productLocations;

		public UnconnectedNlightAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, IEnumerable<ProductLocation> productLocations)
		{
			Info = new AuditMetaData
			{
				Name = "Unconnected nLight Audit",
				Description = "Check for unconnected nLight devices.",
				Category = AuditMetaData.Kind.nLight
			};

			// This audit is NLight specific
			Requirements.HasNlight = true;

			this.connections = connections;
			this.productDefinitions = productDefinitions;
			this.productLocations = productLocations;
		}

		/// <summary> Test all of the nLight products for missing connections </summary>
		/// <returns> A list of messages for any nLight products that are not connected </returns>
		public override List<AuditMessage> PerformAudit()
		{
			base.PerformAudit();
			Messages = Logic(productDefinitions, connections, productLocations);
			AddMetaDataToMessages();
			return Messages;
		}

		/// <summary>
		/// Find nLight products that don't have connections
		/// </summary>
		internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, IEnumerable<ProductLocation> productLocations)
		{
			// Fail if any input is missing
            if (productDefinitions == null || connections == null || productLocations == null)
            {
                throw new ArgumentNullException();
            }
            List<AuditMessage> ret = new List<AuditMessage>();

			// Get prod IDs for nLight devices
			IEnumerable<Guid> nlightProductIds = productDefinitions.Where(x => x.IsNLightEnabled() && !x.IsNLightAir()).Select(X => X.ID);

			// Find nLight products that don't have connections
			ProductLocation[] runProducts = Edge.GetRunProducts(connections);
			// Except is a set operation, so duplicate locations are reported once. A location is
			// removed if it equals any product on a run.
			IEnumerable<ProductLocation> unconnectedNLight = productLocations.Where(x => nlightProductIds.Contains(x.ProductID)).Except(runProducts);

			// When nothing in the project is connected, one overview message with no entities
			// replaces the per-device messages.
			if (nlightProductIds.Count() > 0 && connections.Count() == 0)
			{
				AuditMessage overviewMsg = new AuditMessage("No Connections", new List<Entity>());
				overviewMsg.Description = "Connect nLight products";
				ret.Add(overviewMsg);
			}
			else if (unconnectedNLight.Count() > 0)
			{
				foreach (ProductLocation product in unconnectedNLight)
				{
					AuditMessage msg = new AuditMessage("Not Connected", new List<Entity> { product });
					msg.Description = "Connect nLight products";

					// If no definition matches, the generic description stays and the quick fix
					// falls back to "device".
					ProductInformation prod = productDefinitions.Where(x => x.ID == product.ProductID).FirstOrDefault();
					if (prod != null)
					{
						msg.Description = prod.Catalog;
					}

					AddQuickFix(msg, prod != null ? prod.Catalog : null);
					ret.Add(msg);
				}
			}

			return ret;
		}

		private static void AddQuickFix(AuditMessage msg, string catalog)
		{
			// Null or empty catalogs give the label "Connect device" instead of a blank.
			if (string.IsNullOrEmpty(catalog)) catalog = "device";
			msg.AuditQuickFixes.Add(new AuditQuickFix("Connect " + catalog, msg, "SmartConnect") { Entities = msg.Entities });
		}
	}
}
