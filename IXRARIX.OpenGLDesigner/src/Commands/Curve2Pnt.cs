/*
 * Draws a curve between two picked points as a four-point spline: start, two control points, end.
 * Mouse-up positions and picks build the pickPoints list. Once one point exists, each mouse move
 * recomputes curvePoints from the first pick and the hovered point and previews them. A
 * right-click after both points are picked passes the last computed curvePoints to Execute, which
 * adds the spline to the scene and resets the command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class Curve2Pnt: baseOpenGLCommand 
    {
        BasepointStep startPoint;
        BasepointStep endPoint;

        protected OpenGLDesigner.PickPointData currentPickPoint;
        List<OpenGLDesigner.PickPointData> pickPoints = new List<OpenGLDesigner.PickPointData>();
        /// <summary>
        /// Start point, start control, end control, end point, in that order. Preview and Execute
        /// work only when it holds exactly four.
        /// </summary>
        List<Vector3> curvePoints = new List<Vector3>();

        /// <summary>
        /// Last mouse-up position, which StepCompleted uses when no hover pick exists.
        /// </summary>
        int positionX = 0;
        int positionY = 0;

        public Curve2Pnt(OpenGLDesigner designer):base (designer)
        {
            _id = (int)StepCommandsList.Curve2Pnt;
            _name = "Curve2Pnt";
            _shortcutKey = "";
            StatusBarName = "CURVE";
            DefineSteps();
            pickPoints = new List<OpenGLDesigner.PickPointData>();
        }

        public Curve2Pnt()
        {
        }

        private void DefineSteps()
        {
            startPoint = new BasepointStep(this, StatusTypes.InputPicked, string.Format("{0} - Left-click start point", StatusBarName), "GetBasepoint");
            endPoint = new BasepointStep(this, StatusTypes.InputPicked, string.Format("{0} - Left-click end point", StatusBarName), "GetBasepoint");
            steps = new List<OperationStep>() { startPoint, endPoint };
        }

        protected override void StepCompleted()
        {
            // Points already picked are passed to the pick so the new point can snap against them.
            List<Vector3> PickPts = new List<Vector3>();
            for (int i = 0; i < pickPoints.Count; i++)
                PickPts.Add(pickPoints[i].Point);

            if (currentPickPoint == null)
                currentPickPoint = this.OGdesigner.PickGetPointData(positionX, positionY, PickPts, overrideFilter: null);

            pickPoints.Add(currentPickPoint);
        }

        private void Reset()
        {
            this.stepID = 0;
            pickPoints.Clear();
            curvePoints.Clear();
        }

        public override bool HandleMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            positionX = e.X;
            positionY = e.Y;

            // pickpoints should only count until 2
            if (e.Button == MouseButtons.Right && pickPoints.Count == 2)
                return Execute();
            else if (pickPoints.Count < 2)
                return currentStep.HandleMouseUp(e);

            return false;
        }

        public override bool HandleMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            OGdesigner.PreviewStart();

            // Before the first pick, this shows a cross at the snapped cursor point, plus an arrow
            // when the snap supplies a direction.
            if (pickPoints.Count == 0)
            {
                currentPickPoint = this.OGdesigner.PickGetPointData(e.X, e.Y);
                Point point = new Point(currentPickPoint.Point, this.OGdesigner.PreviewId())
                {
                    Color = previewColor,
                    Style = Point.PointStyle.CROSS
                };
                OGdesigner.PreviewAdd(point);

                if (currentPickPoint.Directions.Count > 0)
                {
                    BaseDesigner.Drawing.Arrow arrow = new BaseDesigner.Drawing.Arrow(this.OGdesigner.PreviewId(), currentPickPoint.Point, currentPickPoint.Directions[0])
                    {
                        Color = previewColor,
                        Size=0.5
                    };
                    OGdesigner.PreviewAdd(arrow);
                }
            }
            else if (pickPoints.Count == 1)
            {
                currentPickPoint = this.OGdesigner.PickGetPointData(e.X, e.Y);

                if (currentPickPoint.Directions.Count > 0)
                {
                    BaseDesigner.Drawing.Arrow arrow = new BaseDesigner.Drawing.Arrow(this.OGdesigner.PreviewId(), currentPickPoint.Point, currentPickPoint.Directions[0])
                    {
                        Color = previewColor,
                        Size = 0.5
                    };
                    OGdesigner.PreviewAdd(arrow);
                }

                List<OpenGLDesigner.PickPointData> newpickPoints = new List<OpenGLDesigner.PickPointData>();
                newpickPoints.Add(pickPoints[0]);
                List<Vector3> PickPts = new List<Vector3>();
                for (int i = 0; i < pickPoints.Count; i++)
                    PickPts.Add(pickPoints[i].Point);

                // The hovered point is picked again with snapping against the first point. This
                // second result replaces the one drawn with the arrow and becomes the curve's end.
                currentPickPoint = this.OGdesigner.PickGetPointData(e.X, e.Y, PickPts, overrideFilter: null);
                newpickPoints.Add(currentPickPoint);

                CreateCurvePoints(newpickPoints);
                Preview();
            }
            this.OGdesigner.Draw();
            return true;
        }


        /// <summary>
        /// Builds curvePoints only for exactly two inputs. Any other count leaves the previous
        /// curvePoints as they were.
        /// </summary>
        public void CreateCurvePoints(List<OpenGLDesigner.PickPointData> pickPointData)
        {
            if (pickPointData.Count == 2)
            {
                Vector3 dv = pickPointData[1].Point - pickPointData[0].Point;
                double magnitude = dv.Magnitude;
                // Two points that coincide produce no curve, and curvePoints are cleared.
                if (magnitude == 0) { curvePoints.Clear(); return; }
                dv.Normalize();

                curvePoints.Clear();
                curvePoints.Add(pickPointData[0].Point);
                // Each control point sits half the chord length from its end point. It follows the
                // point's first direction if there is one, otherwise the chord's dominant axis.
                // The start point uses sign +1 and the end point -1. Example: (0,0,0) to (6,8,0)
                // gives magnitude 10 and dv (0.6,0.8). Because |0.6| >= 0.5 the X axis is used, so
                // the controls are (5,0,0) and (6,8,0)-(5,0,0) = (1,8,0).
                int sign = 1;
                for (int i = 0; i < 2; i++)
                {
                    Vector3 curvept;
                    if (pickPointData[i].Directions.Count > 0)
                        curvept = pickPointData[i].Point + 0.5 * magnitude * pickPointData[i].Directions[0];
                    else if (Math.Abs(dv.X) >= 0.5)
                        curvept = pickPointData[i].Point + sign * 0.5 * magnitude * new Vector3(Math.Sign(dv.X) * 1, 0, 0);
                    else
                        curvept = pickPointData[i].Point + sign * 0.5 * magnitude * new Vector3(0, Math.Sign(dv.Y) * 1, 0);
                    curvePoints.Add(curvept);
                    sign = -1;
                }
                curvePoints.Add(pickPointData[1].Point);
            }
        }

        /// <summary>
        /// Draws asterisk markers at all four points, the spline through them, and a green dotted
        /// polyline joining the control polygon.
        /// </summary>
        public void Preview()
        {
            if (curvePoints != null && curvePoints.Count == 4)
            {
                List<Point> pointEnts = new List<Point>();
                for (int i = 0; i < curvePoints.Count; i++)
                {
                    var pointEnt = new Point(curvePoints[i], this.OGdesigner.PreviewId())
                    {
                        Color = previewColor,
                        Style = Point.PointStyle.ASTERISK
                    };
                    pointEnts.Add(pointEnt);
                }
                OGdesigner.PreviewAdd(pointEnts.ToArray());

                //Calculated spline
                var spline = new Spline(OGdesigner.PreviewId(), curvePoints.ToArray())
                {
                    Color = previewColor
                };
                OGdesigner.PreviewAdd(spline);

                //Preview polyline
                Polyline polyline = new Polyline(OGdesigner.PreviewId(), curvePoints.ToArray());
                polyline.Color = System.Drawing.Color.FromArgb(0, 255, 0);
                polyline.Style = new LineStyle(1, LineStyle.openGLStyles.WIDEDOT);
                OGdesigner.PreviewAdd(polyline);
            }
        }

        public override void Start()
        {
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        public override void Cancel()
        {
            base.Cancel();
            Reset();
        }

        public override bool Execute()
        {
            // Execute uses the curvePoints computed while hovering since the last Reset, and the
            // new spline becomes the selection.
            if (curvePoints.Count != 4) return false;
            OGdesigner.PreviewEnd();

            Spline spline = designer.EntManager.CreateSplinePtsAndCps(curvePoints.ToArray(), null, null);
            OGdesigner.SceneAdd(new Entity[] { spline }, true);
            selectedEntities.Clear();
            selectedEntities.Add(spline);
            base.RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Curve created", StatusBarName));
            Reset();
            return true;
        }
    }
}
