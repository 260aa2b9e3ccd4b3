/*
 * Builds an in-memory index of product series from their attribute arrays and answers filter
 * queries against it. AddToLookup fills two dictionaries keyed by series id: one holds a
 * FilterDimensions per series, the other holds option descriptions. The getters read those
 * dictionaries and return null for unknown ids. GetFilterValues collects the device types of the
 * series that match an optional brand and control technology, then groups them with the
 * DeviceGroups table. LoadGroups must run first to fill that table from a spreadsheet; without it
 * every device type is put in one "Other" group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.ProductSelection.PPServicePre;
using System.Windows.Forms;
using IXRARIX.Common;
using IXRARIX.Project;
using System.IO;


namespace IXRARIX.ProductSelection
{
    public class FilterManager
    {

        #region Variables

        /// <summary>
        /// One entry per series id; calling AddToLookup again with the same id replaces the entry.
        /// </summary>
        private Dictionary<int, FilterDimensions> lookup = new Dictionary<int, FilterDimensions>();
        /// <summary>
        /// Only has entries for series whose attributes include a "Generic Description" with a
        /// nomenclature, so GetDescriptions returns null for the rest.
        /// </summary>
        private Dictionary<int, List<OptionDescription>> options = new Dictionary<int, List<OptionDescription>>();
        #endregion

        #region Constructor

        public FilterManager()
        {
        }

        #endregion



        /// <summary>
        /// A null atts array leaves both dictionaries untouched. On a repeated id the lookup entry
        /// is always replaced, but the options entry is replaced only when the new attributes carry
        /// nomenclatures, so options from an earlier call can remain.
        /// </summary>
        public void AddToLookup(int seriesId, attributeWithValues[] atts, string brand, string series)
        {
            if (atts != null)
            {
                FilterDimensions dims = new FilterDimensions();
                dims.SeriesID = seriesId;
                dims.BrandName = brand;
                dims.Name = series;
                dims.Options = OptionValueHelper.OptionValuesFromAttributes(atts);
                foreach (attributeWithValues attribute in atts)
                {
                    // Null attributes, unnamed attributes and attributes with no values are
                    // skipped, which is why the cases below can call First() without hitting an
                    // empty array.
                    if (attribute != null && attribute.Name != null && attribute.Values != null && attribute.Values.Length > 0)
                    {
                        // Names are trimmed here, but the nomenclature query further down compares
                        // Name without trimming.
                        switch (attribute.Name.Trim())
                        {
                            case "Control Technology Brand":
                                dims.ControlTechnologyBrand.AddRange(attribute.Values?.ToList());
                                break;
                            case "Control Device Type":
                                if (attribute.Values == null) { continue; }
                                for (int i = 0; i < attribute.Values.Length; i++)
                                {
                                    string device = attribute.Values[i];
                                    // Values that contain a comma are dropped whole: "Thermostat"
                                    // is kept, while "Thermostat, Wired" is not added at all.
                                    int index = device.IndexOf(',');
                                    if (index < 0)
                                    {
                                        dims.ControlDeviceType.Add(device);
                                    }
                                }

                                break;
                            // This only fills an empty description, whereas "Series Overview"
                            // always overwrites it. The overview therefore wins in either order,
                            // and a short description that comes after it is ignored.
                            case "Product Short Description":
                                if (String.IsNullOrEmpty(dims.SeriesDescription) && attribute.Values != null)
                                {
                                    dims.SeriesDescription = attribute.Values?.First();
                                }
                                break;
                            case "Series Overview":
                                dims.SeriesDescription = attribute.Values?.First();
                                break;
                            case "Generic Description":
                                dims.GenericDescription = attribute.Values?.First();
                                break;
                            case "Series Image URL":
                                dims.ImageURL = attribute.Values?.First();
                                break;
                            default:
                                break;
                        }

                    }
                }
                // Several attributes with the same name can add the same value, so duplicates are
                // removed here with a case-sensitive comparison.
                dims.ControlTechnologyBrand = dims.ControlTechnologyBrand.Distinct().ToList();
                dims.ControlDeviceType = dims.ControlDeviceType.Distinct().ToList();

                var nomenclatures = atts.Where(x => !String.IsNullOrEmpty(x.Nomenclature) && x.Name == "Generic Description");
                if (nomenclatures.Count() > 0)
                {
                    var options = new List<OptionDescription>();
                    foreach (var attribute in nomenclatures)
                    {
                        // Attributes without values are skipped. If every matching attribute is
                        // skipped, an empty list is still stored for the series.
                        if (attribute.Values == null || attribute.Values.Length < 1) { continue; }
                        var option = new OptionDescription();
                        option.Description = attribute.Values?.First();
                        option.Nomenclature = attribute.Nomenclature;
                        option.Order = attribute.SortOrder;
                        options.Add(option);
                    }
                    this.options[seriesId] = options;
                }

                lookup[seriesId] = dims;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so any change a caller makes shows up in later calls.
        /// </summary>
        public List<OptionDescription> GetDescriptions(int seriesID)
        {
            if (options.ContainsKey(seriesID))
            {
                return options[seriesID];
            }
            return null;
        }

        /// <summary>
        /// Returns the option tree that OptionValueHelper built in AddToLookup, or null if the
        /// series was never added.
        /// </summary>
        public List<OptionGroup> GetOrderTree(int seriesID)
        {
            if (lookup.ContainsKey(seriesID))
            {
                return lookup[seriesID].Options;
            }
            return null;
        }

        public string GetImageURL(int seriesID)
        {
            if (lookup.ContainsKey(seriesID))
            {
                return lookup[seriesID].ImageURL;
            }
            return null;
        }

        /// <summary>
        /// Ids come back in the dictionary's enumeration order, not sorted.
        /// </summary>
        public int[] GetSeriesIDs()
        {
            return lookup.Keys.ToArray();
        }

        /// <summary>
        /// The match test is left entirely to FilterDimensions.MatchesSearch. The result keeps
        /// lookup order and is empty when nothing matches.
        /// </summary>
        public List<FilterDimensions> FindMatches(FilterDimensions filters)
        {
            List<FilterDimensions> matches = new List<FilterDimensions>();
            foreach (var pair in lookup)
            {
                if (pair.Value.MatchesSearch(filters))
                {
                    matches.Add(pair.Value);
                }
            }
            return matches;
        }

        /// <summary>
        /// Uses the same test as FindMatches, but stops at the first series that matches.
        /// </summary>
        public bool HasMatches(FilterDimensions filters)
        {
            foreach (var pair in lookup)
            {
                if (pair.Value.MatchesSearch(filters))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Empty or null arguments mean that criterion is not applied. Brands, series names and
        /// control technologies are gathered from every series, while device types come only from
        /// series that meet every given criterion. Only the grouped device types are returned.
        /// </summary>
        public List<Filter> GetFilterValues(string brand = "", string controlTech = "")
        {
            Dictionary<string, List<string>> grouped = new Dictionary<string, List<string>>();

            HashSet<string> brands = new HashSet<string>();
            HashSet<string> deviceTypes = new HashSet<string>();
            HashSet<string> controlTechBrands = new HashSet<string>();
            HashSet<string> seriesNames = new HashSet<string>();

            // neededMatch counts the criteria given. For example, with brand "A" and no control
            // technology it is 1, so a series of brand "A" reaches numMatch 1 and its device types
            // are included, while other brands stay at 0 and are left out.
            int neededMatch = 0;
            if (!String.IsNullOrEmpty(brand))
            {
                neededMatch++;
            }
            if (!String.IsNullOrEmpty(controlTech))
            {
                neededMatch++;
            }

            foreach (var dims in lookup.Values)
            {
                int numMatch = 0;
                if (dims.BrandName != null)
                {
                    // The brand is added in both branches, so the brand set never narrows to the
                    // requested brand.
                    if (!String.IsNullOrEmpty(brand) && String.Equals(dims.BrandName, brand, StringComparison.OrdinalIgnoreCase))
                    {
                        brands.Add(dims.BrandName);
                        numMatch++;
                    }
                    else
                    {
                        brands.Add(dims.BrandName);
                    }
                }
                if (dims.Name != null)
                {
                    seriesNames.Add(dims.Name);
                }
                if (dims.ControlTechnologyBrand != null)
                {
                    // With a control technology given, only entries equal to it (ignoring case)
                    // are collected and counted. Otherwise every entry is collected and nothing is
                    // counted.
                    if (!String.IsNullOrEmpty(controlTech) && dims.ControlTechnologyBrand != null)
                    {
                        foreach (var ct in dims.ControlTechnologyBrand)
                        {
                            if (String.Equals(ct, controlTech, StringComparison.OrdinalIgnoreCase))
                            {
                                controlTechBrands.Add(ct);
                                numMatch++;
                            }
                        }
                    }
                    else
                    {
                        if (dims.ControlTechnologyBrand != null)
                        {
                            foreach (var ct in dims.ControlTechnologyBrand)
                            {
                                controlTechBrands.Add(ct);
                            }
                        }
                    }
                }
                // With no criteria both counts are 0, so the device types of every series are
                // included.
                if (dims.ControlDeviceType != null && numMatch == neededMatch)
                {
                    foreach (var type in dims.ControlDeviceType)
                    {
                        deviceTypes.Add(type);
                    }
                }
            }
            // DeviceGroups is null until LoadGroups succeeds. In that case all device types go
            // into a single "Other" group, in the HashSet's enumeration order.
            if (DeviceGroups == null)
            {
                return new List<Filter>()
                {
                    new Filter()
                    {
                        Group = "Other",
                        Filters = deviceTypes.ToList()
                    }
                };
            }

            foreach (var deviceType in deviceTypes)
            {
                // The first sheet row whose Type matches, ignoring case, decides the group. Types
                // with no row fall into "Other".
                var group = DeviceGroups.Where(x => String.Equals(deviceType, x.Type, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (group != null)
                {
                    if (!grouped.ContainsKey(group.Group))
                    {
                        grouped[group.Group] = new List<string>();
                    }
                    grouped[group.Group].Add(deviceType);
                }
                else
                {
                    if (!grouped.ContainsKey("Other"))
                    {
                        grouped["Other"] = new List<string>();
                    }
                    grouped["Other"].Add(deviceType);

                }
            }


            // Groups are output in the order they first appear in the sheet. If the sheet does
            // not list a group named "Other", it is output last.
            var grpOrder = DeviceGroups.Select(x => x.Group).Distinct().ToList();
            if (!grpOrder.Contains("Other"))
            {
                grpOrder.Add("Other");
            }

            List<Filter> filters = new List<Filter>();
            foreach (var grp in grpOrder)
            {
                // Groups from the sheet that received no device types are skipped, so no empty
                // group is returned.
                if (grouped.ContainsKey(grp))
                {
                    //I don't know if this is better, but adding these lists together at the end vs during avoids
                    //sending an empty group if the bool values fail.
                    filters.Add(new Filter()
                    {
                        Group = grp,
                        Filters = grouped[grp]
                    });

                }
            }
            return filters;
        }

        #region Filter setup

        /// <summary>
        /// One output group: a group name and the device type names placed under it.
        /// </summary>
        public class Filter
        {
            public string Group { get; set; }
            public List<string> Filters { get; set; } = new List<string>();
        }

        /// <summary>
        /// One row read from DeviceTypeGroup.xlsx, mapping a device type name to its group name.
        /// </summary>
        public class DeviceTypeGroup
        {
            public string Type { get; set; }
            public string Group { get; set; }

        }

        /// <summary>
        /// Stays null until LoadGroups reads the sheet. GetFilterValues checks for this before
        /// grouping.
        /// </summary>
        List<DeviceTypeGroup> DeviceGroups;

        /// <summary>
        /// Reads DeviceTypeGroup.xlsx from the project's CommonProductsPath. If there is no project
        /// instance or no properties, or if anything throws, the exception is swallowed and
        /// DeviceGroups keeps its previous value, which is null on a new instance.
        /// </summary>
        public void LoadGroups()
        {
            try
            {
                if (Project.Project.Instance != null && Project.Project.Instance.Properties != null)
                {
                    string path = System.IO.Path.Combine(Project.Project.Instance.Properties.CommonProductsPath, "DeviceTypeGroup.xlsx");
                    DeviceGroups = ExcelHelper.GetObjectsFromExcel<DeviceTypeGroup>(path);
                }
            }
            catch { }
        }

        #endregion
    }
}
