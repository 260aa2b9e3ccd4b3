/*
 * Lets the user pick a polyline, the arrow of a combo leader, or a rectangle, and then change its
 * shape. The user can drag a vertex or a whole segment (Stretch), insert a vertex (Add), or delete
 * a vertex (Remove). StepCompleted copies the picked entity into editLine, hides the entity, and
 * seeds UndoHistory with the starting vertices. After that, HandleMouseMove snaps the cursor and
 * records which vertex or segment it is on, HandleMouseDown applies the current mode, and
 * HandleMouseUp records a snapshot at the end of each drag. Execute, which Cancel and a
 * right-click also reach, writes the edited vertices back to the picked entity only when
 * UndoHistory holds more than its first snapshot; otherwise it puts the untouched entity back in
 * the scene.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using static IXRARIX.BaseDesigner.Drawing.LineStyle;
using static IXRARIX.BaseDesigner.Drawing.Point;
using Color = System.Drawing.Color;

namespace IXRARIX.OpenGLDesigner.Commands
{
    using PickPointData = IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData;
    using PickPointType = IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointType;
    /// <summary>
    /// The steps run in order: select, then basepoint, then repeat. The mode is taken from
    /// OptionalParameter in Start and fixed to Stretch while a Rectangle subclass is being edited.
    /// </summary>
    [DisplayName("Stretch")]
    public class LineEdit : baseOpenGLCommand
    {
        #region Member Variables

        /// <summary>
        /// Selection step for selecting a line
        /// </summary>
        protected SelectionStep select;

        /// <summary>
        /// Basepoint step for selecting the points
        /// </summary>
        protected BasepointStep basepoint;

        /// <summary>
        /// POINT_PICK_DATA for each pick point
        /// </summary>
        protected List<PickPointData> pickPointDatas = new List<PickPointData>();

        /// <summary>
        /// The line being edited
        /// </summary>
        protected Polyline editLine;

        /// <summary>
        /// A copy of the line that is changed live by the user. Is known to be visible.
        /// </summary>
        protected Polyline liveEditCopy;

        /// <summary>
        /// The entity the user picked. All edits go to editLine and are copied onto this entity in
        /// Execute. For a ComboLeader this is the leader itself, while editLine is a copy of its
        /// arrow.
        /// </summary>
        private Entity Original;
        /// <summary>
        /// Repeat step built on the basepoint step. SetHints gives it the same hint text as
        /// basepoint.
        /// </summary>
        private RepeatStep repeat;
        /// <summary>
        /// Set when the picked entity's type derives from Rectangle. Execute then writes the result
        /// back as width, length and basepoint, and the Mode setter forces Stretch. For an entity
        /// of exactly type Rectangle it is reset to null once a line has been made from it.
        /// </summary>
        private BaseDesigner.Drawing.Rectangle editRectangle;
        /// <summary>
        /// Current pick location: a snapped point, or the cursor projected onto the nearest
        /// segment. It is the point inserted in Add mode, the drag target in Stretch mode, and the
        /// point highlighted in the preview.
        /// </summary>
        private Vector3 curPoint;
        /// <summary>
        /// curPoint at the moment a Stretch drag starts. During the drag the displacement is
        /// curPoint minus this point.
        /// </summary>
        private Vector3 dragPoint;
        /// <summary>
        /// Vertices as they were when the drag started. A dragged segment is offset from these, so
        /// repeated mouse moves do not add up.
        /// </summary>
        private Vector3[] pointsBeforeDrag;
        /// <summary>
        /// Index of the vertex under the cursor, or -1 when the cursor is not on a vertex.
        /// </summary>
        private int editVertex = -1;
        /// <summary>
        /// Index i of the segment from Vertices[i] to Vertices[i + 1] under the cursor, or -1
        /// before the first pick.
        /// </summary>
        private int editSegment = -1;
        /// <summary>
        /// True from a left mouse-down in Stretch mode until mouse-up. It switches HandleMouseMove
        /// from hover snapping to updating the dragged shape.
        /// </summary>
        private bool duringDrag;

        /// <summary>
        /// Vertex snapshots of editLine. Entry 0 is the state at selection and the last entry is
        /// the current state. Execute treats a count above one as "there are edits to commit".
        /// </summary>
        protected List<Vector3[]> UndoHistory = new List<Vector3[]>();
        /// <summary>
        /// Snapshots taken off UndoHistory by UndoStep. Every new edit clears this list, so an old
        /// redo can never follow a new edit.
        /// </summary>
        protected List<Vector3[]> RedoHistory = new List<Vector3[]>();

        /// <summary>
        /// Backing field for Mode. Start writes it directly from OptionalParameter, so that path
        /// skips the setter that forces Stretch.
        /// </summary>
        private EditMode currentMode;

        /// <summary>
        /// Stretch drags a vertex or a whole segment. Add inserts a vertex on the segment under the
        /// cursor. Remove deletes the vertex under the cursor.
        /// </summary>
        public enum EditMode
        {
            Stretch,
            Add,
            Remove
        }
        #endregion

        #region Constructor + Properties + Methods

        /// <summary>
        /// Builds the step list once. Start reuses it on every run.
        /// </summary>
        public LineEdit(OpenGLDesigner designer) : base(designer)
        {
            _id = 42;
            _name = "LineEdit";
            _shortcutKey = "kk";
            StatusBarName = "STRETCH";
            showEndButton = true;
            DefineSteps();
        }

        /// <summary>
        /// Hidden from the property browser. Assigning it redraws the preview.
        /// </summary>
        [Browsable(false)]
        public EditMode Mode
        {
            get => currentMode;
            set
            {
                currentMode = value;
                //Force stretch if user editing a rectangle
                if (editRectangle != null)
                {
                    // A rectangle is written back in Execute from vertices 0, 1 and 2, so Add and
                    // Remove, which change the vertex count, are not allowed while editRectangle
                    // is set.
                    currentMode = EditMode.Stretch;
                }
                ModeChanged();
            }
        }

        /// <summary>
        /// Only redraws the preview, so the markers match the new mode: squares on vertices in
        /// Remove, midpoint triangles in Stretch and Add.
        /// </summary>
        private void ModeChanged()
        {
            UpdatePreview();
        }

        /// <summary>
        /// Gives the basepoint and repeat steps the same hint. Only Stretch mentions dragging,
        /// because only that mode drags. Start calls this after choosing StatusBarName so the hint
        /// shows the right name.
        /// </summary>
        private void SetHints()
        {
            if (currentMode == EditMode.Stretch)
            {
                repeat.hint = basepoint.hint = string.Format("{0} - Left-click and drag to edit", StatusBarName);
            }
            else
            {
                repeat.hint = basepoint.hint = string.Format("{0} - Left-click to edit", StatusBarName);
            }
        }

        /// <summary>
        /// Start and StepCompleted index into this list: steps[0] is selection and steps[1] is
        /// basepoint.
        /// </summary>
        private void DefineSteps()
        {
            // Create the selection step
            select = new SelectionStep(this, StatusTypes.MSG, string.Format("{0} - Left-click to select a Line", StatusBarName), "Select" );

            // Create the basepoint step)
            basepoint = new BasepointStep(this, StatusTypes.ACTION, string.Format("{0} - Left-click and drag to edit", StatusBarName), "GetBasepoint");
            basepoint.UseDefaultCursor();

            // Allow the basepoint to repeat
            repeat = new RepeatStep(basepoint, this, StatusTypes.ACTION, string.Format("{0} - Left-click basepoint", StatusBarName), "GetBasepoint", 1);

            // create the steps list
            steps = new List<OperationStep> { select, basepoint, repeat };
        }

        /// <summary>
        /// Overriden to take actions upon step completion
        /// </summary>
        protected override void StepCompleted()
        {
            // Selection finished: find the first editable entity, make a working copy, and move
            // on. If nothing is editable, go back to selection.
            if (currentStep == select)
            {
                Project.Project.Instance.UI.RaiseRemoveSelectedPageItems(this);
                // See what we have selected
                if (selectedEntities.Count <= 0)
                {
                    this.Cancel();
                    return;
                }

                // Only the first editable entity is used, because each editable branch breaks out
                // of the loop. Entities before it that cannot be edited, including a ComboLeader
                // without an arrow, each raise the "not editable" status.
                foreach (Entity entity in selectedEntities)
                {
                    Polyline polyline = entity as Polyline;
                    if (polyline != null)
                    {
                        Original = polyline;
                        // A deep copy, so live edits leave the picked entity unchanged until
                        // Execute copies the result back.
                        editLine = (Polyline)polyline.DeepCopy();
                        break;
                    }

                    ComboLeader comboLeader = entity as ComboLeader;
                    if (comboLeader != null && comboLeader.ArrowEntity != null)
                    {
                        Original = comboLeader;
                        editLine = (Polyline)comboLeader.ArrowEntity.DeepCopy();
                        break;
                    }

                    // A Rectangle subclass stays a rectangle and is edited through a polyline with
                    // the same ID. An entity of exactly type Rectangle is removed from the scene
                    // and replaced by a new line from EntManager. Execute turns that line back
                    // into the rectangle only if it still passes IsRectangle.
                    if (entity is BaseDesigner.Drawing.Rectangle)
                    {
                        Original = entity;
                        Type type = entity.GetType();

                        editRectangle = entity as BaseDesigner.Drawing.Rectangle;
                        if (type.IsSubclassOf(typeof(BaseDesigner.Drawing.Rectangle)))
                        {
                            editLine = new Polyline(editRectangle.ID, editRectangle.GetVertices());
                            // Goes through the Mode setter, which forces Stretch because
                            // editRectangle is already set.
                            Mode = EditMode.Stretch;
                        }
                        else
                        {
                            this.OGdesigner.SceneRemove(editRectangle.ID);
                            editLine = designer.EntManager.CreateLine(editRectangle.GetVertices(), editRectangle.Color, editRectangle.Style, editRectangle.Layer);
                            editRectangle = null;
                        }

                        // Marked closed so that Remove and the drag code keep the first and last
                        // vertices equal.
                        editLine.Closed = true;
                        break;
                    }
                    else
                    {
                        this.RaiseCommandStatusChanged(StatusTypes.ACTION, string.Format("{0} - Entity not editable", StatusBarName));
                    }
                }

                // Seeds UndoHistory with the starting vertices and clears redo. It then removes
                // the scene entity with editLine's ID so the preview drawn by UpdatePreview stands
                // in for it.
                if (editLine != null)
                {
                    UndoHistory.Add((Vector3[])editLine.Vertices.Clone());
                    RedoHistory.Clear();
                    HasRedoableSteps = false;
                    selectedEntities.Clear();
                    this.OGdesigner.SceneRemove(editLine.ID);
                    UpdatePreview();
                }
                else
                {
                    // if we dont select or select entity that isnt editable, restart
                    selectedEntities.Clear();
                    // Nothing editable was picked: go back to the selection step and clear the
                    // cursor indexes.
                    stepID = 0;
                    currentStep = steps[stepID];
                    currentStep.Begin();
                    editSegment = -1;
                    editVertex = -1;
                }
            }

            else if (currentStep == basepoint)
            {
                // Clearing Complete and the reference points lets the basepoint step take the next
                // pick instead of moving on.
                basepoint.Complete = false;
                basepoint.ReferencePoints.Clear();

                this.HasUndoableSteps = true;
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.ACTION, string.Format("{0} - Entity not editable", StatusBarName));
            }
        }

        /// <summary>
        /// Takes the second-to-last snapshot as current and moves the last one to redo. For
        /// example, undo [A, B, C] gives vertices B, undo [A, B] and redo [C]. If only the first
        /// snapshot is left, the command is cancelled instead, and Execute then restores the
        /// original entity.
        /// </summary>
        public override void UndoStep()
        {
            if (UndoHistory != null && UndoHistory.Count > 1)
            {
                editLine.Vertices = UndoHistory[UndoHistory.Count - 2];
                UpdatePreview();
                RedoHistory.Add(UndoHistory.Last());
                UndoHistory.Remove(UndoHistory.Last());
                // Undo stays available while at least one snapshot beyond the first remains.
                HasUndoableSteps = UndoHistory.Count >= 2;
                HasRedoableSteps = true;
            }
            else
            {
                Cancel();
            }
        }

        /// <summary>
        /// The reverse of UndoStep: the last redo snapshot becomes current and goes back onto
        /// UndoHistory. Does nothing when RedoHistory is empty.
        /// </summary>
        public override void RedoStep()
        {
            if (RedoHistory != null && RedoHistory.Count >= 1)
            {
                editLine.Vertices = RedoHistory[RedoHistory.Count - 1];
                UpdatePreview();
                UndoHistory.Add(RedoHistory.Last());
                RedoHistory.Remove(RedoHistory.Last());
                HasRedoableSteps = RedoHistory.Count >= 1;
                HasUndoableSteps = true;
            }
        }

        /// <summary>
        /// A right button release finishes the command. Releasing the left button after a drag
        /// records the dragged vertices as one undo snapshot, then a move is replayed with
        /// duringDrag false so the hover state is worked out again.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            liveEditCopy = null;
            if (e.Button == MouseButtons.Right)
            {
                return Execute();
            }

            if (duringDrag)
            {
                duringDrag = false;
                UndoHistory.Add((Vector3[])editLine.Vertices.Clone());
                RedoHistory.Clear();
                HasRedoableSteps = false;
                HandleMouseMove(e);
            }

            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Acts only in the basepoint step, with a line being edited and the left button.
        /// Everything else goes straight to the base handler.
        /// </summary>
        public override bool HandleMouseDown(MouseEventArgs e)
        {
            if (editLine != null && currentStep == basepoint && e.Button == MouseButtons.Left)
            {
                // If no move has set a segment yet, the hover logic is run first so curPoint,
                // editVertex and editSegment are valid.
                if (editSegment == -1)
                {
                    this.HandleMouseMove(e);
                }


                switch (Mode)
                {
                    case EditMode.Stretch:
                        // Records the drag start and a copy of the vertices. The following move
                        // call draws the shape with zero displacement.
                        dragPoint = curPoint;
                        duringDrag = true;
                        pointsBeforeDrag = editLine.Vertices.ToArray<Vector3>();
                        HandleMouseMove(e);
                        break;
                    case EditMode.Add:
                        // Insertion happens only when the cursor is not on an existing vertex. The
                        // new point goes after the start of the hovered segment. For example, [P0,
                        // P1, P2] with editSegment 1 becomes [P0, P1, curPoint, P2].
                        if (editVertex == -1)
                        {
                            UndoHistory.Add((Vector3[])editLine.Vertices.Clone());
                            RedoHistory.Clear();
                            HasRedoableSteps = false;
                            List<Vector3> points = editLine.Vertices.ToList<Vector3>();
                            points.Insert((int)editSegment + 1, curPoint);

                            editLine.Vertices = points.ToArray();
                            UpdatePreview();
                        }
                        break;
                    case EditMode.Remove:
                        // An open line keeps at least two vertices. A closed line keeps at least
                        // four stored vertices, that is three distinct points plus the closing
                        // copy, so a closed triangle (A, B, C, A) cannot lose a vertex.
                        if (((!editLine.Closed && editLine.Vertices.Length > 2) || (editLine.Closed && editLine.Vertices.Length > 4)) && editVertex >= 0)
                        {
                            UndoHistory.Add((Vector3[])editLine.Vertices.Clone());
                            RedoHistory.Clear();
                            HasRedoableSteps = false;
                            List<Vector3> pointsOnScreen = editLine.Vertices.ToList<Vector3>();
                            // On a closed line the first and last vertices are the same point.
                            // Removing either one drops both and closes the line again on the new
                            // first vertex. For example, [A, B, C, D, A] without A becomes [B, C,
                            // D, B].
                            if (editLine.Closed && (editVertex == 0 || editVertex == editLine.Vertices.Length - 1))
                            {
                                pointsOnScreen.RemoveAt(editLine.Vertices.Length - 1);
                                pointsOnScreen.RemoveAt(0);
                                pointsOnScreen.Add(pointsOnScreen[0]);
                            }
                            else
                            {
                                pointsOnScreen.RemoveAt((int)editVertex);
                            }
                            editLine.Vertices = pointsOnScreen.ToArray();
                            UpdatePreview();
                        }
                        break;
                    default:
                        break;
                }
            }
            return base.HandleMouseDown(e);
        }

        /// <summary>
        /// In the selection step the base handler picks entities. Otherwise, without a drag, the
        /// cursor is snapped and the vertex or segment under it is worked out; during a drag the
        /// dragged vertices are recomputed.
        /// </summary>
        public override bool HandleMouseMove(MouseEventArgs e)
        {

            // Important: do not call base.HandleMouseMove() because it will add the current
            // pick location to the currentStep and cause drawing issues.
            if (currentStep == select)
            {
                return base.HandleMouseMove(e);
            }

            // The line that snapping is tested against. liveEditCopy takes its place when it is
            // set.
            Polyline lineToView = editLine;

            if (liveEditCopy != null)
            {
                lineToView = liveEditCopy;
            }

            if (!duringDrag)
            {
                // These flags go to GetSnapOnEntity. Remove skips start points but not midpoints.
                // Stretch on a line skips both. Stretch on a rectangle and Add skip only
                // midpoints.
                bool skipStartPoints = Mode == EditMode.Remove || (Mode == EditMode.Stretch && editRectangle == null);
                bool skipMidPoints = Mode == EditMode.Stretch || Mode == EditMode.Add;
                // Get closest location on existing entities
                Vector3 mouseCoords = this.OGdesigner.PickGetLocationOnly(e.X, e.Y);

                // Snap without allowing snaps to the line starting point or mid points
                PickPointData picked = OGdesigner.GetSnapOnEntity(mouseCoords, lineToView, new List<uint> { (uint)lineToView.ID }, new List<Vector3>(), false, skipStartPoints, skipMidPoints, false);
                // With no snap, the cursor is projected onto the nearest segment. If the
                // projection lands exactly on a vertex, for example when it is clamped to a
                // segment end, editVertex is set. The loop does not stop at the first match, so on
                // a closed line the closing copy at the last index wins over index 0.
                if (picked == null)
                {
                    int segment = 0;
                    curPoint = GetPointOnLine(mouseCoords, ref segment);
                    editSegment = segment;
                    editVertex = -1;

                    for (int i = 0; i < editLine.Vertices.Length; i++)
                    {
                        if (editLine.Vertices[i] == curPoint)
                        {
                            editVertex = i;
                        }
                    }
                }
                else
                {
                    // The snapped point is matched to the first segment whose start, end or
                    // interior contains it, using exact equality for vertices and a 1e-9 tolerance
                    // for interiors. If nothing matches, editSegment keeps its earlier value and
                    // editVertex stays -1.
                    curPoint = picked.Point;

                    editVertex = -1;

                    for (int i = 0; i < editLine.Vertices.Length - 1; i++)
                    {
                        if (editLine.Vertices[i] == curPoint)
                        {
                            editSegment = i;
                            editVertex = i;
                            break;
                        }
                        else if (editLine.Vertices[i + 1] == curPoint)
                        {
                            editSegment = i+1;
                            editVertex = i+1;
                            break;
                        }
                        else if (VisualMath.IsPointOnLine(curPoint, editLine.Vertices[i], editLine.Vertices[i+1], 0.000000001))
                        {
                            editSegment = i;
                            editVertex = -1;
                            break;
                        }
                    }
                }
                this.UpdatePreview();
                // Puts the step hint back, replacing the drag displacement text shown while
                // dragging.
                this.RaiseCommandStatusChanged(StatusTypes.ACTION, currentStep.hint);
                return true;
            }

            else
            {
                // Picks with dragPoint as the reference point, and uses whatever pick result comes
                // back as the new drag target.
                PickPointData picked = OGdesigner.PickGetPointData(e.X, e.Y, new List<Vector3> { dragPoint });

                curPoint = (Vector3)picked.Point;
                // The highlighted marker's style follows the kind of snap: CROSS for end, TRIANGLE
                // for middle, XCROSS for on, SQUARE for center, CIRCLE for intersection, DOT for
                // anything else.
                Point.PointStyle? curPointStyle;
                if (picked.PointType == PickPointType.END)
                {
                    curPointStyle = Point.PointStyle.CROSS;
                }
                else if (picked.PointType == PickPointType.MIDDLE)
                {
                    curPointStyle = Point.PointStyle.TRIANGLE;
                }
                else if (picked.PointType == PickPointType.ON)
                {
                    curPointStyle = Point.PointStyle.XCROSS;
                }
                else if (picked.PointType == PickPointType.CENTER)
                {
                    curPointStyle = Point.PointStyle.SQUARE;
                }
                else if (picked.PointType == PickPointType.INTERSECTION)
                {
                    curPointStyle = Point.PointStyle.CIRCLE;
                }
                else
                {
                    curPointStyle = Point.PointStyle.DOT;
                }

                // Recomputed from the drag start state on every move, so the result depends only
                // on the current cursor, not on the path the cursor took.
                editLine.Vertices = GetPointsDuringDrag(curPoint, dragPoint).ToArray();
                this.UpdatePreview(curPointStyle);

                Vector3 displacement = curPoint - dragPoint;
                // The displacement is rounded to three decimals. For example, (1.23456, -0.5) is
                // shown as "1.235, -0.5".
                this.RaiseCommandStatusChanged(StatusTypes.ACTION, string.Format("{0} - Drag - Displacement: {1}, {2}", StatusBarName, Math.Round(displacement.X, 3), Math.Round(displacement.Y, 3)));
                return true;
            }
        }

        /// <summary>
        /// Rebuilds the whole preview on each call. It draws an optional ortho guide, the red line,
        /// vertex markers, and midpoint triangles. Markers at curPoint are drawn navy and take
        /// curPointStyle when it is given.
        /// </summary>
        private void UpdatePreview(PointStyle? curPointStyle = null)
        {

            //Make sure we have something
            if (editLine != null)
            {

                //Start the preview
                this.OGdesigner.PreviewStart();

                List<Entity> entitiesToPreview = new List<Entity>();

                if (OGdesigner.PointPickSnapOrtho)
                {
                    // The guide is drawn only when ortho snapping is on and the drag has actually
                    // moved.
                    if (duringDrag && dragPoint != curPoint)
                    {
                        Polyline horizontalGuide = new Polyline(OGdesigner.PreviewId(), curPoint, dragPoint)
                        {
                            Color = Color.Navy,
                            Style = new LineStyle(1, openGLStyles.DASHDOT)
                        };

                        entitiesToPreview.Add(horizontalGuide);
                    }
                }

                Polyline previewLine = new Polyline(OGdesigner.PreviewId(), editLine.Vertices)
                {
                    Color = Color.Red
                };
                entitiesToPreview.Add(previewLine);

                PointStyle style = Mode == EditMode.Remove ? Point.PointStyle.SQUARE : Point.PointStyle.CROSS;
                //hilights vertices
                foreach (Vector3 v in editLine.Vertices.ToHashSet())
                {
                    entitiesToPreview.Add(new Point(v, OGdesigner.PreviewId()) { Style = style });
                }

                // One triangle per segment at its midpoint, only in the modes whose hover logic
                // can land on midpoints.
                if (Mode == EditMode.Stretch || Mode == EditMode.Add)
                {
                    for (int i = 0; i < editLine.Vertices.Length - 1;i++)
                    {
                        Point midPoint = new Point(editLine.Vertices[i].MidPointOfLine(editLine.Vertices[i + 1]), OGdesigner.PreviewId()) { Style = Point.PointStyle.TRIANGLE };
                        entitiesToPreview.Add(midPoint);
                    }
                }

                bool containsCnP = false; // Current Pick
                // All markers get thickness 2. A marker exactly at curPoint is drawn navy, and all
                // others red.
                foreach (Point point in entitiesToPreview.OfType<Point>().ToArray())
                {
                    point.Thickness = 2;
                    if (point.Location == curPoint)
                    {
                        containsCnP = true;
                        point.Color = Color.Navy;
                        if (curPointStyle != null)
                        {
                            point.Style = (Point.PointStyle)curPointStyle;
                        }
                    }
                    else
                    {
                        point.Color = Color.Red;
                    }

                }
                // When the cursor is not on any marker, a navy XCROSS is added so the pick
                // location is still visible.
                if (!containsCnP)
                {
                    entitiesToPreview.Add(new Point(curPoint, OGdesigner.PreviewId()) { Style = Point.PointStyle.XCROSS, Color = Color.Navy });
                }

                //Add to preview
                this.OGdesigner.PreviewAdd(entitiesToPreview.ToArray());
                this.OGdesigner.Draw();
            }
        }

        /// <summary>
        /// Checks every segment and returns the closest projected point, setting segment to that
        /// segment's index. On a tie the earlier segment is kept because the comparison is strict.
        /// With no editLine, the mouse coordinates come back unchanged. With fewer than two
        /// vertices, a default-constructed Vector3 is returned, and in both cases segment is left
        /// as it was.
        /// </summary>
        private Vector3 GetPointOnLine(Vector3 mouseCoords, ref int segment)
        {
            if (editLine != null)
            {
                double distance = double.MaxValue;
                Vector3 intersection = mouseCoords;
                Vector3 result = new Vector3();
                for (int i = 0; i < editLine.Vertices.Length - 1; i++)
                {

                    double newDistance = this.DistanceBetweenPtandLineSegment(editLine.Vertices[i], editLine.Vertices[i + 1], mouseCoords, ref intersection);
                    if (newDistance < distance)
                    {
                        distance = newDistance;
                        result = intersection;
                        segment = i;
                    }
                }
                return result;
            }

            return mouseCoords;
        }

        /// <summary>
        /// Projects pt onto segment ab with t = (pt - a)·(b - a) / |b - a|², clamped to [0, 1]. For
        /// a=(0,0), b=(10,0), pt=(4,3): t = 0.4, the projection is (4,0) and the distance is 3. For
        /// pt=(12,1): t = 1.2, so b is used and the distance is √5 ≈ 2.236. When a equals b,
        /// intersection is not written, so the caller keeps its earlier value.
        /// </summary>
        private double DistanceBetweenPtandLineSegment(Vector3 a, Vector3 b, Vector3 pt, ref Vector3 intersection)
        {
            double l2 = Math.Pow(Vector3.Distance(a, b), 2);
            if (l2 == 0.0) return Vector3.Distance(a, pt);

            double t = Vector3.DotProduct(pt - a, b - a) / l2;
            if (t < 0.0)
            {
                intersection = a;
                return Vector3.Distance(pt, a);
            }
            else if (t > 1.0)
            {
                intersection = b;
                return Vector3.Distance(pt, b);
            }
            else
            {
                Vector3 projection = a + t * (b - a);
                intersection = projection;
                return Vector3.Distance(pt, projection);
            }

        }

        /// <summary>
        /// True only for a closed line with five stored vertices where every vertex's X is within
        /// 0.001 of vertex 0's or vertex 2's X, and the same holds for Y. That means an
        /// axis-aligned rectangle. (0,0),(4,0),(4,2),(0,2),(0,0) passes, and any rotated rectangle
        /// fails.
        /// </summary>
        private bool IsRectangle(Polyline polyline)
        {
            if (polyline.Vertices.Count() == 5 && polyline.Closed)
            {
                double minX = polyline.Vertices[0].X;
                double maxX = polyline.Vertices[2].X;
                double minY = polyline.Vertices[0].Y;
                double maxY= polyline.Vertices[2].Y;

                foreach (Vector3 vertex in polyline.Vertices)
                {
                    if (Math.Abs(vertex.X - minX) > .001 && Math.Abs(vertex.X - maxX) > .001)
                    {
                        return false;
                    }
                    if (Math.Abs(vertex.Y - minY) > .001 && Math.Abs(vertex.Y - maxY) > .001)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// When on a vertex, that vertex moves to the absolute cursor location. When on a segment,
        /// both of its ends move by (current - start) from pointsBeforeDrag. For example, segment
        /// (2,0)-(2,3) dragged from (2,1) to (3,1) becomes (3,0)-(3,3). On closed lines the closing
        /// copy is kept equal to the first vertex.
        /// </summary>
        public List<Vector3> GetPointsDuringDrag(Vector3 currentLocation, Vector3 startLocation)
        {
            List<Vector3> newPoints = new List<Vector3>(editLine.Vertices);

            try
            {
                if (editVertex >= 0)
                {
                    newPoints[(int)editVertex] = currentLocation;

                    if (editLine.Closed)
                    {
                        if (editVertex == 0)
                        {
                            newPoints[newPoints.Count - 1] = newPoints[0];
                        }
                        else if (editVertex == newPoints.Count - 1)
                        {
                            newPoints[0] = newPoints[newPoints.Count - 1];
                        }
                    }
                }
                else if (editSegment >= 0)
                {
                    // Uses pointsBeforeDrag, which HandleMouseDown sets when a Stretch drag
                    // begins.
                    newPoints[(int)editSegment] = pointsBeforeDrag[(int)editSegment] + (currentLocation - startLocation);
                    newPoints[(int)editSegment + 1] = pointsBeforeDrag[(int)editSegment + 1] + (currentLocation - startLocation);

                    if (editLine.Closed)
                    {
                        // A moved segment that touches the first or the last vertex also moves its
                        // closing copy, so a closed line stays closed.
                        if (editSegment == 0)
                        {
                            newPoints[newPoints.Count - 1] = newPoints[0];
                        }
                        else if ((editSegment + 1) == newPoints.Count - 1)
                        {
                            newPoints[0] = newPoints[newPoints.Count - 1];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the state is logged, editLine is dropped, and the command is
                // ended through Execute, which skips writing back when editLine is null. newPoints
                // is still returned.
                designer.UI.HandleError(string.Format("Error in line edit: closed{0} verticies{1} editSegment{2} editVertex{3}", editLine.Closed, editLine.Vertices.Length, editSegment, editVertex), ex);
                editLine = null;
                this.Execute();
            }

            return newPoints;
        }

        #endregion

        #region BaseCommand Overrides

        /// <summary>
        /// Resets both histories on every run. OptionalParameter can name a mode. If it does not
        /// parse, Enum.TryParse sets currentMode to the enum's first value, Stretch.
        /// </summary>
        public override void Start()
        {
            UndoHistory.Clear();
            RedoHistory.Clear();
            HasUndoableSteps = false;
            HasRedoableSteps = false;
            if (!string.IsNullOrEmpty(OptionalParameter))
            {
                Enum.TryParse<EditMode>(OptionalParameter, out currentMode);
            }

            // Add and Remove get their own status bar name. Stretch leaves StatusBarName as it is.
            switch (currentMode)
            {
                case EditMode.Add:
                    StatusBarName = "Add Points";
                    break;
                case EditMode.Remove:
                    StatusBarName = "Remove Points";
                    break;
                default:
                    break;
            }

            SetHints();
            this.RaiseCommandStatusChanged(StatusTypes.MSG, string.Format("{0} - Command Started", StatusBarName));
            // Begins the step at stepID.
            currentStep = steps[stepID];
            currentStep.Begin();

            // Handle existing selected entities
            if (selectedEntities.Count > 0)
            {
                Project.Project.Instance.UI.RaiseRemoveSelectedPageItems(this);
                // See what we have selected
                if (selectedEntities.Count <= 0)
                {
                    this.Cancel();
                    return;
                }

                StepCompleted();

                if (editLine != null || editRectangle != null)
                {
                    UndoHistory.Add((Vector3[])editLine.Vertices.Clone());
                    RedoHistory.Clear();
                    HasRedoableSteps = false;
                    currentStep = steps[1];
                    currentStep.Begin();
                }
            }
        }

        /// <summary>
        /// Same as finishing. Whether edits are kept depends only on UndoHistory, not on which of
        /// the two was called.
        /// </summary>
        public override void Cancel()
        {
            Execute();
        }

        /// <summary>
        /// Clears highlights and selection and ends the preview. It then commits edits when
        /// UndoHistory has more than one snapshot, restores the picked entity when it does not, and
        /// redraws.
        /// </summary>
        public override bool Execute()
        {
            this.OGdesigner.HiLiteClear();
            this.OGdesigner.SelectedClear();
            // End preview mode regardless of whether or not the command succeeds
            this.OGdesigner.PreviewEnd();
            
            if (editLine != null)
            {
                if (UndoHistory.Count > 1)
                {
                    // The label and the zone are looked up from Original before it is changed, and
                    // the undo record captures Original, plus the label if there is one, in its
                    // pre-edit state.
                    Text zoneLabel = GetSelectedLabel();
                    Zone zone = Project.Project.Instance.ZoneManager.GetZoneFromOutline(Original, designer.DesignerID);

                    if (zoneLabel != null)
                    {
                        undoRedo.CreateUndo(new Entity[] { Original, zoneLabel });
                    }
                    else
                    {
                        undoRedo.CreateUndo(new Entity[] { Original });
                    }
                    Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;
                    //set riser regeneration
                    Project.Project.Instance.RiserManager.regenerationRequired = true;
                    // Rectangle subclass: width is |V1 - V0|, length is |V2 - V1|, and the
                    // basepoint is the midpoint of the diagonal V0-V2. For (0,0),(4,0),(4,2), that
                    // gives width 4, length 2 and basepoint (2,1).
                    if (editRectangle != null)
                    {
                        double width = Vector3.Distance(editLine.Vertices[1], editLine.Vertices[0]);
                        double length = Vector3.Distance(editLine.Vertices[2], editLine.Vertices[1]);
                        Vector3 newBasepoint = (editLine.Vertices[2] - editLine.Vertices[0]) / 2.0 + editLine.Vertices[0];

                        editRectangle.Width = width;
                        editRectangle.Length = length;
                        editRectangle.Basepoint = newBasepoint;
                        selectedEntities.Clear();

                        // The zone label is moved to its new position, added back to the scene and
                        // selected. When a zone exists, the label's attributes are synced from it.
                        if (zoneLabel != null)
                        {
                            OGdesigner.SceneRemove(zoneLabel.ID);

                            Vector3? newPosition = GetNewLabelPosition();
                            if (newPosition != null)
                            { 
                                zoneLabel.Basepoint = (Vector3) newPosition;
                            }
                            OGdesigner.SceneAdd(new Entity[] { zoneLabel }, true); //Redraw
                      
                            selectedEntities.Add(zoneLabel);

                            if (zone != null)
                            {
                                zone.SyncLabelAttributes(zoneLabel);
                                OGdesigner.SceneAdd(new Entity[] { editLine, zoneLabel }, true);
                            }
                        }
                        
                        OGdesigner.SceneRemove(editRectangle.ID);
                        OGdesigner.SceneAdd(new Entity[] { editRectangle }, true); //Redraw
                        OGdesigner.Draw();
                        
                        selectedEntities.Add(editRectangle);


                        this.undoRedo.CreateRedo(selectedEntities);
                        CreateUndoItem();

                        this.RaiseCommandStatusChanged(StatusTypes.COMPLETED, string.Format("{0} - Command Finished", StatusBarName));
                    }
                    else
                    {
                        // An entity of exactly type Rectangle whose edited line is still
                        // axis-aligned gets its width, length and basepoint updated in the same
                        // way, and the temporary line is removed from the scene and from
                        // EntManager.
                        if (Original is BaseDesigner.Drawing.Rectangle rectangle && IsRectangle(editLine))
                        {
                            double width = Vector3.Distance(editLine.Vertices[1], editLine.Vertices[0]);
                            double length = Vector3.Distance(editLine.Vertices[2], editLine.Vertices[1]);
                            Vector3 newBasepoint = (editLine.Vertices[2] - editLine.Vertices[0]) / 2.0 + editLine.Vertices[0];
                            
                            rectangle.Width = width;
                            rectangle.Length = length;
                            rectangle.Basepoint = newBasepoint;
                            selectedEntities.Clear();

                            if (zoneLabel != null)
                            {
                                OGdesigner.SceneRemove(zoneLabel.ID);
                                
                                Vector3? newPosition = GetNewLabelPosition();
                                if (newPosition != null)
                                {
                                    zoneLabel.Basepoint = (Vector3)newPosition;
                                }
                                OGdesigner.SceneAdd(new Entity[] { zoneLabel }, true); //Redraw

                                selectedEntities.Add(zoneLabel);

                                if (zone != null)
                                {
                                    zone.SyncLabelAttributes(zoneLabel);
                                    OGdesigner.SceneAdd(new Entity[] { editLine, zoneLabel }, true);
                                }
                            }

                            OGdesigner.SceneRemove(editLine.ID);
                            designer.EntManager.RemoveEntity(editLine.ID);
                            OGdesigner.SceneAdd(new Entity[] { rectangle }, true); //Redraw
                            OGdesigner.Draw();

                            selectedEntities.Add(rectangle);

                            this.undoRedo.CreateRedo(selectedEntities);
                            CreateUndoItem();

                            this.RaiseCommandStatusChanged(StatusTypes.COMPLETED, string.Format("{0} - Command Finished", StatusBarName));
                        }
                        else
                        {
                            if (Original is ComboLeader comboLeader)
                            {
                                // The leader takes the edited vertices, and editLine then points
                                // at its arrow, so later checks read the arrow's ID.
                                comboLeader.Vertices = editLine.Vertices;
                                editLine = comboLeader.ArrowEntity;
                                
                                //TRigger combo leader update
                                OGdesigner.SceneRemove(comboLeader.ID);
                                OGdesigner.SceneAdd(new Entity[] { comboLeader }, true);
                                OGdesigner.Draw();

                                selectedEntities.Add(comboLeader);

                                this.undoRedo.CreateRedo(selectedEntities);
                                CreateUndoItem();

                                this.RaiseCommandStatusChanged(StatusTypes.COMPLETED, string.Format("{0} - Command Finished", StatusBarName));
                            }
                            else
                            {
                                //Frick revision cloud
                                if (editLine is RevisionCloud revisionCloudLine)
                                {
                                    revisionCloudLine.ArcLength = revisionCloudLine.ArcLength;
                                }

                                OGdesigner.SceneRemove(editLine.ID);
                                
                                // A polyline keeps its identity: the original object receives the
                                // new vertices and becomes editLine. A plain Rectangle that no
                                // longer forms an axis-aligned rectangle is removed, and the line
                                // created from it stays as its replacement.
                                if(Original is Polyline polyline)
                                {
                                    polyline.Vertices = editLine.Vertices;
                                    editLine = polyline;
                                }
                                else if (Original is BaseDesigner.Drawing.Rectangle rect)
                                {
                                    designer.EntManager.RemoveEntity(Original); //removes Rectangle
                                }

                                if (zoneLabel != null)
                                {
                                    OGdesigner.SceneRemove(zoneLabel.ID);
                                    
                                    Vector3? newPosition = GetNewLabelPosition();
                                    if (newPosition != null)
                                    {
                                        zoneLabel.Basepoint = (Vector3)newPosition;
                                    }
                                    if (zone != null)
                                    {
                                        zone.SyncLabelAttributes(zoneLabel);
                                    }
                                    OGdesigner.SceneAdd(new Entity[] { zoneLabel }, true); //Redraw
                                }

                                OGdesigner.SceneAdd(new Entity[] { editLine }, true); //Redraw                                 

                                // For edited rooms and walls, when some sensor patterns are
                                // visible, the patterns of products inside the line's bounds
                                // enlarged by Buffer(60, 60) are recomputed and swapped in the
                                // scene.
                                if (editLine is Room || editLine is Wall)
                                {
                                    if (designer.EntManager.SensorPatternMgr.SomePatternsVisible)
                                    {
                                        BaseDesigner.Drawing.Rectangle bounds = editLine.GetBounds();
                                        bounds.Buffer(60, 60);
                                        List<ProductInsert> nearbyInserts = new List<ProductInsert>();
                                        nearbyInserts.AddRange(designer.EntManager.GetProductsInRegion(bounds.GetVertices()));
                                        if(nearbyInserts.Count > 0)
                                        {
                                            List<Entity> ents = new List<Entity>();
                                            ents.AddRange(nearbyInserts);
                                            var ec = designer.EntManager.SensorPatternMgr.UpdatePatterns(ents, false);
                                            OGdesigner.SceneRemove(ec.CombinedRemovedModified);
                                            OGdesigner.SceneAdd(ec.CombinedModifiedAdded, true);
                                        }
                                    }
                                }

                                // Room lookups are rebuilt after the edit, and any room label
                                // entities that changed are redrawn.
                                if (editLine is Room)
                                {
                                    List<Entity> changedRoom = new List<Entity>();
                                    changedRoom.Add(editLine);
                                    designer.EntManager.InvalidateLookups();
                                    List<Room> changedRoomLabelEntities = designer.EntManager.UpdateRoomsLookup(changedRoom);
                                    if (changedRoomLabelEntities.Count > 0)
                                    {
                                        OGdesigner.SceneRemove(changedRoomLabelEntities.ToArray());
                                        OGdesigner.SceneAdd(changedRoomLabelEntities.ToArray(), true);
                                    }
                                }

                                // The edited line, and its label if any, stay selected, and
                                // CreateRedo records that selection.
                                selectedEntities.Clear(); //Leave Editline Selected                                 
                                selectedEntities.Add(editLine);

                                if (zoneLabel != null)
                                {
                                    selectedEntities.Add(zoneLabel);
                                }

                                //Refresh
                                OGdesigner.Draw();

                                this.undoRedo.CreateRedo(selectedEntities);
                                CreateUndoItem();

                                this.RaiseCommandStatusChanged(StatusTypes.COMPLETED, string.Format("{0} - Command Finished", StatusBarName));
                            }

                        }
                    }
                    
                    // RF calculations are cleared when an RF manager exists, is either not dirty
                    // or running calcs, and the edited entity has room or area RF properties.
                    if (designer.RFManager != null && (!designer.RFManager.Dirty || designer.RFManager.calcsRunning) && (Project.Project.Instance.RFProperties.GetRoomProperties(designer.DesignerID, editLine.ID) != null || Project.Project.Instance.RFProperties.GetAreaProperties(designer.DesignerID, editLine.ID) != null))
                    {
                        designer.EntManager.RaiseClearRFCalcs();
                    }
                }
                else if (Original is BaseDesigner.Drawing.Rectangle originalRectangle)
                {
                    // No edits and the entity was exactly type Rectangle: the temporary line is
                    // removed and the rectangle is shown again. A Rectangle subclass shares its ID
                    // with editLine, so it is simply added back.
                    if (editRectangle == null)
                    {
                        designer.EntManager.RemoveEntity(editLine.ID);
                    }
                    OGdesigner.SceneAdd(new Entity[] { originalRectangle }, true);
                }
                else if (editLine != null)
                {
                    // No edits on a polyline or leader arrow: editLine is put back in the scene.
                    OGdesigner.SceneAdd(new Entity[] { editLine }, true);
                }
                //Redraw
                
            }
            this.OGdesigner.Draw();
            // Raised on every path, after any "Command Finished" status raised above.
            this.RaiseCommandStatusChanged(StatusTypes.COMPLETED, string.Format("{0} - Command Canceled", StatusBarName));

            return true;
        }

        /// <summary>
        /// Looks for a label in order: the zone whose outline is Original, then a phase outline
        /// whose line is Original in this drawing, then the room label. The first one found is
        /// returned, or null if there is none.
        /// </summary>
        private Text GetSelectedLabel()
        {
            if (designer != null && designer.EntManager != null && Original != null)
            {
                Zone zone = Project.Project.Instance.ZoneManager.GetZoneFromOutline(Original, designer.DesignerID);
                if (zone != null)
                {
                    return zone.LabelText;
                }
                Phase phase = Project.Project.Instance.PhaseManager.GetEntityPhase(Original, designer.DesignerID);
                if (phase != null)
                {
                    HashSet<LabeledLine> phaseOutlines = Project.Project.Instance.PhaseManager.GetPhaseOutlines(phase);
                    if (phaseOutlines != null)
                    {
                        foreach (LabeledLine outline in phaseOutlines)
                        {
                            if (outline.Line.DrawingID == designer.DesignerID && outline.Line.EntityID == Original.ID)
                            {
                                return designer.EntManager.GetEntity(outline.Label.EntityID) as Text;
                            }
                        }
                    }
                }
                if (Original is Room room && designer.EntManager.RoomLabels != null)
                {
                    return designer.EntManager.RoomLabels.GetRoomLabel(room);
                }
            }
            return null;
        }

        /// <summary>
        /// Zone and phase outlines put the label at editLine.FindCorner(false, true) offset by
        /// (0.5, 0.5). Other entities use the basepoint of editLine's bounds. Returns null when
        /// there is no Original or no editLine.
        /// </summary>
        private Vector3? GetNewLabelPosition()
        {
            if (Original != null && editLine != null)
            {
                if (Project.Project.Instance.ZoneManager.GetZoneFromOutline(Original, designer.DesignerID) != null)
                {
                    return editLine.FindCorner(false, true) + new Vector3(0.5, 0.5, 0);
                }
                if (Project.Project.Instance.PhaseManager.GetEntityPhase(Original, designer.DesignerID) != null)
                {
                    return editLine.FindCorner(false, true) + new Vector3(0.5, 0.5, 0);
                }
                return editLine.GetBounds().Basepoint;
            }
            return null;
        }
        #endregion

    }
}
