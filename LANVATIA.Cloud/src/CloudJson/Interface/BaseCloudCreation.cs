/*
 * Holds one project's creation records in per-kind lists of BaseCloudEntity wrappers and
 * implements ICreationContainer over them. The typed getters cast each wrapped Entity to the
 * caller's type. RemoveRiser prunes the riser list. Subclasses supply GetRoomNameGuidConcatenated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANVATIA.Cloud.CloudJson.Interface
{
    public interface ICreationDTOFactory
    {
        ICreationContainer CreateContainer(IXRARIX.BaseDesigner.Cloud.ProjectInfo info, Guid siteId, string tempPath, bool createImageData, Version vcVersion);
    }

    /// <summary>
    /// Every creation request of one project upload, grouped by kind, with the content hash of
    /// each record by id.
    /// </summary>
    public abstract class BaseCloudCreation : ICreationContainer
    {
        public BaseCloudEntity Project { get; set; }
        public List<BaseCloudEntity> Designs { get; } = new List<BaseCloudEntity>();
        public List<BaseCloudEntity> ProductDefinitions { get; } = new List<BaseCloudEntity>();
        public List<BaseCloudEntity> Rooms { get; } = new List<BaseCloudEntity>();
        public List<BaseCloudEntity> ProductLocations { get; } = new List<BaseCloudEntity>();
        public List<BaseCloudEntity> Backgrounds { get; } = new List<BaseCloudEntity>();
        public List<BaseCloudEntity> Risers { get; } = new List<BaseCloudEntity>();
        public List<BaseDesignEntity> Drawables { get; } = new List<BaseDesignEntity>();
        /// <summary>Connections keyed by the product location they start from.</summary>
        public Dictionary<Guid, List<BaseCloudEntity>> Connections { get; } = new Dictionary<Guid, List<BaseCloudEntity>>();
        public Dictionary<Guid, string> CreationHashes { get; set; } = new Dictionary<Guid, string>();
        public int SkippedSelfCrossingRooms { get; set; }

        /// <summary>
        /// Returns default(T) when no project is set. Otherwise the cast throws if the entity is
        /// not a T.
        /// </summary>
        public T GetProject<T>() { return Project == null ? default(T) : (T)Project.Entity; }
        /// <summary>
        /// These list getters are lazy: the cast runs as the result is enumerated. They therefore
        /// reflect later changes to the lists and throw only then on an entity that is not a T.
        /// </summary>
        public IEnumerable<T> GetDesigns<T>() { return Designs.Select(x => (T)x.Entity); }
        public IEnumerable<T> GetProductDefintions<T>() { return ProductDefinitions.Select(x => (T)x.Entity); }
        public IEnumerable<T> GetRooms<T>() { return Rooms.Select(x => (T)x.Entity); }
        public IEnumerable<T> GetProductLocations<T>() { return ProductLocations.Select(x => (T)x.Entity); }
        public IEnumerable<T> GetBackgrounds<T>() { return Backgrounds.Select(x => (T)x.Entity); }
        public IEnumerable<T> GetRisers<T>() { return Risers.Select(x => (T)x.Entity); }
        public IEnumerable<T> GetDrawables<T>() { return Drawables.Select(x => (T)x.Entity); }
        public Dictionary<Guid, List<T>> GetConnections<T>()
        {
            // Builds a fresh dictionary and fresh lists on every call, so changing the result
            // leaves Connections untouched.
            return Connections.ToDictionary(x => x.Key, x => x.Value.Select(c => (T)c.Entity).ToList());
        }

        public void RemoveRiser(Guid id)
        {
            // Removes every riser with this id. An unknown id changes nothing.
            Risers.RemoveAll(x => x.Id == id);
        }

        public abstract List<string> GetRoomNameGuidConcatenated();
    }
}
