using System.ComponentModel;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Clears the RF grid results of this drawing (grid obstruction losses and the radio- and
    /// device-to-grid losses), so the next RF calculation builds the grid afresh.
    /// </summary>
    [DisplayName("Clear RF Grid")]
    public class NukeRFGrid : baseOpenGLCommand
    {
        public NukeRFGrid(OpenGLDesigner designer) : base(designer)
        {
            _id = 158;
            _name = "NukeRFGrid";
            StatusBarName = "NUKE RF GRID";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            var rf = designer.RFManager;
            int count = 0;
            if (rf != null)
            {
                count = rf.Radio2GridResults.Count + rf.Device2GridResults.Count + rf.DiffractionGridObstructionLosses.Count;
                rf.DiffractionGridObstructionLosses.Clear();
                rf.Radio2GridResults.Clear();
                rf.Device2GridResults.Clear();
            }
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.SUCCESS, string.Format("{0} - Cleared {1} grid results", StatusBarName, count));
            return true;
        }
    }
}
