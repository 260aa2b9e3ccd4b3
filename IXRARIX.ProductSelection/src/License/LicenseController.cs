/*
 * Two empty classes, a public License and an internal LicenseController, each with only a
 * constructor that does nothing.
 */
namespace IXRARIX.ProductSelection.License
{
    using System.Net.NetworkInformation;
    using System.Security.Cryptography;

    public class License
    {
        public License()
        {
        }
    }

    internal class LicenseController
    {
        public LicenseController()
        {
        }
    }
}
