/*
 * Holds options for building a product schedule: how items are grouped, which groups are included,
 * and which product categories appear.
 */
using IXRARIX.BaseDesigner.Information;
using System.Collections.Generic;

namespace IXRARIX.Project
{
    public class ScheduleSettings
    {
        public ProductManager.SortingType Grouping;
        public List<string> IncludedGroups;
        public bool IncludeControls;
        public bool IncludeLuminaires;
        public bool IncludeWires;
        public bool IncludeServices;

        /// <summary>
        /// Groups by product with controls included; the other flags start false and IncludedGroups
        /// null.
        /// </summary>
        public ScheduleSettings()
        {
            Grouping = ProductManager.SortingType.ByProduct;
            IncludeControls = true;
        }
    }
}
