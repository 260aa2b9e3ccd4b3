/*
 * Erases selected drawing entities, either interactively through a pick-then-repeat selection flow
 * or directly by entity list, and also in another drawing through a static path that works from
 * that drawing's data. Both paths first drop entities that may not be erased here, such as labels,
 * wire length labels and correction clouds. They then gather connection, zone, wire and label side
 * effects into EntityChanges, and remove each entity while also clearing its room, RF, symbol
 * group, panel schedule and product group records. Execute also records undo and redo mementos,
 * refreshes the scene and fills commandInfo, which QuickErase2 returns. The static path records no
 * undo and does not redraw.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Erase command for an OpenGL designer; selected entities accumulate in the inherited
    /// selectedEntities set until a right-click or a direct call runs Execute.
    /// </summary>
    public class Erase : baseOpenGLCommand
    {
        /// <summary>
        /// First selection step; StepCompleted and Start rewrite its hint and reset its window
        /// selection flag.
        /// </summary>
        private SelectionStep pick;
        /// <summary>
        /// Step that repeats pick so more objects can be added; it shares the hint text kept in
        /// sync with pick.
        /// </summary>
        private RepeatStep repeat;
        /// <summary>
        /// Result of the last Execute call, recreated at the start of each call; QuickErase2 hands
        /// it back to callers.
        /// </summary>
        private CommandExecutionInfo commandInfo;
		/// <summary>
		/// When true, Execute skips the preview end, all scene remove/add calls, highlight
		/// clearing, redraw and the property panel reset, but still changes entities and undo data.
		/// </summary>
		public bool fakeDesigner = false;
        /// <summary>
        /// Controls whether erased product inserts decrement their symbol group counts; QuickErase2
        /// overwrites it, and the new value persists for later runs on this instance.
        /// </summary>
        public bool checkSymbolGroups = true;

        [Browsable(false)]
        public bool WriteUndo { get; set; } = true;

        /// <summary>
        /// When false, Execute leaves the property panel as it is after erasing.
        /// </summary>
        public bool SetProperties = true;

        public Erase(OpenGLDesigner designer) : base(designer)
        {
            _id = 3;
            _name = "Erase";
            _shortcutKey = "e";
            StatusBarName = "ERASE";
            showEndButton = true;
            // Steps must exist before the command starts, because Start sets currentStep to pick.
            DefineSteps();
        }

        private void DefineSteps()
        {
            pick = new SelectionStep(this, StatusTypes.Selection, StatusBarName + " - " + "Left-click to select objects", "Select");
            // The hint text is built here once, from selectionCount as it is at construction;
            // StepCompleted and Start rebuild it with the live count.
            repeat = new RepeatStep(pick, this, StatusTypes.Selection, StatusBarName + " - " + selectionCount + " object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object", "GetBasepoint", 1);
            // Order matters: pick runs first, then repeat keeps collecting until a right-click
            // completes the command.
            steps = new List<OperationStep>(new[] { pick as OperationStep, repeat as OperationStep });
        }

        /// <summary>
        /// Runs after each selection step; it removes duplicates from the accumulated selection by
        /// clearing the designer's selection and re-adding the distinct entities, then redraws. It
        /// turns window selection back off and refreshes both hints with the current count, e.g.
        /// "ERASE - 3 object(s) selected, ...".
        /// </summary>
        protected override void StepCompleted()
        {
            IEnumerable<Entity> distinctEents = selectedEntities.Distinct();
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(distinctEents.ToArray());
            OGdesigner.Draw();
            pick.windowSelection = false;
            pick.hint = repeat.hint = StatusBarName + " - " + selectedEntities.Count() + " object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object";
        }

        /// <summary>
        /// A right-click finishes selection and erases, unless the deletion warning applies and the
        /// user does not answer Yes, in which case the click goes to the base handler. Any other
        /// button goes to the base handler. After an erase it returns false.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The warning dialog is shown only when the user setting is on and NeedWarning
                // reports that some selected product insert needs it.
                if (Project.Project.Instance.settings.User.ShowInstalledDeviceDeletionWarning && frmDeletionWarningPopup.NeedWarning(selectedEntities.OfType<ProductInsert>()))
                {
                    using (frmDeletionWarningPopup frm = new frmDeletionWarningPopup())
                    {
                        if (frm.ShowDialog() != DialogResult.Yes)
                        {
                            return base.HandleMouseUp(e);
                        }
                    }
                }
                Execute();
            }
            else
            {
                return base.HandleMouseUp(e);
            }
            return false;
        }

        /// <summary>
        /// Adds the given entities to any selection already present and erases them at once without
        /// user interaction; repeat-by-right-click is turned off for this run. Returns Execute's
        /// result, which is false if an exception was caught.
        /// </summary>
        public bool QuickErase(ICollection<Entity> ents)
        {
            foreach (var ent in ents)
            {
                selectedEntities.Add(ent);
            }
            CanBeRepeatedWithRightClick = false;
            return Execute();
        }

        /// <summary>
        /// Same as QuickErase, but also sets the symbol group check and returns the
        /// CommandExecutionInfo built by Execute, with its before/after mementos and removed
        /// entities. The bool result of QuickErase is discarded.
        /// </summary>
        public CommandExecutionInfo QuickErase2(ICollection<Entity> ents, bool checkForSymbolGroups = true)
        {
            checkSymbolGroups = checkForSymbolGroups;
            QuickErase(ents);
            return commandInfo;
        }

        /// <summary>
        /// Removes from the set, in place, every entity that must not be erased directly in drawing
        /// drawID. These are labels claimed by any relevant label controller and wire length
        /// labels. In a symbol group insert drawing, every entity that is not IConnectable is
        /// removed too.
        /// </summary>
        private static void DeselectUnerasableEnts(int drawID, ref HashSet<Entity> ents)
        {
            foreach (var controller in Project.Project.Instance.GetRelevantLabelControllers(drawID))
            {
                foreach (var label in controller.AreLabels(ents, drawID))
                {
                    ents.Remove(label);
                }
            }

            // The wire label and group drawing filters need the drawing's entity manager; without
            // data or an EntMgr only the label controller filter has applied.
            var data = Project.Project.Instance.GetDrawingData(drawID);
            if (data != null && data.EntMgr != null)
            {
                foreach (var lab in data.EntMgr.WireLengthLabels.AreWireLengthLabels(ents))
                {
                    ents.Remove(lab);
                }

                if (Project.Project.Instance.SymGroupManager != null && Project.Project.Instance.SymGroupManager.isDrawingGroupInsertDrawing(drawID))
                {
                    // ToArray takes a snapshot so the set can be modified while looping.
                    foreach (var ent in ents.Where(x => !(x is IConnectable)).ToArray())
                    {
                        ents.Remove(ent);
                    }
                }
            }
        }

        /// <summary>
        /// When nothing is selected, OptionalParameter may hold a comma-separated list of entity
        /// IDs to preselect. For example, "12,7" looks up entities 12 and 7, and a parsed ID of
        /// zero or below, or one with no matching entity, is skipped. If anything ends up selected,
        /// the erase runs at once, behind the same optional warning as a right-click. Otherwise the
        /// interactive pick step begins.
        /// </summary>
        public override void Start()
        {
            if (OptionalParameter != null && selectionCount == 0)
            {
                foreach (string s in OptionalParameter.Split(','))
                {
                    int entId = StringHelper.IntFromDirtyString(s);
                    if (entId > 0)
                    {
                        Entity foundEnt = designer.EntManager.GetEntity(entId);
                        if (foundEnt != null)
                        {
                            selectedEntities.Add(foundEnt);
                        }
                    }
                }
            }

            if (selectionCount > 0)
            {
                if (Project.Project.Instance.settings.User.ShowInstalledDeviceDeletionWarning && frmDeletionWarningPopup.NeedWarning(selectedEntities.OfType<ProductInsert>()))
                {
                    using (frmDeletionWarningPopup frm = new frmDeletionWarningPopup())
                    {
                        if (frm.ShowDialog() != DialogResult.Yes)
                        {
                            // Declining the warning returns without erasing and without starting
                            // the pick step; the preselected entities stay in selectedEntities.
                            return;
                        }
                    }
                }

                Execute();
                return;
            }
            // selectionCount is zero on this path, so the message always reports 0 objects.
            RaiseCommandStatusChanged(StatusTypes.Message, StatusBarName + " - " + selectionCount + " object(s) selected, Right-click to Erase");
            OGdesigner.SelectedClear();
            currentStep = pick;
            // StepCompleted is reused to sync the designer's selection and the hints before the
            // step begins; the line after it then replaces the hint with the "Right-click to
            // Erase" wording.
            StepCompleted();
            currentStep.Begin();
            pick.hint = repeat.hint = StatusBarName + " - " + selectedEntities.Count() + " object(s) selected, Right-click to Erase";
        }

        /// <summary>
        /// Drops the accumulated selection both in this command and in the designer, redraws, then
        /// lets the base class finish cancelling.
        /// </summary>
        public override void Cancel()
        {
            selectedEntities.Clear();
            OGdesigner.SelectedClear();
            OGdesigner.Draw();
            base.Cancel();
        }

        /// <summary>
        /// Erases entities from drawing dwgID using that drawing's data, without needing its
        /// designer. There is no undo record, no scene refresh and no notification bar. It returns
        /// false when entities is null or the drawing has no data or EntMgr, and true otherwise.
        /// With forceErase, the unerasable filter is skipped and the labels linked to the entities
        /// are added instead. Correction clouds are dropped in every case.
        /// </summary>
        public static bool QuickEraseOtherDesign(ICollection<Entity> entities, int dwgID, bool checkSymbolGroups = true, bool forceErase = false)
        {
            if (entities != null)
            {
                var data = Project.Project.Instance.GetDrawingData(dwgID);
                if (data == null || data.EntMgr == null)
                {
                    return false;
                }

                EntityChanges changes = new EntityChanges();
                // The ShiftRepeatsToModified flag is turned off on the change set before anything
                // is recorded, as Execute also does with its own change set.
                changes.ShiftRepeatsToModified = false;

                // ToHashSet works on a new set, so the removals and additions below, and the final
                // Clear, leave the caller's collection untouched.
                HashSet<Entity> ents = entities.ToHashSet();

                if (forceErase == false)
                {
                    DeselectUnerasableEnts(dwgID, ref ents);
                }
                else
                {
                    foreach (var controller in Project.Project.Instance.GetRelevantLabelControllers(dwgID))
                    {
                        foreach (var label in controller.GetLinkedLabels(dwgID, ents))
                        {
                            ents.Add(label);
                        }
                    }
                }

                RemoveCorrectionCloudsFromList(ref ents, dwgID);

                // Records the user-chosen entities as removed before zone and wire effects are
                // added, so the zone and connection lookups below see them.
                changes.RemovedEnts(ents);

                // Filled by the ref parameter. RemoveZones uses it only after the wire changes are
                // gathered.
                List<Zone> zones = new List<Zone>();

                //Find zones to remove
                EntityChanges zoneChanges = Project.Project.Instance.ZoneManager.GetZoneEntityChangesBeforeDelete(dwgID, ents.ToList(), ref zones);
                // Entities the zone manager would modify are recorded as modified only if they are
                // not already being erased.
                foreach (var ent in zoneChanges.Modified)
                    if (!ents.Contains(ent))
                        changes.ModifiedEnt(ent);
                // Zone-driven removals join ents as well, so the per-entity loop below also clears
                // their room, RF and other records and removes them from the drawing.
                foreach (var ent in zoneChanges.Removed)
                    if (!changes.Removed.Contains(ent))
                    {
                        changes.RemovedEnt(ent);
                        ents.Add(ent);
                    }

                //After erase for connections 1
                Project.Project.Instance.Connections.GetImmediateConnections(changes.AllChanges.ToList(), dwgID, true);
                // WireDeleted runs after the connection lookup on the combined changes; its
                // removed, modified and added entities for this drawing are merged into changes.
                PerDesignEntityChanges pdChanges = Project.Project.Instance.Connections.WireDeleted(ents.ToArray(), dwgID);
                changes.RemovedEnts(pdChanges.Removed(dwgID));
                changes.ModifiedEnts(pdChanges.Modified(dwgID));
                changes.AddedEnts(pdChanges.Added(dwgID));

                //Delete zones
                Project.Project.Instance.ZoneManager.RemoveZones(zones);

                // Per-entity cleanup: a Room loses its SOO2 assignment and RF room properties, a
                // Polyline loses RF area properties, and a ProductInsert updates symbol group
                // counts and loses its panel schedule. Each entity is then removed from the entity
                // manager, and its zone and product group boundary links are dropped.
                foreach (Entity ent in ents)
                {
                    Room r = ent as Room;
                    if (r != null)
                    {
                        if (Project.Project.Instance.SOO2Manager != null)
                        {
                            //SOO2 Assignment
                            SOO2Configuration assignedConfig = Project.Project.Instance.SOO2Manager.GetAssignedConfiguration(r.ID, dwgID);
                            if (assignedConfig != null)
                            {
                                Project.Project.Instance.SOO2Manager.UnassignRoomFromConfiguration(assignedConfig, r, dwgID);
                            }
                        }
                        if (Project.Project.Instance.RFProperties != null)
                        {
                            Project.Project.Instance.RFProperties.RemoveRoomProperties(dwgID, r);
                        }
                    }

                    Polyline p = ent as Polyline;
                    if (p != null)
                    {
                        if (Project.Project.Instance.RFProperties != null)
                        {
                            Project.Project.Instance.RFProperties.RemoveAreaProperties(dwgID, p.ID);
                        }
                    }

                    ProductInsert pi = ent as ProductInsert;
                    if (pi != null)
                    {
                        if (checkSymbolGroups)
                        {
                            //Update Symbol Group Counts
                            BaseDesigner.Project.SymbolGroup group = Project.Project.Instance.SymGroupManager.GetGroup(pi.ProductID);
                            if (group != null)
                            {
                                group.RemovedInsert(dwgID, pi.ID);
                            }
                        }
                        Project.Project.Instance.ProductSchedule.PanelMgr.RemovePanelSchedule(dwgID, pi.ID);
                    }

                    data.EntMgr.RemoveEntity(ent.ID, true);

                    // When the wire deletion changed this drawing, connection end points are
                    // recomputed after each removal, and any lines returned are recorded as
                    // modified.
                    if (pdChanges != null && pdChanges.HasChanges(dwgID))
                    {
                        List<Entity> newLines = Project.Project.Instance.Connections.UpdateConnectionEndPoints(dwgID, null);
                        if (newLines != null)
                        {
                            changes.ModifiedEnts(newLines.ToArray());
                        }
                    }
                    Project.Project.Instance.ZoneManager.ProductRemoved(ent, dwgID);


                    //Remove product group boundary
                    ProductGroupManager.GroupBoundary bound = Project.Project.Instance.ProdGroupManager.Boundaries.FirstOrDefault(x => x.DrawID == dwgID && x.BoundEntID == ent.ID);
                    if (bound != null)
                    {
                        Project.Project.Instance.ProdGroupManager.Boundaries.Remove(bound);
                    }
                }

                // Removes the wire and zone side effects gathered in changes, on top of the
                // per-entity removals above.
                data.EntMgr.RemoveEntities(changes.Removed);

                //Gets all changed labels on the drawing
                var labelChanges = data.EntMgr.RoomLabels.SyncLabels(null);
                changes.Combine(labelChanges);

                //update RF
                Project.Project.Instance.RiserManager.regenerationRequired = true;
                Project.Project.Instance.ProdGroupManager.SetRefreshIfRequired(dwgID, ents);

                //sync wire length labels
                if (data.EntMgr.WireLengthLabels.ShowWireLabels)
                {
                    // The wire length labels are synced against the erased set, and the local set
                    // is then cleared; it is not used after this point.
                    data.EntMgr.WireLengthLabels.SyncLabels(ents);
                    ents.Clear();
                }

                Project.Project.Instance.UI.RaiseUpdateViewManagerPanel();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds to the selection every label that a relevant label controller links to the selected
        /// entities, so the labels are erased together with their owners. Execute calls it after
        /// unerasable entities are deselected.
        /// </summary>
        private void GetLinkedLables()
        {
            foreach (var controller in Project.Project.Instance.GetRelevantLabelControllers(designer.DesignerID))
            {
                foreach (var label in controller.GetLinkedLabels(designer.DesignerID, selectedEntities))
                {
                    selectedEntities.Add(label);
                }
            }
        }

        /// <summary>
        /// Removes, in place, every entity that has a cloud correction in drawing drawID, iterating
        /// over a snapshot so the set can change within the loop. It returns true only if at least
        /// one entity was removed. A null list or a missing CorrectionManager returns false with
        /// nothing changed.
        /// </summary>
        public static bool RemoveCorrectionCloudsFromList(ref HashSet<Entity> list, int drawID)
        {
            bool changed = false;
            if (list != null)
            {
                if (Project.Project.Instance.CorrectionManager != null)
                {
                    foreach (var ent in list.ToArray())
                    {
                        if (Project.Project.Instance.CorrectionManager.GetCloudCorrection(drawID, ent.ID) != null)
                        {
                            list.Remove(ent);
                            changed = true;
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// For each selected product insert whose product has a symbol group with draw data for
        /// that insert, it marks every entity of the group's drawing as removed under that
        /// drawing's ID. It also marks the wires in the current drawing that connect to the group
        /// as removed under the current designer's ID. The changes go into potentiallyEffected,
        /// which Execute later uses for undo data and erased entities.
        /// </summary>
        private void AddSymbolGroupEntsToPotentiallyEffected(ICollection<Entity> selected, PerDesignEntityChanges potentiallyEffected)
        {
            foreach (var ins in selected)
            {
                ProductInsert inst = ins as ProductInsert;
                if (inst != null)
                {
                    BaseDesigner.Project.SymbolGroup _group = Project.Project.Instance.SymGroupManager.GetGroup(inst.ProductID);
                    if (_group != null)
                    {
                        BaseDesignerData bd = _group.GetDrawDataForInsert(designer.DesignerID, inst.ID);
                        if (bd != null)
                        {
                            potentiallyEffected.RemovedEnts(bd.ID, bd.EntMgr.GetAllEntities());

                            var attachedWires = GetAllWiresConnectedToSymbolGroup(bd);
                            potentiallyEffected.RemovedEnts(designer.DesignerID, attachedWires);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gathers connection node IDs for every product in the symbol group drawing. Each
        /// connection's own ID is included. When it has a parent, the parent is added if it sits in
        /// another drawing, and so is each child in another drawing. The current designer's
        /// entities for each collected ID are then returned.
        /// </summary>
        private List<Entity> GetAllWiresConnectedToSymbolGroup(BaseDesignerData symGrpDrawData)
        {
            List<Entity> linesToRevisit = new List<Entity>();
            // A HashSet keeps each node ID once, even when several products share a connection.
            HashSet<int> nodeIds = new HashSet<int>();

            foreach (var ins in symGrpDrawData.EntMgr.GetAllProducts())
            {
                foreach (var con in Project.Project.Instance.Connections.FindAllProductConnections(ins.ID, symGrpDrawData.ID))
                {
                    nodeIds.Add(con.ID);
                    if (con.Parent != null)
                    {
                        if (con.Parent.DrawingID != symGrpDrawData.ID)
                        {
                            nodeIds.Add(con.Parent.ID);
                        }
                        foreach (var child in con.Children)
                        {
                            if (child.DrawingID != symGrpDrawData.ID)
                            {
                                nodeIds.Add(child.ID);
                            }
                        }
                    }
                }
            }

            foreach (var id in nodeIds)
            {
                linesToRevisit.AddRange(designer.EntManager.GetEntitiesByConnectionID(id));
            }

            return linesToRevisit;
        }

        /// <summary>
        /// Erases selectedEntities in the current designer. It filters the set, gathers connection
        /// side effects across drawings and builds an undo memento before removing anything. It
        /// then removes each entity and its related records, refreshes the scene, labels and
        /// lookups, and builds the redo memento and commandInfo. It returns true on completion,
        /// including when the selection is null. On an exception it reports the error, cancels and
        /// returns false.
        /// </summary>
        public override bool Execute()
        {
            commandInfo = new CommandExecutionInfo();
            try
            {
                if (selectedEntities != null)
                {
                    if (RemoveCorrectionCloudsFromList(ref selectedEntities, designer.DesignerID))
                    {
                        if (selectedEntities.Count <= 0)
                        {
                            // Shown only when every selected entity was a correction cloud;
                            // execution still continues with the now empty set.
                            designer.UI.ShowNotificationBar("Correction clouds cannot be directly deleted, you must either complete or remove the corresponding correction.",
                                        AppUIController.NotificationType.Information, AppUIController.LongNotificationTime, true);
                        }
                    }

                    if (!fakeDesigner)
                        OGdesigner.PreviewEnd();

                    EntityChanges erasedEnts = new EntityChanges();
                    erasedEnts.ShiftRepeatsToModified = false;

                    // Filtering must happen before the labels are added and changes are logged, so
                    // that unerasable entities are never recorded as removed or passed to the undo
                    // memento.
                    DeselectUnerasableEnts(designer.DesignerID, ref selectedEntities);

                    GetLinkedLables();
                    erasedEnts.RemovedEnts(selectedEntities);
                    // Connection changes are gathered per drawing from the logged removals; the
                    // current drawing's part feeds the undo memento, and the other drawings are
                    // added below.
                    var connectionChanges = Project.Project.Instance.Connections.GetImmediateConnections(erasedEnts.AllChanges.ToList(), designer.DesignerID, true);

                    //get the nodes that need updating
                    Project.Project.Instance.Connections.GetImmediateNodes(selectedEntities, designer.DesignerID);

                    // Symbol group contents and their attached wires are added to the connection
                    // changes before the undo memento is taken, so undo can restore them too.
                    AddSymbolGroupEntsToPotentiallyEffected(selectedEntities, connectionChanges);

                    //after we actually log the removed entities( we don't want to log the removed nodes and affected ents)
                    erasedEnts.RemovedEnts(connectionChanges.Removed(designer.DesignerID));

                    //undo stuff (needs to happen before the erase signal so that underlays can remove lookups properly)
                    Memento undo = undoRedo.CreateUndo(connectionChanges.Removed(designer.DesignerID));

                    // Every entity changed in any drawing is wrapped with its drawing ID so that
                    // FindAllRunNodes can find the run nodes across all of them; the undo memento
                    // keeps those nodes.
                    HashSet<DrawingEntity> allChangedEnts = new HashSet<DrawingEntity>();
                    foreach (int drawId in connectionChanges.ChangedDesigns)
                    {
                        foreach (var ent in connectionChanges.AllChanges(drawId))
                        {
                            allChangedEnts.Add(new DrawingEntity(drawId, ent));
                        }

                        // The current drawing is already covered by CreateUndo above; only the
                        // other drawings are added as extra design undo.
                        if (drawId != designer.DesignerID)
                        {
                            undo.AdditionalDesignUndo(drawId, connectionChanges.AllChanges(drawId));
                        }
                    }
                    undo.AddNodes(Project.Project.Instance.Connections.FindAllRunNodes(allChangedEnts).ToList());

                    //After erase for connections 1
                    PerDesignEntityChanges pdChanges = Project.Project.Instance.Connections.WireDeleted(selectedEntities.ToArray(), designer.DesignerID);
                    erasedEnts.RemovedEnts(pdChanges.Removed(designer.DesignerID));
                    erasedEnts.ModifiedEnts(pdChanges.Modified(designer.DesignerID));
                    erasedEnts.AddedEnts(pdChanges.Added(designer.DesignerID));

                    //deletes zones
                    Project.Project.Instance.ZoneManager.EraseSync(designer.DesignerID, selectedEntities);
                    //deletes phases
                    Project.Project.Instance.PhaseManager.EraseSync(designer.DesignerID, selectedEntities);


                    List<Entity> updateSensorPat = new List<Entity>();
                    HashSet<Entity> roomsToUpdate = new HashSet<Entity>();
                    // Product update listeners are raised for the inserts before they are removed
                    // in the loop below.
                    designer.EntManager.RaiseProductsUpdated(selectedEntities.OfType<ProductInsert>().ToList());

                    bool potentialPhaseChange = false;

                    // Per-entity cleanup before removal. A Room may clear RF calculations, queues
                    // a sensor pattern update and loses its SOO2 and RF records. A Wall queues a
                    // sensor pattern update. A ProductInsert records its smallest containing room
                    // for a coverage refresh, updates symbol group counts and loses its panel
                    // schedule. Other entities can flag a phase update and lose RF area
                    // properties.
                    foreach (Entity e in selectedEntities)
                    {
                        Room r = e as Room;
                        if (r != null)
                        {
                            // RF results are cleared only when they are current (not dirty) or
                            // still being calculated.
                            if (designer.RFManager.Dirty == false || designer.RFManager.calcsRunning)
                            {
                                designer.EntManager.RaiseClearRFCalcs();
                            }

                            //Update sensor patterns
                            if (designer.EntManager.SensorPatternMgr.SomePatternsVisible)
                                updateSensorPat.Add(e);

                            if (Project.Project.Instance.SOO2Manager != null)
                            {
                                //SOO2 Assignment
                                SOO2Configuration assignedConfig = Project.Project.Instance.SOO2Manager.GetAssignedConfiguration(r.ID, designer.DesignerID);
                                if (assignedConfig != null)
                                {
                                    Project.Project.Instance.SOO2Manager.UnassignRoomFromConfiguration(assignedConfig, r, designer.DesignerID);
                                }
                            }
                            if (Project.Project.Instance.RFProperties != null)
                            {
                                Project.Project.Instance.RFProperties.RemoveRoomProperties(designer.DesignerID, r);
                            }
                        }
                        else if (e is Wall)
                        {
                            if (designer.EntManager.SensorPatternMgr.SomePatternsVisible)
                                updateSensorPat.Add(e);
                        }
                        else
                        {
                            ProductInsert pi = e as ProductInsert;
                            if (pi != null)
                            {
                                Room inRoom = designer.EntManager.GetSmallestContainingRoom(pi);
                                if (inRoom != null)
                                {
                                    roomsToUpdate.Add(inRoom);
                                }

                                if (checkSymbolGroups)
                                {
                                    //Update Symbol Group Counts
                                    BaseDesigner.Project.SymbolGroup group = Project.Project.Instance.SymGroupManager.GetGroup(pi.ProductID);
                                    if (group != null)
                                        group.RemovedInsert(designer.DesignerID, pi.ID);
                                }
                                Project.Project.Instance.ProductSchedule.PanelMgr.RemovePanelSchedule(designer.DesignerID, pi.ID);
                            }
                            else
                            {
                                if (e is Polyline && Project.Project.Instance.PhaseManager != null && Project.Project.Instance.PhaseManager.GetEntityPhase(e, designer.DesignerID) != null)
                                {
                                    potentialPhaseChange = true;
                                }

                                //Update RF Area properties
                                if (designer.RFManager != null)
                                {
                                    // RF calculations are cleared only if this entity actually had
                                    // area properties and the RF results are current or still
                                    // running.
                                    if ((designer.RFManager.Dirty == false || designer.RFManager.calcsRunning) && Project.Project.Instance.RFProperties.GetAreaProperties(designer.DesignerID, e.ID) != null)
                                    {
                                        Project.Project.Instance.RFProperties.RemoveAreaProperties(designer.DesignerID, e.ID);
                                        designer.EntManager.RaiseClearRFCalcs();
                                    }
                                }
                            }
                        }

                        designer.EntManager.RemoveEntity(e.ID, true);

                        // Same end point refresh as in the static path: after each removal, when
                        // the wire deletion changed this drawing, the recomputed lines are logged
                        // as modified.
                        if (pdChanges != null && pdChanges.HasChanges(designer.DesignerID))
                        {
                            List<Entity> newLines = Project.Project.Instance.Connections.UpdateConnectionEndPoints(designer.DesignerID, null);
                            if (newLines != null)
                            {
                                erasedEnts.ModifiedEnts(newLines.ToArray());
                            }
                        }

                        Project.Project.Instance.ZoneManager.ProductRemoved(e, designer.DesignerID);
                    }

                    // Removing rooms or inserts makes the spatial lookups stale. The rooms whose
                    // lookup changed are redrawn by removing them from the scene and adding them
                    // back.
                    if (erasedEnts.Removed.Any(x => x is Room) || erasedEnts.Removed.Any(x => x is ProductInsert))
                    {
                        OGdesigner.EntManager.InvalidateLookups();
                        var updatedRooms = designer.EntManager.UpdateRoomsLookup(erasedEnts.Removed);
                        if (updatedRooms.Count > 0 && !fakeDesigner)
                        {
                            OGdesigner.SceneRemove(updatedRooms.ToArray());
                            OGdesigner.SceneAdd(updatedRooms.ToArray(), true);
                        }
                    }

                    // Removes the connection and wire side effects logged in erasedEnts, beyond
                    // the entities removed one at a time in the loop.
                    designer.EntManager.RemoveEntities(erasedEnts.Removed);

                    //Gets all changed labels on the drawing
                    var labelChanges = designer.EntManager.RoomLabels.SyncLabels(null);
                    erasedEnts.Combine(labelChanges);

                    // A Polyline with a phase was erased, so the phase insert lookup is rebuilt;
                    // each returned entity not already in the change set is logged as modified.
                    if (potentialPhaseChange)
                        foreach (var i in Project.Project.Instance.PhaseManager.UpdateInsertLookupForDrawing(designer.DesignerID))
                            if (!erasedEnts.AllChanges.Contains(i))
                                erasedEnts.ModifiedEnt(i);

                    //After erase for connections 2
                    Project.Project.Instance.PhaseManager.EraseSync(OGdesigner.DesignerID, selectedEntities);

                    foreach (Entity ent in selectedEntities)
                    {
                        //Remove product group boundary
                        ProductGroupManager.GroupBoundary bound = Project.Project.Instance.ProdGroupManager.Boundaries.FirstOrDefault(x => x.DrawID == designer.DesignerID && x.BoundEntID == ent.ID);
                        if (bound != null)
                        {
                            Project.Project.Instance.ProdGroupManager.Boundaries.Remove(bound);
                        }
                    }

                    //Update Associations
                    if (erasedEnts.HasChanges)
                    {
                        if (!fakeDesigner)
                        {
                            OGdesigner.SceneRemove(erasedEnts.CombinedRemovedModified);
                            OGdesigner.SceneAdd(erasedEnts.CombinedModifiedAdded, true);
                        }

                        // The redo memento holds the modified and added entities; it is created
                        // here only when there were changes, and a null redo is created further
                        // down otherwise.
                        undoRedo.CreateRedo(erasedEnts.CombinedModifiedAdded);
                    }

                    // The wire length label sync only updates the scene; unlike room labels, its
                    // changes are not merged into erasedEnts or the redo memento.
                    if (designer.EntManager.WireLengthLabels.ShowWireLabels)
                    {
                        //Update wirelength labels
                        EntityChanges wirelabelChanges = designer.EntManager.WireLengthLabels.SyncLabels(selectedEntities);
                        if (wirelabelChanges.HasChanges)
                        {
                            if (!fakeDesigner)
                            {
                                OGdesigner.SceneRemove(wirelabelChanges.CombinedRemovedModified);
                                OGdesigner.SceneAdd(wirelabelChanges.CombinedModifiedAdded, true);
                            }
                        }
                    }

                    //Update Air Drops
                    if (designer.ViewManager != null && designer.ViewManager.ActiveView == Scenes.Connections)
                    {
                        Project.Project.Instance.Connections.AirConnectionTree.ProductsChanged(erasedEnts.Removed, designer.DesignerID);
                    }

                    //Update CustomSensorBoundaries
                    if (designer.ViewManager != null && designer.ViewManager.ActiveView == Scenes.SensorCoverage)
                    {
                        // Coverage is refreshed only for rooms that held erased inserts and were
                        // not erased themselves; for example, an insert inside room R is erased
                        // while R survives, so R is removed from the scene and added back.
                        Entity[] rem = roomsToUpdate.Except(selectedEntities).ToArray();
                        if (!fakeDesigner)
                        {
                            OGdesigner.SceneRemove(rem);
                            OGdesigner.SceneAdd(rem, true);
                        }
                    }

                    OGdesigner.SelectedClear();

                    // Ensures an after memento exists even when nothing changed, because the node
                    // handling below calls AddNodes on it.
                    if (!undoRedo.AfterSet)
                        undoRedo.CreateRedo(null);
                    Memento after = undoRedo.GetAfter;
                    List<ConnectionNode> unndoNodes = new List<ConnectionNode>();

                    // The undo memento's nodes are looked up again by ID in the current
                    // connections; each node that still exists is added to the after memento, and
                    // nodes removed by the erase are skipped.
                    if (undoRedo.GetBefore != null && undoRedo.GetBefore.GetNodes != null)
                    {
                        foreach (var oldNode in undoRedo.GetBefore.GetNodes)
                        {
                            ConnectionNode newNode = Project.Project.Instance.Connections.FindConnectionByID(oldNode.ID);
                            if (newNode != null)
                            {
                                unndoNodes.Add(newNode);
                            }
                        }
                    }
                    after.AddNodes(unndoNodes);

                    // commandInfo gets the entities held in the undo memento as removed, along
                    // with both mementos; QuickErase2 returns this object.
                    commandInfo.Changes.RemovedEnts(undo.Ents);
                    commandInfo.Before = undoRedo.GetBefore;
                    commandInfo.After = after;

                    if (WriteUndo)
                        CreateUndoItem("Erase");

                    // Sensor patterns are updated after the undo item is written, using the rooms
                    // and walls queued in the loop.
                    if (updateSensorPat.Count > 0)
                    {
                        EntityChanges sensorPatternChanges = designer.EntManager.SensorPatternMgr.UpdatePatterns(updateSensorPat, false);
                        //Update Sensor Patterns
                        if (!fakeDesigner)
                        {
                            OGdesigner.SceneRemove(sensorPatternChanges.CombinedRemovedModified);
                            OGdesigner.SceneAdd(sensorPatternChanges.CombinedModifiedAdded, true);
                        }
                    }
                }


                // The count is reported before selectedEntities is cleared at the end.
                base.RaiseCommandStatusChanged(StatusTypes.Completed, StatusBarName + " - " + "Removed " + selectionCount + " objects");
                if (!fakeDesigner)
                {
                    OGdesigner.HiLiteClear();
                    OGdesigner.Draw();
                }

                designer.UI.RaiseDesignerPropsChanged(designer);

                if (SetProperties && !fakeDesigner)
                {
                    OGdesigner.PropertyPanel.SetEntityProperties(null);
                }
                Project.Project.Instance.UI.RaiseUpdateViewManagerPanel();
                // Riser regeneration is flagged and product groups are refreshed for the erased
                // set before it is cleared for the next run.
                if (selectedEntities != null)
                {
                    Project.Project.Instance.RiserManager.regenerationRequired = true;
                    Project.Project.Instance.ProdGroupManager.SetRefreshIfRequired(designer.DesignerID, selectedEntities);
                    selectedEntities.Clear();
                }
                return true;
            }
            catch (Exception ex)
            {
                designer.UI.HandleError("Unable to execute erase", ex, "Execute");
                // Cancel clears the selection and the designer's selection; changes made before
                // the exception are kept.
                Cancel();
                return false;
            }
        }
    }
}
