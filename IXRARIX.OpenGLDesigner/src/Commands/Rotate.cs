/*
 * Rotates selected entities about a picked base point. It steps through selecting, optionally
 * adding to the selection, picking a base point and picking a destination point. Once the base
 * point is set, the selection is copied into a preview block centred on that point. Mouse moves,
 * the Angle property and the 90-degree buttons re-render that block at the current angle. Execute
 * records undo state and rotates the real entities. It then resyncs product labels, wires, rooms,
 * label controllers, wire-length labels and sensor patterns, and records redo state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;

using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using DevComponents.DotNetBar;
using System.Windows.Forms.VisualStyles;


namespace IXRARIX.OpenGLDesigner.Commands
{
    class Rotate : baseOpenGLCommand
    {
        #region variables

        private SelectionStep select;
        private RepeatStep repeat;
        private BasepointStep basepoint;
        private BasepointStep destinationpoint;
        /// <summary>
        /// Angle already applied to the preview insert; UpdatePreview rotates by the difference, so
        /// the insert's rotation matrix always reflects the full current angle.
        /// </summary>
        private double lastAngle;
        /// <summary>
        /// Net count of 90-degree button presses, right positive, left negative. Angle becomes -90
        /// times this count, so two right presses give -180. Any mouse move resets the count to
        /// zero, so buttons set an absolute angle rather than adding to the mouse angle.
        /// </summary>
        private int clockwiseRotations;
        /// <summary>
        /// Id of the block instance currently shown in the preview. It is deleted before each
        /// redraw; -1 after a reset means there is nothing to delete.
        /// </summary>
        private int blockInstanceId;
        private ProductInsert preview;
        private Display.Entities.Block baseBlock;
        /// <summary>
        /// Labels linked to the selection, held apart from selectedEntities; stays null when no
        /// linked labels were found.
        /// </summary>
        private List<Entity> Labels;
        private double angle;
        #endregion

        public Rotate(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 25;
            _name = "Rotate";
            _shortcutKey = "rotate";
            StatusBarName = "ROTATE";
            showEndButton = true;
            DefineSteps();

            CommandButton1 = new CommandButton("\uF0E2", "Rotate Left 90", "left90", CommandButton.commandButtonActions.Command, this);
            CommandButton2 = new CommandButton("\uF01E", "Rotate Right 90", "right90", CommandButton.commandButtonActions.Command, this);
        }

        #region "Properties"

        [Browsable(true)]
        [DisplayName("Angle")]
        [Description("Angle to rotate")]
        public double Angle
        {
            get { return angle; }
            // The preview is refreshed only on a real change, and without mouse data, so no pick
            // point is displayed.
            set
            {
                if (angle != value)
                {
                    angle = value;
                    UpdatePreview(angle, null);
                }
            }
        }

        #endregion

        /// <summary>
        /// Hints are formatted with the selection count at construction time; StepCompleted and
        /// Start rewrite them with the current count.
        /// </summary>
        private void DefineSteps()
        {
            select = new SelectionStep(this, StatusTypes.Start, string.Format("{0} - Left-click to select object to rotate", StatusBarName), "Select");
            repeat = new RepeatStep(select, this, StatusTypes.Normal, string.Format("{1} - {0} objects selected, select more or right-click to continue - Press Control + left-click to deselect an object", selectionCount, StatusBarName), "GetBasepoint", 1);
            basepoint = new BasepointStep(this, StatusTypes.Normal, string.Format("{1} - Left-click base point for rotation of {0} objects", selectionCount, StatusBarName), "GetBasepoint");
            destinationpoint = new BasepointStep(this, StatusTypes.Normal, string.Format("{1} - Left-click destination point for rotation of {0} objects", selectionCount, StatusBarName), "GetBasepoint");
            steps = new List<OperationStep> {
                                          select,
                                          repeat,
                                          basepoint,
                                          destinationpoint
                };

        }

        protected override void StepCompleted()
        {
            // Before the base point is fixed, the selection is cleaned and the highlight
            // refreshed. When the base point step is reached, immovable wires are dropped, and the
            // command cancels if nothing is left.
            if (!basepoint.Complete)
            {
                if (currentStep == basepoint)
                {
                    RemoveImmovableWiresFromSelection();
                    Project.Project.Instance.UI.RaiseRemoveSelectedPageItems(this);
                    if (selectedEntities.Count <= 0)
                    {
                        Cancel();
                    }
                }
                OGdesigner.SelectedClear();
                OGdesigner.SelectedAdd(selectedEntities);
                OGdesigner.Draw();

                basepoint.hint = string.Format("{1} - Left-click basepoint to rotate {0} objects", selectionCount, StatusBarName);
                repeat.hint = string.Format("{1} - {0} objects selected, select more or right-click to continue - Press Control + left-click to deselect an object", selectionCount, StatusBarName);
            }
            else
            {
                // Base point is fixed, so the selection is copied into preview entities shifted by
                // minus the base point. This lets the preview block rotate around its own origin.
                // Splines shift their combined knot and control points directly instead of calling
                // Move.
                CreatePreviewEntities();

                foreach (Entity entity in previewEntities)
                {
                    if (entity is Spline)
                    {
                        Spline spline = (Spline)entity;

                        for (int index = 0; index < spline.CombinedKnotsCps.Length; index++)
                        {
                            spline.CombinedKnotsCps[index] -= basepoint.Location;
                        }
                    }
                    else
                        entity.Move(-basepoint.Location);
                }
                preview = new ProductInsert(OGdesigner.PreviewId(), -1, new Vector3(), new BlockDefinition(-1, previewEntities));
                // The base point becomes a reference point for picking the destination.
                destinationpoint.ReferencePoints.Add(basepoint.Location);
                designer.PropertyPanel.SetCommandProperties(this);
            }
        }

        public override void ResetPreview()
        {
            base.ResetPreview();
            baseBlock = null;
            blockInstanceId = -1;
            OGdesigner.PreviewEnd();

        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            if (!basepoint.Complete)
                return base.HandleMouseMove(e);


            // Angle runs from the base point to the picked cursor point, for example a point
            // straight above the base point gives 90. The field is set directly to avoid the
            // setter's extra preview refresh.
            Vector3 point = OGdesigner.PickGetPointData(e.X, e.Y, destinationpoint.ReferencePoints).Point;
            double newAngle = GetAngle(basepoint.Location, point);
            clockwiseRotations = 0;
            angle = newAngle;
            UpdatePreview(angle, e);

            RaiseCommandStatusChanged(StatusTypes.Normal, string.Format("{1} - Left-click destination point for rotation of {2} objects - Orientation: {0:N2} ", newAngle, StatusBarName, selectionCount));

            return true;
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click while selecting skips the repeat step and jumps straight to the base
            // point step, after separating linked labels. With nothing selected it runs Execute
            // instead, which only ends the preview because no base point is complete.
            if (currentStep == select && e.Button == MouseButtons.Right)
            {
                if (selectionCount == 0)
                    return Execute();

                stepID = 2;
                UpdateSelectedLabels();
                currentStep = steps[stepID];
                StepCompleted();
                currentStep.Begin();
            }
            else if (e.Button == MouseButtons.Right)
                return Execute();
            else
                return base.HandleMouseUp(e);
            return false;
        }

        public override void CommandButtonClicked(IXRARIX.BaseDesigner.Commands.CommandButton button)
        {
            base.CommandButtonClicked(button);
            if (button.Key == "left90")
            {
                clockwiseRotations--;
            }
            else if (button.Key == "right90")
            {
                clockwiseRotations++;
            }
            // Through the property setter, so the preview redraws at the new absolute angle.
            Angle = -90 * clockwiseRotations;
        }

        /// <summary>
        /// Returns degrees counter-clockwise from the positive X axis, in the range -180 to 180. A
        /// difference of (-1, 0) gives 180, and (0, -1) gives -90.
        /// </summary>
        public override double GetAngle(Vector3 location, Vector3 center)
        {
            Vector3 diff = (center - location);
            return Math.Atan2(diff.Y, diff.X) * 180.0 / Math.PI;
        }

        private void UpdatePreview(double angle, MouseEventArgs e)
        {
            OGdesigner.PreviewStartFrame();

            OpenGLDesigner.PickPointData data = null;

            // Pick feedback is shown only for mouse-driven updates; data stays null unless the
            // destination point is being picked.
            if (e != null)
            {
                if (currentStep == destinationpoint)
                {
                    data = OGdesigner.PickGetPointData(e.X, e.Y, destinationpoint.ReferencePoints);
                }
                PickPointDisplay(data);
            }

            // The display block is built once from the preview entities; later updates only
            // replace its instance.
            if (previewEntities != null && baseBlock == null)
            {
                List<Display.Entities.Entity> block = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
                baseBlock = block.FirstOrDefault() as Display.Entities.Block;
                OGdesigner.PreviewAdd(baseBlock);
            }

            if (baseBlock != null)
            {
                if (blockInstanceId > 0)
                    OGdesigner.PreviewDelete(blockInstanceId);

                Vector3 backupLocation = basepoint.Location;
                // Only the change since the last update is applied, so the rotation matrix
                // accumulates to the full angle.
                preview.Rotate(basepoint.Location, angle - lastAngle);
                lastAngle = angle;
                blockInstanceId = OGdesigner.PreviewId();

                // The instance places the origin-centred block back at the base point with the
                // accumulated rotation.
                Display.Entities.BlockInstance BlockInstance = new Display.Entities.BlockInstance(blockInstanceId, OpenGLDesigner.EntityConvert.toPlane(backupLocation, preview.RotationMaxtrix), baseBlock.AppId);
                OGdesigner.PreviewAdd(BlockInstance);
            }
            OGdesigner.Draw();
        }

        private void UpdateSelectedLabels()
        {
            // get Labels and remove from selectedEntities
            foreach (IOutlineLabelController controller in Project.Project.Instance.GetRelevantLabelControllers(designer.DesignerID))
            {
                List<Entity> labels = controller.GetLinkedLabels(designer.DesignerID, selectedEntities);
                // The list is created lazily, so it stays null when no controller returns labels.
                if (labels.Count > 0 && Labels == null)
                    Labels = new List<Entity>();
                foreach (Entity label in labels)
                {
                    Labels.Add(label);
                    selectedEntities.Remove(label);
                }
            }
        }

        public override void Start()
        {
            // Clears state left over from a previous run of this command.
            angle = 0;
            lastAngle = 0;
            Labels = null;
            if (selectedEntities.Count() == 0)
            {
                stepID = 0;
            }
            else
            {
                RemoveImmovableWiresFromSelection();
                Project.Project.Instance.UI.RaiseRemoveSelectedPageItems(this);
                if (selectedEntities.Count <= 0)
                {
                    Cancel();
                    return;
                }

                // With a selection already made, the command starts directly at the base point
                // step (index 2), skipping selection.
                stepID = 2;
                basepoint.hint = string.Format("{1} - Left-click base point to rotate {0} objects", selectionCount, StatusBarName);
                UpdateSelectedLabels();
            }

            currentStep = steps[stepID];
            RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Command Started", StatusBarName));
            currentStep.Begin();
        }

        public override void Cancel()
        {
            // Drops the preview and the cached display block so the next run rebuilds them.
            base.Cancel();
            OGdesigner.PreviewEnd();
            baseBlock = null;
            OGdesigner.SelectedClear();
            OGdesigner.Draw();
        }

        public override bool Execute()
        {
            OGdesigner.SelectedClear();
            baseBlock = null;
            // Without a completed base point, nothing is rotated; only the preview is ended and a
            // status is reported.
            if (selectedEntities != null && basepoint.Complete)
            {
                // undoObjects also includes connected wires, which change but are not removed from
                // the scene. scnObjects holds only the selection and its labels, which are removed
                // here and re-added at the end.
                HashSet<Entity> undoObjects = new HashSet<Entity>();
                HashSet<Entity> scnObjects = new HashSet<Entity>();
                foreach (Entity entity in selectedEntities)
                {
                    undoObjects.Add(entity);
                    scnObjects.Add(entity);
                }

                foreach (Entity entity in Project.Project.Instance.Connections.GetConnectedWires(selectedEntities, designer.DesignerID, false))
                {
                    undoObjects.Add(entity);
                }

                if (Labels != null)
                {
                    foreach (Entity label in Labels)
                    {
                        undoObjects.Add(label);
                        scnObjects.Add(label);
                    }
                }

                // Undo must be captured before any entity is modified.
                undoRedo.CreateUndo(undoObjects);

                //remove the old selected entities and their labels
                OGdesigner.SceneRemove(scnObjects);


                bool productChanged = false;
                // A picked destination overrides any angle from the mouse or buttons.
                if (basepoint.Complete && destinationpoint.Complete)
                {
                    Angle = GetAngle(basepoint.Location, destinationpoint.Location);
                }
                foreach (Entity entity in selectedEntities)
                {

                    ProductInsert productInsert = entity as ProductInsert;

                    if (productInsert != null)
                    {
                        BlockDefinition bDef = designer.EntManager.SensorPatternMgr.GetProductBlockDef(productInsert.ProductID);
                        if (bDef != null)
                        {
                            // The top-left label position is measured before and after rotation,
                            // and every attribute basepoint is moved by the difference. For
                            // example, if it moves from (0,10) to (-10,0), each attribute shifts
                            // by (-10,-10).
                            Vector3 oldlabelLocation = ProductInsert.DetermineLabelLocationOnBounds(BlockAttribute.Position.TopLeft, bDef, productInsert);
                            entity.Rotate(basepoint.Location, Angle);
                            productChanged = true;
                            Vector3 delta = ProductInsert.DetermineLabelLocationOnBounds(BlockAttribute.Position.TopLeft, bDef, productInsert) - oldlabelLocation;

                            foreach (BlockAttribute atrribute in productInsert.Attributes.Values)
                            {
                                (productInsert.Attributes[atrribute.Label]).Basepoint = (atrribute.Basepoint + delta);
                            }
                        }
                    }
                    else
                    {
                        entity.Rotate(basepoint.Location, Angle);
                    }

                    if (designer.RFManager != null)
                    {
                        // RF calculations are cleared for rooms or entities with area properties,
                        // but only when results are not already dirty or a calculation is running.
                        if (!designer.RFManager.Dirty || designer.RFManager.calcsRunning)
                        {
                            if (entity is Room || Project.Project.Instance.RFProperties.GetAreaProperties(designer.DesignerID, entity.ID) != null)
                                designer.EntManager.RaiseClearRFCalcs();
                        }
                    }

                }

                if (productChanged)
                {
                    //use general ProductsUpdated event here
                    designer.EntManager.RaiseProductsUpdated(selectedEntities.OfType<ProductInsert>().ToList());
                    designer.EntManager.InvalidateLookups();

                    // Wire endpoints follow the rotated products; wires already in scnObjects are
                    // skipped because they are re-added at the end.
                    Entity[] wireEntities = Project.Project.Instance.Connections.UpdateConnectionEndPoints(designer.DesignerID, selectedEntities).Except(scnObjects).ToArray();
                    OGdesigner.SceneRemove(wireEntities);
                    OGdesigner.SceneAdd(wireEntities, true);
                }
                else if (selectedEntities.Any(x => x is Room))
                {
                    designer.EntManager.InvalidateLookups();

                    List<Entity> roomEntities = new List<Entity>();
                    roomEntities.AddRange(selectedEntities);
                    // Rooms whose lookup changed are redrawn, except undo objects, which are
                    // handled separately.
                    Entity[] roomDrawables = designer.EntManager.UpdateRoomsLookup(roomEntities).Except(undoObjects).ToArray();
                    if (roomDrawables.Length > 0)
                    {
                        OGdesigner.SceneRemove(roomDrawables);
                        OGdesigner.SceneAdd(roomDrawables, true);
                    }
                }


                foreach (IOutlineLabelController controller in Project.Project.Instance.GetRelevantLabelControllers(designer.DesignerID))
                {
                    // Each label controller is given the same base point and angle so linked
                    // labels stay in step with the selection.
                    controller.RotateSync(selectedEntities, designer.DesignerID, basepoint.Location, Angle);
                }

                if (designer.EntManager.WireLengthLabels.ShowWireLabels)
                {
                    // sync labels for wires
                    EntityChanges labelChanges = designer.EntManager.WireLengthLabels.SyncLabels(selectedEntities);
                    if (labelChanges.HasChanges)
                    {
                        Entity[] entitiesToDraw = labelChanges.CombinedModifiedAdded.Except(undoObjects).ToArray();
                        OGdesigner.SceneRemove(entitiesToDraw);
                        OGdesigner.SceneAdd(entitiesToDraw, true);
                    }
                }

                EntityChanges sensorChanges = designer.EntManager.SensorPatternMgr.UpdatePatterns(selectedEntities, false);


                // Pattern changes are redrawn, skipping undo objects to avoid drawing them twice.
                OGdesigner.SceneRemove(sensorChanges.CombinedRemovedModified.Except(undoObjects).ToArray());
                OGdesigner.SceneAdd(sensorChanges.CombinedModifiedAdded.Except(undoObjects).ToArray(), true);

                // Redo is captured only after every change, so it holds the rotated state that
                // matches the earlier undo.
                undoRedo.CreateRedo(undoObjects);
                CreateUndoItem();

                // Re-adds the rotated selection and labels that were removed before the rotation.
                OGdesigner.SceneAdd(scnObjects, true);

                Project.Project.Instance.RiserManager.regenerationRequired = true;

                Project.Project.Instance.ProdGroupManager.SetRefreshIfRequired(designer.DesignerID, undoObjects);
            }
            OGdesigner.PreviewEnd();

            // Reports the final Angle, which may come from the destination point, the mouse or the
            // buttons.
            RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{2} - Rotated {0} objects {1} degrees", selectionCount, Angle, StatusBarName));

            OGdesigner.Draw();
            return true;
        }
    }
}
