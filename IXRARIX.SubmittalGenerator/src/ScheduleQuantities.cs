using System.Collections.Generic;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.ScheduleDesigner;
using IXRARIX.Project;

namespace IXRARIX.SubmittalGenerator
{
	/// <summary>
	/// Project-wide product counts in the form the submittal asks for them.
	/// </summary>
	internal static class ScheduleQuantities
	{
		/// <summary>
		/// Every product placed in the project's layout drawings (controls, luminaires, wires and
		/// services, spares included), sorted by product; hidden products only when asked for.
		/// </summary>
		public static List<ProductCount> GetProjectQuantities(this ProductManager schedule, bool includeHiddenProducts)
		{
			var grouped = schedule.GetProjectQuantitiesGrouped(null, ProductManager.SortingType.ByProduct, true, true, true, true, false, false, true, IncludeHiddenProducts: includeHiddenProducts);
			if (grouped.Count <= 0)
			{
				return new List<ProductCount>();
			}
			return ScheduleGenerator.GetProductCountsSorted(grouped, ProductManager.SortingType.ByProduct);
		}

		/// <summary>
		/// Placed devices (controls and/or luminaires) grouped as sortType asks; no wires, services,
		/// spares or zero counts, since each row stands for a placed instance.
		/// </summary>
		public static Dictionary<string, List<ProductCount>> GetProjectQuantitiesGrouped(this ProductManager schedule, IList<BaseDesigner.Project.BaseDesignerData> drawDatas, ProductManager.SortingType sortType, bool includeControls, bool includeLuminaires)
		{
			return schedule.GetProjectQuantitiesGrouped(drawDatas, sortType, includeControls, includeLuminaires, false, false, false, false, false);
		}
	}
}
