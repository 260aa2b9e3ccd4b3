/*
 * Drives the layout designer the way a user would, with a fresh project for each test. OpenLayout
 * builds a project in a new scratch folder, registers one layout drawing and activates a
 * LayoutDesigner on it. Click turns a model point into a view pixel with the current view
 * transform and raises move, down and up events on the view control through reflection. Commands
 * are looked up and started by name. Assertions read the designer's entity manager, its picking
 * and the project's managers. Everything that touches the designer has to run through
 * WindowThread.Run. Because the test class keeps the last opened designer in a static field,
 * Dispose can deactivate it before the next test builds the project again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using Xunit;

namespace IXRARIX.Tests
{
    using Design = IXRARIX.Project.Design;
    using GLDesigner = IXRARIX.OpenGLDesigner.OpenGLDesigner;
    using Project = IXRARIX.Project.Project;
    using ProjectProperties = IXRARIX.Project.ProjectProperties;

    // The drawing designer (IXRARIX.OpenGLDesigner) as the main window opens it: the layout designer on a layout
    // drawing, activated on the renderer stand-in. Commands are started by name, as the ribbon
    // and the shortcuts start them, and points reach them as the user's clicks in the view.
    [Collection("Project singleton")]
    public class OpenGLDesignerTests : IDisposable
    {
        /// <summary>
        /// Set by every OpenLayout call, so it always holds the most recently opened designer, and
        /// Dispose deactivates that one.
        /// </summary>
        static GLDesigner opened;

        // The designer is left as switching to another designer leaves it: the shared view's events
        // no longer reach it when later tests set the project up anew.
        public void Dispose() => WindowThread.Run(() => opened?.DeActivateDesigner());

        /// <summary>
        /// CallerFilePath fills in the caller's source path; the loop climbs parent folders until
        /// one holds IXRARIX.sln.
        /// </summary>
        internal static string RepoRoot([System.Runtime.CompilerServices.CallerFilePath] string source = "")
        {
            string d = Path.GetDirectoryName(source);
            while (d != null && !File.Exists(Path.Combine(d, "IXRARIX.sln")))
                d = Path.GetDirectoryName(d);
            return d;
        }

        /// <summary>
        /// The order of steps matters: the project is created first, then given its paths, then its
        /// managers are opened on the scratch folder, and only then is the drawing registered, its
        /// layers repaired and a designer activated on it.
        /// </summary>
        static GLDesigner OpenLayout()
        {
            // A new GUID-named folder per call keeps each test's project data apart.
            string scratch = Path.Combine(Path.GetTempPath(), "ixrarix-ogl-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(scratch);
            Project.Instance.CreateProject();
            Project p = Project.Instance;
            p.CADController = new IXRARIX.OpenGLDesigner.CADController();
            // Shared data such as products and symbols comes from the repository's data/Common
            // folder, found through RepoRoot.
            p.Properties.CommonApplicationPath = Path.Combine(RepoRoot(), "data", "Common") + Path.DirectorySeparatorChar;
            // The products path is built by appending "Products\" to the common path.
            p.Properties.CommonProductsPath = p.Properties.CommonApplicationPath + @"Products\";
            // Project data and temp files both go to the scratch folder.
            p.Properties.ProjectDataPath = scratch;
            p.Properties.ProjectTempPath = scratch;
            p.Properties.Versioning = new ProjectProperties.FileVersioning();
            p.OpenProject(scratch, false, null);
            p.OpenSOOManager(scratch);
            p.OpenGlobalLayers(scratch);
            p.OpenCorrectionsManager(scratch);
            // Designs and designer data are reset to empty collections before the single layout is
            // added.
            p.Designs = new List<Design>();
            p.DesignerData = new Dictionary<int, BaseDesignerData>();
            p.InitializeDesignerIDMgr();
            var layout = new BaseDesignerData(-1, Guid.NewGuid(), "Level 1", false, BaseDesignerData.Kind.Layout);
            // AddDesign makes the design "Floor 1", and the layout data "Level 1" is registered
            // under it.
            p.RegisterNewDesignerData(p.AddDesign("Floor 1"), layout);
            // Opening a project repairs each drawing's layer tree (ProjectOpenSave), which gives
            // a new drawing its system layers.
            p.FixCorruptedLayers();
            // The designer gets the layout's data, becomes the project's active designer and is
            // activated, in that order, before any command is started on it.
            var designer = new IXRARIX.BaseDesigner.LayoutDesigner("layout", "", -1, null);
            designer.SetDesignerData(layout, false);
            p.ActiveDesigner = designer;
            designer.ActivateDesigner();
            return opened = designer;
        }

        /// <summary>The drawing's view control, where the user's mouse events arrive.</summary>
        static Control View() =>
            (Control)typeof(GLDesigner).GetField("OpenGLCtl", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>
        /// Invokes Control's protected On-method of the given name on the view, with the pixel
        /// rounded to whole numbers; for example, (120.6, 80.4) becomes (121, 80).
        /// </summary>
        static void Raise(string handler, MouseButtons button, int clicks, Display.Math.Vector2 px) =>
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(View(), new object[] { new MouseEventArgs(button, clicks, (int)Math.Round(px.X), (int)Math.Round(px.Y), 0) });

        /// <summary>A click at the model point (x, y): the pointer moves there, the button goes down and up.</summary>
        static void Click(GLDesigner designer, double x, double y, MouseButtons button = MouseButtons.Left)
        {
            // The pixel comes from the view's current transform, so a click after a zoom still
            // lands on the same model point.
            var px = designer.RenderWindow.ModelLocationTo2D(new Display.Math.Vector3(x, y, 0));
            // The move comes first so that the designer's pointer position is already at the point
            // when the button goes down.
            Raise("OnMouseMove", MouseButtons.None, 0, px);
            Raise("OnMouseDown", button, 1, px);
            Raise("OnMouseUp", button, 1, px);
        }

        /// <summary>
        /// Asserts that the name is registered, starts the command and returns it, so that tests
        /// can check it or read its private fields.
        /// </summary>
        static BaseCommand Run(GLDesigner designer, string name)
        {
            BaseCommand cmd = designer.CMDController.GetCMDByName(name);
            Assert.NotNull(cmd);
            designer.StartCommand(cmd);
            return cmd;
        }

        /// <summary>Places one custom NPP16 control at the origin with the Place command, as the toolbox starts it.</summary>
        static void PlaceOneControl(GLDesigner designer)
        {
            // A new custom control is added to the product schedule and given catalog NPP16.
            var product = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
            product.Catalog = "NPP16";
            // The left-click places the product at the origin and the right-click ends the
            // command.
            var place = (IXRARIX.OpenGLDesigner.Commands.PlaceProduct)designer.CMDController.GetCMDByName("Place");
            place.product = product;
            designer.StartCommand(place);
            Click(designer, 0, 0);
            Click(designer, 0, 0, MouseButtons.Right);
        }

        /// <summary>Left-clicks each (x, y) pair, then right-clicks to finish.</summary>
        static void Clicks(GLDesigner designer, params double[] xy)
        {
            // The values are read as (x, y) pairs, so an odd count would index past the end; (0,
            // 0, 10, 0, 10, 5) gives three clicks and then a right-click at (0, 0).
            for (int i = 0; i < xy.Length; i += 2)
                Click(designer, xy[i], xy[i + 1]);
            Click(designer, xy[0], xy[1], MouseButtons.Right);
        }

        /// <summary>
        /// Room derives from Polyline here, so it has to be filtered out to leave only plain lines.
        /// </summary>
        static Polyline[] Lines(GLDesigner designer) =>
            designer.EntManager.GetAllEntities().OfType<Polyline>().Where(l => !(l is Room)).ToArray();

        /// <summary>The polyline's vertices are the (x, y) pairs, to within the half unit a view pixel covers.</summary>
        static void AssertPoints(Polyline line, params double[] xy)
        {
            // xy.Length / 2 is the number of pairs, and it must equal the vertex count exactly.
            Assert.Equal(xy.Length / 2, line.Vertices.Length);
            for (int i = 0; i < line.Vertices.Length; i++)
            {
                // Each coordinate may be up to 0.5 away from the expected value.
                Assert.InRange(line.Vertices[i].X, xy[2 * i] - 0.5, xy[2 * i] + 0.5);
                Assert.InRange(line.Vertices[i].Y, xy[2 * i + 1] - 0.5, xy[2 * i + 1] + 0.5);
            }
        }

        [Fact]
        public void EveryRegisteredCommandIsFoundByName()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                var commands = designer.CMDController.GetCommands();
                // The command registry has to hold more than 150 commands.
                Assert.True(commands.Count > 150);
                foreach (BaseCommand cmd in commands)
                {
                    // A lookup by name has to give back a command of the same type; the check does
                    // not require the same instance.
                    BaseCommand found = designer.CMDController.GetCMDByName(cmd.Name);
                    Assert.NotNull(found);
                    Assert.IsType(cmd.GetType(), found);
                }
            });
        }

        [Fact]
        public void LineAndRoom_ClicksPutThemInTheEntityManager()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                Run(designer, "Line");
                // Three points and then the right-click that Clicks adds, which ends the line.
                Clicks(designer, 0, 0, 10, 0, 10, 5);
                AssertPoints(Lines(designer).Single(), 0, 0, 10, 0, 10, 5);

                Run(designer, "RoomPolygonal");
                // Four corners followed by the closing right-click.
                Clicks(designer, 20, 0, 30, 0, 30, 10, 20, 10);
                // The room's outline is closed: its corners, then the first corner again.
                Room room = designer.EntManager.GetRooms().Single();
                AssertPoints(room, 20, 0, 30, 0, 30, 10, 20, 10, 20, 0);
            });
        }

        [Fact]
        public void RoomWithFewerThanThreePoints_IsNotCreated()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                Run(designer, "RoomPolygonal");
                // Only two points are given before the right-click that ends the command, one
                // short of the three a room needs.
                Clicks(designer, 0, 0, 10, 0);
                Assert.Empty(designer.EntManager.GetRooms());
            });
        }

        [Fact]
        public void MoveCopyEraseAndUndo()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                Run(designer, "Line");
                Clicks(designer, 0, 0, 10, 0);

                // Move: pick the line, right-click to end the selection, then base point and destination.
                Run(designer, "Move");
                // The command takes the line picked at (5, 0), the right-click ends the selection,
                // then base point (0, 0) and destination (3, 4) give an offset of (3, 4), so (0,
                // 0)-(10, 0) becomes (3, 4)-(13, 4).
                Click(designer, 5, 0);
                Click(designer, 5, 0, MouseButtons.Right);
                Click(designer, 0, 0);
                Click(designer, 3, 4);
                AssertPoints(Lines(designer).Single(), 3, 4, 13, 4);

                // Undo brings the line back to where it was before the move.
                Run(designer, "Undo");
                AssertPoints(Lines(designer).Single(), 0, 0, 10, 0);

                // Copy: the same clicks leave the line and add a copy at the destination.
                Run(designer, "Copy");
                Click(designer, 5, 0);
                Click(designer, 5, 0, MouseButtons.Right);
                Click(designer, 0, 0);
                // Unlike Move, Copy waits for more destinations, so a right-click ends it; the
                // offset (0, -6) puts the copy at (0, -6)-(10, -6).
                Click(designer, 0, -6);
                Click(designer, 0, -6, MouseButtons.Right);
                // Sorting by the first vertex's Y from highest to lowest puts the original (Y 0)
                // ahead of the copy (Y -6).
                Polyline[] lines = Lines(designer).OrderByDescending(l => l.Vertices[0].Y).ToArray();
                Assert.Equal(2, lines.Length);
                AssertPoints(lines[0], 0, 0, 10, 0);
                AssertPoints(lines[1], 0, -6, 10, -6);

                // Erase: pick the first line, right-click to erase it.
                Run(designer, "Erase");
                // The pick at (5, 0) hits the original, so the copy at Y -6 is the line that
                // remains.
                Click(designer, 5, 0);
                Click(designer, 5, 0, MouseButtons.Right);
                AssertPoints(Lines(designer).Single(), 0, -6, 10, -6);
            });
        }

        [Fact]
        public void MirrorOfARotatedArcLiesOnTheMirroredCurve()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                // A quarter arc about (10, 0), turned a quarter: it runs from (10, 5) to (5, 0).
                Arc arc = designer.EntManager.CreateArc(new Vector3(10, 0, 0), 5, 0, 90);
                arc.Orientation = 90;
                // The arc is added to the scene so that it is drawn and can be picked.
                designer.SceneAdd(new Entity[] { arc }, true);

                // Mirrored about the Y axis, the copy runs between (-10, 5) and (-5, 0).
                designer.StartCommand(designer.CMDController.GetCMDByName("Mirror"), new List<Entity> { arc });
                Click(designer, 0, 0);
                Click(designer, 0, 10);

                // The mirrored copy is the one arc whose ID differs from the original's.
                Arc copy = designer.EntManager.GetAllEntities().OfType<Arc>().Single(a => a.ID != arc.ID);
                Vector3[] ends = copy.GetVertices();
                // Both end points are sorted by X and wrapped in a throwaway polyline, so that
                // AssertPoints can check them with its 0.5 tolerance: (10, 5) mirrors to (-10, 5)
                // and (5, 0) to (-5, 0).
                AssertPoints(new Polyline(-1, new[] { ends.First(), ends.Last() }.OrderBy(v => v.X).ToArray()), -10, 5, -5, 0);
            });
        }

        [Fact]
        public void Arc_BowsTheSameWayForThirdPointsOnOneSideOfItsChord()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                // The chord runs from (0, 0) up to (10, 30); both third points lie left of it, one a
                // little above the start and one a little below.
                foreach (double y in new[] { 5.0, -5.0 })
                {
                    Run(designer, "Arc");
                    Click(designer, 0, 0);
                    Click(designer, 10, 30);
                    // The third point is (-20, 5) the first time and (-20, -5) the second time.
                    Click(designer, -20, y);
                }
                Arc[] arcs = designer.EntManager.GetAllEntities().OfType<Arc>().ToArray();
                Assert.Equal(2, arcs.Length);
                // Both arcs bow right of the chord, where 10 * y - 30 * x is negative.
                Assert.All(arcs, a =>
                {
                    Vector3[] v = a.GetVertices();
                    // The vertex at index Length / 2 is used as the arc's middle.
                    Vector3 middle = v[v.Length / 2];
                    // 10 * y - 30 * x is the cross product of the chord direction (10, 30) with
                    // the point; for the third point (-20, 5) it is 50 + 600 = 650, which is left,
                    // while a point such as (10, 0) gives -300, which is right.
                    Assert.True(10 * middle.Y - 30 * middle.X < 0, $"arc middle at ({middle.X:0.#}, {middle.Y:0.#})");
                });
            });
        }

        [Fact]
        public void DrawSchedule_ListsTheOneProductOfTheDesign()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                // The design holds exactly one product, NPP16 at the origin.
                PlaceOneControl(designer);

                Run(designer, "DrawSchedule");
                // The click at (30, 0) places the schedule; the check only needs some text in it
                // to read "NPP16".
                Click(designer, 30, 0);
                Assert.Contains(designer.EntManager.GetAllEntities().OfType<Text>(), t => t.Content == "NPP16");
            });
        }

        [Fact]
        public void LineEditEndedWithoutAnEdit_LeavesTheRectangleShownAndNoLine()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                var rect = designer.EntManager.CreateRectangle(new Vector3(5, 5, 0), 10, 10);
                designer.SceneAdd(new Entity[] { rect }, true);

                // Pick the rectangle's right edge, then right-click to end with nothing changed.
                Run(designer, "LineEdit");
                Click(designer, 10, 5);
                Click(designer, 10, 5, MouseButtons.Right);

                // Ending the edit must not leave a plain polyline behind.
                Assert.Empty(Lines(designer));
                var px = designer.RenderWindow.ModelLocationTo2D(new Display.Math.Vector3(10, 5, 0));
                // Picking at the pixel of (10, 5) must still return the rectangle's ID, which
                // shows it is still drawn; IDs are compared as uint, the type PickGetEntityIds
                // returns.
                Assert.Contains((uint)rect.ID, designer.PickGetEntityIds((int)Math.Round(px.X), (int)Math.Round(px.Y)));
            });
        }

        [Fact]
        public void OffsetOfAClosedLine_ClosesTheCopyAtItsEnd()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                // The five points repeat the first corner at the end, and Closed marks the line as
                // closed as well.
                Polyline square = designer.EntManager.CreateLine(new[] { new Vector3(10, 10, 0), new Vector3(10, 0, 0), new Vector3(0, 0, 0), new Vector3(0, 10, 0), new Vector3(10, 10, 0) });
                square.Closed = true;
                designer.SceneAdd(new Entity[] { square }, true);

                // Started on the selected square: a base point, then a destination to its right.
                designer.StartCommand(designer.CMDController.GetCMDByName("Offset"), new List<Entity> { square });
                Click(designer, 20, 5);
                Click(designer, 30, 5);

                // The copy is one unit outside: its four corners from the one nearest the square's
                // first, then that corner again.
                Polyline copy = Lines(designer).Single(l => l.ID != square.ID);
                // The square runs (10, 10), (10, 0), (0, 0), (0, 10); the expected copy goes round
                // the other way, (11, 11), (-1, 11), (-1, -1), (11, -1).
                AssertPoints(copy, 11, 11, -1, 11, -1, -1, 11, -1, 11, 11);
            });
        }

        [Fact]
        public void NGonEndedBeforeItsPoints_DrawsNothing()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                Run(designer, "nGon");
                // The right-click comes before any point has been given.
                Click(designer, 0, 0, MouseButtons.Right);
                Assert.Empty(Lines(designer));
                // The ?. operator lets a null current command pass the check too.
                Assert.NotEqual("nGon", designer.currentCommand?.Name);
            });
        }

        [Fact]
        public void ResetLabelStartedOnALine_LeavesTheProductsLabelsAlone()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                var product = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                // The insert at (20, 0) has its label attributes, and each one is marked as moved
                // by the user.
                ProductInsert insert = designer.EntManager.AddProductLocation(new Vector3(20, 0, 0), product);
                Assert.NotEmpty(insert.Attributes.Values);
                foreach (var attribute in insert.Attributes.Values)
                    attribute.UserMoved = true;
                // The line is made in the entity manager but never added to the scene, and it is
                // the only entity ResetLabel is started with.
                Polyline line = designer.EntManager.CreateLine(new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0) });

                designer.StartCommand(designer.CMDController.GetCMDByName("ResetLabel"), new List<Entity> { line });
                Assert.All(insert.Attributes.Values, a => Assert.True(a.UserMoved));
            });
        }

        [Fact]
        public void EraseRemovesACloudWhoseIDIsLinkedOnlyOnAnotherDrawing()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                var cloud = designer.EntManager.CreateRevisionCloud(1, new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 10, 0), new Vector3(0, 10, 0) },
                    System.Drawing.Color.Red, new LineStyle(1, LineStyle.openGLStyles.SOLID));
                // Entity IDs are per drawing: this correction's cloud is another drawing's entity.
                var correction = Project.Instance.CorrectionManager.CreateCorrection();
                // The IDs match a cloud on this drawing, but the correction is filed under a
                // different drawing ID, one higher than this designer's.
                correction.DrawingID = designer.DesignerID + 1;
                correction.CloudID = cloud.ID;

                // Erased as the Delete key erases a selection.
                new IXRARIX.OpenGLDesigner.Commands.Erase(designer).QuickErase(new Entity[] { cloud });
                Assert.Empty(designer.EntManager.GetAllEntities().OfType<RevisionCloud>());
            });
        }

        [Fact]
        public void LineBreak_OnTheSecondSegmentIsSizedByThatSegment()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                // Two straight segments: 10 along x, then 30 up y.
                Spline spline = designer.EntManager.CreateSplinePtsAndCps(new[]
                {
                    new Vector3(0, 0, 0), new Vector3(10.0 / 3, 0, 0), new Vector3(20.0 / 3, 0, 0), new Vector3(10, 0, 0),
                    new Vector3(10, 0, 0), new Vector3(10, 10, 0), new Vector3(10, 20, 0), new Vector3(10, 30, 0),
                });

                // Started on the selected spline: a right-click ends the selection, then the break point.
                designer.StartCommand(designer.CMDController.GetCMDByName("SplineBreak"), new List<Entity> { spline });
                // The right-click at (5, 0) ends the selection, and (10, 15) is halfway up the
                // second segment.
                Click(designer, 5, 0, MouseButtons.Right);
                Click(designer, 10, 15);

                // The width is one over the picked segment's length (30, sampled short of its end).
                LineBreak made = Assert.Single(spline.Breaks);
                // Segment 1 is the second segment, counted from zero.
                Assert.Equal(1, made.Segment);
                // The range runs from 1 / 30.5 ≈ 0.0328 to 1 / 29 ≈ 0.0345, which allows for
                // sampling a little short of 30; 1 / 10 = 0.1, the first segment's value, would
                // fall outside it.
                Assert.InRange(made.Width, 1 / 30.5, 1 / 29.0);
            });
        }

        [Fact]
        public void LineBreak_ARightClickAfterTheBreakAddsNoSecondBreak()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                // A single straight segment from (0, 0) to (30, 0).
                Spline spline = designer.EntManager.CreateSplinePtsAndCps(new[]
                {
                    new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(20, 0, 0), new Vector3(30, 0, 0),
                });

                designer.StartCommand(designer.CMDController.GetCMDByName("SplineBreak"), new List<Entity> { spline });
                Click(designer, 5, 0, MouseButtons.Right);
                Click(designer, 15, 0);
                // This right-click comes after the break at (15, 0) has been made, at the same
                // spot.
                Click(designer, 15, 0, MouseButtons.Right);

                Assert.Single(spline.Breaks);
            });
        }

        [Fact]
        public void SplineEdit_StartsOnAPreselectedSplineAndKeepsItWhenItIsClicked()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                Spline spline = designer.EntManager.CreateSplinePtsAndCps(new[]
                {
                    new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(20, 0, 0), new Vector3(30, 0, 0),
                });
                // Added to the scene so that clicks on it can pick it.
                designer.SceneAdd(new Entity[] { spline }, true);

                // The first click takes up the spline; the second lands on it away from its handles.
                BaseCommand edit = designer.CMDController.GetCMDByName("SplineEdit");
                designer.StartCommand(edit, new List<Entity> { spline });
                Click(designer, 5, 0);
                Click(designer, 5, 0);

                // Assert.Same requires the very same command instance to still be running after
                // both clicks.
                Assert.Same(edit, designer.currentCommand);
            });
        }

        [Fact]
        public void Trim_ASplineBoundaryTrimsNothing()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                Run(designer, "Line");
                // The line runs along Y 20 from x 0 to 30, and the spline added next runs along Y
                // 0.
                Clicks(designer, 0, 20, 30, 20);
                Spline spline = designer.EntManager.CreateSplinePtsAndCps(new[]
                {
                    new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(20, 0, 0), new Vector3(30, 0, 0),
                });
                designer.SceneAdd(new Entity[] { spline }, true);

                // The spline is picked as the boundary and the line as the object to trim.
                Run(designer, "Trim");
                // Left-click on the spline, right-click to end the boundary selection, left-click
                // on the line at (15, 20) and right-click to finish.
                Click(designer, 5, 0);
                Click(designer, 5, 0, MouseButtons.Right);
                Click(designer, 15, 20);
                Click(designer, 15, 20, MouseButtons.Right);

                AssertPoints(Lines(designer).Single(), 0, 20, 30, 20);
            });
        }

        /// <summary>The model point under the view pixel a click at (x, y) lands on.</summary>
        static Display.Math.Vector3 Picked(GLDesigner designer, double x, double y)
        {
            // The point goes from model to pixel, is rounded as Click rounds it, and is turned
            // back into a model point, which gives the point the command actually received.
            var px = designer.RenderWindow.ModelLocationTo2D(new Display.Math.Vector3(x, y, 0));
            return designer.RenderWindow.PixelLocationTo3D((int)Math.Round(px.X), (int)Math.Round(px.Y));
        }

        [Fact]
        public void Distance_MeasuresBetweenTwoPickedPoints()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();

                // The distance between the two picks shows as the title of the ribbon's Measure bar.
                Run(designer, "Distance");
                Click(designer, 0, 0);
                Click(designer, 30, 40);
                var a = Picked(designer, 0, 0);
                var b = Picked(designer, 30, 40);
                // The picked points are used instead of the ideal ones; the ideal distance from
                // (0, 0) to (30, 40) is sqrt(900 + 1600) = 50, and the range allows for pixel
                // rounding.
                double expected = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
                Assert.InRange(expected, 49.5, 50.5);
                // MeasureBars is a private field of LayoutDesigner, read through reflection; the
                // first bar's text must be the distance formatted by ToArchitectural in the
                // project's unit system.
                var measureBars = (List<DevComponents.DotNetBar.RibbonBar>)typeof(IXRARIX.BaseDesigner.LayoutDesigner)
                    .GetField("MeasureBars", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(designer);
                Assert.NotEmpty(measureBars);
                Assert.Equal(IXRARIX.Common.StringHelper.ToArchitectural(expected, false, Project.Instance.Units.IsImperial), measureBars[0].Text);
            });
        }

        [Fact]
        public void LineLine_FindsWhereTwoShortSquareLinesCross()
        {
            // Two lines 0.3 long, square to each other, cross at (0.15, 0.15).
            Display.Math.Vector3 crossing;
            // The first line is horizontal at y 0.15 from x 0 to 0.3 and the second is vertical at
            // x 0.15; LineLine returns true and gives the crossing through its out parameter. The
            // test needs no window thread.
            Assert.True(IXRARIX.OpenGLDesigner.DisplayMath.LineLine(new Display.Math.Vector3(0, 0.15, 0), new Display.Math.Vector3(0.3, 0.15, 0),
                new Display.Math.Vector3(0.15, 0, 0), new Display.Math.Vector3(0.15, 0.3, 0), out crossing));
            // The crossing's X and Y are compared to six decimal places.
            Assert.Equal(0.15, crossing.X, 6);
            Assert.Equal(0.15, crossing.Y, 6);
        }

        [Fact]
        public void Place_PutsProductsWhereClicked()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                var product = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                product.Catalog = "NPP16";

                // The toolbox hands the picked product to the Place command before starting it.
                var place = (IXRARIX.OpenGLDesigner.Commands.PlaceProduct)designer.CMDController.GetCMDByName("Place");
                // The product is handed over before StartCommand, as the toolbox does.
                place.product = product;
                designer.StartCommand(place);
                Click(designer, 0, 0);
                Click(designer, 20, 0);
                // Two left-clicks place two inserts, and the right-click at the second spot ends
                // the command.
                Click(designer, 20, 0, MouseButtons.Right);
                var inserts = designer.EntManager.GetAllProducts().ToArray();
                Assert.Equal(2, inserts.Length);
                Assert.All(inserts, i => Assert.Equal(product.ID, i.ProductID));
                // Sorting by X maps the inserts to the clicks at 0 and 20.
                var xs = inserts.Select(i => i.Basepoint.X).OrderBy(x => x).ToArray();
                Assert.InRange(xs[0], -0.5, 0.5);
                Assert.InRange(xs[1], 19.5, 20.5);
            });
        }

        [Fact]
        public void Place_RedrawsAProductWhoseSymbolChanged()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                PlaceOneControl(designer);

                // The symbol gains a line, as a regenerated symbol may, and the insert is drawn again.
                var insert = designer.EntManager.GetAllProducts().Single();
                var def = insert.BlockReference;
                // The block's symbol array gets one extra polyline from (0, 0) to (1, 0).
                def.Symbol = def.Symbol.Concat(new Entity[] { new Polyline(-1, new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0) }) }).ToArray();
                // The test has no assertion: it passes if redrawing the changed insert throws
                // nothing.
                designer.SceneAdd(new Entity[] { insert }, true);
            });
        }

        /// <summary>A control with two ports on the default CAT5 wire; nLight or not, as its connectivity says.</summary>
        static IXRARIX.BaseDesigner.Information.Product WiredControl(string catalog, bool isnLight)
        {
            var p = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
            p.Catalog = catalog;
            var cat5 = Project.Instance.ProductSchedule.GetDefaultWireType(true);
            // The rule is stored under the connections' wire type with the same ID as the default
            // wire type.
            p.SetConnectivityProperties(2, false, isnLight).WireConnectionRules[Project.Instance.Connections.GetWireType(cat5.ID)] = new IXRARIX.BaseDesigner.Products.WireConnectionRule(2);
            return p;
        }

        [Fact]
        public void PlaceOrientOnAWireThatCannotTakeTheProduct_LeavesTheWireAndItsEnds()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                var cat5 = Project.Instance.ProductSchedule.GetDefaultWireType(true);
                var src = designer.EntManager.AddProductLocation(new Vector3(0, 0, 0), WiredControl("SWITCH-DIM", true));
                var dest = designer.EntManager.AddProductLocation(new Vector3(40, 0, 0), WiredControl("SENSOR-CEILING", true));
                designer.SceneAdd(new Entity[] { src, dest }, true);
                // QuickConnect wires the source to the destination and has to report success; the
                // one spline in the drawing is then that wire.
                Assert.True(new IXRARIX.OpenGLDesigner.Commands.SmartConnect(designer).QuickConnect(src, dest, cat5));
                var wire = designer.EntManager.GetAllEntities().OfType<Spline>().Single();
                // SplineLineAtTime(0.5) gives a point on the wire, which is where the product is
                // dropped.
                var onWire = wire.SplineLineAtTime(0.5);

                // A product that is not nLight is dropped on the nLight wire with Place Orient: the
                // wire cannot be split for it, so the source and destination stay wired.
                var place = (IXRARIX.OpenGLDesigner.Commands.PlaceOrientProduct)designer.CMDController.GetCMDByName("PlaceOrient");
                place.product = WiredControl("DMX-NODE", false);
                // DoOrient is turned off before the command starts, so the single left-click and
                // the right-click are all the input it gets.
                place.DoOrient = false;
                designer.StartCommand(place);
                Click(designer, onWire.X, onWire.Y);
                Click(designer, onWire.X, onWire.Y, MouseButtons.Right);

                // The third insert is the dropped product, so the placement itself happens even
                // though the wire is not split.
                Assert.Equal(3, designer.EntManager.GetAllProducts().Count());
                // The connection tree is flattened with All to find the destination's node; its
                // parent must still be the source, and its wire must still exist.
                var node = Project.Instance.Connections.ConnectionTree.SelectMany(All).Single(n => n.Product.ID == dest.ID);
                Assert.Equal(src.ID, node.Parent.Product.ID);
                Assert.NotNull(designer.EntManager.GetEntity(node.WireID));
                // CanRedo must be false, so nothing is left to redo afterwards.
                Assert.False(designer.UndoRedo.CanRedo);
            });
        }

        [Fact]
        public void NppManyToOneWithAPanelNoLongerInTheSchedule_LeavesTheProductsAsTheyWere()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                var control = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                control.Catalog = "NPP16";
                var a = designer.EntManager.AddProductLocation(new Vector3(0, 0, 0), control);
                var b = designer.EntManager.AddProductLocation(new Vector3(20, 0, 0), control);
                designer.SceneAdd(new Entity[] { a, b }, true);
                // The panel the ribbon lists was taken out of the schedule since.
                var panel = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                panel.Catalog = "NPANEL";
                // The panel's ID is still known, but the panel is no longer in the schedule when
                // the command receives that ID.
                Project.Instance.ProductSchedule.RemoveProductFromSchedule(panel);

                var cmd = designer.CMDController.GetCMDByName("nppManyToOne");
                // The command takes the panel's ID as text in OptionalParameter and starts with
                // both inserts selected.
                cmd.OptionalParameter = panel.ID.ToString();
                designer.StartCommand(cmd, new List<Entity> { a, b });

                // Both inserts must still point to the original control.
                Assert.Equal(new[] { control.ID, control.ID }, designer.EntManager.GetAllProducts().Select(i => i.ProductID));
            });
        }

        /// <summary>
        /// A node comes first, followed by each child's subtree in order: a root with children A
        /// (which has child C) and B gives root, A, C, B.
        /// </summary>
        static IEnumerable<IXRARIX.BaseDesigner.Information.ConnectionNode> All(IXRARIX.BaseDesigner.Information.ConnectionNode n) =>
            new[] { n }.Concat(n.Children.SelectMany(All));

        // Calculate RF Signal over a room given to an nLight AIR radio: a device beyond the
        // radio's reach is reached through a device next to it by the first left-click of the
        // repeater step.
        [Fact]
        public void DebugRFCalculations_ARepeaterPassReachesAFarDeviceThroughANearOne()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                // A new project's ceiling, above the products.
                Project.Instance.Properties.ProjectCeilingHeight = 10;
                var rfProps = Project.Instance.RFProperties;
                // The room is 180 by 10, with its outline closed by repeating the first corner; it
                // gets drywall of thickness 5.
                var room = designer.EntManager.CreateRoom(new[] { new Vector3(0, 0, 0), new Vector3(180, 0, 0), new Vector3(180, 10, 0), new Vector3(0, 10, 0), new Vector3(0, 0, 0) }, "Office");
                rfProps.AssignRoomProperties(designer.DesignerID, room, new IXRARIX.BaseDesigner.RadioFrequency.MaterialThickness(rfProps.GetAllMaterials().First(m => m.Name == "Drywall").ID, 5), 0);
                var radio = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                radio.Catalog = "NECYD";
                // The radio is an nLight AIR access point; the device is also marked nLight AIR,
                // with its own connectivity settings.
                radio.SetConnectivityProperties(2, true).IsnLightAir = true;
                var device = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                device.Catalog = "RWS";
                device.SetConnectivityProperties(1).IsnLightAir = true;
                // The radio is at x 5, the near device at x 95 (90 away) and the far device at x
                // 165, which is 160 from the radio but only 70 from the near device.
                var ap = designer.EntManager.AddProductLocation(new Vector3(5, 5, 8), radio);
                designer.EntManager.AddProductLocation(new Vector3(95, 5, 8), device);
                var far = designer.EntManager.AddProductLocation(new Vector3(165, 5, 8), device);
                // The room is assigned to the access point, which is what gives the calculation a
                // radio to work from.
                Project.Instance.Connections.AirConnectionTree.AddRoomsToAccessPoint(ap.ID, designer.DesignerID, designer.DesignerID, new List<Room> { room }, true);

                // All calculations, then on to the repeater step, then one repeater pass.
                BaseCommand cmd = Run(designer, "DebugRFCalculations");
                Click(designer, 50, 50, MouseButtons.Right);
                Click(designer, 50, 50, MouseButtons.Right);
                Click(designer, 50, 50);
                // rfManager is a private field of the command, read through reflection.
                var rf = (IXRARIX.BaseDesigner.RadioFrequency.RFManager)cmd.GetType().GetField("rfManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cmd);
                // The results are keyed by the far insert and then by the access point insert; if
                // the entry is missing, the && makes the check fail as well.
                Assert.True(rf.RepeatedRadio2DeviceResults.TryGetValue(far, out var losses) && losses[ap] <= rf.StrongSignalCutoff);
            });
        }

        // Calculate RF Signal on a drawing without an nLight AIR radio: the right-click that runs
        // all calculations reports that they could not be made and the command waits for the
        // next click.
        [Fact]
        public void DebugRFCalculations_RunAllWithoutARadioEndsTheClick()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                BaseCommand cmd = Run(designer, "DebugRFCalculations");
                Click(designer, 50, 50, MouseButtons.Right);
                // The same command instance is still current after the right-click.
                Assert.Same(cmd, designer.currentCommand);
            });
        }

        [Fact]
        public void ZoomCommands_ChangeTheView()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                Run(designer, "Line");
                // The line's extents are recorded first so that ZoomIn can be compared with them.
                Clicks(designer, 0, 0, 40, 20);
                double extents = designer.RenderWindow.Extents;

                Run(designer, "ZoomIn");
                Assert.True(designer.RenderWindow.Extents < extents);

                // Zoom window: the two clicked corners span the view, and the zoom ends the command.
                Run(designer, "ZoomWindow");
                Click(designer, 10, 0);
                Click(designer, 20, 10);
                var low = designer.RenderWindow.ModelLocationTo2D(new Display.Math.Vector3(10, 0, 0));
                var high = designer.RenderWindow.ModelLocationTo2D(new Display.Math.Vector3(20, 10, 0));
                // The view's aspect ratio may fit only one side, so the check requires either side
                // to cover more than 90 % of the view; with an 800 px wide view, that means a span
                // over 720 px.
                Assert.True(Math.Abs(high.X - low.X) > View().Width * 0.9 || Math.Abs(high.Y - low.Y) > View().Height * 0.9, "the window's corners do not span the view");
                // The window's centre must be within 2 px of the view's horizontal centre; at 800
                // px wide, that is between 398 and 402.
                Assert.InRange((low.X + high.X) / 2, View().Width / 2.0 - 2, View().Width / 2.0 + 2);
                Assert.NotEqual("ZoomWindow", designer.currentCommand?.Name);

                // Zoom all fits the drawing: both ends of the line are in view.
                Run(designer, "ZoomAll");
                // After ZoomAll, each end of the line must fall inside the view, give or take one
                // pixel.
                foreach (var end in new[] { new Display.Math.Vector3(0, 0, 0), new Display.Math.Vector3(40, 20, 0) })
                {
                    var px = designer.RenderWindow.ModelLocationTo2D(end);
                    Assert.InRange(px.X, -1, View().Width + 1);
                    Assert.InRange(px.Y, -1, View().Height + 1);
                }
            });
        }

        [Fact]
        public void ToggleProduct_ShowsTheProductWhileItsLayerIsShown()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                PlaceOneControl(designer);
                int id = designer.EntManager.GetAllProducts().Single().ID;
                var layer = designer.EntManager.Layers.GetSystemLayerByType(IXRARIX.BaseDesigner.EntityManager.LayerManager.SystemLayers.Product);
                // The origin's pixel is taken once; a toggle does not move the view.
                var px = designer.RenderWindow.ModelLocationTo2D(new Display.Math.Vector3(0, 0, 0));

                // Each toggle shows or hides the product layer, and the product with it.
                for (int i = 0; i < 2; i++)
                {
                    Run(designer, "ToggleProduct");
                    bool shown = designer.PickGetEntityIds((int)Math.Round(px.X), (int)Math.Round(px.Y)).Contains((uint)id);
                    Assert.Equal(layer.Mode != IXRARIX.BaseDesigner.Drawing.Layer.Modes.Hidden, shown);
                }
            });
        }

        [Fact]
        public void ToggleCatalogDisplay_LabelsTheProductsOfEveryLayout()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                PlaceOneControl(designer);
                var product = Project.Instance.ProductSchedule.GetProduct(designer.EntManager.GetAllProducts().Single().ProductID);
                var other = new BaseDesignerData(-1, Guid.NewGuid(), "Level 2", false, BaseDesignerData.Kind.Layout);
                Project.Instance.RegisterNewDesignerData(Project.Instance.AddDesign("Floor 2"), other);
                // The layers are repaired again so that the new layout gets its system layers
                // before a product is put on it.
                Project.Instance.FixCorruptedLayers();
                // The product is put on the other layout through its own entity manager, not
                // through the active designer.
                other.EntMgr.AddProductLocation(new Vector3(10, 0, 0), product);

                // Each layout's products show the catalog number afterwards, not only the active one's.
                Run(designer, "ToggleCatalogDisplay");
                foreach (var insert in designer.EntManager.GetAllProducts().Concat(other.EntMgr.GetAllProducts()))
                {
                    // Every insert must have a visible Catalog attribute that reads NPP16.
                    Assert.True(insert.Attributes.ContainsKey("Catalog"));
                    Assert.Equal("NPP16", insert.Attributes["Catalog"].Value);
                    Assert.True(insert.Attributes["Catalog"].Visible);
                }
            });
        }

        /// <summary>A key pressed in the drawing's view.</summary>
        static void Key(Keys keys) =>
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(View(), new object[] { new KeyEventArgs(keys) });

        /// <summary>Select, Ctrl+A, Ctrl+C.</summary>
        static void CopyAll(GLDesigner designer)
        {
            // The copy's data file goes to the common data folder: the test's own folder.
            Project.Instance.Properties.CommonApplicationPath = Project.Instance.Properties.ProjectDataPath;
            // The Select command runs first so that the key presses go to selection.
            Run(designer, "Select");
            Key(Keys.Control | Keys.A);
            Key(Keys.Control | Keys.C);
        }

        /// <summary>Select, Ctrl+V and a click at (x, y) to place the copy; gives the entities the paste added.</summary>
        static Entity[] Paste(GLDesigner designer, double x, double y)
        {
            // The entity IDs are recorded before the paste; anything with an ID not in this set
            // counts as pasted.
            var before = new HashSet<int>(designer.EntManager.GetAllEntities().Select(e => e.ID));
            Run(designer, "Select");
            Key(Keys.Control | Keys.V);
            // The click after Ctrl+V places the pasted copy at (x, y).
            Click(designer, x, y);
            return designer.EntManager.GetAllEntities().Where(e => !before.Contains(e.ID)).ToArray();
        }

        [Fact]
        public void PasteGivesLineRoomAndTextEachACopy()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                Run(designer, "Line");
                Clicks(designer, 0, 0, 10, 0);
                Run(designer, "RoomPolygonal");
                Clicks(designer, 20, 0, 30, 0, 30, 10, 20, 10);
                // A text reading "Note" is placed at (0, 20), next to the line and the room.
                designer.SceneAdd(new Entity[] { designer.EntManager.CreateText(new Vector3(0, 20, 0), "Note") }, true);

                CopyAll(designer);
                // The copy is pasted 50 units below the originals.
                Entity[] pasted = Paste(designer, 0, -50);

                // The paste must hold exactly one plain line, one room and one text reading
                // "Note".
                Assert.Single(pasted.OfType<Polyline>(), e => !(e is Room));
                Assert.Single(pasted.OfType<Room>());
                Assert.Single(pasted.OfType<Text>(), t => t.Content == "Note");
            });
        }

        [Fact]
        public void PasteLeavesOutAZoneDeletedSinceTheCopy()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                Run(designer, "Line");
                Clicks(designer, 0, 0, 10, 0);
                Run(designer, "ZoneRectangle2pt");
                // The two clicks give opposite corners of the zone's rectangle, (20, 0) and (30,
                // 10).
                Click(designer, 20, 0);
                Click(designer, 30, 10);
                // The ID of the zones system layer, used later to spot pasted zone entities.
                int zonesLayer = designer.EntManager.Layers.GetSystemLayerByType(IXRARIX.BaseDesigner.EntityManager.LayerManager.SystemLayers.Zones).ID;
                Assert.Single(Project.Instance.ZoneManager.GetZonesByDrawing(designer.DesignerID));

                CopyAll(designer);
                // Erasing the zone's outline deletes the zone.
                Run(designer, "Erase");
                // (25, 0) lies on the bottom edge of the zone's outline.
                Click(designer, 25, 0);
                Click(designer, 25, 0, MouseButtons.Right);
                Assert.Empty(Project.Instance.ZoneManager.GetZonesByDrawing(designer.DesignerID));
                Entity[] pasted = Paste(designer, 0, -50);

                // The line is pasted; the deleted zone's outline and label are not.
                Assert.Equal(2, Assert.Single(pasted.OfType<Polyline>()).Vertices.Length);
                Assert.DoesNotContain(pasted, e => e.Layer == zonesLayer);
            });
        }

        [Fact]
        public void CycleBackgroundsShowsOneImportedDrawingAtATime()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                // The main window sets the program's version, which names the converter's folder.
                Project.currentVersion = new Version(1, 0);
                foreach (string name in new[] { "plan.dxf", "other.dxf" })
                {
                    string dxf = Path.Combine(Project.Instance.Properties.ProjectDataPath, name);
                    // A minimal DXF file made of group-code and value lines: an ENTITIES section
                    // holding one LINE on layer Walls from (0, 0, 0) (codes 10/20/30) to (10, 0,
                    // 0) (codes 11/21/31).
                    File.WriteAllText(dxf, string.Join("\n", "0", "SECTION", "2", "ENTITIES", "0", "LINE", "8", "Walls",
                        "10", "0", "20", "0", "30", "0", "11", "10", "21", "0", "31", "0", "0", "ENDSEC", "0", "EOF") + "\n");
                    // The imported entities are added to the scene as soon as each file is
                    // imported.
                    designer.SceneAdd(Project.Instance.CADController.ImportCADFile(dxf, designer.EntManager, designer), true);
                }
                // Each imported file becomes a child layer, named after the file, under the PDFimg
                // system layer, in import order.
                var backgrounds = designer.EntManager.Layers.GetSystemLayerByType(IXRARIX.BaseDesigner.EntityManager.LayerManager.SystemLayers.PDFimg).GetChildren;
                Assert.Equal(new[] { "plan.dxf", "other.dxf" }, backgrounds.Select(l => l.Name));

                Run(designer, "CycleBackgrounds");
                // The first run shows the second background and hides the first; the second run
                // turns back to the first.
                Assert.Equal("Hidden Editable", string.Join(" ", backgrounds.Select(l => l.Mode)));
                Run(designer, "CycleBackgrounds");
                Assert.Equal("Editable Hidden", string.Join(" ", backgrounds.Select(l => l.Mode)));
            });
        }

        [Fact]
        public void ConvertCadToImageReplacesTheDrawingWithItsPicture()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                // The scratch folder ends in '\' as the main window builds it.
                Project.Instance.Properties.ProjectTempPath = Project.Instance.Properties.ProjectDataPath.TrimEnd('/') + "\\";
                Run(designer, "Line");
                // Five points trace a closed 40 by 20 outline.
                Clicks(designer, 0, 0, 40, 0, 40, 20, 0, 20, 0, 0);
                var convert = (IXRARIX.OpenGLDesigner.Commands.ConvertCadToImage)designer.CMDController.GetCMDByName("ConvertCadToImage");
                // ImageWidth is set before StartCommand; the command then runs with no clicks.
                convert.ImageWidth = 400;
                designer.StartCommand(convert);

                // The converted lines are gone from the drawing, and a single image frame takes
                // their place.
                Assert.Empty(Lines(designer));
                var frame = designer.EntManager.GetAllEntities().OfType<ImageFrame>().Single();
                using (var picture = IXRARIX.Common.ImageHelper.LoadImageSafe(frame.Filename))
                {
                    // The outline's right and bottom edges are in the picture.
                    bool Dark(int x, int y) => picture.GetPixel(x, y).GetBrightness() < 0.5;
                    // At least one of the last four columns at mid-height is dark, which is the
                    // right edge; the next check does the same for the last four rows at
                    // mid-width, which is the bottom edge.
                    Assert.Contains(Enumerable.Range(picture.Width - 4, 4), x => Dark(x, picture.Height / 2));
                    Assert.Contains(Enumerable.Range(picture.Height - 4, 4), y => Dark(picture.Width / 2, y));
                }
            });
        }

        [Fact]
        public void Text_IsPlacedThroughItsEditor()
        {
            // Run hands back the lambda's result, so the designer opened on the window thread
            // reaches the test thread; the first text corner is clicked there.
            GLDesigner designer = WindowThread.Run(() =>
            {
                GLDesigner opened = OpenLayout();
                Run(opened, "Text");
                Click(opened, 0, 0);
                return opened;
            });
            // The second corner opens the text editor, a modal dialog: on the window thread.
            WindowThread.Post(() => Click(designer, 30, -10));
            Assert.True(WindowThread.WaitFor(() => Application.OpenForms.OfType<IXRARIX.BaseDesigner.PropertyPanel.TextEditor>().Any(f => f.Visible)), "no text editor");
            WindowThread.Run(() =>
            {
                // The text is entered and OK is clicked on the window thread, which closes the
                // modal dialog.
                var editor = Application.OpenForms.OfType<IXRARIX.BaseDesigner.PropertyPanel.TextEditor>().Single();
                editor.Controls.Find("textBoxX1", true).Single().Text = "Room 101";
                ((Button)editor.Controls.Find("bOK", true).Single()).PerformClick();
            });
            try
            {
                // The text is placed after the dialog returns, so the check polls until it
                // appears.
                Assert.True(WindowThread.WaitFor(() => designer.EntManager.GetAllEntities().OfType<Text>().Any(t => t.Content == "Room 101")), "no text placed");
            }
            finally
            {
                // Left as switching to another designer leaves it: a click in the shared view no
                // longer reaches its text.
                WindowThread.Run(() => designer.DeActivateDesigner());
            }
        }

        [Fact]
        public void ScaleByReferenceOnOnePoint_LeavesTheLineShown()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                Run(designer, "Line");
                Clicks(designer, 0, 0, 10, 0);

                // Pick the line, end the selection, then one point as both reference start and end.
                Run(designer, "ScaleByReference");
                Click(designer, 5, 0);
                Click(designer, 5, 0, MouseButtons.Right);
                Click(designer, 20, 20);
                // Both reference clicks land on (20, 20), so the reference has zero length.
                Click(designer, 20, 20);

                // The line must keep its points and, as the pick at its middle shows, still be
                // drawn.
                AssertPoints(Lines(designer).Single(), 0, 0, 10, 0);
                var px = designer.RenderWindow.ModelLocationTo2D(new Display.Math.Vector3(5, 0, 0));
                Assert.Contains((uint)Lines(designer).Single().ID, designer.PickGetEntityIds((int)Math.Round(px.X), (int)Math.Round(px.Y)));
            });
        }

        [Fact]
        public void ArrayOfAProduct_HasTheProductGroupsRefreshed()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = OpenLayout();
                PlaceOneControl(designer);
                // The lookups are refreshed before the array, and the flag is read after it.
                Project.Instance.ProdGroupManager.RefreshLookups();

                // The product is arrayed over a drag of 20 at the spacing of 8: copies at 8 and 16.
                designer.StartCommand(designer.CMDController.GetCMDByName("Array"), new List<Entity> { designer.EntManager.GetAllProducts().Single() });
                Click(designer, 0, 0);
                Click(designer, 20, 0);

                // The drawing must then hold the original product and two copies.
                Assert.Equal(3, designer.EntManager.GetAllProducts().Count());
                Assert.True(Project.Instance.ProdGroupManager.lookupNeedsRefresh);
            });
        }
    }
}
