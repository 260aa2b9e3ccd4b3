/*
 * Builds a throwaway project under a temporary folder, with two LC1 sensors on a layout and one
 * print sheet carrying a text. The tests then check the submittal PDF that
 * SubmittalSettings.PrintPages writes from this project: its page count and bookmarks, its text
 * through pdftotext, and its rendering through pdftoppm. Other tests cover the note rules and
 * which sections Open keeps. The Project singleton collection runs these tests one at a time,
 * since each constructor rebuilds ProjectModel.Instance. BackstageSubmittalTests builds a package
 * through the backstage of the running main window instead, by clicking a section, selecting its
 * pages and pressing Create, and it reuses Bookmarks to read the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.SubmittalGenerator;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using Xunit;
using ProjectModel = IXRARIX.Project.Project;

namespace IXRARIX.Tests
{
    /// <summary>
    /// The submittal package as the backstage "Create" and "To PDF" buttons build it: sections put
    /// into SubmittalSettings, PrintPages writes one merged PDF, which is read back.
    /// </summary>
    [Collection("Project singleton")]
    public class SubmittalTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "submittal-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Static so that the static Package can read it; each constructor sets it to the sheet it
        /// registers.
        /// </summary>
        private static int printPageID;

        /// <summary>
        /// CallerFilePath gives this file's path at build time; the loop walks up its folders to
        /// the one holding IXRARIX.sln and returns null if it reaches the root without finding one.
        /// </summary>
        private static string RepoRoot([System.Runtime.CompilerServices.CallerFilePath] string source = "")
        {
            string dir = Path.GetDirectoryName(source);
            while (dir != null && !File.Exists(Path.Combine(dir, "IXRARIX.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>A project with one design (two occupancy sensors on a layout) and one print sheet.</summary>
        public SubmittalTests()
        {
            ProjectModel.Instance.CreateProject();
            ProjectModel project = ProjectModel.Instance;
            var props = project.Properties;
            // Common data is read from the repository's data/Common folder, while every project
            // folder lives under root, which Dispose removes.
            props.CommonApplicationPath = Path.Combine(RepoRoot(), "data", "Common") + Path.DirectorySeparatorChar;
            props.Title = "Harbor Street Offices";
            props.ProjectNumber = "HS-0417";
            props.ProjectDataPath = Dir("data") + Path.DirectorySeparatorChar;
            props.ProjectTempPath = Dir("temp") + Path.DirectorySeparatorChar;
            props.ProjectSubmittalPath = Dir("submittals");
            props.CommonSubmittalPath = Dir("common");
            props.Versioning = new IXRARIX.Project.ProjectProperties.FileVersioning();
            project.OpenProject(props.ProjectDataPath, false, null);
            // Replaced after OpenProject so the project starts with no designs or designer data;
            // the ID manager is initialised only after that.
            project.Designs = new List<IXRARIX.Project.Design>();
            project.DesignerData = new Dictionary<int, BaseDesignerData>();
            project.InitializeDesignerIDMgr();
            project.ProductSchedule.CreateSampleProducts();

            var layout = new BaseDesignerData(-1, Guid.NewGuid(), "Level 1", false, BaseDesignerData.Kind.Layout);
            project.RegisterNewDesignerData(project.AddDesign("Design 1"), layout);
            var sensor = project.ProductSchedule.GetProductByLabel("LC1");
            // Two inserts of the LC1 product, with entity IDs 10 and 11, placed at (2,3) and (8,3)
            // in the Products bucket.
            layout.EntMgr.AddToManager(0, new ProductInsert(10, sensor.ID, new Vector3(2, 3, 0), sensor.Model2D), EntityManager.Bucket.Products);
            layout.EntMgr.AddToManager(0, new ProductInsert(11, sensor.ID, new Vector3(8, 3, 0), sensor.Model2D), EntityManager.Bucket.Products);

            var sheet = new PrintDesignerData(-1, Guid.NewGuid(), "Sheet E-1");
            project.RegisterNewDesignerData(project.AddPrintPacket(), sheet);
            // This text gives the sheet something to draw; the sheet's name, Sheet E-1, is
            // expected as the last bookmark.
            sheet.EntMgr.AddToManager(0, new Text(20, "SHEET E-1") { Basepoint = new Vector3(1, 1, 0) }, EntityManager.Bucket.Background);
            // Read after RegisterNewDesignerData, since the sheet was constructed with -1.
            printPageID = sheet.ID;
        }

        public void Dispose()
        {
            // An IOException, such as one from a file that is still open, is ignored so that
            // clean-up never fails a test.
            try { Directory.Delete(root, true); } catch (IOException) { }
        }

        private string Dir(string name)
        {
            string dir = Path.Combine(root, name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Cover and BOM in the common package, then the print sheet, as the backstage lists them.</summary>
        private static SubmittalSettings Package(bool bomIncluded)
        {
            // A fixed date keeps the cover the same from run to run.
            var settings = new SubmittalSettings { Date = new DateTime(2024, 5, 6), Sections = new List<BaseSubmittalSection>() };
            var common = new PackageDoc("Common Pages", true, PackageDoc.PackageKind.General);
            common.Pages.Add(new MainCover("Cover", true) { PO = "PO-5531" });
            // bomIncluded is the BOM page's second constructor argument; with false, the page and
            // its catalog text are left out of the PDF, as the switched-off test checks.
            common.Pages.Add(new BOMDoc("Bill Of Materials", bomIncluded));
            settings.Sections.Add(common);
            settings.Sections.Add(new PrintPageDoc("Design Pages", true, PrintPageDoc.PageFilter.All) { PrintPageDesignerIDs = new List<int> { printPageID } });
            return settings;
        }

        internal static List<string> Bookmarks(string file, out int pageCount)
        {
            // Import mode only reads the file; the outline titles are returned as the bookmarks,
            // in document order.
            using (PdfDocument pdf = PdfReader.Open(file, PdfDocumentOpenMode.Import))
            {
                pageCount = pdf.PageCount;
                return pdf.Outlines.Select(o => o.Title).ToList();
            }
        }

        private static string Run(string tool, string args)
        {
            var psi = new ProcessStartInfo(tool, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var p = Process.Start(psi))
            {
                // Standard output is read to the end before WaitForExit, so a full output pipe
                // cannot stall both processes.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, tool + " failed: " + p.StandardError.ReadToEnd());
                return output;
            }
        }

        [Fact]
        public async Task PrintPages_MergesCoverBomAndPrintSheetIntoOnePdf()
        {
            string file = Path.Combine(root, "package.pdf");
            var settings = Package(bomIncluded: true);

            await settings.PrintPages(file);

            // When the report is not blank, it becomes the failure message.
            Assert.True(string.IsNullOrWhiteSpace(settings.CreationReport), settings.CreationReport);
            List<string> marks = Bookmarks(file, out int pages);
            // Three pages are expected: the cover, the BOM, and the print sheet.
            Assert.Equal(3, pages);
            Assert.Equal("Cover", marks.First());
            Assert.Contains("Bill Of Materials", marks);
            Assert.Equal("Sheet E-1", marks.Last());
            string text = Run("pdftotext", "-layout \"" + file + "\" -");
            Assert.Contains("Harbor Street Offices", text);
            Assert.Contains("PO # PO-5531", text);
            // This catalog text appears only with the BOM page; the test with the BOM switched off
            // checks that it is gone.
            Assert.Contains("nCM PDT 9", text);
            // The page images open: pdftoppm renders every page.
            Run("pdftoppm", "-r 20 -png \"" + file + "\" \"" + Path.Combine(root, "page") + "\"");
            // pdftoppm writes one PNG per page at 20 dpi, each named with the page prefix, so the
            // file count must equal the PDF's page count.
            Assert.Equal(pages, Directory.GetFiles(root, "page*.png").Length);
        }

        [Fact]
        public void NoteRules_HideANoteWhoseOnlyMatchHasAnExcludedTerm()
        {
            var notes = new NoteDoc("Notes", true);
            // The note shows when a catalog contains an include term and that same catalog
            // contains no exclude term; the exclude term pdt matches PDT regardless of case.
            var note = new NoteDoc.SubmittalNote { CatalogContainsAny = "nCM", CatalogDoesNotContainAny = "pdt" };
            notes.Notes.Add(note);

            // nCM PDT 9 is the only catalog containing nCM, and it also holds PDT, while NWSX LV
            // contains neither term, so the note is hidden.
            notes.ApplyRulesToNotes(new List<string> { "nCM PDT 9", "NWSX LV" });
            Assert.False(note.Visible);
            // With the excluded term gone, the same note shows again, so each call re-evaluates
            // Visible instead of keeping the earlier result.
            notes.ApplyRulesToNotes(new List<string> { "nCM 9" });
            Assert.True(note.Visible);
        }

        [Fact]
        public async Task PrintPages_LeavesOutASectionThatIsSwitchedOff()
        {
            string file = Path.Combine(root, "package.pdf");
            var settings = Package(bomIncluded: false);

            await settings.PrintPages(file);

            Assert.Equal(new List<string> { "Cover", "Sheet E-1" }, Bookmarks(file, out int pages));
            Assert.Equal(2, pages);
            Assert.DoesNotContain("nCM PDT 9", Run("pdftotext", "\"" + file + "\" -"));
        }

        [Fact]
        public void Open_DropsAnOldSooDescriptionSectionAndKeepsTheOneAfterIt()
        {
            var saved = new SubmittalSettings { Sections = new List<BaseSubmittalSection>() };
            // Both sections are saved to the project's data folder; Open is expected to drop the
            // SOO description section and keep the note section that follows it.
            saved.Sections.Add(new SOODiscriptionDoc("SOO Descriptions", true));
            saved.Sections.Add(new NoteDoc("Site Notes", true));
            saved.Save(ProjectModel.Instance.Properties.ProjectDataPath);

            List<BaseSubmittalSection> opened = SubmittalSettings.Open().Sections;
            Assert.DoesNotContain(opened, s => s is SOODiscriptionDoc);
            Assert.Contains(opened, s => s is NoteDoc && s.Name == "Site Notes");
        }
    }

    /// <summary>
    /// Backstage Submittal in the running main window (VisualControls BackStageSubmittal, IXRARIX.SubmittalGenerator AdvPackageEditor
    /// and PrintPageEditor2): a click on the supplemental print-page section lists the project's
    /// print pages, Select All puts them in the section, and Create writes them after the BOM.
    /// </summary>
    [Collection("Main window")]
    public class BackstageSubmittalTests : IDisposable
    {
        private readonly VisualControls.frmMain form = StartTests.MainWindow();

        public void Dispose() => BackstagePrintTests.ShowTab(form, null);

        [Fact]
        public void PrintPageSectionHoldsTheProjectsPagesAndCreatePutsThemAfterTheBom()
        {
            List<PrintDesignerData> pages = BackstagePrintTests.TwoPrintPages(form);
            BackstagePrintTests.ShowTab(form, "tabSubmittal");
            DevComponents.AdvTree.AdvTree sections = null;
            // Waits until the first column holds a section tree that has nodes, since the tree may
            // be empty just after the tab is shown.
            Assert.True(WindowThread.WaitFor(() => (sections = BackstagePrintTests.All(form.pnlSubmittalCol1).OfType<DevComponents.AdvTree.AdvTree>().FirstOrDefault(t => t.Nodes.Count > 0)) != null), "no section list");

            PrintPageDoc section = WindowThread.Run(() =>
            {
                // The supplemental section is the node whose PrintPageDoc uses the Misc filter.
                var node = sections.Nodes.Cast<DevComponents.AdvTree.Node>().First(n => (n.Tag as PrintPageDoc)?.Filter == PrintPageDoc.PageFilter.Misc);
                var supplemental = (PrintPageDoc)node.Tag;
                // A left click 20 pixels in from the node's left edge and halfway down its height,
                // so that it lands inside the node's bounds.
                var at = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, node.Bounds.Left + 20, node.Bounds.Top + node.Bounds.Height / 2, 0);
                // OnMouseClick is protected, so it is called through reflection to raise the click
                // as the tree would for a user.
                typeof(System.Windows.Forms.Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(sections, new object[] { at });
                var editor = BackstagePrintTests.All(form.pnlSubmittalCol2).OfType<PrintPageEditor2>().Single();
                // The IDs are sorted on both sides because only which pages are listed is checked,
                // not their order.
                Assert.Equal(pages.Select(p => p.ID).OrderBy(i => i), BackstagePrintTests.All(editor).OfType<DevComponents.AdvTree.AdvTree>().Single().Nodes.Cast<DevComponents.AdvTree.Node>().Select(n => ((PrintDesignerData)n.Tag).ID).OrderBy(i => i));
                // Select All is the editor's private checkBoxItem1 field; checking it is what
                // fills the section, as the next assert checks.
                var selectAll = (DevComponents.DotNetBar.CheckBoxItem)typeof(PrintPageEditor2).GetField("checkBoxItem1", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(editor);
                selectAll.Checked = true;
                return supplemental;
            });
            Assert.Equal(ProjectModel.Instance.GetSupplementalPrintPackage().DesignerDataIDs, section.PrintPageDesignerIDs);
            // The preview shows the section's sheets before Create is pressed.
            Assert.True(WindowThread.WaitFor(() => BackstagePrintTests.All(form.docPreview1).OfType<System.Windows.Forms.PictureBox>().Count() == pages.Count, 120), "no preview");

            string file = Path.Combine(Path.GetTempPath(), "submittal_" + Guid.NewGuid().ToString("N") + ".pdf");
            // Post is used rather than Run because the click opens a save dialog, which SaveAs
            // then fills while the window thread waits on it.
            WindowThread.Post(() => form.btnCreateReport.PerformClick());
            BackstagePrintTests.SaveAs("Select File Location...", file);
            // Besides the file existing, this waits up to 300 for the Create button and the first
            // column to be enabled again before the file is read.
            Assert.True(WindowThread.WaitFor(() => File.Exists(file) && form.btnCreateReport.Enabled && form.pnlSubmittalCol1.Enabled, 300), "no submittal written");

            List<string> marks = SubmittalTests.Bookmarks(file, out int pageCount);
            int bom = marks.IndexOf("Bill Of Materials");
            Assert.True(bom >= 0, string.Join(", ", marks));
            // After the BOM, only the bookmarks that name these pages are kept, and they must
            // follow the pages' order; for example, with pages A and B and the marks Cover, Bill
            // Of Materials, A, B, the filtered tail is A, B.
            Assert.Equal(pages.Select(p => p.Name), marks.Skip(bom + 1).Where(m => pages.Any(p => p.Name == m)));
        }
    }
}
