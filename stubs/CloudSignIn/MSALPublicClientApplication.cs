// Stand-in for the design cloud's sign-in (the public-client sign-in service and the account data it
// hands back). It signs the local user in without a prompt and hands the cloud client a token the
// design-cloud replacement (stubs/CloudServer) accepts. The cloud address per environment is a
// setting: LANVATIA_CLOUD_URL_<ENVIRONMENT> or LANVATIA_CLOUD_URL, by default this machine.
using System;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner.Cloud;

namespace LANVATIA.Cloud
{
    /// <summary>The signed-in account and the cloud it is for.</summary>
    public class PCAData
    {
        private string token;

        public PCAData(LANVATIAEnvironment environment, Uri endpoint, string cacheDirectory)
        {
            EnvironmentId = environment;
            Endpoint = endpoint;
            CacheDirectory = cacheDirectory;
        }

        public LANVATIAEnvironment EnvironmentId { get; private set; }
        public Uri Endpoint { get; private set; }
        public string CacheDirectory { get; private set; }
        public string UserName { get { return System.Environment.UserName; } }

        /// <summary>Signs in and returns the bearer token ("local:" and the user name).</summary>
        public Task<string> AcquireTokenAsync(IntPtr owner)
        {
            token = "local:" + UserName;
            return Task.FromResult(token);
        }

        public void ClearCredentials()
        {
            token = null;
        }
    }

    public static class MSALPublicClientApplication
    {
        public static Task<PCAData> CreateClientForEnvironment(LANVATIAEnvironment environment, string commonApplicationPath)
        {
            string url = System.Environment.GetEnvironmentVariable("LANVATIA_CLOUD_URL_" + environment.ToString().ToUpperInvariant())
                ?? System.Environment.GetEnvironmentVariable("LANVATIA_CLOUD_URL")
                ?? "http://127.0.0.1:5780/";
            if (!url.EndsWith("/")) url += "/";
            return Task.FromResult(new PCAData(environment, new Uri(url), commonApplicationPath));
        }
    }
}
