/*
 * Declares two overloads that build ProductInformation from a product definition.
 */
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;

namespace IXRARIX.SharedData.Interfaces
{
    public interface IProductInformationFactory
    {
        ProductInformation CreateInformation(ProductDefinition prod);

        /// <summary>
        /// This overload also receives Guid-keyed connectivity and bus-power lookups.
        /// </summary>
        ProductInformation CreateInformation(ProductDefinition prod, Dictionary<Guid, ConnectivityProperties> fileConnectivity, Dictionary<Guid, BuspowerRule> fileBusPower);
    }
}
