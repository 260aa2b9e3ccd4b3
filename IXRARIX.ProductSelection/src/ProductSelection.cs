/*
 * Describes a product series by its technology brands, device types, brand name and other display
 * data, and decides whether the series matches a search filter of the same shape. Selection holds
 * the picks from the selection dialog and finds one by ID.
 */
using System;
using System.Collections.Generic;

namespace IXRARIX.ProductSelection
{
    public class FilterDimensions
    {
        /// <summary>
        /// Both attribute lists start empty, not null. Options is not initialised here and stays
        /// null until it is set.
        /// </summary>
        public FilterDimensions()
        {
            ControlTechnologyBrand = new List<string>();
            ControlDeviceType = new List<string>();
        }

        public List<string> ControlTechnologyBrand { get; set; }

        public List<string> ControlDeviceType { get; set; }

        public string SeriesDescription { get; set; }

        public string BrandName { get; set; }

        public string Name { get; set; }

        public string GenericDescription { get; set; }

        public int SeriesID { get; set; }

        public string ImageURL { get; set; }

        public List<OptionGroup> Options { get; set; }


        /// <summary>
        /// Matching ignores case. Each non-empty list in the filter needs at least one entry in
        /// common with this series, and a non-empty BrandName must be equal. The result is true
        /// only if a technology-brand or brand-name criterion was given and met. A filter with only
        /// ControlDeviceType set therefore returns false even on a match, for example a filter with
        /// device type ["Sensor"] against a series listing "sensor". The filter itself must not be
        /// null.
        /// </summary>
        public bool MatchesSearch(FilterDimensions filter)
        {
            bool filterFound = false;

            if (filter.ControlTechnologyBrand != null && filter.ControlTechnologyBrand.Count > 0)
            {
                filterFound = true;

                bool languageFound = false;

                if (ControlTechnologyBrand != null)
                {
                    foreach (string l1 in filter.ControlTechnologyBrand)
                    {
                        foreach (string l2 in ControlTechnologyBrand)
                        {
                            if (string.Equals(l1, l2, StringComparison.OrdinalIgnoreCase))
                            {
                                languageFound = true;
                                break;
                            }
                        }
                    }
                }

                // A null list on this series can never satisfy a non-empty filter list.
                if (!languageFound)
                    return false;
            }

            // Device types can only reject a series; they never set filterFound.
            if (filter.ControlDeviceType != null && filter.ControlDeviceType.Count > 0)
            {
                bool languageFound = false;

                if (ControlDeviceType != null)
                {
                    foreach (string l1 in filter.ControlDeviceType)
                    {
                        foreach (string l2 in ControlDeviceType)
                        {
                            if (string.Equals(l1, l2, StringComparison.OrdinalIgnoreCase))
                            {
                                languageFound = true;
                                break;
                            }
                        }
                    }
                }

                if (!languageFound)
                    return false;
            }

            if (!string.IsNullOrEmpty(filter.BrandName))
            {


                filterFound = true;

                if (!string.Equals(BrandName, filter.BrandName, StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return filterFound;
        }
    }

    /// <summary>
    /// The picks made in the selection dialog.
    /// </summary>
    public class Selection
    {
        public List<PickItem> Items = new List<PickItem>();

        /// <summary>
        /// The pick with this catalog entry ID, or null.
        /// </summary>
        public PickItem GetItem(int id)
        {
            // Returns the first pick with that ID, so any later duplicates are never reached.
            return Items.Find(x => x.ID == id);
        }
    }
}
