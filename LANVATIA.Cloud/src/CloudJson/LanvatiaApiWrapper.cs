/*
 * Wraps one HttpClient for a design cloud service. Each call builds a relative path and goes
 * through Send, or through a raw GET or PUT for files and images. A failing answer becomes an
 * ApiException whose type follows the Api group. Login has to run first, since it puts the bearer
 * token on the shared client that later requests use. Upload and sync build creation containers
 * from the project and send them record by record, collecting per-record failures in SyncErrors.
 * They then read the site back and store it, with the file's hashes, as the project's LastSync,
 * which the next UpdateProject compares against.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner.Cloud;
using LANVATIA.Cloud.CloudJson.DataContainers;
using LANVATIA.Cloud.CloudJson.Interface;
using LANVATIA.Cloud.CloudJson.v1_DesignAPI;
using LANVATIA.Org;
using LANVATIA.Projects;
using Newtonsoft.Json;
using Project = IXRARIX.Project.Project;

namespace LANVATIA.Cloud.CloudJson
{
    /// <summary>
    /// The design cloud client every cloud call goes through: sign-in, organizations and sites,
    /// site access codes, the project records of a site (upload, sync both ways), comments and
    /// device status. The address comes from the sign-in data of the selected environment.
    /// </summary>
    public class LanvatiaApiWrapper
    {
        /// <summary>
        /// Chooses which namespace's ApiException and ProblemDetails an error answer becomes; it
        /// does not change the address, as every request goes through the same client.
        /// </summary>
        internal enum Api { Cloud, Org, Projects }

        /// <summary>
        /// Path segments of record kinds, as in api/projects/{projectId}/drawings/{id}; drawings
        /// and risers also carry a file under the record's /file path.
        /// </summary>
        internal const string DrawingsKind = "drawings";
        internal const string RisersKind = "risers";
        internal const string ConnectionsKind = "connections";

        /// <summary>
        /// One client for the wrapper's lifetime; requests use paths relative to the environment's
        /// endpoint and give up after 100 seconds.
        /// </summary>
        private readonly HttpClient http;
        /// <summary>
        /// Bearer token from the last Login; it is also the client's default Authorization header,
        /// and ClearCredentials clears both together.
        /// </summary>
        private string token;
        /// <summary>
        /// Project that ClearDeviceStatus and ResetInstallationStatusToUnassigned write to; it
        /// stays Guid.Empty until SetLastProject is called.
        /// </summary>
        private Guid lastProjectId;
        /// <summary>
        /// Comments read or posted, per site key; emptied by ClearLastFileData.
        /// </summary>
        private readonly Dictionary<Guid, List<CommentCanonicalResponseDto>> comments = new Dictionary<Guid, List<CommentCanonicalResponseDto>>();
        /// <summary>
        /// Site users that were looked up, keyed by user id alone.
        /// </summary>
        private readonly Dictionary<Guid, SiteUserDto> users = new Dictionary<Guid, SiteUserDto>();
        /// <summary>
        /// Version reported by the last health check, or null after a failed one.
        /// </summary>
        private string serverVersion;

        public LanvatiaApiWrapper(PCAData settings)
        {
            Settings = settings;
            http = new HttpClient() { BaseAddress = settings.Endpoint, Timeout = TimeSpan.FromSeconds(100) };
        }

        public PCAData Settings { get; private set; }
        public LANVATIAEnvironment EnvironmentId { get { return Settings.EnvironmentId; } }
        public string CacheDirectory { get { return Settings.CacheDirectory; } }
        public bool LoggedIn { get; private set; }
        public bool LoggingIn { get; private set; }
        public string UserName { get; private set; }
        public string UserId { get; private set; }

        /// <summary>Per-record errors of the last upload or sync, by record id.</summary>
        public Dictionary<Guid, Exception> SyncErrors { get; } = new Dictionary<Guid, Exception>();
        /// <summary>Errors of the last upload or sync that belong to no single record.</summary>
        public List<Exception> BatchedErrors { get; } = new List<Exception>();

        /// <summary>Conflicts met by the last sync's merge.</summary>
        public int ConflictCount { get; private set; }

        /// <summary>The project as the cloud held it at the last sync (flags, installation states).</summary>
        internal CloudResponseV1 LastResponse { get; set; }

        #region Status and sign-in

        /// <summary>
        /// True when the exception, or one it wraps, is a cloud error answer with this status.
        /// </summary>
        public static bool IsStatusCodeError(int statusCode, Exception ex)
        {
            // Walks the InnerException chain, and an AggregateException is also searched through
            // each of its inner exceptions, so a status buried in an aggregate from awaited tasks
            // is still found.
            while (ex != null)
            {
                if (ex is ApiException api && api.StatusCode == statusCode)
                    return true;
                if (ex is AggregateException agg && agg.InnerExceptions.Any(x => IsStatusCodeError(statusCode, x)))
                    return true;
                ex = ex.InnerException;
            }
            return false;
        }

        public async Task<bool> CheckHealth()
        {
            try
            {
                // When the answer lacks a version entry, TryGetValue sets serverVersion to null; a
                // null answer leaves the previous version unchanged.
                var health = await Send<Dictionary<string, string>>(HttpMethod.Get, "api/health", null, Api.Cloud);
                health?.TryGetValue("version", out serverVersion);
                return true;
            }
            catch (Exception)
            {
                // Any failure, including a timeout or an error status, reports unhealthy and
                // forgets the version.
                serverVersion = null;
                return false;
            }
        }

        public string GetVersionSummary()
        {
            // serverVersion is filled only by CheckHealth, so before a successful check the
            // summary says unavailable.
            return "Environment: " + GetEnvironmentName() + Environment.NewLine + "Address: " + Settings.Endpoint + Environment.NewLine
                + "Service version: " + (serverVersion ?? "unavailable");
        }

        public string GetEnvironmentName()
        {
            return EnvironmentId.ToString();
        }

        public async Task<bool> Login(IntPtr owner)
        {
            LoggingIn = true;
            try
            {
                // The token is set as the default bearer header before api/me is called, since
                // that request already needs it.
                token = await Settings.AcquireTokenAsync(owner);
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                // The signed-in user's id and display name come from api/me; UserName is later
                // written into each stored sync.
                var me = await Send<SiteUserDto>(HttpMethod.Get, "api/me", null, Api.Cloud);
                UserId = me.Id.ToString();
                UserName = me.DisplayName;
                LoggedIn = true;
            }
            catch (Exception)
            {
                // A failed sign-in leaves LoggedIn false and passes the exception on to the
                // caller; LoggingIn is reset either way in finally.
                LoggedIn = false;
                throw;
            }
            finally
            {
                LoggingIn = false;
            }
            // Reaching this line means sign-in succeeded, so the result is true.
            return LoggedIn;
        }

        public void ClearCredentials()
        {
            // Clears the settings' stored credentials as well as the in-memory token and header,
            // so later requests go out without authorization until Login runs again.
            Settings.ClearCredentials();
            token = null;
            http.DefaultRequestHeaders.Authorization = null;
            LoggedIn = false;
            UserName = null;
            UserId = null;
        }

        #endregion

        #region Organizations, sites, access codes

        public Task<ICollection<OrganizationDisplayDto>> GetUserOrgs()
        {
            // Organization and site calls use the Org group, so their failures raise the Org
            // namespace's ApiException.
            return Send<ICollection<OrganizationDisplayDto>>(HttpMethod.Get, "api/orgs", null, Api.Org);
        }

        public Task<OrganizationDetailedHierarchyDto> GetOrgHierarchy(Guid orgKey)
        {
            return Send<OrganizationDetailedHierarchyDto>(HttpMethod.Get, $"api/orgs/{orgKey}/hierarchy", null, Api.Org);
        }

        public Task<ICollection<SiteDisplayDto>> GetUserSites()
        {
            return Send<ICollection<SiteDisplayDto>>(HttpMethod.Get, "api/sites", null, Api.Org);
        }

        public Task<SiteDetailedHierarchyDto> GetUserSubSites(Guid siteKey)
        {
            return Send<SiteDetailedHierarchyDto>(HttpMethod.Get, $"api/sites/{siteKey}/subsites", null, Api.Org);
        }

        public Task<SiteDisplayDto> GetSite(Guid siteKey)
        {
            return Send<SiteDisplayDto>(HttpMethod.Get, $"api/sites/{siteKey}", null, Api.Org);
        }

        public async Task<Guid> CreateSiteForUserInOrg(Guid orgKey, SiteCreateOrPatchDto site)
        {
            // The answer is the created site, and only its key is returned.
            return (await Send<SiteDisplayDto>(HttpMethod.Post, $"api/orgs/{orgKey}/sites", site, Api.Org)).Key;
        }

        public async Task<Guid> CreateSubSiteForUser(Guid parentSiteKey, SiteCreateOrPatchDto site)
        {
            return (await Send<SiteDisplayDto>(HttpMethod.Post, $"api/sites/{parentSiteKey}/subsites", site, Api.Org)).Key;
        }

        /// <summary>True when a project is already uploaded to the site.</summary>
        public async Task<bool> SiteHasProject(Guid siteKey)
        {
            try
            {
                // GetSiteProject throws with status 204 when the site has no project. Only that
                // case becomes false, and other errors reach the caller.
                return await GetSiteProject(siteKey) != null;
            }
            catch (Exception ex) when (IsStatusCodeError(204, ex))
            {
                return false;
            }
        }

        public async Task<bool> CreateAccessCode(Guid siteKey)
        {
            // True when the created code comes back in the body; an empty body gives false, and a
            // 204 answer throws from Send.
            return await Send<SiteAccessCodeBaseDto>(HttpMethod.Post, $"api/sites/{siteKey}/accesscodes", null, Api.Org) != null;
        }

        /// <summary>The site's access codes; a site without codes answers 204.</summary>
        public Task<ICollection<SiteAccessCodeBaseDto>> GetAccessTokens(Guid siteKey)
        {
            // Send raises that 204 as an exception with status 204, so callers can tell a site
            // without codes apart using IsStatusCodeError(204, ex).
            return Send<ICollection<SiteAccessCodeBaseDto>>(HttpMethod.Get, $"api/sites/{siteKey}/accesscodes", null, Api.Org);
        }

        public Task<SiteAccessCodeBaseDto> UpdateAccessTokenExipireDate(Guid codeKey, Guid siteKey, DateTime expires)
        {
            // The anonymous body carries only expirationDate; the serializer's NullValueHandling
            // keeps null properties out of request bodies.
            return Send<SiteAccessCodeBaseDto>(new HttpMethod("PATCH"), $"api/sites/{siteKey}/accesscodes/{codeKey}", new { expirationDate = expires }, Api.Org);
        }

        /// <summary>
        /// True for the Sync tab's "Grant Temporary Access (48 Hours)" item, which the tab shows for a
        /// Normal code (with the date that disables it); false for "Send Access Request", a Temp code.
        /// </summary>
        public Task<SiteAccessCodeBaseDto> UpdateAccessTokenKind(Guid codeKey, Guid siteKey, bool isTemp)
        {
            return Send<SiteAccessCodeBaseDto>(new HttpMethod("PATCH"), $"api/sites/{siteKey}/accesscodes/{codeKey}",
                new { accessType = isTemp ? AccessType.Normal : AccessType.Temp }, Api.Org);
        }

        #endregion

        #region Project upload and sync

        internal Task<ProjectCanonicalResponseDto> GetSiteProject(Guid siteKey)
        {
            // A site without a project answers 204, which Send raises as a 204 error;
            // SiteHasProject relies on that.
            return Send<ProjectCanonicalResponseDto>(HttpMethod.Get, $"api/sites/{siteKey}/project", null, Api.Projects);
        }

        internal async Task<List<T>> GetRecords<T>(Guid projectId, string kind)
        {
            // An empty answer body becomes an empty list rather than null, so callers can
            // enumerate the result directly.
            return await Send<List<T>>(HttpMethod.Get, $"api/projects/{projectId}/{kind}", null, Api.Projects) ?? new List<T>();
        }

        internal Task PutRecord(Guid projectId, string kind, Guid id, object record)
        {
            // Send<object> lets a 204 answer pass as success with no result.
            return Send<object>(HttpMethod.Put, $"api/projects/{projectId}/{kind}/{id}", record, Api.Projects);
        }

        internal async Task DeleteRecord(Guid projectId, string kind, Guid id)
        {
            try
            {
                // A 404 is swallowed, so deleting a record the cloud no longer has still counts as
                // done; other errors propagate.
                await Send<object>(HttpMethod.Delete, $"api/projects/{projectId}/{kind}/{id}", null, Api.Projects);
            }
            catch (Exception ex) when (IsStatusCodeError(404, ex))
            {
                // already gone from the cloud
            }
        }

        internal async Task<FileResponse> GetFile(Guid projectId, string kind, Guid id)
        {
            // A raw GET rather than Send, because the body is binary; a 404 means the record has
            // no file and yields null.
            var answer = await http.GetAsync($"api/projects/{projectId}/{kind}/{id}/file");
            if (answer.StatusCode == HttpStatusCode.NotFound)
                return null;
            await ThrowOnError(answer, Api.Projects);
            // The whole body is buffered into a MemoryStream, so the caller reads from memory
            // rather than from the response.
            return new FileResponse((int)answer.StatusCode, new MemoryStream(await answer.Content.ReadAsByteArrayAsync()));
        }

        internal async Task PutFile(Guid projectId, string kind, Guid id, byte[] data)
        {
            // Uploads the raw bytes; any non-success status throws through ThrowOnError.
            var answer = await http.PutAsync($"api/projects/{projectId}/{kind}/{id}/file", new ByteArrayContent(data));
            await ThrowOnError(answer, Api.Projects);
        }

        /// <summary>
        /// Uploads the project as the project of the site: every design (or the chosen ones), room,
        /// product, product location, connection, drawing, drawable and riser; the project then
        /// remembers the site and the records as its last sync.
        /// </summary>
        public async Task UploadNewProject(Guid siteKey, Project project, IProgress<ProgressData> progress, Version vcVersion, Guid[] includedDesigns = null)
        {
            // A fresh id for the cloud project; the same id becomes the ProjectInfo id, the PUT
            // path and the project's stored LANVATIAProjectGuid.
            Guid projectId = Guid.NewGuid();
            progress?.Report(new ProgressData("Preparing project", 0.05));
            var info = ProjectInfoFactory.CreateInfo(project, projectId, includedDesigns);
            // Progress runs 0.05 while preparing and 0.1 while creating, then 0.1 to 0.7 while
            // records upload, and 1 once the last sync is stored.
            var hashes = await UploadNewProject(siteKey, info, project.Properties.ProjectTempPath, progress, vcVersion);

            // The project's cloud ids are set only after the upload returns, so a throwing project
            // PUT leaves the file unlinked; record failures go to SyncErrors and do not stop this.
            project.Properties.LANVATIAProjectGuid = projectId;
            project.Properties.LANVATIASiteGuid = siteKey;
            // includedDesigns is saved in LastSync, which UpdateProject reads back to build the
            // same subset of designs at every later sync.
            await RecordSync(project, siteKey, projectId, hashes, includedDesigns, progress);
            progress?.Report(new ProgressData("Done", 1d));
        }

        /// <summary>
        /// Creates the project of the site from the project data (its id is the project id) and
        /// sends every record; returns the content hash of each record sent.
        /// </summary>
        internal async Task<Dictionary<Guid, string>> UploadNewProject(Guid siteKey, ProjectInfo info, string tempPath, IProgress<ProgressData> progress, Version vcVersion)
        {
            // Errors from an earlier upload or sync are cleared, so SyncErrors and BatchedErrors
            // describe this run only.
            SyncErrors.Clear();
            BatchedErrors.Clear();
            Guid projectId = info.Properties.Id;
            // The container turns the project data into creation DTOs and keeps a content hash per
            // record id in CreationHashes.
            var container = new CreationFactoryV1().CreateContainer(info, siteKey, tempPath, true, vcVersion);

            progress?.Report(new ProgressData("Creating project", 0.1));
            var projectDto = ResponseToCreation.Project(container.GetProject<ProjectCreationDto>(), projectId, null);
            // The project record is created before its records, whose paths all sit under this
            // project id; the site goes in as a query parameter.
            await Send<object>(HttpMethod.Put, $"api/projects/{projectId}?siteId={siteKey}", projectDto, Api.Projects);

            // Every hashed id is sent. With no cloud copy passed in, status flags and other
            // cloud-only fields start from empty DTOs.
            await UploadRecords(projectId, container, null, container.CreationHashes.Keys, progress);
            return container.CreationHashes;
        }

        /// <summary>
        /// Syncs an uploaded project with its site: cloud changes are merged into the project
        /// (download), then the project's own additions, changes and deletions are sent (upload).
        /// Conflicts are shown for choosing unless showConflictUI is off, in which case the file's
        /// side is kept. Returns false for a project that was never uploaded.
        /// </summary>
        public async Task<bool> UpdateProject(Project project, bool download, bool upload, IProgress<ProgressData> progress, Version vcVersion,
            bool background = false, bool showConflictUI = true)
        {
            // Without a stored last sync there is no project id to sync with, so nothing is read
            // or sent.
            if (project.LastSync == null || project.LastSync.ProjectId == Guid.Empty)
                return false;
            SyncErrors.Clear();
            BatchedErrors.Clear();
            Guid siteKey = project.LastSync.SiteId;
            Guid projectId = project.LastSync.ProjectId;
            Guid[] designs = project.LastSync.IncludedDesigns;

            // Reads the cloud's current state of the site before anything is changed.
            var cloud = await new Sync().GetCurrent(siteKey, this, progress);
            var fileRecords = Prepare.GetCurrentRecords(project, designs, vcVersion);
            // The map compares three states per record: the last sync's hashes, the cloud's
            // current records and the file's current records.
            var map = new SynchronizationMap(project.LastSync.Records);
            map.SetInCloud(cloud.GenerateRecords());
            map.SetInFile(fileRecords);
            // Local additions, changes and deletions are taken here, before the merge below edits
            // the project, so records changed only by the merge are not in the send list.
            var localChanged = map.LocalChanged().Select(x => x.Id).ToList();
            var localAdded = map.LocalAdded().Select(x => x.Id).ToList();
            var localDeleted = map.LocalDeleted();
            SyncChangeSummary changes = null;

            if (download)
            {
                // Rebuilds the project as it stood at the last sync from the stored records; this
                // is the common base for the three-way merge of last, file and cloud.
                var last = new CloudResponseV1();
                last.CreateResponseFromRecords(project.LastSync.Records);
                var lastInfo = last.CreateInfo();
                var cloudInfo = cloud.CreateInfo();
                changes = MergeSummary(map, lastInfo, cloud, cloudInfo);
                // Collects when and by whom each cloud design, room, product definition, location
                // and background was last changed, keyed by id, for the merge; entities without
                // metadata are left out.
                var metadata = new Dictionary<Guid, MetaData>();
                foreach (var entity in cloud.Designs.Concat(cloud.Rooms).Concat(cloud.ProductDefinitions).Concat(cloud.ProductLocations).Concat(cloud.Backgrounds))
                {
                    if (entity.MetaData != null)
                        metadata[entity.Id] = new MetaData() { LastUpdate = entity.MetaData.LastUpdate, LastUpdatedBy = entity.MetaData.LastUpdatedBy };
                }
                var fileInfo = ProjectInfoFactory.CreateInfo(project, projectId, designs);
                // Conflict choices are shown only when showConflictUI is on and the sync is not in
                // the background.
                var merged = SyncCloudToFile.Sync(this, metadata, map, lastInfo, fileInfo, cloudInfo, project, progress, vcVersion, showConflictUI && !background);
                // Adds up the conflicts of every merged part; a part with a null list counts as
                // zero.
                ConflictCount = merged.Sum(x => x.Conflicts == null ? 0 : x.Conflicts.Count);
            }

            // The project is read again after the merge, so the container and hashes include what
            // came down from the cloud.
            var info = ProjectInfoFactory.CreateInfo(project, projectId, designs);
            var container = new CreationFactoryV1().CreateContainer(info, siteKey, project.Properties.ProjectTempPath, true, vcVersion);
            // A copy, so the adjustments in the else branch do not alter the container's own
            // hashes.
            var hashes = new Dictionary<Guid, string>(container.CreationHashes);
            if (upload)
            {
                progress?.Report(new ProgressData("Uploading changes", 0.7));
                // Only ids the container still produces are sent; a local change whose record the
                // container no longer holds is skipped.
                var send = localAdded.Concat(localChanged).Where(x => container.CreationHashes.ContainsKey(x)).ToList();
                await UploadRecords(projectId, container, cloud, send, progress);
                foreach (var removed in localDeleted)
                {
                    // Deletions are routed by the endpoint the record was uploaded to; an endpoint
                    // with no kind is not deleted here.
                    string kind = KindOf(removed.EndPoint);
                    if (kind != null)
                        await DeleteRecord(projectId, kind, removed.Id);
                }
                // Connections are tracked apart from the upload endpoints: a connection id in the
                // last sync that the file no longer has is deleted. For example, if the last sync
                // had connections A and B and the file now has only A, B is deleted.
                var fileConnections = new HashSet<Guid>(container.GetConnections<ManyConnectionsCreationDto>().SelectMany(x => x.Value).Select(x => x.Id));
                foreach (var id in Prepare.GetConnectionIDsFromUploadRecords(project.LastSync.Records).Where(x => !fileConnections.Contains(x)))
                {
                    await DeleteRecord(projectId, ConnectionsKind, id);
                }
            }
            else
            {
                // Local changes not sent keep their last synced hash, so they still count as local
                // changes at the next sync.
                foreach (var record in project.LastSync.Records.Where(x => localChanged.Contains(x.Id)))
                    hashes[record.Id] = record.Hash;
                // Unsent additions are left out of the hashes, so they still count as local
                // additions next time instead of looking synced.
                foreach (var id in localAdded)
                    hashes.Remove(id);
            }
            // The stored last sync reads the cloud once more, so it reflects what the upload just
            // changed.
            await RecordSync(project, siteKey, projectId, hashes, designs, progress, changes);
            progress?.Report(new ProgressData("Done", 1d));
            return true;
        }

        /// <summary>
        /// What a merge brings into the file: the records the cloud added (also the added total),
        /// changed (to review) and removed (the removed total, with where they stood), the devices it
        /// moved, and the devices the cloud flags.
        /// </summary>
        private static SyncChangeSummary MergeSummary(SynchronizationMap map, ProjectInfo last, BaseCloudResponse cloud, ProjectInfo cloudInfo)
        {
            // Ids the map sees as added or changed in the cloud since the last sync.
            var added = map.CloudAdded().Select(x => x.Id).ToList();
            var changed = map.CloudChanged().Select(x => x.Id).ToList();
            var moved = new Dictionary<Guid, IXRARIX.BaseDesigner.Drawing.Vector3>();
            // A device counts as moved when it was changed in the cloud and its position differs
            // from the last sync, and the stored value is the offset: from (1, 2, 0) to (4, 2, 0)
            // records (3, 0, 0). Inserts missing from the last sync have no earlier position and
            // are not counted.
            foreach (var location in cloudInfo.DesignProductInserts.Where(x => changed.Contains(x.Id)))
            {
                var before = last.DesignProductInserts.FirstOrDefault(x => x.Id == location.Id);
                if (before != null && before.Position != location.Position)
                    moved[location.Id] = location.Position - before.Position;
            }
            // The cloud response's own added and review lists are joined with the map's ids
            // without duplicates; TotalAdded keeps only the map's additions.
            var summary = new SyncChangeSummary(added.Union(cloud.GetCloudAdded()).ToList(), cloud.GetFlaggedForRemoval(), changed.Union(cloud.GetCloudMarkedForReview()).ToList(),
                cloud.GetAssigned(), cloud.GetCloudGrouped(), cloud.GetCloudProgrammed(), cloud.GetSkipped(), moved) { TotalAdded = added };
            // For each record the cloud deleted, keeps where it stood at the last sync: a device's
            // position, a room's vertices, or an empty list when the id matches neither.
            foreach (var removed in map.CloudDeleted())
                summary.TotalRemoved[removed.Id] = last.DesignProductInserts.Where(x => x.Id == removed.Id).Select(x => x.Position)
                    .Concat(last.DesignRooms.Where(x => x.Id == removed.Id).SelectMany(x => x.Vertices)).ToList();
            return summary;
        }

        private static string KindOf(UploadRecord.Endpoints endpoint)
        {
            // Maps an upload endpoint to its path segment; any endpoint not listed gives null.
            switch (endpoint)
            {
                case UploadRecord.Endpoints.design: return "designs";
                case UploadRecord.Endpoints.product: return "productDefinitions";
                case UploadRecord.Endpoints.room: return "rooms";
                case UploadRecord.Endpoints.productLocation: return "productLocations";
                case UploadRecord.Endpoints.designDrawing: return DrawingsKind;
                case UploadRecord.Endpoints.drawables: return "drawables";
                case UploadRecord.Endpoints.riser: return RisersKind;
                default: return null;
            }
        }

        /// <summary>
        /// Sends the records of the container whose ids are listed, as canonical records; cloud
        /// keeps what the file does not carry (installation state, flags) from its own copy.
        /// </summary>
        private async Task UploadRecords(Guid projectId, ICreationContainer container, CloudResponseV1 cloud, IEnumerable<Guid> ids, IProgress<ProgressData> progress)
        {
            // A set, so connections can be added while walking and a duplicate id is sent once.
            var send = new HashSet<Guid>(ids);
            // total is at least 1, so nothing divides by zero when the list is empty. For example,
            // with 4 ids the progress after 2 calls is 0.1 + 0.6 * 2 / 4 = 0.4.
            int total = Math.Max(1, send.Count), done = 0;
            var timer = new UploadTime(total);

            // Sends one record when its id is listed, and the record is built through a delegate,
            // so records not listed are never converted. A failure is stored in SyncErrors under
            // the id, and the upload goes on with the next record.
            async Task Put(string kind, Guid id, Func<object> record)
            {
                if (!send.Contains(id))
                    return;
                var call = timer.CallStarted(kind);
                try
                {
                    await PutRecord(projectId, kind, id, record());
                }
                catch (Exception ex)
                {
                    SyncErrors[id] = ex;
                }
                timer.CallEnded(call);
                done++;
                progress?.Report(new ProgressData(0.1 + 0.6 * done / total, "Uploading " + kind, timer.EstimatedCompletionTimeString()));
            }

            // The cloud's own copy of an entity by id, or null when there is no cloud response, no
            // such id, or an entity of another type.
            T Previous<T>(IEnumerable<BaseCloudEntity> list, Guid id) where T : class
            {
                return list?.FirstOrDefault(x => x.Id == id)?.Entity as T;
            }

            // Designs and rooms keep the metadata of their cloud copy, while product definitions
            // start from the whole cloud copy or from an empty one.
            foreach (var d in container.GetDesigns<ManyDesignsCreationDto>())
                await Put("designs", d.Id.Value, () => ResponseToCreation.Design(d.Design, d.Id.Value, Previous<DesignCanonicalResponseDto>(cloud?.Designs, d.Id.Value)?.MetaData));
            foreach (var p in container.GetProductDefintions<ManyProductDefinitionsCreationDto>())
                await Put("productDefinitions", p.Id.Value, () => ResponseToCreation.ProductDefinition(p.ProductDefinition, p.Id.Value,
                    Previous<ProductDefinitionCanonicalResponseDto>(cloud?.ProductDefinitions, p.Id.Value) ?? new ProductDefinitionCanonicalResponseDto()));
            foreach (var r in container.GetRooms<ManyRoomsCreationDto>())
                await Put("rooms", r.Id.Value, () => ResponseToCreation.Room(r.Room, r.Id.Value, Previous<RoomCanonicalResponseDto>(cloud?.Rooms, r.Id.Value)?.MetaData));
            var connections = container.GetConnections<ManyConnectionsCreationDto>();
            foreach (var l in container.GetProductLocations<ManyProductLocationsCreationDto>())
            {
                // A location new to the cloud starts from an empty copy with an empty connection
                // list.
                var previous = Previous<ProductLocationCanonicalResponseDto>(cloud?.ProductLocations, l.Id.Value)
                    ?? new ProductLocationCanonicalResponseDto() { Connections = new List<ConnectionCanonicalResponseDto>() };
                await Put("productLocations", l.Id.Value, () =>
                {
                    var record = ResponseToCreation.ProductLocation(l.ProductLocation, l.Id.Value, previous);
                    // Status flags and life cycle are taken from the cloud copy, so sending a
                    // location keeps what the cloud set for that device.
                    record.StatusFlags = previous.StatusFlags;
                    record.LifeCycle = previous.LifeCycle;
                    return record;
                });
                List<ManyConnectionsCreationDto> outgoing;
                // Connections are sent only together with the location they start from. Each id is
                // first added to send, or Put would skip it, and these calls also advance the
                // progress count.
                if (send.Contains(l.Id.Value) && connections.TryGetValue(l.Id.Value, out outgoing))
                {
                    foreach (var c in outgoing)
                    {
                        send.Add(c.Id);
                        await Put(ConnectionsKind, c.Id, () => new ConnectionCanonicalResponseDto()
                        {
                            Id = c.Id,
                            FromProductLocationId = l.Id.Value,
                            ToProductLocationId = c.Connection.ToProductLocationId,
                            ProductDefinitionId = c.Connection.ProductDefinitionId,
                            FromPort = c.Connection.FromPort,
                            ToPort = c.Connection.ToPort,
                            WireKind = c.Connection.WireKind,
                            SingleOrJumpFrom = c.Connection.SingleOrJumpFrom,
                            JumpTo = c.Connection.JumpTo,
                        });
                    }
                }
            }
            // Drawables are built without a cloud copy.
            foreach (var d in container.GetDrawables<ManyDesignDrawablesCreationDto>())
                await Put("drawables", d.Id.Value, () => ResponseToCreation.Drawable(d.DesignDrawable, d.Id.Value, null));
            // Only backgrounds that carry file data are sent.
            foreach (var b in container.GetBackgrounds<DesignBackgroundCreationDTO>().Where(x => x.Parameter?.Data != null))
            {
                var previous = Previous<DesignDrawingCanonicalResponseDto>(cloud?.Backgrounds, b.Id) ?? new DesignDrawingCanonicalResponseDto();
                // The blob description, the file extension plus a hash of the bytes, is set on the
                // cloud copy before the record is built from it.
                previous.BlobData = new BlobDataResponseDto() { Extension = Path.GetExtension(b.Parameter.FileName), ShA256Hash = Sha256(b.Parameter.Data) };
                await Put(DrawingsKind, b.Id, () => ResponseToCreation.CreateResponseDTODrawing(b, b.DesignId, previous));
                // The file follows its record, and only when that record was listed and its PUT
                // did not fail.
                if (send.Contains(b.Id) && !SyncErrors.ContainsKey(b.Id))
                    await PutFile(projectId, DrawingsKind, b.Id, b.Parameter.Data);
            }
            foreach (var riser in container.GetRisers<RiserCreationDTO>())
            {
                // A riser record carries its name and its linked rooms and locations as id-only
                // references; a null list stays null and is left out of the JSON.
                await Put(RisersKind, riser.Id, () => new RiserCanonicalResponseDto()
                {
                    Id = riser.Id,
                    Info = new RiserInfoResponseDto()
                    {
                        DisplayName = riser.Name,
                        AssociatedRooms = riser.AssociatedRooms?.Select(x => new EntityVersionDto() { Id = x }).ToList(),
                        AssociatedProductLocations = riser.AssociatedProductLocations?.Select(x => new EntityVersionDto() { Id = x }).ToList(),
                    }
                });
                // As with drawings, the riser file is uploaded only when the record was listed,
                // has data and was put without error.
                if (send.Contains(riser.Id) && riser.Parameter?.Data != null && !SyncErrors.ContainsKey(riser.Id))
                    await PutFile(projectId, RisersKind, riser.Id, riser.Parameter.Data);
            }
        }

        private static string Sha256(byte[] data)
        {
            // Lowercase hex of the SHA-256 digest: BitConverter's dash-separated byte pairs with
            // the dashes removed, 64 characters in all.
            using (var sha = System.Security.Cryptography.SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(data)).Replace("-", string.Empty).ToLowerInvariant();
        }

        /// <summary>Reads the site back and keeps its records, with the file's hashes, as the project's last sync.</summary>
        private async Task RecordSync(Project project, Guid siteKey, Guid projectId, Dictionary<Guid, string> hashes, Guid[] includedDesigns, IProgress<ProgressData> progress, SyncChangeSummary changes = null)
        {
            // The site is read after this sync's changes, so the stored records are the cloud's
            // current state.
            var current = await new Sync().GetCurrent(siteKey, this, progress);
            // The file's hashes replace the cloud ones, so the next sync sees a record as locally
            // changed only when the file's hash differs from the one stored here.
            current.CreationHashes = hashes;
            var previous = project.LastSync;
            // DateTime.Now is local time; a missing user name is stored as an empty string.
            var sync = new SyncInfo(UserName ?? string.Empty, DateTime.Now, project.Properties.Title, EnvironmentId, siteKey, projectId, current.GenerateRecords(), includedDesigns);
            if (previous != null)
            {
                // The access token and its id carry over from the previous sync; a first upload
                // has none.
                sync.AccessToken = previous.AccessToken;
                sync.AccessTokenId = previous.AccessTokenId;
            }
            // A sync that merged records what it brought in; one that did not keeps the last such record.
            sync.ChangeSummary = changes ?? previous?.ChangeSummary;
            project.LastSync = sync;
        }

        #endregion

        #region Device state

        private ProductLocationCanonicalResponseDto LastLocation(Guid id)
        {
            // Looked up in the last cloud response; null when there is no response or it has no
            // such location.
            return LastResponse?.GetProductLocations().FirstOrDefault(x => x.Id == id);
        }

        public ProductLocationStatusFlagSerialization GetCurrentFlag(Guid id)
        {
            var flags = LastLocation(id)?.StatusFlags;
            // Only the first flag is reported; a missing or empty list means Unflagged.
            return flags != null && flags.Any() ? flags.First().Flag : ProductLocationStatusFlagSerialization.Unflagged;
        }

        /// <summary>
        /// These pass through to the last response and return null while LastResponse is unset.
        /// </summary>
        public List<Guid> GetFlaggedForRemoval() { return LastResponse?.GetFlaggedForRemoval(); }
        public List<Guid> GetCloudAdded() { return LastResponse?.GetCloudAdded(); }
        public List<Guid> GetCloudMarkedForReview() { return LastResponse?.GetCloudMarkedForReview(); }
        public List<Guid> GetAssigned() { return LastResponse?.GetAssigned(); }
        public List<Guid> GetUnassigned() { return LastResponse?.GetUnassigned(); }
        /// <summary>
        /// -1 stands for no last response; other values come from the response itself.
        /// </summary>
        public int GetInstalledStatus(Guid id) { return LastResponse == null ? -1 : LastResponse.GetInstalledStatus(id); }

        public bool IdExistAsProductOrRoomInLastResponse(Guid id)
        {
            return LastResponse != null && (LastResponse.ProductLocations.Any(x => x.Id == id) || LastResponse.Rooms.Any(x => x.Id == id));
        }

        /// <summary>Clears the flags of a device, as resolved by the given comment.</summary>
        public async Task ClearDeviceStatus(Guid id, Guid? commentId)
        {
            // Edits the cached cloud copy in place and sends it whole to the project set by
            // SetLastProject; an id missing from the last response does nothing.
            var location = LastLocation(id);
            if (location == null)
                return;
            location.StatusFlags = new List<ProductLocationStatusFlagDto>();
            await PutRecord(lastProjectId, "productLocations", id, location);
        }

        public async Task ResetInstallationStatusToUnassigned(Guid id)
        {
            var location = LastLocation(id);
            if (location == null)
                return;
            // Only the installation case is replaced; the other fields of the cached copy are sent
            // as they are.
            location.Installation = new ProductLocationInstallationDto() { Case = ProductLocationInstallationStatusSerialization.Unassigned };
            await PutRecord(lastProjectId, "productLocations", id, location);
        }

        /// <summary>Forgets what the last opened or synced project read from the cloud.</summary>
        public void ClearLastFileData()
        {
            // Also resets the conflict count and the comment and user caches, so nothing read for
            // one project shows up for the next.
            LastResponse = null;
            ConflictCount = 0;
            comments.Clear();
            users.Clear();
        }

        internal void SetLastProject(Guid projectId)
        {
            lastProjectId = projectId;
        }

        #endregion

        #region Comments and users

        /// <summary>True once the comments of a site have been read.</summary>
        public bool HasComments()
        {
            // True when any site's comments are cached, including a site loaded with no comments,
            // because its empty list still counts as an entry.
            return comments.Count > 0;
        }

        internal async Task LoadComments(Guid siteKey)
        {
            // Replaces the site's cached comments with the cloud's list; an empty body caches an
            // empty list, while a 204 answer throws.
            comments[siteKey] = await Send<List<CommentCanonicalResponseDto>>(HttpMethod.Get, $"api/sites/{siteKey}/comments", null, Api.Cloud)
                ?? new List<CommentCanonicalResponseDto>();
        }

        public IEnumerable<CommentCanonicalResponseDto> GetCachedSiteComments(Guid siteKey)
        {
            List<CommentCanonicalResponseDto> list;
            // Returns a copy, so callers can change the result without touching the cache; a site
            // never loaded gives an empty list.
            return comments.TryGetValue(siteKey, out list) ? list.ToList() : new List<CommentCanonicalResponseDto>();
        }

        public IEnumerable<CommentCanonicalResponseDto> GetCachedEntityRelatedComments(Guid siteKey, IEnumerable<Guid> entityIds)
        {
            // Keeps the cached comments attached to any of the given entity ids.
            return GetCachedSiteComments(siteKey).Where(x => entityIds.Contains(x.AssociatedEntityId)).ToList();
        }

        public async Task<CommentCanonicalResponseDto> PostComment(Guid entityId, Guid projectId, Guid siteKey, string text, bool isProductLocation)
        {
            // The entity type follows the flag, ProductLocation or Room. The created comment is
            // added to the site's cache, and a new list is created when the site was never loaded.
            var comment = await Send<CommentCanonicalResponseDto>(HttpMethod.Post, $"api/sites/{siteKey}/comments", new
            {
                projectId,
                associatedEntityId = entityId,
                associatedEntityType = isProductLocation ? CommentAssociatedEntityType.ProductLocation : CommentAssociatedEntityType.Room,
                text,
            }, Api.Cloud);
            if (!comments.ContainsKey(siteKey))
                comments[siteKey] = new List<CommentCanonicalResponseDto>();
            comments[siteKey].Add(comment);
            return comment;
        }

        public async Task EditComment(CommentCanonicalResponseDto comment, string text)
        {
            var changed = await Send<CommentCanonicalResponseDto>(HttpMethod.Put, $"api/comments/{comment.Id}", new { text }, Api.Cloud);
            // Updates the given object in place with the cloud's text and metadata, so a cached
            // list holding that same object shows the edit.
            comment.Text = changed.Text;
            comment.Metadata = changed.Metadata;
        }

        public async Task DeleteComment(Guid commentId)
        {
            await Send<object>(HttpMethod.Delete, $"api/comments/{commentId}", null, Api.Cloud);
            // The comment is removed from every cached site's list, since only its id is known.
            foreach (var list in comments.Values)
                list.RemoveAll(x => x.Id == commentId);
        }

        public async Task<Image> GetCommentImage(Guid commentId)
        {
            var answer = await http.GetAsync($"api/comments/{commentId}/image");
            // No image, a 404 or 204 answer, gives null; other errors throw.
            if (answer.StatusCode == HttpStatusCode.NotFound || answer.StatusCode == HttpStatusCode.NoContent)
                return null;
            await ThrowOnError(answer, Api.Cloud);
            // The stream is left open because an Image built from a stream reads from it for its
            // lifetime.
            return Image.FromStream(new MemoryStream(await answer.Content.ReadAsByteArrayAsync()));
        }

        public async Task<SiteUserDto> GetSiteUserDisplayName(Guid siteKey, Guid userId)
        {
            var user = await Send<SiteUserDto>(HttpMethod.Get, $"api/sites/{siteKey}/users/{userId}", null, Api.Cloud);
            // Only found users are cached, keyed by user id.
            if (user != null)
                users[userId] = user;
            return user;
        }

        public SiteUserDto GetCachedSiteUserDisplayName(Guid siteKey, Guid userId)
        {
            SiteUserDto user;
            // Reads the cache only, so the result is null until GetSiteUserDisplayName has fetched
            // this user.
            return users.TryGetValue(userId, out user) ? user : null;
        }

        #endregion

        #region HTTP

        /// <summary>
        /// Extra JSON fields in answers are ignored, and null properties are left out of request
        /// bodies, which keeps PATCH bodies to the fields that are set.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings()
        {
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = new RequiredDefaultContractResolver(),
        };

        /// <summary>
        /// Sends one request with a JSON body and reads the JSON answer. A 204 answer where a body
        /// is expected, and every error answer, throw the API's exception with its status.
        /// </summary>
        internal async Task<T> Send<T>(HttpMethod method, string path, object body, Api api)
        {
            // Paths are relative and resolve against the client's base address.
            var request = new HttpRequestMessage(method, path);
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body, JsonSettings), Encoding.UTF8, "application/json");
            var answer = await http.SendAsync(request);
            // Error statuses throw before the 204 check, so the lines below see only success
            // answers.
            await ThrowOnError(answer, api);
            if (answer.StatusCode == HttpStatusCode.NoContent)
            {
                // For callers expecting no result (Send<object>) a 204 is success; for any other
                // type it throws with status 204, so callers can test for that case.
                if (typeof(T) == typeof(object))
                    return default(T);
                throw Error(api, 204, "No content", null);
            }
            string text = await answer.Content.ReadAsStringAsync();
            // An empty body gives default(T), which is null for reference types.
            return string.IsNullOrEmpty(text) ? default(T) : JsonConvert.DeserializeObject<T>(text, JsonSettings);
        }

        private static async Task ThrowOnError(HttpResponseMessage answer, Api api)
        {
            if (answer.IsSuccessStatusCode)
                return;
            // The error body, when there is one, is kept in the exception for callers.
            string text = answer.Content == null ? null : await answer.Content.ReadAsStringAsync();
            throw Error(api, (int)answer.StatusCode, answer.ReasonPhrase, text);
        }

        private static Exception Error(Api api, int status, string reason, string response)
        {
            // The message holds the status and reason; the exception type follows the Api group,
            // each group with its own ProblemDetails.
            string message = "The HTTP status code of the response was not expected (" + status + "): " + reason;
            switch (api)
            {
                case Api.Org:
                    return new Org.ApiException<Org.ProblemDetails>(message, status, response, Problem<Org.ProblemDetails>(response));
                case Api.Projects:
                    return new Projects.ApiException<Projects.ProblemDetails>(message, status, response, Problem<Projects.ProblemDetails>(response));
                default:
                    return new ApiException<ProblemDetails>(message, status, response, Problem<ProblemDetails>(response));
            }
        }

        private static T Problem<T>(string response) where T : class
        {
            try
            {
                // Parses the error body as problem details; an empty or non-JSON body gives null
                // rather than a second exception.
                return string.IsNullOrEmpty(response) ? null : JsonConvert.DeserializeObject<T>(response);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        #endregion
    }

    /// <summary>A user of a site as the cloud shows them.</summary>
    public class SiteUserDto
    {
        public Guid Id { get; set; }
        public string DisplayName { get; set; }
    }
}
