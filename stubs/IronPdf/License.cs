// Stand-in for IronPdf's licence switch: no key is taken as valid, so the library counts as
// unlicensed; nothing here depends on it.
namespace IronPdf
{
    public static class License
    {
        public static string LicenseKey { get; set; }

        public static bool IsLicensed
        {
            get { return false; }
        }

        public static bool IsValidLicense(string licenseKey)
        {
            return false;
        }
    }
}
