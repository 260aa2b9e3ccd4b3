// REST data types of the design cloud's projects API (projects, designs, rooms, product
// definitions and locations, drawings, drawables, risers, comments), with the members the cloud
// code uses. JSON names are camelCase; enums travel as their names.
using System;
using System.Collections.Generic;
using LANVATIA.Cloud.CloudJson;
using LANVATIA.Cloud.CloudJson.v1_DesignAPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace LANVATIA.Projects
{
    /// <summary>
    /// Every enum in this file carries StringEnumConverter, so JSON holds member names such as
    /// "Metric" or "CounterClockwise": renaming a member changes the wire value, while reordering
    /// members does not.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))] public enum ProjectUnits { Imperial, Metric }
    [JsonConverter(typeof(StringEnumConverter))] public enum GraphicSerialization { LineString, Shape, Wipeout, Text, Arc, Spline }
    [JsonConverter(typeof(StringEnumConverter))] public enum ArcDirection { Clockwise, CounterClockwise }
    [JsonConverter(typeof(StringEnumConverter))] public enum TextHorizontalAlignment { Left, Center, Right }
    [JsonConverter(typeof(StringEnumConverter))] public enum TextVerticalAlignment { Top, Center, Bottom }
    [JsonConverter(typeof(StringEnumConverter))] public enum ProductDefinitionTypeSerialization { Control, Luminaire, Wire, Service }
    [JsonConverter(typeof(StringEnumConverter))] public enum WireKindSerialization { OneWay, TwoWay }
    /// <summary>
    /// StatusFlags on a product location is a collection, so one location can carry several of
    /// these flags at once.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))] public enum ProductLocationStatusFlagSerialization { Unflagged, Added, NeedsReview, MarkedForRemoval }
    /// <summary>
    /// When the JSON does not set it, the default is None, the first member;
    /// ProductLocationCanonicalResponseDto relies on this for the Installation it creates itself.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))] public enum ProductLocationInstallationStatusSerialization { None, Unassigned, Assigned, Skipped, Grouped, Programmed }
    [JsonConverter(typeof(StringEnumConverter))] public enum ProductLocationLifeCycleSerialization { Active, MarkedForRemoval }
    [JsonConverter(typeof(StringEnumConverter))] public enum ScannedBarCodeType { Unknown, LegacynLightWired, LegacynLightAir, QrCode, SSIScan, LegacyIq, UpdatedIq }
    /// <summary>
    /// Names the kind of record that a comment's AssociatedEntityId is read against.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))] public enum CommentAssociatedEntityType { Project, Room, ProductLocation }

    public class ProblemDetails
    {
        public string Type { get; set; }
        public string Title { get; set; }
        public int? Status { get; set; }
        public string Detail { get; set; }
        /// <summary>
        /// JsonExtensionData keeps body members that have no matching property, so nothing in an
        /// error body is lost on deserialization.
        /// </summary>
        [JsonExtensionData] public IDictionary<string, object> AdditionalProperties { get; set; } = new Dictionary<string, object>();
    }

    /// <summary>An error answer of the projects API; Result is its parsed body.</summary>
    public class ApiException<TResult> : LANVATIA.Cloud.ApiException
    {
        /// <summary>
        /// Set once in the constructor from the parsed error body; the raw text goes to the base
        /// ApiException.
        /// </summary>
        public TResult Result { get; private set; }

        public ApiException(string message, int statusCode, string response, TResult result, Exception innerException = null)
            : base(message, statusCode, response, innerException)
        {
            Result = result;
        }
    }

    /// <summary>A downloaded file (a drawing's image); disposing it closes the stream.</summary>
    public class FileResponse : IDisposable
    {
        /// <summary>
        /// The instance takes the stream as given, and Dispose closes it, so the owner must dispose
        /// the FileResponse once the image has been read.
        /// </summary>
        public FileResponse(int statusCode, System.IO.Stream stream) { StatusCode = statusCode; Stream = stream; }
        public int StatusCode { get; private set; }
        public System.IO.Stream Stream { get; private set; }
        /// <summary>
        /// The null-conditional call makes Dispose harmless when no stream was given.
        /// </summary>
        public void Dispose() { Stream?.Dispose(); }
    }

    public class MetadataResponseDto
    {
        public DateTimeOffset LastUpdate { get; set; }
        public string LastUpdatedBy { get; set; }
        public DateTimeOffset CreationDate { get; set; }
        public string CreatedBy { get; set; }
        public Guid SiteId { get; set; }
        public Guid ProjectId { get; set; }
        /// <summary>
        /// Newtonsoft.Json writes a byte array as a base64 string, so this etag travels as text and
        /// is compared as raw bytes once read.
        /// </summary>
        public byte[] VersionEtag { get; set; }
        public string ApiVersion { get; set; }
    }

    /// <summary>
    /// A rotation as four floats, X, Y, Z and W, used for product locations and drawables.
    /// </summary>
    public class QuaternionDto { public float X { get; set; } public float Y { get; set; } public float Z { get; set; } public float W { get; set; } }

    public class StrokeDto
    {
        public Color Color { get; set; }
        public double Width { get; set; }
        public IXRARIX.BaseDesigner.Drawing.LineStyle.openGLStyles Style { get; set; }
    }

    public class BSplineDto
    {
        public ICollection<DesignVector2> ControlPoints { get; set; }
        public ICollection<DesignVector2> Knots { get; set; }
    }

    public class GraphicDto
    {
        /// <summary>
        /// Every graphic kind uses this one type; Case records which GraphicSerialization kind this
        /// instance is.
        /// </summary>
        public GraphicSerialization Case { get; set; }
        public ICollection<DesignVector2> Boundary { get; set; }
        public StrokeDto Stroke { get; set; }
        public Color FillColor { get; set; }
        public DesignVector3 StartPoint { get; set; }
        /// <summary>
        /// The alignments, FontSize and the arc values are nullable, so an instance can hold null
        /// for each of them.
        /// </summary>
        public TextHorizontalAlignment? HorizontalAlignment { get; set; }
        public TextVerticalAlignment? VerticalAlignment { get; set; }
        public string Font { get; set; }
        public double? FontSize { get; set; }
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public BSplineDto Spline { get; set; }
        public double? Radius { get; set; }
        public double? StartAngle { get; set; }
        public double? EndAngle { get; set; }
        public ArcDirection? Direction { get; set; }
        public DesignVector3 ArcCenter { get; set; }
    }

    public class ProjectInfoDto
    {
        public string VcAgency { get; set; }
        public double CeilingHeight { get; set; }
        public string VcCreatedBy { get; set; }
        public string VcLocation { get; set; }
        public string PreparedFor { get; set; }
        public string ProjectNumber { get; set; }
        public ProjectUnits ProjectUnits { get; set; }
        public string Summary { get; set; }
        public string Title { get; set; }
        public string VcInitialUploadVersion { get; set; }
        /// <summary>
        /// A long with no unit given by this type.
        /// </summary>
        public long EstimatedInstallTime { get; set; }
    }

    /// <summary>
    /// Creation takes only the info block and the site; the project Id appears only in
    /// ProjectCanonicalResponseDto.
    /// </summary>
    public class ProjectCreationDto { public ProjectInfoDto ProjectInfoDto { get; set; } public Guid SiteId { get; set; } }
    public class ProjectCanonicalResponseDto { public Guid Id { get; set; } public MetadataResponseDto MetaData { get; set; } public ProjectInfoDto ProjectInfo { get; set; } }

    /// <summary>
    /// Every member here is nullable, unlike DesignInfoResponseDto whose Hidden is a plain bool, so
    /// a request can carry null for any of them.
    /// </summary>
    public class DesignInfoPatchDto { public string Name { get; set; } public bool? Hidden { get; set; } public double? SymbolScale { get; set; } }
    public class DesignCreationDto { public Guid ProjectId { get; set; } public Guid SiteId { get; set; } public DesignInfoPatchDto Info { get; set; } }
    /// <summary>
    /// The Id is optional; the design itself is wrapped under Design.
    /// </summary>
    public class ManyDesignsCreationDto { public Guid? Id { get; set; } public DesignCreationDto Design { get; set; } }
    public class DesignInfoResponseDto { public string Name { get; set; } public bool Hidden { get; set; } public double? SymbolScale { get; set; } }
    public class DesignCanonicalResponseDto { public Guid Id { get; set; } public MetadataResponseDto MetaData { get; set; } public DesignInfoResponseDto Info { get; set; } }

    /// <summary>
    /// The same type serves as the info block of both creation and response DTOs for product
    /// definitions.
    /// </summary>
    public class ProductDefinitionInfoPatchDto { public string Description { get; set; } public string Label { get; set; } }
    /// <summary>
    /// MaxCount is nullable, so a port can hold no count at all.
    /// </summary>
    public class ProductDefinitionPortDto { public ICollection<string> WireTypes { get; set; } public int? MaxCount { get; set; } }
    public class ProductDefinitionTypeUpdateDto
    {
        public ProductDefinitionTypeSerialization Kind { get; set; }
        public string WireType { get; set; }
        public string ServiceName { get; set; }
        public string Category { get; set; }
        public string Brand { get; set; }
        public string Catalog { get; set; }
        /// <summary>
        /// The two capability flags are nullable, so each can be true, false or absent.
        /// </summary>
        public bool? IsnLightAir { get; set; }
        public bool? IsnLightWired { get; set; }
        /// <summary>
        /// One ProductDefinitionPortDto per port; EnforcePortOrdering sits beside this list as a
        /// nullable flag.
        /// </summary>
        public ICollection<ProductDefinitionPortDto> AllowedConnections { get; set; }
        public bool? EnforcePortOrdering { get; set; }
    }
    public class ProductDefinitionTemplateUpdateDto { public ICollection<GraphicDto> Graphics { get; set; } }
    public class ProductDefinitionCreationDto
    {
        public Guid ProjectId { get; set; }
        public Guid SiteId { get; set; }
        public ProductDefinitionInfoPatchDto Info { get; set; }
        public ProductDefinitionTypeUpdateDto ProductType { get; set; }
        public ProductDefinitionTemplateUpdateDto Template { get; set; }
    }
    public class ManyProductDefinitionsCreationDto { public Guid? Id { get; set; } public ProductDefinitionCreationDto ProductDefinition { get; set; } }
    /// <summary>
    /// The response reuses the creation's info, type and template types rather than response-only
    /// ones.
    /// </summary>
    public class ProductDefinitionCanonicalResponseDto
    {
        public Guid Id { get; set; }
        public MetadataResponseDto MetaData { get; set; }
        public ProductDefinitionInfoPatchDto Info { get; set; }
        public ProductDefinitionTypeUpdateDto ProductType { get; set; }
        public ProductDefinitionTemplateUpdateDto Template { get; set; }
    }

    public class RoomInfoPatchDto { public double CeilingHeight { get; set; } public string Name { get; set; } public bool? Hidden { get; set; } }
    public class RoomInfoResponseDto { public double CeilingHeight { get; set; } public string Name { get; set; } public bool Hidden { get; set; } }
    /// <summary>
    /// A room's per-design shape has both a single Polygon and a list of Polygons.
    /// </summary>
    public class RoomPerDesignPropertiesDto { public ICollection<DesignVector2> Polygon { get; set; } public ICollection<ICollection<DesignVector2>> Polygons { get; set; } }
    public class RoomCreationDto
    {
        public Guid ProjectId { get; set; }
        public Guid SiteId { get; set; }
        public RoomInfoPatchDto Info { get; set; }
        /// <summary>
        /// Keyed by a string, with one RoomPerDesignPropertiesDto per key.
        /// </summary>
        public IDictionary<string, RoomPerDesignPropertiesDto> PerDesignProperties { get; set; }
    }
    public class ManyRoomsCreationDto { public Guid? Id { get; set; } public RoomCreationDto Room { get; set; } }
    public class RoomCanonicalResponseDto
    {
        public Guid Id { get; set; }
        public MetadataResponseDto MetaData { get; set; }
        public RoomInfoResponseDto Info { get; set; }
        public IDictionary<string, RoomPerDesignPropertiesDto> PerDesignProperties { get; set; }
    }

    /// <summary>
    /// The wire's drawing: a spline graphic plus an end-cap text graphic, both as GraphicDto.
    /// </summary>
    public class WireDrawableDto { public GraphicDto Spline { get; set; } public GraphicDto EndCapText { get; set; } public bool? Hidden { get; set; } }
    /// <summary>
    /// The creation body names only the target location (ToProductLocationId);
    /// FromProductLocationId appears only in the response.
    /// </summary>
    public class ConnectionCreationDto
    {
        public Guid ProductDefinitionId { get; set; }
        public int FromPort { get; set; }
        public int ToPort { get; set; }
        public Guid ToProductLocationId { get; set; }
        /// <summary>
        /// WireKindSerialization has two values, OneWay and TwoWay; the DTO also carries both
        /// SingleOrJumpFrom and JumpTo drawables.
        /// </summary>
        public WireKindSerialization WireKind { get; set; }
        public WireDrawableDto SingleOrJumpFrom { get; set; }
        public WireDrawableDto JumpTo { get; set; }
    }
    /// <summary>
    /// Unlike the other Many*CreationDto wrappers, Id here is a plain Guid, so an absent value
    /// reads as Guid.Empty.
    /// </summary>
    public class ManyConnectionsCreationDto { public Guid Id { get; set; } public ConnectionCreationDto Connection { get; set; } }
    public class ConnectionCanonicalResponseDto
    {
        public Guid Id { get; set; }
        public MetadataResponseDto MetaData { get; set; }
        public Guid ProductDefinitionId { get; set; }
        public Guid FromProductLocationId { get; set; }
        public Guid ToProductLocationId { get; set; }
        public int FromPort { get; set; }
        public int ToPort { get; set; }
        public WireKindSerialization WireKind { get; set; }
        public WireDrawableDto SingleOrJumpFrom { get; set; }
        public WireDrawableDto JumpTo { get; set; }
    }

    /// <summary>
    /// All members are optional for patching; VcUniqueId and Hidden are nullable here but Hidden is
    /// a plain bool in the response.
    /// </summary>
    public class ProductLocationInfoPatchDto
    {
        public string Label { get; set; }
        public string Description { get; set; }
        public string Tag { get; set; }
        public string SwitchLeg { get; set; }
        public int? VcUniqueId { get; set; }
        public bool? Hidden { get; set; }
    }
    public class ProductLocationCreationDto
    {
        public ProductLocationInfoPatchDto Info { get; set; }
        public Guid DesignId { get; set; }
        public DesignVector3 Location { get; set; }
        public Guid ProductDefinitionId { get; set; }
        public QuaternionDto Orientation { get; set; }
        public string CreationSoftware { get; set; }
    }
    public class ManyProductLocationsCreationDto { public Guid? Id { get; set; } public ProductLocationCreationDto ProductLocation { get; set; } }
    /// <summary>
    /// Links a product location to its design and its product definition by Id.
    /// </summary>
    public class ProductLocationRelationshipsResponseDto { public Guid DesignId { get; set; } public Guid ProductDefinitionId { get; set; } }
    /// <summary>
    /// One scan of a barcode: its type, the addresses read from it and the raw scanned text.
    /// </summary>
    public class ProductLocationScanDto
    {
        public ScannedBarCodeType ScannedBarCodeType { get; set; }
        public string WiredAddress { get; set; }
        public string BleAddress { get; set; }
        public string RawScannedValue { get; set; }
    }
    public class ProductLocationInstallationDto
    {
        /// <summary>
        /// Case is the installation state; Scans holds the scans that go with it.
        /// </summary>
        public ProductLocationInstallationStatusSerialization Case { get; set; }
        public ICollection<ProductLocationScanDto> Scans { get; set; }
    }
    /// <summary>
    /// Wraps a single flag so the location's StatusFlags can be a list of objects.
    /// </summary>
    public class ProductLocationStatusFlagDto { public ProductLocationStatusFlagSerialization Flag { get; set; } }
    public class ProductLocationCanonicalResponseDto
    {
        public Guid Id { get; set; }
        public MetadataResponseDto MetaData { get; set; }
        /// <summary>
        /// Pre-created so that a response without an installation member still yields a non-null
        /// Installation, whose Case is None and Scans null.
        /// </summary>
        public ProductLocationInstallationDto Installation { get; set; } = new ProductLocationInstallationDto();
        public ICollection<ProductLocationStatusFlagDto> StatusFlags { get; set; }
        /// <summary>
        /// Defaults to Active, the first member, when the JSON leaves it out.
        /// </summary>
        public ProductLocationLifeCycleSerialization LifeCycle { get; set; }
        public QuaternionDto Orientation { get; set; }
        public string SwitchLeg { get; set; }
        public string Tag { get; set; }
        public ProductLocationRelationshipsResponseDto Relationships { get; set; }
        public DesignVector3 Location { get; set; }
        /// <summary>
        /// A List, not an ICollection like the other collections, so callers can index it.
        /// </summary>
        public List<ConnectionCanonicalResponseDto> Connections { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public int? VcUniqueId { get; set; }
        public bool Hidden { get; set; }
    }

    public class BlobDataResponseDto
    {
        public string Extension { get; set; }
        /// <summary>
        /// The member name stays as written, so its JSON name is "shA256Hash".
        /// </summary>
        public string ShA256Hash { get; set; }
        public long SizeBytes { get; set; }
        public string UserProvidedName { get; set; }
    }
    /// <summary>
    /// A drawing's record; its image is fetched separately as a FileResponse.
    /// </summary>
    public class DesignDrawingCanonicalResponseDto
    {
        public Guid Id { get; set; }
        public MetadataResponseDto MetaData { get; set; }
        public Guid DesignId { get; set; }
        public DesignVector3 Dimensions { get; set; }
        public DesignVector3 StartPoint { get; set; }
        /// <summary>
        /// A plain double whose unit this type does not state.
        /// </summary>
        public double DrawingScale { get; set; }
        public BlobDataResponseDto BlobData { get; set; }
        public bool Hidden { get; set; }
    }

    public class DesignDrawableCreationDto
    {
        public Guid DesignId { get; set; }
        public ICollection<GraphicDto> Graphics { get; set; }
        public DesignVector3 BasePoint { get; set; }
        public QuaternionDto Orientation { get; set; }
        public bool? Hidden { get; set; }
    }
    /// <summary>
    /// The optional Id goes beside the drawable itself, which is wrapped under DesignDrawable.
    /// </summary>
    public class ManyDesignDrawablesCreationDto { public Guid? Id { get; set; } public DesignDrawableCreationDto DesignDrawable { get; set; } }
    public class DesignDrawableGraphicsUpdateDto { public ICollection<GraphicDto> Graphics { get; set; } }
    /// <summary>
    /// Used both for patching a drawable and as the Info block of its response.
    /// </summary>
    public class DesignDrawableInfoPatchDto { public Guid DesignId { get; set; } public DesignVector3 BasePoint { get; set; } public QuaternionDto Orientation { get; set; } public bool? Hidden { get; set; } }
    /// <summary>
    /// The response combines the graphics update DTO and the info patch DTO, which hold a
    /// drawable's graphics and placement.
    /// </summary>
    public class DesignDrawableCanonicalResponseDto
    {
        public Guid Id { get; set; }
        public MetadataResponseDto MetaData { get; set; }
        public DesignDrawableGraphicsUpdateDto Drawable { get; set; }
        public DesignDrawableInfoPatchDto Info { get; set; }
    }

    /// <summary>
    /// Pairs a record Id with its version etag, the same base64-carried bytes as
    /// MetadataResponseDto.VersionEtag.
    /// </summary>
    public class EntityVersionDto { public Guid Id { get; set; } public byte[] VersionEtag { get; set; } }
    public class RiserInfoResponseDto
    {
        public string DisplayName { get; set; }
        /// <summary>
        /// Associated rooms and product locations are both listed as Id-and-etag pairs.
        /// </summary>
        public ICollection<EntityVersionDto> AssociatedRooms { get; set; }
        public ICollection<EntityVersionDto> AssociatedProductLocations { get; set; }
    }
    public class RiserCanonicalResponseDto { public Guid Id { get; set; } public MetadataResponseDto MetaData { get; set; } public RiserInfoResponseDto Info { get; set; } }

    public class CommentMetadataDto
    {
        /// <summary>
        /// A DateTime rather than the DateTimeOffset used by MetadataResponseDto.
        /// </summary>
        public DateTime LastUpdate { get; set; }
        public string CreatedBy { get; set; }
        public string LastUpdatedBy { get; set; }
    }
    public class CommentCanonicalResponseDto
    {
        public Guid Id { get; set; }
        public CommentMetadataDto Metadata { get; set; }
        public Guid AssociatedEntityId { get; set; }
        /// <summary>
        /// With AssociatedEntityId, states which project, room or product location a comment
        /// belongs to.
        /// </summary>
        public CommentAssociatedEntityType AssociatedEntityType { get; set; }
        public string Text { get; set; }
        public bool HasImage { get; set; }
    }
}
