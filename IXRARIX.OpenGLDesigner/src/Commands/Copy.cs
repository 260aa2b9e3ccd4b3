/*
 * Copies drawing entities, either interactively or without any user input. The user selects
 * entities, picks a base point and then one or more destinations, and each placement duplicates
 * the selection moved by destination minus base point. StepCompleted drives the step sequence and
 * calls CommitStep after each placement. CommitStep copies the entities through the entity manager
 * and then carries across the data tied to them: connections, zones, symbol group instances,
 * switch plates, panel schedules, room configurations, group boundaries, layers, corrections and
 * phases. It then records undo and redo mementos. While the base point is set, HandleMouseMove
 * draws a block preview that follows the cursor, and the QuickCopy methods skip the early steps;
 * QuickCopy3 commits on a designer whose drawing calls are turned off by fakeDesigner.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.SidePanels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.OpenGLDesigner;
using static IXRARIX.Project.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    using Project = IXRARIX.Project.Project;
    /// <summary>
    /// Copy command built on the side-by-side snapping command base. Its inputs are the selection,
    /// a base point and a list of destination points, and each destination in that list becomes a
    /// separate copy of the selection when committed.
    /// </summary>
    public class Copy : baseSideBySideSnapCmd
    {
        #region Inputs
        /// <summary>
        /// Selection step at index 0 of steps. HandleMouseUp compares currentStep against it to
        /// tell the selection phase from the placement phase.
        /// </summary>
        protected SelectionStep select;
        /// <summary>
        /// Block built from previewEntities with the base point as its origin, so that instances
        /// can be placed by offset alone. UpdatePreview draws it, and ResetPreview sets it back to
        /// null.
        /// </summary>
        protected BlockDefinition blockDef;
        /// <summary>
        /// Every source lookup in CommitStep uses this drawing, which can differ from
        /// designer.DesignerID when pasting from another drawing.
        /// </summary>
        public int sourceDesignerID; //The designer ID of the selectedEntities;
        /// <summary>
        /// Preview ID of the block instance currently drawn at the cursor, with -1 meaning none.
        /// HandleMouseMove deletes the previous instance by this ID before adding the next one.
        /// </summary>
        protected int blockInstanceId;
        /// <summary>
        /// Display block built once from previewEntities. Each mouse move only adds a new instance
        /// of it at a fresh offset instead of rebuilding the geometry.
        /// </summary>
        protected Display.Entities.Block baseBlock;

        /// <summary>
        /// Points recorded on each left button release outside the selection step. They are passed
        /// back to the picker so that later picks can snap to them.
        /// </summary>
        protected List<OpenGLDesigner.PickPointData> pickPointDatas = new List<OpenGLDesigner.PickPointData>();

        /// <summary>
        /// Step at index 2. Its Location is the origin of every displacement, and its Complete flag
        /// gates both the preview and CommitStep.
        /// </summary>
        protected BasepointStep basepoint;
        /// <summary>
        /// Step at index 3. Its ReferencePoints collect the base point and each placed destination,
        /// so that later picks can snap to them.
        /// </summary>
        protected BasepointStep destinationpoint;
        protected List<Vector3> copyPoints; //A list of every point that has a copy on it.
        /// <summary>
        /// Last snapped cursor point from HandleMouseMove. HandleMouseUp picks a fresh point only
        /// while this is still null.
        /// </summary>
        protected OpenGLDesigner.PickPointData currentPickPoint;
        /// <summary>
        /// When false, CommitStep skips creating new symbol group instances for copied products.
        /// </summary>
        public bool checkSymbolGroups = true;
        /// <summary>
        /// Maps a source layer ID to the destination layer ID that copies are moved onto.
        /// UpdateSelectedLayers fills it, CommitStep reads it, and Cancel and Execute set it back
        /// to null.
        /// </summary>
        protected Dictionary<int, int> layerIDOverrides;
        public List<Entity> firstCopyCreatedEnts; //Entities created for the first placement of the copy command
        /// <summary>
        /// Passed to CopyEntsToDictionary to decide whether product tags are copied along with
        /// products.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Copy Product Tags")]
        public bool CopyProductTags { get; set; } = true;

        /// <summary>
        /// Helper that previews a placed product joining a wire and then performs the join. The
        /// constructor marks it as a copy operation.
        /// </summary>
        private PlaceProductOnWire joinToWire;

        /// <summary>
        /// When false, the warning and error bars raised in CommitStep are suppressed. QuickCopy3
        /// passes its caller's choice in here.
        /// </summary>
        public bool showNotifications = true;

        public bool fakeDesigner = false; //if true then we don't use OpenGL, we just do a logical copy
        #endregion

        /// <summary>
        /// StatusBarName is assigned before DefineSteps because DefineSteps formats it into every
        /// step hint.
        /// </summary>
        public Copy(OpenGLDesigner designer) : base(designer)
        {
            _id = 19;
            _name = "Copy";
            _shortcutKey = "c";
            StatusBarName = "COPY";
            showEndButton = true;

            DefineSteps();
            copyPoints = new List<Vector3>();

            joinToWire = new PlaceProductOnWire(designer);
            joinToWire.IsCopyOperation = true;
        }

        /// <summary>
        /// Set when the selection comes from a temporary design built for pasting. It stops bridge
        /// connections to parent products, changes which drawing's zones are scanned, keeps room
        /// labels on the first pass, and makes Cancel and Execute run FinishUpForCopyAndPaste.
        /// </summary>
        public bool copyAndPastedFromExternal { get; set; } = false;

        /// <summary>
        /// Builds the five steps. Their positions in steps matter, because HandleMouseUp, Start and
        /// the QuickCopy methods jump straight to index 2 (base point) or index 3 (destination).
        /// </summary>
        private void DefineSteps()
        {
            select = new SelectionStep(this, StatusTypes.STATUS_CHANGED, string.Format("{0} - Left-click to select objects to copy", StatusBarName), "Select");
            RepeatStep repeatSelectionStep = new RepeatStep(select, this, StatusTypes.PROMPT_USER, string.Format("{0} - Select more objects or right-click to continue", StatusBarName), "GetBasepoint", 1);
            // selectionCount is read here, when the steps are built. The hint is therefore
            // replaced in StepCompleted and Start once the real count is known.
            basepoint = new BasepointStep(this, StatusTypes.PROMPT_USER, string.Format("{1} - Left-click start point for copy of {0} objects", selectionCount, StatusBarName), "GetBasepoint");
            destinationpoint = new BasepointStep(this, StatusTypes.PROMPT_USER, string.Format("{0} - Left-click to place copy", StatusBarName), "GetBasepoint");
            // The repeat step re-runs the destination step, so several copies can be placed before
            // the right click that completes the command.
            RepeatStep repeatDestinationStep = new RepeatStep(destinationpoint, this, StatusTypes.PROMPT_USER, string.Format("{0} - Left-click to place another copy or righ-click to complete", StatusBarName), "GetBasepoint", 1);
            steps = new List<OperationStep> { select, repeatSelectionStep, basepoint, destinationpoint, repeatDestinationStep };
        }

        /// <summary>
        /// Runs after each step. Once the base point is set, it prepares the preview on the first
        /// pass, records a completed destination and commits straight away, so each left click
        /// produces its copy immediately.
        /// </summary>
        protected override void StepCompleted()
        {
            if (basepoint.Complete)
            {
                if (previewEntities == null)
                {
                    // Filtering happens before the preview is built, so entities that are filtered
                    // out never appear in it.
                    RemoveImmovableWiresFromSelection();
                    RemoveConnectionPoints();

                    // An empty selection after filtering cancels the command.
                    if (selectionCount == 0) Cancel();
                    if (!fakeDesigner) {
                        CreatePreviewEntities();
                        if (previewEntities != null && previewEntities.Length > 0)
                        {
                            // The block's base point is the picked base point, so a preview
                            // instance only needs the offset from it.
                            blockDef = new BlockDefinition(OGdesigner.PreviewId(), previewEntities)
                            {
                                Basepoint = basepoint.Location
                            };

                            OGdesigner.SelectedAdd(selectedEntities);
                        };
                    }

                    // Adding the base point lets destination picks snap to it.
                    destinationpoint.ReferencePoints.Add(basepoint.Location);
                }

                if (destinationpoint.Complete)
                {
                    // The destination goes into copyPoints here. CommitStep consumes and clears
                    // the list, so it normally holds one point per commit.
                    copyPoints.Add(destinationpoint.Location);
                }

                // Before any destination exists, copyPoints is empty. CommitStep then only
                // refreshes the designer and returns an empty result.
                CommitStep();
            }
            else
            {
                // Before the base point is set, the hint is refreshed with the current selection
                // count and the highlight is rebuilt from selectedEntities.
                basepoint.hint = string.Format("{1} - Left-click base point for copy of {0} objects", selectionCount, StatusBarName);
                if (!fakeDesigner) {
                    OGdesigner.PreviewEnd();
                    OGdesigner.SelectedClear();
                    OGdesigner.SelectedAdd(selectedEntities);
                }
            }

            // HasUndoableSteps is raised only while copyPoints still holds points, which happens
            // when the commit above left them in place.
            if (copyPoints != null && copyPoints.Count() > 0)
            {
                HasUndoableSteps = true;
            }
        }

        /// <summary>
        /// Clearing blockDef, baseBlock and blockInstanceId makes HandleMouseMove build a fresh
        /// preview block on its next call.
        /// </summary>
        public override void ResetPreview()
        {
            base.ResetPreview();
            blockDef = null;
            baseBlock = null;
            blockInstanceId = -1;
            if (!fakeDesigner) {
                OGdesigner.PreviewEnd();
            }
        }

        /// <summary>
        /// Drops the most recent destination point, redraws the preview for any remaining points
        /// and runs StepCompleted again. When no points are left, the command is cancelled.
        /// </summary>
        public override void UndoStep()
        {
            if (copyPoints != null && copyPoints.Count() > 0)
            {
                copyPoints.RemoveAt(copyPoints.Count() - 1);
                if (!fakeDesigner) {
                    OGdesigner.PreviewEnd();
                }
                UpdatePreview();
                StepCompleted();
            }

            if (copyPoints != null && copyPoints.Count() > 0)
            {
                HasUndoableSteps = true;
            }
            else
            {
                HasUndoableSteps = false;
                Cancel();
            }
        }

        /// <summary>
        /// Connects any labels linked to the inserts that have been copied to the selectedEntities list.\
        /// </summary>
        private void GetLinkedLables()
        {
            // Labels are looked up on the source drawing when sourceDesignerID is positive, and
            // otherwise on this designer's own drawing.
            int tagsDwgId = this.sourceDesignerID > 0 ? this.sourceDesignerID : this.designer.DesignerID;
            List<IOutlineLabelController> tagsControllers = Project.Instance.GetRelevantLabelControllers(tagsDwgId);

            foreach (IOutlineLabelController labelCtrl in tagsControllers)
            {
                // A label joins the selection only if no selected entity has the same ID, so a
                // second run adds nothing new.
                foreach (Entity lbl in labelCtrl.GetLinkedLabels(tagsDwgId, selectedEntities))
                    if (selectedEntities.FirstOrDefault(x => x.ID == lbl.ID) == null) selectedEntities.Add(lbl);
            }
        }

        /// <summary>
        /// Copies the given entities onto themselves. The base point and the single copy point are
        /// both the origin, so the displacement is zero. The source is this designer, and
        /// CommitStep(false) adds no undo item.
        /// </summary>
        public CommandExecutionInfo CopyInPlace(ICollection<Entity> tocopy)
        {
            selectedEntities = tocopy.ToHashSet();
            basepoint.Location = new Vector3();
            basepoint.Complete = true;
            copyPoints.Add(new Vector3());
            this.sourceDesignerID = this.OGdesigner.DesignerID;
            return CommitStep(false);
        }

        /// <summary>
        /// CommitStep applies this test when the destination designer is named "symbol". Null,
        /// image frames and block inserts are refused, and everything else is allowed.
        /// </summary>
        public bool EntAllowedInSymbol(Entity ent)
        {
            if (ent == null) return false;
            if (ent is ImageFrame) return false;
            if (ent is BlockInsert) return false;
            return true;
        }
        #region Finish Step End
        /// <summary>
        /// Copies the selected entities 
        /// </summary>
        protected virtual CommandExecutionInfo CommitStep(bool doUndo = true)
        {
            // The designer is refreshed even when the guard below finds nothing to commit.
            designer.RefreshDesigner();

            CommandExecutionInfo info = new CommandExecutionInfo();
            try
            {
                // Nothing is copied unless there is a selection, at least one destination and a
                // completed base point. In that case the empty info is returned, not null.
                if (selectedEntities != null && copyPoints.Count > 0 && basepoint.Complete)
                {
                    // IDs of hidden product schedule items; copies of these products get no PID
                    // label. The query is deferred, so it is evaluated again on each Contains call
                    // below.
                    var attached = Project.Instance.ProductSchedule.Items.Where(x => x.Hidden).Select(p => p.ID);

                    int countBefore = selectedEntities.Count;
                    // Handlers may remove page-only items from selectedEntities. Comparing with
                    // the count taken just before shows whether anything was removed.
                    Project.Instance.UI.RaiseRemoveSelectedPageItems(this);
                    if (countBefore > selectedEntities.Count)
                    {
                        if (showNotifications) designer.UI.ShowNotificationBar("You cannot copy objects from print pages that aren't allowed on design pages.", AppUIController.NotificationType.Warning, AppUIController.StandardNotificationTime);
                        // If the filter removed everything, the command is cancelled and null is
                        // returned, so callers must handle a null result.
                        if (selectedEntities.Count == 0)
                        {
                            Cancel();
                            return null;
                        }
                    }

                    // Internal and insert drawings of a symbol group only accept what
                    // SymbolGroupManager allows, judged against the source drawing.
                    countBefore = selectedEntities.Count;
                    //If this is an internal symbol group, we want to filter out a few things that are not allowed in this type of drawing.
                    if (Project.Instance.SymGroupManager.isDrawingGroupInternalDrawing(this.OGdesigner.DesignerID) ||
                        Project.Instance.SymGroupManager.isDrawingGroupInsertDrawing(OGdesigner.DesignerID))
                    {
                        // ToArray takes a snapshot, so entities can be removed from the set during
                        // the loop.
                        foreach (Entity ent in selectedEntities.ToArray())
                        {
                            if (!SymbolGroupManager.EntAllowedInSymbolGroup(sourceDesignerID, ent)) selectedEntities.Remove(ent);
                        }
                        if (countBefore > selectedEntities.Count)
                        {
                            if (showNotifications) designer.UI.ShowNotificationBar("You cannot copy certain objects to symbol groups.", AppUIController.NotificationType.Warning, AppUIController.StandardNotificationTime);
                            if (selectedEntities.Count == 0)
                            {
                                Cancel();
                                return null;
                            }
                        }
                    }
                    // Destinations named "symbol" get the EntAllowedInSymbol filter on top of the
                    // earlier ones.
                    if (designer.DesignerName == "symbol")
                    {
                        countBefore = selectedEntities.Count;
                        foreach (Entity fm in selectedEntities.ToArray())
                            if (!EntAllowedInSymbol(fm)) selectedEntities.Remove(fm);
                        if (countBefore > selectedEntities.Count)
                        {
                            if (showNotifications) designer.UI.ShowNotificationBar("You cannot copy certain objects to symbols.", AppUIController.NotificationType.Warning,
                                AppUIController.StandardNotificationTime);
                            if (selectedEntities.Count == 0)
                            {
                                Cancel();
                                return null;
                            }
                        }
                    }

                    // The undo memento is taken before any copy is made, so it reflects the
                    // drawing as it was.
                    Memento undo = undoRedo.CreateUndo();

                    // created collects every entity added by this commit across all copy points.
                    // It becomes the redo set and the list used to update the scene.
                    List<Entity> created = new List<Entity>();
                    //Keep a list of every connection we create so we can add these to the redo-list
                    HashSet<ConnectionNode> createdNodes = new HashSet<ConnectionNode>();

                    // hasProducts turns on the recount of zone membership after the loop.
                    // Products, zone labels and default zone work all set it.
                    bool hasProducts = false;
                    // Linked labels are added after the filters above, so those filters do not
                    // check them.
                    GetLinkedLables();

                    //Keep a copy of the connection runs as they were before we bridged them, so they can be restored on undo.
                    HashSet<ConnectionNode> addedNodes = new HashSet<ConnectionNode>();

                    // Set when a pass copies exactly one product. After the commit, that product
                    // is joined to a wire at the destination point and screen location stored
                    // here.
                    Tuple<ProductInsert, Vector3, Point> pickPointProdAndLoc = null;
                    // first marks the first copy point. Copying zones across drawings and keeping
                    // room labels on an external paste happen only on that pass.
                    bool first = true;
                    // sourceDesignerID is restored from this saved value at the start of every
                    // pass.
                    int oldsourceDesignerId = sourceDesignerID;
                    foreach (Vector3 v in copyPoints) //for-each copy of these copies we need to create again
                    {
                        // Each pass copies the whole selection again into copyDict. That map pairs
                        // every original with its new copy on this designer and drives the rest of
                        // the pass.
                        sourceDesignerID = oldsourceDesignerId;
                        //Copy the objects and the relative connections
                        Dictionary<Entity, Entity> copyDict = OGdesigner.EntManager.CopyEntsToDictionary(selectedEntities, CopyProductTags, sourceDesignerID);
                        // sourceDrawData may be null, and every use of it below is skipped in that
                        // case.
                        BaseDesignerData sourceDrawData = Instance.GetDrawingData(sourceDesignerID);
                        //(Sync-Safe) Copy Over any measurements
                        Dictionary<int, Text> measureTexts = new Dictionary<int, Text>();
                        // Boundary geometry and text found on this pass, keyed by the original
                        // boundary entity ID, so a boundary is rebuilt only once both halves have
                        // been copied.
                        Dictionary<int, Entity> measureGeoms = new Dictionary<int, Entity>();
                        // Zones are copied to a different drawing once, on the first pass, and
                        // only when data exists for both drawings.
                        if (first && sourceDesignerID != designer.DesignerID && sourceDrawData != null)
                        {
                            BaseDesignerData currentDrawData = Instance.GetDrawingData(designer.DesignerID);
                            if (currentDrawData != null)
                            {
                                //(Sync-Safe) Copy over any zones
                                Instance.ZoneManager.CopyZonesToNewDesign(sourceDrawData, currentDrawData, copyDict);
                                // Zone labels are switched on for the destination when any of its
                                // zones has outlines.
                                if (Instance.ZoneManager.GetZonesByDrawing(currentDrawData.ID).Any(z => z.OutlineIDs != null && z.OutlineIDs.Count > 0) &&
                                    currentDrawData.EntMgr != null)
                                {
                                    currentDrawData.EntMgr.ShowProductZoneLabels = true;
                                }
                            }
                        }

                        // Each copy is shifted by destination minus base point. With base (10,5,0)
                        // and destination (30,5,0), every copy moves by (20,0,0).
                        foreach (Entity ent in copyDict.Keys)
                        {
                            copyDict[ent].Move(v - basepoint.Location);
                            // The destination is added to the snap reference points, once for each
                            // copied entity.
                            destinationpoint.ReferencePoints.Add(v);
                        }

                        //We need to keep a list of connections we create in this step so we can make sure we don't create connections on top
                        //of each other (an A->A->B->B where we create an A->B->B connection)
                        List<Entity> copyCreatedConnections = new List<Entity>();
                        //Stores the ids of deletable entities
                        var toDelete = new HashSet<Entity>();

                        // Second walk over the originals, carrying over data tied to each entity
                        // type. toDelete collects originals whose copies are removed after the
                        // walk, and some entries are taken back off it when their copy is reused.
                        foreach (Entity ent in copyDict.Keys)
                        {
                            // A product carries across PID labels, symbol group instances,
                            // connections, default zones, switch plate links, panel schedules and
                            // the single-product wire join.
                            if (ent is ProductInsert)
                            {
                                hasProducts = true;
                                ProductInsert oldInsert = (ProductInsert)ent;
                                ProductInsert newInsert = (ProductInsert)copyDict[ent];
                                // PID labels are added for products outside the hidden list when
                                // either this drawing or the source drawing shows PIDs.
                                if (OGdesigner.EntManager.ShowPID && !attached.Contains(newInsert.ProductID)) //Don't use ShowProduct ID, this is very slow
                                {
                                    OGdesigner.EntManager.AddPIDLabel(newInsert);
                                }
                                else if (sourceDrawData != null && sourceDrawData.EntMgr.ShowPID && !attached.Contains(newInsert.ProductID))
                                {
                                    //if the panel was copied from another drawing with product IDs on, then the product IDs would not have
                                    //be created because designer.EntManager.ShowPID is set to false, so we need to check here too and make
                                    //sure to add PID labels to copied products when necessary.
                                    OGdesigner.EntManager.AddPIDLabel(newInsert);
                                }

                                // A product whose ID belongs to a symbol group gets its own new
                                // instance. A new design and symbol drawing data are registered,
                                // resynced from the group's internal drawing and linked to the new
                                // insert.
                                if (checkSymbolGroups)
                                {
                                    //Add a symbol group if there isn't one already
                                    IXRARIX.BaseDesigner.Project.SymbolGroup group = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroup(newInsert.ProductID);
                                    if (group != null)
                                    {
                                        // No instance is made when the copy comes from another
                                        // drawing and includes a polyline that is a zone outline
                                        // there.
                                        bool copyContainsExternalPolylines = sourceDesignerID != designer.DesignerID && selectedEntities.Any(e => e is Polyline && Project.Instance.ZoneManager.GetZoneFromOutline(e, sourceDesignerID) != null);
                                        if (!copyContainsExternalPolylines)
                                        {
                                            BaseDesignerData instanceDrawData = Project.Instance.GetDrawingData(group.InternalDrawID);
                                            if (instanceDrawData != null)
                                            {
                                                Design newInstanceDesign = Project.Instance.AddDesign(instanceDrawData.Name);
                                                BaseDesignerData newInstanceData = new BaseDesignerData(-1, Guid.NewGuid(), instanceDrawData.Name, true, BaseDesignerData.Kind.Symbol);
                                                Instance.RegisterNewDesignerData(newInstanceDesign, newInstanceData, true);
                                                Instance.UI.ResyncSymbolGroupInstance(group.InternalDrawID, newInstanceData.ID);
                                                group.AddedInsert(designer.DesignerID, newInsert.ID, newInstanceData.ID);
                                            }
                                        }

                                    }
                                }

                                // Each wire node of the original product is examined. Typed nodes
                                // without a drawn wire may be bridged to the parent product, and
                                // child links are recreated when both ends are in the copy.
                                List<ConnectionNode> oldNodes = Project.Instance.Connections.FindNodeAllWires(oldInsert, sourceDesignerID);
                                if (oldNodes != null)
                                {
                                    foreach (ConnectionNode node in oldNodes)
                                    {
                                        //Check for products in the parent connections that are not entities, so we can copy those over.
                                        if (node.WireID <= 0 && node.WireTypeID > 0)
                                        {
                                            // A node with no wire entity but a wire type: entities
                                            // tied to it by connection ID are fetched from its
                                            // drawing. The bridge is made only if every one of
                                            // them was copied, and the copied ones are marked for
                                            // deletion until reused below.
                                            Entity[] ents = Project.Instance.GetDrawingData(node.DrawingID).EntMgr.GetEntitiesByConnectionID(node.ID);
                                            bool dotheConnect = true;
                                            if (ents != null)
                                            {
                                                foreach (Entity aEnt in ents)
                                                    if (!copyDict.Keys.Select(x => x.ID).ToArray().Contains(aEnt.ID))
                                                    {
                                                        dotheConnect = false;
                                                    }
                                                    else
                                                    {
                                                        toDelete.Add(copyDict.Keys.Where(x => x.ID == aEnt.ID).FirstOrDefault());
                                                    }
                                            }
                                            // Bridging is skipped for external pastes and for
                                            // nodes without a parent.
                                            if (dotheConnect && (!this.copyAndPastedFromExternal) && node.Parent != null)
                                            {
                                                try
                                                {
                                                    Connection connect = Project.Instance.Connections;

                                                    //Remember the old tree state, so we might undo the below line for 'AddBridgeConnections2'
                                                    List<DrawingEntity> ents_ = new List<DrawingEntity>();
                                                    ents_.Add(new DrawingEntity(node.Parent.DrawingID, (Entity)node.Parent.Product));
                                                    // The parent's run is deep copied before bridging.
                                                    // These snapshots go into the undo memento later, so
                                                    // undo can restore the run.
                                                    var runInfoTup = connect.GetRunInformationAllWires(ents_, this.designer.DesignerID);

                                                    foreach (var n in runInfoTup.Item1)
                                                        addedNodes.Add(n.DeepCopy(copyChildren: true));

                                                    // copyCreatedConnections is passed by reference, so
                                                    // that this call and later calls on the same pass
                                                    // can avoid creating a connection that already
                                                    // exists.
                                                    List<ConnectionNode> conns = Project.Instance.Connections.AddBridgeConnections2(
                                                                                                node.Parent.DrawingID, node.Parent.Product.ID, newInsert,
                                                                                                designer.DesignerID, node.WireTypeID, ref copyCreatedConnections);
                                                    if (conns != null && conns.Count > 0)
                                                    {
                                                        // The first returned node is the new link, and it
                                                        // takes the original node's wire type.
                                                        ConnectionNode node_ = conns[0];
                                                        node_.WireTypeID = node.WireTypeID;
                                                        foreach (Entity oldEnt in ents)
                                                        {
                                                            //Order matters here. Labels have to be first, then polyline

                                                            //Are labels even placed?
                                                            Entity nEnt = copyDict[(copyDict.Keys.Where(x => x.ID == oldEnt.ID).FirstOrDefault())];

                                                            // Copied text is bound to the new node with
                                                            // refreshed tag text, and copied splines are bound
                                                            // to it. Both are taken off toDelete, while any
                                                            // other entity stays marked for removal.
                                                            bool doIt = false;
                                                            if (nEnt is Text)
                                                            {
                                                                doIt = true;
                                                                Text txt = (Text)nEnt;
                                                                txt.ConnectionID = node_.ID;
                                                                txt.Content = Connection.GetConnectionTagText(new DrawingEntity(node_.DrawingID, node_.Product), new DrawingEntity(node.Parent.DrawingID, (Entity)node.Parent.Product), node_.WireTypeID);
                                                            }
                                                            //Is the polyline a spline? and is it on the same drawing as the label
                                                            else if (nEnt is Spline)
                                                            {
                                                                doIt = true;
                                                                ((Spline)nEnt).ConnectionID = node_.ID;
                                                            }
                                                            if (doIt)
                                                            {
                                                                toDelete.Remove(copyDict.Keys.Where(x => x.ID == oldEnt.ID).FirstOrDefault());
                                                            }
                                                        }
                                                        // New nodes are gathered for the redo memento.
                                                        foreach (ConnectionNode nod in conns)
                                                            if (nod != null)
                                                                createdNodes.Add(nod);
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // A failed bridge is reported, and the copy goes on
                                                    // with the next node.
                                                    if (showNotifications) designer.UI.ShowNotificationBar("Connection could not be copied: " + ex.Message, AppUIController.NotificationType.Error, 0);

                                                }
                                            }

                                        }

                                        //Handle connections that exist on the copied drawing and also have both of their products in the copied area.
                                        foreach (ConnectionNode child in node.Children)
                                        {
                                            // oldEnt is the original wire entity of this child
                                            // link, or null when the wire was not selected.
                                            Entity oldEnt = copyDict.Keys.Where(x => x.ID == child.WireID).FirstOrDefault();
                                            //Check if the copied set of products has the same parent product and child product as the connected nodes

                                            if (copyDict.Keys.Select(x => x.ID).ToArray().Contains(((Entity)child.Product).ID) && oldEnt != null)
                                            {
                                                // When both the child product and its wire were
                                                // copied, the copies are linked through the copied
                                                // spline, and continue skips the deletion below.
                                                try
                                                {
                                                    // copyDict[ent] is the copy of the current product
                                                    // and acts as the parent end of the link.
                                                    DrawingEntity parent = new DrawingEntity(designer.DesignerID, copyDict[ent]);
                                                    DrawingEntity childProd = new DrawingEntity(designer.DesignerID, copyDict[copyDict.Keys.Where(x => x.ID == ((Entity)child.Product).ID).FirstOrDefault()]);

                                                    List<ConnectionNode> conns = Project.Instance.Connections.AddConnections2(new DrawingEntity[] { parent, childProd }, new List<Spline> { (Spline)copyDict[oldEnt] }, node.WireTypeID, ref copyCreatedConnections);
                                                    if (conns != null)
                                                        foreach (ConnectionNode nod in conns)
                                                            if (nod != null)
                                                                createdNodes.Add(nod);
                                                    continue;
                                                }
                                                catch (Exception ex)
                                                {
                                                    if (showNotifications) designer.UI.ShowNotificationBar("Connection could not be copied: " + ex.Message, AppUIController.NotificationType.Error, 0);
                                                    // If linking fails, the copied wire is removed as
                                                    // well.
                                                    toDelete.Add(oldEnt);
                                                }
                                            }
                                            // A copied wire whose child product was not copied
                                            // cannot be relinked, so its copy is removed.
                                            if (oldEnt != null)
                                                toDelete.Add(oldEnt);
                                        }
                                    };
                                }

                                // Zones are read from the destination when an external paste comes
                                // from another drawing, and from the source drawing otherwise.
                                int copyZonesOnThisDrawing = (copyAndPastedFromExternal && sourceDesignerID != designer.DesignerID) ? designer.DesignerID : sourceDesignerID;
                                bool didCopyzones = false;
                                foreach (Zone z in Project.Instance.ZoneManager.GetZonesByDrawing(copyZonesOnThisDrawing))
                                {
                                    // Only default zones, the ones without outlines, are handled
                                    // here. Outlined zones are recounted after the loop.
                                    if (z.OutlineIDs.Count == 0) //just default zone
                                    {
                                        // On the same drawing, the copy is added to the same
                                        // default zone.
                                        if (designer.DesignerID == sourceDesignerID)
                                        {
                                            //add to new default zone
                                            didCopyzones = true;
                                            z.AddToZone(newInsert);
                                        }
                                        else
                                        {
                                            //add to existing default zone, if it exists or create a new default zone
                                            List<Zone> local = Project.Instance.ZoneManager.GetZonesByDrawing(designer.DesignerID);
                                            //it the new drawing has a zone with no outlines with same label, then add to that zone
                                            bool addedToZone = false;
                                            // On another drawing, the copy goes into a destination
                                            // default zone with the same label, or into a new zone
                                            // with that label. didCopyzones records whether the
                                            // destination had any default zone at all.
                                            didCopyzones = false;
                                            foreach (Zone lZ in local)
                                            {
                                                if (lZ.OutlineIDs.Count == 0)
                                                {
                                                    didCopyzones = true;
                                                    if (lZ.Label == z.Label)
                                                    {
                                                        lZ.AddToZone(newInsert);
                                                        addedToZone = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            //create a new default zone for the new drawing
                                            if (!addedToZone)
                                            {
                                                Zone newZone = Project.Instance.ZoneManager.AddZone(designer.DesignerID, new List<ProductInsert>());
                                                newZone.Label = z.Label;
                                                newZone.AddToZone(newInsert);

                                                // When the destination had no default zone before,
                                                // zone labels are turned on for it.
                                                if (!didCopyzones)
                                                {
                                                    this.designer.EntManager.ShowProductZoneLabels = true;
                                                }
                                            }
                                        }
                                    }
                                }

                                // Setting hasProducts makes the zone recount run after the loop.
                                if (didCopyzones)
                                {
                                    hasProducts = true; //refresh the zones
                                }

                                //Copy over the switch associations
                                if (Instance.SwitchSchedule != null)
                                {
                                    // A switch plate ID of zero or more on the original is linked
                                    // to the new insert on this designer.
                                    var plateid = Project.Instance.SwitchSchedule.GetSwitchPlateIdOfInsert(sourceDesignerID, oldInsert.ID);
                                    if (plateid >= 0) Instance.SwitchSchedule.AssociateInsertToSwitchPlate(designer.DesignerID, newInsert.ID, plateid);
                                }

                                // When the copy holds exactly one product, it is kept for the wire
                                // join and the preview is ended, so HandleMouseMove rebuilds it.
                                if (copyDict.Keys.OfType<ProductInsert>().Count() == 1)
                                {
                                    pickPointProdAndLoc = new Tuple<ProductInsert, Vector3, Point>(newInsert, destinationpoint.Location, destinationpoint.EventLocation);

                                    if (!fakeDesigner) {
                                        OGdesigner.PreviewEnd();
                                    }

                                    ResetPreview();
                                }

                                //Copy over the panel schedule
                                if (Instance.ProductSchedule.PanelMgr != null)
                                {
                                    // The original's panel schedule is deep copied, so the new
                                    // insert gets its own schedule.
                                    var ns = Instance.ProductSchedule.PanelMgr.GetPanelSchedule(sourceDesignerID, oldInsert.ID);
                                    if (ns != null)
                                    {
                                        var tnm = ns.DeepCopy();
                                        Instance.ProductSchedule.PanelMgr.AddOrSetPanelSchedule(designer.DesignerID, newInsert.ID, tnm);
                                    }
                                }
                            }

                            // A connectable entity is dropped when its connection points to a
                            // product outside the copy, or to no node at all.
                            if (ent is IConnectable)
                            {
                                IConnectable iCon = (IConnectable)ent;

                                if (iCon.ConnectionID > 0)
                                {
                                    ConnectionNode cNode = Project.Instance.Connections.FindConnectionByID(iCon.ConnectionID);
                                    if (cNode != null && cNode.Product != null)
                                    {
                                        if (!copyDict.Keys.Select(x => x.ID).ToArray().Contains(((Entity)cNode.Product).ID))
                                            toDelete.Add(ent);
                                    }
                                    if (cNode == null)
                                        toDelete.Add(ent); //This was a connection that was left hanging, don't copy it.

                                }
                            }

                            //Was this a label for a outline (if on the same drawing)
                            Zone z2 = Project.Instance.ZoneManager.GetZoneFromOutline(copyDict[ent], designer.DesignerID);
                            // When a zone is found for the copy and the copy is text, the zone's
                            // label properties (made from its label text if missing) take the
                            // copy's base point, and the zone is resynced to the label.
                            if (z2 != null)
                            {
                                hasProducts = true;
                                Text zLabel = copyDict[ent] as Text;
                                if (zLabel != null)
                                {
                                    if (z2.LabelProperties == null)
                                        z2.LabelProperties = (Text)z2.LabelText.DeepCopy();
                                    z2.LabelProperties.Basepoint = zLabel.Basepoint;
                                    Project.Instance.ZoneManager.ResyncZoneToLabel(z2, OGdesigner.EntManager);
                                }
                            }

                            Room oRoom = ent as Room;
                            if (oRoom != null)
                            {
                                var nRoom = copyDict[ent] as Room;
                                if (nRoom != null)
                                {
                                    // A room whose copy has a different label gets the original's
                                    // configuration from SOO2Manager, assigned on this designer.
                                    if (oRoom.Label != nRoom.Label)
                                    {
                                        var config = Project.Instance.SOO2Manager.GetAssignedConfiguration(oRoom.ID, sourceDesignerID);
                                        if (config != null)
                                        {
                                            Project.Instance.SOO2Manager.AssignRoomToConfiguration(config, nRoom, designer.DesignerID);
                                        }
                                    }
                                }
                            }
                            // Product group boundaries are matched on the source drawing through
                            // either their boundary entity or their text entity.
                            ProductGroupManager.GroupBoundary bounds = Project.Instance.ProdGroupManager.Boundaries.FirstOrDefault(x => x.DrawID == sourceDesignerID && (x.BoundEntID == ent.ID || x.TextEntID == ent.ID));
                            if (bounds != null)
                            {
                                if (ent is Text)
                                {
                                    measureTexts[bounds.BoundEntID] = copyDict[ent] as Text;
                                }
                                else
                                {
                                    measureGeoms[bounds.BoundEntID] = copyDict[ent];
                                }

                                // A new boundary is registered once both halves are copied. For
                                // example, with boundary 7 and text 8, copying 7 stores the
                                // geometry under key 7, copying 8 stores the text under key 7, and
                                // whichever comes second adds the boundary.
                                if (measureGeoms.ContainsKey(bounds.BoundEntID) &&
                                    measureTexts.ContainsKey(bounds.BoundEntID))
                                {
                                    Project.Instance.ProdGroupManager.AddNewBoundary(measureGeoms[bounds.BoundEntID],
                                                                                     measureTexts[bounds.BoundEntID],
                                                                                     bounds.Catalog,
                                                                                     designer.DesignerID);
                                }
                            }

                            //Well fix the layer override ID, if it needs overriding
                            if (layerIDOverrides != null && layerIDOverrides.ContainsKey(copyDict[ent].Layer))
                            {
                                // The copy is moved to the mapped destination layer when
                                // UpdateSelectedLayers recorded one for its layer ID.
                                copyDict[ent].Layer = layerIDOverrides[copyDict[ent].Layer];
                            }

                            //If copied from External Design, then copy if there is a correction
                            if ((ent is RevisionCloud) && designer.AuditCorrectPanel != null)
                            {
                                // A revision cloud's correction is copied only when the designer
                                // has an audit panel. A single resulting correction is bound to
                                // the cloud copy.
                                Correction cloudcor = Project.Instance.CorrectionManager.GetCloudCorrection(sourceDesignerID, ent.ID);
                                if (cloudcor != null)
                                {
                                    var cors = ((BaseAuditPanel)designer.AuditCorrectPanel).CopyCorrectionNodes(new Correction[] { cloudcor }, designer.DesignerID, false);
                                    if (cors != null && cors.Count == 1)
                                    {
                                        cors[0].CloudID = copyDict[ent].ID;
                                    }
                                }
                            }
                        }

                        // Wire length labels among the originals are dropped; SyncLabels rebuilds
                        // them for the new entities after the loop.
                        if (designer.EntManager.WireLengthLabels.ShowWireLabels)
                        {
                            foreach (Entity e in designer.EntManager.WireLengthLabels.AreWireLengthLabels(copyDict.Keys.ToArray()))
                                toDelete.Add(e);
                        }

                        // Phase data is copied for the new entities, and any extra entities this
                        // creates join created.
                        var phaseCopies = Project.Instance.PhaseManager.CopySync(copyDict, sourceDesignerID, designer.DesignerID);
                        created.AddRange(phaseCopies);

                        if (sourceDrawData != null)
                        {
                            // Each copied room is paired with its copied label through
                            // RoomLabels.CopySync, provided the source label was copied too.
                            foreach (Entity ent in copyDict.Keys)
                            {
                                Room r = ent as Room;
                                if (r != null)
                                {
                                    Text l = sourceDrawData.EntMgr.RoomLabels.GetRoomLabel(r);
                                    if (l != null)
                                    {
                                        foreach (Entity sency in copyDict.Keys)
                                        {
                                            if (sency.ID == l.ID && sency is Text)
                                            {
                                                // On the first pass of an external paste, the room
                                                // copy keeps the original's label.
                                                if (first && copyAndPastedFromExternal)
                                                {
                                                    Room nR = copyDict[ent] as Room;
                                                    if (nR != null)
                                                    {
                                                        nR.Label = r.Label;
                                                    }
                                                }
                                                designer.EntManager.RoomLabels.CopySync((Room)copyDict[ent], (Text)copyDict[sency]);
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (ent is IConnectable)
                                {
                                    if (!toDelete.Select(x => x.ID).ToArray().Contains(ent.ID))
                                    {
                                        IConnectable iCon = (IConnectable)ent;
                                        IConnectable iConC = (IConnectable)copyDict[ent];
                                        // An original that had a connection, but whose copy ended
                                        // with a negative connection ID, is dropped unless it is
                                        // already marked.
                                        if (iCon.ConnectionID > 0 && iConC.ConnectionID < 0)
                                        {
                                            //destroy this, it doesn't copy properly and would exist in a state where it doesn't exist in the database.
                                            //we use this behavior (of destroying unsupported objects) later on to set up below command histories
                                            toDelete.Add(ent);
                                        }
                                    }
                                }
                            }
                        }
                        // Marked copies are removed only after the walk, so the copyDict lookups
                        // above stay valid. Each removed copy leaves both the entity manager and
                        // copyDict.
                        foreach (Entity todel in toDelete)
                        {
                            designer.EntManager.RemoveEntity(copyDict[todel].ID);
                            copyDict.Remove(todel);
                        }
                        // Whatever remains in copyDict joins created.
                        created.AddRange(copyDict.Values.ToList());

                        // From another drawing, groups are read from the source's entity manager
                        // and recreated here. On the same drawing, the manager checks the copies
                        // itself.
                        if (sourceDesignerID > 0 && sourceDesignerID != designer.DesignerID)
                        {
                            IXRARIX.BaseDesigner.EntityManager.EntityManager entMgr = Project.Instance.GetDrawingEntities(sourceDesignerID);
                            if (entMgr != null)
                            {
                                var groups = entMgr.FindCopiedGroups(copyDict);
                                designer.EntManager.RecreateCopiedGroups(groups);
                            }
                        }
                        else
                        {
                            designer.EntManager.CheckForCopiedGroups(copyDict);
                        }
                        first = false;
                    }

                    //We copied some products, so we need to update the zones
                    if (hasProducts)
                    {
                        //Update zones
                        foreach (Zone zone in Project.Instance.ZoneManager.GetZonesByDrawing(designer.DesignerID))
                        {
                            //Need to update which products are in each zone
                            if (zone.OutlineIDs.Count > 0)
                            {
                                // Outlined zones on this designer are rebuilt from scratch.
                                // Membership is cleared and then refilled with every product
                                // inside each outline polyline.
                                zone.ContainedProducts.Clear();
                                List<ProductInsert> containedInserts = new List<ProductInsert>();
                                foreach (int outlineId in zone.OutlineIDs)
                                {
                                    Entity outlineEnt = OGdesigner.EntManager.GetEntity(outlineId);
                                    if (outlineEnt != null)
                                    {
                                        Polyline outline = outlineEnt as Polyline;
                                        if (outline != null)
                                        {
                                            containedInserts.AddRange(OGdesigner.EntManager.GetProductsInRegion(outline.Vertices));
                                        }
                                    }
                                }
                                foreach (ProductInsert insert in containedInserts)
                                {
                                    zone.AddToZone(insert);
                                }
                            }
                        }
                    }
                    // Sensor patterns react to the new entities. Changed entities are swapped in
                    // the scene, removed ones leave created, and new block definitions join it.
                    var propagatingChanges = designer.EntManager.SensorPatternMgr.UpdatePatterns(created, false);
                    if (!fakeDesigner) {
                        OGdesigner.SceneRemove(propagatingChanges.CombinedRemovedModified.Where(x => !created.Contains(x)).ToArray());
                        OGdesigner.SceneAdd(propagatingChanges.CombinedModifiedAdded, true);
                    }
                    created = created.Except(propagatingChanges.Removed.ToList()).ToList();

                    foreach (Entity e in propagatingChanges.CombinedModifiedAdded)
                    {
                        // Pattern entities not yet in created are added only if they are block
                        // definitions. Product inserts already in created are flagged for a symbol
                        // refresh.
                        if (!created.Contains(e))
                        {
                            if (e is BlockDefinition)
                            {
                                created.Add(e);
                            }
                        }
                        else if (e is ProductInsert)
                        {
                            ((ProductInsert)e).refreshSymbol = true;
                        }                                
                    }

                    // Wire length labels are resynced for the new entities and redrawn if anything
                    // changed.
                    if (designer.EntManager.WireLengthLabels.ShowWireLabels)
                    {
                        var chgs = designer.EntManager.WireLengthLabels.SyncLabels(created);
                        if (chgs.HasChanges && !fakeDesigner)
                        {
                            OGdesigner.SceneRemove(chgs.CombinedModifiedAdded);
                            OGdesigner.SceneAdd(chgs.CombinedModifiedAdded, true);
                        }
                    }

                    // When rooms or products are involved, listeners hear about the new product
                    // inserts and room lookups are refreshed.
                    if (selectedEntities.Any(x => x is Room) || selectedEntities.Any(x => x is ProductInsert))
                    {
                        designer.EntManager.RaiseProductsUpdated(created.OfType<ProductInsert>().ToList());
                    }
                    if (selectedEntities.Any(x => x is Room) || selectedEntities.Any(x => x is ProductInsert))
                    {
                        List<Entity> combined = new List<Entity>();
                        combined.AddRange(created);
                        combined.AddRange(selectedEntities);
                        // In the default view, new rooms and the smallest rooms holding new
                        // products are redrawn, so their labels are recalculated.
                        if (designer.ViewManager != null && designer.ViewManager.ActiveView == Scenes.Default)
                        {
                            //if we move a product to another room, or a room itself, the associated
                            //room labels need to be recalculated
                            HashSet<Entity> roomsForRefresh = new HashSet<Entity>();
                            foreach (Entity pe in created)
                            {
                                if (pe is Room)
                                {
                                    roomsForRefresh.Add(pe);
                                    continue;
                                }
                                ProductInsert product = pe as ProductInsert;
                                if (product != null)
                                {
                                    Room productBelongingRoom = designer.EntManager.GetSmallestContainingRoom(product);
                                    if (productBelongingRoom != null)
                                    {
                                        roomsForRefresh.Add(productBelongingRoom);
                                    }
                                }
                            }
                            combined.AddRange(roomsForRefresh);
                            if (!fakeDesigner) {
                                OGdesigner.SceneRemove(roomsForRefresh);
                                OGdesigner.SceneAdd(roomsForRefresh, true);
                            }
                        }

                        // Room lookups are updated for both new and original entities, and any
                        // rooms returned are redrawn with their data attached.
                        var rmsU = designer.EntManager.UpdateRoomsLookup(combined);
                        if (rmsU.Count > 0 && !fakeDesigner)
                        {
                            OGdesigner.SceneRemove(rmsU.ToArray());
                            OGdesigner.SceneAdd(rmsU.ToArray(), true); //because we can now attach room data to block
                        }
                    }

                    if (!fakeDesigner) {
                        // Block definitions are only added to the scene. Other entities are
                        // removed first, so re-adding them leaves no duplicates.
                        OGdesigner.SceneRemove(created.Where(x=>!(x is BlockDefinition)).ToArray());
                        OGdesigner.SceneAdd(created, true);

                        OGdesigner.Draw();
                    }

                    info.Changes.AddedEnts(created);

                    // Only the first commit's entities are kept until Cancel or Execute resets the
                    // list. FinishUpForCopyAndPaste puts them on the clipboard.
                    if(firstCopyCreatedEnts == null)
                    {
                        firstCopyCreatedEnts = new List<Entity>();
                        firstCopyCreatedEnts.AddRange(created);
                    }

                    // The redo memento holds every created entity.
                    Memento redo = undoRedo.CreateRedo(created);


                    // When connections were made, undo gets the run snapshots taken before
                    // bridging, and redo gets the runs as they now stand for each new node.
                    if (createdNodes.Count > 0)
                    {
                        undo.AddNodes(addedNodes.ToList());

                        List<DrawingEntity> linkPairs = new List<DrawingEntity>();
                        foreach (var node in createdNodes)
                            linkPairs.Add(new DrawingEntity(node.DrawingID, node.Product));

                        var runInfoTup = Instance.Connections.GetRunInformationAllWires(linkPairs, this.designer.DesignerID);

                        redo.AddNodes(runInfoTup.Item1);
                    }

                    info.Before = undo;
                    info.After = redo;

                    // CopyInPlace and QuickCopy3 pass false, so their commits add no undo item.
                    if (doUndo) CreateUndoItem();
                    // Clearing copyPoints means the next commit copies only destinations placed
                    // after this one.
                    copyPoints.Clear();

                    // The single copied product is joined to a wire at its destination point and
                    // screen location.
                    if (pickPointProdAndLoc != null)
                    {
                        joinToWire.JoinToWire(new Entity[] { pickPointProdAndLoc.Item1 }, pickPointProdAndLoc.Item2,
                                                                                          pickPointProdAndLoc.Item2,
                                                                                          pickPointProdAndLoc.Item3, false);
                    }
                    // Risers are marked for regeneration, and product groups are refreshed for the
                    // new entities.
                    Project.Instance.RiserManager.regenerationRequired = true;

                    Project.Instance.ProdGroupManager.SetRefreshIfRequired(designer.DesignerID, created);
                }


            }
            catch (Exception e)
            {
                // Any exception reports an error, cancels the command and returns null.
                designer.UI.HandleError("Unable to commit copy step", e, "Commit Step");
                Cancel();
                return null;
            }
            return info;

        }
        #endregion

        /// <summary>
        /// With fakeDesigner set, nothing is drawn and false is returned. After the base point,
        /// each move snaps the cursor, moves the preview instance to its offset from the base point
        /// and previews a wire join. Before the base point, the base class handles the move.
        /// </summary>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            if (fakeDesigner) {
                return false;
            }

            if (basepoint.Complete)
            {
                OGdesigner.PreviewStartFrame();
                currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, destinationpoint.ReferencePoints, null, SnapOnlyPoints);

                PickPointDisplay(currentPickPoint);
                OGdesigner.PickPointAdd(pickPointDatas);
                DrawCursorPickPoint(currentPickPoint, e);

                if (previewEntities == null)
                {
                    CreatePreviewEntities();
                    lastLocation = basepoint.Location;
                }
                if (previewEntities != null && baseBlock == null)
                {
                    // The display block is made once and reused, so later moves only place new
                    // instances of it.
                    var bds = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
                    baseBlock = (baseBlock = bds.FirstOrDefault() as Display.Entities.Block);
                    OGdesigner.PreviewAdd(baseBlock);
                }

                if (baseBlock != null)
                {
                    // The previous instance is deleted first, so only one preview copy shows. With
                    // base (0,0,0) and cursor (4,2,0), the instance sits at offset (4,2,0).
                    if (blockInstanceId > 0)
                        OGdesigner.PreviewDelete(blockInstanceId);
                    Display.Math.Vector3 offset = OpenGLDesigner.EntityConvert.toVector(currentPickPoint.Point - basepoint.Location);
                    blockInstanceId = OGdesigner.PreviewId();

                    Display.Entities.BlockInstance bInst =
                         new Display.Entities.BlockInstance(blockInstanceId,
                            new Display.Entities.Data.Plane(offset), baseBlock.AppId);

                    OGdesigner.PreviewAdd(bInst);

                    joinToWire.JoinToWire(selectedEntities, basepoint.Location, currentPickPoint.Point, e.Location, true); 
                }

                lastLocation = currentPickPoint.Point;

                OGdesigner.Draw();
                // The status bar shows the displacement from the base point to the cursor.
                RaiseCommandStatusChanged(StatusTypes.PROMPT_USER, String.Format("{1} - Left-click to place copy or right-click to complete. Displacement: {0}", currentPickPoint.Point - basepoint.Location, StatusBarName));

                // Once a destination is placed, the base point follows the cursor, so the next
                // frame's offset is measured from this position.
                if (destinationpoint.Complete)
                    basepoint.Location = currentPickPoint.Point;
                return true;
            }

            return base.HandleMouseMove(e);
        }

        /// <summary>
        /// A right click in the selection step jumps to the base point step, or completes when
        /// nothing is selected; elsewhere it completes the command. A left click after selection
        /// records the snapped point.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (fakeDesigner) {
                return false;
            }

            if (e.Button == MouseButtons.Right)
            {
                //this is the selection step and we pressed up, select all objects within this entity
                if (currentStep == select)
                {
                    //no objects selected, cancel command.
                    if (selectionCount == 0) return Execute();

                    //Continue with base-point step.
                    stepID = 2;
                    // stepID 2 is the base point step in steps. Labels of selected zones and rooms
                    // are added first, so they are copied and highlighted too.
                    UpdateSelectedEntsForZones();
                    UpdateSelectedEntsForRooms();
                    currentStep = steps[stepID];
                    StepCompleted();
                    currentStep.Begin();
                    return true;
                }
                return Execute();
            }
            else if (currentStep != select && e.Button == MouseButtons.Left)
            {
                if (currentPickPoint == null)
                {
                    currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas, SnapOnlyPoints);
                }
                // Recorded points feed later snapping through pickPointDatas.
                pickPointDatas.Add(currentPickPoint);
            }

            return base.HandleMouseUp(e);
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            return base.HandleKeyDown(e);
        }

        /// <summary>
        /// Copies and places the selected entities, directly puts them there. Does not use snapping/etc.
        /// </summary>
        /// <param name="ents">Entities.</param>
        /// <param name="basepoint">Basepoint.</param>
        public void QuickCopy(Entity[] ents, int sourceDesignerID, Vector3 basepoint) {
            // Starts the command at the destination step with a given base point, whose Z is set
            // to 0; an empty list cancels. The selection is widened with zone and room labels,
            // layers are mapped and connection points are removed first.
            this.sourceDesignerID = sourceDesignerID;

            if (ents == null || ents.Length == 0) {
                Cancel();
                return;
            }

            this.selectedEntities = ents.ToHashSet();

            UpdateSelectedEntsForZones();
            UpdateSelectedEntsForRooms();
            UpdateSelectedLayers();
            RemoveConnectionPoints();

            // Right click may not repeat this command.
            CanBeRepeatedWithRightClick = false;

            this.basepoint.Location = new Vector3(basepoint.X,basepoint.Y,0);
            this.basepoint.Complete = true;
            destinationpoint.ReferencePoints.Add(this.basepoint.Location);

            stepID = 3;//destination
            currentStep = steps[stepID];
            currentStep.Begin();
            // Side-by-side snapping treats copyPoints as the points already taken.
            TurnOnSideBySide(destinationpoint, copyPoints);
        }

        /// <summary>
        /// Works like QuickCopy, but stops at the base point step so the user picks the base point.
        /// </summary>
        public void QuickCopy2(Entity[] ents, int sourceDesignerID) {
            this.sourceDesignerID = sourceDesignerID;
            this.selectedEntities = ents.ToHashSet();
            UpdateSelectedEntsForZones();
            UpdateSelectedEntsForRooms();
            UpdateSelectedLayers();
            RemoveConnectionPoints();

            stepID = 2;//base point
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        /// <summary>
        /// Copies without user input or drawing. A designer is built around the destination's data,
        /// the command runs with fakeDesigner set, and one commit runs without an undo item.
        /// Returns null when the destination has no drawing data or the commit fails.
        /// </summary>
        public static CommandExecutionInfo QuickCopy3(Entity[] ents,int sourceDesignerID, int destDesignerID, Vector3 newLocation, bool checkSymbolGroups = true, bool showNotifications = true) {
            var od = new OpenGLDesigner();
            od.DesignerID = destDesignerID;

            var dwgInfo = Project.Instance.GetDrawingData(destDesignerID);
            var sourceDwgInfo = Project.Instance.GetDrawingData(sourceDesignerID);//for the "CopyInPlaceCommand" we might have only a sourceDwgInfo
                                                     //in which case dwgInfo == null, when sourceDesignerID points to a d2d
            if (dwgInfo == null) {
                return null;
            }

            od.SetDesignerData(dwgInfo);
            od.UI = Project.Instance.ActiveDesigner.UI;
            var copyComm = new Copy(od);
            copyComm.fakeDesigner = true;
            copyComm.showNotifications = showNotifications;
            copyComm.checkSymbolGroups = checkSymbolGroups;
            copyComm.sourceDesignerID = sourceDesignerID;

            copyComm.selectedEntities = ents.ToHashSet();
            // Wire length labels from the source are left out of the copy.
            if(sourceDwgInfo != null) {
                //remove any "wire-length" labels programmatically added previously
                foreach (var acmd in sourceDwgInfo.EntMgr.WireLengthLabels.AreWireLengthLabels(ents)) {
                    copyComm.selectedEntities.Remove(acmd);
                }
            }
            copyComm.UpdateSelectedEntsForZones();
            copyComm.UpdateSelectedEntsForRooms();
            copyComm.UpdateSelectedLayers();
            copyComm.RemoveConnectionPoints();

            copyComm.CanBeRepeatedWithRightClick = false;

            // With the base point at the origin, newLocation is the displacement itself: (5,3,0)
            // moves each copy by (5,3,0) from its original place.
            copyComm.basepoint.Location = new Vector3(0,0,0);
            copyComm.basepoint.Complete = true;

            copyComm.stepID = 3;//destination
            copyComm.currentStep = copyComm.steps[copyComm.stepID];
            copyComm.copyPoints.Add(newLocation);

            return copyComm.CommitStep(false);
        }

        /// <summary>
        /// Removes connection points from the selection. The snapshot array lets the set shrink
        /// while the loop runs.
        /// </summary>
        public void RemoveConnectionPoints()
        {
            foreach (Entity ent in selectedEntities.ToArray())
                if (ent is ConnectionPoint) selectedEntities.Remove(ent);
        }

        /// <summary>
        /// Maps each source layer used by the selection to a destination layer with the same name
        /// path and system flag. A matching layer with the same ID is used first, then any matching
        /// layer, and otherwise the layer is created; mappings go into layerIDOverrides.
        /// </summary>
        protected void UpdateSelectedLayers()
        {
            // For the same drawing, or when the destination has no layers, no mapping is needed.
            if (sourceDesignerID == designer.DesignerID || this.designer.EntManager.Layers == null)
            {
                return;
            }

            BaseDesignerData dataFrom = Project.Instance.GetDrawingData(sourceDesignerID);
            BaseDesignerData dataTo = Project.Instance.GetDrawingData(designer.DesignerID);
            if (dataFrom == null || dataTo == null)
                return;

            if (dataFrom.EntMgr == null || dataTo.KindOfDesigner == BaseDesignerData.Kind.Drawing2D_Wireframe)
            {
                return; // Currently Design 3D Wireframe and 2D Wireframe does not have EntityManager. Hence no point in creating Mirroring layers.
            }

            if(dataFrom.EntMgr.Layers == null)
            {
                return;
            }

            // Each layer ID is handled once, because the set removes duplicates.
            HashSet<int> originalLayersSelectedForCopy = new HashSet<int>();

            // Make a list of unique layers ids that are mapped to selectedEntities for quick lookup later.
            foreach (Entity entity in selectedEntities)
            {
                originalLayersSelectedForCopy.Add(entity.Layer);
            }

            bool novelLayersAdded = false;
            foreach (int originalLayerID in originalLayersSelectedForCopy)
            {
              Layer layerFrom = dataFrom.EntMgr.Layers.GetLayer(originalLayerID);
              if (layerFrom == null)
              {
                 continue;
              }

              // A destination layer with the same ID that also matches needs no override, so
              // copies keep that ID.
              Layer layerFromWorldLayer = designer.EntManager.Layers.GetLayer(originalLayerID);
              if (layerFromWorldLayer != null && LayersMatch(layerFrom, layerFromWorldLayer))
              {
                 continue;
              }

              // Find Matching Layer ID in dataTo that matches LayerName and Color.
              List<Layer> allLayersInDataTo = designer.EntManager.Layers.GetAllLayers();
              bool foundMatch = false;
              // The first matching destination layer wins.
              foreach (Layer layerTo in allLayersInDataTo)
              {
                  if (LayersMatch(layerFrom, layerTo))
                  {
                      // Create an temporary override here. Later used 
                      if(layerIDOverrides == null)
                      {
                          layerIDOverrides = new Dictionary<int, int>();
                      }

                      layerIDOverrides.Add(originalLayerID, layerTo.ID);
                      foundMatch = true;
                      break;
                  }
              }

              ///////////////////////////////
              // IF NO MATCH IS FOUND IN dataTo, create a new copy of the layer in dataTo, and create a Override mapping between the original and new copy.
              if (foundMatch == false)
              {
                // With no match, the layer and any missing ancestors are created, and the flag
                // below makes the layers panel refresh.
                Layer newLayerInDataTo = CopyLayerFromSource(layerFrom);
                if (newLayerInDataTo != null)
                {
                        if (layerIDOverrides == null)
                        {
                            layerIDOverrides = new Dictionary<int, int>();
                        }

                        layerIDOverrides.Add(originalLayerID, newLayerInDataTo.ID);
                    }
                  novelLayersAdded = true;
              }
            }

            if (novelLayersAdded && this.OGdesigner.LayersPanel != null)
            {
                 this.OGdesigner.LayersPanel.UpdateLayers(designer.EntManager.Layers);
            }
        }

      /// <summary>
      /// Creates a Copy of the layer in the designer, without copying over any children or parents. 
      /// It attempts to first match to layers its parents and ancestors.
      /// </summary>
      /// <param name="sourceLayer"></param>
      /// <returns></returns>
      private Layer CopyLayerFromSource(Layer sourceLayer)
      {
        // Returns null for null input.
        if (sourceLayer == null)
        {
          return null;
        }

        // Collects the chain from the source layer up to its root. For Walls under Arch under
        // Root, the list is [Walls, Arch, Root].
        Layer parent = sourceLayer;
        List<Layer> nodesFromAncestotToParent = new List<Layer>();
        do
        {
          nodesFromAncestotToParent.Add(parent);
          if (parent.Parent != null)
          {
            parent = parent.Parent;
            if (parent.Parent == null)
              nodesFromAncestotToParent.Add(parent);
          }
        }
        while (parent.Parent != null);


        Layer newLayer = null;
        // Walks the chain from the root down. Each level is matched among the top layers, then
        // among the children of the layer found or made one level up. A missing level is added
        // under that parent with the parent's system flag and global ID, or as a top layer.
        for (int i = nodesFromAncestotToParent.Count - 1; i >= 0; i--)
        {
          List<Layer> children = null;
          if (newLayer == null) //top 
          {
            children = designer.EntManager.Layers.GetAllTopLayers();
          }
          else
          {
            children = newLayer.GetChildren;
          }

          bool foundALayer = false;
          //see if it already exists
          if (children != null)
          {
            foreach (Layer child in children)
            {
              if (LayersMatch(nodesFromAncestotToParent[i], child))
              {
                newLayer = child;
                foundALayer = true;
                break;
              }
            }
          }

          //if not, add it
          if (foundALayer == false)
          {
            if (newLayer != null)
            {
                newLayer = this.designer.EntManager.Layers.AddLayer(nodesFromAncestotToParent[i].Name, nodesFromAncestotToParent[i].Color, nodesFromAncestotToParent[i].ColorMode, nodesFromAncestotToParent[i].Mode, newLayer, newLayer.IsSystemLayer, newLayer.GlobalID, -1);
            }
            else
            {
                newLayer = this.designer.EntManager.Layers.AddLayer(nodesFromAncestotToParent[i].Name, nodesFromAncestotToParent[i].Color, nodesFromAncestotToParent[i].ColorMode, nodesFromAncestotToParent[i].Mode, null, false, -1, -1);
            }

          }
        }

        // Returns the destination layer that stands for the source layer.
        return newLayer;
      }

      /// <summary>
      /// Two layers match when their names and system flags agree at every level up to the root,
      /// and two nulls match. Walls under Arch does not match a top-level Walls, because Arch is
      /// then compared with null.
      /// </summary>
      public static bool LayersMatch(Layer layerA, Layer layerB)
        {
            if (layerA == null || layerB == null)
            {
                return (layerA == null && layerB == null);
            }

            if (layerA.Name == layerB.Name && layerA.IsSystemLayer == layerB.IsSystemLayer)
            {
                return LayersMatch(layerA.Parent, layerB.Parent);
            }
            return false;
        }

        /// <summary>
        /// Draws the preview block and one coloured insert for each remaining copy point, offset
        /// from the base point.
        /// </summary>
        protected void UpdatePreview()
        {
            if (basepoint.Complete && !fakeDesigner)
            {
                OGdesigner.PreviewAdd(new Entity[] { blockDef });
                if (copyPoints.Count > 0)
                {
                    foreach (Vector3 v in copyPoints)
                    {
                        ProductInsert insert = new ProductInsert(OGdesigner.PreviewId(), -1, v - basepoint.Location, blockDef)
                        {
                            Color = previewColor
                        };
                        OGdesigner.PreviewAdd(new Entity[] { insert });
                    }
                }
                OGdesigner.Draw();
            }
        }

        /// <summary>
        /// Adds the label text of each selected zone outline, looked up on the source drawing or on
        /// this one when the source ID is not positive. A label already selected by reference or ID
        /// is skipped, and additions are buffered because the set cannot change while it is
        /// enumerated.
        /// </summary>
        private void UpdateSelectedEntsForZones()
        {
            List<Entity> entsToAdd = new List<Entity>();
            foreach (Entity ent in selectedEntities)
            {
                //Add labels of copied or moved zones to selected entities
                int drawingID = this.sourceDesignerID > 0 ? this.sourceDesignerID : this.designer.DesignerID;
                Zone z = Instance.ZoneManager.GetZoneFromOutline(ent, drawingID);
                if (z != null)
                {
                    if (z.LabelText != null && !selectedEntities.Contains(z.LabelText))
                    {
                        bool shouldAdd = true;
                        foreach (Entity e in selectedEntities)
                        {
                            if (e.ID == z.LabelText.ID)
                                shouldAdd = false;
                        }

                        if (shouldAdd)
                        {
                            entsToAdd.Add(z.LabelText);
                        }

                    }
                }
            }
            foreach (Entity ent in entsToAdd)
            {
                selectedEntities.Add(ent);
            }
        }

        /// <summary>
        /// Adds the room label of each selected room, taken from the source drawing, unless an
        /// entity with the same ID is already selected. The loop runs over a copied list, so the
        /// set can grow.
        /// </summary>
        private void UpdateSelectedEntsForRooms()
        {
            var origdata = Instance.GetDrawingData(sourceDesignerID);
            if (designer.EntManager.RoomLabels != null && origdata != null)
            {
                List<Entity> selectedEntities_ = new List<Entity>(selectedEntities);

                foreach (Entity ent in selectedEntities_)
                {
                    Room r = ent as Room;
                    if (r != null)
                    {
                        Text l = origdata.EntMgr.RoomLabels.GetRoomLabel(r);
                        if (l != null)
                        {
                            bool shouldAdd = true;
                            foreach (Entity e in selectedEntities_)
                            {
                                if (e.ID == l.ID)
                                {
                                    shouldAdd = false;
                                    break;
                                }
                            }
                            if (shouldAdd)
                            {
                                selectedEntities.Add(l);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Treats this designer as the source. It then either waits for a selection (step 0) or,
        /// with a preselection, widens it and goes straight to the base point step.
        /// </summary>
        public override void Start()
        {
            RaiseCommandStatusChanged(StatusTypes.STATUS_CHANGED, string.Format("{0} - Command Started", StatusBarName));

            this.sourceDesignerID = designer.DesignerID; //set to CopyInPlace if needed

            RemoveConnectionPoints();
            if (selectedEntities.Count() == 0) stepID = 0;
            else
            {
                stepID = 2;
                UpdateSelectedEntsForZones();
                UpdateSelectedEntsForRooms();
                basepoint.hint = string.Format("{1} - Left-click to select base point for copy of {0} objects", selectionCount, StatusBarName);
                StepCompleted();
            }
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        /// <summary>
        /// Ends previews, clears the layer mapping and completes an external copy and paste before
        /// forgetting the first placement. FinishUpForCopyAndPaste must run before that reset
        /// because it reads firstCopyCreatedEnts.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            this.joinToWire.Cancel();

            if (!fakeDesigner) {
                OGdesigner.PreviewEnd();
                OGdesigner.SelectedClear();
                OGdesigner.Draw();
            }

            base.Cancel();

            layerIDOverrides = null;

            RaiseCommandStatusChanged(StatusTypes.COMMAND_COMPLETED, String.Format("{0} - Command Canceled", StatusBarName));

            if (copyAndPastedFromExternal)
            {
                //when copying form another new design, this means our copied entities are what we want, so save them to the clipboard
                //for later pasting, and delete the design & drawing we smacked together on the ol' quick to handle that copy.
                FinishUpForCopyAndPaste();
            }

            firstCopyCreatedEnts = null; //reset first copy ents

        }

        /// <summary>
        /// Finishes the command with the same kind of cleanup as Cancel, and also refreshes the
        /// view manager, project explorer and designer properties.
        /// </summary>
        public override bool Execute()
        {
            base.Execute();
            this.joinToWire.Cancel();

            if (!fakeDesigner) {
                OGdesigner.SelectedClear();
                OGdesigner.PreviewEnd();
                OGdesigner.Draw();
            }

            layerIDOverrides = null;

            RaiseCommandStatusChanged(StatusTypes.COMMAND_COMPLETED, String.Format("{1} - Copied {0} objects", selectionCount, StatusBarName));

            Project.Instance.UI.RaiseUpdateViewManagerPanel();

            base.Execute();

            if (copyAndPastedFromExternal)
            {
                //when copying form another new design, this means our copied entities are what we want, so save them to the clipboard
                //for later pasting, and delete the design & drawing we smacked together on the ol' quick to handle that copy.
                FinishUpForCopyAndPaste();
            }

            designer.UI.RaiseRefreshProjectExplorer();
            designer.UI.RaiseDesignerPropsChanged(designer);

            firstCopyCreatedEnts = null; //reset first copy ents

            return true;
        }

        /// <summary>
        /// Turns on side-by-side snapping only when the first entity the set yields is a product.
        /// Its block bounds give the symbol width and height, and the snap timer is ticked at once.
        /// </summary>
        protected override void TurnOnSideBySide(BasepointStep step, List<Vector3> otherPts)
        {
            if (selectedEntities.Count > 0)
            {
                ProductInsert prod = selectedEntities.FirstOrDefault() as ProductInsert;
                if (prod != null)
                {
                    base.TurnOnSideBySide(step, otherPts);
                    if (prod.BlockReference != null)
                    {
                        var bounds = prod.BlockReference.GetBounds(false);
                        symbolWidth = bounds.Width;
                        symbolHeight = bounds.Length;

                        OGdesigner.PointPickAdjacentProduct = true;
                    }
                    ProductSnapTimer_Tick(null, null);
                }
            }
        }

        /// <summary>
        /// completes the process of copying and pasting entities, where we've asked the user to select a location
        /// on a different design to save the entities to. OK: save those entities as asked, delete this design and the
        /// drawing we smashd those entities onto.
        /// </summary>
        protected void FinishUpForCopyAndPaste()
        {
            // Nothing is torn down when the source is this designer.
            if (sourceDesignerID == designer.DesignerID) return;

            // The source drawing's zones are removed first.
            var relevZones = (from z in Instance.ZoneManager.Zones.Values where z.DrawingID == sourceDesignerID select z).ToList();
            foreach (Zone zone in relevZones)
            {
                Instance.ZoneManager.RemoveZone(zone);
            }

            Design space = Project.Instance.GetSpaceFromDesignerID(sourceDesignerID);
            // A design that is not a print packet is removed whole; otherwise only the drawing
            // data is removed.
            if (space != null && !space.isPrintPacket)
            {
                BaseDesignerData drawDat = Instance.GetDrawingData(sourceDesignerID);
                Project.Instance.RemoveDesign(space, drawDat.KindOfDesigner, true);// perform CopyDrawing after selection is done. 
            }
            else
            {
                //get the sourceID
                BaseDesignerData drawDat = Instance.GetDrawingData(sourceDesignerID);
                Project.Instance.RemoveDesignerData(drawDat.ID, drawDat.KindOfDesigner, true);// perform CopyDrawing after selection is done. 
            }

            //remove the hanging product connection, i.e., remove the connection tree that doesn't have any products connected to it??
            foreach (ConnectionNode node in Project.Instance.Connections.ConnectionTree.ToArray())
                if (node.DrawingID == sourceDesignerID) Project.Instance.Connections.ConnectionTree.Remove(node);

            // Move the copied entities to clip-board. Copy( Designer ID + Ent IDs ). Did not use Entities list; since Ids are unique.
            if (firstCopyCreatedEnts != null && firstCopyCreatedEnts.Count > 0) {
                // Only the first placement's copies go on the clipboard, keyed by this designer's
                // ID.
                Project.Instance.CopyPasteMgr.AddToClipboard(designer.DesignerID, firstCopyCreatedEnts.ToArray(), true);
            }
            
        }
    }
}
