/*
 * Scales a selected set of designer entities by separate X and Y multipliers about a picked base
 * point. The command moves through three steps: selecting, extending the selection, and picking
 * the base point. StepCompleted, the mouse handlers and Start move between these steps through
 * stepID and currentStep. UpdateSelectedLabels moves labels linked to the selection out of
 * selectedEntities into Labels, so their controllers rescale them in Execute. Execute takes an
 * undo snapshot, removes the affected items from the scene and scales them, refreshes connections,
 * patterns and rooms when needed, then records redo and re-adds everything.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    using Project = IXRARIX.Project.Project;
    [DisplayName("Scale")]
    class Scale : baseOpenGLCommand
    {
        SelectionStep select;
        RepeatStep repeat;
        BasepointStep basepoint;

        /// <summary>
        /// Stays null until a label controller reports at least one linked label, so Execute checks
        /// it for null.
        /// </summary>
        List<Entity> Labels;

        public Scale(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 25;
            _name = "Scale";

            _shortcutKey = "scale";
            StatusBarName = "SCALE BY MULTIPY";
            showEndButton = true;

            // The hints are formatted here with the selection count at construction time, so
            // StepCompleted and Start rewrite them once the real count is known.
            DefineSteps();
            // Both factors default to 2 and are exposed through the Browsable, DisplayName and
            // Description attributes, so they can be edited before Execute reads them.
            xScale = 2;
            yScale = 2;
        }

        [Browsable(true)]
        [DisplayName("X Scale")]
        [Description("X scale multiplier")]
        public double xScale { get; set; }

        [Browsable(true)]
        [DisplayName("Y Scale")]
        [Description("Y scale multiplier")]
        public double yScale { get; set; }

        private void DefineSteps()
        {
            select = new SelectionStep(this, BaseCommand.StatusTypes.Prompt,
                string.Format("{0} - Left-click to select object to scale", StatusBarName), "Select");

            repeat = new RepeatStep(select, this, BaseCommand.StatusTypes.PromptSelect,
                string.Format("{1} - {0} objects selected, select more or right-click to continue - Press Control + left-click to deselect an object", selectionCount, StatusBarName), "GetBasepoint");

            basepoint = new BasepointStep(this, BaseCommand.StatusTypes.PromptSelect,
                string.Format("{1} - Left-click base point to scale {0} objects", selectionCount, StatusBarName), "GetBasepoint");

            // The order matters: select is index 0, repeat is 1 and basepoint is 2, and the jumps
            // that set stepID to 2 rely on it.
            steps = new List<OperationStep>
            {
                select,repeat,
                basepoint
            };
        }
        
        protected override void StepCompleted()
        {
            // Once a base point exists, a finished step changes nothing here.
            if (!basepoint.Complete)
            {
                // Entering the base-point step removes page items from the selection and cancels
                // if nothing is left.
                if (currentStep == basepoint)
                {
                    Project.Instance.UI.RaiseRemoveSelectedPageItems(this);

                    if (selectedEntities.Count <= 0)
                    {
                        Cancel();
                        return;
                    }
                }
                // The highlight is cleared and rebuilt after the labels are moved out, so labels
                // are not highlighted as ordinary entities.
                OGdesigner.SelectedClear();
                UpdateSelectedLabels();
                OGdesigner.SelectedAdd(selectedEntities);
                OGdesigner.Draw();

                // Both hints are rebuilt with the current selectionCount; for example, three
                // objects give "SCALE BY MULTIPY - Left-click basepoint to scale 3 objects".
                basepoint.hint = string.Format("{1} - Left-click basepoint to scale {0} objects", selectionCount, StatusBarName);
                repeat.hint = string.Format("{1} - {0} objects selected, select more or right-click to continue - Press Control + left-click to deselect an object", selectionCount, StatusBarName);
            }
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            if (currentStep == select)
            {
                return base.HandleMouseMove(e);
            }
            else if (currentStep == basepoint)
            {
                // The selection is highlighted again on each move, and the pick point under the
                // cursor is shown before drawing. In the repeat step, a move does nothing and
                // still returns true.
                OGdesigner.SelectedAdd(selectedEntities);
                OGdesigner.PreviewStart();
                OpenGLDesigner.PickPointData p = OGdesigner.PickGetPointData(e.X, e.Y);
                PickPointDisplay(p);

                OGdesigner.Draw();

            }
            return true;
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click while selecting with nothing selected goes straight to Execute, which
            // does nothing; otherwise the command jumps to the base-point step at index 2.
            if (currentStep == select && e.Button == MouseButtons.Right)
            {
                if (selectionCount == 0)
                {
                    return Execute();
                }
                else
                {
                    stepID = 2;
                    // Labels leave the selection before StepCompleted runs. Because currentStep is
                    // already the base-point step, StepCompleted removes page items, may cancel,
                    // and refreshes the hints.
                    UpdateSelectedLabels();
                    currentStep = steps[stepID];
                    StepCompleted();
                    currentStep.Begin();
                    // Returns false without passing the click to the base handler, since the step
                    // change is already done.
                    return false;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right-click in the repeat or base-point step executes at once. If no base
                // point has been picked, basepoint.Complete is false and Execute changes nothing.
                return Execute();

            }
            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Moves linked labels out of selectedEntities into Labels so the controllers scale them
        /// instead. The list grows across calls.
        /// </summary>
        void UpdateSelectedLabels()
        {
            var controllerList = Project.Instance.GetRelevantLabelControllers(designer.DesignerID);
            foreach (IOutlineLabelController baseLabelController in controllerList)
            {
                List<Entity> currentLabels = baseLabelController.GetLinkedLabels(designer.DesignerID, selectedEntities);
                // The list is created lazily and never cleared, so a later call adds to what
                // earlier calls found.
                if (currentLabels.Count > 0 && Labels == null)
                {
                    Labels = new List<Entity>();
                }
                foreach (Entity e in currentLabels)
                {
                    Labels.Add(e);
                    // Removing from selectedEntities while iterating currentLabels keeps the loop
                    // valid, because the two are separate lists.
                    selectedEntities.Remove(e);
                }

            }

        }

        public override void Start()
        {
            base.RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{0} - Command Started", StatusBarName));
            // A selection that already exists when the command starts skips straight to picking
            // the base point, after page items are removed.
            if (selectedEntities.Count() == 0)
            {
                stepID = 0;
            }
            else
            {
                Project.Instance.UI.RaiseRemoveSelectedPageItems(this);

                if (selectedEntities.Count <= 0)
                {
                    Cancel();
                    return;
                }

                stepID = 2;
                UpdateSelectedLabels();
                // Unlike the hint in DefineSteps, this one carries the count left after page items
                // and labels are removed.
                basepoint.hint = string.Format("{1} - Left-click base point to scale {0} objects", selectionCount, StatusBarName);
            }
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        public override bool Execute()
        {
            // The preview and highlight are cleared first, so they are gone even when nothing is
            // scaled.
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();

            // Without a completed base point or a selection, nothing changes, but completion is
            // still reported.
            if (selectedEntities != null && selectionCount > 0 && basepoint.Complete)
            {
                // updateEntities gathers everything whose state undo, redo and refresh must cover:
                // the selection, connected wires and labels. selectedAndLabels holds only what is
                // taken out of the scene and re-added at the end. Both are HashSets, so an entity
                // reached twice appears once.
                HashSet<Entity> updateEntities = new HashSet<Entity>();
                HashSet<Entity> selectedAndLabels = new HashSet<Entity>();
                foreach (Entity e in selectedEntities)
                {
                    updateEntities.Add(e);
                    selectedAndLabels.Add(e);
                }

                //Add in any connected wires
                foreach (Entity e in Project.Instance.Connections.GetConnectedWires(selectedEntities, designer.DesignerID, false))
                {
                    updateEntities.Add(e);
                }

                // Add in any labels
                if (Labels != null)
                {
                    foreach (Entity e in Labels)
                    {
                        updateEntities.Add(e);
                        selectedAndLabels.Add(e);
                    }
                }

                // The undo snapshot covers wires and labels before anything changes, and the redo
                // snapshot is taken after the label sync.
                undoRedo.CreateUndo(updateEntities);
                OGdesigner.SceneRemove(selectedAndLabels);

                bool bUpdatesRequired = false;
                bool bRoomUpdatesRequired = false;
                // Entities are scaled only after the undo snapshot is taken and the entities are
                // removed from the scene; connected items with a positive ConnectionID are left to
                // the endpoint update.
                foreach (Entity e in selectedEntities)
                {
                    // Connected items are scaled only when their ConnectionID is zero or negative,
                    // and they never trigger the room or product updates.
                    if (e is IConnectable)
                    {
                        if (((IConnectable)e).ConnectionID <= 0)
                        {
                            // Both factors go straight to the entity, for example 2 and 0.5 for
                            // stretching on X and halving on Y.
                            e.Scale(basepoint.Location, this.xScale, this.yScale);
                        }
                        continue;
                    }

                    if (e is Room)
                    {
                        // Unlike the other RF check, this one guards against a null RFManager
                        // before reading Dirty. Results that are current or still being calculated
                        // are cleared.
                        if (designer.RFManager != null && (designer.RFManager.Dirty == false || designer.RFManager.calcsRunning == true))
                        {
                            designer.EntManager.RaiseClearRFCalcs();
                        }

                        bRoomUpdatesRequired = true;
                    }
                    else if (e is Wall)
                    {
                        bRoomUpdatesRequired = true;
                    }
                    else if (e is ProductInsert)
                    {
                        bUpdatesRequired = true;
                    }
                    else if (designer.RFManager != null)

                        if (designer.RFManager.Dirty == false || designer.RFManager.calcsRunning == true)
                        {
                            // Only entities that have area properties clear the RF results. The
                            // Scale call below runs for every non-connectable entity, whichever
                            // branch was taken.
                            if (Project.Instance.RFProperties.GetAreaProperties(designer.DesignerID, e.ID) != null)
                            {
                                designer.EntManager.RaiseClearRFCalcs();
                            }
                        }

                    e.Scale(basepoint.Location, this.xScale, this.yScale);
                }

                // Lookups, connection endpoints, patterns and rooms are rebuilt only when
                // products, rooms or walls changed, and entities re-added at the end are excluded
                // from these updates.
                if (bUpdatesRequired || bRoomUpdatesRequired)
                {

                    // Lookups are invalidated before endpoints, patterns and rooms are recomputed,
                    // so those updates see the scaled geometry.
                    designer.EntManager.InvalidateLookups();

                    // Endpoints are recomputed after all scaling is done, so wires follow the new
                    // product positions.
                    Entity[] connectionUpdates = Project.Instance.Connections.UpdateConnectionEndPoints(designer.DesignerID).Except(selectedAndLabels).ToArray();
                    // Patterns are updated only from the selection, not from wires or labels.
                    var changesInPatterns = designer.EntManager.SensorPatternMgr.UpdatePatterns(selectedEntities);
                    // Removed or modified pattern items leave the scene first. Connection updates
                    // are removed and re-added to refresh their drawn copies, and then modified or
                    // added pattern items go in.
                    OGdesigner.SceneRemove(changesInPatterns.CombinedRemovedModified.Except(selectedAndLabels).ToArray());
                    OGdesigner.SceneRemove(connectionUpdates);
                    OGdesigner.SceneAdd(connectionUpdates, true);
                    OGdesigner.SceneAdd(changesInPatterns.CombinedModifiedAdded.Except(selectedAndLabels).ToArray(), true);
                    // Only ProductInsert entities are reported. The list is empty when only rooms
                    // or walls changed.
                    designer.EntManager.RaiseProductsUpdated(selectedEntities.OfType<ProductInsert>().ToList());

                    // The room update receives the full updateEntities set, wires and labels
                    // included, as a list.
                    var list = new List<Entity>();
                    list.AddRange(updateEntities.ToArray<Entity>());
                    var roomUpdates = designer.EntManager.UpdateRoomsLookup(list).Except(selectedAndLabels).ToArray();
                    if (roomUpdates.Length != 0)
                    {
                        OGdesigner.SceneRemove(roomUpdates);
                        OGdesigner.SceneAdd(roomUpdates, true);
                    }
                }

                foreach (IOutlineLabelController baseLabelController in Project.Instance.GetRelevantLabelControllers(designer.DesignerID))
                {
                    // Linked labels are scaled through their controllers with the same base point
                    // and factors.
                    baseLabelController.ScaleSync(selectedEntities, designer.DesignerID, basepoint.Location, this.xScale, this.yScale);
                }

                undoRedo.CreateRedo(updateEntities);
                // The undo item is created only after both snapshots exist.
                CreateUndoItem();
                // Selected entities and labels are re-added after all dependent updates, which is
                // why those updates excluded them.
                OGdesigner.SceneAdd(selectedAndLabels, true);
                Project.Instance.RiserManager.regenerationRequired = true;
                // Risers are flagged for regeneration, and product groups are checked against
                // every updated entity.
                Project.Instance.ProdGroupManager.SetRefreshIfRequired(designer.DesignerID, updateEntities);
            }
            OGdesigner.Draw();
            // The count is taken after labels leave the selection; for example, three objects at 2
            // and 2 report "SCALE BY MULTIPY - Scaled 3 objects 2 2". The message is sent even
            // when nothing was scaled.
            base.RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{3} - Scaled {0} objects {1} {2}", selectionCount, this.xScale, this.yScale, StatusBarName));

            // The result is true on every path.
            return true;
        }

    }
}
