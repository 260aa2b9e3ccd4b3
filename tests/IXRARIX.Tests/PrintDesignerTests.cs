/*
 * Tests for the print page designer and for backstage printing. PrintDesignerTests build a fresh
 * project on the window thread with OpenSheet, open a PrintDesigner on a print page linked to one
 * layout, and drive the designer's commands by sending mouse events through Click. The designer it
 * opens is kept in a static field so that Dispose can deactivate and dispose it after each test.
 * BackstagePrintTests work on the running main window instead: they add print pages through the
 * project explorer, open the backstage on a tab by setting private fields through reflection, and
 * answer the save dialog by finding its controls. Each class is placed in an xUnit collection, so
 * tests that share these singletons do not run at the same time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.PrintPageDesigner.PageItems;
using Xunit;

namespace IXRARIX.Tests
{
    using Design = IXRARIX.Project.Design;
    using Project = IXRARIX.Project.Project;
    using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

    /// <summary>
    /// The print page designer as the project explorer opens it: a project with one layout drawing
    /// (a 40 x 30 ft room outline) and one print page linked to it.
    /// </summary>
    // Tests that use the project singleton run one at a time.
    [Collection("Project singleton")]
    public class PrintDesignerTests : IDisposable
    {
        /// <summary>
        /// OpenSheet is static, so it cannot reach the test instance; it stores the designer here,
        /// and the instance's Dispose finds it here.
        /// </summary>
        private static PrintDesigner opened;

        // The page's window is closed, and with it the drawing window it holds, so the next
        // designer opens a fresh one.
        public void Dispose()
        {
            // The designer's controls are deactivated and disposed on the window thread. The null
            // checks cover a test whose OpenSheet threw before it could set the field.
            WindowThread.Run(() =>
            {
                opened?.DeActivateDesigner();
                opened?.Dispose();
            });
            // The field is cleared even when the test opened nothing, so the next Dispose never
            // reaches a designer that has already been disposed.
            opened = null;
        }

        /// <summary>
        /// CallerFilePath supplies the compile-time path of this source file, so callers must not
        /// pass the argument. The loop climbs parent folders until one holds IXRARIX.sln, and
        /// returns null if it reaches the root without finding it.
        /// </summary>
        private static string RepoRoot([System.Runtime.CompilerServices.CallerFilePath] string source = "")
        {
            string dir = Path.GetDirectoryName(source);
            while (dir != null && !File.Exists(Path.Combine(dir, "IXRARIX.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        private static PrintDesigner OpenSheet(out BaseDesignerData layout)
        {
            // Each sheet gets its own temp folder, named with a GUID in "N" form (32 hex digits).
            // The path ends with a separator because the paths below join onto it by plain string
            // concatenation.
            string scratch = Path.Combine(Path.GetTempPath(), "print_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(scratch);

            // CreateProject resets the singleton. The paths are set before OpenProject and the
            // managers' openers run, and the shared data is read from the repository's data/Common
            // folder.
            Project.Instance.CreateProject();
            Project p = Project.Instance;
            p.Properties.CommonApplicationPath = Path.Combine(RepoRoot(), "data", "Common") + Path.DirectorySeparatorChar;
            // The concatenation depends on the separator that ends the line above:
            // ".../data/Common/" + "Products" + "/".
            p.Properties.CommonProductsPath = p.Properties.CommonApplicationPath + "Products" + Path.DirectorySeparatorChar;
            p.Properties.ProjectDataPath = scratch;
            p.Properties.ProjectTempPath = scratch;
            p.Properties.Title = "Clinic Renovation";
            p.OpenProject(scratch, false, null);
            p.OpenSOOManager(scratch);
            p.OpenGlobalLayers(scratch);
            p.OpenCorrectionsManager(scratch);
            // The design list and the designer-data map start empty, so the layout and the page
            // added below are the project's only drawings.
            p.Designs = new List<Design>();
            p.DesignerData = new Dictionary<int, BaseDesignerData>();
            p.InitializeDesignerIDMgr();

            Design floor = p.AddDesign("Floor 1");
            // The layout is created with ID -1 and is registered under the "Floor 1" design before
            // its entities are drawn.
            layout = new BaseDesignerData(-1, Guid.NewGuid(), "Level 1", false, BaseDesignerData.Kind.Layout);
            p.RegisterNewDesignerData(floor, layout);
            // The basepoint is the centre, which is how the crop test reads bounds, so the room
            // spans 0 to 40 in X and 0 to 30 in Y.
            layout.EntMgr.CreateRectangle(new Vector3(20, 15, 0), 40, 30);

            Design packet = p.AddPrintPacket();
            var page = new PrintDesignerData(-1, Guid.NewGuid(), "LC1");
            p.RegisterNewDesignerData(packet, page);
            // The page's link to the layout is what the ribbon's selected-layout bar and the title
            // block's sheet number read in the tests below.
            page.LinkedLayoutIDs = new List<int> { layout.ID };

            // The designer gets the page's data and becomes the project's active designer before
            // it is activated.
            var designer = new PrintDesigner("Page", "", -1, null);
            designer.SetDesignerData(page, false);
            p.ActiveDesigner = designer;
            // The project has no risers, so none wait to be generated when the page opens.
            p.RiserManager.regenerationRequired = false;
            designer.ActivateDesigner();
            // The designer is recorded for Dispose only once activation has returned.
            opened = designer;
            return designer;
        }

        /// <summary>
        /// The click count is 0 for a move with no button and 1 for a press. The wheel delta is
        /// always 0.
        /// </summary>
        private static MouseEventArgs Mouse(MouseButtons button, int x, int y) => new MouseEventArgs(button, button == MouseButtons.None ? 0 : 1, x, y, 0);

        /// <summary>
        /// Moves to a pixel and left-clicks it, as the drawing window hands its mouse events to the
        /// running command.
        /// </summary>
        private static void Click(PrintDesigner designer, int x, int y)
        {
            // The command is captured once, so the move, the press and the release all reach the
            // same command object, even if the release finishes it.
            BaseCommand cmd = designer.currentCommand;
            // The move puts the cursor on the pixel first, so the press and the release land where
            // the command last tracked the cursor.
            cmd.HandleMouseMove(Mouse(MouseButtons.None, x, y));
            cmd.HandleMouseDown(Mouse(MouseButtons.Left, x, y));
            cmd.HandleMouseUp(Mouse(MouseButtons.Left, x, y));
        }

        private static LayoutDrawingPageItem PlaceLayout(PrintDesigner designer, BaseDesignerData layout)
        {
            // PlaceDrawing takes the layout's ID as a string. The same two clicks, at pixels
            // (100,300) and (400,300), are reused by every test that places the view.
            designer.StartCommand("PlaceDrawing", layout.ID.ToString());
            Assert.IsType<PlaceDrawing>(designer.currentCommand);
            Click(designer, 100, 300);
            Click(designer, 400, 300);
            // Assert.Single fails if the clicks placed no view or more than one, and otherwise
            // returns the view.
            return Assert.Single(designer.PageItems.ItemList.OfType<LayoutDrawingPageItem>());
        }

        [Fact]
        public void PlaceDrawingPutsTheLayoutOnThePageAtAnArchitecturalScale()
        {
            WindowThread.Run(() =>
            {
                PrintDesigner designer = OpenSheet(out BaseDesignerData layout);

                LayoutDrawingPageItem view = PlaceLayout(designer, layout);

                Assert.Equal(layout.ID, view.DrawingID);
                Assert.Equal("Level 1", view.Label);
                Assert.True(view.ArchNum > 0);
                // The scale is the architectural fraction as a decimal divided by ScaleFromValue.
                // For example, 1/4 read as 0.25 with ScaleFromValue 48 gives about 0.0052083,
                // checked to 9 places.
                Assert.Equal(BaseDrawingItem.DecimalFromArch(view.ArchNum, view.ArchDenom) / view.ScaleFromValue, view.Scale, 9);
                // The page holds the view as one insert of a block made from the drawing's visible entities.
                Assert.Same(view.BlockInstance, designer.EntManager.GetEntity(view.BlockInstance.ID));
                // The insert carries the view's scale, while the symbol keeps drawing units: the
                // room inside it is still 40 wide.
                Assert.Equal(view.Scale, view.BlockInstance.ShapeScale, 9);
                Rectangle room = Assert.Single(view.BlockInstance.BlockReference.Symbol.OfType<Rectangle>());
                Assert.Equal(40, room.Width, 6);
                // The detail label (number, drawing name and rule) is drawn beside the block.
                Assert.Contains(view.DrawData.OfType<Text>(), t => t.Content == "Level 1");
                // Looking the item up from its block entity returns the same view object, which is
                // how a selected entity leads back to its page item.
                Assert.Same(view, designer.PageItems.GetPageItemFromEntities(view.BlockInstance));
            });
        }

        [Fact]
        public void SelectedLayoutBarPlacesTheLinkedLayoutsDrawingAndLegendFromItsButtons()
        {
            WindowThread.Run(() =>
            {
                PrintDesigner designer = OpenSheet(out BaseDesignerData layout);

                // The ribbon's selected layout bar shows the linked layout, and its buttons carry its id.
                Assert.Equal("Level 1", designer.UIUpdater.ribbonDesign.Text);
                // The ribbon button starts PlaceDrawing without the test passing any ID. The
                // linked layout's ID comes from the button, and the view is placed by the same two
                // clicks as PlaceLayout.
                designer.UIUpdater.btnDrawing.RaiseClick();
                Assert.IsType<PlaceDrawing>(designer.currentCommand);
                Click(designer, 100, 300);
                Click(designer, 400, 300);
                // The legend command needs only one click, at (200,200), to place its block.
                designer.UIUpdater.btnLegend2.RaiseClick();
                Click(designer, 200, 200);

                Assert.Equal(layout.ID, Assert.Single(designer.PageItems.ItemList.OfType<LayoutDrawingPageItem>()).DrawingID);
                LegendPageItem legend = Assert.Single(designer.PageItems.ItemList.OfType<LegendPageItem>());
                // The legend lists exactly one drawing, the linked layout.
                Assert.Equal(new[] { layout.ID }, legend.DrawingIDs);
                Assert.NotNull(legend.BlockInstance);
                Assert.Same(legend.BlockInstance, designer.EntManager.GetEntity(legend.BlockInstance.ID));
            });
        }

        [Fact]
        public void MoveThenEraseAPageItem()
        {
            WindowThread.Run(() =>
            {
                PrintDesigner designer = OpenSheet(out BaseDesignerData layout);
                LayoutDrawingPageItem view = PlaceLayout(designer, layout);
                // The basepoint is captured before the move, so the shift can be measured
                // afterwards.
                Vector3 before = view.Basepoint;

                // MovePrint starts with the view's block already selected. The expected shift is
                // converted from the same pixels the clicks use, so it is in drawing units
                // whatever the zoom.
                designer.StartCommand(designer.CMDController.GetCMDByName("MovePrint"), new List<Entity> { view.BlockInstance });
                Vector3 from = designer.ConvertPixelLocTo3D(250, 300);
                Vector3 to = designer.ConvertPixelLocTo3D(300, 260);
                Click(designer, 250, 300);
                Click(designer, 300, 260);

                // For example, from (5,2) to (7,4) gives moved = (2,2), so the item's X and Y must
                // each grow by 2, and the block's basepoint X must follow the item.
                Vector3 moved = to - from;
                Assert.Equal(before.X + moved.X, view.X, 6);
                Assert.Equal(before.Y + moved.Y, view.Y, 6);
                Assert.Equal(view.X, view.BlockInstance.Basepoint.X, 6);

                // The print erase takes the whole item, with its entities.
                designer.StartCommand(designer.CMDController.GetCMDByName("PrintErase"), new List<Entity> { view.BlockInstance });
                // PrintErase already has its selection from StartCommand, so Execute runs it with
                // no clicks.
                designer.currentCommand.Execute();

                Assert.Empty(designer.PageItems.ItemList.OfType<LayoutDrawingPageItem>());
                // After the erase, the block's ID no longer resolves to an entity in the page's
                // manager.
                Assert.Null(designer.EntManager.GetEntity(view.BlockInstance.ID));
            });
        }

        [Fact]
        public void CropDrawingClipsTheViewToThePickedWindowInsideTheDrawing()
        {
            WindowThread.Run(() =>
            {
                PrintDesigner designer = OpenSheet(out BaseDesignerData layout);
                LayoutDrawingPageItem view = PlaceLayout(designer, layout);
                // The placed block's bounds are taken before cropping, as the outer limit for the
                // clip window.
                Rectangle placed = view.BlockInstance.GetBounds();

                designer.StartCommand(designer.CMDController.GetCMDByName("CropDrawing"), new List<Entity> { view.BlockInstance });
                // The second corner lies far outside the drawing, so the window is cut back to its edge.
                Vector3 corner = designer.ConvertPixelLocTo3D(200, 280);
                Click(designer, 200, 280);
                // The pixel (2000,-2000) lies far to the right of the view and above the window's
                // top edge.
                Click(designer, 2000, -2000);

                Assert.NotNull(view.ClippingPath);
                Assert.Same(view.ClippingPath, view.BlockInstance.ClippingPath);
                Rectangle window = view.ClippingPath.GetBounds();
                // Bounds are centred, so the left edge is Basepoint.X - Width/2. For example, a
                // centre at 12 with width 8 puts the left edge at 8, which must equal the first
                // corner's X.
                Assert.Equal(corner.X, window.Basepoint.X - window.Width / 2, 6);
                // The right edge must lie between the first corner and the placed block's right
                // edge, plus a 1e-6 tolerance.
                Assert.InRange(window.Basepoint.X + window.Width / 2, corner.X, placed.Basepoint.X + placed.Width / 2 + 1e-6);
            });
        }

        [Fact]
        public void NoteTemplateIsSavedAndPlacedFromItsFile()
        {
            WindowThread.Run(() =>
            {
                PrintDesigner designer = OpenSheet(out BaseDesignerData layout);
                var note = new NotePageItem(designer.PageItems) { Title = "General Notes", Body = "All devices by others." };
                // The note template is written to a uniquely named XML file in the temp folder.
                string file = Path.Combine(Path.GetTempPath(), "note_" + Guid.NewGuid().ToString("N") + ".xml");
                designer.noteController.Save(note, file);

                // Reading the file back through the static reader returns the same title and body
                // that Save wrote.
                var read = NoteController.ReadNoteFromFile(file);
                Assert.Equal("General Notes", read.title);
                Assert.Equal("All devices by others.", read.body);

                // PlaceNote takes the template's path, and one click places the note.
                designer.StartCommand("PlaceNote", file);
                Click(designer, 150, 150);

                NotePageItem placed = Assert.Single(designer.PageItems.ItemList.OfType<NotePageItem>());
                Assert.Equal("General Notes", placed.Title);
                Assert.NotNull(placed.BlockInstance);
                // The note's body is drawn as a Text entity inside its block's symbol.
                Assert.Contains(placed.BlockInstance.BlockReference.Symbol.OfType<Text>(), t => t.Content == "All devices by others.");
            });
        }

        [Fact]
        public void TitleBlockIsFilledFromProjectProperties()
        {
            WindowThread.Run(() =>
            {
                PrintDesigner designer = OpenSheet(out BaseDesignerData layout);
                // The properties are changed after the page is open, so only ApplyProjectSettings
                // can bring them into the title block.
                var props = Project.Instance.Properties;
                props.Title = "North Clinic";
                props.CreatedBy = "Jane Q Public";
                props.PreparedFor = "City Health";
                props.ProjectNumber = "24-117";
                props.City = "Springfield";
                props.State = "IL";
                var title = new TitleBlockPageItem(designer.PageItems);
                // The title block must be in the page's controller, because that is where
                // ApplyProjectSettings finds it.
                designer.PageItems.AddPageItemToController(title);

                designer.PrintData.ApplyProjectSettings(false, true);

                Assert.Equal("North Clinic", title.title);
                // The expected value is the initial of each word of CreatedBy, and the location is
                // "City, State".
                Assert.Equal("JQP", title.createdBy);
                Assert.Equal("City Health", title.preparedFor);
                Assert.Equal("Springfield, IL", title.location);
                Assert.Equal("24-117", title.projectNumber);
                // One linked layout: the sheet is named after it.
                Assert.Equal("Level 1", title.sheetNumber);
            });
        }

        // Portrait keeps a bottom strip an eighth of the block high; landscape a right strip 2 wide.
        [Fact]
        public void TitleBlockStripFollowsThePageOrientationAtOnce()
        {
            WindowThread.Run(() =>
            {
                // Settings belong to the page's print controller, and the title block reads them
                // on each Update.
                PrintDesigner designer = OpenSheet(out BaseDesignerData layout);
                var settings = designer.PrintData.PrintController.Settings;
                settings.LandScape = false;
                var title = new TitleBlockPageItem(designer.PageItems);
                designer.PageItems.AddPageItemToController(title);
                title.Update();
                // Comparing tuples checks the orientation flag and the strip size in one
                // assertion. For example, a block 16 high gives a portrait strip of 2.
                Assert.Equal((false, title.Height / 8), (title.Horizontal, title.gutterSize));

                settings.LandScape = true;
                title.Update();
                Assert.Equal((true, 2d), (title.Horizontal, title.gutterSize));

                // Switching back to portrait and calling Update again must restore the portrait
                // strip, not keep the landscape width of 2.
                settings.LandScape = false;
                title.Update();
                Assert.Equal((false, title.Height / 8), (title.Horizontal, title.gutterSize));
            });
        }

        [Fact]
        public void PropertiesFollowTheSelectionBackToAnEarlierItem()
        {
            WindowThread.Run(() =>
            {
                PrintDesigner designer = OpenSheet(out BaseDesignerData layout);
                LayoutDrawingPageItem view = PlaceLayout(designer, layout);
                var note = new NotePageItem(designer.PageItems) { Title = "General Notes", Body = "All devices by others." };
                designer.PageItems.AddPageItemToController(note);

                // The selection moves view, then note, then view. The last call must leave the
                // view as the only selected object, not the earlier note.
                designer.PrintProperties.SetPageItemProperties(new BasePageItem[] { view });
                designer.PrintProperties.SetPageItemProperties(new BasePageItem[] { note });
                designer.PrintProperties.SetPageItemProperties(new BasePageItem[] { view });

                Assert.Same(view, Assert.Single(designer.PrintProperties.SelectedObjects));
            });
        }

        [Fact]
        public void RoomViewLeavesTheDrawingItsOwnLayers()
        {
            WindowThread.Run(() =>
            {
                PrintDesigner designer = OpenSheet(out BaseDesignerData layout);
                // The room is a 10 by 8 rectangle named "Office". The view's bounds, from (1,8) to
                // (6,4), lie inside it.
                Room room = layout.EntMgr.CreateRoom(new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 8, 0), new Vector3(0, 8, 0) }, "Office");
                // The layout's layer manager reference is taken before Update, so its identity can
                // be compared afterwards.
                var layers = layout.EntMgr.Layers;
                var item = new RoomLayoutItem(designer.PageItems) { DrawingID = layout.ID, RoomID = room.ID, BoundsPt1 = new Vector3(1, 8, 0), BoundsPt2 = new Vector3(6, 4, 0) };
                designer.PageItems.AddPageItemToController(item);

                item.Update();

                Assert.NotNull(item.BlockInstance);
                // The view renders with its own copy; the drawing keeps the manager it had.
                Assert.Same(layers, layout.EntMgr.Layers);
                // The item's LayerMgr is a different object from the layout's manager.
                Assert.NotSame(item.LayerMgr, layout.EntMgr.Layers);
            });
        }

        [Theory]
        [InlineData("1/4\"", 1, 4, 0.25)]
        [InlineData("3/32", 3, 32, 0.09375)]
        [InlineData("1", 1, 1, 1.0)]
        [InlineData("1 1/2", 3, 2, 1.5)]
        [InlineData("N/A", 0, 0, 0.0)]
        [InlineData("1/0", 0, 0, 0.0)]
        public void ArchitecturalScalesAreReadAsInchFractions(string text, int num, int denom, double value)
        {
            // ParseArchScale returns the decimal and sets the numerator and denominator. "1 1/2"
            // becomes the improper fraction 3/2 = 1.5, and the inch mark is ignored. Text that is
            // not a number, and a zero denominator, both give 0 with 0/0.
            Assert.Equal(value, BaseDrawingItem.ParseArchScale(text, out int n, out int d), 9);
            Assert.Equal(num, n);
            Assert.Equal(denom, d);
        }

        [Fact]
        public void SheetSizeFollowsThePageSettingsAndOrientation()
        {
            WindowThread.Run(() =>
            {
                PrintDesigner designer = OpenSheet(out BaseDesignerData layout);
                var settings = designer.PrintData.PrintController.Settings;
                // The page size is given in hundredths, so 1100 by 1700 becomes paper bounds of 11
                // by 17.
                settings.PageWidth = 1100;
                settings.PageHeight = 1700;

                settings.LandScape = false;
                Rectangle portrait = designer.PageItems.GetPaperBounds();
                // Landscape swaps the sides: 17 wide and 11 long.
                settings.LandScape = true;
                Rectangle landscape = designer.PageItems.GetPaperBounds();

                Assert.Equal(11, portrait.Width, 9);
                Assert.Equal(17, portrait.Length, 9);
                Assert.Equal(17, landscape.Width, 9);
                Assert.Equal(11, landscape.Length, 9);
            });
        }

        [Fact]
        public void PageItemsSurviveSaveAndOpenWithTheirIdsAndScale()
        {
            WindowThread.Run(() =>
            {
                PrintDesigner designer = OpenSheet(out BaseDesignerData layout);
                LayoutDrawingPageItem view = PlaceLayout(designer, layout);
                string dir = Path.Combine(Path.GetTempPath(), "items_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(dir);

                // Save writes the items into the folder. Open reads them back into a new
                // controller bound to the same print data. The local named opened hides the static
                // field.
                designer.PageItems.Save(dir);
                PageItemController opened = designer.PageItems.Open(dir, designer.PrintData);

                LayoutDrawingPageItem copy = Assert.Single(opened.ItemList.OfType<LayoutDrawingPageItem>());
                Assert.Equal(view.ID, copy.ID);
                Assert.Equal(view.Guid, copy.Guid);
                Assert.Equal(view.DrawingID, copy.DrawingID);
                Assert.Equal(view.ArchNum, copy.ArchNum);
                Assert.Equal(view.ArchDenom, copy.ArchDenom);
                Assert.Equal(view.Scale, copy.Scale, 9);
                Assert.Same(opened, copy.Controller);
                // A copy gets a new id above every item on the sheet and draws nothing of the original's.
                BasePageItem dup = designer.PageItems.CopyPageItem(view);
                Assert.True(dup.ID > view.ID);
                Assert.Null(dup.DrawData);
            });
        }
    }

    /// <summary>
    /// Backstage Print in the running main window (VisualControls BackStagePrint): the project's print pages in
    /// its list, the page-size list, and "To PDF" answered through the save dialog.
    /// </summary>
    [Collection("Main window")]
    public class BackstagePrintTests : IDisposable
    {
        /// <summary>
        /// Each test instance takes the main window from StartTests.MainWindow.
        /// </summary>
        private readonly VisualControls.frmMain form = StartTests.MainWindow();

        // The backstage closes and the window goes back to its layout, as the other main-window tests expect it.
        public void Dispose() => ShowTab(form, null);

        /// <summary>
        /// Each child control is returned, followed by all of its own descendants, recursively, so
        /// controls nested at any depth are found.
        /// </summary>
        internal static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));

        /// <summary>The project's supplemental packet holds two print pages, added as the explorer's New Page adds them.</summary>
        internal static List<PrintDesignerData> TwoPrintPages(VisualControls.frmMain form) => WindowThread.Run(() =>
        {
            // The loop adds pages only until the supplemental packet holds two, so calling this
            // again in a later test adds none.
            while (Project.Instance.GetSupplementalPrintPackage().DesignerDataIDs.Count < 2)
                form.projectExplorer1.AddPrintPage();
            Project.Instance.Properties.Title = "Clinic Renovation";
            Project.Instance.Properties.CreatedBy = "QA";
            // The method returns every print designer data the project has, in the project's
            // order.
            return Project.Instance.GetPrintDesignerData().Cast<PrintDesignerData>().ToList();
        });

        /// <summary>
        /// The field is read by name through reflection, whether it is public or private.
        /// </summary>
        private static object Field(VisualControls.frmMain form, string name) => typeof(VisualControls.frmMain).GetField(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);

        /// <summary>Opens the backstage (File) on a tab (by its field name), or closes it (null), as clicks do.</summary>
        internal static void ShowTab(VisualControls.frmMain form, string tab) => WindowThread.Run(() =>
        {
            ((DevComponents.DotNetBar.ButtonItem)Field(form, "buttonFile")).Expanded = tab != null;
            // For a tab, the File button is expanded first and then the named SuperTabItem is
            // selected.
            if (tab != null)
                ((DevComponents.DotNetBar.SuperTabControl)Field(form, "SubmittalTab")).SelectedTab = (DevComponents.DotNetBar.SuperTabItem)Field(form, tab);
            else
                form.projectExplorer1.ActivateDesignerForData(Project.Instance.GetLayoutDesignerData().First());
        });

        /// <summary>Answers the program's save (or open) dialog as a user does: the file name typed, then Save (or Open).</summary>
        internal static void SaveAs(string title, string file, string button = "Save")
        {
            // WaitFor polls until a visible form carries the title. The lambda assigns that form
            // to dialog, so the window-thread step below can use it.
            Form dialog = null;
            Assert.True(WindowThread.WaitFor(() => (dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == title)) != null), "no '" + title + "' dialog");
            WindowThread.Run(() =>
            {
                // The file name box is taken to be the first visible combo box with DropDown
                // style. The button is matched by its text.
                All(dialog).OfType<ComboBox>().First(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                All(dialog).OfType<Button>().First(b => b.Text == button).PerformClick();
            });
        }

        [Fact]
        public void PrintTabPreviewsTheFirstPageInItsShape()
        {
            // The null-conditional gives a null size when no preview image has been set, and the
            // assertion reports that case.
            List<PrintDesignerData> pages = TwoPrintPages(form);
            ShowTab(form, "tabPrint");
            var preview = WindowThread.Run(() => form.pnlPreviewContainer.BackgroundImage?.Size);
            Assert.True(preview.HasValue, "no preview shown");
            var settings = pages[0].PrintController.Settings;
            // Integer arithmetic is used, and ±1 pixel covers truncation. For example, width 550 ×
            // 1700 / 1100 = 850.
            Assert.InRange(preview.Value.Height, preview.Value.Width * settings.PageHeight / settings.PageWidth - 1, preview.Value.Width * settings.PageHeight / settings.PageWidth + 1);
        }

        [Fact]
        public void ToPdfWritesTheListedPagesAtTheSizeChosenInTheList()
        {
            List<PrintDesignerData> pages = TwoPrintPages(form);
            ShowTab(form, "tabPrint");
            // The list starts with "Select All", followed by one entry per page, "space title -
            // page name", in the same order as pages.
            Assert.Equal(new[] { "Select All" }.Concat(pages.Select(p => Project.Instance.GetSpaceFromDesignerID(p.ID).Title + " - " + p.Name)),
                WindowThread.Run(() => form.listPrintPages.Items.Cast<ListViewItem>().Select(i => i.Text).ToList()));
            // Choosing the first size sets every page to 1100 by 1700.
            WindowThread.Run(() => form.drpPageSize.SelectedIndex = 0);
            Assert.All(pages, p => Assert.Equal(new[] { 1100, 1700 }, new[] { p.PrintController.Settings.PageWidth, p.PrintController.Settings.PageHeight }));

            string file = Path.Combine(Path.GetTempPath(), "print_" + Guid.NewGuid().ToString("N") + ".pdf");
            // The click is posted rather than run, so the test thread stays free to answer the
            // save dialog the click opens.
            WindowThread.Post(() => form.btnPrintNow.PerformClick());
            SaveAs("Select File Location...", file);
            // The wait lasts until the file exists and the button's text is back to "To PDF", with
            // a limit of 120.
            Assert.True(WindowThread.WaitFor(() => File.Exists(file) && form.btnPrintNow.Text == "To PDF", 120), "no PDF written");

            using (var pdf = PdfSharpCore.Pdf.IO.PdfReader.Open(file, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.Import))
            {
                Assert.Equal(pages.Count, pdf.PageCount);
                // 11 by 17 inches at 72 points per inch gives 792 by 1224 points. Sorting the two
                // sides makes the check hold for either orientation.
                Assert.All(pdf.Pages.Cast<PdfSharpCore.Pdf.PdfPage>(), pg => Assert.Equal(new[] { 792.0, 1224.0 }, new[] { pg.Width.Point, pg.Height.Point }.OrderBy(v => v)));
            }
        }
    }
}
