/*
 * Adds shared helpers to OpenGL designer commands: drawing pick-point markers and guide lines,
 * labelling preview polyline segments with their lengths, pruning wires from a selection, and
 * committing undo points. A command built with the designer constructor holds that designer and
 * its own UndoRedo recorder. CreateUndoItem hands the recorder to the designer's undo stack once
 * both of its states are set. Marker, guide and label entities take IDs from PreviewId and are
 * added through PickPointAdd or PreviewAdd. GetAngle supplies the orientation that
 * AddDimensionsToPreviewLine gives each label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Common;
using DText = IXRARIX.BaseDesigner.Drawing.Text;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Information;
using Entity = IXRARIX.BaseDesigner.Drawing.Entity;
using Point = IXRARIX.BaseDesigner.Drawing.Point;
using Polyline = IXRARIX.BaseDesigner.Drawing.Polyline;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;
using Spline = IXRARIX.BaseDesigner.Drawing.Spline;

namespace IXRARIX.OpenGLDesigner
{
    public class baseOpenGLCommand : BaseCommand
    {
        /// <summary>
        /// Set only by the designer constructor. The parameterless constructor leaves this and
        /// undoRedo null, so the methods that use them need the other constructor.
        /// </summary>
        public OpenGLDesigner OGdesigner;
        /// <summary>
        /// While true, FocusOpenGLStartCheck moves focus to the GL control. Derived commands can
        /// clear it to keep focus elsewhere.
        /// </summary>
        protected bool focusOpenGLStart = true;

        /// <summary>
        /// This command's own recorder. Its BeforeSet and AfterSet flags decide whether
        /// CreateUndoItem commits anything.
        /// </summary>
        protected IXRARIX.BaseDesigner.UndoRedo undoRedo { get; private set; }

        public baseOpenGLCommand() { }

        public baseOpenGLCommand(OpenGLDesigner designer) : base(designer)
        {
            this.OGdesigner = designer as OpenGLDesigner;
            // The recorder is bound to the designer passed in and kept for the life of the
            // command.
            this.undoRedo = new IXRARIX.BaseDesigner.UndoRedo(this.OGdesigner);
        }

        /// <summary>
        /// Commits only when the before and after states have both been captured. The return value
        /// is always false.
        /// </summary>
        protected bool CreateUndoItem(string undoMessageOverride = null)
        {
            if (this.undoRedo.BeforeSet && this.undoRedo.AfterSet && this.OGdesigner != null && this.OGdesigner.UndoRedo != null)
            {
                // The undo entry is labelled with the command's name unless a non-empty override
                // message is given.
                this.OGdesigner.UndoRedo.CommitUndoPoint(string.IsNullOrEmpty(undoMessageOverride) ? this._name : undoMessageOverride, this.undoRedo);
            }
            return false;
        }

        #region pick point display
        // move pick point structure to display entity and draw
        public void PickPointDisplay(OpenGLDesigner.PickPointData pickPointData)
        {
            // The pick point becomes a display vector, and its marker style comes from the pick
            // type.
            Display.Math.Vector3 pickPoint = OpenGLDesigner.EntityConvert.toVector(pickPointData.Point);
            Display.AttributeSystem.PointAt pa = OpenGLDesigner.EntityConvert.toPointAt(OGdesigner.PickPointColor, pickPointData.PointType);
            Display.Entities.Point point = new Display.Entities.Point(OGdesigner.PreviewId(), pickPoint, pa);
            OGdesigner.PickPointAdd(point);
            // Highlights from the previous cursor position are cleared before the entities of this
            // pick are lit.
            OGdesigner.HiLiteClear();

            // At most two picked entities are highlighted, which covers an intersection of two
            // entities.
            if(pickPointData.PickEntityIDs.Count > 1)
            {
                OGdesigner.HiLite(pickPointData.PickEntityIDs[0]);
                OGdesigner.HiLite(pickPointData.PickEntityIDs[1]);
            }
            else if(pickPointData.PickEntityIDs.Count > 0)
            {
                OGdesigner.HiLite(pickPointData.PickEntityIDs[0]);
            }

            if (pickPointData.PointType == OpenGLDesigner.PickPointType.ON_LINE)
            {
                Display.AttributeSystem.WireAt wa = new Display.AttributeSystem.WireAt(OGdesigner.PickPointColor, Display.AttributeSystem.LineStyle.DASH_D, 1);
                // One dashed guide runs from the pick point to each aligned point, so three
                // aligned points give three guides.
                for (int i = 0; i < pickPointData.AlignedPoints.Count; i++)
                {
                    Display.Entities.PolyLine polyLine = new Display.Entities.PolyLine(OGdesigner.PreviewId(), new List<Display.Math.Vector3> { pickPoint, pickPointData.AlignedPoints[i] }, wa);
                    OGdesigner.PickPointAdd(polyLine);
                }
            }
            else if (pickPointData.PointType == OpenGLDesigner.PickPointType.PERPENDICULAR)
            {
                // Needs two aligned points to draw the perpendicular mark. With fewer, a circle is
                // drawn at the pick point instead.
                if (pickPointData.AlignedPoints != null && pickPointData.AlignedPoints.Count > 1)
                {
                    // box outline
                    Display.AttributeSystem.WireAt wa = new Display.AttributeSystem.WireAt(OGdesigner.PickPointColor, Display.AttributeSystem.LineStyle.SOLID_HAIRLINE, 2);
                    // calculate corner locations from aperture size
                    double apertureOffset = 0.5 * OGdesigner.ApertureSize * OGdesigner.Units2PixelRatioX();
                    // The corner box is an L-shaped square of side apertureOffset at
                    // AlignedPoints[0], with one side toward the pick point and one along the
                    // line.
                    Display.Math.Vector3 cornerVector = pickPoint - pickPointData.AlignedPoints[0];
                    cornerVector.Normalize();
                    Display.Entities.PolyLine polyLine = null;
                    // corner1 lies toward the pick point and corner2 along the line. Example: foot
                    // at the origin, pick point on +Y, line along +X, offset 1 gives corner1
                    // (0,1), corner2 (1,0) and corner3 (1,1). The segments corner1–corner3–corner2
                    // then draw the right-angle mark.
                    Display.Math.Vector3 corner1 = pickPointData.AlignedPoints[0] + (apertureOffset * cornerVector);
                    Display.Math.Vector3 corner2Vector = pickPointData.AlignedPoints[1] - pickPointData.AlignedPoints[0];
                    corner2Vector.Normalize();
                    Display.Math.Vector3 corner2 = pickPointData.AlignedPoints[0] + (apertureOffset * corner2Vector);
                    Display.Math.Vector3 corner3 = corner1 + (apertureOffset * corner2Vector);
                    polyLine = new Display.Entities.PolyLine(OGdesigner.PreviewId(), new List<Display.Math.Vector3> { corner1, corner3 }, wa);
                    OGdesigner.PickPointAdd(polyLine);
                    polyLine = new Display.Entities.PolyLine(OGdesigner.PreviewId(), new List<Display.Math.Vector3> { corner3, corner2 }, wa);
                    OGdesigner.PickPointAdd(polyLine);
                    // dash line
                    wa = new Display.AttributeSystem.WireAt(OGdesigner.PickPointColor, Display.AttributeSystem.LineStyle.DASH_D, 1);
                    // Dashed guides run from the pick point to the foot, and from the foot along
                    // the line to the second aligned point.
                    polyLine = new Display.Entities.PolyLine(OGdesigner.PreviewId(), new List<Display.Math.Vector3> { pickPoint, pickPointData.AlignedPoints[0] }, wa);
                    OGdesigner.PickPointAdd(polyLine);
                    polyLine = new Display.Entities.PolyLine(OGdesigner.PreviewId(), new List<Display.Math.Vector3> { pickPointData.AlignedPoints[0], pickPointData.AlignedPoints[1] }, wa);
                    OGdesigner.PickPointAdd(polyLine);

                    // Aligned points after the second get plain dashed guides from the pick point,
                    // as in the ON_LINE case.
                    if (pickPointData.AlignedPoints.Count > 2)
                    {
                        wa = new Display.AttributeSystem.WireAt(OGdesigner.PickPointColor, Display.AttributeSystem.LineStyle.DASH_D, 1);
                        for (int i = 2; i < pickPointData.AlignedPoints.Count; i++)
                        {
                            polyLine = new Display.Entities.PolyLine(OGdesigner.PreviewId(), new List<Display.Math.Vector3> { pickPoint, pickPointData.AlignedPoints[i] }, wa);
                            OGdesigner.PickPointAdd(polyLine);
                        }
                    }
                }
                else
                {
                    // This fallback marker uses the selection colour rather than the pick-point
                    // colour.
                    var color = OpenGLDesigner.EntityConvert.toColor(OGdesigner.SelectionColor);
                    Display.AttributeSystem.PointAt pap = new Display.AttributeSystem.PointAt(color, Display.AttributeSystem.PointStyle.CIRCULAR, 2, 2);
                    point = new Display.Entities.Point(OGdesigner.PreviewId(), pickPoint, pap);
                    OGdesigner.PickPointAdd(point);
                }
            }
            else if (pickPointData.PointType == OpenGLDesigner.PickPointType.ORTHO && OGdesigner.IsOrthoMode)
            {
                // The ORTHO guide is drawn only while ortho mode is on. Otherwise only the marker
                // added above shows.
                Display.AttributeSystem.WireAt wa = new Display.AttributeSystem.WireAt(OGdesigner.PickPointColor, Display.AttributeSystem.LineStyle.DASH_D, 1);
                // Assumes ORTHO data always carries at least one aligned point.
                Display.Entities.PolyLine polyLine = new Display.Entities.PolyLine(OGdesigner.PreviewId(), new List<Display.Math.Vector3> { pickPoint, pickPointData.AlignedPoints[0] }, wa);
                OGdesigner.PickPointAdd(polyLine);
            }
        }

        public void DrawCursorPickPoint(OpenGLDesigner.PickPointData pickPointData, MouseEventArgs e)
        {
            // A NONE pick returns before anything is drawn, so the current highlights stay as they
            // are.
            if (pickPointData.PointType == OpenGLDesigner.PickPointType.NONE)
                return;

            // The passed data only decides whether to draw. The data shown is fetched again from
            // the designer for the mouse coordinates.
            PickPointDisplay(OGdesigner.PickGetCursorData(e.X, e.Y));
        }
        #endregion pick point display

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // Adds nothing to the base handling, so derived commands can override it and still
            // call through here.
            return base.HandleMouseMove(e);
        }

        /// <summary>
        /// Drops a wire from the selection unless both products it joins are also selected. Wires
        /// whose label text is selected, and wires whose ends lie on other drawings, are kept.
        /// </summary>
        protected void RemoveImmovableWiresFromSelection()
        {
            if(this.selectedEntities != null)
            {
                // Collects the connection IDs of selected label texts. A wire whose label is
                // selected is left in the selection.
                HashSet<int> connectionIDs = new HashSet<int>();

                foreach(BaseDesigner.Drawing.Entity ent in selectedEntities)
                {
                    Text txt = ent as Text;
                    // A ConnectionID of zero or less marks an unconnected text and is ignored.
                    if(txt != null && txt.ConnectionID > 0)
                    {
                        connectionIDs.Add(txt.ConnectionID);
                    }
                }

                bool addedMessage = false;
                // Iterates over a copy because entities are removed from the selection inside the
                // loop.
                foreach(Entity entity in this.selectedEntities.ToArray())
                {
                    Spline spline = entity as Spline;
                    // Skips anything that is not a spline, splines with no connection, and wires
                    // whose label is selected.
                    if(spline == null || spline.ConnectionID <= 0 || connectionIDs.Contains(spline.ConnectionID))
                    {
                        continue;
                    }
                    ConnectionNode connect = Project.Project.Instance.Connections.FindConnectionByID(spline.ConnectionID);
                    // A wire stays selected unless its connection has a parent on the same drawing
                    // and products at both ends.
                    if(connect == null || connect.Parent == null || connect.Parent.DrawingID != connect.DrawingID
                                || connect.Product == null || connect.Parent.Product == null)
                    {
                        continue;
                    }
                    // Products are matched by entity ID against the product IDs. The wire is
                    // dropped when either end is missing from the selection.
                    if(selectedEntities.FirstOrDefault(x => x.ID == connect.Product.ID) == null ||
                                    selectedEntities.FirstOrDefault(x => x.ID == connect.Parent.Product.ID) == null)
                    {
                        selectedEntities.Remove(entity);
                        addedMessage = true;
                    }
                }

                if(addedMessage)
                {
                    // Shown once after the loop, however many wires were removed.
                    designer.UI.ShowNotificationBar("Cannot perform this command on wires unless the products on both ends of the wire are also selected.",
                            AppUIController.NotificationType.Warning, AppUIController.StandardNotificationTime, true);
                }
            }
        }

        public override bool EndsInRepeat()
        {
            // Last() throws if steps is an empty list.
            if(this.steps != null && this.steps.Last() is Commands.RepeatStep)
            {
                // A command whose last step is a RepeatStep reports that it repeats, without
                // asking the base.
                return true;
            }

            // For any other last step, or when steps is null, the base class decides.
            return base.EndsInRepeat();
        }

        public void AddDimensionsToPreviewLine(IXRARIX.BaseDesigner.Drawing.Polyline line)
        {
            // Null lines, lines with no vertex array and single-vertex lines return without adding
            // a label.
            if (line == null)
                return;

            if (line.Vertices == null)
                return;

            if (line.Vertices.Length < 2)
                return;

            // One label per segment, so n vertices give at most n−1 labels.
            for (int j = 0; j < line.Vertices.Length - 1; j++)
            {
                // A three-vertex line that returns to its start covers the same segment twice, so
                // only the first length is labelled.
                if (j == 1 && line.Vertices.Length == 3 && line.Vertices[0] == line.Vertices[2])
                {
                    break;
                }

                Vector3 start = line.Vertices[j];
                Vector3 end = line.Vertices[j + 1];

                // Zero-length segments get no label, which also keeps Normalize off a zero vector.
                if (start == end)
                    continue;

                // Label text is the segment length, formatted as architectural units in imperial
                // or metric by the project's setting.
                string dim = StringHelper.ToArchitectural(Vector3.Distance(start, end), imperial: Project.Project.Instance.Units.IsImperial);

                // The label takes a preview ID and uses the manager's product label height for its
                // font size. The wipeout keeps it readable over the preview line.
                IXRARIX.BaseDesigner.Drawing.Text label = new IXRARIX.BaseDesigner.Drawing.Text(this.OGdesigner.PreviewId())
                {
                    Content = dim,
                    Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, this.designer.EntManager.ProductLabelHeight),
                    HorizontalAlignment = IXRARIX.BaseDesigner.Drawing.Text.HAlign.Center,
                    VerticalAlignment = IXRARIX.BaseDesigner.Drawing.Text.VAlign.Center,
                    HasWipeout = true,
                    Color = System.Drawing.Color.Red
                };
                IXRARIX.BaseDesigner.Drawing.Text text = label;
                // GetAngle swaps the points when end lies left of start, so the label never reads
                // upside down.
                text.Orientation = this.GetAngle(end, start);

                Vector3 midDir = end - start;
                // The length is stored before Normalize, because Normalize changes the vector's
                // magnitude.
                double mag = midDir.Magnitude;
                if (midDir.Magnitude > 0)
                {
                    midDir.Normalize();
                    // The label sits at the segment midpoint. Example: (0,0) to (4,0) gives mag 4
                    // and basepoint (2,0).
                    text.Basepoint = start + (midDir * mag / 2.0);

                    //Offset normal direction
                    Vector3 normalDir = new Vector3(-midDir.Y, midDir.X, 0);
                    // This vector is the same segment direction as midDir before normalizing, not
                    // a separate offset.
                    Vector3 centerOffsetDir = end - start;
                    if (centerOffsetDir.Magnitude > 0.0)
                    {
                        // centerOffsetDir lies along the segment and normalDir is perpendicular to
                        // it, so this dot product is about zero and the label stays on the
                        // midpoint.
                        double offDist = Vector3.DotProduct(centerOffsetDir, normalDir);
                        text.Move(offDist * normalDir);
                    }
                }

                // Each segment's label is added to the preview on its own, inside the loop.
                this.OGdesigner.PreviewAdd(text);
            }
        }

        public override void FocusOpenGLStartCheck()
        {
            if (focusOpenGLStart)
            {
                // Designers that are not OpenGL designers are skipped without error.
                OpenGLDesigner openGLDesigner = designer as OpenGLDesigner;
                if (openGLDesigner != null)
                {
                    openGLDesigner.FocusGLControl();
                }
            }
        }

        /// <summary>
        /// Returns degrees in (90, 270] only after the swap. Example: location (1,1), center (0,0)
        /// gives atan2(-1,-1) = -135, plus 180 = 45.
        /// </summary>
        public virtual double GetAngle(Vector3 location, Vector3 center)
        {
            // The swap makes the angle always come from the point with the smaller X.
            if (location.X < center.X)
            {
                return this.GetAngle(center, location);
            }
            Vector3 direction = center - location;
            // Adding 180 turns the direction from location toward center into the angle of
            // location seen from center. Example: location (2,0), center (0,0) gives atan2(0,−2) =
            // 180, plus 180 = 360, the same rotation as 0.
            return Math.Atan2(direction.Y, direction.X) * 180.0 / 3.141592653589793 + 180.0;
        }
    }
}
