namespace IXRARIX.BaseDesigner.VPDService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProductZipFileResponse", WrapperNamespace="http://www.visual-3d.com/", IsWrapped=true)]
    public class GetProductZipFileResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.visual-3d.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetProductZipFileResult;
        
        public GetProductZipFileResponse() {
        }
        
        public GetProductZipFileResponse(byte[] GetProductZipFileResult) {
            this.GetProductZipFileResult = GetProductZipFileResult;
        }
    }
}
namespace IXRARIX.BaseDesigner.VPDService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProductImage", WrapperNamespace="http://www.visual-3d.com/", IsWrapped=true)]
    public class GetProductImageRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.visual-3d.com/", Order=0)]
        public int seriesID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.visual-3d.com/", Order=1)]
        public int webpageID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.visual-3d.com/", Order=2)]
        public int pixelSize;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.visual-3d.com/", Order=3)]
        public string appKey;
        
        public GetProductImageRequest() {
        }
        
        public GetProductImageRequest(int seriesID, int webpageID, int pixelSize, string appKey) {
            this.seriesID = seriesID;
            this.webpageID = webpageID;
            this.pixelSize = pixelSize;
            this.appKey = appKey;
        }
    }
}
namespace IXRARIX.BaseDesigner.VPDService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProductImageResponse", WrapperNamespace="http://www.visual-3d.com/", IsWrapped=true)]
    public class GetProductImageResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.visual-3d.com/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetProductImageResult;
        
        public GetProductImageResponse() {
        }
        
        public GetProductImageResponse(byte[] GetProductImageResult) {
            this.GetProductImageResult = GetProductImageResult;
        }
    }
}
namespace IXRARIX.BaseDesigner.VPDService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class VisualPublicProductDataSoapClient : System.ServiceModel.ClientBase<VisualPublicProductDataSoap>, VisualPublicProductDataSoap {
        public VisualPublicProductDataSoapClient() {
        }
        
        public VisualPublicProductDataSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public VisualPublicProductDataSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public VisualPublicProductDataSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public VisualPublicProductDataSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public brandItem[] GetBrands(string appKey) {
            return base.Channel.GetBrands(appKey);
        }
        
        public System.Threading.Tasks.Task<brandItem[]> GetBrandsAsync(string appKey) {
            return base.Channel.GetBrandsAsync(appKey);
        }
        
        public brandItem GetBrand(string brandAcronym, string appKey) {
            return base.Channel.GetBrand(brandAcronym, appKey);
        }
        
        public System.Threading.Tasks.Task<brandItem> GetBrandAsync(string brandAcronym, string appKey) {
            return base.Channel.GetBrandAsync(brandAcronym, appKey);
        }
        
        public brandWithWebpages GetBrandWithWebpages(string brandAcronym, string productGroup, string productType, string appKey) {
            return base.Channel.GetBrandWithWebpages(brandAcronym, productGroup, productType, appKey);
        }
        
        public System.Threading.Tasks.Task<brandWithWebpages> GetBrandWithWebpagesAsync(string brandAcronym, string productGroup, string productType, string appKey) {
            return base.Channel.GetBrandWithWebpagesAsync(brandAcronym, productGroup, productType, appKey);
        }
        
        public productGroup[] GetBrandProductTypes(string brandAcronym, string productGroup, string productType, string appKey) {
            return base.Channel.GetBrandProductTypes(brandAcronym, productGroup, productType, appKey);
        }
        
        public System.Threading.Tasks.Task<productGroup[]> GetBrandProductTypesAsync(string brandAcronym, string productGroup, string productType, string appKey) {
            return base.Channel.GetBrandProductTypesAsync(brandAcronym, productGroup, productType, appKey);
        }
        
        public webPageItem[] SearchWebpages(string brandAcronym, attributetItem[] attributes, string searchText, int maxResultCount, string appKey) {
            return base.Channel.SearchWebpages(brandAcronym, attributes, searchText, maxResultCount, appKey);
        }
        
        public System.Threading.Tasks.Task<webPageItem[]> SearchWebpagesAsync(string brandAcronym, attributetItem[] attributes, string searchText, int maxResultCount, string appKey) {
            return base.Channel.SearchWebpagesAsync(brandAcronym, attributes, searchText, maxResultCount, appKey);
        }
        
        public attributetItem[] GetAttributesByNomenclature(string nomenclature, string appKey) {
            return base.Channel.GetAttributesByNomenclature(nomenclature, appKey);
        }
        
        public System.Threading.Tasks.Task<attributetItem[]> GetAttributesByNomenclatureAsync(string nomenclature, string appKey) {
            return base.Channel.GetAttributesByNomenclatureAsync(nomenclature, appKey);
        }
        
        public webPageItem GetWebpageByNomenclature(string brandAcronym, string nomenclature, string appKey) {
            return base.Channel.GetWebpageByNomenclature(brandAcronym, nomenclature, appKey);
        }
        
        public System.Threading.Tasks.Task<webPageItem> GetWebpageByNomenclatureAsync(string brandAcronym, string nomenclature, string appKey) {
            return base.Channel.GetWebpageByNomenclatureAsync(brandAcronym, nomenclature, appKey);
        }
        
        public seriesDetails GetSeriesDetailsAndAttributesByNomenclature(string brandAcronym, string nomenclature, string appKey) {
            return base.Channel.GetSeriesDetailsAndAttributesByNomenclature(brandAcronym, nomenclature, appKey);
        }
        
        public System.Threading.Tasks.Task<seriesDetails> GetSeriesDetailsAndAttributesByNomenclatureAsync(string brandAcronym, string nomenclature, string appKey) {
            return base.Channel.GetSeriesDetailsAndAttributesByNomenclatureAsync(brandAcronym, nomenclature, appKey);
        }
        
        public documentItem[] GetDocumentsByNomenclature(string brandAcronym, string nomenclature, docTypes documentType, string appKey) {
            return base.Channel.GetDocumentsByNomenclature(brandAcronym, nomenclature, documentType, appKey);
        }
        
        public System.Threading.Tasks.Task<documentItem[]> GetDocumentsByNomenclatureAsync(string brandAcronym, string nomenclature, docTypes documentType, string appKey) {
            return base.Channel.GetDocumentsByNomenclatureAsync(brandAcronym, nomenclature, documentType, appKey);
        }
        
        public optionValueGroup[] GetOptionValuesByNomenclature(string brandAcronym, string nomenclature, ProductLevels productLevel, string appKey) {
            return base.Channel.GetOptionValuesByNomenclature(brandAcronym, nomenclature, productLevel, appKey);
        }
        
        public System.Threading.Tasks.Task<optionValueGroup[]> GetOptionValuesByNomenclatureAsync(string brandAcronym, string nomenclature, ProductLevels productLevel, string appKey) {
            return base.Channel.GetOptionValuesByNomenclatureAsync(brandAcronym, nomenclature, productLevel, appKey);
        }
        
        public photometryListItem[] GetPhotometryList(int seriesID, optionValue[] optionValues, string searchText, int maxResultCount, SortOrderTypes sortOrder, string appKey) {
            return base.Channel.GetPhotometryList(seriesID, optionValues, searchText, maxResultCount, sortOrder, appKey);
        }
        
        public System.Threading.Tasks.Task<photometryListItem[]> GetPhotometryListAsync(int seriesID, optionValue[] optionValues, string searchText, int maxResultCount, SortOrderTypes sortOrder, string appKey) {
            return base.Channel.GetPhotometryListAsync(seriesID, optionValues, searchText, maxResultCount, sortOrder, appKey);
        }
        
        public photometryFile GetPhotometryByProductGUID(string GUID, string appKey) {
            return base.Channel.GetPhotometryByProductGUID(GUID, appKey);
        }
        
        public System.Threading.Tasks.Task<photometryFile> GetPhotometryByProductGUIDAsync(string GUID, string appKey) {
            return base.Channel.GetPhotometryByProductGUIDAsync(GUID, appKey);
        }
        
        public photometryFile GetPhotometryByID(int photomID, string appKey) {
            return base.Channel.GetPhotometryByID(photomID, appKey);
        }
        
        public System.Threading.Tasks.Task<photometryFile> GetPhotometryByIDAsync(int photomID, string appKey) {
            return base.Channel.GetPhotometryByIDAsync(photomID, appKey);
        }
        
        public controlListItem[] GetControlsList(int seriesID, optionValue[] optionValues, string searchText, int maxResultCount, SortOrderTypes sortOrder, string appKey) {
            return base.Channel.GetControlsList(seriesID, optionValues, searchText, maxResultCount, sortOrder, appKey);
        }
        
        public System.Threading.Tasks.Task<controlListItem[]> GetControlsListAsync(int seriesID, optionValue[] optionValues, string searchText, int maxResultCount, SortOrderTypes sortOrder, string appKey) {
            return base.Channel.GetControlsListAsync(seriesID, optionValues, searchText, maxResultCount, sortOrder, appKey);
        }
        
        public controlItem GetControl(int controlID, bool IncludeFileAttributes, string appKey) {
            return base.Channel.GetControl(controlID, IncludeFileAttributes, appKey);
        }
        
        public System.Threading.Tasks.Task<controlItem> GetControlAsync(int controlID, bool IncludeFileAttributes, string appKey) {
            return base.Channel.GetControlAsync(controlID, IncludeFileAttributes, appKey);
        }
        
        public searchItem[] GetQuickSearchResults(string search, bool InLuminaires, bool InControls) {
            return base.Channel.GetQuickSearchResults(search, InLuminaires, InControls);
        }
        
        public System.Threading.Tasks.Task<searchItem[]> GetQuickSearchResultsAsync(string search, bool InLuminaires, bool InControls) {
            return base.Channel.GetQuickSearchResultsAsync(search, InLuminaires, InControls);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProductZipFileResponse VisualPublicProductDataSoap.GetProductZipFile(GetProductZipFileRequest request) {
            return base.Channel.GetProductZipFile(request);
        }
        
        public byte[] GetProductZipFile(string BrandAcronym, string ProductType, string WebPageName, string DownloadType) {
            GetProductZipFileRequest inValue = new GetProductZipFileRequest();
            inValue.BrandAcronym = BrandAcronym;
            inValue.ProductType = ProductType;
            inValue.WebPageName = WebPageName;
            inValue.DownloadType = DownloadType;
            GetProductZipFileResponse retVal = ((VisualPublicProductDataSoap)(this)).GetProductZipFile(inValue);
            return retVal.GetProductZipFileResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProductZipFileResponse> VisualPublicProductDataSoap.GetProductZipFileAsync(GetProductZipFileRequest request) {
            return base.Channel.GetProductZipFileAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetProductZipFileResponse> GetProductZipFileAsync(string BrandAcronym, string ProductType, string WebPageName, string DownloadType) {
            GetProductZipFileRequest inValue = new GetProductZipFileRequest();
            inValue.BrandAcronym = BrandAcronym;
            inValue.ProductType = ProductType;
            inValue.WebPageName = WebPageName;
            inValue.DownloadType = DownloadType;
            return ((VisualPublicProductDataSoap)(this)).GetProductZipFileAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProductImageResponse VisualPublicProductDataSoap.GetProductImage(GetProductImageRequest request) {
            return base.Channel.GetProductImage(request);
        }
        
        public byte[] GetProductImage(int seriesID, int webpageID, int pixelSize, string appKey) {
            GetProductImageRequest inValue = new GetProductImageRequest();
            inValue.seriesID = seriesID;
            inValue.webpageID = webpageID;
            inValue.pixelSize = pixelSize;
            inValue.appKey = appKey;
            GetProductImageResponse retVal = ((VisualPublicProductDataSoap)(this)).GetProductImage(inValue);
            return retVal.GetProductImageResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProductImageResponse> VisualPublicProductDataSoap.GetProductImageAsync(GetProductImageRequest request) {
            return base.Channel.GetProductImageAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetProductImageResponse> GetProductImageAsync(int seriesID, int webpageID, int pixelSize, string appKey) {
            GetProductImageRequest inValue = new GetProductImageRequest();
            inValue.seriesID = seriesID;
            inValue.webpageID = webpageID;
            inValue.pixelSize = pixelSize;
            inValue.appKey = appKey;
            return ((VisualPublicProductDataSoap)(this)).GetProductImageAsync(inValue);
        }
        
        public imageItem[] GetProductImages(string brandAcronym, int[] webPageIDs, int pixelSize, string appKey) {
            return base.Channel.GetProductImages(brandAcronym, webPageIDs, pixelSize, appKey);
        }
        
        public System.Threading.Tasks.Task<imageItem[]> GetProductImagesAsync(string brandAcronym, int[] webPageIDs, int pixelSize, string appKey) {
            return base.Channel.GetProductImagesAsync(brandAcronym, webPageIDs, pixelSize, appKey);
        }
    }
}
