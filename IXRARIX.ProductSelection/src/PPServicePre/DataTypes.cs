// The data types of the photometry/catalog service that Reference.cs and PublicPhotometrySoapClient.cs
// name and no file held, written in the form the service reference generator gives them, with the
// members the client and its callers use.
namespace IXRARIX.ProductSelection.PPServicePre {

    /// <summary>
    /// XmlSerializer maps each public property to an element of the same name in this XML
    /// namespace. Renaming a property, or changing its case as in isAvailableInVisual, stops it
    /// from binding to the service's data.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class brandItem {
        public string BrandName { get; set; }
        public string Acronym { get; set; }
        /// <summary>
        /// Holds a ProductTypes value. ProductTypesList below is an array of the ProductType class,
        /// and the two type names differ only by the trailing s.
        /// </summary>
        public ProductTypes ProductType { get; set; }
        public bool isAvailableInVisual { get; set; }
        public string ImageURL { get; set; }
        /// <summary>
        /// If the reply omits an array element, the property is left null rather than empty.
        /// Callers that walk from brand to type to series must check each level.
        /// </summary>
        public ProductType[] ProductTypesList { get; set; }
    }

    /// <summary>
    /// One level of the brand tree: a named product type and its series.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class ProductType {
        public string Name { get; set; }
        public seriesNode[] SeriesList { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class seriesNode {
        /// <summary>
        /// This is the number the client's series operations take as seriesID, such as
        /// GetSeriesDetails and GetSeriesImages.
        /// </summary>
        public int SeriesID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// GetAttributes returns an array of these. Values is a string array, and SortOrder is a plain
    /// int that callers may order by.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class attributeWithValues {
        public string Name { get; set; }
        public string[] Values { get; set; }
        public string Nomenclature { get; set; }
        public int SortOrder { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class controlListItem {
        public int ID { get; set; }
        public string Catalog { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        public string BrandAcronym { get; set; }
        /// <summary>
        /// Read from XML date-time text. Value-type members such as this one and ID become
        /// DateTime.MinValue or 0 when the element is missing.
        /// </summary>
        public System.DateTime Modified { get; set; }
    }

    /// <summary>
    /// GetControl returns one of these. controlListItem rows come from GetControlsList and
    /// GetControlsListFromProductList instead. Both carry ID and Catalog, but this type has Brand
    /// where the list row has BrandAcronym.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class controlItem {
        public int ID { get; set; }
        public string Catalog { get; set; }
        public string Brand { get; set; }
        public string Description { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class photometryListItem {
        /// <summary>
        /// GetPhotometryByID takes this value as photomID and returns the matching photometryFile.
        /// </summary>
        public int PhotometryID { get; set; }
        public string Catalog { get; set; }
        public string Description { get; set; }
        public string Lamp { get; set; }
        public string Distribution { get; set; }
        public string BrandAcronym { get; set; }
        public System.DateTime Modified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class photometryFile {
        public int PhotometryID { get; set; }
        public string Catalog { get; set; }
        /// <summary>
        /// A byte array is carried as base64 text and arrives here already decoded. Nothing in this
        /// type checks its content.
        /// </summary>
        public byte[] FileBlob { get; set; }
    }

    /// <summary>
    /// Returned by GetSeriesDetails for one series ID. Every descriptive field is a string taken
    /// exactly as sent.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class seriesDetails {
        public int SeriesID { get; set; }
        public string Name { get; set; }
        public string BrandAcronym { get; set; }
        public string FamilyDescription { get; set; }
        public string Features { get; set; }
        public string IntendedUse { get; set; }
        public string Listings { get; set; }
        public string Website { get; set; }
    }

    /// <summary>
    /// GetProductListStructure returns these. Subfolders holds further items of the same type, so
    /// the reply alone sets the nesting depth. A missing Subfolders element leaves it null.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class ProductListItem {
        public string Name { get; set; }
        public string ListKey { get; set; }
        public string Path { get; set; }
        public ProductListItem[] Subfolders { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class searchItem {
        public int ID { get; set; }
        public string Catalog { get; set; }
        /// <summary>
        /// A plain string here, not the ProductType class or a ProductTypes value.
        /// </summary>
        public string ProductType { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class imageItem {
        /// <summary>
        /// GetSeriesImages takes many IDs at once, so this field pairs each ImageBlob with the
        /// series it belongs to.
        /// </summary>
        public int SeriesID { get; set; }
        public byte[] ImageBlob { get; set; }
    }

    /// <summary>
    /// The types from here through downloadItem have no members, so the serializer reads none of
    /// their content. Any child elements the service sends inside them are ignored, and an instance
    /// sent back goes out as an empty element.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class orderTreeItemList { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class attibuteItem { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class seriesItem { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class seriesAssets { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class documentItem { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class modelItem { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class modelCADFile { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class modelBIMFile { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://photometry-service.example/")]
    public class downloadItem { }

    /// <summary>
    /// Message contracts use public fields instead of properties. IsWrapped places the fields
    /// inside one element named by WrapperName. Order fixes their sequence, so imageURL, imageKey
    /// and maxSize must stay at 0, 1 and 2.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetImageFromURL", WrapperNamespace="http://photometry-service.example/", IsWrapped=true)]
    public class GetImageFromURLRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://photometry-service.example/", Order=0)]
        public string imageURL;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://photometry-service.example/", Order=1)]
        public string imageKey;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://photometry-service.example/", Order=2)]
        public int maxSize;
    }

    /// <summary>
    /// The client's GetImageFromURL builds the request from its three arguments and returns only
    /// this field. The field holds the bytes decoded from a base64Binary element.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetImageFromURLResponse", WrapperNamespace="http://photometry-service.example/", IsWrapped=true)]
    public class GetImageFromURLResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://photometry-service.example/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetImageFromURLResult;
    }

    /// <summary>
    /// Same field layout as GetImageFromURL, but the operation has its own wrapper names, so it
    /// needs its own pair of classes.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetImageFromURL_Test", WrapperNamespace="http://photometry-service.example/", IsWrapped=true)]
    public class GetImageFromURL_TestRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://photometry-service.example/", Order=0)]
        public string imageURL;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://photometry-service.example/", Order=1)]
        public string imageKey;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://photometry-service.example/", Order=2)]
        public int maxSize;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetImageFromURL_TestResponse", WrapperNamespace="http://photometry-service.example/", IsWrapped=true)]
    public class GetImageFromURL_TestResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://photometry-service.example/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetImageFromURL_TestResult;
    }

    /// <summary>
    /// The client's GetProductZipFile copies its four string arguments into these fields unchanged,
    /// in orders 0 to 3.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProductZipFile", WrapperNamespace="http://photometry-service.example/", IsWrapped=true)]
    public class GetProductZipFileRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://photometry-service.example/", Order=0)]
        public string BrandAcronym;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://photometry-service.example/", Order=1)]
        public string ProductType;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://photometry-service.example/", Order=2)]
        public string Family;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://photometry-service.example/", Order=3)]
        public string DownloadType;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProductZipFileResponse", WrapperNamespace="http://photometry-service.example/", IsWrapped=true)]
    public class GetProductZipFileResponse {
        /// <summary>
        /// The whole zip arrives as one base64 element and is decoded into a single in-memory
        /// array.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://photometry-service.example/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetProductZipFileResult;
    }
}
