using System;
using System.Collections.Generic;

namespace LANVATIA.Cloud.CloudJson.DataContainers
{
    /// <summary>A file sent with a creation request: its bytes, name and content type.</summary>
    public class UploadFileParameter
    {
        public UploadFileParameter(byte[] data, string fileName, string contentType)
        {
            Data = data;
            FileName = fileName;
            ContentType = contentType;
        }

        public byte[] Data { get; private set; }
        public string FileName { get; private set; }
        public string ContentType { get; private set; }
    }

    /// <summary>A riser page image to create, with the rooms and product locations it shows.</summary>
    public class RiserCreationDTO
    {
        public Guid SiteID;
        public Guid Id;
        public Guid ProjectId;
        public string Name;
        public Guid[] AssociatedProductLocations;
        public Guid[] AssociatedRooms;
        public UploadFileParameter Parameter;
    }

    /// <summary>Cloud records to delete, each with the version it was read at.</summary>
    public class DeleteDTOContainer
    {
        public List<BaseInfo> RiserImages = new List<BaseInfo>();
    }
}
