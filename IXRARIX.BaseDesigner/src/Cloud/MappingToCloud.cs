using System;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Cloud
{
    /// <summary>
    /// Maps temporary or local integer keys to the Guids the cloud assigns, filled as uploads
    /// return.
    /// </summary>
    public class MappingToCloud
    {
        // Only using the key for differentiating / uniqueness, no relation to local id.
        public Dictionary<int, Guid> sooIds = new Dictionary<int, Guid>(); // <tempid, actualId>
        public Dictionary<int, Guid> drawingIds = new Dictionary<int, Guid>(); // <tempid, actualId>
        /// <summary>
        /// Entity ids are nested per drawing, so the same entity index can repeat across drawings
        /// without colliding.
        /// </summary>
        public Dictionary<int, Dictionary<int, Guid>> entityIds = new Dictionary<int, Dictionary<int, Guid>>(); // <drawingId, <entityIndex, actualId>>
        public Dictionary<int, Guid> nodeIds = new Dictionary<int, Guid>(); // <nodeId, actualId>
        public Dictionary<int, Guid> productIds = new Dictionary<int, Guid>(); // <tempid, actualId>
        public Dictionary<int, Guid> panelIds = new Dictionary<int, Guid>(); //<tempid, actualId>
        public Dictionary<int, Guid> zoneIds = new Dictionary<int, Guid>();
        public Dictionary<int, Guid> phaseIds = new Dictionary<int, Guid>();

        /// <summary>
        /// Links each symbol entity Guid to the layout entity Guid it was placed as.
        /// </summary>
        public Dictionary<Guid, Guid> symbolEntToLayoutEnt = new Dictionary<Guid, Guid>();

    }
}
