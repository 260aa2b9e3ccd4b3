namespace VisualControls.VisualServices
{
    using System;

    // The request and response bodies of the session/log service (ServiceSoap), as the service's
    // XML names them.

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class sessionBody
    {
        /// <summary>
        /// Value-type properties such as these ints are always written, so an unset ID goes out as
        /// 0 instead of being left out.
        /// </summary>
        public int ApplicationID { get; set; }
        public int UserID { get; set; }
        public string DeviceName { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// XmlSerializer leaves out a null reference property, so leaving DeviceInfo unset sends no
        /// device element at all.
        /// </summary>
        public deviceBody DeviceInfo { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class deviceBody
    {
        public string DeviceLog { get; set; }
        public string UserName { get; set; }
        public string OS { get; set; }
        public string Processor { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class sessionResponse
    {
        public int SessionID { get; set; }
        public bool HasNewerVersion { get; set; }
        public string NewVersion { get; set; }
        public string UpdateName { get; set; }
        public string DownloadURL { get; set; }
        public string ReleaseNotes { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class ExceptionBody
    {
        public string Message { get; set; }
        public string InnerMessage { get; set; }
        public string StackTrace { get; set; }
        public string Source { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class errorBody
    {
        public int SessionID { get; set; }
        /// <summary>
        /// The element is named ex, exactly as the property is, so the property name has to stay as
        /// it is.
        /// </summary>
        public ExceptionBody ex { get; set; }
        /// <summary>
        /// Handled is an int rather than a bool, so it is written as a number.
        /// </summary>
        public int Handled { get; set; }
        public string Message { get; set; }
        public string Source { get; set; }
        public string Parameters { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class errorResponse
    {
        public int ID { get; set; }
        public string ErrorCode { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// XmlSerializer writes an enum as the name of its member, so renaming a member of
        /// severities changes the text sent and read for Severity.
        /// </summary>
        public severities Severity { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class logBody
    {
        public int SessionID { get; set; }
        public string LogEntry { get; set; }
        public string Feature { get; set; }
        public string Parameters { get; set; }
        /// <summary>
        /// A DateTime is always written as an xs:dateTime value; if LogDate is never set, it goes
        /// out as DateTime.MinValue.
        /// </summary>
        public DateTime LogDate { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class controlItem
    {
        public int ControlID { get; set; }
        public string Catalog { get; set; }
        public int SeriesID { get; set; }
        public string Manufac { get; set; }
        public int Quantity { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class luminaireItem
    {
        public int PhotometryID { get; set; }
        public string Catalog { get; set; }
        public int SeriesID { get; set; }
        public string Manufac { get; set; }
        public int Quantity { get; set; }
        public int QuantityPer { get; set; }
        public bool HasPole { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class projectBody
    {
        public int SessionID { get; set; }
        public int AppProjectID { get; set; }
        public int AtomicID { get; set; }
        public string ProjectTitle { get; set; }
        public string ProjectFileName { get; set; }
        public int ProjectTimer { get; set; }
        /// <summary>
        /// A null array leaves its element out, while an empty array still writes an empty element,
        /// so null and empty can reach the service differently.
        /// </summary>
        public controlItem[] Controls { get; set; }
        public luminaireItem[] Luminaires { get; set; }
        public string PreparedFor { get; set; }
        /// <summary>
        /// XmlSerializer takes the element name from this property name exactly as it is spelled
        /// here.
        /// </summary>
        public string Loctaion { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class catalogDelta
    {
        public string Catalog { get; set; }
        public string Manufac { get; set; }
        public int Delta { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class projectSessionBody
    {
        public int ProjectID { get; set; }
        public int SessionID { get; set; }
        public int ActiveMinutes { get; set; }
        public DateTime SessionDateTime { get; set; }
        public int SessionFlag { get; set; }
        /// <summary>
        /// Each catalogDelta carries its own Catalog, Manufac and signed int Delta.
        /// </summary>
        public catalogDelta[] Products { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class projectSessionResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadUserPhotometricFile", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UploadUserPhotometricFileRequest
    {
        /// <summary>
        /// Order fixes where userID and fileBlob sit inside the UploadUserPhotometricFile wrapper:
        /// userID first at 0, then fileBlob at 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int userID;

        /// <summary>
        /// The file goes out as base64 text, which is about 4/3 the size of the raw bytes: 3 bytes
        /// become 4 characters, so a 300 KB file is sent as about 400 KB.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] fileBlob;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadUserPhotometricFileResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UploadUserPhotometricFileResponse
    {
        /// <summary>
        /// The reply carries one int inside the UploadUserPhotometricFileResponse wrapper, and this
        /// field's name must match its element.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int UploadUserPhotometricFileResult;
    }
}
