/*
 * Mirrors a set of drawing entities across a line picked with two points, and leaves the originals
 * in place. Step order is fixed by the `steps` list: selection, repeat, basepoint, then the second
 * point. `Start` or a right-click in the selection step jumps straight to the basepoint step when
 * a selection exists. After the basepoint is picked, each mouse move rebuilds a preview of
 * mirrored deep copies. `Execute` copies the selection in place, mirrors only the new copies,
 * refreshes dependent sensor patterns and rooms, and records undo and redo before `Reset` returns
 * the command to step 0.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.Project;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class Mirror : baseOpenGLCommand
    {
        #region Non-Serialized Variables

        #region (Command Variables Not To Serialize)
        #endregion

        #region (Step Variables Not To Serialize)
        /// <summary>
        /// Step objects are held in fields so that the hooks can compare `currentStep` against them
        /// and read `Complete` and `Location` after each step finishes.
        /// </summary>
        private SelectionStep select = null;
        private BasepointStep basepoint = null;
        private BasepointStep destinationpoint = null;
        private RepeatStep repeat = null;
        #endregion

        #endregion

        #region (Preview Variables Not To Serialize)
        /// <summary>
        /// Point picked under the cursor on the latest mouse move; a left mouse up reuses it
        /// instead of picking again.
        /// </summary>
        protected OpenGLDesigner.PickPointData currentPickPoint = null;
        protected List<OpenGLDesigner.PickPointData> pickPointDatas = new List<OpenGLDesigner.PickPointData>();
        private Vector3 lastLocation;
        /// <summary>
        /// Block references of the selected block inserts, gathered on the first mouse move after
        /// the basepoint and added to every preview frame.
        /// </summary>
        private Entity[] ReferencedBlocks = null;
        #endregion

        #region Constructor

        public Mirror(OpenGLDesigner designer) : base(designer)
        {
            //Set Command/Preview Properties
            _id = 5;
            _name = "Mirror";

            //Convenience Properties. Nontrivial/not necessary
            this.StatusBarName = "MIRROR";
            this.showEndButton = true;

            //Define Operation
            DefineSteps();
        }

        #endregion

        #region Properties

        /// <summary>
        /// True once the basepoint step has finished; until then mouse moves fall through to the
        /// base command.
        /// </summary>
        private bool basepointPicked
        {
            get
            {
                if (basepoint != null && basepoint.Complete)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Difference from the basepoint to the second point, flattened to the drawing plane; for
        /// example base (1,2,3) and second point (4,6,9) give (3,4,0). Both steps must already have
        /// a `Location`.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Distance")]
        [Description("Distance to Move")]
        public Vector3 Distance
        {
            get
            {
                var distance = destinationpoint.Location - basepoint.Location;
                distance.Z = 0.0; //keep in plane
                return distance;
            }
        }

        #endregion

        #region Methods

        #region Operations

        private void DefineSteps()
        {
            // Index 0 in `steps`; `Start` and `Reset` return to this index when nothing is
            // selected.
            select = new SelectionStep(this, BaseCommand.StatusTypes.CommandStarted, String.Format("{1} - {0} object(s) selected, select more or right-click - Press Control + left-click to deselect an object", selectionCount, StatusBarName), "Select");

            // Index 1, built around the selection step; a right-click that ends the selection
            // skips it by setting `stepID` to 2.
            repeat = new RepeatStep(select, this, BaseCommand.StatusTypes.GetPoint, String.Format("{1} - {0} object(s) selected, select more or right-click - Press Control + left-click to deselect an object", selectionCount, StatusBarName), StepTypes.GetBasepoint.ToString(), 1);
            
            // Index 2, the first point of the mirror line; the hint is rewritten in
            // `StepCompleted` and `Start` as the selection count changes.
            basepoint = new BasepointStep(this, BaseCommand.StatusTypes.GetPoint, String.Format("{1} - Left-click start point to move {0} objects", selectionCount, StatusBarName), StepTypes.GetBasepoint.ToString());
            // Index 3, the second point; its reference points receive the basepoint once the
            // basepoint is complete, so snapping can use it.
            destinationpoint = new BasepointStep(this, BaseCommand.StatusTypes.GetPoint, String.Format("{0} - Left-click destination point for move", StatusBarName), StepTypes.GetBasepoint.ToString());

            steps = new List<OperationStep>() { select, repeat, basepoint, destinationpoint };
        }

        /// <summary>
        /// Runs after each step finishes and pushes `selectedEntities` back into the designer's
        /// highlighted selection, so the view matches what the command will mirror.
        /// </summary>
        protected override void StepCompleted()
        {
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(selectedEntities);
            OGdesigner.Draw();

            if (!basepoint.Complete)
            {
                basepoint.hint = String.Format("{1} - Select start point to move {0} objects", selectionCount, StatusBarName);
                // When the command has just entered the basepoint step, immovable wires and page
                // items are dropped from the selection, and an empty result cancels the command.
                if (currentStep == basepoint)
                {
                    RemoveImmovableWiresFromSelection();
                    IXRARIX.Project.Project.Instance.UI.RaiseRemoveSelectedPageItems(this); //prevent moving page items
                    if (selectedEntities.Count <= 0) Cancel();
                }
            }
            else
            {
                //preview will rotate around basepoint, dont include it in reference point selection
                 destinationpoint.ReferencePoints.Add(basepoint.Location);
            }

            //Update Hint Messages - Clears any updates from user in these fields
            select.hint = repeat.hint = String.Format("{1} - {0} object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object", selectedEntities.Count(), StatusBarName);
        }

        /// <summary>
        /// Returns the command to the selection step with no selection or preview, so the next run
        /// starts clean; `Cancel` and `Execute` both end here.
        /// </summary>
        private void Reset()
        {
            stepID = 0;
            previewEntities = null;
            selectedEntities.Clear();
            basepoint.Complete = false;
            OGdesigner.SelectedClear();
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();
        }

        #endregion

        #region Mouse Events

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // Before the basepoint exists there is nothing to preview, so the base command handles
            // the move.
            if (!basepointPicked) return base.HandleMouseMove(e);

            if (ReferencedBlocks == null)
            {
                ReferencedBlocks = GetReferencedBlocks();
            }

            // The preview is ended and restarted on every move, which discards the previous frame
            // before the new one is added.
            OGdesigner.PreviewEnd();
            OGdesigner.PreviewStart();
            if (ReferencedBlocks != null && ReferencedBlocks.Length > 0)
            {
                OGdesigner.PreviewAdd(ReferencedBlocks);
            }
            // Snapping uses the second step's reference points, which include the basepoint that
            // `StepCompleted` added.
            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, destinationpoint.ReferencePoints, null, null, null);
            PickPointDisplay(currentPickPoint);

            //Setup Preview Rubberband
            var points = new List<Vector3>();
            points.Add(basepoint.Location);
            points.Add(currentPickPoint.Point);
            var rubberbandEnt = new Polyline(OGdesigner.PreviewId(), points.ToArray());
            rubberbandEnt.Color = previewColor;
            OGdesigner.PreviewAdd(new Entity[] { rubberbandEnt });

            // At 999 selected entities the mirrored copies are previewed; at 1000 or more only the
            // rubberband line is shown.
            if (selectionCount < 1000) //dont try to move a large portion of the drawing. Siting Tool can have over 3000 entities when all showing
            {
                // Copies are rebuilt from the originals on each move, so mirroring does not build
                // up: each frame mirrors fresh copies across the line from the basepoint to the
                // cursor.
                CreatePreviewEntities(); //creates new instances of selected entities and adds them to previewEntities
                //Modify location of preview entities
                foreach (var entity in (IEnumerable<Entity>)previewEntities)
                {
                    entity.Mirror(basepoint.Location, currentPickPoint.Point); 
                }

                OGdesigner.PreviewAdd(previewEntities);
            }

            lastLocation = currentPickPoint.Point;

            OGdesigner.Draw();

            //Update Status Message
            base.RaiseCommandStatusChanged(BaseCommand.StatusTypes.GetPoint, String.Format("{1} - Left-click destination point for move - Displacement: {0}", (currentPickPoint.Point - basepoint.Location), StatusBarName));

            return true;
        }

        /// <summary>
        /// The hash set keeps a block reference shared by several inserts once; when no insert has
        /// a reference the array is empty and nothing extra is previewed.
        /// </summary>
        private Entity[] GetReferencedBlocks()
        {
            // Add block references for selected block inserts so that they display along with the insert preview
            var refBlocks = new HashSet<Entity>();
            foreach (var ent in selectedEntities)
            {
                if (ent is BlockInsert bInsert && bInsert.BlockReference != null)
                {
                    refBlocks.Add(bInsert.BlockReference);
                }
            }
            return refBlocks.ToArray();
        }

        #region Preview

        /// <summary>
        /// Replaces `previewEntities` with a recolored deep copy of each selected entity;
        /// `HandleMouseMove` then mirrors these copies.
        /// </summary>
        public override void CreatePreviewEntities()
        {
            var newEntities = new List<Entity>();

            //Create new instances of entities with a preview color
            foreach (var ent in selectedEntities)
            {
                //copy entity to prevent user from changing original entities
                var entCopy = ent.DeepCopy();
                entCopy.Color = this.previewColor;
                newEntities.Add(entCopy);
            }
                

            previewEntities = newEntities.ToArray();
        }

        #endregion

        /// <summary>
        /// Handles Mouse Up event for command
        /// </summary>
        /// <param name="e">Mouse Event Arguments</param>
        /// <returns>Boolean to show mouse point</returns>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            //Check for right click in selection step to skip creation of repeat step if no object selected
            if (currentStep == select && e.Button == MouseButtons.Right)
            {
                //Allow user to execute before picking objects
                if (selectedEntities.Count == 0)
                    return Execute();
                // With a selection present, a right-click ends selection by jumping over the
                // repeat step to the basepoint step and pulling in linked labels first.
                stepID = 2;
                GetLinkedLables();

                currentStep = steps[stepID];
                // `StepCompleted` runs while `currentStep` is the basepoint step, so the selection
                // is filtered here and the command may cancel before the step begins.
                StepCompleted(); //Custom method that does things that don't happen in default method
                currentStep.Begin();
                return false;
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Any other right-click ends the command; `Execute` mirrors only when both points
                // are complete, and otherwise just resets.
                return Execute();
            }
            else if (currentStep != select && e.Button == MouseButtons.Left)
            {
                // If the mouse has not moved since the last pick, there is no current pick point
                // yet, so one is taken at the click position.
                if (currentPickPoint == null)
                {
                    currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
                }
                pickPointDatas.Add(currentPickPoint);
            }
            return base.HandleMouseUp(e);
        }
        /// <summary>
        /// Adds to the selection the labels that each label controller for this designer reports as
        /// linked to the selected entities, so they are mirrored with them.
        /// </summary>
        private void GetLinkedLables()
        {
            var riserManagers = IXRARIX.Project.Project.Instance.GetRelevantLabelControllers(designer.DesignerID);

            foreach (var riserManager in riserManagers)
            {
                foreach (var outline in riserManager.GetLinkedLabels(designer.DesignerID, selectedEntities))
                {
                    selectedEntities.Add(outline);
                }
            }
        }
        public override void Start()
        {
            //Prevent moving page items - picked up borders accidentally
            IXRARIX.Project.Project.Instance.UI.RaiseRemoveSelectedPageItems(this);

            // Without a preselection the command waits in the selection step.
            if (selectedEntities.Count() == 0)
            {
                stepID = 0;
            }
            else
            {
                // A preselection is filtered before the jump to the basepoint step, and an empty
                // result ends the command without starting a step.
                RemoveImmovableWiresFromSelection();
                if (selectedEntities.Count <= 0) //would only happen when every entity was on the page or an immovable wire
                {
                    Cancel(); //silently end the command
                    return;
                }
                stepID = 2;
                GetLinkedLables();
                base.RaiseCommandStatusChanged(BaseCommand.StatusTypes.CommandStarted, String.Format("{0} - Command Started", StatusBarName));
                basepoint.hint = String.Format("{1} - Left-click start point to move {0} objects", selectionCount, StatusBarName);
                
                OGdesigner.SelectedAdd(selectedEntities);
                OGdesigner.Draw();
            }

            // `stepID` is 0 or 2 here, so `steps[stepID]` is either the selection step or the
            // basepoint step.
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        /// <summary>
        /// Cancels the command
        /// </summary>
        public override void Cancel()
        {
            // The base cancel runs first, then `Reset` clears the selection, the preview and the
            // step index.
            base.Cancel();
            Reset();
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <returns>Boolean to enunciate successful command completion</returns>
        public override bool Execute()
        {
            base.Execute();
            try
            {
                OGdesigner.PointPickAdjacentProduct = false;
                // Mirroring happens only with a non-empty selection and both points picked;
                // otherwise control falls through to the reset and status below.
                if (selectedEntities != null && selectionCount > 0 && basepoint.Complete && destinationpoint.Complete)
                {

                    //remove preview
                    OGdesigner.SelectedClear();
                    OGdesigner.PreviewEnd();

                    //create memento
                    var ur = undoRedo.CreateUndo();

                    //copy the selected entities in place to get the entities to mirror
                    var CiCopier = new Copy(this.OGdesigner);
                    // Copying in place yields new entities at the same positions; those copies
                    // become the mirrored result, and the originals stay unchanged.
                    var cei = CiCopier.CopyInPlace(selectedEntities);

                    if (cei != null)
                    {
                        ur.AddNodes(cei.Before.Nodes);

                        //Add replacement entities to screen
                        var entsToRemove = cei.Changes.Added;
                        // Added entities whose IDs match an original are excluded; block
                        // definitions are also excluded from erasing and mirroring, so only the
                        // new visible copies are moved.
                        var origentIDs= selectedEntities.Select(x => x.ID).ToArray();
                        var diffEnts = entsToRemove.Where(x => !origentIDs.Contains(x.ID)).ToArray();
                        var erasedEnts = diffEnts.Where(x => !(x is BlockDefinition)).ToArray();

                        // Entities are taken out of the scene before mirroring and added back
                        // afterwards, so the scene holds their new geometry.
                        OGdesigner.SceneRemove(erasedEnts);

                        OGdesigner.SceneRemove(selectedEntities);

                        foreach (var obj in erasedEnts)
                        {
                            obj.Mirror(basepoint.Location, destinationpoint.Location);
                        }
  
                        // Rooms, walls and product inserts among the added entities are gathered,
                        // because sensor patterns depend on them.
                        var pendingUpdates = new HashSet<Entity>();
                        foreach (var ent in entsToRemove)
                        {
                            if(ent is Room || ent is Wall || ent is ProductInsert)
                            {
                                pendingUpdates.Add(ent);
                            }

                        }


                        OGdesigner.SceneAdd(erasedEnts);
                        OGdesigner.SceneAdd(selectedEntities);

                        cei.Changes.AddedEnts(erasedEnts);

                        // The redo set starts as every added entity; sensor pattern changes below
                        // swap their removed entities for their added ones.
                        var redoEnts = new List<Entity>();
                        redoEnts.AddRange(cei.Changes.Added);

                        if (pendingUpdates.Count > 0)
                        {
                            var sensorChanges = this.designer.EntManager.SensorPatternMgr.UpdatePatterns(pendingUpdates.ToArray(), false);
                            sensorChanges.ModifiedEnts(pendingUpdates.ToArray());
                            if(sensorChanges.HasChanges == true)
                            {
                                OGdesigner.SceneRemove(sensorChanges.CombinedRemovedModified);
                                OGdesigner.SceneAdd(sensorChanges.CombinedModifiedAdded); //need to insert into plot on the same level so they dont draw over each other
                                redoEnts.RemoveAll(x => sensorChanges.Removed.Contains(x));
                                redoEnts.AddRange(sensorChanges.Added);
                            }


                        }

                        // The added entities and the originals are both passed to the room lookup,
                        // so rooms touched by either are recalculated.
                        var wallsAndShapesChanged = new List<Entity>();
                        wallsAndShapesChanged.AddRange(cei.Changes.Added);
                        wallsAndShapesChanged.AddRange(selectedEntities);
                    
                            //updates the room lines of products that are in the elevation view
                        if (this.designer.ViewManager != null && this.designer.ViewManager.ActiveView == Scenes.Default)
                        {
                            var additionalModifiedEnts = new HashSet<Entity>();
                        
                            foreach (ProductInsert ent in cei.Changes.Added.OfType<ProductInsert>())
                            {
                                var smallestContainingRoom =designer.EntManager.GetSmallestContainingRoom(ent);

                                if (smallestContainingRoom != null)
                                {
                                    additionalModifiedEnts.Add(smallestContainingRoom);
                                }
                            }
                            wallsAndShapesChanged.AddRange(additionalModifiedEnts);

                            OGdesigner.SceneRemove(additionalModifiedEnts);
                            OGdesigner.SceneAdd(additionalModifiedEnts);
                        }

                        // The room lookup returns rooms whose lines need recalculating; re-adding
                        // them to the scene redraws them.
                        var roomsToRecalcLines = this.designer.EntManager.UpdateRoomsLookup(wallsAndShapesChanged);
                        if (roomsToRecalcLines.Count > 0)
                        {
                            OGdesigner.SceneRemove(roomsToRecalcLines.ToArray());
                            OGdesigner.SceneAdd(roomsToRecalcLines.ToArray());
                        }
                        // The redo record takes the final redo entities and the nodes after the
                        // copy, matching the undo that took the nodes before it.
                        undoRedo.CreateRedo(redoEnts).AddNodes(cei.After.Nodes);

                        //Add command to undo command log
                        CreateUndoItem();
                    }
                    OGdesigner.Draw();
                    designer.UI.RaiseDesignerPropsChanged(designer);
                }

                // Reset clears selectedEntities, so the status text below reports zero objects.
                IXRARIX.Project.Project.Instance.ProdGroupManager.SetRefreshIfRequired(this.designer.DesignerID, this.selectedEntities);
                Reset();
                // Flags riser regeneration after every run, whether or not anything was mirrored.
                IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired = true;
                
                base.RaiseCommandStatusChanged(BaseCommand.StatusTypes.CommandCompleted, String.Format("{2} - Moved {0} objects {1}", selectionCount, Distance, StatusBarName));

                return true;
            }
            catch (Exception e)
            {
                // Any exception is reported through the designer UI, and the command is then
                // cancelled, which also resets it.
                designer.UI.HandleError("Unable to execute Move", e, "Execute");
                this.Cancel();
                return false;
            }
        }

        #endregion

        #endregion
    }
}
