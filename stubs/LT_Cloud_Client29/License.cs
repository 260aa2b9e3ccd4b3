// Stand-in for the licence server's licence record (LT_Cloud_Base.License): what the server answers
// about a product licence, and what the client keeps in the licence file.
namespace LT_Cloud_Base
{
    public class License
    {
        public enum licenseResults
        {
            Denied,
            Valid,
            Success,
            Expired
        }

        public int ID { get; set; }
        public licenseResults Result { get; set; } = licenseResults.Denied;
        public string StatusMessage { get; set; } = "";
        public string SerialNumber { get; set; } = "";
        public string Activation { get; set; } = "";
        public string LicenseNumber { get; set; } = "";
        public int UserID { get; set; }
        public string UserName { get; set; } = "";
        public string AgencyNumber { get; set; } = "";
        public string AgencyName { get; set; } = "";
        public string StartDate { get; set; } = "";
        public string ExpireDate { get; set; } = "";
    }
}
