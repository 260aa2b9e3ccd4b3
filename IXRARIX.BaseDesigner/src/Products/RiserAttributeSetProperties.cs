using System;
using System.Linq;

namespace IXRARIX.BaseDesigner.Products
{
    /// <summary>
    /// Managed by product type, which riser attributes a device should use.
    /// The correct placement here is within each device that needs attributes
    /// and if this class is needed anywhere else, it needs refactored.
    /// </summary>
    public class RiserAttributeSetProperties: DeviceProperties
    {
        public enum AttributeSet
        {
            PN = 0,
            PNLoad,
            PNLoadFixt,
            PNRelay4, 
            PNPort8,
            ZoneTyp
        }

        public AttributeSet Attributes { get; set; }

        /// <summary>
        /// The attribute set is picked once from the catalog when the object is built; Attributes
        /// can still be reassigned afterwards.
        /// </summary>
        public RiserAttributeSetProperties(string catalog)
        {
            this.PropertyType = Kind.RiserAttributes;
            this.Name = "RiserAttributes";
            DetermineAttributeSetFromCatalog(catalog);
        }

        /// <summary>
        /// Only PNLoad returns the four zone names; every other set, including PNPort8, returns
        /// part number and label.
        /// </summary>
        public string[] GetExpectedAttributes()
        {
            if(Attributes == AttributeSet.PNLoad)
            {
                return new string[] { "Zone1", "Zone2", "Zone3", "Zone4" };
            }
            return new string[] { "PartNumber", "Label" };
        }

        /// <summary>
        /// The match ignores case, so any catalog containing "nbrg" gets PNPort8 and every other
        /// catalog gets PN. A null catalog throws here.
        /// </summary>
        void DetermineAttributeSetFromCatalog(string catalog)
        {
            catalog = catalog.ToLowerInvariant();

            if (catalog.Contains("nbrg"))
            {
                this.Attributes = AttributeSet.PNPort8;
            }
            else
            {
                this.Attributes = AttributeSet.PN;
            }
        }
    }
}
