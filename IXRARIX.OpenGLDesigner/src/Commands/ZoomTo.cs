/*
 * Zoom and view commands for the OpenGL designer. ZoomToCenter, ZoomLast, ZoomOut, ZoomIn and
 * ZoomAll do their whole work from Start by calling Execute once, then report an empty status.
 * Each of them first cancels an active ZoomWindow command, so its half-picked corners and
 * rubber-band window are dropped. ZoomRectangle zooms to a rectangle parsed from its optional
 * parameter. ZoomWindow collects two clicked screen points over two basepoint steps and then zooms
 * to the window between them.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using IXRARIX.BaseDesigner;


using System.ComponentModel;
using IXRARIX.Common;
using IXRARIX.Project;

#endregion

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ZoomToCenter : baseOpenGLCommand
    {
        public ZoomToCenter(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 11;
            _name = "ZoomToCenter";
            _shortcutKey = "abc";
            base._viewOnly = true;
            this.StatusBarName = "ZOOM TO CENTER";
        }

        public ZoomToCenter() { }

        #region Start/Cancel/Execute
        public override void Start()
        {
            Execute();
        }

        public override void Cancel()
        {
            base.Cancel();
        }

        public override bool Execute()
        {
            // Cancelling an active ZoomWindow resets its picked corners and hides its selection
            // window before the camera moves.
            if (designer.currentCommand is ZoomWindow) designer.currentCommand.Cancel();

            OGdesigner.RenderWindow.View.ZoomToCenter();
            // Perspective is forced on: the toggle runs only when the static Perspective flag is
            // off, so repeated runs leave perspective on.
            if (!OpenGLDesigner.Perspective) OGdesigner.TogglePerspective();
            this.OGdesigner.Draw();

            this.RaiseCommandStatusChanged(StatusTypes.Step, "");

            return true;
        }

        #endregion
    }

    [DisplayName("Zoom In")]
    public class ZoomLast : baseOpenGLCommand
    {
        public ZoomLast(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 29;
            _name = "ZoomLast";
            _shortcutKey = "kk";
            base._viewOnly = true;
            this.StatusBarName = "ZOOM LAST";
        }

        #region Start/Cancel/Execute

        public override void Start()
        {
            Execute();
        }

        public override void Cancel()
        {
            base.Cancel();
        }

        public override bool Execute()
        {
            if (designer.currentCommand is ZoomWindow) designer.currentCommand.Cancel();
            // lastView is a stack of saved cameras. An empty stack leaves the view unchanged, but
            // the status is still reported.
            if (this.OGdesigner.lastView.Count > 0)
            {
                CameraPosition cp = this.OGdesigner.lastView.Pop();
                // A top entry whose camera origin equals the current one would change nothing
                // visible, so the next entry is used if one exists. For example, with three saved
                // views whose top matches the current origin, two are popped and the second is
                // loaded. Only origins are compared.
                if (cp.Camera.Origin == this.OGdesigner.RenderWindow.View.Camera.Origin && this.OGdesigner.lastView.Count > 0)
                    cp = this.OGdesigner.lastView.Pop();
                this.OGdesigner.LoadCamera(cp);

                this.OGdesigner.Draw();
            }

            this.RaiseCommandStatusChanged(StatusTypes.Step, "");

            return true;
        }

        #endregion
    }

    [DisplayName("Zoom Out")]
    public class ZoomOut : baseOpenGLCommand
    {
        public ZoomOut(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 30;
            _name = "ZoomOut";
            _shortcutKey = "-";
            base._viewOnly = true;
            this.StatusBarName = "ZOOM OUT";
        }

        #region Start/Cancel/Execute

        public override void Start()
        {
            Execute();
        }

        public override void Cancel()
        {
            base.Cancel();
        }

        public override bool Execute()
        {
            if (designer.currentCommand is ZoomWindow) designer.currentCommand.Cancel();
            // A positive amount is passed here and a negative one in ZoomIn; each command start
            // applies the zoom once.
            OGdesigner.Zoom(0.1111f);

            this.RaiseCommandStatusChanged(StatusTypes.Step, "");

            return true;
        }

        #endregion
    }

    [DisplayName("Zoom In")]
    public class ZoomIn : baseOpenGLCommand
    {
        public ZoomIn(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 29;
            _name = "ZoomIn";
            _shortcutKey = "+";
            base._viewOnly = true;
            this.StatusBarName = "ZOOM IN";
        }

        #region Start/Cancel/Execute

        public override void Start()
        {
            Execute();
        }

        public override void Cancel()
        {
            base.Cancel();
        }

        public override bool Execute()
        {
            if (designer.currentCommand is ZoomWindow) designer.currentCommand.Cancel();
            OGdesigner.Zoom(-0.1f);

            this.RaiseCommandStatusChanged(StatusTypes.Step, "");

            return true;
        }

        #endregion
    }

    public class ZoomAll : baseOpenGLCommand
    {
        public ZoomAll(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 11;
            _name = "ZoomAll";
            _shortcutKey = "home";
            base._viewOnly = true;
            this.StatusBarName = "ZOOM ALL";
        }

        public ZoomAll() {}

        #region Start/Cancel/Execute
        public override void Start()
        {
            Execute();
        }

        public override void Cancel()
        {
            base.Cancel();
        }

        public override bool Execute()
        {
            if (designer.currentCommand is ZoomWindow) designer.currentCommand.Cancel();

            // The animated zoom-all sets the view; unlike ZoomToCenter, no explicit Draw call
            // follows it here.
            OGdesigner.ZoomAll_Animate();
            this.RaiseCommandStatusChanged(StatusTypes.Step, "");

            return true;
        }

        #endregion
    }

    [DisplayName("Zoom Rectangle")]
    public class ZoomRectangle : baseOpenGLCommand
    {
        /// <summary>
        /// Public so callers can set it directly; when it is null, Execute zooms nothing but still
        /// reports status.
        /// </summary>
        public BaseDesigner.Drawing.Rectangle rect;

        public ZoomRectangle(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 12;
            _name = "ZoomRectangle";
            _shortcutKey = "none";
            this.StatusBarName = "ZOOM";
        }

        public ZoomRectangle() { }

        protected override void StepCompleted()
        {
        }

        #region Start/Cancel/Execute

        /// <summary>
        /// Expects two comma-separated triples joined by a colon. For example, "0,0,0:10,4,0" gives
        /// width 10, length 4 and centre (5,2,0). The Z values are parsed but not used. Any other
        /// shape, or a number that fails to parse, returns without calling Execute or raising a
        /// status.
        /// </summary>
        public override void Start()
        {
            if (!string.IsNullOrEmpty(this.OptionalParameter))
            {
                string[] vects = this.OptionalParameter.Split(':');
                if (vects != null && vects.Length == 2)
                {
                    string[] first = vects[0].Split(',');
                    string[] second = vects[1].Split(',');

                    if (first != null && second != null && first.Length == 3 && second.Length == 3)
                    {
                        double x = 0, y = 0, z = 0;
                        double x2 = 0, y2 = 0, z2 = 0;

                        if (double.TryParse(first[0], out x) && double.TryParse(first[1], out y) &&  double.TryParse(first[2], out z))
                        {
                            if (double.TryParse(second[0], out x2) && double.TryParse(second[1], out y2) && double.TryParse(second[2], out z2))
                            {

                                double width = Math.Abs(x - x2);
                                double length = Math.Abs(y - y2);

                                // The centre is the smaller coordinate plus half of each span, so
                                // the two corners can be given in either order.
                                this.rect = new BaseDesigner.Drawing.Rectangle( -1 , new Vector3(Math.Min(x, x2) + width / 2.0, Math.Min(y, y2) + length / 2.0, 0 ), width, length );

                                this.Execute();
                                return;
                            }
                        }
                    }
                }
            }
        }

        public override bool Execute()
        {
            if (this.rect != null)
            {
                this.OGdesigner.ZoomRectangle(rect);
            }

            // The yellow status type is raised whether or not a rectangle was set.
            this.RaiseCommandStatusChanged(StatusTypes.YellowStatus, "");

            return true;
        }

        #endregion
    }

    [DisplayName("Zoom Window")]
    public class ZoomWindow : baseOpenGLCommand
    {
        /// <summary>
        /// Both steps are created up front, but only basepoint1 receives forwarded mouse-ups.
        /// </summary>
        private BasepointStep basepoint1, basepoint2;

        public ZoomWindow(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 12;
            _name = "ZoomWindow";
            _shortcutKey = "x";
            this.StatusBarName = "ZOOM";

            DefineSteps();
            Points = new List<Vector3>();
        }

        public ZoomWindow() { }

        #region Steps
        private void DefineSteps()
        {
            basepoint1 = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click first corner", this.StatusBarName), "GetBasepoint");
            basepoint2 = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click second corner", this.StatusBarName), "GetBasepoint");
            // Only the first step is switched to the default cursor.
            basepoint1.UseDefaultCursor();

            steps = new List<OperationStep>(new OperationStep[] { basepoint1, basepoint2 });
        }

        protected override void StepCompleted()
        {
            // nothing       
        }

        /// <summary>
        /// Returns the command to its first step with no stored corners; it is called from Cancel
        /// and after each finished zoom.
        /// </summary>
        private void Reset()
        {
            stepID = 0;
            Points.Clear();
            OGdesigner.SelectionWindowDisplay = false;
        }
        #endregion

        #region Handle Events

        /// <summary>
        /// Corners are stored in screen pixel coordinates taken from the mouse events, with Z
        /// always 0.
        /// </summary>
        private List<Vector3> Points;
        private int positionX;
        private int positionY;

        /// <summary>
        /// The count check comes before the add. The first two mouse-ups each store a corner and
        /// are forwarded to basepoint1. The zoom runs on the next mouse-up after two corners are
        /// stored.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            positionX = e.X;
            positionY = e.Y;

            OGdesigner.SelectionWindowDisplay = false;

            if (e.Button == MouseButtons.Right)
                Cancel();

            if (Points.Count == 2)
                return Execute();

            Points.Add(new Vector3(positionX, positionY, 0));
            return basepoint1.HandleMouseUp(e);
        }

        /// <summary>
        /// After the first corner is stored, every move redraws the selection window from that
        /// corner to the cursor; before that, moves draw nothing.
        /// </summary>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            if(Points.Count > 0)
                OGdesigner.SelectionWindow(Points[0], new Vector3(e.X, e.Y, 0), 0);
            return true;
        }
        #endregion

        #region Start/Cancel/Execute

        /// <summary>
        /// Begins the step at stepID, which is 0 after construction or Reset.
        /// </summary>
        public override void Start()
        {
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        public override void Cancel()
        {
            base.Cancel();
            Reset();
            OGdesigner.Draw();
        }

        /// <summary>
        /// Needs two stored points; HandleMouseUp calls it only once Points holds two, so Points[1]
        /// exists.
        /// </summary>
        public override bool Execute()
        {
            OGdesigner.ZoomWindow(Points[0], Points[1]);
            // The zoom ends the command; the points and step index are reset for its next start.
            this.RaiseCommandStatusChanged(StatusTypes.Complete, "");
            Reset();
            return true;
        }

        #endregion
    }
}
