/*
 * Pans the view by mouse drag. Mouse down starts a drag and records the cursor position. Each move
 * during the drag passes the pixel change since the last event to the designer and records the new
 * position, so the steps add up to the full drag. Mouse up ends the drag, and a right-button
 * release also completes the command.
 */
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.Common;
using System.Drawing;
using Point = System.Drawing.Point;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class Pan : baseOpenGLCommand
    {
        private PanStep movePoint;
        private RepeatStep repeat;

        /// <summary>
        /// True only between mouse down and mouse up.
        /// </summary>
        bool doPan = false;
        Vector3 moveStart;
        Point lastMouse;

        #region Constructor
        public Pan(OpenGLDesigner designer) : base(designer)
        {
            _name = "Pan";
            _shortcutKey = "";
            _canOverride = true;
            StatusBarName = "PAN";
            showEndButton = true;
            DefineSteps();
        }

        private void DefineSteps()
        {
            movePoint = new PanStep(this, StatusTypes.Select, "Left click and drag to Pan", StatusBarName);
            repeat = new RepeatStep(movePoint, this, StatusTypes.Select, "Left click and drag to Pan", StatusBarName, 1);
            this.steps = new List<OperationStep>() { movePoint, repeat };
            // The command starts directly in the drag step.
            this.currentStep = movePoint;

        }
        #endregion

        public override bool HandleMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (this.doPan)
            {
                // For example, a last position of (100,50) and a current one of (110,45) pans by
                // (10,-5) pixels.
                double dX = e.X - lastMouse.X;
                double dY = e.Y - lastMouse.Y;
                this.OGdesigner.DoPan(dX, dY, e);
                // Updating the reference on every move keeps each pan incremental; without it the
                // offsets would add up and overshoot.
                this.lastMouse = new Point(e.X, e.Y);
            }
            return base.HandleMouseMove(e);
        }
        public override bool HandleMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            doPan = true;
            lastMouse = new Point(e.X, e.Y);
            moveStart = OGdesigner.PickGetLocationOnly(e.X, e.Y);
            return base.HandleMouseDown(e);
        }
        public override bool HandleMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            // The drag is cleared before the right-click check, so a release of any button stops
            // panning.
            doPan = false;
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                Execute();
            }
            return base.HandleMouseUp(e);
        }

        public override bool Execute()
        {
            RaiseCommandStatusChanged(StatusTypes.Complete, "");
            return base.Execute();
        }

    }
}
