/*
 * Turns a project and its earlier upload records into the data a cloud sync needs.
 * GetCurrentRecords builds a creation container and emits one upload record per object with its
 * content hash. SyncRisers reads stored riser upload responses and checks them against cloud data,
 * file data and locally changed records, to fill the delete list and prune the add container. The
 * connection helpers read stored product location responses, pass each through
 * FixProductLocationDto, and then collect connection ids, DTOs or the owning location. Each JSON
 * read ignores missing members and uses RequiredDefaultContractResolver.
 */
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Common;
using System.Windows.Forms;
using Newtonsoft.Json;
using DevComponents.DotNetBar;
using LANVATIA.Cloud.CloudJson.Interface;
using XData = IXRARIX.BaseDesigner.Cloud;
using IXRARIX.BaseDesigner.Cloud;
using IXRARIX.BaseDesigner.Project;
using System.Net.Http;
using IXRARIX.BaseDesigner.Cloud.DataIntegration;
using LANVATIA.Cloud.CloudJson;
using LANVATIA.Cloud.CloudJson.DataContainers;
using IXRARIX.BaseDesigner;
using JsonDiffPatchDotNet;
using JsonDiffPatchDotNet.Formatters.JsonPatch;
using LANVATIA.Cloud.CloudJson.v1_DesignAPI;
using LANVATIA.Projects;

namespace LANVATIA.Cloud.CloudJson
{
    /// <summary>
    /// The class holds no fields, so no state carries from one call to the next; the JSON-reading
    /// methods each build their own serializer settings.
    /// </summary>
    public static class Prepare
    {
        #region Create upload objects
        /// <summary>
        /// Builds one record per uploaded object with its content hash, so each object id must have
        /// an entry in CreationHashes or the lookup throws.
        /// </summary>
        public static XData.UploadRecord[] GetCurrentRecords(Project project, Guid[] includedDesigns, Version vcVersion)
        {
            // The info covers only the designs listed in includedDesigns and is keyed by the
            // project's cloud guid, which GetCurrentRecords later uses to look up the project
            // hash.
            var info = ProjectInfoFactory.CreateInfo(project, project.Properties.LANVATIAProjectGuid, includedDesigns);
            CreationFactoryV1 factory = new CreationFactoryV1();
            // The container carries both the DTO lists and the CreationHashes dictionary keyed by
            // object id, which each record below reads its hash from.
            var container = factory.CreateContainer(info, project.Properties.LANVATIASiteGuid, project.Properties.ProjectTempPath, false, vcVersion);
            List<IXRARIX.BaseDesigner.Cloud.UploadRecord> records = new List<XData.UploadRecord>();
            // The project record uses the project guid as its id, so CreationHashes must also hold
            // an entry for that guid.
            if (container.Project != null)
                records.Add(new XData.UploadRecord()
                {
                    Id = project.Properties.LANVATIAProjectGuid,
                    EndPoint = XData.UploadRecord.Endpoints.Project,
                    Hash = container.CreationHashes[project.Properties.LANVATIAProjectGuid]
                });
            // Each section is skipped when its list is null, and an empty list adds nothing;
            // records come out in the order project, designs, products, locations, rooms,
            // backgrounds, drawables.
            if (container.Designs != null)
                foreach (var design in container.Designs)
                {
                    records.Add(new XData.UploadRecord()
                    {
                        Id = design.Id,
                        EndPoint = XData.UploadRecord.Endpoints.Designs,
                        Hash = container.CreationHashes[design.Id]
                    });
                }
            if (container.ProductDefinitions != null)
                foreach (var product in container.ProductDefinitions)
                {
                    records.Add(new XData.UploadRecord()
                    {
                        Id = product.Id,
                        EndPoint = XData.UploadRecord.Endpoints.Products,
                        Hash = container.CreationHashes[product.Id]
                    });
                }
            if (container.ProductLocations != null)
                foreach (var prodLocation in container.ProductLocations)
                {
                    records.Add(new XData.UploadRecord()
                    {
                        Id = prodLocation.Id,
                        EndPoint = XData.UploadRecord.Endpoints.ProductLocations,
                        Hash = container.CreationHashes[prodLocation.Id]
                    });
                }
            if (container.Rooms != null)
                foreach (var room in container.Rooms)
                {
                    records.Add(new XData.UploadRecord()
                    {
                        Id = room.Id,
                        EndPoint = XData.UploadRecord.Endpoints.Rooms,
                        Hash = container.CreationHashes[room.Id]
                    });
                }
            if (container.Backgrounds != null)
                foreach (var background in container.Backgrounds)
                {
                    records.Add(new XData.UploadRecord()
                    {
                        Id = background.Id,
                        EndPoint = XData.UploadRecord.Endpoints.DesignBackground,
                        Hash = container.CreationHashes[background.Id]
                    });
                }
            if (container.Drawables != null)
                foreach (var drawable in container.Drawables)
                {
                    records.Add(new XData.UploadRecord()
                    {
                        Id = drawable.Id,
                        EndPoint = XData.UploadRecord.Endpoints.Drawable,
                        Hash = container.CreationHashes[drawable.Id]
                    });
                }
            // For example, a project with 2 designs and 3 rooms gives 6 records. No riser records
            // are produced here, so the riser records that SyncRisers reads come from other code.
            return records.ToArray();
        }
        #endregion


 

        /// <summary>
        /// Decides which earlier riser uploads stay valid. A riser is deleted when any associated
        /// room or product location is gone from the cloud or the file, changed locally, or has a
        /// different version etag; surviving risers remove their matching entries from toAdd so
        /// they are not uploaded again.
        /// </summary>
        public static void SyncRisers(ICreationContainer toAdd, DeleteDTOContainer toRemove, XData.UploadRecord[] originals,
            ICloudResponse cloudData, ICreationContainer fileData, XData.UploadRecord[] locallyChanged)
        {
            // Ignoring missing members lets stored response JSON load even when it lacks fields
            // the DTO declares; the helpers below repeat these same settings.
            var serializeSettings = new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Ignore,
                ContractResolver = new RequiredDefaultContractResolver()
            };
            var existingRiserDTOs = new List<RiserCanonicalResponseDto>();
            // Each riser record holds the JSON of the earlier upload response.
            var riserOriginals = originals.Where(x => x.EndPoint == XData.UploadRecord.Endpoints.Risers);
            foreach (var riserRecord in riserOriginals)
            {
                // The stored DTO keeps the association lists with the etags seen at upload time,
                // and those etags are what the checks below compare against.
                var existing = JsonConvert.DeserializeObject<RiserCanonicalResponseDto>(riserRecord.ResponseDTO, serializeSettings);

                var markForDeletion = false;
                // Rooms are checked first; once a room fails, markForDeletion is true and the
                // product location pass is skipped.
                if (existing.Info.AssociatedRooms != null)
                {
                    foreach (var room in existing.Info.AssociatedRooms)
                    {
                        // Three sources are consulted: the cloud copy, the copy in the file, and
                        // any record of a local edit. Suppose the riser stored etag A for a room.
                        // If the cloud holds A, the file has the room and no changed record
                        // exists, the room passes. If the cloud holds B, the riser is deleted.
                        var local = cloudData.Rooms.Where(x => x.Id == room.Id).FirstOrDefault();
                        var fileRoom = fileData.Rooms.Where(x => x.Id == room.Id).FirstOrDefault();
                        var roomRecord = locallyChanged.Where(x => x.Id == room.Id).FirstOrDefault();
                        // The local null check inside the parenthesis is always true there, since
                        // a null local already matched the first test.
                        if (local == null || fileRoom == null || roomRecord != null ||
                             (local != null && !local.MetaData.VersionEtag.ByteArrayCompare(room.VersionEtag)) )
                        {
                            //deleted changed or added room
                            markForDeletion = true;
                            // One failing room is enough to delete the riser, so the remaining
                            // rooms are not checked.
                            break;
                        }
                    }
                }
                if (!markForDeletion && existing.Info.AssociatedProductLocations != null)
                {
                    foreach (var productLocation in existing.Info.AssociatedProductLocations)
                    {
                        // The same four tests as for rooms, run against product locations.
                        var local = cloudData.ProductLocations.Where(x => x.Id == productLocation.Id).FirstOrDefault();
                        var localFile = fileData.ProductLocations.Where(x => x.Id == productLocation.Id).FirstOrDefault();
                        var localRecord = locallyChanged.Where(x => x.Id == productLocation.Id).FirstOrDefault();

                        if (local == null || localFile == null || localRecord != null || 
                            (local != null && !local.MetaData.VersionEtag.ByteArrayCompare(productLocation.VersionEtag)))
                        {
                            // the local has changed. mark for deletion
                            markForDeletion = true;
                            break;
                        }

                    }
                }
                // A deleted riser is not added to existingRiserDTOs, so it cannot prune toAdd and
                // any matching new riser stays to be uploaded.
                if (markForDeletion)
                {
                    // Deletion carries the stored version etag of the riser.
                    toRemove.RiserImages.Add(new BaseInfo() { Id = existing.Id, Version = existing.MetaData.VersionEtag });
                }
                else
                {
                    existingRiserDTOs.Add(existing);
                }
            }
            // A surviving riser first matches a new one by display name; only without a name match
            // are the associated ids compared. At most one new riser is removed per existing one.
            foreach (var existing in existingRiserDTOs)
            {
                // A name match removes the new riser even when its associations differ from the
                // stored ones.
                var label = toAdd.GetRisers<RiserCreationDTO>().Where(x => x.Name == existing.Info.DisplayName).FirstOrDefault();
                if (label != null)
                {
                    toAdd.RemoveRiser(label.Id);
                    continue;
                }
                // The loop breaks right after RemoveRiser, so the enumeration never goes on past a
                // removal.
                foreach (var riser in toAdd.GetRisers<RiserCreationDTO>())
                {
                    if (RisersMatch(existing, riser))
                    {
                        toAdd.RemoveRiser(riser.Id);
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Risers match when both sides have or lack each association list and the ids appear in
        /// the same order; the same ids in a different order do not match.
        /// </summary>
        private static bool RisersMatch(RiserCanonicalResponseDto response, RiserCreationDTO create)
        {
            // The four null checks reject a riser that has an association list on one side only.
            // When both lists are null, that list counts as matching.
            if (response.Info.AssociatedRooms != null && create.AssociatedRooms == null)
                return false;
            if (response.Info.AssociatedRooms == null && create.AssociatedRooms != null)
                return false;
            if (response.Info.AssociatedProductLocations != null && create.AssociatedProductLocations == null)
                return false;
            if (response.Info.AssociatedProductLocations == null && create.AssociatedProductLocations != null)
                return false;
            if (response.Info.AssociatedRooms != null && create.AssociatedRooms != null)
            {
                // The ids are compared element by element. For example, stored rooms [r1, r2]
                // against new [r2, r1] do not match.
                var responseIds = response.Info.AssociatedRooms.Select(x => x.Id).ToList();
                var createIds = create.AssociatedRooms;
                if (!responseIds.SequenceEqual(createIds))
                    return false;
            }
            if (response.Info.AssociatedProductLocations != null && create.AssociatedProductLocations != null)
            {
                var responseIds = response.Info.AssociatedProductLocations.Select(x => x.Id).ToList();
                var createIds = create.AssociatedProductLocations;
                if (!responseIds.SequenceEqual(createIds))
                    return false;
            }
            // Reached when each list is null on both sides or equal in order. Two risers with no
            // associations at all therefore match.
            return true;
        }

        /// <summary>
        /// Returns connection ids in toAdd that no earlier product location upload contained;
        /// duplicates collapse through the set.
        /// </summary>
        public static List<Guid> FindLocallyAddedConnections(XData.UploadRecord[] originals, ICreationContainer toAdd)
        {
            // orig holds the connection ids found in stored product location responses.
            var orig = GetConnectionIDsFromUploadRecords(originals);
            var curr = new HashSet<Guid>();
            // Keys of toAdd.Connections are ignored; only the ids in each value list are gathered.
            // For example, new c1, c2, c2 against stored c1 gives [c2].
            foreach (var connList in toAdd.Connections)
            {
                foreach (var itm in connList.Value)
                {
                    curr.Add(itm.Id);
                }
            }
            return curr.Except(orig).ToList();
        }

        /// <summary>
        /// Reuses the full DTO parse and keeps only the dictionary keys.
        /// </summary>
        internal static HashSet<Guid> GetConnectionIDsFromUploadRecords(XData.UploadRecord[] originals)
        {
            return GetConnectionDTOsFromUploadRecords(originals).Keys.ToHashSet();
        }
        internal static Dictionary<Guid, ConnectionCanonicalResponseDto> GetConnectionDTOsFromUploadRecords(XData.UploadRecord[] originals)
        {
            var serializeSettings = new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Ignore,
                ContractResolver = new RequiredDefaultContractResolver()
            };
            // A connection id seen under several locations keeps the last one read.
            Dictionary<Guid, ConnectionCanonicalResponseDto> all = new Dictionary<Guid, ConnectionCanonicalResponseDto>();

            // Only records for the ProductLocations endpoint are read; every other endpoint is
            // skipped.
            var locationOriginals = originals.Where(x => x.EndPoint == XData.UploadRecord.Endpoints.ProductLocations);
            foreach (var locationRecord in locationOriginals)
            {
                var existing = JsonConvert.DeserializeObject<ProductLocationCanonicalResponseDto>(locationRecord.ResponseDTO, serializeSettings);
                // Fixing runs before the connections are read, so every connection returned
                // carries metadata.
                FixProductLocationDto(existing);
                if (existing.Connections != null)
                {
                    foreach (var connection in existing.Connections)
                    {
                        all[connection.Id] = connection;
                    }
                }
            }

            return all;
        }

        /// <summary>
        /// Returns the id of the first product location record whose stored connections include
        /// nodeId, or Guid.Empty when none do.
        /// </summary>
        internal static Guid GetProductLocationIDFromUploadRecordsForConnection(IEnumerable<XData.UploadRecord> originals, Guid nodeId)
        {
            var serializeSettings = new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Ignore,
                ContractResolver = new RequiredDefaultContractResolver()
            };

            // Records are scanned in input order and the first hit returns. So when a connection
            // id sits under two locations, this returns the first, while
            // GetConnectionDTOsFromUploadRecords keeps the last.
            var locationOriginals = originals.Where(x => x.EndPoint == XData.UploadRecord.Endpoints.ProductLocations);
            foreach (var locationRecord in locationOriginals)
            {
                var existing = JsonConvert.DeserializeObject<ProductLocationCanonicalResponseDto>(locationRecord.ResponseDTO, serializeSettings);
                FixProductLocationDto(existing);
                if (existing.Connections != null)
                {
                    foreach (var connection in existing.Connections)
                    {
                        if (connection.Id == nodeId)
                        {
                            // The value returned is the upload record's Id, not an id read from
                            // the deserialized DTO.
                            return locationRecord.Id;
                        }
                    }
                }
            }
            return Guid.Empty;
        }


        /// <summary>
        /// Maps each stored product location DTO to its connections, after the same metadata fixing
        /// as the other readers.
        /// </summary>
        internal static Dictionary<ProductLocationCanonicalResponseDto, List<ConnectionCanonicalResponseDto>> GetProductLocationAndConnectionDTOs(XData.UploadRecord[] originals)
        {
            var serializeSettings = new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Ignore,
                ContractResolver = new RequiredDefaultContractResolver()
            };
            // Keys are freshly deserialized objects, so each record gives its own entry; locations
            // without connections are left out.
            Dictionary<ProductLocationCanonicalResponseDto, List<ConnectionCanonicalResponseDto>> all = new Dictionary<ProductLocationCanonicalResponseDto, List<ConnectionCanonicalResponseDto>>();

            var locationOriginals = originals.Where(x => x.EndPoint == XData.UploadRecord.Endpoints.ProductLocations);
            foreach (var locationRecord in locationOriginals)
            {
                var existing = JsonConvert.DeserializeObject<ProductLocationCanonicalResponseDto>(locationRecord.ResponseDTO, serializeSettings);
                FixProductLocationDto(existing);
                if (existing.Connections != null)
                {
                    // A location whose Connections list is present but empty still gets an entry,
                    // holding an empty list.
                    all[existing] = new List<ConnectionCanonicalResponseDto>();
                    foreach (var connection in existing.Connections)
                    {
                        all[existing].Add(connection);
                    }
                }
            }

            return all;
        }

        /// <summary>
        /// Connections stored without metadata or an api version take a copy of the owning
        /// location's metadata, so later etag and version checks have values to use. Assumes the
        /// location itself has metadata.
        /// </summary>
        internal static void FixProductLocationDto(ProductLocationCanonicalResponseDto prodLoc)
        {
            if (prodLoc.Connections != null)
                foreach (var conn in prodLoc.Connections)
                {
                    // The whole metadata object is replaced. A connection that had metadata but no
                    // ApiVersion therefore loses its own other fields too.
                    if (conn.MetaData == null || conn.MetaData.ApiVersion == null)
                    {
                        // VersionEtag is an array assigned by reference, so the connection and its
                        // location share the same etag array.
                        conn.MetaData = new MetadataResponseDto()
                        {
                            LastUpdate = prodLoc.MetaData.LastUpdate,
                            LastUpdatedBy = prodLoc.MetaData.LastUpdatedBy,
                            CreationDate = prodLoc.MetaData.CreationDate,
                            CreatedBy = prodLoc.MetaData.CreatedBy,
                            SiteId = prodLoc.MetaData.SiteId,
                            ProjectId = prodLoc.MetaData.ProjectId,
                            VersionEtag = prodLoc.MetaData.VersionEtag,
                            ApiVersion = prodLoc.MetaData.ApiVersion,
                        };
                    }
                }
        }
    }
}
