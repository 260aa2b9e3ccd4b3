/*
 * Compares three snapshots of upload records by id: the last upload, the cloud and the local file.
 * From these it reports what was added, changed or deleted on each side, and where a deletion on
 * one side meets a change on the other. LastUpload comes from the constructor, while SetInCloud
 * and SetInFile supply the other two snapshots. Any query whose snapshots are missing returns an
 * empty array. Local changes are found by differing Hash and cloud changes by differing
 * VersionString. Product locations whose cloud response carries lifeCycle "MarkedForRemoval" count
 * as deleted in the cloud.
 */
using IXRARIX.Project;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Cloud
{
    // This class compares upload records and provides what has changed. A helper utility.
    public class SynchronizationMap
    {
        /// <summary>
        /// The baseline for every comparison; if it is null, each public query returns an empty
        /// array.
        /// </summary>
        private UploadRecord[] LastUpload;
        /// <summary>
        /// Cloud queries need InCloud and local queries need InFile; both stay null until their
        /// setters run.
        /// </summary>
        private UploadRecord[] InCloud;
        private UploadRecord[] InFile;

        public SynchronizationMap(UploadRecord[] lastUpload)
        {
            LastUpload = lastUpload;
        }

        public void SetInCloud(UploadRecord[] cloud)
        {
            InCloud = cloud;
        }

        public void SetInFile(UploadRecord[] cloud)
        {
            InFile = cloud;
        }

        /// <summary>
        /// Returns last-upload records whose ids are in neither the file nor the cloud's removal
        /// marks. With last {A,B,C}, file {A} and C marked in the cloud, only B is returned.
        /// </summary>
        public UploadRecord[] LocalDeleted()
        {
            if (LastUpload == null || InFile == null)
                return new UploadRecord[0];

            HashSet<Guid> inFileOrDeletedInCloud = GetMarkedForRemovalInCloud().ToHashSet();
            inFileOrDeletedInCloud.UnionWith(InFile.Select(x => x.Id));

            var lastFiltered = LastUpload.Select(x => x.Id);
            Guid[] notInFile = lastFiltered.Except(inFileOrDeletedInCloud).ToArray();

            return LastUpload.Where(x => notInFile.Contains(x.Id)).ToArray();
        }

        /// <summary>
        /// Pairs file and last-upload records by id and keeps pairs whose Hash differs, returning
        /// the last-upload side. Ids found on only one side are ignored.
        /// </summary>
        public UploadRecord[] LocalChanged()
        {
            if (LastUpload == null || InFile == null)
                return new UploadRecord[0];

            // pairs records with matching guids
            var localChanges = InFile.Join(LastUpload, file => file.Id, last => last.Id, (file, last) => new { file, last })
                    .Where(a => a.file.Hash != a.last.Hash)
                    .Select(a => a.last);
            return localChanges.ToArray();
        }
        
        public UploadRecord[] LocalAdded()
        {
            if (LastUpload == null || InFile == null)
                return new UploadRecord[0];

            var file = InFile.Select(x => x.Id);
            var last = LastUpload.Select(x => x.Id);

            // Ids in the file but absent from the last upload are new locally; the file's own
            // records are returned.
            Guid[] notInLast = file.Except(last).ToArray();
            UploadRecord[] localAdded = InFile.Where(x => notInLast.Contains(x.Id)).ToArray();

            foreach (var add in localAdded)
            {
                switch (add.EndPoint)
                {
                    case UploadRecord.Endpoints.product:
                        {
                            var productSchedule = IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule();
                            var product = productSchedule.Where(x => x.Guid == add.Id).FirstOrDefault();

                            break;
                        }
                }
            }

            return localAdded;
        }

        /// <summary>
        /// Returns cloud records whose ids are neither in the last upload nor marked for removal. A
        /// location added and then marked in the cloud since the last upload is therefore not
        /// reported.
        /// </summary>
        public UploadRecord[] CloudAdded()
        {
            if (LastUpload == null || InCloud == null)
                return new UploadRecord[0];

            HashSet<Guid> inLastOrDeletedInCloud = GetMarkedForRemovalInCloud().ToHashSet();
            inLastOrDeletedInCloud.UnionWith(LastUpload.Select(x => x.Id));

            var cloud = InCloud.Select(x => x.Id);

            var cloudAdded = cloud.Except(inLastOrDeletedInCloud);

            UploadRecord[] inCloudAdded = InCloud.Where(x => cloudAdded.Contains(x.Id)).ToArray();
            return inCloudAdded;
        }

        /// <summary>
        /// Uses VersionString instead of Hash and returns the cloud-side record of each pair.
        /// </summary>
        public UploadRecord[] CloudChanged()
        {
            if (LastUpload == null || InCloud == null)
                return new UploadRecord[0];

            // pairs records with matching guids
            var localChanges = InCloud.Join(LastUpload, cloud => cloud.Id, last => last.Id, (cloud, last) => new { cloud, last })
                        .Where(a => a.cloud.VersionString != a.last.VersionString)
                        .Select(a => a.cloud);
            return localChanges.ToArray();
        }

        public UploadRecord[] CloudDeleted()
        {
            if (LastUpload == null || InCloud == null)
                return new UploadRecord[0];

            var last = LastUpload.Select(x => x.Id);
            var cloud = InCloud.Select(x => x.Id);

            // Combines ids missing from the cloud with ids marked for removal there. Only records
            // from the last upload are returned, so a marked location that was never uploaded is
            // left out.
            HashSet<Guid> cloudRemoved = last.Except(cloud).ToHashSet();
            cloudRemoved.UnionWith(GetMarkedForRemovalInCloud());
            return LastUpload.Where(x => cloudRemoved.Contains(x.Id)).ToArray();
        }

        // DTO Kludge inspired hack
        private class FakeProductLocationDTO
        {
            /// <summary>
            /// Only lifeCycle is read from the response JSON; its other members are skipped.
            /// </summary>
            public string lifeCycle { get; set; }
        }

        /// <summary>
        /// Returns nothing when InCloud is not set.
        /// </summary>
        private Guid[] GetMarkedForRemovalInCloud()
        {
            if (InCloud == null)
                return new Guid[0];
            var jsonSettings = new JsonSerializerSettings() { MissingMemberHandling = MissingMemberHandling.Ignore };
            HashSet<Guid> markedForRemoval = new HashSet<Guid>();
            // Only product location records that have a response are parsed. An id is marked only
            // when lifeCycle is exactly "MarkedForRemoval"; a missing lifeCycle leaves it
            // unmarked.
            foreach (var cloud in InCloud.Where(r => r.EndPoint == UploadRecord.Endpoints.productLocation && r.ResponseDTO != null))
            {
                var location = JsonConvert.DeserializeObject<FakeProductLocationDTO>(cloud.ResponseDTO);
                if (location.lifeCycle == "MarkedForRemoval") markedForRemoval.Add(cloud.Id);
            }
            return markedForRemoval.ToArray();
        }

        /// <summary>
        /// Detects objects that have changed in the cloud and were deleted locally.
        /// </summary>
        /// <returns></returns>
        public UploadRecord[] LocalDeleteCloudChangeConflicts()
        {
            // LocalDeleted leaves out locations the cloud marked for removal, so those never
            // appear here. Each conflict is returned as its cloud record.
            var cloudChanged = CloudChanged();
            var deletedLocally = LocalDeleted();
            if (cloudChanged.Length < 1 || deletedLocally.Length < 1)
                return new UploadRecord[0];

            var conflicts = cloudChanged.Join(deletedLocally, cloud => cloud.Id, removed => removed.Id, (cloud, removed) => cloud);
            return conflicts.ToArray();
        }

        public UploadRecord[] CloudDeleteLocalChangeConflicts()
        {
            // Joins on id and, for ids also deleted or marked for removal in the cloud, returns
            // the record from LocalChanged, which is the last-upload version.
            var localChanged = LocalChanged();
            var deletedInCloud = CloudDeleted();
            if (localChanged.Length < 1 || deletedInCloud.Length < 1)
                return new UploadRecord[0];

            var conflicts = localChanged.Join(deletedInCloud, local => local.Id, removed => removed.Id, (local, removed) => local);
            return conflicts.ToArray();
        }
    }
}
