/*
 * Runs the Smart Room 2 command's wizard steps in the shared main window, doing all UI work on the
 * window thread through WindowThread.Run or Post. Private fields such as the room type combo box,
 * the Next button, the step grids and the catalog stub's XML are reached by reflection and then
 * driven as a user would. Each test starts the command on the active layout designer and cancels
 * the panel at its end, putting back what it changed in settings, the catalog or on disk. The
 * sensor test serves the image from a local HttpListener it holds back until released, so it can
 * tell whether the step waited for the image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.ControlsDesigner.SidePanels;
using Xunit;

namespace IXRARIX.Tests
{
    using Project = IXRARIX.Project.Project;

    // Smart Room 2's zone step in the running main window (StartTests.MainWindow), with the catalog
    // service's stand-in.
    [Collection("Main window")]
    public class SmartRoom2Tests : IClassFixture<CatalogServiceFixture>
    {
        // The room type step: a room type of the project's SOO lets the user go on, and going back
        // to the "Select a Type" row blocks Next again.
        [Fact]
        public void RoomTypeStepBlocksNextOnlyWithoutARoomType()
        {
            StartTests.MainWindow();
            var layout = WindowThread.Run(() => (LayoutDesigner)Project.Instance.ActiveDesigner);
            var next = WindowThread.Run(() =>
            {
                // The configuration is created so the room type combo box lists "Test Office"; it
                // is removed again before the lambda returns.
                var office = Project.Instance.SOO2Manager.CreateConfiguration("Test Office");
                layout.StartCommand(new IXRARIX.ControlsDesigner.Commands.SmartRoom2(layout));
                var panel = layout.SmartRoomPanel;
                var types = (ComboBox)typeof(SmartRoomSubDefine).GetField("cmboRoomType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(((SmartRoomPanel)panel).currentSubControl);
                var button = (Control)typeof(BaseSmartRoomPanel).GetField("btnNext", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
                types.SelectedIndex = types.Items.Cast<IXRARIX.Common.WindowsControls.ComboboxItem>().ToList().FindIndex(i => i.Text == "Test Office");
                bool withType = button.Enabled;
                // Index 0 is the "Select a Type" row, so Next must turn disabled again here.
                types.SelectedIndex = 0;
                bool withoutType = button.Enabled;
                panel.Cancel();
                Project.Instance.SOO2Manager.RemoveConfiguration(office);
                return new[] { withType, withoutType };
            });
            // Both readings come back from the one window-thread call, so they are checked only
            // after the panel is cancelled and the configuration removed.
            Assert.Equal(new[] { true, false }, next);
        }

        // The sensor step of a room type that asks for vacancy lists the ceiling sensor at once,
        // while its image (the series image the catalog service names, from a web server that has
        // not answered yet) is still coming; the image fills its row when it arrives.
        [Fact]
        public void SensorStepShowsItsProductsBeforeTheirImageArrives()
        {
            StartTests.MainWindow();
            var layout = WindowThread.Run(() => (LayoutDesigner)Project.Instance.ActiveDesigner);
            // The saved image is deleted before the test and in the finally block, so no file
            // already at that path can fill the row.
            string saved = Project.Instance.Properties.CommonApplicationPath + @"Products\SmartRoomProdImgs\sensor-ceiling.png";
            File.Delete(saved);
            // Binding to port 0 makes the system pick a free port; the probe is stopped at once so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var web = new HttpListener();
            web.Prefixes.Add("http://127.0.0.1:" + port + "/");
            web.Start();
            var release = new ManualResetEventSlim();
            bool answered = false;
            // The server answers one request only, holding it until release is set or 30 seconds
            // pass; answered records whether it had started replying.
            Task.Run(() =>
            {
                HttpListenerContext ctx = web.GetContext();
                release.Wait(30000);
                answered = true;
                using (var png = new MemoryStream())
                {
                    using (var bmp = new Bitmap(80, 80))
                        bmp.Save(png, ImageFormat.Png);
                    ctx.Response.ContentType = "image/png";
                    ctx.Response.OutputStream.Write(png.ToArray(), 0, (int)png.Length);
                }
                ctx.Response.Close();
            });
            // The catalog stub is reached through the fixture's static Lazy field and its private
            // catalog element; the added brand names the local server's URL as the Series Image
            // URL of the sensor-ceiling series.
            var catalog = (XElement)typeof(PhotometryServiceStub.CatalogService).GetField("catalog", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(((Lazy<PhotometryServiceStub.CatalogService>)typeof(CatalogServiceFixture).GetField("service", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Value);
            var images = new XElement("brand", new XAttribute("acronym", "NL"), new XElement("productType", new XElement("series", new XAttribute("name", "sensor-ceiling"),
                new XElement("attribute", new XAttribute("name", "Series Image URL"), new XAttribute("value", "http://127.0.0.1:" + port + "/sensor.png")))));
            catalog.Add(images);
            var panel = (SmartRoomPanel)null;
            try
            {
                var row = WindowThread.Run(() =>
                {
                    layout.StartCommand(new IXRARIX.ControlsDesigner.Commands.SmartRoom2(layout));
                    panel = (SmartRoomPanel)layout.SmartRoomPanel;
                    // vacancy_mode set to True is what a room type asking for vacancy gives, so
                    // the sensor step lists the ceiling sensor.
                    panel.selectedRoomTypeConfigValues = new Dictionary<string, string> { { "vacancy_mode", "True" } };
                    panel.ChangeStep(BaseSmartRoomPanel.subStep.addSensors);
                    var grid = (SuperGridControl)typeof(SmartRoomSubSensors).GetField("gridSensors", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel.currentSubControl);
                    return grid.PrimaryGrid.Rows.Cast<GridRow>().Single();
                });
                // answered still false means the row was built while the server was holding the
                // request.
                Assert.False(answered, "the step waited for the image");
                Assert.Equal("Ceiling occupancy sensor", ((GridCell)row.Cells[1]).Value);

                // Releasing the server lets the image download; WaitFor then polls until the first
                // cell has an image.
                release.Set();
                Assert.True(WindowThread.WaitFor(() => ((GridCell)row.Cells[0]).CellStyles.Default.Image != null), "the image did not fill the row");
            }
            finally
            {
                // Set again in case an assertion failed before the release, so the server task
                // does not wait out its 30 seconds.
                release.Set();
                images.Remove();
                WindowThread.Run(() => panel?.Cancel());
                web.Close();
                File.Delete(saved);
            }
        }

        // A zone added with the zone dialog's defaults (no dimming) gets the shipped power pack for
        // them from the catalog service, and the placed pack joins the zone.
        [Fact]
        public void AZoneWithTheDialogsDefaultsPlacesItsPowerPack()
        {
            StartTests.MainWindow();
            var layout = WindowThread.Run(() => (LayoutDesigner)Project.Instance.ActiveDesigner);
            var grid = WindowThread.Run(() =>
            {
                // Online without the ping to the outside, as the user's settings can make it.
                Project.Instance.settings.User.PingForOnlineStatus = false;
                Project.Instance.settings.OfflineMode = false;
                layout.StartCommand(new IXRARIX.ControlsDesigner.Commands.SmartRoom2(layout));
                layout.SmartRoomPanel.ChangeStep(BaseSmartRoomPanel.subStep.addPowerPacks);
                var sub = ((SmartRoomPanel)layout.SmartRoomPanel).currentSubControl;
                return (SuperGridControl)typeof(SmartRoomSubPowerPacks).GetField("gridZones", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sub);
            });
            // The "Add Control Zone" row, clicked where the user clicks it.
            WindowThread.Post(() =>
            {
                // The click lands in the middle of the first cell from its bounds, e.g. bounds (0,
                // 0, 100, 20) give (50, 10); Post returns without waiting, so the test can answer
                // the dialog the click opens.
                var cell = ((GridRow)grid.PrimaryGrid.Rows[0]).Cells[0].Bounds;
                typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid,
                    new object[] { new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0) });
            });
            // The Control Zone dialog is accepted with its defaults by clicking its OK button.
            ProjectTests.Answer("Control Zone", dialog => ((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick());
            // After the dialog the command running should be PlaceOrientProduct, placing the power
            // pack.
            Assert.True(WindowThread.WaitFor(() => layout.currentCommand is IXRARIX.OpenGLDesigner.Commands.PlaceOrientProduct), "the power pack is not being placed");
            // The pack is placed by a left click at (60, 60) and a right click after it.
            WindowThread.Run(() => ProjectTests.Click(layout, 60, 60));
            WindowThread.Run(() => ProjectTests.Click(layout, 70, 60, MouseButtons.Right));

            // Single requires exactly one zone with exactly one insert id; that insert's ProductID
            // leads to the schedule product whose catalog and manufacturer are checked.
            var zone = SmartRoomSubPowerPacks.insertIDsForZones.Single();
            var pack = Project.Instance.ProductSchedule.GetProduct(((ProductInsert)layout.EntManager.GetEntity(zone.Value.Single())).ProductID);
            Assert.Equal(new[] { "No", "PP-RELAY", "Northwind Controls" }, new[] { zone.Key.Dimming, pack.Catalog, pack.Manufacturer });
            WindowThread.Run(() =>
            {
                // The panel is cancelled and offline mode and pinging restored for the later tests
                // sharing the main window.
                layout.SmartRoomPanel.Cancel();
                Project.Instance.settings.OfflineMode = true;
                Project.Instance.settings.User.PingForOnlineStatus = true;
            });
        }
    }
}
