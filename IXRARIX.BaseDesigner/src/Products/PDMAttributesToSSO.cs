/*
 * Fetches attributes for a catalog entry from a SOAP product-data service and attaches them to
 * control products. SetProductAttributes calls GetPDMAttributes, stores the result as
 * SOOProperties on the product and passes the same array to the product's electrical properties; a
 * null result, from offline mode or a failed call, leaves the product unchanged.
 */
using System;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.Products
{
    using Project = IXRARIX.Project;
    public class PDMAttributesToSSO
    {
        VPDService.VisualPublicProductDataSoapClient wsClient;
        public PDMAttributesToSSO()
        {
            wsClient = new VPDService.VisualPublicProductDataSoapClient();
        }
        public VPDService.attributetItem[] GetPDMAttributes(string catalog)
        {
            // Starts as offline, so without a project instance or settings no service call is
            // made.
            bool offline = true;
            if (Project.Project.Instance != null && Project.Project.Instance.settings != null) offline = Project.Project.Instance.settings.OfflineMode;
            if (offline)
            {
                return null;
            }
            string clsID = "CFF94311-5CE4-4242-87F5-FCE725664223";
            try
            {
                return wsClient.GetAttributesByNomenclature(catalog, clsID);
            }
            catch (Exception)
            {
                // Reaching here means instance and settings exist; if connectivity is gone,
                // offline mode is set so later calls return null without contacting the service.
                if (!Project.Project.Instance.settings.IsOnline()) Project.Project.Instance.settings.OfflineMode = true;
                return null;
            }
        }

        public void SetProductAttributes(Information.Product product)
        {
            if (product != null && !string.IsNullOrEmpty(product.Catalog) && product.Type == Information.Product.ObjectType.Control)
            {
                // get attributes from service
                VPDService.attributetItem[] attributes = GetPDMAttributes(product.Catalog);

                if (attributes == null) return;
                SOOProperties properties = new SOOProperties(attributes);
                product.SOOAttributes = properties;

                product.GetElectricalProperties().ParseAttributes(attributes);
            }
        }
    }
}
