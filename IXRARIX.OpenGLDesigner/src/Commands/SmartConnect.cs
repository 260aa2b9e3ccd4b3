using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner;
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.PathFinding;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Run state is currentInsert, the end the next wire starts from, and nextInsert, the target
    /// under the cursor or the one Start chose. Each may be paired with a symbol-group sub-insert
    /// (currentSymbolGroupSubInsert, nextSymbolGroupSubInsert) that replaces it as the connection
    /// end. AttemptToConnect clears nextInsert in its finally block, so a target has to be set
    /// again before every attempt.
    /// </summary>
    [DisplayName("Connect")]
    public class SmartConnect : baseOpenGLCommand
    {
        /// <summary>
        /// Bundles the two ends of a wire with intermediate hint points for CreateWire. With zero
        /// or one hint, CreateWire arches a two-point wire; with more, the spline runs through the
        /// hints.
        /// </summary>
        public class CustomSpline
        {
            public IXRARIX.BaseDesigner.Drawing.ProductInsert start;
            public IXRARIX.BaseDesigner.Drawing.ProductInsert end;
            public List<Vector3> hints;
            public IXRARIX.BaseDesigner.Drawing.Spline Wire;

            public CustomSpline(IXRARIX.BaseDesigner.Drawing.ProductInsert start, IXRARIX.BaseDesigner.Drawing.ProductInsert end, List<Vector3> hints)
            {
                this.start = start;
                this.end = end;
                // The hints go into a fresh list, so clearing the source list later (UndoStep and
                // RedoStep clear pick.Locations) leaves this spline's hints as they were.
                this.hints = new List<Vector3>();
                this.hints.AddRange(hints);
            }

            public CustomSpline(IXRARIX.BaseDesigner.Drawing.Vector3 start, IXRARIX.BaseDesigner.Drawing.Vector3 end, List<Vector3> hints)
            {
                // Point ends are wrapped in ProductInsert objects with ID -1 and a block
                // definition built with -1. CreateWire can then read both ends through
                // GetConnectionLoc, whether they came from inserts or from raw points such as the
                // cursor or a tag position.
                this.start = new IXRARIX.BaseDesigner.Drawing.ProductInsert(-1, -1, start, new BlockDefinition(-1));
                this.end = new IXRARIX.BaseDesigner.Drawing.ProductInsert(-1, -1, end, new BlockDefinition(-1));
                this.hints = new List<Vector3>();
                this.hints.AddRange(hints);
            }
        }

        /// <summary>
        /// Per-insert record used in batch connection: the insert, how many more wires it may take,
        /// and a cached nearest other record found by FindNearest, which skips the record's own
        /// insert and any ID in forbiddenIDs.
        /// </summary>
        public class MultiConnectData
        {
            /// <summary>
            /// Outside code must use the two-argument constructor, which creates forbiddenIDs
            /// before FindNearest reads it.
            /// </summary>
            private MultiConnectData() { }
            public MultiConnectData(IXRARIX.BaseDesigner.Drawing.ProductInsert Insert, int RemainingConnections)
            {
                insert = Insert;
                remainingConnections = RemainingConnections;
                forbiddenIDs = new HashSet<int>();
            }

            public IXRARIX.BaseDesigner.Drawing.ProductInsert insert;
            /// <summary>
            /// Connection capacity taken from Start's availability count. Records are made only for
            /// a positive capacity, and AttemptToConnectMultiple decrements it only for the master
            /// record in master mode.
            /// </summary>
            public int remainingConnections;
            private IXRARIX.BaseDesigner.Drawing.ProductInsert _nearestInsert;
            public IXRARIX.BaseDesigner.Drawing.ProductInsert nearestInsert
            {
                get { return _nearestInsert; }
            }
            private double _nearestDistance;
            public double nearestDistance
            {
                get { return _nearestDistance; }
            }

            /// <summary>
            /// Insert IDs that FindNearest refuses as a nearest partner; the constructor creates
            /// the set empty.
            /// </summary>
            public HashSet<int> forbiddenIDs;
            private MultiConnectData _nearestData;
            public MultiConnectData nearestData
            {
                get { return _nearestData; }
            }

            /// <summary>
            /// Drops the cached nearest references. AttemptToConnectMultiple calls this on records
            /// it rejects and then leaves them out of its list, so they take part in no connection.
            /// </summary>
            public void RemoveReferences()
            {
                _nearestInsert = null;
                _nearestData = null;
            }

            /// <summary>
            /// Recomputes the cached nearest only when there is none yet or when it is the record
            /// just removed, and reports whether it recomputed. Example: if A's nearest is B and B
            /// is removed, FindNearest runs again and true is returned; if A's nearest is C, the
            /// cache stays and false is returned. removed must not be null, since its insert ID is
            /// read once a nearest exists.
            /// </summary>
            public bool UpdateNearest(MultiConnectData removed, List<MultiConnectData> datas)
            {
                if (nearestInsert == null || nearestInsert.ID == removed.insert.ID)
                {
                    FindNearest(datas);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Scans datas linearly for the record at the smallest planar distance, skipping the
            /// same insert ID and forbidden IDs. Returns false when nothing qualifies;
            /// nearestDistance then stays at double.MaxValue, and nearestInsert and nearestData are
            /// null.
            /// </summary>
            public bool FindNearest(List<MultiConnectData> datas)
            {
                // A null list or null insert returns false before the reset below, so an earlier
                // cached nearest survives that call.
                if (datas == null || insert == null)
                    return false;

                _nearestInsert = null;
                _nearestDistance = double.MaxValue;
                _nearestData = null;

                foreach (MultiConnectData d in datas)
                {
                    if (d.insert.ID == insert.ID || forbiddenIDs.Contains(d.insert.ID))
                        continue;
                    double distBetween = GetInsertDistance(insert, d.insert);
                    // The strict comparison keeps the earlier record when distances are equal, so
                    // list order breaks ties.
                    if (nearestInsert == null || nearestDistance > distBetween)
                    {
                        _nearestInsert = d.insert;
                        _nearestDistance = distBetween;
                        _nearestData = d;
                    }
                }

                return nearestInsert != null;
            }

            /// <summary>
            /// Static memo of pair distances, shared by all instances and keyed by insert ID pair.
            /// AttemptToConnectMultiple and Execute set it to null, so distances measured before
            /// inserts moved are not reused.
            /// </summary>
            public static Dictionary<Tuple<int, int>, double> distanceResults;
            /// <summary>
            /// Planar distance between the two connection locations, cached once per unordered
            /// pair. The key (A,B) is tried first, then (B,A), and a new result is stored under
            /// (B,A). Example: connection points (0,0) and (3,4) give 5; a later call with A and B
            /// swapped finds it under its first key.
            /// </summary>
            public static double GetInsertDistance(IXRARIX.BaseDesigner.Drawing.ProductInsert A, IXRARIX.BaseDesigner.Drawing.ProductInsert B)
            {
                Tuple<int, int> ids = new Tuple<int, int>(A.ID, B.ID);
                if (distanceResults == null)
                    distanceResults = new Dictionary<Tuple<int, int>, double>();
                if (distanceResults.ContainsKey(ids))
                    return distanceResults[ids];
                ids = new Tuple<int, int>(B.ID, A.ID);
                if (distanceResults.ContainsKey(ids))
                    return distanceResults[ids];
                // Only X and Y enter the distance; Z differences are ignored.
                double dist = Math.Sqrt(((A.GetConnectionLoc().X - B.GetConnectionLoc().X) * (A.GetConnectionLoc().X - B.GetConnectionLoc().X)) + ((A.GetConnectionLoc().Y - B.GetConnectionLoc().Y) * (A.GetConnectionLoc().Y - B.GetConnectionLoc().Y)));
                distanceResults.Add(ids, dist);
                return dist;
            }
        }

        /// <summary>
        /// Builds a command bound to an OpenGL designer. The stacks, undo backups and steps are
        /// created only when the designer is non-null with a non-negative DesignerID; otherwise the
        /// stacks stay null and there is no pick step.
        /// </summary>
        public SmartConnect(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 1;
            _name = "SmartConnect";
            _shortcutKey = "x";

            StatusBarName = "CONNECT";

            showEndButton = true;

            if (designer != null && designer.DesignerID >= 0)
            {
                drawData = Project.Project.Instance.GetDrawingData(designer.DesignerID);

                // Arc settings are read from the user's settings here, and again in Start or
                // QuickConnect whenever RefreshWireSettings is set.
                CurveHeight = Project.Project.Instance.settings.User.DefaultWireHeight;
                DynamicHeight = Project.Project.Instance.settings.User.DynamicWireHeight;

                previousInserts = new List<ProductInsert>();
                previousSubInserts = new List<DrawingEntity?>();
                redoInserts = new List<ProductInsert>();
                redoSubInserts = new List<DrawingEntity?>();
                beforeCommandEntities = new List<Dictionary<int, List<Entity>>>();
                beforeCommandNodes = new List<List<ConnectionNode>>();
                afterCommandEntities = new List<Dictionary<int, List<Entity>>>();
                afterCommandNodes = new List<List<ConnectionNode>>();
                beforeCommandEntitiesRedo = new List<Dictionary<int, List<Entity>>>();
                beforeCommandNodesRedo = new List<List<ConnectionNode>>();
                afterCommandEntitiesRedo = new List<Dictionary<int, List<Entity>>>();
                afterCommandNodesRedo = new List<List<ConnectionNode>>();

                // Snapshots of the designer's undo and redo lists for this drawing, taken before
                // any pick. Execute hands them back through RestoreUndoBackup and
                // RestoreRedoBackup before it commits the combined undo point for the whole
                // command.
                originalUndoList = designer.UndoRedo.BackupUndos(drawData.ID);
                originalRedoList = designer.UndoRedo.BackupRedos(drawData.ID);

                PreviewNumberIDs = new List<int>();

                // Creates pick and repeat, which Start and the undo methods read; without a valid
                // designer this is skipped and pick stays null.
                DefineSteps();
            }
        }

        /// <summary>
        /// Builds a command from drawing data without a designer. Stacks and steps are set up as in
        /// the other constructor, but originalUndoList and originalRedoList stay null because no
        /// designer undo history is backed up.
        /// </summary>
        public SmartConnect(BaseDesignerData DrawData)
        {
            _id = 1;
            _name = "SmartConnect";
            _shortcutKey = "x";

            StatusBarName = "CONNECT";

            showEndButton = true;

            if (DrawData != null && DrawData.ID >= 0)
            {
                drawData = DrawData;

                CurveHeight = Project.Project.Instance.settings.User.DefaultWireHeight;
                DynamicHeight = Project.Project.Instance.settings.User.DynamicWireHeight;

                previousInserts = new List<ProductInsert>();
                previousSubInserts = new List<DrawingEntity?>();
                redoInserts = new List<ProductInsert>();
                redoSubInserts = new List<DrawingEntity?>();
                beforeCommandEntities = new List<Dictionary<int, List<Entity>>>();
                beforeCommandNodes = new List<List<ConnectionNode>>();
                afterCommandEntities = new List<Dictionary<int, List<Entity>>>();
                afterCommandNodes = new List<List<ConnectionNode>>();
                beforeCommandEntitiesRedo = new List<Dictionary<int, List<Entity>>>();
                beforeCommandNodesRedo = new List<List<ConnectionNode>>();
                afterCommandEntitiesRedo = new List<Dictionary<int, List<Entity>>>();
                afterCommandNodesRedo = new List<List<ConnectionNode>>();

                PreviewNumberIDs = new List<int>();

                DefineSteps();
            }
        }

        /// <summary>
        /// When true, CreateWire and FlipWire offset the arc by a quarter of the planar span
        /// between the ends; when false they use CurveHeight converted from feet to drawing units.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Dynamic Height")]
        public bool DynamicHeight { get; set; }

        /// <summary>
        /// Arc offset in feet, read only when DynamicHeight is false. Example: with DynamicHeight
        /// off and CurveHeight 2, control points move by the drawing-unit equivalent of two feet,
        /// and CreateWire then scales this by the wire-kind modifier.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Arc Height")]
        public double CurveHeight { get; set; }

        /// <summary>
        /// Space flips the side the preview arc bulges toward, and Shift cycles which wire type's
        /// connection numbers are shown. Both end by replaying the last mouse move through
        /// UpdatePreview so the change shows at once, and the key is then passed to the base
        /// handler.
        /// </summary>
        public override bool HandleKeyDown(KeyEventArgs e)
        {
            if (currentStep == null)
                return base.HandleKeyDown(e);

            if (e.KeyCode == Keys.Space)
            {
                // Turning autoFlipWire off stops HandleMouseMove's intersection check from
                // reversing the user's choice; AttemptToConnect, UndoStep and RedoStep turn it
                // back on.
                wireDirection = !wireDirection;
                autoFlipWire = false;
                UpdatePreview();
            }
            else if (e.KeyCode == Keys.ShiftKey)
            {
                // Add to the wire type list to cycle through it
                if (wireTypeIDs == null)
                {
                    // Built lazily on the first Shift press. It holds every wire type other than
                    // the default that already has nodes on this drawing, in ascending ID order
                    // through AddWireTypeIDToList, with the default placed first afterwards
                    // whatever its ID.
                    wireTypeIDs = new List<int>();
                    int defaultWireID = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID;
                    foreach (Product p in Project.Project.Instance.ProductSchedule.GetAllWireTypes())
                    {
                        if (p.ID == defaultWireID)
                            continue;
                        if (Project.Project.Instance.Connections.GetConnectionNodesByWireTypeID(drawData.ID, p.ID).Length > 0)
                            AddWireTypeIDToList(p.ID);
                    }

                    wireTypeIDs.Insert(0, defaultWireID);
                }

                // Cycles through wireTypeIDs and back to 0, where 0 means numbers follow the
                // products being connected. Example with the list [5,2,9]: 0 becomes 5, 5 becomes
                // 2, 2 becomes 9, and 9 becomes 0. An empty list pins the value at 0, and a
                // current value not in the list is left unchanged.
                if (wireTypeIDs.Count <= 0)
                    previewNumWireTypeID = 0;
                else if (previewNumWireTypeID <= 0)
                    previewNumWireTypeID = wireTypeIDs[0];
                else
                {
                    for (int i = 0; i < wireTypeIDs.Count; i++)
                    {
                        if (wireTypeIDs[i] == previewNumWireTypeID)
                        {
                            if (i == wireTypeIDs.Count - 1)
                            {
                                previewNumWireTypeID = 0;
                                break;
                            }
                            previewNumWireTypeID = wireTypeIDs[i + 1];
                            break;
                        }
                    }
                }

                if (previewNumWireTypeID > 0)
                {
                    // Old number previews are removed before new ones are added, because
                    // PreviewNumberIDs is the only record of their preview IDs.
                    if (PreviewNumberIDs != null)
                    {
                        foreach (int previewID in PreviewNumberIDs)
                            OGdesigner.PreviewDelete(previewID);
                    }
                    PreviewNumberIDs = new List<int>();

                    // For each type of wire currently on this run, add connection numbers to each affected control going down this wire
                    foreach(ConnectionNode node in Project.Project.Instance.Connections.ConnectionTree.Where(x => x.WireTypeID == previewNumWireTypeID).ToList())
                    {
                        // Each matching node of ConnectionTree starts its own count at 1.
                        // AddConnectionNumber then walks down its children, labelling only nodes
                        // on this drawing.
                        int counter = 1;
                        AddConnectionNumber(node, counter);
                    }

                    // The notification names the wire by catalog; an unknown wire type clears
                    // notifications instead.
                    Product wire = Project.Project.Instance.ProductSchedule.GetProduct(previewNumWireTypeID);
                    if(wire != null)
                    {
                        designer.UI.ShowNotificationBar(string.Format("Showing connection numbers for {0} wire.", wire.Catalog),
                            IXRARIX.BaseDesigner.AppUIController.NotificationType.Status, IXRARIX.BaseDesigner.AppUIController.ShortNotificationTime, true);
                    }
                    else
                    {
                        designer.UI.CancelNotifications();
                    }
                }
                else
                {
                    // Mode 0: HandleMouseMove draws numbers through DrawConnectionNumbers for the
                    // wire previewed between the current and hovered inserts.
                    designer.UI.ShowNotificationBar("Showing connection numbers depending on selected products.",
                        IXRARIX.BaseDesigner.AppUIController.NotificationType.Status, IXRARIX.BaseDesigner.AppUIController.ShortNotificationTime, true);
                }

                UpdatePreview();
            }

            return base.HandleKeyDown(e);
        }

        /// <summary>
        /// Steps back one pick. The current end moves onto the redo stacks, the previous end
        /// becomes current again, the designer's own undo is applied, and the last entry of each of
        /// the four snapshot stacks moves to its redo mirror. This relies on each snapshot stack
        /// holding an entry for the popped step, which AttemptToConnect pushes when it collects
        /// undo info. Undoing the only remaining wire ends the command through Cancel.
        /// </summary>
        public override void UndoStep()
        {
            // Nothing to undo (no stacks, no current end, or no previous pick): the command ends
            // through Cancel, which executes unless noExecuteOnCancel is set.
            if (previousInserts == null || currentInsert == null)
            {
                HasUndoableSteps = false;
                Cancel();
                return;
            }

            if (previousInserts.Count <= 0)
            {
                HasUndoableSteps = false;
                Cancel();
                return;
            }

            // Opens a preview frame before the selection and preview change.
            OGdesigner.PreviewStartFrame();

            autoFlipWire = true;

            // Remove the currentInsert from the selected device list
            selectedEntities.Remove(currentInsert);
            // The designer selection is rebuilt from selectedEntities rather than edited in place,
            // so after the removal it matches the command's set exactly.
            OGdesigner.SelectedClear();
            foreach(Entity entity in selectedEntities)
                OGdesigner.SelectedAdd(entity);

            // Cleared so hints picked for the undone segment do not shape the next preview from
            // the restored end.
            pick.Locations.Clear();

            // Inserts and sub-inserts are pushed and popped together, so index i in one list pairs
            // with index i in the other.
            redoInserts.Add(currentInsert);
            redoSubInserts.Add(currentSymbolGroupSubInsert);

            currentInsert = previousInserts[previousInserts.Count - 1];
            currentSymbolGroupSubInsert = previousSubInserts[previousSubInserts.Count - 1];

            previousInserts.RemoveAt(previousInserts.Count - 1);
            previousSubInserts.RemoveAt(previousSubInserts.Count - 1);
            // Any hovered target is forgotten; the next mouse move, replayed through
            // UpdatePreview, sets it again.
            nextInsert = null;
            nextSymbolGroupSubInsert = null;

            // Reverts the drawing in the designer. The stack moves below keep the command's
            // snapshots aligned with that designer state.
            OGdesigner.UndoRedo.ApplyUndo();

            // Entities and nodes, before and after, are moved in the same order, so RedoStep can
            // pop the mirrors back symmetrically.
            beforeCommandEntitiesRedo.Add(beforeCommandEntities[beforeCommandEntities.Count - 1]);
            beforeCommandEntities.RemoveAt(beforeCommandEntities.Count - 1);
            beforeCommandNodesRedo.Add(beforeCommandNodes[beforeCommandNodes.Count - 1]);
            beforeCommandNodes.RemoveAt(beforeCommandNodes.Count - 1);
            afterCommandEntitiesRedo.Add(afterCommandEntities[afterCommandEntities.Count - 1]);
            afterCommandEntities.RemoveAt(afterCommandEntities.Count - 1);
            afterCommandNodesRedo.Add(afterCommandNodes[afterCommandNodes.Count - 1]);
            afterCommandNodes.RemoveAt(afterCommandNodes.Count - 1);

            HasRedoableSteps = true;
            // With no earlier pick left, only the first device remains as current, so the command
            // ends. Execute then commits nothing because previousInserts is empty.
            if (previousInserts.Count <= 0)
            {
                HasUndoableSteps = false;
                Cancel();
                return;
            }
            UpdatePreview();
        }

        /// <summary>
        /// Replays one undone pick. The current end goes back onto previousInserts, the top of the
        /// redo stacks becomes current again, the designer redo is applied, and the four snapshot
        /// entries move back from their mirrors.
        /// </summary>
        public override void RedoStep()
        {
            if (redoInserts == null || currentInsert == null)
            {
                HasRedoableSteps = false;
                Cancel();
                return;
            }

            if (redoInserts.Count <= 0)
            {
                HasRedoableSteps = false;
                Cancel();
                return;
            }

            OGdesigner.PreviewStartFrame();

            // Restores automatic flipping so the preview from the redone end can avoid crossing
            // the wire just redone.
            autoFlipWire = true;

            // Readd the currentInsert to the selected device list
            selectedEntities.Add(redoInserts[redoInserts.Count - 1]);
            // The re-added insert is selected again so HandleMouseMove treats it as already used.
            OGdesigner.SelectedAdd(redoInserts[redoInserts.Count - 1]);

            pick.Locations.Clear();

            previousInserts.Add(currentInsert);
            previousSubInserts.Add(currentSymbolGroupSubInsert);

            currentInsert = redoInserts[redoInserts.Count - 1];
            currentSymbolGroupSubInsert = redoSubInserts[redoSubInserts.Count - 1];
            nextInsert = null;
            nextSymbolGroupSubInsert = null;

            redoInserts.RemoveAt(redoInserts.Count - 1);
            redoSubInserts.RemoveAt(redoSubInserts.Count - 1);

            // Applied after the ends are swapped, mirroring UndoStep, so designer state and
            // command stacks move together.
            OGdesigner.UndoRedo.ApplyRedo();

            beforeCommandEntities.Add(beforeCommandEntitiesRedo[beforeCommandEntitiesRedo.Count - 1]);
            beforeCommandEntitiesRedo.RemoveAt(beforeCommandEntitiesRedo.Count - 1);
            beforeCommandNodes.Add(beforeCommandNodesRedo[beforeCommandNodesRedo.Count - 1]);
            beforeCommandNodesRedo.RemoveAt(beforeCommandNodesRedo.Count - 1);
            afterCommandEntities.Add(afterCommandEntitiesRedo[afterCommandEntitiesRedo.Count - 1]);
            afterCommandEntitiesRedo.RemoveAt(afterCommandEntitiesRedo.Count - 1);
            afterCommandNodes.Add(afterCommandNodesRedo[afterCommandNodesRedo.Count - 1]);
            afterCommandNodesRedo.RemoveAt(afterCommandNodesRedo.Count - 1);

            HasUndoableSteps = true;
            // Running out of redo entries only clears the flag; the command continues from the
            // redone end.
            if (redoInserts.Count <= 0)
            {
                HasRedoableSteps = false;
            }
            UpdatePreview();
        }

        /// <summary>
        /// Builds the live preview for the cursor position and returns true to consume the event.
        /// The first ProductInsert under the cursor that passes pickFilter is the candidate target.
        /// When an end is current, a preview spline is drawn to the target (or to the cursor
        /// point), and its colour and label show which wire would be used: a red X for no type or a
        /// loop, the wire's own style for a single type, the rule default among several, or a grey
        /// asterisk when none matches. Without a current end, only the highlight is updated.
        /// </summary>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            if (currentStep == null)
                return base.HandleMouseMove(e);

            lastMouseMoveArgs = e;

            // While PickWireDialog is visible the preview is left as it is and only the base
            // handler runs.
            if (PickWireDialog.Instance != null && PickWireDialog.Instance.Visible)
            {
                base.HandleMouseMove(e);
                return true;
            }

            // After the loop, id holds the ID of the insert that was found or, if none was, the
            // last picked ID (-1 when nothing was picked). So id > 0 alone does not mean prodIns
            // is set.
            var items = OGdesigner.PickGetEntityIds(e.X, e.Y);//map screen x and y to map x and y;
            ProductInsert prodIns = null;
            int id = -1;
            foreach (var i in items)
            {
                id = (int)i;

                Entity ent = drawData.EntMgr.FilterEntSelection(id, pickFilter, true);
                if (ent != null)
                {
                    ProductInsert prInsert = ent as ProductInsert;
                    if (prInsert != null)
                    {
                        prodIns = prInsert;
                        break;
                    }
                }
            }

            // If the same insert is highlighted, an end is current and the wire direction is
            // unchanged, nothing in the preview would change, so the rebuild is skipped. After
            // Space the direction differs and the preview is rebuilt.
            if (id > 0 && lastHiLiteID == id && currentInsert != null && lastPreviewFlipDir == wireDirection)
            {
                base.HandleMouseMove(e);
                return true;
            }

            OGdesigner.PreviewStartFrame();

            lastPreviewFlipDir = wireDirection;

            Product wireProduct = null;

            // The previous preview spline and label are removed on every rebuild; -1 marks that
            // none is shown.
            if (PreviewSplineID > 0)
            {
                OGdesigner.PreviewDelete(PreviewSplineID);
                PreviewSplineID = -1;
            }

            if (PreviewTextID > 0)
            {
                OGdesigner.PreviewDelete(PreviewTextID);
                PreviewTextID = -1;
            }

            // In mode 0, number previews are cleared on each move and redrawn below for the
            // hovered pair; in Shift mode the numbers placed by HandleKeyDown stay.
            if (previewNumWireTypeID <= 0)
            {
                if (PreviewNumberIDs != null)
                {
                    foreach(int previewID in PreviewNumberIDs)
                        OGdesigner.PreviewDelete(previewID);
                }
                PreviewNumberIDs = new List<int>();
            }

            base.HandleMouseMove(e);

            if (currentInsert != null)
            {
                // Cursor position in drawing space, used as the free end when nothing connectable
                // is hovered.
                var ptdata = OGdesigner.PickGetPointData(e.X, e.Y);

                CustomSpline cs = null;

                // The default look is a black solid line of width 2 with no label, which is drawn
                // for a free end or for a wire type without a line style.
                Color wireColor = Color.Black;
                LineStyle wireStyle = new LineStyle(2, LineStyle.openGLStyles.SOLID);
                string wireText = "";
                // Reset on every move so nextInsert names a target only while one is hovered; the
                // wire-type queries below read it.
                nextInsert = null;
                // The highlight is dropped once the cursor leaves the last highlighted insert.
                if (id != lastHiLiteID && lastHiLiteID > 0)
                {
                    OGdesigner.HiLiteClear();
                    lastHiLiteID = -1;
                }
                if (id > 0 && prodIns != null && prodIns != currentInsert)
                {
                    // Inserts already in selectedEntities (the current end and earlier ends of
                    // this run) are not offered as targets; the preview then ends at the cursor
                    // without a highlight.
                    bool isSelected = false;
                    if (selectedEntities != null)
                    {
                        foreach (Entity ent in selectedEntities)
                        {
                            if (ent != null && ent.ID == prodIns.ID)
                            {
                                isSelected = true;
                                break;
                            }
                        }
                    }

                    if (!isSelected)
                    {
                        nextInsert = prodIns;
                        lastHiLiteID = prodIns.ID;
                        OGdesigner.HiLite(prodIns.ID);

                        // The preview uses the same geometry as the committed wire: the outer
                        // connection locations plus the user's hint points.
                        cs = new CustomSpline(currentInsert.GetConnectionLoc(), prodIns.GetConnectionLoc(), pick.Locations);

                        List<Product> possibleWireTypes = GetPossibleWireTypes();

                        // An empty list means no wire type has a free port on both ends, or the
                        // rule lookup forbids the pair for every type.
                        if (possibleWireTypes.Count <= 0)
                        {
                            wireColor = Color.Red;
                            wireText = "X";
                        }
                        else if (possibleWireTypes.Count == 1)
                        {
                            wireProduct = possibleWireTypes[0];
                            if (possibleWireTypes[0] != null)
                            {
                                // A wire that would close a loop in the existing run is shown as
                                // refused.
                                if (WouldLoop(possibleWireTypes[0].ID))
                                {
                                    wireColor = Color.Red;
                                    wireText = "X";
                                }
                                else
                                {
                                    // Colour comes from the wire's layer when that layer is
                                    // ByLayer, otherwise from the wire's line style. A wire
                                    // without a line style keeps the black default and no label.
                                    Polyline wireLineStyle = possibleWireTypes[0].GetWireLineStyle();
                                    if (wireLineStyle != null)
                                    {
                                        Layer wireLayer = FindWireLayerForPreview(possibleWireTypes[0]);
                                        if (wireLayer != null)
                                        {
                                            if (wireLayer.ColorMode == Layer.ColorModes.ByLayer)
                                                wireColor = wireLayer.Color;
                                            else
                                                wireColor = wireLineStyle.Color;
                                        }
                                        else
                                            wireColor = wireLineStyle.Color;
                                        wireStyle = wireLineStyle.Style;
                                        wireText = possibleWireTypes[0].Catalog;
                                    }
                                }

                                // Numbers for the run are drawn only in mode 0, because Shift mode
                                // keeps its own.
                                if(previewNumWireTypeID <= 0)
                                    DrawConnectionNumbers(currentInsert, prodIns, possibleWireTypes[0]);
                            }
                        }
                        else
                        {
                            bool found = false;
                            // With several candidates, the rule default is looked up by catalog
                            // and matched ignoring case. Only a match that does not loop and has a
                            // line style is shown; otherwise the preview turns dark grey with an
                            // asterisk.
                            string defaultCatalog = GetDefaultWireForInserts();
                            if (defaultCatalog != null)
                            {
                                foreach (Product ptype in possibleWireTypes)
                                {
                                    if (ptype.Catalog.ToLower() == defaultCatalog.ToLower() && WouldLoop(ptype.ID) == false)
                                    {
                                        Polyline wireLineStyle = ptype.GetWireLineStyle();
                                        if (wireLineStyle != null)
                                        {
                                            Layer wireLayer = FindWireLayerForPreview(ptype);
                                            if (wireLayer != null)
                                            {
                                                if (wireLayer.ColorMode == Layer.ColorModes.ByLayer)
                                                    wireColor = wireLayer.Color;
                                                else
                                                    wireColor = wireLineStyle.Color;
                                            }
                                            else
                                                wireColor = wireLineStyle.Color;
                                            wireStyle = wireLineStyle.Style;
                                            wireText = ptype.Catalog;
                                            found = true;
                                            if(previewNumWireTypeID <= 0)
                                                DrawConnectionNumbers(currentInsert, prodIns, ptype);
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!found)
                            {
                                wireColor = Color.DarkGray;
                                wireText = "*";
                            }
                        }
                    }
                }

                // No connectable target: the spline runs to the cursor point.
                if (cs == null)
                    cs = new CustomSpline(currentInsert.GetConnectionLoc(), ptdata.Point, pick.Locations);

                // Preview splines get a preview ID and are not added to the entity manager.
                Spline wireSpline = CreateWire(cs, wireProduct, wireColor, wireStyle, true);
                if (wireSpline != null)
                {
                    // Automatic flip, available after at least one committed pick. The latest
                    // after-snapshot gives the node for the current end and, through its WireID,
                    // the wire just drawn to it. If the preview crosses that wire
                    // (SplinesIntersect with 10 as its last argument), the opposite side is tried
                    // and kept only when it does not cross; otherwise wireDirection is put back. A
                    // kept flip stays in wireDirection for later moves.
                    if (autoFlipWire && afterCommandNodes != null && afterCommandEntities != null && afterCommandNodes.Count >= 1 && afterCommandEntities.Count >= 1)
                    {
                        ConnectionNode previousNode = afterCommandNodes[afterCommandNodes.Count - 1].FirstOrDefault(x => x.Product.ID == currentInsert.ID);
                        if (previousNode != null)
                        {
                            Spline intersectTest = null;
                            if (afterCommandEntities[afterCommandEntities.Count - 1].ContainsKey(drawData.ID))
                                intersectTest = afterCommandEntities[afterCommandEntities.Count - 1][drawData.ID].FirstOrDefault(x => x.ID == previousNode.WireID) as Spline;
                            if (intersectTest != null)
                            {
                                if (VisualMath.SplinesIntersect(wireSpline, intersectTest, 10))
                                {
                                    wireDirection = !wireDirection;
                                    Spline flippedWireSpline = CreateWire(cs, wireProduct, wireColor, wireStyle, true);
                                    if (flippedWireSpline == null || VisualMath.SplinesIntersect(flippedWireSpline, intersectTest, 10))
                                        wireDirection = !wireDirection;
                                    else
                                        wireSpline = flippedWireSpline;
                                }
                            }
                        }
                    }

                    PreviewSplineID = wireSpline.ID;
                    OGdesigner.PreviewAdd(wireSpline);

                    // The label sits at the spline point for parameter 0.5, offset by 0.5 in Y and
                    // 3 in Z.
                    Vector3 textOffset = new Vector3(0, 0.5, 3);
                    Entity text = CreatePreviewText(wireText, wireColor, wireSpline.SplineLineAtTime(0.5) + textOffset);
                    if (text != null)
                    {
                        PreviewTextID = text.ID;
                        OGdesigner.PreviewAdd(text);
                    }
                }
            }
            else
            {
                // No current end yet: hovering only highlights the insert the first pick would
                // take.
                if (id != lastHiLiteID && lastHiLiteID > 0)
                {
                    OGdesigner.HiLiteClear();
                    lastHiLiteID = -1;
                }
                if (id > 0 && prodIns != null && prodIns != currentInsert)
                {
                    nextInsert = prodIns;
                    lastHiLiteID = prodIns.ID;
                    OGdesigner.HiLite(prodIns.ID);
                }
            }
            OGdesigner.Draw();
            return true;
        }

        /// <summary>
        /// Starts the command; with nothing preselected it goes straight to the pick step.
        /// Otherwise, selected rooms become their products (when only rooms were selected), and
        /// symbol-group inserts are swapped for an automatically found sub-insert or dropped. The
        /// resulting count decides the path: none falls back to picking, one becomes the current
        /// end, two are connected at once, and three or more are wired in buckets by
        /// AttemptToConnectMultiple.
        /// </summary>
        public override void Start()
        {
            // RefreshWireSettings is static, so the first command to start or quick-connect after
            // it is set reloads the arc settings and clears the flag for the rest.
            if (RefreshWireSettings)
            {
                RefreshWireSettings = false;

                CurveHeight = Project.Project.Instance.settings.User.DefaultWireHeight;
                DynamicHeight = Project.Project.Instance.settings.User.DynamicWireHeight;
            }

            RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Command Started", StatusBarName));

            // selectedEntities carries the preselection into Start; it is created here when
            // absent.
            if (selectedEntities == null)
                selectedEntities = new HashSet<Entity>();

            if (selectedEntities.Count > 0)
            {
                List<ProductInsert> inserts = new List<ProductInsert>();
                HashSet<Room> rooms = new HashSet<Room>();
                foreach(Entity ent in selectedEntities)
                {
                    ProductInsert insert = ent as ProductInsert;
                    if (insert != null)
                        inserts.Add(insert);
                    else
                    {
                        Room room = ent as Room;
                        if (room != null)
                            rooms.Add(room);
                    }
                }

                // Rooms expand into their products only when every selected entity is a room. In a
                // mixed selection, rooms are not used as ends but still count below when room IDs
                // are assigned.
                if (rooms.Count == selectedEntities.Count)
                {
                    // Only rooms were selected, add their products to the selected device list
                    foreach (Room room in rooms)
                    {
                        inserts.AddRange(drawData.EntMgr.GetRoomProducts(room));
                    }
                }

                // Emptied so the pick and connect steps can refill it with the ends actually used.
                selectedEntities.Clear();
                Dictionary<int, DrawingEntity> productSymGrpSubInserts = new Dictionary<int, DrawingEntity>();
                // Iterates over a copy because inserts is edited inside the loop.
                foreach (ProductInsert insert in inserts.ToArray())
                {
                    if (Project.Project.Instance.SymGroupManager.GetGroup(insert.ProductID) != null)
                    {
                        // A symbol group without a single clear sub-insert to connect is dropped
                        // from the preselection.
                        DrawingEntity? result = AutoFindSymbolGroupSubInsertToConnect(drawData.ID, insert);
                        if (!result.HasValue)
                        {
                            inserts.Remove(insert);
                            continue;
                        }
                        productSymGrpSubInserts.Add(insert.ID, result.Value);
                    }
                }

                // Nothing usable is left, so the command behaves as if nothing had been
                // preselected.
                if (inserts.Count <= 0)
                {
                    // No devices defined, use normal pick procedure
                    currentInsert = null;
                    nextInsert = null;
                    currentSymbolGroupSubInsert = null;
                    nextSymbolGroupSubInsert = null;
                    currentStep = pick;
                    currentStep.Begin();
                }
                else if (inserts.Count == 1)
                {
                    // The single insert becomes the first end and the user picks the rest.
                    currentInsert = inserts[0];
                    if (productSymGrpSubInserts.ContainsKey(currentInsert.ID))
                        currentSymbolGroupSubInsert = productSymGrpSubInserts[currentInsert.ID];
                    else
                        currentSymbolGroupSubInsert = null;
                    nextInsert = null;
                    nextSymbolGroupSubInsert = null;
                    currentStep = pick;
                    currentStep.Begin();
                }
                else if (inserts.Count == 2)
                {
                    // Two inserts: the first in selection order is the start end.
                    currentInsert = inserts[0];
                    nextInsert = inserts[1];
                    if (productSymGrpSubInserts.ContainsKey(currentInsert.ID))
                        currentSymbolGroupSubInsert = productSymGrpSubInserts[currentInsert.ID];
                    else
                        currentSymbolGroupSubInsert = null;
                    if (productSymGrpSubInserts.ContainsKey(nextInsert.ID))
                        nextSymbolGroupSubInsert = productSymGrpSubInserts[nextInsert.ID];
                    else
                        nextSymbolGroupSubInsert = null;

                    bool success = false;

                    // The wire is the only possible type or, among several, the one whose catalog
                    // equals the rule default ignoring case. With no match, nothing is connected.
                    var product = GetPossibleWireTypes();
                    if (product.Count > 0)
                    {
                        Product chosenWire = null;

                        if (product.Count == 1)
                        {
                            chosenWire = product[0];
                        }
                        else
                        {
                            string catalog = GetDefaultWireForInserts();
                            if (catalog != null)
                            {
                                foreach (Product product_ in product)
                                {
                                    if (product_.Catalog.ToLower() == catalog.ToLower())
                                    {
                                        chosenWire = product_;
                                        break;
                                    }
                                }
                            }
                        }

                        if (chosenWire != null)
                        {
                            bool ExecuteCommand = false;
                            string ExceptionMessage = "";
                            // Direction follows relative position: true when the start lies right
                            // of the target, or on the same X and at least as high. Example: start
                            // (10,0) to (2,0) gives true; start (4,1) to (4,3) gives false.
                            if (setWireDirectionOnStart)
                            {
                                wireDirection = currentInsert.GetConnectionLoc().X == nextInsert.GetConnectionLoc().X
                                    ? currentInsert.GetConnectionLoc().Y >= nextInsert.GetConnectionLoc().Y
                                    : currentInsert.GetConnectionLoc().X > nextInsert.GetConnectionLoc().X;
                            }
                            // On success the command finishes straight away. On failure it either
                            // cancels or falls back to normal picking, depending on
                            // cancelIfPreselectConnectFails.
                            if (AttemptToConnect(chosenWire, ref ExecuteCommand, ref ExceptionMessage, true))
                            {
                                success = true;
                                Execute();
                            }
                        }
                    }

                    if (!success)
                    {
                        if (cancelIfPreselectConnectFails)
                            Cancel();
                        else
                        {
                            currentInsert = null;
                            nextInsert = null;
                            currentSymbolGroupSubInsert = null;
                            nextSymbolGroupSubInsert = null;
                            currentStep = pick;
                            currentStep.Begin();
                        }
                    }
                }
                else
                {
                    // 3 or more devices defined
                    if(designer != null)
                        designer.UseWaitCursor = true;
                    // Three or more inserts: each insert is placed in buckets keyed by wire
                    // product and room, together with its connection capacity, and
                    // AttemptToConnectMultiple then chains each bucket. otherEnds and
                    // availTillOtherEnds hold, per outer insert and wire ID, the far end of an
                    // existing run inside a symbol group and the capacity left before switching to
                    // it.
                    bool success = false;

                    Dictionary<int, Dictionary<int, DrawingEntity>> otherEnds = new Dictionary<int, Dictionary<int, DrawingEntity>>();
                    Dictionary<int, Dictionary<int, int>> availTillOtherEnds = new Dictionary<int, Dictionary<int, int>>();

                    // Wire products are first looked up by connection-wire kind; the catalog scan
                    // below fills only the slots this lookup left null.
                    Product gatewayWire = Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.CAT5);
                    Product gatewayWire_emer = Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.A4);
                    Product ghubWire = Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.LowVoltage);
                    Product modulusWire = Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.DALI);
                    Product lanWire = Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.CAT5Ethernet);
                    Product touchscreenWire = Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.Modulus);
                    Product modulusInternalWire = Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.InternalModulus);
                    var prodRooms = drawData.EntMgr.GetProductsGroupedByRoom();
                    var symGrpFinalSubInserts = new Dictionary<Tuple<Product, int>, Dictionary<ProductInsert, int>>();
                    foreach (Product p in Project.Project.Instance.ProductSchedule.GetAllWireTypes())
                    {
                        // The scan stops at the first wire type with a blank catalog, so wire
                        // types enumerated after it cannot fill a slot.
                        if (String.IsNullOrWhiteSpace(p.Catalog))
                            break;

                        string catalog = p.Catalog.ToLower();

                        if (catalog == "cat5e nlight" || catalog == "cat5e")
                        {
                            if (gatewayWire == null)
                                gatewayWire = p;
                        }
                        else if (catalog == "a4")
                        {
                            if (gatewayWire_emer == null)
                                gatewayWire_emer = p;
                        }
                        else if (catalog == "low voltage")
                        {
                            if (ghubWire == null)
                                ghubWire = p;
                        }
                        else if (catalog == "dmx")
                        {
                            if (modulusWire == null)
                                modulusWire = p;
                        }
                        else if (catalog == "cat5e ethernet")
                        {
                            if (lanWire == null)
                                lanWire = p;
                        }
                        else if (catalog == "modulus")
                        {
                            if (touchscreenWire == null)
                                touchscreenWire = p;
                        }
                        else if (catalog == "internal modulus")
                        {
                            if (modulusInternalWire == null)
                                modulusInternalWire = p;
                        }
                    }
                    foreach (ProductInsert insert in inserts)
                    {
                        Product prod = null;
                        ProductInsert subInsert = null;
                        DrawingEntity entity;
                        // For a symbol group, the product and capacity come from the chosen
                        // sub-insert in the group's drawing rather than from the outer insert.
                        if (productSymGrpSubInserts.ContainsKey(insert.ID))
                        {
                            entity = productSymGrpSubInserts[insert.ID];
                            subInsert = entity.Ent as ProductInsert;
                            prod = Project.Project.Instance.ProductSchedule.GetProduct(subInsert.ProductID);
                        }
                        else
                        {
                            prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                        }

                        // Products without connectivity rules get no bucket and are not connected.
                        if (prod != null)
                        {
                            ConnectivityProperties ps = prod.GetProperty<ConnectivityProperties>();
                            if (ps != null && ps.WireConnectionRules != null)
                            {
                                // The room ID is kept only for rooms that were themselves
                                // selected. In an insert-only selection every insert uses -1, so
                                // each wire type forms one bucket; with rooms selected, each
                                // room's products form a separate chain.
                                int roomID = GetRoomIDofProductInsert(insert, prodRooms);
                                if (rooms.FirstOrDefault(x => x.ID == roomID) == null)
                                    roomID = -1;
                                // GetAvailableConnections returns 0 for a null wire product, so
                                // the wire's ID is read only inside branches where that wire was
                                // found.
                                int availableConnections = GetAvailableConnections((subInsert == null ? insert : subInsert), lanWire, ps, (subInsert == null ? drawData.ID : productSymGrpSubInserts[insert.ID].DrawingID));
                                if (availableConnections > 0)
                                {
                                    if (subInsert != null)
                                    {
                                        // For a sub-insert at one end of an existing run inside
                                        // the group, the far end is recorded along with the
                                        // capacity up to it. Example: a sub-insert capacity of 1
                                        // and a far-end capacity of 2 give a bucket capacity of 3,
                                        // with 1 kept in availTillOtherEnds so
                                        // AttemptToConnectMultiple can switch to the far end after
                                        // one wire.
                                        DrawingEntity? otherEnd = FindOtherEndForSymbolGroup(productSymGrpSubInserts[insert.ID].DrawingID, subInsert.ID, lanWire.ID);
                                        if (otherEnd != null)
                                        {
                                            if (!otherEnds.ContainsKey(insert.ID))
                                            {
                                                otherEnds.Add(insert.ID, new Dictionary<int, DrawingEntity>());
                                                availTillOtherEnds.Add(insert.ID, new Dictionary<int, int>());
                                            }
                                            otherEnds[insert.ID].Add(lanWire.ID, otherEnd.Value);
                                            availTillOtherEnds[insert.ID].Add(lanWire.ID, availableConnections);
                                            availableConnections += GetAvailableConnections(otherEnd.Value.Ent as ProductInsert, lanWire, ps, otherEnd.Value.DrawingID);
                                        }
                                    }
                                    Tuple<Product, int> symGrpIndex = new Tuple<Product, int>(lanWire, roomID);
                                    if (!symGrpFinalSubInserts.ContainsKey(symGrpIndex))
                                        symGrpFinalSubInserts.Add(symGrpIndex, new Dictionary<ProductInsert, int>());
                                    // An insert keeps the capacity it had the first time it joined
                                    // a bucket.
                                    if (!symGrpFinalSubInserts[symGrpIndex].ContainsKey(insert))
                                        symGrpFinalSubInserts[symGrpIndex].Add(insert, availableConnections);
                                }

                                // The manufacturer is compared in lower case, with a missing value
                                // treated as empty.
                                string a_manu = prod.Manufacturer == null ? "" : prod.Manufacturer.ToLower();

                                // Products passing this test (the enabled check or one of two
                                // manufacturer strings) go into the gatewayWire bucket when they
                                // have capacity on it, otherwise into the ghubWire bucket.
                                if (prod.IsnLightEnabled() || a_manu == "nlight" || a_manu == "fresco")
                                {
                                    availableConnections = GetAvailableConnections((subInsert == null ? insert : subInsert), gatewayWire, ps, (subInsert == null ? drawData.ID : productSymGrpSubInserts[insert.ID].DrawingID));
                                    if (availableConnections > 0)
                                    {
                                        if (subInsert != null)
                                        {
                                            DrawingEntity? otherEnd = FindOtherEndForSymbolGroup(productSymGrpSubInserts[insert.ID].DrawingID, subInsert.ID, gatewayWire.ID);
                                            if (otherEnd != null)
                                            {
                                                if (!otherEnds.ContainsKey(insert.ID))
                                                {
                                                    otherEnds.Add(insert.ID, new Dictionary<int, DrawingEntity>());
                                                    availTillOtherEnds.Add(insert.ID, new Dictionary<int, int>());
                                                }
                                                otherEnds[insert.ID].Add(gatewayWire.ID, otherEnd.Value);
                                                availTillOtherEnds[insert.ID].Add(gatewayWire.ID, availableConnections);
                                                availableConnections += GetAvailableConnections(otherEnd.Value.Ent as ProductInsert, gatewayWire, ps, otherEnd.Value.DrawingID);
                                            }
                                        }
                                        Tuple<Product, int> symGrpIndex = new Tuple<Product, int>(gatewayWire, roomID);
                                        if (!symGrpFinalSubInserts.ContainsKey(symGrpIndex))
                                            symGrpFinalSubInserts.Add(symGrpIndex, new Dictionary<ProductInsert, int>());
                                        if (!symGrpFinalSubInserts[symGrpIndex].ContainsKey(insert))
                                            symGrpFinalSubInserts[symGrpIndex].Add(insert, availableConnections);
                                    }
                                    else
                                    {
                                        availableConnections = GetAvailableConnections((subInsert == null ? insert : subInsert), ghubWire, ps, (subInsert == null ? drawData.ID : productSymGrpSubInserts[insert.ID].DrawingID));
                                        if (availableConnections > 0)
                                        {
                                            if (subInsert != null)
                                            {
                                                DrawingEntity? otherEnd = FindOtherEndForSymbolGroup(productSymGrpSubInserts[insert.ID].DrawingID, subInsert.ID, ghubWire.ID);
                                                if (otherEnd != null)
                                                {
                                                    if (!otherEnds.ContainsKey(insert.ID))
                                                    {
                                                        otherEnds.Add(insert.ID, new Dictionary<int, DrawingEntity>());
                                                        availTillOtherEnds.Add(insert.ID, new Dictionary<int, int>());
                                                    }
                                                    otherEnds[insert.ID].Add(ghubWire.ID, otherEnd.Value);
                                                    availTillOtherEnds[insert.ID].Add(ghubWire.ID, availableConnections);
                                                    availableConnections += GetAvailableConnections(otherEnd.Value.Ent as ProductInsert, ghubWire, ps, otherEnd.Value.DrawingID);
                                                }
                                            }
                                            Tuple<Product, int> symGrpIndex = new Tuple<Product, int>(ghubWire, roomID);
                                            if (!symGrpFinalSubInserts.ContainsKey(symGrpIndex))
                                                symGrpFinalSubInserts.Add(symGrpIndex, new Dictionary<ProductInsert, int>());
                                            if (!symGrpFinalSubInserts[symGrpIndex].ContainsKey(insert))
                                                symGrpFinalSubInserts[symGrpIndex].Add(insert, availableConnections);
                                        }
                                    }

                                    // Fresco also uses A4 for the secondary gateway wire
                                    if (a_manu == "fresco")
                                    {
                                        // For the second manufacturer, gatewayWire_emer is also
                                        // tried (without far-end tracking), and then modulusWire
                                        // (with tracking).
                                        availableConnections = GetAvailableConnections((subInsert == null ? insert : subInsert), gatewayWire_emer, ps, (subInsert == null ? drawData.ID : productSymGrpSubInserts[insert.ID].DrawingID));
                                        if (availableConnections > 0)
                                        {
                                            Tuple<Product, int> symGrpIndex = new Tuple<Product, int>(gatewayWire_emer, roomID);
                                            if (!symGrpFinalSubInserts.ContainsKey(symGrpIndex))
                                                symGrpFinalSubInserts.Add(symGrpIndex, new Dictionary<ProductInsert, int>());
                                            if (!symGrpFinalSubInserts[symGrpIndex].ContainsKey(insert))
                                                symGrpFinalSubInserts[symGrpIndex].Add(insert, availableConnections);
                                        }

                                        availableConnections = GetAvailableConnections((subInsert == null ? insert : subInsert), modulusWire, ps, (subInsert == null ? drawData.ID : productSymGrpSubInserts[insert.ID].DrawingID));
                                        if (availableConnections > 0)
                                        {
                                            if (subInsert != null)
                                            {
                                                DrawingEntity? otherEnd = FindOtherEndForSymbolGroup(productSymGrpSubInserts[insert.ID].DrawingID, subInsert.ID, modulusWire.ID);
                                                if (otherEnd != null)
                                                {
                                                    if (!otherEnds.ContainsKey(insert.ID))
                                                    {
                                                        otherEnds.Add(insert.ID, new Dictionary<int, DrawingEntity>());
                                                        availTillOtherEnds.Add(insert.ID, new Dictionary<int, int>());
                                                    }
                                                    otherEnds[insert.ID].Add(modulusWire.ID, otherEnd.Value);
                                                    availTillOtherEnds[insert.ID].Add(modulusWire.ID, availableConnections);
                                                    availableConnections += GetAvailableConnections(otherEnd.Value.Ent as ProductInsert, modulusWire, ps, otherEnd.Value.DrawingID);
                                                }
                                            }
                                            Tuple<Product, int> symGrpIndex = new Tuple<Product, int>(modulusWire, roomID);
                                            if (!symGrpFinalSubInserts.ContainsKey(symGrpIndex))
                                                symGrpFinalSubInserts.Add(symGrpIndex, new Dictionary<ProductInsert, int>());
                                            if (!symGrpFinalSubInserts[symGrpIndex].ContainsKey(insert))
                                                symGrpFinalSubInserts[symGrpIndex].Add(insert, availableConnections);
                                        }
                                    }
                                }
                                else if (prod.Type == Product.ObjectType.Control)
                                {
                                    // Controls try modulusWire first. A control newly added to
                                    // that bucket skips the internal wire, which is tried only
                                    // when modulusWire gives no capacity or the insert is already
                                    // in that bucket.
                                    availableConnections = GetAvailableConnections((subInsert == null ? insert : subInsert), modulusWire, ps, (subInsert == null ? drawData.ID : productSymGrpSubInserts[insert.ID].DrawingID));
                                    if (availableConnections > 0)
                                    {
                                        if (subInsert != null)
                                        {
                                            DrawingEntity? otherEnd = FindOtherEndForSymbolGroup(productSymGrpSubInserts[insert.ID].DrawingID, subInsert.ID, modulusWire.ID);
                                            if (otherEnd != null)
                                            {
                                                if (!otherEnds.ContainsKey(insert.ID))
                                                {
                                                    otherEnds.Add(insert.ID, new Dictionary<int, DrawingEntity>());
                                                    availTillOtherEnds.Add(insert.ID, new Dictionary<int, int>());
                                                }
                                                otherEnds[insert.ID].Add(modulusWire.ID, otherEnd.Value);
                                                availTillOtherEnds[insert.ID].Add(modulusWire.ID, availableConnections);
                                                availableConnections += GetAvailableConnections(otherEnd.Value.Ent as ProductInsert, modulusWire, ps, otherEnd.Value.DrawingID);
                                            }
                                        }
                                        Tuple<Product, int> symGrpIndex = new Tuple<Product, int>(modulusWire, roomID);
                                        if (!symGrpFinalSubInserts.ContainsKey(symGrpIndex))
                                            symGrpFinalSubInserts.Add(symGrpIndex, new Dictionary<ProductInsert, int>());
                                        if (!symGrpFinalSubInserts[symGrpIndex].ContainsKey(insert))
                                        {
                                            symGrpFinalSubInserts[symGrpIndex].Add(insert, availableConnections);
                                            continue;
                                        }
                                    }

                                    availableConnections = GetAvailableConnections((subInsert == null ? insert : subInsert), modulusInternalWire, ps, (subInsert == null ? drawData.ID : productSymGrpSubInserts[insert.ID].DrawingID));
                                    if (availableConnections > 0)
                                    {
                                        if (subInsert != null)
                                        {
                                            DrawingEntity? otherEnd = FindOtherEndForSymbolGroup(productSymGrpSubInserts[insert.ID].DrawingID, subInsert.ID, modulusInternalWire.ID);
                                            if (otherEnd != null)
                                            {
                                                if (!otherEnds.ContainsKey(insert.ID))
                                                {
                                                    otherEnds.Add(insert.ID, new Dictionary<int, DrawingEntity>());
                                                    availTillOtherEnds.Add(insert.ID, new Dictionary<int, int>());
                                                }
                                                otherEnds[insert.ID].Add(modulusInternalWire.ID, otherEnd.Value);
                                                availTillOtherEnds[insert.ID].Add(modulusInternalWire.ID, availableConnections);
                                                availableConnections += GetAvailableConnections(otherEnd.Value.Ent as ProductInsert, modulusInternalWire, ps, otherEnd.Value.DrawingID);
                                            }
                                        }
                                        Tuple<Product, int> symGrpIndex = new Tuple<Product, int>(modulusInternalWire, roomID);
                                        if (!symGrpFinalSubInserts.ContainsKey(symGrpIndex))
                                            symGrpFinalSubInserts.Add(symGrpIndex, new Dictionary<ProductInsert, int>());
                                        if (!symGrpFinalSubInserts[symGrpIndex].ContainsKey(insert))
                                            symGrpFinalSubInserts[symGrpIndex].Add(insert, availableConnections);
                                    }
                                }
                            }
                        }
                    }

                    // Before any wire is drawn, run information for every bucket is merged into
                    // one undo memento, and deep copies go into index 0 of the before stacks, so
                    // the batch is undone as one step. Using index 0 assumes no earlier pick in
                    // this command.
                    HashSet<Entity> ents = new HashSet<Entity>();
                    HashSet<ConnectionNode> nodes = new HashSet<ConnectionNode>();
                    foreach (Tuple<Product, int> symGrpIndex in symGrpFinalSubInserts.Keys)
                    {
                        List<DrawingEntity> productInserts = new List<DrawingEntity>();
                        foreach (ProductInsert runInsert in symGrpFinalSubInserts[symGrpIndex].Keys)
                        {
                            if (productSymGrpSubInserts.ContainsKey(runInsert.ID))
                                productInserts.Add(productSymGrpSubInserts[runInsert.ID]);
                            else
                                productInserts.Add(new DrawingEntity(drawData.ID, runInsert));
                        }
                        // Run information returns nodes first and entities second; both are merged
                        // across buckets into sets, so an item shared by two buckets appears once.
                        var infoReturned = Project.Project.Instance.Connections.GetRunInformation(productInserts, symGrpIndex.Item1.ID, drawData.ID);
                        foreach (var ent in infoReturned.Item2)
                        {
                            ents.Add(ent);
                        }
                        foreach (var n in infoReturned.Item1)
                        {
                            nodes.Add(n);
                        }
                    }

                    if (undoRedo != null)
                    {
                        undoRedo.CreateUndo(ents).AddNodes(nodes.ToArray());
                        beforeCommandEntities.Add(new Dictionary<int, List<Entity>>());
                        beforeCommandEntities[0].Add(drawData.ID, new List<Entity>());
                        beforeCommandEntities[0][drawData.ID].AddRange(CopyEnts(ents));
                        beforeCommandNodes.Add(new List<ConnectionNode>());
                        beforeCommandNodes[0].AddRange(CopyNodes(nodes));
                    }

                    foreach (Tuple<Product, int> symGrpIndex in symGrpFinalSubInserts.Keys)
                    {
                        // Each bucket is chained independently; one successful connection in any
                        // bucket counts as success.
                        if (AttemptToConnectMultiple(symGrpIndex.Item1, symGrpFinalSubInserts[symGrpIndex], ref productSymGrpSubInserts, ref otherEnds, ref availTillOtherEnds))
                            success = true;
                    }

                    if (!success)
                    {
                        if (cancelIfPreselectConnectFails)
                            Cancel();
                        else
                        {
                            // On failure without cancel, the batch's before snapshot is dropped
                            // and the user continues by picking from scratch.
                            beforeCommandEntities.Clear();
                            currentInsert = null;
                            nextInsert = null;
                            currentSymbolGroupSubInsert = null;
                            nextSymbolGroupSubInsert = null;
                            currentStep = pick;
                            currentStep.Begin();
                        }
                    }
                    else
                    {
                        // After the batch, run information is gathered again for the same buckets
                        // to build the redo memento and the after snapshots at index 0.
                        ents = new HashSet<Entity>();
                        nodes = new HashSet<ConnectionNode>();
                        foreach (Tuple<Product, int> symGrpIndex in symGrpFinalSubInserts.Keys)
                        {
                            List<DrawingEntity> productInserts = new List<DrawingEntity>();
                            foreach (ProductInsert runInsert in symGrpFinalSubInserts[symGrpIndex].Keys)
                            {
                                if (productSymGrpSubInserts.ContainsKey(runInsert.ID))
                                    productInserts.Add(productSymGrpSubInserts[runInsert.ID]);
                                else
                                    productInserts.Add(new DrawingEntity(drawData.ID, runInsert));
                            }
                            var infoReturned = Project.Project.Instance.Connections.GetRunInformation(productInserts, symGrpIndex.Item1.ID, drawData.ID);
                            foreach (var ent in infoReturned.Item2)
                            {
                                ents.Add(ent);
                            }
                            foreach (var n in infoReturned.Item1)
                            {
                                nodes.Add(n);
                            }
                        }

                        if (undoRedo != null)
                        {
                            undoRedo.CreateRedo(ents).AddNodes(nodes.ToArray());
                            afterCommandEntities.Add(new Dictionary<int, List<Entity>>());
                            afterCommandEntities[0].Add(drawData.ID, new List<Entity>());
                            afterCommandEntities[0][drawData.ID].AddRange(CopyEnts(ents));
                            afterCommandNodes.Add(new List<ConnectionNode>());
                            afterCommandNodes[0].AddRange(CopyNodes(nodes));
                            CreateUndoItem(null);

                            // A newly committed step leaves the redo stacks stale, so they are
                            // emptied.
                            ClearRedoInfo();
                            HasUndoableSteps = true;
                        }

                        // The wait cursor is cleared before Execute and again below once the batch
                        // path ends.
                        if(designer != null)
                            designer.UseWaitCursor = false;
                        Execute();
                    }

                    if (designer != null)
                        designer.UseWaitCursor = false;
                }
            }
            else
            {
                currentInsert = null;
                nextInsert = null;
                currentSymbolGroupSubInsert = null;
                nextSymbolGroupSubInsert = null;
                currentStep = pick;
                currentStep.Begin();
            }
        }

        private void WireCheckHelper()
        {
        }

        /// <summary>
        /// Cancelling still commits the wires already made, as Execute does, unless
        /// noExecuteOnCancel is set while DesignerDataChanged hands over to another command.
        /// </summary>
        public override void Cancel()
        {
            if (!noExecuteOnCancel)
                Execute();
        }

        /// <summary>
        /// Ends the command. It clears previews and selection; when at least one pick was connected
        /// and snapshots exist, it restores the backed-up designer undo lists and commits one undo
        /// point spanning the whole command. Because each snapshot entry extends the previous one,
        /// the last before-entry holds each touched entity as it was before the command first
        /// changed it, and the last after-entry holds the final state. previousInserts and the
        /// before/after stacks are created only in the constructors, and are nulled here.
        /// </summary>
        public override bool Execute()
        {
            if(OGdesigner != null)
            {
                OGdesigner.PreviewEnd();

                // Deselect everything
                OGdesigner.SelectedClear();
            }

            PreviewSplineID = -1;
            PreviewTextID = -1;
            PreviewNumberIDs = null;

            currentInsert = null;
            currentSymbolGroupSubInsert = null;
            nextInsert = null;
            nextSymbolGroupSubInsert = null;

            // previousInserts.Count > 0 means at least one wire was drawn by a pick or a batch;
            // afterCommandEntities must be non-empty so there is a final state to redo to.
            if(previousInserts.Count > 0 && OGdesigner != null && designer != null && beforeCommandEntities != null && beforeCommandNodes != null
                && afterCommandEntities != null && afterCommandNodes != null && undoRedo != null && OGdesigner.UndoRedo != null && afterCommandEntities.Any())
            {
                // Add the undos back into the undo list
                OGdesigner.UndoRedo.RestoreUndoBackup(drawData.ID, originalUndoList);
                OGdesigner.UndoRedo.RestoreRedoBackup(drawData.ID, originalRedoList);

                if(undoRedo != null)
                {
                    List<Entity> entsBefore = new List<Entity>();
                    if(beforeCommandEntities.Any() && beforeCommandEntities[beforeCommandEntities.Count - 1].ContainsKey(drawData.ID))
                        entsBefore = beforeCommandEntities[beforeCommandEntities.Count - 1][drawData.ID];
                    List<ConnectionNode> nodesBefore = new List<ConnectionNode>();
                    if (beforeCommandNodes.Any())
                        nodesBefore = (beforeCommandNodes[beforeCommandNodes.Count - 1]);
                    undoRedo.CreateUndo(entsBefore).AddNodes(nodesBefore);

                    List<Entity> entsAfter = new List<Entity>();
                    if (afterCommandEntities.Any() && afterCommandEntities[afterCommandEntities.Count - 1].ContainsKey(drawData.ID))
                        entsAfter = (afterCommandEntities[afterCommandEntities.Count - 1][drawData.ID]);
                    // The redo memento is built from the final after-entry for this drawing;
                    // entries for other drawings are attached below.
                    Memento memento = undoRedo.CreateRedo(entsAfter);
                    if (afterCommandEntities.Any())
                    {
                        // Entities recorded for other drawings, such as tags inside symbol groups,
                        // go into OtherDesignUndo keyed by drawing ID.
                        foreach (int drawingID in afterCommandEntities[afterCommandEntities.Count - 1].Keys.Where(d => d != drawData.ID))
                        {
                            if (memento.OtherDesignUndo == null)
                                memento.OtherDesignUndo = new Dictionary<int, IList<Entity>>();
                            memento.OtherDesignUndo.Add(drawingID, afterCommandEntities[afterCommandEntities.Count - 1][drawingID]);
                        }
                    }

                    List<ConnectionNode> nodesAfter = new List<ConnectionNode>();
                    if (afterCommandNodes.Any())
                        nodesAfter = afterCommandNodes[afterCommandNodes.Count - 1];
                    memento.AddNodes(nodesAfter);

                    // overrideDesignerID is set when the user switched drawing mid-command. The
                    // undo point is then committed to that earlier drawing, and only if both the
                    // before and after states were set.
                    if (overrideDesignerID >= 0)
                    {
                        if (undoRedo.BeforeSet && undoRedo.AfterSet && OGdesigner != null && OGdesigner.UndoRedo != null)
                        {
                            OGdesigner.UndoRedo.CommitUndoPoint(_name, undoRedo, overrideDesignerID);
                        }
                    }
                    else
                        CreateUndoItem();
                }
            }

            HasUndoableSteps = false;
            HasRedoableSteps = false;
            previousInserts = null;
            previousSubInserts = null;
            originalUndoList = null;
            originalRedoList = null;
            beforeCommandEntities = null;
            afterCommandEntities = null;
            beforeCommandNodes = null;
            afterCommandNodes = null;
            redoInserts = null;
            redoSubInserts = null;
            beforeCommandEntitiesRedo = null;
            beforeCommandNodesRedo = null;
            afterCommandEntitiesRedo = null;
            afterCommandNodesRedo = null;
            overrideDesignerID = -1;

            // The count is read from selectedEntities before the set is cleared below.
            RaiseCommandStatusChanged(StatusTypes.Finish, string.Format("{1} - Wire created between {0} products", selectedEntities.Count, StatusBarName));

            if (selectedEntities != null)
                selectedEntities.Clear();

            if(OGdesigner != null)
                OGdesigner.Draw();

            // Drops cached distances so the next batch measures current positions.
            MultiConnectData.distanceResults = null;
            return true;
        }

        /// <summary>
        /// When true, the two-insert path in Start sets wireDirection from the ends' positions;
        /// when false, wireDirection keeps its current value.
        /// </summary>
        public bool setWireDirectionOnStart = true;

        /// <summary>
        /// Reacts to the user switching drawing during the command. Entering the drawing of
        /// selectedSymbolGroupInsert starts PickSymbolGroupSubInsert with this command attached.
        /// Entering a design drawing from outside a symbol group while an end is current commits
        /// this command to the previous drawing and continues in SmartConnectCrossDesigner from
        /// that end. Any other switch cancels and commits to the previous drawing.
        /// </summary>
        public override void DesignerDataChanged(BaseDesignerData currentData, IXRARIX.BaseDesigner.BaseDesigner currentDesigner)
        {
            bool overrideDefault = true;
            if (currentDesigner != null && Project.Project.Instance.PreviousDesignerData != null) // previousData is whatever the command started on
            {
                if (currentData.KindOfDesigner == BaseDesignerData.Kind.InsideSymbolGroup && selectedSymbolGroupInsert != null)
                {
                    BaseDesigner.Project.SymbolGroup symGroup = Project.Project.Instance.SymGroupManager.GetGroup(selectedSymbolGroupInsert.ProductID);
                    if (symGroup != null)
                    {
                        BaseDesignerData symGroupDrawing = symGroup.GetDrawDataForInsert(Project.Project.Instance.PreviousDesignerData.ID, selectedSymbolGroupInsert.ID);
                        if (symGroupDrawing != null && symGroupDrawing.ID == currentData.ID)
                        {
                            overrideDefault = false;

                            OpenGLDesigner openGLDesigner = (OpenGLDesigner)currentDesigner;
                            PickSymbolGroupSubInsert pick = new PickSymbolGroupSubInsert(openGLDesigner);
                            pick.connectCommand = this;
                            pick.previousDrawData = drawData;
                            // noExecuteOnCancel is true only while the new command starts, so a
                            // Cancel that reaches this command meanwhile does not execute it.
                            noExecuteOnCancel = true;
                            currentDesigner.StartCommand(pick, new List<Entity>());
                            designer.PropertyPanel.SetCommandProperties(pick);
                            openGLDesigner.FocusGLControl();
                            noExecuteOnCancel = false;
                        }
                    }
                }
                else if (currentData.KindOfDesigner == BaseDesignerData.Kind.Design && currentInsert != null && Project.Project.Instance.PreviousDesignerData.KindOfDesigner != BaseDesignerData.Kind.InsideSymbolGroup)
                {
                    overrideDefault = false;

                    OpenGLDesigner openGLDesigner = (OpenGLDesigner)currentDesigner;
                    SmartConnectCrossDesigner cs = new SmartConnectCrossDesigner(openGLDesigner);
                    cs.currentDrawEnt = new DrawingEntity(Project.Project.Instance.PreviousDesignerData.ID, currentInsert);
                    cs.currentSymbolGroupSubInsert = currentSymbolGroupSubInsert;
                    // Set before Execute so the undo point goes to the drawing the picks were made
                    // on.
                    overrideDesignerID = Project.Project.Instance.PreviousDesignerData.ID;
                    Execute();
                    // Execute has already run, so the new command starts with this command's wires
                    // committed; the arc settings are copied across to it.
                    currentDesigner.CancelCurrentCommand();
                    currentDesigner.StartCommand(cs, new List<Entity>());
                    cs.DynamicHeight = DynamicHeight;
                    cs.CurveHeight = CurveHeight;
                    designer.PropertyPanel.SetCommandProperties(cs);
                    openGLDesigner.FocusGLControl();
                }
            }
            if (overrideDefault)
            {
                if (Project.Project.Instance.PreviousDesignerData != null)
                    overrideDesignerID = Project.Project.Instance.PreviousDesignerData.ID;
                Cancel();
            }
        }

        /// <summary>
        /// Returns the far end of the run holding this insert on the given wire. It returns null
        /// when the insert has no node, sits in the middle of the run, or the far end is on another
        /// drawing. From a leaf it climbs to the root; from a root it follows the first child down
        /// to a leaf, so a branching run is followed along first children only. A node with neither
        /// parent nor children returns itself.
        /// </summary>
        private DrawingEntity? FindOtherEndForSymbolGroup(int drawID, int insertID, int wireTypeID)
        {
            ConnectionNode node = Project.Project.Instance.Connections.FindProductNode(insertID, drawID, wireTypeID);
            if (node == null)
                return null;

            // Not a single end of the run, do nothing
            if (node.Parent != null && node.Children.Count > 0)
                return null;

            ConnectionNode otherNode;
            if (node.Parent != null)
            {
                ConnectionNode currentNode = node.Parent;
                while (currentNode.Parent != null)
                    currentNode = currentNode.Parent;
                if (currentNode.DrawingID != drawID)
                    return null;
                return new DrawingEntity(currentNode.DrawingID, currentNode.Product);
            }
            else
            {
                otherNode = node;
                while (otherNode.Children.Count > 0)
                    otherNode = otherNode.Children.First();

                if (otherNode.DrawingID != drawID)
                    return null;
                return new DrawingEntity(otherNode.DrawingID, otherNode.Product);
            }
        }

        /// <summary>
        /// Builds the pick step and a repeat step over it; derived commands can override this to
        /// install other steps.
        /// </summary>
        protected virtual void DefineSteps()
        {
            pick = new SmartPickStep(this, BaseCommand.StatusTypes.Step, string.Format("{0} - Left-click to select controls or luminaires in order, hold CTRL while clicking to manually choose wire type, press spacebar to flip wire orientation, press SHIFT to cycle through the wire type for connection numbers", StatusBarName), "GetBasepoint");
            repeat = new RepeatStep(pick, this, BaseCommand.StatusTypes.Step, string.Format("{0} - Left-click to select additional controls/luminaires, hold CTRL while clicking to manually choose wire type, press spacebar to flip wire orientation, press SHIFT to cycle through the wire type for connection numbers", StatusBarName), "GetBasepoint", 1);
            steps = new List<OperationStep> { pick, repeat };
        }

        /// <summary>
        /// Drawing the wires are made on; sub-inserts may sit in other drawings, which is why they
        /// are given as DrawingEntity values.
        /// </summary>
        public BaseDesignerData drawData;
        protected SmartPickStep pick;
        protected RepeatStep repeat;
        /// <summary>
        /// Chooses which side of the chord the arc bulges to. CreateWire moves the control points
        /// along the normal and, when this is true, back by twice that amount, so true gives the
        /// mirror image of false.
        /// </summary>
        public bool wireDirection;
        /// <summary>
        /// When true, a failed preselected connection ends the command instead of falling back to
        /// picking.
        /// </summary>
        public bool cancelIfPreselectConnectFails;

        /// <summary>
        /// Kept so UpdatePreview can replay the last move after key presses, undo or redo.
        /// </summary>
        protected MouseEventArgs lastMouseMoveArgs;
        public ProductInsert currentInsert;
        public ProductInsert nextInsert;
        /// <summary>
        /// Preview IDs of the connection-number labels currently shown, kept so they can be
        /// deleted; Execute sets it to null.
        /// </summary>
        protected List<int> PreviewNumberIDs;
        protected int PreviewSplineID = -1;
        protected int PreviewTextID = -1;
        /// <summary>
        /// ID of the highlighted insert, -1 when none.
        /// </summary>
        protected int lastHiLiteID = -1;
        /// <summary>
        /// Layer ID that new splines go on. DetermineWireLayer sets it before AttemptToConnect
        /// creates the wire, and previews reuse whatever value it last had.
        /// </summary>
        protected int wireLayer;
        /// <summary>
        /// Ends left behind by each pick, oldest first; previousSubInserts runs in parallel and
        /// holds the matching sub-insert or null.
        /// </summary>
        protected List<ProductInsert> previousInserts;
        protected List<ProductInsert> redoInserts;
        protected List<DrawingEntity?> previousSubInserts;
        protected List<DrawingEntity?> redoSubInserts;
        private IXRARIX.BaseDesigner.EntityManager.EntityManager.SelectionFilter[] pickFilter = new IXRARIX.BaseDesigner.EntityManager.EntityManager.SelectionFilter[1];

        /// <summary>
        /// One entry per committed pick, keyed by drawing ID. Each entry extends the one before it,
        /// so the last entry alone describes the whole command.
        /// </summary>
        protected List<Dictionary<int, List<Entity>>> beforeCommandEntities;
        protected List<List<ConnectionNode>> beforeCommandNodes;
        protected List<Dictionary<int, List<Entity>>> afterCommandEntities;
        protected List<List<ConnectionNode>> afterCommandNodes;

        /// <summary>
        /// UndoStep moves entries here, RedoStep pops them back, and ClearRedoInfo empties them.
        /// </summary>
        protected List<Dictionary<int, List<Entity>>> beforeCommandEntitiesRedo;
        protected List<List<ConnectionNode>> beforeCommandNodesRedo;
        protected List<Dictionary<int, List<Entity>>> afterCommandEntitiesRedo;
        protected List<List<ConnectionNode>> afterCommandNodesRedo;

        /// <summary>
        /// Designer undo and redo lists backed up at construction and restored by Execute.
        /// </summary>
        protected List<UndoItem> originalUndoList;
        protected List<UndoItem> originalRedoList;

        /// <summary>
        /// Drawing to commit to when it differs from the current one; -1 means commit normally.
        /// </summary>
        protected int overrideDesignerID = -1;
        /// <summary>
        /// Allows HandleMouseMove to flip the preview so it avoids crossing the previous wire.
        /// </summary>
        private bool autoFlipWire = true;
        /// <summary>
        /// Direction the current preview was built with, compared in HandleMouseMove's early exit.
        /// </summary>
        private bool lastPreviewFlipDir;

        /// <summary>
        /// Wire type whose numbers the Shift key shows; 0 means numbers follow the hovered pair.
        /// </summary>
        private int previewNumWireTypeID = 0;
        private List<int> wireTypeIDs = null;

        /// <summary>
        /// Symbol-group insert whose inner drawing DesignerDataChanged compares with the drawing
        /// being entered.
        /// </summary>
        public ProductInsert selectedSymbolGroupInsert;
        public DrawingEntity? currentSymbolGroupSubInsert;
        public DrawingEntity? nextSymbolGroupSubInsert;

        /// <summary>
        /// Suppresses Cancel's Execute while DesignerDataChanged starts another command.
        /// </summary>
        protected bool noExecuteOnCancel = false;
        public bool returningFromSelectingNextSubInsert = false;

        public int savedLastMouseX = -1;
        public int savedLastMouseY = -1;

        /// <summary>
        /// Static flag telling the next Start or QuickConnect to reload the arc settings.
        /// </summary>
        public static bool RefreshWireSettings = false;

        /// <summary>
        /// Returns the ID of the first room, in dictionary order, whose product list contains this
        /// insert's ID, or -1 if there is none.
        /// </summary>
        private int GetRoomIDofProductInsert(ProductInsert insert, Dictionary<Room, List<ProductInsert>> prodRooms)
        {
            foreach (Room room in prodRooms.Keys)
            {
                if (prodRooms[room].FirstOrDefault(x => x.ID == insert.ID) != null)
                    return room.ID;
            }
            return -1;
        }

        /// <summary>
        /// True when the insert has a free port for the given wire or, with no wire given, for any
        /// wire type; a null insert has none.
        /// </summary>
        public static bool HasAvailablePorts(ProductInsert insert, int drawingID, Product wireType = null)
        {
            if (insert == null)
                return false;

            HashSet<Product> wireTypes;
            if (wireType == null)
                wireTypes = Project.Project.Instance.ProductSchedule.GetAllWireTypes();
            else
            {
                wireTypes = new HashSet<Product>();
                wireTypes.Add(wireType);
            }

            foreach (Product p in wireTypes)
            {
                if (Project.Project.Instance.Connections.NumberOfAvailablePorts(insert, drawingID, p.ID) > 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reports whether connecting current to next with this wire would close a loop. It finds
        /// the current end's node and searches its ancestors and descendants for the next end. The
        /// connection is allowed when the next insert is plain and its product is unknown or is a
        /// symbol group, and also when the current end has no node. Example: with run A→B→C on this
        /// wire, current C and next A returns true because A is an ancestor of C.
        /// </summary>
        protected bool WouldLoop(int wireTypeID)
        {
            if (currentInsert == null || nextInsert == null)
                return false;

            ConnectionNode node = Project.Project.Instance.Connections.FindProductNode(currentSymbolGroupSubInsert == null ? currentInsert.ID : currentSymbolGroupSubInsert.Value.EntityID, currentSymbolGroupSubInsert == null ? drawData.ID : currentSymbolGroupSubInsert.Value.DrawingID, wireTypeID);
            if (node == null)
                return false;

            // Not connecting to a symbol group (which is allowed to loop), so just search the run for the otherInsert
            if (nextSymbolGroupSubInsert == null)
            {
                Product p = Project.Project.Instance.ProductSchedule.GetProduct(nextInsert.ProductID);
                if (p == null)
                    return false;
                if (p.IsSymbolGroup)
                    return false;
            }

            ConnectionNode aboveNode = node.Parent;
            while (aboveNode != null)
            {
                // Only nodes on this command's drawing are compared with the next end's ID.
                if (aboveNode.DrawingID == drawData.ID)
                {
                    if (aboveNode.Product.ID == (nextSymbolGroupSubInsert == null ? nextInsert.ID : nextSymbolGroupSubInsert.Value.EntityID))
                        return true;
                }
                aboveNode = aboveNode.Parent;
            }

            foreach (ConnectionNode n in node.Children)
            {
                if (WouldLoopChildWalk(n))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Depth-first search below node for the next end on this drawing.
        /// </summary>
        private bool WouldLoopChildWalk(ConnectionNode node)
        {
            if (node != null)
            {
                if (node.DrawingID == drawData.ID)
                {
                    if (node.Product.ID == (nextSymbolGroupSubInsert == null ? nextInsert.ID : nextSymbolGroupSubInsert.Value.EntityID))
                        return true;
                }

                foreach (ConnectionNode n in node.Children)
                {
                    if (WouldLoopChildWalk(n))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the first end of a run. It is accepted only while no end is current and when the
        /// insert has a free port on some wire type. The insert is also selected so the preview
        /// skips it as a target.
        /// </summary>
        public bool PickFirstDevice(ProductInsert insert)
        {
            if (insert != null && currentInsert == null && HasAvailablePorts(insert, drawData.ID))
            {
                currentInsert = insert;
                nextInsert = null;
                nextSymbolGroupSubInsert = null;
                selectedEntities.Add(insert);
                OGdesigner.SelectedAdd(insert);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as PickFirstDevice for a symbol group: the outer insert becomes current, while the
        /// free-port test and the connection end use the sub-insert in its own drawing.
        /// </summary>
        public bool PickFirstDeviceForSymbolGroup(ProductInsert insert, DrawingEntity symGroupInsert)
        {
            if (insert != null && currentInsert == null && HasAvailablePorts(symGroupInsert.Ent as ProductInsert, symGroupInsert.DrawingID))
            {
                currentInsert = insert;
                nextInsert = null;
                nextSymbolGroupSubInsert = null;
                currentSymbolGroupSubInsert = symGroupInsert;
                selectedEntities.Add(insert);
                OGdesigner.SelectedAdd(insert);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the wire spline. With zero or one hint, the knots are the two ends and two
        /// control points form an arch. The chord, flattened to Z 0, is scaled by 0.75 about its
        /// midpoint and moved along its left normal by the arc height times a wire-kind modifier,
        /// then back by twice that when wireDirection is true. A single hint first turns the normal
        /// toward the hint. With more hints, the spline runs through start, hints and end. Returns
        /// null when the ends differ only in Z.
        /// </summary>
        protected Spline CreateWire(CustomSpline cs, Product wireProduct, Color wireColor, LineStyle wireStyle, bool isPreview, IXRARIX.BaseDesigner.EntityManager.EntityManager otherManager=null)
        {
            if(cs.hints.Count <= 1)
            {
                // Snap is being used, so curve the line upwards
                Vector3 midPoint = cs.end.GetConnectionLoc() - cs.start.GetConnectionLoc();
                if (midPoint != new Vector3(0, 0, 0))
                {
                    midPoint.Z = 0;
                    double lineLength = midPoint.Magnitude;
                    if (lineLength > 0)
                    {
                        midPoint.Normalize();
                        // Left-hand normal of the chord: for chord direction (1,0) it is (0,1).
                        Vector3 normVerticalVect = new Vector3(-midPoint.Y, midPoint.X, 0);

                        // Newly placed spline
                        Polyline newSplineBase = new Polyline(-1, cs.start.GetConnectionLoc(), cs.end.GetConnectionLoc());
                        for (int i = 0; i < newSplineBase.Vertices.Length; i++)
                            newSplineBase.Vertices[i].Z = 0;

                        // Midpoint of the flattened chord: the centre for scaling and the point
                        // the hint direction is measured from.
                        Vector3 moveOriginPoint = newSplineBase.Vertices[0] + (midPoint * (lineLength / 2));
                        if (cs.hints.Count == 1)
                        {
                            Vector3 vectTowardsHint = cs.hints[0] - moveOriginPoint;
                            vectTowardsHint.Z = 0;
                            if (vectTowardsHint.Magnitude > 0)
                            {
                                vectTowardsHint.Normalize();
                                // Angle in degrees between the hint direction and the normal,
                                // using 3.14 for pi; above 90 the hint lies on the other side and
                                // the normal is reversed. Example: normal (0,1) with a hint
                                // straight below the midpoint gives about 180, so the arch turns
                                // downward before wireDirection is applied.
                                if (Math.Acos(Vector3.DotProduct(vectTowardsHint, normVerticalVect)) * (180 / 3.14) > 90)
                                    normVerticalVect *= -1;
                            }
                        }

                        newSplineBase.Scale(moveOriginPoint, 0.75, 0.75);

                        // Height is a quarter of the planar chord length under DynamicHeight,
                        // otherwise CurveHeight in feet converted to drawing units; either is
                        // scaled by Spline.WireArcHeightModifier for the wire's kind. Example: a
                        // chord of length 8 with DynamicHeight gives 2 times the modifier along
                        // the normal.
                        Vector3 moveVect = normVerticalVect * (DynamicHeight ? lineLength / 4 : Project.Project.Instance.Units.ConvertFeetTo(CurveHeight, true)) * Spline.WireArcHeightModifier(wireProduct?.GetConnectionWire());
                        newSplineBase.Move(moveVect);

                        if (wireDirection == true)
                        {
                            // The net move becomes -moveVect, which puts the arch on the mirror
                            // side.
                            newSplineBase.Move(-2 * moveVect);
                        }

                        // The knots are the actual ends; the moved chord vertices become the
                        // control points.
                        return CreateSpline(isPreview, new Vector3[] { cs.start.GetConnectionLoc(), cs.end.GetConnectionLoc() }, newSplineBase.Vertices, wireColor, wireStyle, otherManager);
                    }
                }
                else
                {
                    // Coincident ends get two control points raised 0.5 in Y instead of an arch.
                    Vector3 offset = new Vector3(0, 0.5, 0);
                    return CreateSpline(isPreview, new Vector3[] { cs.start.GetConnectionLoc(), cs.end.GetConnectionLoc() }, new Vector3[] { cs.start.GetConnectionLoc() + offset, cs.end.GetConnectionLoc() + offset }, wireColor, wireStyle, otherManager);
                }
            }
            else if(cs.hints.Count > 1)
            {
                // Newly placed spline
                List<Vector3> verts = new List<Vector3>();
                verts.Add(cs.start.GetConnectionLoc());
                verts.AddRange(cs.hints);
                verts.Add(cs.end.GetConnectionLoc());

                Spline spline = CreateSpline(isPreview, verts.ToArray(), null, wireColor, wireStyle, otherManager);
                // Multi-hint splines have all combined knots and control points set to Z 0.
                for (int i = 0; i < spline.CombinedKnotsCps.Length; i++)
                    spline.CombinedKnotsCps[i].Z = 0;

                return spline;
            }

            return null;
        }

        /// <summary>
        /// Creates the spline object. Knots and control points are flattened to Z 0 in place, in
        /// the arrays passed in. A preview spline is built with a preview ID and registered with no
        /// entity manager; otherwise this drawing's entity manager, or otherManager when given,
        /// creates it on wireLayer. Colour defaults to black and style to width 1 solid, and
        /// CreateCombinedKnotsCps runs last so it sees the final knots and control points.
        /// </summary>
        protected Spline CreateSpline(bool preview, Vector3[] v, Vector3[] cps, Color? c = null, LineStyle? ls = null, IXRARIX.BaseDesigner.EntityManager.EntityManager otherManager=null)
        {
            Spline ret = null;
            // Ensure 2D
            int i;
            for(i = 0; i < v.Length; i++)
            {
                v[i].Z = 0;
            }
            if (cps != null)
            {
                for (i = 0; i < cps.Length; i++)
                {
                    cps[i].Z = 0;
                }
            }

            if (preview)
            {
                // Extremely special case, where spline needs to be without EntityManager
                ret = new Spline(OGdesigner.PreviewId());
                ret.Knots = v;
                ret.Layer = wireLayer;
            }
            else
            {
                if (otherManager == null)
                    ret = drawData.EntMgr.CreateSpline(v, c, ls, wireLayer);
                else
                    ret = otherManager.CreateSpline(v, c, ls, wireLayer);
            }

            // A null cps keeps whatever control points the spline already has.
            ret.ControlPoints = cps ?? ret.ControlPoints;
            ret.Color = c ?? Color.Black;
            ret.Style = ls ?? new LineStyle(1, LineStyle.openGLStyles.SOLID);
            ret.CreateCombinedKnotsCps();
            return ret;
        }

        /// <summary>
        /// Builds a preview label at the given point; blank text yields null and nothing is shown.
        /// </summary>
        protected Entity CreatePreviewText(string text, Color color, Vector3 location)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;

            Text ret = new Text(OGdesigner.PreviewId());
            ret.Content = text;
            ret.Font = new Font(FontFamily.GenericSansSerif, drawData.EntMgr.ProductLabelHeight);
            ret.Color = color;
            ret.HorizontalAlignment = Text.HAlign.Center;
            ret.VerticalAlignment = Text.VAlign.Bottom;
            ret.HasWipeout = true;
            ret.Basepoint = location;

            return ret;
        }

        /// <summary>
        /// Free connection slots for an insert on one wire: the rule's Count plus one, minus one if
        /// the insert's node has a parent and one per child, floored at 0. Example: Count 2 gives 3
        /// slots; a node with a parent and one child leaves 1. An insert with no node on the wire
        /// keeps Count + 1. A missing wire, rule table or rule, or a negative Count, gives 0.
        /// </summary>
        public static int GetAvailableConnections(ProductInsert insert, Product wireType, ConnectivityProperties connectProp, int drawingID)
        {
            if(wireType != null && connectProp != null && connectProp.WireConnectionRules != null)
            {
                WireConnectionRule.ConnectionWire c = Project.Project.Instance.Connections.GetWireType(wireType.ID);
                if (connectProp.WireConnectionRules.ContainsKey(c))
                {
                    WireConnectionRule r = connectProp.WireConnectionRules[c];
                    if (r != null && r.Count >= 0)
                    {
                        int available = r.Count + 1;
                        ConnectionNode node = Project.Project.Instance.Connections.FindProductNode(insert.ID, drawingID, wireType.ID);
                        if (node != null)
                        {
                            if (node.Parent != null)
                                --available; // Takes up a connection on its parent
                            if (node.Children != null)
                                available -= node.Children.Count; // Takes up a connection per child
                        }

                        if (available < 0)
                            available = 0;

                        return available;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Wire types usable between the current and next ends. The current end needs a free port,
        /// at least one target end needs a free port, and the rule lookup must not forbid the pair
        /// for that wire's catalog. The targets are the chosen next sub-insert; or, for a symbol
        /// group without one, every product in its drawing; or otherwise the next insert itself.
        /// Each wire type appears at most once, in GetAllWireTypes order. An empty list is returned
        /// when either end is missing or the current product is unknown.
        /// </summary>
        public List<Product> GetPossibleWireTypes(bool forbidTypes = true)
        {
            List<Product> ret = new List<Product>();
            if (currentInsert == null || nextInsert == null)
                return ret;

            HashSet<Product> AllPossibleWireTypes = Project.Project.Instance.ProductSchedule.GetAllWireTypes();
            HashSet<DrawingEntity> NextInserts  = new HashSet<DrawingEntity>();
            if(nextSymbolGroupSubInsert == null)
            {
                BaseDesigner.Project.SymbolGroup potentialSymGroup = Project.Project.Instance.SymGroupManager.GetGroup(nextInsert.ProductID);
                if(potentialSymGroup != null)
                {
                    BaseDesignerData symGroupDrawing = potentialSymGroup.GetDrawDataForInsert(drawData.ID, nextInsert.ID);
                    foreach (ProductInsert pi in symGroupDrawing.EntMgr.GetAllProducts())
                        NextInserts.Add(new DrawingEntity(symGroupDrawing.ID, pi));
                }
                else
                    NextInserts.Add(new DrawingEntity(drawData.ID, nextInsert));
            }
            else
                NextInserts.Add(nextSymbolGroupSubInsert.Value);
            // The current product comes from the sub-insert when there is one, since its ports are
            // the ones used.
            Product cProd = Project.Project.Instance.ProductSchedule.GetProduct(currentSymbolGroupSubInsert == null ? currentInsert.ProductID : ((ProductInsert)currentSymbolGroupSubInsert.Value.Ent).ProductID);
            if (cProd == null)
                return ret;

            foreach (Product pType in AllPossibleWireTypes)
            {
                if (Project.Project.Instance.Connections.NumberOfAvailablePorts(currentSymbolGroupSubInsert == null ? currentInsert : currentSymbolGroupSubInsert.Value.Ent as ProductInsert,
                    currentSymbolGroupSubInsert == null ? drawData.ID : currentSymbolGroupSubInsert.Value.DrawingID, pType.ID) > 0)
                {
                    foreach (DrawingEntity p in NextInserts)
                    {
                        ProductInsert pInsert = Project.Project.Instance.GetProductInsert(p.DrawingID, p.EntityID);
                        if (pInsert != null)
                        {
                            if (Project.Project.Instance.Connections.NumberOfAvailablePorts(pInsert, p.DrawingID, pType.ID) > 0)
                            {                                
                                Product nProd = Project.Project.Instance.ProductSchedule.GetProduct(pInsert.ProductID);
                                if (nProd != null)
                                {
                                    if (!Project.Project.Instance.JsonRuleLookup.SmartConnectConnectionsForbidden(cProd.Catalog, cProd.Manufacturer, nProd.Catalog, nProd.Manufacturer, pType.Catalog))
                                    {
                                        ret.Add(pType);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Layer for the preview spline: the child layer named by the wire's Label under the system
        /// connections layer, or that system layer itself. Unlike DetermineWireLayer, it only looks
        /// layers up.
        /// </summary>
        protected Layer FindWireLayerForPreview(Product wireType)
        {
            // Have to find the layer to draw this preview spline on
            Layer systemProductsLayer = drawData.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.ProductConnections);
            Layer wireTypeLayer = drawData.EntMgr.Layers.FindLayer(wireType.Label, systemProductsLayer.GetChildren);
            if (wireTypeLayer != null)
                return wireTypeLayer;
            else
                return systemProductsLayer;
        }

        /// <summary>
        /// Sets wireLayer for the next created spline and reports whether a new layer had to be
        /// made, which decides whether the layers panel is refreshed.
        /// </summary>
        protected bool DetermineWireLayer(Product wireType, int prodAID, int prodBID)
        {
            bool layerCreated;
            wireLayer = drawData.EntMgr.Layers.DetermineConnectionLayer(wireType.ID, false, out layerCreated, prodAID, prodBID).ID;
            return layerCreated;
        }

        /// <summary>
        /// Connects a to b with the given wire without user interaction. Symbol groups are resolved
        /// to a sub-insert that can take this wire; false is returned when none can be found or the
        /// connection fails.
        /// </summary>
        public bool QuickConnect(ProductInsert a, ProductInsert b, Product wireType, bool doUndoRedo = true, bool drawOpenGL=true)
        {
            if (RefreshWireSettings)
            {
                RefreshWireSettings = false;

                CurveHeight = Project.Project.Instance.settings.User.DefaultWireHeight;
                DynamicHeight = Project.Project.Instance.settings.User.DynamicWireHeight;
            }

            if (a == null || b == null || wireType == null)
                return false;
            currentInsert = a;
            nextInsert = b;
            if (Project.Project.Instance.SymGroupManager.GetGroup(a.ProductID) != null)
            {
                currentSymbolGroupSubInsert = AutoFindSymbolGroupSubInsertToConnect(drawData.ID, a, new List<Product>() { wireType });
                if (currentSymbolGroupSubInsert == null)
                    return false;
            }
            if (Project.Project.Instance.SymGroupManager.GetGroup(b.ProductID) != null)
            {
                nextSymbolGroupSubInsert = AutoFindSymbolGroupSubInsertToConnect(drawData.ID, b, new List<Product>() { wireType });
                if (nextSymbolGroupSubInsert == null)
                    return false;
            }
            bool execute = false;
            string error = "";
            // The finish flag and error message that AttemptToConnect reports are discarded here.
            return AttemptToConnect(wireType, ref execute, ref error, doUndoRedo, drawOpenGL);
        }

        /// <summary>
        /// Commits one wire between the current and next ends. In order, it picks the layer, builds
        /// the spline, snapshots the run for undo, links the ends with AddConnections2, and tags
        /// symbol-group ends in their drawings. It then updates the cumulative before snapshots,
        /// syncs wire-length labels, shows the wire, advances next to current, decides whether the
        /// run is finished, and records the redo side. It returns false on early failures; a
        /// failure while linking removes the spline and reports the exception message.
        /// </summary>
        public virtual bool AttemptToConnect(Product wireType, ref bool ExecuteCommand, ref string ExceptionMessage, bool collectUndoInfo = true, bool drawOpenGL = true)
        {
            try
            {
                if (currentInsert == null || nextInsert == null || wireType == null)
                    return false;

                Polyline ls = wireType.GetWireLineStyle();
                if (ls == null)
                    return false;

                // Connection ends are the sub-inserts where set, otherwise the outer inserts on
                // this drawing.
                DrawingEntity cInsert = currentSymbolGroupSubInsert == null ? new DrawingEntity(drawData.ID, currentInsert) : currentSymbolGroupSubInsert.Value;
                DrawingEntity nInsert = nextSymbolGroupSubInsert == null ? new DrawingEntity(drawData.ID, nextInsert) : nextSymbolGroupSubInsert.Value;

                List<DrawingEntity> Inserts = new List<DrawingEntity>() { cInsert, nInsert };
                // Both ends must resolve to an existing product insert; their product IDs choose
                // the layer.
                int p1ProdID = Project.Project.Instance.GetProductInsert(cInsert.DrawingID, cInsert.EntityID).ProductID;
                int p2ProdID = Project.Project.Instance.GetProductInsert(nInsert.DrawingID, nInsert.EntityID).ProductID;
                bool layerCreated = DetermineWireLayer(wireType, p1ProdID, p2ProdID);
                List<Entity> modifiedEnts = new List<Entity>();
                List<ConnectionNode> modifiedNodes = null;

                // Geometry uses the outer inserts' connection locations and the user's hint
                // points, even for symbol-group ends.
                CustomSpline cs = new CustomSpline(currentInsert.GetConnectionLoc(), nextInsert.GetConnectionLoc(), pick.Locations);
                if (cs == null)
                    return false;

                Spline wireSpline = CreateWire(cs, wireType, ls.Color, ls.Style, false);
                if (wireSpline == null)
                    return false;

                int splineID = wireSpline.ID;
                Memento memento = null;
                // Collect undo info
                if (collectUndoInfo && undoRedo != null)
                {
                    // Run information for both ends, taken before the change, forms the undo
                    // memento.
                    var infoReturned = IXRARIX.Project.Project.Instance.Connections.GetRunInformation(Inserts, wireType.ID, drawData.ID);
                    memento = undoRedo.CreateUndo(infoReturned.Item2);
                    memento.AddNodes(infoReturned.Item1);
                }

                Dictionary<int, List<Entity>> createdTags = new Dictionary<int, List<Entity>>();
                try
                {
                    // Links the ends in the connection tree and returns the modified nodes; the
                    // first of them later serves as topPairNode.
                    modifiedNodes = Project.Project.Instance.Connections.AddConnections2(Inserts.ToArray(), new List<Spline>() { wireSpline }, wireType.ID, ref modifiedEnts, true);

                    ConnectionNode node = null;
                    ConnectionNode aboveNode = null;
                    ConnectionNode belowNode = null;

                    if (currentSymbolGroupSubInsert != null)
                        aboveNode = Project.Project.Instance.Connections.FindProductNode(currentSymbolGroupSubInsert.Value.EntityID, currentSymbolGroupSubInsert.Value.DrawingID, wireType.ID);
                    else
                        aboveNode = Project.Project.Instance.Connections.FindProductNode(currentInsert.ID, drawData.ID, wireType.ID);
                    if (nextSymbolGroupSubInsert != null)
                        belowNode = Project.Project.Instance.Connections.FindProductNode(nextSymbolGroupSubInsert.Value.EntityID, nextSymbolGroupSubInsert.Value.DrawingID, wireType.ID);
                    else
                        belowNode = Project.Project.Instance.Connections.FindProductNode(nextInsert.ID, drawData.ID, wireType.ID);

                    // Thrown into the catch below, which removes the new spline and forgets the
                    // before state.
                    if (aboveNode == null || belowNode == null)
                        throw new Exception("Failed to create connection node to symbol group");

                    // The node for the new link is the next end's node when it hangs under the
                    // current end, otherwise the current end's node; tags are tied to its ID.
                    if (belowNode.ParentID == aboveNode.ID)
                        node = belowNode;
                    else
                        node = aboveNode;

                    // Creation of tag
                    if (currentSymbolGroupSubInsert != null)
                    {
                        // Tag for the current sub-insert, placed in that sub-insert's own drawing
                        // and naming the other end.
                        Entity[] tagStuff = CreateSubInsertTag(node, currentSymbolGroupSubInsert.Value.DrawingID, currentSymbolGroupSubInsert.Value.Ent as ProductInsert,
                            (nextSymbolGroupSubInsert == null ? drawData.ID : nextSymbolGroupSubInsert.Value.DrawingID), (nextSymbolGroupSubInsert == null ? nextInsert : nextSymbolGroupSubInsert.Value.Ent as ProductInsert), wireType, ls.Color, ls.Style); // different product and 2 Ids
                        if (!createdTags.ContainsKey(currentSymbolGroupSubInsert.Value.DrawingID))
                            createdTags.Add(currentSymbolGroupSubInsert.Value.DrawingID, new List<Entity>());
                        createdTags[currentSymbolGroupSubInsert.Value.DrawingID].AddRange(tagStuff);
                    }
                    if (nextSymbolGroupSubInsert != null)
                    {
                        Entity[] tagStuff = CreateSubInsertTag(node, nextSymbolGroupSubInsert.Value.DrawingID, nextSymbolGroupSubInsert.Value.Ent as ProductInsert,
                            (currentSymbolGroupSubInsert == null ? drawData.ID : currentSymbolGroupSubInsert.Value.DrawingID), (currentSymbolGroupSubInsert == null ? currentInsert : currentSymbolGroupSubInsert.Value.Ent as ProductInsert), wireType, ls.Color, ls.Style); // different product and 2 Ids
                        if (!createdTags.ContainsKey(nextSymbolGroupSubInsert.Value.DrawingID))
                            createdTags.Add(nextSymbolGroupSubInsert.Value.DrawingID, new List<Entity>());
                        createdTags[nextSymbolGroupSubInsert.Value.DrawingID].AddRange(tagStuff);
                    }
                }
                catch (Exception e)
                {
                    // The spline is removed and the pending undo snapshot forgotten; the finally
                    // block still clears the next end.
                    drawData.EntMgr.RemoveEntity(splineID, true);
                    ExceptionMessage = e.Message;
                    if(undoRedo != null)
                        undoRedo.ForgetBefore();
                    return false;
                }

                if(OGdesigner != null)
                    OGdesigner.PreviewEnd();

                // Builds the next cumulative before-entry: a copy of the previous entry plus each
                // entity from the undo memento that is not already recorded and was not created by
                // an earlier pick (that is, not present in the latest after-entry). Example: pick
                // 1 edits existing wire W1, giving {W1}; pick 2 edits W1 again along with the wire
                // pick 1 made, still giving {W1}, since that wire first appears in an after-entry.
                if (collectUndoInfo && undoRedo != null)
                {
                    if (beforeCommandEntities.Count <= 0)
                    {
                        beforeCommandEntities.Add(new Dictionary<int, List<Entity>>());
                        beforeCommandEntities[0].Add(drawData.ID, new List<Entity>());
                    }
                    else
                    {
                        Dictionary<int, List<Entity>> newDictionary = new Dictionary<int, List<Entity>>();
                        newDictionary.Add(drawData.ID, new List<Entity>(beforeCommandEntities[beforeCommandEntities.Count - 1][drawData.ID]));
                        beforeCommandEntities.Add(newDictionary);
                    }
                    foreach (Entity ent in memento.Ents)
                    {
                        bool found = false;
                        foreach (Entity before in beforeCommandEntities[beforeCommandEntities.Count - 1][drawData.ID])
                        {
                            if (ent.ID == before.ID)
                                found = true;
                        }
                        if (!found)
                        {
                            if (afterCommandEntities.Count > 0)
                            {
                                foreach (Entity newEnt in afterCommandEntities[afterCommandEntities.Count - 1][drawData.ID])
                                {
                                    if (ent.ID == newEnt.ID)
                                        found = true;
                                }
                            }
                            if (!found)
                                beforeCommandEntities[beforeCommandEntities.Count - 1][drawData.ID].Add(ent);
                        }
                    }

                    // Nodes follow the same rule as entities.
                    if (beforeCommandNodes.Count <= 0)
                    {
                        beforeCommandNodes.Add(new List<ConnectionNode>());
                    }
                    else
                    {
                        beforeCommandNodes.Add(new List<ConnectionNode>(beforeCommandNodes[beforeCommandNodes.Count - 1]));
                    }
                    foreach (ConnectionNode n in memento.Nodes)
                    {
                        bool found = false;
                        foreach (ConnectionNode before in beforeCommandNodes[beforeCommandNodes.Count - 1])
                        {
                            if (n.ID == before.ID)
                                found = true;
                        }
                        if (!found)
                        {
                            if (afterCommandNodes.Count > 0)
                            {
                                foreach (ConnectionNode newNode in afterCommandNodes[afterCommandNodes.Count - 1])
                                {
                                    if (n.ID == newNode.ID)
                                        found = true;
                                }
                            }
                            if (!found)
                                beforeCommandNodes[beforeCommandNodes.Count - 1].Add(n);
                        }
                    }
                }

                // Sync wire length labels
                IXRARIX.BaseDesigner.EntityManager.EntityChanges changes = null;
                Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
                // Length labels are synced only when they are shown; their changes join the redo
                // state below.
                if (drawData.EntMgr.WireLengthLabels.ShowWireLabels)
                {
                    changes = drawData.EntMgr.WireLengthLabels.SyncLabels(new List<Entity>() { currentInsert, nextInsert, wireSpline });
                    if (changes.HasChanges && OGdesigner != null)
                    {
                        OGdesigner.SceneRemove(changes.CombinedRemovedModified);
                        OGdesigner.SceneAdd(changes.CombinedModifiedAdded, true);
                    }
                }

                if(OGdesigner != null)
                {
                    // Both branches add the spline to the scene; only a new layer also refreshes
                    // the layers panel.
                    if (layerCreated)
                    {
                        OGdesigner.LayersPanel.UpdateLayers(drawData.EntMgr.Layers);
                        OGdesigner.SceneAdd(new Entity[] { wireSpline }, true); //the spline is the only needed entity for making connections
                    }
                    else
                        OGdesigner.SceneAdd(new Entity[] { wireSpline }, true); //the spline is the only needed entity for making connections
                }

                // The target joins the selection, so previews no longer offer it as a target.
                selectedEntities.Add(nextInsert);
                if (OGdesigner != null)
                {
                    OGdesigner.SelectedAdd(nextInsert);
                    OGdesigner.SceneAdd(new Entity[] { wireSpline }, true);

                    if(drawOpenGL)
                        OGdesigner.Draw();
                }

                // A new segment re-enables automatic flipping.
                autoFlipWire = true;

                // These flags are set only when the next end is a sub-insert, and they decide
                // below how to find the far end inside the group. If topPairNode is the current
                // end, wireType_LOS is set when its parent is the next end. Otherwise, more than
                // one child sets symbolGroups_SAS, and a single child sets wireType_LOS when that
                // child is the current end.
                bool wireType_LOS = false; // lenght of selected nodes
                ConnectionNode topPairNode = modifiedNodes.First();
                bool symbolGroups_SAS = false; // symbolGroup At Start
                if (nextSymbolGroupSubInsert != null)
                {
                    if (currentSymbolGroupSubInsert != null)
                    {
                        if (topPairNode.Product.ID == currentSymbolGroupSubInsert.Value.EntityID)
                        {
                            if (topPairNode.Parent != null)
                                wireType_LOS = topPairNode.Parent.Product.ID == nextSymbolGroupSubInsert.Value.EntityID;
                        }
                        else
                        {
                            if (topPairNode.Children.Count > 1)
                                symbolGroups_SAS = true;
                            else if (topPairNode.Children.Count == 1)
                                wireType_LOS = topPairNode.Children.First().Product.ID == currentSymbolGroupSubInsert.Value.EntityID;
                        }
                    }
                    else
                    {
                        if (topPairNode.Product.ID == currentInsert.ID)
                        {
                            if (topPairNode.Parent != null)
                                wireType_LOS = topPairNode.Parent.Product.ID == nextSymbolGroupSubInsert.Value.EntityID;
                        }
                        else
                        {
                            if (topPairNode.Children.Count > 1)
                                symbolGroups_SAS = true;
                            else if (topPairNode.Children.Count == 1)
                                wireType_LOS = topPairNode.Children.First().Product.ID == currentInsert.ID;
                        }
                    }
                }

                // Advances the run: the old current end is pushed even when undo info is not
                // collected, and the target becomes current.
                previousInserts.Add(currentInsert);
                previousSubInserts.Add(currentSymbolGroupSubInsert);
                currentInsert = nextInsert;
                currentSymbolGroupSubInsert = nextSymbolGroupSubInsert;
                nextInsert = null;
                nextSymbolGroupSubInsert = null;

                // When the new current end has no free port on this wire, ExecuteCommand tells the
                // caller to finish. For a sub-insert (unless symbolGroups_SAS is set), the far end
                // of the run is searched instead: up to the root when wireType_LOS is set,
                // otherwise down the first children. If that node differs from topPairNode and
                // lies in the same inner drawing, it becomes the current sub-insert, and the
                // finish request stands only if it has no free port on any wire type.
                if (!HasAvailablePorts(currentSymbolGroupSubInsert == null ? currentInsert : currentSymbolGroupSubInsert.Value.Ent as ProductInsert, currentSymbolGroupSubInsert == null ? drawData.ID : currentSymbolGroupSubInsert.Value.DrawingID, wireType))
                {
                    ExecuteCommand = true;
                    if (currentSymbolGroupSubInsert != null && !symbolGroups_SAS)
                    {
                        ConnectionNode node = topPairNode;
                        if (wireType_LOS)
                        {
                            while (node.Parent != null)
                            {
                                node = node.Parent;
                            }
                        }
                        else
                        {
                            while (node.Children.Count > 0)
                            {
                                node = node.Children.First();
                            }
                        }
                        if(node != topPairNode)
                        {
                            if (node.DrawingID == currentSymbolGroupSubInsert.Value.DrawingID)
                            {
                                currentSymbolGroupSubInsert = new DrawingEntity(node.DrawingID, node.Product);
                                ExecuteCommand = !HasAvailablePorts(node.Product, node.DrawingID);
                            }
                        }
                    }
                }

                // create redo info
                if (collectUndoInfo && undoRedo != null)
                {
                    // Run information after the change, plus any label changes, forms the redo
                    // memento; tags are added per drawing.
                    var infoReturned = IXRARIX.Project.Project.Instance.Connections.GetRunInformation(Inserts, wireType.ID, drawData.ID);
                    List<Entity> entsReturned = new List<Entity>(infoReturned.Item2);
                    if (changes != null)
                        entsReturned.AddRange(changes.CombinedModifiedAdded);
                    Memento redo = undoRedo.CreateRedo(entsReturned);
                    redo.AddNodes(infoReturned.Item1);
                    foreach(int drawingID in createdTags.Keys)
                        redo.AdditionalDesignUndo(drawingID, createdTags[drawingID]);

                    // Builds the next cumulative after-entry from createdTags merged with the
                    // previous entry, then replaces any entity from the previous entry that has
                    // the same ID as one in the redo memento. The first entry gets an empty list
                    // for this drawing so later lookups by drawData.ID succeed.
                    if (afterCommandEntities.Count <= 0)
                    {
                        if(!createdTags.ContainsKey(drawData.ID))
                            createdTags.Add(drawData.ID, new List<Entity>());
                        afterCommandEntities.Add(createdTags);
                    }
                    else
                    {
                        foreach(int drawingID in afterCommandEntities[afterCommandEntities.Count - 1].Keys)
                        {
                            if (createdTags.ContainsKey(drawingID))
                                createdTags[drawingID].AddRange(afterCommandEntities[afterCommandEntities.Count - 1][drawingID]);
                            else
                                createdTags.Add(drawingID, new List<Entity>(afterCommandEntities[afterCommandEntities.Count - 1][drawingID]));
                        }
                        afterCommandEntities.Add(createdTags);
                    }
                    foreach (Entity ent in redo.Ents)
                    {
                        if (afterCommandEntities.Count > 1)
                        {
                            foreach (Entity existingEnt in afterCommandEntities[afterCommandEntities.Count - 2][drawData.ID])
                            {
                                if (ent.ID == existingEnt.ID)
                                    afterCommandEntities[afterCommandEntities.Count - 1][drawData.ID].Remove(existingEnt);
                            }
                        }
                        afterCommandEntities[afterCommandEntities.Count - 1][drawData.ID].Add(ent);
                    }

                    // Nodes accumulate the same way, with the newest version winning by ID.
                    if (afterCommandNodes.Count <= 0)
                    {
                        afterCommandNodes.Add(new List<ConnectionNode>());
                    }
                    else
                    {
                        afterCommandNodes.Add(new List<ConnectionNode>(afterCommandNodes[afterCommandNodes.Count - 1]));
                    }
                    foreach (ConnectionNode n in redo.Nodes)
                    {
                        if (afterCommandNodes.Count > 1)
                        {
                            foreach (ConnectionNode existingNode in afterCommandNodes[afterCommandNodes.Count - 2])
                            {
                                if (n.ID == existingNode.ID)
                                    afterCommandNodes[afterCommandNodes.Count - 1].Remove(existingNode);
                            }
                        }
                        afterCommandNodes[afterCommandNodes.Count - 1].Add(n);
                    }

                    // A designer undo item is made for each pick, which UndoStep's ApplyUndo
                    // reverts. The redo stacks are emptied because they no longer follow on from
                    // this state.
                    CreateUndoItem();
                    ClearRedoInfo();
                    HasUndoableSteps = true;
                }

                // Records the wire for Shift cycling; this has no effect until a Shift press has
                // built the list.
                AddWireTypeIDToList(wireType.ID);

                return true;
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions, so each attempt
                // needs a new target.
                nextInsert = null;
                nextSymbolGroupSubInsert = null;
            }
        }

        /// <summary>
        /// Chains the inserts of one bucket with one wire. Records are built for inserts with
        /// positive capacity, and some are moved to the front or rejected depending on the wire's
        /// catalog mode. In master mode, the master is wired to each other record until its
        /// capacity runs out. Otherwise, records are ordered by position and by
        /// ShortestPath.FindPath, and each is wired to the next. Wires go through AttemptToConnect
        /// without undo collection because Start snapshots the whole batch, and symbol-group
        /// mappings switched during the run are restored afterwards.
        /// </summary>
        public bool AttemptToConnectMultiple(Product wireType, Dictionary<ProductInsert, int> insertConnections, ref Dictionary<int, DrawingEntity> symbolGrpSubInserts, 
            ref Dictionary<int, Dictionary<int, DrawingEntity>> otherEnds, ref Dictionary<int, Dictionary<int, int>> availTillOtherEnd)
        {
            if (wireType == null || insertConnections == null)
                return false;

            if (insertConnections.Count < 2)
                return false;

            // Drops the distance cache from earlier runs.
            MultiConnectData.distanceResults = null;

            // Modes are chosen by catalog, compared in lower case: lanCloud for two exact
            // catalogs, and modulus and lanEthernet for catalog prefixes.
            bool lanCloud = wireType.Catalog != null && (wireType.Catalog.ToLower() == "cat5e" || wireType.Catalog.ToLower() == "cat5e nlight");
            bool modulus = wireType.Catalog != null && wireType.Catalog.ToLower().StartsWith("dmx");
            bool lanEthernet = wireType.Catalog != null && wireType.Catalog.ToLower().StartsWith("cat5e ethernet");

            bool success = false;
            bool noReturn = false;
            string message = null;

            // Combine the QuickConnect data into a multi-connect data object, this will make everything so much easier
            List<MultiConnectData> datas = new List<MultiConnectData>();

            // Both flags start true and turn false when the first gateway or touchscreen is taken,
            // so a second one is rejected.
            bool emergGatewayFound = true;
            bool touchscreenGatewayFound = true;
            MultiConnectData lanCloud_master = null;
            bool insertedToFront = false;

            // ignoreIsCriticalOnLanEthernet, ethernetLanCloud_Other and
            // ethernetLanCloud_cat5eIsolate feed the reordering step after the path is found.
            bool ignoreIsCriticalOnLanEthernet = false;
            List<MultiConnectData> ethernetLanCloud_Other = new List<MultiConnectData>();
            MultiConnectData ethernetLanCloud_cat5eIsolate = null;

            foreach (ProductInsert insert1 in insertConnections.Keys)
            {
                // Inserts with no capacity are left out entirely.
                if (insertConnections[insert1] > 0)
                {
                    MultiConnectData newData = new MultiConnectData(insert1, insertConnections[insert1]);
                    bool reject = false;
                    bool insertToFront = false;
                    Product prod;
                    // For symbol groups, the product is the sub-insert's.
                    if (symbolGrpSubInserts.ContainsKey(insert1.ID))
                        prod = Project.Project.Instance.ProductSchedule.GetProduct(((ProductInsert)symbolGrpSubInserts[insert1.ID].Ent).ProductID);
                    else
                        prod = Project.Project.Instance.ProductSchedule.GetProduct(insert1.ProductID);

                    if (lanCloud)
                    {
                        if (prod != null)
                        {
                            // Any critical product in lanCloud mode enables the isolator
                            // reordering below.
                            if (prod.IsCritical)
                                ignoreIsCriticalOnLanEthernet = true;

                            // In lanCloud mode, one gateway and one touchscreen go to the front
                            // and later ones are rejected, and each switch goes to the front. An
                            // isolator is remembered, and other non-critical, non-emergency
                            // products with electrical or relay properties, or of control type,
                            // are kept for the reordering.
                            if (prod.IsGateway())
                            {
                                if (emergGatewayFound)
                                {
                                    emergGatewayFound = false;
                                    insertToFront = true;
                                }
                                else
                                    reject = true;
                            }
                            else if (prod.IsFrescoTouchscreen())
                            {
                                if (touchscreenGatewayFound)
                                {
                                    touchscreenGatewayFound = false;
                                    insertToFront = true;
                                } 
                                else
                                    reject = true;
                            }
                            else if (prod.IsSwitch())
                            {
                                insertToFront = true;
                            }
                            else if (prod.IsCat5Isolator())
                                ethernetLanCloud_cat5eIsolate = newData;
                            else if (!prod.IsCritical && !prod.IsEmergency && (prod.HasElectricalProperty() || prod.HasRelayProperty() || prod.Type == Product.ObjectType.Control))
                                ethernetLanCloud_Other.Add(newData);
                        }
                    }
                    else if (modulus)
                    {
                        // modulus mode: a second touchscreen is rejected, and nothing goes to the
                        // front.
                        if (prod != null && prod.IsFrescoTouchscreen())
                        {
                            if (touchscreenGatewayFound)
                                touchscreenGatewayFound = false;
                            else
                                reject = true;
                        }
                    }
                    else if(lanEthernet)
                    {
                        // lanEthernet mode: the first product passing IsLANCloud becomes the
                        // master and goes to the front; any further one is rejected.
                        if(prod != null && prod.IsLANCloud())
                        {
                            if(lanCloud_master == null)
                            {
                                lanCloud_master = newData;
                                insertToFront = true;
                            }
                            else
                                reject = true;
                        }
                    }

                    // Records moved to the front are inserted at index 0, so with several, the
                    // last one seen leads.
                    if (reject)
                        newData.RemoveReferences();
                    else if (insertToFront)
                    {
                        insertedToFront = true;
                        datas.Insert(0, newData);
                    }
                    else
                        datas.Add(newData);
                }
            }

            // Master mode: each other record, in list order, gets a wire from the master until the
            // master's capacity reaches 0, at which point the method returns at once without the
            // flip pass. currentInsert is reset to the master on each pass because
            // AttemptToConnect advances it to the target.
            if (lanCloud_master != null)
            {
                foreach (MultiConnectData d in datas)
                {
                    if (lanCloud_master.remainingConnections <= 0)
                        return success;

                    if (d == lanCloud_master)
                        continue;

                    currentInsert = lanCloud_master.insert;
                    nextInsert = d.insert;
                    if (symbolGrpSubInserts.ContainsKey(currentInsert.ID))
                        currentSymbolGroupSubInsert = symbolGrpSubInserts[currentInsert.ID];
                    else
                        currentSymbolGroupSubInsert = null;
                    if (symbolGrpSubInserts.ContainsKey(nextInsert.ID))
                        nextSymbolGroupSubInsert = symbolGrpSubInserts[nextInsert.ID];
                    else
                        nextSymbolGroupSubInsert = null;
                    wireDirection = currentInsert.GetConnectionLoc().X == nextInsert.GetConnectionLoc().X
                        ? currentInsert.GetConnectionLoc().Y >= nextInsert.GetConnectionLoc().Y
                        : currentInsert.GetConnectionLoc().X > nextInsert.GetConnectionLoc().X;
                    if (AttemptToConnect(wireType, ref noReturn, ref message, false))
                    {
                        success = true;
                        lanCloud_master.remainingConnections--;
                    }
                }

                FlipWiresToAvoidIntersections(insertConnections.Keys.ToList(), wireType.ID);

                return success;
            }
            else
            {
                // Positions are sorted by X ascending, then Y descending. Example: A(0,5), B(0,1)
                // and C(3,2) give A, B, C.
                List<ProductInsert> locations = datas.Select(x => x.insert).OrderBy(x => x.GetConnectionLoc().X)
                        .ThenByDescending(x => x.GetConnectionLoc().Y).ToList();
                // ID of the leading record, which is the last front-inserted one when there are
                // any.
                int firstId = datas.First().insert.ID;

                // The leading insert is taken out and put back next to whichever end of the sorted
                // list is closer to it, ending up first either way. If it is nearer the first
                // position it is inserted before it; otherwise it is appended and the list
                // reversed. Example: a leader at (10,0) with sorted ends (0,0) and (9,0) gives
                // leader, (9,0), …, (0,0).
                if (insertedToFront && locations.Count > 1)
                {
                    // Look for the result farthest from the origin and force it to move to the end of the list
                    ProductInsert tempFarthest = locations.Where(x => x.ID == firstId).FirstOrDefault();
                    locations.Remove(tempFarthest);
                    if (Vector3.Distance(tempFarthest.GetConnectionLoc(), locations.First().GetConnectionLoc()) < Vector3.Distance(tempFarthest.GetConnectionLoc(), locations.Last().GetConnectionLoc()))
                    {
                        // First result was closer, first result gets the farthest
                        locations.Insert(0, tempFarthest);
                    }
                    else
                    {
                        // Last result was closer, last result gets the farthest
                        locations.Add(tempFarthest);
                        locations.Reverse();
                    }
                }

                // Record order follows the position list, then the path from
                // ShortestPath.FindPath; a record whose insert is not in that path gets index -1
                // and sorts first.
                datas = datas.OrderBy(d => locations.IndexOf(d.insert)).ToList();
                List<ProductInsert> setStartList = ShortestPath.FindPath(locations);

                // First make connections between insert locations as they are saved in quick connect
                datas = datas.OrderBy(d => setStartList.IndexOf(d.insert)).ToList();

                // With front-inserted records the whole order is reversed, so whatever the path
                // put first is wired last.
                if (insertedToFront)
                    datas.Reverse();

                if (lanCloud && ignoreIsCriticalOnLanEthernet && ethernetLanCloud_Other.Count > 0 && ethernetLanCloud_cat5eIsolate != null)
                {
                    datas.Remove(ethernetLanCloud_cat5eIsolate);
                    List<MultiConnectData> temp = new List<MultiConnectData>();
                    for (int i = datas.Count - 1; i >= 0; i--)
                    {
                        if (ethernetLanCloud_Other.Contains(datas[i]))
                        {
                            temp.Insert(0, datas[i]);
                            datas.RemoveAt(i);
                        }
                    }
                    datas.Add(ethernetLanCloud_cat5eIsolate);
                    datas.AddRange(temp);
                }

                // Holds the original sub-insert mappings of inserts switched to a far end, for
                // restoring after the loop.
                Dictionary<int, DrawingEntity> symbolSubGrp = new Dictionary<int, DrawingEntity>();

                // Wires the first record to the second, then drops the first whether or not the
                // wire was made, so a failure leaves a gap instead of stopping the chain.
                while (datas.Count > 1)
                {
                    MultiConnectData d = datas[0];
                    MultiConnectData neighbor = datas[1];
                    currentInsert = d.insert;
                    nextInsert = neighbor.insert;
                    if (symbolGrpSubInserts.ContainsKey(currentInsert.ID))
                        currentSymbolGroupSubInsert = symbolGrpSubInserts[currentInsert.ID];
                    else
                        currentSymbolGroupSubInsert = null;
                    if (symbolGrpSubInserts.ContainsKey(nextInsert.ID))
                        nextSymbolGroupSubInsert = symbolGrpSubInserts[nextInsert.ID];
                    else
                        nextSymbolGroupSubInsert = null;
                    wireDirection = currentInsert.GetConnectionLoc().X == nextInsert.GetConnectionLoc().X
                        ? currentInsert.GetConnectionLoc().Y >= nextInsert.GetConnectionLoc().Y
                        : currentInsert.GetConnectionLoc().X > nextInsert.GetConnectionLoc().X;

                    if (AttemptToConnect(wireType, ref noReturn, ref message, false))
                    {
                        success = true;

                        // When the current insert's sub-insert has a tracked budget on this wire,
                        // one unit is spent per wire. At 0, the mapping switches to the recorded
                        // far end of its run and the budget is removed; the original mapping is
                        // saved once so it can be restored.
                        if (availTillOtherEnd.ContainsKey(currentInsert.ID) && availTillOtherEnd[currentInsert.ID].ContainsKey(wireType.ID))
                        {
                            availTillOtherEnd[currentInsert.ID][wireType.ID]--;
                            if (availTillOtherEnd[currentInsert.ID][wireType.ID] <= 0)
                            {
                                if (!symbolSubGrp.ContainsKey(currentInsert.ID))
                                    symbolSubGrp.Add(currentInsert.ID, symbolGrpSubInserts[currentInsert.ID]);
                                symbolGrpSubInserts[currentInsert.ID] = otherEnds[currentInsert.ID][wireType.ID];
                                availTillOtherEnd[currentInsert.ID].Remove(wireType.ID);
                            }
                        }
                    }

                    datas.Remove(d);
                }

                // Restores the caller's mappings so the next bucket in Start begins from the
                // original sub-inserts.
                foreach(int insert in symbolSubGrp.Keys)
                {
                    symbolGrpSubInserts[insert] = symbolSubGrp[insert];
                }

                // Connected wires that cross their predecessor are flipped once.
                FlipWiresToAvoidIntersections(insertConnections.Keys.ToList(), wireType.ID);
                return success;
            }
        }

        /// <summary>
        /// Creates, in the sub-insert's own drawing, a text tag naming the other end and a leader
        /// spline whose first knot is the tag point and which carries an open-arrow start cap; both
        /// are tied to the connection node's ID. The tag sits 3 left and 3 up from the sub-insert's
        /// connection location, right- and top-aligned. Its layer is the wire's child layer under
        /// the connections system layer, or that system layer. Returns the leader, then the text.
        /// </summary>
        protected Entity[] CreateSubInsertTag(ConnectionNode result, int subInsertDrawingID, ProductInsert subInsert, int destInsertDrawingID, ProductInsert destInsert, Product wireType, Color wireColor,
            LineStyle wireStyle)
        {
            IXRARIX.BaseDesigner.EntityManager.EntityManager dest = Project.Project.Instance.GetDrawingEntities(subInsertDrawingID);
            Layer wireLayer = dest.Layers.GetSystemLayerByType(LayerManager.SystemLayers.ProductConnections);
            Layer wireTypeLayer = dest.Layers.FindLayer(wireType.Label, wireLayer.GetChildren);
            if (wireTypeLayer != null)
                wireLayer = wireTypeLayer;

            double distanceFromTargetX = -3;
            double distanceFromTargetY = 3;

            Text.HAlign hAlign = Text.HAlign.Right;
            Text.VAlign vAlign = Text.VAlign.Top;

            string tagText = Connection.GetConnectionTagText(new DrawingEntity(subInsertDrawingID, subInsert), new DrawingEntity(destInsertDrawingID, destInsert), wireType.ID);
            Text connectTag = dest.CreateText(new Vector3(subInsert.GetConnectionLoc().X, subInsert.GetConnectionLoc().Y, 0) + new Vector3(distanceFromTargetX, distanceFromTargetY, 0),
                tagText, wireColor, Project.Project.Instance.GetDrawingEntities(subInsertDrawingID).ProductLabelHeight, hAlign, vAlign, wireLayer.ID, IXRARIX.BaseDesigner.EntityManager.EntityManager.Bucket.Connection);
            connectTag.HasWipeout = true;

            CustomSpline tagSpline = new CustomSpline(new Vector3(subInsert.GetConnectionLoc().X, subInsert.GetConnectionLoc().Y, 0) + new Vector3(distanceFromTargetX, distanceFromTargetY, 0),
                new Vector3(subInsert.GetConnectionLoc().X, subInsert.GetConnectionLoc().Y, 0), new List<Vector3>());
            // wireDirection is forced to false so tag leaders arch the same way whatever the run's
            // direction, then restored.
            bool oldDir = wireDirection;
            wireDirection = false;
            Spline connectTagSpline = CreateWire(tagSpline, wireType, wireColor, wireStyle, false, Project.Project.Instance.GetDrawingEntities(subInsertDrawingID));
            wireDirection = oldDir;
            // CreateWire put the leader on wireLayer, which belongs to this drawing, so it is
            // reassigned to the inner drawing's layer.
            connectTagSpline.Layer = wireLayer.ID;

            connectTagSpline.StartCap = new LineCap(LineCap.CapStyle.ArrowOpen);

            connectTagSpline.ConnectionID = result.ID;
            connectTag.ConnectionID = result.ID;

            return new Entity[] { connectTagSpline, connectTag };
        }

        /// <summary>
        /// Finds the wire splines of the run holding these inserts. Run information gives the
        /// modified nodes and entities; nodes whose parents lie outside that set become starting
        /// points; and a depth-first walk collects each node's wire from the entity set. The list
        /// order follows the walk, and the list is empty when either set is empty.
        /// </summary>
        protected List<Spline> GetCreatedWires(List<ProductInsert> inserts, int wireTypeID)
        {
            List<Spline> foundSplines = new List<Spline>();

            List<DrawingEntity> ins = new List<DrawingEntity>();
            foreach (var insert in inserts)
            {
                ins.Add(new DrawingEntity(drawData.ID, insert));
            }

            var getRunInformation = Project.Project.Instance.Connections.GetRunInformation(ins, wireTypeID, drawData.ID);
            HashSet<ConnectionNode> modifiedNodes = new HashSet<ConnectionNode>();
            HashSet<Entity> modifiedEnts = new HashSet<Entity>();

            foreach (Entity e in getRunInformation.Item2)
            {
                modifiedEnts.Add(e);
            }
            foreach(ConnectionNode n in getRunInformation.Item1)
            {
                modifiedNodes.Add(n);
            }

            if (modifiedNodes.Count <= 0 || modifiedEnts.Count <= 0)
                return foundSplines;

            List<ConnectionNode> nodesWithoutParents = new List<ConnectionNode>();
            foreach (ConnectionNode n in modifiedNodes)
            {
                ConnectionNode curNode = n;
                // Climbs while the parent is still in the modified set, so each start is the top
                // of a connected part of it; duplicates by ID are skipped.
                while (curNode.Parent != null && modifiedNodes.Contains(curNode.Parent))
                    curNode = curNode.Parent;
                if (nodesWithoutParents.FirstOrDefault(x => x.ID == curNode.ID) == null)
                    nodesWithoutParents.Add(curNode);
            }

            if (nodesWithoutParents.Count > 0)
            {
                foreach (ConnectionNode n in nodesWithoutParents)
                    SearchForCreatedWires(n, ref modifiedNodes, ref modifiedEnts, ref foundSplines);
            }

            return foundSplines;
        }

        /// <summary>
        /// Adds the node's wire when it is found among ents and recurses into the children,
        /// stopping at nodes outside the modified set.
        /// </summary>
        protected void SearchForCreatedWires(ConnectionNode node, ref HashSet<ConnectionNode> nodes, ref HashSet<Entity> ents, ref List<Spline> wires)
        {
            if (node == null)
                return;

            if (nodes.Contains(node))
            {
                if (node.WireID >= 0)
                {
                    Spline spW = ents.FirstOrDefault(x => x.ID == node.WireID) as Spline;
                    if (spW != null)
                        wires.Add(spW);
                }

                if (node.HasChildren)
                {
                    foreach (ConnectionNode cNode in node.Children)
                        SearchForCreatedWires(cNode, ref nodes, ref ents, ref wires);
                }
            }
        }

        /// <summary>
        /// Flips any wire that crosses the one before it in walk order (SplinesIntersect with 10 as
        /// its last argument). Comparisons use the already-flipped geometry, and a flipped wire is
        /// not tested again. Removing and re-adding it to the scene around the flip refreshes its
        /// drawn shape.
        /// </summary>
        protected void FlipWiresToAvoidIntersections(List<ProductInsert> inserts, int wireTypeID)
        {
            List<Spline> wires = GetCreatedWires(inserts, wireTypeID);
            if (wires == null)
                return;

            if (wires.Count <= 1)
                return;

            for (int i = 1; i < wires.Count; i++)
            {
                if (VisualMath.SplinesIntersect(wires[i], wires[i - 1], 10))
                {
                    if (OGdesigner != null)
                        OGdesigner.SceneRemove(new Entity[] { wires[i] });
                    FlipWire(wires[i]);
                    if (OGdesigner != null)
                        OGdesigner.SceneAdd(new Entity[] { wires[i] }, true);
                }
            }

            if(OGdesigner != null)
                OGdesigner.Draw();
        }

        /// <summary>
        /// Recomputes a two-knot wire's arc on the opposite side from where it now sits. Wires with hint
        /// points are left alone. Unlike CreateWire, no wire-kind height modifier is applied here.
        /// </summary>
        public void FlipWire(Spline wire)
        {
            if (wire == null)
                return;
            if (wire.Knots.Length != 2)
                return;

            // Rebuilds the control points the way CreateWire does, from the current knots.
            Vector3 midPoint = wire.Knots[1] - wire.Knots[0];
            if (midPoint != new Vector3(0, 0, 0))
            {
                midPoint.Z = 0;
                double lineLength = midPoint.Magnitude;
                if (lineLength > 0)
                {
                    midPoint.Normalize();
                    Vector3 normVerticalVect = new Vector3(-midPoint.Y, midPoint.X, 0);

                    // Newly placed spline
                    Polyline newSplineBase = new Polyline(-1, wire.Knots[0], wire.Knots[1]);
                    for (int i = 0; i < newSplineBase.Vertices.Length; i++)
                        newSplineBase.Vertices[i].Z = 0;

                    Vector3 moveOriginPoint = newSplineBase.Vertices[0] + (midPoint * (lineLength / 2));
                    newSplineBase.Scale(moveOriginPoint, 0.75, 0.75);

                    // Example: knots (0,0) and (8,0), normal (0,1), existing first control point
                    // (1,2). Relative to the midpoint (4,0) it lies on the normal side (dot
                    // product 2), so the move is negated and the arch goes to the negative-Y side,
                    // by 2 under DynamicHeight. Without control points, the arch goes to the
                    // normal side.
                    Vector3 moveVect = normVerticalVect * (DynamicHeight ? lineLength / 4 : Project.Project.Instance.Units.ConvertFeetTo(CurveHeight, true));
                    if (wire.ControlPoints != null && wire.ControlPoints.Length > 0)
                    {
                        Vector3 currentSide = wire.ControlPoints[0] - moveOriginPoint;
                        currentSide.Z = 0;
                        if (Vector3.DotProduct(currentSide, normVerticalVect) > 0)
                            moveVect *= -1;
                    }
                    newSplineBase.Move(moveVect);

                    for (int i = 0; i < newSplineBase.Vertices.Length; i++)
                        newSplineBase.Vertices[i].Z = 0;

                    // Only the control points change; the knots, and with them the connection
                    // ends, stay in place.
                    wire.ControlPoints = newSplineBase.Vertices;
                    wire.CreateCombinedKnotsCps();
                }
            }
        }

        /// <summary>
        /// Returns the record with the smallest cached nearestDistance, the earliest on ties.
        /// Returns null for an empty list or when every record still holds double.MaxValue.
        /// </summary>
        public MultiConnectData GetNearestInsertPair(List<MultiConnectData> datas)
        {
            double minDist = double.MaxValue;
            MultiConnectData ret = null;
            foreach (MultiConnectData d in datas)
            {
                if (d.nearestDistance < minDist)
                {
                    minDist = d.nearestDistance;
                    ret = d;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the record with the largest cached nearestDistance. A record whose FindNearest
        /// found nothing holds double.MaxValue and wins unless an earlier record also holds it.
        /// Example: distances 4, 7 and MaxValue pick the third.
        /// </summary>
        public MultiConnectData GetFarthestInsertPair(List<MultiConnectData> datas)
        {
            double maxDist = double.MinValue;
            MultiConnectData ret = null;
            foreach (MultiConnectData d in datas)
            {
                if (d.nearestDistance > maxDist)
                {
                    maxDist = d.nearestDistance;
                    ret = d;
                }
            }

            return ret;
        }

        /// <summary>
        /// Empties all redo stacks and clears the flag; this is called when a new step is
        /// committed, since the redo entries then belong to a replaced branch.
        /// </summary>
        public void ClearRedoInfo()
        {
            HasRedoableSteps = false;
            redoInserts = new List<ProductInsert>();
            redoSubInserts = new List<DrawingEntity?>();
            beforeCommandEntitiesRedo = new List<Dictionary<int, List<Entity>>>();
            beforeCommandNodesRedo = new List<List<ConnectionNode>>();
            afterCommandEntitiesRedo = new List<Dictionary<int, List<Entity>>>();
            afterCommandNodesRedo = new List<List<ConnectionNode>>();
        }

        /// <summary>
        /// Rule-default catalog for the current pair, using sub-insert products where chosen. It
        /// checks in order: two controls both with InternalModulus rules; both ends with Modulus
        /// rules; an enabled pair where an enabled end is a control and both have CAT5 rules
        /// (giving the project default wire); both with DC2DC rules; then the catalog rule lookup.
        /// Returns null when an end is missing, unknown, or a symbol group. Callers compare the
        /// result ignoring case.
        /// </summary>
        public string GetDefaultWireForInserts()
        {
            if (currentInsert == null || nextInsert == null)
                return null;

            Product P1_Prod = Project.Project.Instance.ProductSchedule.GetProduct(currentSymbolGroupSubInsert == null ? currentInsert.ProductID : ((ProductInsert)currentSymbolGroupSubInsert.Value.Ent).ProductID);
            Product P2_Prod = Project.Project.Instance.ProductSchedule.GetProduct(nextSymbolGroupSubInsert == null ? nextInsert.ProductID : ((ProductInsert)nextSymbolGroupSubInsert.Value.Ent).ProductID);
            if (P1_Prod == null || P2_Prod == null)
                return null;
            if (P1_Prod.IsSymbolGroup || P2_Prod.IsSymbolGroup)
                return null;

            bool P1_isDriver = P1_Prod.Type == Product.ObjectType.Control;
            bool P1_hasSPdmx = false;
            bool P1_hasSNdmx = false;
            bool P1_isnLightEnabled = P1_Prod.IsnLightEnabled();
            bool P1_hasDLAN = false;
            bool P1_hasDali = false;
            ConnectivityProperties P1_prop = P1_Prod.GetProperty<ConnectivityProperties>();
            if (P1_prop != null)
            {
                P1_hasSPdmx = P1_prop.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.Modulus);
                P1_hasSNdmx = P1_prop.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.InternalModulus);
                P1_hasDLAN = P1_prop.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5);
                P1_hasDali = P1_prop.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.DC2DC);
            }

            bool P2_isDriver = P2_Prod.Type == Product.ObjectType.Control;
            bool P2_hasSPdmx = false;
            bool P2_hasSNdmx = false;
            bool P2_isnLightEnabled = P2_Prod.IsnLightEnabled();
            bool P2_hasDLAN = false;
            bool P2_hasDali = false;
            ConnectivityProperties P2_prop = P2_Prod.GetProperty<ConnectivityProperties>();
            if (P2_prop != null)
            {
                P2_hasSPdmx = P2_prop.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.Modulus);
                P2_hasSNdmx = P2_prop.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.InternalModulus);
                P2_hasDLAN = P2_prop.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5);
                P2_hasDali = P2_prop.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.DC2DC);
            }

            if ((P1_isDriver && P2_isDriver) && (P1_hasSNdmx && P2_hasSNdmx))
            {
                return "Internal Modulus";
            }

            if (P1_hasSPdmx && P2_hasSPdmx )
            {
                return "MODULUS";
            }

            // && binds tighter than ||, so both ends must pass the enabled check and at least one
            // of them must be a control.
            if (P1_isnLightEnabled && P1_isDriver && P2_isnLightEnabled || P2_isnLightEnabled && P2_isDriver && P1_isnLightEnabled)
            {
                if (P1_hasDLAN && P2_hasDLAN)
                {
                    return Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).Catalog;
                }
            }

            if (P1_hasDali && P2_hasDali)
            {
                return "DC2DC Cable";
            }

            return GetDefaultWireForCatalogs(P1_Prod.Catalog, P1_Prod.Manufacturer, P2_Prod.Catalog, P2_Prod.Manufacturer);
        }

        /// <summary>
        /// Loads all rules the first time they are missing; returns null when there is no lookup.
        /// </summary>
        public string GetDefaultWireForCatalogs(string P1_Cat, string P1_Man, string P2_Cat, string P2_Man)
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
                return null;

            if (Project.Project.Instance.JsonRuleLookup.smartConnectDefaultRules == null)
                Project.Project.Instance.JsonRuleLookup.ReadAllRules();

            return Project.Project.Instance.JsonRuleLookup.GetSmartConnectWire(P1_Cat, P1_Man, P2_Cat, P2_Man);
        }

        /// <summary>
        /// Saves a user rule tying the wire to the two outer products' IDs; sub-insert products are
        /// not used here.
        /// </summary>
        public void MakeUserRule(Product wireType)
        {
            if (currentInsert == null || nextInsert == null || wireType == null || Project.Project.Instance.JsonRuleLookup == null)
                return;

            Project.Project.Instance.JsonRuleLookup.AddUserSmartConnectRule(wireType.ID, currentInsert.ProductID, nextInsert.ProductID);
        }

        /// <summary>
        /// Replays the last mouse move; does nothing before the first one.
        /// </summary>
        protected void UpdatePreview()
        {
            if (lastMouseMoveArgs != null)
                HandleMouseMove(lastMouseMoveArgs);
        }

        /// <summary>
        /// Numbers every run touching either end on this wire. Each end's node is climbed to its
        /// root, the roots are deduplicated through a HashSet (leaving one root when both ends
        /// share a run), and each run is numbered from 1. Existing number previews are deleted
        /// first. The lookups use the entities' IDs on this drawing, so sub-inserts inside symbol
        /// groups are not searched.
        /// </summary>
        protected void DrawConnectionNumbers(Entity ent1, Entity ent2, Product wireType)
        {
            if (ent1 == null || ent2 == null || wireType == null)
                return;

            if (PreviewNumberIDs != null && OGdesigner != null)
            {
                foreach (int previewID in PreviewNumberIDs)
                    OGdesigner.PreviewDelete(previewID);
            }
            PreviewNumberIDs = new List<int>();

            HashSet<ConnectionNode> highestParentSearch = new HashSet<ConnectionNode>();
            ConnectionNode search = Project.Project.Instance.Connections.FindProductNode(ent1.ID, drawData.ID, wireType.ID);
            if (search != null)
            {
                while (search.Parent != null)
                    search = search.Parent;
                highestParentSearch.Add(search);
            }
            search = Project.Project.Instance.Connections.FindProductNode(ent2.ID, drawData.ID, wireType.ID);
            if (search != null)
            {
                while (search.Parent != null)
                    search = search.Parent;
                highestParentSearch.Add(search);
            }
            foreach(ConnectionNode node in highestParentSearch)
            {
                int counter = 1;
                AddConnectionNumber(node, counter);
            }
        }

        /// <summary>
        /// Numbers by depth: a node shows counter and its children show counter + 1, so siblings
        /// share a number. Example: the root shows 1, its two children 2 and 2, and a grandchild 3.
        /// Nodes on other drawings get no label but still pass the increased count to their
        /// children.
        /// </summary>
        protected void AddConnectionNumber(ConnectionNode node, int counter)
        {
            if (node == null)
                return;

            if (node.DrawingID == drawData.ID)
            {
                Text previewText = new Text(OGdesigner.PreviewId());
                previewText.Content = counter.ToString();
                previewText.Font = new Font(FontFamily.GenericSansSerif, drawData.EntMgr.ProductLabelHeight);
                previewText.Color = previewColor;
                previewText.HorizontalAlignment = Text.HAlign.Center;
                previewText.VerticalAlignment = Text.VAlign.Bottom;
                previewText.HasWipeout = true;
                previewText.Basepoint = node.Product.GetConnectionLoc();

                Text t = previewText;
                PreviewNumberIDs.Add(t.ID);

                // The label is raised above the rotated product bounds: top Y plus 0.125, or plus
                // 0.25 and the Tag attribute's text height when that tag is visible; Z is lifted
                // by 1.
                if (node.Product.BlockReference != null)
                {
                    IXRARIX.BaseDesigner.Drawing.Rectangle prodBounds = node.Product.BlockReference.GetBounds(false);
                    if (prodBounds != null)
                    {
                        prodBounds.Rotate(prodBounds.Basepoint, node.Product.Orientation);
                        prodBounds.Basepoint = node.Product.GetConnectionLoc();
                        double maxY = prodBounds.GetVertices().Select(x => x.Y).ToList().Max();
                        double additionalHeight = 0.125;
                        if (node.Product.Attributes.ContainsKey("Tag") && node.Product.Attributes["Tag"].Visible)
                            additionalHeight += additionalHeight + node.Product.Attributes["Tag"].TextHeight;
                        if (prodBounds != null)
                            t.Basepoint = new Vector3(t.Basepoint.X, maxY + additionalHeight, t.Basepoint.Z + 1);
                    }
                }

                OGdesigner.PreviewAdd(t);
            }

            counter++;
            foreach (ConnectionNode childNode in node.Children)
                AddConnectionNumber(childNode, counter);
        }

        /// <summary>
        /// Adds a wire ID to wireTypeIDs before the first larger ID, returns if an equal ID is met
        /// first, and appends otherwise; does nothing while the list is unbuilt. Example: [2,9]
        /// plus 5 gives [2,5,9]; adding 9 leaves it unchanged.
        /// </summary>
        protected void AddWireTypeIDToList(int wireTypeID)
        {
            if (wireTypeIDs == null)
                return;

            bool addedSuccesfully = false;
            for (int i = 0; i < wireTypeIDs.Count; i++)
            {
                // Duplicate
                if(wireTypeID == wireTypeIDs[i])
                    return;
                else if(wireTypeID < wireTypeIDs[i])
                {
                    wireTypeIDs.Insert(i, wireTypeID);
                    addedSuccesfully = true;
                    break;
                }
            }
            if(!addedSuccesfully)
                wireTypeIDs.Add(wireTypeID);
        }

        /// <summary>
        /// Chooses the product inside a symbol group's drawing to connect to. It collects run-end
        /// nodes (roots or leaves) per wire type, limited to possibleWireTypes when given, and
        /// keeps those with spare capacity. If one wire type qualifies, one node gives that node's
        /// product, and two nodes give the root's product when both a root and a leaf are present;
        /// several qualifying wire types give null. Otherwise, a product with no node yet is chosen
        /// if it is the only such product with capacity on an allowed wire. Returns null for a
        /// DCHUB group or a group with no drawing for this insert.
        /// </summary>
        public static DrawingEntity? AutoFindSymbolGroupSubInsertToConnect(int drawingID, ProductInsert symbolGrpInsert, List<Product> possibleWireTypes = null)
        {
            BaseDesigner.Project.SymbolGroup symGroup = Project.Project.Instance.SymGroupManager.GetGroup(symbolGrpInsert.ProductID);
            if (symGroup == null || symGroup.IsDCHUB)
                return null;

            BaseDesignerData bDesignerData = symGroup.GetDrawDataForInsert(drawingID, symbolGrpInsert.ID);
            if (bDesignerData == null)
                return null;

            // Find any two lone nodes b/c all wire types are the same, return if no good
            Dictionary<int, HashSet<ConnectionNode>> LoneNodes = new Dictionary<int, HashSet<ConnectionNode>>();
            List<ConnectionNode> allNodes = Project.Project.Instance.Connections.FindAllNodesOnDrawing(bDesignerData.ID);
            foreach (ConnectionNode n in allNodes)
            {
                if (n.Parent == null)
                {
                    if (!LoneNodes.ContainsKey(n.WireTypeID))
                        LoneNodes.Add(n.WireTypeID, new HashSet<ConnectionNode>());
                    LoneNodes[n.WireTypeID].Add(n);
                }
                else if (n.Children.Count <= 0)
                {
                    if (!LoneNodes.ContainsKey(n.WireTypeID))
                        LoneNodes.Add(n.WireTypeID, new HashSet<ConnectionNode>());
                    LoneNodes[n.WireTypeID].Add(n);
                }
            }

            Dictionary<int, HashSet<ConnectionNode>> PossibleWireTypes = new Dictionary<int, HashSet<ConnectionNode>>();
            foreach (int wireType in LoneNodes.Keys)
            {
                if (possibleWireTypes != null && possibleWireTypes.FirstOrDefault(x => x.ID == wireType) == null)
                    continue;

                foreach (ConnectionNode node in LoneNodes[wireType])
                {
                    ConnectivityProperties cProp = Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID).
                        GetProperty<ConnectivityProperties>();
                    WireConnectionRule.ConnectionWire currentWire = Project.Project.Instance.Connections.GetWireType(wireType);

                    WireConnectionRule rule = cProp.WireConnectionRules[currentWire];
                    // Slots left are the rule's Count minus the children, plus one when Count is 0
                    // and the rule prefers to be parent. A root also qualifies when Count > 0 or
                    // the rule does not prefer to be parent. Example: a Count 1 leaf with no
                    // children gives 1 and qualifies; a Count 0 root whose rule does not prefer to
                    // be parent gives 0 but qualifies through the root clause.
                    int counter = rule.Count - node.Children.Count;
                    if (rule.Count == 0 && rule.PrefersToBeParent)
                        counter++;
                    if (counter > 0 || (node.Parent == null && (rule.Count > 0 || !rule.PrefersToBeParent)))
                    {
                        if (!PossibleWireTypes.ContainsKey(wireType))
                            PossibleWireTypes.Add(wireType, new HashSet<ConnectionNode>());

                        PossibleWireTypes[wireType].Add(node);
                    }
                }
            }

            if (PossibleWireTypes.Count == 1)
            {
                int wt = PossibleWireTypes.Keys.First();
                if (PossibleWireTypes[wt].Count == 1)
                    return new DrawingEntity(bDesignerData.ID, PossibleWireTypes[wt].First().Product);
                else if (PossibleWireTypes[wt].Count == 2)
                {
                    ConnectionNode parent = PossibleWireTypes[wt].FirstOrDefault(x => x.Parent == null);
                    ConnectionNode child = PossibleWireTypes[wt].FirstOrDefault(x => x.Children.Count <= 0);
                    if (parent != null && child != null)
                        return new DrawingEntity(bDesignerData.ID, parent.Product);
                }
            }
            else if (PossibleWireTypes.Count > 1) // multi wires where a shared one would be possible
            {
                // More than one wire type could serve, so no single sub-insert is chosen.
                return null;
            }

            // wires showed promise, but not possible
            ProductInsert[] brandNewProductInsert = bDesignerData.EntMgr.GetAllProducts().Where(x => allNodes.FirstOrDefault(y => y.Product.ID == x.ID) == null).ToArray();
            if (brandNewProductInsert.Length > 0)
            {
                ProductInsert possibleFoundInsert = null;
                foreach (ProductInsert insert in brandNewProductInsert)
                {
                    Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                    if (prod != null)
                    {
                        ConnectivityProperties cProp = prod.GetProperty<ConnectivityProperties>();
                        if (cProp != null)
                        {
                            // Without a wire list every wire type is tried; this replaces only the
                            // local parameter.
                            if (possibleWireTypes == null)
                            {
                                possibleWireTypes = new List<Product>();
                                possibleWireTypes.AddRange(Project.Project.Instance.ProductSchedule.GetAllWireTypes());
                            }
                            foreach (Product p in possibleWireTypes)
                            {
                                if (GetAvailableConnections(insert, p, cProp, bDesignerData.ID) > 0)
                                {
                                    // A second candidate makes the choice ambiguous, so null is
                                    // returned.
                                    if (possibleFoundInsert == null)
                                        possibleFoundInsert = insert;
                                    else
                                        return null;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (possibleFoundInsert != null)
                    return new DrawingEntity(bDesignerData.ID, possibleFoundInsert);
            }

            return null;
        }

        /// <summary>
        /// Snapshots entities through each entity's DeepCopy, skipping nulls; null input gives an
        /// empty array.
        /// </summary>
        protected Entity[] CopyEnts(ICollection<Entity> ents)
        {
            List<Entity> newEnts = new List<Entity>();
            if(ents != null)
            {
                foreach(Entity e in ents)
                {
                    if (e != null)
                        newEnts.Add(e.DeepCopy());
                }
            }
            return newEnts.ToArray();
        }

        /// <summary>
        /// Snapshots nodes through DeepCopy(true), skipping nulls; null input gives an empty array.
        /// </summary>
        protected ConnectionNode[] CopyNodes(ICollection<ConnectionNode> nodes)
        {
            List<ConnectionNode> newNodes = new List<ConnectionNode>();
            if (nodes != null)
            {
                foreach(ConnectionNode n in nodes)
                {
                    if(n != null)
                        newNodes.Add(n.DeepCopy(true));
                }
            }
            return newNodes.ToArray();
        }
    }
}
