/*
 * Copies the selected objects into a rectangular grid of evenly spaced copies that spans from a
 * picked start point to a picked end point. The command moves through four steps: select objects,
 * keep selecting until a right-click, pick the base point, then pick the destination. Leaving
 * selection builds a block definition from the preview entities, and every mouse move after the
 * base point redraws one preview instance per grid cell. Execute makes the real copies with the
 * same grid code. It then brings room labels, sensor patterns, room lookups, risers and product
 * groups in line with the new entities.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using System.ComponentModel;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.ViewModifier;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Array by Spacing")]
    class Array : baseOpenGLCommand 
    {
        /// <summary>
        /// Backing value for xSpacing. The property setter rejects non-positive values, so once the
        /// constructor has run it stays above zero, and the division in ArrayBySpacing never
        /// divides by zero.
        /// </summary>
        private double _xspacing;
        private double _yspacing;
        public bool BySpacing;

        /// <summary>
        /// Preview IDs of the grid instances drawn by the previous mouse move. They are deleted and
        /// the list is cleared before each new set is drawn, so old previews do not pile up.
        /// </summary>
        List<int> blockInstanceId = new List<int>();
        SelectionStep select;
        BasepointStep basepoint;
        BasepointStep destinationpoint;
        /// <summary>
        /// Block built from previewEntities when selection ends. Preview BlockInserts refer to it,
        /// and ResetPreview sets it back to null.
        /// </summary>
        BlockDefinition blockDef;
        /// <summary>
        /// Display block shown once as the preview source. Every preview BlockInstance refers to it
        /// by AppId, so it is created only when null.
        /// </summary>
        Display.Entities.Block baseBlock;
        /// <summary>
        /// Maps each zone whose outline is selected to its label and outline entities. It is
        /// rebuilt by UpdateSelectedEntsForZones and passed to CopyEnts so zone parts are copied
        /// with the selection.
        /// </summary>
        Dictionary<Zone, List<Entity>> zonesToCopy;
        protected OpenGLDesigner.PickPointData currentPickPoint;
        protected List<OpenGLDesigner.PickPointData> pickPointDatas = new List<OpenGLDesigner.PickPointData>();

        public Array(OpenGLDesigner designer):base (designer)
        {
            _id = (int)StepCommandsList.Array;
            _name = "Array";
            _shortcutKey = "array";
            StatusBarName = "ARRAY BY SPACING";
            showEndButton = true;
            focusOpenGLStart = false;

            DefineSteps();

            // By Spacing Information
            BySpacing = true;
            // These go through the property setters. A value of zero or less would be ignored and
            // leave the field at 0.
            xSpacing = 8;
            ySpacing = 8;
        }

        [Browsable(true), DisplayName("Col Spacing"), Description("Zone name")]
        public double xSpacing
        {
            get { return _xspacing; }
            // Non-positive input is silently dropped, and the previous spacing is kept.
            set { if (value > 0) _xspacing = value; }
        }

        [Browsable(true), DisplayName("Row Spacing"), Description("Zone name")]
        public double ySpacing
        {
            get { return _yspacing; }
            set { if (value > 0) _yspacing = value; }
        }

        private void DefineSteps()
        {
            select = new SelectionStep(this, StatusTypes.Input, string.Format("{0} - Left-click to select objects to array", StatusBarName), "Select");
            // The repeat step keeps the user in selection until a right-click. HandleMouseUp then
            // jumps straight to stepID 2, which is the basepoint step.
            RepeatStep repeatselect = new RepeatStep(select, this, StatusTypes.InputPicked, string.Format("{1} - {0} object(s) selected, select more or right-click to continue", selectionCount, StatusBarName), "GetBasepoint");
            basepoint = new BasepointStep(this, StatusTypes.InputPicked, string.Format("{1} - Left-click start point for array of {0} objects", selectionCount, StatusBarName), "GetBasepoint");
            destinationpoint = new BasepointStep(this, StatusTypes.InputPicked, string.Format("{0} - Left-click end point for array", StatusBarName), "GetBasepoint");

            // The list order defines step indexes: 0 select, 1 repeat select, 2 basepoint, 3
            // destination. HandleMouseUp and Start hard-code index 2.
            steps = new List<OperationStep>() { select, repeatselect, basepoint, destinationpoint };
        }


        protected override void StepCompleted()
        {
            if (select.Complete)
            {
                OGdesigner.SelectedAdd(selectedEntities);
                OGdesigner.Draw();
            }
            // Runs when the basepoint step has been entered but not finished. If the selection
            // ends up empty at that point, the command cancels instead of asking for a point.
            if (!basepoint.Complete && currentStep == basepoint)
            {
                Project.Project.Instance.UI.RaiseRemoveSelectedPageItems(this);
                if (selectedEntities.Count <= 0)
                {
                    Cancel();
                }
            }
        }

        public override void ResetPreview()
        {
            base.ResetPreview();
            blockDef = null;
            baseBlock = null;
            OGdesigner.PreviewEnd();
        }

        public override bool HandleMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            // if selection Step is true
            if (currentStep == select && e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // A right-click with nothing selected finishes the command. Execute does no
                // copying here because the basepoint is not complete.
                if (selectionCount == 0)
                    return Execute();
                else
                {
                    // The zone expansion runs before the preview entities are built, so that zone
                    // labels and outlines appear in the block preview and in the copies.
                    UpdateSelectedEntsForZones();
                    stepID = 2;
                    currentStep = steps[stepID];
                    CreatePreviewEntities();
                    blockDef = new BlockDefinition(OGdesigner.PreviewId(), previewEntities);
                    StepCompleted();
                    currentStep.Begin();
                }
            }
            else
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    return Execute();
                }
                else if (currentStep != select && e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    // The point data is only picked again here when no hover has produced one. The
                    // chosen point is stored so later picks can snap against it.
                    if (currentPickPoint == null)
                        currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas, null);
                    pickPointDatas.Add(currentPickPoint);
                }

                return base.HandleMouseUp(e);
            }
            return false;
        }

        public override bool HandleMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            //  2ND STEP UNTIL THE COMMAND IS FINISHED (WHICH IS 4TH STEP)
            if (basepoint.Complete)
            {
                OGdesigner.PreviewStartFrame();
                currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
                PickPointDisplay(currentPickPoint);
                OGdesigner.PickPointAdd(pickPointDatas);
                DrawCursorPickPoint(currentPickPoint, e);

                // The display block is built once and reused on later moves until ResetPreview
                // clears it.
                if (baseBlock == null)
                {
                    List<Display.Entities.Entity> blocks = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
                    baseBlock = blocks.FirstOrDefault() as Display.Entities.Block;
                    OGdesigner.PreviewAdd(baseBlock);
                }


                if (baseBlock != null)
                {
                    // remove prewiews of destination arrays if needed
                    if (blockInstanceId.Count > 0)
                    {
                        for (int i = 0; i < blockInstanceId.Count; i++)
                        {
                            OGdesigner.PreviewDelete(blockInstanceId[i]);
                        }
                        blockInstanceId.Clear();
                    }

                    // Calculating new array prewiews
                    List<Entity> blockinserts = CreateArray(basepoint.Location, currentPickPoint.Point, true);
                    for (int i = 0; i < blockinserts.Count; i++)
                    {
                        blockInstanceId.Add(OGdesigner.PreviewId());
                        var binsert = (BlockInsert)blockinserts[i];
                        // In preview mode, each BlockInsert's Basepoint holds only the grid offset
                        // from ArrayBySpacing. The instance is placed at that offset and draws
                        // baseBlock's geometry.
                        var instance = new Display.Entities.BlockInstance(blockInstanceId[i], OpenGLDesigner.EntityConvert.toPlane(binsert.Basepoint), baseBlock.AppId);
                        OGdesigner.PreviewAdd(instance);
                    }
                }

                OGdesigner.Draw();
                base.RaiseCommandStatusChanged(StatusTypes.InputPicked, string.Format("{1} - Left-click end point for array - Displacement: {0}", OGdesigner.ConvertPixelLocTo3D(e.X, e.Y) - basepoint.Location, StatusBarName));
                return true;
            }
            else
                return base.HandleMouseMove(e);          
        }

        private List<Entity> CreateArray(Vector3 start, Vector3 end, bool isPreview)
        {
            List<Entity> blockinserts = new List<Entity>();
            // Gets the list from ArrayBySpacing. The empty list created on the line above is
            // replaced and never used.
            blockinserts = ArrayBySpacing(start, end, isPreview);

            return blockinserts;
        }

        private void UpdateSelectedEntsForZones()
        {
            // Get Selected Ents
            List<Entity> addedLabels = new List<Entity>();
            // Test if Zones are Selected too
            zonesToCopy = new Dictionary<Zone, List<Entity>>();

            // Only entities recognised as zone outlines in this designer add entries. Each zone is
            // registered once, even if several of its outlines are selected.
            foreach (Entity sel in this.selectedEntities)
            {
                // check if its Outline
                Zone zo = Project.Project.Instance.ZoneManager.GetZoneFromOutline(sel, this.designer.DesignerID);
                if (zo != null)
                {
                    if (!(zonesToCopy.Keys.Contains(zo)))
                    {
                        zonesToCopy.Add(zo, new List<Entity>());

                        if (zo.LabelText != null)
                        {
                            zonesToCopy[zo].Add(zo.LabelText);
                            // Entities that are not yet selected are collected apart from the
                            // selection. This keeps selectedEntities unchanged while the foreach
                            // walks it, and they are appended after the loop.
                            if (!selectedEntities.Contains(zo.LabelText))
                                addedLabels.Add(zo.LabelText);
                        }
                        if (zo.OutlineIDs.Count > 0)
                        {
                            foreach (int a in zo.OutlineIDs)
                            {
                                Entity av = this.designer.EntManager.GetEntity(a);
                                if (av != null)
                                {
                                    zonesToCopy[zo].Add(av);
                                    if (!selectedEntities.Contains(av))
                                        addedLabels.Add(av);
                                }
                            }
                        }
                    }
                }
            }
            foreach (var item in addedLabels)
            {
                selectedEntities.Add(item);
            }
        }

        private List<Entity> ArrayBySpacing(Vector3 start, Vector3 end, bool isPreview)
        {            
            // The displacement sign sets the grid direction, and the spacing sets the step.
            // Dragging left or down mirrors the grid, and a zero difference counts as positive.
            double _dx = (end.X - start.X);
            int nx = (_dx < 0.0) ? -1 : +1;
            double _dy = (end.Y - start.Y);
            int ny = (_dy < 0.0) ? -1 : +1;

            List<Entity> blockinserts = new List<Entity>();

            // These counts are fractional. With dx = -20 and xSpacing 8, cols is 2.5, so i takes
            // 0, 1 and 2, giving X offsets 0, -8 and -16. A partial last gap makes no extra
            // column.
            double cols = Math.Abs(_dx) / xSpacing;
            double rows = Math.Abs(_dy) / ySpacing;

            // Copy
            for (int i = 0; i <= cols; i++)
            {
                for (int j = 0; j <= rows; j++)
                {
                    // Do not include the 0,0 instance
                    if (!(j == 0 && i == 0))
                    {
                        if (isPreview)
                        {
                            var bi = new BlockInsert(OGdesigner.PreviewId() + 1, new Vector3(i * xSpacing * (nx), j * ySpacing * (ny), 0), blockDef);
                            bi.Color = previewColor;
                            blockinserts.Add(bi);
                        }
                        else
                        {
                            // CopyEnts takes the list by ref. Whatever it leaves in the list
                            // becomes selectedEntities, so each later cell copies from that
                            // updated set.
                            List<Entity> snapshot = selectedEntities.ToList();
                            blockinserts.AddRange(designer.EntManager.CopyEnts(ref snapshot, new Vector3(i * xSpacing * (nx), j * ySpacing * (ny), 0), true, zonesToCopy));
                            selectedEntities = snapshot.ToHashSet();
                        }
                    }
                }
            }

            return blockinserts;
        }

        public override void Start()
        {
            base.RaiseCommandStatusChanged(StatusTypes.Started, string.Format("{0} - Command Started", StatusBarName));
            // With no preselection, the command starts at the select step. Otherwise it skips to
            // the basepoint step using the same preparation as a right-click during selection.
            if (selectedEntities.Count() == 0)
                stepID = 0;
            else
            {
                if (!basepoint.Complete && currentStep == basepoint)
                {
                    Project.Project.Instance.UI.RaiseRemoveSelectedPageItems(this);
                    if (selectedEntities.Count <= 0)
                    {
                        Cancel();
                        return;
                    }
                }
                UpdateSelectedEntsForZones();

                this.OGdesigner.SelectedAdd(selectedEntities);
                this.OGdesigner.Draw();
                stepID = 2;
                basepoint.hint = string.Format("{1} - Left-click start point to array {0} objects", selectionCount, StatusBarName);
                CreatePreviewEntities();
                blockDef = new BlockDefinition(OGdesigner.PreviewId(), previewEntities);
            }
            // stepID is 0 or 2 here, depending on whether objects were already selected.
            currentStep = steps[stepID];
            currentStep.Begin();

        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            this.OGdesigner.SelectedClear();
            // Copies are made only after both points have been picked. Otherwise Execute just
            // clears the preview and reports Finished.
            if (selectedEntities != null && basepoint.Complete && destinationpoint.Complete)
            {
                undoRedo.CreateUndo(null);

                List<Entity> blockinserts = new List<Entity>();
                blockinserts = CreateArray(basepoint.Location, destinationpoint.Location, false);
                // Room label syncing may create extra entities for the copies. They are added to
                // blockinserts so they are added to the scene, undone and redone with the copies.
                var changes = this.designer.EntManager.RoomLabels.ArraySync(this.selectedEntities,blockinserts);
                blockinserts.AddRange(changes.Added);

                OGdesigner.SceneAdd(blockinserts, true);
                // The selection is cleared here. Because of this, the Except below and the later
                // AddRange of selectedEntities have no effect.
                selectedEntities.Clear();

                // Update Sensor Patterns ... new to all sensors in array... and cutouts that intersect these sensors.
                var ch = this.designer.EntManager.SensorPatternMgr.UpdatePatterns(blockinserts);
                OGdesigner.SceneRemove(ch.CombinedRemovedModified);
                // Entities removed or modified by the pattern update are taken out of the scene
                // first, then the modified and new ones are added back.
                OGdesigner.SceneAdd(ch.CombinedModifiedAdded.Except(selectedEntities).ToArray(), true);

                undoRedo.CreateRedo(blockinserts);
                CreateUndoItem();
                designer.EntManager.RaiseProductsUpdated(blockinserts.OfType<ProductInsert>().ToList());

                List<Entity> updatedEnts = new List<Entity>();
                updatedEnts.AddRange(blockinserts);
                updatedEnts.AddRange(selectedEntities);
                // Rooms are refreshed only in the default view. Each containing room is removed
                // and added again so the scene picks up the new products inside it.
                if (this.designer.ViewManager != null && this.designer.ViewManager.ActiveView == Scenes.Default)
                {
                    // check if all updated products are in rooms
                    HashSet<Entity> updatedRooms = new HashSet<Entity>();
                    foreach (var item in blockinserts.OfType<ProductInsert>())
                    {
                        var room = designer.EntManager.GetSmallestContainingRoom(item);
                        if (room != null)
                        {
                            updatedRooms.Add(room);
                        }
                    }

                    updatedEnts.AddRange(updatedRooms);
                    OGdesigner.SceneRemove(updatedRooms);
                    OGdesigner.SceneAdd(updatedRooms, true);
                }

                // Any room lookup entities this returns are removed from the scene and added again
                // to redraw them.
                var removedLoopups = this.designer.EntManager.UpdateRoomsLookup(updatedEnts);
                if (removedLoopups.Count > 0)
                {
                    OGdesigner.SceneRemove(removedLoopups.ToArray());
                    OGdesigner.SceneAdd(removedLoopups.ToArray(), true);
                }

                //Mark Risers for Regeneration
                Project.Project.Instance.RiserManager.regenerationRequired = true;

                //Refresh product groups if required.
                Project.Project.Instance.ProdGroupManager.SetRefreshIfRequired(this.designer.DesignerID, blockinserts);
            }

            // Reached on every path, so the command always reports Finished and returns true.
            base.RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Command Finished", StatusBarName));
            OGdesigner.Draw();
            designer.UI.RaiseDesignerPropsChanged(designer);
            return true;
        }
    }
}
