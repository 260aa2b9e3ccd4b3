namespace IXRARIX.ProductSelection.PPServicePre {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public enum sourceTypes {
        SyncedWithExternalService,
        
        InternalTDM,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public enum modeltypes {
        
        CAD,
        
        RFA,
        
        SKP,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public enum statusTypes {
        
        Obsolete,
        
        Internal,
        
        Websites,
        
        WebAndVisual,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public enum docTypes {
        
        ALL,
        
        UNKNOWN,
        
        SPEC_SHEET,
        
        DOCTYPE_3DMOD,
        
        DOCTYPE_2DMOD,
        
        DOCTYPE_RSRMOD,
        
        DOCTYPE_SKY,
        
        DOCTYPE_DIF,
        
        DOCTYPE_BIM,
        
        DOCTYPE_CAD,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://photometry-service.example/", ConfigurationName="PPServicePre.PublicPhotometrySoap")]
    public interface PublicPhotometrySoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetPhotometryList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.photometryListItem[] GetPhotometryList(int seriesID, IXRARIX.ProductSelection.PPServicePre.orderTreeItemList[] orderTrees, string searchText, int maxResultCount, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetPhotometryList", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.photometryListItem[]> GetPhotometryListAsync(int seriesID, IXRARIX.ProductSelection.PPServicePre.orderTreeItemList[] orderTrees, string searchText, int maxResultCount, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetCatalogs", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.searchItem[] GetCatalogs(string search, bool InLuminaires, bool InControls);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetCatalogs", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.searchItem[]> GetCatalogsAsync(string search, bool InLuminaires, bool InControls);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetPhotometryByID", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.photometryFile GetPhotometryByID(int photomID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetPhotometryByID", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.photometryFile> GetPhotometryByIDAsync(int photomID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetPhotometryByProductGUID", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.photometryFile GetPhotometryByProductGUID(string GUID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetPhotometryByProductGUID", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.photometryFile> GetPhotometryByProductGUIDAsync(string GUID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetModelList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.modelItem[] GetModelList(int seriesID, IXRARIX.ProductSelection.PPServicePre.orderTreeItemList[] attributes, string searchText, IXRARIX.ProductSelection.PPServicePre.modeltypes modeltype, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetModelList", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.modelItem[]> GetModelListAsync(int seriesID, IXRARIX.ProductSelection.PPServicePre.orderTreeItemList[] attributes, string searchText, IXRARIX.ProductSelection.PPServicePre.modeltypes modeltype, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetModelCADFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.modelCADFile GetModelCADFile(int modelID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetModelCADFile", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.modelCADFile> GetModelCADFileAsync(int modelID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetModelBIMFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.modelBIMFile GetModelBIMFile(int modelID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetModelBIMFile", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.modelBIMFile> GetModelBIMFileAsync(int modelID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetBrands", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.brandItem[] GetBrands(string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetBrands", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.brandItem[]> GetBrandsAsync(string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetBrand", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.brandItem GetBrand(string acronym, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetBrand", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.brandItem> GetBrandAsync(string acronym, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetBrandsStructure", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.brandItem[] GetBrandsStructure(bool includeEmptrySeries, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetBrandsStructure", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.brandItem[]> GetBrandsStructureAsync(bool includeEmptrySeries, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetBrandStructure", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.brandItem GetBrandStructure(string brand, bool includeEmptrySeries, bool cachedData, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetBrandStructure", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.brandItem> GetBrandStructureAsync(string brand, bool includeEmptrySeries, bool cachedData, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetSeriesList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.seriesItem[] GetSeriesList(string brandAcronym, IXRARIX.ProductSelection.PPServicePre.attibuteItem[] attributes, string searchText, int maxResultCount, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetSeriesList", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.seriesItem[]> GetSeriesListAsync(string brandAcronym, IXRARIX.ProductSelection.PPServicePre.attibuteItem[] attributes, string searchText, int maxResultCount, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetAttributes", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.attributeWithValues[] GetAttributes(string BrandAcronym, string Series, string Webpage, string Nomenclature, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetAttributes", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.attributeWithValues[]> GetAttributesAsync(string BrandAcronym, string Series, string Webpage, string Nomenclature, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetDocumentsBySeries", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.documentItem[] GetDocumentsBySeries(int seriesID, string searchPattern, IXRARIX.ProductSelection.PPServicePre.docTypes documentType, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetDocumentsBySeries", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.documentItem[]> GetDocumentsBySeriesAsync(int seriesID, string searchPattern, IXRARIX.ProductSelection.PPServicePre.docTypes documentType, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetDocumentByID", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.documentItem GetDocumentByID(int documentID, IXRARIX.ProductSelection.PPServicePre.docTypes documentType, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetDocumentByID", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.documentItem> GetDocumentByIDAsync(int documentID, IXRARIX.ProductSelection.PPServicePre.docTypes documentType, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetSeriesDetails", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.seriesDetails GetSeriesDetails(int seriesID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetSeriesDetails", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.seriesDetails> GetSeriesDetailsAsync(int seriesID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetSeriesItemByID", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.seriesItem GetSeriesItemByID(int seriesID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetSeriesItemByID", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.seriesItem> GetSeriesItemByIDAsync(int seriesID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetSeriesItemByName", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.seriesItem GetSeriesItemByName(string seriesName, string brandAcronym, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetSeriesItemByName", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.seriesItem> GetSeriesItemByNameAsync(string seriesName, string brandAcronym, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetSeriesAssets2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.seriesAssets GetSeriesAssets2(int seriesID, string seriesName, bool cached, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetSeriesAssets2", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.seriesAssets> GetSeriesAssets2Async(int seriesID, string seriesName, bool cached, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetSeriesAssets", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.seriesAssets GetSeriesAssets(int seriesID, string seriesName, bool cached, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetSeriesAssets", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.seriesAssets> GetSeriesAssetsAsync(int seriesID, string seriesName, bool cached, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetSeriesImages", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.imageItem[] GetSeriesImages(int[] SeriesIDs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetSeriesImages", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.imageItem[]> GetSeriesImagesAsync(int[] SeriesIDs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetImageFromURL", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.GetImageFromURLResponse GetImageFromURL(IXRARIX.ProductSelection.PPServicePre.GetImageFromURLRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetImageFromURL", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.GetImageFromURLResponse> GetImageFromURLAsync(IXRARIX.ProductSelection.PPServicePre.GetImageFromURLRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetImageFromURL_Test", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.GetImageFromURL_TestResponse GetImageFromURL_Test(IXRARIX.ProductSelection.PPServicePre.GetImageFromURL_TestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetImageFromURL_Test", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.GetImageFromURL_TestResponse> GetImageFromURL_TestAsync(IXRARIX.ProductSelection.PPServicePre.GetImageFromURL_TestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetAttributesLookUpTable", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.attibuteItem[] GetAttributesLookUpTable(string optionalBrandAcronym);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetAttributesLookUpTable", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.attibuteItem[]> GetAttributesLookUpTableAsync(string optionalBrandAcronym);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetOrderTreeOptions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.orderTreeItemList[] GetOrderTreeOptions(int seriesID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetOrderTreeOptions", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.orderTreeItemList[]> GetOrderTreeOptionsAsync(int seriesID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetOrderTreeOptionsFromNomenclature", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.orderTreeItemList[] GetOrderTreeOptionsFromNomenclature(string brandAcronym, string seriesName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetOrderTreeOptionsFromNomenclature", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.orderTreeItemList[]> GetOrderTreeOptionsFromNomenclatureAsync(string brandAcronym, string seriesName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetOrderTreeOptionsFromPDM", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.orderTreeItemList[] GetOrderTreeOptionsFromPDM(int seriesID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetOrderTreeOptionsFromPDM", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.orderTreeItemList[]> GetOrderTreeOptionsFromPDMAsync(int seriesID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetControlsList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.controlListItem[] GetControlsList(int seriesID, IXRARIX.ProductSelection.PPServicePre.orderTreeItemList[] orderTrees, string searchText, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetControlsList", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.controlListItem[]> GetControlsListAsync(int seriesID, IXRARIX.ProductSelection.PPServicePre.orderTreeItemList[] orderTrees, string searchText, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetControlsListFromProductList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.controlListItem[] GetControlsListFromProductList(string listKey, string listPath, string appKey);

        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetControlsListFromProductList", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.controlListItem[]> GetControlsListFromProductListAsync(string listKey, string listPath, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetProductListStructure", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.ProductListItem[] GetProductListStructure(string listKey, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetProductListStructure", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.ProductListItem[]> GetProductListStructureAsync(string listKey, string appKey);

        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetControl", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.controlItem GetControl(int controlID, bool IncludeFileAttributes, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetControl", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.controlItem> GetControlAsync(int controlID, bool IncludeFileAttributes, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetProductZipFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.GetProductZipFileResponse GetProductZipFile(IXRARIX.ProductSelection.PPServicePre.GetProductZipFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetProductZipFile", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.GetProductZipFileResponse> GetProductZipFileAsync(IXRARIX.ProductSelection.PPServicePre.GetProductZipFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetDownloadInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.ProductSelection.PPServicePre.downloadItem GetDownloadInfo(string uniqueName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetDownloadInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<IXRARIX.ProductSelection.PPServicePre.downloadItem> GetDownloadInfoAsync(string uniqueName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/HasProductUpdates", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool HasProductUpdates(int productID, IXRARIX.ProductSelection.PPServicePre.ProductTypes productType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/HasProductUpdates", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> HasProductUpdatesAsync(int productID, IXRARIX.ProductSelection.PPServicePre.ProductTypes productType);

        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetTestResponse", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetTestResponse(string param, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://photometry-service.example/GetTestResponse", ReplyAction="*")]
        System.Threading.Tasks.Task<string> GetTestResponseAsync(string param, string appKey);
    }
}
