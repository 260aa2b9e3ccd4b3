namespace IXRARIX.BaseDesigner.VPDService
{
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    using System.Threading.Tasks;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public enum ProductTypes
    {
        
        luminaire,
        
        control,
        
        all,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public enum ProductLevels
    {
        
        brand,
        
        productType,
        
        series,
        
        webpage,
        
        photometry,
        
        photometryWithWhitelist,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public enum SortOrderTypes
    {
        
        defaultSortOrder,
        
        catalogASC,
        
        catalogDESC,
        
        descriptionASC,
        
        descriptionDESC,
        
        distributionASC,
        
        distributionDESC,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public enum docTypes
    {
        
        ALL,
        
        UNKNOWN,
        
        SPEC_SHEET,
        
        DOCTYPE_3DMOD,
        
        DOCTYPE_2DMOD,
        
        DOCTYPE_RSRMOD,
        
        DOCTYPE_SKY,
        
        DOCTYPE_DIF,
        
        DOCTYPE_BIM,
        
        DOCTYPE_BIMFAM,
        
        DOCTYPE_CAD,
        
        DOCTYPE_PHOTOMREPORT,
        
        DOCTYPE_IXRARIX,
        
        DOCTYPE_LDT,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.productdata.example/", ConfigurationName="VPDService.VisualPublicProductDataSoap")]
    public interface VisualPublicProductDataSoap
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetBrands", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.brandItem[] GetBrands(string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetBrands", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.brandItem[]> GetBrandsAsync(string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetBrand", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.brandItem GetBrand(string brandAcronym, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetBrand", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.brandItem> GetBrandAsync(string brandAcronym, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetBrandWithWebpages", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.brandWithWebpages GetBrandWithWebpages(string brandAcronym, string productGroup, string productType, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetBrandWithWebpages", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.brandWithWebpages> GetBrandWithWebpagesAsync(string brandAcronym, string productGroup, string productType, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetBrandProductTypes", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.productGroup[] GetBrandProductTypes(string brandAcronym, string productGroup, string productType, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetBrandProductTypes", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.productGroup[]> GetBrandProductTypesAsync(string brandAcronym, string productGroup, string productType, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/SearchWebpages", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.webPageItem[] SearchWebpages(string brandAcronym, IXRARIX.BaseDesigner.VPDService.attributetItem[] attributes, string searchText, int maxResultCount, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/SearchWebpages", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.webPageItem[]> SearchWebpagesAsync(string brandAcronym, IXRARIX.BaseDesigner.VPDService.attributetItem[] attributes, string searchText, int maxResultCount, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetAttributesByNomenclature", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.attributetItem[] GetAttributesByNomenclature(string nomenclature, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetAttributesByNomenclature", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.attributetItem[]> GetAttributesByNomenclatureAsync(string nomenclature, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetWebpageByNomenclature", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.webPageItem GetWebpageByNomenclature(string brandAcronym, string nomenclature, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetWebpageByNomenclature", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.webPageItem> GetWebpageByNomenclatureAsync(string brandAcronym, string nomenclature, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetSeriesDetailsAndAttributesByNomenclature", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.seriesDetails GetSeriesDetailsAndAttributesByNomenclature(string brandAcronym, string nomenclature, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetSeriesDetailsAndAttributesByNomenclature", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.seriesDetails> GetSeriesDetailsAndAttributesByNomenclatureAsync(string brandAcronym, string nomenclature, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetDocumentsByNomenclature", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.documentItem[] GetDocumentsByNomenclature(string brandAcronym, string nomenclature, IXRARIX.BaseDesigner.VPDService.docTypes documentType, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetDocumentsByNomenclature", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.documentItem[]> GetDocumentsByNomenclatureAsync(string brandAcronym, string nomenclature, IXRARIX.BaseDesigner.VPDService.docTypes documentType, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetOptionValuesByNomenclature", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.optionValueGroup[] GetOptionValuesByNomenclature(string brandAcronym, string nomenclature, IXRARIX.BaseDesigner.VPDService.ProductLevels productLevel, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetOptionValuesByNomenclature", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.optionValueGroup[]> GetOptionValuesByNomenclatureAsync(string brandAcronym, string nomenclature, IXRARIX.BaseDesigner.VPDService.ProductLevels productLevel, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetPhotometryList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.photometryListItem[] GetPhotometryList(int seriesID, IXRARIX.BaseDesigner.VPDService.optionValue[] optionValues, string searchText, int maxResultCount, IXRARIX.BaseDesigner.VPDService.SortOrderTypes sortOrder, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetPhotometryList", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.photometryListItem[]> GetPhotometryListAsync(int seriesID, IXRARIX.BaseDesigner.VPDService.optionValue[] optionValues, string searchText, int maxResultCount, IXRARIX.BaseDesigner.VPDService.SortOrderTypes sortOrder, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetPhotometryByProductGUID", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.photometryFile GetPhotometryByProductGUID(string GUID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetPhotometryByProductGUID", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.photometryFile> GetPhotometryByProductGUIDAsync(string GUID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetPhotometryByID", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.photometryFile GetPhotometryByID(int photomID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetPhotometryByID", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.photometryFile> GetPhotometryByIDAsync(int photomID, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetControlsList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.controlListItem[] GetControlsList(int seriesID, IXRARIX.BaseDesigner.VPDService.optionValue[] optionValues, string searchText, int maxResultCount, IXRARIX.BaseDesigner.VPDService.SortOrderTypes sortOrder, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetControlsList", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.controlListItem[]> GetControlsListAsync(int seriesID, IXRARIX.BaseDesigner.VPDService.optionValue[] optionValues, string searchText, int maxResultCount, IXRARIX.BaseDesigner.VPDService.SortOrderTypes sortOrder, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetControl", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.controlItem GetControl(int controlID, bool IncludeFileAttributes, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetControl", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.controlItem> GetControlAsync(int controlID, bool IncludeFileAttributes, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetQuickSearchResults", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.searchItem[] GetQuickSearchResults(string search, bool InLuminaires, bool InControls);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetQuickSearchResults", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.searchItem[]> GetQuickSearchResultsAsync(string search, bool InLuminaires, bool InControls);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetProductZipFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProductZipFileResponse GetProductZipFile(GetProductZipFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetProductZipFile", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.GetProductZipFileResponse> GetProductZipFileAsync(GetProductZipFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetProductImage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetProductImageResponse GetProductImage(GetProductImageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetProductImage", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.GetProductImageResponse> GetProductImageAsync(GetProductImageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetProductImages", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IXRARIX.BaseDesigner.VPDService.imageItem[] GetProductImages(string brandAcronym, int[] webPageIDs, int pixelSize, string appKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.productdata.example/GetProductImages", ReplyAction="*")]
        Task<IXRARIX.BaseDesigner.VPDService.imageItem[]> GetProductImagesAsync(string brandAcronym, int[] webPageIDs, int pixelSize, string appKey);
    }
}
