/*
 * Asks for a room label: SetRoom looks up the room entity and shows its label, and after an OK
 * close a non-blank trimmed name is written back to that room.
 */
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    /// <summary>
    /// Asks for the name of a room just drawn (the "prompt for room name" setting).
    /// </summary>
    public class frmRoomAssign : Form
    {
        private readonly TextBox txtName = new TextBox { Width = 260 };
        private Room room;

        public frmRoomAssign()
        {
            Text = "Room Name";
            OptionsForm.Build(this, new Label { Text = "Room name", AutoSize = true }, txtName);
            FormClosed += (s, e) =>
            {
                // Nothing is written on Cancel, for a blank name, or when SetRoom found no room.
                if (DialogResult == DialogResult.OK && room != null && txtName.Text.Trim().Length > 0)
                    room.Label = txtName.Text.Trim();
            };
        }

        public void SetRoom(int drawingID, int roomID)
        {
            // Null when the drawing or entity is missing, or when the entity is not a Room; the
            // box then starts empty.
            room = IXRARIX.Project.Project.Instance.GetDrawingData(drawingID)?.EntMgr?.GetEntity(roomID) as Room;
            txtName.Text = room?.Label ?? "";
        }
    }
}
