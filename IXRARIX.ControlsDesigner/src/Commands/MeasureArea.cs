/*
 * Measures the area of a closed polygon picked vertex by vertex, using the step handling it
 * inherits from ClosedPolyline. StepCompleted appends each picked point and, from the third point
 * on, refreshes a floating area label. HandleMouseMove redraws a preview outline closed through
 * the cursor back to the first vertex. Execute ends the measurement: with at least three vertices
 * it can leave the outline and the area text in the scene as one undoable action, depending on
 * LeaveLine and LeaveText, and it writes the area to the designer's distance label. The preview
 * polyline and label stay in fields across calls.
 */
using System;
using System.Collections.Generic;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using System.Linq;
using System.Drawing;
using static IXRARIX.BaseDesigner.AppUIController;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.Commands
{
    [System.ComponentModel.DisplayName("Measure Area")]
    public class MeasureArea : OpenGLDesigner.Commands.ClosedPolyline
    {

        /// <summary>
        /// Preview outline, created on the first mouse move after a point exists and reused
        /// afterwards. Each move replaces its vertices.
        /// </summary>
        Polyline myline;
        /// <summary>
        /// Floating area label, created at the third vertex and null until then; HandleMouseMove
        /// checks for null before drawing it, and Execute reads its position.
        /// </summary>
        Text myText;

        public MeasureArea(IXRARIX.BaseDesigner.LayoutDesigner designer)
            : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 13;
            _name = "MeasureArea";
            _shortcutKey = "ma";

            this.StatusBarName = "MEASURE AREA";
            this.LineColor = Color.Gray;
            this.LineStyle = new LineStyle(1, LineStyle.openGLStyles.HIDDEN);


            basepoint.hint = String.Format("{0} - Left-click first vertex", this.StatusBarName);
            repeat.hint = String.Format("{0} - Left-click next vertex or right-click to end",this.StatusBarName);


        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Leave Linework")]
        [System.ComponentModel.Description("Allow measurement Line to remain")]
        public bool LeaveLine { get; set; }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Leave Measurement")]
        [System.ComponentModel.Description("Allow measurement Text to remain")]
        public bool LeaveText { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Fill Style")]
        public FillStyle aFillStyle { get; set; }

        protected override void StepCompleted()
        {
            // Falls back to picking at the stored positionX/positionY, so every completed step
            // adds a point.
            if (currentPickPoint == null)
            {//no snap, no xy, no last point.
                currentPickPoint = OGdesigner.PickGetPointData(positionX, positionY, pickPointDatas);
            }

            Points.Add(currentPickPoint.Point);
            if (Points != null && Points.Count() > 1)
            {
                HasUndoableSteps = true;
            }
            if (Points.Count > 2)
            {
                // This prompt takes its area from myline, whose vertices come from the last mouse
                // move and so include the cursor point and the closing vertex.
                RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Prompt,
                        String.Format("{1} - Left-click next vertex or right-click to end - Area: {0:N0}", myline.PolygonArea(), StatusBarName));
            }


            if (Points.Count > 2)
            {
                if (myText == null)
                {
                    myText = new Text(OGdesigner.PreviewId(), "")
                    {
                        Color = LineColor,
                        HorizontalAlignment = Text.HAlign.Center,
                        VerticalAlignment = Text.VAlign.Bottom,
                        Font = new System.Drawing.Font("Arial", designer.EntManager.ProductLabelHeight)
                    };
                }
                // The label area comes from Points alone, through a throwaway polyline with id -1.
                // With N0, an area of 1234.5 shows as "1,235" in an en-US culture, followed by the
                // unit symbol and ².
                Polyline line = new Polyline(-1, Points.ToArray());
                myText.Content = string.Format("{0:N0} {1}²", line.PolygonArea(), Project.Project.Instance.Units.UnitSymbol(true));
                // The label is anchored at the basepoint of the polygon's bounds, with bottom
                // vertical alignment.
                myText.Basepoint = line.GetBounds().Basepoint;
            }
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            if (myline == null && Points.Count > 0)
            {
                myline = new Polyline(OGdesigner.PreviewId(), Points.ToArray())
                {
                    Style = LineStyle,
                    Color = LineColor
                };
            }

            OGdesigner.PreviewStart();

            // The cursor pick is kept in currentPickPoint so that StepCompleted can reuse it when
            // the next click completes a step.
            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);

            PickPointDisplay(currentPickPoint);

            OGdesigner.PickPointAdd(pickPointDatas);
            DrawCursorPickPoint(currentPickPoint, e);

            if (Points.Count > 0)
            {
                // The preview runs through the fixed points, then the cursor, then the first point
                // again. With points A and B picked, it draws A-B-cursor-A as a closed outline.
                List<Vector3> linepoints = new List<Vector3>(Points);
                linepoints.Add(currentPickPoint.Point);
                linepoints.Add(Points[0]);
                myline.Vertices = linepoints.ToArray();

                OGdesigner.PreviewAdd(myline);
                if (Points.Count > 2 && myText != null)
                {
                    OGdesigner.PreviewAdd(myText);
                }
            }

            OGdesigner.Draw();

            return true;
        }
        private void SetDistance(string distance)
        {
            if (designer is LayoutDesigner)
            {
                (designer as LayoutDesigner).SetDistanceLabel(distance);
            }
        }
        public override bool Execute()
        {
            // PreviewEnd runs first, so the preview is cleared whether or not enough points were
            // picked.
            OGdesigner.PreviewEnd();
            if (Points.Count >= 3)
            {
                // myline is rebuilt from the final points, so the area written to the distance
                // label leaves out the last cursor position.
                myline = new Polyline(OGdesigner.PreviewId(), Points.ToArray())
                {
                    Style = LineStyle,
                    Color = LineColor
                };
                // selectedEntities is emptied and then collects only the entities created here,
                // which CreateRedo records.
                selectedEntities.Clear();

                undoRedo.CreateUndo();
                if (LeaveLine)
                {
                    // The first point is appended to close the vertex list; Points keeps this
                    // extra vertex for the LeaveText block below.
                    Points.Add(Points[0]);
                    var temp = designer.EntManager.CreateLine(Points.ToArray(), LineColor);
                    temp.Style = LineStyle;
                    temp.Closed = true;
                    OGdesigner.SceneAdd(new Entity[] { temp }, true);
                    selectedEntities.Add(temp);
                }
                if (LeaveText)
                {
                    Polyline line = new Polyline(-1, Points.ToArray());
                    // The kept text is placed at the position StepCompleted last gave the preview
                    // label.
                    var temp = designer.EntManager.CreateText(myText.Basepoint,
                        string.Format("{0:N0} {1}²", line.PolygonArea(), Project.Project.Instance.Units.UnitSymbol(true)),
                        LineColor,
                        designer.EntManager.ProductLabelHeight,
                        Text.HAlign.Center, Text.VAlign.Bottom);

                    OGdesigner.SceneAdd(new Entity[] { temp }, true);
                    selectedEntities.Add(temp);

                }
                undoRedo.CreateRedo(selectedEntities);

                this.CreateUndoItem();

                // The distance label is set even when neither LeaveLine nor LeaveText is on, so
                // the area is shown without changing the scene.
                SetDistance(string.Format("{0:N0} {1}²", myline.PolygonArea(), Project.Project.Instance.Units.UnitSymbol(true)));


                RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Finish,
                    String.Format("{0} - Command Finished", this.StatusBarName));
            }
            else
            {
                // With fewer than three points nothing is added to the scene, and the distance
                // label is cleared.
                RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Finish, String.Format("{0} - Not info point to measure area", this.StatusBarName));

                SetDistance("");
            }

            OGdesigner.Draw();

            return true;
        }
    }
}
