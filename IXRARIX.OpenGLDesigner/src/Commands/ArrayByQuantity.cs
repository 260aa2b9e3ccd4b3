/*
 * Copies a selection into a grid of Columns by Rows cells that runs from a picked start point
 * toward a picked end point, with the original staying in the first cell. The user selects
 * entities and right-clicks, or starts with a selection, which skips ahead. The user then picks
 * the start point, and every later mouse move rebuilds a preview of block instances, one for each
 * other cell, all sharing one display block built from the preview entities. Zone outlines and
 * labels pulled into the selection are collected per zone and passed along with every copy.
 * Execute makes the real copies, then updates room labels, sensor patterns, rooms, riser and
 * product-group state, with undo and redo recorded around the change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner;
using IXRARIX.Common;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    using ViewModifier = IXRARIX.BaseDesigner.ViewModifier;
    [DisplayName("Array by Quantity")]
    class ArrayByQuantity : baseOpenGLCommand
    {
        /// <summary>
        /// The steps sit at indices 0 to 3 of steps, with the repeat step at 1, so setting stepID
        /// to 2 jumps straight to the basepoint step.
        /// </summary>
        private SelectionStep select;
        private BasepointStep basepoint;
        private BasepointStep destinationpoint;
		/// <summary>
		/// Snapped point under the cursor, refreshed on every mouse move once the start point is
		/// set; a left click adds it to pickPointDatas, which is handed back to PickGetPointData on
		/// later picks.
		/// </summary>
		protected OpenGLDesigner.PickPointData currentPickPoint;
		protected List<OpenGLDesigner.PickPointData> pickPointDatas = new List<OpenGLDesigner.PickPointData>();
        /// <summary>
        /// Filled by UpdateSelectedEntsForZones: each zone touched by the selection, mapped to its
        /// label and outline entities, and passed to CopyEnts for every grid cell.
        /// </summary>
        private Dictionary<Zone, List<Entity>> zonesToCopy;
        /// <summary>
        /// Block made from previewEntities when the start point step begins; the preview
        /// BlockInserts from ArrayByCount refer to it, and ResetPreview clears it.
        /// </summary>
        private BlockDefinition blockDef = null;
        /// <summary>
        /// Display block converted once per preview; every cell's preview instance refers to its
        /// AppId.
        /// </summary>
        private Display.Entities.Block baseBlock = null;
        /// <summary>
        /// Preview IDs of the instances drawn on the last mouse move, deleted before the next set
        /// is added so stale cells don't remain on screen.
        /// </summary>
        private List<int> blockInstanceId = new List<int>();
        public bool BySpacing;

        /// <summary>
        /// Defaults to 3 columns by 2 rows, which gives five copies besides the original.
        /// </summary>
        public ArrayByQuantity(OpenGLDesigner designer) : base(designer)
        {
            _id = 27;
            _name = "ArrayByQuantity";
            _shortcutKey = "array";
            StatusBarName = "ARRAY BY QUANTITY";
            showEndButton = true;
            focusOpenGLStart = false;
            // Define our Steps
            DefineSteps();
            BySpacing = false;
            XCount = 3;
            YCount = 2;
        }
        /// <summary>
        /// Column count, original included; the x span is divided by it, and a value of zero or
        /// less makes the loop produce no copies.
        /// </summary>
        [Browsable(true), DisplayName("Columns"), Description("Zone name")]
        public int XCount { get; set; }

        /// <summary>
        /// Row count, handled like XCount along y.
        /// </summary>
        [Browsable(true), DisplayName("Rows"), Description("Zone name")]
        public int YCount { get; set; }

        /// <summary>
        /// Use this method to define our various steps. A step is where the command 
        /// awaits a particular input and then uses that input to perform an operation.
        /// </summary>
        private void DefineSteps()
        {
            select = new SelectionStep(this, StatusTypes.Started, string.Format("{0} - Left-click to select objects to array", StatusBarName), "Select");
            RepeatStep repeat = new RepeatStep(select, this, StatusTypes.Prompt, string.Format("{1} - {0} object(s) selected, select more or right-click to continue", selectionCount, StatusBarName), "GetBasepoint", 1);

            // selectionCount is read when the steps are defined, which is why StepCompleted and
            // Start rewrite basepoint.hint later with the current count.
            basepoint = new BasepointStep(this, StatusTypes.Prompt, string.Format("{1} - Left-click start point for array of {0} objects", selectionCount, StatusBarName), "GetBasepoint");

            destinationpoint = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click end point for array", StatusBarName), "GetBasepoint");

            // Add the steps to our list
            steps = new List<OperationStep> { select, repeat, basepoint, destinationpoint };
        }
        /// <summary>
        /// Drops the block definition and display block so the next preview rebuilds them, then
        /// ends the designer preview.
        /// </summary>
        public override void ResetPreview()
        {
            base.ResetPreview();
            blockDef = null;
            baseBlock = null;
            OGdesigner.PreviewEnd();
        }
        /// <summary>
        /// After selection, highlights the selected entities and refreshes the start point hint; on
        /// reaching an unfinished start point step, page items are removed from the selection and
        /// the command cancels if nothing remains.
        /// </summary>
        protected override void StepCompleted()
        {
            if (select.Complete)
            {
                OGdesigner.SelectedAdd(selectedEntities);
                OGdesigner.Draw();
                basepoint.hint = string.Format("{1} - Left-click start point for array of {0} objects", selectionCount, StatusBarName);
            }
            if ((!basepoint.Complete) && currentStep == basepoint)
            {
                IXRARIX.Project.Project.Instance.UI.RaiseRemoveSelectedPageItems(this);
                if (selectedEntities.Count <= 0)
                {
                    Cancel();
                }
            }
        }

        /// <summary>
        /// This method recieves MouseUp events.
        /// </summary>
        /// <param name="e"></param>
        /// <returns>True if the screen needs to be redrawn.</returns>
        public override bool HandleMouseUp(MouseEventArgs e)
		{
			// Right-click while selecting ends selection: with nothing chosen it executes, which
			// finishes without copying because no points are set; otherwise it jumps past the
			// repeat step to the start point.
			if (currentStep == select && e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (selectionCount == 0) { return Execute(); }
                stepID = 2;
                    //switch to basepoint specification
                UpdateSelectedEntsForZones();
                currentStep = steps[stepID];
                // Zone expansion has already run, so the preview entities and the block include
                // the added outlines and labels.
                CreatePreviewEntities();
                blockDef = new BlockDefinition(OGdesigner.PreviewId(), previewEntities);
                StepCompleted();
                currentStep.Begin();
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // Right-click in any later step finishes the command.
                return Execute();
            }
			else
			{            
				// Left clicks after selection record the snapped point, reusing the one from the
				// last mouse move and computing it here only if there has been no move yet.
				if (currentStep != select && e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					if (currentPickPoint == null)
					{
						currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas, null);
					}
					pickPointDatas.Add(currentPickPoint);
				}
				return base.HandleMouseUp(e);
			}
            // Reached only after the jump to the start point step, so no redraw is requested here.
            return false;
        }

        /// <summary>
        /// Handles preview operations. Called automatically by different
        /// parts of the system. Don't have to call this method directly.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // Until the start point is set, moves go to the base handler; afterwards each move
            // redraws the whole grid preview.
            if (basepoint.Complete)            
            {
				OGdesigner.PreviewStartFrame();

				currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas, null);
				PickPointDisplay(currentPickPoint);
				OGdesigner.PickPointAdd(pickPointDatas);

				DrawCursorPickPoint(currentPickPoint, e);

                // Converted only once per preview, since ResetPreview is what sets it back to
                // null.
                if (baseBlock == null)
                {
                    var entities = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
                    baseBlock = entities.FirstOrDefault() as Display.Entities.Block;
                    OGdesigner.PreviewAdd(baseBlock);
                }
                
                if(baseBlock != null)
                {
                    if (blockInstanceId.Count > 0)
                    {
                        for (int j = 0; j < blockInstanceId.Count; j++)
                        {
                            OGdesigner.PreviewDelete(blockInstanceId[j]);
                        }
                        blockInstanceId.Clear();
                    }

                    // Cell offsets run from the start point to the snapped cursor; each instance
                    // is placed at the insert's basepoint, which is the bare offset and not start
                    // plus offset, under a fresh preview ID.
                    var previewList = CreateArray(basepoint.Location, currentPickPoint.Point, true);
                    for (int i = 0;i < previewList.Count; i++)
                    {
                        blockInstanceId.Add(OGdesigner.PreviewId());
                        BlockInsert bi = (BlockInsert)previewList[i];
                        var blockInst = new Display.Entities.BlockInstance(blockInstanceId[i], OpenGLDesigner.EntityConvert.toPlane(bi.Basepoint), baseBlock.AppId);
                        OGdesigner.PreviewAdd(blockInst);
                    } 
                }

                OGdesigner.Draw();
                // The displacement shown uses the raw cursor position converted to 3D, not the
                // snapped pick point.
                RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{1} - Left-click end point for array - Displacement: {0}", (OGdesigner.ConvertPixelLocTo3D(e.X, e.Y) - basepoint.Location), StatusBarName));                
                return true;
            }
			return base.HandleMouseMove(e);
        }

        /// <summary>
        /// Shared by preview and final copying; it forwards to ArrayByCount.
        /// </summary>
        private List<Entity> CreateArray(Vector3 start, Vector3 end, bool isPreview)
        {
            return ArrayByCount(start, end, isPreview);
        }

        /// <summary>
        /// For each selected entity that is a zone outline, records the zone once with its label
        /// and every outline ID that still resolves to an entity, and queues any of them not yet
        /// selected. For example, selecting one of a zone's three outlines pulls in the other two
        /// and the label. The queued ones are added after the loop so selectedEntities is not
        /// modified while it is being enumerated.
        /// </summary>
        private void UpdateSelectedEntsForZones()
        {
            var toAdd = new List<Entity>();
            zonesToCopy = new Dictionary<Zone, List<Entity>>();
            
            foreach (var entity in selectedEntities)
            {
                Zone z = IXRARIX.Project.Project.Instance.ZoneManager.GetZoneFromOutline(entity, designer.DesignerID);
                if (z != null)
                {
                    if (!zonesToCopy.Keys.Contains(z))
                    {
                        zonesToCopy[z] = new List<Entity>();
                        if (z.LabelText != null)
                        {
                            zonesToCopy[z].Add(z.LabelText);
                            if (!selectedEntities.Contains(z.LabelText))
                            {
                                toAdd.Add(z.LabelText);
                            }
                        }
                        if (z.OutlineIDs.Count > 0)
                        {
                            foreach (int ID in z.OutlineIDs)
                            {
                                
                                Entity e = designer.EntManager.GetEntity(ID);
                                if (e != null)
                                {
                                    zonesToCopy[z].Add(e);
                                    if (!selectedEntities.Contains(e))
                                    {
                                        toAdd.Add(e);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            foreach (var entity in toAdd)
            {
                selectedEntities.Add(entity);
            }
        }

        private List<Entity> ArrayByCount(Vector3 start, Vector3 end, bool isPreview)
        {
            // Spacing is the span divided by the count, with the sign kept apart. Example: start
            // (0,0), end (30,20), 3 columns and 2 rows give spacings of 10 and 10, so copies sit
            // at offsets (0,10), (10,0), (10,10), (20,0) and (20,10), and the last column is one
            // spacing short of the end point.
            double displacementX = Math.Abs((end.X - start.X) / (XCount));
            var signOfX = end.X - start.X < 0 ? -1 : 1;
            double displacementY = Math.Abs((end.Y - start.Y) / (YCount));
            var signOfY = end.Y - start.Y < 0 ? -1 : 1;
            var entityList = new List<Entity>();
            for (var i = 0; i < XCount; i++)
            {
                for (var j = 0; j < YCount; j++)
                {
                    if (i == 0 && j == 0) continue; //don't copy the original items
                    if (isPreview)
                    {
                        // Preview cells are BlockInserts of blockDef; HandleMouseMove reads only
                        // their basepoints.
                        var instance = new BlockInsert(OGdesigner.PreviewId() + 1, new Vector3(i * displacementX * signOfX, j * displacementY * signOfY, 0), blockDef);
                        instance.Color = previewColor;
                        entityList.Add(instance);
                        
                    }
                    else
                    {
                        // Copies the whole current selection for this cell; CopyEnts gets the list
                        // by reference, and whatever it leaves there becomes the selection for the
                        // next cell.
                        var toCopy = selectedEntities.ToList();
                        entityList.AddRange(OGdesigner.EntManager.CopyEnts(ref toCopy, new Vector3(i * displacementX * signOfX, j * displacementY * signOfY, 0), true, zonesToCopy));
                        selectedEntities = toCopy.ToHashSet();
                    }
                }
            }
            return entityList;
        }

        /// <summary>
        /// With an existing selection, skips to the start point step after the same page-item
        /// removal, zone expansion and preview setup that a right-click in the selection step does;
        /// otherwise it begins at selection.
        /// </summary>
        public override void Start()
        {
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Started, string.Format("{0} - Command Started", StatusBarName));
            //if user has some entities selected then skip over first step
            if(selectedEntities.Count() == 0)
            {
                stepID = 0; // no selected so need to do that part first
            }
            else
            {
                IXRARIX.Project.Project.Instance.UI.RaiseRemoveSelectedPageItems(this);
                if (selectedEntities.Count <= 0)
                {
                    Cancel();
                    return;
                }
                UpdateSelectedEntsForZones();
                OGdesigner.SelectedAdd(selectedEntities);
                OGdesigner.Draw();
                stepID = 2;
                basepoint.hint = string.Format("{1} - Left-click start point to array {0} objects", selectionCount, StatusBarName);
                //calculate preview Entities and store them.
                CreatePreviewEntities();
                blockDef = new BlockDefinition(OGdesigner.PreviewId(), previewEntities);
            }
            currentStep = steps[stepID];
            currentStep.Begin();

            //Highlight the Columns property on the property panel as this is the only one that works with the arrow keys
            designer.PropertyPanel.SelectPropertyText("Columns", StatusBarName);
        }

        /// <summary>
        /// Always ends the command and returns true; copies are made only when both points are set,
        /// so an earlier right-click finishes with no changes.
        /// </summary>
        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            //clear the selected Entities before drawing
            OGdesigner.SelectedClear();
            if (selectedEntities != null && basepoint.Complete && destinationpoint.Complete)
            {
                undoRedo.CreateUndo(null);

                var arrayed = CreateArray(basepoint.Location, destinationpoint.Location, false);

                // New room label fields from the sync join the arrayed list, so they are added to
                // the scene, recorded for redo and used in room recalculation along with the
                // copies.
                var fields = designer.EntManager.RoomLabels.ArraySync(selectedEntities, arrayed);
                arrayed.AddRange(fields.Added);

                //this adds the actual Entities
                OGdesigner.SceneAdd(arrayed, true);

                // clear the selection
                selectedEntities.Clear();

                //create pattern entIDs for new Entities
                var updatedPatterns = designer.EntManager.SensorPatternMgr.UpdatePatterns(arrayed);

                // Removed or modified pattern entities leave the scene before the modified and
                // added ones go back in.
                OGdesigner.SceneRemove(updatedPatterns.CombinedRemovedModified);
                //this is after as otherwise the patterns are removed as well
                OGdesigner.SceneAdd(updatedPatterns.CombinedModifiedAdded.Except(selectedEntities).ToArray(), true);

                undoRedo.CreateRedo(arrayed);
                CreateUndoItem(null);

                designer.EntManager.RaiseProductsUpdated(arrayed.OfType<ProductInsert>().ToList());

                List<Entity> toRecalculateRooms = new List<Entity>();
                toRecalculateRooms.AddRange(arrayed);
                toRecalculateRooms.AddRange(selectedEntities);

                // In the RCP view, rooms holding copied products are removed and re-added so they
                // regenerate, and the HashSet keeps each room to one entry.
                if (designer.ViewManager != null && designer.ViewManager.ActiveView == ViewModifier.Scenes.RCP)
                {
                    HashSet<Entity> roomsWithProducts = new HashSet<Entity>();
                    foreach (ProductInsert productInsert in arrayed.OfType<ProductInsert>())
                    {
                        Room roomContainingInsert = designer.EntManager.GetSmallestContainingRoom(productInsert);
                        if (roomContainingInsert != null)
                        {
                            roomsWithProducts.Add(roomContainingInsert);
                        }
                    }
                    toRecalculateRooms.AddRange(roomsWithProducts);

                    //need to have rooms with that product removed from scene for regeneration
                    OGdesigner.SceneRemove(roomsWithProducts);
                    OGdesigner.SceneAdd(roomsWithProducts, true);
                }

                // Rooms returned by the lookup update are re-added in the same way.
                List<Room> roomsToAdd = designer.EntManager.UpdateRoomsLookup(toRecalculateRooms);
                if (roomsToAdd.Count > 0)
                {
                    //need to have rooms with that product removed from scene for regeneration
                    OGdesigner.SceneRemove(roomsToAdd.ToArray());
                    OGdesigner.SceneAdd(roomsToAdd.ToArray(), true);
                }
                //since we have changed the riser layout we need to flag the regeneration flag to true
                IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired = true;
                IXRARIX.Project.Project.Instance.ProdGroupManager.SetRefreshIfRequired(designer.DesignerID, arrayed);
            }
            RaiseCommandStatusChanged(StatusTypes.Ended, string.Format("{0} - Command Finished", StatusBarName));
            OGdesigner.Draw();

            designer.UI.RaiseDesignerPropsChanged(designer);
            
            return true;
        }
    }
}
