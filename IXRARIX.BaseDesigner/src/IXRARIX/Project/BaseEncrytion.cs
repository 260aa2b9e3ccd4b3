using System;
using System.Security.Cryptography;
using System.Text;

namespace IXRARIX.Project
{
    /// <summary>
    /// Protects the user's identity fields in the settings file: the text is encrypted for the
    /// current user of this machine (the system's data protection) and stored as base64. A value
    /// that cannot be read back (another user's or machine's, or damaged) reads as empty.
    /// </summary>
    public class BaseEncrytion
    {
        public string ToEncryptedString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        public string FromEncryptedString(string stored)
        {
            if (string.IsNullOrEmpty(stored))
                return "";
            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException)
            {
                return "";
            }
        }
    }
}
