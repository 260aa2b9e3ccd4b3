/*
 * Plain field container for one design background creation record: project and design identifiers,
 * 3D location, 2D size, symbol scale, orientation, hidden flag and an upload parameter.
 */
using LANVATIA.Cloud.CloudJson.DataContainers;
using System;

namespace LANVATIA.Cloud.CloudJson
{
    /// <summary>
    /// For creating new records specifically
    /// </summary>
    public class DesignBackgroundCreationDTO
    {
        public Guid Id;
        public Guid ProjectId;
        public Guid DesignId;
        public DesignVector3 Location;
        public DesignVector2 Size;
        public double SymbolScale;
        public double Orientation;
        public bool Hidden;
        public UploadFileParameter Parameter;
    }
}
