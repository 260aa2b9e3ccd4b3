namespace IXRARIX.ProductSelection.PPServicePre
{
    using System.ServiceModel;
    
    
    // Mono's client never completes a task-returning service operation, so each ...Async call
    // runs the synchronous operation on the thread pool. The favourites' calls, which the product
    // dialog makes on its window thread, run there too: under Mono a call made on a window's thread
    // now and then misses its answer and waits out the send timeout.
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PublicPhotometrySoapClient : System.ServiceModel.ClientBase<PublicPhotometrySoap>, PublicPhotometrySoap {
        
        public PublicPhotometrySoapClient() {
        }
        
        public PublicPhotometrySoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PublicPhotometrySoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PublicPhotometrySoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PublicPhotometrySoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public photometryListItem[] GetPhotometryList(int seriesID, orderTreeItemList[] orderTrees, string searchText, int maxResultCount, string appKey) {
            return base.Channel.GetPhotometryList(seriesID, orderTrees, searchText, maxResultCount, appKey);
        }
        
        public System.Threading.Tasks.Task<photometryListItem[]> GetPhotometryListAsync(int seriesID, orderTreeItemList[] orderTrees, string searchText, int maxResultCount, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetPhotometryList(seriesID, orderTrees, searchText, maxResultCount, appKey));
        }
        
        public searchItem[] GetCatalogs(string search, bool InLuminaires, bool InControls) {
            return base.Channel.GetCatalogs(search, InLuminaires, InControls);
        }
        
        public System.Threading.Tasks.Task<searchItem[]> GetCatalogsAsync(string search, bool InLuminaires, bool InControls) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetCatalogs(search, InLuminaires, InControls));
        }
        
        public photometryFile GetPhotometryByID(int photomID, string appKey) {
            return base.Channel.GetPhotometryByID(photomID, appKey);
        }
        
        public System.Threading.Tasks.Task<photometryFile> GetPhotometryByIDAsync(int photomID, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetPhotometryByID(photomID, appKey));
        }
        
        public photometryFile GetPhotometryByProductGUID(string GUID, string appKey) {
            return base.Channel.GetPhotometryByProductGUID(GUID, appKey);
        }
        
        public System.Threading.Tasks.Task<photometryFile> GetPhotometryByProductGUIDAsync(string GUID, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetPhotometryByProductGUID(GUID, appKey));
        }
        
        public modelItem[] GetModelList(int seriesID, orderTreeItemList[] attributes, string searchText, modeltypes modeltype, string appKey) {
            return base.Channel.GetModelList(seriesID, attributes, searchText, modeltype, appKey);
        }
        
        public System.Threading.Tasks.Task<modelItem[]> GetModelListAsync(int seriesID, orderTreeItemList[] attributes, string searchText, modeltypes modeltype, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetModelList(seriesID, attributes, searchText, modeltype, appKey));
        }
        
        public modelCADFile GetModelCADFile(int modelID, string appKey) {
            return base.Channel.GetModelCADFile(modelID, appKey);
        }
        
        public System.Threading.Tasks.Task<modelCADFile> GetModelCADFileAsync(int modelID, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetModelCADFile(modelID, appKey));
        }
        
        public modelBIMFile GetModelBIMFile(int modelID, string appKey) {
            return base.Channel.GetModelBIMFile(modelID, appKey);
        }
        
        public System.Threading.Tasks.Task<modelBIMFile> GetModelBIMFileAsync(int modelID, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetModelBIMFile(modelID, appKey));
        }
        
        public brandItem[] GetBrands(string appKey) {
            return base.Channel.GetBrands(appKey);
        }
        
        public System.Threading.Tasks.Task<brandItem[]> GetBrandsAsync(string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetBrands(appKey));
        }
        
        public brandItem GetBrand(string acronym, string appKey) {
            return base.Channel.GetBrand(acronym, appKey);
        }
        
        public System.Threading.Tasks.Task<brandItem> GetBrandAsync(string acronym, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetBrand(acronym, appKey));
        }
        
        public brandItem[] GetBrandsStructure(bool includeEmptrySeries, string appKey) {
            return base.Channel.GetBrandsStructure(includeEmptrySeries, appKey);
        }
        
        public System.Threading.Tasks.Task<brandItem[]> GetBrandsStructureAsync(bool includeEmptrySeries, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetBrandsStructure(includeEmptrySeries, appKey));
        }
        
        public brandItem GetBrandStructure(string brand, bool includeEmptrySeries, bool cachedData, string appKey) {
            return base.Channel.GetBrandStructure(brand, includeEmptrySeries, cachedData, appKey);
        }
        
        public System.Threading.Tasks.Task<brandItem> GetBrandStructureAsync(string brand, bool includeEmptrySeries, bool cachedData, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetBrandStructure(brand, includeEmptrySeries, cachedData, appKey));
        }
        
        public seriesItem[] GetSeriesList(string brandAcronym, attibuteItem[] attributes, string searchText, int maxResultCount, string appKey) {
            return base.Channel.GetSeriesList(brandAcronym, attributes, searchText, maxResultCount, appKey);
        }
        
        public System.Threading.Tasks.Task<seriesItem[]> GetSeriesListAsync(string brandAcronym, attibuteItem[] attributes, string searchText, int maxResultCount, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetSeriesList(brandAcronym, attributes, searchText, maxResultCount, appKey));
        }
        
        public attributeWithValues[] GetAttributes(string BrandAcronym, string Series, string Webpage, string Nomenclature, string appKey) {
            return base.Channel.GetAttributes(BrandAcronym, Series, Webpage, Nomenclature, appKey);
        }
        
        public System.Threading.Tasks.Task<attributeWithValues[]> GetAttributesAsync(string BrandAcronym, string Series, string Webpage, string Nomenclature, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetAttributes(BrandAcronym, Series, Webpage, Nomenclature, appKey));
        }
        
        public documentItem[] GetDocumentsBySeries(int seriesID, string searchPattern, docTypes documentType, string appKey) {
            return base.Channel.GetDocumentsBySeries(seriesID, searchPattern, documentType, appKey);
        }
        
        public System.Threading.Tasks.Task<documentItem[]> GetDocumentsBySeriesAsync(int seriesID, string searchPattern, docTypes documentType, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetDocumentsBySeries(seriesID, searchPattern, documentType, appKey));
        }
        
        public documentItem GetDocumentByID(int documentID, docTypes documentType, string appKey) {
            return base.Channel.GetDocumentByID(documentID, documentType, appKey);
        }
        
        public System.Threading.Tasks.Task<documentItem> GetDocumentByIDAsync(int documentID, docTypes documentType, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetDocumentByID(documentID, documentType, appKey));
        }
        
        public seriesDetails GetSeriesDetails(int seriesID) {
            return base.Channel.GetSeriesDetails(seriesID);
        }
        
        public System.Threading.Tasks.Task<seriesDetails> GetSeriesDetailsAsync(int seriesID) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetSeriesDetails(seriesID));
        }
        
        public seriesItem GetSeriesItemByID(int seriesID, string appKey) {
            return base.Channel.GetSeriesItemByID(seriesID, appKey);
        }
        
        public System.Threading.Tasks.Task<seriesItem> GetSeriesItemByIDAsync(int seriesID, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetSeriesItemByID(seriesID, appKey));
        }
        
        public seriesItem GetSeriesItemByName(string seriesName, string brandAcronym, string appKey) {
            return base.Channel.GetSeriesItemByName(seriesName, brandAcronym, appKey);
        }
        
        public System.Threading.Tasks.Task<seriesItem> GetSeriesItemByNameAsync(string seriesName, string brandAcronym, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetSeriesItemByName(seriesName, brandAcronym, appKey));
        }
        
        public seriesAssets GetSeriesAssets2(int seriesID, string seriesName, bool cached, string appKey) {
            return base.Channel.GetSeriesAssets2(seriesID, seriesName, cached, appKey);
        }
        
        public System.Threading.Tasks.Task<seriesAssets> GetSeriesAssets2Async(int seriesID, string seriesName, bool cached, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetSeriesAssets2(seriesID, seriesName, cached, appKey));
        }
        
        public seriesAssets GetSeriesAssets(int seriesID, string seriesName, bool cached, string appKey) {
            return base.Channel.GetSeriesAssets(seriesID, seriesName, cached, appKey);
        }
        
        public System.Threading.Tasks.Task<seriesAssets> GetSeriesAssetsAsync(int seriesID, string seriesName, bool cached, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetSeriesAssets(seriesID, seriesName, cached, appKey));
        }
        
        public imageItem[] GetSeriesImages(int[] SeriesIDs) {
            return base.Channel.GetSeriesImages(SeriesIDs);
        }
        
        public System.Threading.Tasks.Task<imageItem[]> GetSeriesImagesAsync(int[] SeriesIDs) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetSeriesImages(SeriesIDs));
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetImageFromURLResponse PublicPhotometrySoap.GetImageFromURL(GetImageFromURLRequest request) {
            return base.Channel.GetImageFromURL(request);
        }
        
        public byte[] GetImageFromURL(string imageURL, string imageKey, int maxSize) {
            GetImageFromURLRequest inValue = new GetImageFromURLRequest();
            inValue.imageURL = imageURL;
            inValue.imageKey = imageKey;
            inValue.maxSize = maxSize;
            GetImageFromURLResponse retVal = ((PublicPhotometrySoap)(this)).GetImageFromURL(inValue);
            return retVal.GetImageFromURLResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetImageFromURLResponse> PublicPhotometrySoap.GetImageFromURLAsync(GetImageFromURLRequest request) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetImageFromURL(request));
        }
        
        public System.Threading.Tasks.Task<GetImageFromURLResponse> GetImageFromURLAsync(string imageURL, string imageKey, int maxSize) {
            GetImageFromURLRequest inValue = new GetImageFromURLRequest();
            inValue.imageURL = imageURL;
            inValue.imageKey = imageKey;
            inValue.maxSize = maxSize;
            return ((PublicPhotometrySoap)(this)).GetImageFromURLAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetImageFromURL_TestResponse PublicPhotometrySoap.GetImageFromURL_Test(GetImageFromURL_TestRequest request) {
            return base.Channel.GetImageFromURL_Test(request);
        }
        
        public byte[] GetImageFromURL_Test(string imageURL, string imageKey, int maxSize) {
            GetImageFromURL_TestRequest inValue = new GetImageFromURL_TestRequest();
            inValue.imageURL = imageURL;
            inValue.imageKey = imageKey;
            inValue.maxSize = maxSize;
            GetImageFromURL_TestResponse retVal = ((PublicPhotometrySoap)(this)).GetImageFromURL_Test(inValue);
            return retVal.GetImageFromURL_TestResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetImageFromURL_TestResponse> PublicPhotometrySoap.GetImageFromURL_TestAsync(GetImageFromURL_TestRequest request) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetImageFromURL_Test(request));
        }
        
        public System.Threading.Tasks.Task<GetImageFromURL_TestResponse> GetImageFromURL_TestAsync(string imageURL, string imageKey, int maxSize) {
            GetImageFromURL_TestRequest inValue = new GetImageFromURL_TestRequest();
            inValue.imageURL = imageURL;
            inValue.imageKey = imageKey;
            inValue.maxSize = maxSize;
            return ((PublicPhotometrySoap)(this)).GetImageFromURL_TestAsync(inValue);
        }
        
        public attibuteItem[] GetAttributesLookUpTable(string optionalBrandAcronym) {
            return base.Channel.GetAttributesLookUpTable(optionalBrandAcronym);
        }
        
        public System.Threading.Tasks.Task<attibuteItem[]> GetAttributesLookUpTableAsync(string optionalBrandAcronym) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetAttributesLookUpTable(optionalBrandAcronym));
        }
        
        public orderTreeItemList[] GetOrderTreeOptions(int seriesID) {
            return base.Channel.GetOrderTreeOptions(seriesID);
        }
        
        public System.Threading.Tasks.Task<orderTreeItemList[]> GetOrderTreeOptionsAsync(int seriesID) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetOrderTreeOptions(seriesID));
        }
        
        public orderTreeItemList[] GetOrderTreeOptionsFromNomenclature(string brandAcronym, string seriesName) {
            return base.Channel.GetOrderTreeOptionsFromNomenclature(brandAcronym, seriesName);
        }
        
        public System.Threading.Tasks.Task<orderTreeItemList[]> GetOrderTreeOptionsFromNomenclatureAsync(string brandAcronym, string seriesName) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetOrderTreeOptionsFromNomenclature(brandAcronym, seriesName));
        }
        
        public orderTreeItemList[] GetOrderTreeOptionsFromPDM(int seriesID) {
            return base.Channel.GetOrderTreeOptionsFromPDM(seriesID);
        }
        
        public System.Threading.Tasks.Task<orderTreeItemList[]> GetOrderTreeOptionsFromPDMAsync(int seriesID) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetOrderTreeOptionsFromPDM(seriesID));
        }
        
        public controlListItem[] GetControlsList(int seriesID, orderTreeItemList[] orderTrees, string searchText, string appKey) {
            return base.Channel.GetControlsList(seriesID, orderTrees, searchText, appKey);
        }
        
        public System.Threading.Tasks.Task<controlListItem[]> GetControlsListAsync(int seriesID, orderTreeItemList[] orderTrees, string searchText, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetControlsList(seriesID, orderTrees, searchText, appKey));
        }
        
        public controlListItem[] GetControlsListFromProductList(string listKey, string listPath, string appKey) {
            return GetControlsListFromProductListAsync(listKey, listPath, appKey).GetAwaiter().GetResult();
        }
        
        public System.Threading.Tasks.Task<controlListItem[]> GetControlsListFromProductListAsync(string listKey, string listPath, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetControlsListFromProductList(listKey, listPath, appKey));
        }
        
        public ProductListItem[] GetProductListStructure(string listKey, string appKey) {
            return GetProductListStructureAsync(listKey, appKey).GetAwaiter().GetResult();
        }
        
        public System.Threading.Tasks.Task<ProductListItem[]> GetProductListStructureAsync(string listKey, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetProductListStructure(listKey, appKey));
        }
        
        public controlItem GetControl(int controlID, bool IncludeFileAttributes, string appKey) {
            return base.Channel.GetControl(controlID, IncludeFileAttributes, appKey);
        }
        
        public System.Threading.Tasks.Task<controlItem> GetControlAsync(int controlID, bool IncludeFileAttributes, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetControl(controlID, IncludeFileAttributes, appKey));
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProductZipFileResponse PublicPhotometrySoap.GetProductZipFile(GetProductZipFileRequest request) {
            return base.Channel.GetProductZipFile(request);
        }
        
        public byte[] GetProductZipFile(string BrandAcronym, string ProductType, string Family, string DownloadType) {
            GetProductZipFileRequest inValue = new GetProductZipFileRequest();
            inValue.BrandAcronym = BrandAcronym;
            inValue.ProductType = ProductType;
            inValue.Family = Family;
            inValue.DownloadType = DownloadType;
            GetProductZipFileResponse retVal = ((PublicPhotometrySoap)(this)).GetProductZipFile(inValue);
            return retVal.GetProductZipFileResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProductZipFileResponse> PublicPhotometrySoap.GetProductZipFileAsync(GetProductZipFileRequest request) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetProductZipFile(request));
        }
        
        public System.Threading.Tasks.Task<GetProductZipFileResponse> GetProductZipFileAsync(string BrandAcronym, string ProductType, string Family, string DownloadType) {
            GetProductZipFileRequest inValue = new GetProductZipFileRequest();
            inValue.BrandAcronym = BrandAcronym;
            inValue.ProductType = ProductType;
            inValue.Family = Family;
            inValue.DownloadType = DownloadType;
            return ((PublicPhotometrySoap)(this)).GetProductZipFileAsync(inValue);
        }
        
        public downloadItem GetDownloadInfo(string uniqueName) {
            return base.Channel.GetDownloadInfo(uniqueName);
        }
        
        public System.Threading.Tasks.Task<downloadItem> GetDownloadInfoAsync(string uniqueName) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetDownloadInfo(uniqueName));
        }
        
        public bool HasProductUpdates(int productID, ProductTypes productType) {
            return base.Channel.HasProductUpdates(productID, productType);
        }
        
        public System.Threading.Tasks.Task<bool> HasProductUpdatesAsync(int productID, ProductTypes productType) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.HasProductUpdates(productID, productType));
        }
        
        public string GetTestResponse(string param, string appKey) {
            return base.Channel.GetTestResponse(param, appKey);
        }
        
        public System.Threading.Tasks.Task<string> GetTestResponseAsync(string param, string appKey) {
            return System.Threading.Tasks.Task.Run(() => base.Channel.GetTestResponse(param, appKey));
        }
    }
}
