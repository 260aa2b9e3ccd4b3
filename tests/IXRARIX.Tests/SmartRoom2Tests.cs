using System.Linq;
using System.Reflection;
using System.Windows.Forms;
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
                var office = Project.Instance.SOO2Manager.CreateConfiguration("Test Office");
                layout.StartCommand(new IXRARIX.ControlsDesigner.Commands.SmartRoom2(layout));
                var panel = layout.SmartRoomPanel;
                var types = (ComboBox)typeof(SmartRoomSubDefine).GetField("cmboRoomType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(((SmartRoomPanel)panel).currentSubControl);
                var button = (Control)typeof(BaseSmartRoomPanel).GetField("btnNext", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
                types.SelectedIndex = types.Items.Cast<IXRARIX.Common.WindowsControls.ComboboxItem>().ToList().FindIndex(i => i.Text == "Test Office");
                bool withType = button.Enabled;
                types.SelectedIndex = 0;
                bool withoutType = button.Enabled;
                panel.Cancel();
                Project.Instance.SOO2Manager.RemoveConfiguration(office);
                return new[] { withType, withoutType };
            });
            Assert.Equal(new[] { true, false }, next);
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
                var cell = ((GridRow)grid.PrimaryGrid.Rows[0]).Cells[0].Bounds;
                typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid,
                    new object[] { new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0) });
            });
            ProjectTests.Answer("Control Zone", dialog => ((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick());
            Assert.True(WindowThread.WaitFor(() => layout.currentCommand is IXRARIX.OpenGLDesigner.Commands.PlaceOrientProduct), "the power pack is not being placed");
            WindowThread.Run(() => ProjectTests.Click(layout, 60, 60));
            WindowThread.Run(() => ProjectTests.Click(layout, 70, 60, MouseButtons.Right));

            var zone = SmartRoomSubPowerPacks.insertIDsForZones.Single();
            var pack = Project.Instance.ProductSchedule.GetProduct(((ProductInsert)layout.EntManager.GetEntity(zone.Value.Single())).ProductID);
            Assert.Equal(new[] { "No", "PP-RELAY", "Northwind Controls" }, new[] { zone.Key.Dimming, pack.Catalog, pack.Manufacturer });
            WindowThread.Run(() =>
            {
                layout.SmartRoomPanel.Cancel();
                Project.Instance.settings.OfflineMode = true;
                Project.Instance.settings.User.PingForOnlineStatus = true;
            });
        }
    }
}
