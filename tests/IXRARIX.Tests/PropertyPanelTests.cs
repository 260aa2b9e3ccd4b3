using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.PropertyPanel;
using Xunit;

namespace IXRARIX.Tests
{
    using GLDesigner = IXRARIX.OpenGLDesigner.OpenGLDesigner;
    using Project = IXRARIX.Project.Project;

    // The layout designer's properties panel (IXRARIX.BaseDesigner's base, IXRARIX.ControlsDesigner's layout panel) as the program
    // joins them: the Select command hands the picked entities' property sheets to the panel,
    // whose rows write the user's edits back to them.
    [Collection("Project singleton")]
    public class PropertyPanelTests : System.IDisposable
    {
        // Left as OpenGLDesignerTests leaves its designer.
        public void Dispose() => new OpenGLDesignerTests().Dispose();

        // The layout designer opened and clicked on as OpenGLDesignerTests does it.
        static T Call<T>(string name, params object[] args) =>
            (T)typeof(OpenGLDesignerTests).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

        /// <summary>
        /// The layout designer on a fresh view: earlier tests' designers are never deactivated
        /// (the main window would), so their handlers on the shared view are dropped with it.
        /// </summary>
        static GLDesigner Open()
        {
            ((Control)typeof(GLDesigner).GetField("OpenGLCtl", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))?.Dispose();
            GLDesigner designer = Call<GLDesigner>("OpenLayout");
            // Set where opening a project sets it (ProjectOpenSave).
            Project.Instance.Properties.ProjectProductsPath = Project.Instance.Properties.ProjectDataPath + @"Products\";
            return designer;
        }

        static void Click(GLDesigner d, double x, double y, MouseButtons b = MouseButtons.Left) =>
            Call<object>("Click", d, x, y, b);

        /// <summary>Places the product at each (x, y) pair with the Place command.</summary>
        static ProductInsert[] Place(GLDesigner designer, string catalog, params double[] xy)
        {
            var product = Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
            product.Catalog = catalog;
            var place = (IXRARIX.OpenGLDesigner.Commands.PlaceProduct)designer.CMDController.GetCMDByName("Place");
            place.product = product;
            designer.StartCommand(place);
            for (int i = 0; i < xy.Length; i += 2)
                Click(designer, xy[i], xy[i + 1]);
            Click(designer, xy[0], xy[1], MouseButtons.Right);
            return designer.EntManager.GetAllProducts().Where(p => p.ProductID == product.ID).ToArray();
        }

        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        static BaseProperty Row(GLDesigner designer, string name) =>
            designer.PropertyPanel.PropGroups.SelectMany(g => g.PropList).SingleOrDefault(p => p.MyProperty.Name == name);

        [Fact]
        public void SelectedProduct_ShowsItsPropertiesAndTakesAnEditedTag()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = Open();
                ProductInsert insert = Place(designer, "NPP16", 0, 0).Single();

                designer.StartCommand(designer.CMDController.GetCMDByName("Select"));
                Click(designer, 0, 0);

                // The product's row shows its catalog; the tag row holds the insert's name.
                Assert.Contains(All(Row(designer, "Type")), c => c is Label && c.Text == "NPP16");
                TextBox tag = All(Row(designer, "Tag")).OfType<TextBox>().Single();
                Assert.Equal(insert.Name ?? "", tag.Text);

                // Typing a new tag and pressing Enter renames the insert; undo puts the old name back.
                string before = insert.Name;
                tag.Text = "K-101";
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(tag, new object[] { new KeyEventArgs(Keys.Enter) });
                Assert.Equal("K-101", insert.Name);
                designer.StartCommand(designer.CMDController.GetCMDByName("Undo"));
                Assert.Equal(before, designer.EntManager.GetAllProducts().Single().Name);
            });
        }

        [Fact]
        public void SelectedProduct_EditedLocationYKeepsTheFractionOfX()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = Open();
                ProductInsert insert = Place(designer, "NPP16", 0, 0).Single();
                insert.Basepoint = new Vector3(0.4, insert.Basepoint.Y, insert.Basepoint.Z);
                double z = insert.Basepoint.Z;

                designer.StartCommand(designer.CMDController.GetCMDByName("Select"));
                Click(designer, 0, 0);

                // The row shows whole numbers (X "0"); a new Y typed and left moves the insert in Y only.
                var row = (CoordProperty)Row(designer, "Location");
                TextBox y = ((SubValueTextBox)typeof(CoordProperty).GetField("txtY", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(row)).textBox;
                y.Text = "5";
                typeof(Control).GetMethod("OnLostFocus", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(y, new object[] { System.EventArgs.Empty });

                Assert.Equal(new Vector3(0.4, 5, z), insert.Basepoint);
            });
        }

        [Fact]
        public void ClosedAndOpenLineSelected_BoxClickedRoundToUncheckedOpensBoth()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = Open();
                designer.StartCommand(designer.CMDController.GetCMDByName("Line"));
                Call<object>("Clicks", designer, new double[] { 0, 0, 10, 0, 10, 10 });
                designer.StartCommand(designer.CMDController.GetCMDByName("Line"));
                Call<object>("Clicks", designer, new double[] { 20, 0, 30, 0 });
                Polyline[] lines = designer.EntManager.GetAllEntities().OfType<Polyline>().OrderBy(l => l.Vertices[0].X).ToArray();
                Polyline closed = lines[0], open = lines[1];
                closed.Closed = true;

                designer.StartCommand(designer.CMDController.GetCMDByName("Select"));
                Click(designer, 5, 0);
                Click(designer, 25, 0);
                Assert.Equal(2, designer.PropertyPanel.SelectedEntities.Length);

                // The box shows the closed line's tick, mixed; it is clicked round to unchecked.
                CheckBox box = All(Row(designer, "Closed")).OfType<CheckBox>().Single();
                Assert.Equal(CheckState.Checked, box.CheckState);
                var click = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                for (int i = 0; i < 3 && box.CheckState != CheckState.Unchecked; i++)
                    click.Invoke(box, new object[] { System.EventArgs.Empty });
                Assert.Equal(CheckState.Unchecked, box.CheckState);

                Assert.False(closed.Closed);
                Assert.False(open.Closed);
            });
        }

        [Fact]
        public void PanelCircuitsRowRenderedForMixedPanels_KeepsEachPanelsCircuits()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = Open();
                var a = new PanelLoc(901, new Vector3(0, 0, 0));
                var b = new PanelLoc(902, new Vector3(10, 0, 0));
                a.Circuits.Add(new IXRARIX.BaseDesigner.Products.PanelCircuitInfo { Line = "A1" });
                b.Circuits.Add(new IXRARIX.BaseDesigner.Products.PanelCircuitInfo { Line = "B1" });
                System.ComponentModel.PropertyDescriptor pd = System.ComponentModel.TypeDescriptor.GetProperties(a)["Circuits"];

                // The circuits row shows panel A's list; panel B then joins: the row is rendered mixed.
                using (var row = new ButtonProperty(designer, pd, a, ButtonProperty.dataSources.panelCircuits, false))
                {
                    row.RenderPropertyValue(row.MyProperty.Value, row.AllValuesTheSame);
                    row.AddEntityToList(pd, b);
                    row.RenderPropertyValue(row.MyProperty.Value, row.AllValuesTheSame);
                    row.HasPropertyChanges();
                }

                Assert.Equal(new[] { "A1" }, a.Circuits.Select(c => c.Line));
                Assert.Equal(new[] { "B1" }, b.Circuits.Select(c => c.Line));
            });
        }

        [Fact]
        public void ProductAndRoomSelected_ShowOnlyTheirSharedProperties()
        {
            WindowThread.Run(() =>
            {
                GLDesigner designer = Open();
                Place(designer, "NPP16", 0, 0);
                designer.StartCommand(designer.CMDController.GetCMDByName("RoomPolygonal"));
                Call<object>("Clicks", designer, new double[] { 20, 0, 30, 0, 30, 10, 20, 10 });

                // Picking the room's edge after the product adds it to the selection.
                designer.StartCommand(designer.CMDController.GetCMDByName("Select"));
                Click(designer, 0, 0);
                Assert.NotNull(Row(designer, "Tag"));
                Click(designer, 25, 0);
                Assert.Equal(2, designer.PropertyPanel.SelectedEntities.Length);

                // The product's own rows are gone; each row left edits both objects.
                Assert.Null(Row(designer, "Tag"));
                Assert.NotNull(Row(designer, "Layer"));
                Assert.All(designer.PropertyPanel.PropGroups.SelectMany(g => g.PropList), r => Assert.Equal(2, r.MyProperty.PropertyObjects.Count));
            });
        }
    }
}
