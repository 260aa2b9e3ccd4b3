/*
 * xUnit tests that build a fresh project in a per-instance temporary folder, drive the designer's
 * managers directly and assert on what they return or write to disk. Each test starts with
 * OpenProject, which resets the shared Project.Instance and points its paths at that folder.
 * Because tests share that singleton, they sit in one xUnit collection, which keeps them from
 * running in parallel. Most tests add one layout through AddLayout and work through its entity
 * manager. Round-trip tests save into the folder and then call OpenProject with the same name, so
 * the new project reads back what was written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;
using Xunit;
using EM = IXRARIX.BaseDesigner.EntityManager.EntityManager;

namespace IXRARIX.Tests
{
    using Project = IXRARIX.Project.Project;

    // The core model (IXRARIX.BaseDesigner): a design built through the entity manager and kept by the project's
    // save and open, an audit run through the audit manager, the undo history of an entity change, and
    // the settings file with its protected user fields, and the schedule's counts of a design by room.
    [Collection("Project singleton")]
    public class CoreModelTests : IDisposable
    {
        /// <summary>
        /// Returns the four corners of an axis-aligned square at height zero, counter-clockwise and
        /// not closed: Square(0, 0, 10) gives (0,0), (10,0), (10,10), (0,10).
        /// </summary>
        static Vector3[] Square(double x, double y, double s) =>
            new[] { new Vector3(x, y, 0), new Vector3(x + s, y, 0), new Vector3(x + s, y + s, 0), new Vector3(x, y + s, 0) };

        /// <summary>
        /// The GUID in "N" format (32 hex digits, no hyphens) gives each test instance its own
        /// folder, so saved files from one test never reach another.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "ixrarix-core-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// xUnit makes a new instance of the class for each test, so every test gets a new, empty
        /// folder.
        /// </summary>
        public CoreModelTests() => Directory.CreateDirectory(dir);

        /// <summary>
        /// The recursive delete also removes the subfolders and files that the saves wrote.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        // A project as the program opens one (ProjectOpenSave): the paths it reads from, then the opens
        // of its project folder; an empty folder makes every manager new.
        Project OpenProject(string name)
        {
            // Instance is read only after CreateProject. The round-trip tests rely on a second
            // call giving a different object, as the NotSame assertion checks.
            Project.Instance.CreateProject();
            Project p = Project.Instance;
            p.Properties.CommonApplicationPath = dir;
            p.Properties.CommonProductsPath = dir + Path.DirectorySeparatorChar;
            // The scratch folder depends only on the name, so a second OpenProject("a") opens the
            // folder an earlier save wrote into.
            string scratch = Path.Combine(dir, name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(scratch);
            p.OpenProject(scratch, false, null);
            p.OpenSOOManager(scratch);
            p.OpenGlobalLayers(scratch);
            p.OpenCorrectionsManager(scratch);
            return p;
        }

        /// <summary>
        /// Registers one layout named "Level 1" and returns it. Its first constructor argument, 2,
        /// is the same value the tests pass to DrawingEntity for entities on this layout, just as
        /// the second layout in the metric test uses 3 for both.
        /// </summary>
        static IXRARIX.BaseDesigner.Project.BaseDesignerData AddLayout(Project project)
        {
            var layout = new IXRARIX.BaseDesigner.Project.BaseDesignerData(2, Guid.NewGuid(), "Level 1", false, IXRARIX.BaseDesigner.Project.BaseDesignerData.Kind.Layout);
            project.RegisterNewDesignerData(project.AddDesign("Level 1", "", 1), layout, false);
            return layout;
        }

        [Fact]
        public void DesignBuiltThroughEntityManagerIsSavedAndReadBack()
        {
            var project = OpenProject("a");
            EM em = AddLayout(project).EntMgr;
            Room office = em.CreateRoom(Square(0, 0, 10), "Office");
            em.CreateRoom(Square(10, 0, 10), "Hall");
            Product lum = project.ProductSchedule.AddNewCustomLuminaire();
            // The two inserts are ten units apart along X, one in each room.
            ProductInsert a = em.AddProductLocation(new Vector3(5, 5, 0), lum);
            ProductInsert b = em.AddProductLocation(new Vector3(15, 5, 0), lum);
            Product wireType = project.ProductSchedule.GetDefaultWireType(true);
            // The luminaire takes two children on the default wire, as a connectivity rule would give it.
            lum.SetConnectivityProperties(2, false, true).WireConnectionRules[project.Connections.GetWireType(wireType.ID)] = new IXRARIX.BaseDesigner.Products.WireConnectionRule(2);
            // The wire runs between the two inserts' base points.
            Spline wire = em.CreateSplineWire(a.Basepoint, b.Basepoint, false, 0);
            var reversed = new List<Entity>();
            // The order of the entities fixes the tree: the test later expects a as the root and b
            // as its only child.
            var nodes = project.Connections.AddConnections2(new[] { new DrawingEntity(2, a), new DrawingEntity(2, b) },
                new List<Spline> { wire }, wireType.ID, ref reversed);
            // One node is expected for each of the two connected products.
            Assert.Equal(2, nodes.Count);

            // The project's save writes the schedule and the connections into its folder; the plan is
            // written by the entity manager. A new project then opens that folder.
            string folder = Path.Combine(dir, "a") + Path.DirectorySeparatorChar;
            // The plan is not part of this save, so it is written to its own file next to the
            // saved project.
            project.SaveProject(folder, false, null);
            em.SerializeToFile(folder + "plan.bin", EM.CurrentVersion);
            Project reopened = OpenProject("a");
            // The bytes are read with the same version they were written with.
            EM read = new EM().byteToObject(File.ReadAllBytes(folder + "plan.bin"), EM.CurrentVersion);
            Connection readConnections = reopened.Connections;

            Assert.NotSame(project, reopened);
            // The product is looked up by its ID in the reopened schedule, so a match shows that
            // the ID and catalog both survived.
            Assert.Equal(lum.Catalog, reopened.ProductSchedule.GetProduct(lum.ID).Catalog);
            Assert.Equal(new[] { "Hall", "Office" }, read.GetAllRooms().Select(r => r.Label).OrderBy(l => l));
            // A closed room is read back as an explicitly closed ring.
            Assert.Equal(office.Vertices.Concat(new[] { office.Vertices[0] }), read.GetAllRooms().Single(r => r.Label == "Office").Vertices);
            // Sorting by X puts a (x = 5) before b (x = 15), matching the expected order.
            var inserts = read.GetAllProducts().OrderBy(p => p.Basepoint.X).ToArray();
            Assert.Equal(new[] { a.Basepoint, b.Basepoint }, inserts.Select(i => i.Basepoint));
            Assert.All(inserts, i => Assert.Equal(lum.ID, i.ProductID));
            // The reopened tree must have as many roots as the live one; the next line requires
            // that count to be one.
            Assert.Equal(project.Connections.ConnectionTree.Count, readConnections.ConnectionTree.Count);
            ConnectionNode root = readConnections.ConnectionTree.Single();
            Assert.Equal(a.ID, root.Product.ID);
            Assert.Equal(b.ID, root.Children.Single().Product.ID);
        }

        // In a metric project a run between two layouts gets the cross-design minimum of 100 ft, the
        // same cable as in a project drawn in feet.
        [Fact]
        public void CrossDesignRunInAMetricProjectGetsTheMinimumInFeet()
        {
            var project = OpenProject("a");
            // Only the layout units change to meters; the expected length below stays 100.
            project.Units.LayoutUnits = IXRARIX.BaseDesigner.Project.Units.Length.Meters;
            EM level1 = AddLayout(project).EntMgr;
            var level2 = new IXRARIX.BaseDesigner.Project.BaseDesignerData(3, Guid.NewGuid(), "Level 2", false, IXRARIX.BaseDesigner.Project.BaseDesignerData.Kind.Layout);
            project.RegisterNewDesignerData(project.AddDesign("Level 2", "", 3), level2, false);
            Product lum = project.ProductSchedule.AddNewCustomLuminaire();
            int wire = project.ProductSchedule.GetDefaultWireType(true).ID;
            // The root is placed on the first layout (2) and the leaf on the second (3), so the
            // run crosses designs.
            ConnectionNode root = project.Connections.AddTopLevelNode(new DrawingEntity(2, level1.AddProductLocation(new Vector3(5, 5, 0), lum)), wire);
            ConnectionNode leaf = project.Connections.AddChildToNode(root, new DrawingEntity(3, level2.EntMgr.AddProductLocation(new Vector3(5, 5, 0), lum)), wire);

            // Both overloads must return the same 100: the default one and the one given false.
            Assert.Equal(100, project.Connections.GetWireLength(leaf));
            Assert.Equal(100, project.Connections.GetWireLength(leaf, false));
        }

        // A switch plate whose button rows were all deleted is kept by the project's save and open,
        // and reads back with no rows.
        [Fact]
        public void SwitchPlateWithAllRowsDeletedIsSavedAndReadBack()
        {
            var project = OpenProject("a");
            AddLayout(project);
            // The plate is created and all of its buttons are cleared before any save.
            project.SwitchSchedule.AddNewSwitchPlate("Lobby plate").Buttons.Clear();

            project.SaveProject(Path.Combine(dir, "a") + Path.DirectorySeparatorChar, false, null);
            Project reopened = OpenProject("a");

            // Single also requires that exactly one plate with this name comes back.
            var plate = reopened.SwitchSchedule.GetSwitchPlates().Single(p => p.Name == "Lobby plate");
            Assert.Empty(plate.GetButtonRows());
        }

        [Fact]
        public void PlanWithARoomLeftWithoutVerticesIsReadBackWithoutIt()
        {
            var project = OpenProject("a");
            EM em = AddLayout(project).EntMgr;
            em.CreateRoom(Square(0, 0, 10), "Office");
            // A room made from an empty vertex array; the read-back below must drop it and keep
            // Office.
            em.CreateRoom(new Vector3[0], "Hall");

            string folder = Path.Combine(dir, "a") + Path.DirectorySeparatorChar;
            em.SerializeToFile(folder + "plan.bin", EM.CurrentVersion);
            EM read = new EM().byteToObject(File.ReadAllBytes(folder + "plan.bin"), EM.CurrentVersion);

            // The read must still produce an entity manager even though one room has no vertices.
            Assert.NotNull(read);
            Assert.Equal(new[] { "Office" }, read.GetAllRooms().Select(r => r.Label));
        }

        [Fact]
        public void RefreshedProductSymbolReachesEveryInsertOfTheProduct()
        {
            var project = OpenProject("a");
            EM em = AddLayout(project).EntMgr;
            Product lum = project.ProductSchedule.AddNewCustomLuminaire();
            ProductInsert a = em.AddProductLocation(new Vector3(5, 5, 0), lum);
            ProductInsert b = em.AddProductLocation(new Vector3(15, 5, 0), lum);
            // The block is captured before the refresh, so the NotSame check shows it was
            // replaced.
            BlockDefinition old = a.BlockReference;

            // The flag is set first and then acted on by the check.
            em.SetRefreshFlag(lum);
            em.CheckProductsForRefreshFlag();

            Assert.NotSame(old, a.BlockReference);
            // Both inserts must share the one new block, not one block each.
            Assert.Same(a.BlockReference, b.BlockReference);
        }

        [Fact]
        public void BlankSaveLeavesNoScheduleOfTheEarlierSave()
        {
            var project = OpenProject("a");
            AddLayout(project);
            project.ProductSchedule.AddNewCustomLuminaire();
            string folder = Path.Combine(dir, "a") + Path.DirectorySeparatorChar;
            // The schedule file this save is expected to write.
            string schedule = Path.Combine(folder, "products", "products.bin");
            project.SaveProject(folder, false, null);
            Assert.True(File.Exists(schedule));

            // A save of the same folder with saveAsBlank must remove the schedule file written
            // just before.
            project.SaveProject(folder, false, null, saveAsBlank: true);
            Assert.False(File.Exists(schedule));
        }

        [Fact]
        public void FavoritesAppendedToAGroupNamedInOtherCaseKeepTheirProduct()
        {
            var project = OpenProject("a");
            AddLayout(project);
            project.Properties.CommonApplicationPath = dir + Path.DirectorySeparatorChar;
            project.Properties.ProjectTempPath = dir;
            Product lum = project.ProductSchedule.AddNewCustomLuminaire();
            lum.Catalog = "LUM-OFFICE";
            // The archive lives in the test folder, so Dispose removes it.
            string archive = Path.Combine(dir, "favorites.zip");
            var exported = new FavoritesManager();
            // The exported group is named "Office".
            exported.AddSchedule("Office", new ProductManager());
            Assert.True(exported.AddFavorite("Office", lum));
            exported.SaveFavorites();
            exported.ExportFavorites(archive);

            var current = new FavoritesManager();
            // The importing manager already has the group with the same name in upper case.
            current.AddSchedule("OFFICE", new ProductManager());
            current.ImportAppendFavorites(archive);

            // Only "OFFICE" is listed, so the import merged into the existing group instead of
            // adding an "Office" group.
            Assert.Equal(new[] { "OFFICE" }, current.GetGroups());
            // The save that ends the append also gives the group its default wire types.
            Assert.Equal(new[] { lum.Catalog }, current.UserFavorties["OFFICE"].Items.Where(i => i.Type != Product.ObjectType.Wire).Select(i => i.Catalog));
        }

        [Fact]
        public void AuditRunThroughAuditManagerFlagsASelfCrossingRoom()
        {
            var project = OpenProject("a");
            {
                var layout = AddLayout(project);
                layout.EntMgr.CreateRoom(Square(0, 0, 10), "Office");
                // A bow tie, drawn as a closed ring: its first and third edges cross.
                Room bowTie = layout.EntMgr.CreateRoom(new[] { new Vector3(20, 0, 0), new Vector3(30, 10, 0), new Vector3(30, 0, 0), new Vector3(20, 10, 0), new Vector3(20, 0, 0) }, "Store");

                // The designer's audits are made once at start-up, as the main window does.
                IXRARIX.BaseDesigner.Audits.AuditManager.GenerateAuditInstances(project.settings);
                // The manager is created after the instances are made, as in the line above.
                var audits = new IXRARIX.BaseDesigner.Audits.AuditManager();
                // The audits run over the project holding the square Office and the bow-tie Store.
                List<IXRARIX.BaseDesigner.Audits.AuditMessage> found = audits.PerformAudits();

                Assert.NotNull(found);
                // Single with a predicate requires exactly one such message, so the square Office
                // must not raise one.
                var msg = Assert.Single(found, m => m.Title == "Self-Crossing Room");
                Assert.Equal(IXRARIX.BaseDesigner.Audits.AuditMessage.MessageType.Error, msg.Type);
                Assert.Contains(msg.Entities, e => e.ID == bowTie.ID);
            }
        }

        // A correction's copy compares equal to it, so a hashed set of the original finds it.
        [Fact]
        public void CorrectionCopyIsFoundInASetOfTheOriginal()
        {
            Correction original = OpenProject("a").CorrectionManager.CreateCorrection();
            original.Description = "Move the sensor";
            Correction copy = original.DeepCopy();

            // Checks the == operator between the copy and the original.
            Assert.True(copy == original);
            // HashSet looks up by GetHashCode and Equals, not by ==, so this passes only if those
            // also treat the copy as equal.
            Assert.Contains(copy, new HashSet<Correction> { original });
        }

        [Fact]
        public void EntityChangeIsUndoneAndRedone()
        {
            var project = OpenProject("a");
            EM em = AddLayout(project).EntMgr;
            Room room = em.CreateRoom(Square(0, 0, 10), "Office");
            Vector3[] drawn = room.Vertices.ToArray();
            // A history with no owner, built with the argument 10.
            var history = new IXRARIX.BaseDesigner.UndoController(null, 10);
            var change = new IXRARIX.BaseDesigner.UndoRedo(null);

            // The before state is recorded, then the room moves, then the after state is recorded,
            // and only then is the change committed.
            change.CreateUndo(new[] { room });
            room.Move(new Vector3(5, 0, 0));
            change.CreateRedo(new[] { room });
            history.CommitUndoPoint("Move", change);
            // The snapshots are copies: editing the live room again leaves the recorded states alone.
            room.Move(new Vector3(100, 0, 0));

            // The single committed item holds the two recorded states.
            var item = history.BackupUndos(-1).Single();
            Assert.Equal(drawn, item.Before.Ents.Cast<Room>().Single().Vertices);
            // The after state is the drawn vertices moved by (5, 0, 0), not by the later move of
            // 100.
            Assert.Equal(drawn.Select(v => v + new Vector3(5, 0, 0)), item.After.Ents.Cast<Room>().Single().Vertices);
            // Committing clears both flags on the change, which lets the same object record the
            // next change below.
            Assert.False(change.BeforeSet || change.AfterSet);

            // After undoing the only item, nothing is left to undo and one item can be redone;
            // redoing reverses both.
            history.ApplyUndo();
            Assert.False(history.CanUndo);
            Assert.True(history.CanRedo);
            history.ApplyRedo();
            Assert.True(history.CanUndo);
            Assert.False(history.CanRedo);

            // A new change after an undo drops what could have been redone.
            history.ApplyUndo();
            // The change object is reused; both of its states are taken from the room as it now
            // is.
            change.CreateUndo(new[] { room });
            change.CreateRedo(new[] { room });
            history.CommitUndoPoint("Edit", change);
            Assert.False(history.CanRedo);
            // The history now holds only the new item, so its message is "Edit".
            Assert.Equal("Edit", history.BackupUndos(-1).Single().Message);
        }

        // A leader arrow turned a quarter turn with its selection points along the turned line.
        [Fact]
        public void RotatedArrowPointsTheTurnedWay()
        {
            EM em = AddLayout(OpenProject("a")).EntMgr;
            // The arrow sits at (10, 0) and points along +X.
            Arrow arrow = em.CreateArrow(new Vector3(10, 0, 0), new Vector3(1, 0, 0));

            // A turn of 90 about the origin moves the location from (10, 0) to (0, 10) and the
            // direction from (1, 0) to (0, 1).
            arrow.Rotate(new Vector3(0, 0, 0), 90);

            // The comparisons use six decimal places because the turned coordinates come from
            // trigonometry and need not be exact.
            Assert.Equal(10, arrow.Location.Y, 6);
            Assert.Equal(0, arrow.Direction.X, 6);
            Assert.Equal(1, arrow.Direction.Y, 6);
        }

        [Fact]
        public void SettingsKeepTheUserFieldsProtectedInTheirFile()
        {
            string file = Path.Combine(dir, "ApplicationSettings.xml");
            // Both settings objects are built with null for both constructor arguments.
            var saved = new ApplicationSettings(null, null);
            saved.User.UserName = "Dana Example";
            saved.User.VisualUserID = 4711;
            saved.User.AgencyName = "Lighting Agency";
            // The user fields are set and saved to the file that the second object then opens.
            saved.Save(file);

            var read = new ApplicationSettings(null, null);
            read.Open(file);

            Assert.Equal("Dana Example", read.User.UserName);
            Assert.Equal(4711, read.User.VisualUserID);
            Assert.Equal("Lighting Agency", read.User.AgencyName);
            // The name must not appear as plain text in the file, even though it reads back
            // unchanged.
            Assert.DoesNotContain("Dana Example", File.ReadAllText(file));
        }

        // Products in two rows are taken row by row, the second right to left; a single row runs
        // left to right.
        [Fact]
        public void ProductsInRowsAreSortedAsASerpentine()
        {
            var project = OpenProject("a");
            EM em = AddLayout(project).EntMgr;
            Product lum = project.ProductSchedule.AddNewCustomLuminaire();
            // Inserts are added column by column: for x = 0, 10, 20 first at y = 10, then at y =
            // 0, so the input is (0,10), (0,0), (10,10), (10,0), (20,10), (20,0).
            var at = new[] { 0.0, 10.0, 20.0 }.SelectMany(x => new[] { 10.0, 0.0 }.Select(y => em.AddProductLocation(new Vector3(x, y, 0), lum))).ToList();

            var sorted = IXRARIX.BaseDesigner.PathFinding.RowColumnSort.SortProductsRows(at.ToList(), true);
            // The upper row (y = 10) comes first, left to right, and then the lower row comes
            // right to left.
            Assert.Equal(new[] { (0.0, 10.0), (10.0, 10.0), (20.0, 10.0), (20.0, 0.0), (10.0, 0.0), (0.0, 0.0) }, sorted.Select(p => (p.Basepoint.X, p.Basepoint.Y)));

            // The sort is given only the three inserts at y = 0.
            sorted = IXRARIX.BaseDesigner.PathFinding.RowColumnSort.SortProductsRows(at.Where(p => p.Basepoint.Y == 0).ToList(), true);
            Assert.Equal(new[] { 0.0, 10.0, 20.0 }, sorted.Select(p => p.Basepoint.X));
        }

        [Fact]
        public void ScheduleCountsADesignsProductsByRoom()
        {
            var project = OpenProject("a");
            EM em = AddLayout(project).EntMgr;
            em.CreateRoom(Square(0, 0, 10), "Office");
            Product lum = project.ProductSchedule.AddNewCustomLuminaire();
            // Two inserts, at (2,2) and (8,8), lie inside the 10 by 10 Office; the one at (30,30)
            // lies outside every room.
            em.AddProductLocation(new Vector3(2, 2, 0), lum);
            em.AddProductLocation(new Vector3(8, 8, 0), lum);
            em.AddProductLocation(new Vector3(30, 30, 0), lum);

            var byRoom = project.ProductSchedule.GetDesignQuantitiesGrouped(null, ProductManager.SortingType.ByRoom,
                false, true, false, false, false, false, false);

            // The Office group is found by a key that contains the room's label and must count the
            // two inserts inside it.
            Assert.Equal(2, byRoom.Single(g => g.Key.Contains("Office")).Value.Single(c => c.ProductID == lum.ID).Quantity);
            // Summed over all groups the count is 3, so the insert outside the room is counted in
            // some other group.
            Assert.Equal(3, byRoom.Values.SelectMany(v => v).Where(c => c.ProductID == lum.ID).Sum(c => c.Quantity));
        }
    }
}
