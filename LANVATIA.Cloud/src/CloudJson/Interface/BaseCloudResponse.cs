/*
 * Holds a project's cloud records by kind and turns them into upload records. Records are added
 * through the Add*Response helpers, which keep one record per id, and Errors collects exceptions.
 * GenerateRecords walks every list and pairs each record with its version, design id, stored hash
 * and serialized entity. Status queries, filtering and rebuilding from records are left to the
 * abstract members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Cloud;
using IXRARIX.BaseDesigner.Products;
using Newtonsoft.Json;

namespace LANVATIA.Cloud.CloudJson.Interface
{
    /// <summary>
    /// Exposes only a response's rooms and product locations, plus the project info and upload
    /// records built from it.
    /// </summary>
    public interface ICloudResponse
    {
        List<BaseCloudEntity> Rooms { get; }
        List<BaseCloudEntity> ProductLocations { get; }
        ProjectInfo CreateInfo();
        UploadRecord[] GenerateRecords();
    }

    /// <summary>
    /// A project as the cloud holds it: the canonical response records by kind, the drawing
    /// images read with them and the errors met while reading.
    /// </summary>
    public abstract class BaseCloudResponse : ICloudResponse
    {
        public BaseCloudEntity Project { get; set; }
        public List<BaseCloudEntity> Designs { get; set; } = new List<BaseCloudEntity>();
        public List<BaseCloudEntity> ProductDefinitions { get; set; } = new List<BaseCloudEntity>();
        public List<BaseCloudEntity> Rooms { get; set; } = new List<BaseCloudEntity>();
        public List<BaseCloudEntity> ProductLocations { get; set; } = new List<BaseCloudEntity>();
        public List<BaseCloudEntity> Backgrounds { get; set; } = new List<BaseCloudEntity>();
        public List<BaseCloudEntity> Risers { get; set; } = new List<BaseCloudEntity>();
        public List<BaseDesignEntity> Drawables { get; set; } = new List<BaseDesignEntity>();
        public List<DesignDrawingInfo> DrawingData { get; set; } = new List<DesignDrawingInfo>();
        public List<Exception> Errors { get; } = new List<Exception>();
        /// <summary>Content hash of the file's copy of each record, given to the generated records.</summary>
        public Dictionary<Guid, string> CreationHashes { get; set; } = new Dictionary<Guid, string>();

        protected void AddProductDefinitionResponse(BaseCloudEntity entity) { Replace(ProductDefinitions, entity); }
        protected void AddProductLocationResponse(BaseCloudEntity entity) { Replace(ProductLocations, entity); }
        protected void AddRoomResponse(BaseCloudEntity entity) { Replace(Rooms, entity); }

        /// <summary>
        /// Keeps at most one record per id in the list: the newcomer replaces any older one and
        /// moves to the end. Example: [A (old), B] plus a new A gives [B, A (new)].
        /// </summary>
        private static void Replace(List<BaseCloudEntity> list, BaseCloudEntity entity)
        {
            list.RemoveAll(x => x.Id == entity.Id);
            list.Add(entity);
        }

        /// <summary>One upload record per held record: its version, its JSON and its file hash.</summary>
        public UploadRecord[] GenerateRecords()
        {
            var records = new List<UploadRecord>();
            // Records come out in a fixed order: project, designs, products, rooms, locations,
            // backgrounds, risers, drawables. An unset project is skipped, and DrawingData is not
            // turned into records.
            if (Project != null) records.Add(Record(Project, UploadRecord.Endpoints.project, Guid.Empty));
            // A design record carries its own id as its design id. Project, product, room and
            // riser records carry Guid.Empty.
            records.AddRange(Designs.Select(x => Record(x, UploadRecord.Endpoints.design, x.Id)));
            records.AddRange(ProductDefinitions.Select(x => Record(x, UploadRecord.Endpoints.product, Guid.Empty)));
            records.AddRange(Rooms.Select(x => Record(x, UploadRecord.Endpoints.room, Guid.Empty)));
            // The design id comes from the location DTO's relationships. It falls back to
            // Guid.Empty when the entity is of another type or has no relationships.
            records.AddRange(ProductLocations.Select(x => Record(x, UploadRecord.Endpoints.productLocation,
                (x.Entity as LANVATIA.Projects.ProductLocationCanonicalResponseDto)?.Relationships?.DesignId ?? Guid.Empty)));
            records.AddRange(Backgrounds.Select(x => Record(x, UploadRecord.Endpoints.designDrawing,
                (x.Entity as LANVATIA.Projects.DesignDrawingCanonicalResponseDto)?.DesignId ?? Guid.Empty)));
            records.AddRange(Risers.Select(x => Record(x, UploadRecord.Endpoints.riser, Guid.Empty)));
            records.AddRange(Drawables.Select(x => Record(x, UploadRecord.Endpoints.drawables, x.DesignId)));
            return records.ToArray();
        }

        private UploadRecord Record(BaseCloudEntity entity, UploadRecord.Endpoints endpoint, Guid designId)
        {
            string hash;
            // With no stored hash, TryGetValue leaves hash null and the record goes out without
            // one.
            CreationHashes.TryGetValue(entity.Id, out hash);
            // The version fields are null when the entity has no metadata. ResponseDTO is the
            // wrapped entity serialized by Json.NET with default settings.
            return new UploadRecord()
            {
                Id = entity.Id,
                DesignId = designId,
                EndPoint = endpoint,
                Version = entity.MetaData?.VersionEtag,
                ApiVersion = entity.MetaData?.ApiVersion,
                Hash = hash,
                ResponseDTO = JsonConvert.SerializeObject(entity.Entity),
            };
        }

        public abstract ICloudResponse FilterResponse(IEnumerable<Guid> ids);
        public abstract Dictionary<Guid, List<DeviceAddress>> GetAddresses();
        public abstract List<Guid> GetFlaggedForRemoval();
        public abstract List<Guid> GetCloudAdded();
        public abstract List<Guid> GetCloudGrouped();
        public abstract List<Guid> GetCloudProgrammed();
        public abstract List<Guid> GetCloudMarkedForReview();
        public abstract List<Guid> GetSkipped();
        public abstract List<Guid> GetAssigned();
        public abstract List<Guid> GetUnassigned();
        public abstract int GetCurrentStatus(Guid id);
        public abstract int GetInstalledStatus(Guid id);
        public abstract List<string> GetRoomNameGuidConcatenated();
        public abstract void CreateResponseFromRecords(UploadRecord[] records);
        public abstract ProjectInfo CreateInfo();
    }
}
