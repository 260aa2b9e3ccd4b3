using System;
using System.ServiceModel;
using System.Threading.Tasks;
using IXRARIX.ProductSelection.PPServicePre;

namespace IXRARIX.ProductSelection
{
    /// <summary>
    /// Sets up clients of the photometry/catalog service. The address comes from the program's
    /// configuration (endpoint "PublicPhotometrySoap").
    /// </summary>
    public static class ServiceHelper
    {
        /// <summary>
        /// The key the program sends with each catalog request.
        /// </summary>
        public static string GetAppKey()
        {
            return "IXRARIX";
        }

        /// <summary>
        /// Lets the client take the large answers (image and file blobs) the catalog sends, and
        /// opens it, so calls made at once from several threads share one opened channel.
        /// </summary>
        public static void SetupProdSelectionEndPoint(PublicPhotometrySoapClient ws)
        {
            if (ws.State != CommunicationState.Created)
            {
                return;
            }
            var binding = ws.Endpoint.Binding as BasicHttpBinding;
            if (binding != null)
            {
                binding.MaxReceivedMessageSize = int.MaxValue;
                binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            }
            // Opened off the caller's thread: under Mono an open begun on a window's thread waits
            // for that thread's message loop.
            Task.Run(() => ws.Open()).Wait();
        }

        public static PublicPhotometrySoapClient CreateClient()
        {
            var ws = new PublicPhotometrySoapClient();
            SetupProdSelectionEndPoint(ws);
            return ws;
        }
    }

    /// <summary>
    /// Catalog searches for the designers' product panels.
    /// </summary>
    public class ServiceEndpointController
    {
        /// <summary>
        /// Controls whose catalog matches the search; null when the service cannot be reached.
        /// </summary>
        public searchItem[] GetCatalogSearchItems(string search)
        {
            try
            {
                using (var ws = ServiceHelper.CreateClient())
                {
                    return Task.Run(() => ws.GetCatalogs(search, false, true)).Result;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// An unreachable service gives an empty result.
        /// </summary>
        public async Task<searchItem[]> GetCatalogSearchItemsAsync(string search, bool inLuminaires, bool inControls)
        {
            try
            {
                using (var ws = ServiceHelper.CreateClient())
                {
                    return await ws.GetCatalogsAsync(search, inLuminaires, inControls) ?? new searchItem[0];
                }
            }
            catch (Exception)
            {
                return new searchItem[0];
            }
        }
    }
}
