/*
 * Drives the program's shared main window as a user would and checks the resulting
 * Project.Instance state. Most facts start from a blank project on the Start list, act through
 * ribbon buttons, backstage pages, explorer commands and simulated mouse clicks, then assert on
 * the project's entities, schedule, files or open windows. WindowThread.Run executes work on the
 * window thread and waits for it. WindowThread.Post only queues the work, so an action that opens
 * a modal box can be followed by Answer, which finds the box by its title and replies through its
 * buttons. Non-public fields and methods are reached by reflection, and the "Main window"
 * collection keeps these facts from running in parallel with the others that share the window.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner.Cloud;
using LANVATIA.Cloud;
using LANVATIA.Cloud.CloudJson;
using Xunit;

namespace IXRARIX.Tests
{
    using Product = IXRARIX.BaseDesigner.Information.Product;
    using Project = IXRARIX.Project.Project;
    using Vector3 = IXRARIX.BaseDesigner.Drawing.Vector3;

    // Projects in one run of the program (VisualControls with IXRARIX.BaseDesigner): the main window's Start list, drawing,
    // the save prompt's flag, Save, the recent files list, and the explorer's DC hub pages, as a user reaches them.
    [Collection("Main window")]
    public class ProjectTests : IClassFixture<CatalogServiceFixture>
    {
        /// <summary>
        /// Returns a path in a shared temp folder and deletes any file already at that path, so
        /// each fact starts without it. The folder is created first because File.Delete throws when
        /// the directory is missing, though not when only the file is.
        /// </summary>
        static string Temp(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ixrarix-projects");
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.Delete(path);
            return path;
        }

        /// <summary>
        /// Flattens a DotNetBar item tree depth first, each item before its SubItems, recursively.
        /// A bar holding a container with two buttons yields the container, then the first button,
        /// then the second.
        /// </summary>
        static System.Collections.Generic.IEnumerable<BaseItem> Items(System.Collections.IEnumerable items) =>
            items.Cast<BaseItem>().SelectMany(i => new[] { i }.Concat(Items(i.SubItems)));

        /// <summary>
        /// Picks the first button in the flattened tree whose Tag string passes the predicate.
        /// Items without a Tag are skipped, and First throws when nothing matches, which fails the
        /// fact.
        /// </summary>
        static ButtonItem Item(ItemPanel panel, Func<string, bool> tag) =>
            Items(panel.Items).OfType<ButtonItem>().First(i => i.Tag != null && tag(i.Tag.ToString()));

        // A click as the user's mouse gives it, at the model point (x, y) of the drawing's view.
        internal static void Click(IXRARIX.OpenGLDesigner.OpenGLDesigner designer, double x, double y, MouseButtons button = MouseButtons.Left)
        {
            // The view control is a non-public static field of OpenGLDesigner, so GetValue takes
            // null and every designer shares the same control.
            var view = typeof(IXRARIX.OpenGLDesigner.OpenGLDesigner).GetField("OpenGLCtl", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // The render window maps the model point to pixels, so the mouse events land where the
            // model coordinates are drawn.
            var px = designer.RenderWindow.ModelLocationTo2D(new Display.Math.Vector3(x, y, 0));
            // The protected Control handlers are invoked in the order move, down, up. The move
            // carries no button and a click count of 0, so the cursor is placed before the press;
            // down and up carry the button and a count of 1, at the pixel rounded to the nearest
            // integer.
            foreach (var step in new[] { Tuple.Create("OnMouseMove", MouseButtons.None), Tuple.Create("OnMouseDown", button), Tuple.Create("OnMouseUp", button) })
                typeof(Control).GetMethod(step.Item1, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view,
                    new object[] { new MouseEventArgs(step.Item2, step.Item2 == MouseButtons.None ? 0 : 1, (int)Math.Round(px.X), (int)Math.Round(px.Y), 0) });
        }

        // A modal window the action opened, found by its title, answered through its own controls.
        internal static void Answer(string title, Action<Form> answer)
        {
            // Assigned inside the wait's lambda, so the form that met the condition is the one
            // answered and then watched.
            Form dialog = null;
            // Matches only a visible form whose title is exactly the given one. The action that
            // opens it is Posted by callers, so this wait can run while the modal box is up.
            Assert.True(WindowThread.WaitFor(() => (dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == title)) != null), "no window '" + title + "'");
            WindowThread.Run(() => answer(dialog));
            // Waiting until the box is hidden ensures the answer was accepted before the caller
            // goes on.
            Assert.True(WindowThread.WaitFor(() => !dialog.Visible), "window '" + title + "' stayed open");
        }

        /// <summary>
        /// The '&amp;' mnemonic markers are stripped before comparing, so a button labelled
        /// "&amp;No" matches "No". Only visible buttons count, and the first match is clicked.
        /// </summary>
        static void Press(Form form, string text) =>
            BackstagePrintTests.All(form).OfType<Button>().First(b => b.Visible && b.Text.Replace("&", "") == text).PerformClick();

        // New from the Start list; a project an earlier test left changed is not saved.
        static void NewFromStartList(VisualControls.frmMain form)
        {
            // The current project is captured so its replacement can be detected by reference.
            var before = WindowThread.Run(() => Project.Instance);
            // Posted rather than Run, because the click may open the modal "Save?" prompt.
            WindowThread.Post(() => Item(form.listProjTemplates, t => t.EndsWith("Blank Project.vsp")).RaiseClick());
            Form prompt = null;
            // Either a save prompt appears, or the new project is ready: a different instance, the
            // window enabled, no open in progress and an active designer present. The wait allows
            // 60 units of WaitFor's timeout.
            Assert.True(WindowThread.WaitFor(() => (prompt = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Save?")) != null
                || (Project.Instance != before && form.Enabled && !form.OpenSave.isOpening && Project.Instance.ActiveDesigner != null), 60), "no new project");
            // The prompt shows only when the previous project had unsaved changes; answering No
            // discards them.
            if (prompt != null)
                Answer("Save?", d => Press(d, "No"));
            // This wait covers the path where the prompt was answered and the new project is still
            // being built.
            Assert.True(WindowThread.WaitFor(() => Project.Instance != before && form.Enabled && !form.OpenSave.isOpening && Project.Instance.ActiveDesigner != null, 60), "no new project");
        }

        // Another project, then the saved one again from the recent files: the box named must not
        // show on the way (answered OK if it does, so that the window is left free).
        static void ReopenWithout(VisualControls.frmMain form, string saved, string box)
        {
            // A new project first, so the reopen replaces a different project rather than the
            // saved one that is still open.
            NewFromStartList(form);
            // The recent-files item is matched by a Tag equal to the full saved path.
            WindowThread.Post(() => Item(form.listOpenRecentProject, t => t == saved).RaiseClick());
            Form shown = null;
            // Waits for whichever comes first, the named box or the saved file being open and the
            // window free again.
            Assert.True(WindowThread.WaitFor(() => (shown = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == box)) != null
                || (Project.Instance.Properties.FileName == saved && !form.OpenSave.isOpening && form.Enabled), 60), "not opened");
            // The box is answered before the assertion, so a failure does not leave a modal window
            // blocking later facts.
            if (shown != null)
                Answer(box, d => Press(d, "OK"));
            Assert.Null(shown);
        }

        // Save from the backstage: a project from a template is saved as a new file, named in the save dialog.
        static void SaveAs(VisualControls.frmMain form, string saved)
        {
            // btnSave_scb is a non-public field, so it is read by reflection.
            var save = (ButtonItem)typeof(VisualControls.frmMain).GetField("btnSave_scb", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            WindowThread.Post(() => save.RaiseClick());
            // A project made from a template has no file yet, so Save opens "Save Project As...".
            Answer("Save Project As...", d =>
            {
                // The file-name box is the visible editable combo box, the only one in DropDown
                // style.
                BackstagePrintTests.All(d).OfType<ComboBox>().First(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).Text = saved;
                Press(d, "Save");
            });
            // Saving counts as done when the last open file is the new path and the window's dirty
            // flag is cleared.
            Assert.True(WindowThread.WaitFor(() => form.OpenSave.LastOpenFile == saved && !form.isDirty, 30), "not saved");
            Assert.True(File.Exists(saved));
        }

        /// <summary>
        /// Counts the Polyline entities in the first layout's entity manager. Callers wrap it in
        /// WindowThread.Run, and First throws when the project has no layout.
        /// </summary>
        static int Lines() => Project.Instance.GetLayoutDesignerData().First().EntMgr.GetAllEntities().Count(e => e is IXRARIX.BaseDesigner.Drawing.Polyline);

        [Fact]
        public void NewFromTemplateDrawnIsMarkedChangedSavedAndOpensAgainWithItsDrawing()
        {
            var form = StartTests.MainWindow();
            string saved = Temp("drawn.vsp");

            // New from the Start list: a second project in this run of the program.
            NewFromStartList(form);
            // Cast to OpenGLDesigner so that Click can map model points through its render window.
            var designer = WindowThread.Run(() => (IXRARIX.OpenGLDesigner.OpenGLDesigner)Project.Instance.ActiveDesigner);
            Assert.Equal(0, WindowThread.Run(() => Lines()));
            // A freshly created project starts unchanged.
            Assert.False(form.isDirty);

            // Drawing a line marks the project changed.
            WindowThread.Run(() =>
            {
                // The Line command is found by its CommandParameter among the buttons of the main
                // window's bars and of the designer's bars.
                StartTests.Buttons(StartTests.Bars(form).Concat(StartTests.Bars(designer)).SelectMany(b => b.Items.Cast<BaseItem>()))
                    .First(b => (b.CommandParameter as string) == "Line").RaiseClick();
                // Left clicks at (0,0), (100,0) and (100,50) give the line's points, and the right
                // click ends the command, leaving exactly one polyline.
                Click(designer, 0, 0);
                Click(designer, 100, 0);
                Click(designer, 100, 50);
                Click(designer, 100, 50, MouseButtons.Right);
            });
            Assert.Equal(1, WindowThread.Run(() => Lines()));
            Assert.True(WindowThread.Run(() => Project.Instance.IsDirty && form.isDirty), "drawing left the project unchanged");

            // Save: a project from a template is saved as a new file.
            SaveAs(form, saved);

            // Another new project, then the saved one again from the recent files, with its line.
            NewFromStartList(form);
            Assert.Equal(0, WindowThread.Run(() => Lines()));
            // Run rather than Post, so the open has finished by the time FileName is read.
            WindowThread.Run(() => Item(form.listOpenRecentProject, t => t == saved).RaiseClick());
            Assert.Equal(saved, WindowThread.Run(() => Project.Instance.Properties.FileName));
            Assert.Equal(1, WindowThread.Run(() => Lines()));
            // A project just opened from its file is unchanged, both in the project and in the
            // window's flag.
            Assert.False(WindowThread.Run(() => Project.Instance.IsDirty || form.isDirty));
        }

        // Controls and a luminaire placed, saved and opened again: the open's cleanup finds every insert's
        // product valid, so no insert is re-pointed and no "ERROR" product is added.
        [Fact]
        public void ControlsAndLuminairesSavedAndOpenedAgainKeepTheirProducts()
        {
            var form = StartTests.MainWindow();
            string saved = Temp("products.vsp");
            NewFromStartList(form);
            // Each placed insert becomes "Type Label" of its product, sorted so the comparison
            // ignores order. Duplicates are kept, so two inserts of one control give two equal
            // entries.
            Func<string[]> inserts = () => Project.Instance.GetLayoutDesignerData().First().EntMgr.GetAllProducts()
                .Select(i => Project.Instance.ProductSchedule.GetProduct(i.ProductID)).Select(p => p.Type + " " + p.Label).OrderBy(t => t).ToArray();
            var placed = WindowThread.Run(() =>
            {
                var layout = Project.Instance.GetLayoutDesignerData().First().EntMgr;
                // One control placed twice and one luminaire placed once give the three entries
                // asserted below.
                var control = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                var luminaire = Project.Instance.ProductSchedule.AddNewCustomLuminaire();
                layout.AddProductLocation(new IXRARIX.BaseDesigner.Drawing.Vector3(0, 0, 0), control);
                layout.AddProductLocation(new IXRARIX.BaseDesigner.Drawing.Vector3(10, 0, 0), control);
                layout.AddProductLocation(new IXRARIX.BaseDesigner.Drawing.Vector3(0, 10, 0), luminaire);
                return inserts();
            });
            Assert.Equal(3, placed.Length);
            SaveAs(form, saved);

            // "Automatic Cleanup" would show if the open had to repair inserts whose product it
            // found invalid.
            ReopenWithout(form, saved, "Automatic Cleanup");
            // An equal sorted list means every insert still resolves to a product with the same
            // type and label.
            Assert.Equal(placed, WindowThread.Run(inserts));
            Assert.DoesNotContain(WindowThread.Run(() => Project.Instance.ProductSchedule.Items), p => p.Label == "ERROR");
        }

        // The settings page filled a second time (as Restore Defaults fills it again) disposes every
        // panel of the first fill.
        [Fact]
        public void SettingsFilledAgainDisposeEveryPanelOfTheFirstFill()
        {
            var form = StartTests.MainWindow();
            WindowThread.Run(() =>
            {
                // flowSettingsApplication is the non-public panel that holds the settings panels.
                var flow = (Control)typeof(VisualControls.frmMain).GetField("flowSettingsApplication", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                var fill = typeof(VisualControls.frmMain).GetMethod("FillProperties", BindingFlags.NonPublic | BindingFlags.Instance);
                // First fill. ToList takes a snapshot, so the second fill cannot change the list
                // being checked.
                fill.Invoke(form, null);
                var first = flow.Controls.Cast<Control>().ToList();
                // More than one panel, so the check covers several controls.
                Assert.True(first.Count > 1);

                fill.Invoke(form, null);

                // Each control of the first fill must be disposed, not merely removed from the
                // panel.
                Assert.All(first, c => Assert.True(c.IsDisposed));
            });
        }

        [Fact]
        public void RecentFileThatNoLongerExistsIsNotOpenedAndCanBeDroppedFromTheList()
        {
            var form = StartTests.MainWindow();
            string gone = Temp("gone.vsp");
            // The file exists while it is added to the recent list, and FillRecentsUI then
            // rebuilds the list's items from it.
            File.WriteAllText(gone, "");
            WindowThread.Run(() =>
            {
                VisualControls.BackStage.RecentFilesAndPlaces.AddFileToMRU(gone, form);
                VisualControls.BackStage.RecentFilesAndPlaces.FillRecentsUI(form);
            });
            // Listed while it was there, then removed behind the program's back.
            File.Delete(gone);
            // Captured to show that the failed open leaves the same project instance in place.
            var project = WindowThread.Run(() => Project.Instance);

            WindowThread.Post(() => Item(form.listOpenRecentProject, t => t == gone).RaiseClick());
            // The "Error" box offers to drop the entry; Yes removes it.
            Answer("Error", d => Press(d, "Yes"));

            Assert.Same(project, WindowThread.Run(() => Project.Instance));
            Assert.DoesNotContain(gone, form.settings.RecentFiles);
            // gone.Equals(i.Tag) also handles items whose Tag is null.
            Assert.False(WindowThread.Run(() => Items(form.listOpenRecentProject.Items).Any(i => gone.Equals(i.Tag))));
        }

        // Two products placed in the layout, each opened with the schedule's Edit in turn: the
        // second Edit reuses the open symbol designer, which must come to the front again.
        [Fact]
        public void SecondSymbolEditInTheScheduleShowsTheSymbolDesigner()
        {
            var form = StartTests.MainWindow();
            // btnSymbolEdit is a non-public Button of the schedule designer.
            var edit = typeof(IXRARIX.BaseDesigner.ScheduleDesigner.BaseScheduleDesigner).GetField("btnSymbolEdit", BindingFlags.NonPublic | BindingFlags.Instance);
            // The labels "SW A" and "SW B" are placed at x = 0 and x = 10 (10 * i), and ToList
            // forces the creation inside Run.
            var products = WindowThread.Run(() => new[] { "SW A", "SW B" }.Select((label, i) =>
            {
                var p = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                p.Label = label;
                Project.Instance.GetLayoutDesignerData().First().EntMgr.AddProductLocation(new IXRARIX.BaseDesigner.Drawing.Vector3(10 * i, 0, 0), p);
                return p;
            }).ToList());
            foreach (var p in products)
            {
                WindowThread.Run(() =>
                {
                    // The schedule is activated on each pass, bringing it in front of the symbol
                    // designer the previous pass opened.
                    form.projectExplorer1.ActivateDesignerForData(Project.Instance.ProductSchedule);
                    var schedule = (IXRARIX.BaseDesigner.ScheduleDesigner.BaseScheduleDesigner)Project.Instance.ActiveDesigner;
                    // The row is selected by product ID, so Edit opens that product's symbol.
                    schedule.SelectProductRow(p.ID);
                    ((Button)edit.GetValue(schedule)).PerformClick();
                });
                // Passes only when the symbol designer shows this product and is the window's
                // active MDI child.
                Assert.True(WindowThread.WaitFor(() => Project.Instance.ActiveDesigner is IXRARIX.ControlsDesigner.Schedule.SymbolDesigner s
                    && s.SourceProduct == p && form.ActiveMdiChild == s), "the symbol designer of " + p.Label + " is not shown");
            }
            // The layout is made active again so that later facts find a layout designer active.
            WindowThread.Run(() => form.projectExplorer1.ActivateDesignerForData(Project.Instance.GetLayoutDesignerData().First()));
        }

        [Fact]
        public void DeletingTheOpenLayoutInTheExplorerClosesIt()
        {
            var form = StartTests.MainWindow();
            // The first layout is the one expected to become active after the deletion.
            var first = WindowThread.Run(() => Project.Instance.GetLayoutDesignerData().First());
            var added = WindowThread.Run(() =>
            {
                // The new layout is added to the same space as the first one.
                var data = form.projectExplorer1.AddLayout(Project.Instance.GetSpaceFromDesignerID(first.ID));
                // The tree is refreshed, the layout opened and its node selected, so that Delete
                // targets it.
                form.projectExplorer1.UpdateProjectExplorer();
                form.projectExplorer1.ActivateDesignerForData(data);
                form.projectExplorer1.SelectActiveDesignerNode();
                return data;
            });
            Assert.Equal(added.ID, WindowThread.Run(() => Project.Instance.ActiveDesigner.DesignerID));

            // Posted, because Delete opens a modal confirmation box.
            WindowThread.Post(() => form.projectExplorer1.btnDelete.RaiseClick());
            Answer("Delete", d => Press(d, "Yes"));
            // After the deletion the first layout becomes the active designer again.
            Assert.True(WindowThread.WaitFor(() => Project.Instance.ActiveDesigner.DesignerID == first.ID), "the deleted layout is still open");
            // The Tag is compared by reference against the deleted layout's data object.
            Assert.DoesNotContain(WindowThread.Run(() => form.tabStrip1.Tabs.Cast<TabItem>().Select(t => t.Tag).ToList()), tag => tag == added);
        }

        [Fact]
        public void PurgeRemovesAProductNoDesignUses()
        {
            var form = StartTests.MainWindow();
            string purged = Temp("purged.vsp");
            // used is placed in the layout, while unused exists only in the schedule.
            var (used, unused) = WindowThread.Run(() =>
            {
                var u = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                Project.Instance.GetLayoutDesignerData().First().EntMgr.AddProductLocation(new IXRARIX.BaseDesigner.Drawing.Vector3(0, 0, 0), u);
                return (u, Project.Instance.ProductSchedule.AddNewCustomControl(null, false));
            });
            BackstagePrintTests.ShowTab(form, "tabPurge");
            try
            {
                // Only the unused-products option is set before the purge.
                WindowThread.Run(() => form.chkUnusedProducts.Checked = true);
                WindowThread.Post(() => form.btnDoPurge.PerformClick());
                Answer("Ready to Purge?", d => Press(d, "Yes"));
                // After the purge a "Save Project As..." dialog asks for a file;
                // BackstagePrintTests.SaveAs answers it with the given path.
                BackstagePrintTests.SaveAs("Save Project As...", purged);
                Assert.True(WindowThread.WaitFor(() => form.OpenSave.LastOpenFile == purged, 60), "the purged project was not saved");
                Assert.DoesNotContain(unused, WindowThread.Run(() => Project.Instance.ProductSchedule.Items.ToList()));
                Assert.Contains(used, WindowThread.Run(() => Project.Instance.ProductSchedule.Items.ToList()));
            }
            finally
            {
                // Resets the option and closes the backstage even when an assertion fails, so
                // later facts start from the default state.
                WindowThread.Run(() => form.chkUnusedProducts.Checked = false);
                BackstagePrintTests.ShowTab(form, null);
            }
        }

        // DC Hub Schedules (the explorer's Generate menu): a page per placed DC hub of the catalog
        // service, in the supplemental package, named after the hub.
        [Fact]
        public void DCHubSchedulesGivesAPagePerPlacedHub()
        {
            var form = StartTests.MainWindow();
            // With the backstage closed, the layout is the active designer cast below.
            BackstagePrintTests.ShowTab(form, null);
            var hubs = WindowThread.Run(() =>
            {
                var layout = (IXRARIX.BaseDesigner.LayoutDesigner)Project.Instance.ActiveDesigner;
                // The hub product is added by the catalog code "DCHUB" through the products tool
                // box, which relies on the catalog service fixture.
                var hub = ((IXRARIX.ControlsDesigner.SidePanels.ProductsToolBoxPanel)layout.ToolBoxPanel).AddProductByCatalog("DCHUB");
                // Two hubs are placed at (0,60) and (30,60), and their insert IDs are kept.
                var placed = new[] { 0.0, 30 }.Select(x => layout.EntManager.AddProductLocation(new IXRARIX.BaseDesigner.Drawing.Vector3(x, 60, 0), hub).ID).ToList();
                ((ButtonItem)typeof(VisualControls.SidePanels.ProjectExplorer).GetField("btnGenerateDCHubSchedules", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form.projectExplorer1)).RaiseClick();
                return placed;
            });
            // Names of the print designer pages listed in the supplemental print package.
            var pages = WindowThread.Run(() => Project.Instance.GetPrintDesignerData().Where(d => Project.Instance.GetSupplementalPrintPackage().DesignerDataIDs.Contains(d.ID)).Select(d => d.Name).ToList());
            // Each placed hub needs a page named "DC Hub Schedule " followed by its insert ID.
            Assert.All(hubs, id => Assert.Contains("DC Hub Schedule " + id, pages));
        }

        /// <summary>
        /// Reads Project.Instance.ActiveDesigner when called, so it must run on the window thread
        /// after the wanted designer is active.
        /// </summary>
        static ButtonItem RibbonButton(VisualControls.frmMain form, string command) =>
            StartTests.Buttons(StartTests.Bars(form).Concat(StartTests.Bars(Project.Instance.ActiveDesigner)).SelectMany(b => b.Items.Cast<BaseItem>()))
                .First(b => (b.CommandParameter as string) == command);

        /// <summary>
        /// A custom control with its Catalog set; it is not placed anywhere.
        /// </summary>
        static Product Control(string catalog)
        {
            Product p = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
            p.Catalog = catalog;
            return p;
        }

        [Fact]
        public void CalculateRFRunsAgainAfterItsFirstRun()
        {
            var form = StartTests.MainWindow();
            NewFromStartList(form);
            // Declared outside Run so the result dictionaries can be checked after both runs.
            IXRARIX.BaseDesigner.Drawing.ProductInsert gone = null, goneRadio = null;
            WindowThread.Run(() =>
            {
                // Two nLight AIR access points and two devices they reach, under the ceiling.
                var layout = ((IXRARIX.BaseDesigner.LayoutDesigner)Project.Instance.ActiveDesigner).EntManager;
                Product radio = Control("NECYD");
                radio.SetConnectivityProperties(2, true).IsnLightAir = true;
                Product device = Control("RWS");
                device.SetConnectivityProperties(1).IsnLightAir = true;
                // Four inserts 10 apart at height 8; the third and fourth are kept for removal
                // after the first run.
                layout.AddProductLocation(new Vector3(5, 5, 8), radio);
                layout.AddProductLocation(new Vector3(15, 5, 8), device);
                gone = layout.AddProductLocation(new Vector3(25, 5, 8), device);
                goneRadio = layout.AddProductLocation(new Vector3(35, 5, 8), radio);
                // Keeps the RF window open after it completes, so the wait below can find it with
                // Close enabled.
                Project.Instance.settings.User.CloseRFCalcsOnComplete = false;
            });
            for (int run = 1; run <= 2; run++)
            {
                WindowThread.Post(() => RibbonButton(form, "CalculateRF").RaiseClick());
                Form done = null;
                // A run counts as finished when a visible RF calculations window has an enabled
                // Close button.
                Assert.True(WindowThread.WaitFor(() => (done = Application.OpenForms.OfType<IXRARIX.ControlsDesigner.DesignerClasses.frmRFCalculations>()
                    .FirstOrDefault(f => f.Visible && BackstagePrintTests.All(f).OfType<Button>().Any(b => b.Text == "Close" && b.Enabled))) != null, 60), "RF calculation " + run + " did not finish");
                WindowThread.Run(() => Press(done, "Close"));
                Assert.True(WindowThread.WaitFor(() => !done.Visible), "the RF window stayed open");
                // A calculated device and a calculated radio deleted between the runs leave no results behind.
                if (run == 1)
                    WindowThread.Run(() =>
                    {
                        ((IXRARIX.BaseDesigner.LayoutDesigner)Project.Instance.ActiveDesigner).EntManager.RemoveEntity(gone);
                        ((IXRARIX.BaseDesigner.LayoutDesigner)Project.Instance.ActiveDesigner).EntManager.RemoveEntity(goneRadio);
                    });
            }
            // The layout's RF manager is read after the second run.
            var rf = WindowThread.Run(() => ((IXRARIX.BaseDesigner.LayoutDesigner)Project.Instance.ActiveDesigner).RFManager);
            // Neither the removed device nor the removed radio may remain as a key, nor may the
            // radio remain in any device's inner results.
            Assert.False(rf.Radio2DeviceResults.ContainsKey(gone));
            Assert.False(rf.Radio2GridResults.ContainsKey(goneRadio));
            Assert.DoesNotContain(rf.Radio2DeviceResults.Values, losses => losses.ContainsKey(goneRadio));
        }

        // Calculate RF's first steps over two drywall rooms side by side: the straight path from
        // the radio to a device in the next room crosses the wall the rooms share once, so it
        // loses as much as the same path out through the radio room's outer wall.
        [Fact]
        public void RFPathThroughTheWallOfTwoRoomsLosesOneWall()
        {
            var form = StartTests.MainWindow();
            NewFromStartList(form);
            var losses = WindowThread.Run(() =>
            {
                var designer = (IXRARIX.BaseDesigner.LayoutDesigner)Project.Instance.ActiveDesigner;
                var rfProps = Project.Instance.RFProperties;
                // Drywall with a thickness of 5, given to both rooms.
                var drywall = new IXRARIX.BaseDesigner.RadioFrequency.MaterialThickness(rfProps.GetAllMaterials().First(m => m.Name == "Drywall").ID, 5);
                // Rooms span x 0..10 and 10..20, sharing the wall at x = 10. Each outline repeats
                // its first point to close it.
                foreach (double x in new[] { 0.0, 10.0 })
                    rfProps.AssignRoomProperties(designer.DesignerID, designer.EntManager.CreateRoom(new[] { new Vector3(x, 0, 0), new Vector3(x + 10, 0, 0),
                        new Vector3(x + 10, 10, 0), new Vector3(x, 10, 0), new Vector3(x, 0, 0) }, "Office"), drywall, 0);
                Product radio = Control("NECYD");
                radio.SetConnectivityProperties(2, true).IsnLightAir = true;
                Product device = Control("RWS");
                device.SetConnectivityProperties(1).IsnLightAir = true;
                // Radio at (5,5,8) in the first room, device at (15,5,8) in the second.
                var placed = designer.EntManager.AddProductLocation(new Vector3(5, 5, 8), radio);
                designer.EntManager.AddProductLocation(new Vector3(15, 5, 8), device);

                // A separate RFManager, prepared in the order geometry, devices, then grid points,
                // before any loss is calculated.
                var rf = new IXRARIX.BaseDesigner.RadioFrequency.RFManager(designer.DesignerID);
                rf.LoadGeometry();
                rf.LoadDevices();
                rf.GenerateGridPoints();
                // Both paths are 10 long: towards (15,5) they cross the shared wall at x = 10, and
                // towards (-5,5) the outer wall at x = 0.
                return new[] { rf.CalculateDirectLossBetweenTwoPoints(placed.Basepoint, new Vector3(15, 5, 8)), rf.CalculateDirectLossBetweenTwoPoints(placed.Basepoint, new Vector3(-5, 5, 8)) };
            });
            // Equal to 6 decimal places.
            Assert.Equal(losses[1], losses[0], 6);
        }

        // A room copied in the drawing gets RF settings of its own: editing the copy's wall
        // material leaves the original room's alone.
        [Fact]
        public void CopiedRoomsWallMaterialIsItsOwn()
        {
            var form = StartTests.MainWindow();
            NewFromStartList(form);
            var walls = WindowThread.Run(() =>
            {
                var designer = (IXRARIX.BaseDesigner.LayoutDesigner)Project.Instance.ActiveDesigner;
                var rfProps = Project.Instance.RFProperties;
                var room = designer.EntManager.CreateRoom(new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 10, 0), new Vector3(0, 10, 0), new Vector3(0, 0, 0) }, "Office");
                // The original room's RF settings, with a wall thickness of 5.
                var original = rfProps.AssignRoomProperties(designer.DesignerID, room, new IXRARIX.BaseDesigner.RadioFrequency.MaterialThickness(rfProps.GetAllMaterials().First(m => m.Name == "Drywall").ID, 5), 0);
                // CopyEntsToDictionary maps each source entity to its copy, so indexing by room
                // gives the copied room.
                var copy = designer.EntManager.CopyEntsToDictionary(new IXRARIX.BaseDesigner.Drawing.Entity[] { room })[room];

                // Setting the copy's thickness to 8 must leave the original at 5.
                rfProps.GetRoomProperties(designer.DesignerID, copy.ID).WallDefault.Thickness = 8;
                return original.WallDefault.Thickness;
            });
            Assert.Equal(5, walls);
        }

        [Fact]
        public async System.Threading.Tasks.Task CloudLinkedProjectSavedOpensAgainStillLinked()
        {
            var form = StartTests.MainWindow();
            string saved = Temp("linked.vsp");
            // Token cache folder for the MSAL client.
            string cache = Path.Combine(Path.GetTempPath(), "ixrarix-projects", "cloud");
            // Port 0 lets the system pick a free port; the listener is stopped so the server can
            // bind that port.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (var server = new CloudServer.DesignCloudServer(port))
            {
                server.Start();
                // Set to the server's address before the client for the Local environment is
                // created.
                Environment.SetEnvironmentVariable("LANVATIA_CLOUD_URL_LOCAL", server.Address);
                NewFromStartList(form);

                // Uploaded as the project of a new site: the project is linked to it.
                var client = new LanvatiaApiWrapper(await MSALPublicClientApplication.CreateClientForEnvironment(LANVATIAEnvironment.Local, cache));
                // Login is given IntPtr.Zero as its window handle.
                Assert.True(await client.Login(IntPtr.Zero));
                var org = (await client.GetUserOrgs()).First();
                // The site is created in the first organization the user belongs to.
                Guid site = await client.CreateSiteForUserInOrg(org.Key, new LANVATIA.Org.SiteCreateOrPatchDto() { Name = "Linked site", City = "Springfield" });
                await client.UploadNewProject(site, WindowThread.Run(() => Project.Instance), new Progress<ProgressData>(), new Version(1, 12));
                // After the upload, the project's LastSync holds the new site's ID.
                Assert.Equal(site, WindowThread.Run(() => Project.Instance.LastSync.SiteId));

                SaveAs(form, saved);

                // "Cloud Link Broken" must not show while the saved file opens.
                ReopenWithout(form, saved, "Cloud Link Broken");
                // ?. turns a missing LastSync into null, so the equality fails instead of
                // throwing.
                Assert.Equal(site, WindowThread.Run(() => Project.Instance.LastSync?.SiteId));
            }
        }

        [Fact]
        public void TypicalMadeInOneProjectIsOfferedInTheNext()
        {
            var form = StartTests.MainWindow();
            // The "N" format gives 32 hex digits without hyphens, so the name does not match
            // typicals saved by earlier runs.
            string name = "Typical " + Guid.NewGuid().ToString("N");
            NewFromStartList(form);
            var designer = WindowThread.Run(() => (IXRARIX.BaseDesigner.LayoutDesigner)Project.Instance.ActiveDesigner);
            WindowThread.Run(() =>
            {
                // A placed sensor, selected (the renderer stand-in draws custom symbols with
                // nothing to click on).
                var sensor = designer.EntManager.AddProductLocation(new Vector3(5, 5, 0), Control("SENSOR-CM9"));
                designer.currentCommand.selectedEntities.Add(sensor);
            });
            // Posted, because the command opens the modal name prompt.
            WindowThread.Post(() => RibbonButton(form, "CreateTypical").RaiseClick());
            Answer("Enter Typical Name", d =>
            {
                BackstagePrintTests.All(d).OfType<TextBox>().First().Text = name;
                Press(d, "OK");
            });

            NewFromStartList(form);
            // Texts of the sub-items under the InsertTypical buttons, which list the typicals on
            // offer.
            var offered = WindowThread.Run(() => ((IXRARIX.BaseDesigner.LayoutDesigner)Project.Instance.ActiveDesigner).cmdBtnLookup["InsertTypical"]
                .SelectMany(b => b.SubItems.Cast<BaseItem>()).Select(i => i.Text).ToList());
            Assert.Contains(name, offered);
        }

        // A typical of one sensor (so it has no wired products) made in one project and read back
        // from its file in the next replaces a product there.
        [Fact]
        public void TypicalMadeInOneProjectIsInsertedInTheNext()
        {
            var form = StartTests.MainWindow();
            string name = "Typical " + Guid.NewGuid().ToString("N");
            NewFromStartList(form);
            WindowThread.Run(() =>
            {
                var designer = (IXRARIX.BaseDesigner.LayoutDesigner)Project.Instance.ActiveDesigner;
                designer.currentCommand.selectedEntities.Add(designer.EntManager.AddProductLocation(new Vector3(5, 5, 0), Control("SENSOR-CM9")));
            });
            WindowThread.Post(() => RibbonButton(form, "CreateTypical").RaiseClick());
            Answer("Enter Typical Name", d =>
            {
                BackstagePrintTests.All(d).OfType<TextBox>().First().Text = name;
                Press(d, "OK");
            });

            NewFromStartList(form);
            var placed = WindowThread.Run(() =>
            {
                var designer = (IXRARIX.BaseDesigner.LayoutDesigner)Project.Instance.ActiveDesigner;
                // The relay insert is the product that the typical replaces.
                var target = designer.EntManager.AddProductLocation(new Vector3(20, 5, 0), Control("PP-RELAY-010"));
                // The command is looked up by name and given the typical's name, then started with
                // the relay as its selection.
                var insert = designer.CMDController.GetCMDByName("InsertTypical");
                insert.OptionalParameter = name;
                designer.StartCommand(insert, new System.Collections.Generic.List<IXRARIX.BaseDesigner.Drawing.Entity> { target });
                // The catalog of every insert; only "SENSOR-CM9" left means the relay was replaced
                // and nothing else was added.
                return designer.EntManager.GetAllProducts().Select(i => Project.Instance.ProductSchedule.GetProduct(i.ProductID).Catalog).ToList();
            });
            Assert.Equal(new[] { "SENSOR-CM9" }, placed);
        }
    }
}
