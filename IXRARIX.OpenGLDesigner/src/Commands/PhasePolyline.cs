/*
 * Draws a closed phase outline from clicked vertices, previewing the closed shape while the cursor
 * moves, and on completion creates a closed polyline plus a name label on a phase system layer.
 * Start decides which phase the outline belongs to: the phase named in
 * PhaseRectangle.lastPhaseName when PhaseRectangle.triggeredFromRightClick is set, otherwise a
 * fresh name from the phase manager. Execute either registers a new phase with the outline and
 * label or adds them as a further outline of the chosen phase. It then writes the phase name back
 * to PhaseRectangle.lastPhaseName for a later right-click start.
 */
using System.Collections.Generic;
using System.Drawing;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    using PickPointData = IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData;
    using PickPointType = IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointType;

    /// <summary>
    /// Phase polyline command class
    /// </summary>
    [System.ComponentModel.DisplayName("Phase")]
    public class PhasePolyline : Line
    {
        #region Data Members
        /// <summary>
        /// Phase Name
        /// </summary>
        private string _phaseName;

        /// <summary>
        /// Set by DetermineLayer only when it had to create the phase layer; Execute then refreshes
        /// the layers panel so the new layer is listed.
        /// </summary>
        private bool AddedLayer;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor of the Phase Polyline Class
        /// </summary>
        /// <param name="designer">OpenGLDesigner Object</param>
        public PhasePolyline(OpenGLDesigner designer)
            : base(designer)
        {
            _id = (int)EditorCommands.EDITORCOMMAND_PHASE;
            _name = "PhasePolyline";
            _shortcutKey = "zl";
            StatusBarName = "PHASE POLYGON";

            // Defaults used until a phase is chosen; Start and the PhaseID setter replace them
            // with the chosen phase's own color and style.
            LineStyle = new LineStyle((int)LineStyle.openGLStyles.DASHED, LineStyle.openGLStyles.SOLID);
            LineColor = Phase.DefaultColor;

            basepoint.hint = string.Format("{0} - Left-click first vertex", StatusBarName);
            repeat.hint = string.Format("{0} - Left-click next vertex or right-click to complete", StatusBarName);
        }
        #endregion

        #region Interface Methods
        /// <summary>
        /// Selected Phase ID
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Phase")]
        [System.ComponentModel.Category("Phase")]
        [System.ComponentModel.Editor("combo", "Phases")]
        public int PhaseID
        {
            // Returns 0 while no phase is bound, which is the case in which Execute creates a new
            // phase.
            get
            {
                if (referencedPhase != null)
                {
                    return referencedPhase.ID;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // The lookup either binds this command to an existing phase, copying its name,
                // existing state, color and style and refreshing the property panel, or leaves
                // referencedPhase null and gives the outline the name returned by NextPhaseName.
                referencedPhase = Project.Project.Instance.PhaseManager.GetPhase(value);
                if (referencedPhase != null)
                {
                    _phaseName = referencedPhase.Name;
                    Existing = referencedPhase.Existing;
                    LineColor = referencedPhase.Color;
                    LineStyle = referencedPhase.Style;
                    OGdesigner.PropertyPanel.UpdateProperties(IXRARIX.BaseDesigner.PropertyPanel.BaseProperty.PropertyTypes.PHASEPOLYLINE);
                }
                else
                {
                    PhaseName = Project.Project.Instance.PhaseManager.NextPhaseName();
                }

            }
        }
        /// <summary>
        /// Selected Phase
        /// </summary>
        private Phase referencedPhase { get; set; }
        /// <summary>
        /// gets/sets the phase name
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Name")]
        [System.ComponentModel.Category("Phase")]
        public string PhaseName
        {
            // A bound phase's own name wins, so a rename made on the phase shows here; _phaseName
            // only serves while no phase is bound.
            get
            {
                if (referencedPhase != null)
                {
                    return referencedPhase.Name;
                }
                return _phaseName;
            }
            set
            {
                // Null or empty names are ignored and the previous name stays; with a phase bound,
                // the new name is written through to that phase as well.
                if (!string.IsNullOrEmpty(value))
                {
                    if (referencedPhase != null)
                    {
                        referencedPhase.Name = value;
                    }
                    _phaseName = value;
                }
            }
        }
        /// <summary>
        /// Phase existing state
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Existing")]
        [System.ComponentModel.Category("Phase")]
        public bool Existing { get; set; }
        #endregion

        #region CommandObject Methods
        /// <summary>
        /// Handles the Mouse Movement After Start of the Polyline Over a Floor Plane
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        /// <returns>Success</returns>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // The preview is rebuilt on every move: start a fresh preview, snap the cursor through
            // the pick-point data, draw the cursor marker, then add the candidate polygon and
            // redraw.
            OGdesigner.PreviewStart();

            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);

            PickPointDisplay(currentPickPoint);

            OGdesigner.PickPointAdd(pickPointDatas);

            DrawCursorPickPoint(currentPickPoint, e);

            if (Points.Count > 0)
            {
                // Works on a copy so the clicked Points stay unchanged. The candidate is the
                // clicked vertices, the cursor point and the first vertex again, with a duplicate
                // dropped at each join: with Points [A, B] and the cursor at C it becomes [A, B,
                // C, A]; with the cursor exactly on B it becomes [A, B, A].
                List<Vector3> ps = new List<Vector3>(Points);
                if (ps[ps.Count - 1] == currentPickPoint.Point)
                {
                    ps.RemoveAt(ps.Count - 1);
                }

                ps.Add(currentPickPoint.Point);

                if (ps[ps.Count - 1] == Points[0])
                {
                    ps.RemoveAt(ps.Count - 1);
                }

                ps.Add(Points[0]);

                Polyline previewLine = new Polyline(OGdesigner.PreviewId(), ps.ToArray())
                {
                    Color = previewColor,
                    Style = LineStyle
                };

                // Closed only once the list holds more than two entries, so a single clicked
                // vertex with the cursor on it previews as one point.
                if (ps.Count > 2)
                {
                    previewLine.Closed = true;
                }
                OGdesigner.PreviewAdd(previewLine);
            }

            OGdesigner.Draw();

            return true;
        }
        #endregion

        #region ICommand Methods
        /// <summary>
        /// Starts a Phase Polyline Operation
        /// </summary>
        public override void Start()
        {

            // The PhaseID setter runs first, then referencedPhase and Existing are reset
            // explicitly so no phase bound in an earlier run stays bound.
            PhaseID = -1;
            referencedPhase = null;
            Existing = false;

            // A previous phase is reused only for a start triggered by right-click and only when a
            // phase with that exact name still exists; the flag is cleared next, so the following
            // ordinary start creates a new phase again.
            if (PhaseRectangle.triggeredFromRightClick && !string.IsNullOrEmpty(PhaseRectangle.lastPhaseName))
            {
                referencedPhase = Project.Project.Instance.PhaseManager.GetAllPhases().FirstOrDefault(x => x.Name == PhaseRectangle.lastPhaseName);
            }

            PhaseRectangle.triggeredFromRightClick = false;

            if (referencedPhase == null)
            {
                PhaseName = Project.Project.Instance.PhaseManager.NextPhaseName();
            }
            else
            {
                PhaseName = referencedPhase.Name;
                LineColor = referencedPhase.Color;
                LineStyle = referencedPhase.Style;
                // Assigning the ID runs the setter again, which re-reads the phase and refreshes
                // the property panel.
                PhaseID = referencedPhase.ID;
                Existing = referencedPhase.Existing;
            }

            base.Start();


        }
        /// <summary>
        /// Executes the Polyline Operation
        /// </summary>
        /// <returns>True: Execution is Successful</returns>
        public override bool Execute()
        {
            OGdesigner.PreviewEnd();

            // With fewer than three points nothing is created and no undo is recorded; the method
            // still raises a SUCCESS status and returns true.
            if (Points.Count > 2)
            {
                undoRedo.CreateUndo();

                // Ensures exactly one closing vertex: [A, B, C, A] and [A, B, C] both end as [A,
                // B, C, A].
                if (Points[0] == Points[Points.Count - 1])
                {
                    Points.RemoveAt(Points.Count - 1);
                }

                Points.Add(Points[0]); //need to add first and last point to show it as a polygon

                Layer layer = DetermineLayer();

                Polyline polyline = designer.EntManager.CreateLine(Points.ToArray());

                polyline.Closed = true;
                polyline.Color = LineColor;
                polyline.Style = LineStyle;
                polyline.Layer = layer.ID;

                // The label shows the current phase name in the outline color, offset by 0.5 in X
                // and Y from a corner of the polyline; it goes on the first child of the phase
                // layer when that layer has children.
                Text text = designer.EntManager.CreateText(polyline.FindCorner(false, true) + new Vector3(0.5, 0.5, 0), PhaseName, LineColor, designer.EntManager.ProductLabelHeight, Text.HAlign.Left, Text.VAlign.Bottom);
                if (layer.HasChildren)
                {
                    text.Layer = layer.GetChildren.First().ID;
                }
                else
                {
                    text.Layer = layer.ID;
                }

                // With no bound phase a new phase is created from this outline and label and given
                // the command's color, style and existing state; otherwise both are added as
                // another outline of the bound phase.
                if (referencedPhase == null)
                {
                    Phase newPhase = Project.Project.Instance.PhaseManager.AddPhase(PhaseName, designer.DesignerID, text, polyline);
                    newPhase.Color = LineColor;
                    newPhase.Style = LineStyle;
                    newPhase.Existing = Existing;
                    PhaseRectangle.lastPhaseName = newPhase.Name;
                }
                else
                {
                    Project.Project.Instance.PhaseManager.AddOutline(referencedPhase.ID, designer.DesignerID, text, polyline);
                    PhaseRectangle.lastPhaseName = referencedPhase.Name;
                }

                selectedEntities.Clear();
                selectedEntities.Add(polyline);
                selectedEntities.Add(text);

                // Both branches add the new entities to the scene; only a newly created phase
                // layer also needs the layers panel refreshed first.
                if (AddedLayer)
                {
                    OGdesigner.LayersPanel.UpdateLayers(designer.EntManager.Layers);
                    OGdesigner.SceneAdd(selectedEntities, true);
                }
                else
                {
                    OGdesigner.SceneAdd(selectedEntities, true);
                }

                // Undo was captured before the entities were created, redo is captured here with
                // the new polyline and label, and CreateUndoItem comes after both.
                undoRedo.CreateRedo(selectedEntities);

                CreateUndoItem();

                RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("{0} - Phase outline created", StatusBarName));
                designer.UI.RaiseDesignerPropsChanged(designer);
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("{0} - Not enough points to draw closed Polygon", StatusBarName));
            }

            OGdesigner.Draw();
            return true;
        }
        #endregion


        /// <summary>
        /// determines the layer for this object. it will try and get the system layer 
        /// called "Phase So links can be made properly, otherwise it defaults to
        /// creating a new system layer called Phases
        /// </summary>
        /// <returns>Layer for this object</returns>
        private Layer DetermineLayer()
        {
            // Takes the first system layer whose name contains "Phase" (case-sensitive match), so
            // any such system layer is reused; only when none exists is a new phase layer added.
            Layer layer = designer.EntManager.Layers.GetAllLayers().Where(x => x.IsSystemLayer && x.Name.Contains("Phase")).FirstOrDefault();

            if (layer != null)
            {
                return layer;
            }
            AddedLayer = true;

            //didn't find one of the acceptable layers so make a new one with the line
            return designer.EntManager.Layers.AddPhaseLayer(true);
        }

    }


}
