/*
 * Runs an interactive angle measurement in three clicks: the angle's vertex, the end of a
 * reference line, then the end of the measured ray. Three basepoint steps hold the clicked points
 * in that order. While the mouse moves, the preview shows a rubber-band line until the reference
 * point is set, then an arc, the reference line and a ray, with the live angle in the status bar.
 * A right-click calls Execute, which clears the preview. It then shows the final angle, or reports
 * a cancel if any step is incomplete.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using IXRARIX.OpenGLDesigner;
using IXRARIX.ControlsDesigner.Commands;
using IXRARIX.BaseDesigner.Commands;

namespace IXRARIX.ControlsDesigner.Commands
{
    [DisplayName("Measure Angle")]
    class Angle : baseOpenGLCommand
    {
        BasepointStep reference1;
        BasepointStep reference2;
        BasepointStep destinationpoint;

        public Angle(BaseDesigner.LayoutDesigner designer)
            : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 27;
            _name = "Angle";
            _shortcutKey = "angle";
            StatusBarName = "MEASURE ANGLE";
            DefineSteps();
        }

        private void DefineSteps()
        {
            // Step order in the list decides click order, and HandleMouseMove and Execute read
            // these fields to learn which points have been placed.
            reference1 = new BasepointStep(this, StatusTypes.User1,
                string.Format("{0} - Left-click angle vertex point", StatusBarName),
                "GetBasepoint");

            reference2 = new BasepointStep(this, StatusTypes.User1,
                string.Format("{0} - Left-click reference line end point", StatusBarName),
                "GetBasepoint");

            destinationpoint = new BasepointStep(this, StatusTypes.User1,
                string.Format("{0} - Left-click measurement end point", StatusBarName),
                "GetBasepoint");

            steps = new List<BaseDesigner.Commands.OperationStep>()
            {
                reference1,
                reference2,
                destinationpoint
            };
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStart();
            var pickData = OGdesigner.PickGetPointData(e.X, e.Y);
            PickPointDisplay(pickData);
            // Before the vertex exists there is nothing to preview, so the base command handles
            // the move.
            if (!reference1.Complete)
            {
                return base.HandleMouseMove(e);
            }//if
            Entity preview;
            if (reference1.Complete && !reference2.Complete)
            {
                Polyline line = new Polyline(OGdesigner.PreviewId(), new Vector3[] { reference1.Location, pickData.Point});
                line.Color = previewColor;
                preview = line;
                OGdesigner.PreviewAdd(preview);
                OGdesigner.Draw();
                return true;
            }//if
            Vector3 measureEnd = pickData.Point;
            // Both angles come from Atan2, so each lies between -180 and 180 degrees.
            Arc arc = new Arc(OGdesigner.PreviewId())
            {
                StartAngle = GetAngle(reference2.Location, reference1.Location),
                EndAngle = GetAngle(measureEnd, reference1.Location)
            };
            // The swap makes the sweep of increasing angle from StartAngle to EndAngle the smaller
            // angle between the two rays, at most 180 degrees. For example, start 10 and end -30
            // swap to give -30 to 10. Start -170 and end 100 swap to give 100 to -170, which is a
            // 90 degree sweep through 180. Start 170 and end -170 stay as they are, giving a 20
            // degree sweep.
            bool organiseStartEnd = false;
            if (arc.EndAngle < arc.StartAngle)
            {
                if( arc.EndAngle+180 > arc.StartAngle)
                {
                    organiseStartEnd = true;
                }
            }else if(arc.StartAngle+180 < arc.EndAngle)
            {
                organiseStartEnd = true;
            }
            if( organiseStartEnd)
            {
                double temp = arc.StartAngle;
                arc.StartAngle = arc.EndAngle;
                arc.EndAngle = temp;
            }//if

            // The arc radius is half the reference line length, so the arc sits inside both drawn
            // lines.
            arc.Radius = Vector3.Distance(reference2.Location, reference1.Location) / 2; 
            arc.Basepoint = reference1.Location;
            Polyline polyline = new Polyline(OGdesigner.PreviewId(), new Vector3[] { reference1.Location, reference2.Location });
            Vector3 rayEnd = measureEnd - reference1.Location;
            // A cursor exactly on the vertex gives a zero vector that cannot be normalised, so
            // nothing new is drawn or reported.
            if (rayEnd.Magnitude != 0)
            {
                rayEnd.Normalize();
                // The ray is scaled to the reference line's length, whatever the cursor's
                // distance.
                rayEnd *= Vector3.Distance(reference2.Location, reference1.Location);
                Polyline ray = new Polyline(OGdesigner.PreviewId(), new Vector3[] { reference1.Location, reference1.Location + rayEnd });
                arc.Color = OGdesigner.HudColor;
                polyline.Color = ray.Color = previewColor;
                OGdesigner.PreviewAdd(new IXRARIX.BaseDesigner.Drawing.Entity[] { ray, arc, polyline });
                OGdesigner.Draw();
                RaiseCommandStatusChanged(StatusTypes.User1, string.Format("{1} - {0:N2} Degrees", GetAngle(measureEnd, reference1.Location, reference2.Location), StatusBarName));
            }//if
            return true;
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right-click ends the command at any step, and Execute decides between a result
                // and a cancel.
                return Execute();
            }
            return base.HandleMouseUp(e);

        }

        /// <summary>
        /// Returns the unsigned angle between the two rays, from 0 to 180 degrees, via the dot
        /// product of unit vectors. For example, rays (1,0) and (0,1) give a dot of 0 and 90
        /// degrees. A point on the vertex gives 0.
        /// </summary>
        private double GetAngle(Vector3 measureEnd, Vector3 center, Vector3 measureStart)
        {
            if (measureEnd == center || center == measureStart)
                return 0;
            Vector3 a = measureEnd - center;
            Vector3 b = measureStart - center;
            if (b.Magnitude != 0 && a.Magnitude != 0)
            {
                b.Normalize();
                a.Normalize();
                // Rounding can push the dot product of unit vectors just past 1 or -1, where Acos
                // returns NaN, so it is clamped first.
                double cosine = Math.Max(-1.0, Math.Min(1.0, Vector3.DotProduct(b, a)));
                return Math.Acos(cosine) * 180.0 / Math.PI;
            }
            return 0;
        }

        /// <summary>
        /// Gives the direction of location seen from center, in degrees from -180 to 180; a point
        /// straight above center gives 90.
        /// </summary>
        public override double GetAngle(Vector3 location, Vector3 center)
        {
            Vector3 temp = location - center;
            return Math.Atan2(temp.Y, temp.X) * (180d / Math.PI);
        }

        private void SetDistance(string distance)
        {
            // The label is only written when the designer is a LayoutDesigner; otherwise the call
            // does nothing.
            if (designer is LayoutDesigner)
                (designer as LayoutDesigner).SetDistanceLabel(distance);
        }

        public override void Start()
        {
            RaiseCommandStatusChanged(StatusTypes.System, string.Format("{0} - Command Started", StatusBarName));

            // Resumes from whatever step index is current, not always the first.
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            // A result is only reported once all three points are placed; otherwise the command
            // reports a cancel. Both paths return true.
            if (reference1.Complete && reference2.Complete && destinationpoint.Complete)
            {
                SetDistance(string.Format("{0:N2}°", GetAngle(destinationpoint.Location, reference1.Location, reference2.Location)));
                RaiseCommandStatusChanged(StatusTypes.Active,
                    string.Format("{1} - {0:N2} Degrees", GetAngle(destinationpoint.Location, reference1.Location, reference2.Location), StatusBarName));
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Active,
                    string.Format("{0} - Command Canceled", StatusBarName));
            }//if
            OGdesigner.Draw();
            return true;
        }

    }
}
