/*
 * Imports a DWG or DXF file into the model, and can let the user place and turn it before it is
 * committed. Start picks a file with a dialog and QuickCadImport takes a given name; both call
 * DoCadImport without waiting for it. DoCadImport reads the file on a background task and hands
 * the entities to UpdateFilesLoadedIn, which makes them the selection. When pickBasepoint is set,
 * a basepoint step (plus a rotation step when rotateAfterBasepoint is set) drives a block preview
 * through HandleMouseMove and UpdatePreview; otherwise Execute runs at once. Execute applies the
 * move and rotation, records undo and redo, then rebuilds the scene in batches from every managed
 * entity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ImportCAD : baseOpenGLCommand
    {
        /// <summary>
        /// Set by callers before an import. When true and the file yields entities, the user places
        /// them instead of Execute running directly. Execute and Cancel reset it.
        /// </summary>
        public bool pickBasepoint;
        public bool rotateAfterBasepoint;
        public bool groupIntoBlock;
        public string filename;
        /// <summary>
        /// Defaults to -1. It is passed as the last argument to ImportCADFile, and the value 0 also
        /// inverts another flag passed in that call.
        /// </summary>
        public int importLayerOverrideID = -1;
        private BasepointStep basepoint;
        private BasepointStep destinationpoint;
        /// <summary>
        /// Preview id of the block instance currently shown, which is deleted before each
        /// replacement. A value of 0 or less means there is nothing to delete.
        /// </summary>
        private int blockInstanceId;
        /// <summary>
        /// Display block built once from previewEntities. Every preview instance reuses it until
        /// ResetPreview or Cancel clears it.
        /// </summary>
        private global::Display.Entities.Block baseBlock;
        /// <summary>
        /// Angle in degrees already applied to the preview, so each update rotates only by the
        /// difference. Execute also uses it as the final rotation.
        /// </summary>
        private double lastAngle;
        /// <summary>
        /// Used only to build up the rotation matrix for the preview instance.
        /// </summary>
        private ProductInsert preview;
        private bool wasQuickImport;

        public ImportCAD(OpenGLDesigner designer) : base(designer)
        {
            _id = 24;
            _name = "ImportCAD";
            _shortcutKey = "shifti";

            StatusBarName = "IMPORT CAD";
            CanBeRepeatedWithRightClick = false;
        }

        /// <summary>
        /// A right-click once the basepoint step exists commits the import if the point is placed,
        /// skipping any rotation step. Otherwise it cancels the import and still passes the event
        /// to the base handler.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (basepoint != null && e.Button == MouseButtons.Right)
            {
                if (basepoint.Complete)
                {
                    Execute();
                    return true;
                }

                Cancel();
            }

            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseDblClick(MouseEventArgs e)
        {
            return base.HandleMouseDblClick(e);
        }

        /// <summary>
        /// Once the basepoint is placed and the rotation step is still open, the basepoint becomes
        /// a reference point for picking the rotation point.
        /// </summary>
        protected override void StepCompleted()
        {
            if (basepoint != null && destinationpoint != null)
            {
                if (basepoint.Complete == true && destinationpoint.Complete == false)
                {
                    destinationpoint.ReferencePoints.Add(basepoint.Location);
                }
            }
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            if (currentStep != null)
            {
                #region Step - Get Basepoint

                if (currentStep == basepoint)
                {
                    OGdesigner.PreviewStartFrame();

                    var picked = OGdesigner.PickGetPointData(e.X, e.Y, basepoint.ReferencePoints);
                    PickPointDisplay(picked);

                    // The display block is created on the first move only; later moves reuse it.
                    if (previewEntities == null) CreatePreviewEntities();
                    if (previewEntities != null && baseBlock == null)
                    {
                        var list = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);

                        baseBlock = list.FirstOrDefault() as global::Display.Entities.Block;

                        OGdesigner.PreviewAdd(baseBlock);
                    }

                    if (baseBlock != null)
                    {
                        // The previous instance is removed before a new one is added, so only one
                        // instance follows the cursor.
                        if (blockInstanceId > 0) OGdesigner.PreviewDelete(blockInstanceId);
                        // The instance is offset by the cursor point minus basepoint.Location,
                        // which is the same displacement shown in the status bar.
                        var v = OpenGLDesigner.EntityConvert.toVector(picked.Point - basepoint.Location);
                        blockInstanceId = OGdesigner.PreviewId();
                        var inst = new global::Display.Entities.BlockInstance(blockInstanceId, new global::Display.Entities.Data.Plane(v), baseBlock.AppId);
                        OGdesigner.PreviewAdd(inst);
                        // Recreated on every move, so the rotation step starts from an unrotated
                        // insert at the origin.
                        preview = new ProductInsert(OGdesigner.PreviewId(), -1, new Vector3(), new BlockDefinition(-1, previewEntities));
                    }

                    OGdesigner.Draw();

                    RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{1} - Left-click destination point for move - Displacement: {0}", picked.Point - basepoint.Location, StatusBarName));

                    return true;
                }

                #endregion Step - Get Basepoint

                #region Step - Get Destination Angle

                if (currentStep == destinationpoint)
                {
                    Vector3 location = OGdesigner.PickGetPointData(e.X, e.Y, destinationpoint.ReferencePoints).Point;

                    // Angle of the line from the basepoint to the cursor, in degrees.
                    var angle = GetAngle(basepoint.Location, location);

                    UpdatePreview(angle, e);

                    RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{1} - Left-click destination point for rotation of {2} objects - Orientation: {0:N2} ", angle, StatusBarName, selectionCount));
                    return true;
                }

                #endregion Step - Get Destination Angle
            }

            return base.HandleMouseMove(e);
        }

        /// <summary>
        /// Rotates the preview ProductInsert about the basepoint by angle minus lastAngle, so its
        /// matrix reaches the absolute angle. For example, with lastAngle 30 and angle 45 it turns
        /// by 15. The instance is then placed at the basepoint with that matrix.
        /// </summary>
        private void UpdatePreview(double angle, MouseEventArgs e)
        {
            OGdesigner.PreviewStartFrame();

            OpenGLDesigner.PickPointData loc = null;
            // With a null event no pick point is shown; only the block is redrawn.
            if (e != null)
            {
                #region Exportpoint

                if (currentStep == destinationpoint)
                {
                    loc = OGdesigner.PickGetPointData(e.X, e.Y, destinationpoint.ReferencePoints);
                }

                #endregion Exportpoint

                PickPointDisplay(loc);
            }

            // Builds the block and the ProductInsert here if no earlier move has done so.
            if (previewEntities != null && baseBlock == null)
            {
                var list = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);

                baseBlock = list.FirstOrDefault() as global::Display.Entities.Block;
                OGdesigner.PreviewAdd(baseBlock);

                preview = new ProductInsert(OGdesigner.PreviewId(), -1, new Vector3(), new BlockDefinition(-1, previewEntities));
            }

            if (baseBlock != null)
            {
                if (blockInstanceId > 0) OGdesigner.PreviewDelete(blockInstanceId);
                var basePoint = basepoint.Location;
                preview.Rotate(basepoint.Location, angle - lastAngle);
                lastAngle = angle;
                blockInstanceId = OGdesigner.PreviewId();
                var inst = new global::Display.Entities.BlockInstance(blockInstanceId, OpenGLDesigner.EntityConvert.toPlane(basePoint, preview.RotationMaxtrix), baseBlock.AppId);
                OGdesigner.PreviewAdd(inst);
            }

            OGdesigner.Draw();
        }

        /// <summary>
        /// Returns the direction from location to center in degrees using Atan2, in the range -180
        /// to 180. A target one unit right and one unit up gives 45; one unit left gives 180.
        /// </summary>
        public override double GetAngle(Vector3 location, Vector3 center)
        {
            var reference = center - location;
            return Math.Atan2(reference.Y, reference.X) * 180 / Math.PI;
        }

        /// <summary>
        /// Clearing baseBlock and blockInstanceId makes the next mouse move rebuild the preview
        /// block from scratch.
        /// </summary>
        public override void ResetPreview()
        {
            base.ResetPreview();
            baseBlock = null;
            blockInstanceId = -1;
            OGdesigner.PreviewEnd();
        }

        /// <summary>
        /// The designer's ExportController is used when set, otherwise the project's CAD
        /// controller. The file is read on a thread-pool task, and the code after await continues
        /// on the captured context.
        /// </summary>
        private async Task DoCadImport(string Filename)
        {
            filename = Filename;
            var cad = OGdesigner.ExportController ?? Project.Project.Instance.CADController;

            List<Entity> ents = new List<Entity>();
            // Only an override ID of exactly 0 counts here; it inverts the fifth argument to
            // ImportCADFile.
            var smartRoomUserImport = importLayerOverrideID == 0;

            try
            {
                ents = await Task.Run(() =>
                {
                    return cad.ImportCADFile(Filename, OGdesigner.EntManager, designer, true, !smartRoomUserImport, importLayerOverrideID);
                });
            }
            catch (Exception ex)
            {
                // On failure the progress bar is hidden, a toast shows the file name and error
                // message, and the command reports finished. The selection is left as it was.
                designer?.UI?.ShowProgressBar(false, 100, 100);
                designer?.UI?.ShowToastNote(string.Format("Import of {0} failed: {1}", Path.GetFileName(Filename), ex.Message), true);
                RaiseCommandStatusChanged(StatusTypes.Finish, string.Format("{0} - Command Finished", StatusBarName));
                return;
            }

            UpdateFilesLoadedIn(ents);
        }

        /// <summary>
        /// The entities read from the file become this command's selection and the file's layers
        /// are shown. With pickBasepoint the user then places them (and turns them when
        /// rotateAfterBasepoint is set); otherwise they go straight into the scene.
        /// </summary>
        private void UpdateFilesLoadedIn(List<Entity> ents)
        {
            selectedEntities.Clear();
            // A null result leaves the selection empty, which sends the flow to Execute, where
            // nothing is added.
            if (ents != null)
                selectedEntities.UnionWith(ents);

            OGdesigner.LayersPanel?.UpdateLayers(designer.EntManager.Layers);

            if (pickBasepoint && selectedEntities.Count > 0)
            {
                basepoint = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click destination point for move", StatusBarName), "GetBasepoint");
                steps = new List<IXRARIX.BaseDesigner.Commands.OperationStep>() { basepoint };
                if (rotateAfterBasepoint)
                {
                    destinationpoint = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click destination point for rotation", StatusBarName), "GetBasepoint");
                    steps.Add(destinationpoint);
                }
                // The step index is reset before the basepoint step begins, so input starts with
                // placement.
                stepID = 0;
                currentStep = basepoint;
                currentStep.Begin();
            }
            else
            {
                Execute();
            }
        }

        /// <summary>
        /// Maps a fraction to the progress bar's 0 to 100 scale; for example, 0.42 shows as 42.
        /// </summary>
        private void Cad_Progress(double percent)
        {
            if (designer?.UI != null)
            {
                designer.UI.ShowProgressBar(true, (int)(percent * 100), 100);
            }
        }

        /// <summary>
        /// Returns while the file is still being read, because DoCadImport is not awaited. Undo is
        /// recorded only when createUndo is true.
        /// </summary>
        public void QuickCadImport(string filename, bool createUndo = false)
        {
            selectedEntities.Clear();
            wasQuickImport = true;

            if (createUndo) undoRedo.CreateUndo();
            DoCadImport(filename);
        }

        public override void Start()
        {
            selectedEntities.Clear();
            wasQuickImport = false;

            using (var dlg = new OpenFileDialog())
            {
                dlg.Title = "Select CAD File";
                dlg.Multiselect = false;
                dlg.Filter = @"DWG/DXF Files (.DWG, .DXF)|*.DWG; *.DXF;";
                DialogResult res = dlg.ShowDialog(Project.Project.Instance.MDIForm);
                // The import proceeds only when OK is chosen and the file passes the filter check.
                // Undo is captured before the file is read.
                if (res == DialogResult.OK && OpenFileDialogResultVerification.VerifyFileFilter(dlg))
                {
                    undoRedo.CreateUndo();

                    DoCadImport(dlg.FileName);
                }
                else
                {
                    base.RaiseCommandStatusChanged(StatusTypes.Finish, string.Format("{0} - Command Finished", StatusBarName));
                }
            }
        }

        public override void Cancel()
        {
            // Imported entities still held in the selection are removed from the entity manager,
            // so a cancelled placement does not keep them.
            base.Cancel();

            previewEntities = null;
            OGdesigner.PreviewEnd();
            baseBlock = null;
            if (selectedEntities != null && selectedEntities.Count > 0) designer.EntManager.RemoveEntities(selectedEntities);
            OGdesigner.SelectedClear();
            OGdesigner.Draw();

            pickBasepoint = false;
            rotateAfterBasepoint = false;
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();

            // With nothing imported, only the flags are reset and the command reports finished.
            if (selectedEntities.Count > 0)
            {
                if (basepoint != null && basepoint.Complete == true)
                {
                    // basepoint.Location is applied as a displacement with Z set to 0, so the move
                    // stays in the XY plane.
                    Vector3 newCenterPoint = basepoint.Location;
                    newCenterPoint.Z = 0;

                    foreach (var ent in selectedEntities)
                    {
                        ent.Move(newCenterPoint);
                    }

                    // Rotation about the basepoint by lastAngle is applied only when the rotation
                    // step finished, not when a right-click committed early.
                    if (destinationpoint != null && destinationpoint.Complete == true)
                    {
                        foreach (var ent in selectedEntities)
                        {
                            ent.Rotate(basepoint.Location, lastAngle);
                        }
                    }
                }

                RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{0} - Adding to scene...", StatusBarName));

                // Redo is recorded from the moved entities before the selection is cleared.
                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem();

                // After CleanupEntities, the scene is cleared and rebuilt from every entity in the
                // manager, not only the imported ones.
                OGdesigner.SceneClear();
                selectedEntities.Clear();

                List<Entity> entsForScene = new List<Entity>();
                int count = 0;
                int batches = 0;
                int maxEntities = 10000;

                OGdesigner.EntManager.CleanupEntities();
                bool centered = false;
                designer?.UI?.ShowProgressBar(true, 0, 100);
                var allEnts = OGdesigner.EntManager.GetAllEntities();
                var total = allEnts.Length;


                foreach (Entity ent in allEnts)
                {
                    entsForScene.Add(ent);
                    count++;

                    // A batch is flushed once count passes maxEntities, so each batch holds 10001
                    // entities. Progress counts completed batches: for 30003 entities the flushes
                    // show 0, 33 and 66 percent, and the final SceneAdd gets an empty list.
                    if (count > maxEntities)
                    {
                        OGdesigner.SceneAdd(entsForScene, true);
                        // Without a placement step, the view is fitted after the first batch so
                        // the import is visible while later batches load.
                        if (basepoint == null && centered == false)
                        {
                            OGdesigner.ZoomAll_NoDraw();
                            centered = true;
                        }
                        designer?.UI?.ShowProgressBar(true, (int)((double)(maxEntities * batches) / total * 100), 100);
                        OGdesigner.Draw();
                        entsForScene.Clear();
                        count = 0;
                        batches++;
                    }
                }
                designer?.UI?.ShowProgressBar(false, 100, 100);
                OGdesigner.SceneAdd(entsForScene, true);

                designer.UI.ShowToastNote(string.Format("Imported {0}", Path.GetFileName(filename)), false);

                // When the user placed the import, the view is left where it is.
                if (basepoint == null)
                {
                    OGdesigner.ZoomAll();
                }

                Project.Project.Instance.IsDirty = true;
                Project.Project.Instance.UI.SetIsDirty();
            }

            // The flags are cleared whether or not anything was imported, so callers must set them
            // again before the next import.
            pickBasepoint = false;
            rotateAfterBasepoint = false;

            RaiseCommandStatusChanged(StatusTypes.Finish, string.Format("{0} - Command Finished", StatusBarName));

            return true;
        }
    }
}
