/*
 * Implements an interactive move: the user selects entities, picks a start point and then a
 * destination, and the selection shifts by the XY difference between the two points. The steps sit
 * in a fixed list (select, repeat, basepoint, destination) indexed by stepID, so Start,
 * HandleMouseUp and QuickMove can jump straight to index 2 or 3. While the destination is being
 * picked, HandleMouseMove redraws a preview block of the selection, plus rebuilt copies of any
 * wires attached at the start point and their label. Execute records undo state, moves the
 * entities, and refreshes connections, sensor patterns, rooms and wire labels. Cancel and Reset
 * clear the run, and QuickMove starts the same flow from a point that is already picked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    using EntityConvert = IXRARIX.OpenGLDesigner.OpenGLDesigner.EntityConvert;
    using PickPointData = IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData;
    using PickPointType = IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointType;
    /// <summary>
    /// Holds per-run state that the mouse handlers, Execute and Cancel share. Reset returns it to
    /// the selection step. quickMove marks runs started through QuickMove, where entities are
    /// removed from the scene before the move rather than in Execute.
    /// </summary>
    public class Move : baseSideBySideSnapCmd
    {
        /// <summary>
        /// Steps in the order they sit in the steps list; the other methods rely on basepoint being
        /// index 2 and destinationpoint index 3.
        /// </summary>
        SelectionStep select;
        BasepointStep basepoint;
        BasepointStep destinationpoint;
        RepeatStep repeat;

        /// <summary>
        /// Pick points recorded on left-clicks after the selection step and by QuickMove; they are
        /// drawn on every mouse move and used as the snap list when a click arrives with no current
        /// pick point.
        /// </summary>
        protected List<PickPointData> pickPointDatas = new List<PickPointData>();
        /// <summary>
        /// ID of the preview block instance drawn on the last mouse move; it is deleted before a
        /// new one is added, and ResetPreview sets it to -1 so no delete is attempted.
        /// </summary>
        private int blockInstanceId;
        /// <summary>
        /// Preview block built once per run from previewEntities; setting it to null makes the next
        /// mouse move build it again.
        /// </summary>
        private Display.Entities.Block baseBlock;
        /// <summary>
        /// Wires attached at the product start point, collected by QuickMove and removed from the
        /// scene while the preview shows; Cancel and a zero-distance Execute put them back.
        /// </summary>
        private Entity[] previewWires = null;
        /// <summary>
        /// Preview copies of previewWires made on the last mouse move, deleted from the preview
        /// before new copies are made.
        /// </summary>
        private Entity[] liveWires = null;
        private Text liveText = null;
        /// <summary>
        /// Connection label that moves with the attached wires; a wire whose connection matches it
        /// is shifted whole instead of rerouted.
        /// </summary>
        private Text previewText = null;
        protected PickPointData currentPickPoint = null;
        /// <summary>
        /// Set by QuickMove and read by Cancel and Execute to decide who puts removed entities back
        /// into the scene.
        /// </summary>
        private bool quickMove;
        /// <summary>
        /// Previews, and later applies, joining the moved selection to a wire; canceled by Cancel
        /// and at the start of Execute.
        /// </summary>
        private PlaceProductOnWire joinToWire;

        /// <summary>
        /// DefineSteps runs here so the step objects exist before any handler or QuickMove reads
        /// them.
        /// </summary>
        public Move(OpenGLDesigner designer) : base(designer)
        {
            _id = 5;
            _name = "Move";
            _shortcutKey = "m";
            StatusBarName = "MOVE";
            DefineSteps();
            joinToWire = new PlaceProductOnWire(designer);
        }

        /// <summary>
        /// True once the start point step is finished; until then mouse moves go to the base
        /// command.
        /// </summary>
        private bool basepointPicked
        {
            get { return basepoint != null && basepoint.Complete; }
        }

        #region Properties Displayed in Properties Window
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Distance")]
        [System.ComponentModel.Description("Distance to Move")]
        public Vector3 Distance
        {
            get
            {
                // Z is zeroed so the move stays in the drawing plane: a start of (2,3,5) and a
                // destination of (7,1,0) give (5,-2,0).
                Vector3 dist = destinationpoint.Location - basepoint.Location;
                dist.Z = 0;
                return dist;
            }
        }
        #endregion

        private void DefineSteps()
        {
            // The hints use selectionCount as it is at construction; StepCompleted and Start
            // rewrite them later with the current count.
            select = new SelectionStep(this, 0, String.Format("{1} - {0} object(s) selected, select more or right-click - Press Control + left-click to deselect an object", selectionCount, StatusBarName), "Select");
            repeat = new RepeatStep(select, this, StatusTypes.Prompt, String.Format("{1} - {0} object(s) selected, select more or right-click - Press Control + left-click to deselect an object", selectionCount, StatusBarName), "GetBasepoint");
            basepoint = new BasepointStep(this, StatusTypes.Prompt, String.Format("{1} - Left-click start point to move {0} objects", selectionCount, StatusBarName), "GetBasepoint");
            destinationpoint = new BasepointStep(this, StatusTypes.Prompt, String.Format("{0} - Left-click destination point for move", StatusBarName), "GetBasepoint");
            // The list order defines the stepID values used elsewhere: 0 select, 1 repeat, 2
            // basepoint, 3 destinationpoint.
            steps = new List<IXRARIX.BaseDesigner.Commands.OperationStep>() { select, repeat, basepoint, destinationpoint };
        }

        /// <summary>
        /// Runs after each step finishes. It rehighlights the current selection, then either
        /// refreshes the start point hint or gives the picked start point to the destination step
        /// as a snap reference.
        /// </summary>
        protected override void StepCompleted()
        {
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(selectedEntities);
            OGdesigner.Draw();

            if (!basepoint.Complete)
            {
                basepoint.hint = String.Format("{1} - Select start point to move {0} objects", selectionCount, StatusBarName);
                //this is assuming that start was attempted with no objects selected
                if (currentStep == basepoint)
                {
                    // On reaching the start point step, immovable wires are dropped; if nothing
                    // movable is left, the command cancels.
                    RemoveImmovableWiresFromSelection();
                    if (selectedEntities.Count <= 0)
                    {
                        Cancel();
                    }
                }
            }
            else
            {
                // Lets the destination pick snap relative to the chosen start point.
                destinationpoint.ReferencePoints.Add(basepoint.Location);
            }

            select.hint = repeat.hint = String.Format("{1} - {0} object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object", selectedEntities.Count(), StatusBarName);
        }

        /// <summary>
        /// Returns to the selection step with an empty selection, an incomplete start point and no
        /// preview, so the next run starts fresh.
        /// </summary>
        private void Reset()
        {
            stepID = 0;
            previewEntities = null;
            selectedEntities.Clear();
            basepoint.Complete = false;
            OGdesigner.SelectedClear();
            OGdesigner.PreviewEnd();
            baseBlock = null;
            OGdesigner.Draw();
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // Before a start point exists, the mouse only drives selection and snapping in the
            // base command.
            if (!basepointPicked) return base.HandleMouseMove(e);

            // Each move rebuilds the preview frame: first the snapped point, the pick point
            // markers and the cursor, then the moved copies.
            OGdesigner.PreviewStartFrame();

            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, destinationpoint.ReferencePoints, snapOnlyPoints: SnapOnlyPoints);

            PickPointDisplay(currentPickPoint);
            OGdesigner.PickPointAdd(pickPointDatas);
            DrawCursorPickPoint(currentPickPoint, e);

            // The preview block is built once per run, and later moves only reposition an instance
            // of it; lastLocation starts at the start point.
            if (previewEntities == null)
            {
                CreatePreviewEntities();
                lastLocation = basepoint.Location;
            }
            if (previewEntities != null && baseBlock == null)
            {
                var list = EntityConvert.toDispEntity(new IXRARIX.BaseDesigner.Drawing.BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
                baseBlock = list.FirstOrDefault() as Display.Entities.Block;
                OGdesigner.PreviewAdd(baseBlock);
            }
            // Attached wires are rebuilt on every move: the previous copies and label are removed,
            // then new copies are made for wires touching the start point.
            if (previewWires != null)
            {
                if (liveWires != null)
                {
                    foreach (var we in liveWires)
                    {
                        OGdesigner.PreviewDelete(we.ID);
                    }
                }

                if (liveText != null)
                {
                    OGdesigner.PreviewDelete(liveText.ID);
                }

                List<Spline> temp = new List<Spline>();
                // Z is flattened to 0 to match how QuickMove compared wire ends with the start
                // point.
                Vector3 pickPoint = new Vector3(basepoint.Location.X, basepoint.Location.Y, 0);
                foreach (var entity in previewWires)
                {
                    bool start = false;
                    if (entity is Spline spline)
                    {
                        Vector3[] pt = new Vector3[spline.CombinedKnotsCps.Length];
                        // The loop steps from index 0 straight to the last index, so only the two
                        // endpoints are copied and tested; with 5 points, i visits 0 and 4. An
                        // endpoint equal to the start point is swapped for the cursor point.
                        for (int i = 0; i < pt.Length; i += pt.Length - 1)
                        {
                            pt[i] = spline.CombinedKnotsCps[i];
                            if (pt[i].Equals(pickPoint))
                            {
                                pt[i] = currentPickPoint.Point;
                                start = true;
                            }
                        }
                        if (start)
                        {
                            Spline sp = new Spline(OGdesigner.PreviewId(), spline.CombinedKnotsCps);
                            sp.Color = previewColor;
                            sp.Style = spline.Style;
                            sp.StartCap = spline.StartCap;
                            sp.EndCap = spline.EndCap;
                            // A wire on the moved label's connection is shifted whole by the
                            // displacement: with a start of (1,1) and a cursor at (4,2), every
                            // point gains (3,1).
                            if (previewText != null && previewText.ConnectionID == spline.ConnectionID)
                            {
                                for (int i = 0; i < pt.Length; i++)
                                {
                                    pt[i] = spline.CombinedKnotsCps[i] + (currentPickPoint.Point - new Vector3(basepoint.Location.X, basepoint.Location.Y, 0));
                                }
                                sp.CombinedKnotsCps = pt;
                            }
                            else
                            {
                                // Other wires are rerouted between the moved end and the fixed
                                // end. They use the wire-type product of their connection node, if
                                // one is found, and the user's wire height settings.
                                Product prod = null;
                                ConnectionNode node = Project.Project.Instance.Connections.FindNode(spline.ConnectionID);
                                if (node != null)
                                {
                                    prod = Project.Project.Instance.ProductSchedule.GetProduct(node.WireTypeID);
                                }

                                designer.EntManager.WireReset(ref sp, pt[0], pt[pt.Length - 1],
                                    prod, Project.Project.Instance.settings.User.DynamicWireHeight,
                                    Project.Project.Instance.settings.User.DefaultWireHeight);
                            }
                            temp.Add(sp);
                        }
                    }
                }
                liveWires = temp.ToArray();
                OGdesigner.PreviewAdd(liveWires);


                // The label copy keeps its content, font and alignment, and is offset by the same
                // cursor-minus-start displacement.
                if (previewText != null)
                {
                    liveText = new Text(OGdesigner.PreviewId(), previewText.Content);
                    liveText.Basepoint = previewText.Basepoint + currentPickPoint.Point - basepoint.Location;
                    liveText.Font = previewText.Font;
                    liveText.HorizontalAlignment = previewText.HorizontalAlignment;
                    liveText.VerticalAlignment = previewText.VerticalAlignment;
                    liveText.Color = previewColor;
                    OGdesigner.PreviewAdd(liveText);
                }
            }
            if (baseBlock != null)
            {
                // Only the offset changes between moves: the last instance is deleted and a new
                // one is placed on a plane translated by the cursor minus the start point.
                if (blockInstanceId > 0)
                {
                    OGdesigner.PreviewDelete(blockInstanceId);
                }
                Display.Math.Vector3 offset = EntityConvert.toVector(currentPickPoint.Point - basepoint.Location);
                blockInstanceId = OGdesigner.PreviewId();
                Display.Entities.BlockInstance instance = new Display.Entities.BlockInstance(blockInstanceId, new Display.Entities.Data.Plane(offset), baseBlock.AppId);
                OGdesigner.PreviewAdd(instance);
            }
            // true means preview only; Execute makes the applying call with false.
            joinToWire.JoinToWire(selectedEntities, basepoint.Location, currentPickPoint.Point, e.Location, true);
            lastLocation = currentPickPoint.Point;
            OGdesigner.Draw();

            RaiseCommandStatusChanged(StatusTypes.Prompt, String.Format("{1} - Left-click destination point for move - Displacement: {0}", currentPickPoint.Point - basepoint.Location, StatusBarName));
            return true;
        }

        /// <summary>
        /// Right-click during selection ends selection and moves to the start point step;
        /// right-click in any later step executes the move. Other clicks go to the base command,
        /// and left-clicks past selection first record their pick point.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (currentStep == select && e.Button == MouseButtons.Right)
            {
                if (selectedEntities.Count == 0)
                {
                    Execute();
                }
                // The repeat step is skipped. Linked labels join the selection before
                // StepCompleted highlights it and checks that something movable remains.
                stepID = 2;
                GetLinkedLabels();
                currentStep = steps[stepID];
                StepCompleted();
                currentStep.Begin();
            }
            else if (e.Button == MouseButtons.Right)
            {
                return Execute();
            }
            else
            {
                if (currentStep != select && e.Button == MouseButtons.Left)
                {
                    // If no mouse move has set a pick point, a fresh pick is made against the
                    // recorded points.
                    if (currentPickPoint == null) currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas, snapOnlyPoints: SnapOnlyPoints);
                    pickPointDatas.Add(currentPickPoint);
                }
                return base.HandleMouseUp(e);
            }
            // Reached only from the right-click branch in the selection step.
            return false;
        }

        /// <summary>
        /// Starts a move from a point already picked, skipping the selection and start point steps;
        /// whatever is currently selected is what moves.
        /// </summary>
        public void QuickMove(PickPointData moveStart)
        {
            if (selectedEntities.Count == 1)
            {
                // A single product uses its own basepoint as the start, overwriting
                // moveStart.Point, and turns on side-by-side snapping against that point.
                if (selectedEntities.FirstOrDefault() is ProductInsert productBeingMoved)
                {
                    OGdesigner.PointPickAdjacentProduct = true;
                    moveStart.Point = productBeingMoved.Basepoint;
                    basepoint.Location = moveStart.Point;
                    destinationpoint.ReferencePoints.Add(moveStart.Point);
                    TurnOnSideBySide(destinationpoint, new List<Vector3>() { moveStart.Point });


                    Vector3 single = new Vector3(basepoint.Location.X, basepoint.Location.Y, 0);
                    Entity[] wires = Project.Project.Instance.Connections.GetConnectedWires(selectedEntities, designer.DesignerID);
                    List<Spline> attachedWire = new List<Spline>();
                    // A wire counts as attached only when its first or last point equals the
                    // product basepoint with Z at 0.
                    foreach (Entity e in wires)
                    {
                        bool start = false;
                        if (e is Spline spline)
                        {
                            if (spline.CombinedKnotsCps[0].Equals(single) || spline.CombinedKnotsCps.Last().Equals(single))
                            {
                                start = true;
                            }

                            if (start) attachedWire.Add(spline);
                        }
                    }

                    int[] connectionIds = attachedWire.Select(x => x.ConnectionID).ToArray();
                    // Finds the first label whose connection belongs to an attached wire; the
                    // break keeps only that one.
                    foreach (Entity e in wires)
                    {
                        if (e is Text text && text.ConnectionID > 0 && connectionIds.Contains(text.ConnectionID))
                        {
                            // For a jump connection, the node supplies the label. If the node is
                            // in another drawing, its product is replaced by the grouped product
                            // when one is found. A match with the moved product selects the end
                            // text; otherwise the start text is used.
                            if (IXRARIX.Project.Project.Instance.Connections.FindNode(text.ConnectionID) is ConnectionNodeJump node)
                            {
                                ProductInsert product = node.Product;
                                if (node.DrawingID != designer.DesignerID)
                                {
                                    DrawingEntity? groupedEntity = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupDrawingEntityForDrawingData(node.DrawingID);
                                    if (groupedEntity != null && groupedEntity.Value.Ent is ProductInsert productGrouped)
                                    {
                                        product = productGrouped;
                                    }
                                }
                                if (product.ID == productBeingMoved.ID)
                                {
                                    previewText = designer.EntManager.GetEntity(node.EndTextID.EntityID) as Text;
                                }
                                else
                                {
                                    previewText = designer.EntManager.GetEntity(node.StartTextID.EntityID) as Text;
                                }
                            }
                            else
                            {
                                previewText = text;
                            }
                            break;
                        }

                    }
                    // The attached wires and label leave the scene so only their preview copies
                    // show; Cancel re-adds them.
                    if (attachedWire.Count > 0)
                    {
                        previewWires = attachedWire.ToArray();
                        OGdesigner.SceneRemove(previewWires);
                        if (previewText != null)
                        {
                            OGdesigner.SceneRemove(previewText.ID);
                        }
                    }
                    else
                    {
                        previewWires = null;
                    }
                }
                else
                {
                    RemoveImmovableWiresFromSelection();
                    basepoint.Location = moveStart.Point;
                    destinationpoint.ReferencePoints.Add(basepoint.Location);
                }
            }
            else
            {
                RemoveImmovableWiresFromSelection();
                basepoint.Location = moveStart.Point;
                destinationpoint.ReferencePoints.Add(basepoint.Location);
            }

            // If removing immovable wires emptied the selection, there is nothing to move.
            if (selectedEntities.Count <= 0)
            {
                Cancel();
                return;
            }

            // From here the run is a quick move: right-click repeat is off, the selection leaves
            // the scene now rather than in Execute, and the start point counts as complete.
            quickMove = true;
            CanBeRepeatedWithRightClick = false;
            GetLinkedLabels();
            OGdesigner.SceneRemove(selectedEntities);
            basepoint.Complete = true;
            stepID = 3;//move directly to destination point.
            currentStep = steps[stepID];
            currentStep.Begin();
            destinationpoint.SetCursorFromFile("move.cur");
            // The start pick is recorded so it is drawn and can serve as a snap fallback.
            pickPointDatas.Add(moveStart);
        }

        /// <summary>
        /// Adds to the selection every label that each relevant label controller reports as linked
        /// to it in this drawing, so labels travel with their objects.
        /// </summary>
        private void GetLinkedLabels()
        {
            foreach (var labelController in IXRARIX.Project.Project.Instance.GetRelevantLabelControllers(designer.DesignerID))
            {
                foreach (var label in labelController.GetLinkedLabels(designer.DesignerID, selectedEntities))
                {
                    selectedEntities.Add(label);
                }
            }
        }

        /// <summary>
        /// With a preselection, it goes straight to the start point step; otherwise it begins at
        /// the selection step.
        /// </summary>
        public override void Start()
        {
            if (selectedEntities.Count() == 0)
            {
                //select object
                stepID = 0;
            }
            else
            {
                // The preselection is filtered first; if only immovable wires were selected, the
                // command cancels.
                RemoveImmovableWiresFromSelection();
                if (selectedEntities.Count <= 0)
                {
                    Cancel();
                    return;
                }

                //move object starts here
                stepID = 2;//Basepoint Step
                GetLinkedLabels();
                RaiseCommandStatusChanged(default(StatusTypes), String.Format("{0} - Command Started", StatusBarName));
                basepoint.hint = string.Format("{1} - Left-click start point to move {0} objects", selectionCount, StatusBarName);
                OGdesigner.SelectedAdd(selectedEntities);
                OGdesigner.Draw();
            }
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        /// <summary>
        /// In a quick move, the selection, attached wires and label were removed from the scene up
        /// front, so they are re-added before the run's state is cleared.
        /// </summary>
        public override void Cancel()
        {
            if (quickMove)
            {
                if (selectedEntities != null && selectedEntities.Count > 0)
                {
                    OGdesigner.SceneAdd(selectedEntities, true);
                }
                if (previewWires != null && previewWires.Length > 0)
                {
                    OGdesigner.SceneAdd(previewWires, true);
                }
                if (previewText != null)
                {
                    OGdesigner.SceneAdd(new Entity[] { previewText }, true);
                }
            }
            joinToWire.Cancel();
            base.Cancel();
            Reset();
        }

        /// <summary>
        /// Applies the move when both points are complete and cancels otherwise. An exception is
        /// reported through the UI, cancels the command and returns false.
        /// </summary>
        public override bool Execute()
        {
            base.Execute();
            try
            {
                joinToWire.Cancel();
                OGdesigner.PointPickAdjacentProduct = false;
                if (selectedEntities != null && basepoint.Complete & destinationpoint.Complete)
                {
                    OGdesigner.SelectedClear();
                    OGdesigner.PreviewEnd();
                    baseBlock = null;

                    List<DrawingEntity> pInserts = new List<DrawingEntity>();
                    // Handles labels whose connection has entities outside the selection. For jump
                    // nodes, the matching end or start label and wire in this drawing are skipped;
                    // in a quick move, the remaining splines leave the scene.
                    foreach (Entity e in selectedEntities)
                    {
                        if (e is Text text && text.ConnectionID > 0)
                        {
                            ConnectionNode connection = Project.Project.Instance.Connections.FindConnectionByID(text.ConnectionID);
                            List<Entity> labelCons = designer.EntManager.GetEntitiesByConnectionID(text.ConnectionID).ToList();
                            if (labelCons != null && connection != null)
                            {
                                foreach (Entity ent in labelCons)
                                {
                                    if (selectedEntities.FirstOrDefault(x => x.ID == ent.ID) == default)
                                    {
                                        if (connection is ConnectionNodeJump node)
                                        {
                                            if (node.StartTextID.EntityID == e.ID)
                                            {
                                                if (node.EndWireID.DrawingID == designer.DesignerID)
                                                {
                                                    if (ent.ID == node.EndTextID.EntityID) continue;
                                                    if (ent.ID == node.EndWireID.EntityID) continue;
                                                }
                                            }
                                            else if (node.StartWireID.DrawingID == designer.DesignerID)
                                            {
                                                if (ent.ID == node.StartTextID.EntityID) continue;
                                                if (ent.ID == node.StartWireID.EntityID) continue;
                                            }
                                        }
                                        if (quickMove && ent is Spline)
                                        {
                                            OGdesigner.SceneRemove(ent.ID);
                                        }
                                    }
                                }

                            }
                        }
                        else if (e is ProductInsert p)
                        {
                            pInserts.Add(new DrawingEntity(designer.DesignerID, p));
                        }
                    }

                    // The undo snapshot covers the selection plus its connected wires and is taken
                    // before anything moves; the same set is later passed to CreateRedo.
                    Entity[] wires = Project.Project.Instance.Connections.GetConnectedWires(selectedEntities, designer.DesignerID, false);
                    HashSet<Entity> beforeEnts = new HashSet<Entity>();
                    foreach (Entity ent in selectedEntities)
                    {
                        beforeEnts.Add(ent);
                    }
                    foreach (Entity ent in wires)
                    {
                        beforeEnts.Add(ent);
                    }

                    undoRedo.CreateUndo(beforeEnts);
                    // A quick move already removed the selection from the scene in QuickMove.
                    if (!quickMove) OGdesigner.SceneRemove(selectedEntities);

                    bool wireMoved = false;
                    HashSet<Room> roomsToUpdate = new HashSet<Room>();
                    HashSet<Entity> entsToUpdateSensorPatterns = new HashSet<Entity>();
                    // Each entity moves by Distance. Products, and connectables with a connection
                    // ID above 0, mark wire endpoints for updating; rooms, walls and products are
                    // queued for sensor pattern updates.
                    foreach (Entity e in selectedEntities)
                    {
                        if (e is Room || e is Wall)
                        {
                            entsToUpdateSensorPatterns.Add(e);
                        }
                        e.Move(Distance);
                        if (e is ProductInsert product)
                        {
                            wireMoved = true;
                            entsToUpdateSensorPatterns.Add(product);
                        }
                        else if (e is IConnectable connectable)
                        {
                            if (connectable.ConnectionID > 0)
                            {
                                wireMoved = true;
                            }
                            if (e is Text labelText)
                            {
                                Project.Project.Instance.ZoneManager.CheckForLabelUpdates(labelText);
                            }
                        }

                        if (designer.RFManager != null)
                        {
                            // Radio-frequency results are cleared when the manager is not dirty or
                            // is still calculating, and the moved entity is a room or has area
                            // properties.
                            if (!designer.RFManager.Dirty || designer.RFManager.calcsRunning)
                            {
                                if (e is Room ||
#pragma warning disable CS8602 // Dereference of a possibly null reference. properties cannot be null if we got to this point.
                                    Project.Project.Instance.RFProperties.GetAreaProperties(designer.DesignerID, e.ID) is IXRARIX.BaseDesigner.RadioFrequency.AreaProperties)
#pragma warning restore CS8602 // Dereference of a possibly null reference.
                                {
                                    designer.EntManager.RaiseClearRFCalcs();
                                }
                            }
                        }
                    }

                    // Collects the IDs re-added to the scene in the steps below, so the final add
                    // can skip them.
                    List<int> added = new List<int>();

                    if (wireMoved)
                    {
                        var wiresToAdd = Project.Project.Instance.Connections.UpdateConnectionEndPoints(designer.DesignerID, selectedEntities);

                        // A zero move leaves attached wires where they were, so the wires
                        // QuickMove removed are put back.
                        if (Distance == default && previewWires != null)
                        {
                            OGdesigner.SceneAdd(previewWires, true);
                        }
                        // Removing and then re-adding refreshes the updated wires in the scene.
                        OGdesigner.SceneRemove(wiresToAdd);
                        OGdesigner.SceneAdd(wiresToAdd, true);
                        added.AddRange(wiresToAdd.Select(x => x.ID));
                        designer.EntManager.RaiseProductsUpdated(selectedEntities.OfType<ProductInsert>().ToList());
                        Project.Project.Instance.LastSync?.ChangeSummary?.RemoveCloudMovedLocation(selectedEntities.Select(x => x.Guid));
                    }

                    if (wireMoved || entsToUpdateSensorPatterns.Count > 0)
                    {
                        designer.EntManager.InvalidateLookups();
                        EntityChanges sensorUpdates = designer.EntManager.SensorPatternMgr.UpdatePatterns(entsToUpdateSensorPatterns.ToArray(), false);
                        sensorUpdates.ModifiedEnts(roomsToUpdate.ToArray());
                        if (sensorUpdates.HasChanges)
                        {
                            OGdesigner.SceneRemove(sensorUpdates.CombinedRemovedModified);
                            OGdesigner.SceneAdd(sensorUpdates.CombinedModifiedAdded, true);
                            added.AddRange(sensorUpdates.CombinedModifiedAdded.Select(x => x.ID));

                            // The selection follows the sensor pattern changes, so the room lookup
                            // and the final scene add work on current entities.
                            foreach (Entity ent in sensorUpdates.Removed)
                            {
                                selectedEntities.Remove(ent);
                            }

                            foreach (Entity ent in sensorUpdates.Added)
                            {
                                selectedEntities.Add(ent);
                            }
                        }
                    }

                    List<Entity> toUpdate = new List<Entity>();
                    toUpdate.AddRange(selectedEntities);

                    // Rooms whose lookup changed are refreshed in the scene and counted as already
                    // added.
                    List<Room> roomsUpdated = designer.EntManager.UpdateRoomsLookup(toUpdate);
                    if (roomsUpdated.Count > 0)
                    {
                        OGdesigner.SceneRemove(roomsUpdated.ToArray());
                        OGdesigner.SceneAdd(roomsUpdated.ToArray(), true);
                        added.AddRange(roomsUpdated.Select(x => x.ID));
                    }

                    // Adds back only those selected entities that no earlier step re-added, so
                    // none is added twice.
                    Entity[] notAdded = selectedEntities.Where(x => !added.Contains(x.ID)).ToArray();
                    OGdesigner.SceneAdd(notAdded, true);

                    if (wireMoved)
                    {
                        if (designer.EntManager.WireLengthLabels.ShowWireLabels)
                        {
                            // Wire length labels are synced against the entities held in the undo
                            // snapshot.
                            var labelChanges = designer.EntManager.WireLengthLabels.SyncLabels(undoRedo.GetBefore.Ents);
                            if (labelChanges.HasChanges)
                            {
                                OGdesigner.SceneRemove(labelChanges.CombinedRemovedModified);
                                OGdesigner.SceneAdd(labelChanges.CombinedModifiedAdded, true);
                            }
                        }
                    }

                    undoRedo.CreateRedo(beforeEnts);
                    CreateUndoItem();
                    OGdesigner.Draw();
                    // The final join passes the destination as both points and false, so it
                    // applies the join instead of previewing it.
                    joinToWire.JoinToWire(selectedEntities, destinationpoint.Location, destinationpoint.Location, destinationpoint.EventLocation, false);

                    Project.Project.Instance.RiserManager.regenerationRequired = true;
                    Project.Project.Instance.ProdGroupManager.SetRefreshIfRequired(designer.DesignerID, selectedEntities);
                    // Reset ends the run after the move is applied, so the command starts over at
                    // the selection step.
                    Reset();
                }
                else
                {
                    Cancel();
                }
                // Reports the count and the XY displacement, which still come from the step
                // locations after Reset.
                RaiseCommandStatusChanged(StatusTypes.Success, String.Format("{2} - Moved {0} objects {1}", selectionCount, Distance, StatusBarName));
                return true;
            }
            catch (Exception ex)
            {
                designer.UI.HandleError("Unable to execute Move", ex);
                Cancel();
                return false;
            }
        }

        /// <summary>
        /// Side-by-side snapping applies only when the first selected entity is a product. Its
        /// block reference bounds set the symbol width and height, and the snap timer handler runs
        /// once right away.
        /// </summary>
        protected override void TurnOnSideBySide(BasepointStep step, List<Vector3> otherPts)
        {
            if (selectedEntities.Count > 0)
            {
                if (selectedEntities.FirstOrDefault() is ProductInsert product)
                {
                    base.TurnOnSideBySide(step, otherPts);
                    if (product.BlockReference != null)
                    {
                        var bounds = product.BlockReference.GetBounds(false);
                        symbolWidth = bounds.Width;
                        symbolHeight = bounds.Length;
                        OGdesigner.PointPickAdjacentProduct = true;
                    }
                    ProductSnapTimer_Tick(null, null);
                }
            }
        }

        /// <summary>
        /// Drops the cached block and the instance ID so the next mouse move rebuilds the preview
        /// without deleting a stale instance.
        /// </summary>
        public override void ResetPreview()
        {
            base.ResetPreview();
            baseBlock = null;
            blockInstanceId = -1;
            OGdesigner.PreviewEnd();
        }
    }
}
