/*
 * Draws an arc from three clicks: a start point, an end point and a third point that the arc is
 * fitted to. After the first click, mouse moves preview a line; after the second, they preview an
 * arc through the cursor, with a dot at its center and its radius in the status bar. CreateArc
 * orders the two end points by X, finds a center with CalculateArcCenter, and picks which end is
 * the start from the side of the chord where the third point lies. Execute builds the real arc
 * through the entity manager with the chosen color and style and makes it the selection, with undo
 * and redo recorded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using System.Drawing;
using Point = IXRARIX.BaseDesigner.Drawing.Point;

namespace IXRARIX.OpenGLDesigner.Commands
{
    class DrawArc : baseOpenGLCommand
    {
        /// <summary>
        /// The steps run in order start, end, radius; radius holds the third clicked point, not a
        /// length.
        /// </summary>
        protected BasepointStep start;
        protected BasepointStep end;
        protected BasepointStep radius;
        /// <summary>
        /// Points clicked so far, handed back to PickGetPointData on each pick.
        /// </summary>
        protected List<OpenGLDesigner.PickPointData> pickPointDatas = new List<OpenGLDesigner.PickPointData>();
        protected OpenGLDesigner.PickPointData currentPickPoint;
        private Color lineColor;
        private LineStyle lineStyle;

        public DrawArc(OpenGLDesigner designer) : base(designer)
        {
            _id = 14;
            _name = "Arc";
            _shortcutKey = "ar";
            StatusBarName = "ARC";

            // Define our Steps
            DefineSteps();

            // Defaults to black, solid, thickness 1.
            LineColor = Color.Black;
            lineStyle = new LineStyle(1, LineStyle.openGLStyles.SOLID);
        }

        #region properties

        [Browsable(true), DisplayName("Color"), Description("Color of line")]
        public Color LineColor
        {
            get { return lineColor; }
            set
            {
                if (lineColor != value)
                {
                    lineColor = value;
                }
            }
        }

        [Browsable(true), DisplayName("Style"), Description("Thickness and pattern")]
        public LineStyle LineStyle
        {
            get { return lineStyle; }
            set
            {
                // Replaces the style only when pattern or thickness differs; a value matching in
                // both keeps the current instance.
                if (lineStyle.Style != value.Style || lineStyle.Thickness != value.Thickness)
                {
                    lineStyle = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Use this method to define our various steps. A step is where the command 
        /// awaits a particular input and then uses that input to perform an operation.
        /// </summary>
        private void DefineSteps()
        {

            start = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click start point", StatusBarName), "GetBasepoint");

            end = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click end point", StatusBarName), "GetBasepoint");

            radius = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click to select radius", StatusBarName), "GetBasepoint");

            // Add the steps to our list
            steps = new List<OperationStep> { start, end, radius };                   
        }

        /// <summary>
        /// Called when we have new section point while drawing
        /// </summary>
        protected override void StepCompleted()
        {
            // Each completed point becomes a reference for the next step: start for the end step,
            // then both points for the radius step.
            if (start.Complete && !end.Complete)
            {
                end.ReferencePoints.Add(start.Location);
            }
            else if (start.Complete && end.Complete && !radius.Complete)
            {
                // Set reference points here
                radius.ReferencePoints.Add(start.Location);
                radius.ReferencePoints.Add(end.Location);
            }
        }

        /// <summary>
        /// This method recieves MouseUp events.
        /// </summary>
        /// <param name="e"></param>
        /// <returns>True if the screen needs to be redrawn.</returns>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // Right-click finishes at any step; Execute reports Canceled unless all three points
            // are set.
            if (e.Button == MouseButtons.Right)
            {
                return Execute();
            }
            else if (e.Button == MouseButtons.Left)
            {
                // Reuses the point snapped on the last move and computes one only if there has
                // been no move yet.
                if (currentPickPoint == null)
                {
                    currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas, null);
                }
                pickPointDatas.Add(currentPickPoint);
            }

            // The click then goes to the current step.
            return currentStep.HandleMouseUp(e);
        }

        /// <summary>
        /// Handles preview operations. Called automatically by different
        /// parts of the system. Don't have to call this method directly.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
           
			// The preview restarts on every move before the snapped cursor point is drawn.
			OGdesigner.PreviewStart();

            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas, null);
            PickPointDisplay(currentPickPoint);
            OGdesigner.PickPointAdd(pickPointDatas);

            DrawCursorPickPoint(currentPickPoint, e);

            if (start.Complete && !end.Complete)
            {
                Polyline preview = new Polyline(OGdesigner.PreviewId(), new[] { start.Location, currentPickPoint.Point });
                preview.Color = previewColor;
                preview.Style = LineStyle;
                OGdesigner.PreviewAdd(preview);
            }
            else if (start.Complete && end.Complete)
            {
                Arc arc = null;
                // Points go to CreateArc with the lower X first, as in Execute, so the preview
                // matches the final arc; equal X counts as not lower and swaps them.
                if (start.Location.X < end.Location.X)
                    arc = CreateArc(start.Location, end.Location, currentPickPoint.Point, OGdesigner.PreviewId());
                else
                    arc = CreateArc(end.Location, start.Location, currentPickPoint.Point, OGdesigner.PreviewId());

                // Null when the points coincide or are collinear, so no arc can be formed.
                if (arc != null)
                {
                    arc.Color = previewColor;
                    OGdesigner.PreviewAdd(arc);
                    Point p = new Point(arc.Basepoint, OGdesigner.PreviewId());
                    p.Color = previewColor;
                    p.Style = Point.PointStyle.DOT;
                    OGdesigner.PreviewAdd(p);
                    RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{1} - Radius: {0:N2}", arc.Radius, StatusBarName));
                }
                else
                {
                    RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{0} - Radius Invalid!", StatusBarName));
                }
            }

            OGdesigner.Draw();

            return true;
        }

        /// <summary>
        /// Returns null when p1 or p3 equals p2, or when the three points are collinear so the
        /// cross product has zero length.
        /// </summary>
        private static Vector3? CalculateArcCenter(Vector3 p1, Vector3 p2, Vector3 p3)
        {
            //calculate vector from the first point to the second
            Vector3 l1 = p1 - p2;
            //and one from the second point to the third
            Vector3 l2 = p3 - p2;
            double limit = l1.Magnitude;
            double limit2 = l2.Magnitude;
            if (limit != 0 && limit2 != 0)
            {
                l1.Normalize();
                l2.Normalize();
                //Cross product of these two vectors will give a vector which is orthogonal to both, therefor the circles normal axis.
                Vector3 norm = Vector3.CrossProduct(l1, l2);
                if (norm.Magnitude != 0)
                {
                    // The cross product of two unit vectors has length equal to the sine of the
                    // angle at p2, so the offset is |p1 - p2| over twice that sine; the result
                    // lies in the plane of the points, perpendicular to p3 - p2.
                    double length = limit / (2 * norm.Magnitude);
                    //Cross product of the second vector with the normal axis gives a vector of magnitude radius, but in a direction
                    //perpendicular to the second vector. Adding the x and y of this to the position of the second point gives the
                    //center of the circle.
                    Vector3 result = Vector3.CrossProduct(l2, norm);
                    result.Normalize();
                    result *= length;

                    return result + p2;
                }
            };
            return null;
        }

        /// <summary>
        /// The third argument is a point on the arc and is used only to find the center and to
        /// choose the direction; the id goes straight onto the returned Arc.
        /// </summary>
        internal static Arc CreateArc(Vector3 p1, Vector3 p2, Vector3 radius, int id)
        {
            Vector3? center = CalculateArcCenter(p1, p2, radius);
            if (center.HasValue)
            {
                //Vectors that point from the center to the first and second point
                Vector3 center1 = p1 - center.Value;
                Vector3 center2 = p2 - center.Value;
                center1.Normalize();
                center2.Normalize();


                Vector3 v1 = radius - p1;
                Vector3 v2 = p2 - p1;

                // The angle to the third point minus the chord angle, wrapped into -180 to 180
                // degrees, decides the start: if positive, the point is counterclockwise of p1→p2
                // and p1 starts. Example: p1 (0,0), p2 (2,0) and point (1,1) give 45, so the arc
                // starts at p1; point (1,-1) gives -45, so it starts at p2.
                Vector3 centerRelStart = Math.IEEERemainder(Math.Atan2(v1.Y, v1.X) - Math.Atan2(v2.Y, v2.X), 2 * Math.PI) * (180 / Math.PI) > 0.0 ? center1 : center2;
                Vector3 centerRelEnd = center1 == centerRelStart ? center2 : center1;
                // Both angles are in degrees from Atan2, so they fall between -180 and 180.
                double startAngle = Math.Atan2(centerRelStart.Y, centerRelStart.X) * (180 / Math.PI);
                double endAngle = Math.Atan2(centerRelEnd.Y, centerRelEnd.X) * (180 / Math.PI);

                Arc newArc = new Arc(id);
                newArc.Basepoint = center.Value;
                newArc.StartAngle = startAngle;
                newArc.EndAngle = endAngle;
                // The radius is measured from p1 to the center.
                newArc.Radius = Vector3.Distance(p1, newArc.Basepoint);
                return newArc;
            }
            else
                return null;
        }

        public override void Start()
        {
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Started, string.Format("{0} - Command Started", StatusBarName));

            // Start on the first step
            currentStep = start;
            currentStep.Begin();
        }

        /// <summary>
        /// Ends the preview before the base cancel.
        /// </summary>
        public override void Cancel()
        {
            OGdesigner.PreviewEnd();
            base.Cancel();
        }

        /// <summary>
        /// Always returns true; with fewer than three points, or when no arc can be formed, it
        /// reports Canceled.
        /// </summary>
        public override bool Execute()
        {
            OGdesigner.PreviewEnd();

            // Complete operation
            if (start.Complete && end.Complete && radius.Complete)
            {
                undoRedo.CreateUndo(null);
                Arc newArc = null;

                if (start.Location.X < end.Location.X)
                    newArc = CreateArc(start.Location, end.Location, radius.Location, -1);
                else
                    newArc = CreateArc(end.Location, start.Location, radius.Location, -1);

                if (newArc != null)
                {
                    // The arc built with ID -1 only carries center, radius and angles; the entity
                    // manager creates the entity that is added to the scene.
                    Arc createdEntity = designer.EntManager.CreateArc(newArc.Basepoint, newArc.Radius, newArc.StartAngle, newArc.EndAngle);
                    createdEntity.Color = LineColor;
                    createdEntity.Style = LineStyle;
                    OGdesigner.SceneAdd(new Entity[] { createdEntity }, true);
                    // The new arc becomes the selection, which is also what the redo records.
                    selectedEntities.Clear();
                    selectedEntities.Add(createdEntity);
                    RaiseCommandStatusChanged(BaseCommand.StatusTypes.Ended, string.Format("{0} - Command Finished", StatusBarName));
                }
                else
                {
                    RaiseCommandStatusChanged(StatusTypes.Ended, string.Format("{0} - Command Canceled", StatusBarName));
                }

                OGdesigner.Draw();

                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem(null);
            }
            else
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Ended, string.Format("{0} - Command Canceled", StatusBarName));

            return true;
        }
    }
}
