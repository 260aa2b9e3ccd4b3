/*
 * Drives the product-selection dialog through its private handlers against a local catalog
 * service, and checks the filter grouping and the failure path. CatalogServiceFixture starts that
 * service once, at the address the catalog client is configured with. Each dialog test runs on the
 * shared window thread, opens the form on the brand page, picks a brand, and pumps messages until
 * the asynchronous loads fill the gallery. Get and Call reach private fields and methods by
 * reflection, so renaming a control or handler on the form breaks these tests at run time rather
 * than at compile time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.ProductSelection;
using IXRARIX.ProductSelection.PPServicePre;
using PhotometryServiceStub;
using Xunit;

namespace IXRARIX.Tests
{
    /// <summary>
    /// Starts the catalog service stand-in where the test configuration (App.config) points the
    /// catalog client, once for all test classes that use it (it listens until the run ends).
    /// </summary>
    public sealed class CatalogServiceFixture
    {
        /// <summary>
        /// Lazy makes the start happen once per process, although xUnit builds a fixture per test
        /// class. The built-in catalog is what the brand and series counts depend on.
        /// </summary>
        private static readonly Lazy<CatalogService> service = new Lazy<CatalogService>(() =>
        {
            var started = new CatalogService(CatalogService.BuiltInCatalog());
            // The client is created only to read its configured endpoint. Its scheme, host and
            // port plus '/' become the service's root, and the client is disposed straight after.
            using (var client = new PublicPhotometrySoapClient())
            {
                started.Start(client.Endpoint.Address.Uri.GetLeftPart(UriPartial.Authority) + "/");
            }
            return started;
        });

        public CatalogServiceFixture()
        {
            // Reading Value forces the service to start before any test of the class runs.
            _ = service.Value;
        }
    }

    [Collection("Project singleton")]
    public class ProductSelectionTests : IClassFixture<CatalogServiceFixture>
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// A Type target reads a static field; any other target reads the field on that instance. A
        /// wrong name throws.
        /// </summary>
        private static object Get(object target, string name) =>
            (target as Type ?? target.GetType()).GetField(name, Any).GetValue(target is Type ? null : target);

        /// <summary>
        /// The overload is chosen by the runtime types of args, so no argument may be null.
        /// </summary>
        private static object Call(object target, string name, params object[] args) =>
            target.GetType().GetMethod(name, Any, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);

        private static void WaitFor(Func<bool> done)
        {
            // Gives up after 20 seconds without failing. The assertion that follows then reports
            // the unfinished state.
            var until = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < until)
            {
                // DoEvents lets continuations posted to this window thread run between checks.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Every dialog test runs on the test run's one window thread, so the dialog's awaits come
        /// back to it.
        /// </summary>
        private static void OnUiThread(Action body) => WindowThread.Run(body);

        private static bool projectSetUp;

        /// <summary>
        /// The project the picks go into is set up once, before the class's first dialog: setting
        /// it up anew later races with what an earlier dialog left running (its series images load
        /// on the thread pool and read the project singleton, which CreateProject empties).
        /// </summary>
        public ProductSelectionTests()
        {
            if (!projectSetUp)
            {
                // Runs on the window thread, like the dialogs that later use the project.
                OnUiThread(() => IXRARIX.Project.Project.Instance.CreateTestingProperties());
                projectSetUp = true;
            }
        }

        /// <summary>
        /// Opens the dialog on the brand page, as the designer's toolbox does. The form's awaits
        /// continue on this thread, so waiting pumps its messages.
        /// </summary>
        private static frmProdSelection OpenDialog(SelectionController controller)
        {
            // lastBrand is static and would carry an earlier test's brand into the new dialog;
            // clearing it makes the dialog open on the brand page.
            typeof(frmProdSelection).GetField("lastBrand", Any).SetValue(null, null);
            var frm = new frmProdSelection(IXRARIX.Project.Project.Instance.settings, System.IO.Path.GetTempPath(), null, controller);
            frm.Show();
            Application.DoEvents();
            return frm;
        }

        /// <summary>Picks a brand on the brand page and waits for its series gallery.</summary>
        private static List<int> PickBrand(frmProdSelection frm, string brand)
        {
            // Calls the brand page's handler directly, as a click would, using the brand as its
            // own filter.
            Call(frm, "ProductBrands1_BrandSelected", new ProductBrands.BrandInfo() { Brand = brand, BrandFilter = brand });
            var gallery = (ItemPanel)Get(frm, "itPnlThumbnails");
            // The gallery fills asynchronously once the series have been fetched.
            WaitFor(() => gallery.Items.Count > 0);
            return GallerySeries(gallery);
        }

        /// <summary>
        /// Series are identified by integer tags on the gallery items, and sorting makes the
        /// comparison independent of load order.
        /// </summary>
        private static List<int> GallerySeries(ItemPanel gallery) =>
            gallery.Items.Cast<BaseItem>().Select(x => x.Tag).OfType<int>().OrderBy(x => x).ToList();

        [Fact]
        public void BrandsAndSeriesComeFromTheCatalogService()
        {
            OnUiThread(() =>
            {
                using (var frm = OpenDialog(new SelectionController()))
                {
                    var brandPage = (ProductBrands)Get(frm, "productBrands1");
                    // The brand banners arrive only after the service answers.
                    WaitFor(() => brandPage.Controls[0].Controls.Count > 0);
                    // Three banners, one for each brand in the built-in catalog.
                    Assert.Equal(3, brandPage.Controls[0].Controls.OfType<BrandBanner>().Count());

                    // The picked brand's eight series, 101 to 108.
                    Assert.Equal(new List<int>() { 101, 102, 103, 104, 105, 106, 107, 108 }, PickBrand(frm, "Northwind Controls"));
                }
            });
        }

        [Fact]
        public void DeviceTypeFilterNarrowsTheSeries()
        {
            OnUiThread(() =>
            {
                using (var frm = OpenDialog(new SelectionController()))
                {
                    PickBrand(frm, "Northwind Controls");
                    var filters = (Node)Get(frm, "FiltersNode");
                    // Finds the 'Wall Switch' leaf among the filter groups; Single fails if it is
                    // missing or appears twice.
                    Node wallSwitch = filters.Nodes.Cast<Node>().SelectMany(g => g.Nodes.Cast<Node>()).Single(n => n.Text == "Wall Switch");

                    // A left click with a click count of one, as the tree itself would send it.
                    Call(frm, "advTree1_NodeClick", frm, new TreeNodeMouseEventArgs(wallSwitch, MouseButtons.Left, 1, 0, 0, 0));

                    Assert.True(wallSwitch.Checked);
                    // Only series 101 carries that device type.
                    Assert.Equal(new List<int>() { 101 }, GallerySeries((ItemPanel)Get(frm, "itPnlThumbnails")));
                }
            });
        }

        [Fact]
        public void ChosenOptionsComeBackAsProductDefinition()
        {
            OnUiThread(() =>
            {
                // An empty schedule the picks go into.
                var controller = new SelectionController { OverrideSchedule = new IXRARIX.Project.ProductManager() };
                using (var frm = OpenDialog(controller))
                {
                    PickBrand(frm, "Northwind Controls");
                    // SetSeriesView is asynchronous, and waiting for its task lets the option
                    // pickers be built.
                    var opened = (Task)Call(frm, "SetSeriesView", 101, "");
                    WaitFor(() => opened.IsCompleted);
                    var picker = (SeriesOptionSelect)Get(frm, "seriesOptionSelect1");
                    // The option combos, in their on-screen order.
                    var combos = picker.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<ComboBox>().ToList();
                    combos[0].SelectedIndex = 2; // Buttons: 4P
                    combos[1].SelectedIndex = 2; // Color: GY

                    // The catalog is built from the series and the chosen options.
                    Assert.Equal("NWS 4P GY", picker.GetSelectedControl().Catalog);
                    // OK adds the product to the controller's schedule and fills SelectedProducts.
                    Call(frm, "btnOK_Click", frm, EventArgs.Empty);

                    Product product = frm.SelectedProducts.Single();
                    Assert.Equal("NWS 4P GY", product.Catalog);
                    Assert.Equal("Wall switch, four buttons, grey", product.ShortDescription);
                    // The schedule holds the same instance that the dialog returns.
                    Assert.Same(product, controller.OverrideSchedule.GetProductByCatalog("NWS 4P GY", false));
                }
            });
        }

        // Device types that the group sheet (DeviceTypeGroup.xlsx in the common products folder)
        // does not list are offered under "Other", after the sheet's own groups.
        [Fact]
        public void DeviceTypesTheGroupSheetDoesNotListAreOfferedUnderOther()
        {
            // A fresh folder ending in a separator, because the file name is appended to it by
            // string concatenation.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "groups_" + Guid.NewGuid().ToString("N")) + System.IO.Path.DirectorySeparatorChar;
            System.IO.Directory.CreateDirectory(folder);
            // A sheet with a header row and one mapping, from Wall Switch to Switches.
            using (var excel = new OfficeOpenXml.ExcelPackage(new System.IO.FileInfo(folder + "DeviceTypeGroup.xlsx")))
            {
                var sheet = excel.Workbook.Worksheets.Add("Groups");
                sheet.Cells[1, 1].Value = "Type";
                sheet.Cells[1, 2].Value = "Group";
                sheet.Cells[2, 1].Value = "Wall Switch";
                sheet.Cells[2, 2].Value = "Switches";
                excel.Save();
            }
            var properties = IXRARIX.Project.Project.Instance.Properties;
            string common = properties.CommonProductsPath;
            var filters = new FilterManager();
            try
            {
                // LoadGroups reads the sheet from CommonProductsPath, so the path is swapped only
                // around that call and is restored even if the call throws.
                properties.CommonProductsPath = folder;
                filters.LoadGroups();
            }
            finally
            {
                properties.CommonProductsPath = common;
                System.IO.Directory.Delete(folder, true);
            }
            // Series 101 gets one device type the sheet lists and one it does not.
            filters.AddToLookup(101, new[] { new attributeWithValues { Name = "Control Device Type", Values = new[] { "Wall Switch", "Occupancy Sensor" } } }, "Northwind Controls", "NWS");

            // The sheet's groups come first in sheet order, then Other.
            Assert.Equal(new[] { "Switches: Wall Switch", "Other: Occupancy Sensor" },
                filters.GetFilterValues().Select(f => f.Group + ": " + string.Join(", ", f.Filters)));
        }

        [Fact]
        public void UnreachableServiceReportsTheConnectionFailure()
        {
            OnUiThread(() =>
            {
                using (var frm = OpenDialog(new SelectionController()))
                {
                    // Points the dialog's client at port 1 on loopback, where the test expects no
                    // service to answer.
                    typeof(frmProdSelection).GetField("ws", Any).SetValue(frm,
                        new PublicPhotometrySoapClient(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:1/PublicPhotometry.asmx")));

                    // GetFilterData reports success as its result, which is false here.
                    var loading = (Task<bool>)Call(frm, "GetFilterData");
                    WaitFor(() => loading.IsCompleted);

                    Assert.False(loading.Result);
                    // The failure shows in the warning box and also disables the filter tree and
                    // the OK button.
                    Assert.StartsWith("Error retrieving product data.", ((WarningBox)Get(frm, "warningBox1")).Text);
                    Assert.False(((AdvTree)Get(frm, "advTree1")).Enabled);
                    Assert.False(((ButtonX)Get(frm, "btnOK")).Enabled);
                }
            });
        }
    }
}
