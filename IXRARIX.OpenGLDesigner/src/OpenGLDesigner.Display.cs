/*
 * Connects the drawing model to the render window. It works out alignment snaps for point picking,
 * manages the highlight, pick-point, preview, selection and scene collections, and passes on view,
 * grid and colour settings. For alignment snapping, GetPointDataAlign collects candidate lines
 * through TestLine into a list of DirectionMatch objects, then turns one or two of them into a
 * PickPointData. Snap tolerances are 1% of lastExtents, which the zoom methods here refresh, so
 * the snap reach follows the view scale. Block inserts share drawn definition geometry through
 * SceneBlockDefLookup and BlkDefSize, which the add, remove and clear paths keep in step.
 */
using Display;
using Display.AttributeSystem;
using Display.Entities;
using Display.Entities.Data;
using Display.Enum;
using Display.Math;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Vector2 = Display.Math.Vector2;
using Vector3 = Display.Math.Vector3;
using Entity = Display.Entities.Entity;
using Point = Display.Entities.Point;

namespace IXRARIX.OpenGLDesigner
{
    public partial class OpenGLDesigner : BaseDesigner.BaseDesigner
    {
        #region AutoSnap support Methods/Properties

        /// <summary>
        /// Looks for a point aligned with earlier picks. It returns true and sets pickPointData
        /// when the cursor lies near at least one candidate line; otherwise it returns false and
        /// pickPointData stays null. Candidates are tested in a fixed order: the perpendicular
        /// through the last point, a line through the first point parallel to the last segment, the
        /// X and Y axes through every point, and each segment's own direction. One match projects
        /// basePoint onto that line; two or more use the intersection of the two chosen lines.
        /// </summary>
        public bool GetPointDataAlign(
            int positionX, int positionY, Vector3 basePoint, List<Vector3> points, out PickPointData pickPointData)
        {
            bool foundNewResult = false;
            pickPointData = null;

            // With no earlier points there is nothing to align to, so the method returns false.
            if (points.Count > 0)
            {
                // determine previous path normal
                // by looking in the pick points for existing path
                Vector3 normal = new Vector3(0, 0, 0);
                Vector3 previousDirection = new Vector3(0, 0, 0);
                List<DirectionMatch> DirectionMatches = new List<DirectionMatch>();

                if (points.Count > 1)
                {
                    if (PointPickSnapSmart || PointPickSnapPerpendicular)
                    {
                        // basePoint minus the last point gives the direction back toward the
                        // cursor, while points[n-2] minus points[n-1] is the last segment pointing
                        // backwards.
                        Vector3 backwardsDirection = points[points.Count - 1];

                        backwardsDirection = basePoint - backwardsDirection;
                        double backLength = backwardsDirection.Length;

                        Vector3 previousExistingDirection =
                            points[points.Count - 2] - points[points.Count - 1];
                        double previousLength = previousExistingDirection.Length;

                        // The 0.01 length guard avoids normalizing near-zero vectors, which
                        // happens when basePoint sits on the last point or the last two points
                        // coincide.
                        if (backLength > 0.01 && previousLength > 0.01)
                        {
                            backwardsDirection = Vector3.Normalize(backwardsDirection);
                            previousDirection = Vector3.Normalize(previousExistingDirection);

                            // The first cross product is the normal of the plane holding both
                            // directions. Crossing the segment direction with it gives a unit
                            // vector in that plane at right angles to the segment. Example:
                            // segment (1,0,0) and back direction (1,1,0)/√2 give difference
                            // (0,0,-1) and normal (0,1,0).
                            Vector3 difference =
                                Vector3.Cross(backwardsDirection, previousDirection);
                            difference = Vector3.Normalize(difference);

                            normal = Vector3.Cross(previousDirection, difference);
                        }
                    }
                }

                // Find potential alignments along previous directions
                Vector3 onFloor = renderWindow.PixelLocationTo3D(positionX, positionY);
                // The cursor is flattened to Z = 0, and TestLine also drops Z from each line
                // origin, so every distance is measured in the XY plane.
                onFloor.Z = 0;

                // if zero then there is no and its two points that have difference direction
                if (normal.Length > 0)
                {
                    // This is the only call that marks a match as perpendicular, and it always
                    // uses the last point's index, so AlignDataGetAlignPoints can read the point
                    // before it.
                    int idx = points.Count - 1;
                    TestLine(
                            idx, points[idx], normal, true, onFloor, ref DirectionMatches);
                }

                // Skipped in perpendicular-only mode. The line runs through points[0] along the
                // reversed last segment, which TestLine treats the same as the forward direction.
                if (!PointPickSnapPerpendicular && previousDirection.Length > 0)
                {
                    int idx = 0;
                    TestLine(idx, points[idx], previousDirection, false, onFloor,
                        ref DirectionMatches);
                }

                // The world X and Y axes are tried through every picked point, in every snap mode.
                List<Vector3> globalDirections = new List<Vector3>();
                globalDirections.Add(new Vector3(1, 0, 0));
                globalDirections.Add(new Vector3(0, 1, 0));

                for (int i = 0; i < points.Count; i++)
                {
                    for (int component = 0; component < 2; component++)
                    {
                        TestLine(i, points[i], globalDirections[component],
                            false, onFloor, ref DirectionMatches);
                    }
                }

                if (!PointPickSnapPerpendicular)
                {
                    // Each segment's own direction is tried from its start point;
                    // perpendicular-only mode skips this.
                    for (int s = 0; s < points.Count - 1; s++)
                    {
                        Vector3 vLine = points[s + 1] - points[s];
                        vLine = Vector3.Normalize(vLine);
                        TestLine(s, points[s], vLine, false, onFloor, ref DirectionMatches);
                    }
                }

                // if there are multiple alignments along previous directions
                // we need to select the best one and try calculate shortest distance to the other one
                // choose which alignment is now valid
                if (DirectionMatches.Count == 1)
                {
                    // With a single match, basePoint is projected onto the matched line, which
                    // runs from the match's origin point along its direction.
                    Vector3 alignPoint = DisplayMath.ProjectPoint2Line(basePoint, points[DirectionMatches[0].PointId],
                       points[DirectionMatches[0].PointId] + DirectionMatches[0].Direction);

                    // A non-empty list means the match is the perpendicular through the last
                    // point, so the result is typed PERPENDICULAR with the last two points as its
                    // references.
                    List<Vector3> alignPoints = AlignDataGetAlignPoints(DirectionMatches[0], alignPoint, points);
                    if (alignPoints.Count > 0)
                    {
                        pickPointData = new PickPointData(
                            EntityConvert.toVector(alignPoint), alignPoints, PickPointType.PERPENDICULAR);
                    }
                    else
                    {
                        // Otherwise the projected point is returned with the match's origin as its
                        // reference, and a segment midpoint may still replace it.
                        pickPointData = new PickPointData(
                            EntityConvert.toVector(alignPoint), points[DirectionMatches[0].PointId]);

                        // check for middle
                        double ratio = 0.01;
                        double distance = ratio * lastExtents;
                        // Any segment midpoint within 1% of lastExtents of the projected point
                        // turns the result into a MIDDLE pick at that midpoint. If several
                        // qualify, the last segment checked wins. Example: with lastExtents 200
                        // the reach is 2 units.
                        for (int i = 0; i <= points.Count - 2; i++)
                        {
                            if (PointPickSnapSmart || PointPickSnapMiddle)
                            {
                                BaseDesigner.Drawing.Vector3 midp = VisualMath.MidPointOfLine(EntityConvert.toVector(points[i]),
                                                          EntityConvert.toVector(points[i + 1]));

                                if (EntityConvert.toVector(alignPoint) == midp ||
                                   EntityConvert.toVector(alignPoint).Distance(midp) < distance)
                                {
                                    pickPointData = new PickPointData(
                                        midp, points[DirectionMatches[0].PointId]);
                                    pickPointData.PointType = PickPointType.MIDDLE;
                                }
                            }
                        }
                    }

                    foundNewResult = true;
                }
                else if (DirectionMatches.Count >= 2)
                {
                    // match1 is the first perpendicular match in list order or, until one is met,
                    // the match whose origin is nearest basePoint. The perpendicular test runs
                    // first and TestLine never overwrites a perpendicular entry, so when one
                    // exists it sits at index 0 and is chosen at once.
                    DirectionMatch match1 = new DirectionMatch();
                    double minDistance = double.PositiveInfinity;

                    for (int i = 0; i < DirectionMatches.Count; i++)
                    {
                        if (DirectionMatches[i].IsPerpendicular)
                        {
                            match1 = DirectionMatches[i];
                            break;
                        }

                        if ((basePoint - points[DirectionMatches[i].PointId]).Length < minDistance)
                        {
                            match1 = DirectionMatches[i];
                            minDistance = (basePoint - points[DirectionMatches[i].PointId]).Length;
                        }
                    }

                    // match2 is the nearest remaining match by the same origin-to-basePoint
                    // distance; entries are compared against match1 with !=.
                    DirectionMatch match2 = new DirectionMatch();
                    minDistance = double.PositiveInfinity;

                    for (int i = 0; i < DirectionMatches.Count; i++)
                    {
                        if (DirectionMatches[i] != match1 &&
                            (basePoint - points[DirectionMatches[i].PointId]).Length < minDistance)
                        {
                            match2 = DirectionMatches[i];
                            minDistance = (basePoint - points[DirectionMatches[i].PointId]).Length;
                        }
                    }

                    // get first alignment lines points
                    Vector3 startPoint1 = points[match1.PointId];
                    Vector3 endPoint1 = points[match1.PointId] + match1.Direction;

                    // get second alignment line points
                    Vector3 startPoint2 = points[match2.PointId];
                    Vector3 endPoint2 = points[match2.PointId] + match2.Direction;

                    Vector3 intersection;

                    // Both lines are treated as running through their origin and origin plus
                    // direction. When LineLine reports an intersection, that point becomes the
                    // pick.
                    if (DisplayMath.LineLine(startPoint1, endPoint1, startPoint2, endPoint2, out intersection))
                    {
                        // A perpendicular match always carries the last index and exists only with
                        // two or more points, so PointId > 0 holds here. The result lists the last
                        // two points plus the other line's origin.
                        if (match1.IsPerpendicular && match1.PointId > 0)
                        {
                            List<Vector3> alignPoints = AlignDataGetAlignPoints(match1, intersection, points);
                            alignPoints.Add(points[match2.PointId]);
                            pickPointData = new PickPointData(EntityConvert.toVector(intersection),
                                                              alignPoints, PickPointType.PERPENDICULAR);
                        }
                        else if (match2.IsPerpendicular && match2.PointId > 0)
                        {
                            List<Vector3> alignPoints = AlignDataGetAlignPoints(match2, intersection, points);
                            alignPoints.Add(points[match1.PointId]);
                            pickPointData = new PickPointData(EntityConvert.toVector(intersection),
                                                              alignPoints, PickPointType.PERPENDICULAR);
                        }
                        else
                        {
                            // Neither line is perpendicular, so both origins become the reference
                            // points.
                            List<Vector3> alignPoints = new List<Vector3>();
                            alignPoints.Add(points[match1.PointId]);
                            alignPoints.Add(points[match2.PointId]);

                            pickPointData = new PickPointData(EntityConvert.toVector(intersection),
                                                              alignPoints);
                        }

                        foundNewResult = true;
                    }
                    else
                    {
                        // No intersection was found, so the code falls back to projecting onto
                        // DirectionMatches[0], which need not be match1 or match2.
                        Vector3 alignPoint = DisplayMath.ProjectPoint2Line(basePoint, points[DirectionMatches[0].PointId],
                            points[DirectionMatches[0].PointId] + DirectionMatches[0].Direction);

                        List<Vector3> alignPoints = AlignDataGetAlignPoints(DirectionMatches[0], alignPoint, points);
                        if (alignPoints.Count > 0)
                        {
                            pickPointData = new PickPointData(
                                EntityConvert.toVector(alignPoint), alignPoints, PickPointType.PERPENDICULAR);
                        }
                        else
                        {
                            pickPointData = new PickPointData(
                                EntityConvert.toVector(alignPoint), points[DirectionMatches[0].PointId]);
                        }
                        foundNewResult = true;
                    }
                }
            }

            return foundNewResult;
        }

        /// <summary>
        /// Returns the last point and the point before it when dirMatch is the perpendicular
        /// through the last point; otherwise it returns an empty list. Callers use an empty list to
        /// choose a plain pick over a PERPENDICULAR one. Example: with three points and a
        /// perpendicular match at PointId 2, it returns points[2] then points[1].
        /// </summary>
        private List<Vector3> AlignDataGetAlignPoints(
            DirectionMatch dirMatch, Vector3 newPoint, List<Vector3> points)
        {
            List<Vector3> alignPoints = new List<Vector3>();
            if (dirMatch.IsPerpendicular && dirMatch.PointId == points.Count - 1)
            {
                alignPoints.Add(points[dirMatch.PointId]);
                alignPoints.Add(points[dirMatch.PointId - 1]);
            }

            return alignPoints;
        }

        /// <summary>
        /// Adds or updates a candidate when the cursor's XY position lies within 1% of lastExtents
        /// of the line through point along direction. Every caller passes a unit direction, and
        /// parallel lines are detected by 1 - |dot| &lt; 0.001, so opposite directions count as the
        /// same family. Example: lastExtents 500 gives a 5-unit reach, and (1,0,0) against (-1,0,0)
        /// gives |dot| = 1, so they merge.
        /// </summary>
        private void TestLine(int pointId, Vector3 point, Vector3 direction, bool isPerpendicular, Vector3 mousePoint,
                              ref List<DirectionMatch> directionMatches)
        {
            Vector3 pointZeroZ = new Vector3(point.X, point.Y, 0);
            Vector3 pointZeroZDirection = pointZeroZ + direction;
            double distance = DisplayMath.Point2Line(new Vector3(mousePoint.X, mousePoint.Y, 0), pointZeroZ, pointZeroZDirection);
            double ratio = 0.01;
            double pixelDiff = ratio * lastExtents;

            if (distance < pixelDiff)
            {
                bool addNeeded = false;

                // Keeps at most one entry per direction family. A closer line replaces a parallel
                // entry unless that entry is perpendicular, and setting addNeeded to true stops a
                // second entry from being added.
                for (int i = 0; i < directionMatches.Count; i++)
                {
                    double val = Vector3.Dot(directionMatches[i].Direction, direction);
                    if (1 - System.Math.Abs(val) < 0.001)
                    {
                        if (distance < directionMatches[i].Distance && !directionMatches[i].IsPerpendicular)
                        {
                            directionMatches[i].Direction = direction;
                            directionMatches[i].Distance = distance;
                            directionMatches[i].PointId = pointId;
                            directionMatches[i].IsPerpendicular = isPerpendicular;
                        }

                        addNeeded = true;
                        break;
                    }
                }

                if (!addNeeded)
                {
                    // No parallel entry exists yet, so this line starts a new one.
                    DirectionMatch newMatch = new DirectionMatch();
                    newMatch.Direction = direction;
                    newMatch.Distance = distance;
                    newMatch.PointId = pointId;
                    newMatch.IsPerpendicular = isPerpendicular;

                    directionMatches.Add(newMatch);
                }
            }
        }

        #endregion AutoSnap support Methods/Properties

        #region Display : Highlight / PickPoint

        /// <summary>
        /// Casting a negative id to uint wraps it to a large value instead of failing.
        /// </summary>
        public void HiLite(int id)
        {
            HiLite((uint)id);
        }

        public void HiLite(uint id)
        {
            if (renderWindow == null)
                return;

            // Id 0 clears every highlight instead of adding one.
            if (id == 0)
            {
                renderWindow.HighLight.Clear();
            }
            else
            {
                renderWindow.HighLight.Add(id);
            }
        }

        public void HiLite(List<int> ids)
        {
            List<uint> convert = new List<uint>();
            foreach (int id in ids)
            {
                convert.Add((uint)id);
            }
            HiLite(convert);
        }

        public void HiLite(List<uint> ids)
        {
            if (renderWindow == null)
                return;
            renderWindow.HighLight.Add(ids);
        }

        public void HiLiteClear()
        {
            if (renderWindow == null)
                return;

            renderWindow.HighLight.Clear();
        }

        public void PickPointAdd(Entity dispPoint)
        {
            if (renderWindow == null)
                return;

            renderWindow.PickPoint.Add(dispPoint);
        }

        /// <summary>
        /// Builds a display Point at the pick's position, styled from the colour and the pick type,
        /// and numbered from the preview id counter.
        /// </summary>
        public void PickPointAdd(PickPointData pickPointData, Color color)
        {
            if (renderWindow == null)
                return;

            Vector3 point = EntityConvert.toVector(pickPointData.Point);
            PointAt pointAt = EntityConvert.toPointAt(EntityConvert.toColor(color), pickPointData.PointType);
            Point dispPoint = new Point(PreviewId(), point, pointAt);

            renderWindow.PickPoint.Add(dispPoint);
        }

        /// <summary>
        /// Every pick is drawn in HudColor, which reads back the shared pickPointColor.
        /// </summary>
        public void PickPointAdd(List<PickPointData> pickPointDatas)
        {
            for (int i = 0; i < pickPointDatas.Count; i++)
            {
                PickPointAdd(pickPointDatas[i], HudColor);
            }
        }

        public void PickPointClear()
        {
            if (renderWindow == null)
                return;

            renderWindow.PickPoint.Clear();
        }

        public void PreviewAdd(Entity dispEntity)
        {
            if (renderWindow == null || dispEntity == null)
                return;

            renderWindow.Preview.Add(dispEntity);
        }

        /// <summary>
        /// Displays an entity, item, shape, group, block insert, or whatever.
        /// </summary>
        /// <param name="dbEntity"></param>
        public void PreviewAdd(BaseDesigner.Drawing.Entity dbEntity)
        {
            // One drawing entity can expand into several display entities. Each goes through the
            // null-checked single add, using the entity's own colour.
            List<Entity> convertedEntities = EntityConvert.toDispEntity(dbEntity, dbEntity.Color, showAttributePoints);
            for (int i = 0; i < convertedEntities.Count; i++)
            {
                PreviewAdd(convertedEntities[i]);
            }
        }

        public void PreviewAdd(BaseDesigner.Drawing.Entity[] dbEntities)
        {
            foreach (var dbEntity in dbEntities)
            {
                PreviewAdd(dbEntity);
            }
        }

        public void PreviewAdd(List<BaseDesigner.Drawing.Entity> dbEntities)
        {
            for (int i = 0; i < dbEntities.Count; i++)
            {
                PreviewAdd(dbEntities[i]);
            }
        }

        public void PreviewDelete(int id)
        {
            PreviewDelete((uint)id);
        }

        public void PreviewDelete(uint id)
        {
            if (renderWindow == null)
                return;

            renderWindow.Preview.Remove(id);
        }

        /// <summary>
        /// Ends a preview by clearing pick points and preview entities and resetting the counter,
        /// so the next PreviewId call returns 1000001.
        /// </summary>
        public void PreviewEnd()
        {
            if (renderWindow == null)
                return;

            PickPointClear();
            renderWindow.Preview.Clear();
            previewId = 1000000;
        }

        /// <summary>
        /// Increments before returning, so the first id after a reset is 1000001; ids then grow by
        /// one per call until the next reset.
        /// </summary>
        public int PreviewId()
        {
            previewId++;

            return previewId;
        }

        /// <summary>
        /// Resets the preview state the same way PreviewEnd does, at the start of an interaction.
        /// </summary>
        public void PreviewStart()
        {
            PickPointClear();
            renderWindow.Preview.Clear();
            previewId = 1000000;
        }

        /// <summary>
        /// The per-frame refresh clears only the pick points; preview entities stay until
        /// PreviewStart or PreviewEnd.
        /// </summary>
        public void PreviewStartFrame()
        {
            PickPointClear();
        }

        public void SelectedAdd(BaseDesigner.Drawing.Entity dbEntity)
        {
            if (renderWindow == null)
                return;

            renderWindow.Selected.Add((uint)dbEntity.ID);
        }

        public void SelectedAdd(ICollection<BaseDesigner.Drawing.Entity> dbEntities)
        {
            List<uint> ids = new List<uint>();

            foreach (var dbEntity in dbEntities)
            {
                ids.Add((uint)dbEntity.ID);
            }

            renderWindow.Selected.Add(ids);
        }

        public void SelectedClear()
        {
            if (renderWindow == null)
                return;

            renderWindow.Selected.Clear();
        }

        #endregion Display : Highlight / PickPoint

        #region Display : Scene / Contents

        /// <summary>
        /// Skips invisible entities, and skips PanelLoc entities unless showPanelLocs is set. For a
        /// block insert whose definition AddBlockDefInstance reports as new or changed, the
        /// definition's display entities are put in front, so they reach the scene before the
        /// insert's own entities.
        /// </summary>
        public void SceneAdd(BaseDesigner.Drawing.Entity entity, Color? color)
        {
            if (entity.Visible && (!(entity is PanelLoc) || showPanelLocs))
            {
                List<Entity> convertedEntities = EntityConvert.toDispEntity(entity, color, showAttributePoints);
                BlockInsert blockInsert = entity as BlockInsert;
                if (blockInsert != null && !AddBlockDefInstance(blockInsert.BlockReference, blockInsert.ID))
                {
                    List<Entity> converted = EntityConvert.toDispEntity(blockInsert.BlockReference, null, showAttributePoints);
                    convertedEntities.InsertRange(0, converted);
                }
                for (int i = 0; i < convertedEntities.Count; i++)
                {
                    renderWindow.Scene.Add(convertedEntities[i]);
                }
            }
        }

        /// <summary>
        /// Empties the scene along with both block lookups, so the next block insert draws its
        /// definition again.
        /// </summary>
        internal void ClearBlockDefinitions()
        {
            SceneClear();
            SceneBlockDefLookup.Clear();
            BlkDefSize.Clear();
        }

        /// <summary>
        /// Registers the instance of the given block definition in the block def lookup.  The given block definition will have its child entities removed
        /// if there was already another instance in the lookup.
        /// </summary>
        /// <param name="def"></param>
        /// <param name="instanceID">The ID of the block instance that we are trying to draw</param>
        private bool AddBlockDefInstance(BlockDefinition def, int instanceID)
        {
            // Returns true when the caller need not draw the definition: the definition or its
            // Symbol is null, or it is already registered with a matching Symbol length. Returns
            // false on first registration and when the Symbol length has changed, since BlkDefSize
            // stores that length as the change check. Example: recorded length 12 and current
            // length 14, so the old definition leaves the scene and the caller draws it again.
            if (def == null || def.Symbol == null)
            {
                return true;
            }
            else
            {
                if (SceneBlockDefLookup.ContainsKey(def.ID))
                {
                    if (SceneBlockDefLookup.ContainsKey(def.ID) && def.Symbol != null
                        && BlkDefSize[def.ID] != def.Symbol.Length)
                    {
                        // SceneRemove calls RemoveDefInstance with the definition id. That can
                        // drop the lookup entry for this definition, so the instance set is kept
                        // and put back before the Add.
                        HashSet<int> instances = SceneBlockDefLookup[def.ID];
                        SceneRemove((uint)def.ID);
                        SceneBlockDefLookup[def.ID] = instances;
                        instances.Add(instanceID);

                        if (def.Symbol != null)
                        {
                            BlkDefSize[def.ID] = def.Symbol.Length;
                        }

                        return false;
                    }
                    // The definition is unchanged, so only the new instance id is recorded.
                    SceneBlockDefLookup[def.ID].Add(instanceID);
                    return true;
                }
                else
                {
                    // For the first instance, its set and recorded size are created, and false
                    // tells the caller to draw the definition.
                    SceneBlockDefLookup[def.ID] = new HashSet<int>() { instanceID };
                    if (def.Symbol != null)
                    {
                        BlkDefSize[def.ID] = def.Symbol.Length;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Resolves the id through EntManager and passes the entity on; ids that resolve to nothing
        /// leave the lookups untouched.
        /// </summary>
        private void RemoveDefInstance(int defID)
        {
            BaseDesigner.Drawing.Entity blockDef = EntManager.GetProductOrBlockOrBlockDef(defID);
            if (blockDef != null)
            {
                RemoveDefInstance(blockDef);
            }
        }

        /// <summary>
        /// A block insert's id is removed from its definition's instance set, which can leave the
        /// set empty for RemoveUnreferencedBlockDefs. A block definition drops its entries from
        /// both lookups.
        /// </summary>
        private void RemoveDefInstance(BaseDesigner.Drawing.Entity ent)
        {
            BlockInsert blockInsert = ent as BlockInsert;
            if (blockInsert != null && blockInsert.BlockReference != null)
            {
                if (SceneBlockDefLookup.ContainsKey(blockInsert.BlockReference.ID))
                {
                    SceneBlockDefLookup[blockInsert.BlockReference.ID].Remove(blockInsert.ID);
                }
            }
            if (ent is BlockDefinition)
            {
                RemoveBlockDefinition(ent as BlockDefinition);
            }
        }

        private void RemoveBlockDefinition(BlockDefinition def)
        {
            if (def != null)
            {
                SceneBlockDefLookup.Remove(def.ID);
                BlkDefSize.Remove(def.ID);
            }
        }

        /// <summary>
        /// Iterates through our lookup of block definitions and their instances and if we find one with no instances we
        /// remove it from our lookup and from the scene.
        /// </summary>
        private void RemoveUnreferencedBlockDefs()
        {
            // Keys are collected first because removing from a Dictionary while enumerating it
            // throws InvalidOperationException.
            List<int> defsToRemove = new List<int>();
            foreach (KeyValuePair<int, System.Collections.Generic.HashSet<int>> def in SceneBlockDefLookup)
            {
                if (def.Value.Count <= 0)
                {
                    defsToRemove.Add(def.Key);
                }
            }
            if (defsToRemove.Count > 0)
            {
                foreach (int defID in defsToRemove)
                {
                    SceneBlockDefLookup.Remove(defID);
                    BlkDefSize.Remove(defID);
                    SceneRemove((uint)defID);
                }
            }
        }

        /// <summary>
        /// Appends the display entities of a visible drawing entity to converted; an invisible
        /// entity adds nothing.
        /// </summary>
        private void ConvertToDB(ref List<Entity> converted, BaseDesigner.Drawing.Entity entity, Color? color)
        {
            if (entity.Visible)
            {
                converted.AddRange(EntityConvert.toDispEntity(entity, color, showAttributePoints));
            }
        }

        /// <summary>
        /// A null collection is ignored, nulls inside it are skipped, and duplicates collapse in
        /// the HashSet.
        /// </summary>
        public void SceneAdd(ICollection<BaseDesigner.Drawing.Entity> added, bool useLayerSettings = true)
        {
            if (added == null)
            {
                return;
            }
            HashSet<BaseDesigner.Drawing.Entity> entitiesToDisp = new HashSet<BaseDesigner.Drawing.Entity>();
            foreach (var entity in added)
            {
                if (entity != null)
                {
                    entitiesToDisp.Add(entity);
                }
            }
            BaseDesigner.Drawing.Entity[] immediateConnections;
            // When phases are in use, product inserts the phase manager lists for this designer
            // are taken out of the scene and queued again, along with their immediate connections,
            // so they are redrawn instead of drawn twice. Entities already queued are left alone,
            // so nothing about to be added is removed.
            if (Project.Project.Instance.PhaseManager != null)
            {
                HashSet<ProductInsert> removalSet = Project.Project.Instance.PhaseManager.UpdateInsertLookupForDrawing(this.DesignerID);
                foreach (var product in removalSet)
                {
                    if (!entitiesToDisp.Contains(product))
                    {
                        SceneRemove(product.ID);
                        entitiesToDisp.Add(product);
                    }
                }
                immediateConnections = Project.Project.Instance.Connections.GetImmediateConnections(removalSet.ToArray(), DesignerID, false).AllChanges(this.DesignerID);
                if (immediateConnections != null)
                {
                    foreach (var connection in immediateConnections)
                    {
                        if (!entitiesToDisp.Contains(connection))
                        {
                            SceneRemove(connection.ID);
                            entitiesToDisp.Add(connection);
                        }
                    }
                }
            }

            // The queue goes through ViewManager.PrepareForDisplay, and its result, not the
            // caller's collection, is what gets drawn, each item with a null colour.
            added = ViewManager.PrepareForDisplay(entitiesToDisp.ToList());

            foreach (var item in added)
            {
                if (item != null)
                {
                    SceneAdd(item, null);
                }
            }

            // Runs after all adds, so the instance sets reflect both the removals above and the
            // new inserts.
            RemoveUnreferencedBlockDefs();
        }

        public void SceneClear()
        {
            if (renderWindow == null)
                return;
            // Both lookups are emptied with the scene, so no definition counts as drawn once its
            // entities are gone.
            SceneBlockDefLookup.Clear();
            BlkDefSize.Clear();

            renderWindow.Scene.Clear();
        }

        public void SceneRemove(int id)
        {
            SceneRemove((uint)id);
        }

        public void SceneRemove(uint id)
        {
            if (renderWindow == null)
                return;
            // The lookup update runs before the scene removal and relies on EntManager to resolve
            // the id.
            RemoveDefInstance((int)id);
            renderWindow.Scene.Remove(id);
        }

        public void SceneRemove(ICollection<int> ids)
        {
            List<uint> convert = new List<uint>();
            foreach (int id in ids)
            {
                convert.Add((uint)id);
            }
            SceneRemove(convert);
        }

        public void SceneRemove(ICollection<uint> ids)
        {
            if (renderWindow == null)
                return;
            // Every id updates the block lookups before the batch removal.
            foreach (uint id in ids)
            {
                RemoveDefInstance((int)id);
            }
            renderWindow.Scene.Remove(ids.ToList());
        }

        public void SceneRemove(ICollection<BaseDesigner.Drawing.Entity> dbEntities)
        {
            if (dbEntities != null)
            {
                List<uint> ids = new List<uint>();
                foreach (var dbEntity in dbEntities)
                {
                    ids.Add((uint)dbEntity.ID);
                    // Entities go straight to RemoveDefInstance, so no EntManager lookup is
                    // needed.
                    RemoveDefInstance(dbEntity);
                }

                renderWindow.Scene.Remove(ids);
            }
        }
        
        #endregion Display : Scene / Contents

        public BaseDesigner.Drawing.Vector3 ConvertPixelLocTo3D(int pixelX, int pixelY)
        {
            // Converts from the display library's vector to the drawing model's vector, keeping
            // all three coordinates.
            Vector3 vector = renderWindow.PixelLocationTo3D(pixelX, pixelY);

            return new BaseDesigner.Drawing.Vector3(vector.X, vector.Y, vector.Z);
        }

        public double Units2PixelRatioX()
        {
            return renderWindow.UnitsToPixelRatioX;
        }

        public double Units2PixelRatioY()
        {
            return renderWindow.UnitsToPixelRatioY;
        }

        #region View Manipulation (Rotate/Zoom/Pan)

        public void ViewByAngle(double horizAngle, double vertAngle)
        {
            renderWindow.View.ViewByAngle(horizAngle, vertAngle);
        }

        public void Zoom(float delta)
        {
            if (renderWindow == null)
                return;

            renderWindow.View.Zoom(delta);
            // lastExtents is refreshed after each zoom because the snap tolerances in TestLine and
            // the midpoint check are 1% of it.
            lastExtents = renderWindow.Extents;
            StartLastViewTimer();
        }

        public void ZoomAll()
        {
            if (renderWindow == null)
                return;

            renderWindow.View.ZoomAll();
            lastExtents = renderWindow.Extents;
            StartLastViewTimer();
        }

        public void ZoomAll_NoDraw()
        {
            if (renderWindow == null)
                return;

            // Updates the view and lastExtents without starting the view timer.
            renderWindow.View.ZoomAll_NoDraw();

            lastExtents = renderWindow.Extents;
        }

        public void ZoomAll_Animate()
        {
            if (renderWindow == null)
                return;

            renderWindow.View.ZoomAll_Animate();
            StartLastViewTimer();
            lastExtents = renderWindow.Extents;
        }

        public void ZoomRectangle(BaseDesigner.Drawing.Rectangle rec)
        {
            if (rec != null)
            {
                // Basepoint is treated as the rectangle's centre: half of Width is subtracted and
                // added in X, and half of Length in Y, giving the two corners.
                BaseDesigner.Drawing.Vector3 corner3d_1 = rec.Basepoint;
                corner3d_1.X -= rec.Width / 2;
                corner3d_1.Y -= rec.Length / 2;

                BaseDesigner.Drawing.Vector3 corner3d_2 = rec.Basepoint;
                corner3d_2.X += rec.Width / 2;
                corner3d_2.Y += rec.Length / 2;
                ZoomRectangle(corner3d_1, corner3d_2);
            }
        }

        public void ZoomRectangle(BaseDesigner.Drawing.Vector3 corner3d_1, BaseDesigner.Drawing.Vector3 corner3d_2)
        {
            if (renderWindow != null)
            {
                // The camera and extents are read before and after Zoom_NoDraw and handed to
                // ViewChangeAnimate, so the before values must be read first.
                Camera before = renderWindow.View.Camera;
                double beforextents = renderWindow.Extents;

                Vector3 point1 = EntityConvert.toVector(corner3d_1);
                Vector3 point2 = EntityConvert.toVector(corner3d_2);

                BoundingBox box = new BoundingBox();
                box.Add(point1);
                box.Add(point2);
                renderWindow.View.Zoom_NoDraw(box);

                Camera after = renderWindow.View.Camera;

                double aftextents = renderWindow.Extents;
                lastExtents = aftextents;
                renderWindow.View.ViewChangeAnimate(before, beforextents, after, aftextents);
                StartLastViewTimer();
            }
        }

        public void ZoomWindow(BaseDesigner.Drawing.Vector3 corner3d_1, BaseDesigner.Drawing.Vector3 corner3d_2)
        {
            if (renderWindow != null)
            {
                // Only X and Y of the corners are used; Z is dropped.
                Vector2 point1 = new Vector2(corner3d_1.X, corner3d_1.Y);
                Vector2 point2 = new Vector2(corner3d_2.X, corner3d_2.Y);
                renderWindow.View.ZoomWindow_Animate(point1, point2);
                StartLastViewTimer();
                lastExtents = renderWindow.Extents;
            }
        }

        #endregion View Manipulation (Rotate/Zoom/Pan)

        #region DisplaySettings - Draw

        public void DisplayMode(int level)
        {
            if (renderWindow == null)
                return;

            // The int is cast straight to DisplayMode, so it must match one of that enum's values.
            renderWindow.SetDisplayMode((DisplayMode)level);
        }

        public void EdgeDisplayMode(int level)
        {
            if (renderWindow == null)
                return;
            renderWindow.SetEdgeDisplayMode((EdgeDisplayMode)level);
        }

        public void TogglePerspective()
        {
            if (renderWindow == null)
                return;

            // The local flag and the renderer are switched together so they stay in step.
            perspective = !perspective;
            renderWindow.SetPerspective(perspective);
        }

        public void MouseRotate()
        {
            // Only toggles the flag; the renderer is not touched here.
            mouseRotate = !mouseRotate;
        }

        public int AntiAliasLevel(int level)
        {
            // Maps a level to a sample count without touching the renderer: above 2 gives 16, 2
            // gives 4, 1 gives 2, and zero or below gives 0.
            int antialiasing = 0;

            if (level > 2)
            {
                antialiasing = 16;
            }
            else if (level > 1)
            {
                antialiasing = 4;
            }
            else if (level > 0)
            {
                antialiasing = 2;
            }

            return antialiasing;
        }

        public Color BackgroundColor
        {
            get
            {
                // Without a render window the getter returns an empty Color and the setter does
                // nothing. Otherwise the stored colour comes back opaque, since only its red,
                // green and blue are used.
                if (renderWindow == null)
                {
                    return new Color();
                }
                return Color.FromArgb(backgroundColor.iR, backgroundColor.iG, backgroundColor.iB);
            }
            set
            {
                if (renderWindow == null)
                    return;

                backgroundColor = EntityConvert.toColor(value);
                renderWindow.SetBackgroundColor(backgroundColor);
            }
        }

        public void GridColor(Color color)
        {
            if (renderWindow == null)
                return;
            renderWindow.SetGridColor(EntityConvert.toColor(color));
        }

        public void GridDisplay(bool on)
        {
            if (renderWindow == null)
                return;
            renderWindow.SetGridDisplay(on);
        }

        public void GridOrigin(bool on)
        {
            if (renderWindow == null)
                return;
            renderWindow.SetGridOriginDisplay(on);
        }

        /// <summary>
        /// The grid style from the settings; its values are the renderer's grid modes (None is OFF).
        /// </summary>
        public void GridType(IXRARIX.Project.ApplicationSettings.UserSettingsSection.GridStyle gridStyle)
        {
            GridType((GridMode)gridStyle);
        }

        public void GridType(GridMode gridMode)
        {
            if (renderWindow == null)
                return;

            // OFF only hides the grid and leaves the grid type as it was; any other mode shows the
            // grid and sets its type.
            if (gridMode == GridMode.OFF)
            {
                renderWindow.SetGridDisplay(false);
                return;
            }

            renderWindow.SetGridDisplay(true);
            renderWindow.SetGridType(gridMode);
        }

        /// <summary>
        /// Shares pickPointColor with PickPointColor; the getter reads it back opaque, and the
        /// setter stores it without pushing anything to the renderer.
        /// </summary>
        public Color HudColor
        {
            get
            {
                if (renderWindow == null)
                {
                    return new Color();
                }
                return Color.FromArgb(pickPointColor.iR, pickPointColor.iG, pickPointColor.iB);
            }
            set
            {
                if (renderWindow == null)
                    return;

                pickPointColor = EntityConvert.toColor(value);
            }
        }

        public ColorRGBA PickPointColor
        {
            get
            {
                if (renderWindow == null)
                {
                    return new ColorRGBA(0, 0, 0);
                }
                return pickPointColor;
            }
            set
            {
                if (renderWindow == null)
                    return;

                pickPointColor = value;
            }
        }

        /// <summary>
        /// Snap switches. In this file, Smart, Perpendicular and Middle steer GetPointDataAlign,
        /// and Ortho backs IsOrthoMode.
        /// </summary>
        public bool PointPickSnapCenter { get; set; }

        public bool PointPickSnapCoord { get; set; }

        public double PointPickSnapCoordSpacing { get; set; }

        public bool PointPickSnapCritical { get; set; }

        public bool PointPickSnapEnd { get; set; }

        public bool PointPickSnapIntersection { get; set; }

        public bool PointPickSnapMiddle { get; set; }

        public bool PointPickSnapOnEntity { get; set; }

        public bool PointPickSnapQuadrant { get; set; }

        public bool PointPickSnapPerpendicular { get; set; }

        public bool PointPickSnapSmart { get; set; }

        public bool PointPickSnapOrtho { get; set; }

        public bool PointPickAdjacentProduct { get; set; }

        public void QuickSelectionColor(Color color)
        {
            if (renderWindow == null)
                return;
            // An alpha of 25 out of 255 gives the quick-selection highlight a mostly see-through
            // tint of the given colour.
            renderWindow.HighLight.SetColor(EntityConvert.toColor(Color.FromArgb(25, color)));
        }

        public Color SelectionColor
        {
            get
            {
                if (renderWindow == null)
                {
                    return new Color();
                }
                return Color.FromArgb(selectionColor.iR, selectionColor.iG, selectionColor.iB);
            }
            set
            {
                if (renderWindow == null)
                    return;

                selectionColor = EntityConvert.toColor(value);
                // The value is both stored and pushed to the selection layer, unlike HudColor,
                // which is only stored.
                renderWindow.Selected.SetColor(selectionColor);
            }
        }

        #endregion DisplaySettings - Draw

        #region Projecting Elements into 2D Space

        /// <summary>
        /// Is this drawing in ortho mode?
        /// </summary>
        public bool IsOrthoMode
        {
            get
            {
                return PointPickSnapOrtho;
            }
        }

        public bool IsPage
        {
            get
            {
                // Reads false while the render window is invalid, and the setter drops the value
                // in that case, so nothing set then is remembered.
                return IsRenderWindowValid() && isPage;
            }
            set
            {
                if (IsRenderWindowValid())
                {
                    isPage = value;
                    renderWindow.SetIsPage(value);
                }
            }
        }

        #endregion Projecting Elements into 2D Space
    }
}
