using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.Project;
using System.Linq;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Adds or removes the wireless room-fill view modifier. This is view-only, so it leaves the
    /// model unchanged.
    /// </summary>
    public class ToggleWirelessRoomAssignments : baseOpenGLCommand
    {
        public ToggleWirelessRoomAssignments(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 33;
            _name = "ToggleWirelessRoomAssignments";
            _shortcutKey = "ko";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE ROOM ASSIGNMENT FILLS";
            _viewOnly = true;
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            //here we wantto check to see the state andeither add our remove the room fills modifier
            //this command is tyipcally implemented directly on a button
            if (designer.ViewManager.ActiveModifiers.Any(x => x is WirelessModifier))
            {
                designer.ViewManager.RemoveScene(IXRARIX.BaseDesigner.ViewModifier.Scenes.nLightAir);
            }
            else
            {
                // Adding the wireless scene can turn radio range on, so the earlier value is saved
                // and put back afterwards.
                bool beforeRadioRange = designer.EntManager.SensorPatternMgr.RadioRangeVisible;
                designer.ViewManager.AddScene(IXRARIX.BaseDesigner.ViewModifier.Scenes.nLightAir);
                designer.EntManager.SensorPatternMgr.RadioRangeVisible = beforeRadioRange;//dont want tp tun radio range on here
            }
            //need to refresh the clouds
            Project.Project.Instance.UI.RaiseUpdateRoomFillByAssignment();
            designer.RefreshDesigner();
            OGdesigner.Draw();
            return true;
        }
    }
}
