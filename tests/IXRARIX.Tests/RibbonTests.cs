/*
 * Drives the ribbon of the running main window, which the Main window collection shares. Both
 * tests look for the button whose CommandParameter is OpenSwitchSchedule among the bars of the
 * window and of the active layout designer, click it, and wait for the switch designer to become
 * active. The second test first places two switches of one product and puts one of them on a
 * plate, then reads the schedule grid. Both tests go back to the layout through its tab, so later
 * tests in the collection find the layout active again.
 */
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.ControlsDesigner;
using Xunit;

namespace IXRARIX.Tests
{
    using Project = IXRARIX.Project.Project;

    // The shipped ribbon files in the running main window (StartTests.MainWindow).
    [Collection("Main window")]
    public class RibbonTests
    {
        [Fact]
        public void OpenSwitchScheduleButtonOpensTheSwitchDesigner()
        {
            var form = StartTests.MainWindow();
            // The layout is read before the click so it can be compared with the active designer
            // afterwards.
            var layout = WindowThread.Run(() => (LayoutDesigner)Project.Instance.ActiveDesigner);
            // The window's and the layout's bars are searched together, and First throws if
            // neither holds the button.
            WindowThread.Run(() => StartTests.Buttons(StartTests.Bars(form).Concat(StartTests.Bars(layout)).SelectMany(b => b.Items.Cast<BaseItem>()))
                .First(b => (b.CommandParameter as string) == "OpenSwitchSchedule").RaiseClick());
            Assert.True(WindowThread.WaitFor(() => Project.Instance.ActiveDesigner is SwitchDesigner s && s.Visible && s.Icon != null, 20), "the switch designer did not open");
            // Back to the drawing through its tab, as a user goes back.
            WindowThread.Run(() => form.tabStrip1.SelectedTab = form.tabStrip1.Tabs.Cast<TabItem>().First(t => t.Tag is IXRARIX.BaseDesigner.Project.BaseDesignerData));
            Assert.True(WindowThread.WaitFor(() => Project.Instance.ActiveDesigner == layout, 20), "the layout designer was not activated again");
        }

        // Open Switch Schedule lists the placed switches: the one put on a plate with its plate, the
        // one on none without.
        [Fact]
        public void SwitchScheduleListsPlacedSwitchesOnAPlateAndOnNone()
        {
            var form = StartTests.MainWindow();
            var layout = WindowThread.Run(() => (LayoutDesigner)Project.Instance.ActiveDesigner);
            WindowThread.Run(() =>
            {
                // Setup and the click run in one call, so the product, both placements and the
                // plate all exist before the schedule opens.
                var product = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                product.Catalog = "SWITCH-SCHEDULED";
                // Only this placement goes on the plate; the one at x = 5 stays on none, and its
                // Plate cell is expected to be empty.
                var onPlate = layout.EntManager.AddProductLocation(new Vector3(0, 40, 0), product);
                layout.EntManager.AddProductLocation(new Vector3(5, 40, 0), product);
                var plate = Project.Instance.SwitchSchedule.AddNewSwitchPlate("Lobby plate");
                Project.Instance.SwitchSchedule.AssociateInsertToSwitchPlate(layout.DesignerID, onPlate.ID, plate.ID);
                StartTests.Buttons(StartTests.Bars(form).Concat(StartTests.Bars(layout)).SelectMany(b => b.Items.Cast<BaseItem>()))
                    .First(b => (b.CommandParameter as string) == "OpenSwitchSchedule").RaiseClick();
            });
            Assert.True(WindowThread.WaitFor(() => Project.Instance.ActiveDesigner is SwitchDesigner s && s.Visible, 20), "the switch designer did not open");
            var listed = WindowThread.Run(() => BackstagePrintTests.All(Project.Instance.ActiveDesigner).OfType<DataGridView>()
                .Single(g => g.Columns.Contains("Catalog")).Rows.Cast<DataGridViewRow>().Where(r => (string)r.Cells["Catalog"].Value == "SWITCH-SCHEDULED")
                .Select(r => r.Cells["Plate"].Value).ToArray());
            // Going back to the layout before the last assert leaves the window as later tests
            // expect, even when the listed plates do not match.
            WindowThread.Run(() => form.tabStrip1.SelectedTab = form.tabStrip1.Tabs.Cast<TabItem>().First(t => t.Tag is IXRARIX.BaseDesigner.Project.BaseDesignerData));
            Assert.True(WindowThread.WaitFor(() => Project.Instance.ActiveDesigner == layout, 20), "the layout designer was not activated again");
            // The comparison is ordered: the plated switch's row comes first, then the row with an
            // empty Plate cell.
            Assert.Equal(new object[] { "Lobby plate", "" }, listed);
        }
    }
}
