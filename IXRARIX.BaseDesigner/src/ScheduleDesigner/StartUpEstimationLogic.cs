/*
 * Computes a startup time estimate for a product schedule once, when the object is constructed,
 * and exposes the results as read-only properties. The calculation first has the schedule recount
 * its fixtures. It then sums per-product minutes over the design quantities and flags nLight,
 * Fresco and BACnet content. Finally it adds a charge per standalone device, at a rate that falls
 * as the total device count grows.
 */
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
	public class StartUpEstimationLogic
	{
		private ProductManager schedule;
		public double EstimatedMinutes { get; private set; }
		public double FrescoMinutes { get; private set; }
		public bool HasBACNET { get; private set; }
		public bool HasNlight { get; private set; }
		public bool HasFresco { get; private set; }
		public int NetworkedDeviceCount {get; private set;}
		public int StandaloneDeviceCount { get; private set; }
		public int TotalNlightDeviceCount { get; private set; }
        public HashSet<string> BadCatalogs { get; private set; }

		public StartUpEstimationLogic(ProductManager schedule)
		{
			this.schedule = schedule;
			CalculatestartupDays();
		}

		private void CalculatestartupDays()
		{
			this.schedule.RecalcNumXpointFixtures();
			
			EstimatedMinutes = 0;
			FrescoMinutes = 0;
			HasNlight = false;
			HasFresco = false;
			HasBACNET = false;

			List<ProductCount> q = schedule.GetDesignQuantities(null, ProductManager.SortingType.ByProduct, true, true, false, false, false, false, false, true, true, false, true, false, false, false);

			BadCatalogs = new HashSet<string>();
			foreach (var item in q)
			{
				double e = schedule.GetTimePerProduct(item.product);
				// A negative time means no estimate exists: the product adds no minutes, and its
				// catalog is stored in uppercase so case variants collapse into one entry.
				if (e >= 0)
				{
					EstimatedMinutes += e * item.Quantity;
					if (item.product.IsFresco())
					{
						FrescoMinutes += e * item.Quantity;
					}
				}
				else if (item.product.Catalog != null)
				{
					BadCatalogs.Add(item.product.Catalog.ToUpperInvariant());
				}

				if (item.product.IsFresco())
				{
					HasFresco = true;
				}
				if (item.product.IsnLightEnabled())
				{
					HasNlight = true;
				}
				// The check is skipped once BACnet has been found, since the flag is never reset
				// within the loop.
				if (!string.IsNullOrWhiteSpace(item.product.Catalog) && !HasBACNET)
				{
					Regex r = new Regex("^nBACNET.*", RegexOptions.IgnoreCase);
					if (r.IsMatch(item.product.Catalog))
					{
						HasBACNET = true;
					}
					else
					{
						r = new Regex(@"^nECY.*BAC.*", RegexOptions.IgnoreCase);
						if (r.IsMatch(item.product.Catalog))
						{
							HasBACNET = true;
						}
					}
				}
			}
			var standAloneNetworkedLogic = schedule.GetNumberOfDevicesNetworkedVsStandalone(true);
			NetworkedDeviceCount = standAloneNetworkedLogic.Item1;
			StandaloneDeviceCount = standAloneNetworkedLogic.Item2;
			TotalNlightDeviceCount = NetworkedDeviceCount + StandaloneDeviceCount;

			// The tier depends on the total count, but the rate applies only to standalone
			// devices: 300 networked plus 400 standalone gives 700 total, so 400 × 0.8 = 320
			// minutes are added.
			if (this.TotalNlightDeviceCount <= 500) 
			{
				EstimatedMinutes += this.StandaloneDeviceCount * 1.0; //1 minute per standalone
			}
			else if (this.TotalNlightDeviceCount <= 1000)
			{
				EstimatedMinutes += this.StandaloneDeviceCount * 0.8; //0.8 minute per standalone
			}
			else
			{
				EstimatedMinutes += this.StandaloneDeviceCount * 0.6; //0.6 minute per standalone
			}
		}

		
	}
}
