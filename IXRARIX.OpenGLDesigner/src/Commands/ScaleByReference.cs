/*
 * Runs an interactive scale command: the user selects entities, then picks a reference start and
 * end point, and the selection is scaled about the start point so that the picked distance becomes
 * DesiredLength. The steps run in the order selection, repeat-selection, start point, end point.
 * Code jumps straight to index 2 when entities are already selected or when a right-click ends
 * selection. Labels linked to the selection are moved into Labels so their controllers scale them,
 * not Entity.Scale. Execute saves undo state, scales, refreshes dependent connections, patterns
 * and rooms, then re-adds everything to the scene.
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
    [DisplayName("Scale By Reference")]
    class ScaleByReference: baseOpenGLCommand
    {
        /// <summary>
        /// The four step objects are kept as fields so the handlers can tell which step is current
        /// by comparing references with currentStep.
        /// </summary>
        SelectionStep select;
        RepeatStep repeat;
        BasepointStep basepoint;
        BasepointStep destination;

        /// <summary>
        /// Holds labels linked to the selected entities, taken out of selectedEntities; it stays
        /// null until a controller returns at least one linked label.
        /// </summary>
        List<Entity> Labels;
        /// <summary>
        /// The snap point under the cursor, refreshed on each mouse move after the selection step
        /// and recorded when the start point is clicked.
        /// </summary>
        protected OpenGLDesigner.PickPointData currentPickPoint = null;
        /// <summary>
        /// The first entry is the recorded start point, which the mouse-move preview uses as the
        /// anchor of its rubber-band line.
        /// </summary>
        protected List<OpenGLDesigner.PickPointData> pickPointDatas = new List<OpenGLDesigner.PickPointData>();
        public ScaleByReference(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 26;
            _name = "ScaleByReference";

            _shortcutKey = "scalebyref";
            StatusBarName = "SCALE BY REFERENCE";
            showEndButton = true;

            DefineSteps();
            // Default target length, shown through the property panel in Start and used as the
            // numerator of the scale factor.
            DesiredLength = 4;
        }

        [Browsable(true)]
        [DisplayName("New Distance")]
        [Description("Desired length")]
        public double DesiredLength { get; set; }

        private void DefineSteps()
        {
            select = new SelectionStep(this, BaseCommand.StatusTypes.Prompt,
                string.Format("{0} - Left-click to select object to scale", StatusBarName), "Select");

            repeat = new RepeatStep(select, this, BaseCommand.StatusTypes.PromptSelect,
                string.Format("{1} - {0} objects selected, select more or right-click to continue - Press Control + left-click to deselect an object", selectionCount, StatusBarName), "GetBasepoint");

            basepoint = new BasepointStep(this, BaseCommand.StatusTypes.PromptSelect,
                string.Format("{0} - Left-click reference start point", this.StatusBarName), "GetBasepoint");

            destination = new BasepointStep(this, BaseCommand.StatusTypes.PromptSelect,
                string.Format("{0} - Left-click reference end point", this.StatusBarName), "GetBasepoint");
            // The order matters: Start and HandleMouseUp set stepID = 2 to land on basepoint, so
            // inserting a step before it would shift that index.
            steps = new List<OperationStep>
            {
                select,repeat,
                basepoint,destination
            };
        }

        protected override void StepCompleted()
        {
            // Selection bookkeeping only applies before a start point exists; after that,
            // completing a step changes nothing here.
            if (!basepoint.Complete)
            {
                if (currentStep == basepoint)
                {
                    // Page items are dropped from the selection before scaling; if nothing is
                    // left, the command cancels instead of asking for points.
                    Project.Instance.UI.RaiseRemoveSelectedPageItems(this);

                    if (selectedEntities.Count <= 0)
                    {
                        Cancel();
                        return;
                    }
                }
              
                OGdesigner.SelectedClear();
                // Labels are split out before the highlight is rebuilt, so only the entities
                // themselves are highlighted.
                UpdateSelectedLabels();
                OGdesigner.SelectedAdd(selectedEntities);
                OGdesigner.Draw();
                // The hint is rebuilt here because the string made in DefineSteps fixed
                // selectionCount at that moment.
                repeat.hint = string.Format("{1} - {0} objects selected, select more or right-click to continue - Press Control + left-click to deselect an object", selectionCount, StatusBarName);
            }
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            if (currentStep == select)
            {
                // During selection the cursor only needs its 3D position; base handling deals with
                // hover and picking.
                OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
                return base.HandleMouseMove(e);
            }
            else 
            {

                
                // Each move rebuilds the preview from scratch, so the selection highlight and pick
                // markers are added again every time.
                OGdesigner.PreviewStart();
                OGdesigner.SelectedAdd(selectedEntities);
                currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
                PickPointDisplay(currentPickPoint);
                OGdesigner.PickPointAdd(pickPointDatas);
                DrawCursorPickPoint(currentPickPoint, e);
                // After the start point is recorded, a one-pixel line from it to the snap point
                // under the cursor shows the reference distance being measured.
                if (pickPointDatas.Count > 0)
                {
                    List<Vector3> verts = new List<Vector3>();
                    verts.Add(pickPointDatas[0].Point);
                    verts.Add(currentPickPoint.Point);
                    var p = new Polyline(OGdesigner.PreviewId(), verts.ToArray())
                    {

                        Color = previewColor,
                        Style = new LineStyle(1),
                    };
                    
                    
                    OGdesigner.PreviewAdd(p);

                }
                OGdesigner.Draw();
                // Returning true marks the move as handled, so base handling is skipped after the
                // selection step.
                return true;
            }
           
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (currentStep == select && e.Button == MouseButtons.Right)
            {
                // A right-click with nothing selected goes to Execute, which then only redraws and
                // reports a factor of 1.
                if (selectionCount == 0)
                {
                    return Execute();
                }
                else
                {
                    // Skips the repeat step and goes straight to picking the start point;
                    // StepCompleted is called by hand so page items and labels are handled as on a
                    // normal step change.
                    stepID = 2;
                    UpdateSelectedLabels();
                    currentStep = steps[stepID];
                    StepCompleted();
                    currentStep.Begin();
                    return false;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right-click at any later step finishes at once; Execute scales only if both
                // points are complete.
                return Execute();
            }
            else if (currentStep == basepoint && e.Button == MouseButtons.Left)
            {
                if (currentPickPoint == null)
                {
                    currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
                }
                // Recording the start point makes the mouse-move preview start drawing its line
                // from it.
                pickPointDatas.Add(currentPickPoint);
                basepoint.ReferencePoints.Add(OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas).Point);

            }
            // Base handling still runs after the start-point bookkeeping, so the click also goes
            // through the step's normal handling.
            return base.HandleMouseUp(e);
        }

        void UpdateSelectedLabels()
        {
            var controllerList = Project.Instance.GetRelevantLabelControllers(designer.DesignerID);
            // Each controller reports labels linked to the current selection; they are moved from
            // selectedEntities into Labels.
            foreach (IOutlineLabelController baseLabelController in controllerList)
            {
                List<Entity> currentLabels = baseLabelController.GetLinkedLabels(designer.DesignerID, selectedEntities);
                if (currentLabels.Count > 0 && Labels == null)
                {
                    Labels = new List<Entity>();
                }
                foreach (Entity e in currentLabels)
                {
                    Labels.Add(e);
                    // Removing the label keeps it from getting Entity.Scale as well as the
                    // controller's ScaleSync in Execute.
                    selectedEntities.Remove(e);
                }

            }


        }

        public override void Start()
        {
            // Shows this command's properties, such as DesiredLength, so the target length can be
            // edited while the command runs.
            designer.PropertyPanel.SetCommandProperties(this);
            if (selectedEntities.Count() == 0)
            {
                stepID = 0;
            }
            else
            {
                // With a selection already in place, page items are dropped and the command goes
                // straight to the start point, as a right-click does in HandleMouseUp.
                Project.Instance.UI.RaiseRemoveSelectedPageItems(this);

                if (selectedEntities.Count <= 0)
                {
                    Cancel();
                    return;
                }

                stepID = 2;
                UpdateSelectedLabels();
                basepoint.hint = string.Format("{0} - Left-click refrence start point", StatusBarName);
            }

            currentStep = steps[stepID];
            currentStep.Begin();
        }

        public override void Cancel()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();
            // Only ends the preview and reports cancellation; the scene and the selection list
            // stay as they are.
            base.RaiseCommandStatusChanged(StatusTypes.Cancel, string.Format("{0} - Command Canceled", StatusBarName));
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();

            double scaleValue = 1;

            if (selectedEntities != null && selectionCount > 0 && basepoint.Complete && destination.Complete)
            {
                // updateEntities covers everything whose undo state is saved: selected entities,
                // connected wires and labels. selectedAndLabels is what is taken out of and put
                // back into the scene.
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

                // Undo state is taken before any change, and the entities are removed from the
                // scene before they are scaled.
                undoRedo.CreateUndo(updateEntities);
                OGdesigner.SceneRemove(selectedAndLabels);

                bool bUpdatesRequired = false;
                bool bRoomUpdatesRequired = false;
                // A zero reference distance would divide by zero, so the scale is skipped and
                // scaleValue stays 1.
                if (Vector3.Distance(basepoint.Location, destination.Location) != 0)
                {
                    // Example: DesiredLength 4 with reference points 2 apart gives a factor of 2,
                    // doubling distances from the start point.
                    scaleValue = DesiredLength / Vector3.Distance(basepoint.Location, destination.Location);
                    foreach (Entity e in selectedEntities)
                    {
                        if (e is IConnectable)
                        {
                            // Connectable entities are scaled only when ConnectionID is zero or
                            // less, and continue skips the room and product flags below for them.
                            if (((IConnectable)e).ConnectionID <= 0)
                            {
                                e.Scale(basepoint.Location, scaleValue, scaleValue);
                            }
                            continue;
                        }
                        if (e is Room)
                        {
                            // RF calculation results are cleared when they are not already marked
                            // dirty or are still running, since a scaled room would make them
                            // stale.
                            if (designer.RFManager.Dirty == false || designer.RFManager.calcsRunning == true)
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
                        {
                            if (designer.RFManager.Dirty == false || designer.RFManager.calcsRunning == true)
                            {
                                if (Project.Instance.RFProperties.GetAreaProperties(designer.DesignerID, e.ID) != null)
                                {
                                    designer.EntManager.RaiseClearRFCalcs();
                                }
                            }
                        }
                            

                        // The same factor is given for both axes, so the scale is uniform about
                        // the start point.
                        e.Scale(basepoint.Location, scaleValue, scaleValue);
                    }

                    if (bUpdatesRequired || bRoomUpdatesRequired)
                    {

                        designer.EntManager.InvalidateLookups();

                        // Connection end points are refreshed for the whole designer; entities
                        // already in the selection are left out because they are re-added at the
                        // end.
                        Entity[] connectionUpdates = Project.Instance.Connections.UpdateConnectionEndPoints(designer.DesignerID).Except(selectedAndLabels).ToArray();
                        var changesInPatterns = designer.EntManager.SensorPatternMgr.UpdatePatterns(selectedEntities);
                        OGdesigner.SceneRemove(changesInPatterns.CombinedRemovedModified.Except(selectedAndLabels).ToArray());
                        OGdesigner.SceneRemove(connectionUpdates);
                        // Changed connections are removed and re-added so the scene shows their
                        // new geometry.
                        OGdesigner.SceneAdd(connectionUpdates, true);
                        OGdesigner.SceneAdd(changesInPatterns.CombinedModifiedAdded.Except(selectedAndLabels).ToArray(), true);
                        designer.EntManager.RaiseProductsUpdated(selectedEntities.OfType<ProductInsert>().ToList());

                        var list = new List<Entity>();
                        list.AddRange(updateEntities.ToArray<Entity>());
                        // The room lookup is refreshed from every changed entity, and rooms it
                        // reports, other than the selection, are redrawn.
                        var roomUpdates = designer.EntManager.UpdateRoomsLookup(list).Except(selectedAndLabels).ToArray();
                        if (roomUpdates.Length != 0)
                        {
                            OGdesigner.SceneRemove(roomUpdates);
                            OGdesigner.SceneAdd(roomUpdates, true);
                        }
                    }

                    foreach (IOutlineLabelController baseLabelController in Project.Instance.GetRelevantLabelControllers(designer.DesignerID))
                    {
                        // Each label controller scales its linked labels with the same base point
                        // and factor, which is why labels were kept out of selectedEntities.
                        baseLabelController.ScaleSync(selectedEntities, designer.DesignerID, basepoint.Location, scaleValue, scaleValue);
                    }

                    // The redo state and the undo item are only recorded when a scale was done.
                    undoRedo.CreateRedo(updateEntities);
                    CreateUndoItem();
                    Project.Instance.RiserManager.regenerationRequired = true;
                    Project.Instance.ProdGroupManager.SetRefreshIfRequired(designer.DesignerID, updateEntities);
                }
                // Re-adds the removed entities in every path, including a zero reference distance,
                // so nothing stays missing from the scene.
                OGdesigner.SceneAdd(selectedAndLabels, true);
            }
            OGdesigner.Draw();
            // The status reports the factor used, which is 1 when no scale was done.
            base.RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{2} - Scaled {0} objects by {1}", selectedEntities.Count, scaleValue, StatusBarName));
            return true;
        }

    }
}
