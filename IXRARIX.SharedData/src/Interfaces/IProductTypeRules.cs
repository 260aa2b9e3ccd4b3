/*
 * Tests whether a product definition matches a named product type.
 */
using IXRARIX.SharedData.Data;

namespace IXRARIX.SharedData.Interfaces
{
    public interface IProductTypeRules
    {
        bool ProdIsType(string prodType, ProductDefinition prod);
    }
}
