/*
 * Tests two parts of the designer's UI: reading ribbon XML into a designer's tabs, bars and
 * buttons, and the OK button of the spares dialog. Each test gets a new instance, so each gets its
 * own temporary folder, made in the constructor and deleted with all its contents in Dispose. The
 * ribbon test writes its XML into that folder and points the project singleton's common
 * application path at it before reading. The work runs through WindowThread.Run, so the forms and
 * controls are made and driven on one window thread. The shared collection name keeps xUnit from
 * running these tests in parallel with other classes that touch the project singleton.
 */
using System;
using System.IO;
using System.Linq;
using DevComponents.DotNetBar;
using Xunit;

namespace IXRARIX.Tests
{
    using Project = IXRARIX.Project.Project;

    // The designer's UI (IXRARIX.BaseDesigner): ribbons read from the ribbon XML files into a designer. Windows run
    // under Xvfb when there is no display.
    [Collection("Project singleton")]
    public class DesignerUITests : IDisposable
    {
        /// <summary>
        /// A 32-digit hex GUID ("N" format) keeps instances apart, and the trailing separator lets
        /// later code append "Ribbons" and file names by plain concatenation.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "ixrarix-ui-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        /// <summary>
        /// CreateDirectory also creates any missing parent folders, so this one call makes both the
        /// test folder and its Ribbons subfolder.
        /// </summary>
        public DesignerUITests() => Directory.CreateDirectory(dir + "Ribbons");

        /// <summary>
        /// The recursive delete also removes the XML file the ribbon test writes.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void RibbonReaderBuildsTabsBarsAndCommandButtons()
        {
            WindowThread.Run(() =>
            {
                // One ribbon tab with one bar, holding a single button and a button group of two
                // buttons; the names, labels and command names are the ones checked below.
                File.WriteAllText(dir + "Ribbons/Test.xml",
                    "<ribbons><ribbon name=\"rHome\" text=\"Home\"><bar text=\"Draw\" titleVisible=\"true\">" +
                    "<Button name=\"btnLine\" label=\"Line\" command=\"Line\" tooltip=\"Draw a line\"/>" +
                    "<buttonGroup><Button name=\"btnArc\" label=\"Arc\" command=\"Arc\"/><Button name=\"btnCircle\" label=\"Circle\" command=\"Circle\"/></buttonGroup>" +
                    "</bar></ribbon></ribbons>");
                // The common path is set only after CreateProject, on the project it has just
                // made.
                Project.Instance.CreateProject();
                Project.Instance.Properties.CommonApplicationPath = dir;

                using (var designer = new IXRARIX.BaseDesigner.BaseDesigner())
                {
                    // The reader gets only the file name, so the test passes only when it finds
                    // the file under the Ribbons folder of the common application path set above.
                    IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.Read(designer, "Test.xml");

                    // Single() also fails if the reader added no tab or more than one.
                    RibbonBarMergeContainer tab = designer.Controls.OfType<RibbonBarMergeContainer>().Single();
                    Assert.Equal("Home", tab.RibbonTabText);
                    Assert.Equal("rHome", tab.Name);
                    RibbonBar bar = tab.Controls.OfType<RibbonBar>().Single();
                    Assert.Equal("Draw", bar.Text);
                    // The grouped buttons sit inside an ItemContainer, so only the Line button is
                    // a direct ButtonItem of the bar.
                    ButtonItem line = bar.Items.OfType<ButtonItem>().Single();
                    // The command name travels as CommandParameter, next to the tooltip from the
                    // XML.
                    Assert.Equal(("Line", "Draw a line"), ((string)line.CommandParameter, line.Tooltip));
                    // The button does not get a command of its own; it is bound to the designer's
                    // designerCommand1 instance, and the parameter tells which command it means.
                    Assert.Same(designer.designerCommand1, line.Command);
                    // A button group stacks its buttons in one column.
                    ItemContainer group = bar.Items.OfType<ItemContainer>().Single();
                    Assert.Equal(eOrientation.Vertical, group.LayoutOrientation);
                    // The buttons keep their XML order inside the group.
                    Assert.Equal(new[] { "Arc", "Circle" }, group.SubItems.OfType<ButtonItem>().Select(b => (string)b.CommandParameter));
                }
            });
        }

        // The spares dialog confirmed with OK in either mode hands back the other mode's values as
        // they were passed in.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SparesDialogConfirmedKeepsTheOtherModesValues(bool usePercent)
        {
            WindowThread.Run(() =>
            {
                // The constructor values line up with the fields checked at the end: 12 is read
                // back as absolute, 25 as percent and 3 as minimum.
                using (var frm = new IXRARIX.BaseDesigner.DesignerClasses.frmEditSpares(usePercent, 12, 25, 3))
                {
                    frm.Show();
                    // The click below is made only after the form reports EnableEvents, so that
                    // the click is actually handled.
                    Assert.True(WindowThread.WaitFor(() => frm.EnableEvents));
                    ((ButtonX)typeof(IXRARIX.BaseDesigner.DesignerClasses.frmEditSpares).GetField("btnOK", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(frm)).PerformClick();

                    // The field check that follows uses the same values that went into the
                    // constructor, for both usePercent values of the theory.
                    Assert.Equal(System.Windows.Forms.DialogResult.OK, frm.DialogResult);
                    Assert.Equal((usePercent, 12, 25, 3), (frm.usePercent, frm.absolute, frm.percent, frm.minimum));
                }
            });
        }
    }
}
