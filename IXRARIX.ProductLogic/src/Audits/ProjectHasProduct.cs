using IXRARIX.ProductLogic.Common;
using IXRARIX.SharedData.Data;
using IXRARIX.SharedData.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
	/// <summary>
	/// The audits add meta data, including tags, that is
	/// sent to the AuditNavigator to populate the Audits drop down
	/// and the toolbar.
	/// 
	/// This class is to identify the kinds of products and components
	/// that are present in the project so that we don't send meta data
	/// that can never apply to the current project, such as NLight Audits
	/// when there is no NLight product in the project.
	/// </summary>
	internal class ProjectHasProduct
	{
		internal Boolean HasNlight = false;
		internal Boolean HasNetworkDevices = false;
		internal Boolean HasConnections = false;
		internal bool HasNlightAir = false;
		internal Boolean HasFresco = false;
		internal Boolean HasEXT150 = false;
		internal Boolean HasNURI = false;
		internal Boolean HasNDTC = false;
		internal Boolean HasSSA = false;
		internal Boolean HasNpodm = false;
		internal Boolean HasNpoda = false;
		internal Boolean HasnLightAirAccessPoint = false;
		internal Boolean HasSensorSwitch = false;
		internal Guid NLightWireTypeID = Guid.Empty;
		internal int totalDevicesCount = 0;

		internal static ProjectHasProduct DetermineRequiredAudits(Dictionary<Guid, int> ProductCounts,
		                                                          IEnumerable<ProductDefinition> ProductDefinitions,
		                                                          Dictionary<Guid, ConnectivityProperties> Properties,
		                                                          IProductTypeRules rules,
		                                                          IEnumerable<Edge> connections)
		{
			var hasProd = new ProjectHasProduct();

			foreach (var PrdCount in ProductCounts)
			{
				ProductDefinition def = ProductDefinitions.Where(x => x.ID == PrdCount.Key).FirstOrDefault();
				// For a missing key, FirstOrDefault yields a default pair whose Value is null, so
				// the product is skipped by the check below.
				ConnectivityProperties conProps = Properties.Where(x => x.Key == PrdCount.Key).FirstOrDefault().Value;
				if (def != null && conProps != null)
				{
					// Null catalog and manufacturer become empty strings so that the prefix tests
					// never throw.
					string catalog = (def.Catalog == null) ? "" : def.Catalog.ToLower();
					string manufacturer = (def.Manufacturer == null) ? "" : def.Manufacturer.ToLower();

					if (conProps.IsnLight)
					{
						// Count the nLight controllers and devices
						if (def.Kind == SharedData.Data.ProductDefinition.ProductType.Control)
							hasProd.totalDevicesCount += PrdCount.Value;
						hasProd.HasNlight = true;
						// This is an else-if chain, so each product sets at most one of these
						// flags and the first match wins. A "nuri" catalog never reaches the NDTC
						// test.
						if (catalog.StartsWith("nuri")) hasProd.HasNURI = true;
						else if (rules.ProdIsType("IsNDTC", def)) hasProd.HasNDTC = true;
						else if (catalog.StartsWith("arp") && catalog.Contains("dtc")) hasProd.HasNDTC = true;
						else if (catalog.StartsWith("npoda") || catalog.StartsWith("npodma")) hasProd.HasNpoda = true;
						else if (catalog.StartsWith("npodm") || catalog.StartsWith("npod key")) hasProd.HasNpodm = true;
						else if (catalog.Contains("ext150")) hasProd.HasEXT150 = true;
					}
					if (conProps.IsnLightAir)
					{
						hasProd.HasNlightAir = true;
						// An AIR network-level product also sets HasNetworkDevices below, because
						// that check is independent.
						if (conProps.IsNetworkLevel) hasProd.HasnLightAirAccessPoint = true;
					}
					if (conProps.IsNetworkLevel)
					{
						hasProd.HasNetworkDevices = true;

					}
					if (conProps.IsJOT)
					{
						hasProd.HasSSA = true;

					}

					// The manufacturer checks run for every product, whether or not it is nLight.
					if (manufacturer.StartsWith("fresco"))
					{
						hasProd.HasFresco = true;
					}
					else if (manufacturer.StartsWith("sensor") && manufacturer.Contains("switch"))
					{
						hasProd.HasSensorSwitch = true;
					}
				}
			}
			hasProd.NLightWireTypeID = GetNLightWireID(ProductDefinitions, Properties);

			if (connections != null && connections.Count() > 0)
			{
				hasProd.HasConnections = true;
			}

			return hasProd;
		}

		/// <summary>
		/// Get the id of the NLight wire for the current project.
		/// 
		/// This method assumes that project will only contain one NLight wire.
		/// 
		/// This implementation is hacky, but good enough for now, it will find the 
		/// first product with 'nLight' in the catalog.
		/// </summary>
		/// <param name="products"></param>
		/// <param name="info"></param>
		/// <returns></returns>
		private static Guid GetNLightWireID(IEnumerable<ProductDefinition> products, Dictionary<Guid, ConnectivityProperties> info)
		{
			// With no connectivity info, the result is always Guid.Empty.
			if (info != null)
			{
				var wireProducts = products.Where(x => x.Kind == SharedData.Data.ProductDefinition.ProductType.Wire);
				foreach (var wire in wireProducts)
				{
					// A wire whose rules explicitly include the nLight connection takes priority
					// over any catalog match.
					if (info.ContainsKey(wire.ID) && info[wire.ID] != null && info[wire.ID].WireConnectionRules != null
						&& info[wire.ID].WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5))
					{
						return wire.ID;
					}
				}

				// this old form didn't identify specific wire types
				// but was the fall back solution if nothing else was found
				string [] wireAppoaches = new String[] {"nlight", "cat5e", "cat5", "cat" };

				// The search order runs from most to least specific. "cat" matches any cat5 or
				// cat5e catalog, so it must be tried last.
				foreach (var search in wireAppoaches)
				{
					ProductDefinition wire = FindMatch(search, wireProducts);
					if (wire != null)
					{
						return wire.ID;
					}
				}
			}

			// Guid.Empty means no nLight wire was identified.
			return System.Guid.Empty;
		}

		private static ProductDefinition FindMatch(string search, IEnumerable<ProductDefinition> products)
		{
			if (search != null)
			{
				// Uppercasing both sides makes the substring match case-insensitive.
				search = search.ToUpper();
				foreach (var product in products)
				{
					if (product.Catalog != null && product.Catalog.ToUpper().Contains(search))
					{
						return product;
					}
				}
			}

			return null;
		}
	}

}
