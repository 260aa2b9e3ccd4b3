/*
 * Implements an interactive selection step for an OpenGL designer command: hovering highlights the
 * entity that would be picked, a left click picks one entity, and a left drag picks everything
 * inside a screen rectangle. Mouse down records the drag start. Mouse move turns a drag of more
 * than 10 pixels into window selection and draws the rubber band. Mouse up either finishes the
 * window or resolves a click. Hover and click share lastHiLiteID, so a click prefers the
 * highlighted entity, and lastStack, cycleCount and lastIndex let repeated clicks on the same spot
 * cycle through overlapping entities. Shift or Control, tracked by the key handlers, turns
 * additions to the command's selectedEntities into removals, and a successful pick advances the
 * command with NextOperationStep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;
using static IXRARIX.BaseDesigner.Commands.BaseCommand;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class SelectionStep: baseOpenGLOperationStep
    {
        public bool UseLayerFilters { get; set; } = true;
        /// <summary>
        /// Pick mode passed to PickGetEntityIds and SelectionWindow; mouse move sets it to 0 while
        /// dragging to the right of windowStart and to 1 otherwise, while single-click aperture
        /// picks always pass 1.
        /// </summary>
        private int FenceWindow;
        public bool DoHighlight = true;
        /// <summary>
        /// Ordered candidate IDs of the previous click, with the clicked entity first; a new click
        /// producing the identical list counts as a repeat and cycles to the next entity.
        /// </summary>
        public List<int> lastStack = new List<int>();
        /// <summary>
        /// True while Shift or Control is held, as tracked by HandleKeyDown and HandleKeyUp; picks
        /// then remove entities instead of adding them.
        /// </summary>
        private bool shiftKeyPressed;
        /// <summary>
        /// Set once a left drag moves more than 10 pixels from windowStart; mouse up then resolves
        /// a window pick instead of a click.
        /// </summary>
        public bool windowSelection = false;
        /// <summary>
        /// Screen position of the left mouse-down; the zero vector means no drag is pending, and
        /// several paths reset it to that.
        /// </summary>
        public Vector3 windowStart;
        public bool UseGlobalFilters = false;
        /// <summary>
        /// ID of the entity highlighted on hover, or -1; mouse up prefers that entity among the
        /// hits under the cursor.
        /// </summary>
        private int lastHiLiteID = -1;
        /// <summary>
        /// Offset added to each candidate index on repeat clicks, so the pick walks around the
        /// candidate stack.
        /// </summary>
        private int cycleCount = 0;
        /// <summary>
        /// Index in the candidate list of the most recent pick; the next click saves it as
        /// lastFiltered to find the entity it may replace.
        /// </summary>
        private int lastIndex = 0;

        public SelectionStep(baseOpenGLCommand command, StatusTypes status, string hint = "Select objects", string name = "Select") : base(name, hint, command)
        {
            this.status = status;
            // Overrides the field initializer, so global selection filters apply by default for
            // this step.
            this.UseGlobalFilters = true;
            this.allowWindowSelect = true;
            FenceWindow = 1;
            CursorIcon = Cursors.Hand;
            // Replaces the hand cursor just set; hover later switches between this and black.cur.
            SetCursorFromFile(@"gray.cur");
        }

        public bool allowWindowSelect { get; set; }
        public EntityManager.SelectionFilter[] CmdFilter { get; set; }

        /// <summary>
        /// Only a left button release is handled; the method always returns false.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var hits = OGcommand.OGdesigner.PickGetEntityIds(e.X, e.Y);
                Entity hit = null;
                if (hits.Count > 0)
                {
                    // Takes the first hit that passes layer filtering, but stops at the hovered
                    // entity if it is among the hits, so the click selects what was highlighted.
                    foreach (var eid in hits)
                    {
                        Entity filtered = OGcommand.OGdesigner.EntManager.FilterEntSelection((int)eid, null, UseLayerFilters);
                        if (filtered != null)
                        {
                            if (hit == null || filtered.ID == lastHiLiteID)
                            {
                                hit = filtered;
                                if (filtered.ID == lastHiLiteID) break;
                            }
                        }
                    }
                }
                // A drag has ended: everything inside the rectangle from windowStart to the
                // release point is picked with the mode chosen during the drag.
                if (this.windowSelection == true)
                {
                    windowSelection = false;
                    OGcommand.OGdesigner.SelectionWindowDisplay = false;

                    List<int> ids = new List<int>();
                    foreach (uint id in OGcommand.OGdesigner.PickGetEntityIds(this.windowStart, new Vector3(e.X, e.Y, 0), this.FenceWindow))
                    {
                        ids.Add((int)id);
                    }
                    {
                        Entity[] hits2 = null;
                        // Filter priority: the command's own filters first, then the project-wide
                        // filters when enabled and the designer is not on a print page, otherwise
                        // no type filter.
                        if (this.CmdFilter != null)
                        {
                            hits2 = OGcommand.OGdesigner.EntManager.FilterEntSelection(ids.ToArray(), this.CmdFilter);
                        }
                        else if (this.UseGlobalFilters == true && !OGcommand.designer.IsPrintPage && Project.Project.Instance.settings.UseSelectionFilters)
                        {
                            hits2 = OGcommand.OGdesigner.EntManager.FilterEntSelection(ids.ToArray(), Project.Project.Instance.settings.SelectionFilter);
                        }
                        else
                        {
                            hits2 = OGcommand.OGdesigner.EntManager.FilterEntSelection(ids.ToArray(), null);
                        }
                        if (hits2 != null && hits2.Count() > 0)
                        {
                            // Group members are added unless Alt alone is held; with Alt plus
                            // another modifier, ModifierKeys differs from Keys.Alt and groups
                            // still expand.
                            if (Control.ModifierKeys != Keys.Alt)
                            {
                                hits2 = OGcommand.OGdesigner.EntManager.GetGroupedEntities(hits2);
                            }
                            if (shiftKeyPressed)
                            {
                                foreach (Entity e2 in hits2)
                                {
                                    this.command.selectedEntities.Remove(e2);
                                }
                            }
                            else
                            {
                                foreach (Entity e2 in hits2)
                                {
                                    this.command.selectedEntities.Add(e2);
                                }
                                // Collapses entries that share an ID so each ID appears once,
                                // keeping the first entry met in enumeration.
                                this.command.selectedEntities = this.command.selectedEntities.GroupBy(x => x.ID).Select(x => x.First()).ToHashSet<Entity>();
                            }
                            // Advances only when the window caught something; an empty window just
                            // resets the start point and redraws.
                            this.command.NextOperationStep();
                        }
                        windowStart = new Vector3();
                        OGcommand.OGdesigner.Draw();
                    }
                }
                else if (hit != null)
                {
                    windowStart = new Vector3();
                    // Half the aperture, so the square searched below is ApertureSize wide and
                    // centred on the cursor; e.g. aperture 10 at X 100 searches X 95 to 105.
                    int width = OGcommand.OGdesigner.ApertureSize / 2;
                    List<int> ids = new List<int>();
                    // Block inserts whose symbol string is longer than 5000 characters are picked
                    // alone, without the aperture search around them.
                    if (hit as BlockInsert is BlockInsert &&
                        (hit as BlockInsert).BlockReference != null &&
                        (hit as BlockInsert).BlockReference.Symbol != null &&
                        (hit as BlockInsert).BlockReference.Symbol.Length > 5000)
                    {
                        ids = new List<int> { hit.ID };
                    }
                    else
                    {
                        foreach (uint id in OGcommand.OGdesigner.PickGetEntityIds(new Vector3(e.X - width, e.Y - width, 0), new Vector3(e.X + width, e.Y + width, 0), 1))
                        {
                            ids.Add((int)id);
                        }
                    }
                    Entity filteredObj = null;
                    Entity frameObj = null;
                    bool isCycle = false;
                    int lastFiltered = lastIndex;
                    if (ids != null)
                    {
                        
                        // Duplicates are dropped and the hit is moved to the front so it is tried
                        // first; e.g. aperture IDs [4, 9, 4, 2] with hit 9 become [9, 4, 2].
                        ids = ids.Distinct().ToList();
                        if (hit != null)
                        {
                            if (ids.Contains(hit.ID))
                            {
                                ids.Remove(hit.ID);
                            }
                            ids.Insert(0, hit.ID);
                        }

                        // An identical ordered list means the same spot was clicked again, so the
                        // offset advances and the old highlight is cleared.
                        if (ids.SequenceEqual(lastStack))
                        {
                            isCycle = true;
                            cycleCount += 1;
                            OGcommand.OGdesigner.HiLiteClear();
                        }
                        else
                        {
                            cycleCount = 0;
                        }

                        // Each branch walks the candidates starting at cycleCount, wraps with the
                        // modulo and stores the chosen index back into cycleCount. Example: ids
                        // [9, 4, 2] repeated with cycleCount 0 gives 1, so index 0 maps to
                        // lastIndex 1 (ID 4); if 4 passes, cycleCount stays 1, the next repeat
                        // gives 2 (ID 2), then 3 % 3 = 0 (ID 9).
                        if (CmdFilter != null)
                        {
                            for (var index = 0; index < ids.Count; index++)
                            {
                                lastIndex = (index + cycleCount) % ids.Count();
                                filteredObj = OGcommand.OGdesigner.EntManager.FilterEntSelection(ids[lastIndex], CmdFilter, UseLayerFilters);
                                if (filteredObj != null)
                                {
                                    // ignore first image frame when image frame is over another entity type
                                    if (index == 0 && ids.Count > 1 && filteredObj.GetType() == typeof(ImageFrame))
                                    {
                                        // The frame is kept as a fallback and the walk moves on to
                                        // the next candidate.
                                        frameObj = filteredObj;
                                        continue;
                                    }
                                    cycleCount = lastIndex;
                                    break;
                                }
                            }
                            // Falls back to the skipped image frame when nothing after it passed;
                            // cycleCount % ids.Count is the index where the frame was found,
                            // because index 0 maps there.
                            if (filteredObj == null && frameObj != null)
                            {
                                filteredObj = frameObj;
                                cycleCount = lastIndex = cycleCount % ids.Count;
                            }
                            // The error is reported, but the selection is not changed and the
                            // command does not advance.
                            if (filteredObj == null)
                            {
                                command.RaiseCommandStatusChanged(StatusTypes.ERROR, String.Format("Object type could not be selected during this command"));
                            }
                        }
                        // use command filters or the global filters if enabled
                        else if (UseGlobalFilters == true && Project.Project.Instance.settings.UseSelectionFilters)
                        {
                            // Same walk as the command-filter branch, using the project filters
                            // and without passing UseLayerFilters; when nothing passes, the filter
                            // UI is pulsed alongside the error.
                            for (var index = 0; index < ids.Count; index++)
                            {
                                lastIndex = (index + cycleCount) % ids.Count();
                                filteredObj = OGcommand.OGdesigner.EntManager.FilterEntSelection(ids[lastIndex], Project.Project.Instance.settings.SelectionFilter);
                                if (filteredObj != null)
                                {
                                    // ignore first image frame when image frame is over another entity type
                                    if (index == 0 && ids.Count > 1 && filteredObj.GetType() == typeof(ImageFrame))
                                    {
                                        frameObj = filteredObj;
                                        continue;
                                    }
                                    cycleCount = lastIndex;
                                    break;
                                }
                            }
                            if (filteredObj == null && frameObj != null)
                            {
                                filteredObj = frameObj;
                                cycleCount = lastIndex = cycleCount % ids.Count;
                            }
                            if (filteredObj == null)
                            {
                                OGcommand.OGdesigner.PulseFilterUI();
                                command.RaiseCommandStatusChanged(StatusTypes.ERROR, String.Format("Select Filter prevented selection"));
                            }
                        }
                        else
                        {
                            // No type filter here: only layer filtering applies, and nothing is
                            // reported when no candidate passes.
                            for (var index = 0; index < ids.Count; index++)
                            {
                                lastIndex = (index + cycleCount) % ids.Count();
                                filteredObj = OGcommand.OGdesigner.EntManager.FilterEntSelection(ids[lastIndex], null, UseLayerFilters);
                                if (filteredObj != null)
                                {
                                    // ignore first image frame when image frame is over another entity type
                                    if (index == 0 && ids.Count > 1 && filteredObj.GetType() == typeof(ImageFrame))
                                    {
                                        frameObj = filteredObj;
                                        continue;
                                    }
                                    cycleCount = lastIndex;
                                    break;
                                }
                            }
                            if (filteredObj == null && frameObj != null)
                            {
                                filteredObj = frameObj;
                                cycleCount = lastIndex = cycleCount % ids.Count;
                            }
                        }
                        // Kept so the next click can detect a repeat.
                        lastStack = ids;
                    }
                    // When selectedEntities is null, nothing changes and the command does not
                    // advance.
                    if (filteredObj != null && this.command.selectedEntities != null)
                    {
                        Entity[] grouped = OGcommand.OGdesigner.EntManager.GetGroupedEntities(new Entity[] { filteredObj });
                        // Removal takes out the picked entity and every grouped entity, whether or
                        // not Alt is held.
                        if (shiftKeyPressed)
                        {
                            this.command.selectedEntities.Remove(filteredObj);
                            foreach (Entity groupedEnt in grouped)
                            {
                                this.command.selectedEntities.Remove(groupedEnt);
                            }
                        }
                        else
                        {
                            // An entity already selected is not added again, but the command still
                            // advances below.
                            if (!this.command.selectedEntities.Contains(filteredObj))
                            {
                                // On a repeat click, the entity picked last time sits at
                                // lastFiltered in this stack. If it is the last element enumerated
                                // from the selection, it is taken out so the newly cycled entity
                                // replaces it rather than adding to it.
                                if (isCycle && this.command.selectedEntities.Count > 0 &&
                                    lastFiltered < ids.Count() &&
                                    this.command.selectedEntities.Last().ID == ids[lastFiltered])
                                {
                                    // Adding logic to not remove entity if it's being from a different designer and being for the nodesignerconnector
                                    bool flag = true;
                                    // For this command type, reflection reads an int property
                                    // InitialDesignerID; when it differs from the active
                                    // designer's ID, the earlier entity is kept.
                                    if (this.command.GetType().FullName == "IXRARIX.ControlsDesigner.Commands.ConnectProductCrossDesigner")
                                    {
                                        foreach (var prop in this.command.GetType().GetProperties())
                                        {
                                            if (prop.Name == "InitialDesignerID" && prop.PropertyType == typeof(int) && (int)prop.GetValue(this.command) != Project.Project.Instance.ActiveDesigner.DesignerID)
                                            {
                                                flag = false;
                                                break;
                                            }
                                        }
                                    }
                                    if (flag)
                                    {
                                        // Removes whichever selected entity carries the previously
                                        // picked ID.
                                        this.command.selectedEntities.Remove(this.command.selectedEntities.Where(x => x.ID == ids[lastFiltered]).First());
                                    }
                                }
                                this.command.selectedEntities.Add(filteredObj);
                                if (Control.ModifierKeys != Keys.Alt)
                                {
                                    foreach (Entity groupedEnt in grouped)
                                    {
                                        this.command.selectedEntities.Add(groupedEnt);
                                    }
                                }
                                OGcommand.OGdesigner.Draw();
                                }
                        }
                        // Window state is reset whether the pick was added or removed, and then
                        // the command advances.
                        windowSelection = false;
                        windowStart = new Vector3();
                        OGcommand.OGdesigner.SelectionWindowDisplay = false;
                        this.command.NextOperationStep();
                    }
               }
                else if(hits.Count > 0 && hits[0] > 0 && hit == null)
                {
                    // Reached when something was under the cursor but no hit passed layer
                    // filtering; the first raw ID is reported.
                    command.RaiseCommandStatusChanged(StatusTypes.ERROR, String.Format("Object (id:{0}) on locked layer or missing", hits[0]));
                }
            }
            return false;
        }

        public override bool HandleMouseDown(MouseEventArgs e)
        {
            // The origin is recorded only when no window is already in progress; the click itself
            // is resolved on mouse up.
            if (e.Button == MouseButtons.Left && allowWindowSelect)
            {
                if (!windowSelection)
                {
                    windowStart = new Vector3(e.X, e.Y, 0);
                }
            }
            return false;
        }
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // A window flag with a zero start point is stale, so it is dropped before anything is
            // drawn.
            if (windowSelection && windowStart.X == windowStart.Y && windowStart.Y == 0)
            {
                windowSelection = false;
            }
            List<uint> ids = OGcommand.OGdesigner.PickGetEntityIds(e.X, e.Y);
            if (e.Button == MouseButtons.Left)
            {
                if (windowSelection)
                {
                    // Dragging right gives mode 0; dragging left or straight up or down gives mode
                    // 1.
                    if (windowStart.X < e.X)
                        FenceWindow = 0;
                    else
                    {
                        FenceWindow = 1;
                    }
                    OGcommand.OGdesigner.SelectionWindow(windowStart, new Vector3(e.X, e.Y, 0), this.FenceWindow);
                }
                // A window needs a start point off both axes and a movement of more than 10
                // pixels; a start at X 0 or Y 0 never opens one.
                if (windowStart.X != 0 && windowStart.Y != 0 && Vector3.Distance(new Vector3(e.X, e.Y, 0), windowStart) > 10)
                {
                    if (allowWindowSelect == true)
                        windowSelection = true;
                }
            }
            else
            {
                // With no left button, an open window keeps following the cursor; otherwise hover
                // highlighting runs.
                if (windowSelection)
                {
                    if (windowStart.X < e.X)
                        FenceWindow = 0;
                    else
                        FenceWindow = 1;
                    OGcommand.OGdesigner.SelectionWindow(windowStart, new Vector3(e.X, e.Y, 0), this.FenceWindow);
                }
                else if (DoHighlight)
                {
                    // Reset first, so a hover that finds nothing leaves no stale ID for the next
                    // click.
                    lastHiLiteID = -1;
                    bool objectHilited = false;
                    Entity filteredObj = null;
                    // Unlike mouse up, hover never consults CmdFilter; only the global filters or
                    // layer filtering apply.
                    if (UseGlobalFilters == true && Project.Project.Instance.settings.UseSelectionFilters)
                    {
                        for (var i = 0; i < ids.Count; i++)
                        {
                            filteredObj = OGcommand.OGdesigner.EntManager.FilterEntSelection((int)ids[i], Project.Project.Instance.settings.SelectionFilter);
                            if (filteredObj != null)
                            {
                                // ignore first image frame when image frame is over another entity type
                                if (i == 0 && ids.Count > 1 && filteredObj.GetType() == typeof(ImageFrame))
                                    continue;
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (var i = 0; i < ids.Count; i++)
                        {
                            filteredObj = OGcommand.OGdesigner.EntManager.FilterEntSelection((int)ids[i], null, UseLayerFilters);
                            if (filteredObj != null)
                            {
                                // ignore first image frame when image frame is over another entity type
                                if (i == 0 && ids.Count > 1 && filteredObj.GetType() == typeof(ImageFrame))
                                    continue;
                                break;
                            }
                        }
                    }

                    // Unlike the click path, there is no fallback to a skipped image frame: if
                    // only that first frame passes, the loop ends on a null result and nothing is
                    // highlighted.
                    if (filteredObj != null)
                    {
                        bool hiLiteObj = true;
                        // Large-symbol block inserts are recorded in lastHiLiteID but not drawn
                        // highlighted, matching the click path that picks them alone.
                        if (filteredObj as BlockInsert != null)
                        {
                            var bi = filteredObj as BlockInsert;
                            if (bi != null && bi.BlockReference != null && bi.BlockReference.Symbol != null && bi.BlockReference.Symbol.Length > 5000)
                            {
                                hiLiteObj = false;
                            }
                        }
                        lastHiLiteID = filteredObj.ID;
                        OGcommand.OGdesigner.HiLiteClear();
                        if(hiLiteObj)
                        {
                            // Highlights the whole group unless Alt alone is held or no group list
                            // is returned.
                            List<int> groupedIds = OGcommand.OGdesigner.EntManager.GetGroupedIds(filteredObj);
                            if (groupedIds != null && Control.ModifierKeys != Keys.Alt)
                            {
                                OGcommand.OGdesigner.HiLite(groupedIds);
                            }
                            else
                            {
                                OGcommand.OGdesigner.HiLite((uint)filteredObj.ID);
                            }
                        }
                        OGcommand.OGdesigner.Draw();
                        objectHilited = true;
                    }
                    // When no candidate passed, any earlier highlight is cleared.
                    if (filteredObj == null || (filteredObj != null && filteredObj.ID != lastHiLiteID))
                    {
                        OGcommand.OGdesigner.HiLiteClear();
                        OGcommand.OGdesigner.Draw();
                    }
                    // The black cursor signals that a click would pick something.
                    if (objectHilited == true)
                    {
                        SetCursorFromFile(@"black.cur");
                    }
                    else
                    {
                        SetCursorFromFile(@"gray.cur");
                    }
                }
            }
            return false;
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            // Shift and Control set the same flag, so either one turns picks into removals.
            if (e.Shift == true || e.Control == true)
                shiftKeyPressed = true;
            return false;
        }

        public override bool HandleKeyUp(KeyEventArgs e)
        {
            // Cleared only once both Shift and Control are released.
            if (e.Shift == false && e.Control == false)
                shiftKeyPressed = false;
            return false;
        }
    }
}
