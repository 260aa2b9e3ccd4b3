/*
 * Two interactive drawing commands for an OpenGL designer: one shifts a named attribute label on
 * selected product inserts by a picked displacement, and the other draws a regular polygon from a
 * center point and a radius point. Each command builds an ordered list of steps in DefineSteps and
 * runs them one at a time through currentStep. Mouse handlers redraw a preview between
 * PreviewStart and Draw. Execute commits the change inside undo and redo snapshots and ends
 * preview mode.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Selection runs first, then an optional repeat selection, then a basepoint and a destination.
    /// Only the attributes named by IxnotiaName and AlternateIxnotiaName get a new Basepoint; the
    /// insert itself is not moved.
    /// </summary>
    [DisplayName("Move Block Label")]
    public class MoveBlockLabel : baseOpenGLCommand
    {
        /// <summary>
        /// Attribute key to move; Start replaces it with OptionalParameter when that is non-empty.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Attribute")]
        [Category("SavedIxnotia")]
        public string IxnotiaName { get; set; } = "Label";

        SelectionStep select;
        RepeatStep repeat;
        BasepointStep basepoint;
        BasepointStep destinationpoint;

        /// <summary>
        /// Where the preview labels were last placed, so each mouse move adds only the increment.
        /// Example: basepoint (0,0), then mouse at (2,0) and (5,0): the first move adds (2,0) and
        /// the second adds (3,0), for (5,0) in total.
        /// </summary>
        Vector3 lastLocation;

        protected System.Collections.Generic.List<OpenGLDesigner.PickPointData> pickPointDatas = new System.Collections.Generic.List<OpenGLDesigner.PickPointData>();

        public MoveBlockLabel(OpenGLDesigner designer) : base(designer)
        {
            _id = 5;
            _name = "MoveBlockLabel";
            _shortcutKey = "mb";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "MOVE BLOCK LABEL";
            showEndButton = true;
            DefineSteps();
        }

        /// <summary>
        /// True only once the basepoint step has completed; it switches HandleMouseMove into
        /// preview mode.
        /// </summary>
        bool basepointPicked
        {
            get { return basepoint != null && basepoint.Complete; }
        }

        /// <summary>
        /// Rebuilt from selectedEntities on every access, dropping any entity that is not a
        /// ProductInsert.
        /// </summary>
        public System.Collections.Generic.List<ProductInsert> products
        {
            get
            {
                return selectedEntities.OfType<ProductInsert>().ToList();
            }
        }
        /// <summary>
        /// Second attribute moved together with IxnotiaName; it is set only by Start, to
        /// "SwitchZone", when the main name is "Switch".
        /// </summary>
        string AlternateIxnotiaName { get; set; }

        [Browsable(false)]
        [DisplayName("Distance")]
        [Description("Distance to Move")]
        public Vector3 Distance
        {
            // Destination minus basepoint with Z zeroed, so labels move only in the XY plane.
            // Example: base (1,2,3) and destination (4,6,9) give (3,4,0).
            get { 
                var dist = destinationpoint.Location - basepoint.Location;
                dist.Z = 0;
                return dist;
            }
        }

        /// <summary>
        /// The list order matters: Start and HandleMouseUp jump to the basepoint step by its index
        /// 2.
        /// </summary>
        private void DefineSteps()
        {
            select = new SelectionStep(this, BaseCommand.StatusTypes.FirstPrompt, string.Format("{0} - Left-click to select Products to adjust", StatusBarName), "Select");
            select.CmdFilter = new EntityManager.SelectionFilter[1];
            // The hint is formatted with selectionCount as it is now; StepCompleted rebuilds it so
            // the count stays current.
            repeat = new RepeatStep(select, this, BaseCommand.StatusTypes.Prompt, string.Format("{1} - {0} object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object", selectionCount, StatusBarName), "GetBasepoint");
            basepoint = new BasepointStep(this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Left-click basepoint for move", StatusBarName), "GetBasepoint");
            destinationpoint = new BasepointStep(this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Left-click destination point for move", StatusBarName), "GetBasepoint");

            steps = new System.Collections.Generic.List<OperationStep>()
            {
                select,
                repeat,
                basepoint,
                destinationpoint
            };
        }

        /// <summary>
        /// Before the basepoint is picked, it refreshes the hints with the current count.
        /// Afterwards, it makes the basepoint a reference point for snapping the destination and
        /// seeds lastLocation. In both cases it resets the highlight to the product inserts alone.
        /// </summary>
        protected override void StepCompleted()
        {

            if (!basepoint.Complete)
            {
                basepoint.hint = string.Format("{0} - Left-click basepoint", StatusBarName);
                repeat.hint = string.Format("{1} - {0} object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object", selectionCount, StatusBarName);
            }
            else
            {
                destinationpoint.ReferencePoints.Add(basepoint.Location);                
                lastLocation = basepoint.Location;
            }
            // Clearing and then re-adding leaves only ProductInserts highlighted and removes any
            // preview left over from the last step.
            OGdesigner.SelectedClear();
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedAdd(products.ToArray());
            OGdesigner.Draw();

        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStart();

            if (basepointPicked)
            {
                // Preview entities are created on the first move after the basepoint. lastLocation
                // restarts at the basepoint, so the first delta is measured from it.
                if (previewEntities == null)
                {
                    CreatePreviewEntities();
                    lastLocation = basepoint.Location;
                }
                              
                // The cursor is snapped against the destination step's reference points, which
                // include the basepoint.
                var pickPointData = OGdesigner.PickGetPointData(e.X, e.Y, destinationpoint.ReferencePoints);
                PickPointDisplay(pickPointData);
                OGdesigner.PickPointAdd(pickPointDatas);
                DrawCursorPickPoint(pickPointData, e);

                Vector3 point = pickPointData.Point;
                foreach (var pi in previewEntities.OfType<ProductInsert>())
                {
                    if (pi.Attributes.ContainsKey(IxnotiaName))
                    {
                       
                        // Only the preview entities are shifted here; the selected products change
                        // only in Execute.
                        pi.Attributes[IxnotiaName].Basepoint += (point - lastLocation);
                    }

                    if (!string.IsNullOrEmpty(AlternateIxnotiaName) && pi.Attributes.ContainsKey(AlternateIxnotiaName))
                    {
                        pi.Attributes[AlternateIxnotiaName].Basepoint += (point - lastLocation);
                    }
                }
                // Storing the applied point means the next move adds only the new difference.
                lastLocation = point;

                OGdesigner.PreviewAdd(previewEntities);
                OGdesigner.Draw();
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Prompt, string.Format("{1} - Left-click destination point for move - Displacement: {0}", (point - basepoint.Location), StatusBarName));

                return true;
            }

            return base.HandleMouseMove(e);
        }

        /// <summary>
        /// A right-click during selection either finishes at once when nothing is selected or skips
        /// the repeat step and goes straight to the basepoint. A right-click in any later step
        /// executes the command. Other buttons go to the base handler.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (currentStep == select && e.Button == MouseButtons.Right)
            {
                if (selectionCount == 0)
                {
                    return Execute();
                }
                // Index 2 is the basepoint step in the list built by DefineSteps.
                stepID = 2;
                currentStep = steps[stepID];
                StepCompleted();
                currentStep.Begin();
            }
            else if (e.Button == MouseButtons.Right)
            {
                return Execute();
            }
            else
            {
                return base.HandleMouseUp(e);
            }
            return false;
        }



        public override void Start()
        {
            if (!string.IsNullOrEmpty(OptionalParameter))
            {
                IxnotiaName = OptionalParameter;
                // "Switch" labels have a companion "SwitchZone" attribute that must move with
                // them.
                if (IxnotiaName == "Switch")
                    AlternateIxnotiaName = "SwitchZone";
            }


            // With a preselection, the command starts directly at the basepoint step; otherwise it
            // starts with selection.
            if (products == null || products.Count == 0)
            {
                stepID = 0;
            }
            else
            {
                stepID = 2;
                basepoint.hint = string.Format("{2} - Left-click to move {1} {0}(s)", IxnotiaName, selectionCount, StatusBarName);
            }

            // ToLower needs a non-null IxnotiaName; the property defaults to "Label".
            select.hint = string.Format("{0} - Left-click to select products to adjust {1}", StatusBarName, IxnotiaName.ToLower());

            currentStep = steps[stepID];
            currentStep.Begin();
        }

        public override void Cancel()
        {
            base.Cancel();
        }

        /// <summary>
        /// Entities change only when something is selected and both points are picked; otherwise it
        /// just ends preview and redraws.
        /// </summary>
        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            if (selectedEntities != null && selectionCount > 0 && basepoint.Complete && destinationpoint.Complete)
            {
                // The undo snapshot is taken before any attribute changes and the redo snapshot
                // after, so the pair records the move.
                undoRedo.CreateUndo(selectedEntities);

                var productList = products;
                // Products leave the scene while their attributes change and are added back
                // afterwards, so the scene takes up the new label positions.
                OGdesigner.SceneRemove(productList.ToArray());
                foreach (var pi in productList)
                {
                    // The main attribute moves only when it is Visible, while the alternate one
                    // moves regardless; UserMoved marks both as placed by hand.
                    if (pi.Attributes.ContainsKey(IxnotiaName) && pi.Attributes[IxnotiaName].Visible)
                    {

                        pi.Attributes[IxnotiaName].Basepoint += Distance;
                        pi.Attributes[IxnotiaName].UserMoved = true;
                    }

                    if (!string.IsNullOrEmpty(AlternateIxnotiaName) && pi.Attributes.ContainsKey(AlternateIxnotiaName))
                    {
                        pi.Attributes[AlternateIxnotiaName].Basepoint += Distance;
                        pi.Attributes[AlternateIxnotiaName].UserMoved = true;
                    }
                }
                undoRedo.CreateRedo(productList.ToArray());
                CreateUndoItem();

                OGdesigner.SceneAdd(productList.ToArray());
            }


            OGdesigner.Draw();
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.FinalPrompt, string.Format("{3} - Moved {0} {2} {1}", selectionCount, Distance, IxnotiaName, StatusBarName));
            return true;
        }

    }

    /// <summary>
    /// The user clicks a center and then a point that sets the radius; StepCompleted runs Execute
    /// as soon as both are complete. The side count starts at 8 and can be changed with digit keys
    /// while drawing.
    /// </summary>
    [DisplayName("Polygon")]
    class nGon : baseOpenGLCommand
    {
        protected BasepointStep center;
        protected BasepointStep radius;
        protected OpenGLDesigner.PickPointData currentPickPoint;
        private int numberSides;
        protected System.Collections.Generic.List<OpenGLDesigner.PickPointData> pickPointDatas = new System.Collections.Generic.List<OpenGLDesigner.PickPointData>();

        public nGon(OpenGLDesigner designer) : base(designer)
        {
            _id = 16;
            _name = "nGon";
            _shortcutKey = "ng";

            StatusBarName = "NGON";
            DefineSteps();

            NumberSides = 8;

            LineColor = Color.Black;
            LineStyle = default(LineStyle);
        }

        [Browsable(true)]
        [DisplayName("Sides")]
        [Description("Number of sides")]
        public int NumberSides
        {
            get { return numberSides; }
            // Values of 2 or less are ignored and the previous count is kept, so a polygon always
            // has at least three sides.
            set
            {
                if (value > 2)
                {
                    numberSides = value;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Color")]
        [Description("Color of line")]
        public Color LineColor { get; set; }

        [Browsable(true)]
        [DisplayName("Style")]
        [Description("Thickness and pattern")]
        public LineStyle LineStyle { get; set; }

        private void DefineSteps()
        {
            center = new BasepointStep(this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Left-click center point", StatusBarName), "GetBasepoint");
            radius = new BasepointStep(this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Left-click to select radius", StatusBarName), "GetBasepoint");

            steps = new System.Collections.Generic.List<OperationStep>()
            {
                center,
                radius
            };

        }

        protected override void StepCompleted()
        {
            if (center.Complete && radius.Complete)
            {
                Execute();
            }
        }

        /// <summary>
        /// A right-click cancels if either point is missing and otherwise executes. A left-click
        /// records the snapped point, then passes the click to the current step.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (!(center.Complete && radius.Complete))
                {
                    Cancel();
                    return true;
                }
                return Execute();
            }

            // Normally HandleMouseMove has already set this; it is computed here only when no move
            // came before the click.
            if (currentPickPoint == null)
            {
                currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
            }
            // Each clicked point is kept and becomes a snap reference for later moves.
            pickPointDatas.Add(currentPickPoint);

            return currentStep.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStart();
            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
            PickPointDisplay(currentPickPoint);
            OGdesigner.PickPointAdd(pickPointDatas);
            DrawCursorPickPoint(currentPickPoint, e);


            // Until the radius is clicked, the live cursor point serves as the radius point for
            // the preview.
            if (center.Complete)
            {
                Vector3[] points = GeneratePoints(center.Location, currentPickPoint.Point);
                var pline = new Polyline(OGdesigner.PreviewId(), points);
                pline.Color = previewColor;
                OGdesigner.PreviewAdd(pline);
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Prompt, string.Format("{1} - Left-click to select radius: {0}", Vector3.Distance(center.Location, currentPickPoint.Point), StatusBarName));
            }
            OGdesigner.Draw();
            return true;
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            // Only the top-row digit keys 3 to 9 are matched; the event still goes on to the base
            // handler.
            if (e.KeyCode == Keys.D3)
            {
                NumberSides = 3;
            }
            else if (e.KeyCode == Keys.D4)
            {
                NumberSides = 4;
            }
            else if (e.KeyCode == Keys.D5)
            {
                NumberSides = 5;
            }
            else if (e.KeyCode == Keys.D6)
            {
                NumberSides = 6;
            }
            else if (e.KeyCode == Keys.D7)
            {
                NumberSides = 7;
            }
            else if (e.KeyCode == Keys.D8)
            {
                NumberSides = 8;
            }
            else if (e.KeyCode == Keys.D9)
            {
                NumberSides = 9;
            }

            return base.HandleKeyDown(e);
        }

        /// <summary>
        /// Returns NumberSides + 1 points, the last repeating the first so the polyline closes. The
        /// vertices lie on a circle through the radius point, with Z set to 0. Example: n=4, center
        /// (0,0), radius point (2,0): rad 2, step π/2, axis 0. The first vertex is at π/2, giving
        /// (0,2), (-2,0), (0,-2), (2,0), (0,2).
        /// </summary>
        private Vector3[] GeneratePoints(Vector3 center, Vector3 radius)
        {

            Vector3[] pts = new Vector3[NumberSides + 1];
            double rad = Vector3.Distance(radius, center);
            double angle = ((360.0 / NumberSides) * Math.PI / 180);
            var dir = radius - center;
            double axis = Math.Atan2(dir.Y, dir.X);
            // Snap step for the rotation, one sixth of the angle between neighbouring vertices.
            double quadrant = 2 * Math.PI / (6 * NumberSides);
            // The int cast truncates toward zero, so the polygon turns only in whole snap steps,
            // and negative angles round up toward zero.
            axis = ((int)(axis / quadrant)) * quadrant;



            for (int i = 0; i < pts.Length; i++)
            {
                // Adding π/2 puts the first vertex a quarter turn from the snapped direction.
                var x = (Math.Cos(((i * angle) + (Math.PI / 2)) + axis) * rad) + center.X;
                var y = (Math.Sin(((i * angle) + (Math.PI / 2)) + axis) * rad) + center.Y;

                pts[i] = new Vector3(x, y, 0);
            }

            return pts;
        }

        public override void Start()
        {
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.FirstPrompt, string.Format("{0} - Command Started", StatusBarName));

            currentStep = center;
            currentStep.Begin();
        }

        public override void Cancel()
        {
            OGdesigner.PreviewEnd();
            base.Cancel();
        }

        /// <summary>
        /// The undo snapshot is taken before the polyline is added. The new polyline is then added
        /// with the chosen color and style and becomes the only selected entity, and that selection
        /// is the redo snapshot.
        /// </summary>
        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            undoRedo.CreateUndo();
            Polyline pline = designer.EntManager.CreateLine(GeneratePoints(center.Location, radius.Location), LineColor, LineStyle);

            OGdesigner.SceneAdd(new Entity[] { pline });
            selectedEntities.Clear();
            selectedEntities.Add(pline);
            OGdesigner.Draw();
            undoRedo.CreateRedo(selectedEntities);
            CreateUndoItem();

            RaiseCommandStatusChanged(BaseCommand.StatusTypes.FinalPrompt, string.Format("{1} - N-Gon with {0} vertices created", NumberSides, StatusBarName));
            return true;
        }


    }

}
