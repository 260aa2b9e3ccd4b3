/*
 * Exposes a project's creation records grouped by kind. Each kind is available both as the raw
 * list of wrappers and as a typed view of the wrapped entities. Connections and content hashes are
 * keyed by id.
 */
using System;
using System.Collections.Generic;
using LANVATIA.Cloud.CloudJson.Interface;

namespace LANVATIA.Cloud.CloudJson
{
    public interface ICreationContainer
    {
        BaseCloudEntity Project { get; }
        List<BaseCloudEntity> Designs { get; }
        List<BaseCloudEntity> ProductDefinitions { get; }
        List<BaseCloudEntity> Rooms { get; }
        List<BaseCloudEntity> ProductLocations { get; }
        List<BaseCloudEntity> Backgrounds { get; }
        List<BaseDesignEntity> Drawables { get; }
        Dictionary<Guid, List<BaseCloudEntity>> Connections { get; }
        Dictionary<Guid, string> CreationHashes { get; }

        T GetProject<T>();
        IEnumerable<T> GetDesigns<T>();
        IEnumerable<T> GetProductDefintions<T>();
        IEnumerable<T> GetRooms<T>();
        IEnumerable<T> GetProductLocations<T>();
        IEnumerable<T> GetBackgrounds<T>();
        /// <summary>
        /// Risers have no list property here and are reached only through GetRisers and
        /// RemoveRiser.
        /// </summary>
        IEnumerable<T> GetRisers<T>();
        IEnumerable<T> GetDrawables<T>();
        Dictionary<Guid, List<T>> GetConnections<T>();
        void RemoveRiser(Guid id);
    }
}
