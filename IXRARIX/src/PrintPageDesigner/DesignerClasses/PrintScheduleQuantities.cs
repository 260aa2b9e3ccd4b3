using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;

namespace IXRARIX.PrintPageDesigner
{
    /// <summary>
    /// Product counts in the forms the print page items and the print ribbon ask for them.
    /// </summary>
    internal static class PrintScheduleQuantities
    {
        /// <summary>
        /// Every product drawn in the given drawings (controls, luminaires, wires, services and
        /// spares), grouped as sortType asks; hidden products only when asked for.
        /// </summary>
        public static Dictionary<string, List<ProductCount>> GetProjectQuantitiesGrouped(this ProductManager schedule, IList<BaseDesignerData> drawDatas, ProductManager.SortingType sortType, bool includeHiddenProducts)
        {
            return schedule.GetProjectQuantitiesGrouped(drawDatas, sortType, true, true, true, true, false, false, true, IncludeHiddenProducts: includeHiddenProducts);
        }

        /// <summary>
        /// Placed controls and/or luminaires of the given designs (all layout drawings when none
        /// are given), grouped as sortType asks. With ignoreNonLabeled, products without a label
        /// are left out.
        /// </summary>
        public static Dictionary<string, List<ProductCount>> GetDesignQuantitiesGrouped(this ProductManager schedule, IList<Design> designs = null, ProductManager.SortingType sortType = ProductManager.SortingType.ByProduct, bool includeControls = true, bool includeLuminaires = true, bool ignoreNonLabeled = true)
        {
            var grouped = schedule.GetDesignQuantitiesGrouped(designs, sortType, includeControls, includeLuminaires, false, false, false, false, false);
            if (!ignoreNonLabeled)
                return grouped;
            return grouped
                .Select(g => new KeyValuePair<string, List<ProductCount>>(g.Key, g.Value.Where(p => !string.IsNullOrWhiteSpace(p.Label)).ToList()))
                .Where(g => g.Value.Count > 0)
                .ToDictionary(g => g.Key, g => g.Value);
        }

        /// <summary>
        /// Every placed product of the project's layout drawings, sorted by product.
        /// </summary>
        public static List<ProductCount> GetDesignQuantities(this ProductManager schedule)
        {
            return schedule.GetDesignQuantities(null, ProductManager.SortingType.ByProduct, true, true, true, true, false, false, true);
        }

        /// <summary>
        /// The placed controls and luminaires the print ribbon's product-image menu lists. The
        /// catalog-text flags have no counterpart here: each count carries its product, from
        /// which the menu reads images and spec sheets. Deleted (hidden) products only when asked.
        /// </summary>
        public static List<ProductCount> GetDesignQuantities(this ProductManager schedule, IList<Design> designs, ProductManager.SortingType sortType,
            bool includeFixtureTypes, bool includeMounting, bool includeVoltage, bool includeLampQty, bool includeBallastLamp, bool includeLampCRI,
            bool includeFinish, bool includeLens, bool includeAccessory, bool includeProductCatalog, bool includeAccessoryTypeQty,
            bool forSingleAccessories, bool forSingleFixturesInBundle, bool showDeletedProducts)
        {
            return schedule.GetDesignQuantities(designs, sortType, true, true, false, false, false, false, false, IncludeHiddenProducts: showDeletedProducts);
        }
    }
}
