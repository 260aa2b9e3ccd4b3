/*
 * Three drawing commands for the OpenGL designer that turn mouse picks into closed outlines and
 * add them to the scene. HatchRectangular and RevCloudRectangular take two opposite corners, pt1
 * and pt2, from their Rectangle2pt base and build a five-point closed loop from them. One loop
 * becomes a hatch, the other a revision cloud, which goes on the current revision layer when one
 * exists. RevCloud collects any number of vertices through a basepoint step followed by a repeat
 * step: left mouse-up records a pick, right-click executes, and Backspace steps back one vertex.
 * In each command a mouse move clears and rebuilds the preview, and Execute ends the preview,
 * takes an undo snapshot before creating the entity and a redo snapshot after it, then redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;

using System.Drawing;
using System.ComponentModel;
using IXRARIX.Project;


namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Rectangular hatch command: two corner picks become a closed rectangle filled as a hatch in
    /// red with a solid style of width 3.
    /// </summary>
    [System.ComponentModel.DisplayName("Hatch Rectangular")]
    public class HatchRectangular : Rectangle2pt
    {
        public HatchRectangular(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 311;
            _name = "HatchRectangular";
            _shortcutKey = "rcr";
            aLineStyle = new LineStyle(3, LineStyle.openGLStyles.SOLID);
            aColor = Color.Red;
            StatusBarName = "OUT OF SCOPE RECTANGULAR";
            DefineSteps();
        }
        #region OPEN GL Properties 
        // Fill Style 
        [Browsable(false),DisplayName("Fill Style")]
        public FillStyle aFillStyle { get; set; }
        #endregion
        public override void Start()
        {
            // The property panel is pointed at this command before the base start runs, so the
            // command's browsable properties are shown while its steps run.
            designer.PropertyPanel.SetCommandProperties(this);
            base.Start();
        }

        public override bool Execute()
        {
            // The preview is removed first so the temporary shape does not stay on screen next to
            // the real entity, whether the command finishes or is canceled.
            OGdesigner.PreviewEnd();

            // Both corners must be complete; otherwise nothing is created and only a cancel
            // message is raised.
            if (pt1.Complete && pt2.Complete)
            {
                // The undo snapshot is taken before the hatch exists, and the redo snapshot after
                // it is added and selected, so undo and redo toggle exactly this entity.
                undoRedo.CreateUndo();
                List<Vector3> points = new List<Vector3>();
                // Corners are walked in order and closed back on pt1, e.g. pt1 (0,0) and pt2 (4,3)
                // give (0,0), (0,3), (4,3), (4,0), (0,0).
                points.Add(pt1.Location);
                points.Add(new Vector3(pt1.Location.X, pt2.Location.Y));
                points.Add(pt2.Location);
                points.Add(new Vector3(pt2.Location.X, pt1.Location.Y));
                points.Add(pt1.Location);
                BaseDesigner.Drawing.Hatch hatch = designer.EntManager.CreateHatch(points, aColor, aLineStyle);
                OGdesigner.SceneAdd(new Entity[] { hatch }, true);
                OGdesigner.Draw();
                selectedEntities.Add(hatch);
                undoRedo.CreateRedo(selectedEntities);
                this.CreateUndoItem();
                RaiseCommandStatusChanged(StatusTypes.Running, string.Format("{0} - Command Finished", StatusBarName));
                designer.UI.RaiseDesignerPropsChanged(this.designer);
            }
            else
            {

                RaiseCommandStatusChanged(StatusTypes.Running, string.Format("{0} - Command Canceled", StatusBarName));
            }
            OGdesigner.Draw();
            return true;
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // Each move starts a fresh preview, so only the rectangle for the current cursor
            // position is shown.
            OGdesigner.PreviewStart();
            OGdesigner.PreviewStart();
            // Screen coordinates are resolved into a pick point, and that pick point's Point is
            // used as the moving opposite corner.
            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y);
            OGdesigner.PickPointAdd(pickPointDatas);
            DrawCursorPickPoint(currentPickPoint, e);
            PickPointDisplay(currentPickPoint);
            
            Vector3 point = currentPickPoint.Point;
            
            if (pt1.Complete)
            {
                // Same five-point loop as Execute, with the cursor standing in for pt2.
                List<Vector3> lst = new List<Vector3>() { pt1.Location, new Vector3(pt1.Location.X, point.Y), point, new Vector3(point.X, pt1.Location.Y), pt1.Location };
                // The last argument is one foot converted to project units, the same value
                // RevCloudRectangular uses as its default arc size.
                BaseDesigner.Drawing.Hatch preview = new BaseDesigner.Drawing.Hatch(OGdesigner.PreviewId(), lst.ToArray(), aLineStyle, IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(1.0, true));
                preview.Color = previewColor;

                OGdesigner.PreviewAdd(preview);
                
            }
            OGdesigner.Draw();
           
            // The displacement shown is the vector from the first corner to the cursor, so it
            // gives the rectangle's width and height.
            if (pt1.Complete)
                this.RaiseCommandStatusChanged(StatusTypes.InfoChanged, string.Format("{1} - Left-click next vertex or right-click to complete - Displacement: {0:N2}", point - pt1.Location, StatusBarName));

            return true;
        }
    }
    /// <summary>
    /// Rectangular revision cloud: two corner picks become a closed rectangle drawn as a cloud of
    /// arcs.
    /// </summary>
    [System.ComponentModel.DisplayName("Cloud")]
    public class RevCloudRectangular : Rectangle2pt
    {
        /// <summary>
        /// Default arc size is one foot in project units, read from the project when the command is
        /// constructed.
        /// </summary>
        private double arcSize = IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(1.0, true);
        public RevCloudRectangular(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 311;
            _name = "RevCloudRectangular";
            _shortcutKey = "rcr";
            aLineStyle = new LineStyle(3, LineStyle.openGLStyles.SOLID);
            aColor = Color.Red;
            StatusBarName = "REV CLOUD RECTANGULAR";
            DefineSteps();
        }
        [Browsable(true),DisplayName("Arc Size")]
        public double ArcSize
        {
            get { return arcSize; } 
            set 
            {
                // Zero or negative sizes are ignored and the previous size is kept, so arcSize
                // stays positive.
                if (value > 0)
                    arcSize = value;
            }
        }
        #region OPEN GL Properties 
        // Fill Style 
        [Browsable(false),DisplayName("Fill Style")]
        public FillStyle aFillStyle { get; set; }
        #endregion
        public override void Start()
        {
            designer.PropertyPanel.SetCommandProperties(this);
            base.Start();
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();

            if (pt1.Complete && pt2.Complete)
            {
                undoRedo.CreateUndo();
                List<Vector3> points = new List<Vector3>();
                points.Add(pt1.Location);
                points.Add(new Vector3(pt1.Location.X, pt2.Location.Y));
                points.Add(pt2.Location);
                points.Add(new Vector3(pt2.Location.X, pt1.Location.Y));
                points.Add(pt1.Location);
                // A null revision layer leaves the cloud on whatever layer CreateRevisionCloud
                // gave it.
                Layer currentRevisionLayer = designer.EntManager.GetCurrentRevisionLayer();
                // Passes the arcSize field, which holds the same value as the ArcSize property
                // used by the preview, so the preview and the result match.
                RevisionCloud revisionCloud = designer.EntManager.CreateRevisionCloud(arcSize, points, aColor, aLineStyle);
                if(currentRevisionLayer != null)
                {
                    revisionCloud.Layer = currentRevisionLayer.ID;
                }

                OGdesigner.SceneAdd(new Entity[] { revisionCloud }, true);
                OGdesigner.Draw();
                selectedEntities.Add(revisionCloud);
                undoRedo.CreateRedo(selectedEntities);
                this.CreateUndoItem();
                RaiseCommandStatusChanged(StatusTypes.Running, string.Format("{0} - Command Finished", StatusBarName));
                designer.UI.RaiseDesignerPropsChanged(this.designer);
            }
            else
            {

                RaiseCommandStatusChanged(StatusTypes.Running, string.Format("{0} - Command Canceled", StatusBarName));
            }
            OGdesigner.Draw();
            return true;
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStart();
            OGdesigner.PreviewStart();
            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y);
            OGdesigner.PickPointAdd(pickPointDatas);
            PickPointDisplay(currentPickPoint);
            DrawCursorPickPoint(currentPickPoint, e);
            // The cursor's pick point becomes the opposite corner for the preview rectangle.
            Vector3 point = currentPickPoint.Point;

            if (pt1.Complete)
            {
                List<Vector3> lst = new List<Vector3>() { pt1.Location, new Vector3(pt1.Location.X, point.Y), point, new Vector3(point.X, pt1.Location.Y), pt1.Location };
                // The preview is built directly as a RevisionCloud with the same loop order as
                // Execute.
                RevisionCloud preview = new RevisionCloud(OGdesigner.PreviewId(), lst.ToArray(), ArcSize, aLineStyle);
                preview.Color = previewColor;

                OGdesigner.PreviewAdd(preview);
                  
            }
            OGdesigner.Draw();
            if (pt1.Complete)
                this.RaiseCommandStatusChanged(StatusTypes.InfoChanged, string.Format("{1} - Left-click next vertex or right-click to complete - Displacement: {0:N2}", point - pt1.Location, StatusBarName));
            return true;
        }
    }
    /// <summary>
    /// Polygonal revision cloud: left clicks add vertices, and right-click closes the polygon and
    /// creates the cloud once there are at least three vertices.
    /// </summary>
    [System.ComponentModel.DisplayName("Cloud")]
    public class RevCloud : baseOpenGLCommand
    {
        #region Updated Commands
        /// <summary>
        /// The basepoint step is kept in a field because HandleMouseUp forwards clicks to it and
        /// adds to its ReferencePoints.
        /// </summary>
        internal BasepointStep basepoint;
        internal RepeatStep repeat;
        #endregion
        #region Variables

        /// <summary>
        /// Placed vertices in click order; the first is appended again only in Execute to close the
        /// loop.
        /// </summary>
        internal List<Vector3> Points;
        protected OpenGLDesigner.PickPointData currentPickPoint;
        /// <summary>
        /// Pick data of each placed click, passed back into PickGetPointData and PickPointAdd so
        /// earlier vertices remain available when later points are picked; UndoStep removes its
        /// last entry together with the last vertex.
        /// </summary>
        internal List<OpenGLDesigner.PickPointData> pickPointDatas = new List<OpenGLDesigner.PickPointData>();
        #endregion Variables

        #region properties
        public Color Color { get; set; } = Color.Red;
        public LineStyle LineStyle { get; set; } = new LineStyle(3, LineStyle.openGLStyles.SOLID);
        /// <summary>
        /// Screen position of the last left click, used by StepCompleted when no current pick point
        /// is available.
        /// </summary>
        private int positionX;
        private int positionY;
        private double arcSize = IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(1.0, true);
        #endregion

        public RevCloud(OpenGLDesigner designer) : base(designer)
        {
            _id = 44;
            _name = "RevCloud";
            _shortcutKey = "kk";
            StatusBarName = "REV CLOUD POLYGONAL";
            showEndButton = true;
            DefineSteps();
            Points = new List<Vector3>();
        }

        private bool lineStarted { get { return Points.Count() > 0; } }


        #region Properties
        [Browsable(true),DisplayName("Arc Size")]
        public virtual double ArcSize 
        {
            get { return arcSize; }
            set 
            {
                if (value > 0)
                    arcSize = value;
            }
        }
        #endregion
        #region OPEN GL Properties 
        internal void DefineSteps()
        {
            this.steps = new List<OperationStep>();

            // The repeat step wraps the basepoint step with the same "GetBasepoint" action, so
            // after the first vertex each further click is taken the same way with a different
            // prompt.
            basepoint = new BasepointStep(this, StatusTypes.InfoChanged, string.Format("{0} - Left-click first vertex", this.StatusBarName), "GetBasepoint");
            repeat = new RepeatStep(basepoint, this, StatusTypes.InfoChanged, string.Format("{0} - Left-click next vertex or right-click to complete", this.StatusBarName), "GetBasepoint", 1);
            this.steps.AddRange(new OperationStep[] { basepoint, repeat });

        }

        protected override void StepCompleted()
        {
            // Falls back to picking at the stored click position, for example when no mouse move
            // has set currentPickPoint yet.
            if (currentPickPoint == null)
            {
                currentPickPoint = OGdesigner.PickGetPointData(positionX, positionY, pickPointDatas, null);
            }

            Points.Add(currentPickPoint.Point);

            // Steps become undoable only from the second vertex on, matching UndoStep, which never
            // removes the first vertex.
            if (Points != null && Points.Count() > 1)
            {
                HasUndoableSteps = true;
            }
        }

        public override void UndoStep()
        {
            // Only a vertex beyond the first is removed, and its pick data goes with it so both
            // lists stay the same length.
            if (Points !=null && Points.Count() > 1 )
            {
                pickPointDatas.RemoveAt(pickPointDatas.Count() - 1);
                Points.RemoveAt(Points.Count() - 1);
            
                OGdesigner.PreviewStart();

                // The undo preview is an open polyline through the remaining vertices, not a
                // cloud, and it is drawn only when they form at least one segment.
                if (Points.Count > 1) // There is at least one line segment to draw
                {
                    Polyline preview = new Polyline(OGdesigner.PreviewId(), this.Points.ToArray());
                    preview.Color = previewColor;
                    OGdesigner.PreviewAdd(preview);
                }
                
                OGdesigner.PickPointAdd(pickPointDatas);
                OGdesigner.Draw();
            }

            // When one vertex or none is left, the command cancels; e.g. with 2 vertices one
            // Backspace leaves 1 and cancels, while with 3 it leaves 2 and the command goes on.
            if (Points != null && Points.Count() > 1)
            {
                HasUndoableSteps = true;
            }
            else
            {
                HasUndoableSteps = false;
                Cancel();
            }
        }

        private void Reset()
        {
            // Step index 0 makes the next Start begin again at the basepoint step.
            this.stepID = 0;
            Points.Clear();
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // Right-click always ends the command through Execute, which creates nothing if fewer
            // than three vertices were placed.
            if (e.Button == MouseButtons.Right)
            {
                return Execute();
            }
            else 
            {
                // The position is stored before the basepoint step handles the click, so the
                // StepCompleted fallback uses this click's location.
                positionX = e.X; positionY = e.Y;
                
                bool handled = basepoint.HandleMouseUp(e);

                if (currentPickPoint == null)
                {
                    currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas, null);
                }
                // The pick data and its point are recorded after the step handles the click,
                // giving later picks a reference to this vertex.
                pickPointDatas.Add(currentPickPoint);
                basepoint.ReferencePoints.Add(currentPickPoint.Point);
                return handled;
            }

        }
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStart();
            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas, null);
           
            PickPointDisplay(currentPickPoint);
            OGdesigner.PickPointAdd(pickPointDatas);
            DrawCursorPickPoint(currentPickPoint, e);
         
                if (Points.Count > 0)
                {
                    // The preview list is the placed vertices plus the cursor, closed back to the
                    // first vertex.
                    List<Vector3> lst = new List<Vector3>(Points);
                    lst.Add(currentPickPoint.Point);
                    lst.Add(lst[0]); // Close it
                    // One placed vertex gives [p0, cursor, p0], a count of 3, drawn as a polyline;
                    // two give [p0, p1, cursor, p0], a count of 4, drawn as a cloud.
                    if (lst.Count> 3) // Needs at least three vertices for cloud
                    {
                        RevisionCloud preview = new RevisionCloud(OGdesigner.PreviewId(), lst.ToArray(), ArcSize, LineStyle);
                        preview.Color = previewColor;
                        OGdesigner.PreviewAdd(preview);
                    }
                    else
                    {
                        Polyline preview = new Polyline(OGdesigner.PreviewId(), lst.ToArray());
                        preview.Color = previewColor;
                        OGdesigner.PreviewAdd(preview);
                        
                    }
                    
                }

           
            OGdesigner.Draw();
            if (Points.Count > 0)
            {
                // Displacement runs from the last placed vertex to the cursor and is shown with
                // three decimals per axis.
                Vector3 v = currentPickPoint.Point - this.Points[Points.Count - 1];
                this.RaiseCommandStatusChanged(StatusTypes.InfoChanged, string.Format("{2} - Left-click next vertex or right-click to complete - Displacement: {0:N3}, {1:N3}", v.X, v.Y, this.StatusBarName));
            }
            return true;
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            // Backspace removes the last vertex and consumes the key; any other key goes to the
            // base handler.
            if (e.KeyCode == Keys.Back)
            {
                this.UndoStep();
                return true;
            }
            return base.HandleKeyDown(e);
        }

        public override void Start()
        {
            RaiseCommandStatusChanged(StatusTypes.Started, string.Format("{0} - Command Started", StatusBarName));

            // Starts from the step at stepID, which is 0 after construction or after Reset.
            this.currentStep = steps[stepID];
            this.currentStep.Begin();
        }

        public override void Cancel()
        {
            // The preview is cleared and the view redrawn before the base cancel, and Reset then
            // empties the vertex list for the next run.
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();
            base.Cancel();
            Reset();
            RaiseCommandStatusChanged(StatusTypes.Canceled, string.Format("{0} - Command Canceled", StatusBarName));
        }

        public override bool Execute()
        {
            // The undo snapshot is taken before the vertex count is checked, so it is created even
            // when the command ends with a cancel message.
            undoRedo.CreateUndo();
            OGdesigner.PreviewEnd();
            // A cloud needs at least three placed vertices; closing the loop adds the first vertex
            // again, so three clicks report 4 vertices in the status text.
            if (Points.Count() > 2)
            {
                Points.Add(Points[0]);
                Layer currentRevisionLayer = designer.EntManager.GetCurrentRevisionLayer();
                // The cloud is created from the closed vertex list with the command's current
                // color, line style and arc size.
                RevisionCloud revisionCloud = designer.EntManager.CreateRevisionCloud(arcSize, Points, Color, LineStyle);
                if(currentRevisionLayer != null)
                {
                    revisionCloud.Layer = currentRevisionLayer.ID;
                }
            
                OGdesigner.SceneAdd(new Entity[] { revisionCloud }, true);
                selectedEntities.Add(revisionCloud);
                undoRedo.CreateRedo(selectedEntities);
                this.CreateUndoItem();
                RaiseCommandStatusChanged(StatusTypes.Running, string.Format("{1} - Cloud Created with {0} vertices",Points.Count(), StatusBarName));
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Running, string.Format("{0} - Command Canceled", StatusBarName));
            }
            OGdesigner.Draw();
            return true;
        }
        #endregion
    }


}
