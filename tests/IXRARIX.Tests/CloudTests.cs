/*
 * Runs the design-cloud client against a cloud server hosted in this process. Each test instance
 * starts its own server on a free loopback port, puts its address in the process environment and
 * gets a fresh temp folder for token caches, project files and logs; Dispose removes both. Tests
 * build a project in one of two ways: the way the program opens one, through the shared Project
 * singleton, or as a plain ProjectInfo record. They upload it, change records on the cloud side
 * with PutRecord, then sync, merge or download and compare. The sync tab and comment list tests
 * build their controls on the window thread and reach private fields and methods by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Cloud;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using LANVATIA.Cloud;
using LANVATIA.Cloud.CloudJson;
using LANVATIA.Cloud.CloudJson.v1_DesignAPI;
using LANVATIA.Org;
using LANVATIA.Projects;
using Xunit;
using Vector3 = IXRARIX.BaseDesigner.Drawing.Vector3;

namespace IXRARIX.Tests
{
    using Project = IXRARIX.Project.Project;

    /// <summary>
    /// The design cloud operations against the cloud server replacement (stubs/CloudServer), run in
    /// this process on a free port of 127.0.0.1.
    /// </summary>
    [Collection("Project singleton")]
    public class CloudTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own server and cache
        /// folder.
        /// </summary>
        private readonly CloudServer.DesignCloudServer server;
        /// <summary>
        /// A Guid in the name keeps parallel or repeated runs apart; Dispose deletes the folder
        /// with everything in it.
        /// </summary>
        private readonly string cacheDir = Path.Combine(Path.GetTempPath(), "cloudtests-" + Guid.NewGuid().ToString("N"));

        public CloudTests()
        {
            // Binding port 0 lets the system pick an unused port; the listener only serves to
            // learn that number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            // Stopping the probe frees the port so the server can listen on it next.
            probe.Stop();
            server = new CloudServer.DesignCloudServer(port);
            server.Start();
            // Environment variables are process-wide; this one is set before any test body creates
            // a client for the Local environment.
            Environment.SetEnvironmentVariable("LANVATIA_CLOUD_URL_LOCAL", server.Address);
            Directory.CreateDirectory(cacheDir);
        }

        /// <summary>
        /// The server is disposed first, then the folder, recursively, including token cache files
        /// written during the test.
        /// </summary>
        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(cacheDir, true);
        }

        /// <summary>
        /// Each call builds a separate client with its own login. Tests use a second one to read
        /// the site the way another session would. The health check and login are asserted, so a
        /// server that did not start fails here rather than later.
        /// </summary>
        private async Task<LanvatiaApiWrapper> SignedInClient()
        {
            var client = new LanvatiaApiWrapper(await MSALPublicClientApplication.CreateClientForEnvironment(LANVATIAEnvironment.Local, cacheDir));
            Assert.True(await client.CheckHealth());
            Assert.True(await client.Login(IntPtr.Zero));
            return client;
        }

        /// <summary>
        /// The ids are new on every call, so two calls share no record unless ids are copied
        /// across, as the merge test does. The result is one design holding a 10 by 8 room and one
        /// insert at (2, 3) of a single sensor definition.
        /// </summary>
        private static ProjectInfo SmallProject()
        {
            var designId = Guid.NewGuid();
            var info = new ProjectInfo();
            info.Properties = new ProjectPropertyInfo()
            {
                Id = Guid.NewGuid(), Title = "Cloud test", ProjectNumber = "42", Location = "Springfield", PreparedFor = "Tests",
                Agency = "Agency", CreatedBy = "me", CeilingHeight = 9, ImperialUnits = true, Summary = "summary",
            };
            info.Designs.Add(new DesignInfo() { Id = designId, Name = "Level 1", SymbolScale = 1 });
            info.DesignRooms.Add(new RoomInfo()
            {
                Id = Guid.NewGuid(), DesignId = designId, Name = "Office", Height = 9,
                Vertices = new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 8, 0), new Vector3(0, 8, 0) },
            });
            var sensor = new ProductDefinitionInfo()
            {
                Id = Guid.NewGuid(), Label = "S1", Catalog = "CAT-S1", Brand = "Brand", Category = "Sensor", Description = "ceiling sensor",
                Type = Product.ObjectType.Control, Symbol = new Entity[0],
            };
            info.ProductDefinitions.Add(sensor);
            info.DesignProductInserts.Add(new ProductLocationInfo()
            {
                Id = Guid.NewGuid(), DesignId = designId, Definition = sensor.Id, Position = new Vector3(2, 3, 0),
                Tag = "T1", SwitchZone = "A", VCUniqueID = 7,
            });
            return info;
        }

        /// <summary>
        /// Uses the first organisation the user belongs to, so a user with none makes First throw.
        /// The new site's id is returned.
        /// </summary>
        private static async Task<Guid> NewSite(LanvatiaApiWrapper client)
        {
            var org = (await client.GetUserOrgs()).First();
            return await client.CreateSiteForUserInOrg(org.Key, new SiteCreateOrPatchDto() { Name = "Test site", City = "Springfield" });
        }

        // A project as the program opens one (as CoreModelTests does), with one drawing holding a room
        // and a product; riser page limits as the settings give them.
        private Project OpenedProject()
        {
            // CreateProject resets the singleton that every test in the collection shares. The
            // paths below are then set inside this test's folder, before any Open call.
            Project.Instance.CreateProject();
            Project p = Project.Instance;
            p.Properties.CommonApplicationPath = cacheDir;
            p.Properties.CommonProductsPath = cacheDir + Path.DirectorySeparatorChar;
            string folder = Path.Combine(cacheDir, "project") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            p.OpenProject(folder, false, null);
            p.OpenSOOManager(folder);
            p.OpenGlobalLayers(folder);
            p.OpenCorrectionsManager(folder);
            p.Properties.Title = "Cloud test";
            // The riser page limits are set explicitly so that uploading a project with the riser
            // settings does not depend on defaults.
            p.Properties.RiserMaxCols = 10; p.Properties.RiserMaxRows = 10; p.Properties.RiserMaxNetRows = 10;
            var layout = new IXRARIX.BaseDesigner.Project.BaseDesignerData(2, Guid.NewGuid(), "Level 1", false, IXRARIX.BaseDesigner.Project.BaseDesignerData.Kind.Layout);
            p.RegisterNewDesignerData(p.AddDesign("Level 1", "", 1), layout, false);
            // Same 10 by 8 outline as SmallProject's room, so both kinds of project describe the
            // same drawing.
            layout.EntMgr.CreateRoom(new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 8, 0), new Vector3(0, 8, 0) }, "Office");
            layout.EntMgr.AddProductLocation(new Vector3(2, 3, 0), p.ProductSchedule.AddNewCustomLuminaire());
            return p;
        }

        [Fact]
        public async Task UploadedProjectDownloadsEqual()
        {
            var client = await SignedInClient();
            var site = await NewSite(client);
            var project = OpenedProject();
            // The upload records the site and new project id in project.LastSync, which the later
            // calls read.
            await client.UploadNewProject(site, project, new Progress<ProgressData>(), new Version(1, 0));
            Assert.Empty(client.SyncErrors);
            Assert.Equal(site, project.LastSync.SiteId);
            Assert.True(await client.SiteHasProject(site));
            // Nothing changed on either side: the sync finds nothing to merge or send.
            Assert.True(await client.UpdateProject(project, true, true, new Progress<ProgressData>(), new Version(1, 0), false, false));
            Assert.Equal(0, client.ConflictCount);

            // The local project is turned into the same record form that the download gives, keyed
            // by the project id the upload assigned.
            var uploaded = ProjectInfoFactory.CreateInfo(project, project.LastSync.ProjectId);
            // A second signed-in client reads what the server holds, so nothing comes from the
            // first client's state.
            var downloaded = (await new Sync().GetCurrent(site, await SignedInClient(), null)).CreateInfo();

            Assert.Equal(project.LastSync.ProjectId, downloaded.Properties.Id);
            Assert.Equal("Cloud test", downloaded.Properties.Title);
            Assert.Equal("Level 1", Assert.Single(downloaded.Designs).Name);
            var room = Assert.Single(downloaded.DesignRooms);
            Assert.Equal("Office", room.Name);
            // Only X and Y of the vertices are compared, in order.
            Assert.Equal(uploaded.DesignRooms[0].Vertices.Select(v => (v.X, v.Y)), room.Vertices.Select(v => (v.X, v.Y)));
            var sent = Assert.Single(uploaded.DesignProductInserts);
            var location = Assert.Single(downloaded.DesignProductInserts);
            // The insert keeps its id, its definition and its planar position across the round
            // trip.
            Assert.Equal((sent.Id, sent.Definition, sent.Position.X, sent.Position.Y), (location.Id, location.Definition, location.Position.X, location.Position.Y));
            var definition = downloaded.ProductDefinitions.Single(x => x.Id == location.Definition);
            Assert.Equal(uploaded.ProductDefinitions.Single(x => x.Id == sent.Definition).Label, definition.Label);
        }

        [Fact]
        public async Task CloudChangesSyncedAreNamedInTheChangeSummary()
        {
            var client = await SignedInClient();
            var site = await NewSite(client);
            var project = OpenedProject();
            await client.UploadNewProject(site, project, new Progress<ProgressData>(), new Version(1, 0));

            // Elsewhere the room is renamed and the device moved 4 along X.
            var cloudSide = await new Sync().GetCurrent(site, await SignedInClient(), null);
            var room = cloudSide.GetRooms()[0];
            room.Info.Name = "Office (site)";
            await client.PutRecord(project.LastSync.ProjectId, "rooms", room.Id, room);
            var device = cloudSide.GetProductLocations()[0];
            // The device is moved by 4 on X, so the sync should report a move of exactly 4.
            device.Location.X += 4;
            await client.PutRecord(project.LastSync.ProjectId, "productLocations", device.Id, device);
            Assert.True(await client.UpdateProject(project, true, true, new Progress<ProgressData>(), new Version(1, 0), false, false));

            var changes = project.LastSync.ChangeSummary;
            Assert.True(changes.HasChanges());
            // Both edited records are flagged for review; ordering by id makes the comparison
            // independent of the order they are listed in.
            Assert.Equal(new[] { room.Id, device.Id }.OrderBy(x => x), changes.FlaggedReview.OrderBy(x => x));
            // The last argument is the decimal precision, so 4 is matched to 6 places.
            Assert.Equal(4, changes.CloudMovedProductLocations[device.Id].X, 6);
            // Only existing records were edited, so nothing may count as added.
            Assert.Empty(changes.FlaggedAsAdded);
        }

        // Cloud data added to a project that already holds its room adds only what is missing.
        [Fact]
        public void CloudDataAddedTwiceToAProjectAddsItsRoomOnce()
        {
            var project = OpenedProject();
            // Without the designer id manager set up, adding cloud designs to the opened project
            // has no ids to hand out.
            project.InitializeDesignerIDMgr();   // as opening a project file does
            var info = SmallProject();
            IXRARIX.BaseDesigner.Cloud.DataIntegration.AddToProject.BuildProjectFromCloud(info, project);
            // The same records are applied a second time. The room already exists then, so only
            // missing items may be added.
            IXRARIX.BaseDesigner.Cloud.DataIntegration.AddToProject.BuildProjectFromCloud(info, project);

            // The design is looked up by the Guid from the records, which is the one the first
            // build created.
            var design = project.GetLayoutDesignerData().Single(d => d.Guid == info.Designs[0].Id);
            Assert.Single(design.EntMgr.GetAllType<Room>());
        }

        [Fact]
        public async Task AccessCodeChangedInTheSyncTabIsKeptByTheServer()
        {
            var client = await SignedInClient();
            var site = await NewSite(client);
            var project = OpenedProject();
            await client.UploadNewProject(site, project, new Progress<ProgressData>(), new Version(1, 0));
            // Forms must be created and used on the window thread, so every step touching the form
            // or tab goes through WindowThread.
            var form = WindowThread.Run(() => new Form());
            try
            {
                var tab = WindowThread.Run(() =>
                {
                    var t = new VisualControls.BackStage.CloudSync();
                    form.Controls.Add(t);
                    form.Show();
                    const System.Reflection.BindingFlags own = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                    // The tab's private client field is filled with the signed-in client, in place
                    // of its own sign-in.
                    t.GetType().GetField("client", own).SetValue(t, client);
                    t.GetType().GetMethod("GetToken", own).Invoke(t, new object[] { null });   // the site has no code yet: the tab makes one
                    return t;
                });
                // Both readers fetch the private field anew on each call, so WaitFor sees values
                // the tab replaces after server calls return.
                Func<SiteAccessCodeBaseDto> shown = () => Field<SiteAccessCodeBaseDto>(tab, "currentTokenDTO");
                Func<string, ComboBox> list = name => Field<ComboBox>(tab, name);
                // Before the test changes anything, the tab must have fetched or made a code and
                // show the 48-hour temporary kind in its kind box.
                Assert.True(WindowThread.WaitFor(() => shown() != null && list("drpQrKind").Text == "Grant Temporary Access (48 Hours)"));

                WindowThread.Run(() => list("drpQrKind").SelectedIndex = 0);   // Send Access Request
                Assert.True(WindowThread.WaitFor(() => shown().AccessType == AccessType.Temp));
                // Back to the second kind, then Never for expiry. That is shown as an expiration
                // in year 9999.
                WindowThread.Run(() => list("drpQrKind").SelectedIndex = 1);
                WindowThread.Run(() => list("drpQrExpireKind").SelectedIndex = 0);   // Never
                Assert.True(WindowThread.WaitFor(() => shown().ExpirationDate.Year == 9999));
                var day = DateTime.Today.AddDays(100);
                WindowThread.Run(() =>
                {
                    list("drpQrExpireKind").SelectedIndex = 1;   // On Date
                    Field<DateTimePicker>(tab, "datePickQR").Value = day;   // as a date picked in the box
                });
                // The picker's date must reach the shown token exactly, with no time of day added.
                Assert.True(WindowThread.WaitFor(() => shown().ExpirationDate == day));
                Assert.Empty(WindowThread.Run(() => Field<Control>(tab, "txtErrorMessages").Text));

                // The server must hold one code for the site, with the last kind and date chosen
                // in the tab.
                var stored = Assert.Single(await client.GetAccessTokens(site));
                Assert.Equal((AccessType.Normal, day), (stored.AccessType, stored.ExpirationDate));
            }
            finally
            {
                // In finally, so a failed assert still disposes the form on the thread that made
                // it.
                WindowThread.Run(() => form.Dispose());
            }
        }

        // An update that reports five sub-steps, each from half way to done: the bar ends each step at its share.
        [Fact]
        public void SyncTabBarCountsEachFinishedUpdateStepOnce()
        {
            var shown = WindowThread.Run(() =>
            {
                var tab = new VisualControls.BackStage.CloudSync();
                const System.Reflection.BindingFlags own = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                // SetProgress resets the tab's progress bar before the reports start.
                tab.GetType().GetMethod("SetProgress", own).Invoke(tab, new object[] { true, 0d, "", "" });
                var report = tab.GetType().GetMethod("Progress_UpdateProgress", own);
                var values = new System.Collections.Generic.List<int>();
                for (int step = 0; step < 5; step++)
                {
                    // Each step reports half way and then done, with the same "Step" name; both
                    // bar values are recorded.
                    report.Invoke(tab, new object[] { null, new ProgressData("Step", 0.5) });
                    values.Add(Field<ProgressBar>(tab, "progessUpload").Value);
                    report.Invoke(tab, new object[] { null, new ProgressData("Step", 1d) });
                    values.Add(Field<ProgressBar>(tab, "progessUpload").Value);
                }
                tab.Dispose();
                return values;
            });
            // Worked values: each of the five steps has a 20-point share. Step k reads 20k + 10 at
            // half way and 20k + 20 when done: the first step gives 10 and 20, the fifth 90 and
            // 100.
            Assert.Equal(new[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100 }, shown);
        }

        /// <summary>
        /// GetField gives null for a name the type lacks, so a wrong name fails here with a
        /// NullReferenceException.
        /// </summary>
        private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);

        [Fact]
        public async Task ChangesOnBothSidesMergeAndClashesAreListed()
        {
            var client = await SignedInClient();
            var site = await NewSite(client);
            var project = SmallProject();
            // This overload uploads the record form directly, with cacheDir as its folder.
            await client.UploadNewProject(site, project, cacheDir, null, new Version(1, 0));
            // The server state right after the upload is the common base the three-way merge
            // compares both sides against.
            var last = (await new Sync().GetCurrent(site, client, null)).CreateInfo();

            // The cloud renames the design and retags the device; the file retags it too and renames the room.
            var cloudSide = await new Sync().GetCurrent(site, client, null);
            var design = (DesignCanonicalResponseDto)cloudSide.Designs[0].Entity;
            design.Info.Name = "Level 1 (site)";
            await client.PutRecord(project.Properties.Id, "designs", design.Id, design);
            var device = cloudSide.GetProductLocations()[0];
            device.Tag = "T-site";
            await client.PutRecord(project.Properties.Id, "productLocations", device.Id, device);
            // Read again after both PutRecords, this is the cloud side of the merge.
            var cloud = (await new Sync().GetCurrent(site, client, null)).CreateInfo();

            // A fresh record set whose ids are copied from the uploaded one, so each record pairs
            // with its cloud counterpart. The room name and the device tag are edited locally, in
            // the same way a changed project file would be.
            var file = SmallProject();
            file.Properties = project.Properties;
            file.Designs[0].Id = project.Designs[0].Id;
            file.DesignRooms[0].Id = project.DesignRooms[0].Id;
            file.DesignRooms[0].DesignId = file.Designs[0].Id;
            file.DesignRooms[0].Name = "Office 2";
            file.ProductDefinitions[0].Id = project.ProductDefinitions[0].Id;
            file.DesignProductInserts[0].Id = project.DesignProductInserts[0].Id;
            file.DesignProductInserts[0].Definition = project.ProductDefinitions[0].Id;
            file.DesignProductInserts[0].DesignId = file.Designs[0].Id;
            file.DesignProductInserts[0].Tag = "T-file";

            // Merges the cloud side into the file records, using last as the base, and returns one
            // result per record.
            var results = cloud.MergeInfos(last, file);

            // The design changed on the cloud side only, so the cloud name is taken into the file
            // without conflict. The room changed in the file only and keeps "Office 2".
            Assert.False(results.Single(x => x.Id == design.Id).HasConflict());
            Assert.Equal("Level 1 (site)", file.Designs.Single().Name);
            Assert.Equal("Office 2", file.DesignRooms.Single().Name);
            // The device tag changed differently on both sides, so this record has a conflict with
            // at least one entry.
            var clash = results.Single(x => x.Id == device.Id);
            Assert.True(clash.HasConflict());
            Assert.NotEmpty(clash.Conflicts);
        }

        [Fact]
        public async Task ProjectWithAUserCreatedWireUploadsItsConnection()
        {
            var client = await SignedInClient();
            var site = await NewSite(client);
            var project = SmallProject();
            // A user-created wire has no connection rules; a second sensor is wired to the first with it.
            var wire = new ProductDefinitionInfo() { Id = Guid.NewGuid(), Label = "W1", Catalog = "WIRE", Type = Product.ObjectType.Wire, Symbol = new Entity[0] };
            project.ProductDefinitions.Add(wire);
            var first = project.DesignProductInserts[0];
            var second = new ProductLocationInfo() { Id = Guid.NewGuid(), DesignId = first.DesignId, Definition = first.Definition, Position = new Vector3(6, 3, 0), Tag = "T2", SwitchZone = "A", VCUniqueID = 8 };
            project.DesignProductInserts.Add(second);
            // Connects the first insert to the second through the wire on port 1, along a
            // three-point spline with no knots.
            var wired = new ToConnectionInfo() { Id = Guid.NewGuid(), WireProductId = wire.Id, FromProductLocationId = first.Id, ToProductLocationId = second.Id, PortNumber = 1,
                StartSpline = new SplineInfo(null, false) { ControlPoints = new[] { new Vector3(2, 3, 0), new Vector3(4, 4, 0), new Vector3(6, 3, 0) }, Knots = new Vector3[0] } };
            project.Connections.Add(wired);

            await client.UploadNewProject(site, project, cacheDir, null, new Version(1, 0));

            // The connection uses a wire definition with no connection rules and must not cause a
            // sync error.
            Assert.Empty(client.SyncErrors);
            var downloaded = (await new Sync().GetCurrent(site, client, null)).CreateInfo();
            var connection = Assert.Single(downloaded.Connections);
            // The downloaded connection keeps its id and both end inserts.
            Assert.Equal((wired.Id, first.Id, second.Id), (connection.Id, connection.FromProductLocationId, connection.ToProductLocationId));
        }

        [Fact]
        public void ConflictListNamesOnlyThePropertiesThatDiffer()
        {
            var designId = Guid.NewGuid();
            var roomId = Guid.NewGuid();
            Func<string, RoomInfo> room = name => new RoomInfo()
            {
                Id = roomId, DesignId = designId, Name = name, Height = 9,
                Vertices = new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 8, 0), new Vector3(0, 8, 0) },
            };

            // The two rooms differ only in name; the property comes back upper-case, as "NAME".
            // Identical rooms give an empty list.
            Assert.Equal(new[] { "NAME" }, LANVATIA.Cloud.UI.ConflictList.GetDifferenceProperties(room("Office"), room("Office 2")));
            Assert.Empty(LANVATIA.Cloud.UI.ConflictList.GetDifferenceProperties(room("Office"), room("Office")));
        }

        [Fact]
        public async Task CommentAddedIsListed()
        {
            var client = await SignedInClient();
            var site = await NewSite(client);
            var project = SmallProject();
            await client.UploadNewProject(site, project, cacheDir, null, new Version(1, 0));
            var device = project.DesignProductInserts[0].Id;

            // The comment is attached to the device's insert id on this project and site.
            var posted = await client.PostComment(device, project.Properties.Id, site, "Check the sensor height", true);

            var other = await SignedInClient();
            // Reading the site through a second client fills that client's comment cache, which
            // the next calls read.
            await new Sync().GetCurrent(site, other, null);
            Assert.True(other.HasComments());
            var listed = Assert.Single(other.GetCachedEntityRelatedComments(site, new[] { device }));
            Assert.Equal((posted.Id, "Check the sensor height", CommentAssociatedEntityType.ProductLocation),
                (listed.Id, listed.Text, listed.AssociatedEntityType));
            // The author stored on the comment is the user of the client that posted it.
            Assert.Equal(client.UserId, listed.Metadata.CreatedBy);

            // The site notes list with the device selected: cancelling the entry dialog leaves adding a comment possible.
            var list = WindowThread.Run(() => new LANVATIA.Cloud.UI.CommentList(other, project.Properties.Id, site, Project.Instance.settings));
            var add = Field<DevComponents.DotNetBar.ButtonItem>(list, "btnAddComment");
            WindowThread.Run(() => list.FillCommentsUI(new[] { device }));
            // Post does not wait, because the click opens a modal dialog. ProjectTests.Answer then
            // finds the dialog titled "Add Comment" and cancels it.
            WindowThread.Post(() => add.RaiseClick());
            ProjectTests.Answer("Add Comment", d => ((Button)d.CancelButton).PerformClick());
            // After the cancel, the add button must be enabled again.
            Assert.True(WindowThread.Run(() => add.Enabled));
            WindowThread.Run(() => list.Dispose());
        }

        [Fact]
        public async Task StatusResetWhileTheCloudIsUnreachableIsLoggedAndKept()
        {
            var client = await SignedInClient();
            var site = await NewSite(client);
            var project = SmallProject();
            await client.UploadNewProject(site, project, cacheDir, null, new Version(1, 0));
            var device = (await new Sync().GetCurrent(site, client, null)).GetProductLocations()[0];
            // The flag is set on the server through the first client. The second client then reads
            // it into its own cache, which the list uses.
            device.StatusFlags = new System.Collections.Generic.List<ProductLocationStatusFlagDto>() { new ProductLocationStatusFlagDto() { Flag = ProductLocationStatusFlagSerialization.NeedsReview } };
            await client.PutRecord(project.Properties.Id, "productLocations", device.Id, device);
            var other = await SignedInClient();
            await new Sync().GetCurrent(site, other, null);
            Project.Instance.CreateProject();
            Project.Instance.Properties.CommonApplicationPath = cacheDir;
            // The log folder is read after CommonApplicationPath is set to the test folder, so the
            // files the test waits for land under cacheDir.
            string logs = Project.Instance.Properties.LanvatiaErrorLogs;

            var list = WindowThread.Run(() => new LANVATIA.Cloud.UI.CommentList(other, project.Properties.Id, site, Project.Instance.settings));
            var status = Field<DevComponents.DotNetBar.ButtonItem>(list, "btnStatus");
            WindowThread.Run(() => list.FillCommentsUI(new[] { device.Id }));
            // The flag set on the server is shown on the status button before anything fails.
            Assert.Equal("Status: Review", WindowThread.Run(() => status.Text));

            // The cloud stops answering, then Reset Status is clicked: the failure is logged and the flag stays shown.
            server.Stop();
            // Posted rather than run, so the test thread can wait on the log folder while the
            // click's work goes on.
            WindowThread.Post(() => Field<DevComponents.DotNetBar.ButtonItem>(list, "btnClearStatus").RaiseClick());
            // Waits up to 30 for any file to appear in the log folder.
            Assert.True(WindowThread.WaitFor(() => Directory.Exists(logs) && Directory.GetFiles(logs).Length > 0, 30));
            // The failed reset must leave the flag shown as it was.
            Assert.Equal("Status: Review", WindowThread.Run(() => status.Text));
            WindowThread.Run(() => list.Dispose());
        }

        [Fact]
        public async Task ServerErrorsArriveAsProblemDetails()
        {
            var client = await SignedInClient();
            var missing = Guid.NewGuid();

            // An unknown site id gives a 404 whose problem details carry the title "Site not
            // found".
            var error = await Assert.ThrowsAsync<LANVATIA.Org.ApiException<LANVATIA.Org.ProblemDetails>>(() => client.GetSite(missing));
            Assert.Equal(404, error.StatusCode);
            Assert.Equal("Site not found", error.Result.Title);
            // The status is found when the cloud error is wrapped as an inner exception. A
            // different code, 403, does not match.
            Assert.True(LanvatiaApiWrapper.IsStatusCodeError(404, new Exception("wrapped", error)));
            Assert.False(LanvatiaApiWrapper.IsStatusCodeError(403, error));
            // A new site with no project answers false instead of throwing the 404.
            Assert.False(await client.SiteHasProject(await NewSite(client)));

            // Built but never logged in, this client is refused with 401.
            var signedOut = new LanvatiaApiWrapper(await MSALPublicClientApplication.CreateClientForEnvironment(LANVATIAEnvironment.Local, cacheDir));
            var denied = await Assert.ThrowsAsync<LANVATIA.Org.ApiException<LANVATIA.Org.ProblemDetails>>(() => signedOut.GetUserOrgs());
            Assert.True(LanvatiaApiWrapper.IsStatusCodeError(401, denied));

            // Logging returns true for the cloud error and false for an exception that does not
            // come from the cloud.
            Assert.True(ErrorLogging.LogException(error, cacheDir));
            Assert.False(ErrorLogging.LogException(new InvalidOperationException("not from the cloud"), cacheDir));
        }
    }
}
