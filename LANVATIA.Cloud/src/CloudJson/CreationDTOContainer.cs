/*
 * Gathers the creation DTOs for a project (designs, product definitions, rooms, product locations,
 * background images, risers, drawables and per-key connection lists) into one object, along with
 * creation hashes keyed by Guid. The parameterless constructor starts every collection empty, so
 * callers can add items without null checks. The second constructor fills the same collections
 * from an ICreationContainer. Each instance gets its own MappingToCloud.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANVATIA.Projects;
using IXRARIX.BaseDesigner;
using LANVATIA.Cloud.CloudJson.DataContainers;
using IXRARIX.BaseDesigner.Cloud;
using System.Runtime.InteropServices;

namespace LANVATIA.Cloud.CloudJson
{
    public class CreationDTOContainer
    {
        /// <summary>
        /// Created fresh in both constructors, so mapping state is never shared between containers.
        /// </summary>
        internal MappingToCloud map;

        /// <summary>
        /// Neither constructor sets this, so it stays null until a caller assigns it.
        /// </summary>
        public ProjectCreationDto ProjectCreation;
        public List<ManyDesignsCreationDto> Designs;
        public List<ManyProductDefinitionsCreationDto> ProductDefinitions;
        public List<ManyRoomsCreationDto> Rooms;
        public List<ManyProductLocationsCreationDto> ProductLocations;
        public List<DesignBackgroundCreationDTO> BackgroundImages;
        public List<RiserCreationDTO> Risers;
        /// <summary>
        /// Keyed by Guid and holding one string per key, so a Guid can carry only one hash.
        /// </summary>
        internal Dictionary<Guid, string> CreationHashes;
        public List<ManyDesignDrawablesCreationDto> Drawables;

        //ids
        internal Guid ProjectID;
        /// <summary>
        /// Neither constructor sets this or ProjectID, so both stay Guid.Empty until assigned.
        /// </summary>
        internal Guid SiteID;

        /// <summary>
        /// Starts at zero in both constructors and is not changed by any code shown.
        /// </summary>
        public int SelfCrossingRoomsSkipped = 0;

        /// <summary>
        /// Keys group the connection lists; one key holds a list of many connection DTOs.
        /// </summary>
        public Dictionary<Guid, List<ManyConnectionsCreationDto>> Connections;

        public CreationDTOContainer()
        {
            map = new MappingToCloud();

            Designs = new List<ManyDesignsCreationDto>();
            ProductDefinitions = new List<ManyProductDefinitionsCreationDto>();
            Rooms = new List<ManyRoomsCreationDto>();
            ProductLocations = new List<ManyProductLocationsCreationDto>();
            BackgroundImages = new List<DesignBackgroundCreationDTO>();

            CreationHashes = new Dictionary<Guid, string>();
            Connections = new Dictionary<Guid, List<ManyConnectionsCreationDto>>();
            Drawables = new List<ManyDesignDrawablesCreationDto>();
            Risers = new List<RiserCreationDTO>();
        }

        /// <summary>
        /// Lists are materialised with ToList, so later changes to this container's lists do not
        /// change the sequences the source returned. CreationHashes and Connections are stored
        /// exactly as the source returns them.
        /// </summary>
        public CreationDTOContainer(ICreationContainer dtos)
        {
            map = new MappingToCloud();

            Designs = dtos.GetDesigns<ManyDesignsCreationDto>().ToList();
            ProductDefinitions = dtos.GetProductDefintions<ManyProductDefinitionsCreationDto>().ToList();
            Rooms = dtos.GetRooms<ManyRoomsCreationDto>().ToList();
            ProductLocations = dtos.GetProductLocations<ManyProductLocationsCreationDto>().ToList();
            BackgroundImages = dtos.GetBackgrounds<DesignBackgroundCreationDTO>().ToList();

            CreationHashes = dtos.CreationHashes;
            Connections = dtos.GetConnections<ManyConnectionsCreationDto>();
            Drawables = dtos.GetDrawables<ManyDesignDrawablesCreationDto>().ToList();
            Risers = dtos.GetRisers<RiserCreationDTO>().ToList();
        }
    }
}
