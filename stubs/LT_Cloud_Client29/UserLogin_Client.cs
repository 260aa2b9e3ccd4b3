// Stand-in for the licence server client (LT_Cloud_Client29): it reads and writes the local licence
// file, but there is no licence server to ask, so every check and every activation is refused.
using System;
using System.IO;
using System.Xml.Serialization;
using LT_Cloud_Base;

namespace LT_Cloud_Client29
{
    /// <summary>The server's answer to a licence check.</summary>
    public class LicenseResponse
    {
        public License License { get; set; }
    }

    public class UserLogin_Client
    {
        public const string RefusedMessage = "No licence server is available to confirm this licence.";

        public delegate void LicenseChangedHandler(License lic);

        /// <summary>Raised when the server hands out a changed licence; it never does here.</summary>
        public event LicenseChangedHandler LicenseChanged;

        public string LicenseFile { get; set; } = "";

        /// <summary>The licence stored in LicenseFile, or null when there is none or it cannot be read.</summary>
        public License OpenLicenceFile()
        {
            try
            {
                if (string.IsNullOrEmpty(LicenseFile) || !File.Exists(LicenseFile))
                {
                    return null;
                }
                using (FileStream fs = File.OpenRead(LicenseFile))
                {
                    return (License)new XmlSerializer(typeof(License)).Deserialize(fs);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Asks the server whether the stored licence is valid for the product; the answer is always
        /// a refusal, carrying the stored licence's identity.
        /// </summary>
        public LicenseResponse HasValidLicense(string productID, string version, bool offline, bool silent)
        {
            License lic = OpenLicenceFile() ?? new License();
            lic.Result = License.licenseResults.Denied;
            lic.StatusMessage = RefusedMessage;
            return new LicenseResponse { License = lic };
        }

        /// <summary>Asks the server to activate the serial with the code; always refused.</summary>
        public License AcquireWebLicense(string productID, string version, string userName, string serialNumber, bool offline, bool silent, string activationCode)
        {
            return new License
            {
                SerialNumber = (serialNumber ?? "").Replace(" ", ""),
                Result = License.licenseResults.Denied,
                StatusMessage = "Activation refused. " + RefusedMessage
            };
        }

        /// <summary>Writes the licence to License.lic in the folder.</summary>
        public void SaveLicenseFile(License lic, string folder)
        {
            string file = Path.Combine(folder ?? "", "License.lic");
            using (FileStream fs = File.Create(file))
            {
                new XmlSerializer(typeof(License)).Serialize(fs, lic);
            }
        }

        /// <summary>Hands a web licence back to the server; with no server there is nothing to return.</summary>
        public void PutBackWebLicense(License lic, bool silent)
        {
        }
    }

    /// <summary>The local licence manager client; the program only creates it.</summary>
    public class LicenseManagerCOMClient
    {
    }
}
