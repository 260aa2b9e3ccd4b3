// The data types of the product-data service that Reference.cs and Service.cs name and no file held,
// written in the form the service reference generator gives them, with the members the client and
// its callers use (only the attribute pairs are read).
namespace IXRARIX.BaseDesigner.VPDService {

    /// <summary>
    /// A name and value pair; the XmlType namespace makes XmlSerializer match these elements in the
    /// service's XML namespace rather than the CLR one.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class attributetItem {
        /// <summary>
        /// Both properties are public with setters, which XmlSerializer needs in order to fill them
        /// when reading.
        /// </summary>
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// These types have no members, so XmlSerializer keeps nothing of the child data the service
    /// sends for them and writes them as empty elements.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class brandItem { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class webPageItem { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class brandWithWebpages { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class productGroup { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class seriesDetails { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class documentItem { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class optionValue { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class optionValueGroup { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class photometryListItem { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class photometryFile { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class controlListItem { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class controlItem { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class searchItem { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.productdata.example/")]
    public class imageItem { }

    /// <summary>
    /// Wrapped contract: the four body members go inside a single GetProductZipFile element, in the
    /// order their Order values give.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProductZipFile", WrapperNamespace="http://www.visual-3d.com/", IsWrapped=true)]
    public class GetProductZipFileRequest {

        /// <summary>
        /// Order 0 to 3 fixes each element's position in the wrapper; renumbering changes the
        /// message the service receives.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.visual-3d.com/", Order=0)]
        public string BrandAcronym;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.visual-3d.com/", Order=1)]
        public string ProductType;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.visual-3d.com/", Order=2)]
        public string WebPageName;

        /// <summary>
        /// All four members are plain strings sent as given; a null member is still part of the
        /// message contract.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.visual-3d.com/", Order=3)]
        public string DownloadType;
    }
}
