using System;
using LANVATIA.Projects;

namespace LANVATIA.Cloud.CloudJson.Interface
{
    public interface ICloudEntity
    {
        Guid Id { get; }
        object Entity { get; }
    }

    public interface IDesignEntity : ICloudEntity
    {
        Guid DesignId { get; }
    }

    /// <summary>
    /// One cloud record (a creation request or a canonical response) with its id and, for
    /// responses, the server's metadata; both are read off the record's Id and MetaData members.
    /// </summary>
    public class BaseCloudEntity : ICloudEntity
    {
        public Guid Id { get; protected set; }
        public object Entity { get; protected set; }
        public MetadataResponseDto MetaData { get; protected set; }

        public BaseCloudEntity(object entity, Guid id)
        {
            Entity = entity;
            Id = id;
            MetaData = entity?.GetType().GetProperty("MetaData")?.GetValue(entity) as MetadataResponseDto;
        }

        public BaseCloudEntity(object entity) : this(entity, ReadId(entity)) { }

        private static Guid ReadId(object entity)
        {
            var value = entity?.GetType().GetProperty("Id")?.GetValue(entity);
            return value is Guid id ? id : Guid.Empty;
        }
    }

    /// <summary>A cloud record that belongs to one design (drawables).</summary>
    public class BaseDesignEntity : BaseCloudEntity, IDesignEntity
    {
        public Guid DesignId { get; private set; }

        public BaseDesignEntity(DesignDrawableCanonicalResponseDto entity) : base(entity)
        {
            DesignId = entity.Info != null ? entity.Info.DesignId : Guid.Empty;
        }

        public BaseDesignEntity(ManyDesignDrawablesCreationDto entity) : base(entity)
        {
            DesignId = entity.DesignDrawable != null ? entity.DesignDrawable.DesignId : Guid.Empty;
        }
    }

    /// <summary>Who changed a cloud record last and when, shown beside a merge conflict.</summary>
    public class MetaData
    {
        public DateTimeOffset LastUpdate { get; set; }
        public string LastUpdatedBy { get; set; }
    }
}
