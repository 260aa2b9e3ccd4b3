/*
 * Declares the connectivity queries made on a product definition: its connectivity properties, the
 * maximum connections per wire, and nLight compatibility.
 */
using IXRARIX.SharedData.Data;

namespace IXRARIX.SharedData.Interfaces
{
    public interface IConnectivity
    {
        ConnectivityProperties DetermineConnectivityProperties(ProductDefinition prod, bool WireRulesOnly = false);

        int MaxConnectionsOnWire(ProductDefinition prod, WireConnectionRule.ConnectionWire wire);

        bool IsNLightCompatibile(ProductDefinition prod);
    }
}
