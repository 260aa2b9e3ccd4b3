using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Products;
using Xunit;

namespace IXRARIX.Tests
{
    using Project = IXRARIX.Project.Project;

    // The riser settings dialog (VisualControls) as the main window opens it: modal, on the test run's window
    // thread; its "Included Wire Types" drop-down lists the wire types to choose from.
    [Collection("Project singleton")]
    public class RiserSettingsTests
    {
        static Control[] All(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(All)).ToArray();

        [Fact]
        public void RiserSettings_ListsEachWireTypeOnce()
        {
            Project.Instance.CreateProject();
            // The riser page size a project gets from the shipped blank template.
            Project.Instance.Properties.RiserPageSize = "ARCH E";
            WindowThread.Post(() =>
            {
                using (var dlg = new VisualControls.Dialogs.frmRiserSettings())
                    dlg.ShowDialog();
            });
            Form dialog = null;
            Assert.True(WindowThread.WaitFor(() => (dialog = Application.OpenForms.OfType<VisualControls.Dialogs.frmRiserSettings>().FirstOrDefault(f => f.Visible)) != null), "no riser settings dialog");
            try
            {
                // A press on the drop-down's strip opens its list.
                WindowThread.Run(() => typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(dialog.Controls.Find("drpIncludePnl", true).Single(), new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) }));
                Form list = null;
                Assert.True(WindowThread.WaitFor(() => (list = Application.OpenForms.OfType<IXRARIX.BaseDesigner.DesignerClasses.DropdownWithCheckboxes>().FirstOrDefault(f => f.Visible)) != null), "no wire type list");
                string[] shown = WindowThread.Run(() => All(list).OfType<DevComponents.DotNetBar.LabelX>().Select(l => l.Text).ToArray());
                WindowThread.Run(() => list.Close());

                Assert.Equal(Enum.GetValues(typeof(WireConnectionRule.ConnectionWire)).Cast<object>().Distinct().Count(), shown.Length);
                Assert.Equal(shown.Distinct(), shown);
                Assert.Contains("CAT5 nLight", shown);
            }
            finally
            {
                WindowThread.Run(() => dialog.Close());
            }
        }

        // A relay panel's riser attributes from a product that names only some of its loads: the
        // named loads are taken, the others keep their "LOAD n" defaults.
        [Fact]
        public void RelayLoadsTheProductDoesNotNameKeepTheirDefaults()
        {
            var attributes = new[] { "LOAD 1", "LOAD 2", "LOAD 4" }.ToDictionary(k => k, k => new BlockAttribute(k, "Hall " + k.Last(), 0.1f, new Vector3(0, 0, 0)));

            RiserBlockAttributes.pnRelay4 relays = RiserBlockAttributes.riserSetPanelAttributes(null, attributes);

            Assert.Equal(new[] { "Hall 1", "Hall 2", "LOAD 3", "Hall 4" }, new[] { relays.Relay1, relays.Relay2, relays.Relay3, relays.Relay4 });
        }
    }
}
