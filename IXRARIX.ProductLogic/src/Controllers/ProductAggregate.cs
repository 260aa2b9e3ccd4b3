/*
 * Builds the ProductInformation for one product from the three injected services: type rules,
 * connectivity properties and bus power rules. Bus power is looked up by catalog first. When no
 * catalog rule is found, it falls back to defaults chosen from the connectivity flags.
 */
using System.Collections.Generic;
using IXRARIX.SharedData.Data;
using IXRARIX.SharedData.Interfaces;

namespace IXRARIX.ProductLogic.Controllers
{
    public class ProductAggregate : IProductInformationFactory
    {
        private IProductTypeRules rules;
        private IBusPowerRules power;
        private IConnectivity connectivity;

        public ProductAggregate(IProductTypeRules rules, IBusPowerRules power, IConnectivity connectivity)
        {
            this.rules = rules;
            this.power = power;
            this.connectivity = connectivity;
        }

        /// <summary>
        /// Connectivity may be null, either for kinds other than Control and Luminaire or when no
        /// row matched, and then the nLight defaults are requested with every flag false. Fresco
        /// and nLight AIR bus power are filled only for luminaires.
        /// </summary>
        public ProductInformation CreateInformation(ProductDefinition product)
        {
            ProductInformation info = new ProductInformation(product, rules);

            info.Connectivity = connectivity.DetermineConnectivityProperties(product);

            if (product.Kind == ProductDefinition.ProductType.Control || product.Kind == ProductDefinition.ProductType.Luminaire)
            {
                info.NLightBusPower = power.GetProductRule(product.Catalog, BuspowerRule.Kind.nLight);
                if (info.NLightBusPower == null)
                {
                    if (info.Connectivity == null)
                        info.NLightBusPower = power.GetProductNLightBusPowerDefaults(false, false,product.Kind, false,product.IsEmergency);
                    else
                        info.NLightBusPower = power.GetProductNLightBusPowerDefaults(info.Connectivity.IsnLight, info.Connectivity.IsnLightAir, product.Kind, info.Connectivity.IsNetworkLevel,product.IsEmergency);
                }
            }
            if (product.Kind == ProductDefinition.ProductType.Luminaire)
            {
                info.FrescoBusPower = power.GetProductRule(product.Catalog, BuspowerRule.Kind.Fresco);
                info.NLightAirBusPower = power.GetProductRule(product.Catalog, BuspowerRule.Kind.nLightAir);
            }

            return info;
        }

        /// <summary>
        /// Runs the normal build, then replaces connectivity and nLight bus power with per-product
        /// values keyed by product ID. The nLight defaults were already chosen from the computed
        /// connectivity, not from the replacement. Both dictionaries must be non-null, or
        /// ContainsKey throws.
        /// </summary>
        public ProductInformation CreateInformation(ProductDefinition product, Dictionary<System.Guid, ConnectivityProperties> fileConnectivity, Dictionary<System.Guid, BuspowerRule> fileBusPower)
        {
            ProductInformation info = CreateInformation(product);

            if (fileConnectivity.ContainsKey(product.ID))
                info.Connectivity = fileConnectivity[product.ID];

            if (fileBusPower.ContainsKey(product.ID))
                info.NLightBusPower = fileBusPower[product.ID];

            return info;
        }
    }
}
