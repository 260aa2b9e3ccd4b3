/*
 * Declares a class whose only member is an empty parameterless constructor.
 */
namespace IXRARIX.ProductSelection
{
    public class clsBuildProducts
    {
        public clsBuildProducts()
        {
        
        }
    }
}
