/*
 * Builds the product-logic controllers behind their shared interfaces, passing one JSON location
 * string unchanged to every constructor.
 */
using IXRARIX.ProductLogic.Controllers;
using IXRARIX.SharedData.Interfaces;

namespace IXRARIX.ProductLogicFactory
{
    /// <summary>
    /// Holds no state, so each call returns a newly constructed object.
    /// </summary>
    public static class Factory
    {
        public static IConnectivity CreateConnectivity(string jsonLocation)
        {
            return new Connectivity(jsonLocation);
        }

        public static IProductTypeRules CreateProductRules(string jsonLocation)
        {
            return new ProductTypeRules(jsonLocation);
        }

        public static IBusPowerRules CreateBusPowerRules(string jsonLocation)
        {
            return new BusPowerRules(jsonLocation);
        }

        public static IMountingHeightRules CreateMountingHeightRules(string jsonLocation)
        {
            return new MountingHeightRules(jsonLocation);
        }

        /// <summary>
        /// Builds fresh connectivity and rule instances on every call, so none are shared with
        /// other providers or aggregates made here.
        /// </summary>
        public static IAuditProvider CreateAuditProvider(string jsonLocation)
        {
            return new AuditController(
                CreateConnectivity(jsonLocation),
                CreateProductRules(jsonLocation),
                CreateBusPowerRules(jsonLocation),
                CreateMountingHeightRules(jsonLocation));
        }

        /// <summary>
        /// Passes rules and connectivity in a different order from the audit controller, and leaves
        /// out mounting-height rules.
        /// </summary>
        public static IProductInformationFactory CreateProductAggregate(string jsonLocation)
        {
            return new ProductAggregate(
                CreateProductRules(jsonLocation),
                CreateBusPowerRules(jsonLocation),
                CreateConnectivity(jsonLocation));
        }
    }
}
