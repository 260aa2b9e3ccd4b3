using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
	/// <summary> Find nLight AIr products that need low voltage connections but don't have it </summary>
	public class UnconnectedNlightAirAudit : Audit
	{
		/// <summary>
		/// The inputs are kept as given and are only read when PerformAudit runs, so they reflect
		/// the collections at that point.
		/// </summary>
		IEnumerable<ProductInformation> productDefinitions;
		IEnumerable<Edge> connections;
		IEnumerable<ProductLocation> productLocations;

		public UnconnectedNlightAirAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, IEnumerable<ProductLocation> productLocations)
		{
			Info = new AuditMetaData
			{
				Name = "Unconnected nLight AIR Audit",
				Description = "Check for nLight AIR devices that are missing low voltage connections.",
				Category = AuditMetaData.Kind.NLightAir
			};

			// This audit is NLightAir specific
			Requirements.HasNlightAir = true;

			this.connections = connections;
			this.productDefinitions = productDefinitions;
			this.productLocations = productLocations;
		}

		/// <summary> Test all of the nLight AIR products for missing low voltage connections </summary>
		/// <returns> A list of messages for any nLight AIR products that are missing connections </returns>
		public override List<AuditMessage> PerformAudit()
		{
			base.PerformAudit();
			Messages = Logic(productDefinitions, connections, productLocations);
			AddMetaDataToMessages();
			return Messages;
		}

		/// <summary>
		/// Find nLight AIR products that don't have connections
		/// </summary>
		internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, IEnumerable<ProductLocation> productLocations)
		{
			// Fail if any input is missing
            if (productDefinitions == null || connections == null || productLocations == null)
            {
                throw new ArgumentNullException();
            }
            List<AuditMessage> ret = new List<AuditMessage>();

            // Find the Wire reference in the project
            var wire = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.LowVoltage);

            // If no wire is found, skip analyzing this for errors
            if (wire == null)
            {
                // If the project has no power-supply wire, no connection can be checked, so
                // nothing is flagged rather than every device.
                return ret;
            }

			// Find nLight AIR producst that need bus power but don't have it
			var nLightAirRequringBuspowerProdIDs = productDefinitions.Where(x => NeedsAirPower(x)).Select(x => x.ID);
			// The ID query is deferred, so Count here and Contains below each re-run it over
			// productDefinitions.
			if (nLightAirRequringBuspowerProdIDs.Count() > 0)
			{
				List<Entity> unconnectedNLightAir = new List<Entity>();
				foreach (ProductLocation nLightAirProd in productLocations.Where(x => nLightAirRequringBuspowerProdIDs.Contains(x.ProductID)))
				{
					// A device counts as connected only if an insert edge exists for it on this
					// specific wire.
					Edge connection = Edge.GetInsertEdge(nLightAirProd, wire.ID, connections);
					if (connection == null)
					{
						unconnectedNLightAir.Add(nLightAirProd);
					}
				}
				// Show errors
				if (unconnectedNLightAir.Count > 0)
				{
					// All unconnected devices go into a single error message, not one message per
					// device.
					AuditMessage msg = new AuditMessage("Unconnected nLight AIR", unconnectedNLightAir);
					msg.Type = AuditMessage.MessageType.Error;
					msg.Description = "nLight AIR devices mising LV connections";
					AddQuickFix(msg, productDefinitions);
					ret.Add(msg);
				}
			}

			return ret;
		}

		private static bool NeedsAirPower(ProductInformation prod)
		{
			// Only a negative Buspower marks a device as needing power. A null product, a non-AIR
			// product, missing bus-power data, or a zero or positive value is never flagged.
			return (prod != null && prod.IsNLightAir() && prod.NLightAirBusPower != null && prod.NLightAirBusPower.Buspower < 0);
		}
		
		private static void AddQuickFix(AuditMessage msg, IEnumerable<ProductInformation> productDefinitions)
		{
			// Connect
			msg.AuditQuickFixes.Add(new AuditQuickFix("Connect to existing Power Supply", msg, "SmartConnect"));

			// Place
			// Find the first PS 150 Product for the Quick fix
			ProductInformation ps = productDefinitions.Where(x => x.Catalog != null && x.Catalog.ToLower().StartsWith("ps 150")).FirstOrDefault();
			if (ps == null)
			{
				// When no PS 150 is defined, OptionalArgs is a plain catalog string. Otherwise it
				// is the ProductInformation, so the PlaceOrient handler has to accept either.
				AuditQuickFix q = new AuditQuickFix("Place PS 150 (Power Supply)", msg, "PlaceOrient");
				q.OptionalArgs = "PS 150";
				msg.AuditQuickFixes.Add(q);
			}
			else
			{
				AuditQuickFix quickFix = new AuditQuickFix(string.Format("Place {0}", ps.Catalog), msg, "PlaceOrient");
				quickFix.OptionalArgs = ps;
				msg.AuditQuickFixes.Add(quickFix);
			}

		}

	}
}
