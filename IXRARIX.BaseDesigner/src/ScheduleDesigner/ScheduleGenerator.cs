/*
 * Builds a product schedule from the project's grouped design quantities and hands it, group by
 * group and row by row, to overridable hooks that a subclass uses to produce output.
 * GenerateSchedule stores its options in public fields and gets grouped ProductCounts from the
 * ProductManager. It then calls InitializeGeneration, orders and filters the group names, and
 * calls AddGroup for each group followed by AddRow or the two cable-length row hooks for its
 * products. FinalizeGeneration is called last. The static helpers order group names so catch-all
 * groups come last, order products with wires after other products, flatten groups into one list
 * and merge entries that share a product ID.
 */
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Common;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using static IXRARIX.Project.ProductManager;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
    using Project = IXRARIX.Project;
    /// <summary>
    /// Every output hook is an empty virtual method, so the base class itself produces nothing; a
    /// subclass overrides the hooks and reads the public fields set by GenerateSchedule.
    /// </summary>
    public class ScheduleGenerator
    {
        /// <summary>
        /// SortGroupNames compares group names to these constants by exact string equality, so a
        /// group is only repositioned when its dictionary key matches one of them exactly.
        /// </summary>
        public const string ControlsGroupName = "Controls";
        public const string WiresGroupName = "Wires";
        public const string ServicesGroupName = "Services";
        public const string SparesGroupName = "Spares";
        public const string NoRoomGroupName = "Not In Room";
        public const string NoPhaseGroupName = "Not Phased";
        public const string SymbolGroupName = "Symbol Groups";
        public const string StandaloneGroupName = "Standalone Devices";
        public const string NetworkDevicesGroupName = "Network Devices";
        public const string UnnamedBridgeGroupName = "Unnamed Bridge";
        public const string UnnamedRadioGroupName = "Unnamed Radio";
        public const double cat5SpoolSize = 1000.0;

        /// <summary>
        /// Maps each group name to its product counts; it is replaced on every GenerateSchedule
        /// call and read by the generation loop.
        /// </summary>
        public Dictionary<string, List<ProductCount>> productCounts;
        public ProductManager schedule;
        public List<string> includedGroups;
        
        /// <summary>
        /// These option fields hold the arguments of the most recent GenerateSchedule call, so
        /// overridden hooks can read the options without receiving them as parameters.
        /// </summary>
        public bool includeControls;
        public bool includeLuminaires;
        public bool includeWires;
        public bool includeServices;
        public bool cat5Only;
        public bool includeZeros;
        public bool includeSpares;
        public SortingType sortType;
        public string sortingColumn;
        public bool sortDescending;
        public bool groupSparesSep;
        public bool includeExisting;
        public bool ignoreProductGroups;
        public bool addGroupForSymbolGroups;
        public bool seperateDc2DcCables;

        public void GenerateSchedule(ProductManager Schedule, List<string> IncludedGroups, bool IncludeControls, bool IncludeLuminaires, bool IncludeWires, bool IncludeServices,
            SortingType SortType = SortingType.ByProduct, string SortingColumn = null, bool SortDescending = false, bool Cat5Only = true, bool IncludeZeros = false, bool IncludeSpares = true,
            bool IncludeNonPretermCAT5 = true, bool GroupSparesSep = true, bool IncludeExisting = false, bool IgnoreProductGroups = true, bool AddGroupForSymbolGroups = false, bool SeperateDc2DcCables = false)
        {
            schedule = Schedule;
            includedGroups = IncludedGroups;
            includeControls = IncludeControls;
            includeLuminaires = IncludeLuminaires;
            includeWires = IncludeWires;
            includeServices = IncludeServices;
            cat5Only = Cat5Only;
            includeZeros = IncludeZeros;
            includeSpares = IncludeSpares;
            sortType = SortType;
            sortingColumn = SortingColumn;
            sortDescending = SortDescending;
            groupSparesSep = GroupSparesSep;
            includeExisting = IncludeExisting;
            ignoreProductGroups = IgnoreProductGroups;
            addGroupForSymbolGroups = AddGroupForSymbolGroups;
            seperateDc2DcCables = SeperateDc2DcCables;

            // The ProductManager does the grouping and counting; this class only reorders the
            // groups, filters them and emits rows.
            productCounts = schedule.GetDesignQuantitiesGrouped(null, sortType, includeControls, includeLuminaires, includeWires, includeServices, includeZeros, cat5Only,
                includeSpares, IncludeNonPretermCAT5, groupSparesSep, includeExisting, false, ignoreProductGroups, false, addGroupForSymbolGroups, false, seperateDc2DcCables);

            // Called after productCounts and every option field are set, so an override can read
            // them, and before the first AddGroup.
            InitializeGeneration();

            List<string> sortedNames = SortGroupNames(productCounts.Keys.ToList(), sortType);

            // modulusID stays 0 when the project has no internal modulus wire, so the check in the
            // loop then only drops an entry whose product ID is 0.
            int modulusID = 0;
            // leave the internal link modulus off the schedule
            Product modulus = Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.InternalModulus);
            if (modulus != null)
            {
                modulusID = modulus.ID;
            }

            // A null list means every group is kept; otherwise any group not named in it is
            // dropped, and a named group with no data simply never appears.
            if (includedGroups != null)
            {
                // Walks backwards so that RemoveAt does not shift unvisited entries and skip one;
                // the sorted order of the remaining names is kept.
                for (int i = sortedNames.Count - 1; i >= 0; i--)
                {
                    if (!includedGroups.Contains(sortedNames[i]))
                    {
                        sortedNames.RemoveAt(i);
                    }
                }
            }

            foreach (string groupName in sortedNames)
            {
                AddGroup(groupName);

                // Within a group, non-wire products come first and wires follow, each part sorted
                // by the chosen column or by Label.
                foreach (ProductCount pc in SortProductCounts(productCounts[groupName], sortingColumn, SortDescending))
                {
                    // Parent products and the internal modulus wire get no row.
                    if (pc.ProductID != modulusID && !pc.IsParentProduct)
                    {
                        // An entry with QuantityDetail is emitted once per distinct length,
                        // shortest first; for lengths {50, 10, 25}, AddCat5FirstRow gets 10 and
                        // AddCat5SubRow gets 25 and then 50.
                        if (pc.QuantityDetail != null)
                        {
                            bool first = true;
                            foreach (double length in pc.QuantityDetail.Keys.OrderBy(x => x))
                            {
                                if (first)
                                {
                                    AddCat5FirstRow(pc, length);
                                    first = false;
                                }
                                else
                                {
                                    AddCat5SubRow(pc, length);
                                }
                            }
                        }
                        else
                        {
                            AddRow(pc);
                        }
                    }
                }
            }

            // Runs even when every group was filtered out, so an override can still close its
            // output.
            FinalizeGeneration();
        }

        /// <summary>
        /// Flattens groups into one list in the same group and product order as GenerateSchedule,
        /// but returns the entries instead of calling hooks; null or empty input yields a new empty
        /// list.
        /// </summary>
        public static List<ProductCount> GetProductCountsSorted(Dictionary<string, List<ProductCount>> groups, SortingType sortType = SortingType.ByProduct, string sortingColumn = null, bool SortDescending = false)
        {
            if (groups == null || groups.Count <= 0)
            {
                return new List<ProductCount>();
            }

            List<string> sortedNames = SortGroupNames(groups.Keys.ToList(), sortType);
            List<ProductCount> productCounts = new List<ProductCount>();

            foreach (string groupName in sortedNames)
            {
                foreach (ProductCount pc in SortProductCounts(groups[groupName], sortingColumn, SortDescending))
                {
                    if (!pc.IsParentProduct)
                    {
                        if (pc.QuantityDetail != null)
                        {
                            foreach (double length in pc.QuantityDetail.Keys.OrderBy(x => x))
                            {
                                // Each cable length becomes its own Wire product with the original
                                // product ID, carrying the catalog and description stored for that
                                // length.
                                IXRARIX.BaseDesigner.Information.Product prod = new Information.Product(pc.product.ID, Information.Product.ObjectType.Wire, "CAT5e");
                                prod.DataPath = pc.product.DataPath;
                                prod.SpecSheetFile = pc.product.SpecSheetFile;
                                prod.Catalog = pc.QuantityDetail[length].Catalog;
                                prod.ShortDescription = pc.QuantityDetail[length].Description;
                                // The 2D and riser block definitions are deep-copied only when the
                                // source has a symbol, so the new product does not share the
                                // source's block objects.
                                if (pc.product.Model2D != null && pc.product.Model2D.Symbol != null)
                                {
                                    prod.Model2D = pc.product.Model2D.DeepCopy() as Drawing.BlockDefinition;
                                }
                                if (pc.product.RiserModel != null && pc.product.RiserModel.Symbol != null)
                                {
                                    prod.RiserModel = pc.product.RiserModel.DeepCopy() as Drawing.BlockDefinition;
                                }

                                // Fractional quantities round up, so a quantity of 2.3 becomes a
                                // count of 3.
                                ProductCount newPC = new ProductCount(prod, (int)Math.Ceiling(pc.QuantityDetail[length].Quantity));
                                newPC.Catalog = pc.QuantityDetail[length].Catalog;
                                newPC.Description = pc.QuantityDetail[length].Description;

                                productCounts.Add(newPC);
                            }
                        }
                        else
                        {
                            productCounts.Add(pc);
                        }
                    }
                }
            }

            return productCounts;
        }

        /// <summary>
        /// Keeps one entry per product ID at the position where that ID first appears; indices maps
        /// the ID to that position, and each later entry with the same ID is passed to Merge on the
        /// first entry.
        /// </summary>
        public static List<ProductCount> MergeProductCountList(List<ProductCount> original)
        {
            List<ProductCount> merged = new List<ProductCount>();
            Dictionary<int, int> indices = new Dictionary<int, int>();

            foreach (ProductCount pc in original)
            {
                if (!indices.ContainsKey(pc.ProductID))
                {
                    indices.Add(pc.ProductID, merged.Count);
                    merged.Add(pc);
                }
                else
                {
                    merged[indices[pc.ProductID]].Merge(pc);
                }
            }

            return merged;
        }

        /// <summary>
        /// Sorts the names with CompoundStringCompare, then moves catch-all groups to the end
        /// depending on the sort type; with fewer than two names there is nothing to reorder.
        /// </summary>
        public static List<string> SortGroupNames(IList<string> unsorted, SortingType sortType)
        {
            List<string> sortedList = unsorted.OrderBy(x => x, new CompoundStringCompare()).ToList<string>();

            if (sortedList.Count > 1)
            {
                switch (sortType)
                {
                    case SortingType.ByProduct:
                        // For product sorting, Services is placed straight after Wires, or
                        // appended when Wires is absent or last, which puts it at the end either
                        // way.
                        if (sortedList.Contains(ServicesGroupName))
                        {
                            sortedList.Remove(ServicesGroupName);
                            bool added = false;
                            for (int i = 0; i < sortedList.Count-1; i++)
                            {
                                if (sortedList[i] == WiresGroupName)
                                {
                                    sortedList.Insert(i + 1, ServicesGroupName);
                                    added = true;
                                    break;
                                }
                            }
                            if (!added)
                            {
                                sortedList.Add(ServicesGroupName);
                            }
                        }
                        break;
                    case SortingType.ByRoom:
                        // Scanning backwards and re-appending moves the single "Not In Room" entry
                        // to the end without disturbing the other names.
                        for (int i = sortedList.Count - 1; i >= 0; i--)
                        {
                            if (sortedList[i] == NoRoomGroupName)
                            {
                                sortedList.RemoveAt(i);
                                sortedList.Add(NoRoomGroupName);
                            }
                        }
                        break;
                    case SortingType.ByPhase:
                        for (int i = sortedList.Count - 1; i >= 0; i--)
                        {
                            if (sortedList[i] == NoPhaseGroupName)
                            {
                                sortedList.RemoveAt(i);
                                sortedList.Add(NoPhaseGroupName);
                            }
                        }
                        break;
                    // Standalone Devices ends up just before Network Devices at the tail; for
                    // example [A, Network Devices, Standalone Devices, Z] becomes [A, Z,
                    // Standalone Devices, Network Devices].
                    case SortingType.ByBridge:
                        for (int i = sortedList.Count - 1; i >= 0; i--)
                        {
                            if (sortedList[i] == NetworkDevicesGroupName)
                            {
                                sortedList.RemoveAt(i);
                                sortedList.Add(NetworkDevicesGroupName);
                            }
                            else if (sortedList[i] == StandaloneGroupName)
                            {
                                sortedList.RemoveAt(i);
                                // After the removal the list still holds at least one name,
                                // because the method only gets here with two or more names.
                                if (sortedList[sortedList.Count - 1] == NetworkDevicesGroupName)
                                {
                                    sortedList.Insert(sortedList.Count - 1, StandaloneGroupName);
                                }
                                else
                                {
                                    sortedList.Add(StandaloneGroupName);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }

                // For every sort type except by product, Spares and then Services are moved to the
                // end, so the tail reads Spares, Services after any group already moved by the
                // switch above.
                if (sortType != SortingType.ByProduct)
                {
                    for (int i = sortedList.Count - 1; i >= 0; i--)
                    {
                        if (sortedList[i] == SparesGroupName)
                        {
                            sortedList.RemoveAt(i);
                            sortedList.Add(SparesGroupName);
                        }
                    }

                    for (int i = sortedList.Count - 1; i >= 0; i--)
                    {
                        if (sortedList[i] == ServicesGroupName)
                        {
                            sortedList.RemoveAt(i);
                            sortedList.Add(ServicesGroupName);
                        }
                    }
                }
            }

            return sortedList;
        }

        /// <summary>
        /// Splits the entries into wires and other products, sorts each part separately, and
        /// returns the other products followed by the wires.
        /// </summary>
        public static List<ProductCount> SortProductCounts(List<ProductCount> unsorted, string sortingColumn, bool sortDescending)
        {
            List<ProductCount> wires = new List<ProductCount>();
            List<ProductCount> others = new List<ProductCount>();
            foreach (ProductCount pc in unsorted)
            {
                if (pc.product.Type == Information.Product.ObjectType.Wire)
                {
                    wires.Add(pc);
                }
                else
                {
                    others.Add(pc);
                }
            }

            // sort by the chosen column, or by label when none is given
            if (sortingColumn != null)
            {
                wires = wires.sortCollectionByProperty(sortingColumn, sortDescending);
                others = others.sortCollectionByProperty(sortingColumn, sortDescending);
            }
            else
            {
                wires = wires.sortCollectionByProperty("Label", sortDescending);
                others = others.sortCollectionByProperty("Label", sortDescending);
            }

            // move the default wire type to the front
            if (wires.Count > 1)
            {
                int defWireTypeID = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID;
                // Starts at 1 because a default wire already at index 0 needs no move.
                for (int i = 1; i < wires.Count; i++)
                {
                    if (wires[i].ProductID == defWireTypeID)
                    {
                        ProductCount defaultWire = wires[i];
                        wires.RemoveAt(i);
                        wires.Insert(0, defaultWire);
                    }
                }
            }

            List<ProductCount> sorted = new List<ProductCount>();
            sorted.AddRange(others);
            sorted.AddRange(wires);

            return sorted;
        }

        /// <summary>
        /// Hook called once before any group is emitted; the base version does nothing.
        /// </summary>
        public virtual void InitializeGeneration()
        {
        }

        /// <summary>
        /// Hook called once after every group and row has been emitted; the base version does
        /// nothing.
        /// </summary>
        public virtual void FinalizeGeneration()
        {
        }

        /// <summary>
        /// Called once per included group, in sorted order, before that group's rows.
        /// </summary>
        public virtual void AddGroup(string GroupName)
        {
        }

        /// <summary>
        /// Called for a product without per-length detail; pc carries its total count.
        /// </summary>
        public virtual void AddRow(ProductCount pc)
        {
        }

        /// <summary>
        /// Called for the shortest length of a product that has per-length detail; length is a key
        /// of pc.QuantityDetail.
        /// </summary>
        public virtual void AddCat5FirstRow(ProductCount pc, double length)
        {
        }

        /// <summary>
        /// Called for each further length of the same product, in ascending order after
        /// AddCat5FirstRow.
        /// </summary>
        public virtual void AddCat5SubRow(ProductCount pc, double length)
        {
        }
    }
}
