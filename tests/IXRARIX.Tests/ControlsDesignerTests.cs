using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.ControlsDesigner.DesignerClasses;
using Xunit;
using Node = DevComponents.AdvTree.Node;

namespace IXRARIX.Tests
{
    using Design = IXRARIX.Project.Design;
    using ConnectionNode = IXRARIX.BaseDesigner.Information.ConnectionNode;
    using Product = IXRARIX.BaseDesigner.Information.Product;
    using Project = IXRARIX.Project.Project;
    using ProjectProperties = IXRARIX.Project.ProjectProperties;
    using TimeOfDayEntry = IXRARIX.Project.SOO2DataManager.TimeOfDayEntry;

    // The controls designer (IXRARIX.ControlsDesigner): Smart Room and Smart Connect in the layout designer, panel
    // schedules, the SOO table and the BOM schedule, as the main window opens them. The rule files
    // are the ones shipped in data/Common/Products.
    [Collection("Project singleton")]
    public class ControlsDesignerTests : IDisposable, IClassFixture<CatalogServiceFixture>
    {
        readonly string scratch = Path.Combine(Path.GetTempPath(), "ixrarix-ctl-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        readonly List<EventHandler> answers = new List<EventHandler>();
        int answered;
        IXRARIX.BaseDesigner.LayoutDesigner layout;

        // The layout designer is left as switching to another designer leaves it (the drawing view
        // is shared by all layout designers); unanswered dialog answers are dropped.
        public void Dispose()
        {
            WindowThread.Run(() =>
            {
                answers.ForEach(a => Application.Idle -= a);
                layout?.DeActivateDesigner();
            });
            Directory.Delete(scratch, true);
        }

        // Answers a dialog once, when its message loop goes idle and the finder finds it open.
        void WhenIdle(Func<Action> findAnswer)
        {
            EventHandler idle = null;
            var thread = System.Threading.Thread.CurrentThread;
            idle = (s, e) =>
            {
                // Only the loop of the thread the answer was asked on (the window thread).
                Action answer = System.Threading.Thread.CurrentThread == thread ? findAnswer() : null;
                if (answer == null)
                    return;
                Application.Idle -= idle;
                answered++;
                answer();
            };
            answers.Add(idle);
            Application.Idle += idle;
        }

        static string RepoRoot([System.Runtime.CompilerServices.CallerFilePath] string source = "")
        {
            string d = Path.GetDirectoryName(source);
            while (d != null && !File.Exists(Path.Combine(d, "IXRARIX.sln")))
                d = Path.GetDirectoryName(d);
            return d;
        }

        // A project as the main window opens one: the common folder (with its Products rules) the
        // way frmMain sets it, then the project folder; and a layout drawing in the layout designer.
        IXRARIX.BaseDesigner.LayoutDesigner OpenLayout()
        {
            Directory.CreateDirectory(scratch);
            Project.Instance.CreateProject();
            Project p = Project.Instance;
            p.CADController = new IXRARIX.OpenGLDesigner.CADController();
            p.Properties.CommonApplicationPath = Path.Combine(RepoRoot(), "data", "Common") + Path.DirectorySeparatorChar;
            p.Properties.CommonProductsPath = p.Properties.CommonApplicationPath + @"Products\";
            p.Properties.ProjectDataPath = scratch;
            p.Properties.ProjectTempPath = scratch;
            p.Properties.ProjectProductsPath = scratch + @"Products\";
            p.Properties.Versioning = new ProjectProperties.FileVersioning();
            p.OpenProject(scratch, false, null);
            p.OpenSOOManager(scratch);
            p.OpenGlobalLayers(scratch);
            p.OpenCorrectionsManager(scratch);
            p.Designs = new List<Design>();
            p.DesignerData = new Dictionary<int, BaseDesignerData>();
            p.InitializeDesignerIDMgr();
            var layout = new BaseDesignerData(-1, Guid.NewGuid(), "Level 1", false, BaseDesignerData.Kind.Layout);
            p.RegisterNewDesignerData(p.AddDesign("Floor 1"), layout);
            p.FixCorruptedLayers();
            var designer = new IXRARIX.BaseDesigner.LayoutDesigner("layout", "", -1, null);
            designer.SetDesignerData(layout, false);
            p.ActiveDesigner = designer;
            designer.ActivateDesigner();
            return this.layout = designer;
        }

        static Vector3[] Square(double x, double y, double s) =>
            new[] { new Vector3(x, y, 0), new Vector3(x + s, y, 0), new Vector3(x + s, y + s, 0), new Vector3(x, y + s, 0) };

        // A control in the project's schedule with two ports on the default CAT5 wire, as the
        // product data gives an nLight control.
        static Product Control(string catalog)
        {
            Product p = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
            p.Catalog = catalog;
            Product cat5 = Project.Instance.ProductSchedule.GetDefaultWireType(true);
            p.SetConnectivityProperties(2).WireConnectionRules[Project.Instance.Connections.GetWireType(cat5.ID)] = new IXRARIX.BaseDesigner.Products.WireConnectionRule(2);
            return p;
        }

        // Answers the Smart Room dialog the way a user would: picks the room type in its tree and
        // presses OK.
        void AnswerSmartRoomDialog(string roomType) => WhenIdle(() =>
        {
            var dlg = Application.OpenForms.OfType<frmSmartRoomDialog>().FirstOrDefault(f => f.Visible);
            if (dlg == null)
                return null;
            return () =>
            {
                var tree = (DevComponents.AdvTree.AdvTree)dlg.Controls.Find("treeRoomTypes", true).Single();
                tree.SelectedNode = All(tree.Nodes).First(n => n.Text.StartsWith(roomType));
                ((Button)dlg.Controls.Find("btnOK", true).Single()).PerformClick();
            };
        });

        static IEnumerable<Node> All(DevComponents.AdvTree.NodeCollection nodes) =>
            nodes.Cast<Node>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        static void Raise(string handler, MouseButtons button, int clicks, Display.Math.Vector2 px) =>
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(
                typeof(IXRARIX.OpenGLDesigner.OpenGLDesigner).GetField("OpenGLCtl", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null),
                new object[] { new MouseEventArgs(button, clicks, (int)Math.Round(px.X), (int)Math.Round(px.Y), 0) });

        // A click at the model point (x, y) in the drawing's view, where the user's mouse events arrive.
        static void Click(IXRARIX.OpenGLDesigner.OpenGLDesigner designer, double x, double y, MouseButtons button = MouseButtons.Left)
        {
            var px = designer.RenderWindow.ModelLocationTo2D(new Display.Math.Vector3(x, y, 0));
            Raise("OnMouseMove", MouseButtons.None, 0, px);
            Raise("OnMouseDown", button, 1, px);
            Raise("OnMouseUp", button, 1, px);
        }

        [Fact]
        public void SmartRoomPlacesTheRoomTypesProductsInASmallRoom()
        {
            WindowThread.Run(() =>
            {
                var designer = OpenLayout();
                Project.Instance.Properties.ProjectCodeType = "Basic";
                Room office = designer.EntManager.CreateRoom(Square(0, 0, 10), "Office");
                foreach (string cat in new[] { "PP-RELAY-010", "SENSOR-CEILING", "SWITCH-DIM" })
                    Control(cat);

                AnswerSmartRoomDialog("Private Office");
                designer.StartCommand(new IXRARIX.ControlsDesigner.Commands.SmartRoom(designer), new List<Entity> { office });
                Assert.IsType<IXRARIX.ControlsDesigner.Commands.SmartRoom>(designer.currentCommand);
                Click(designer, 2, 2);
                Click(designer, 5, 5);
                Click(designer, 8, 8);

                // The small room takes the Private Office nodes in order, each wired to the one before.
                var placed = designer.EntManager.GetAllProducts().OrderBy(i => i.Basepoint.X).ToArray();
                Assert.Equal(new[] { "PP-RELAY-010", "SENSOR-CEILING", "SWITCH-DIM" }, placed.Select(i => Catalog(i)));
                Assert.All(placed, i => Assert.Contains(i, designer.EntManager.GetRoomProducts(office)));
                Assert.Equal(new[] { "PP-RELAY-010", "SENSOR-CEILING", "SWITCH-DIM" }, Chain(Project.Instance.Connections.ConnectionTree.Single()));
            });
        }

        [Fact]
        public void SmartRoomTakesTheSizeVariantOfTheRoomTypeAndSkipsBadOrRepeatedUserTypes()
        {
            WindowThread.Run(() =>
            {
                var designer = OpenLayout();
                Project p = Project.Instance;
                p.Properties.ProjectCodeType = "Basic";
                // A rules folder as shipped, with an Office type in two sizes and a user file.
                string rules = p.Properties.ProjectTempPath + "Rules" + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(rules);
                foreach (string f in Directory.GetFiles(Path.Combine(RepoRoot(), "data", "Common", "Products"), "*.json"))
                    File.Copy(f, rules + Path.GetFileName(f));
                string Type(string code, string room, int min, int max, params string[] cats) =>
                    "{CodeType:'" + code + "',FamilyType:'Wired',DimmingType:'0-10V',RoomType:'" + room + "',MinRoomSize:" + min + ",MaxRoomSize:" + max +
                    ",Nodes:[" + string.Join(",", cats.Select(c => c == null ? "{Catalog:null}" : "{Catalog:'" + c + "',WireType:'CAT5e nLight'}")) + "]}";
                File.WriteAllText(rules + "smartRoomDefaults.json", "[" + Type("Basic", "Office", -1, 250, "PP-RELAY-010", "SWITCH-DIM") + "," +
                    Type("Basic", "Office", 250, -1, "PP-RELAY-010", "SENSOR-CEILING", "SENSOR-CEILING", "SWITCH-DIM") + "]");
                // A user type never replaces a default one; one with a node without catalog, or with no
                // code, is dropped whole.
                File.WriteAllText(rules + "smartRoomUser.json", "[" + Type("Basic", "Office", -1, 250, "SWITCH-ONOFF") + "," +
                    Type("Basic", "Lobby", -1, -1, "PP-RELAY-010", null) + "," + Type("Not Specified", "Hall", -1, -1, "PP-RELAY-010") + "," +
                    Type("Basic", "Classroom", -1, -1, "PP-RELAY-010") + "]");
                p.Properties.CommonProductsPath = rules;
                p.JsonRuleLookup.ReadJsonSmartRooms();
                Assert.Equal(new[] { "Classroom", "Office", "Office" }, p.JsonRuleLookup.smartRoomTypes.Select(t => t.RoomType).OrderBy(t => t));
                Assert.Equal(new[] { 2, 4 }, p.JsonRuleLookup.smartRoomTypes.Where(t => t.RoomType == "Office").Select(t => t.Nodes.Count).OrderBy(n => n));

                // A 400 sq ft room takes the large Office's nodes.
                Room office = designer.EntManager.CreateRoom(Square(0, 0, 20), "Office");
                foreach (string cat in new[] { "PP-RELAY-010", "SENSOR-CEILING", "SWITCH-DIM" })
                    Control(cat);
                AnswerSmartRoomDialog("Office");
                designer.StartCommand(new IXRARIX.ControlsDesigner.Commands.SmartRoom(designer), new List<Entity> { office });
                foreach (double x in new[] { 2.0, 6, 10, 14 })
                    Click(designer, x, 10);

                Assert.Equal(new[] { "PP-RELAY-010", "SENSOR-CEILING", "SENSOR-CEILING", "SWITCH-DIM" },
                    designer.EntManager.GetAllProducts().OrderBy(i => i.Basepoint.X).Select(i => Catalog(i)));
            });
        }

        static string Catalog(ProductInsert i) => Project.Instance.ProductSchedule.GetProduct(i.ProductID).Catalog;

        // The catalogs down a daisy chain from its root.
        static IEnumerable<string> Chain(ConnectionNode n)
        {
            for (; n != null; n = n.Children.SingleOrDefault())
                yield return Catalog(n.Product);
        }

        [Fact]
        public void SmartConnectWiresTheProductsOfASelectedRoom()
        {
            WindowThread.Run(() =>
            {
                var designer = OpenLayout();
                Room office = designer.EntManager.CreateRoom(Square(0, 0, 10), "Office");
                designer.EntManager.CreateRoom(Square(20, 0, 10), "Hall");
                var inRoom = new[] { "PP-RELAY-010", "SENSOR-CEILING", "SWITCH-DIM" }
                    .Select((cat, k) => designer.EntManager.AddProductLocation(new Vector3(2 + 3 * k, 5, 0), Control(cat))).ToArray();
                designer.EntManager.AddProductLocation(new Vector3(25, 5, 0), Control("SENSOR-HALL"));

                designer.StartCommand(designer.CMDController.GetCMDByName("SmartConnect"), new List<Entity> { office });

                // One CAT5 run joins the room's three products; the product in the other room stays apart.
                ConnectionNode root = Project.Instance.Connections.ConnectionTree.Single();
                Assert.Equal(3, Chain(root).Count());
                Assert.Equal(inRoom.Select(i => i.ID).OrderBy(x => x), All(root).Select(n => n.Product.ID).OrderBy(x => x));
                Assert.Equal(Project.Instance.ProductSchedule.GetDefaultWireType(true).ID, root.Children.Single().WireTypeID);
            });
        }

        static IEnumerable<ConnectionNode> All(ConnectionNode n) => new[] { n }.Concat(n.Children.SelectMany(All));

        // Create Typical keeps the picked products under the name given in its prompt; Insert
        // Typical puts them in place of another product.
        [Fact]
        public void TypicalCreatedFromPlacedProductsIsInsertedInPlaceOfAnother()
        {
            WindowThread.Run(() =>
            {
                var designer = OpenLayout();
                // Create Typical saves the user's typicals in the common folder: this test's own.
                Project.Instance.Properties.CommonApplicationPath = scratch;
                var kit = new[] { "SENSOR-CEILING", "SWITCH-DIM" }
                    .Select((cat, k) => (Entity)designer.EntManager.AddProductLocation(new Vector3(2 + 3 * k, 5, 0), Control(cat))).ToList();
                WhenIdle(() =>
                {
                    var prompt = Application.OpenForms.OfType<IXRARIX.BaseDesigner.DesignerClasses.UserStringInput>().FirstOrDefault(f => f.Visible);
                    if (prompt == null)
                        return null;
                    return () =>
                    {
                        prompt.Controls.Find("textBoxX1", true).Single().Text = "Office kit";
                        ((Button)prompt.Controls.Find("btnOK", true).Single()).PerformClick();
                    };
                });
                designer.StartCommand(designer.CMDController.GetCMDByName("CreateTypical"), kit);
                Assert.Equal(new[] { "Office kit" }, Project.Instance.TypicalsManager.GetTypicalNames());

                ProductInsert target = designer.EntManager.AddProductLocation(new Vector3(30, 5, 0), Control("PP-RELAY-010"));
                var insert = designer.CMDController.GetCMDByName("InsertTypical");
                insert.OptionalParameter = "Office kit";
                designer.StartCommand(insert, new List<Entity> { target });

                Assert.Equal(new[] { "SENSOR-CEILING", "SENSOR-CEILING", "SWITCH-DIM", "SWITCH-DIM" },
                    designer.EntManager.GetAllProducts().Select(i => Catalog(i)).OrderBy(c => c));
                Assert.Equal(2, designer.EntManager.GetAllProducts().Count(i => i.Basepoint.X >= 25));
            });
        }

        // Two nLight controls of the catalog service, added as the Products tab adds a search hit,
        // take their CAT5 ports from the shipped connectivity rules and are wired by Connect Products.
        [Fact]
        public void CatalogControlsFromTheProductsTabConnectOnCat5()
        {
            WindowThread.Run(() =>
            {
                var designer = OpenLayout();
                Project.Instance.JsonRuleLookup.ReadAllRules();
                var tools = (IXRARIX.ControlsDesigner.SidePanels.ProductsToolBoxPanel)designer.ToolBoxPanel;
                Product sensor = tools.AddProductByCatalog("NWO 9"), pack = tools.AddProductByCatalog("NWP 16");
                Assert.True(sensor.IsnLightEnabled() && pack.IsnLightEnabled());
                ProductInsert a = designer.EntManager.AddProductLocation(new Vector3(0, 0, 0), sensor);
                ProductInsert b = designer.EntManager.AddProductLocation(new Vector3(5, 0, 0), pack);
                int cat5 = Project.Instance.ProductSchedule.GetDefaultWireType(true).ID;
                Assert.Equal(2, Project.Instance.Connections.NumberOfAvailablePorts(a, designer.DesignerID, cat5));

                designer.StartCommand(designer.CMDController.GetCMDByName("wire2"), new List<Entity> { a, b });

                ConnectionNode root = Project.Instance.Connections.ConnectionTree.Single();
                Assert.Equal(new[] { "NWO 9", "NWP 16" }, Chain(root));
                Assert.Equal(cat5, root.Children.Single().WireTypeID);
                Assert.Equal(1, Project.Instance.Connections.NumberOfAvailablePorts(a, designer.DesignerID, cat5));
            });
        }

        // The designer's ribbon or menu item of that name, as the user finds it.
        static DevComponents.DotNetBar.BaseItem Item(Control root, string name)
        {
            IEnumerable<DevComponents.DotNetBar.BaseItem> Sub(DevComponents.DotNetBar.BaseItem i) =>
                new[] { i }.Concat(i.SubItems.Cast<DevComponents.DotNetBar.BaseItem>().SelectMany(Sub));
            IEnumerable<Control> Controls(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Controls));
            return Controls(root).OfType<DevComponents.DotNetBar.RibbonBar>()
                .SelectMany(b => b.Items.Cast<DevComponents.DotNetBar.BaseItem>().SelectMany(Sub))
                .First(i => i.Name == name);
        }

        // Answers the next dialog of that type by pressing its OK button.
        void AnswerOK<T>() where T : Form => WhenIdle(() =>
        {
            var dlg = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
            return dlg == null ? (Action)null : () => ((Button)dlg.Controls.Find("btnOK", true).Single()).PerformClick();
        });

        // Answers the next open- or save-file dialog titled so with the file name and its button.
        void AnswerFileDialog(string title, string file, string button) => WhenIdle(() =>
        {
            Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title && f.Visible);
            if (dlg == null)
                return null;
            IEnumerable<Control> All(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(All));
            return () =>
            {
                All(dlg).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                All(dlg).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
            };
        });

        // A relay panel placed in the drawing, opened in its panel designer as the main window opens it.
        static IXRARIX.ControlsDesigner.PanelDesigner OpenPanel(IXRARIX.BaseDesigner.LayoutDesigner layout, string catalog, double x)
        {
            ProductInsert panel = layout.EntManager.AddProductLocation(new Vector3(x, 5, 0), Control(catalog));
            var pd = new IXRARIX.ControlsDesigner.PanelDesigner("Panel", "", 90000000, null, layout.DesignerID, panel);
            pd.Show();
            pd.ActivateDesigner();
            return pd;
        }

        // The panel designer's Import, with the file named in its open dialog.
        void ImportPanel(IXRARIX.ControlsDesigner.PanelDesigner pd, string file)
        {
            AnswerFileDialog("Import Panel Schedule", file, "Open");
            ((DevComponents.DotNetBar.ButtonItem)Item(pd, "btnImportPanel")).RaiseClick();
        }

        static string[][] Cells(IXRARIX.BaseDesigner.Grid.EGrid g) =>
            Enumerable.Range(0, g.RowsCount()).Select(r => Enumerable.Range(0, g.ColumnsCount())
                .Select(c => g.GetCell((uint)c, (uint)r)?.value?.ToString() ?? "").ToArray()).ToArray();

        [Fact]
        public void PanelScheduleIsCreatedExportedToCSVAndReadBack()
        {
            WindowThread.Run(() =>
            {
                var layout = OpenLayout();
                var pd = OpenPanel(layout, "ARP INTENC 8NLT 4FCR", 5);
                // The panel's catalog gives the dialog its defaults: eight relays, numbered in the Row column.
                AnswerOK<frmCreatePanel>();
                ((DevComponents.DotNetBar.ButtonItem)Item(pd, "btnCreatePanel")).RaiseClick();
                var panels = Project.Instance.ProductSchedule.PanelMgr;
                var made = panels.GetPanelSchedule(layout.DesignerID, layout.EntManager.GetAllProducts().Single().ID);
                Assert.NotNull(made);
                Assert.Equal(8, made.LGrid.RowsCount());
                Assert.Equal(Enumerable.Range(1, 8).Select(r => r.ToString()), Cells(made.LGrid).Select(r => r[0]));
                made.LGrid.GetCell("Zone", 2).value = "Office 1";

                string file = Path.Combine(Project.Instance.Properties.ProjectTempPath, "panel.csv");
                AnswerFileDialog("Export Panel Schedule", file, "Save");
                ((DevComponents.DotNetBar.ButtonItem)Item(pd, "btnExportPanel")).RaiseClick();
                Assert.StartsWith("Row,", File.ReadAllLines(file)[0]);

                // A second panel reads the file back into the same rows and cells.
                var pd2 = OpenPanel(layout, "ARP INTENC 8NLT 4FCR", 15);
                ImportPanel(pd2, file);
                var read = panels.GetPanelSchedule(layout.DesignerID, layout.EntManager.GetAllProducts().OrderBy(i => i.Basepoint.X).Last().ID);
                Assert.Equal(Cells(made.LGrid), Cells(read.LGrid));
                pd.Close();
                pd2.Close();
            });
        }

        [Fact]
        public void PanelImportRefusesACSVWithoutItsRowColumn()
        {
            WindowThread.Run(() =>
            {
                var layout = OpenLayout();
                var pd = OpenPanel(layout, "ARP INTENC 8NLT 4FCR", 5);
                string file = Path.Combine(Project.Instance.Properties.ProjectTempPath, "other.csv");
                File.WriteAllText(file, "Circuit,Zone\r\n1,Office\r\n");
                ImportPanel(pd, file);
                pd.Close();

                Assert.Equal(1, answered);
                Assert.Null(Project.Instance.ProductSchedule.PanelMgr.GetPanelSchedule(layout.DesignerID, layout.EntManager.GetAllProducts().Single().ID));
            });
        }

        // An imported schedule whose first relay has a VA estimate of 0 still has VA values, so its
        // printed page shows the phase summary.
        [Fact]
        public void PanelImportedWithAZeroFirstVAEstimateHasVAValues()
        {
            WindowThread.Run(() =>
            {
                var layout = OpenLayout();
                var pd = OpenPanel(layout, "ARP INTENC 8NLT 4FCR", 5);
                string file = Path.Combine(Project.Instance.Properties.ProjectTempPath, "va.csv");
                File.WriteAllText(file, "Row,Zone,VA Est\r\n1,Office,0\r\n2,Hall,120\r\n");
                ImportPanel(pd, file);
                var read = Project.Instance.ProductSchedule.PanelMgr.GetPanelSchedule(layout.DesignerID, layout.EntManager.GetAllProducts().Single().ID);
                pd.Close();

                Assert.Equal(2, read.LGrid.RowsCount());
                Assert.True(read.HasVAValues());
            });
        }

        // A forbidden rule holds for the two products in either order, also when the first one
        // meets the rule's first side as well.
        [Fact]
        public void SmartConnectForbiddenRuleHoldsForTheProductsInEitherOrder()
        {
            WindowThread.Run(() =>
            {
                OpenLayout();
                Project p = Project.Instance;
                string rules = p.Properties.ProjectTempPath + "Rules" + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(rules);
                File.WriteAllText(rules + "smartConnectForbiddenDefaults.json", "[{P1_Manufacturer:'nLight',P2_CatStartsWith:'SWITCH-',WireTypes:['Line Voltage']}]");
                p.Properties.CommonProductsPath = rules;
                p.JsonRuleLookup.ReadSmartConnectForbiddenDefaultRules();

                Assert.True(p.JsonRuleLookup.SmartConnectConnectionsForbidden("SENSOR-CEILING", "nLight", "SWITCH-DIM", "nLight", "Line Voltage"));
                Assert.True(p.JsonRuleLookup.SmartConnectConnectionsForbidden("SWITCH-DIM", "nLight", "SENSOR-CEILING", "nLight", "Line Voltage"));
            });
        }

        // The SOO table as the project explorer opens it, generated by the menu item of that name,
        // then left as switching to another designer leaves it.
        static void GenerateSOO(string item)
        {
            var soo = new IXRARIX.ControlsDesigner.SOO2Designer("SOO Table", "", -1, null);
            soo.ActivateDesigner();
            try
            {
                ((DevComponents.DotNetBar.ButtonItem)Item(soo, item)).RaiseClick();
            }
            finally
            {
                soo.DeActivateDesigner();
            }
        }

        static Product Switch(string catalog, string deviceType)
        {
            Product p = Control(catalog);
            p.SOOAttributes = new IXRARIX.BaseDesigner.Products.SOOProperties { DeviceType = new List<string> { deviceType } };
            return p;
        }

        [Fact]
        public void SOOTableIsGeneratedPerRoomFromItsProducts()
        {
            WindowThread.Run(() =>
            {
                var layout = OpenLayout();
                Room office = layout.EntManager.CreateRoom(Square(0, 0, 10), "Office 1");
                Room store = layout.EntManager.CreateRoom(Square(20, 0, 10), "Storage");
                layout.EntManager.AddProductLocation(new Vector3(5, 5, 0), Switch("SWITCH-DIM", "Dimming Switch"));
                layout.EntManager.AddProductLocation(new Vector3(25, 5, 0), Switch("SWITCH-ONOFF", "On/Off Switch"));

                GenerateSOO("btnGenerateSOOByRoom");

                var mgr = Project.Instance.SOO2Manager;
                var configs = mgr.GetAllConfigurations();
                Assert.Equal(2, configs.Count);
                var officeRow = configs.Single(c => (bool)c.GetCellValue("manual_dimming"));
                var storeRow = configs.Single(c => (bool)c.GetCellValue("manual_onoff"));
                Assert.False((bool)officeRow.GetCellValue("manual_onoff"));
                Assert.Equal(new[] { office }, mgr.GetAssignedRooms(officeRow));
                Assert.Equal(new[] { store }, mgr.GetAssignedRooms(storeRow));
            });
        }

        [Fact]
        public void SOOByNameJoinsRoomsThatDifferOnlyByNumber()
        {
            WindowThread.Run(() =>
            {
                var layout = OpenLayout();
                Product dimmer = Switch("SWITCH-DIM", "Dimming Switch");
                Room office1 = layout.EntManager.CreateRoom(Square(0, 0, 10), "Office 101");
                Room office2 = layout.EntManager.CreateRoom(Square(20, 0, 10), "Office 102");
                layout.EntManager.CreateRoom(Square(40, 0, 10), "Corridor");
                layout.EntManager.AddProductLocation(new Vector3(5, 5, 0), dimmer);
                layout.EntManager.AddProductLocation(new Vector3(25, 5, 0), dimmer);

                GenerateSOO("btnGenerateSOOByName");

                var mgr = Project.Instance.SOO2Manager;
                Assert.Equal(2, mgr.GetAllConfigurations().Count);
                var row = mgr.GetAllConfigurations().Single(c => mgr.GetAssignedRooms(c).Contains(office1));
                Assert.Equal(new[] { office1, office2 }.OrderBy(r => r.ID), mgr.GetAssignedRooms(row).OrderBy(r => r.ID));
                Assert.Equal(new[] { "Corridor" }, mgr.GetAllConfigurations().Where(c => c != row).SelectMany(c => mgr.GetAssignedRooms(c)).Select(r => r.Label));
            });
        }

        // Two neighbouring SOO cells cut and pasted one column over keep both values; the cut
        // cell left behind takes its default.
        [Fact]
        public void SOOCellsCutAndPastedOneColumnOverKeepBothValues() => WindowThread.Run(() =>
        {
            var layout = OpenLayout();
            layout.EntManager.CreateRoom(Square(0, 0, 10), "Storage");
            layout.EntManager.AddProductLocation(new Vector3(5, 5, 0), Switch("SWITCH-ONOFF", "On/Off Switch"));
            var soo = new IXRARIX.ControlsDesigner.SOO2Designer("SOO Table", "", -1, null);
            soo.ActivateDesigner();
            try
            {
                ((DevComponents.DotNetBar.ButtonItem)Item(soo, "btnGenerateSOOByRoom")).RaiseClick();
                var config = Project.Instance.SOO2Manager.GetAllConfigurations().Single();
                var ui = (SOO2SpaceConfigurationUI)soo.GetType().GetField("sooSpaceConfigurationUI", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(soo);
                var grid = ((DevComponents.DotNetBar.SuperGrid.SuperGridControl)typeof(SOO2SpaceConfigurationUI).GetField("mainGrid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui)).PrimaryGrid;
                var row = grid.Rows.Cast<DevComponents.DotNetBar.SuperGrid.GridRow>().Single(r => r.Tag is int id && id == config.ID);
                DevComponents.DotNetBar.SuperGrid.GridCell Cell(string column) =>
                    row.Cells.Cast<DevComponents.DotNetBar.SuperGrid.GridCell>().Single(c => c.GridColumn.Tag as string == column);
                string[] columns = { "manual_onoff", "manual_dimming", "key_switch" };
                Assert.Equal(new object[] { true, false, false }, columns.Select(c => config.GetCellValue(c)));

                grid.Select(Cell("manual_onoff"));
                grid.Select(Cell("manual_dimming"));
                ui.CutSelectedCells();
                grid.Select(Cell("manual_dimming"));
                ui.PasteSelectedCells();

                Assert.Equal(new object[] { false, true, false }, columns.Select(c => config.GetCellValue(c)));
            }
            finally
            {
                soo.DeActivateDesigner();
            }
        });

        // The SOO time dialog gives back, on OK, the time it was opened with: noon, midnight
        // (stored as hour 24) and a time not set.
        [Fact]
        public void SOOTimeDialogGivesBackTheTimeItWasOpenedWith() => WindowThread.Run(() =>
        {
            OpenLayout();
            foreach (var time in new[] { new TimeOfDayEntry(12, 0), new TimeOfDayEntry(24, 0), new TimeOfDayEntry(true) })
            {
                using (var dlg = new frmSOO2EditTimeOfDay())
                {
                    dlg.InitializeBeforeShow(Project.Instance.SOO2Manager, time);
                    typeof(frmSOO2EditTimeOfDay).GetMethod("btnOK_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dlg, new object[] { null, EventArgs.Empty });
                    Assert.Equal(time.ToString(), dlg.timeEntry.ToString());
                }
            }
        });

        // The Auto Generate Panel Schedules dialog opens on the voltage chosen last time.
        [Fact]
        public void AutoGenPanelSchedulesDialogOpensOnTheLastVoltage() => WindowThread.Run(() =>
        {
            OpenLayout();
            object panel = frmAutoGenPanelSchedules.PreferredPanel;
            string voltage = frmAutoGenPanelSchedules.PreferredVoltage;
            try
            {
                frmAutoGenPanelSchedules.PreferredPanel = false;
                frmAutoGenPanelSchedules.PreferredVoltage = "CNDV";
                using (var dlg = new frmAutoGenPanelSchedules())
                    Assert.Equal("CNDV, 120/277/347V (Always)", ((ComboBox)dlg.Controls.Find("cmboVoltage", true).Single()).SelectedItem);
            }
            finally
            {
                frmAutoGenPanelSchedules.PreferredPanel = panel;
                frmAutoGenPanelSchedules.PreferredVoltage = voltage;
            }
        });

        [Fact]
        public void BOMScheduleIsExportedToExcel()
        {
            WindowThread.Run(() =>
            {
                var layout = OpenLayout();
                Product sw = Control("SWITCH-DIM");
                sw.ShortDescription = "Wall switch with dimming";
                Product pp = Control("PP-RELAY-010");
                foreach (double x in new[] { 1.0, 3.0 })
                    layout.EntManager.AddProductLocation(new Vector3(x, 5, 0), sw);
                layout.EntManager.AddProductLocation(new Vector3(5, 5, 0), pp);

                var schedule = new IXRARIX.ControlsDesigner.Schedule.ScheduleDesigner("Schedule", "", -1, null);
                schedule.ActivateDesigner();
                string file = Path.Combine(Project.Instance.Properties.ProjectTempPath, "bom.xlsx");
                AnswerFileDialog("Export Schedule", file, "Save");
                ((DevComponents.DotNetBar.ButtonItem)Item(schedule, "btnExcel")).RaiseClick();

                using (var excel = new OfficeOpenXml.ExcelPackage(new FileInfo(file)))
                {
                    var sheet = excel.Workbook.Worksheets["BOM"];
                    var header = Enumerable.Range(1, sheet.Dimension.End.Column).Select(c => sheet.Cells[1, c].Text).ToList();
                    int catalog = header.IndexOf("Catalog") + 1, qty = header.IndexOf("Qty") + 1;
                    var lines = Enumerable.Range(2, sheet.Dimension.End.Row - 1)
                        .Where(r => sheet.Cells[r, catalog].Text != "")
                        .ToDictionary(r => sheet.Cells[r, catalog].Text, r => sheet.Cells[r, qty].Text);
                    Assert.Equal("2", lines["SWITCH-DIM"]);
                    Assert.Equal("1", lines["PP-RELAY-010"]);
                }
            });
        }

        // Exporting over a workbook another program holds open, in a folder whose name has a dot,
        // writes the BOM beside it under the next numbered name.
        [Fact]
        public void BOMExportedOverAnOpenWorkbookGoesToTheNextNumberedName()
        {
            WindowThread.Run(() =>
            {
                var layout = OpenLayout();
                layout.EntManager.AddProductLocation(new Vector3(1, 5, 0), Control("SWITCH-DIM"));
                var schedule = new IXRARIX.ControlsDesigner.Schedule.ScheduleDesigner("Schedule", "", -1, null);
                schedule.ActivateDesigner();
                string dir = Path.Combine(scratch, "Rev.2");
                Directory.CreateDirectory(dir);
                string file = Path.Combine(dir, "bom.xlsx");
                using (File.Open(file, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                    schedule.ExportToExcel(file, false);

                using (var excel = new OfficeOpenXml.ExcelPackage(new FileInfo(Path.Combine(dir, "bom_1.xlsx"))))
                    Assert.Contains(excel.Workbook.Worksheets["BOM"].Cells.Select(c => c.Text), t => t == "SWITCH-DIM");
            });
        }

        // The schedule's refresh-conflict dialog for a catalog the catalog service does not know:
        // with nothing found, Enter skips the product instead of taking the "No Search Results!"
        // row as its new catalog.
        [Fact]
        public void RefreshConflictEnterWithoutResultsSkipsTheProduct() => WindowThread.Run(() =>
        {
            OpenLayout();
            Product unknown = Control("QQX 77");
            using (var dlg = new IXRARIX.ControlsDesigner.Schedule.frmRefreshConflict { Unmatched = new List<Product> { unknown } })
            {
                var results = (ListBox)dlg.Controls.Find("listResults", true).Single();
                dlg.Show();
                Assert.True(WindowThread.WaitFor(() => results.Items.Count > 0), "no search finished");
                typeof(IXRARIX.ControlsDesigner.Schedule.frmRefreshConflict).GetMethod("frmRefreshConflict_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(dlg, new object[] { dlg, new KeyEventArgs(Keys.Return) });

                Assert.True(WindowThread.WaitFor(() => dlg.DialogResult == DialogResult.OK), "the dialog did not finish");
                Assert.Empty(dlg.ToRefresh);
                Assert.Equal("QQX 77", unknown.Catalog);
            }
        });

        // Place PDF Packet as its ribbon button runs it (all pages of the chosen file): each page of a
        // 2-page PDF becomes the background of its own design, the first in the open empty one; the
        // pages are split into one-page PDFs or, with KeepSourcePDFs off, rasterized from the packet.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PdfPacketGivesADesignPerPageWithItsPageAsBackground(bool keepSourcePdfs)
        {
            // On the window thread, where the import's awaits come back as they do to the main window's.
            var layout = WindowThread.Run(OpenLayout);
            Project.Instance.settings.User.KeepSourcePDFs = keepSourcePdfs;
            string pdf = CommonTests.MakePdf();
            WindowThread.Post(() => layout.StartCommand("PlacePDFPacket", ""));
            BackstagePrintTests.SaveAs("Select PDF File To Import All Its Pages", pdf, "Open");
            WindowThread.WaitFor(() => Project.Instance.GetLayoutDesignerData().Count(d => d.EntMgr.GetAllType<ImageFrame>().Any()) == 2, 120);
            File.Delete(pdf);
            Project.Instance.settings.User.KeepSourcePDFs = true;

            var frames = Project.Instance.GetLayoutDesignerData().Select(d => d.EntMgr.GetAllType<ImageFrame>().Single()).ToList();
            Assert.Equal(2, frames.Count);
            Assert.Contains(layout.EntManager.GetAllType<ImageFrame>().Single(), frames);
            // A letter page at the default 1/8" scale: 68 by 88 ft; page 1 shows its black square.
            Assert.All(frames, f => Assert.Equal(new[] { 68.0, 88.0 }, new[] { Math.Round(f.Width), Math.Round(f.Length) }));
            Assert.Single(frames, f =>
            {
                using (var file = File.OpenRead(f.Filename))
                using (var img = new System.Drawing.Bitmap(file))
                    return img.GetPixel(img.Width / 20, img.Height / 30).GetBrightness() < 0.2;
            });
        }

        // Replace Backgrounds as its ribbon button runs it, with Cloud Differences on, over the two
        // designs a PDF packet gave: the first row's page typed in, the next row picked after it,
        // each design gets its new background beside the old one (the differences are read from
        // the designs' resource images, whose paths are written with '\'); a CAD background beside
        // the open design's old one is hidden with it. Undo and Redo in the open design keep the
        // hidden old background and the CAD drawing.
        [Fact]
        public void ReplaceBackgroundsWithCloudDifferencesReplacesEachDesignsBackground()
        {
            var layout = WindowThread.Run(OpenLayout);
            string pdf = CommonTests.MakePdf();
            WindowThread.Post(() => layout.StartCommand("PlacePDFPacket", ""));
            BackstagePrintTests.SaveAs("Select PDF File To Import All Its Pages", pdf, "Open");
            Assert.True(WindowThread.WaitFor(() => Project.Instance.GetLayoutDesignerData().Count(d => d.EntMgr.GetAllType<ImageFrame>().Any()) == 2, 120), "no two designs from the packet");
            var cad = WindowThread.Run(() => layout.EntManager.Layers.AddPdfImageLayer("CAD plan"));
            WindowThread.Run(() => layout.EntManager.CreateLine(new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0) }, layerID: cad.ID));

            WindowThread.Post(() => layout.StartCommand("ReplaceBackgrounds", ""));
            BackstagePrintTests.SaveAs("Select PDF...", pdf, "Open");
            frmReplaceBackground dlg = null;
            Assert.True(WindowThread.WaitFor(() => (dlg = Application.OpenForms.OfType<frmReplaceBackground>().FirstOrDefault(f => f.Visible && f.selectedFilePath == pdf)) != null), "no Replace Backgrounds dialog with the PDF");
            WindowThread.Run(() =>
            {
                BackstagePrintTests.All(dlg).OfType<CheckBox>().Single(c => c.Text == "Cloud Differences").Checked = true;
                var grid = BackstagePrintTests.All(dlg).OfType<DevComponents.DotNetBar.SuperGrid.SuperGridControl>().Single();
                var editor = (ComboBox)((DevComponents.DotNetBar.SuperGrid.GridRow)grid.PrimaryGrid.Rows[0]).Cells[1].BeginEdit(true);
                editor.Text = "Page 1";
                typeof(ComboBox).GetMethod("OnTextUpdate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { EventArgs.Empty });
                BackstagePrintTests.All(dlg).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            });
            WindowThread.WaitFor(() => Project.Instance.GetLayoutDesignerData().All(d => d.EntMgr.GetAllType<ImageFrame>().Count == 2), 120);
            File.Delete(pdf);

            Assert.All(Project.Instance.GetLayoutDesignerData(), d =>
            {
                var frames = d.EntMgr.GetAllType<ImageFrame>();
                Assert.Equal(2, frames.Count);
                Assert.Contains(frames, f => d.EntMgr.Layers.GetLayer(f.Layer).Name == Path.GetFileNameWithoutExtension(pdf).Split('_')[0]);
            });
            Assert.Equal(Layer.Modes.Hidden, cad.Mode);

            int oldFrame = layout.EntManager.GetAllType<ImageFrame>().Single(f => layout.EntManager.Layers.GetLayer(f.Layer).Mode == Layer.Modes.Hidden).ID;
            WindowThread.Run(() => layout.UndoRedo.ApplyUndo());
            WindowThread.Run(() => layout.UndoRedo.ApplyRedo());
            Assert.Equal(2, layout.EntManager.GetAllType<ImageFrame>().Count);
            Assert.Contains(layout.EntManager.GetAllType<ImageFrame>(), f => f.ID == oldFrame);
            Assert.Single(layout.EntManager.GetEntitiesByLayer(cad.ID, false));
        }

        // Replace Backgrounds started while new tasks are held back (an open waits for the running
        // ones): the command cannot start its work, so it ends and leaves the window idle.
        [Fact]
        public void ReplaceBackgroundsThatCannotStartItsTaskLeavesTheWindowIdle()
        {
            var layout = WindowThread.Run(OpenLayout);
            string pdf = CommonTests.MakePdf();
            Project.Instance.AsyncManager.blockNewAsyncTasks = true;
            try
            {
                WindowThread.Post(() => layout.StartCommand("ReplaceBackgrounds", ""));
                BackstagePrintTests.SaveAs("Select PDF...", pdf, "Open");
                frmReplaceBackground dlg = null;
                Assert.True(WindowThread.WaitFor(() => (dlg = Application.OpenForms.OfType<frmReplaceBackground>().FirstOrDefault(f => f.Visible && f.selectedFilePath == pdf)) != null), "no Replace Backgrounds dialog with the PDF");
                WindowThread.Run(() =>
                {
                    var grid = BackstagePrintTests.All(dlg).OfType<DevComponents.DotNetBar.SuperGrid.SuperGridControl>().Single();
                    var editor = (ComboBox)((DevComponents.DotNetBar.SuperGrid.GridRow)grid.PrimaryGrid.Rows[0]).Cells[1].BeginEdit(true);
                    editor.Text = "Page 1";
                    typeof(ComboBox).GetMethod("OnTextUpdate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { EventArgs.Empty });
                    BackstagePrintTests.All(dlg).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                });
                Assert.True(WindowThread.WaitFor(() => !dlg.Visible), "the dialog did not close");

                Assert.False(WindowThread.Run(() => layout.UseWaitCursor), "the window is left busy");
                Assert.NotEqual("ReplaceBackgrounds", WindowThread.Run(() => layout.currentCommand?.Name));
            }
            finally
            {
                Project.Instance.AsyncManager.blockNewAsyncTasks = false;
                File.Delete(pdf);
            }
        }

        // The schedule's Spec Sheet button on the row of a product whose spec sheet lies in the
        // project's products folder (a path written with '\'): the file reaches the desktop's
        // opener as a path that names it, without an error. The opener is an xdg-open that writes
        // down what it is handed, in the current folder, where Mono looks for a program before
        // PATH (setting PATH while other tests' threads read the environment crashed the run).
        [Fact]
        public void ScheduleSpecSheetReachesTheDesktopOpener()
        {
            var layout = WindowThread.Run(OpenLayout);
            Product lum = Project.Instance.ProductSchedule.AddNewCustomLuminaire();
            lum.DataPath = "Spec";
            lum.SpecSheetFile = "sheet.pdf";
            Directory.CreateDirectory(Path.Combine(Project.Instance.Properties.ProjectProductsPath, lum.DataPath));
            File.WriteAllText(Path.Combine(Project.Instance.Properties.ProjectProductsPath, lum.DataPath, lum.SpecSheetFile), "%PDF-1.4");
            layout.EntManager.AddProductLocation(new Vector3(1, 5, 0), lum);

            string bin = Path.Combine(scratch, "bin"), opened = Path.Combine(scratch, "opened.txt"), cwd = Environment.CurrentDirectory;
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + opened + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(bin, "xdg-open") + "\"").WaitForExit();
            Environment.CurrentDirectory = bin;
            try
            {
                WindowThread.Run(() =>
                {
                    var schedule = new IXRARIX.ControlsDesigner.Schedule.ScheduleDesigner("Schedule", "", -1, null);
                    schedule.ActivateDesigner();
                    var rows = (IEnumerable<DevComponents.DotNetBar.SuperGrid.GridRow>)typeof(IXRARIX.BaseDesigner.ScheduleDesigner.BaseScheduleDesigner).GetMethod("AllRows", BindingFlags.NonPublic | BindingFlags.Static)
                        .Invoke(null, new object[] { schedule.superGridControl1.PrimaryGrid.Rows });
                    rows.Single(r => (r.Tag as IXRARIX.BaseDesigner.Information.ProductCount)?.product == lum).IsSelected = true;
                    schedule.btnSpecSheet.RaiseClick();
                });
                Assert.True(WindowThread.WaitFor(() => File.Exists(opened), 20), "nothing reached the opener");
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
            Assert.Equal(Path.Combine(scratch, "Products", "Spec", "sheet.pdf"), File.ReadAllText(opened).Trim());
        }

        // One Add Control dialog as the toolbox opens it: the brand page's Northwind Controls (a
        // later dialog opens on the remembered brand), the NWS series' buttons and colour, OK.
        static Product PickInProductDialog(int buttons, int color)
        {
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            var lastBrand = typeof(IXRARIX.ProductSelection.frmProdSelection).GetField("lastBrand", any);
            using (var frm = new IXRARIX.ProductSelection.frmProdSelection(Project.Instance.settings, Path.GetTempPath(), null, new IXRARIX.ProductSelection.SelectionController()))
            {
                frm.Show();
                if (lastBrand.GetValue(null) == null)
                    frm.GetType().GetMethod("ProductBrands1_BrandSelected", any).Invoke(frm, new object[] { new IXRARIX.ProductSelection.ProductBrands.BrandInfo { Brand = "Northwind Controls", BrandFilter = "Northwind Controls" } });
                // The brand's gallery is shown (its series images load on the thread pool, and are
                // waited for with the dialog's other tasks before the next test resets the project).
                var gallery = (DevComponents.DotNetBar.ItemPanel)frm.GetType().GetField("itPnlThumbnails", any).GetValue(frm);
                WindowThread.WaitFor(() => gallery.Items.Count > 0 && !Project.Instance.AsyncManager.tasksRunning);
                var opened = frm.SetSeriesView(101, "");
                WindowThread.WaitFor(() => opened.IsCompleted);
                var combos = ((Control)frm.GetType().GetField("seriesOptionSelect1", any).GetValue(frm)).Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<ComboBox>().ToList();
                combos[0].SelectedIndex = buttons;
                combos[1].SelectedIndex = color;
                frm.GetType().GetMethod("btnOK_Click", any).Invoke(frm, new object[] { frm, EventArgs.Empty });
                WindowThread.WaitFor(() => !Project.Instance.AsyncManager.tasksRunning);
                return frm.SelectedProducts.Single();
            }
        }

        // Two controls picked in two successive Add Control dialogs (the second opens on the brand
        // the first remembered) both have their brand, so Connect Products wires them on CAT5.
        [Fact]
        public void ControlsPickedInTwoProductDialogsAreWiredByConnectProducts() => WindowThread.Run(() =>
        {
            var designer = OpenLayout();
            Project.Instance.JsonRuleLookup.ReadAllRules();
            typeof(IXRARIX.ProductSelection.frmProdSelection).GetField("lastBrand", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Product first = PickInProductDialog(1, 1), second = PickInProductDialog(2, 2);
            ProductInsert a = designer.EntManager.AddProductLocation(new Vector3(0, 0, 0), first);
            ProductInsert b = designer.EntManager.AddProductLocation(new Vector3(5, 0, 0), second);

            designer.StartCommand(designer.CMDController.GetCMDByName("wire2"), new List<Entity> { a, b });

            Assert.Equal(new[] { "NWS 2P WH", "NWS 4P GY" }, Chain(Project.Instance.Connections.ConnectionTree.Single()));
        });

        // Network All puts the gateway and bridge on a Backbone drawing of their own, with the
        // layers of a layout; the wired-to-Air swap after it places the gateway's radio there and
        // swaps the wired controls.
        [Fact]
        public void WiredToAirAfterNetworkAllCompletesItsSwap() => WindowThread.Run(() =>
        {
            var designer = OpenLayout();
            Project.Instance.JsonRuleLookup.ReadAllRules();
            Project.Instance.settings.User.PingForOnlineStatus = false;
            Project.Instance.settings.OfflineMode = false;
            var tools = (IXRARIX.ControlsDesigner.SidePanels.ProductsToolBoxPanel)designer.ToolBoxPanel;
            ProductInsert a = designer.EntManager.AddProductLocation(new Vector3(0, 0, 0), tools.AddProductByCatalog("NWS 2P WH"));
            ProductInsert b = designer.EntManager.AddProductLocation(new Vector3(5, 0, 0), tools.AddProductByCatalog("NWO 9"));
            designer.StartCommand(designer.CMDController.GetCMDByName("wire2"), new List<Entity> { a, b });
            AnswerOK<frmNetworkAll>();
            designer.StartCommand(designer.CMDController.GetCMDByName("NetworkAll"), new List<Entity>());
            var backbone = Project.Instance.GetLayoutDesignerData().Single(d => d.Name == "Backbone");
            Assert.Equal(new[] { "NBRG 8 KIT", "NECY MVOLT" }, backbone.EntMgr.GetAllProducts().Select(Catalog).OrderBy(c => c));

            Project.Instance.IsDirty = false;
            WhenIdle(() =>
            {
                var dlg = Application.OpenForms.OfType<frmNWiredToAir>().FirstOrDefault(f => f.Visible);
                return dlg == null ? (Action)null : () => ((Button)dlg.AcceptButton).PerformClick();
            });
            designer.StartCommand(designer.CMDController.GetCMDByName("nWiredToAir"), new List<Entity>());
            WindowThread.WaitFor(() => designer.EntManager.GetAllProducts().Select(Catalog).OrderBy(c => c).SequenceEqual(new[] { "RWO 9", "RWS 2P" }), 60);

            Assert.Equal(new[] { "RWO 9", "RWS 2P" }, designer.EntManager.GetAllProducts().Select(Catalog).OrderBy(c => c));
            Assert.Contains("NECYD NLTAIR G2", backbone.EntMgr.GetAllProducts().Select(Catalog));
            Assert.False(designer.UseWaitCursor);
            // The radio, its USB wire and the gateway stand on layers of the Backbone drawing.
            Assert.All(backbone.EntMgr.GetAllEntities(), e => Assert.NotNull(backbone.EntMgr.Layers.FindLayer(e.Layer)));
        });

        // A panel's first row is no sub-pole of itself: after Auto Generate Panel Schedules (or
        // any edit) its zone shows in the panel designer's grid.
        [Fact]
        public void PanelFirstRowShowsItsZone() => WindowThread.Run(() =>
        {
            var layout = OpenLayout();
            var pd = OpenPanel(layout, "ARP INTENC 8NLT 4FCR", 5);
            AnswerOK<frmCreatePanel>();
            ((DevComponents.DotNetBar.ButtonItem)Item(pd, "btnCreatePanel")).RaiseClick();
            var made = Project.Instance.ProductSchedule.PanelMgr.GetPanelSchedule(layout.DesignerID, layout.EntManager.GetAllProducts().Single().ID);
            made.LGrid.GetCell("Zone", 0).value = "a";
            pd.RefreshDesigner();
            var grid = (DevComponents.DotNetBar.SuperGrid.SuperGridControl)typeof(IXRARIX.ControlsDesigner.PanelDesigner).GetField("gridL", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pd);
            Assert.Equal("a", ((DevComponents.DotNetBar.SuperGrid.GridRow)grid.PrimaryGrid.Rows[0]).Cells[(int)made.LGrid.FindColumn("Zone").colIndex].Value);
            pd.Close();
        });

        // Deleting the first row of a group of panel rows leaves the group on its remaining rows.
        [Fact]
        public void PanelGroupKeepsItsRowsWhenItsFirstRowIsDeleted() => WindowThread.Run(() =>
        {
            var layout = OpenLayout();
            var pd = OpenPanel(layout, "ARP INTENC 8NLT 4FCR", 5);
            AnswerOK<frmCreatePanel>();
            ((DevComponents.DotNetBar.ButtonItem)Item(pd, "btnCreatePanel")).RaiseClick();
            var grid = Project.Instance.ProductSchedule.PanelMgr.GetPanelSchedule(layout.DesignerID, layout.EntManager.GetAllProducts().Single().ID).LGrid;
            var group = grid.GroupRows(2, 3, out _);
            Assert.NotNull(group);

            Assert.True(grid.DeleteRow(2u, true));
            Assert.Equal((2u, 2u), (group.startingRow, group.height));
            Assert.Equal(group.id, grid.GetRow(2).groupID);
            pd.Close();
        });

        // A pathway file read as the Pathway toolbox button reads it, with blank lines among its
        // items: the faceplate and its station inserts, without empty entries.
        [Fact]
        public void PathwayFileWithBlankItemLinesGivesItsFaceplateAndInserts() => WindowThread.Run(() =>
        {
            var designer = OpenLayout();
            Project.Instance.settings.OfflineMode = true;
            string file = Path.Combine(scratch, "pathway.txt");
            File.WriteAllText(file, "Assembly Catalog PWAS TEST\nTotal Items 2\n\nPWFP2BL    Faceplate\n\nPWCS1    Station\nApplication Data\n");
            var pathway = new PathwayController(file, designer);

            Assert.True(pathway.ReadFile().Result);
            Assert.Equal("PWFP2BL", pathway.Faceplate.Catalog);
            Assert.Equal(new[] { "PWCS1" }, pathway.StationInserts.Select(p => p.Catalog));
        });

        // Panel locations placed by left-clicks and finished by a right-click are one undo item;
        // one placed after that is taken away again when the command is cancelled.
        [Fact]
        public void PanelLocationsOfOneRunAreOneUndoItemAndCancelRemovesAnUnfinishedOne() => WindowThread.Run(() =>
        {
            var designer = OpenLayout();
            designer.StartCommand("AddPanelLoc", "");
            Click(designer, 0, 0);
            Click(designer, 5, 0);
            Click(designer, 5, 0, MouseButtons.Right);
            Click(designer, 10, 0);
            designer.CancelCurrentCommand();
            Assert.Equal(2, designer.EntManager.GetAllType<PanelLoc>().Count);

            designer.StartCommand("Undo", "");
            Assert.Empty(designer.EntManager.GetAllType<PanelLoc>());
        });

        // Auto Generate Panel Schedules fills a DALI module (LM2B) only up to its two channels:
        // three DALI relays on one line take two modules, the second with a spare channel.
        [Fact]
        public void AutoGeneratedPanelFillsEachDALIModuleOnlyToItsChannels() => WindowThread.Run(() =>
        {
            var cmd = new IXRARIX.ControlsDesigner.Commands.AutoGenPanelSchedules(OpenLayout());
            var relays = new HashSet<IXRARIX.ControlsDesigner.Commands.AutoGenPanelSchedules.RelayInfo>(Enumerable.Range(1, 3).Select(i =>
                new IXRARIX.ControlsDesigner.Commands.AutoGenPanelSchedules.RelayInfo(
                    new IXRARIX.BaseDesigner.Information.Zone(i, -1) { Label = "Z" + i, RelayInfo = new IXRARIX.BaseDesigner.Information.RelayZoneInfo { Line = "L1", Dimming = "DALI" } },
                    new IXRARIX.BaseDesigner.Products.PanelCircuitInfo { Line = "L1", Voltage = "120" }, 100)));

            var sched = cmd.GeneratePanelSchedules(null, relays, new HashSet<IXRARIX.ControlsDesigner.Commands.AutoGenPanelSchedules.RelayInfo>()).Single();

            Assert.Equal(new[] { ("LM2B", 2u), ("LM2B", 2u) }, sched.LGrid.GetAllGroups().Select(g => (g.name, g.height)));
        });
    }
}
