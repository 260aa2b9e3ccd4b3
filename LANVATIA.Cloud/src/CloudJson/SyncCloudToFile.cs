/*
 * Applies cloud-side changes to a local project during sync, comparing three snapshots:
 * lastResponse as the last synced state, fileData as the local state, and cloud as the current
 * server state. Sync runs in a fixed order: deletions first (removed from the project and pruned
 * from the LastSync records), then stale room boundaries, then additions (built from the cloud
 * response, with record hashes refreshed), then changes. Changes are merged against lastResponse
 * and fileData, and conflicts may be resolved in a dialog. The changes are then written from
 * fileData into the project. The merge results are returned, or an empty list when the map or any
 * snapshot is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Cloud;
using IXRARIX.BaseDesigner.Cloud.Merge;
using IXRARIX.Project;
using JsonDiffPatchDotNet;
using Newtonsoft.Json;
using LANVATIA.Cloud.CloudJson;
using LANVATIA.Cloud.CloudJson.Interface;
using LANVATIA.Cloud.CloudJson.v1_DesignAPI;
using LANVATIA.Projects;
using LANVATIA.Cloud.UI;
using DataIntegration = IXRARIX.BaseDesigner.Cloud.DataIntegration;

namespace LANVATIA.Cloud.CloudJson
{
    internal class SyncCloudToFile
    {
        internal static List<BaseMergeResult> Sync(LanvatiaApiWrapper wrapper, Dictionary<Guid, MetaData> metadata, SynchronizationMap map, ProjectInfo lastResponse,
            ProjectInfo fileData, ProjectInfo cloud, Project aProject, IProgress<ProgressData> progress, Version vcVersion, bool showConflictUI = true)
        {

            // Returned empty by each early exit below, so a missing map or snapshot leaves the
            // project untouched and reports no merge results.
            var returnArgs = new List<BaseMergeResult>();
            if (map == null)
            {
                return returnArgs;
            }
            if (lastResponse == null)
            {
                return returnArgs;
            }
            if (fileData == null)
            {
                return returnArgs;
            }
            if (cloud == null)
            {
                return returnArgs;
            }

            // Passed to the creation factory in the additions step to obtain hashes for the added
            // objects.
            var uploadProject = ProjectInfoFactory.CreateInfo(aProject, aProject.Properties.LANVATIAProjectGuid, aProject.LastSync.IncludedDesigns);

            var cloudDeleted = map.CloudDeleted();
            var cloudAdded = map.CloudAdded();
            // Connections in lastResponse but absent from cloud; ids of objects the map reports as
            // cloud-deleted are appended inside the branch.
            var deleteGuids = ProjectInfo.FindCloudDeletedConnections(lastResponse.Connections, cloud.Connections);



            if (cloudDeleted.Any() || deleteGuids.Count > 0)
            {
                deleteGuids.AddRange(cloudDeleted.Select(x => x.Id));
                progress.Report(new ProgressData(0.33, String.Format("Deleting {0} objects from file...", deleteGuids.Count()), "..."));
                DataIntegration.DeleteFromProject.RemoveFromProject(deleteGuids, aProject);
                
                if (deleteGuids.Count > 0)
                {
                    // Prunes deleted connections from the stored product-location records: e.g.
                    // location L holding connections A and B, with A deleted, ends up with only B.
                    // The hold dictionary keeps one instance per location Id, so removals for a
                    // repeated Id accumulate on the first instance seen, and only touched
                    // locations are regenerated into records.
                    Dictionary<ProductLocationCanonicalResponseDto, List<ConnectionCanonicalResponseDto>> productLookup =
                        Prepare.GetProductLocationAndConnectionDTOs(aProject.LastSync.Records);

                    Dictionary<Guid, ProductLocationCanonicalResponseDto> hold = new Dictionary<Guid, ProductLocationCanonicalResponseDto>();
                    foreach (var item in productLookup)
                    {
                        foreach (var connection in item.Value)
                        {
                            if (deleteGuids.Contains(connection.Id))
                            {
                                ProductLocationCanonicalResponseDto current = item.Key;
                                if (hold.ContainsKey(current.Id))
                                {
                                    current = hold[current.Id];
                                }
                                else
                                {
                                    hold[current.Id] = current;
                                }
                                current.Connections.Remove(connection);
                            }
                        }
                    }

                    CloudResponseV1 bag = new CloudResponseV1();
                    bag.AddProductLocationResponse(hold.Values.ToList());

                    var newRecords = bag.GenerateRecords();
                    aProject.LastSync.UpdateRecordStoreChanged(newRecords);
                }
                var conflictDelete = map.CloudDeleteLocalChangeConflicts();
                foreach (var item in conflictDelete)
                {
                }
            }

            // Runs after deletions and before additions so boundaries dropped in the cloud are
            // cleared before cloud data is added.
            RemoveRoomBoundaries(lastResponse, fileData, cloud, aProject);

            // Connections new in cloud relative to lastResponse, plus objects the map reports as
            // cloud-added.
            var cloudAddGuids = ProjectInfo.FindCloudAddedConnections(lastResponse.Connections, cloud.Connections);
            cloudAddGuids.AddRange(cloudAdded.Select(x => x.Id));
            if (cloudAddGuids.Any())
            {
                progress.Report(new ProgressData(0.33, String.Format("Adding {0} objects to file...", cloudAddGuids.Count()), "..."));
                DataIntegration.AddToProject.BuildProjectFromCloud(cloud.FilterResponse(cloudAddGuids), aProject);

                // Materialized once so the hashes assigned below land on the same objects handed
                // to UpdateRecordStoreAdded.
                var added = cloudAdded.ToArray();

                // Only added items with an entry in CreationHashes get a new hash; the rest keep
                // the hash they already had.
                CreationFactoryV1 creation = new CreationFactoryV1();
                ICreationContainer create = creation.CreateContainer(uploadProject, aProject.Properties.LANVATIASiteGuid, aProject.Properties.ProjectTempPath, false, vcVersion);
                foreach (var add in added)
                {
                    if (create.CreationHashes.ContainsKey(add.Id))
                    {
                        add.Hash = create.CreationHashes[add.Id];   // set the new hash from the creation factory
                    }
                }
                aProject.LastSync.UpdateRecordStoreAdded(added);   // sets the Hash in the local Records so future server requests for change don't get back added changes
            }


            // Changed ids come from both the map and the connection comparison; the cloud snapshot
            // is filtered to them and merged with lastResponse as base and fileData as local.
            var changedIds = map.CloudChanged().Select(x => x.Id).ToList();
            var cloudChangeGuids = ProjectInfo.FindCloudChangedConnections(lastResponse.Connections, cloud.Connections);
            changedIds.AddRange(cloudChangeGuids);
            var cloudChanged = cloud.FilterResponse(changedIds);

            progress.Report(new ProgressData(0.33, String.Format("Merging {0} objects from file...", changedIds.Count()), "..."));

            returnArgs = cloudChanged.MergeInfos(lastResponse, fileData);
            // Without conflicts, or with showConflictUI false, the merge results are returned with
            // any conflicts left unresolved.
            if (HasConflicts(returnArgs) && showConflictUI)
            {
                var originals = new Dictionary<Guid, object>();
                foreach (var item in returnArgs)
                {
                    if (item.HasConflict())
                    {
                        originals[item.Id] = aProject.GetEntity(item.Id);
                    }
                }


                using (ConflictList dialog =
                                       new ConflictList(returnArgs, fileData, cloud.DesignBackgrounds, metadata, wrapper, 
                                       aProject.Properties.LANVATIASiteGuid, aProject.settings))
                {
                    // Logs the summed conflict count before the modal dialog blocks until the user
                    // closes it.
                    aProject.UI.AddLogEntry("", "LANVATIASyncConflict", ConflictsCount(returnArgs).ToString());
                    dialog.ShowDialog();
                    // Resolutions are written into fileData because fileData, not cloud, is the
                    // source for the project update that follows.
                    foreach (var item in dialog.GetResolved())
                    {
                        fileData.ApplyConflictResolution(item);
                    }
                }
            }
            // Runs whether or not the dialog was shown, writing the merged (and possibly resolved)
            // local values for every changed id.
            DataIntegration.UpdateProject.ApplyChangesFromCloud(fileData.FilterResponse(changedIds), aProject);

            return returnArgs;
        }

        /// <summary>
        /// Stops at the first result with a non-empty Conflicts list; a null list or results with
        /// null Conflicts give false.
        /// </summary>
        private static bool HasConflicts(List<BaseMergeResult> mergeResults)
        {
            if (mergeResults != null)
            {
                foreach (var item in mergeResults)
                {
                    if (item.Conflicts != null && item.Conflicts.Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Sums conflicts across results: counts of 2, null and 3 give 5.
        /// </summary>
        private static int ConflictsCount(List<BaseMergeResult> mergeResults)
        {
            int total = 0;
            if (mergeResults != null)
            {
                foreach (var item in mergeResults)
                {
                    if (item.Conflicts != null && item.Conflicts.Count > 0)
                    {
                        total += item.Conflicts.Count;
                    }

                }
            }
            return total;
        }
        /// <summary>
        /// Removes boundaries that exist locally but are gone from the cloud, excluding ones the
        /// user added since the last sync (local entries absent from lastResponse).
        /// </summary>
        private static void RemoveRoomBoundaries(ProjectInfo lastResponse, ProjectInfo fileData, ProjectInfo cloud, Project aProject)
        {
            var pastRoomNameGuid = lastResponse.GetRoomNameGuidConcatenated();
            var localRoomNameGuid = fileData.GetRoomNameGuidConcatenated();
            var cloudRoomNameGuid = cloud.GetRoomNameGuidConcatenated();
            var localNew = localRoomNameGuid.Except(pastRoomNameGuid);
            var delete = localRoomNameGuid.Except(cloudRoomNameGuid).Except(localNew);

            if (delete.Any())
            {
                foreach (var item in delete)
                {
                    // Each entry is split at its last dot, so a room name containing dots stays
                    // whole: "Hall.A.<guid>" gives room "Hall.A"; entries whose suffix fails to
                    // parse as a Guid are skipped.
                    var lastDot = item.LastIndexOf(".");
                    var roomName = item.Substring(0, lastDot);
                    Guid guid;

                    if (Guid.TryParse(item.Substring(lastDot + 1, item.Length - (lastDot + 1)), out guid))
                    {
                        DataIntegration.DeleteFromProject.RemoveRoomBoundary(guid, roomName, aProject);
                    }
                }
            }
        }
    }
}
