/*
 * Offsets the selected polylines, rectangles and arcs by OffsetDistance. The command walks through
 * four steps: picking objects (repeatable), a base point and a destination point. After the base
 * point is set, mouse moves show a preview, and Execute creates the real entities. Only the sign
 * of the X component of destination minus base point decides the side: positive grows or pushes
 * outward, anything else shrinks. Polylines go through Clipper on integer coordinates scaled by
 * 10^ptPrecision and are converted back. Rectangles and arcs are resized directly.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BD = IXRARIX.BaseDesigner;
using System.ComponentModel;
using ClipperLib;
using System.Drawing;

namespace IXRARIX.OpenGLDesigner.Commands
{
    class Offset : baseOpenGLCommand
    {
        /// <summary>
        /// Gives a scale of 10000 for the Clipper conversions. Because of the int cast, coordinates
        /// beyond about ±214748 units do not fit.
        /// </summary>
        private static int ptPrecision = 4;
        public Offset(OpenGLDesigner designer) : base(designer)
        {
            _id = 19;
            this._name = "Offset";
            this._shortcutKey = "yy";
            StatusBarName = "OFFSET";
            showEndButton = true;
            DefineSteps();
            OffsetDistance = 1;
        }

        [Browsable(true), DisplayName("Offset"), Description("Distance to offset")]
        public double OffsetDistance
        {
            get
            {
                return offset;
            }
            set
            {
                if (offset != value)
                {
                    offset = value;
                }
            }
        }

        private SelectionStep select;
        private RepeatStep repeatSelect;
        private BasepointStep basepoint;
        private BasepointStep destinationpoint;

        private double offset;

        private void DefineSteps()
        {
            select = new SelectionStep(
                command: this,
                status: BaseCommand.StatusTypes.Normal,
                hint: $"{StatusBarName} - Left-click to select object to offset",
                name: "Select");
            // Its hint is interpolated once here, so StepCompleted rewrites it with the live
            // selection count.
            repeatSelect = new RepeatStep(
                select, this,
                BaseCommand.StatusTypes.Select,
                $"{StatusBarName} - {selectionCount} object(s) selected, select more or right-click to continue - Press Control + left-click to deselect an object",
                name: "GetBasepoint");
            basepoint = new BasepointStep(
                this,
                BaseCommand.StatusTypes.Select,
                $"{StatusBarName} - Left-click start point for offset direction of {selectionCount} objects",
                commandName: "GetBasepoint");
            // Both point steps reuse one command name, so they are told apart only by their
            // position in steps.
            destinationpoint = new BasepointStep(
                this,
                BaseCommand.StatusTypes.Select,
                $"{StatusBarName} - Left-click end point for offset direction",
                commandName: "GetBasepoint");

            steps = new List<OperationStep>
            {
                select,
                repeatSelect,
                basepoint,
                destinationpoint
            };
        }

        /// <summary>
        /// While the base point is still unset, this refreshes the highlighted selection and the
        /// count shown in the hint.
        /// </summary>
        protected override void StepCompleted()
        {
            if (!basepoint.Complete)
            {
                OGdesigner.PreviewEnd();
                OGdesigner.SelectedAdd(selectedEntities);
                repeatSelect.hint = string.Format($"{StatusBarName} - {selectedEntities.Count()} objects selected, select more or right-click to continue - Press Control + left-click to deselect an object");
            }
        }
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (currentStep == select)
                {
                    // Index 2 is the base point step, so right-clicking during selection skips the
                    // repeat step. A right-click at any later step runs Execute.
                    stepID = 2;
                    currentStep = steps[stepID];
                    StepCompleted();
                    currentStep.Begin();
                    return true;
                }
                else
                {
                    return this.Execute();
                }
            }

            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // Once the base point is fixed, each move rebuilds the preview from the cursor
            // displacement.
            if (basepoint.Complete)
            {
                OGdesigner.PreviewStart();
                var pt = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
                OGdesigner.PreviewAdd(DoOffset(this.selectedEntities, pt - basepoint.Location, true));

                OGdesigner.Draw();
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Select,
                    string.Format(@"{1} - Left-click end point for offset direction - Displacement: {0}", OGdesigner.ConvertPixelLocTo3D(e.X, e.Y) - basepoint.Location, StatusBarName));

                return true;
            }

            return base.HandleMouseMove(e);
        }


        /// <summary>
        /// Returns preview entities with preview ids when isPreview is true, and otherwise entities
        /// created through EntManager. Types other than Polyline, Rectangle and Arc are skipped.
        /// </summary>
        private Entity[] DoOffset(ICollection<Entity> ents, Vector3 direction, bool isPreview)
        {
            List<Entity> ret = new List<Entity>();
            bool pos = false;

            // Only X is tested: a displacement of (-3, 5) counts as negative even though it mostly
            // points up.
            if (direction.X > 0)
            {
                pos = true;
            }

            foreach (var source in ents)
            {

                if (source is Polyline)
                {
                    var s = (Polyline)source;
                    double Offset = -OffsetDistance;
                    if (pos)
                        Offset *= -1;

                    // The arguments are a miter limit of 2 and an arc tolerance of 0.25, both in
                    // scaled units.
                    var e = new ClipperOffset(2.0, 0.25);
                    var result = new PolyTree();

                    if (s.Closed)
                    {
                        // For closed paths the signed delta is used directly: a positive delta
                        // inflates the polygon and a negative one deflates it.
                        e.AddPath(ConvertToIntPoint(s.Vertices), JoinType.jtMiter, EndType.etClosedPolygon);
                        
                        e.Execute(ref result, Offset * Math.Pow(10, ptPrecision));
                    }
                    else
                    {
                        // An open path is offset with the absolute delta and butt ends, which
                        // yields a closed outline around both sides. PickSide later keeps one side
                        // according to the sign.
                        e.MiterLimit = 100;
                        e.AddPath(ConvertToIntPoint(s.Vertices), JoinType.jtMiter, EndType.etOpenButt);
                        e.Execute(ref result, Math.Abs(Offset * Math.Pow(10, ptPrecision)));
                    }

                    // Clipper may return several contours, and each becomes its own polyline.
                    for (var pn = result.GetFirst(); pn != null; pn = pn.GetNext())
                    {
                        var pts = ConvertIntPointToVector3(pn.Contour);
                        // Rotates the contour so it starts next to the source's first vertex,
                        // which keeps point order stable for the closing step and for PickSide.
                        pts = ReorderPts(pts, s.Vertices[0]);
                        if (s.Closed)
                        {
                            pts.Add(pts[0]);
                        }
                        if (!s.Closed)
                        {
                            pts = PickSide(pts, s.Vertices.ToList(), Offset);
                        }

                        Polyline ln = null;

                        if (isPreview)
                        {
                            ln = new Polyline(OGdesigner.PreviewId(), pts.ToArray());
                            ln.Color = previewColor;
                            ln.Style = s.Style;
                        }
                        else
                        {
                            ln = OGdesigner.EntManager.CreateLine(pts.ToArray(), s.Color, s.Style);
                        }

                        ret.Add(ln);
                    }
                }
                else if (source is BD.Drawing.Rectangle)
                {
                    var s = (BD.Drawing.Rectangle)source;
                    BD.Drawing.Rectangle rect = null;

                    if (isPreview)
                    {
                        rect = new BD.Drawing.Rectangle(OGdesigner.PreviewId())
                        {
                            Color = previewColor,
                            Basepoint = s.Basepoint,
                            Width = s.Width,
                            Length = s.Length,
                            Style = s.Style
                        };
                    }
                    else
                    {
                        rect = OGdesigner.EntManager.CreateRectangle(s.Basepoint, s.Width, s.Length, s.Color, s.Style, s.Layer);
                    }

                    rect.Orientation = s.Orientation;
                    // Both dimensions change by twice the distance, one side each: a 10 x 4
                    // rectangle with distance 1 becomes 12 x 6 or 8 x 2.
                    rect.Width += pos ? 2.0 * OffsetDistance : -2.0 * OffsetDistance;
                    rect.Length += pos ? 2.0 * OffsetDistance : -2.0 * OffsetDistance;
                    ret.Add(rect);
                }
                else if (source is Arc)
                {
                    var s = (Arc)source;
                    Arc arc = null;

                    if (isPreview)
                    {
                        arc = new Arc(OGdesigner.PreviewId())
                        {
                            Basepoint = s.Basepoint
                        };
                        arc.Color = previewColor;
                        arc.Style = s.Style;
                        arc.Radius = s.Radius;
                        arc.StartAngle = s.StartAngle;
                        arc.EndAngle = s.EndAngle;
                    }
                    else
                    {
                        arc = OGdesigner.EntManager.CreateArc(s.Basepoint, s.Radius, s.StartAngle, s.EndAngle, s.Color, s.Style, s.Layer);
                    }

                    arc.Orientation = s.Orientation;
                    // The centre and angles are kept, so only the radius grows or shrinks by the
                    // distance.
                    arc.Radius += pos ? OffsetDistance : -OffsetDistance;
                    ret.Add(arc);
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Uses the same sign rule and Clipper settings as DoOffset but keeps only the first
        /// contour. It closes that contour by repeating its first point and does no reordering or
        /// side picking.
        /// </summary>
        public static Vector3[] OffsetLine(Polyline line, Vector3 direction, double OffsetDistance)
        {
            List<Vector3> ret = new List<Vector3>();

            bool pos = false;

            if (direction.X > 0)
            {
                pos = true;
            }
            double Offset = -OffsetDistance;
            if (pos)
                Offset *= -1;

            var clipperOffset = new ClipperOffset(2.0, 0.25);
            var tree = new PolyTree();

            if (line.Closed)
            {
                clipperOffset.AddPath(ConvertToIntPoint(line.Vertices), JoinType.jtMiter, EndType.etClosedPolygon);
                clipperOffset.Execute(ref tree, Offset * Math.Pow(10, ptPrecision));
            }
            else
            {
                clipperOffset.MiterLimit = 100;
                clipperOffset.AddPath(ConvertToIntPoint(line.Vertices), JoinType.jtMiter, EndType.etOpenButt);
                clipperOffset.Execute(ref tree, Math.Abs(Offset * Math.Pow(10, ptPrecision)));
            }

            var pn = tree.GetFirst();
            if (pn != null)
            {
                var pts = ConvertIntPointToVector3(pn.Contour, line.Closed);

                ret.AddRange(pts);
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Counts only same-direction segments: a normalized dot product of 0.995 passes, while
        /// opposite directions (dot -1) return false.
        /// </summary>
        private static bool isParallel(Vector3 a, Vector3 b, Vector3 i, Vector3 j)
        {
            var ab = b - a;
            var ij = j - i;
            ab.Normalize();
            ij.Normalize();
            if (Math.Abs(Vector3.DotProduct(ab, ij) - 1) < .01)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Z is dropped and the int cast truncates toward zero: X = 1.23456 becomes 12345 and
        /// -1.23456 becomes -12345.
        /// </summary>
        public static List<IntPoint> ConvertToIntPoint(IList<Vector3> verticies)
        {
            List<IntPoint> ret = new List<ClipperLib.IntPoint>();

            var precisonMultiplier = (int)Math.Pow(10, ptPrecision);

            foreach (var v in verticies)
            {
                ret.Add(new IntPoint((int)(v.X * precisonMultiplier), (int)(v.Y * precisonMultiplier)));
            }
            return ret;
        }

        /// <summary>
        /// Reverses the scaling with Z set to 0. When closed is true, the first point is appended
        /// again.
        /// </summary>
        public static List<Vector3> ConvertIntPointToVector3(IList<ClipperLib.IntPoint> pts, bool closed = false)
        {
            List<Vector3> ret = new List<Vector3>();

            double percisonMultiplier = Math.Pow(10, -ptPrecision);

            foreach (var p in pts)
            {
                ret.Add(new Vector3(p.X * percisonMultiplier, p.Y * percisonMultiplier, 0));
            }

            if (closed)
            {
                ret.Add(ret[0]);
            }

            return ret;
        }

        /// <summary>
        /// Rotates the list to start at the point closest to start, keeping the first match on
        /// ties. For example, [A,B,C,D] with C nearest gives [C,D,A,B]. An empty input returns an
        /// empty list.
        /// </summary>
        public static List<Vector3> ReorderPts(List<Vector3> pts, Vector3 start)
        {
            List<Vector3> ret = new List<Vector3>();

            double smallestDist = double.MaxValue;
            int index = -1;
            for (int i = 0; i < pts.Count; ++i)
            {
                var v = pts[i];
                double dist = Vector3.Distance(start, v);

                if (dist < smallestDist)
                {
                    index = i;
                    smallestDist = dist;
                }
            }

            if (index > -1)
            {
                for (int i = index; i < pts.Count; ++i)
                {
                    ret.Add(pts[i]);
                }

                for (int j = 0; j < index; ++j)
                {
                    ret.Add(pts[j]);
                }

            }

            return ret;
        }

        /// <summary>
        /// Appends pts[0] to the caller's list so indices can wrap around the ring. The start index
        /// i is 1 only when the ring's second edge, and not its first, runs the same way as the
        /// source's first edge.
        /// </summary>
        public static List<Vector3> PickSide(List<Vector3> pts, List<Vector3> source, double offset)
        {

            pts.Add(pts[0]);
            List<Vector3> ptOut = new List<Vector3>();

            int i = 0;

            if (isParallel(pts[0], pts[1], source[0], source[1]))
            {
                i = 0;
            }
            else if (isParallel(pts[1], pts[2], source[0], source[1]))
            {
                i = 1;
            }

            // Takes source.Count consecutive ring points. With 3 source vertices, 7 ring points
            // and i = 0, a negative offset keeps pts[0..2] and a positive one keeps pts[3..5].
            if (offset < 0)
            {
                for (int j = i; j < source.Count + i; ++j)
                {
                    ptOut.Add(pts[j % pts.Count()]);
                }
            }
            else
            {
                for (int j = source.Count + i; j < source.Count * 2 + i; ++j)
                {
                    ptOut.Add(pts[j % pts.Count()]);
                }
            }

            return ptOut;
        }

        #region BaseCommand overrides
        public override void Start()
        {
            this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.Normal, $"{StatusBarName} - Command Started");

            // An existing selection skips straight to the base point step.
            if (selectedEntities.Count() == 0)
            { // do selection
                stepID = 0;
            }
            else
            {
                stepID = 2;
                basepoint.hint = string.Format($"{StatusBarName} - Left-click base point for copy of {selectionCount} objects");
            }

            this.currentStep = steps[stepID];
            currentStep.Begin();
        }
        public override bool Execute()
        {
            if (this.selectedEntities != null)
            {
                this.undoRedo.CreateUndo(null);
                var res = DoOffset(this.selectedEntities, destinationpoint.Location - this.basepoint.Location, false);
                this.undoRedo.CreateRedo(res);
                CreateUndoItem(null);
                // The new entities become the selection, so a further offset starts from them.
                this.selectedEntities = new HashSet<Entity>(res);
                OGdesigner.SceneAdd(res, true);
                OGdesigner.Draw();

                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Done, $"{StatusBarName} - Offset {res.Length} objects {offset}");
            }
            else
            {
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Done, $"{StatusBarName} - No entities selected");
            }
            return true;
        }
        #endregion
    }

}
