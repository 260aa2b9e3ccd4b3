#region Imports

using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.CADImportExport;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.BaseDesigner;
using IXRARIX.Common;

#endregion Imports

namespace IXRARIX.ControlsDesigner.SidePanels
{
    public interface ISmartRoomSub
    {
        /// <summary>
        /// Set by Start; it is typed as the base panel so any smart-room panel can host the
        /// subpanel.
        /// </summary>
        BaseSmartRoomPanel parent { get; set; }
        /// <summary>
        /// A flag the panel uses to turn the subpanel's event handling on or off.
        /// </summary>
        bool EnableEvents { get; set; }

        // subpanel methods
        /// <summary>
        /// Override and implement if the subpanel needs/can use it. Pass in the parent panel
        /// </summary>
        /// <param name="Parent">The parent panel. Declaring the parent as BaseSmartRoom 
        /// to make it more flexable in the future</param>
        void Start(BaseSmartRoomPanel Parent);

        /// <summary>
        /// Override and implement if the subpanel needs/can use it
        /// ex: Moving to the subpanel after the SmartRoomPanel or random ui that is trying to move to the subpanel
        /// </summary>
        void NextClicked();
        /// <summary>
        /// Override and implement if the subpanel needs/can use it. 
        /// ex: Moving to the subpanel after the SmartRoomPanel or random ui that is trying to move to the subpanel
        /// </summary>
        void BackClicked();

        /// <summary>
        /// Called when the wizard completes, as the last step after any Next and Back moves.
        /// </summary>
        void Finish();

        /// <summary>
        /// Passes the application settings to the subpanel so it can apply them to its own
        /// controls.
        /// </summary>
        void ApplySettings(ApplicationSettings settings);
    }
}
