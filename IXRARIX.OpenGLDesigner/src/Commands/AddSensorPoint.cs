/*
 * Places sensor points one left-click at a time, with a preview that follows the cursor, and
 * commits them as a single undo item on right-click. The designer constructor restores
 * orientation, lens type and draw-visible choices from static fields that Execute writes back, so
 * each new command starts with the previous run's settings. Mouse moves rebuild or reuse the
 * preview entities and shift them to the picked point. Each completed step adds a SensorPoint, and
 * optionally its visible entities, to the entity manager and scene and records them in created.
 * Cancel removes everything in created, while Execute keeps it and turns it into redo data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;

using System.Windows.Forms;
using System.ComponentModel;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.EntityManager;



namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Add Sensor Point")]
    public class AddSensorPoint : baseOpenGLCommand
    {
        /// <summary>
        /// The first click step; StepCompleted reads its Location, and mouse picks snap against its
        /// ReferencePoints list.
        /// </summary>
        private BasepointStep basepoint;
        private RepeatStep repeat;
        private AttributePoint previewPoint;
        /// <summary>
        /// DrawVisible value the current preview set was built for; a mismatch makes
        /// CreatePreviewEntities rebuild the preview.
        /// </summary>
        private bool previewedSensorEnts;

        /// <summary>
        /// Every entity added since Start, kept so Cancel can remove them all and Execute can hand
        /// them to redo.
        /// </summary>
        private List<Entity> created = new List<Entity>();

        // inputs
        protected double orientation;
        /// <summary>
        /// Shared across instances: Execute stores the last orientation here, and the designer
        /// constructor copies it into the new command.
        /// </summary>
        private static double lastOrientation;
        // new command that adds sensor points
        public AddSensorPoint(OpenGLDesigner designer)
            : base(designer)
        {
            _name = "AddSensorPoint";
            _shortcutKey = "AddSensorPoint";

            StatusBarName = "ADD SENSOR POINT";

            this.orientation = AddSensorPoint.lastOrientation;
            LensType = lastLensType;
            DrawVisible = lastDrawVisible;

            DefineSteps();
        }
        private void DefineSteps()
        {
            basepoint = new BasepointStep(
                this,
                StatusTypes.LeftMouse,
                StatusBarName + " - Left-click to place Sensor Point",
                "GetBasepoint");

            // Repeats the basepoint step after each placement, so every further left-click runs
            // StepCompleted again until a right-click ends the command.
            repeat = new RepeatStep(
                basepoint,
                this,
                StatusTypes.LeftMouse,
                StatusBarName + " - Left-click to place additional Sensor Points or right-click to complete",
                "GetBasepoint",
                1);

            steps = new List<OperationStep>
            {
                basepoint,
                repeat
            };
        }
        /// <summary>
        /// Leaves steps and the remembered settings unset; only the designer constructor prepares
        /// the command for Start.
        /// </summary>
        public AddSensorPoint()
            : base()
        {
        }


        #region Input Properties

        [Browsable(true)]
        [DisplayName("Orientation")]
        [Description("Orientation of sensor point")]
        [Category("SavedIxnotia")]
        public double Orientation
        {
            get { return orientation; }
            set
            {
                // The C# remainder keeps the sign, so negative values are shifted into the range 0
                // to under 360: -90 % 360 is -90, and adding 360 gives 270, while 450 becomes 90.
                orientation = value % 360;
                if (orientation < 0)
                    orientation += 360;
            }
        }

        [Browsable(true)]
        [DisplayName("Lens Type")]
        [Description("Lens Type of Sensor")]
        [Category("SavedIxnotia")]
        public string LensType { get; set; }
        private static string lastLensType = "9 Lens";

        [Browsable(true)]
        [DisplayName("Draw Sensor Entities")]
        [Description("Will add visible entities along with each point added")]
        [Category("SavedIxnotia")]
        public bool DrawVisible { get; set; }
        private static bool lastDrawVisible = true;

        #endregion


        public override void Start()
        {
            RaiseCommandStatusChanged(StatusTypes.Mouse, StatusBarName + " - Command Started");
            ((Control)OGdesigner).Focus();

            // Shows Orientation, Lens Type and Draw Sensor Entities in the property panel so they
            // can be changed while placing.
            designer.PropertyPanel.SetCommandProperties(this);

            currentStep = this.basepoint;
            this.currentStep.Begin();
        }


        public override bool HandleKeyDown(KeyEventArgs e)
        {
            // Backspace is swallowed here, so the base handler never acts on it during this
            // command.
            if (e.KeyCode == Keys.Back)
            {
                return true;
            }
            return base.HandleKeyDown(e);
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // Right-click finishes the command through Execute; left-clicks and other buttons go
            // to the base handler.
            if (e.Button == MouseButtons.Right)
            {
                return Execute();
            }
            else
            {
                return base.HandleMouseUp(e);
            }
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStartFrame();
            // Removes the previous frame's preview copies by ID before the same or rebuilt
            // entities are added again at the new position.
            if (previewEntities != null)
            {
                foreach (Entity ent in previewEntities)
                {
                    OGdesigner.PreviewDelete(ent.ID);
                }
            }
            // Picks the cursor point, snapping to the basepoint step's reference points, which
            // include every sensor already placed in this run.
            OpenGLDesigner.PickPointData data = OGdesigner.PickGetPointData(e.X, e.Y, basepoint.ReferencePoints, null, new List<Vector3>());
            PickPointDisplay(data);
            CreatePreviewEntities();

            // Preview entities are reused between moves, so the shift is from where the preview
            // point currently sits to the picked point: a preview at (2,3,0) and a pick at (5,3,0)
            // move all of them by (3,0,0).
            Vector3 disp = data.Point - previewPoint.Basepoint;
            foreach (Entity ent in previewEntities)
            {
                ent.Move(disp);
            }

            OGdesigner.PreviewAdd(previewEntities);
            OGdesigner.Draw();

            return true;
        }


        public override void CreatePreviewEntities()
        {
            // Rebuilds only on the first call or when DrawVisible was toggled since the last
            // build; otherwise the existing entities are kept and the caller just moves them.
            if (previewPoint == null || DrawVisible != previewedSensorEnts)
            {
                previewedSensorEnts = DrawVisible;
                List<Entity> entList = new List<Entity>();
                // The preview point is created at the origin and serves as the position reference
                // for the displacement in HandleMouseMove.
                previewPoint = new AttributePoint(OGdesigner.PreviewId(), new Vector3());
                previewPoint.Color = this.previewColor;
                entList.Add(previewPoint);

                if (DrawVisible)
                {
                    // A ring of vertices on an arc whose radius is 0.25 feet converted to project
                    // units, centred on the origin like the preview point.
                    Vector3[] pts = new Arc(OGdesigner.PreviewId(), new Vector3(), Project.Project.Instance.Units.ConvertFeetTo(0.25), 0, 360).GetVertices(8);
                    Polyline dome = new Polyline(OGdesigner.PreviewId(), pts, true);
                    dome.Color = this.previewColor;
                    entList.Add(dome);
                    // Joins each vertex to the one half the array away; with 8 vertices this draws
                    // 0-4, 1-5, 2-6 and 3-7, four diameters across the ring.
                    for (int i = 0; i < pts.Length / 2; i++)
                    {
                        dome = new Polyline(OGdesigner.PreviewId(), new Vector3[] { pts[i], pts[i + pts.Length / 2] });
                        dome.Color = this.previewColor;
                        entList.Add(dome);
                    }
                }
                previewEntities = entList.ToArray();
            }
        }

        protected override void StepCompleted()
        {
            List<Entity> createdEntities = new List<Entity>();
            // The sensor point is placed at Z 255, while the optional visible entities sit at Z 0,
            // both at the clicked X and Y.
            SensorPoint pt = designer.EntManager.AddSensorPoint(new Vector3(basepoint.Location.X, basepoint.Location.Y, 255), this.LensType, this.Orientation);
            // Each entity goes into both lists: created spans the whole command for undo and
            // cancel, and createdEntities holds only this click's entities for the scene add.
            created.Add(pt);
            createdEntities.Add(pt);

            if (DrawVisible)
            {
                Entity[] ents = designer.EntManager.AddSensorEnts(new Vector3(basepoint.Location.X, basepoint.Location.Y, 0));
                created.AddRange(ents);
                createdEntities.AddRange(ents);
            }
            OGdesigner.SceneAdd(createdEntities);

            OGdesigner.Draw();
            basepoint.ReferencePoints.Add(basepoint.Location); // rosnap to last point added

        }

        public override void Cancel()
        {
            // Removes every entity placed in this run from both the entity manager and the scene,
            // then resets the preview state so a later Start rebuilds it.
            designer.EntManager.RemoveEntities(created);
            OGdesigner.SceneRemove(created);
            created = new List<Entity>();
            this.previewPoint = null;
            this.previewedSensorEnts = false;
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();
            base.Cancel();
        }

        public override bool Execute()
        {
            // No undo item is recorded when nothing was placed; otherwise undo holds no prior
            // state and redo holds the created list.
            if (created.Count > 0)
            {
                undoRedo.CreateUndo(null);
                undoRedo.CreateRedo(created);
                CreateUndoItem(null);
            }
            // The count is taken before the list is replaced so the status message can report it.
            int total = created.Count;
            created = new List<Entity>();
            this.previewPoint = null;
            this.previewedSensorEnts = false;
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();

            // Remembered for the next AddSensorPoint built by the designer constructor.
            AddSensorPoint.lastOrientation = this.Orientation;
            lastLensType = this.LensType; ;
            lastDrawVisible = this.DrawVisible;
            RaiseCommandStatusChanged(StatusTypes.Normal, "Added " + total + " sensor points");
            return true;
        }
    }
}
