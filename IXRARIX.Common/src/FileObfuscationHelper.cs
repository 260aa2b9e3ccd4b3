namespace IXRARIX.Common
{
    /// <summary>
    /// Stand-in for the program's encryption of its own data files (the services price list):
    /// that scheme and its key are not reproduced, so there is no key, and encrypting or
    /// decrypting always fails.
    /// </summary>
    public static class FileObfuscationHelper
    {
        public static readonly string pricingKey = null;

        public static bool EncryptFile(string inputFile, string outputFile, string key)
        {
            return false;
        }

        public static bool DecryptFile(string inputFile, string outputFile, string key)
        {
            return false;
        }
    }
}
