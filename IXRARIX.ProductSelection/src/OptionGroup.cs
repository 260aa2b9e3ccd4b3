using System.Collections.Generic;
using System.Linq;
using IXRARIX.ProductSelection.PPServicePre;

namespace IXRARIX.ProductSelection
{
    /// <summary>
    /// One ordering option of a series (e.g. "Mounting") and the catalog codes it offers.
    /// </summary>
    public class OptionGroup
    {
        public string Name { get; set; }
        public int Order { get; set; }
        public List<string> Values { get; set; } = new List<string>();
    }

    /// <summary>
    /// The description of one catalog code.
    /// </summary>
    public class OptionDescription
    {
        public string Nomenclature { get; set; }
        public string Description { get; set; }
        public int Order { get; set; }
    }

    public static class OptionValueHelper
    {
        /// <summary>
        /// Attributes that carry a catalog code (Nomenclature) become ordering options, one group
        /// per attribute name, in SortOrder. "Generic Description" attributes only describe codes,
        /// so they are left out.
        /// </summary>
        public static List<OptionGroup> OptionValuesFromAttributes(attributeWithValues[] atts)
        {
            return atts.Where(x => x != null && !string.IsNullOrEmpty(x.Nomenclature) && !string.IsNullOrEmpty(x.Name) && x.Name.Trim() != "Generic Description")
                .GroupBy(x => x.Name.Trim())
                .Select(g => new OptionGroup()
                {
                    Name = g.Key,
                    Order = g.Min(x => x.SortOrder),
                    Values = g.OrderBy(x => x.SortOrder).Select(x => x.Nomenclature).Distinct().ToList()
                })
                .OrderBy(x => x.Order)
                .ToList();
        }
    }
}
