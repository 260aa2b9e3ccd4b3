using System.Collections.Generic;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// A step that asks the user to pick one point in the drawing. A left click completes it:
    /// Location is the picked point (snapped to entities and to ReferencePoints while UseSnap
    /// is set), ScreenLocation / EventLocation where the click was on the control.
    /// </summary>
    public class BasepointStep : baseOpenGLOperationStep
    {
        public BasepointStep(baseOpenGLCommand command, IXRARIX.BaseDesigner.Commands.BaseCommand.StatusTypes status, string hint = "Pick a point", string commandName = "GetBasepoint")
            : base(commandName, hint, command)
        {
            this.status = status;
            UseSnap = true;
            ReferencePoints = new List<Vector3>();
        }

        public Vector3 Location { get; set; }

        /// <summary>
        /// Points (earlier picks) the pick may snap to besides the entities.
        /// </summary>
        public List<Vector3> ReferencePoints { get; set; }

        public bool UseSnap { get; set; }

        public System.Drawing.Point ScreenLocation { get; set; }

        public System.Drawing.Point EventLocation { get; set; }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || OGcommand?.OGdesigner == null)
                return false;
            var data = UseSnap
                ? OGcommand.OGdesigner.PickGetPointData(e.X, e.Y, ReferencePoints)
                : OGcommand.OGdesigner.PickGetCursorData(e.X, e.Y);
            Location = data.Point;
            ScreenLocation = e.Location;
            EventLocation = e.Location;
            Complete = true;
            command.NextOperationStep();
            return true;
        }
    }
}
