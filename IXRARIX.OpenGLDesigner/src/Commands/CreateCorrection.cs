/*
 * Records a correction in the project and, for rectangle or polygon modes, draws a revision cloud
 * for it on the current correction layer. Start shows a modal dialog whose values are copied into
 * the public fields and decide the mode: with no cloud flag set it calls Execute at once,
 * otherwise it builds a basepoint step plus a repeating step. Each completed step appends the
 * picked point to selectedPoints, mouse moves redraw a preview cloud from those points plus the
 * cursor, and undo/redo shift points between selectedPoints and undonePoints. A rectangle finishes
 * on its second corner and a polygon on right-click; Execute then creates the cloud and correction
 * and refreshes the audit panel, while Cancel only resets state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// This class handles the rect, poly and basic cloud command.
    /// </summary>
    public class CreateCorrection : baseOpenGLCommand
    {
        /// <summary>
        /// Set in Start from the dialog; at most one cloud flag is true, and both are false when
        /// the dialog marks a general correction, in which case no cloud is drawn.
        /// </summary>
        public bool Polycloud;
        public bool RectCloud;
        public bool GeneralCorrection;

        /// <summary>
        /// Copied from the dialog in Start and copied onto the new correction in Execute;
        /// Description falls back to "Not Specified" when the dialog returns null.
        /// </summary>
        public string Description = "";
        public string CreatedBy = "";
        public string CreatedDate = "";
        public string AssignedTo = "";
        public string CorrectionType = "";

        /// <summary>
        /// Picked cloud vertices in click order; set to null by Execute and Cancel, and
        /// StepCompleted starts a new list when it finds it null.
        /// </summary>
        private List<BaseDesigner.Drawing.Vector3> selectedPoints = new List<BaseDesigner.Drawing.Vector3>();
        /// <summary>
        /// Points taken off selectedPoints by UndoStep, restored last-in first-out by RedoStep, and
        /// discarded whenever a new point is picked.
        /// </summary>
        private List<BaseDesigner.Drawing.Vector3> undonePoints = new List<BaseDesigner.Drawing.Vector3>();
        /// <summary>
        /// Last cursor position from mouse move or mouse up, used to pick the snapped point under
        /// the cursor.
        /// </summary>
        private int mousePositionX;
        private int mousePositionY;
        /// <summary>
        /// Result of the latest pick, refreshed by every UpdatePreview and reused by StepCompleted
        /// unless it is still null.
        /// </summary>
        protected OpenGLDesigner.PickPointData currentPickPoint;

        /// <summary>
        /// The basepoint step runs first and also supplies the reference points for every pick; the
        /// repeat step is built around it.
        /// </summary>
        private BasepointStep basepoint;
        private RepeatStep repeat;

        /// <summary>
        /// Right-click is handled by HandleMouseUp, which calls Execute, instead of repeating the
        /// command.
        /// </summary>
        public CreateCorrection(OpenGLDesigner designer) : base(designer)
        {
            //set the id to a unique number that is not inuse
            this._id = 26;
            this._name = "CreateCorrection";
            this._shortcutKey = "abc";
            this.StatusBarName = "CREATE CORRECTION";
            this.CanBeRepeatedWithRightClick = false;
            this.showEndButton = true;
        }

        public override void Start()
        {
            this.RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Ready, $"{this.StatusBarName} - Command Started");

            using (var dlg = new DesignerClasses.frmCreateCorrection())
            {
                var existingDrawing = Project.Project.Instance.GetDrawingData(designer.DesignerID);
                // Flags the dialog as a print page correction when this designer's drawing is an
                // OpenGL print page.
                if(existingDrawing != null && existingDrawing.KindOfDesigner == BaseDesigner.Project.BaseDesignerData.Kind.OpenGLPrintPage)
                {
                    dlg.IsPrintPageCorrection = true;
                }

                if (dlg.ShowDialog(designer) == DialogResult.OK)
                {
                    this.Description = dlg.Description ?? "Not Specified";
                    this.CreatedBy = dlg.CreatedBy ?? "";
                    this.CreatedDate = dlg.CreatedDate ?? "";
                    this.AssignedTo = dlg.AssignedTo ?? "";
                    this.CorrectionType = dlg.CorrectionType ?? "";

                    // GeneralCorrection overrides the cloud type: PolyCloud with GeneralCorrection
                    // true leaves both flags false, so Execute runs at once without a cloud or
                    // DrawingID.
                    this.Polycloud = dlg.CloudType == DesignerClasses.frmCreateCorrection.CloudTypes.PolyCloud && !dlg.GeneralCorrection;
                    this.RectCloud = dlg.CloudType == DesignerClasses.frmCreateCorrection.CloudTypes.RectCloud && !dlg.GeneralCorrection;
                    this.GeneralCorrection = dlg.GeneralCorrection;

                    if(!this.Polycloud && !this.RectCloud)
                    {
                        this.Execute();
                    }
                    else
                    {
                        // DefineSteps must run first because it creates the basepoint step used as
                        // the current step.
                        this.DefineSteps();
                        this.currentStep = this.basepoint;
                        this.currentStep.Begin();
                    }
                }
                else
                {
                    // Closing the dialog any other way than OK cancels the command before any
                    // point is picked.
                    this.Cancel();
                }
            }
        }

        public override bool Execute()
        {
            // A rectangle needs two opposite corners and a polygon three vertices; with fewer the
            // command is cancelled and true is still returned. With neither flag set, the checks
            // are skipped.
            if (this.RectCloud)
            {
                if (this.selectedPoints == null || this.selectedPoints.Count < 2)
                {
                    this.Cancel();
                    return true;
                }
            }
            else if (this.Polycloud)
            {
                if (this.selectedPoints == null || this.selectedPoints.Count < 3)
                {
                    this.Cancel();
                    return true;
                }
            }
            // The preview is cleared and the undo snapshot taken before the new cloud enters the
            // scene.
            this.OGdesigner.PreviewEnd();
            this.OGdesigner.SelectedClear();
            this.undoRedo.CreateUndo(null);

            BaseDesigner.Drawing.RevisionCloud cloud = null;
            if (this.RectCloud)
            {
                var correctionLayer = this.designer.EntManager.GetCurrentCorrectionLayer();
                // Builds a closed rectangle from two opposite corners: (0,0) and (4,3) give
                // (0,0),(0,3),(4,3),(4,0),(0,0), with Z set to 0 on the derived corners.
                var rect = new List<BaseDesigner.Drawing.Vector3>() { this.selectedPoints[0],
                    new BaseDesigner.Drawing.Vector3(this.selectedPoints[0].X, this.selectedPoints[1].Y, 0),
                    this.selectedPoints[1],
                    new BaseDesigner.Drawing.Vector3(this.selectedPoints[1].X, this.selectedPoints[0].Y, 0),
                    this.selectedPoints[0]};
                // The cloud takes the user's correction colour and a solid line style 3, and the
                // layers panel is refreshed after the scene add.
                cloud = this.designer.EntManager.CreateRevisionCloud(1, rect, Project.Project.Instance.settings.User.CorrectionRevCloudColor, new BaseDesigner.Drawing.LineStyle(3, BaseDesigner.Drawing.LineStyle.openGLStyles.SOLID), correctionLayer.ID);
                this.OGdesigner.SceneAdd(new BaseDesigner.Drawing.Entity[] { cloud }, true);
                this.designer.LayersPanel.UpdateLayers(this.designer.EntManager.Layers);
            }
            else  if (this.Polycloud)
            {
                var correctionLayer = this.designer.EntManager.GetCurrentCorrectionLayer();
                var points = new List<BaseDesigner.Drawing.Vector3>();
                points.AddRange(this.selectedPoints);
                // Closes the polygon by repeating the first vertex unless it is already last, so
                // A,B,C becomes A,B,C,A.
                if (this.selectedPoints.First() != this.selectedPoints.Last())
                {
                    points.Add(this.selectedPoints.First());
                }

                cloud = this.designer.EntManager.CreateRevisionCloud(1, points, Project.Project.Instance.settings.User.CorrectionRevCloudColor, new BaseDesigner.Drawing.LineStyle(3, BaseDesigner.Drawing.LineStyle.openGLStyles.SOLID), correctionLayer.ID);
                this.OGdesigner.SceneAdd(new BaseDesigner.Drawing.Entity[] { cloud }, true);
                this.designer.LayersPanel.UpdateLayers(this.designer.EntManager.Layers);
            }

            // The corrections manager is created on first use.
            if (Project.Project.Instance.CorrectionManager == null)
            {
                Project.Project.Instance.CorrectionManager = new Project.CorrectionsManager();
            }

            var correction = Project.Project.Instance.CorrectionManager.CreateCorrection();

            correction.Description = this.Description;
            correction.CreatedBy = this.CreatedBy;
            correction.CreatedTime = this.CreatedDate;
            correction.CreatedByUser = Project.Project.Instance.Properties.CurrentUser;
            correction.AssignedTo = this.AssignedTo;
            correction.CorrectionType = this.CorrectionType;
            // General corrections get no DrawingID, so they are not tied to this drawing.
            if(!this.GeneralCorrection)
            {
                correction.DrawingID = designer.DesignerID;
            }
            // CloudID links the correction to its cloud entity; it stays unset when no cloud was
            // drawn.
            if (cloud != null)
            {
                correction.CloudID = cloud.ID;
            }

            // The redo snapshot holds the new cloud, or null when none was drawn, pairing with the
            // undo taken before it.
            this.undoRedo.CreateRedo(cloud == null ? null : new BaseDesigner.Drawing.Entity[] { cloud });
            this.CreateUndoItem(null);
            // Resets the same state as Cancel; the null point list makes the next StepCompleted
            // start a fresh cloud.
            this.selectedEntities.Clear();
            this.selectedPoints = null;
            this.undonePoints = null;
            this.HasUndoableSteps = false;
            this.HasRedoableSteps = false;
            this.OGdesigner.Draw();
            this.RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Finished, $"{this.StatusBarName} - Command Finished");

            this.designer.UI.RaiseUISelectSidePanel(BaseDesigner.AppUIController.SidePanelTypes.CorrectAudit);

            // Selects the new correction in the audit panel before it reloads its list.
            if(this.designer.AuditCorrectPanel != null)
            {
                this.designer.AuditCorrectPanel.lastSelectedCorrectionID = correction.ID;
                this.designer.AuditCorrectPanel.RefreshCorrections();
            }

            // Marks the product change log as a QC session once a correction exists.
            if(Project.Project.Instance.ProductChangeLog != null)
            {
                Project.Project.Instance.ProductChangeLog.IsQCSession = true;
            }

            return true;
        }

        public override void Cancel()
        {
            // Clears preview, selection and point history without touching the project; the audit
            // panel is shown with its selection cleared to -1.
            this.OGdesigner.PreviewEnd();
            this.OGdesigner.SelectedClear();
            this.selectedEntities.Clear();
            this.selectedPoints = null;
            this.undonePoints = null;
            this.HasUndoableSteps = false;
            this.HasRedoableSteps = false;
            this.OGdesigner.Draw();
            this.RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Finished, $"{this.StatusBarName} - Command Canceled");

            this.designer.UI.RaiseUISelectSidePanel(BaseDesigner.AppUIController.SidePanelTypes.CorrectAudit);

            if (this.designer.AuditCorrectPanel != null)
            {
                this.designer.AuditCorrectPanel.lastSelectedCorrectionID = -1;
                this.designer.AuditCorrectPanel.RefreshCorrections();
            }
        }

        protected override void StepCompleted()
        {
            // No mouse move has happened yet, so the point is picked at the last known mouse
            // position.
            if(this.currentPickPoint == null)
            {
                this.currentPickPoint = this.OGdesigner.PickGetPointData(this.mousePositionX, this.mousePositionY, this.basepoint.ReferencePoints);
            }

            // The first pick of a new cloud starts the list and clears any redo history.
            if(this.selectedPoints == null)
            {
                this.selectedPoints = new List<BaseDesigner.Drawing.Vector3>();
                this.selectedPoints.Add(this.currentPickPoint.Point);
                this.HasRedoableSteps = false;
                this.undonePoints = new List<BaseDesigner.Drawing.Vector3>();
                this.HasUndoableSteps = true;
                return;
            }
            // A pick equal to the last vertex is ignored, so clicking the same snap point twice
            // adds it once; any new point discards redo history.
            if(this.selectedPoints.Count <= 0 || this.selectedPoints.Last() != this.currentPickPoint.Point)
            {
                this.selectedPoints.Add(this.currentPickPoint.Point);
                this.HasRedoableSteps = false;
                this.undonePoints = new List<BaseDesigner.Drawing.Vector3>();
                this.HasUndoableSteps = true;
            }
            // A rectangle is complete at its second corner and is executed immediately.
            if(this.RectCloud && this.selectedPoints.Count >= 2)
            {
                this.Execute();
            }
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // Each move stores the cursor and rebuilds the preview.
            this.mousePositionX = e.X;
            this.mousePositionY = e.Y;
            this.UpdatePreview();
            return true;
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            this.mousePositionX = e.X;
            this.mousePositionY = e.Y;
            // The step sees the click first; a right-click then runs Execute, which finishes a
            // polygon with three or more points and otherwise cancels.
            var handled = this.currentStep.HandleMouseUp(e);
            if(e.Button == MouseButtons.Right)
            {
                this.Execute();
            }
            return handled;
        }

        /// <summary>
        /// Removes point pointed at by index from selectedPoints list and places it in undonePoints list
        /// </summary>
        public override void UndoStep()
        {
            // With nothing to undo only the flag is cleared.
            if (this.selectedPoints == null || this.selectedPoints.Count <= 0)
            {
                this.HasUndoableSteps = false;
                return;
            }
            if (this.undonePoints == null)
            {
                this.undonePoints = new List<BaseDesigner.Drawing.Vector3>();
            }

            // Moves the most recent vertex to undonePoints, last in first out.
            this.undonePoints.Add(this.selectedPoints[this.selectedPoints.Count - 1]);
            this.selectedPoints.RemoveAt(this.selectedPoints.Count - 1);
            this.HasRedoableSteps = true;
            if (this.selectedPoints.Count <= 0)
            {
                this.HasUndoableSteps = false;
            }
            this.UpdatePreview();
        }

        public override void RedoStep()
        {
            if(this.undonePoints == null || this.undonePoints.Count <= 0)
            {
                this.HasRedoableSteps = false;
                return;
            }
            if(this.selectedPoints == null)
            {
                this.selectedPoints = new List<BaseDesigner.Drawing.Vector3>();
            }
            
            // Restores the most recently undone vertex to the end of the point list.
            this.selectedPoints.Add(this.undonePoints[this.undonePoints.Count - 1]);
            this.undonePoints.RemoveAt(this.undonePoints.Count - 1);
            this.HasUndoableSteps = true;
            if (this.undonePoints.Count <= 0)
            {
                this.HasRedoableSteps = false;
            }
            this.UpdatePreview();
        }

        public void UpdatePreview()
        {
            // The preview is rebuilt from scratch on each call: a new pick under the cursor, its
            // marker, then the cloud.
            this.OGdesigner.PreviewStart();

            this.currentPickPoint = this.OGdesigner.PickGetPointData(this.mousePositionX, this.mousePositionY, this.basepoint.ReferencePoints);
            this.PickPointDisplay(this.currentPickPoint);

            if (this.selectedPoints != null && this.selectedPoints.Count > 0)
            {
                if (this.RectCloud)
                {
                    // The first corner and the cursor act as opposite corners; no preview is added
                    // while the cursor is on the first corner.
                    if(this.selectedPoints[0] != this.currentPickPoint.Point)
                    {
                        var points = new List<BaseDesigner.Drawing.Vector3>() { this.selectedPoints[0],
                            new BaseDesigner.Drawing.Vector3(this.selectedPoints[0].X, this.currentPickPoint.Point.Y, 0),
                            this.currentPickPoint.Point,
                            new BaseDesigner.Drawing.Vector3(this.currentPickPoint.Point.X, this.selectedPoints[0].Y, 0),
                            this.selectedPoints[0]};
                        // Preview clouds use a preview id and the preview colour, not the user's
                        // correction colour.
                        var cloud = new BaseDesigner.Drawing.RevisionCloud(this.OGdesigner.PreviewId(), points.ToArray(), 1, new BaseDesigner.Drawing.LineStyle(3, BaseDesigner.Drawing.LineStyle.openGLStyles.SOLID))
                        {
                            Color = this.previewColor
                        };

                        this.OGdesigner.PreviewAdd(cloud);
                    }
                }
                else
                {
                    // Appends the cursor unless it equals the last vertex, then closes back to the
                    // first: one vertex A with the cursor at B gives A,B,A.
                    var points = new List<BaseDesigner.Drawing.Vector3>();
                    points.AddRange(this.selectedPoints);
                    if (this.currentPickPoint.Point != this.selectedPoints.Last())
                    {
                        points.Add(this.currentPickPoint.Point);
                    }
                    if(points.Last() != points.First())
                    {
                        points.Add(points.First());
                    }
                    var cloud = new BaseDesigner.Drawing.RevisionCloud(this.OGdesigner.PreviewId(), points.ToArray(), 1, new BaseDesigner.Drawing.LineStyle(3, BaseDesigner.Drawing.LineStyle.openGLStyles.SOLID))
                    {
                        Color = this.previewColor
                    };

                    this.OGdesigner.PreviewAdd(cloud);
                }
            }
            this.OGdesigner.Draw();
        }

        private void DefineSteps()
        {            
            // Both steps use the same prompt key; the repeat step's text depends on whether a
            // polygon or rectangle is being drawn.
            this.basepoint = new BasepointStep(this, BaseDesigner.Commands.BaseCommand.StatusTypes.Input, $"{this.StatusBarName} - Left-click first vertex of cloud", "GetBasepoint");

            this.repeat = new RepeatStep(this.basepoint, this, BaseDesigner.Commands.BaseCommand.StatusTypes.Input,
                this.Polycloud ? $"{this.StatusBarName} - Left-click next vertex or right-click to continue" : $"{this.StatusBarName} - Left-click other corner or right-click to cancel", 
                "GetBasepoint", 1);

            // The step list is the basepoint step followed by the repeat step.
            this.steps = new List<BaseDesigner.Commands.OperationStep>() { this.basepoint, this.repeat };
        }
    }
}
